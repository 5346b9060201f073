using UnityEngine;

/// <summary>
/// Sits on a slime's animated model: holds its animation player and dresses the model in the
/// texture of the slime's element (neutral, fire, electric).
/// </summary>
public class SlimeTextureChanger : MonoBehaviour
{
    public SlimeAnimationPlayer AnimationPlayer;

    public Texture m_neutralTexture;
    public Texture m_fireTexture;
    public Texture m_electricTexture;

    /// <summary>
    /// The renderers that change texture; every renderer of the model when none is given.
    /// </summary>
    public Renderer[] m_renderers;

    protected eElement m_element = eElement.Neutral;

    //////////
    protected virtual void Awake()
    {
        if (AnimationPlayer == null)
        {
            AnimationPlayer = GetComponentInChildren<SlimeAnimationPlayer>();
        }
        if (m_renderers == null || m_renderers.Length == 0)
        {
            m_renderers = GetComponentsInChildren<Renderer>(true);
        }
    }

    //////////
    /// <summary>
    /// Dresses the model for the element: fire and electricity have their texture, anything else
    /// is neutral.
    /// </summary>
    public void ToElement(eElement _element)
    {
        switch (_element)
        {
            case eElement.Fire:
            case eElement.HighVoltageBeam:
                m_element = _element;
                break;
            default:
                m_element = eElement.Neutral;
                break;
        }
        Texture texture = m_element == eElement.Fire ? m_fireTexture : m_element == eElement.HighVoltageBeam ? m_electricTexture : m_neutralTexture;
        if (texture == null || m_renderers == null)
        {
            return;
        }
        for (int i = 0; i < m_renderers.Length; ++i)
        {
            if (m_renderers[i] != null && m_renderers[i].sharedMaterial != null)
            {
                m_renderers[i].material.mainTexture = texture;
            }
        }
    }
}
