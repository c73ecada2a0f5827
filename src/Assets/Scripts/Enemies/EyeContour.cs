using UnityEngine;

public class EyeContour : MonoBehaviour
{

    /// <summary>
    /// Flags enemies that enter the eye outline as on the eye.
    /// </summary>
    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Enemy")
        {
            other.GetComponent<Enemy>().IsOnEye = true;
        }
    }
}
