/// <summary>
/// Plain data record for an NPC: name, kind, description, location, feeling, show and disappear
/// times, two item names with counts, rarity, level, four skill names and five combat stats. The
/// 22-argument constructor copies each parameter into its public field with no checks, so callers
/// must pass arguments in signature order. Seven fields also have get/set property wrappers that
/// read and write them directly; the rest are reached only as public fields.
/// </summary>
public class Npc
{
    public string m_name;
    public string m_kind;
    public string m_description;
    public string m_location;
    public int m_feeling;
    public int m_showtime;
    public int m_disappeartime;

    public string item1;
    public string item2;
    public int itemnum1;
    public int itemnum2;

    public string m_rarity;
    public int m_level;
    public string skill1;
    public string skill2;
    public string skill3;
    public string skill4;

    public int hp;
    public int mp;
    public int at;
    public int de;
    public int sp;

    /// <summary>
    /// Description comes before Location in the parameter list, though the body assigns them in the
    /// other order; only the parameter order matters to callers.
    /// </summary>
    public Npc(string Name, string Kind, string Description, string Location, int Feeling, int ShowTime, int DisappearTime, string Item1, string Item2, int ItemNum1, int ItemNum2, string Rarity, int Level, string Skill1, string Skill2, string Skill3, string Skill4, int HP, int MP, int AT, int DE, int SP)
    {
        m_name = Name;
        m_kind = Kind;
        m_location = Location;
        m_description = Description;
        m_feeling = Feeling;
        m_showtime = ShowTime;
        m_disappeartime = DisappearTime;
        item1 = Item1;
        item2 = Item2;
        itemnum1 = ItemNum1;
        itemnum2 = ItemNum2;
        m_rarity = Rarity;
        m_level = Level;
        skill1 = Skill1;
        skill2 = Skill2;
        skill3 = Skill3;
        skill4 = Skill4;
        hp = HP;
        mp = MP;
        at = AT;
        de = DE;
        sp = SP;
    }
    public string GetName
    {
        get { return m_name; }
        set { m_name = value; }
    }
    public string GetKind
    {
        get { return m_kind; }
        set { m_kind = value; }
    }
    public string GetDescription
    {
        get { return m_description; }
        set { m_description = value; }
    }
    public string GetLocation
    {
        get { return m_location; }
        set { m_location = value; }
    }
    public int GetFeeling
    {
        get { return m_feeling; }
        set { m_feeling = value; }
    }
    public int GetShowTime
    {
        get { return m_showtime; }
        set { m_showtime = value; }
    }
    public int GetDisappearTime
    {
        get { return m_disappeartime; }
        set { m_disappeartime = value; }
    }
}
