/*
 * Holds one WPF Style for the remove-series button, exposed through a plain get/set property with
 * no checks.
 */
using System.Windows;

namespace PelleTo
{
    public class StyleMaster
    {
        private Style removeSeriesButtonStyle;

        public Style RemoveSeriesButtonStyle
        {
            get { return removeSeriesButtonStyle; }
            set { removeSeriesButtonStyle = value; }
        }

        

        public StyleMaster()
        {
        }
    }
}
