/*
 * End-to-end tests that load the app's ground-plane and image-target scenes through
 * EngineTest.Load and drive them as a user would. They set the image target's tracking status, tap
 * ring models, click HUD buttons, and let Host time pass for animations and quiz feedback.
 * Assertions read the HUD texts, the placed model, the POI buttons and the quiz state through the
 * AppScene handles. The helpers at the end tie the quiz tests to the data: Question finds the
 * placed model's quiz in the scene's Simulation, Pick taps the POIs of chosen answers, and
 * StartQuiz goes through Explore into the quiz.
 */
using System.Linq;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Vuforia;

/// <summary>The app's jobs followed through the example's scenes.</summary>
public class FlowTest : EngineTest
{
    /// <summary>
    /// The AR content stays inactive, with the scan prompt shown, until the target is TRACKED; a
    /// second later the manager holds the scene's simulation and the ring shows three models.
    /// Losing the target (NO_POSE) and finding it again (DETECTED) must not build a second ring.
    /// </summary>
    [Test]
    public void TargetFoundStartsTheSimulationOnce()
    {
        var scene = Load(AppScene.GroundPlaneScene);
        Assert.That(scene.arScene.activeSelf, Is.False);
        Assert.That(scene.hud.SimulationTitle.text, Is.EqualTo("Scannez le marqueur pour commencer"));

        scene.imageTarget.SetStatus(TrackableBehaviour.Status.TRACKED);
        Host.Run(1);
        Assert.That(scene.manager.simulation, Is.SameAs(scene.simulation));
        Assert.That(scene.arScene.activeSelf, Is.True);
        Assert.That(RingModels(scene), Has.Length.EqualTo(3));

        scene.imageTarget.SetStatus(TrackableBehaviour.Status.NO_POSE);
        scene.imageTarget.SetStatus(TrackableBehaviour.Status.DETECTED);
        Host.Run(1);
        Assert.That(scene.arScene.GetComponentsInChildren<CircularSelector>(), Has.Length.EqualTo(1));
    }

    /// <summary>
    /// Model 1 of the ring is the Satellite; after the one-second fade it has reached scale 1, its
    /// title and bottom hint are shown, and the ring is gone.
    /// </summary>
    [Test]
    public void PickingFromTheRingPlacesTheModel()
    {
        var scene = PickModel(1);
        var placed = scene.instanciator.currentGameObject;
        Assert.That(placed.name, Is.EqualTo("Satellite(Clone)"));
        Assert.That(placed.transform.localScale.x, Is.EqualTo(1).Within(1e-4));
        Assert.That(scene.hud.SimulationTitle.text, Is.EqualTo("Satellite"));
        Assert.That(scene.hud.BottomView.Label.text, Does.StartWith("VOUS POUVEZ"));
        Assert.That(scene.arScene.GetComponentInChildren<CircularSelector>(), Is.Null);
    }

    /// <summary>
    /// Explore gives one button per POI of the placed model, labelled "1" to "4", each at the
    /// screen point of its POI object. Clicking the second one opens the panel on that POI, with
    /// three content elements.
    /// </summary>
    [Test]
    public void ExploreShowsAButtonPerPOIAndATapOpensIt()
    {
        var scene = PickModel(0);
        Click(scene.hud.ExploreButton);
        Host.Frame();
        var buttons = scene.poiTracker.GetComponentsInChildren<Button>();
        Assert.That(buttons.Select(b => b.GetComponentInChildren<Text>().text), Is.EqualTo(new[] { "1", "2", "3", "4" }));
        var point = scene.instanciator.currentGameObject.GetComponent<POIList>().POIs[1].GameObject;
        Assert.That((Vector2)buttons[1].transform.localPosition, Is.EqualTo(ScreenPoint(point)));

        Click(buttons[1]);
        Host.Run(1);
        Assert.That(scene.hud.PoiDisplay.IsVisible, Is.True);
        Assert.That(scene.hud.PoiDisplay.title.text, Is.EqualTo("Miroir secondaire"));
        Assert.That(scene.hud.PoiDisplay.Content.childCount, Is.EqualTo(3));
    }

