// Stand-in for the USB dongle: its HID interface (profile and DongleInfo input reports, DongleInfo output reports that
// set the role's LEDs) and its mass-storage volume (label and root folder). Everything comes from a settings file:
// Dongle.ini next to the program, or DongleDevice.SettingsFile. [Device] Attached (0: not plugged in), Label, Drive (the
// folder that stands for the volume's root, relative to the settings file), Role (the role its reports answer with);
// the lines of [Profile] are the profile bytes. Output reports are recorded in Written.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Stubs;

namespace UsbDongle
{
    public class DongleDevice
    {
        public static string SettingsFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Dongle.ini");

        private readonly byte[] m_Profile;
        private readonly int m_nRole;
        private int m_nAction = -1;

        public string VolumeLabel { get; private set; }
        public string RootDirectory { get; private set; }
        public readonly List<byte[]> Written = new List<byte[]>();

        /// <summary>The attached dongle, or null when none is plugged in (or no settings file).</summary>
        public static DongleDevice Find()
        {
            if (!File.Exists(SettingsFile))
                return null;
            List<string[]> entries = StubSettings.Read(SettingsFile);
            Func<string, string> device = key => entries.Where(e => e[0] == "Device" && e[1] == key).Select(e => e[2]).FirstOrDefault() ?? "";
            if (device("Attached") != "1")
                return null;
            return new DongleDevice(entries, device("Label"), Path.GetFullPath(Path.Combine(Path.GetDirectoryName(Path.GetFullPath(SettingsFile)), device("Drive"))), int.Parse(device("Role")));
        }

        private DongleDevice(List<string[]> entries, string label, string root, int role)
        {
            VolumeLabel = label;
            RootDirectory = root;
            Directory.CreateDirectory(root);
            m_nRole = role;
            m_Profile = Encoding.UTF8.GetBytes(string.Join("\n", entries.Where(e => e[0] == "Profile").Select(e => e[1] + "=" + e[2])));
        }

        public byte[] ReadProfile()
        {
            return (byte[])m_Profile.Clone();
        }

        /// <summary>Input report: role (int), last LED action written for it or for all roles (int, -1 none), 64 memo bytes.</summary>
        public byte[] ReadReport()
        {
            byte[] report = new byte[72];
            BitConverter.GetBytes(m_nRole).CopyTo(report, 0);
            BitConverter.GetBytes(m_nAction).CopyTo(report, 4);
            return report;
        }

        /// <summary>Output report: role (int, -1 for every role) and LED action (int), as DongleInfo lays them out.</summary>
        public void WriteReport(byte[] report)
        {
            Written.Add((byte[])report.Clone());
            int role = BitConverter.ToInt32(report, 0);
            if (role == m_nRole || role == -1)
                m_nAction = BitConverter.ToInt32(report, 4);
        }
    }
}
