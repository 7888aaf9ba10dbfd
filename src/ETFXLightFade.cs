using UnityEngine;

/// <summary>
/// Dims the Light on this object linearly to zero over life seconds, then removes the Light
/// component.
/// </summary>
public class ETFXLightFade : MonoBehaviour
{
    private Light li;
    private float initIntensity;

    [Header("Seconds to dim the light")]
    public float life = 0.2f;
    public bool killAfterLife = true;

    void Start()
    {
        // Get the Light this script is attached to, if any
        if (gameObject.GetComponent<Light>())
        {
            li = gameObject.GetComponent<Light>();
            initIntensity = li.intensity;
        }
        else
        {
            print("No light object found on " + gameObject.name);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // If there's a light, dim it
        if (gameObject.GetComponent<Light>())
        {
            // Each frame takes away the fraction deltaTime/life of the starting intensity. With
            // life 0.2 at 60 fps, that is about 8% per frame.
            li.intensity -= initIntensity * (Time.deltaTime / life);

            // If dimmed, remove the light
            if (killAfterLife && li.intensity <= 0)
            {
                // Only the Light component is destroyed, not the GameObject. The check above then
                // fails, and dimming stops.
                Destroy(gameObject.GetComponent<Light>());
                return;
            }
        }
    }
}
