/*
 * Ties a video and a button to the tracking state of the target on the same GameObject. Start
 * hides the button and registers this component with the TrackableBehaviour, and Vuforia then
 * calls OnTrackableStateChanged, which resumes or pauses the video and shows or hides the button.
 */
using UnityEngine;
using Vuforia;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CameraFocus : MonoBehaviour, ITrackableEventHandler
{

    protected TrackableBehaviour mTrackableBehaviour;
    public UnityEngine.Video.VideoPlayer videoPlayer;

    public GameObject btn;

    // Use this for initialization
    void Start()
    {
        this.btn.SetActive(false);
        mTrackableBehaviour = GetComponent<TrackableBehaviour>();
        // Without a TrackableBehaviour on this GameObject the handler is never registered and the
        // button stays hidden.
        if (mTrackableBehaviour)
        {
            mTrackableBehaviour.RegisterTrackableEventHandler(this);
        }
    }
    #region PUBLIC_METHODS
    public void OnTrackableStateChanged( TrackableBehaviour.Status previousStatus,
                                        TrackableBehaviour.Status newStatus)
    {
        if (newStatus == TrackableBehaviour.Status.DETECTED ||
            newStatus == TrackableBehaviour.Status.TRACKED ||
            newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED)
        {
                if (videoPlayer.isPaused){ 
                  videoPlayer.Play();
                }

                this.btn.SetActive(true);
            }
        else if (previousStatus == TrackableBehaviour.Status.TRACKED &&
                 newStatus == TrackableBehaviour.Status.NO_POSE)
        {
            // Losing the pose straight from TRACKED pauses rather than stops, so playback keeps
            // its position for the next detection.
            if (videoPlayer.isPlaying){ 
                videoPlayer.Pause();
            }
            this.btn.SetActive(false);
        }
        else
        {
            videoPlayer.Stop();
            this.btn.SetActive(false);
        }
    }
    #endregion 
}
