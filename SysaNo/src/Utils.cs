using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using Atentis.Connection;
using Atentis.Util;
using Atentis.Settlement;
using System.Data;
using System.Security.Cryptography;
using System.Reflection;
using System.Xml.Serialization;
using System.Security;
using System.Diagnostics;
using SysaNo.Sound;
using NLog;
using ReadOnlyAttribute = System.ComponentModel.ReadOnlyAttribute;

namespace SysaNo
{
	// информация о статусе заявки, отображаемая в гриде
	class OrderStatusMapItem
	{
		public OrderStatusMapItem(string text_single, string text_plural, int img_idx, int stop_img_idx)
		{
			textSingle = text_single;
			textPlural = text_plural;
			imageIndex = img_idx;
			stopImageIndex = stop_img_idx;
		}

		public string textSingle;
		public string textPlural;
		/// <summary>
		/// The status map uses -1 where a status has no icon.
		/// </summary>
		public int imageIndex = -1;
		public int stopImageIndex = -1;
	}

	static class Utils
	{
		public const double HugeDouble = 1e+15;

		// какой id потока считается главным
		static int mainThreadId = 0;
		private static readonly Logger logger = LogManager.GetLogger("Utils");

		// маппинг статуса, принятый в JalnerexBroker, в отображаемый текст и индекс иконки
		public static readonly Dictionary<string, OrderStatusMapItem> orderStatusMap = new Dictionary<string, OrderStatusMapItem>() {
			{ "" ,	new OrderStatusMapItem ( ""								, "Все"										, -1,	-1)	 },
			{ "A",	new OrderStatusMapItem ( "Принята"						, "Принятые"								, 0,	0)	 },
			{ "O",	new OrderStatusMapItem ( "Активна"						, "Активные"								, 1,	3)	 },
			{ " ",	new OrderStatusMapItem ( "Активна"						, "Активные"								, 1,	3)	 },
			{ "M",	new OrderStatusMapItem ( "Исполнена"					, "Исполненные"								, 3,	9)	 },
			{ "W",	new OrderStatusMapItem ( "Снята"						, "Снятые"									, 4,	13)	 },
			{ "N",	new OrderStatusMapItem ( "Отклонена контрагентом"		, "Отклоненные контрагентом"				, 7, 	17)	 },
			{ "R",	new OrderStatusMapItem ( "Отклонена системой"			, "Отклоненные системой"					, 8, 	17)	 },
			{ "C",	new OrderStatusMapItem ( "Снята системой"				, "Снятые системой"							, 5,	-1)	 },
			{ "E",	new OrderStatusMapItem ( "Истекла"						, "Снятые по истечению срока действия"		, -1,	21)	 }
		};

		/// <summary>
		/// Several states share one image: Disabled with Off, Suspended with Connected.
		/// </summary>
		public static Dictionary<SlotState, Image> slot_state_images = new Dictionary<SlotState, Image>() {
			{ SlotState.Connected, Properties.Resources.state_connected },
			{ SlotState.Connecting, Properties.Resources.state_connecting },
			{ SlotState.Disabled, Properties.Resources.state_off },
			{ SlotState.Disconnected, Properties.Resources.state_disconnected },
			{ SlotState.Disconnecting, Properties.Resources.state_disconnecting },
			{ SlotState.Off, Properties.Resources.state_off },
			{ SlotState.Suspended, Properties.Resources.state_connected },
			{ SlotState.WaitingToReconnect, Properties.Resources.state_reconnecting },			

	};

		// фиксация идентификатора потока, считающегося "головным"
		public static void initMainThreadId()
		{
			// Call from the thread that should count as main; until then mainThreadId stays 0.
			mainThreadId = Thread.CurrentThread.ManagedThreadId;
		}

		[System.Runtime.InteropServices.DllImport("user32.dll")]
		private static extern short GetAsyncKeyState(Keys vKey);

		public static void setNum(NumericUpDown num, decimal value)
		{
			num.Value = Math.Max(num.Minimum, Math.Min(num.Maximum, value));
		}

		// The number the field shows. Mono's NumericUpDown can keep its old Value after a typed
		// edit, where .NET's Value getter validates the text first.
		public static decimal shown(NumericUpDown num)
		{
			decimal value;
			if (decimal.TryParse(num.Text, out value))
				setNum(num, value);
			return num.Value;
		}

