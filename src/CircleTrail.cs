using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A line of circles (CircleTrailItem) running from an owner actor to a target actor: the robot's
/// beam, a fan's wind, the pull of a magnet... The circles shift along the line (ShiftSpeed cells a
/// second, from the owner toward the target when positive), grow from the owner to the target
/// (MinMaxScale) with a pulse (MinMaxScaleOffset at MinMaxScaleOffsetSpeeds), and take their alpha
/// from the fade curve along the line. The end impact, if any, sits at the target.
/// </summary>
public class CircleTrail
{
    protected readonly ActorBase m_owner;
    protected readonly CircleTrailItem m_itemPrefab;
    protected readonly List<CircleTrailItem> m_items = new List<CircleTrailItem>(16);
    protected Transform m_root;

    protected float m_numItemPerCell = 2.0f;
    protected float m_shiftSpeed = 1.0f;
    protected Vector2 m_minMaxScale = Vector2.one;
    protected Vector2 m_minMaxScaleOffset = Vector2.zero;
    protected Vector2 m_minMaxScaleOffsetSpeeds = Vector2.zero;
    protected AnimationCurve m_fadeCurve;

    protected ActorBase m_target;
    protected int m_targetLi;
    protected int m_targetCo;
    protected int m_fromOffsetCo;
    protected int m_fromOffsetLi;
    protected int m_toOffsetCo;
    protected int m_toOffsetLi;

    protected bool m_bVisible;
    protected float m_time;
    protected int m_shownCount;

    //////////
    public CircleTrail(ActorBase _owner, CircleTrailItem _itemPrefab)
    {
        m_owner = _owner;
        m_itemPrefab = _itemPrefab;
    }

    #region settings

    /// <summary>
    /// The circles keep their place along the line at NumItemPerCell a cell from the owner: a
    /// shorter line shows fewer of them. Otherwise as many circles as the length asks are spread
    /// over the whole line.
    /// </summary>
    public bool DensityDrawing { get; set; }

    /// <summary>
    /// While shown, the number of circles spread over the line never goes down (they close up as
    /// the target comes nearer).
    /// </summary>
    public bool ConservativeCircleNumber { get; set; }

    /// <summary>
    /// The cell of the target is read again at each update (a target on the move); otherwise the
    /// cell it had at SetTarget is kept.
    /// </summary>
    public bool RecomputeTargetLiCo { get; set; }

    /// <summary>
    /// The circles near the target take its scale (a target shrinking as it is pulled in).
    /// </summary>
    public bool UseTargetScaleFactor { get; set; }

    /// <summary>
    /// Height of the start of the line above the owner's position.
    /// </summary>
    public float FromYOffset { get; set; }

    /// <summary>
    /// Drawn at the end of the line while the trail is shown.
    /// </summary>
    public BeamImpact EndImpact { get; set; }

    //////////
    public void SetParams(float _numItemPerCell, float _shiftSpeed, Vector2 _minMaxScale, Vector2 _minMaxScaleOffset, Vector2 _minMaxScaleOffsetSpeeds, AnimationCurve _fadeCurve)
    {
        m_numItemPerCell = Mathf.Max(0.01f, _numItemPerCell);
        m_shiftSpeed = _shiftSpeed;
        m_minMaxScale = _minMaxScale;
        m_minMaxScaleOffset = _minMaxScaleOffset;
        m_minMaxScaleOffsetSpeeds = _minMaxScaleOffsetSpeeds;
        m_fadeCurve = _fadeCurve;
    }

    //////////
    /// <summary>
    /// The line goes from the owner's cell moved by (_fromOffsetCo, _fromOffsetLi) cells to the
    /// target's cell moved by (_toOffsetCo, _toOffsetLi); no target, no line.
    /// </summary>
    public void SetTarget(ActorBase _targetOrNil, int _fromOffsetCo, int _fromOffsetLi, int _toOffsetCo, int _toOffsetLi)
    {
        m_target = _targetOrNil;
        m_fromOffsetCo = _fromOffsetCo;
        m_fromOffsetLi = _fromOffsetLi;
        m_toOffsetCo = _toOffsetCo;
        m_toOffsetLi = _toOffsetLi;
        if (m_target != null)
        {
            _readTargetCell();
        }
    }

    #endregion

    #region show

    //////////
    public void Show()
    {
        if (!m_bVisible)
        {
            m_bVisible = true;
            m_shownCount = 0;
        }
    }

    //////////
    /// <summary>
    /// Hides the circles and the end impact; _bClearTarget forgets the target too (the trail is
    /// done with it), otherwise the next Show goes on with it.
    /// </summary>
    public void Hide(bool _bClearTarget)
    {
        m_bVisible = false;
        m_shownCount = 0;
        if (_bClearTarget)
        {
            m_target = null;
        }
        _showItems(0);
        if (EndImpact != null)
        {
            EndImpact.gameObject.SetActive(false);
        }
    }

    #endregion

    #region update

