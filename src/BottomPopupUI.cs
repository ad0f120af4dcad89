/*
 * Slides a bottom text panel to its open or closed position through a UIPositionInterpolater on
 * the same object, and clears the text only once the closing move ends.
 */
using UnityEngine;
using UnityEngine.UI;

public class BottomPopupUI : MonoBehaviour
{
    public Text Label;

    private UIPositionInterpolater interpolator;

    public void Show(string text, UIPositionInterpolater.OnAnimationFinished then = null)
    {
        if (interpolator == null)
        {
            interpolator = GetComponent<UIPositionInterpolater>();
        }

        Label.text = text;

        interpolator.Move(PositionName.Open, true, then);
    }

    public void Hide(UIPositionInterpolater.OnAnimationFinished then = null)
    {
        // Relies on Show having run first, since only Show looks the interpolator up.
        interpolator.Move(PositionName.Close, true, delegate ()
        {
            Label.text = "";
            if (then != null)
                then.Invoke();
        });
    }
}
