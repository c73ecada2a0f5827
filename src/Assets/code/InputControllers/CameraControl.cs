/// <summary>
/// Camera control modes; DevSettings defaults to ClosestBug.
/// </summary>
public enum CameraControl
{
    Accelerometer,
    FingerFollow,
    Joystick,
    ClosestBug,
    StrongesBug,
    ClosestPlusAcc
}
