/*
 * Holds one character's stats, equipment-slot values, learned skills and buff and debuff values.
 * Everything is set once through a long positional constructor. The properties then give read
 * access and, for most stats, write access. Only life, internal and the eight buff and debuff
 * properties clamp what they store. Every backing field is also public, so writing a field
 * directly skips those clamps.
 */
using System.Collections.Generic;

/// <summary>
/// Plain data holder with no behaviour beyond clamping in some setters. The bonus fields (hpadd and
/// the rest) and the slot fields have no properties and are read and written directly.
/// </summary>
public class Character 
{
    /*人物数据*/
    //姓名
    public string m_name;
    //稀有度
    public string m_rarity;
    //对人物的描述
    public string m_description;
    //职业专长
    public string m_major;
    //等级
    public int m_level;
    //生命值
    public int m_life;
    //内力值
    public int m_internal;
    //力量
    public int m_strength;
    //战力
    public int m_force;
    //攻击力
    public int m_attack;
    //防御力
    public int m_defense;
    //速度
    public int m_speed;
    //魅力
    public int m_attraction;
    //生命值上限
    public int m_lifelimit;
    //内力值上限
    public int m_internallimit;
    //通过装备和状态加成的属性
    //生命值
    public int hpadd;
    //内力
    public int mpadd;
    //力量
    public int stadd;
    //战力
    public int foadd;
    //攻击
    public int atadd;
    //防御
    public int deadd;
    //速度
    public int spadd;
    //魅力
    public int attradd;

    //技能
    //武器装备技能
    public int weapon;
    //头盔装备技能
    public int head;
    //上衣装备技能
    public int cloth;
    //手套装备技能
    public int hands;
    //裤子装备技能
    public int pants;
    //鞋子装备技能
    public int shoes;
    //饰品装备技能
    public int piece;
    //准备装备技能
    public int prepare;
    //学会的技能
    public List<string> skills;
    //buff
    public float buff1;
    public float buff2;
    public float buff3;
    public float buff4;
    public float buff5;
    //debuff
    public float debuff1;
    public float debuff2;
    public float debuff3; 

