/*
 * Drives the character panel through ShowUI and WhatAction: characters listed by rarity,
 * deploying, practising levels, equipping skills, wearing equipment, pets and missions. Index and
 * Skill find list positions by name. WithEquipment draws reward pieces one at a time, waiting past
 * each progress bar, and then opens the panel. A click selects an entry and the WhatAction call
 * after it acts on that entry, so every action must follow its click.
 */
using System.Linq;
using UnityEngine.UI;
using Xunit;

public class CharacterTests
{
    /// <summary>
    /// FindIndex returns -1 when no entry has the name.
    /// </summary>
    static int Index(string name) => Cards.Instance.m_character.FindIndex(c => c.m_name == name);
    static int Skill(string name) => Cards.Instance.m_skill.FindIndex(s => s.m_name == name);

    [Fact]
    public void TheCharacterPanelShowsOwnedOrCollectedPiecesByRarityAndTheStats()
    {
        var game = TestGame.NewGame();
        // Character 0 with 10 pieces counts as owned and is the only white entry. 海森 with 12 of 25
        // pieces shows as collected on the 稀有 tab.
        Cards.Instance.m_character[0].piece = 10;
        Cards.Instance.m_character[Index("海森")].piece = 12;
        string white = game.Play("call ShowUI OpenCharacter");
        Assert.Contains("ShowUI.CP[0]/1/0/0/0: <color=white>高慷慨</color>", white);
        Assert.Contains("ShowUI.CP[0]/1/0/0/1: 已拥有", white);
        // Total life starts at 500 with a bonus of 0.
        Assert.Contains("WhatAction.Stats[1]: 总生命：500（+<color=red>0</color>）", white);
        Assert.Equal(1, ShowUI.Instance.CP[0].transform.GetChild(1).GetChild(0).childCount);
        string purple = game.Play("call ShowUI CreateItem 稀有");
        Assert.Contains("ShowUI.CP[3]/1/0/0/1: 12/25", purple);
    }

    [Fact]
    public void DeployingNeedsTheClickedCharactersFullPieces()
    {
        var game = TestGame.NewGame();
        int white = Index("王孙二"), purple = Index("海森");
        Cards.Instance.m_character[white].piece = 10;
        Cards.Instance.m_character[purple].piece = 12;
        // A character is deployed only with enough pieces. 12 is short for the purple one, so WHO
        // stays 0.
        game.Play("call ShowUI OpenCharacter", "call ShowUI CreateItem 稀有", "click ShowUI.CP[3]/1/0/0", "call WhatAction PrepareAction");
        Assert.Equal(0, WhatAction.Instance.WHO);
        // 10 pieces are enough for the white one, and only one character is deployed at a time.
        game.Play("call ShowUI CreateItem 普通", "click ShowUI.CP[0]/1/0/0", "call WhatAction PrepareAction");
        Assert.Equal(white, WhatAction.Instance.WHO);
        Assert.Single(Cards.Instance.m_character, c => c.prepare == 1);
        // 25 pieces are enough for the purple one.
        Cards.Instance.m_character[purple].piece = 25;
        game.Play("call ShowUI CreateItem 稀有", "click ShowUI.CP[3]/1/0/0", "call WhatAction PrepareAction");
        Assert.Equal(purple, WhatAction.Instance.WHO);
    }

    [Fact]
    public void PracticeLevelsUpForMoney()
    {
        var game = TestGame.NewGame();
        Cards.Instance.m_character[0].piece = 10;
        Cards.Instance.MyMoney = 2000;
        string asked = game.Play("call ShowUI OpenCharacter", "click ShowUI.CP[0]/1/0/0", "call WhatAction PracticeAction");
        // Going from level 1 to level 2 costs 1400.
        Assert.Contains("WhatAction.PanelUpdate/8: 需要金钱：1400", asked);
        game.Play("call WhatAction PracticeConfim");
        var hero = Cards.Instance.m_character[0];
        // At level 2 the life limit is 580, the internal limit 280 and strength 20, and 600 money
        // is left.
        Assert.Equal((2, 580, 280, 20, 600), (hero.m_level, hero.m_lifelimit, hero.m_internallimit, hero.m_strength, Cards.Instance.MyMoney));
        // 600 is short of the next price, so the level does not change.
        Assert.Contains("金钱不足！", game.Play("call WhatAction PracticeConfim"));
        Assert.Equal(2, hero.m_level);
        Cards.Instance.MyMoney = 999999;
        // Eight more confirms reach level 10, with speed 11.
        for (int l = 2; l < 10; l++) game.Play("call WhatAction PracticeConfim");
        Assert.Equal((10, 11), (hero.m_level, hero.m_speed));
    }

