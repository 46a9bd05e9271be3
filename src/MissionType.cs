/// <summary>
/// Mission kinds GoTo, GoToTime and Route, with None last at value 3.
/// </summary>
public enum MissionType
{
    GoTo,
    GoToTime,
    Route,
    None
}
