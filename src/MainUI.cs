/*
 * Drives the main menu. It applies the saved mute setting, shows each level button as open or
 * locked from the save file, and switches between the menu, level-select and exit panels. It loads
 * a chosen level behind a loading panel while an interstitial ad is shown, and when FromNext is
 * set it jumps straight to level selection.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MainUI : MonoBehaviour {

    public GameObject LevelSelectionPanel, MainMenuPanel, ExitPanel, LoadingPanel;
    public Button[] LevelsButton;
    public Sprite[] LevelSprite;
    private AsyncOperation ao;
    public Text LoadingText;
    public int unlock;
    private void Awake()
    {
        if (!GameManager.Instance.GetSound())
        {
            AudioListener.pause = false;
        }
        else
        {
            AudioListener.pause = true;
        }
    }

    void Start () {
        AdsManager.Instance.isinterstitialclicked = false;
        // Resets the time scale because a level may have frozen it, on completion or pause, before
        // returning here.
        Time.timeScale = 1;
        for (int i = 0; i < LevelsButton.Length; i++)
        {
            // Button i maps to save slot i; LevelSprite needs an entry for each button, and its
            // last entry serves as the locked image.
            if (GameManager.Instance.GetLevel(i))
            {
                LevelsButton[i].GetComponent<Image>().sprite = LevelSprite[i];
                LevelsButton[i].GetComponent<Button>().enabled = true;
            }
            else
            {
                LevelsButton[i].GetComponent<Image>().sprite = LevelSprite[LevelSprite.Length - 1];
                LevelsButton[i].GetComponent<Button>().enabled = false;
            }
        }
        

        // PlayMode sets this flag when the player picks the next level; clearing it first keeps
        // later visits on the main menu.
        if(GameManager.FromNext)
        {
            GameManager.FromNext = false;
            OnPlayPressed();
        }

    }
	
	void Update ()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Checks the panels in this order, so Escape acts on the first active one found.
            if (MainMenuPanel.activeInHierarchy)
            {
                OnBackPressed("MainMenuPanel");
            }
            else if (LevelSelectionPanel.activeInHierarchy)
            {
                OnBackPressed("LevelSelectionPanel");
            }
            else if (ExitPanel.activeInHierarchy)
            {
                OnBackPressed("ExitPanel");
            }
        }
    }
    /// <summary>
    /// Three paths race to load the scene: async load once an ad is clicked, the ad after 2
    /// seconds, and forced activation of that load after 5 seconds.
    /// </summary>
    public void LevelToUpload(string _levelName)
    {
        LevelSelectionPanel.SetActive(false);
        LoadingPanel.SetActive(true);
        StartCoroutine("LoadPlay", _levelName);
       StartCoroutine("LoadInterstial");
        Invoke("LoadIfAdNotShow", 5);
    }
    IEnumerator LoadPlay(string levelname)
    {
        // StartCoroutine runs this up to the first yield, so ao is set before LoadIfAdNotShow can
        // fire.
        ao = Application.LoadLevelAsync(levelname);
        ao.allowSceneActivation = false;
        while (!ao.isDone)
        {
            // With activation held back, progress stops at 0.9, so dividing by 0.9 scales the text
            // to 100%; for example, 0.45 shows Loading 50%.
            float progress = Mathf.Clamp01(ao.progress / .9f);
            LoadingText.text = "Loading " + (progress*100f).ToString("0") + "%";
             // Activates the scene only once loading has reached 0.9 and the AdsManager click flag
             // is set; otherwise LoadIfAdNotShow activates it after 5 seconds.
             if(ao.progress >= .9f && AdsManager.Instance.isinterstitialclicked)
              {
                  ao.allowSceneActivation = true;
              } 
            yield return null;
        }
    }

    void LoadIfAdNotShow()
    {
        ao.allowSceneActivation = true;
    }
    IEnumerator LoadInterstial()
    {
        yield return new WaitForSeconds(2);
        AdsManager.Instance.ShowInterstitial();
    }
    public void OnPlayPressed()
    {
        MainMenuPanel.SetActive(false);
        LevelSelectionPanel.SetActive(true);
    }
    public void OnBackPressed(string backfrom)
    {
        switch (backfrom)
        {
            case "LevelSelectionPanel":
                {
                    LevelSelectionPanel.SetActive(false);
                    MainMenuPanel.SetActive(true);
                    break;
                }
            case "MainMenuPanel":
                {
                    MainMenuPanel.SetActive(false);
                    ExitPanel.SetActive(true);
                    break;
                }
            case "ExitPanel":
                {
                    ExitPanel.SetActive(false);
                    MainMenuPanel.SetActive(true);
                    break;
                }
        }
    }

    public void AdClickMain()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.gameone");
    }

    public void RateUs()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.gametwo");
    }
    public void QuitGame()
    {
        Application.Quit();
    }

    public void OnExit()
    {
        ExitPanel.SetActive(true);
        MainMenuPanel.SetActive(false);
    }

    public void UnlockAlll()
    {
        // A hidden tap counter: the fifth call unlocks every level, then the count drops to
        // -10000, so 10005 more taps are needed to fire again.
        unlock++;
        if(unlock == 5)
        {
            GameManager.Instance.UnLockAll();
            unlock = -10000;
        }
    }
}
