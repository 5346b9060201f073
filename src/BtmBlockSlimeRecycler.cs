using UnityEngine;

/// <summary>
/// Turns slimes into blocks: a slime that comes against it is caught, a trail of circles
/// (SlimeRecycler* in the gameplay table) runs to it while the recycler shakes
/// (BlockRecyclerShake*), and after BlockRecyclerTransformTime the slime becomes its slime block
/// where it is.
/// </summary>
public class BtmBlockSlimeRecycler : BtmBlockBase
{
    public CircleTrailItem TrailItemPrefab;

    protected CircleTrail m_trail;
    protected Slime m_recycled;
    protected float m_recycleTime;
    protected Vector3 m_visualRest;

    //////////
    public override void Start()
    {
        base.Start();
        m_visualRest = VisualBase.localPosition;
        if (m_level != null && !m_level.IsInEditMode())
        {
            m_trail = new CircleTrail(this, TrailItemPrefab);
            BtmGameplayTable table = BtmGameplayTable.Current;
            m_trail.SetParams(table.SlimeRecyclerNumTrailItemPerCell, table.SlimeRecyclerShiftSpeed, table.SlimeRecyclerMinMaxScale, table.SlimeRecyclerMinMaxScaleOffset, table.SlimeRecyclerMinMaxScaleOffsetSpeeds, table.SlimeRecyclerFadeCurve);
        }
    }

    //////////
    protected override void _onContact(ActorBase _other, int _dirx, int _diry, bool _bBegin)
    {
        base._onContact(_other, _dirx, _diry, _bBegin);
        Slime slime = _other as Slime;
        if (_bBegin && slime != null && m_recycled == null && slime.isAlive && m_bAlive && m_trail != null && _isSimulating())
        {
            m_recycled = slime;
            m_recycleTime = 0.0f;
            m_trail.SetTarget(slime, 0, 0, 0, 0);
            m_trail.Show();
        }
    }

    //////////
    public override void TacUpdate()
    {
        base.TacUpdate();
        if (m_recycled == null || !_isSimulating())
        {
            return;
        }
        if (!m_recycled.isAlive || !m_bAlive)
        {
            _release();
            return;
        }
        BtmGameplayTable table = BtmGameplayTable.Current;
        m_recycleTime += Time.deltaTime;
        m_trail.Update();
        float phase = m_recycleTime * table.BlockRecyclerShakeSpeed;
        Vector2 amplitude = table.BlockRecyclerShakeAmplitudeXY;
        _shakeVisual(new Vector3(Mathf.Sin(phase) * amplitude.x, Mathf.Cos(phase) * amplitude.y, 0.0f));
        if (m_recycleTime >= table.BlockRecyclerTransformTime)
        {
            Slime slime = m_recycled;
            _release();
            slime.TransformIntoSlimeBlock(slime.x, slime.y);
        }
    }

    //////////
    protected void _release()
    {
        m_recycled = null;
        _shakeVisual(Vector3.zero);
        if (m_trail != null)
        {
            m_trail.Hide(true);
        }
    }

    //////////
    /// <summary>
    /// Moves what is drawn by _offset from its rest, the block staying in its cell.
    /// </summary>
    protected void _shakeVisual(Vector3 _offset)
    {
        if (m_visualBase != null && m_visualBase != transform)
        {
            m_visualBase.localPosition = m_visualRest + _offset;
        }
        else
        {
            _moveVisual(m_x + _offset.x, m_y + _offset.y);
        }
    }

    //////////
    public override void PreLoad()
    {
        _release();
        base.PreLoad();
    }
}
