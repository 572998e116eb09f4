using System.Collections.Generic;
using System.IO;
using System.Text;
using Microsoft.Xna.Framework.GamerServices;
using Xunit;

public class SaveTests
{
    [Fact]
    public void PaidSessionKeepsItsScoresRecordsAndUnlocksForTheNext()
    {
        GameRunner.ClearSavedGames();
        Guide.SimulateTrialMode = false;
        try
        {
            // Session one: FreeStyle on the first track, hopping over the obstacles with a quick
            // stunt (D5) in every hop (points), to the finish at X 3000 (the largest distance),
            // which unlocks the next track; a crash starts again from X 0, so there are hops
            // enough for several tries. The end of input closes the game and writes the save.
            StringBuilder carrera = new StringBuilder(GameRunner.HastaElMenu + "10 Enter\n60\n10 Enter\n60\n10 Enter\n90\n10 Enter\n300\n");
            for (int i = 0; i < 200; i++)
                carrera.Append("40 Pad.RightTrigger\n5 Pad.RightTrigger E\n40 Pad.RightTrigger D5\n");
            GameRunner.Run(carrera.ToString() + "300\n");
            Assert.Equal(4 * (13 * 6 + 2 + 13 + 13), new FileInfo(GameRunner.Save).Length);

            // Session two: after press start the highscores panel (X held in the menu) and the
            // track choice show them again.
            string printed = GameRunner.Run(GameRunner.HastaElMenu + "60 X\nshot\n30\n10 Enter\n60\nshot\n");
            List<List<string>> shots = GameRunner.Shots(printed);
            string panel = string.Join("\n", shots[0]);
            // Local points are not kept, the global ones are.
            Assert.Matches(@"Sunset Beach A: Local\.\.\.0 - Global\.\.\.[1-9]", panel);
            Assert.Matches(@"Largest distance\.\.\.[3-9]\d\d\d\\n", panel);
            // The second track (Ice Road A) is unlocked: shown in full, not at 0.4 behind a padlock.
            Assert.Contains(shots[1], l => l.StartsWith("sprite Textures/fondosEscenario/fondoEscenario_4 ") && l.EndsWith(" 1.00"));
        }
        finally
        {
            Guide.SimulateTrialMode = true;
            GameRunner.ClearSavedGames();
        }
    }

    [Fact]
    public void TrialWritesAnEmptySave()
    {
        GameRunner.ClearSavedGames();
        try
        {
            GameRunner.Run(GameRunner.HastaElMenu);
            Assert.True(File.Exists(GameRunner.Save));
            Assert.Equal(0, new FileInfo(GameRunner.Save).Length);
        }
        finally
        {
            GameRunner.ClearSavedGames();
        }
    }
}
