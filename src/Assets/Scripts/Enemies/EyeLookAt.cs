using UnityEngine;

public class EyeLookAt : MonoBehaviour
{
    public Transform lookAtGO;
    /// <summary>
    /// Each frame, turns to face the target plus a shared offset read from EyeLookAtPoint.
    /// </summary>
    void Update()
    {
        transform.LookAt(lookAtGO.position + EyeLookAtPoint.instance.externalOffset);
    }
}
