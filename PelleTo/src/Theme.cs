/*
 * Holds the colours for candles, price series, grid lines, axis labels, the modifier lines and the
 * scroll bar, and writes them out as XML through XmlSerializer. The constructor supplies the
 * defaults.
 */
using System;
using System.Text;
using System.Windows.Media;
using System.IO;
using System.Xml.Serialization;

namespace PelleTo
{
    public class Theme
    {
        /// <summary>
        /// Every property is a WPF Color struct, which XmlSerializer writes as its public
        /// read/write channel properties, bytes and floats alike.
        /// </summary>
        public Color UpCandleBody { get; set; }
        public Color DownCandleBody { get; set; }
        public Color UpCandleWick { get; set; }
        public Color DownCandleWick { get; set; }
        public Color SeriesListColor { get; set; }
        public Color PriceSeriesOHLCLabel { get; set; }
        public Color ChartBackground { get; set; }
        public Color ChartForeground { get; set; }
        public Color PriceSeriesColor { get; set; }

        public Color MinorGridColor { get; set; }
        public Color MajorGridColor { get; set; }

        public Color AxisLabelStroke { get; set; }
        public Color AxisLabelBackground { get; set; }
        public Color AxisTextColor { get; set; }
        public Color ModifierColor { get; set; }

        public Color ScrollSeriesColor { get; set; }
        public Color ScrollAreaColor { get; set; }
        public Color ScrollBacground { get; set; }
        public Color ScrollNonSelectedAreaColor { get; set; }

        /// <summary>
        /// Uses the same pattern as SerializeMaster.Save: GetBuffer hands back the full internal
        /// buffer, and TrimEnd('\0') strips the zero bytes of unused capacity that follow the XML
        /// once decoded.
        /// </summary>
        public string Seriealize()
        {
            var m_objStream = new MemoryStream();
            var s = new XmlSerializer(typeof(Theme));
            s.Serialize(m_objStream, this);
            var m_objByte = m_objStream.GetBuffer();
            return Encoding.UTF8.GetString(m_objByte).TrimEnd('\0');
        }

        /// <summary>
        /// XmlSerializer calls this constructor before reading, so any colour missing from the XML
        /// keeps the default set here.
        /// </summary>
        public Theme()
        {
            // Each initializer sets the byte channels first and the Sc float channels after. WPF's
            // Color setters update both forms, so the later Sc value also decides the final byte.
            // Changing a default therefore means changing A, R, G, B and ScA, ScR, ScG, ScB
            // together.
            UpCandleBody = new Color { A = 255, R = 196, G = 195, B = 195, ScA = 1.000000f, ScR = 0.55201143f, ScG = 0.54572445f, ScB = 0.54572445f };
            DownCandleBody = new Color { A = 255, R = 28, G = 28, B = 28, ScA = 1.000000f, ScR = 0.011612245f, ScG = 0.011612245f, ScB = 0.011612245f };
            UpCandleWick = new Color { A = 157, R = 107, G = 106, B = 106, ScA = 0.6156863f, ScR = 0.14702727f, ScG = 0.14412847f, ScB = 0.14412847f };
            DownCandleWick = new Color { A = 255, R = 53, G = 53, B = 53, ScA = 1.000000f, ScR = 0.035601314f, ScG = 0.035601314f, ScB = 0.035601314f };
            SeriesListColor = new Color { A = 255, R = 0, G = 0, B = 0, ScA = 1.000000f, ScR = 0.000000f, ScG = 0.000000f, ScB = 0.000000f };
            PriceSeriesOHLCLabel = new Color { A = 255, R = 0, G = 0, B = 0, ScA = 1.000000f, ScR = 0.000000f, ScG = 0.000000f, ScB = 0.000000f };
            ChartBackground = new Color { A = 60, R = 71, G = 71, B = 71, ScA = 0.23529412f, ScR = 0.063010015f, ScG = 0.063010015f, ScB = 0.063010015f };
            ChartForeground = new Color { A = 206, R = 86, G = 86, B = 86, ScA = 0.80784315f, ScR = 0.093058966f, ScG = 0.093058966f, ScB = 0.093058966f };
            PriceSeriesColor = new Color { A = 255, R = 0, G = 0, B = 0, ScA = 1.000000f, ScR = 0.000000f, ScG = 0.000000f, ScB = 0.000000f };

            MinorGridColor = new Color { A = 73, R = 50, G = 50, B = 50, ScA = 0.28627452f, ScR = 0.031896032f, ScG = 0.031896032f, ScB = 0.031896032f };
            MajorGridColor = new Color { A = 119, R = 45, G = 45, B = 45, ScA = 0.46666667f, ScR = 0.026241222f, ScG = 0.026241222f, ScB = 0.026241222f };

            AxisLabelStroke = new Color { A = 255, R = 0, G = 0, B = 0, ScA = 1.000000f, ScR = 0.000000f, ScG = 0.000000f, ScB = 0.000000f };
            AxisLabelBackground = new Color { A = 216, R = 81, G = 81, B = 81, ScA = 0.84705883f, ScR = 0.08228271f, ScG = 0.08228271f, ScB = 0.08228271f };
            AxisTextColor = new Color { A = 255, R = 0, G = 0, B = 0, ScA = 1.000000f, ScR = 0.000000f, ScG = 0.000000f, ScB = 0.000000f };

            ScrollSeriesColor = new Color { A = 255, R = 0, G = 0, B = 0, ScA = 1.000000f, ScR = 0.000000f, ScG = 0.000000f, ScB = 0.000000f };
            ScrollAreaColor = new Color { A = 234, R = 58, G = 58, B = 58, ScA = 0.91764706f, ScR = 0.04231141f, ScG = 0.04231141f, ScB = 0.04231141f };
            ScrollBacground = new Color { A = 156, R = 135, G = 205, B = 235, ScA = 0.6117647f, ScR = 0.24228112f, ScG = 0.61049557f, ScB = 0.8307699f };
            ScrollNonSelectedAreaColor = new Color { A = 142, R = 56, G = 56, B = 56, ScA = 0.5568628f, ScR = 0.039546236f, ScG = 0.039546236f, ScB = 0.039546236f };

            // The crosshair and rollover lines are white, as in "Затмение", whose chart background
            // and foreground these defaults share.
            ModifierColor = Colors.White;
        }
    }
}
