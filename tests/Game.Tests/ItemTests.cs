/*
 * Tests the inventory. Items are given through MyDialogue ChangeItem, a tab list is built with
 * ShowUI CreateItem, an entry is clicked, and a WhatAction handler is called on it. List rows are
 * buttons named by the item's index from ShowUI.WhatItem, so Click finds them by that index and
 * not by position. Results are read from Cards, from the UI log and from panel children reached by
 * index paths.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TestGame;

public class ItemTests
{
    static int Id(string item) => ShowUI.Instance.WhatItem(item);

    static TestGame WithItems(params (string name, int n)[] items)
    {
        var game = TestGame.NewGame();
        // Each item is added with its count as the number, and the inventory is opened once at the
        // end.
        foreach (var (name, n) in items) game.Play("vars " + n + " " + name, "call MyDialogue ChangeItem");
        game.Play("call ShowUI OpenInventory");
        return game;
    }

    // 点背包某一栏里的这件物品（按钮名是物品的下标）
    static string Click(TestGame game, string tab, string list, string item)
    {
        // The tab is rebuilt before searching, so the rows match the current counts.
        game.Play("call ShowUI CreateItem " + tab);
        // The list panel is read by reflection from the public ShowUI field whose name is list.
        // Its rows live under child 1, child 0, which matches the '/1/0/row' click path.
        var rows = ((GameObject)typeof(ShowUI).GetField(list).GetValue(ShowUI.Instance)).transform.GetChild(1).GetChild(0);
        int row = Enumerable.Range(0, rows.childCount).First(i => rows.GetChild(i).name == "" + Id(item));
        return game.Play("click ShowUI." + list + "/1/0/" + row);
    }

    [Fact]
    public void TheBagListsEachTabAndAClickedEntryShowsItsActions()
    {
        var game = WithItems(("薯片", 3), ("白夜行", 1), ("田园猫（初级）", 1), ("玫瑰花", 2));
        var box = ShowUI.Instance.Box.transform.GetChild(1);
        foreach (var (tab, list, item) in new[] { ("消耗品", "Consume", "薯片"), ("书籍", "Book", "白夜行"), ("宠物蛋", "PetEgg", "田园猫（初级）"), ("杂项", "Other", "玫瑰花") })
        {
            string shown = game.Play("call ShowUI CreateItem " + tab);
            // Row 0's label shows the name wrapped in a colour tag of the item's rarity. Each tab
            // lists only the one item given for it.
            Assert.Contains("ShowUI." + list + "/1/0/0/1: <color=" + Cards.Instance.m_item[Id(item)].m_rarity + ">" + item + "</color>", shown);
            Assert.Equal(1, ((GameObject)typeof(ShowUI).GetField(list).GetValue(ShowUI.Instance)).transform.GetChild(1).GetChild(0).childCount);
            Click(game, tab, list, item);
            Assert.Equal("" + Id(item), WhatAction.Instance.ItemName);
        }
        // After an entry is clicked, action buttons 0 and 17 of the box are shown and button 9 is
        // not.
        Assert.True(box.GetChild(0).gameObject.activeInHierarchy && box.GetChild(17).gameObject.activeInHierarchy);
        Assert.False(box.GetChild(9).gameObject.activeInHierarchy);
    }

    [Fact]
    public void UsingAnItemDoesWhatItsKindDoes()
    {
        var game = WithItems(("炸串", 1), ("海参", 1), ("休息一会", 1), ("微机室门锁密码", 1), ("田园猫（初级）", 1),
            ("骨头饼干", 1), ("瘪瘪的钱包", 1), ("瘪瘪的包裹", 1), ("小还丹", 1), ("蝴蝶结", 1));
        var hero = Cards.Instance.m_character[0];

        Click(game, "消耗品", "Consume", "炸串");
        game.Play("call WhatAction UseAction");
        // The snack adds to buff3 and debuff1 and is used up. The next item raises the life limit
        // to 550.
        Assert.Equal((0.01f, 0.02f, 0), (hero.buff3, hero.debuff1, Count("炸串")));
        Click(game, "消耗品", "Consume", "海参");
        game.Play("call WhatAction UseAction");
        Assert.Equal(550, hero.m_lifelimit);

        Click(game, "书籍", "Book", "休息一会");
        // Reading a skill book teaches the skill and gives it a count of 1.
        Assert.Contains("学会技能：休息一会", game.Play("call WhatAction UseAction"));
        Assert.Equal(1, Cards.Instance.m_skill.First(s => s.m_name == "休息一会").GetNum);
        Click(game, "书籍", "Book", "微机室门锁密码");
        game.Play("call WhatAction UseAction");
        // A note-type book only shows its text in the book panel and is not used up.
        Assert.EndsWith("mingyuezhaohaibian", WhatAction.Instance.MyBook.transform.GetChild(3).GetChild(0).GetComponent<Text>().text);
        Assert.Equal(1, Count("微机室门锁密码"));

        Click(game, "宠物蛋", "PetEgg", "田园猫（初级）");
        // The egg hatches between 1.9 and 2.1 seconds after use and adds a single pet.
        game.Play("call WhatAction UseAction", "wait 1.9");
        Assert.Empty(Cards.Instance.mypet);
        game.Play("wait 0.2");
        Assert.Equal("田园猫", Assert.Single(Cards.Instance.mypet).m_name);

        Click(game, "消耗品", "Consume", "骨头饼干");
        // Pet food needs a pet that is out. With one out at hunger 0.5, it brings hunger to 0.4,
        // compared to three decimal places.
        Assert.Contains("无出战宠物！", game.Play("call WhatAction UseAction"));
        Cards.Instance.mypet[0].m_prepare = 1;
        Cards.Instance.mypet[0].GetHunger = 0.5f;
        game.Play("call WhatAction UseAction");
        Assert.Equal(0.4f, Cards.Instance.mypet[0].GetHunger, 3);

        // Using the wallet and then the parcel, with the parcel's 1.1-second wait, leaves money
        // above zero and the total item count one lower.
        int items = Cards.Instance.m_item.Sum(i => i.m_num);
        Click(game, "杂项", "Other", "瘪瘪的钱包");
        game.Play("call WhatAction UseAction");
        Click(game, "杂项", "Other", "瘪瘪的包裹");
        game.Play("call WhatAction UseAction", "wait 1.1");
        Assert.True(Cards.Instance.MyMoney > 0);
        Assert.Equal(items - 1, Cards.Instance.m_item.Sum(i => i.m_num));

        int pills = Count("小还丹");
        Click(game, "消耗品", "Consume", "小还丹");
        // Battle-only items and unusable items are refused, and their counts stay the same.
        Assert.Contains("此物品只能在战斗中使用！", game.Play("call WhatAction UseAction"));
        Click(game, "杂项", "Other", "蝴蝶结");
        Assert.Contains("此物品不可使用！", game.Play("call WhatAction UseAction"));
        Assert.Equal((pills, 1), (Count("小还丹"), Count("蝴蝶结")));
    }

    [Fact]
    public void ViewingAnItemShowsItsDetails()
    {
        var game = WithItems(("薯片", 1));
        Click(game, "消耗品", "Consume", "薯片");
        string shown = game.Play("call WhatAction ViewAction");
        Assert.Contains("名称：<color=white>薯片</color>", shown);
        Assert.True(WhatAction.Instance.PanelDescription.activeInHierarchy);
    }

    [Fact]
    public void SellingAndDroppingItemsTakeTheChosenCount()
    {
        var game = WithItems(("薯片", 5));
        Click(game, "消耗品", "Consume", "薯片");
        // With five held, setting the slider to 9 still shows a total of 50. Selling 2 below earns
        // 20, so each sells for 10 and the slider stops at the count held. The short wait lets the
        // total update.
        game.Play("call WhatAction SellAction", "set GameManager.PanelSell/1 value 9", "wait 0.02");
        Assert.Equal("总售价：50", GameManager.Instance.PanelSell.transform.GetChild(3).GetComponent<Text>().text);
        game.Play("set GameManager.PanelSell/1 value 2", "call WhatAction SellConfim");
        Assert.Equal((20, 3), (Cards.Instance.MyMoney, Count("薯片")));

        Click(game, "消耗品", "Consume", "薯片");
        // Dropping reads a typed count: 4 is refused with three left, and 2 leaves one.
        Assert.Contains("请输入有效数字！", game.Play("call WhatAction DropAction", "set GameManager.PanelDrop/1 text 4", "call WhatAction DropConfim"));
        game.Play("set GameManager.PanelDrop/1 text 2", "call WhatAction DropConfim");
        Assert.Equal(1, Count("薯片"));
    }

    [Fact]
    public void WornEquipmentCannotBeSoldOrDropped()
    {
        var game = TestGame.NewGame();
        foreach (string piece in new[] { "草帽", "发带" })
        {
            Cards.Instance.DrawName = piece;
            Cards.Instance.DrawRarity = "white";
            // DrawEquip makes the piece named and coloured by DrawName and DrawRarity. The wait
            // lets it arrive in myequip.
            game.Play("call Cards DrawEquip", "wait 1.1");
        }
        // Row 0 of the hat list is equipped on the main character, so selling or dropping it is
        // refused.
        game.Play("call ShowUI OpenCharacter", "call ShowUI OpenEquipment", "click ShowUI.Equip[0]/1/0/0", "call WhatAction EquipAction");
        Assert.Contains("此物品正在装备，无法出售！", game.Play("call WhatAction SellAction", "call WhatAction SellConfim"));
        Assert.Contains("此物品正在装备，无法丢弃！", game.Play("call WhatAction DropAction", "call WhatAction DropConfim"));
        Assert.Equal(2, Cards.Instance.myequip.Count);
        // Row 1, the unworn hat, sells for 100, which leaves only the worn one, and the head slot
        // then reads 0.
        game.Play("call ShowUI CreateItem 帽子", "click ShowUI.Equip[0]/1/0/1", "call WhatAction SellAction", "call WhatAction SellConfim");
        Assert.Equal(("草帽", 100), (Assert.Single(Cards.Instance.myequip).m_name, Cards.Instance.MyMoney));
        Assert.Equal(0, Cards.Instance.m_character[0].head);
        // 没出战的角色穿着的也不能卖、不能丢
        Cards.Instance.m_character[1].piece = 10;
        // Character 1 is made available and prepared through the character list, and only then is
        // the equipment list reopened.
        game.Play("call ShowUI OpenCharacter", "click ShowUI.CP[0]/1/0/1", "call WhatAction PrepareAction", "call ShowUI OpenEquipment", "click ShowUI.Equip[0]/1/0/0");
        Assert.Contains("此物品正在装备，无法出售！", game.Play("call WhatAction SellAction", "call WhatAction SellConfim"));
        Assert.Contains("此物品正在装备，无法丢弃！", game.Play("call WhatAction DropAction", "call WhatAction DropConfim"));
        Assert.Single(Cards.Instance.myequip);
    }

    [Fact]
    public void PetsAndTreasuresAreDropped()
    {
        var game = TestGame.NewGame();
        // The pet is put straight into mypet and marked as out, without hatching.
        Cards.Instance.mypet.Add(Cards.Instance.m_pet[0]);
        Cards.Instance.mypet[0].m_prepare = 1;
        game.Play("call ShowUI OpenCharacter", "call ShowUI OpenPet", "call ShowUI CreateItem 土系", "click ShowUI.PanelPet[1]/1/0/0");
        Assert.Contains("此宠物正在出战，无法丢弃！", game.Play("call WhatAction DropAction", "call WhatAction DropConfim"));
        Cards.Instance.mypet[0].m_prepare = 0;
        game.Play("call WhatAction DropConfim");
        // A dropped pet stays in mypet with an empty name; it is not removed from the list.
        Assert.Equal("", Cards.Instance.mypet[0].m_name);

        // Treasure 2 is given two copies, and dropping it takes away one.
        Cards.Instance.m_treasure[2].m_num = 2;
        string listed = game.Play("call ShowUI OpenInventory", "call ShowUI OpenTreasure");
        Assert.Contains("ShowUI.PanelTreasure/1/2/1/0/0/1: <color=cyan>AJ</color>", listed);
        game.Play("click ShowUI.PanelTreasure/1/2/1/0/0", "call WhatAction DropAction", "call WhatAction DropConfim");
        Assert.Equal(1, Cards.Instance.m_treasure[2].m_num);
    }

    [Fact]
    public void IdentifyingChargesByRarityAndTurnsTheItemIntoATreasure()
    {
        var game = WithItems(("蝴蝶结", 1), ("玉如意", 1));
        Cards.Instance.MyMoney = 600;
        // Identification lists the held items with their rarity. The purple one costs 10000, so
        // with 600 money nothing changes.
        string listed = game.Play("call MyDialogue OpenIdentify");
        Assert.Contains("ShowUI.PanelIdentify/1/2/1/0/1/1: <color=purple>玉如意</color>", listed);
        Assert.Contains("金钱不足，需要鉴定费10000", game.Play("click ShowUI.PanelIdentify/1/2/1/0/1", "call WhatAction IdentifyAction"));
        Assert.Equal((600, 1), (Cards.Instance.MyMoney, Count("玉如意")));

        // The white one costs 500 (600 down to 100). It is consumed, adds one to treasure 0 and
        // raises fame to 2, and the list then holds only the other item.
        game.Play("click ShowUI.PanelIdentify/1/2/1/0/0", "call WhatAction IdentifyAction", "wait 0.02");
        Assert.Equal((100, 0, 1, 2), (Cards.Instance.MyMoney, Count("蝴蝶结"), Cards.Instance.m_treasure[0].m_num, Cards.Instance.MyFame));
        var rows = ShowUI.Instance.PanelIdentify.transform.GetChild(1).GetChild(2).GetChild(1).GetChild(0);
        Assert.Equal("" + Id("玉如意"), rows.GetChild(0).name);
        Assert.Equal(1, rows.childCount);
    }
}
