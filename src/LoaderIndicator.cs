/*
 * Each frame shows Loader.Percent as an image fill and as a whole-number percent label; e.g. 0.5
 * shows 50.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoaderIndicator : MonoBehaviour 
{
    public Image IndicatorImage;
    public Text IndicatorText; 

	void Update () 
    {
        IndicatorImage.fillAmount = Loader.Percent;
        IndicatorText.text = string.Format("{0:0}", Loader.Percent * 100f);
	}
}
