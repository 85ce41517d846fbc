using System.Windows.Forms;
using SysaNo.Properties;

namespace SysaNo
{
    partial class OrderbookForm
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.toolStripTop = new ToolStrip();
            this.comboSecurity = new ToolStripComboBox();
            this.btnCenter = new ToolStripButton("Центрировать лучшие котировки", Resources.orderbook_center, null, "btnCenter");
            this.btnReverse = new ToolStripButton("Обратный порядок цен", Resources.reverse_order, null, "btnReverse");
            this.btnTwoColumns = new ToolStripButton("Две колонки объёма", Resources.two_columns, null, "btnTwoColumns");
            this.btnShowChart = new ToolStripButton("График", Resources.chart, null, "btnShowChart");
            this.btnTopMost = new ToolStripButton("Поверх всех окон", Resources.pin, null, "btnTopMost");
            this.btnAutomatics = new ToolStripButton("Параметры автоматики", Resources.automatics_state, this.btnAutomatics_Click, "btnAutomatics");
            this.expandParams = new ExpandCheckBox();
            this.panelParams = new FlowLayoutPanel();
            this.labelQuantity = new Label();
            this.numQuantity = new NumericUpDown();
            this.labelLimitPrice = new Label();
            this.numLimitPrice = new NumericUpDown();
            this.labelIndent = new Label();
            this.numIndent = new NumericUpDown();
            this.labelLadderIndent = new Label();
            this.numLadderIndent = new NumericUpDown();
            this.labelLadderSteps = new Label();
            this.numLadderSteps = new NumericUpDown();
            this.labelLadderStepSize = new Label();
            this.numLadderStepSize = new NumericUpDown();
            this.expandButtons = new ExpandCheckBox();
            this.toolStripButtons = new ToolStrip();
            this.btnBuyAtMarket = new ToolStripButton("Купить по рынку", Resources.buy_market, this.btnBuyAtMarket_Click, "btnBuyAtMarket");
            this.btnSellAtMarket = new ToolStripButton("Продать по рынку", Resources.sell_market, this.btnSellAtMarket_Click, "btnSellAtMarket");
            this.btnBuyLim = new ToolStripButton("Купить по цене", Resources.buy_limit, this.btnBuyLim_Click, "btnBuyLim");
            this.btnSellLim = new ToolStripButton("Продать по цене", Resources.sell_limit, this.btnSellLim_Click, "btnSellLim");
            this.btnBuyAsk = new ToolStripButton("Купить по ask", Resources.buy_ask, this.btnBuyAsk_Click, "btnBuyAsk");
            this.btnSellBid = new ToolStripButton("Продать по bid", Resources.sell_bid, this.btnSellBid_Click, "btnSellBid");
            this.btnBuyOverBid = new ToolStripButton("Купить с отступом выше bid", Resources.buy_over_bid, this.btnBuyOverBid_Click, "btnBuyOverBid");
            this.btnSellUnderAsk = new ToolStripButton("Продать с отступом ниже ask", Resources.sell_under_ask, this.btnSellUnderAsk_Click, "btnSellUnderAsk");
            this.btnBuyLadder = new ToolStripButton("Купить по лесенке", Resources.buy_ladder, this.btnBuyLadder_Click, "btnBuyLadder");
            this.btnSellLadder = new ToolStripButton("Продать по лесенке", Resources.sell_ladder, this.btnSellLadder_Click, "btnSellLadder");
            this.btnDropOrders = new ToolStripButton("Снять заявки по инструменту", Resources.delete_orders, this.btnDropOrders_Click, "btnDropOrders");
            this.btnDropStopOrders = new ToolStripButton("Снять стоп-заявки по инструменту", Resources.delete_stop_orders, this.btnDropStopOrders_Click, "btnDropStopOrders");
            this.btnClosePositions = new ToolStripButton("Закрыть позицию по инструменту", Resources.close_position, this.btnClosePositions_Click, "btnClosePositions");
            this.btnFlip = new ToolStripButton("Перевернуться по инструменту", Resources.flip_position, this.btnFlip_Click, "btnFlip");
            this.btnDropAndCloseAll = new ToolStripButton("Снять все заявки и закрыть позицию по инструменту", Resources.delete_orders_and_clear_positions, this.btnDropAndCloseAll_Click, "btnDropAndCloseAll");
            this.splitContainer = new SplitContainer();
            this.orderbookControl = new OrderbookControl();
            this.scrollBar = new VScrollBarDOM();
            this.tickChart = new TickChart();
            this.statusStrip = new StatusStrip();
            this.labelPosition = new ToolStripStatusLabel();
            this.timerRefresh = new Timer(this.components);
            this.toolStripTop.SuspendLayout();
            this.panelParams.SuspendLayout();
            this.toolStripButtons.SuspendLayout();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            this.statusStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStripTop
            // 
            this.toolStripTop.Items.AddRange(new ToolStripItem[] {
            this.comboSecurity,
            new ToolStripSeparator(),
            this.btnCenter,
            this.btnReverse,
            this.btnTwoColumns,
            this.btnShowChart,
            this.btnTopMost,
            new ToolStripSeparator(),
            this.btnAutomatics});
            this.toolStripTop.Name = "toolStripTop";
            // 
            // comboSecurity
            // 
            this.comboSecurity.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboSecurity.Name = "comboSecurity";
            this.comboSecurity.Size = new System.Drawing.Size(120, 25);
            this.comboSecurity.SelectedIndexChanged += new System.EventHandler(this.comboSecurity_SelectedIndexChanged);
            // 
            // toggles
            // 
            foreach (ToolStripButton btn in new ToolStripButton[] { this.btnCenter, this.btnReverse, this.btnTwoColumns, this.btnShowChart, this.btnTopMost })
            {
                btn.CheckOnClick = true;
                btn.CheckedChanged += new System.EventHandler(this.toggle_CheckedChanged);
            }
            // 
            // expandParams
            // 
            this.expandParams.Dock = DockStyle.Top;
            this.expandParams.Expanded = true;
            this.expandParams.Name = "expandParams";
            this.expandParams.Size = new System.Drawing.Size(520, 8);
            this.expandParams.CheckedChanged += new System.EventHandler(this.expandParams_CheckedChanged);
            // 
            // panelParams
            // 
            this.panelParams.AutoSize = true;
            this.panelParams.Dock = DockStyle.Top;
            this.panelParams.Name = "panelParams";
            this.panelParams.Controls.AddRange(new Control[] {
            this.labelQuantity, this.numQuantity,
            this.labelLimitPrice, this.numLimitPrice,
            this.labelIndent, this.numIndent,
            this.labelLadderIndent, this.numLadderIndent,
            this.labelLadderSteps, this.numLadderSteps,
            this.labelLadderStepSize, this.numLadderStepSize});
            this.labelQuantity.Text = "Кол-во";
            this.labelLimitPrice.Text = "Цена";
            this.labelIndent.Text = "Отступ";
            this.labelLadderIndent.Text = "Лесенка: отступ";
            this.labelLadderSteps.Text = "шагов";
            this.labelLadderStepSize.Text = "шаг";
            foreach (Label label in new Label[] { this.labelQuantity, this.labelLimitPrice, this.labelIndent, this.labelLadderIndent, this.labelLadderSteps, this.labelLadderStepSize })
            {
                label.AutoSize = true;
                label.Margin = new Padding(3, 6, 0, 0);
            }
            this.numQuantity.Maximum = 1000000;
            this.numQuantity.Minimum = 1;
            this.numQuantity.Size = new System.Drawing.Size(70, 20);
            this.numLimitPrice.DecimalPlaces = 2;
            this.numLimitPrice.Maximum = 1000000000;
            this.numLimitPrice.Size = new System.Drawing.Size(90, 20);
            this.numIndent.Maximum = 10000;
            this.numIndent.Size = new System.Drawing.Size(55, 20);
            this.numLadderIndent.Maximum = 10000;
            this.numLadderIndent.Size = new System.Drawing.Size(55, 20);
            this.numLadderSteps.Maximum = 100;
            this.numLadderSteps.Minimum = 1;
            this.numLadderSteps.Size = new System.Drawing.Size(45, 20);
            this.numLadderStepSize.Maximum = 10000;
            this.numLadderStepSize.Minimum = 1;
            this.numLadderStepSize.Size = new System.Drawing.Size(55, 20);
            // 
            // expandButtons
            // 
            this.expandButtons.Dock = DockStyle.Top;
            this.expandButtons.Expanded = true;
            this.expandButtons.Name = "expandButtons";
            this.expandButtons.Size = new System.Drawing.Size(520, 8);
            this.expandButtons.CheckedChanged += new System.EventHandler(this.expandButtons_CheckedChanged);
            // 
            // toolStripButtons
            // 
            this.toolStripButtons.Items.AddRange(new ToolStripItem[] {
            this.btnBuyAtMarket,
            this.btnSellAtMarket,
            new ToolStripSeparator(),
            this.btnBuyLim,
            this.btnSellLim,
            this.btnBuyAsk,
            this.btnSellBid,
            this.btnBuyOverBid,
            this.btnSellUnderAsk,
            this.btnBuyLadder,
            this.btnSellLadder,
            new ToolStripSeparator(),
            this.btnDropOrders,
            this.btnDropStopOrders,
            this.btnClosePositions,
            this.btnFlip,
            this.btnDropAndCloseAll});
            this.toolStripButtons.Name = "toolStripButtons";
            foreach (ToolStripItem item in this.toolStripButtons.Items)
                item.DisplayStyle = ToolStripItemDisplayStyle.Image;
            foreach (ToolStripItem item in this.toolStripTop.Items)
                if (item is ToolStripButton)
                    item.DisplayStyle = ToolStripItemDisplayStyle.Image;
            // 
            // splitContainer
            // 
            this.splitContainer.Dock = DockStyle.Fill;
            this.splitContainer.FixedPanel = FixedPanel.Panel1;
            this.splitContainer.Name = "splitContainer";
            this.splitContainer.Panel1.Controls.Add(this.orderbookControl);
            this.splitContainer.Panel1.Controls.Add(this.scrollBar);
            this.splitContainer.Panel2.Controls.Add(this.tickChart);
            this.splitContainer.Size = new System.Drawing.Size(520, 420);
            this.splitContainer.SplitterDistance = 330;
            // 
            // orderbookControl
            // 
            this.orderbookControl.Dock = DockStyle.Fill;
            this.orderbookControl.Name = "orderbookControl";
            // 
            // scrollBar
            // 
            this.scrollBar.Dock = DockStyle.Right;
            this.scrollBar.Name = "scrollBar";
            this.scrollBar.Size = new System.Drawing.Size(14, 420);
            // 
            // tickChart
            // 
            this.tickChart.Dock = DockStyle.Fill;
            this.tickChart.Name = "tickChart";
            // 
            // statusStrip
            // 
            this.statusStrip.Items.AddRange(new ToolStripItem[] { this.labelPosition });
            this.statusStrip.Name = "statusStrip";
            this.labelPosition.Name = "labelPosition";
            this.labelPosition.Text = "Позиция: 0";
            // 
            // timerRefresh
            // 
            this.timerRefresh.Enabled = true;
            this.timerRefresh.Interval = 1000;
            this.timerRefresh.Tick += new System.EventHandler(this.timerRefresh_Tick);
            // 
            // OrderbookForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(520, 560);
            this.Controls.Add(this.splitContainer);
            this.Controls.Add(this.toolStripButtons);
            this.Controls.Add(this.expandButtons);
            this.Controls.Add(this.panelParams);
            this.Controls.Add(this.expandParams);
            this.Controls.Add(this.toolStripTop);
            this.Controls.Add(this.statusStrip);
            this.Name = "OrderbookForm";
            this.ShowInTaskbar = false;
            this.Text = "Стакан";
            this.Load += new System.EventHandler(this.OrderbookForm_Load);
            this.FormClosing += new FormClosingEventHandler(this.OrderbookForm_FormClosing);
            this.FormClosed += new FormClosedEventHandler(this.OrderbookForm_FormClosed);
            this.toolStripTop.ResumeLayout(false);
            this.toolStripTop.PerformLayout();
            this.panelParams.ResumeLayout(false);
            this.panelParams.PerformLayout();
            this.toolStripButtons.ResumeLayout(false);
            this.toolStripButtons.PerformLayout();
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel2.ResumeLayout(false);
            this.splitContainer.ResumeLayout(false);
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private ToolStrip toolStripTop;
        private ToolStripComboBox comboSecurity;
        private ToolStripButton btnCenter;
        private ToolStripButton btnReverse;
        private ToolStripButton btnTwoColumns;
        private ToolStripButton btnShowChart;
        private ToolStripButton btnTopMost;
        private ToolStripButton btnAutomatics;
        private ExpandCheckBox expandParams;
        private FlowLayoutPanel panelParams;
        private Label labelQuantity;
        private NumericUpDown numQuantity;
        private Label labelLimitPrice;
        private NumericUpDown numLimitPrice;
        private Label labelIndent;
        private NumericUpDown numIndent;
        private Label labelLadderIndent;
        private NumericUpDown numLadderIndent;
        private Label labelLadderSteps;
        private NumericUpDown numLadderSteps;
        private Label labelLadderStepSize;
        private NumericUpDown numLadderStepSize;
        private ExpandCheckBox expandButtons;
        private ToolStrip toolStripButtons;
        private ToolStripButton btnBuyAtMarket;
        private ToolStripButton btnSellAtMarket;
        private ToolStripButton btnBuyLim;
        private ToolStripButton btnSellLim;
        private ToolStripButton btnBuyAsk;
        private ToolStripButton btnSellBid;
        private ToolStripButton btnBuyOverBid;
        private ToolStripButton btnSellUnderAsk;
        private ToolStripButton btnBuyLadder;
        private ToolStripButton btnSellLadder;
        private ToolStripButton btnDropOrders;
        private ToolStripButton btnDropStopOrders;
        private ToolStripButton btnClosePositions;
        private ToolStripButton btnFlip;
        private ToolStripButton btnDropAndCloseAll;
        private SplitContainer splitContainer;
        private OrderbookControl orderbookControl;
        private VScrollBarDOM scrollBar;
        private TickChart tickChart;
        private StatusStrip statusStrip;
        private ToolStripStatusLabel labelPosition;
        private Timer timerRefresh;
    }
}
