/*
 * Custom-draws list view cells. Column headers keep default drawing, while each sub-item is drawn
 * by hand with single-line text trimmed by an ellipsis, its background or selection highlight, the
 * item's image in the first column, and grid lines along its bottom and right edges. The grid pen
 * is owned by the control and replaced whenever the grid color changes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SysaNo
{
    class ListViewEx : ListView
    {
        Pen gridPen = new Pen( SystemColors.Control );
        public Color GridColor
        {
            get { return gridPen.Color; }

            set 
            {
                // Assigning the same color keeps the current pen; otherwise the old pen is
                // disposed before the new one replaces it, so only one pen is held.
                if (value != gridPen.Color)
                {
                    gridPen.Dispose();
                    gridPen = new Pen( value );
                }
            }
        }

        public bool DoubleBuffered
        {
            get { return base.DoubleBuffered; }
            set { base.DoubleBuffered = value; }
        }

        public ListViewEx()
        {
            // These handlers take effect only when the list view's OwnerDraw is set.
            DrawSubItem += ListViewEx_DrawSubItem;
            DrawColumnHeader += ListViewEx_DrawColumnHeader;
        }

        void ListViewEx_DrawColumnHeader( object sender, DrawListViewColumnHeaderEventArgs e )
        {
            e.DrawDefault = true;
        }

        static readonly StringFormat fmtSubItem = new StringFormat( StringFormatFlags.NoWrap )
        {
            LineAlignment = StringAlignment.Center,
            Trimming = StringTrimming.EllipsisCharacter
        };

        void ListViewEx_DrawSubItem( object sender, DrawListViewSubItemEventArgs e )
        {
            Rectangle rect = e.Bounds;
            // The cell is clamped to its column's width: bounds 120 wide in an 80-pixel column
            // give an 80-pixel cell, and a column shrunk to zero draws nothing.
            int width = e.Item.ListView.Columns[ e.ColumnIndex ].Width;
            rect.Width = Math.Min( rect.Width, width );
            if ( rect.Width < 1 )
            {
                // has zero pixels
                return;
            }

            SolidBrush brushText = new SolidBrush( e.Item.ForeColor );
            Graphics gr = e.Graphics;
            Point pt = new Point( e.Bounds.X, e.Bounds.Y + e.Bounds.Height / 2 );

            Font font = Font;

            // Selected rows fill the full bounds with the highlight color; other rows fill only
            // the clamped rectangle with the item's own back color.
            if ( e.Item.Selected )
            {
                e.Graphics.FillRectangle( SystemBrushes.Highlight, e.Bounds );
                gr.DrawString( e.SubItem.Text, font, SystemBrushes.HighlightText, rect, fmtSubItem );
            }
            else
            {
                using ( var brushBkg = new SolidBrush( e.Item.BackColor ) )
                {
                    e.Graphics.FillRectangle( brushBkg, rect );
                }
                gr.DrawString( e.SubItem.Text, font, brushText, rect, fmtSubItem );
            }

            var images = e.Item.ImageList;
            if ( images != null )
            {
                if ( e.Item.ImageIndex >= 0 )
                {
                    // The image is drawn only in the first column, at the cell's top-left corner,
                    // over the text already drawn there.
                    if ( e.ColumnIndex == 0 )
                    {
                        Image image = images.Images[ e.Item.ImageIndex ];
                        gr.DrawImage( image, e.Bounds.Location );
                    }
                }
            }

            Point pt0 = rect.Location;
            Size sz = rect.Size;
            // Three points form an L along the bottom and right edges, inside the cell: a cell at
            // (0,0) sized 80×20 gives (0,19), (79,19), (79,0), and neighboring cells together make
            // the grid.
            Point[] points =
            {
                new Point( pt0.X             ,  pt0.Y + sz.Height - 1 ),
                new Point( pt0.X + sz.Width - 1,  pt0.Y + sz.Height - 1 ),
                new Point( pt0.X + sz.Width - 1,  pt0.Y               )
            };
            gr.DrawLines( gridPen, points );

            brushText.Dispose();
        }
    }
}
