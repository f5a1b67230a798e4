/*
 * Downloads a list of files from a remote joiner one after another in a single download session,
 * and reports progress through the DownloadStatusChanged event. StartDownload gets the
 * document-share feature from the default server, opens the session and starts the first file with
 * a new task observer. The observer callback, OnDownloadTaskStateChanged, queues each state onto
 * the WPF dispatcher, which updates the public progress fields and raises the event. Each stopped
 * callback moves to the next file and starts it into the same target path; after the last file it
 * stops the session, releases the share feature and reports kDDStopped. FilePathes, SourceJoiner
 * and SessionID must be set before StartDownload, and Cancel works by moving the index to the last
 * file.
 */
using Microsoft.Win32;
using NSSModel;
using IxroVo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace DraveRia
{
    public class DocumentDownloadOperation
    {
        /// <summary>
        /// Handlers get the operation itself and the state being reported.
        /// </summary>
        public delegate void DownloadStatusChangedHandler(object Sender, DocumentDownloadState Type);
        public event DownloadStatusChangedHandler DownloadStatusChanged;

        /// <summary>
        /// SourceJoiner and SessionID are passed unchanged to every session, download and stop
        /// call.
        /// </summary>
        public string SourceJoiner;
        public UInt32 SessionID;
        public int FileCount;
        /// <summary>
        /// The file names are requested in list order; StartDownload reads entry 0, so the list
        /// needs at least one entry.
        /// </summary>
        public List<string> FilePathes;
        /// <summary>
        /// Index into FilePathes of the file in transfer, advanced only by a stopped callback.
        /// </summary>
        public int CurrentFileIndex;
        public string CurrentFileName;
        public string CurrentTargetPath = "";
        /// <summary>
        /// WrittenBytes comes from new-info callbacks and CurrentFileSize from the summary-info
        /// callback, and both are reset to 0 for each file.
        /// </summary>
        public Int64 WrittenBytes;
        public Int64 CurrentFileSize;
        public DocumentDownloadState DownloadState;

        /// <summary>
        /// Retained from the server in StartDownload, then released and set back to null once the
        /// last file stops.
        /// </summary>
        PMDocumentShareManaged m_DocumentShareFeature;
        PMTaskObserverManaged m_DownloadTaskObs;
        /// <summary>
        /// Set by the started callback and 0 until then; Cancel reads 0 as meaning no task has
        /// started yet.
        /// </summary>
        UInt32 m_CurrentTaskHandle;

        public DocumentDownloadOperation()
        {

        }

        public bool StartDownload(string targetPath)
        {            
            NSSServer server = NSSServer.GetDefaultNSSServer();

            // An already retained feature is reused rather than retained again.
            if (m_DocumentShareFeature == null)
            {
                m_DocumentShareFeature = server.RetainDocumentShare();
            }
            CurrentFileIndex = 0;
            CurrentFileName = FilePathes[CurrentFileIndex];
            CurrentTargetPath = targetPath;
            WrittenBytes = 0;
            CurrentFileSize = 0;

            // Each file gets its own observer, but every observer routes to the same handler.
            m_DownloadTaskObs = new PMTaskObserverManaged();
            m_DownloadTaskObs.SetStateObserver(new TaskStateHandler(OnDownloadTaskStateChanged));
            // The session is opened once, before the first file; later files are requested in this
            // same session without reopening it.
            m_DocumentShareFeature.StartDownloadSession(SourceJoiner, SessionID);
            m_DocumentShareFeature.DownloadFile(SourceJoiner, SessionID, CurrentFileName, CurrentTargetPath, m_DownloadTaskObs);

            DownloadState = DocumentDownloadState.kDDInProgress;
            return true;
        }

        public bool Cancel()
        {
            // An operation that has already stopped has nothing to cancel.
            if (DownloadState == DocumentDownloadState.kDDStopped)
                return true;
            // With no started task there is no handle to cancel, so listeners are told of failure
            // and the share feature is not called.
            if (m_CurrentTaskHandle == 0)
            {
                DownloadStatusChanged(this, DocumentDownloadState.kDDFailed);
                return true;
            }

            // Place the index on the last file so the coming stop callback ends the operation.
            CurrentFileIndex = FilePathes.Count - 1;
            // The task is cancelled by the handle from its started callback before the session is
            // stopped.
            m_DocumentShareFeature.CancelDownloadFile(m_CurrentTaskHandle);
            m_DocumentShareFeature.StopDownloadSession(SourceJoiner, SessionID);
            return true;
        }

        /// <summary>
        /// Values are read from theData here, and only captured copies go into the dispatched
        /// lambdas. Every field write and event raise runs on the application dispatcher through
        /// BeginInvoke, so it happens later, in the order it was queued.
        /// </summary>
        private void OnDownloadTaskStateChanged(Dictionary<string, object> theData)
        {
            int iState = Convert.ToInt32(theData["State"]);
            if (iState == (int)PMTaskState.kStateSummaryInfo)
            {
                // SIZE is converted through UInt64 and then cast to Int64; for a 1,048,576-byte
                // file, CurrentFileSize becomes 1048576.
                Int64 Size = (Int64)Convert.ToUInt64(theData["SIZE"]);
                Application.Current.Dispatcher.BeginInvoke((Action)(() => {
                    CurrentFileSize = Size;
                }), null);
            }
            else if (iState == (int)PMTaskState.kStateStarted)
            {
                UInt32 Handle = Convert.ToUInt32(theData["TaskHandle"]);
                Application.Current.Dispatcher.BeginInvoke((Action)(() => {
                    DownloadState = DocumentDownloadState.kDDInProgress;
                    m_CurrentTaskHandle = Handle;
                    DownloadStatusChanged(this, DocumentDownloadState.kDDInProgress);
                }), null);
            }
            else if (iState == (int)PMTaskState.kStateStopped)
            {
                Application.Current.Dispatcher.BeginInvoke((Action)(() => {
                    DownloadState = DocumentDownloadState.kDDStopped;

                    // Example with three files: the stops at index 0 and 1 start files 1 and 2,
                    // and the stop at index 2 makes it 3, which is >= 3, so the operation ends.
                    ++CurrentFileIndex;
                    if (CurrentFileIndex >= FilePathes.Count)
                    {
                        if (m_DocumentShareFeature != null)
                        {
                            m_DocumentShareFeature.StopDownloadSession(SourceJoiner, SessionID);

                            NSSServer server = NSSServer.GetDefaultNSSServer();
                            server.ReleaseDocumentShare();
                            m_DocumentShareFeature = null;
                        }
                        
                        DownloadStatusChanged(this, DocumentDownloadState.kDDStopped);
                        return;
                    }
                    // The next file goes into the same target path and session, with its counters
                    // reset.
                    CurrentFileName = FilePathes[CurrentFileIndex];
                    WrittenBytes = 0;
                    CurrentFileSize = 0;
                    m_DownloadTaskObs = new PMTaskObserverManaged();
                    m_DownloadTaskObs.SetStateObserver(new TaskStateHandler(OnDownloadTaskStateChanged));
                    m_DocumentShareFeature.DownloadFile(SourceJoiner, SessionID, CurrentFileName, CurrentTargetPath, m_DownloadTaskObs);

                    DownloadState = DocumentDownloadState.kDDInProgress;
                }), null);
            }
            else if (iState == (int)PMTaskState.kStateNewInfo)
            {
                // SIZE here is taken as the bytes written so far, and each such update raises
                // kDDInProgress so listeners can redraw progress.
                Int64 Size = (Int64)Convert.ToUInt64(theData["SIZE"]);
                Application.Current.Dispatcher.BeginInvoke((Action)(() => {
                    WrittenBytes = Size;
                    DownloadStatusChanged(this, DocumentDownloadState.kDDInProgress);
                }), null);
            }
            else if (iState == (int)PMTaskState.kStateError)
            {
                Application.Current.Dispatcher.BeginInvoke((Action)(() => {
                    DownloadState = DocumentDownloadState.kDDFailed;
                    DownloadStatusChanged(this, DocumentDownloadState.kDDFailed);
                }), null);
            }
            else if (iState == (int)PMTaskState.kStateDone)
            {
                // Done marks the state complete but does not advance the file; only a stopped
                // callback starts the next file.
                Application.Current.Dispatcher.BeginInvoke((Action)(() => {
                    DownloadState = DocumentDownloadState.kDDComplete;
                    DownloadStatusChanged(this, DocumentDownloadState.kDDComplete);
                }), null);
            }
        }
    }
}
