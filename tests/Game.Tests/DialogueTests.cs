/*
 * Drives MyDialogue's handlers the way the dialogue scripts would. 'vars n s' supplies the number
 * and the text a handler reads, and a 'call' runs the handler. The returned log is then searched
 * for 'fungus:' messages and UI text. Each test starts from TestGame.NewGame and checks Cards,
 * GameManager, Battle and the mission steps directly. The Mission helper looks a mission up by
 * name with First, so it throws if no mission matches.
 */
using System.Linq;
using Xunit;
using static TestGame;

public class DialogueTests
{
    static Mission Mission(string name) => Cards.Instance.m_mission.First(m => m.m_name == name);

    [Fact]
    public void NamingTheHeroSetsTheNameAndSpecialNamesGiveGifts()
    {
        var game = TestGame.NewGame();
        game.Play("call MyDialogue NameChange");
        Assert.True(MyDialogue.Instance.PanelGameStart.activeInHierarchy);
        // An empty name only shows the prompt: the panel stays open and no NameConfirm message is
        // sent.
        string empty = game.Play("call MyDialogue NameConfirm");
        Assert.Contains("请输入姓名！", empty);
        Assert.DoesNotContain("fungus: NameConfirm", empty);
        Assert.True(MyDialogue.Instance.PanelGameStart.activeInHierarchy);

        // The name is typed into child 2 of the start panel. A valid name is stored in Cards and
        // in the player's text, and it closes the panel. This particular name also adds one copy
        // of a skill item.
        string named = game.Play("set MyDialogue.PanelGameStart/2 text 乔峰", "call MyDialogue NameConfirm");
        Assert.Contains("fungus: NameConfirm", named);
        Assert.Equal("乔峰", Cards.Instance.MyName);
        Assert.Equal("乔峰", MyDialogue.Instance.m_player.standardText);
        Assert.Equal(1, Count("降龙十八掌"));
        Assert.False(MyDialogue.Instance.PanelGameStart.activeInHierarchy);

        // A second special name sets money to 8000.
        game.Play("set MyDialogue.PanelGameStart/2 text 孙笑川", "call MyDialogue NameConfirm");
        Assert.Equal(8000, Cards.Instance.MyMoney);
    }

    [Fact]
    public void TheOpeningChoosesACharacterFightsAndStartsTheFirstMission()
    {
        var game = TestGame.NewGame();
        // With 1 as the number, GSChoose0 picks character 1: it gets 10 pieces, is prepared and
        // becomes the acting character. The plot-0 battle then opens against the enemy named in
        // the log.
        string fight = game.Play("vars 1 x", "call MyDialogue GSChoose0");
        Assert.Equal((10, 1), (Cards.Instance.m_character[1].piece, Cards.Instance.m_character[1].prepare));
        Assert.Equal(1, WhatAction.Instance.WHO);
        Assert.Equal(0, Battle.Instance.m_plot);
        Assert.True(Battle.Instance.BattlePanel.activeInHierarchy);
        Assert.Contains("Battle.youname: 火车小混混", fight);

        game = TestGame.NewGame();
        // 30 is added to the clock first, yet after GSChoose1 the clock reads day 0, hour 18. The
        // map entry named just before becomes the current scene.
        game.Play("call GameManager AddTime 30");
        string start = game.Play("set GameManager.MapContent/0 name 火车餐厅", "vars 0 去文苑吃饭", "call MyDialogue GSChoose1");
        Assert.Equal("进行中", Mission("去文苑吃饭").GetStep);
        Assert.Equal((0, 18), (GameManager.Instance.day, GameManager.Instance.time));
        Assert.Equal("火车餐厅", GameManager.Instance.whatscene);
        Assert.Equal(1, Count("破旧的vovo手机"));
        Assert.Equal(5000, Cards.Instance.MyMoney);
        Assert.Contains("欢迎进入校园幻想录！", start);
    }

    [Fact]
    public void AcceptingAndCompletingAMissionFillsTheRewardPanel()
    {
        var game = TestGame.NewGame();
        game.Play("vars 0 队友集结：高慷慨", "call MyDialogue FlowAccept");
        Assert.Equal("进行中", Mission("队友集结：高慷慨").GetStep);
        // Completing the mission marks it done and opens the reward panel, where row 1 lists the
        // item reward in its rarity colour.
        string done = game.Play("call MyDialogue FlowComplete");
        Assert.Equal("已完成", Mission("队友集结：高慷慨").GetStep);
        Assert.True(MyDialogue.Instance.MissionReward.activeInHierarchy);
        Assert.Contains("MyDialogue.RewardContent/1/0: <color=white>小还丹</color>*5", done);
        // Clicking row 0 twice collects both rewards, because each click removes the row it takes.
        // The result is 1000 money, five pills and no rows left.
        game.Play("click MyDialogue.RewardContent/0", "click MyDialogue.RewardContent/0");
        Assert.Equal(1000, Cards.Instance.MyMoney);
        Assert.Equal(5, Count("小还丹"));
        Assert.Equal(0, MyDialogue.Instance.RewardContent.transform.childCount);

        // Completing with number 1 and collecting the first reward raises that NPC's feeling to 2.
        game.Play("vars 1 去文苑吃饭", "call MyDialogue FlowComplete", "click MyDialogue.RewardContent/0");
        Assert.Equal(2, Npc("高慷慨").m_feeling);

        // Here the equipment reward is row 1, and the 1.2-second wait lets the drawn piece reach
        // myequip as a lime piece.
        game.Play("vars 0 开学第一会", "call MyDialogue FlowComplete", "click MyDialogue.RewardContent/1", "wait 1.2");
        Assert.Equal(("背心", "lime"), (Cards.Instance.myequip[0].m_name, Cards.Instance.myequip[0].m_rarity));

        // After completion a bounty goes back to not accepted, so it can be taken again, and its
        // reward row raises fame to 2.
        game.Play("vars 0 赏金：火车小混混", "call MyDialogue FlowAccept", "call MyDialogue FlowComplete", "click MyDialogue.RewardContent/1");
        Assert.Equal("未接受", Mission("赏金：火车小混混").GetStep);
        Assert.Equal(2, Cards.Instance.MyFame);
    }

