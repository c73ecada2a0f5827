/*
 * Drives the camera's field of view from the menu into gameplay and during play. The StartGame
 * message animates it from cameraMenuAngle to cameraMaximumAngle along menuZoomOutCurve. It then
 * sets ScalingIsRunning, so FixedUpdate drifts the angle by changePerFrame each physics step,
 * clamped between the minimum and the maximum. ZoomOutAnimation pauses that drift, animates back
 * out to the maximum and then resumes it.
 */
using System.Collections;
using UnityEngine;

public class CameraController : MonoBehaviour
{
    public static CameraController instance;

    public Camera camera;
    public AnimationCurve zoomOutFieldOfView;
    public AnimationCurve menuZoomOutCurve;
    [Space(15)]
    public bool ScalingIsRunning = false;
    /// <summary>
    /// Running angle that is never clamped itself; FixedUpdate keeps adding to it and only the
    /// displayed value is clamped, so it can move past the limits.
    /// </summary>
    private float currentAngle;
    public float changePerFrame = -0.001f;

    [Header("Zoom in")]
    public float cameraMinimumAngle = 30;
    public float cameraMaximumAngle = 40;
    public float cameraMenuAngle = 28;

    [Header("Zoom out")]
    public float zoomOutAnimTime = 0.7f;
    public float menuZoomOutAnimTime = 0.4f;
    
    void Awake ()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
        Messenger.AddListener("StartGame", StartGame);
        ResetSettings();
    }

    private void StartGame()
    {
        StartCoroutine(StartGameZoomOutAnim());
    }

    public void ResetSettings()
    {
        currentAngle = cameraMenuAngle;
        camera.fieldOfView = currentAngle;
    }

    void FixedUpdate()
    {
        if (ScalingIsRunning)
        {
            // The change is applied per physics step, not per frame. With -0.001 and Unity's
            // default 0.02 s fixed step, going from 40 to 30 takes 10000 steps, about 200 seconds.
            currentAngle += changePerFrame;
            SetFieldOfViewSafe(currentAngle);
        }
    }

    private void SetFieldOfViewSafe(float angle)
    {
        if (angle > cameraMaximumAngle)
        {
            angle = cameraMaximumAngle;
        }
        if (angle < cameraMinimumAngle)
        {
            angle = cameraMinimumAngle;
        }
        camera.fieldOfView = angle;
    }
    
    private void SetFieldOfView(float angle)
    {
        camera.fieldOfView = angle;
    }

    /// <summary>
    /// Ignored unless the drift is running, so a second call during the animation does nothing.
    /// </summary>
    public void ZoomOutAnimation()
    {
        if (ScalingIsRunning)
        {
            ScalingIsRunning = false;
            StartCoroutine(ZoomOutAnim());
        }
    }

    private IEnumerator ZoomOutAnim()
    {
        float timer = 0;
        while (timer < zoomOutAnimTime)
        {
            timer += Time.deltaTime;
            float progrees = zoomOutFieldOfView.Evaluate(timer/zoomOutAnimTime);
            // Always starts from cameraMinimumAngle, not from the current angle.
            SetFieldOfView(Mathf.Lerp(cameraMinimumAngle, cameraMaximumAngle, progrees));
            yield return null;
        }
        // On the last frame the timer can pass the animation time, so the angle is set to exactly
        // the maximum afterwards.
        currentAngle = cameraMaximumAngle;
        SetFieldOfViewSafe(currentAngle);
        ScalingIsRunning = true;
    }

    private IEnumerator StartGameZoomOutAnim()
    {
        float timer = 0;
        
        while (timer < menuZoomOutAnimTime)
        {
            timer += Time.deltaTime;
            float progrees = menuZoomOutCurve.Evaluate(timer / menuZoomOutAnimTime);
            SetFieldOfView(MathHelper.Remap(progrees, 0, 1, cameraMenuAngle, cameraMaximumAngle));
            yield return null;
        }
        currentAngle = cameraMaximumAngle;
        SetFieldOfViewSafe(currentAngle);
        ScalingIsRunning = true;
    }
}
