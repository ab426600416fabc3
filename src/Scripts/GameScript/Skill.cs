/*
 * Plain data holder for one skill: public fields, several of them mirrored by Get properties that
 * read and write the field with no checks or side effects.
 */
using UnityEngine;

//技能的名字、稀有度、种类、类型、效果、限制、所需内力、倍率、数量
//原型
public class Skill
{
    public string m_name;
    public string m_rarity;
    public string m_kind;
    public string m_type;
    public string m_effect;
    /// <summary>
    /// Neither m_limit nor m_multi has a property, so code reaches both only as fields.
    /// </summary>
    public string m_limit;
    public int m_need;
    public float m_multi;
    public int m_num;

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

    /// <summary>
    /// GetSType reads and writes m_type.
    /// </summary>
    public string GetSType
    {
        get
        {
            return m_type;
        }
        set
        {
            m_type = value;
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

    public int GetNeed
    {
        get
        {
            return m_need;
        }
        set
        {
            m_need = value;
        }
    }

    /// <summary>
    /// The setter accepts any value, zero or negative included.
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
        }
    }
}
