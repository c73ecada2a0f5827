/// <summary>
/// Camera shake strengths from none to strong, picked in DevSettings.
/// </summary>
public enum ShakeType
{
    None,
    Soft,
    Strong
}
