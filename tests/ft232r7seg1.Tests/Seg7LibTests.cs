/*
 * Checks segment-pattern lookups on pure values and the error flag after a write to an unopened
 * device.
 */
using FT232Seg7Lib1;
using Xunit;

namespace ft232r7seg1.Tests
{
    public class Seg7LibTests
    {
        [Fact]
        public void SegmentPatternRules()
        {
            // Numbers outside 0 to 9 yield SegNull.
            Assert.Equal(Segment.SegNull, Segment.GetNumberPattern(-1));
            Assert.Equal(Segment.SegNull, Segment.GetNumberPattern(10));

            // 'B' has no upper-case shape and takes lower-case b; 'v' takes upper-case V.
            Assert.Equal(Segment.BitStringToByte("01111100"), Segment.GetAlphabetPattern('B'));
            Assert.Equal(Segment.BitStringToByte("01110010"), Segment.GetAlphabetPattern('v'));
            Assert.Equal(Segment.SegNull, Segment.GetAlphabetPattern('@'));

            // A bit string that isn't eight characters long converts to 0.
            Assert.Equal(0, Segment.BitStringToByte("0110"));
        }

        [Fact]
        public void PutOnUnopenedDeviceSetsFtError()
        {
            // The FTDI object is never opened, so PutNum's write must fail.
            var ctrl = new Seg7Ctrl(new FTD2XX_NET.FTDI());
            ctrl.PutNum(1);
            Assert.True(ctrl.IsFtError);
        }
    }
}
