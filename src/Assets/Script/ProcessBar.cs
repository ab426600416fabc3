/*
 * Animates a progress popup while its object is active: the label at child 1 gains cycling dots
 * and the slider at child 2 fills with elapsed time. The object hides itself when the slider is
 * full.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProcessBar : MonoBehaviour
{
    public float speed;
    private float time;
    private int num;
    private string basetext = string.Empty;
    private string numtext = "·";
    private void Start()
    {
    }
    private void Update()
    {
        if (this.gameObject.activeInHierarchy)
        {
            // Captures the label's original text once, so dots are appended to it rather than to
            // earlier dots.
            if (basetext == string.Empty)
            {
                basetext = transform.GetChild(1).GetComponent<Text>().text;
            }
            transform.GetChild(1).GetComponent<Text>().text = basetext + numtext;
            time += Time.deltaTime;

            // Every speed seconds one dot is added; after num reaches 5 the dots restart from one.
            if (time > speed)
            {
                if (num >= 5)
                {
                    numtext = string.Empty;
                    num = 0;
                }
                numtext += "·";
                num++;
                time = 0;
            }


            if (transform.GetChild(2).GetComponent<Slider>().value < transform.GetChild(2).GetComponent<Slider>().maxValue)
            {
                // Advancing by deltaTime makes maxValue the duration in seconds.
                transform.GetChild(2).GetComponent<Slider>().value += Time.deltaTime;
            }
            if (transform.GetChild(2).GetComponent<Slider>().value >= transform.GetChild(2).GetComponent<Slider>().maxValue)
            {
                // Resetting the fields makes the next activation re-read the label and restart the
                // dots.
                this.gameObject.SetActive(false);
                time = 0;
                num = 0;
                basetext = string.Empty;
                numtext = "·";
            }
        }
    }
}
