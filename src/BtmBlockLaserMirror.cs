using UnityEngine;

/// <summary>
/// A corner mirror that turns laser beams. Its two open sides are the side of its orientation and
/// the next one clockwise (North and East for North): a beam coming in through one of them goes
/// out through the other; a beam reaching its back stops on it.
/// </summary>
public class BtmBlockLaserMirror : BtmBlockBase
{
    // The side that follows each direction id clockwise: North -> East -> South -> West -> North.
    private static readonly int[] s_clockwise = new int[] { (int)eDir.East, (int)eDir.West, (int)eDir.North, (int)eDir.South };

    [SerializeField, HideInInspector]
    protected eDirection m_orientation = eDirection.North;

    //////////
    [BtmEditorDataAttribute("Orientation", "The mirror faces this side and the next one clockwise")]
    public eDirection Orientation
    {
        get { return m_orientation; }
        set
        {
            m_orientation = ((int)value >= 0 && value < eDirection.Unknown) ? value : eDirection.North;
            VisualBase.localEulerAngles = new Vector3(0.0f, 0.0f, -90.0f * _clockwiseTurns((int)m_orientation));
        }
    }

    //////////
    public override void Start()
    {
        base.Start();
        Orientation = m_orientation;
    }

    //////////
    /// <summary>
    /// A beam travelling along the direction id _travelDirId reaches the mirror: true with the
    /// direction id it goes on along when it comes in through an open side.
    /// </summary>
    public bool Reflect(int _travelDirId, out int _outDirId)
    {
        // The beam enters through the side facing where it comes from.
        int entrySide = _travelDirId ^ 1;
        int sideA = (int)m_orientation;
        int sideB = s_clockwise[sideA];
        if (entrySide == sideA)
        {
            _outDirId = sideB;
            return true;
        }
        if (entrySide == sideB)
        {
            _outDirId = sideA;
            return true;
        }
        _outDirId = _travelDirId;
        return false;
    }

    //////////
    private static int _clockwiseTurns(int _dirId)
    {
        int turns = 0;
        for (int dir = (int)eDir.North; dir != _dirId && turns < 4; dir = s_clockwise[dir])
        {
            ++turns;
        }
        return turns;
    }

    //////////
    public override bool IsEditorOrientable()
    {
        return true;
    }

    //////////
    public override void OnEditorOrientate(int _dirx, int _diry)
    {
        Orientation = (eDirection)DirIdFromDirxDiry(_dirx, _diry);
    }
}
