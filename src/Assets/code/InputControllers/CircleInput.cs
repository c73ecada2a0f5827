/*
 * A joystick reading: a unit direction and a strength from 0 to 1.
 */
using UnityEngine;

public class CircleInput
{
    public Vector2 Direction;
    public float Input;
}
