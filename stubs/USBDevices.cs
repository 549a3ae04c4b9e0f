// Part of the stand-in device, shared by the stand-ins for WMI, Minotia-HID.dll and Minotia-DFU.dll:
// the plugged USB devices are the lines of USBDevices.txt in the current folder, each a PnP device
// id as WMI gives it (HID\VID_02DC&PID_23F8\..., USB\VID_03EB&PID_2FEA\...). A device's flash
// memory is the file Flash-<VID>-<PID>.bin beside it.
using System;
using System.IO;
using System.Linq;

namespace MinotiaStubs
{
    static class USBDevices
    {
        public static string[] Plugged()
        {
            try
            {
                return File.ReadAllLines("USBDevices.txt").Select(l => l.Trim()).Where(l => l != "").ToArray();
            }
            catch (IOException)
            {
                return new string[0];
            }
        }

        /// <summary>The first plugged device whose id starts with the prefix, or null.</summary>
        public static string Find(string prefix)
        {
            return Plugged().FirstOrDefault(id => id.StartsWith(prefix, StringComparison.OrdinalIgnoreCase));
        }

        public static string FlashFile(string id)
        {
            return "Flash-" + id.Split('\\')[1].Replace("VID_", "").Replace("&PID_", "-").ToUpper() + ".bin";
        }
    }
}
