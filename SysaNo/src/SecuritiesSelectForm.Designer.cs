namespace SysaNo
{
	partial class SecuritiesSelectForm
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
			System.Windows.Forms.Panel panelFooter;
			System.Windows.Forms.Label labelBoard;
			System.Windows.Forms.Button btnAddSel;
			System.Windows.Forms.Button btnAddAll;
			System.Windows.Forms.Button btnDelSel;
			System.Windows.Forms.Button btnDelAll;
			System.Windows.Forms.Panel panelButtons;
			System.Windows.Forms.Label label1;
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SecuritiesSelectForm));
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.panelHdr = new System.Windows.Forms.Panel();
			this.textBoxSec = new System.Windows.Forms.TextBox();
			this.comboBoard = new System.Windows.Forms.ComboBox();
			this.panelOrderButtons = new System.Windows.Forms.Panel();
			this.btnMoveDown = new System.Windows.Forms.Button();
			this.btnMoveUp = new System.Windows.Forms.Button();
			this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this.listViewSelection = new ListViewEx();
			this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader6 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader7 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader8 = new System.Windows.Forms.ColumnHeader();
			this.listViewSource = new ListViewEx();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
			panelFooter = new System.Windows.Forms.Panel();
			labelBoard = new System.Windows.Forms.Label();
			btnAddSel = new System.Windows.Forms.Button();
			btnAddAll = new System.Windows.Forms.Button();
			btnDelSel = new System.Windows.Forms.Button();
			btnDelAll = new System.Windows.Forms.Button();
			panelButtons = new System.Windows.Forms.Panel();
			label1 = new System.Windows.Forms.Label();
			panelFooter.SuspendLayout();
			panelButtons.SuspendLayout();
			this.panelHdr.SuspendLayout();
			this.panelOrderButtons.SuspendLayout();
			this.tableLayoutPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelFooter
			// 
			panelFooter.Controls.Add(this.btnCancel);
			panelFooter.Controls.Add(this.btnOK);
			panelFooter.Dock = System.Windows.Forms.DockStyle.Bottom;
			panelFooter.Location = new System.Drawing.Point(0, 396);
			panelFooter.Name = "panelFooter";
			panelFooter.Size = new System.Drawing.Size(787, 29);
			panelFooter.TabIndex = 1;
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(709, 3);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 1;
			this.btnCancel.Text = "Отмена";
			this.btnCancel.UseVisualStyleBackColor = true;
			// 
			// btnOK
			// 
			this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(628, 3);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 0;
			this.btnOK.Text = "OK";
			this.btnOK.UseVisualStyleBackColor = true;
			// 
			// labelBoard
			// 
			labelBoard.AutoSize = true;
			labelBoard.Dock = System.Windows.Forms.DockStyle.Left;
			labelBoard.Location = new System.Drawing.Point(0, 3);
			labelBoard.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
			labelBoard.Name = "labelBoard";
			labelBoard.Padding = new System.Windows.Forms.Padding(3, 3, 3, 0);
			labelBoard.Size = new System.Drawing.Size(51, 16);
			labelBoard.TabIndex = 1;
			labelBoard.Text = "Режим:";
			// 
			// btnAddSel
			// 
			btnAddSel.Location = new System.Drawing.Point(3, 3);
			btnAddSel.Name = "btnAddSel";
			btnAddSel.Size = new System.Drawing.Size(34, 23);
			btnAddSel.TabIndex = 0;
			btnAddSel.Text = ">";
			btnAddSel.UseVisualStyleBackColor = true;
			btnAddSel.Click += new System.EventHandler(this.btnAddSel_Click);
			// 
			// btnAddAll
			// 
			btnAddAll.Location = new System.Drawing.Point(3, 32);
			btnAddAll.Name = "btnAddAll";
			btnAddAll.Size = new System.Drawing.Size(34, 23);
			btnAddAll.TabIndex = 1;
			btnAddAll.Text = ">>";
			btnAddAll.UseVisualStyleBackColor = true;
			btnAddAll.Click += new System.EventHandler(this.btnAddAll_Click);
			// 
			// btnDelSel
			// 
			btnDelSel.Location = new System.Drawing.Point(3, 71);
			btnDelSel.Name = "btnDelSel";
			btnDelSel.Size = new System.Drawing.Size(34, 23);
			btnDelSel.TabIndex = 2;
			btnDelSel.Text = "<";
			btnDelSel.UseVisualStyleBackColor = true;
			btnDelSel.Click += new System.EventHandler(this.btnDelSel_Click);
			// 
			// btnDelAll
			// 
			btnDelAll.Location = new System.Drawing.Point(3, 100);
			btnDelAll.Name = "btnDelAll";
			btnDelAll.Size = new System.Drawing.Size(34, 23);
			btnDelAll.TabIndex = 3;
			btnDelAll.Text = "<<";
			btnDelAll.UseVisualStyleBackColor = true;
			btnDelAll.Click += new System.EventHandler(this.btnDelAll_Click);
			// 
			// panelButtons
			// 
			panelButtons.Controls.Add(btnDelAll);
			panelButtons.Controls.Add(btnDelSel);
			panelButtons.Controls.Add(btnAddAll);
			panelButtons.Controls.Add(btnAddSel);
			panelButtons.Dock = System.Windows.Forms.DockStyle.Fill;
			panelButtons.Location = new System.Drawing.Point(373, 28);
			panelButtons.Margin = new System.Windows.Forms.Padding(0);
			panelButtons.Name = "panelButtons";
			panelButtons.Size = new System.Drawing.Size(40, 368);
			panelButtons.TabIndex = 2;
			// 
			// label1
			// 
			label1.AutoSize = true;
			label1.Dock = System.Windows.Forms.DockStyle.Left;
			label1.Location = new System.Drawing.Point(171, 3);
			label1.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
			label1.Name = "label1";
			label1.Padding = new System.Windows.Forms.Padding(3, 3, 3, 0);
			label1.Size = new System.Drawing.Size(77, 16);
			label1.TabIndex = 3;
			label1.Text = "Инструмент:";
			// 
			// panelHdr
			// 
			this.panelHdr.Controls.Add(this.textBoxSec);
			this.panelHdr.Controls.Add(label1);
			this.panelHdr.Controls.Add(this.comboBoard);
			this.panelHdr.Controls.Add(labelBoard);
			this.panelHdr.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelHdr.Location = new System.Drawing.Point(0, 0);
			this.panelHdr.Margin = new System.Windows.Forms.Padding(0);
			this.panelHdr.Name = "panelHdr";
			this.panelHdr.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
			this.panelHdr.Size = new System.Drawing.Size(373, 28);
			this.panelHdr.TabIndex = 5;
			// 
			// textBoxSec
			// 
			this.textBoxSec.Dock = System.Windows.Forms.DockStyle.Left;
			this.textBoxSec.Location = new System.Drawing.Point(248, 3);
			this.textBoxSec.Name = "textBoxSec";
			this.textBoxSec.Size = new System.Drawing.Size(120, 20);
			this.textBoxSec.TabIndex = 4;
			this.textBoxSec.TextChanged += new System.EventHandler(this.textBoxSec_TextChanged);
			// 
			// comboBoard
			// 
			this.comboBoard.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
			this.comboBoard.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
			this.comboBoard.Dock = System.Windows.Forms.DockStyle.Left;
			this.comboBoard.DropDownHeight = 153;
			this.comboBoard.DropDownWidth = 525;
			this.comboBoard.FormattingEnabled = true;
			this.comboBoard.IntegralHeight = false;
			this.comboBoard.Location = new System.Drawing.Point(51, 3);
			this.comboBoard.Name = "comboBoard";
			this.comboBoard.Size = new System.Drawing.Size(120, 21);
			this.comboBoard.TabIndex = 2;
			this.comboBoard.SelectedIndexChanged += new System.EventHandler(this.comboBoard_SelectedIndexChanged);
			// 
			// panelOrderButtons
			// 
			this.panelOrderButtons.Controls.Add(this.btnMoveDown);
			this.panelOrderButtons.Controls.Add(this.btnMoveUp);
			this.panelOrderButtons.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelOrderButtons.Location = new System.Drawing.Point(416, 3);
			this.panelOrderButtons.Name = "panelOrderButtons";
			this.panelOrderButtons.Size = new System.Drawing.Size(368, 22);
			this.panelOrderButtons.TabIndex = 9;
			// 
			// btnMoveDown
			// 
			this.btnMoveDown.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.btnMoveDown.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnMoveDown.Font = new System.Drawing.Font("Webdings", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(2)));
			this.btnMoveDown.Location = new System.Drawing.Point(189, 0);
			this.btnMoveDown.Name = "btnMoveDown";
			this.btnMoveDown.Size = new System.Drawing.Size(31, 22);
			this.btnMoveDown.TabIndex = 1;
			this.btnMoveDown.Text = "6";
			this.btnMoveDown.UseVisualStyleBackColor = true;
			this.btnMoveDown.Click += new System.EventHandler(this.btnMoveDown_Click);
			// 
			// btnMoveUp
			// 
			this.btnMoveUp.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.btnMoveUp.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnMoveUp.Font = new System.Drawing.Font("Webdings", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(2)));
			this.btnMoveUp.Location = new System.Drawing.Point(148, 0);
			this.btnMoveUp.Margin = new System.Windows.Forms.Padding(1);
			this.btnMoveUp.Name = "btnMoveUp";
			this.btnMoveUp.Size = new System.Drawing.Size(32, 22);
			this.btnMoveUp.TabIndex = 0;
			this.btnMoveUp.Text = "5";
			this.btnMoveUp.UseVisualStyleBackColor = true;
			this.btnMoveUp.Click += new System.EventHandler(this.btnMoveUp_Click);
			// 
			// tableLayoutPanel
			// 
			this.tableLayoutPanel.ColumnCount = 3;
			this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 40F));
			this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.tableLayoutPanel.Controls.Add(this.panelOrderButtons, 2, 0);
			this.tableLayoutPanel.Controls.Add(this.listViewSelection, 2, 1);
			this.tableLayoutPanel.Controls.Add(panelButtons, 1, 1);
			this.tableLayoutPanel.Controls.Add(this.panelHdr, 0, 0);
			this.tableLayoutPanel.Controls.Add(this.listViewSource, 0, 1);
			this.tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
			this.tableLayoutPanel.Name = "tableLayoutPanel";
			this.tableLayoutPanel.RowCount = 2;
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 33F));
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.tableLayoutPanel.Size = new System.Drawing.Size(787, 396);
			this.tableLayoutPanel.TabIndex = 2;
			// 
			// listViewSelection
			// 
			this.listViewSelection.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
			this.columnHeader5,
			this.columnHeader6,
			this.columnHeader7,
			this.columnHeader8});
			this.listViewSelection.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listViewSelection.DoubleBuffered = true;
			this.listViewSelection.FullRowSelect = true;
			this.listViewSelection.GridColor = System.Drawing.SystemColors.Control;
			this.listViewSelection.GridLines = true;
			this.listViewSelection.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.listViewSelection.HideSelection = false;
			this.listViewSelection.Location = new System.Drawing.Point(416, 31);
			this.listViewSelection.Name = "listViewSelection";
			this.listViewSelection.Size = new System.Drawing.Size(368, 362);
			this.listViewSelection.TabIndex = 7;
			this.listViewSelection.UseCompatibleStateImageBehavior = false;
			this.listViewSelection.View = System.Windows.Forms.View.Details;
			this.listViewSelection.VirtualMode = true;
			this.listViewSelection.RetrieveVirtualItem += new System.Windows.Forms.RetrieveVirtualItemEventHandler(this.listViewSelection_RetrieveVirtualItem);
			this.listViewSelection.DoubleClick += new System.EventHandler(this.listViewSelection_DoubleClick);
			// 
			// columnHeader5
			// 
			this.columnHeader5.Text = "Режим";
			// 
			// columnHeader6
			// 
			this.columnHeader6.Text = "Инструмент";
			this.columnHeader6.Width = 87;
			// 
			// columnHeader7
			// 
			this.columnHeader7.Text = "Название";
			this.columnHeader7.Width = 69;
			// 
			// columnHeader8
			// 
			this.columnHeader8.Text = "Полное наименование";
			this.columnHeader8.Width = 143;
			// 
			// listViewSource
			// 
			this.listViewSource.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
			this.columnHeader1,
			this.columnHeader2,
			this.columnHeader3,
			this.columnHeader4});
			this.listViewSource.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listViewSource.DoubleBuffered = true;
			this.listViewSource.FullRowSelect = true;
			this.listViewSource.GridColor = System.Drawing.SystemColors.Control;
			this.listViewSource.GridLines = true;
			this.listViewSource.HideSelection = false;
			this.listViewSource.Location = new System.Drawing.Point(3, 31);
			this.listViewSource.Name = "listViewSource";
			this.listViewSource.Size = new System.Drawing.Size(367, 362);
			this.listViewSource.Sorting = System.Windows.Forms.SortOrder.Ascending;
			this.listViewSource.TabIndex = 6;
			this.listViewSource.UseCompatibleStateImageBehavior = false;
			this.listViewSource.View = System.Windows.Forms.View.Details;
			this.listViewSource.VirtualMode = true;
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "Режим";
			// 
			// columnHeader2
			// 
			this.columnHeader2.Text = "Инструмент";
			this.columnHeader2.Width = 87;
			// 
			// columnHeader3
			// 
			this.columnHeader3.Text = "Название";
			this.columnHeader3.Width = 69;
			// 
			// columnHeader4
			// 
			this.columnHeader4.Text = "Полное наименование";
			this.columnHeader4.Width = 143;
			// 
			// SecuritiesSelectForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(787, 425);
			this.Controls.Add(this.tableLayoutPanel);
			this.Controls.Add(panelFooter);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(320, 240);
			this.Name = "SecuritiesSelectForm";
			this.ShowInTaskbar = false;
			this.Text = "Инструменты";
			this.Load += new System.EventHandler(this.SecuritiesSelectForm_Load);
			panelFooter.ResumeLayout(false);
			panelButtons.ResumeLayout(false);
			this.panelHdr.ResumeLayout(false);
			this.panelHdr.PerformLayout();
			this.panelOrderButtons.ResumeLayout(false);
			this.tableLayoutPanel.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion

		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOK;
		private ListViewEx listViewSource;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.ColumnHeader columnHeader3;
		private System.Windows.Forms.ColumnHeader columnHeader4;
		private System.Windows.Forms.Panel panelHdr;
		private System.Windows.Forms.ComboBox comboBoard;
		private ListViewEx listViewSelection;
		private System.Windows.Forms.ColumnHeader columnHeader5;
		private System.Windows.Forms.ColumnHeader columnHeader6;
		private System.Windows.Forms.ColumnHeader columnHeader7;
		private System.Windows.Forms.ColumnHeader columnHeader8;
		private System.Windows.Forms.Panel panelOrderButtons;
		private System.Windows.Forms.Button btnMoveDown;
		private System.Windows.Forms.Button btnMoveUp;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
		private System.Windows.Forms.TextBox textBoxSec;
	}
}
