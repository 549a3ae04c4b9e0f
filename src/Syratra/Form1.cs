/*
 * Runs a borderless WinForms window that flashes firmware onto USB devices. Form1_Load picks a
 * download base from Domainlist.inc and a tester mode from AdminMode.cfg. Reload_FirmwareList then
 * fetches FirmwareLists.txt, and clientList_DownloadFileCompleted parses it into FirmwareRAWLists,
 * sorts it newest first and starts a WMI device-change watcher. The watcher callback and
 * CheckMinotiaUSBDevice only set static flags; GeneralTimer_Tick polls those flags every 100 ms on
 * the UI thread and switches between the instruction, system-choice, firmware-table and ready
 * screens. Choosing a firmware downloads or reuses an encoded .fir file, DecryptFile writes its
 * payload to Buffer.tmp, and UpdateFirmware runs an external HID or DFU helper process on that
 * file while polling its redirected output for end markers.
 */
using Microsoft.Win32;
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Net;
using System.Management;

using System.Resources;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Threading;

using JR.Utils.GUI.Forms;
using Syratra.Properties;

namespace Syratra
{
    public partial class Form1 : Form
    {
    	/// <summary>
    	/// Shell call used by GetSystemDirectory. It fills a caller-sized StringBuilder with the
    	/// path of the special folder chosen by nFolder.
    	/// </summary>
    	[System.Runtime.InteropServices.DllImport("shell32.dll")]
        public static extern bool SHGetSpecialFolderPath(IntPtr hwndOwner, [System.Runtime.InteropServices.Out] StringBuilder lpszPath, int nFolder, bool fCreate);

		/// <summary>
		/// Size in bytes of the scratch image that the intel hex conversion fills before a CRC is
		/// taken: 256 * 1024 + 4096 = 266240. Each CRC helper allocates a fresh buffer of this
		/// size, so every call starts from a zeroed image.
		/// </summary>
		private const int FIRMWARE_BUFFER_SIZE = 256 * 1024 + 4096;
		
		/// <summary>
		/// Snapshot of five WMI properties of one PnP entity. The values are set only by the
		/// constructor. In this class only DeviceID is read, by CheckMinotiaUSBDevice.
		/// </summary>
		class USBDeviceInfo
        {
            public USBDeviceInfo(string caption, string manufacturer, string description, string DeviceID, string pnpDeviceId)
            {
                this.Caption = caption;
                this.Manufacturer = manufacturer;
                this.Description = description;
                this.DeviceID = DeviceID;
                this.PNPDeviceID = pnpDeviceId;
            }
            public string Caption { get; private set; }
            public string Manufacturer { get; private set; }
            public string DeviceID { get; private set; }
            public string PNPDeviceID { get; private set; }
            public string Description { get; private set; }
        }
		
		public class AlertUSB
        {
            /// <summary>
            /// Turns a text notice into the static change flag, but only when the text contradicts
            /// the stored state: Present true with "Disconnected", or Present false with
            /// "Connected". Contains is ordinal and case-sensitive, so "Disconnected" does not
            /// match "Connected". For example, Present false and "Disconnected" raises nothing.
            /// </summary>
            public void Do(string myStr, bool present)
            {
                if ((Form1.Present && myStr.Contains("Disconnected")) || (!Form1.Present && myStr.Contains("Connected")))
                {
                    Form1.USBDeviceEvent = true;
                }
                // The new state is stored whether or not the flag was raised, because
                // GeneralTimer_Tick reads USBConnected directly when it acts on the flag.
                Form1.Present = present;

            }
        }
        
		/// <summary>
		/// WebClient whose requests get a 60 * 1000 = 60000 ms timeout instead of the default.
		/// </summary>
		public class MyWebClient : WebClient
        {
            protected override WebRequest GetWebRequest(Uri uri)
            {
                WebRequest w = base.GetWebRequest(uri);
                w.Timeout = 60 * 1000;
                return w;
            }
        }
        /// <summary>
        /// Runs two WMI queries over Win32_PnPEntity and appends the results, HID entries first.
        /// The first matches HID entities with vendor 02DC; the second matches USB entities with
        /// vendor 03EB and a product id starting with 2FE. The list may be empty but is never null.
        /// Picking the exact product id is left to DecodeUSBDeviceID.
        /// </summary>
        private static List<USBDeviceInfo> GetMinotiaDevicesList()
        {
            List<USBDeviceInfo> systemUSBDeviceInfo = new List<USBDeviceInfo>();
            ManagementObjectCollection collection;
            // The C# literal passes two backslashes to WQL, which reads them as one literal
            // backslash, so the pattern matches IDs like HID\VID_02DC&... anywhere in DeviceID.
            using (var searcher = new ManagementObjectSearcher("Select * From Win32_PnPEntity WHERE DeviceID LIKE '%HID\\\\VID_02DC%'"))
            {
                // The collection is used after the searcher's using block ends, and it is disposed
                // explicitly once its items have been copied.
                collection = searcher.Get();
            }
            foreach (var device in collection)
            {
                systemUSBDeviceInfo.Add(new USBDeviceInfo((string)device.GetPropertyValue("Caption"),
                                                        (string)device.GetPropertyValue("Manufacturer"),
                                                        (string)device.GetPropertyValue("Description"),
                                                        (string)device.GetPropertyValue("DeviceID"),
                                                        (string)device.GetPropertyValue("PNPDeviceID")));
            }
            collection.Dispose();

            // Reuses the same variable; the first collection has already been disposed at this
            // point.
            using (var searcher = new ManagementObjectSearcher("Select * From Win32_PnPEntity WHERE DeviceID LIKE '%USB\\\\VID_03EB&PID_2FE%'"))
            {
                collection = searcher.Get();
            }
            foreach (var device in collection)
            {
                systemUSBDeviceInfo.Add(new USBDeviceInfo((string)device.GetPropertyValue("Caption"),
                                                        (string)device.GetPropertyValue("Manufacturer"),
                                                        (string)device.GetPropertyValue("Description"),
                                                        (string)device.GetPropertyValue("DeviceID"),
                                                        (string)device.GetPropertyValue("PNPDeviceID")));
            }
            collection.Dispose();
            return systemUSBDeviceInfo;
        }

        /// <summary>
        /// Parses a PnP DeviceID into the static USB_Protocol, USB_VID, USB_PID and
        /// USB_ProductName, and returns true only for the listed vendor/product pairs. Example:
        /// HID\VID_02DC&amp;PID_23F8\... gives HID, 0x02DC, 0x23F8 and "RF60". Protocol, VID and
        /// PID are written before the match test, so a false return leaves them decoded while
        /// USB_ProductName keeps its earlier value.
        /// </summary>
        private static bool DecodeUSBDeviceID(string deviceID)
        {
            bool found = false;
            string[] tokens = deviceID.Split('\\');
            // Any first segment other than HID, for example USB, is treated as DFU.
            if (tokens[0] == "HID")
                USB_Protocol = "HID";
            else
                USB_Protocol = "DFU";

            // For the token "VID_02DC&PID_23F7", Remove(0,4) drops "VID_" and Remove(4,9) drops
            // the nine characters "&PID_23F7", leaving "02DC", which is read as hex. This needs
            // the token to be exactly this 17-character layout; other lengths make Remove or
            // Convert throw.
            USB_VID = Convert.ToUInt32(tokens[1].Remove(0, 4).Remove(4, 9), 16);
            // Remove(0,13) drops "VID_02DC&PID_" and leaves "23F7".
            USB_PID = Convert.ToUInt32(tokens[1].Remove(0, 13), 16);

            //Driver Type
            if (USB_Protocol == "DFU")
            {
                // Only two DFU product ids are mapped; other 2FEx ids that the WMI query let
                // through return false here.
                if (USB_VID == 0x03EB)
                {
                    if (USB_PID == 0x2FEA)
                    {
                        found = true;
                        USB_ProductName = "RF60";
                    }
                    else if (USB_PID == 0x2FE6)
                    {
                        found = true;
                        USB_ProductName = "V6_128K";
                    }
                }
            }

            else if (USB_Protocol == "HID")
            {
                if (USB_VID == 0x02DC)
                {
                    // The names set here must equal a LocalName in USB_Devices with the same
                    // DriverType, because GeneralTimer_Tick picks CurrentDevice by that pair.
                    switch (USB_PID)
                    {
                        case 0x23F7://9207
                            found = true;
                            USB_ProductName = "V6";
                            break;
                        case 0x23F8://9208
                            found = true;
                            USB_ProductName = "RF60";
                            break;
                        case 0x23F9://9209
                            found = true;
                            USB_ProductName = "RF60X";
                            break;
                        case 0x23FA://9210
                            found = true;
                            USB_ProductName = "V6II";
                            break;
                        case 0x23FB://9211
                            found = true;
                            USB_ProductName = "V6IIS";
                            break;

                    }
                }

            }
            return found;
        }

        /// <summary>
        /// Rescans the bus and turns the result into the static flags. USBDeviceChanged is raised
        /// only on an edge of USBConnected, so repeated WMI events while a device stays plugged in
        /// cause no further work in GeneralTimer_Tick.
        /// </summary>
        private static void CheckMinotiaUSBDevice()
        {
            List<USBDeviceInfo> deviceList = GetMinotiaDevicesList();
            if (deviceList.Count == 0)
            {
                if (Form1.USBConnected)
                {
                    Form1.USBDeviceChanged = true;
                    Form1.USBConnected = false;
                    Console.WriteLine("Disconnected");
                }

            }
            else
            {
                bool found = false;

                // Stops at the first entry that decodes to a known product. If none decodes, the
                // list is still non-empty and the device still counts as connected.
                foreach (USBDeviceInfo device in deviceList)
                {
                    found = DecodeUSBDeviceID(device.DeviceID);
                    if (found)
                    {
                        break;
                    }
                }
                // Only the disconnected-to-connected edge raises the flag. A different device
                // replacing the old one between scans is not seen as a change.
                if (!Form1.USBConnected)
                {
                    Form1.USBDeviceChanged = true;
                    Form1.USBConnected = true;
                    Console.WriteLine("Connected: " + USB_ProductName + " VID: 0x" + USB_VID.ToString("x4") + " PID: 0x" + USB_PID.ToString("x4"));
                }

            }
        }

        /// <summary>
        /// Handler for the watcher started in clientList_DownloadFileCompleted. It rescans once for
        /// each event property named TIME_CREATED. It runs on the watcher's thread, so it only
        /// writes static fields and leaves all control updates to GeneralTimer_Tick.
        /// </summary>
        private static void m_mewWatcher_EventArrived(object sender, EventArrivedEventArgs e)
        {
            foreach (PropertyData pd in e.NewEvent.Properties)
            {
                if (pd.Name == "TIME_CREATED")
                    CheckMinotiaUSBDevice();
            }
        }

        //Private variable decleration
        int ForceUpdateList = 0;

        /// <summary>
        /// Set by Form1_Load when Domainlist.inc has a LOCALABS or LOCALREL entry. In that case
        /// Domain stays StartDomain and Reload_FirmwareList ignores the tester radio buttons.
        /// </summary>
        private bool LocalMode = false;

        /// <summary>
        /// Public static alias that reads and writes USBConnected.
        /// </summary>
        public static bool Present
        {
            get
            {
                return USBConnected;
            }
            set
            {
                USBConnected = value;
            }
        }

        /// <summary>
        /// Write-only alias for USBDeviceChanged, used by AlertUSB.
        /// </summary>
        public static bool USBDeviceEvent
        {
            set
            {
                USBDeviceChanged = value;
            }
        }

        /// <summary>
        /// USBDeviceChanged is raised by the device-scan code and is read and cleared by
        /// GeneralTimer_Tick. USBConnected is the last known connection state; UpdateFirmware also
        /// forces it to false after flashing, so the next scan treats the re-enumerated device as
        /// newly connected.
        /// </summary>
        static bool USBDeviceChanged = false;
        static bool USBConnected = false;

        /// <summary>
        /// A new watcher is created each time the firmware list finishes downloading, after the old
        /// one is stopped. UpdateFirmware stops it while flashing and starts it again afterwards.
        /// </summary>
        public ManagementEventWatcher watcher;

        /// <summary>
        /// Filled by DecodeUSBDeviceID. GeneralTimer_Tick compares USB_Protocol and USB_ProductName
        /// with USB_Devices, and the HID path formats USB_VID and USB_PID into a helper argument
        /// string.
        /// </summary>
        private static string USB_Protocol;
        private static UInt32 USB_VID;
        private static UInt32 USB_PID;
        private static string USB_ProductName;
        public static string aProtocol
        {
            set
            {
                USB_Protocol = value;
            }
        }


