/*
 * Opens SetupForm5 on the sample setup block, sends it WM_HELP and expects a HelpBrowser to
 * appear, which a second thread finds and closes. This test is outside the "1258" collection and
 * reads the sample block straight from the test folder rather than through StandIn.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace _1258_Manager.Tests
{
    public class HelpBrowserTests
    {
        [Fact]
        public void HelpInASetupDialogOpensTheHelpPage()
        {
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            // 382 is the length of the v5 layout, which matches SetupForm5.
            SetupInfo setup = new SetupInfo { setupDataLen = 382 };
            setup.setupData.AddRange(File.ReadAllBytes(Path.Combine(folder, "1258-setup.bin")));
            HelpBrowser help = null;
            Thread closer = new Thread(delegate ()
            {
                // Polls Application.OpenForms every 100 ms, at most 100 times (about ten seconds);
                // the ?? keeps a browser already found.
                for (int wait = 0; wait < 100 && help == null; wait++)
                {
                    Thread.Sleep(100);
                    for (int i = 0; i < Application.OpenForms.Count; i++)
                        help = Application.OpenForms[i] as HelpBrowser ?? help;
                }
                if (help != null)
                    help.BeginInvoke(new MethodInvoker(help.Close));
            });

            using (SetupForm5 dialog = new SetupForm5(ref setup))
            {
                // Started before the help request so the browser gets closed even if the call does
                // not return until then.
                closer.Start();
                // F1 and the caption's ? button reach the dialog as WM_HELP; Mono's WinForms never sends it
                StandIn.Call(dialog, "WndProc", new object[] { Message.Create(dialog.Handle, 0x53, IntPtr.Zero, IntPtr.Zero) });
            }

            Assert.NotNull(help);
            // The help page next to the test binaries must also carry the battery fail level
            // entry.
            Assert.Contains("Battery fail level, mV", File.ReadAllText(Path.Combine(folder, "help/setupv1.htm")));
        }
    }
}
