/*
 * Keeps level-unlock and sound settings in two binary files under the persistent data path, and
 * provides one GameManager that survives scene loads to read and write them. Awake keeps a single
 * instance and creates any missing file, with only level 0 unlocked and the sound flag false. Each
 * public method reopens a file and deserializes the whole object through SaveFileBinder, and the
 * setters write the changed object straight back, so nothing is cached between calls. Other
 * scripts treat the sound flag as a mute switch, where true pauses the AudioListener.
 */
using UnityEngine;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
[System.Serializable]
class LevelUnlock
{
    /// <summary>
    /// Ten slots, indexes 0 to 9; any other index throws IndexOutOfRangeException in UnlockLevel
    /// and GetLevel.
    /// </summary>
    public bool[] Level = new bool[10];
}

[System.Serializable]
class SoundSystem
{
    public bool soundtrigger = true;
}

/// <summary>
/// Allows only the two save types during deserialization, so a file naming any other type raises
/// SerializationException instead of loading.
/// </summary>
sealed class SaveFileBinder : SerializationBinder
{
    public override System.Type BindToType(string assemblyName, string typeName)
    {
        if (typeName == typeof(LevelUnlock).FullName)
            return typeof(LevelUnlock);
        if (typeName == typeof(SoundSystem).FullName)
            return typeof(SoundSystem);
        throw new SerializationException("Unexpected type in save file: " + typeName);
    }
}

public class GameManager : MonoBehaviour
{
    static GameManager instance;
    
    public static bool FromNext = false;

    /// <summary>
    /// When none exists, the first read creates a GameManager on a new GameObject; AddComponent
    /// runs Awake at once, which registers that object and marks it DontDestroyOnLoad.
    /// </summary>
    public static GameManager Instance
    {
        get
        {
            if (instance == null)
                instance = new GameObject("GameManager").AddComponent<GameManager>();
            return instance;
        }
    }

    void Awake()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        // A second GameManager arriving with a later scene is destroyed, so the first one keeps
        // serving every call.
        if (instance)
        {
            DestroyImmediate(gameObject);
        }
        else
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        // Each file is created only when absent, so saved progress is kept and a fresh install
        // starts with only level 0 unlocked.
        if (!File.Exists(Application.persistentDataPath + "/UnlockLevelFile.dat"))
        {
            FileStream file = File.Create(Application.persistentDataPath + "/UnlockLevelFile.dat");
            BinaryFormatter bF = new BinaryFormatter();
            LevelUnlock lU = new LevelUnlock();
            lU.Level[0] = true;
            bF.Serialize(file, lU);
            file.Close();
            Debug.Log("Level Unlock file created");
        }
        if (!File.Exists(Application.persistentDataPath + "/SoundSystem.dat"))
        {
            FileStream file = File.Create(Application.persistentDataPath + "/SoundSystem.dat");
            BinaryFormatter bF = new BinaryFormatter();
            SoundSystem ss = new SoundSystem();
            // False here means sound on, because readers pause audio only when the saved flag is
            // true.
            ss.soundtrigger = false;
            bF.Serialize(file, ss);
            file.Close();
            Debug.Log("SoundSystem file created");
        }
    }

    public void UnlockLevel(int _levelNo, bool _level)
    {
        BinaryFormatter bF = new BinaryFormatter();
        bF.Binder = new SaveFileBinder();
        // Reads the current state first, so the write below changes just one slot and keeps the
        // other unlocks.
        FileStream file = File.Open(Application.persistentDataPath + "/UnlockLevelFile.dat", FileMode.Open, FileAccess.Read);
        LevelUnlock lU = (LevelUnlock)bF.Deserialize(file);
        file.Close();

        file = File.Open(Application.persistentDataPath + "/UnlockLevelFile.dat", FileMode.Open, FileAccess.Write);
        lU.Level[_levelNo] = _level;
        bF.Serialize(file, lU);
        file.Close();
    }

    public void UnLockAll()
    {
        BinaryFormatter bF = new BinaryFormatter();
        bF.Binder = new SaveFileBinder();
        FileStream file = File.Open(Application.persistentDataPath + "/UnlockLevelFile.dat", FileMode.Open, FileAccess.Read);
        LevelUnlock lU = (LevelUnlock)bF.Deserialize(file);
        file.Close();

        file = File.Open(Application.persistentDataPath + "/UnlockLevelFile.dat", FileMode.Open, FileAccess.Write);
        lU.Level[1] = true;
        lU.Level[2] = true;
        lU.Level[3] = true;
        lU.Level[4] = true;
        lU.Level[5] = true;
        lU.Level[6] = true;
        lU.Level[7] = true;
        lU.Level[8] = true;
        lU.Level[9] = true;
        lU.Level[0] = true;
        bF.Serialize(file, lU);
        file.Close();
    }

    public bool GetLevel(int _whichLevel)
    {
        BinaryFormatter bF = new BinaryFormatter();
        bF.Binder = new SaveFileBinder();
        // Reads the file on every call, and MainUI calls this once per level button.
        FileStream file = File.OpenRead(Application.persistentDataPath + "/UnlockLevelFile.dat");
        LevelUnlock lU = (LevelUnlock)bF.Deserialize(file);
        file.Close();

        return lU.Level[_whichLevel];
    }

    public void SetSound(bool _triggersound)
    {
        BinaryFormatter bF = new BinaryFormatter();
        bF.Binder = new SaveFileBinder();
        FileStream file = File.Open(Application.persistentDataPath + "/SoundSystem.dat", FileMode.Open, FileAccess.Read);
        SoundSystem ss = (SoundSystem)bF.Deserialize(file);
        file.Close();

        file = File.Open(Application.persistentDataPath + "/SoundSystem.dat", FileMode.Open, FileAccess.Write);
        ss.soundtrigger = _triggersound;
        bF.Serialize(file, ss);
        file.Close();
    }

    public bool GetSound()
    {
        BinaryFormatter bF = new BinaryFormatter();
        bF.Binder = new SaveFileBinder();
        FileStream file = File.Open(Application.persistentDataPath + "/SoundSystem.dat", FileMode.Open, FileAccess.Read);
        SoundSystem ss = (SoundSystem)bF.Deserialize(file);
        file.Close();

        return ss.soundtrigger;
    }
}