        /// <summary>
        /// Tracks which overlay is showing. Each Show method sets Scn, and btnReturn_Click uses it
        /// to step back one screen.
        /// </summary>
        private enum Screen { None, FirmwareLists, SystemLists, FirmwareReady, Instructions };
        Screen Scn;

        /// <summary>
        /// Guard so that a second Reload_FirmwareList call returns at once while a list download is
        /// in flight. clientList_DownloadFileCompleted clears it on both success and error.
        /// </summary>
        bool ReloadingFirmwareList = false;
        
        /// <summary>
        /// Base location for every download. Form1_Load may replace it from Domainlist.inc, and
        /// Domain is built from it by appending a tester subfolder.
        /// </summary>
        string StartDomain = "http://www.flash-vendor.example/Firmware/";

        /// <summary>
        /// Compared as an integer with the text fetched in Form1_Load. A server value of 308 parses
        /// greater and shows the notice; 307 does not.
        /// </summary>
        private int CurrentVersion = 307;  //minotia updater current version 3.07
        /// <summary>
        /// -1 after a successful update. UpdateFirmware sets 12, 43, 47, 52, 76 or 99 from markers
        /// in the helper output and shows the value in labelStatus.
        /// </summary>
        private int ErrorCode = -1;
        /// <summary>
        /// UpdateFirmware sets Programming for the duration of a flash; timerProgress_Tick advances
        /// the bar only in that state.
        /// </summary>
        public enum State : int
        {
            DetectMCU, OpenFile, Programming, Completed
        };
        private State CurrentState = State.DetectMCU;


        /// <summary>
        /// One row of the device table. ProductID is matched by BurnFirmware, and DriverType plus
        /// LocalName select the row for the detected device. FirmwarePrefix builds the server file
        /// name, VID and PID go to the HID helper, and LocalName is the DFU helper's target name
        /// and part of the local .fir name.
        /// </summary>
        public class MyDevice
        {
            public string ProductID { get; set; }
            public string DriverType { get; set; }
            public string LocalName { get; set; }
            public string FirmwarePrefix { get; set; }
            public string VID { get; set; }
            public string PID { get; set; }
            public string ServerName { get; set; }

            public MyDevice(string aProductID, string aDriverType, string aLocalName, string aFirmwarePrefix, string aVID, string aPID, string aServerName)
            {
                this.ProductID = aProductID;
                this.DriverType = aDriverType;
                this.LocalName = aLocalName;
                this.FirmwarePrefix = aFirmwarePrefix;
                this.VID = aVID;
                this.PID = aPID;
                this.ServerName = aServerName;
            }
        };

        /// <summary>
        /// Searched in order by GeneralTimer_Tick; the first row whose DriverType and LocalName
        /// match the detected device wins. Where rows share that pair, as the two DFU RF60 rows do,
        /// only the earlier one is selected. Example: HID product 0x23F9 decodes to RF60X and
        /// selects the HID RF60X row.
        /// </summary>
        private MyDevice[] USB_Devices = {
            new MyDevice("V6IIS_HID", "HID", "V6IIS", "MinotiaV6IIS_", "0x02dc", "0x23fb", "MinotiaV6IIS"), 
            new MyDevice("V6_128K", "DFU", "V6_128K", "MinotiaV6_", "0x03eb", "0x2fe5", "MinotiaV6"),
            new MyDevice("ATxmega128A3U", "DFU","ATxmega128A3U", "MinotiaV6_", "0x03eb", "0x2fe5", "MinotiaV6"),
            new MyDevice("V6_HID", "HID", "V6", "MinotiaV6_", "0x02dc", "0x23f7", "MinotiaV6"), 
            new MyDevice("RF60", "DFU", "RF60", "MinotiaRF60_", "0x03eb", "0x2fea", "MinotiaRF60"), 
            new MyDevice("RF60","DFU","RF60", "MinotiaRF60_", "0x03eb", "0x2fea","Godox RF60"),
            new MyDevice("RF60", "HID", "RF60", "MinotiaRF60_", "0x02dc", "0x23f8", "MinotiaRF60"),
            new MyDevice("ATxmega128B1","DFU","ATxmega128B1", "MinotiaRF60_", "0x02dc", "0x23f8", "MinotiaRF60"),
            new MyDevice("RF60X", "DFU", "RF60X", "MinotiaRF60X_", "0x02dc", "0x23f8", "MinotiaRF60X"),
            new MyDevice("RF60X", "HID", "RF60X", "MinotiaRF60X_", "0x02dc", "0x23f9", "MinotiaRF60X"),
            new MyDevice("V6II", "HID", "V6II", "MinotiaV6II_", "0x02dc", "0x23fa", "MinotiaV6II") 
        };

        /// <summary>
        /// Starts as a row of empty strings until GeneralTimer_Tick assigns a table row.
        /// Download_Click, BurnFirmware and UpdateFirmware read it.
        /// </summary>
        private MyDevice CurrentDevice = new MyDevice("", "", "", "", "", "", "");


        public System.Windows.Forms.OpenFileDialog ofdOpen = new System.Windows.Forms.OpenFileDialog();

        string DebugHexFile = "";        
        /// <summary>
        /// Text collected by the redirected-output handlers of the helper process. Every Execute or
        /// Burn call clears both first. The Burn methods poll them on the UI thread while the
        /// handlers append from the process reader threads.
        /// </summary>
        string OutputData = "";
        string ErrorData = "";

        // placeholder key
        private byte[] EncodeTable = new byte[]{
                    0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00};

        /// <summary>
        /// timerProgress animates the bar while flashing, TimeOpacity steps the form opacity, and
        /// TimeBurning counts seconds for the flash timeout. Their Tick handlers are attached once
        /// in Form1_Load.
        /// </summary>
        System.Windows.Forms.Timer timerProgress = new System.Windows.Forms.Timer();
        System.Windows.Forms.Timer TimeOpacity = new System.Windows.Forms.Timer();
        System.Windows.Forms.Timer TimeBurning = new System.Windows.Forms.Timer();



        public string FirmwareName = "";
        public string FirmwareFullPath = "";
        public string FirmwareVersion = "";

        /// <summary>
        /// Path of the last .fir file that downloaded and decoded; it is null before that or after
        /// a failed decode. GeneralTimer_Tick recomputes its CRC to decide whether the ready screen
        /// can be reused.
        /// </summary>
        string LocalFirmwareFile;
        /// <summary>
        /// Where clientList saves FirmwareLists.txt. TryRestoreFile deletes that file again once
        /// clientList_DownloadFileCompleted has read it into memory.
        /// </summary>
        string LocalFirmwareList;
        string ApplicationFolder = "";

        /// <summary>
        /// Counted in 1000 ms TimeBurning ticks, so both flash loops give up after about 60
        /// seconds.
        /// </summary>
        const int TimeoutInterval = 60;
        int BurnTimeCounter;
        
        /// <summary>
        /// Either StartDomain or StartDomain plus AlphaTester/ or BetaTester/. It prefixes both the
        /// list download and the .fir downloads.
        /// </summary>
        string Domain = "";

        string WindowsPath;
        string SystemDir;

        /// <summary>
        /// Product name for which a list or system choice was last shown. Reload_FirmwareList
        /// resets it to null so the next tick rebuilds the list even for the same device.
        /// </summary>
        string PreviousInsertedDevice = null;

        string strVIDPID;

        /// <summary>
        /// One Country:Domain pair parsed from a line of Domainlist.inc.
        /// </summary>
        public class DomainInfo
        {
            public string Country { get; set; }
            public string Domain { get; set; }

            public DomainInfo()
            {
                Country = "";
                Domain = "";
            }
        };

        /// <summary>
        /// One entry of the server list or, in Finfo, the trailer decoded from a .fir file.
        /// Defaults are Type NORMAL, ReleaseDateDT of 1 January 1990 and CRC32 0.
        /// </summary>
        public class FirmwareInfo
        {
            public string ProductName { get; set; }
            public string Type { get; set; }
            public string Version { get; set; }
            public string ReleaseDate { get; set; }
            public DateTime ReleaseDateDT { get; set; }
            public long CRC32 { get; set; }

            public FirmwareInfo()
            {
                ProductName = "";
                Type = "NORMAL";
                Version = "";
                ReleaseDate = "";
                ReleaseDateDT = new DateTime(1990, 1, 1);
                CRC32 = 0;
            }
        };

        /// <summary>
        /// Finfo is overwritten only by a DecryptFileCore call that passes its checksum, so after a
        /// failed decode it still holds the previous file's values. Of LocalFirmwareInfo only CRC32
        /// is used.
        /// </summary>
        FirmwareInfo Finfo = new FirmwareInfo();
        FirmwareInfo LocalFirmwareInfo = new FirmwareInfo();

        /// <summary>
        /// FirmwareRAWLists holds every parsed list entry, newest first. FirmwaresDetails is the
        /// subset for one Type, built by SetupFirmwareDetails and drawn by
        /// GenerateTableByFirmwaresDetails.
        /// </summary>
        FirmwareInfo[] FirmwaresDetails;
        FirmwareInfo[] FirmwareRAWLists;

        Button[] DownloadBtnArray = new Button[50];

        /// <summary>
        /// FirmwarePanel holds the header and list tables laid out by SetupFirmwarePanel.
        /// V6II_SelectPanel is thrown away and rebuilt after every list download.
        /// </summary>
        Panel FirmwarePanel = new Panel();
        Panel V6II_SelectPanel = new Panel();
        TableLayoutPanel FirmwareHeader = new TableLayoutPanel();        
        TableLayoutPanel FirmwareListPanel = new TableLayoutPanel();

        /// <summary>
        /// 100 ms poll that turns the static USB flags into screen changes. Its Tick handler is
        /// attached in clientList_DownloadFileCompleted.
        /// </summary>
        System.Windows.Forms.Timer GeneralTimer = new System.Windows.Forms.Timer();

        /// <summary>
        /// Shared client for list downloads. Its progress and completion handlers are attached once
        /// in Form1_Load, and Reload_FirmwareList starts a download only when it is not busy.
        /// </summary>
        MyWebClient clientList = new MyWebClient();

        /// <summary>
        /// Builds only the designer controls; everything else is set up in Form1_Load.
        /// </summary>
        public Form1()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Reads the whole file into memory. FileMode.Open throws when the file is missing, and the
        /// length is cast to int.
        /// </summary>
        public static byte[] ConvertFileToByteArray(string fileName)
        {
            byte[] fileData = null;

            using (FileStream fs = new FileStream(fileName, FileMode.Open))
            {
                using (BinaryReader binaryReader = new BinaryReader(fs))
                {
                    fileData = binaryReader.ReadBytes((int)fs.Length);
                }
            }
            return fileData;
        }

        private string ExecuteHID(string strVIDPID, string Arguments)
        {
            OutputData = "";
            ErrorData = "";
            if (File.Exists("Minotia-HID.dll"))
            {
                ProcessStartInfo start = new ProcessStartInfo();
                start.FileName = "Minotia-HID.dll";
                start.UseShellExecute = false;
                start.CreateNoWindow = true;
                start.Arguments = strVIDPID + " " + Arguments;
                start.RedirectStandardOutput = true;
                start.RedirectStandardError = true;

                Process mproc = Process.Start(start);

                mproc.OutputDataReceived += new DataReceivedEventHandler(p_OutputDataReceived);
                mproc.ErrorDataReceived += new DataReceivedEventHandler(p_ErrorDataReceived);

                mproc.BeginOutputReadLine();
                mproc.BeginErrorReadLine();
                mproc.WaitForExit();
            }
            else
            {
                ErrorData = "Kernel error";
            }
            return ErrorData + OutputData;

        }

        /// <summary>
        /// Runs the DFU helper file as a process with the arguments "target args". It blocks the UI
        /// thread until the helper exits and returns the stderr text followed by the stdout text.
        /// When the helper file is not in the current directory it returns "Kernel error" without
        /// starting anything. UpdateFirmware uses it for the erase and start commands.
        /// </summary>
        private string Execute(string ProductID, string Arguments)
        {
            OutputData = "";
            ErrorData = "";
            if (File.Exists("Minotia-DFU.dll"))
            {
                ProcessStartInfo start = new ProcessStartInfo();
                start.FileName = "Minotia-DFU.dll";
                start.UseShellExecute = false;
                start.CreateNoWindow = true;
                start.Arguments = ProductID + " " + Arguments;
                start.RedirectStandardOutput = true;
                start.RedirectStandardError = true;

                Process mproc = Process.Start(start);

                // Handlers are attached before BeginOutputReadLine, and no line events are raised
                // until the asynchronous reads begin, so no output line is missed.
                mproc.OutputDataReceived += new DataReceivedEventHandler(p_OutputDataReceived);
                mproc.ErrorDataReceived += new DataReceivedEventHandler(p_ErrorDataReceived);

                mproc.BeginOutputReadLine();
                mproc.BeginErrorReadLine();
                mproc.WaitForExit();
            }
            else
            {
                ErrorData = "Kernel error";
            }
            return ErrorData + OutputData;
        }

