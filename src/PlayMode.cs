/*
 * Runs the in-level HUD: a countdown that ends on the game-over panel, pause and resume through
 * Escape or buttons, and scene changes for menu, restart and next level. Pause and the end screens
 * rely on Time.timeScale, which is set to 1 at start and before any scene load.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayMode : MonoBehaviour {

    public GameObject PlayModePanel, PausePanel, GameOverPanel;
    public Text TimeText;
    public int time;
    private WaitForSeconds _wait = new WaitForSeconds(1.0f);
	void Start () {
        Time.timeScale = 1;
        StartCoroutine("Timer");
    }
	
	void Update ()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (PlayModePanel.activeInHierarchy)
            {
                Pause();
            }
            else if (PausePanel.activeInHierarchy)
            {
                Resume();
            }
        }
    }
    public IEnumerator Timer()
    {
        while (time > 0)
        {
            // WaitForSeconds uses scaled time, so the countdown stops while paused; with time 60,
            // the text shows 59 after one second and game over comes after 60.
            yield return _wait;
            time--;
            TimeText.text = time.ToString();
        }
        OnGameOverPanel();
    }
    public void Pause()
    {
        Time.timeScale = 0;
        PlayModePanel.SetActive(false);
        PausePanel.SetActive(true);

        AdsManager.Instance.ShowUnityAdd();
    }
    public void Resume()
    {
        Time.timeScale = 1;
        PausePanel.SetActive(false);
        PlayModePanel.SetActive(true);
    }
    public void MainMenuAndRestartAndNextLevel(string _levelname)
    {
        Time.timeScale = 1;

        if (_levelname.Equals("MainMenu"))
        {
            Application.LoadLevel("Loading");
        }
        else if (Application.loadedLevelName.Equals(_levelname))
        {
            Application.LoadLevel(_levelname);
        }
        else
        {
            // Any other name counts as the next level: the menu scene opens with level selection
            // shown, and that level is not loaded directly.
            GameManager.FromNext = true;
            Application.LoadLevel("MainMenu");
        }
        

    }
    public void OnGameOverPanel()
    {
        PlayModePanel.SetActive(false);
        GameOverPanel.SetActive(true);

        AdsManager.Instance.ShowHeyzappadd();
    }
}
