/*
 * Turns each sprite in icons into a child UI Image of this object when it awakes.
 */
using UnityEngine;

public class IconPreview : MonoBehaviour {
    public Sprite[] icons;
    /// <summary>
    /// Reused for each new child, so after Awake it holds only the last one created.
    /// </summary>
    GameObject icon;
    private void Awake()
    {
        for (int i = 0; i < icons.Length; i++)
        {
            icon = new GameObject("icon" + i);
            icon.transform.SetParent(this.gameObject.transform);
            icon.AddComponent<RectTransform>();
            icon.AddComponent<UnityEngine.UI.Image>();
            icon.GetComponent<UnityEngine.UI.Image>().sprite =icons[i];
        }
    }
	
	// Update is called once per frame
	void Update () {
		
	}
}
