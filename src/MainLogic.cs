/*
 * Holds the scene-wide references and the day and night camera colours and light intensities, all
 * set from outside. On Start it records the camera's position, rotation and orthographic size as
 * defaults. It then hands itself to LoadTheme.InitTheme, so those defaults are already in place
 * when InitTheme runs.
 */
using UnityEngine;

public class MainLogic : MonoBehaviour
{
    [SerializeField] public LoadTheme loadTheme;
    [SerializeField] public EduLibrary eduLibrary;
    [SerializeField] public GameObject animationContainer;
    [SerializeField] public Canvas mainUI;

    [SerializeField] public Camera mainCamera;
    [SerializeField] public Color dayBackgroundColor;
    [SerializeField] public Color nightBackgroundColor;
    [SerializeField] public Light mainLight;
    [SerializeField] public float dayLightIntensity;
    [SerializeField] public float nightLightIntensity;

    /// <summary>
    /// Without a camera these keep their zero values, and the rotation is then all zeros rather
    /// than identity.
    /// </summary>
    [HideInInspector] public Vector3 defaultCameraPosition;
    [HideInInspector] public Quaternion defaultCameraRotation;
    [HideInInspector] public float defaultCameraOrthographicSize;

    void Start()
    {
        //Default camera pose
        if (mainCamera != null)
        {
            defaultCameraPosition = mainCamera.transform.position;
            defaultCameraRotation = mainCamera.transform.rotation;
            defaultCameraOrthographicSize = mainCamera.orthographicSize;
        }

        if (loadTheme != null)
        {
            loadTheme.InitTheme(this);
        }
    }
}
