/*
 * Moves a main camera between location objects chosen by scanned VuMarks and shows the matching
 * info panels. Start registers detected and lost callbacks with Vuforia's VuMarkManager; a
 * detection parses the mark's id into ubicacion, hides the AR camera and shows the open button.
 * Update moves mainCamara every frame toward array[ubicacion] and points it at that object's first
 * child. The open, close, menu and back buttons swap the imagenes panel of the current location
 * against imgMenu panels, so array and imagenes must be sized for every id the marks carry.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Vuforia;
using UnityEngine.Assertions;
using Image = UnityEngine.UI.Image;

public class Ubicacion : MonoBehaviour
{

    public GameObject[] array;
    public Image[] imagenes;
    public Image[] imgMenu;
    public GameObject arCamara, mainCamara;
    public Sprite informacion;
    /// <summary>
    /// Largest step per frame toward any location other than 0; location 0 uses a step of 60
    /// instead.
    /// </summary>
    private float speed = 10.0f;
    /// <summary>
    /// ubicacion indexes array and imagenes for the current location; menu is the imgMenu index
    /// opened last by MultiBtn, which btnBack hides again.
    /// </summary>
    private int ubicacion, menu;


    private VuMarkManager m_VuMarkManager;
    public Image imageVuMark,info;
    public Button open, close, back;

    /// <summary>
    /// Set by a detection; camara reads it to send ubicacion back to 0 when the AR camera is
    /// reopened.
    /// </summary>
    private bool bandera;
    private Vector3 target;

    /// <summary>
    /// Must run before any mark can be handled; Start calls it first so detections and losses reach
    /// the two callbacks below.
    /// </summary>
    private void ini()
    {
            m_VuMarkManager = TrackerManager.Instance.GetStateManager().GetVuMarkManager();
            m_VuMarkManager.RegisterVuMarkDetectedCallback(OnVuMarkDetected);
            m_VuMarkManager.RegisterVuMarkLostCallback(OnVuMarkLost);
    }
    
    public void OnVuMarkDetected(VuMarkTarget target)
    {
        print("hdjhasgdjasgsfajsg");

        bandera = true;
        // Hides the old location's panel before the index moves, so it does not stay open
        // afterward.
        imagenes[ubicacion].gameObject.SetActive(false);
        // ubicacion indexes array and imagenes, so the id must parse as an integer within both arrays;
        // otherwise int.Parse throws or the index is out of range.
        ubicacion =  int.Parse(GetVuMarkId(target));
        arCamara.gameObject.SetActive(false);
        open.gameObject.SetActive(true);


    }
                
    public void OnVuMarkLost(VuMarkTarget target)
    {
            Debug.Log("Lost VuMark: " + GetVuMarkId(target));
            print("jsagfjkasdgsgfdsahgyjgifgjdasgfwa");
            open.gameObject.SetActive(false);
    }

    /// <summary>
    /// Turns the instance id into text by its data type: bytes as a hex string, strings as they
    /// are, numbers through ToString, and any other type as an empty string, which int.Parse in
    /// OnVuMarkDetected rejects.
    /// </summary>
    private string GetVuMarkId(VuMarkTarget vumark)
    {
            switch (vumark.InstanceId.DataType)
            {
                case InstanceIdType.BYTES:
                    return vumark.InstanceId.HexStringValue;
                case InstanceIdType.STRING:
                    return vumark.InstanceId.StringValue;
                case InstanceIdType.NUMERIC:
                    return vumark.InstanceId.NumericValue.ToString();
                default:
                    return string.Empty;
            }
    }

    /// <summary>
    /// Copies the mark's instance image into a new RGBA32 texture without mipmaps and wraps it as a
    /// sprite pivoted at its center; returns null when the mark has no instance image.
    /// </summary>
    private Sprite GetVuMarkImage(VuMarkTarget vumark)
    {
            Vuforia.Image vmImage = vumark.InstanceImage;
            if (vmImage == null)
            {
                Debug.Log("La instancia de la imagen del VuMark no existe");
                return null;
            }

            Texture2D texImage = new Texture2D(vmImage.Width, vmImage.Height, TextureFormat.RGBA32, false);
            texImage.wrapMode = TextureWrapMode.Clamp;
            vmImage.CopyToTexture(texImage);
            Rect sizeImage = new Rect(0, 0, texImage.width, texImage.height);

            return Sprite.Create(texImage, sizeImage, new Vector2(.5f, .5f));
    }

    private string GetNumericVuMarkDescription(VuMarkTarget vumark)
    {
           int vumarkNumericValue;
           int.TryParse(GetVuMarkId(vumark), out vumarkNumericValue);
           return string.Empty;
    }

    /// <summary>
    /// Names the id's data type, following the same cases as GetVuMarkId.
    /// </summary>
    private string GetVuMarkDataType(VuMarkTarget vumark)
    {
            switch (vumark.InstanceId.DataType)
            {
                case InstanceIdType.BYTES:
                    return "Bytes";
                case InstanceIdType.STRING:
                    return "String";
                case InstanceIdType.NUMERIC:
                    return "Numeric";
                default:
                    return string.Empty;
            }

    }

    void Start()
    {
        ini();
        // Starts at location 0, so the camera heads to array[0] before any mark is scanned.
        ubicacion = 0;
        close.gameObject.SetActive(false);
        info.gameObject.SetActive(false);
        bandera = false;
    }

    /// <summary>
    /// Toggles the AR camera; when it is reopened after a detection, ubicacion resets to location 0.
    /// </summary>
    public void camara(){
        if(arCamara.active == true){
            arCamara.gameObject.SetActive(false);
        }else{
            arCamara.gameObject.SetActive(true);
          
        if(bandera == true){
            imagenes[ubicacion].gameObject.SetActive(false);
            ubicacion = 0;
            bandera = false;
        }
        
        }
    }

    void ubiBrivitec()
    {
        // Location 0 moves in steps of up to 60 units, other locations in steps of speed; from 25
        // units away, location 0 arrives in one frame and any other in three (25, 15, 5, 0).
        if(ubicacion == 0){
            target = array[ubicacion].transform.position;
            mainCamara.transform.position = Vector3.MoveTowards(mainCamara.transform.position, target, 60f);
            // Needs array[ubicacion] to have at least one child, since the camera faces that child
            // rather than the location object.
            mainCamara.transform.LookAt(array[ubicacion].transform.GetChild(0));
        }else{
            target = array[ubicacion].transform.position;
            mainCamara.transform.position = Vector3.MoveTowards(mainCamara.transform.position, target, speed);
            mainCamara.transform.LookAt(array[ubicacion].transform.GetChild(0));
        }
    }
    
    /// <summary>
    /// Swaps the current location panel for menu panel id and keeps id so btnBack can close it;
    /// close hides while back shows, so back is the way out of the menu.
    /// </summary>
    public void MultiBtn(int id){
        menu = id;

        close.gameObject.SetActive(false);
        back.gameObject.SetActive(true);

        imagenes[ubicacion].gameObject.SetActive(false);
        imgMenu[id].gameObject.SetActive(true);
    }

    /// <summary>
    /// Reverses MultiBtn: hides the remembered menu panel and restores the location panel and the
    /// close button.
    /// </summary>
    public void btnBack(){
        close.gameObject.SetActive(true);

        imgMenu[menu].gameObject.SetActive(false);

        imagenes[ubicacion].gameObject.SetActive(true);
        back.gameObject.SetActive(false);
    }

    void Update()
    {
        // Runs every frame, so the camera keeps moving toward array[ubicacion] each frame until it
        // arrives.
        StartCoroutine("ubiBrivitec");
    }
    /// <summary>
    /// Shows the panel for the location of the last scanned mark, or location 0 before any scan.
    /// </summary>
    public void openInfo()
    {
        imagenes[ubicacion].gameObject.SetActive(true);
        open.gameObject.SetActive(false);
        close.gameObject.SetActive(true);
    }

    public void closeInfo()
    {
        // Also hides info, returning to the state after a detection, with only the open button
        // showing.
        imagenes[ubicacion].gameObject.SetActive(false);
        info.gameObject.SetActive(false);
        open.gameObject.SetActive(true);
        close.gameObject.SetActive(false);
    }
}
