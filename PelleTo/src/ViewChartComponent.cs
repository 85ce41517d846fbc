/*
 * Groups the pieces of one layout component, a list of row numbers, a list of RowDefinition
 * objects and a GridSplitter, each exposed as a settable property.
 */
using System.Collections.Generic;
using System.Windows.Controls;

namespace PelleTo
{
    public class ViewChartComponent
    {
        private List<int> rowNumberList;
        private List<RowDefinition> rowList;
        private GridSplitter gridSplitter;

        public List<int> RowNumberList
        {
            get
            {
                return rowNumberList;
            }
            set
            {
                rowNumberList = value;
            }
        }

        public GridSplitter GridSplitter
        {
            get
            {
                return gridSplitter;
            }
            set
            {
                gridSplitter = value;
            }
        }

        public List<RowDefinition> RowList
        {
            get
            {
                return rowList;
            }
            set
            {
                rowList = value;
            }
        }
        /// <summary>
        /// Both lists start empty and GridSplitter stays null until assigned; nothing here keeps
        /// the two lists the same length.
        /// </summary>
        public ViewChartComponent()
        {
            RowList = new List<RowDefinition>();
            rowNumberList = new List<int>();
        }

    }
}