    /// <summary>
    /// The positional tracker is already active once the scene has loaded. A DETECTED status moves
    /// the AR content to the target's position.
    /// </summary>
    [Test]
    public void ARSetUpStartsTrackingAndAnchorsTheContentUnderTheTarget()
    {
        var scene = Load(AppScene.GroundPlaneScene);
        Assert.That(TrackerManager.Instance.GetTracker<PositionalDeviceTracker>().IsActive, Is.True);

        scene.imageTarget.transform.position = new Vector3(0.5f, 0, 0.5f);
        scene.imageTarget.SetStatus(TrackableBehaviour.Status.DETECTED);
        AssertAt(scene.arScene.transform.position, new Vector3(0.5f, 0, 0.5f));

        // Silent while simulating.
        scene.imageTarget.transform.position = Vector3.zero;
        scene.imageTarget.SetStatus(TrackableBehaviour.Status.NO_POSE);
        scene.imageTarget.SetStatus(TrackableBehaviour.Status.TRACKED);
        AssertAt(scene.arScene.transform.position, new Vector3(0.5f, 0, 0.5f));
    }

    /// <summary>
    /// With positional tracking unsupported, InitTracker returns null and the scene logs this exact
    /// line.
    /// </summary>
    [Test]
    public void WithoutPositionalTrackingItSaysSo()
    {
        TrackerManager.Instance.PositionalTrackingSupported = false;
        Load(AppScene.GroundPlaneScene);
        Assert.That(Logs, Does.Contain("Using editor. Tracking not supported."));
    }

    /// <summary>
    /// Here the model is placed in the same call that sets TRACKED, with no frame in between. After
    /// 0.2 s its scale is partway (between 0.1 and 0.9) and by 0.5 s it is at 1. Only Explore is
    /// enabled, and its highlight cursor is shown.
    /// </summary>
    [Test]
    public void ImageTargetVariantPlacesTheFirstModelWithAFadeIn()
    {
        var scene = Load(AppScene.ImageTargetScene);
        scene.imageTarget.SetStatus(TrackableBehaviour.Status.TRACKED);
        var placed = scene.instanciator.currentGameObject;
        Assert.That(placed.name, Is.EqualTo("Télescope(Clone)"));
        Host.Run(0.2f);
        Assert.That(placed.transform.localScale.x, Is.GreaterThan(0.1).And.LessThan(0.9));
        Host.Run(0.3f);
        Assert.That(placed.transform.localScale.x, Is.EqualTo(1).Within(1e-4));
        Assert.That(scene.hud.SimulationTitle.text, Is.EqualTo("Télescope"));
        Assert.That(scene.hud.ExploreButton.enabled && !scene.hud.QuizButton.enabled && !scene.hud.ResultsButton.enabled);
        Assert.That(scene.hud.ExploreButton.GetComponent<HightLightCursor>().Cursor.enabled, Is.True);
    }

    /// <summary>
    /// The start button does what finding the target does and logs the simulation's title.
    /// </summary>
    [Test]
    public void StartButtonStartsTheImageTargetVariant()
    {
        var scene = Load(AppScene.ImageTargetScene);
        Click(scene.startButton);
        Assert.That(scene.instanciator.currentGameObject.name, Is.EqualTo("Télescope(Clone)"));
        Assert.That(Logs, Does.Contain("[JWST-Debug] Starting simulation Observatoire spatial"));
    }

