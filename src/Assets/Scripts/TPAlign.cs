/// <summary>
/// Flags: an X bit and a Y bit combine, and the masks select each axis.
/// </summary>
[System.Flags]
public enum TPAlign
{
    CENTER = 0,
    X_LEFT = 1,
    X_RIGHT = 2,
    X_MASK = X_LEFT | X_RIGHT,
    Y_TOP = 4,
    Y_BOTTOM = 8,
    Y_MASK = Y_TOP | Y_BOTTOM,
    CENTER_MIDDLE = 0
}
