/*
 * Moves and zooms an orthographic camera, either by tracking a character's x and y each frame or
 * by timed transitions run as coroutines. Start records the camera's size and position, and the
 * reset transition returns to them. Focus, reset and zoom share one coroutine handle: each public
 * entry stops the running transition before starting its own, so only one transition drives the
 * camera at a time. Focus and zoom shape their progress through zoomCurve, while reset blends
 * linearly.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraController : MonoBehaviour {
    public float speed = 0.1f;
    public GameCharacterController FollowCharacter;
    public bool ManualControlEnabled = true;

    public AnimationCurve zoomCurve;

    /// <summary>
    /// Set in Start, together with the two defaults below; the transitions rely on camera_ being
    /// set.
    /// </summary>
    protected Camera camera_;
    protected float defaultSize_;
    protected Vector3 defaultPosition_;

    /// <summary>
    /// Holds whichever transition is running, so a new request can stop it and size and position
    /// are never driven by two routines at once.
    /// </summary>
    protected Coroutine cameraRoutine_;

    private float minCameraX;
    private float maxCameraX;
    private float minCameraY;
    private float maxCameraY;

    private bool mouseDown;
    private Vector3 dragOrigin;

    private void Start() {
        camera_ = GetComponent<Camera>();
        defaultSize_ = camera_.orthographicSize;
        defaultPosition_ = camera_.transform.position;
    }

    /// <summary>
    /// A zoom of zero or less keeps the current size, so only the position moves.
    /// </summary>
    public void FocusCameraOn(Vector3 targetPosition, float duration, float zoom = -1f) {
        if (cameraRoutine_ != null) {
            StopCoroutine(cameraRoutine_);
        }

        cameraRoutine_ = StartCoroutine(FocusCameraOnRoutine(targetPosition, duration, zoom));
    }

    private IEnumerator FocusCameraOnRoutine(Vector3 targetPosition, float duration, float zoom = -1f) {
        float endingSize = zoom > 0f ? zoom : camera_.orthographicSize;
        float startingSize = camera_.orthographicSize;

        float focusDurationRemaing = duration;

        Vector3 startingPos = camera_.transform.position;
        // Copying the camera's own z keeps the lerp from moving it along its view axis; only x and
        // y change.
        targetPosition.z = camera_.transform.position.z;

        while (focusDurationRemaing > 0f) {
            // With duration 2 and 0.5 s remaining, t = 0.75; zoomCurve maps t to the blend used
            // for both position and size.
            float t = 1f-(focusDurationRemaing / duration);
            float scalar = zoomCurve.Evaluate(t);
            camera_.transform.position = Vector3.Lerp(startingPos, targetPosition, scalar);
            camera_.orthographicSize = Mathf.Lerp(startingSize, endingSize, scalar);
            focusDurationRemaing -= Time.deltaTime;
            yield return null;
        }
    }

    /// <summary>
    /// A duration of zero or less, the default being -1, snaps straight to the size and position
    /// saved in Start.
    /// </summary>
    public void ResetCameraFocus(float duration = -1f) {
        if (cameraRoutine_ != null) {
            StopCoroutine(cameraRoutine_);
        }

        cameraRoutine_ = StartCoroutine(ResetCameraFocusRoutine(duration));
    }

    private IEnumerator ResetCameraFocusRoutine(float duration = 0f) {
         if (duration > 0f) {
            float endingSize = defaultSize_;
            float startingSize = camera_.orthographicSize;

            float resizeTime = duration;
            float resizeTimeReamining = duration;

            Vector3 endingPosition = defaultPosition_;
            Vector3 startingPosition = camera_.transform.position;

            while (resizeTimeReamining > 0f) {
                camera_.transform.position = Vector3.Lerp(startingPosition, endingPosition, 1f-(resizeTimeReamining / resizeTime));
                camera_.orthographicSize = Mathf.Lerp(startingSize, endingSize, 1f-(resizeTimeReamining / resizeTime));
                resizeTimeReamining -= Time.deltaTime;

                yield return null;
            }
            // The loop exits while a fraction of the blend remains, so the end values are set
            // exactly here.
            camera_.orthographicSize = endingSize;
            camera_.transform.position = endingPosition;
        } else {
            camera_.orthographicSize = defaultSize_;
            camera_.transform.position = defaultPosition_;
            
            yield return null;
        }
    }

    public void Zoom(float duration, float zoom) {
        if (cameraRoutine_ != null) {
            StopCoroutine(cameraRoutine_);
        }

        cameraRoutine_ = StartCoroutine(ZoomRoutine(duration, zoom));
    }

    private IEnumerator ZoomRoutine(float duration, float zoom) {
        // A duration of zero or less applies the target size at once.
        if (duration > 0f) {
            float startingSize = camera_.orthographicSize;
            float endingSize = zoom;

            float zoomTime = duration;
            float zoomTimeRemaining = duration;

            // Each frame recomputes size from the starting size rather than the current one, so
            // the curve alone decides the path.
            while (zoomTimeRemaining > 0f) {
                // (1-(remaining/total))
                float x = 1f-(zoomTimeRemaining / zoomTime);
                float y = zoomCurve.Evaluate(x);

                // camera's change in size from current size to target value.
                float size = startingSize + (endingSize-startingSize)*y;

                camera_.orthographicSize = size;

                zoomTimeRemaining -= Time.deltaTime;

                Debug.LogFormat("x = {0}, y = {1}, size = {2}", x, y, size);
                yield return null;
            }
        } else {
            camera_.orthographicSize = zoom;
            yield return null;
        }
    }

     private void Update() {
        // Manually send Camera to follow Game Character 
        if (FollowCharacter != null) {
            // Starting from the camera's own position keeps its z; only x and y follow the
            // character.
            Vector3 tempCharFollow = this.camera_.transform.position;
            tempCharFollow.x = FollowCharacter.transform.position.x;
            tempCharFollow.y = FollowCharacter.transform.position.y;
            this.transform.position = tempCharFollow;
        }
        else if (ManualControlEnabled) { 
        }
    }

}
