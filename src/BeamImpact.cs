using UnityEngine;

/// <summary>
/// The splash drawn where a beam ends (a fan's wind, a beam sprite's ends): each draw puts it at
/// the end point, turned along the beam, sized by the beam width and pulsing between its min and
/// max scale.
/// </summary>
public class BeamImpact : MonoBehaviour
{
    [SerializeField]
    protected float m_pulseSpeed = 5.0f;
    [SerializeField]
    protected float m_minScale = 1.0f;
    [SerializeField]
    protected float m_maxScale = 1.0f;

    protected float m_phase;

    //////////
    /// <summary>
    /// Sets the pulse: its speed (radians a second) and the scale range; _bRandomPhase starts it at
    /// a random point of the pulse, so several impacts do not beat together.
    /// </summary>
    public void TweakSpeed(float _speed, float _minScale, float _maxScale, bool _bRandomPhase)
    {
        m_pulseSpeed = _speed;
        m_minScale = _minScale;
        m_maxScale = _maxScale;
        m_phase = _bRandomPhase ? Random.Range(0.0f, 2.0f * Mathf.PI) : 0.0f;
    }

    //////////
    /// <summary>
    /// Places the impact at _position, facing the beam's direction (_dirx, _diry), its width
    /// scaled by _scaleWidth.
    /// </summary>
    public void UpdateDraw(Vector3 _position, int _dirx, int _diry, float _scaleWidth)
    {
        Transform tr = transform;
        tr.position = _position;
        if (_dirx != 0 || _diry != 0)
        {
            tr.rotation = Quaternion.Euler(0.0f, 0.0f, (float)(System.Math.Atan2(_diry, _dirx) * 180.0 / System.Math.PI));
        }
        float pulse = Mathf.Lerp(m_minScale, m_maxScale, 0.5f + 0.5f * Mathf.Sin(Time.time * m_pulseSpeed + m_phase));
        tr.localScale = new Vector3(pulse, pulse * _scaleWidth, 1.0f);
    }
}
