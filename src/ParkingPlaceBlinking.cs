/*
 * Blinks a parking marker, keeping the renderer on for onTime seconds and off for offTime seconds
 * while the light flips with it.
 */
using UnityEngine;

public class ParkingPlaceBlinking : MonoBehaviour {

    public float onTime, offTime;
    private float timer;
	void Update ()
    {
        timer += Time.deltaTime;
        if (GetComponent<Renderer>().enabled && timer >= onTime)
        {
            SwitchBeam();
        }
        if (!GetComponent<Renderer>().enabled && timer >= offTime)
        {
            SwitchBeam();
        }
    }
    void SwitchBeam()
    {
        timer = 0;
        // Toggles the light instead of matching it to the renderer, so both must start in the same
        // state to blink together.
        GetComponent<Renderer>().enabled = !GetComponent<Renderer>().enabled;
        GetComponent<Light>().enabled = !GetComponent<Light>().enabled;
    }
}
