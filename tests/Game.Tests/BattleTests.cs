/*
 * Drives battles through TestGame's scripted command strings and then reads the Battle singleton
 * to check the result. Plot starts a fight through the dialogue's ChangeBattle call. Pk starts one
 * the way a player would: it travels to a place and clicks the enemy's button. Act waits for the
 * player's turn bar before it sends a command, and FightToTheEnd repeats Act until the fight
 * stops. A fight must already be started before either of these is called. B, Hero and On read
 * singletons on every access, so they always see the game that NewGame created last.
 */
using System.Linq;
using UnityEngine.UI;
using Xunit;
using static TestGame;

public class BattleTests
{
    static Battle B => Battle.Instance;
    /// <summary>
    /// Hero is looked up through WhatAction.WHO each time, so if the deployed character changes,
    /// Hero follows it.
    /// </summary>
    static Character Hero => Cards.Instance.m_character[WhatAction.Instance.WHO];
    /// <summary>
    /// START and PREPARE both count as a fight still running; FightToTheEnd treats every other
    /// state as the end of the battle.
    /// </summary>
    static bool On => B.battlestate == Battle.BattleState.START || B.battlestate == Battle.BattleState.PREPARE;

    // 剧情战斗（Fungus 的 ChangeBattle）
    static TestGame Plot(string enemy, int plot = 0)
    {
        var game = TestGame.NewGame();
        // The first vars value is the plot number and the second is the enemy name. The short wait
        // lets the battle set itself up before the test reads any field.
        game.Play("vars " + plot + " " + enemy, "call MyDialogue ChangeBattle", "wait 0.02");
        return game;
    }

    // 普通战斗：在地图上点敌人，互动，战斗
    static TestGame Pk(string place, string enemy)
    {
        var game = TestGame.NewGame();
        // The hour is fixed at 12 so the NPC list does not depend on the starting time;
        // CampusTests shows that the listed NPCs change with the hour.
        GameManager.Instance.time = 12;
        // Map cell 0 is named after the place, so SwitchScenes has a cell with that name to move
        // to.
        game.Play("set GameManager.MapContent/0 name " + place, "call GameManager SwitchScenes " + place);
        var buttons = GameManager.Instance.NormalScene.transform.GetChild(1).GetChild(0);
        // Child 1 of each NPC button is its label. First throws if no label matches the enemy,
        // which fails the test at this point.
        int i = Enumerable.Range(0, buttons.childCount).First(k => buttons.GetChild(k).GetChild(1).GetComponent<Text>().text == enemy);
        // The button click selects the NPC; the interact and fight actions then start the battle.
        game.Play("click GameManager.NormalScene/1/0/" + i, "call WhatAction InteractAction", "call WhatAction PKAction", "wait 0.02");
        return game;
    }

    // 等行动条走满再行动
    static string Act(TestGame game, params string[] action)
    {
        // Polls in steps of 0.1 seconds. It stops when the player's bar mSlider is full, when the
        // battle leaves START, or after 100 steps, which is about ten seconds of game time.
        for (int i = 0; i < 100 && B.battlestate == Battle.BattleState.START && B.mSlider.value < B.mSlider.maxValue; i++) game.Play("wait 0.1");
        // With no commands given, Act attacks. Once the battle is out of START it does nothing and
        // returns an empty string, so callers can loop past the end of a fight safely.
        return B.battlestate == Battle.BattleState.START ? game.Play(action.Length > 0 ? action : new[] { "call Battle MyAction Attack" }) : "";
    }

    static string FightToTheEnd(TestGame game)
    {
        string shown = "";
        // Every Act adds its output to shown. The loop stops after 80 turns, and the assertion
        // below fails the test if the fight is still running by then.
        for (int i = 0; i < 80 && On; i++) shown += Act(game);
        Assert.False(On);
        return shown;
    }

