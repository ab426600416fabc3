/*
 * Animates a loading panel while it is active: a run of one to five dots is appended to the
 * label's original text, and the slider advances by elapsed seconds. When the slider reaches its
 * maximum the panel hides itself and resets its fields for the next time it is shown.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class ProcessBar : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if(this.gameObject.activeInHierarchy)
        {
            // The original label is cached once so each frame rebuilds the text from it rather
            // than adding dots onto dots.
            if(basetext==string.Empty)
            basetext = transform.GetChild(1).GetComponent<Text>().text;
            transform.GetChild(1).GetComponent<Text>().text = basetext + text;
            time += Time.deltaTime;
            // Every speed seconds one dot is added; after the fifth the text restarts from empty,
            // so the dots cycle from one to five.
            if(time>speed)
            {
                if(num>=5)
                {
                    text = string.Empty;
                    num = 0;
                }
                text += "·";
                num++;
                time = 0;
            }
            if(transform.GetChild(2).GetComponent<Slider>().value<transform.GetChild(2).GetComponent<Slider>().maxValue)
            {
                // The slider value counts seconds, so maxValue is how long the panel stays up.
                transform.GetChild(2).GetComponent<Slider>().value+=Time.deltaTime;
            }
            if(transform.GetChild(2).GetComponent<Slider>().value>=transform.GetChild(2).GetComponent<Slider>().maxValue)
            {

                this.gameObject.SetActive(false);
                time = 0;
                num = 0;
                basetext = string.Empty;
                // Resetting to one dot and an empty basetext lets the next activation read the
                // label afresh.
                text = "·";
            }
        }
    }
}
