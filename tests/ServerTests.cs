/*
 * Drives the updater's main form through a test harness against a local HTTP server. It covers the
 * firmware list download and parsing, server choice from Domainlist.inc, the admin gate, channel
 * switching, device-specific firmware tables, and firmware download with integrity checks. Form
 * state is read and event handlers are invoked by member name through the harness. Network
 * outcomes are asserted through the label texts the form shows and the request counts the server
 * records. FirFileTests calls the .fir trailer and CRC methods by reflection on the server's own
 * files.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Syratra;
using Xunit;

namespace Tests
{
    public class ServerTests
    {
        /// <summary>
        /// Reads the parsed list held in the form's FirmwareRAWLists member.
        /// </summary>
        private static Form1.FirmwareInfo[] List(Harness h)
        {
            return h.Get<Form1.FirmwareInfo[]>("FirmwareRAWLists");
        }

        /// <summary>
        /// Invokes a form event handler by name with an empty EventArgs; sender stands in for the
        /// clicked control.
        /// </summary>
        private static void Click(Harness h, string handler, object sender = null)
        {
            h.Call(handler, sender, EventArgs.Empty);
        }

        [Fact]
        public void NewerUpdaterOnTheServerShowsTheNotice()
        {
            Harness.Run(h =>
            {
                h.AddShippedServer();
                // The check asks the vendor's own address: this process reaches it through the test server.
                WebRequest.DefaultWebProxy = new WebProxy(h.Serve().Replace("Firmware/", ""));
                string notice = null;
                // The notice box blocks startup, so this timer checks open forms every 300 ms.
                // When the box titled Caution! appears, it copies the box's text and closes it,
                // which lets Start return.
                Timer answer = new Timer { Interval = 300 };
                answer.Tick += (s, e) =>
                {
                    Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == "Caution!");
                    if (box == null)
                        return;
                    answer.Stop();
                    notice = box.Controls.OfType<TextBox>().First().Text;
                    box.Close();
                };
                answer.Start();
                h.Start();
                Assert.Contains("A latest Minotia updater is now available!", notice);
            });
        }

        [Fact]
        public void ListIsDownloadedOrTheServerIsReportedOffline()
        {
            Harness.Run(h =>
            {
                DeviceTests.StartConnected(h);
                // The shipped list yields eight entries and is fetched exactly once during
                // startup.
                Assert.Equal(8, List(h).Length);
                Assert.Equal(1, h.RequestCount("/Firmware/FirmwareLists.txt"));

                // Port 1 on loopback has no server, so the download fails and the form must show
                // the offline text.
                File.WriteAllText("Domainlist.inc", "Default: http://127.0.0.1:1/Firmware/\n");
                h.Start();
                h.WaitFor(() => h.Text("labelConnect") == "Server is offline");
            });
        }

        [Fact]
        public void ListParserTypesEachBrandAndSortsNewestFirst()
        {
            Harness.Run(h =>
            {
                // Thirteen entries with twelve distinct dates plus one unparsable date. A version
                // suffix such as CAN or NIK picks a brand type, while a plain 1 on the V6II picks
                // the multi-brand type.
                string[] entries = {
                    "MinotiaV6II,1CAN,1/1/2020", "MinotiaV6II,1NIK,2/1/2020", "MinotiaV6II,1OLY,3/1/2020",
                    "MinotiaV6II,1PEN,4/1/2020", "MinotiaV6II,1FUJ,5/1/2020", "MinotiaV6II,1SIG,6/1/2020",
                    "MinotiaV6II,1HAS,7/1/2020", "MinotiaV6II,1,8/1/2020", "MinotiaV6IIS,1,9/1/2020",
                    "MinotiaRF60X,1,10/1/2020", "MinotiaRF60,1,11/1/2020", "MinotiaV6,1,12/1/2020", "MinotiaRF60,2,bad date" };
                // The leading semicolon line is a comment, and each entry is followed by its CRC32
                // line.
                h.Files["/Firmware/FirmwareLists.txt"] = Encoding.ASCII.GetBytes(
                    "; a comment\n" + string.Join("", entries.Select(e => e + "\nCRC32:0xAB12\n")));
                DeviceTests.StartConnected(h);

                // Newest date comes first. The entry with the bad date keeps DateTime(0), so it
                // sorts to the very end.
                Assert.Equal(new[] { "V6_128K", "RF60", "RF60X", "V6IIS", "MULTI-BRAND-HSS", "HAS-TTL", "SIG-TTL",
                                     "FUJ-TTL", "PEN-TTL", "OLY-TTL", "NIK-TTL", "CAN-TTL", "RF60" },
                             List(h).Select(f => f.Type));
                Assert.Equal(new DateTime(0), List(h).Last().ReleaseDateDT);
                // The hexadecimal text after 0x becomes 0xAB12 on every entry.
                Assert.All(List(h), f => Assert.Equal(0xAB12, f.CRC32));
            });
        }

        [Fact]
        public void DomainlistChoosesTheServerAndLocalMode()
        {
            Harness.Run(h =>
            {
                string region = RegionInfo.CurrentRegion.EnglishName;
                // Each case rewrites Domainlist.inc, disposes the previous form and starts a new
                // one. It then checks the chosen domain and the location shown in the label5
                // tooltip.
                Action<string, string, string> expect = (lines, domain, location) =>
                {
                    File.WriteAllText("Domainlist.inc", lines);
                    if (h.Form != null)
                        h.Form.Dispose();
                    h.Start();
                    Assert.Equal(domain, h.Get<string>("StartDomain"));
                    Assert.Equal("Server location: " + location, h.Get<ToolTip>("toolTip1").GetToolTip(h.Get<Label>("label5")));
                };
                expect("; servers\nDefault: http://a/\n", "http://a/", "Default");
                // A line naming the current region wins over Default, even though another Default
                // line follows it.
                expect("Default: http://a/\r\n" + region + ": http://b/\r\nDefault: http://c/\r\n", "http://b/", region);
                // LOCALABS uses the URL as given, announces local mode and hides the user panel.
                expect("Default: http://a/\nLOCALABS: http://local/\n", "http://local/", "LOCALABS");
                Assert.Equal("LOCAL MODE: http://local/", h.Text("labelExtra"));
                Assert.False(h.Get<Panel>("panelUser").Visible);
                // LOCALREL is joined to the startup directory with a backslash, and the form runs
                // in local mode.
                expect("LOCALREL: Firmware/\n", Application.StartupPath + "\\Firmware/", "LOCALREL");
                Assert.True(h.Get<bool>("LocalMode"));
            });
        }

        [Fact]
        public void WithoutAnAdminModeTheUpdaterIsForEndUsers()
        {
            Harness.Run(h =>
            {
                h.Start();
                Assert.False(h.Get<GroupBox>("gpBoxAdmin").Visible);
                Assert.False(h.Get<Panel>("panelUser").Visible);
                Assert.Equal(h.Get<string>("StartDomain"), h.Get<string>("Domain"));

                h.Form.Dispose();
                // An AdminMode.cfg holding Guest in base64 still leaves both admin controls hidden
                // and the domain unchanged.
                File.WriteAllText("AdminMode.cfg", Convert.ToBase64String(Encoding.ASCII.GetBytes("Guest")));
                h.Start();
                Assert.False(h.Get<GroupBox>("gpBoxAdmin").Visible);
                Assert.False(h.Get<Panel>("panelUser").Visible);
                Assert.Equal(h.Get<string>("StartDomain"), h.Get<string>("Domain"));
            });
        }

        [Fact]
        public void ChannelRadiosReloadTheListFromTheirFolders()
        {
            Harness.Run(h =>
            {
                DeviceTests.StartConnected(h);
                // The radios sit behind the admin gate: the test sets them as an admin would.
                h.Get<RadioButton>("radioAlpha").Checked = true;
                // Alpha reloads from the AlphaTester folder, whose list has a single 1.3a entry,
                // and marks the build as internal.
                h.WaitFor(() => List(h).Length == 1 && List(h)[0].Version == "1.3a");
                Assert.Equal("FOR INTERNAL TEST", h.Text("labelExtra"));
                h.Get<RadioButton>("radioBeta").Checked = true;
                h.WaitFor(() => List(h)[0].Version == "1.3b");
                h.Get<RadioButton>("radioRelease").Checked = true;
                h.WaitFor(() => List(h).Length == 8);
                // Each tester list is downloaded once, so moving between channels does not fetch a
                // list twice.
                Assert.Equal(1, h.RequestCount("/Firmware/AlphaTester/FirmwareLists.txt"));
                Assert.Equal(1, h.RequestCount("/Firmware/BetaTester/FirmwareLists.txt"));
            });
        }

        /// <summary>
        /// Labels run three per row (version, date, SELECT), so index 2 is the first row's button
        /// and 5 the second's.
        /// </summary>
        private static Label[] Table(Harness h)
        {
            return h.Get<TableLayoutPanel>("FirmwareListPanel").Controls.OfType<Label>().ToArray();
        }

        [Fact]
        public void ConnectedDeviceGetsItsFirmwareTableNewestFirst()
        {
            Harness.Run(h =>
            {
                DeviceTests.StartConnected(h, DeviceTests.RF60_HID);
                h.WaitFor(() => h.Get<Panel>("FirmwarePanel").Visible);
                // The device's two releases appear with the later 1.2 row first.
                Assert.Equal(new[] { "1.2", "15 Mar 2021", "SELECT", "1.1", "10 Jun 2019", "SELECT" }, Table(h).Select(l => l.Text));
            });
        }

        [Fact]
        public void V6IIChoosesACameraSystemAndReturns()
        {
            Harness.Run(h =>
            {
                // This hardware ID makes the form offer a camera-system choice before any firmware
                // table.
                DeviceTests.StartConnected(h, "HID\\VID_02DC&PID_23FA\\6&1&0&0000");
                Panel systems = null;
                h.WaitFor(() => (systems = h.Get<Panel>("V6II_SelectPanel")).Visible);
                Button[] buttons = systems.Controls.OfType<Button>().ToArray();
                // Only the systems that have list entries are enabled.
                Assert.Equal(new[] { "MULTI-BRAND-HSS", "CAN-TTL", "NIK-TTL" }, buttons.Where(b => b.Enabled).Select(b => b.Name));

                Click(h, "btnChooseSystem_Click", buttons.First(b => b.Name == "CAN-TTL"));
                Assert.Equal("3.0CAN", Table(h)[0].Text);
                Assert.True(h.Get<PictureBox>("btnReturn").Visible);
                // Return goes back to the system choice and hides the firmware table.
                Click(h, "btnReturn_Click");
                Assert.True(h.Get<Panel>("V6II_SelectPanel").Visible);
                Assert.False(h.Get<Panel>("FirmwarePanel").Visible);
            });
        }

        [Fact]
        public void SelectDownloadsTheFirmwareOnceAndReportsACorruptedOrMissingOne()
        {
            Harness.Run(h =>
            {
                DeviceTests.StartConnected(h, DeviceTests.RF60_HID);
                h.WaitFor(() => h.Get<Panel>("FirmwarePanel").Visible);
                Click(h, "Download_Click", Table(h)[2]);
                h.WaitFor(() => h.Text("labelFileName") == "Minotia RF60 Ver. 1.2");
                Assert.Equal("15 Mar 2021", h.Text("labelDate"));
                Assert.True(h.Get<PictureBox>("btnUpdate").Enabled);
                // The buffer file is 31 bytes shorter than the .fir file, matching the trailer
                // that DecryptFileCore strips.
                Assert.Equal(File.ReadAllBytes("MinotiaRF60.fir").Length - 31, File.ReadAllBytes("Buffer.tmp").Length);

                // Clearing the label shows the second click sets it again, while the request count
                // stays at one, so the downloaded file is reused.
                h.Get<Label>("labelFileName").Text = "";
                Click(h, "Download_Click", Table(h)[2]);
                Assert.Equal("Minotia RF60 Ver. 1.2", h.Text("labelFileName"));
                Assert.Equal(1, h.RequestCount("/Firmware/MinotiaRF60_1.2.fir"));

                string buffer = File.ReadAllText("Buffer.tmp");
                // Flipping one bit in the served 1.1 file makes it fail its check. The earlier
                // buffer file must stay untouched.
                h.Files["/Firmware/MinotiaRF60_1.1.fir"][5] ^= 0x01;
                Click(h, "Download_Click", Table(h)[5]);
                h.WaitFor(() => h.Text("labelConnect") == "Firmware file is corrupted, please check latest firmware online");
                Assert.Equal(buffer, File.ReadAllText("Buffer.tmp"));

                // Once the file is gone, the server answers 404 and the form reports it.
                h.Files.Remove("/Firmware/MinotiaRF60_1.1.fir");
                Click(h, "Download_Click", Table(h)[5]);
                h.WaitFor(() => h.Text("labelConnect") == "Error 404 - File not found");
            });
        }

        [Fact]
        public void ContactUsWritesAMailToTheVendor()
        {
            Harness.Run(h =>
            {
                h.Start();
                // This Mono cannot start a mail program: the click ends in its attempt to start one.
                Exception e = Assert.ThrowsAny<Exception>(() => Click(h, "labelContactUS_Click"));
                Assert.IsType<Win32Exception>(e.InnerException);
                Assert.Contains("Process.Start", e.InnerException.StackTrace);
            });
        }
    }

    /// <summary>The .fir rules, on the files the stand-in server ships.</summary>
    public class FirFileTests
    {
        private static readonly string Server = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "server", "Firmware");

        /// <summary>
        /// Invokes a private instance method. Reflection copies ref arguments back into the args
        /// array, which is how the stripped bytes are read afterwards.
        /// </summary>
        private static object Call(Form1 form, string name, params object[] args)
        {
            return typeof(Form1).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, args);
        }

        [Fact]
        public void TrailerGivesProductVersionAndDateAndAWrongChecksumIsRefused()
        {
            using (Form1 form = new Form1())
            {
                byte[] fir = File.ReadAllBytes(Path.Combine(Server, "MinotiaV6IIS_1.3.fir"));
                // A clone is passed, so fir keeps its original bytes for the tamper check below.
                object[] args = { fir.Clone() };
                Assert.True((bool)Call(form, "DecryptFileCore", args));
                Form1.FirmwareInfo info = (Form1.FirmwareInfo)typeof(Form1).GetField("Finfo", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                Assert.Equal("Minotia V6IIS", info.ProductName);
                Assert.Equal("1.3", info.Version);
                Assert.Equal("20/1/2022", info.ReleaseDate);
                Assert.Equal(fir.Length - 31, ((byte[])args[0]).Length);
                // After the trailer is removed, the remaining bytes are Intel HEX text starting
                // with a data record at address 0.
                Assert.StartsWith(":10000000", Encoding.ASCII.GetString((byte[])args[0]));

                fir[5] ^= 0x01;
                Assert.False((bool)Call(form, "DecryptFileCore", new object[] { fir }));
            }
        }

        [Fact]
        public void FirCrcIsTheChecksumTheListNames()
        {
            using (Form1 form = new Form1())
            {
                string[] list = File.ReadAllLines(Path.Combine(Server, "FirmwareLists.txt"));
                // The list alternates an entry line and its CRC32 line, and the file name is built
                // from the first two fields of the entry.
                for (int i = 0; i < list.Length; i += 2)
                {
                    string[] entry = list[i].Split(',');
                    string file = Path.Combine(Server, entry[0] + "_" + entry[1] + ".fir");
                    Assert.Equal(Convert.ToInt32(list[i + 1].Replace("CRC32:0x", ""), 16), (int)Call(form, "getFirFileCRC", file));
                }
                // A file that cannot be read gives -1.
                Assert.Equal(-1, (int)Call(form, "getFirFileCRC", Path.Combine(Server, "missing.fir")));
            }
        }
    }
}
