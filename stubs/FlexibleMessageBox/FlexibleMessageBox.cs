// Stand-in for JR.Utils.GUI.Forms.FlexibleMessageBox, outside code that no package registry serves:
// a plain resizable message box whose height is capped at MAX_HEIGHT_FACTOR of the screen.
using System;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace JR.Utils.GUI.Forms
{
    public class FlexibleMessageBox
    {
        public static double MAX_HEIGHT_FACTOR = 1.0;

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            using (Form box = new Form())
            {
                box.Text = caption;
                box.FormBorderStyle = FormBorderStyle.Sizable;
                box.StartPosition = FormStartPosition.CenterScreen;
                box.MinimizeBox = box.MaximizeBox = false;

                TextBox message = new TextBox();
                message.Multiline = true;
                message.ReadOnly = true;
                message.ScrollBars = ScrollBars.Vertical;
                message.Text = text;
                message.Dock = DockStyle.Fill;

                FlowLayoutPanel buttonPanel = new FlowLayoutPanel();
                buttonPanel.FlowDirection = FlowDirection.LeftToRight;
                buttonPanel.Dock = DockStyle.Bottom;
                buttonPanel.Height = 35;
                // The enum's name lists its buttons in order: OKCancel is OK then Cancel.
                foreach (Match name in Regex.Matches(buttons.ToString(), "OK|[A-Z][a-z]+"))
                {
                    DialogResult result = (DialogResult)Enum.Parse(typeof(DialogResult), name.Value);
                    Button button = new Button();
                    button.Text = result.ToString();
                    button.DialogResult = result;
                    buttonPanel.Controls.Add(button);
                }

                box.Controls.Add(message);
                box.Controls.Add(buttonPanel);

                Size textSize = TextRenderer.MeasureText(text, message.Font);
                int maxHeight = (int)(System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height * MAX_HEIGHT_FACTOR);
                box.ClientSize = new Size(Math.Max(300, textSize.Width + 40), Math.Min(maxHeight, textSize.Height + 60 + buttonPanel.Height));
                box.MaximumSize = new Size(int.MaxValue, maxHeight);
                return box.ShowDialog();
            }
        }
    }
}
