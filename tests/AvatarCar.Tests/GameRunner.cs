using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Xunit;

// Every test that runs the game shares the console, so none run at the same time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Runs the game as a user does: the game that Program.Main makes, run with the input script on
// standard input, giving back what it printed (the `shot` listings among it). The chance generator
// is seeded (the obstacles are placed at random).
public static class GameRunner
{
    public const string HastaElMenu = "300\n10 Enter\n120\n";
    public const string Save = "SavedGames/AvatarInsaneRace/InsaneData.sav";

    public static string Run(string script, int semilla = 1)
    {
        TextReader input = Console.In;
        TextWriter output = Console.Out;
        StringWriter printed = new StringWriter();
        try
        {
            Console.SetIn(new StringReader(script));
            Console.SetOut(printed);
            using (AvatarCar.AvatarCar game = new AvatarCar.AvatarCar())
            {
                cBase dBase = (cBase)typeof(AvatarCar.AvatarCar).GetField("dBase", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game);
                dBase.random = new Random(semilla);
                game.Run();
            }
        }
        finally
        {
            Console.SetIn(input);
            Console.SetOut(output);
        }
        return printed.ToString();
    }

    // The shots in the order they were taken, each as its lines between `frame` and `end`.
    public static List<List<string>> Shots(string printed)
    {
        List<List<string>> shots = new List<List<string>>();
        List<string> actual = null;
        foreach (string line in printed.Split('\n'))
        {
            string l = line.TrimEnd('\r');
            if (l.StartsWith("frame ")) { actual = new List<string>(); shots.Add(actual); }
            else if (l == "end") actual = null;
            else if (actual != null) actual.Add(l);
        }
        return shots;
    }

    public static bool Shows(List<string> shot, string texture)
    {
        return shot.Exists(l => l.StartsWith("sprite " + texture + " "));
    }

    // A saved game written by the test, loaded by the game after press start.
    public static BinaryWriter NewSave()
    {
        Directory.CreateDirectory(Path.GetDirectoryName(Save));
        return new BinaryWriter(File.Create(Save));
    }

    public static void ClearSavedGames()
    {
        if (Directory.Exists("SavedGames")) Directory.Delete("SavedGames", true);
    }
}
