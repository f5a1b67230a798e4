/*
 * Links one incoming-download entry to its WPF controls: a confirm grid, a progress grid and an
 * open grid, with their buttons. SetDownloadOperation subscribes to the operation's status event,
 * so progress and end states drive the cell. Button_Click starts the download into a folder named
 * for the joiner and the day, declines and cancels it, or opens the finished folder in Explorer.
 * CellRemoveRequest asks the owner to drop the cell after a decline, a failure or an open. The
 * owner must assign the public control fields before events arrive.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DraveRia
{
    /// <summary>
    /// Pairs an operation and its cell with the joiner's name; only JoinerName is a property and so
    /// can be data-bound.
    /// </summary>
    public class DownloadInfoForListBox
    {
        public DocumentDownloadOperation DownloadOperation;
        public DownloadCellController CellController;
        public string JoinerName { get; set; }
    }

    public class DownloadCellController
    {
        public Grid imReceiverConfirmGrid;
        public Grid imReceiverOpenGrid;
        public Grid imReceiverProgressInfoGrid;
        public Button imReceiverYes;
        public Button imReceiverNo;
        public Button imReceiverOpen;
        public ProgressBar imReceiverProgress;
        public DownloadInfoForListBox DownloadInfo;
        DocumentDownloadOperation m_DownloadOperation;
        public TextBlock imFileName;
        public string DownloadPath = "";

        public delegate void CellRemoveRequestHandler(object Sender);
        public event CellRemoveRequestHandler CellRemoveRequest;

        public DownloadCellController(DownloadInfoForListBox downLoadInfo)
        {
            DownloadInfo = downLoadInfo;
        }

        /// <summary>
        /// Must be called before any button handler runs, because both handlers use
        /// m_DownloadOperation.
        /// </summary>
        public void SetDownloadOperation(DocumentDownloadOperation Op)
        {
            Op.DownloadStatusChanged += Op_DownloadStatusChanged;
            m_DownloadOperation = Op;
        }

        private void Op_DownloadStatusChanged(object Sender, DocumentDownloadState Type)
        {
            if(Type == DocumentDownloadState.kDDInProgress)
            {
                imFileName.Text = Path.GetFileName(m_DownloadOperation.CurrentFileName);
                // Percent of the current file: 524288 of 1048576 bytes gives 0.5 × 100 = 50.
                imReceiverProgress.Value = (int)((float)m_DownloadOperation.WrittenBytes / (float)m_DownloadOperation.CurrentFileSize * 100f);
            }
            else if(Type == DocumentDownloadState.kDDStopped)
            {
                // The open grid is shown only if the owner assigned it.
                if(imReceiverOpenGrid != null  )
                {
                    imReceiverOpenGrid.Visibility = System.Windows.Visibility.Visible;
                }
            }else if(Type == DocumentDownloadState.kDDFailed)
            {
                // A failed download removes the cell.
                CellRemoveRequest(this);
            }
        }
        public void Button_Click(object sender, RoutedEventArgs e)
        {
            if (sender == imReceiverYes)
            {
                // A null name becomes empty, and each invalid file-name character becomes '_', so
                // "A/B" turns into "A_B".
                string joinerName = DownloadInfo.JoinerName ?? "";
                foreach (char invalidChar in Path.GetInvalidFileNameChars())
                    joinerName = joinerName.Replace(invalidChar, '_');
                // For joiner "Ann" the folder is Downloads\Ann- followed by today's date as year,
                // month and day digits; CreateDirectory leaves an existing folder as it is.
                DownloadPath = KnownFolders.GetPath(KnownFolder.Downloads) + "\\" + joinerName + "-" + DateTime.Now.ToString("yyyyMMdd");
                Directory.CreateDirectory(DownloadPath);
                m_DownloadOperation.StartDownload(DownloadPath);
                imReceiverConfirmGrid.Visibility = System.Windows.Visibility.Collapsed;
                imReceiverProgressInfoGrid.Visibility = System.Windows.Visibility.Visible;
            }
            else if (sender == imReceiverNo)
            {
                // Declining cancels the operation and then removes the cell.
                m_DownloadOperation.Cancel();
                CellRemoveRequest(this);
            }else if(sender == imReceiverOpen)
            {
                // Opens only a folder that was set and still exists; the path is quoted so spaces
                // keep it as one argument.
                if (DownloadPath != "" &&
                    Directory.Exists(DownloadPath))
                {
                    System.Diagnostics.ProcessStartInfo info = new System.Diagnostics.ProcessStartInfo
                    {
                        Arguments = "\"" + DownloadPath + "\"",
                        FileName = "explorer.exe"
                    };
                    System.Diagnostics.Process.Start(info);
                    CellRemoveRequest(this);
                }
            }
        }
        /// <summary>
        /// Unlike Button_Click, this variant downloads straight into the Downloads folder with no
        /// joiner subfolder, and a decline does not request removal.
        /// </summary>
        public void MouseButtonEventHandler(object sender, MouseButtonEventArgs e)
        {
            if (sender == imReceiverYes)
            {
                DownloadPath = KnownFolders.GetPath(KnownFolder.Downloads);
                m_DownloadOperation.StartDownload(DownloadPath);
                imReceiverConfirmGrid.Visibility = System.Windows.Visibility.Collapsed;
                imReceiverProgressInfoGrid.Visibility = System.Windows.Visibility.Visible;
            }
            else if (sender == imReceiverNo)
            {
                m_DownloadOperation.Cancel();
            }
        }
    }
}
