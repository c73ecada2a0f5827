/// <summary>
/// Blackout modes, linear or step, picked in DevSettings.
/// </summary>
public enum BlackoutType {
    Linear,
    Step
}
