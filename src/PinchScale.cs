/*
 * Scales ObjectToScale uniformly with a two-finger pinch. Start applies the scale saved under
 * "SceneScale" when SaveScale is on, and InitialScale otherwise. Update tracks up to two fingers
 * that begin inside the screen minus the touchableOffset margins. When the second finger lands, it
 * records their distance and the scale at that moment. In each frame where both tracked fingers
 * are reported, the scale becomes that start scale times the current distance over the first one.
 * Results outside the minimum–maximum range are skipped, not clamped.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PinchScale : MonoBehaviour {

    public GameObject ObjectToScale;
    public float InitialScale = 0.5f;
    public float minimumScale = 0.1f;
    public float maximumScale = 2f;
    public Vector2 touchableOffset;
    public bool SaveScale = true;

    public Text FeedbackLabel;

    float firstDistance;

	/// <summary>
	/// Keyed by fingerId, holding the Touch from Began; at most two entries.
	/// </summary>
	Dictionary<int, Touch> touches = new Dictionary<int, Touch>();
    Vector3 scaleStart;

    void Start () {
        float initialScale = InitialScale;
        if(SaveScale && PlayerPrefs.HasKey("SceneScale"))
        {
            initialScale = PlayerPrefs.GetFloat("SceneScale");
        }

        Vector3 scale = new Vector3(initialScale, initialScale, initialScale);
        ObjectToScale.transform.localScale = scale;
        refreshFeedback();
    }

	bool hasTouch(Touch touch){
		return touches.ContainsKey (touch.fingerId);
	}

	void removeTouch(Touch touch){
		if (hasTouch (touch))
			touches.Remove (touch.fingerId);

		// The feedback label hides once every tracked finger has lifted.
		if (touches.Count == 0 && FeedbackLabel)
        {
			FeedbackLabel.gameObject.SetActive (false);
        }
	}

    void refreshFeedback()
    {
        if(FeedbackLabel)
        {
            FeedbackLabel.text = "Taille du modèle : " + ObjectToScale.transform.localScale.x.ToString("0.00");
            FeedbackLabel.gameObject.SetActive(true);
        }
    }

    

    void Update () {

		List<Touch> touchesChanged = new List<Touch>();
		
		if (Input.touchCount == 0 && touches.Count > 0) {
			// Clears tracking when no fingers remain on screen.
			touches = new Dictionary<int, Touch>();
		}

        for (int i = 0; i < Input.touchCount; i++)
        {
            Touch touch = Input.GetTouch(i);

            switch (touch.phase)
            {
                case TouchPhase.Began:
				if (!hasTouch (touch) && touches.Count < 2) {
					// With an offset of (50,100) on a 1080×1920 screen, a touch at x=30 or y=1850
					// is ignored.
					if (touch.position.x < touchableOffset.x || touch.position.y < touchableOffset.y || 
						touch.position.x > Screen.width - touchableOffset.x || touch.position.y > Screen.height - touchableOffset.y) {
						Debug.Log ("[JWST-Debug] touch is out of bounds");
						// Exits only the switch; the loop goes on to the next touch.
						break;
					}
					
                        touches[touch.fingerId] = touch;
                        // Updated for each accepted finger, so the scale at the moment the second
                        // finger lands becomes the baseline.
                        scaleStart = ObjectToScale.transform.localScale;

                        if (touches.Count == 2)
                        {
                            Touch[] touch2 = new Touch[2];
                            touches.Values.CopyTo(touch2, 0);   // extract the values as an array
                            firstDistance = (touch2[0].position - touch2[1].position).magnitude;
                        }
                    }
                    break;

                case TouchPhase.Ended:
                case TouchPhase.Canceled:
				removeTouch (touch);
                    break;
                
                case TouchPhase.Moved:
                case TouchPhase.Stationary:
				if(hasTouch(touch))
					touchesChanged.Add(touch);
                    break;
            }
        }

		// Both tracked fingers must be moving or stationary this frame; a single finger never
		// scales.
		if(touchesChanged.Count == 2)
		{
			float secondDistance = (touchesChanged[0].position - touchesChanged[1].position).magnitude;
			// Fingers 200 px apart at the start and 300 now, with a start scale of 0.5, give 0.75.
			float factor = secondDistance / firstDistance;

			Vector3 newScale = scaleStart * factor;
			// Only x is checked because the scale is uniform; the bounds are exclusive, so exactly
			// 2 is rejected.
			if (newScale.x > minimumScale && newScale.x < maximumScale)
            {
				ObjectToScale.transform.localScale = newScale;

                // Save user-defined scale
                if(SaveScale)
                { 
                    // Written on every accepted frame, so the last pinched scale is restored by
                    // Start next time.
                    PlayerPrefs.SetFloat("SceneScale", newScale.x);
                }

                refreshFeedback();
            }
		}
    }
}
