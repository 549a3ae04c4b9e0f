/*
 * Computes a 24-bit CRC over the buffer read as 16-bit little-endian words, shifting the register
 * left and folding in the polynomial whenever bit 23 was set.
 */
namespace xmega_crc32
{
    public class Program
    {
        private const int XMEGA_CRC32_POLY = 0x80001B;

        public static int getCRC(ref byte[] buffer, int buffer_length)
        {
            int i, val1, val2, val3;
            int CRCReg = 0;


            for (i = 0; i < buffer_length; i+=2)
            {
                val1 = CRCReg << 1;
                val1 &= 0xFFFFFE;
                // Becomes all ones when bit 23 was set, so the polynomial is XORed in only then.
                val2 = CRCReg & 0x800000;
                if (val2 > 0)
                {
                    val2 = 0xFFFFFF;
                }

                val3 = (buffer[i+1] << 8 | buffer[i] & 0x00FF);
                CRCReg = val1 ^ val3 ^ (val2 & XMEGA_CRC32_POLY);
                
                
                CRCReg &= 0xFFFFFF;
            }
            
            return CRCReg;
        }
    }
}
