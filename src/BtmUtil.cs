/*
 * Static helpers with no state beyond two path fields, which the static constructor fills from
 * Application.dataPath before any member is used. The helpers cover Resources path trimming,
 * resizing and compacting arrays, non-negative modulo and angle wrapping, and quick 2D tests for
 * segment crossing, point-on-segment and box overlap. ResizeArray and CheckDataSize may replace
 * the caller's array through ref.
 */
using System;
using UnityEngine;

public static class BtmUtil
{
    private const string GameFolderName = "Tetrobot and Co";

    private const string ResourceTag = "/Resources/";

    public static readonly string AppdataPath;

    public static readonly string projectPath;

    public static readonly Vector2 MinVector2 = new Vector2(float.MinValue, float.MinValue);

    public static readonly Vector2 MaxVector2 = new Vector2(float.MaxValue, float.MaxValue);

    static BtmUtil()
    {
        AppdataPath = Application.dataPath;
        projectPath = Application.dataPath;
        // Cuts the last path segment, accepting either separator. For example, "C:/Game/Assets"
        // becomes "C:/Game", and a path with no separator is kept whole.
        int projectIndex=projectPath.LastIndexOfAny(new char[]{'/','\\'});
        if (projectIndex != -1)
        {
            projectPath=projectPath.Substring(0,projectIndex);
        }
    }

    /// <summary>
    /// Strips the extension, then removes everything up to and including the last "/Resources/",
    /// ignoring case. For example, "Assets/Art/Resources/Blocks/red.png" gives "Blocks/red".
    /// </summary>
    public static string getResourcePath(string _assetPath)
    {
        _assetPath = removeExtension(_assetPath);
        int end = _assetPath.LastIndexOf(ResourceTag, StringComparison.InvariantCultureIgnoreCase);
        if (end != -1)
        {
            _assetPath = _assetPath.Substring(end + ResourceTag.Length);
        }
        return _assetPath;
    }

    /// <summary>
    /// Cuts at the last dot anywhere in the path, so "a.b/c" gives "a".
    /// </summary>
    public static string removeExtension(string _path)
    {
        int dotIndex = _path.LastIndexOf('.');
        if (dotIndex != -1)
        {
            _path = _path.Substring(0, dotIndex);
        }
        return _path;
    }

    /// <summary>
    /// Keeps the same instance when both dimensions match. Otherwise it allocates a new array and,
    /// if asked, copies the overlapping top-left block. Resizing 3x4 to 2x5 copies rows 0-1 and
    /// columns 0-3, leaving column 4 at default(T).
    /// </summary>
    public static void ResizeArray<T>(ref T[,] original, int newLiCount, int newCoCount, bool _bCopyContent)
    {
        int oldLiCount = original.GetLength(0);
        int oldCoCount = original.GetLength(1);
        if (oldLiCount != newLiCount || oldCoCount != newCoCount)
        {
            T[,] temp = new T[newLiCount, newCoCount];

            if (_bCopyContent)
            {
                int copyCoCount = Mathf.Min(oldCoCount, newCoCount); // optim instead of re calculate it each time in iteration
                for (int l = 0, lCount = Mathf.Min(oldLiCount, newLiCount); l < lCount; ++l) // optim for l in 0..(Min(a,b)
                {
                    for (int c = 0; c < copyCoCount; ++c)
                    {
                        temp[l, c] = original[l, c];
                    }
                }
            }
            original = temp;
        }
    }

    /// <summary>
    /// Returns the squared distance without a square root, so compare it with a squared threshold.
    /// </summary>
    public static float SqrLen(float _x1, float _y1, float _x2, float _y2)
    {
        float x = _x2 - _x1;
        float y = _y2 - _y1;
        return x * x + y * y;
    }

    public static int GetDirFactor(float _start, float _end)
    {
        if (_start < _end)
        {
            return 1;
        }
        else if (_start > _end)
        {
            return -1;
        }
        return 0;
    }

    /// <summary>
    /// For a positive _modulo the result lies in [0, _modulo), whereas % keeps the sign. Modulo(-7,
    /// 3) adds 3 until the value is non-negative (-7, -4, -1, 2) and returns 2 % 3 = 2. _modulo
    /// must be positive, or a negative _value never becomes non-negative.
    /// </summary>
    public static int Modulo(int _value, int _modulo)
    {
        if (_value >= 0)
        {
            return _value % _modulo;
        }

        for (; _value < 0; _value = _modulo + _value)
        {
            // just loop
        }
        // recursive call
        return Modulo(_value, _modulo);
    }

    /// <summary>
    /// Wraps the angle's magnitude and restores its sign; Mathf.Sign returns 1 for 0. For example,
    /// 270 gives (270 + 180) % 360 - 180 = -90, and -270 gives 90. 180 maps to -180, and -180 maps
    /// to 180.
    /// </summary>
    public static float WrapAngleDeg(float degrees)
    {
        return ( ((degrees * Mathf.Sign(degrees)) + 180f) % 360f - 180f) * Mathf.Sign(degrees);
    }

