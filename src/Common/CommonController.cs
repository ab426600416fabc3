/*
 * Drives the start menu: starting a new game or loading a save sets PlayerPrefs flags and then
 * loads the "MainGame" scene, which can read those flags to see which path was taken. OpenSL
 * rebuilds the save list from PlayerPrefs, and each entry's button hands its slot index to
 * LoadGame.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public partial class CommonController : MonoBehaviour
{
    public void QuitGame()
    {
        Application.Quit();
    }

    public void StartGame()
    {
        PlayerPrefs.SetInt("StartGame", 1);
        SceneManager.LoadScene("MainGame");
    }

    public void OpenSL()
    {
        PanelSL.SetActive(true);
        // Destroy is deferred to the end of the frame, so childCount and the child indexes stay
        // stable while the old entries are removed.
        for(int i = 0; i < Load.transform.GetChild(1).GetChild(0).childCount; i++)
        {
            Destroy(Load.transform.GetChild(1).GetChild(0).GetChild(i).gameObject);
        }
        // Slots run from 0 through savetimes inclusive, and slots whose "savename" key is gone are
        // skipped, so gaps in numbering are allowed.
        for(int i = 0;i < PlayerPrefs.GetInt("savetimes") + 1; i++)
        {
            if (PlayerPrefs.HasKey("savename"+i))
            {
                GameObject ori = (GameObject)Resources.Load("Mission", typeof(GameObject));
                GameObject instance = Instantiate(ori, Load.transform.GetChild(1).GetChild(0));
                // The entry's name is its slot index, which LoadGame stores as the "load" string.
                instance.name = string.Empty + i;
                instance.transform.GetChild(0).GetComponent<Text>().text = "存档名：" + PlayerPrefs.GetString("savename" + i);
                instance.transform.GetChild(1).GetComponent<Text>().text = string.Empty;
                instance.transform.GetChild(2).GetComponent<Text>().text = "存档时间：" + PlayerPrefs.GetInt("saveyear" + i) + "/" + PlayerPrefs.GetInt("savemonth" + i) + "/" + PlayerPrefs.GetInt("saveday" + i) + "/" + PlayerPrefs.GetInt("savehour" + i) + "/" + PlayerPrefs.GetInt("saveminute" + i);
                // Character name and money are stored under keys prefixed by the save's name, not
                // by its slot number.
                instance.transform.GetChild(3).GetComponent<Text>().text = "游戏姓名：" +PlayerPrefs.GetString(PlayerPrefs.GetString("savename"+i)+"name");
                instance.transform.GetChild(4).GetComponent<Text>().text = "金钱：" + PlayerPrefs.GetInt(PlayerPrefs.GetString("savename" + i) + "money");
                instance.gameObject.GetComponent<Button>().onClick.AddListener(() => { LoadGame(instance.gameObject); });
            }
        }
    }

    private void LoadGame(GameObject ori)
    {
        PlayerPrefs.SetInt("isload", 1);
        PlayerPrefs.SetString("load", ori.name);
        SceneManager.LoadScene("MainGame");
    }

    void Start()
    {
        
    }

    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            PanelQuit.SetActive(!PanelQuit.activeInHierarchy);
        }
    }
}
