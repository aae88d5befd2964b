/*
 * Checks that the command loop keeps running until quit, and that a tip panel shows its text,
 * fades and removes itself.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void StartRunsFramesAndQuits()
    {
        Play.Start();
        // Execute returns true while the loop should go on and false after quit.
        Assert.True(Program.Execute("wait 1", System.IO.TextWriter.Null));
        Assert.False(Program.Execute("quit", System.IO.TextWriter.Null));
        Play.NoErrors();
    }

    [Fact]
    public void TipPanelShowsTextFadesAndClosesItself()
    {
        Play.Start();
        UIManager.ShowPanel<TipPanel>("Not enough gold");
        Assert.Equal("Not enough gold", Play.Screen("Canvas/TipPanel/Text"));

        Play.Run("wait 1");
        // After 1 s the text's alpha is below half, and by 1.8 s the panel is gone, so Screen
        // finds no line and returns null.
        Assert.True(GameObject.Find("Canvas/TipPanel/Text").GetComponent<UnityEngine.UI.Text>().color.a < 0.5f);

        Play.Run("wait 0.8");
        Assert.Null(GameObject.Find("Canvas/TipPanel"));
        Assert.Null(Play.Screen("Canvas/TipPanel/Text"));
        Play.NoErrors();
    }
}
