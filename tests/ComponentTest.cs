/*
 * Tests the app's input and UI components one at a time, each built on a fresh GameObject by Add
 * and driven through Host with simulated touches, mouse states, frames and elapsed time. The
 * helpers at the top build the shared fixtures: Pinch puts two fingers around the centre of the
 * 1080×1920 screen that EngineTest sets up, Pincher and WorldRotator make a PinchScale or Rotator
 * ready to act, and Yaw reads the resulting turn. Each test then asserts the transforms, texts,
 * sprites and PlayerPrefs values the component leaves behind.
 */
using System.Collections.Generic;
using System.Linq;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>The app's single components, each built as a scene would hold it.</summary>
public class ComponentTest : EngineTest
{
    static T Add<T>(string name, Transform parent = null) where T : Component
    {
        // The component's GameObject has the given name; with no parent it stays at the scene
        // root.
        var component = new GameObject(name).AddComponent<T>();
        // worldPositionStays is false, so the child keeps its local position, rotation and scale
        // under the new parent.
        if (parent) component.transform.SetParent(parent, false);
        return component;
    }

    /// <summary>
    /// Heading of the forward axis around world up, in degrees: forward (0, 0, 1) gives 0 and (-1,
    /// 0, 0) gives -90.
    /// </summary>
    static float Yaw(Component c) { var f = c.transform.forward; return Mathf.Atan2(f.x, f.z) * Mathf.Rad2Deg; }

    /// <summary>
    /// Both fingers sit on y = 960 and are centred on x = 540, with ids 0 and 1; a gap of 100 puts
    /// them at x = 490 and x = 590, and both take the same phase in one frame.
    /// </summary>
    static void Pinch(TouchPhase phase, float gap)
    {
        Host.SetTouches(Touch(new Vector2(540 - gap / 2, 960), phase), Touch(new Vector2(540 + gap / 2, 960), phase, finger: 1));
        Host.Frame();
    }

    static PinchScale Pincher(string name)
    {
        // ObjectToScale is pointed at its own object, so the tests read the pinch result from
        // pinch.transform.
        var pinch = Add<PinchScale>(name);
        pinch.ObjectToScale = pinch.gameObject;
        return pinch;
    }

    static Rotator WorldRotator()
    {
        var rotator = Add<Rotator>("Rotator");
        rotator.rotationAxis = Rotator.RotationAxis.World;
        return rotator;
    }

    /// <summary>
    /// A 50 px drag turns SlideRotate by -50° but the world Rotator by only -5°, so the two read
    /// the same touch at different rates. With continueMovementOnRelease the rotator keeps turning
    /// after release: over the first second it adds another -77.5° to reach -82.5°, and a further
    /// second leaves it there once the linear stop curve has fallen from 1 to 0 at 0.5 s.
    /// </summary>
    [Test]
    public void DragRotatesAndRotatorCoastsAlongItsStopCurve()
    {
        var rotator = WorldRotator();
        rotator.continueMovementOnRelease = true;
        rotator.stopCurve = AnimationCurve.Linear(0, 1, 0.5f, 0);
        var slide = Add<SlideRotate>("Slide");
        Drag(new Vector2(540, 960), 50);
        Assert.That(Yaw(slide), Is.EqualTo(-50).Within(1e-3));
        Assert.That(Yaw(rotator), Is.EqualTo(-5).Within(1e-3));

        Host.Run(1);
        Assert.That(Yaw(rotator), Is.EqualTo(-82.5).Within(1e-3));
        Host.Run(1);
        Assert.That(Yaw(rotator), Is.EqualTo(-82.5).Within(1e-3));
    }

