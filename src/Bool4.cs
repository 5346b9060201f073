using System;

/// <summary>
/// Four serialized flags read by index, one per direction id.
/// </summary>
[Serializable]
public struct Bool4
{
    public bool b0;
    public bool b1;
    public bool b2;
    public bool b3;

    //////////
    public bool this[int _index]
    {
        get
        {
            switch (_index)
            {
                case 0: return b0;
                case 1: return b1;
                case 2: return b2;
                case 3: return b3;
                default: throw new ArgumentOutOfRangeException("_index");
            }
        }
    }
}
