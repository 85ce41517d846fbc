/*
 * Holds the application's settings objects and the code that reads them from and writes them to
 * two XML files in the user files directory. Config is the root: XmlSerializer writes its public
 * fields and nested settings objects, load reads them back and runs postLoad to rebuild state that
 * is not serialized, and save writes the whole tree and then raises Saved. Color and Font
 * properties are marked XmlIgnore and travel through string properties (strColors, fontStr,
 * colorsStr) instead. Category and DisplayName attributes label the visible properties for
 * ComponentModel-based editors such as a PropertyGrid. ChartConfig repeats the same load and save
 * pattern for a second file that holds open charts per account.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;
using System.Reflection;
using System.IO;
using System.Xml.Serialization;
using System.Globalization;

namespace SysaNo
{
    #region Config

    #region Windows Settings

    /// <summary>
    /// Per-window state saved inside Config; the selected instrument starts empty and auto-scroll
    /// starts on.
    /// </summary>
    public class AllTradesWindowSettings : WindowSettings
    {
        /// <summary>
        /// No initializer creates this dictionary, so it stays null until something assigns it or
        /// the serializer fills it.
        /// </summary>
        public SerializableDictionary<string, int> colsWidth;
        public string secBoard = "", secCode = "";
        public bool autoScroll = true;
    }

    /// <summary>
    /// Same fields and defaults as AllTradesWindowSettings, kept as its own type so Config stores
    /// the two windows' state separately.
    /// </summary>
    public class TradesWindowSettings : WindowSettings
    {
        public SerializableDictionary<string, int> colsWidth;
        public string secBoard = "", secCode = "";
        public bool autoScroll = true;
    }

    public class MessagesWindowSettings : WindowSettings
    {
    }
    #endregion Windows Settings

    /// <summary>
    /// Table colors, table font and chart display flags, plus a per-instance NumberFormatInfo whose
    /// group separator follows the thousand-grouping flag.
    /// </summary>
    public class GlobalAppearanceSettings
    {
        public GlobalAppearanceSettings()
        {
            // The menu font is cloned so this instance owns its Font object instead of sharing the
            // system one.
            font = (Font)SystemFonts.MenuFont.Clone();
            bgColor = Color.FromArgb(64, 64, 64);
            textColor = Color.Gainsboro;
            gridColor = Color.FromArgb(92, 92, 92);
            allTradesBuy = Color.DarkGreen;
            allTradesSell = Color.Maroon;
            // Color is a struct, so both backgrounds receive a copy of the current bgColor;
            // changing bgColor later does not change them.
            tradesBuyBg = tradesSellBg = bgColor;
            tradesBuyFg = Color.MediumSpringGreen;
            tradesSellFg = Color.Salmon;
            separateThousandGroups = true;
            // The field was assigned directly above, so the formatter's separator has to be synced
            // by hand here.
            OnSeparateThousandGroupsChanged();
        }

        /// <summary>
        /// Builds an independent copy: the font is cloned, the chart flags and the Color properties
        /// are copied, and the grouping flag is re-applied to the copy's own formatter.
        /// </summary>
        public GlobalAppearanceSettings clone()
        {
            var ret = new GlobalAppearanceSettings()
            {

                font = (Font)this.font.Clone(),
                tickChartSizeForVol = this.tickChartSizeForVol,
                showAutomaticsStateOnChart = this.showAutomaticsStateOnChart,
                showHoldingInfoOnChart = this.showHoldingInfoOnChart,
                showOwnOrdersOnChart = this.showOwnOrdersOnChart,
                showOrderbookVolumeOnChart = this.showOrderbookVolumeOnChart,
            };
            // Only public properties of type Color are copied here; the public fields and the
            // separateThousandGroups flag are not, so the flag is copied by hand below and the
            // bool fields are copied in the initializer above.
            foreach ( var prop in this.GetType().GetProperties() )
            {
                if ( prop.PropertyType == typeof(Color) )
                {
                    prop.SetValue(ret, prop.GetValue(this, null), null);
                }
            }
            // The constructor of ret already set the flag to true and the separator to a space; if
            // this instance has false, the direct field write leaves the space in place, which is
            // why the next line re-applies it.
            ret.separateThousandGroups = this.separateThousandGroups;
            ret.OnSeparateThousandGroupsChanged();
            return ret;
        }

        [XmlIgnore][Category("Tаблицы")][DisplayName("Фон")]
        public Color bgColor { get; set; } 

        [XmlIgnore][Category("Tаблицы")][DisplayName("Текст")]
        public Color textColor { get; set; }

        [XmlIgnore][Category("Tаблицы")][DisplayName("Сетка")]
        public Color gridColor { get; set; }

        /// <summary>
        /// Property-grid path for the grouping flag; unlike writing the field, this setter updates
        /// the number format at once.
        /// </summary>
        [XmlIgnore][Category("Tаблицы")][DisplayName("Разделять разряды в ценах"), TypeConverter(typeof(YesNoConverter))]
        public bool SeparateThousandGroups
        {
            get { return separateThousandGroups; }
            set { separateThousandGroups = value; OnSeparateThousandGroupsChanged(); }
        }

        [XmlIgnore][Category("Все сделки")][DisplayName("Покупка")]
        public Color allTradesBuy { get; set; }

        [XmlIgnore][Category("Все сделки")][DisplayName("Продажа")]
        public Color allTradesSell { get; set; } 

        [XmlIgnore][Category("Свои сделки")][DisplayName("Покупка (текст)")]
        public Color tradesBuyFg { get; set; }
 
        [XmlIgnore][Category("Свои сделки")][DisplayName("Продажа (текст)")]
        public Color tradesSellFg { get; set; }

        [XmlIgnore][Category("Свои сделки")][DisplayName("Покупка (фон)")]
        public Color tradesBuyBg { get; set; }

        [XmlIgnore][Category("Свои сделки")][DisplayName("Продажа (фон)")]
        public Color tradesSellBg { get; set; }


        /// <summary>
        /// Color properties are XmlIgnore, so the serializer persists them only through this
        /// string; the encoding is defined by Utils.
        /// </summary>
        [ Browsable(false) ]
        public string strColors
        {
            get { return Utils.ColorFieldsToString(this); }
            set { Utils.FillColorFieldsFromString(this, value); }
        }

        [XmlIgnore][Category("Tаблицы")][DisplayName("Шрифт")]
        public Font font { get; set; }

        /// <summary>
        /// One converter is shared by all instances; fontStr uses it to turn the XmlIgnore font
        /// into a string and back.
        /// </summary>
        static TypeConverter fontTypeConv = TypeDescriptor.GetConverter(typeof(Font));
        [Browsable(false)]
        public string fontStr
        {
            get
            {
                return fontTypeConv.ConvertToString(font);
            }
            set
            {
                font = (Font)fontTypeConv.ConvertFromString(value);
            }
        }

        /// <summary>
        /// Read-only view of this instance's formatter, excluded from both XML and the property
        /// grid.
        /// </summary>
        [ XmlIgnore ][Browsable(false)]
        public NumberFormatInfo NumberFormatInfo { get { return numberFormatInfo; } }

        /// <summary>
        /// Clone returns a writable copy, so changing the separator affects only this instance and
        /// not the current culture's formatter.
        /// </summary>
        [XmlIgnore]
        NumberFormatInfo numberFormatInfo = (NumberFormatInfo)NumberFormatInfo.CurrentInfo.Clone();
        /// <summary>
        /// This public field is what gets serialized; writing it directly does not update the
        /// formatter, so OnSeparateThousandGroupsChanged must be called afterwards, as
        /// Config.postLoad does.
        /// </summary>
        public bool separateThousandGroups = false;
        /// <summary>
        /// Example: with the flag true, 1234567 formatted with "N0" and this formatter gives "1 234
        /// 567"; with false it gives "1234567".
        /// </summary>
        public void OnSeparateThousandGroupsChanged()
        {
            if ( separateThousandGroups )
            {
                numberFormatInfo.NumberGroupSeparator = " ";
            }
            else
            {
                numberFormatInfo.NumberGroupSeparator = "";
            }
        }

        /// <summary>
        /// Chart display flags stored as plain public fields; clone copies each of them explicitly.
        /// </summary>
        public bool tickChartSizeForVol = true;
        public bool showAutomaticsStateOnChart = true;
        public bool showHoldingInfoOnChart = true;
        public bool showOwnOrdersOnChart = false;
        public bool showOrderbookVolumeOnChart = false;
    }

    /// <summary>
    /// Colors, font and market-profile options for the order book, chart overlays, scroll bar,
    /// automatics and position status.
    /// </summary>
    public class GlobalOrderbookSettings
    {

        public enum MarketProfileTimeRangeMode { Hours, Minutes };

        public enum MarketProfileBuySellDrawMode { None, Columns, Rows };

        public GlobalOrderbookSettings()
        {
            // Bold variant of the menu font, built as a new Font object owned by this instance.
            font = new Font(SystemFonts.MenuFont, FontStyle.Bold);
            textColorBid = Color.MediumSpringGreen;
            textColorAsk = Color.Salmon;
            textColorLargeBid = Color.FromArgb(220, 255, 220);
            textColorLargeAsk = Color.MistyRose;
            textColorSpread = Color.DarkGray;
            textColorDefault = Color.Silver;
            bgColor = Color.FromArgb(64, 64, 64);
            gridColor = Color.FromArgb(92, 92, 92);

            chartOrdersColor = Color.LightBlue;
            chartStopOrdersColor = Color.Yellow;

            depthColor = Color.FromArgb(110, 130, 140);
            lastTradesColor = Color.SkyBlue;

            scrollBarBg = SystemColors.ScrollBar;
            scrollBarBid = Color.MediumSpringGreen;
            scrollBarAsk = Color.Salmon;
            scrollBarThumb = Color.FromArgb(64, 64, 64);

            stopLoss = Color.Red;
            takeProfit = Color.Green;
            trailingStop = Color.Violet;

            posStatusNeutral = SystemColors.Control;
            posStatusProfit = Color.MediumSpringGreen;
            posStatusLoss = Color.Salmon;
            posStatusPriceBgProfit = Color.FromArgb(80, 160, 100);
            posStatusPriceBgLoss = Color.FromArgb(160, 100, 100);
        }

        [ XmlIgnore][Category("Cтакан")][DisplayName("Текст")]
        public Color textColorDefault { get; set; }

        [XmlIgnore][Category("Cтакан")][DisplayName("Заявки на покупку")]
        public Color textColorBid { get; set; }

        [XmlIgnore][Category("Cтакан")][DisplayName("Заявки на продажу")]
        public Color textColorAsk { get; set; }

        [XmlIgnore][Category("Cтакан")][DisplayName("Большие объемы на покупку")]
        public Color textColorLargeBid { get; set; } 

        [XmlIgnore][Category("Cтакан")][DisplayName("Большие объемы на продажу")]
        public Color textColorLargeAsk { get; set; }

        [XmlIgnore][Category("Cтакан")][DisplayName("Спрэд")]
        public Color textColorSpread { get; set; }

        [XmlIgnore][Category("Cтакан")][DisplayName("Фон")]
        public Color bgColor { get; set; }

        [XmlIgnore][Category("Cтакан")][DisplayName("Сетка")]
        public Color gridColor { get; set; }

        [XmlIgnore][Category("График")][DisplayName("Заявки")]
        public Color chartOrdersColor { get; set; }

        [XmlIgnore][Category("График")][DisplayName("Стоп-заявки")]
        public Color chartStopOrdersColor { get; set; }

        [XmlIgnore][Category("Индикаторы")][DisplayName("Глубина рынка")]
        public Color depthColor { get; set; }

        [XmlIgnore][Category("Индикаторы")][DisplayName("Последние сделки")]
        public Color lastTradesColor { get; set; } 

        [XmlIgnore][Category("Полоса прокрутки")][DisplayName("Фон")]
        public Color scrollBarBg { get; set; }

        [XmlIgnore][Category("Полоса прокрутки")][DisplayName("Покупки")]
        public Color scrollBarBid { get; set; }

        [XmlIgnore][Category("Полоса прокрутки")][DisplayName("Продажи")]
        public Color scrollBarAsk { get; set; }

        [XmlIgnore][Category("Полоса прокрутки")][DisplayName("Курсор")]
        public Color scrollBarThumb { get; set; }

        [XmlIgnore][Category("Автоматика")][DisplayName("Stop-loss")]
        public Color stopLoss { get; set; }

        [XmlIgnore][Category("Автоматика")][DisplayName("Take profit")]
        public Color takeProfit { get; set; }

        [XmlIgnore][Category("Автоматика")][DisplayName("Trailing stop")]
        public Color trailingStop { get; set; }

        [XmlIgnore][Category("Строка состояния")][DisplayName("Нейтральная позиция")]
        public Color posStatusNeutral { get; set; }

        [XmlIgnore][Category("Строка состояния")][DisplayName("Прибыльная позиция")]
        public Color posStatusProfit { get; set; }

        [XmlIgnore][Category("Строка состояния")][DisplayName("Убыточная позиция")]
        public Color posStatusLoss { get; set; }

        [XmlIgnore][Category("Текущая позиция")][DisplayName("Прибыльная (фон)")]
        public Color posStatusPriceBgProfit { get; set; }

        [XmlIgnore][Category("Текущая позиция")][DisplayName("Убыточная (фон)")]
        public Color posStatusPriceBgLoss { get; set; }


        /// <summary>
        /// Same mechanism as in GlobalAppearanceSettings: the XmlIgnore Color properties are
        /// persisted only through this string.
        /// </summary>
        [ Browsable(false) ]
        public string strColors
        {
            get { return Utils.ColorFieldsToString(this); }
            set { Utils.FillColorFieldsFromString(this, value); }
        }

        [XmlIgnore][Category("Cтакан")][DisplayName("Шрифт")]
        public Font font { get; set; }

        static TypeConverter fontTypeConv = TypeDescriptor.GetConverter(typeof(Font));
        [Browsable(false)]
        public string fontStr
        {
            get
            {
                return fontTypeConv.ConvertToString(font);
            }
            set
            {
                font = (Font)fontTypeConv.ConvertFromString(value);
            }
        }


        /// <summary>
        /// Derived from mode and value. Example: Hours with the default value 10 gives 10 hours;
        /// Minutes with 10 gives 10 minutes.
        /// </summary>
        [XmlIgnore]
        public TimeSpan marketProfileTimeRange
        {
            get
            {
                switch ( marketProfileTimeRangeMode )
                {
                    case MarketProfileTimeRangeMode.Hours:
                        return TimeSpan.FromHours(marketProfileTimeRangeValue);
                    case MarketProfileTimeRangeMode.Minutes:
                        return TimeSpan.FromMinutes(marketProfileTimeRangeValue);
                    // Reached only for an enum value outside the two named modes.
                    default:
                        return TimeSpan.FromDays(1);
                }
            }
        }

        /// <summary>
        /// Defaults to None and Hours, the first member of each enum, because these fields have no
        /// initializer.
        /// </summary>
        public MarketProfileBuySellDrawMode marketProfileBuySellMode;
        public MarketProfileTimeRangeMode marketProfileTimeRangeMode;
        public int marketProfileTimeRangeValue = 10;
    }

    /// <summary>
    /// Maps order status codes to colors; one instance holds text colors and another holds
    /// background colors.
    /// </summary>
    public class OrdersListColorSettings
    {
        /// <summary>
        /// Parameterless constructor, needed by XmlSerializer; it starts with the foreground
        /// defaults.
        /// </summary>
        public OrdersListColorSettings()
        {
            ctorInit(true);
        }
        
        public bool foreground;
        
        public OrdersListColorSettings(bool foreground_)
        {
            ctorInit(foreground_);
        }

        /// <summary>
        /// The copy starts from defaults of the same kind, then every stored pair overwrites them,
        /// so the copy ends up with the same keys and colors.
        /// </summary>
        public OrdersListColorSettings clone()
        {
            var ret = new OrdersListColorSettings(this.foreground);
            foreach ( var pair in colors )
            {
                ret.colors[pair.Key] = pair.Value;
            }
            return ret;
        }

        /// <summary>
        /// Always adds all seven status keys, so the colorX properties below find their keys unless
        /// a key is removed elsewhere.
        /// </summary>
        void ctorInit(bool fg)
        {
            foreground = fg;
            colors = new Dictionary<string, Color>();
            if ( foreground )
            {
                colors.Add("A", Color.Thistle);
                colors.Add("O", Color.Silver);
                colors.Add("M", Color.LightGreen);
                colors.Add("W", Color.BurlyWood);
                colors.Add("N", Color.Red);
                colors.Add("R", Color.Red);
                colors.Add("C", Color.OrangeRed);
            }
            else
            {
                // Background mode gives every status the same dark gray (#404040).
                foreach ( var status in new string[] { "A", "O", "M", "W", "N", "R", "C" } )
                {
                    colors.Add(status, Color.FromArgb(64, 64, 64));
                }
            }
        }

        /// <summary>
        /// Grid-editable views over single dictionary entries; the dictionary itself reaches XML
        /// only through colorsStr.
        /// </summary>
        [XmlIgnore]
        [DisplayName("Принятые")]
        public Color colorA { get { return colors["A"]; } set { colors["A"] = value; } }

        [XmlIgnore]
        [DisplayName("Активные")]
        public Color colorO { get { return colors["O"]; } set { colors["O"] = value; } }

        [XmlIgnore]
        [DisplayName("Исполненные")]
        public Color colorM { get { return colors["M"]; } set { colors["M"] = value; } }

        [XmlIgnore]
        [DisplayName("Снятые")]
        public Color colorW { get { return colors["W"]; } set { colors["W"] = value; } }

        [XmlIgnore]
        [DisplayName("Отклоненные контрагентом")]
        public Color colorN { get { return colors["N"]; } set { colors["N"] = value; } }

        [XmlIgnore]
        [DisplayName("Отклоненные системой")]
        public Color colorR { get { return colors["R"]; } set { colors["R"] = value; } }

        [XmlIgnore]
        [DisplayName("Снятые системой")]
        public Color colorC { get { return colors["C"]; } set { colors["C"] = value; } }

        /// <summary>
        /// A single-space status is treated as "O"; any status code without an entry gets Black.
        /// </summary>
        public System.Drawing.Color getColor(string status)
        {
            string tmp = status == " " ? "O" : status;
            return colors.ContainsKey(tmp) ? colors[tmp] : System.Drawing.Color.Black;
        }

        /// <summary>
        /// Alternates keys and colors in one colon-separated string, e.g. "A:#404040:O:#404040:..."
        /// for background defaults; ColorTranslator writes named colors by name.
        /// </summary>
        [Browsable(false)]
        public string colorsStr
        {
            get 
            {
                string ret = null;
                foreach ( var pair in colors )
                {
                    var str = string.Format("{0}:{1}", pair.Key, c2s(pair.Value));
                    ret = ret != null ? ret + ":" + str : str;
                }
                return ret;
            }

            set
            {
                // Tokens are read in key/color pairs. Example: "A:Red:O:Silver" sets A to Red and
                // O to Silver; statuses missing from the string keep their current colors.
                var toks = value.Split(':');
                for ( int i = 0, c = toks.Count(); i < c; i+=2 )
                {
                    colors[toks[i]] = s2c(toks[i + 1]);
                }
            }
        }

        static string c2s(Color c)
        {
            return ColorTranslator.ToHtml(c);
        }

        static Color s2c(string s)
        {
            return ColorTranslator.FromHtml(s);
        }
        
        Dictionary<string, Color> colors;
    }

    /// <summary>
    /// Maps string keys to integer ids for linked orders; maxId is rebuilt from the stored values
    /// instead of being saved.
    /// </summary>
    public class LinkedOrdersIdMap
    {
        /// <summary>
        /// Takes the largest stored id. Example: values 3 and 7 give maxId 7; because maxId starts
        /// at 0, negative values never lower it.
        /// </summary>
        public void postLoad()
        {
            foreach ( var pair in dict )
            {
                maxId = Math.Max(maxId, pair.Value);
            }
        }

        [XmlIgnore]
        public int maxId;
        public SerializableDictionary<string, int> dict = new SerializableDictionary<string, int>();
    }

    /// <summary>
    /// Trading options with their defaults: a refresh period of 100 and a transactional connection
    /// switched on.
    /// </summary>
    public class TradingSettings
    {
        public int orderLifeTimeDays;
        public int refreshPeriod = 100;
        public bool realAvgPrice;
        public bool useTransactionalConnection = true;
    }

    public class UserFeedbackSettings
    {
        public string firstName, lastName, email;
    }

    public class AutoupdateSettings
    {
        public enum T_CheckUpdatesPeriod
        {
            CUP_Day,
            CUP_Week,
            CUP_Month
        }
        public DateTime lastUpdateTime;
        public bool checkUpdates = true;
        [TypeConverter(typeof(AutoupdatePeriodConverter))]
        public T_CheckUpdatesPeriod checkUpdatesPeriod = T_CheckUpdatesPeriod.CUP_Week;
    } // class AutoupdateSettings

    /// <summary>
    /// Sound mapping per event; null until assigned or filled from XML.
    /// </summary>
    public class AudioSettings
    {
        public bool enableAudio = true;
        public SerializableDictionary<Sound.T_SoundedEvent, string> sounds;
    }

    public class DataSettings
    {
        public bool enableAllTradesCaching = true;
        public bool historyCompression = true;
        public String historyServer = "history.tradingbroker.example";
        public bool cachingTried = false;
    }
    
    /// <summary>
    /// Root of the main config file. Every public field is serialized, and load and save move the
    /// whole tree between memory and config.xml.
    /// </summary>
    public class Config
    {
        const int curVersion = 1;
        /// <summary>
        /// Path and serializer are built once, on first use of the type; building an XmlSerializer
        /// for a type is costly, so reusing one matters.
        /// </summary>
        static readonly string configFn = Path.Combine(Program.UserFilesDir, "config.xml");
        static readonly System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(Config));

        /// <summary>
        /// Shared slot for the active configuration; not assigned in this class.
        /// </summary>
        public static Config instance;

        /// <summary>
        /// postLoad overwrites this with curVersion, so the value read from the file is not kept.
        /// </summary>
        public int version = curVersion;

        public Settings settings = new Settings();
        public System.Collections.Generic.List<MainWindowSettings> mainWindowSettings = new System.Collections.Generic.List<MainWindowSettings>();
        public AllTradesWindowSettings allTradesWindowSettings = new AllTradesWindowSettings();
        public TradesWindowSettings tradesWindowSettings = new TradesWindowSettings();
        public GlobalOrderbookSettings globalOrderbookSettings = new GlobalOrderbookSettings();
        public GlobalAppearanceSettings appearance = new GlobalAppearanceSettings();
        public System.Collections.Generic.List<KbCommand> kbCommands = new System.Collections.Generic.List<KbCommand>();
        /// <summary>
        /// Modifier key tied to linked orders, stored by its Keys value.
        /// </summary>
        public Keys linkedOrderMod = Keys.ControlKey;
        /// <summary>
        /// Separate text and background color tables, created with the matching foreground flag.
        /// </summary>
        public OrdersListColorSettings orderListColorsFg = new OrdersListColorSettings(true);
        public OrdersListColorSettings orderListColorsBg = new OrdersListColorSettings(false);
        /// <summary>
        /// Per-account lists; getSelectedSecurities creates missing entries.
        /// </summary>
        public SerializableDictionary<string, List<SelectedSecurityInfo>> selectedSecuritiesDict = new SerializableDictionary<string, List<SelectedSecurityInfo>>();
        public SerializableDictionary<string, AutomaticsParams> automaticsParamsDict = new SerializableDictionary<string, AutomaticsParams>();
        public SerializableDictionary<string, SerializableDictionary<string, List<string>>> openCharts = new SerializableDictionary<string, SerializableDictionary<string, List<string>>>();
        public LinkedOrdersIdMap linkedOrdersIdMap = new LinkedOrdersIdMap();
        public List<ReadMsgInfo> readMessages = new List<ReadMsgInfo>();
        public List<string> noMarketOrderReportedServers = new List<string>();

        public TradingSettings tradingSettings = new TradingSettings();
        public UserFeedbackSettings userFeedbackSettings = new UserFeedbackSettings();
        public AutoupdateSettings autoupdateSettings = new AutoupdateSettings();
        public AudioSettings audioSettings = new AudioSettings();
        public DataSettings dataSettings = new DataSettings();

        public bool licenseAgreementAccepted;

        /// <summary>
        /// Fixed addresses excluded from XML, so they always come from this code rather than from
        /// the file.
        /// </summary>
        [XmlIgnore]
        public readonly string helpURL = "http://www.tradingbroker.example/programs/af/help/";
        [XmlIgnore]
        public readonly string indexURL = "http://www.tradingbroker.example";

        public Config()
        {
        }

        /// <summary>
        /// Raised after a successful save, with null event arguments.
        /// </summary>
        public event EventHandler Saved;

        /// <summary>
        /// Lazily adds an empty list for an unknown account and returns the stored list, so items
        /// the caller adds are saved with the config; unlike getAutomaticsParams, this takes no
        /// lock.
        /// </summary>
        public List<SelectedSecurityInfo> getSelectedSecurities(string account)
        {
            if ( selectedSecuritiesDict.ContainsKey(account) )
            {
                return selectedSecuritiesDict[account];
            }
            List<SelectedSecurityInfo> result = new List<SelectedSecurityInfo>();
            selectedSecuritiesDict.Add(account, result);
            return result;
        }

        /// <summary>
        /// Same lazy create-and-store pattern as getSelectedSecurities, applied to the open-chart
        /// lists held in this config.
        /// </summary>
        public Dictionary<string, List<string>> GetSerializedOpenCharts(string account)
        {
            if ( openCharts.ContainsKey(account) )
            {
                return openCharts[account];
            }
            var result = new SerializableDictionary<string, List<string>>();
            openCharts.Add(account, result);
            return result;
        }

        /// <summary>
        /// Key is board and code joined by a colon, e.g. "B1:C1". The dictionary is locked for both
        /// lookup and insert; a missing key with create false returns null.
        /// </summary>
        public AutomaticsParams getAutomaticsParams(string SecBoard, string SecCode, bool create)
        {
            string key = SecBoard + ":" + SecCode;
            lock ( automaticsParamsDict )
            {
                if ( automaticsParamsDict.ContainsKey(key) )
                {
                    return automaticsParamsDict[key];
                }
                else if ( create )
                {
                    var result = new AutomaticsParams();
                    automaticsParamsDict.Add(key, result);
                    return result;
                }
            }
            return null;
        }

        /// <summary>
        /// Rebuilds state that XML does not carry, and must run after deserialization, before the
        /// object is used.
        /// </summary>
        private void postLoad()
        {
            linkedOrdersIdMap.postLoad();
            version = curVersion;

            // Example: if it is now 10:00 on some day, entries with MsgTime before 10:00 two days
            // earlier are dropped.
            readMessages.RemoveAll(rmi => rmi.MsgTime < DateTime.Now.AddDays(-2));

            // Deserialization writes the separateThousandGroups field directly, so the formatter's
            // separator is re-applied here.
            appearance.OnSeparateThousandGroupsChanged();
        }

        /// <summary>
        /// A missing file gives a default Config; a read or parse failure is logged and also gives
        /// defaults, so a bad file is overwritten on the next save.
        /// </summary>
        public static Config load()
        {
            if ( !File.Exists(configFn) )
            {
                return new Config();
            }

            try
            {
                using ( var f = File.OpenRead(configFn) )
                {
                    // The result is null-checked before postLoad, and that same result is what
                    // load returns.
                    Config ret = serializer.Deserialize(f) as Config;
                    if ( null != ret )
                    {
                        ret.postLoad();
                    }
                    return ret;
                }
            }
            catch ( Exception e )
            {
                NLog.LogManager.GetLogger("Config").WarnException("Config was not loaded, using default params", e);
                return new Config();
            }
        }

        /// <summary>
        /// Writes the whole tree to config.xml, creating the directory if needed; File.Create
        /// truncates any existing file before the write.
        /// </summary>
        public void save()
        {
            try
            {
                if( !Directory.Exists(Program.UserFilesDir) )
                {
                    Directory.CreateDirectory(Program.UserFilesDir);
                }

                using ( var f = File.Create(configFn) )
                {
                    serializer.Serialize(f, this);
                }

                // Raised only after the file was written without an exception.
                if ( null != Saved )
                {
                    Saved(this, null);
                }
            }
            catch ( Exception e )
            {
                // The failure is logged and then rethrown, so callers still see it.
                NLog.LogManager.GetLogger("Config").Warn("Exception while saving config to '{0}': '{1}'", configFn, e.ToString());
                throw;
            }
        }
    }

    /// <summary>
    /// Second XML file with the same load and save pattern as Config, holding only open charts per
    /// account.
    /// </summary>
    public class ChartConfig
    {
        const int curVersion = 1;
        static readonly string configFn = Path.Combine(Program.UserFilesDir, "chartconfig.xml");
        static readonly System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(ChartConfig));

        public static ChartConfig instance;

        public int version = curVersion;
        public SerializableDictionary<string, SerializableDictionary<string, List<string>>> openCharts = new SerializableDictionary<string, SerializableDictionary<string, List<string>>>();

        public ChartConfig()
        {
        }

        public event EventHandler Saved;

        /// <summary>
        /// Creates and stores an empty entry for an unknown account so later changes to it are
        /// saved.
        /// </summary>
        public Dictionary<string, List<string>> GetSerializedOpenCharts(string account)
        {
            if ( openCharts.ContainsKey(account) )
            {
                return openCharts[account];
            }
            var result = new SerializableDictionary<string, List<string>>();
            openCharts.Add(account, result);
            return result;
        }

        /// <summary>
        /// Only resets the version; this class has no other derived state to rebuild.
        /// </summary>
        private void postLoad()
        {
            version = curVersion;
        }

        /// <summary>
        /// Same behavior as Config.load: no file or a failed read gives a default ChartConfig, and
        /// the failure is logged.
        /// </summary>
        public static ChartConfig load()
        {
            if ( !File.Exists(configFn) )
            {
                return new ChartConfig();
            }

            try
            {
                using ( var f = File.OpenRead(configFn) )
                {
                    ChartConfig ret = serializer.Deserialize(f) as ChartConfig;
                    if ( null != ret )
                    {
                        ret.postLoad();
                    }
                    return ret;
                }
            }
            catch ( Exception e )
            {
                NLog.LogManager.GetLogger("ChartConfig").WarnException("ChartConfig was not loaded, using default params", e);
                return new ChartConfig();
            }
        }

        /// <summary>
        /// Same behavior as Config.save: creates the directory, overwrites the file, raises Saved
        /// on success, and logs then rethrows any exception.
        /// </summary>
        public void save()
        {
            try
            {
                if( !Directory.Exists(Program.UserFilesDir) )
                {
                    Directory.CreateDirectory(Program.UserFilesDir);
                }

                using ( var f = File.Create(configFn) )
                {
                    serializer.Serialize(f, this);
                }

                if ( null != Saved )
                {
                    Saved(this, null);
                }
            }
            catch ( Exception e )
            {
                NLog.LogManager.GetLogger("ChartConfig").Warn("Exception while saving config to '{0}': '{1}'", configFn, e.ToString());
                throw;
            }
        }
    }

    #endregion
}
