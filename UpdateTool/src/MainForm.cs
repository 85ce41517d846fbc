/*
 * Shows a small progress window for updating an application, whose code and path are given to the
 * constructor. Once the form is shown, it runs UpdateLauncher.LaunchUpdate on a thread-pool
 * thread. The handlers it subscribed to UpdateLauncher's static events write each stage to a label
 * and advance a progress bar. Most handlers check InvokeRequired and use Invoke, so the controls
 * are only changed on the form's thread. The bar moves through fixed bands: up to 5 for ending
 * processes, 15 for cleanup, 60 for the download, 95 for unpacking and 100 once the temporary
 * archive is deleted.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using System.IO;

using UpdateLib;

namespace UpdateTool
{
	public partial class MainForm : Form
	{

		/// <summary>
		/// Each constant is the bar value when its phase ends, on the bar's default 0–100 range.
		/// The chunk and unzip handlers place progress between two neighbouring constants.
		/// </summary>
		static readonly int killProcessesPhasePercentage = 5;
		static readonly int cleanupPhase = 15;
		static readonly int downloadPhase = 60;
		static readonly int unzipPhase = 95;
		static readonly int deleteTempArchive = 100;
		
		/// <summary>
		/// Static running total of bytes received across chunks. DownloadArchivePhaseEnded sets it
		/// back to zero.
		/// </summary>
		static int downloadedBytes = 0;
		/// <summary>
		/// Set from DownloadArchivePhaseStarted. Zero means the size is unknown, so percentages are
		/// then skipped.
		/// </summary>
		static long totalBytesToDownload = 0;

		readonly string applicationCode;
		readonly string applicationPath;
		
		public MainForm (string _applicationCode, string _applicationPath)
		{
			InitializeComponent();

			applicationCode = _applicationCode;
			applicationPath = _applicationPath;

			// The events are static, so these subscriptions must exist before MainForm_Shown
			// starts the update, or early stages would go unreported.
			UpdateLauncher.KillProcessPhaseStarted += UpdateLauncher_KillProcessPhaseStarted;
			UpdateLauncher.KillProcessPhaseEnded += UpdateLauncher_KillProcessPhaseEnded;

			UpdateLauncher.DeleteFile += UpdateLauncher_DeleteFile;
			UpdateLauncher.DeleteDir += UpdateLauncher_DeleteDir;
			UpdateLauncher.CleanupPhaseEnded += UpdateLauncher_CleanupPhaseEnded;

			UpdateLauncher.DownloadArchivePhaseStarted += UpdateLauncher_DownloadArchivePhaseStarted;
			UpdateLauncher.DownloadArchiveChunk += UpdateLauncher_DownloadArchiveChunk;
			UpdateLauncher.DownloadArchivePhaseEnded += UpdateLauncher_DownloadArchivePhaseEnded;

			UpdateLauncher.UnzipProgress += UpdateLauncher_UnzipProgress;
			UpdateLauncher.UnzipArchiveEnded += UpdateLauncher_UnzipArchiveEnded;

			UpdateLauncher.DeleteTempArchive += UpdateLauncher_DeleteTempArchive;

			UpdateLauncher.Fallback += UpdateLauncher_Fallback;

		}

		void UpdateLauncher_Fallback(string message)
		{
			// MessageBox.Show blocks the calling thread until the user closes the box.
			MessageBox.Show(message);
		}


		void UpdateLauncher_DeleteFile(string fileName)
		{
			// Invoke is synchronous, so the worker waits until the label is set. The return keeps
			// the label from also being written from the worker thread.
			if (this.InvokeRequired)
			{
				this.Invoke(new Action(() => {
					currentStepLabel.Text = "Удаляю файл " + Path.GetFileName(fileName);
				}));

				return;
			}

			currentStepLabel.Text = "Удаляю файл " + Path.GetFileName(fileName);

		}

		void UpdateLauncher_DeleteDir(string dirName)
		{
			if (this.InvokeRequired)
			{
				this.Invoke(new Action(() => {
					currentStepLabel.Text = "Очищаю директорию " + dirName;
				}));

				return;
			}

			currentStepLabel.Text = "Очищаю директорию " + dirName;
		}

		void UpdateLauncher_UnzipProgress(string fileName, long bytesTransferred, long totalBytes)
		{
			// Gives 0–100 rounded to two places, and 0 when totalBytes is zero to avoid dividing
			// by zero. For example, 512 of 2048 bytes gives 25, and the bar becomes (int)(60 + 35
			// * 25 / 100) = 68.
			double percentage = totalBytes == 0 ? 0 : Math.Round((double)bytesTransferred / totalBytes * 100, 2);

			if (this.InvokeRequired)
			{
				this.Invoke(new Action(() => {
					currentStepLabel.Text = string.Format("Распаковка файла {0} ({1}/{2} {3}%)", Path.GetFileName(fileName), bytesTransferred, totalBytes, percentage);
					generalProgressBar.Value = (int)(downloadPhase + (unzipPhase - downloadPhase) * percentage / 100);
				}));

				return;
			}

			currentStepLabel.Text = string.Format("Распаковка файла {0} ({1}/{2} {3}%)", Path.GetFileName(fileName), bytesTransferred, totalBytes, percentage);
			generalProgressBar.Value = (int)(downloadPhase + (unzipPhase - downloadPhase) * percentage / 100);


		}

		void UpdateLauncher_KillProcessPhaseEnded()
		{
			if (this.InvokeRequired)
			{
				this.Invoke(new Action(() => {
					generalProgressBar.Value = killProcessesPhasePercentage;
					currentStepLabel.Text = "Текущие процессы завершены";
				}));

				return;
			}

			generalProgressBar.Value = killProcessesPhasePercentage;
			currentStepLabel.Text = "Текущие процессы завершены";

		}

		void UpdateLauncher_CleanupPhaseEnded()
		{
			if (this.InvokeRequired)
			{
				this.Invoke(new Action(() => {
					generalProgressBar.Value = cleanupPhase;
					currentStepLabel.Text = "Папка приложения очищена";
				}));

				return;
			}

			generalProgressBar.Value = cleanupPhase;
			currentStepLabel.Text = "Папка приложения очищена";

		}

		void UpdateLauncher_DownloadArchivePhaseStarted(long totalBytes)
		{
			totalBytesToDownload = totalBytes;

			if (this.InvokeRequired)
			{
				this.Invoke(new Action(() => {
					currentStepLabel.Text = "Загружаю обновление";
				}));

				return;
			}

			currentStepLabel.Text = "Загружаю обновление";

		}

		/// <summary>
		/// The parameter hides the static field of the same name, which is why the field is written
		/// as MainForm.downloadedBytes.
		/// </summary>
		void UpdateLauncher_DownloadArchiveChunk(int downloadedBytes)
		{
			MainForm.downloadedBytes += downloadedBytes;
			// Unlike the unzip handler, this gives a fraction from 0 to 1, rounded to four places
			// and multiplied by 100 only for display. For 30000 of 120000 bytes it is 0.25, and
			// the bar becomes (int)(15 + 45 * 0.25) = 26.
			double percentage = totalBytesToDownload == 0 ? 0 : Math.Round((double)MainForm.downloadedBytes / totalBytesToDownload, 4);

			if (this.InvokeRequired)
			{
				this.Invoke(new Action(() => {
					// When the size is unknown, only the raw byte count is shown and the bar stays
					// where it was.
					if (totalBytesToDownload != 0)
					{
						currentStepLabel.Text = string.Format("Загрузка обновления ({0}/ {1} {2}%)", MainForm.downloadedBytes, totalBytesToDownload, percentage * 100);
						generalProgressBar.Value = (int)(cleanupPhase + (downloadPhase - cleanupPhase) * percentage);
					}
					else
					{
						currentStepLabel.Text = string.Format("Загрузка обновления ({0})", MainForm.downloadedBytes);
					}


				}));

				return;
			}

			if (totalBytesToDownload != 0)
			{
				currentStepLabel.Text = string.Format("Загрузка обновления ({0}/ {1} {2}%)", MainForm.downloadedBytes, totalBytesToDownload, percentage * 100);
				generalProgressBar.Value = (int)(cleanupPhase + (downloadPhase - cleanupPhase) * percentage);
			}
			else
			{
				currentStepLabel.Text = string.Format("Загрузка обновления ({0})", MainForm.downloadedBytes);
			}

		}

		void UpdateLauncher_DownloadArchivePhaseEnded()
		{
			// This handler has no early return, so the reset below runs after both the Invoke
			// branch and the direct branch.
			if (this.InvokeRequired)
			{
				this.Invoke(new Action(() => {
					generalProgressBar.Value = downloadPhase;
					currentStepLabel.Text = "Архив с обновлением загружен";
				}));
			}
			else
			{
				generalProgressBar.Value = downloadPhase;
				currentStepLabel.Text = "Архив с обновлением загружен";
			}
			
			// Clears the total so that a later download starts counting from zero.
			downloadedBytes = 0;
		}

		void UpdateLauncher_UnzipArchiveEnded()
		{
			if (this.InvokeRequired)
			{
				this.Invoke(new Action(() => {
					generalProgressBar.Value = unzipPhase;
					currentStepLabel.Text = "Приложение обновлено";
				}));

				return;
			}

			generalProgressBar.Value = unzipPhase;
			currentStepLabel.Text = "Приложение обновлено";
		}

		/// <summary>
		/// Moves the bar to 100 and leaves the label showing the last unpacking message.
		/// </summary>
		void UpdateLauncher_DeleteTempArchive()
		{
			if (this.InvokeRequired)
			{
				this.Invoke(new Action(() => {
					generalProgressBar.Value = deleteTempArchive;
				}));

				return;
			}

			generalProgressBar.Value = deleteTempArchive;

		}

		void UpdateLauncher_KillProcessPhaseStarted()
		{
			if (this.InvokeRequired)
			{
				this.Invoke(new Action(() => {
					currentStepLabel.Text = "Завершение текущих процессов";
				}));

				return;
			}

			currentStepLabel.Text = "Завершение текущих процессов";

		}

		void MainForm_Shown(object sender, EventArgs e)
		{
			// The update runs off the UI thread so that the form thread stays free to carry out
			// the handlers' Invoke calls. Starting from Shown means the window handle already
			// exists when those calls arrive.
			ThreadPool.QueueUserWorkItem(new WaitCallback((info) => {
				UpdateLauncher.LaunchUpdate(applicationCode, applicationPath);
			}));
		}
	}
}
