using System.Collections.Generic;
using Microsoft.Xna.Framework.GamerServices;
using Xunit;

public class TrialTests
{
    [Fact]
    public void TrialShowsThePurchaseSignAndRefusesSurvivor()
    {
        // B asks the marketplace, which sells nothing: the menu and its purchase sign stay. Down to
        // survivor and Enter gives the locked-in-demo screen and the menu stays; Up to race and
        // Enter still opens the track choice.
        string printed = GameRunner.Run(GameRunner.HastaElMenu + "shot\n10 Pad.B\n30\nshot\n10 Down\n30\n10 Enter\n10\nshot\n10 Up\n30\n10 Enter\n60\nshot\n");
        List<List<string>> shots = GameRunner.Shots(printed);
        Assert.True(GameRunner.Shows(shots[0], "Textures/otros/fondoPurchase"));
        Assert.True(GameRunner.Shows(shots[1], "Textures/otros/fondoMenu"));
        Assert.True(GameRunner.Shows(shots[1], "Textures/otros/fondoPurchase"));
        Assert.True(GameRunner.Shows(shots[2], "Textures/otros/fondoLockedInDemo"));
        Assert.True(GameRunner.Shows(shots[2], "Textures/otros/fondoMenu"));
        Assert.False(GameRunner.Shows(shots[2], "Textures/otros/fondoSeleccionarCoche"));
        Assert.True(GameRunner.Shows(shots[3], "Textures/otros/fondoSeleccionarCarrera"));
    }

    [Fact]
    public void PaidSurvivorRunsFromTheCarChoiceToItsSummary()
    {
        Guide.SimulateTrialMode = false;
        try
        {
            // Survivor, a car, the gentlemen screen, the countdown, a short drive, a jump (E) with
            // stunt 1 (D1) in the air, then D6 ends the run at once; X on the summary tries again,
            // with the same stunt.
            string carrera = "60 Pad.RightTrigger\n2 E\n40 D1\n60\n10 D6\n";
            string printed = GameRunner.Run(GameRunner.HastaElMenu + "shot\n10 Down\n30\n10 Enter\n60\nshot\n10 Enter\n90\nshot\n10 Enter\n300\nshot\n"
                + carrera + "300\nshot\n60 Pad.X\n300\n" + carrera + "600\nshot\n");
            List<List<string>> shots = GameRunner.Shots(printed);
            Assert.False(GameRunner.Shows(shots[0], "Textures/otros/fondoPurchase"));
            Assert.True(GameRunner.Shows(shots[1], "Textures/otros/fondoSeleccionarCoche"));
            Assert.True(GameRunner.Shows(shots[2], "Textures/otros/fondoGentlemStart"));
            // At "go" the HUD shows veryEasy's 3 lives and 120 s on the survivor clock.
            Assert.True(GameRunner.Shows(shots[3], "Textures/onomatopeyas/onomatopeya_go"));
            Assert.Contains("sprite Textures/Digitos/3 236 172 1.00", shots[3]);
            Assert.Contains("sprite Textures/Digitos/1 553 126 1.00", shots[3]);
            Assert.Contains("sprite Textures/Digitos/2 578 126 1.00", shots[3]);
            Assert.Contains("sprite Textures/Digitos/0 604 126 1.00", shots[3]);
            Assert.True(GameRunner.Shows(shots[4], "Textures/otros/fondoResumen"));
            // The distance is the car's X, out from the start at 0; the points are the stunt's 25.
            string resumen = shots[4].Find(l => l.StartsWith("text ")).Split(' ', 5)[4];
            Assert.StartsWith("Covered distance... ", resumen);
            Assert.InRange(float.Parse(resumen.Substring(20, resumen.IndexOf("\\n") - 20)), 20, 1000);
            Assert.Contains("\\nActual survivor points... 25\\n", resumen);
            // The second run's points are its own; the local ones add up both
            Assert.Contains("\\nActual survivor points... 25\\nLocal circuit points... 50\\n", string.Join("\n", shots[5]));
        }
        finally
        {
            Guide.SimulateTrialMode = true;
        }
    }
}
