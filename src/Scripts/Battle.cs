/*
 * Runs a real-time battle between the selected character (fields prefixed m, side "我") and an
 * opponent (fields prefixed y, side "你"), with an optional pet on the player's side. Update drives
 * a state machine every frame. PREPARE builds stats, status tables and UI from the shared Cards
 * data. START fills two action bars and resolves actions. FINISH or ESCAPE is settled by
 * BattleResult, which writes health, energy and money back and moves to NULL. Player input enters
 * through UseSkill, UseItem and MyAction, while damage, status stacks and skills go through the
 * Calculate*Demage, AddState and Skill helpers, and MyS and EnemyS count states down after each
 * side acts.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class Battle : MonoBehaviour
{
    /// <summary>
    /// Last nonzero damage dealt by the player side, written by CheckMDemage and read by the
    /// counter-attack skill in Skill. A hit cancelled to 0 by invisibility leaves the previous
    /// value in place, because CheckMDemage only records positive damage.
    /// </summary>
    private int mlastdemage;
    /// <summary>
    /// Mirror of mlastdemage for the opponent, written by CheckYDemage and doubled as attack input
    /// when the player uses the counter-attack skill.
    /// </summary>
    private int ylastdemage;
    private void Awake()
    {
        // Publishes this component through the static Instance so other scripts can call its
        // public methods; if several Battle components wake, the last one wins.
        Instance = this;
    }

    private string cyname()
    {
        // Wraps the opponent's name in a rich-text color tag built from YColor, e.g. YColor "red"
        // gives <color=red>name</color>, for messages written to BattleMsg.
        return "<color=" + YColor + ">" + YName + "</color>";
    }    

    string cmname()
    {
        // Same tag built from the active character's rarity and name; WhatAction.Instance.WHO
        // picks the character, and the same index selects whose stats, weapon and buffs the rest
        // of this class reads.
        return "<color=" + Cards.Instance.m_character[WhatAction.Instance.WHO].GetRarity + ">" + Cards.Instance.m_character[WhatAction.Instance.WHO].GetName + "</color>";
    }

    void BMUpdate(string a)
    {
        // Appends one message on a new line. The log is only emptied in the PREPARE step, so it
        // grows for the whole battle; callers that pass text already starting with a newline leave
        // a blank line.
        BattleMsg.text += "\n" + a;
    }

    string csname()
    {
        // Colors the name of the skill at index skillnum, the selection that UseSkill acts on.
        return "<color=" + Cards.Instance.m_skill[skillnum].GetRarity + ">" + Cards.Instance.m_skill[skillnum].GetName + "</color>";
    }

    void skillmp(int a)
    {
        // Logs that the selected skill needs more internal energy than mscore holds, showing the
        // required amount.
        BattleMsg.text += "\n内力不足，需要" + a + "内力";        
    }

    /// <summary>
    /// Entry point for the skill button: only active skills run, and only when mscore covers their
    /// listed cost. The cost itself is subtracted later, at the end of Skill.
    /// </summary>
    public void UseSkill()
    {
        if (Cards.Instance.m_skill[skillnum].GetKind == "主动技能")
        {
            if (mscore >= Cards.Instance.m_skill[skillnum].GetNeed)
            {
                // MyAction can still refuse if the battle is not in START or the action bar is not
                // full; the ShowUI call below runs either way.
                MyAction(Cards.Instance.m_skill[skillnum].m_name);
                ShowUI.Instance.OpenBattleSkill();
            }
            else
            {
                skillmp(Cards.Instance.m_skill[skillnum].GetNeed);
            }
        }
        else
        {
            // Passive skills are not triggered here; PassiveSkill applies their effect once per
            // battle during PREPARE.
            Cards.Instance.InfoShow("被动技能，无法使用！");
        }
    }

    //检查我的伤害
    void CheckMDemage()
    {
        // Records one player hit in the statistics: the largest hit, the running total and the
        // last hit. The reset to 0 means ShowDemage and the health change must read mdemage before
        // this runs, which is the order CalculateMDemage keeps.
        if (mdemage > 0)
        {
            if (mdemage > mmaxdemage)
            {
                mmaxdemage = mdemage;
            }
            mtotaldemage += (int)mdemage;
            mlastdemage = (int)mdemage;
            mdemage = 0;
        }
    }
    //检查你的伤害
    void CheckYDemage()
    {
        // Same bookkeeping for damage the opponent deals; ShowRecord and the counter-attack skill
        // read the results.
        if (ydemage > 0)
        {
            if (ydemage > ymaxdemage)
            {
                ymaxdemage = ydemage;
            }
            ytotaldemage += (int)ydemage;
            ylastdemage = (int)ydemage;
            ydemage = 0;
        }
    }
    //伤害产生
    void ShowDemage(string who)
    {
        // Loads the damage popup prefab from Resources on every call. The argument names who
        // receives the hit: "我" spawns under mDemage showing ydemage, and any other value spawns
        // under yDemage showing mdemage.
        GameObject d = (GameObject)Resources.Load("Demage", typeof(GameObject));
        if (who == "我")
        {
            GameObject ygo = Instantiate(d, mDemage.transform);
            ygo.GetComponent<Text>().text = "-" + ydemage;
        }
        else
        {
            GameObject mgo = Instantiate(d, yDemage.transform);
            mgo.GetComponent<Text>().text = "-" + mdemage;            
        }        
    }
    //我的伤害
    void CalculateMDemage(float attack)
    {
        // Crit chance is 5% plus mcritmulti, which PassiveState sets to 1% per accurate stack, so
        // 10 stacks give 15%. Only 75% of the opponent's defense counts, further scaled by a roll
        // from 0.8 to 1. Example: attack 100, ydefense 40 and a roll of 1 give 100 - 30 = 70, or
        // 150 - 30 = 120 on a crit.
        if (Random.Range(0, 1f) < 0.05f + mcritmulti)
        {
            mdemage = (int)(attack * 1.5f - ydefense * 0.75f * Random.Range(0.8f, 1f));
            mCrit.SetActive(true);
        }
        else
        {
            mdemage = (int)(attack - ydefense * 0.75f* Random.Range(0.8f, 1f));
        }
        // Every hit deals at least 1 before the invisibility check, so defense alone cannot block
        // a hit completely; only invisibility can drop it to 0.
        if (mdemage < 1)
        {
            mdemage = 1;
        }
        #region 状态影响 -----------------------------
        // Opponent invisibility dodges with 1% per stack, e.g. 3 stacks give a 3% chance to cancel
        // the whole hit and log it.
        if(ypositive["invisible"]>0 && Random.Range(0,1f)<0.01f* ypositive["invisible"])
        {
            mdemage = 0;
            BMUpdate(cyname() + "触发隐身！");
        }
        #endregion
        // Order matters here: the popup and the health change read mdemage, and only then does
        // CheckMDemage record it and clear it.
        ShowDemage("你");
        yhealth -= mdemage;
        CheckMDemage();
    }
    //你的伤害
    void CalculateYDemage(float attack)
    {
        // Mirror of CalculateMDemage for the opponent's attacks, except that the player's full
        // defense is subtracted instead of 75% of it. Example: attack 100, mdefense 40, roll 1
        // gives 60, or 110 on a crit.
        if (Random.Range(0, 1f) < 0.05f + ycritmulti)
        {
            ydemage = (int)(attack * 1.5f - mdefense * Random.Range(0.8f, 1f));
            yCrit.SetActive(true);
        }
        else
        {
            ydemage = (int)(attack - mdefense * Random.Range(0.8f, 1f));
        }
        if (ydemage < 1)
        {
            ydemage = 1;
        }
        #region 状态影响 -----------------------------
        // Player invisibility dodges incoming hits with 1% per stack, the same rule as for the
        // opponent above.
        if (mpositive["invisible"] > 0 && Random.Range(0, 1f) < 0.01f * mpositive["invisible"])
        {
            ydemage = 0;
            BMUpdate(cmname() + "触发隐身！");
        }
        #endregion
        ShowDemage("我");
        mhealth -= ydemage;
        CheckYDemage();
    }

    //宠物信息
    public int whichpet()
    {
        // Returns the index of the pet marked ready (m_prepare == 1), or -1 if none is marked.
        // When several are marked, the loop keeps the last one.
        int a = -1;
        for (int i = 0; i < Cards.Instance.mypet.Count; i++)
        {
            if (Cards.Instance.mypet[i].m_prepare == 1)
            {
                a = i;
            }
        }
        return a;
    }

    //宠物伤害
    void CalculatePDemage(float attack)
    {
        // Pet hits use a fixed 5% crit chance (0 to 99 below 5), subtract the opponent's full
        // defense and are floored at 1. Unlike player hits, they skip the invisibility roll, the
        // damage popup and the CheckMDemage statistics, so ShowRecord does not include them.
        if (Random.Range(0, 100) < 5)
        {
            pdemage = (int)(attack * 1.5f - ydefense * Random.Range(0.8f, 1f));
            pCrit.SetActive(true);
        }
        else
        {
            pdemage = (int)(attack - ydefense * Random.Range(0.8f, 1f));
        }
        if (pdemage < 1)
        {
            pdemage = 1;
        }
        // Health is reduced directly; the defeat check happens later, in the START branch of
        // BattleCommon, when yhealth is at or below 0.
        yhealth -= pdemage;
    }

    string cpname()
    {
        // Both callers only reach this with a ready pet, so whichpet does not return -1 here; the
        // name is colored by the pet's rarity field.
        return "<color=" + Cards.Instance.mypet[whichpet()].m_rarity + ">" + Cards.Instance.mypet[whichpet()].m_name + "</color>";
    }

    //状态附加，谁，名字，概率，持续时间
    void AddState(string who,string name,float rate,int last)
    {
        // One roll against rate decides whether the state is added at all. On success, `last`
        // stacks are added to the count, so repeated applications pile up until ShowState clamps
        // them to statelimit. Stacks serve both as remaining ticks and as strength, because most
        // effects scale at 1% per stack. Side "我" targets the player's tables, any other side the
        // opponent's, and an unknown state name changes nothing.
        if (Random.Range(0, 1f) < rate)
        {
            if (name != null)
            {
                switch (name)
                {
                    #region 坏状态
                    // Bleed: each MyS or EnemyS tick costs 1% of max health per stack.
                    case "流血":
                        if (who == "我")
                        {
                            mnegative["bleed"] += last;
                        }
                        else
                        {
                            ynegative["bleed"] += last;
                        }
                         break;

                    // Poison: each tick drains 1% of max internal energy per stack.
                    case "中毒":
                        if (who == "我")
                        {
                            mnegative["poison"] += last;
                        }
                        else
                        {
                            ynegative["poison"] += last;
                        }
                        break;

                    // Weak: lowers attack by 1% per stack in PassiveState.
                    case "无力":
                        if (who == "我")
                        {
                            mnegative["weak"] += last;
                        }
                        else
                        {
                            ynegative["weak"] += last;
                        }
                        break;

                    // Fragile: lowers defense by 1% per stack in PassiveState.
                    case "脆弱":
                        if (who == "我")
                        {
                            mnegative["fragile"] += last;
                        }
                        else
                        {
                            ynegative["fragile"] += last;
                        }
                        break;

                    // Confuse: a 1% chance per stack that a ready actor hits itself instead of
                    // acting.
                    case "迷惑":
                        if (who == "我")
                        {
                            mnegative["confuse"] += last;
                        }
                        else
                        {
                            ynegative["confuse"] += last;
                        }
                        break;

                    // Dizzy: a 1% chance per stack that a ready actor loses its action; it is
                    // checked before confuse.
                    case "晕眩":
                        if (who == "我")
                        {
                            mnegative["dizzy"] += last;
                        }
                        else
                        {
                            ynegative["dizzy"] += last;
                        }
                        break;

                    // Slow: lowers speed, and with it the action-bar fill rate, by 1% per stack.
                    case "减速":
                        if (who == "我")
                        {
                            mnegative["slow"] += last;
                        }
                        else
                        {
                            ynegative["slow"] += last;
                        }
                        break;
                    #endregion

                    #region 好状态
                    // Cure: each tick heals 1% of max health per stack.
                    case "治愈":
                        if (who == "我")
                        {
                            mpositive["cure"] += last;
                        }
                        else
                        {
                            ypositive["cure"] += last;
                        }
                        break;

                    // Work: each tick restores 1% of max internal energy per stack.
                    case "运功":
                        if (who == "我")
                        {
                            mpositive["work"] += last;
                        }
                        else
                        {
                            ypositive["work"] += last;
                        }
                        break;

                    // Store: raises attack by 1% per stack.
                    case "蓄力":
                        if (who == "我")
                        {
                            mpositive["store"] += last;
                        }
                        else
                        {
                            ypositive["store"] += last;
                        }
                        break;

                    // Hard: raises defense by 1% per stack.
                    case "坚固":
                        if (who == "我")
                        {
                            mpositive["hard"] += last;
                        }
                        else
                        {
                            ypositive["hard"] += last;
                        }
                        break;

                    // Accurate: adds 1% crit chance per stack.
                    case "精准":
                        if (who == "我")
                        {
                            mpositive["accurate"] += last;
                        }
                        else
                        {
                            ypositive["accurate"] += last;
                        }
                        break;

                    // Invisible: a 1% chance per stack to dodge an incoming hit completely.
                    case "隐身":
                        if (who == "我")
                        {
                            mpositive["invisible"] += last;
                        }
                        else
                        {
                            ypositive["invisible"] += last;
                        }
                        break;

                    // Speedy: raises speed by 1% per stack.
                    case "神行":
                        if (who == "我")
                        {
                            mpositive["speedy"] += last;
                        }
                        else
                        {
                            ypositive["speedy"] += last;
                        }
                        break;
                        #endregion
                }
            }
        }
    }

    //获取我的攻击力
    float mnattack()
    {
        // The attack value rolls between 90% and 100% of mattack, which PassiveState keeps updated
        // from status effects.
        return mattack * Random.Range(0.9f, 1f);
    }

    //获取你的攻击力
    float ynattack()
    {
        return yattack * Random.Range(0.9f, 1f);
    }

    float pnattack()
    {
        // Same roll for the pet, based on pattack as set at the start of PetAction.
        return pattack * Random.Range(0.9f, 1f);
    }

    void PetAction()
    {
        // Runs after every player turn and does nothing without a ready pet. Half the time the pet
        // attacks normally and may add a state depending on its name; otherwise it uses its single
        // skill.
        if (whichpet() != -1)
        {
            // Hunger scales pet attack down proportionally. Attack 200 with hunger 0.1 gives 200 -
            // 20 = 180; hunger of 1 or more gives 0 or less, and CalculatePDemage then floors each
            // hit at 1.
            pattack = (int)(Cards.Instance.mypet[whichpet()].m_attack - Cards.Instance.mypet[whichpet()].m_attack * Cards.Instance.mypet[whichpet()].m_hunger);

            if (Random.Range(0, 100) < 50)
            {
                BMUpdate(cpname() + "使用了<color=white>普通攻击</color>");
                CalculatePDemage(pnattack());
                switch (Cards.Instance.mypet[whichpet()].m_name)
                {
                    case "田园猫": AddState("你", "流血", 0.5f, 1); break;
                    case "橘猫": AddState("你", "流血", 0.3f, 2); break;
                    case "哈士奇":
                        {
                            // This pet's normal attack can confuse either side with equal odds,
                            // including the player's own character.
                            AddState("我", "迷惑", 0.3f, 1);
                            AddState("你", "迷惑", 0.3f, 1);
                        }
                        break;                        
                }
            }
            else
            {
                // The skill name is compared with its color tags included, so the stored m_skill
                // text must match the tagged strings below exactly.
                string skill = Cards.Instance.mypet[whichpet()].m_skill;
                BMUpdate(cpname() + "使用了" + skill);
                switch (skill)
                {
                    // Two hits at 60% each, so defense is subtracted twice and each hit gets its
                    // own floor of 1.
                    case "<color=white>爪击</color>": for (int i = 0; i < 2; i++) { CalculatePDemage(pnattack()*0.6f); } break;
                    // Nested range: the inner roll gives 3 to 6 and the outer roll gives 3 up to
                    // one below that, so speedy lasts 3 to 5 turns, with 3 most likely because an
                    // inner 3 or 4 leaves only 3.
                    case "<color=lime>脚底生风</color>": AddState("我", "神行", 1f, Random.Range(3, Random.Range(3, 7))); break;
                    case "<color=cyan>致命翻滚</color>": CalculatePDemage(pnattack() * 1.7f); AddState("我", "减速",0.5f,1); break;
                    // Fragile duration: the inner roll gives 3 or 4 and the outer roll gives 2 up
                    // to one below that, so 2 or 3 turns.
                    case "<color=red>蛮王冲撞</color>": CalculatePDemage(pnattack() * 2.2f); AddState("你", "脆弱", 1f, Random.Range(2, Random.Range(3, 5))); break;
                    case "<color=white>万恶之源</color>": CalculatePDemage(pnattack() * 1.2f); AddState("你", "无力", 0.5f, 1); break;
                    case "<color=cyan>摇头摆尾</color>": CalculatePDemage(pnattack() * 1.4f); AddState("我", "治愈", 1f, 2); break;
                    // Dizzy lasts 1 to 3 turns, because the upper bound of the integer range is
                    // exclusive.
                    case "<color=purple>十万伏特</color>": CalculatePDemage(pnattack() * 1.8f); AddState("你", "晕眩", 1f, Random.Range(1, 4)); break;
                    // Seven hits at 50% each; defense is subtracted from every hit, so this does
                    // little against high defense, but each hit still deals at least 1.
                    case "<color=orange>兄弟齐心</color>": for (int i = 0; i < 7; i++) { CalculatePDemage(pnattack() * 0.5f); } break;
                    case "<color=cyan>开花警告</color>": CalculatePDemage(pnattack()*1.5f); AddState("我", "运功", 1f, Random.Range(1, 3)); break;
                    case "<color=purple>胜利光线</color>": CalculatePDemage(pnattack() * 1.6f);
                        {
                            // A roll from 0 to 999 below 5 gives a 0.5% chance to set the
                            // opponent's health to 0, which the next defeat check in BattleCommon
                            // turns into a win.
                            if (Random.Range(0, 1000) < 5)
                            {
                                yhealth = 0;
                            }
                        }
                        break;                        
                    case "<color=red>变形金刚</color>": CalculatePDemage(pnattack() * 2.6f); break;
                    case "<color=orange>三字经</color>":
                        {
                            // Gives the player two turns each of store, hard, accurate and speedy,
                            // and deals no damage.
                            AddState("我", "蓄力", 1f, 2);
                            AddState("我", "坚固", 1f, 2);
                            AddState("我", "精准", 1f, 2);
                            AddState("我", "神行", 1f, 2);
                        }                        
                        break;                        
                }
            }
        }
    }

    void MyS()
    {
        // Tick for the player's turn, run after the player acts or loses the action to dizzy or
        // confuse. Damage and healing over time are applied and decremented, then durations are
        // counted down. Besides its own buffs and dizzy/confuse, this also counts down the
        // opponent's weak, fragile, slow and invisible; EnemyS does the mirror, so those states
        // wear off on the turns of the side that did not receive them.
        if (mnegative["bleed"] > 0)
        {
            // Example: max health 1000 with 5 bleed stacks loses 50 now, then 40 on the next tick
            // with 4 stacks, and so on.
            mhealth -= (int)(m_health * 0.01f * mnegative["bleed"]);
            mnegative["bleed"]--;            
        }
        if (mnegative["poison"] > 0)
        {
            // Poison drains internal energy, not health; BattleCommon floors mscore at 0.
            mscore -= (int)(m_score * 0.01f * mnegative["poison"]);
            mnegative["poison"]--;            
        }
        if (mpositive["cure"] > 0)
        {
            mhealth += (int)(m_health * 0.01f * mpositive["cure"]);
            mpositive["cure"]--;            
        }
        if (mpositive["work"] > 0)
        {
            mscore += (int)(m_score * 0.01f * mpositive["work"]);
            mpositive["work"]--;            
        }
        if (ynegative["weak"] > 0)
        {
            ynegative["weak"]--;            
        }
        if (ynegative["fragile"] > 0)
        {
            ynegative["fragile"]--;            
        }
        if (ynegative["slow"] > 0)
        {
            ynegative["slow"]--;            
        }
        if (ypositive["invisible"] > 0)
        {
            ypositive["invisible"]--;            
        }
        if (mnegative["dizzy"] > 0)
        {
            mnegative["dizzy"]--;            
        }
        if (mnegative["confuse"] > 0)
        {
            mnegative["confuse"]--;            
        }
        if (mpositive["store"] > 0)
        {
            mpositive["store"]--;
           
        }
        if (mpositive["hard"] > 0)
        {
            mpositive["hard"]--;
            
        }
        if (mpositive["accurate"] > 0)
        {
            mpositive["accurate"]--;            
        }
        if (mpositive["speedy"] > 0)
        {
            mpositive["speedy"]--;            
        }
    }

    /// <summary>
    /// Passes "Item" to MyAction, which applies the item at itemnum through Medicine; the ShowUI
    /// call runs even if MyAction refused.
    /// </summary>
    public void UseItem()
    {
        MyAction("Item");
        ShowUI.Instance.OpenBattleItem();
    }
    //我的动作
    public void MyAction(string a)
    {
        // Player actions are only accepted during START with a full action bar; BattleCommon
        // pauses both bars at that point until this method ends the turn.
        if (battlestate != BattleState.START)
        {
            return;
        }
        if (mSlider.value >= mSlider.maxValue)//是否可以行动
        {
            if ((a == "Attack")||(a=="Escape"))//普通攻击或逃跑
            {
                if (a != null)
                {
                    switch (a)
                    {
                        case "Attack":
                            BMUpdate(cmname() + "使用了<color=white>普通攻击</color>");
                            CalculateMDemage(mnattack());
                            break;
                        case "Escape":
                            // A plot battle refuses escape and returns before the turn-ending
                            // reset below, so the player keeps the full bar and can choose another
                            // action.
                            if (isPlot)
                            {
                                BMUpdate("\n<color=red>剧情战斗，不可逃跑！</color>");
                                return;
                            }
                            else
                            {
                                // A roll from 0 to 2 equals 1 one time in three. Success sets
                                // ESCAPE, which BattleResult settles in the same frame; a failed
                                // escape still uses up the turn.
                                if (Random.Range(0, 3) == 1)
                                {
                                    BMUpdate("\n<color=green>逃跑成功！</color>");
                                    battlestate = BattleState.ESCAPE;
                                }
                                else
                                {
                                    BMUpdate("\n<color=red>逃跑失败！</color>");
                                }
                            }
                             break;
                    }
                }                 
            }
            else if (a == "Item")//吃药
            { Medicine(Cards.Instance.m_item[itemnum].m_name, "我"); }
            else//其他技能攻击
            {                
                // Any other string is treated as a skill name, which Skill resolves through
                // ShowUI.Instance.WhatSkill.
                Skill(a, "我");
            }
            
            // Ends the turn: unpausing lets both bars fill again, the player's bar restarts from
            // 0, the player's tick runs, and then the pet acts.
            isPause = false;
            mSlider.value = 0;
            MyS();
            PetAction();
        }
        else//没有走满
        {
            // Reached when an action is chosen before the bar is full; no turn is used.
            BMUpdate("\n<color=red>行动条未走完！</color>");
        }
    }

    //武器是否装备检查
    bool WeaponCheck(string a)
    {
        // Looks up the active character's equipped weapon index in myequip and matches by
        // substring, so any weapon whose name contains the text passes.
        bool isEquip = false;
        if (Cards.Instance.myequip[Cards.Instance.m_character[WhatAction.Instance.WHO].weapon].m_name.Contains(a))
        {
            isEquip = true;
        }
        return isEquip;
    }

    //随机状态获取
    List<string> StateCheck(string who,string kind)
    {
        // Lists the state keys on one side that have a positive count; the cleansing skills use
        // it. It walks the dictionary's size and reads keys from goodstate or badstate by index,
        // so those arrays must hold the same keys as the dictionaries built in BattleCommon. A
        // side other than "我" or "你" returns an empty list, and any kind other than "好" reads the
        // bad states.
        List<string> s = new List<string>();
        if (who == "我")
        {
            if (kind == "好")
            {
                for (int i = 0; i < mpositive.Count; i++)
                {
                    if (mpositive[goodstate[i]] > 0)
                    {
                        s.Add(goodstate[i]);
                    }
                }
            }
            else
            {
                for (int i = 0; i < mnegative.Count; i++)
                {
                    if (mnegative[badstate[i]] > 0)
                    {
                        s.Add(badstate[i]);
                    }
                }
            }
        }
        else if(who=="你")
        {
            if (kind == "好")
            {
                for (int i = 0; i < ypositive.Count; i++)
                {
                    if (ypositive[goodstate[i]] > 0)
                    {
                        s.Add(goodstate[i]);
                    }
                }
            }
            else
            {
                for (int i = 0; i < ynegative.Count; i++)
                {
                    if (ynegative[badstate[i]] > 0)
                    {
                        s.Add(badstate[i]);
                    }
                }
            }
        }
        return s;
    }
    
    //技能计算
    void Skill(string name, string who)
    {
        // num is the number of damage hits, multi the attack multiplier and need the energy cost;
        // the switch below may change all three before the end of the method applies them. w is
        // the acting side and nw the other side, and both are passed to AddState.
        int num = 1;
        string w = string.Empty;
        string nw = string.Empty;
        int need = Cards.Instance.m_skill[ShowUI.Instance.WhatSkill(name)].GetNeed;
        float multi = Cards.Instance.m_skill[ShowUI.Instance.WhatSkill(name)].m_multi;
        if (who == "我")
        {
            w = "我";
            nw = "你";
            // The skill's rarity from the skill table colors its name in the log.
            BMUpdate(cmname() + "使用了" + "<color=" + Cards.Instance.m_skill[ShowUI.Instance.WhatSkill(name)].m_rarity + ">" + name + "</color>");
        }
        else if (who == "你")
        {
            w = "你";
            nw = "我";
            BMUpdate(cyname() + "使用了" + "<color=" + Cards.Instance.m_skill[ShowUI.Instance.WhatSkill(name)].m_rarity + ">" + name + "</color>");
        }
        if (name != null)
        {
            switch (name)
            {
                case "下三滥招式": AddState(nw, "中毒", 1f, 1); break;
                // The caster gets work for 1 or 2 turns, with a 50% chance to apply.
                case "太极拳": AddState(w, "运功", 0.5f, Random.Range(1, 3)); break;
                case "五岳剑法": break;
                case "含沙射影":
                    {
                        AddState(nw, "中毒", 0.5f, 1);
                        AddState(nw, "减速", 0.5f, 1);
                    }
                    break;
                case "西门剑法": break;
                case "口吐芬芳": AddState(nw, "脆弱", 1f, 2); break;
                case "花拳绣腿": break;
                // num = 2 doubles the hits at the end, and each hit gets its own attack roll, crit
                // roll and defense subtraction.
                case "泰拳警告": num = 2; break;
                case "弹指神通": AddState(w, "蓄力", 0.3f, 2); break;
                case "拈花指": break;
                case "八卦刀法": AddState(nw, "流血", 1f, Random.Range(1, 3)); break;
                case "飞沙走石": AddState(nw, "减速", 1f, Random.Range(1, Random.Range(2, 5))); break;
                // The multiplier bonus grows in tiers of MyMoney, each tier adding a base plus a
                // share scaled by money.
                case "财大气粗":
                    {
                        if (Cards.Instance.MyMoney < 10000)
                        {
                            multi += Cards.Instance.MyMoney / 100000;
                        }
                        else if (Cards.Instance.MyMoney < 100000)
                        {
                            multi += (0.1f + Cards.Instance.MyMoney / 500000);
                        }
                        else if (Cards.Instance.MyMoney < 5000000)
                        {
                            multi += (0.31f + Cards.Instance.MyMoney / 5000000);
                        }
                        else if (Cards.Instance.MyMoney < 50000000)
                        {
                            multi += (1.5f + Cards.Instance.MyMoney / 50000000);
                        }
                        else
                        {
                            multi += (2.6f + Cards.Instance.MyMoney / 800000000);
                        }
                    } 
                    break;
                case "惊雷拳":
                    {
                        // 40% chance of a second hit.
                        if (Random.Range(0, 1f) < 0.4f)
                        {
                            num = 2;
                        }
                    } 
                    break;
                case "百变十三式":
                    {
                        // Thirteen hits, but the caster also takes 2 turns of dizzy.
                        num = 13;
                        AddState(w, "晕眩", 1f, 2);
                    } 
                    break;
                case "一阳指": AddState(w, "精准", 1f, Random.Range(1, 3)); break;
                case "奇门三才刀":
                    {
                        AddState(w, "运功", 0.3f, 2);
                        AddState(nw, "流血", 0.3f, 2);
                    } 
                    break;
                case "张牙舞爪": break;
                case "庖丁解牛":
                    {
                        // Accurate duration from four nested rolls: the innermost gives 6 or 7,
                        // each outer roll stays below the one inside it, and the result ends
                        // between 1 and 4, with small values more likely.
                        AddState(w, "精准", 1f, Random.Range(1, Random.Range(4, Random.Range(5, Random.Range(6, 8)))));
                        // With a weapon whose name contains the given text, multi rises by 0.5.
                        if (WeaponCheck("菜刀"))
                        {
                            multi += 0.5f;
                        }
                    } 
                    break;
                case "燕子点水":
                    {
                        num = 2;
                        // Two hits plus speedy for 2 to 4 turns: the inner roll gives 3 to 5, and
                        // the outer roll gives 2 up to one below that.
                        AddState(w, "神行", 1f, Random.Range(2, Random.Range(3, 6)));
                    } break;
                case "E=mc^2": AddState(nw, "无力", 1f, 2); break;
                case "风云手": break;
                case "霹雳弹":
                    {
                        AddState(nw, "迷惑", 1f, 3);
                        AddState(nw, "晕眩", 1f, 3);
                    } break;
                case "公孙剑法": AddState(nw, "流血", 0.4f, 3); break;
                case "独孤九剑":
                    {
                        num = 9;
                        AddState(w, "脆弱", 1f, 5);
                    } break;
                // The stolen amount depends on the opponent's level. With ylevel 30, ylevel/15 is
                // 2, the inner roll is 1, so the amount ranges from 30 up to 149. The player gains
                // it when casting and loses it when the opponent casts.
                case "妙手空空": int money = Random.Range(ylevel* Mathf.Clamp(Random.Range(1, ylevel / 15), 1, 3), ylevel * 5);
                    BMUpdate("偷到了" + money + "金钱");
                    if (who == "我")
                    {
                        Cards.Instance.MyMoney += money;
                    }
                    else if (who == "你")
                    {
                        Cards.Instance.MyMoney -= money;
                    }
                    break;
                case "轩辕剑法":
                    {
                        if (WeaponCheck("轩辕剑"))
                        {
                            // With the named weapon, the cost drops to 70% (truncated) and multi
                            // rises by 0.3.
                            need = (int)(need * 0.7f);
                            multi += 0.3f;
                        }
                    } break;
                case "打狗棍法":
                    {
                        if (WeaponCheck("打狗棍"))
                        {
                            multi += 0.5f;
                        }
                    } break;
                case "漫天花雨":
                    {
                        num = 5;
                        AddState(nw, "流血", 0.5f, Random.Range(2, 4));
                        if (WeaponCheck("暴雨梨花针"))
                        {
                            multi += 0.1f;
                        }
                    } break;
                case "九阴白骨爪":
                    {
                        AddState(nw, "中毒", 1f, Random.Range(2, 4));
                        // The multiplier shifts with MyGood, using a different divisor for
                        // positive and negative values, after poison is applied.
                        if (Cards.Instance.MyGood > 0)
                        {
                            multi -= (Cards.Instance.MyGood / 500);
                        }
                        else if (Cards.Instance.MyGood < 0)
                        {
                            multi -= (Cards.Instance.MyGood / 200);
                        }
                    } break;
                case "六脉神剑":
                    {
                        if (Cards.Instance.MyGood > 0)
                        {
                            multi += Cards.Instance.MyGood / 180;
                        }
                        else if (Cards.Instance.MyGood < 0)
                        {
                            multi += Cards.Instance.MyGood / 250;
                        }
                    } break;
                case "弧光斩":
                    {
                        // Speed tiers: mspeed 50 gives 0.15 + 50/300 ≈ 0.32, and mspeed 300 gives
                        // 1.1 + 0.3 = 1.4. The top tier's extra part is capped at 0.6, so this
                        // bonus never exceeds 1.7.
                        if (mspeed < 20)
                        {
                            multi += (mspeed / 150f);
                        }
                        else if (mspeed < 100)
                        {
                            multi += (0.15f + mspeed / 300f);
                        }
                        else if (mspeed < 250)
                        {
                            multi += (0.5f + mspeed / 500f);
                        }
                        else
                        {
                            multi += (1.1f + Mathf.Clamp(mspeed / 1000f, 0f, 0.6f));
                        }
                    } break;
                case "醉里看花":
                    {
                        // Scales with the character's debuff3 value: 0.3 falls in the middle tier
                        // and gives 0.5 + 0.9 = 1.4 extra; values of 250 or more add nothing.
                        if (Cards.Instance.m_character[WhatAction.Instance.WHO].debuff3 < 0.2f)
                        {
                            multi += (Cards.Instance.m_character[WhatAction.Instance.WHO].debuff3 * 2.5f);
                        }
                        else if(Cards.Instance.m_character[WhatAction.Instance.WHO].debuff3 < 0.5f)
                        {
                            multi += (0.5f + Cards.Instance.m_character[WhatAction.Instance.WHO].debuff3 * 3f);
                        }
                        else if (Cards.Instance.m_character[WhatAction.Instance.WHO].debuff3 < 250)
                        {
                            multi += (2.05f + Cards.Instance.m_character[WhatAction.Instance.WHO].debuff3);
                        }
                    } break;
                case "降龙十八掌":
                    {
                        // Fame tiers, each adding a base plus a share of MyFame.
                        if (Cards.Instance.MyFame < 100)
                        {
                            multi += (Cards.Instance.MyFame / 1000);
                        }
                        else if (Cards.Instance.MyFame < 1000)
                        {
                            multi += (0.15f + Cards.Instance.MyFame / 2000);
                        }
                        else 
                        {
                            multi += (0.7f + Cards.Instance.MyFame / 3000);
                        }

                    } break;
                case "辟邪剑法":
                    {
                        if (Cards.Instance.MyGood > 0)
                        {
                            multi -= (Cards.Instance.MyGood / 200);
                        }
                        else if (Cards.Instance.MyGood < 0)
                        {
                            multi -= (Cards.Instance.MyGood / 250);
                        }
                        // The caster always takes 2 turns of bleed, after the MyGood adjustment
                        // above.
                        AddState(w, "流血", 1f, 2);
                    } break;
                case "高压电气": AddState(nw, "无力", 0.8f, Random.Range(2, Random.Range(4, 6))); break;
                case "斩星碎月":
                    {
                        // Two independent weapon checks: one adds 3 to multi, and the other cuts
                        // the cost to 10% (truncated).
                        if(WeaponCheck("斩星剑"))
                        {
                            multi += 3f;
                        }
                        if (WeaponCheck("碎月弓"))
                        {
                            need = (int)(need * 0.1f);
                        }
                    } break;
                case "一剑西来": AddState(nw, "流血", 1f, Random.Range(3, 5)); break;
                case "下毒": AddState(nw, "中毒", 1f, Random.Range(1, 4)); break;
                // Flat heals like this one can exceed max health for a moment; BattleCommon caps
                // health after its display update.
                case "休息一会":
                    {
                        if (who == "我")
                        {
                            mhealth += 100;
                        }
                        else if(who=="你")
                        {
                            yhealth += 100;
                        }
                    } break;
                case "晕头转向（初级）":
                    {
                        AddState(nw, "晕眩", 1f, Random.Range(2, 4));
                    } break;
                case "整装待发（初级）":
                    {
                        if (who == "我")
                        {
                            if (StateCheck("我", "坏").Count > 0)
                            {
                                // Picks one bad state at random and removes 5 stacks from it.
                                // StateCheck rebuilds the list on every call, and ShowState later
                                // lifts any negative count back to 0.
                                mnegative[StateCheck("我", "坏")[Random.Range(0, StateCheck("我", "坏").Count)]] -= 5;
                            }
                        }
                        else if (who == "你")
                        {
                            if (StateCheck("你", "坏").Count > 0)
                            {
                                ynegative[StateCheck("你", "坏")[Random.Range(0, StateCheck("你", "坏").Count)]] -= 5;
                            }
                        }
                    } break;
                case "遁影": AddState(w, "隐身", 1f, 3); break;
                case "坚若磐石": AddState(w, "坚固", 1f, Random.Range(2, 5)); break;
                case "养精蓄锐":
                    {
                        AddState(w, "蓄力", 1f, Random.Range(2, 4));
                        if (who == "我")
                        {
                            if(Random.Range(0,1f)<0.5f)
                            {
                                mscore += 300;
                            }                            
                        }
                        else if(who=="你")
                        {
                            if(Random.Range(0,1f)<0.5f)
                            {
                                yscore += 300;
                            }
                        }
                    } break;
                case "创可贴打绷带":
                    {
                        if(who=="我")
                        {
                            mhealth += 250;
                            mnegative["bleed"] = 0;
                        }
                        else if(who=="你")
                        {
                            yhealth += 250;
                            ynegative["bleed"] = 0;
                        }
                    } break;
                case "整装待发（中级）":
                    {
                        if (who == "我")
                        {
                            if (StateCheck("我", "坏").Count > 0)
                            {
                                // Two independent picks of 4 stacks each. The list is rebuilt
                                // between them, so a state brought to 0 or below by the first pick
                                // is no longer a candidate.
                                mnegative[StateCheck("我", "坏")[Random.Range(0, StateCheck("我", "坏").Count)]] -= 4;
                            }
                            if (StateCheck("我", "坏").Count > 0)
                            {
                                mnegative[StateCheck("我", "坏")[Random.Range(0, StateCheck("我", "坏").Count)]] -= 4;
                            }
                        }
                        else if (who == "你")
                        {
                            if (StateCheck("你", "坏").Count > 0)
                            {
                                ynegative[StateCheck("你", "坏")[Random.Range(0, StateCheck("你", "坏").Count)]] -= 4;
                            }
                            if (StateCheck("你", "坏").Count > 0)
                            {
                                ynegative[StateCheck("你", "坏")[Random.Range(0, StateCheck("你", "坏").Count)]] -= 4;
                            }
                        }
                    } break;
                case "玉树临风":  
                    {
                        // 40% base chance, plus attraction/500 for the player side only. On
                        // success, two random good states, possibly the same one twice, gain 2 to
                        // 4 stacks each, written directly without AddState.
                        if(Random.Range(0,1f)<0.4f+ (who == "我" ? Cards.Instance.m_character[WhatAction.Instance.WHO].GetAttraction/500 : 0))
                        {
                            for (int i = 0; i < 2; i++)
                            {
                                if (who == "我")
                                {
                                    mpositive[goodstate[Random.Range(0, goodstate.Length)]] += Random.Range(2, 5);
                                }
                                else
                                {
                                    ypositive[goodstate[Random.Range(0, goodstate.Length)]] += Random.Range(2, 5);
                                }
                            }
                        }                        
                    }break;
                case "动若脱兔": 
                    {
                        // 50% base chance plus the active character's m_speed/500; on success, the
                        // caster gets 3 to 5 turns of speedy.
                        if(Random.Range(0,1f)< 0.5f+ Cards.Instance.m_character[WhatAction.Instance.WHO].m_speed/500)
                        {
                            AddState(w, "神行", 1f, Random.Range(3, 6));
                        }                        
                    }break;
                case "停滞不前": AddState(nw, "减速", 1f, 3); break;
                case "晕头转向（中级）": AddState(nw, "晕眩", 1f, Random.Range(3, 5)); break;
                case "整装待发（高级）":
                    {
                        if (who == "我")
                        {
                            for (int i = 0; i < 3; i++)
                            {
                                if (StateCheck("我", "坏").Count > 0)
                                {
                                    mnegative[StateCheck("我", "坏")[Random.Range(0, StateCheck("我", "坏").Count)]] -= 4;
                                }
                            }
                        }
                        else if (who == "你")
                        {
                            for (int i = 0; i < 3; i++)
                            {
                                if (StateCheck("你", "坏").Count > 0)
                                {
                                    ynegative[StateCheck("你", "坏")[Random.Range(0, StateCheck("你", "坏").Count)]] -= 4;
                                }
                            }
                        }
                    }break;
                case "鬼迷心窍": AddState(nw, "迷惑", 1f, Random.Range(3, 5)); break;
                case "烟雾弹": AddState(w, "隐身", 1f, 5); break;
                case "定影":
                    {
                        AddState(w, "精准", 1f, 3);
                        AddState(nw, "脆弱", 1f, 3);
                    } 
                    break;
                case "三月春风":
                    {
                        if (who == "我")
                        {
                            mhealth += 500;
                        }
                        else if (who == "你")
                        {
                            yhealth += 500;
                        }
                        AddState(w, "治愈", 1f,3);
                    } break;
                case "传火":
                    {
                        if (who == "我")
                        {
                            // Costs the caster 500 health, which can bring it to 0 or below and
                            // end the battle at the next defeat check.
                            mhealth -= 500f;
                        }
                        else if (who == "你")
                        {
                            yhealth -= 500f;
                        }
                        AddState(w, "蓄力", 1f, 3);
                        AddState(w, "精准", 1f, 3);
                    } 
                    break;
                case "狮子吼":
                    {
                        AddState(nw, "流血", 1f, 3);
                        AddState(nw, "晕眩", 1f, 3);
                    } 
                    break;
                case "勾魂夺魄": AddState(nw, "迷惑", 1f, 6); break;
                case "晕头转向（高级）": AddState(nw, "晕眩", 1f, 6); break;
                case "充电":
                    {
                        if (who == "我")
                        {
                            mhealth += 1000;
                        }
                        else if (who == "你")
                        {
                            yhealth += 1000;
                        }
                        AddState(w, "神行", 1f, 3);
                    } break;
                case "碧海潮生曲":
                    {
                        if (who == "我")
                        {
                            mhealth += 3000;
                        }
                        else if (who == "你")
                        {
                            yhealth += 3000;
                        }
                    } break;
                case "昆仑决":
                    {
                        AddState(w, "治愈", 1f, 5);
                        AddState(w, "运功", 1f, 5);
                        AddState(w, "神行", 1f, 5);
                    } 
                    break;
                case "斗转星移":
                    {
                        if (who == "我")
                        {
                            // Counter: the opponent's last recorded hit, doubled, becomes the
                            // attack value, so it still passes through defense, crit and
                            // invisibility. Example: a last hit of 80 gives an attack of 160
                            // before defense.
                            CalculateMDemage(ylastdemage * 2);
                        }
                        else if (who == "你")
                        {
                            CalculateYDemage(mlastdemage * 2);
                        }
                    } break;
                case "吃饱喝足":
                    {
                        if(who=="我")
                        {
                            mhealth += 5000;
                        }
                        else if(who=="你")
                        {
                            yhealth += 5000;
                        }
                    }break;
                case "紧箍咒":
                    {
                        AddState(nw, "晕眩", 1f, 10);
                        AddState(nw, "减速", 1f, 5);
                    }break;
                case "枯木逢春":
                    {
                        if (who == "我")
                        {
                            // Heals half of max health; BattleCommon applies the cap afterwards.
                            mhealth += (m_health * 0.5f);
                        }
                        else if(who=="你")
                        {
                            yhealth += y_health * 0.5f;
                        }
                    }break;

            }
        }
                
        // Applies the damage part. Only skills of type "强攻系" deal hits, and each of the num hits
        // rolls attack anew and multiplies it by multi; other skill types rely only on the effects
        // above. The cost is subtracted afterwards for every type.
        if (who == "我")
        {
            for (int i = 0; i < num; i++)
            {
                if (Cards.Instance.m_skill[ShowUI.Instance.WhatSkill(name)].m_type == "强攻系")
                {
                    CalculateMDemage(mnattack() * multi);
                }
            }
            
            // The cost is taken after the hits. UseSkill already checked mscore against the listed
            // cost, so a reduced need only makes the skill cheaper.
            mscore -= need;
        }
        else if (who == "你")
        {
            for (int i = 0; i < num; i++)
            {
                if (Cards.Instance.m_skill[ShowUI.Instance.WhatSkill(name)].m_type == "强攻系")
                {
                    CalculateYDemage(ynattack() * multi);
                }
            }            
            
            yscore -= need;
        }
        
    }
    //药品计算
    void Medicine(string name, string who)
    {
        // For the player, applies an item's effect by name, then uses up one of the item at
        // itemnum and logs it. For the opponent, it only logs the name and applies no effect.
        if (who == "我")
        {
            if (name != null)
            {
                switch (name)
                {
                    case "钙片":
                        {
                            mhealth +=100;
                            mscore +=100;
                        } break;
                    case "莲花清瘟胶囊": mnegative["poison"] = 0; break;
                    case "小还丹":
                        {
                            mhealth += 200;
                            if (Random.Range(0, 1f) < 0.5f)
                            {
                                // Some items have a chance to raise the character's DeBuff2.
                                // PREPARE subtracts GetDefense * GetDeBuff2 from defense, so this
                                // lowers defense in later battles until ReduceBuff wears it down
                                // by 0.005 per battle.
                                Cards.Instance.m_character[WhatAction.Instance.WHO].GetDeBuff2 += Random.Range(0.01f, 0.031f);
                            }
                        } break;
                    case "玉灵散":
                        {
                            mscore += 200;
                            if (Random.Range(0, 1f) < 0.5f)
                            {
                                Cards.Instance.m_character[WhatAction.Instance.WHO].GetDeBuff2 += Random.Range(0.01f, 0.031f);
                            }
                        } break;
                    case "健胃消食片":
                        {
                            mhealth += 300;
                            mscore += 300;
                        } break;
                    case "双黄连口服液": mscore += 450; break;
                    case "头孢":
                        {
                            mhealth += 750;
                            mscore += 750;
                        } break;
                    case "白云熊胆丸":
                        {
                            mhealth += 500;
                            if (Random.Range(0, 1f) < 0.3f)
                            {
                                Cards.Instance.m_character[WhatAction.Instance.WHO].GetDeBuff2 += Random.Range(0.02f, 0.041f);
                            }
                        } break;
                    case "天香断续胶":
                        {
                            mscore += 500;
                            if (Random.Range(0, 1f) < 0.3f)
                            {
                                Cards.Instance.m_character[WhatAction.Instance.WHO].GetDeBuff2 += Random.Range(0.02f, 0.041f);
                            }
                        } break;
                    case "六味帝皇丸": mscore += 1200; break;
                    case "九转彤云丹":
                        {
                            mhealth += 1200;
                            if (Random.Range(0, 1f) < 0.3f)
                            {
                                Cards.Instance.m_character[WhatAction.Instance.WHO].GetDeBuff2 += Random.Range(0.03f, 0.041f);
                            }
                        } break;
                    case "六阳正气丹":
                        {
                            mscore += 1200;
                            if (Random.Range(0, 1f) < 0.3f)
                            {
                                Cards.Instance.m_character[WhatAction.Instance.WHO].GetDeBuff2 += Random.Range(0.03f, 0.041f);
                            }
                        } break;
                    case "九花玉露丸": mhealth += 2500; break;
                    case "冰心玉魄散": mscore += 2500; break;
                    case "十全大补丸":
                        {
                            // Percentage items scale with the maximums: max health 2000 gives 500
                            // here.
                            mhealth += m_health * 0.25f;
                            mscore += m_score * 0.25f;
                        } break;
                    case "黑玉断续膏": mhealth += 6000; break;
                    case "镇魂锁魄丹": mscore += 6000; break;
                    case "菩提造化丹":
                        {
                            mhealth += m_health * 0.4f;
                            mscore += m_score * 0.4f;
                        } break;
                    case "生生造化丹":
                        {
                            mhealth += 10000;
                            mscore += 10000;
                        } break;
                    case "再世华佗散":
                        {
                            mhealth += m_health;
                            mscore += m_score;
                        } break;
                }
            }
            // The count drops on the item at itemnum, the current selection, while the log looks
            // the item up by name.
            Cards.Instance.m_item[itemnum].GetNum -= 1;
            BMUpdate(cmname() + "使用了<color=" + Cards.Instance.m_item[ShowUI.Instance.WhatItem(name)].m_rarity + ">" + name+"</color>");
        }
        else
        {
            BMUpdate(cyname() + "使用了<color=" + Cards.Instance.m_item[ShowUI.Instance.WhatItem(name)].m_rarity + ">" + name + "</color>");
        }
    }

    /// <summary>
    /// The opponent's tick, the mirror of MyS, run at the end of every EnemyAction. It covers the
    /// opponent's damage and healing over time, its dizzy/confuse and buffs, and the player's weak,
    /// fragile, slow and invisible.
    /// </summary>
    void EnemyS()
    {
        if (ynegative["bleed"] > 0)
        {
            // Bleed example: y_health 3000 with 2 stacks loses 60, then the stacks drop to 1.
            yhealth -= (int)(y_health * 0.01f * ynegative["bleed"]);
            ynegative["bleed"]--;            
        }
        if (ynegative["poison"] > 0)
        {
            yscore -= (int)(y_score * 0.01f * ynegative["poison"]);
            ynegative["poison"]--;            
        }
        if (ypositive["cure"] > 0)
        {
            yhealth += (int)(y_health * 0.01f * ypositive["cure"]);
            ypositive["cure"]--;            
        }
        if (ypositive["work"] > 0)
        {
            yscore += (int)(y_score * 0.01f * ypositive["work"]);
            ypositive["work"]--;            
        }
        if (mnegative["weak"] > 0)
        {
            mnegative["weak"]--;            
        }
        if (mnegative["fragile"] > 0)
        {
            mnegative["fragile"]--;            
        }
        if (mnegative["slow"] > 0)
        {
            mnegative["slow"]--;            
        }
        if (mpositive["invisible"] > 0)
        {
            mpositive["invisible"]--;            
        }
        if (ynegative["dizzy"] > 0)
        {
            ynegative["dizzy"]--;            
        }
        if (ynegative["confuse"] > 0)
        {
            ynegative["confuse"]--;            
        }
        if (ypositive["store"] > 0)
        {
            ypositive["store"]--;            
        }
        if (ypositive["hard"] > 0)
        {
            ypositive["hard"]--;            
        }
        if (ypositive["accurate"] > 0)
        {
            ypositive["accurate"]--;            
        }
        if (ypositive["speedy"] > 0)
        {
            ypositive["speedy"]--;            
        }
    }

    //你的动作
    void EnemyAction()
    {
        // Runs when the opponent's bar is full. Dizzy is rolled first, and confuse is rolled only
        // when the opponent has no dizzy stacks; a confused opponent hits itself through
        // CalculateMDemage using its own attack.
        bool normalattack = true;        
               
        if (ynegative["dizzy"] > 0)
        {
            // 1% per stack to lose the whole action.
            if (Random.Range(0, 1f) < 0.01f * ynegative["dizzy"])
            {
                BMUpdate(cyname() + "触发晕眩！");
                normalattack = false;
            }            
        }
        else if(ynegative["confuse"] > 0)
        {
            if (Random.Range(0, 1f) < 0.01f * ynegative["confuse"])
            {
                BMUpdate(cyname() + "触发迷惑！");
                CalculateMDemage(ynattack());
                normalattack = false;
            }
        }
        if (normalattack)
        {
            List<string> medicine = new List<string>();
            List<int> skills = new List<int>();
            // Collects the skill-table indexes of the opponent's skills that yscore can pay for.
            for (int i = 0; i < yskill.Count; i++)
            {
                for (int j = 0; j < Cards.Instance.m_skill.Count; j++)
                {
                    if ((yskill[i] == Cards.Instance.m_skill[j].m_name) && (Cards.Instance.m_skill[j].m_need <= yscore))
                    {
                        skills.Add(j);
                    }
                }
            }

            // Above a third of max health, the opponent attacks normally when it has no affordable
            // skill; at or below that, medicine is considered first.
            if (yhealth > y_health / 3)
            {
                if (skills.Count > 0)
                {
                }
                else
                {
                    BMUpdate(cyname() + "使用了<color=white>普通攻击</color>");
                    CalculateYDemage(ynattack());
                }
            }
            else
            {
                if (medicine.Count > 0)
                {
                    Medicine(medicine[0], "你");
                }
                else
                {
                    if (skills.Count > 0)
                    {
                    }
                    else
                    {
                        BMUpdate(cyname() + "使用了<color=white>普通攻击</color>");
                        CalculateYDemage(ynattack());
                    }
                }
            }
        }
        // The opponent's tick and bar reset happen even when it was dizzy or confused this turn.
        EnemyS();
        ySlider.value = 0;        
    }

    //被动技能计算
    void PassiveSkill()
    {
        // Applied once in PREPARE, right after mpspeed is reset to 1; each matching passive skill
        // adds 0.2 to the player's energy regeneration rate.
        for (int i = 0; i < Cards.Instance.m_character[WhatAction.Instance.WHO].skills.Count; i++)
        {
            switch (Cards.Instance.m_character[WhatAction.Instance.WHO].skills[i])
            {
                case "聚精会神（初级）":
                    {
                        mpspeed += 0.2f;
                    } break;
            }
        }
    }
    //内力自动回复
    void AutoRestoreScore()
    {
        // Regenerates one point of internal energy per 1.5 accumulated seconds for each side below
        // its maximum. The player's timer is scaled by mpspeed, so at 1.2 a point comes every 1.25
        // s. Resetting the timer to 0 drops any overshoot, and this only runs while unpaused.
        if (mscore < m_score)
        {
            time1 += Time.deltaTime * mpspeed;
            if (time1 > 1.5f)
            {
                mscore++;
                time1 = 0;
            }
        }
        if (yscore < y_score)
        {
            time2 += Time.deltaTime;
            if (time2 > 1.5f)
            {
                yscore++;
                time2 = 0;
            }
        }
    }
    //状态对属性的影响
    void PassiveState()
    {
        //攻击
        //及状态影响
        if (mnegative["weak"] > 0 && mpositive["store"] > 0)
        {
            // Recomputed every unpaused frame from the base values set in PREPARE, so effects
            // never compound. With both states, their difference counts: m_attack 200 with store 5
            // and weak 2 gives 200 + 200 * 0.03 = 206.
            mattack = m_attack + m_attack * 0.01f * (mpositive["store"] - mnegative["weak"]);
        }
        else if (mnegative["weak"] > 0)
        {
            mattack = m_attack - m_attack * 0.01f * mnegative["weak"];
        }
        else if (mpositive["store"] > 0)
        {
            mattack = m_attack + m_attack * 0.01f * mpositive["store"];
        }
        else
        {
            mattack = m_attack;
        }
        //防御
        //及状态影响
        if (mnegative["fragile"] > 0 && mpositive["hard"] > 0)
        {
            // Same pattern for defense, using hard and fragile.
            mdefense = m_defense + m_defense * 0.01f * (mpositive["hard"] - mnegative["fragile"]);
        }
        else if (mnegative["fragile"] > 0)
        {
            mdefense = m_defense - m_defense * 0.01f * mnegative["fragile"];
        }
        else if (mpositive["hard"] > 0)
        {
            mdefense = m_defense + m_defense * 0.01f * mpositive["hard"];
        }
        else
        {
            mdefense = m_defense;
        }
        //速度
        //及状态影响
        if (mnegative["slow"] > 0 && mpositive["speedy"] > 0)
        {
            // Speed uses speedy and slow; it drives the action-bar fill rate and the speed-based
            // skill bonus.
            mspeed = m_speed + m_speed * 0.01f * (mpositive["speedy"] - mnegative["slow"]);
        }
        else if (mnegative["slow"] > 0)
        {
            mspeed = m_speed - m_speed * 0.01f * mnegative["slow"];
        }
        else if (mpositive["speedy"] > 0)
        {
            mspeed = m_speed + m_speed * 0.01f * mpositive["speedy"];
        }
        else
        {
            mspeed = m_speed;
        }
        //暴击
        if (mpositive["accurate"] > 0)
        {
            // Crit bonus on top of the base 5%; from the first unpaused frame, this replaces the
            // value 1 set in PREPARE.
            mcritmulti = 0.01f * mpositive["accurate"];
        }
        else
        {
            mcritmulti = 0;
        }
        //攻击
        //及状态影响
        if (ynegative["weak"] > 0 && ypositive["store"] > 0)
        {
            // The opponent's stats follow the same rules, starting from its y_ base values.
            yattack = y_attack + y_attack * 0.01f * (ypositive["store"] - ynegative["weak"]);            
        }
        else if (ynegative["weak"] > 0)
        {
            yattack = y_attack - y_attack * 0.01f * ynegative["weak"];           
        }
        else if (ypositive["store"] > 0)
        {
            yattack = y_attack + y_attack * 0.01f * ypositive["store"];            
        }
        else
        {
            yattack = y_attack;            
        }
        //防御
        //及状态影响
        if (ynegative["fragile"] > 0 && ypositive["hard"] > 0)
        {
            ydefense = y_defense + y_defense * 0.01f * (ypositive["hard"] - ynegative["fragile"]);            
        }
        else if (ynegative["fragile"] > 0)
        {
            ydefense = y_defense - y_defense * 0.01f * ynegative["fragile"];            
        }
        else if (ypositive["hard"] > 0)
        {
            ydefense = y_defense + y_defense * 0.01f * ypositive["hard"];            
        }
        else
        {
            ydefense = y_defense;            
        }
        //速度
        //及状态影响
        if (ynegative["slow"] > 0 && ypositive["speedy"] > 0)
        {
            yspeed = y_speed + y_speed * 0.01f * (ypositive["speedy"] - ynegative["slow"]);            
        }
        else if (ynegative["slow"] > 0)
        {
            yspeed = y_speed - y_speed * 0.01f * ynegative["slow"];            
        }
        else if (ypositive["speedy"] > 0)
        {
            yspeed = y_speed + y_speed * 0.01f * ypositive["speedy"];           
        }
        else
        {
            yspeed = y_speed;            
        }
        //暴击
        if (ypositive["accurate"] > 0)
        {
            ycritmulti = 0.01f * ypositive["accurate"];
        }
        else
        {
            ycritmulti = 0;
        }
    }

    //战斗内容
    void BattleCommon()
    {       
        // PREPARE runs once per battle: it resets statistics and the log, builds both sides' stats
        // and state tables, fills the UI and switches to START. The opponent's y_ base values,
        // YName, YColor, ylevel and ymoney are read here as already set.
        if (battlestate == BattleState.PREPARE)
        {
            isPause = false;
            ymaxdemage = 0;
            mmaxdemage = 0;
            ytotaldemage = 0;
            mtotaldemage = 0;
            BattleMsg.text = string.Empty;
            youlevel.text = "等级：" + ylevel;                        
            youname.text = YName;
            if (whichpet() == -1)
            {
                pFace.gameObject.SetActive(false);
                petname.text = "出战宠物：无";
            }
            else
            {
                string kind = string.Empty;
                // The pet's kind picks the sprite name suffix; any kind other than the two matched
                // falls back to Mystery.
                if(Cards.Instance.mypet[whichpet()].m_kind=="电系")
                {
                    kind = "Electric";
                }
                else if(Cards.Instance.mypet[whichpet()].m_kind == "土系")
                {
                    kind = "Soil";
                }
                else
                {
                    kind = "Mystery";
                }
                pFace.gameObject.SetActive(true);
                pFace.sprite = (Sprite)Resources.Load("Pet" + kind, typeof(Sprite));
                petname.text = "出战宠物：" + cpname();
            }            
            
            mSlider.value = 0;
            ySlider.value = 0;
            m_health = Cards.Instance.m_character[WhatAction.Instance.WHO].GetLife;
            // Max health is base life plus the Buff1 share, truncated: life 1000 with Buff1 0.1
            // gives 1100. Internal energy uses Buff2 in the same way.
            m_health += (int)(Cards.Instance.m_character[WhatAction.Instance.WHO].GetLife * Cards.Instance.m_character[WhatAction.Instance.WHO].GetBuff1);
            m_score = Cards.Instance.m_character[WhatAction.Instance.WHO].GetInternal;
            m_score += (int)(Cards.Instance.m_character[WhatAction.Instance.WHO].GetInternal * Cards.Instance.m_character[WhatAction.Instance.WHO].GetBuff2);
            // Both sides start at full health and energy.
            mhealth = m_health;
            mscore = m_score;            
            yscore = y_score;
            yhealth = y_health;
            //我的属性
            m_attack = Cards.Instance.m_character[WhatAction.Instance.WHO].GetAttack;
            // Attack, defense and speed each add a buff share of the base and subtract a debuff
            // share: attack 100 with Buff3 0.2 and DeBuff1 0.05 gives 115.
            m_attack += Cards.Instance.m_character[WhatAction.Instance.WHO].GetAttack * Cards.Instance.m_character[WhatAction.Instance.WHO].GetBuff3;
            m_attack -= Cards.Instance.m_character[WhatAction.Instance.WHO].GetAttack * Cards.Instance.m_character[WhatAction.Instance.WHO].GetDeBuff1;
            m_defense = Cards.Instance.m_character[WhatAction.Instance.WHO].GetDefense;
            m_defense += Cards.Instance.m_character[WhatAction.Instance.WHO].GetDefense * Cards.Instance.m_character[WhatAction.Instance.WHO].GetBuff4;
            m_defense -= Cards.Instance.m_character[WhatAction.Instance.WHO].GetDefense * Cards.Instance.m_character[WhatAction.Instance.WHO].GetDeBuff2;
            m_speed = Cards.Instance.m_character[WhatAction.Instance.WHO].GetSpeed;
            m_speed += Cards.Instance.m_character[WhatAction.Instance.WHO].GetSpeed * Cards.Instance.m_character[WhatAction.Instance.WHO].GetBuff5;
            m_speed -= Cards.Instance.m_character[WhatAction.Instance.WHO].GetSpeed * Cards.Instance.m_character[WhatAction.Instance.WHO].GetDeBuff3;
            mattack = m_attack;
            mdefense = m_defense;
            mspeed = m_speed;
            // Crit values start at 1 until PassiveState replaces them with the accurate-based
            // bonus.
            mcritmulti = 1;
            ycritmulti = 1;
            mpspeed = 1;
            // Must run after mpspeed is set to 1, since it adds to that value.
            PassiveSkill();
            //你的属性
            yattack = y_attack;
            ydefense = y_defense;
            yspeed = y_speed;
            // New dictionaries each battle clear all states. Every key read by AddState, MyS,
            // EnemyS, PassiveState and ShowState must be added here, or those lookups throw
            // KeyNotFoundException.
            mpositive = new Dictionary<string, int>();
            ypositive = new Dictionary<string, int>();
            mnegative = new Dictionary<string, int>();
            ynegative = new Dictionary<string, int>();
            mnegative.Add("bleed",0);
            mnegative.Add("poison", 0);
            mnegative.Add("dizzy", 0);
            mnegative.Add("weak", 0);
            mnegative.Add("fragile", 0);
            mnegative.Add("confuse", 0);
            mnegative.Add("slow", 0);

            mpositive.Add("cure", 0);
            mpositive.Add("work", 0);
            mpositive.Add("store", 0);
            mpositive.Add("hard", 0);
            mpositive.Add("accurate", 0);
            mpositive.Add("invisible", 0);
            mpositive.Add("speedy", 0);


            ynegative.Add("bleed", 0);
            ynegative.Add("poison", 0);
            ynegative.Add("dizzy", 0);
            ynegative.Add("weak", 0);
            ynegative.Add("fragile", 0);
            ynegative.Add("confuse", 0);
            ynegative.Add("slow", 0);

            ypositive.Add("cure", 0);
            ypositive.Add("work", 0);
            ypositive.Add("store", 0);
            ypositive.Add("hard", 0);
            ypositive.Add("accurate", 0);
            ypositive.Add("invisible", 0);
            ypositive.Add("speedy", 0);

            // Slider maximums are set to the maximum values, so the bars show proportions.
            mHealth.maxValue = m_health;
            mScore.maxValue = m_score;
            yScore.maxValue = y_score;
            yHealth.maxValue = y_health;
            mHealth.value = mhealth;
            mScore.value = mscore;
            yScore.value = yscore;
            yHealth.value = yhealth;
            // The player's portrait depends on the character's sex; the opponent's portrait is
            // always the male sprite.
            mFace.sprite = (Sprite)Resources.Load("Character" + ShowUI.Instance.WhatSex(WhatAction.Instance.WHO), typeof(Sprite));
            yFace.sprite = (Sprite)Resources.Load("CharacterMale", typeof(Sprite));
            battlestate = BattleState.START;            
        }
        else if (battlestate == BattleState.START)
        {
            // While paused, with the player's bar full and waiting for input, neither bar fills,
            // no stats are recomputed and no energy regenerates; only the display below keeps
            // updating.
            if (isPause == false)
            {
                // The fill rate per second is mspeed * 0.001, plus mspeed/200 clamped to 0.05..1,
                // plus 0.29, with the sum clamped to 0.29..1.5. Example: mspeed 100 gives 0.1 +
                // 0.5 + 0.29 = 0.89 slider units per second, and mspeed 0 still fills at 0.34.
                if (mSlider.value < mSlider.maxValue)
                {
                    //本代码为赛跑型战斗
                    mSlider.value += Time.deltaTime * Mathf.Clamp(mspeed * 0.001f + Mathf.Clamp(mspeed / 200f, 0.05f, 1f) + 0.29f, 0.29f, 1.5f);
                }
                else
                {
                    // With a full bar, dizzy (1% per stack) skips the turn, and confuse (1% per
                    // stack) makes the player hit itself with its own attack. Either way, the turn
                    // ends with the player's tick and the pet's action, as in MyAction.
                    if (mnegative["dizzy"] > 0 && Random.Range(0, 1f) < 0.01f * mnegative["dizzy"])
                    {
                        BMUpdate(cmname() + "触发晕眩！");
                        MyS();
                        PetAction();
                        mSlider.value = 0;
                        return;
                    }
                    else if (mnegative["confuse"] > 0 && Random.Range(0, 1f) < 0.01f * mnegative["confuse"])
                    {
                        CalculateYDemage(mnattack());
                        BMUpdate(cmname() + "触发迷惑！");
                        MyS();
                        PetAction();
                        mSlider.value = 0;
                        return;
                    }
                    else
                    {                        
                        // Otherwise the bar is held at full and the battle pauses until MyAction
                        // ends the player's turn.
                        mSlider.value = mSlider.maxValue;
                        isPause = true;//暂停控制为触发后进行
                    }
                }
                // The opponent's bar uses the same fill formula and acts as soon as it is full; it
                // still fills in the frame the player's bar completes, then stops while paused.
                ySlider.value += Time.deltaTime * Mathf.Clamp(yspeed * 0.001f + Mathf.Clamp(yspeed / 200f, 0.05f, 1f) + 0.29f, 0.29f, 1.5f);
                if (ySlider.value >= ySlider.maxValue)
                {
                    EnemyAction();
                }
                // Stats derived from states are refreshed after either side may have acted this
                // frame.
                PassiveState();
                AutoRestoreScore();
            }
            // The display is refreshed on every START frame, paused or not.
            myhealth.text = "生命：" + mhealth + "/" + m_health;
            myscore.text = "内力：" + mscore + "/" + m_score;
            youhealth.text = "生命：" + yhealth + "/" + y_health;
            youscore.text = "内力：" + yscore + "/" + y_score;
            mHealth.value = mhealth;
            mScore.value = mscore;
            yHealth.value = yhealth;
            yScore.value = yscore;
            // ShowState also clamps every state count to 0..statelimit.
            ShowState();
            // Health and energy are capped at their maximums after the display update, so an
            // overheal can show for one frame before it is cut back.
            if (mhealth > m_health)
            {
                mhealth = m_health;
            }
            if (yhealth > y_health)
            {
                yhealth = y_health;
            }
            if (mscore > m_score)
            {
                mscore = m_score;
            }
            if (yscore > y_score)
            {
                yscore = y_score;
            }
            // The player's defeat is checked first, so if both sides reach 0 in the same frame the
            // battle counts as lost. BattleResult handles FINISH in the same Update.
            if (mhealth <= 0)
            {
                isWin = false;
                battlestate = BattleState.FINISH;
            }
            else if (yhealth <= 0)
            {
                isWin = true;
                battlestate = BattleState.FINISH;
            }
            // Energy is floored at 0 last, because poison and skill costs can push it below.
            if (mscore < 0)
                mscore = 0;
            if (yscore < 0)
                yscore = 0;
            
        }
    }

    void ShowState()
    {
        // Clamps every state count into 0..statelimit; this depends on goodstate and badstate
        // listing the dictionary keys by index.
        for (int i = 0; i < mpositive.Count; i++)
        {
            if (mpositive[goodstate[i]] > statelimit)
            {
                mpositive[goodstate[i]] = statelimit;
            }
            if (mpositive[goodstate[i]] < 0)
            {
                mpositive[goodstate[i]] = 0;
            }
        }
        for (int i = 0; i < ypositive.Count; i++)
        {
            if (ypositive[goodstate[i]] > statelimit)
            {
                ypositive[goodstate[i]] = statelimit;
            }
            if (ypositive[goodstate[i]] < 0)
            {
                ypositive[goodstate[i]] = 0;
            }
        }

        for (int i = 0; i < mnegative.Count; i++)
        {
            if (mnegative[badstate[i]] > statelimit)
            {
                mnegative[badstate[i]] = statelimit;
            }
            if (mnegative[badstate[i]] < 0)
            {
                mnegative[badstate[i]] = 0;
            }
        }
        for (int i = 0; i < ynegative.Count; i++)
        {
            if (ynegative[badstate[i]] > statelimit)
            {
                ynegative[badstate[i]] = statelimit;
            }
            if (ynegative[badstate[i]] < 0)
            {
                ynegative[badstate[i]] = 0;
            }
        }

        // Each state has a fixed child slot in its panel. Bad states go in the order bleed,
        // poison, dizzy, weak, fragile, confuse, slow, and good states go cure, work, store, hard,
        // accurate, invisible, speedy. A slot shows its stack count while positive and is hidden
        // otherwise, so the panel children must follow this order.
        if (ynegative["bleed"] > 0)
        {
            yBadState.transform.GetChild(0).gameObject.SetActive(true);
            yBadState.transform.GetChild(0).GetComponent<Text>().text = "流血：" + ynegative["bleed"];
        }
        else
        {
            yBadState.transform.GetChild(0).gameObject.SetActive(false);
        }
        if (ynegative["poison"] > 0)
        {
            yBadState.transform.GetChild(1).gameObject.SetActive(true);
            yBadState.transform.GetChild(1).GetComponent<Text>().text = "中毒：" + ynegative["poison"];
        }
        else
        {
            yBadState.transform.GetChild(1).gameObject.SetActive(false);
        }
        if (ynegative["dizzy"] > 0)
        {
            yBadState.transform.GetChild(2).gameObject.SetActive(true);
            yBadState.transform.GetChild(2).GetComponent<Text>().text = "晕眩：" + ynegative["dizzy"];
        }
        else
        {
            yBadState.transform.GetChild(2).gameObject.SetActive(false);
        }
        if (ynegative["weak"] > 0)
        {
            yBadState.transform.GetChild(3).gameObject.SetActive(true);
            yBadState.transform.GetChild(3).GetComponent<Text>().text = "无力：" + ynegative["weak"];
        }
        else
        {
            yBadState.transform.GetChild(3).gameObject.SetActive(false);
        }
        if (ynegative["fragile"] > 0)
        {
            yBadState.transform.GetChild(4).gameObject.SetActive(true);
            yBadState.transform.GetChild(4).GetComponent<Text>().text = "脆弱：" + ynegative["fragile"];
        }
        else
        {
            yBadState.transform.GetChild(4).gameObject.SetActive(false);
        }
        if (ynegative["confuse"] > 0)
        {
            yBadState.transform.GetChild(5).gameObject.SetActive(true);
            yBadState.transform.GetChild(5).GetComponent<Text>().text = "迷惑：" + ynegative["confuse"];
        }
        else
        {
            yBadState.transform.GetChild(5).gameObject.SetActive(false);
        }
        if (ynegative["slow"] > 0)
        {
            yBadState.transform.GetChild(6).gameObject.SetActive(true);
            yBadState.transform.GetChild(6).GetComponent<Text>().text = "减速：" + ynegative["slow"];
        }
        else
        {
            yBadState.transform.GetChild(6).gameObject.SetActive(false);
        }

        if (ypositive["cure"] > 0)
        {
            yGoodState.transform.GetChild(0).gameObject.SetActive(true);
            yGoodState.transform.GetChild(0).GetComponent<Text>().text = "治愈：" + ypositive["cure"];
        }
        else
        {
            yGoodState.transform.GetChild(0).gameObject.SetActive(false);
        }
        if (ypositive["work"] > 0)
        {
            yGoodState.transform.GetChild(1).gameObject.SetActive(true);
            yGoodState.transform.GetChild(1).GetComponent<Text>().text = "运功：" + ypositive["work"];
        }
        else
        {
            yGoodState.transform.GetChild(1).gameObject.SetActive(false);
        }
        if (ypositive["store"] > 0)
        {
            yGoodState.transform.GetChild(2).gameObject.SetActive(true);
            yGoodState.transform.GetChild(2).GetComponent<Text>().text = "蓄力：" + ypositive["store"];
        }
        else
        {
            yGoodState.transform.GetChild(2).gameObject.SetActive(false);
        }
        if (ypositive["hard"] > 0)
        {
            yGoodState.transform.GetChild(3).gameObject.SetActive(true);
            yGoodState.transform.GetChild(3).GetComponent<Text>().text = "坚固：" + ypositive["hard"];
        }
        else
        {
            yGoodState.transform.GetChild(3).gameObject.SetActive(false);
        }
        if (ypositive["accurate"] > 0)
        {
            yGoodState.transform.GetChild(4).gameObject.SetActive(true);
            yGoodState.transform.GetChild(4).GetComponent<Text>().text = "精准：" + ypositive["accurate"];
        }
        else
        {
            yGoodState.transform.GetChild(4).gameObject.SetActive(false);
        }
        if (ypositive["invisible"] > 0)
        {
            yGoodState.transform.GetChild(5).gameObject.SetActive(true);
            yGoodState.transform.GetChild(5).GetComponent<Text>().text = "隐身：" + ypositive["invisible"];
        }
        else
        {
            yGoodState.transform.GetChild(5).gameObject.SetActive(false);
        }
        if (ypositive["speedy"] > 0)
        {
            yGoodState.transform.GetChild(6).gameObject.SetActive(true);
            yGoodState.transform.GetChild(6).GetComponent<Text>().text = "神行：" + ypositive["speedy"];
        }
        else
        {
            yGoodState.transform.GetChild(6).gameObject.SetActive(false);
        }

        // Player-side panels, with the same slot order as the opponent's.
        if (mnegative["bleed"] > 0)
        {
            mBadState.transform.GetChild(0).gameObject.SetActive(true);
            mBadState.transform.GetChild(0).GetComponent<Text>().text = "流血：" + mnegative["bleed"];
        }
        else
        {
            mBadState.transform.GetChild(0).gameObject.SetActive(false);
        }
        if (mnegative["poison"] > 0)
        {
            mBadState.transform.GetChild(1).gameObject.SetActive(true);
            mBadState.transform.GetChild(1).GetComponent<Text>().text = "中毒：" + mnegative["poison"];
        }
        else
        {
            mBadState.transform.GetChild(1).gameObject.SetActive(false);
        }
        if (mnegative["dizzy"] > 0)
        {
            mBadState.transform.GetChild(2).gameObject.SetActive(true);
            mBadState.transform.GetChild(2).GetComponent<Text>().text = "晕眩：" + mnegative["dizzy"];
        }
        else
        {
            mBadState.transform.GetChild(2).gameObject.SetActive(false);
        }
        if (mnegative["weak"] > 0)
        {
            mBadState.transform.GetChild(3).gameObject.SetActive(true);
            mBadState.transform.GetChild(3).GetComponent<Text>().text = "无力：" + mnegative["weak"];
        }
        else
        {
            mBadState.transform.GetChild(3).gameObject.SetActive(false);
        }
        if (mnegative["fragile"] > 0)
        {
            mBadState.transform.GetChild(4).gameObject.SetActive(true);
            mBadState.transform.GetChild(4).GetComponent<Text>().text = "脆弱：" + mnegative["fragile"];
        }
        else
        {
            mBadState.transform.GetChild(4).gameObject.SetActive(false);
        }
        if (mnegative["confuse"] > 0)
        {
            mBadState.transform.GetChild(5).gameObject.SetActive(true);
            mBadState.transform.GetChild(5).GetComponent<Text>().text = "迷惑：" + mnegative["confuse"];
        }
        else
        {
            mBadState.transform.GetChild(5).gameObject.SetActive(false);
        }
        if (mnegative["slow"] > 0)
        {
            mBadState.transform.GetChild(6).gameObject.SetActive(true);
            mBadState.transform.GetChild(6).GetComponent<Text>().text = "减速：" + mnegative["slow"];
        }
        else
        {
            mBadState.transform.GetChild(6).gameObject.SetActive(false);
        }

        if (mpositive["cure"] > 0)
        {
            mGoodState.transform.GetChild(0).gameObject.SetActive(true);
            mGoodState.transform.GetChild(0).GetComponent<Text>().text = "治愈：" + mpositive["cure"];
        }
        else
        {
            mGoodState.transform.GetChild(0).gameObject.SetActive(false);
        }
        if (mpositive["work"] > 0)
        {
            mGoodState.transform.GetChild(1).gameObject.SetActive(true);
            mGoodState.transform.GetChild(1).GetComponent<Text>().text = "运功：" + mpositive["work"];
        }
        else
        {
            mGoodState.transform.GetChild(1).gameObject.SetActive(false);
        }
        if (mpositive["store"] > 0)
        {
            mGoodState.transform.GetChild(2).gameObject.SetActive(true);
            mGoodState.transform.GetChild(2).GetComponent<Text>().text = "蓄力：" + mpositive["store"];
        }
        else
        {
            mGoodState.transform.GetChild(2).gameObject.SetActive(false);
        }
        if (mpositive["hard"] > 0)
        {
            mGoodState.transform.GetChild(3).gameObject.SetActive(true);
            mGoodState.transform.GetChild(3).GetComponent<Text>().text = "坚固：" + mpositive["hard"];
        }
        else
        {
            mGoodState.transform.GetChild(3).gameObject.SetActive(false);
        }
        if (mpositive["accurate"] > 0)
        {
            mGoodState.transform.GetChild(4).gameObject.SetActive(true);
            mGoodState.transform.GetChild(4).GetComponent<Text>().text = "精准：" + mpositive["accurate"];
        }
        else
        {
            mGoodState.transform.GetChild(4).gameObject.SetActive(false);
        }
        if (mpositive["invisible"] > 0)
        {
            mGoodState.transform.GetChild(5).gameObject.SetActive(true);
            mGoodState.transform.GetChild(5).GetComponent<Text>().text = "隐身：" + mpositive["invisible"];
        }
        else
        {
            mGoodState.transform.GetChild(5).gameObject.SetActive(false);
        }
        if (mpositive["speedy"] > 0)
        {
            mGoodState.transform.GetChild(6).gameObject.SetActive(true);
            mGoodState.transform.GetChild(6).GetComponent<Text>().text = "神行：" + mpositive["speedy"];
        }
        else
        {
            mGoodState.transform.GetChild(6).gameObject.SetActive(false);
        }
    }

    public void BattleQuit()
    {
        // Closes the result, record and battle panels. A plot battle then resumes its story step,
        // and the flag is cleared so the next battle is not treated as plot.
        resultPanel.SetActive(false);
        Record.SetActive(false);
        BattlePanel.SetActive(false);
        if (isPlot)
        {
            PlotContinue();
            isPlot = false;
        }
    }

    //战斗记录
    public void ShowRecord()
    {
        // Fills children 2 to 5 of the record panel from the totals and maxima collected by
        // CheckMDemage and CheckYDemage; pet damage is not counted there.
        Record.SetActive(true);
        Record.transform.GetChild(2).gameObject.GetComponent<Text>().text = "你造成的伤害："+mtotaldemage;
        Record.transform.GetChild(3).gameObject.GetComponent<Text>().text = "对手造成的伤害："+ytotaldemage;
        Record.transform.GetChild(4).gameObject.GetComponent<Text>().text = "你造成的最大伤害：" + mmaxdemage;
        Record.transform.GetChild(5).gameObject.GetComponent<Text>().text = "对手造成的最大伤害：" + ymaxdemage;
    }

    void PlotContinue()
    {
        // Resumes the story step stored in m_plot, where only step 0 sends a message to the Fungus
        // flowcharts. m_plot is then reset to -1, which matches no case.
        switch (m_plot)
        {
            case 0:
                {
                    Fungus.Flowchart.BroadcastFungusMessage("FinishStart");
                }break;
            case 1:
                {

                }
                break;
            case 2:
                {

                }
                break;
            case 3:
                {

                }
                break;
            case 4:
                {

                }
                break;
            case 5:
                {

                }
                break;
        }
        m_plot = -1;
    }

    void ReduceBuff()
    {
        // Runs once after every finished or escaped battle. A ready pet gets 0.02 hungrier, which
        // lowers its attack in PetAction; the five buffs drop by 0.01 and the three debuffs by
        // 0.005.
        if (whichpet() != -1)
        {
            Cards.Instance.mypet[whichpet()].GetHunger += 0.02f;
        }
        Cards.Instance.m_character[WhatAction.Instance.WHO].GetBuff1 -= 0.01f;
        Cards.Instance.m_character[WhatAction.Instance.WHO].GetBuff2 -= 0.01f;
        Cards.Instance.m_character[WhatAction.Instance.WHO].GetBuff3 -= 0.01f;
        Cards.Instance.m_character[WhatAction.Instance.WHO].GetBuff4 -= 0.01f;
        Cards.Instance.m_character[WhatAction.Instance.WHO].GetBuff5 -= 0.01f;
        Cards.Instance.m_character[WhatAction.Instance.WHO].GetDeBuff1 -= 0.005f;
        Cards.Instance.m_character[WhatAction.Instance.WHO].GetDeBuff2 -= 0.005f;
        Cards.Instance.m_character[WhatAction.Instance.WHO].GetDeBuff3 -= 0.005f;
    }

    //战斗奖励
    public void BattleReward()
    {        
        // Shows the reward panel and clears its previous entries. Destroy takes effect at the end
        // of the frame, so walking by index over childCount still reaches every child.
        MyDialogue.Instance.MissionReward.SetActive(true);
        for(int i=0;i< MyDialogue.Instance.RewardContent.transform.childCount;i++)
        {
            Destroy(MyDialogue.Instance.RewardContent.transform.GetChild(i).gameObject);
        }
        #region 100% 混混胜利后奖励物品
        // Opponents whose name contains the given text always give a named proof item.
        if (YName.Contains("混混"))
        {
            MyDialogue.Instance.CreateReward("物品", YName + "证明", string.Empty, 1);
        }
        List<string> medicine = new List<string>();
        // Candidate medicines are all items priced at 3000 or less; half the time, one of them is
        // given in a quantity of 1 or 2.
        for (int i = 0; i < Cards.Instance.m_item.Count; i++)
        {
            if (Cards.Instance.m_item[i].m_price <= 3000)
            {
                medicine.Add(Cards.Instance.m_item[i].m_name);
            }
        }
        if (Random.Range(0, 1f) < 0.5f)
        {
            MyDialogue.Instance.CreateReward("物品", medicine[Random.Range(0, medicine.Count)], string.Empty, Random.Range(1, 3));
        }
        #endregion

        //小混混专属奖励
        switch (YName)
        {
            case "火车小混混":
                {
                    if(Random.Range(0, 1f) < 0.4f)
                    {
                        MyDialogue.Instance.CreateReward("物品", "开了封的薯片", string.Empty, Random.Range(1, 3));
                    }
                }break;
            case "大东门小混混":
                {
                    if (Random.Range(0, 1f) < 0.4f)
                    {
                        MyDialogue.Instance.CreateReward("物品", "薯片", string.Empty, Random.Range(1, 3));
                    }
                }break;
        }


        //装备奖励
        string[] equip_uc = { "草帽", "一次性手套", "背心", "大裤衩子", "拖孩" };
        string[] equip_lime = { "发带", "布手套", "马甲", "热裤", "凉鞋" };
        string[] equip_cyan = { "遮阳帽", "防晒手套", "T恤", "牛仔裤", "豆豆鞋" };
        string[] equip_purple = { "针织帽", "针织手套", "针织上衣", "针织裤子", "针织鞋" };
        string[] equip_red = { "耳罩", "半指手套", "夹克", "休闲裤", "休闲鞋" };
        float m = 0;
        int n = 1;
        // The opponent's color sets m, a bonus added to every rarity threshold, and n, the number
        // of equipment rolls, from one shared roll num. Example: a red opponent with num 0.38 is
        // not below 0.36 but is below 0.40, so n = 3 with m = 0.08.
        float num = Random.Range(0, 1f);
        switch (YColor)
        {
            case "white":
                m = 0; n = 1;
                break;
            case "lime":
                m = 0.02f;
                if (num < 0.3f)
                {
                    n = 2;
                }break;
            case "cyan":
                m = 0.04f;
                if (num < (0.3f+0.02f))
                {
                    n = 2;
                }
                else if(num<(0.33f+0.02f))
                {
                    n = 3;
                }
                break;
            case "purple":
                m = 0.06f;
                if (num < (0.32f + 0.02f))
                {
                    n = 2;
                }
                else if (num < (0.36f + 0.02f))
                {
                    n = 3;
                }break;
            case "red":
                m = 0.08f;
                if (num < (0.34f + 0.02f))
                {
                    n = 2;
                }
                else if (num < (0.38f + 0.02f))
                {
                    n = 3;
                }
                else if(num < (0.41f + 0.02f))
                {
                    n = 4;
                }break;
            case "orange":
                m = 0.1f;
                if (num < (0.36f + 0.02f))
                {
                    n = 2;
                }
                else if (num < (0.40f + 0.02f))
                {
                    n = 3;
                }
                else if (num < (0.44f + 0.02f))
                {
                    n = 4;
                }break;
        }
        string[] z1 = new string[5];
        // The equipment set depends on opponent level: below 5 the first set, below 10 the second,
        // below 15 the third, below 20 the fourth, and otherwise the fifth.
        if(ylevel - 5 < 0)
        {
            z1 = equip_uc;
        }
        else if(ylevel - 5 < 5)
        {
            z1 = equip_lime;
        }
        else if(ylevel - 5 < 10)
        {
            z1 = equip_cyan;
        }
        else if(ylevel - 5 < 15)
        {
            z1 = equip_purple;
        }
        else
        {
            z1 = equip_red;
        }

        for(int i=0;i<n;i++)
        {
            // Each roll picks a rarity by cumulative thresholds shifted by m, or gives nothing at
            // 0.5 + m and above. Example with m = 0.04: rate 0.12 is past 0.05 and 0.09 but below
            // 0.14, giving purple. The slot comes from a nested range whose inner roll is 4 or 5,
            // so the fifth entry can only come up when it is 5.
            float rate = Random.Range(0, 1f);
            if (rate < (0.01f + m))
            {
                MyDialogue.Instance.CreateReward("装备", z1[Random.Range(0, Random.Range(4, 6))], "orange");
            }
            else if (rate < (0.05f + m))
            {
                MyDialogue.Instance.CreateReward("装备", z1[Random.Range(0, Random.Range(4, 6))], "red");
            }
            else if (rate < (0.1f + m))
            {
                MyDialogue.Instance.CreateReward("装备", z1[Random.Range(0, Random.Range(4, 6))],"purple");
            }
            else if (rate < (0.2f + m))
            {
                MyDialogue.Instance.CreateReward("装备", z1[Random.Range(0, Random.Range(4, 6))],"cyan");
            }
            else if (rate < (0.3f + m))
            {
                MyDialogue.Instance.CreateReward("装备", z1[Random.Range(0, Random.Range(4, 6))],"lime");
            }
            else if (rate < (0.5f + m))
            {
                MyDialogue.Instance.CreateReward("装备", z1[Random.Range(0, Random.Range(4, 6))], "white");
            }
        }       
        // Hides child 1 of the result panel, the same child BattleResult shows on a win.
        resultPanel.transform.GetChild(1).gameObject.SetActive(false);
    }

    //战斗结果
    void BattleResult()
    {
        // Settles a finished battle once: it updates the outcome counters and money and writes
        // back the character's remaining health (at least 1) and energy. The state then moves to
        // NULL so this does not repeat, and ReduceBuff ages the buffs.
        if (battlestate == BattleState.FINISH)
        {
            resultPanel.SetActive(true);
            string a = string.Empty;
            if (isWin == true)
            {
                success++;
                a = "战斗胜利！\n<color=orange>获得金钱" + ymoney + "</color>";
                Cards.Instance.MyMoney += ymoney;                
                resultPanel.transform.GetChild(1).gameObject.SetActive(true);
            }
            else
            {
                // A lost plot battle also opens the game's end panel.
                if(isPlot)
                {
                    GameManager.Instance.PanelEnd.SetActive(true);
                }
                fail++;
                a = "战斗失败！\n<color=red>失去金钱" + ymoney + "</color>";
                Cards.Instance.MyMoney -= ymoney;
                resultPanel.transform.GetChild(1).gameObject.SetActive(false);
            }

            // A defeated character keeps 1 health instead of 0 or less.
            if (mhealth > 0)
            {
                Cards.Instance.m_character[WhatAction.Instance.WHO].GetLife = (int)mhealth;
            }
            else
            {
                Cards.Instance.m_character[WhatAction.Instance.WHO].GetLife = 1;
            }            
            Cards.Instance.m_character[WhatAction.Instance.WHO].GetInternal = (int)mscore;
            resultPanel.transform.GetChild(0).gameObject.GetComponent<Text>().text = a;
            battlestate = BattleState.NULL;
            ReduceBuff();
        }
        else if(battlestate==BattleState.ESCAPE)
        {
            // Escaping costs twice the opponent's money value, and the reward child of the result
            // panel stays hidden.
            escape++;
            resultPanel.SetActive(true);
            resultPanel.transform.GetChild(1).gameObject.SetActive(false);
            resultPanel.transform.GetChild(0).gameObject.GetComponent<Text>().text = "有时候保存实力也不失为一种策略。\n<color=red>失去金钱" + ymoney*2 + "</color>";
            if (mhealth > 0)
            {
                Cards.Instance.m_character[WhatAction.Instance.WHO].GetLife = (int)mhealth;
            }
            else
            {
                Cards.Instance.m_character[WhatAction.Instance.WHO].GetLife = 1;
            }
            Cards.Instance.m_character[WhatAction.Instance.WHO].GetInternal = (int)mscore;
            Cards.Instance.MyMoney -= ymoney*2;
            battlestate = BattleState.NULL;
            ReduceBuff();
        }
    }


    void Update()
    {
        // BattleCommon runs before BattleResult, so a battle that ends or is escaped in this frame
        // is settled in the same frame.
        BattleCommon();
        BattleResult();
    }
}
