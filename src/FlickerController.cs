/*
 * Flips a shared on/off state every flickerInterval seconds, and lights read it through
 * lightState.
 */
using UnityEngine;

public class FlickerController : MonoBehaviour
{
    [SerializeField] public float flickerInterval = 1.0f;

    private bool _lightState = true;
    private float timer;
    public bool lightState => _lightState;


    // Update is called once per frame
    void Update()
    {
        timer += Time.deltaTime;
        if (timer > flickerInterval)
        {
            _lightState = !_lightState;
            // Subtracting the interval rather than resetting to zero keeps the leftover time, so a
            // count of 1.3 with an interval of 1 carries 0.3 into the next cycle.
            timer -= flickerInterval;
        }
    }
}
