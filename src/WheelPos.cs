/// <summary>
/// Four wheel positions: front pair first, each pair listed left then right.
/// </summary>
public enum WheelPos
{
    FRONT_LEFT,
    FRONT_RIGHT,
    REAR_LEFT,
    REAR_RIGHT
}