    [Fact]
    public void TheChangeHandlersChangeWhatTheyName()
    {
        var game = TestGame.NewGame();
        game.Play("set GameManager.MapContent/0 name 樱园");
        var cards = Cards.Instance;
        // Good and fame take the number as it is, including a negative one.
        game.Play("vars -20 x", "call MyDialogue ChangeGood", "vars 7 x", "call MyDialogue ChangeFame");
        Assert.Equal((-20, 7), (cards.MyGood, cards.MyFame));
        string feeling = game.Play("vars -3 夏少年", "call MyDialogue ChangeFeeling");
        Assert.Contains("夏少年</color>好感度-3", feeling);
        Assert.Equal(-3, Npc("夏少年").m_feeling);
        // Money changes add up: 500 and then -200 leaves 300.
        game.Play("vars 500 x", "call MyDialogue ChangeMoney", "vars -200 x", "call MyDialogue ChangeMoney");
        Assert.Equal(300, cards.MyMoney);
        game.Play("vars 2 小还丹", "call MyDialogue ChangeItem");
        Assert.Equal(2, Count("小还丹"));
        game.Play("vars 0 樱园", "call MyDialogue ChangeScene");
        Assert.Equal("樱园", GameManager.Instance.whatscene);
        game.Play("vars 0 大东门小混混", "call MyDialogue ChangeBattle");
        Assert.Equal("大东门小混混", Battle.Instance.YName);

        // The number works as an hour to move to, not an amount to add. Hour 10 stays on day 0,
        // and hour 8 after that rolls over to day 1 instead of giving 18.
        game.Play("vars 10 x", "call MyDialogue ChangeTime");
        Assert.Equal((10, 0), (GameManager.Instance.time, GameManager.Instance.day));
        game.Play("vars 8 x", "call MyDialogue ChangeTime");
        Assert.Equal((8, 1), (GameManager.Instance.time, GameManager.Instance.day));
    }

    [Fact]
    public void MissionCheckCountsAndUsesUpTheProofs()
    {
        var game = TestGame.NewGame();
        // Without proofs the check sends the unfinished message. With six proofs it completes and
        // one is left, so it uses five.
        Assert.Contains("fungus: 比赛老师未完", game.Play("vars 0 集体任务：小试牛刀", "call MyDialogue MissionCheck"));
        game.Play("vars 6 火车小混混证明", "call MyDialogue ChangeItem");
        Assert.Contains("fungus: 集体1完成", game.Play("vars 0 集体任务：小试牛刀", "call MyDialogue MissionCheck"));
        Assert.Equal(1, Count("火车小混混证明"));
    }

    [Fact]
    public void TeamChecksAnswerWhetherTheTeamIsComplete()
    {
        var game = TestGame.NewGame();
        // A character counts as gathered once its piece count is 10, and the second TeamCheck
        // reuses the name set earlier through vars. TeamsCheck needs characters 0 to 3 all
        // gathered.
        Assert.Contains("fungus: 高慷慨不齐", game.Play("vars 0 高慷慨", "call MyDialogue TeamCheck"));
        Cards.Instance.m_character[0].piece = 10;
        Assert.Contains("fungus: 高慷慨集齐", game.Play("call MyDialogue TeamCheck"));
        Assert.Contains("fungus: 队员不齐", game.Play("call MyDialogue TeamsCheck"));
        for (int i = 1; i < 4; i++) Cards.Instance.m_character[i].piece = 10;
        Assert.Contains("fungus: 队员集齐", game.Play("call MyDialogue TeamsCheck"));
    }

    [Fact]
    public void StealingBooksTakesEachBookOnceThenTheHiddenEnding()
    {
        var game = TestGame.NewGame();
        string[] books = { "易筋经", "拈花指", "金瓶梅", "海底两万里" };
        // Calls StealBook up to 400 times until all four books are taken. Each call must end in
        // one of the four books, an ordinary outcome or being caught.
        for (int i = 0; i < 400 && MyDialogue.Instance.stealbooks.Count < 4; i++)
        {
            string shown = game.Play("call MyDialogue StealBook");
            Assert.Matches("fungus: 顺书(易筋经|拈花指|金瓶梅|海底两万里|日常|被抓)\n", shown);
        }
        Assert.Equal(books.OrderBy(b => b), MyDialogue.Instance.stealbooks.OrderBy(b => b));
        // Once all four books are held, 40 more calls must reach the hidden ending at least once
        // and never hand out a book again.
        string later = string.Concat(Enumerable.Range(0, 40).Select(_ => game.Play("call MyDialogue StealBook")));
        Assert.Contains("fungus: 顺书隐藏", later);
        Assert.DoesNotContain(books, b => later.Contains("顺书" + b));
    }
}
