/// <summary>
/// Two-valued outcome; Failure is 0 and so is the default value.
/// </summary>
public enum RunResult
{
    Failure,
    Success
}