		// проверка, что сейчас мы в головном потоке
		public static void assertMainThread()
		{
		}

		// проверка, что сейчас мы в побочном потоке
		public static void assertSecondaryThread()
		{
		}

		// подставить хидеры колонок таблицы
		public static void setupGridHeaders(DataGridView grid, string[] visible_cols, string[] captions)
		{
			foreach (DataGridViewColumn col in grid.Columns)
			{
				// Columns not listed are hidden; captions must line up index by index with
				// visible_cols.
				var idx = Array.IndexOf(visible_cols, col.Name);
				col.Visible = (idx >= 0);
				if (idx >= 0)
				{
					col.HeaderText = captions[idx];
				}
			}
		}

		// вернуть значение по ключу из командной строки для какого-нибудь отладочного режима
		public static string getCmdLineArgValue(string arg_name)
		{
			var args = Environment.GetCommandLineArgs();
			// Index 0 is the program path, and the last argument is never taken as a key since no
			// value follows it.
			for (var i = 1; i < args.Count() - 1; ++i)
			{
				if (args[i] == arg_name)
					return args[i + 1];
			}
			return null;
		}

		// узнать, задано ли значение в командной строке
		public static bool isCmdLineArgSet(string arg)
		{
			var args = Environment.GetCommandLineArgs();
			// Index 0 is the program path, so scanning starts at 1.
			for (var i = 1; i < args.Count(); ++i)
			{
				if (args[i] == arg)
					return true;
			}
			return false;
		}

		// включен ли режим снятия заявки "щелчком мыши на крестике"
		// значение задается через командную строку
		public static bool isSnappingEnabled()
		{
			return isCmdLineArgSet("-snap");
		}

		// преобразование цвета из RGB в HSV
		public static void ColorToHSV(Color color, out double hue, out double saturation, out double value)
		{
			int max = Math.Max(color.R, Math.Max(color.G, color.B));
			int min = Math.Min(color.R, Math.Min(color.G, color.B));

			// GetHue gives degrees 0 to 360; e.g. R=200, G=100, B=50 gives saturation 0.75 and
			// value about 0.78.
			hue = color.GetHue();
			saturation = (max == 0) ? 0 : 1d - (1d * min / max);
			value = max / 255d;
		}

		// преобразование цвета из HSV в RGB
		public static Color ColorFromHSV(double hue, double saturation, double value)
		{
			// hi picks one of six 60-degree sectors and f is the position inside it, e.g. hue 150
			// gives hi 2 and f 0.5.
			int hi = Convert.ToInt32(Math.Floor(hue / 60)) % 6;
			double f = hue / 60 - Math.Floor(hue / 60);

			// Convert.ToInt32 rounds to nearest with ties to even, so channels may differ by one
			// from plain truncation.
			value = value * 255;
			int v = Convert.ToInt32(value);
			int p = Convert.ToInt32(value * (1 - saturation));
			int q = Convert.ToInt32(value * (1 - f * saturation));
			int t = Convert.ToInt32(value * (1 - (1 - f) * saturation));

			if (hi == 0)
				return Color.FromArgb(255, v, t, p);
			else if (hi == 1)
				return Color.FromArgb(255, q, v, p);
			else if (hi == 2)
				return Color.FromArgb(255, p, v, t);
			else if (hi == 3)
				return Color.FromArgb(255, p, q, v);
			else if (hi == 4)
				return Color.FromArgb(255, t, p, v);
			else
				return Color.FromArgb(255, v, p, q);
		}

		// увеличить или уменьшить яркость, сохраняя цвет
		public static Color shiftBrightness(Color c, double delta = 0.05)
		{
			double h, s, v;
			ColorToHSV(c, out h, out s, out v);
			// Bright colours lose delta, dark ones gain 1.6 times delta, then v is squeezed
			// towards 0.1..0.9, e.g. 0.5 becomes 0.58 and then 0.564.
			v += (v > 0.6) ? -delta : (delta * 1.6);
			v = v * 0.8 + 0.1;
			v = Math.Max(0, Math.Min(1, v));
			return ColorFromHSV(h, s, v);
		}

