/*
 * Runs the example host in-process under xUnit and checks substrings of the state line that
 * Host.State builds. The constructor calls Host.Start, so each test begins with a freshly built
 * SampleScene that has already run one frame. Run feeds event lines through Host.Step in order.
 * Scene objects, the frame loop and the Vuforia managers all live in static state, so inside one
 * test each assertion depends on every event routed before it.
 */
using System;
using System.Linq;
using UnityEngine;
using Vuforia;
using Xunit;
using Object = UnityEngine.Object;

// One class, so the tests run one at a time on the engine's static state.
public class SampleSceneTests
{
    public SampleSceneTests() => Host.Start();

    // Routes the events as the host does and returns the last state line.
    private static string Run(params string[] events) => events.Aggregate(Host.State(), (state, line) => Host.Step(line));

    [Fact]
    public void MarkerShowsTheButtonAndResumesOnlyAPausedVideo()
    {
        // With no events, Run returns the state after the single frame that Start ran.
        Assert.Contains("video=stopped btn=off", Run());
        Assert.Contains("video=stopped btn=on", Run("marker DETECTED"));
        Assert.Contains("video=stopped btn=off", Run("marker NO_POSE"));
        Assert.Contains("video=stopped btn=on", Run("marker EXTENDED_TRACKED"));
        // Both events go into one Run, and only the line after the last event, the press, is
        // checked.
        Assert.Contains("video=playing btn=on", Run("marker TRACKED", "press"));
        Assert.Contains("video=paused btn=off", Run("marker NO_POSE"));
        Assert.Contains("video=playing btn=on", Run("marker TRACKED"));
        // Only the state after NO_POSE is checked; EXTENDED_TRACKED serves only to change the
        // status before the marker is lost.
        Assert.Contains("video=stopped btn=off", Run("marker EXTENDED_TRACKED", "marker NO_POSE"));
    }

    [Fact]
    public void CylinderSpinsThreeDegreesAFrameUntilTheFirstPress()
    {
        // Start's frame gives 3.0, and two more frames give 3 + 2 × 3 = 9.0; after the press, the
        // same two frames leave 9.0.
        Assert.Contains("spin=3.0", Run());
        Assert.Contains("spin=9.0", Run("frame 2"));
        Assert.Contains("spin=9.0", Run("press", "frame 2"));
    }

    [Fact]
    public void FirstPressDropsTheCylinderPlaysTheVideoAndTurnsTheButtonIntoStop()
    {
        // The button's size goes from the 100x100 set in SampleScene to 150x150, with "stop" as
        // its sprite and "stopPressed" as its pressed sprite.
        Assert.Contains("video=playing btn=off intro=off pantalla=on gravity=on spin=3.0 button=stop/stopPressed 150.0x150.0", Run("press"));
    }

    [Fact]
    public void SecondPressReloadsSampleScene()
    {
        // This is the controller built by the constructor's Host.Start; after the reload the
        // lookup must find a different instance.
        var first = Object.FindObjectOfType<StopButtonController>();
        // The second press reloads the scene, and "frame 1" then lets the rebuilt scripts run
        // Start and one Update, which is why spin reads 3.0 again.
        string state = Run("press", "press", "frame 1");
        Assert.NotSame(first, Object.FindObjectOfType<StopButtonController>());
        Assert.Contains("video=stopped btn=off intro=on pantalla=off gravity=off spin=3.0 button=start/- 100.0x100.0", state);
    }

    [Fact]
    public void VuMarkHidesTheArCameraAndShowsOpenUntilLost()
    {
        Assert.Contains("arcam=off open=on", Run("vumark 1"));
        Assert.Contains("arcam=off open=off", Run("lost 1"));
        VuMarkManager vuMarks = TrackerManager.Instance.GetStateManager().GetVuMarkManager();
        // Called directly rather than through Step, so the exception is not logged and swallowed;
        // "x" is not all digits, so Target builds a STRING id.
        Assert.Throws<FormatException>(() => vuMarks.Detect(Host.Target("x")));
    }

    [Fact]
    public void CameraFliesToLocationZeroBySixtyAndToTheOthersByTenFacingTheirFirstChild()
    {
        Assert.Contains("camera=0.0,0.0,-60.0", Run());
        // On the second frame the camera reaches location (0,0,0) and faces its child at (10,0,0):
        // atan2(10, 0) gives a yaw of 90.0.
        Assert.Contains("camera=0.0,0.0,0.0 facing=0.0,90.0,0.0", Run("frame 1"));
        // The camera moves 10 toward location (0,0,100); its child at (10,0,100) is then at d =
        // (10,0,90) from the camera, and atan2(10, 90) ≈ 6.34 prints as 6.3.
        Assert.Contains("camera=0.0,0.0,10.0 facing=0.0,6.3,0.0", Run("vumark 2", "frame 1"));
        Run("frame 10");
        // Ten more frames at 10 units each cover the remaining 90 and end exactly on the target.
        Assert.Equal(new Vector3(0f, 0f, 100f), Object.FindObjectOfType<Ubicacion>().mainCamara.transform.position);
    }

    [Fact]
    public void CamaraTogglesTheArCameraAndReopeningAfterADetectionFliesBackToLocationZero()
    {
        Assert.Contains("arcam=off", Run("camara"));
        Assert.Contains("arcam=on", Run("camara"));
        Assert.Contains("camera=0.0,0.0,-50.0", Run("vumark 2", "frame 1"));
        Assert.Contains("arcam=on open=on close=off back=off info=- menu=- camera=0.0,0.0,0.0", Run("camara", "frame 1"));
    }

    [Fact]
    public void OpenInfoAndCloseInfoSwapTheLocationImageAndTheButtons()
    {
        Assert.Contains("open=off close=on back=off info=1", Run("vumark 1", "open"));
        Assert.Contains("open=on close=off back=off info=-", Run("vumark 2", "open", "camara", "close"));
    }

    [Fact]
    public void MultiBtnAndBtnBackSwapTheLocationImageForTheMenu()
    {
        Assert.Contains("close=off back=on info=- menu=1", Run("vumark 1", "open", "menu 1"));
        Assert.Contains("close=on back=off info=1 menu=-", Run("back"));
    }
}
