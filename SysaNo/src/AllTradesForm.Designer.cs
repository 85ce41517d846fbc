using System.Windows.Forms;

namespace SysaNo {
    partial class AllTradesForm {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>

        private ToolStrip toolStrip;
        private ToolStripComboBox comboSecurity;
        private ListViewEx listView;
        private ColumnHeader colTradeNo;
        private ColumnHeader colTime;
        private ColumnHeader colQuantity;
        private ColumnHeader colPrice;
        private ColumnHeader colTicker;
        private ToolStripButton btnAutoScroll;

        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AllTradesForm));
            this.toolStrip = new ToolStrip();
            this.comboSecurity = new ToolStripComboBox();
            this.btnAutoScroll = new System.Windows.Forms.ToolStripButton();
            this.listView = new ListViewEx();
            this.colTradeNo = new System.Windows.Forms.ColumnHeader();
            this.colTime = new System.Windows.Forms.ColumnHeader();
            this.colTicker = new System.Windows.Forms.ColumnHeader();
            this.colQuantity = new System.Windows.Forms.ColumnHeader();
            this.colPrice = new System.Windows.Forms.ColumnHeader();

            this.toolStrip.SuspendLayout();
            this.SuspendLayout();

            // 
            // toolStrip
            // 
            this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.comboSecurity,
                this.btnAutoScroll
            });
            this.toolStrip.Location = new System.Drawing.Point(0, 0);
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.Size = new System.Drawing.Size(557, 25);
            this.toolStrip.TabIndex = 0;
            // 
            // comboSecurity
            // 
            this.comboSecurity.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboSecurity.Name = "comboSecurity";
            this.comboSecurity.Size = new System.Drawing.Size(121, 25);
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
                this.colTradeNo,
                this.colTime,
                this.colTicker,
                this.colQuantity,
                this.colPrice
            });
            this.listView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listView.DoubleBuffered = true;
            this.listView.FullRowSelect = true;
            this.listView.GridColor = System.Drawing.SystemColors.Control;
            this.listView.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this.listView.HideSelection = false;
            this.listView.Location = new System.Drawing.Point(0, 25);
            this.listView.Name = "listView";
            this.listView.OwnerDraw = true;
            this.listView.Size = new System.Drawing.Size(557, 408);
            this.listView.TabIndex = 2;
            this.listView.UseCompatibleStateImageBehavior = false;
            this.listView.View = System.Windows.Forms.View.Details;
            this.listView.VirtualMode = true;
            this.listView.RetrieveVirtualItem += new System.Windows.Forms.RetrieveVirtualItemEventHandler(this.listView_RetrieveVirtualItem);
            // 
            // colTradeNo
            // 
            this.colTradeNo.Text = "Номер";
            this.colTradeNo.Width = 64;
            // 
            // colTime
            // 
            this.colTime.Text = "Время";
            this.colTime.Width = 73;
            // 
            // colTicker
            // 
            this.colTicker.Text = "Тикер";
            this.colTicker.Width = 112;
            // 
            // colQuantity
            // 
            this.colQuantity.Text = "Кол-во";
            this.colQuantity.Width = 67;
            // 
            // colPrice
            // 
            this.colPrice.Text = "Цена";
            this.colPrice.Width = 128;
            //
            // AllTradesForm
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(557, 433);
            this.Controls.Add(this.listView);
            this.Controls.Add(this.toolStrip);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "AllTradesForm";
            this.ShowInTaskbar = false;
            this.Text = "Все сделки";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.AllTradesForm_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.AllTradesForm_FormClosed);
            this.Load += new System.EventHandler(this.AllTradesForm_Load);
            this.Resize += new System.EventHandler(this.AllTradesForm_Resize);
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