    public static float WrapAngleRad(float radians)
    {
        // atan2 always wrap and get you a value between -PI and +PI but just in case, i ve kept this call
        return ( ((radians * Mathf.Sign(radians)) + Mathf.PI) % (2f*Mathf.PI) - Mathf.PI) * Mathf.Sign(radians); 
    }

    /// <summary>
    /// Counts the non-null entries in [_startIndex, _endIndex] as toClean. If there are any, it
    /// walks from the array's end down to _startIndex + toClean, moving each entry toClean places
    /// later (dropping those that would land past the end) and nulling its old slot, then nulls the
    /// range. Walking from the end keeps entries from being overwritten before they move.
    /// </summary>
    public static void ArrayMakeRoom<T>(int _startIndex, int _endIndex, ref T[] _array) where T : class
    {
        T nullRef = null;
        // nb require
        int toClean = _endIndex - _startIndex + 1;
        for (int i = _startIndex; i <= _endIndex; ++i)
        {
            if (_array[i] == nullRef)
            {
                --toClean;
            }
        }

        if (toClean > 0)
        {
            int iFrom;
            int iTo;
            int iDest = _startIndex + toClean;
            int maxIndex = _array.Length - 1;
            for (int i = maxIndex; i >= iDest; i--)// slide: from the end
            {
                iFrom = (i);
                iTo = (i + toClean);
                if (iTo <= maxIndex)
                {
                    _array[iTo] = _array[iFrom];
                }
                _array[iFrom] = null;
            }

            for (int i = _startIndex; i <= _endIndex; ++i)
            {
                _array[i] = nullRef;
            }
        }
    }

    /// <summary>
    /// On return the array has exactly _desiredSize slots and none is null. Resizing keeps the
    /// common prefix, and every null slot, old or new, gets a new T().
    /// </summary>
    public static void CheckDataSize<T>(ref T[] _array, int _desiredSize) where T : class,new()
    {
        if (_array == null)
        {
            _array = new T[_desiredSize];
        }
        else if (_array.Length != _desiredSize)
        {
            Array.Resize(ref _array, _desiredSize);
        }
        // garantie all slot is not null
        for (int i = 0; i < _desiredSize; ++i)
        {
            if (_array[i] == null)
            {
                _array[i] = new T();
            }
        }
    }

    /// <summary>
    /// Repeated passes pull each non-null entry into a null slot just before it, until a pass
    /// changes nothing, so order is kept. For example, [null, A, null, B] becomes [A, null, B,
    /// null] and then [A, B, null, null], giving _usedSlot = 2 leading non-null entries.
    /// </summary>
    public static void ShiftArrayDefaultElement<T>(ref T[] _array, out int _usedSlot) where T : class
    {
        bool bAgain = false;
        int startIndex = 0;
        int index;
        T nullRef=null;
        do
        {
            bAgain = false;
            for (index = startIndex; index < _array.Length - 1; ++index)
            {
                if (_array[index] == nullRef
                 && _array[index + 1] != nullRef)
                {
                    bAgain = true;
                    _array[index] = _array[index + 1];
                    _array[index + 1] = nullRef;
                }
            }
        } while (bAgain);

        _usedSlot = 0;
        while (_usedSlot < _array.Length && _array[_usedSlot] != nullRef)
        {
            ++_usedSlot;
        }
    }

    #region math segment AABB

    /// <summary>
    /// Two segments cross when each one's endpoints lie on opposite sides of the line through the
    /// other. For example, (0,0)-(2,2) and (0,2)-(2,0) give cross products 4 and -4, and also the
    /// other way round.
    /// </summary>
    public static bool SegmentIntersectFast(float _s1x, float _s1y, float _e1x, float _e1y, float _s2x, float _s2y, float _e2x, float _e2y, bool _bIncludeExtremity)
    {
        return _vectorsOnEachSideOfLine(_e1x - _s1x,_e1y - _s1y
                                       ,_s2x - _s1x,_s2y - _s1y
                                       ,_e2x - _s1x,_e2y - _s1y
                                       ,_bIncludeExtremity)
            && _vectorsOnEachSideOfLine(_e2x - _s2x,_e2y - _s2y
                                       ,_s1x - _s2x,_s1y - _s2y
                                       ,_e1x - _s2x,_e1y - _s2y
                                       ,_bIncludeExtremity);
    }

    /// <summary>
    /// A negative product of the two cross products means the vectors lie on opposite sides. A
    /// zero, meaning a point on the line, counts only when _bIncludeExtremity is set.
    /// </summary>
    private static bool _vectorsOnEachSideOfLine(
        float _lineDirx, float _lineDiry
        , float _v1x, float _v1y
        , float _v2x, float _v2y
        , bool _bIncludeExtremity
    )
    {
        float cross1 = _lineDirx * _v1y - _lineDiry * _v1x;
        float cross2 = _lineDirx * _v2y - _lineDiry * _v2x;
        if (_bIncludeExtremity)
        {
            return cross1 * cross2 <= 0;
        }
        return cross1 * cross2 < 0;
    }

