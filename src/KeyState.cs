/// <summary>
/// Four key input states: None, Down, Press and Up.
/// </summary>
public enum KeyState
{
    None,
    Down,
    Press,
    Up
}