        /// <summary>
        /// Dispatches on CurrentDevice.DriverType. The loop only checks that
        /// CurrentDevice.ProductID is in the table, so with the initial empty row nothing matches
        /// and an empty string is returned.
        /// </summary>
        private string BurnFirmware()
        {
            string result = "";
            foreach (MyDevice device in USB_Devices)
            {
                if (this.CurrentDevice.ProductID == device.ProductID)
                {
                    if (this.CurrentDevice.DriverType == "HID")
                    {
                        result = BurnFirmwareHID(this.CurrentDevice.VID, this.CurrentDevice.PID);
                        break;
                    }
                    else
                    {
                        result = BurnFirmwareDFU();
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Starts the HID helper with the vendor and product ids, the fixed file Buffer.tmp and -r,
        /// then returns as soon as the output holds one of four end markers or the timeout elapses.
        /// It does not wait for the process to exit. Example arguments: " -v0x02dc -p0x23f8
        /// -fBuffer.tmp -r".
        /// </summary>
        private string BurnFirmwareHID(string vid, string pid)
        {
            string result = "";
            OutputData = "";
            ErrorData = "";
            if (File.Exists("Minotia-HID.dll"))
            {
                ProcessStartInfo start = new ProcessStartInfo();
                start.FileName = "Minotia-HID.dll";
                start.UseShellExecute = false;
                start.CreateNoWindow = true;
                start.Arguments = " -v" + vid + " -p" + pid + " -fBuffer.tmp -r";
                start.RedirectStandardOutput = true;
                start.RedirectStandardError = true;


                Process mproc = Process.Start(start);

                mproc.OutputDataReceived += new DataReceivedEventHandler(p_OutputDataReceived);
                mproc.ErrorDataReceived += new DataReceivedEventHandler(p_ErrorDataReceived);

                mproc.BeginOutputReadLine();
                mproc.BeginErrorReadLine();

                // The bar gains 1.5 per tick until it would reach 100. That takes 66 ticks to
                // reach 99, about 11.2 s at 170 ms per tick, so the bar is a time estimate and is
                // not tied to the helper's own progress.
                timerProgress.Interval = 170;
                timerProgress.Start();

                BurnTimeCounter = 0;
                TimeBurning.Interval = 1000;
                TimeBurning.Start();

                // DoEvents keeps painting and timer ticks running during the busy loop. Without it
                // TimeBurning could never increase BurnTimeCounter, and the timeout exit would not
                // be reached.
                do
                {
                    result = ErrorData + OutputData;
                    Application.DoEvents();

                } while ((result.IndexOf("CRC does not match") == -1) &&
                            (result.IndexOf("Failed to write") == -1) &&
                            (result.IndexOf("Firmware update complete") == -1) &&
                            (result.IndexOf("Target MCU is wrong type") == -1) &&
                            (BurnTimeCounter < TimeoutInterval));
                // Overwrites ErrorData so that the returned text starts with the timeout message
                // while still carrying the helper output. UpdateFirmware then finds "Error while
                // flashing" in it and reports code 43.
                if (BurnTimeCounter >= TimeoutInterval)
                    ErrorData = "Time out : Error while flashing";

            }
            else
            {
                ErrorData = "Kernel error";
            }

            return ErrorData + OutputData;
        }

        /// <summary>
        /// Same loop as the HID path, with the arguments "LocalName flash Buffer.tmp" and the end
        /// markers "bytes", "loader" and "Error while flashing". After the loop it starts the
        /// helper again with reset and does not wait for it. Progress ticks every 70 ms, so 66
        /// ticks reach 99 in about 4.6 s.
        /// </summary>
        private string BurnFirmwareDFU()
        {
            string result = "";
            OutputData = "";
            ErrorData = "";
            if (File.Exists("Minotia-DFU.dll"))
            {
                ProcessStartInfo start = new ProcessStartInfo();
                start.FileName = "Minotia-DFU.dll";
                start.UseShellExecute = false;
                start.CreateNoWindow = true;
                start.Arguments = this.CurrentDevice.LocalName + " flash Buffer.tmp";
                start.RedirectStandardOutput = true;
                start.RedirectStandardError = true;

                Process mproc = Process.Start(start);

                mproc.OutputDataReceived += new DataReceivedEventHandler(p_OutputDataReceived);
                mproc.ErrorDataReceived += new DataReceivedEventHandler(p_ErrorDataReceived);

                mproc.BeginOutputReadLine();
                mproc.BeginErrorReadLine();

                timerProgress.Interval = 70;
                timerProgress.Start();

                BurnTimeCounter = 0;
                TimeBurning.Interval = 1000;
                TimeBurning.Start();

                do
                {
                    result = ErrorData + OutputData;
                    // Jumps the bar to 70 once the helper reports validation, and only when the
                    // bar is still below 70, so it never moves backwards.
                    if ((result.IndexOf("Validating") >= 0) && (pbar1.Value < 70))
                        pbar1.Value = 70;
                    Application.DoEvents();
                } while ((result.IndexOf("bytes") == -1) &&
                            (result.IndexOf("loader") == -1) &&
                            (result.IndexOf("Error while flashing") == -1) &&
                            (BurnTimeCounter < TimeoutInterval));
                if (BurnTimeCounter >= TimeoutInterval)
                    ErrorData = "Time out : Error while flashing";

                // Reuses the same start info with only the arguments changed. The reset process is
                // not awaited, and its output is not read here.
                start.Arguments = this.CurrentDevice.LocalName + " reset";
                mproc = Process.Start(start);
            }
            else
            {
                ErrorData = "Kernel error";
            }
            return ErrorData + OutputData;
        }

        public static int CurrentProgress { get; set; }

        /// <summary>
        /// Appends each line plus CRLF; the null that marks end of stream adds only a line break. A
        /// line like "Writing... 45%" loses the prefix and the trailing percent sign, and int.Parse
        /// accepts the leading space, giving 45. A line with other text after the number would make
        /// int.Parse throw.
        /// </summary>
        private void p_OutputDataReceived(object sender, DataReceivedEventArgs e)
        {
            string str;
            str = e.Data;
            OutputData += e.Data + "\r\n";
            Application.DoEvents();
            if (str != null && str.Contains("Writing..."))
            {
                CurrentProgress = int.Parse(str.Remove(0, "Writing...".Length).TrimEnd('%', ' '));
                Console.WriteLine(CurrentProgress.ToString());
            }
        }

        private void p_ErrorDataReceived(object sender, DataReceivedEventArgs e)
        {
            // Appends stderr lines, including the null end-of-stream event as an empty line.
            ErrorData = ErrorData + e.Data + "\r\n";
        }

        /// <summary>
        /// Raises opacity by 0.05 every 50 ms, so fading from 0 would take 20 ticks. Form1_Load
        /// sets Opacity to 1.0 before starting the timer, so the first tick already stops it.
        /// </summary>
        private void TimeOpacity_Tick(object sender, EventArgs e)
        {
            Opacity += 0.05;
            Application.DoEvents();
            if (Opacity >= 1.0)
                TimeOpacity.Stop();

        }

        /// <summary>
        /// Counts seconds for the flash loops and stops itself when the count reaches
        /// TimeoutInterval.
        /// </summary>
        private void TimeBurning_Tick(object sender, EventArgs e)
        {
            if ((++BurnTimeCounter) >= TimeoutInterval)
                TimeBurning.Stop();
        }

        private string LoadFirmwarefile(string ProductID)
        {
            string ProductionName = "";
            FirmwareFullPath = ApplicationFolder + "Minotia" + ProductID.Replace("_HID", "") + ".fir";

            if (File.Exists(FirmwareFullPath))
            {
                if (DecryptFile(FirmwareFullPath, "Buffer.tmp", true) == -1)
                {
                    labelDate.Text = "";
                    labelStatus.Text = "Firmware file is corrupted, please check latest firmware online";
                    btnUpdate.Enabled = false;
                }
                else
                {
                    string ProductName = Finfo.ProductName;
                    labelStatus.Text = "Press UPDATE to start";
                    FirmwareVersion = Finfo.Version;
                    ProductionName = ProductName + " Ver. " + FirmwareVersion;

                    if (ProductionName.Contains("V6IIS"))
                        ProductionName = ProductionName.Replace("V6IIS", "V6 IIs");
                    else if (ProductionName.Contains("V6II"))
                        ProductionName = ProductionName.Replace("V6II", "V6 II");
                    labelFileName.Text = ProductionName;
                    labelDate.Text = RephraseDateString(Finfo.ReleaseDate);
                    WriteLog(DateTime.Now.ToString() + ": Load firmware file ==> " + ProductionName, true);
                }
            }
            return ProductionName;
        }

        /// <summary>
        /// Decodes in place by XOR with EncodeTable repeated, byte i using entry i % length. It
        /// then checks a 16-bit sum of every decoded byte except the last two against those two
        /// bytes, high byte first. On success it reads a 31-byte trailer into Finfo and trims it,
        /// leaving only the payload. The array needs at least 31 bytes, because shorter input makes
        /// the index arithmetic go negative.
        /// </summary>
        private bool DecryptFileCore(ref byte[] ByteStream)
        {
            int checkSum = 0;

            for (int index = 0; index < ByteStream.Length; index++)
            {
                ByteStream[index] ^= EncodeTable[index % EncodeTable.Length];
                // The two checksum bytes are excluded from the sum. Example: payload bytes 0x10
                // and 0x20 need the final pair 0x00, 0x30.
                checkSum += (index < (ByteStream.Length - 2)) ? ByteStream[index] : 0x00;
                // Keeps the sum in 16 bits, so it wraps: 0xFFFF plus 0x02 becomes 0x0001.
                checkSum &= 0xffff;
            }
            // Any mismatch returns false before Finfo is touched and leaves the array decoded but
            // untrimmed.
            if ((checkSum >> 8 != ByteStream[ByteStream.Length - 2]) || ((checkSum & 0xff) != ByteStream[ByteStream.Length - 1]))
                return false;



            // The trailer is the last 31 bytes, and its indices 29 and 30 are the two checksum
            // bytes just checked.
            byte[] byte_array = new byte[31];

            for (int index = 0; index < 31; index++)
                byte_array[index] = ByteStream[ByteStream.Length - 31 + index];

            // Trailer bytes 0 to 12 are the product name and 14 to 23 the version, with padding
            // NULs trimmed. Bytes 13 and 24 are skipped.
            Finfo.ProductName = Encoding.UTF8.GetString(byte_array, 0, 13).Trim('\0');
            Finfo.Version = Encoding.UTF8.GetString(byte_array, 14, 10).Trim('\0');
            // Bytes 25 and 26 become the first two date fields, and bytes 27 and 28 form a
            // big-endian year: 0x01, 0x02 gives 258. The d/M/yyyy shape is what RephraseDateString
            // later parses.
            Finfo.ReleaseDate = byte_array[25].ToString() + "/" + byte_array[26].ToString() + "/" + ((byte_array[27] << 8) + byte_array[28]).ToString();


            // Drops the trailer so that only the payload is written to the buffer file or
            // converted from hex.
            Array.Resize<byte>(ref ByteStream, ByteStream.Length - 31);

            return true;
        }

        /// <summary>
        /// Returns -1 when the checksum fails and 0 otherwise. With Mode true it writes the decoded
        /// payload to OutputFile, replacing any existing file. Every call in this class passes
        /// true.
        /// </summary>
        private int DecryptFile(string InputFile, string OutputFile, bool Mode)
        {
            byte[] DataBytes = ConvertFileToByteArray(InputFile);

            if (!DecryptFileCore(ref DataBytes))
                return -1;

            if (Mode)
            {
                using (FileStream fs = new FileStream(OutputFile, FileMode.Create))
                {
                    using (BinaryWriter bw = new BinaryWriter(fs))
                    {
                        for (int index = 0; index < DataBytes.Length; index++)
                        {
                            bw.Write(DataBytes[index]);
                        }
                        bw.Close();
                    }
                }
            }

            return 0;
        }

        /// <summary>
        /// Writes a separator line and then the message to Updater.log in the current directory.
        /// Form1_Load passes false once at start-up, so the log restarts on each launch.
        /// </summary>
        private void WriteLog(string str, bool AppendFile)
        {
            using (StreamWriter outputFile = new StreamWriter("Updater.log", AppendFile))
            {
                outputFile.WriteLine(">>>>>>>>>>>>>>>>");
                outputFile.WriteLine(str);

            }
        }

        /// <summary>
        /// Returns -1 for a missing or empty file, a failed checksum or a failed hex conversion.
        /// Otherwise it splits the decoded payload into CRLF text lines, converts them into a
        /// 266240-byte image and takes the CRC over the flash size reported for that image. A null
        /// path gives -1, because File.Exists returns false for null. The whole file is decoded
        /// again on every call.
        /// </summary>
        private int getFirFileCRC(string InputFile)
        {
            if (!File.Exists(InputFile))
                return -1;

            long len = new System.IO.FileInfo(InputFile).Length;
            if (len == 0)
                return -1;

            byte[] DataBytes = ConvertFileToByteArray(InputFile);

            if (!DecryptFileCore(ref DataBytes))
                return -1;

            string FirmwareData = System.Text.Encoding.Default.GetString(DataBytes);
            string[] FirmwareArray = Regex.Split(FirmwareData, "\r\n");

            byte[] FirmwareBuffer = new byte[FIRMWARE_BUFFER_SIZE];
			
            if (intel_hex.Program.Hex2Bin(ref FirmwareArray, ref FirmwareBuffer))
            {
                int FlashSize = intel_hex.Program.getFlashSize(ref FirmwareBuffer);
                return xmega_crc32.Program.getCRC(ref FirmwareBuffer, FlashSize);
            }
            return -1;
        }

        private int getHexFileCRC(string InputFile)
        {
            byte[] FirmwareBuffer = new byte[FIRMWARE_BUFFER_SIZE];
            if (intel_hex.Program.HexFile2Bin(InputFile, ref FirmwareBuffer))
            {
                int FlashSize = intel_hex.Program.getFlashSize(ref FirmwareBuffer);
                return xmega_crc32.Program.getCRC(ref FirmwareBuffer, FlashSize);
            }
            return -1;
        }


        /// <summary>
        /// Rebuilds the version table from FirmwaresDetails, which SetupFirmwareDetails must fill
        /// first. Each row shows the version, the formatted date and a SELECT label. The label's
        /// Name carries version~crc@date, which Download_Click splits apart again.
        /// </summary>
        private void GenerateTableByFirmwaresDetails()
        {
            string[] Header_Name = { "FIRMWARE VERSION", "RELEASE DATE" };

            // The controls are copied to an array first because disposing a control removes it
            // from its parent's collection, which would change the collection while it is being
            // enumerated.
            foreach (Control control in FirmwareListPanel.Controls.Cast<Control>().Concat(FirmwareHeader.Controls.Cast<Control>()).ToArray())
                control.Dispose();
            FirmwareListPanel.Controls.Clear();

            FirmwareListPanel.ColumnStyles.Clear();
            FirmwareListPanel.RowStyles.Clear();
            FirmwareListPanel.ColumnCount = 3;
            FirmwareListPanel.RowCount = FirmwaresDetails.Count();
            FirmwareListPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 150));
            FirmwareListPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 140));
            FirmwareListPanel.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            FirmwareListPanel.AutoScroll = true;
            // Only the c == 0 pass adds styles, so exactly one AutoSize row style is added per
            // entry.
            for (int c = 0; c < 3; c++)
            {
                for (int r = 0; r < FirmwareListPanel.RowCount; r++)
                {
                    if (c == 0)
                        FirmwareListPanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
                }
            }


            Label[] LabelArray = new Label[2];


            for (int i = 0; i < 2; i++)
            {
                LabelArray[i] = new Label();
                LabelArray[i].Text = Header_Name[i];
                LabelArray[i].Size = new Size(i == 0 ? 150 : 140, 25);
                // Header labels go into row 0 of FirmwareHeader, whose columns were set by
                // SetupFirmwarePanel.
                FirmwareHeader.Controls.Add(LabelArray[i], i, 0);
            }

            Label[,] LabelArray2 = new Label[FirmwareListPanel.RowCount, 3];

            for (int r = 0; r < FirmwareListPanel.RowCount; r++)
            {
                for (int a = 0; a < 2; a++)
                {
                    LabelArray2[r, a] = new Label();
                    LabelArray2[r, a].Size = new Size(140, 20);
                    LabelArray2[r, a].BackColor = Color.White;
                    FirmwareListPanel.Controls.Add(LabelArray2[r, a], a, r);
                }

                LabelArray2[r, 0].Text = FirmwaresDetails[r].Version;
                LabelArray2[r, 1].Text = RephraseDateString(FirmwaresDetails[r].ReleaseDate);

                LabelArray2[r, 2] = new Label();
                LabelArray2[r, 2].Text = "SELECT";
                // Example: version 1.2 with CRC 0x1A2B gives the name "1.2~1a2b@" followed by the
                // raw date string. A version containing ~ or @ would split at the wrong place.
                LabelArray2[r, 2].Name = FirmwaresDetails[r].Version + "~" + FirmwaresDetails[r].CRC32.ToString("x") + "@" + FirmwaresDetails[r].ReleaseDate;
                LabelArray2[r, 2].Click += new EventHandler(Download_Click);
                LabelArray2[r, 2].Paint += new PaintEventHandler(labelSelect_Paint);
                LabelArray2[r, 2].MouseHover += new EventHandler(labelSelect_MouseHover);
                LabelArray2[r, 2].MouseLeave += new EventHandler(labelSelect_MouseLeave);
                LabelArray2[r, 2].Size = new Size(53, 17);
                LabelArray2[r, 2].TextAlign = ContentAlignment.MiddleCenter;
                FirmwareListPanel.Controls.Add(LabelArray2[r, 2], 2, r);
            }
            FirmwareListPanel.VerticalScroll.Value = 0;


            // With more than four rows the table scrolls; otherwise scrolling is switched off,
            // which overrides the earlier AutoScroll setting.
            if (FirmwareListPanel.RowCount > 4)
                FirmwareListPanel.AutoScroll = true;
            else
                FirmwareListPanel.AutoScroll = false;
        }

