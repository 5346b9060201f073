/// <summary>
/// Base for button managers, exposing a cooldown and a target alpha.
/// </summary>
public abstract class BaseButtonManager : BaseMonoBehaviour {
	public float cooldown = 0.5f;

	public float targetAlpha {get; protected set;}
}
