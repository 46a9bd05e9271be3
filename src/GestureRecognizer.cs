/// <summary>
/// Gesture recognition for InputService; it recognizes nothing yet, InputService only creates it.
/// </summary>
public class GestureRecognizer
{
}