    /// <summary>
    /// If the point equals the end, the result is _bIncludeExtermity. If the point-to-end vector is
    /// shorter than the segment, the point counts only when both unit vectors align with dot &gt;=
    /// 1. For segment (0,0)-(4,0), point (1,0) gives dot 1 and true, while (1,1) gives 3/√10 ≈ 0.95
    /// and false. Otherwise the result is _bIncludeExtermity.
    /// </summary>
    public static bool SegmentPointIntersectFast(float _sx, float _sy, float _ex, float _ey, float _ptx, float _pty, bool _bIncludeExtermity)
    {
        float segment_dirx = _ex - _sx;
        float segment_diry = _ey - _sy;

        float pointEndToPointx = _ex - _ptx;
        float pointEndToPointy = _ey - _pty;

        if (pointEndToPointx != 0f
         || pointEndToPointy != 0f)
        {
            float sqrSegmentLen = segment_dirx * segment_dirx + segment_diry * segment_diry;
            float sqrPtEndLen = pointEndToPointx * pointEndToPointx + pointEndToPointy * pointEndToPointy;

            if (sqrPtEndLen < sqrSegmentLen) // segment is longer
            {
                float lenSegment = Mathf.Sqrt(sqrSegmentLen);
                float lenPtEnd = Mathf.Sqrt(sqrPtEndLen);

                // unit vectors
                float segmentNormx = segment_dirx / lenSegment;
                float segmentNormy = segment_diry / lenSegment;

                float ptEndNormx = pointEndToPointx / lenPtEnd;
                float ptEndNormy = pointEndToPointy / lenPtEnd;

                float dot = segmentNormx * ptEndNormx + segmentNormy * ptEndNormy;
                return dot >= 1f;
            }
            else if (_bIncludeExtermity)
            {
                return true; // ptEndOnSegment
            }
        }
        else if (_bIncludeExtermity)
        {
            return true; // ptEqualsEnd
        }

        return false;
    }
    #endregion

    /// <summary>
    /// On x, touching at A's min edge counts (xa &gt;= 0) but touching at A's max edge doesn't (xb
    /// &gt; 0); on y it is the reverse. For example, A = [0,1]x[0,1] overlaps [-1,0]x[0,1] but not
    /// [1,2]x[0,1].
    /// </summary>
    public static bool OverlapFastAABB(float _minxA, float _minyA, float _maxxA, float _maxyA
                                 , float _minxB, float _minyB, float _maxxB, float _maxyB)
    {
        float xa = _maxxB - _minxA;
        float ya = _maxyB - _minyA;
        float xb = _maxxA - _minxB;
        float yb = _maxyA - _minyB;
        if (xa >= 0 && ya > 0 && xb > 0 && yb >= 0)
        {
            return true;
        }
        return false;
    }

    public static bool OverlapFastAABB(float _minxA, float _minyA, float _maxxA, float _maxyA
                                     , float _minxB, float _minyB, float _maxxB, float _maxyB
                                     , float _inflatex, float _inflatey)
    {
        // Both boxes are scaled about their own centres before the same test. For example, [0,2]
        // with factor 0.5 has centre 1 and half-size 0.5, so it becomes [0.5,1.5].
        if (_inflatex != 1f || _inflatey != 1f)
        {
            float satx = (_maxxA - _minxA) * 0.5f;
            float saty = (_maxyA - _minyA) * 0.5f;
            float cax = _minxA + satx;
            float cay = _minyA + saty;

            float sbtx = (_maxxB - _minxB) * 0.5f;
            float sbty = (_maxyB - _minyB) * 0.5f;
            float cbx = _minxB + sbtx;
            float cby = _minyB + sbty;

            satx *= _inflatex; saty *= _inflatey;
            sbtx *= _inflatex; sbty *= _inflatey;

            _minxA = cax - satx; _minyA = cay - saty;
            _maxxA = cax + satx; _maxyA = cay + saty;

            _minxB = cbx - sbtx; _minyB = cby - sbty;
            _maxxB = cbx + sbtx; _maxyB = cby + sbty;
        }

        float xa = _maxxB - _minxA;
        float ya = _maxyB - _minyA;
        float xb = _maxxA - _minxB;
        float yb = _maxyA - _minyB;
        if (xa >= 0 && ya > 0 && xb > 0 && yb >= 0)
        {
            return true;
        }
        return false;
    }

    public static byte[] GetBytes(string str)
    {
        // Copies the UTF-16 code units raw, two bytes per char in memory order, with no encoding
        // step. GetString reverses this and drops a trailing odd byte.
        byte[] bytes = new byte[str.Length * sizeof(char)];
        System.Buffer.BlockCopy(str.ToCharArray(), 0, bytes, 0, bytes.Length);
        return bytes;
    }

    public static string GetString(byte[] bytes)
    {
        char[] chars = new char[bytes.Length / sizeof(char)];
        System.Buffer.BlockCopy(bytes, 0, chars, 0, chars.Length * sizeof(char));
        return new string(chars);
    }

    public static void ClearLog()
    {
    }

    public static void PauseEditor()
    {
    }
}
