/*
 * Moves its object to a target position, either at once or by a linear glide over animTime seconds
 * of scaled time, through a static instance claimed by the first Awake; each request stops the
 * running glide, so only the latest target is followed.
 */
using System.Collections;
using UnityEngine;

public class EyeLookAtPoint : MonoBehaviour
{
    public static EyeLookAtPoint instance;
    public Vector3 externalOffset;
    public float animTime = 0.3f;
    private Coroutine moveCoroutine;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    public void AnimateToPosition(Vector3 target, bool animate)
    {
        if (moveCoroutine != null)
            StopCoroutine(moveCoroutine);

        if (animate)
        {
            moveCoroutine = StartCoroutine(MoveToPosition(target));
        }
        else
        {
            moveCoroutine = null;
            transform.position = target;
        }
    }

    IEnumerator MoveToPosition(Vector3 target)
    {
        Vector3 start = transform.position;
        float timer = 0;
        while (timer < animTime)
        {
            timer += Time.deltaTime;
            transform.position = Vector3.Lerp(start, target, timer / animTime);
            yield return null;
        }
        // Also places the object when animTime is 0 and the loop never runs.
        transform.position = target;
    }
}
