/*
 * Spins an object about the world up axis while one finger drags sideways. Touches on UI or inside
 * the touchableOffset screen margin are ignored. With upperTouchInverts, a touch starting above
 * this object's screen position reverses the direction. With continueMovementOnRelease the spin
 * continues after release, scaled by stopCurve, until a new touch begins.
 */
using UnityEngine;
using System.Collections;

public class SlideRotate : MonoBehaviour
{
    public GameObject ObjectToRotate;
    public float speed = 1f;
    public bool continueMovementOnRelease;
    public AnimationCurve stopCurve;
    public Vector2 touchableOffset;
    public bool upperTouchInverts;

    void Start()
    {
        if (ObjectToRotate == null)
            ObjectToRotate = this.gameObject;
    }

    void Update()
    {
        if (Input.touchCount == 1)
        {
            Touch touch = Input.GetTouch(0);
            if (UnityEngine.EventSystems.EventSystem.current && UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(touch.fingerId))
            {
                Debug.Log("[JWST-Debug] touch is on a UI element");
                return;
            }
            // e.g. an offset of (50, 100) on a 1080 by 1920 screen accepts x from 50 to 1030 and y
            // from 100 to 1820.
            if (touch.position.x < touchableOffset.x || touch.position.y < touchableOffset.y ||
              touch.position.x > Screen.width - touchableOffset.x || touch.position.y > Screen.height - touchableOffset.y)
            {
                Debug.Log("[JWST-Debug] touch is out of bounds");
                return;
            }
            switch (touch.phase)
            {
                case TouchPhase.Began:
                    if (continueMovementOnRelease)
                        StopAllCoroutines();
                    // Compares with this object's screen height, not that of ObjectToRotate.
                    if (upperTouchInverts && touch.position.y > Camera.main.WorldToScreenPoint(transform.position).y)
                        rotationSide = -1;
                    else
                        rotationSide = 1;
                    break;
                case TouchPhase.Moved:
                    ObjectToRotate.transform.Rotate(Vector3.up, -touch.deltaPosition.x * speed * rotationSide);
                    break;
                case TouchPhase.Ended:
                    if (continueMovementOnRelease)
                        StartCoroutine(ContinueRotation(touch.deltaPosition.x));
                    break;
            }
        }
    }

    private float rotationSide = 1;
    /// <summary>
    /// The parameter hides the field; it is the release delta in pixels, while this.speed still
    /// scales the turn. The loop stops once the curve brings it to 1 or less, e.g. 20 at curve 0.5
    /// gives 10.
    /// </summary>
    private IEnumerator ContinueRotation(float speed)
    {
        float movement = speed;
        float time = 0;
        while (Mathf.Abs(movement) > 1f)
        {
            yield return 0;
            movement = speed * stopCurve.Evaluate(time);
            ObjectToRotate.transform.Rotate(Vector3.up, -movement * this.speed * rotationSide);
            time += Time.deltaTime;
        }
    }
}
