/*
 * Switches a light between an on object and an off object, and while the light is active and
 * flickering it copies the FlickerController's state every frame, inverted if asked.
 */
using UnityEngine;

public class LightCont : MonoBehaviour
{
    [SerializeField] public GameObject lightObject;
    [SerializeField] public GameObject lightOffObject;
    [SerializeField] public bool lightActive;
    [SerializeField] public bool isFlickering;
    [SerializeField] public bool flickerNegativePhase;
    private FlickerController flickerController;

    void Start()
    {
        Init();
    }

    void Init()
    {
        // Takes the first FlickerController found, so all flickering lights share one timer and
        // stay in sync.
        flickerController = FindFirstObjectByType<FlickerController>();
        if (lightObject != null && lightOffObject != null)
        {
            lightObject.SetActive(lightActive);
            lightOffObject.SetActive(!lightActive);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (lightActive && isFlickering)
        {
            FlickerLight();
        }
    }

    void FlickerLight()
    {
        if (flickerController != null && lightObject != null && lightOffObject != null)
        {
            var isOn = flickerController.lightState;
            // Inverting lets two lights alternate, so one is on while the other is off.
            if (flickerNegativePhase)
            {
                isOn = !isOn;
            }
            lightObject.SetActive(isOn);
            lightOffObject.SetActive(!isOn);
        }
    }
}
