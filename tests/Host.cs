using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the example host as a player would; the engine's state is static, so tests run one by
/// one.
/// </summary>
static class Host
{
    public static string Start(string dir = null)
    {
        dir ??= Directory.CreateTempSubdirectory().FullName;
        Program.Start(dir);
        return dir;
    }

    /// <summary>
    /// Types the commands and returns what the game printed.
    /// </summary>
    public static string Run(params string[] commands)
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        Array.ForEach(commands, Program.Command);
        Console.SetOut(console);
        return output.ToString();
    }

    public static bool Active(string path) => Program.Find(path).activeSelf;

    public static T Get<T>(string path) => Program.Find(path).GetComponent<T>();
}