    [Fact]
    public void SkillsAreEquippedWithinTheCapAndUnequipped()
    {
        var game = TestGame.NewGame();
        // 11 is the stock. Each equip takes one, so ten equips leave 1, and an eleventh is refused
        // by the ten-skill cap.
        Cards.Instance.m_skill[Skill("下三滥招式")].GetNum = 11;
        game.Play("call ShowUI OpenCharacter", "call ShowUI OpenSkill", "call ShowUI CreateItem 未出战");
        for (int i = 0; i < 10; i++) game.Play("click ShowUI.UnUsedSkill/1/0/0", "call WhatAction SkillUse");
        Assert.Contains("每个角色最多装备十个技能，请卸下一个技能。", game.Play("click ShowUI.UnUsedSkill/1/0/0", "call WhatAction SkillUse"));
        Assert.Equal(10, Cards.Instance.m_character[0].skills.Count);
        Assert.Equal(1, Cards.Instance.m_skill[Skill("下三滥招式")].GetNum);
        string used = game.Play("call ShowUI CreateItem 出战中");
        Assert.Equal(10, ShowUI.Instance.UsedSkill.transform.GetChild(1).GetChild(0).childCount);
        // Unequipping the last skill returns one to the stock.
        game.Play("click ShowUI.UsedSkill/1/0/9", "call WhatAction SkillUnUse");
        Assert.Equal(9, Cards.Instance.m_character[0].skills.Count);
        Assert.Equal(2, Cards.Instance.m_skill[Skill("下三滥招式")].GetNum);
    }

    [Fact]
    public void SkillLimitsFollowMajorSexAndName()
    {
        var game = TestGame.NewGame();
        string[] limited = { "高压电气", "飞沙走石", "玉树临风", "鬼迷心窍", "公孙剑法", "太极拳" };
        foreach (string s in limited) Cards.Instance.m_skill[Skill(s)].GetNum = 1;
        // Equip clears the deployed character's skills, tries all six by list index through
        // ItemName, restores the stock and returns the skills that were accepted.
        string[] Equip()
        {
            Cards.Instance.m_character[WhatAction.Instance.WHO].skills.Clear();
            foreach (string s in limited)
            {
                WhatAction.Instance.ItemName = "" + Skill(s);
                game.Play("call WhatAction SkillUse");
            }
            foreach (string s in limited) Cards.Instance.m_skill[Skill(s)].GetNum = 1;
            return Cards.Instance.m_character[WhatAction.Instance.WHO].skills.ToArray();
        }
        game.Play("call ShowUI OpenCharacter", "call ShowUI OpenSkill");
        // The default character accepts three, 南宫夕月 four and 韩美馨 three; 太极拳 is accepted by all of
        // them.
        Assert.Equal(new[] { "高压电气", "玉树临风", "太极拳" }, Equip());
        // Deployment is switched by setting prepare directly, without PrepareAction.
        Cards.Instance.m_character[0].prepare = 0;
        Cards.Instance.m_character[Index("南宫夕月")].prepare = 1;
        Assert.Equal(new[] { "飞沙走石", "鬼迷心窍", "公孙剑法", "太极拳" }, Equip());
        Cards.Instance.m_character[Index("南宫夕月")].prepare = 0;
        Cards.Instance.m_character[Index("韩美馨")].prepare = 1;
        Assert.Equal(new[] { "飞沙走石", "鬼迷心窍", "太极拳" }, Equip());
    }

    static TestGame WithEquipment(params (string name, string rarity)[] pieces)
    {
        var game = TestGame.NewGame();
        foreach (var (name, rarity) in pieces)
        {
            Cards.Instance.DrawName = name;
            Cards.Instance.DrawRarity = rarity;
            // Waiting 1.1 seconds covers the progress bar, which runs before the piece is added.
            game.Play("call Cards DrawEquip", "wait 1.1");
        }
        game.Play("call ShowUI OpenCharacter");
        return game;
    }

    [Fact]
    public void WearingEquipmentSwapsTheSlotAndChangesTheStats()
    {
        // head and weapon hold indexes into myequip, and an empty slot is -1.
        var game = WithEquipment(("草帽", "white"), ("草帽", "white"), ("扫帚", "white"));
        var hero = Cards.Instance.m_character[0];
        var my = Cards.Instance.myequip;
        // Wearing a piece adds inherent[0] to the base life of 500 and puts inherent[1] into
        // deadd.
        string worn = game.Play("call ShowUI OpenEquipment", "click ShowUI.Equip[0]/1/0/0", "call WhatAction EquipAction");
        Assert.Equal(0, hero.head);
        Assert.Equal(500 + my[0].inherent[0], hero.m_lifelimit);
        Assert.Equal(my[0].inherent[1], hero.deadd);
        Assert.Contains("WhatAction.EquipPic[1]/0: <color=white>草帽</color>", worn);
        // A second hat replaces the first in the slot instead of adding to it.
        game.Play("click ShowUI.Equip[0]/1/0/1", "call WhatAction EquipAction");
        Assert.Equal(1, hero.head);
        Assert.Equal(500 + my[1].inherent[0], hero.m_lifelimit);
        Assert.Equal(my[1].inherent[1], hero.deadd);
        // A weapon puts its inherent[0] into atadd.
        game.Play("call ShowUI OpenWeapon", "click ShowUI.Weapon[0]/1/0/0", "call WhatAction EquipAction");
        Assert.Equal((2, my[2].inherent[0]), (hero.weapon, hero.atadd));
    }

