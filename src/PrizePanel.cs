/*
 * Writes CoinSystem.Prize into the assigned Text every frame, when a Text is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class PrizePanel: MonoBehaviour
{
    public Text Text;

    void Update()
    {
        if (Text != null)
        {
            Text.text = CoinSystem.Prize.ToString();
        }
    }
}
