/*
 * Integer two-currency amount (SS and SE) used for the persisted bank, with value equality,
 * component-wise comparison and arithmetic. A comparison holds only when it holds for both fields,
 * so two unequal amounts can be neither smaller nor larger than each other. Scaling by a float
 * rounds each field up.
 */
using System;
using UnityEngine;

[Serializable]
public struct Coin
{
    public int SS;
    public int SE;

    public Coin(int ss) : this(ss, 0)
    {
    }
    public Coin(int ss, int se)
    {
        SS = ss;
        SE = se;
    }
    /// <summary>
    /// Omits fields that are not positive, e.g. (3,0) gives "SS 3"; when neither field is positive
    /// the result is "SE 0".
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
        if (!(obj is Coin))
        {
            return false;
        }

        var coin = (Coin)obj;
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
    /// True only if both fields are smaller, so for (1,5) and (2,3) neither &lt; nor &gt; holds.
    /// </summary>
    public static bool operator <(Coin left, Coin right)
    {
        return left.SS < right.SS && left.SE < right.SE;
    }

    public static bool operator >(Coin left, Coin right)
    {
        return left.SS > right.SS && left.SE > right.SE;
    }

    public static bool operator ==(Coin left, Coin right)
    {
        return left.SS == right.SS && left.SE == right.SE;
    }

    public static bool operator !=(Coin left, Coin right)
    {
        return left.SS != right.SS || left.SE != right.SE;
    }

    /// <summary>
    /// Works as an affordability check: (10,2) &gt;= (5,2) is true, but (10,1) &gt;= (5,2) is
    /// false.
    /// </summary>
    public static bool operator >=(Coin left, Coin right)
    {
        return left.SS >= right.SS && left.SE >= right.SE;
    }
    public static bool operator <=(Coin left, Coin right)
    {
        return left.SS <= right.SS && left.SE <= right.SE;
    }

    #endregion

    #region Арифметика
    public static Coin operator -(Coin left, Coin right)
    {
        return new Coin(left.SS - right.SS, left.SE - right.SE);
    }
    public static Coin operator +(Coin left, Coin right)
    {
        return new Coin(left.SS + right.SS, left.SE + right.SE);
    }
    /// <summary>
    /// Each field is multiplied and then rounded up with CeilToInt, e.g. (3,1) * 0.5 gives (2,1).
    /// </summary>
    public static Coin operator *(Coin coin, float value)
    {
        return new Coin(Mathf.CeilToInt(coin.SS * value), Mathf.CeilToInt(coin.SE * value));
    }
    public static Coin operator *(float value, Coin coin)
    {
        return new Coin(Mathf.CeilToInt(coin.SS * value), Mathf.CeilToInt(coin.SE * value));
    }
    #endregion
}