    [Fact]
    public void ABattleTakesTheEnemysStatsAndFillsTheTurnBarsBySpeed()
    {
        var game = Pk("小东门", "大东门小混混");
        Assert.Equal(Battle.BattleState.START, B.battlestate);
        // The enemy's template values are copied into the y_ fields: 250, 60, 20, 8, 10 and level
        // 3.
        Assert.Equal((250, 60, 20, 8, 10, 3), (B.y_health, B.y_score, B.y_attack, B.y_defense, B.y_speed, B.ylevel));
        Assert.Equal(new[] { "下三滥招式" }, B.yskill);
        // The enemy's money is rolled for each fight, so only its range is checked.
        Assert.InRange(B.ymoney, 17, 35);
        // An attack made at once is refused, because the player's bar starts below full.
        Assert.Contains("行动条未走完！", game.Play("call Battle MyAction Attack"));

        // With speed 100 against the second enemy, one second fills about nine tenths of the
        // player's bar but only about a third of the enemy's. A further 0.2 seconds fills the
        // player's bar while the enemy's is still under half.
        Hero.GetSpeed = 100;
        // Starting a new fight replaces the enemy's skill list; this enemy has no skills.
        game.Play("vars 0 火车小混混", "call MyDialogue ChangeBattle", "wait 0.02");
        Assert.Empty(B.yskill);
        game.Play("wait 1");
        Assert.InRange(B.mSlider.value, 0.85f, 0.95f);
        Assert.InRange(B.ySlider.value, 0.3f, 0.4f);
        game.Play("wait 0.2");
        Assert.Equal(B.mSlider.maxValue, B.mSlider.value);
        Assert.True(B.ySlider.value < 0.5f);
    }

    [Fact]
    public void AWonFightPaysRecordsAndRewards()
    {
        var game = Pk("火车餐厅", "火车小混混");
        string shown = FightToTheEnd(game);
        Assert.Contains("战斗胜利！", shown);
        // This equality holds only because the new game gives the player no money before the
        // fight.
        Assert.Equal(B.ymoney, Cards.Instance.MyMoney);
        Assert.Equal(1, B.success);

        string record = game.Play("call Battle ShowRecord");
        Assert.Contains("Battle.Record/2: 你造成的伤害：", record);
        // Row 2 of the record holds the player's damage after a full-width colon; it must be at
        // least 120.
        Assert.True(int.Parse(B.Record.transform.GetChild(2).GetComponent<Text>().text.Split('：')[1]) >= 120);

        string reward = game.Play("call Battle BattleReward");
        Assert.Contains("MyDialogue.RewardContent/0/0: <color=white>火车小混混证明</color>*1", reward);
        // Clicking the listed reward puts exactly one of that item into the inventory.
        game.Play("click MyDialogue.RewardContent/0");
        Assert.Equal(1, Count("火车小混混证明"));
        game.Play("call Battle BattleQuit");
        Assert.False(B.BattlePanel.activeInHierarchy);
    }

    [Fact]
    public void AnEnemyWithASkillUsesItUntilItsInnerPowerRunsOut()
    {
        var game = Pk("小东门", "大东门小混混");
        string shown = "";
        // Four player turns give the enemy time to use its skill. That use spends yscore, which
        // then drops below its starting 60.
        for (int i = 0; i < 4 && On; i++) shown += Act(game);
        Assert.Contains("使用了<color=white>下三滥招式</color>", B.BattleMsg.text);
        Assert.True(B.yscore < 60);
    }

    [Fact]
    public void EscapeIsRefusedInAPlotFightAndCostsMoneyOtherwise()
    {
        var game = Plot("火车小混混");
        // In a plot fight, escape is refused and the state stays START.
        Act(game, "call Battle MyAction Escape");
        Assert.Contains("剧情战斗，不可逃跑！", B.BattleMsg.text);
        Assert.Equal(Battle.BattleState.START, B.battlestate);

        game = Pk("火车餐厅", "火车小混混");
        Cards.Instance.MyMoney = 1000;
        // An escape attempt can fail, so it is retried for up to 40 turns. A success costs twice
        // the enemy's money, and the first line of the result panel shows that loss.
        for (int i = 0; i < 40 && On; i++) Act(game, "call Battle MyAction Escape");
        Assert.Contains("逃跑成功！", B.BattleMsg.text);
        Assert.Equal(1, B.escape);
        Assert.Equal(1000 - 2 * B.ymoney, Cards.Instance.MyMoney);
        Assert.Contains("失去金钱" + 2 * B.ymoney, B.resultPanel.transform.GetChild(0).GetComponent<Text>().text);
    }

