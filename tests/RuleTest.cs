/*
 * Tests the rules of the data assets (POI element lists, stepping through simulation models,
 * question correctness, quiz scoring, POI list lookup and subsets) and several UI components
 * (position interpolation, bottom popup, pager, POI tracker). Each test builds its objects in code
 * as a scene would, then moves the engine forward through Host, either one frame or a set number
 * of seconds. The helpers Make, Pick, Panel and State build assets, answers, an interpolated
 * canvas panel and one-property position states for the tests below.
 */
using System.Collections.Generic;
using System.Linq;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

/// <summary>Data rules and UI pieces, on objects built as a scene would.</summary>
public class RuleTest : EngineTest
{
    /// <summary>
    /// Creates the asset through CreateInstance and names it. Several tests read that name back
    /// later as a description, a label or a game object name. The default empty name is used only
    /// where the name is never checked.
    /// </summary>
    static T Make<T>(string name = "") where T : ScriptableObject
    {
        var asset = ScriptableObject.CreateInstance<T>();
        asset.name = name;
        return asset;
    }

    static Answer Pick(bool isRight) { return new Answer { isRight = isRight }; }

    /// <summary>
    /// Parents an Image's RectTransform under a new Canvas with worldPositionStays false and
    /// attaches a UIPositionInterpolater holding the given states. Tests then read anchoredPosition
    /// and sizeDelta from the returned transform.
    /// </summary>
    static RectTransform Panel(params PositionState[] states)
    {
        var canvas = new GameObject("Canvas").AddComponent<Canvas>();
        var panel = new GameObject("Panel").AddComponent<Image>().rectTransform;
        panel.SetParent(canvas.transform, false);
        panel.gameObject.AddComponent<UIPositionInterpolater>().states = states;
        return panel;
    }

    /// <summary>
    /// Builds a state that sets one property, with an EaseInOut curve that runs from 0 at time 0 to
    /// 1 at time 1.
    /// </summary>
    static PositionState State(PositionName name, Property.PropertyName property, Vector2 value)
    {
        var p = new Property { property = property, value = value, curve = AnimationCurve.EaseInOut(0, 0, 1, 1) };
        return new PositionState { name = name, properties = new[] { p } };
    }

    [Test]
    public void POIElementsAreAddedInsertedRemovedAndDescribed()
    {
        var poi = Make<ModelPOI>();
        var photo = AppScene.Blank("photo", 40, 20);
        poi.addText("second");
        poi.addImage(photo);
        poi.addVideo(new VideoClip("film", 640, 360, 5), photo);
        // Index 0 inserts at the front, so the order becomes first, second, photo, film. Index 4
        // is past the end, and descriptionAt is expected to give null there rather than throw.
        poi.addText("first", 0);
        Assert.That(Enumerable.Range(0, 5).Select(poi.descriptionAt), Is.EqualTo(new[] { "first", "second", "photo", "film", null }));
        // The video element at index 3 keeps the photo texture passed alongside the clip.
        Assert.That(poi.elements[3].image, Is.SameAs(photo));

        // Removing index 1 drops "second", and removeLast drops "film", leaving first and photo.
        poi.removeAt(1);
        poi.removeLast();
        Assert.That(Enumerable.Range(0, 3).Select(poi.descriptionAt), Is.EqualTo(new[] { "first", "photo", null }));
        poi.removeAll();
        // removeLast on an empty list is expected not to throw, and the count stays 0.
        poi.removeLast();
        Assert.That(poi.elementCount, Is.EqualTo(0));
        Assert.That(poi.descriptionAt(0), Is.Null);
    }

    [Test]
    public void SimulationStepsThroughItsModelsAndStopsAtTheEnds()
    {
        var simulation = Make<Simulation>();
        Assert.That(simulation.DefaultModel, Is.Null);
        var models = new[] { Make<Model>("a"), Make<Model>("b"), Make<Model>("c") };
        // Each prefab is named after its model, so the gameObjects check below can compare names
        // in model order.
        foreach (var model in models) model.prefab = new GameObject(model.name);
        simulation.models.AddRange(models);
        Assert.That(simulation.DefaultModel, Is.SameAs(models[0]));
        Assert.That(simulation.Next(models[0]), Is.SameAs(models[1]));
        Assert.That(simulation.Previous(models[2]), Is.SameAs(models[1]));
        Assert.That(simulation.gameObjects.Select(g => g.name), Is.EqualTo(new[] { "a", "b", "c" }));

        // stranger is never added, so Next and Previous give null for it, just as they do past
        // either end.
        var stranger = Make<Model>("x");
        Assert.That(simulation.Previous(models[0]), Is.Null);
        Assert.That(simulation.Next(models[2]), Is.Null);
        Assert.That(simulation.Previous(stranger), Is.Null);
        Assert.That(simulation.Next(stranger), Is.Null);
    }

