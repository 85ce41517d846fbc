// Stands in for the small types of the trading server's client library (Atentis.Connection):
// states, event arguments and delegates the terminal uses, and the RequestSocket notification hub.
using System;
using System.Data;

namespace Atentis.Connection
{
    public enum SlotState { Disconnected, Connecting, Connected, Disconnecting, WaitingToReconnect, AccessDenied,
                            Suspended, Disabled, Off }

    public enum ATELanguage { Russian }

    public delegate void TableDataEventHandler(object sender, TableDataEventArgs e);
    public delegate void TableEventHandler(object sender, TableEventArgs e);
    public delegate void TableListEventHandler(object sender, TableListEventArgs e);
    public delegate void SlotEventHandler(object sender, SlotEventArgs e);

    public class SlotEventArgs : EventArgs
    {
        public SlotState State { get; }
        public string Message { get; }
        internal SlotEventArgs(SlotState state, string message) { State = state; Message = message ?? ""; }
    }

    public class TableEventArgs : EventArgs
    {
        public string Message { get; }
        public RequestSocket RequestSocket { get; }
        internal TableEventArgs(RequestSocket rqs, string message) { RequestSocket = rqs; Message = message ?? ""; }
    }

    public class TableListEventArgs : EventArgs
    {
        public RequestSocket RequestSocket { get; }
        internal TableListEventArgs(RequestSocket rqs) { RequestSocket = rqs; }
    }

    public class TableDataEventArgs : EventArgs
    {
        public DataRow DataRow { get; }
        public RequestSocket RequestSocket { get; }
        internal TableDataEventArgs(RequestSocket rqs, DataRow row) { RequestSocket = rqs; DataRow = row; }
    }

    public class RequestSocket
    {
        public Slot slot;

        public RequestSocket(Slot slot) { this.slot = slot; }

        public void Init() { }

        public event TableEventHandler evhLogLine, evhDatasetInitialized, evhSynchronized, evhLoggedIn,
                                       evhNewSession, evhNeedNewPassword, evhUpdateStatus;
        public event TableListEventHandler evhUpdateAllTableViews;

        internal void LogLine(string m) { slot.Raise(evhLogLine, this, new TableEventArgs(this, m), false); }
        internal void LoggedIn(string m) { slot.Raise(evhLoggedIn, this, new TableEventArgs(this, m)); }
        internal void DatasetInitialized() { slot.Raise(evhDatasetInitialized, this, new TableEventArgs(this, "")); }
        internal void Synchronized() { slot.Raise(evhSynchronized, this, new TableEventArgs(this, "")); }
        internal void UpdateStatus(string m) { slot.Raise(evhUpdateStatus, this, new TableEventArgs(this, m)); }
        internal void UpdateAllTableViews() { slot.Raise(evhUpdateAllTableViews, this, new TableListEventArgs(this)); }
    }
}

// The terminal imports these namespaces but uses no type from them; C# has no empty namespace,
// so each holds one tiny internal placeholder type.
namespace Atentis.Util { internal static class Placeholder { } }
namespace Atentis.Settlement { internal static class Placeholder { } }
namespace Atentis.Cover { internal static class Placeholder { } }
namespace JalnerexTrading { internal static class Placeholder { } }
