/*
 * Exercises the card shop. It covers buying from each pool, drawing, turning duplicate pieces into
 * money, making equipment by level and rarity, reward equipment made after the progress bar, and
 * the hidden cheat panel. BuyCards takes a pool index, charges that pool's price and sets order.
 * RandomCards makes one draw, and NextCards moves on until the draw screen closes. Where a test
 * only needs a generated piece, it calls CreateEquipment directly.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static TestGame;

public class CardTests
{
    [Fact]
    public void EachPoolHasItsPriceAndShortMoneyIsRefused()
    {
        var game = TestGame.NewGame();
        var cards = Cards.Instance;
        // Pool prices for indexes 0 to 10. Each pool is refused at one below its price and
        // accepted at exactly its price, which leaves 0.
        int[] prices = { 400, 1000, 3000, 1000, 3000, 10000, 30000, 1000, 3000, 10000, 30000 };
        for (int a = 0; a < prices.Length; a++)
        {
            cards.MyMoney = prices[a] - 1;
            Assert.Contains("金钱不足！", game.Play("call Cards BuyCards " + a));
            Assert.Equal(prices[a] - 1, cards.MyMoney);
            cards.MyMoney = prices[a];
            Assert.Contains("购买成功，花费" + prices[a], game.Play("call Cards BuyCards " + a));
            Assert.Equal(0, cards.MyMoney);
            // Pools 6 and 10 set order to 4; every other pool sets it to 2.
            Assert.Equal(a == 6 || a == 10 ? 4 : 2, cards.order);
        }
    }

    [Fact]
    public void CharacterPoolsGivePiecesAndNextCardsStepsThroughTheDraws()
    {
        var game = TestGame.NewGame();
        var cards = Cards.Instance;
        cards.MyMoney = 3000;
        game.Play("call Cards BuyCards 2");
        Assert.True(cards.Total.activeInHierarchy && cards.RandomCardBack.activeInHierarchy);
        // Each draw must show one character's name in its rarity colour and add pieces. After the
        // third NextCards, the draw screen is hidden.
        for (int draw = 0; draw < 3; draw++)
        {
            int before = cards.m_character.Sum(c => c.piece);
            game.Play("call Cards RandomCards");
            Assert.True(cards.RandomCard.activeInHierarchy);
            Assert.Contains(cards.m_character, c => cards.cardname.text.StartsWith("<color=" + c.m_rarity + ">" + c.m_name + "</color>"));
            Assert.True(cards.m_character.Sum(c => c.piece) > before);
            game.Play("call Cards NextCards");
        }
        Assert.False(cards.Total.activeInHierarchy);
    }

    [Fact]
    public void APieceOfAnOwnedCharacterTurnsIntoMoney()
    {
        var game = TestGame.NewGame();
        var cards = Cards.Instance;
        // CheatCharacter gives every character its pieces, so the drawn character is already
        // owned. Buying costs all 400, so any money seen afterwards came from the conversion.
        game.Play("call Cards CheatCharacter");
        cards.MyMoney = 400;
        game.Play("call Cards BuyCards 0");
        string shown = game.Play("call Cards RandomCards");
        Assert.Contains("已拥有人物，转化碎片获得", shown);
        Assert.True(cards.MyMoney >= 100);
    }

    [Fact]
    public void EquipmentPoolsAddANewPieceOfTheirKind()
    {
        var game = TestGame.NewGame();
        var cards = Cards.Instance;
        cards.MyMoney = 2000;
        // Pool 3 gives a 装备 piece and pool 7 a 武器. The three NextCards close the first draw before
        // the second buy.
        game.Play("call Cards BuyCards 3", "call Cards RandomCards");
        Assert.Equal("装备", Assert.Single(cards.myequip).m_kind);
        game.Play("call Cards NextCards", "call Cards NextCards", "call Cards NextCards", "call Cards BuyCards 7", "call Cards RandomCards");
        Assert.Equal("武器", cards.myequip[1].m_kind);
        Assert.Contains(cards.myequip[1].m_name, cards.cardname.text);
    }

    [Fact]
    public void EveryLevelDrawsEquipmentAndWeaponsNearIt()
    {
        var game = TestGame.NewGame();
        var cards = Cards.Instance;
        // For each level from 1 to 100, character 0's level sets the range. myequip grows by two
        // per level, one of each kind, and each new piece's m_limitlevel is within 5 of that
        // level.
        for (int level = 1; level <= 100; level++)
        {
            cards.m_character[0].m_level = level;
            cards.MyMoney = 2000;
            game.Play("call Cards BuyCards 3", "call Cards RandomCards", "call Cards BuyCards 7", "call Cards RandomCards");
            Assert.Equal(2 * level, cards.myequip.Count);
            Assert.Equal(("装备", "武器"), (cards.myequip[^2].m_kind, cards.myequip[^1].m_kind));
            Assert.All(cards.myequip.TakeLast(2), e => Assert.InRange(e.m_limitlevel, level - 5, level + 5));
        }
    }

    [Fact]
    public void DrawnEquipmentFollowsItsRaritysRules()
    {
        var game = TestGame.NewGame();
        var cards = Cards.Instance;
        // For each equipment type, the addition ids that its extra stats may use.
        var seeds = new Dictionary<string, int[]>
        {
            { "帽子", new[] { 1, 3, 4, 6 } }, { "衣服", new[] { 1, 2, 3, 6, 8 } }, { "手", new[] { 5, 6, 2, 4 } }, { "裤子", new[] { 1, 2, 3, 6 } },
            { "鞋", new[] { 2, 6, 7, 8 } }, { "近战", new[] { 1, 3, 5, 6, 8 } }, { "远程", new[] { 2, 4, 5, 7, 8 } }
        };
        // The allowed number of non-zero extra stats for each rarity.
        var added = new Dictionary<string, (int min, int max)>
        {
            { "white", (0, 0) }, { "lime", (0, 1) }, { "cyan", (1, 2) }, { "purple", (1, 2) }, { "red", (2, 4) }, { "orange", (2, 4) }
        };
        var rarities = new HashSet<string>();
        for (int n = 0; n < 400; n++)
        {
            // Arguments 0 to 3 make 装备 and 4 to 7 make 武器. Arguments 0 and 4 give only white or
            // lime; 3 and 7 give only purple, red or orange.
            cards.CreateEquipment(n % 8);
            Equipment e = cards.myequip.Last();
            rarities.Add(e.m_rarity);
            Assert.Equal(n % 8 <= 3 ? "装备" : "武器", e.m_kind);
            if (n % 8 == 0 || n % 8 == 4) Assert.Contains(e.m_rarity, new[] { "white", "lime" });
            if (n % 8 == 3 || n % 8 == 7) Assert.Contains(e.m_rarity, new[] { "purple", "red", "orange" });
            int count = e.addnum.Count(x => x != 0);
            Assert.InRange(count, added[e.m_rarity].min, added[e.m_rarity].max);
            // Only the first count entries of addition are checked, so the non-zero extras are
            // expected at the front.
            for (int t = 0; t < count; t++) Assert.Contains(e.addition[t], seeds[e.m_type]);
            // The piece's level limit is copied from the template with the same name. inherent[0]
            // is always positive, and inherent[2] is zero exactly when the template's is.
            Equipment template = cards.m_equipment.First(x => x.m_name == e.m_name);
            Assert.Equal(template.m_limitlevel, e.m_limitlevel);
            Assert.True(e.inherent[0] > 0);
            Assert.Equal(template.inherent[2] == 0, e.inherent[2] == 0);
        }
        // 400 pieces must cover all six rarities.
        Assert.Equal(6, rarities.Count);
    }

    [Fact]
    public void RewardEquipmentIsMadeAfterTheProgressBar()
    {
        var game = TestGame.NewGame();
        var cards = Cards.Instance;
        // DrawEquip uses DrawName and DrawRarity. Nothing is added while the bar runs at 0.5
        // seconds. By 1.1 seconds there is one red 马甲 with 2 to 4 extras, the card is shown, and
        // the output names the piece.
        cards.DrawName = "马甲";
        cards.DrawRarity = "red";
        game.Play("call Cards DrawEquip", "wait 0.5");
        Assert.True(GameManager.Instance.ProgressBar.activeInHierarchy);
        Assert.Empty(cards.myequip);
        string shown = game.Play("wait 0.6");
        Equipment e = Assert.Single(cards.myequip);
        Assert.Equal(("马甲", "red", 5), (e.m_name, e.m_rarity, e.m_limitlevel));
        Assert.InRange(e.addnum.Count(x => x != 0), 2, 4);
        Assert.True(WhatAction.Instance.ShowCard.activeInHierarchy);
        Assert.Contains("<color=red>马甲</color>", shown);
    }

    [Fact]
    public void CheatPanelOpensOnlyAfterElevenQuickClicks()
    {
        var game = TestGame.NewGame();
        var cards = Cards.Instance;
        // Ten quick clicks are not enough.
        for (int i = 0; i < 10; i++) game.Play("call Cards OpenCheat");
        game.Play("wait 3");
        Assert.False(cards.Cheat.activeInHierarchy);
        game.Play("wait 1.1");
        game.Play("call Cards OpenCheat");
        // The click after the waits does not open the panel, which shows that the earlier count
        // was reset. Ten more clicks, eleven in all, then open it with the greeting.
        Assert.False(cards.Cheat.activeInHierarchy);
        string shown = string.Concat(Enumerable.Range(0, 10).Select(_ => game.Play("call Cards OpenCheat")));
        Assert.True(cards.Cheat.activeInHierarchy);
        Assert.Contains("Hello,Cheater:)", shown);
    }

    [Fact]
    public void CheatsGiveMoneyCharactersHealthAndTypedItems()
    {
        var game = TestGame.NewGame();
        var cards = Cards.Instance;
        var hero = cards.m_character[WhatAction.Instance.WHO];
        hero.GetLife = 10;
        hero.GetInternal = 10;
        // CheatMoney sets 999999, CheatCharacter sets 30 pieces on every character, and CheatHPMP
        // fills life and inner power to their limits. Each CheatItem call adds one of the item
        // named in the cheat panel's text field.
        game.Play("call Cards CheatMoney", "call Cards CheatCharacter", "call Cards CheatHPMP",
            "set Canvas/Cheat/0 text 小还丹", "call Cards CheatItem", "call Cards CheatItem");
        Assert.Equal(999999, cards.MyMoney);
        Assert.All(cards.m_character, c => Assert.Equal(30, c.piece));
        Assert.Equal((hero.GetLLimit, hero.GetILimit), (hero.GetLife, hero.GetInternal));
        Assert.Equal(2, Count("小还丹"));
    }
}