    /// <summary>
    /// With an EventSystem and an Image under a Canvas, a drag at the screen centre starts over UI
    /// and turns neither component. At y = 100 the touch is off the UI, so the Rotator turns its
    /// usual -5° for 50 px, while SlideRotate still ignores it because the touch falls within the
    /// 300 px vertical margin set by touchableOffset.
    /// </summary>
    [Test]
    public void TouchesOverUIOrInSlideMarginDoNotRotate()
    {
        var rotator = WorldRotator();
        var slide = Add<SlideRotate>("Slide");
        slide.touchableOffset = new Vector2(0, 300);
        Add<EventSystem>("EventSystem");
        Add<Image>("Button", Add<Canvas>("HUD").transform);
        Drag(new Vector2(540, 960), 50);
        Assert.That(Yaw(rotator), Is.EqualTo(0).Within(1e-3));
        Assert.That(Yaw(slide), Is.EqualTo(0).Within(1e-3));

        Drag(new Vector2(540, 100), 50);
        Assert.That(Yaw(rotator), Is.EqualTo(-5).Within(1e-3));
        Assert.That(Yaw(slide), Is.EqualTo(0).Within(1e-3));
    }

    /// <summary>
    /// Only movement while the button is held counts. Pressed from 500 to 520 gives -11.459°, that
    /// is 0.573° (0.01 rad) per pixel; the moves after release add nothing. In the second run the
    /// jump from 600 to 400 on the press frame adds nothing, the pressed 40 px add -22.918° for
    /// -34.377° in all, and the 100 px release frame over UI adds nothing.
    /// </summary>
    [Test]
    public void MouseDragRotatesWithoutTouch()
    {
        Host.touchSupported = false;
        var rotator = WorldRotator();
        // One mouse state per frame, all at height y, from (x, pressed) pairs taken in order.
        void Mouse(float y, params (float, bool)[] moves)
        {
            foreach (var (x, pressed) in moves)
            {
                Host.SetMouse(new Vector2(x, y), pressed);
                Host.Frame();
            }
        }
        Mouse(500, (500f, false), (500f, true), (520f, true), (520f, false), (600f, false));
        Assert.That(Yaw(rotator), Is.EqualTo(-11.459).Within(1e-3));

        // Released over UI, the drag ends all the same.
        Add<EventSystem>("EventSystem");
        Add<Image>("Button", Add<Canvas>("HUD").transform);
        Mouse(960, (400f, true), (440f, true), (540f, false), (600f, false));
        Assert.That(Yaw(rotator), Is.EqualTo(-34.377).Within(1e-3));
    }

    /// <summary>
    /// The gap widens from 100 to 150 px, so the scale goes from its starting 0.5 to 0.5 × 150 /
    /// 100 = 0.75 while the fingers move. That value is saved under "SceneScale" and written into
    /// the label, which is active during the pinch and inactive once the fingers lift.
    /// </summary>
    [Test]
    public void PinchScalesSavesAndShowsTheScale()
    {
        var pinch = Pincher("Scene");
        var label = pinch.FeedbackLabel = Add<Text>("Size");
        Pinch(TouchPhase.Began, 100);
        Pinch(TouchPhase.Moved, 150);
        Assert.That(pinch.transform.localScale.y, Is.EqualTo(0.75).Within(1e-3));
        Assert.That(PlayerPrefs.GetFloat("SceneScale"), Is.EqualTo(0.75).Within(1e-3));
        Assert.That(label.text, Is.EqualTo("Taille du modèle : 0.75"));
        Assert.That(label.gameObject.activeSelf, Is.True);

        Pinch(TouchPhase.Ended, 150);
        Assert.That(label.gameObject.activeSelf, Is.False);
    }

    /// <summary>
    /// Measured against the 100 px starting gap, gaps of 400, 500 and 20 would give 2.0, 2.5 and
    /// 0.1. Each of these is rejected, so the scale stays at 0.5 rather than being clamped, and
    /// nothing is saved. A later 300 px gap is still compared with the first gap and gives 1.5, so
    /// the rejected moves did not reset the reference.
    /// </summary>
    [Test]
    public void PinchOutsideTheExclusiveBoundsIsIgnoredNotClamped()
    {
        var pinch = Pincher("Scene");
        Pinch(TouchPhase.Began, 100);
        foreach (var gap in new[] { 400f, 500f, 20f })
        {
            Pinch(TouchPhase.Moved, gap);
            Assert.That(pinch.transform.localScale.x, Is.EqualTo(0.5).Within(1e-3), "gap " + gap);
        }
        Assert.That(PlayerPrefs.HasKey("SceneScale"), Is.False);
        Pinch(TouchPhase.Moved, 300);
        Assert.That(pinch.transform.localScale.x, Is.EqualTo(1.5).Within(1e-3));
    }