    /*构造函数*/
    public Character(string Name, string Rarity, string Description, string Major, int Level, int Life, int Internal, int Strength, int Force,
        int Attack, int Defense, int Speed, int Attraction,int LLimit,int ILimit,int HpAdd, int MpAdd, int StAdd, int FoAdd,
        int AtAdd, int DeAdd, int SpAdd, int AttrAdd, int Weapon,int Head,int Cloth,int Hands,int Pants,int Shoes,int Piece,
        int Prepare, List<string> Skills,float Buff1,float Buff2,float Buff3,float Buff4,float Buff5,float DeBuff1,float DeBuff2,float DeBuff3)
    {
        // Arguments are copied strictly by position, so a caller passing them in the wrong order
        // gets stats silently swapped, since most of them share the int type.
        m_name = Name;
        m_rarity = Rarity;
        m_major = Major;
        m_description = Description;
        m_level = Level;
        m_life = Life;
        m_internal = Internal;
        m_strength = Strength;
        m_force = Force;
        m_attack = Attack;
        m_defense = Defense;
        m_speed = Speed;
        m_attraction = Attraction;
        // Life and internal are stored here without the clamping their setters apply, so a
        // constructed character can start with life above its limit or below 1.
        m_lifelimit = LLimit;
        m_internallimit = ILimit;
        hpadd = HpAdd;
        mpadd=MpAdd;
        stadd = StAdd;
        foadd = FoAdd;
        atadd = AtAdd;
        deadd = DeAdd;
        spadd = SpAdd;
        attradd = AttrAdd;
        weapon = Weapon;
        head = Head;
        cloth = Cloth;
        hands = Hands;
        pants = Pants;
        shoes = Shoes;
        piece = Piece;
        prepare = Prepare;
        // Only the list reference is stored, so later changes made through the caller's list show
        // up in this character's skills.
        skills = Skills;
        buff1 = Buff1;
        buff2 = Buff2;
        buff3 = Buff3;
        buff4 = Buff4;
        buff5 = Buff5;
        debuff1 = DeBuff1;
        debuff2 = DeBuff2;
        debuff3 = DeBuff3;

    }
    /*获取人物信息*/
    public string GetName
    {
        get
        {
            return m_name;
        }
    }
    /// <summary>
    /// Name, rarity, description and major have getters only; they can still change through the
    /// public fields.
    /// </summary>
    public string GetRarity
    {
        get
        {
            return m_rarity;
        }
    }
    public string GetDescription
    {
        get
        {
            return m_description;
        }
    }
    public string GetMajor
    {
        get
        {
            return m_major;
        }
    }
    /// <summary>
    /// Level has no range check; any int, including zero or negative, is accepted.
    /// </summary>
    public int GetLevel
    {
        get
        {
            return m_level;
        }
        set
        {
            m_level = value;
        }
    }
    public int GetLife
    {
        get
        {
            return m_life;
        }
        set
        {
            // Clamps to the range 1 to m_lifelimit. With limit 100, setting 150 stores 100 and
            // setting -5 stores 1. The upper check runs last, so if the limit is below 1 it wins:
            // with limit 0, setting -3 becomes 1 and then 0.
            m_life = value;
            //限制生命不小于1
            if (m_life < 1)
            {
                m_life = 1;
            }
            //限制生命不大于上限
            if (m_life > m_lifelimit)
            {
                m_life = m_lifelimit;
            }
        }
    }
    public int GetInternal
    {
        get
        {
            return m_internal;
        }
        set
        {
            // Same clamp as life, against m_internallimit, with the same order: a limit below 1
            // overrides the floor of 1.
            m_internal = value;
            if (m_internal < 1)
            {
                m_internal = 1;
            }
            if (m_internal > m_internallimit)
            {
                m_internal = m_internallimit;
            }
        }
    }
    /// <summary>
    /// Strength, force, attack, defense, speed and attraction pass values through unchecked.
    /// </summary>
    public int GetStrength
    {
        get
        {
            return m_strength;
        }
        set
        {
            m_strength = value;
        }
    }
    public int GetForce
    {
        get
        {
            return m_force;
        }
        set
        {
            m_force = value;
        }
    }
    public int GetAttack
    {
        get
        {
            return m_attack;
        }
        set
        {
            m_attack = value;
        }
    }
    public int GetDefense
    {
        get
        {
            return m_defense;
        }
        set
        {
            m_defense = value;
        }
    }
    public int GetSpeed
    {
        get
        {
            return m_speed;
        }
        set
        {
            m_speed = value;
        }
    }
    public int GetAttraction
    {
        get
        {
            return m_attraction;
        }
        set
        {
            m_attraction = value;
        }
    }
    public int GetLLimit
    {
        get
        {
            return m_lifelimit;
        }
        set
        {
            // Lowering the limit does not re-clamp m_life; the current value only comes into range
            // on its next write through GetLife.
            m_lifelimit = value;
        }
    }
    public int GetILimit
    {
        get
        {
            return  m_internallimit;
        }
        set
        {
            // As with the life limit, changing this does not touch the current m_internal.
            m_internallimit = value;
        }
    }
    public float GetBuff1
    {
        get
        {
            return buff1;
        }
        set
        {
            // Buff values are kept in the range 0 to 0.99: 1.2 becomes 0.99 and -0.1 becomes 0.
            // The other buff and debuff setters below repeat this exact clamp.
            buff1 = value;
            if(buff1>0.99f)
            {
                buff1 = 0.99f;
            }
            else if(buff1<0f)
            {
                buff1 = 0f;
            }
        }
    }
public float GetBuff2
    {
        get
        {
            return buff2;
        }
        set
        {
            buff2 = value;
            if(buff2>0.99f)
            {
                buff2 = 0.99f;
            }
            else if(buff2<0f)
            {
                buff2 = 0f;
            }
        }
    }
    public float GetBuff3
    {
        get
        {
            return buff3;
        }
        set
        {
            buff3 = value;
            if(buff3>0.99f)
            {
                buff3 = 0.99f;
            }
            else if (buff3 < 0f)
            {
                buff3 = 0f;
            }
        }
    }
    public float GetBuff4
    {
        get
        {
            return buff4;
        }
        set
        {
            buff4 = value;
            if(buff4>0.99f)
            {
                buff4 = 0.99f;
            }
            else if (buff4 < 0f)
            {
                buff4 = 0f;
            }
        }
    }
    public float GetBuff5
    {
        get
        {
            return buff5;
        }
        set
        {
            buff5 = value;
            if(buff5>0.99f)
            {
                buff5 = 0.99f;
            }
            else if (buff5 < 0f)
            {
                buff5 = 0f;
            }
        }
    }
    public float GetDeBuff1
    {
        get
        {
            return debuff1;
        }
        set
        {
            debuff1 = value;
            if(debuff1>0.99f)
            {
                debuff1 = 0.99f;
            }
            else if (debuff1 < 0f)
            {
                debuff1 = 0f;
            }
        }
    }
    public float GetDeBuff2
    {
        get
        {
            return debuff2;
        }
        set
        {
            debuff2 = value;
            if(debuff2>0.99f)
            {
                debuff2 = 0.99f;
            }
            else if (debuff2 < 0f)
            {
                debuff2 = 0f;
            }
        }
    }
    public float GetDeBuff3
    {
        get
        {
            return debuff3;
        }
        set
        {
            debuff3 = value;
            if(debuff3>0.99f)
            {
                debuff3 = 0.99f;
            }
            else if (debuff3 < 0f)
            {
                debuff3 = 0f;
            }
        }
    }
}
