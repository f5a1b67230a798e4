using IxroVo;
using Xunit;

namespace DraveRia.Tests
{
    public class IxroVoTests
    {
        [Fact]
        public void RecordVersionComparesMajorThenMinor()
        {
            using (var record = new BelongingsRecordManaged())
            {
                // Major 2 in the upper half, minor 5 in the lower, so 2.5 itself is
                // greater-or-equal but neither strictly greater nor less.
                record.m_Version = 0x00020005;
                Assert.True(record.IsVersionGreaterThan_EqualTo(2, 5));
                Assert.False(record.IsVersionGreaterThan(2, 5));
                Assert.True(record.IsVersionGreaterThan(1, 9));
                Assert.True(record.IsVersionLessThan(2, 6));
                Assert.True(record.IsVersionLessThan(3, 0));
                Assert.False(record.IsVersionLessThan(2, 5));
            }
        }
    }
}
