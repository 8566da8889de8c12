/*
 * Float counterpart of Coin, used to build up fractional prizes, with the same equality,
 * component-wise comparisons and formatting. Unlike Coin, scaling keeps the fractions. Rounding
 * happens only when the value is converted to Coin implicitly.
 */
using System;
using UnityEngine;

[Serializable]
public struct CoinF
{
    public float SS;
    public float SE;

    public CoinF(float ss) : this(ss, 0)
    {
    }
    public CoinF(float ss, float se)
    {
        SS = ss;
        SE = se;
    }
    /// <summary>
    /// Same layout as Coin.ToString but with float formatting; returns "SE 0" when neither field is
    /// positive.
    /// </summary>
    public override string ToString()
    {
        if (SS > 0 && SE > 0)
            return "SS " + SS.ToString() + " + SE " + SE.ToString();
        else
            if (SS > 0)
            return "SS " + SS.ToString();
        else
                if (SE > 0)
            return "SE " + SE.ToString();
        return "SE 0";
    }
    public override bool Equals(object obj)
    {
        if (!(obj is CoinF))
        {
            return false;
        }

        var coin = (CoinF)obj;
        return SS == coin.SS &&
               SE == coin.SE;
    }
    public override int GetHashCode()
    {
        var hashCode = 1278851200;
        hashCode = hashCode * -1521134295 + base.GetHashCode();
        hashCode = hashCode * -1521134295 + SS.GetHashCode();
        hashCode = hashCode * -1521134295 + SE.GetHashCode();
        return hashCode;
    }

    #region Сравнение

    /// <summary>
    /// Holds only when both fields are strictly smaller, so two values can be unequal yet satisfy
    /// neither &lt; nor &gt;.
    /// </summary>
    public static bool operator <(CoinF left, CoinF right)
    {
        return left.SS < right.SS && left.SE < right.SE;
    }

    public static bool operator >(CoinF left, CoinF right)
    {
        return left.SS > right.SS && left.SE > right.SE;
    }

    public static bool operator ==(CoinF left, CoinF right)
    {
        return left.SS == right.SS && left.SE == right.SE;
    }

    public static bool operator !=(CoinF left, CoinF right)
    {
        return left.SS != right.SS || left.SE != right.SE;
    }

    public static bool operator >=(CoinF left, CoinF right)
    {
        return left.SS >= right.SS && left.SE >= right.SE;
    }
    public static bool operator <=(CoinF left, CoinF right)
    {
        return left.SS <= right.SS && left.SE <= right.SE;
    }

    #endregion

    #region Арифметика
    public static CoinF operator -(CoinF left, CoinF right)
    {
        return new CoinF(left.SS - right.SS, left.SE - right.SE);
    }
    public static CoinF operator +(CoinF left, CoinF right)
    {
        return new CoinF(left.SS + right.SS, left.SE + right.SE);
    }
    /// <summary>
    /// No rounding here, e.g. (1,0) * 0.5 gives (0.5,0).
    /// </summary>
    public static CoinF operator *(CoinF coin, float value)
    {
        return new CoinF(coin.SS * value, coin.SE * value);
    }
    public static CoinF operator *(float value, CoinF coin)
    {
        return new CoinF(coin.SS * value, coin.SE * value);
    }

    #endregion

    /// <summary>
    /// Rounds each field up, e.g. (2.1,0.0) becomes (3,0). This conversion runs whenever a CoinF is
    /// added to a Coin, as in CoinSystem.ReceivePrize.
    /// </summary>
    public static implicit operator Coin(CoinF coinF)
    {
        return new Coin(Mathf.CeilToInt(coinF.SS), Mathf.CeilToInt(coinF.SE));
    }
}
