using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

public class RaceTests
{
    // From the menu to the race's GO: race, track 1, car 1, "gentlemen, start", the countdown.
    const string HastaLaSalida = GameRunner.HastaElMenu + "10 Enter\n120\n10 Enter\n120\n10 Enter\n120\n10 Enter\n300\n";

    // The digits a HUD counter draws inside the box, in draw order.
    static string Cifras(List<string> shot, int xMin, int xMax, int yMin, int yMax)
    {
        string cifras = "";
        foreach (string l in shot)
        {
            string[] p = l.Split(' ');
            if (!p[1].StartsWith("Textures/Digitos/"))
                continue;
            int x = int.Parse(p[2]), y = int.Parse(p[3]);
            if (x >= xMin && x <= xMax && y >= yMin && y <= yMax)
                cifras += p[1].Substring("Textures/Digitos/".Length);
        }
        return cifras;
    }
    static string Vidas(List<string> shot) { return Cifras(shot, 200, 300, 160, 185); }
    internal static string Distancia(List<string> shot) { return Cifras(shot, 1000, 1300, 160, 185); }
    internal static string Tiempo(List<string> shot) { return Cifras(shot, 500, 700, 110, 140); }
    static string Puntos(List<string> shot) { return Cifras(shot, 150, 400, 110, 140); }

    static string Texto(List<string> shot)
    {
        string t = shot.Find(l => l.StartsWith("text "));
        return t == null ? "" : t.Split(' ', 5)[4];
    }

    static int Numero(string texto, string etiqueta)
    {
        int i = texto.IndexOf(etiqueta) + etiqueta.Length;
        int j = i;
        while (j < texto.Length && char.IsDigit(texto[j]))
            j++;
        return int.Parse(texto.Substring(i, j - i));
    }

    [Fact]
    public void RaceFromTheMenuToTheSummaryUnlocksTheNextTrackAndACar()
    {
        GameRunner.ClearSavedGames();
        // Across the track at Z 40 (Up) past the obstacles, back to the middle (Down, 2 s at 20 a
        // second, and the time an oil slick at X 1800 stops the steering) for the letters and stars
        // between X 2000 and 2900, then on over the finish at 3000.
        string script = GameRunner.HastaElMenu + "10 Enter\n120\nshot\n10 Enter\n120\nshot\n10 Enter\n120\nshot\n"
            + "10 Enter\n200\nshot\n100\nshot\n2600 Up\nshot\n200 Down\n2300\nshot\n"
            + "10 Enter\n120\n10 Enter\n120\nshot\n10 Enter\n120\nshot\n";
        List<List<string>> shots = GameRunner.Shots(GameRunner.Run(script));

        // Track choice: the first track only, the others greyed with a padlock
        Assert.Contains("sprite Textures/fondosEscenario/fondoEscenario_1 206 159 1.00", shots[0]);
        Assert.Contains("sprite Textures/fondosEscenario/fondoEscenario_4 412 178 0.40", shots[0]);
        Assert.Contains("sprite Textures/otros/candado 425 187 1.00", shots[0]);
        Assert.True(GameRunner.Shows(shots[1], "Textures/otros/fondoSeleccionarCoche"));
        Assert.True(GameRunner.Shows(shots[2], "Textures/otros/fondoGentlemStart"));
        // The countdown, then GO, with the HUD, no letter yet
        Assert.True(GameRunner.Shows(shots[3], "Textures/otros/fondoHudEnCarrera"));
        Assert.Contains("sprite Textures/otros/letra_i 675 121 0.20", shots[3]);
        Assert.True(GameRunner.Shows(shots[4], "Textures/onomatopeyas/onomatopeya_go"));
        Assert.True(GameRunner.Shows(shots[4], "Textures/otros/barraTurbo"));
        // Driving along +X through the obstacles, not yet at the finish
        int distancia = int.Parse(Distancia(shots[5]));
        Assert.InRange(distancia, 1500, 2000);
        Assert.Equal("9", Vidas(shots[5]));

        // The summary: every letter, some stars at 25 points each
        string resumen = Texto(shots[6]);
        Assert.Contains("INSANE letters taken... 6", resumen);
        int estrellas = Numero(resumen, "Stars taken... ");
        Assert.InRange(estrellas, 1, 9);
        Assert.Equal(25 * estrellas, Numero(resumen, "Actual race points... "));
        Assert.Equal(25 * estrellas, Numero(resumen, "Local circuit points... "));
        Assert.Equal(25 * estrellas, Numero(resumen, "Global circuit points... "));

        // Enter: the menu; Enter: the track choice, now with the second track and the insane badge
        Assert.Contains("sprite Textures/fondosEscenario/fondoEscenario_4 412 178 1.00", shots[7]);
        Assert.DoesNotContain("sprite Textures/otros/candado 425 187 1.00", shots[7]);
        Assert.True(GameRunner.Shows(shots[7], "Textures/otros/fondoEscenarioInsane"));
        // and the car choice with a second car
        Assert.Contains("sprite Textures/fondosCoche/fondoCoche_2_1 375 187 1.00", shots[8]);
        Assert.False(GameRunner.Shows(shots[8], "Textures/fondosCoche/fondoCoche_off_2_1"));
    }

