/*
 * Runs a real-time fight between the player's character and an enemy whose stats a caller writes
 * into the public y fields before setting battlestate to PREPARE. Each frame BattleCommon runs and
 * then BattleResult. PREPARE builds stats, status counters and UI, START fills both action bars
 * and lets the enemy act on its own, and FINISH or ESCAPE settles money, writes health and score
 * back to the character and returns to NULL. A full player bar pauses both bars until a UI handler
 * calls MyAction, UseSkill or UseItem. Status effects are stack counters in four dictionaries that
 * AddState raises, MyS and EnemyS tick down, PassiveState turns into stats and ShowState clamps
 * and displays.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Fungus;
public class Battle : MonoBehaviour
{
    /// <summary>
    /// Damage record for one fight. The m fields count hits the player lands on the enemy and the y
    /// fields count hits the enemy lands on the player. PREPARE resets the totals and maxima, and
    /// ShowRecord displays them.
    /// </summary>
    private int mtotaldemage;
    private int ytotaldemage;
    private int mmaxdemage;
    private int ymaxdemage;
    /// <summary>
    /// Last damage each side dealt. PREPARE does not reset these, and the counter skill in Skill
    /// doubles the opponent's value.
    /// </summary>
    private int mlastdemage;
    private int ylastdemage;

    /// <summary>
    /// Win, loss and escape tallies, raised once per settled fight by BattleResult.
    /// </summary>
    public int success;
    public int fail;
    public int escape;
    public GameObject Record;

    /// <summary>
    /// Rate multiplier on the player's score-regeneration timer in AutoRestoreScore. PREPARE resets
    /// it to 1 and then PassiveSkill may raise it.
    /// </summary>
    private float mpspeed=1;
    /// <summary>
    /// True while the player's bar is full and waiting for a command; both action bars stop filling
    /// until MyAction clears it.
    /// </summary>
    private bool isPause = false;
    public GameObject BattlePanel;
    public GameObject resultPanel;
    public GameObject mCrit;
    public GameObject yCrit;
    public GameObject pCrit;
    public Image mFace;
    public Image yFace;
    public Image pFace;
    public Slider mHealth;
    public Slider yHealth;
    public Slider mScore;
    public Slider yScore;
    public Slider mSlider;
    public Slider ySlider;
    public Text myhealth;
    public Text youhealth;
    public Text myscore;
    public Text youscore;
    public Text youlevel;
    public Text youname;
    public Text petname;
    public Text BattleMsg;
    /// <summary>
    /// Enemy display name and color. The color goes into the log's rich-text tag and also picks the
    /// reward tier in BattleReward; the name picks name-specific drops.
    /// </summary>
    public string YName;
    public string YColor;
    public List<string> yskill;
    /// <summary>
    /// Current enemy values that change during the fight; the int y_ fields below are the base and
    /// maximum values that PREPARE copies from.
    /// </summary>
    public float yhealth;
    public float yscore;
    public float yattack;
    public float ydefense;
    public float yspeed;
    /// <summary>
    /// Enemy base and maximum values that the caller sets before PREPARE. y_health and y_score also
    /// set the slider maxima and the caps applied each frame.
    /// </summary>
    public int y_health;
    public int y_score;
    public int y_attack;
    public int y_defense;
    public int y_speed;
    public int ymoney;
    public int ylevel;
    /// <summary>
    /// Player values: the underscore fields hold the maximum or base computed in PREPARE from the
    /// character, and the plain fields hold current values that statuses and damage change.
    /// </summary>
    float m_health;
    float m_score;
    float mhealth;
    float mscore;
    float mattack;
    float m_attack;
    float mdefense;
    float m_defense;
    float mspeed;
    float m_speed;
    /// <summary>
    /// Bonus added to the flat 5% crit chance. PassiveState sets it to 0.01 per accurate stack on
    /// each unpaused frame.
    /// </summary>
    float mcritmulti;
    float ycritmulti;
    /// <summary>
    /// Upper bound for every status counter; ShowState clamps to it each START frame.
    /// </summary>
    private int statelimit = 40;
    /// <summary>
    /// Pet attack for the current pet action, recomputed from the pet's attack and hunger at the
    /// start of PetAction.
    /// </summary>
    private int pattack;
    /// <summary>
    /// Scratch values for a single hit. CheckMDemage and CheckYDemage record them and set them back
    /// to 0.
    /// </summary>
    private int mdemage;
    private int ydemage;
    private int pdemage;
    private int mrestore;
    private int yrestore;
    private int prestore;
	/// <summary>
	/// Stack counters for each side, keyed by the names in goodstate and badstate. PREPARE rebuilds
	/// them with seven keys each at 0.
	/// </summary>
	Dictionary<string,int> mpositive;
	Dictionary<string,int> mnegative;
	Dictionary<string,int> ypositive;
	Dictionary<string,int> ynegative;
	/// <summary>
	/// The order of these arrays must match the child order of the state panels in ShowState.
	/// StateCheck and ShowState walk them by index.
	/// </summary>
	string[] goodstate ={"cure","work","store","hard","accurate","invisible","speedy"};
	string[] badstate ={"bleed","poison","dizzy","weak","fragile","confuse","slow"};
    /// <summary>
    /// Selects which branch PlotContinue runs when a story fight is closed; -1 means none.
    /// </summary>
    public int m_plot = -1;
    public GameObject mGoodState;
    public GameObject yGoodState;
    public GameObject mBadState;
    public GameObject yBadState;
    public GameObject mDemage;
    public GameObject yDemage;
    /// <summary>
    /// Marks a story fight: escape is refused, a loss opens the end panel, and BattleQuit resumes
    /// the story.
    /// </summary>
    public bool isPlot;
    private bool isWin;
    /// <summary>
    /// Regeneration timers for the player and the enemy, in seconds, used by AutoRestoreScore.
    /// </summary>
    float time1=0;
    float time2=0;
    /// <summary>
    /// Drives the per-frame flow in BattleCommon and BattleResult.
    /// </summary>
    public BattleState battlestate = BattleState.NULL;
    /// <summary>
    /// NULL means idle. PREPARE is set from outside to start a fight, START is the running fight,
    /// and FINISH and ESCAPE are read once by BattleResult, which returns to NULL.
    /// </summary>
    public enum BattleState
    {
        NULL,
        PREPARE,
        START,
        FINISH,
        ESCAPE
    }
    /// <summary>
    /// Shared access point set in Awake.
    /// </summary>
    public static Battle Instance;
    /// <summary>
    /// Indices into Cards.Instance.m_skill and m_item, set from outside, that UseSkill, UseItem and
    /// Medicine read.
    /// </summary>
    public int skillnum;
    public int itemnum;
    /// <summary>
    /// Publishes this component as Instance; if more than one Battle wakes, other code reaches the
    /// last one to do so.
    /// </summary>
    private void Awake()
    {
        Instance = this;
    }
    /// <summary>
    /// Wraps the enemy name in a rich-text color tag using YColor, so log lines show the enemy in
    /// its tier color.
    /// </summary>
    string cyname()
    {
        return "<color="+YColor+">"+YName+"</color>";
    }
    /// <summary>
    /// The same tag for the player's character, colored by its rarity value.
    /// WhatAction.Instance.WHO is the index of the character whose stats this class uses
    /// throughout.
    /// </summary>
    string cmname()
    {
        return "<color=" + Cards.Instance.m_character[WhatAction.Instance.WHO].GetRarity + ">"
            + Cards.Instance.m_character[WhatAction.Instance.WHO].GetName + "</color>";
    }
    /// <summary>
    /// Appends one line to the battle log. The log only grows during a fight and PREPARE clears it.
    /// </summary>
    void BMUpdate(string a)
    {
        this.BattleMsg.text += "\n" + a;
    }
    /// <summary>
    /// Colored name of the skill at skillnum, built the same way as the other name tags.
    /// </summary>
    string csname()
    {
        return "<color=" + Cards.Instance.m_skill[skillnum].GetRarity + ">"
            + Cards.Instance.m_skill[skillnum].GetName + "</color>";
    }
    /// <summary>
    /// Logs how much score the chosen skill needs when the player cannot pay for it.
    /// </summary>
    void skillmp(int a)
    {
        this.BattleMsg.text += "\n内力不足，需要" + a + "内力";
    }
    /// <summary>
    /// UI entry for the skill at skillnum. Only skills whose kind matches the active label pass,
    /// and only when current score covers the cost. MyAction then checks the bar and Skill deducts
    /// the cost. OpenBattleSkill runs after MyAction even when MyAction refused because the bar was
    /// not full.
    /// </summary>
    public void UseSkill()
    {
        if (Cards.Instance.m_skill[skillnum].GetKind == "主动技能")
        {
            if (mscore >= Cards.Instance.m_skill[skillnum].GetNeed)
            {
                MyAction(Cards.Instance.m_skill[skillnum].m_name);
                ShowUI.Instance.OpenBattleSkill();
            }
            else
                skillmp(Cards.Instance.m_skill[skillnum].GetNeed);
        }
        else
            Cards.Instance.InfoShow("被动技能，无法使用！");
    }
    /// <summary>
    /// Folds the latest player hit into the record and then zeroes mdemage. ShowDemage reads
    /// mdemage, so it must run before this. A zero, dodged hit is skipped, which leaves max, total
    /// and last damage unchanged.
    /// </summary>
    void CheckMDemage()
    {
        if (mdemage > 0)
        {
            if (mdemage > mmaxdemage)
                mmaxdemage = mdemage;
            mtotaldemage += mdemage;
            mlastdemage = mdemage;
            mdemage = 0;
        }
    }
    /// <summary>
    /// Mirror of CheckMDemage for hits the enemy lands on the player.
    /// </summary>
    void CheckYDemage()
    {
        if (ydemage > 0)
        {
            if (ydemage > ymaxdemage)
                ymaxdemage = ydemage;
            ytotaldemage += ydemage;
            ylastdemage = ydemage;
            ydemage = 0;
        }
    }
    /// <summary>
    /// Loads the damage-number prefab from Resources on each call and spawns it. The argument names
    /// the side being hit: the player label puts ydemage under the player's anchor, and any other
    /// value puts mdemage under the enemy's anchor.
    /// </summary>
    void ShowDemage(string who)
    {
        GameObject demage = (GameObject)Resources.Load("Demage", typeof(GameObject));
        if (who == "我")
        {
            GameObject go = Instantiate(demage, mDemage.transform);
            go.GetComponent<Text>().text = "-" + ydemage;
        }
        else
        {
            GameObject go = Instantiate(demage, yDemage.transform);
            go.GetComponent<Text>().text = "-" + mdemage;
        }
    }
    /// <summary>
    /// Player hitting the enemy. Crit chance is 5% plus mcritmulti, and the defense term is 75% of
    /// enemy defense times a 0.8–1.0 roll. Example: attack 100, ydefense 40 and a roll of 0.9 give
    /// 100 − 40·0.75·0.9 = 73, or 150 − 27 = 123 on a crit.
    /// </summary>
    void CalculateMDemage(float attack)
    {
        if (Random.Range(0.0f, 1.0f) < 0.05f + mcritmulti)
        {
            mdemage = (int)(attack * 1.5f - ydefense * 0.75f * Random.Range(0.8f, 1.0f));
            mCrit.SetActive(true);
        }
        else
        {

            mdemage = (int)(attack-ydefense*0.75f * Random.Range(0.8f, 1.0f));
        }
        // The floor of 1 stops high defense from blocking a hit entirely; only invisibility below
        // can produce 0.
        if (mdemage < 1)
            mdemage = 1;
        // The dodge is checked after the floor, at 1% per enemy invisible stack, so 3 stacks give
        // a 3% chance to zero the hit.
        if (ypositive["invisible"] > 0 && Random.Range(0.0f, 1.0f) < 0.01f * ypositive["invisible"])
        {
            mdemage = 0;
            BMUpdate(cyname() + "触发隐身！");
        }
        // Order matters: the popup and the health loss both read mdemage before CheckMDemage
        // clears it.
        ShowDemage("你");
        yhealth -= mdemage;
        CheckMDemage();
    }
    /// <summary>
    /// Enemy hitting the player. Unlike the player's formula, the full player defense is subtracted
    /// with no 0.75 factor: attack 100, mdefense 40 and a roll of 0.9 give 64, or 114 on a crit.
    /// The same floor of 1 applies, and the player's invisible stacks give the dodge chance.
    /// </summary>
    void CalculateYDemage(float attack)
    {

        if (Random.Range(0.0f, 1.0f) < 0.05f + ycritmulti)
        {
            ydemage = (int)(attack * 1.5f - mdefense * Random.Range(0.8f, 1.0f));
            yCrit.SetActive(true);

        }
        else
        {

            ydemage = (int)(attack - mdefense * Random.Range(0.8f, 1.0f));
        }
        if (ydemage < 1)
            ydemage = 1;
        if (mpositive["invisible"] > 0 && Random.Range(0.0f, 1.0f) < 0.01f * mpositive["invisible"])
        {
            ydemage = 0;
            BMUpdate(cmname() + "触发隐身！");
        }
        ShowDemage("我");
        mhealth -= ydemage;
        CheckYDemage();
    }
    /// <summary>
    /// Index in mypet of the pet marked ready (m_prepare 1). If several are marked the last one
    /// wins, and -1 means no pet. Callers call it again each time rather than keeping the result.
    /// </summary>
    public int whichpet()
    {
        int num = -1;
        for (int i=0;i < Cards.Instance.mypet.Count;i++)
        {
            if(Cards.Instance.mypet[i].m_prepare==1)
            {
                num = i;
            }
        }
        return num;
    }
    /// <summary>
    /// Pet hit: fixed 5% crit from an integer roll of 0–99 under 5, full enemy defense subtracted,
    /// floor of 1. Unlike the player's hit it rolls no enemy invisibility, shows no popup and does
    /// not touch the damage record; it only lowers yhealth.
    /// </summary>
    void CalculatePDemage(float attack)
    {
        if (Random.Range(0, 100) < 5)
        {
            pdemage = (int)(attack * 1.5f - ydefense * Random.Range(0.8f, 1.0f));
            pCrit.SetActive(true);

        }
        else
        {
            
            pdemage = (int)(attack - ydefense * Random.Range(0.8f, 1.0f));
        }
        if (pdemage < 1)
            pdemage = 1;
        yhealth -= pdemage;
    }
    /// <summary>
    /// Colored name of the ready pet; only called when whichpet has found one.
    /// </summary>
    string cpname()
    {
        return "<color=" + Cards.Instance.mypet[whichpet()].m_rarity + ">"+ Cards.Instance.mypet[whichpet()].m_name+"</color>";
    }
	/// <summary>
	/// Adds last stacks of a status to one side after a single roll against rate, so a rate of 0.3
	/// applies on about 30% of calls. The player label targets the m dictionaries and any other
	/// value targets the y ones. Unknown status names fall through the switch and do nothing.
	/// Stacks add with no cap here; ShowState later clamps them to statelimit.
	/// </summary>
	void AddState(string who,string name,float rate,int last)
	{
        // Status names are matched as the exact labels that Skill and PetAction pass.
        if (Random.Range(0.0f, 1.0f) < rate && name != null)
        {
            switch (name)
            {
                case "流血":
                    {
                        if (who == "我")
                            mnegative["bleed"] += last;
                        else
                            ynegative["bleed"] += last;
                    }
                    break;
                case "中毒":
                    {
                        if (who == "我")
                            mnegative["poison"] += last;
                        else
                            ynegative["poison"] += last;
                    }
                    break;
                case "无力":
                    {

                        if (who == "我")
                            mnegative["weak"] += last;
                        else
                            ynegative["weak"] += last;
                    }
                    break;
                case "脆弱":
                    {
                        if (who == "我")
                            mnegative["fragile"] += last;
                        else
                            ynegative["fragile"] += last;
                    }
                    break;
                case "迷惑":
                    {
                        if (who == "我")
                            mnegative["confuse"] += last;
                        else
                            ynegative["confuse"] += last;
                    }
                    break;
                case "晕眩":
                    {
                        if (who == "我")
                            mnegative["dizzy"] += last;
                        else
                            ynegative["dizzy"] += last;
                    }
                    break;
                case "减速":
                    {
                        if (who == "我")
                            mnegative["slow"] += last;
                        else
                            ynegative["slow"] += last;
                    }
                    break;
                case "治愈":
                    {
                        if (who == "我")
                            mpositive["cure"] += last;
                        else
                            ypositive["cure"] += last;
                    }
                    break;
                case "运功":
                    {
                        if (who == "我")
                            mpositive["work"] += last;
                        else
                            ypositive["work"] += last;
                    }
                    break;
                case "蓄力":
                    {
                        if (who == "我")
                            mpositive["store"] += last;
                        else
                            ypositive["store"] += last;
                    }
                    break;
                case "坚固":
                    {
                        if (who == "我")
                            mpositive["hard"] += last;
                        else
                            ypositive["hard"]+= last;
                    }
                    break;
                case "精准":
                    {
                        if (who == "我")
                            mpositive["accurate"] += last;
                        else
                            ypositive["accurate"] += last;
                    }
                    break;
                case "隐身":
                    {
                        if (who == "我")
                            mpositive["invisible"] += last;
                        else
                            ypositive["invisible"] += last;
                    }
                    break;
                case "神行":
                    {
                        if (who == "我")
                            mpositive["speedy"] += last;
                        else
                            ypositive["speedy"] += last;
                    }
                    break;
            }

        }
	}
    /// <summary>
    /// Per-hit attack roll between 90% and 100% of current attack, after PassiveState has applied
    /// statuses.
    /// </summary>
    float mnattack()
    {
        return mattack * Random.Range(0.9f, 1f);
    }
    float ynattack()
    {
        return yattack * Random.Range(0.9f, 1f);
    }
    /// <summary>
    /// Same roll on pattack, which PetAction sets before using it.
    /// </summary>
    float pnattack()
    {
        return pattack * Random.Range(0.9f, 1f);
    }
    /// <summary>
    /// Runs after each completed player action and after turns lost to dizzy or confuse. Without a
    /// ready pet nothing happens. A coin flip picks either a plain attack, with extra effects for
    /// some pet names, or the pet's own skill, matched by its exact rich-text string.
    /// </summary>
    void PetAction()
    {
        if(whichpet()==-1)
        {
            return;
        }
        // Attack is reduced by the hunger fraction and truncated: attack 200 with hunger 0.25
        // gives 150.
        pattack =(int)( Cards.Instance.mypet[whichpet()].m_attack-Cards.Instance.mypet[whichpet()].m_attack*Cards.Instance.mypet[whichpet()].m_hunger);
        if (Random.Range(0, 100) < 50)
        {
            BMUpdate(cpname() + "使用了<color=white>普通攻击</color>");
            CalculatePDemage(pnattack());
            switch (Cards.Instance.mypet[whichpet()].m_name)
            {
                case "田园猫":
                    {
                        AddState("你", "流血", 0.5f, 1);
                    }
                    break;
                case "橘猫":
                    {
                        AddState("你", "流血", 0.3f, 2);
                    }
                    break;
                case "哈士奇":
                    {
                        AddState("我", "迷惑", 0.3f, 1);
                        AddState("你", "迷惑", 0.3f, 1);
                    }
                    break;
            }
        }
        else
        {
            string skill = Cards.Instance.mypet[whichpet()].m_skill;
            BMUpdate(cpname() + "使用了"+skill);
            switch (skill)
            {
                case "<color=white>爪击</color>":
                    {
                        CalculatePDemage(pnattack() * 0.6f);
                        CalculatePDemage(pnattack() * 0.6f);
                    }
                    break;
                case "<color=lime>脚底生风</color>":
                    {
                        // Nested ranges: the inner Random.Range(3, 7) gives 3–6 and the outer call
                        // uses it as an exclusive top, so the duration is 3–5, skewed low. When
                        // the inner roll is 3 the outer call returns 3.
                        this.AddState("我", "神行", 1f, Random.Range(3, Random.Range(3, 7)));
                    }
                    break;
                case "<color=cyan>致命翻滚</color>":
                    {
                        CalculatePDemage(pnattack() * 1.7f);
                        this.AddState("我", "减速", 0.5f, 1);
                    }
                    break;
                case "<color=red>蛮王冲撞</color>":
                    {
                        CalculatePDemage(pnattack() * 2.2f);
                        // The inner roll is 3 or 4, so the outer one gives 2 or 3 stacks.
                        this.AddState("你", "脆弱", 1f, Random.Range(2, Random.Range(3, 5)));
                    }
                    break;
                case "<color=white>万恶之源</color>":
                    {
                        CalculatePDemage(pnattack() * 1.2f);
                        this.AddState("你", "无力", 0.5f, 1);
                    }
                    break;
                case "<color=cyan>摇头摆尾</color>":
                    {
                        CalculatePDemage(pnattack() * 1.4f);
                        this.AddState("我", "治愈", 1f, 2);
                    }
                    break;
                case "<color=purple>十万伏特</color>":
                    {
                        CalculatePDemage(pnattack() * 1.8f);
                        AddState("你", "晕眩", 1f, Random.Range(1, 4));
                    }
                    break;
                case "<color=orange>兄弟齐心</color>":
                    {
                        // Seven separate half-strength hits, each with its own crit roll and floor
                        // of 1.
                        for (int i = 0; i < 7; i++)
                        {
                            CalculatePDemage(pnattack() * 0.5f);
                        }
                    }
                    break;
                case "<color=cyan>开花警告</color>":
                    {
                        CalculatePDemage(pnattack() * 1.5f);
                        this.AddState("我", "运功", 1f, Random.Range(1, 3));
                    }
                    break;
                case "<color=purple>胜利光线</color>":
                    {
                        CalculatePDemage(pnattack() * 1.6f);
                        // An integer roll of 0–999 under 5 gives a 0.5% chance to set enemy health
                        // to 0 outright, which BattleCommon then reads as a win.
                        if(Random.Range(0,1000)<5)
                        {
                            yhealth = 0;
                        }
                    }
                    break;
                case "<color=red>变形金刚</color>":
                    {
                        CalculatePDemage(pnattack() * 2.6f);
                    }
                    break;
                case "<color=orange>三字经</color>":
                    {
                        this.AddState("我", "蓄力", 1f, 2);
                        this.AddState("我", "坚固", 1f, 2);
                        this.AddState("我", "精准", 1f, 2);
                        this.AddState("我", "神行", 1f, 2);
                    }
                    break;
            }
            
        }
    }
    /// <summary>
    /// End-of-turn tick after a player action. It applies the player's damage-over-time and
    /// regeneration as a percent of maximum per stack; for example, max health 1000 with bleed 3
    /// loses 30 now and bleed drops to 2. It also ticks down the enemy's weak, fragile, slow and
    /// invisible, plus the player's dizzy, confuse and remaining good states. EnemyS mirrors this
    /// after the enemy acts.
    /// </summary>
    void MyS()
    {
        if (mnegative["bleed"] > 0)
        {
            // The (int) cast truncates, so max health 80 with one stack loses 0.8, which truncates
            // to 0.
            mhealth -= (int)(m_health * 0.01f * mnegative["bleed"]);
            mnegative["bleed"] -= 1;
        }
        if (mnegative["poison"] > 0)
        {
            mscore -= (int)(m_score * 0.01f * mnegative["poison"]);
            mnegative["poison"] -= 1;
        }
        if (mpositive["cure"] > 0)
        {
            mhealth += (int)(m_health * 0.01f * mpositive["cure"]);
            mpositive["cure"] -= 1;
        }
        if (mpositive["work"] > 0)
        {
            mscore += (int)(m_score * 0.01f * mpositive["work"]);
            mpositive["work"] -= 1;
        }
        if (ynegative["weak"] > 0)
        {
            ynegative["weak"] -= 1;
        }
        if (ynegative["fragile"] > 0)
        {
            ynegative["fragile"] -= 1;
        }
        if (ynegative["slow"] > 0)
        {
            ynegative["slow"] -= 1;
        }
        if (ypositive["invisible"] > 0)
        {
            ypositive["invisible"] -= 1;
        }
        if (mnegative["dizzy"] > 0)
        {
            mnegative["dizzy"] -= 1;
        }
        if (mnegative["confuse"] > 0)
        {
            mnegative["confuse"] -= 1;
        }
        if (mpositive["store"] > 0)
        {
            mpositive["store"] -= 1;
        }
        if (mpositive["hard"] > 0)
        {
            mpositive["hard"] -= 1;
        }
        if (mpositive["accurate"] > 0)
        {
            mpositive["accurate"] -= 1;
        }
        if (mpositive["speedy"] > 0)
        {
            mpositive["speedy"] -= 1;
        }
    }
    /// <summary>
    /// UI entry for the item at itemnum; MyAction performs the bar check and routes the command to
    /// Medicine.
    /// </summary>
    public void UseItem()
    {
        MyAction("Item");
        ShowUI.Instance.OpenBattleItem();
    }
    /// <summary>
    /// Acts only during START and only when the player's bar is full; otherwise it logs a refusal
    /// and nothing is spent. Attack and Escape are handled here, Item goes to Medicine, and any
    /// other name is passed to Skill as a skill name.
    /// </summary>
    public void MyAction(string name)
    {
        if (battlestate != BattleState.START)
            return;
        if (mSlider.value >= mSlider.maxValue)
        {
            if (name == "Attack" || name == "Escape")
            {
                switch (name)
                {
                    case "Attack":
                        {
                            BMUpdate(cmname() + "使用了<color=white>普通攻击</color>");
                            CalculateMDemage(mnattack());
                        }
                        break;
                    case "Escape":
                        {
                            if (isPlot)
                            {
                                BMUpdate("\n<color=red>剧情战斗，不可逃跑！</color>");
                                // Returning here skips the reset below, so the bar stays full and
                                // the game stays paused for another choice.
                                return;
                            }
                            else
                            {
                                // The integer range is 0–2, so one try in three escapes, and
                                // BattleResult settles ESCAPE on the same frame. A failed try
                                // still uses the turn.
                                if (Random.Range(0, 3) == 1)
                                {
                                    BMUpdate("\n<color=green>逃跑成功！</color>");
                                    battlestate = BattleState.ESCAPE;
                                }
                                else
                                    BMUpdate("\n<color=red>逃跑失败！</color>");
                            }
                           
                        }
                        break;
                }
            }

            else if (name == "Item")
            { 
                Medicine(Cards.Instance.m_item[itemnum].m_name, "我");
            }
            else
                Skill(name, "我");
            // Emptying the bar and unpausing restart both bars. Status ticks and the pet's action
            // follow every completed command.
            isPause = false;
            mSlider.value = 0;
            MyS();
            PetAction();
        }
        else
            BMUpdate("\n<color=red>行动条未走完！</color>");
    }

    /// <summary>
    /// True when the player's equipped weapon name contains the given text. The character's weapon
    /// field indexes myequip, and this reads the player's weapon even when the enemy uses the
    /// skill.
    /// </summary>
    bool WeaponCheck(string a)
    {
        bool check = false;
        if (Cards.Instance.myequip[Cards.Instance.m_character[WhatAction.Instance.WHO].weapon].m_name.Contains(a))
        {
            check = true;
        }
        return check;
    }
    /// <summary>
    /// Lists the status keys with at least one stack for one side; kind "好" means good states and
    /// any other value means bad. The loop walks the goodstate or badstate array by the
    /// dictionary's count, so each dictionary must hold exactly the seven keys built in PREPARE. A
    /// who that matches neither label returns an empty list.
    /// </summary>
    List<string> StateCheck(string who, string kind)
    {
        List<string> c = new List<string>();
        if (who == "我")
        {
            if (kind == "好")
            {
                for (int i = 0; i < mpositive.Count; i++)
                {
                    if (mpositive[goodstate[i]] > 0)
                        c.Add(goodstate[i]);
                }
            }
            else
            {
                for (int i = 0; i < mnegative.Count; i++)
                {
                    if (mnegative[badstate[i]] > 0)
                        c.Add(badstate[i]);
                }
            }
        }
        else if (who == "你")
        {
            if (kind == "好")
            {
                for (int i = 0; i < ypositive.Count; i++)
                {
                    if (ypositive[goodstate[i]] > 0)
                        c.Add(goodstate[i]);
                }
            }
            else
            {
                for (int i = 0; i < ynegative.Count; i++)
                {
                    if (ynegative[badstate[i]] > 0)
                        c.Add(badstate[i]);
                }
            }
        }

        return c;
    }
    /// <summary>
    /// Applies one skill for either side. Cost and base multiplier come from the skill entry that
    /// WhatSkill finds by name. The switch applies side effects and may change the hit count,
    /// multiplier or cost. Afterwards, only skills whose type matches the label checked below deal
    /// damage, once per attacktime, and the cost is taken either way. a labels the caster and d the
    /// target for AddState.
    /// </summary>
    void Skill(string name,string who)
    {
        int attacktime = 1;
        string a = string.Empty;
        string d = string.Empty;

        float demageMulti = 1;
        // The cost is read before the switch so that weapon-specific cases can cut it.
        int need = Cards.Instance.m_skill[ShowUI.Instance.WhatSkill(name)].GetNeed;
        demageMulti = Cards.Instance.m_skill[ShowUI.Instance.WhatSkill(name)].m_multi;

        if (who == "我")
        {
            a = "我";
            d = "你";
            BMUpdate(cmname() + "使用了<color=" +
            Cards.Instance.m_skill[ShowUI.Instance.WhatSkill(name)].m_rarity + ">" + name + "</color>");
        }
        else if (who == "你")
        {
            a = "你";
            d = "我";
            BMUpdate(cyname() + "使用了<color=" +
            Cards.Instance.m_skill[ShowUI.Instance.WhatSkill(name)].m_rarity + ">" + name + "</color>");
        }
        switch (name)
        {
            case "下三滥招式":
                {
                    this.AddState(d, "中毒", 1f, 1);
                }
                break;
            case "太极拳":
                {
                    this.AddState(a, "运功", 0.5f, Random.Range(1, 3));
                }
                break;
            case "五岳剑法":
                {
                    
                }
                break;
            case "含沙射影":
                {
                    this.AddState(d, "中毒", 0.5f, 1);
                    this.AddState(d, "减速", 0.5f, 1);
                }
                break;
            case "西门剑法":
                {
                   
                }
                break;
            case "口吐芬芳":
                {
                    this.AddState(d, "脆弱", 1f, 2);
                }
                break;
            case "花拳绣腿":
                {
                    
                }
                break;
            case "泰拳警告":
                {
                    // Two full hits at the skill multiplier instead of one.
                    attacktime = 2;
                }
                break;
            case "弹指神通":
                {
                    this.AddState(a, "蓄力", 0.3f, 2);
                }
                break;
            case "拈花指":
                {
                    
                }
                break;
            case "八卦刀法":
                {
                    this.AddState(d, "流血", 1f, Random.Range(1, 3));
                }
                break;
            case "飞沙走石":
                {
                    this.AddState(d, "减速", 1f, Random.Range(1, Random.Range(2, 5)));
                }
                break;
            case "财大气粗":
                {
                    // The multiplier bonus grows in bands of the player's money, with larger bases
                    // from 10000, 100000, 5000000 and 50000000 upward. It reads the player's money
                    // even when the enemy casts the skill.
                    if (Cards.Instance.MyMoney < 10000)
                        demageMulti += Cards.Instance.MyMoney / 100000;
                    else if (Cards.Instance.MyMoney < 100000)
                        demageMulti += 0.1f + Cards.Instance.MyMoney / 500000;
                    else if (Cards.Instance.MyMoney < 5000000)
                        demageMulti += 0.31f + Cards.Instance.MyMoney / 5000000;
                    else if (Cards.Instance.MyMoney < 50000000)
                        demageMulti += 1.5f + Cards.Instance.MyMoney / 50000000;
                    else
                        demageMulti += 2.6f + Cards.Instance.MyMoney / 800000000;
                }
                break;
            case "惊雷拳":
                {
                    if (Random.Range(0.0f, 1.0f) < 0.4f)
                    {
                        attacktime = 2;
                    }
                }
                break;
            case "百变十三式":
                {
                    // Thirteen hits, but the caster also gains two dizzy stacks, which can cost
                    // its later turns.
                    attacktime = 13;
                    this.AddState(a, "晕眩", 1f, 2);
                }
                break;
            case "一阳指":
                {
                    this.AddState(a, "精准", 1f, Random.Range(1,3));
                }
                break;
            case "奇门三才刀":
                {
                    this.AddState(a, "运功", 0.3f, 2);
                    this.AddState(d, "流血", 0.3f, 2);
                }
                break;
            case "张牙舞爪":
                {
                    
                }
                break;
            case "庖丁解牛":
                {
                    // The nested ranges each use the inner result as an exclusive top: 6–7 leads
                    // to 5–6, then 4–5, so the stack count is 1–4, skewed low.
                    this.AddState(a, "精准", 1f, Random.Range(1,Random.Range(4,Random.Range(5,Random.Range(6,8)))));
                    if (WeaponCheck("菜刀"))
                    {
                        demageMulti += 0.5f;
                    }
                }
                break;
            case "燕子点水":
                {
                    attacktime = 2;
                    this.AddState(a, "神行", 1f, Random.Range(2, Random.Range(3, 6)));
                }
                break;
            case "E=mc^2":
                {
                    this.AddState(d, "无力", 1f, 2);
                }
                break;
            case "风云手":
                {
                    
                }
                break;
            case "霹雳弹":
                {
                    this.AddState(d, "迷惑", 1f, 3);
                    this.AddState(d, "晕眩", 1f, 3);
                }
                break;
            case "公孙剑法":
                {
                    this.AddState(d, "流血", 0.4f, 3);
                }
                break;
            case "独孤九剑":
                {
                    // Nine hits, in exchange for five fragile stacks on the caster.
                    attacktime = 9;
                    this.AddState(a, "脆弱", 1f, 5);
                }
                break;
            case "妙手空空":
                {
                    // The amount scales with enemy level. At level 30, ylevel/15 is 2,
                    // Random.Range(1, 2) is 1, and the steal is 30–149. When the enemy casts it,
                    // the player's money drops by that amount.
                    int moneyreward = Random.Range(ylevel * Mathf.Clamp(Random.Range(1, ylevel / 15), 1, 3), ylevel * 5);
                    BMUpdate("偷到了" + moneyreward + "金钱");
                    if (who == "我")
                        Cards.Instance.MyMoney += moneyreward;
                    else if (who == "你")
                        Cards.Instance.MyMoney -= moneyreward;
                }
                break;
            case "轩辕剑法":
                {
                    if (WeaponCheck("轩辕剑"))
                    {
                        // With the named weapon the cost drops to 70%, truncated, and the
                        // multiplier rises by 0.3.
                        need = (int)(need * 0.7f);
                        demageMulti += 0.3f;
                    }
                }
                break;
            case "打狗棍法":
                {
                    if (WeaponCheck("打狗棍"))
                    {
                        demageMulti += 0.5f;
                    }
                }
                break;
            case "漫天花雨":
                {
                    attacktime = 5;
                    this.AddState(d, "流血", 0.5f, Random.Range(2, 4));
                    if (WeaponCheck("暴雨梨花针"))
                    {
                        demageMulti += 0.1f;
                    }
                }
                break;
            case "九阴白骨爪":
                {
                    this.AddState(d, "中毒", 1f, Random.Range(2, 4));
                    // The good-value term is subtracted, so a negative value raises the multiplier
                    // and a positive one lowers it, with different divisors for each sign.
                    if (Cards.Instance.MyGood > 0)
                    {
                        demageMulti -= Cards.Instance.MyGood/500;
                    }
                    else if(Cards.Instance.MyGood<0)
                    {
                        demageMulti -= Cards.Instance.MyGood / 200;
                    }
                }
                break;
            case "六脉神剑":
                {
                    if (Cards.Instance.MyGood > 0)
                    {
                        demageMulti += Cards.Instance.MyGood / 180;
                    }
                    else if (Cards.Instance.MyGood < 0)
                    {
                        demageMulti += Cards.Instance.MyGood / 250;
                    }
                }
                break;
            case "弧光斩":
                {
                    // Bands on the player's current speed: 60 gives +0.15 + 0.2 = +0.35, 300 gives
                    // +1.1 + 0.3 = +1.4, and above 600 the extra part stops at 0.6, for a top of
                    // +1.7.
                    if(mspeed<20)
                    {
                        demageMulti += mspeed/150;
                    }
                    else if (mspeed < 100)
                        demageMulti += 0.15f + mspeed/300;
                    else if (mspeed < 250)
                        demageMulti += 0.5f + mspeed / 500;
                    else
                    {
                        demageMulti += 1.1f + Mathf.Clamp(mspeed/1000,0,0.6f);
                    }
                }
                break;
            case "醉里看花":
                {
                    // Bands on the character's debuff3: 0.1 gives +0.25, 0.3 gives +0.5 + 0.9 =
                    // +1.4, values from 0.5 up to 250 add 2.05 plus the value, and 250 or more add
                    // nothing.
                    if (Cards.Instance.m_character[WhatAction.Instance.WHO].debuff3 < 0.2f)
                    {
                        demageMulti +=  Cards.Instance.m_character[WhatAction.Instance.WHO].debuff3 * 2.5f;
                    }
                    else if (Cards.Instance.m_character[WhatAction.Instance.WHO].debuff3 < 0.5f)
                        demageMulti += 0.5f + Cards.Instance.m_character[WhatAction.Instance.WHO].debuff3 * 3;
                    else if (Cards.Instance.m_character[WhatAction.Instance.WHO].debuff3 < 250)
                        demageMulti += 2.05f +Cards.Instance.m_character[WhatAction.Instance.WHO].debuff3;
                }
                break;
            case "降龙十八掌":
                {
                    // The same banded pattern on the player's fame, with bases of 0, 0.15 and 0.7
                    // split at 100 and 1000.
                    if (Cards.Instance.MyFame < 100)
                    {
                        demageMulti += Cards.Instance.MyFame / 1000;
                    }
                    else if (Cards.Instance.MyFame < 1000)
                    {
                        demageMulti += 0.15f + Cards.Instance.MyFame / 2000;
                    }
                    else
                    {
                        demageMulti += 0.7f + Cards.Instance.MyFame/3000;
                    }
                }
                break;
            case "辟邪剑法":
                {
                    if (Cards.Instance.MyGood > 0)
                    {
                        demageMulti -= Cards.Instance.MyGood / 200;
                    }
                    else if (Cards.Instance.MyGood < 0)
                    {
                        demageMulti -= Cards.Instance.MyGood / 250;
                    }
                    // The caster takes two bleed stacks as the price of this skill.
                    this.AddState(a, "流血", 1f, 2);
                }
                break;
            case "高压电气":
                {
                    this.AddState(d, "无力", 0.8f, Random.Range(2, Random.Range(4, 6)));
                }
                break;
            case "斩星碎月":
                {
                    if (WeaponCheck("斩星剑"))
                    {
                        demageMulti += 3f;
                    }
                    if (WeaponCheck("碎月弓"))
                    {
                        // The cost is cut to a tenth, truncated. The two weapon checks are
                        // independent, so either or both can apply.
                        need = (int)(need*0.1f);
                    }
                }
                break;
            case "一剑西来":
                {
                    this.AddState(d, "流血", 1f, Random.Range(3, 5));
                }
                break;
            case "下毒":
                {
                    this.AddState(d, "中毒", 1f, Random.Range(1, 4));
                }
                break;
            // Flat heals. Any amount above the maximum is trimmed in BattleCommon on the next
            // frame.
            case "休息一会":
                {
                    if(who == "我")
                    {
                        mhealth += 100;
					}
                    else if(who=="你")
                    {
                        yhealth += 100;
                    }
                }
                break;
            case "晕头转向（初级）":
                {
                    this.AddState(d, "晕眩", 1f, Random.Range(2, 4));
                }
                break;
            case "整装待发（初级）":
                {
                    if (who == "我")
                    {
                        // Picks one active bad state at random and removes five stacks; any count
                        // below zero is reset to 0 by ShowState. StateCheck is recomputed for the
                        // test, for the index range and for the pick.
                        if (StateCheck("我", "坏").Count > 0)
                        {
                            string temp = StateCheck("我","坏")[Random.Range(0, StateCheck("我", "坏").Count)];
                            mnegative[temp] -= 5;
                        }
                    }
                    else if (who == "你")
                    {
                        if (StateCheck("你", "坏").Count > 0)
                        {
                            string temp = StateCheck("你", "坏")[Random.Range(0, StateCheck("你", "坏").Count)];
                            ynegative[temp] -= 5;
                        }
                    }
                }
                break;
            case "遁影":
                {
                    this.AddState(a, "隐身", 1f, 3);
                }
                break;
            case "坚如磐石":
                {
                    this.AddState(a, "坚固", 1f, Random.Range(2,5));
                }
                break;
            case "养精蓄锐":
                {
                    this.AddState(a, "蓄力", 1f, Random.Range(2,4));
                    if(who=="我")
                    {
                        if(Random.Range(0.0f,1.0f)<0.5f)
                        {
                            mscore += 300;
                        }
                    }
                    else if(who=="你")
                    {
                        if (Random.Range(0.0f, 1.0f) < 0.5f)
                        {
                            yscore += 300;
                        }
                    }
                }
                break;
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
                }
                break;
            case "整装待发（中级）":
                {
                    if (who == "我")
                    {
                        // Two independent picks, so the same state may be reduced twice.
                        for(int i = 0; i < 2; i++)
                        {
                            if (StateCheck("我", "坏").Count > 0)
                            {
                                string temp = StateCheck("我", "坏")[Random.Range(0, StateCheck("我", "坏").Count)];
                                mnegative[temp] -= 4;
                            }
                        }
                    }
                    else if (who == "你")
                    {
                        for (int i = 0; i < 2; i++)
                        {
                            if (StateCheck("你", "坏").Count > 0)
                            {
                                string temp = StateCheck("你", "坏")[Random.Range(0, StateCheck("你", "坏").Count)];
                                ynegative[temp] -= 4;
                            }
                        }
                    }
                }
                break;
            case "玉树临风":
                {
                    // The chance is 40% plus attraction/500 for the player and a flat 40% for the
                    // enemy. Each of two picks adds 2–4 stacks straight to a random good state,
                    // bypassing AddState's roll, and the same state can be picked twice.
                    if(Random.Range(0.0f,1.0f)<0.4f+(who == "我" ? Cards.Instance.m_character[WhatAction.Instance.WHO].GetAttraction/500 : 0))
                    {
                        for(int i=0;i<2;i++)
                        {
							string temp = goodstate[Random.Range(0,goodstate.Length)];
                            if (who == "我")
                                mpositive[temp] += Random.Range(2, 5);
                            else
                                ypositive[temp] += Random.Range(2, 5);
                        }
                    }
                }
                break;
            case "动若脱兔":
                {
                    // The chance uses the player character's base speed field even when the enemy
                    // casts the skill.
                    if(Random.Range(0.0f,1.0f)<0.5f+Cards.Instance.m_character[WhatAction.Instance.WHO].m_speed/500)
                    {
                        this.AddState(a, "神行", 1f, Random.Range(3, 6));
                    }
                }
                break;
            case "停滞不前":
                {
                    this.AddState(d, "减速", 1f, 3);
                }
                break;
            case "晕头转向（中级）":
                {
                    this.AddState(d, "晕眩", 1f, Random.Range(3, 5));
                }
                break;
            case "整装待发（高级）":
                {
                    if (who == "我")
                    {
                        for (int i = 0; i < 3; i++)
                        {
                            if (StateCheck("我", "坏").Count > 0)
                            {
                                string temp = StateCheck("我", "坏")[Random.Range(0, StateCheck("我", "坏").Count)];
                                mnegative[temp] -= 4;
                            }
                        }
                    }
                    else if (who == "你")
                    {
                        for (int i = 0; i < 3; i++)
                        {
                            if (StateCheck("你", "坏").Count > 0)
                            {
                                string temp = StateCheck("你", "坏")[Random.Range(0, StateCheck("你", "坏").Count)];
                                ynegative[temp] -= 4;
                            }
                        }
                    }
                }
                break;
            case "鬼迷心窍":
                {
                    this.AddState(d, "迷惑", 1f, Random.Range(3, 5));
                }
                break;
            case "烟雾弹":
                {
                    this.AddState(a, "隐身", 1f, 5);
                }
                break;
            case "定影":
                {
                    this.AddState(a, "精准", 1f, 3);
                    this.AddState(d, "脆弱", 1f, 3);
                }
                break;
            case "三月春风":
                {
                    if(who=="我")
                    mhealth += 500;
                    else if(who == "你")
                    {
                        yhealth += 500;
                    }
                    this.AddState(a, "治愈", 1f, 3);
                }
                break;
            case "传火":
                {
                    // Costs the caster 500 health; if that drops it to 0 or below, BattleCommon
                    // ends the fight on this frame.
                    if (who == "我")
                        mhealth -= 500;
                    else if (who == "你")
                        yhealth -= 500;
                    this.AddState(a, "蓄力", 1f, 3);
                    this.AddState(a, "精准", 1f, 3);
                }
                break;
            case "狮子吼":
                {
                    this.AddState(d, "流血", 1f, 3);
                    this.AddState(d, "晕眩", 1f, 3);
                }
                break;
            case "勾魂夺魄":
                {
                    this.AddState(d, "迷惑", 1f, 6);
                }
                break;
            case "晕头转向（高级）":
                {
                    this.AddState(d, "晕眩", 1f, 6);
                }
                break;
            case "充电":
                {
                    if(who=="我")
                    {
                        mhealth += 1000;
                    }
                    else if(who=="你")
                    {
                        yhealth += 1000;
                    }
                    this.AddState(a, "神行", 1f, 3);
                }
                break;
            case "碧海潮生曲":
                {
                    if(who=="我")
                    {
                        mhealth += 3000;
                    }
                    else if(who=="你")
                    {
                        yhealth += 3000;
                    }
                }
                break;
            case "昆仑决":
                {
                    this.AddState(a, "治愈", 1f, 5);
                    this.AddState(a, "运功", 1f, 5);
                    this.AddState(a, "神行", 1f, 5);
                }
                break;
            case "斗转星移":
                {
                    // Reflects twice the last damage the opponent dealt, passed in as an attack
                    // value so it still goes through crit, defense and dodge. A last enemy hit of
                    // 73 becomes an attack of 146.
                    if (who == "我")
                        CalculateMDemage(ylastdemage*2);
                    else if (who == "你")
                        CalculateYDemage(mlastdemage*2);
                }
                break;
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
                }
                break;
            case "紧箍咒":
                {
                    this.AddState(d, "晕眩", 1f, 10);
                    this.AddState(d, "减速", 1f, 5);
                }
                break;
            case "枯木逢春":
                {
                    if(who=="我")
                    {
						// Heals half of maximum health; the excess is trimmed later in
						// BattleCommon.
						mhealth+= m_health*0.5f;
                    }
                    else if(who=="你")
                    {
                        yhealth += y_health * 0.5f;
                    }
                }
                break;
        }

        // Damage loop: only skills of the damaging type deal damage. Each of the attacktime hits
        // rolls its own attack, crit and dodge and adds its own popup and record entry.
        if (who == "我")
        {
            for(int i=0;i<attacktime;i++)
            {
                if (Cards.Instance.m_skill[ShowUI.Instance.WhatSkill(name)].m_type == "强攻系")
                {
                    CalculateMDemage(mnattack()* demageMulti);
                }
            }
            // The cost is paid after the effects, using the need value after any weapon reductions
            // in the switch.
            mscore -= need;
        }
        else if (who == "你")
        {
            for (int i = 0; i < attacktime; i++)
            {
                if (Cards.Instance.m_skill[ShowUI.Instance.WhatSkill(name)].m_type == "强攻系")
                {
                    CalculateYDemage(ynattack() * demageMulti);
                }
            }
            yscore -= need;
        }
    }
    /// <summary>
    /// Applies an item for the player: flat or percent-of-maximum restores to health and score, or
    /// clearing poison. One unit is then taken from the item at itemnum, while the log line's
    /// rarity is looked up by name. For the enemy side only the log line is written.
    /// </summary>
    void Medicine(string name, string who)
    {
        if (who == "我")
        {
            switch (name)
            {
                case "钙片":
                    {
                        mhealth += 100;
                        mscore += 100;
                    }
                    break;
                case "莲花清瘟胶囊":
                    {
                        // Clears every poison stack at once instead of letting MyS tick them down.
                        mnegative["poison"] = 0;
                    }
                    break;
                case "小还丹":
                    {
                        mhealth += 200;
                        if (Random.Range(0.0f, 1.0f) < 0.5f)
                        {
                            // Half the time this adds 0.01–0.031 to the character's second debuff.
                            // PREPARE subtracts defense × that value, so 0.02 costs 2% defense
                            // until ReduceBuff removes it at 0.005 per battle, which takes four
                            // battles.
                            Cards.Instance.m_character[WhatAction.Instance.WHO].GetDeBuff2 += Random.Range(0.01f, 0.031f);
                        }
                    }
                    break;
                case "玉灵散":
                    {
                        mscore += 200;
                        if (Random.Range(0.0f, 1.0f) < 0.5f)
                        {
                            Cards.Instance.m_character[WhatAction.Instance.WHO].GetDeBuff2 += Random.Range(0.01f, 0.031f);
                        }
                    }
                    break;
                case "健胃消食片":
                    {
                        mhealth += 300;
                        mscore += 300;
                    }
                    break;
                case "双黄连口服液":
                    {
                        mscore += 450;
                    }
                    break;
                case "头孢":
                    {
                        mhealth += 750;
                        mscore += 750;
                    }
                    break;
                case "白云熊胆丸":
                    {
                        mhealth += 500;
                        if (Random.Range(0.0f, 1.0f) < 0.3f)
                        {
                            Cards.Instance.m_character[WhatAction.Instance.WHO].GetDeBuff2 += Random.Range(0.02f, 0.041f);
                        }
                    }
                    break;
                case "天香断续胶":
                    {
                        mscore += 500;
                        if (Random.Range(0.0f, 1.0f) < 0.3f)
                        {
                            Cards.Instance.m_character[WhatAction.Instance.WHO].GetDeBuff2 += Random.Range(0.02f, 0.041f);
                        }
                    }
                    break;
                case "六味帝皇丸":
                    {
                        mscore += 1200;
                    }
                    break;
                case "九转彤云丹":
                    {
                        mhealth += 1200;
                        if (Random.Range(0.0f, 1.0f) < 0.3f)
                        {
                            Cards.Instance.m_character[WhatAction.Instance.WHO].GetDeBuff2 += Random.Range(0.03f, 0.041f);
                        }
                    }
                    break;
                case "六阳正气丹":
                    {
                        mscore += 1200;
                        if (Random.Range(0.0f, 1.0f) < 0.3f)
                        {
                            Cards.Instance.m_character[WhatAction.Instance.WHO].GetDeBuff2 += Random.Range(0.03f, 0.041f);
                        }
                    }
                    break;
                case "九花玉露丸":
                    {
                        mhealth += 2500;
                    }
                    break;
                case "冰心玉魄散":
                    {
                        mscore += 2500;
                    }
                    break;
                case "十全大补丸":
                    {
                        // Percent items scale with the computed maximum: max health 2000 restores
                        // 500.
                        mhealth += m_health * 0.25f;
                        mscore += m_score * 0.25f;
                    }
                    break;
                case "黑玉断续膏":
                    {
                        mhealth += 6000;
                    }
                    break;
                case "镇魂锁魄丹":
                    {
                        mscore += 6000;
                    }
                    break;
                case "菩提造化丹":
                    {
                        mhealth += m_health * 0.4f;
                        mscore += m_score * 0.4f;
                    }
                    break;
                case "生生造化丹":
                    {

                        mhealth += 10000;
                        mscore += 10000;
                    }
                    break;
                case "再世华佗散":
                    {
                        mhealth += m_health;
                        mscore += m_score;
                    }
                    break;
            }
            // The count is taken from the entry at itemnum, so itemnum must point at the same item
            // whose name was passed in.
            Cards.Instance.m_item[itemnum].GetNum -= 1;
            BMUpdate(cmname() + "使用了<color=" +
            Cards.Instance.m_item[ShowUI.Instance.WhatItem(name)].m_rarity + ">" + name + "</color>");
        }
        else
        {

            BMUpdate(cyname() + "使用了<color=" +
            Cards.Instance.m_item[ShowUI.Instance.WhatItem(name)].m_rarity + ">" + name + "</color>");
        }


    }
    /// <summary>
    /// End-of-turn tick after an enemy action, mirroring MyS: it applies the enemy's
    /// damage-over-time and regeneration as a percent of its maximum per stack, and ticks down the
    /// player's weak, fragile, slow and invisible plus the enemy's own remaining counters.
    /// </summary>
    void EnemyS()
    {
        if (ynegative["bleed"] > 0)
        {
            yhealth -= (int)(y_health * 0.01f * ynegative["bleed"]);
            ynegative["bleed"] -= 1;
        }
        if (ynegative["poison"] > 0)
        {
            yscore -= (int)(y_score * 0.01f * ynegative["poison"]);
            ynegative["poison"] -= 1;
        }
        if (ypositive["cure"] > 0)
        {
            yhealth += (int)(y_health* 0.01f * ypositive["cure"]);
            ypositive["cure"] -= 1;
        }
        if (ypositive["work"] > 0)
        {
            yscore += (int)(y_score * 0.01f * ypositive["work"]);
            ypositive["work"] -= 1;
        }
        if (mnegative["weak"] > 0)
        {
            mnegative["weak"] -= 1;
        }
        if (mnegative["fragile"] > 0)
        {
            mnegative["fragile"] -= 1;
        }
        if (mnegative["slow"] > 0)
        {
            mnegative["slow"] -= 1;
        }
        if (mpositive["invisible"] > 0)
        {
            mpositive["invisible"] -= 1;
        }
        if (ynegative["dizzy"] > 0)
        {
            ynegative["dizzy"] -= 1;
        }
        if (ynegative["confuse"] > 0)
        {
            ynegative["confuse"] -= 1;
        }
        if (ypositive["store"] > 0)
        {
            ypositive["store"] -= 1;
        }
        if (ypositive["hard"] > 0)
        {
            ypositive["hard"] -= 1;
        }
        if (ypositive["accurate"] > 0)
        {
            ypositive["accurate"] -= 1;
        }
        if (ypositive["speedy"] > 0)
        {
            ypositive["speedy"] -= 1;
        }
    }
    /// <summary>
    /// Runs when the enemy's bar fills. Dizzy stacks give a 1% per stack chance to lose the turn,
    /// and only when the enemy is not dizzy do confuse stacks give the same chance to hit itself.
    /// Otherwise it picks a random affordable skill from its list or falls back to a plain attack.
    /// Statuses then tick and the bar empties whatever happened.
    /// </summary>
    void EnemyAction()
    {
        bool normalattack = true;
        if (ynegative["dizzy"] > 0)
        {
            // For example, 5 dizzy stacks give a 5% chance each turn.
            if(Random.Range(0.0f,1.0f)<0.01f*ynegative["dizzy"])
            {
                BMUpdate(cyname()+"触发晕眩！");
                normalattack = false;
            }

        }
        else if (ynegative["confuse"] > 0)
        {
            if(Random.Range(0.0f,1.0f)<0.01f*ynegative["confuse"])
            {
                BMUpdate(cyname() + "触发迷惑！");
                // Self-hit: the enemy's own attack roll goes through CalculateMDemage, so it
                // lowers yhealth and counts in the player's damage record.
                CalculateMDemage(ynattack());
                normalattack = false;
            }
        
        }
        if (normalattack)
        {
               
            List<string> medicine = new List<string>();
            List<int> skills = new List<int>();
            for (int i = 0; i < yskill.Count; i++)
            {
                for (int j = 0; j < Cards.Instance.m_skill.Count; j++)
                {
                    // Matching is by name across all of m_skill, so a name listed twice in either
                    // list adds extra entries and raises that skill's pick chance.
                    if (yskill[i] == Cards.Instance.m_skill[j].m_name && Cards.Instance.m_skill[j].m_need <= yscore)
                    {
                        skills.Add(j);
                    }
                }
            }
            switch (YName)
            {
                case "火车小混混":
                    {

                    }
                    break;
            }
            // y_health is an int, so the third truncates: 1000 gives 333. Below that threshold the
            // medicine list is consulted before skills.
            if (yhealth > y_health / 3)
            {
                if (skills.Count > 0)
                {
                    Skill(Cards.Instance.m_skill[skills[Random.Range(0, skills.Count)]].m_name, "你");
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
                        Skill(Cards.Instance.m_skill[skills[Random.Range(0, skills.Count)]].m_name, "你");
                    }
                    else
                    {
                        BMUpdate(cyname() + "使用了<color=white>普通攻击</color>");
                        CalculateYDemage(ynattack());
                    }
                }
            }
        }
        EnemyS();
        // The bar is reset after acting, so any overflow past maxValue is not carried over.
        ySlider.value = 0;


    }
    /// <summary>
    /// Scans the character's skill names for passives that change battle values; the one recognized
    /// here adds 0.2 to the regeneration multiplier. PREPARE resets mpspeed to 1 just before
    /// calling this, so the bonus does not stack across battles.
    /// </summary>
    void PassiveSkill()
    {
        for (int i=0;i< Cards.Instance.m_character[WhatAction.Instance.WHO].skills.Count;i++)
        {
            switch(Cards.Instance.m_character[WhatAction.Instance.WHO].skills[i])
            {
                case "聚精会神（初级）":
                    {
                        mpspeed += 0.2f;
                    }
                    break;
            }
        }
    }
    /// <summary>
    /// Restores one score point per 1.5 seconds of accumulated time for each side below its
    /// maximum. The player's timer runs at mpspeed, so 1.2 shortens the interval to 1.25 seconds,
    /// while the enemy's runs at 1. It is called only on unpaused START frames.
    /// </summary>
    void AutoRestoreScore()
    {
        if(mscore<m_score)
        {
            time1 += Time.deltaTime*mpspeed;
            if (time1 > 1.5f)
            {
                this.mscore += 1;
                // The timer resets to 0 rather than subtracting 1.5, so leftover time from that
                // frame is dropped.
                time1 = 0;
            }
        }
        if(yscore<y_score)
        {
            time2 += Time.deltaTime;
            if (time2 > 1.5f)
            {
                this.yscore += 1;
                time2 = 0;
            }
        }
    }
    /// <summary>
    /// Rebuilds both sides' current attack, defense and speed from base values and status stacks at
    /// 1% of base per stack, on every unpaused frame. Opposing statuses cancel, so store 10 with
    /// weak 4 gives attack × 1.06. Accurate stacks become crit bonus at 0.01 each. Because each
    /// value is recomputed from base, effects do not compound.
    /// </summary>
    void PassiveState()
    {

        if (mnegative["weak"] > 0 && mpositive["store"] > 0)
        {
            mattack = m_attack+ m_attack *0.01f * (mpositive["store"] - mnegative["weak"]);
        }
        else if (mnegative["weak"] > 0)
        {
            mattack =m_attack - m_attack *0.01f * mnegative["weak"];
        }

        else if (mpositive["store"] > 0)
        {
            mattack =m_attack + m_attack*0.01f * mpositive["store"];
        }
        else
        {
            mattack = m_attack;
        }
        if (mnegative["fragile"] > 0 && mpositive["hard"] > 0)
        {
            mdefense = m_defense + m_defense*0.01f * (mpositive["hard"] - mnegative["fragile"]);
        }
        else if (mnegative["fragile"] > 0)
        {
            mdefense = m_defense - m_defense*0.01f * mnegative["fragile"];
        }
        else if (mpositive["hard"] > 0)
        {
            mdefense = m_defense + m_defense*0.01f * mpositive["hard"];
        }
        else
        {
            mdefense = m_defense;
        }
        if (mnegative["slow"] > 0 && mpositive["speedy"] > 0)
        {
            mspeed = m_speed + m_speed*0.01f * (mpositive["speedy"] - mnegative["slow"]);
        }
        else if (mnegative["slow"] > 0)
        {
            mspeed = m_speed - m_speed*0.01f * mnegative["slow"];
        }
        else if (mpositive["speedy"] > 0)
        {
            mspeed = m_speed + m_speed*0.01f * mpositive["speedy"];
        }
        else
        {
            mspeed = m_speed;
        }
        if(mpositive["accurate"]>0)
        {
            mcritmulti = 0.01f*mpositive["accurate"];
        }
        else
        {
            mcritmulti = 0.0f;
        }
        if (ynegative["weak"] > 0 && ypositive["store"] > 0)
        {
            yattack = y_attack + y_attack*0.01f * (ypositive["store"] - ynegative["weak"]);
        }
        else if (ynegative["weak"] > 0)
        {
            yattack = y_attack - y_attack*0.01f * ynegative["weak"];
        }

        else if (ypositive["store"] > 0)
        {
            yattack = y_attack + y_attack*0.01f * ypositive["store"];
        }
        else
        {
            yattack = y_attack;
        }
        if (ynegative["fragile"] > 0 && ypositive["hard"] > 0)
        {
            ydefense = y_defense + y_defense*0.01f * (ypositive["hard"] - ynegative["fragile"]);
        }
        else if (ynegative["fragile"] > 0)
        {
            ydefense = y_defense - y_defense*0.01f * ynegative["fragile"];
        }
        else if (ypositive["hard"] > 0)
        {
            ydefense = y_defense + y_defense*0.01f * ypositive["hard"];
        }
        else
        {
            ydefense = y_defense;
        }
        if (ynegative["slow"] > 0 && ypositive["speedy"] > 0)
        {
            yspeed = y_speed + y_speed*0.01f * (ypositive["speedy"] - ynegative["slow"]);
        }
        else if (ynegative["slow"] > 0)
        {
            yspeed = y_speed - y_speed*0.01f * ynegative["slow"];
        }
        else if (ypositive["speedy"] > 0)
        {
            yspeed = y_speed + y_speed*0.01f * ypositive["speedy"];
        }
        else
        {
            yspeed = y_speed;
        }
        if (ypositive["accurate"] > 0)
        {
            ycritmulti = 0.01f * ypositive["accurate"];
        }
        else
        {
            ycritmulti = 0.0f;
        }
    }
	/// <summary>
	/// Per-frame driver. PREPARE runs once per fight and ends by switching to START. START advances
	/// the bars when not paused, resolves lost turns, lets the enemy act and refreshes stats and
	/// regeneration. Then, paused or not, it updates texts and sliders, applies caps and checks for
	/// the end of the fight.
	/// </summary>
	void BattleCommon()
	{
        if (battlestate == BattleState.PREPARE)
        {
            isPause = false;
            // Record counters reset here; the last-damage values carry over from earlier fights.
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
                string s = string.Empty;
                // The pet portrait sprite depends on the pet's kind: two known kinds have their
                // own sprite, every other kind shares one, and each is loaded from Resources by
                // name.
                if (Cards.Instance.mypet[whichpet()].m_kind == "电系")
                {
                    s = "Electric";
                }
                else if (Cards.Instance.mypet[whichpet()].m_kind == "土系")
                {
                    s = "Soil";
                }
                else
                    s = "Mystery";
                pFace.gameObject.SetActive(true);
                pFace.sprite = (Sprite)Resources.Load("Pet"+s, typeof(Sprite));
                petname.text = "出战宠物：" + cpname();
            }
            mSlider.value = 0;
            ySlider.value = 0;
            // Maximum health is base life plus life × buff1, truncated, so life 1000 with buff1
            // 0.1 gives 1100. Score works the same way with buff2.
            m_health = Cards.Instance.m_character[WhatAction.Instance.WHO].GetLife;
            this.m_health += (int)(Cards.Instance.m_character[WhatAction.Instance.WHO].GetLife * Cards.Instance.m_character[WhatAction.Instance.WHO].GetBuff1);
            m_score =Cards.Instance.m_character[WhatAction.Instance.WHO].GetInternal;
            m_score +=(int)(Cards.Instance.m_character[WhatAction.Instance.WHO].GetInternal * Cards.Instance.m_character[WhatAction.Instance.WHO].GetBuff2);
            mhealth = m_health;
            mscore = m_score;
            yscore = y_score;
            yhealth = y_health;
            // Attack, defense and speed add base × their buff and subtract base × their debuff:
            // attack 200 with buff3 0.05 and debuff1 0.02 gives 206.
            m_attack = Cards.Instance.m_character[WhatAction.Instance.WHO].GetAttack;
            m_attack +=Cards.Instance.m_character[WhatAction.Instance.WHO].GetAttack * Cards.Instance.m_character[WhatAction.Instance.WHO].GetBuff3;
            m_attack -= Cards.Instance.m_character[WhatAction.Instance.WHO].GetAttack * Cards.Instance.m_character[WhatAction.Instance.WHO].GetDeBuff1;
            m_defense = Cards.Instance.m_character[WhatAction.Instance.WHO].GetDefense;
            m_defense +=Cards.Instance.m_character[WhatAction.Instance.WHO].GetDefense * Cards.Instance.m_character[WhatAction.Instance.WHO].GetBuff4;
            m_defense -=  Cards.Instance.m_character[WhatAction.Instance.WHO].GetDefense * Cards.Instance.m_character[WhatAction.Instance.WHO].GetDeBuff2;
            m_speed = Cards.Instance.m_character[WhatAction.Instance.WHO].GetSpeed;
            m_speed += Cards.Instance.m_character[WhatAction.Instance.WHO].GetSpeed * Cards.Instance.m_character[WhatAction.Instance.WHO].GetBuff5;
            m_speed -= Cards.Instance.m_character[WhatAction.Instance.WHO].GetSpeed * Cards.Instance.m_character[WhatAction.Instance.WHO].GetDeBuff3;
            mattack = m_attack;
            mdefense = m_defense;
            mspeed = m_speed;
            // These start at 1, but PassiveState overwrites both crit bonuses from accurate stacks
            // on every unpaused START frame.
            mcritmulti = 1;
            ycritmulti = 1;
            mpspeed = 1;
            PassiveSkill();
            yattack = y_attack;
            ydefense = y_defense;
            yspeed = y_speed;
			// All four counter dictionaries are rebuilt with the seven names of goodstate or
			// badstate set to 0. Later code indexes them by those names without checks, and
			// StateCheck and ShowState rely on exactly seven keys each.
			mpositive = new Dictionary<string ,int>();
			ypositive = new Dictionary<string ,int>();
			mnegative = new Dictionary<string ,int>();
			ynegative = new Dictionary<string ,int>();
			mnegative.Add("bleed",0);
			mnegative.Add("poison",0);
			mnegative.Add("dizzy",0);
			mnegative.Add("weak",0);
			mnegative.Add("fragile",0);
			mnegative.Add("confuse",0);
			mnegative.Add("slow",0);
			mpositive.Add("cure",0);
			mpositive.Add("work",0);
			mpositive.Add("store",0);
			mpositive.Add("hard",0);
			mpositive.Add("accurate",0);
			mpositive.Add("invisible",0);
			mpositive.Add("speedy",0);
			ynegative.Add("bleed",0);
			ynegative.Add("poison",0);
			ynegative.Add("dizzy",0);
			ynegative.Add("weak",0);
			ynegative.Add("fragile",0);
			ynegative.Add("confuse",0);
			ynegative.Add("slow",0);
			ypositive.Add("cure",0);
			ypositive.Add("work",0);
			ypositive.Add("store",0);
			ypositive.Add("hard",0);
			ypositive.Add("accurate",0);
			ypositive.Add("invisible",0);
			ypositive.Add("speedy",0);

            // Slider maxima are set to the computed maxima so each bar shows current value against
            // maximum.
            mHealth.maxValue = m_health;
            mScore.maxValue = m_score;
            yScore.maxValue = y_score;
            yHealth.maxValue = y_health;
            mHealth.value = mhealth;
            mScore.value = mscore;
            yScore.value = yscore;
            yHealth.value = yhealth;
            // The player portrait is chosen through WhatSex for the character; the enemy always
            // uses the male portrait.
            mFace.sprite= (Sprite)Resources.Load("Character"+ShowUI.Instance.WhatSex(WhatAction.Instance.WHO), typeof(Sprite));
            yFace.sprite= (Sprite)Resources.Load("CharacterMale", typeof(Sprite));
            battlestate = BattleState.START;
        }
        else if (battlestate == BattleState.START)
        {
            if (!isPause)
            {
                // Fill rate per second is Clamp(speed·0.001 + Clamp(speed/200, 0.05, 1) + 0.29,
                // 0.29, 1.5). Speed 100 gives 0.1 + 0.5 + 0.29 = 0.89 and speed 20 gives 0.41,
                // while 400 would give 1.69 and is capped at 1.5.
                if (mSlider.value < mSlider.maxValue)
                {
                    mSlider.value += Time.deltaTime * Mathf.Clamp(mspeed * 0.001f + Mathf.Clamp(mspeed / 200f,0.05f,1f) + 0.29f, 0.29f, 1.5f);
                }

                else
                {
                    // A full bar first rolls dizzy at 1% per stack to lose the turn, then confuse
                    // to hit oneself. Either case ticks statuses, lets the pet act and empties the
                    // bar, and the return skips the rest of this frame, including the enemy bar
                    // and the UI refresh.
                    if (mnegative["dizzy"] > 0 && Random.Range(0.0f,1.0f)<0.01f*mnegative["dizzy"])
					{
						BMUpdate(cmname() + "触发晕眩！");
						MyS();
						PetAction();
						mSlider.value = 0;
						return;
					}
					else if (mnegative["confuse"] > 0 && Random.Range(0.0f, 1.0f) < 0.01f * mnegative["confuse"])
					{
                        // Confused self-hit: the player's own attack roll goes through the enemy's
                        // damage formula against the player.
                        CalculateYDemage(mnattack());
						BMUpdate(cmname() + "触发迷惑！");
						MyS();
						PetAction();
						mSlider.value = 0;
						return;
					}
                    else
                    {
                        // Snap to the maximum and pause; both bars now stop until MyAction clears
                        // isPause.
                        this.mSlider.value = this.mSlider.maxValue;
                        isPause = true;
                    }
                    
                }
                // The enemy bar uses the same fill formula with yspeed and also fills only while
                // not paused.
                ySlider.value += Time.deltaTime * Mathf.Clamp(yspeed * 0.001f + Mathf.Clamp(yspeed / 200f, 0.05f, 1f) + 0.29f, 0.29f, 1.5f);
                if (ySlider.value >= ySlider.maxValue)
                {
                    EnemyAction();
                }
                PassiveState();
                AutoRestoreScore();
            }
            // The UI refresh runs on every START frame, paused or not, so item and skill effects
            // show while the game waits for a command.
            myhealth.text = "生命：" + mhealth + "/" + m_health;
            myscore.text = "内力：" + mscore + "/" + m_score;
            youhealth.text = "生命：" + yhealth + "/" + y_health;
            youscore.text = "内力：" + yscore + "/" + y_score;
            mHealth.value = mhealth;
            mScore.value = mscore;
            yHealth.value = yhealth;
            yScore.value = yscore;
            ShowState();
            // Caps and floors are applied here each frame, after display, trimming heals above
            // maximum and negative score.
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
            // Player defeat is checked first, so if both sides reach 0 on the same frame the fight
            // is lost.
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
            if (mscore < 0)
                mscore = 0;
            if (yscore < 0)
                yscore = 0;
        }

    }
    /// <summary>
    /// Clamps every counter on both sides to 0 through statelimit, which trims both excess stacks
    /// and the negative counts left by cleansing skills. Then it shows or hides each counter's
    /// label. Child i of each state panel matches position i of goodstate or badstate, so each
    /// panel needs seven children in that order.
    /// </summary>
    void ShowState()
{
		// These loops index the name arrays by dictionary count and rely on the seven-key layout
		// built in PREPARE.
		for(int i=0;i<mpositive.Count;i++)
		{
			if(mpositive[goodstate[i]]>statelimit)
			{
				mpositive[goodstate[i]]=statelimit;
			}
            if (mpositive[goodstate[i]] < 0)
            {
                mpositive[goodstate[i]] = 0;
            }
        }
		for(int i=0;i<ypositive.Count;i++)
		{
			if(ypositive[goodstate[i]]>statelimit)
			{
				ypositive[goodstate[i]]=statelimit;
			}
            if (ypositive[goodstate[i]] < 0)
            {
                ypositive[goodstate[i]] = 0;
            }
        }
		for(int i=0;i<mnegative.Count;i++)
		{
			if(mnegative[badstate[i]]>statelimit)
			{
				mnegative[badstate[i]]=statelimit;
			}
            if (mnegative[badstate[i]] < 0)
            {
                mnegative[badstate[i]] = 0;
            }
        }
		for(int i=0;i<ynegative.Count;i++)
		{
			if(ynegative[badstate[i]]>statelimit)
			{
				ynegative[badstate[i]]=statelimit;
			}
            if (ynegative[badstate[i]] < 0)
            {
                ynegative[badstate[i]] = 0;
            }
        }
		// Each label is hidden at zero and shown with its count otherwise; the same pattern
		// repeats for all 28 labels.
		if(ynegative["bleed"]>0)
        {
            yBadState.transform.GetChild(0).gameObject.SetActive(true);
            yBadState.transform.GetChild(0).GetComponent<Text>().text = "流血：" + ynegative["bleed"];
        }
        else 
        {
            yBadState.transform.GetChild(0).gameObject.SetActive(false);
        }
		if(ynegative["poison"]>0)
        {
            yBadState.transform.GetChild(1).gameObject.SetActive(true);
            yBadState.transform.GetChild(1).GetComponent<Text>().text = "中毒：" + ynegative["poison"];
        }
        else
        {
            yBadState.transform.GetChild(1).gameObject.SetActive(false);
        }
		if(ynegative["dizzy"]>0)
        {
            yBadState.transform.GetChild(2).gameObject.SetActive(true);
            yBadState.transform.GetChild(2).GetComponent<Text>().text = "晕眩：" + ynegative["dizzy"];
        }
        else
        {
            yBadState.transform.GetChild(2).gameObject.SetActive(false);
        }
		if(ynegative["weak"]>0)
        {
            yBadState.transform.GetChild(3).gameObject.SetActive(true);
            yBadState.transform.GetChild(3).GetComponent<Text>().text = "无力：" + ynegative["weak"];
        }
        else
        {
            yBadState.transform.GetChild(3).gameObject.SetActive(false);
        }
		if(ynegative["fragile"]>0)
        {
            yBadState.transform.GetChild(4).gameObject.SetActive(true);
            yBadState.transform.GetChild(4).GetComponent<Text>().text = "脆弱：" + ynegative["fragile"];
        }
        else
        {
            yBadState.transform.GetChild(4).gameObject.SetActive(false);
        }
		if(ynegative["confuse"]>0)
        {
            yBadState.transform.GetChild(5).gameObject.SetActive(true);
            yBadState.transform.GetChild(5).GetComponent<Text>().text = "迷惑：" + ynegative["confuse"];
        }
        else
        {
            yBadState.transform.GetChild(5).gameObject.SetActive(false);
        }
		if(ynegative["slow"]>0)
        {
            yBadState.transform.GetChild(6).gameObject.SetActive(true);
            yBadState.transform.GetChild(6).GetComponent<Text>().text = "减速：" + ynegative["slow"];
        }
        else
        {
            yBadState.transform.GetChild(6).gameObject.SetActive(false);
        }
		if(ypositive["cure"]>0)
        {
            yGoodState.transform.GetChild(0).gameObject.SetActive(true);
            yGoodState.transform.GetChild(0).GetComponent<Text>().text = "治愈：" + ypositive["cure"];
        }
        else
        {
            yGoodState.transform.GetChild(0).gameObject.SetActive(false);
        }
		if(ypositive["work"]>0)
        {
            yGoodState.transform.GetChild(1).gameObject.SetActive(true);
            yGoodState.transform.GetChild(1).GetComponent<Text>().text = "运功：" + ypositive["work"];
        }
        else
        {
            yGoodState.transform.GetChild(1).gameObject.SetActive(false);
        }
		if(ypositive["store"]>0)
        {
            yGoodState.transform.GetChild(2).gameObject.SetActive(true);
            yGoodState.transform.GetChild(2).GetComponent<Text>().text = "蓄力：" + ypositive["store"];
        }
        else
        {
            yGoodState.transform.GetChild(2).gameObject.SetActive(false);
        }
		if(ypositive["hard"]>0)
        {
            yGoodState.transform.GetChild(3).gameObject.SetActive(true);
            yGoodState.transform.GetChild(3).GetComponent<Text>().text = "坚固：" + ypositive["hard"];
        }
        else
        {
            yGoodState.transform.GetChild(3).gameObject.SetActive(false);
        }
		if(ypositive["accurate"]>0)
        {
            yGoodState.transform.GetChild(4).gameObject.SetActive(true);
            yGoodState.transform.GetChild(4).GetComponent<Text>().text = "精准：" + ypositive["accurate"];
        }
        else
        {
            yGoodState.transform.GetChild(4).gameObject.SetActive(false);
        }
		if(ypositive["invisible"]>0)
        {
            yGoodState.transform.GetChild(5).gameObject.SetActive(true);
            yGoodState.transform.GetChild(5).GetComponent<Text>().text = "隐身：" + ypositive["invisible"];
        }
        else
        {
            yGoodState.transform.GetChild(5).gameObject.SetActive(false);
        }
		if(ypositive["speedy"]>0)
        {
            yGoodState.transform.GetChild(6).gameObject.SetActive(true);
            yGoodState.transform.GetChild(6).GetComponent<Text>().text = "神行：" + ypositive["speedy"];
        }
        else
        {
            yGoodState.transform.GetChild(6).gameObject.SetActive(false);
        }
		if(mnegative["bleed"]>0)
        {
            mBadState.transform.GetChild(0).gameObject.SetActive(true);
            mBadState.transform.GetChild(0).GetComponent<Text>().text = "流血：" + mnegative["bleed"];
        }
        else
        {
            mBadState.transform.GetChild(0).gameObject.SetActive(false);
        }
		if(mnegative["poison"]>0)
        {
            mBadState.transform.GetChild(1).gameObject.SetActive(true);
            mBadState.transform.GetChild(1).GetComponent<Text>().text = "中毒：" + mnegative["poison"];
        }
        else
        {
            mBadState.transform.GetChild(1).gameObject.SetActive(false);
        }
		if(mnegative["dizzy"]>0)
        {
            mBadState.transform.GetChild(2).gameObject.SetActive(true);
            mBadState.transform.GetChild(2).GetComponent<Text>().text = "晕眩：" + mnegative["dizzy"];
        }
        else
        {
            mBadState.transform.GetChild(2).gameObject.SetActive(false);
        }
		if(mnegative["weak"]>0)
        {
            mBadState.transform.GetChild(3).gameObject.SetActive(true);
            mBadState.transform.GetChild(3).GetComponent<Text>().text = "无力：" + mnegative["weak"];
        }
        else
        {
            mBadState.transform.GetChild(3).gameObject.SetActive(false);
        }
		if(mnegative["fragile"]>0)
        {
            mBadState.transform.GetChild(4).gameObject.SetActive(true);
            mBadState.transform.GetChild(4).GetComponent<Text>().text = "脆弱：" + mnegative["fragile"];
        }
        else
        {
            mBadState.transform.GetChild(4).gameObject.SetActive(false);
        }
		if(mnegative["confuse"]>0)
        {
            mBadState.transform.GetChild(5).gameObject.SetActive(true);
            mBadState.transform.GetChild(5).GetComponent<Text>().text = "迷惑：" + mnegative["confuse"];
        }
        else
        {
            mBadState.transform.GetChild(5).gameObject.SetActive(false);
        }
		if(mnegative["slow"]>0)
        {
            mBadState.transform.GetChild(6).gameObject.SetActive(true);
            mBadState.transform.GetChild(6).GetComponent<Text>().text = "减速：" + mnegative["slow"];
        }
        else
        {
            mBadState.transform.GetChild(6).gameObject.SetActive(false);
        }
		if(mpositive["cure"]>0)
        {
            mGoodState.transform.GetChild(0).gameObject.SetActive(true);
            mGoodState.transform.GetChild(0).GetComponent<Text>().text = "治愈：" + mpositive["cure"];
        }
        else
        {
            mGoodState.transform.GetChild(0).gameObject.SetActive(false);
        }
		if(mpositive["work"]>0)
        {
            mGoodState.transform.GetChild(1).gameObject.SetActive(true);
            mGoodState.transform.GetChild(1).GetComponent<Text>().text = "运功：" + mpositive["work"];
        }
        else
        {
            mGoodState.transform.GetChild(1).gameObject.SetActive(false);
        }
		if(mpositive["store"]>0)
        {
            mGoodState.transform.GetChild(2).gameObject.SetActive(true);
            mGoodState.transform.GetChild(2).GetComponent<Text>().text = "蓄力：" + mpositive["store"];
        }
        else
        {
            mGoodState.transform.GetChild(2).gameObject.SetActive(false);
        }
		if(mpositive["hard"]>0)
        {
            mGoodState.transform.GetChild(3).gameObject.SetActive(true);
            mGoodState.transform.GetChild(3).GetComponent<Text>().text = "坚固：" + mpositive["hard"];
        }
        else
        {
            mGoodState.transform.GetChild(3).gameObject.SetActive(false);
        }
		if(mpositive["accurate"]>0)
        {
            mGoodState.transform.GetChild(4).gameObject.SetActive(true);
            mGoodState.transform.GetChild(4).GetComponent<Text>().text = "精准：" + mpositive["accurate"];
        }
        else
        {
            mGoodState.transform.GetChild(4).gameObject.SetActive(false);
        }
		if(mpositive["invisible"]>0)
        {
            mGoodState.transform.GetChild(5).gameObject.SetActive(true);
            mGoodState.transform.GetChild(5).GetComponent<Text>().text = "隐身：" + mpositive["invisible"];
        }
        else
        {
            mGoodState.transform.GetChild(5).gameObject.SetActive(false);
        }
		if(mpositive["speedy"]>0)
        {
            mGoodState.transform.GetChild(6).gameObject.SetActive(true);
            mGoodState.transform.GetChild(6).GetComponent<Text>().text = "神行：" + mpositive["speedy"];
        }
        else
        {
            mGoodState.transform.GetChild(6).gameObject.SetActive(false);
        }


    }
    /// <summary>
    /// Closes the result, record and battle panels. For a story fight it resumes the story through
    /// PlotContinue before clearing isPlot, so the next fight starts as a normal one.
    /// </summary>
    public void BattleQuit()
    {
        resultPanel.SetActive(false);
        Record.SetActive(false);
        BattlePanel.SetActive(false);
        if (isPlot)
        {
            PlotContinue();
            isPlot =false;

        }
    }
    /// <summary>
    /// Fills record children 2 through 5 with total and maximum damage for both sides; this does
    /// not touch children 0 and 1.
    /// </summary>
    public void ShowRecord()
    {
        Record.SetActive(true);
        Record.transform.GetChild(2).gameObject.GetComponent<Text>().text = "你造成的伤害：" + mtotaldemage;
        Record.transform.GetChild(3).gameObject.GetComponent<Text>().text = "对手造成的伤害：" + ytotaldemage;
        Record.transform.GetChild(4).gameObject.GetComponent<Text>().text = "你造成的最大伤害：" + mmaxdemage;
        Record.transform.GetChild(5).gameObject.GetComponent<Text>().text = "对手造成的最大伤害：" + ymaxdemage;
    }
    /// <summary>
    /// Resumes the story branch that m_plot selects. The first value broadcasts a Fungus message,
    /// so flowchart blocks waiting on that message continue. m_plot is then reset to -1.
    /// </summary>
    void PlotContinue()
    {
        switch (m_plot)
        {
            case 0:
                Flowchart.BroadcastFungusMessage("FinishStart");
                break;
            case 1:
               
                break;
            case 2:
                
                break;
            case 3:
                
                break;
            case 4:
               
                break;
            case 5:
              
                break;
        }
        m_plot = -1;
    }
    /// <summary>
    /// Runs after every settled fight or escape. The ready pet's hunger rises by 0.02, which lowers
    /// pet attack in PetAction. The five buffs fall by 0.01 and the three debuffs by 0.005, so a
    /// buff1 of 0.1 takes ten fights to fall to 0.
    /// </summary>
    void ReduceBuff()
    {
        if(whichpet()!=-1)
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
    /// <summary>
    /// Builds the reward list after a win. It clears old reward entries and adds a proof item when
    /// the enemy name contains the matching label. It may add cheap medicine and name-specific
    /// snacks, then rolls equipment: the enemy's color sets extra rolls and a rarity bonus, and its
    /// level picks the equipment list.
    /// </summary>
    public void BattleReward()
    {
        MyDialogue.Instance.MissionReward.SetActive(true);
        // Destroy takes effect at the end of the frame, so childCount stays the same while this
        // loop runs.
        for(int i= 0; i< MyDialogue.Instance.RewardContent.transform.childCount; i++)
        {
            Destroy(MyDialogue.Instance.RewardContent.transform.GetChild(i).gameObject);
        }
        if(this.YName.Contains("混混"))
        {
            MyDialogue.Instance.CreateReward("物品", YName + "证明", string.Empty, 1);
        }
        List<string> medicine = new List<string>();
        // The medicine pool is every item priced at 3000 or less.
        for (int i = 0; i < Cards.Instance.m_item.Count; i++)
        {
            if (Cards.Instance.m_item[i].m_price <= 3000)
            {
                medicine.Add(Cards.Instance.m_item[i].m_name);
            }
        }

        // Half the time this adds one or two units of a random item from the pool.
        if(Random.Range(0.0f,1.0f)<0.5f)
        {
            MyDialogue.Instance.CreateReward("物品",medicine[Random.Range(0,medicine.Count)],string.Empty,Random.Range(1,3));
        }
        switch (this.YName)
        {
            case "火车小混混":
                {
                    if(Random.Range(0.0f,1.0f)<0.4f)
                    {
                        MyDialogue.Instance.CreateReward("物品", "开了封的薯片", string.Empty, Random.Range(1, 3));
                    }
                }
                break;
            case "大东门小混混":
                {
                    if(Random.Range(0.0f,1.0f)<0.4f)
                    {
                        MyDialogue.Instance.CreateReward("物品", "薯片", string.Empty, Random.Range(1, 3));
                    }
                }
                break;
        }
        string[] helm = new string[]{"草帽", "一次性手套", "背心", "大裤衩子", "拖孩" };
        string[] helmitem = new string[]{"发带", "布手套", "马甲", "热裤", "凉鞋" };
        string[] helmsilver = new string[]{"遮阳帽", "防晒手套", "T恤", "牛仔裤", "豆豆鞋" };
        string[] helmgold = new string[]{"针织帽", "针织手套", "针织上衣", "针织裤子", "针织鞋" };
        string[] helmspecial = new string[]{"耳罩", "半指手套", "夹克", "休闲裤", "休闲鞋"};
        float temp1 = 0;
        int time = 1;
        float num = Random.Range(0, 1.0f);
        // Color sets temp1, which is added to the rarity thresholds, and the number of rolls: lime
        // gives 2 rolls 30% of the time, cyan gives 2 rolls 32% and 3 rolls 3%, up to orange with
        // 2, 3 or 4 rolls at 38%, 4% and 4%. Any other color leaves 1 roll and no bonus.
        switch(this.YColor)
        {
            case "white":
                {
                    temp1 = 0;
                    time = 1;
                }
                break;
            case "lime":
                {
                    temp1 = 0.02f;
                    if (num < 0.30f) time = 2;
                }
                break;
            case "cyan":
                {
                    temp1 = 0.04f;
                    if (num < 0.32f) time = 2;
                    else if (num < 0.35f) time = 3;
                }
                break;
            case "purple":
                {
                    temp1 = 0.06f;
                    if (num < 0.34f) time = 2;
                    else if (num < 0.38f) time = 3;
                }
                break;
            case "red":
                {
                    temp1 = 0.08f;
                    if (num < 0.36f) time = 2;
                    else if (num < 0.40f) time = 3;
                    else if (num < 0.43f) time = 4;
                }
                break;
            case "orange":
                {
                    temp1 = 0.1f;
                    if (num < 0.38f) time = 2;
                    else if (num < 0.42f) time = 3;
                    else if (num < 0.46f) time = 4;
                }
                break;
        }
        string[] temp2 = new string[5];
        // Equipment list by enemy level: under 5 uses the first, 5–9 the second, 10–14 the third,
        // 15–19 the fourth, and 20 and above the fifth.
        if (ylevel- 5 < 0)
            temp2 = helm;
        else if (ylevel - 5 < 5)
            temp2 = helmitem;
        else if (ylevel - 5 < 10)
            temp2 = helmsilver;
        else if (ylevel - 5 < 15)
            temp2 = helmgold;
        else
            temp2 = helmspecial;
        for (int i = 0; i < time; i++)
        {
            // The thresholds are cumulative. With temp1 at 0 the chances are orange 1%, red 4%,
            // purple 5%, cyan 10%, lime 10%, white 20% and nothing 50%. temp1 widens only the
            // orange band and shrinks the nothing band, so an orange enemy (0.1) gives orange 11%
            // and nothing 40%.
            float rate = Random.Range(0, 1.0f);
            if (rate < 0.01f + temp1)
            {
                // The slot index is Random.Range(0, 4 or 5). The last slot can only come up when
                // the inner roll is 5, so it has a 10% chance and each other slot 22.5%.
                MyDialogue.Instance.CreateReward("装备", temp2[Random.Range(0, Random.Range(4, 6))], "orange", 0);
            }
            else if (rate < 0.05f + temp1)
            {
                MyDialogue.Instance.CreateReward("装备", temp2[Random.Range(0, Random.Range(4, 6))], "red", 0);
            }
            else if (rate < 0.1f + temp1)
            {
                MyDialogue.Instance.CreateReward("装备", temp2[Random.Range(0, Random.Range(4, 6))], "purple", 0);
            }
            else if (rate < 0.2f + temp1)
            {
                MyDialogue.Instance.CreateReward("装备", temp2[Random.Range(0, Random.Range(4, 6))], "cyan", 0);
            }
            else if (rate < 0.3f + temp1)
            {
                MyDialogue.Instance.CreateReward("装备", temp2[Random.Range(0, Random.Range(4, 6))], "lime", 0);
            }
            else if (rate < 0.5f + temp1)
            {
                MyDialogue.Instance.CreateReward("装备", temp2[Random.Range(0, Random.Range(4, 6))], "white", 0);
            }
        }
        // Child 1 is the entry BattleResult shows only on a win; hiding it here removes it once
        // the rewards are built.
        resultPanel.transform.GetChild(1).gameObject.SetActive(false);
    }
    /// <summary>
    /// Settles a fight once. FINISH adds or removes ymoney by outcome, and ESCAPE removes twice
    /// ymoney. Both write health and score back to the character, call ReduceBuff and set NULL so
    /// nothing repeats on the next frame. A lost story fight also opens the game's end panel.
    /// </summary>
    void BattleResult()
	{
        if (battlestate == BattleState.FINISH)
        {
            resultPanel.SetActive(true);
            string a=string.Empty;
            if (isWin)
            {
                success++;
                a = "战斗胜利！"+"\n" + "<color=orange>获得金钱"+ymoney+"</color>";
                Cards.Instance.MyMoney += ymoney;
                resultPanel.transform.GetChild(1).gameObject.SetActive(true);
            }
            else
            {
                if(isPlot)
                {
                    GameManager.Instance.PanelEnd.SetActive(true);
                }
                fail++;
                a = "战斗失败！"+"\n" + "<color=red>失去金钱"+ymoney+"</color>";
                Cards.Instance.MyMoney -= ymoney;
                resultPanel.transform.GetChild(1).gameObject.SetActive(false);
            }
            // The character keeps its remaining health, or 1 when health is 0 or below.
            if (mhealth > 0)
            {
                Cards.Instance.m_character[WhatAction.Instance.WHO].GetLife = (int)mhealth;
            }
            else
            {
                Cards.Instance.m_character[WhatAction.Instance.WHO].GetLife = 1;
            }

            // Score is written back truncated to int; BattleCommon has already floored it at 0.
            Cards.Instance.m_character[WhatAction.Instance.WHO].GetInternal = (int)mscore;

            resultPanel.transform.GetChild(0).gameObject.GetComponent<Text>().text =a;
            battlestate = BattleState.NULL;

            ReduceBuff();

        }
        else if (battlestate == BattleState.ESCAPE)
        {
            escape++;
            resultPanel.SetActive(true);
            resultPanel.transform.GetChild(1).gameObject.SetActive(false);
            resultPanel.transform.GetChild(0).gameObject.GetComponent<Text>().text = "有时候保存实力也不失为一种策略。" + "\n" + "<color=red>失去金钱" + ymoney*2 + "</color>";
            if (mhealth > 0)
            {
                Cards.Instance.m_character[WhatAction.Instance.WHO].GetLife = (int)mhealth;
            }
            else
            {
                Cards.Instance.m_character[WhatAction.Instance.WHO].GetLife = 1;
            }

            Cards.Instance.m_character[WhatAction.Instance.WHO].GetInternal = (int)mscore;
            Cards.Instance.MyMoney -= ymoney * 2;
            battlestate = BattleState.NULL;
            ReduceBuff();
        }
    }
    /// <summary>
    /// Order matters: a FINISH or ESCAPE set during BattleCommon is settled by BattleResult on the
    /// same frame.
    /// </summary>
    private void Update()
    {
        BattleCommon();
        BattleResult();
    }
}
