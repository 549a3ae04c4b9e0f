namespace Syratra
{
    partial class Form1
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            this.labelFileName = new System.Windows.Forms.Label();
            this.labelConnect = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.labelDate = new System.Windows.Forms.Label();
            this.labelStatus = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.btnLoadDebugFirmware = new System.Windows.Forms.Button();
            this.labelExit = new System.Windows.Forms.Label();
            this.btnUpdate = new System.Windows.Forms.PictureBox();
            this.labelContactUS = new System.Windows.Forms.Label();
            this.timer3 = new System.Windows.Forms.Timer(this.components);
            this.label1 = new System.Windows.Forms.Label();
            this.Instruction = new System.Windows.Forms.RichTextBox();
            this.labelUpdaterVersion = new System.Windows.Forms.Label();
            this.gpBoxAdmin = new System.Windows.Forms.GroupBox();
            this.comboProject = new System.Windows.Forms.ComboBox();
            this.tbAdmin = new System.Windows.Forms.TextBox();
            this.btnBurnProject = new System.Windows.Forms.Button();
            this.labelExtra = new System.Windows.Forms.Label();
            this.linkLabel1 = new System.Windows.Forms.LinkLabel();
            this.radioAlpha = new System.Windows.Forms.RadioButton();
            this.radioBeta = new System.Windows.Forms.RadioButton();
            this.radioRelease = new System.Windows.Forms.RadioButton();
            this.panelUser = new System.Windows.Forms.Panel();
            this.btnReturn = new System.Windows.Forms.PictureBox();
            this.timerReminder = new System.Windows.Forms.Timer(this.components);
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.pbar1 = new CustomPbar.Pbar();
            ((System.ComponentModel.ISupportInitialize)(this.btnUpdate)).BeginInit();
            this.gpBoxAdmin.SuspendLayout();
            this.panelUser.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.btnReturn)).BeginInit();
            this.SuspendLayout();
            // 
            // labelFileName
            // 
            this.labelFileName.BackColor = System.Drawing.Color.Transparent;
            this.labelFileName.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.labelFileName.Location = new System.Drawing.Point(240, 236);
            this.labelFileName.Name = "labelFileName";
            this.labelFileName.Size = new System.Drawing.Size(264, 22);
            this.labelFileName.TabIndex = 1;
            this.labelFileName.Text = "label1";
            // 
            // labelConnect
            // 
            this.labelConnect.AutoSize = true;
            this.labelConnect.BackColor = System.Drawing.Color.Transparent;
            this.labelConnect.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.labelConnect.ForeColor = System.Drawing.SystemColors.Desktop;
            this.labelConnect.Location = new System.Drawing.Point(119, 164);
            this.labelConnect.Name = "labelConnect";
            this.labelConnect.Size = new System.Drawing.Size(159, 18);
            this.labelConnect.TabIndex = 4;
            this.labelConnect.Text = "No device connected";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(65, 236);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(159, 16);
            this.label2.TabIndex = 8;
            this.label2.Text = "Firmware Upgrade to:";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.label3.Location = new System.Drawing.Point(110, 283);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(114, 16);
            this.label3.TabIndex = 9;
            this.label3.Text = "Released Date:";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.BackColor = System.Drawing.Color.Transparent;
            this.label4.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.label4.ForeColor = System.Drawing.Color.DarkGray;
            this.label4.Location = new System.Drawing.Point(50, 164);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(63, 16);
            this.label4.TabIndex = 10;
            this.label4.Text = "STATUS:";
            // 
            // labelDate
            // 
            this.labelDate.BackColor = System.Drawing.Color.Transparent;
            this.labelDate.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.labelDate.Location = new System.Drawing.Point(240, 283);
            this.labelDate.Name = "labelDate";
            this.labelDate.Size = new System.Drawing.Size(264, 22);
            this.labelDate.TabIndex = 11;
            this.labelDate.Text = "label1";
            // 
            // labelStatus
            // 
            this.labelStatus.BackColor = System.Drawing.Color.Transparent;
            this.labelStatus.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.labelStatus.ForeColor = System.Drawing.SystemColors.Desktop;
            this.labelStatus.Location = new System.Drawing.Point(145, 348);
            this.labelStatus.Margin = new System.Windows.Forms.Padding(0);
            this.labelStatus.Name = "labelStatus";
            this.labelStatus.Padding = new System.Windows.Forms.Padding(0, 4, 0, 0);
            this.labelStatus.Size = new System.Drawing.Size(606, 28);
            this.labelStatus.TabIndex = 13;
            this.labelStatus.Click += new System.EventHandler(this.labelStatus_Click);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.BackColor = System.Drawing.Color.Transparent;
            this.label5.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.label5.ForeColor = System.Drawing.Color.DarkGray;
            this.label5.Location = new System.Drawing.Point(48, 409);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(226, 12);
            this.label5.TabIndex = 14;
            this.label5.Text = "Copyright © 2018 Minotia. All Right Reserved.";
            this.label5.Click += new System.EventHandler(this.label5_Click);
            // 
            // btnLoadDebugFirmware
            // 
            this.btnLoadDebugFirmware.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnLoadDebugFirmware.ForeColor = System.Drawing.Color.RoyalBlue;
            this.btnLoadDebugFirmware.Location = new System.Drawing.Point(6, 16);
            this.btnLoadDebugFirmware.Name = "btnLoadDebugFirmware";
            this.btnLoadDebugFirmware.Size = new System.Drawing.Size(148, 23);
            this.btnLoadDebugFirmware.TabIndex = 3;
            this.btnLoadDebugFirmware.Text = "Browse any Hex";
            this.btnLoadDebugFirmware.UseVisualStyleBackColor = true;
            this.btnLoadDebugFirmware.Click += new System.EventHandler(this.btnLoadDebugFirmware_Click);
            // 
            // labelExit
            // 
            this.labelExit.AutoSize = true;
            this.labelExit.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.labelExit.ForeColor = System.Drawing.Color.Silver;
            this.labelExit.Location = new System.Drawing.Point(626, 57);
            this.labelExit.Name = "labelExit";
            this.labelExit.Size = new System.Drawing.Size(81, 14);
            this.labelExit.TabIndex = 16;
            this.labelExit.Text = "EXIT UPDATER";
            this.labelExit.Click += new System.EventHandler(this.labelExit_Click);
            this.labelExit.MouseLeave += new System.EventHandler(this.labelExit_MouseLeave);
            this.labelExit.MouseHover += new System.EventHandler(this.labelExit_MouseHover);
            // 
            // btnUpdate
            // 
            this.btnUpdate.BackgroundImage = global::Syratra.Properties.Resources.UPDATE1;
            this.btnUpdate.ErrorImage = null;
            this.btnUpdate.Image = global::Syratra.Properties.Resources.UPDATE1_R02;
            this.btnUpdate.Location = new System.Drawing.Point(629, 200);
            this.btnUpdate.Name = "btnUpdate";
            this.btnUpdate.Size = new System.Drawing.Size(122, 138);
            this.btnUpdate.TabIndex = 19;
            this.btnUpdate.TabStop = false;
            this.btnUpdate.Click += new System.EventHandler(this.pictureBox1_Click);
            this.btnUpdate.MouseLeave += new System.EventHandler(this.pictureBox1_MouseLeave);
            this.btnUpdate.MouseHover += new System.EventHandler(this.pictureBox1_MouseHover);
            // 
            // labelContactUS
            // 
            this.labelContactUS.AutoSize = true;
            this.labelContactUS.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.labelContactUS.ForeColor = System.Drawing.Color.Silver;
            this.labelContactUS.Location = new System.Drawing.Point(626, 71);
            this.labelContactUS.Name = "labelContactUS";
            this.labelContactUS.Size = new System.Drawing.Size(76, 14);
            this.labelContactUS.TabIndex = 20;
            this.labelContactUS.Text = "CONTACT US";
            this.labelContactUS.Click += new System.EventHandler(this.labelContactUS_Click);
            this.labelContactUS.MouseLeave += new System.EventHandler(this.labelContactUS_MouseLeave);
            this.labelContactUS.MouseHover += new System.EventHandler(this.labelContactUS_MouseHover);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.label1.ForeColor = System.Drawing.Color.DarkGray;
            this.label1.Location = new System.Drawing.Point(52, 352);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(90, 16);
            this.label1.TabIndex = 22;
            this.label1.Text = "PROGRESS:";
            // 
            // Instruction
            // 
            this.Instruction.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.Instruction.Location = new System.Drawing.Point(631, 12);
            this.Instruction.Name = "Instruction";
            this.Instruction.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.None;
            this.Instruction.Size = new System.Drawing.Size(94, 20);
            this.Instruction.TabIndex = 25;
            this.Instruction.Text = "Instruction Box";
            this.Instruction.Visible = false;
            // 
            // labelUpdaterVersion
            // 
            this.labelUpdaterVersion.AutoSize = true;
            this.labelUpdaterVersion.Enabled = false;
            this.labelUpdaterVersion.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelUpdaterVersion.ForeColor = System.Drawing.Color.Gray;
            this.labelUpdaterVersion.Location = new System.Drawing.Point(47, 99);
            this.labelUpdaterVersion.Name = "labelUpdaterVersion";
            this.labelUpdaterVersion.Size = new System.Drawing.Size(180, 16);
            this.labelUpdaterVersion.TabIndex = 27;
            this.labelUpdaterVersion.Text = "FIRMWARE UPDATER V3.07";
            // 
            // gpBoxAdmin
            // 
            this.gpBoxAdmin.Controls.Add(this.comboProject);
            this.gpBoxAdmin.Controls.Add(this.tbAdmin);
            this.gpBoxAdmin.Controls.Add(this.btnBurnProject);
            this.gpBoxAdmin.Controls.Add(this.btnLoadDebugFirmware);
            this.gpBoxAdmin.Location = new System.Drawing.Point(243, 2);
            this.gpBoxAdmin.Name = "gpBoxAdmin";
            this.gpBoxAdmin.Size = new System.Drawing.Size(371, 159);
            this.gpBoxAdmin.TabIndex = 29;
            this.gpBoxAdmin.TabStop = false;
            this.gpBoxAdmin.Text = "Admin Mode";
            this.gpBoxAdmin.Visible = false;
            // 
            // comboProject
            // 
            this.comboProject.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.comboProject.ForeColor = System.Drawing.Color.Red;
            this.comboProject.FormattingEnabled = true;
            this.comboProject.Location = new System.Drawing.Point(160, 15);
            this.comboProject.Name = "comboProject";
            this.comboProject.Size = new System.Drawing.Size(97, 25);
            this.comboProject.TabIndex = 30;
            // 
            // tbAdmin
            // 
            this.tbAdmin.Location = new System.Drawing.Point(6, 45);
            this.tbAdmin.Multiline = true;
            this.tbAdmin.Name = "tbAdmin";
            this.tbAdmin.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.tbAdmin.Size = new System.Drawing.Size(359, 108);
            this.tbAdmin.TabIndex = 29;
            // 
            // btnBurnProject
            // 
            this.btnBurnProject.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnBurnProject.ForeColor = System.Drawing.Color.Red;
            this.btnBurnProject.Location = new System.Drawing.Point(263, 14);
            this.btnBurnProject.Name = "btnBurnProject";
            this.btnBurnProject.Size = new System.Drawing.Size(102, 26);
            this.btnBurnProject.TabIndex = 3;
            this.btnBurnProject.Text = "Burn project";
            this.btnBurnProject.UseVisualStyleBackColor = true;
            this.btnBurnProject.Click += new System.EventHandler(this.btnBurnProject_Click);
            // 
            // labelExtra
            // 
            this.labelExtra.AutoSize = true;
            this.labelExtra.Enabled = false;
            this.labelExtra.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelExtra.ForeColor = System.Drawing.Color.RoyalBlue;
            this.labelExtra.Location = new System.Drawing.Point(47, 115);
            this.labelExtra.Name = "labelExtra";
            this.labelExtra.Size = new System.Drawing.Size(126, 16);
            this.labelExtra.TabIndex = 30;
            this.labelExtra.Text = "FOR BETA TESTER";
            this.labelExtra.Visible = false;
            // 
            // linkLabel1
            // 
            this.linkLabel1.AutoSize = true;
            this.linkLabel1.Font = new System.Drawing.Font("Arial", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.linkLabel1.Location = new System.Drawing.Point(387, 164);
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.Size = new System.Drawing.Size(161, 18);
            this.linkLabel1.TabIndex = 31;
            this.linkLabel1.TabStop = true;
            this.linkLabel1.Text = "See instructions here";
            this.linkLabel1.Visible = false;
            this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
            // 
            // radioAlpha
            // 
            this.radioAlpha.AutoSize = true;
            this.radioAlpha.Font = new System.Drawing.Font("Arial", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.radioAlpha.ForeColor = System.Drawing.Color.Red;
            this.radioAlpha.Location = new System.Drawing.Point(14, 10);
            this.radioAlpha.Name = "radioAlpha";
            this.radioAlpha.Size = new System.Drawing.Size(115, 22);
            this.radioAlpha.TabIndex = 30;
            this.radioAlpha.Text = "Internal Test";
            this.radioAlpha.UseVisualStyleBackColor = true;
            this.radioAlpha.CheckedChanged += new System.EventHandler(this.radioAlpha_CheckedChanged);
            // 
            // radioBeta
            // 
            this.radioBeta.AutoSize = true;
            this.radioBeta.Font = new System.Drawing.Font("Arial", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.radioBeta.ForeColor = System.Drawing.Color.Orange;
            this.radioBeta.Location = new System.Drawing.Point(140, 10);
            this.radioBeta.Name = "radioBeta";
            this.radioBeta.Size = new System.Drawing.Size(109, 22);
            this.radioBeta.TabIndex = 31;
            this.radioBeta.Text = "Beta Tester";
            this.radioBeta.UseVisualStyleBackColor = true;
            this.radioBeta.CheckedChanged += new System.EventHandler(this.radioBeta_CheckedChanged);
            // 
            // radioRelease
            // 
            this.radioRelease.AutoSize = true;
            this.radioRelease.Checked = true;
            this.radioRelease.Font = new System.Drawing.Font("Arial", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.radioRelease.ForeColor = System.Drawing.Color.Green;
            this.radioRelease.Location = new System.Drawing.Point(262, 10);
            this.radioRelease.Name = "radioRelease";
            this.radioRelease.Size = new System.Drawing.Size(92, 22);
            this.radioRelease.TabIndex = 32;
            this.radioRelease.TabStop = true;
            this.radioRelease.Text = "End User";
            this.radioRelease.UseVisualStyleBackColor = true;
            this.radioRelease.CheckedChanged += new System.EventHandler(this.radioRelease_CheckedChanged);
            // 
            // panelUser
            // 
            this.panelUser.Controls.Add(this.radioAlpha);
            this.panelUser.Controls.Add(this.radioRelease);
            this.panelUser.Controls.Add(this.radioBeta);
            this.panelUser.Location = new System.Drawing.Point(280, 400);
            this.panelUser.Name = "panelUser";
            this.panelUser.Size = new System.Drawing.Size(371, 44);
            this.panelUser.TabIndex = 33;
            this.panelUser.Visible = false;
            // 
            // btnReturn
            // 
            this.btnReturn.Image = global::Syratra.Properties.Resources.BACK1;
            this.btnReturn.Location = new System.Drawing.Point(542, 220);
            this.btnReturn.Name = "btnReturn";
            this.btnReturn.Size = new System.Drawing.Size(39, 41);
            this.btnReturn.TabIndex = 34;
            this.btnReturn.TabStop = false;
            this.btnReturn.Visible = false;
            this.btnReturn.Click += new System.EventHandler(this.btnReturn_Click);
            this.btnReturn.MouseLeave += new System.EventHandler(this.btnReturn_MouseLeave);
            this.btnReturn.MouseHover += new System.EventHandler(this.btnReturn_MouseHover);
            // 
            // timerReminder
            // 
            this.timerReminder.Interval = 10000;
            this.timerReminder.Tick += new System.EventHandler(this.timerReminder_Tick);
            // 
            // pbar1
            // 
            this.pbar1.BackColor = System.Drawing.Color.Silver;
            this.pbar1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pbar1.ForeColor = System.Drawing.Color.DarkOliveGreen;
            this.pbar1.Gradient = false;
            this.pbar1.Location = new System.Drawing.Point(55, 379);
            this.pbar1.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.pbar1.Name = "pbar1";
            this.pbar1.ShowLabel = false;
            this.pbar1.Size = new System.Drawing.Size(696, 8);
            this.pbar1.TabIndex = 18;
            this.pbar1.Value = 50F;
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.BackgroundImage = global::Syratra.Properties.Resources.minotia3_07;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.ClientSize = new System.Drawing.Size(800, 461);
            this.Controls.Add(this.btnReturn);
            this.Controls.Add(this.panelUser);
            this.Controls.Add(this.linkLabel1);
            this.Controls.Add(this.labelExtra);
            this.Controls.Add(this.labelUpdaterVersion);
            this.Controls.Add(this.btnUpdate);
            this.Controls.Add(this.Instruction);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.labelContactUS);
            this.Controls.Add(this.pbar1);
            this.Controls.Add(this.labelExit);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.labelStatus);
            this.Controls.Add(this.labelDate);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.labelConnect);
            this.Controls.Add(this.labelFileName);
            this.Controls.Add(this.gpBoxAdmin);
            this.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.MaximizeBox = false;
            this.Name = "Form1";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Minotia Firmware Updater";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form1_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.Form1_FormClosed);
            this.Load += new System.EventHandler(this.Form1_Load);
            ((System.ComponentModel.ISupportInitialize)(this.btnUpdate)).EndInit();
            this.gpBoxAdmin.ResumeLayout(false);
            this.gpBoxAdmin.PerformLayout();
            this.panelUser.ResumeLayout(false);
            this.panelUser.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.btnReturn)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label labelConnect;
        private System.Windows.Forms.Label labelFileName;
        private System.Windows.Forms.Label labelDate;
        private System.Windows.Forms.Label labelStatus;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label labelExit;
        private CustomPbar.Pbar pbar1;
        private System.Windows.Forms.PictureBox btnUpdate;
        private System.Windows.Forms.Label labelContactUS;
        private System.Windows.Forms.Timer timer3;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.RichTextBox Instruction;
        private System.Windows.Forms.Button btnLoadDebugFirmware;
        private System.Windows.Forms.Label labelUpdaterVersion;
        private System.Windows.Forms.GroupBox gpBoxAdmin;
        private System.Windows.Forms.Label labelExtra;
        private System.Windows.Forms.LinkLabel linkLabel1;
        private System.Windows.Forms.RadioButton radioRelease;
        private System.Windows.Forms.RadioButton radioBeta;
        private System.Windows.Forms.RadioButton radioAlpha;
        private System.Windows.Forms.Panel panelUser;
        private System.Windows.Forms.ComboBox comboProject;
        private System.Windows.Forms.TextBox tbAdmin;
        private System.Windows.Forms.Button btnBurnProject;
        private System.Windows.Forms.PictureBox btnReturn;
        private System.Windows.Forms.Timer timerReminder;
        private System.Windows.Forms.ToolTip toolTip1;
    }
}
