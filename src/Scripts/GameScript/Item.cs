/*
 * Holds one inventory entry: its name, kind, rarity, description and effect as text, plus integer
 * price, value and count. The constructor sets all of them at once, and each is reachable both as
 * a public field and through a matching get/set property.
 */
using UnityEngine;

//物品的类型、稀有度、名字、描述、效果、售价
//原型
public class Item
{
    public string m_name;
    public string m_kind;
    /// <summary>
    /// MyDialogue places this inside a rich-text "&lt;color=...&gt;" tag when it labels items, so
    /// it must be a colour name or code that tag accepts.
    /// </summary>
    public string m_rarity;
    public string m_description;
    public string m_effect;
    public int m_price;
    public int m_value;
    /// <summary>
    /// MyDialogue's GiveReward and ChangeItem add to this field directly, so those changes skip the
    /// clamp in GetNum.
    /// </summary>
    public int m_num;

    public Item(string Name, string Kind, string Rarity, string Description, string Effect, int Price,int Value,int Num)
    {
        m_name = Name;
        m_kind = Kind;
        m_rarity = Rarity;
        m_description = Description;
        m_effect = Effect;
        m_price = Price;
        m_value = Value;
        m_num = Num;
    }

    public string GetName
    {
        get
        {
            return m_name;
        }
        set
        {
            m_name = value;
        }
    }

    public string GetKind
    {
        get
        {
            return m_kind;
        }
        set
        {
            m_kind = value;
        }
    }

    public string GetRarity
    {
        get
        {
            return m_rarity;
        }
        set
        {
            m_rarity = value;
        }
    }

    public string GetDescription
    {
        get
        {
            return m_description;
        }
        set
        {
            m_description = value;
        }
    }

    public string GetEffect
    {
        get
        {
            return m_effect;
        }
        set
        {
            m_effect = value;
        }
    }

    public int GetPrice
    {
        get
        {
            return m_price;
        }
        set
        {
            m_price = value;
        }
    }

    public int GetValue
    {
        get
        {
            return m_value;
        }
        set
        {
            m_value = value;
        }
    }

    /// <summary>
    /// This is the only setter here that checks its input: a negative result is clamped to zero.
    /// For example, a count of 3 with `GetNum -= 5` stores 0, not -2.
    /// </summary>
    public int GetNum
    {
        get
        {
            return m_num;
        }
        set
        {
            m_num = value;
            if (m_num < 0)
            {
                m_num = 0;
            }
        }
    }
}
