/// <summary>
/// Names the two build kinds, development and release, that BuildConfiguration holds.
/// </summary>
public enum BuildType
{
    Development,
    Release
}
