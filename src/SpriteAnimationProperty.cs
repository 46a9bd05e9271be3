/// <summary>
/// Sprite properties an animation can drive: position, scale, rotation, alpha and color.
/// </summary>
public enum SpriteAnimationProperty
{
    Position,
    LocalScale,
    EulerAngles,
    Alpha,
    ColorVector
}
