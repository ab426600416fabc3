using UnityEngine;
using UnityEngine.UI;

public class ProcessBar : MonoBehaviour
{
    public float speed;
    private float s;
    private int num;
    private string nextext = string.Empty;
    private string numtext = "·";
    private void Start()
    {
    }
    private void Update()
    {
        if (this.gameObject.activeInHierarchy)
        {
            if (nextext == string.Empty)
            {
                nextext = transform.GetChild(1).GetComponent<Text>().text;
            }
            transform.GetChild(1).GetComponent<Text>().text = nextext + numtext;
            s += (float)Time.deltaTime;

            if (s > speed)
            {
                if (num >= 5)
                {
                    numtext = string.Empty;
                    num = 0;
                }
                numtext += "·";
                num++;
                s = 0;
            }


            if (transform.GetChild(2).GetComponent<Slider>().value < transform.GetChild(2).GetComponent<Slider>().maxValue)
            {
                transform.GetChild(2).GetComponent<Slider>().value += (float)Time.deltaTime;
            }
            if (transform.GetChild(2).GetComponent<Slider>().value >= transform.GetChild(2).GetComponent<Slider>().maxValue)
            {
                this.gameObject.SetActive(false);
                s = 0;
                num = 0;
                nextext = string.Empty;
                numtext = "·";
            }
        }
    }
}
