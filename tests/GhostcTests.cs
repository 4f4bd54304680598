/*
 * Checks the byte-scrambling, seeded-random and registration classes. BytesConfusion must turn its
 * output back into the input, the generators must repeat for a seed and stay in range, and
 * Register must refuse an invented code.
 */
using System;
using System.Linq;
using PritaVex.Ghostc.GCRandom;
using PritaVex.Ghostc.Reversible;
using PritaVex.Ghostc.UnReversible;
using Xunit;

namespace Tests
{
    public class GhostcTests
    {
        [Fact]
        public void BytesConfusionRoundTripsBytesAndStrings()
        {
            byte[] source = Enumerable.Range(0, 256).Select(i => (byte)i).ToArray();
            // SourceEncrypt and SourceDecrypt change the array in place, so a copy is kept for
            // comparison.
            byte[] data = (byte[])source.Clone();
            BytesConfusion.SourceEncrypt(data);
            Assert.NotEqual(source, data);
            BytesConfusion.SourceDecrypt(data);
            Assert.Equal(source, data);

            string scrambled = BytesConfusion.SourceEncrypt("印章登记 Seal-123");
            Assert.NotEqual(Convert.ToBase64String(System.Text.Encoding.Unicode.GetBytes("印章登记 Seal-123")), scrambled);
            Assert.Equal("印章登记 Seal-123", BytesConfusion.SourceDecrypt(scrambled));
        }

        [Fact]
        public void RandomsRepeatForASeedAndStayInRange()
        {
            IntRandom a = new IntRandom(42), b = new IntRandom(42);
            LongRandom c = new LongRandom(42), d = new LongRandom(42);
            for (int i = 0; i < 1000; i++)
            {
                int x = a.Next(10, 20);
                Assert.Equal(x, b.Next(10, 20));
                // The upper bound is exclusive: Next(10, 20) gives 10 to 19.
                Assert.InRange(x, 10, 19);
                long y = c.Next(-5, 5);
                Assert.Equal(y, d.Next(-5, 5));
                Assert.InRange(y, -5L, 4L);
            }
            // A minimum above the maximum throws.
            Assert.Throws<ArgumentOutOfRangeException>(() => a.Next(2, 1));
        }

        [Fact]
        public void RegisterRefusesAMadeUpCode()
        {
            Assert.False(Register.IsTrue("000000000001", "ABCDE-FGHIJ-KLMNO-PQRST-UV123"));
        }
    }
}
