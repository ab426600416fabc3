/*
 * Runs the main game scene through the static Instance. It keeps the clock, moves the player
 * between map locations, fills the message log and the book viewer, and toggles the UI panels.
 * Each move adds 30 to timess, and Update turns every 60 of those into one hour and any hour past
 * 23 into a new day. SwitchScenes accepts only moves to a neighbouring map node, then rebuilds the
 * NPC buttons for that place from Cards.Instance.m_npc. Once Cards reports that it is initialized,
 * Update also rewrites the profile panel every frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

// 游戏的整体管理类

public partial class GameManager : MonoBehaviour
{
    private void Awake()
    {
        // Each Awake overwrites Instance, so other classes reach whichever GameManager woke most
        // recently.
        Instance = this;
    }

    public void ClearPrefs()
    {
        // DeleteAll erases every PlayerPrefs key, including the save slots and the menu's
        // "StartGame" and "isload" flags.
        PlayerPrefs.DeleteAll();
    }

    public void BackStart()
    {
        SceneManager.LoadScene("StartGame");
    }

    public void OnProcess(string content, float maxvalue)
    {
        // Child 1 holds the label and child 2 the slider. The slider is reset to 0 so that each
        // new task starts empty before the bar is shown.
        ProgressBar.transform.GetChild(1).GetComponent<Text>().text = content;
        ProgressBar.transform.GetChild(2).GetComponent<Slider>().maxValue = maxvalue;
        ProgressBar.transform.GetChild(2).GetComponent<Slider>().value = 0;

        ProgressBar.SetActive(true);
    }

    public void AddTime(int times)
    {
        // A negative argument subtracts no hours. It only moves the day back by one, whatever its
        // size.
        if (times < 0) //如果为负数，天数-1
        {
            day--;
        }
        else
        {
            if ((time + times) <= 23)//时间小于24小时
            {
                time = time + times;
            }
            else//大于24小时，天数+1
            {
                day++;
                // Wraps past midnight: with time 20 and times 6, the sum 26 exceeds 23, so day
                // goes up and time becomes 6 - (24 - 20) = 2.
                time = times - (24 - time);
            }
        }
    }

    private string Introduce(string where)
    {
        string content = string.Empty;

        // Names not listed here return an empty string, and ShowMessage still posts it as an empty
        // line.
        switch (where)
        {
            case "小东门": content = "此处为建大的小东门，虽然小但车流量不少。"; break;
            case "火车餐厅": content = "此处为商家在两列废旧火车上开的一系列餐厅，在附近小有名气。"; break;
            case "樱园": content = "此处大多为女生和留学生所住，装修较好。"; break;
            case "生鲜店": content = "此处贩卖海鲜和鲜花。"; break;
            case "松园": content = "此处大多为土木系学生所住。"; break;
            case "文苑": content = "此处一共四层，最下层为建大超市，上层为食堂。"; break;
            case "小餐车": content = "此处为不想去食堂的学生提供小食打包。"; break;
            case "管理所": content = "此处管理学校的治安问题。"; break;
            case "建大书店": content = "此处贩卖书籍"; break;
            case "建大超市": content = "此处不仅为超市，也有多家店铺营业。"; break;
            case "梅园": content = "此处大多为电气系学生所住，楼房年久失修，宿舍十分拥挤，住宿条件非常艰苦。"; break;
            case "开水房": content = "此处可以打开水。"; break;
            case "篮球场": content = "此处可以打篮球。"; break;
            case "天朝移动": content = "此处可办理手机业务。"; break;
            case "棒球场": content = "此处可打棒球"; break;
            case "体育场": content = "此处可进行各种体育运动"; break;
            case "北门": content = "此处为建大的北门，道路常年维修。"; break;
            case "万家隆": content = "此处与建大超市为竞争关系。"; break;
            case "雅苑": content = "此处一共两层，饭菜样式与文苑差别较大。"; break;
            case "科技楼": content = "此处为最远的楼。"; break;
            case "逸夫楼": content = "此处多为学生上自习使用。"; break;
            case "博文楼": content = "此处为使用最频繁的教学楼。"; break;
            case "外文楼": content = "此处进行与外语相关的课程和活动。"; break;
        }

        return content;
    }

    public void SwitchScenes(string nextscene)
    {
        bool judge = false;

        // Choosing the current location again does nothing and costs no time.
        if (nextscene != whatscene)
        {
            // "黑屏" toggles the black overlay without changing whatscene, so the player is still at
            // the same location when the overlay is hidden again.
            if (nextscene == "黑屏")
            {
                BlackScene.SetActive(!BlackScene.activeInHierarchy);
            }
            else
            {
                BlackScene.SetActive(false);
                // An empty whatscene marks the first placement, which the else branch handles
                // without an adjacency check. If whatscene were "黑屏", neither branch would run and
                // only the overlay would be hidden.
                if (whatscene != "黑屏" && whatscene != string.Empty)
                {
                    // The outer loop finds the target node and the inner loop finds the current
                    // node, both by object name. The difference in their localPosition decides
                    // whether they are neighbours.
                    for (int i = 0; i < MapContent.transform.childCount; i++)
                    {
                        if (MapContent.transform.GetChild(i).gameObject.name == nextscene)
                        {
                            for (int j = 0; j < MapContent.transform.childCount; j++)
                            {
                                if (MapContent.transform.GetChild(j).gameObject.name == whatscene)
                                {
                                    // Nodes count as neighbours when both axis offsets are at most
                                    // 150, except when both are exactly 150. An offset of (150, 0)
                                    // is accepted, while (150, 150) is a diagonal and is rejected.
                                    if (Mathf.Abs(MapContent.transform.GetChild(i).transform.localPosition.x - MapContent.transform.GetChild(j).transform.localPosition.x) <= 150) //横向距离不超过150
                                    {
                                        if (Mathf.Abs(MapContent.transform.GetChild(i).transform.localPosition.y - MapContent.transform.GetChild(j).transform.localPosition.y) <= 150) //纵向距离不超过150
                                        {
                                            if (Mathf.Abs(MapContent.transform.GetChild(i).transform.localPosition.x - MapContent.transform.GetChild(j).transform.localPosition.x) == 150 && Mathf.Abs(MapContent.transform.GetChild(i).transform.localPosition.y - MapContent.transform.GetChild(j).transform.localPosition.y) == 150)
                                            {
                                                Cards.Instance.InfoShow("不能到达此地，请选择相邻位置！");
                                                // continue moves on to the next candidate node, so a
                                                // rejected move changes no state.
                                                continue;
                                            }
                                            // Each accepted move adds 30 to timess, and Update
                                            // turns 60 of those into one hour, so a move takes
                                            // half an hour.
                                            timess += 30;

                                            NormalScene.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = nextscene;
                                            // The old NPC buttons are removed first. Destroy is
                                            // deferred to the end of the frame, so the loop's
                                            // indexes stay valid.
                                            for (int k = 0; k < NormalScene.transform.GetChild(1).GetChild(0).childCount; k++)
                                            {
                                                Destroy(NormalScene.transform.GetChild(1).GetChild(0).GetChild(k).gameObject);
                                            }
                                            for (int k = 0; k < Cards.Instance.m_npc.Count; k++)
                                            {
                                                // An NPC appears only if it is at the target
                                                // location and the current hour lies between its
                                                // show hour and its disappear hour, both ends
                                                // included.
                                                if (Cards.Instance.m_npc[k].GetLocation == nextscene && time >= Cards.Instance.m_npc[k].GetShowTime && time <= Cards.Instance.m_npc[k].GetDisappearTime)
                                                {
                                                    GameObject ori = (GameObject)Resources.Load("NPC", typeof(GameObject));
                                                    GameObject instance = Instantiate(ori, NormalScene.transform.GetChild(1).GetChild(0));
                                                    // The button's name stores the NPC's index in m_npc,
                                                    // and a click passes the button itself to
                                                    // ShowUI.Instance.ShowBox.
                                                    instance.name = string.Empty + k;
                                                    instance.transform.GetChild(1).GetComponent<Text>().text = Cards.Instance.m_npc[k].GetName;
                                                    instance.gameObject.GetComponent<Button>().onClick.AddListener(() => { ShowUI.Instance.ShowBox(instance.gameObject); });


                                                }
                                            }
                                            ShowMessage("你来到了" + nextscene);
                                            ShowMessage(Introduce(nextscene));
                                            judge = true;
                                        }
                                        else
                                        {
                                            Cards.Instance.InfoShow("不能到达此地，请选择相邻位置！");
                                        }
                                    }
                                    else
                                    {
                                        Cards.Instance.InfoShow("不能到达此地，请选择相邻位置！");
                                    }
                                }
                            }
                        }
                    }
                    // whatscene changes only after an accepted move, so a rejected move leaves the
                    // player where they were.
                    if (judge)
                    {
                        whatscene = nextscene;
                    }

                }
                else if (whatscene == string.Empty)
                {
                    // The first placement from the empty state gets the same time cost, NPC
                    // rebuild and messages as a normal move, with no distance check.
                    timess += 30;
                    NormalScene.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = nextscene;
                    for (int k = 0; k < NormalScene.transform.GetChild(1).GetChild(0).childCount; k++)
                    {
                        Destroy(NormalScene.transform.GetChild(1).GetChild(0).GetChild(k).gameObject);
                    }
                    for (int k = 0; k < Cards.Instance.m_npc.Count; k++)
                    {
                        if (Cards.Instance.m_npc[k].GetLocation == nextscene && time >= Cards.Instance.m_npc[k].GetShowTime && time <= Cards.Instance.m_npc[k].GetDisappearTime)
                        {
                            GameObject ori = (GameObject)Resources.Load("NPC", typeof(GameObject));
                            GameObject instance = Instantiate(ori, NormalScene.transform.GetChild(1).GetChild(0));
                            instance.name = string.Empty + k;
                            instance.transform.GetChild(1).GetComponent<Text>().text = Cards.Instance.m_npc[k].GetName;
                            instance.gameObject.GetComponent<Button>().onClick.AddListener(() => { ShowUI.Instance.ShowBox(instance.gameObject); });

                        }
                    }
                    whatscene = nextscene;
                    ShowMessage("你来到了" + whatscene);
                    ShowMessage(Introduce(whatscene));
                }
            }
        }
    }

    public void ScreenWidth()
    {
        print(Screen.width);
    }

    public void BookContent(string content)
    {
        // The text is cleared first so the previous book does not show while a file loads.
        WhatAction.Instance.MyBook.transform.GetChild(3).GetChild(0).GetComponent<Text>().text = string.Empty;

        booktext = string.Empty;

        // Three fixed titles and the empty name get built-in text. Any other name is read from
        // StreamingAssets as "<name>.txt".
        bool iswww = true;
        //根据不同的文件名读取不同的文件内容

        switch (content)
        {
            case "微机室门锁密码":
                {
                    booktext = "<color=red><size=65>    绝密！</size></color>\n\n     xiaomingzuishuai";
                    iswww = false;
                }
                break;
            case "实验室门锁密码":
                {
                    booktext = "<color=red><size=65>    绝密！</size></color>\n\n     735190264";
                    iswww = false;
                }
                break;
            case "打印纸":
                {
                    booktext = string.Empty;
                    iswww = false;
                }
                break;
            case "": booktext = string.Empty; iswww = false; break;
        }
        if (iswww)
        {
            // The file is read in a coroutine because WWW completes over several frames. The text
            // field is filled when the read finishes.
            StartCoroutine(LoadBook(Application.streamingAssetsPath + "/" + content + ".txt"));
        }
        else
        {
            WhatAction.Instance.MyBook.transform.GetChild(3).GetChild(0).GetComponent<Text>().text = booktext;
        }
    }

    IEnumerator LoadBook(string path)
    {
        //读取电脑文件
        WWW www = new WWW(path);
        // The loop checks once per frame, at the end of the frame, until the request is done.
        while (!www.isDone)
        {
            //等待读取完成
            yield return new WaitForEndOfFrame();
        }
        // booktext keeps a copy of the loaded text alongside the UI field.
        booktext = www.text;
        WhatAction.Instance.MyBook.transform.GetChild(3).GetChild(0).GetComponent<Text>().text = booktext;
        yield return null;
    }

    public void InventoryShow()
    {
        PanelInventory.SetActive(!PanelInventory.activeInHierarchy);
    }

    public void CharacterShow()
    {
        PanelCharacter.SetActive(!PanelCharacter.activeInHierarchy);
    }

    public void ShopShow()
    {
        PanelShop.SetActive(!PanelShop.activeInHierarchy);
    }

    public void DropShow()
    {
        PanelDrop.SetActive(!PanelDrop.activeInHierarchy);
    }

    public void QuitShow()
    {
        PanelQuit.SetActive(!PanelQuit.activeInHierarchy);
    }

    public void SkillShow()
    {
        PanelSkill.SetActive(!PanelSkill.activeInHierarchy);
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    private float CalculateFight()
    {
        // Returns a weighted sum of the stats of the active character, chosen by
        // WhatAction.Instance.WHO. For LLimit 100, ILimit 50, and attack, defense and speed of 10
        // each, the result is 40 + 25 + 55 + 65 + 75 = 260.
        return Cards.Instance.m_character[WhatAction.Instance.WHO].GetLLimit / 2.5f +
            Cards.Instance.m_character[WhatAction.Instance.WHO].GetILimit / 2 +
            Cards.Instance.m_character[WhatAction.Instance.WHO].GetAttack * 5.5f +
            Cards.Instance.m_character[WhatAction.Instance.WHO].GetDefense * 6.5f +
            Cards.Instance.m_character[WhatAction.Instance.WHO].GetSpeed * 7.5f;
    }

    public void ShowMessage(string content)
    {
        Text ori = (Text)Resources.Load("Message", typeof(Text));
        Text instance = Instantiate(ori, Message.transform.GetChild(0).GetChild(0));
        instance.text = content;
        // The log keeps the newest 40 lines. When the 41st arrives, childCount - 41 gives index 0,
        // the oldest line, which is then destroyed.
        if (Message.transform.GetChild(0).GetChild(0).childCount > 40)
        {
            Destroy(Message.transform.GetChild(0).GetChild(0).GetChild(Message.transform.GetChild(0).GetChild(0).childCount - 41).gameObject);
        }
    }

    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            // Escape toggles the quit panel, the same as the QuitShow button.
            QuitShow();
        }

        if (Cards.Instance.IsInitialized)
        {
            // MapKind is set to 7 only while none of the listed panels is open.
            if (!PanelCharacter.activeInHierarchy && !PanelInventory.activeInHierarchy && !PanelMission.activeInHierarchy && !PanelSave.activeInHierarchy && !WhatAction.Instance.PanelInteract.activeInHierarchy && !Battle.Instance.BattlePanel.activeInHierarchy && !ShowUI.Instance.PanelIdentify.activeInHierarchy)
            {
                WhatAction.Instance.MapKind = 7;
            }

            // Rollover runs once per frame in this order: 60 units of timess become one hour, and
            // any hour past 23 starts a new day at hour 0.
            if (timess >= 60)
            {
                timess = 0;
                time++;
            }
            if (time > 23)
            {
                day++;
                time = 0;
            }
            m_time.text = string.Empty + time;
            m_day.text = string.Empty + day;

            #region 显示个人信息-姓名  金钱  出战角色  角色战力  声望 善恶值
            // The profile lines are rewritten every frame, so changes in Cards show up without any
            // explicit refresh call.
            Profile.transform.GetChild(1).GetChild(0).GetComponent<Text>().text = "姓名：" + Cards.Instance.MyName;
            Profile.transform.GetChild(1).GetChild(1).GetComponent<Text>().text = "金钱：" + Cards.Instance.MyMoney;
            Profile.transform.GetChild(1).GetChild(2).GetComponent<Text>().text = "出战角色：" + Cards.Instance.m_character[WhatAction.Instance.WHO].GetName;
            Profile.transform.GetChild(1).GetChild(3).GetComponent<Text>().text = string.Format("角色战力：{0:f2}", CalculateFight());
            Profile.transform.GetChild(1).GetChild(4).GetComponent<Text>().text = "声望：" + Cards.Instance.MyFame;
            Profile.transform.GetChild(1).GetChild(5).GetComponent<Text>().text = "善恶值：" + Cards.Instance.MyGood;
            #endregion
        }
    }
}
