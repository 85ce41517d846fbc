namespace SysaNo
{
    partial class TradesForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TradesForm));
            this.toolStrip = new System.Windows.Forms.ToolStrip();
            this.comboSecurity = new System.Windows.Forms.ToolStripComboBox();
            this.btnAutoScroll = new System.Windows.Forms.ToolStripButton();
            this.listView = new SysaNo.ListViewEx();
            this.colNo = new System.Windows.Forms.ColumnHeader();
            this.colTradeNo = new System.Windows.Forms.ColumnHeader();
            this.colOrderNo = new System.Windows.Forms.ColumnHeader();
            this.colTime = new System.Windows.Forms.ColumnHeader();
            this.colBoard = new System.Windows.Forms.ColumnHeader();
            this.colTicker = new System.Windows.Forms.ColumnHeader();
            this.colBuySell = new System.Windows.Forms.ColumnHeader();
            this.colQuantity = new System.Windows.Forms.ColumnHeader();
            this.colPrice = new System.Windows.Forms.ColumnHeader();
            this.toolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip
            // 
            this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.comboSecurity,
            this.btnAutoScroll});
            this.toolStrip.Location = new System.Drawing.Point(0, 0);
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.Size = new System.Drawing.Size(691, 25);
            this.toolStrip.TabIndex = 0;
            // 
            // comboSecurity
            // 
            this.comboSecurity.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboSecurity.Name = "comboSecurity";
            this.comboSecurity.Size = new System.Drawing.Size(121, 25);
            this.comboSecurity.Tag = "Trades";
            this.comboSecurity.SelectedIndexChanged += new System.EventHandler(this.comboSecCode_SelectedIndexChanged);
            // 
            // btnAutoScroll
            // 
            this.btnAutoScroll.Image = global::SysaNo.Properties.Resources.autoscroll;
            this.btnAutoScroll.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnAutoScroll.Name = "btnAutoScroll";
            this.btnAutoScroll.Size = new System.Drawing.Size(110, 22);
            this.btnAutoScroll.Text = "Автопрокрутка";
            this.btnAutoScroll.Click += new System.EventHandler(this.btnAutoScroll_Click);
            // 
            // listView
            // 
            this.listView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colNo,
            this.colTradeNo,
            this.colOrderNo,
            this.colTime,
            this.colBoard,
            this.colTicker,
            this.colBuySell,
            this.colQuantity,
            this.colPrice});
            this.listView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listView.DoubleBuffered = true;
            this.listView.FullRowSelect = true;
            this.listView.GridColor = System.Drawing.SystemColors.Control;
            this.listView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listView.HideSelection = false;
            this.listView.Location = new System.Drawing.Point(0, 25);
            this.listView.Name = "listView";
            this.listView.OwnerDraw = true;
            this.listView.Size = new System.Drawing.Size(691, 408);
            this.listView.TabIndex = 2;
            this.listView.UseCompatibleStateImageBehavior = false;
            this.listView.View = System.Windows.Forms.View.Details;
            this.listView.VirtualMode = true;
            this.listView.RetrieveVirtualItem += new System.Windows.Forms.RetrieveVirtualItemEventHandler(this.listView_RetrieveVirtualItem);
            // 
            // colNo
            // 
            this.colNo.Text = "№";
            this.colNo.Width = 28;
            // 
            // colTradeNo
            // 
            this.colTradeNo.Text = "№ сделки";
            this.colTradeNo.Width = 81;
            // 
            // colOrderNo
            // 
            this.colOrderNo.Text = "№ заявки";
            this.colOrderNo.Width = 84;
            // 
            // colTime
            // 
            this.colTime.Text = "Время";
            this.colTime.Width = 61;
            // 
            // colBoard
            // 
            this.colBoard.Text = "Режим";
            this.colBoard.Width = 64;
            // 
            // colTicker
            // 
            this.colTicker.Text = "Инструмент";
            this.colTicker.Width = 92;
            // 
            // colBuySell
            // 
            this.colBuySell.Text = "К/П";
            this.colBuySell.Width = 50;
            // 
            // colQuantity
            // 
            this.colQuantity.Text = "Кол-во";
            this.colQuantity.Width = 66;
            // 
            // colPrice
            // 
            this.colPrice.Text = "Цена";
            this.colPrice.Width = 57;
            // 
            // TradesForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(691, 433);
            this.Controls.Add(this.listView);
            this.Controls.Add(this.toolStrip);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "TradesForm";
            this.ShowInTaskbar = false;
            this.Text = "Cделки";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.TradesForm_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.TradesForm_FormClosed);
            this.Load += new System.EventHandler(this.TradesForm_Load);
            this.Resize += new System.EventHandler(this.TradesForm_Resize);
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ToolStrip toolStrip;
        private System.Windows.Forms.ToolStripComboBox comboSecurity;
        private ListViewEx listView;
        private System.Windows.Forms.ColumnHeader colTradeNo;
        private System.Windows.Forms.ColumnHeader colOrderNo;
        private System.Windows.Forms.ColumnHeader colTime;
        private System.Windows.Forms.ColumnHeader colBoard;
        private System.Windows.Forms.ColumnHeader colTicker;
        private System.Windows.Forms.ColumnHeader colBuySell;
        private System.Windows.Forms.ColumnHeader colQuantity;
        private System.Windows.Forms.ColumnHeader colPrice;
        private System.Windows.Forms.ToolStripButton btnAutoScroll;
        private System.Windows.Forms.ColumnHeader colNo;
    }
}
