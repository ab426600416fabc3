/*
 * Carries out the player's actions on whatever entry is selected in the game's list panels: using,
 * viewing, selling, dropping, equipping, training, upgrading, trading, gifting, stealing,
 * identifying and talking, plus copying an opponent's stats into Battle. The selection arrives as
 * the ItemName string, usually parsed as an index into a Cards.Instance list, and MapKind decides
 * which list and branch apply. Game data lives in Cards.Instance. This component holds scratch
 * values such as prices, per-level gains, rolled rarity and npcindex, which an Action method sets
 * and its Confim partner reads, so the Action call must come first.
 */
using Fungus;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public partial class WhatAction : MonoBehaviour {
  /// <summary>
  /// Stores this component in Instance when Unity wakes it. If several copies exist, the one that
  /// wakes last is kept.
  /// </summary>
  private void Awake() {
	  Instance = this;
  }
  /// <summary>
  /// Polled every frame. While the sell panel is active in the hierarchy, SellNum rewrites the
  /// count and total labels from the slider, so the labels follow the slider without a
  /// value-changed hook. When the panel is hidden nothing happens.
  /// </summary>
  private void Update() {
    if (GameManager.Instance.PanelSell.activeInHierarchy) {
      SellNum();
    }
  }
  /// <summary>
  /// Selected entry as a string. Most methods pass it to int.Parse as a list index, so a
  /// non-numeric value throws FormatException there. The steal branches compare it with the literal
  /// item1 instead. Some calls hand the raw string to ShowUI helpers or append it to resource
  /// names.
  /// </summary>
  public string ItemName {
    get { return _itemName; }
    set { _itemName = value; }
  }
  /// <summary>
  /// Finds the fighting character by scanning every m_character entry for prepare == 1, and the
  /// last match wins. The result is cached in who, so if no character has the flag the previously
  /// cached value is returned. PrepareAction clears all flags before setting one, which keeps a
  /// single match. Each read repeats the scan, and UseAction and StatsUpdate read it many times per
  /// call.
  /// </summary>
  public int WHO {
    get {
      for (int i = 0; i < Cards.Instance.m_character.Count; i++) {
        if (Cards.Instance.m_character[i].prepare == 1) {
          who = i;
        }
      }
      return who;
    }
  }
  /// <summary>
  /// Builds rich text for the character at index ItemName by wrapping its name in a color tag whose
  /// value is the rarity string. For example, rarity purple and name X give
  /// &lt;color=purple&gt;X&lt;/color&gt;. Rarity strings must therefore be colour names that Unity
  /// rich text accepts, such as lime or cyan.
  /// </summary>
  string colorname() {
    return "<color=" + Cards.Instance.m_character[int.Parse(ItemName)].GetRarity + ">" +
           Cards.Instance.m_character[int.Parse(ItemName)].GetName + "</color>";
  }
  /// <summary>
  /// 使用（杂）
  /// </summary>
  public void UseAction() {
    // Only MapKind 0 entries can be used; for any other MapKind the method does nothing. isused
    // starts true, so an item is consumed unless a branch below clears it. The feed branch's early
    // return also skips consumption.
    if (MapKind == 0) {
      bool isused = true;
      // kind drives the first, category-based chain. The name switch further down runs afterwards
      // whatever the category was, so a category branch and a name case can both act on a single
      // use.
      string kind = Cards.Instance.m_item[int.Parse(ItemName)].GetKind;
      // Skill books: every catalogue skill whose name equals the book's name has its count raised
      // by one and is announced. If no name matches, nothing is learned, but the book is still
      // consumed because isused stays true.
      if (kind == "主动技能书" || kind == "被动技能书") {
        for (int i = 0; i < Cards.Instance.m_skill.Count; i++) {
          if (Cards.Instance.m_skill[i].GetName == Cards.Instance.m_item[int.Parse(ItemName)].GetName) {
            Cards.Instance.m_skill[i].GetNum += 1;
            Cards.Instance.InfoShow("学会技能：" + Cards.Instance.m_skill[i].GetName);
            GameManager.Instance.ShowMessage(Cards.Instance.m_skill[i].GetKind + Cards.Instance.m_skill[i].GetName +
                                             "已习得");
          }
        }
      } else if (kind == "书信") {
        // Letters open the book view, with the item's name as the content key, and isused is
        // cleared so they stay in the bag and can be opened again.
        MyBook.SetActive(true);
        isused = false;
        GameManager.Instance.BookContent(Cards.Instance.m_item[int.Parse(ItemName)].GetName);
      } else if (kind == "土系宠物蛋" || kind == "电系宠物蛋" || kind == "神秘系宠物蛋") { 
        // Eggs show a two-second progress prompt and start CreatePet with the same delay, so the
        // pet appears when the prompt ends. The egg itself is consumed immediately, before
        // hatching finishes.
        GameManager.Instance.OnProcess("孵化中", 2f);
        StartCoroutine(CreatePet(Cards.Instance.m_item[int.Parse(ItemName)].GetName, 2f));
      } else if (kind == "原料" || kind == "宝物" || kind == "礼物" || kind == "丹药" || kind == "特殊") {
        // These categories cannot be used from the bag. isused is cleared so the count is kept,
        // and the matching hint is chosen by kind after the name switch.
        isused = false;
      } else if (kind == "饲料") {
        // Feed needs a fighting pet, and whichpet returning -1 means there is none. In that case
        // the method returns here, before the name switch and before any count change.
        if (Battle.Instance.whichpet() == -1) {
          Cards.Instance.InfoShow("无出战宠物！");
          isused = false;
          return;
        }
        // effect is the hunger reduction for the four known feed names. For example, 0.15
        // subtracted from a pet at 0.5 leaves 0.35. An unlisted feed name leaves effect at 0, and
        // the feed is still consumed.
        float effect = 0;
        switch (Cards.Instance.m_item[int.Parse(ItemName)].GetName) {
          case "骨头饼干":
            effect = 0.1F;
            break;
          case "袋装小鱼干":
            effect = 0.15F;
            break;
          case "罐装蜂蜜":
            effect = 0.4F;
            break;
          case "宠物零食":
            effect = 0.6F;
            break;
        }
        Cards.Instance.mypet[Battle.Instance.whichpet()].GetHunger -= effect;
      }
      // Per-name effects on the fighting character found through WHO. Flat amounts are added
      // directly, and percentage ones cast the product to int. Buff and debuff fields are
      // fractions that StatsUpdate multiplies by 100, so 0.01 displays as 1%. A name that matches
      // no case changes nothing here but is still consumed if isused is true.
      switch (Cards.Instance.m_item[int.Parse(ItemName)].GetName) {
        #region 食物
        case "开了封的薯片":
          Cards.Instance.m_character[WHO].GetLife += 20;
          Cards.Instance.m_character[WHO].GetInternal += 20;
          Cards.Instance.m_character[WHO].GetDeBuff1 += 0.01F;
          break;
        case "咸鱼干":
          Cards.Instance.m_character[WHO].GetLife += 50;
          break;
        case "薯片":
          Cards.Instance.m_character[WHO].GetLife += 100;
          break;
        case "芬达":
          Cards.Instance.m_character[WHO].GetInternal += 50;
          break;
        case "酸奶":
          Cards.Instance.m_character[WHO].GetInternal += 100;
          break;
        case "炸串":
          // Percentage restore: 5% of the life limit, truncated. For example, GetLLimit 1234 gives
          // 61.7, so 61 is added.
          Cards.Instance.m_character[WHO].GetLife += (int) (Cards.Instance.m_character[WHO].GetLLimit * 0.05f);
          Cards.Instance.m_character[WHO].GetBuff3 += 0.01F;
          Cards.Instance.m_character[WHO].GetDeBuff1 += 0.02F;
          break;
        case "千层饼":
          Cards.Instance.m_character[WHO].GetLife += 30;
          Cards.Instance.m_character[WHO].GetInternal += 30;
          Cards.Instance.m_character[WHO].GetBuff2 += 0.01F;
          break;
        case "大锅饭":
          Cards.Instance.m_character[WHO].GetLife += 50;
          Cards.Instance.m_character[WHO].GetInternal += 50;
          Cards.Instance.m_character[WHO].GetBuff1 += 0.01F;
          break;
        case "兰州拉面":
          Cards.Instance.m_character[WHO].GetLife += 120;
          Cards.Instance.m_character[WHO].GetInternal += 120;
          Cards.Instance.m_character[WHO].GetBuff2 += 0.01F;
          break;
        case "啤酒":
          // Float Random.Range includes both ends, so the buff grows by 0.01 to 0.031 and the
          // debuff by 0.03 to 0.061.
          Cards.Instance.m_character[WHO].GetBuff3 += UnityEngine.Random.Range(0.01f, 0.031f);
          Cards.Instance.m_character[WHO].GetDeBuff3 += UnityEngine.Random.Range(0.03f, 0.061f);
          break;
        case "面包":
          Cards.Instance.m_character[WHO].GetLife += 300;
          Cards.Instance.m_character[WHO].GetBuff1 += 0.03F;
          break;
        case "麻辣烫":
          Cards.Instance.m_character[WHO].GetInternal += 300;
          Cards.Instance.m_character[WHO].GetBuff2 += 0.03F;
          Cards.Instance.m_character[WHO].GetDeBuff1 += 0.01F;
          break;
        case "炸鸡":
          Cards.Instance.m_character[WHO].GetLife += 450;
          Cards.Instance.m_character[WHO].GetBuff4 += 0.01F;
          Cards.Instance.m_character[WHO].GetDeBuff1 += 0.02F;
          break;
        case "炸薯条":
          Cards.Instance.m_character[WHO].GetInternal += 450;
          Cards.Instance.m_character[WHO].GetBuff4 += 0.01F;
          Cards.Instance.m_character[WHO].GetDeBuff1 += 0.02F;
          break;
        case "汉堡":
          Cards.Instance.m_character[WHO].GetLife += 500;
          Cards.Instance.m_character[WHO].GetInternal += 500;
          Cards.Instance.m_character[WHO].GetBuff1 += 0.03F;
          Cards.Instance.m_character[WHO].GetDeBuff1 += UnityEngine.Random.Range(0.02f, 0.041f);
          break;
        case "吃剩下的肉包子":
          Cards.Instance.m_character[WHO].GetLife += 400;
          Cards.Instance.m_character[WHO].GetInternal += 400;
          // Nested range: the inner call picks a lower bound between 0.01 and 0.03, and the outer
          // call picks between that bound and 0.051. Values near 0.01 are therefore rarer than
          // with a single flat range.
          Cards.Instance.m_character[WHO].GetDeBuff1 +=
            UnityEngine.Random.Range(UnityEngine.Random.Range(0.01f, 0.03f), 0.051f);
          break;
        case "咖啡":
          // Restores 10% of the internal limit, truncated. For example, GetILimit 875 gives 87.
          Cards.Instance.m_character[WHO].GetInternal += (int) (Cards.Instance.m_character[WHO].GetILimit * 0.1f);
          Cards.Instance.m_character[WHO].GetBuff5 += 0.03F;
          break;
        case "红酒":
          Cards.Instance.m_character[WHO].GetBuff3 += UnityEngine.Random.Range(0.02f, 0.041f);
          Cards.Instance.m_character[WHO].GetDeBuff3 += UnityEngine.Random.Range(0.02f, 0.041f);
          break;
        case "锅贴":
          Cards.Instance.m_character[WHO].GetLife += 600;
          Cards.Instance.m_character[WHO].GetBuff1 += 0.05F;
          break;
        case "狗来理肉包子":
          Cards.Instance.m_character[WHO].GetLife += 1000;
          Cards.Instance.m_character[WHO].GetInternal += 1000;
          break;
        case "烤过火的猪腰子":
          // Unlike the restoring cases, this one raises a limit and a base stat permanently
          // instead of the current pools.
          Cards.Instance.m_character[WHO].GetILimit += 100;
          Cards.Instance.m_character[WHO].GetForce += 1;
          break;
        case "威士忌":
          Cards.Instance.m_character[WHO].GetBuff3 += UnityEngine.Random.Range(0.04f, 0.061f);
          Cards.Instance.m_character[WHO].GetDeBuff3 += UnityEngine.Random.Range(0.02f, 0.051f);
          break;
        case "老山东鸡肉卷":
          Cards.Instance.m_character[WHO].GetInternal += (int) (Cards.Instance.m_character[WHO].GetILimit * 0.25f);
          Cards.Instance.m_character[WHO].GetLife += (int) (Cards.Instance.m_character[WHO].GetLLimit * 0.25f);
          Cards.Instance.m_character[WHO].GetBuff4 += 0.03F;
          break;
        case "茅台":
          Cards.Instance.m_character[WHO].GetBuff3 += UnityEngine.Random.Range(0.15f, 0.251f);
          Cards.Instance.m_character[WHO].GetDeBuff3 += 0.05F;
          break;
        case "公孙大娘的烤地瓜":
          Cards.Instance.m_character[WHO].GetLLimit += 200;
          Cards.Instance.m_character[WHO].GetStrength += 3;
          Cards.Instance.m_character[WHO].GetAttraction += 1;
          break;
        #endregion
        #region 药物
        case "山药":
          Cards.Instance.m_character[WHO].GetLife += 50;
          // Most medicine cases lower a debuff fraction. The two percentage-restore cases further
          // down raise DeBuff2 instead.
          Cards.Instance.m_character[WHO].GetDeBuff1 -= 0.02F;
          break;
        case "枸杞":
          Cards.Instance.m_character[WHO].GetInternal += 50;
          Cards.Instance.m_character[WHO].GetDeBuff2 -= 0.02F;
          break;
        case "朱砂":
          Cards.Instance.m_character[WHO].GetLife += (int) (Cards.Instance.m_character[WHO].GetLLimit * 0.02f);
          Cards.Instance.m_character[WHO].GetDeBuff2 += 0.02F;
          break;
        case "芒硝":
          Cards.Instance.m_character[WHO].GetInternal += (int) (Cards.Instance.m_character[WHO].GetILimit * 0.02f);
          Cards.Instance.m_character[WHO].GetDeBuff2 += 0.02F;
          break;
        case "铁观音茶叶":
          // Raises the life limit by 1% of itself, truncated. For example, 850 becomes 858 because
          // 8.5 truncates to 8.
          Cards.Instance.m_character[WHO].GetLLimit += (int) (Cards.Instance.m_character[WHO].GetLLimit * 0.01f);
          break;
        case "当归":
          Cards.Instance.m_character[WHO].GetLife += 200;
          Cards.Instance.m_character[WHO].GetDeBuff1 -= 0.04F;
          break;
        case "牛黄":
          Cards.Instance.m_character[WHO].GetInternal += 200;
          Cards.Instance.m_character[WHO].GetDeBuff2 -= 0.04F;
          break;
        case "丹参":
          Cards.Instance.m_character[WHO].GetLife += 500;
          Cards.Instance.m_character[WHO].GetDeBuff3 -= 0.03F;
          break;
        case "茯苓":
          Cards.Instance.m_character[WHO].GetInternal += 500;
          Cards.Instance.m_character[WHO].GetDeBuff3 -= 0.03F;
          break;
        case "鹿茸":
          Cards.Instance.m_character[WHO].GetILimit += 100;
          break;
        case "熊掌":
          Cards.Instance.m_character[WHO].GetStrength += 3;
          break;
        case "海参":
          Cards.Instance.m_character[WHO].GetLLimit += 50;
          break;
        case "人参":
          Cards.Instance.m_character[WHO].GetLLimit += 300;
          Cards.Instance.m_character[WHO].GetStrength += 10;
          break;
        case "虎鞭":
          Cards.Instance.m_character[WHO].GetForce += 15;
          break;
        case "千年灵芝":
          Cards.Instance.m_character[WHO].GetLLimit += 600;
          Cards.Instance.m_character[WHO].GetForce += 20;
          break;
        case "天山雪莲":
          Cards.Instance.m_character[WHO].GetILimit += 500;
          Cards.Instance.m_character[WHO].GetStrength += 20;
          break;
        #endregion
        #region 杂
        // Cases that only show a line of text still leave isused true, so the item is consumed
        // after its message appears.
        case "作弊神器":
          Cards.Instance.InfoShow("少年，你渴望力量吗？");
          break;
        case "手帕":
          Cards.Instance.InfoShow("你用手帕擤了擤鼻涕");
          break;
        case "电影票":
          Cards.Instance.InfoShow("哎呀，刚想起来自己没有女朋友，顿时没有了兴趣。");
          break;
        case "瘪瘪的钱包":
          // Money and package items show a one-second prompt and start RandomMoney or RandomItem
          // with a tier number. The reward arrives after a one-second wait, while the item is
          // consumed immediately. Setting isused here forces consumption even if the kind chain
          // above had cleared it.
          GameManager.Instance.OnProcess("翻钱中，勿扰", 1f);
          StartCoroutine(RandomMoney(0));
          isused = true;
          break;
        case "一沓皱纸包着的钞票":
          GameManager.Instance.OnProcess("翻钱中，勿扰", 1f);
          StartCoroutine(RandomMoney(1));
          isused = true;
          break;
        case "瘪瘪的包裹":
          GameManager.Instance.OnProcess("翻东西中", 1f);
          StartCoroutine(RandomItem(0));
          isused = true;
          break;
        case "u盘":
          Cards.Instance.InfoShow("你看了看u盘，里面仿佛藏着整个世界。");
          break;
        case "破旧的vovo手机":
          Cards.Instance.InfoShow("山寨机就是强！");
          break;
        case "鼓鼓的钱包":
          GameManager.Instance.OnProcess("翻钱中，勿扰", 1f);
          StartCoroutine(RandomMoney(2));
          isused = true;
          break;
        case "鼓鼓的包裹":
          GameManager.Instance.OnProcess("翻东西中", 1f);
          StartCoroutine(RandomItem(1));
          isused = true;
          break;
        case "大米手机":
          Cards.Instance.InfoShow("猴赛雷");
          break;
        case "二手笔记本":
          Cards.Instance.InfoShow("开机也忒慢了！");
          break;
        case "苹果电脑":
          Cards.Instance.InfoShow("I Have An Apple");
          break;
        case "花为手机":
          Cards.Instance.InfoShow("Honor！");
          break;
        case "游戏本":
          Cards.Instance.InfoShow("这后盖都能煎鸡蛋了");
          break;
        case "背包":
          GameManager.Instance.OnProcess("翻东西中", 1f);
          StartCoroutine(RandomItem(2));
          isused = true;
          break;
        case "彩票":
          GameManager.Instance.OnProcess("开奖中，勿扰", 1f);
          StartCoroutine(RandomMoney(3));
          isused = true;
          break;
        case "刮刮乐":
          GameManager.Instance.OnProcess("刮奖中，勿扰", 1f);
          StartCoroutine(RandomMoney(4));
          isused = true;
          break;
        case "大乐透":
          GameManager.Instance.OnProcess("等天上掉馅饼中，勿扰", 1f);
          StartCoroutine(RandomMoney(5));
          isused = true;
          break;
          #endregion
      }
      // Consumption and the list rebuild happen only when isused is still true. Otherwise a hint
      // is chosen by kind, and kinds with no hint, such as letters, show no message.
      if (isused) {
        Cards.Instance.m_item[int.Parse(ItemName)].GetNum -= 1;
        ShowUI.Instance.CreateItem(ShowUI.Instance.presentpanel);
      } else {
        if (kind == "丹药") {
          Cards.Instance.InfoShow("此物品只能在战斗中使用！");
        } else if (kind == "原料") {
          Cards.Instance.InfoShow("此物品只能在烹饪中使用！");
        } else if (kind == "礼物") {
          Cards.Instance.InfoShow("此物品只能在送礼中使用！");
        } else if (kind == "宝物" || kind == "特殊") {
          Cards.Instance.InfoShow("此物品不可使用！");
        }
      }
    }
  }
  /// <summary>
  /// Coroutine that waits one second, picks an amount for the given tier and adds it to MyMoney
  /// with a message. Int Random.Range excludes its maximum, so in tier 0 the innermost call gives
  /// 500 to 1002, the middle call 250 up to 1001, and the outer call 50 up to 1000. The nesting
  /// pulls results toward the low end. An unknown tier leaves num at 0 and still reports a gain of
  /// 0.
  /// </summary>
  IEnumerator RandomMoney(int kind) {
    yield return new WaitForSeconds(1f);
    int num = 0;
    switch (kind) {
      case 0:
        num = UnityEngine.Random.Range(50, UnityEngine.Random.Range(250, UnityEngine.Random.Range(500, 1003)));
        break;
      case 1:
        num = 50000;
        break;
      case 2:
        // Same nesting as tier 0: the innermost call gives 10000 to 20002, and the final result
        // falls between 500 and 20000.
        num = UnityEngine.Random.Range(500, UnityEngine.Random.Range(5000, UnityEngine.Random.Range(10000, 20003)));
        break;
      case 3:
        // The thresholds are cumulative from the rarest prize. r below 0.00005 pays 5,000,000,
        // below 0.0005 pays 500,000, below 0.001 pays 50,000, below 0.05 pays 5,000, and below
        // 0.35 pays 100. An r of 0.35 or more pays nothing, which is about 65% of draws. The float
        // roll can also return exactly 1, which pays nothing.
        float r = UnityEngine.Random.Range(0f, 1f);
        if (r < 0.00005f) {
          num = 5000000;
        } else if (r < 0.0005f) {
          num = 500000;
        } else if (r < 0.001f) {
          num = 50000;
        } else if (r < 0.05f) {
          num = 5000;
        } else if (r < 0.35f) {
          num = 100;
        }
        break;
      case 4:
        // Same cumulative layout as tier 3. For example, r = 0.15 fails the first four tests and
        // pays 500. Draws at 0.6 or above, about 40%, pay nothing.
        float r1 = UnityEngine.Random.Range(0f, 1f);
        if (r1 < 0.001f) {
          num = 50000;
        } else if (r1 < 0.01f) {
          num = 10000;
        } else if (r1 < 0.05f) {
          num = 5000;
        } else if (r1 < 0.1f) {
          num = 1000;
        } else if (r1 < 0.2f) {
          num = 500;
        } else if (r1 < 0.6f) {
          num = 100;
        }
        break;
      case 5:
        // Only r below 0.005 wins anything, so roughly 99.5% of draws pay 0.
        float r2 = UnityEngine.Random.Range(0f, 1f);
        if (r2 < 0.000001f) {
          num = 50000000;
        } else if (r2 < 0.00001f) {
          num = 5000000;
        } else if (r2 < 0.0001f) {
          num = 500000;
        } else if (r2 < 0.005f) {
          num = 100000;
        }
        break;
    }
    // The message and the money change come after the wait, so the progress prompt shown by
    // UseAction covers the delay.
    Cards.Instance.InfoShow("你获得了" + num + "金钱");
    Cards.Instance.MyMoney += num;
  }
  /// <summary>
  /// Coroutine that grants random consumables after one second. tmp collects catalogue indices
  /// whose m_kind is one of four categories, and each draw picks uniformly from them, so the same
  /// item can come up more than once. Tier 0 gives one item and tier 1 one to three. Tier 2 gives
  /// two to five, because the inner Range(2, 4) returns 2 or 3 as the lower bound of Range(x, 6).
  /// </summary>
  IEnumerator RandomItem(int kind) {
    yield return new WaitForSeconds(1f);
    int itemnum = 0;
    List<int> tmp = new List<int>();
    for (int i = 0; i < Cards.Instance.m_item.Count; i++) {
      if (Cards.Instance.m_item[i].m_kind == "食物" || Cards.Instance.m_item[i].m_kind == "药材" ||
          Cards.Instance.m_item[i].m_kind == "丹药" || Cards.Instance.m_item[i].m_kind == "饲料") { 
        tmp.Add(i);
      }
    }
    int num = 0;
    switch (kind) {
      case 0:
        num = 1;
        break;
      case 1:
        num = UnityEngine.Random.Range(1, 4);
        break;
      case 2:
        num = UnityEngine.Random.Range(UnityEngine.Random.Range(2, 4), 6);
        break;

    }
    for (int i = 0; i < num; i++) {
      itemnum = tmp[UnityEngine.Random.Range(0, tmp.Count)];
      Cards.Instance.InfoShow("你获得了" + Cards.Instance.m_item[itemnum].m_name);
      Cards.Instance.m_item[itemnum].m_num += 1;
    }
  }
  /// <summary>
  /// Rolls rate from 0 to 99 and picks petrarity from petraritys, where a is the number of tiers
  /// that can come up. For a = 4: 0-29 gives entry 0 (30%), 30-64 entry 1 (35%), 65-84 entry 2
  /// (20%), and 85-99 entry 3 (15%). petraritys needs at least a entries, and its strings must
  /// match the rarity names CreatePet switches on. An a outside 2 to 6 leaves petrarity as it was.
  /// </summary>
  void WhatRate(int a) {
    rate = UnityEngine.Random.Range(0, 100);
    switch (a) {
      case 2:
        if (rate < 65) {
          petrarity = petraritys[0];
        } else {
          petrarity = petraritys[1];
        }
        break;
      case 3:
        if (rate < 40) {
          petrarity = petraritys[0];
        } else if (rate >= 40 && rate < 75) {
          petrarity = petraritys[1];
        } else {
          petrarity = petraritys[2];
        }
        break;
      case 4:
        if (rate < 30) {
          petrarity = petraritys[0];
        } else if (rate >= 30 && rate < 65) {
          petrarity = petraritys[1];
        } else if (rate >= 65 && rate < 85) {
          petrarity = petraritys[2];
        } else {
          petrarity = petraritys[3];
        }
        break;
      case 5:
        if (rate < 20) {
          petrarity = petraritys[0];
        } else if (rate >= 20 && rate < 45) {
          petrarity = petraritys[1];
        } else if (rate >= 45 && rate < 75) {
          petrarity = petraritys[2];
        } else if (rate >= 75 && rate < 90) {
          petrarity = petraritys[3];
        } else {
          petrarity = petraritys[4];
        }
        break;
      case 6:
        if (rate < 15) {
          petrarity = petraritys[0];
        } else if (rate >= 15 && rate < 35) {
          petrarity = petraritys[1];
        } else if (rate >= 35 && rate < 55) {
          petrarity = petraritys[2];
        } else if (rate >= 55 && rate < 75) {
          petrarity = petraritys[3];
        } else if (rate >= 75 && rate < 90) {
          petrarity = petraritys[4];
        } else {
          petrarity = petraritys[5];
        }
        break;
    }
  }
  /// <summary>
  /// Coroutine that waits time seconds, then hatches the egg selected through ItemName. Each
  /// species has two egg names, and the egg name gives both the species and the tier count passed
  /// to WhatRate. The rolled rarity adds a random attack bonus and tints ShowCard. The card gets an
  /// element sprite and a rich-text label, and a new Pet is appended to mypet.
  /// </summary>
  IEnumerator CreatePet(string a, float time) {
    yield return new WaitForSeconds(time);
    string pet = string.Empty;
    switch (Cards.Instance.m_item[int.Parse(ItemName)].GetName) {
      case "田园猫（初级）":
        pet = "田园猫";
        WhatRate(2);
        break;
      case "田园猫（高级）":
        pet = "田园猫";
        WhatRate(3);
        break;
      case "仓鼠（初级）":
        pet = "仓鼠";
        WhatRate(3);
        break;
      case "仓鼠（高级）":
        pet = "仓鼠";
        WhatRate(5);
        break;
      case "橘猫（初级）":
        pet = "橘猫";
        WhatRate(3);
        break;
      case "橘猫（高级）":
        pet = "橘猫";
        WhatRate(5);
        break;
      case "熊二愣（初级）":
        pet = "熊二愣";
        WhatRate(4);
        break;
      case "熊二愣（高级）":
        pet = "熊二愣";
        WhatRate(6);
        break;
      case "杨教授（初级）":
        pet = "杨教授";
        WhatRate(2);
        break;
      case "杨教授（高级）":
        pet = "杨教授";
        WhatRate(3);
        break;
      case "哈士奇（初级）":
        pet = "哈士奇";
        WhatRate(3);
        break;
      case "哈士奇（高级）":
        pet = "哈士奇";
        WhatRate(5);
        break;
      case "皮卡丘（初级）":
        pet = "皮卡丘";
        WhatRate(4);
        break;
      case "皮卡丘（高级）":
        pet = "皮卡丘";
        WhatRate(6);
        break;
      case "葫芦娃（初级）":
        pet = "葫芦娃";
        WhatRate(4);
        break;
      case "葫芦娃（高级）":
        pet = "葫芦娃";
        WhatRate(6);
        break;
      case "六耳猕猴（初级）":
        pet = "六耳猕猴";
        WhatRate(2);
        break;
      case "六耳猕猴（高级）":
        pet = "六耳猕猴";
        WhatRate(4);
        break;
      case "凹凸曼（初级）":
        pet = "凹凸曼";
        WhatRate(3);
        break;
      case "凹凸曼（高级）":
        pet = "凹凸曼";
        WhatRate(5);
        break;
      case "汽车人（初级）":
        pet = "汽车人";
        WhatRate(4);
        break;
      case "汽车人（高级）":
        pet = "汽车人";
        WhatRate(6);
        break;
      case "夺子姐（初级）":
        pet = "夺子姐";
        WhatRate(4);
        break;
      case "夺子姐（高级）":
        pet = "夺子姐";
        WhatRate(6);
        break;
    }
    // The species is looked up in m_pet by exact name, keeping the last match. If the egg name was
    // unlisted, pet stays empty, num stays 0, and the first catalogue pet supplies the stats.
    int num = 0;
    for (int i = 0; i < Cards.Instance.m_pet.Count; i++) {
      if (Cards.Instance.m_pet[i].GetName == pet) {
        num = i;
      }
    }
    int attack = Cards.Instance.m_pet[num].m_attack;
    // Bonus ranges exclude their maximum: white adds 0-4, lime 5-9, cyan 7-14, purple 10-19, red
    // 15-39, orange 20-79. The card tint uses Unity Color constants, so purple shows as magenta
    // and orange as yellow.
    switch (petrarity) {
      case "white":
        attack += UnityEngine.Random.Range(0, 5);
        ShowCard.GetComponent<Image>().color = Color.white;
        break;
      case "lime":
        attack += UnityEngine.Random.Range(5, 10);
        ShowCard.GetComponent<Image>().color = Color.green;
        break;
      case "cyan":
        attack += UnityEngine.Random.Range(7, 15);
        ShowCard.GetComponent<Image>().color = Color.cyan;
        break;
      case "purple":
        attack += UnityEngine.Random.Range(10, 20);
        ShowCard.GetComponent<Image>().color = Color.magenta;
        break;
      case "red":
        attack += UnityEngine.Random.Range(15, 40);
        ShowCard.GetComponent<Image>().color = Color.red;
        break;
      case "orange":
        attack += UnityEngine.Random.Range(20, 80);
        ShowCard.GetComponent<Image>().color = Color.yellow;
        break;
    }

    ShowCard.SetActive(true);
    string petpicture = string.Empty;
    // The element kind picks the sprite suffix, giving Pet plus Electric, Soil or Mystery. An
    // unlisted kind leaves the suffix empty, so the asset path is just Pet.
    switch(Cards.Instance.m_pet[num].m_kind) {
        case "电系":
            petpicture = "Electric";
            break;
        case "土系":
            petpicture = "Soil";
            break;
        case "神秘系":
            petpicture = "Mystery";
            break;
    }
    // Child 1 of ShowCard must hold the picture at child 0 and the label at child 1. Reordering
    // the card's children breaks both paths.
    ShowCard.transform.GetChild(1).GetChild(0).GetComponent<Image>().sprite = (Sprite) Resources.Load("Pet"+ petpicture, typeof(Sprite));
    ShowCard.transform.GetChild(1).GetChild(1).GetComponent<Text>().text = "<color=" + petrarity + ">" + pet + "</color>\n\n攻击力：" + attack;
    // The new pet copies the catalogue kind, description and skill, takes the rolled rarity and
    // attack, and passes 0f, 0 and 0 for the remaining arguments. Because it is appended, its
    // index in mypet equals the previous count.
    Cards.Instance.mypet.Add(new Pet(pet, Cards.Instance.m_pet[num].m_kind, petrarity, Cards.Instance.m_pet[num].m_description,
        attack, 0f, 0, Cards.Instance.m_pet[num].m_skill, 0));
  }
  /// <summary>
  /// Maps the element kind of the owned pet at index ItemName to a sprite suffix. Any kind other
  /// than the two tested falls through to Mystery.
  /// </summary>
  public string WhichPet() {
    string petpicture = string.Empty;
    if (Cards.Instance.mypet[int.Parse(ItemName)].m_kind == "电系") {
      petpicture = "Electric";
    } else if (Cards.Instance.mypet[int.Parse(ItemName)].m_kind == "土系") {
      petpicture = "Soil";
    } else {
      petpicture = "Mystery";
    }
    return petpicture;
  }
  /// <summary>
  /// Looks up a skill by exact name, keeping the last match, and returns it wrapped in its rarity
  /// colour. An unknown or empty name returns an empty string, so blank NPC skill slots add nothing
  /// between the separating spaces in ViewAction.
  /// </summary>
  string colorskill(string a) {
    int id = -1;
    for (int i = 0; i < Cards.Instance.m_skill.Count; i++) {
      if (Cards.Instance.m_skill[i].m_name == a) {
        id = i;
      }
    }
    if (id == -1) {
      return string.Empty;
    } else {
      return "<color=" + Cards.Instance.m_skill[id].m_rarity + ">" + Cards.Instance.m_skill[id].m_name + "</color>";
    }
  }
  /// <summary>
  /// 查看
  /// </summary>
  public void ViewAction() {
    // Opens the description panel and fills it for the entry type given by MapKind. Children 4 to
    // 8 are blanked first, so any field a branch does not set shows nothing instead of stale text.
    // Best fit on child 7 is reset because only the equipment branch turns it on. Child 3 is the
    // picture, loaded from Resources by a type prefix plus an index or name.
    PanelDescription.SetActive(true);
    for (int i = 4; i < 9; i++) {
      PanelDescription.transform.GetChild(i).GetComponent<Text>().text = string.Empty;
    }
    PanelDescription.transform.GetChild(7).GetComponent<Text>().resizeTextForBestFit = false;
    // MapKind 0, 8, 9 and 14 all index m_item and share one layout; TradeAction sets 8 and
    // GiftAction sets 9. The sprite path is Item followed by the raw ItemName string.
    if (MapKind == 0 || MapKind == 8 || MapKind == 9 || MapKind == 14) { //物品
      PanelDescription.transform.GetChild(3).GetComponent<Image>().sprite =
        (Sprite) Resources.Load("Item" + ItemName, typeof(Sprite));
      PanelDescription.transform.GetChild(4).GetComponent<Text>().text = "名称：" + "<color=" +
                                                                         Cards.Instance.m_item[int.Parse(ItemName)].GetRarity +
                                                                         ">" +
                                                                         Cards.Instance.m_item[int.Parse(ItemName)].GetName +
                                                                         "</color>";
      PanelDescription.transform.GetChild(5).GetComponent<Text>().text = "种类：" +
                                                                         Cards.Instance.m_item[int.Parse(ItemName)].GetKind;
      PanelDescription.transform.GetChild(6).GetComponent<Text>().text = "描述：" +
                                                                         Cards.Instance.m_item[int.Parse(ItemName)].GetDescription;
      PanelDescription.transform.GetChild(7).GetComponent<Text>().text = "效果：" +
                                                                         Cards.Instance.m_item[int.Parse(ItemName)].GetEffect;
      PanelDescription.transform.GetChild(8).GetComponent<Text>().text = "购买价格：" +
                                                                         Cards.Instance.m_item[int.Parse(ItemName)].GetPrice +
                                                                         "\n" +
                                                                         "售卖价格：" +
                                                                         Cards.Instance.m_item[int.Parse(ItemName)].GetValue;
    } else if (MapKind == 1) { //人物
      // The character picture is Character followed by the string WhatSex returns. SkillUse
      // compares the same call with Female and Male.
      PanelDescription.transform.GetChild(3).GetComponent<Image>().sprite =
        (Sprite) Resources.Load("Character" + ShowUI.Instance.WhatSex(int.Parse(ItemName)), typeof(Sprite));
      PanelDescription.transform.GetChild(4).GetComponent<Text>().text = "名称：" + colorname();
      PanelDescription.transform.GetChild(5).GetComponent<Text>().text = "院系：" +
                                                                         Cards.Instance.m_character[int.Parse(ItemName)].GetMajor;
      PanelDescription.transform.GetChild(6).GetComponent<Text>().text = "描述：" +
                                                                         Cards.Instance.m_character[int.Parse(ItemName)].GetDescription;
    } else if (MapKind == 2) { //技能
      PanelDescription.transform.GetChild(3).GetComponent<Image>().sprite =
        (Sprite) Resources.Load("Skill" + ItemName, typeof(Sprite));
      PanelDescription.transform.GetChild(4).GetComponent<Text>().text = "名称：" + "<color=" +
                                                                         Cards.Instance.m_skill[int.Parse(ItemName)].GetRarity +
                                                                         ">" +
                                                                         Cards.Instance.m_skill[int.Parse(ItemName)].GetName +
                                                                         "</color>";
      PanelDescription.transform.GetChild(5).GetComponent<Text>().text = "种类：" +
                                                                         Cards.Instance.m_skill[int.Parse(ItemName)].GetKind;
      PanelDescription.transform.GetChild(6).GetComponent<Text>().text = "派系：" +
                                                                         Cards.Instance.m_skill[int.Parse(ItemName)].GetSType;
      PanelDescription.transform.GetChild(7).GetComponent<Text>().text = "效果：" +
                                                                         Cards.Instance.m_skill[int.Parse(ItemName)].GetEffect;
      PanelDescription.transform.GetChild(8).GetComponent<Text>().text = "限制：" +
                                                                         Cards.Instance.m_skill[int.Parse(ItemName)].m_limit;
    } else if (MapKind == 3) { //装备技能
      // Equipped skills: ItemName is passed to ShowUI.Instance.WhatSkill, and the returned index
      // serves both as the sprite number and as the m_skill index. Child 8 stays blank.
      PanelDescription.transform.GetChild(3).GetComponent<Image>().sprite =
        (Sprite) Resources.Load("Skill" + ShowUI.Instance.WhatSkill(ItemName), typeof(Sprite));
      PanelDescription.transform.GetChild(4).GetComponent<Text>().text = "名称：" + "<color=" +
                                                                         Cards.Instance.m_skill[ShowUI.Instance.WhatSkill(ItemName)]
                                                                           .GetRarity + ">" +
                                                                         Cards.Instance.m_skill[ShowUI.Instance.WhatSkill(ItemName)]
                                                                           .GetName + "</color>";
      PanelDescription.transform.GetChild(5).GetComponent<Text>().text = "种类：" +
                                                                         Cards.Instance.m_skill[ShowUI.Instance.WhatSkill(ItemName)]
                                                                           .GetKind;
      PanelDescription.transform.GetChild(6).GetComponent<Text>().text = "派系：" +
                                                                         Cards.Instance.m_skill[ShowUI.Instance.WhatSkill(ItemName)]
                                                                           .GetSType;
      PanelDescription.transform.GetChild(7).GetComponent<Text>().text = "效果：" +
                                                                         Cards.Instance.m_skill[ShowUI.Instance.WhatSkill(ItemName)]
                                                                           .GetEffect;
    } else if (MapKind == 4) { //装备
      // Owned equipment has no picture number of its own. The catalogue m_equipment is therefore
      // searched by name, keeping the last match or 0 if none matches, and that index names the
      // sprite.
      int pic = 0;
      for (int i = 0; i < Cards.Instance.m_equipment.Count; i++) {
        if (Cards.Instance.m_equipment[i].GetName == Cards.Instance.myequip[int.Parse(ItemName)].GetName) {
          pic = i;
        }
      }
      PanelDescription.transform.GetChild(3).GetComponent<Image>().sprite =
        (Sprite) Resources.Load("Equipment" + pic, typeof(Sprite));
      PanelDescription.transform.GetChild(4).GetComponent<Text>().text = "名称：" + "<color=" +
                                                                         Cards.Instance.myequip[int.Parse(ItemName)].GetRarity + ">" +
                                                                         Cards.Instance.myequip[int.Parse(ItemName)].GetName +
                                                                         "</color>";
      PanelDescription.transform.GetChild(5).GetComponent<Text>().text = "种类：" +
                                                                         Cards.Instance.myequip[int.Parse(ItemName)].GetKind + " 类别：" +
                                                                         Cards.Instance.myequip[int.Parse(ItemName)].GetEType;
      PanelDescription.transform.GetChild(6).GetComponent<Text>().text = "描述：" +
                                                                         Cards.Instance.myequip[int.Parse(ItemName)].GetDescription +
                                                                         "\n" +
                                                                         "等级：" +
                                                                         Cards.Instance.myequip[int.Parse(ItemName)].GetLimitLevel +
                                                                         " 限制角色：" +
                                                                         Cards.Instance.myequip[int.Parse(ItemName)].GetLimitPeople;
      PanelDescription.transform.GetChild(7).GetComponent<Text>().text = "效果：" +
                                                                         Cards.Instance.myequip[int.Parse(ItemName)].GetEffect;
      PanelDescription.transform.GetChild(8).GetComponent<Text>().text = "售卖价格：" +
                                                                         Cards.Instance.myequip[int.Parse(ItemName)].GetSellPrice;
      // Best fit is turned on for this branch only; the reset at the top of the method turns it
      // off again for later views.
      PanelDescription.transform.GetChild(7).GetComponent<Text>().resizeTextForBestFit = true;
    } else if (MapKind == 7) { //NPC
      // NPCs always use the CharacterMale sprite and show their feeling plus up to four coloured
      // skill names.
      PanelDescription.transform.GetChild(3).GetComponent<Image>().sprite =
        (Sprite) Resources.Load("CharacterMale", typeof(Sprite));
      PanelDescription.transform.GetChild(4).GetComponent<Text>().text = "名称：" + Cards.Instance.m_npc[int.Parse(ItemName)].GetName;
      PanelDescription.transform.GetChild(5).GetComponent<Text>().text = "种类：" + Cards.Instance.m_npc[int.Parse(ItemName)].GetKind;
      PanelDescription.transform.GetChild(6).GetComponent<Text>().text = "描述：" +
                                                                         Cards.Instance.m_npc[int.Parse(ItemName)].GetDescription;
      PanelDescription.transform.GetChild(7).GetComponent<Text>().text = "好感度：" + Cards.Instance.m_npc[int.Parse(ItemName)].GetFeeling +
                                                                         "\n" +
                                                                         "技能：" + colorskill(Cards.Instance.m_npc[int.Parse(ItemName)].skill1)
                                                                         + " " +
                                                                         colorskill(Cards.Instance.m_npc[int.Parse(ItemName)].skill2) +
                                                                         " " +
                                                                         colorskill(Cards.Instance.m_npc[int.Parse(ItemName)].skill3) +
                                                                         " " +
                                                                         colorskill(Cards.Instance.m_npc[int.Parse(ItemName)].skill4);
    } else if (MapKind == 10) { //偷窃
      // In the steal view, ItemName is either item1 or the other slot, choosing between the names
      // ShowUI holds in it1 and it2. WhatItem turns that name into an m_item index.
      int view = 0;
      if (ItemName == "item1") {
        view = ShowUI.Instance.WhatItem(ShowUI.Instance.it1);
      } else {
        view = ShowUI.Instance.WhatItem(ShowUI.Instance.it2);
      }
      PanelDescription.transform.GetChild(3).GetComponent<Image>().sprite =
        (Sprite) Resources.Load("Item" + view, typeof(Sprite));
      PanelDescription.transform.GetChild(4).GetComponent<Text>().text = "名称：" + "<color=" +
                                                                         Cards.Instance.m_item[view].GetRarity + ">" +
                                                                         Cards.Instance.m_item[view].GetName + "</color>";
      PanelDescription.transform.GetChild(5).GetComponent<Text>().text = "种类：" +
                                                                         Cards.Instance.m_item[view].GetKind;
      PanelDescription.transform.GetChild(6).GetComponent<Text>().text = "描述：" +
                                                                         Cards.Instance.m_item[view].GetDescription;
      PanelDescription.transform.GetChild(7).GetComponent<Text>().text = "效果：" +
                                                                         Cards.Instance.m_item[view].GetEffect;
      PanelDescription.transform.GetChild(8).GetComponent<Text>().text = "购买价格：" +
                                                                         Cards.Instance.m_item[view].GetPrice + "\n" +
                                                                         "售卖价格：" +
                                                                         Cards.Instance.m_item[view].GetValue;
    } else if (MapKind == 11) { //宠物
      PanelDescription.transform.GetChild(3).GetComponent<Image>().sprite =
        (Sprite) Resources.Load("Pet" + WhichPet(), typeof(Sprite));
      PanelDescription.transform.GetChild(4).GetComponent<Text>().text = "名称：" + "<color=" +
                                                                         Cards.Instance.mypet[int.Parse(ItemName)].GetRarity + ">" +
                                                                         Cards.Instance.mypet[int.Parse(ItemName)].GetName + "</color>";
      // Hunger is stored as a fraction and shown multiplied by 100, so 0.35 displays as 35%.
      PanelDescription.transform.GetChild(5).GetComponent<Text>().text = "种类：" + Cards.Instance.mypet[int.Parse(ItemName)].GetKind +
                                                                         "饥饿：" + Cards.Instance.mypet[int.Parse(ItemName)].m_hunger * 100+"%";
      PanelDescription.transform.GetChild(6).GetComponent<Text>().text = "描述：" +
                                                                         Cards.Instance.mypet[int.Parse(ItemName)].GetDescription;
      PanelDescription.transform.GetChild(7).GetComponent<Text>().text = "技能：" +
                                                                         Cards.Instance.mypet[int.Parse(ItemName)].m_skill;
      PanelDescription.transform.GetChild(8).GetComponent<Text>().text = "等级：" + Cards.Instance.mypet[int.Parse(ItemName)].m_level;
    } else if (MapKind == 12) { //宝物
      // Treasure has no kind line, so child 5 keeps the empty text from the reset at the top.
      PanelDescription.transform.GetChild(3).GetComponent<Image>().sprite =
        (Sprite) Resources.Load("Treasure" + ItemName, typeof(Sprite));
      PanelDescription.transform.GetChild(4).GetComponent<Text>().text = "名称：" + "<color=" +
                                                                         Cards.Instance.m_treasure[int.Parse(ItemName)].m_rarity + ">" +
                                                                         Cards.Instance.m_treasure[int.Parse(ItemName)].m_name +
                                                                         "</color>";
      PanelDescription.transform.GetChild(6).GetComponent<Text>().text = "描述：" +
                                                                         Cards.Instance.m_treasure[int.Parse(ItemName)].m_description;
      PanelDescription.transform.GetChild(7).GetComponent<Text>().text = "效果：" +
                                                                         Cards.Instance.m_treasure[int.Parse(ItemName)].m_effect;
    }
  }
  /// <summary>
  /// 售卖
  /// </summary>
  public void SellAction() {
    // Opens the sell panel with the slider running from 0 to the stacked count of
    // m_item[ItemName], and zeroes the count and total labels. Update then keeps those labels in
    // step through SellNum. For equipment (MapKind 4), the slider and both labels are hidden and
    // the prompt becomes a yes/no question, so SellConfim sells the single piece.
    GameManager.Instance.PanelSell.SetActive(true);
    GameManager.Instance.PanelSell.transform.GetChild(0).GetComponent<Text>().text = "请选择要出售的数量：";
    for (int i = 1; i < 4; i++) {
      GameManager.Instance.PanelSell.transform.GetChild(i).gameObject.SetActive(true);
    }
    GameManager.Instance.PanelSell.transform.GetChild(1).GetComponent<Slider>().maxValue =
      Cards.Instance.m_item[int.Parse(ItemName)].m_num;
    GameManager.Instance.PanelSell.transform.GetChild(1).GetComponent<Slider>().value = 0;
    GameManager.Instance.PanelSell.transform.GetChild(2).GetComponent<Text>().text = "0";
    GameManager.Instance.PanelSell.transform.GetChild(3).GetComponent<Text>().text = "总售价：" + 0;
    if (MapKind == 4) { //装备
      GameManager.Instance.PanelSell.transform.GetChild(0).GetComponent<Text>().text = "确定要出售吗？";
      for (int i = 1; i < 4; i++) {
        GameManager.Instance.PanelSell.transform.GetChild(i).gameObject.SetActive(false);
      }
    }
  }
  /// <summary>
  /// Writes the slider value and the total, which is the slider value times the item's m_value. For
  /// example, a slider at 3 with m_value 25 shows 75.
  /// </summary>
  void SellNum() {
    GameManager.Instance.PanelSell.transform.GetChild(2).GetComponent<Text>().text = "" + GameManager.Instance.PanelSell.transform.GetChild(1).GetComponent<Slider>().value;
    GameManager.Instance.PanelSell.transform.GetChild(3).GetComponent<Text>().text = "总售价：" + GameManager.Instance.PanelSell.transform.GetChild(1).GetComponent<Slider>().value * Cards.Instance.m_item[int.Parse(ItemName)].m_value;
  }
  /// <summary>
  /// Stack items: MyMoney rises by the slider value times m_value and the count falls by the slider
  /// value, each cast to int. A slider left at 0 sells nothing but still closes the panel.
  /// </summary>
  public void SellConfim() {
    if (MapKind == 0) {
      Cards.Instance.MyMoney +=
        (int) (GameManager.Instance.PanelSell.transform.GetChild(1).GetComponent<Slider>().value * Cards.Instance.m_item[int.Parse(ItemName)].m_value);
      Cards.Instance.m_item[int.Parse(ItemName)].GetNum -= (int) GameManager.Instance.PanelSell.transform.GetChild(1).GetComponent<Slider>().value;
    } else if (MapKind == 4) { //装备
      // Equipment sale is refused while any character holds this index in one of its six slots.
      // Otherwise every slot index above the sold one is decreased by one before RemoveAt shifts
      // the list. For example, selling index 3 turns an equipped 5 into 4, so it still points at
      // the same piece. Slots at -1 or below 3 are untouched.
      int id = int.Parse(ItemName);
      if (Cards.Instance.m_character.Exists(c => id == c.weapon || id == c.head ||
          id == c.cloth || id == c.hands ||
          id == c.pants || id == c.shoes)) {
        Cards.Instance.InfoShow("此物品正在装备，无法出售！");
      } else {
        for (int i = 0; i < Cards.Instance.m_character.Count; i++) {
          if (Cards.Instance.m_character[i].weapon > int.Parse(ItemName)) {
            Cards.Instance.m_character[i].weapon -= 1;
          }
          if (Cards.Instance.m_character[i].head > int.Parse(ItemName)) {
            Cards.Instance.m_character[i].head -= 1;
          }
          if (Cards.Instance.m_character[i].cloth > int.Parse(ItemName)) {
            Cards.Instance.m_character[i].cloth -= 1;
          }
          if (Cards.Instance.m_character[i].hands > int.Parse(ItemName)) {
            Cards.Instance.m_character[i].hands -= 1;
          }
          if (Cards.Instance.m_character[i].pants > int.Parse(ItemName)) {
            Cards.Instance.m_character[i].pants -= 1;
          }
          if (Cards.Instance.m_character[i].shoes > int.Parse(ItemName)) {
            Cards.Instance.m_character[i].shoes -= 1;
          }
        }
        // m_sellprice must be read before RemoveAt, because after the removal the same index names
        // the next piece.
        Cards.Instance.MyMoney += Cards.Instance.myequip[int.Parse(ItemName)].m_sellprice;
        Cards.Instance.myequip.RemoveAt(int.Parse(ItemName));
      }
    }
    // Closes the panel and rebuilds the current list in every case, including a refused equipment
    // sale.
    GameManager.Instance.PanelSell.SetActive(false);
    ShowUI.Instance.CreateItem(ShowUI.Instance.presentpanel);
  }
  /// <summary>
  /// 丢弃
  /// </summary>
  public void DropAction() {
    // Opens the drop panel through DropShow and clears the number field. Equipment, pets and
    // treasures (MapKind 4, 11, 12) drop a single entry, so for them the field is hidden and the
    // prompt asks for confirmation instead.
    GameManager.Instance.DropShow();
    GameManager.Instance.PanelDrop.transform.GetChild(0).GetComponent<Text>().text = "请选择要丢弃的数量：";
    GameManager.Instance.PanelDrop.transform.GetChild(1).gameObject.SetActive(true);
    GameManager.Instance.PanelDrop.transform.GetChild(1).GetComponent<InputField>().text = string.Empty;
    if (MapKind == 4 || MapKind == 11 || MapKind == 12) { //装备
      GameManager.Instance.PanelDrop.transform.GetChild(0).GetComponent<Text>().text = "确定要丢弃吗？";
      GameManager.Instance.PanelDrop.transform.GetChild(1).gameObject.SetActive(false);
    }
  }
  public void DropConfim() {
    // A stack drop needs a non-empty field that parses as a positive int no larger than the count.
    // With 5 held, 5 is accepted and leaves 0, while 6 or 0 shows the invalid-number hint. Only a
    // valid drop calls DropShow again and rebuilds the list.
    if (MapKind == 0) {
      if (GameManager.Instance.PanelDrop.transform.GetChild(1).GetComponent<InputField>().text != string.Empty) {
        int n;
        if (int.TryParse(GameManager.Instance.PanelDrop.transform.GetChild(1).GetComponent<InputField>().text, out n) && n > 0 &&
            Cards.Instance.m_item[int.Parse(ItemName)].GetNum - n >= 0) {
          Cards.Instance.m_item[int.Parse(ItemName)].GetNum -= n;
          GameManager.Instance.DropShow();
          ShowUI.Instance.CreateItem(ShowUI.Instance.presentpanel);
        } else {
          Cards.Instance.InfoShow("请输入有效数字！");
        }
      } else {
        Cards.Instance.InfoShow("请输入数字！");
      }
    } else if (MapKind == 4) { //装备
      // Same equipped check and slot index shift as in SellConfim, without payment. RemoveAt runs
      // after all slot indices are adjusted and before the list is rebuilt.
      int id = int.Parse(ItemName);
      if (Cards.Instance.m_character.Exists(c => id == c.weapon || id == c.head ||
          id == c.cloth || id == c.hands ||
          id == c.pants || id == c.shoes)) {
        Cards.Instance.InfoShow("此物品正在装备，无法丢弃！");
      } else {
        for (int i = 0; i < Cards.Instance.m_character.Count; i++) {
          if (Cards.Instance.m_character[i].weapon > int.Parse(ItemName)) {
            Cards.Instance.m_character[i].weapon -= 1;
          }
          if (Cards.Instance.m_character[i].head > int.Parse(ItemName)) {
            Cards.Instance.m_character[i].head -= 1;
          }
          if (Cards.Instance.m_character[i].cloth > int.Parse(ItemName)) {
            Cards.Instance.m_character[i].cloth -= 1;
          }
          if (Cards.Instance.m_character[i].hands > int.Parse(ItemName)) {
            Cards.Instance.m_character[i].hands -= 1;
          }
          if (Cards.Instance.m_character[i].pants > int.Parse(ItemName)) {
            Cards.Instance.m_character[i].pants -= 1;
          }
          if (Cards.Instance.m_character[i].shoes > int.Parse(ItemName)) {
            Cards.Instance.m_character[i].shoes -= 1;
          }
        }
        GameManager.Instance.DropShow();
        Cards.Instance.myequip.RemoveAt(int.Parse(ItemName));
        ShowUI.Instance.CreateItem(ShowUI.Instance.presentpanel);
      }
    } else if (MapKind == 11) { //宠物
      // A fighting pet (m_prepare 1) cannot be dropped. Other pets stay in mypet with their name
      // set to empty, so the indices of later pets do not shift.
      if (Cards.Instance.mypet[int.Parse(ItemName)].m_prepare == 1) {
        Cards.Instance.InfoShow("此宠物正在出战，无法丢弃！");
      } else {
        Cards.Instance.mypet[int.Parse(ItemName)].GetName = string.Empty;
        GameManager.Instance.DropShow();
        ShowUI.Instance.CreateItem(ShowUI.Instance.presentpanel);
      }
    } else if (MapKind == 12) { //宝物
      // A treasure drop removes one from m_num of the entry at ItemName.
      Cards.Instance.m_treasure[int.Parse(ItemName)].m_num -= 1;
      GameManager.Instance.DropShow();
      ShowUI.Instance.CreateItem(ShowUI.Instance.presentpanel);
    }
  }
  /// <summary>
  /// 属性类
  /// </summary>
  public void StatsUpdate() {
    // Refreshes the stats panel for the character returned by WHO: rarity-coloured name, level,
    // current and limit values, and each equipment bonus in red brackets. Stats needs at least 15
    // Text entries. EquipPic needs six, in slot order weapon, head, cloth, hands, pants, shoes.
    PanelStats.transform.GetChild(0).GetComponent<Text>().text = "当前出战角色：\n" + "<color=" +
                                                                 Cards.Instance.m_character[WHO].GetRarity + ">" +
                                                                 Cards.Instance.m_character[WHO].GetName + "</color>";
    PanelStats.transform.GetChild(1).GetComponent<Text>().text = "等级：" + Cards.Instance.m_character[WHO].GetLevel;
    Stats[0].text = "当前生命：" + Cards.Instance.m_character[WHO].GetLife;
    Stats[1].text = "总生命：" + Cards.Instance.m_character[WHO].GetLLimit + "（+<color=red>" +
                    Cards.Instance.m_character[WHO].hpadd + "</color>）";
    Stats[2].text = "当前内力：" + Cards.Instance.m_character[WHO].GetInternal;
    Stats[3].text = "总内力：" + Cards.Instance.m_character[WHO].GetILimit + "（+<color=red>" +
                    Cards.Instance.m_character[WHO].mpadd + "</color>）";
    Stats[4].text = "当前体质：" + Cards.Instance.m_character[WHO].GetStrength + "（+<color=red>" +
                    Cards.Instance.m_character[WHO].stadd + "</color>）";
    Stats[5].text = "当前力量：" + Cards.Instance.m_character[WHO].GetForce + "（+<color=red>" +
                    Cards.Instance.m_character[WHO].foadd + "</color>）";
    Stats[6].text = "当前攻击力：" + Cards.Instance.m_character[WHO].GetAttack + "（+<color=red>" +
                    Cards.Instance.m_character[WHO].atadd + "</color>）";
    Stats[7].text = "当前防御力：" + Cards.Instance.m_character[WHO].GetDefense + "（+<color=red>" +
                    Cards.Instance.m_character[WHO].deadd + "</color>）";
    Stats[8].text = "当前速度：" + Cards.Instance.m_character[WHO].GetSpeed + "（+<color=red>" +
                    Cards.Instance.m_character[WHO].spadd + "</color>）";
    Stats[9].text = "当前魅力：" + Cards.Instance.m_character[WHO].GetAttraction + "（+<color=red>" +
                    Cards.Instance.m_character[WHO].attradd + "</color>）";
    // Buff and debuff fields are fractions multiplied by 100 for display, so 0.03 shows as 3%.
    Stats[10].text = "<color=green>饱腹</color>：" + Cards.Instance.m_character[WHO].GetBuff1 * 100 + "%" +
                     "                <color=green>暖胃</color>：" + Cards.Instance.m_character[WHO].GetBuff2 * 100 + "%";
    Stats[11].text = "<color=green>足劲</color>：" + Cards.Instance.m_character[WHO].GetBuff3 * 100 + "%" +
                     "                <color=green>焕发</color>：" + Cards.Instance.m_character[WHO].GetBuff4 * 100 + "%";
    Stats[12].text = "<color=green>醒神</color>：" + Cards.Instance.m_character[WHO].GetBuff5 * 100 + "%";
    Stats[13].text = "<color=blue>食物中毒</color>：" + Cards.Instance.m_character[WHO].GetDeBuff1 * 100 +
                     "%" +
                     "         <color=blue>药物中毒</color>：" + Cards.Instance.m_character[WHO].GetDeBuff2 * 100 + "%";
    Stats[14].text = "<color=blue>醉酒</color>：" + Cards.Instance.m_character[WHO].GetDeBuff3 * 100 + "%";
    PanelStats.transform.GetChild(3).GetComponent<Image>().sprite =
      (Sprite) Resources.Load("Character" + ShowUI.Instance.WhatSex(WHO), typeof(Sprite));
    // All six slots are first hidden and labelled as unequipped. Each slot whose index is not -1,
    // the empty-slot marker used throughout the equipment code, is then given that myequip entry's
    // sprite and coloured name.
    for (int i = 0; i < 6; i++) {
      EquipPic[i].GetComponent<Image>().enabled = false;
      EquipPic[i].transform.GetChild(0).GetComponent<Text>().text = "未装备";
    }
    if (Cards.Instance.m_character[WHO].weapon != -1) {
      EquipPic[0].GetComponent<Image>().enabled = true;
      // The sprite number is the catalogue index from GetEIndex, while the label reads myequip
      // directly by the slot index.
      EquipPic[0].GetComponent<Image>().sprite =
        (Sprite) Resources.Load("Equipment" + GetEIndex(Cards.Instance.m_character[WHO].weapon), typeof(Sprite));
      EquipPic[0].transform.GetChild(0).GetComponent<Text>().text = "<color=" +
                                                                    Cards.Instance.myequip[Cards.Instance.m_character[WHO].weapon]
                                                                      .GetRarity + ">" +
                                                                    Cards.Instance.myequip[Cards.Instance.m_character[WHO].weapon]
                                                                      .GetName + "</color>";
    }
    if (Cards.Instance.m_character[WHO].head != -1) {
      EquipPic[1].GetComponent<Image>().enabled = true;
      EquipPic[1].GetComponent<Image>().sprite =
        (Sprite) Resources.Load("Equipment" + GetEIndex(Cards.Instance.m_character[WHO].head), typeof(Sprite));
      EquipPic[1].transform.GetChild(0).GetComponent<Text>().text = "<color=" +
                                                                    Cards.Instance.myequip[Cards.Instance.m_character[WHO].head]
                                                                      .GetRarity + ">" +
                                                                    Cards.Instance.myequip[Cards.Instance.m_character[WHO].head]
                                                                      .GetName + "</color>";
    }
    if (Cards.Instance.m_character[WHO].cloth != -1) {
      EquipPic[2].GetComponent<Image>().enabled = true;
      EquipPic[2].GetComponent<Image>().sprite =
        (Sprite) Resources.Load("Equipment" + GetEIndex(Cards.Instance.m_character[WHO].cloth), typeof(Sprite));
      EquipPic[2].transform.GetChild(0).GetComponent<Text>().text = "<color=" +
                                                                    Cards.Instance.myequip[Cards.Instance.m_character[WHO].cloth]
                                                                      .GetRarity + ">" +
                                                                    Cards.Instance.myequip[Cards.Instance.m_character[WHO].cloth]
                                                                      .GetName + "</color>";
    }
    if (Cards.Instance.m_character[WHO].hands != -1) {
      EquipPic[3].GetComponent<Image>().enabled = true;
      EquipPic[3].GetComponent<Image>().sprite =
        (Sprite) Resources.Load("Equipment" + GetEIndex(Cards.Instance.m_character[WHO].hands), typeof(Sprite));
      EquipPic[3].transform.GetChild(0).GetComponent<Text>().text = "<color=" +
                                                                    Cards.Instance.myequip[Cards.Instance.m_character[WHO].hands]
                                                                      .GetRarity + ">" +
                                                                    Cards.Instance.myequip[Cards.Instance.m_character[WHO].hands]
                                                                      .GetName + "</color>";
    }
    if (Cards.Instance.m_character[WHO].pants != -1) {
      EquipPic[4].GetComponent<Image>().enabled = true;
      EquipPic[4].GetComponent<Image>().sprite =
        (Sprite) Resources.Load("Equipment" + GetEIndex(Cards.Instance.m_character[WHO].pants), typeof(Sprite));
      EquipPic[4].transform.GetChild(0).GetComponent<Text>().text = "<color=" +
                                                                    Cards.Instance.myequip[Cards.Instance.m_character[WHO].pants]
                                                                      .GetRarity + ">" +
                                                                    Cards.Instance.myequip[Cards.Instance.m_character[WHO].pants]
                                                                      .GetName + "</color>";
    }
    if (Cards.Instance.m_character[WHO].shoes != -1) {
      EquipPic[5].GetComponent<Image>().enabled = true;
      EquipPic[5].GetComponent<Image>().sprite =
        (Sprite) Resources.Load("Equipment" + GetEIndex(Cards.Instance.m_character[WHO].shoes), typeof(Sprite));
      EquipPic[5].transform.GetChild(0).GetComponent<Text>().text = "<color=" +
                                                                    Cards.Instance.myequip[Cards.Instance.m_character[WHO].shoes]
                                                                      .GetRarity + ">" +
                                                                    Cards.Instance.myequip[Cards.Instance.m_character[WHO].shoes]
                                                                      .GetName + "</color>";
    }
  }
  /// <summary>
  /// Maps an owned-equipment index to its m_equipment catalogue index by matching names, keeping
  /// the last match. When nothing matches it returns 0, so the first catalogue sprite is used.
  /// </summary>
  int GetEIndex(int a) {
    int num = 0;
    for (int i = 0; i < Cards.Instance.m_equipment.Count; i++) {
      if (Cards.Instance.myequip[a].GetName == Cards.Instance.m_equipment[i].GetName) {
        num = i;
      }
    }
    return num;
  }
  /// <summary>
  /// 出战
  /// </summary>
  public void PrepareAction() {
    // For characters, the collected piece count must reach a threshold set by rarity, from 5 for
    // white up to 10 for orange. An unlisted rarity leaves the threshold at 0, which any count
    // meets. On success every prepare flag is cleared before the chosen one is set, so WHO finds
    // exactly one, and the stats panel is refreshed.
    if (MapKind == 1) {
      int num = 0;
      switch (Cards.Instance.m_character[int.Parse(ItemName)].GetRarity) {
        case "white":
          num = 5;
          break;
        case "lime":
          num = 6;
          break;
        case "cyan":
          num = 7;
          break;
        case "purple":
          num = 8;
          break;
        case "red":
          num = 9;
          break;
        case "orange":
          num = 10;
          break;
      }
      if (Cards.Instance.m_character[int.Parse(ItemName)].piece >= num) {
        for (int i = 0; i < Cards.Instance.m_character.Count; i++) {
          Cards.Instance.m_character[i].prepare = 0;
        }
        Cards.Instance.m_character[int.Parse(ItemName)].prepare = 1;
        Cards.Instance.InfoShow(colorname() + "出战");
        StatsUpdate();
      } else {
        Cards.Instance.InfoShow("未收集完全！");
      }
    } else if (MapKind == 11) { //宠物
      // Pets use the same clear-then-set pattern on m_prepare, with no collection requirement.
      for (int i = 0; i < Cards.Instance.mypet.Count; i++) {
        Cards.Instance.mypet[i].m_prepare = 0;
      }
      Cards.Instance.mypet[int.Parse(ItemName)].m_prepare = 1;
      Cards.Instance.InfoShow("宠物：<color=" + Cards.Instance.mypet[int.Parse(ItemName)].GetRarity + ">"
                                              + Cards.Instance.mypet[int.Parse(ItemName)].GetName + "</color>出战");
    }
  }
  /// <summary>
  /// 升级
  /// </summary>
  public void UpgradeAction() {
    // Fills the pet upgrade panel for mypet[ItemName] and computes two fields that UpgradeConfim
    // later spends. petadd is the attack gain per level, chosen by rarity. petrequire is the money
    // cost of the next level. Only MapKind 11 fills the panel; other kinds just open it.
    PanelUpgrade.SetActive(true);
    int num = 0;
    if (MapKind == 11) { //宠物
      num = Cards.Instance.mypet[int.Parse(ItemName)].m_level;
      PanelUpgrade.transform.GetChild(3).GetComponent<Image>().sprite =
        (Sprite) Resources.Load("Pet" + WhichPet(), typeof(Sprite));
      PanelUpgrade.transform.GetChild(4).GetComponent<Text>().text = "名称：" + "<color=" +
                                                                     Cards.Instance.mypet[int.Parse(ItemName)].GetRarity + ">" +
                                                                     Cards.Instance.mypet[int.Parse(ItemName)].GetName + "</color>";
      PanelUpgrade.transform.GetChild(5).GetComponent<Text>().text = "当前等级：" + num + "级";
      PanelUpgrade.transform.GetChild(6).GetComponent<Text>().text = "攻击力：" + Cards.Instance.mypet[int.Parse(ItemName)].m_attack +
                                                                     "\n" + "饥饿："+ Cards.Instance.mypet[int.Parse(ItemName)].m_hunger * 100 + "%";
      // An unlisted rarity leaves petadd at whatever the previous call set.
      switch (Cards.Instance.mypet[int.Parse(ItemName)].m_rarity) {
        case "white":
          petadd = 5;
          break;
        case "lime":
          petadd = 8;
          break;
        case "cyan":
          petadd = 12;
          break;
        case "purple":
          petadd = 17;
          break;
        case "red":
          petadd = 25;
          break;
        case "orange":
          petadd = 35;
          break;
      }
      PanelUpgrade.transform.GetChild(7).GetComponent<Text>().text = "升级效果：每升一级攻击力+" + petadd;
      // Cost from current level n: ((n+1)^2 + 5) / 10 * ((n+1) + 300), truncated. Level 0 gives
      // 0.6 * 301 = 180.6, so 180. Level 1 gives 0.9 * 302 = 271.8, so 271. Level 9 gives 10.5 *
      // 310 = 3255.
      petrequire = (int) (((num + 1) * (num + 1) + 5) / 10f * ((num + 1) + 300));
      PanelUpgrade.transform.GetChild(8).GetComponent<Text>().text = "需要金钱：" + petrequire;
    }
  }
  /// <summary>
  /// Spends petrequire and adds petadd as last set by UpgradeAction, so that method must have run
  /// for the same pet. Levels above 99 are refused, which makes 100 the highest reachable level.
  /// After a success, UpgradeAction runs again to show the new level and recompute the next cost.
  /// </summary>
  public void UpgradeConfim() {
    if (Cards.Instance.mypet[int.Parse(ItemName)].m_level > 99) {
      Cards.Instance.InfoShow("已达最高等级！");
      return;
    }
    if (Cards.Instance.MyMoney >= petrequire) {
      Cards.Instance.MyMoney -= petrequire;
      Cards.Instance.mypet[int.Parse(ItemName)].m_level += 1;
      Cards.Instance.mypet[int.Parse(ItemName)].m_attack += petadd;
      UpgradeAction();
      Cards.Instance.InfoShow("升级成功！");
    } else {
      Cards.Instance.InfoShow("金钱不足！");
    }
  }
  public void PracticeAction() {
    // Fills the training panel for m_character[ItemName] and sets up1, up2, up3 and require for
    // PracticeConfim. up1 is the gain to the life and internal limits and pools, up2 the gain to
    // strength and force, and up3 the level step at which speed rises by one. For white these are
    // 80, 10, 10; for orange 150, 25, 7. An unlisted rarity keeps the previous values.
    int num = Cards.Instance.m_character[int.Parse(ItemName)].GetLevel;
    PanelUpdate.SetActive(true);
    PanelUpdate.transform.GetChild(3).GetComponent<Image>().sprite =
      (Sprite) Resources.Load("Character" + ShowUI.Instance.WhatSex(int.Parse(ItemName)), typeof(Sprite));
    PanelUpdate.transform.GetChild(4).GetComponent<Text>().text = "名称：" + colorname();
    PanelUpdate.transform.GetChild(5).GetComponent<Text>().text = "院系：" +
                                                                  Cards.Instance.m_character[int.Parse(ItemName)].GetMajor;
    PanelUpdate.transform.GetChild(6).GetComponent<Text>().text = "当前等级：" + num + "级";
    switch (Cards.Instance.m_character[int.Parse(ItemName)].GetRarity) {
      case "white":
        up1 = 80;
        up2 = 10;
        up3 = 10;
        break;
      case "lime":
        up1 = 90;
        up2 = 12;
        up3 = 10;
        break;
      case "cyan":
        up1 = 100;
        up2 = 14;
        up3 = 9;
        break;
      case "purple":
        up1 = 110;
        up2 = 16;
        up3 = 9;
        break;
      case "red":
        up1 = 125;
        up2 = 20;
        up3 = 8;
        break;
      case "orange":
        up1 = 150;
        up2 = 25;
        up3 = 7;
        break;
    }

    PanelUpdate.transform.GetChild(7).GetComponent<Text>().text = "修炼效果：每升一级生命+" + up1 + "，内力+" + up1 + "，体质+"
                                                                  + up2 + "，力量+" + up2 + "，每升" + up3 + "级速度+1。";
    // Cost from current level n: ((n+1)^2 + 10) / 5 * ((n-1)*2 + 500), truncated. Level 0 gives
    // 2.2 * 498 = 1095.6, so 1095. Level 1 gives 2.8 * 500 = 1400. Level 10 gives 26.2 * 518 =
    // 13571.6, so 13571.
    require = (int) (((num + 1) * (num + 1) + 10) / 5f * ((num - 1) * 2 + 500));
    PanelUpdate.transform.GetChild(8).GetComponent<Text>().text = "需要金钱：" + require;
  }
  public void PracticeConfim() {
    // Uses require and the up values from the last PracticeAction call, so that call must come
    // first. Levels above 99 are refused. On success the limits and the current pools both grow by
    // up1, so the gap between pool and limit is unchanged.
    if (Cards.Instance.m_character[int.Parse(ItemName)].m_level > 99) {
      Cards.Instance.InfoShow("已达最高等级！");
      return;
    }
    if (Cards.Instance.MyMoney >= require) {
      Cards.Instance.MyMoney -= require;
      Cards.Instance.m_character[int.Parse(ItemName)].GetLevel += 1;
      Cards.Instance.m_character[int.Parse(ItemName)].GetLLimit += up1;
      Cards.Instance.m_character[int.Parse(ItemName)].GetILimit += up1;
      Cards.Instance.m_character[int.Parse(ItemName)].GetLife += up1;
      Cards.Instance.m_character[int.Parse(ItemName)].GetInternal += up1;
      Cards.Instance.m_character[int.Parse(ItemName)].GetStrength += up2;
      Cards.Instance.m_character[int.Parse(ItemName)].GetForce += up2;
      // Speed rises when the new level is a multiple of up3. With up3 = 7 that happens at levels
      // 7, 14, 21 and so on.
      if (Cards.Instance.m_character[int.Parse(ItemName)].GetLevel % up3 == 0) {
        Cards.Instance.m_character[int.Parse(ItemName)].GetSpeed += 1;
      }
      // PracticeAction runs again to show the new level and recompute require for the next level.
      PracticeAction();
      Cards.Instance.InfoShow("修炼成功！");
    } else {
      Cards.Instance.InfoShow("金钱不足！");
    }
  }
  /// <summary>
  /// 技能
  /// </summary>
  public void SkillUse() {
    // Equips the catalogue skill at ItemName on the fighting character, which can hold at most ten
    // skill names. m_limit restricts who may equip it: no limit, one of two majors, one sex via
    // WhatSex, or a character's name. On success the name is appended and the catalogue count
    // drops by one. The list is rebuilt in every case.
    if (Cards.Instance.m_character[WHO].skills.Count < 10) {
      bool canuse = true;
      if (Cards.Instance.m_skill[int.Parse(ItemName)].m_limit == "无") {
        canuse = true;
      } else if (Cards.Instance.m_skill[int.Parse(ItemName)].m_limit == "电气系") {
        if (Cards.Instance.m_character[WHO].m_major != "电气系") {
          canuse = false;
        }
      } else if (Cards.Instance.m_skill[int.Parse(ItemName)].m_limit == "土木系") {
        if (Cards.Instance.m_character[WHO].m_major != "土木系") {
          canuse = false;
        }
      } else if (Cards.Instance.m_skill[int.Parse(ItemName)].m_limit == "女性角色") {
        if (ShowUI.Instance.WhatSex(WHO) != "Female") {
          canuse = false;
        }
      } else if (Cards.Instance.m_skill[int.Parse(ItemName)].m_limit == "男性角色") {
        if (ShowUI.Instance.WhatSex(WHO) != "Male") {
          canuse = false;
        }
      } else {
        // Name limit: name ends as the last character whose m_name equals the limit, and only that
        // character may equip the skill. If no character matches, name stays empty and canuse
        // stays true.
        string name = string.Empty;
        for (int i = 0; i < Cards.Instance.m_character.Count; i++) {
          if (Cards.Instance.m_skill[int.Parse(ItemName)].m_limit == Cards.Instance.m_character[i].m_name) {
            name = Cards.Instance.m_character[i].m_name;
          }
        }
        if (name != string.Empty && Cards.Instance.m_character[WHO].m_name != name) {
          canuse = false;
        }
      }

      if (canuse) {
        Cards.Instance.m_character[WHO].skills.Add(Cards.Instance.m_skill[int.Parse(ItemName)].m_name);
        Cards.Instance.m_skill[int.Parse(ItemName)].GetNum -= 1;
      } else {
        Cards.Instance.InfoShow("不符合要求，无法装备。");
      }
    } else {
      Cards.Instance.InfoShow("每个角色最多装备十个技能，请卸下一个技能。");
    }

    ShowUI.Instance.CreateItem("未出战");
  }
  public void SkillUnUse() {
    // Here ItemName is a position in the fighting character's skills list, not a catalogue index.
    // The catalogue count is restored by name through WhatSkill before the entry is removed;
    // swapping the two statements would restore the next skill's count instead.
    Cards.Instance.m_skill[ShowUI.Instance.WhatSkill(Cards.Instance.m_character[WHO].skills[int.Parse(ItemName)])].GetNum += 1;
    Cards.Instance.m_character[WHO].skills.RemoveAt(int.Parse(ItemName));
    ShowUI.Instance.CreateItem("出战中");
  }
  /// <summary>
  /// 装备
  /// </summary>
  public void EquipAction() {
    // Equips myequip[ItemName] if its level limit is at or below the character's level and its
    // person limit is none or that character's name. Slot fields hold myequip indices, with -1 for
    // empty. inherent carries fixed bonuses whose meaning depends on the slot. addition, addtype
    // and addnum describe four extra bonuses handled by AddStats and ResetStats.
    if (Cards.Instance.myequip[int.Parse(ItemName)].GetLimitLevel <= Cards.Instance.m_character[WHO].GetLevel) {
      if (Cards.Instance.myequip[int.Parse(ItemName)].GetLimitPeople == "无" ||
          Cards.Instance.myequip[int.Parse(ItemName)].GetLimitPeople == Cards.Instance.m_character[WHO].GetName) {
        if (Cards.Instance.myequip[int.Parse(ItemName)].GetKind == "武器") {
          // Weapon: inherent[0] feeds atadd. With an old weapon at 30 and a new one at 45, atadd
          // grows by the difference, 15. The old weapon's four extras are removed.
          if (Cards.Instance.m_character[WHO].weapon != -1) {
            Cards.Instance.m_character[WHO].atadd += Cards.Instance.myequip[int.Parse(ItemName)].inherent[0] -
                                                      Cards.Instance.myequip[Cards.Instance.m_character[WHO].weapon].inherent[0];
            ResetStats(Cards.Instance.myequip[Cards.Instance.m_character[WHO].weapon].addition[0],
              Cards.Instance.myequip[Cards.Instance.m_character[WHO].weapon].addtype[0],
              Cards.Instance.myequip[Cards.Instance.m_character[WHO].weapon].addnum[0]);
            ResetStats(Cards.Instance.myequip[Cards.Instance.m_character[WHO].weapon].addition[1],
              Cards.Instance.myequip[Cards.Instance.m_character[WHO].weapon].addtype[1],
              Cards.Instance.myequip[Cards.Instance.m_character[WHO].weapon].addnum[1]);
            ResetStats(Cards.Instance.myequip[Cards.Instance.m_character[WHO].weapon].addition[2],
              Cards.Instance.myequip[Cards.Instance.m_character[WHO].weapon].addtype[2],
              Cards.Instance.myequip[Cards.Instance.m_character[WHO].weapon].addnum[2]);
            ResetStats(Cards.Instance.myequip[Cards.Instance.m_character[WHO].weapon].addition[3],
              Cards.Instance.myequip[Cards.Instance.m_character[WHO].weapon].addtype[3],
              Cards.Instance.myequip[Cards.Instance.m_character[WHO].weapon].addnum[3]);
          } else {
            Cards.Instance.m_character[WHO].atadd += Cards.Instance.myequip[int.Parse(ItemName)].inherent[0];
          }
          Cards.Instance.m_character[WHO].weapon = int.Parse(ItemName);
        } else {
          switch (Cards.Instance.myequip[int.Parse(ItemName)].GetEType) {
            case "帽子":
              // Hat: the life limit is first reduced by the current hpadd, the bonus totals are
              // updated by difference, and the new hpadd is added back, so GetLLimit moves by the
              // net change only. For example, hpadd going from 100 to 160 raises the limit by 60.
              // inherent[1] feeds deadd.
              Cards.Instance.m_character[WHO].GetLLimit -= Cards.Instance.m_character[WHO].hpadd;
              if (Cards.Instance.m_character[WHO].head != -1) {
                Cards.Instance.m_character[WHO].hpadd += Cards.Instance.myequip[int.Parse(ItemName)].inherent[0] -
                                                          Cards.Instance.myequip[Cards.Instance.m_character[WHO].head].inherent[0];
                Cards.Instance.m_character[WHO].deadd += Cards.Instance.myequip[int.Parse(ItemName)].inherent[1] -
                                                          Cards.Instance.myequip[Cards.Instance.m_character[WHO].head].inherent[1];
                ResetStats(Cards.Instance.myequip[Cards.Instance.m_character[WHO].head].addition[0],
                  Cards.Instance.myequip[Cards.Instance.m_character[WHO].head].addtype[0],
                  Cards.Instance.myequip[Cards.Instance.m_character[WHO].head].addnum[0]);
                ResetStats(Cards.Instance.myequip[Cards.Instance.m_character[WHO].head].addition[1],
                  Cards.Instance.myequip[Cards.Instance.m_character[WHO].head].addtype[1],
                  Cards.Instance.myequip[Cards.Instance.m_character[WHO].head].addnum[1]);
                ResetStats(Cards.Instance.myequip[Cards.Instance.m_character[WHO].head].addition[2],
                  Cards.Instance.myequip[Cards.Instance.m_character[WHO].head].addtype[2],
                  Cards.Instance.myequip[Cards.Instance.m_character[WHO].head].addnum[2]);
                ResetStats(Cards.Instance.myequip[Cards.Instance.m_character[WHO].head].addition[3],
                  Cards.Instance.myequip[Cards.Instance.m_character[WHO].head].addtype[3],
                  Cards.Instance.myequip[Cards.Instance.m_character[WHO].head].addnum[3]);
              } else {
                Cards.Instance.m_character[WHO].hpadd += Cards.Instance.myequip[int.Parse(ItemName)].inherent[0];
                Cards.Instance.m_character[WHO].deadd += Cards.Instance.myequip[int.Parse(ItemName)].inherent[1];
              }
              Cards.Instance.m_character[WHO].GetLLimit += Cards.Instance.m_character[WHO].hpadd;
              Cards.Instance.m_character[WHO].head = int.Parse(ItemName);
              break;
            case "衣服":
              // Clothes: inherent 0, 1 and 2 feed hpadd, mpadd and deadd. Both the life and
              // internal limits get the same remove-then-re-add treatment around the update.
              Cards.Instance.m_character[WHO].GetLLimit -= Cards.Instance.m_character[WHO].hpadd;
              Cards.Instance.m_character[WHO].GetILimit -= Cards.Instance.m_character[WHO].mpadd;
              if (Cards.Instance.m_character[WHO].cloth != -1) {
                Cards.Instance.m_character[WHO].hpadd += Cards.Instance.myequip[int.Parse(ItemName)].inherent[0] -
                                                          Cards.Instance.myequip[Cards.Instance.m_character[WHO].cloth].inherent[0];
                Cards.Instance.m_character[WHO].mpadd += Cards.Instance.myequip[int.Parse(ItemName)].inherent[1] -
                                                          Cards.Instance.myequip[Cards.Instance.m_character[WHO].cloth].inherent[1];
                Cards.Instance.m_character[WHO].deadd += Cards.Instance.myequip[int.Parse(ItemName)].inherent[2] -
                                                          Cards.Instance.myequip[Cards.Instance.m_character[WHO].cloth].inherent[2];
                ResetStats(Cards.Instance.myequip[Cards.Instance.m_character[WHO].cloth].addition[0],
                  Cards.Instance.myequip[Cards.Instance.m_character[WHO].cloth].addtype[0],
                  Cards.Instance.myequip[Cards.Instance.m_character[WHO].cloth].addnum[0]);
                ResetStats(Cards.Instance.myequip[Cards.Instance.m_character[WHO].cloth].addition[1],
                  Cards.Instance.myequip[Cards.Instance.m_character[WHO].cloth].addtype[1],
                  Cards.Instance.myequip[Cards.Instance.m_character[WHO].cloth].addnum[1]);
                ResetStats(Cards.Instance.myequip[Cards.Instance.m_character[WHO].cloth].addition[2],
                  Cards.Instance.myequip[Cards.Instance.m_character[WHO].cloth].addtype[2],
                  Cards.Instance.myequip[Cards.Instance.m_character[WHO].cloth].addnum[2]);
                ResetStats(Cards.Instance.myequip[Cards.Instance.m_character[WHO].cloth].addition[3],
                  Cards.Instance.myequip[Cards.Instance.m_character[WHO].cloth].addtype[3],
                  Cards.Instance.myequip[Cards.Instance.m_character[WHO].cloth].addnum[3]);
              } else {
                Cards.Instance.m_character[WHO].hpadd += Cards.Instance.myequip[int.Parse(ItemName)].inherent[0];
                Cards.Instance.m_character[WHO].mpadd += Cards.Instance.myequip[int.Parse(ItemName)].inherent[1];
                Cards.Instance.m_character[WHO].deadd += Cards.Instance.myequip[int.Parse(ItemName)].inherent[2];
              }
              Cards.Instance.m_character[WHO].GetLLimit += Cards.Instance.m_character[WHO].hpadd;
              Cards.Instance.m_character[WHO].GetILimit += Cards.Instance.m_character[WHO].mpadd;
              Cards.Instance.m_character[WHO].cloth = int.Parse(ItemName);
              break;
            case "手":
              // Hands: inherent 0 and 1 feed atadd and deadd. No limit or speed field is touched,
              // so there is no remove-then-re-add step.
              if (Cards.Instance.m_character[WHO].hands != -1) {
                Cards.Instance.m_character[WHO].atadd += Cards.Instance.myequip[int.Parse(ItemName)].inherent[0] -
                                                          Cards.Instance.myequip[Cards.Instance.m_character[WHO].hands].inherent[0];
                Cards.Instance.m_character[WHO].deadd += Cards.Instance.myequip[int.Parse(ItemName)].inherent[1] -
                                                          Cards.Instance.myequip[Cards.Instance.m_character[WHO].hands].inherent[1];
                ResetStats(Cards.Instance.myequip[Cards.Instance.m_character[WHO].hands].addition[0],
                  Cards.Instance.myequip[Cards.Instance.m_character[WHO].hands].addtype[0],
                  Cards.Instance.myequip[Cards.Instance.m_character[WHO].hands].addnum[0]);
                ResetStats(Cards.Instance.myequip[Cards.Instance.m_character[WHO].hands].addition[1],
                  Cards.Instance.myequip[Cards.Instance.m_character[WHO].hands].addtype[1],
                  Cards.Instance.myequip[Cards.Instance.m_character[WHO].hands].addnum[1]);
                ResetStats(Cards.Instance.myequip[Cards.Instance.m_character[WHO].hands].addition[2],
                  Cards.Instance.myequip[Cards.Instance.m_character[WHO].hands].addtype[2],
                  Cards.Instance.myequip[Cards.Instance.m_character[WHO].hands].addnum[2]);
                ResetStats(Cards.Instance.myequip[Cards.Instance.m_character[WHO].hands].addition[3],
                  Cards.Instance.myequip[Cards.Instance.m_character[WHO].hands].addtype[3],
                  Cards.Instance.myequip[Cards.Instance.m_character[WHO].hands].addnum[3]);
              } else {
                Cards.Instance.m_character[WHO].atadd += Cards.Instance.myequip[int.Parse(ItemName)].inherent[0];
                Cards.Instance.m_character[WHO].deadd += Cards.Instance.myequip[int.Parse(ItemName)].inherent[1];
              }
              Cards.Instance.m_character[WHO].hands = int.Parse(ItemName);
              break;
            case "裤子":
              // Trousers: inherent 0 feeds mpadd and inherent 1 feeds deadd, with the internal
              // limit removed and re-added around the update.
              Cards.Instance.m_character[WHO].GetILimit -= Cards.Instance.m_character[WHO].mpadd;
              if (Cards.Instance.m_character[WHO].pants != -1) {
                Cards.Instance.m_character[WHO].mpadd += Cards.Instance.myequip[int.Parse(ItemName)].inherent[0] -
                                                          Cards.Instance.myequip[Cards.Instance.m_character[WHO].pants].inherent[0];
                Cards.Instance.m_character[WHO].deadd += Cards.Instance.myequip[int.Parse(ItemName)].inherent[1] -
                                                          Cards.Instance.myequip[Cards.Instance.m_character[WHO].pants].inherent[1];
                ResetStats(Cards.Instance.myequip[Cards.Instance.m_character[WHO].pants].addition[0],
                  Cards.Instance.myequip[Cards.Instance.m_character[WHO].pants].addtype[0],
                  Cards.Instance.myequip[Cards.Instance.m_character[WHO].pants].addnum[0]);
                ResetStats(Cards.Instance.myequip[Cards.Instance.m_character[WHO].pants].addition[1],
                  Cards.Instance.myequip[Cards.Instance.m_character[WHO].pants].addtype[1],
                  Cards.Instance.myequip[Cards.Instance.m_character[WHO].pants].addnum[1]);
                ResetStats(Cards.Instance.myequip[Cards.Instance.m_character[WHO].pants].addition[2],
                  Cards.Instance.myequip[Cards.Instance.m_character[WHO].pants].addtype[2],
                  Cards.Instance.myequip[Cards.Instance.m_character[WHO].pants].addnum[2]);
                ResetStats(Cards.Instance.myequip[Cards.Instance.m_character[WHO].pants].addition[3],
                  Cards.Instance.myequip[Cards.Instance.m_character[WHO].pants].addtype[3],
                  Cards.Instance.myequip[Cards.Instance.m_character[WHO].pants].addnum[3]);
              } else {
                Cards.Instance.m_character[WHO].mpadd += Cards.Instance.myequip[int.Parse(ItemName)].inherent[0];
                Cards.Instance.m_character[WHO].deadd += Cards.Instance.myequip[int.Parse(ItemName)].inherent[1];
              }
              Cards.Instance.m_character[WHO].GetILimit += Cards.Instance.m_character[WHO].mpadd;
              Cards.Instance.m_character[WHO].pants = int.Parse(ItemName);
              break;
            case "鞋":
              // Shoes: inherent 0 feeds deadd and inherent 1 feeds spadd. GetSpeed gets the
              // remove-then-re-add handling, so the speed value includes spadd directly.
              Cards.Instance.m_character[WHO].GetSpeed -= Cards.Instance.m_character[WHO].spadd;
              if (Cards.Instance.m_character[WHO].shoes != -1) {
                Cards.Instance.m_character[WHO].deadd += Cards.Instance.myequip[int.Parse(ItemName)].inherent[0] -
                                                          Cards.Instance.myequip[Cards.Instance.m_character[WHO].shoes].inherent[0];
                Cards.Instance.m_character[WHO].spadd += Cards.Instance.myequip[int.Parse(ItemName)].inherent[1] -
                                                          Cards.Instance.myequip[Cards.Instance.m_character[WHO].shoes].inherent[1];
                ResetStats(Cards.Instance.myequip[Cards.Instance.m_character[WHO].shoes].addition[0],
                  Cards.Instance.myequip[Cards.Instance.m_character[WHO].shoes].addtype[0],
                  Cards.Instance.myequip[Cards.Instance.m_character[WHO].shoes].addnum[0]);
                ResetStats(Cards.Instance.myequip[Cards.Instance.m_character[WHO].shoes].addition[1],
                  Cards.Instance.myequip[Cards.Instance.m_character[WHO].shoes].addtype[1],
                  Cards.Instance.myequip[Cards.Instance.m_character[WHO].shoes].addnum[1]);
                ResetStats(Cards.Instance.myequip[Cards.Instance.m_character[WHO].shoes].addition[2],
                  Cards.Instance.myequip[Cards.Instance.m_character[WHO].shoes].addtype[2],
                  Cards.Instance.myequip[Cards.Instance.m_character[WHO].shoes].addnum[2]);
                ResetStats(Cards.Instance.myequip[Cards.Instance.m_character[WHO].shoes].addition[3],
                  Cards.Instance.myequip[Cards.Instance.m_character[WHO].shoes].addtype[3],
                  Cards.Instance.myequip[Cards.Instance.m_character[WHO].shoes].addnum[3]);
              } else {
                Cards.Instance.m_character[WHO].deadd += Cards.Instance.myequip[int.Parse(ItemName)].inherent[0];
                Cards.Instance.m_character[WHO].spadd += Cards.Instance.myequip[int.Parse(ItemName)].inherent[1];
              }
              Cards.Instance.m_character[WHO].GetSpeed += Cards.Instance.m_character[WHO].spadd;
              Cards.Instance.m_character[WHO].shoes = int.Parse(ItemName);
              break;
          }
        }

        // The new item's four extras are applied after the slot branch, and entries with addnum 0
        // are skipped inside AddStats. StatsUpdate then redraws the panel.
        AddStats(Cards.Instance.myequip[int.Parse(ItemName)].addition[0], Cards.Instance.myequip[int.Parse(ItemName)].addtype[0],
          Cards.Instance.myequip[int.Parse(ItemName)].addnum[0]);
        AddStats(Cards.Instance.myequip[int.Parse(ItemName)].addition[1], Cards.Instance.myequip[int.Parse(ItemName)].addtype[1],
          Cards.Instance.myequip[int.Parse(ItemName)].addnum[1]);
        AddStats(Cards.Instance.myequip[int.Parse(ItemName)].addition[2], Cards.Instance.myequip[int.Parse(ItemName)].addtype[2],
          Cards.Instance.myequip[int.Parse(ItemName)].addnum[2]);
        AddStats(Cards.Instance.myequip[int.Parse(ItemName)].addition[3], Cards.Instance.myequip[int.Parse(ItemName)].addtype[3],
          Cards.Instance.myequip[int.Parse(ItemName)].addnum[3]);
        StatsUpdate();
      } else {
        Cards.Instance.InfoShow("人物不满足要求，无法装备！");
      }
    } else {
      Cards.Instance.InfoShow("等级不足，无法装备！");
    }
  }
  /// <summary>
  /// Removes one extra bonus. a picks the stat by the getter each case touches: 1 life limit, 2
  /// internal limit, 3 strength, 4 force, 5 attack, 6 defense, 7 speed, 8 attraction. b == 0 means
  /// a flat amount and any other b a percentage; c is the amount, and c == 0 marks an unused entry.
  /// The percentage uses the stat's value at call time, so c = 10 with GetLLimit 1200 removes 120.
  /// </summary>
  void ResetStats(int a, int b, int c) {
    if (c == 0) {
      return;
    }
    if (b == 0) {
      switch (a) {
        case 1:
          Cards.Instance.m_character[WHO].hpadd -= c;
          break;
        case 2:
          Cards.Instance.m_character[WHO].mpadd -= c;
          break;
        case 3:
          Cards.Instance.m_character[WHO].stadd -= c;
          break;
        case 4:
          Cards.Instance.m_character[WHO].foadd -= c;
          break;
        case 5:
          Cards.Instance.m_character[WHO].atadd -= c;
          break;
        case 6:
          Cards.Instance.m_character[WHO].deadd -= c;
          break;
        case 7:
          Cards.Instance.m_character[WHO].spadd -= c;
          break;
        case 8:
          Cards.Instance.m_character[WHO].attradd -= c;
          break;
      }
    } else {
      switch (a) {
        case 1:
          Cards.Instance.m_character[WHO].hpadd -= (int) (c / 100f * Cards.Instance.m_character[WHO].GetLLimit);
          break;
        case 2:
          Cards.Instance.m_character[WHO].mpadd -= (int) (c / 100f * Cards.Instance.m_character[WHO].GetILimit);
          break;
        case 3:
          Cards.Instance.m_character[WHO].stadd -= (int) (c / 100f * Cards.Instance.m_character[WHO].GetStrength);
          break;
        case 4:
          Cards.Instance.m_character[WHO].foadd -= (int) (c / 100f * Cards.Instance.m_character[WHO].GetForce);
          break;
        case 5:
          Cards.Instance.m_character[WHO].atadd -= (int) (c / 100f * Cards.Instance.m_character[WHO].GetAttack);
          break;
        case 6:
          Cards.Instance.m_character[WHO].deadd -= (int) (c / 100f * Cards.Instance.m_character[WHO].GetDefense);
          break;
        case 7:
          Cards.Instance.m_character[WHO].spadd -= (int) (c / 100f * Cards.Instance.m_character[WHO].GetSpeed);
          break;
        case 8:
          Cards.Instance.m_character[WHO].attradd -= (int) (c / 100f * Cards.Instance.m_character[WHO].GetAttraction);
          break;
      }
    }
  }
  /// <summary>
  /// Mirror of ResetStats that adds instead of subtracting, with the same a, b, c coding. For
  /// example, a percentage extra of 5 on GetAttack 87 adds (int)4.35 = 4. An a outside 1 to 8
  /// changes nothing.
  /// </summary>
  void AddStats(int a, int b, int c) {
    if (c == 0) {
      return;
    }
    if (b == 0) {
      switch (a) {
        case 1:
          Cards.Instance.m_character[WHO].hpadd += c;
          break;
        case 2:
          Cards.Instance.m_character[WHO].mpadd += c;
          break;
        case 3:
          Cards.Instance.m_character[WHO].stadd += c;
          break;
        case 4:
          Cards.Instance.m_character[WHO].foadd += c;
          break;
        case 5:
          Cards.Instance.m_character[WHO].atadd += c;
          break;
        case 6:
          Cards.Instance.m_character[WHO].deadd += c;
          break;
        case 7:
          Cards.Instance.m_character[WHO].spadd += c;
          break;
        case 8:
          Cards.Instance.m_character[WHO].attradd += c;
          break;
      }
    } else {
      switch (a) {
        case 1:
          Cards.Instance.m_character[WHO].hpadd += (int) (c / 100f * Cards.Instance.m_character[WHO].GetLLimit);
          break;
        case 2:
          Cards.Instance.m_character[WHO].mpadd += (int) (c / 100f * Cards.Instance.m_character[WHO].GetILimit);
          break;
        case 3:
          Cards.Instance.m_character[WHO].stadd += (int) (c / 100f * Cards.Instance.m_character[WHO].GetStrength);
          break;
        case 4:
          Cards.Instance.m_character[WHO].foadd += (int) (c / 100f * Cards.Instance.m_character[WHO].GetForce);
          break;
        case 5:
          Cards.Instance.m_character[WHO].atadd += (int) (c / 100f * Cards.Instance.m_character[WHO].GetAttack);
          break;
        case 6:
          Cards.Instance.m_character[WHO].deadd += (int) (c / 100f * Cards.Instance.m_character[WHO].GetDefense);
          break;
        case 7:
          Cards.Instance.m_character[WHO].spadd += (int) (c / 100f * Cards.Instance.m_character[WHO].GetSpeed);
          break;
        case 8:
          Cards.Instance.m_character[WHO].attradd += (int) (c / 100f * Cards.Instance.m_character[WHO].GetAttraction);
          break;
      }
    }
  }
  /// <summary>
  /// 战斗
  /// </summary>
  public void DataTransfer(string npcname) {
    // Copies the named NPC's hp, mp, attack, defense, speed and level into Battle's opponent
    // fields. The NPC is found by exact name, keeping the last match, and an unknown name falls
    // back to index 0. Non-empty skill slots are appended to yskill in slot order.
    int num = 0;
    for (int i = 0; i < Cards.Instance.m_npc.Count; i++) {
      if (npcname == Cards.Instance.m_npc[i].m_name) {
        num = i;
      }
    }

    Battle.Instance.y_health = Cards.Instance.m_npc[num].hp;
    Battle.Instance.y_score = Cards.Instance.m_npc[num].mp;
    Battle.Instance.y_attack = Cards.Instance.m_npc[num].at;
    Battle.Instance.y_defense = Cards.Instance.m_npc[num].de;
    Battle.Instance.y_speed = Cards.Instance.m_npc[num].sp;
    Battle.Instance.ylevel = Cards.Instance.m_npc[num].m_level;
    if (Cards.Instance.m_npc[num].skill1 != string.Empty) {
      Battle.Instance.yskill.Add(Cards.Instance.m_npc[num].skill1);
    }
    if (Cards.Instance.m_npc[num].skill2 != string.Empty) {
      Battle.Instance.yskill.Add(Cards.Instance.m_npc[num].skill2);
    }
    if (Cards.Instance.m_npc[num].skill3 != string.Empty) {
      Battle.Instance.yskill.Add(Cards.Instance.m_npc[num].skill3);
    }
    if (Cards.Instance.m_npc[num].skill4 != string.Empty) {
      Battle.Instance.yskill.Add(Cards.Instance.m_npc[num].skill4);
    }
    // Reward money is (level + 1) * basemoney plus a float roll between minmoney and maxmoney,
    // truncated toward zero. A white NPC at level 4 gives 5 * 3 = 15 plus a roll from -2 to 10, so
    // 13 to 25. An unlisted rarity leaves all three at 0, giving 0.
    float basemoney = 0;
    float minmoney = 0;
    float maxmoney = 0;
    switch (Cards.Instance.m_npc[num].m_rarity) {
      case "white":
        basemoney = 3;
        minmoney = -2;
        maxmoney = 10;
        break;
      case "lime":
        basemoney = 5;
        minmoney = -3;
        maxmoney = 15;
        break;
      case "cyan":
        basemoney = 7;
        minmoney = -4;
        maxmoney = 20;
        break;
      case "purple":
        basemoney = 9;
        minmoney = -5;
        maxmoney = 25;
        break;
      case "red":
        basemoney = 14;
        minmoney = -6;
        maxmoney = 30;
        break;
      case "orange":
        basemoney = 20;
        minmoney = -7;
        maxmoney = 35;
        break;
    }
    Battle.Instance.ymoney = (int) ((Cards.Instance.m_npc[num].m_level + 1) * basemoney +
                                    UnityEngine.Random.Range(minmoney, maxmoney));
    Battle.Instance.YName = npcname;
    Battle.Instance.YColor = Cards.Instance.m_npc[num].m_rarity;
  }
  /// <summary>
  /// 战斗行为
  /// </summary>
  /// <param name="a">对手</param>
  public void BattleAction(string a, int plot) {
    // Starts a story battle: loads opponent a, stores plot and sets isPlot, then shows the battle
    // panel and puts Battle into PREPARE. DataTransfer runs first so the opponent fields are
    // filled before the state changes.
    DataTransfer(a);
    Battle.Instance.m_plot = plot;
    Battle.Instance.isPlot = true;
    Cards.Instance.InfoShow("开始战斗：" + a);
    Battle.Instance.BattlePanel.SetActive(true);
    Battle.Instance.battlestate = Battle.BattleState.PREPARE;
  }
  /// <summary>
  /// 切磋
  /// </summary>
  public void PKAction() {
    // Starts a sparring fight with the NPC chosen by InteractAction through npcindex, leaving
    // m_plot and isPlot untouched. Any NPC whose kind is not the enemy kind loses 5 feeling per
    // challenge, which can push it past the -20 talk and -40 trade cut-offs.
    DataTransfer(Cards.Instance.m_npc[npcindex].GetName);
    Cards.Instance.InfoShow("开始战斗：" + Cards.Instance.m_npc[npcindex].GetName);
    if (Cards.Instance.m_npc[npcindex].m_kind != "敌人") {
      Cards.Instance.m_npc[npcindex].m_feeling -= 5;
    }
    Battle.Instance.BattlePanel.SetActive(true);
    Battle.Instance.battlestate = Battle.BattleState.PREPARE;
  }
  /// <summary>
  /// 交互
  /// </summary>
  public void InteractAction() {
    // Shows the interact panel for m_npc[ItemName] and stores that index in npcindex. Trade, gift,
    // friend, steal, talk and PK all read npcindex, so this must run before any of them.
    PanelInteract.transform.GetChild(4).GetComponent<Text>().text = "NPC：" + Cards.Instance.m_npc[int.Parse(ItemName)].GetName;
    PanelInteract.transform.GetChild(5).GetComponent<Text>().text = "种类：" + Cards.Instance.m_npc[int.Parse(ItemName)].GetKind;
    npcindex = int.Parse(ItemName);
    PanelInteract.SetActive(true);
  }
  /// <summary>
  /// 鉴定
  /// </summary>
  public void IdentifyAction() {
    // Charges a fee by item rarity, from 500 for white to 100000 for orange, then turns one item
    // into one treasure with the same name. An unlisted rarity makes the fee 0. If no treasure has
    // the item's name, the fee is still taken and the item still removed.
    int num = 0;
    switch (Cards.Instance.m_item[int.Parse(ItemName)].m_rarity) {
      case "white":
        num = 500;
        break;
      case "lime":
        num = 1500;
        break;
      case "cyan":
        num = 5000;
        break;
      case "purple":
        num = 10000;
        break;
      case "red":
        num = 50000;
        break;
      case "orange":
        num = 100000;
        break;
    }
    if (Cards.Instance.MyMoney >= num) {
      Cards.Instance.MyMoney -= num;
      Cards.Instance.m_item[int.Parse(ItemName)].m_num -= 1;
      for (int i = 0; i < Cards.Instance.m_treasure.Count; i++) {
        if (Cards.Instance.m_item[int.Parse(ItemName)].m_name == Cards.Instance.m_treasure[i].m_name) {
          // One named treasure also grants 2 fame per identification while its count is 99 or less
          // before the increment, which covers the first 100 copies.
          switch (Cards.Instance.m_treasure[i].m_name) {
            case "蝴蝶结":
              if (Cards.Instance.m_treasure[i].m_num <= 99) {
                Cards.Instance.MyFame += 2;
              }
              break;
          }
          Cards.Instance.m_treasure[i].m_num += 1;
        }
      }
      Cards.Instance.InfoShow("<color=" + Cards.Instance.m_item[int.Parse(ItemName)].m_rarity + ">"
                              + Cards.Instance.m_item[int.Parse(ItemName)].m_name + "</color>鉴定成功！");
      ShowUI.Instance.CreateItem(ShowUI.Instance.presentpanel);
    } else {
      Cards.Instance.InfoShow("金钱不足，需要鉴定费" + num);
    }
  }
    /// <summary>
    /// 交易
    /// </summary>
    public void TradeAction() {
    // Trading is blocked when feeling is below -40 and for NPCs whose kind is not the merchant
    // kind. For a merchant, MapKind becomes 8 and trades is rebuilt from scratch with the item
    // names that merchant offers. The trade panel then opens and ShowUI builds the goods list.
    if (Cards.Instance.m_npc[npcindex].m_feeling < -40) {
      Cards.Instance.InfoShow("好感度过低，不能交易！");
      return;
    }
    if (Cards.Instance.m_npc[npcindex].GetKind == "商人") {
      MapKind = 8;
      trades = new List<string>();
      switch (Cards.Instance.m_npc[npcindex].GetName) {
        case "千层饼老板":
          trades.Add("千层饼");
          break;
        case "鲜花姑娘":
          trades.Add("玫瑰花");
          trades.Add("康乃馨");
          trades.Add("菊花");
          trades.Add("满天星");
          break;
        case "海鲜贩子":
          trades.Add("咸鱼干");
          trades.Add("皮皮虾");
          trades.Add("象拔蚌");
          trades.Add("鲍鱼");
          break;
        case "打饭阿姨":
          trades.Add("大锅饭");
          // This merchant also offers every catalogue item of the ingredient kind, appended after
          // its fixed entry in catalogue order.
          List<string> tmp1 = new List<string>();
          for (int i = 0; i < Cards.Instance.m_item.Count; i++) {
            if (Cards.Instance.m_item[i].m_kind == "原料") {
              tmp1.Add(Cards.Instance.m_item[i].m_name);
            }
          }
          for (int i = 0; i < tmp1.Count; i++) {
            trades.Add(tmp1[i]);
          }
          break;
        case "麻辣烫老姐":
          trades.Add("麻辣烫");
          break;
        case "清真面馆小哥":
          trades.Add("兰州拉面");
          break;
        case "餐车大妈":
          trades.Add("狗来理肉包子");
          break;
        case "书店店长":
          trades.Add("白夜行");
          trades.Add("海底两万里");
          trades.Add("C++PrimerPlus");
          trades.Add("休息一会");
          trades.Add("下三滥招式");
          trades.Add("张牙舞爪");
          trades.Add("花拳绣腿");
          trades.Add("下毒");
          trades.Add("晕头转向（初级）");
          trades.Add("整装待发（初级）");
          trades.Add("坚如磐石");
          break;
        case "江湖术士":
          trades.Add("小还丹");
          trades.Add("玉灵散");
          trades.Add("白云熊胆丸");
          trades.Add("天香断续胶");
          trades.Add("九转彤云丹");
          trades.Add("六阳正气丹");
          trades.Add("九花玉露丸");
          trades.Add("冰心玉魄散");
          break;
        case "超市收银员":
          trades.Add("薯片");
          trades.Add("酸奶");
          trades.Add("芬达");
          trades.Add("面包");
          break;
        case "修电脑小哥":
          trades.Add("u盘");
          trades.Add("二手笔记本");
          break;
        case "水卡老板":
          trades.Add("水卡");
          break;
        case "营业厅客服":
          trades.Add("大米手机");
          trades.Add("花为手机");
          break;
        case "公孙大娘":
          trades.Add("公孙大娘的烤地瓜");
          break;
        case "体彩老板":
          trades.Add("刮刮乐");
          trades.Add("彩票");
          trades.Add("大乐透");
          break;
        case "锐星咖啡服务员":
          trades.Add("咖啡");
          break;
        case "售票员":
          trades.Add("电影票");
          break;
        case "董校医":
          trades.Add("山药");
          trades.Add("枸杞");
          trades.Add("朱砂");
          trades.Add("芒硝");
          trades.Add("当归");
          trades.Add("牛黄");
          trades.Add("丹参");
          trades.Add("茯苓");
          trades.Add("鹿茸");
          trades.Add("熊掌");
          trades.Add("人参");
          trades.Add("虎鞭");
          break;
        case "胡护士":
          trades.Add("钙片");
          trades.Add("莲花清瘟胶囊");
          trades.Add("健胃消食片");
          trades.Add("双黄连口服液");
          trades.Add("头孢");
          break;
        case "炸串老板":
          trades.Add("炸串");
          trades.Add("锅贴");
          break;
        case "瞎子李二":
          trades.Add("蝴蝶结");
          trades.Add("镀金罗盘");
          trades.Add("AJ");
          trades.Add("玉如意");
          break;
        case "网吧老板":
          trades.Add("作弊神器");
          break;
      }
      PanelTrade.SetActive(true);
      ShowUI.Instance.CreateItem("商品");
    } else {
      Cards.Instance.InfoShow("不是商人，无法交易。");
    }
  }
  public void TradeConfim() {
    // Buys one of m_item[ItemName]. The affordability check compares the full m_price with
    // MyMoney, while the charge below is discounted. The goods list is rebuilt whether or not the
    // purchase happened.
    if (Cards.Instance.m_item[int.Parse(ItemName)].m_price <= Cards.Instance.MyMoney) {
        Cards.Instance.m_item[int.Parse(ItemName)].GetNum += 1;
      // Discount is 2% per copy of m_treasure[1], clamped to at most 10%, and the result is cast
      // to int. For example, 3 copies give 6% off, and 5 or more give the full 10%.
      Cards.Instance.MyMoney -= (int) (Cards.Instance.m_item[int.Parse(ItemName)].m_price *
          (1 - Mathf.Clamp(Cards.Instance.m_treasure[1].m_num * 0.02F, 0f, 0.1F)));
      Cards.Instance.InfoShow("购买成功！");
    } else {
      Cards.Instance.InfoShow("金钱不足！");
    }
    ShowUI.Instance.CreateItem("商品");
  }
  /// <summary>
  /// 送礼
  /// </summary>
  public void GiftAction() {
    // Switches MapKind to 9 so ViewAction uses the item layout, opens the gift panel and has
    // ShowUI build the list under its gift key.
    MapKind = 9;
    PanelGift.SetActive(true);
    ShowUI.Instance.CreateItem("礼物");
  }
  public void GiftConfim() {
    // Gives one m_item[ItemName] to the NPC at npcindex, and the item is removed before any check.
    // Only lime rarity raises feeling, by 5; any other rarity is spent with a not-interested
    // message.
    Cards.Instance.m_item[int.Parse(ItemName)].GetNum -= 1;
    int num = 0;
    if (Cards.Instance.m_item[int.Parse(ItemName)].m_rarity == "lime") {
      num = 5;
    }
    if (num == 0) {
      Cards.Instance.InfoShow(Cards.Instance.m_npc[npcindex].GetName + "对你的礼物不感兴趣。");
    } else {
      Cards.Instance.m_npc[npcindex].m_feeling += num;
      Cards.Instance.InfoShow(Cards.Instance.m_npc[npcindex].GetName + "好感度+" + num);
    }

    ShowUI.Instance.CreateItem("礼物");
  }
  public void FriendAction() {
    // NPCs of the merchant, enemy or animal kind cannot be befriended. For any other kind, the
    // friend panel shows the name and current feeling.
    if (Cards.Instance.m_npc[npcindex].GetKind == "商人" || Cards.Instance.m_npc[npcindex].GetKind == "敌人" ||
        Cards.Instance.m_npc[npcindex].GetKind == "动物") {
      Cards.Instance.InfoShow("无法与" + Cards.Instance.m_npc[npcindex].GetKind + "交友");
    } else {
      PanelFriend.transform.GetChild(4).GetComponent<Text>().text = "NPC：" + Cards.Instance.m_npc[npcindex].GetName;
      PanelFriend.transform.GetChild(5).GetComponent<Text>().text = "好感度：" + Cards.Instance.m_npc[npcindex].m_feeling;
      PanelFriend.SetActive(true);
    }
  }
  public void FriendConfim(string a) {
  }
  /// <summary>
  /// 偷窃
  /// </summary>
  public void StealAction() {
    // Sets MapKind to 10 so ViewAction takes the steal branch, opens the steal panel and has
    // ShowUI build the list under its item key.
    MapKind = 10;
    PanelSteal.SetActive(true);
    ShowUI.Instance.CreateItem("物品");
  }
  public void StealConfim() {
    // Every attempt, successful or not, lowers MyGood by one. Holding the item looked up by name
    // through WhatItem sets prob to 100. Because Random.Range(0, 100) returns at most 99, such an
    // attempt always succeeds.
    Cards.Instance.MyGood -= 1;
    float prob = 0;
    if (ItemName == "item1") {
      if (Cards.Instance.m_item[ShowUI.Instance.WhatItem("作弊神器")].GetNum > 0) {
        prob = 100;
      } else {
        // prob = 80 - price / 50 * 0.335, minus a roll from -3 to 9, clamped to 1..80. A
        // 1000-price item gives 73.3 minus the roll, so 64.3 to 76.3.
        prob = Mathf.Clamp(
          80 - Cards.Instance.m_item[ShowUI.Instance.WhatItem(ShowUI.Instance.it1)].GetPrice / 50f * 0.335f -
          UnityEngine.Random.Range(-3f, 9f), 1f, 80f);
      }

      // The int roll is compared with the float prob, so prob 64.3 succeeds for rolls 0 to 64, 65
      // chances in 100. Failure costs 10 feeling.
      if (UnityEngine.Random.Range(0, 100) < prob) {
        Cards.Instance.m_item[ShowUI.Instance.WhatItem(ShowUI.Instance.it1)].GetNum += 1;
        Cards.Instance.m_npc[npcindex].itemnum1 -= 1;
        Cards.Instance.InfoShow("偷窃成功！");
      } else {
        Cards.Instance.InfoShow("偷窃失败！好感度-10");
        Cards.Instance.m_npc[npcindex].m_feeling -= 10;
      }
    } else {
      if (Cards.Instance.m_item[ShowUI.Instance.WhatItem("作弊神器")].GetNum > 0) {
        prob = 100;
      } else {
        prob = Mathf.Clamp(
          80 - Cards.Instance.m_item[ShowUI.Instance.WhatItem(ShowUI.Instance.it2)].GetPrice / 50f * 0.335f -
          UnityEngine.Random.Range(-3f, 9f), 1f, 80f);
      }

      // The second slot also clears item2's name once itemnum2 reaches 0; the first slot only
      // decrements itemnum1.
      if (UnityEngine.Random.Range(0, 100) < prob) {
        Cards.Instance.m_item[ShowUI.Instance.WhatItem(ShowUI.Instance.it2)].GetNum += 1;
        Cards.Instance.m_npc[npcindex].itemnum2 -= 1;
        if (Cards.Instance.m_npc[npcindex].itemnum2 == 0) {
          Cards.Instance.m_npc[npcindex].item2 = string.Empty;
        }
        Cards.Instance.InfoShow("偷窃成功！");
      } else {
        Cards.Instance.InfoShow("偷窃失败！好感度-10");
        Cards.Instance.m_npc[npcindex].m_feeling -= 10;
      }
    }
    ShowUI.Instance.CreateItem("物品");
  }
    /// <summary>
    /// Adds a mission button only when the NPC at npcindex is named a. c is the mission index, t
    /// the step and e the label, all passed on to CreateDialog, which repeats the name check.
    /// </summary>
    private void GiveMission(string a,int c,int t,string e) {
        if (Cards.Instance.m_npc[npcindex].GetName == a) {
            CreateDialog(c, t, a, e);
        }
    }
    /// <summary>
    /// Adds a fixed-topic button keyed dialog when the current NPC is name. An NPC listed more than
    /// once in TalkDetail gets one button per entry.
    /// </summary>
    private void GiveTalk(string name,string dialog) { //赠送话题
        if (Cards.Instance.m_npc[npcindex].GetName == name) {
            CreateDialog(dialog);
        }
    }
    /// <summary>
    /// Offers mission misname at npcname only while its step equals the not-accepted string. Each
    /// match becomes a button with step -9, so WhatDialog broadcasts index, -9 and the NPC name
    /// joined together; for mission 7 that is 7-9 followed by the name.
    /// </summary>
    private void GiveMission(string misname,string npcname,string dialog) { //赠送任务
        for (int i = 0; i < Cards.Instance.m_mission.Count; i++) {
            if (Cards.Instance.m_mission[i].GetStep == "未接受" && Cards.Instance.m_mission[i].GetName == misname) {
                GiveMission(npcname,i,-9,dialog);
            }
        }
    }
    /// <summary>
    /// Each call checks the current NPC, so only entries for that NPC add buttons. The generic
    /// extra key gets its text inside CreateDialog, and the other keys are shown in red there.
    /// </summary>
    private void TalkDetail() { //固定话题
        GiveTalk("出租车司机（小东门）", "坐出租车");
        GiveTalk("黑车司机（小东门）", "坐黑车");
        GiveTalk("刘玉琳", "额外0");
        GiveTalk("鲜花姑娘", "额外0");
        GiveTalk("清真面馆小哥", "额外0");
        GiveTalk("书店店长", "趁店长不注意顺本书出来");
        GiveTalk("高数老师", "额外0");
        GiveTalk("英语老师", "额外0");
        GiveTalk("瞎子李二", "额外0");
        GiveTalk("瞎子李二", "鉴定宝物");
    }
    private void MissionDetail() {
    }
  /// <summary>
  /// 对话
  /// </summary>
  public void TalkAction() {
    // Rebuilds the dialogue list for the NPC at npcindex, and feeling below -20 blocks it. Old
    // buttons under child 1 are destroyed first. Destroy takes effect at the end of the frame, so
    // childCount stays steady during the loop. Every talk starts with the chat button, then fixed
    // topics, then mission lines.
    if (Cards.Instance.m_npc[npcindex].m_feeling < -20) {
      Cards.Instance.InfoShow("好感度过低，不能对话！");
      return;
    }
    PanelDialogue.SetActive(true);
    for (int i = 0; i < PanelDialogue.transform.GetChild(1).childCount; i++) {
      Destroy(PanelDialogue.transform.GetChild(1).GetChild(i).gameObject);
    }
    CreateDialog("闲聊");
    TalkDetail();
    MissionDetail();
    // In-progress missions add lines for the NPC they involve, with step 0 or 1. Completed
    // missions unlock follow-ups through GiveMission, which offers only those not yet accepted.
    // Each CreateDialog call checks the NPC name itself, so lines meant for other NPCs are
    // skipped.
    for (int i = 0; i < Cards.Instance.m_mission.Count; i++) {
      if (Cards.Instance.m_mission[i].GetStep == "进行中") {  //进行中任务的对话
        switch (Cards.Instance.m_mission[i].GetName) {
          case "去文苑吃饭":
            CreateDialog(i, 0, "打饭阿姨", "<color=orange>阿姨，还有热饭吗？</color>");
            CreateDialog(i, 0, "麻辣烫老姐", "<color=orange>你们要吃麻辣烫不？</color>");
            CreateDialog(i, 0, "清真面馆小哥", "<color=orange>要不我们吃面吧？</color>");
            break;
          case "回宿舍":
            CreateDialog(i, 0, "舍长", "<color=orange>呼，终于到了。哎，舍长你特意出来迎接我的吗？</color>");
            break;
          case "开学第一会":
            CreateDialog(i, 0, "比赛老师", "<color=orange>这老师好漂亮啊，难道她就是给我们开会的人吗？</color>");
            break;
          case "队友集结：高慷慨":
            CreateDialog(i, 0, "高慷慨", "<color=orange>老高，来入队吧！</color>");
            break;
          case "队友集结：夏少年":
            CreateDialog(i, 0, "夏少年", "<color=orange>老夏，来入队吧！</color>");
            break;
          case "队友集结：张震子":
            CreateDialog(i, 0, "张震子", "<color=orange>老张，来入队吧！</color>");
            break;
          case "队友集结：马骚男":
            CreateDialog(i, 0, "马骚男", "<color=orange>老马，来入队吧！</color>");
            break;
          case "开始比赛":
            CreateDialog(i, 0, "比赛老师", "<color=orange>老师，我们已经准备好了。</color>");
            break;
          case "集体任务：小试牛刀":
          case "集体任务：再试牛刀":
          case "集体任务：三试牛刀":
            CreateDialog(i, 0, "比赛老师", "<color=orange>交付“" + Cards.Instance.m_mission[i].GetName + "”</color>");
            break;
          case "赏金：火车小混混":
          case "赏金：大东门小混混":
          case "赏金：映雪小混混":
          case "赏金：澡堂小混混":
            CreateDialog(i, 0, "比赛老师", "<color=blue>交付“" + Cards.Instance.m_mission[i].GetName + "”</color>");
            break;
          case "二十四桥明月夜":
            // This mission's line depends on m_target, so only the NPC for the current stage gets
            // a button. Steps 0 and 1 tell the two stages apart in the broadcast message.
            if (Cards.Instance.m_mission[i].m_target == "说服陈秋风帮你们寻找龙纹佩") {
              CreateDialog(i, 0, "陈秋风", "<color=orange>同学，有人委托我们请你办一件事。</color>");
            }
            if (Cards.Instance.m_mission[i].m_target == "去妙手推拿找盗圣") {
              CreateDialog(i, 1, "盗圣", "<color=orange>（这个糟老头子就是盗圣？）大爷你好，我们有件事想问问你。</color>");
            }
            break;
        }
      } else if (Cards.Instance.m_mission[i].GetStep == "已完成") {
        if (Cards.Instance.m_mission[i].GetName == "开始比赛") {
          GiveMission("集体任务：小试牛刀", "比赛老师", "<color=orange>集体任务：小试牛刀</color>");
          GiveMission("赏金：火车小混混", "比赛老师", "<color=blue>赏金任务：火车小混混</color>");
        }
        if (Cards.Instance.m_mission[i].GetName == "集体任务：小试牛刀") {
          GiveMission("赏金：大东门小混混", "比赛老师", "<color=blue>赏金任务：大东门小混混</color>");
        }
        if (Cards.Instance.m_mission[i].GetName == "集体任务：再试牛刀") {
          GiveMission("赏金：映雪小混混", "比赛老师", "<color=blue>赏金任务：映雪小混混</color>");
          GiveMission("赏金：澡堂小混混", "比赛老师", "<color=blue>赏金任务：澡堂小混混</color>");
        }
      }
    }
  }
  /// <summary>
  /// Adds a topic button from the Dialogue prefab under child 1 of the dialogue panel. The button
  /// keeps the original key a as its name. Child 1's name carries the routing code WhatDialog
  /// reads: -1 for the chat and generic extra keys, which add the NPC name to the message, and -2
  /// for fixed topics, which broadcast the key alone. Only after that is a replaced by display
  /// text.
  /// </summary>
  void CreateDialog(string a) {
    GameObject b = Instantiate((GameObject) Resources.Load("Dialogue", typeof(GameObject)),
      PanelDialogue.transform.GetChild(1));
    b.name = a;
    if (a == "闲聊" || a == "额外0") {
      b.transform.GetChild(1).gameObject.name = "-1";
    } else {
      b.transform.GetChild(1).gameObject.name = "-2";
    }
    // The generic extra key is swapped for a line chosen by the NPC's name. An NPC not listed
    // keeps the raw key as its text.
    if (a == "额外0") {
      switch (Cards.Instance.m_npc[npcindex].GetName) {
        case "刘玉琳":
          a = "刘玉琳，你每天都在画什么呢？";
          break;
        case "鲜花姑娘":
          a = "（北方有佳人，绝世而独立……）";
          break;
        case "清真面馆小哥":
          a = "小哥，你们这的拉面真筋道！";
          break;
        case "高数老师":
          a = "老师，考完以后我觉得高数并不难，可为什么有那么多人一直说高数难呢？";
          break;
        case "英语老师":
          a = "老师，六级到底怎么过啊？";
          break;
        case "瞎子李二":
          a = "你看都看不见还能鉴定宝物？";
          break;
      }
    }
    // Fixed-topic keys are wrapped in red. The comparison runs on a after the swap above, so
    // replaced lines never match.
    string[] reds = new string[] { "坐出租车", "坐黑车", "趁店长不注意顺本书出来", "鉴定宝物" }; //固定话题
    for (int i = 0; i < reds.Length; i++) {
      if (a == reds[i]) {
        a = "<color=red>" + a + "</color>";
      }
    }
    b.transform.GetChild(0).GetComponent<Text>().text = a;
    // Each lambda captures its own b, so each button passes its own object to WhatDialog.
    b.GetComponent<Button>().onClick.AddListener(() => {
      WhatDialog(b.gameObject);
    });
  }
  /// <summary>
  /// Adds a mission button only for NPC a. Its name is the mission index s and child 1's name is
  /// the step x, so WhatDialog builds index + step + NPC name; s = 2 and x = 1 give 21 followed by
  /// the name. Three short keys are replaced by blue request lines, and any other b is shown as
  /// given.
  /// </summary>
  void CreateDialog(int s, int x, string a, string b) {
    if (Cards.Instance.m_npc[npcindex].GetName == a) {
      GameObject c = Instantiate((GameObject) Resources.Load("Dialogue", typeof(GameObject)),
        PanelDialogue.transform.GetChild(1));
      c.name = "" + s;
      c.transform.GetChild(1).gameObject.name = "" + x;
      switch (b) {
        case "帮忙":
          b = "<color=blue>有什么需要帮忙的吗？</color>";
          break;
        case "干活":
          b = "<color=blue>最近有什么活吗？</color>";
          break;
        case "人手":
          b = "<color=blue>你们这缺不缺人手啊？</color>";
          break;
      }
      c.transform.GetChild(0).GetComponent<Text>().text = b;
      c.GetComponent<Button>().onClick.AddListener(() => {
        WhatDialog(c.gameObject);
      });
    }
  }
  /// <summary>
  /// Hides the panel and sends one message through Fungus's Flowchart.BroadcastFungusMessage, which
  /// reaches the Message Received handlers of the scene's flowcharts. The text must match a handler
  /// exactly: -1 buttons send key plus NPC name, -2 buttons the key alone, and mission buttons
  /// index, step and NPC name.
  /// </summary>
  void WhatDialog(GameObject a) {
    PanelDialogue.SetActive(false);
    if (a.transform.GetChild(1).gameObject.name == "-1") {
      Flowchart.BroadcastFungusMessage(a.name + Cards.Instance.m_npc[npcindex].GetName);
    } else if (a.transform.GetChild(1).gameObject.name == "-2") {
      Flowchart.BroadcastFungusMessage(a.name);
    } else {
      Flowchart.BroadcastFungusMessage(a.name + a.transform.GetChild(1).gameObject.name + Cards.Instance.m_npc[npcindex].GetName);
    }
  }
  /// <summary>
  /// Broadcasts the given text unchanged, with no NPC name appended and no panel change.
  /// </summary>
  public void TestFungus(string name) {
    Flowchart.BroadcastFungusMessage(name);
  }
}
