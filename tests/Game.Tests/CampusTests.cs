/*
 * Checks the campus screens: travel between neighbouring map cells, NPC schedules, the profile,
 * the clock, panel toggles, books, the progress bar, toasts, the message log, the icon preview and
 * the wonderland gate. OnMap names four map cells and places three of them 150 apart, so that
 * moves to a neighbour, a diagonal and a far cell can be tried. NpcButtons reads back the labels
 * of the current scene's NPC buttons in order. Each test reads GameManager and the other
 * singletons right after Play, so it sees the state left by the last command.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CampusTests
{
    // 地图：火车餐厅 (0,0)，樱园 (150,0)，生鲜店 (150,150)，松园 (300,0)
    static TestGame OnMap()
    {
        var game = TestGame.NewGame();
        // Cells are 150 apart. 樱园 is a neighbour of 火车餐厅, 生鲜店 is diagonal to it and 松园 is two
        // steps away.
        game.Play("set GameManager.MapContent/0 name 火车餐厅",
            "set GameManager.MapContent/1 name 樱园", "set GameManager.MapContent/1 localPosition 150,0",
            "set GameManager.MapContent/2 name 生鲜店", "set GameManager.MapContent/2 localPosition 150,150",
            "set GameManager.MapContent/3 name 松园", "set GameManager.MapContent/3 localPosition 300,0");
        return game;
    }

    /// <summary>
    /// Child 1/0 of NormalScene holds one button per NPC, and child 1 of each button is its label.
    /// </summary>
    static string[] NpcButtons() => Enumerable.Range(0, GameManager.Instance.NormalScene.transform.GetChild(1).GetChild(0).childCount)
        .Select(i => GameManager.Instance.NormalScene.transform.GetChild(1).GetChild(0).GetChild(i).GetChild(1).GetComponent<Text>().text).ToArray();

    [Fact]
    public void TravelGoesOnlyToANeighbourAndShowsItsNpcsAndDescription()
    {
        var game = OnMap();
        // The first arrival prints the arrival message and sets whatscene.
        string first = game.Play("call GameManager SwitchScenes 火车餐厅");
        Assert.Contains("你来到了火车餐厅", first);
        Assert.Equal("火车餐厅", GameManager.Instance.whatscene);

        // 松园 is two cells away, so the move is refused.
        string far = game.Play("call GameManager SwitchScenes 松园");
        Assert.Contains("不能到达此地，请选择相邻位置！", far);
        game.Play("call GameManager SwitchScenes 樱园");
        // Moving from 樱园 back to 火车餐厅 is allowed. The next move, to 生鲜店, is diagonal and refused,
        // so the scene stays at 火车餐厅.
        string diagonal = game.Play("call GameManager SwitchScenes 火车餐厅", "call GameManager SwitchScenes 生鲜店");
        Assert.Contains("不能到达此地，请选择相邻位置！", diagonal);
        Assert.Equal("火车餐厅", GameManager.Instance.whatscene);

        string near = game.Play("call GameManager SwitchScenes 樱园");
        Assert.Contains("GameManager.NormalScene/0/0: 樱园", near);
        Assert.Contains("你来到了樱园", near);
        Assert.Contains("此处大多为女生和留学生所住，装修较好。", near);
        Assert.Equal(new[] { "流浪猫" }, NpcButtons());
        Assert.Equal(2, GameManager.Instance.time);
    }

    [Fact]
    public void NpcsAppearOnlyWithinTheirHours()
    {
        var game = OnMap();
        // The restaurant's list is checked at hours 5, 6 and 23. Moving away and coming back
        // rebuilds the list for the new hour: only the first NPC shows at 5 and 23, and all three
        // at 6.
        GameManager.Instance.time = 5;
        game.Play("call GameManager SwitchScenes 火车餐厅");
        Assert.Equal(new[] { "火车小混混" }, NpcButtons());
        game.Play("call GameManager SwitchScenes 樱园");
        GameManager.Instance.time = 6;
        game.Play("call GameManager SwitchScenes 火车餐厅", "wait 0.02");
        Assert.Equal(new[] { "火车小混混", "千层饼老板", "炸串老板" }, NpcButtons());
        game.Play("call GameManager SwitchScenes 樱园");
        GameManager.Instance.time = 23;
        game.Play("call GameManager SwitchScenes 火车餐厅", "wait 0.02");
        Assert.Equal(new[] { "火车小混混" }, NpcButtons());
    }

    [Fact]
    public void TheProfileShowsEachValueOnItsLine()
    {
        var game = TestGame.NewGame();
        // Each vars and call pair sets one profile value; the wait lets the profile refresh.
        game.Play("set MyDialogue.PanelGameStart/2 text 李雷", "call MyDialogue NameConfirm", "vars 123 x", "call MyDialogue ChangeMoney",
            "vars 45 x", "call MyDialogue ChangeFame", "vars -6 x", "call MyDialogue ChangeGood", "wait 0.02");
        var lines = GameManager.Instance.Profile.transform.GetChild(1);
        // Row 3 is left out here because the combat power is computed; it is only checked for two
        // decimal places.
        Assert.Equal(new[] { "姓名：李雷", "金钱：123", "出战角色：高慷慨", "声望：45", "善恶值：-6" },
            new[] { 0, 1, 2, 4, 5 }.Select(i => lines.GetChild(i).GetComponent<Text>().text));
        Assert.Matches(@"^角色战力：\d+\.\d\d$", lines.GetChild(3).GetComponent<Text>().text);
    }

    [Fact]
    public void TheClockRollsHoursAndDays()
    {
        var game = OnMap();
        game.Play("call GameManager SwitchScenes 火车餐厅", "call GameManager SwitchScenes 樱园");
        Assert.Equal(1, GameManager.Instance.time);
        // From hour 23, one move wraps the clock to hour 0 of day 1, and the day label is updated
        // too.
        GameManager.Instance.time = 23;
        string shown = game.Play("call GameManager SwitchScenes 火车餐厅", "call GameManager SwitchScenes 樱园");
        Assert.Equal((0, 1), (GameManager.Instance.time, GameManager.Instance.day));
        Assert.Contains("GameManager.m_day: 1", shown);
        game.Play("call GameManager AddTime 5");
        Assert.Equal(5, GameManager.Instance.time);
        // AddTime 20 from hour 5 gives 25, which wraps to hour 1 of day 2.
        game.Play("call GameManager AddTime 20");
        Assert.Equal((1, 2), (GameManager.Instance.time, GameManager.Instance.day));
    }

    [Fact]
    public void PanelsToggleAndEscapeOpensTheQuitPanel()
    {
        var game = TestGame.NewGame();
        var gm = GameManager.Instance;
        // The Escape key opens the quit panel. Each Show call toggles its panel, so the second
        // round, which includes QuitShow, closes them all.
        game.Play("key Escape");
        Assert.True(gm.PanelQuit.activeInHierarchy);
        game.Play("call GameManager InventoryShow", "call GameManager CharacterShow", "call GameManager ShopShow", "call GameManager DropShow", "call GameManager SkillShow");
        Assert.All(new[] { gm.PanelInventory, gm.PanelCharacter, gm.PanelShop, gm.PanelDrop, gm.PanelSkill }, p => Assert.True(p.activeInHierarchy));
        game.Play("call GameManager QuitShow", "call GameManager InventoryShow", "call GameManager CharacterShow", "call GameManager ShopShow", "call GameManager DropShow", "call GameManager SkillShow");
        Assert.All(new[] { gm.PanelQuit, gm.PanelInventory, gm.PanelCharacter, gm.PanelShop, gm.PanelDrop, gm.PanelSkill }, p => Assert.False(p.activeInHierarchy));
        // ScreenWidth writes to standard error. Console.Error is swapped for a StringWriter to
        // capture it, then restored before the assertion.
        TextWriter err = Console.Error, log = new StringWriter();
        Console.SetError(log);
        game.Play("call GameManager ScreenWidth");
        Console.SetError(err);
        Assert.Equal(Screen.width + "", log.ToString().Trim());
        // ClearPrefs deletes every PlayerPrefs key. BackStart returns to the start screen, where a
        // CommonController must exist.
        PlayerPrefs.SetInt("x", 1);
        game.Play("call GameManager ClearPrefs", "call GameManager BackStart", "wait 0.02");
        Assert.False(PlayerPrefs.HasKey("x"));
        Assert.NotNull(game.Host.Get<CommonController>());
    }

    [Fact]
    public void BooksShowTheirPasswordsOrTheirTextFile()
    {
        var game = TestGame.NewGame();
        // Child 3/0 of the book panel is the page text.
        var page = WhatAction.Instance.MyBook.transform.GetChild(3).GetChild(0).GetComponent<Text>();
        game.Play("call GameManager BookContent 实验室门锁密码");
        // A password book's page ends with its code.
        Assert.EndsWith("135792468", page.text);
        // A book with a text file loads it from streaming assets, which needs a short wait.
        game.Play("call GameManager BookContent 白夜行", "wait 0.05");
        Assert.Equal(File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "白夜行.txt")), page.text);
        // A book with neither a password nor a file leaves the page empty.
        game.Play("call GameManager BookContent 打印纸");
        Assert.Equal("", page.text);
    }

    [Fact]
    public void TheProgressBarFillsThenHides()
    {
        var game = TestGame.NewGame();
        var bar = GameManager.Instance.ProgressBar;
        // A 0.5-second bar is visible at 0.2 seconds, showing its label followed by a dot, and is
        // hidden by 0.6 seconds.
        string shown = game.Play("call GameManager OnProcess 装备生成中 0.5", "wait 0.2");
        Assert.True(bar.activeInHierarchy);
        Assert.StartsWith("装备生成中·", bar.transform.GetChild(1).GetComponent<Text>().text);
        game.Play("wait 0.4");
        Assert.False(bar.activeInHierarchy);
    }

    [Fact]
    public void ToastsVanishByTheLengthOfTheirText()
    {
        var game = TestGame.NewGame();
        var toasts = GameObject.Find("Canvas/Info").transform;
        int before = toasts.childCount;
        // Two toasts are created. After 0.55 seconds the short one is gone and the long one
        // remains; 0.4 seconds later both are gone, so a toast lasts longer when its text is
        // longer.
        game.Play("call Cards InfoShow 短", "call Cards InfoShow 这是一条很长很长的提示消息", "wait 0.55");
        Assert.Equal(before + 1, toasts.childCount);
        game.Play("wait 0.4");
        Assert.Equal(before, toasts.childCount);
    }

    [Fact]
    public void TheMessageLogKeepsAtMostFortyLines()
    {
        var game = TestGame.NewGame();
        // 45 messages leave 40 rows: the five oldest are dropped and the newest is last.
        for (int i = 0; i < 45; i++) game.Play("call GameManager ShowMessage 第" + i + "条");
        var log = GameManager.Instance.Message.transform.GetChild(0).GetChild(0);
        Assert.Equal(40, log.childCount);
        Assert.Equal("第44条", log.GetChild(39).GetComponent<Text>().text);
    }

    [Fact]
    public void IconPreviewShowsItsIconsAsImages()
    {
        var g = new GameObject("IconPreview");
        // The object is inactive while icons is set. Once it is activated, it must hold one Image
        // child per sprite, in the order of the array.
        g.SetActive(false);
        var preview = g.AddComponent<IconPreview>();
        preview.icons = new[] { new Sprite { name = "Item0" }, new Sprite { name = "Item1" } };
        g.SetActive(true);
        Assert.Equal(2, g.transform.childCount);
        Assert.Equal("Item1", g.transform.GetChild(1).GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void WonderlandOpensOnlyAfterTheMatchHasStarted()
    {
        var game = TestGame.NewGame();
        string shown = game.Play("call Wonderland OpenWonderland");
        Assert.Contains("暂未开启，请进行主线任务！", shown);
        Assert.False(Wonderland.Instance.PanelWonderland.activeInHierarchy);
        // Until the 开始比赛 mission is marked 已完成, the panel stays closed. After that it opens, and
        // ElefChat 2 runs the Fungus block 器灵2.
        Cards.Instance.m_mission.First(m => m.m_name == "开始比赛").GetStep = "已完成";
        shown = game.Play("call Wonderland OpenWonderland", "call Wonderland ElefChat 2");
        Assert.True(Wonderland.Instance.PanelWonderland.activeInHierarchy);
        Assert.Contains("fungus: 器灵2", shown);
    }
}
