using System;
using System.IO;
using DraveRia;
using TalviVel;
using UsbDongle;
using Xunit;

namespace DraveRia.Tests
{
    // The dongle and the Wi-Fi adapter are the stand-ins of stubs/, pointed at settings files in a temp folder.
    // (GetRole and secured networks go through Utility's static constructor, which needs WPF: not under Mono.)
    // The collection keeps tests that use AppSetting's default instance from running at the same time.
    [Collection("AppSetting")]
    public class DongleTests : IDisposable
    {
        /// <summary>
        /// A fresh folder per test instance. xUnit makes one per test, so each test gets its own
        /// settings files.
        /// </summary>
        private readonly string m_Dir = Path.Combine(Path.GetTempPath(), "DongleTests-" + Guid.NewGuid().ToString("N"));

        public DongleTests()
        {
            Directory.CreateDirectory(m_Dir);
            // Pointed at this test's folder before anything reads them.
            DongleDevice.SettingsFile = Path.Combine(m_Dir, "Dongle.ini");
            WlanClient.SettingsFile = Path.Combine(m_Dir, "Wlan.ini");
            // One open network, ReceiverAP, which the pairing records name and TestConnect joins.
            File.WriteAllText(WlanClient.SettingsFile, "[Adapter]\nName=Wi-Fi\n[Networks]\nNetwork=ReceiverAP, 02:00:00:00:10:01, open, none, \n");
            // The default AppSetting is built anew for each test.
            AppSetting.ReleaseDefaultSetting();
        }

        public void Dispose()
        {
            Directory.Delete(m_Dir, true);
        }

        private void PlugDongle(string sMode)
        {
            // Drive=Drive resolves to a folder under m_Dir. sConfigPath is read relative to that
            // drive, where the test writes Pairing.xml.
            File.WriteAllText(DongleDevice.SettingsFile, "[Device]\nAttached=1\nLabel=DONGLE\nDrive=Drive\nRole=5\n[Profile]\nessmMode=" + sMode
                + "\nsLabelName=DONGLE\nsConfigPath=Pairing.xml\nsUpdateUrl=http://127.0.0.1/update.xml\n");
            // Init comes before GetDongleData, in the order every test here uses.
            DongleControl.Init();
            DongleControl.GetDongleData();
        }

        [Fact]
        public void DongleProfileGivesModeAndPairingRecords()
        {
            // The pairing file has to be on the drive before the dongle is read, as its records
            // are loaded then.
            Directory.CreateDirectory(Path.Combine(m_Dir, "Drive"));
            File.WriteAllText(Path.Combine(m_Dir, "Drive", "Pairing.xml"), "<ArrayOfPairingRecord><PairingRecord><sPairingName>Room 1</sPairingName>"
                + "<sPairingRouterName>ReceiverAP</sPairingRouterName><sPairingNtvMac>0200000000AA</sPairingNtvMac></PairingRecord></ArrayOfPairingRecord>");
            PlugDongle("ViewShare");

            AppSetting setting = AppSetting.GetDefaultSetting();
            Assert.False(DongleControl.dongleRemove);
            Assert.Equal(Path.Combine(m_Dir, "Drive"), DongleControl.m_strDongleDrive);
            Assert.Equal(Utility.eScreenShareMode.ViewShare, setting.m_essmMode);
            Assert.Equal("http://127.0.0.1/update.xml", setting.m_strUpdateUrl);
            Utility.PairingRecord record = Assert.Single(setting.m_psSetting.listPairingRecords);
            Assert.Equal("Room 1", record.sPairingName);
            Assert.Equal("ReceiverAP", record.sPairingRouterName);
            Assert.Equal("0200000000AA", record.sPairingNtvMac);
        }

        [Fact]
        public void SavedPairingReadsBackTheSameAndGoShareTakesIt()
        {
            PlugDongle("GoShare");
            Utility.PairingRecord saved = new Utility.PairingRecord { sPairingName = "Room 2", sPairingRouterName = "ReceiverAP", sPairingRouterMac = "020000001001",
                sPairingRouterWord = "", sPairingNtvMac = "0200000000BB", sLoginCode = "1234" };
            AppSetting.GetDefaultSetting().m_psSetting.listPairingRecords.Add(saved);
            // The one added record is written to the dongle drive's pairing file.
            DongleControl.SavePairingData();

            // Releasing and plugging again makes the records come from the saved file, not from
            // the list in memory.
            AppSetting.ReleaseDefaultSetting();
            PlugDongle("GoShare");
            AppSetting setting = AppSetting.GetDefaultSetting();
            Utility.PairingRecord read = Assert.Single(setting.m_psSetting.listPairingRecords);
            Assert.Equal(new[] { saved.sPairingName, saved.sPairingRouterName, saved.sPairingRouterMac, saved.sPairingRouterWord, saved.sPairingNtvMac, saved.sLoginCode },
                new[] { read.sPairingName, read.sPairingRouterName, read.sPairingRouterMac, read.sPairingRouterWord, read.sPairingNtvMac, read.sLoginCode });
            // With GoShare, pairing is enabled and the record read back becomes the current one,
            // the same object.
            Assert.True(setting.m_psSetting.bEnable);
            Assert.Same(read, setting.m_prRecord);
        }

        [Fact]
        public void NoDongleIsReportedAsNone()
        {
            // Only Attached=0: no drive, label or profile.
            File.WriteAllText(DongleDevice.SettingsFile, "[Device]\nAttached=0\n");
            DongleControl.Init();
            DongleControl.GetDongleData();

            Assert.True(DongleControl.dongleRemove);
            Assert.Equal("", DongleControl.m_strDongleDrive);
            Assert.Equal(Utility.eRole.None, DongleControl.GetRole());
            Assert.Equal(Utility.eScreenShareMode.Normal, AppSetting.GetDefaultSetting().m_essmMode);
            Assert.Null(AppSetting.GetDefaultSetting().m_pdProfile);
        }

        [Fact]
        public void TestConnectJoinsTheRouterOfTheCurrentPairing()
        {
            // The default setting already holds a current pairing record even with no dongle read.
            // Only its router name is set here.
            AppSetting.GetDefaultSetting().m_prRecord.sPairingRouterName = "ReceiverAP";
            DongleControl.TestConnect();

            Assert.Equal("ReceiverAP", AppSetting.GetDefaultSetting().m_psSetting.niWlanInterface.CurrentConnection.profileName);
        }
    }
}
