using System.Collections.Generic;
using System.IO;
using Xunit;

public class MenuTests
{
    [Fact]
    public void StartsToTheMenuAndLeavesThroughItsExit()
    {
        string printed = GameRunner.Run(GameRunner.HastaElMenu + "shot\n10 Up\n30\nshot\n10 Enter\n600\nshot\n");
        List<List<string>> shots = GameRunner.Shots(printed);
        Assert.True(GameRunner.Shows(shots[0], "Textures/otros/fondoMenu"));
        // Up from race wraps round to exit, whose option background moves out; Enter on it closes
        // the game, so the last shot is never taken.
        Assert.Equal(2, shots.Count);
    }

    [Fact]
    public void DifficultyAndModeWrapRound()
    {
        // Left from veryEasy wraps to veryHard, Right from there back to veryEasy; Down three
        // times from race wraps past exit to race, whose Enter opens the track choice. Enter there
        // opens the car choice, and Back leaves it with its padlocks.
        string printed = GameRunner.Run(GameRunner.HastaElMenu + "10 Left\n60\nshot\n10 Right\n60\nshot\n"
            + "10 Down\n20\n10 Down\n20\n10 Down\n20\n10 Enter\n60\nshot\n10 Enter\n120\nshot\n1 Back\n2\nshot\n");
        List<List<string>> shots = GameRunner.Shots(printed);
        Assert.Contains("sprite Textures/otros/fondoDificultad_4 125 398 1.00", shots[0]);
        Assert.False(GameRunner.Shows(shots[0], "Textures/otros/fondoDificultad_0"));
        Assert.Contains("sprite Textures/otros/fondoDificultad_0 125 398 1.00", shots[1]);
        Assert.False(GameRunner.Shows(shots[1], "Textures/otros/fondoDificultad_4"));
        Assert.True(GameRunner.Shows(shots[2], "Textures/otros/fondoSeleccionarCarrera"));
        Assert.True(GameRunner.Shows(shots[3], "Textures/fondosCoche/fondoCoche_off_2_1"));
        Assert.True(GameRunner.Shows(shots[4], "Textures/otros/fondoSeleccionarCarrera"));
        Assert.DoesNotContain(shots[4], l => l.StartsWith("sprite Textures/fondosCoche/"));
    }

    [Fact]
    public void HighscorePagesTurnRoundAndAddUpTheirTracks()
    {
        // A saved game with global points on three pages: veryEasy (track i has i + 1),
        // easy (10 (i + 1)) and Insane (2 each), the largest distance and jump (in units of 1/6)
        GameRunner.ClearSavedGames();
        try
        {
            using (BinaryWriter writer = GameRunner.NewSave())
            {
                for (int i = 0; i < 13; i++)
                    for (int j = 0; j < 6; j++)
                        writer.Write(j == 0 ? i + 1 : j == 1 ? 10 * (i + 1) : j == 5 ? 2 : 0);
                writer.Write(1234);
                writer.Write(12);
                for (int i = 0; i < 26; i++)
                    writer.Write(0);
            }

            // Hold X: the panel slides in. Tab turns a page on, the left stick back: easy, then
            // back past veryEasy to Insane, then on past Insane to veryEasy.
            string printed = GameRunner.Run(GameRunner.HastaElMenu + "60 X\nshot\n10 X Tab\n10 X\nshot\n"
                + "10 X Pad.LeftThumbstickLeft\n10 X\n10 X Pad.LeftThumbstickLeft\n10 X\nshot\n10 X Tab\n10 X\nshot\n");
            List<List<string>> shots = GameRunner.Shots(printed);
            string[] paginas = { "veryEasy", "easy", "Insane", "veryEasy" };
            string[] totales = { "91", "910", "26", "91" };
            for (int k = 0; k < 4; k++)
            {
                string texto = string.Join("\n", shots[k]);
                Assert.Contains("Difficulty: " + paginas[k] + "\\n", texto);
                Assert.Contains("\\nLocal Acumulated points...0\\nGlobal Acumulated points..." + totales[k] + "\\n", texto);
                Assert.Contains("\\nLargest distance...1234\\nLargest jump...2\\n", texto);
            }
            Assert.Contains("Insane Highway: Local...0 - Global...13\\n", string.Join("\n", shots[0]));
        }
        finally
        {
            GameRunner.ClearSavedGames();
        }
    }
}
