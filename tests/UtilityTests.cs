using GameMain.GameUtility;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    public class UtilityTests
    {
        [Fact]
        public void SerializeNumberRoundsBelowTenThousandAndShortensAbove()
        {
            Assert.Equal("9999", Global.serializeNumber(9999f));
            Assert.Equal("12.35", Global.serializeNumber(12.345f, 2));
            Assert.Equal("12.3K", Global.serializeNumber(12345f));
            Assert.Equal("1.5T", Global.serializeNumber(1.5e12f));
        }
    }
}