    [Fact]
    public void AnExtraLifeOnAPieceComesAndGoesWithIt()
    {
        var game = WithEquipment(("草帽", "white"), ("草帽", "white"), ("扫帚", "white"));
        var hero = Cards.Instance.m_character[0];
        var my = Cards.Instance.myequip;
        (my[1].addition[0], my[1].addnum[0], my[2].addition[0], my[2].addnum[0]) = (1, 30, 1, 20);// 附加生命 +30、+20
        game.Play("call ShowUI OpenEquipment", "click ShowUI.Equip[0]/1/0/0", "call WhatAction EquipAction");
        Assert.Equal(500 + my[0].inherent[0], hero.m_lifelimit);
        // The hat with the extra adds its 30 on top of its inherent life.
        game.Play("click ShowUI.Equip[0]/1/0/1", "call WhatAction EquipAction");
        Assert.Equal(500 + my[1].inherent[0] + 30, hero.m_lifelimit);
        // Going back to the first hat removes the other hat's 30.
        game.Play("click ShowUI.Equip[0]/1/0/0", "call WhatAction EquipAction");
        Assert.Equal(500 + my[0].inherent[0], hero.m_lifelimit);
        // The weapon's extra 20 adds to the life from the hat that is worn.
        game.Play("call ShowUI OpenWeapon", "click ShowUI.Weapon[0]/1/0/0", "call WhatAction EquipAction");
        Assert.Equal(500 + my[0].inherent[0] + 20, hero.m_lifelimit);
    }

    [Fact]
    public void EquipmentRefusesALowLevelOrAnotherPerson()
    {
        var game = WithEquipment(("马甲", "white"), ("蝴蝶发卡", "white"));
        var hero = Cards.Instance.m_character[0];
        // The 马甲 is refused for the character's level and the hat for who the character is; both
        // slots stay -1.
        Assert.Contains("等级不足，无法装备！", game.Play("call ShowUI OpenEquipment", "call ShowUI CreateItem 衣服", "click ShowUI.Equip[1]/1/0/0", "call WhatAction EquipAction"));
        Assert.Equal(-1, hero.cloth);
        Assert.Contains("人物不满足要求，无法装备！", game.Play("call ShowUI CreateItem 帽子", "click ShowUI.Equip[0]/1/0/0", "call WhatAction EquipAction"));
        Assert.Equal(-1, hero.head);
    }

    [Fact]
    public void PetsAreListedDeployedAndUpgraded()
    {
        var game = TestGame.NewGame();
        // mypet holds pet 6 first, then pet 0.
        Cards.Instance.mypet.Add(Cards.Instance.m_pet[6]);
        Cards.Instance.mypet.Add(Cards.Instance.m_pet[0]);
        Cards.Instance.MyMoney = 1000;
        string listed = game.Play("call ShowUI OpenCharacter", "call ShowUI OpenPet");
        Assert.Contains("ShowUI.PanelPet[0]/1/0/0/1: <color=white>皮卡丘</color>", listed);
        // The first entry on tab 0 is deployed and then upgraded for 180, which gives level 1,
        // attack 15 and 820 money.
        game.Play("click ShowUI.PanelPet[0]/1/0/0", "call WhatAction PrepareAction");
        Assert.Equal(1, Cards.Instance.mypet[0].m_prepare);
        string asked = game.Play("call WhatAction UpgradeAction");
        Assert.Contains("需要金钱：180", asked);
        game.Play("call WhatAction UpgradeConfim");
        Assert.Equal((1, 15, 820), (Cards.Instance.mypet[0].m_level, Cards.Instance.mypet[0].m_attack, Cards.Instance.MyMoney));
        // Deploying the second pet from the 土系 tab undeploys the first.
        game.Play("call ShowUI CreateItem 土系", "click ShowUI.PanelPet[1]/1/0/0", "call WhatAction PrepareAction");
        Assert.Equal((0, 1), (Cards.Instance.mypet[0].m_prepare, Cards.Instance.mypet[1].m_prepare));
    }

    [Fact]
    public void TheMissionListShowsMissionsInProgressAndDone()
    {
        var game = TestGame.NewGame();
        // 回宿舍 is only accepted, while 开学第一会 is accepted and then completed. The list of missions
        // in progress must therefore hold just one.
        game.Play("vars 0 回宿舍", "call MyDialogue FlowAccept", "vars 0 开学第一会", "call MyDialogue FlowAccept", "call MyDialogue FlowComplete");
        string going = game.Play("call ShowUI OpenMission");
        Assert.Contains("ShowUI.ProceedMission/1/0/0/0: 任务：回宿舍", going);
        Assert.Equal(1, ShowUI.Instance.ProceedMission.transform.GetChild(1).GetChild(0).childCount);
        string done = game.Play("call ShowUI CreateItem 已完成");
        Assert.Contains("ShowUI.CompleteMission/1/0/0/0: 任务：开学第一会", done);
    }
}
