/// <summary>
/// Plain data record for a pet, filled by its constructor with no checks. Four property wrappers
/// pass values straight through; GetHunger clamps what it stores.
/// </summary>
public class Pet
{
    public string m_name;
    public string m_kind;
    public string m_rarity;
    public string m_description;
    public int m_attack;
    public float m_hunger;
    public int m_level;
    public string m_skill;
    public int m_prepare;

    public Pet(string Name, string Kind, string Rarity, string Description, int Attack, float Hunger, int Level, string Skill, int Prepare)
    {
        m_name = Name;
        m_kind = Kind;
        m_rarity = Rarity;
        m_description = Description;
        m_attack = Attack;
        m_hunger = Hunger;
        m_level = Level;
        m_skill = Skill;
        m_prepare = Prepare;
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
    public string GetRarity
    {
        get { return m_rarity; }
        set { m_rarity = value; }
    }
    public string GetDescription
    {
        get { return m_description; }
        set { m_description = value; }
    }
    public float GetHunger
    {
        get { return m_hunger; }
        // Clamps hunger to 0..0.99, e.g. setting 1.5 stores 0.99 and -0.2 stores 0. The
        // constructor writes m_hunger directly, so values set there are not clamped.
        set 
        { 
            m_hunger = value;
            if (m_hunger > 0.99f)
            {
                m_hunger = 0.99f;
            }
            else if (m_hunger < 0)
            {
                m_hunger = 0;
            }
        }
    }
}
