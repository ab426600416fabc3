/*
 * Checks that starting a game fills Cards from eight JSON files in a temporary folder, each file
 * holding two records separated by a '#' line. The test writes the files, builds a TestGame over
 * that folder, calls StartGame and waits a tenth of a second. It then reads fields back from
 * several of the loaded lists.
 */
using System.IO;
using Xunit;

public class DataLoadTests
{
    [Fact]
    public void CardsLoadsTheHashSeparatedJsonOfTheStreamingAssetsFolder()
    {
        string dir = Path.Combine(Path.GetTempPath(), "campus-data-" + System.Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        // Each file is record a, then '#' and a newline, then record b, so every list should hold
        // exactly two entries in file order.
        void Write(string file, string a, string b) => File.WriteAllText(Path.Combine(dir, file), a + "#\n" + b);
        // The second record of each file has only a name, or a name and a kind, so loading must
        // accept records with most fields missing.
        Write("Npc.json", "{\"m_name\":\"甲\",\"m_kind\":\"同学\",\"m_location\":\"樱园\",\"m_showtime\":8,\"m_disappeartime\":20,\"hp\":100}", "{\"m_name\":\"乙\",\"m_kind\":\"敌人\"}");
        Write("Character.json", "{\"m_name\":\"高慷慨\",\"m_rarity\":\"white\",\"m_lifelimit\":500,\"m_life\":500,\"skills\":[\"太极拳\"],\"weapon\":-1}", "{\"m_name\":\"夏少年\",\"m_rarity\":\"lime\"}");
        Write("Item.json", "{\"m_name\":\"薯片\",\"m_kind\":\"食物\",\"m_price\":5,\"m_num\":2}", "{\"m_name\":\"小还丹\",\"m_kind\":\"丹药\"}");
        Write("Skill.json", "{\"m_name\":\"太极拳\",\"m_kind\":\"主动技能\",\"m_need\":20,\"m_multi\":1.5}", "{\"m_name\":\"休息一会\"}");
        Write("Mission.json", "{\"m_name\":\"回宿舍\",\"m_step\":\"未接受\"}", "{\"m_name\":\"开始比赛\"}");
        Write("Equipment.json", "{\"m_name\":\"草帽\",\"m_kind\":\"装备\",\"m_type\":\"帽子\",\"inherent\":[10,2,0],\"addition\":[0,0,0,0]}", "{\"m_name\":\"发带\"}");
        Write("Pet.json", "{\"m_name\":\"田园猫\",\"m_kind\":\"土系\",\"m_hunger\":0.25}", "{\"m_name\":\"仓鼠\"}");
        Write("Treasure.json", "{\"m_name\":\"蝴蝶结\",\"m_num\":1}", "{\"m_name\":\"金元宝\"}");

        var game = new TestGame(dir);
        game.Play("call CommonController StartGame", "wait 0.1");

        var cards = Cards.Instance;
        Assert.True(cards.IsInitialized);
        Assert.Equal(new[] { "甲", "乙" }, cards.m_npc.ConvertAll(n => n.m_name));
        Assert.Equal(20, cards.m_npc[0].GetDisappearTime);
        Assert.Equal(100, cards.m_npc[0].hp);
        Assert.Equal("太极拳", cards.m_character[0].skills[0]);
        Assert.Equal(-1, cards.m_character[0].weapon);
        Assert.Equal("lime", cards.m_character[1].m_rarity);
        Assert.Equal(2, cards.m_item[0].GetNum);
        Assert.Equal(1.5f, cards.m_skill[0].m_multi);
        Assert.Equal("未接受", cards.m_mission[0].GetStep);
        Assert.Equal(new[] { 10, 2, 0 }, cards.m_equipment[0].inherent);
        Assert.Equal(0.25f, cards.m_pet[0].GetHunger);
        Assert.Equal("金元宝", cards.m_treasure[1].m_name);
        // A count of two pets shows that the '#' split gives one entry per record and no extra
        // empty entry.
        Assert.Equal(2, cards.m_pet.Count);
    }
}
