using UnityEngine;

/// <summary>
/// A tile that marks a cell of the level for the robot's moves. It takes its place growing from
/// nothing to full size (MoveTileScaleTargetSpeed) while it fades in (MoveTileAlphaTargetSpeed).
/// </summary>
public class BtmMoveTile : ActorBase
{
    protected float m_appearScale;
    protected float m_appearAlpha;
    protected Vector3 m_visualRestScale = Vector3.one;

    //////////
    public override void Start()
    {
        base.Start();
        m_visualRestScale = VisualBase.localScale;
        m_appearScale = 0.0f;
        m_appearAlpha = 0.0f;
        _applyAppearance();
    }

    //////////
    public override void TacUpdate()
    {
        base.TacUpdate();
        if (m_appearScale >= 1.0f && m_appearAlpha >= 1.0f)
        {
            return;
        }
        BtmGameplayTable table = BtmGameplayTable.Current;
        m_appearScale = Mathf.Min(1.0f, m_appearScale + table.MoveTileScaleTargetSpeed * Time.deltaTime);
        m_appearAlpha = Mathf.Min(1.0f, m_appearAlpha + table.MoveTileAlphaTargetSpeed * Time.deltaTime);
        _applyAppearance();
    }

    //////////
    protected void _applyAppearance()
    {
        VisualBase.localScale = m_visualRestScale * m_appearScale;
        Renderer[] renderers = VisualBase.GetComponentsInChildren<Renderer>(true);
        for (int i = 0; i < renderers.Length; ++i)
        {
            if (renderers[i].sharedMaterial != null)
            {
                Color c = renderers[i].material.color;
                c.a = m_appearAlpha;
                renderers[i].material.color = c;
            }
        }
    }
}
