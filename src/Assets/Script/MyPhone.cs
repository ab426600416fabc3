/*
 * Drives the phone panel's mini-apps from UI callbacks and a per-frame Update. A keyword lookup
 * prints fixed text or the item list. A ride booking charges money and switches scene after a
 * coroutine delay. Items can be bought by name or from a search result, and a timed memory card
 * game pays out money. Money and items live on Cards.Instance, which every purchase reads and
 * writes. Update refreshes the ride's price, time and destination from a dropdown while the DiDi
 * panel is active, and it runs the card game's countdown and win check; nothing counts down until
 * PlayCard sets a time.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MyPhone : MonoBehaviour
{
    public GameObject Baidu;
    public GameObject DiDi;
    public GameObject Ele;
    public GameObject Card;
    public GameObject JD;

    public GameObject CardBack;
    public Sprite[] cardsimage;
    /// <summary>
    /// Number of pairs matched in the current round; 6 means all twelve cards are paired.
    /// </summary>
    int cardresult;
    /// <summary>
    /// Seconds left in the round; 0 leaves the countdown in Update idle.
    /// </summary>
    float cardtime;
    int cardaward;
    public Text CardTime;

    /// <summary>
    /// Values for the dropdown's current choice, rewritten every frame by Update while DiDi is
    /// active and read by DiDiConfim and DiDiArrive.
    /// </summary>
    float diditime;
    float didiprice;
    string didiscene;

    Transform cardtrans;
    /// <summary>
    /// Cards flipped without a match and waiting for CloseCard; ShowCard leaves them out of its
    /// face-up counts.
    /// </summary>
    List<GameObject> cardclosing = new List<GameObject>();
    /// <summary>
    /// Item index found by the last successful SearchAction, bought by SearchConfim; 0 before any
    /// search.
    /// </summary>
    int jdindex;

    /// <summary>
    /// Shows the result panel (child 5) and fills its text from the query in the InputField at
    /// child 2; an unrecognised query leaves str empty, so the panel shows blank text.
    /// </summary>
    public void BaiduConfim()
    {
        Baidu.transform.GetChild(5).gameObject.SetActive(true);
        string str = string.Empty;
        switch (Baidu.transform.GetChild(2).GetComponent<InputField>().text)
        {
            case "游戏设定":
                str = "稀有度：普通、优秀、精英、稀有、史诗、传说（white、lime、cyan、purple、red、orange）\n属性：生命、内力、体质、力量、攻击力、防御力、速度、魅力";
                break;
            case "物品清单":
                // Joins every item name with a trailing space, e.g. items A and B give "A B ".
                for (int i = 0; i < Cards.Instance.m_item.Count; i++) 
                {
                    str += Cards.Instance.m_item[i].m_name +" "; 
                }
                break;
            case "角色设定":
                str = "电气系：\n高慷慨、夏少年、张震子、马骚男、刘玉琳、周紫薇、高日天、薪火、东方啸天、振中华、赵大宝、海森、陈秋风、王孙二、特斯拉、带篮子\n\n土木系：\n西门森林、韩美馨、李老八、薛鱼、沈佳宜、离秋、郭洋、王大春、胡海生、东子、上官昆仑、刘大川、叶无辰、南宫夕月、杜康难忧、隋安生";
                break;
            case "NPC设定":
                str = "NPC的种类有同学、学校人士、社会人士、动物、商人、敌人，除敌人外，与其他NPC战斗会减少其5点好感度。有的特殊NPC会有特殊的现身时间。对NPC偷窃会减少1点善恶值，如果偷窃失败，会减少其10点好感度。NPC好感度低于-20，不能与之对话低于-40，不能与之交易。送礼可增加好感度。";
                break;
            case "技能设定":
                str = "技能分强攻、辅助、综合三系，每名角色最多可装备10个技能。";
                break;
            case "装备设定":
                str = "附加属性：普通不附加，优秀附加0-1个，精英、稀有附加1-2个，史诗、传说附加2-4个\n帽子属性：固有：生命、防御力  附加：生命、防御力、力量、体质\n衣服属性：固有：生命，内力，防御力  附加：生命、内力、防御力、体质、魅力\n手属性：固有：攻击力，防御力  附加：攻击力、防御力、内力、力量\n裤子属性：固有：内力，防御力  附加：内力、防御力、生命、体质\n鞋属性：固有：防御力，速度  附加：防御力、速度、内力、魅力\n武器属性：固有：攻击力 \n近战：附加：生命、体质、攻击力、防御力、魅力\n远程：附加：内力、力量、攻击力、速度、魅力";
                break;
            case "dortaza":
                str = "中国独立游戏界冉冉升起的一颗新星，代表作《校园幻想录》《简单指令》。";
                break;
            case "孙笑川":
                str = "“现在还看孙笑川的不是缝合怪是什么啊？”";
                break;
            case "核心价值观":
                str = "富强民主文明和谐，自由平等公正法治，爱国敬业诚信友善";
                break;
            case "夺子姐":
                str = "我永远喜欢夺子姐";
                break;
            default:
                break;
        }
        Baidu.transform.GetChild(5).GetChild(0).GetChild(0).GetComponent<Text>().text = str;
    }
    public void DiDiConfim()
    {
        // Compares the float price with the int money; every price set in Update is a whole
        // number, so the (int) cast below loses nothing.
        if (Cards.Instance.MyMoney >= didiprice)
        {
            Cards.Instance.MyMoney -= (int)didiprice;
            // Hiding DiDi also stops Update from rewriting diditime and didiscene, so the
            // coroutine later reads the confirmed values.
            DiDi.SetActive(false);
            ShowUI.Instance.PanelPhone.SetActive(false);
            GameManager.Instance.OnProcess("乘车中", diditime + 0.5f);
            // The coroutine waits 0.1 s less than the value passed to OnProcess.
            StartCoroutine(DiDiArrive(diditime + 0.4f));
        }
        else
        {
            Cards.Instance.InfoShow("金钱不足！");
        }
    }
    /// <summary>
    /// diditime doubles as the wait in seconds (scaled time) and as the amount given to AddTime.
    /// </summary>
    IEnumerator DiDiArrive(float delay)
    {
        yield return new WaitForSeconds(delay);
        // (int)0.5f truncates to 0, so rides with diditime 0.5 add 30 straight to timess instead
        // of going through AddTime.
        if (diditime < 1)
        {
            GameManager.Instance.timess += 30;
        }
        else
        {
            GameManager.Instance.AddTime((int)diditime);
        }
        GameManager.Instance.whatscene = string.Empty;
        GameManager.Instance.SwitchScenes(didiscene);
    }
    /// <summary>
    /// Looks up the item index by name through ShowUI.WhatItem, called three times, and buys one
    /// unit if money covers the price. Price equal to money is allowed and leaves 0.
    /// </summary>
    public void PurchaseConfim(string name)
    {
        if (Cards.Instance.m_item[ShowUI.Instance.WhatItem(name)].m_price <= Cards.Instance.MyMoney)
        {
            Cards.Instance.MyMoney -= Cards.Instance.m_item[ShowUI.Instance.WhatItem(name)].m_price;
            Cards.Instance.m_item[ShowUI.Instance.WhatItem(name)].m_num++;
            Cards.Instance.InfoShow("购买成功！");
        }
        else
        {
            Cards.Instance.InfoShow("金钱不足！");
        }
    }
    /// <summary>
    /// Empty input only shows a prompt. Otherwise the loop scans for an item whose name equals the
    /// input text exactly; with no break, the last match wins when names repeat.
    /// </summary>
    public void SearchAction()
    {
        if (JD.transform.GetChild(1).GetComponent<InputField>().text != string.Empty)
        {
            int index = -1;
            for (int i = 0; i < Cards.Instance.m_item.Count; i++)
            {
                if (Cards.Instance.m_item[i].m_name == JD.transform.GetChild(1).GetComponent<InputField>().text)
                {
                    index = i;
                }
            }
            if (index != -1)
            {
                // Stored so SearchConfim buys the item now shown in panel child 10.
                jdindex = index;
                JD.transform.GetChild(10).gameObject.SetActive(true);
                // m_rarity is placed inside a rich-text color tag, so it takes effect only as a
                // color value that Text understands.
                JD.transform.GetChild(10).GetChild(0).GetComponent<Text>().text = "名称：<color=" + Cards.Instance.m_item[index].m_rarity + ">" + Cards.Instance.m_item[index].m_name + "</color>";
                JD.transform.GetChild(10).GetChild(1).GetComponent<Text>().text = "效果：" + Cards.Instance.m_item[index].m_effect;
                JD.transform.GetChild(10).GetChild(2).GetComponent<Text>().text = "价格：" + Cards.Instance.m_item[index].m_price;
            }
            else
            {
                // Hides the detail panel so no earlier item stays on screen.
                JD.transform.GetChild(10).gameObject.SetActive(false);
                Cards.Instance.InfoShow("查无此商品！");
            }
        }
        else
        {
            Cards.Instance.InfoShow("请输入商品名称！");
        }
    }
    /// <summary>
    /// Same purchase rule as PurchaseConfim, applied to jdindex.
    /// </summary>
    public void SearchConfim()
    {
        if (Cards.Instance.m_item[jdindex].m_price <= Cards.Instance.MyMoney)
        {
            Cards.Instance.MyMoney -= Cards.Instance.m_item[jdindex].m_price;
            Cards.Instance.m_item[jdindex].m_num++;
            Cards.Instance.InfoShow("购买成功！");
        }
        else
        {
            Cards.Instance.InfoShow("金钱不足！");
        }
    }
    /// <summary>
    /// Opens the game idle: ResetCard leaves cardtime at 0, so nothing counts down until PlayCard.
    /// </summary>
    public void OpenCard()
    {
        Card.SetActive(true);
        ResetCard();
    }
    /// <summary>
    /// Ends a round: zeroing cardtime stops the countdown and zeroing cardresult prevents a stale
    /// win. Destroy takes effect at the end of the frame, so childCount and the child indexes stay
    /// stable during the loop.
    /// </summary>
    void ResetCard()
    {
        cardresult = 0;
        cardtime = 0;
        for (int i = 0; i < Card.transform.GetChild(1).childCount; i++)
        {
            Destroy(Card.transform.GetChild(1).GetChild(i).gameObject);
        }
    }
    /// <summary>
    /// s picks difficulty: 0 gives 20 s for 5 money, 1 gives 12 s for 15, and any other value gives
    /// 8 s for 30.
    /// </summary>
    public void PlayCard(int s)
    {
        cardresult = 0;
        if (s == 0)
        {
            cardtime = 20;
            cardaward = 5;
        }
        else if (s == 1)
        {
            cardtime = 12;
            cardaward = 15;
        }
        else
        {
            cardtime = 8;
            cardaward = 30;
        }
        for (int i = 0; i < Card.transform.GetChild(1).childCount; i++)
        {
            Destroy(Card.transform.GetChild(1).GetChild(i).gameObject);
        }
        // Six pairs of values 0-5. Each card's name holds its value, which also indexes
        // cardsimage, so cardsimage needs at least six sprites.
        int[] rearr = { 0, 0, 1, 1, 2, 2, 3, 3, 4, 4, 5, 5 };
        rearr = ShuffleArray(rearr);
        for (int i = 0; i < rearr.Length; i++)
        {
            GameObject a = Instantiate(CardBack, Card.transform.GetChild(1));
            a.name = string.Empty + rearr[i];
            a.transform.GetChild(0).GetComponent<Image>().sprite = cardsimage[int.Parse(a.name)];
            // Child 0 is the face image; hiding it makes the card start face down.
            a.transform.GetChild(0).gameObject.SetActive(false);
            // The delegate captures this iteration's a, so each button reveals its own card.
            a.gameObject.GetComponent<Button>().onClick.AddListener(delegate { ShowCard(a.gameObject); });
        }
    }
    /// <summary>
    /// Returns early for a card already face up, including one still waiting in cardclosing.
    /// </summary>
    void ShowCard(GameObject a)
    {
        if (a.transform.GetChild(0).gameObject.activeInHierarchy)
        {
            return;
        }
        else
        {
            a.transform.GetChild(0).gameObject.SetActive(true);
        }
        // Counts face-up cards not pending close. Matched pairs add an even number, so an odd
        // total means this click is the first of a pair and must wait.
        int cardnum = 0;
        for (int i = 0; i < Card.transform.GetChild(1).childCount; i++)
        {
            if (Card.transform.GetChild(1).GetChild(i).GetChild(0).gameObject.activeInHierarchy && !cardclosing.Contains(Card.transform.GetChild(1).GetChild(i).gameObject))
            {
                cardnum++;
            }
        }
        if (cardnum % 2 != 0)
        {
            return;
        }
        // On an even total, a match needs both cards with a's value face up. For example, two
        // face-up cards named 3 give trueimage 2 and one more matched pair.
        int trueimage = 0;
        bool iscorrect = false;
        for (int i = 0; i < Card.transform.GetChild(1).childCount; i++)
        {
            if (Card.transform.GetChild(1).GetChild(i).GetChild(0).gameObject.activeInHierarchy && !cardclosing.Contains(Card.transform.GetChild(1).GetChild(i).gameObject))
            {
                if (Card.transform.GetChild(1).GetChild(i).gameObject.name == a.gameObject.name)
                {
                    trueimage++;
                    if (trueimage == 2)
                    {
                        cardresult++;
                        iscorrect = true;
                    }
                }
            }
        }
        // On a mismatch only the clicked card flips back after 0.2 s; the earlier card stays face
        // up and is compared with the next click.
        if (!iscorrect)
        {
            cardclosing.Add(a);
            StartCoroutine(CloseCard(a));
        }
    }
    IEnumerator CloseCard(GameObject a)
    {
        yield return new WaitForSeconds(0.2f);
        a.transform.GetChild(0).gameObject.SetActive(false);
        cardclosing.Remove(a);
    }
    /// <summary>
    /// Fisher-Yates shuffle on a copy, leaving the input unchanged. Random.Range with int bounds
    /// excludes the upper bound, so r falls in i..Length-1 and every ordering is equally likely.
    /// </summary>
    int[] ShuffleArray(int[] numbers)
    {
        int[] newArray = numbers.Clone() as int[];
        for (int i = 0; i < newArray.Length; i++)
        {
            int tmp = newArray[i];
            int r = Random.Range(i, newArray.Length);
            newArray[i] = newArray[r];
            newArray[r] = tmp;
        }
        return newArray;
    }
    void Update()
    {
        if (Card.activeInHierarchy)
        {
            CardTime.text = "时间：" + cardtime + "s";
            if (cardtime > 0)
            {
                cardtime -= Time.deltaTime;
                // Running out calls ResetCard, which zeroes cardresult, so the win check below
                // cannot also fire in the same frame.
                if (cardtime <= 0)
                {
                    Cards.Instance.InfoShow("失败！");
                    ResetCard();
                }
                // A win counts only while time remains, because this check sits inside the
                // cardtime > 0 branch.
                if (cardresult == 6)
                {
                    Cards.Instance.InfoShow("成功！获得" + cardaward + "金钱！");
                    Cards.Instance.MyMoney += cardaward;
                    ResetCard();
                }
            }
        }
        if (DiDi.activeInHierarchy)
        {
            // The dropdown index maps to destination, time and price; an index outside 0-9 keeps
            // the previous values.
            switch (DiDi.transform.GetChild(3).GetComponent<Dropdown>().value)
            {
                case 0:
                    didiscene = "火车站";
                    diditime = 2;
                    didiprice = 350;
                    break;
                case 1:
                    didiscene = "省立医院";
                    diditime = 1;
                    didiprice = 200;
                    break;
                case 2:
                    didiscene = "高新亿达";
                    diditime = 0.5f;
                    didiprice = 150;
                    break;
                case 3:
                    didiscene = "奥体中心";
                    diditime = 2;
                    didiprice = 300;
                    break;
                case 4:
                    didiscene = "师范大学";
                    diditime = 2;
                    didiprice = 150;
                    break;
                case 5:
                    didiscene = "小明湖";
                    diditime = 2;
                    didiprice = 400;
                    break;
                case 6:
                    didiscene = "体育学院";
                    diditime = 0.5f;
                    didiprice = 120;
                    break;
                case 7:
                    didiscene = "天朝建设一局";
                    diditime = 3;
                    didiprice = 400;
                    break;
                case 8:
                    didiscene = "瑞宝电气";
                    diditime = 1;
                    didiprice = 200;
                    break;
                case 9:
                    didiscene = "设计院";
                    diditime = 2;
                    didiprice = 300;
                    break;
                default:
                    break;
            }
            // Label shows time then price, e.g. option 2 gives "0.5小时150金钱".
            DiDi.transform.GetChild(4).GetChild(2).GetComponent<Text>().text = diditime + "小时" + didiprice + "金钱";
        }
    }
}
