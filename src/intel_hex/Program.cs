/*
 * Converts Intel HEX text into a flat firmware image and inspects that image. Hex2Bin (from lines)
 * and HexFile2Bin (from a file) each replace the caller's buffer with a 0xFF-filled array of the
 * same length. They then place each data record at the base address plus the record address, and
 * type 2 and type 4 records change the base for later records. FindEmbeddedInfo locates an ASCII
 * marker in the finished image, and getFlashSize reads a value relative to that marker, so the
 * image must be built before either is called.
 */
using System;
using System.IO;
using System.Linq;

namespace intel_hex
{
    public class Program
    {
        /// <summary>
        /// 256 KiB plus 4 KiB, that is 266240 bytes; a data byte whose absolute address reaches
        /// this value makes the conversion fail.
        /// </summary>
        private const int FIRMWARE_BUFFER_SIZE = 256 * 1024 + 4 * 1024; // this determines the largest size firmware that we can accept.

        /// <summary>
        /// Reads a big-endian 32-bit value stored 14 to 17 bytes past the marker. If the marker is
        /// absent, it returns -1.
        /// </summary>
        public static int getFlashSize(ref byte[] buffer)
        {
            int pos = FindEmbeddedInfo(ref buffer);
            if (pos == -1)
                return -1;

            int value;

            // Most significant byte first, so bytes 00 04 00 00 give 0x40000, that is 262144.
            value = buffer[pos + 14] << 24;
            value += buffer[pos + 15] << 16;
            value += buffer[pos + 16] << 8;
            value += buffer[pos + 17];

            return value;
        }

        //just using Linq to prove the point.
        public static int FindEmbeddedInfo(ref byte[] buffer)
        {
            // The eight ASCII characters of the marker, converted one byte per character.
            var searchthis = "YamaNeko".Select(Convert.ToByte).ToArray();

            byte[] testarray = new byte[8];


            // Slides an 8-byte window forward one position at a time and returns the offset of the
            // first match; a buffer of 8 bytes or fewer is never scanned and yields -1.
            for (int i = 0; i < (buffer.Length - 8); i++)
            {
                for (int k = 0; k < 8; k++ )
                {
                    testarray[k] = buffer[k + i];
                }
                if (searchthis.SequenceEqual(testarray))
                {
                    return i;
                }
            }

            return -1;
        }

        public static byte[] StringToByteArray(string hex)
        {
            // Takes every even offset and parses the two hex digits there, so "10FF" yields {0x10,
            // 0xFF}; an odd-length string makes the last Substring throw.
            return Enumerable.Range(0, hex.Length)
                             .Where(x => x % 2 == 0)
                             .Select(x => Convert.ToByte(hex.Substring(x, 2), 16))
                             .ToArray();
        }
        
