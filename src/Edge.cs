using System;

/// <summary>
/// Which sides of a block an outline piece runs along; Inverse marks an inner corner and Above a
/// corner with a block above it.
/// </summary>
[Flags]
public enum Edge
{
    Bottom  = 1 << 0,
    Top     = 1 << 1,
    Left    = 1 << 2,
    Right   = 1 << 3,
    Inverse = 1 << 4,
    Above   = 1 << 5,
}
