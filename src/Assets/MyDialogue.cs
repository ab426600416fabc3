/*
 * Connects Fungus dialogue to game state. Most handlers read the flowchart's Variables[0] as a
 * number or index and Variables[1] as a name. They then change missions, items, NPC feelings,
 * money, fame or time on the Cards and GameManager singletons, and report the change through
 * InfoShow or ShowMessage. Finishing a mission fills a reward panel with buttons from
 * CreateReward; each button stores its payload in child object names, which GiveReward parses when
 * it is clicked. The check methods reply to the flowchart by sending Fungus messages. Each handler
 * overwrites the shared index field before use, so its value only holds within one call.
 */
using UnityEngine;
using Fungus;
using UnityEngine.UI;

public partial class MyDialogue : MonoBehaviour
{
	private void Awake()
	{
		// Stores this component as the shared instance that the rest of the game reaches through
		// MyDialogue.Instance.
		Instance = this;
	}

	private void NameChange()
	{
		PanelGameStart.gameObject.SetActive(true);
	}

	public void NameConfirm()
	{
		// The name comes from the InputField on the panel's third child (index 2). An empty name
		// leaves the panel open and shows a prompt.
		if (PanelGameStart.transform.GetChild(2).GetComponent<InputField>().text != string.Empty)
		{
			Cards.Instance.MyName = PanelGameStart.transform.GetChild(2).GetComponent<InputField>().text;
			m_player.SetStandardText(Cards.Instance.MyName);
			// The broadcast goes out before the name-specific bonuses below. Any flowchart block
			// started by it runs before those bonuses are applied.
			Flowchart.BroadcastFungusMessage("NameConfirm");
			PanelGameStart.SetActive(false);
			// Only exact matches of these names grant a bonus; other names get nothing. Each bonus
			// adds to current state, so confirming twice applies it twice.
			if (Cards.Instance.MyName == "林小雨")
			{
				// Sets the count of every item to 4, replacing any current count rather than
				// adding to it.
				for (int i = 0; i < Cards.Instance.m_item.Count; i++)
				{
					Cards.Instance.m_item[i].GetNum = 4;
				}
				Cards.Instance.MyMoney += 5000000;
				Cards.Instance.InfoShow("哎，这么巧啊……");
			}
			else if (Cards.Instance.MyName == "乔峰")
			{
				// WhatItem maps the item name to its index in m_item, and one copy of that item is
				// added.
				Cards.Instance.m_item[ShowUI.Instance.WhatItem("降龙十八掌")].GetNum += 1;
			}
			else if (Cards.Instance.MyName == "段誉")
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
			else if (Cards.Instance.MyName == "林间晚风起")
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

	private void GSChoose0()
	{
		// Variables[0] is read as a character index. That character gets 10 pieces and is marked
		// prepared before the battle starts, with plot reset to 0.
		this.index = int.Parse(m_flowchart.Variables[0].ToString());
		Cards.Instance.m_character[this.index].piece = 10;
		Cards.Instance.m_character[this.index].prepare = 1;
		WhatAction.Instance.BattleAction("火车小混混", 0);
		Battle.Instance.m_plot = 0;
	}

	/// <summary>
	/// Scans the whole list, so if several missions share a name the last one wins. When nothing
	/// matches it returns 0, and the caller then acts on the first mission.
	/// </summary>
	private int WhichMission(string a)
	{
		int result = 0;
		for (int i = 0; i < Cards.Instance.m_mission.Count; i++)
		{
			if (a == Cards.Instance.m_mission[i].GetName)
			{
				result = i;
			}
		}
		return result;
	}

	/// <summary>
	/// Looks up the mission by name on every use, so each access repeats the linear scan. It then
	/// marks the mission as in progress.
	/// </summary>
	private void AcceptMission(string a)
	{
		Cards.Instance.InfoShow("接受任务：" + Cards.Instance.m_mission[this.WhichMission(a)].GetName);
		GameManager.Instance.ShowMessage(string.Concat(new string[]
		{
			Cards.Instance.m_mission[this.WhichMission(a)].GetKind,
			"：",
			Cards.Instance.m_mission[this.WhichMission(a)].GetName,
			"已接受"
		}));
		Cards.Instance.m_mission[this.WhichMission(a)].GetStep = "进行中";
	}

	private void CompleteMission(string a)
	{
		Cards.Instance.InfoShow("完成任务：" + Cards.Instance.m_mission[this.WhichMission(a)].GetName);
		Cards.Instance.m_mission[this.WhichMission(a)].GetStep = "已完成";
	}

	private void FlowAccept()
	{
		// Variables[1] holds the mission name, which is resolved to an index here.
		this.index = this.WhichMission(m_flowchart.Variables[1].ToString());
		Cards.Instance.InfoShow("接受任务：" + Cards.Instance.m_mission[this.index].GetName);
		GameManager.Instance.ShowMessage(string.Concat(new string[]
		{
			Cards.Instance.m_mission[this.index].GetKind,
			"：",
			Cards.Instance.m_mission[this.index].GetName,
			"已接受"
		}));
		Cards.Instance.m_mission[this.index].GetStep = "进行中";
	}

	private void FlowComplete()
	{
		this.index = this.WhichMission(m_flowchart.Variables[1].ToString());
		Cards.Instance.InfoShow("完成任务：" + Cards.Instance.m_mission[this.index].GetName);
		GameManager.Instance.ShowMessage(string.Concat(new string[]
		{
			Cards.Instance.m_mission[this.index].GetKind,
			"：",
			Cards.Instance.m_mission[this.index].GetName,
			"已完成"
		}));
		// Bounty missions go back to not-accepted so they can be taken again; every other kind is
		// marked finished.
		if (Cards.Instance.m_mission[this.index].GetKind == "<color=blue>赏金任务</color>")
		{
			Cards.Instance.m_mission[this.index].GetStep = "未接受";
		}
		else
		{
			Cards.Instance.m_mission[this.index].GetStep = "已完成";
		}
		this.MissionReward.SetActive(true);
		// Unity defers Destroy until the end of the frame, so childCount and the child indices
		// stay stable while this loop runs. Rewards left over from an earlier panel are removed
		// before new ones are added.
		for (int i = 0; i < this.RewardContent.transform.childCount; i++)
		{
			Destroy(this.RewardContent.transform.GetChild(i).gameObject);
		}
		// index now holds the number from Variables[0], not the mission index. The dinner case
		// uses it to pick a feeling bonus of 2 (when it is 1) or 1 (otherwise).
		this.index = int.Parse(m_flowchart.Variables[0].ToString());
		string text = m_flowchart.Variables[1].ToString();
		if (text != null)
		{
			// A mission name with no case here still opens the reward panel, which is then empty.
			switch (text)
			{
			case "去文苑吃饭":
				if (this.index == 1)
				{
					this.CreateReward("好感", "高慷慨", string.Empty, 2);
					this.CreateReward("好感", "夏少年", string.Empty, 2);
				}
				else
				{
					this.CreateReward("好感", "高慷慨", string.Empty, 1);
					this.CreateReward("好感", "夏少年", string.Empty, 1);
				}
				break;
			case "回宿舍":
				this.CreateReward("金钱", string.Empty, string.Empty, 100);
				break;
			case "开学第一会":
				this.CreateReward("金钱", string.Empty, string.Empty, 100);
				this.CreateReward("装备", "背心", "lime", 0);
				this.CreateReward("装备", "草帽", "lime", 0);
				this.CreateReward("装备", "大裤衩子", "lime", 0);
				this.CreateReward("装备", "一次性手套", "lime", 0);
				this.CreateReward("装备", "拖孩", "lime", 0);
				this.CreateReward("装备", "扫帚", "lime", 0);
				break;
			case "队友集结：高慷慨":
				this.CreateReward("金钱", string.Empty, string.Empty, 1000);
				this.CreateReward("物品", "小还丹", string.Empty, 5);
				break;
			case "队友集结：夏少年":
				this.CreateReward("金钱", string.Empty, string.Empty, 1000);
				this.CreateReward("物品", "花拳绣腿", string.Empty, 1);
				break;
			case "队友集结：张震子":
				this.CreateReward("金钱", string.Empty, string.Empty, 1000);
				this.CreateReward("物品", "玉灵散", string.Empty, 5);
				break;
			case "队友集结：马骚男":
				this.CreateReward("金钱", string.Empty, string.Empty, 3000);
				break;
			case "开始比赛":
				this.CreateReward("金钱", string.Empty, string.Empty, 100);
				this.CreateReward("声望", string.Empty, string.Empty, 50);
				this.CreateReward("物品", "晕头转向（初级）", string.Empty, 1);
				break;
			case "集体任务：小试牛刀":
				this.CreateReward("金钱", string.Empty, string.Empty, 500);
				this.CreateReward("声望", string.Empty, string.Empty, 5);
				break;
			case "集体任务：再试牛刀":
				this.CreateReward("金钱", string.Empty, string.Empty, 2000);
				this.CreateReward("声望", string.Empty, string.Empty, 5);
				break;
			case "集体任务：三试牛刀":
				this.CreateReward("金钱", string.Empty, string.Empty, 5000);
				this.CreateReward("声望", string.Empty, string.Empty, 5);
				break;
			case "赏金：火车小混混":
				this.CreateReward("金钱", string.Empty, string.Empty, 1500);
				this.CreateReward("声望", string.Empty, string.Empty, 2);
				break;
			case "赏金：大东门小混混":
				this.CreateReward("金钱", string.Empty, string.Empty, 3500);
				this.CreateReward("声望", string.Empty, string.Empty, 5);
				break;
			case "赏金：映雪小混混":
				this.CreateReward("金钱", string.Empty, string.Empty, 6000);
				this.CreateReward("声望", string.Empty, string.Empty, 8);
				break;
			case "赏金：澡堂小混混":
				this.CreateReward("金钱", string.Empty, string.Empty, 8000);
				this.CreateReward("声望", string.Empty, string.Empty, 15);
				break;
			}
		}
	}

	private void FlowUpdate()
	{
		// Unlike FlowAccept, this takes the mission index straight from Variables[0] and does not
		// look it up by name. Variables[1] becomes the new target text.
		this.index = int.Parse(m_flowchart.Variables[0].ToString());
		Cards.Instance.InfoShow(string.Concat(new string[]
		{
			"任务：",
			Cards.Instance.m_mission[this.index].GetName,
			"任务目标已更新"
		}));
		GameManager.Instance.ShowMessage(string.Concat(new string[]
		{
			Cards.Instance.m_mission[this.index].GetKind,
			"：",
			Cards.Instance.m_mission[this.index].GetName,
			"任务目标更新"
		}));
		Cards.Instance.m_mission[this.index].m_target = m_flowchart.Variables[1].ToString();
	}

	/// <summary>
	/// Creates one clickable reward under RewardContent. The button's own name is the kind, which
	/// GiveReward switches on. Child 0 is the label, while children 1 and 2 store the payload in
	/// their GameObject names (name, rarity or amount, depending on kind). A kind with no case
	/// creates nothing.
	/// </summary>
	public void CreateReward(string kind, string name, string rarity, int num)
	{
		if (kind != null)
		{
			Button rewardButton;
			Button button;
			switch (kind)
			{
			case "装备":
				button = this.RewardEquip;
				rewardButton = Instantiate(button, this.RewardContent.transform);
				rewardButton.name = kind;
				rewardButton.transform.GetChild(1).gameObject.name = name;
				rewardButton.transform.GetChild(2).gameObject.name = rarity;
				rewardButton.transform.GetChild(0).GetComponent<Text>().text = string.Concat(new string[]
				{
					"<color=",
					rarity,
					">",
					name,
					"</color>"
				});
				// Each case assigns rewardButton before adding the listener, so the lambda
				// captures the button it was created with and hands that button to GiveReward.
				rewardButton.onClick.AddListener(() =>
				{
					GiveReward(rewardButton.gameObject);
				});
				break;
			case "金钱":
				button = this.RewardMoney;
				rewardButton = Instantiate(button, this.RewardContent.transform);
				rewardButton.name = kind;
				// Money and fame keep only the amount, in child 1, for example "100". GiveReward
				// later parses this back with int.Parse.
				rewardButton.transform.GetChild(1).gameObject.name = string.Empty + num;
				rewardButton.transform.GetChild(0).GetComponent<Text>().text = string.Empty + num;
				rewardButton.onClick.AddListener(() => {
					GiveReward(rewardButton.gameObject);
				});
				break;
			case "物品":
				button = this.RewardItem;
				rewardButton = Instantiate(button, this.RewardContent.transform);
				rewardButton.name = kind;
				rewardButton.transform.GetChild(1).gameObject.name = name;
				rewardButton.transform.GetChild(2).gameObject.name = string.Empty + num;
				// The item label colour comes from the item's m_rarity, found by name. For
				// example, an item reward of 5 shows as name*5 in that colour.
				rewardButton.transform.GetChild(0).GetComponent<Text>().text = string.Concat(new object[]
				{
					"<color=",
					Cards.Instance.m_item[ShowUI.Instance.WhatItem(name)].m_rarity,
					">",
					name,
					"</color>*",
					num
				});
				rewardButton.onClick.AddListener(() => {
					GiveReward(rewardButton.gameObject);
				});
				break;
			case "好感":
				button = this.RewardFeeling;
				rewardButton = Instantiate(button, this.RewardContent.transform);
				rewardButton.name = kind;
				rewardButton.transform.GetChild(1).gameObject.name = name;
				rewardButton.transform.GetChild(2).gameObject.name = string.Empty + num;
				// The feeling label colour comes from the NPC's m_rarity. WhatNpc resolves the
				// name and falls back to index 0 when nothing matches.
				rewardButton.transform.GetChild(0).GetComponent<Text>().text = string.Concat(new object[]
				{
					"<color=",
					Cards.Instance.m_npc[this.WhatNpc(name)].m_rarity,
					">",
					name,
					"</color>*",
					num
				});
				rewardButton.onClick.AddListener(() => {
					GiveReward(rewardButton.gameObject);
				});
				break;
			case "声望":
				button = this.RewardFame;
				rewardButton = Instantiate(button, this.RewardContent.transform);
				rewardButton.name = kind;
				rewardButton.transform.GetChild(1).gameObject.name = string.Empty + num;
				rewardButton.transform.GetChild(0).GetComponent<Text>().text = string.Empty + num;
				rewardButton.onClick.AddListener(() => {
					GiveReward(rewardButton.gameObject);
				});
				break;
			}
		}
	}

	/// <summary>
	/// Works the same way as WhichMission: a full scan where the last match wins, returning 0 when
	/// there is no match.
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

	public void GiveReward(GameObject a)
	{
		// The button name set by CreateReward decides how the payload in its children is applied.
		string name = a.name;
		if (name != null)
		{
			switch (name)
			{
			case "装备":
				// An equipment reward is passed to Cards through DrawName and DrawRarity, and
				// DrawEquip then reads those fields.
				Cards.Instance.DrawName = a.transform.GetChild(1).gameObject.name;
				Cards.Instance.DrawRarity = a.transform.GetChild(2).gameObject.name;
				Cards.Instance.DrawEquip();
				break;
			case "金钱":
				Cards.Instance.MyMoney += int.Parse(a.transform.GetChild(1).gameObject.name);
				Cards.Instance.InfoShow("金钱+" + a.transform.GetChild(1).gameObject.name);
				break;
			case "物品":
				// Adds directly to m_num. The amount stored in child 2 is parsed back from text,
				// for example "5" gives 5.
				Cards.Instance.m_item[ShowUI.Instance.WhatItem(a.transform.GetChild(1).gameObject.name)].m_num += int.Parse(a.transform.GetChild(2).gameObject.name);
				Cards.Instance.InfoShow(string.Concat(new string[]
				{
					"获得<color=",
					Cards.Instance.m_item[ShowUI.Instance.WhatItem(a.transform.GetChild(1).gameObject.name)].m_rarity,
					">",
					a.transform.GetChild(1).gameObject.name,
					"</color>*",
					a.transform.GetChild(2).gameObject.name
				}));
				break;
			case "好感":
				Cards.Instance.m_npc[this.WhatNpc(a.transform.GetChild(1).gameObject.name)].m_feeling += int.Parse(a.transform.GetChild(2).gameObject.name);
				Cards.Instance.InfoShow(string.Concat(new string[]
				{
					"<color=",
					Cards.Instance.m_npc[this.WhatNpc(a.transform.GetChild(1).gameObject.name)].m_rarity,
					">",
					a.transform.GetChild(1).gameObject.name,
					"</color>好感度+",
					a.transform.GetChild(2).gameObject.name
				}));
				break;
			case "声望":
				Cards.Instance.MyFame += int.Parse(a.transform.GetChild(1).gameObject.name);
				Cards.Instance.InfoShow("声望+" + a.transform.GetChild(1).gameObject.name);
				break;
			}
		}
		// The button is destroyed after it is applied, whatever its kind, so each reward can be
		// claimed once.
		Destroy(a.gameObject);
	}

	private void GSChoose1()
	{
		// Accepts the mission named in Variables[1], then sets the clock to day 0, hour 18 and
		// switches scene. The phone item count is set to 1 rather than increased, and the money is
		// added.
		this.FlowAccept();
		GameManager.Instance.day = 0;
		GameManager.Instance.time = 18;
		GameManager.Instance.ShowMessage("欢迎进入校园幻想录！");
		GameManager.Instance.SwitchScenes("火车餐厅");
		Cards.Instance.m_item[ShowUI.Instance.WhatItem("破旧的vovo手机")].GetNum = 1;
		Cards.Instance.MyMoney += 5000;
	}

	private void ChangeGood()
	{
		// Variables[0] is a signed change, so a negative value lowers the stat.
		Cards.Instance.MyGood += int.Parse(m_flowchart.Variables[0].ToString());
	}

	private void ChangeFame()
	{
		Cards.Instance.MyFame += int.Parse(m_flowchart.Variables[0].ToString());
	}

	public void ChangeFeeling()
	{
		// Variables[1] names the NPC and Variables[0] is the signed change. The value is parsed
		// again for each use below.
		Cards.Instance.m_npc[this.WhatNpc(m_flowchart.Variables[1].ToString())].m_feeling += int.Parse(m_flowchart.Variables[0].ToString());
		// A value of zero takes the else branch and shows a minus sign with 0. For -3 the negation
		// prints 3 after the minus sign.
		if (int.Parse(m_flowchart.Variables[0].ToString()) > 0)
		{
			Cards.Instance.InfoShow(string.Concat(new object[]
			{
				"<color=",
				Cards.Instance.m_npc[this.WhatNpc(m_flowchart.Variables[1].ToString())].m_rarity,
				">",
				m_flowchart.Variables[1],
				"</color>好感度+",
				int.Parse(m_flowchart.Variables[0].ToString())
			}));
		}
		else
		{
			Cards.Instance.InfoShow(string.Concat(new object[]
			{
				"<color=",
				Cards.Instance.m_npc[this.WhatNpc(m_flowchart.Variables[1].ToString())].m_rarity,
				">",
				m_flowchart.Variables[1],
				"</color>好感度-",
				-int.Parse(m_flowchart.Variables[0].ToString())
			}));
		}
	}

	private void ChangeMoney()
	{
		Cards.Instance.MyMoney += int.Parse(m_flowchart.Variables[0].ToString());
		// Same sign split as ChangeFeeling. For example, -200 shows the minus text with 200, and 0
		// also falls to the minus branch.
		if (int.Parse(m_flowchart.Variables[0].ToString()) > 0)
		{
			Cards.Instance.InfoShow("金钱+" + int.Parse(m_flowchart.Variables[0].ToString()));
		}
		else
		{
			Cards.Instance.InfoShow("金钱-" + -int.Parse(m_flowchart.Variables[0].ToString()));
		}
	}

	private void ChangeItem()
	{
		// The message always uses the "obtained" wording, even when the parsed count is negative
		// and items are removed.
		Cards.Instance.m_item[ShowUI.Instance.WhatItem(m_flowchart.Variables[1].ToString())].m_num += int.Parse(m_flowchart.Variables[0].ToString());
		Cards.Instance.InfoShow(string.Concat(new object[]
		{
			"获得<color=",
			Cards.Instance.m_item[ShowUI.Instance.WhatItem(m_flowchart.Variables[1].ToString())].m_rarity,
			">",
			m_flowchart.Variables[1],
			"</color>*",
			int.Parse(m_flowchart.Variables[0].ToString())
		}));
	}

	private void ChangeBattle()
	{
		// Variables[1] is the opponent name and Variables[0] the number passed along with it to
		// BattleAction.
		WhatAction.Instance.BattleAction(m_flowchart.Variables[1].ToString(), int.Parse(m_flowchart.Variables[0].ToString()));
	}

	private void ChangeScene()
	{
		GameManager.Instance.SwitchScenes(m_flowchart.Variables[1].ToString());
	}

	private void ChangeTime()
	{
		// Variables[0] is the target hour. A later hour keeps the same day. An equal or earlier
		// hour moves to the next day: at 20 a target of 8 gives day+1 at 8, and at 8 a target of 8
		// also advances a day.
		if (GameManager.Instance.time < int.Parse(m_flowchart.Variables[0].ToString()))
		{
			GameManager.Instance.time = int.Parse(m_flowchart.Variables[0].ToString());
		}
		else
		{
			GameManager.Instance.day++;
			GameManager.Instance.time = int.Parse(m_flowchart.Variables[0].ToString());
		}
	}

	private void MissionCheck()
	{
		// Variables[1] names the mission whose proof items are checked. An unlisted name sends no
		// message at all.
		string text = m_flowchart.Variables[1].ToString();
		if (text != null)
		{
			switch (text)
			{
			case "集体任务：小试牛刀":
				// On success the proofs are spent after the message is sent. On failure a shared
				// not-done message goes back and the counts stay unchanged.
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
				// This mission needs 5 of each of two proof kinds; both are checked before either
				// is deducted.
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
			}
		}
	}

	private void TeamCheck()
	{
		string text = m_flowchart.Variables[1].ToString();
		if (text != null)
		{
			if (text == "高慷慨")
			{
				// Each teammate is tied to a fixed character index from 0 to 3. Having at least
				// one piece counts as collected.
				if (Cards.Instance.m_character[0].piece >= 1)
				{
					m_flowchart.SendFungusMessage("高慷慨集齐");
					return;
				}
				m_flowchart.SendFungusMessage("高慷慨不齐");
				return;
			}
			else if (text == "夏少年")
			{
				if (Cards.Instance.m_character[1].piece >= 1)
				{
					m_flowchart.SendFungusMessage("夏少年集齐");
					return;
				}
				m_flowchart.SendFungusMessage("夏少年不齐");
				return;
			}
			else if (text == "张震子")
			{
				if (Cards.Instance.m_character[2].piece >= 1)
				{
					m_flowchart.SendFungusMessage("张震子集齐");
					return;
				}
				m_flowchart.SendFungusMessage("张震子不齐");
				return;
			}
			else if (text == "马骚男")
			{
				if (Cards.Instance.m_character[3].piece >= 1)
				{
					m_flowchart.SendFungusMessage("马骚男集齐");
					return;
				}
				m_flowchart.SendFungusMessage("马骚男不齐");
				return;
			}
		}
	}

	private void TeamsCheck()
	{
		bool flag = true;
		// Checks missions 3 through 6, four in all, and reports the team complete only if every
		// one of them has the finished step.
		for (int i = 3; i < 7; i++)
		{
			if (Cards.Instance.m_mission[i].m_step != "已完成")
			{
				flag = false;
			}
		}
		if (flag)
		{
			m_flowchart.SendFungusMessage("队员集齐");
			return;
		}
		m_flowchart.SendFungusMessage("队员不齐");
	}

	public void OpenIdentify()
	{
		ShowUI.Instance.PanelIdentify.SetActive(true);
		// Switches the action mode before items are listed, so that the listed items belong to the
		// identify panel.
		WhatAction.Instance.MapKind = 13;
		ShowUI.Instance.CreateItem("鉴定");
	}

	private void StealBook()
	{
		// Unity's float Random.Range includes both ends. Above 0.6 a book is stolen: (0.6,0.65]
		// 5%, (0.65,0.78] 13%, (0.78,0.87] 9%, and the rest about 13%. Below 0.1 means caught, and
		// anything else is an ordinary outcome.
		float num = Random.Range(0f, 1f);
		string text = string.Empty;
		bool flag = true;
		if (num > 0.6f)
		{
			if (num > 0.6f && num <= 0.65f)
			{
				text = "易筋经";
			}
			else if (num > 0.65f && num <= 0.78f)
			{
				text = "拈花指";
			}
			else if (num > 0.78f && num <= 0.87f)
			{
				text = "金瓶梅";
			}
			else
			{
				text = "海底两万里";
			}
			// A book that was already taken is not given again. stealbooks keeps track of the
			// books taken so far.
			for (int i = 0; i < this.stealbooks.Count; i++)
			{
				if (this.stealbooks[i] == text)
				{
					flag = false;
				}
			}
			if (flag)
			{
				Flowchart.BroadcastFungusMessage("顺书" + text);
				this.stealbooks.Add(text);
			}
			else if (this.stealbooks.Count >= 4)
			{
				Flowchart.BroadcastFungusMessage("顺书隐藏");
			}
			else
			{
				// Otherwise the method rolls again from the start, so the new roll can also end in
				// being caught or the ordinary outcome.
				this.StealBook();
			}
		}
		else if (num < 0.1f)
		{
			Flowchart.BroadcastFungusMessage("顺书被抓");
		}
		else
		{
			Flowchart.BroadcastFungusMessage("顺书日常");
		}
	}
}
