/// <summary>
/// Combo kinds; Normal is the only one.
/// </summary>
public enum ComboType {
    Normal
}
