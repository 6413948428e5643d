/*
 * Turns this object every frame so it faces the assigned target, acting as a pointer.
 */
using UnityEngine;

public class Locator : MonoBehaviour {

    public GameObject _ObjectToLocate;  
	void Update ()
    {
        transform.LookAt(_ObjectToLocate.transform);
	}
}
