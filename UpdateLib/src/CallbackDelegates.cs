/*
 * Callback signatures for an update run: launching the updated program, a message fallback,
 * cleanup steps, archive download, unzip progress and a post-update action.
 */
using System;

namespace UpdateLib
{
    public delegate void RunUpdateeDelegate();
    public delegate void FallbackDelegate(String message);

    public delegate void CleanupPhaseStartedDelegate();

    public delegate void KillProcessPhaseStartedDelegate();
    public delegate void KillProcessDelegate(int pid);
    public delegate void KillProcessPhaseEndedDelegate();

    public delegate void DeleteFileDelegate(String fileName);
    public delegate void DeleteDirDelegate(String dirName);
    public delegate void DeleteTempArchiveDelegate();

    public delegate void CleanupPhaseEndedDelegate();

    public delegate void DownloadArchivePhaseStartedDelegate(long totalBytes);
    /// <summary>
    /// downloadedBytes is the size of one read, not a running total, and the last call carries 0.
    /// </summary>
    public delegate void DownloadArchiveChunkDelegate(int downloadedBytes);
    public delegate void DownloadArchivePhaseEndedDelegate();

    public delegate void UnzipArchiveStartedDelegate();
    public delegate void UnzipProgressDelegate(String fileName, long bytesTransferred, long totalBytes);
    public delegate void UnzipArchiveEndedDelegate();

    public delegate void PostUpdateActionDelegate();
}