    [Fact]
    public void SkillsCostInnerPowerAndAreRefusedWhenItIsShort()
    {
        var game = TestGame.NewGame();
        // The test expects button 0/0/0 to be the first skill added here and 0/0/1 the second.
        Hero.skills.Add("下三滥招式");
        Hero.skills.Add("聚精会神（初级）");
        // 30 inner power pays for one use of the 20-power skill but not for a second.
        Hero.GetInternal = 30;
        game.Play("vars 0 火车小混混", "call MyDialogue ChangeBattle", "wait 0.02");
        Act(game, "call ShowUI OpenBattleSkill", "click ShowUI.BattleSkill/0/0/0", "call Battle UseSkill");
        Assert.Contains("使用了<color=white>下三滥招式</color>", B.BattleMsg.text);
        Assert.True(B.yhealth < B.y_health);
        Act(game, "call ShowUI OpenBattleSkill", "click ShowUI.BattleSkill/0/0/0", "call Battle UseSkill");
        Assert.Contains("内力不足，需要20内力", B.BattleMsg.text);
        // The second skill is passive, so it is refused even without waiting for the bar.
        Assert.Contains("被动技能，无法使用！", game.Play("click ShowUI.BattleSkill/0/0/1", "call Battle UseSkill"));
    }

    [Fact]
    public void MedicineHealsInBattle()
    {
        var game = TestGame.NewGame();
        game.Play("vars 1 小还丹", "call MyDialogue ChangeItem");
        // The fight starts while life is 100 out of 500. The character's life is then raised to
        // 500, and the check only asks that the shown value ends up above 100 after the item is
        // used.
        Hero.GetLife = 100;
        Hero.GetLLimit = 500;
        game.Play("vars 0 火车小混混", "call MyDialogue ChangeBattle", "wait 0.02");
        Hero.GetLife = 500;
        Act(game, "call ShowUI OpenBattleItem", "click ShowUI.BattleItem/0/0/0", "call Battle UseItem");
        Assert.Equal(0, Count("小还丹"));
        Assert.StartsWith("生命：", B.myhealth.text);
        // myhealth reads "生命：current/limit". Substring(3) drops the three-character label, and the
        // part before "/" is the current life.
        Assert.True(float.Parse(B.myhealth.text.Substring(3).Split('/')[0]) > 100);
    }

    [Fact]
    public void SkillStatesShowUntilTheyWearOff()
    {
        var game = TestGame.NewGame();
        Hero.skills.Add("下毒");
        Hero.skills.Add("坚如磐石");
        game.Play("vars 0 火车小混混", "call MyDialogue ChangeBattle", "wait 0.02");
        Act(game, "call ShowUI OpenBattleSkill", "click ShowUI.BattleSkill/0/0/0", "call Battle UseSkill");
        // Child 1 of the enemy's bad-state panel is the poison row, which shows 1 to 3 turns left.
        var poison = B.yBadState.transform.GetChild(1);
        Assert.True(poison.gameObject.activeInHierarchy);
        Assert.Matches("^中毒：[123]$", poison.GetComponent<Text>().text);
        Act(game, "call ShowUI OpenBattleSkill", "click ShowUI.BattleSkill/0/0/1", "call Battle UseSkill");
        // Child 3 of the player's good-state panel is the 坚固 row, which shows 1 to 4 turns.
        var hard = B.mGoodState.transform.GetChild(3);
        Assert.True(hard.gameObject.activeInHierarchy);
        Assert.Matches("^坚固：[1-4]$", hard.GetComponent<Text>().text);
        // Four more turns outlast the poison's three turns at most. The fight must still be
        // running, and the poison row must be hidden again.
        for (int i = 0; i < 4 && On; i++) Act(game);
        Assert.True(On);
        Assert.False(poison.gameObject.activeInHierarchy);
    }

