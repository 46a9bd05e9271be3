/// <summary>
/// Contract for objects that advance by a tick length and can be reset.
/// </summary>
internal interface ITickable
{
    void Tick(double tickLength);

    void Reset();
}
