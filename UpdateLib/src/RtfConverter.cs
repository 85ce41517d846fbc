/*
 * Turns a Changelog into one RTF string: the header with font and color tables is built once in
 * the static constructor, then each version adds a bold line and each change a colored symbol
 * line.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace UpdateLib
{
	public static class RtfConverter
	{
		static readonly Dictionary<Change.T_ChangeType, int[]> rtfColors = new Dictionary<Change.T_ChangeType, int[]>()
		{
			{Change.T_ChangeType.CT_Fixed, new int[]{255, 102, 0}},
			{Change.T_ChangeType.CT_Added, new int[]{0, 102, 51}},
			{Change.T_ChangeType.CT_Removed, new int[]{255, 0, 51}}
		};

		/// <summary>
		/// Color table index per type; index 0 is the empty default entry from "\colortbl;", so
		/// these numbers must follow the order in which rtfColors enumerates its values.
		/// </summary>
		static readonly Dictionary<Change.T_ChangeType, int> rtfColorNumbers = new Dictionary<Change.T_ChangeType, int>()
		{
			{Change.T_ChangeType.CT_Fixed, 1},
			{Change.T_ChangeType.CT_Added, 2},
			{Change.T_ChangeType.CT_Removed, 3} 
		};

		static readonly Dictionary<Change.T_ChangeType, string> changeTypeSymbols = new Dictionary<Change.T_ChangeType, string>()
		{
			{Change.T_ChangeType.CT_Fixed, "%"},
			{Change.T_ChangeType.CT_Added, "+"},
			{Change.T_ChangeType.CT_Removed, "-"}
		};

		static readonly string rtfHeader = null;
		static RtfConverter()
		{
			rtfHeader = "{\\rtf1\\ansi\\ansicpg1251\\deff0\\deflang1049{\\fonttbl{\\f0\\fnil\\fcharset204 Microsoft Sans Serif;}}{\\colortbl;";

			foreach (int[] rgbColor in rtfColors.Values)
				rtfHeader += String.Format("\\red{0}\\green{1}\\blue{2};", rgbColor[0], rgbColor[1], rgbColor[2]);

			rtfHeader += "}\\viewkind4\\uc1\\f0\\fs17";
		}

		public static string convertChangelog(Changelog cl)
		{
			List<string> resultedStringParts = new List<string>();
			resultedStringParts.Add(rtfHeader);

			foreach (VersionLog versionLog in cl.VersionLogs)
			{
				resultedStringParts.Add(String.Format("\\b {0}\\b0 ", versionLog.Version));
				foreach (Change change in versionLog.Changes)
				{
					// An Added change "Fix" gives "\t\cf2\b +\b0  \cf0 Fix": a tab, a bold plus
					// sign in color 2, then the message in the default color.
					resultedStringParts.Add(String.Format("\t\\cf{0}\\b {1}\\b0  \\cf0 {2}",
						rtfColorNumbers[change.ChangeType],
						changeTypeSymbols[change.ChangeType],
						// RTF text is 7-bit: other characters go as \uN escapes (\uc1: one '?' fallback).
						String.Concat(change.ChangeMessage.Select(c => c < 128 ? c.ToString() : "\\u" + (short)c + "?"))));
				}
			}

			resultedStringParts.Add("}");

			// Joining puts "\line " between every pair of parts, including after the header and
			// before the closing brace.
			return String.Join("\\line ", resultedStringParts);
		}
	}
}
