/*
 * Checks that StringUtils counts characters and finds any of several terms.
 */
using Common.Utilities;
using Xunit;

namespace Tests
{
    public class StringUtilsTests
    {
        [Fact]
        public void CharCountCountsEveryOccurrence()
        {
            // Four dots, three single and one adjacent pair, show that neighbouring occurrences
            // are each counted.
            Assert.Equal(4, StringUtils.CharCount("a.b.c..d", '.'));
        }

        [Fact]
        public void ContainsOneOfFindsAnyTermIgnoringTheSourceCase()
        {
            // "world" matches "World", so the source's case is ignored.
            Assert.True(StringUtils.ContainsOneOf("Hello World", new[] { "xyz", "world" }));
            Assert.False(StringUtils.ContainsOneOf("Hello World", new[] { "xyz", "planet" }));
            Assert.False(StringUtils.ContainsOneOf("Hello World", new string[0]));
        }
    }
}