		// залить монохромный цвет другими оттенками
		public static Color colorize(Color c, Color targetHue, double min_s)
		{
			double sourceH, sourceS, sourceV;
			ColorToHSV(c, out sourceH, out sourceS, out sourceV);

			double targetH, targetS, targetV;
			ColorToHSV(targetHue, out targetH, out targetS, out targetV);

			// Only the hue of targetHue is used; brightness comes from c and saturation is raised
			// to at least min_s, so grey input still gets colour.
			return ColorFromHSV(targetH, Math.Max(min_s, sourceS), sourceV);
		}

		// интерполяция в стиле Processing
		public static double lerp(double a, double b, double k)
		{
			// k=0 gives a and k=1 gives b; k outside 0..1 extrapolates.
			return a * (1 - k) + b * k;
		}

		// интерполяция по цвету
		public static Color lerp(Color a, Color b, double k)
		{
			// The result is fully opaque and channels are truncated, e.g. 0 and 255 at k=0.5 give
			// 127.
			return Color.FromArgb(
				Math.Min(255, (int)lerp(a.R, b.R, k)),
				Math.Min(255, (int)lerp(a.G, b.G, k)),
				Math.Min(255, (int)lerp(a.B, b.B, k))
			);
		}

		// интерполяция по цвету в HSV
		public static Color lerphsv(Color a, Color b, double k)
		{
			double ha, hb, sa, sb, va, vb;
			ColorToHSV(a, out ha, out sa, out va);
			ColorToHSV(b, out hb, out sb, out vb);
			// Hue is blended linearly in degrees without wrapping, e.g. 350 and 10 at k=0.5 give
			// 180.
			var hk = lerp(ha, hb, k);
			var sk = lerp(sa, sb, k);
			var vk = lerp(va, vb, k);
			return ColorFromHSV(hk, sk, vk);
		}

		// сравнение цен с учетом округлений
		// возвращает ±1 или 0, если цены равны
		public static int comparePrices(double p1, double p2, double priceStep)
		{
			// Without a positive step, prices are compared exactly.
			if (priceStep <= 0)
			{
				if (p1 == p2)
					return 0;
				return (p1 < p2) ? -1 : +1;
			}
			// The difference is counted in whole steps, so the result can exceed one, e.g. 100.3
			// against 100.0 with step 0.1 gives 3; less than half a step gives 0.
			return (int)(Math.Round((p1 - p2) / priceStep, MidpointRounding.AwayFromZero));
		}

		// проверка цен на равенство с учетом округлений
		public static bool pricesAreEqual(double p1, double p2, double priceStep)
		{
			return comparePrices(p1, p2, priceStep) == 0;
		}

		// заполнить комбобокс загруженной из СИ кодами инструментов
		public static void fillComboWithSelectedSecurities(ToolStripComboBox combo, List<SelectedSecurityInfo> sec_list)
		{
			// The combo is cleared even when the list is null.
			combo.Items.Clear();
			if (sec_list != null)
			{
				// в комбобоксе на вкладке "сделки по рынку" добавляем пункт "ВСЕ"
				if ((combo.Tag != null) && combo.Tag.ToString() == "Trades")
				{
					// Only a combo tagged Trades gets this item, placed first and held as plain
					// text rather than a SecurityComboItem.
					combo.Items.Add("Все");
				}

				foreach (var sec in sec_list)
				{
					SecurityComboItem item = new SecurityComboItem()
					{
						SecBoard = sec.SecBoard,
						SecCode = sec.SecCode,
						ShortName = sec.ShortName
					};
					combo.Items.Add(item);
				}
			}
			// The first item is preselected, which is "Все" in the Trades combo; an empty combo
			// gets no selection.
			combo.SelectedIndex = (combo.Items.Count > 0) ? 0 : -1;
		}

