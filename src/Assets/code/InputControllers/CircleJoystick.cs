using UnityEngine;

// An on-screen joystick: the finger's direction and strength from its centre.
public class CircleJoystick : MonoBehaviour
{
    public float radius = 100f;

    public CircleInput GetCircleInput()
    {
        CircleInput ci = new CircleInput();

        if (Input.GetMouseButton(0))
        {
            Vector2 offset = Input.mousePosition - transform.position;
            ci.Direction = offset.normalized;
            ci.Input = Mathf.Clamp01(offset.magnitude / radius);
        }

        return ci;
    }
}