    /// <summary>
    /// A saved 1.2 is applied on the first frame only by the PinchScale whose SaveScale is left on;
    /// the one with SaveScale off keeps 0.5.
    /// </summary>
    [Test]
    public void SavedScaleIsUsedAtStartOnlyWhenSaving()
    {
        PlayerPrefs.SetFloat("SceneScale", 1.2f);
        var saving = Pincher("Saving");
        var unsaved = Pincher("Unsaved");
        unsaved.SaveScale = false;
        Host.Frame();
        Assert.That(saving.transform.localScale.x, Is.EqualTo(1.2).Within(1e-3));
        Assert.That(unsaved.transform.localScale.x, Is.EqualTo(0.5).Within(1e-3));
    }

    /// <summary>
    /// onChange takes the slider value as it is: 0.66 becomes the scale, checked here on z, and the
    /// label shows it rounded to one decimal as "0.7".
    /// </summary>
    [Test]
    public void SliderValueSetsTheSceneScaleAndItsLabel()
    {
        var scaler = Add<SceneScaler>("Scene");
        scaler.ObjectToScale = scaler.gameObject;
        scaler.text = Add<Text>("Value");
        scaler.onChange(0.66f);
        Assert.That(scaler.text.text, Is.EqualTo("0.7"));
        Assert.That(scaler.transform.localScale.z, Is.EqualTo(0.66).Within(1e-3));
    }

    /// <summary>
    /// Builds a HUD canvas holding a POIDisplay and a POITracker whose button prefab has an Image,
    /// a Button, a ButtonSelector and a child Text. After one frame POITrackerStart has had the
    /// tracker make a button for each of the POIList's two points, each labelled from
    /// POIAssociator.Label ("1", "2") and not from the POI title. Clicking the second button opens
    /// the display with that POI's title.
    /// </summary>
    [Test]
    public void FixedPOIsAreTrackedFromStartAndATapOpensOne()
    {
        Add<Camera>("Camera").transform.position = new Vector3(0, 0, -10);
        var canvas = Add<Canvas>("HUD").transform;
        var hud = canvas.gameObject.AddComponent<HUDManager>();
        var display = hud.PoiDisplay = Add<POIDisplay>("POIDisplay", canvas);
        display.gameObject.AddComponent<ScrollRect>();
        display.title = Add<Text>("Title", display.transform);
        display.Content = Add<RectTransform>("Content", display.transform);
        var prefab = Add<Image>("POIButton");
        prefab.gameObject.AddComponent<Button>().targetGraphic = prefab;
        prefab.gameObject.AddComponent<ButtonSelector>().TargetGraphic = prefab;
        Add<Text>("Label", prefab.transform);
        var start = Add<POITrackerStart>("Start");
        start.HUDManager = hud;
        start.tracker = Add<POITracker>("Tracker", canvas);
        start.tracker.POIButtonPrefab = prefab.gameObject;
        start.list = Add<POIList>("Model");
        start.list.POIs = Enumerable.Range(0, 2).Select(i =>
        {
            var poi = ScriptableObject.CreateInstance<ModelPOI>();
            poi.title = "Point " + i;
            var point = new GameObject("Point");
            point.transform.position = new Vector3(i, 0, 0);
            return new POIAssociator { GameObject = point, POI = poi, Label = (i + 1).ToString() };
        }).ToArray();
        Host.Frame();
        var buttons = start.tracker.GetComponentsInChildren<Button>();
        Assert.That(buttons.Select(b => b.GetComponentInChildren<Text>().text), Is.EqualTo(new[] { "1", "2" }));

        Click(buttons[1]);
        Assert.That(display.IsVisible, Is.True);
        Assert.That(display.title.text, Is.EqualTo("Point 1"));
    }

