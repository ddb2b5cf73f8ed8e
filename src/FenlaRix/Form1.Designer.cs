namespace FenlaRix
{
    partial class Form1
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
            this.connectionButton = new System.Windows.Forms.Button();
            this.ComboBox1 = new System.Windows.Forms.ComboBox();
            this.listBox1 = new System.Windows.Forms.ListBox();
            this.reloadButton = new System.Windows.Forms.Button();
            this.DisconnectButton = new System.Windows.Forms.Button();
            this.SyncTestButton = new System.Windows.Forms.Button();
            this.EnableButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // connectionButton
            // 
            this.connectionButton.Location = new System.Drawing.Point(841, 94);
            this.connectionButton.Name = "connectionButton";
            this.connectionButton.Size = new System.Drawing.Size(215, 84);
            this.connectionButton.TabIndex = 0;
            this.connectionButton.Text = "Connect";
            this.connectionButton.UseVisualStyleBackColor = true;
            this.connectionButton.Click += new System.EventHandler(this.ConnectionButton_Click);
            // 
            // ComboBox1
            // 
            this.ComboBox1.FormattingEnabled = true;
            this.ComboBox1.Location = new System.Drawing.Point(155, 94);
            this.ComboBox1.Name = "ComboBox1";
            this.ComboBox1.Size = new System.Drawing.Size(540, 26);
            this.ComboBox1.TabIndex = 1;
            // 
            // listBox1
            // 
            this.listBox1.FormattingEnabled = true;
            this.listBox1.ItemHeight = 18;
            this.listBox1.Location = new System.Drawing.Point(183, 207);
            this.listBox1.Name = "listBox1";
            this.listBox1.Size = new System.Drawing.Size(476, 184);
            this.listBox1.TabIndex = 2;
            // 
            // reloadButton
            // 
            this.reloadButton.Location = new System.Drawing.Point(584, 43);
            this.reloadButton.Name = "reloadButton";
            this.reloadButton.Size = new System.Drawing.Size(111, 35);
            this.reloadButton.TabIndex = 3;
            this.reloadButton.Text = "Reload";
            this.reloadButton.UseVisualStyleBackColor = true;
            this.reloadButton.Click += new System.EventHandler(this.reloadButton_Click);
            // 
            // DisconnectButton
            // 
            this.DisconnectButton.Location = new System.Drawing.Point(841, 207);
            this.DisconnectButton.Name = "DisconnectButton";
            this.DisconnectButton.Size = new System.Drawing.Size(215, 83);
            this.DisconnectButton.TabIndex = 4;
            this.DisconnectButton.Text = "Disconnect";
            this.DisconnectButton.UseVisualStyleBackColor = true;
            this.DisconnectButton.Click += new System.EventHandler(this.DisconnectButton_Click);
            // 
            // SyncTestButton
            // 
            this.SyncTestButton.Location = new System.Drawing.Point(841, 442);
            this.SyncTestButton.Name = "SyncTestButton";
            this.SyncTestButton.Size = new System.Drawing.Size(215, 150);
            this.SyncTestButton.TabIndex = 5;
            this.SyncTestButton.Text = "SyncTest";
            this.SyncTestButton.UseVisualStyleBackColor = true;
            this.SyncTestButton.Click += new System.EventHandler(this.SyncTestButton_Click);
            // 
            // EnableButton
            // 
            this.EnableButton.Location = new System.Drawing.Point(841, 328);
            this.EnableButton.Name = "EnableButton";
            this.EnableButton.Size = new System.Drawing.Size(215, 82);
            this.EnableButton.TabIndex = 6;
            this.EnableButton.Text = "Enable";
            this.EnableButton.UseVisualStyleBackColor = true;
            this.EnableButton.Click += new System.EventHandler(this.EnableButton_Click);
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(10F, 18F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1216, 765);
            this.Controls.Add(this.EnableButton);
            this.Controls.Add(this.SyncTestButton);
            this.Controls.Add(this.DisconnectButton);
            this.Controls.Add(this.reloadButton);
            this.Controls.Add(this.listBox1);
            this.Controls.Add(this.ComboBox1);
            this.Controls.Add(this.connectionButton);
            this.Name = "Form1";
            this.Text = "Form1";
            this.Load += new System.EventHandler(this.Form1_Load);
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.Button connectionButton;
        private System.Windows.Forms.ComboBox ComboBox1;
        private System.Windows.Forms.ListBox listBox1;
        private System.Windows.Forms.Button reloadButton;
        private System.Windows.Forms.Button DisconnectButton;
        private System.Windows.Forms.Button SyncTestButton;
        private System.Windows.Forms.Button EnableButton;
    }
}
