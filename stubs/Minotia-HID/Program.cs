// Stand-in for Minotia-HID.dll, the outside program that flashes a HID device:
//   Minotia-HID.dll -v<vid> -p<pid> -f<file> -r
// writes the file into the flash of the plugged stand-in device with that VID and PID.
using System;
using System.IO;
using System.Linq;
using System.Threading;

namespace MinotiaStubs
{
    static class Program
    {
        static int Main(string[] args)
        {
            string vid = Option(args, "-v"), pid = Option(args, "-p"), file = Option(args, "-f");
            string prefix = "HID\\VID_" + vid.Replace("0x", "") + "&PID_" + pid.Replace("0x", "");
            string device = USBDevices.Find(prefix);
            if (device == null || !File.Exists(file))
            {
                Console.WriteLine("Failed to write");
                return 1;
            }

            byte[] data = File.ReadAllBytes(file);
            using (FileStream flash = new FileStream(USBDevices.FlashFile(device), FileMode.Create))
            {
                for (int step = 1; step <= 10; step++)
                {
                    if (USBDevices.Find(prefix) == null)
                    {
                        Console.WriteLine("Failed to write");
                        return 1;
                    }
                    int from = data.Length * (step - 1) / 10;
                    flash.Write(data, from, data.Length * step / 10 - from);
                    Console.WriteLine("Writing..." + step * 10 + "%");
                    Thread.Sleep(50);
                }
            }
            Console.WriteLine("Firmware update complete");
            return 0;
        }

        static string Option(string[] args, string name)
        {
            return args.Where(a => a.StartsWith(name)).Select(a => a.Substring(name.Length)).FirstOrDefault() ?? "";
        }
    }
}