    /// <summary>
    /// Each ring model's second child carries its title in capitals. The third model, Fusée, has no
    /// quiz, so the mode buttons stay hidden. With no answers given, Back removes the model,
    /// rebuilds the three-model ring and raises no alert.
    /// </summary>
    [Test]
    public void RingShowsTheTitlesAndBackReturnsToIt()
    {
        var scene = Load(AppScene.GroundPlaneScene);
        scene.imageTarget.SetStatus(TrackableBehaviour.Status.TRACKED);
        Host.Run(1);
        Assert.That(RingModels(scene).Select(m => m.transform.GetChild(1).GetComponentInChildren<Text>().text), Is.EqualTo(new[] { "TÉLESCOPE", "SATELLITE", "FUSÉE" }));
        Assert.That(scene.hud.selectionUI.activeSelf, Is.True);

        Tap(ScreenPoint(RingModels(scene)[2]));
        Host.Run(1);
        Assert.That(scene.hud.SimulationTitle.text, Is.EqualTo("Fusée"));
        Assert.That(scene.hud.ExploreButton.gameObject.activeSelf, Is.False, "no quiz, no mode buttons");
        Click(scene.backButton);
        Host.Run(1);
        Assert.That(scene.instanciator.currentGameObject == null);
        Assert.That(RingModels(scene), Has.Length.EqualTo(3));
        Assert.That(scene.alert.gameObject.activeSelf, Is.False);
    }

    /// <summary>
    /// Once an answer exists, Back first raises the alert: closing it keeps the model, while
    /// confirming removes the model and clears the answers.
    /// </summary>
    [Test]
    public void BackAsksFirstWhenAnswersExist()
    {
        var scene = PickModel(0);
        StartQuiz(scene);
        Pick(scene, 0, 1);
        Host.Run(1.5f);
        Click(scene.backButton);
        Assert.That(scene.alert.label.text, Does.StartWith("Attention en quittant"));
        Click(scene.alertCloseButton);
        Host.Run(1);
        Assert.That(scene.instanciator.currentGameObject != null);

        Click(scene.backButton);
        Click(scene.alertConfirmButton);
        Host.Run(1);
        Assert.That(scene.instanciator.currentGameObject == null);
        Assert.That(scene.quizManager.HasAnswers, Is.False);
    }

    /// <summary>
    /// Back is clicked while the feedback of a wrong answer is still on screen, before the 1.5 s
    /// wait. The quiz, the POI tracking and the feedback must all end, and the question label is
    /// left empty.
    /// </summary>
    [Test]
    public void BackDuringTheFeedbackEndsTheQuiz()
    {
        var scene = PickModel(0);
        StartQuiz(scene);
        Pick(scene, 0, 1);
        Click(scene.backButton);
        Host.Run(1.5f);
        Assert.That(scene.quizManager.HasAnswers || scene.poiTracker.IsTracking || scene.hud.Feedback.gameObject.activeSelf, Is.False);
        Assert.That(scene.hud.QuestionView.QuestionLabel.text, Is.Empty);
    }

    /// <summary>
    /// Question 1 is a single choice, so tapping answer 0 twice records one answer. The quiz then
    /// moves on normally, and answers 0 and 1 of question 2, validated together, are correct.
    /// </summary>
    [Test]
    public void ASecondTapOnTheChosenAnswerIsNoSecondAnswer()
    {
        var scene = PickModel(0);
        StartQuiz(scene);
        Pick(scene, 0, 0, 0);
        Host.Run(1.5f);
        Pick(scene, 1, 0, 1);
        Assert.That(scene.hud.Feedback.TargetText.text, Is.EqualTo("BONNE RÉPONSE !"));
    }

    /// <summary>
    /// Under the scene's own maxTries the first wrong answer already ends with "DERNIER ESSAI". The
    /// correct tap that follows during the feedback is ignored: the text is unchanged and question
    /// 1 is still shown afterwards.
    /// </summary>
    [Test]
    public void ATapDuringTheFeedbackIsNoNewAnswer()
    {
        var scene = PickModel(0);
        StartQuiz(scene);
        Pick(scene, 0, 1);
        Pick(scene, 0, 0);
        Assert.That(scene.hud.Feedback.TargetText.text, Does.EndWith("DERNIER ESSAI"));
        Host.Run(1.5f);
        Assert.That(scene.hud.QuestionView.QuestionLabel.text, Does.StartWith("Question 1/2"));
    }