    [Fact]
    public void ClockAndLivesFollowTheDifficulty()
    {
        // A race on each difficulty from veryEasy up (Right in the menu), left through the pause
        // (Back on it) to the menu
        string carrera = "10 Enter\n120\n10 Enter\n120\n10 Enter\n120\n10 Enter\n200\nshot\n100\n5 Pad.Start\n60\n10 Back\n120\nshot\n10 Right\n60\n";
        List<List<string>> shots = GameRunner.Shots(GameRunner.Run(GameRunner.HastaElMenu + carrera + carrera + carrera + carrera + carrera));
        string[] vidas = { "9", "9", "6", "3", "3" };
        string[] tiempos = { "200", "160", "120", "80", "40" };
        for (int i = 0; i < 5; i++)
        {
            Assert.Equal(vidas[i], Vidas(shots[2 * i]));
            Assert.Equal(tiempos[i], Tiempo(shots[2 * i]));
            Assert.True(GameRunner.Shows(shots[2 * i + 1], "Textures/otros/fondoMenu"));
            Assert.True(GameRunner.Shows(shots[2 * i + 1], "Textures/otros/fondoOpcion_1"));
            Assert.False(GameRunner.Shows(shots[2 * i + 1], "Textures/otros/fondoHudEnCarrera"));
        }
    }

    [Fact]
    public void StuntInTheAirAddsPointsAndTime()
    {
        // Jump (E) and hold stunt 1 (D1) in the air: 25 points and 3 x 10 s on veryEasy; then
        // restarted from the pause (X) and driven along the edge (Up) to the summary
        List<List<string>> shots = GameRunner.Shots(GameRunner.Run(HastaLaSalida + "60\nshot\n2 E\n40 D1\n60\nshot\n"
            + "1 Back\n60\n1 X\n300\n5400 Up\nshot\n"));
        int antes = int.Parse(Tiempo(shots[0]));
        Assert.Equal("0", Puntos(shots[0]));
        Assert.Equal("25", Puntos(shots[1]));
        Assert.Equal(antes + 30 - 2, int.Parse(Tiempo(shots[1])));
        // The race points are the second run's; the local ones keep the stunt's 25 as well
        string resumen = Texto(shots[2]);
        Assert.Equal(Numero(resumen, "Local circuit points... ") - 25, Numero(resumen, "Actual race points... "));
    }

    [Fact]
    public void DestroyedCarLosesALifeAndRespawnsAtTheCheckpoint()
    {
        // E held: the car jumps as soon as it lands, until it lands upside down
        string script = HastaLaSalida;
        for (int i = 0; i < 100; i++)
            script += "20 E\nshot\n";
        List<List<string>> shots = GameRunner.Shots(GameRunner.Run(script));
        int destruido = shots.FindIndex(s => Vidas(s) == "8");
        Assert.True(destruido > 0);
        Assert.True(GameRunner.Shows(shots[destruido], "Textures/onomatopeyas/onomatopeya_crash") || GameRunner.Shows(shots[destruido], "Textures/onomatopeyas/onomatopeya_bam"));
        // 2 s later it is back at the start of the section and drives on
        int reaparecido = shots.FindIndex(s => GameRunner.Shows(s, "Textures/onomatopeyas/onomatopeya_respawn"));
        Assert.InRange(reaparecido, destruido + 5, destruido + 8);
        Assert.InRange(int.Parse(Distancia(shots[reaparecido])), 0, 30);
        Assert.True(int.Parse(Distancia(shots[reaparecido + 3])) > int.Parse(Distancia(shots[reaparecido])) + 20);
    }

    [Fact]
    public void FinishLineIsAt5500OnTheFifthTrack()
    {
        // A saved game with the first four tracks done (the unlocks follow the scores, the largest
        // distance and jump): the fifth can be chosen (Right 4 times)
        GameRunner.ClearSavedGames();
        try
        {
            using (BinaryWriter writer = GameRunner.NewSave())
                for (int i = 0; i < 13 * 6 + 2 + 13 + 13; i++)
                    writer.Write(i >= 13 * 6 + 2 && i < 13 * 6 + 6 ? 1 : 0);
            string script = GameRunner.HastaElMenu + "10 Enter\n120\n10 Right\n20\n10 Right\n20\n10 Right\n20\n10 Right\n20\nshot\n"
                + "10 Enter\n120\n10 Enter\n120\n10 Enter\n300\n3600 A Up\nshot\n300 A Up\nshot\n";
            List<List<string>> shots = GameRunner.Shots(GameRunner.Run(script));
            Assert.DoesNotContain("sprite Textures/otros/candado 237 328 1.00", shots[0]);
            // Past 5000 still racing; 5 s on, over the line at 5500, the summary
            Assert.True(GameRunner.Shows(shots[1], "Textures/otros/fondoHudEnCarrera"));
            Assert.InRange(int.Parse(Distancia(shots[1])), 5000, 5499);
            Assert.StartsWith("Stars taken...", Texto(shots[2]));
        }
        finally
        {
            GameRunner.ClearSavedGames();
        }
    }
}
