/*
 * Moves this object by a scaled part of followObject's displacement since Awake. Example: if the
 * target moves (1, 2) with both multipliers at 0.1, this object moves (0.1, 0.2). z stays at its
 * start value.
 */
using UnityEngine;

public class EyeBone : MonoBehaviour
{
    [Header("Follow object")]
    public Transform followObject;

    private Vector3 followObjectStartPosition;

    [Header("Bone movement")]
    [Range(0, 0.2f)]
    public float verticalMultiplier;
    [Range(0, 0.2f)]
    public float horizontalMultiplier;

    private Vector3 startPosition;

    void Awake()
    {
        startPosition = transform.position;
        followObjectStartPosition = followObject.position;
    }

    void Update()
    {
        Vector3 delta = followObject.position - followObjectStartPosition;
        transform.position = startPosition + new Vector3(horizontalMultiplier * delta.x, verticalMultiplier * delta.y, 0);
    }

}
