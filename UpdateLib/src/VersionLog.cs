/*
 * Holds a changelog as versions, each with typed change messages; ToRtf passes the whole tree to
 * RtfConverter.
 */
using System;
using System.Collections.Generic;

namespace UpdateLib
{
	public class Change
	{
		private readonly T_ChangeType changeType;
		public T_ChangeType ChangeType { get { return changeType; } }

		private readonly string changeMessage;
		public string ChangeMessage { get { return changeMessage; } }


		public Change(T_ChangeType _changeType, string _changeMessage)
		{
			changeType = _changeType;
			changeMessage = _changeMessage;
		}

		/// <summary>
		/// Each value needs an entry in all three of RtfConverter's dictionaries, or converting a
		/// change of that type throws KeyNotFoundException.
		/// </summary>
		public enum T_ChangeType
		{
			CT_Fixed,
			CT_Added,
			CT_Removed
		};
	}


	public class VersionLog
	{
		private readonly string version;
		public string Version { get { return version; } }

		private readonly List<Change> changes = new List<Change>();
		public List<Change> Changes { get { return changes; } }


		public VersionLog(string _version, List<Change> _changes)
		{
			version = _version;
			// The constructor keeps the caller's list itself, replacing the initializer's list, so
			// later edits to it show here and a null argument leaves Changes null.
			changes = _changes;
		}
	}

	public class Changelog
	{
		private readonly List<VersionLog> versionLogs = new List<VersionLog>();
		public List<VersionLog> VersionLogs { get { return versionLogs; } }

		public Changelog(List<VersionLog> _versionLogs)
		{
			versionLogs = _versionLogs;
		}

		public string ToRtf()
		{
			return RtfConverter.convertChangelog(this);
		}
	}
}
