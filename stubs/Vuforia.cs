// Stand-in for the Vuforia AR SDK, which no registry serves: only what the scripts in src/ call. The host
// plays the AR camera, reporting marker statuses and VuMarks through SetStatus, Detect and Lose.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Vuforia
{
    public interface ITrackableEventHandler
    {
        void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus);
    }

    public class TrackableBehaviour : MonoBehaviour
    {
        public enum Status { NO_POSE, DETECTED, TRACKED, EXTENDED_TRACKED }

        private readonly List<ITrackableEventHandler> handlers = new();
        private Status status = Status.NO_POSE;

        public void RegisterTrackableEventHandler(ITrackableEventHandler handler) => handlers.Add(handler);

        /// <summary>The camera reports a status; on a change every handler hears the previous and the new one.</summary>
        public void SetStatus(Status newStatus)
        {
            Status previousStatus = status;
            if (newStatus == previousStatus) return;
            status = newStatus;
            foreach (ITrackableEventHandler handler in handlers)
                handler.OnTrackableStateChanged(previousStatus, newStatus);
        }
    }

    public class TrackerManager
    {
        public static TrackerManager Instance { get; } = new();
        private readonly StateManager stateManager = new();
        public StateManager GetStateManager() => stateManager;
    }

    public class StateManager
    {
        private readonly VuMarkManager vuMarkManager = new();
        public VuMarkManager GetVuMarkManager() => vuMarkManager;
    }

    public class VuMarkManager
    {
        private readonly List<Action<VuMarkTarget>> detected = new(), lost = new();

        public void RegisterVuMarkDetectedCallback(Action<VuMarkTarget> callback) => detected.Add(callback);
        public void RegisterVuMarkLostCallback(Action<VuMarkTarget> callback) => lost.Add(callback);

        public void Detect(VuMarkTarget target) => detected.ForEach(callback => callback(target));
        public void Lose(VuMarkTarget target) => lost.ForEach(callback => callback(target));
    }

    public enum InstanceIdType { BYTES, STRING, NUMERIC }

    public class InstanceId
    {
        public InstanceIdType DataType;
        public string HexStringValue, StringValue;
        public ulong NumericValue;
    }

    public class VuMarkTarget
    {
        public InstanceId InstanceId;
        public Image InstanceImage;
    }

    public class Image
    {
        public int Width, Height;
        public void CopyToTexture(Texture2D texture) { }
    }
}
