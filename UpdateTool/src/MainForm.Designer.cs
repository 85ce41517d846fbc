namespace UpdateTool
{
	partial class MainForm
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
			this.companyLogoPictureBox = new System.Windows.Forms.PictureBox();
			this.generalProgressBar = new System.Windows.Forms.ProgressBar();
			this.currentStepTitleLabel = new System.Windows.Forms.Label();
			this.currentStepLabel = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.companyLogoPictureBox)).BeginInit();
			this.SuspendLayout();
			// 
			// companyLogoPictureBox
			// 
			this.companyLogoPictureBox.Image = global::UpdateTool.Properties.Resources.logo_Broker_gor;
			this.companyLogoPictureBox.Location = new System.Drawing.Point(15, 12);
			this.companyLogoPictureBox.Name = "companyLogoPictureBox";
			this.companyLogoPictureBox.Size = new System.Drawing.Size(284, 87);
			this.companyLogoPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this.companyLogoPictureBox.TabIndex = 0;
			this.companyLogoPictureBox.TabStop = false;
			// 
			// generalProgressBar
			// 
			this.generalProgressBar.Location = new System.Drawing.Point(12, 147);
			this.generalProgressBar.Name = "generalProgressBar";
			this.generalProgressBar.Size = new System.Drawing.Size(287, 23);
			this.generalProgressBar.TabIndex = 2;
			// 
			// currentStepTitleLabel
			// 
			this.currentStepTitleLabel.AutoSize = true;
			this.currentStepTitleLabel.Location = new System.Drawing.Point(12, 114);
			this.currentStepTitleLabel.Name = "currentStepTitleLabel";
			this.currentStepTitleLabel.Size = new System.Drawing.Size(64, 13);
			this.currentStepTitleLabel.TabIndex = 3;
			this.currentStepTitleLabel.Text = "Состояние:";
			// 
			// currentStepLabel
			// 
			this.currentStepLabel.AutoSize = true;
			this.currentStepLabel.Location = new System.Drawing.Point(82, 114);
			this.currentStepLabel.Name = "currentStepLabel";
			this.currentStepLabel.Size = new System.Drawing.Size(0, 13);
			this.currentStepLabel.TabIndex = 5;
			// 
			// MainForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(312, 218);
			this.Controls.Add(this.currentStepLabel);
			this.Controls.Add(this.currentStepTitleLabel);
			this.Controls.Add(this.generalProgressBar);
			this.Controls.Add(this.companyLogoPictureBox);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "MainForm";
			this.Text = "Программа обновления";
			this.Shown += new System.EventHandler(this.MainForm_Shown);
			((System.ComponentModel.ISupportInitialize)(this.companyLogoPictureBox)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.PictureBox companyLogoPictureBox;
		private System.Windows.Forms.ProgressBar generalProgressBar;
		private System.Windows.Forms.Label currentStepTitleLabel;
		private System.Windows.Forms.Label currentStepLabel;
	}
}
