/// <summary>
/// Bit flags for sprite flipping and animation modes; HV_FLIP and PINGPONG each combine two bits.
/// </summary>
[System.Flags]
public enum TPSpriteCellFlip2
{
    NO_FLIP = 0,
    H_FLIP = 1,
    V_FLIP = 2,
    HV_FLIP = H_FLIP | V_FLIP
}

[System.Flags]
public enum TPSpriteAnimMode2
{
    NONE = 0,
    NORMAL = 1,
    REVERSE = 2,
    PINGPONG = NORMAL | REVERSE,
    LOOP = 4,
    STOP = 8
}
