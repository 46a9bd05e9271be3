/// <summary>
/// Mouse buttons numbered Left 0, Right 1 and Middle 2.
/// </summary>
public enum MouseButtons
{
    Left,
    Right,
    Middle
}
