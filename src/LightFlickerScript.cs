/*
 * Makes a light, and an optional ambient light, flicker by switching both on and off. Each on and
 * off phase lasts a random 0.1 to 1 second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LightFlickerScript : MonoBehaviour
{
    public Light light;
    public Light light_ambient;
    float timer;

	// Use this for initialization
	void Start ()
    {
        StartCoroutine(FlickeringLight());
	}

    IEnumerator FlickeringLight()
    {
        light.enabled = true;
        if (light_ambient)
            light_ambient.enabled = true;
        timer = UnityEngine.Random.Range(0.1f, 1f);
        yield return new WaitForSeconds(timer);
        light.enabled = false;
        if (light_ambient)
            light_ambient.enabled = false;
        timer = UnityEngine.Random.Range(0.1f, 1f);
        yield return new WaitForSeconds(timer);
        // Each pass starts the next one, so the loop runs until the object is disabled or
        // destroyed.
        StartCoroutine(FlickeringLight());
    }
}
