/*
 * Drives Form1 through its private controls and handlers, reached by reflection with StandIn.Get
 * and StandIn.Call, against the 1258 set up by the HID1258_* environment variables. Each test
 * builds a new Form1 only after its environment is set, because the status text and button states
 * checked here are already in place right after construction. Sharing the "1258" collection with
 * the other device tests keeps these tests from running at the same time as them.
 */
using System;
using System.IO;
using System.Windows.Forms;
using _1258_Manager.Properties;
using Xunit;

namespace _1258_Manager.Tests
{
    [Collection("1258")]
    public class Form1Tests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts from StandIn.Reset.
        /// </summary>
        public Form1Tests()
        {
            StandIn.Reset();
        }

        [Theory]
        [InlineData(false, "1258 connected!")]
        [InlineData(true, "1258 not connected")]
        public void StartLooksForThe1258(bool unplugged, string status)
        {
            // Null removes the variable, so only the true case marks the 1258 as unplugged.
            Environment.SetEnvironmentVariable("HID1258_UNPLUGGED", unplugged ? "1" : null);
            using (Form1 form = new Form1())
            {
                Assert.Equal(status, StandIn.Get<TextBox>(form, "textBoxStatus").Text);
                Assert.Equal(!unplugged, StandIn.Get<Button>(form, "buttonGetSWVersion").Enabled);
                Assert.Equal(!unplugged, StandIn.Get<Button>(form, "buttonGetSetup").Enabled);

                // The burn button needs both an existing firmware path and a connected 1258;
                // SetupFile always exists after Reset, so here the device state alone decides.
                StandIn.Get<TextBox>(form, "textBoxSWPath").Text = StandIn.SetupFile;
                Assert.Equal(!unplugged, StandIn.Get<Button>(form, "buttonBurnSW").Enabled);
            }
        }

        [Fact]
        public void FirmwarePathIsKeptAndUpdateNeedsAnExistingFile()
        {
            using (Form1 form = new Form1())
            {
                TextBox path = StandIn.Get<TextBox>(form, "textBoxSWPath");
                path.Text = StandIn.SetupFile;
                Assert.True(StandIn.Get<Button>(form, "buttonBurnSW").Enabled);
                // A new Settings instance already reads the path back, so changing the text is
                // enough to persist SWPath; no save button is pressed.
                Assert.Equal(StandIn.SetupFile, new Settings().SWPath);

                // A path to a missing file turns the burn button off but is still stored, as the
                // second form shows when it loads it.
                path.Text = StandIn.SetupFile + ".missing";
                Assert.False(StandIn.Get<Button>(form, "buttonBurnSW").Enabled);
            }
            using (Form1 form = new Form1())
            {
                Assert.Equal(StandIn.SetupFile + ".missing", StandIn.Get<TextBox>(form, "textBoxSWPath").Text);
            }
        }

        [Theory]
        [InlineData("000.000.005.001", "3")]
        [InlineData("000.000.002.007", "n/a")]
        public void GetShowsTheVersions(string firmware, string hardware)
        {
            Environment.SetEnvironmentVariable("HID1258_SW", firmware);
            using (Form1 form = new Form1())
            {
                StandIn.Call(form, "buttonGetSWVersion_Click", form, EventArgs.Empty);

                // Trailing NUL characters are dropped before comparing, so the boxes may carry
                // them after the version text.
                Assert.Equal(firmware, StandIn.Get<TextBox>(form, "textBoxSWVersion").Text.TrimEnd('\0'));
                Assert.Equal(hardware, StandIn.Get<TextBox>(form, "textBoxHWVersion").Text.TrimEnd('\0'));
            }
        }

        [Fact]
        public void UpdateOnOldHardwareShowsTheRebootBar()
        {
            // Hardware version 2 with a four-byte image is the case in which the test expects the
            // bar to end at a maximum of 30.
            Environment.SetEnvironmentVariable("HID1258_HW", "2");
            File.WriteAllBytes(StandIn.FirmwareFile + ".new", new byte[] { 1, 2, 5, 8 });
            // The click runs the update while Application.Run pumps messages for the form; the
            // timer is what ends that loop.
            using (Form1 form = new Form1())
            using (Timer poll = new Timer { Interval = 100 })
            {
                ProgressBar bar = StandIn.Get<ProgressBar>(form, "progressBarFirmware");
                DateTime end = DateTime.Now.AddSeconds(15);
                StandIn.Get<TextBox>(form, "textBoxSWPath").Text = StandIn.FirmwareFile + ".new";
                // Work starts from Shown so the handle and the message loop exist. The second tab
                // is selected first because Visible, asserted below, only reads true while the bar
                // and every parent of it are showing.
                form.Shown += delegate { StandIn.Get<TabControl>(form, "tabControl1").SelectedIndex = 1; StandIn.Call(form, "buttonBurnSW_Click", form, EventArgs.Empty); poll.Start(); };
                poll.Tick += delegate
                {
                    // Closes once the bar has been switched to a maximum of 30 and has moved, or
                    // after 15 seconds so a stuck update cannot hang the test.
                    if ((bar.Maximum == 30 && bar.Value > 0) || DateTime.Now > end)
                        form.Close();
                };
                Application.Run(form);

                Assert.Equal(30, bar.Maximum);
                Assert.True(bar.Visible && bar.Value > 0);
                Assert.StartsWith("New firmware successfully transferred!", StandIn.Get<TextBox>(form, "textBoxStatus").Text);
            }
        }

        [Fact]
        public void UnplugAndPlugSwitchTheButtons()
        {
            using (Form1 form = new Form1())
            {
                // The device path found when the form was built, read from the private field of
                // HIDfunc.
                string path = StandIn.Get<string>(StandIn.Get<HIDfunctions>(form, "HIDfunc"), "_MyDevicePathName");

                // The upper-cased path checks that the removal is matched to the 1258 without
                // regard to case.
                StandIn.Call(form, "WndProc", new object[] { StandIn.DeviceChange(DeviceManagement.DBT_DEVICEREMOVECOMPLETE, path.ToUpper()) });
                Assert.Equal("1258 detached!", StandIn.Get<TextBox>(form, "textBoxStatus").Text);
                Assert.False(StandIn.Get<Button>(form, "buttonGetSetup").Enabled);

                StandIn.Call(form, "WndProc", new object[] { StandIn.DeviceChange(DeviceManagement.DBT_DEVICEARRIVAL, path) });
                Assert.Equal("1258 attached!", StandIn.Get<TextBox>(form, "textBoxStatus").Text);
                Assert.True(StandIn.Get<Button>(form, "buttonGetSetup").Enabled);
            }
        }

        [Fact]
        public void CloseReleasesThe1258()
        {
            // The form is never shown, yet closing it must still release the device: afterwards a
            // version request fails at the write step.
            Form1 form = new Form1();
            HIDfunctions hid = StandIn.Get<HIDfunctions>(form, "HIDfunc");
            form.Close();

            string msg = null;
            byte[] version = null;
            Assert.False(hid.getSWversion(ref msg, ref version));
            Assert.Equal("Failed writing!", msg);
        }
    }
}