    /// <summary>
    /// All three selectors share one array as their group, so selecting button 1 after button 0
    /// gives button 1 the on sprite and puts button 0 back to off.
    /// </summary>
    [Test]
    public void SelectingAButtonDeselectsTheOthersOfItsGroup()
    {
        var on = AppScene.Blank("on", 1, 1);
        var off = AppScene.Blank("off", 1, 1);
        var group = new ButtonSelector[3];
        for (int i = 0; i < group.Length; i++)
        {
            var image = Add<Image>("Button" + i);
            group[i] = image.gameObject.AddComponent<ButtonSelector>();
            group[i].TargetGraphic = image;
            group[i].SelectedSprite = on;
            group[i].UnselectedSprite = off;
            group[i].SelectionGroup = group;
        }
        group[0].Select();
        group[1].Select();
        Assert.That(group[1].TargetGraphic.sprite, Is.SameAs(on));
        Assert.That(group[0].TargetGraphic.sprite, Is.SameAs(off));
    }

    /// <summary>
    /// A frame runs with the button enabled before it is disabled. Disabling switches the child
    /// label to the disabled font, italic style, size 16 and gray. Re-enabling restores the label's
    /// own font and size 20, with normal style and white colour.
    /// </summary>
    [Test]
    public void DisabledButtonLabelTakesTheDisabledLookAndItsOwnBack()
    {
        var button = Add<Button>("Button");
        var disabler = button.gameObject.AddComponent<ButtonDisabler>();
        disabler.disabledFont = new Font("Light");
        disabler.disabledFontStyle = FontStyle.Italic;
        disabler.disabledFontSize = 16;
        disabler.disabledFontColor = Color.gray;
        var label = Add<Text>("Label", button.transform);
        var font = label.font = new Font("Regular");
        label.fontSize = 20;
        Host.Frame();
        button.enabled = false;
        Host.Frame();
        Assert.That(new object[] { label.font, label.fontStyle, label.fontSize, label.color },
            Is.EqualTo(new object[] { disabler.disabledFont, FontStyle.Italic, 16, Color.gray }));

        button.enabled = true;
        Host.Frame();
        Assert.That(new object[] { label.font, label.fontStyle, label.fontSize, label.color },
            Is.EqualTo(new object[] { font, FontStyle.Normal, 20, Color.white }));
    }

    /// <summary>
    /// With a linear 0–1 curve and amplitude (4, 40), the cursor starting at (10, 20) is expected
    /// at (10 + 4t, 20 + 40t). Here t is Time.timeSinceLevelLoad, so the bob is checked against
    /// that clock and not against the 0.5 s run alone. Removing the highlight hides the cursor and
    /// puts y back at 20 at once, without a frame in between.
    /// </summary>
    [Test]
    public void HighlightedCursorShowsAndBobsThenRestsHidden()
    {
        var cursor = Add<Image>("Cursor");
        cursor.enabled = false;
        cursor.rectTransform.anchoredPosition = new Vector2(10, 20);
        var highlight = Add<HightLightCursor>("Button");
        highlight.Cursor = cursor;
        highlight.Curve = AnimationCurve.Linear(0, 0, 1, 1);
        highlight.Amplitude = new Vector2(4, 40);
        highlight.SetHighlighted(true);
        Host.Run(0.5f);
        float t = Time.timeSinceLevelLoad;
        Assert.That(cursor.enabled, Is.True);
        Assert.That(cursor.rectTransform.anchoredPosition.x, Is.EqualTo(10 + 4 * t).Within(1e-3));
        Assert.That(cursor.rectTransform.anchoredPosition.y, Is.EqualTo(20 + 40 * t).Within(1e-3));

        highlight.SetHighlighted(false);
        Assert.That(cursor.enabled, Is.False);
        Assert.That(cursor.rectTransform.anchoredPosition.y, Is.EqualTo(20).Within(1e-3));
    }

