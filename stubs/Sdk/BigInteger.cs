// Stands in for the big-number library the game keeps whole amounts in: a thin wrapper over
// System.Numerics.BigInteger.
using System;

public struct BigInteger
{
    private System.Numerics.BigInteger m_Value;

    public BigInteger(string value)
    {
        m_Value = System.Numerics.BigInteger.Parse(value);
    }

    private BigInteger(System.Numerics.BigInteger value)
    {
        m_Value = value;
    }

    public static implicit operator BigInteger(long value)
    {
        return new BigInteger(value);
    }

    public static BigInteger operator +(BigInteger a, BigInteger b)
    {
        return new BigInteger(a.m_Value + b.m_Value);
    }

    public static bool operator <(BigInteger a, BigInteger b)
    {
        return a.m_Value < b.m_Value;
    }

    public static bool operator >(BigInteger a, BigInteger b)
    {
        return a.m_Value > b.m_Value;
    }

    public override string ToString()
    {
        return m_Value.ToString();
    }

    /// <summary>
    /// Short form in steps of ten thousand, two decimals kept: 1234 "1234", 123456 "12.34万".
    /// </summary>
    public string BigToShortString()
    {
        double d = (double)m_Value;
        int unit = 0;
        while (Math.Abs(d) >= 10000d && unit < m_Units.Length - 1)
        {
            d /= 10000d;
            unit++;
        }
        return (Math.Truncate(d * 100d) / 100d).ToString("0.##") + m_Units[unit];
    }

    private static readonly string[] m_Units = { "", "万", "亿", "万亿" };
}
