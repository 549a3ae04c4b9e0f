// Stand-in for Minotia-DFU.dll, the outside program that flashes a device in DFU mode:
//   Minotia-DFU.dll <target> erase --force | flash <file> | reset | start
// acting on the plugged stand-in DFU device (VID 03EB).
using System;
using System.IO;

namespace MinotiaStubs
{
    static class Program
    {
        static int Main(string[] args)
        {
            string device = USBDevices.Find("USB\\VID_03EB&PID_2FE");
            if (device == null || args.Length < 2)
            {
                Console.Error.WriteLine("Error while flashing");
                return 1;
            }

            string flash = USBDevices.FlashFile(device);
            switch (args[1])
            {
                case "erase":
                    File.WriteAllBytes(flash, new byte[0]);
                    Console.Error.WriteLine("Erasing flash...  Success");
                    break;
                case "flash":
                    if (!File.Exists(args[2]))
                    {
                        Console.Error.WriteLine("Error while flashing");
                        return 1;
                    }
                    byte[] data = File.ReadAllBytes(args[2]);
                    File.WriteAllBytes(flash, data);
                    Console.Error.WriteLine("Validating...  Success");
                    Console.Error.WriteLine("0x" + data.Length.ToString("X5") + " bytes used");
                    break;
            }
            return 0;
        }
    }
}
