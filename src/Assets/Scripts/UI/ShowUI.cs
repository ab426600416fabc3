/*
 * Builds and refreshes the game's list panels (inventory, characters, skills, equipment, missions,
 * saves, pets, treasures, trade, gift and steal lists) and the pop-up action box that opens when
 * an entry is clicked. Each Open method shows a panel, resets its tabs to the first one, writes a
 * mode number into WhatAction.Instance.MapKind and then calls CreateItem with a tab key.
 * CreateItem turns that key into a list of kind filters plus a target panel, and MapKind then
 * picks which data list from Cards.Instance is walked and which old entries are destroyed. Each
 * new entry is named after the index or name that ShowBox later reads back, and ShowBox uses the
 * same MapKind to choose which buttons of Box are shown. MapKind must therefore be set before
 * CreateItem or ShowBox runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class ShowUI : MonoBehaviour
{
    private void Awake()
    {
        // Stores this component as the shared instance, so other scripts can reach it once Awake
        // has run.
        Instance = this;
    }

    public void OpenPhone()
    {
        // The phone opens if at least one of the three phone items is held; WhatItem turns each
        // name into its index in Cards.Instance.m_item.
        if (Cards.Instance.m_item[WhatItem("大米手机")].GetNum > 0 || Cards.Instance.m_item[WhatItem("破旧的vovo手机")].GetNum > 0 || Cards.Instance.m_item[WhatItem("花为手机")].GetNum > 0)
        {
            // The checks run in a fixed order and each match overwrites process, so the last phone
            // held in that order sets the delay. For example, holding the 7-second phone and the
            // 2-second phone gives 2 seconds.
            float process = 0;
            if (Cards.Instance.m_item[WhatItem("破旧的vovo手机")].GetNum > 0)
            {
                process = 7f;
            }
            if (Cards.Instance.m_item[WhatItem("大米手机")].GetNum > 0)
            {
                process = 4f;
            }
            if (Cards.Instance.m_item[WhatItem("花为手机")].GetNum > 0)
            {
                process = 2f;
            }
            // The same delay goes to the progress display and to the coroutine, so the phone panel
            // appears when the progress finishes.
            GameManager.Instance.OnProcess("打开手机中", process);
            StartCoroutine(ComePhone(process));
        }
        else
        {
            Cards.Instance.InfoShow("没有手机");
        }
    }


    /// <summary>
    /// Waits the given number of seconds, then shows the phone panel; it keeps running only while
    /// this component's GameObject stays active.
    /// </summary>
    IEnumerator ComePhone(float delay)
    {
        yield return new WaitForSeconds(delay);
        PanelPhone.SetActive(true);
    }

    /// <summary>
    /// Opens the inventory on its first tab and fills it. MapKind 0 makes CreateItem clear all four
    /// item tabs and show items from the consumable kinds.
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
    /// Hides every rarity tab and then shows only the first one, so the panel always opens on the
    /// lowest rarity. StatsUpdate runs after the list is built.
    /// </summary>
    public void OpenCharacter()
    {
        GameManager.Instance.PanelCharacter.SetActive(true);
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
    /// Opens the skill panel on the in-use tab; the "出战中" key makes CreateItem list the current
    /// character's equipped skills.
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
    /// Flips the battle skill panel's visibility. The list is rebuilt on every call, including the
    /// call that hides it.
    /// </summary>
    public void OpenBattleSkill()
    {
        BattleSkill.SetActive(!BattleSkill.activeInHierarchy);
        WhatAction.Instance.MapKind = 3;
        CreateItem("战斗技能");
    }

    /// <summary>
    /// Equipment and weapons share MapKind 4, so CreateItem clears both the equipment and the
    /// weapon lists, and kind[0] picks the slot type to show.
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
    /// Uses MapKind 4, the same as equipment. Only the "近战" key and the first weapon tab separate
    /// it from OpenEquipment.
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

    public void OpenMission()
    {
        GameManager.Instance.PanelMission.SetActive(true);
        ProceedMission.SetActive(true);
        CompleteMission.SetActive(false);
        WhatAction.Instance.MapKind = 5;
        CreateItem("进行中");
    }

    /// <summary>
    /// Shows the save panel on its save tab and sets MapKind 6. No list is built here; the save
    /// list fills only when CreateItem runs while MapKind is 6.
    /// </summary>
    public void OpenLoad()
    {
        GameManager.Instance.PanelSave.SetActive(true);
        Save.SetActive(true);
        Load.SetActive(false);
        WhatAction.Instance.MapKind = 6;
    }

    /// <summary>
    /// Opens the pet panel on the first element tab and lists pets whose m_kind matches the "电系"
    /// key.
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
    /// MapKind 12 lists every treasure with a positive count. The "宝物" key only chooses the target
    /// panel and sets no kind filter.
    /// </summary>
    public void OpenTreasure()
    {
        PanelTreasure.SetActive(true);
        WhatAction.Instance.MapKind = 12;
        CreateItem("宝物");
    }

    /// <summary>
    /// Flips the in-battle item panel's visibility and rebuilds it. The "战斗物品" key filters items to
    /// a single kind.
    /// </summary>
    public void OpenBattleItem()
    {
        BattleItem.SetActive(!BattleItem.activeInHierarchy);
        WhatAction.Instance.MapKind = 14;
        CreateItem("战斗物品");
    }

    /// <summary>
    /// Clears the entries of all six rarity tabs. Each tab keeps its entries under child 1, then
    /// child 0, the same content path CreateItem fills.
    /// </summary>
    private void DestroyAllCharacter()
    {
        for (int i = 0; i < 6; i++)
        {
            // Unity's Destroy is deferred to the end of the frame, so childCount stays the same
            // during the loop and indexing by j reaches every child.
            for (int j = 0; j < CP[i].transform.GetChild(1).GetChild(0).childCount; j++)
            {
                Destroy(CP[i].transform.GetChild(1).GetChild(0).GetChild(j).gameObject);
            }
        }
    }

    /// <summary>
    /// Clears all four inventory tabs at once, so a refresh never leaves stale entries on a tab
    /// that is not the one being filled.
    /// </summary>
    private void DestroyAllItem()
    {
        for (int j = 0; j < Consume.transform.GetChild(1).GetChild(0).childCount; j++)
        {
            Destroy(Consume.transform.GetChild(1).GetChild(0).GetChild(j).gameObject);
        }
        for (int j = 0; j < Book.transform.GetChild(1).GetChild(0).childCount; j++)
        {
            Destroy(Book.transform.GetChild(1).GetChild(0).GetChild(j).gameObject);
        }
        for (int j = 0; j < PetEgg.transform.GetChild(1).GetChild(0).childCount; j++)
        {
            Destroy(PetEgg.transform.GetChild(1).GetChild(0).GetChild(j).gameObject);
        }
        for (int j = 0; j < Other.transform.GetChild(1).GetChild(0).childCount; j++)
        {
            Destroy(Other.transform.GetChild(1).GetChild(0).GetChild(j).gameObject);
        }
    }

    /// <summary>
    /// Clears both skill tabs. The in-use list and the owned list are always rebuilt from scratch.
    /// </summary>
    private void DestroyAllSkill()
    {
        for (int j = 0; j < UsedSkill.transform.GetChild(1).GetChild(0).childCount; j++)
        {
            Destroy(UsedSkill.transform.GetChild(1).GetChild(0).GetChild(j).gameObject);
        }
        for (int j = 0; j < UnUsedSkill.transform.GetChild(1).GetChild(0).childCount; j++)
        {
            Destroy(UnUsedSkill.transform.GetChild(1).GetChild(0).GetChild(j).gameObject);
        }
    }

    /// <summary>
    /// The fixed count 5 matches the five equipment keys in CreateItem, which map to Equip[0] to
    /// Equip[4].
    /// </summary>
    private void DestroyAllEquip()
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
    /// The fixed count 2 matches the two weapon keys, which map to Weapon[0] and Weapon[1].
    /// </summary>
    private void DestroyAllWeapon()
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
    /// The fixed count 3 matches the three pet element keys, which map to PanelPet[0] to
    /// PanelPet[2].
    /// </summary>
    private void DestroyAllPet()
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
    /// The treasure list is nested deeper than the tab panels. Its content sits under child 1,
    /// child 2, child 1, child 0.
    /// </summary>
    private void DestroyAllTreasure()
    {
        for (int j = 0; j < PanelTreasure.transform.GetChild(1).GetChild(2).GetChild(1).GetChild(0).childCount; j++)
        {
            Destroy(PanelTreasure.transform.GetChild(1).GetChild(2).GetChild(1).GetChild(0).GetChild(j).gameObject);
        }
    }

    /// <summary>
    /// Returns "Female" when the character at index num has one of six listed names and "Male"
    /// otherwise. CreateItem appends this to "Character" to load the portrait sprite.
    /// </summary>
    public string WhatSex(int num)
    {
        string calc = string.Empty;
        if (Cards.Instance.m_character[num].m_name == "周紫薇" || Cards.Instance.m_character[num].m_name == "刘玉琳" || Cards.Instance.m_character[num].m_name == "韩美馨" || Cards.Instance.m_character[num].m_name == "沈佳宜" || Cards.Instance.m_character[num].m_name == "郭洋" || Cards.Instance.m_character[num].m_name == "南宫夕月")
        {
            calc = "Female";
        }
        else
        {
            calc = "Male";
        }
        return calc;
    }

    /// <summary>
    /// Linear search by name. Later matches overwrite earlier ones, so a duplicate name resolves to
    /// its last index, and a name that matches nothing resolves to 0, the first item.
    /// </summary>
    public int WhatItem(string item)
    {
        int calc = 0;
        for (int i = 0; i < Cards.Instance.m_item.Count; i++)
        {
            if (item == Cards.Instance.m_item[i].m_name)
            {
                calc = i;
            }
        }
        return calc;
    }

    /// <summary>
    /// Same lookup as WhatItem but over Cards.Instance.m_skill. An unknown skill name gives index
    /// 0.
    /// </summary>
    public int WhatSkill(string skill)
    {
        int calc = 0;
        for (int i = 0; i < Cards.Instance.m_skill.Count; i++)
        {
            if (skill == Cards.Instance.m_skill[i].m_name)
            {
                calc = i;
            }
        }
        return calc;
    }

    /// <summary>
    /// Rebuilds one list. The switch maps panelName to up to eight kind strings and the listpanel
    /// that receives entries. Then MapKind, not panelName, chooses which data is walked and which
    /// old entries are destroyed.
    /// </summary>
    public void CreateItem(string panelName)
    {
        presentpanel = panelName;
        // Slots the switch does not fill stay null, and a null slot never equals the non-null kind
        // of a real record, so only the assigned kinds match.
        string[] kind = new string[8];
        switch (panelName)
        {
            case "消耗品":
                kind[0] = "食物";
                kind[1] = "药材";
                kind[2] = "丹药";
                kind[3] = "饲料";
                kind[4] = "原料";
                // Consumables show five item kinds, so one inventory tab mixes food, herbs, pills,
                // feed and materials.
                listpanel = Consume;
                break;
            case "书籍":
                kind[0] = "主动技能书";
                kind[1] = "被动技能书";
                kind[2] = "书信";
                listpanel = Book;
                break;
            case "宠物蛋":
                kind[0] = "土系宠物蛋";
                kind[1] = "电系宠物蛋";
                kind[2] = "神秘系宠物蛋";
                listpanel = PetEgg;
                break;
            case "杂项":
                kind[0] = "宝物";
                kind[1] = "礼物";
                kind[2] = "特殊";
                listpanel = Other;
                break;
            case "普通":
                // Character tabs filter by rarity colour strings. The same value is later put into
                // a rich-text color tag, so the colour names must be ones Unity's Text can render.
                kind[0] = "white";
                listpanel = CP[0];
                break;
            case "优秀":
                kind[0] = "lime";
                listpanel = CP[1];
                break;
            case "精英":
                kind[0] = "cyan";
                listpanel = CP[2];
                break;
            case "稀有":
                kind[0] = "purple";
                listpanel = CP[3];
                break;
            case "史诗":
                kind[0] = "red";
                listpanel = CP[4];
                break;
            case "传说":
                kind[0] = "orange";
                listpanel = CP[5];
                break;
            case "出战中":
                listpanel = UsedSkill;
                kind[0] = "出战中";
                break;
            case "未出战":
                listpanel = UnUsedSkill;
                kind[0] = "未出战";
                break;
            case "战斗技能":
                // The battle skill list needs no kind, because MapKind 3 always lists the current
                // character's equipped skills.
                listpanel = BattleSkill;
                break;
            case "帽子":
                kind[0] = "帽子";
                listpanel = Equip[0];
                break;
            case "衣服":
                kind[0] = "衣服";
                listpanel = Equip[1];
                break;
            case "手":
                kind[0] = "手";
                listpanel = Equip[2];
                break;
            case "裤子":
                kind[0] = "裤子";
                listpanel = Equip[3];
                break;
            case "鞋":
                kind[0] = "鞋";
                listpanel = Equip[4];
                break;
            case "近战":
                kind[0] = "近战";
                listpanel = Weapon[0];
                break;
            case "远程":
                kind[0] = "远程";
                listpanel = Weapon[1];
                break;
            case "进行中":
                kind[0] = "进行中";
                listpanel = ProceedMission;
                break;
            case "已完成":
                kind[0] = "已完成";
                listpanel = CompleteMission;
                break;
            case "读档":
                listpanel = Load;
                break;
            case "商品":
                // Trade, gift and steal panels belong to WhatAction. Their list root is child 1,
                // then child 2, and entries go under that root's child 1, then child 0.
                listpanel = WhatAction.Instance.PanelTrade.transform.GetChild(1).GetChild(2).gameObject;
                break;
            case "礼物":
                kind[0] = "礼物";
                listpanel = WhatAction.Instance.PanelGift.transform.GetChild(1).GetChild(2).gameObject;
                break;
            case "物品":
                listpanel = WhatAction.Instance.PanelSteal.transform.GetChild(1).GetChild(2).gameObject;
                break;
            case "电系":
                kind[0] = "电系";
                listpanel = PanelPet[0];
                break;
            case "土系":
                kind[0] = "土系";
                listpanel = PanelPet[1];
                break;
            case "神秘系":
                kind[0] = "神秘系";
                listpanel = PanelPet[2];
                break;
            case "宝物":
                // Treasures set no kind because MapKind 12 filters only on m_num.
                listpanel = PanelTreasure.transform.GetChild(1).GetChild(2).gameObject;
                break;
            case "鉴定":
                // Identification reuses the "宝物" kind, so the identify panel lists inventory items
                // of that kind.
                kind[0] = "宝物";
                listpanel = PanelIdentify.transform.GetChild(1).GetChild(2).gameObject;
                break;
            case "战斗物品":
                // In battle, only items of the "丹药" kind can be picked.
                kind[0] = "丹药";
                listpanel = BattleItem;
                break;
            default:
                break;
        }
        if (WhatAction.Instance.MapKind == 0)
        {
            // Clears every inventory tab, then adds each held item whose kind is in the filter.
            // Distinct kinds mean an item matches at most one slot and appears at most once.
            DestroyAllItem();
            for (int i = 0; i < Cards.Instance.m_item.Count; i++)
            {
                if (Cards.Instance.m_item[i].GetNum > 0)
                {
                    for (int j = 0; j < kind.Length; j++)
                    {
                        if (Cards.Instance.m_item[i].GetKind == kind[j])
                        {
                            // Each entry is named with the item's index so ShowBox can pass it on
                            // through WhatAction.Instance.ItemName. The icon is loaded as "Item"
                            // followed by the same index, so sprite resources must follow item
                            // list order.
                            GameObject prefab = (GameObject)Resources.Load("Item", typeof(GameObject));
                            GameObject entry = Instantiate(prefab, listpanel.transform.GetChild(1).GetChild(0));
                            entry.name = string.Empty + i;
                            entry.transform.GetChild(0).gameObject.GetComponent<Image>().sprite = (Sprite)Resources.Load("Item" + i, typeof(Sprite));
                            entry.transform.GetChild(1).GetComponent<Text>().text = "<color=" + Cards.Instance.m_item[i].GetRarity + ">" + Cards.Instance.m_item[i].GetName + "</color>";
                            entry.transform.GetChild(2).GetComponent<Text>().text = string.Empty + Cards.Instance.m_item[i].GetNum;
                            // The lambda captures entry, which is declared inside the loop, so
                            // each button opens the box for its own entry rather than the last one
                            // created.
                            entry.gameObject.GetComponent<Button>().onClick.AddListener(delegate
                            {
                                ShowBox(entry.gameObject);
                            });
                        }
                    }
                }
            }
        }
        else if (WhatAction.Instance.MapKind == 1)
        {
            DestroyAllCharacter();
            // Declared outside the loops, so the value carries over between characters. Only the
            // rarity match on the next line keeps it correct for each entry.
            int needPiece = 0;
            for (int i = 0; i < Cards.Instance.m_character.Count; i++)
            {
                for (int j = 0; j < kind.Length; j++)
                {
                    // Characters with zero pieces are hidden. A character is listed only on the
                    // tab whose colour matches its rarity.
                    if (Cards.Instance.m_character[i].GetRarity == kind[j] && Cards.Instance.m_character[i].piece > 0)
                    {
                        // Pieces needed rise from 5 for white to 10 for orange. For example, a
                        // lime character with 4 pieces shows "4/6", and with 6 or more it shows
                        // the owned label.
                        switch (Cards.Instance.m_character[i].GetRarity)
                        {
                            case "white":
                                needPiece = 5;
                                break;
                            case "lime":
                                needPiece = 6;
                                break;
                            case "cyan":
                                needPiece = 7;
                                break;
                            case "purple":
                                needPiece = 8;
                                break;
                            case "red":
                                needPiece = 9;
                                break;
                            case "orange":
                                needPiece = 10;
                                break;
                            default:
                                break;
                        }
                        GameObject prefab = (GameObject)Resources.Load("Character", typeof(GameObject));
                        GameObject entry = Instantiate(prefab, listpanel.transform.GetChild(1).GetChild(0));
                        entry.name = string.Empty + i;
                        // The portrait is chosen by sex only, so every character of the same sex
                        // shares one sprite.
                        entry.gameObject.GetComponent<Image>().sprite = (Sprite)Resources.Load("Character" + WhatSex(i), typeof(Sprite));
                        entry.transform.GetChild(0).GetComponent<Text>().text = "<color=" + Cards.Instance.m_character[i].GetRarity + ">" + Cards.Instance.m_character[i].GetName + "</color>";
                        if (Cards.Instance.m_character[i].piece >= needPiece)
                        {
                            entry.transform.GetChild(1).GetComponent<Text>().text = "已拥有";
                        }
                        else
                        {
                            entry.transform.GetChild(1).GetComponent<Text>().text = string.Empty + Cards.Instance.m_character[i].piece + "/" + needPiece;
                        }
                        entry.gameObject.GetComponent<Button>().onClick.AddListener(delegate
                        {
                            ShowBox(entry.gameObject);
                        });
                    }
                }
            }
        }
        else if (WhatAction.Instance.MapKind == 2)
        {
            DestroyAllSkill();
            // kind[0] separates the two skill tabs: "出战中" lists the current character's equipped
            // skills, and "未出战" lists every skill with a positive count.
            if (kind[0] == "出战中")
            {
                // WHO is the index of the current character. Its skills list holds names, which
                // WhatSkill turns into indexes for the sprite, rarity and name.
                for (int i = 0; i < Cards.Instance.m_character[WhatAction.Instance.WHO].skills.Count; i++)
                {
                    GameObject prefab = (GameObject)Resources.Load("Skill", typeof(GameObject));
                    GameObject entry = Instantiate(prefab, listpanel.transform.GetChild(1).GetChild(0));
                    // Here the entry name is the position within the character's skill list, not a
                    // skill index, whereas the unused tab uses the skill index.
                    entry.name = string.Empty + i;
                    entry.transform.GetChild(0).gameObject.GetComponent<Image>().sprite = (Sprite)Resources.Load("Skill" + WhatSkill(Cards.Instance.m_character[WhatAction.Instance.WHO].skills[i]), typeof(Sprite));
                    entry.transform.GetChild(1).GetComponent<Text>().text = "<color=" + Cards.Instance.m_skill[WhatSkill(Cards.Instance.m_character[WhatAction.Instance.WHO].skills[i])].GetRarity + ">" + Cards.Instance.m_skill[WhatSkill(Cards.Instance.m_character[WhatAction.Instance.WHO].skills[i])].GetName + "</color>";
                    entry.transform.GetChild(2).GetComponent<Text>().text = "出战中";
                    entry.gameObject.GetComponent<Button>().onClick.AddListener(delegate
                    {
                        ShowBox(entry.gameObject);
                    });
                }
            }
            else if (kind[0] == "未出战")
            {
                for (int i = 0; i < Cards.Instance.m_skill.Count; i++)
                {
                    if (Cards.Instance.m_skill[i].GetNum > 0)
                    {
                        GameObject prefab = (GameObject)Resources.Load("Skill", typeof(GameObject));
                        GameObject entry = Instantiate(prefab, listpanel.transform.GetChild(1).GetChild(0));
                        entry.name = string.Empty + i;
                        entry.transform.GetChild(0).gameObject.GetComponent<Image>().sprite = (Sprite)Resources.Load("Skill" + i, typeof(Sprite));
                        entry.transform.GetChild(1).GetComponent<Text>().text = "<color=" + Cards.Instance.m_skill[i].GetRarity + ">" + Cards.Instance.m_skill[i].GetName + "</color>";
                        entry.transform.GetChild(2).GetComponent<Text>().text = string.Empty + Cards.Instance.m_skill[i].GetNum;
                        entry.gameObject.GetComponent<Button>().onClick.AddListener(delegate
                        {
                            ShowBox(entry.gameObject);
                        });
                    }
                }
            }
        }
        else if (WhatAction.Instance.MapKind == 3)
        {
            // The battle skill panel keeps its entries under child 0, then child 0, unlike the
            // child 1 path used by the menu panels.
            for (int j = 0; j < listpanel.transform.GetChild(0).GetChild(0).childCount; j++)
            {
                Destroy(listpanel.transform.GetChild(0).GetChild(0).GetChild(j).gameObject);
            }
            for (int i = 0; i < Cards.Instance.m_character[WhatAction.Instance.WHO].skills.Count; i++)
            {
                GameObject prefab = (GameObject)Resources.Load("Skill", typeof(GameObject));
                GameObject entry = Instantiate(prefab, listpanel.transform.GetChild(0).GetChild(0));
                // The entry is named with the skill's name, because ShowBox in MapKind 3 passes
                // item.name to WhatSkill to set Battle.Instance.skillnum.
                entry.name = string.Empty + Cards.Instance.m_character[WhatAction.Instance.WHO].skills[i];
                entry.transform.GetChild(0).gameObject.GetComponent<Image>().sprite = (Sprite)Resources.Load("Skill" + WhatSkill(Cards.Instance.m_character[WhatAction.Instance.WHO].skills[i]), typeof(Sprite));
                entry.transform.GetChild(1).GetComponent<Text>().text = "<color=" + Cards.Instance.m_skill[WhatSkill(Cards.Instance.m_character[WhatAction.Instance.WHO].skills[i])].GetRarity + ">" + Cards.Instance.m_skill[WhatSkill(Cards.Instance.m_character[WhatAction.Instance.WHO].skills[i])].GetName + "</color>";
                entry.transform.GetChild(2).GetComponent<Text>().text = "出战中";
                entry.gameObject.GetComponent<Button>().onClick.AddListener(delegate
                {
                    ShowBox(entry.gameObject);
                });
            }
        }
        else if (WhatAction.Instance.MapKind == 4)
        {
            // Both lists are cleared because equipment and weapons share MapKind 4. Only the list
            // for kind[0] is refilled.
            DestroyAllEquip();
            DestroyAllWeapon();
            for (int i = 0; i < Cards.Instance.myequip.Count; i++)
            {
                // Empty-named records in myequip are skipped, and only those whose EType equals
                // the selected slot key are shown.
                if (Cards.Instance.myequip[i].GetName != string.Empty && Cards.Instance.myequip[i].GetEType == kind[0])
                {
                    GameObject prefab = (GameObject)Resources.Load("Equipment", typeof(GameObject));
                    GameObject entry = Instantiate(prefab, listpanel.transform.GetChild(1).GetChild(0));
                    entry.name = string.Empty + i;
                    // The icon index comes from the equipment's position in the m_equipment
                    // catalogue, not in myequip. The last name match wins, and with no match the
                    // prefab's default sprite stays.
                    for (int j = 0; j < Cards.Instance.m_equipment.Count; j++)
                    {
                        if (Cards.Instance.m_equipment[j].GetName == Cards.Instance.myequip[i].GetName)
                        {
                            entry.transform.GetChild(0).gameObject.GetComponent<Image>().sprite = (Sprite)Resources.Load("Equipment" + j, typeof(Sprite));
                        }
                    }
                    entry.transform.GetChild(1).GetComponent<Text>().text = "<color=" + Cards.Instance.myequip[i].GetRarity + ">" + Cards.Instance.myequip[i].GetName + "</color>";
                    entry.gameObject.GetComponent<Button>().onClick.AddListener(delegate
                    {
                        ShowBox(entry.gameObject);
                    });
                }
            }
        }
        else if (WhatAction.Instance.MapKind == 5)
        {
            // Both mission tabs are cleared, then missions whose step equals kind[0] fill the
            // selected tab. These entries get no click listener, so missions never open the box.
            for (int j = 0; j < ProceedMission.transform.GetChild(1).GetChild(0).childCount; j++)
            {
                Destroy(ProceedMission.transform.GetChild(1).GetChild(0).GetChild(j).gameObject);
            }
            for (int j = 0; j < CompleteMission.transform.GetChild(1).GetChild(0).childCount; j++)
            {
                Destroy(CompleteMission.transform.GetChild(1).GetChild(0).GetChild(j).gameObject);
            }
            for (int i = 0; i < Cards.Instance.m_mission.Count; i++)
            {
                for (int j = 0; j < kind.Length; j++)
                {
                    if (Cards.Instance.m_mission[i].GetStep == kind[j])
                    {
                        GameObject prefab = (GameObject)Resources.Load("Mission", typeof(GameObject));
                        GameObject entry = Instantiate(prefab, listpanel.transform.GetChild(1).GetChild(0));
                        entry.name = string.Empty + i;
                        entry.transform.GetChild(0).GetComponent<Text>().text = "任务：" + Cards.Instance.m_mission[i].GetName;
                        entry.transform.GetChild(1).GetComponent<Text>().text = Cards.Instance.m_mission[i].GetKind;
                        entry.transform.GetChild(2).GetComponent<Text>().text = "任务描述：" + Cards.Instance.m_mission[i].GetDescription;
                        entry.transform.GetChild(3).GetComponent<Text>().text = "任务目标：" + Cards.Instance.m_mission[i].GetTarget;
                        entry.transform.GetChild(4).GetComponent<Text>().text = "任务奖励：" + Cards.Instance.m_mission[i].GetAward;
                    }
                }
            }
        }
        else if (WhatAction.Instance.MapKind == 6)
        {
            // Save slots are read from PlayerPrefs under keys numbered 0 to "savetimes" inclusive.
            // For example, savetimes 3 checks slots 0 to 3, and a slot missing its "savename" key
            // is skipped.
            for (int j = 0; j < Load.transform.GetChild(1).GetChild(0).childCount; j++)
            {
                Destroy(Load.transform.GetChild(1).GetChild(0).GetChild(j).gameObject);
            }
            for (int i = 0; i < PlayerPrefs.GetInt("savetimes") + 1; i++)
            {
                if (PlayerPrefs.HasKey("savename" + i))
                {
                    // Save slots reuse the Mission prefab for its five text children. The time
                    // line joins year, month, day, hour and minute with slashes.
                    GameObject prefab = (GameObject)Resources.Load("Mission", typeof(GameObject));
                    GameObject entry = Instantiate(prefab, listpanel.transform.GetChild(1).GetChild(0));
                    entry.name = string.Empty + i;
                    entry.transform.GetChild(0).GetComponent<Text>().text = "存档名：" + PlayerPrefs.GetString("savename" + i);
                    entry.transform.GetChild(1).GetComponent<Text>().text = string.Empty;
                    entry.transform.GetChild(2).GetComponent<Text>().text = "存档时间：" + PlayerPrefs.GetInt("saveyear" + i) + "/" + PlayerPrefs.GetInt("savemonth" + i) + "/" + PlayerPrefs.GetInt("saveday" + i) + "/" + PlayerPrefs.GetInt("savehour" + i) + "/" + PlayerPrefs.GetInt("saveminute" + i);
                    entry.transform.GetChild(3).GetComponent<Text>().text = "存档功能还不完善";
                    entry.transform.GetChild(4).GetComponent<Text>().text = "谨慎存档";
                    entry.gameObject.GetComponent<Button>().onClick.AddListener(delegate
                    {
                        ShowBox(entry.gameObject);
                    });
                }
            }
        }
        else if (WhatAction.Instance.MapKind == 8)
        {
            // Trade entries come from WhatAction.Instance.trades, a list of item names. Each entry
            // is named with the WhatItem index of its name.
            for (int i = 0; i < WhatAction.Instance.PanelTrade.transform.GetChild(1).GetChild(2).GetChild(1).GetChild(0).childCount; i++)
            {
                Destroy(WhatAction.Instance.PanelTrade.transform.GetChild(1).GetChild(2).GetChild(1).GetChild(0).GetChild(i).gameObject);
            }
            for (int i = 0; i < WhatAction.Instance.trades.Count; i++)
            {
                GameObject prefab = (GameObject)Resources.Load("Item", typeof(GameObject));
                GameObject entry = Instantiate(prefab, listpanel.transform.GetChild(1).GetChild(0));
                entry.name = string.Empty + WhatItem(WhatAction.Instance.trades[i]);
                entry.transform.GetChild(0).gameObject.GetComponent<Image>().sprite = (Sprite)Resources.Load("Item" + WhatItem(WhatAction.Instance.trades[i]), typeof(Sprite));
                entry.transform.GetChild(1).GetComponent<Text>().text = "<color=" + Cards.Instance.m_item[WhatItem(WhatAction.Instance.trades[i])].GetRarity + ">" + Cards.Instance.m_item[WhatItem(WhatAction.Instance.trades[i])].GetName + "</color>";
                entry.transform.GetChild(2).GetComponent<Text>().text = string.Empty;
                entry.gameObject.GetComponent<Button>().onClick.AddListener(delegate
                {
                    ShowBox(entry.gameObject);
                });
            }
        }
        else if (WhatAction.Instance.MapKind == 9)
        {
            // The gift list shows held items of the gift kind, using the same entry layout as the
            // inventory.
            for (int i = 0; i < WhatAction.Instance.PanelGift.transform.GetChild(1).GetChild(2).GetChild(1).GetChild(0).childCount; i++)
            {
                Destroy(WhatAction.Instance.PanelGift.transform.GetChild(1).GetChild(2).GetChild(1).GetChild(0).GetChild(i).gameObject);
            }
            for (int i = 0; i < Cards.Instance.m_item.Count; i++)
            {
                if (Cards.Instance.m_item[i].GetNum > 0)
                {
                    for (int j = 0; j < kind.Length; j++)
                    {
                        if (Cards.Instance.m_item[i].GetKind == kind[j])
                        {
                            GameObject prefab = (GameObject)Resources.Load("Item", typeof(GameObject));
                            GameObject entry = Instantiate(prefab, listpanel.transform.GetChild(1).GetChild(0));
                            entry.name = string.Empty + i;
                            entry.transform.GetChild(0).gameObject.GetComponent<Image>().sprite = (Sprite)Resources.Load("Item" + i, typeof(Sprite));
                            entry.transform.GetChild(1).GetComponent<Text>().text = "<color=" + Cards.Instance.m_item[i].GetRarity + ">" + Cards.Instance.m_item[i].GetName + "</color>";
                            entry.transform.GetChild(2).GetComponent<Text>().text = string.Empty + Cards.Instance.m_item[i].GetNum;
                            entry.gameObject.GetComponent<Button>().onClick.AddListener(delegate
                            {
                                ShowBox(entry.gameObject);
                            });
                        }
                    }
                }
            }
        }
        else if (WhatAction.Instance.MapKind == 10)
        {
            for (int i = 0; i < WhatAction.Instance.PanelSteal.transform.GetChild(1).GetChild(2).GetChild(1).GetChild(0).childCount; i++)
            {
                Destroy(WhatAction.Instance.PanelSteal.transform.GetChild(1).GetChild(2).GetChild(1).GetChild(0).GetChild(i).gameObject);
            }
            // Shows up to two items of the NPC at npcindex. The first appears when its count is
            // non-zero and the second when its name is non-empty. Entry names "item1" and "item2"
            // tell ShowBox which one was clicked.
            if (Cards.Instance.m_npc[WhatAction.Instance.npcindex].itemnum1 != 0)
            {
                GameObject prefab = (GameObject)Resources.Load("Item", typeof(GameObject));
                GameObject entry = Instantiate(prefab, listpanel.transform.GetChild(1).GetChild(0));
                entry.name = "item1";
                // The item name is stored in it1 and it2 so the matching NPC item can be found by
                // name after an entry is clicked.
                it1 = Cards.Instance.m_npc[WhatAction.Instance.npcindex].item1;
                entry.transform.GetChild(0).gameObject.GetComponent<Image>().sprite = (Sprite)Resources.Load("Item" + WhatItem(Cards.Instance.m_npc[WhatAction.Instance.npcindex].item1), typeof(Sprite));
                entry.transform.GetChild(1).GetComponent<Text>().text = "<color=" + Cards.Instance.m_item[WhatItem(Cards.Instance.m_npc[WhatAction.Instance.npcindex].item1)].GetRarity + ">" + Cards.Instance.m_item[WhatItem(Cards.Instance.m_npc[WhatAction.Instance.npcindex].item1)].GetName + "</color>";
                entry.transform.GetChild(2).GetComponent<Text>().text = string.Empty + Cards.Instance.m_npc[WhatAction.Instance.npcindex].itemnum1;
                entry.gameObject.GetComponent<Button>().onClick.AddListener(delegate
                {
                    ShowBox(entry.gameObject);
                });
            }
            if (Cards.Instance.m_npc[WhatAction.Instance.npcindex].item2 != string.Empty)
            {
                GameObject prefab = (GameObject)Resources.Load("Item", typeof(GameObject));
                GameObject entry = Instantiate(prefab, listpanel.transform.GetChild(1).GetChild(0));
                entry.name = "item2";
                it2 = Cards.Instance.m_npc[WhatAction.Instance.npcindex].item2;
                entry.transform.GetChild(0).gameObject.GetComponent<Image>().sprite = (Sprite)Resources.Load("Item" + WhatItem(Cards.Instance.m_npc[WhatAction.Instance.npcindex].item2), typeof(Sprite));
                entry.transform.GetChild(1).GetComponent<Text>().text = "<color=" + Cards.Instance.m_item[WhatItem(Cards.Instance.m_npc[WhatAction.Instance.npcindex].item2)].GetRarity + ">" + Cards.Instance.m_item[WhatItem(Cards.Instance.m_npc[WhatAction.Instance.npcindex].item2)].GetName + "</color>";
                entry.transform.GetChild(2).GetComponent<Text>().text = string.Empty + Cards.Instance.m_npc[WhatAction.Instance.npcindex].itemnum2;
                entry.gameObject.GetComponent<Button>().onClick.AddListener(delegate
                {
                    ShowBox(entry.gameObject);
                });
            }
        }
        else if (WhatAction.Instance.MapKind == 11)
        {
            // Pets reuse the Equipment prefab. Records with an empty name are skipped, and each
            // pet lands on the tab whose element key equals its m_kind.
            DestroyAllPet();
            for (int i = 0; i < Cards.Instance.mypet.Count; i++)
            {
                if (Cards.Instance.mypet[i].m_name != string.Empty)
                {
                    for (int j = 0; j < kind.Length; j++)
                    {
                        if (Cards.Instance.mypet[i].m_kind == kind[j])
                        {
                            GameObject prefab = (GameObject)Resources.Load("Equipment", typeof(GameObject));
                            GameObject entry = Instantiate(prefab, listpanel.transform.GetChild(1).GetChild(0));
                            entry.name = string.Empty + i;
                            string pet = string.Empty;
                            // Picks the sprite suffix from the element. Any kind other than the
                            // first two falls through to "Mystery".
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
                            entry.transform.GetChild(0).gameObject.GetComponent<Image>().sprite = (Sprite)Resources.Load("Pet" + pet, typeof(Sprite));
                            entry.transform.GetChild(1).GetComponent<Text>().text = "<color=" + Cards.Instance.mypet[i].GetRarity + ">" + Cards.Instance.mypet[i].GetName + "</color>";
                            entry.gameObject.GetComponent<Button>().onClick.AddListener(delegate
                            {
                                ShowBox(entry.gameObject);
                            });
                        }
                    }
                }
            }
        }
        else if (WhatAction.Instance.MapKind == 12)
        {
            // Treasures are listed by index in m_treasure. Their sprites load as "Treasure"
            // followed by that index, and only entries with m_num above zero are shown.
            DestroyAllTreasure();
            for (int i = 0; i < Cards.Instance.m_treasure.Count; i++)
            {
                if (Cards.Instance.m_treasure[i].m_num > 0)
                {
                    GameObject prefab = (GameObject)Resources.Load("Item", typeof(GameObject));
                    GameObject entry = Instantiate(prefab, listpanel.transform.GetChild(1).GetChild(0));
                    entry.name = string.Empty + i;
                    entry.transform.GetChild(0).gameObject.GetComponent<Image>().sprite = (Sprite)Resources.Load("Treasure" + i, typeof(Sprite));
                    entry.transform.GetChild(1).GetComponent<Text>().text = "<color=" + Cards.Instance.m_treasure[i].m_rarity + ">" + Cards.Instance.m_treasure[i].m_name + "</color>";
                    entry.transform.GetChild(2).GetComponent<Text>().text = string.Empty + Cards.Instance.m_treasure[i].m_num;
                    entry.gameObject.GetComponent<Button>().onClick.AddListener(delegate
                    {
                        ShowBox(entry.gameObject);
                    });
                }
            }
        }
        else if (WhatAction.Instance.MapKind == 13)
        {
            // The identify list clears its own deep content path and then lists held items of the
            // "宝物" kind set by the "鉴定" case.
            for (int i = 0; i < PanelIdentify.transform.GetChild(1).GetChild(2).GetChild(1).GetChild(0).childCount; i++)
            {
                Destroy(PanelIdentify.transform.GetChild(1).GetChild(2).GetChild(1).GetChild(0).GetChild(i).gameObject);
            }
            for (int i = 0; i < Cards.Instance.m_item.Count; i++)
            {
                if (Cards.Instance.m_item[i].GetNum > 0)
                {
                    for (int j = 0; j < kind.Length; j++)
                    {
                        if (Cards.Instance.m_item[i].GetKind == kind[j])
                        {
                            GameObject prefab = (GameObject)Resources.Load("Item", typeof(GameObject));
                            GameObject entry = Instantiate(prefab, listpanel.transform.GetChild(1).GetChild(0));
                            entry.name = string.Empty + i;
                            entry.transform.GetChild(0).gameObject.GetComponent<Image>().sprite = (Sprite)Resources.Load("Item" + i, typeof(Sprite));
                            entry.transform.GetChild(1).GetComponent<Text>().text = "<color=" + Cards.Instance.m_item[i].GetRarity + ">" + Cards.Instance.m_item[i].GetName + "</color>";
                            entry.transform.GetChild(2).GetComponent<Text>().text = string.Empty + Cards.Instance.m_item[i].GetNum;
                            entry.gameObject.GetComponent<Button>().onClick.AddListener(delegate
                            {
                                ShowBox(entry.gameObject);
                            });
                        }
                    }
                }
            }
        }
        else if (WhatAction.Instance.MapKind == 14)
        {
            // Like the battle skill list, the battle item panel keeps its entries under child 0,
            // then child 0.
            for (int i = 0; i < listpanel.transform.GetChild(0).GetChild(0).childCount; i++)
            {
                Destroy(listpanel.transform.GetChild(0).GetChild(0).GetChild(i).gameObject);
            }
            for (int i = 0; i < Cards.Instance.m_item.Count; i++)
            {
                if (Cards.Instance.m_item[i].GetNum > 0)
                {
                    for (int j = 0; j < kind.Length; j++)
                    {
                        if (Cards.Instance.m_item[i].GetKind == kind[j])
                        {
                            GameObject prefab = (GameObject)Resources.Load("Item", typeof(GameObject));
                            GameObject entry = Instantiate(prefab, listpanel.transform.GetChild(0).GetChild(0));
                            entry.name = string.Empty + i;
                            entry.transform.GetChild(0).gameObject.GetComponent<Image>().sprite = (Sprite)Resources.Load("Item" + i, typeof(Sprite));
                            entry.transform.GetChild(1).GetComponent<Text>().text = "<color=" + Cards.Instance.m_item[i].GetRarity + ">" + Cards.Instance.m_item[i].GetName + "</color>";
                            entry.transform.GetChild(2).GetComponent<Text>().text = string.Empty + Cards.Instance.m_item[i].GetNum;
                            entry.gameObject.GetComponent<Button>().onClick.AddListener(delegate
                            {
                                ShowBox(entry.gameObject);
                            });
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Places the action box near the pointer and shows only the buttons for the current MapKind.
    /// It records item.name in WhatAction.Instance.ItemName, so whatever acts on the box reads the
    /// index or name CreateItem wrote.
    /// </summary>
    public void ShowBox(GameObject item)
    {
        Vector3 pos = new Vector3();
        int offx = 0;
        int offy = 0;
        // Offsets exist only for screen widths of exactly 1440 and 1080. At any other width both
        // stay 0 and the box sits at the pointer.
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
        // Entries on the left half push the box to the right of the pointer, and others push it to
        // the left. For example, at width 1440 with the entry at x 500 and the pointer at (600,
        // 400), the box goes to (1000, 40).
        if (item.transform.position.x <= Screen.width / 2)
        {
            pos = new Vector3(Input.mousePosition.x + offx, Input.mousePosition.y - offy, Input.mousePosition.z);
        }
        else if (item.transform.position.x > Screen.width / 2)
        {
            pos = new Vector3(Input.mousePosition.x - offx, Input.mousePosition.y - offy, Input.mousePosition.z);
        }
        Box.SetActive(true);
        // Every button under the box is hidden first, so only the ones the MapKind branch enables
        // stay visible.
        for (int i = 0; i < Box.transform.GetChild(1).childCount; i++)
        {
            Box.transform.GetChild(1).GetChild(i).gameObject.SetActive(false);
        }
        Box.transform.GetChild(1).position = pos;
        if (WhatAction.Instance.MapKind == 0)
        {
            for (int i = 0; i < 3; i++)
            {
                Box.transform.GetChild(1).GetChild(i).gameObject.SetActive(true);
            }
            Box.transform.GetChild(1).GetChild(17).gameObject.SetActive(true);
        }
        else if (WhatAction.Instance.MapKind == 1)
        {
            Box.transform.GetChild(1).GetChild(1).gameObject.SetActive(true);
            Box.transform.GetChild(1).GetChild(3).gameObject.SetActive(true);
            Box.transform.GetChild(1).GetChild(4).gameObject.SetActive(true);
        }
        else if (WhatAction.Instance.MapKind == 2)
        {
            // Which skill buttons appear depends on the visible skill tab, not on kind, because
            // the box only sees MapKind and the clicked entry.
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
        else if (WhatAction.Instance.MapKind == 3)
        {
            // Battle skill entries are named with skill names, so the chosen skill's index goes to
            // Battle before the box is shown.
            Battle.Instance.skillnum = WhatSkill(item.name);
            Box.transform.GetChild(1).GetChild(1).gameObject.SetActive(true);
            Box.transform.GetChild(1).GetChild(7).gameObject.SetActive(true);
        }
        else if (WhatAction.Instance.MapKind == 4)
        {
            Box.transform.GetChild(1).GetChild(1).gameObject.SetActive(true);
            Box.transform.GetChild(1).GetChild(2).gameObject.SetActive(true);
            Box.transform.GetChild(1).GetChild(8).gameObject.SetActive(true);
            Box.transform.GetChild(1).GetChild(17).gameObject.SetActive(true);
        }
        else if (WhatAction.Instance.MapKind == 6)
        {
            Box.transform.GetChild(1).GetChild(9).gameObject.SetActive(true);
            Box.transform.GetChild(1).GetChild(10).gameObject.SetActive(true);
        }
        else if (WhatAction.Instance.MapKind == 7)
        {
            Box.transform.GetChild(1).GetChild(1).gameObject.SetActive(true);
            Box.transform.GetChild(1).GetChild(11).gameObject.SetActive(true);
        }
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
            Box.transform.GetChild(1).GetChild(16).gameObject.SetActive(true);
        }
        else if (WhatAction.Instance.MapKind == 14)
        {
            // Battle item entries are named with item indexes, so int.Parse turns the name into
            // Battle.Instance.itemnum.
            Battle.Instance.itemnum = int.Parse(item.name);
            Box.transform.GetChild(1).GetChild(1).gameObject.SetActive(true);
            Box.transform.GetChild(1).GetChild(18).gameObject.SetActive(true);
        }
        // Set last and in every mode. Even when no branch matches, the name of the most recent
        // click is kept.
        WhatAction.Instance.ItemName = item.name;
    }
}
