using UnityEngine;

/// <summary>
/// One circle of a CircleTrail (the robot's beam, a fan's wind, ...): the trail places it, scales it
/// and fades it each update. Its colour goes to its sprite, or to its renderer's material.
/// </summary>
public class CircleTrailItem : MonoBehaviour
{
    protected tk2dSprite m_sprite;
    protected Renderer m_renderer;
    protected float m_alpha = 1.0f;
    protected float m_scale = 1.0f;

    //////////
    protected virtual void Awake()
    {
        m_sprite = GetComponent<tk2dSprite>();
        m_renderer = GetComponent<Renderer>();
    }

    //////////
    /// <summary>
    /// Places the circle at a world point with a uniform scale and an alpha (0 to 1).
    /// </summary>
    public void Place(Vector3 _position, float _scale, float _alpha)
    {
        transform.position = _position;
        m_scale = _scale;
        Transform parent = transform.parent;
        Vector3 parentScale = parent != null ? parent.lossyScale : Vector3.one;
        // The trail gives world sizes: a scaled parent is compensated.
        transform.localScale = new Vector3(_scale / _nonZero(parentScale.x), _scale / _nonZero(parentScale.y), 1.0f);
        _setAlpha(_alpha);
    }

    //////////
    protected void _setAlpha(float _alpha)
    {
        m_alpha = Mathf.Clamp01(_alpha);
        if (m_sprite != null)
        {
            Color c = m_sprite.color;
            c.a = m_alpha;
            m_sprite.color = c;
        }
        else if (m_renderer != null && m_renderer.sharedMaterial != null)
        {
            Color c = m_renderer.material.color;
            c.a = m_alpha;
            m_renderer.material.color = c;
        }
    }

    //////////
    private static float _nonZero(float _value)
    {
        float abs = Mathf.Abs(_value);
        return abs > 0.0001f ? abs : 1.0f;
    }
}
