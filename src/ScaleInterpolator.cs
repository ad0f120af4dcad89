/*
 * Animates an object's uniform local scale from ScaleStart to ScaleEnd over duration seconds along
 * ScaleCurve, optionally at Start, then calls an optional callback. The Configure methods set the
 * endpoints and a 0.4 second duration, so they take effect only if called before Scale.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScaleInterpolator : MonoBehaviour
{
    public float ScaleStart = 0;
    public float ScaleEnd = 1;
    public float duration = 1f;
    public bool scaleAtStart = false;
    public GameObject ObjectToScale;
    public AnimationCurve ScaleCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);

    // Start is called before the first frame update
    void Start()
    {
        if (ObjectToScale == null)
            ObjectToScale = this.gameObject;

        if (scaleAtStart)
            Scale();
    }

    // Update is called once per frame
    void Update()
    {
    }

    public delegate void AnimationCallback();

    public void Scale (AnimationCallback finished = null) {
        // Stopping running coroutines first lets a new Scale call replace one in progress; the
        // replaced call's callback then never runs.
        StopAllCoroutines();
        ObjectToScale.transform.localScale = new Vector3(ScaleStart, ScaleStart, ScaleStart);
        StartCoroutine(ChangeScaleAnimated(ScaleStart, ScaleEnd, finished));
    }

    IEnumerator ChangeScaleAnimated(float from, float to, AnimationCallback finished)
    {
        float time = 0;
        var fromVector = new Vector3(from, from, from);
        var toVector = new Vector3(to, to, to);

        // This first yield holds the snapped ScaleStart for one frame before the change begins.
        yield return 0;
        while(time < duration)
        {
            time += Time.deltaTime;
            // With duration 0.4 and frames of about 0.1 s, the curve is sampled near 0.25, 0.5,
            // 0.75 and 1.
            ObjectToScale.transform.localScale = Vector3.Lerp(fromVector, toVector, ScaleCurve.Evaluate(time / duration));
            yield return 0;
        }

        if(finished != null)
        {
            finished();
        }
        
    }


    public void ConfigureToScaleIn(float toScale = 1)
    {
        ScaleStart = 0;
        ScaleEnd = toScale;
        duration = 0.4f;
    }

    public void ConfigureToScaleOut(float fromScale = 1)
    {
        ScaleStart = fromScale;
        ScaleEnd = 0;
        duration = 0.4f;
    }
}
