/*
 * Applies the saved mute flag to the AudioListener, then keeps the first SoundManager alive across
 * scenes and destroys any later duplicate.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {

    public static SoundManager SoundInstance;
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


        if (SoundInstance)
        {
            DestroyImmediate(gameObject);
        }
        else
        {
            SoundInstance = this;
            DontDestroyOnLoad(gameObject);
        }
    }
}
