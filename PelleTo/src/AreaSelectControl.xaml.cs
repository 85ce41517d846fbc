/*
 * Builds the list of chart areas offered for a series and reports which one the user picked.
 * Reload clears the list and adds a "Новая область" entry with no Area at index 0. Then, depending
 * on the selected series's DrawInArea mode, it walks the series tree through Fill or FillRelative
 * to collect areas into arealist. It adds one entry per collected area, taken in the order
 * Manager.PriceChart then Manager.SecondaryCharts, so an area that is neither of these is never
 * shown. GetSelectedArea returns the chosen entry's Area, which is null for the first entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

namespace PelleTo
{
    /// <summary>
    /// Логика взаимодействия для AreaSelectControl.xaml
    /// </summary>
    public partial class AreaSelectControl : UserControl
    {
        /// <summary>
        /// Areas reached during the current Reload; every add is guarded by Contains, so each area
        /// appears once.
        /// </summary>
        List<ChartArea> arealist = new List<ChartArea>(5);
        public AreaSelectControl(FunctionalityMaster manager)
        {
            InitializeComponent();
            Manager = manager;
        }

        private FunctionalityMaster Manager;
        public void Clear()
        {
            AreaListBox.Items.Clear();
            AreaListBox.SelectedIndex = 0;
            arealist.Clear();
        }
        /// <summary>
        /// Adds the node's own area, then descends only into children drawn in ParentOrPrivateArea;
        /// a child in any other mode is skipped together with its whole subtree.
        /// </summary>
        void Fill(PelleTo.Series.ISeriesNode parent)
        {
            if (!arealist.Contains(parent.Area))
                arealist.Add(parent.Area);
            foreach (PelleTo.Series.ISeriesNode child in parent.Children)
            {
                if (child.DrawInArea == PelleTo.Series.AvailableDrawInAreaType.ParentOrPrivateArea)
                    Fill(child);
            }
        }
        /// <summary>
        /// With b false the walk is still looking for a RelativeArea child: such a child's area is
        /// added and its subtree is walked with b true, while other children are searched further
        /// with b false, and the starting node's own area is never added here. With b true, every
        /// child not in PrivateArea whose area is new is added and walked. A child whose area is
        /// already listed is not descended into.
        /// </summary>
        void FillRelative(PelleTo.Series.ISeriesNode bigBoss, bool b)
        {
            if (!b)
            {
                foreach (PelleTo.Series.ISeriesNode child in bigBoss.Children)
                {
                    if (child.DrawInArea == PelleTo.Series.AvailableDrawInAreaType.RelativeArea)
                    {
                        if (!arealist.Contains(child.Area))
                            arealist.Add(child.Area);
                        FillRelative(child, true);
                    }
                    else
                    {
                        FillRelative(child, false);
                    }
                }
            }
            else
            {
                foreach (PelleTo.Series.ISeriesNode child in bigBoss.Children)
                {
                    if ((child.DrawInArea != PelleTo.Series.AvailableDrawInAreaType.PrivateArea) 
                        && !arealist.Contains(child.Area))
                    {
                        arealist.Add(child.Area);
                        FillRelative(child, true);
                    }
                }
            }
        }
        public void Reload(PelleTo.Series.ISeriesNode parentser, PelleTo.Series.ISeriesNode selectedser)
        {
            AreaListBox.Items.Clear();
            arealist.Clear();
            if (parentser == null)
                return;

            AreaSelectControlListBoxElement item = new AreaSelectControlListBoxElement();
            item.Name = "Новая область";
            AreaListBox.Items.Add(item);
            // A series drawn in a private area can only go to a new area, so the list ends with
            // that single entry.
            if(selectedser.DrawInArea == PelleTo.Series.AvailableDrawInAreaType.PrivateArea)
                return;

            if (selectedser.DrawInArea == PelleTo.Series.AvailableDrawInAreaType.RelativeArea)
            {
                PelleTo.Series.ISeriesNode bigboss = parentser;
                // The walk for relative areas starts at the root of the tree, so relative areas
                // anywhere in it are collected.
                while (bigboss.Parent != null)
                {
                    bigboss = bigboss.Parent;
                }
                FillRelative(bigboss, false);
            }
            else if (selectedser.DrawInArea == PelleTo.Series.AvailableDrawInAreaType.ParentOrPrivateArea)
            {
                // The search climbs while the node is drawn in ParentOrPrivateArea, so it starts at
                // the first ancestor drawn otherwise, or at the root.
                PelleTo.Series.ISeriesNode bigboss = parentser;
                while (bigboss.Parent != null)
                {
                    if (bigboss.DrawInArea != PelleTo.Series.AvailableDrawInAreaType.ParentOrPrivateArea)
                        break;
                    else
                        bigboss = bigboss.Parent;
                }
                Fill(bigboss);
            }
            if (arealist.Contains(Manager.PriceChart))
            {
                item = new AreaSelectControlListBoxElement();
                item.Name = Manager.PriceChart.Name;
                item.Area = Manager.PriceChart;
                AreaListBox.Items.Add(item);
            }
            foreach (ChartArea area in Manager.SecondaryCharts)
            {

                if (arealist.Contains(area))
                {
                    item = new AreaSelectControlListBoxElement();
                    item.Name = area.Name;
                    item.Area = area;
                    AreaListBox.Items.Add(item);
                }
            }
            // Preselect the first existing area when there is one, otherwise the new-area entry.
            if (AreaListBox.Items.Count > 1)
                AreaListBox.SelectedIndex = 1;
            else
                AreaListBox.SelectedIndex = 0;
        }
        
        public ChartArea GetSelectedArea()
        {
            return ((AreaSelectControlListBoxElement)AreaListBox.SelectedItem).Area;
        }
    }
    class AreaSelectControlListBoxElement
    {
        public string Name;
        public ChartArea Area;
        public override string ToString()
        {
            return Name;
        }
    }
}
