/*
 * Shows the two fields of a Coin in two UI Text elements and refreshes both whenever the Coin
 * property is assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinText : MonoBehaviour
{
    [SerializeField]
    Text TextSS, TextSE;

    Coin coin;

    public Coin Coin
    {
        get
        {
            return coin;
        }
        set
        {
            coin = value;
            TextSS.text = coin.SS.ToString();
            TextSE.text = coin.SE.ToString();
        }
    }
}
