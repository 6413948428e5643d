/*
 * Shows and toggles the sound button. On load, the sprite and the AudioListener pause follow the
 * saved flag, and each press flips both and saves the new pause value.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundOnOffUi : MonoBehaviour {

    public Sprite SoundOnSprite, SoundOffSprite;
    public GameObject SoundButton;
    // Use this for initialization
    private void Awake()
    {
        if (!GameManager.Instance.GetSound())
        {
            SoundButton.GetComponent<Image>().sprite = SoundOnSprite;
            AudioListener.pause = false;
        }
        else
        {
            SoundButton.GetComponent<Image>().sprite = SoundOffSprite;
            AudioListener.pause = true;
        }
    }
    public void SoundOnOffSprite()
    {
        if (AudioListener.pause)
        {
            SoundButton.GetComponent<Image>().sprite = SoundOnSprite;
            // The assignment yields the new value, so the saved flag always equals the pause
            // state, and false here means sound on.
            GameManager.Instance.SetSound(AudioListener.pause = false);
        }
        else
        {
            SoundButton.GetComponent<Image>().sprite = SoundOffSprite;
            GameManager.Instance.SetSound(AudioListener.pause = true);
        }
    }
}