    //////////
    /// <summary>
    /// Moves the circles on by the frame's time and lays them along the line.
    /// </summary>
    public void Update()
    {
        if (!m_bVisible)
        {
            return;
        }
        m_time += Time.deltaTime;

        // A target that is gone ends the line.
        if (m_target == null || m_owner == null)
        {
            _showItems(0);
            if (EndImpact != null)
            {
                EndImpact.gameObject.SetActive(false);
            }
            return;
        }
        if (RecomputeTargetLiCo)
        {
            _readTargetCell();
        }

        Vector3 from = m_owner.transform.position;
        from.x = m_owner.x + m_fromOffsetCo;
        from.y = m_owner.y + m_fromOffsetLi + FromYOffset;
        Vector3 to = from;
        BtmGridUtil.SnapToGrid(m_targetLi + m_toOffsetLi, m_targetCo + m_toOffsetCo, out to.x, out to.y);
        // Just in front of the owner.
        from.z -= 0.1f;
        to.z = from.z;

        Vector3 line = to - from;
        float length = Mathf.Sqrt(line.x * line.x + line.y * line.y);
        float spacing = 1.0f / m_numItemPerCell;
        float shift = m_time * m_shiftSpeed;

        int count;
        if (DensityDrawing)
        {
            float phase = _repeat(shift, spacing);
            count = length >= phase ? Mathf.FloorToInt((length - phase) / spacing) + 1 : 0;
            _showItems(count);
            for (int i = 0; i < count; ++i)
            {
                float dist = phase + i * spacing;
                _placeItem(i, from, to, length > 0.0f ? dist / length : 0.0f);
            }
        }
        else
        {
            count = Mathf.Max(1, Mathf.RoundToInt(length * m_numItemPerCell));
            if (ConservativeCircleNumber)
            {
                count = Mathf.Max(count, m_shownCount);
            }
            _showItems(count);
            // One circle spacing a cell / NumItemPerCell along: the whole line holds count of them.
            float steps = shift * m_numItemPerCell;
            for (int i = 0; i < count; ++i)
            {
                _placeItem(i, from, to, _repeat((i + steps) / count, 1.0f));
            }
        }
        m_shownCount = count;

        if (EndImpact != null)
        {
            int dirx, diry;
            ActorBase.DxDyFromMove(line.x, line.y, out dirx, out diry);
            EndImpact.gameObject.SetActive(true);
            EndImpact.UpdateDraw(to, dirx, diry, 1.0f);
        }
    }

    //////////
    /// <summary>
    /// Circle _index at _t along the line (0 at the owner, 1 at the target).
    /// </summary>
    protected void _placeItem(int _index, Vector3 _from, Vector3 _to, float _t)
    {
        float scale = Mathf.Lerp(m_minMaxScale.x, m_minMaxScale.y, _t);
        float speed = Mathf.Lerp(m_minMaxScaleOffsetSpeeds.x, m_minMaxScaleOffsetSpeeds.y, _t);
        scale += Mathf.Lerp(m_minMaxScaleOffset.x, m_minMaxScaleOffset.y, 0.5f + 0.5f * Mathf.Sin(m_time * speed + _index));
        if (UseTargetScaleFactor && m_target != null)
        {
            scale *= Mathf.Lerp(1.0f, Mathf.Abs(m_target.sx), _t);
        }
        float alpha = m_fadeCurve != null ? m_fadeCurve.Evaluate(_t) : 1.0f;
        m_items[_index].Place(Vector3.Lerp(_from, _to, _t), scale, alpha);
    }

    //////////
    protected void _readTargetCell()
    {
        // The target may be drawn away from its cell (pulled by a beam): its drawn position counts.
        Vector3 p = m_target.transform.position;
        BtmGridUtil.GetCellID(p.x, p.y, out m_targetLi, out m_targetCo);
    }

    //////////
    /// <summary>
    /// Shows the first _count circles (making the missing ones) and hides the others.
    /// </summary>
    protected void _showItems(int _count)
    {
        while (m_items.Count < _count)
        {
            m_items.Add(_createItem());
        }
        for (int i = 0; i < m_items.Count; ++i)
        {
            bool bShown = i < _count;
            if (m_items[i] == null)
            {
                // Destroyed with the level root it hung under.
                if (!bShown)
                {
                    continue;
                }
                m_items[i] = _createItem();
            }
            if (m_items[i].gameObject.activeSelf != bShown)
            {
                m_items[i].gameObject.SetActive(bShown);
            }
        }
    }

    //////////
    protected CircleTrailItem _createItem()
    {
        if (m_root == null)
        {
            GameObject rootObject = new GameObject("CircleTrail");
            m_root = rootObject.transform;
            if (m_owner != null && m_owner.Level != null)
            {
                m_root.parent = m_owner.Level.Root;
            }
        }
        CircleTrailItem item;
        if (m_itemPrefab != null)
        {
            item = Object.Instantiate(m_itemPrefab);
        }
        else
        {
            item = new GameObject("CircleTrailItem").AddComponent<CircleTrailItem>();
        }
        item.transform.parent = m_root;
        item.gameObject.SetActive(false);
        return item;
    }

    //////////
    private static float _repeat(float _value, float _length)
    {
        return _value - Mathf.Floor(_value / _length) * _length;
    }

    #endregion
}
