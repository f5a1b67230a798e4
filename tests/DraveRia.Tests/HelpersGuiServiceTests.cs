using System;
using System.IO;
using DraveRia;
using Xunit;

namespace DraveRia.Tests
{
    /// <summary>GuiService reads the Language folder beside the program (the test's output folder).</summary>
    [Collection("AppSetting")]
    public class HelpersGuiServiceTests : IDisposable
    {
        readonly string m_File = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Language", "0C0A.ini");

        public void Dispose()
        {
            File.Delete(m_File);
            AppSetting.GetDefaultSetting().m_bLanCode = "0409";
        }

        [Fact]
        public void GuiService_LooksUpStringOfCurrentLanguage_ElseFallback()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(m_File));
            File.WriteAllText(m_File, "[Startup]\r\nCONNECTING=Conectando...\r\n");
            AppSetting.GetDefaultSetting().m_bLanCode = "0C0A";

            GuiService service = GuiService.GetDefaultGuiService();
            Assert.Equal("Conectando...", service.GetLanuageString("CONNECTING", "Startup", "Connecting..."));
            Assert.Equal("Warning", service.GetLanuageString("WARNING", "PairingWindow", "Warning"));

            AppSetting.GetDefaultSetting().m_bLanCode = "0409";
            Assert.Equal("Connecting...", service.GetLanuageString("CONNECTING", "Startup", "Connecting..."));
        }

        [Fact]
        public void GuiService_LanguageList_NamesAndCodes()
        {
            GuiService service = GuiService.GetDefaultGuiService();
            Assert.Equal("English", service.GetLanuageName("0409", "x"));
            Assert.Equal("x", service.GetLanuageName("0411", "x"));
            Assert.Equal("0409", service.GetLanuageCode("English"));
            Assert.Null(service.GetSection("PreviewTime", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "none.ini")));
        }
    }
}
