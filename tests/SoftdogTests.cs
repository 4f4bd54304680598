/*
 * Checks the guards in the key driver wrapper and its helpers that reject bad addresses, lengths
 * and models before any driver call is made.
 */
using System;
using Softdog;
using Xunit;

namespace Tests
{
    // The checks that run before the driver (NuDisk21.dll, absent here) is reached; no key data is made.
    public class SoftdogTests
    {
        [Fact]
        public void RangeChecksRefuseBeforeTheDriver()
        {
            DSoftdogBase dog = new DSoftdogBase();
            Assert.Equal("分区的起始地址大于结束地址", Assert.Throws<Exception>(() => dog.SoftDogRead(5, 2)).Message);
            Assert.Equal("分区的起始地址大于结束地址", Assert.Throws<Exception>(() => dog.SoftDogWrite(5, new byte[1], 2)).Message);
            // Neither 33 bytes over clusters 0 to 3 nor 9 bytes with the default end fits, so both
            // writes are refused before anything is written.
            Assert.Equal("您输入的数据长度太大，数据区域不能承载", Assert.Throws<Exception>(() => dog.SoftDogWrite(0, new byte[33], 3)).Message);
            Assert.Equal("您输入的数据长度太大，数据区域不能承载", Assert.Throws<Exception>(() => dog.SoftDogWrite(0, new byte[9])).Message);
            // An out-of-range cluster index is reported with that index in brackets; 26 and -1
            // both fall outside the range.
            Assert.Contains("[26]", Assert.Throws<Exception>(() => dog.Clear(26)).Message);
            Assert.Contains("[-1]", Assert.Throws<Exception>(() => dog.Clear(-1)).Message);
            // Clear(3, 3) zeroes cluster 3, so it reaches the driver, which is absent here.
            Assert.Throws<DllNotFoundException>(() => dog.Clear(3, 3));
        }

        [Fact]
        public void CorporationIdMustHaveTwelveCharacters()
        {
            // Exactly twelve digits pass; eleven digits, or twelve letters, fail.
            Assert.True(Common.IsNumber("000000000001"));
            Assert.False(Common.IsNumber("00000000001"));
            Assert.False(Common.IsNumber("ABCDEFGHIJKL"));
        }

        [Fact]
        public void SetDataEncodesThePasswordsThenRefusesAModelWithoutId()
        {
            SoftdogDataProvider provider = new SoftdogDataProvider();
            SoftDogModel model = new SoftDogModel { CorpName = "单位", FixedPassword = "fixed", VariablePassword = "" };
            // With both passwords present the id check is what throws, naming CorporationId; a
            // null fixed password also ends in ArgumentNullException.
            Assert.Equal("CorporationId", Assert.Throws<ArgumentNullException>(() => provider.SetData(model)).ParamName);
            model.FixedPassword = null;
            Assert.Throws<ArgumentNullException>(() => provider.SetData(model));
        }
    }
}
