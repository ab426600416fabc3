/*
 * Connects Fungus flowcharts to game state kept in the Cards, GameManager, ShowUI and WhatAction
 * singletons. Most handlers read their arguments from the flowchart: Variables[0] is parsed as an
 * integer or index, and Variables[1] is used as a name. The flowchart must set these before it
 * invokes a handler. Finishing a mission builds reward buttons whose child object names carry the
 * payload; clicking a button applies that reward and destroys the button. Check methods answer the
 * flowchart by sending Fungus messages back to it.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Fungus;
using UnityEngine.SceneManagement;

public class MyDialogue : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it is only valid after this component has awakened. If several copies
    /// exist, the last one to wake wins.
    /// </summary>
    public static MyDialogue Instance;

    public GameObject PanelGameStart;
    public GameObject MissionReward;
    public GameObject RewardContent;
    public Button RewardEquip;
    public Button RewardMoney;
    public Button RewardItem;
    public Button RewardFeeling;
    public Button RewardFame;
    public Fungus.Character m_player;
    public Flowchart m_flowchart;
    /// <summary>
    /// Shared scratch value. FlowComplete uses it first as a mission index and then overwrites it
    /// with Variables[0] as a variant number, so its meaning depends on which method ran last.
    /// </summary>
    int index;

    //存储书本的位置
    public List<string> stealbooks = new List<string>();

    void Awake()
    {
        Instance = this;
    }

    #region Name
    void NameChange()
    {
        // Shows the naming panel; NameConfirm hides it again once a name is accepted.
        PanelGameStart.gameObject.SetActive(true);
    }
    public void NameConfirm()
    {
        // The panel's third child (index 2) must hold the InputField. An empty entry only shows a
        // prompt and leaves the panel open.
        if(PanelGameStart.transform.GetChild(2).GetComponent<InputField>().text != string.Empty)
        {
            Cards.Instance.MyName = PanelGameStart.transform.GetChild(2).GetComponent<InputField>().text;
            m_player.SetStandardText(Cards.Instance.MyName);
            // The name is stored and set on the speaking character before the broadcast, so
            // flowchart blocks that react to "NameConfirm" already see it.
            Flowchart.BroadcastFungusMessage("NameConfirm");
            PanelGameStart.SetActive(false);
            // A few exact names grant starting bonuses. This first one sets every item count to 4
            // through GetNum and adds a large sum of money. Any other name gets no bonus.
            if (Cards.Instance.MyName == "周若林")
            {
                for (int i = 0; i < Cards.Instance.m_item.Count; i++)
                {
                    Cards.Instance.m_item[i].GetNum = 4;
                }
                Cards.Instance.MyMoney += 5000000;
                Cards.Instance.InfoShow("哎，这么巧啊……");
            }
            else if (Cards.Instance.MyName == "乔峰")
            {
                // ShowUI.Instance.WhatItem turns an item name into an index into
                // Cards.Instance.m_item; the bonus adds one of that item.
                Cards.Instance.m_item[ShowUI.Instance.WhatItem("降龙十八掌")].GetNum += 1;
            }
            else if(Cards.Instance.MyName == "段誉")
            {
                Cards.Instance.m_item[ShowUI.Instance.WhatItem("六脉神剑")].GetNum += 1;
            }
            else if (Cards.Instance.MyName == "令狐冲")
            {
                Cards.Instance.m_item[ShowUI.Instance.WhatItem("独孤九剑")].GetNum += 1;
            }
            else if (Cards.Instance.MyName == "东方不败")
            {
                Cards.Instance.m_item[ShowUI.Instance.WhatItem("辟邪剑法")].GetNum += 1;
            }
            else if (Cards.Instance.MyName == "李赣")
            {
                Cards.Instance.InfoShow("你也是李赣啊，好巧");
                Cards.Instance.m_item[ShowUI.Instance.WhatItem("口吐芬芳")].GetNum += 1;
            }
            else if (Cards.Instance.MyName == "孙笑川")
            {
                Cards.Instance.InfoShow("你也是孙笑川啊，好巧");
                Cards.Instance.MyMoney += 8000;
            }
            else if (Cards.Instance.MyName == "林间晚月明")
            {
                Cards.Instance.InfoShow("好名字，不错");
                Cards.Instance.MyMoney += 100000;
            }
            

            
        }
        else
        {
            Cards.Instance.InfoShow("请输入姓名！");
        }
    }
    #endregion

    #region Battle
    //战斗剧情
    void GSChoose0()
    {
        // Variables[0] holds the character index. Setting piece to 10 meets the `>= 10` test in
        // TeamCheck and TeamsCheck, so this character counts as gathered before the scripted
        // battle starts.
        index = int.Parse(m_flowchart.Variables[0].ToString());
        Cards.Instance.m_character[index].piece = 10;
        Cards.Instance.m_character[index].prepare = 1;
        WhatAction.Instance.BattleAction("火车小混混", 0);
        Battle.Instance.m_plot = 0;
    }
    #endregion

    #region Mission
    //定位任务
    int WhichMission(string a)
    {
        // A linear scan that keeps the last index whose name matches. An unknown name is never
        // reported: it returns 0, so the first mission is changed instead.
        int result = 0;
        for(int i = 0; i < Cards.Instance.m_mission.Count; i++)
        {
            if(a == Cards.Instance.m_mission[i].GetName)
            {
                result = i;
            }
        }
        return result;
    }
    //接受任务
    void AcceptMission(string a)
    {
        // WhichMission runs again for each use, rescanning the list each time. This sets the same
        // three effects as FlowAccept, but takes the name as a parameter.
        Cards.Instance.InfoShow("接受任务：" + Cards.Instance.m_mission[WhichMission(a)].GetName);
        GameManager.Instance.ShowMessage(Cards.Instance.m_mission[WhichMission(a)].GetKind + "：" + Cards.Instance.m_mission[WhichMission(a)].GetName + "已接受");
        Cards.Instance.m_mission[WhichMission(a)].GetStep = "进行中";
    }
    //完成任务
    void CompleteMission(string a)
    {
        Cards.Instance.InfoShow("完成任务：" + Cards.Instance.m_mission[WhichMission(a)].GetName);
        // Unlike FlowComplete, this only shows an info line. It neither resets bounties nor opens
        // the reward panel.
        Cards.Instance.m_mission[WhichMission(a)].GetStep = "已完成";
    }
    //flow接受任务
    void FlowAccept()
    {
        // The mission name comes from Variables[1], and the index is cached in the shared field
        // for the next three lines.
        index = WhichMission(m_flowchart.Variables[1].ToString());
        Cards.Instance.InfoShow("接受任务：" + Cards.Instance.m_mission[index].GetName);
        GameManager.Instance.ShowMessage(Cards.Instance.m_mission[index].GetKind + "：" + Cards.Instance.m_mission[index].GetName + "已接受");
        Cards.Instance.m_mission[index].GetStep = "进行中";
    }
    //flow完成任务
    void FlowComplete()
    {
        index = WhichMission(m_flowchart.Variables[1].ToString());
        Cards.Instance.InfoShow("完成任务：" + Cards.Instance.m_mission[index].GetName);
        GameManager.Instance.ShowMessage(Cards.Instance.m_mission[index].GetKind + "：" + Cards.Instance.m_mission[index].GetName + "已完成");
        // Bounty missions go back to "未接受" so they can be repeated; every other kind is marked
        // done for good. The comparison includes the colour tags, so a kind string without them
        // falls into the else branch.
        if (Cards.Instance.m_mission[index].GetKind == "<color=blue>赏金任务</color>")
        {
            Cards.Instance.m_mission[index].GetStep = "未接受";
        }
        else
        {
            Cards.Instance.m_mission[index].GetStep = "已完成";
        }
        //完成报酬
        MissionReward.SetActive(true);
        // Clears rewards left from an earlier completion. Unity destroys objects at the end of the
        // frame, so childCount stays the same during this loop and every index stays valid.
        for (int i = 0; i < RewardContent.transform.childCount; i++)
        {
            Destroy(RewardContent.transform.GetChild(i).gameObject);
        }
        // Reuses index for a variant number from Variables[0]. So far only "去文苑吃饭" reads it: a
        // value of 1 gives 2 affection to each of two NPCs, and any other value gives 1 each.
        index = int.Parse(m_flowchart.Variables[0].ToString());
        // Chooses rewards by mission name. A name that is not listed leaves the reward panel open
        // and empty.
        switch (m_flowchart.Variables[1].ToString())
        {
            case "去文苑吃饭":
                if (index == 1)
                {
                    CreateReward("好感", "高慷慨", string.Empty, 2);
                    CreateReward("好感", "夏少年", string.Empty, 2);
                }
                else
                {
                    CreateReward("好感", "高慷慨", string.Empty, 1);
                    CreateReward("好感", "夏少年", string.Empty, 1);
                }
                break;
            case "回宿舍":
                CreateReward("金钱", string.Empty, string.Empty, 100);
                break;
            case "开学第一会":
                CreateReward("金钱", string.Empty, string.Empty, 100);
                CreateReward("装备", "背心", "lime", 0);
                CreateReward("装备", "草帽", "lime", 0);
                CreateReward("装备", "大裤衩子", "lime", 0);
                CreateReward("装备", "一次性手套", "lime", 0);
                CreateReward("装备", "拖孩", "lime", 0);
                CreateReward("装备", "扫帚", "lime", 0);
                break;
            case "队友集结：高慷慨":
                CreateReward("金钱", string.Empty, string.Empty, 1000);
                CreateReward("物品", "小还丹", string.Empty, 5);
                break;
            case "队友集结：夏少年":
                CreateReward("金钱", string.Empty, string.Empty, 1000);
                CreateReward("物品", "花拳绣腿", string.Empty, 1);
                break;
            case "队友集结：张震子":
                CreateReward("金钱", string.Empty, string.Empty, 1000);
                CreateReward("物品", "玉灵散", string.Empty, 5);
                break;
            case "队友集结：马骚男":
                CreateReward("金钱", string.Empty, string.Empty, 3000);
                break;
            case "开始比赛":
                CreateReward("金钱", string.Empty, string.Empty, 100);
                CreateReward("声望", string.Empty, string.Empty, 50);
                CreateReward("物品", "晕头转向（初级）", string.Empty, 1);
                break;
            case "集体任务：小试牛刀":
                CreateReward("金钱", string.Empty, string.Empty, 500);
                CreateReward("声望", string.Empty, string.Empty, 5);
                break;
            case "集体任务：再试牛刀":
                CreateReward("金钱", string.Empty, string.Empty, 2000);
                CreateReward("声望", string.Empty, string.Empty, 5);
                break;
            case "集体任务：三试牛刀":
                CreateReward("金钱", string.Empty, string.Empty, 5000);
                CreateReward("声望", string.Empty, string.Empty, 5);
                break;
            case "赏金：火车小混混":
                CreateReward("金钱", string.Empty, string.Empty, 1500);
                CreateReward("声望", string.Empty, string.Empty, 2);
                break;
            case "赏金：大东门小混混":
                CreateReward("金钱", string.Empty, string.Empty, 3500);
                CreateReward("声望", string.Empty, string.Empty, 5);
                break;
            case "赏金：映雪小混混":
                CreateReward("金钱", string.Empty, string.Empty, 6000);
                CreateReward("声望", string.Empty, string.Empty, 8);
                break;
            case "赏金：澡堂小混混":
                CreateReward("金钱", string.Empty, string.Empty, 8000);
                CreateReward("声望", string.Empty, string.Empty, 15);
                break;
        }
    }
    
    /// <summary>
    /// Clones the button template for the given kind into RewardContent. The button's own name
    /// stores the kind, and child 1 and child 2 names store the payload: for equipment, the name
    /// and rarity; for items and affection, the name and amount; for money and fame, child 1 holds
    /// the amount. Child 0's Text shows the label. GiveReward reads back this exact layout. For
    /// example, ("金钱", "", "", 100) gives a button named "金钱" whose child 1 is named "100". An
    /// unknown kind creates nothing.
    /// </summary>
    public void CreateReward(string kind, string name, string rarity,int num)
    {
        switch (kind)
        {
            case "装备":
                Button Equip = Instantiate(RewardEquip, RewardContent.transform);
                Equip.name = kind;
                Equip.transform.GetChild(1).gameObject.name = name;
                Equip.transform.GetChild(2).gameObject.name = rarity;
                // The rarity is used as the rich-text colour, for example "lime", so it must be a
                // valid colour value.
                Equip.transform.GetChild(0).GetComponent<Text>().text = "<color=" + rarity + ">" + name + "</color>";
                // The lambda captures this call's local button, so each clone passes itself to
                // GiveReward.
                Equip.onClick.AddListener(() => { GiveReward(Equip.gameObject); });
                break;
            case "金钱":
                Button Money = Instantiate(RewardMoney, RewardContent.transform);
                Money.name = kind;
                Money.transform.GetChild(1).gameObject.name = string.Empty + num;
                Money.transform.GetChild(0).GetComponent<Text>().text = string.Empty + num;
                Money.onClick.AddListener(() => { GiveReward(Money.gameObject); });
                break;
            case "物品":
                Button Item = Instantiate(RewardItem, RewardContent.transform);
                Item.name = kind;
                Item.transform.GetChild(1).gameObject.name = name;
                Item.transform.GetChild(2).gameObject.name = string.Empty + num;
                // The label colour comes from the item's stored rarity, so the name must match an
                // item that WhatItem can find.
                Item.transform.GetChild(0).GetComponent<Text>().text = "<color=" + Cards.Instance.m_item[ShowUI.Instance.WhatItem(name)].m_rarity + ">" + name + "</color>" + "*" + num;
                Item.onClick.AddListener(() => { GiveReward(Item.gameObject); });
                break;
            case "好感":
                Button Feeling = Instantiate(RewardFeeling, RewardContent.transform);
                Feeling.name = kind;
                Feeling.transform.GetChild(1).gameObject.name = name;
                Feeling.transform.GetChild(2).gameObject.name = string.Empty + num;
                // The NPC is found with WhatNpc, which falls back to index 0 for an unknown name.
                Feeling.transform.GetChild(0).GetComponent<Text>().text = "<color=" + Cards.Instance.m_npc[WhatNpc(name)].m_rarity + ">" + name + "</color>" + "*" + num ;
                Feeling.onClick.AddListener(() => { GiveReward(Feeling.gameObject); });
                break;
            case "声望":
                Button Fame = Instantiate(RewardFame, RewardContent.transform);
                Fame.name = kind;
                Fame.transform.GetChild(1).gameObject.name = string.Empty + num;
                Fame.transform.GetChild(0).GetComponent<Text>().text = string.Empty + num;
                Fame.onClick.AddListener(() => { GiveReward(Fame.gameObject); });
                break;
        }
    }    
    /// <summary>
    /// Same lookup as WhichMission, but over NPC names: the last match wins, and 0 is returned when
    /// nothing matches.
    /// </summary>
    public int WhatNpc(string a)
    {
        int result = 0;
        for (int i = 0; i < Cards.Instance.m_npc.Count; i++)
        {
            if (a == Cards.Instance.m_npc[i].m_name)
            {
                result = i;
            }
        }
        return result;
    }
    /// <summary>
    /// Dispatches on the button name set in CreateReward and parses amounts back from the child
    /// object names. If the name matches no case, the button is still destroyed with no effect.
    /// </summary>
    public void GiveReward(GameObject a)
    {
        switch (a.name)
        {
            case "装备":
                Cards.Instance.DrawName = a.transform.GetChild(1).gameObject.name;
                Cards.Instance.DrawRarity = a.transform.GetChild(2).gameObject.name;
                // DrawEquip runs after DrawName and DrawRarity are set, so it receives this
                // reward's equipment.
                Cards.Instance.DrawEquip();
                break;
            case "金钱":
                // The child name was written from an int in CreateReward, so int.Parse gets back
                // the same number, such as "100" becoming 100.
                Cards.Instance.MyMoney += int.Parse(a.transform.GetChild(1).gameObject.name);
                Cards.Instance.InfoShow("金钱+" + a.transform.GetChild(1).gameObject.name);
                break;
            case "物品":
                // Adds to m_num directly, which skips the GetNum clamp.
                Cards.Instance.m_item[ShowUI.Instance.WhatItem(a.transform.GetChild(1).gameObject.name)].m_num += int.Parse(a.transform.GetChild(2).gameObject.name);
                Cards.Instance.InfoShow("获得<color=" + Cards.Instance.m_item[ShowUI.Instance.WhatItem(a.transform.GetChild(1).gameObject.name)].m_rarity + ">" + a.transform.GetChild(1).gameObject.name + "</color>" + "*" + a.transform.GetChild(2).gameObject.name);
                break;
            case "好感":
                Cards.Instance.m_npc[WhatNpc(a.transform.GetChild(1).gameObject.name)].m_feeling += int.Parse(a.transform.GetChild(2).gameObject.name);
                Cards.Instance.InfoShow("<color=" + Cards.Instance.m_npc[WhatNpc(a.transform.GetChild(1).gameObject.name)].m_rarity + ">" + a.transform.GetChild(1).gameObject.name + "</color>" + "好感度+" + a.transform.GetChild(2).gameObject.name);
                break;
            case "声望":
                Cards.Instance.MyFame += int.Parse(a.transform.GetChild(1).gameObject.name);
                Cards.Instance.InfoShow("声望+" + a.transform.GetChild(1).gameObject.name);
                break;
        }
        // The button is removed once applied, so each reward can be claimed only once.
        Destroy(a.gameObject);
    }
    #endregion

    //墙街剧情
    void GSChoose1()
    {
        // Accepts the mission named in Variables[1] first. It then sets the clock to day 0, hour
        // 18, switches scene, sets a phone item's count to exactly 1 and adds 5000 money.
        FlowAccept();
        GameManager.Instance.day = 0;
        GameManager.Instance.time = 18;
        GameManager.Instance.ShowMessage("欢迎进入校园幻想录！");
        GameManager.Instance.SwitchScenes("火车餐厅");
        Cards.Instance.m_item[ShowUI.Instance.WhatItem("破旧的vovo手机")].GetNum = 1;
        Cards.Instance.MyMoney += 5000;
    }

    #region ChangeData
    //flowchart改变属性
    void ChangeGood()
    {
        // Variables[0] is added as is, so a negative value lowers the stat.
        Cards.Instance.MyGood += int.Parse(m_flowchart.Variables[0].ToString());
    }

    void ChangeFame()
    {
        Cards.Instance.MyFame += int.Parse(m_flowchart.Variables[0].ToString());
    }

    public void ChangeFeeling()
    {
        // Adds the signed amount in Variables[0] to the affection of the NPC named in
        // Variables[1]. The sign only picks the message text: "-3" shows "好感度-3", and "0" goes to
        // the else branch and shows "好感度-0".
        Cards.Instance.m_npc[WhatNpc(m_flowchart.Variables[1].ToString())].m_feeling += int.Parse(m_flowchart.Variables[0].ToString());
        if(int.Parse(m_flowchart.Variables[0].ToString()) > 0)
        {
            Cards.Instance.InfoShow("<color=" + Cards.Instance.m_npc[WhatNpc(m_flowchart.Variables[1].ToString())].m_rarity + ">" + m_flowchart.Variables[1].ToString() + "</color>" + "好感度+" + int.Parse(m_flowchart.Variables[0].ToString()));
        }
        else
        {
            Cards.Instance.InfoShow("<color=" + Cards.Instance.m_npc[WhatNpc(m_flowchart.Variables[1].ToString())].m_rarity + ">" + m_flowchart.Variables[1].ToString() + "</color>" + "好感度-" + (-int.Parse(m_flowchart.Variables[0].ToString())));
        }
    }

    void ChangeMoney()
    {
        // Same pattern as ChangeFeeling, but for money. A positive amount shows "金钱+N", and zero
        // or a negative amount shows "金钱-" followed by its absolute value.
        Cards.Instance.MyMoney += int.Parse(m_flowchart.Variables[0].ToString());
        if (int.Parse(m_flowchart.Variables[0].ToString()) > 0)
        {
            Cards.Instance.InfoShow("金钱+" + int.Parse(m_flowchart.Variables[0].ToString()));
        }
        else
        {
            Cards.Instance.InfoShow("金钱-" + (-int.Parse(m_flowchart.Variables[0].ToString())));
        }
    }

    void ChangeItem()
    {
        // Adds the signed count in Variables[0] to the item named in Variables[1] directly through
        // m_num, so the GetNum clamp does not apply.
        Cards.Instance.m_item[ShowUI.Instance.WhatItem(m_flowchart.Variables[1].ToString())].m_num += int.Parse(m_flowchart.Variables[0].ToString());
        Cards.Instance.InfoShow("获得<color=" + Cards.Instance.m_item[ShowUI.Instance.WhatItem(m_flowchart.Variables[1].ToString())].m_rarity + ">" + m_flowchart.Variables[1].ToString() + "</color>" + "*" + int.Parse(m_flowchart.Variables[0].ToString()));
    }

    void ChangeBattle()
    {
        // Passes the name from Variables[1] and the number from Variables[0] to BattleAction, the
        // same call GSChoose0 makes with fixed values.
        WhatAction.Instance.BattleAction(m_flowchart.Variables[1].ToString(), int.Parse(m_flowchart.Variables[0].ToString()));
    }

    void ChangeScene()
    {
        // The scene name comes from Variables[1] and is passed to GameManager as is.
        GameManager.Instance.SwitchScenes(m_flowchart.Variables[1].ToString());
    }

    void ChangeTime()
    {
        // Moves the clock forward to the target hour in Variables[0]. If the target is not later
        // than the current hour, it becomes that hour on the next day. For example, time 20 with
        // target 8 gives day + 1 at hour 8, and time 8 with target 8 also moves to the next day.
        if(GameManager.Instance.time < int.Parse(m_flowchart.Variables[0].ToString()))
        {
            GameManager.Instance.time = int.Parse(m_flowchart.Variables[0].ToString());
        }
        else
        {
            GameManager.Instance.day += 1;
            GameManager.Instance.time = int.Parse(m_flowchart.Variables[0].ToString());
        }
    }
    #endregion

    /// <summary>
    /// For the mission named in Variables[1], checks whether enough proof items are held. On
    /// success it sends that mission's done message and then takes the items through GetNum, which
    /// never drops below zero. Every shortfall sends the same shared "not done" message.
    /// </summary>
    void MissionCheck()
    {
        switch (m_flowchart.Variables[1].ToString())
        {
            case "集体任务：小试牛刀":
                if (Cards.Instance.m_item[ShowUI.Instance.WhatItem("火车小混混证明")].m_num >= 5)
                {
                    m_flowchart.SendFungusMessage("集体1完成");
                    Cards.Instance.m_item[ShowUI.Instance.WhatItem("火车小混混证明")].GetNum -= 5;
                }
                else
                {
                    m_flowchart.SendFungusMessage("比赛老师未完");
                }
                break;
            case "赏金：火车小混混":
                if (Cards.Instance.m_item[ShowUI.Instance.WhatItem("火车小混混证明")].m_num >= 10)
                {
                    m_flowchart.SendFungusMessage("赏金火车完成");
                    Cards.Instance.m_item[ShowUI.Instance.WhatItem("火车小混混证明")].GetNum -= 10;
                }
                else
                {
                    m_flowchart.SendFungusMessage("比赛老师未完");
                }
                break;
            case "集体任务：再试牛刀":
                if (Cards.Instance.m_item[ShowUI.Instance.WhatItem("大东门小混混证明")].m_num >= 10)
                {
                    m_flowchart.SendFungusMessage("集体2完成");
                    Cards.Instance.m_item[ShowUI.Instance.WhatItem("大东门小混混证明")].GetNum -= 10;
                }
                else
                {
                    m_flowchart.SendFungusMessage("比赛老师未完");
                }
                break;
            case "赏金：大东门小混混":
                if (Cards.Instance.m_item[ShowUI.Instance.WhatItem("大东门小混混证明")].m_num >= 10)
                {
                    m_flowchart.SendFungusMessage("赏金大东门完成");
                    Cards.Instance.m_item[ShowUI.Instance.WhatItem("大东门小混混证明")].GetNum -= 10;
                }
                else
                {
                    m_flowchart.SendFungusMessage("比赛老师未完");
                }
                break;
            case "集体任务：三试牛刀":
                // This case needs both proof items, at least 5 of each. Both are taken only when
                // both counts are enough.
                if (Cards.Instance.m_item[ShowUI.Instance.WhatItem("映雪小混混证明")].m_num >= 5 && Cards.Instance.m_item[ShowUI.Instance.WhatItem("澡堂小混混证明")].m_num >= 5)
                {
                    m_flowchart.SendFungusMessage("集体3完成");
                    Cards.Instance.m_item[ShowUI.Instance.WhatItem("映雪小混混证明")].GetNum -= 5;
                    Cards.Instance.m_item[ShowUI.Instance.WhatItem("澡堂小混混证明")].GetNum -= 5;
                }
                else
                {
                    m_flowchart.SendFungusMessage("比赛老师未完");
                }
                break;
            case "赏金：映雪小混混":
                if (Cards.Instance.m_item[ShowUI.Instance.WhatItem("映雪小混混证明")].m_num >= 10)
                {
                    m_flowchart.SendFungusMessage("赏金映雪完成");
                    Cards.Instance.m_item[ShowUI.Instance.WhatItem("映雪小混混证明")].GetNum -= 10;
                }
                else
                {
                    m_flowchart.SendFungusMessage("比赛老师未完");
                }
                break;
            case "赏金：澡堂小混混":
                if (Cards.Instance.m_item[ShowUI.Instance.WhatItem("澡堂小混混证明")].m_num >= 10)
                {
                    m_flowchart.SendFungusMessage("赏金澡堂完成");
                    Cards.Instance.m_item[ShowUI.Instance.WhatItem("澡堂小混混证明")].GetNum -= 10;
                }
                else
                {
                    m_flowchart.SendFungusMessage("比赛老师未完");
                }
                break;
            // Names not listed send no message at all, so the flowchart gets no reply.
            default:
                break;
        }
    }

    /// <summary>
    /// Each name maps to a fixed character index from 0 to 3. The two tests cover opposite cases,
    /// so exactly one message is sent. Unknown names send nothing.
    /// </summary>
    void TeamCheck()
    {
        switch (m_flowchart.Variables[1].ToString())
        {
            case "高慷慨":
                if (Cards.Instance.m_character[0].piece < 10)
                {
                    m_flowchart.SendFungusMessage("高慷慨不齐");
                }
                if (Cards.Instance.m_character[0].piece >= 10)
                {
                    m_flowchart.SendFungusMessage("高慷慨集齐");
                }
                break;
            case "夏少年":
                if (Cards.Instance.m_character[1].piece < 10)
                {
                    m_flowchart.SendFungusMessage("夏少年不齐");
                }
                if (Cards.Instance.m_character[1].piece >= 10)
                {
                    m_flowchart.SendFungusMessage("夏少年集齐");
                }
                break;
            case "张震子":
                if (Cards.Instance.m_character[2].piece < 10)
                {
                    m_flowchart.SendFungusMessage("张震子不齐");
                }
                if (Cards.Instance.m_character[2].piece >= 10)
                {
                    m_flowchart.SendFungusMessage("张震子集齐");
                }
                break;
            case "马骚男":
                if (Cards.Instance.m_character[3].piece < 10)
                {
                    m_flowchart.SendFungusMessage("马骚男不齐");
                }
                if (Cards.Instance.m_character[3].piece >= 10)
                {
                    m_flowchart.SendFungusMessage("马骚男集齐");
                }
                break;
            default:
                break;
        }
    }

    void TeamsCheck()
    {
        bool gathered = true;
        // All of the first four characters need piece >= 10; a single one below that sends "队员不齐".
        // m_character must hold at least four entries.
        for(int i = 0; i < 4; i++)
        {
            if(Cards.Instance.m_character[i].piece < 10)
            {
                gathered = false;
            }
        }
        if(gathered == true)
        {
            m_flowchart.SendFungusMessage("队员集齐");
        }
        else
        {
            m_flowchart.SendFungusMessage("队员不齐");
        }
    }

    //open identify panel
    public void OpenIdentify()
    {
        // Shows the identify panel, sets WhatAction.Instance.MapKind to 13, then asks ShowUI to
        // fill the panel using the "鉴定" argument.
        ShowUI.Instance.PanelIdentify.SetActive(true);
        WhatAction.Instance.MapKind = 13;
        ShowUI.Instance.CreateItem("鉴定");
    }

    void StealBook()
    {
        // A single roll between 0 and 1 picks the outcome. A roll above 0.6 picks a book: up to
        // 0.65 for the first (5%), up to 0.78 for the second (13%), up to 0.87 for the third (9%),
        // and above that for the fourth (13%). A roll below 0.1 means caught (10%), and anything
        // else is an ordinary result (50%).
        float a = Random.Range(0.0f, 1.0f);
        string book = string.Empty;
        bool isnew = true;
        if (a > 0.6f)
        {
            if (a > 0.6 && a <= 0.65f)
            {
                book = "易筋经";
            }
            else if (a > 0.65 && a <= 0.78f)
            {
                book = "拈花指";
            }
            else if (a > 0.78 && a <= 0.87f)
            {
                book = "金瓶梅";
            }
            else
            {
                book = "海底两万里";
            }
            // A book counts as new only if no earlier entry in the list has the same name.
            for(int i = 0; i < stealbooks.Count; i++)
            {
                if(stealbooks[i] == book)
                {
                    isnew = false;
                }
            }
            // A new book broadcasts "顺书" plus its name and is recorded, so later rolls treat it as
            // a duplicate.
            if (isnew == true)
            {
                Flowchart.BroadcastFungusMessage("顺书" + book);
                stealbooks.Add(book);
            }
            else
            {
                // A duplicate with all four books held sends the hidden-ending message. With fewer
                // than four, the whole roll is redone from scratch, so the retry can also come out
                // as caught or ordinary instead of another book.
                if(stealbooks.Count >= 4)
                {
                    Flowchart.BroadcastFungusMessage("顺书隐藏");
                }
                else
                {
                    StealBook();
                }
            }
           

        }
        else if (a < 0.1f)
        {
            Flowchart.BroadcastFungusMessage("顺书被抓");

        }
        else
        {
            Flowchart.BroadcastFungusMessage("顺书日常");
        }
    }
}