		// универсальный метод показа простого MessageBox
		// вынесен в Utils чтобы обеспечить разруливание многопоточности
		public static void messageBox(Form window, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
		{
			// использовать wnd = null - нельзя, тогда взаимодействует с Program.mainForm, неизвестно каким боком

			logger.Debug("messageBox('{0}')", text);

			// передаем window как WeakReference, потому что его могли уже успеть убить к тому моменту, как сообщение будет отображено
			var winRef = new WeakReference(window);

			// Posting via the UI context shows the box on the UI thread and returns without
			// waiting for it to close.
			Program.SyncCtx.Post(_ =>
			{
				var wnd = (winRef == null) ? null : (Form)winRef.Target;	// погибшие объекты будут иметь value = null

				// A collected, disposed or handle-less window falls back to the main form.
				if (wnd == null || wnd.IsDisposed || wnd.Handle == IntPtr.Zero)
				{
					wnd = Program.mainForm;
				}

				// The main form is raised to the top only while the box is open; TopMost is reset
				// to false afterwards.
				if (wnd is MainForm)
					wnd.TopMost = ((MainForm)wnd).NeedTopMost();

				MessageBox.Show(wnd, text, caption, buttons, icon);

				if (wnd is MainForm)
					wnd.TopMost = false;
			}, null);
		}

		// показать MessageBox с ошибкой
		public static void messageBoxError(Form window, string text)
		{
			messageBox(window, text, "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
			// The sound starts here, not when the posted box actually appears.
			SoundEngine.PlayEventSound(T_SoundedEvent.SE_ApplicationError);
		}

		// дамп свойств объекта
		public static string objectFieldsToString(object obj)
		{
			// Only public fields are dumped; properties are skipped.
			FieldInfo[] fields = obj.GetType().GetFields();
			StringBuilder sb = new StringBuilder();
			foreach (FieldInfo field in fields)
			{
				sb.AppendFormat("[{0}] = {1}\n", field.Name, field.GetValue(obj));
			}
			return sb.ToString();
		}

		// узнать, нажата ли сейчас клавиша вне зависимости от фокуса
		public static bool isKeyDown(Keys key)
		{
			short result = GetAsyncKeyState(key);
			// The high bit of the result means the key is down at this moment.
			return (result & 0x8000) == 0x8000;
		}

		// получить стек вызова текущей функции
		public static string getCallStackAsString()
		{
			StackTrace t = new StackTrace();
			StackFrame[] frames = t.GetFrames();
			StringBuilder sb = new StringBuilder();
			foreach (StackFrame frame in frames)
			{
				// Only method names are written, one per line; the first is this method itself.
				sb.Append(frame.GetMethod().Name);
				sb.Append('\n');
			}

			return sb.ToString();
		}

		// потокобезопасный Select
		public static DataRow[] SafeSelect(Slot slot, DataTable dt, string filter = null)
		{
			// This helps only against writers that lock the same SyncRoot.
			lock (dt.Rows.SyncRoot)
			{
				return filter != null ? dt.Select(filter) : dt.Select();
			}
		}

		// дамп свойств цвета объекта
		public static string ColorFieldsToString(object obj)
		{
			// Output alternates names and HTML colours joined by colons, e.g.
			// Back:Red:Fore:#123456; FillColorFieldsFromString reads this back.
			PropertyInfo[] props = obj.GetType().GetProperties();
			List<string> strings = new List<string>();

			foreach (var prop in props)
			{
				if (prop.PropertyType == typeof(Color))
				{
					strings.Add(prop.Name);
					Color value = (Color)prop.GetValue(obj, null);
					var c = ColorTranslator.ToHtml(value);
					strings.Add(c);
				}
			}

			return String.Join( ":", strings.ToArray());

		}

		// получить хэш строки
		public static string getHash(string s)
		{
			// X2 pads to at least two hex digits, e.g. 5 gives H05, and negative codes print eight
			// digits; String.GetHashCode is not guaranteed to match between runtimes.
			return "H" + s.GetHashCode().ToString("X2");
		}

		// заполнить свойства цвета объекта
		public static void FillColorFieldsFromString(object obj, string str)
		{
			string[] values = str.Split(':');

			// Items are read as name then colour; a trailing lone name is ignored and unknown
			// property names are skipped.
			for (int i = 0; i < values.Count() - 1;)
			{

				var property = obj.GetType().GetProperty(values[i]);

				if (property != null)
				{
					property.SetValue(obj, ColorTranslator.FromHtml(values[i + 1]), null);
				}

				i += 2;
			}
		}

		public static void ConvertType<T>(ref T dest, object o)
		{
			// Convert.ChangeType throws when o has no conversion to T.
			dest = (T)Convert.ChangeType(o, typeof(T));
		}

		// получить количество знаков после запятой для форматной строки в формате ##0.###
		public static int NumberOfTrailingZeros(string decimalFormat)
		{
			// Every character after the first dot is counted, e.g. ##0.### gives 3; with no dot
			// the whole length is counted, so ##0 gives 3.
			return decimalFormat.Substring(decimalFormat.IndexOf(".") + 1).Length;
		}
	}
}
