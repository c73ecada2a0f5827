/// <summary>
/// Spawn angle sizes, plus Random, picked in WaveBalanceSO.
/// </summary>
public enum SpawnAngleType
{
    Small,
    Medium,
    Large,
    Random
}
