namespace SysaNo.Updating
{
    partial class CheckForUpdatesForm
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
            this.label1 = new System.Windows.Forms.Label();
            this.checkForUpdatesProgressBar = new System.Windows.Forms.ProgressBar();
            this.button1 = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(13, 13);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(248, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Проверка на наличие обновлений на сервере...";
            this.label1.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // checkForUpdatesProgressBar
            // 
            this.checkForUpdatesProgressBar.Location = new System.Drawing.Point(16, 33);
            this.checkForUpdatesProgressBar.Name = "checkForUpdatesProgressBar";
            this.checkForUpdatesProgressBar.Size = new System.Drawing.Size(272, 23);
            this.checkForUpdatesProgressBar.TabIndex = 1;
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(201, 62);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(86, 23);
            this.button1.TabIndex = 2;
            this.button1.Text = "Отмена";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // CheckForUpdatesForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(295, 94);
            this.ControlBox = false;
            this.Controls.Add(this.button1);
            this.Controls.Add(this.checkForUpdatesProgressBar);
            this.Controls.Add(this.label1);
            this.Name = "CheckForUpdatesForm";
            this.Text = "Проверка обновлений";
            this.Load += new System.EventHandler(this.CheckForUpdatesForm_Load);
            this.Shown += new System.EventHandler(this.CheckForUpdatesForm_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ProgressBar checkForUpdatesProgressBar;
        private System.Windows.Forms.Button button1;
    }
}
