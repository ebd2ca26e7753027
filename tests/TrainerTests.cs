using System.Diagnostics;
using System.Text;
using System.Text.RegularExpressions;
using JTW;
using UnityEngine;
using UnityEngine.UI;
using UnityGameUI;
using Xunit;

public class TrainerTests
{
    static readonly string Relics = Path.Combine(AppContext.BaseDirectory, "../../../../stubs/JTW/relics.tsv");

    // Runs the host as its own process, feeding it the commands; returns what it prints.
    static string Host(string pool, params string[] commands)
    {
        var start = new ProcessStartInfo("dotnet", $"\"{Path.Combine(AppContext.BaseDirectory, "Host.dll")}\" \"{pool}\"")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            StandardInputEncoding = new UTF8Encoding(false),
        };
        using var host = Process.Start(start)!;
        host.StandardInput.Write(string.Join("\n", commands) + "\n");
        // Closing input makes the host's ReadLine return null, which ends its loop so the process
        // exits.
        host.StandardInput.Close();
        // Output is read to the end before waiting, so the host never blocks on a full pipe.
        var output = host.StandardOutput.ReadToEnd();
        host.WaitForExit();
        Assert.Equal(0, host.ExitCode);
        return output;
    }

    // A pool of `count` relics named 遗物1.., then `ids` whose names are untranslated keys.
    static string Pool(int count, int ids)
    {
        var path = Path.GetTempFileName();
        // The extra relics have key-like names such as "Relic/IDS_1", which the tests expect the
        // browser to leave out.
        File.WriteAllLines(path, Enumerable.Range(1, count).Select(i => $"Relic {i}\t遗物{i}\t描述{i}")
            .Concat(Enumerable.Range(1, ids).Select(i => $"Key {i}\tRelic/IDS_{i}\tRelic/IDS_DESC_{i}")));
        return path;
    }

    // The newest grid drawn, up to the end of the output.
    static string LastGrid(string output) => output.Substring(output.LastIndexOf("600x300"));

    /// <summary>
    /// Cell names are the Text objects at (0, 5) sized 160x30.
    /// </summary>
    static List<string> Names(string grid) =>
        Regex.Matches(grid, @"Text \(0, 5\) 160x30 text ""(.*)""").Select(m => m.Groups[1].Value).ToList();

    static string LastLabel(string output) => Regex.Matches(output, @"text ""(\d+ / \d+)""").Last().Groups[1].Value;

    [Fact]
    public void Start_OpensTheWindowOnItsFirstTabWithNoCellsBeforeARun()
    {
        var screen = Host(Relics, "show");
        Assert.Contains("button \"遗物\" disabled", screen);
        Assert.Contains("RelicPage", screen);
        Assert.Contains("input \"\"", screen);
        Assert.Contains("button \"上一页\"", screen);
        Assert.Contains("button \"下一页\"", screen);
        Assert.Equal("1 / 1", LastLabel(screen));
        Assert.DoesNotContain("获得", screen);
    }

    [Fact]
    public void Browse_APageHolds15CellsThreeARowWithNameIconAndButtonLeavingOutIdsNames()
    {
        var grid = LastGrid(Host(Relics, "run", "click 下一页", "show"));
        var cells = Regex.Matches(grid, @"Panel \((-?\d+), -?\d+\) 190x50\n.*\n.*sprite (.*)\n.*text ""(.*)""\n.*button ""获得""");
        // Columns at x -200, 0 and 200, five rows deep: 15 cells.
        Assert.Equal(Enumerable.Repeat(new[] { "-200", "0", "200" }, 5).SelectMany(x => x), cells.Select(m => m.Groups[1].Value));
        Assert.Equal("Images/Relics/fire_ball", cells[0].Groups[2].Value);
        Assert.Equal(new[] { "火球", "金箍" }, cells.Take(2).Select(m => m.Groups[3].Value));
        Assert.DoesNotContain("Relic/IDS", grid);

        // In the engine itself: drawing the cells leaves no copy of the merchant prefab in the scene.
        Game.Get().RelicPool.Add(new Relic { OriginalName = "Fire Ball", Name = "火球" });
        Game.Get().StartRun();
        ScriptTrainer.MainWindow.Initialize();
        Assert.DoesNotContain(Scene.Roots, g => g.name.EndsWith("(Clone)"));
    }

    [Fact]
    public void Page_CountsRoundUpLeaveOutIdsNamesAndClampBothWays()
    {
        // 31 relics at 15 a page round up to 3 pages; "上一页" on page 1 and the extra "下一页" clicks
        // stay within 1..3, and page 3 holds only 遗物31.
        var output = Host(Pool(31, 0), "run", "click 上一页", "show", "click 下一页", "click 下一页", "click 下一页", "click 下一页", "show");
        Assert.Contains("text \"1 / 3\"", output);
        Assert.Equal("3 / 3", LastLabel(output));
        Assert.Equal(new[] { "遗物31" }, Names(LastGrid(output)));
        // The last show holds only one grid, so paging replaces the cells rather than adding to
        // them.
        Assert.Single(Regex.Matches(output.Substring(output.LastIndexOf("\nCanvas ")), "600x300"));

        // 30 named relics plus one key-named one: the key is left out, so the 30 fill exactly 2
        // pages.
        Assert.Equal("1 / 2", LastLabel(Host(Pool(30, 1), "run", "click 下一页", "show")));
    }

    [Fact]
    public void Search_MatchesNameOrDescriptionWithoutSpacesFromPageOne()
    {
        var found = Host(Relics, "run", "type 火 球", "show");
        Assert.Equal(new[] { "火球", "火符" }, Names(LastGrid(found)));

        var all = Host(Relics, "run", "click 下一页", "click 下一页", "type ", "show");
        Assert.Equal("1 / 2", LastLabel(all));
        Assert.Equal(15, Names(LastGrid(all)).Count);

        var none = Host(Relics, "run", "type 无此遗物", "show");
        Assert.Empty(Names(LastGrid(none)));
        // With no match the label reads "1 / 0": page one of zero pages.
        Assert.Equal("1 / 0", LastLabel(none));
    }

    [Fact]
    public void Inspect_OpensTheTooltipOverTheWindowAndXClosesItAddingNothing()
    {
        var output = Host(Relics, "run", "click 下一页", "click 获得 3", "show", "click X", "show", "relics");
        // Splits at each show's main canvas line (sorting order 0); the dialog's canvas, order
        // 100, is printed after it.
        var shows = output.Split("\nCanvas (0, 0) 100x100 canvas 0\n");
        var dialog = shows[1].Substring(shows[1].IndexOf("canvas 100"));
        Assert.Contains("Panel (0, 0) 300x100", dialog);
        Assert.Contains("text \"每场战斗第一次受到伤害时，回复4点生命。\"", dialog);
        Assert.DoesNotContain("canvas 100", shows[2]);
        Assert.DoesNotContain("Jade Bottle", output);
    }

    [Fact]
    public void Get_AddsThatRelicToThePlayerAndClosesTheDialog()
    {
        // The second "获得" click lands on the dialog's button, since its canvas is topmost.
        var output = Host(Relics, "run", "click 下一页", "click 获得 2", "click 获得", "relics", "show");
        Assert.Single(Regex.Matches(output, "\t"));
        Assert.Contains("Golden Hoop\t金箍\n", output);
        Assert.DoesNotContain("canvas 100", output);
    }

    [Fact]
    public void BeforeARun_PagingAndSearchLeaveTheGridEmpty()
    {
        var output = Host(Relics, "click 下一页", "click 上一页", "type 火", "show");
        Assert.DoesNotContain("600x300", output);
        Assert.Equal("1 / 1", LastLabel(output));
    }

    [Fact]
    public void Drag_MovesTheWindowByThePointersTravelOnlyFromAPressInside()
    {
        // The window is 650 wide around x 0, spanning -325..325: the first drag, from (20, 10) to
        // (120, 60), moves it by (100, 50); the second starts at x 500, outside it, and moves
        // nothing.
        var output = Host(Relics, "drag 20 10 120 60", "show", "drag 500 0 600 100", "show");
        Assert.Equal(new[] { "(100, 50)", "(100, 50)" }, Regex.Matches(output, @"Window (\(.*?\))").Select(m => m.Groups[1].Value));
    }

    [Fact]
    public void Tabs_AClickShowsThatTabsPageAloneAndDisablesThatTabOnly()
    {
        var root = new GameObject("Navigation");
        var tabs = UIControls.createUIObject("NavigationTab", root);
        var pages = UIControls.createUIObject("NavigationPanel", root);
        var tab = new[] { "A", "B" }.Select(t => UIControls.createUIButton(tabs, "#FFFFFFFF", t, () => { }).GetComponent<Button>()).ToArray();
        var page = new[] { "A", "B" }.Select(p => UIControls.createUIObject(p, pages)).ToArray();
        root.AddComponent<TrainerNavigation>();
        // The frame runs TrainerNavigation's Start, which the asserts show selects the first tab.
        Scene.Frame();
        Assert.Equal(new[] { true, false, false, true }, new[] { page[0].activeSelf, page[1].activeSelf, tab[0].interactable, tab[1].interactable });

        tab[1].onClick.Invoke();
        Assert.Equal(new[] { false, true, true, false }, new[] { page[0].activeSelf, page[1].activeSelf, tab[0].interactable, tab[1].interactable });
    }
}
