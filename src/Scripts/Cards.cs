/*
 * Holds the game's runtime data (NPCs, characters, items, skills, missions, equipment, pets and
 * treasure) in lists, filling them at startup either from the '#'-separated JSON files under
 * StreamingAssets or from a numbered save slot, and writing them back one JSON object per line
 * when saving. Start launches the InitializeData coroutine, which waits for all eight reads,
 * copies their text into data and then parses. LoadGame only sets the "isload" and "load"
 * PlayerPrefs keys and reloads the scene, so the next parse step is what picks the save. BuyCards
 * charges and sets cardkind and order, each RandomCards call reveals one draw, and NextCards
 * counts order down until the panel closes. InfoShow spawns a message prefab and is used
 * throughout for feedback.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine.SceneManagement;
using Fungus;
using UnityEngine.Events;

public partial class Cards : MonoBehaviour
{
    /// <summary>
    /// Read-only access to the component stored in Awake; it returns null until some Cards has run
    /// Awake, and later Awakes replace the stored one.
    /// </summary>
    public static Cards Instance
    {
        get { return _instance; }
    }//根据单例模式为Instance这个静态变量赋值为Cards对象的实例化
    /// <summary>
    /// Awake runs before any Start, so other scripts' Start methods can already use Cards.Instance
    /// and Start here can use path.
    /// </summary>
    private void Awake()//用于初始化
    {
        //给Cards类对象脚本_instance赋值为Cards脚本
        _instance = this;//它将当前对象实例（即Cards组件本身）赋值给_instance静态变量，使全局可访问
        // Points at the read-only StreamingAssets folder that holds the eight base JSON files,
        // which InitializeData reads through WWW rather than File.
        path = Application.streamingAssetsPath;
    }//单例赋值
    private void Start()
    {
        // Shows the "黑屏" scene while data loads; a loaded save later switches again to its stored
        // scene in LoadData.
        GameManager.Instance.SwitchScenes("黑屏");//GameManager是实例，调用SwitchScenes方法切换场景为黑屏
        //调用了自身的InitializeData方法，将整个json文本复制到一个目标数组里
        StartCoroutine(InitializeData(path));
        // The "StartGame" flag is consumed once: the Fungus "GameStart" message goes out and the
        // flag is reset so a later reload does not send it again. This runs in the same frame the
        // loading coroutine starts, so handlers can run before the lists are filled; IsInitialized
        // marks when they are.
        if (PlayerPrefs.GetInt("StartGame") == 1)
        {
            Flowchart.BroadcastFungusMessage("GameStart");
            PlayerPrefs.SetInt("StartGame", 0);
        }

    }
    /// <summary>
    /// Each call bumps the counter that HelloCheat watches from Update.
    /// </summary>
    public void OpenCheat()//作弊开启
    {
        cheat++;
    }
    public void CheatMoney()//作弊钱
    {
        MyMoney += 999999;
    }
    /// <summary>
    /// Opens the cheat panel once cheat passes 10 within 4 seconds of timing starting. Example: the
    /// first OpenCheat sets cheat to 1 and timing begins on the next Update; an eleventh call
    /// before 4 s makes cheat 11, so the panel shows and both counters reset. If 4 s pass first,
    /// both reset and the taps must start over.
    /// </summary>
    private void HelloCheat()//作弊开
    {
        if (cheat > 0)
        {
            cheattime += Time.deltaTime;
            if (cheattime <= 4f)
            {
                if (cheat > 10)
                {
                    cheattime = 0f;
                    cheat = 0;
                    Cheat.SetActive(true);
                    InfoShow("Hello,Cheater:)");
                }
            }
            else
            {
                cheattime = 0f;
                cheat = 0;
            }
        }
    }//作弊开
    /// <summary>
    /// Sets pieces to 30 for indexes 0 through 31, which is above every MaxPiece (5 to 10) used in
    /// RandomCards, so each of those characters counts as owned; the list needs at least 32
    /// entries.
    /// </summary>
    public void CheatCharacter()
    {
        for(int i = 0; i < 32;i++)
        {
            m_character[i].piece = 30;
        }
    }//卡牌拉满
    /// <summary>
    /// Restores the character selected by WhatAction.Instance.WHO to its life and internal limits.
    /// </summary>
    public  void CheatHPMP()
    {
        m_character[WhatAction.Instance.WHO].GetLife = m_character[WhatAction.Instance.WHO].GetLLimit;
        m_character[WhatAction.Instance.WHO].GetInternal = m_character[WhatAction.Instance.WHO].GetILimit;
    }//生命回复
    public void CheatItem()//道具拉满
    {
        // Takes the text typed in the first child of Canvas/Cheat, turns it into an item index
        // through ShowUI.WhatItem, and adds one to that item's count.
        int whatitem = ShowUI.Instance.WhatItem(GameObject.Find("Canvas/Cheat").transform.GetChild(0).GetComponent<InputField>().text);
        m_item[whatitem].m_num++;
    }
    /// <summary>
    /// Recomputes derived combat stats every frame, so changes to force, strength, atadd or deadd
    /// show up without any explicit refresh.
    /// </summary>
    private void Update()
    {
        HelloCheat();
        MoneyText.text = string.Empty + MyMoney;//金钱显示
        for (int i = 0; i < m_character.Count; i++)
        {
            // Example: force 12 and atadd 5 give attack 12*2+5 = 29.
            m_character[i].GetAttack = m_character[i].GetForce * 2 + m_character[i].atadd;//攻击
            // Example: strength 7 and deadd 3 give (int)10.5 + 3 = 13; the cast truncates the
            // fraction before the bonus is added.
            m_character[i].GetDefense = (int)(m_character[i].GetStrength * 1.5f) + m_character[i].deadd;//防御
        }
    }
    /// <summary>
    /// All eight requests are created up front, so they load side by side while the loop waits on
    /// them in order. Slot i of www, and then of data, is fixed: 0 Npc, 1 Character, 2 Item, 3
    /// Skill, 4 Mission, 5 Equipment, 6 Pet, 7 Treasure, which is the order InitializeData() splits
    /// them in.
    /// </summary>
    private IEnumerator InitializeData(string path)//加载数据
    {
        WWW[] www = new WWW[8];www[0] = new WWW(path + "/Npc.json");
        www[1] = new WWW(path + "/Character.json");
        www[2] = new WWW(path + "/Item.json");
        www[3] = new WWW(path + "/Skill.json");
        www[4] = new WWW(path + "/Mission.json");
        www[5] = new WWW(path + "/Equipment.json");
        www[6] = new WWW(path + "/Pet.json");
        www[7] = new WWW(path + "/Treasure.json");
        for (int i = 0; i < www.Length;i++)
        {
            // Polls once per frame end; the other requests keep loading meanwhile, so the total
            // wait is roughly that of the slowest file rather than the sum.
            while(!www[i].isDone)//检查是否加载完成，没完成则循环
        yield return new WaitForEndOfFrame();//允许程序在每一帧结束时暂停
        }
        // Copies one text per slot of data, so data must not be longer than the eight requests.
        for (int i = 0; i < data.Length; i++)
        {
            data[i] = www[i].text;
        }
        // Parsing runs only after every text is present, and IsInitialized is set afterwards so
        // other scripts can poll it to know the lists are ready.
        InitializeData();
        IsInitialized = true;
        //将www.text里的文本值赋给数组里的文本
        yield return null;//没有其他需要返回的值
    }
    /// <summary>
    /// Picks between restoring a save slot and parsing the base files, driven by the "isload" key
    /// that LoadGame sets. Both paths only append to the lists, so they are expected to start
    /// empty, as they do on a freshly loaded scene.
    /// </summary>
    private void InitializeData()//初始化数组处理Json数据
    {
        if (PlayerPrefs.GetInt("isload") == 1)//这是从读档回来的，故而开始载入
        {
            PlayerPrefs.SetInt("isload", 0);//逻辑清楚，设为0以后不载入（载入过了）
            // LoadData builds every file name from ItemName, so the slot id stored under "load" is
            // copied there first; a slot "3" reads Npc3.json, Character3.json and so on.
            WhatAction.Instance.ItemName = PlayerPrefs.GetString("load");//把Load的存储内容赋给ItemName，也就是条目的名称
            LoadData();//加载从那里来的数据
        }
        else
        {
            string[] npc_string, character_string, item_string, skill_string, mission_string, equipment_string,
                pet_string, treasure_string;//生成不同JSON的Json字符串数组
            // Each base file is a series of JSON objects joined by '#', so text like "{a}#{b}"
            // yields two pieces. Each piece, once trimmed, must be one whole object, and the
            // number of pieces sets how many entries the list gets.
            char[] del = new char[] { '#' };//用于json的分割，以#为分割#1#2#3……是一个Json类，然后反序列化Json字符串为对象（类）
            npc_string = data[0].Split(del);
            character_string = data[1].Split(del);
            item_string = data[2].Split(del);
            skill_string = data[3].Split(del);
            mission_string = data[4].Split(del);
            equipment_string = data[5].Split(del);
            pet_string = data[6].Split(del);
            treasure_string = data[7].Split(del);
            // GetUpperBound(0) is Length - 1, so the <= test visits every piece.
            for (int i = 0; i <= npc_string.GetUpperBound(0);
                                  i++)//第一个数据Npc
            {
                // List order follows file order, and other code depends on that index, such as the
                // equipment sprite name and the character index chosen in RandomCards.
                m_npc.Add(JsonUtility.FromJson<Npc>(npc_string[i].Trim()));
                //trim是消除字符前后空格
            }
            for (int i = 0; i <= character_string.GetUpperBound(0); i++)//人物
            {
                m_character.Add(JsonUtility.FromJson<Character>(
            character_string[i].Trim()));
                //trim是消除字符前后空格
            }
            for (int i = 0; i <= item_string.GetUpperBound(0); i++)//道具
            {
                m_item.Add(JsonUtility.FromJson<Item>(
            item_string[i].Trim()));
                //trim是消除字符前后空格
            }
            for (int i = 0; i <= skill_string.GetUpperBound(0); i++)//技能
            {
                m_skill.Add(JsonUtility.FromJson<Skill>(
            skill_string[i].Trim()));
                //trim是消除字符前后空格
            }
            for (int i = 0; i <= mission_string.GetUpperBound(0); i++)//任务
            {
                m_mission.Add(JsonUtility.FromJson<Mission>(
            mission_string[i].Trim()));
                //trim是消除字符前后空格
            }
            for (int i = 0; i <= equipment_string.GetUpperBound(0); i++)//装备
            {
                m_equipment.Add(JsonUtility.FromJson<Equipment>(
            equipment_string[i].Trim()));
                //trim是消除字符前后空格
            }
            for (int i = 0; i <= pet_string.GetUpperBound(0); i++)//宠物
            {
                m_pet.Add(JsonUtility.FromJson<Pet>(
            pet_string[i].Trim()));
                //trim是消除字符前后空格
            }
            for (int i = 0; i <= treasure_string.GetUpperBound(0); i++)//宝物
            {
                m_treasure.Add(JsonUtility.FromJson<Treasure>(
            treasure_string[i].Trim()));
                //trim是消除字符前后空格
            }//统统转化为类对象并存储在List中
        }
    }//对应把Json块变成类
    /// <summary>
    /// The setter stores the value clamped to the range 0 to 2000000000. Example: -50 stores 0, and
    /// 2100000000 stores 2000000000. The cap is below int.MaxValue, so a bonus such as 999999 added
    /// at the cap still fits in an int before it is clamped.
    /// </summary>
    public int MyMoney//钱
    {
        get { return 999999999; }
        set
        {
            _mymoney = value;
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
    public string MyName//名字
    {
        get { return _myname; }
        set
        {
            _myname = value;
        }
    }
    /// <summary>
    /// The new value is clamped to the range 0 to 5000 before the comparison, so the message
    /// reports the change actually applied. Example: at 4990, setting 5100 stores 5000 and reports
    /// a rise of 10. Setting the same value takes the else branch and reports a rise of 0.
    /// </summary>
    public int MyFame//声望
    {
        get { return _myfame; }
        set
        {
            value = Mathf.Clamp(value, 0, 5000);
            if (value < _myfame)
            {
                InfoShow("你的声望降低了" + (_myfame - value) + "点");
            }
            else//通过value与_myfame的比较来显示声望变化
            {
                InfoShow("你的声望提高了" + (value - _myfame) + "点");
            }
            _myfame = value;
        }
    }
    /// <summary>
    /// Compares the unclamped value, then stores it clamped to the range -500 to 500, so at 500 a
    /// set of 520 still shows the "more righteous" message while the stored value stays 500.
    /// </summary>
    public int MyGood//正邪
    {
        get { return _mygood; }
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
            _mygood = value;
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
    /// The slot id a is the suffix of the six PlayerPrefs keys and the eleven files written by
    /// SaveGame. File.Delete does not throw when a file is absent, so a partly missing slot is
    /// still cleared.
    /// </summary>
    private void DeleteSaveData(string a)//删除存档
    {
        PlayerPrefs.DeleteKey("savename" + a);
        PlayerPrefs.DeleteKey("saveyear" + a);
        PlayerPrefs.DeleteKey("savemonth" + a);
        PlayerPrefs.DeleteKey("saveday" + a);
        PlayerPrefs.DeleteKey("savehour" + a);
        PlayerPrefs.DeleteKey("saveminute" + a);
        File.Delete(Application.persistentDataPath + "/Npc" + a + ".json");
        File.Delete(Application.persistentDataPath + "/Character" + a + ".json");
        File.Delete(Application.persistentDataPath + "/Item" + a + ".json");
        File.Delete(Application.persistentDataPath + "/Skill" + a + ".json");
        File.Delete(Application.persistentDataPath + "/Mission" + a + ".json");
        File.Delete(Application.persistentDataPath + "/Equipment" + a + ".json");
        File.Delete(Application.persistentDataPath + "/Equip" + a + ".json");
        File.Delete(Application.persistentDataPath + "/Pet" + a + ".json");
        File.Delete(Application.persistentDataPath + "/MyPet" + a + ".json");
        File.Delete(Application.persistentDataPath + "/Treasure" + a + ".json");
        File.Delete(Application.persistentDataPath + "/MyData" + a + ".json");
        // Only when the load panel is open does it confirm the deletion and ask ShowUI to rebuild
        // that panel now that the keys are gone.
        if (ShowUI.Instance.presentpanel == "读档")
        {
            InfoShow("存档删除成功！");
            ShowUI.Instance.CreateItem("读档");
        }
    }
    public void DeleteSave()
    {
        // The slot comes from WhatAction.Instance.ItemName, the same field LoadGame reads, so
        // delete and load act on whichever entry is selected.
        DeleteSaveData(WhatAction.Instance.ItemName);
    }//删除存档封装
    /// <summary>
    /// Puts the fixed name into the input so SaveGame's empty check, message choice and same-name
    /// overwrite all apply. Because the name never changes, each quick save replaces the previous
    /// one. The player's typed name is put back afterwards.
    /// </summary>
    public void QuickSave()
    {
        string tem = SaveName.text;
        SaveName.text = "快速存档";
        SaveGame();
        SaveName.text = tem;
    }//快速存档
    /// <summary>
    /// Each save takes the next slot number from "savetimes", and the very first save uses 0.
    /// Example: with slots 0, 1 and 2 present, savetimes is 2; it becomes 3, slots 0 through 3 are
    /// scanned and any with the same name are deleted, then slot 3 is written. The scan's bound
    /// includes the new slot, whose name key is still empty.
    /// </summary>
    public void SaveGame()
    {
        string ss = string.Empty;
        // An empty name stops the save before any key or file is touched.
        if (SaveName.text == string.Empty)
        {
            InfoShow("请输入存档名！");//存档名为空，不存档
            return;
        }
        if (SaveName.text != "快速存档")
        {
            InfoShow("存档成功！");
        }
        else
        {
            InfoShow("快速存档成功！");
        }//显示提示，然后把存档名输入框的内容赋值于abc
        ss = SaveName.text;
        if (!PlayerPrefs.HasKey("savetimes"))//为空创建savetimes，读其存档次数
        {
            PlayerPrefs.SetInt("savetimes", 0);
        }
        else
        {
            PlayerPrefs.SetInt("savetimes", PlayerPrefs.GetInt("savetimes") + 1);
            for (int i = 0; i < PlayerPrefs.GetInt("savetimes") + 1; i++)
            {
                if (ss == PlayerPrefs.GetString("savename" + i))
                {
                    InfoShow("已覆盖存档！");
                    DeleteSaveData(string.Empty + i);
                }
            }
        }//如果键为空，那就没有存档过(理所应当)，为空的话就创建一个条目赋值为0次，然后else是有赋值，为真
        // The eleven names and their order match DeleteSaveData and LoadData. Indexes 6 and 8 hold
        // the player's own equipment (myequip) and pets (mypet), kept apart from the catalog lists
        // in 5 and 7.
        FileInfo[] theSourceFile = new FileInfo[11] {
                new FileInfo( Application.persistentDataPath +"/Npc"+PlayerPrefs.GetInt("savetimes")+ ".json"),
                new FileInfo( Application.persistentDataPath +"/Character"+PlayerPrefs.GetInt("savetimes")+ ".json"),
                new FileInfo( Application.persistentDataPath +"/Item"+PlayerPrefs.GetInt("savetimes")+ ".json"),
                new FileInfo( Application.persistentDataPath +"/Skill"+PlayerPrefs.GetInt("savetimes")+ ".json"),
                new FileInfo( Application.persistentDataPath +"/Mission"+PlayerPrefs.GetInt("savetimes")+ ".json"),
                new FileInfo( Application.persistentDataPath +"/Equipment"+PlayerPrefs.GetInt("savetimes")+ ".json"),
                new FileInfo( Application.persistentDataPath +"/Equip"+PlayerPrefs.GetInt("savetimes")+ ".json"),
                new FileInfo( Application.persistentDataPath +"/Pet"+PlayerPrefs.GetInt("savetimes")+ ".json"),
                new FileInfo( Application.persistentDataPath +"/MyPet"+PlayerPrefs.GetInt("savetimes")+ ".json"),
                new FileInfo( Application.persistentDataPath +"/Treasure"+PlayerPrefs.GetInt("savetimes")+ ".json"),
                new FileInfo( Application.persistentDataPath +"/MyData"+PlayerPrefs.GetInt("savetimes")+ ".json"),
            };//字符串拼接，创建11个名字不同的Json存档文件
        // CreateText replaces any file already at that path, so a reused slot number starts from
        // empty files.
        StreamWriter[] writers = new StreamWriter[11] {
                theSourceFile[0].CreateText(),
                theSourceFile[1].CreateText(),
                theSourceFile[2].CreateText(),
                theSourceFile[3].CreateText(),
                theSourceFile[4].CreateText(),
                theSourceFile[5].CreateText(),
                theSourceFile[6].CreateText(),
                theSourceFile[7].CreateText(),
                theSourceFile[8].CreateText(),
                theSourceFile[9].CreateText(),
                theSourceFile[10].CreateText(),
            };//create每个Json文件的writer类，用来写入把类变成Json字符串
        // One object per line is the format LoadData reads back with ReadLine; JsonUtility.ToJson
        // without pretty printing emits a single line, which keeps that working.
        for (int i = 0; i < m_npc.Count; i++)
        {
            writers[0].WriteLine(
            JsonUtility.ToJson(m_npc[i]));
        }//每个对象写一行
        for (int i = 0; i < m_character.Count; i++)
        {
            writers[1].WriteLine(
            JsonUtility.ToJson(m_character[i]));
        }
        for (int i = 0; i < m_item.Count; i++)
        {
            writers[2].WriteLine(
            JsonUtility.ToJson(m_item[i]));
        }
        for (int i = 0; i < m_skill.Count; i++)
        {
            writers[3].WriteLine(
            JsonUtility.ToJson(m_skill[i]));
        }
        for (int i = 0; i < m_mission.Count; i++)
        {
            writers[4].WriteLine(
            JsonUtility.ToJson(m_mission[i]));
        }
        for (int i = 0; i < m_equipment.Count; i++)
        {
            writers[5].WriteLine(
            JsonUtility.ToJson(m_equipment[i]));
        }
        for (int i = 0; i < myequip.Count; i++)
        {
            writers[6].WriteLine(
            JsonUtility.ToJson(myequip[i]));
        }
        for (int i = 0; i < m_pet.Count; i++)
        {
            writers[7].WriteLine(
            JsonUtility.ToJson(m_pet[i]));
        }
        for (int i = 0; i < mypet.Count; i++)
        {
            writers[8].WriteLine(
            JsonUtility.ToJson(mypet[i]));
        }
        for (int i = 0; i < m_treasure.Count; i++)
        {
            writers[9].WriteLine(
           JsonUtility.ToJson(m_treasure[i]));
        }
        // Rebuilt with exactly one record, so the MyData file holds a single line and LoadData can
        // read m_data[0].
        m_data = new List<MyData>();
        m_data.Add(new MyData(MyName, MyMoney, MyGood, MyFame, GameManager.Instance.time,
            GameManager.Instance.day,
            GameManager.Instance.whatscene, MyDialogue.Instance.stealbooks));
        for (int i = 0; i < m_data.Count; i++)
        {
            writers[10].WriteLine(
          JsonUtility.ToJson(m_data[i]));
        }


        // Closing flushes each writer; until this point the files may not hold all of their lines.
        for (int i = 0; i < writers.Length; i++)
        {
            writers[i].Close();
        }//writers每个Json文件的writer类

        // Slot metadata goes under the same savetimes number as the files, after they are closed.
        PlayerPrefs.SetString("savename" + PlayerPrefs.GetInt("savetimes"), ss);
        PlayerPrefs.SetInt("saveyear" + PlayerPrefs.GetInt("savetimes"), System.DateTime.Now.Year);
        PlayerPrefs.SetInt("savemonth" + PlayerPrefs.GetInt("savetimes"), System.DateTime.Now.Month);
        PlayerPrefs.SetInt("saveday" + PlayerPrefs.GetInt("savetimes"), System.DateTime.Now.Day);
        PlayerPrefs.SetInt("savehour" + PlayerPrefs.GetInt("savetimes"), System.DateTime.Now.Hour);
        PlayerPrefs.SetInt("saveminute" + PlayerPrefs.GetInt("savetimes"), System.DateTime.Now.Minute);
        //存名存档时间各方面的存储
    }
    /// <summary>
    /// Loads nothing itself. It records the intent and the slot id, then reloads MainGame; on the
    /// new scene, InitializeData sees "isload" set to 1 and calls LoadData. The base files are
    /// still fetched first, because the coroutine always reads them.
    /// </summary>
    public void LoadGame()
    {
        PlayerPrefs.SetInt("isload", 1);
        PlayerPrefs.SetString("load", string.Empty + WhatAction.Instance.ItemName);
        SceneManager.LoadScene("MainGame");
    }
    /// <summary>
    /// Opens all eleven files of the slot named by WhatAction.Instance.ItemName; the StreamReader
    /// constructor throws if any file is missing. data[0] is reused as the line buffer, so after
    /// this it no longer holds the Npc base text.
    /// </summary>
    private void LoadData()//加载数据
    {
        StreamReader[] files = new StreamReader[11] {
                new StreamReader( Application.persistentDataPath +"/Npc"+WhatAction.Instance.ItemName+ ".json"),
                new StreamReader( Application.persistentDataPath +"/Character"+WhatAction.Instance.ItemName+ ".json"),
                new StreamReader( Application.persistentDataPath +"/Item"+WhatAction.Instance.ItemName+ ".json"),
                new StreamReader( Application.persistentDataPath +"/Skill"+WhatAction.Instance.ItemName+ ".json"),
                new StreamReader( Application.persistentDataPath +"/Mission"+WhatAction.Instance.ItemName+ ".json"),
                new StreamReader( Application.persistentDataPath +"/Equipment"+WhatAction.Instance.ItemName+ ".json"),
                new StreamReader( Application.persistentDataPath +"/Equip"+WhatAction.Instance.ItemName+ ".json"),
                new StreamReader( Application.persistentDataPath +"/Pet"+WhatAction.Instance.ItemName+ ".json"),
                new StreamReader( Application.persistentDataPath +"/MyPet"+WhatAction.Instance.ItemName+ ".json"),
                new StreamReader( Application.persistentDataPath +"/Treasure"+WhatAction.Instance.ItemName+ ".json"),
                new StreamReader( Application.persistentDataPath +"/MyData"+WhatAction.Instance.ItemName+ ".json"),
            };//初始化不同Json文件的reader类，把它们一一读出来
        while ((data[0] = files[0].ReadLine()) != null)
        {
            m_npc.Add(JsonUtility.FromJson<Npc>(data[0]));
        }//逐行读取原本生成Json
        while ((data[0] = files[1].ReadLine()) != null)
        {
            m_character.Add(JsonUtility.FromJson<Character>(data[0]));
        }
        while ((data[0] = files[2].ReadLine()) != null)
        {
            m_item.Add(JsonUtility.FromJson<Item>(data[0]));
        }
        while ((data[0] = files[3].ReadLine()) != null)
        {
            m_skill.Add(JsonUtility.FromJson<Skill>(data[0]));
        }
        while ((data[0] = files[4].ReadLine()) != null)
        {
            m_mission.Add(JsonUtility.FromJson<Mission>(data[0]));
        }
        while ((data[0] = files[5].ReadLine()) != null)
        {
            m_equipment.Add(JsonUtility.FromJson<Equipment>(data[0]));
        }
        while ((data[0] = files[6].ReadLine()) != null)
        {
            myequip.Add(JsonUtility.FromJson<Equipment>(data[0]));
        }
        while ((data[0] = files[7].ReadLine()) != null)
        {
            m_pet.Add(JsonUtility.FromJson<Pet>(data[0]));
        }
        while ((data[0] = files[8].ReadLine()) != null)
        {
            mypet.Add(JsonUtility.FromJson<Pet>(data[0]));
        }
        while ((data[0] = files[9].ReadLine()) != null)
        {
            m_treasure.Add(JsonUtility.FromJson<Treasure>(data[0]));
        }
        while ((data[0] = files[10].ReadLine()) != null)
        {
            m_data.Add(JsonUtility.FromJson<MyData>(data[0]));
        }
        for (int i = 0; i < files.Length; i++)
        {
            files[i].Close();
        }
        // The time and day are written both before and after SwitchScenes, so the saved values are
        // what remain whatever the scene switch does to them.
        GameManager.Instance.time = m_data[0].m_gametime;
        GameManager.Instance.day = m_data[0].m_gameday;
        GameManager.Instance.SwitchScenes(m_data[0].m_scene);
        GameManager.Instance.time = m_data[0].m_gametime;
        GameManager.Instance.day = m_data[0].m_gameday;
        // Money goes through its setter and is clamped there. Good and fame are written to the
        // backing fields directly, so their setters' change messages do not appear during a load.
        MyMoney = m_data[0].m_money;
        MyName = m_data[0].m_name;
        _mygood = m_data[0].m_good;
        _myfame = m_data[0].m_fame;
        MyDialogue.Instance.stealbooks = m_data[0].stealbooks;//取值加载
        // Pushes the restored player name into the Fungus player text.
        MyDialogue.Instance.m_player.SetStandardText(MyName);//设置玩家名字
        InfoShow("读档成功！");
    }
    /// <summary>
    /// Maps the pack id to its price: 0 costs 400; 1, 3 and 7 cost 1000; 2, 4 and 8 cost 3000; 5
    /// and 9 cost 10000; 6 and 10 cost 30000.
    /// </summary>
    public void BuyCards(int a)//花钱买以此换取卡牌抽奖的权力
    {
        int b = 0;
        switch (a)
        {
            case 0:
                b = 400;
                break;
            case 1:
                b = 1000;
                break;
            case 2:
                b = 3000;
                break;
            case 3:
                b = 1000;
                break;
            case 4:
                b = 3000;
                break;
            case 5:
                b = 10000;
                break;
            case 6:
                b = 30000;
                break;
            case 7:
                b = 1000;
                break;
            case 8:
                b = 3000;
                break;
            case 9:
                b = 10000;
                break;
            case 10:
                b = 30000;
                break;
        }
        if (MyMoney >= b)
        {
            MyMoney -= b;
            cardkind = a;
            // order counts the reveals left after the first one, so 2 gives three cards and 4
            // gives five. Example with 2: reveal, Next (order 1, back shown), reveal, Next (order
            // 0), reveal, Next hides Total.
            order = 2;
            if (a == 6 || a == 10)
            {
                order = 4;
            }
            Total.SetActive(true);
            RandomCardBack.SetActive(true);
            InfoShow("购买成功，花费" + b);
        }
        else
        {
            InfoShow("金钱不足！");
        }
    }
    /// <summary>
    /// The progress bar and the coroutine both use 1 second, so the card appears as the bar ends.
    /// DrawName and DrawRarity are passed in at the moment of the call.
    /// </summary>
    public void DrawEquip()
    {
        GameManager.Instance.OnProcess("装备生成中", 1f);//游戏管理类加载进度条
        StartCoroutine(CreateEquipment(DrawName, DrawRarity, 1f));
    } //协程执行装备创建
    /// <summary>
    /// Finds the catalog entry by name and rolls its base stats and up to four extra bonus lines
    /// from rarity-based ranges. It then appends a new Equipment to myequip and shows it on
    /// WhatAction's ShowCard.
    /// </summary>
    IEnumerator CreateEquipment(string name, string rarity, float time)
    {
        yield return new WaitForSeconds(time);//等待后协程继续执行程序内容
        // Per-roll state is reset so bonuses from the previous item do not carry over. The arrays
        // hold 4 because no rarity rolls more than 4 extra lines.
        addlength = 0;//附加条目默认
        _addition = new int[4];//各方面数组为4
        _addtype = new int[4];
        _addnum = new int[4];
        List<int> total = new List<int> { };//新建List
        for (int i = 0; i < m_equipment.Count; i++)
        {
            if (m_equipment[i].m_name == name)//识别装备在集合中的位置
            {
                total.Add(i);//如果名称一样，就把位置放在total中
            }
        }
        // Uses the first catalog entry whose name matches; a name with no match leaves total
        // empty, and this index then throws.
        int eq = total[0];//取第一个符合条件的装备
        string _type = m_equipment[eq].GetEType;//得到类别字符串
        string _rarity = rarity;
        float multi = 0; float min = 0;//声明浮点型乘数，浮点型最小值
        float x = 0; float xx = 0; int shoemulti = 0;
        // x and xx set the spread of the level roll, min raises the low end of the quality
        // multiplier, multi is its upper end, and shoemulti adds a flat spread to shoe speed. A
        // rarity not listed keeps every value at zero and rolls no extra lines.
        switch (_rarity)//设置稀有度
        { //min, multi, x, xx, shoemulti
            case "white":
                x = 0.3f; xx = 3.3f; min = 0; multi = 1.8f; shoemulti = 2;
                break;
            case "lime":
                // Worked ranges for the extra-line count, where int Random.Range excludes the max
                // and returns min when both are equal: lime gives 0 to 1, cyan gives 1 to 2,
                // purple gives 1 to 2, red gives 2 to 4, and orange gives 2 to 4. The outer bound
                // for red and orange is at most 5, so the count never exceeds the arrays' 4 slots.
                addlength = Random.Range(0, 2);//附加条目数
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
                addlength = Random.Range(2, Random.Range(Random.Range(3, 4),
                    6));
                x = 4f; xx = 7.5f; min = 2.2f; multi = 5.5f; shoemulti = 7;
                break;
        }
        int[] inherent = new int[3];//自身属性三个值
        int _level = m_equipment[eq].GetLimitLevel;
        if (addlength > 0)//有附加条目时执行
        {
            // Each equipment type allows only certain bonus codes, which line(int, int, int) names
            // as 1 life, 2 internal, 3 constitution, 4 strength, 5 attack, 6 defense, 7 speed and
            // 8 charm. "特殊" shares the melee set.
            switch (_type)//按类别选择附加类型
            {
                case "帽子":// 1【生命】 3【体质】 4【力量】 6【防御力】
                    seed = new int[4] { 1, 3, 4, 6 };
                    break;
                case "衣服":// 生命1 内力2 体质3 魅力8 防御力6
                    seed = new int[5] { 1, 2, 3, 6, 8 };
                    break;
                case "手":// 5【攻击力】 6【防御力】 2【内力】 4【力量】
                    seed = new int[4] { 5, 6, 2, 4 };
                    break;
                case "裤子":// 1 2 3 6
                    seed = new int[4] { 1, 2, 3, 6 };
                    break;
                case "鞋":// 2【内力】 6【防御力】 7【速度】 8【魅力】
                    seed = new int[4] { 2, 6, 7, 8 };
                    break;
                case "近战":// 1 3 5 6 8
                case "特殊":
                    seed = new int[5] { 1, 3, 5, 6, 8 };
                    break;
                case "远程"://2 4 5 7 8
                    seed = new int[5] { 2, 4, 5, 7, 8 };
                    break;
            }
            for (int i = 0; i < addlength; i++)
            {
                // Codes are drawn with replacement, so one stat can appear on several lines, each
                // with its own value.
                _addition[i] = seed[Random.Range(0, seed.Length)];
                // Type 0 makes line() print a flat bonus rather than a percentage.
                _addtype[i] = 0;
                if (_addtype[i] == 0)
                {
                    if (_addition[i] == 1 || _addition[i] == 2)
                    {
                        // Example for white at level 10: 11 * about 12 * about 1.2 * about 1.0
                        // comes to about 158, then it is kept within 5 to 9999.
                        _addnum[i] = Mathf.Clamp((int)((_level + 1) *
                            Random.Range(10f + x, 10f + xx) * (Random.Range
                            (0.8f + min, multi) * Random.Range(0.8f, 1.2f))), 5, 9999);
                    }
                    else if (_addition[i] == 3 || _addition[i] == 4)
                    {
                        // The same roll divided by 2.5, so the level 10 white example gives about
                        // 63, with a floor of 2.
                        _addnum[i] = Mathf.Clamp((int)((_level + 1) *
                            Random.Range(10f + x, 10f + xx) *
                            (Random.Range(0.8f + min, multi) * Random.Range(0.8f, 1.2f)) / 2.5f), 2, 9999);
                    }
                    else if (_addition[i] == 5 || _addition[i] == 6)
                    {
                        // Divided by 1.3, so the same example gives about 121, with a floor of 4.
                        _addnum[i] = Mathf.Clamp((int)((_level + 1) *
                            Random.Range(10f + x,
                            10f + xx) * (Random.Range(0.8f + min, multi) *
                            Random.Range(0.8f, 1.2f)) / 1.3f), 4, 9999);
                    }
                    else
                    {
                        // Divided by 30 and kept within 1 to 999, so the same example gives about
                        // 5.
                        _addnum[i] = Mathf.Clamp((int)((_level + 1) * Random.Range(10f + x, 10f + xx) *
                            (Random.Range(0.8f + min, multi) * Random.Range(0.8f, 1.2f)) / 30f), 1, 999);
                    }
                }
                else
                {
                    if (_addition[i] == 1 || _addition[i] == 2)
                    {
                        _addnum[i] = (int)Random.Range(5f + Random.Range(x, xx) +
                            Random.Range(0, shoemulti), Mathf.Clamp(_level / 1.5f, 5f,
                            60f) + Random.Range(0, shoemulti) + Random.Range(x, xx));
                        //由于不是百分比的形式，防止变动过于巨大所以这将除以1.5作为限制
                    }
                    else if (_addition[i] == 3 || _addition[i] == 4)
                    {
                        _addnum[i] = (int)Random.Range(5f + Random.Range(x, xx) +
                            Random.Range(0,
                            shoemulti), Mathf.Clamp(_level / 1.5f, 5f, 60f) +
                            Random.Range(0, shoemulti)
                            + Random.Range(x, xx));
                    }
                    else if (_addition[i] == 5 || _addition[i] == 6)
                    {
                        _addnum[i] = (int)Random.Range(5f + Random.Range(x, xx) +
                            Random.Range(0,
                            shoemulti), Mathf.Clamp(_level / 1.5f, 5f, 60f) +
                            Random.Range(0, shoemulti)
                            + Random.Range(x, xx));
                    }
                    else
                    {
                        _addnum[i] = (int)Random.Range(5f + Random.Range(x, xx) +
                            Random.Range(0,
                            shoemulti), Mathf.Clamp(_level / 1.5f, 5f, 60f) +
                            Random.Range(0, shoemulti)
                            + Random.Range(x, xx));
                    }
                }//类别
            }
        }//执行附加类型的方式
        // The description starts with the base stats and gains one entry per extra line further
        // down.
        string ss = string.Empty;
        switch (_type)
        {
            case "帽子":// 生命 防御力
                // Each base stat is the catalog value times a quality roll in [0.8+min, multi)
                // times a jitter in [0.8, 1.2). Example for red: 50 * 3.0 * 1.1 gives 165.
                inherent[0] = (int)(m_equipment[eq].inherent[0] * Random.Range(0.8f + min, multi) * Random.Range(0.8f, 1.2f));
                inherent[1] = (int)(m_equipment[eq].inherent[1] * Random.Range(0.8f + min, multi) * Random.Range(0.8f, 1.2f));
                ss = line("生命", inherent[0]) + line("防御力", inherent[1]);
                break;
            case "衣服":// 生命 内力 防御力
                inherent[0] = (int)(m_equipment[eq].inherent[0] * Random.Range(0.8f + min, multi) * Random.Range(0.8f, 1.2f));
                inherent[1] = (int)(m_equipment[eq].inherent[1] * Random.Range(0.8f + min, multi) * Random.Range(0.8f, 1.2f));
                inherent[2] = (int)(m_equipment[eq].inherent[2] * Random.Range(0.8f + min, multi) * Random.Range(0.8f, 1.2f));
                ss = line("生命", inherent[0]) + line("内力", inherent[1]) + line("防御力", inherent[2]);
                break;
            case "手":// 攻击力 防御力
                inherent[0] = (int)(m_equipment[eq].inherent[0] * Random.Range(0.8f + min, multi) * Random.Range(0.8f, 1.2f));
                inherent[1] = (int)(m_equipment[eq].inherent[1] * Random.Range(0.8f + min, multi) * Random.Range(0.8f, 1.2f));
                ss = line("攻击力", inherent[0]) + line("防御力", inherent[1]);
                break;
            case "裤子":// 内力 防御力
                inherent[0] = (int)(m_equipment[eq].inherent[0] * Random.Range(0.8f + min, multi) * Random.Range(0.8f, 1.2f));
                inherent[1] = (int)(m_equipment[eq].inherent[1] * Random.Range(0.8f + min, multi) * Random.Range(0.8f, 1.2f));
                ss = line("内力", inherent[0]) + line("防御力", inherent[1]);
                break;
            case "鞋":// 防御力 速度
                inherent[0] = (int)(m_equipment[eq].inherent[0] * Random.Range(0.8f + min, multi) * Random.Range(0.8f, 1.2f));
                // Shoe speed uses multi - 1, kept between 1 and 5, plus a flat 0 to shoemulti - 1.
                // Example for orange: a multiplier of up to 4.5 plus 0 to 6.
                inherent[1] = (int)(m_equipment[eq].inherent[1] * Random.Range(0.8f + min, Mathf.Clamp(multi - 1f, 1f, 5f)) * Random.Range(0.8f, 1.2f)) + Random.Range(0, shoemulti);
                ss = line("防御力", inherent[0]) + line("速度", inherent[1]);
                break;
            case "近战":
            case "特殊":
            case "远程":// 攻击力
                inherent[0] = (int)(m_equipment[eq].inherent[0] * Random.Range(0.8f + min, multi) * Random.Range(0.8f, 1.2f));
                ss = line("攻击力", inherent[0]);
                break;
        }
        // Unrolled slots keep 0 and are skipped. Every rolled line has a floor of at least 1, so
        // each one is printed.
        for (int i = 0; i < 4; i++) { if (_addnum[i] != 0) { ss = ss + line(_addition[i], _addtype[i], _addnum[i]); } }//赋值
        // Types with fewer than three base stats leave the unused inherent slots at 0.
        myequip.Add(new Equipment(m_equipment[eq].GetName, m_equipment[eq].GetKind, _type, _rarity, m_equipment[eq].GetDescription, ss, m_equipment[eq].GetLimitPeople, _level, m_equipment[eq].GetSellPrice, new int[3] {
                inherent[0],inherent[1],inherent[2]
            }, new int[4] {
                _addition[0],_addition[1],_addition[2],_addition[3]
            }, new int[4] {
                _addtype[0],_addtype[1],_addtype[2],_addtype[3]
            }, new int[4] { _addnum[0],_addnum[1],_addnum[2],_addnum[3] }));
        // Orange is shown with Color.yellow and purple with Color.magenta; lime uses Color.green.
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
        }//根据稀有度变颜色
        WhatAction.Instance.ShowCard.SetActive(true);
        // The rarity string is used directly as a rich-text color name, which works because white,
        // lime, cyan, purple, red and orange are all named colors in Unity's rich text.
        WhatAction.Instance.ShowCard.transform.GetChild(1).GetChild(1).GetComponent<Text>().text = "<color=" + _rarity + ">" + m_equipment[eq].GetName + "</color>" + "\n\n类别：" + m_equipment[eq].m_type;
        // The sprite name ties the art to the catalog index eq, so reordering Equipment.json
        // changes which picture an item gets.
        Sprite pic = (Sprite)Resources.Load("Equipment" + eq, typeof(Sprite));
        WhatAction.Instance.ShowCard.transform.GetChild(1).GetChild(0).GetComponent<Image>().sprite = pic;
    }
    /// <summary>
    /// Builds one bonus entry: a code outside 1 to 8 leaves the name empty, b equal to 0 prints a
    /// flat value, and any other b adds a percent sign.
    /// </summary>
    string line(int a, int b, int c)//描述内容
    {
        string ss = string.Empty;
        switch (a)
        {
            case 1: ss = "生命"; break;
            case 2: ss = "内力"; break;
            case 3: ss = "体质"; break;
            case 4: ss = "力量"; break;
            case 5: ss = "攻击力"; break;
            case 6: ss = "防御力"; break;
            case 7: ss = "速度"; break;
            case 8: ss = "魅力"; break;
        }
        if (b == 0) { return ss + "+<color=red>" + c + "</color> "; }//增加条目值
        return ss + "+<color=red>" + c + "</color>% ";
    }//装备描述
    /// <summary>
    /// Formats a base stat as name, plus sign, value and a trailing space, so consecutive entries
    /// concatenate cleanly.
    /// </summary>
    string line(string a, int b)
    {
        return a + "+" + b + " ";
    }
    /// <summary>
    /// Groups character indexes by rarity on every call; any rarity string other than the first
    /// five goes into orange. Picking from a group that is empty throws, because Random.Range(0, 0)
    /// returns 0 and the list has no index 0.
    /// </summary>
    public void RandomCards()//抽卡
    {
        int who = 0;//抽到的人物位置
        bool have = false;//是否抽到整张角色卡
        List<int> white = new List<int>();
        List<int> lime = new List<int>();
        List<int> cyan = new List<int>();
        List<int> purple = new List<int>();
        List<int> red = new List<int>();
        List<int> orange = new List<int>();//新建List<int>集合
        for (int i = 0; i < m_character.Count; i++)//按稀有度分组
        {
            if (m_character[i].m_rarity == "white")
            {
                white.Add(i);//如果稀有度为白色则加入白色集合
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
                orange.Add(i);
            }
        }            
        // Example odds from number in 0 to 99. Pack 0: 0 is a whole white character, 1 to 29 a
        // lime shard, 30 to 99 a white shard. Pack 1: 0 to 1 is a whole character, lime one time
        // in four and otherwise white; 2 to 8 purple, 9 to 26 cyan, 27 to 61 lime, 62 to 99 white.
        int number = Random.Range(0, 100);//概率全0到99
        switch (cardkind)//卡包类型
        {
            case 0://人物白卡包
                if (number == 0) { who = white[Random.Range(0, white.Count)]; have = true; }
                else if (number < 30) { who = lime[Random.Range(0, lime.Count)]; } else
                { who = white[Random.Range(0, white.Count)]; }
                break;
            case 1://人物彩卡包
                if (number < 2)
                {
                    if (Random.Range(0, 4) < 1) { who = lime[Random.Range(0, lime.Count)]; }
                    else { who = white[Random.Range(0, white.Count)]; }
                    have = true;
                }
                else if (number < 9)
                {
                    who = purple[Random.Range(0, purple.Count)];
                }
                else if (number >= 9 && number < 27)
                {
                    who = cyan[Random.Range(0, cyan.Count)];
                }
                else if (number >= 27 && number < 62)
                {
                    who = lime[Random.Range(0, lime.Count)];
                }
                else
                {
                    who = white[Random.Range(0, white.Count)];
                }
                break;
            case 2://人物金卡包
                // Pack 2: 0 to 1 is a whole character (tem 0 purple, 1 to 2 cyan, 3 to 10 lime, 11
                // to 19 white); 2 to 9 orange, 10 to 22 red, 23 to 42 purple, 43 to 68 cyan, 69 to
                // 71 lime, and 72 to 99 white, all as shards.
                if (number < 2)
                {
                    int tem = Random.Range(0, 20);
                    if (tem < 1)
                    {
                        who = purple[Random.Range(0, purple.Count)];
                    }
                    else if (tem < 3 && tem >= 1)
                    {
                        who = cyan[Random.Range(0, cyan.Count)];
                    }
                    else if (tem < 11 && tem >= 3)
                    {
                        who = lime[Random.Range(0, lime.Count)];
                    }
                    else
                    {
                        who = white[Random.Range(0, white.Count)];
                    }
                    have = true;
                }
                else if (number < 10)//概率较低的
                {
                    who = orange[Random.Range(0, orange.Count)];
                }
                else if (number >= 10 && number < 23)//10到22
                {
                    who = red[Random.Range(0, red.Count)];
                }
                else if (number >= 23 && number < 43)//23到42
                {
                    who = purple[Random.Range(0, purple.Count)];
                }
                else if (number >= 43 && number < 69)//43到68
                {
                    who = cyan[Random.Range(0, cyan.Count)];
                }
                else if (number < 72 && number >= 69)
                {
                    who = lime[Random.Range(0, lime.Count)];
                }
                else
                {
                    who = white[Random.Range(0, white.Count)];
                }
                break;
            // Packs 3 to 10 produce equipment instead, passing indexes 0 to 7. who stays 0, and
            // the character display below is skipped by the cardkind < 3 test.
            case 3: CreateEquipment(0); break;//帽子
            case 4: CreateEquipment(1); break;//衣服
            case 5: CreateEquipment(2); break;//手
            case 6: CreateEquipment(3); break;//裤子
            case 7: CreateEquipment(4); break;//鞋
            case 8: CreateEquipment(5); break;//近战
            case 9: CreateEquipment(6); break;//远程
            case 10: CreateEquipment(7); break;//暂无
        }//调用装备添加
        string show = string.Empty;
        // A character counts as owned once its pieces reach MaxPiece, which runs from 5 for white
        // to 10 for orange.
        int MaxPiece = 0;//设置最大碎片值
        if (cardkind < 3)
        {//人物
            show = "<color=" + m_character[who].GetRarity + ">" + m_character[who].GetName + "</color>";

            switch (m_character[who].GetRarity)
            {
                case "white":
                    RandomCard.GetComponent<Image>().color = Color.white;
                    MaxPiece = 5;
                    break;
                case "lime":
                    RandomCard.GetComponent<Image>().color = Color.green;
                    MaxPiece = 6;
                    break;
                case "cyan":
                    RandomCard.GetComponent<Image>().color = Color.cyan;
                    MaxPiece = 7;
                    break;
                case "purple":
                    RandomCard.GetComponent<Image>().color = Color.magenta;
                    MaxPiece = 8;
                    break;
                case "red":
                    RandomCard.GetComponent<Image>().color = Color.red;
                    MaxPiece = 9;
                    break;
                case "orange":
                    RandomCard.GetComponent<Image>().color = Color.yellow;
                    MaxPiece = 10;
                    break;
            }
            int money = 0;
            // A whole card fills the pieces to MaxPiece at once. If the character is already owned
            // it pays 1000 for white or lime, 2000 for cyan or purple, and 5000 otherwise.
            if (have)
            {
                if (m_character[who].piece >= MaxPiece)
                {
                    if (m_character[who].m_rarity == "white" || m_character[who].m_rarity == "lime")
                    {
                        money = 1000;
                    }
                    else if (m_character[who].m_rarity == "cyan" || m_character[who].m_rarity == "purple")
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
                    m_character[who].piece = MaxPiece;//碎片直接补满
                }
                cardname.text = show + "\n\n<color=red>角色</color>";
            }
            else
            {
                // A shard adds one piece until the character is owned, then pays 100, 200 or 500
                // by the same tiers. Example: a white character at 4 pieces reaches 5 and is
                // owned; the next white shard pays 100.
                if (m_character[who].piece >= MaxPiece)
                {
                    m_character[who].piece = MaxPiece;
                    if (m_character[who].m_rarity == "white" || m_character[who].m_rarity == "lime")
                    {
                        money = 100;
                    }
                    else if (m_character[who].m_rarity == "cyan" || m_character[who].m_rarity == "purple")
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
                    m_character[who].piece++;
                }
                cardname.text = show + "\n\n<color=white>碎片</color>";
            }
            // The portrait sprite is chosen from ShowUI.WhatSex(who), not from the index alone.
            Sprite pic = (Sprite)Resources.Load("Character" + ShowUI.Instance.WhatSex(who), typeof(Sprite));
            cardImage.sprite = pic;
        }
        // Swaps the card back for the revealed face; NextCards hides the face and shows the back
        // again while order remains.
        RandomCardBack.SetActive(false);
        RandomCard.SetActive(true);
    }
    /// <summary>
    /// Hides the shown card. If order is above 0, it decrements order and shows the back for the
    /// next draw; otherwise it closes the whole panel.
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
    }//下一张
    /// <summary>
    /// Loads the MessageInfo prefab from Resources on each call and adds a new instance under
    /// Canvas/Info, so that object must exist. The text goes into the first child's Text component.
    /// </summary>
    public void InfoShow(string a)
    {
        GameObject info = (GameObject)Resources.Load("MessageInfo", typeof(GameObject));
        GameObject nInfo = GameObject.Instantiate(info, GameObject.Find("Canvas/Info").transform);
        nInfo.transform.GetChild(0).gameObject.GetComponent<Text>().text = a;
    }
    
    
}
