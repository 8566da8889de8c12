/*
 * Each frame shows PhotonLoader.Percent as an image fill and as a whole-number percent label; e.g.
 * 0.904 shows 90.
 */
using UnityEngine;
using UnityEngine.UI;

public class PhotonLoaderIndicator : MonoBehaviour 
{
    public Image IndicatorImage;
    public Text IndicatorText; 

	void Update () 
    {
        IndicatorImage.fillAmount = PhotonLoader.Percent;
        IndicatorText.text = string.Format("{0:0}", PhotonLoader.Percent * 100f);
	}
}
