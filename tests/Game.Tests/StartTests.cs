/*
 * Starts at the menu, begins a new game, and checks that the menu controller is gone, the shipped
 * character, item, NPC, mission, equipment and treasure data are loaded, the GameStart message was
 * sent and no frame errors were logged.
 */
using System.Linq;
using Xunit;

public class StartTests
{
    [Fact]
    public void NewGameFromTheMenuLoadsTheShippedDataAndBroadcastsGameStart()
    {
        var game = new TestGame();
        Assert.NotNull(game.Host.Get<CommonController>());

        string shown = game.Play("call CommonController StartGame", "wait 0.2");

        // Starting the game leaves the menu, so the host no longer finds a CommonController.
        Assert.Null(game.Host.Get<CommonController>());
        var cards = Cards.Instance;
        Assert.True(cards.IsInitialized);
        Assert.Contains("fungus: GameStart", shown);
        // The count and the first four names pin both the size and the order of the shipped
        // character list.
        Assert.Equal(32, cards.m_character.Count);
        Assert.Equal(new[] { "高慷慨", "夏少年", "张震子", "马骚男" }, cards.m_character.Take(4).Select(c => c.m_name));
        foreach (string item in new[] { "破旧的vovo手机", "火车小混混证明", "小还丹", "降龙十八掌" })
            Assert.Equal(item, cards.m_item[ShowUI.Instance.WhatItem(item)].m_name);
        Assert.Contains(cards.m_npc, n => n.m_name == "火车小混混" && n.m_kind == "敌人");
        Assert.Contains(cards.m_mission, m => m.m_name == "开始比赛" && m.m_step == "未接受");
        Assert.Contains(cards.m_equipment, e => e.m_name == "草帽");
        Assert.True(cards.m_treasure.Count >= 2);
        Assert.Contains("GameManager.Profile/1/2: 出战角色：高慷慨", shown);
        // TestGame clears this list in its constructor, so any entry here was logged during this
        // test.
        Assert.Empty(UnityEngine.Frames.errors);
    }
}