    /// <summary>
    /// After going back to a question already answered correctly, answering it again gives fresh
    /// feedback instead of being skipped.
    /// </summary>
    [Test]
    public void AQuestionAnsweredAgainIsValidatedAgain()
    {
        var scene = PickModel(0);
        StartQuiz(scene);
        Pick(scene, 0, 0);
        Host.Run(1.5f);
        scene.quizManager.PreviousQuestion();
        Host.Run(0.5f);
        Pick(scene, 0, 0);
        Assert.That(scene.hud.Feedback.TargetText.text, Is.EqualTo("BONNE RÉPONSE !"));
    }

    /// <summary>
    /// With maxTries set to 3, the three wrong picks of answer 1 end in "ESSAYEZ ENCORE", "DERNIER
    /// ESSAI" and "MAUVAISE RÉPONSE", and each marks that POI with the "poi_faux" sprite. Question
    /// 2 is a multiple choice: the first tap only shows Validate, and feedback comes after both
    /// correct answers are validated. One question right out of two gives a score of 50%.
    /// </summary>
    [Test]
    public void QuizGivesFeedbackWithinMaxTriesAndTheScore()
    {
        var scene = PickModel(0);
        scene.quizManager.maxTries = 3;
        StartQuiz(scene);
        Assert.That(scene.hud.QuestionView.QuestionLabel.text, Is.EqualTo("Question 1/2 : Où la lumière est-elle collectée en premier ?"));
        foreach (var expected in new[] { "ESSAYEZ ENCORE", "DERNIER ESSAI", "MAUVAISE RÉPONSE" })
        {
            Pick(scene, 0, 1);
            Assert.That(scene.hud.Feedback.TargetText.text, Does.EndWith(expected));
            // ButtonsForPOIs returns the tracker's button for each POI given; [0] is the one for
            // this answer.
            Assert.That(scene.poiTracker.ButtonsForPOIs(new[] { Question(scene, 0).answers[1].poi })[0].GetComponent<Image>().sprite.name, Is.EqualTo("poi_faux"));
            Host.Run(1.5f);
        }
        Assert.That(scene.hud.QuestionView.QuestionLabel.text, Does.StartWith("Question 2/2").And.EndWith("(réponse multiple)"));
        Click(scene.poiTracker.ButtonsForPOIs(new[] { Question(scene, 1).answers[0].poi })[0]);
        Assert.That(scene.hud.ValidateChoicesButton.gameObject.activeSelf, Is.True);
        Assert.That(scene.hud.Feedback.gameObject.activeSelf, Is.False, "a multiple choice waits for Validate");
        Click(scene.poiTracker.ButtonsForPOIs(new[] { Question(scene, 1).answers[1].poi })[0]);
        Click(scene.hud.ValidateChoicesButton);
        Assert.That(scene.hud.Feedback.TargetText.text, Is.EqualTo("BONNE RÉPONSE !"));
        Host.Run(1.5f);
        Assert.That(scene.hud.BottomView.Label.text, Does.Contain("VOTRE SCORE EST DE 50%"));
    }

