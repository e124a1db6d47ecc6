using System;
using System.Globalization;

// Short money text: at most 2 decimals (cut, not rounded), then K, M, B, T, aa, ab ... per 1000.
// Default "1.5 K" (space before the suffix); NoSpaceAfter "1.5K" (no space after the number);
// NoSpaceATAll "1.5K" as well.
public static class MoneyFormat
{
    private static readonly string[] namedSuffixes = { "", "K", "M", "B", "T" };

    public static string Default(double amount)
    {
        return Format(amount, " ");
    }

    public static string NoSpaceAfter(double amount)
    {
        return Format(amount, "");
    }

    public static string NoSpaceATAll(double amount)
    {
        return Format(amount, "");
    }

    private static string Format(double amount, string space)
    {
        if (double.IsNaN(amount) || double.IsInfinity(amount))
        {
            return amount.ToString(CultureInfo.InvariantCulture);
        }

        double value = Math.Abs(amount);
        int tier = 0;
        while (value >= 1000)
        {
            value /= 1000;
            tier++;
        }
        // cut (not rounded) to 2 decimals: 99,999 minerals show 99.99 K, and 999.6 money never shows as 1 K
        value = Math.Floor(value * 100 + 1e-9) / 100;
        if (value >= 1000)
        {
            value /= 1000;
            tier++;
        }
        if (value == 0)
        {
            return "0";
        }

        string text = (amount < 0 ? "-" : "") + value.ToString("0.##", CultureInfo.InvariantCulture);
        if (tier == 0)
        {
            return text;
        }
        return text + space + Suffix(tier);
    }

    private static string Suffix(int tier)
    {
        if (tier < namedSuffixes.Length)
        {
            return namedSuffixes[tier];
        }
        int index = tier - namedSuffixes.Length;
        return "" + (char)('a' + index / 26) + (char)('a' + index % 26);
    }
}
