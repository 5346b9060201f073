using UnityEngine;

/// <summary>
/// One arrow of RejectArrows: a basis sprite (shown, active or not, flipped to point back) and a
/// trail sprite, turned toward its direction id (N, S, W, E). Colours, alphas and the trail's
/// texture tiling are set by its owner.
/// </summary>
public class RejectArrow : ActorBase
{
    public tk2dSprite Basis;
    public tk2dSprite Trail;

    /// <summary>
    /// Share of its alpha an inactive basis keeps.
    /// </summary>
    [SerializeField]
    protected float m_inactiveAlphaFactor = 0.35f;

    protected int m_dirId;
    protected bool m_bBasisVisible;
    protected bool m_bBasisActive = true;
    protected bool m_bTrailVisible;
    protected Color m_baseColor = Color.white;
    protected Color m_trailColor = Color.white;
    protected float m_alpha = 1.0f;
    protected float m_alphaTrail = 1.0f;
    protected float m_trailUvScale = 1.0f;

    //////////
    public override void Init()
    {
        base.Init();
        if (Basis != null)
        {
            m_baseColor = Basis.color;
        }
        if (Trail != null)
        {
            m_trailColor = Trail.color;
        }
        ShowBasis(false, false);
        ShowTrail(false);
    }

    //////////
    /// <summary>
    /// Turns the arrow toward the direction id: north is its rest orientation.
    /// </summary>
    public void Dir(int _dirId)
    {
        m_dirId = _dirId;
        transform.localEulerAngles = new Vector3(0.0f, 0.0f, (float)(System.Math.Atan2(-Neighbour[_dirId, 0], Neighbour[_dirId, 1]) * 180.0 / System.Math.PI));
    }

    //////////
    public void InitPosition(float _x, float _y)
    {
        Vector3 p = transform.position;
        p.x = _x;
        p.y = _y;
        transform.position = p;
        m_x = _x;
        m_y = _y;
        _syncCollider();
    }

    #region basis

    //////////
    /// <summary>
    /// Shows or hides the basis; flipped, it points back toward the centre.
    /// </summary>
    public void ShowBasis(bool _bShow, bool _flip)
    {
        m_bBasisVisible = _bShow;
        if (Basis != null)
        {
            Basis.gameObject.SetActive(_bShow);
            _flipSprite(Basis, _flip);
        }
    }

    //////////
    public bool IsBasisVisible()
    {
        return m_bBasisVisible;
    }

    //////////
    public void SetBasisActive(bool _bActive)
    {
        m_bBasisActive = _bActive;
        _applyBasisColor();
    }

    //////////
    public bool IsBasisActive()
    {
        return m_bBasisActive;
    }

    //////////
    public void SetBaseColor(Color _color)
    {
        m_baseColor = _color;
        _applyBasisColor();
    }

    //////////
    public float alpha
    {
        get { return m_alpha; }
        set
        {
            m_alpha = value;
            _applyBasisColor();
        }
    }

    //////////
    private void _applyBasisColor()
    {
        if (Basis != null)
        {
            Color c = m_baseColor;
            c.a *= m_alpha * (m_bBasisActive ? 1.0f : m_inactiveAlphaFactor);
            Basis.color = c;
        }
    }

    #endregion

    #region trail

    //////////
    public void ShowTrail(bool _bShow, bool _flip = false)
    {
        m_bTrailVisible = _bShow;
        if (Trail != null)
        {
            Trail.gameObject.SetActive(_bShow);
            _flipSprite(Trail, _flip);
        }
    }

    //////////
    public bool IsTrailVisible()
    {
        return m_bTrailVisible;
    }

    //////////
    public void SetTrailColor(Color _color)
    {
        m_trailColor = _color;
        _applyTrailColor();
    }

    //////////
    public float alphaTrail
    {
        get { return m_alphaTrail; }
        set
        {
            m_alphaTrail = value;
            _applyTrailColor();
        }
    }

    //////////
    /// <summary>
    /// Tiling of the trail texture along the arrow (the x scale of the material's main texture).
    /// </summary>
    public float TrailUvScale
    {
        get { return m_trailUvScale; }
        set
        {
            m_trailUvScale = value;
            Renderer trailRenderer = Trail != null ? Trail.GetComponent<Renderer>() : null;
            if (trailRenderer != null && trailRenderer.sharedMaterial != null)
            {
                trailRenderer.material.SetVector("_MainTex_ST", new Vector4(m_trailUvScale, 1.0f, 0.0f, 0.0f));
            }
        }
    }

    //////////
    private void _applyTrailColor()
    {
        if (Trail != null)
        {
            Color c = m_trailColor;
            c.a *= m_alphaTrail;
            Trail.color = c;
        }
    }

    #endregion

    //////////
    private static void _flipSprite(tk2dSprite _sprite, bool _flip)
    {
        Vector3 scale = _sprite.scale;
        scale.y = _flip ? -Mathf.Abs(scale.y) : Mathf.Abs(scale.y);
        if (scale != _sprite.scale)
        {
            _sprite.scale = scale;
        }
    }
}
