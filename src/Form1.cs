/*
 * Runs the main window for a USB HID device called 1258. It shows the connection state, reads the
 * firmware and hardware versions, flashes a firmware file and edits the device setup. The
 * constructor looks for the device through HIDfunc, and WndProc keeps connState1258 and the
 * buttons in step with WM_DEVICECHANGE messages. Flashing and setup editing run on two
 * BackgroundWorkers, so every control update they make goes through the Invoke-based helpers.
 * After a successful write with hardware below version 3, a one-second timer steps a progress bar
 * as a countdown and then asks the user to replug the cable.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Timers;
using System.ComponentModel;
using System.Reflection;
using _1258_Manager.Properties;


namespace _1258_Manager
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Delegate shapes used by the UI helpers below to call themselves again on the form's
        /// thread through Invoke when a worker or timer thread calls them.
        /// </summary>
        private delegate void SetTextCallback(string text);
        private delegate void SetEnabled(bool Enabled);
        private delegate void InitProgressBarCallBack(int Min, int Max, int Step);
        private delegate void StepProgressBarCallBack();
        private delegate void ShowProgressBarCallBack(bool Show);
        /// <summary>
        /// One HID helper shared by the UI thread, both workers and WndProc; Shutdown is called on
        /// it when the form closes.
        /// </summary>
        private HIDfunctions HIDfunc = new HIDfunctions();
        /// <summary>
        /// Holds the firmware path; it is loaded in the constructor and saved whenever the path
        /// text changes.
        /// </summary>
        private _1258_Manager.Properties.Settings settings = new Settings();
        private BackgroundWorker SWUpdateBackgroundWorker = new BackgroundWorker();
        private BackgroundWorker SetupGetterBackgroundWorker = new BackgroundWorker();
        /// <summary>
        /// Shared by both post-write countdowns. Its Elapsed handler runs on a thread-pool thread,
        /// not the UI thread, because no SynchronizingObject is set.
        /// </summary>
        private System.Timers.Timer tmr = new System.Timers.Timer();
        /// <summary>
        /// Last known device state. OnSWPathChanged enables Update only while this is Attached.
        /// </summary>
        protected DeviceState connState1258 = DeviceState.Detached;
        
        
        
        
        public Form1()
        {
            InitializeComponent();
            // Only the firmware worker has a ProgressChanged handler. It fires on the UI thread
            // because the worker is started from a button click.
            this.SWUpdateBackgroundWorker.DoWork += new DoWorkEventHandler(this.SWUpdateBackgroundWorker_DoWork);
            this.SWUpdateBackgroundWorker.ProgressChanged += new ProgressChangedEventHandler(this.SWUpdateBackgroundWorker_ProgressChanged);
            this.SWUpdateBackgroundWorker.WorkerReportsProgress = true;
            // The setup worker has no ProgressChanged handler, so progress it reports is not shown
            // on any bar.
            this.SetupGetterBackgroundWorker.DoWork += new DoWorkEventHandler(this.SetupGetterBackgroundWorker_DoWork);
            
            bool rc;
            // Reading Handle here forces the window handle to be created before the form is shown.
            rc = HIDfunc.FindTheHid(this.Handle);
            if (rc)
            {
                this.connState1258 = DeviceState.Attached;
                textStatus("1258 connected!");
            }
            else
            {
                this.connState1258 = DeviceState.Detached;
                this.textStatus("1258 not connected");
            }
            // At this point the path box is still empty, so ButtonManager leaves Update disabled
            // even when the device is attached.
            ButtonManager(rc);
            // Init the timer
            tmr.Elapsed += new ElapsedEventHandler(this.tmr_Elapsed);
            // Set the interval to 1 second.
            tmr.Interval = 1000;
            // Assigning the saved path raises OnSWPathChanged, which enables Update only if the
            // file exists and the device is attached. Keep this after the connection check so that
            // test sees the real state.
            textBoxSWPath.Text = settings.SWPath;
        }


        /// <summary>
        /// Each tick advances whichever countdown bar is visible by one step. The tick after the
        /// bar reaches Maximum hides it, stops the timer and asks for a replug. With the setup bar
        /// at 0..15 step 1 that is 15 steps, so the prompt comes on the 16th tick, about 16 seconds
        /// after start; the firmware bar at 0..30 gives about 31 seconds.
        /// </summary>
        private void tmr_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (progressBarSetup.Visible == true)
            {
                if (progressBarSetup.Value == progressBarSetup.Maximum)
                {
                    showStepbarSetup(false);
                    // The timer is stopped before the blocking MessageBox so further ticks cannot
                    // step a bar or prompt again while the box is open.
                    tmr.Stop();
                    MessageBox.Show("Detach and attach the USB cable!", "1258 Manager", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);    
                }
                else
                {
                    stepProgressBarSetup();
                }
                
            }
            if (progressBarFirmware.Visible == true)
            {
                if (progressBarFirmware.Value == progressBarFirmware.Maximum)
                {
                    showStepbarFirmware(false);
                    tmr.Stop();
                    MessageBox.Show("Detach and attach the USB cable!", "1258 Manager", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);    
                    
                }
                else
                {
                    stepProgressBarFirmware();
                }   
            }

        }

        /// <summary>
        /// Runs on the setup worker thread. It reads the hardware version, fetches the setup, picks
        /// an editor form by layout version, and writes the edited setup back. HW stays 0 when the
        /// version cannot be read or parsed, which takes the countdown path below.
        /// </summary>
        private void SetupGetterBackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                Int32 HW = 0;
                string errorMsg = string.Empty;
                string HWversion = String.Empty;

                // A failed or non-numeric hardware version is swallowed here so setup editing
                // still goes ahead.
                try
                {
                    if (HIDfunc.getHWversion(ref HWversion))
                        HW = Convert.ToInt32(HWversion);
                }
                catch
                {
                }
                SetupInfo oSetup;
                this.textStatus("Getting setup...");

                // The worker is passed by reference. A null result means failure, with the reason
                // left in errorMsg.
                oSetup = HIDfunc.getSetupInfo(ref SetupGetterBackgroundWorker, ref errorMsg);
                if (oSetup == null)
                {
                    textStatus("Failed getting setup info: " + errorMsg);
                    return;
                }
                // Bytes 2 and 3 of SWversion are printed as major.minor.
                this.textStatus("Setup fetched, length: " + oSetup.setupDataLen + " bytes, SW version: " + oSetup.SWversion[2] + "." + oSetup.SWversion[3] + "!");
                // Zero means the layout is unsupported. Values 1 through 5 choose
                // SetupForm1..SetupForm5, and any other value falls to default and does nothing.
                UInt16 version = SetupManager.versionSupported(oSetup);
                if (version == 0)
                    MessageBox.Show("Version not supported!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                else
                {
                    switch (version)
                    {
                        case 1:
                            // The form edits oSetup in place, and any result but OK leaves the
                            // device untouched. Cases 2 to 5 repeat this sequence with only the
                            // form type changed.
                            SetupForm1 setupForm1 = new SetupForm1(ref oSetup);
                            if (setupForm1.ShowDialog() != DialogResult.OK)
                                break;
                            // Set before the write so that a ReportProgress call on this worker
                            // during the write does not throw InvalidOperationException.
                            SetupGetterBackgroundWorker.WorkerReportsProgress = true;
                            if (HIDfunc.setSetupInfo(oSetup, ref SetupGetterBackgroundWorker, ref errorMsg))
                            {
                                this.textStatus("Setup saved, length: " + oSetup.setupDataLen + " bytes, SW version: " + oSetup.SWversion[2] + "." + oSetup.SWversion[3] + "! Please wait, the 1258 is now rebooting!");
                                // Below hardware 3 the countdown runs 15 one-second steps before
                                // the replug prompt. From version 3 on, the bar is only hidden.
                                if (HW < 3)
                                {
                                    initProgressBarSetup(0, 15, 1);
                                    tmr.Start();
                                }
                                else
                                    showStepbarSetup(false);
                                // The buttons stay disabled while the device reboots. WndProc
                                // enables them again when it sees the device attach.
                                ButtonManager(false);
                            }
                            else
                            {
                                this.textStatus("Failed saving setup info: " + errorMsg);
                            }
                            break;
                        case 2:
                            SetupForm2 setupForm2 = new SetupForm2(ref oSetup);
                            if (setupForm2.ShowDialog() != DialogResult.OK)
                                break;
                            SetupGetterBackgroundWorker.WorkerReportsProgress = true;
                            if (HIDfunc.setSetupInfo(oSetup, ref SetupGetterBackgroundWorker, ref errorMsg))
                            {
                                this.textStatus("Setup saved, length: " + oSetup.setupDataLen + " bytes, SW version: " + oSetup.SWversion[2] + "." + oSetup.SWversion[3] + "! Please wait, the 1258 is now rebooting!");
                                if (HW < 3)
                                {
                                    initProgressBarSetup(0, 15, 1);
                                    tmr.Start();
                                }
                                else
                                    showStepbarSetup(false);
                                ButtonManager(false);
                            }
                            else
                            {
                                this.textStatus("Failed saving setup info: " + errorMsg);
                            }
                            break;
                        case 3:
                            SetupForm3 setupForm3 = new SetupForm3(ref oSetup);
                            if (setupForm3.ShowDialog() != DialogResult.OK)
                                break;
                            SetupGetterBackgroundWorker.WorkerReportsProgress = true;
                            if (HIDfunc.setSetupInfo(oSetup, ref SetupGetterBackgroundWorker, ref errorMsg))
                            {
                                this.textStatus("Setup saved, length: " + oSetup.setupDataLen + " bytes, SW version: " + oSetup.SWversion[2] + "." + oSetup.SWversion[3] + "! Please wait, the 1258 is now rebooting!");
                                if (HW < 3)
                                {
                                    initProgressBarSetup(0, 15, 1);
                                    tmr.Start();
                                }
                                else
                                    showStepbarSetup(false);
                                ButtonManager(false);
                            }
                            else
                            {
                                this.textStatus("Failed saving setup info: " + errorMsg);
                            }
                            break;
                        case 4:
                            SetupForm4 setupForm4 = new SetupForm4(ref oSetup);
                            if (setupForm4.ShowDialog() != DialogResult.OK)
                                break;
                            SetupGetterBackgroundWorker.WorkerReportsProgress = true;
                            if (HIDfunc.setSetupInfo(oSetup, ref SetupGetterBackgroundWorker, ref errorMsg))
                            {
                                this.textStatus("Setup saved, length: " + oSetup.setupDataLen + " bytes, SW version: " + oSetup.SWversion[2] + "." + oSetup.SWversion[3] + "! Please wait, the 1258 is now rebooting!");
                                if (HW < 3)
                                {
                                    initProgressBarSetup(0, 15, 1);
                                    tmr.Start();
                                }
                                else
                                    showStepbarSetup(false);
                                ButtonManager(false);
                            }
                            else
                            {
                                this.textStatus("Failed saving setup info: " + errorMsg);
                            }
                            break;
                        case 5:
                            SetupForm5 setupForm5 = new SetupForm5(ref oSetup);
                            if (setupForm5.ShowDialog() != DialogResult.OK)
                                break;
                            SetupGetterBackgroundWorker.WorkerReportsProgress = true;
                            if (HIDfunc.setSetupInfo(oSetup, ref SetupGetterBackgroundWorker, ref errorMsg))
                            {
                                this.textStatus("Setup saved, length: " + oSetup.setupDataLen + " bytes, SW version: " + oSetup.SWversion[2] + "." + oSetup.SWversion[3] + "! Please wait, the 1258 is now rebooting!");
                                if (HW < 3)
                                {
                                    initProgressBarSetup(0, 15, 1);
                                    tmr.Start();
                                }
                                else
                                    showStepbarSetup(false);
                                ButtonManager(false);
                            }
                            else
                            {
                                this.textStatus("Failed saving setup info: " + errorMsg);
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // GetCurrentMethod gives this method's signature text, which becomes the Module
                // line of the message.
                HandleException(this.Name + ":" + System.Reflection.MethodInfo.GetCurrentMethod(), ex);
            }
        }

        /// <summary>
        /// Runs on the UI thread. Reported values must fall inside the bar's 0..100 range, set just
        /// before programFirmware, or the assignment throws.
        /// </summary>
        private void SWUpdateBackgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            this.progressBarFirmware.Value = e.ProgressPercentage;
        }
        
        /// <summary>
        /// Runs on the firmware worker thread. It shows a 0..100 transfer bar and sends the file
        /// named in the path box through programFirmware. For hardware below 3 it then turns the
        /// same bar into a 0..30 countdown.
        /// </summary>
        private void SWUpdateBackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                Int32 HW = 0;
                string errorMsg = string.Empty;
                string HWversion = String.Empty;

                try
                {
                    if (HIDfunc.getHWversion(ref HWversion))
                        HW = Convert.ToInt32(HWversion);
                }
                catch
                {
                }


                this.textStatus("Updating firmware...");
                initProgressBarFirmware(0, 100, 1);
                // The path is read from the text box on the worker thread. The worker is passed by
                // reference, and any progress it reports reaches the bar through ProgressChanged.
                if (HIDfunc.programFirmware(ref SWUpdateBackgroundWorker, this.textBoxSWPath.Text, ref errorMsg))
                {
                    this.textStatus("New firmware successfully transferred! The 1258 is now programming the new firmware...");
                    if (HW < 3)
                    {
                        // Re-initialising resets Value to 0, so the bar that just showed the
                        // transfer becomes a 30-step countdown driven by tmr.
                        initProgressBarFirmware(0, 30, 1);
                        tmr.Start();
                    }
                    else
                        showStepbarFirmware(false);
                    ButtonManager(false);
                }
                else
                {
                    this.textStatus("Failed programming new firmware: " + errorMsg);
                    // Hiding the bar here and in the catch block keeps a failed transfer from
                    // leaving a partly filled bar on the page.
                    showStepbarFirmware(false);  
                }
                
            }
            catch (Exception ex)
            {
                showStepbarFirmware(false);
                HandleException(this.Name + ":" + System.Reflection.MethodInfo.GetCurrentMethod(), ex);
            }
        }

        /// <summary>
        /// This setter and the ones below share one pattern. When called off the UI thread they
        /// call themselves again through Invoke, which blocks until the UI thread has run them; on
        /// the UI thread they set the control directly.
        /// </summary>
        protected void setButtonGetSWVersionEnabled(bool Enabled)
        {
            if (this.buttonGetSWVersion.InvokeRequired)
            {
                SetEnabled d = new SetEnabled(this.setButtonGetSWVersionEnabled);
                this.Invoke(d, new object[] { Enabled });
            }
            else
            {
                this.buttonGetSWVersion.Enabled = Enabled;
            }
        }
        protected void setButtonGetSetupEnabled(bool Enabled)
        {
            if (this.buttonGetSetup.InvokeRequired)
            {
                SetEnabled d = new SetEnabled(this.setButtonGetSetupEnabled);
                this.Invoke(d, new object[] { Enabled });
            }
            else
            {
                this.buttonGetSetup.Enabled = Enabled;
            }
        }
        protected void setButtonBurnSWEnabled(bool Enabled)
        {
            if (this.buttonBurnSW.InvokeRequired)
            {
                SetEnabled d = new SetEnabled(this.setButtonBurnSWEnabled);
                this.Invoke(d, new object[] { Enabled });
            }
            else
            {
                this.buttonBurnSW.Enabled = Enabled;
            }
        }
        /// <summary>
        /// Value is reset to 0 before the new range is set, so a bar reused from an earlier
        /// transfer or countdown starts again from the beginning. The bar is also made visible,
        /// which is the condition tmr_Elapsed checks.
        /// </summary>
        protected void initProgressBarFirmware(int Min, int Max, int Step)
        {
            if (this.InvokeRequired)
            {
                InitProgressBarCallBack d = new InitProgressBarCallBack(this.initProgressBarFirmware);
                this.Invoke(d, new object[] { Min, Max, Step });
            }
            else
            {
                this.progressBarFirmware.Value = 0;
                this.progressBarFirmware.Minimum = Min;
                this.progressBarFirmware.Maximum = Max;
                this.progressBarFirmware.Step = Step;
                this.progressBarFirmware.Visible = true;

            }
        }
        protected void initProgressBarSetup(int Min, int Max, int Step)
        {
            if (this.InvokeRequired)
            {
                InitProgressBarCallBack d = new InitProgressBarCallBack(this.initProgressBarSetup);
                this.Invoke(d, new object[] { Min, Max, Step });
            }
            else
            {
                this.progressBarSetup.Value = 0;
                this.progressBarSetup.Minimum = Min;
                this.progressBarSetup.Maximum = Max;
                this.progressBarSetup.Step = Step;
                this.progressBarSetup.Visible = true;

            }
        }
        protected void stepProgressBarFirmware()
        {
            if (this.progressBarFirmware.InvokeRequired)
            {
                StepProgressBarCallBack d = new StepProgressBarCallBack(this.stepProgressBarFirmware);
                this.Invoke(d);
            }
            else
            {
                this.progressBarFirmware.PerformStep();
            }
        }
        protected void stepProgressBarSetup()
        {
            if (this.progressBarSetup.InvokeRequired)
            {
                StepProgressBarCallBack d = new StepProgressBarCallBack(this.stepProgressBarSetup);
                this.Invoke(d);
            }
            else
            {
                this.progressBarSetup.PerformStep();
            }
        }
        public void showStepbarFirmware(bool Show)
        {
            if (this.progressBarFirmware.InvokeRequired)
            {
                ShowProgressBarCallBack d = new ShowProgressBarCallBack(this.showStepbarFirmware);
                this.Invoke(d, new object[] { Show });
            }
            else
            {
                this.progressBarFirmware.Visible = Show;
            }
        }
        public void showStepbarSetup(bool Show)
        {
            if (this.progressBarSetup.InvokeRequired)
            {
                ShowProgressBarCallBack d = new ShowProgressBarCallBack(this.showStepbarSetup);
                this.Invoke(d, new object[] { Show });
            }
            else
            {
                this.progressBarSetup.Visible = Show;
            }
        }
        /// <summary>
        /// Replaces the whole status text instead of appending, so each call hides the previous
        /// message.
        /// </summary>
        private void textStatus(string Status)
        {
            if (this.textBoxStatus.InvokeRequired)
            {
                SetTextCallback d = new SetTextCallback(this.textStatus);
                this.Invoke(d, new object[] { Status });
            }
            else
            {
                this.textBoxStatus.Text = Status;
            }
        }
        private void textSWVersion(string text)
        {
            if (this.textBoxSWVersion.InvokeRequired)
            {
                SetTextCallback d = new SetTextCallback(this.textSWVersion);
                this.Invoke(d, new object[] { text });
            }
            else
            {
                this.textBoxSWVersion.Text = text;
            }
        }
        /// <summary>
        /// The InvokeRequired check uses the SW box, which belongs to the same form thread as the
        /// HW box it sets.
        /// </summary>
        private void textHWVersion(string text)
        {
            if (this.textBoxSWVersion.InvokeRequired)
            {
                SetTextCallback d = new SetTextCallback(this.textHWVersion);
                this.Invoke(d, new object[] { text });
            }
            else
            {
                this.textBoxHWVersion.Text = text;
            }
        }

        /// <summary>
        /// Runs on the UI thread. On success the string named errorMsg carries the version text
        /// rather than an error, and the same holds for the getHWversion call below.
        /// </summary>
        private void buttonGetSWVersion_Click(object sender, EventArgs e)
        {
            try
            {
                string errorMsg = string.Empty;
                byte[] SWVersion = null;
                this.textStatus("");
                if (HIDfunc.getSWversion(ref errorMsg, ref SWVersion))
                {
                    this.textStatus("SW Version successfully retrieved");
                    textSWVersion(errorMsg);
                }
                else
                {
                    this.textStatus("Failed getting SW version: " + errorMsg);
                }

                // The hardware version is requested only when byte 2 of the returned firmware
                // version is 3 or higher. Otherwise, or when no bytes came back, the box shows
                // n/a.
                if (SWVersion != null && SWVersion[2] >= 3)
                {
                    if (HIDfunc.getHWversion(ref errorMsg))
                    {
                        // This status replaces the earlier firmware-version message.
                        this.textStatus("HW Version successfully retrieved");
                        textHWVersion(errorMsg);
                    }
                    else
                    {
                        this.textStatus("Failed getting HW version: " + errorMsg);
                    }
                }
                else
                {
                    textHWVersion("n/a");
                }
                

            }
            catch (Exception ex)
            {
                HandleException(this.Name + ":" + System.Reflection.MethodInfo.GetCurrentMethod(), ex);
            }
        }

        /// <summary>
        /// Static, so any caller can use it. The message gives the module string passed in and the
        /// name of the method where the exception was raised. Any failure while building or showing
        /// it, including a null TargetSite, is swallowed, and then no box appears.
        /// </summary>
        public static void HandleException(string moduleName, Exception e)
        {
            try
            {
                string strMessage = "Exception: " + e.Message + System.Environment.NewLine + "Module: " + moduleName + System.Environment.NewLine + "Method: " + e.TargetSite.Name;
                const string strCaption = "Unexpected Exception";

                MessageBox.Show(strMessage, strCaption, MessageBoxButtons.OK);
            }
            catch (Exception)
            {
            }
        } 

        /// <summary>
        /// FilterIndex is 1-based, so bin files are the default filter. Setting the text also fires
        /// OnSWPathChanged, which already saves the path and updates the Update button.
        /// </summary>
        private void buttonSetSWPath_Click(object sender, EventArgs e)
        {
            textStatus("");
            OpenFileDialog openFileDialog1 = new OpenFileDialog();
            openFileDialog1.InitialDirectory = "c:\\";
            openFileDialog1.Filter = "bin files (*.bin)|*.bin|All files (*.*)|*.*";
            openFileDialog1.FilterIndex = 1;
            openFileDialog1.RestoreDirectory = true;
            

            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                textBoxSWPath.Text = openFileDialog1.FileName;
                settings.SWPath = textBoxSWPath.Text;
                settings.Save();
            }
        }

        /// <summary>
        /// Runs on every change to the path box, including each keystroke and the constructor's
        /// load, and saves the setting each time.
        /// </summary>
        private void OnSWPathChanged(object sender, EventArgs e)
        {
            if ((this.textBoxSWPath.Text.Length > 0) && File.Exists(this.textBoxSWPath.Text) && this.connState1258 == DeviceState.Attached)
            {
                setButtonBurnSWEnabled(true);
                
            }
            else
            {
                setButtonBurnSWEnabled(false);
            }
            settings.SWPath = textBoxSWPath.Text;
            settings.Save();
        }

        /// <summary>
        /// The IsBusy check stops a second start while a run is active, which RunWorkerAsync would
        /// reject with an exception.
        /// </summary>
        private void buttonBurnSW_Click(object sender, EventArgs e)
        {
            if (!SWUpdateBackgroundWorker.IsBusy)
                SWUpdateBackgroundWorker.RunWorkerAsync();
            
        }

  
        private void buttonGetSetup_Click(object sender, EventArgs e)
        {
            if (!SetupGetterBackgroundWorker.IsBusy)
                SetupGetterBackgroundWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Calls Shutdown on the shared HID helper after the window closes. Any error is shown
        /// through HandleException, not rethrown.
        /// </summary>
        private void OnFormClosed(object sender, FormClosedEventArgs e)
        {
            try
            {
                HIDfunc.Shutdown();
            }
            catch (Exception ex)
            {
                HandleException(this.Name + ":" + System.Reflection.MethodInfo.GetCurrentMethod(), ex);
            }
        }
        /// <summary>
        /// Watches WM_DEVICECHANGE to track the device. The code handles Attached, Detached and
        /// None results from OnDeviceChange. On None the device is searched for again and marked
        /// Attached if found; otherwise the buttons and status are left as they were.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            try
            {
                const int WM_DEVICECHANGE = 0x219;

                if (m.Msg == WM_DEVICECHANGE)
                {
                    connState1258 = HIDfunc.OnDeviceChange(m);
                    if (connState1258 == DeviceState.None)
                    {
                        if (HIDfunc.FindTheHid(this.Handle))
                            this.connState1258 = DeviceState.Attached;
                    }
                    if (connState1258 == DeviceState.Attached)
                    {
                        ButtonManager(true);
                        this.textStatus("1258 attached!");
                    }
                    else if (connState1258 == DeviceState.Detached)
                    {
                        ButtonManager(false);
                        this.textStatus("1258 detached!");
                    }

                }
                // Every message, device-change ones included, is still passed to the base form. An
                // exception thrown before this line skips it for that message.
                base.WndProc(ref m);
            }
            catch (Exception ex)
            {
                HandleException(this.Name + ":" + System.Reflection.MethodInfo.GetCurrentMethod(), ex);
            }
        }
        /// <summary>
        /// The Get buttons follow Enable directly. Update is enabled only when a path is present,
        /// without the File.Exists check that OnSWPathChanged makes; when Enable is true and the
        /// path is empty, Update is left as it was.
        /// </summary>
        private void ButtonManager(bool Enable)
        {
            setButtonGetSWVersionEnabled(Enable);
            setButtonGetSetupEnabled(Enable);
            if (Enable == true)
            {
                if (this.textBoxSWPath.Text.Length > 0)
                {
                    setButtonBurnSWEnabled(true);
                }
            }
            else
            {
                setButtonBurnSWEnabled(false);
            }
        }

     

    }
}