    [Test]
    public void QuestionIsRightOnlyWithExactlyTheRightPicks()
    {
        var question = Make<Question>();
        Answer right = Pick(true), alsoRight = Pick(true), wrong = Pick(false);
        question.answers.AddRange(new[] { right, wrong, alsoRight });
        // Two answers flagged right make the question multiple choice.
        Assert.That(question.IsMultipleChoice, Is.True);
        // The picks must match the right answers exactly, in any order: both right passes, adding
        // the wrong one fails, and leaving one right answer out fails.
        Assert.That(question.Correct(new[] { alsoRight, right }), Is.True);
        Assert.That(question.Correct(new[] { right, wrong }), Is.False);
        Assert.That(question.Correct(new[] { right }), Is.False);

        question.answers.Remove(alsoRight);
        Assert.That(question.IsMultipleChoice, Is.False);
        Assert.That(question.Correct(new[] { right }), Is.True);

        // A question whose only answer is wrong has no right answers, so an empty pick counts as
        // correct.
        var open = Make<Question>();
        open.answers.Add(Pick(false));
        Assert.That(open.Correct(new Answer[0]), Is.True);
        Assert.That(open.IsMultipleChoice, Is.False);
    }

    [Test]
    public void QuizScoreTruncatesAndCountsMissingAnswersAsWrong()
    {
        var quiz = Make<Quiz>();
        for (int i = 0; i < 3; i++)
        {
            // Every question has its right answer at index 0 and a wrong one at index 1.
            var question = Make<Question>();
            question.answers.AddRange(new[] { Pick(true), Pick(false) });
            quiz.questions.Add(question);
        }
        var answers = quiz.questions.ToDictionary(q => q, q => new List<Answer> { q.answers[0] });
        // Two of three are right: 2 × 100 / 3 = 66.67, and the expected 66 shows the score
        // truncates rather than rounds.
        answers[quiz.questions[2]] = new List<Answer> { quiz.questions[2].answers[1] };
        Assert.That(quiz.Score(answers), Is.EqualTo(66));
        // With question 0 unanswered, 1 of 3 is right, giving 33, so the missing entry still
        // counts in the total.
        answers.Remove(quiz.questions[0]);
        Assert.That(quiz.Score(answers), Is.EqualTo(33));
    }

    [Test]
    public void POIListIsFoundByIdentifierThenDefaultThenFirst()
    {
        var root = new GameObject("Model");
        // Makes a child POIList whose object name and Identifier are the same.
        POIList List(string identifier, GameObject parent)
        {
            var list = new GameObject(identifier).AddComponent<POIList>();
            list.Identifier = identifier;
            list.transform.SetParent(parent.transform);
            return list;
        }
        Assert.That(POIList.POIListInGameObject(root), Is.Null);
        var only = List("a", root);
        // With a single list, even an unknown identifier returns it.
        Assert.That(POIList.POIListInGameObject(root, "zzz"), Is.SameAs(only));

        var second = List("b", root);
        var hidden = List("c", root);
        hidden.gameObject.SetActive(false);
        Assert.That(POIList.POIListInGameObject(root, "b"), Is.SameAs(second));
        // With several lists, an unknown identifier gives null, and the inactive list "c" is not
        // found even by its own identifier.
        Assert.That(POIList.POIListInGameObject(root, "x"), Is.Null);
        Assert.That(POIList.POIListInGameObject(root, "c"), Is.Null);
        // With no identifier and no default, the first list is returned; setting IsDefault makes
        // that list win instead.
        Assert.That(POIList.POIListInGameObject(root), Is.SameAs(only));
        second.IsDefault = true;
        Assert.That(POIList.POIListInGameObject(root), Is.SameAs(second));
    }

