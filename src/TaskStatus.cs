/// <summary>
/// Task lifecycle states; Running is 0 and so is the default value.
/// </summary>
public enum TaskStatus
{
    Running,
    Ready,
    Done
}
