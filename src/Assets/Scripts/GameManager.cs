/*
 * Central controller for the main game screen, reached by other scripts through the static
 * Instance. It toggles panels, keeps a game clock and moves the player between map places. The
 * clock works like this: timess gains 30 per move, and Update turns each 60 into an hour and each
 * hour past 23 into a new day. Moving through SwitchScenes checks that the target is adjacent on
 * the MapContent grid. It then rebuilds the NPC buttons from Cards.Instance.m_npc and logs
 * messages into a capped list. Book text is either set inline or loaded from StreamingAssets by a
 * coroutine. Update only refreshes the clock and profile once Cards reports it is initialized.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

//使3D物体与UI交互
using UnityEngine.EventSystems;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Static and built lazily on the first Introduce call, so it is shared by every GameManager
    /// and filled once.
    /// </summary>
    private static Dictionary<string, int> placeindex;
    //全局变量
    public static GameManager Instance;
    //所有功能面板
    //背包功能面板
    public GameObject PanelInventory;
    //角色功面板
    public GameObject PanelCharacter;
    //商店功能面板
    public GameObject PanelShop;
    //保存面板
    public GameObject PanelDrop;
    //退出游戏面板
    public GameObject PanelQuit;
    //技能详细介绍面板
    public GameObject PanelSkill;
    //装备详细介绍面板
    public GameObject PanelEquipment;
    //武器详细介绍面板
    public GameObject PanelWeapon;
    //宠物详细介绍面板
    public GameObject PanelPet;
    public GameObject PanelMission;
    public GameObject PanelSave;
    public GameObject PanelSell;
    public GameObject PanelEnd;
    public GameObject BlackScene;
    public GameObject NormalScene;
    public GameObject MapContent;
    public GameObject ProgressBar;
    public GameObject Profile;
    public GameObject Message;
    public string whatscene;
    public Text m_time;
    public Text m_day;
    public int day;
    public int time;
    public float timess = 0;
    public string booktext;
    private void Awake()
    {
        // The last GameManager to wake becomes Instance; other scripts depend on this being set
        // before they call in.
        Instance = this;
    }
    //基础功能
    //清除玩家账户
    public void ClearPrefs()
    {
        PlayerPrefs.DeleteAll();
    }
    //返回主菜单
    public void BackStart()
    {
        SceneManager.LoadScene("StartGame");
    }
    //载入进度条
    public void OnProcess(string name,float value)
    {
        // The label and the slider's range are reset and the slider starts at 0; advancing the
        // slider and hiding the bar are left to other code.
        ProgressBar.transform.GetChild(1).GetComponent<Text>().text = name;
        ProgressBar.transform.GetChild(2).GetComponent<Slider>().maxValue = value;
        ProgressBar.transform.GetChild(2).GetComponent<Slider>().value = 0;
        ProgressBar.SetActive(true);
    }
    //增加一定数量过去时间
    public void AddTime(int value)
    {
        // Adds hours with at most one day of rollover. From time 20, adding 6 gives day+1 and time
        // 6-(24-20)=2. Any negative value subtracts one day and leaves the hour unchanged.
        if(value>=0)
        {
            if(value+time<=23)
            {
                time += value;
            }
            else
            {
                day++;
                time =value-(24-time);
            }
        }
        else
        {
            day -= 1;
        }
    }
    //介绍地点
    string Introduce(string place)
    {
        // Empty is returned for a null place and for any name not in the table.
        string value = string.Empty;
        if(place!=null)
        {
            // The capacity of 23 matches the 23 entries added below; the table maps each place
            // name to the case number of its description.
            if(placeindex==null)
            {
                placeindex = new Dictionary<string, int>(23);
                placeindex.Add("小东门",0);
                placeindex.Add("火车餐厅",1);
                placeindex.Add("樱园",2);
                placeindex.Add("生鲜店",3);
                placeindex.Add("松园",4);
                placeindex.Add("文苑",5);
                placeindex.Add("小餐车",6);
                placeindex.Add("管理所",7);
                placeindex.Add("建大书店",8);
                placeindex.Add("建大超市",9);
                placeindex.Add("梅园",10);
                placeindex.Add("开水房",11);
                placeindex.Add("篮球场",12);
                placeindex.Add("天朝移动",13);
                placeindex.Add("棒球场",14);
                placeindex.Add("体育场",15);
                placeindex.Add("北门",16);
                placeindex.Add("万家隆",17);
                placeindex.Add("雅苑",18);
                placeindex.Add("科技楼",19);
                placeindex.Add("逸夫楼",20);
                placeindex.Add("博文楼",21);
                placeindex.Add("外文楼",22);


            }
            int nameNumber;
            // TryGetValue lets unknown names fall through to the empty result instead of throwing.
            if(placeindex.TryGetValue(place,out nameNumber))
            {
                switch(nameNumber)
                {
                    case 0:
                        value = "此处为建大的小东门，虽然小但车流量不少。";
                        break;
                    case 1:
                        value = "此处为商家在两列废旧火车上开的一系列餐厅，在附近小有名气。";
                        break;
                    case 2:
                        value = "此处大多为女生和留学生所住，装修较好。";
                        break;
                    case 3:
                        value = "此处贩卖海鲜和鲜花。";
                        break;
                    case 4:
                        value = "此处大多为土木系学生所住。";
                        break;
                    case 5:
                        value = "此处一共四层，最下层为建大超市，上层为食堂。";
                        break;
                    case 6:
                        value = "此处为不想去食堂的学生提供小食打包。";
                        break;
                    case 7:
                        value = "此处管理学校的治安问题。";
                        break;
                    case 8:
                        value = "此处贩卖书籍";
                        break;
                    case 9:
                        value = "此处不仅为超市，也有多家店铺营业。";
                        break;
                    case 10:
                        value = "此处大多为电气系学生所住，楼房年久失修，宿舍十分拥挤，住宿条件非常艰苦。";
                        break;
                    case 11:
                        value = "此处可以打开水。";
                        break;
                    case 12:
                        value = "此处可以打篮球。";
                        break;
                    case 13:
                        value = "此处可办理手机业务。";
                        break;
                    case 14:
                        value = "此处可打棒球";
                        break;
                    case 15:
                        value = "此处可进行各种体育运动";
                        break;
                    case 16:
                        value = "此处为建大的北门，道路常年维修。";
                        break;
                    case 17:
                        value = "此处与建大超市为竞争关系。";
                        break;
                    case 18:
                        value = "此处一共两层，饭菜样式与文苑差别较大。";
                        break;
                    case 19:
                        value = "此处为最远的楼。";
                        break;
                    case 20:
                        value = "此处多为学生上自习使用。";
                        break;
                    case 21:
                        value = "此处为使用最频繁的教学楼。";
                        break;
                    case 22:
                        value = "此处进行与外语相关的课程和活动。";
                        break;

                }
            }

        }
        return value;
    }
    public void SwitchScenes(string namep)
    {
        bool ok = false;
        // Choosing the current place does nothing and costs no time.
        if(namep==whatscene)
        {
            return;
        }
        // The "黑屏" entry only toggles the black overlay; whatscene stays as it was.
        if(namep=="黑屏")
        {
            BlackScene.SetActive(!BlackScene.activeInHierarchy);
        }
        else
        {
          // Any real destination hides the overlay before the move is checked.
          BlackScene.SetActive(false);
         // With a current place, a move is allowed only if the target's local position is within
         // 150 of the current one on both axes but not exactly 150 on both. So dx 150 with dy 0
         // passes, dx 150 with dy 150 is rejected, and dx 300 falls through to the rejection
         // message. If whatscene holds "黑屏", neither this branch nor the empty branch runs.
         if (whatscene != "黑屏"&&whatscene!=string.Empty)
        {
            for (int i = 0; i < MapContent.transform.childCount; i++)
            {
                if (MapContent.transform.GetChild(i).gameObject.name == namep)
                {
                    for (int j = 0; j < MapContent.transform.childCount; j++)
                    {
                        if (MapContent.transform.GetChild(j).gameObject.name == whatscene)

                        {
                            if (Mathf.Abs(MapContent.transform.GetChild(i).transform.localPosition.x - MapContent.transform.GetChild(j).transform.localPosition.x) <= 150)
                            {
                                if (Mathf.Abs(MapContent.transform.GetChild(i).transform.localPosition.y - MapContent.transform.GetChild(j).transform.localPosition.y) <= 150)
                                {
                                    if (Mathf.Abs(MapContent.transform.GetChild(i).transform.localPosition.x - MapContent.transform.GetChild(j).transform.localPosition.x) == 150)
                                    {
                                        if (Mathf.Abs(MapContent.transform.GetChild(i).transform.localPosition.y - MapContent.transform.GetChild(j).transform.localPosition.y) == 150)
                                        {
                                            Cards.Instance.InfoShow("不能到达此地，请选择相邻位置！");
                                            continue;
                                        }
                                    }
                                    // Each move adds 30, so two moves make the 60 that Update
                                    // turns into one hour.
                                    timess += 30f;
                                    NormalScene.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = namep;
                                    // Destroy is deferred to the end of the frame, so the
                                    // index-based loop still reaches every old NPC button.
                                    for (int k = 0; k < NormalScene.transform.GetChild(1).GetChild(0).childCount; k++)
                                    {
                                        Destroy(NormalScene.transform.GetChild(1).GetChild(0).GetChild(k).gameObject);
                                    }
                                    for (int n = 0; n < Cards.Instance.m_npc.Count; n++)
                                    {
                                        if (Cards.Instance.m_npc[n].GetLocation == namep)
                                        {
                                            // An NPC is listed only when it is at this place and
                                            // the current hour lies in its show-to-disappear
                                            // range, both ends included.
                                            if (time >= Cards.Instance.m_npc[n].GetShowTime && time <= Cards.Instance.m_npc[n].GetDisappearTime)
                                            {
                                                GameObject PrefabNPC = (GameObject)Resources.Load("NPC", typeof(GameObject));
                                                GameObject mynpc = Instantiate(PrefabNPC, NormalScene.transform.GetChild(1).GetChild(0));
                                                // The button's name holds the NPC's index in
                                                // Cards.Instance.m_npc.
                                                mynpc.name = "" + n;
                                                mynpc.transform.GetChild(1).GetComponent<Text>().text = Cards.Instance.m_npc[n].GetName;
                                                mynpc.gameObject.GetComponent<Button>().onClick.AddListener(delegate ()
                                                {
                                                    ShowUI.Instance.ShowBox(mynpc.gameObject);
                                                });
                                            }
                                        }
                                    }
                                    ShowMessage("你来到了" + namep);
                                    ShowMessage(Introduce(namep));
                                    ok = true;
                                    continue;
                                }
                            }
                            Cards.Instance.InfoShow("不能到达此地，请选择相邻位置！");
                        }

                    }
                }

            }
            // whatscene changes only after the loops, so every comparison above uses the place
            // being left.
            if (ok)
            {
                whatscene = namep;
            }

        }
        else if (whatscene == string.Empty)
        {
            // With no current place, the first move skips the adjacency check and accepts any
            // destination.
            timess += 30f;
            NormalScene.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = namep;
            for (int k = 0; k < NormalScene.transform.GetChild(1).GetChild(0).childCount; k++)
            {
                Destroy(NormalScene.transform.GetChild(1).GetChild(0).GetChild(k).gameObject);
            }
            for (int n = 0; n < Cards.Instance.m_npc.Count; n++)
            {
                if (Cards.Instance.m_npc[n].GetLocation == namep)
                {
                    if (time >= Cards.Instance.m_npc[n].GetShowTime && time <= Cards.Instance.m_npc[n].GetDisappearTime)
                    {
                                                GameObject PrefabNPC = (GameObject)Resources.Load("NPC", typeof(GameObject));
                                                GameObject mynpc = Instantiate(PrefabNPC, NormalScene.transform.GetChild(1).GetChild(0));
                                                mynpc.name = "" + n;
                                                mynpc.transform.GetChild(1).GetComponent<Text>().text = Cards.Instance.m_npc[n].GetName;
                                                mynpc.gameObject.GetComponent<Button>().onClick.AddListener(delegate ()
                {
                    ShowUI.Instance.ShowBox(mynpc.gameObject);
                });
            }
            }
        }
                        whatscene = namep;
                        ShowMessage("你来到了" + whatscene);
                        ShowMessage(Introduce(whatscene));
        }
        }
    }
    //获取屏幕宽度
    public void ScreenWidth()
    {
        // Writes the screen width to the Unity console and does nothing else.
        print(Screen.width);
    }
    //开启故事书
    public void BookContent(string bookname)
    {
        // The display and booktext are cleared first, so a failed or slow load never shows the
        // previous book.
        WhatAction.Instance.MyBook.transform.GetChild(3).GetChild(0).GetComponent<Text>().text = string.Empty;
        booktext = string.Empty;
        bool ok=true;
        // Listed names get inline text or empty text and skip the file load; every other name is
        // read from StreamingAssets/<name>.txt.
        switch(bookname)
        {
            case "微机室门锁密码":
                {
                    booktext = "<color=red><size=65>    绝密！</size></color>\n\n     mingyuezhaohaibian";
                    ok = false;
                    break;
                }
                
             case"实验室门锁密码":
                {
                    booktext = "<color=red><size=65>    绝密！</size></color>\n\n     135792468";
                    ok = false;
                    break;
                }
            case "打印纸":
                {
                    booktext = string.Empty;
                    ok = false;
                    break;
                }
            case "":
                booktext = string.Empty;
                ok = false;
                break;
        }
        if(ok)
        {
            StartCoroutine(LoadBook(Application.streamingAssetsPath + "/"+bookname+".txt"));
        }
        else
        WhatAction.Instance.MyBook.transform.GetChild(3).GetChild(0).GetComponent<Text>().text = booktext;

    }
    IEnumerator LoadBook(string path)
    {
        // The request is polled once per frame until done, and only then is the text written into
        // the book's Text component.
        WWW www = new WWW(path);
        while(!www.isDone)
        {
            yield return new WaitForEndOfFrame();
        }
        booktext = www.text;
        WhatAction.Instance.MyBook.transform.GetChild(3).GetChild(0).GetComponent<Text>().text = booktext;
        yield return null;
    }
    #region 开启和关闭物品栏面板/人物属性
    //开启和关闭物品栏面板
    public void InventoryShow()
    {
        PanelInventory.SetActive(!PanelInventory.activeInHierarchy);
    }
    //开启和关闭人物属性栏面板
    public void CharacterShow()
    {      
        PanelCharacter.SetActive(!PanelCharacter.activeInHierarchy);
    }
    //开启和关闭商店面板
    public void ShopShow()
    {
        PanelShop.SetActive(!PanelShop.activeInHierarchy);
    }
    //开启和关闭保存面板
    public void DropShow()
    {
        PanelDrop.SetActive(!PanelDrop.activeInHierarchy);
    }
    //开启和关闭退出游戏面板
    public void QuitShow()
    {
        PanelQuit.SetActive(!PanelQuit.activeInHierarchy);
    }
    //开启和关闭技能信息面板
    public void SkillShow()
    {
       PanelSkill.SetActive(!PanelSkill.activeInHierarchy);
    }
    //退出游戏
    public void QuitGame()
    {
        Application.Quit();
    }
    #endregion
    //战力等级计算方法
    private float CalculateFight()
    {
        // Integer division applies to ILimit/2, while the other terms are float. With LLimit 100,
        // ILimit 51 and attack, defense and speed all 10, the result is 40+25+55+65+75 = 260.
        return Cards.Instance.m_character[WhatAction.Instance.WHO].GetLLimit / 2.5f + Cards.Instance.m_character[WhatAction.Instance.WHO].GetILimit / 2+
            Cards.Instance.m_character[WhatAction.Instance.WHO].GetAttack * 5.5f + Cards.Instance.m_character[WhatAction.Instance.WHO].GetDefense * 6.5f + 
            Cards.Instance.m_character[WhatAction.Instance.WHO].GetSpeed * 7.5f;
    }
    //消息显示方法
    public void ShowMessage(string ss)
    {
        // Each call instantiates the "Message" prefab from Resources under the log's content
        // object.
        Text PrefabMessage = (Text)Resources.Load("Message", typeof(Text));
        Text myMessage = Instantiate(PrefabMessage, Message.transform.GetChild(0).GetChild(0));
        myMessage.text = ss;
        //默认最多显示40条信息
        if(Message.transform.GetChild(0).GetChild(0).childCount>40)
        {
            // Once a new message takes the count above 40, one older child is removed: with 41
            // children, index 0, the oldest, is destroyed.
            Destroy(Message.transform.GetChild(0).GetChild(0).GetChild(Message.transform.GetChild(0).GetChild(0).childCount - 41).gameObject);
        }
    }

    // Update is called once per frame
    void Update()
    {
        //可隐藏退出界面
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            //退出游戏界面的开启和关闭
            QuitShow();
        }
        // Nothing below runs until Cards finishes initializing, because the profile reads its
        // character and money data.
        if (Cards.Instance.IsInitialized)
        {
            if (!PanelCharacter.activeInHierarchy && !PanelInventory.activeInHierarchy && 
                !PanelMission.activeInHierarchy && !PanelSave.activeInHierarchy
                && !WhatAction.Instance.PanelInteract.activeInHierarchy && !Battle.Instance.BattlePanel.activeInHierarchy &&
                !ShowUI.Instance.PanelIdentify.activeInHierarchy)
            {
                // When no panel is open, MapKind is forced to 7 again every frame.
                WhatAction.Instance.MapKind = 7;
            }

            // Turns every 60 accumulated units of timess into one hour and then resets the
            // counter.
            if(timess>=60)
            {
                timess = 0f;
                time++;
            }
            // Past 23 the hour wraps to 0 and the day advances; an hour pushed far beyond 23 by
            // AddTime is reset to 0 rather than carried over.
            if (time > 23)
            {
                day++;
                time = 0;
            }
            m_time.text = "" + time;
            m_day.text = ""+day;
            Profile.transform.GetChild(1).GetChild(0).GetComponent<Text>().text = "姓名：" + Cards.Instance.MyName;
            Profile.transform.GetChild(1).GetChild(1).GetComponent<Text>().text = "金钱：" + Cards.Instance.MyMoney;
            Profile.transform.GetChild(1).GetChild(2).GetComponent<Text>().text = "出战角色：" + Cards.Instance.m_character[WhatAction.Instance.WHO].GetName;
            // The fight value is shown with two decimals, for example 260.00.
            Profile.transform.GetChild(1).GetChild(3).GetComponent<Text>().text = "角色战力：" + string.Format("{0:f2}", CalculateFight());
            Profile.transform.GetChild(1).GetChild(4).GetComponent<Text>().text = "声望：" + Cards.Instance.MyFame;
            Profile.transform.GetChild(1).GetChild(5).GetComponent<Text>().text = "善恶值：" + Cards.Instance.MyGood;

        }
    }
    
}