    [Test]
    public void POIListSubsetFollowsTheOrderAsked()
    {
        var pois = new[] { Make<ModelPOI>("p0"), Make<ModelPOI>("p1"), Make<ModelPOI>("p2"), Make<ModelPOI>("p3") };
        var list = new GameObject("Model").AddComponent<POIList>();
        list.POIs = pois.Take(3).Select(p => new POIAssociator { POI = p, Label = p.name }).ToArray();
        // The subset follows the order asked for. p3 has no associator in the list, so its slot
        // yields a null Label.
        var subset = list.SubsetFromPOIs(new[] { pois[2], pois[3], pois[0] });
        Assert.That(subset.Select(a => a.Label), Is.EqualTo(new[] { "p2", null, "p0" }));
    }

    [Test]
    public void InterpolaterMovesToTheNamedStateThenCallsBack()
    {
        var panel = Panel(State(PositionName.Open, Property.PropertyName.Position, new Vector2(0, 500)),
            State(PositionName.Middle, Property.PropertyName.Size, new Vector2(300, 200)));
        var interpolater = panel.GetComponent<UIPositionInterpolater>();
        int calls = 0;
        // An animated move is partway at 0.1 s and lands exactly on 500 by 0.3 s. The callback
        // runs once, only when the move ends.
        interpolater.Move(PositionName.Open, true, () => calls++);
        Host.Run(0.1f);
        Assert.That(panel.anchoredPosition.y, Is.GreaterThan(0).And.LessThan(500));
        Assert.That(calls, Is.EqualTo(0));
        Host.Run(0.2f);
        Assert.That(panel.anchoredPosition.y, Is.EqualTo(500));
        Assert.That(calls, Is.EqualTo(1));

        // Without animation the size is applied at once, with no time run before the check.
        interpolater.Move(PositionName.Middle, false, () => calls++);
        Assert.That(panel.sizeDelta.x, Is.EqualTo(300));
        Assert.That(panel.sizeDelta.y, Is.EqualTo(200));
        // This panel has no Close state, so the position stays at 500. The final count of 1 shows
        // that neither this move nor the immediate Middle move added a call.
        interpolater.Move(PositionName.Close, true, () => calls++);
        Host.Run(0.5f);
        Assert.That(panel.anchoredPosition.y, Is.EqualTo(500));
        Assert.That(calls, Is.EqualTo(1));
    }

    [Test]
    public void BottomPopupShowsItsTextAndClearsItOnceHidden()
    {
        var panel = Panel(State(PositionName.Open, Property.PropertyName.Position, new Vector2(0, 300)),
            State(PositionName.Close, Property.PropertyName.Position, new Vector2(0, -300)));
        var popup = panel.gameObject.AddComponent<BottomPopupUI>();
        popup.Label = new GameObject("Label").AddComponent<Text>();
        popup.Label.transform.SetParent(panel, false);
        // Show sets the label text and moves the panel to Open, reaching y 300 within 0.3 s.
        popup.Show("Bravo");
        Host.Run(0.3f);
        Assert.That(popup.Label.text, Is.EqualTo("Bravo"));
        Assert.That(panel.anchoredPosition.y, Is.EqualTo(300));

        bool hidden = false;
        popup.Hide(() => hidden = true);
        // The text stays during the hide move and is cleared, with the callback run, only once the
        // panel reaches Close.
        Host.Run(0.1f);
        Assert.That(popup.Label.text, Is.EqualTo("Bravo"));
        Assert.That(hidden, Is.False);
        Host.Run(0.2f);
        Assert.That(panel.anchoredPosition.y, Is.EqualTo(-300));
        Assert.That(popup.Label.text, Is.Empty);
        Assert.That(hidden, Is.True);
    }

    [Test]
    public void PagerCentresADotAPageAndReportsTheDotClicked()
    {
        var pager = new GameObject("Pager").AddComponent<UIPager>();
        pager.UnselectedSprite = AppScene.Blank("dot", 40, 20);
        pager.SelectedSprite = AppScene.Blank("current", 40, 20);
        // PageCount is left unset, and the test expects three dots, with page 1 drawn using the
        // selected sprite.
        pager.SelectedPage = 1;
        var pages = new List<int>();
        pager.OnSelectPage.AddListener(pages.Add);
        // One frame lets the pager build its dot buttons.
        Host.Frame();
        var dots = pager.GetComponentsInChildren<Button>();
        // The three dots sit 100 apart and are centred on zero.
        Assert.That(dots.Select(d => d.transform.localPosition.x), Is.EqualTo(new[] { -100f, 0f, 100f }).Within(1e-3));
        Assert.That(dots.Select(d => d.GetComponent<Image>().sprite.name), Is.EqualTo(new[] { "dot", "current", "dot" }));

        // Each click reports that dot's index through OnSelectPage, in click order.
        Click(dots[2]);
        Click(dots[0]);
        Assert.That(pages, Is.EqualTo(new[] { 2, 0 }));

        // Setting the count to 0 and refreshing is expected to leave the same dot buttons in
        // place.
        pager.PageCount = 0;
        pager.Refresh();
        Host.Frame();
        Assert.That(pager.GetComponentsInChildren<Button>(), Is.EqualTo(dots));
    }

