/*
 * Base fixture for the engine tests. Each test starts from a reset Host with empty logs, no
 * PlayerPrefs, a 1080×1920 screen, touch support and positional tracking on, and every log message
 * routed into Collect. TearDown fails the test if an error or exception was logged that no
 * ExpectError call claimed. The protected helpers load an app scene, pick a ring model, and feed
 * touches and clicks through Host, so the derived tests read as user actions.
 */
using System.Collections.Generic;
using System.Linq;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.SceneManagement;
using Vuforia;

/// <summary>
/// Starts each test on an empty engine and fails it on an error or exception logged that the test
/// did not expect, as the engine's test runner does.
/// </summary>
public abstract class EngineTest
{
    /// <summary>
    /// Every message logged during the test, of any type and in order; tests search it for expected
    /// lines.
    /// </summary>
    protected readonly List<string> Logs = new List<string>();
    /// <summary>
    /// Unexpected errors and exceptions, each with its stack trace; TearDown requires this list to
    /// be empty.
    /// </summary>
    readonly List<string> errors = new List<string>();
    /// <summary>
    /// Substrings still waiting for an error; each one absorbs a single matching error.
    /// </summary>
    readonly List<string> expectedErrors = new List<string>();

    [SetUp]
    public void StartEngine()
    {
        Host.Reset();
        Logs.Clear();
        errors.Clear();
        expectedErrors.Clear();
        // Cleared so a scale saved by one test is not read at start by the next.
        PlayerPrefs.DeleteAll();
        // The touch positions in the tests assume this size, for example (540, 960) as the screen
        // centre.
        Screen.SetResolution(1080, 1920, true);
        Host.touchSupported = true;
        TrackerManager.Instance.PositionalTrackingSupported = true;
        Application.logMessageReceived += Collect;
    }

    [TearDown]
    public void StopEngine()
    {
        // Unsubscribed before the Host reset, so anything logged during the reset never reaches
        // Collect.
        Application.logMessageReceived -= Collect;
        Host.Reset();
        // Checked last, so a failing test still leaves the engine reset for the next one.
        Assert.That(errors, Is.Empty, "errors logged");
    }

    void Collect(string message, string stackTrace, LogType type)
    {
        Logs.Add(message);
        if (type != LogType.Error && type != LogType.Exception) return;
        // The first pending text found in the message is used and removed, so two identical errors
        // need two ExpectError calls.
        int expected = expectedErrors.FindIndex(message.Contains);
        if (expected >= 0) expectedErrors.RemoveAt(expected);
        else errors.Add(message + "\n" + stackTrace);
    }

    /// <summary>An error whose message holds this text is expected once.</summary>
    protected void ExpectError(string text) { expectedErrors.Add(text); }

    protected static AppScene Load(string scene)
    {
        AppScene.Register();
        SceneManager.LoadScene(scene);
        Host.Frame();
        Host.Frame();
        return AppScene.Current;
    }

    /// <summary>The target found, the ring scaled in, the model at that index tapped and faded in.</summary>
    protected static AppScene PickModel(int index)
    {
        var scene = Load(AppScene.GroundPlaneScene);
        scene.imageTarget.SetStatus(TrackableBehaviour.Status.TRACKED);
        Host.Run(1);
        Tap(ScreenPoint(RingModels(scene)[index]));
        Host.Run(1);
        return scene;
    }

    protected static GameObject[] RingModels(AppScene scene)
    {
        // Only the ring's direct children are enumerated, so each model counts once, whatever it
        // holds.
        var ring = scene.arScene.GetComponentInChildren<CircularSelector>();
        return ring.transform.Cast<Transform>().Select(t => t.gameObject).ToArray();
    }

    /// <summary>
    /// The screen z of the projection is dropped by the conversion to Vector2.
    /// </summary>
    protected static Vector2 ScreenPoint(GameObject go) { return Camera.main.WorldToScreenPoint(go.transform.position); }

    protected static void Tap(Vector2 position)
    {
        Host.SetTouches(Touch(position, TouchPhase.Began));
        Host.Frame();
        Host.SetTouches(Touch(position, TouchPhase.Ended));
        Host.Frame();
    }

    /// <summary>
    /// The position stays fixed; the movement is carried only in deltaPosition, which is dx in all
    /// three phases.
    /// </summary>
    protected static void Drag(Vector2 at, float dx)
    {
        foreach (var phase in new[] { TouchPhase.Began, TouchPhase.Moved, TouchPhase.Ended })
        {
            Host.SetTouches(Touch(at, phase, new Vector2(dx, 0)));
            Host.Frame();
        }
    }

    protected static Touch Touch(Vector2 position, TouchPhase phase, Vector2 delta = default(Vector2), int finger = 0)
    {
        return new Touch { fingerId = finger, position = position, phase = phase, deltaPosition = delta };
    }

    /// <summary>
    /// Fails the test, naming the button, when Host.Click returns false.
    /// </summary>
    protected static void Click(UnityEngine.UI.Button button)
    {
        Assert.That(Host.Click(button), Is.True, button.name + " can't be clicked");
    }
}
