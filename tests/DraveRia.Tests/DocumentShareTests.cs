using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using IxroVo;
using NSSModel;
using Xunit;

namespace DraveRia.Tests
{
    /// <summary>
    /// Two joiners of one stand-in receiver: Alice-PC shares files of a test folder as DocumentSharePanel does,
    /// Bob-PC (the default NSSServer) downloads them. Both log in once; NSSServer.Logout waits on a callback that
    /// names WPF, so they are not logged out.
    /// </summary>
    public sealed class DocumentShareFixture : IDisposable
    {
        /// <summary>
        /// Public so tests can make their target folders inside it. Dispose removes everything in
        /// it.
        /// </summary>
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "DocumentShareTests-" + Guid.NewGuid().ToString("N"));
        public readonly NSSServer Sharer, Receiver;

        public DocumentShareFixture()
        {
            Directory.CreateDirectory(Folder);
            string ini = Path.Combine(Folder, "receivers.ini");
            // LoginCode 5678 must match the m_Password of Record.
            File.WriteAllText(ini, "[Doc Room]\r\nAddress=127.0.0.61\r\nLoginCode=5678\r\nVersion=2.5\r\n");
            ReceiverSdk.Sdk.Load(ini);
            // Released first, so the default server is a new one logged into this file's receiver,
            // not one left by another class.
            NSSServer.ReleaseDefaultNSSServer();
            Receiver = NSSServer.GetDefaultNSSServer();
            Sharer = new NSSServer(null);
            // OnNotifyDSSessionStarted/Stopped name System.Windows.Application.
            Receiver.CreatedHandleNotifyDSSession = Sharer.CreatedHandleNotifyDSSession = false;
            Assert.Equal(PMPlayerError.kPM_Player_Error_NoError, Receiver.Login(Record("Bob-PC")));
            Assert.Equal(PMPlayerError.kPM_Player_Error_NoError, Sharer.Login(Record("Alice-PC")));
        }

        static BelongingsRecordManaged Record(string owner)
        {
            return new BelongingsRecordManaged { m_Address = "127.0.0.61", m_Password = "5678", m_OwnerID = owner, m_Version = 0x20005 };
        }

        public string WriteFile(string name, int size)
        {
            byte[] bytes = new byte[size];
            // Seeded with the size, so a given size always gives the same bytes.
            new Random(size).NextBytes(bytes);
            string path = Path.Combine(Folder, name);
            File.WriteAllBytes(path, bytes);
            return path;
        }

        /// <summary>Alice shares the files as DocumentSharePanel.StartShareDocument does (the notice waited for).</summary>
        public uint Share(params string[] files)
        {
            PMDocumentShareManaged share = Sharer.RetainDocumentShare();
            uint session = share.StartShareSession(files.ToList());
            Dictionary<string, object> info = new Dictionary<string, object> { { "JoinerCount", 0 }, { "FileCount", files.Length },
                { "SessionID", session }, { "FromJoinerID", Sharer.GetCurrentLoginRecord().m_OwnerID } };
            for (int i = 0; i < files.Length; i++)
                info["File" + i] = Convert.ToBase64String(Encoding.UTF8.GetBytes(files[i]));
            // The returned session ID is what the download operation must name.
            Assert.Equal(0, new PBCCommandAssistant().IssueTo(Sharer.PlaybackController, "NotifyDS_ShareSessionStarted", info, 0, true, false));
            return session;
        }

        public void Dispose()
        {
            // Released so the next class's fixture does not inherit Bob's logged-in server.
            NSSServer.ReleaseDefaultNSSServer();
            try { Directory.Delete(Folder, true); } catch (IOException) { }
        }
    }

    [Collection("ReceiverSdk")]
    public class DocumentShareTests : IClassFixture<DocumentShareFixture>
    {
        readonly DocumentShareFixture m_F;

        public DocumentShareTests(DocumentShareFixture f) { m_F = f; }

        string NewTarget()
        {
            return Directory.CreateDirectory(Path.Combine(m_F.Folder, Guid.NewGuid().ToString("N"))).FullName;
        }

        [Fact]
        public void DownloadOperationFetchesTheSessionsFileIntoTheTargetFolder()
        {
            string file = m_F.WriteFile("slides.bin", 70000), target = NewTarget();
            DocumentDownloadOperation op = new DocumentDownloadOperation
            {
                SourceJoiner = "Alice-PC", SessionID = m_F.Share(file), FileCount = 1, FilePathes = new List<string> { file }
            };

            Assert.True(op.StartDownload(target));
            Assert.Equal(DocumentDownloadState.kDDInProgress, op.DownloadState);
            // The operation's own state handler goes through the WPF dispatcher; the bytes still arrive.
            string arrived = Path.Combine(target, "slides.bin");
            byte[] expected = File.ReadAllBytes(file), got = null;
            // Polls up to 200 × 50 ms = 10 s until the arrived bytes equal the source. got stays
            // null until the first read succeeds.
            for (int i = 0; i < 200 && !expected.SequenceEqual(got ?? new byte[0]); i++)
            {
                Thread.Sleep(50);
                // The share flags let the read open the file while the download still writes it.
                // An IOException (file not there yet, or locked) is retried.
                try { using (FileStream s = new FileStream(arrived, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete)) { got = new byte[s.Length]; s.Read(got, 0, got.Length); } }
                catch (IOException) { }
            }
            Assert.Equal(expected, got);
        }
    }
}
