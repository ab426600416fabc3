/*
 * Runs the start menu. It quits or starts a new game, and it lists saved games from PlayerPrefs as
 * clickable rows. Each path hands over to the MainGame scene by first writing PlayerPrefs flags:
 * "StartGame" for a new game, or "isload" plus "load" for a chosen save. The MainGame scene is
 * expected to read those flags. Escape toggles the quit panel each frame.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
public class CommonController : MonoBehaviour
{
    public GameObject PanelSL;//显示存档列表面板
    public GameObject Load;//游戏记录
    public GameObject PanelQuit;//退出游戏面板
    #region 基础方法
    //关闭游戏
    public void QuitGame()
    {
        Application.Quit();
    }
    //打开游戏
    public void StartGame()
    {
        //提示这次游戏需要读取角色
        PlayerPrefs.SetInt("StartGame", 1);
        //进入游戏主界面
        SceneManager.LoadScene("MainGame");
    }
    #endregion
    #region 显示存档信息方法

    public void OpenSL()
    {   
        //打开载入游戏存档
        PanelSL.SetActive(true);
        //清空存档列表
        for (int i = 0; i < Load.transform.GetChild(1).GetChild(0).childCount; i++)
        {
            Destroy(Load.transform.GetChild(1).GetChild(0).GetChild(i).gameObject);
        }

        // Slots run from 0 to savetimes inclusive; with savetimes 2 it checks slots 0, 1 and 2,
        // and skips any slot whose savename key is absent.
        for (int i = 0; i < PlayerPrefs.GetInt("savetimes") + 1; i++)
        {
            //创建存档UI
            //获取是否存档
            if (PlayerPrefs.HasKey("savename" + i))
            {
                //读取存档
                GameObject PrefabMission = (GameObject)Resources.Load("Mission", typeof(GameObject));
                GameObject saverow = Instantiate(PrefabMission, Load.transform.GetChild(1).GetChild(0));
                // The row's name holds the slot index; LoadGame writes this name into "load" to
                // say which slot was chosen.
                saverow.name = "" + i;
                saverow.transform.GetChild(0).GetComponent<Text>().text = "存档名：" + PlayerPrefs.GetString("savename" + i);
                saverow.transform.GetChild(1).GetComponent<Text>().text = "";
                saverow.transform.GetChild(2).GetComponent<Text>().text = "存档时间：" + PlayerPrefs.GetInt("saveyear" + i) +"/"+ PlayerPrefs.GetInt("savemonth" + i)
                    + "/"+PlayerPrefs.GetInt("saveday" + i)+"/"+ PlayerPrefs.GetInt("savehour" + i)+"/"+ PlayerPrefs.GetInt("saveminute" + i);
                // Per-save data is keyed by the save's name followed by a suffix, so the name has
                // to be read first and then used to build the "name" and "money" keys.
                saverow.transform.GetChild(3).GetComponent<Text>().text = "游戏姓名：" + PlayerPrefs.GetString(PlayerPrefs.GetString("savename" + i) + "name");
                saverow.transform.GetChild(4).GetComponent<Text>().text = "金钱：" + PlayerPrefs.GetInt(PlayerPrefs.GetString("savename" + i) + "money");
                //为UI添加载入游戏事件
                saverow.gameObject.GetComponent<Button>().onClick.AddListener(delegate ()
                {
                    LoadGame(saverow.gameObject);
                });
            }
        }
    }
    //读取游戏
    void LoadGame(GameObject saverow)
    {
        //存储读取游戏选择
        PlayerPrefs.SetInt("isload", 1);
        //存储选择读取存档的名字
        PlayerPrefs.SetString("load", saverow.name);
        //切换场景
        SceneManager.LoadScene("MainGame");
    }
    #endregion
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        //可隐藏退出界面
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            // Escape toggles the panel, so one press opens it and the next closes it.
            PanelQuit.SetActive(!PanelQuit.activeInHierarchy);
        }
    }
}