    /// <summary>
    /// Question 1 is answered correctly. Question 2 is answered wrongly twice, first with answer 2
    /// alone and then with answers 0 and 2, which finishes the quiz.
    /// </summary>
    [Test]
    public void ResultsShowEachVerdictAndMarkers()
    {
        var scene = PickModel(0);
        StartQuiz(scene);
        Pick(scene, 0, 0);
        Host.Run(1.5f);
        Pick(scene, 1, 2);
        Host.Run(1.5f);
        Pick(scene, 1, 0, 2);
        Host.Run(1.5f);

        // The finished quiz survives exploring.
        Click(scene.hud.ExploreButton);
        // After the quiz, Explore keeps the results: Quiz is disabled and Results enabled.
        Assert.That(!scene.hud.QuizButton.enabled && scene.hud.ResultsButton.enabled);
        Host.Run(0.5f);
        Click(scene.hud.ResultsButton);
        Host.Run(0.5f);
        Assert.That(scene.hud.QuestionView.QuestionLabel.text, Does.StartWith("Résultat 1/2"));
        Assert.That(scene.hud.QuestionView.CorrectView.activeSelf, Is.True);
        Assert.That(scene.hud.QuestionView.PreviousButton.gameObject.activeSelf, Is.False);

        Click(scene.hud.QuestionView.NextButton);
        Host.Run(0.5f);
        Assert.That(scene.hud.QuestionView.WrongView.activeSelf, Is.True);
        var markers = Question(scene, 1).answers.Select(a => scene.poiTracker.ButtonsForPOIs(new[] { a.poi })[0].GetComponent<Image>().sprite.name);
        // In the results each answer shows its verdict: answers 0 and 1 of question 2 are right
        // and answer 2 wrong, whatever was picked.
        Assert.That(markers, Is.EqualTo(new[] { "poi_juste", "poi_juste", "poi_faux" }));
        Click(scene.hud.QuestionView.PreviousButton);
        Host.Run(0.5f);
        Assert.That(scene.hud.QuestionView.QuestionLabel.text, Does.StartWith("Résultat 1/2"));
    }

    /// <summary>
    /// AutoStartExplore is set before the target is found, so one frame after TRACKED the first
    /// model's four POIs already have buttons.
    /// </summary>
    [Test]
    public void AutoStartExploreTracksTheFirstModelsPOIs()
    {
        var scene = Load(AppScene.ImageTargetScene);
        scene.quizManager.AutoStartExplore = true;
        scene.imageTarget.SetStatus(TrackableBehaviour.Status.TRACKED);
        Host.Frame();
        Assert.That(scene.poiTracker.GetComponentsInChildren<Button>(), Has.Length.EqualTo(4));
    }

    /// <summary>
    /// The panel stacks its elements downward, each starting below the bottom of the one before,
    /// and the illustration spans x 100 to 700. The retract button moves the panel to x = 400 and
    /// then back to x = 1080.
    /// </summary>
    [Test]
    public void POIPanelLaysOutItsElementsAndPlaysTheVideo()
    {
        var scene = PickModel(0);
        var panel = scene.hud.PoiDisplay;
        Click(scene.hud.ExploreButton);
        Host.Frame();
        Click(scene.poiTracker.GetComponentsInChildren<Button>()[0]);
        Host.Run(1);
        Assert.That(panel.title.text, Is.EqualTo("Miroir primaire"));
        var elements = panel.Content.Cast<RectTransform>().ToArray();
        Assert.That(elements[0].GetComponent<Text>().text, Does.StartWith("Miroir primaire : "));
        Assert.That(elements[1].GetComponent<Image>().sprite.name, Is.EqualTo("illustration"));
        Assert.That(elements[1].localPosition.y, Is.LessThan(elements[0].localPosition.y - elements[0].sizeDelta.y));
        Assert.That(elements[1].localPosition.x + elements[1].rect.xMin, Is.EqualTo(100).Within(1e-3));
        Assert.That(elements[1].localPosition.x + elements[1].rect.xMax, Is.EqualTo(700).Within(1e-3));
        Assert.That(elements[2].localPosition.y, Is.LessThan(elements[1].localPosition.y - elements[1].sizeDelta.y));

        Click(scene.retractPOIButton);
        Host.Run(1);
        Assert.That(panel.transform.position.x, Is.EqualTo(400).Within(1e-3));
        Click(scene.retractPOIButton);
        Host.Run(1);
        Assert.That(panel.transform.position.x, Is.EqualTo(1080).Within(1e-3));

        // Element 2's button hides the panel and plays the video. On the 1080-wide screen its
        // image gets height 1080 × 1080 / 1920 = 607.5, and three seconds later the video
        // container is hidden again.
        Click(elements[2].GetComponentInChildren<Button>());
        Assert.That(panel.IsVisible, Is.False);
        var video = panel.videoController;
        Host.Run(0.5f);
        Assert.That(video.videoContainer.gameObject.activeSelf && video.videoPlayer.isPlaying);
        Assert.That(video.image.rectTransform.sizeDelta.y, Is.EqualTo(1080 * 1080 / 1920f).Within(1e-3));
        Host.Run(3);
        Assert.That(video.videoContainer.gameObject.activeSelf, Is.False);

        // Even with a null argument the player is playing half a second later, and the stop button
        // both hides the container and stops playback.
        video.PlayVideo(null);
        Host.Run(0.5f);
        Assert.That(video.videoPlayer.isPlaying);
        Click(scene.stopVideoButton);
        Assert.That(video.videoContainer.gameObject.activeSelf || video.videoPlayer.isPlaying, Is.False);

        // Closing the panel, rather than retracting it, hides it and leaves it at x = 0.
        Click(scene.poiTracker.GetComponentsInChildren<Button>()[0]);
        Click(scene.closePOIButton);
        Host.Run(1);
        Assert.That(panel.IsVisible, Is.False);
        Assert.That(panel.transform.position.x, Is.EqualTo(0).Within(1e-3));
    }

