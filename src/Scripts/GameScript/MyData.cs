/*
 * A serializable snapshot of player progress: name, money, two counters, in-game time and day, the
 * current scene, and the list of books already taken. The constructor fills every field.
 */
using System.Collections.Generic;
using UnityEngine;

//数据保存
[System.Serializable]
public class MyData
{
    //我的数据
    public string m_name;
    public int m_money;
    public int m_good;
    public int m_fame;
    public int m_gametime;
    public int m_gameday;
    public string m_scene;

    public List<string> stealbooks;

    public MyData(string Name, int Money, int Good, int Fame, int GameTime, int GameDay, string Scene, List<string> StealBooks)
    {
        m_name = Name;
        m_money = Money;
        m_good = Good;
        m_fame = Fame;
        m_gametime = GameTime;
        m_gameday = GameDay;
        m_scene = Scene;
        // The list reference is stored as is, so later changes to the caller's list also show up
        // here.
        stealbooks = StealBooks;
    }
}
