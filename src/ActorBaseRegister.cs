/// <summary>
/// A plain piece of a level that is no block: it has ActorBase's behaviour and nothing more (held
/// by its layer on the screen of its cell, or parented under the level root when registration is
/// not allowed). It exists as a class of its own so that such pieces have a TypeFactory id and are
/// saved with their settings (the stick flags).
/// </summary>
public class ActorBaseRegister : ActorBase
{
}
