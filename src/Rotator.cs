/*
 * Rotates an object by dragging, using one finger on touch screens or the left mouse button where
 * touch is unsupported. Horizontal movement turns it about upAxis, and vertical movement turns it
 * about rightAxis when bothAxisRotation is set. rotationAxis picks world, camera or object axes.
 * Input over a UI element is ignored. With continueMovementOnRelease a release starts a coroutine
 * that keeps turning, scaled by stopCurve, and the next press stops it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;

public class Rotator : MonoBehaviour
{
    public GameObject ObjectToRotate;
    public float speed = 0.1f;
    public bool continueMovementOnRelease;
    public AnimationCurve stopCurve;

    public enum RotationAxis { Camera, World, Object }
    public RotationAxis rotationAxis;
    /// <summary>
    /// Evaluated on every read, so Camera and Object modes follow the current orientation.
    /// </summary>
    private Vector3 upAxis
    {
        get
        {
            switch (rotationAxis)
            {
                case RotationAxis.World:
                    return Vector3.up;
                case RotationAxis.Camera:
                    return Camera.main.transform.up;
                case RotationAxis.Object:
                    return ObjectToRotate.transform.up;
            }
            return Vector3.up;
        }
    }

    public bool bothAxisRotation = true;
    private Vector3 rightAxis
    {
        get
        {
            switch (rotationAxis)
            {
                case RotationAxis.World:
                    return Vector3.right;
                case RotationAxis.Camera:
                    return Camera.main.transform.right;
                case RotationAxis.Object:
                    return ObjectToRotate.transform.right;
            }
            return Vector3.up;
        }
    }

    private bool mouseDragging = false;

    void Start()
    {
        if (ObjectToRotate == null)
            ObjectToRotate = this.gameObject;
    }

    void Update()
    {
        // Only one-finger input rotates, and the UI check runs every frame, so a drag over UI
        // stops moving the object.
        if (Input.touchCount == 1)
        {
            if (isOverGameObject()) return;

            Touch touch = Input.GetTouch(0);

            switch (touch.phase)
            {
                case TouchPhase.Began:
                    startTouch();
                    break;
                case TouchPhase.Moved:
                    // deltaPosition is the finger's pixel movement since the last frame.
                    dragObject(touch.deltaPosition.x, touch.deltaPosition.y);
                    break;
                case TouchPhase.Ended:
                    endTouch(touch.deltaPosition.x, touch.deltaPosition.y);
                    break;
            }
        }
        else if (!Input.touchSupported)
        {
            // Mouse user input
            if (Input.GetMouseButtonDown(0))
            {
                if (isOverGameObject()) return;
                this.mouseDragging = true;
                startTouch();
                return;
            }
            else if (Input.GetMouseButtonUp(0))
            {
                // A release over UI still ends the drag; only the coasting is skipped.
                this.mouseDragging = false;
                if (isOverGameObject()) return;

                // Mouse axes are scaled by Rad2Deg, e.g. an axis value of 0.1 gives 5.73, which at
                // speed 0.1 turns the object by about 0.57 degrees.
                endTouch(Input.GetAxis("Mouse X") * Mathf.Rad2Deg, Input.GetAxis("Mouse Y") * Mathf.Rad2Deg);
            }

            // Rotate
            if (this.mouseDragging)
                dragObject(Input.GetAxis("Mouse X") * Mathf.Rad2Deg, Input.GetAxis("Mouse Y") * Mathf.Rad2Deg);
        }
    }

    private bool isOverGameObject()
    {
        // With no single touch, -1 asks the EventSystem about the mouse pointer.
        int fingerId = (Input.touchCount == 1) ? Input.touches[0].fingerId : -1;
        if (EventSystem.current && EventSystem.current.IsPointerOverGameObject(fingerId))
        {
            Debug.Log("[JWST-Debug] touch is on a UI element");
            return true;
        }
        return false;
    }

    private void startTouch()
    {
        // A new press cancels any coasting left from the last release.
        if (continueMovementOnRelease)
            StopAllCoroutines();
    }

    private void endTouch(float x, float y)
    {
        if (continueMovementOnRelease)
            StartCoroutine(ContinueRotation(x, y));
    }

    private void dragObject(float x, float y)
    {
        float rotationX = speed * x;
        // Horizontal movement is negated, vertical movement is not.
        ObjectToRotate.transform.Rotate(upAxis, -rotationX);

        if (bothAxisRotation)
        {
            float rotationY = speed * y;
            ObjectToRotate.transform.Rotate(rightAxis, rotationY);
        }
    }

    private IEnumerator ContinueRotation(float x, float y)
    {
        // Starting at speed makes the loop run at least once; after each frame the curve is
        // sampled at the elapsed time, e.g. speed 0.1, curve 0.5 and x 6 turn 0.3 degrees, and the
        // loop ends only when the curve gives exactly zero.
        float movement = speed;
        float time = 0;
        while (Mathf.Abs(movement) > 0)
        {
            yield return 0;
            movement = speed * stopCurve.Evaluate(time);
            float rotationX = movement * x;
            ObjectToRotate.transform.Rotate(upAxis, -rotationX);

            if (bothAxisRotation)
            {
                float rotationY = movement * y;
                ObjectToRotate.transform.Rotate(rightAxis, rotationY);
            }
            time += Time.deltaTime;
        }
    }
}
