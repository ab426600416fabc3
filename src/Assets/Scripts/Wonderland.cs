/*
 * Gates the wonderland panel behind a finished mission from Cards, showing a notice otherwise, and
 * broadcasts numbered Fungus messages; Instance is set in Awake for other scripts to reach.
 */
using UnityEngine;
using UnityEngine.UI;
using Fungus;
using UnityEngine.EventSystems;

public class Wonderland : MonoBehaviour
{
    public static Wonderland Instance;
    public GameObject PanelWonderland;
    #region 单例
    void Awake()
    {
        Instance = this;
    }
    #endregion
    /// <summary>
    /// True when any Cards mission has this name and step 已完成; an empty mission list gives false.
    /// </summary>
    public bool CheckMission(string a)
    {
        bool b = false;
        for (int i = 0; i < Cards.Instance.m_mission.Count; i++)
        {
            if (Cards.Instance.m_mission[i].GetName == a && Cards.Instance.m_mission[i].GetStep == "已完成")
            {
                b = true;
            }
        }
        return b;
    }
    public void OpenWonderland()
    {
        if (CheckMission("开始比赛"))
        {
            PanelWonderland.SetActive(true);
        }
        else
        {
            Cards.Instance.InfoShow("暂未开启，请进行主线任务！");
        }
    }
    public void ElefChat(int a)
    {
        // For example, 3 broadcasts 器灵3.
        Flowchart.BroadcastFungusMessage("器灵" + a);
    }


    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (PanelWonderland.activeInHierarchy)
        {
        }
    }
}
