/*
 * Shows the assigned object when this policeman collides with a Theaf-tagged object; Start also
 * sets the time scale back to normal.
 */
using UnityEngine;

public class PoliceMan : MonoBehaviour {
    public GameObject _enablesdisables;
    // Use this for initialization
    void Start () {
        Time.timeScale = 1;
    }


    void OnCollisionEnter(Collision hit)
    {
        if(hit.gameObject.CompareTag("Theaf"))
        {
            _enablesdisables.SetActive(true);
        }
    }
}
