using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Syratra;
using Xunit;

namespace Tests
{
    public class DeviceTests
    {
        public const string RF60_HID = "HID\\VID_02DC&PID_23F8\\6&1A2B3C4D&0&0000";
        public const string RF60_DFU = "USB\\VID_03EB&PID_2FEA\\5&2B3C4D5E&0&1";

        /// <summary>
        /// Starts Form1 on the served files (the shipped server's unless the test set its own) with
        /// the devices plugged, and waits until it shows them.
        /// </summary>
        internal static void StartConnected(Harness h, params string[] devices)
        {
            if (h.Files.Count == 0)
                h.AddShippedServer();
            h.Serve();
            h.Plug(devices);
            h.Start();
            h.WaitFor(() => h.Text("labelConnect") == (devices.Length > 0 ? "Connected" : "No device connected"));
        }

        private static void Click(Harness h, string handler)
        {
            h.Call(handler, null, EventArgs.Empty);
        }

        [Theory]
        [InlineData("USB\\VID_03EB&PID_2FEA\\1", true, "DFU", "RF60")]
        [InlineData("USB\\VID_03EB&PID_2FE6\\1", true, "DFU", "V6_128K")]
        [InlineData("HID\\VID_02DC&PID_23F7\\1", true, "HID", "V6")]
        [InlineData("HID\\VID_02DC&PID_23F8\\1", true, "HID", "RF60")]
        [InlineData("HID\\VID_02DC&PID_23F9\\1", true, "HID", "RF60X")]
        [InlineData("HID\\VID_02DC&PID_23FA\\1", true, "HID", "V6II")]
        [InlineData("HID\\VID_02DC&PID_23FB\\1", true, "HID", "V6IIS")]
        [InlineData("HID\\VID_02DC&PID_1234\\1", false, "HID", null)]
        public void DeviceIdsAreDecodedIntoProtocolAndProduct(string id, bool known, string protocol, string product)
        {
            Harness h = new Harness();
            h.Set("USB_ProductName", null);
            Assert.Equal(known, (bool)h.Call("DecodeUSBDeviceID", id));
            Assert.Equal(protocol, h.Get<string>("USB_Protocol"));
            Assert.Equal(product, h.Get<string>("USB_ProductName"));
        }

        [Fact]
        public void PlugAndUnplugShowAndLogTheDeviceAndAlertUSBRaisesTheSameChange()
        {
            Harness.Run(h =>
            {
                StartConnected(h);
                h.Plug(RF60_HID);
                h.WaitFor(() => h.Text("labelConnect") == "Connected");
                Assert.Contains("RF60 Connected", File.ReadAllText("Updater.log"));

                h.Plug();
                h.WaitFor(() => h.Text("labelConnect") == "No device connected");
                Assert.Contains("Device disconnected", File.ReadAllText("Updater.log"));

                h.Plug(RF60_HID);
                h.WaitFor(() => h.Text("labelConnect") == "Connected");
                Assert.Equal(new[] { "FIRMWARE VERSION", "RELEASE DATE" },
                    h.Get<TableLayoutPanel>("FirmwareHeader").Controls.Cast<Control>().Select(c => c.Text));
                h.Plug();
                h.WaitFor(() => h.Text("labelConnect") == "No device connected");

                new Form1.AlertUSB().Do("Connected", true);
                h.WaitFor(() => h.Text("labelConnect") == "Connected");
                new Form1.AlertUSB().Do("Disconnected", false);
                h.WaitFor(() => h.Text("labelConnect") == "No device connected");
            });
        }

        /// <summary>UPDATE writes Buffer.tmp into the device's flash; with the device pulled it fails with the code.</summary>
        private static void UpdateFlashesOrFailsWhenPulled(Harness h, string device, string flash, int code)
        {
            StartConnected(h, device);
            File.WriteAllText("Buffer.tmp", ":0400000001020304F2\r\n");
            Click(h, "pictureBox1_Click");
            Assert.Equal("Firmware update completed", h.Text("labelStatus"));
            Assert.Equal(100, h.Get<CustomPbar.Pbar>("pbar1").Value);
            Assert.Equal(File.ReadAllText("Buffer.tmp"), File.ReadAllText(flash));

            h.Plug();
            Click(h, "pictureBox1_Click");
            Assert.Equal("Error: Update failed, Error code " + code, h.Text("labelStatus"));
        }

        [Fact]
        public void UpdateFlashesBufferThroughTheHIDProgramAndFailsWith52WhenTheDeviceIsPulled()
        {
            Harness.Run(h => UpdateFlashesOrFailsWhenPulled(h, RF60_HID, "Flash-02DC-23F8.bin", 52));
        }

