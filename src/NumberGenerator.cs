using System.Globalization;

/// <summary>
/// Shortens big numbers for the texts: below 1000 the whole number, above that at most two
/// decimals and a suffix per power of 1000: K, M, B, T, then aa, ab, ... az, ba, ...
/// </summary>
public static class NumberGenerator
{
    private static string[] suffixes = { "", "K", "M", "B", "T" };

    public static string ConvertToShortNumber(double num)
    {
        int power = 0;
        while (num >= 1000)
        {
            num /= 1000;
            power++;
        }
        if (power == 0)
        {
            return System.Math.Floor(num).ToString(CultureInfo.InvariantCulture);
        }
        // Cut, not rounded, so 999.999K never shows as 1000K.
        string shortNum = (System.Math.Floor(num * 100) / 100).ToString("0.##", CultureInfo.InvariantCulture);
        if (power < suffixes.Length)
        {
            return shortNum + suffixes[power];
        }
        int letters = power - suffixes.Length;
        return shortNum + (char)('a' + letters / 26) + (char)('a' + letters % 26);
    }
}
