using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SaveFileTests
{
    [Serializable]
    class Other
    {
        public bool[] Level = new bool[10];
    }

    static GameManager Fresh()
    {
        foreach (GameObject go in Engine.objects.ToArray())
        {
            UnityEngine.Object.DestroyImmediate(go);
        }
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        return GameManager.Instance;
    }

    [Fact]
    public void FirstAwakeMakesBothFilesAndChangesReadBack()
    {
        GameManager gm = Fresh();
        Assert.True(gm.GetLevel(0));
        for (int i = 1; i < 10; i++)
        {
            Assert.False(gm.GetLevel(i));
        }
        Assert.True(gm.GetSound());
        gm.UnlockLevel(4, true);
        gm.SetSound(false);
        Assert.True(gm.GetLevel(4));
        Assert.False(gm.GetSound());
    }

    [Fact]
    public void OtherTypeInSaveFileThrows()
    {
        GameManager gm = Fresh();
        using (FileStream file = File.Create(Application.persistentDataPath + "/UnlockLevelFile.dat"))
        {
            new BinaryFormatter().Serialize(file, new Other());
        }
        Assert.Throws<SerializationException>(() => gm.GetLevel(0));
    }

    [Fact]
    public void IndexOutsideTheTenLevelsThrows()
    {
        GameManager gm = Fresh();
        Assert.Throws<IndexOutOfRangeException>(() => gm.GetLevel(-1));
        Assert.Throws<IndexOutOfRangeException>(() => gm.UnlockLevel(10, true));
    }
}