        [Fact]
        public void UpdateErasesAndFlashesADFUDeviceAndFailsWith43WhenTheDeviceIsPulled()
        {
            Harness.Run(h => UpdateFlashesOrFailsWhenPulled(h, RF60_DFU, "Flash-03EB-2FEA.bin", 43));
        }

        /// <summary>Each error text a flashing program may print gives its own error code.</summary>
        [Fact]
        public void UpdateTellsEachErrorTextOfTheFlashingProgramsByItsCode()
        {
            Harness.Run(h =>
            {
                StartConnected(h, RF60_HID);
                Action<string, string, int> expect = (program, text, code) =>
                {
                    File.WriteAllText(program, "#!/bin/sh\necho '" + text + "'\n");
                    Process.Start("chmod", "+x " + program).WaitForExit();
                    Click(h, "pictureBox1_Click");
                    Assert.Equal("Error: Update failed, Error code " + code, h.Text("labelStatus"));
                };
                expect("Minotia-HID.dll", "CRC does not match", 99);
                expect("Minotia-HID.dll", "Target MCU is wrong type", 76);
                // A HID program that stops answering times out after sixty seconds.
                expect("Minotia-HID.dll", "Writing...10%", 43);

                h.Plug(RF60_DFU);
                h.WaitFor(() => h.Text("labelConnect") == "Connected");
                expect("Minotia-DFU.dll", "write error, 0 bytes written", 47);
                expect("Minotia-DFU.dll", "no boot loader, 0 bytes", 12);
            });
        }

        [Fact]
        public void MissingHIDProgramShowsTheInstructionsLink()
        {
            Harness.Run(h =>
            {
                File.Delete("Minotia-HID.dll");
                StartConnected(h);
                h.Plug(RF60_HID);
                h.WaitFor(() => h.Text("labelConnect") == "Minotia-HID.dll is missing");
                Assert.True(h.Get<LinkLabel>("linkLabel1").Visible);
            });
        }

        [Fact]
        public void BrowseAnyHexFlashesTheFileChosenInTheDialog()
        {
            Harness.Run(h =>
            {
                File.WriteAllText("chosen.hex", ":0400000001020304F2\r\n");
                StartConnected(h, RF60_HID);
                // Once the dialog is open, name the file and press Open, as a person would.
                Timer answer = new Timer { Interval = 300 };
                answer.Tick += (s, e) =>
                {
                    Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == "Select a save file");
                    if (dialog == null || !dialog.Visible)
                        return;
                    answer.Stop();
                    dialog.Controls.OfType<ComboBox>().First(c => c.Text == "").Text = Path.GetFullPath("chosen.hex");
                    dialog.Controls.OfType<Button>().First(b => b.Text == "Open").PerformClick();
                };
                answer.Start();
                Click(h, "btnLoadDebugFirmware_Click");
                Assert.Equal("Firmware update completed", h.Text("labelStatus"));
                Assert.Equal("chosen.hex", h.Text("labelFileName"));
                Assert.Equal(File.ReadAllText("chosen.hex"), File.ReadAllText("Flash-02DC-23F8.bin"));
            });
        }

        [Fact]
        public void BurnProjectFlashesTheChosenProjectsHex()
        {
            Harness.Run(h =>
            {
                string hex = "D:/Project/Minotia RF60/Minotia RF60.Atmel/Debug/MinotiaRF60.hex";
                Directory.CreateDirectory(Path.GetDirectoryName(hex));
                File.WriteAllText(hex, ":0400000001020304F2\r\n");
                StartConnected(h, RF60_HID);
                h.Get<ComboBox>("comboProject").SelectedIndex = 5;
                Click(h, "btnBurnProject_Click");
                Assert.Equal("Firmware update completed", h.Text("labelStatus"));
                Assert.Equal("MinotiaRF60.hex", h.Text("labelFileName"));
                Assert.Equal(File.ReadAllText(hex), File.ReadAllText("Flash-02DC-23F8.bin"));
            });
        }

        [Fact]
        public void InstructionsShowAfterTenSecondsWithNoDevice()
        {
            Harness.Run(h =>
            {
                StartConnected(h);
                Assert.False(h.Get<RichTextBox>("Instruction").Visible);
                h.WaitFor(() => h.Get<RichTextBox>("Instruction").Visible, 15);
            });
        }

        [Fact]
        public void ExitRemovesTheTemporaryFilesAndLogs()
        {
            Harness.Run(h =>
            {
                StartConnected(h, RF60_HID);
                File.WriteAllText("Buffer.tmp", "x");
                Click(h, "labelExit_Click");
                Assert.False(File.Exists("Buffer.tmp"));
                Assert.False(File.Exists("FirmwareLists.txt"));
                string log = File.ReadAllText("Updater.log");
                Assert.Contains("Application Exit", log);
                Assert.Contains("Updater quit", log);
            });
        }
    }
}
