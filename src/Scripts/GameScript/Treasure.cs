/*
 * Plain data holder for one treasure: public fields only, no logic.
 */
using UnityEngine;

//宝物的名字、稀有度、描述、效果、数量
//原型
public class Treasure
{
    public string m_name;
    public string m_rarity;
    public string m_description;
    public string m_effect;
    public int m_num;
}