        /// <summary>
        /// Only lines whose first character is ':' are parsed, and the rest are skipped. Each
        /// record is laid out as byte count, big-endian 16-bit address, record type, data, then
        /// checksum. The first failure stops processing and returns false, and any bytes already
        /// written stay in the new buffer.
        /// </summary>
        public static bool Hex2Bin(ref string[] Hexlines, ref byte[] buffer)
        {

            var i = 0;
            var base_address = 0;
            var max_address = 0;
            var target_index = 0;
            var result = true;

            //Create a temp buffer of same size that we can then erase
            buffer = Enumerable.Repeat((byte)0xFF, buffer.Length).ToArray();


            foreach (var line in Hexlines)
            {
                if (line.IndexOf(":") == 0)
                {
                    // The colon is dropped so the rest parses as hex byte pairs.
                    var parsedval = StringToByteArray(line.Remove(0, 1));
                    var index = 0;

                    var bytes_per_record = parsedval[index++];
                    var parsed_address = (parsedval[index] << 8) + parsedval[index + 1];
                    index += 2;
                    var record_type = parsedval[index++];

                    // Types other than 0, 2 and 4, such as start addresses and end of file, pass
                    // through without effect.
                    switch (record_type)
                    {
                        case 0:
                            for (i = 0; i < bytes_per_record; i++)
                            {
                                // Each data byte goes to the base plus the running record address,
                                // e.g. base 0x10000 and address 0x0100 give 0x10100, then 0x10101.
                                target_index = (base_address + parsed_address++);
                                if (target_index >= FIRMWARE_BUFFER_SIZE)
                                {
                                    result = false;
                                    // This leaves only the byte loop; the check after the checksum
                                    // read ends the line loop.
                                    break;
                                }
                                buffer[target_index] = parsedval[index++];
                                if (target_index > max_address)
                                {
                                    max_address = target_index;
                                }

                            }
                            target_index++;
                            break;
                        case 2:
                            if (bytes_per_record != 2)
                            {
                                result = false;
                                break;
                            }

                            {
                                // The new base is segment * 16, so segment 0x1000 gives base 0x10000.
                                base_address = ((parsedval[index] << 8) + parsedval[index + 1] << 4);
                                index += 2;
                            }

                            break;
                        case 4: //extended linear address: the upper 16 bits of the address
                            // An upper word of 0x0001 gives base 0x10000, which later data
                            // addresses are added to.
                            base_address = ((parsedval[index] << 8) + parsedval[index + 1]) << 16;
                            index += 2;
                            break;
                        default:
                            break;
                    }

                    var checksum = parsedval[index++];

                    // Stops at the first bad record so that no later record is written.
                    if (result == false)
                    {
                        break;
                    }
                }
            }

            return result;
        }
        
        /// <summary>
        /// Handles records the same way as Hex2Bin, but reads the named file one line at a time. A
        /// missing file returns false before the buffer is replaced, and a null name returns true
        /// with the buffer untouched.
        /// </summary>
        public static bool HexFile2Bin(string FileName, ref byte[] buffer)
        {

            var i = 0;
            var base_address = 0;
            var max_address = 0;
            var target_index = 0;
            var result = true;

            if (FileName != null)
            {
                if (!System.IO.File.Exists(FileName))
                {
                    return false;
                }

                //Create a temp buffer of same size that we can then erase
                buffer = Enumerable.Repeat((byte)0xFF, buffer.Length).ToArray();


                // The using block closes the reader even when the loop exits early on a failed
                // record.
                using (var File = new StreamReader(FileName))
                {
                    string line;
                    while ((line = File.ReadLine()) != null)
                    {
                        if (line.IndexOf(":") != 0)
                        {
                            continue;
                        }
                        //file format always start with a ':' hence we remove the first 
                        line = line.Remove(0, 1);
                        var parsedval = StringToByteArray(line);
                        var index = 0;
                        
                        var bytes_per_record = parsedval[index++];
                        var parsed_address = (parsedval[index] << 8) + parsedval[index + 1];
                        index += 2;
                        var record_type = parsedval[index++];

                        switch (record_type)
                        {
                            case 0:
                                for (i = 0; i < bytes_per_record; i++)
                                {
                                    target_index = (base_address + parsed_address++);
                                    if (target_index >= FIRMWARE_BUFFER_SIZE)
                                    {
                                        result = false;
                                        break;
                                    }
                                    buffer[target_index] = parsedval[index++];
                                    if (target_index > max_address)
                                    {
                                        max_address = target_index;
                                    }

                                }
                                target_index++;
                                break;
                            case 2: //extended segment address
                                if (bytes_per_record != 2)
                                {
                                    result = false;
                                    break;
                                }

                                {
                                    base_address = ((parsedval[index] << 8) + parsedval[index + 1] << 4);
                                    index += 2;
                                }
                                
                                break;
                            case 4: //extended linear address
                                base_address = ((parsedval[index] << 8) + parsedval[index + 1]) << 16;
                                index += 2;
                                break;
                            // Start address records carry no image data, so they leave the buffer
                            // and the base unchanged; unlisted types also fall out of the switch.
                            case 3: //start segment address
                            case 5: //start linear address
                                break;
                        }

                        var checksum = parsedval[index++];

                        if (result == false)
                        {
                            break;
                        }
                    }
                }
            }

            return result;
        }
    }
}
