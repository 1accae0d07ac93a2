// The example host: plays the engine's part for the scripts in src/. It builds SampleScene, runs its frames
// and routes one event a line from standard input to the scripts, then prints the scene's state.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;
using Vuforia;
using Image = UnityEngine.UI.Image;
using Object = UnityEngine.Object;

public static class Host
{
    /// <summary>
    /// Builds and starts the scene once, then handles one input line at a time until ReadLine
    /// returns null at end of input, printing the state line that Step returns for each.
    /// </summary>
    public static void Main()
    {
        Start();
        for (string line; (line = Console.ReadLine()) != null;)
            Console.WriteLine(Step(line));
    }

    /// <summary>
    /// LoadScene looks the builder up by name, so registering SampleScene must come first; the
    /// indexer overwrites, so calling Start again, as each test does, just re-registers it. The
    /// closing Frame runs Start and one Update on every script before any event arrives.
    /// </summary>
    public static void Start()
    {
        SceneManager.buildSettings["SampleScene"] = SampleScene;
        SceneManager.LoadScene("SampleScene");
        Engine.Frame();
    }

    /// <summary>
    /// The first word names the event and the rest is its argument. Whatever the event throws,
    /// including a bad argument, is logged and swallowed, so every line still yields a state line.
    /// </summary>
    public static string Step(string line)
    {
        // The count of 2 keeps everything after the first space as one argument, e.g. "vumark a b"
        // gives arg "a b". An empty line gives the event "", which the default case rejects.
        string[] words = line.Split(' ', 2);
        string arg = words.Length > 1 ? words[1] : "";
        // The lookup is done on every step because a scene reload rebuilds every object, so a
        // reference kept from an earlier step would point at the discarded scene.
        var ubicacion = Object.FindObjectOfType<Ubicacion>();
        VuMarkManager vuMarks = TrackerManager.Instance.GetStateManager().GetVuMarkManager();
        try
        {
            switch (words[0])
            {
                // "frame 3" runs three frames, while zero or a negative count runs none; a
                // non-numeric count throws FormatException, which is logged.
                case "frame": for (int n = int.Parse(arg); n > 0; n--) Engine.Frame(); break;
                // The argument must be a Status member name such as TRACKED.
                case "marker": Object.FindObjectOfType<TrackableBehaviour>().SetStatus(Enum.Parse<TrackableBehaviour.Status>(arg)); break;
                case "vumark": vuMarks.Detect(Target(arg)); break;
                case "lost": vuMarks.Lose(Target(arg)); break;
                case "press": Object.FindObjectOfType<StopButtonController>().clicBtn(); break;
                case "camara": ubicacion.camara(); break;
                case "open": ubicacion.openInfo(); break;
                case "close": ubicacion.closeInfo(); break;
                // The number after "menu" is passed through as the button index.
                case "menu": ubicacion.MultiBtn(int.Parse(arg)); break;
                case "back": ubicacion.btnBack(); break;
                default: throw new ArgumentException("unknown event " + words[0]);
            }
        }
        catch (Exception e)
        {
            // Logs the exception type and message and goes on to print the state.
            Debug.LogException(e);
        }
        return State();
    }

    // An id of digits is NUMERIC, any other STRING.
    public static VuMarkTarget Target(string id) => new VuMarkTarget
    {
        InstanceId = id.All(char.IsAsciiDigit)
            ? new InstanceId { DataType = InstanceIdType.NUMERIC, NumericValue = ulong.Parse(id) }
            : new InstanceId { DataType = InstanceIdType.STRING, StringValue = id }
    };

