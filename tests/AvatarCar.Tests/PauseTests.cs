using System.Collections.Generic;
using Xunit;

public class PauseTests
{
    // From the menu: race, the first track, the first car, "gentlemen, start", the countdown; then
    // 5 s of accelerating.
    const string Corriendo = GameRunner.HastaElMenu + "10 Enter\n60\n10 Enter\n60\n10 Enter\n90\n10 Enter\n300\n300 A\nshot\n";

    // The HUD's distance and clock, read as the race tests read them
    static int Distancia(List<string> shot) { return int.Parse(RaceTests.Distancia(shot)); }
    static int Reloj(List<string> shot) { return int.Parse(RaceTests.Tiempo(shot)); }

    [Fact]
    public void PausedRaceResumesWithTheCarWhereItWas()
    {
        List<List<string>> shots = GameRunner.Shots(GameRunner.Run(Corriendo + "1 Back\n120\nshot\n1 Enter\n1\nshot\n"));
        int antes = Distancia(shots[0]);
        // The pause screen alone, over a physics that stands still for 2 s
        Assert.True(GameRunner.Shows(shots[1], "Textures/otros/fondoPause"));
        Assert.False(GameRunner.Shows(shots[1], "Textures/otros/fondoHudEnCarrera"));
        // Resumed, it has run two frames more (the obstacles are placed at random, so the car's
        // speed varies from run to run: 20 is a few frames of it; 2 s would be hundreds)
        Assert.True(GameRunner.Shows(shots[2], "Textures/otros/fondoHudEnCarrera"));
        Assert.InRange(Distancia(shots[2]), antes - 20, antes + 20);
    }

    [Fact]
    public void RestartFromThePauseGoesBackToTheCountdown()
    {
        List<List<string>> shots = GameRunner.Shots(GameRunner.Run(Corriendo + "1 Back\n60\n1 X\n90\nshot\n"));
        Assert.True(Reloj(shots[0]) < 200);
        Assert.Equal(0, Distancia(shots[1]));
        Assert.Equal(200, Reloj(shots[1]));
        Assert.True(GameRunner.Shows(shots[1], "Textures/onomatopeyas/onomatopeya_2"));
    }
}
