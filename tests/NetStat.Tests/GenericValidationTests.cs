/*
 * Checks that ValidateIP accepts a four-part dotted address with each part from 0 to 255. It
 * rejects colon-separated, three-part, out-of-range, empty-part and negative input.
 */
using NetStat.Helpers;
using Xunit;

namespace NetStat.Tests
{
    public class GenericValidationTests
    {
        [Theory]
        [InlineData("10.0.0.5", true)]
        [InlineData("fe80:0000:0000:0000:0202:b3ff", false)]
        [InlineData("10.0.5", false)]
        [InlineData("10.0.0.300", false)]
        [InlineData("10.0..5", false)]
        [InlineData("-1.0.0.5", false)]
        public void ValidateIPAcceptsOnlyDottedQuads(string ip, bool valid)
        {
            Assert.Equal(valid, GenericValidation.ValidateIP(ip));
        }
    }
}
