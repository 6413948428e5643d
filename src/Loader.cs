/*
 * Spawns the assigned GameManager prefab at start if the Instance check returns null.
 */
using UnityEngine;

public class Loader : MonoBehaviour {
    public GameObject _GameManger;
	void Start ()
    {
	    if(GameManager.Instance == null)
        {
            Instantiate(_GameManger);
        }
	}
}
