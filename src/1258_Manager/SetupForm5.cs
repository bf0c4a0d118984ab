/*
 * Shows one device setup record in a dialog for editing and writes it back. The constructor stores
 * the record, builds the controls and calls showData, which reads each field at a fixed numeric
 * position through the base class's Get helpers into text boxes and combo boxes and keeps the
 * checksum read at position 380. buttonSave_Click writes every field back with the matching Set
 * call at the same position, then calls SetCrc(380) and closes with OK. The tone combo boxes are
 * linked: picking a country fills in all tone choices, and changing any single tone resets the
 * country to the empty entry.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;

namespace _1258_Manager
{
	/// <summary>
	/// Edit dialog for the version 5 layout of the setup record, built on the shared SetupForm base
	/// that supplies the field accessors and the crc field.
	/// </summary>
	public class SetupForm5 : SetupForm
	{
		/// <summary>
		/// Conversion constants for the two gain fields. The same constant goes to the list
		/// builder, the raw-to-dB conversion and the dB-to-raw conversion, so both directions use
		/// the same scale.
		/// </summary>
		private const int GsmOutDb = 20000;
		private const int GsmInDb = 23142;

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
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.ComboBox comboBoxGSMAttOut;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.ComboBox comboBoxGSMGainIn;
		private System.Windows.Forms.TextBox textBoxPOTS1TotalCycleTime;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.GroupBox groupBoxPOTS1;
		private System.Windows.Forms.TextBox textBoxPOTS1PowerUpTime;
		private System.Windows.Forms.Label label12;
		private System.Windows.Forms.ComboBox comboBoxPOTS1PowersavingMode;
		private System.Windows.Forms.CheckBox checkBoxOwnTones;
		private System.Windows.Forms.ComboBox comboBoxTonesCountry;
		private System.Windows.Forms.Label labelCountry;
		private System.Windows.Forms.GroupBox groupBoxTones;
		private System.Windows.Forms.Label label13;
		private System.Windows.Forms.ComboBox comboBoxTonesDialtone;
		private System.Windows.Forms.GroupBox groupBoxOwnGSMTones;
		private System.Windows.Forms.ComboBox comboBoxTonesRingtone;
		private System.Windows.Forms.Label labelRingtone;
		private System.Windows.Forms.ComboBox comboBoxTonesBusyTone;
		private System.Windows.Forms.Label label14;
		private System.Windows.Forms.Label labelCongestiontone;
		private System.Windows.Forms.ComboBox comboBoxTonesCongestionTone;
		private System.Windows.Forms.Label labelDialToneBatteryFault;
		private System.Windows.Forms.ComboBox comboBoxTonesDialToneBatteryFault;
		private System.Windows.Forms.Label labelRingSignal;
		private System.Windows.Forms.ComboBox comboBoxRingSignal;

		/// <summary>
		/// Set only by showData from the flag at position 371. When it is true, the stored
		/// battery-fault tone index is shifted by one to get the combo index. Save does not read
		/// this field; it rebuilds the flag from the combo selection.
		/// </summary>
		private bool CongestionToneBatteryFault;

		/// <summary>
		/// Disposes the designer component container only on an explicit dispose, then lets the
		/// base form release the rest.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// The order of Items in each DropDownList is the stored encoding, because showData and
		/// save map stored bytes to and from SelectedIndex directly. Reordering the items changes
		/// what saved values mean, and the country list order must match the case numbers in
		/// OnCountrySelect.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new ComponentResourceManager(typeof(SetupForm5));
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
			this.label9 = new System.Windows.Forms.Label();
			this.comboBoxGSMAttOut = new System.Windows.Forms.ComboBox();
			this.label10 = new System.Windows.Forms.Label();
			this.comboBoxGSMGainIn = new System.Windows.Forms.ComboBox();
			this.textBoxPOTS1TotalCycleTime = new System.Windows.Forms.TextBox();
			this.label11 = new System.Windows.Forms.Label();
			this.groupBoxPOTS1 = new System.Windows.Forms.GroupBox();
			this.comboBoxPOTS1PowersavingMode = new System.Windows.Forms.ComboBox();
			this.textBoxPOTS1PowerUpTime = new System.Windows.Forms.TextBox();
			this.label12 = new System.Windows.Forms.Label();
			this.checkBoxOwnTones = new System.Windows.Forms.CheckBox();
			this.comboBoxTonesCountry = new System.Windows.Forms.ComboBox();
			this.labelCountry = new System.Windows.Forms.Label();
			this.groupBoxTones = new System.Windows.Forms.GroupBox();
			this.labelDialToneBatteryFault = new System.Windows.Forms.Label();
			this.labelRingSignal = new System.Windows.Forms.Label();
			this.comboBoxRingSignal = new System.Windows.Forms.ComboBox();
			this.comboBoxTonesDialToneBatteryFault = new System.Windows.Forms.ComboBox();
			this.labelCongestiontone = new System.Windows.Forms.Label();
			this.comboBoxTonesCongestionTone = new System.Windows.Forms.ComboBox();
			this.groupBoxOwnGSMTones = new System.Windows.Forms.GroupBox();
			this.comboBoxTonesBusyTone = new System.Windows.Forms.ComboBox();
			this.label14 = new System.Windows.Forms.Label();
			this.comboBoxTonesRingtone = new System.Windows.Forms.ComboBox();
			this.labelRingtone = new System.Windows.Forms.Label();
			this.label13 = new System.Windows.Forms.Label();
			this.comboBoxTonesDialtone = new System.Windows.Forms.ComboBox();
			this.groupBoxPOTS1.SuspendLayout();
			this.groupBoxTones.SuspendLayout();
			this.groupBoxOwnGSMTones.SuspendLayout();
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
			this.label7.Location = new System.Drawing.Point(176, 9);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(118, 13);
			this.label7.TabIndex = 13;
			this.label7.Text = "GSM Battery alarm text:";
			// 
			// textBoxGSMBatteryAlarmText
			// 
			this.textBoxGSMBatteryAlarmText.Location = new System.Drawing.Point(179, 25);
			this.textBoxGSMBatteryAlarmText.MaxLength = 160;
			this.textBoxGSMBatteryAlarmText.Multiline = true;
			this.textBoxGSMBatteryAlarmText.Name = "textBoxGSMBatteryAlarmText";
			this.textBoxGSMBatteryAlarmText.Size = new System.Drawing.Size(136, 62);
			this.textBoxGSMBatteryAlarmText.TabIndex = 5;
			// 
			// buttonSave
			// 
			this.buttonSave.Location = new System.Drawing.Point(257, 404);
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
			this.label8.Location = new System.Drawing.Point(178, 93);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(116, 13);
			this.label8.TabIndex = 14;
			this.label8.Text = "GSM Battery reset text:";
			// 
			// textBoxGSMBatteryResetText
			// 
			this.textBoxGSMBatteryResetText.Location = new System.Drawing.Point(178, 109);
			this.textBoxGSMBatteryResetText.MaxLength = 160;
			this.textBoxGSMBatteryResetText.Multiline = true;
			this.textBoxGSMBatteryResetText.Name = "textBoxGSMBatteryResetText";
			this.textBoxGSMBatteryResetText.Size = new System.Drawing.Size(136, 62);
			this.textBoxGSMBatteryResetText.TabIndex = 15;
			// 
			// label9
			// 
			this.label9.AutoSize = true;
			this.label9.Location = new System.Drawing.Point(178, 176);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(116, 13);
			this.label9.TabIndex = 16;
			this.label9.Text = "Gain(dB): GSM->POTS";
			// 
			// comboBoxGSMAttOut
			// 
			this.comboBoxGSMAttOut.FormattingEnabled = true;
			this.comboBoxGSMAttOut.Location = new System.Drawing.Point(180, 192);
			this.comboBoxGSMAttOut.Name = "comboBoxGSMAttOut";
			this.comboBoxGSMAttOut.Size = new System.Drawing.Size(134, 21);
			this.comboBoxGSMAttOut.TabIndex = 18;
			// 
			// label10
			// 
			this.label10.AutoSize = true;
			this.label10.Location = new System.Drawing.Point(178, 219);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(116, 13);
			this.label10.TabIndex = 19;
			this.label10.Text = "Gain(dB): POTS->GSM";
			// 
			// comboBoxGSMGainIn
			// 
			this.comboBoxGSMGainIn.FormattingEnabled = true;
			this.comboBoxGSMGainIn.Location = new System.Drawing.Point(180, 235);
			this.comboBoxGSMGainIn.Name = "comboBoxGSMGainIn";
			this.comboBoxGSMGainIn.Size = new System.Drawing.Size(134, 21);
			this.comboBoxGSMGainIn.TabIndex = 20;
			// 
			// textBoxPOTS1TotalCycleTime
			// 
			this.textBoxPOTS1TotalCycleTime.Location = new System.Drawing.Point(6, 63);
			this.textBoxPOTS1TotalCycleTime.MaxLength = 20;
			this.textBoxPOTS1TotalCycleTime.Name = "textBoxPOTS1TotalCycleTime";
			this.textBoxPOTS1TotalCycleTime.Size = new System.Drawing.Size(113, 20);
			this.textBoxPOTS1TotalCycleTime.TabIndex = 21;
			// 
			// label11
			// 
			this.label11.AutoSize = true;
			this.label11.Location = new System.Drawing.Point(3, 45);
			this.label11.Name = "label11";
			this.label11.Size = new System.Drawing.Size(116, 13);
			this.label11.TabIndex = 22;
			this.label11.Text = "Total cycle time(ms*10)";
			// 
			// groupBoxPOTS1
			// 
			this.groupBoxPOTS1.Controls.Add(this.comboBoxPOTS1PowersavingMode);
			this.groupBoxPOTS1.Controls.Add(this.textBoxPOTS1PowerUpTime);
			this.groupBoxPOTS1.Controls.Add(this.label12);
			this.groupBoxPOTS1.Controls.Add(this.textBoxPOTS1TotalCycleTime);
			this.groupBoxPOTS1.Controls.Add(this.label11);
			this.groupBoxPOTS1.Location = new System.Drawing.Point(31, 262);
			this.groupBoxPOTS1.Name = "groupBoxPOTS1";
			this.groupBoxPOTS1.Size = new System.Drawing.Size(283, 96);
			this.groupBoxPOTS1.TabIndex = 23;
			this.groupBoxPOTS1.TabStop = false;
			this.groupBoxPOTS1.Text = "POTS 1 power saving";
			// 
			// comboBoxPOTS1PowersavingMode
			// 
			this.comboBoxPOTS1PowersavingMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxPOTS1PowersavingMode.FormattingEnabled = true;
			this.comboBoxPOTS1PowersavingMode.Items.AddRange(new object[] {
            "Off",
            "Always on",
            "Battery only"});
			this.comboBoxPOTS1PowersavingMode.Location = new System.Drawing.Point(6, 19);
			this.comboBoxPOTS1PowersavingMode.Name = "comboBoxPOTS1PowersavingMode";
			this.comboBoxPOTS1PowersavingMode.Size = new System.Drawing.Size(115, 21);
			this.comboBoxPOTS1PowersavingMode.TabIndex = 25;
			this.comboBoxPOTS1PowersavingMode.SelectedIndexChanged += new System.EventHandler(this.comboBoxPOTS1PowersavingMode_SelectedIndexChanged);
			// 
			// textBoxPOTS1PowerUpTime
			// 
			this.textBoxPOTS1PowerUpTime.Location = new System.Drawing.Point(148, 63);
			this.textBoxPOTS1PowerUpTime.MaxLength = 20;
			this.textBoxPOTS1PowerUpTime.Name = "textBoxPOTS1PowerUpTime";
			this.textBoxPOTS1PowerUpTime.Size = new System.Drawing.Size(109, 20);
			this.textBoxPOTS1PowerUpTime.TabIndex = 23;
			// 
			// label12
			// 
			this.label12.AutoSize = true;
			this.label12.Location = new System.Drawing.Point(148, 45);
			this.label12.Name = "label12";
			this.label12.Size = new System.Drawing.Size(109, 13);
			this.label12.TabIndex = 24;
			this.label12.Text = "Power up time(ms*10)";
			// 
			// checkBoxOwnTones
			// 
			this.checkBoxOwnTones.AutoSize = true;
			this.checkBoxOwnTones.Location = new System.Drawing.Point(9, 19);
			this.checkBoxOwnTones.Name = "checkBoxOwnTones";
			this.checkBoxOwnTones.Size = new System.Drawing.Size(151, 17);
			this.checkBoxOwnTones.TabIndex = 25;
			this.checkBoxOwnTones.Text = "Generate local GSM tones";
			this.checkBoxOwnTones.UseVisualStyleBackColor = true;
			this.checkBoxOwnTones.CheckedChanged += new System.EventHandler(this.OnGenerateOwnTonesChanged);
			// 
			// comboBoxTonesCountry
			// 
			this.comboBoxTonesCountry.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxTonesCountry.FormattingEnabled = true;
			this.comboBoxTonesCountry.Items.AddRange(new object[] {
            "",
            "France",
            "Germany",
            "Great Britain",
            "Italy",
            "Spain"});
			this.comboBoxTonesCountry.Location = new System.Drawing.Point(11, 39);
			this.comboBoxTonesCountry.Name = "comboBoxTonesCountry";
			this.comboBoxTonesCountry.Size = new System.Drawing.Size(158, 21);
			this.comboBoxTonesCountry.TabIndex = 26;
			this.comboBoxTonesCountry.SelectedIndexChanged += new System.EventHandler(this.OnCountrySelect);
			// 
			// labelCountry
			// 
			this.labelCountry.AutoSize = true;
			this.labelCountry.Location = new System.Drawing.Point(10, 21);
			this.labelCountry.Name = "labelCountry";
			this.labelCountry.Size = new System.Drawing.Size(43, 13);
			this.labelCountry.TabIndex = 26;
			this.labelCountry.Text = "Country";
			// 
			// groupBoxTones
			// 
			this.groupBoxTones.Controls.Add(this.labelDialToneBatteryFault);
			this.groupBoxTones.Controls.Add(this.labelRingSignal);
			this.groupBoxTones.Controls.Add(this.comboBoxRingSignal);
			this.groupBoxTones.Controls.Add(this.comboBoxTonesDialToneBatteryFault);
			this.groupBoxTones.Controls.Add(this.labelCongestiontone);
			this.groupBoxTones.Controls.Add(this.comboBoxTonesCongestionTone);
			this.groupBoxTones.Controls.Add(this.groupBoxOwnGSMTones);
			this.groupBoxTones.Controls.Add(this.label13);
			this.groupBoxTones.Controls.Add(this.comboBoxTonesDialtone);
			this.groupBoxTones.Controls.Add(this.comboBoxTonesCountry);
			this.groupBoxTones.Controls.Add(this.labelCountry);
			this.groupBoxTones.Location = new System.Drawing.Point(338, 9);
			this.groupBoxTones.Name = "groupBoxTones";
			this.groupBoxTones.Size = new System.Drawing.Size(286, 401);
			this.groupBoxTones.TabIndex = 27;
			this.groupBoxTones.TabStop = false;
			this.groupBoxTones.Text = "Tone generation";
			// 
			// labelDialToneBatteryFault
			// 
			this.labelDialToneBatteryFault.AutoSize = true;
			this.labelDialToneBatteryFault.Location = new System.Drawing.Point(11, 254);
			this.labelDialToneBatteryFault.Name = "labelDialToneBatteryFault";
			this.labelDialToneBatteryFault.Size = new System.Drawing.Size(168, 13);
			this.labelDialToneBatteryFault.TabIndex = 35;
			this.labelDialToneBatteryFault.Text = "Dial/Congestion tone, battery fault";
			// 
			// labelRingSignal
			// 
			this.labelRingSignal.AutoSize = true;
			this.labelRingSignal.Location = new System.Drawing.Point(11, 345);
			this.labelRingSignal.Name = "labelRingSignal";
			this.labelRingSignal.Size = new System.Drawing.Size(59, 13);
			this.labelRingSignal.TabIndex = 33;
			this.labelRingSignal.Text = "Ring signal";
			// 
			// comboBoxRingSignal
			// 
			this.comboBoxRingSignal.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxRingSignal.FormattingEnabled = true;
			this.comboBoxRingSignal.Items.AddRange(new object[] {
            "25 Hz, 1500/3000 ms",
            "50 Hz, 1500/3500 ms",
            "25 Hz, 1000/4000 ms",
            "25 Hz, 350/220/400/200/400/2000 ms"});
			this.comboBoxRingSignal.Location = new System.Drawing.Point(13, 363);
			this.comboBoxRingSignal.Name = "comboBoxRingSignal";
			this.comboBoxRingSignal.Size = new System.Drawing.Size(249, 21);
			this.comboBoxRingSignal.TabIndex = 32;
			this.comboBoxRingSignal.SelectedIndexChanged += new System.EventHandler(this.OnRingSignalChange);
			// 
			// comboBoxTonesDialToneBatteryFault
			// 
			this.comboBoxTonesDialToneBatteryFault.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxTonesDialToneBatteryFault.FormattingEnabled = true;
			this.comboBoxTonesDialToneBatteryFault.Items.AddRange(new object[] {
            "Disabled",
            "425 Hz, 1000/250/250/250 ms"});
			this.comboBoxTonesDialToneBatteryFault.Location = new System.Drawing.Point(13, 272);
			this.comboBoxTonesDialToneBatteryFault.Name = "comboBoxTonesDialToneBatteryFault";
			this.comboBoxTonesDialToneBatteryFault.Size = new System.Drawing.Size(249, 21);
			this.comboBoxTonesDialToneBatteryFault.TabIndex = 34;
			this.comboBoxTonesDialToneBatteryFault.SelectedIndexChanged += new System.EventHandler(this.OnDialToneBatteryFaultChange);
			// 
			// labelCongestiontone
			// 
			this.labelCongestiontone.AutoSize = true;
			this.labelCongestiontone.Location = new System.Drawing.Point(11, 208);
			this.labelCongestiontone.Name = "labelCongestiontone";
			this.labelCongestiontone.Size = new System.Drawing.Size(84, 13);
			this.labelCongestiontone.TabIndex = 31;
			this.labelCongestiontone.Text = "Congestion tone";
			// 
			// comboBoxTonesCongestionTone
			// 
			this.comboBoxTonesCongestionTone.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxTonesCongestionTone.FormattingEnabled = true;
			this.comboBoxTonesCongestionTone.Items.AddRange(new object[] {
            "425 Hz, 200/200/200/200/200/600 ms",
            "440 Hz, 500/500 ms",
            "425 Hz, 500/500 ms",
            "400 Hz, 350/225 ms"});
			this.comboBoxTonesCongestionTone.Location = new System.Drawing.Point(13, 226);
			this.comboBoxTonesCongestionTone.Name = "comboBoxTonesCongestionTone";
			this.comboBoxTonesCongestionTone.Size = new System.Drawing.Size(249, 21);
			this.comboBoxTonesCongestionTone.TabIndex = 30;
			this.comboBoxTonesCongestionTone.SelectedIndexChanged += new System.EventHandler(this.OnCongestionToneChange);
			// 
			// groupBoxOwnGSMTones
			// 
			this.groupBoxOwnGSMTones.Controls.Add(this.comboBoxTonesBusyTone);
			this.groupBoxOwnGSMTones.Controls.Add(this.label14);
			this.groupBoxOwnGSMTones.Controls.Add(this.comboBoxTonesRingtone);
			this.groupBoxOwnGSMTones.Controls.Add(this.labelRingtone);
			this.groupBoxOwnGSMTones.Controls.Add(this.checkBoxOwnTones);
			this.groupBoxOwnGSMTones.Location = new System.Drawing.Point(11, 66);
			this.groupBoxOwnGSMTones.Name = "groupBoxOwnGSMTones";
			this.groupBoxOwnGSMTones.Size = new System.Drawing.Size(264, 137);
			this.groupBoxOwnGSMTones.TabIndex = 29;
			this.groupBoxOwnGSMTones.TabStop = false;
			this.groupBoxOwnGSMTones.Text = "Local GSM tones";
			// 
			// comboBoxTonesBusyTone
			// 
			this.comboBoxTonesBusyTone.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxTonesBusyTone.FormattingEnabled = true;
			this.comboBoxTonesBusyTone.Items.AddRange(new object[] {
            "425 Hz, 200/200 ms",
            "440 Hz, 500/500 ms",
            "425 Hz, 500/500 ms",
            "400 Hz, 375/375 ms"});
			this.comboBoxTonesBusyTone.Location = new System.Drawing.Point(9, 101);
			this.comboBoxTonesBusyTone.Name = "comboBoxTonesBusyTone";
			this.comboBoxTonesBusyTone.Size = new System.Drawing.Size(249, 21);
			this.comboBoxTonesBusyTone.TabIndex = 32;
			this.comboBoxTonesBusyTone.SelectedIndexChanged += new System.EventHandler(this.OnBusyToneChange);
			// 
			// label14
			// 
			this.label14.AutoSize = true;
			this.label14.Location = new System.Drawing.Point(9, 85);
			this.label14.Name = "label14";
			this.label14.Size = new System.Drawing.Size(54, 13);
			this.label14.TabIndex = 31;
			this.label14.Text = "Busy tone";
			// 
			// comboBoxTonesRingtone
			// 
			this.comboBoxTonesRingtone.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxTonesRingtone.FormattingEnabled = true;
			this.comboBoxTonesRingtone.Items.AddRange(new object[] {
            "425 Hz, 1500/3000 ms",
            "440 Hz, 1500/3500 ms",
            "425 Hz, 1000/4000 ms",
            "400/450 Hz, 350/220/400/200/400/2000 ms"});
			this.comboBoxTonesRingtone.Location = new System.Drawing.Point(9, 58);
			this.comboBoxTonesRingtone.Name = "comboBoxTonesRingtone";
			this.comboBoxTonesRingtone.Size = new System.Drawing.Size(249, 21);
			this.comboBoxTonesRingtone.TabIndex = 30;
			this.comboBoxTonesRingtone.SelectedIndexChanged += new System.EventHandler(this.OnRingToneChange);
			// 
			// labelRingtone
			// 
			this.labelRingtone.AutoSize = true;
			this.labelRingtone.Location = new System.Drawing.Point(7, 42);
			this.labelRingtone.Name = "labelRingtone";
			this.labelRingtone.Size = new System.Drawing.Size(80, 13);
			this.labelRingtone.TabIndex = 30;
			this.labelRingtone.Text = "Ring back tone";
			// 
			// label13
			// 
			this.label13.AutoSize = true;
			this.label13.Location = new System.Drawing.Point(12, 300);
			this.label13.Name = "label13";
			this.label13.Size = new System.Drawing.Size(49, 13);
			this.label13.TabIndex = 28;
			this.label13.Text = "Dial tone";
			// 
			// comboBoxTonesDialtone
			// 
			this.comboBoxTonesDialtone.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxTonesDialtone.FormattingEnabled = true;
			this.comboBoxTonesDialtone.Items.AddRange(new object[] {
            "400/450 Hz, continously",
            "425 Hz, continously",
            "440 Hz, continously"});
			this.comboBoxTonesDialtone.Location = new System.Drawing.Point(14, 318);
			this.comboBoxTonesDialtone.Name = "comboBoxTonesDialtone";
			this.comboBoxTonesDialtone.Size = new System.Drawing.Size(249, 21);
			this.comboBoxTonesDialtone.TabIndex = 27;
			this.comboBoxTonesDialtone.SelectedIndexChanged += new System.EventHandler(this.OnDialToneChange);
			// 
			// SetupForm5
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(659, 441);
			this.Controls.Add(this.groupBoxTones);
			this.Controls.Add(this.groupBoxPOTS1);
			this.Controls.Add(this.comboBoxGSMGainIn);
			this.Controls.Add(this.label10);
			this.Controls.Add(this.comboBoxGSMAttOut);
			this.Controls.Add(this.label9);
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
			this.Name = "SetupForm5";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Setup Info v5";
			this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.OnFormHelpRequested);
			this.groupBoxPOTS1.ResumeLayout(false);
			this.groupBoxPOTS1.PerformLayout();
			this.groupBoxTones.ResumeLayout(false);
			this.groupBoxTones.PerformLayout();
			this.groupBoxOwnGSMTones.ResumeLayout(false);
			this.groupBoxOwnGSMTones.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		/// <summary>
		/// InitializeComponent must run before showData, because showData fills controls that
		/// InitializeComponent creates.
		/// </summary>
		public SetupForm5(ref SetupInfo setupInfo)
		{
			this.setupInfo = setupInfo;
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			showData();
		}

		/// <summary>
		/// Setting SelectedIndex or Checked here fires the wired change handlers, so loading the
		/// data also resets the country and may overwrite the power-saving text boxes.
		/// </summary>
		protected void showData()
		{
			textBoxSerialNo.Text = GetUInt32(4);
			textBoxGSMS1.Text = GetByte(9);
			textBoxGSMS2.Text = GetByte(10);
			textBoxBatteryFailLevel.Text = GetUInt16(16);
			textBoxBatteryTestTime.Text = GetUInt16(18);
			textBoxGSMBatteryAlarmNr.Text = GetZeroTermString(20);
			textBoxGSMBatteryAlarmText.Text = GetZeroTermString(41);
			textBoxGSMBatteryResetText.Text = GetZeroTermString(202);

			// GsmOutDb
			string[] outDbStr = getMinMaxGsmOutDb(0, 32767, GsmOutDb);
			comboBoxGSMAttOut.Items.AddRange(outDbStr);
			// Converts the raw 16-bit value to dB and rounds it to one decimal, midpoint away from
			// zero (2.45 becomes 2.5). The rounded text may not match any entry in the list.
			double tmpDb = getOutDb(GetUInt16(364), GsmOutDb);
			tmpDb = System.Math.Round(tmpDb, 1, System.MidpointRounding.AwayFromZero);
			comboBoxGSMAttOut.Text = tmpDb.ToString();

			// GsmInDb
			string[] inDbStr = getMinMaxGsmInDb(0, 32767, GsmInDb);
			comboBoxGSMGainIn.Items.AddRange(inDbStr);
			tmpDb = getInDb(GetUInt16(366), GsmInDb);
			tmpDb = System.Math.Round(tmpDb,1, System.MidpointRounding.AwayFromZero);
			comboBoxGSMGainIn.Text = tmpDb.ToString();

			textBoxPOTS1TotalCycleTime.Text = GetUInt16(368);
			textBoxPOTS1PowerUpTime.Text = GetByte(370);


			// Any stored value other than "0" counts as set.
			if(GetByte(371)!="0")
			{
				CongestionToneBatteryFault = true;
			}
			else{
				CongestionToneBatteryFault = false;
			}

			int enumValue = Convert.ToInt32(GetByte(372));
			// The first selection from -1 fires comboBoxPOTS1PowersavingMode_SelectedIndexChanged.
			// For 'Off' (index 0, also the fallback for out-of-range values) it overwrites the two
			// time boxes just filled with "0" and disables them.
			if(enumValue<comboBoxPOTS1PowersavingMode.Items.Count)
			{
				comboBoxPOTS1PowersavingMode.SelectedIndex = enumValue;
			}
			else
			{
				comboBoxPOTS1PowersavingMode.SelectedIndex = 0;
			}

			// Checked starts false, so only a stored non-zero value fires
			// OnGenerateOwnTonesChanged. That is why setOwnTonesEnabled is called explicitly
			// below.
			enumValue = Convert.ToInt32(GetByte(373));
			if(enumValue==0)
			{
				checkBoxOwnTones.Checked = false;
			}
			else
			{
				checkBoxOwnTones.Checked = true;
			}

			enumValue = Convert.ToInt32(GetByte(374));
			// An out-of-range stored value leaves the combo with no selection instead of falling
			// back to 0.
			if(enumValue<comboBoxTonesRingtone.Items.Count)
			{
				comboBoxTonesRingtone.SelectedIndex = enumValue;
			}

			enumValue = Convert.ToInt32(GetByte(375));
			if(enumValue<comboBoxTonesBusyTone.Items.Count)
			{
				comboBoxTonesBusyTone.SelectedIndex = enumValue;
			}
			
			enumValue = Convert.ToInt32(GetByte(376));
			if(enumValue<comboBoxTonesCongestionTone.Items.Count)
			{
				comboBoxTonesCongestionTone.SelectedIndex = enumValue;
			}
			
			enumValue = Convert.ToInt32(GetByte(377));
			if(enumValue<comboBoxRingSignal.Items.Count)
			{
				comboBoxRingSignal.SelectedIndex = enumValue;
			}


			enumValue = Convert.ToInt32(GetByte(378));
			if(enumValue<comboBoxTonesDialtone.Items.Count)
			{
				comboBoxTonesDialtone.SelectedIndex = enumValue;
			}

			enumValue = Convert.ToInt32(GetByte(379));
			// With two items, this test accepts only a stored 0. With the flag set, stored 0
			// becomes index 1 (the tone); without it, index 0 ('Disabled'). Any other stored value
			// leaves the combo unselected.
			if(enumValue<(comboBoxTonesDialToneBatteryFault.Items.Count-1))
			{
				// Index 0 is 'Disabled', the stored tone index is shifted by one when the fault tone is enabled
				if(CongestionToneBatteryFault)
				{
					enumValue++;
				}
				comboBoxTonesDialToneBatteryFault.SelectedIndex = enumValue;
			}

			// Set ownTones enabled
			setOwnTonesEnabled();
			
			// Read last, after all fields have been shown.
			crc = GetCrc(380);
		}

		/// <summary>
		/// If any Set call throws, the error is shown and the dialog stays open without a
		/// DialogResult. Calls that ran before the failure have already written their values.
		/// </summary>
		private void buttonSave_Click(object sender, System.EventArgs e)
		{
			try
			{
				SetUInt32(4, textBoxSerialNo.Text);
				SetByte(9, textBoxGSMS1.Text);
				SetByte(10, textBoxGSMS2.Text);
				SetUInt16(16, textBoxBatteryFailLevel.Text);
				SetUInt16(18, textBoxBatteryTestTime.Text);
				SetZeroTermString(20, textBoxGSMBatteryAlarmNr.Text);
				SetZeroTermString(41, textBoxGSMBatteryAlarmText.Text);
				SetZeroTermString(202, textBoxGSMBatteryResetText.Text);
				// Turns the combo text back into the raw value with the same constant used when
				// loading.
				SetUInt16(364, getOutDbRaw(comboBoxGSMAttOut.Text, GsmOutDb).ToString());
				SetUInt16(366, getInDbRaw(comboBoxGSMGainIn.Text, GsmInDb).ToString());
				SetUInt16(368, textBoxPOTS1TotalCycleTime.Text);
				SetByte(370, textBoxPOTS1PowerUpTime.Text);
				// The flag is taken from the combo, not from CongestionToneBatteryFault. Index 1
				// saves flag 1 and tone index 0, the reverse of the shift in showData.
				if(comboBoxTonesDialToneBatteryFault.SelectedIndex > 0)
				{
					SetByte(371, "1");
				}
				else
				{
					SetByte(371, "0");
				}
				SetByte(372, comboBoxPOTS1PowersavingMode.SelectedIndex.ToString());
				if(checkBoxOwnTones.Checked)
				{
					SetByte(373, "1");
				}
				else
				{
					SetByte(373, "0");
				}
				SetByte(374, comboBoxTonesRingtone.SelectedIndex.ToString());
				SetByte(375, comboBoxTonesBusyTone.SelectedIndex.ToString());
				SetByte(376, comboBoxTonesCongestionTone.SelectedIndex.ToString());
				SetByte(377, comboBoxRingSignal.SelectedIndex.ToString());
				SetByte(378, comboBoxTonesDialtone.SelectedIndex.ToString());

				int tmpInt = comboBoxTonesDialToneBatteryFault.SelectedIndex;
				if(tmpInt>0)
				{
					tmpInt--;
				}
				SetByte(379, tmpInt.ToString());

				// Runs after every field write.
				SetCrc(380);

				DialogResult = DialogResult.OK;
				Close();
			}
			catch(Exception ex)
			{
				MessageBox.Show("Save Exception: " + ex.Message,"Error" , MessageBoxButtons.OK, MessageBoxIcon.Stop);
			}
		}

		/// <summary>
		/// Opens help on its own STA thread. Join blocks the form's thread until the help dialog
		/// closes.
		/// </summary>
		private void buttonHelp_Click(object sender, System.EventArgs e)
		{
			Thread helpThread = new Thread(new ThreadStart(helpThreadFunction));
			helpThread.SetApartmentState(ApartmentState.STA);
			helpThread.Start();
			helpThread.Join();
		}


		/// <summary>
		/// Shows the help page modally and disposes it once the dialog returns.
		/// </summary>
		private void helpThreadFunction()
		{
			HelpBrowser helpBrowser = new HelpBrowser("help/setupv1.htm");
			helpBrowser.ShowDialog();
			helpBrowser.Dispose();
		}

		/// <summary>
		/// Marking the event handled stops it from reaching parent controls, then opens help the
		/// same way as buttonHelp_Click.
		/// </summary>
		private void OnFormHelpRequested(object sender, HelpEventArgs hlpevent)
		{
			hlpevent.Handled = true;
			Thread helpThread = new Thread(new ThreadStart(helpThreadFunction));
			helpThread.SetApartmentState(ApartmentState.STA);
			helpThread.Start();
			helpThread.Join();
		}

		/// <summary>
		/// The time boxes are zeroed only when 'Off' is selected. Switching back to another mode
		/// enables them but keeps the "0" values.
		/// </summary>
		private void comboBoxPOTS1PowersavingMode_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Set to 0 if mode 'Off' was selected
			if(comboBoxPOTS1PowersavingMode.SelectedIndex == 0)
			{
				textBoxPOTS1TotalCycleTime.Text = "0";
				textBoxPOTS1PowerUpTime.Text = "0";

				textBoxPOTS1TotalCycleTime.Enabled = false;
				textBoxPOTS1PowerUpTime.Enabled = false;
			}
			else
			{
				textBoxPOTS1TotalCycleTime.Enabled = true;
				textBoxPOTS1PowerUpTime.Enabled = true;
			}
		}

		/// <summary>
		/// Any manual change to the own-tones box drops the country preset.
		/// </summary>
		private void OnGenerateOwnTonesChanged(object sender, System.EventArgs e)
		{
			// Deselect country
			comboBoxTonesCountry.SelectedIndex = 0;

			// Set ownTones enabled
			setOwnTonesEnabled();
		}

		/// <summary>
		/// Ring-back and busy tones can be edited only while local tones are generated.
		/// </summary>
		private void setOwnTonesEnabled()
		{
			if(checkBoxOwnTones.Checked)
			{
				comboBoxTonesRingtone.Enabled = true;
				comboBoxTonesBusyTone.Enabled = true;
			}
			else
			{
				comboBoxTonesRingtone.Enabled = false;
				comboBoxTonesBusyTone.Enabled = false;
			}
		}

		/// <summary>
		/// Each preset assignment fires that combo's change handler, which sets the country back to
		/// 0 and re-enters this method with index 0, a no-op. So the chosen index is kept first.
		/// Spain (5) is the only preset that turns on the battery-fault tone.
		/// </summary>
		private void OnCountrySelect(object sender, System.EventArgs e)
		{
			int selectedIndex = comboBoxTonesCountry.SelectedIndex;

			switch(comboBoxTonesCountry.SelectedIndex)
			{
				// France
				case 1:
					comboBoxTonesDialtone.SelectedIndex = 2;
					comboBoxTonesRingtone.SelectedIndex = 1;
					comboBoxTonesBusyTone.SelectedIndex = 1;
					comboBoxTonesCongestionTone.SelectedIndex = 1;
					comboBoxRingSignal.SelectedIndex = 1;
					comboBoxTonesDialToneBatteryFault.SelectedIndex = 0;
					break;
				// Great Britain
				case 3:
					comboBoxTonesDialtone.SelectedIndex = 0;
					comboBoxTonesRingtone.SelectedIndex = 3;
					comboBoxTonesBusyTone.SelectedIndex = 3;
					comboBoxTonesCongestionTone.SelectedIndex = 3;
					comboBoxRingSignal.SelectedIndex = 3;
					comboBoxTonesDialToneBatteryFault.SelectedIndex = 0;
					break;

				// Germany, Italy
				case 2:
				case 4:
					comboBoxTonesDialtone.SelectedIndex = 1;
					comboBoxTonesRingtone.SelectedIndex = 2;
					comboBoxTonesBusyTone.SelectedIndex = 2;
					comboBoxTonesCongestionTone.SelectedIndex = 2;
					comboBoxRingSignal.SelectedIndex = 2;
					comboBoxTonesDialToneBatteryFault.SelectedIndex = 0;
					break;
				// Spain
				case 5:
					comboBoxTonesDialtone.SelectedIndex = 1;
					comboBoxTonesRingtone.SelectedIndex = 0;
					comboBoxTonesBusyTone.SelectedIndex = 0;
					comboBoxTonesCongestionTone.SelectedIndex = 0;
					comboBoxRingSignal.SelectedIndex = 0;
					comboBoxTonesDialToneBatteryFault.SelectedIndex = 1;
					break;
				// "" empty 
				case 0:
				default:
					break;
			}
			// Make sure own tones generation is set
            if(selectedIndex > 0)
			{
				// Checking the box can also reset the country, so the saved index is restored
				// last. Restoring from 0 re-enters this method once; all values then already
				// match, so no further events fire.
				checkBoxOwnTones.Checked = true;
			}


			// Set selection after all other changes, otherwise 
			// onturn country due to changed values
			comboBoxTonesCountry.SelectedIndex = selectedIndex;
		}

		/// <summary>
		/// Together with the five handlers below, any single tone change clears the country
		/// selection.
		/// </summary>
		private void OnRingToneChange(object sender, System.EventArgs e)
		{
			// Deselect country
			comboBoxTonesCountry.SelectedIndex = 0;		
		}

		private void OnBusyToneChange(object sender, System.EventArgs e)
		{
			// Deselect country
			comboBoxTonesCountry.SelectedIndex = 0;		
		}

		private void OnCongestionToneChange(object sender, System.EventArgs e)
		{
			// Deselect country
			comboBoxTonesCountry.SelectedIndex = 0;		
		}

		private void OnRingSignalChange(object sender, System.EventArgs e)
		{
			// Deselect country
			comboBoxTonesCountry.SelectedIndex = 0;		
		}

		private void OnDialToneChange(object sender, System.EventArgs e)
		{
			// Deselect country
			comboBoxTonesCountry.SelectedIndex = 0;		
		}

		private void OnDialToneBatteryFaultChange(object sender, System.EventArgs e)
		{
			// Deselect country
			comboBoxTonesCountry.SelectedIndex = 0;		
		}

	}
}
