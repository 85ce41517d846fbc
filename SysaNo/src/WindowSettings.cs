/*
 * Defines the settings classes saved with XmlSerializer: the server list, the connection account,
 * and per-window geometry with derived types for the main window and child windows. The XmlInclude
 * attributes let the serializer write and read derived objects held in WindowSettings-typed lists
 * such as childWindows. updateFrom captures a form's state and bounds, and applyRectTo restores
 * them.
 */
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace SysaNo
{
	/// Аккаунты, сохраняемые в настройки
	public class ConnectionSettings
	{
		public string server;
		public string login;
		public string pubKey;
		public int port = 7800;
	}
	
	public class Settings
	{
		public List<string> servers;
		public bool useHotkeysWhenOutOfFocus = false;
		
		public Settings()
		{
			servers = new List<string>();
		}
	}
	
	/// Stores size/location/visibility state of a window
	[System.Xml.Serialization.XmlInclude(typeof(MainWindowSettings))]
	[System.Xml.Serialization.XmlInclude(typeof(OrderbookWindowSettings))]
	[System.Xml.Serialization.XmlInclude(typeof(AllTradesWindowSettings))]
	[System.Xml.Serialization.XmlInclude(typeof(TradesWindowSettings))]
	[System.Xml.Serialization.XmlInclude(typeof(MessagesWindowSettings))]
	public class WindowSettings : System.ICloneable
	{
		public Point normalLocation;
		public Size normalSize;
		public FormWindowState state;
		
		/// <summary>
		/// A zero width or height, as in a never-saved object, means no stored bounds.
		/// </summary>
		public bool isRectValid { get { return normalSize.Width != 0 && normalSize.Height != 0; } }

		public void updateFrom(Form form)
		{
			// Minimized state is not recorded, so the last normal or maximized state is kept.
			// Bounds are taken only in Normal state, so a maximized window keeps its restore size.
			if (form.WindowState == FormWindowState.Normal || form.WindowState == FormWindowState.Maximized) {
				state = form.WindowState;
			}
			if (form.WindowState == FormWindowState.Normal) {
				normalLocation = form.Location;
				normalSize = form.Size;
			}
		}

		public void applyRectTo(Form form)
		{
			if (isRectValid) {
				form.Location = normalLocation;
				form.Size = normalSize;
			}
			// The state is applied even when there are no stored bounds.
			form.WindowState = state;
		}

		// we need to clone WindowSettings because it's a base of other settings classes and will be cloned when
		// passing a setting object in OrderbookWindow's constructor
		public object Clone() { return this.MemberwiseClone(); }
	}
	
	public class MainWindowSettings : WindowSettings
	{
		public int positionsHeight;
		public int holdingHeight;
		public int ordersHeight;
		public bool expandButtonsState = false;
		public ConnectionSettings connectionSettings = new ConnectionSettings();
		
		public List<int> colWidthsHolding = new List<int>();
		public List<int> colWidthsOrders = new List<int>();
		public List<int> colWidthsStopOrders = new List<int>();
		
		/// <summary>
		/// Clone copies only references, so clones share these lists with the original.
		/// </summary>
		public List<WindowSettings> childWindows = new List<WindowSettings>();
		
		public List<OrderbookWindowSettings> secWindows = new List<OrderbookWindowSettings>();
	}
}
