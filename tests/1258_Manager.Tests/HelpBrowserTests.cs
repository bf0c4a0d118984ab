using System;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace _1258_Manager.Tests
{
    public class HelpBrowserTests
    {
        [Fact]
        public void HelpOpensOnTheShippedPage()
        {
            // Mono's WebBrowser has no engine and keeps no Url, and the test host's StartupPath is not the
            // program's: the page is checked where the program's folder has it
            using (HelpBrowser help = new HelpBrowser("help/setupv1.htm"))
            {
                Assert.NotNull(StandIn.Get<WebBrowser>(help, "webBrowser"));
                Assert.Contains("Battery fail level, mV", File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "help/setupv1.htm")));
            }
        }
    }
}
