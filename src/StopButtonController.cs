/*
 * Drives one button that starts and then ends the scene. While the cylinder object is active,
 * Update turns this object about the spin axis each frame. The first click drops the cylinder
 * under gravity, stops the spin, swaps the intro panel for the screen, starts the video and
 * restyles the button as a stop button. The second click reloads SampleScene, which recreates
 * these objects and runs Start again.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class StopButtonController : MonoBehaviour
{
    public GameObject cilindro, IntroPanel, pantalla, button;
    public float SpinAxisX, SpinAxisY, SpinAxisZ;
    public float CylinderStartX, CylinderStartY, CylinderStartZ, RestRotationX, RestRotationY, RestRotationZ;
    public Rigidbody CylinderBody;
    public ParticleSystem ParticleEffect;
    /// <summary>
    /// False until the first click and selects which branch clicBtn takes.
    /// </summary>
    private bool bandera;
    public UnityEngine.Video.VideoPlayer videoPlayer;
    public Vector3 CylinderPosition;

    public Sprite stop;
    public Sprite stopPressed;
    public SpriteState sprState;

    private Coroutine coroutine;

    // Start is called before the first frame update
    void Start()
    {
        bandera = false;
        pantalla.SetActive (false);
        CylinderBody = cilindro.GetComponent<Rigidbody>();
        GetComponent<ParticleSystem>();
        // Gives a 3-degree turn about the world Y axis on each call to rotacion; clicBtn sets it
        // to 0 to end the spin.
        SpinAxisY = 3.0f;
        CylinderPosition = cilindro.transform.position;
        CylinderStartX = cilindro.transform.position.x;
        CylinderStartY = cilindro.transform.position.y;
        CylinderStartZ = cilindro.transform.position.z;     
    }

    // Update is called once per frame
    void Update()
    {
        if (cilindro.activeSelf)
        {
            coroutine = StartCoroutine ("rotacion");
        }
    }
    void rotacion()
    {
        // Rotates this component's own transform, not the cylinder, using world axes.
        transform.Rotate(new Vector3(SpinAxisX, SpinAxisY, SpinAxisZ), Space.World);
    }

    public void clicBtn()
    {
        if(bandera == false)
        {
            CylinderBody.useGravity = true;
            SpinAxisY = 0.0f;
            IntroPanel.SetActive(false);
            pantalla.SetActive(true);
            bandera = true;
            // Starts the video on the same click that shows the screen, which Start hid.
            StartCoroutine("video");

            //Metodos para el boton de close/stop
            sprState.pressedSprite = stopPressed;
            button.transform.GetComponent<Image>().sprite = stop;
            button.transform.GetComponent<Button>().spriteState = sprState;
            button.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(150f, 150f);
        }
        else
        {
            bandera = false;
            restartGame();
        }
    }
    public void video()
    {
        videoPlayer.Play();
    }

    public void restartGame()
    {
        // Reloading rebuilds the scene, so bandera and the button look return to their Start
        // values.
        SceneManager.LoadScene("SampleScene");
    }
}
