/*
 * Animates a cursor image while highlighted. Switching on records the cursor's anchored position.
 * Each frame then offsets it by Curve, evaluated at time since level load, times Amplitude.
 * Switching off restores the recorded position and hides the image.
 */
using UnityEngine;
using UnityEngine.UI;

public class HightLightCursor : MonoBehaviour
{
    public Image Cursor;
    public AnimationCurve Curve;
    public Vector2 Amplitude;

    Vector2 initialPosition;
    bool highlighted;
    
    public void SetHighlighted(bool highlighted)
    {
        // Repeated calls with the same value do nothing, so the recorded rest position is never
        // overwritten with an animated one.
        if(this.highlighted != highlighted)
        {
            if (highlighted)
            {
                initialPosition = Cursor.rectTransform.anchoredPosition;
            }
            else
            {
                Cursor.rectTransform.anchoredPosition = initialPosition;
            }

            this.highlighted = highlighted;
            Cursor.GetComponent<Image>().enabled = highlighted;
        }
    }

    protected void Update()
    {
        if (highlighted)
        {
            Vector2 offset = Curve.Evaluate(Time.timeSinceLevelLoad) * Amplitude;
            Cursor.rectTransform.anchoredPosition = initialPosition + offset;
        }
    }
}
