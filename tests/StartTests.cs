/*
 * Tests of the game's start, from the intro logo fading into the main menu to a whole run of
 * Program.Main driven by lines on standard input, as a fresh process would be.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests : World
{
    [Fact]
    public void TheLogoFadesInAndOutThenTheMainMenuOpens()
    {
        Load("Intro");
        UnityEngine.UI.Image logo = Find<IntroLoader>().logoImage;
        Step(30);
        Assert.InRange(logo.color.a, 0.3f, 0.7f);
        StepUntil(() => SceneManager.GetActiveScene().name == "Main Menu");
        Step(2);
        Assert.IsType<MainMenuMenu>(UIMenu.Top);
    }

    [Fact]
    public void TheStartPlaysThePlayersLinesFromTheLogoToANewSaveOnTheLevelMap()
    {
        // A fresh process: nothing built yet, the saves where BEATEMUP_DATA says
        Host.Reset();
        // Pointed away from dataPath, so a save found there shows that BEATEMUP_DATA was used.
        Application.persistentDataPath = Path.Combine(dataPath, "elsewhere");
        // The variable, input and output are kept here to be put back in the finally block.
        string dataVariable = Environment.GetEnvironmentVariable("BEATEMUP_DATA");
        TextReader stdin = Console.In;
        TextWriter stdout = Console.Out;
        StringWriter output = new StringWriter();
        try
        {
            Environment.SetEnvironmentVariable("BEATEMUP_DATA", dataPath);
            // Script lines for the host, a # line among them, ending with show, which prints the
            // scene.
            Console.SetIn(new StringReader("wait 300\npress M_Select\nwait 30\n# the first slot\npress M_Select\nwait 90\nshow\n"));
            Console.SetOut(output);
            Program.Main();
        }
        finally
        {
            Console.SetIn(stdin);
            Console.SetOut(stdout);
            Environment.SetEnvironmentVariable("BEATEMUP_DATA", dataVariable);
        }
        string shown = output.ToString();
        Assert.Contains("scene Level Map", shown);
        Assert.Contains("Node 0 The Forest (-7.5, -1.0) unlocked focused", shown);
        Assert.Contains("Node 1 The Cyclops (-2.5, 1.0) locked", shown);
        Assert.Contains("Indicator (-7.5, 1.0) area", shown);
        // The new save is written to the folder the variable names.
        Assert.True(File.Exists(Path.Combine(dataPath, "save0.json")));
    }
}
