/*
 * Shows a point of interest in a panel that slides horizontally. Open, Retract and Hide move the
 * panel's x position to its own width, RectratedOffset or 0, either at once or through the
 * ChangePosition coroutine, and record the matching state. SetPOI rebuilds the scrollable Content:
 * it destroys old children, then stacks text labels and images top to bottom, each placed under
 * the previous one through lastTransform. Finally it sizes Content to the total height. Video
 * elements get a play overlay whose click hides the panel and passes the clip to videoController.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class POIDisplay : MonoBehaviour
{
    /// <summary>
    /// Closed is the default value, so IsVisible stays false until the panel is opened or
    /// retracted.
    /// </summary>
    private enum State
    {
        Closed, Open, Retracted
    };

    public Text title;
    public RectTransform Content;
    public float TopMargin;
    public float ParagraphSpacing;
    public Font ParagraphFont;
    public int ParagraphTextSize = 32;
    public float RectratedOffset = 400;
    public AnimationCurve AnimationCurve;
    public POIVideoController videoController;
    public Sprite videoImage;

    /// <summary>
    /// Looked up on every access; needs a Canvas among the parents.
    /// </summary>
    private Rect canvasRect { get { return (this.GetComponentInParent<Canvas>().transform as RectTransform).rect; } }
    private RectTransform lastTransform;

    private State state;

    public bool IsVisible
    {
        get { return state != State.Closed; }
    }

    
    void Start()
    {
        var rect = transform as RectTransform;
        // offsetMax.y - offsetMin.y equals the current sizeDelta.y, so only the width changes, to
        // the canvas width.
        rect.sizeDelta = new Vector2(canvasRect.size.x, rect.offsetMax.y - rect.offsetMin.y);
    }

    public void Show(ModelPOI poi)
    {
        SetPOI(poi);
        Open(true);
    }

    public void Open(bool animated = false)
    {
        var rect = transform as RectTransform;
        rect.sizeDelta = new Vector2(canvasRect.size.x, rect.offsetMax.y - rect.offsetMin.y);

        // Open moves the panel's world x to its own width. On a 1080-wide canvas that is 1080,
        // against 400 for Retract and 0 for Hide.
        Vector2 position = new Vector2(rect.sizeDelta.x, rect.position.y);

        if (animated)
            StartCoroutine(ChangePosition(position, 0.4f));
        else
            rect.position = position;

        // The state changes at once, so IsVisible flips before the slide has finished.
        state = State.Open;
    }

    public void Hide(bool animated = false)
    {
        var rect = transform as RectTransform;

        Vector2 position = new Vector2(0, rect.position.y);

        if (animated)
            StartCoroutine(ChangePosition(position, 0.4f));
        else
            rect.position = position;

        state = State.Closed;
    }
    
    public void Retract(bool animated = false)
    {
        var rect = transform as RectTransform;

        Vector2 position = new Vector2(RectratedOffset, rect.position.y);

        if (animated)
            StartCoroutine(ChangePosition(position, 0.4f));
        else
            rect.position = position;
        
        state = State.Retracted;
    }

    public void ClickedClose()
    {
        Hide(true);
    }

    public void ClickedRetract()
    {
        // Toggles between Open and Retracted; from Closed it retracts.
        if (state == State.Retracted)
            Open(true);
        else
            Retract(true);
    }

    public void SetTopMargin(float margin)
    {
        var rect = transform as RectTransform;
        // A negative offsetMax.y pulls the top edge down from its anchor by the margin.
        rect.offsetMax = new Vector2(rect.offsetMax.x, -margin);
    }

    IEnumerator ChangePosition(Vector2 to, float duration)
    {
        var rectTransform = transform as RectTransform;
        Vector3 from = rectTransform.position;
        float currentLerpTime = 0;

        // The first yield waits one frame before any movement.
        yield return null;

        while (currentLerpTime < duration)
        {
            currentLerpTime += Time.deltaTime;
            // Vector2.Lerp clamps its parameter, so curve values outside 0..1 cannot overshoot;
            // the Vector2 result also sets z to 0. With duration 0.4 and deltaTime 0.1, the curve
            // is read at 0.25, 0.5, 0.75 and 1.
            rectTransform.position = Vector2.Lerp(from, to, AnimationCurve.Evaluate(currentLerpTime / duration));
            yield return null;
        }

        // Snaps to the target even if the curve's value at 1 is not 1.
        rectTransform.position = to;
    }


    // METHODS -------------------

    public void SetPOI(ModelPOI poi)
    {
        // Each new POI starts scrolled to the top.
        GetComponentInChildren<ScrollRect>().verticalNormalizedPosition = 1;

        // Cleared so the first element is placed at -TopMargin.
        lastTransform = null;

        // Destroy is deferred to the end of the frame. Layout reads only lastTransform, so the old
        // children do not affect placement.
        foreach (RectTransform child in Content.transform)
            Destroy(child.gameObject);

        title.text = poi.title;

        foreach(var element in poi.elements)
        {
            switch (element.type)
            {
                case POIElement.Type.Text:
                    addText(element.text);
                    break;
                case POIElement.Type.Image:
                    addImage(element.image);
                    break;
                case POIElement.Type.Video:
                    // A video element shows its still image plus a play overlay.
                    addImage(element.image, element.video);
                    break;

            }
        }

        // Set the container size
        float newSize = lastTransform ? lastTransform.localPosition.y - lastTransform.sizeDelta.y - ParagraphSpacing : 0;
        Content.sizeDelta = new Vector2(Content.rect.x, Mathf.Abs(newSize));
    }

    private void addText(string text)
    {
        var textLabel = new GameObject("textLabel");
        textLabel.transform.SetParent(Content, false);

        var textComp = textLabel.AddComponent<Text>();
        textComp.font = ParagraphFont;
        textComp.fontSize = ParagraphTextSize;
        textComp.text = text;
        
        // Placed below the previous element. A previous element at y=-40, 100 high, with spacing
        // 20 puts this one at -160.
        float position = lastTransform ? lastTransform.localPosition.y - lastTransform.sizeDelta.y - ParagraphSpacing : -TopMargin;

        // Stretched across Content with its pivot at the top, so localPosition.y marks its top
        // edge.
        textComp.rectTransform.anchorMin = Vector2.up;
        textComp.rectTransform.anchorMax = Vector2.one;
        textComp.rectTransform.pivot = Vector2.up;
        textComp.rectTransform.offsetMin = Vector2.zero;
        textComp.rectTransform.offsetMax = Vector2.zero;

        lastTransform = textComp.rectTransform;

        ContentSizeFitter fitter = textLabel.AddComponent<ContentSizeFitter>();
        fitter.horizontalFit = ContentSizeFitter.FitMode.Unconstrained;
        fitter.verticalFit = ContentSizeFitter.FitMode.PreferredSize;
        // Applies the preferred text height now, so the next element reads the correct
        // sizeDelta.y.
        fitter.SetLayoutVertical();

        // Set after fitting; with the top pivot, resizing keeps the top edge at this position.
        textComp.rectTransform.localPosition = Vector2.up * position;
    }

    private void addImage(Sprite image)
    {
        addImage(image, null);
    }

    private void addImage(Sprite image, UnityEngine.Video.VideoClip video)
    {
        var imageGO = new GameObject("image");
        imageGO.transform.SetParent(Content, false);

        var imageComp = imageGO.AddComponent<Image>();
        imageComp.sprite = image;
        imageComp.preserveAspect = true;

        float position = lastTransform ? lastTransform.localPosition.y - lastTransform.sizeDelta.y - ParagraphSpacing : -TopMargin;

        imageComp.rectTransform.anchorMin = Vector2.up;
        imageComp.rectTransform.anchorMax = Vector2.one;
        imageComp.rectTransform.pivot = Vector2.up;
        imageComp.rectTransform.localPosition = new Vector2(0, position);

        // Adjust image size and set it at middle
        float aspect = (image.rect.size.x / image.rect.size.y);
        // The width is capped at Content's width and the height follows the aspect ratio. A
        // 1200×600 sprite in 1000-wide Content becomes 1000×500 with offset 0. A 600×300 sprite
        // stays 600 wide with 200 of inset on each side.
        float width = Mathf.Min(Content.rect.width, image.rect.size.x);
        var offset = Mathf.Max(0, (Content.rect.width - image.rect.size.x) / 2);
        Debug.Log("TOTAL WIDTH = " + Content.rect.width + "  -  IMG WIDTH = " + image.rect.size.x +  " - OFFSET = " + offset);
        imageComp.rectTransform.sizeDelta = new Vector2(width, width / aspect);
        // With stretched horizontal anchors, these insets set the width to Content width minus
        // twice the offset, which centres the image.
        imageComp.rectTransform.offsetMin = new Vector2(offset, imageComp.rectTransform.offsetMin.y);
        imageComp.rectTransform.offsetMax = new Vector2(-offset, imageComp.rectTransform.offsetMax.y);

        lastTransform = imageComp.rectTransform;

        // Instatitate image overlay and resume-button if video is availible
        if (video != null && videoImage != null)
        {
            // Copies the image object and nests it inside the original, so the overlay starts with
            // the same image setup.
            GameObject VideoImage = Instantiate(imageGO);
            VideoImage.transform.SetParent(imageGO.transform, false);

            var VideoImageComp = VideoImage.GetComponent<Image>();
            VideoImageComp.sprite = videoImage;
            VideoImageComp.rectTransform.localPosition = Vector2.zero;

            var Resumebutton = VideoImage.AddComponent<Button>();
            Resumebutton.targetGraphic = VideoImageComp;
            Resumebutton.onClick.AddListener(() =>
            {
                if (videoController)
                {
                    // The panel is hidden instantly before playback; without a controller, the
                    // click only logs.
                    Hide(false);
                    videoController.PlayVideo(video);
                }
                else
                    Debug.Log("[JWST-Debug] Video controller was not set");
            });
        }
    }
}
