/*
 * Checks NumberGenerator.ConvertToShortNumber: values are cut rather than rounded to at most two
 * decimals, zeros are dropped, and above T the suffixes are letter pairs (aa, ab, then ba).
 */
using Xunit;

public class NumberGeneratorTests
{
    [Theory]
    [InlineData(0, "0")]
    [InlineData(999.9, "999")]
    [InlineData(1000, "1K")]
    [InlineData(1500, "1.5K")]
    [InlineData(1234567, "1.23M")]
    [InlineData(2000000, "2M")]
    [InlineData(3e9, "3B")]
    [InlineData(999999e9, "999.99T")]
    [InlineData(5e16, "50aa")]
    [InlineData(1e18, "1ab")]
    [InlineData(1e93, "1ba")]
    public void ShortensEachPowerOfThousand(double value, string expected)
    {
        Assert.Equal(expected, NumberGenerator.ConvertToShortNumber(value));
    }
}
