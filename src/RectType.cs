/// <summary>
/// Four layout modes numbered 0 to 3, with FILL as the zero default.
/// </summary>
public enum RectType
{
    FILL,
    FIT,
    FILL_X,
    FILL_Y,
}
