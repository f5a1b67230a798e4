/*
 * State enums for document download progress, the dongle's stepwise Wi-Fi then server connection,
 * and the start, header, body and trailer phases of receiving a file.
 */
namespace DraveRia
{
    public enum DocumentDownloadState
    {
        kDDNotStarted = 0,
        kDDInProgress,
        kDDComplete,
        kDDFailed,
        kDDStopped
    }

    public enum DongleConnectionState
    {
        /// <summary>
        /// Values count up from zero in declaration order, so the numbers follow the connection
        /// sequence from Init to ServerConnected.
        /// </summary>
        kDongle_ConnectionState_Init = 0,
        kDongle_ConnectionState_WiFiSearching,
        kDongle_ConnectionState_WiFiConnecting,
        kDongle_ConnectionState_WiFiConnected,
        kDongle_ConnectionState_ServerDiscovering,
        kDongle_ConnectionState_ServerConnecting,
        kDongle_ConnectionState_ServerConnected
    }

    internal enum FileReceivetate
    {
        kFileReceiveOperationStateStart = 0,
        kFileReceiveOperationStateHeader,
        kFileReceiveOperationStateBody,
        kFileReceiveOperationStateTrailer
    }
}