    /// <summary>
    /// Restart first shows the loading canvas: after 0.1 s its Animator's "Visible" bool is set and
    /// the canvas enabled. By 0.4 s a new AppScene has replaced the old one, the old HUD and model
    /// compare equal to null as destroyed objects, and the new scene starts with its AR content
    /// inactive and its loading canvas disabled.
    /// </summary>
    [Test]
    public void RestartLoadsTheSceneAgainBehindTheLoadingCanvas()
    {
        var scene = PickModel(0);
        var loading = scene.sceneLoader.loadingCanvas;
        Assert.That(loading.enabled, Is.False);
        Click(scene.restartButton);
        Host.Run(0.1f);
        Assert.That(loading.GetComponent<Animator>().GetBool("Visible") && loading.enabled);
        Host.Run(0.3f);
        Assert.That(AppScene.Current, Is.Not.SameAs(scene));
        Assert.That(scene.hud == null && scene.instanciator.currentGameObject == null);
        Assert.That(AppScene.Current.arScene.activeSelf, Is.False);
        Assert.That(AppScene.Current.sceneLoader.loadingCanvas.enabled, Is.False);
    }

    /// <summary>
    /// The absolute dot product is used because q and -q describe the same rotation; below 0.99 the
    /// 200 px drag has turned the model noticeably.
    /// </summary>
    [Test]
    public void DragOnThePlacedModelTurnsIt()
    {
        var scene = PickModel(0);
        var model = scene.instanciator.currentGameObject.transform;
        var before = model.localRotation;
        Drag(ScreenPoint(model.gameObject), 200);
        Assert.That(Mathf.Abs(Quaternion.Dot(model.localRotation, before)), Is.LessThan(0.99), "turned by the Rotator");
    }

    /// <summary>
    /// The credits panel opens and closes with its buttons. Change Scene, clicked from within the
    /// credits, swaps between the ground-plane and image-target scenes in both directions, and the
    /// image-target scene places the Télescope when its target is TRACKED.
    /// </summary>
    [Test]
    public void CreditsShowHideAndSwitchScenes()
    {
        var scene = Load(AppScene.GroundPlaneScene);
        Click(scene.creditsButton);
        Assert.That(scene.credits.gameObject.activeSelf, Is.True);
        Click(scene.creditsHideButton);
        Assert.That(scene.credits.gameObject.activeSelf, Is.False);

        Click(scene.creditsButton);
        Click(scene.changeSceneButton);
        Host.Run(0.5f);
        scene = AppScene.Current;
        Assert.That(SceneManager.GetActiveScene().name, Is.EqualTo(AppScene.ImageTargetScene));
        scene.imageTarget.SetStatus(TrackableBehaviour.Status.TRACKED);
        Assert.That(scene.instanciator.currentGameObject.name, Is.EqualTo("Télescope(Clone)"));

        Click(scene.creditsButton);
        Click(scene.changeSceneButton);
        Host.Run(0.5f);
        Assert.That(SceneManager.GetActiveScene().name, Is.EqualTo(AppScene.GroundPlaneScene));
    }

