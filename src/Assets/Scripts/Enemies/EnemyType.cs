/// <summary>
/// Bug kinds; Ant1 and Centipede are aliases with the values of Ant and Centipide.
/// </summary>
public enum EnemyType
{
    Ant,
    Ant1 = Ant,
    Ant2,
    Spider,
    Spider2,
    Bee,
    Firefly,
    Centipide,
    Centipede = Centipide
}
