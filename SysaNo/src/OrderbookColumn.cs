using System.Xml.Serialization;
using System.Windows.Forms;

namespace SysaNo
{
	// колонка стакана
	public class OrderbookColumn
	{
		public double widthK = 0;
		public OrderbookColumnType colType;

		// координаты и ширина обрисовываются после loadOrderbookParams (но могут быть скрыты)
		[XmlIgnore]
		public int x0 = 0, x1 = 0, w = 0;	// используются только в OrderbookWindow

		[XmlIgnore]
		public bool isVisible { get { return w > 0; } }

		// попадает ли координата внутрь
		public bool contains(int x)
		{
			// Both edges are excluded, so a point exactly on a border belongs to neither column.
			return isVisible && x > x0 && x < x1;
		}

		/// <summary>
		/// Only saved settings are copied; the clone has zero width and stays hidden until laid
		/// out.
		/// </summary>
		public OrderbookColumn cloneParams()
		{
			return new OrderbookColumn()
			{
				widthK = widthK,
				colType = colType
			};
		}
	}
}
