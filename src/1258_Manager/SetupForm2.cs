/*
 * Dialog for one setup block layout: the constructor keeps the caller's SetupInfo and fills the
 * text boxes from fixed offsets. Save writes each box back to the same offsets, rewrites the
 * checksum at 364 last, and closes with DialogResult.OK. A parse failure shows a message and keeps
 * the dialog open, but fields written before the failing one stay changed.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;

namespace _1258_Manager
{
	public class SetupForm2 : SetupForm
	{
		#region GUI Constructors, Destructor and Dispose
		//
		// The Windows Forms designer requires this.
		//

        #region Windows Form Designer
        private System.ComponentModel.IContainer components;
		private System.Windows.Forms.TextBox textBoxSerialNo;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox textBoxGSMS1;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox textBoxGSMS2;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TextBox textBoxBatteryFailLevel;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.TextBox textBoxBatteryTestTime;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.TextBox textBoxGSMBatteryAlarmNr;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.TextBox textBoxGSMBatteryAlarmText;
		private System.Windows.Forms.Button buttonSave;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.TextBox textBoxGSMBatteryResetText;
		public SetupForm2(ref SetupInfo setupInfo)
		{
			this.setupInfo = setupInfo;


			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Must follow InitializeComponent, since it fills the text boxes created there.
			showData();
		}


		/// <summary>
		/// Layout: a UInt32 at 4–7, bytes at 9 and 10, UInt16 values at 16 and 18, then strings at
		/// 20, 41 and 0xca (202), and the checksum at 364. A 20-character number plus its zero
		/// fills 20–40 and a 160-character text fills 41–201, so each box's MaxLength keeps its
		/// string within its slot.
		/// </summary>
		protected void showData()
		{
			textBoxSerialNo.Text = GetUInt32(4);
			textBoxGSMS1.Text = GetByte(9) ;
			textBoxGSMS2.Text = GetByte(10);
			textBoxBatteryFailLevel.Text = GetUInt16(16);
			textBoxBatteryTestTime.Text = GetUInt16(18);
			textBoxGSMBatteryAlarmNr.Text = GetZeroTermString(20);
			textBoxGSMBatteryAlarmText.Text = GetZeroTermString(41);
			textBoxGSMBatteryResetText.Text = GetZeroTermString(0xca);
			crc = GetCrc(364);

		}

		private void buttonSave_Click(object sender, EventArgs e)
		{//save 

			try
			{
				SetUInt32(4, textBoxSerialNo.Text);
				SetByte(9, textBoxGSMS1.Text);
				SetByte(10, textBoxGSMS2.Text);

				SetUInt16(16, textBoxBatteryFailLevel.Text);
				SetUInt16(18, textBoxBatteryTestTime.Text);

				SetZeroTermString(20, textBoxGSMBatteryAlarmNr.Text);
				SetZeroTermString(41, textBoxGSMBatteryAlarmText.Text);
				SetZeroTermString(0xca, textBoxGSMBatteryResetText.Text);
				

				// Comes after every field write so the checksum covers the new bytes.
				SetCrc(364);

				this.DialogResult = DialogResult.OK;
				this.Close();
			}
			catch (Exception ex)
			{
				MessageBox.Show("Save Exception: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}


		}

		/// <summary>
		/// Shows help on a separate STA thread; Join blocks the form's thread until the help dialog
		/// closes.
		/// </summary>
		private void buttonHelp_Click(object sender, EventArgs e)
		{
			Thread t = new Thread(new ThreadStart(helpThreadFunction));
			t.SetApartmentState(ApartmentState.STA);
			t.Start();
			t.Join();
		}

		private void helpThreadFunction()
		{
			HelpBrowser hb = new HelpBrowser("help/setupv1.htm");
			hb.ShowDialog();
			hb.Dispose();
		}

		private void OnFormHelpRequested(object sender, HelpEventArgs hlpevent)
		{
			// Marks the request handled so the form's default help processing does not run as
			// well.
			hlpevent.Handled = true;
			Thread t = new Thread(new ThreadStart(helpThreadFunction));
			t.SetApartmentState(ApartmentState.STA);
			t.Start();
			t.Join();
		}
		
		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SetupForm2));
			this.textBoxSerialNo = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.textBoxGSMS1 = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.textBoxGSMS2 = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.textBoxBatteryFailLevel = new System.Windows.Forms.TextBox();
			this.label5 = new System.Windows.Forms.Label();
			this.textBoxBatteryTestTime = new System.Windows.Forms.TextBox();
			this.label6 = new System.Windows.Forms.Label();
			this.textBoxGSMBatteryAlarmNr = new System.Windows.Forms.TextBox();
			this.label7 = new System.Windows.Forms.Label();
			this.textBoxGSMBatteryAlarmText = new System.Windows.Forms.TextBox();
			this.buttonSave = new System.Windows.Forms.Button();
			this.label8 = new System.Windows.Forms.Label();
			this.textBoxGSMBatteryResetText = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// textBoxSerialNo
			// 
			this.textBoxSerialNo.Location = new System.Drawing.Point(31, 25);
			this.textBoxSerialNo.MaxLength = 10;
			this.textBoxSerialNo.Name = "textBoxSerialNo";
			this.textBoxSerialNo.ReadOnly = true;
			this.textBoxSerialNo.Size = new System.Drawing.Size(121, 20);
			this.textBoxSerialNo.TabIndex = 0;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(31, 9);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(74, 13);
			this.label1.TabIndex = 1;
			this.label1.Text = "Serial number:";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(31, 51);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(121, 13);
			this.label2.TabIndex = 3;
			this.label2.Text = "GSM, Led S1 limit(0-31):";
			// 
			// textBoxGSMS1
			// 
			this.textBoxGSMS1.Location = new System.Drawing.Point(31, 67);
			this.textBoxGSMS1.MaxLength = 2;
			this.textBoxGSMS1.Name = "textBoxGSMS1";
			this.textBoxGSMS1.Size = new System.Drawing.Size(121, 20);
			this.textBoxGSMS1.TabIndex = 0;
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(31, 93);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(121, 13);
			this.label3.TabIndex = 5;
			this.label3.Text = "GSM, Led S2 limit(0-31):";
			// 
			// textBoxGSMS2
			// 
			this.textBoxGSMS2.Location = new System.Drawing.Point(31, 109);
			this.textBoxGSMS2.MaxLength = 2;
			this.textBoxGSMS2.Name = "textBoxGSMS2";
			this.textBoxGSMS2.Size = new System.Drawing.Size(121, 20);
			this.textBoxGSMS2.TabIndex = 1;
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(31, 134);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(105, 13);
			this.label4.TabIndex = 7;
			this.label4.Text = "Battery fail level, mV:";
			// 
			// textBoxBatteryFailLevel
			// 
			this.textBoxBatteryFailLevel.Location = new System.Drawing.Point(31, 150);
			this.textBoxBatteryFailLevel.MaxLength = 5;
			this.textBoxBatteryFailLevel.Name = "textBoxBatteryFailLevel";
			this.textBoxBatteryFailLevel.Size = new System.Drawing.Size(121, 20);
			this.textBoxBatteryFailLevel.TabIndex = 2;
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(31, 176);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(113, 13);
			this.label5.TabIndex = 9;
			this.label5.Text = "Battery test time, secs:";
			// 
			// textBoxBatteryTestTime
			// 
			this.textBoxBatteryTestTime.Location = new System.Drawing.Point(31, 192);
			this.textBoxBatteryTestTime.MaxLength = 4;
			this.textBoxBatteryTestTime.Name = "textBoxBatteryTestTime";
			this.textBoxBatteryTestTime.Size = new System.Drawing.Size(121, 20);
			this.textBoxBatteryTestTime.TabIndex = 3;
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.Location = new System.Drawing.Point(31, 219);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(110, 13);
			this.label6.TabIndex = 11;
			this.label6.Text = "GSM Battery alarm nr:";
			// 
			// textBoxGSMBatteryAlarmNr
			// 
			this.textBoxGSMBatteryAlarmNr.Location = new System.Drawing.Point(31, 235);
			this.textBoxGSMBatteryAlarmNr.MaxLength = 20;
			this.textBoxGSMBatteryAlarmNr.Name = "textBoxGSMBatteryAlarmNr";
			this.textBoxGSMBatteryAlarmNr.Size = new System.Drawing.Size(121, 20);
			this.textBoxGSMBatteryAlarmNr.TabIndex = 4;
			// 
			// label7
			// 
			this.label7.AutoSize = true;
			this.label7.Location = new System.Drawing.Point(31, 260);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(118, 13);
			this.label7.TabIndex = 13;
			this.label7.Text = "GSM Battery alarm text:";
			// 
			// textBoxGSMBatteryAlarmText
			// 
			this.textBoxGSMBatteryAlarmText.Location = new System.Drawing.Point(31, 276);
			this.textBoxGSMBatteryAlarmText.MaxLength = 160;
			this.textBoxGSMBatteryAlarmText.Multiline = true;
			this.textBoxGSMBatteryAlarmText.Name = "textBoxGSMBatteryAlarmText";
			this.textBoxGSMBatteryAlarmText.Size = new System.Drawing.Size(121, 71);
			this.textBoxGSMBatteryAlarmText.TabIndex = 5;
			// 
			// buttonSave
			// 
			this.buttonSave.Location = new System.Drawing.Point(54, 460);
			this.buttonSave.Name = "buttonSave";
			this.buttonSave.Size = new System.Drawing.Size(75, 23);
			this.buttonSave.TabIndex = 6;
			this.buttonSave.Text = "Save";
			this.buttonSave.UseVisualStyleBackColor = true;
			this.buttonSave.Click += new System.EventHandler(this.buttonSave_Click);
			// 
			// label8
			// 
			this.label8.AutoSize = true;
			this.label8.Location = new System.Drawing.Point(31, 359);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(116, 13);
			this.label8.TabIndex = 14;
			this.label8.Text = "GSM Battery reset text:";
			// 
			// textBoxGSMBatteryResetText
			// 
			this.textBoxGSMBatteryResetText.Location = new System.Drawing.Point(31, 375);
			this.textBoxGSMBatteryResetText.MaxLength = 160;
			this.textBoxGSMBatteryResetText.Multiline = true;
			this.textBoxGSMBatteryResetText.Name = "textBoxGSMBatteryResetText";
			this.textBoxGSMBatteryResetText.Size = new System.Drawing.Size(121, 71);
			this.textBoxGSMBatteryResetText.TabIndex = 15;
			// 
			// SetupForm2
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(183, 494);
			this.Controls.Add(this.textBoxGSMBatteryResetText);
			this.Controls.Add(this.label8);
			this.Controls.Add(this.buttonSave);
			this.Controls.Add(this.label7);
			this.Controls.Add(this.textBoxGSMBatteryAlarmText);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.textBoxGSMBatteryAlarmNr);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.textBoxBatteryTestTime);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.textBoxBatteryFailLevel);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.textBoxGSMS2);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.textBoxGSMS1);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.textBoxSerialNo);
			this.HelpButton = true;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SetupForm2";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Setup Info v2";
			this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.OnFormHelpRequested);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
        #endregion
	}
}
