/*
 * Starts the main form in a fresh harness and checks the log line, the instruction text, and which
 * assembly supplies the System.Management types. A second class draws the custom progress bar to a
 * bitmap and checks both its fill and the limits on its value.
 */
using System.IO;
using Xunit;

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void MainFormLoadsShowsTheStepsAndLogsStartUp()
        {
            Harness.Run(h =>
            {
                h.Start();
                Assert.Contains("Updater start up", File.ReadAllText("Updater.log"));
                Assert.Contains("Please follow the steps below", h.Text("Instruction"));
                // The ManagementObjectSearcher the program uses must resolve from the assembly
                // named System.Management.Stub.
                Assert.Equal("System.Management.Stub", typeof(System.Management.ManagementObjectSearcher).Assembly.GetName().Name);
            });
        }
    }
}

namespace Tests
{
    public class ProgressBarTests
    {
        [Fact]
        public void BarFillsItsShareInForeColourAndKeepsValueWithinZeroToHundred()
        {
            using (CustomPbar.Pbar bar = new CustomPbar.Pbar())
            using (System.Drawing.Bitmap image = new System.Drawing.Bitmap(100, 8))
            {
                bar.Size = new System.Drawing.Size(100, 8);
                bar.ForeColor = System.Drawing.Color.Blue;
                bar.BackColor = System.Drawing.Color.Silver;
                // At value 40 on a 100-pixel bar, x=30 falls inside the filled part and x=50
                // outside it.
                bar.Value = 40;
                bar.DrawToBitmap(image, new System.Drawing.Rectangle(0, 0, 100, 8));
                Assert.Equal(System.Drawing.Color.Blue.ToArgb(), image.GetPixel(30, 4).ToArgb());
                Assert.Equal(System.Drawing.Color.Silver.ToArgb(), image.GetPixel(50, 4).ToArgb());

                // 40 plus 150 is 190, which clamps to 100; a negative value clamps to 0.
                bar.Value += 150;
                Assert.Equal(100, bar.Value);
                bar.Value = -5;
                Assert.Equal(0, bar.Value);
            }
        }
    }
}
