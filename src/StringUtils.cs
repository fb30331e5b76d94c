/*
 * Formats dollar prices and percentages and parses optional integers; discounted prices and
 * percentages are rounded down after adding a small epsilon.
 */
using UnityEngine;

public static class StringUtils
{
	public static string GetCurrencyString(float usdAmount)
	{
        string result = string.Format("${0}", usdAmount.ToString("0.00"));
        return result;
	}

    public static string GetCurrencyString(float usdAmount, float discount)
    {
        float epsilon = 0.00001f;
        // discount is a fraction: 4.99 with 0.2 gives 399.2 cents, which is floored to 3.99. The
        // epsilon keeps a value such as 89.99999 cents from losing a cent.
        float finalPrice = Mathf.Floor(epsilon + ((usdAmount - (discount * usdAmount)) * 100.0f)) / 100.0f;
        return GetCurrencyString(finalPrice);
    }

    public static string ToPercent(float percent)
    {
        float epsilon = 0.00001f;
        return string.Format("{0}%", ((int)Mathf.Floor(epsilon + (percent * 100.0f))).ToString());
    }

	public static int? TryParseNullable(string val)
    {
        int outValue;
        return int.TryParse(val, out outValue) ? (int?)outValue : null;
    }
}
