namespace SysaNo
{
    partial class AudioWarningBox
    {
        /// <summary>
        /// Обязательная переменная конструктора.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Освободить все используемые ресурсы.
        /// </summary>
        /// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Код, автоматически созданный конструктором Windows Form

        /// <summary>
        /// Требуемый метод для поддержки конструктора - не изменяйте 
        /// содержимое этого метода с помощью редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AudioWarningBox));
            this.startMessagePart = new System.Windows.Forms.Label();
            this.cppRedistributablePacketLink = new System.Windows.Forms.LinkLabel();
            this.endMessagePart = new System.Windows.Forms.Label();
            this.acceptButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // startMessagePart
            // 
            this.startMessagePart.AutoSize = true;
            this.startMessagePart.Location = new System.Drawing.Point(12, 9);
            this.startMessagePart.Name = "startMessagePart";
            this.startMessagePart.Size = new System.Drawing.Size(435, 39);
            this.startMessagePart.TabIndex = 0;
            this.startMessagePart.Text = resources.GetString("startMessagePart.Text");
            // 
            // cppRedistributablePacketLink
            // 
            this.cppRedistributablePacketLink.AutoSize = true;
            this.cppRedistributablePacketLink.Location = new System.Drawing.Point(12, 48);
            this.cppRedistributablePacketLink.Name = "cppRedistributablePacketLink";
            this.cppRedistributablePacketLink.Size = new System.Drawing.Size(316, 13);
            this.cppRedistributablePacketLink.TabIndex = 1;
            this.cppRedistributablePacketLink.TabStop = true;
            this.cppRedistributablePacketLink.Tag = "";
            this.cppRedistributablePacketLink.Text = "http://www.microsoft.com/en-us/download/details.aspx?id=5555";
            this.cppRedistributablePacketLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.cppRedistributablePacketLink_LinkClicked);
            // 
            // endMessagePart
            // 
            this.endMessagePart.AutoSize = true;
            this.endMessagePart.Location = new System.Drawing.Point(12, 61);
            this.endMessagePart.Name = "endMessagePart";
            this.endMessagePart.Size = new System.Drawing.Size(448, 65);
            this.endMessagePart.TabIndex = 2;
            this.endMessagePart.Text = "\nЕсли пакет уже установлен, звуковая карта работает корректно, а данное сообщение" +
    "\nвсе еще появляется, обратитесь в службу технической поддержки АЛОР БРОКЕР.\n\n" +
    "Выполнение будет продолжено без звука.";
            // 
            // acceptButton
            // 
            this.acceptButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.acceptButton.Location = new System.Drawing.Point(198, 143);
            this.acceptButton.Name = "acceptButton";
            this.acceptButton.Size = new System.Drawing.Size(75, 23);
            this.acceptButton.TabIndex = 3;
            this.acceptButton.Text = "OK";
            this.acceptButton.UseVisualStyleBackColor = true;
            this.acceptButton.Click += new System.EventHandler(this.acceptButton_Click);
            // 
            // AudioWarningBox
            // 
            this.AcceptButton = this.acceptButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(464, 172);
            this.Controls.Add(this.acceptButton);
            this.Controls.Add(this.endMessagePart);
            this.Controls.Add(this.cppRedistributablePacketLink);
            this.Controls.Add(this.startMessagePart);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AudioWarningBox";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "АЛОР-Фаст: обнаружены проблемы с воспроизведением звука";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label startMessagePart;
        private System.Windows.Forms.LinkLabel cppRedistributablePacketLink;
        private System.Windows.Forms.Label endMessagePart;
        private System.Windows.Forms.Button acceptButton;
    }
}
