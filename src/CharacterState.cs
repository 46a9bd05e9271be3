/// <summary>
/// Nine character states covering movement, flight, landing, dying and attacking.
/// </summary>
public enum CharacterState
{
    Stationary,
    Moving,
    Jumping,
    Falling,
    Landing,
    Dying,
    Flying,
    BoostFlying,
    Attacking
}
