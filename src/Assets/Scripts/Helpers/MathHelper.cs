/*
 * Stateless helpers for vectors and angles in the xy plane.
 */
using UnityEngine;

public static class MathHelper
{
    public static Vector3 DirectionTo(Vector3 from, Vector3 to)
    {
        // Coinciding points give the zero vector.
        return (to - from).normalized;
    }

    // Turns about z so that the object's up (+y) points at 'to'.
    public static Quaternion LookAt2D(Vector3 from, Vector3 to)
    {
        // For example, a target straight to the right gives 0° and a −90° turn, moving +y onto +x.
        float angle = Mathf.Atan2(to.y - from.y, to.x - from.x) * Mathf.Rad2Deg;
        return Quaternion.Euler(0, 0, angle - 90);
    }

    public static Vector3 PerpendicularVector2D(Vector2 vector, bool clockwise)
    {
        // For example, (1,0) gives (0,−1) clockwise and (0,1) otherwise.
        return clockwise ? new Vector3(vector.y, -vector.x, 0) : new Vector3(-vector.y, vector.x, 0);
    }

    // Radians.
    public static float AngleOnCircle(Vector2 centre, Vector2 point)
    {
        return Mathf.Atan2(point.y - centre.y, point.x - centre.x);
    }

    public static Vector3 RotateDirectionByAngle(Vector3 direction, float degrees)
    {
        return Quaternion.Euler(0, 0, degrees) * direction;
    }

    public static float Remap(float value, float from1, float to1, float from2, float to2)
    {
        // Unclamped linear map; for example, 5 from 0..10 onto 100..200 gives 150.
        return (value - from1) / (to1 - from1) * (to2 - from2) + from2;
    }
}
