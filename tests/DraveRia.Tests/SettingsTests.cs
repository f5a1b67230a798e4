using System;
using System.Linq;
using Microsoft.Win32;
using Xunit;

namespace DraveRia.Tests
{
    // AppSetting's save as the advanced options and exit call it. LoadSetting names
    // InitWindow.UiFolder, a window's static field, so it cannot run under Mono.
    public class SettingsTests
    {
        [Fact]
        public void AutoSaveWritesTheSettingsAndTurningItOffClearsThem()
        {
            string path = "Software\\DraveRia.Tests\\" + Guid.NewGuid().ToString("N");
            AppSetting setting = new AppSetting(path);
            Assert.False(AppSetting.SaveSetting(setting));  // no key yet: only LoadSetting creates it

            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(path))
            {
                setting.AutoSave = true;
                setting.MirrorMode = (int)Utility.eSSMode.ExtendMode;
                setting.PreviewTime = 7;
                Assert.True(AppSetting.SaveSetting(setting));
                Assert.Equal("True", key.GetValue("ExtendMode"));
                Assert.Equal(7, key.GetValue("PreviewTime"));
                Assert.DoesNotContain("MirrorMain", key.GetValueNames());

                setting.AutoSave = false;
                Assert.True(AppSetting.SaveSetting(setting));
                Assert.DoesNotContain("ExtendMode", key.GetValueNames());
                Assert.DoesNotContain("PreviewTime", key.GetValueNames());
            }
            Registry.CurrentUser.DeleteSubKeyTree(path);
        }
    }
}