    /// <summary>
    /// On the first model Next is shown and Previous hidden, and the first pager dot is the chosen
    /// one. The animation buttons drive the model's Animator: REPLIER sets "fold". Next destroys
    /// the current model and places the Satellite. A pager dot jumps straight to the Fusée, leaving
    /// a single Animator in the AR content. Once a quiz answer exists, Previous first raises the
    /// alert, and confirming moves back a model.
    /// </summary>
    [Test]
    public void CarouselHUDFollowsTheModelAndSteps()
    {
        var scene = PickModel(0);
        var hud = scene.carouselHUD;
        Assert.That(new[] { hud.SimulationTitle.text, hud.SelectedModelTitle.text }, Is.EqualTo(new[] { "OBSERVATOIRE SPATIAL", "TÉLESCOPE" }));
        Assert.That(hud.NextButton.gameObject.activeSelf && !hud.PreviousButton.gameObject.activeSelf);
        Assert.That(Dots(hud), Is.EqualTo(new[] { "point_choisi", "point", "point" }));
        var animations = hud.AnimationButtonsContainer.GetComponentsInChildren<Button>();
        Assert.That(animations.Select(b => b.GetComponentInChildren<Text>().text), Is.EqualTo(new[] { "DÉPLOYER", "REPLIER" }));
        var first = scene.instanciator.currentGameObject;
        Click(animations[1]);
        Assert.That(first.GetComponent<Animator>().GetBool("fold"), Is.True);

        Click(hud.NextButton);
        Host.Run(1);
        Assert.That(first == null);
        Assert.That(scene.instanciator.currentGameObject.name, Is.EqualTo("Satellite(Clone)"));
        Assert.That(hud.SelectedModelTitle.text, Is.EqualTo("SATELLITE"));
        Assert.That(hud.NextButton.gameObject.activeSelf && hud.PreviousButton.gameObject.activeSelf);
        Assert.That(Dots(hud), Is.EqualTo(new[] { "point", "point_choisi", "point" }));

        Click(hud.Pager.GetComponentsInChildren<Button>()[2]);
        Host.Run(1);
        Assert.That(scene.instanciator.currentGameObject.name, Is.EqualTo("Fusée(Clone)"));
        Assert.That(scene.arScene.GetComponentsInChildren<Animator>(), Has.Length.EqualTo(1));

        Click(hud.PreviousButton);
        Host.Run(1);
        StartQuiz(scene);
        Pick(scene, 0, 0);
        Click(hud.PreviousButton);
        Assert.That(scene.alert.gameObject.activeSelf, Is.True);
        Click(scene.alertConfirmButton);
        Host.Run(1);
        Assert.That(hud.SelectedModelTitle.text, Is.EqualTo("TÉLESCOPE"));
    }

    /// <summary>
    /// Both launcher errors are expected before the objects that log them are created. The second
    /// launcher has a simulation but no ImageTargetBehaviour, and its error appears by the next
    /// frame. With the models list emptied, Start logs an error yet leaves the manager simulating
    /// with nothing placed.
    /// </summary>
    [Test]
    public void LauncherAndManagerLogTheirErrors()
    {
        ExpectError("No simulation is attached");
        new GameObject("Sans simulation").AddComponent<SimulationLauncher>();
        ExpectError("MUST be attached on the same object as an ImageTargetBehaviour");
        var launcher = new GameObject("Sans cible").AddComponent<SimulationLauncher>();
        launcher.Simulation = ScriptableObject.CreateInstance<Simulation>();
        Host.Frame();

        var scene = Load(AppScene.ImageTargetScene);
        scene.simulation.models.Clear();
        ExpectError("No model in the simulation Observatoire spatial");
        Click(scene.startButton);
        Assert.That(scene.manager.IsSimulating && scene.instanciator.currentGameObject == null);
    }

