using UnityEngine;

/// <summary>
/// A block drawn only in the editor: in play it keeps its cell and its part in the game but shows
/// nothing.
/// </summary>
public class InvisibleBlockBase : BtmBlockBase
{
    //////////
    /// <summary>
    /// Whether the block is drawn now: outside a level (menu icons) and in the editor.
    /// </summary>
    public bool Drawn
    {
        get { return m_level == null || m_level.IsInEditMode(); }
    }

    //////////
    public override void Start()
    {
        base.Start();
        _applyDrawn();
    }

    //////////
    protected override void _onVisibilityChanged(bool _newVisibility)
    {
        base._onVisibilityChanged(_newVisibility);
        _applyDrawn();
    }

    //////////
    /// <summary>
    /// The renderers are switched off, not the actor: it stays visible to the searches and contacts
    /// of the level.
    /// </summary>
    protected void _applyDrawn()
    {
        bool bDrawn = Drawn && Visible;
        Renderer[] renderers = GetComponentsInChildren<Renderer>(true);
        for (int i = 0; i < renderers.Length; ++i)
        {
            renderers[i].enabled = bDrawn;
        }
    }
}
