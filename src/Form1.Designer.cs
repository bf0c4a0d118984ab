namespace _1258_Manager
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            this.textBoxSWVersion = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.buttonGetSWVersion = new System.Windows.Forms.Button();
            this.textBoxStatus = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.textBoxSWPath = new System.Windows.Forms.TextBox();
            this.buttonSetSWPath = new System.Windows.Forms.Button();
            this.buttonBurnSW = new System.Windows.Forms.Button();
            this.progressBarFirmware = new System.Windows.Forms.ProgressBar();
            this.buttonGetSetup = new System.Windows.Forms.Button();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.label3 = new System.Windows.Forms.Label();
            this.textBoxHWVersion = new System.Windows.Forms.TextBox();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.progressBarSetup = new System.Windows.Forms.ProgressBar();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.tabPage3.SuspendLayout();
            this.SuspendLayout();
            // 
            // textBoxSWVersion
            // 
            this.textBoxSWVersion.Location = new System.Drawing.Point(6, 35);
            this.textBoxSWVersion.Name = "textBoxSWVersion";
            this.textBoxSWVersion.ReadOnly = true;
            this.textBoxSWVersion.Size = new System.Drawing.Size(115, 20);
            this.textBoxSWVersion.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 16);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(86, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Firmware version";
            // 
            // buttonGetSWVersion
            // 
            this.buttonGetSWVersion.Enabled = false;
            this.buttonGetSWVersion.Location = new System.Drawing.Point(6, 64);
            this.buttonGetSWVersion.Name = "buttonGetSWVersion";
            this.buttonGetSWVersion.Size = new System.Drawing.Size(64, 23);
            this.buttonGetSWVersion.TabIndex = 2;
            this.buttonGetSWVersion.Text = "Get";
            this.buttonGetSWVersion.UseVisualStyleBackColor = true;
            this.buttonGetSWVersion.Click += new System.EventHandler(this.buttonGetSWVersion_Click);
            // 
            // textBoxStatus
            // 
            this.textBoxStatus.Location = new System.Drawing.Point(7, 157);
            this.textBoxStatus.Multiline = true;
            this.textBoxStatus.Name = "textBoxStatus";
            this.textBoxStatus.ReadOnly = true;
            this.textBoxStatus.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.textBoxStatus.Size = new System.Drawing.Size(534, 71);
            this.textBoxStatus.TabIndex = 3;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(3, 16);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(73, 13);
            this.label2.TabIndex = 4;
            this.label2.Text = "Firmware path";
            // 
            // textBoxSWPath
            // 
            this.textBoxSWPath.Location = new System.Drawing.Point(6, 34);
            this.textBoxSWPath.Name = "textBoxSWPath";
            this.textBoxSWPath.Size = new System.Drawing.Size(521, 20);
            this.textBoxSWPath.TabIndex = 5;
            this.textBoxSWPath.TextChanged += new System.EventHandler(this.OnSWPathChanged);
            // 
            // buttonSetSWPath
            // 
            this.buttonSetSWPath.Location = new System.Drawing.Point(6, 62);
            this.buttonSetSWPath.Name = "buttonSetSWPath";
            this.buttonSetSWPath.Size = new System.Drawing.Size(75, 23);
            this.buttonSetSWPath.TabIndex = 6;
            this.buttonSetSWPath.Text = "Select file";
            this.buttonSetSWPath.UseVisualStyleBackColor = true;
            this.buttonSetSWPath.Click += new System.EventHandler(this.buttonSetSWPath_Click);
            // 
            // buttonBurnSW
            // 
            this.buttonBurnSW.Enabled = false;
            this.buttonBurnSW.Location = new System.Drawing.Point(108, 62);
            this.buttonBurnSW.Name = "buttonBurnSW";
            this.buttonBurnSW.Size = new System.Drawing.Size(75, 23);
            this.buttonBurnSW.TabIndex = 7;
            this.buttonBurnSW.Text = "Update";
            this.buttonBurnSW.UseVisualStyleBackColor = true;
            this.buttonBurnSW.Click += new System.EventHandler(this.buttonBurnSW_Click);
            // 
            // progressBarFirmware
            // 
            this.progressBarFirmware.Location = new System.Drawing.Point(6, 93);
            this.progressBarFirmware.Name = "progressBarFirmware";
            this.progressBarFirmware.Size = new System.Drawing.Size(521, 23);
            this.progressBarFirmware.TabIndex = 8;
            this.progressBarFirmware.Visible = false;
            // 
            // buttonGetSetup
            // 
            this.buttonGetSetup.Enabled = false;
            this.buttonGetSetup.Location = new System.Drawing.Point(6, 60);
            this.buttonGetSetup.Name = "buttonGetSetup";
            this.buttonGetSetup.Size = new System.Drawing.Size(75, 23);
            this.buttonGetSetup.TabIndex = 9;
            this.buttonGetSetup.Text = "Get setup";
            this.buttonGetSetup.UseVisualStyleBackColor = true;
            this.buttonGetSetup.Click += new System.EventHandler(this.buttonGetSetup_Click);
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Controls.Add(this.tabPage3);
            this.tabControl1.Location = new System.Drawing.Point(3, 3);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(542, 148);
            this.tabControl1.TabIndex = 10;
            // 
            // tabPage1
            // 
            this.tabPage1.BackColor = System.Drawing.Color.Transparent;
            this.tabPage1.Controls.Add(this.label3);
            this.tabPage1.Controls.Add(this.textBoxHWVersion);
            this.tabPage1.Controls.Add(this.textBoxSWVersion);
            this.tabPage1.Controls.Add(this.label1);
            this.tabPage1.Controls.Add(this.buttonGetSWVersion);
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(534, 122);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "FW/HW version";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(137, 16);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(90, 13);
            this.label3.TabIndex = 4;
            this.label3.Text = "Hardware version";
            // 
            // textBoxHWVersion
            // 
            this.textBoxHWVersion.Location = new System.Drawing.Point(140, 35);
            this.textBoxHWVersion.Name = "textBoxHWVersion";
            this.textBoxHWVersion.ReadOnly = true;
            this.textBoxHWVersion.Size = new System.Drawing.Size(72, 20);
            this.textBoxHWVersion.TabIndex = 3;
            // 
            // tabPage2
            // 
            this.tabPage2.BackColor = System.Drawing.Color.Transparent;
            this.tabPage2.Controls.Add(this.textBoxSWPath);
            this.tabPage2.Controls.Add(this.progressBarFirmware);
            this.tabPage2.Controls.Add(this.label2);
            this.tabPage2.Controls.Add(this.buttonSetSWPath);
            this.tabPage2.Controls.Add(this.buttonBurnSW);
            this.tabPage2.Location = new System.Drawing.Point(4, 22);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(534, 122);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "FW update";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // tabPage3
            // 
            this.tabPage3.BackColor = System.Drawing.Color.Transparent;
            this.tabPage3.Controls.Add(this.progressBarSetup);
            this.tabPage3.Controls.Add(this.buttonGetSetup);
            this.tabPage3.Location = new System.Drawing.Point(4, 22);
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.Size = new System.Drawing.Size(534, 122);
            this.tabPage3.TabIndex = 2;
            this.tabPage3.Text = "Setup";
            this.tabPage3.UseVisualStyleBackColor = true;
            // 
            // progressBarSetup
            // 
            this.progressBarSetup.Location = new System.Drawing.Point(6, 93);
            this.progressBarSetup.Name = "progressBarSetup";
            this.progressBarSetup.Size = new System.Drawing.Size(521, 23);
            this.progressBarSetup.TabIndex = 10;
            this.progressBarSetup.Visible = false;
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(548, 246);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.textBoxStatus);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "Form1";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "1258 Manager v1.4 by Rentavan 2.0 AB 2008-2009(c)";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.OnFormClosed);
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage1.PerformLayout();
            this.tabPage2.ResumeLayout(false);
            this.tabPage2.PerformLayout();
            this.tabPage3.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.TextBox textBoxSWVersion;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button buttonGetSWVersion;
        private System.Windows.Forms.TextBox textBoxStatus;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox textBoxSWPath;
        private System.Windows.Forms.Button buttonSetSWPath;
        private System.Windows.Forms.Button buttonBurnSW;
        private System.Windows.Forms.ProgressBar progressBarFirmware;
        private System.Windows.Forms.Button buttonGetSetup;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.TabPage tabPage3;
        private System.Windows.Forms.ProgressBar progressBarSetup;
        private System.Windows.Forms.TextBox textBoxHWVersion;
        private System.Windows.Forms.Label label3;
    }
}
