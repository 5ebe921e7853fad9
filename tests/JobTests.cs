/*
 * Exercises the configuration and test flow end to end through DigitSpanScene.Command. Most checks
 * compare Screen output flattened into one string; the running tests compare the sequence of
 * screens produced frame by frame. Each test builds a fresh scene and saves its configuration in a
 * temporary folder created for that test instance. Runs advance the shared static clock in
 * half-second steps without sleeping. Frames times every screen from the clock value at its own
 * start, so a clock already moved by earlier tests does not shift the expected numbers.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Um teste por tarefa do pesquisador, pela cena que o ponto de partida monta e pelos seus comandos
public class JobTests
{
    /// <summary>
    /// The file that the scene's save and load are expected to use, holding one line per selector.
    /// </summary>
    private readonly string configurationFile;

    public JobTests()
    {
        // xUnit builds a new instance for every test, so each test gets an empty folder and starts
        // with no saved configuration.
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        configurationFile = Path.Combine(Application.persistentDataPath, "TestConfigurations", "testConfiguration.txt");
    }

    [Fact]
    public void BuildingATestAddsAndRemovesSelectorsAndShowsTheFieldsOfTheirTask()
    {
        // Three adds and one remove leave two selectors, which TaskCounter reports; setting the
        // first dropdown to 1 shows its digit fields in place of its reset field.
        DigitSpanScene scene = Run("configure", "add", "add", "add", "remove", "set 1 Dropdown 1");
        Assert.Equal("ConfigurationCanvas|TaskCounter: 2|TaskList|TaskSelector|Dropdown: 1|DigitosUiElements|NumDigitos: 0|DuracaoRepeticaoDigitos: 0"
            + "|TaskSelector|Dropdown: 0|ResetUiElements|DuracaoReset: 0", Lines(scene));

        // Going back to 0 brings back the reset group of the first selector.
        scene.Command("set 1 Dropdown 0");
        Assert.Equal("ConfigurationCanvas|TaskCounter: 2|TaskList|TaskSelector|Dropdown: 0|ResetUiElements|DuracaoReset: 0"
            + "|TaskSelector|Dropdown: 0|ResetUiElements|DuracaoReset: 0", Lines(scene));
    }

    [Fact]
    public void FinishingSavesOneLinePerSelectorAndMakesTheTestRunnable()
    {
        // Each saved line reads dropdown:reset:digits:repetition; for example, selector 2 with
        // dropdown 1, 4 digits and repetition 3 gives 1:0:4:3, and untouched fields save as 0.
        DigitSpanScene scene = Run("configure", "add", "add", "set 1 DuracaoReset 2", "set 2 Dropdown 1", "set 2 NumDigitos 4", "set 2 DuracaoRepeticaoDigitos 3", "finish");
        Assert.Equal(new[] { "0:2:0:0", "1:0:4:3" }, File.ReadAllLines(configurationFile));
        Assert.Equal("MainMenuCanvas", Lines(scene));

        scene.Command("start");
        // Frames runs the test to its end here so no coroutine is left on the shared clock for
        // later steps or tests.
        Assert.Equal("TestCanvas|TestPrompt:", Lines(scene));
        Frames(scene);

        // um campo vazio ou nao numerico e salvo como 0
        Run("configure", "set 1 DuracaoReset", "set 2 DuracaoRepeticaoDigitos tres", "finish");
        Assert.Equal(new[] { "0:0:0:0", "1:0:4:0" }, File.ReadAllLines(configurationFile));
    }

    [Fact]
    public void CancellingDropsTheSelectorsAndSavesNothing()
    {
        DigitSpanScene scene = Run("configure", "add", "add", "cancel");
        Assert.Equal("MainMenuCanvas", Lines(scene));
        // Cancel writes nothing, so the temporary folder still has no file.
        Assert.False(File.Exists(configurationFile));

        scene.Command("configure");
        // The cancelled selectors are gone and the counter is back to 0 when configuration opens
        // again.
        Assert.Equal("ConfigurationCanvas|TaskCounter: 0|TaskList", Lines(scene));
    }

    [Fact]
    public void ASavedTestRunsAtOnceAndOpensWithItsValues()
    {
        // The lines are written directly, so this checks that start and configure read the same
        // format that finish writes.
        Save("0:2:0:0", "1:0:4:3");
        DigitSpanScene scene = Run("start");
        Assert.Equal("TestCanvas|TestPrompt:", Lines(scene));
        Frames(scene);

        scene.Command("configure");
        Assert.Equal("ConfigurationCanvas|TaskCounter: 2|TaskList|TaskSelector|Dropdown: 0|ResetUiElements|DuracaoReset: 2"
            + "|TaskSelector|Dropdown: 1|DigitosUiElements|NumDigitos: 4|DuracaoRepeticaoDigitos: 3", Lines(scene));
    }

    [Fact]
    public void RunningShowsEachCrossInTurnAndTakesTheClipsInOrder()
    {
        Save("0:2:0:0", "1:0:4:3", "1:0:4:1");
        DigitSpanScene scene = Run("start");
        // Traced from these frames: the red cross lasts 4 s, the length of a 4-digit clip (7 to 11
        // and 14 to 18). The green cross lasts 3 s after the first list and 1 s after the last,
        // matching the repetition values of the two digit lines. Each digit line takes the next
        // clip of its count.
        Assert.Equal(new[]
        {
            "0 TestCanvas|TestPrompt:",
            "5 TestCanvas|TestPrompt:|WhiteCross",
            "7 TestCanvas|TestPrompt:|RedCross digitSpan_4_1",
            "11 TestCanvas|TestPrompt:|GreenCross digitSpan_4_1",
            "14 TestCanvas|TestPrompt:|RedCross digitSpan_4_2",
            "18 TestCanvas|TestPrompt:|GreenCross digitSpan_4_2",
            "19 TestCanvas|TestPrompt: Teste finalizado|Finja que estamos salvando os dados do experimento|GreenCross digitSpan_4_2",
            "21 MainMenuCanvas digitSpan_4_2",
        }, Frames(scene));

        // a proxima execucao comeca sem cruz e recomeca pelos primeiros clipes
        scene.Command("start");
        // The source keeps the last clip until a new one is assigned, so the first frames still
        // name digitSpan_4_2 before the new run takes digitSpan_4_1 again.
        Assert.Equal(new[]
        {
            "0 TestCanvas|TestPrompt: digitSpan_4_2",
            "5 TestCanvas|TestPrompt:|WhiteCross digitSpan_4_2",
            "7 TestCanvas|TestPrompt:|RedCross digitSpan_4_1",
        }, Frames(scene).Take(3));
    }

    [Fact]
    public void StartingWithoutAConfigurationKeepsTheMainMenu()
    {
        DigitSpanScene scene = Run("start");
        Assert.Equal("MainMenuCanvas", Lines(scene));
        // Step returns false, so no coroutine was left running.
        Assert.False(Time.Step(0.5f));
    }

    [Fact]
    public void ADigitCountWithoutRecordingsPlaysNothingAndTheTestGoesOn()
    {
        // Nine digits fall outside the recorded counts 2 to 7, so the fresh source never gets a
        // clip and the clip column stays empty; the green cross shows at once and lasts 1 s.
        Save("1:0:9:1");
        DigitSpanScene scene = Run("start");
        Assert.Equal(new[]
        {
            "0 TestCanvas|TestPrompt:",
            "5 TestCanvas|TestPrompt:|GreenCross",
            "6 TestCanvas|TestPrompt: Teste finalizado|Finja que estamos salvando os dados do experimento|GreenCross",
            "8 MainMenuCanvas",
        }, Frames(scene));
    }

    private void Save(params string[] lines)
    {
        // The TestConfigurations folder is created first because WriteAllLines does not create
        // directories.
        Directory.CreateDirectory(Path.GetDirectoryName(configurationFile));
        File.WriteAllLines(configurationFile, lines);
    }

    private static DigitSpanScene Run(params string[] commands)
    {
        // Each call makes a fresh scene, but the static clock and the set of awoken components
        // persist across scenes.
        DigitSpanScene scene = DigitSpanScene.Build();
        foreach (string command in commands)
        {
            scene.Command(command);
        }
        return scene;
    }

    private static string Lines(DigitSpanScene scene)
    {
        // Trim removes the indentation and any carriage return left by AppendLine, and
        // RemoveEmptyEntries drops the final empty line, so a screen becomes names joined by |; a
        // prompt containing a line break yields two entries.
        return string.Join("|", scene.Screen().Split('\n', System.StringSplitOptions.RemoveEmptyEntries).Select(line => line.Trim()));
    }

    // Roda os quadros sem esperar; a cada tela nova guarda o tempo desde o inicio, a tela e o clipe
    private static List<string> Frames(DigitSpanScene scene)
    {
        List<string> frames = new List<string>();
        float start = Time.time;
        string shown = null;
        bool running = true;

        // The screen is checked once more after the Step that reports no coroutine left, so the
        // final state, such as the main menu, is recorded.
        while (true)
        {
            string screen = Lines(scene);
            if (screen != shown)
            {
                // Times are seconds since start, and Trim drops the trailing space when no clip is
                // set.
                frames.Add((Time.time - start + " " + screen + " " + scene.audioSource.clip?.name).Trim());
            }
            shown = screen;

            if (!running)
            {
                return frames;
            }
            // Half-second steps make every recorded time a multiple of 0.5 s.
            running = Time.Step(0.5f);
        }
    }
}
