/*
 * Holds one quest record as six strings (name, kind, progress step, description, target and
 * award), all set by the constructor. Each string is exposed as a public field and as a matching
 * get/set property with no checks.
 */
using UnityEngine;

//任务的种类、名字、进展状态、描述、需求、奖励
public class Mission
{
    public string m_name;
    /// <summary>
    /// MyDialogue.FlowComplete compares this with a string that includes its rich-text colour tags,
    /// so the stored kind must match that text exactly, tags included.
    /// </summary>
    public string m_kind;
    /// <summary>
    /// MyDialogue writes "进行中" when a mission is accepted and "已完成" when it is done. A bounty
    /// mission is reset to "未接受" so it can be taken again.
    /// </summary>
    public string m_step;
    public string m_description;
    public string m_target;
    public string m_award;

    public Mission(string Name, string Kind, string Step, string Description, string Target, string Award)
    {
        m_name = Name;
        m_kind = Kind;
        m_step = Step;
        m_description = Description;
        m_target = Target;
        m_award = Award;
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

    public string GetStep
    {
        get
        {
            return m_step;
        }
        set
        {
            m_step = value;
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

    public string GetTarget
    {
        get
        {
            return m_target;
        }
        set
        {
            m_target = value;
        }
    }

    public string GetAward
    {
        get
        {
            return m_award;
        }
        set
        {
            m_award = value;
        }
    }
}