    /// <summary>
    /// After the resolution changes to 1536×2048 and a frame runs, the CanvasScaler's reference
    /// resolution equals the new screen size. The FaceToCam label ends with the camera's forward
    /// and up axes, so it takes the camera's full rotation (30, 45, 20), roll included. Deploy sets
    /// the Animator's "deploy" bool.
    /// </summary>
    [Test]
    public void CanvasFollowsTheScreenBillboardFacesAsTheCameraAndDeployTriggers()
    {
        var scaler = Add<CanvasScaler>("HUD");
        scaler.gameObject.AddComponent<RetinaScaler>();
        var camera = Add<Camera>("Camera").transform;
        camera.rotation = Quaternion.Euler(30, 45, 20);
        var billboard = Add<FaceToCam>("Label").transform;
        billboard.position = new Vector3(1, 2, 3);
        var deploy = Add<DeployBehavour>("Model");
        var animator = deploy.gameObject.AddComponent<Animator>();
        Host.Frame();
        Screen.SetResolution(1536, 2048, true);
        Host.Frame();
        Assert.That(scaler.referenceResolution.x, Is.EqualTo(1536));
        Assert.That(scaler.referenceResolution.y, Is.EqualTo(2048));
        foreach (var (got, want) in new[] { (billboard.forward, camera.forward), (billboard.up, camera.up) })
            Assert.That(new[] { got.x, got.y, got.z }, Is.EqualTo(new[] { want.x, want.y, want.z }).Within(1e-3));

        deploy.Deploy();
        Assert.That(animator.GetBool("deploy"), Is.True);
    }

    /// <summary>
    /// Each Debug.Log message is appended to the label followed by a newline, so two logs give
    /// "first\nsecond\n"; each ShowHide call flips canvas.enabled.
    /// </summary>
    [Test]
    public void LoggerAppendsEachMessageAndShowHideTogglesItsCanvas()
    {
        var canvas = Add<Canvas>("LogCanvas");
        var logger = canvas.gameObject.AddComponent<InAppLogger>();
        logger.canvas = canvas;
        logger.logLabel = Add<Text>("Log", canvas.transform);
        Debug.Log("first");
        Debug.Log("second");
        Assert.That(logger.logLabel.text, Is.EqualTo("first\nsecond\n"));
        logger.ShowHide();
        Assert.That(canvas.enabled, Is.False);
        logger.ShowHide();
        Assert.That(canvas.enabled, Is.True);
    }

    /// <summary>
    /// With radius 2 and four models, model i sits at angle i × 90° in the local xz plane: (2, 0),
    /// (0, 2), (-2, 0), (0, -2), and each gets a SphereCollider. A tap at model 1's screen point
    /// reports index 1 through SelectionCallback. A touch held 0.3 s, or one that ends 2 px from
    /// where it began, reports nothing more.
    /// </summary>
    [Test]
    public void RingSpacesItsModelsAndOnlyAShortStillTapSelects()
    {
        var camera = Add<Camera>("Camera").transform;
        camera.position = new Vector3(0, 5, -10);
        camera.LookAt(Vector3.zero, Vector3.up);
        var ring = Add<CircularInstanciator>("Ring");
        ring.radius = 2;
        ring.gameObjects = new[] { "A", "B", "C", "D" }.Select(name => new GameObject(name)).ToArray();
        var picked = new List<int>();
        ring.SelectionCallback = picked.Add;
        Host.Frame();
        var models = ring.transform.Cast<Transform>().ToArray();
        Assert.That(models, Has.Length.EqualTo(4));
        for (int i = 0; i < 4; i++)
        {
            Assert.That(models[i].localPosition.x, Is.EqualTo(2 * Mathf.Cos(i * Mathf.PI / 2)).Within(1e-3));
            Assert.That(models[i].localPosition.z, Is.EqualTo(2 * Mathf.Sin(i * Mathf.PI / 2)).Within(1e-3));
            Assert.That(models[i].GetComponent<SphereCollider>(), Is.Not.Null);
        }

        var point = ScreenPoint(models[1].gameObject);
        Tap(point);
        Assert.That(picked, Is.EqualTo(new[] { 1 }));
        // First pass: held still for 0.3 s before ending. Second pass: ended at once, but 2 px to
        // the right.
        foreach (var (wait, end) in new[] { (0.3f, point), (0f, point + new Vector2(2, 0)) })
        {
            Host.SetTouches(Touch(point, TouchPhase.Began));
            Host.Frame();
            Host.Run(wait);
            Host.SetTouches(Touch(end, TouchPhase.Ended));
            Host.Frame();
        }
        Assert.That(picked, Is.EqualTo(new[] { 1 }));
    }
}
