/*
 * Tests saving, listing, loading and deleting saves, plus the quit panel, by driving the game
 * through TestGame command scripts. Each test checks the text returned by Play, the PlayerPrefs
 * save keys and the JSON files in the test's own persistentDataPath. Saved builds the shared
 * starting state: a new game with a scene and player name chosen, saved once under the given name.
 * The tests run one at a time, and each TestGame gets a fresh data directory, so slot numbers
 * start at 0 in every test.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static TestGame;

public class SaveLoadTests
{
    /// <summary>
    /// Copies only the top-level files of the save directory; subdirectories are not followed.
    /// </summary>
    static void CopyDir(string from, string to)
    {
        Directory.CreateDirectory(to);
        foreach (string f in Directory.GetFiles(from)) File.Copy(f, Path.Combine(to, Path.GetFileName(f)));
    }

    /// <summary>
    /// In a fresh directory this first save lands in slot 0, as the delete test shows through the
    /// savename0 key and the *0.json files.
    /// </summary>
    static TestGame Saved(string name)
    {
        var game = TestGame.NewGame();
        game.Play("set GameManager.MapContent/0 name 火车餐厅", "vars 0 x", "call MyDialogue GSChoose1",
            "set MyDialogue.PanelGameStart/2 text 李雷", "call MyDialogue NameConfirm",
            "set Cards.SaveName text " + name, "call Cards SaveGame");
        return game;
    }

    [Fact]
    public void MenuListShowsEachSavesNameTimeHeroAndMoney()
    {
        var game = Saved("第一档");
        // BackStart returns to the start menu, and the short wait lets it finish before the save
        // list is opened there.
        string shown = game.Play("call GameManager BackStart", "wait 0.1", "call CommonController OpenSL");

        // Output lines are keyed by transform path, so /1/0/0 is the first row and its children 0,
        // 2, 3 and 4 hold name, time, player name and money.
        Assert.Contains("CommonController.Load/1/0/0/0: 存档名：第一档", shown);
        // Only the year prefix is checked, so the exact save time does not need to match.
        Assert.Contains("CommonController.Load/1/0/0/2: 存档时间：" + System.DateTime.Now.Year + "/", shown);
        Assert.Contains("CommonController.Load/1/0/0/3: 游戏姓名：李雷", shown);
        Assert.Contains("CommonController.Load/1/0/0/4: 金钱：5000", shown);
    }

    [Fact]
    public void LoadFromTheMenuAfterARestartRestoresTheGame()
    {
        var game = TestGame.NewGame();
        game.Play("set GameManager.MapContent/0 name 火车餐厅", "vars 0 x", "call MyDialogue GSChoose1",
            "set MyDialogue.PanelGameStart/2 text 李雷", "call MyDialogue NameConfirm",
            "vars 30 x", "call MyDialogue ChangeGood", "call MyDialogue ChangeFame", "vars 3 薯片", "call MyDialogue ChangeItem",
            "call Cards CheatCharacter");
        // The equipment, pet and day are changed directly rather than by script, so the load must
        // restore state that no command set.
        var cards = Cards.Instance;
        cards.myequip.Add(cards.m_equipment[0]);
        cards.mypet.Add(cards.m_pet[1]);
        GameManager.Instance.day = 2;
        game.Play("set Cards.SaveName text 存一下", "call Cards SaveGame", "call GameManager QuitGame");
        Assert.True(game.Host.Quit);

        // 程序重启：另一台机器上同样的存档目录
        string moved = Application.persistentDataPath + "-restart";
        // The copy is taken after QuitGame, so it holds everything the save wrote.
        CopyDir(Application.persistentDataPath, moved);
        var again = new TestGame();
        // Must come after the constructor, because the constructor points persistentDataPath at a
        // new empty temp directory.
        Application.persistentDataPath = moved;
        string shown = again.Play("call CommonController OpenSL", "click CommonController.Load/1/0/0", "wait 0.1");

        // The restarted game has its own instances, so Cards.Instance is read again instead of
        // reusing the old reference.
        cards = Cards.Instance;
        Assert.Contains("读档成功！", shown);
        Assert.Equal("李雷", cards.MyName);
        Assert.Equal(5000, cards.MyMoney);
        Assert.Equal(30, cards.MyGood);
        Assert.Equal(30, cards.MyFame);
        Assert.Equal((18, 2), (GameManager.Instance.time, GameManager.Instance.day));
        Assert.Equal("火车餐厅", GameManager.Instance.whatscene);
        Assert.Equal(3, Count("薯片"));
        Assert.Equal(1, Count("破旧的vovo手机"));
        Assert.All(cards.m_character, c => Assert.Equal(30, c.piece));
        // m_equipment[0] and m_pet[1] were added before saving, and they must come back as exactly
        // one item each, matched by name.
        Assert.Equal("草帽", Assert.Single(cards.myequip).m_name);
        Assert.Equal("仓鼠", Assert.Single(cards.mypet).m_name);
        Assert.Equal("李雷", MyDialogue.Instance.m_player.standardText);
    }

    [Fact]
    public void LoadingInGameRestoresTheChosenSave()
    {
        var game = Saved("第一档");
        // The second save holds the new name and 5000 + 700 = 5700 money; spending 5000 afterwards
        // leaves 700 live, so only a real load can bring back 5700.
        game.Play("set MyDialogue.PanelGameStart/2 text 韩梅梅", "call MyDialogue NameConfirm", "vars 700 x", "call MyDialogue ChangeMoney",
            "set Cards.SaveName text 第二档", "call Cards SaveGame", "vars -5000 x", "call MyDialogue ChangeMoney");
        // Clicking row 1 selects the second save before LoadGame runs.
        string shown = game.Play("call ShowUI OpenLoad", "call ShowUI CreateItem 读档", "click ShowUI.Load/1/0/1", "call Cards LoadGame", "wait 0.1");
        Assert.Contains("读档成功！", shown);
        Assert.Equal(("韩梅梅", 5700), (Cards.Instance.MyName, Cards.Instance.MyMoney));
    }

    [Fact]
    public void SavingInGameRefusesAnEmptyName()
    {
        var game = TestGame.NewGame();
        // No save name was typed, so the save must be refused and slot 0 left empty.
        string shown = game.Play("call Cards SaveGame");

        Assert.Contains("请输入存档名！", shown);
        Assert.False(PlayerPrefs.HasKey("savename0"));
    }

    [Fact]
    public void QuickSavingTwiceLeavesOneRow()
    {
        var game = Saved("第一档");
        // Two quick saves on top of one named save still leave two rows, with the quick save in
        // slot 2 and neither a key nor a MyData1.json file in slot 1.
        game.Play("call Cards QuickSave", "call Cards QuickSave", "call ShowUI OpenLoad");
        string shown = game.Play("call ShowUI CreateItem 读档");

        var rows = ShowUI.Instance.Load.transform.GetChild(1).GetChild(0);
        Assert.Equal(2, rows.childCount);
        Assert.Contains("ShowUI.Load/1/0/1/0: 存档名：快速存档", shown);
        Assert.Equal("快速存档", PlayerPrefs.GetString("savename2"));
        Assert.False(PlayerPrefs.HasKey("savename1"));
        Assert.False(File.Exists(Path.Combine(Application.persistentDataPath, "MyData1.json")));
    }

    [Fact]
    public void DeletingASaveRemovesItsRowAndFiles()
    {
        var game = Saved("第一档");
        game.Play("call ShowUI OpenLoad", "call ShowUI CreateItem 读档", "click ShowUI.Load/1/0/0");
        // Clicking the row records its slot index as a string, and DeleteSave acts on that index.
        Assert.Equal("0", WhatAction.Instance.ItemName);
        string shown = game.Play("call Cards DeleteSave", "wait 0.05");

        Assert.Contains("存档删除成功！", shown);
        Assert.Equal(0, ShowUI.Instance.Load.transform.GetChild(1).GetChild(0).childCount);
        Assert.False(PlayerPrefs.HasKey("savename0"));
        // The "*0.json" pattern catches every slot-0 data file, whatever its prefix.
        Assert.Empty(Directory.GetFiles(Application.persistentDataPath, "*0.json"));
    }

    [Fact]
    public void EscapeTogglesTheQuitPanelAndQuitEndsTheProgram()
    {
        var game = new TestGame();
        var menu = game.Host.Get<CommonController>();
        // The short wait gives the host a frame to handle the key before the panel state is read.
        game.Play("key Escape", "wait 0.02");
        Assert.True(menu.PanelQuit.activeInHierarchy);
        game.Play("key Escape", "wait 0.02");
        Assert.False(menu.PanelQuit.activeInHierarchy);
        game.Play("call CommonController QuitGame");
        Assert.True(game.Host.Quit);
    }
}