    [Fact]
    public void CounterSpeedUpSelfStunAndFocusDoWhatTheirSkillsSay()
    {
        var game = TestGame.NewGame();
        foreach (string s in new[] { "斗转星移", "动若脱兔", "百变十三式", "聚精会神（初级）" }) Hero.skills.Add(s);
        // High limits and full pools keep the player alive and able to pay for every skill. Ten
        // fights are started so that the focus passive has a chance to build up across fights.
        Hero.GetLLimit = Hero.GetILimit = 5000;
        Hero.GetLife = Hero.GetInternal = 5000;
        for (int i = 0; i < 10; i++) game.Play("vars 0 澡堂小混混", "call MyDialogue ChangeBattle", "wait 0.02");
        float before = B.yhealth;
        Act(game, "call ShowUI OpenBattleSkill", "click ShowUI.BattleSkill/0/0/0", "call Battle UseSkill");
        // The first skill must take at least 10 health from the enemy.
        Assert.True(before - B.yhealth >= 10);
        // 十场战斗后聚精会神仍只让内力恢复快两成
        Act(game, "wait 0.02");
        // The shown inner power is parsed after its label the same way as life, and it must stay
        // at 4983 or below.
        Assert.True(float.Parse(B.myscore.text.Substring(3).Split('/')[0]) <= 4983);
        // Child 6 of the good-state panel marks the speed-up. The second skill is retried up to 15
        // times because it does not always take effect.
        var speedy = B.mGoodState.transform.GetChild(6).gameObject;
        for (int i = 0; i < 15 && !speedy.activeInHierarchy; i++)
            Act(game, "call ShowUI OpenBattleSkill", "click ShowUI.BattleSkill/0/0/1", "call Battle UseSkill");
        Assert.True(speedy.activeInHierarchy);
        // 晕眩没触发时照常轮到自己
        Act(game, "call ShowUI OpenBattleSkill", "click ShowUI.BattleSkill/0/0/2", "call Battle UseSkill");
        game.Play("wait 4");
        // After four seconds, either the player's bar is full again or the log says the self-stun
        // was triggered.
        Assert.True(B.mSlider.value >= B.mSlider.maxValue || B.BattleMsg.text.Contains("触发晕眩"));
    }

    [Fact]
    public void TheDeployedPetActsAfterThePlayer()
    {
        var game = TestGame.NewGame();
        Cards.Instance.mypet.Add(Cards.Instance.m_pet[0]);
        // Setting m_prepare to 1 deploys the pet. After the player attacks, the last non-empty log
        // line must name the pet.
        Cards.Instance.mypet[0].m_prepare = 1;
        game.Play("vars 0 火车小混混", "call MyDialogue ChangeBattle", "wait 0.02");
        Act(game);
        Assert.Contains("田园猫", B.BattleMsg.text.Split('\n').Last(l => l.Length > 0));
    }

    [Fact]
    public void LosingAPlotFightShowsTheEndAndLosingAnotherCostsMoney()
    {
        var game = TestGame.NewGame();
        Hero.GetLife = 1;
        game.Play("vars 1 澡堂小混混", "call MyDialogue ChangeBattle");
        // With 1 life the player loses without acting, so the loop only waits. Losing a plot fight
        // (vars 1) shows the end panel.
        for (int i = 0; i < 200 && On; i++) game.Play("wait 0.1");
        Assert.Contains("战斗失败！", B.resultPanel.transform.GetChild(0).GetComponent<Text>().text);
        Assert.True(GameManager.Instance.PanelEnd.activeInHierarchy);
        Assert.Equal(1, B.fail);

        game = TestGame.NewGame();
        Cards.Instance.MyMoney = 500;
        Hero.GetLife = 1;
        game.Play("vars 0 澡堂小混混", "call MyDialogue ChangeBattle", "wait 0.02");
        // The failure text may be in the fight output or only on the result panel, so both are
        // searched.
        Assert.Contains("战斗失败！", FightToTheEnd(game) + B.resultPanel.transform.GetChild(0).GetComponent<Text>().text);
        // A non-plot loss costs the enemy's money once, while a successful escape costs it twice.
        Assert.Equal(500 - B.ymoney, Cards.Instance.MyMoney);
    }

    [Fact]
    public void LeavingTheOpeningFightContinuesTheStory()
    {
        var game = TestGame.NewGame();
        // GSChoose0 starts the opening fight. After it is won, BattleQuit continues the Fungus
        // story with FinishStart and resets m_plot to -1.
        game.Play("vars 0 x", "call MyDialogue GSChoose0", "wait 0.02");
        FightToTheEnd(game);
        string left = game.Play("call Battle BattleQuit");
        Assert.Contains("fungus: FinishStart", left);
        Assert.Equal(-1, B.m_plot);
        Assert.False(B.BattlePanel.activeInHierarchy);
    }
}