    /// <summary>
    /// A touch that ends 25 px from where it began, or one held for 1.1 s, selects no model.
    /// </summary>
    [Test]
    public void ARingTapThatMovesOrLastsTooLongSelectsNothing()
    {
        var scene = Load(AppScene.GroundPlaneScene);
        scene.imageTarget.SetStatus(TrackableBehaviour.Status.TRACKED);
        Host.Run(1);
        var point = ScreenPoint(RingModels(scene)[0]);
        Host.SetTouches(Touch(point, TouchPhase.Began));
        Host.Frame();
        Host.SetTouches(Touch(point + new Vector2(25, 0), TouchPhase.Ended));
        Host.Frame();
        Host.SetTouches(Touch(point, TouchPhase.Began));
        Host.Run(1.1f);
        Host.SetTouches(Touch(point, TouchPhase.Ended));
        Host.Run(1);
        Assert.That(scene.instanciator.currentGameObject == null);
    }

    /// <summary>
    /// In a scene that is neither app scene, ChangeScene loads nothing: after a second the same
    /// scene is active and the credits object still exists.
    /// </summary>
    [Test]
    public void SceneSwitchDoesNothingInAnotherScene()
    {
        CreditsController credits = null;
        Host.RegisterScene("Autre", () => credits = new GameObject("Credits").AddComponent<CreditsController>());
        SceneManager.LoadScene("Autre");
        Host.Frame();
        credits.ChangeScene();
        Host.Run(1);
        Assert.That(credits != null && SceneManager.GetActiveScene().name == "Autre");
    }

    static string[] Dots(CarouselHUDManager hud)
    {
        // One sprite name per pager dot, in child order; "point_choisi" marks the current model.
        return hud.Pager.GetComponentsInChildren<Image>().Select(i => i.sprite.name).ToArray();
    }

    static Question Question(AppScene scene, int index)
    {
        // The placed model is matched to its Simulation entry because its clone name starts with
        // the model's title, for example "Satellite(Clone)" with "Satellite".
        return scene.simulation.models.First(m => scene.instanciator.currentGameObject.name.StartsWith(m.title)).quiz.questions[index];
    }

    /// <summary>Explore, then the quiz's first question shown.</summary>
    static void StartQuiz(AppScene scene)
    {
        // The half-second waits let the mode change complete before the next click.
        Click(scene.hud.ExploreButton);
        Host.Run(0.5f);
        Click(scene.hud.QuizButton);
        Host.Run(0.5f);
    }

    /// <summary>Taps the POIs of these answers of the placed model's question, then Validate for a multiple choice.</summary>
    static void Pick(AppScene scene, int question, params int[] answers)
    {
        // Answers are given as indices into the question's answers, and each tap goes to the
        // button of that answer's POI.
        var q = Question(scene, question);
        foreach (int a in answers)
            Click(scene.poiTracker.ButtonsForPOIs(new[] { q.answers[a].poi })[0]);
        // A single choice is answered by the tap itself; only a multiple choice needs Validate.
        if (q.IsMultipleChoice)
            Click(scene.hud.ValidateChoicesButton);
    }

    static void AssertAt(Vector3 actual, Vector3 expected)
    {
        // Within a millimetre-sized tolerance of 1e-3, and the failure message shows the actual
        // position.
        Assert.That(Vector3.Distance(actual, expected), Is.LessThan(1e-3), actual.ToString());
    }
}
