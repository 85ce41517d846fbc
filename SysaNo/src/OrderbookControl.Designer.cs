namespace SysaNo
{
    partial class OrderbookControl
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // OrderbookControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.DoubleBuffered = true;
            this.MinimumSize = new System.Drawing.Size(10, 10);
            this.Name = "OrderbookControl";
            this.Size = new System.Drawing.Size(170, 244);
            this.Load += new System.EventHandler(this.OrderbookControl_Load);
            this.Scroll += new System.Windows.Forms.ScrollEventHandler(this.OrderbookControl_Scroll);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.OrderbookControl_Paint);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OrderbookControl_MouseDown);
            this.MouseEnter += new System.EventHandler(this.OrderbookControl_MouseEnter);
            this.MouseLeave += new System.EventHandler(this.OrderbookControl_MouseLeave);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.OrderbookControl_MouseMove);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.OrderbookControl_MouseUp);
            this.Resize += new System.EventHandler(this.OrderbookControl_Resize);
            this.ResumeLayout(false);
        }
    }
}
