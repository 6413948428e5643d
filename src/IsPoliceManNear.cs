/*
 * Sets the Animator's Run flag to true while a Policeman-tagged collider is inside this trigger,
 * and back to false when it leaves.
 */
using UnityEngine;

public class IsPoliceManNear : MonoBehaviour {
	
    void OnTriggerEnter(Collider col)
    {
        if(col.gameObject.CompareTag("Policeman"))
        {
            Debug.Log("Police a gai hai bhagoo");
            GetComponent<Animator>().SetBool("Run", true);
        }
    }

    void OnTriggerExit(Collider col)
    {
        if (col.gameObject.CompareTag("Policeman"))
        {
            Debug.Log("Police a gai hai bhagoo");
            GetComponent<Animator>().SetBool("Run", false);
        }
    }
}
