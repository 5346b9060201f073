/// <summary>
/// Accepts or rejects an actor found by a cell search (BtmLevel.GetActorAt on list layers).
/// </summary>
public delegate bool FilterActorSearch(ActorBase _actor);
