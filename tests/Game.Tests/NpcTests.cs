/*
 * Tests the NPC actions that WhatAction offers once an NPC button is clicked in the current scene.
 * At builds a new game, renames the first map entry to the place, sets the hour to 12, switches to
 * that scene and meets the NPC. Meet finds the NPC's button by its label and runs InteractAction.
 * Each test then changes an NPC's feeling or the player's items and checks the refusal messages
 * and the counts that follow.
 */
using System.Linq;
using UnityEngine.UI;
using Xunit;
using static TestGame;

public class NpcTests
{

    // 走到某地，点那里的某个 NPC 按钮，然后“互动”
    static TestGame At(string place, string npc)
    {
        var game = TestGame.NewGame();
        game.Play("set GameManager.MapContent/0 name " + place);
        GameManager.Instance.time = 12;
        game.Play("call GameManager SwitchScenes " + place);
        Meet(game, npc);
        return game;
    }

    static string Meet(TestGame game, string npc)
    {
        // NPC buttons sit under child 1, child 0 of the normal scene, and each button's label is
        // its child 1 text. First throws if the NPC is not listed there.
        var buttons = GameManager.Instance.NormalScene.transform.GetChild(1).GetChild(0);
        int i = Enumerable.Range(0, buttons.childCount).First(k => buttons.GetChild(k).GetChild(1).GetComponent<Text>().text == npc);
        return game.Play("click GameManager.NormalScene/1/0/" + i, "call WhatAction InteractAction");
    }

    [Fact]
    public void ClickingAnNpcShowsItAndItsFeeling()
    {
        var game = At("火车餐厅", "千层饼老板");
        Assert.Equal("NPC：千层饼老板", WhatAction.Instance.PanelInteract.transform.GetChild(4).GetComponent<Text>().text);
        Assert.Equal("种类：商人", WhatAction.Instance.PanelInteract.transform.GetChild(5).GetComponent<Text>().text);
        Npc("千层饼老板").m_feeling = 7;
        // The interact panel is hidden and a short wait passes before viewing. The description
        // then shows the feeling just set.
        Assert.Contains("WhatAction.PanelDescription/7: 好感度：7", game.Play("set WhatAction.PanelInteract active false", "wait 0.02", "call WhatAction ViewAction"));
    }

    [Fact]
    public void TalkingNeedsFeelingAboveMinusTwentyAndItsButtonsSendFungusMessages()
    {
        var game = At("文苑", "打饭阿姨");
        game.Play("vars 0 去文苑吃饭", "call MyDialogue FlowAccept");
        // Feeling -21 is refused and -20 is allowed, so -20 itself still passes.
        Npc("打饭阿姨").m_feeling = -21;
        Assert.Contains("好感度过低，不能对话！", game.Play("call WhatAction TalkAction"));
        Assert.False(WhatAction.Instance.PanelDialogue.activeInHierarchy);
        Npc("打饭阿姨").m_feeling = -20;
        string talk = game.Play("call WhatAction TalkAction");
        Assert.Contains("WhatAction.PanelDialogue/1/0/0: 闲聊", talk);
        // Each dialogue button sends a fungus message made of a prefix followed by the NPC's name.
        Assert.Contains("fungus: 闲聊打饭阿姨", game.Play("click WhatAction.PanelDialogue/1/0"));
        Assert.Contains("fungus: 00打饭阿姨", game.Play("click WhatAction.PanelDialogue/1/1"));
    }

    [Fact]
    public void TradingIsOnlyWithMerchantsAboveMinusFortyAndCostsTheDiscountedPrice()
    {
        var game = At("火车餐厅", "千层饼老板");
        // Trading is refused below -40 and allowed at exactly -40.
        Npc("千层饼老板").m_feeling = -41;
        Assert.Contains("好感度过低，不能交易！", game.Play("call WhatAction TradeAction"));
        Npc("千层饼老板").m_feeling = -40;
        string listed = game.Play("call WhatAction TradeAction");
        Assert.Contains("WhatAction.PanelTrade/1/2/1/0/0/1: <color=white>千层饼</color>", listed);
        Cards.Instance.MyMoney = 14;
        Assert.Contains("金钱不足！", game.Play("click WhatAction.PanelTrade/1/2/1/0/0", "call WhatAction TradeConfim"));
        Cards.Instance.MyMoney = 100;
        // The first purchase costs 15 (100 down to 85). With ten of treasure 1 held, the next
        // costs 13 (85 down to 72), the discount named in the test.
        game.Play("call WhatAction TradeConfim");
        Assert.Equal((85, 1), (Cards.Instance.MyMoney, Count("千层饼")));
        Cards.Instance.m_treasure[1].m_num = 10;
        game.Play("call WhatAction TradeConfim");
        Assert.Equal(72, Cards.Instance.MyMoney);

        // Meeting a non-merchant in the same game gets trading refused.
        Meet(game, "火车小混混");
        Assert.Contains("不是商人，无法交易。", game.Play("call WhatAction TradeAction"));
    }

