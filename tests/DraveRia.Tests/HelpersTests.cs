using System;
using System.IO;
using System.Threading;
using System.Windows.Threading;
using DraveRia;
using NSSModel;
using Xunit;

namespace DraveRia.Tests
{
    public class HelpersTests : IDisposable
    {
        readonly string m_Dir = Path.Combine(Path.GetTempPath(), "HelpersTests_" + Guid.NewGuid().ToString("N"));

        public HelpersTests() { Directory.CreateDirectory(m_Dir); }

        public void Dispose() { Directory.Delete(m_Dir, true); }

        string WriteIni(string text)
        {
            string path = Path.Combine(m_Dir, "Functions.ini");
            File.WriteAllText(path, text);
            return path;
        }

        [Fact]
        public void GetIniFile_ReadsSectionWithSpaces_AsPrivateProfile()
        {
            GetIniFile ini = new GetIniFile(WriteIni("[LoginCodeWindowButton 2]\r\n Margin = \"0, 0, 5, 0\"\r\nwidth=120px\r\nColor=0x1F\r\n"));
            Assert.Equal("0, 0, 5, 0", ini.GetStrValue("logincodewindowbutton 2", "MARGIN", "x"));
            Assert.Equal(120, ini.GetIntValue("LoginCodeWindowButton 2", "Width", 0));
            Assert.Equal(31, ini.GetIntValue("LoginCodeWindowButton 2", "Color", 0));
        }

        [Fact]
        public void GetIniFile_MissingFileOrKey_GivesDefault()
        {
            GetIniFile missing = new GetIniFile(Path.Combine(m_Dir, "none.ini"));
            Assert.Equal(7, missing.GetIntValue("LicenseKeyCheck", "Enable", 7));
            GetIniFile ini = new GetIniFile(WriteIni("[Functions]\nReConnectionType=1\n"));
            Assert.Null(ini.GetStrValue("UIStyle", "FontFamily", null));
            Assert.Equal("ViewSync3", ini.GetStrValue("Functions", "SearchAPName", "ViewSync3"));
            Assert.Equal(0, ini.GetIntValue("Functions", "Missing", 0));
        }

        [Fact]
        public void NSSModelUtilsWait_PumpsDispatcher_UntilSignalled()
        {
            // The reply is delivered through this thread's dispatcher, as on the GUI thread.
            AutoResetEvent reply = new AutoResetEvent(false);
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => reply.Set()));
            Assert.True(NSSModelUtils.Wait(reply, TimeSpan.FromSeconds(10)));
        }

        [Fact]
        public void NSSModelUtilsWait_ReturnsFalse_OnTimeout()
        {
            Assert.False(NSSModelUtils.Wait(new ManualResetEvent(false), TimeSpan.FromMilliseconds(100)));
            Assert.False(NSSModelUtils.Wait(() => false, TimeSpan.FromMilliseconds(100), 10));
        }
    }
}