        /// <summary>
        /// Draws a light gray border around each SELECT label so that it looks like a button.
        /// </summary>
        private void labelSelect_Paint(object sender, PaintEventArgs e)
        {
            Label c = sender as Label;
            ControlPaint.DrawBorder(e.Graphics,
                                    c.DisplayRectangle,
                                    Color.LightGray,
                                    ButtonBorderStyle.Solid);
        }

        /// <summary>
        /// Asks the shell for a special folder path using a 260-character buffer, the classic
        /// Windows path limit.
        /// </summary>
        private string GetSystemDirectory()
        {
            StringBuilder builder = new StringBuilder(260);
            SHGetSpecialFolderPath(IntPtr.Zero, builder, 0x29, false);
            return builder.ToString();
        }

        /// <summary>
        /// Start-up sequence. It checks the updater version, chooses StartDomain and the tester
        /// mode, fills the admin project list, draws the instruction text and wires the timers and
        /// client events. The list download is started last, and the rest of the flow continues in
        /// clientList_DownloadFileCompleted.
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {
            //Check new version
            try
            {
                // The server returns a plain integer. Any failure, such as no network or text that
                // is not a number, is swallowed by the empty catch so that start-up carries on.
                string LatestVersion = new WebClient().DownloadString("http://www.flash-vendor.example/Firmware/UpdaterLatestVersion.txt");
                if (int.Parse(LatestVersion) > CurrentVersion)
                {
                    FlexibleMessageBox.MAX_HEIGHT_FACTOR = 0.9;
                    FlexibleMessageBox.Show("A latest Minotia updater is now available!\r\nhttps://www.flash-vendor.example/downloads.html", "Caution!", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch 
            {

            }

            WindowsPath = Environment.GetEnvironmentVariable("SystemRoot");
            SystemDir = GetSystemDirectory();
            // Ends in a backslash so that file names can be appended directly.
            ApplicationFolder = Application.StartupPath + @"\";

            //Read the domain options
            if (File.Exists("Domainlist.inc"))
            {
                // Fixed room for 20 entries; a file with more usable lines would throw when the
                // 21st is stored.
                DomainInfo[] Domainlist = new DomainInfo[20];

                using (StreamReader mydata = new StreamReader("Domainlist.inc"))
                {
                    string[] DomainArray = mydata.ReadToEnd().Split('\n');
                    int defIndex = 0;
                    //Ignore the comment and space line
                    for (int i = 0; i < DomainArray.Count(); i++)
                    {
                        // Skips comment lines starting with ; and blank lines. Every other line
                        // must hold a colon, because IndexOf would return -1 and Remove would
                        // throw.
                        if ((DomainArray[i].IndexOf(";") != 0) && (DomainArray[i] != "") && (DomainArray[i] != "\r"))
                        {
                            Domainlist[defIndex] = new DomainInfo();
                            // Example: "Default: base/ \r" gives the Country "Default" and, after
                            // spaces and the CR are removed, the Domain "base/".
                            Domainlist[defIndex].Country = DomainArray[i].Remove(DomainArray[i].IndexOf(":"));
                            Domainlist[defIndex].Domain = DomainArray[i].Remove(0, DomainArray[i].IndexOf(":") + 1);
                            Domainlist[defIndex].Domain = Domainlist[defIndex].Domain.Replace(" ", "").Replace("\r", "");
                            defIndex++;
                        }
                    }
                    Array.Resize<DomainInfo>(ref Domainlist, defIndex);
                }

                // Compared with each Country, for example "United States".
                string mlocation = RegionInfo.CurrentRegion.EnglishName;
                bool defaultFound = false;
                // LOCALABS or LOCALREL wins at once and sets LocalMode, and a Country equal to the
                // current region also ends the loop. A Default entry is remembered but the loop
                // goes on. Before any Default is seen, each other entry overwrites StartDomain. So
                // [A, Default, B] picks Default, [A, B] picks B, and [Default, region] picks the
                // region.
                foreach (DomainInfo domain in Domainlist)
                {
                    if (domain.Country.ToUpper() == "LOCALABS")
                    {
                        StartDomain = domain.Domain;
                        toolTip1.SetToolTip(label5, "Server location: " + domain.Country);
                        LocalMode = true;
                        break;
                    }

                    if (domain.Country.ToUpper() == "LOCALREL")
                    {
                        // LOCALREL makes StartDomain a path under the application folder, so later
                        // downloads read from the local file system through a file Uri.
                        StartDomain = ApplicationFolder + domain.Domain;
                        toolTip1.SetToolTip(label5, "Server location: " + domain.Country);

                        LocalMode = true;
                        break;
                    }
                    if (domain.Country == mlocation)
                    {
                        StartDomain = domain.Domain;
                        toolTip1.SetToolTip(label5, "Server location: " + domain.Country);
                        break;
                    }
                    else if (domain.Country == "Default")
                    {
                        StartDomain = domain.Domain;
                        toolTip1.SetToolTip(label5, "Server location: " + domain.Country);
                        defaultFound = true;
                    }
                    else if (!defaultFound) {
                        StartDomain = domain.Domain;
                        toolTip1.SetToolTip(label5, "Server location: " + domain.Country);
                    }
                }

            }
            toolTip1.AutoPopDelay = 2000;
            toolTip1.InitialDelay = 500;
            toolTip1.ReshowDelay = 500;
            toolTip1.ShowAlways = true;

            CurrentProgress = 0;

            labelExtra.Text = "";


            //list admin project
            comboProject.Items.Add("V6");
            comboProject.Items.Add("V6II");
            comboProject.Items.Add("V6II TTL");
            comboProject.Items.Add("V6IIS");
            comboProject.Items.Add("V6IIS TTL");
            comboProject.Items.Add("RF60");
            comboProject.Items.Add("RF60X");
            // The order of these seven items must match the seven paths in btnBurnProject_Click,
            // which is indexed by SelectedIndex.
            comboProject.SelectedIndex = 0;


            LocalFirmwareList = ApplicationFolder +  "FirmwareLists.txt";

            //Add checking admin password
            if (LocalMode)
            {
                // Local mode fixes Domain to StartDomain and hides both the admin box and the
                // tester radios.
                Domain = StartDomain;
                gpBoxAdmin.Visible = false;
                labelExtra.Text = "LOCAL MODE: " + StartDomain;
                labelExtra.ForeColor = Color.LightSkyBlue;
                labelExtra.Enabled = true;
                labelExtra.Visible = true;
                panelUser.Visible = false;
            }
            else if (File.Exists(ApplicationFolder + "AdminMode.cfg"))
            {
                // Base64-decodes the first line and compares it with three fixed phrases to choose
                // the mode; any other text behaves like normal mode. A line that is not Base64, or
                // an empty file, throws out of Form1_Load.
                StreamReader myFile = new StreamReader(ApplicationFolder + "AdminMode.cfg");
                string data = System.Text.Encoding.Default.GetString(Convert.FromBase64String(myFile.ReadLine()));
                myFile.Close();
                if (data == "Minotia Updater Super User")
                {
                    gpBoxAdmin.Visible = true;
                    panelUser.Visible = true;
                    labelExtra.Text = "FOR SUPER USER";
                    labelExtra.Visible = true;
                    Domain = StartDomain + "AlphaTester/";
                    // Checking this radio raises its CheckedChanged event, which runs
                    // Reload_FirmwareList right away. That sets the reloading guard, so the call
                    // at the end of Form1_Load returns at once and this download is the one that
                    // completes.
                    radioAlpha.Checked = true;
                }
                else if (data == "Minotia Updater Internal Test")
                {
                    gpBoxAdmin.Visible = false;
                    panelUser.Visible = true;
                    labelExtra.Text = "FOR INTERNAL TEST";
                    labelExtra.Visible = true;
                    Domain = StartDomain + "AlphaTester/";
                    // Same immediate list reload as in the super user branch, against the
                    // AlphaTester folder.
                    radioAlpha.Checked = true;
                }
                else if (data == "Minotia Updater Beta Tester")
                {
                    gpBoxAdmin.Visible = false;
                    
                    panelUser.Visible = true;
                    labelExtra.Text = "FOR BETA TESTER";
                    labelExtra.Visible = true;
                    Domain = StartDomain + "BetaTester/";
                    // Triggers the reload against the BetaTester folder, and the Internal Test
                    // radio is then hidden.
                    radioBeta.Checked = true;
                    radioAlpha.Visible = false;
                }
                else
                {
                    Domain = StartDomain;
                    gpBoxAdmin.Visible = false;
                    labelExtra.Text = "";
                    labelExtra.Visible = false;
                    panelUser.Visible = false;
                }
            }
            else
            {
                Domain = StartDomain;
                gpBoxAdmin.Visible = false;
                labelExtra.Text = "";
                labelExtra.Visible = false;
                panelUser.Visible = false;

            }

            LinkLabel.Link link = new LinkLabel.Link();
            link.LinkData = "http://www.flash-vendor.example/community/categories/v6-announcements-and-faq";
            this.linkLabel1.Links.Add(link);
            
            // Passing false truncates Updater.log, so each run starts a fresh log.
            WriteLog(DateTime.Now.ToString() + ": Updater start up", false);
            pbar1.Value = 0;
            labelFileName.Text = "";
            labelDate.Text = "";
            labelConnect.ForeColor = Color.FromArgb(255, 0, 155, 255);
            labelStatus.ForeColor =  Color.FromArgb(255, 0, 155, 255);
            pbar1.ForeColor = Color.FromArgb(255, 0, 155, 255);


            Opacity = 1.0;
            TimeOpacity.Interval = 50;
            TimeOpacity.Start();

            labelUpdaterVersion.ForeColor = Color.FromArgb(100,160,160,160);



            Font SpecialChar = new Font("Courier New", 12, FontStyle.Bold, GraphicsUnit.Pixel);
            Font NormalChar = new Font("Arial", 12, FontStyle.Bold, GraphicsUnit.Pixel);
            this.Instruction.Multiline = true;
            this.Instruction.Size = new Size(550, 103);
            this.Instruction.Location = new Point(55, 202);
            this.Instruction.Clear();
            this.Instruction.ForeColor = Color.FromArgb(100, 150, 150, 150);

            // RichTextBox builds mixed-font text by setting SelectionFont and then SelectedText,
            // which inserts at the caret in that font. Each pair must stay in this order.
            this.Instruction.SelectionFont = NormalChar;
            this.Instruction.SelectedText = "Please follow the steps below:\r\n\r\n";
            this.Instruction.SelectionFont = SpecialChar;
            this.Instruction.SelectedText = "1) ";
            this.Instruction.SelectionFont = NormalChar;
            this.Instruction.SelectedText = "Switch off and remove the batteries from your Minotia device.\r\n";
            this.Instruction.SelectionFont = SpecialChar;
            this.Instruction.SelectedText = "2) ";
            this.Instruction.SelectionFont = NormalChar;
            this.Instruction.SelectedText = "Connect the device to your PC with a compatible USB cable.\r\n";
            this.Instruction.SelectionFont = SpecialChar;
            this.Instruction.SelectedText = "3) ";
            this.Instruction.SelectionFont = NormalChar;
            this.Instruction.SelectedText = "V6 series: Press and hold the MENU button and switch on to either TX or RX mode.\r\n";
            this.Instruction.SelectionFont = SpecialChar;
            this.Instruction.SelectedText = "   ";
            this.Instruction.SelectionFont = NormalChar;
            this.Instruction.SelectedText = "RF60 series: Keep it in the OFF position.";

            this.Instruction.ReadOnly = true;
            this.Instruction.BringToFront();



            // A one-shot 10 s reminder from the designer settings. If no device connects before it
            // fires, its tick switches to the instruction text.
            timerReminder.Start();
            timerReminder.Enabled = true;
            // Starts on the ready screen with the update button tied to USBConnected, which is
            // still false here.
            ShowFirmwareReady();


            timerProgress.Interval = 100;
            // Tick and exit handlers are attached once here; attaching them again would run each
            // handler several times per event.
            timerProgress.Tick += new EventHandler(timerProgress_Tick);
            // Deletes Buffer.tmp and the downloaded list when the process exits by any route that
            // raises ProcessExit.
            AppDomain.CurrentDomain.ProcessExit += new EventHandler(OnProcessExit);
            TimeOpacity.Tick += new EventHandler(TimeOpacity_Tick);
            TimeBurning.Tick += new EventHandler(TimeBurning_Tick);

            SetupFirmwarePanel();

            pbar1.Value = 0;
            labelConnect.Text = "Connecting to server...";
            clientList.DownloadProgressChanged += client_DownloadProgressChanged;
            clientList.DownloadFileCompleted += clientList_DownloadFileCompleted;
            // Starts the first list download, unless a radio change earlier in this method has
            // already started one.
            Reload_FirmwareList();
        }

        void clientList_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            // Cleared before anything else so that a failed download still allows a retry from the
            // radio buttons.
            ReloadingFirmwareList = false;

            // On error nothing below runs, so neither the device watcher nor GeneralTimer's
            // handler is attached by this completion.
            if (e.Error != null)
            {
                WriteLog(DateTime.Now.ToString() + ": " + e.Error.ToString(), true);
                this.labelConnect.Text = "Server is offline";
                return;
            }

            this.labelConnect.Text = "Download completed";
            V6II_SelectPanel.Visible = true;
            Application.DoEvents();

            string[] content;
            using (StreamReader mydata = new StreamReader(LocalFirmwareList))
            {
                var s = mydata.ReadToEnd();
                // Splitting on the line feed alone leaves any trailing carriage return on each
                // line. The CRC parse tolerates it, because HexNumber allows trailing white space.
                content = s.Split('\n');

            }

            FirmwareRAWLists = new FirmwareInfo[content.Count()];

            int k = 0;
            for (int i = 0; i < content.Count(); i++)
            {
                if (content[i] == null)
                {
                    Array.Resize<FirmwareInfo>(ref FirmwareRAWLists, k);
                    break;
                }
                if ((content[i] != "") && (content[i].IndexOf(";") != 0))//not empty or comment
                {
                    // A CRC32:0x line belongs to the entry just above it: "CRC32:0x00AB12CD" sets
                    // that entry's CRC32 to 0xAB12CD. Such a line must never come before the first
                    // entry.
                    if (content[i].Contains("CRC32:0x"))
                    {
                        content[i] = content[i].Replace("CRC32:0x", "");
                        this.FirmwareRAWLists[k - 1].CRC32 = UInt32.Parse(content[i], System.Globalization.NumberStyles.HexNumber);
                    }
                    else
                    {
                        FirmwareRAWLists[k] = new FirmwareInfo();
                        // Other lines are "ProductName,Version,ReleaseDate" and need at least
                        // three comma-separated fields.
                        string[] data = content[i].Split(',');
                        FirmwareRAWLists[k].ProductName = data[0];
                        FirmwareRAWLists[k].Version = data[1];
                        // V6II entries get a brand Type from the first code found in the version,
                        // in the order tested, and otherwise MULTI-BRAND-HSS. The other products
                        // get a fixed Type, and unknown names become V6_128K. These Type strings
                        // are what SetupFirmwareDetails filters on, using either a button Name or
                        // USB_ProductName.
                        if (FirmwareRAWLists[k].ProductName == "MinotiaV6II")
                        {
                            if (FirmwareRAWLists[k].Version.Contains("CAN"))
                                FirmwareRAWLists[k].Type = "CAN-TTL";
                            else if (FirmwareRAWLists[k].Version.Contains("NIK"))
                                FirmwareRAWLists[k].Type = "NIK-TTL";
                            else if (FirmwareRAWLists[k].Version.Contains("OLY"))
                                FirmwareRAWLists[k].Type = "OLY-TTL";
                            else if (FirmwareRAWLists[k].Version.Contains("PEN"))
                                FirmwareRAWLists[k].Type = "PEN-TTL";
                            else if (FirmwareRAWLists[k].Version.Contains("FUJ"))
                                FirmwareRAWLists[k].Type = "FUJ-TTL";
                            else if (FirmwareRAWLists[k].Version.Contains("SIG"))
                                FirmwareRAWLists[k].Type = "SIG-TTL";
                            else if (FirmwareRAWLists[k].Version.Contains("HAS"))
                                FirmwareRAWLists[k].Type = "HAS-TTL";
                            else
                                FirmwareRAWLists[k].Type = "MULTI-BRAND-HSS";
                        }
                        else if (FirmwareRAWLists[k].ProductName == "MinotiaV6IIS")
                        {
                            FirmwareRAWLists[k].Type = "V6IIS";
                        }
                        else if (FirmwareRAWLists[k].ProductName == "MinotiaRF60X")
                        {
                            FirmwareRAWLists[k].Type = "RF60X";
                        }
                        else if (FirmwareRAWLists[k].ProductName == "MinotiaRF60")
                        {
                            FirmwareRAWLists[k].Type = "RF60";
                        }
                        else
                        {
                            FirmwareRAWLists[k].Type = "V6_128K";
                        }
                        FirmwareRAWLists[k].ReleaseDate = data[2];

                        DateTime tempDate;
                        // Dates must read as day/month/four-digit year. Anything else gets
                        // DateTime(0) and therefore sorts last.
                        if (DateTime.TryParseExact(data[2], "d/M/yyyy", null, DateTimeStyles.None, out tempDate))
                            FirmwareRAWLists[k].ReleaseDateDT = tempDate;
                        else
                            FirmwareRAWLists[k].ReleaseDateDT = new DateTime(0);


                        k++;
                    }
                }
            }
            // Trims the unused slots left by comment lines and CRC lines.
            Array.Resize<FirmwareInfo>(ref FirmwareRAWLists, k);

            // Sort the table by Release Date
            FirmwareInfo tempFI;
            // Swaps whenever entry i is later than entry j, scanning all j for each i, which
            // leaves the array newest first. Dates 1, 3, 2 become 3, 1, 2 at i = 1 and 3, 2, 1 at
            // i = 2.
            for (int i = 0; i < FirmwareRAWLists.Count(); i++)
            {
                for (int j = 0; j < FirmwareRAWLists.Count(); j++)
                {
                    if (DateTime.Compare(FirmwareRAWLists[i].ReleaseDateDT, FirmwareRAWLists[j].ReleaseDateDT) > 0)
                    {
                        tempFI = FirmwareRAWLists[i];
                        FirmwareRAWLists[i] = FirmwareRAWLists[j];
                        FirmwareRAWLists[j] = tempFI;
                    }
                }
            }

            // The system buttons are enabled from the new list, so the select panel is rebuilt
            // after parsing.
            ReadyAndDrawV6II_SelectPanel();
            // The list is now in memory, so the downloaded file and any old buffer file are
            // deleted.
            TryRestoreFile();

            // The watcher is (re)started only after a successful parse. The explicit
            // CheckMinotiaUSBDevice at the end catches a device that was already plugged in.
            string queryString = "SELECT * FROM Win32_DeviceChangeEvent where EventType = 1 or EventType = 2";
            if (watcher != null)
                watcher.Stop();
            watcher = new ManagementEventWatcher();
            WqlEventQuery query = new WqlEventQuery(queryString);
           
            watcher.EventArrived += new EventArrivedEventHandler(m_mewWatcher_EventArrived);
            watcher.Query = query;
            watcher.Start();

            // Reload_FirmwareList set 2; turning it into 1 here makes the next GeneralTimer tick
            // rebuild the screens even without a USB change.
            if (ForceUpdateList == 2)
                ForceUpdateList = 1;

            GeneralTimer.Interval = 100;
            GeneralTimer.Tick += new EventHandler(GeneralTimer_Tick);
            GeneralTimer.Enabled = true;

            // The update button stays off until a firmware file is ready and a device is
            // connected.
            btnUpdate.Enabled = false;

            // The initial scan raises USBDeviceChanged if a device is already present.
            CheckMinotiaUSBDevice();
        }



        /// <summary>
        /// Shows the connection steps and hides the other overlays and the firmware labels.
        /// </summary>
        private void ShowInstruction()
        {
            V6II_SelectPanel.Visible = false;
            FirmwarePanel.Visible = false;
            Instruction.Visible = true;
            Instruction.BringToFront();
            btnReturn.Visible = false;
            btnUpdate.Enabled = false;

            labelFileName.Visible = labelDate.Visible = label2.Visible = label3.Visible = false;
            Scn = Screen.Instructions;
        }

        /// <summary>
        /// Shows the V6II system choice; the firmware labels and the update button stay hidden
        /// until a firmware is chosen.
        /// </summary>
        private void ShowSelectPanel()
        {
            V6II_SelectPanel.Visible = true;
            V6II_SelectPanel.BringToFront();
            FirmwarePanel.Visible = false;
            Instruction.Visible = false;
            btnReturn.Visible = false;
            btnUpdate.Enabled = false;

            labelFileName.Visible = labelDate.Visible = label2.Visible = label3.Visible = false;
            Scn = Screen.SystemLists;
        }

        /// <summary>
        /// The return button is shown only for V6II, so that the user can go back to the system
        /// choice.
        /// </summary>
        private void ShowFirmwareTable()
        {
            FirmwarePanel.Visible = true;
            FirmwarePanel.BringToFront();
            V6II_SelectPanel.Visible = false;
            Instruction.Visible = false;
            if (CurrentDevice.ProductID == "V6II")
                btnReturn.Visible = true;
            else
                btnReturn.Visible = false;
            btnReturn.BringToFront();
            btnUpdate.Enabled = false;

            labelFileName.Visible = labelDate.Visible = label2.Visible = label3.Visible = false;
            Scn = Screen.FirmwareLists;
        }

        /// <summary>
        /// The update and return buttons both follow USBConnected, so with no device neither can be
        /// used.
        /// </summary>
        private void ShowFirmwareReady()
        {
            FirmwarePanel.Visible = false;
            V6II_SelectPanel.Visible = false;
            Instruction.Visible = false;
            btnReturn.Visible = btnUpdate.Enabled = USBConnected;
            btnReturn.BringToFront();

            labelFileName.Visible = labelDate.Visible = label2.Visible = label3.Visible = true;
            Scn = Screen.FirmwareReady;
        }
        
        /// <summary>
        /// Runs every 100 ms on the UI thread and acts only on a USB edge or a forced reload,
        /// clearing both triggers first. A disconnect resets the screen and restarts the reminder.
        /// A connect selects CurrentDevice and then shows the V6II system choice, the filtered
        /// firmware table, or the ready screen.
        /// </summary>
        void GeneralTimer_Tick(object sender, EventArgs e)
        {
            if ((USBDeviceChanged) || (ForceUpdateList == 1))
            {
                USBDeviceChanged = false;
                ForceUpdateList = 0;
                if (!USBConnected)
                {
                    btnLoadDebugFirmware.Enabled = btnBurnProject.Enabled = false;
                    labelConnect.Text = "No device connected";
                    linkLabel1.Visible = false;
                    ShowFirmwareReady();
                    WriteLog(DateTime.Now.ToString() + ": Device disconnected", true);
                    timerReminder.Start();
                    return;
                }//end if
                else
                {

                    btnLoadDebugFirmware.Enabled = btnBurnProject.Enabled = true;
                    timerReminder.Stop();

                    labelConnect.Text = "Connected";
                    // Also called for its side effect: when the HID helper file is missing,
                    // IsHIDDriverExist changes labelConnect and shows the help link.
                    if ((USB_Protocol == "HID") && (IsHIDDriverExist()))
                        strVIDPID = "-v0x" + USB_VID.ToString("x4") + " -p0x" + USB_PID.ToString("x4");


                    labelStatus.Text = "";

                    btnUpdate.Enabled = true;
                    // If no row matches, the loop ends with CurrentDevice on the last row it
                    // visited.
                    foreach (MyDevice device in USB_Devices)
                    {
                        CurrentDevice = device;
                        if ((CurrentDevice.DriverType == USB_Protocol) &&
                            (CurrentDevice.LocalName == USB_ProductName))
                        {
                            break;
                        }
                    }

                    WriteLog(DateTime.Now.ToString() + ": " + USB_ProductName + " Connected", true);

                    if (USB_ProductName == "V6II")
                    {
                        Instruction.Visible = FirmwarePanel.Visible = V6II_SelectPanel.Visible = false;
                        // Recomputed on every connect, so a .fir file changed on disk since
                        // download no longer matches the recorded CRC.
                        int CRC32 = getFirFileCRC(LocalFirmwareFile);
                        // The choice is shown again when nothing has been downloaded yet, when the
                        // file on disk differs, or when a different product was plugged in.
                        // Replugging the same V6II after a good download goes straight to the
                        // ready screen.
                        if ((LocalFirmwareFile == null) || (LocalFirmwareInfo.CRC32 != CRC32) || (PreviousInsertedDevice != USB_ProductName))
                        {
                            PreviousInsertedDevice = USB_ProductName;
                            ShowSelectPanel();
                        }
                        else
                        {
                            ShowFirmwareReady();
                        }
                    }
                    else
                    {
                        Instruction.Visible = V6II_SelectPanel.Visible = false;
                        int CRC32 = getFirFileCRC(LocalFirmwareFile);
                        if ((LocalFirmwareFile == null) || (LocalFirmwareInfo.CRC32 != CRC32) || (PreviousInsertedDevice != USB_ProductName))
                        {
                            PreviousInsertedDevice = USB_ProductName;
                            // Non-V6II products list the entries whose Type equals the decoded
                            // product name.
                            SetupFirmwareDetails(USB_ProductName);
                            GenerateTableByFirmwaresDetails();
                            ShowFirmwareTable();
                        }
                        else
                        {
                            ShowFirmwareReady();
                        }
                    }

                }//end else

            }

        }

        /// <summary>
        /// Removes the buffer and list files from the current directory. Failures are printed
        /// rather than thrown, so it is safe to call from the exit paths. It is static so that the
        /// ProcessExit handler can use it.
        /// </summary>
        private static void TryRestoreFile()
        {
            if (File.Exists("Buffer.tmp"))
            {
                try
                {
                    File.Delete("Buffer.tmp");
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }

            }

            if (File.Exists("FirmwareLists.txt"))
            {
                try
                {
                    File.Delete("FirmwareLists.txt");
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }

            }
        }

        private static void OnProcessExit(object sender, EventArgs e)
        {
            TryRestoreFile();
        }

        /// <summary>
        /// The two images give the picture-box button its hover effect; MouseHover sets the
        /// highlighted one.
        /// </summary>
        private void pictureBox1_MouseLeave(object sender, EventArgs e)
        {
            btnUpdate.Image = Resources.UPDATE1_R02;
        }

        private void labelExit_MouseHover(object sender, EventArgs e)
        {
            labelExit.ForeColor = Color.FromArgb(255, 0, 155, 255);
        }

        private void labelExit_MouseLeave(object sender, EventArgs e)
        {
            labelExit.ForeColor = Color.Silver;
        }

        private void labelSelect_MouseHover(object sender, EventArgs e)
        {
            Label s = sender as Label;
            if (s != null)
                s.ForeColor = Color.FromArgb(255, 0, 155, 255);
        }

        private void labelSelect_MouseLeave(object sender, EventArgs e)
        {
            Label s = sender as Label;
            if (s != null)
                s.ForeColor = Color.Black;
        }

        private void labelContactUS_MouseHover(object sender, EventArgs e)
        {
            labelContactUS.ForeColor = Color.FromArgb(255, 0, 155, 255);
        }

        private void labelContactUS_MouseLeave(object sender, EventArgs e)
        {
            labelContactUS.ForeColor = Color.Silver;
        }

        /// <summary>
        /// btnUpdate is a PictureBox, and setting Enabled to false is what blocks this click.
        /// </summary>
        private void pictureBox1_Click(object sender, EventArgs e)
        {
            UpdateFirmware();


        }

        /// <summary>
        /// Opens the default mail handler through the shell.
        /// </summary>
        private void labelContactUS_Click(object sender, EventArgs e)
        {
            System.Diagnostics.Process.Start("mailto:info@flash-vendor.example");
        }

        /// <summary>
        /// The form has no border, so this label is its exit. It stops device events, deletes the
        /// temporary files and logs before exiting.
        /// </summary>
        private void labelExit_Click(object sender, EventArgs e)
        {
            if (watcher != null)
                watcher.Stop();
            TryRestoreFile();
            WriteLog(DateTime.Now.ToString() + ": Application Exit", true);
            Application.Exit();
        }

        private void pictureBox1_MouseHover(object sender, EventArgs e)
        {
            btnUpdate.Image = Resources.UPDATE2_R02;
        }

        /// <summary>
        /// Flashes Buffer.tmp onto CurrentDevice and blocks the UI apart from DoEvents. The order
        /// is: disable controls, stop the watcher, erase for DFU, burn, then classify the helper
        /// text into a failure code or success, restore the state and restart the watcher.
        /// </summary>
        private void UpdateFirmware()
        {
            string RunStatus;
            btnUpdate.Enabled = btnReturn.Visible = false;

            labelExit.Enabled = false;
            labelContactUS.Enabled = false;

            pbar1.Value = 0;

            // Flashing resets the device, which would raise device events in the middle of the
            // update, so events are paused until the end.
            if (watcher != null)
                watcher.Stop();

            CurrentState = State.Programming;
            labelStatus.Text = "Updating: Do not unplug the Minotia device";
            timerProgress.Start();
            RunStatus = "";

            // DFU targets are erased first, with a 400 ms pause before the flash command.
            if (CurrentDevice.DriverType == "DFU")
            {
                RunStatus += Execute(CurrentDevice.LocalName, "erase --force");
                System.Threading.Thread.Sleep(400);
            }

            // Buffer.tmp must already hold the image, written by DecryptFile on download or
            // selection or by CloneDebugFile in admin mode.
            RunStatus += BurnFirmware();
            tbAdmin.Text = RunStatus;
            // Marks the device as gone so that the next scan treats the re-enumerated device as a
            // new connection and raises the change flag.
            USBConnected = false;

            // The DFU "loader" marker is checked before any other marker and always gives code 12.
            if ((CurrentDevice.DriverType == "DFU") && (RunStatus.IndexOf("loader") >= 0))
            {
                timerProgress.Stop();

                ErrorCode = 12;
                labelStatus.Text = "Error: Update failed, Error code " + ErrorCode.ToString();
                CurrentState = State.DetectMCU;

                WriteLog(DateTime.Now.ToString() + ": " + RunStatus, true);
                ShowFirmwareReady();
                timerReminder.Start();
            }
            else if ((RunStatus.IndexOf("Error while flashing") >= 0) ||
                ((CurrentDevice.DriverType == "DFU") && (RunStatus.IndexOf("write error") >= 0)) ||
                ((CurrentDevice.DriverType == "HID") && (RunStatus.IndexOf("Failed to write") >= 0)) ||
                ((RunStatus.IndexOf("Target MCU is wrong type") >= 0)) ||
                ((CurrentDevice.DriverType == "HID") && (RunStatus.IndexOf("CRC does not match") >= 0)))
            {

                // When several markers appear, the first test here decides the code. HID output
                // containing both "CRC does not match" and "Target MCU is wrong type" gives 99,
                // and the timeout text gives 43.
                if (RunStatus.IndexOf("Error while flashing") >= 0)
                    ErrorCode = 43;
                else if (((CurrentDevice.DriverType == "DFU") && (RunStatus.IndexOf("write error") >= 0)))
                    ErrorCode = 47;
                else if (((CurrentDevice.DriverType == "HID") && (RunStatus.IndexOf("Failed to write") >= 0)))
                    ErrorCode = 52;
                else if ((CurrentDevice.DriverType == "HID") && (RunStatus.IndexOf("CRC does not match") >= 0))
                    ErrorCode = 99;
                else if ((RunStatus.IndexOf("Target MCU is wrong type") >= 0))
                    ErrorCode = 76;

                timerProgress.Stop();
                pbar1.Value = 0;
                labelConnect.Text = "No device connected";

                

                labelStatus.Text = "Error: Update failed, Error code " + ErrorCode.ToString();
                tbAdmin.Text += "Disconnected\r\n";
                CurrentState = State.DetectMCU;
                btnLoadDebugFirmware.Enabled = btnBurnProject.Enabled = false;
                WriteLog(DateTime.Now.ToString() + ": " + RunStatus, true);
                ShowFirmwareReady();
                timerReminder.Start();
            }
            else if (((CurrentDevice.DriverType == "DFU") && (RunStatus.IndexOf("Success") > 0)) ||
                (CurrentDevice.DriverType == "HID") && (RunStatus.IndexOf("update complete") >= 0))
            {
                // DFU success needs "Success" after the first character (index above 0), and HID
                // success needs "update complete". DFU devices are then sent a start command.
                ErrorCode = -1;
                pbar1.Value = 100;
                labelConnect.Text = "No device connected";

                if (CurrentDevice.DriverType == "DFU")
                    Execute(CurrentDevice.LocalName, "start");

                labelStatus.Text = "Firmware update completed";
                tbAdmin.Text += "Disconnected\r\n";
                CurrentState = State.DetectMCU;
                btnLoadDebugFirmware.Enabled = btnBurnProject.Enabled = false;
                ShowFirmwareReady();
                timerReminder.Start();
            }


            // Reached on every path, including output that matched none of the three branches.
            CurrentState = State.DetectMCU;
            if (watcher != null)
                watcher.Start();

            labelExit.Enabled = true;
            labelContactUS.Enabled = true;
        }

        private bool Check_URL_Exist(string url)
        {
            bool result = false;
            try
            {
                HttpWebRequest webRequest = HttpWebRequest.Create(url) as HttpWebRequest;
                using (HttpWebResponse response = webRequest.GetResponse() as HttpWebResponse)
                {//Returns TRUE if the Status code == 200
                    result = response.StatusCode == HttpStatusCode.OK;
                }
                return result;
            }
            catch (WebException)
            {//Any exception will returns false.
                return false;
            }
        }

        /// <summary>
        /// Lays out the firmware area: a 553 x 130 panel with a 20 px header table at y = 1 and a
        /// list table at y = 23 that takes the remaining 107 px. It is called at start-up and again
        /// for each system button.
        /// </summary>
        public void SetupFirmwarePanel()
        {


            FirmwarePanel.Visible = false;
            FirmwarePanel.Size = new Size(553, 130);
            FirmwarePanel.Location = new Point(52, 202);
            FirmwarePanel.BackColor = Color.White;
            this.Controls.Add(FirmwarePanel);


            //Header
            FirmwareHeader.Size = new Size(553, 20);
            FirmwareHeader.Location = new Point(0, 1);
            FirmwareHeader.BackColor = Color.White;
            FirmwareHeader.Font = new System.Drawing.Font("Arial", 12, FontStyle.Bold, GraphicsUnit.Pixel);
            FirmwarePanel.Controls.Add(FirmwareHeader);

            FirmwareHeader.Controls.Clear();

            FirmwareHeader.ColumnStyles.Clear();
            FirmwareHeader.RowStyles.Clear();
            FirmwareHeader.ColumnCount = 3;
            FirmwareHeader.RowCount = 2;
            FirmwareHeader.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 150));
            FirmwareHeader.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 120));
            FirmwareHeader.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));

            FirmwareHeader.RowStyles.Add(new RowStyle(SizeType.AutoSize));

            FirmwareListPanel.Location = new Point(0, 23);
            FirmwareListPanel.Size = new Size(553, FirmwarePanel.Height - 23);

            FirmwareListPanel.BackColor = Color.White;
            FirmwareListPanel.AutoScroll = false;
            FirmwareListPanel.Padding = new Padding(0, 0, 20, 0);

            FirmwareListPanel.Font = new System.Drawing.Font("Arial", 12, FontStyle.Bold, GraphicsUnit.Pixel);
            FirmwarePanel.Controls.Add(FirmwareListPanel);
        }

        /// <summary>
        /// The button's Name is a Type string such as CAN-TTL, so the table is filtered straight
        /// from it.
        /// </summary>
        private void btnChooseSystem_Click(object sender, EventArgs e)
        {
            Button b = sender as Button;

            SetupFirmwarePanel();
            SetupFirmwareDetails(b.Name);
            GenerateTableByFirmwaresDetails();
            FirmwarePanel.BringToFront();
            V6II_SelectPanel.Visible = false;
            Instruction.Visible = false;
            ShowFirmwareTable();
        }


    
        /// <summary>
        /// Copies the entries whose Type equals PairName exactly, keeping the newest-first order.
        /// FirmwareRAWLists must already be parsed. For example, "CAN-TTL" keeps only the V6II
        /// entries whose version contains CAN.
        /// </summary>
        private void SetupFirmwareDetails(string PairName)
        {
            int k = 0;
            FirmwaresDetails = new FirmwareInfo[FirmwareRAWLists.Count()];

            for (int i = 0; i < FirmwareRAWLists.Count(); i++)
            {
                if (FirmwareRAWLists[i].Type == PairName)
                {
                    FirmwaresDetails[k++] = FirmwareRAWLists[i];
                }
            }
            Array.Resize<FirmwareInfo>(ref FirmwaresDetails, k);
        }

        BackgroundWorker bgwDL;

        private void WebDownload(string SourceFile, string DestFile)
        {
            pbar1.Value = 0;

            bgwDL = new BackgroundWorker();
            bgwDL.WorkerReportsProgress = true;
            bgwDL.WorkerSupportsCancellation = true;
            bgwDL.DoWork += new DoWorkEventHandler(bgwDL_DoWork);
            bgwDL.ProgressChanged += new ProgressChangedEventHandler(bgwDL_ProgressChanged);
            bgwDL.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgwDL_RunWorkerCompleted);
            bgwDL.RunWorkerAsync(SourceFile + "&" + DestFile);
        }

        void bgwDL_DoWork(object sender, DoWorkEventArgs e)
        {
            string argument = e.Argument as string;
            for (int i = 1; i <= 10; i++)
            {
                if (bgwDL.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }
                System.Threading.Thread.Sleep(500);
                bgwDL.ReportProgress(i * 10);
            }
        }

        void bgwDL_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            pbar1.Value = e.ProgressPercentage;
        }

        void bgwDL_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
        }

        /// <summary>
        /// Shared by the list client and each firmware client. 5000 of 20000 bytes gives 25. The
        /// truncated percentage goes to the bar, and the firmware overlays are hidden while the
        /// download runs.
        /// </summary>
        void client_DownloadProgressChanged(object sender, System.Net.DownloadProgressChangedEventArgs e)
        {
            double bytesIn = e.BytesReceived;
            double totalBytes = e.TotalBytesToReceive;
            double percentage = bytesIn / totalBytes * 100;

            pbar1.Value = int.Parse(Math.Truncate(percentage).ToString());
            V6II_SelectPanel.Visible = false;
            FirmwarePanel.Visible = false;
            btnReturn.Visible = false;
        }

        void client_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {

        }

        /// <summary>
        /// Set when a firmware download starts and cleared when it completes, so extra SELECT
        /// clicks are ignored in between.
        /// </summary>
        bool flagDownloading = false;

        /// <summary>
        /// Splits the label name back into version, CRC and date. When the local .fir already has
        /// the listed CRC it decodes that copy at once; otherwise it downloads prefix + version +
        /// .fir from Domain into a local name built from LocalName.
        /// </summary>
        private void Download_Click(object sender, EventArgs e)
        {
            if (flagDownloading)
                return;

            
            Label s = sender as Label;

            string TempName = s.Name;
            string Version;
            string CRC32;
            string DateString;
            string SourceFile;
            string DestFile;

            // Example: "1.2~1a2b@date" gives the version 1.2, then CRC "1a2b" from the remainder,
            // then the date text.
            Version = TempName.Remove(s.Name.IndexOf("~"));
            TempName = TempName.Remove(0, TempName.IndexOf("~")+1);
            CRC32 = TempName.Remove(TempName.IndexOf("@"));
            DateString = TempName.Remove(0, TempName.IndexOf("@")+1);

            SourceFile = CurrentDevice.FirmwarePrefix + Version + ".fir";
            DestFile = "Minotia" + CurrentDevice.LocalName + ".fir";

            pbar1.Value = 0;
            labelFileName.Text = "";
            labelDate.Text = RephraseDateString(DateString);

            // -1 stands for no local copy or an unreadable one, so it never equals a parsed CRC
            // and a download follows.
            int crc32 = (File.Exists(DestFile) ? getFirFileCRC(DestFile) : -1);


            if ((UInt32.Parse(CRC32, System.Globalization.NumberStyles.HexNumber)) != crc32)
            {
                labelConnect.Text = "Downloading firmware....";
                Application.DoEvents();

                MyWebClient client = new MyWebClient();
                client.DownloadProgressChanged += client_DownloadProgressChanged;
                client.DownloadFileCompleted += new AsyncCompletedEventHandler(DownloadFW_DownloadFileCompleted);
                client.DownloadFileAsync(new Uri(Domain + SourceFile), DestFile);

                flagDownloading = true;
            }
            else
            {
                DecryptFile(DestFile, "Buffer.tmp", true);
                FirmwareVersion = Version;
                string ProductionName = "Minotia " + USB_ProductName + " Ver. " + FirmwareVersion;
                // V6IIS is tested first because it contains V6II; the reverse order would turn it
                // into "V6 IIS" instead of "V6 IIs".
                if (ProductionName.Contains("V6IIS"))
                    ProductionName = ProductionName.Replace("V6IIS", "V6 IIs");
                else if (ProductionName.Contains("V6II"))
                    ProductionName = ProductionName.Replace("V6II", "V6 II");

                labelFileName.Text = ProductionName;
                labelDate.Text = RephraseDateString((Finfo.ReleaseDate == "")?DateString:Finfo.ReleaseDate);

                
                ShowFirmwareReady();


            }
        }

        /// <summary>
        /// On error it shows a 404 message or the first 20 characters of the error text. On success
        /// it records the file path and CRC for GeneralTimer_Tick, writes the payload to Buffer.tmp
        /// and shows the firmware name. The download went to a relative path while this reads under
        /// ApplicationFolder, so the two must be the same directory.
        /// </summary>
        void DownloadFW_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {

            flagDownloading = false;
            string ProductName = "";
            if (e.Error != null)
            {
                if (e.Error.ToString().Contains("404"))
                    labelConnect.Text = "Error 404 - File not found";

                else
                    labelConnect.Text = e.Error.ToString().Remove(20);

                WriteLog(DateTime.Now.ToString() + ": " + e.Error.ToString(), true);
            }
            else
            {
                LocalFirmwareFile = ApplicationFolder + "Minotia" + CurrentDevice.LocalName + ".fir";
                LocalFirmwareInfo.CRC32 = getFirFileCRC(LocalFirmwareFile);
                // A checksum failure clears LocalFirmwareFile, so the next connect shows the list
                // again instead of the ready screen.
                if (DecryptFile(LocalFirmwareFile, "Buffer.tmp", true) == -1)
                {
                    LocalFirmwareFile = null;
                    labelConnect.Text = "Firmware file is corrupted, please check latest firmware online";
                    return;
                }
                
                ProductName = Finfo.ProductName;
                FirmwareVersion = Finfo.Version;
                ProductName = ProductName + " Ver. " + FirmwareVersion;
                if (ProductName.Contains("V6IIS"))
                    ProductName = ProductName.Replace("V6IIS", "V6 IIs");
                else if (ProductName.Contains("V6II"))
                    ProductName = ProductName.Replace("V6II", "V6 II");
                labelFileName.Text = ProductName;
                labelDate.Text = RephraseDateString(Finfo.ReleaseDate);
                ShowFirmwareReady();
                // The update is enabled only if a device is still connected when the download
                // finishes.
                if (USBConnected)
                {
                    labelConnect.Text = "Connected";
                    labelStatus.Text = "";
                    btnUpdate.Enabled = true;
                    btnLoadDebugFirmware.Enabled = true;
                }
                else
                {
                    labelConnect.Text = "No device connected";
                    btnUpdate.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Turns day/month/year text into en-US "dd MMM yyyy": day 5, month 3 gives "05 Mar"
        /// followed by the year. Text that does not parse is returned unchanged.
        /// </summary>
        private string RephraseDateString(string DateStr)
        {
            DateTime releaseDate;
            if (DateTime.TryParseExact(DateStr, "d/M/yyyy", null, DateTimeStyles.None, out releaseDate))
                return releaseDate.ToString("dd MMM yyyy", CultureInfo.CreateSpecificCulture("en-US"));
            return DateStr;
        }

        /// <summary>
        /// Admin path: the chosen hex file is copied into Buffer.tmp as it is, without decoding,
        /// and flashed at once. Cancelling the dialog changes nothing.
        /// </summary>
        private void btnLoadDebugFirmware_Click(object sender, EventArgs e)
        {//Load Firmware file for a Debug mode.

            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Filter = "hex files (*.hex)|*.hex";
            ofd.Title = "Select a save file";

            if (ofd.ShowDialog() == DialogResult.OK)
            {

                string TargetHexFile = ofd.FileName;
                DebugHexFile = TargetHexFile;
                CloneDebugFile(TargetHexFile);
                //Copy the file to temp location
                labelFileName.Text = Path.GetFileName(TargetHexFile);
                labelDate.Text = DateTime.Today.ToShortDateString();
                Application.DoEvents();
                UpdateFirmware();
            }
        }

        /// <summary>
        /// Overwrites Buffer.tmp in the startup folder with a raw copy of the given file.
        /// </summary>
        private void CloneDebugFile(string DebugFile)
        {
            string DstDebugFile = Path.Combine(Application.StartupPath, "Buffer.tmp");
            File.Copy(DebugFile, DstDebugFile, true);
        }

        private void btnDismiss_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Adds 1.5 per tick while the result stays below 100, so from 0 it stops at 99 after 66
        /// ticks; UpdateFirmware sets the bar to 100 only on success.
        /// </summary>
        private void timerProgress_Tick(object sender, EventArgs e)
        {
            if (CurrentState == State.Programming)
            {
                if ((pbar1.Value + 1.5) < 100)
                    pbar1.Value += 1.5f;
                else
                    timerProgress.Stop();
            }
        }

        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            WriteLog(DateTime.Now.ToString() + ": Updater quit", true);
        }

        private bool IsDFUDriverExist(string DeviceName)
        {

            if (File.Exists(SystemDir + "\\libusb0.dll") &&
                File.Exists("Minotia-DFU.dll") &&
                Execute(DeviceName, "get id1").IndexOf("Device boot ID") >= 0)
            {
                linkLabel1.Visible = false;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only checks that the HID helper file is present in the current directory. When it is
        /// missing, the status text and help link are set and false is returned.
        /// </summary>
        private bool IsHIDDriverExist()
        {

            if (File.Exists("Minotia-HID.dll"))
            {
                linkLabel1.Visible = false;
                return true;
            }

            labelConnect.Text = "Minotia-HID.dll is missing";
            linkLabel1.Links[0].LinkData = "http://www.flash-vendor.example/community/discussion/856/what-does-hid-dll-missing-means-during-firmware-update";
            linkLabel1.Visible = true;
            return false;
        }

        private void Form1_FormClosed(object sender, FormClosedEventArgs e)
        {
            WriteLog(DateTime.Now.ToString() + ": Form closed", true);
        }

        /// <summary>
        /// Opens the LinkData of the first link through the shell.
        /// </summary>
        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            System.Diagnostics.Process.Start(linkLabel1.Links[0].LinkData.ToString());
        }

        private void radioBeta_CheckedChanged(object sender, EventArgs e)
        {
            Reload_FirmwareList();
        }

        /// <summary>
        /// Chooses Domain from local mode or the checked radio and forces a rebuild:
        /// ForceUpdateList 2 becomes 1 after parsing, and the null PreviousInsertedDevice stops the
        /// ready-screen shortcut. It then starts the list download. The guard makes nested or
        /// repeated calls return until the download completes.
        /// </summary>
        private void Reload_FirmwareList()
        {
            if (ReloadingFirmwareList)
                return;
            ReloadingFirmwareList = true;

            if (LocalMode)
                labelExtra.Visible = true;
            else if (radioAlpha.Checked)
            {
                Domain = StartDomain + "AlphaTester/";
                labelExtra.Text = "FOR INTERNAL TEST";
                labelExtra.Visible = true;
            }
            else if (radioBeta.Checked)
            {
                Domain = StartDomain + "BetaTester/";
                labelExtra.Text = "FOR BETA TESTER";
                labelExtra.Visible = true;
            }
            else
            {
                Domain = StartDomain;
                labelExtra.Text = "";
                labelExtra.Visible = false;
            }
            ForceUpdateList = 2;
            PreviousInsertedDevice = null;

            V6II_SelectPanel.Visible = false;
            FirmwarePanel.Visible = false;
            pbar1.Value = 0;
            labelConnect.Text = "Checking firmware list...";

            // When the client is already busy no new download starts, and the guard stays set
            // until the running one completes.
            if (!clientList.IsBusy)
                clientList.DownloadFileAsync(new Uri(Domain + "FirmwareLists.txt"), LocalFirmwareList);
        }

        private void btnReturn_MouseHover(object sender, EventArgs e)
        {
            btnReturn.Image = Resources.BACK2;
        }

        private void btnReturn_MouseLeave(object sender, EventArgs e)
        {
            btnReturn.Image = Resources.BACK1;
        }

        /// <summary>
        /// Steps back one screen: from ready to the firmware table, and from the table to the
        /// system choice except for V6IIS.
        /// </summary>
        private void btnReturn_Click(object sender, EventArgs e)
        {

            if (Scn == Screen.FirmwareReady)
                ShowFirmwareTable();

            else if ((Scn == Screen.FirmwareLists) && (USB_ProductName != "V6IIS"))
                ShowSelectPanel();

        }

        private void labelStatus_Click(object sender, EventArgs e)
        {

        }



        /// <summary>
        /// One-shot: it stops itself and shows the instructions. GeneralTimer_Tick restarts it on
        /// disconnect, and UpdateFirmware restarts it after each update.
        /// </summary>
        private void timerReminder_Tick(object sender, EventArgs e)
        {
            timerReminder.Stop();
            ShowInstruction();


        }

        /// <summary>
        /// Admin path: flashes a fixed local hex build chosen by comboProject.SelectedIndex. The
        /// seven paths line up with the seven combo items, and the file is copied raw into
        /// Buffer.tmp.
        /// </summary>
        private void btnBurnProject_Click(object sender, EventArgs e)
        {
            string[] project ={
                "D:\\Project\\Minotia V6\\Minotia V6.Atmel\\Minotia V6\\Debug\\MinotiaV6.hex",
                "D:\\Project\\Minotia V6H\\Minotia V6H.Atmel\\Minotia V6H\\Debug\\MinotiaV6H.hex",
                "D:\\Project\\Minotia V6 TTL\\Minotia V6 TTL.Atmel\\Debug\\Minotia V6 TTL.Atmel.hex",
                "D:\\Project\\Minotia V6HS\\Minotia V6HS.Atmel\\Minotia V6S\\Debug\\MinotiaV6HS.hex",
                "D:\\Project\\Minotia V6HS TTL\\Minotia V6HS TTL.Atmel\\Minotia V6S TTL\\Debug\\MinotiaV6HS.hex",
                "D:\\Project\\Minotia RF60\\Minotia RF60.Atmel\\Debug\\MinotiaRF60.hex",
                "D:\\Project\\Minotia RF60X\\Minotia RF60X.Atmel\\Debug\\MinotiaRF60X.hex"};
            tbAdmin.Text = "";
            CloneDebugFile(project[comboProject.SelectedIndex]);
            labelFileName.Text = Path.GetFileName(project[comboProject.SelectedIndex]);
            labelDate.Text = DateTime.Today.ToShortDateString();
            Application.DoEvents();
            UpdateFirmware();

        }

        /// <summary>
        /// Enables every button on the select panel whose Name contains the code, so "CAN" enables
        /// CAN-TTL.
        /// </summary>
        private void TurnOnSystemButton(string Brand)
        {
            foreach (Control btn in V6II_SelectPanel.Controls)
            {
                if (btn is Button)
                {
                    if (btn.Name.Contains(Brand))
                        btn.Enabled = true;
                }
            }

        }

        /// <summary>
        /// Rebuilds the system choice from scratch: the old panel is disposed, and a new one gets a
        /// separator line and seven buttons. All buttons start disabled except the first, and the
        /// others are enabled for each brand code found in the list.
        /// </summary>
        private void ReadyAndDrawV6II_SelectPanel()
        {
            if (V6II_SelectPanel != null)
                V6II_SelectPanel.Dispose();

            V6II_SelectPanel = new Panel();

            V6II_SelectPanel.Visible = false;
            V6II_SelectPanel.Location = new Point(53, 202);
            V6II_SelectPanel.Size = new Size(552, 132);
            this.Controls.Add(V6II_SelectPanel);

            Panel mLineText = new System.Windows.Forms.Panel();
            mLineText.Enabled = false;
            mLineText.Size = new Size(520, 1);
            mLineText.Location = new Point(13, 38);
            mLineText.BackColor = Color.Gray;
            V6II_SelectPanel.Controls.Add(mLineText);
            mLineText.BringToFront();





            // These two arrays are read by the same index. The names must equal the Type strings
            // from list parsing because btnChooseSystem_Click filters on them.
            string[] V6IISystem = {
                                "MULTI-BRAND-HSS",
                                "CAN-TTL",
                                "FUJ-TTL",                                
                                "NIK-TTL", 
                                "OLY-TTL",                                
                                "PEN-TTL",
                                "SIG-TTL"};

            string[] V6IISystemDisplay = {
                                "Multi-brand HSS",
                                "Canon TTL",
                                "Fujifilm TTL",                                
                                "Nikon TTL", 
                                "Olympus TTL",                                
                                "Pentax TTL",
                                "Sigma TTL"};

            Button[] btnV6II_System = new Button[V6IISystem.Count()];

            int x = 13, y = 55, increment = 33;
            for (int i = 0; i < btnV6II_System.Count(); i++)
            {
                btnV6II_System[i] = new Button();
                btnV6II_System[i].Name = V6IISystem[i];
                btnV6II_System[i].Text = V6IISystemDisplay[i];
                btnV6II_System[i].Size = new Size(160, 25);
                btnV6II_System[i].ForeColor = Color.FromArgb(255, 0, 155, 255);
                btnV6II_System[i].Font = new System.Drawing.Font("Segoe UI", 13, FontStyle.Bold, GraphicsUnit.Pixel);
                btnV6II_System[i].Enabled = false;
                btnV6II_System[i].Click += new EventHandler(btnChooseSystem_Click);
                V6II_SelectPanel.Controls.Add(btnV6II_System[i]);

                // The first button sits alone above the line; the rest go three per row starting
                // at (13,55). i = 1..3 land at x 13, 193 and 373 on y 55, then x resets to 13 and
                // y grows by 33 to 88 for i = 4..6.
                if (i == 0)
                    btnV6II_System[i].Location = new Point(13, 7);
                else
                {
                    btnV6II_System[i].Location = new Point(x, y);
                    if (i % 3 == 0)
                    {
                        x = 13;
                        y += increment;
                    }
                    else x += 180;
                }

            }

            // The multi-brand button is always enabled, even when the list has no entry of that
            // Type.
            btnV6II_System[0].Enabled = true;

            for (int i = 0; i < FirmwareRAWLists.Count(); i++)
            {
                // The IIS product name starts with the same text, so its entries are checked here
                // too.
                if (FirmwareRAWLists[i].ProductName.Contains("MinotiaV6II"))
                {
                    if (FirmwareRAWLists[i].Version.Contains("CAN"))
                        TurnOnSystemButton("CAN");
                    else if (FirmwareRAWLists[i].Version.Contains("FUJ"))
                        TurnOnSystemButton("FUJ");
                    else if (FirmwareRAWLists[i].Version.Contains("HAS"))
                        TurnOnSystemButton("HAS");
                    else if (FirmwareRAWLists[i].Version.Contains("NIK"))
                        TurnOnSystemButton("NIK");
                    else if (FirmwareRAWLists[i].Version.Contains("OLY"))
                        TurnOnSystemButton("OLY");
                    else if (FirmwareRAWLists[i].Version.Contains("PEN"))
                        TurnOnSystemButton("PEN");
                    else if (FirmwareRAWLists[i].Version.Contains("SIG"))
                        TurnOnSystemButton("SIG");
                }
            }



        }

        private void radioAlpha_CheckedChanged(object sender, EventArgs e)
        {
            Reload_FirmwareList();
        }

        private void radioRelease_CheckedChanged(object sender, EventArgs e)
        {
            Reload_FirmwareList();
        }

        private void label5_Click(object sender, EventArgs e)
        {

        }





    }
}
