/*
 * Replaces an installed application with a downloaded build. LaunchUpdate kills running instances,
 * moves the application directory's contents into a backup folder, downloads the archive into that
 * directory and unpacks it, runs an optional post-update script, deletes the backup and restarts
 * the application. Any exception sends it to ProcessFallback, which moves the backup back and
 * restarts with exit code -1. The static constructor first records the paths of the entry assembly
 * and its referenced assemblies, and their directories, which the moves skip. Progress goes out
 * through static events, with the downloader's own events forwarded by router handlers the
 * constructor subscribes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.IO;
using System.Linq;

namespace UpdateLib
{
	public static class UpdateLauncher
	{
		private static readonly string zipArchiveName = "___update.zip";
		private static readonly string backupFolderName = "___bak";
		public static string BackupFolderName { get { return backupFolderName; } }

		private static readonly string postUpdateScriptName = "post-update.bat";

		static UpdateLauncher()
		{
			// ReflectionOnlyLoad resolves each referenced assembly by full name only to learn its
			// file location; that file and its folder are then left in place by the moves.
			foreach (AssemblyName assemblyName in Assembly.GetEntryAssembly().GetReferencedAssemblies())
			{
				string assemblyPath = Assembly.ReflectionOnlyLoad(assemblyName.FullName).Location;
				writeProtectedAssemblies.Add(assemblyPath);
				writeProtectedDirectories.Add(Path.GetDirectoryName(assemblyPath));
			}

			{
				// CodeBase is a file URI; LocalPath turns it into an ordinary path so it can match
				// the strings Directory.GetFiles returns.
				string entryPath = new Uri(Assembly.GetEntryAssembly().CodeBase).LocalPath;
				writeProtectedAssemblies.Add(entryPath);
				writeProtectedDirectories.Add(Path.GetDirectoryName(entryPath));

				UpdateInfoDownloader.DownloadArchivePhaseStarted += UpdateInfoDownloader_DownloadArchivePhaseStarted;
				UpdateInfoDownloader.DownloadArchiveChunk += UpdateInfoDownloader_DownloadArchiveChunk;
				UpdateInfoDownloader.DownloadArchivePhaseEnded += UpdateInfoDownloader_DownloadArchivePhaseEnded;

				UpdateInfoDownloader.UnzipArchiveStarted += UpdateInfoDownloader_UnzipArchiveStarted;
				UpdateInfoDownloader.UnzipProgress += UpdateInfoDownloader_UnzipProgress;
				UpdateInfoDownloader.UnzipArchiveEnded += UpdateInfoDownloader_UnzipArchiveEnded;
			}
		}

		#region App update events
		public static event KillProcessPhaseStartedDelegate KillProcessPhaseStarted;
		public static event KillProcessDelegate KillProcess;
		public static event KillProcessPhaseEndedDelegate KillProcessPhaseEnded;
		public static event CleanupPhaseStartedDelegate CleanupPhaseStarted;
		public static event DeleteFileDelegate DeleteFile;
		public static event DeleteDirDelegate DeleteDir;
		public static event CleanupPhaseEndedDelegate CleanupPhaseEnded;

		#region Update event router
		private static void UpdateInfoDownloader_DownloadArchivePhaseStarted(long totalBytes)
		{
			if (DownloadArchivePhaseStarted != null)
				DownloadArchivePhaseStarted(totalBytes);
		}

		private static void UpdateInfoDownloader_DownloadArchiveChunk(int downloadedBytes)
		{
			if (DownloadArchiveChunk != null)
				DownloadArchiveChunk(downloadedBytes);
		}

		private static void UpdateInfoDownloader_DownloadArchivePhaseEnded()
		{
			if (DownloadArchivePhaseEnded != null)
				DownloadArchivePhaseEnded();
		}

		private static void UpdateInfoDownloader_UnzipArchiveStarted()
		{
			if (UnzipArchiveStarted != null)
				UnzipArchiveStarted();
		}

		private static void UpdateInfoDownloader_UnzipArchiveEnded()
		{
			if (UnzipArchiveEnded != null)
				UnzipArchiveEnded();
		}

		private static void UpdateInfoDownloader_UnzipProgress(string fileName, long bytesTransferred, long totalBytes)
		{
			if (UnzipProgress != null)
				UnzipProgress(fileName, bytesTransferred, totalBytes);
		}
		#endregion
		#endregion

		private static void killAllUpdateeProcesses(string applicationPath)
		{
			// Kill updatee processes
			if (KillProcessPhaseStarted != null)
				KillProcessPhaseStarted();

			// GetProcesses is a snapshot; each match is reported by id, killed and waited for, so
			// it has exited before the files are moved.
			foreach (Process process in Process.GetProcesses().Where(x => isUpdatee(x, applicationPath)))
			{
				if (KillProcess != null)
					KillProcess(process.Id);

				process.Kill();
				process.WaitForExit();
			}

			if (KillProcessPhaseEnded != null)
				KillProcessPhaseEnded();
		}

		// Under Mono a program's process takes the runtime's name ("mono-sgen"); the exe it runs is
		// the first argument after the runtime's options on its command line. Mono reads a process's
		// name when asked, so one that has exited since the list was taken throws: it is no updatee.
		private static bool isUpdatee(Process process, string applicationPath)
		{
			try
			{
				// && binds before ||. Example: cmdline "mono\0--debug\0/opt/app/Foo.exe\0" splits
				// into mono, --debug, /opt/app/Foo.exe and an empty tail; skipping the runtime and
				// dash options leaves /opt/app/Foo.exe, whose file name must equal
				// applicationPath's.
				return process.ProcessName == Path.GetFileNameWithoutExtension(applicationPath)
					|| process.ProcessName.StartsWith("mono") && Path.GetFileName(File.ReadAllText("/proc/" + process.Id + "/cmdline")
					.Split('\0').Skip(1).FirstOrDefault(a => !a.StartsWith("-"))) == Path.GetFileName(applicationPath);
			}
			catch (Exception) { return false; }
		}

		private static void CleanupApplicationDir(string appDirectory)
		{
			if (CleanupPhaseStarted != null)
				CleanupPhaseStarted();

			// A leftover archive from an earlier run is removed first; CreateDirectory does
			// nothing if the backup folder already exists.
			if (File.Exists(Path.Combine(appDirectory, zipArchiveName))) 
				File.Delete(Path.Combine(appDirectory, zipArchiveName));

			string backupDirectory = Path.Combine(appDirectory, backupFolderName);
			Directory.CreateDirectory(backupDirectory);

			safeCopyApplicationFiles(appDirectory, backupDirectory);

			if (CleanupPhaseEnded != null)
				CleanupPhaseEnded();
		}

		#region Downloader events
		public static event DownloadArchivePhaseStartedDelegate DownloadArchivePhaseStarted;
		public static event DownloadArchiveChunkDelegate DownloadArchiveChunk;
		public static event DownloadArchivePhaseEndedDelegate DownloadArchivePhaseEnded;

		public static event UnzipArchiveStartedDelegate UnzipArchiveStarted;
		public static event UnzipProgressDelegate UnzipProgress;
		public static event UnzipArchiveEndedDelegate UnzipArchiveEnded;
		#endregion

		#region Update workflow events
		public static event PostUpdateActionDelegate PostUpdateAction;
		public static event DeleteTempArchiveDelegate DeleteTempArchive;
		public static event RunUpdateeDelegate RunUpdatee;
		public static event FallbackDelegate Fallback;
		#endregion

		public static void LaunchUpdate(string applicationCode, string applicationPath)
		{
			try
			{
				// Instances are killed first so none holds the application's files open during the
				// moves.
				killAllUpdateeProcesses(applicationPath);
				// Keeps a trailing separator because the archive path below is built by plain
				// concatenation: C:\App\Foo.exe gives C:\App\ and then C:\App\___update.zip.
				string appDirectory = Path.GetDirectoryName(applicationPath) + Path.DirectorySeparatorChar;

				CleanupApplicationDir(appDirectory);

				UpdateInfoDownloader.DownloadApplicationZip(applicationCode, appDirectory + zipArchiveName);
				UpdateInfoDownloader.UnpackZip(appDirectory + zipArchiveName);

				if (DeleteTempArchive != null)
					DeleteTempArchive();
				File.Delete(appDirectory + zipArchiveName);

				checkRunPostUpdateScript(appDirectory);

				// The backup is removed only after unpacking and the script succeed; until then an
				// exception leaves it for ProcessFallback to restore.
				Directory.Delete(Path.Combine(appDirectory, backupFolderName), true);

				if (RunUpdatee != null)
					RunUpdatee();
				// Never returns: StartUpdateeAndClose ends this process with code 0.
				StartUpdateeAndClose(0, applicationPath);
			}
			catch (Exception e)
			{
				// The backup path is rebuilt from applicationPath because appDirectory is out of
				// scope here.
				ProcessFallback(applicationPath, Path.Combine(Path.GetDirectoryName(applicationPath), backupFolderName),
					"\u041E\u0448\u0438\u0431\u043A\u0430 \u043E\u0431\u043D\u043E\u0432\u043B\u0435\u043D\u0438\u044F: " + e.Message); // Error during updating: ...
			}
		}

		private static void checkRunPostUpdateScript(string appDirectory)
		{
			string scriptPath = Path.Combine(appDirectory, postUpdateScriptName);
			Process scriptProcess = null;

			if (File.Exists(scriptPath))
			{
				if (PostUpdateAction != null)
					PostUpdateAction();

				// Waits for the script to finish and then deletes it, so it is not left in the
				// application directory.
				scriptProcess = Process.Start(scriptPath);
				scriptProcess.WaitForExit();
				File.Delete(scriptPath);
			}
		}

		/// <summary>
		/// Static field initializers run before the static constructor body, so these sets exist
		/// when it fills them despite being declared later.
		/// </summary>
		private static HashSet<string> writeProtectedAssemblies = new HashSet<string>();
		private static HashSet<string> writeProtectedDirectories = new HashSet<string>();

		/// <summary>
		/// Moves rather than copies: every file and subdirectory of srcFolder goes into destFolder,
		/// replacing a same-named target. Used both ways, application to backup and backup to
		/// application. Exclusion compares exact path strings, and leaves out destFolder itself so
		/// the backup folder is not moved into itself.
		/// </summary>
		private static void safeCopyApplicationFiles(string srcFolder, string destFolder)
		{
			foreach (string fileName in Directory.GetFiles(srcFolder).Where(x => !writeProtectedAssemblies.Contains(x)))
			{
				string targetFileName = Path.Combine(destFolder, Path.GetFileName(fileName));
				if (DeleteFile != null)
					DeleteFile(targetFileName);

				if (File.Exists(targetFileName))
					File.Delete(targetFileName);

				File.Move(fileName, targetFileName);
			}

			foreach (string dirName in Directory.GetDirectories(srcFolder).Where(x => !writeProtectedDirectories.Contains(x) && x != destFolder && x != srcFolder))
			{
				if (DeleteDir != null)
					DeleteDir(dirName);

				string newDir = Path.Combine(destFolder, new DirectoryInfo(dirName).Name);

				if (Directory.Exists(newDir))
					Directory.Delete(newDir, true);
				Directory.Move(dirName, newDir);
			}
		}

		public static void ProcessFallback(string applicationPath, string backupDirectory, string message)
		{
			if (Directory.Exists(backupDirectory))
			{
				safeCopyApplicationFiles(backupDirectory, Path.GetDirectoryName(applicationPath));

				// This delete is not recursive, so it throws if anything was left in the backup
				// folder.
				Directory.Delete(backupDirectory);
			}

			string zipArchivePath = Path.Combine(Path.GetDirectoryName(applicationPath), zipArchiveName);
			if (File.Exists(zipArchivePath))
				File.Delete(zipArchivePath);

			if (Fallback != null)
				Fallback(message);

			// Restarts whatever version is now in place and exits with -1.
			StartUpdateeAndClose(-1, applicationPath);
		}

		/// <summary>
		/// Starts the application as a separate process and immediately ends the current one with
		/// exitCode, so callers never get control back.
		/// </summary>
		public static void StartUpdateeAndClose(int exitCode, string applicationPath)
		{
			ProcessStartInfo processInfo = new ProcessStartInfo(applicationPath);
			processInfo.WindowStyle = ProcessWindowStyle.Normal;

			Process.Start(processInfo);
			Environment.Exit(exitCode);
		}
	}
}
