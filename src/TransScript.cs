/*
 * Replaces the Text with Translator's result on every enable, so each enable translates whatever
 * the text holds at that moment.
 */
using UnityEngine;
using UnityEngine.UI;


[RequireComponent(typeof(Text))]
public class TransScript : MonoBehaviour
{
    Text myText;

    private void Awake()
    {
        myText = GetComponent<Text>();
    }
    void OnEnable()
    {
        myText.text = Translator.Translate(myText.text);
    }
}
