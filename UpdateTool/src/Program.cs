/*
 * Entry point that expects exactly two command-line arguments, an application code and an
 * application path. With any other count it ends the process with code -1. Otherwise it runs
 * MainForm with the two values.
 */
using System;
using System.Windows.Forms;

namespace UpdateTool
{
	static class Program
	{
		/// <summary>
		/// Process exit code used when the argument count is wrong.
		/// </summary>
		const int HARD_FAILURE = -1;

		static string applicationCode;
		static string applicationPath;

		/// <summary>
		/// Read-only access to the values parseCommandLineArgs stored.
		/// </summary>
		public static string ApplicationCode
		{
			get
			{
				return applicationCode;
			}
		}

		public static string ApplicationPath
		{
			get
			{
				return applicationPath;
			}
		}

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main(string[] args)
		{

			parseCommandLineArgs(args);

			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			Application.Run(new MainForm(applicationCode, applicationPath) { StartPosition = FormStartPosition.CenterParent });
		}

		static void parseCommandLineArgs(string[] args)
		{
			if (args.Length != 2)
			{
				// Environment.Exit ends the process here, so Main never creates the form.
				Environment.Exit(HARD_FAILURE);
				return;
			}

			applicationCode = args[0];
			applicationPath = args[1];

		}
	}
}
