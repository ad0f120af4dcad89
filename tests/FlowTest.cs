using System.Linq;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.UI;
using Vuforia;

/// <summary>The app's jobs followed through the example's scenes.</summary>
public class FlowTest : EngineTest
{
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

    [Test]
    public void ExploreShowsAButtonPerPOIAndATapOpensIt()
    {
        var scene = PickModel(0);
        Click(scene.hud.ExploreButton);
        Host.Frame();
        var buttons = scene.poiTracker.GetComponentsInChildren<Button>();
        Assert.That(buttons, Has.Length.EqualTo(4));
        var point = scene.instanciator.currentGameObject.GetComponent<POIList>().POIs[1].GameObject;
        Assert.That((Vector2)buttons[1].transform.localPosition, Is.EqualTo(ScreenPoint(point)));

        Click(buttons[1]);
        Host.Run(1);
        Assert.That(scene.hud.PoiDisplay.IsVisible, Is.True);
        Assert.That(scene.hud.PoiDisplay.title.text, Is.EqualTo("Miroir secondaire"));
        Assert.That(scene.hud.PoiDisplay.Content.childCount, Is.EqualTo(3));
    }
}
