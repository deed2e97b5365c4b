using Common.Utilities;
using Xunit;

namespace Tests
{
    public class DriveUtilsTests
    {
        [Fact]
        public void IsFreeSpaceOKComparesFreeSpaceOfTheNamedDrive()
        {
            // On Linux a drive's name is its mount point.
            Assert.True(DriveUtils.IsFreeSpaceOK("/", 1024, 1024));
            Assert.False(DriveUtils.IsFreeSpaceOK("/", 1024, long.MaxValue / 4));
            Assert.False(DriveUtils.IsFreeSpaceOK("Q:\\", 1024, 1024));
        }
    }
}
