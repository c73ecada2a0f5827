/// <summary>
/// Ways a bug is killed: tap, swipe or shockwave.
/// </summary>
public enum KillMethod
{
    Tap,
    Swipe,
    Shockwave
}
