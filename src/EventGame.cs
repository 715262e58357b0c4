/// <summary>
/// Game event states: Normal, plus an In and Out state for each of the UFO, meteor and enemy.
/// </summary>
public enum EventGame
{
    Normal,
    UFOIn,
    UFOOut,
    MeteorIn,
    MeteorOut,
    EnemyIn,
    EnemyOut
}