    /// <summary>
    /// Every new GameObject adds itself to the engine's scene list, so creation order is the order
    /// FindObjectOfType searches. The button and the video player are shared by CameraFocus and
    /// StopButtonController.
    /// </summary>
    private static void SampleScene()
    {
        var video = new GameObject().AddComponent<VideoPlayer>();
        var button = new GameObject();
        // The button starts as sprite "start" at 100x100 with no pressed sprite, which State
        // prints as button=start/- 100.0x100.0.
        button.AddComponent<Image>().sprite = new Sprite { name = "start" };
        button.AddComponent<Button>();
        button.AddComponent<RectTransform>().sizeDelta = new Vector2(100f, 100f);

        var marker = new GameObject();
        marker.AddComponent<TrackableBehaviour>();
        var focus = marker.AddComponent<CameraFocus>();
        focus.videoPlayer = video;
        focus.btn = button;

        var cylinder = new GameObject();
        cylinder.AddComponent<Rigidbody>().useGravity = false;
        cylinder.AddComponent<ParticleSystem>();
        var controller = cylinder.AddComponent<StopButtonController>();
        controller.cilindro = cylinder;
        controller.IntroPanel = new GameObject();
        controller.pantalla = new GameObject();
        controller.button = button;
        controller.videoPlayer = video;
        controller.stop = new Sprite { name = "stop" };
        controller.stopPressed = new Sprite { name = "stopPressed" };

        var ubicacion = new GameObject().AddComponent<Ubicacion>();
        // Three locations, each with one child 10 units along +x; e.g. the location at (0,0,100)
        // has its child at (10,0,100).
        ubicacion.array = new[] { new Vector3(0f, 0f, 0f), new Vector3(100f, 0f, 0f), new Vector3(0f, 0f, 100f) }.Select(position =>
        {
            var location = new GameObject();
            location.transform.position = position;
            var child = new GameObject();
            child.transform.position = position + new Vector3(10f, 0f, 0f);
            child.transform.SetParent(location.transform);
            return location;
        }).ToArray();
        // All three location images and both menu images start hidden, so State prints info=-
        // menu=-.
        ubicacion.imagenes = Enumerable.Range(0, 3).Select(i => Ui<Image>(false)).ToArray();
        ubicacion.imgMenu = Enumerable.Range(0, 2).Select(i => Ui<Image>(false)).ToArray();
        ubicacion.arCamara = new GameObject();
        ubicacion.mainCamara = new GameObject();
        // The main camera starts at z = -120.
        ubicacion.mainCamara.transform.position = new Vector3(0f, 0f, -120f);
        ubicacion.open = Ui<Button>(false);
        // Close, info and imageVuMark start shown, while open and back start hidden.
        ubicacion.close = Ui<Button>(true);
        ubicacion.back = Ui<Button>(false);
        ubicacion.info = Ui<Image>(true);
        ubicacion.imageVuMark = Ui<Image>(true);
    }

    /// <summary>
    /// Creates a new object, sets its active flag before adding the component, and returns that
    /// component.
    /// </summary>
    private static T Ui<T>(bool shown) where T : Component, new()
    {
        var ui = new GameObject();
        ui.SetActive(shown);
        return ui.AddComponent<T>();
    }

    /// <summary>
    /// Builds one line of key=value fields; a playing video is reported as playing before the
    /// paused state is checked.
    /// </summary>
    public static string State()
    {
        var controller = Object.FindObjectOfType<StopButtonController>();
        var ubicacion = Object.FindObjectOfType<Ubicacion>();
        VideoPlayer video = controller.videoPlayer;
        GameObject button = controller.button;
        // SpriteState is a struct whose pressedSprite stays null until it is set, and null prints
        // as "-".
        Sprite pressed = button.GetComponent<Button>().spriteState.pressedSprite;
        Vector2 size = button.GetComponent<RectTransform>().sizeDelta;
        Transform camera = ubicacion.mainCamara.transform;
        return $"video={(video.isPlaying ? "playing" : video.isPaused ? "paused" : "stopped")} btn={On(button)}"
            + $" intro={On(controller.IntroPanel)} pantalla={On(controller.pantalla)}"
            + $" gravity={(controller.cilindro.GetComponent<Rigidbody>().useGravity ? "on" : "off")}"
            + $" spin={F(controller.cilindro.transform.eulerAngles.y)}"
            + $" button={button.GetComponent<Image>().sprite.name}/{(pressed ? pressed.name : "-")} {F(size.x)}x{F(size.y)}"
            + $" arcam={On(ubicacion.arCamara)} open={On(ubicacion.open.gameObject)} close={On(ubicacion.close.gameObject)}"
            + $" back={On(ubicacion.back.gameObject)} info={Shown(ubicacion.imagenes)} menu={Shown(ubicacion.imgMenu)}"
            + $" camera={F(camera.position)} facing={F(camera.eulerAngles)}";
    }

    private static string On(GameObject o) => o.activeSelf ? "on" : "off";

    private static string Shown(Image[] images)
    {
        // Gives the index of the first image whose object is active; e.g. only imagenes[1] shown
        // gives "1", and none shown gives "-".
        int index = Array.FindIndex(images, image => image.gameObject.activeSelf);
        return index < 0 ? "-" : index.ToString();
    }

    /// <summary>
    /// Uses one decimal in invariant culture, so the line does not depend on the locale, e.g. 90f
    /// becomes "90.0".
    /// </summary>
    private static string F(float value) => value.ToString("0.0", CultureInfo.InvariantCulture);
    private static string F(Vector3 v) => $"{F(v.x)},{F(v.y)},{F(v.z)}";
}
