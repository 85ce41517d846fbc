namespace SysaNo.Updating
{
    partial class UpdateForm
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
            this.promptLabel = new System.Windows.Forms.Label();
            this.updateListLabel = new System.Windows.Forms.Label();
            this.changelogRichTextBox = new System.Windows.Forms.RichTextBox();
            this.startUpdateButton = new System.Windows.Forms.Button();
            this.cancelUpdateButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // promptLabel
            // 
            this.promptLabel.AutoSize = true;
            this.promptLabel.Location = new System.Drawing.Point(13, 13);
            this.promptLabel.Name = "promptLabel";
            this.promptLabel.Size = new System.Drawing.Size(313, 13);
            this.promptLabel.TabIndex = 0;
            this.promptLabel.Text = "Обнаружена новая версия программы. Хотите обновиться?";
            // 
            // updateListLabel
            // 
            this.updateListLabel.AutoSize = true;
            this.updateListLabel.Location = new System.Drawing.Point(13, 37);
            this.updateListLabel.Name = "updateListLabel";
            this.updateListLabel.Size = new System.Drawing.Size(106, 13);
            this.updateListLabel.TabIndex = 1;
            this.updateListLabel.Text = "Список изменений:";
            // 
            // changelogRichTextBox
            // 
            this.changelogRichTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.changelogRichTextBox.BackColor = System.Drawing.SystemColors.Window;
            this.changelogRichTextBox.Location = new System.Drawing.Point(16, 53);
            this.changelogRichTextBox.Name = "changelogRichTextBox";
            this.changelogRichTextBox.ReadOnly = true;
            this.changelogRichTextBox.Size = new System.Drawing.Size(490, 276);
            this.changelogRichTextBox.TabIndex = 2;
            this.changelogRichTextBox.Text = "";
            // 
            // startUpdateButton
            // 
            this.startUpdateButton.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.startUpdateButton.Location = new System.Drawing.Point(312, 335);
            this.startUpdateButton.Name = "startUpdateButton";
            this.startUpdateButton.Size = new System.Drawing.Size(95, 23);
            this.startUpdateButton.TabIndex = 3;
            this.startUpdateButton.Text = "Обновить";
            this.startUpdateButton.UseVisualStyleBackColor = true;
            this.startUpdateButton.Click += new System.EventHandler(this.startUpdateButton_Click);
            // 
            // cancelUpdateButton
            // 
            this.cancelUpdateButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelUpdateButton.Location = new System.Drawing.Point(413, 335);
            this.cancelUpdateButton.Name = "cancelUpdateButton";
            this.cancelUpdateButton.Size = new System.Drawing.Size(94, 23);
            this.cancelUpdateButton.TabIndex = 4;
            this.cancelUpdateButton.Text = "Отмена";
            this.cancelUpdateButton.UseVisualStyleBackColor = true;
            this.cancelUpdateButton.Click += new System.EventHandler(this.cancelUpdateButton_Click);
            // 
            // UpdateForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(518, 369);
            this.Controls.Add(this.cancelUpdateButton);
            this.Controls.Add(this.startUpdateButton);
            this.Controls.Add(this.changelogRichTextBox);
            this.Controls.Add(this.updateListLabel);
            this.Controls.Add(this.promptLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = global::SysaNo.Properties.Resources.MainIcon;
            this.Name = "UpdateForm";
            this.Text = "Обновление";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.UpdateForm_FormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label promptLabel;
        private System.Windows.Forms.Label updateListLabel;
        private System.Windows.Forms.RichTextBox changelogRichTextBox;
        private System.Windows.Forms.Button startUpdateButton;
        private System.Windows.Forms.Button cancelUpdateButton;
    }
}
