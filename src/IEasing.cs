/// <summary>
/// Easing curves that map t to an eased value.
/// </summary>
public interface IEasing
{
    float EaseIn(float t);

    float EaseOut(float t);

    float EaseInOut(float t);
}
