/*
 * Holds the game's runtime tables as a scene singleton: NPCs, characters, items, skills, missions,
 * equipment templates and owned equipment, pets and treasures. At start it fills them either from
 * '#'-separated JSON text under StreamingAssets or, when a load was requested, from one numbered
 * save slot. SaveGame writes the tables back as one JSON record per line, with slot metadata kept
 * in PlayerPrefs. It also runs the card shop: BuyCards charges money and arms a draw count,
 * RandomCards reveals a character or calls CreateEquipment, and NextCards steps through the
 * remaining reveals. Every frame, Update refreshes the money label and recomputes each character's
 * attack and defense.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Fungus;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;

/// <summary>
/// Reached through the static Instance rather than a scene reference; all the shop, save and cheat
/// UI handlers are public methods on this one component.
/// </summary>
public class Cards : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake with no check for an existing instance, so the last Cards to wake is the
    /// one that Instance returns.
    /// </summary>
    static Cards _instance;

    public static Cards Instance
    {
        get
        {
            return _instance;
        }
    }

    /// <summary>
    /// Turns true only at the end of the loading coroutine, after InitializeData() has filled the
    /// lists or LoadData has read a slot; before that the lists may be empty.
    /// </summary>
    [HideInInspector] public bool IsInitialized;
    /// <summary>
    /// StreamingAssets folder, captured in Awake and handed to the loading coroutine in Start.
    /// </summary>
    private string path;

    /// <summary>
    /// SaveGame rebuilds this list with exactly one snapshot; LoadData appends what it reads and
    /// then uses element 0 only.
    /// </summary>
    public List<MyData> m_data = new List<MyData> { };

    /// <summary>
    /// Indexed by WhatAction.Instance.WHO for the active character and by bucket index in
    /// RandomCards, where the same index also selects the portrait sprite; CheatCharacter assumes
    /// at least 32 entries.
    /// </summary>
    public List<Character> m_character = new List<Character> { };

    public List<Item> m_item = new List<Item> { };

    public List<Skill> m_skill = new List<Skill> { };

    /// <summary>
    /// Equipment templates; a template's index here also names its sprite resource, "Equipment" +
    /// index, in both CreateEquipment overloads.
    /// </summary>
    public List<Equipment> m_equipment = new List<Equipment> { };

    /// <summary>
    /// Generated equipment instances appended by CreateEquipment; saved to and loaded from the
    /// "Equip" slot file, separate from the template file.
    /// </summary>
    public List<Equipment> myequip = new List<Equipment> { };

    public List<Pet> m_pet = new List<Pet> { };

    /// <summary>
    /// Saved to and loaded from the "MyPet" slot file, while m_pet goes to the "Pet" file.
    /// </summary>
    public List<Pet> mypet = new List<Pet> { };

    public List<Treasure> m_treasure = new List<Treasure> { };

    public List<Mission> m_mission = new List<Mission> { };

    public List<Npc> m_npc = new List<Npc> { };

    //金钱
    private int _mymoney;

    /// <summary>
    /// Count of OpenCheat calls; HelloCheat turns it into the cheat panel or resets it.
    /// </summary>
    int cheat;//判断是否作弊
    /// <summary>
    /// Seconds since the first counted tap; only advances while cheat is above zero.
    /// </summary>
    float cheattime;
    public GameObject Cheat;

    /// <summary>
    /// The setter clamps to 0..2,000,000,000. The cap sits about 147 million below int.MaxValue, so
    /// one addition smaller than that, such as CheatMoney's 999,999, cannot wrap before the setter
    /// sees it. Example: 1,999,500,000 + 999,999 stores 2,000,000,000, and 300 − 400 stores 0.
    /// </summary>
    public int MyMoney
    {
        get
        {
            return this._mymoney;
        }

        set
        {
            this._mymoney = value;
            if (_mymoney >= 2000000000)
            {
                _mymoney = 2000000000;
            }
            else if (_mymoney < 0)
            {
                _mymoney = 0;
            }
        }
    }

    public Text MoneyText;
    //名字
    private string _myname;

    public string MyName
    {
        get
        {
            return this._myname;
        }

        set
        {
            this._myname = value;
        }
    }

    //声望
    private int _myfame;

    /// <summary>
    /// The value is clamped to 0..5000 before the message is built, so the shown difference is the
    /// real change. Example: fame 4990 set to 5100 shows a rise of 10. Setting the same value takes
    /// the else branch and reports a rise of 0. LoadData writes _myfame directly so restoring a
    /// save posts no message.
    /// </summary>
    public int MyFame
    {
        get
        {
            return this._myfame;
        }

        set
        {
            value = Mathf.Clamp(value, 0, 5000);
            if (value < _myfame)
            {
                InfoShow("你的声望降低了" + (_myfame - value) + "点");
            }
            else
            {
                InfoShow("你的声望提高了" + (value - _myfame) + "点");
            }
            this._myfame = value;

        }
    }

    //善恶
    private int _mygood;

    /// <summary>
    /// Unlike MyFame, the message is chosen from the unclamped value before the clamp to -500..500.
    /// Example: at 500, setting 520 shows the upright message but the value stays 500. LoadData
    /// bypasses this setter through _mygood.
    /// </summary>
    public int MyGood
    {
        get
        {
            return this._mygood;
        }

        set
        {
            if (value < _mygood)
            {
                InfoShow("你变得更邪气逼人了……");
            }
            else
            {
                InfoShow("你变得更正气凌然了……");
            }
            this._mygood = value;
            if (_mygood >= 500)
            {
                _mygood = 500;
            }
            else if (_mygood < -500)
            {
                _mygood = -500;
            }

        }
    }

    /// <summary>
    /// Holds the name typed for a save; QuickSave swaps in a fixed name for the duration of one
    /// SaveGame call.
    /// </summary>
    public InputField SaveName;

    //卡池
    public int cardkind, choose;
    /// <summary>
    /// Number of extra reveals left in the current purchase. BuyCards sets 2, or 4 for pools 6 and
    /// 10, and each NextCards call reopens the card back while it is above zero. So one purchase
    /// shows the back 3 or 5 times in total.
    /// </summary>
    public int order;
    public GameObject Total;
    public GameObject RandomCard, RandomCardBack;
    public Text cardname;
    public Image cardImage;
    /// <summary>
    /// Raw text of the eight StreamingAssets files in the same order as the www array, so
    /// InitializeData() can match index to table. LoadData reuses data[0] as its line buffer.
    /// </summary>
    string[] data = new string[8];


    /// <summary>
    /// Runs before any Start, so Instance and path are ready when this or other components start.
    /// </summary>
    void Awake()
    {
        _instance = this;
        path = Application.streamingAssetsPath;
    }


    /// <summary>
    /// Switches GameManager to "黑屏" first, then starts the asynchronous load. The StartGame
    /// broadcast does not wait for IsInitialized.
    /// </summary>
    void Start()
    {
        GameManager.Instance.SwitchScenes("黑屏");
        StartCoroutine(InitializeData(path));

        // The flag is reset right after the Fungus message is sent, so "GameStart" fires only on
        // the first scene start after something sets StartGame to 1.
        if (PlayerPrefs.GetInt("StartGame") == 1)
        {
            Flowchart.BroadcastFungusMessage("GameStart");
            PlayerPrefs.SetInt("StartGame", 0);
        }

    }

    /// <summary>
    /// Each call counts one tap toward the panel trigger in HelloCheat.
    /// </summary>
    public void OpenCheat()
    {
        cheat++;
    }

    public void CheatMoney()
    {
        MyMoney += 999999;
    }

    /// <summary>
    /// The timer starts with the first tap. Eleven or more taps within 4 seconds open the Cheat
    /// panel and reset both counters; otherwise both counters reset once 4 seconds pass. Example:
    /// 11 taps in 3.2 s open the panel, while 8 taps followed by a pause reset at 4 s.
    /// </summary>
    void HelloCheat()
    {
        if (cheat > 0)
        {
            cheattime += Time.deltaTime;
            if (cheattime <= 4)
            {
                if (cheat > 10)
                {
                    cheattime = 0;
                    cheat = 0;
                    Cheat.SetActive(true);
                    InfoShow("Hello,Cheater:)");
                }
            }
            else
            {
                cheattime = 0;
                cheat = 0;
            }
        }
    }

    /// <summary>
    /// Sets piece to 30 for the first 32 characters. 30 is the highest needpiece used in
    /// RandomCards, so every rarity reads as complete afterwards.
    /// </summary>
    public void CheatCharacter()
    {
        for (int i = 0; i < 32; i++)
        {
            m_character[i].piece = 30;
        }
    }

    /// <summary>
    /// Refills the active character, chosen by WhatAction.Instance.WHO, to its life and internal
    /// limits.
    /// </summary>
    public void CheatHPMP()
    {
        m_character[WhatAction.Instance.WHO].GetLife = m_character[WhatAction.Instance.WHO].GetLLimit;
        m_character[WhatAction.Instance.WHO].GetInternal = m_character[WhatAction.Instance.WHO].GetILimit;
    }

    public void CheatItem()
    {
        // Reads the item name from the first child InputField of Canvas/Cheat, maps it to an index
        // with ShowUI.WhatItem, and adds one to that item's count.
        int whatitem = ShowUI.Instance.WhatItem(GameObject.Find("Canvas/Cheat").transform.GetChild(0).GetComponent<InputField>().text);
        m_item[whatitem].m_num++;
    }

    //控制项
    private void Update()
    {
        // Must run every frame because it accumulates Time.deltaTime.
        HelloCheat();
        MoneyText.text = "" + MyMoney;
        // Attack and defense are derived every frame, so writing GetAttack or GetDefense directly
        // is overwritten on the next frame; change GetForce, GetStrength, atadd or deadd instead.
        // Example: force 12 with atadd 5 gives 29 attack; strength 7 gives (int)10.5 = 10 defense
        // before deadd.
        for (int i = 0; i < m_character.Count; i++)
        {
            m_character[i].GetAttack = m_character[i].GetForce * 2 + m_character[i].atadd;
            m_character[i].GetDefense = (int)(m_character[i].GetStrength * 1.5f) + m_character[i].deadd;

        }
    }

    /// <summary>
    /// 初始化数据
    /// </summary>
    IEnumerator InitializeData(string path)
    {
        //相对路径不能直接读取。需要使用WWW来读取
        WWW[] www = new WWW[8];

        // All eight requests start at once; the file order here is the order InitializeData()
        // expects in data.
        www[0] = new WWW(path + "/Npc.json");
        www[1] = new WWW(path + "/Character.json");
        www[2] = new WWW(path + "/Item.json");
        www[3] = new WWW(path + "/Skill.json");
        www[4] = new WWW(path + "/Mission.json");
        www[5] = new WWW(path + "/Equipment.json");
        www[6] = new WWW(path + "/Pet.json");
        www[7] = new WWW(path + "/Treasure.json");


        // Waits on each request in turn, one frame at a time. Since they all started together,
        // this ends once every file has finished.
        for (int i = 0; i < www.Length; i++)
        {
            while (!www[i].isDone)
            {
                yield return new WaitForEndOfFrame();
            }
        }

        // Copied only after every request is done, so data never holds a partial text.
        for (int i = 0; i < data.Length; i++)
        {
            data[i] = www[i].text;
        }
        // IsInitialized is set after the synchronous parse or load, so readers of the flag see
        // fully filled lists.
        InitializeData();
        IsInitialized = true;
        yield return null;
    }

    /// <summary>
    /// 初始化
    /// </summary>
    private void InitializeData()
    {
        // LoadGame sets isload before reloading the scene. It is cleared first so a later scene
        // start begins a new game, and the slot number saved under "load" is put into
        // WhatAction.Instance.ItemName, which LoadData uses to build file names.
        if (PlayerPrefs.GetInt("isload") == 1)
        {
            PlayerPrefs.SetInt("isload", 0);
            WhatAction.Instance.ItemName = PlayerPrefs.GetString("load");
            LoadData();
        }
        else
        {
            string[] _data1, _data2, _data3, _data4, _data5, _data6, _data7, _data8;

            // In StreamingAssets, records are separated by '#'. Each piece is trimmed of
            // surrounding whitespace before JsonUtility parses it into the matching type.
            _data1 = data[0].Split('#');
            _data2 = data[1].Split('#');
            _data3 = data[2].Split('#');
            _data4 = data[3].Split('#');
            _data5 = data[4].Split('#');
            _data6 = data[5].Split('#');
            _data7 = data[6].Split('#');
            _data8 = data[7].Split('#');

            // GetUpperBound(0) is Length − 1, so each loop visits every split piece, including any
            // after a final '#'.
            for (int i = 0; i <= _data1.GetUpperBound(0); i++)
            {
                m_npc.Add(JsonUtility.FromJson<Npc>(_data1[i].Trim()));
            }

            for (int i = 0; i <= _data2.GetUpperBound(0); i++)
            {
                m_character.Add(JsonUtility.FromJson<Character>(_data2[i].Trim()));
            }

            for (int i = 0; i <= _data3.GetUpperBound(0); i++)
            {
                m_item.Add(JsonUtility.FromJson<Item>(_data3[i].Trim()));
            }

            for (int i = 0; i <= _data4.GetUpperBound(0); i++)
            {
                m_skill.Add(JsonUtility.FromJson<Skill>(_data4[i].Trim()));
            }

            for (int i = 0; i <= _data5.GetUpperBound(0); i++)
            {
                m_mission.Add(JsonUtility.FromJson<Mission>(_data5[i].Trim()));
            }

            for (int i = 0; i <= _data6.GetUpperBound(0); i++)
            {
                m_equipment.Add(JsonUtility.FromJson<Equipment>(_data6[i].Trim()));
            }

            for (int i = 0; i <= _data7.GetUpperBound(0); i++)
            {
                m_pet.Add(JsonUtility.FromJson<Pet>(_data7[i].Trim()));
            }

            for (int i = 0; i <= _data8.GetUpperBound(0); i++)
            {
                m_treasure.Add(JsonUtility.FromJson<Treasure>(_data8[i].Trim()));
            }
        }

    }

    /// <summary>
    /// 删除存档
    /// </summary>
    public void DeleteSave()
    {
        // Removes the six PlayerPrefs metadata keys and the eleven slot files for the slot held in
        // WhatAction.Instance.ItemName. File.Delete does not throw when a file is absent.
        // savetimes is left as is, so slot numbers are not reused.
        PlayerPrefs.DeleteKey("savename" + WhatAction.Instance.ItemName);
        PlayerPrefs.DeleteKey("saveyear" + WhatAction.Instance.ItemName);
        PlayerPrefs.DeleteKey("savemonth" + WhatAction.Instance.ItemName);
        PlayerPrefs.DeleteKey("saveday" + WhatAction.Instance.ItemName);
        PlayerPrefs.DeleteKey("savehour" + WhatAction.Instance.ItemName);
        PlayerPrefs.DeleteKey("saveminute" + WhatAction.Instance.ItemName);
        File.Delete(Application.persistentDataPath + "/Npc" + WhatAction.Instance.ItemName + ".json");
        File.Delete(Application.persistentDataPath + "/Character" + WhatAction.Instance.ItemName + ".json");
        File.Delete(Application.persistentDataPath + "/Item" + WhatAction.Instance.ItemName + ".json");
        File.Delete(Application.persistentDataPath + "/Skill" + WhatAction.Instance.ItemName + ".json");
        File.Delete(Application.persistentDataPath + "/Mission" + WhatAction.Instance.ItemName + ".json");
        File.Delete(Application.persistentDataPath + "/Equipment" + WhatAction.Instance.ItemName + ".json");
        File.Delete(Application.persistentDataPath + "/Equip" + WhatAction.Instance.ItemName + ".json");
        File.Delete(Application.persistentDataPath + "/Pet" + WhatAction.Instance.ItemName + ".json");
        File.Delete(Application.persistentDataPath + "/MyPet" + WhatAction.Instance.ItemName + ".json");
        File.Delete(Application.persistentDataPath + "/Treasure" + WhatAction.Instance.ItemName + ".json");
        File.Delete(Application.persistentDataPath + "/MyData" + WhatAction.Instance.ItemName + ".json");
        InfoShow("存档删除成功！");
        // Rebuilds the save list UI so the deleted slot disappears.
        ShowUI.Instance.CreateItem("读档");
    }

    /// <summary>
    /// 快速存档
    /// </summary>
    public void QuickSave()
    {
        // The typed name is restored afterwards. Because every quick save uses the same name,
        // SaveGame's name match replaces the previous quick save each time.
        string tem = SaveName.text;
        SaveName.text = "快速存档";
        SaveGame();
        SaveName.text = tem;
    }

    /// <summary>
    /// 保存游戏
    /// </summary>
    public void SaveGame()
    {
        // An empty name stops here before any file or key is touched. The success messages below
        // are shown before writing begins.
        string ss = string.Empty;
        if (SaveName.text == string.Empty)
        {
            InfoShow("请输入存档名！");
            return;
        }
        else if (SaveName.text != "快速存档")
        {
            InfoShow("存档成功！");
        }
        else
        {
            InfoShow("快速存档成功！");
        }

        ss = SaveName.text;
        // savetimes is the newest slot number. The first save ever uses slot 0, and each later
        // save uses one more than the last.
        if (!PlayerPrefs.HasKey("savetimes"))
        {
            PlayerPrefs.SetInt("savetimes", 0);
        }
        else
        {
            PlayerPrefs.SetInt("savetimes", PlayerPrefs.GetInt("savetimes") + 1);
            // Scans slots 0..savetimes inclusive and wipes any older slot with the same name.
            // Example: savetimes 2 becomes 3; if slot 1 was named "a" and the new name is "a",
            // slot 1 is removed and the data goes to slot 3. Slot 3 has no name yet, so it never
            // matches.
            for (int i = 0; i < PlayerPrefs.GetInt("savetimes") + 1; i++)
            {
                if (ss == PlayerPrefs.GetString("savename" + i))
                {
                    InfoShow("已覆盖存档！");
                    PlayerPrefs.DeleteKey("savename" + i);
                    PlayerPrefs.DeleteKey("saveyear" + i);
                    PlayerPrefs.DeleteKey("savemonth" + i);
                    PlayerPrefs.DeleteKey("saveday" + i);
                    PlayerPrefs.DeleteKey("savehour" + i);
                    PlayerPrefs.DeleteKey("saveminute" + i);
                    File.Delete(Application.persistentDataPath + "/Npc" + i + ".json");
                    File.Delete(Application.persistentDataPath + "/Character" + i + ".json");
                    File.Delete(Application.persistentDataPath + "/Item" + i + ".json");
                    File.Delete(Application.persistentDataPath + "/Skill" + i + ".json");
                    File.Delete(Application.persistentDataPath + "/Mission" + i + ".json");
                    File.Delete(Application.persistentDataPath + "/Equipment" + i + ".json");
                    File.Delete(Application.persistentDataPath + "/Equip" + i + ".json");
                    File.Delete(Application.persistentDataPath + "/Pet" + i + ".json");
                    File.Delete(Application.persistentDataPath + "/MyPet" + i + ".json");
                    File.Delete(Application.persistentDataPath + "/Treasure" + i + ".json");
                    File.Delete(Application.persistentDataPath + "/MyData" + i + ".json");
                }
            }
        }


        // Each table gets its own file named kind + slot number + ".json" in persistentDataPath.
        // LoadData opens the same eleven names in the same index order.
        FileInfo[] fip = new FileInfo[11];

        //创建文件流
        fip[0] = new FileInfo(Application.persistentDataPath + "/Npc" + PlayerPrefs.GetInt("savetimes") + ".json");
        fip[1] = new FileInfo(Application.persistentDataPath + "/Character" + PlayerPrefs.GetInt("savetimes") + ".json");
        fip[2] = new FileInfo(Application.persistentDataPath + "/Item" + PlayerPrefs.GetInt("savetimes") + ".json");
        fip[3] = new FileInfo(Application.persistentDataPath + "/Skill" + PlayerPrefs.GetInt("savetimes") + ".json");
        fip[4] = new FileInfo(Application.persistentDataPath + "/Mission" + PlayerPrefs.GetInt("savetimes") + ".json");
        fip[5] = new FileInfo(Application.persistentDataPath + "/Equipment" + PlayerPrefs.GetInt("savetimes") + ".json");
        fip[6] = new FileInfo(Application.persistentDataPath + "/Equip" + PlayerPrefs.GetInt("savetimes") + ".json");
        fip[7] = new FileInfo(Application.persistentDataPath + "/Pet" + PlayerPrefs.GetInt("savetimes") + ".json");
        fip[8] = new FileInfo(Application.persistentDataPath + "/MyPet" + PlayerPrefs.GetInt("savetimes") + ".json");
        fip[9] = new FileInfo(Application.persistentDataPath + "/Treasure" + PlayerPrefs.GetInt("savetimes") + ".json");
        fip[10] = new FileInfo(Application.persistentDataPath + "/MyData" + PlayerPrefs.GetInt("savetimes") + ".json");

        //流写
        StreamWriter[] sw = new StreamWriter[11];
        // CreateText creates or overwrites each file, so the new slot holds only this save.
        for (int i = 0; i < sw.Length; i++)
        {
            sw[i] = fip[i].CreateText();
        }

        //转json写入文档
        for (int i = 0; i < m_npc.Count; i++)
        {
            // One JSON record per line, unlike the '#'-separated StreamingAssets text; LoadData
            // reads these files line by line.
            sw[0].WriteLine(JsonUtility.ToJson(m_npc[i]));
        }
        for (int i = 0; i < m_character.Count; i++)
        {
            sw[1].WriteLine(JsonUtility.ToJson(m_character[i]));
        }
        for (int i = 0; i < m_item.Count; i++)
        {
            sw[2].WriteLine(JsonUtility.ToJson(m_item[i]));
        }
        for (int i = 0; i < m_skill.Count; i++)
        {
            sw[3].WriteLine(JsonUtility.ToJson(m_skill[i]));
        }
        for (int i = 0; i < m_mission.Count; i++)
        {
            sw[4].WriteLine(JsonUtility.ToJson(m_mission[i]));
        }
        for (int i = 0; i < m_equipment.Count; i++)
        {
            sw[5].WriteLine(JsonUtility.ToJson(m_equipment[i]));
        }
        for (int i = 0; i < myequip.Count; i++)
        {
            sw[6].WriteLine(JsonUtility.ToJson(myequip[i]));
        }
        for (int i = 0; i < m_pet.Count; i++)
        {
            sw[7].WriteLine(JsonUtility.ToJson(m_pet[i]));
        }
        for (int i = 0; i < mypet.Count; i++)
        {
            sw[8].WriteLine(JsonUtility.ToJson(mypet[i]));
        }
        for (int i = 0; i < m_treasure.Count; i++)
        {
            sw[9].WriteLine(JsonUtility.ToJson(m_treasure[i]));
        }

        // Replaced with a single fresh snapshot of name, money, good, fame, game time, day, scene
        // and stealbooks, so the MyData file always has one line.
        m_data = new List<MyData> { };
        m_data.Add(new MyData(MyName, MyMoney, MyGood, MyFame, GameManager.Instance.time, GameManager.Instance.day, GameManager.Instance.whatscene, MyDialogue.Instance.stealbooks));
        for (int i = 0; i < m_data.Count; i++)
        {
            sw[10].WriteLine(JsonUtility.ToJson(m_data[i]));
        }

        //流关闭
        for (int i = 0; i < sw.Length; i++)
        {
            // Closing flushes the writers; until then the files may be incomplete.
            sw[i].Close();
        }

        // Slot metadata is keyed by slot number. Name and money are also stored under keys that
        // start with the save name itself.
        PlayerPrefs.SetString("savename" + PlayerPrefs.GetInt("savetimes"), ss);
        PlayerPrefs.SetInt("saveyear" + PlayerPrefs.GetInt("savetimes"), DateTime.Now.Year);
        PlayerPrefs.SetInt("savemonth" + PlayerPrefs.GetInt("savetimes"), DateTime.Now.Month);
        PlayerPrefs.SetInt("saveday" + PlayerPrefs.GetInt("savetimes"), DateTime.Now.Day);
        PlayerPrefs.SetInt("savehour" + PlayerPrefs.GetInt("savetimes"), DateTime.Now.Hour);
        PlayerPrefs.SetInt("saveminute" + PlayerPrefs.GetInt("savetimes"), DateTime.Now.Minute);
        PlayerPrefs.SetString(ss + "name", MyName);
        PlayerPrefs.SetInt(ss + "money", MyMoney);
    }

    /// <summary>
    /// 加载游戏
    /// </summary>
    public void LoadGame()
    {
        // Only sets flags and reloads MainGame. The actual reading happens in LoadData when a
        // Cards in the new scene runs InitializeData().
        PlayerPrefs.SetInt("isload", 1);
        PlayerPrefs.SetString("load", "" + WhatAction.Instance.ItemName);
        SceneManager.LoadScene("MainGame");

    }

    /// <summary>
    /// 加载数据
    /// </summary>
    private void LoadData()
    {
        // Opens the eleven slot files in SaveGame's order. A missing file throws here, before any
        // table is filled.
        StreamReader[] sr = new StreamReader[11];

        sr[0] = new StreamReader(Application.persistentDataPath + "/Npc" + WhatAction.Instance.ItemName + ".json");
        sr[1] = new StreamReader(Application.persistentDataPath + "/Character" + WhatAction.Instance.ItemName + ".json");
        sr[2] = new StreamReader(Application.persistentDataPath + "/Item" + WhatAction.Instance.ItemName + ".json");
        sr[3] = new StreamReader(Application.persistentDataPath + "/Skill" + WhatAction.Instance.ItemName + ".json");
        sr[4] = new StreamReader(Application.persistentDataPath + "/Mission" + WhatAction.Instance.ItemName + ".json");
        sr[5] = new StreamReader(Application.persistentDataPath + "/Equipment" + WhatAction.Instance.ItemName + ".json");
        sr[6] = new StreamReader(Application.persistentDataPath + "/Equip" + WhatAction.Instance.ItemName + ".json");
        sr[7] = new StreamReader(Application.persistentDataPath + "/Pet" + WhatAction.Instance.ItemName + ".json");
        sr[8] = new StreamReader(Application.persistentDataPath + "/MyPet" + WhatAction.Instance.ItemName + ".json");
        sr[9] = new StreamReader(Application.persistentDataPath + "/Treasure" + WhatAction.Instance.ItemName + ".json");
        sr[10] = new StreamReader(Application.persistentDataPath + "/MyData" + WhatAction.Instance.ItemName + ".json");

        // Each line is parsed and appended. The lists are not cleared first, so this relies on the
        // fresh, empty lists of a newly loaded scene.
        while ((data[0] = sr[0].ReadLine()) != null)
        {
            m_npc.Add(JsonUtility.FromJson<Npc>(data[0]));//转换变成类中
        }
        while ((data[0] = sr[1].ReadLine()) != null)
        {
            m_character.Add(JsonUtility.FromJson<Character>(data[0]));
        }
        while ((data[0] = sr[2].ReadLine()) != null)
        {
            m_item.Add(JsonUtility.FromJson<Item>(data[0]));
        }
        while ((data[0] = sr[3].ReadLine()) != null)
        {
            m_skill.Add(JsonUtility.FromJson<Skill>(data[0]));
        }
        while ((data[0] = sr[4].ReadLine()) != null)
        {
            m_mission.Add(JsonUtility.FromJson<Mission>(data[0]));
        }
        while ((data[0] = sr[5].ReadLine()) != null)
        {
            m_equipment.Add(JsonUtility.FromJson<Equipment>(data[0]));
        }
        while ((data[0] = sr[6].ReadLine()) != null)
        {
            myequip.Add(JsonUtility.FromJson<Equipment>(data[0]));
        }
        while ((data[0] = sr[7].ReadLine()) != null)
        {
            m_pet.Add(JsonUtility.FromJson<Pet>(data[0]));
        }
        while ((data[0] = sr[8].ReadLine()) != null)
        {
            mypet.Add(JsonUtility.FromJson<Pet>(data[0]));
        }
        while ((data[0] = sr[9].ReadLine()) != null)
        {
            m_treasure.Add(JsonUtility.FromJson<Treasure>(data[0]));
        }
        while ((data[0] = sr[10].ReadLine()) != null)
        {
            m_data.Add(JsonUtility.FromJson<MyData>(data[0]));
        }


        //关闭流
        for (int i = 0; i < sr.Length; i++)
        {
            sr[i].Close();
        }

        // Time and day are written both before and after SwitchScenes, so the saved values are the
        // ones left in place whatever SwitchScenes does with them.
        GameManager.Instance.time = m_data[0].m_gametime;
        GameManager.Instance.day = m_data[0].m_gameday;
        GameManager.Instance.SwitchScenes(m_data[0].m_scene);
        GameManager.Instance.time = m_data[0].m_gametime;
        GameManager.Instance.day = m_data[0].m_gameday;
        // Money goes through its setter and is reclamped. Good and fame are written to their
        // backing fields so restoring a save posts no change messages.
        MyMoney = m_data[0].m_money;
        MyName = m_data[0].m_name;
        _mygood = m_data[0].m_good;
        _myfame = m_data[0].m_fame;
        MyDialogue.Instance.stealbooks = m_data[0].stealbooks;
        MyDialogue.Instance.m_player.SetStandardText(MyName);

        InfoShow("读档成功！");
    }

    //卡池购买
    /// <summary>
    /// 卡池
    /// </summary>
    int[] seed; int addlength; int[] _addition, _addtype, _addnum;
    /// <summary>
    /// Rarity names from lowest to highest. They double as rich-text colour names in card labels
    /// and as the keys of the stat-range switches.
    /// </summary>
    string[] Rarity = new string[] { "white", "lime", "cyan", "purple", "red", "orange" };
    /// <summary>
    /// 购买卡池
    /// </summary>
    /// <param name="a">价格计算</param>
    public void BuyCards(int a)
    {
        // Pools 0–2 draw characters; 3–10 draw equipment, which RandomCards maps to
        // CreateEquipment(0..7). Any other a leaves price at 0, so the purchase still goes
        // through.
        int price = 0;
        switch (a)
        {
            case 0:
                price = 400;
                break;
            case 1:
                price = 1000;
                break;
            case 2:
                price = 3000;
                break;
            case 3:
                price = 1000;
                break;
            case 4:
                price = 3000;
                break;
            case 5:
                price = 10000;
                break;
            case 6:
                price = 30000;
                break;
            case 7:
                price = 1000;
                break;
            case 8:
                price = 3000;
                break;
            case 9:
                price = 10000;
                break;
            case 10:
                price = 30000;
                break;
        }
        if (MyMoney >= price)
        {
            MyMoney -= price;
            // cardkind keeps the pool for RandomCards. Example: a = 6 costs 30000, maps to
            // CreateEquipment(3) and gets order 4.
            cardkind = a;
            order = 2;
            if (a == 6 || a == 10)
            {
                order = 4;
            }
            Total.SetActive(true);
            RandomCardBack.SetActive(true);
            InfoShow("购买成功，花费" + price);
        }
        else
        {
            InfoShow("金钱不足！");
        }
    }

    /// <summary>
    /// Template name and rarity string for DrawEquip; the rarity must be one of the Rarity names to
    /// get stat ranges and a colour.
    /// </summary>
    public string DrawName, DrawRarity;
    /// <summary>
    /// Shows GameManager's "装备生成中" process and generates the item after a one-second delay, so the
    /// result appears when the progress display ends.
    /// </summary>
    public void DrawEquip()
    {
        GameManager.Instance.OnProcess("装备生成中", 1);
        StartCoroutine(CreateEquipment(DrawName, DrawRarity, 1));
    }

    /// <summary>
    /// Builds one specific equipment piece from the first template named name at the given rarity.
    /// Unlike CreateEquipment(int), it ignores the character's level and shows the result on
    /// WhatAction.Instance.ShowCard.
    /// </summary>
    IEnumerator CreateEquipment(string name, string rarity, float time)
    {
        yield return new WaitForSeconds(time);
        // The per-roll state is shared fields, so it is reset here; a stale addlength or a filled
        // array from a previous roll would leak into this one.
        addlength = 0; _addition = new int[4]; _addtype = new int[4]; _addnum = new int[4];
        List<int> total = new List<int> { };
        int i;
        for (i = 0; i < m_equipment.Count; i++)
        {
            if (m_equipment[i].m_name == name)
            {
                total.Add(i);

            }
        }
        // Only the first matching template is used. If no template has this name, total is empty
        // and indexing it throws.
        int eq = total[0];

        string _type = m_equipment[eq].GetEType;
        string _rarity = rarity;
        float multi = 0, min = 0, x = 0, xx = 0; int shoemulti = 0;
        // Per rarity: 10 + x .. 10 + xx is the per-level factor range, 0.8 + min .. multi is the
        // quality multiplier range, and shoemulti bounds the shoe speed bonus. addlength is the
        // number of extra stats. Int Random.Range excludes its max and returns min when max equals
        // min, so lime gives 0–1, cyan and purple 1–2, and red and orange 2–4; white keeps 0.
        switch (_rarity)
        {
            case "white":
                x = 0.3f; xx = 3.3f; min = 0f; multi = 1.8f; shoemulti = 2;
                break;
            case "lime":
                addlength = Random.Range(0, 2);
                x = 0.5f; xx = 3.6f; min = 0.25f; multi = 2.3f; shoemulti = 3;
                break;
            case "cyan":
                addlength = Random.Range(1, Random.Range(1, 4));
                x = 1.3f; xx = 4.1f; min = 0.5f; multi = 2.8f; shoemulti = 4;
                break;
            case "purple":
                addlength = Random.Range(1, Random.Range(2, 4));
                x = 2f; xx = 4.7f; min = 0.9f; multi = 3.3f; shoemulti = 5;
                break;
            case "red":
                addlength = Random.Range(2, Random.Range(2, 6));
                x = 3f; xx = 5.5f; min = 1.5f; multi = 4f; shoemulti = 6;
                break;
            case "orange":
                addlength = Random.Range(2, Random.Range(Random.Range(3, 4), 6));
                x = 4f; xx = 7.5f; min = 2.2f; multi = 5.5f; shoemulti = 7;
                break;
        }

        // Up to three base stats. Types that use fewer leave the rest at 0, and all three are
        // still stored.
        int[] inherent = new int[3];

        int _level = m_equipment[eq].GetLimitLevel;

        if (addlength > 0)
        {
            // seed lists the stat codes each type may roll, matching the labels in line(int, int,
            // int): 1 生命, 2 内力, 3 体质, 4 力量, 5 攻击力, 6 防御力, 7 速度, 8 魅力. A type outside this switch
            // keeps the previous seed.
            switch (_type)
            {
                case "帽子":
                    seed = new int[] { 1, 3, 4, 6 };//生命，体质，力量，防御力
                    break;
                case "衣服":
                    seed = new int[] { 1, 2, 3, 6, 8 };
                    break;
                case "手":
                    seed = new int[] { 5, 6, 2, 4 };
                    break;
                case "裤子":
                    seed = new int[] { 1, 2, 3, 6 };//生命，内力，体质，防御力
                    break;
                case "鞋":
                    seed = new int[] { 2, 6, 7, 8 };//内力，防御力，速度，魅力
                    break;
                case "近战":
                case "特殊":
                    seed = new int[] { 1, 3, 5, 6, 8 };
                    break;
                case "远程":
                    seed = new int[] { 2, 4, 5, 7, 8 };
                    break;
            }

            // Codes are drawn with replacement, so the same stat can appear twice. Unused slots
            // stay 0, and _addtype is always set to 0 here, which selects the flat-value formulas.
            for (int t = 0; t < addlength; t++)
            {
                _addition[t] = seed[Random.Range(0, seed.Length)];
                _addtype[t] = 0;
                if (_addtype[t] == 0)
                {
                    if (_addition[t] == 1 || _addition[t] == 2)
                    {
                        // Codes 1 and 2 use the full value with a minimum of 5; 3 and 4 divide by
                        // 2.5 with a minimum of 2; 5 and 6 divide by 1.3 with a minimum of 4; 7
                        // and 8 divide by 30 with a floor of 1 and a cap of 999. Example, white at
                        // level 10 with mid rolls: 11 × 11.8 × 1.3 × 1.0 ≈ 168 for code 1, 67 for
                        // code 3 and 5 for code 7.
                        _addnum[t] = Mathf.Clamp((int)((_level + 1) * Random.Range(10 + x, 10 + xx) * (Random.Range(0.8f + min, multi) * Random.Range(0.8f, 1.2f))), 5, 9999);
                    }
                    else if (_addition[t] == 3 || _addition[t] == 4)
                    {
                        _addnum[t] = Mathf.Clamp((int)((_level + 1) * Random.Range(10 + x, 10 + xx) * (Random.Range(0.8f + min, multi) * Random.Range(0.8f, 1.2f)) / 2.5f), 2, 9999);
                    }
                    else if (_addition[t] == 5 || _addition[t] == 6)
                    {
                        _addnum[t] = Mathf.Clamp((int)((_level + 1) * Random.Range(10 + x, 10 + xx) * (Random.Range(0.8f + min, multi) * Random.Range(0.8f, 1.2f)) / 1.3f), 4, 9999);
                    }
                    else
                    {
                        _addnum[t] = Mathf.Clamp((int)((_level + 1) * Random.Range(10 + x, 10 + xx) * (Random.Range(0.8f + min, multi) * Random.Range(0.8f, 1.2f)) / 30), 1, 999);
                    }
                }
                else
                {
                    if (_addition[t] == 1 || _addition[t] == 2)
                    {
                        _addnum[t] = (int)Random.Range(5 + Random.Range(x, xx) + Random.Range(0, shoemulti), Mathf.Clamp(_level / 1.5f, 5, 60) + Random.Range(0, shoemulti) + Random.Range(x, xx));
                    }
                    else if (_addition[t] == 3 || _addition[t] == 4)
                    {
                        _addnum[t] = (int)Random.Range(5 + Random.Range(x, xx) + Random.Range(0, shoemulti), Mathf.Clamp(_level / 1.5f, 5, 60) + Random.Range(0, shoemulti) + Random.Range(x, xx));
                    }
                    else if (_addition[t] == 5 || _addition[t] == 6)
                    {
                        _addnum[t] = (int)Random.Range(5 + Random.Range(x, xx) + Random.Range(0, shoemulti), Mathf.Clamp(_level / 1.5f, 5, 60) + Random.Range(0, shoemulti) + Random.Range(x, xx));
                    }
                    else
                    {
                        _addnum[t] = (int)Random.Range(5 + Random.Range(x, xx) + Random.Range(0, shoemulti), Mathf.Clamp(_level / 1.5f, 5, 60) + Random.Range(0, shoemulti) + Random.Range(x, xx));
                    }
                }
            }

        }
        string ss = string.Empty;
        // Scales the template's base stats with the same quality ranges and builds the display
        // text. Which inherent slots are used, and their labels, depend on the type.
        switch (_type)
        {
            case "帽子":
                inherent[0] = (int)(m_equipment[eq].inherent[0] * Random.Range(0.8f + min, multi) * Random.Range(0.8f, 1.2f));
                inherent[1] = (int)(m_equipment[eq].inherent[1] * Random.Range(0.8f + min, multi) * Random.Range(0.8f, 1.2f));
                ss = line("生命", inherent[0]) + line("防御力", inherent[1]);
                break;
            case "衣服":
                inherent[0] = (int)(m_equipment[eq].inherent[0] * Random.Range(0.8f + min, multi) * Random.Range(0.8f, 1.2f));
                inherent[1] = (int)(m_equipment[eq].inherent[1] * Random.Range(0.8f + min, multi) * Random.Range(0.8f, 1.2f));
                inherent[2] = (int)(m_equipment[eq].inherent[2] * Random.Range(0.8f + min, multi) * Random.Range(0.8f, 1.2f));
                ss = line("生命", inherent[0]) + line("内力", inherent[1]) + line("防御力", inherent[2]);
                break;
            case "手":
                inherent[0] = (int)(m_equipment[eq].inherent[0] * Random.Range(0.8f + min, multi) * Random.Range(0.8f, 1.2f));
                inherent[1] = (int)(m_equipment[eq].inherent[1] * Random.Range(0.8f + min, multi) * Random.Range(0.8f, 1.2f));
                ss = line("攻击力", inherent[0]) + line("防御力", inherent[1]);
                break;
            case "裤子":
                inherent[0] = (int)(m_equipment[eq].inherent[0] * Random.Range(0.8f + min, multi) * Random.Range(0.8f, 1.2f));
                inherent[1] = (int)(m_equipment[eq].inherent[1] * Random.Range(0.8f + min, multi) * Random.Range(0.8f, 1.2f));
                ss = line("内力", inherent[0]) + line("防御力", inherent[1]);
                break;
            case "鞋":
                inherent[0] = (int)(m_equipment[eq].inherent[0] * Random.Range(0.8f + min, multi) * Random.Range(0.8f, 1.2f));
                // Shoe speed uses a smaller upper bound, multi − 1 clamped to 1..5, plus an
                // integer bonus from 0 to shoemulti − 1. Example, white: range 0.8..1.0 plus 0 or
                // 1.
                inherent[1] = (int)(m_equipment[eq].inherent[1] * Random.Range(0.8f + min, Mathf.Clamp(multi - 1, 1, 5)) * Random.Range(0.8f, 1.2f)) + Random.Range(0, shoemulti);
                ss = line("防御力", inherent[0]) + line("速度", inherent[1]);
                break;
            case "近战":
                inherent[0] = (int)(m_equipment[eq].inherent[0] * Random.Range(0.8f + min, multi) * Random.Range(0.8f, 1.2f));
                ss = line("攻击力", inherent[0]);
                break;
            case "特殊":
                inherent[0] = (int)(m_equipment[eq].inherent[0] * Random.Range(0.8f + min, multi) * Random.Range(0.8f, 1.2f));
                ss = line("攻击力", inherent[0]);
                break;

            case "远程":
                inherent[0] = (int)(m_equipment[eq].inherent[0] * Random.Range(0.8f + min, multi) * Random.Range(0.8f, 1.2f));
                ss = line("攻击力", inherent[0]);
                break;
        }

        // Every formula above yields at least 1, so a nonzero _addnum marks exactly the rolled
        // slots.
        for (int i2 = 0; i2 < 4; i2++)
        {
            if (_addnum[i2] != 0)
            {
                ss = ss + line(_addition[i2], _addtype[i2], _addnum[i2]);
            }
        }
        // Stores a new instance in myequip with the rolled rarity, base stats and four-slot affix
        // arrays, copying name, kind, description, wearer limit and sell price from the template.
        myequip.Add(new Equipment(m_equipment[eq].GetName, m_equipment[eq].GetKind, _type, _rarity, m_equipment[eq].GetDescription, ss,
            m_equipment[eq].GetLimitPeople, _level, m_equipment[eq].GetSellPrice, new int[] { inherent[0], inherent[1], inherent[2] },
            new int[] { _addition[0], _addition[1], _addition[2], _addition[3] },
            new int[] { _addtype[0], _addtype[1], _addtype[2], _addtype[3] },
            new int[] { _addnum[0], _addnum[1], _addnum[2], _addnum[3] }));

        // Card tint follows rarity, with lime shown green, purple magenta and orange yellow.
        switch (_rarity)
        {
            case "white":
                WhatAction.Instance.ShowCard.GetComponent<Image>().color = Color.white;
                break;
            case "lime":
                WhatAction.Instance.ShowCard.GetComponent<Image>().color = Color.green;
                break;
            case "cyan":
                WhatAction.Instance.ShowCard.GetComponent<Image>().color = Color.cyan;
                break;
            case "purple":
                WhatAction.Instance.ShowCard.GetComponent<Image>().color = Color.magenta;
                break;
            case "red":
                WhatAction.Instance.ShowCard.GetComponent<Image>().color = Color.red;
                break;
            case "orange":
                WhatAction.Instance.ShowCard.GetComponent<Image>().color = Color.yellow;
                break;
        }
        WhatAction.Instance.ShowCard.SetActive(true);
        WhatAction.Instance.ShowCard.transform.GetChild(1).GetChild(1).GetComponent<Text>().text = "<color=" + _rarity + ">" + m_equipment[eq].GetName + "</color>\n\n类别：" + m_equipment[eq].m_type;
        // The sprite is found by template index, not by name.
        Sprite pic = (Sprite)Resources.Load("Equipment" + eq, typeof(Sprite));
        WhatAction.Instance.ShowCard.transform.GetChild(1).GetChild(0).GetComponent<Image>().sprite = pic;
    }

    /// <summary>
    /// Random equipment draw for shop pools. Pools 0–3 pick from kind "装备" and 4–7 from "武器". Only
    /// templates whose m_limitlevel is within 5 of the active character's level qualify. Example:
    /// level 12 accepts limits 7..17; if none qualify, Random.Range(0, 0) returns 0 and total[0]
    /// throws.
    /// </summary>
    public void CreateEquipment(int a)
    {
        addlength = 0; _addition = new int[4]; _addtype = new int[4]; _addnum = new int[4];
        List<int> total = new List<int> { };
        int i;
        for (i = 0; i < m_equipment.Count; i++)
        {
            print(m_equipment[i].ToString());
            string kind = string.Empty;
            if (a <= 3)
            {
                kind = "装备";
            }
            else
            {
                kind = "武器";
            }
            if (m_equipment[i].GetKind == kind && m_equipment[i].m_limitlevel - 5 <= m_character[WhatAction.Instance.WHO].m_level && m_character[WhatAction.Instance.WHO].m_level <= m_equipment[i].m_limitlevel + 5)
            {
                total.Add(i);
            }
        }
        int eq = total[Random.Range(0, total.Count)];

        string _type = m_equipment[eq].GetEType;
        string _rarity = string.Empty;
        // Rarity odds per pool, out of 0–99: 0/4 give 60% white and 40% lime; 1/5 give 25% white,
        // 35% lime, 25% cyan and 15% purple; 2/6 give 10, 15, 15, 30, 20 and 10% from white to
        // orange; 3/7 give 35% purple, 35% red and 30% orange.
        int probability = Random.Range(0, 100);
        switch (a)
        {
            case 0:
            case 4:
                if (probability < 60)
                {
                    _rarity = Rarity[0];
                }
                else
                {
                    _rarity = Rarity[1];
                    addlength = Random.Range(0, 2);
                }
                break;
            case 1:
            case 5:
                if (probability < 25)
                {
                    _rarity = Rarity[0];
                }
                else if (probability >= 25 && probability < 60)
                {
                    _rarity = Rarity[1];
                    addlength = Random.Range(0, 2);
                }
                else if (probability >= 60 && probability < 85)
                {
                    _rarity = Rarity[2];
                    addlength = Random.Range(1, Random.Range(1, 4));
                }
                else if (probability >= 85)
                {
                    _rarity = Rarity[3];
                    addlength = Random.Range(1, Random.Range(2, 4));
                }
                break;
            case 2:
            case 6:
                if (probability < 10)
                {
                    _rarity = Rarity[0];
                }
                else if (probability >= 10 && probability < 25)
                {
                    _rarity = Rarity[1];
                    addlength = Random.Range(0, 2);
                }
                else if (probability >= 25 && probability < 40)
                {
                    _rarity = Rarity[2];
                    addlength = Random.Range(1, Random.Range(1, 4));
                }
                else if (probability >= 40 && probability < 70)
                {
                    _rarity = Rarity[3];
                    addlength = Random.Range(1, Random.Range(2, 4));
                }
                else if (probability >= 70 && probability < 90)
                {
                    _rarity = Rarity[4];
                    addlength = Random.Range(2, Random.Range(2, 6));
                }
                else if (probability >= 90)
                {
                    _rarity = Rarity[5];
                    addlength = Random.Range(2, Random.Range(Random.Range(3, 4), 6));
                }
                break;
            case 3:
            case 7:
                if (probability < 35)
                {
                    _rarity = Rarity[3];
                    addlength = Random.Range(1, Random.Range(2, 4));
                }
                else if (probability >= 35 && probability < 70)
                {
                    _rarity = Rarity[4];
                    addlength = Random.Range(2, Random.Range(2, 6));
                }
                else if (probability >= 70)
                {
                    _rarity = Rarity[5];
                    addlength = Random.Range(2, Random.Range(Random.Range(3, 4), 6));
                }
                break;
        }

        // Same per-rarity ranges as the coroutine overload. Here addlength was already set while
        // picking the rarity above.
        float multi = 0, min = 0, x = 0, xx = 0;
        int shoemulti = 0;
        switch (_rarity)
        {
            case "white":
                x = 0.3f; xx = 3.3f; min = 0f; multi = 1.8f;
                shoemulti = 2;
                break;
            case "lime":
                x = 0.5f; xx = 3.6f; min = 0.25f; multi = 2.3f;
                shoemulti = 3;
                break;
            case "cyan":
                x = 1.3f; xx = 4.1f; min = 0.5f; multi = 2.8f;
                shoemulti = 4;
                break;
            case "purple":
                x = 2f; xx = 4.7f; min = 0.9f; multi = 3.3f;
                shoemulti = 5;
                break;
            case "red":
                x = 3f; xx = 5.5f; min = 1.5f; multi = 4;
                shoemulti = 6;
                break;
            case "orange":
                x = 4f; xx = 7.5f; min = 2.2f; multi = 5.5f;
                shoemulti = 7;
                break;
        }

        int[] inherent = new int[3];

        // The item level is the template's limit level, so it lies within 5 of the character's
        // level.
        int _level = m_equipment[eq].m_limitlevel;

        // Logs the chosen level to the Unity console.
        print(_level);

        if (addlength > 0)
        {
            switch (_type)
            {
                case "帽子":
                    seed = new int[] { 1, 3, 4, 6 };//生命，体质，力量，防御力
                    break;
                case "衣服":
                    seed = new int[] { 1, 2, 3, 6, 8 };
                    break;
                case "手":
                    seed = new int[] { 5, 6, 2, 4 };
                    break;
                case "裤子":
                    seed = new int[] { 1, 2, 3, 6 };//生命，内力，体质，防御力
                    break;
                case "鞋":
                    seed = new int[] { 2, 6, 7, 8 };//内力，防御力，速度，魅力
                    break;
                case "近战":
                case "特殊":
                    seed = new int[] { 1, 3, 5, 6, 8 };
                    break;
                case "远程":
                    seed = new int[] { 2, 4, 5, 7, 8 };
                    break;
            }

            for (int t = 0; t < addlength; t++)
            {
                _addition[t] = seed[Random.Range(0, seed.Length)];
                _addtype[t] = 0;
                if (_addtype[t] == 0)
                {
                    if (_addition[t] == 1 || _addition[t] == 2)
                    {
                        _addnum[t] = Mathf.Clamp((int)((_level + 1) * Random.Range(10 + x, 10 + xx) * (Random.Range(0.8f + min, multi) * Random.Range(0.8f, 1.2f))), 5, 9999);
                    }
                    else if (_addition[t] == 3 || _addition[t] == 4)
                    {
                        _addnum[t] = Mathf.Clamp((int)((_level + 1) * Random.Range(10 + x, 10 + xx) * (Random.Range(0.8f + min, multi) * Random.Range(0.8f, 1.2f)) / 2.5f), 2, 9999);
                    }
                    else if (_addition[t] == 5 || _addition[t] == 6)
                    {
                        _addnum[t] = Mathf.Clamp((int)((_level + 1) * Random.Range(10 + x, 10 + xx) * (Random.Range(0.8f + min, multi) * Random.Range(0.8f, 1.2f)) / 1.3f), 4, 9999);
                    }
                    else
                    {
                        _addnum[t] = Mathf.Clamp((int)((_level + 1) * Random.Range(10 + x, 10 + xx) * (Random.Range(0.8f + min, multi) * Random.Range(0.8f, 1.2f)) / 30), 1, 999);
                    }
                }
                else
                {
                    if (_addition[t] == 1 || _addition[t] == 2)
                    {
                        _addnum[t] = (int)Random.Range(5 + Random.Range(x, xx) + Random.Range(0, shoemulti), Mathf.Clamp(_level / 1.5f, 5, 60) + Random.Range(0, shoemulti) + Random.Range(x, xx));
                    }
                    else if (_addition[t] == 3 || _addition[t] == 4)
                    {
                        _addnum[t] = (int)Random.Range(5 + Random.Range(x, xx) + Random.Range(0, shoemulti), Mathf.Clamp(_level / 1.5f, 5, 60) + Random.Range(0, shoemulti) + Random.Range(x, xx));
                    }
                    else if (_addition[t] == 5 || _addition[t] == 6)
                    {
                        _addnum[t] = (int)Random.Range(5 + Random.Range(x, xx) + Random.Range(0, shoemulti), Mathf.Clamp(_level / 1.5f, 5, 60) + Random.Range(0, shoemulti) + Random.Range(x, xx));
                    }
                    else
                    {
                        _addnum[t] = (int)Random.Range(5 + Random.Range(x, xx) + Random.Range(0, shoemulti), Mathf.Clamp(_level / 1.5f, 5, 60) + Random.Range(0, shoemulti) + Random.Range(x, xx));
                    }
                }
            }

        }
        string ss = string.Empty;
        switch (_type)
        {
            case "帽子":
                inherent[0] = (int)(m_equipment[eq].inherent[0] * Random.Range(0.8f + min, multi) * Random.Range(0.8f, 1.2f));
                inherent[1] = (int)(m_equipment[eq].inherent[1] * Random.Range(0.8f + min, multi) * Random.Range(0.8f, 1.2f));
                ss = line("生命", inherent[0]) + line("防御力", inherent[1]);
                break;
            case "衣服":
                inherent[0] = (int)(m_equipment[eq].inherent[0] * Random.Range(0.8f + min, multi) * Random.Range(0.8f, 1.2f));
                inherent[1] = (int)(m_equipment[eq].inherent[1] * Random.Range(0.8f + min, multi) * Random.Range(0.8f, 1.2f));
                inherent[2] = (int)(m_equipment[eq].inherent[2] * Random.Range(0.8f + min, multi) * Random.Range(0.8f, 1.2f));
                ss = line("生命", inherent[0]) + line("内力", inherent[1]) + line("防御力", inherent[2]);
                break;
            case "手":
                inherent[0] = (int)(m_equipment[eq].inherent[0] * Random.Range(0.8f + min, multi) * Random.Range(0.8f, 1.2f));
                inherent[1] = (int)(m_equipment[eq].inherent[1] * Random.Range(0.8f + min, multi) * Random.Range(0.8f, 1.2f));
                ss = line("攻击力", inherent[0]) + line("防御力", inherent[1]);
                break;
            case "裤子":
                inherent[0] = (int)(m_equipment[eq].inherent[0] * Random.Range(0.8f + min, multi) * Random.Range(0.8f, 1.2f));
                inherent[1] = (int)(m_equipment[eq].inherent[1] * Random.Range(0.8f + min, multi) * Random.Range(0.8f, 1.2f));
                ss = line("内力", inherent[0]) + line("防御力", inherent[1]);
                break;
            case "鞋":
                inherent[0] = (int)(m_equipment[eq].inherent[0] * Random.Range(0.8f + min, multi) * Random.Range(0.8f, 1.2f));
                inherent[1] = (int)(m_equipment[eq].inherent[1] * Random.Range(0.8f + min, Mathf.Clamp(multi - 1, 1, 5)) * Random.Range(0.8f, 1.2f)) + Random.Range(0, shoemulti);
                ss = line("防御力", inherent[0]) + line("速度", inherent[1]);
                break;
            case "近战":
                inherent[0] = (int)(m_equipment[eq].inherent[0] * Random.Range(0.8f + min, multi) * Random.Range(0.8f, 1.2f));
                ss = line("攻击力", inherent[0]);
                break;
            case "特殊":
                inherent[0] = (int)(m_equipment[eq].inherent[0] * Random.Range(0.8f + min, multi) * Random.Range(0.8f, 1.2f));
                ss = line("攻击力", inherent[0]);
                break;
            case "远程":
                inherent[0] = (int)(m_equipment[eq].inherent[0] * Random.Range(0.8f + min, multi) * Random.Range(0.8f, 1.2f));
                ss = line("攻击力", inherent[0]);
                break;
        }

        for (int i2 = 0; i2 < 4; i2++)
        {
            if (_addnum[i2] != 0)
            {
                ss = ss + line(_addition[i2], _addtype[i2], _addnum[i2]);
            }
        }
        // Appended to myequip like the coroutine version; the result is then shown on the shop's
        // RandomCard instead of ShowCard.
        myequip.Add(new Equipment(m_equipment[eq].GetName, m_equipment[eq].GetKind, _type, _rarity, m_equipment[eq].GetDescription, ss,
            m_equipment[eq].GetLimitPeople, _level, m_equipment[eq].GetSellPrice, new int[] { inherent[0], inherent[1], inherent[2] },
            new int[] { _addition[0], _addition[1], _addition[2], _addition[3] },
            new int[] { _addtype[0], _addtype[1], _addtype[2], _addtype[3] },
            new int[] { _addnum[0], _addnum[1], _addnum[2], _addnum[3] }));

        switch (_rarity)
        {
            case "white":
                RandomCard.GetComponent<Image>().color = Color.white;
                break;
            case "lime":
                RandomCard.GetComponent<Image>().color = Color.green;
                break;
            case "cyan":
                RandomCard.GetComponent<Image>().color = Color.cyan;
                break;
            case "purple":
                RandomCard.GetComponent<Image>().color = Color.magenta;
                break;
            case "red":
                RandomCard.GetComponent<Image>().color = Color.red;
                break;
            case "orange":
                RandomCard.GetComponent<Image>().color = Color.yellow;
                break;
        }
        // The label adds the item level, and the rarity string again serves as the rich-text
        // colour.
        cardname.text = "<color=" + _rarity + ">" + m_equipment[eq].GetName + "</color>\n等级：" + _level + "级";
        Sprite pic = (Sprite)Resources.Load("Equipment" + eq, typeof(Sprite));
        cardImage.sprite = pic;
    }

    /// <summary>
    /// Formats one extra stat. a is the stat code 1–8 (any other leaves the label empty), b picks a
    /// flat value when 0 or a percent otherwise, and c is the amount in red. Example: line(6, 0,
    /// 42) gives "防御力+&lt;color=red&gt;42&lt;/color&gt; ".
    /// </summary>
    string line(int a, int b, int c)
    {
        string s = string.Empty;
        switch (a)
        {
            case 1:
                s = "生命";
                break;
            case 2:
                s = "内力";
                break;
            case 3:
                s = "体质";
                break;
            case 4:
                s = "力量";
                break;
            case 5:
                s = "攻击力";
                break;
            case 6:
                s = "防御力";
                break;
            case 7:
                s = "速度";
                break;
            case 8:
                s = "魅力";
                break;
        }
        if (b == 0)
        {
            return s + "+<color=red>" + c + "</color> ";
        }
        else
        {
            return s + "+<color=red>" + c + "</color>% ";
        }
    }

    /// <summary>
    /// Formats one base stat as label, plus sign, value and a trailing space; for example,
    /// line("生命", 120) gives "生命+120 ".
    /// </summary>
    string line(string a, int b)
    {
        return a + "+" + b + " ";
    }

    //任意一个随机人
    public void RandomCards()
    {
        // whatcard indexes m_character. have marks a whole-character reveal instead of a single
        // fragment.
        int whatcard = 0;
        bool have = false;
        List<int> white = new List<int> { };
        List<int> lime = new List<int> { };
        List<int> cyan = new List<int> { };
        List<int> purple = new List<int> { };
        List<int> red = new List<int> { };
        List<int> orang = new List<int> { };

        //星级筛选人物
        for (int i = 0; i < m_character.Count; i++)
        {
            // Sorted by rarity string. Anything not matching the first five, including "orange",
            // falls into orang. Drawing from an empty bucket makes Random.Range(0, 0) return 0,
            // and indexing throws.
            if (m_character[i].m_rarity == "white")
            {
                white.Add(i);
            }
            else if (m_character[i].m_rarity == "lime")
            {
                lime.Add(i);
            }
            else if (m_character[i].m_rarity == "cyan")
            {
                cyan.Add(i);
            }
            else if (m_character[i].m_rarity == "purple")
            {
                purple.Add(i);
            }
            else if (m_character[i].m_rarity == "red")
            {
                red.Add(i);
            }
            else
            {
                orang.Add(i);
            }
        }

        //概率
        int probability = Random.Range(0, 100);

        // Odds out of 0–99. Pool 0: 1% a whole white, 29% lime fragment, 70% white fragment. Pool
        // 1: 2% whole (1 in 4 lime, else white), 7% purple, 18% cyan, 35% lime, 38% white. Pool 2:
        // 2% whole (1/20 purple, 2/20 cyan, 8/20 lime, 9/20 white), 8% orange, 13% red, 20%
        // purple, 26% cyan, 3% lime, 28% white.
        switch (cardkind)
        {
            case 0:
                if (probability == 0)
                {
                    whatcard = white[Random.Range(0, white.Count)];
                    have = true;
                }
                else if (probability < 30)
                {
                    whatcard = lime[Random.Range(0, lime.Count)];
                }
                else
                {
                    whatcard = white[Random.Range(0, white.Count)];
                }
                break;
            case 1:
                if (probability < 2)
                {
                    int tem = Random.Range(0, 4);
                    if (tem < 1)
                    {
                        whatcard = lime[Random.Range(0, lime.Count)];
                    }
                    else
                    {
                        whatcard = white[Random.Range(0, white.Count)];
                    }
                    have = true;
                }
                else if (probability < 9)
                {
                    whatcard = purple[Random.Range(0, purple.Count)];
                }
                else if (probability >= 9 && probability < 27)
                {
                    whatcard = cyan[Random.Range(0, cyan.Count)];
                }
                else if (probability >= 27 && probability < 62)
                {
                    whatcard = lime[Random.Range(0, lime.Count)];
                }
                else
                {
                    whatcard = white[Random.Range(0, white.Count)];
                }
                break;
            case 2:
                if (probability < 2)
                {
                    int tem = Random.Range(0, 20);
                    if (tem < 1)
                    {
                        whatcard = purple[Random.Range(0, purple.Count)];
                    }
                    else if (tem < 3 && tem >= 1)
                    {
                        whatcard = cyan[Random.Range(0, cyan.Count)];
                    }
                    else if (tem < 11 && tem >= 3)
                    {
                        whatcard = lime[Random.Range(0, lime.Count)];
                    }
                    else
                    {
                        whatcard = white[Random.Range(0, white.Count)];
                    }
                    have = true;
                }
                else if (probability < 10)
                {
                    whatcard = orang[Random.Range(0, orang.Count)];
                }
                else if (probability >= 10 && probability < 23)
                {
                    whatcard = red[Random.Range(0, red.Count)];
                }
                else if (probability >= 23 && probability < 43)
                {
                    whatcard = purple[Random.Range(0, purple.Count)];
                }
                else if (probability >= 43 && probability < 69)
                {
                    whatcard = cyan[Random.Range(0, cyan.Count)];
                }
                else if (probability < 72 && probability >= 69)
                {
                    whatcard = lime[Random.Range(0, lime.Count)];
                }
                else
                {
                    whatcard = white[Random.Range(0, white.Count)];
                }
                break;
            // Equipment pools hand off to CreateEquipment, which sets the card face itself.
            // whatcard stays 0 and the character block below is skipped.
            case 3:
                CreateEquipment(0);
                break;
            case 4:
                CreateEquipment(1);
                break;
            case 5:
                CreateEquipment(2);
                break;
            case 6:
                CreateEquipment(3);
                break;
            case 7:
                CreateEquipment(4);
                break;
            case 8:
                CreateEquipment(5);
                break;
            case 9:
                CreateEquipment(6);
                break;
            case 10:
                CreateEquipment(7);
                break;
        }

        int needpiece = 0;
        // needpiece is the fragment total that counts as owning the character: 10, 15, 20, 25, 30
        // and 30 from white to orange.
        if (cardkind < 3)
        {
            string ss = "<color=" + m_character[whatcard].GetRarity + ">" + m_character[whatcard].GetName + "</color>";

            switch (m_character[whatcard].GetRarity)
            {
                case "white":
                    RandomCard.GetComponent<Image>().color = Color.white;
                    needpiece = 10;
                    break;
                case "lime":
                    RandomCard.GetComponent<Image>().color = Color.green;
                    needpiece = 15;
                    break;
                case "cyan":
                    RandomCard.GetComponent<Image>().color = Color.cyan;
                    needpiece = 20;
                    break;
                case "purple":
                    RandomCard.GetComponent<Image>().color = Color.magenta;
                    needpiece = 25;
                    break;
                case "red":
                    RandomCard.GetComponent<Image>().color = Color.red;
                    needpiece = 30;
                    break;
                case "orange":
                    RandomCard.GetComponent<Image>().color = Color.yellow;
                    needpiece = 30;
                    break;
            }

            int money = 0;
            // A whole-character reveal either completes the character by setting piece to
            // needpiece, or, if it is already complete, converts to 1000 money for white/lime,
            // 2000 for cyan/purple, or 5000 for anything else.
            if (have)
            {
                if (m_character[whatcard].piece >= needpiece)
                {
                    if (m_character[whatcard].m_rarity == "white" || m_character[whatcard].m_rarity == "lime")
                    {
                        money = 1000;
                    }
                    else if (m_character[whatcard].m_rarity == "cyan" || m_character[whatcard].m_rarity == "purple")
                    {
                        money = 2000;
                    }
                    else
                    {
                        money = 5000;
                    }
                    MyMoney += money;
                    InfoShow("已拥有人物，转化碎片获得" + money + "金钱");
                }
                else
                {
                    m_character[whatcard].piece = needpiece;
                }
                cardname.text = ss + "\n\n<color=red>角色</color>";

            }
            else
            {
                // A fragment adds one piece, or gives 100, 200 or 500 money when the character is
                // already complete. Example: a cyan at 19 pieces reaches 20, and the next cyan
                // fragment pays 200.
                if (m_character[whatcard].piece >= needpiece)
                {
                    m_character[whatcard].piece = needpiece;
                    if (m_character[whatcard].m_rarity == "white" || m_character[whatcard].m_rarity == "lime")
                    {
                        money = 100;
                    }
                    else if (m_character[whatcard].m_rarity == "cyan" || m_character[whatcard].m_rarity == "purple")
                    {
                        money = 200;
                    }
                    else
                    {
                        money = 500;
                    }
                    MyMoney += money;
                    InfoShow("已拥有人物，转化碎片获得" + money + "金钱");
                }
                else
                {
                    m_character[whatcard].piece += 1;
                }

                cardname.text = ss + "\n\n<color=white>碎片</color>";
            }

            // The portrait resource name is "Character" followed by
            // ShowUI.Instance.WhatSex(whatcard).
            Sprite s = (Sprite)Resources.Load("Character" + ShowUI.Instance.WhatSex(whatcard), typeof(Sprite));
            cardImage.sprite = s;
        }
        // Both paths flip the back to the face, whether a character or an equipment piece was
        // drawn.
        RandomCardBack.SetActive(false);
        RandomCard.SetActive(true);
    }

    /// <summary>
    /// Hides the shown card, then either reopens the back while order is above zero or closes the
    /// shop overlay once the purchase's reveals are used up.
    /// </summary>
    public void NextCards()
    {
        RandomCard.SetActive(false);
        if (order > 0)
        {
            order--;
            RandomCardBack.SetActive(true);
        }
        else
        {
            Total.SetActive(false);
        }
    }

    /// <summary>
    /// Loads the MessageInfo prefab on each call and spawns a copy under Canvas/Info with its first
    /// child's Text set to the message. The fame and good setters rely on this, so Canvas/Info must
    /// exist whenever they are written.
    /// </summary>
    public void InfoShow(string a)
    {
        GameObject info = Resources.Load<GameObject>("MessageInfo");
        GameObject nInfo = Instantiate(info, GameObject.Find("Canvas/Info").transform);
        nInfo.transform.GetChild(0).gameObject.GetComponent<Text>().text = a;
    }
}
