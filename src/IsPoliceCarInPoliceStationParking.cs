/*
 * Ends a level once the police car has stayed in the station parking trigger long enough. It then
 * shows the level-complete panel, shows an ad, freezes time, and unlocks the next level in the
 * save file by matching the current scene name.
 */
using UnityEngine;
using UnityEngine.UI;

public class IsPoliceCarInPoliceStationParking : MonoBehaviour {

    private int stay;
    public GameObject LevelCompletePanel;
    public GameObject PlayModePanel;

    void Start ()
    {

	}
	
    void OnTriggerStay(Collider col)
    {
        if(col.gameObject.CompareTag("PoliceCar"))
        {
            // Counts trigger-stay callbacks, not seconds, and the count is never reset when the
            // car leaves, so time spent inside adds up across visits.
            stay++;
            if(stay >= 150)
            {
                // Disabling the trigger stops further callbacks, so the completion steps run only
                // once.
                GetComponent<BoxCollider>().enabled = false;
                Debug.Log("dfkhg");
                PlayModePanel.SetActive(false);
                LevelCompletePanel.SetActive(true);
                
                AdsManager.Instance.ShowUnityAdd();


                Time.timeScale = 0;
                // Each scene unlocks the slot after its own; for example, SecondLevel sets index
                // 2, and a scene name not listed unlocks nothing.
                if (Application.loadedLevelName.Equals("FirstLevel"))
                {
                    GameManager.Instance.UnlockLevel(1, true);
                }
                else if (Application.loadedLevelName.Equals("SecondLevel"))
                {
                    GameManager.Instance.UnlockLevel(2, true);
                }
                else if (Application.loadedLevelName.Equals("ThirdLevel"))
                {
                    GameManager.Instance.UnlockLevel(3, true);

                }
                else if (Application.loadedLevelName.Equals("FourthLevel"))
                {
                    GameManager.Instance.UnlockLevel(4, true);

                }
                else if (Application.loadedLevelName.Equals("FifthLevel"))
                {
                    GameManager.Instance.UnlockLevel(5, true);

                }
                else if (Application.loadedLevelName.Equals("SixthLevel"))
                {
                    GameManager.Instance.UnlockLevel(6, true);

                }
                else if (Application.loadedLevelName.Equals("SeventhLevel"))
                {
                    GameManager.Instance.UnlockLevel(7, true);
                    
                }
                else if (Application.loadedLevelName.Equals("EightLevel"))
                {
                    GameManager.Instance.UnlockLevel(8, true);

                }
                else if (Application.loadedLevelName.Equals("NinthLevel"))
                {
                    GameManager.Instance.UnlockLevel(9, true);

                }
            }
        }
    }
}