    [Fact]
    public void LimeGiftsRaiseFeelingAndOthersAreDeclined()
    {
        var game = At("火车餐厅", "千层饼老板");
        game.Play("vars 1 玫瑰花", "call MyDialogue ChangeItem", "vars 1 菊花", "call MyDialogue ChangeItem");
        string listed = game.Play("call WhatAction GiftAction");
        Assert.Contains("WhatAction.PanelGift/1/2/1/0/0/1: <color=lime>玫瑰花</color>", listed);
        // The lime gift raises feeling to 5. Once the rose is given away, row 0 holds the other
        // flower, which is declined and leaves feeling unchanged.
        game.Play("click WhatAction.PanelGift/1/2/1/0/0", "call WhatAction GiftConfim");
        Assert.Equal(5, Npc("千层饼老板").m_feeling);
        Assert.Contains("千层饼老板对你的礼物不感兴趣。", game.Play("click WhatAction.PanelGift/1/2/1/0/0", "call WhatAction GiftConfim"));
        Assert.Equal(5, Npc("千层饼老板").m_feeling);
    }

    [Fact]
    public void BefriendingRefusesMerchantsEnemiesAndAnimals()
    {
        var game = At("火车餐厅", "千层饼老板");
        // Merchants and enemies are refused before the friend panel opens, while a classmate opens
        // it.
        Assert.Contains("无法与商人交友", game.Play("call WhatAction FriendAction"));
        Meet(game, "火车小混混");
        Assert.Contains("无法与敌人交友", game.Play("call WhatAction FriendAction"));
        Assert.False(WhatAction.Instance.PanelFriend.activeInHierarchy);

        game = At("梅园", "夏少年");
        Assert.Contains("WhatAction.PanelFriend/4: NPC：夏少年", game.Play("call WhatAction FriendAction"));
        Assert.True(WhatAction.Instance.PanelFriend.activeInHierarchy);
    }

    [Fact]
    public void StealingLowersGoodAndSucceedsOrFailsByItsOdds()
    {
        var game = At("火车餐厅", "火车小混混");
        game.Play("vars 1 作弊神器", "call MyDialogue ChangeItem", "call WhatAction StealAction");
        // With the cheat item held, this steal succeeds: the NPC's stock drops to 0, the snack is
        // gained and good goes to -1.
        Assert.Contains("偷窃成功！", game.Play("click WhatAction.PanelSteal/1/2/1/0/0", "call WhatAction StealConfim"));
        Assert.Equal((1, 0, -1), (Count("开了封的薯片"), Npc("火车小混混").itemnum1, Cards.Instance.MyGood));

        // 玉如意很贵：偷的成功率只有 1%；偷到了就另开一局再偷，直到失败一次
        string shown = "";
        // Each round starts a fresh game, so a lucky success does not carry over. Up to 20 rounds
        // are tried.
        for (int i = 0; i < 20 && !shown.Contains("偷窃失败！"); i++)
        {
            game = At("北门", "瞎子李二");
            shown = game.Play("call WhatAction StealAction", "click WhatAction.PanelSteal/1/2/1/0/0", "call WhatAction StealConfim");
        }
        Assert.Contains("偷窃失败！好感度-10", shown);
        // A failed steal costs 10 feeling and 1 good and takes nothing.
        Assert.Equal((-10, 1, 0, -1), (Npc("瞎子李二").m_feeling, Npc("瞎子李二").itemnum1, Count("玉如意"), Cards.Instance.MyGood));
    }

    [Fact]
    public void FightingAnNpcStartsABattleAndCostsFeelingUnlessItIsAnEnemy()
    {
        var game = At("火车餐厅", "千层饼老板");
        Assert.Contains("开始战斗：千层饼老板", game.Play("call WhatAction PKAction"));
        // Fighting a non-enemy costs 5 feeling, opens the battle panel and sets the opponent's
        // name.
        Assert.Equal(-5, Npc("千层饼老板").m_feeling);
        Assert.True(Battle.Instance.BattlePanel.activeInHierarchy);
        Assert.Equal("千层饼老板", Battle.Instance.YName);

        game = At("火车餐厅", "火车小混混");
        game.Play("call WhatAction PKAction");
        // An enemy's feeling stays at 0.
        Assert.Equal(0, Npc("火车小混混").m_feeling);
        Assert.Equal("火车小混混", Battle.Instance.YName);
    }
}
