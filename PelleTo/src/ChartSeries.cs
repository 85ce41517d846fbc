/*
 * Holds the display settings of one series (colors, band colors, thickness, style and a hidden
 * flag) around an ISeriesNode that carries the data and the name. Setting Hidden raises Hidding on
 * every assignment, even when the value does not change, so listeners can react to each toggle.
 * Each constructor sets last to -1 and thickness to 1.
 */
using System.Windows.Media;
using PelleTo.Series;

namespace PelleTo
{
    public class ChartSeries
    {
        public ViewSeriesStyle Style;
        
        public ISeriesNode DataNode;

        public int last;

        public int index;

        private bool hidden;
        public event HiddingDelegate Hidding;
        public delegate void HiddingDelegate(ChartSeries sender);

        public bool Hidden
        {
            get
            {
                return hidden;
            }
            set
            {
                hidden = value;
                if (Hidding != null)
                    Hidding(this);
            }
        }

        private int thickness;
        public int Thickness
        {
            get
            {
                return thickness;
            }
            set
            {
                thickness = value;
            }
        }

        private Color color;
        public Color Color
        {
            get
            {
                return color;
            }
            set
            {
                color = value;
            }
        }

        private Color color2;
        public Color Color2
        {
            get
            {
                return color2;
            }
            set
            {
                color2 = value;
            }
        }

        private Color bandColor;
        public Color BandColor
        {
            get
            {
                return bandColor;
            }
            set
            {
                bandColor = value;
            }
        }

        private Color bandColor2;
        public Color BandColor2
        {
            get
            {
                return bandColor2;
            }
            set
            {
                bandColor2 = value;
            }
        }

        /// <summary>
        /// The name is not stored here; reading and writing go straight to DataNode, so series
        /// sharing one node also share its name.
        /// </summary>
        public string Name
        {
            get
            {
                return DataNode.Name;
            }
            set
            {
                DataNode.Name = value;
            }
        }

        //Создание копии
        public ChartSeries(ChartSeries s)
        {
            // The copy takes the source's Style and Color and the same DataNode object; Color2,
            // the band colors, Hidden and thickness are not copied but reset or left at their
            // defaults.
            Style = s.Style;
            last = -1;
            Color = s.Color;
            Hidden = false;
            thickness = 1;
            DataNode = s.DataNode;
        }

        public ChartSeries()
        {
            // Without a given node a new PriceSeries is created and colored CadetBlue, while the
            // node constructor below uses Red.
            DataNode = new PriceSeries();
            last = -1;
            thickness = 1;
            Color = System.Windows.Media.Colors.CadetBlue;
            Hidden = false;
        }
        public ChartSeries(ISeriesNode k)
        {
            DataNode = k;
            last = -1;
            thickness = 1;
            Color = Colors.Red;
            Hidden = false;
        }
    }
}
