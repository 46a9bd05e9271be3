/// <summary>
/// Nine anchor points: three rows of top, center and bottom, each with three horizontal positions.
/// </summary>
public enum AnchorMethod
{
    TopLeft,
    TopCenter,
    TopRight,
    CenterLeft,
    Center,
    CenterRight,
    BottomLeft,
    BottomCenter,
    BottomRight
}
