/*
 * Checks the Intel HEX loader and the XMEGA CRC routine by calling their static methods directly,
 * with no form involved. The hex records are given in memory or written to a temporary file. Each
 * result is then checked at a few chosen offsets of a zeroed buffer.
 */
using System.IO;
using Xunit;

namespace Tests
{
    public class IntelHexTests
    {
        /// <summary>
        /// 256 KiB plus 4 KiB is 0x41000 bytes, so 0x40FFF is the last offset the loader may write.
        /// </summary>
        private const int FIRMWARE_BUFFER_SIZE = 256 * 1024 + 4 * 1024;

        // Data at 0, then an extended segment record (segment 0x1000, base 0x10000) and data there,
        // then an extended linear address record (0x0002, base 0x20000) and data there.
        private static readonly string[] SegmentThenData = { ":0400000001020304F2", ":020000021000EC", ":0400000005060708E2",
                                                             ":020000040002F8", ":04000000090A0B0CD2", ":00000001FF" };

        /// <summary>
        /// Each block of four data bytes must land at its base: segment 0x1000 times 16 gives
        /// 0x10000, and linear 0x0002 shifted left by 16 gives 0x20000. The byte just past each
        /// block must read 0xFF even though the test hands in a zeroed buffer, so the loader itself
        /// has to fill the buffer with 0xFF.
        /// </summary>
        private static void AssertPlaced(byte[] buffer)
        {
            Assert.Equal(new byte[] { 1, 4, 0xFF, 5, 8, 0xFF, 9, 12, 0xFF },
                new[] { buffer[0], buffer[3], buffer[4], buffer[0x10000], buffer[0x10003], buffer[0x10004], buffer[0x20000], buffer[0x20003], buffer[0x20004] });
        }

        [Fact]
        public void Hex2BinPlacesDataAfterEachAddressRecordAndLeavesTheRestErased()
        {
            string[] lines = SegmentThenData;
            byte[] buffer = new byte[FIRMWARE_BUFFER_SIZE];

            Assert.True(intel_hex.Program.Hex2Bin(ref lines, ref buffer));
            AssertPlaced(buffer);
        }

        [Fact]
        public void HexFile2BinReadsAFileAndRefusesAMissingOne()
        {
            string file = Path.GetTempFileName();
            File.WriteAllLines(file, SegmentThenData);
            byte[] buffer = new byte[FIRMWARE_BUFFER_SIZE];

            Assert.True(intel_hex.Program.HexFile2Bin(file, ref buffer));
            AssertPlaced(buffer);
            // The same buffer is reused, so the missing file must return false before anything
            // else is read.
            Assert.False(intel_hex.Program.HexFile2Bin(file + ".missing", ref buffer));
            File.Delete(file);
        }

        [Fact]
        public void DataAtTheBufferSizeIsRefusedNotWrittenPastTheEnd()
        {
            // Segment 0x4100 puts the base at 0x41000, which is FIRMWARE_BUFFER_SIZE itself.
            string[] lines = { ":020000024100BB", ":0100000055AA" };
            byte[] buffer = new byte[FIRMWARE_BUFFER_SIZE];
            // The single data byte would go to offset 0x41000, one past the end, so both the array
            // path and the file path must return false rather than throw or write.
            Assert.False(intel_hex.Program.Hex2Bin(ref lines, ref buffer));

            string file = Path.GetTempFileName();
            File.WriteAllLines(file, lines);
            Assert.False(intel_hex.Program.HexFile2Bin(file, ref buffer));
            File.Delete(file);
        }

        [Fact]
        public void FlashSizeIsReadBigEndianFourteenBytesAfterTheMarkerOrIsMinusOneWithoutIt()
        {
            byte[] buffer = new byte[64];
            System.Text.Encoding.ASCII.GetBytes("YamaNeko").CopyTo(buffer, 10);
            buffer[10 + 15] = 0x01;
            buffer[10 + 16] = 0x80;

            // The marker is placed at offset 10, and FindEmbeddedInfo must report that offset.
            Assert.Equal(10, intel_hex.Program.FindEmbeddedInfo(ref buffer));
            // Reading the four bytes from marker offset plus 14 gives 00 01 80 00, which is
            // 0x18000 when read big-endian.
            Assert.Equal(0x18000, intel_hex.Program.getFlashSize(ref buffer));

            // Breaking the first marker byte hides the marker, so getFlashSize falls back to -1.
            buffer[10] = 0;
            Assert.Equal(-1, intel_hex.Program.getFlashSize(ref buffer));
        }
    }

    public class XmegaCrcTests
    {
        [Fact]
        public void CrcShiftsLittleEndianWordsAndAppliesThePolynomialOnBit23()
        {
            // The word 0x8000 reaches bit 23 after eight more shifts; the ninth applies 0x80001B.
            byte[] buffer = new byte[20];
            buffer[1] = 0x80;
            // Nine words give eight shifts after 0x8000, so the result is 0x800000 with no
            // polynomial applied yet.
            Assert.Equal(0x800000, xmega_crc32.Program.getCRC(ref buffer, 18));
            Assert.Equal(0x80001B, xmega_crc32.Program.getCRC(ref buffer, 20));

            byte[] word = { 0x34, 0x12 };
            // The first byte is the low half of the word: 0x34, 0x12 gives 0x1234.
            Assert.Equal(0x1234, xmega_crc32.Program.getCRC(ref word, 2));
        }
    }
}