    [Test]
    public void TrackerButtonsFollowTheirPointsAndSelectOneAtATime()
    {
        // A camera is needed so that the points can be projected to screen positions.
        new GameObject("Camera").AddComponent<Camera>();
        var prefab = new GameObject("POIButton").AddComponent<Image>();
        // The prefab is inactive and carries a Button, a ButtonSelector and a child Text, which
        // the tracker's buttons are expected to reuse.
        prefab.gameObject.SetActive(false);
        prefab.gameObject.AddComponent<Button>().targetGraphic = prefab;
        prefab.gameObject.AddComponent<ButtonSelector>().TargetGraphic = prefab;
        new GameObject("Text").AddComponent<Text>().transform.SetParent(prefab.transform, false);
        var tracker = new GameObject("Tracker").AddComponent<POITracker>();
        tracker.POIButtonPrefab = prefab.gameObject;

        // Point 0 is straight ahead, point 1 is offset, and point 2 is behind the camera at the
        // origin.
        var positions = new[] { new Vector3(0, 0, 5), new Vector3(1, 1, 5), new Vector3(0, 0, -5) };
        var pois = positions.Select((p, i) => Make<ModelPOI>("poi" + i)).ToArray();
        var associators = positions.Select((p, i) => new POIAssociator
        {
            GameObject = new GameObject("point" + i) { transform = { position = p } },
            POI = pois[i], Label = "label" + i, hideable = i == 0
        }).ToArray();
        // The sphere sits between the camera and point 0, which is the only hideable point.
        var occluder = new GameObject("Occluder") { transform = { position = new Vector3(0, 0, 2.5f) } };
        occluder.AddComponent<SphereCollider>();
        var picks = new List<string>();
        tracker.TrackPOIs(associators, false, (poi, selected) => picks.Add(poi.name + " " + selected));
        Host.Frame();

        var buttons = tracker.ButtonsForPOIs(pois);
        Assert.That(buttons.Select(b => b.transform.parent), Is.All.SameAs(tracker.transform));
        // The button for the point behind the camera is inactive.
        Assert.That(buttons.Select(b => b.gameObject.activeSelf), Is.EqualTo(new[] { true, true, false }));
        for (int i = 0; i < 2; i++)
        {
            Vector2 expected = ScreenPoint(associators[i].GameObject);
            Assert.That(buttons[i].transform.localPosition.x, Is.EqualTo(expected.x).Within(1e-3));
            Assert.That(buttons[i].transform.localPosition.y, Is.EqualTo(expected.y).Within(1e-3));
        }
        // The occluded hideable point is dimmed to alpha 0.3, and it returns to full alpha once
        // the occluder is disabled.
        Assert.That(buttons[0].targetGraphic.color.a, Is.EqualTo(0.3f).Within(1e-3));
        Assert.That(buttons[1].targetGraphic.color.a, Is.EqualTo(1f).Within(1e-3));
        occluder.SetActive(false);
        Host.Frame();
        Assert.That(buttons[0].targetGraphic.color.a, Is.EqualTo(1f).Within(1e-3));

        // Each click reports its POI as selected, and only the last clicked button stays Selected.
        Click(buttons[1]);
        Click(buttons[0]);
        Assert.That(picks, Is.EqualTo(new[] { "poi1 True", "poi0 True" }));
        Assert.That(buttons.Select(b => b.GetComponent<ButtonSelector>().State),
            Is.EqualTo(new[] { SelectionState.Selected, SelectionState.UnSelected, SelectionState.UnSelected }));

        // Stopping removes all buttons from the tracker after one frame.
        tracker.StopTrackingPOI();
        Host.Frame();
        Assert.That(tracker.transform.childCount, Is.EqualTo(0));
    }
}
