/*
 * Builds each scene's whole object graph in code when that scene loads. Register files one builder
 * per scene name with Host, and each builder constructs an AppScene. The constructor creates the
 * camera, the AR root, the HUD and its panels, popups, loaders and the tracking target, then wires
 * their references and persistent click listeners. Shared art, meaning the font, blank sprites and
 * an inactive Prefabs parent, is made first because the content, the templates and the buttons all
 * draw on it. Content then builds the simulation data: three model prefabs with points of
 * interest, two quizzes and the telescope's animations. The boolean picks the variant: ground
 * plane adds plane finding and a carousel manager, and image target adds a one-model manager with
 * a start button.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Video;
using Vuforia;

/// <summary>
/// Builds the app's two scenes in code, as the engine loads them from their files, and hands back
/// the objects that a test or a script needs. Art is blank placeholders.
/// </summary>
public class AppScene
{
    /// <summary>
    /// Keys under which Register files the two builders; SceneManager.LoadScene must receive one of
    /// these exact strings, otherwise Host's QueueLoad logs an error and nothing is built.
    /// </summary>
    public const string GroundPlaneScene = "FinalScene";
    public const string ImageTargetScene = "FinalScene-ITOnly";

    /// <summary>The scene built last.</summary>
    public static AppScene Current { get; private set; }

    /// <summary>
    /// Filled in by the constructor; a field that only one variant builds stays null in the other
    /// scene.
    /// </summary>
    public Camera camera;
    public ImageTargetBehaviour imageTarget;
    public SimulationLauncher launcher;
    public SimulationManager manager;
    public QuizManager quizManager;
    public HUDManager hud;
    /// <summary>
    /// Set only in the ground-plane scene and null in the image-target one; the end of the
    /// constructor tests it before handing over the restart button.
    /// </summary>
    public CarouselHUDManager carouselHUD;
    public POITracker poiTracker;
    public ModelInstanciator instanciator;
    public GameObject arScene;
    public AlertComponent alert;
    public CreditsController credits;
    public SceneLoader sceneLoader;
    public InAppLogger logger;
    /// <summary>
    /// backButton exists only in the ground-plane scene and startButton only in the image-target
    /// scene; in the other scene each stays null.
    /// </summary>
    public Button backButton, restartButton, creditsButton, creditsHideButton, changeSceneButton, logButton, startButton;
    public Button alertConfirmButton, alertCloseButton, closePOIButton, retractPOIButton, stopVideoButton;
    public Slider scaleSlider;
    public Simulation simulation;

    /// <summary>
    /// Shared by the builder methods below, so the constructor sets them before calling any of
    /// them, Content included.
    /// </summary>
    Font font;
    Sprite buttonSprite, selectedSprite, pictureSprite, thumbnailSprite;
    /// <summary>
    /// Parent of the POI button templates, the model prefabs, the selector ring with its label, and
    /// the animation button template.
    /// </summary>
    Transform prefabs;

    /// <summary>Registers both scenes by the names that CreditsController switches between.</summary>
    public static void Register()
    {
        // Filed before either scene is built, so LayerMask.NameToLayer("CircularSelector") gives 8
        // instead of -1 while a scene's scripts run.
        Host.userLayers["CircularSelector"] = 8;
        // The builder runs at the end of a Host frame, after the previous scene's root objects are
        // destroyed. Current is assigned only once the constructor has returned, so during
        // building it still names the previous AppScene, or null on the first load.
        Host.RegisterScene(GroundPlaneScene, () => Current = new AppScene(true));
        Host.RegisterScene(ImageTargetScene, () => Current = new AppScene(false));
    }

    /// <summary>
    /// The order of steps matters: a field must be assigned before a later step reads it or binds
    /// one of its methods to a button, since a method group is bound to the object the field holds
    /// at that moment.
    /// </summary>
    AppScene(bool groundPlane)
    {
        // Art comes first: Content, Label and MakeButton read the font and these sprites, and
        // Content runs before any other builder.
        font = new Font("Arial");
        buttonSprite = Blank("bouton", 240, 100);
        selectedSprite = Blank("bouton_choisi", 240, 100);
        pictureSprite = Blank("illustration", 600, 400);
        thumbnailSprite = Blank("vignette_video", 600, 338);
        var prefabsObject = new GameObject("Prefabs");
        // Deactivated before anything is parented to it, so nothing under it is active in the
        // hierarchy and the scripts there neither wake nor update while they stay under it.
        prefabsObject.SetActive(false);
        prefabs = prefabsObject.transform;
        // Needs prefabs and the sprites above: each model prefab is parented to prefabs, and each
        // point of interest gets pictureSprite and thumbnailSprite.
        simulation = Content();

        new GameObject("EventSystem").AddComponent<EventSystem>();
        var cameraObject = new GameObject("ARCamera");
        camera = cameraObject.AddComponent<Camera>();
        cameraObject.AddComponent<VuforiaBehaviour>();
        // The camera sits two units up and three back from the origin, then turns to look at the
        // origin, where arScene is created.
        cameraObject.transform.position = new Vector3(0, 2, -3);
        cameraObject.transform.LookAt(Vector3.zero, Vector3.up);

        arScene = new GameObject("ARScene");
        // Starts inactive. The plane finder, the instanciator, the managers, the pinch and fade
        // scalers and the slider's SceneScaler all receive this same object.
        arScene.SetActive(false);
        var pinch = arScene.AddComponent<PinchScale>();
        pinch.ObjectToScale = arScene;
        var slide = arScene.AddComponent<SlideRotate>();
        slide.continueMovementOnRelease = true;
        // Falls linearly from 1 at x = 0 to 0 at x = 0.5; Model gives each prefab's Rotator the
        // same curve.
        slide.stopCurve = AnimationCurve.Linear(0, 1, 0.5f, 0);
        slide.touchableOffset = new Vector2(0, 300);

        var instanciatorObject = new GameObject("ModelInstanciator");
        instanciator = instanciatorObject.AddComponent<ModelInstanciator>();
        instanciator.ARScene = arScene.transform;
        // The fader sits on the instanciator's object but scales arScene, the same object that the
        // pinch gesture and the scale slider resize.
        instanciator.FaderAnimator = instanciatorObject.AddComponent<ScaleInterpolator>();
        instanciator.FaderAnimator.ObjectToScale = arScene;

        // A screen-space overlay canvas that is the parent of every HUD panel built below; hudRoot
        // is its transform.
        var canvas = Canvas("HUD");
        canvas.gameObject.AddComponent<CanvasScaler>();
        canvas.gameObject.AddComponent<RetinaScaler>();
        Transform hudRoot = canvas.transform;
        hud = canvas.gameObject.AddComponent<HUDManager>();
        hud.SimulationTitle = Label("Titre", hudRoot, new Vector2(0.5f, 1), new Vector2(0, -80), "");
        // Each of the three UI roots is a zero-size rect at the canvas centre, used only as a
        // parent, so switching one root's GameObject on or off switches all its children with it.
        hud.scanUI = Rect("ScanUI", hudRoot, new Vector2(0.5f, 0.5f), Vector2.zero, Vector2.zero).gameObject;
        hud.selectionUI = Rect("SelectionUI", hudRoot, new Vector2(0.5f, 0.5f), Vector2.zero, Vector2.zero).gameObject;
        Label("Consigne", hud.selectionUI.transform, new Vector2(0.5f, 0), new Vector2(0, -800), "Touchez un modèle pour le choisir");
        hud.mainUI = Rect("MainUI", hudRoot, new Vector2(0.5f, 0.5f), Vector2.zero, Vector2.zero).gameObject;
        Transform main = hud.mainUI.transform;

        // A bottom-left anchor, zero position, zero size and a bottom-left pivot put the tracker's
        // origin at the canvas's lower-left corner.
        poiTracker = Rect("POITracker", hudRoot, Vector2.zero, Vector2.zero, Vector2.zero).gameObject.AddComponent<POITracker>();
        poiTracker.GetComponent<RectTransform>().pivot = Vector2.zero;
        // The button template lives under the inactive prefabs parent, so the tracker receives a
        // hidden template rather than a visible button.
        poiTracker.POIButtonPrefab = POIButton("POIButton", buttonSprite);

        // The quiz manager must exist before the mode buttons, the validate button and the
        // question view are made, because they bind its methods.
        var quizObject = new GameObject("QuizManager");
        quizManager = quizObject.AddComponent<QuizManager>();
        quizManager.HUD = hud;
        quizManager.POITracker = poiTracker;
        quizManager.RightPOIPrefab = POIButton("RightPOI", Blank("poi_juste", 80, 80));
        quizManager.WrongPOIPrefab = POIButton("WrongPOI", Blank("poi_faux", 80, 80));

        // Three buttons in a row, 300 apart at x = -300, 0 and 300, each 800 below the centre of
        // mainUI.
        hud.ExploreButton = ModeButton("Explorer", main, -300);
        hud.QuizButton = ModeButton("Quiz", main, 0);
        hud.ResultsButton = ModeButton("Résultats", main, 300);
        // ToArray makes one array that all three selectors hold, so each sees the same group of
        // three.
        var group = new[] { hud.ExploreButton, hud.QuizButton, hud.ResultsButton }.Select(b => b.GetComponent<ButtonSelector>()).ToArray();
        foreach (var selector in group)
            selector.SelectionGroup = group;
        // Added here rather than through MakeButton, because ModeButton makes its buttons without
        // a listener.
        UnityEventTools.AddPersistentListener(hud.ExploreButton.onClick, quizManager.SetExplore);
        UnityEventTools.AddPersistentListener(hud.QuizButton.onClick, quizManager.SetQuiz);
        UnityEventTools.AddPersistentListener(hud.ResultsButton.onClick, quizManager.SetResults);
        hud.ValidateChoicesButton = MakeButton("Valider", main, new Vector2(0.5f, 0.5f), new Vector2(0, -520), "VALIDER", quizManager.ValidateChoice);

        // PoiDisplay must be set before its video controller is attached and before CarouselHUD
        // copies it.
        hud.QuestionView = QuestionView(hudRoot);
        hud.Feedback = Feedback(hudRoot);
        hud.BottomView = BottomView(hudRoot);
        hud.PoiDisplay = POIPanel(hudRoot);
        hud.PoiDisplay.videoController = VideoPlayer(hudRoot);

        // Made before the simulation manager, because the ground-plane carousel takes it as its
        // confirm popup.
        alert = Alert(hudRoot);
        var feedbackLabel = Label("TailleModele", hudRoot, new Vector2(0.5f, 1), new Vector2(0, -260), "");
        // The pinch gesture gets its own label, 260 below the top centre of the HUD.
        pinch.FeedbackLabel = feedbackLabel;
        scaleSlider = ScaleSlider(main);

        // A 900 by 1200 panel at the canvas centre that holds the text and two buttons. It is
        // built active, wired and then hidden, so its close and change-scene buttons are hidden
        // along with it.
        var creditsObject = Rect("Credits", hudRoot, new Vector2(0.5f, 0.5f), Vector2.zero, new Vector2(900, 1200));
        creditsObject.gameObject.AddComponent<Image>().sprite = Blank("fond_credits", 900, 1200);
        Label("Texte", creditsObject, new Vector2(0.5f, 0.5f), new Vector2(0, 200), "Crédits : conception, modèles et textes de l'équipe pédagogique");
        credits = creditsObject.gameObject.AddComponent<CreditsController>();
        creditsHideButton = MakeButton("Fermer", creditsObject, new Vector2(0.5f, 0), new Vector2(0, 150), "FERMER", credits.Hide);
        changeSceneButton = MakeButton("ChangerMode", creditsObject, new Vector2(0.5f, 0), new Vector2(0, 300), "CHANGER DE MODE", credits.ChangeScene);
        creditsObject.gameObject.SetActive(false);
        // Kept outside the credits panel so it stays visible while the panel is hidden; it sits
        // 150 in from the left edge and 200 down from the top.
        creditsButton = MakeButton("BoutonCredits", hudRoot, new Vector2(0, 1), new Vector2(150, -200), "CRÉDITS", credits.Show);

        // LoadingCanvasAnimation reads this object's Animator bool "Visible" every frame and
        // enables or disables the Canvas on the same object to match, so all three must share one
        // GameObject.
        var loadingCanvas = Canvas("LoadingCanvas");
        loadingCanvas.gameObject.AddComponent<Animator>();
        loadingCanvas.gameObject.AddComponent<LoadingCanvasAnimation>();
        Label("Chargement", loadingCanvas.transform, new Vector2(0.5f, 0.5f), Vector2.zero, "Chargement...");
        sceneLoader = new GameObject("SceneLoader").AddComponent<SceneLoader>();
        sceneLoader.loadingCanvas = loadingCanvas;

        var loggerCanvas = Canvas("LogCanvas");
        // The log canvas is not drawn at the start; the JOURNAL button on the HUD calls
        // logger.ShowHide.
        loggerCanvas.enabled = false;
        logger = loggerCanvas.gameObject.AddComponent<InAppLogger>();
        logger.canvas = loggerCanvas;
        logger.logLabel = Label("Journal", loggerCanvas.transform, new Vector2(0.5f, 0.5f), Vector2.zero, "");
        // Placed 150 in from the left and 320 down from the top, which is 120 below the credits
        // button.
        logButton = MakeButton("BoutonJournal", hudRoot, new Vector2(0, 1), new Vector2(150, -320), "JOURNAL", logger.ShowHide);

        // Both variants share this one target object; the launcher and, on ground plane, the
        // anchor listener are components on it.
        var target = new GameObject("ImageTarget");
        imageTarget = target.AddComponent<ImageTargetBehaviour>();
        if (groundPlane)
        {
            new GameObject("Vuforia").AddComponent<VuforiaInitializer>();
            var planeFinder = new GameObject("PlaneFinder").AddComponent<PlaneFinderBehaviour>();
            // The plane finder's anchor stage is the same arScene that the instanciator and the
            // managers receive.
            planeFinder.AnchorStage = arScene;
            // Added before the launcher, so the content is anchored before the simulation begins.
            var anchor = target.AddComponent<AnchorTargetListener>();
            anchor.imageTarget = imageTarget;
            // A persistent listener: the anchor listener's input event calls
            // planeFinder.PerformHitTest.
            UnityEventTools.AddPersistentListener(anchor.onInputReceivedEvent, planeFinder.PerformHitTest);
        }
        launcher = target.AddComponent<SimulationLauncher>();
        launcher.Simulation = simulation;

        // manager holds whichever variant the branch builds, and the shared fields are set after
        // the branch.
        var managerObject = new GameObject("SimulationManager");
        if (groundPlane)
        {
            var carousel = managerObject.AddComponent<CarouselSimulationManager>();
            // Selector returns a ring template under prefabs, not an active object.
            carousel.Selector = Selector();
            carousel.ConfirmPopup = alert;
            // CarouselHUD reads hud.PoiDisplay and the three mode buttons, so it runs after they
            // are built; the result is stored both on the carousel and in carouselHUD.
            carousel.carouselHUD = carouselHUD = CarouselHUD(hudRoot, carousel);
            manager = carousel;
            backButton = MakeButton("Retour", main, new Vector2(0.5f, 0.5f), new Vector2(-400, 700), "RETOUR", carousel.BackButtonClicked);
        }
        else
        {
            manager = managerObject.AddComponent<OneModelSimulationManager>();
            // In the image-target scene the start button sits 500 below the centre of scanUI and
            // calls launcher.StartSimulation.
            startButton = MakeButton("Commencer", hud.scanUI.transform, new Vector2(0.5f, 0.5f), new Vector2(0, -500), "COMMENCER", launcher.StartSimulation);
        }
        manager.Instanciator = instanciator;
        manager.simulationHUD = hud;
        manager.POITracker = poiTracker;
        manager.quizManager = quizManager;
        manager.ARScene = arScene;
        // Assigned after the manager's own fields, so the launcher and the anchor listener are
        // given a manager that is already wired.
        launcher.Simulator = manager;
        if (groundPlane)
            target.GetComponent<AnchorTargetListener>().Simulator = manager;
        // Made last because it binds manager.StopSimulation, which needs the manager chosen above;
        // it sits 150 in from the right and 200 down from the top.
        restartButton = MakeButton("Recommencer", hudRoot, new Vector2(1, 1), new Vector2(-150, -200), "RECOMMENCER", manager.StopSimulation);
        // carouselHUD is null in the image-target scene, and Unity's implicit bool test of an
        // Object is false for null, so only the carousel receives the restart button.
        if (carouselHUD)
            carouselHUD.RestartButton = restartButton;
    }

    /// <summary>Blank placeholder art of that size.</summary>
    public static Sprite Blank(string name, int width, int height)
    {
        // The sprite rect covers the whole texture and the pivot is its centre; apart from size,
        // the name is all that tells these placeholders apart.
        var sprite = Sprite.Create(new Texture2D(width, height), new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f));
        sprite.name = name;
        return sprite;
    }

    static Canvas Canvas(string name)
    {
        var canvas = new GameObject(name).AddComponent<Canvas>();
        // Overlay by default; the ring's label and the telescope's deploy canvas switch theirs to
        // WorldSpace after creation.
        canvas.renderMode = RenderMode.ScreenSpaceOverlay;
        return canvas;
    }

    static RectTransform Rect(string name, Transform parent, Vector2 anchor, Vector2 position, Vector2 size)
    {
        // Added to a new object, the RectTransform takes the place of its plain Transform.
        var rect = (RectTransform)new GameObject(name).AddComponent(typeof(RectTransform));
        // Passing false keeps the local values set below instead of keeping the world position.
        rect.SetParent(parent, false);
        // With both anchors at one point, sizeDelta is the rect's real width and height, and
        // anchoredPosition is the pivot's offset from that point. Callers that stretch a rect set
        // anchorMax again afterwards.
        rect.anchorMin = rect.anchorMax = anchor;
        rect.anchoredPosition = position;
        rect.sizeDelta = size;
        return rect;
    }

    Text Label(string name, Transform parent, Vector2 anchor, Vector2 position, string text)
    {
        // Every label starts at 900 by 100 with a 40-point font; MakeButton then sets its own
        // label to the button's size.
        var label = Rect(name, parent, anchor, position, new Vector2(900, 100)).gameObject.AddComponent<Text>();
        label.font = font;
        label.fontSize = 40;
        label.text = text;
        return label;
    }

    /// <summary>
    /// Makes a 240 by 100 button with the shared button sprite and a centred label sized to match.
    /// onClick is added as a persistent listener only when it is given; the mode buttons and the
    /// animation button template pass none.
    /// </summary>
    Button MakeButton(string name, Transform parent, Vector2 anchor, Vector2 position, string label, UnityAction onClick = null)
    {
        var rect = Rect(name, parent, anchor, position, new Vector2(240, 100));
        var image = rect.gameObject.AddComponent<Image>();
        image.sprite = buttonSprite;
        var button = rect.gameObject.AddComponent<Button>();
        button.targetGraphic = image;
        Label("Text", rect, new Vector2(0.5f, 0.5f), Vector2.zero, label).rectTransform.sizeDelta = rect.sizeDelta;
        if (onClick != null)
            UnityEventTools.AddPersistentListener(button.onClick, onClick);
        return button;
    }

    /// <summary>Explore, Quiz and Results: one selection group, a highlight cursor and a disabled look.</summary>
    Button ModeButton(string label, Transform parent, float x)
    {
        // The label serves as the object name and, upper-cased, as the button text: "Explorer"
        // shows EXPLORER.
        var button = MakeButton(label, parent, new Vector2(0.5f, 0.5f), new Vector2(x, -800), label.ToUpper());
        var selector = button.gameObject.AddComponent<ButtonSelector>();
        selector.TargetGraphic = button.GetComponent<Image>();
        selector.UnselectedSprite = buttonSprite;
        selector.SelectedSprite = selectedSprite;
        var cursor = button.gameObject.AddComponent<HightLightCursor>();
        // A 60 by 60 cursor image 80 above the button's top edge, which starts with its Image
        // disabled.
        cursor.Cursor = Rect("Curseur", button.transform, new Vector2(0.5f, 1), new Vector2(0, 80), new Vector2(60, 60)).gameObject.AddComponent<Image>();
        cursor.Cursor.enabled = false;
        // Rises from 0 to 1 at x = 0.5 and falls back to 0 at x = 1; Loop repeats that shape for x
        // past 1.
        cursor.Curve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0)) { postWrapMode = WrapMode.Loop };
        cursor.Amplitude = new Vector2(0, 20);
        // Settings for the disabled look are italic, 32 points and grey, against the 40-point
        // default that Label gives.
        var disabler = button.gameObject.AddComponent<ButtonDisabler>();
        disabler.disabledFont = font;
        disabler.disabledFontStyle = FontStyle.Italic;
        disabler.disabledFontSize = 32;
        disabler.disabledFontColor = Color.gray;
        return button;
    }

    GameObject POIButton(string name, Sprite sprite)
    {
        // An 80 by 80 template under the inactive prefabs parent. Its selector is given this
        // sprite as unselected and the shared selectedSprite as selected.
        var rect = Rect(name, prefabs, Vector2.zero, Vector2.zero, new Vector2(80, 80));
        var image = rect.gameObject.AddComponent<Image>();
        image.sprite = sprite;
        rect.gameObject.AddComponent<Button>().targetGraphic = image;
        var selector = rect.gameObject.AddComponent<ButtonSelector>();
        selector.TargetGraphic = image;
        selector.UnselectedSprite = sprite;
        selector.SelectedSprite = selectedSprite;
        Label("Text", rect, new Vector2(0.5f, 0.5f), Vector2.zero, "");
        return rect.gameObject;
    }

    /// <summary>
    /// Gives a panel two named position states, Open and Close, each with a single position
    /// property.
    /// </summary>
    static UIPositionInterpolater Interpolater(GameObject panel, Vector2 open, Vector2 close)
    {
        var interpolater = panel.AddComponent<UIPositionInterpolater>();
        interpolater.states = new[] { State(PositionName.Open, open), State(PositionName.Close, close) };
        return interpolater;
    }

    static PositionState State(PositionName name, Vector2 position)
    {
        // EaseInOut(0, 0, 1, 1) runs from 0 at x = 0 to 1 at x = 1 and is flat at both ends.
        var property = new Property { property = Property.PropertyName.Position, value = position, curve = AnimationCurve.EaseInOut(0, 0, 1, 1) };
        return new PositionState { name = name, properties = new[] { property } };
    }

    QuestionUI QuestionView(Transform parent)
    {
        // Anchored at the top centre at 1000 by 300 and built at its Close position. With the
        // default centre pivot, y = 300 places it 150 to 450 above the top edge, off-screen. Open
        // at y = -450 places it 300 to 600 below the top.
        var rect = Rect("QuestionView", parent, new Vector2(0.5f, 1), new Vector2(0, 300), new Vector2(1000, 300));
        Interpolater(rect.gameObject, new Vector2(0, -450), new Vector2(0, 300));
        var question = rect.gameObject.AddComponent<QuestionUI>();
        question.QuestionLabel = Label("Question", rect, new Vector2(0.5f, 0.5f), Vector2.zero, "");
        // The previous and next buttons sit at the bottom corners, 120 in from each side and 60
        // below the bottom edge, and call the quiz manager built earlier.
        question.PreviousButton = MakeButton("Precedent", rect, new Vector2(0, 0), new Vector2(120, -60), "<", quizManager.PreviousQuestion);
        question.NextButton = MakeButton("Suivant", rect, new Vector2(1, 0), new Vector2(-120, -60), ">", quizManager.NextQuestion);
        question.CorrectView = View("Juste", rect);
        question.TryAgainView = View("Reessayer", rect);
        question.WrongView = View("Faux", rect);
        return question;
    }

    GameObject View(string name, Transform parent)
    {
        // An 80 by 80 badge in the top-right corner, 60 in from each edge, built hidden. Its
        // sprite name is the view name in lower case, so "Juste" gives "juste".
        var view = Rect(name, parent, new Vector2(1, 1), new Vector2(-60, -60), new Vector2(80, 80));
        view.gameObject.AddComponent<Image>().sprite = Blank(name.ToLower(), 80, 80);
        view.gameObject.SetActive(false);
        return view.gameObject;
    }

    /// <summary>
    /// A 600 by 300 panel whose image and text the AnswerFeedback drives, given three sprites and
    /// four texts; the whole panel starts inactive.
    /// </summary>
    AnswerFeedback Feedback(Transform parent)
    {
        var rect = Rect("Feedback", parent, new Vector2(0.5f, 0.5f), Vector2.zero, new Vector2(600, 300));
        var feedback = rect.gameObject.AddComponent<AnswerFeedback>();
        feedback.TargetImage = rect.gameObject.AddComponent<Image>();
        feedback.TargetText = Label("Texte", rect, new Vector2(0.5f, 0), new Vector2(0, 60), "");
        feedback.CorrectImage = Blank("correct", 600, 300);
        feedback.TryAgainImage = Blank("essayer_encore", 600, 300);
        feedback.WrongImage = Blank("faux", 600, 300);
        feedback.CorrectText = "BONNE RÉPONSE !";
        feedback.TryAgainText = "MAUVAISE RÉPONSE, ESSAYEZ ENCORE";
        feedback.LastTryText = "MAUVAISE RÉPONSE, DERNIER ESSAI";
        feedback.WrongText = "MAUVAISE RÉPONSE";
        rect.gameObject.SetActive(false);
        return feedback;
    }

    BottomPopupUI BottomView(Transform parent)
    {
        // Anchored at the bottom centre and built closed at y = -200, so its 200 of height spans
        // 100 to 300 below the bottom edge, off-screen. Open at y = 330 it spans 230 to 430 above
        // it.
        var rect = Rect("BottomView", parent, new Vector2(0.5f, 0), new Vector2(0, -200), new Vector2(1000, 200));
        Interpolater(rect.gameObject, new Vector2(0, 330), new Vector2(0, -200));
        var popup = rect.gameObject.AddComponent<BottomPopupUI>();
        popup.Label = Label("Texte", rect, new Vector2(0.5f, 0.5f), Vector2.zero, "");
        return popup;
    }

    /// <summary>Anchored on the left edge, full height; open, its right edge is the screen's.</summary>
    POIDisplay POIPanel(Transform parent)
    {
        // The anchors run from (0, 0) to (0, 1), so the panel stretches to full height on the left
        // edge while sizeDelta fixes its width at 1080. The right-edge pivot at x = 0 places it
        // from -1080 to 0 when built, just off the left of the screen.
        var rect = Rect("POIDisplay", parent, Vector2.zero, Vector2.zero, new Vector2(1080, 0));
        rect.anchorMax = Vector2.up;
        rect.pivot = new Vector2(1, 0.5f);
        var display = rect.gameObject.AddComponent<POIDisplay>();
        display.title = Label("Titre", rect, new Vector2(0.5f, 1), new Vector2(0, -60), "");
        var scroll = Rect("Scroll", rect, Vector2.zero, Vector2.zero, Vector2.zero);
        scroll.anchorMax = Vector2.one;
        // The scroll area stretches over the panel, 140 in from the left and right and 150 below
        // the top, which leaves the title and the two buttons above it.
        scroll.offsetMin = new Vector2(140, 0);
        scroll.offsetMax = new Vector2(-140, -150);
        // Content hangs from the top of the scroll area with a top-left pivot and stretches across
        // its width; its height starts at zero.
        var content = Rect("Content", scroll, Vector2.up, Vector2.zero, Vector2.zero);
        content.anchorMax = Vector2.one;
        content.pivot = Vector2.up;
        scroll.gameObject.AddComponent<ScrollRect>().content = content;
        display.Content = content;
        display.TopMargin = 20;
        display.ParagraphSpacing = 20;
        display.ParagraphFont = font;
        display.AnimationCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
        display.videoImage = Blank("lecture", 120, 120);
        // Both buttons hang from the panel's top-right corner, 130 and 380 in from the right and
        // 60 down.
        closePOIButton = MakeButton("Fermer", rect, Vector2.one, new Vector2(-130, -60), "X", display.ClickedClose);
        retractPOIButton = MakeButton("Replier", rect, Vector2.one, new Vector2(-380, -60), "<>", display.ClickedRetract);
        return display;
    }

    POIVideoController VideoPlayer(Transform parent)
    {
        // A full-screen rect over the HUD: anchors from 0 to 1 with zero sizeDelta match the
        // canvas.
        var videoRect = Rect("Video", parent, Vector2.zero, Vector2.zero, Vector2.zero);
        videoRect.anchorMax = Vector2.one;
        var videoObject = videoRect.gameObject;
        var controller = videoObject.AddComponent<POIVideoController>();
        controller.videoPlayer = videoObject.AddComponent<VideoPlayer>();
        controller.audioSource = videoObject.AddComponent<AudioSource>();
        // Stretched across the width, centred vertically and 1000 high. It starts inactive, so the
        // RawImage and the stop button inside it, 60 below its bottom edge, are hidden with it.
        var container = Rect("VideoContainer", videoObject.transform, new Vector2(0.5f, 0.5f), Vector2.zero, new Vector2(0, 1000));
        container.anchorMin = new Vector2(0, 0.5f);
        container.anchorMax = new Vector2(1, 0.5f);
        controller.videoContainer = container;
        controller.image = Rect("Image", container, new Vector2(0.5f, 0.5f), Vector2.zero, Vector2.zero).gameObject.AddComponent<RawImage>();
        stopVideoButton = MakeButton("Arreter", container, new Vector2(0.5f, 0), new Vector2(0, -60), "ARRÊTER", controller.StopVideo);
        container.gameObject.SetActive(false);
        return controller;
    }

    AlertComponent Alert(Transform parent)
    {
        // An 800 by 400 box at the centre, with CONFIRMER on the left and ANNULER on the right,
        // each 150 from the middle and 80 above the bottom; the whole alert starts hidden.
        var rect = Rect("Alerte", parent, new Vector2(0.5f, 0.5f), Vector2.zero, new Vector2(800, 400));
        rect.gameObject.AddComponent<Image>().sprite = Blank("fond_alerte", 800, 400);
        var alertComponent = rect.gameObject.AddComponent<AlertComponent>();
        alertComponent.label = Label("Message", rect, new Vector2(0.5f, 0.5f), new Vector2(0, 80), "");
        alertConfirmButton = MakeButton("Confirmer", rect, new Vector2(0.5f, 0), new Vector2(-150, 80), "CONFIRMER", alertComponent.Confirm);
        alertCloseButton = MakeButton("Annuler", rect, new Vector2(0.5f, 0), new Vector2(150, 80), "ANNULER", alertComponent.Close);
        rect.gameObject.SetActive(false);
        return alertComponent;
    }

    Slider ScaleSlider(Transform parent)
    {
        var rect = Rect("Taille", parent, new Vector2(0.5f, 0.5f), new Vector2(0, -650), new Vector2(600, 40));
        var slider = rect.gameObject.AddComponent<Slider>();
        // The slider runs from 0.1 to 2; value changes reach the SceneScaler on the same object
        // through a persistent listener, and that scaler is given arScene.
        slider.minValue = 0.1f;
        slider.maxValue = 2;
        var scaler = rect.gameObject.AddComponent<SceneScaler>();
        // The value label sits 80 to the right of the slider's right edge.
        scaler.text = Label("Valeur", rect, new Vector2(1, 0.5f), new Vector2(80, 0), "");
        scaler.ObjectToScale = arScene;
        UnityEventTools.AddPersistentListener(slider.onValueChanged, scaler.onChange);
        return slider;
    }

    CarouselHUDManager CarouselHUD(Transform parent, CarouselSimulationManager carousel)
    {
        // A zero-size root at the HUD centre, with the titles 860 and 760 above it, previous and
        // next 420 to each side and the pager 400 below.
        var rect = Rect("CarouselHUD", parent, new Vector2(0.5f, 0.5f), Vector2.zero, Vector2.zero);
        var carouselHUDManager = rect.gameObject.AddComponent<CarouselHUDManager>();
        carouselHUDManager.SimulationTitle = Label("TitreSimulation", rect, new Vector2(0.5f, 0.5f), new Vector2(0, 860), "");
        carouselHUDManager.SelectedModelTitle = Label("TitreModele", rect, new Vector2(0.5f, 0.5f), new Vector2(0, 760), "");
        carouselHUDManager.PreviousButton = MakeButton("ModelePrecedent", rect, new Vector2(0.5f, 0.5f), new Vector2(-420, 0), "<", carousel.PreviousButtonClicked);
        carouselHUDManager.NextButton = MakeButton("ModeleSuivant", rect, new Vector2(0.5f, 0.5f), new Vector2(420, 0), ">", carousel.NextButtonClicked);
        var pager = Rect("Pager", rect, new Vector2(0.5f, 0.5f), new Vector2(0, -400), new Vector2(300, 40)).gameObject.AddComponent<UIPager>();
        pager.UnselectedSprite = Blank("point", 30, 30);
        pager.SelectedSprite = Blank("point_choisi", 40, 40);
        pager.DotDistance = 60;
        // The pager's page events go to carousel.ChangeModel through a persistent listener.
        UnityEventTools.AddPersistentListener(pager.OnSelectPage, carousel.ChangeModel);
        carouselHUDManager.Pager = pager;
        carouselHUDManager.AnimationButtonsContainer = Rect("Animations", rect, new Vector2(0.5f, 0.5f), new Vector2(400, -300), new Vector2(200, 0)).gameObject;
        // The animation button template lives under prefabs, has no listener, and is resized from
        // MakeButton's 240 by 100 to 200 by 60.
        carouselHUDManager.AnimationButtonPrefab = MakeButton("BoutonAnimation", prefabs, new Vector2(0.5f, 0.5f), Vector2.zero, "").gameObject;
        carouselHUDManager.AnimationButtonPrefab.GetComponent<RectTransform>().sizeDelta = new Vector2(200, 60);
        carouselHUDManager.PoiDisplay = hud.PoiDisplay;
        carouselHUDManager.ExploreButton = hud.ExploreButton;
        carouselHUDManager.QuizButton = hud.QuizButton;
        carouselHUDManager.ResultsButton = hud.ResultsButton;
        return carouselHUDManager;
    }

    /// <summary>The ring: its labels face the camera.</summary>
    GameObject Selector()
    {
        var selector = new GameObject("Selector");
        // The ring and its label template both sit directly under the inactive prefabs parent; the
        // label canvas is not a child of the ring.
        selector.transform.SetParent(prefabs, false);
        var circular = selector.AddComponent<CircularSelector>();
        circular.radius = 1;
        var labelCanvas = Canvas("Label");
        labelCanvas.renderMode = RenderMode.WorldSpace;
        labelCanvas.transform.SetParent(prefabs, false);
        labelCanvas.transform.localPosition = new Vector3(0, 0.5f, 0);
        // A scale of 0.002 turns the 900 by 100 label into 1.8 by 0.2 world units, placed half a
        // unit above the prefabs origin.
        labelCanvas.transform.localScale = Vector3.one * 0.002f;
        labelCanvas.gameObject.AddComponent<FaceToCam>();
        Label("Texte", labelCanvas.transform, new Vector2(0.5f, 0.5f), Vector2.zero, "");
        circular.labelPrefab = labelCanvas.gameObject;
        selector.AddComponent<ScaleInterpolator>().ObjectToScale = selector;
        return selector;
    }

    // ---------------------------- Content ----------------------------

    Simulation Content()
    {
        // One clip shared by every point of interest of every model.
        var clip = new VideoClip("presentation", 1920, 1080, 3);
        // Each title array fixes the order of its model's points of interest, and POIs reads them
        // back in that order, so the telescope's pois[0] is "Miroir primaire".
        var telescope = Model("Télescope", clip, new[] { "Miroir primaire", "Miroir secondaire", "Instruments", "Pare-soleil" });
        var satellite = Model("Satellite", clip, new[] { "Panneaux solaires", "Antenne", "Propulseur" });
        var rocket = Model("Fusée", clip, new[] { "Coiffe", "Étage principal", "Moteurs" });

        // pois is read again for each model, and the indices point into that model's list only: 0
        // to 3 for the telescope and 0 to 2 for the satellite.
        var pois = POIs(telescope);
        // The second telescope question marks two of its three answers right; questions and
        // answers keep the order they are given in.
        telescope.quiz = Quiz("Le télescope",
            Question("Où la lumière est-elle collectée en premier ?", Answer(pois[0], true), Answer(pois[1], false), Answer(pois[2], false)),
            Question("Quels éléments réfléchissent la lumière ?", Answer(pois[0], true), Answer(pois[1], true), Answer(pois[3], false)));
        pois = POIs(satellite);
        satellite.quiz = Quiz("Le satellite",
            Question("Quel élément produit l'énergie ?", Answer(pois[0], true), Answer(pois[1], false), Answer(pois[2], false)),
            Question("Quels éléments servent à communiquer et à manœuvrer ?", Answer(pois[1], true), Answer(pois[2], true), Answer(pois[0], false)));

        // Only the telescope gets animations and a deploy button, and the rocket has neither these
        // nor a quiz.
        telescope.animations.Add(Animation("Déployer", "deploy"));
        telescope.animations.Add(Animation("Replier", "fold"));
        var deployment = telescope.prefab.AddComponent<DeployBehavour>();
        var deployCanvas = Canvas("DeployCanvas");
        // A world-space canvas parented to the telescope prefab, so its DÉPLOYER button calls
        // Deploy on that prefab's DeployBehavour.
        deployCanvas.renderMode = RenderMode.WorldSpace;
        deployCanvas.transform.SetParent(telescope.prefab.transform, false);
        MakeButton("Deployer", deployCanvas.transform, new Vector2(0.5f, 0.5f), Vector2.zero, "DÉPLOYER", deployment.Deploy);

        // The models list keeps the order telescope, satellite, rocket.
        var content = ScriptableObject.CreateInstance<Simulation>();
        content.title = "Observatoire spatial";
        content.models.AddRange(new[] { telescope, satellite, rocket });
        return content;
    }

    static ModelPOI[] POIs(Model model)
    {
        // Reads the POIList that Model put on the prefab and keeps each associator's ModelPOI, in
        // list order.
        return model.prefab.GetComponent<POIList>().POIs.Select(associator => associator.POI).ToArray();
    }

    /// <summary>A prefab with an animator, a rotator, a body and its points of interest around it.</summary>
    Model Model(string title, VideoClip clip, string[] poiTitles)
    {
        // The prefab is parented to the inactive prefabs object, so its scripts don't run while it
        // stays there.
        var prefab = new GameObject(title);
        prefab.transform.SetParent(prefabs, false);
        prefab.AddComponent<Animator>();
        var rotator = prefab.AddComponent<Rotator>();
        rotator.continueMovementOnRelease = true;
        rotator.stopCurve = AnimationCurve.Linear(0, 1, 0.5f, 0);
        var body = new GameObject("Corps");
        body.transform.SetParent(prefab.transform, false);
        // A body child at the prefab's origin with a sphere collider of radius 0.3.
        body.AddComponent<SphereCollider>().radius = 0.3f;

        // Four fixed local positions, one per point of interest. poiTitles may hold at most four
        // titles, since points[i] has no fifth entry; the telescope uses all four, while the
        // satellite and rocket use the first three.
        var points = new[] { new Vector3(0, 0.5f, -0.3f), new Vector3(0.4f, 0.2f, 0), new Vector3(-0.4f, 0.2f, 0), new Vector3(0, 0.3f, 0.5f) };
        var list = prefab.AddComponent<POIList>();
        list.IsDefault = true;
        // ToArray runs the lambda here, once per title. Left lazy, every later enumeration of POIs
        // would build new points and new ModelPOI assets.
        list.POIs = poiTitles.Select((poiTitle, i) =>
        {
            var point = new GameObject("POI " + poiTitle);
            point.transform.SetParent(prefab.transform, false);
            point.transform.localPosition = points[i];
            var poi = ScriptableObject.CreateInstance<ModelPOI>();
            poi.title = poiTitle;
            // Each point of interest gets one text, the shared picture, and the shared clip with
            // its thumbnail.
            poi.addText(poiTitle + " : une partie essentielle de l'objet « " + title + " ».");
            poi.addImage(pictureSprite);
            poi.addVideo(clip, thumbnailSprite);
            // Labels count from 1: the first title gets "1" and the fourth gets "4".
            return new POIAssociator { GameObject = point, POI = poi, Label = (i + 1).ToString(), hideable = true };
        }).ToArray();

        var model = ScriptableObject.CreateInstance<Model>();
        model.title = title;
        model.prefab = prefab;
        return model;
    }

    static Quiz Quiz(string title, params Question[] questions)
    {
        // Questions are added in the order given, which is the order that the answer indices and
        // the quiz follow.
        var quiz = ScriptableObject.CreateInstance<Quiz>();
        quiz.title = title;
        quiz.questions.AddRange(questions);
        return quiz;
    }

    static Question Question(string text, params Answer[] answers)
    {
        var question = ScriptableObject.CreateInstance<Question>();
        question.text = text;
        question.answers.AddRange(answers);
        return question;
    }

    static Answer Answer(ModelPOI poi, bool isRight)
    {
        return new Answer { poi = poi, isRight = isRight };
    }

    static ModelAnimation Animation(string title, string transitionName)
    {
        var animation = ScriptableObject.CreateInstance<ModelAnimation>();
        animation.title = title;
        animation.transitionName = transitionName;
        return animation;
    }
}
