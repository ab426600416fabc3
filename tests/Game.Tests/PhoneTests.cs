/*
 * Tests the phone apps through MyPhone handlers and UI clicks: opening the phone, keyword search,
 * the taxi, food ordering, the shop search and the memory card game. Faces groups the card board's
 * children by name, which is the card value, so each value maps to the indices of its two cards.
 * Timings are checked by waiting just short of each delay and then just past it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TestGame;

public class PhoneTests
{
    static void Give(TestGame game, string item, int n = 1) => game.Play("vars " + n + " " + item, "call MyDialogue ChangeItem");

    // 记忆卡牌：牌面 -> 这一对牌的下标
    static Dictionary<string, int[]> Faces(Transform board) =>
        Enumerable.Range(0, board.childCount).GroupBy(i => board.GetChild(i).name).ToDictionary(g => g.Key, g => g.ToArray());

    [Fact]
    public void ThePhoneOpensAfterItsModelsDelayAndNotWithoutOne()
    {
        var game = TestGame.NewGame();
        var phone = ShowUI.Instance.PanelPhone;
        // Opening is refused when no phone is held. The old phone opens after about 7 seconds and
        // the other phone after about 2.
        Assert.Contains("没有手机", game.Play("call ShowUI OpenPhone"));
        Give(game, "破旧的vovo手机");
        game.Play("call ShowUI OpenPhone", "wait 6.9");
        Assert.False(phone.activeInHierarchy);
        game.Play("wait 0.15");
        Assert.True(phone.activeInHierarchy);
        phone.SetActive(false);
        Give(game, "花为手机");
        game.Play("call ShowUI OpenPhone", "wait 1.9");
        Assert.False(phone.activeInHierarchy);
        game.Play("wait 0.15");
        Assert.True(phone.activeInHierarchy);
    }

    [Fact]
    public void BaiduAnswersTheKeywordsItKnows()
    {
        var game = TestGame.NewGame();
        string shown = game.Play("set MyPhone.Baidu/2 text 技能设定", "call MyPhone BaiduConfim");
        Assert.Contains("MyPhone.Baidu/5/0/0: 技能分强攻、辅助、综合三系，每名角色最多可装备10个技能。", shown);
        game.Play("set MyPhone.Baidu/2 text 不知道", "call MyPhone BaiduConfim");
        // An unknown keyword clears the answer text.
        Assert.Equal("", game.Host.Find("MyPhone.Baidu/5/0/0").GetComponent<Text>().text);
    }

    [Fact]
    public void TheTaxiPricesTheDestinationThenDrivesThere()
    {
        var game = TestGame.NewGame();
        // The opening choice sets the scene, and then the phone panel is set active so the taxi
        // panel can be used.
        game.Play("set GameManager.MapContent/0 name 火车餐厅", "vars 0 去文苑吃饭", "call MyDialogue GSChoose1", "set ShowUI.PanelPhone active true");
        Cards.Instance.MyMoney = 100;
        // Slider value 1 prices the trip at 200 for one hour. 100 money is too little, while 1000
        // leaves 800 and the phone closes behind a progress bar.
        string priced = game.Play("set MyPhone.DiDi active true", "set MyPhone.DiDi/3 value 1");
        Assert.Contains("MyPhone.DiDi/4/2: 1小时200金钱", priced);
        Assert.Contains("金钱不足！", game.Play("call MyPhone DiDiConfim"));
        Cards.Instance.MyMoney = 1000;
        game.Play("call MyPhone DiDiConfim");
        Assert.Equal(800, Cards.Instance.MyMoney);
        Assert.False(ShowUI.Instance.PanelPhone.activeInHierarchy);
        Assert.True(GameManager.Instance.ProgressBar.activeInHierarchy);
        // The scene changes only after the progress bar runs, between 1.3 and 1.5 seconds, and the
        // clock ends at hour 20.
        game.Play("wait 1.3");
        Assert.Equal("火车餐厅", GameManager.Instance.whatscene);
        string arrived = game.Play("wait 0.2");
        Assert.Contains("你来到了省立医院", arrived);
        Assert.Equal("省立医院", GameManager.Instance.whatscene);
        Assert.Equal(20, GameManager.Instance.time);
    }

    [Fact]
    public void OrderingFoodBuysOneWhenMoneyAllows()
    {
        var game = TestGame.NewGame();
        Assert.Contains("金钱不足！", game.Play("call MyPhone PurchaseConfim 炸鸡"));
        Cards.Instance.MyMoney = 100;
        // The food costs 90, so 100 money leaves 10.
        Assert.Contains("购买成功！", game.Play("call MyPhone PurchaseConfim 炸鸡"));
        Assert.Equal((10, 1), (Cards.Instance.MyMoney, Count("炸鸡")));
    }

    [Fact]
    public void TheShopFindsTheTypedItemAndBuysIt()
    {
        var game = TestGame.NewGame();
        // Empty and unknown names are refused. A found item shows its name and price 90, and
        // buying it takes 90. A second buy with 10 left fails, and 手帕 staying at 0 checks that
        // nothing else was bought.
        Assert.Contains("请输入商品名称！", game.Play("call MyPhone SearchAction"));
        Assert.Contains("查无此商品！", game.Play("set MyPhone.JD/1 text 没这个", "call MyPhone SearchAction"));
        string found = game.Play("set MyPhone.JD/1 text 炸鸡", "call MyPhone SearchAction");
        Assert.Contains("MyPhone.JD/10/0: 名称：<color=white>炸鸡</color>", found);
        Assert.Contains("MyPhone.JD/10/2: 价格：90", found);
        Cards.Instance.MyMoney = 100;
        game.Play("call MyPhone SearchConfim");
        Assert.Equal((10, 1, 0), (Cards.Instance.MyMoney, Count("炸鸡"), Count("手帕")));
        Assert.Contains("金钱不足！", game.Play("call MyPhone SearchConfim"));
    }

    [Fact]
    public void AFailedSearchHidesTheItemFoundBefore()
    {
        var game = TestGame.NewGame();
        var result = game.Host.Find("MyPhone.JD/10");
        game.Play("set ShowUI.PanelPhone active true", "set MyPhone.JD active true", "set MyPhone.JD/1 text 人参", "call MyPhone SearchAction");
        Assert.True(result.activeInHierarchy);
        // A name that only extends a known one is not found, and the earlier result panel is
        // hidden.
        Assert.Contains("查无此商品！", game.Play("set MyPhone.JD/1 text 人参果", "call MyPhone SearchAction"));
        Assert.False(result.activeInHierarchy);
    }

    [Fact]
    public void MemoryCardsKeepPairsCloseMismatchesAndTimeOut()
    {
        var game = TestGame.NewGame();
        var board = game.Host.Get<MyPhone>().Card.transform.GetChild(1);
        // Level 1 deals 12 cards, which is six pairs.
        game.Play("call MyPhone OpenCard", "call MyPhone PlayCard 1", "wait 0.05");
        Assert.Equal(12, board.childCount);
        var byValue = Faces(board);
        bool FaceUp(int i) => board.GetChild(i).GetChild(0).gameObject.activeInHierarchy;

        int[] zero = byValue["0"], one = byValue["1"];
        // On a mismatch, the second card turns back after 0.25 seconds while the first stays
        // chosen, so its partner still completes the pair.
        game.Play("click MyPhone.Card/1/" + one[0], "click MyPhone.Card/1/" + zero[0], "wait 0.25");
        Assert.False(FaceUp(zero[0]));
        game.Play("click MyPhone.Card/1/" + one[1], "wait 0.25");
        Assert.True(FaceUp(one[0]) && FaceUp(one[1]));
        // 错牌还没翻回去时点的第三张照常配对
        game.Play("click MyPhone.Card/1/" + byValue["2"][0], "click MyPhone.Card/1/" + byValue["3"][0], "click MyPhone.Card/1/" + byValue["2"][1], "wait 0.25");
        Assert.True(FaceUp(byValue["2"][1]) && !FaceUp(byValue["3"][0]));

        // Matching the remaining pairs earns nothing until the last pair is done.
        foreach (string v in new[] { "0", "2", "3", "4" })
            game.Play("click MyPhone.Card/1/" + byValue[v][0], "click MyPhone.Card/1/" + byValue[v][1]);
        Assert.Equal(0, Cards.Instance.MyMoney);
        // Completing all six pairs at level 1 pays 15.
        string won = game.Play("click MyPhone.Card/1/" + byValue["5"][0], "click MyPhone.Card/1/" + byValue["5"][1], "wait 0.05");
        Assert.Contains("成功！获得15金钱！", won);
        Assert.Equal(15, Cards.Instance.MyMoney);

        // Level 2 times out between 7.8 and 8.1 seconds, shows the failure and clears the board.
        game.Play("call MyPhone PlayCard 2", "wait 7.8");
        Assert.Equal(12, board.childCount);
        Assert.Contains("失败！", game.Play("wait 0.3"));
        Assert.Equal(0, board.childCount);
    }

    [Fact]
    public void ARestartedRoundPaysOnlyForSixNewPairs()
    {
        var game = TestGame.NewGame();
        var board = game.Host.Get<MyPhone>().Card.transform.GetChild(1);
        void Match(params string[] values)
        {
            var byValue = Faces(board);
            foreach (string v in values) game.Play("click MyPhone.Card/1/" + byValue[v][0], "click MyPhone.Card/1/" + byValue[v][1], "wait 0.05");
        }
        // Three pairs are matched and then level 0 is restarted. The next five pairs pay nothing
        // and the sixth pays 5, so pairs from the abandoned round do not count.
        game.Play("call MyPhone OpenCard", "call MyPhone PlayCard 0", "wait 0.05");
        Match("0", "1", "2");
        game.Play("call MyPhone PlayCard 0", "wait 0.05");
        Match("0", "1", "2", "3", "4");
        Assert.Equal(0, Cards.Instance.MyMoney);
        Match("5");
        Assert.Equal(5, Cards.Instance.MyMoney);
    }
}
