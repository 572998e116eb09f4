using System.Collections.Generic;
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
}
