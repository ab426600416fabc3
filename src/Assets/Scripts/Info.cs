/*
 * Self-removing popup. Each frame it sets its lifetime from the text length of its first child,
 * then destroys its own GameObject once that many seconds have passed while it is active.
 */
using UnityEngine;
using UnityEngine.UI;

public class Info : MonoBehaviour
{
    private float times;
    public float lasttime;
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if(transform.childCount>0)
        {
            // Text under 5 characters lasts 0.5 seconds, 5 to 9 characters last 0.7 seconds and 10
            // or more last 0.9 seconds; this is worked out again every frame.
            if(transform.GetChild(0).gameObject.GetComponent<Text>().text.Length<5)
            {
                lasttime = 0.5f;
            }
            else
            {
                if (transform.GetChild(0).gameObject.GetComponent<Text>().text.Length >= 5 && transform.GetChild(0).gameObject.GetComponent<Text>().text.Length < 10)
                {
                    lasttime = 0.7f;
                }
                else
                lasttime = 0.9f;
            }
        }
        if (gameObject.activeInHierarchy)
        {
            // Time only accumulates while the object is active in the hierarchy, so hiding it
            // pauses the countdown.
            times += Time.deltaTime;
            if (times > lasttime)
            {
                Destroy(gameObject);
            }
        }
    }

}
