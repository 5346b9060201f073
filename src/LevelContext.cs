/// <summary>
/// Why a level is loaded: plain play, a community level played from its file, a level created or
/// edited in the editor, or a level checked before publishing.
/// </summary>
public enum LevelContext
{
	None,
	CommunityPlay,
	EditorCreate,
	EditorValidateForPublishing,
}
