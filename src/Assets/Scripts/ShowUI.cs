/*
 * Builds and refreshes the game's list panels (inventory, characters, skills, equipment, missions,
 * saves, shop, gifts, stealing, pets, treasures, identification and battle items) from the data
 * held in Cards.Instance, and opens a context box for a clicked entry. Each Open method activates
 * a panel, resets it to its first tab, sets WhatAction.Instance.MapKind and calls CreateItem with
 * a tab label. CreateItem maps that label to a filter array and a target panel, then uses MapKind
 * alone to choose which list to clear and rebuild. Each entry it spawns is named with an index or
 * key and, in most branches, wired to ShowBox. ShowBox positions the box near the mouse, shows the
 * action buttons that fit the current MapKind and stores the entry name in
 * WhatAction.Instance.ItemName, so MapKind must be set before either method runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShowUI : MonoBehaviour
{
    /// <summary>
    /// Singleton handle assigned in Awake; it stays null until this component has awakened, and a
    /// second instance would overwrite it.
    /// </summary>
    public static ShowUI Instance;
    /// <summary>
    /// Target panel chosen by the switch in CreateItem; the MapKind branch then parents new entries
    /// under one of its children. A label that matches no case leaves the previous panel in place.
    /// </summary>
    GameObject listpanel;
    /// <summary>
    /// Popup whose child 1 is the frame that ShowBox moves to the mouse; its children are the
    /// action buttons ShowBox toggles by index, from 0 up to 18.
    /// </summary>
    public GameObject Box;
    public GameObject Consume;
    public GameObject Book;
    public GameObject PetEgg;
    public GameObject Other;
    /// <summary>
    /// Character tabs by rarity, indexes 0 to 5 matching the six rarity labels in CreateItem;
    /// DestroyAllCharacter reads the first six entries, so the array needs at least six.
    /// </summary>
    public GameObject[] CP;
    public GameObject UsedSkill;
    public GameObject UnUsedSkill;
    public GameObject BattleSkill;
    /// <summary>
    /// Equipment slot tabs, indexes 0 to 4 for the five slot labels in CreateItem; DestroyAllEquip
    /// reads the first five entries.
    /// </summary>
    public GameObject[] Equip;
    /// <summary>
    /// Melee and ranged weapon tabs; DestroyAllWeapon reads the first two entries.
    /// </summary>
    public GameObject[] Weapon;
    /// <summary>
    /// Pet tabs for the three pet kinds; DestroyAllPet reads the first three entries.
    /// </summary>
    public GameObject[] PanelPet;
    public GameObject PanelTreasure;
    public GameObject ProceedMission;
    public GameObject CompleteMission;
    public GameObject Save;
    public GameObject Load;
    public GameObject PanelPhone;
    public GameObject PanelIdentify;
    public GameObject BattleItem;

    /// <summary>
    /// Holds the last label passed to CreateItem, stored before the switch, so it changes even when
    /// the label matches no case.
    /// </summary>
    public string presentpanel;

    /// <summary>
    /// Name of the NPC's first stealable item, set only when the steal list (MapKind 10) shows that
    /// entry; it keeps its earlier value when the entry is not shown.
    /// </summary>
    public string it1;
    /// <summary>
    /// Name of the NPC's second stealable item, set under the same rule as it1 but gated on the
    /// name being non-empty.
    /// </summary>
    public string it2;
    private void Awake()
    {
        Instance = this;
    }
    /// <summary>
    /// Opens the phone panel after a delay, but only when at least one of three phone items in
    /// Cards.Instance.m_item has a count above zero; otherwise it shows a message instead.
    /// </summary>
    public void OpenPhone()
    {
        // Each name goes through WhatItem, which returns 0 for an unknown name, so a name missing
        // from m_item would check the count of item 0.
        if (Cards.Instance.m_item[WhatItem("大米手机")].GetNum > 0 || Cards.Instance.m_item[WhatItem("破旧的vovo手机")].GetNum > 0 || Cards.Instance.m_item[WhatItem("花为手机")].GetNum > 0)
        {
            // The three checks run in sequence and each overwrites process, so the last owned
            // phone in check order sets the delay: owning only the phone checked first gives 7
            // seconds, adding the second gives 4, and owning the third gives 2 whatever else is
            // owned.
            float process = 0;
            if (Cards.Instance.m_item[WhatItem("破旧的vovo手机")].GetNum > 0)
            {
                process = 7;
            }
            if (Cards.Instance.m_item[WhatItem("大米手机")].GetNum > 0)
            {
                process = 4;
            }
            if (Cards.Instance.m_item[WhatItem("花为手机")].GetNum > 0)
            {
                process = 2;
            }
            // Passes the same number of seconds that ComePhone waits, so the process display and
            // the panel opening use one duration.
            GameManager.Instance.OnProcess("打开手机中", process);
            StartCoroutine(ComePhone(process));
        }
        else
        {
            Cards.Instance.InfoShow("没有手机");
        }
    }
    /// <summary>
    /// Waits in scaled time (WaitForSeconds follows Time.timeScale) and then shows the phone panel;
    /// if this GameObject is deactivated or destroyed first, Unity stops the coroutine and the
    /// panel does not open.
    /// </summary>
    IEnumerator ComePhone(float a)
    {
        yield return new WaitForSeconds(a);
        PanelPhone.SetActive(true);
    }
    /// <summary>
    /// Opens the inventory on the consumables tab; MapKind 0 is set before CreateItem because
    /// CreateItem dispatches on it, not on the label.
    /// </summary>
    public void OpenInventory()
    {
        GameManager.Instance.PanelInventory.SetActive(true);
        Consume.SetActive(true);
        Book.SetActive(false);
        PetEgg.SetActive(false);
        Other.SetActive(false);
        WhatAction.Instance.MapKind = 0;
        CreateItem("消耗品");
    }
    /// <summary>
    /// Opens the character panel on the first rarity tab, rebuilds that list, then asks WhatAction
    /// to refresh the displayed stats.
    /// </summary>
    public void OpenCharacter()
    {
        GameManager.Instance.PanelCharacter.SetActive(true);
        // Hides every tab first so only CP[0] is visible, whichever tab was open last.
        for (int i = 0; i < CP.Length; i++)
        {
            CP[i].SetActive(false);
        }
        CP[0].SetActive(true);
        WhatAction.Instance.MapKind = 1;
        CreateItem("普通");
        WhatAction.Instance.StatsUpdate();
    }
    /// <summary>
    /// Opens the skill panel on the equipped-skills tab with MapKind 2.
    /// </summary>
    public void OpenSkill()
    {
        GameManager.Instance.PanelSkill.SetActive(true);
        UsedSkill.SetActive(true);
        UnUsedSkill.SetActive(false);
        WhatAction.Instance.MapKind = 2;
        CreateItem("出战中");
    }
    /// <summary>
    /// Toggles the battle skill panel instead of only opening it, and rebuilds its list on both
    /// open and close.
    /// </summary>
    public void OpenBattleSkill()
    {
        BattleSkill.SetActive(!BattleSkill.activeInHierarchy);
        WhatAction.Instance.MapKind = 3;
        CreateItem("战斗技能");
    }
    /// <summary>
    /// Opens equipment on the first slot tab. It shares MapKind 4 with OpenWeapon; the label alone
    /// tells CreateItem which type to list.
    /// </summary>
    public void OpenEquipment()
    {
        GameManager.Instance.PanelEquipment.SetActive(true);
        for (int i = 0; i < Equip.Length; i++)
        {
            Equip[i].SetActive(false);
        }
        Equip[0].SetActive(true);
        WhatAction.Instance.MapKind = 4;
        CreateItem("帽子");
    }
    /// <summary>
    /// Opens weapons on the melee tab, using the same MapKind 4 branch as equipment.
    /// </summary>
    public void OpenWeapon()
    {
        GameManager.Instance.PanelWeapon.SetActive(true);
        for (int i = 0; i < Weapon.Length; i++)
        {
            Weapon[i].SetActive(false);
        }
        Weapon[0].SetActive(true);
        WhatAction.Instance.MapKind = 4;
        CreateItem("近战");
    }
    /// <summary>
    /// Opens the mission panel on the in-progress tab; CreateItem's mission branch clears both
    /// mission lists.
    /// </summary>
    public void OpenMission()
    {
        GameManager.Instance.PanelMission.SetActive(true);
        ProceedMission.SetActive(true);
        CompleteMission.SetActive(false);
        WhatAction.Instance.MapKind = 5;
        CreateItem("进行中");
    }
    /// <summary>
    /// Shows the save sub-panel and sets MapKind 6 without building the load list; that list is
    /// built only when CreateItem receives the load label while MapKind is 6.
    /// </summary>
    public void OpenLoad()
    {
        GameManager.Instance.PanelSave.SetActive(true);
        Save.SetActive(true);
        Load.SetActive(false);
        WhatAction.Instance.MapKind = 6;
    }
    /// <summary>
    /// Opens the pet panel on the first pet-kind tab with MapKind 11.
    /// </summary>
    public void OpenPet()
    {
        GameManager.Instance.PanelPet.SetActive(true);
        for (int i = 0; i < PanelPet.Length; i++)
        {
            PanelPet[i].SetActive(false);
        }
        PanelPet[0].SetActive(true);
        WhatAction.Instance.MapKind = 11;
        CreateItem("电系");
    }

    /// <summary>
    /// Shows the treasure panel without resetting any tab and lists treasures under MapKind 12.
    /// </summary>
    public void OpenTreasure()
    {
        PanelTreasure.SetActive(true);
        WhatAction.Instance.MapKind = 12;
        CreateItem("宝物");
    }
    /// <summary>
    /// Toggles the battle item panel and rebuilds its list on both open and close, with MapKind 14.
    /// </summary>
    public void OpenBattleItem()
    {
        BattleItem.SetActive(!BattleItem.activeInHierarchy);
        WhatAction.Instance.MapKind = 14;
        CreateItem("战斗物品");
    }
    /// <summary>
    /// Clears the content container (child 1, child 0) of the first six rarity tabs. Destroying by
    /// index while reading childCount works because Destroy is deferred to the end of the frame, so
    /// the count and the child order do not change during the loop.
    /// </summary>
    void DestroyAllCharacter()
    {
        for (int i = 0; i < 6; i++)
        {
            for (int j = 0; j < CP[i].transform.GetChild(1).GetChild(0).childCount; j++)
            {
                Destroy(CP[i].transform.GetChild(1).GetChild(0).GetChild(j).gameObject);
            }
        }
    }
    /// <summary>
    /// Clears all four inventory tabs, using the same child 1, child 0 container path and deferred
    /// Destroy as the other clear helpers.
    /// </summary>
    void DestroyAllItem()
    {
        for (int i = 0; i < Consume.transform.GetChild(1).GetChild(0).childCount; i++)
        {
            Destroy(Consume.transform.GetChild(1).GetChild(0).GetChild(i).gameObject);
        }
        for (int i = 0; i < Book.transform.GetChild(1).GetChild(0).childCount; i++)
        {
            Destroy(Book.transform.GetChild(1).GetChild(0).GetChild(i).gameObject);
        }
        for (int i = 0; i < PetEgg.transform.GetChild(1).GetChild(0).childCount; i++)
        {
            Destroy(PetEgg.transform.GetChild(1).GetChild(0).GetChild(i).gameObject);
        }
        for (int i = 0; i < Other.transform.GetChild(1).GetChild(0).childCount; i++)
        {
            Destroy(Other.transform.GetChild(1).GetChild(0).GetChild(i).gameObject);
        }
    }
    /// <summary>
    /// Clears both the equipped and the unequipped skill tabs.
    /// </summary>
    void DestroyAllSkill()
    {
        for (int i = 0; i < UsedSkill.transform.GetChild(1).GetChild(0).childCount; i++)
        {
            Destroy(UsedSkill.transform.GetChild(1).GetChild(0).GetChild(i).gameObject);
        }
        for (int i = 0; i < UnUsedSkill.transform.GetChild(1).GetChild(0).childCount; i++)
        {
            Destroy(UnUsedSkill.transform.GetChild(1).GetChild(0).GetChild(i).gameObject);
        }
    }
    /// <summary>
    /// Clears the five equipment slot tabs.
    /// </summary>
    void DestroyAllEquip()
    {
        for (int i = 0; i < 5; i++)
        {
            for (int j = 0; j < Equip[i].transform.GetChild(1).GetChild(0).childCount; j++)
            {
                Destroy(Equip[i].transform.GetChild(1).GetChild(0).GetChild(j).gameObject);
            }
        }
    }
    /// <summary>
    /// Clears the two weapon tabs.
    /// </summary>
    void DestroyAllWeapon()
    {
        for (int i = 0; i < 2; i++)
        {
            for (int j = 0; j < Weapon[i].transform.GetChild(1).GetChild(0).childCount; j++)
            {
                Destroy(Weapon[i].transform.GetChild(1).GetChild(0).GetChild(j).gameObject);
            }
        }
    }
    /// <summary>
    /// Clears the three pet tabs.
    /// </summary>
    void DestroyAllPet()
    {
        for (int i = 0; i < 3; i++)
        {
            for (int j = 0; j < PanelPet[i].transform.GetChild(1).GetChild(0).childCount; j++)
            {
                Destroy(PanelPet[i].transform.GetChild(1).GetChild(0).GetChild(j).gameObject);
            }
        }
    }
    /// <summary>
    /// The treasure panel keeps its list deeper, at child 1, 2, 1, 0, which matches where
    /// CreateItem's treasure branch spawns entries (listpanel is child 1, 2 and entries go under
    /// its child 1, 0).
    /// </summary>
    void DestroyAllTreasure()
    {
        for (int i = 0; i < PanelTreasure.transform.GetChild(1).GetChild(2).GetChild(1).GetChild(0).childCount; i++)
        {
            Destroy(PanelTreasure.transform.GetChild(1).GetChild(2).GetChild(1).GetChild(0).GetChild(i).gameObject);
        }
    }
    /// <summary>
    /// Returns "Female" when the character's m_name equals one of six fixed names and "Male"
    /// otherwise; the character list appends the result to "Character" to pick the portrait sprite.
    /// </summary>
    public string WhatSex(int a)
    {
        string s = string.Empty;
        if (Cards.Instance.m_character[a].m_name == "周紫薇" || Cards.Instance.m_character[a].m_name == "刘玉琳" || Cards.Instance.m_character[a].m_name == "韩美馨" ||
            Cards.Instance.m_character[a].m_name == "沈佳宜" || Cards.Instance.m_character[a].m_name == "郭洋" || Cards.Instance.m_character[a].m_name == "南宫夕月")
        {
            s = "Female";
        }
        else
        {
            s = "Male";
        }
        return s;
    }
    /// <summary>
    /// Linear search of Cards.Instance.m_item by m_name. The loop does not stop at a match, so with
    /// duplicate names the last index wins; with no match the result is 0, the first item's index,
    /// and the caller cannot tell that apart from a real match on item 0.
    /// </summary>
    public int WhatItem(string s)
    {
        int a = 0;
        for (int i = 0; i < Cards.Instance.m_item.Count; i++)
        {
            if (s == Cards.Instance.m_item[i].m_name)
            {
                a = i;
            }
        }
        return a;
    }
    /// <summary>
    /// Same search over Cards.Instance.m_skill: the last matching index is returned, or 0 when no
    /// skill has that name.
    /// </summary>
    public int WhatSkill(string s)
    {
        int a = 0;
        for (int i = 0; i < Cards.Instance.m_skill.Count; i++)
        {
            if (s == Cards.Instance.m_skill[i].m_name)
            {
                a = i;
            }
        }
        return a;
    }
    /// <summary>
    /// Rebuilds one list. The label chooses the filter values in a and the target panel.
    /// WhatAction.Instance.MapKind, not the label, chooses which branch runs, so a label only has
    /// effect when paired with the MapKind its branch expects: consumable labels with 0, rarity
    /// labels with 1, pet kinds with 11, and so on.
    /// </summary>
    public void CreateItem(string what)
    {
        presentpanel = what;
        // Eight filter slots; each case fills only the first few and the rest stay null. Within
        // each case the filled values are distinct, so an entry is spawned at most once per list.
        string[] a = new string[8];
        switch (what)
        {
            // Consumables cover five item kinds; the other inventory tabs below use three each.
            case "消耗品":
                a[0] = "食物";
                a[1] = "药材";
                a[2] = "丹药";
                a[3] = "饲料";
                a[4] = "原料";
                listpanel = Consume;
                break;
            case "书籍":
                a[0] = "主动技能书";
                a[1] = "被动技能书";
                a[2] = "书信";
                listpanel = Book;
                break;
            case "宠物蛋":
                a[0] = "土系宠物蛋";
                a[1] = "电系宠物蛋";
                a[2] = "神秘系宠物蛋";
                listpanel = PetEgg;
                break;
            case "杂项":
                a[0] = "宝物";
                a[1] = "礼物";
                a[2] = "特殊";
                listpanel = Other;
                break;
            // Rarity tabs store a color name, which is compared with the character's GetRarity and
            // also reused inside the rich-text color tag around the name.
            case "普通":
                a[0] = "white";
                listpanel = CP[0];
                break;
            case "优秀":
                a[0] = "lime";
                listpanel = CP[1];
                break;
            case "精英":
                a[0] = "cyan";
                listpanel = CP[2];
                break;
            case "稀有":
                a[0] = "purple";
                listpanel = CP[3];
                break;
            case "史诗":
                a[0] = "red";
                listpanel = CP[4];
                break;
            case "传说":
                a[0] = "orange";
                listpanel = CP[5];
                break;
            // For the skill tabs a[0] is read directly by the skill branch to decide between the
            // equipped list and the owned list.
            case "出战中":
                listpanel = UsedSkill;
                a[0] = "出战中";
                break;
            case "未出战":
                listpanel = UnUsedSkill;
                a[0] = "未出战";
                break;
            // No filter is set: the battle skill branch lists all of the selected character's
            // skills.
            case "战斗技能":
                listpanel = BattleSkill;
                break;
            case "帽子":
                a[0] = "帽子";
                listpanel = Equip[0];
                break;
            case "衣服":
                a[0] = "衣服";
                listpanel = Equip[1];
                break;
            case "手":
                a[0] = "手";
                listpanel = Equip[2];
                break;
            case "裤子":
                a[0] = "裤子";
                listpanel = Equip[3];
                break;
            case "鞋":
                a[0] = "鞋";
                listpanel = Equip[4];
                break;
            case "近战":
                a[0] = "近战";
                listpanel = Weapon[0];
                break;
            case "远程":
                a[0] = "远程";
                listpanel = Weapon[1];
                break;
            case "进行中":
                a[0] = "进行中";
                listpanel = ProceedMission;
                break;
            case "已完成":
                a[0] = "已完成";
                listpanel = CompleteMission;
                break;
            // These cases set only the panel; their branches (load, trade, steal, treasure) never
            // read a.
            case "读档":
                listpanel = Load;
                break;
            case "商品":
                // For external panels listpanel is child 2 of child 1, and entries go under its
                // child 1, child 0, the same path the matching branch clears.
                listpanel = WhatAction.Instance.PanelTrade.transform.GetChild(1).GetChild(2).gameObject;
                break;
            case "礼物":
                a[0] = "礼物";
                listpanel = WhatAction.Instance.PanelGift.transform.GetChild(1).GetChild(2).gameObject;
                break;
            case "物品":
                listpanel = WhatAction.Instance.PanelSteal.transform.GetChild(1).GetChild(2).gameObject;
                break;
            case "电系":
                a[0] = "电系";
                listpanel = PanelPet[0];
                break;
            case "土系":
                a[0] = "土系";
                listpanel = PanelPet[1];
                break;
            case "神秘系":
                a[0] = "神秘系";
                listpanel = PanelPet[2];
                break;
            case "宝物":
                listpanel = PanelTreasure.transform.GetChild(1).GetChild(2).gameObject;
                break;
            // Identification lists m_item entries whose kind equals the treasure item kind, not
            // the separate m_treasure list that the treasure tab reads.
            case "鉴定":
                a[0] = "宝物";
                listpanel = PanelIdentify.transform.GetChild(1).GetChild(2).gameObject;
                break;
            // Battle items reuse one consumable kind as their only filter.
            case "战斗物品":
                a[0] = "丹药";
                listpanel = BattleItem;
                break;
        }
        //消耗品
        if (WhatAction.Instance.MapKind == 0)
        {
            // Clears all four inventory tabs, not only the one being filled, so switching tabs
            // leaves no stale entries.
            DestroyAllItem();
            for (int i = 0; i < Cards.Instance.m_item.Count; i++)
            {
                // Only items with a count above zero appear; a zero count hides the item entirely.
                if (Cards.Instance.m_item[i].GetNum > 0)
                {
                    for (int j = 0; j < a.Length; j++)
                    {
                        if (Cards.Instance.m_item[i].GetKind == a[j])
                        {
                            GameObject item = (GameObject)Resources.Load("Item", typeof(GameObject));
                            GameObject b = Instantiate(item, listpanel.transform.GetChild(1).GetChild(0));
                            // The entry name is the item's index in m_item, and its sprite is the
                            // resource named Item plus that index, so sprite assets follow list
                            // order: item 12 uses Item12.
                            b.name = string.Empty + i;
                            b.transform.GetChild(0).gameObject.GetComponent<Image>().sprite = (Sprite)Resources.Load("Item" + i, typeof(Sprite));
                            // Rarity strings double as color names in Unity rich text, so the name
                            // renders in the rarity color.
                            b.transform.GetChild(1).GetComponent<Text>().text = "<color=" + Cards.Instance.m_item[i].GetRarity + ">" + Cards.Instance.m_item[i].GetName + "</color>";
                            b.transform.GetChild(2).GetComponent<Text>().text = string.Empty + Cards.Instance.m_item[i].GetNum;
                            // b is declared inside the loop body, so each lambda captures its own
                            // entry and ShowBox receives the one that was clicked.
                            b.gameObject.GetComponent<Button>().onClick.AddListener(() => ShowBox(b.gameObject));
                        }
                    }
                }
            }
        }
        //角色
        else if (WhatAction.Instance.MapKind == 1)
        {
            // Clears all six rarity tabs before filling the selected one.
            DestroyAllCharacter();
            // Fragments needed to own a character, by rarity: white 10, lime 15, cyan 20, purple
            // 25, red and orange 30. The switch sets it for each listed character.
            int needPiece = 0;
            for (int i = 0; i < Cards.Instance.m_character.Count; i++)
            {
                for (int j = 0; j < a.Length; j++)
                {
                    // Only characters with at least one fragment whose rarity matches the tab are
                    // listed.
                    if (Cards.Instance.m_character[i].GetRarity == a[j] && Cards.Instance.m_character[i].piece > 0)
                    {
                        switch (Cards.Instance.m_character[i].GetRarity)
                        {
                            case "white":
                                needPiece = 10;
                                break;
                            case "lime":
                                needPiece = 15;
                                break;
                            case "cyan":
                                needPiece = 20;
                                break;
                            case "purple":
                                needPiece = 25;
                                break;
                            case "red":
                                needPiece = 30;
                                break;
                            case "orange":
                                needPiece = 30;
                                break;
                        }
                        GameObject item = (GameObject)Resources.Load("Character", typeof(GameObject));
                        GameObject b = Instantiate(item, listpanel.transform.GetChild(1).GetChild(0));
                        b.name = string.Empty + i;
                        b.gameObject.GetComponent<Image>().sprite = (Sprite)Resources.Load("Character" + WhatSex(i), typeof(Sprite));
                        b.transform.GetChild(0).GetComponent<Text>().text = "<color=" + Cards.Instance.m_character[i].GetRarity + ">" + Cards.Instance.m_character[i].GetName + "</color>";
                        // A white character with 12 fragments reaches the 10 needed and shows the
                        // owned label; with 7 it shows 7/10.
                        if (Cards.Instance.m_character[i].piece >= needPiece)
                        {
                            b.transform.GetChild(1).GetComponent<Text>().text = "已拥有";
                        }
                        else
                        {
                            b.transform.GetChild(1).GetComponent<Text>().text = string.Empty + Cards.Instance.m_character[i].piece + "/" + needPiece;
                        }
                        b.gameObject.GetComponent<Button>().onClick.AddListener(() => ShowBox(b.gameObject));
                    }
                }
            }
        }
        //技能
        else if (WhatAction.Instance.MapKind == 2)
        {
            // Clears both skill tabs, then fills the one named by a[0].
            DestroyAllSkill();
            if (a[0] == "出战中")
            {
                // Lists the skills of the character at index WhatAction.Instance.WHO. Each stored
                // skill name is turned into an m_skill index by WhatSkill for its sprite, color
                // and name. The entry name here is the position in that character's list, not the
                // m_skill index.
                for (int i = 0; i < Cards.Instance.m_character[WhatAction.Instance.WHO].skills.Count; i++)
                {
                    GameObject item = (GameObject)Resources.Load("Skill", typeof(GameObject));
                    GameObject b = Instantiate(item, listpanel.transform.GetChild(1).GetChild(0));
                    b.name = string.Empty + i;
                    b.transform.GetChild(0).gameObject.GetComponent<Image>().sprite = (Sprite)Resources.Load("Skill" + WhatSkill(Cards.Instance.m_character[WhatAction.Instance.WHO].skills[i]), typeof(Sprite));
                    b.transform.GetChild(1).GetComponent<Text>().text = "<color=" + Cards.Instance.m_skill[WhatSkill(Cards.Instance.m_character[WhatAction.Instance.WHO].skills[i])].GetRarity
                        + ">" + Cards.Instance.m_skill[WhatSkill(Cards.Instance.m_character[WhatAction.Instance.WHO].skills[i])].GetName + "</color>";
                    b.transform.GetChild(2).GetComponent<Text>().text = "出战中";
                    b.gameObject.GetComponent<Button>().onClick.AddListener(() => ShowBox(b.gameObject));
                }
            }
            else if (a[0] == "未出战")
            {
                // Lists every skill with a count above zero, named by its m_skill index, with the
                // count shown.
                for (int i = 0; i < Cards.Instance.m_skill.Count; i++)
                {
                    if (Cards.Instance.m_skill[i].GetNum > 0)
                    {
                        GameObject item = (GameObject)Resources.Load("Skill", typeof(GameObject));
                        GameObject b = Instantiate(item, listpanel.transform.GetChild(1).GetChild(0));
                        b.name = string.Empty + i;
                        b.transform.GetChild(0).gameObject.GetComponent<Image>().sprite = (Sprite)Resources.Load("Skill" + i, typeof(Sprite));
                        b.transform.GetChild(1).GetComponent<Text>().text = "<color=" + Cards.Instance.m_skill[i].GetRarity + ">" + Cards.Instance.m_skill[i].GetName + "</color>";
                        b.transform.GetChild(2).GetComponent<Text>().text = string.Empty + Cards.Instance.m_skill[i].GetNum;
                        b.gameObject.GetComponent<Button>().onClick.AddListener(() => ShowBox(b.gameObject));
                    }
                }
            }
        }
        //战斗技能
        else if (WhatAction.Instance.MapKind == 3)
        {
            // Battle skill and battle item panels keep entries under child 0, child 0 instead of
            // child 1, child 0, so they clear and spawn at that path.
            for (int i = 0; i < listpanel.transform.GetChild(0).GetChild(0).childCount; i++)
            {
                Destroy(listpanel.transform.GetChild(0).GetChild(0).GetChild(i).gameObject);
            }
            for (int i = 0; i < Cards.Instance.m_character[WhatAction.Instance.WHO].skills.Count; i++)
            {
                GameObject item = (GameObject)Resources.Load("Skill", typeof(GameObject));
                GameObject b = Instantiate(item, listpanel.transform.GetChild(0).GetChild(0));
                // The entry is named with the skill name itself; ShowBox turns it back into an
                // index through WhatSkill for Battle.Instance.skillnum.
                b.name = string.Empty + Cards.Instance.m_character[WhatAction.Instance.WHO].skills[i];
                b.transform.GetChild(0).gameObject.GetComponent<Image>().sprite = (Sprite)Resources.Load("Skill" + WhatSkill(Cards.Instance.m_character[WhatAction.Instance.WHO].skills[i]), typeof(Sprite));
                b.transform.GetChild(1).GetComponent<Text>().text = "<color=" + Cards.Instance.m_skill[WhatSkill(Cards.Instance.m_character[WhatAction.Instance.WHO].skills[i])].GetRarity
                    + ">" + Cards.Instance.m_skill[WhatSkill(Cards.Instance.m_character[WhatAction.Instance.WHO].skills[i])].GetName + "</color>";
                b.transform.GetChild(2).GetComponent<Text>().text = "出战中";
                b.gameObject.GetComponent<Button>().onClick.AddListener(() => ShowBox(b.gameObject));
            }
        }
        //装备
        else if (WhatAction.Instance.MapKind == 4)
        {
            // Equipment and weapon tabs share MapKind 4, so both sets of lists are cleared and
            // only myequip entries whose EType equals a[0] are rebuilt into the chosen tab.
            DestroyAllEquip();
            DestroyAllWeapon();
            for (int i = 0; i < Cards.Instance.myequip.Count; i++)
            {
                // An empty name marks an unused myequip slot, which is skipped.
                if (Cards.Instance.myequip[i].GetName != string.Empty && Cards.Instance.myequip[i].GetEType == a[0])
                {
                    GameObject item = (GameObject)Resources.Load("Equipment", typeof(GameObject));
                    GameObject b = Instantiate(item, listpanel.transform.GetChild(1).GetChild(0));
                    b.name = string.Empty + i;
                    // The sprite comes from the index of the m_equipment entry with the same name;
                    // with no match the prefab keeps its own image, and with duplicate names the
                    // last match wins.
                    for (int j = 0; j < Cards.Instance.m_equipment.Count; j++)
                    {
                        if (Cards.Instance.m_equipment[j].GetName == Cards.Instance.myequip[i].GetName)
                        {
                            b.transform.GetChild(0).gameObject.GetComponent<Image>().sprite = (Sprite)Resources.Load("Equipment" + j, typeof(Sprite));
                        }
                    }
                    b.transform.GetChild(1).GetComponent<Text>().text = "<color=" + Cards.Instance.myequip[i].GetRarity + ">" + Cards.Instance.myequip[i].GetName + "</color>";
                    b.gameObject.GetComponent<Button>().onClick.AddListener(() => ShowBox(b.gameObject));
                }
            }
        }
        //任务
        else if (WhatAction.Instance.MapKind == 5)
        {
            // Clears both mission tabs before filling the one that listpanel points to.
            for (int i = 0; i < ProceedMission.transform.GetChild(1).GetChild(0).childCount; i++)
            {
                Destroy(ProceedMission.transform.GetChild(1).GetChild(0).GetChild(i).gameObject);
            }
            for (int i = 0; i < CompleteMission.transform.GetChild(1).GetChild(0).childCount; i++)
            {
                Destroy(CompleteMission.transform.GetChild(1).GetChild(0).GetChild(i).gameObject);
            }
            for (int i = 0; i < Cards.Instance.m_mission.Count; i++)
            {
                for (int j = 0; j < a.Length; j++)
                {
                    // Shows missions whose GetStep equals the tab label. These entries get no
                    // click listener, so clicking them does not open the box.
                    if (Cards.Instance.m_mission[i].GetStep == a[j])
                    {
                        GameObject item = (GameObject)Resources.Load("Mission", typeof(GameObject));
                        GameObject b = Instantiate(item, listpanel.transform.GetChild(1).GetChild(0));
                        b.name = string.Empty + i;
                        b.transform.GetChild(0).GetComponent<Text>().text = "任务：" + Cards.Instance.m_mission[i].GetName;
                        b.transform.GetChild(1).GetComponent<Text>().text = Cards.Instance.m_mission[i].GetKind;
                        b.transform.GetChild(2).GetComponent<Text>().text = "任务描述：" + Cards.Instance.m_mission[i].GetDescription;
                        b.transform.GetChild(3).GetComponent<Text>().text = "任务目标：" + Cards.Instance.m_mission[i].GetTarget;
                        b.transform.GetChild(4).GetComponent<Text>().text = "任务奖励：" + Cards.Instance.m_mission[i].GetAward;
                    }

                }
            }
        }
        //读档
        else if (WhatAction.Instance.MapKind == 6)
        {
            for (int i = 0; i < Load.transform.GetChild(1).GetChild(0).childCount; i++)
            {
                Destroy(Load.transform.GetChild(1).GetChild(0).GetChild(i).gameObject);
            }
            // Checks save slots 0 through savetimes inclusive; savetimes 3 checks slots 0 to 3.
            // PlayerPrefs.GetInt returns 0 for a missing key, so slot 0 is still checked before
            // any save exists, and slots without a savename key are skipped.
            for (int j = 0; j < PlayerPrefs.GetInt("savetimes") + 1; j++)
            {
                if (PlayerPrefs.HasKey("savename" + j))
                {
                    // Reuses the Mission prefab for its five text children; the entry name is the
                    // slot number.
                    GameObject item = (GameObject)Resources.Load("Mission", typeof(GameObject));
                    GameObject b = Instantiate(item, listpanel.transform.GetChild(1).GetChild(0));
                    b.name = string.Empty + j;
                    b.transform.GetChild(0).GetComponent<Text>().text = "存档名：" + PlayerPrefs.GetString("savename" + j);
                    b.transform.GetChild(1).GetComponent<Text>().text = string.Empty;
                    // The timestamp joins five separate int keys (year, month, day, hour, minute)
                    // with slashes; a missing key prints as 0.
                    b.transform.GetChild(2).GetComponent<Text>().text = "存档时间：" + PlayerPrefs.GetInt("saveyear" + j) + "/" + PlayerPrefs.GetInt("savemonth" + j) + "/"
                    + PlayerPrefs.GetInt("saveday" + j) + "/" + PlayerPrefs.GetInt("savehour" + j) + "/" + PlayerPrefs.GetInt("saveminute" + j);
                    b.transform.GetChild(3).GetComponent<Text>().text = "存档功能还不完善";
                    b.transform.GetChild(4).GetComponent<Text>().text = "谨慎存档";
                    b.gameObject.GetComponent<Button>().onClick.AddListener(() => ShowBox(b.gameObject));
                }
            }
        }
        //商店
        else if (WhatAction.Instance.MapKind == 8)
        {
            // Lists every name in WhatAction.Instance.trades without a count check. Each entry is
            // named with the m_item index from WhatItem, so a name missing from m_item maps to
            // index 0.
            for (int i = 0; i < WhatAction.Instance.PanelTrade.transform.GetChild(1).GetChild(2).GetChild(1).GetChild(0).childCount; i++)
            {
                Destroy(WhatAction.Instance.PanelTrade.transform.GetChild(1).GetChild(2).GetChild(1).GetChild(0).GetChild(i).gameObject);
            }
            for (int i = 0; i < WhatAction.Instance.trades.Count; i++)
            {
                GameObject item = (GameObject)Resources.Load("Item", typeof(GameObject));
                GameObject b = Instantiate(item, listpanel.transform.GetChild(1).GetChild(0));
                b.name = string.Empty + WhatItem(WhatAction.Instance.trades[i]);
                b.transform.GetChild(0).gameObject.GetComponent<Image>().sprite = (Sprite)Resources.Load("Item" + WhatItem(WhatAction.Instance.trades[i]), typeof(Sprite));
                b.transform.GetChild(1).GetComponent<Text>().text = "<color=" + Cards.Instance.m_item[WhatItem(WhatAction.Instance.trades[i])].GetRarity + ">" + Cards.Instance.m_item[WhatItem(WhatAction.Instance.trades[i])].GetName + "</color>";
                b.transform.GetChild(2).GetComponent<Text>().text = string.Empty;
                b.gameObject.GetComponent<Button>().onClick.AddListener(() => ShowBox(b.gameObject));
            }
        }
        //送礼
        else if (WhatAction.Instance.MapKind == 9)
        {
            // Lists owned items whose kind matches the gift filter, in the same way as the
            // inventory branch but under the gift panel's path.
            for (int i = 0; i < WhatAction.Instance.PanelGift.transform.GetChild(1).GetChild(2).GetChild(1).GetChild(0).childCount; i++)
            {
                Destroy(WhatAction.Instance.PanelGift.transform.GetChild(1).GetChild(2).GetChild(1).GetChild(0).GetChild(i).gameObject);
            }
            for (int i = 0; i < Cards.Instance.m_item.Count; i++)
            {
                if (Cards.Instance.m_item[i].GetNum > 0)
                {
                    for (int j = 0; j < a.Length; j++)
                    {
                        if (Cards.Instance.m_item[i].GetKind == a[j])
                        {
                            GameObject item = (GameObject)Resources.Load("Item", typeof(GameObject));
                            GameObject b = Instantiate(item, listpanel.transform.GetChild(1).GetChild(0));
                            b.name = string.Empty + i;
                            b.transform.GetChild(0).gameObject.GetComponent<Image>().sprite = (Sprite)Resources.Load("Item" + i, typeof(Sprite));
                            b.transform.GetChild(1).GetComponent<Text>().text = "<color=" + Cards.Instance.m_item[i].GetRarity + ">" + Cards.Instance.m_item[i].GetName + "</color>";
                            b.transform.GetChild(2).GetComponent<Text>().text = string.Empty + Cards.Instance.m_item[i].GetNum;
                            b.gameObject.GetComponent<Button>().onClick.AddListener(() => ShowBox(b.gameObject));
                        }
                    }
                }
            }
        }
        //偷物品
        else if (WhatAction.Instance.MapKind == 10)
        {
            for (int i = 0; i < WhatAction.Instance.PanelSteal.transform.GetChild(1).GetChild(2).GetChild(1).GetChild(0).childCount; i++)
            {
                Destroy(WhatAction.Instance.PanelSteal.transform.GetChild(1).GetChild(2).GetChild(1).GetChild(0).GetChild(i).gameObject);
            }
            // The first slot is shown when its count is non-zero, the second when its name is
            // non-empty. Entries are named item1 and item2 rather than by index, and it1 and it2
            // keep the matching item names.
            if (Cards.Instance.m_npc[WhatAction.Instance.npcindex].itemnum1 != 0)
            {
                GameObject item = (GameObject)Resources.Load("Item", typeof(GameObject));
                GameObject b = Instantiate(item, listpanel.transform.GetChild(1).GetChild(0));
                b.name = "item1";
                it1 = Cards.Instance.m_npc[WhatAction.Instance.npcindex].item1;
                b.transform.GetChild(0).gameObject.GetComponent<Image>().sprite = (Sprite)Resources.Load("Item" + WhatItem(Cards.Instance.m_npc[WhatAction.Instance.npcindex].item1), typeof(Sprite));
                b.transform.GetChild(1).GetComponent<Text>().text = "<color=" + Cards.Instance.m_item[WhatItem(Cards.Instance.m_npc[WhatAction.Instance.npcindex].item1)].GetRarity
                    + ">" + Cards.Instance.m_item[WhatItem(Cards.Instance.m_npc[WhatAction.Instance.npcindex].item1)].GetName + "</color>";
                b.transform.GetChild(2).GetComponent<Text>().text = string.Empty + Cards.Instance.m_npc[WhatAction.Instance.npcindex].itemnum1;
                b.gameObject.GetComponent<Button>().onClick.AddListener(() => ShowBox(b.gameObject));
            }
            if (Cards.Instance.m_npc[WhatAction.Instance.npcindex].item2 != string.Empty)
            {
                GameObject item = (GameObject)Resources.Load("Item", typeof(GameObject));
                GameObject b = Instantiate(item, listpanel.transform.GetChild(1).GetChild(0));
                b.name = "item2";
                it2 = Cards.Instance.m_npc[WhatAction.Instance.npcindex].item2;
                b.transform.GetChild(0).gameObject.GetComponent<Image>().sprite = (Sprite)Resources.Load("Item" + WhatItem(Cards.Instance.m_npc[WhatAction.Instance.npcindex].item2), typeof(Sprite));
                b.transform.GetChild(1).GetComponent<Text>().text = "<color=" + Cards.Instance.m_item[WhatItem(Cards.Instance.m_npc[WhatAction.Instance.npcindex].item2)].GetRarity
                    + ">" + Cards.Instance.m_item[WhatItem(Cards.Instance.m_npc[WhatAction.Instance.npcindex].item2)].GetName + "</color>";
                b.transform.GetChild(2).GetComponent<Text>().text = string.Empty + Cards.Instance.m_npc[WhatAction.Instance.npcindex].itemnum2;
                b.gameObject.GetComponent<Button>().onClick.AddListener(() => ShowBox(b.gameObject));
            }
        }
        //宠物
        else if (WhatAction.Instance.MapKind == 11)
        {
            // Clears the three pet tabs, then lists pets from mypet whose kind equals the tab
            // label.
            DestroyAllPet();
            for (int i = 0; i < Cards.Instance.mypet.Count; i++)
            {
                // An empty name marks an unused mypet slot.
                if (Cards.Instance.mypet[i].m_name != string.Empty)
                {
                    for (int j = 0; j < a.Length; j++)
                    {
                        if (Cards.Instance.mypet[i].m_kind == a[j])
                        {
                            // Reuses the Equipment prefab, which has an image child and a name
                            // child.
                            GameObject item = (GameObject)Resources.Load("Equipment", typeof(GameObject));
                            GameObject b = Instantiate(item, listpanel.transform.GetChild(1).GetChild(0));
                            b.name = string.Empty + i;
                            // Maps the kind label to a sprite suffix: the electric kind gives
                            // Electric, the soil kind gives Soil, and any other kind falls through
                            // to Mystery.
                            string pet = string.Empty;
                            if (Cards.Instance.mypet[i].m_kind == "电系")
                            {
                                pet = "Electric";
                            }
                            else if (Cards.Instance.mypet[i].m_kind == "土系")
                            {
                                pet = "Soil";
                            }
                            else
                            {
                                pet = "Mystery";
                            }
                            b.transform.GetChild(0).gameObject.GetComponent<Image>().sprite = (Sprite)Resources.Load("Pet" + pet, typeof(Sprite));
                            b.transform.GetChild(1).GetComponent<Text>().text = "<color=" + Cards.Instance.mypet[i].GetRarity + ">" + Cards.Instance.mypet[i].GetName + "</color>";
                            b.gameObject.GetComponent<Button>().onClick.AddListener(() => ShowBox(b.gameObject));
                        }
                    }
                }
            }
        }
        else if (WhatAction.Instance.MapKind == 12)
        {
            // Lists treasures with a count above zero; sprites are named Treasure plus the
            // m_treasure index.
            DestroyAllTreasure();
            for (int i = 0; i < Cards.Instance.m_treasure.Count; i++)
            {
                if (Cards.Instance.m_treasure[i].m_num > 0)
                {
                    GameObject item = (GameObject)Resources.Load("Item", typeof(GameObject));
                    GameObject b = Instantiate(item, listpanel.transform.GetChild(1).GetChild(0));
                    b.name = string.Empty + i;
                    b.transform.GetChild(0).gameObject.GetComponent<Image>().sprite = (Sprite)Resources.Load("Treasure" + i, typeof(Sprite));
                    b.transform.GetChild(1).GetComponent<Text>().text = "<color=" + Cards.Instance.m_treasure[i].m_rarity + ">" + Cards.Instance.m_treasure[i].m_name + "</color>";
                    b.transform.GetChild(2).GetComponent<Text>().text = string.Empty + Cards.Instance.m_treasure[i].m_num;
                    b.gameObject.GetComponent<Button>().onClick.AddListener(() => ShowBox(b.gameObject));
                }
            }
        }
        else if (WhatAction.Instance.MapKind == 13)
        {
            // Identification clears its deep list path and then lists owned items of the treasure
            // kind.
            for (int i = 0; i < PanelIdentify.transform.GetChild(1).GetChild(2).GetChild(1).GetChild(0).childCount; i++)
            {
                Destroy(PanelIdentify.transform.GetChild(1).GetChild(2).GetChild(1).GetChild(0).GetChild(i).gameObject);
            }
            for (int i = 0; i < Cards.Instance.m_item.Count; i++)
            {
                if (Cards.Instance.m_item[i].GetNum > 0)
                {
                    for (int j = 0; j < a.Length; j++)
                    {
                        if (Cards.Instance.m_item[i].GetKind == a[j])
                        {
                            GameObject item = (GameObject)Resources.Load("Item", typeof(GameObject));
                            GameObject b = Instantiate(item, listpanel.transform.GetChild(1).GetChild(0));
                            b.name = string.Empty + i;
                            b.transform.GetChild(0).gameObject.GetComponent<Image>().sprite = (Sprite)Resources.Load("Item" + i, typeof(Sprite));
                            b.transform.GetChild(1).GetComponent<Text>().text = "<color=" + Cards.Instance.m_item[i].GetRarity + ">" + Cards.Instance.m_item[i].GetName + "</color>";
                            b.transform.GetChild(2).GetComponent<Text>().text = string.Empty + Cards.Instance.m_item[i].GetNum;
                            b.gameObject.GetComponent<Button>().onClick.AddListener(() => ShowBox(b.gameObject));
                        }
                    }
                }
            }
        }
        else if (WhatAction.Instance.MapKind == 14)
        {
            // Clears the battle item container at child 0, child 0, then lists owned items of the
            // filtered kind.
            for (int i = 0; i < listpanel.transform.GetChild(0).GetChild(0).childCount; i++)
            {
                Destroy(listpanel.transform.GetChild(0).GetChild(0).GetChild(i).gameObject);
            }
            for (int i = 0; i < Cards.Instance.m_item.Count; i++)
            {
                if (Cards.Instance.m_item[i].GetNum > 0)
                {
                    for (int j = 0; j < a.Length; j++)
                    {
                        if (Cards.Instance.m_item[i].GetKind == a[j])
                        {
                            GameObject item = (GameObject)Resources.Load("Item", typeof(GameObject));
                            GameObject b = Instantiate(item, listpanel.transform.GetChild(0).GetChild(0));
                            // The entry name is the m_item index, which ShowBox parses back with
                            // int.Parse for Battle.Instance.itemnum.
                            b.name = string.Empty + i;
                            b.transform.GetChild(0).gameObject.GetComponent<Image>().sprite = (Sprite)Resources.Load("Item" + i, typeof(Sprite));
                            b.transform.GetChild(1).GetComponent<Text>().text = "<color=" + Cards.Instance.m_item[i].GetRarity + ">" + Cards.Instance.m_item[i].GetName + "</color>";
                            b.transform.GetChild(2).GetComponent<Text>().text = string.Empty + Cards.Instance.m_item[i].GetNum;
                            b.gameObject.GetComponent<Button>().onClick.AddListener(() => ShowBox(b.gameObject));
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Opens the context box for a clicked entry. It places the button frame beside the mouse,
    /// hides every button and then shows only those that fit the current MapKind. It ends by
    /// storing the entry name in WhatAction.Instance.ItemName.
    /// </summary>
    public void ShowBox(GameObject item)
    {
        Vector3 pos = new Vector3();
        // Offsets are set only for screen widths of exactly 1440 (400, 360) and 1080 (300, 260);
        // any other width leaves both at 0, so the box opens at the mouse position.
        int offx = 0;
        int offy = 0;
        if (Screen.width == 1440)
        {
            offx = 400;
            offy = 360;
        }
        else if (Screen.width == 1080)
        {
            offx = 300;
            offy = 260;
        }
        // Entries in the left half open the box to the right of the mouse, others to the left. At
        // width 1440 an entry at x 300 is below 720, so a mouse at (300, 500) gives pos (700,
        // 140).
        if (item.transform.position.x <= Screen.width / 2)
        {
            pos = new Vector3(Input.mousePosition.x + offx, Input.mousePosition.y - offy, Input.mousePosition.z);
        }
        else if (item.transform.position.x > Screen.width / 2)
        {
            pos = new Vector3(Input.mousePosition.x - offx, Input.mousePosition.y - offy, Input.mousePosition.z);
        }
        Box.SetActive(true);
        // Hides every button under child 1 first, so buttons from a previous MapKind never stay
        // visible.
        for (int i = 0; i < Box.transform.GetChild(1).childCount; i++)
        {
            Box.transform.GetChild(1).GetChild(i).gameObject.SetActive(false);
        }
        Box.transform.GetChild(1).position = pos;
        //物品背包
        if (WhatAction.Instance.MapKind == 0)
        {
            // Inventory shows buttons 0 to 2 plus 17.
            for (int i = 0; i < 3; i++)
            {
                Box.transform.GetChild(1).GetChild(i).gameObject.SetActive(true);
            }
            Box.transform.GetChild(1).GetChild(17).gameObject.SetActive(true);
        }
        //角色背包
        else if (WhatAction.Instance.MapKind == 1)
        {
            Box.transform.GetChild(1).GetChild(1).gameObject.SetActive(true);
            Box.transform.GetChild(1).GetChild(3).gameObject.SetActive(true);
            Box.transform.GetChild(1).GetChild(4).gameObject.SetActive(true);
        }
        //技能背包
        else if (WhatAction.Instance.MapKind == 2)
        {
            // The visible skill tab decides the buttons: the equipped tab shows button 6, the
            // owned tab shows 1 and 5.
            if (UsedSkill.activeInHierarchy)
            {
                Box.transform.GetChild(1).GetChild(6).gameObject.SetActive(true);
            }
            else if (UnUsedSkill.activeInHierarchy)
            {
                Box.transform.GetChild(1).GetChild(1).gameObject.SetActive(true);
                Box.transform.GetChild(1).GetChild(5).gameObject.SetActive(true);
            }
        }
        //战斗技能
        if (WhatAction.Instance.MapKind == 3)
        {
            // Battle skill entries are named by skill name, so WhatSkill converts it to an m_skill
            // index, or 0 if the name is unknown.
            Battle.Instance.skillnum = WhatSkill(item.name);
            Box.transform.GetChild(1).GetChild(1).gameObject.SetActive(true);
            Box.transform.GetChild(1).GetChild(7).gameObject.SetActive(true);
        }
        //装备背包
        else if (WhatAction.Instance.MapKind == 4)
        {
            // Equipment and weapons share buttons 1, 2, 8 and 17.
            Box.transform.GetChild(1).GetChild(1).gameObject.SetActive(true);
            Box.transform.GetChild(1).GetChild(2).gameObject.SetActive(true);
            Box.transform.GetChild(1).GetChild(8).gameObject.SetActive(true);
            Box.transform.GetChild(1).GetChild(17).gameObject.SetActive(true);
        }
        //读档
        else if (WhatAction.Instance.MapKind == 6)
        {
            // Load entries show buttons 9 and 10; the entry name is the save slot number.
            Box.transform.GetChild(1).GetChild(9).gameObject.SetActive(true);
            Box.transform.GetChild(1).GetChild(10).gameObject.SetActive(true);
        }
        //购买物品
        else if (WhatAction.Instance.MapKind == 7)
        {
            // MapKind 7 has no list branch in CreateItem, but it still gets buttons 1 and 11 here.
            Box.transform.GetChild(1).GetChild(1).gameObject.SetActive(true);
            Box.transform.GetChild(1).GetChild(11).gameObject.SetActive(true);
        }
        //卖物品
        else if (WhatAction.Instance.MapKind == 8)
        {
            Box.transform.GetChild(1).GetChild(1).gameObject.SetActive(true);
            Box.transform.GetChild(1).GetChild(12).gameObject.SetActive(true);
        }
        else if (WhatAction.Instance.MapKind == 9)
        {
            Box.transform.GetChild(1).GetChild(1).gameObject.SetActive(true);
            Box.transform.GetChild(1).GetChild(13).gameObject.SetActive(true);
        }
        else if (WhatAction.Instance.MapKind == 10)
        {
            Box.transform.GetChild(1).GetChild(1).gameObject.SetActive(true);
            Box.transform.GetChild(1).GetChild(14).gameObject.SetActive(true);
        }
        else if (WhatAction.Instance.MapKind == 11)
        {
            // Pets show buttons 1 to 3 plus 15.
            for (int i = 1; i < 4; i++)
            {
                Box.transform.GetChild(1).GetChild(i).gameObject.SetActive(true);
            }
            Box.transform.GetChild(1).GetChild(15).gameObject.SetActive(true);
        }
        else if (WhatAction.Instance.MapKind == 12)
        {
            Box.transform.GetChild(1).GetChild(1).gameObject.SetActive(true);
            Box.transform.GetChild(1).GetChild(2).gameObject.SetActive(true);
        }
        else if (WhatAction.Instance.MapKind == 13)
        {
            // Identification shows only button 16.
            Box.transform.GetChild(1).GetChild(16).gameObject.SetActive(true);
        }
        else if (WhatAction.Instance.MapKind == 14)
        {
            // int.Parse requires a numeric name; battle item entries are named by m_item index, so
            // the parse succeeds for them.
            Battle.Instance.itemnum = int.Parse(item.name);
            Box.transform.GetChild(1).GetChild(1).gameObject.SetActive(true);
            Box.transform.GetChild(1).GetChild(18).gameObject.SetActive(true);
        }
        // Stores the clicked entry's name, which may be an index, a skill name, a save slot or
        // item1/item2 depending on MapKind. After the box opens, code outside this method can read
        // it there.
        WhatAction.Instance.ItemName = item.name;
    }
}
