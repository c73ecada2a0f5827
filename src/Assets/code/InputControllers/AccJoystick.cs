/*
 * Turns frame-to-frame accelerometer changes into movement of a visualizer transform kept inside a
 * rectangle. That offset is exposed as a CircleInput direction and a 0–1 strength. Each Update
 * takes the x and y change in Input.acceleration, scales it by forceMultiplier and adds it to the
 * visualizer's position. The visualizer therefore tracks accumulated tilt changes rather than
 * absolute tilt, and ResetAccJoystick recenters it. GetCircleInput reuses one CircleInput, so
 * every caller gets the same mutable object.
 */
using UnityEngine;
using UnityEngine.UI;

public class AccJoystick : MonoBehaviour
{
    public float forceMultiplier = 5f;

    [Header("Visualizer")]
    public Transform accVisualizer;
    /// <summary>
    /// For each range, x is the minimum and y the maximum of world position, on the x axis here and
    /// the y axis below.
    /// </summary>
    public Vector2 horizontalBoundries;
    public Vector2 verticalBoundries;

    [Header("Acc settings")]
    private Vector3 startAccRotation;
    private Vector3 lastAccRotation;
    private Vector3 currentAccRotation;
    private Vector3 accRotationDiff;

    private float xRot;
    private float yRot;
    private float zRot;

    CircleInput ci;

    // Start is called before the first frame update
    void Start()
    {
        startAccRotation = Input.acceleration;
        // Seeding the current reading means the first Update's delta is measured from the start
        // reading, not from zero.
        currentAccRotation = startAccRotation;
        ci = new CircleInput(); 
    }

    // Update is called once per frame
    void Update()
    {
        xRot = Input.acceleration.x;
        yRot = Input.acceleration.y;
        zRot = Input.acceleration.z;

        lastAccRotation = currentAccRotation;
        currentAccRotation = Input.acceleration;

        // Example: acceleration x goes from 0.10 to 0.14, giving a diff of 0.04; with
        // forceMultiplier 5 the visualizer moves 0.2 units.
        accRotationDiff = currentAccRotation - lastAccRotation;

        // Z is dropped so the visualizer stays in its plane.
        Vector3 direction = new Vector3(0, 0, 0);
        direction.x = accRotationDiff.x;
        direction.y = accRotationDiff.y;

        MoveVisualizer(direction);       
    }

    private void MoveVisualizer(Vector3 moveDirection)
    {
        // prerachunok
        Vector3 newValue = accVisualizer.position + (moveDirection * forceMultiplier);

        // x 
        // clapm rotation
        if (newValue.x < horizontalBoundries.x)
        {
            newValue.x = horizontalBoundries.x;
        }
        // If a range's x exceeds its y, this second check wins and the value ends at y.
        if (newValue.x > horizontalBoundries.y)
        {
            newValue.x = horizontalBoundries.y;
        }

        // y
        if (newValue.y < verticalBoundries.x)
        {
            newValue.y = verticalBoundries.x;
        }
        if (newValue.y > verticalBoundries.y)
        {
            newValue.y = verticalBoundries.y;
        }

        // applu
        accVisualizer.position = newValue;      
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.blue;
        // Draws the clamp rectangle at z -5 in the editor while the object is selected.
        Gizmos.DrawLine(new Vector3(horizontalBoundries.x, verticalBoundries.x, -5f), new Vector3(horizontalBoundries.y, verticalBoundries.x, -5f));
        Gizmos.DrawLine(new Vector3(horizontalBoundries.x, verticalBoundries.y, -5f), new Vector3(horizontalBoundries.y, verticalBoundries.y, -5f));

        Gizmos.DrawLine(new Vector3(horizontalBoundries.x, verticalBoundries.x, -5f), new Vector3(horizontalBoundries.x, verticalBoundries.y, -5f));
        Gizmos.DrawLine(new Vector3(horizontalBoundries.y, verticalBoundries.x, -5f), new Vector3(horizontalBoundries.y, verticalBoundries.y, -5f));
    }

    internal CircleInput GetCircleInput()
    {
        // Zero minus position is the negated position, and the negation below cancels it. Example:
        // position (2, 1), accMultiplier 3 gives a direction of (6, 3).
        Vector3 result = (Vector3.zero - accVisualizer.position) * DevSettings.instance.accMultiplier;

        ci.Direction = new Vector2(result.x, result.y);
        ci.Direction = -ci.Direction;
        // The distance from the origin is passed to Remap with 0–14 as the input range and 0–1 as
        // the output range.
        ci.Input = Normalize(Vector3.Distance(Vector3.zero, accVisualizer.position));

        return ci;
    }

    private float Normalize(float input)
    {
        return MathHelper.Remap(input, 0f, 14f, 0f, 1f);
    }

    public void ResetAccJoystick()
    {
        accVisualizer.position = Vector3.zero;

        // currentAccRotation is not reset, so the next Update's delta continues from the last
        // reading.
        startAccRotation = Input.acceleration;
    }
}
