namespace SysaNo
{
    partial class ConnectParamsCtrl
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
            this.labelServer = new System.Windows.Forms.Label();
            this.comboBoxServer = new System.Windows.Forms.ComboBox();
            this.labelPort = new System.Windows.Forms.Label();
            this.numPort = new System.Windows.Forms.NumericUpDown();
            this.labelUserName = new System.Windows.Forms.Label();
            this.textBoxUserName = new System.Windows.Forms.TextBox();
            this.labelPassword = new System.Windows.Forms.Label();
            this.textBoxPassword = new System.Windows.Forms.TextBox();
            this.labelPubKey = new System.Windows.Forms.Label();
            this.textBoxPubKey = new System.Windows.Forms.TextBox();
            this.btnPubKey = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.numPort)).BeginInit();
            this.SuspendLayout();
            // 
            // labelServer
            // 
            this.labelServer.AutoSize = true;
            this.labelServer.Location = new System.Drawing.Point(3, 6);
            this.labelServer.Name = "labelServer";
            this.labelServer.TabIndex = 10;
            this.labelServer.Text = "Сервер:";
            // 
            // comboBoxServer
            // 
            this.comboBoxServer.Location = new System.Drawing.Point(95, 3);
            this.comboBoxServer.Name = "comboBoxServer";
            this.comboBoxServer.Size = new System.Drawing.Size(185, 20);
            this.comboBoxServer.TabIndex = 0;
            // 
            // labelPort
            // 
            this.labelPort.AutoSize = true;
            this.labelPort.Location = new System.Drawing.Point(3, 33);
            this.labelPort.Name = "labelPort";
            this.labelPort.TabIndex = 11;
            this.labelPort.Text = "Порт:";
            // 
            // numPort
            // 
            this.numPort.Location = new System.Drawing.Point(95, 30);
            this.numPort.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.numPort.Name = "numPort";
            this.numPort.Size = new System.Drawing.Size(80, 20);
            this.numPort.TabIndex = 1;
            // 
            // labelUserName
            // 
            this.labelUserName.AutoSize = true;
            this.labelUserName.Location = new System.Drawing.Point(3, 60);
            this.labelUserName.Name = "labelUserName";
            this.labelUserName.TabIndex = 12;
            this.labelUserName.Text = "Логин:";
            // 
            // textBoxUserName
            // 
            this.textBoxUserName.Location = new System.Drawing.Point(95, 57);
            this.textBoxUserName.Name = "textBoxUserName";
            this.textBoxUserName.Size = new System.Drawing.Size(185, 20);
            this.textBoxUserName.TabIndex = 2;
            // 
            // labelPassword
            // 
            this.labelPassword.AutoSize = true;
            this.labelPassword.Location = new System.Drawing.Point(3, 87);
            this.labelPassword.Name = "labelPassword";
            this.labelPassword.TabIndex = 13;
            this.labelPassword.Text = "Пароль:";
            // 
            // textBoxPassword
            // 
            this.textBoxPassword.Location = new System.Drawing.Point(95, 84);
            this.textBoxPassword.UseSystemPasswordChar = true;
            this.textBoxPassword.Name = "textBoxPassword";
            this.textBoxPassword.Size = new System.Drawing.Size(185, 20);
            this.textBoxPassword.TabIndex = 3;
            // 
            // labelPubKey
            // 
            this.labelPubKey.AutoSize = true;
            this.labelPubKey.Location = new System.Drawing.Point(3, 114);
            this.labelPubKey.Name = "labelPubKey";
            this.labelPubKey.TabIndex = 14;
            this.labelPubKey.Text = "Ключ:";
            // 
            // textBoxPubKey
            // 
            this.textBoxPubKey.Location = new System.Drawing.Point(95, 111);
            this.textBoxPubKey.Name = "textBoxPubKey";
            this.textBoxPubKey.Size = new System.Drawing.Size(157, 20);
            this.textBoxPubKey.TabIndex = 4;
            // 
            // btnPubKey
            // 
            this.btnPubKey.Location = new System.Drawing.Point(256, 110);
            this.btnPubKey.Name = "btnPubKey";
            this.btnPubKey.Size = new System.Drawing.Size(24, 22);
            this.btnPubKey.TabIndex = 5;
            this.btnPubKey.Text = "...";
            this.btnPubKey.UseVisualStyleBackColor = true;
            this.btnPubKey.Click += new System.EventHandler(this.btnPubKey_Click);
            // 
            // btnClose
            // 
            this.btnClose.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnClose.Location = new System.Drawing.Point(286, 0);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(20, 20);
            this.btnClose.TabIndex = 6;
            this.btnClose.Text = "×";
            this.btnClose.UseVisualStyleBackColor = true;
            // 
            // ConnectParamsCtrl
            // 
            // The block is scaled together with the connect dialog that holds it.
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnPubKey);
            this.Controls.Add(this.textBoxPubKey);
            this.Controls.Add(this.labelPubKey);
            this.Controls.Add(this.textBoxPassword);
            this.Controls.Add(this.labelPassword);
            this.Controls.Add(this.textBoxUserName);
            this.Controls.Add(this.labelUserName);
            this.Controls.Add(this.numPort);
            this.Controls.Add(this.labelPort);
            this.Controls.Add(this.comboBoxServer);
            this.Controls.Add(this.labelServer);
            this.Name = "ConnectParamsCtrl";
            this.Size = new System.Drawing.Size(306, 146);
            ((System.ComponentModel.ISupportInitialize)(this.numPort)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label labelServer;
        internal System.Windows.Forms.ComboBox comboBoxServer;
        private System.Windows.Forms.Label labelPort;
        internal System.Windows.Forms.NumericUpDown numPort;
        private System.Windows.Forms.Label labelUserName;
        internal System.Windows.Forms.TextBox textBoxUserName;
        private System.Windows.Forms.Label labelPassword;
        internal System.Windows.Forms.TextBox textBoxPassword;
        private System.Windows.Forms.Label labelPubKey;
        internal System.Windows.Forms.TextBox textBoxPubKey;
        private System.Windows.Forms.Button btnPubKey;
        internal System.Windows.Forms.Button btnClose;
    }
}
