// Stand-in for the Vuforia AR SDK: its initialisation callback, the positional device tracker,
// image targets reporting their tracking status to registered handlers, and the anchor input event.
// VuforiaBehaviour, on the AR camera, is what initialises it on the first frame; PlaneFinderBehaviour
// answers a hit test by anchoring its stage on the ground under the screen point.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Vuforia
{
    [Flags]
    public enum FusionProviderType
    {
        VUFORIA_VISION_ONLY = 1,
        VUFORIA_SENSOR_FUSION = 2,
        PLATFORM_SENSOR_FUSION = 4
    }

    public class VuforiaARController
    {
        public static VuforiaARController Instance { get; } = new VuforiaARController();

        readonly List<Action> initializedCallbacks = new List<Action>();
        bool initialized;

        /// <summary>Called once Vuforia is initialised, at once if it already is.</summary>
        public void RegisterVuforiaInitializedCallback(Action callback)
        {
            if (initialized) callback();
            else initializedCallbacks.Add(callback);
        }

        internal void Initialize()
        {
            if (initialized) return;
            initialized = true;
            foreach (var callback in initializedCallbacks) callback();
            initializedCallbacks.Clear();
        }
    }

    public class VuforiaBehaviour : MonoBehaviour
    {
        void Start() { VuforiaARController.Instance.Initialize(); }
    }

    public abstract class Tracker
    {
        public bool IsActive { get; private set; }

        public bool Start() { return IsActive = true; }
        public void Stop() { IsActive = false; }
    }

    public class PositionalDeviceTracker : Tracker { }

    public class TrackerManager
    {
        public static TrackerManager Instance { get; } = new TrackerManager();

        readonly Dictionary<Type, Tracker> trackers = new Dictionary<Type, Tracker>();

        /// <summary>False where the device has no positional tracking, as in the editor.</summary>
        public bool PositionalTrackingSupported { get; set; } = true;

        /// <summary>Null where the device does not support the tracker.</summary>
        public T InitTracker<T>() where T : Tracker, new()
        {
            if (typeof(T) == typeof(PositionalDeviceTracker) && !PositionalTrackingSupported) return null;
            if (!trackers.TryGetValue(typeof(T), out var tracker)) trackers[typeof(T)] = tracker = new T();
            return (T)tracker;
        }

        public T GetTracker<T>() where T : Tracker
        {
            return trackers.TryGetValue(typeof(T), out var tracker) ? (T)tracker : null;
        }
    }

    public interface ITrackableEventHandler
    {
        void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus);
    }

    public class TrackableBehaviour : MonoBehaviour
    {
        public enum Status { NO_POSE, LIMITED, DETECTED, TRACKED, EXTENDED_TRACKED }

        readonly List<ITrackableEventHandler> handlers = new List<ITrackableEventHandler>();

        public Status CurrentStatus { get; private set; }

        public void RegisterTrackableEventHandler(ITrackableEventHandler handler) { handlers.Add(handler); }

        /// <summary>The camera's report: a change of status calls each registered handler.</summary>
        public void SetStatus(Status status)
        {
            var previous = CurrentStatus;
            if (previous == status) return;
            CurrentStatus = status;
            foreach (var handler in handlers.ToArray()) handler.OnTrackableStateChanged(previous, status);
        }
    }

    public class ImageTargetBehaviour : TrackableBehaviour { }

    public class AnchorInputListenerBehaviour : MonoBehaviour
    {
        [Serializable] public class InputReceivedEvent : UnityEvent<Vector2> { }
    }

    public class PlaneFinderBehaviour : MonoBehaviour
    {
        public GameObject AnchorStage;

        /// <summary>The ground is the plane y = 0; a point above the horizon finds nothing.</summary>
        public void PerformHitTest(Vector2 screenPosition)
        {
            Ray ray = Camera.main.ScreenPointToRay(screenPosition);
            if (ray.direction.y >= 0) return;
            AnchorStage.transform.position = ray.GetPoint(-ray.origin.y / ray.direction.y);
        }
    }
}
