/*
 * Spreads one string across several Text components in order, each getting what earlier ones could
 * not show: if the first shows 40 of 100 characters, the next gets the last 60.
 */
using UnityEngine.UI;
using UnityEngine;

public class ComboText : MonoBehaviour
{
    public string Text;
    public Text[] Composition;
    
    void Start()
    {
        string text = Text;
        int count = 0;
        for (int i = 0; i < Composition.Length; i++)
        {
            Composition[i].text = text;
            if (text.Length > 0)
            {
                // Forces layout so characterCountVisible reflects the text just assigned.
                Canvas.ForceUpdateCanvases();
                count = Composition[i].cachedTextGenerator.characterCountVisible;
                Debug.Log(count);
                text = text.Substring(count);
            }
        }
    }

    void Update()
    {
        
    }
}
