namespace FirmwareLoader.Views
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
            this.portLabel = new System.Windows.Forms.Label();
            this.portComboBox = new System.Windows.Forms.ComboBox();
            this.fileLabel = new System.Windows.Forms.Label();
            this.fileTextBox = new System.Windows.Forms.TextBox();
            this.browseButton = new System.Windows.Forms.Button();
            this.bluetoothResetCheckBox = new System.Windows.Forms.CheckBox();
            this.hidCheckBox = new System.Windows.Forms.CheckBox();
            this.hiiCheckBox = new System.Windows.Forms.CheckBox();
            this.sppCheckBox = new System.Windows.Forms.CheckBox();
            this.synchroniseClockCheckBox = new System.Windows.Forms.CheckBox();
            this.downloadButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.resetHidButton = new System.Windows.Forms.Button();
            this.resetHiiButton = new System.Windows.Forms.Button();
            this.resetSppButton = new System.Windows.Forms.Button();
            this.synchroniseClockButton = new System.Windows.Forms.Button();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.statusLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // portLabel
            // 
            this.portLabel.Location = new System.Drawing.Point(12, 15);
            this.portLabel.Name = "portLabel";
            this.portLabel.Size = new System.Drawing.Size(80, 20);
            this.portLabel.TabIndex = 0;
            this.portLabel.Text = "Port:";
            // 
            // portComboBox
            // 
            this.portComboBox.Location = new System.Drawing.Point(100, 12);
            this.portComboBox.Name = "portComboBox";
            this.portComboBox.Size = new System.Drawing.Size(160, 21);
            this.portComboBox.TabIndex = 1;
            this.portComboBox.TextChanged += new System.EventHandler(this.PortComboBox_TextChanged);
            // 
            // fileLabel
            // 
            this.fileLabel.Location = new System.Drawing.Point(12, 45);
            this.fileLabel.Name = "fileLabel";
            this.fileLabel.Size = new System.Drawing.Size(80, 20);
            this.fileLabel.TabIndex = 2;
            this.fileLabel.Text = "Firmware file:";
            // 
            // fileTextBox
            // 
            this.fileTextBox.Location = new System.Drawing.Point(100, 42);
            this.fileTextBox.Name = "fileTextBox";
            this.fileTextBox.ReadOnly = true;
            this.fileTextBox.Size = new System.Drawing.Size(330, 20);
            this.fileTextBox.TabIndex = 3;
            // 
            // browseButton
            // 
            this.browseButton.Location = new System.Drawing.Point(436, 40);
            this.browseButton.Name = "browseButton";
            this.browseButton.Size = new System.Drawing.Size(80, 23);
            this.browseButton.TabIndex = 4;
            this.browseButton.Text = "Browse...";
            this.browseButton.Click += new System.EventHandler(this.BrowseButton_Click);
            // 
            // bluetoothResetCheckBox
            // 
            this.bluetoothResetCheckBox.AutoCheck = false;
            this.bluetoothResetCheckBox.Location = new System.Drawing.Point(12, 75);
            this.bluetoothResetCheckBox.Name = "bluetoothResetCheckBox";
            this.bluetoothResetCheckBox.Size = new System.Drawing.Size(250, 20);
            this.bluetoothResetCheckBox.TabIndex = 5;
            this.bluetoothResetCheckBox.Text = "Reset Bluetooth after download";
            this.bluetoothResetCheckBox.Click += new System.EventHandler(this.BluetoothResetCheckBox_Click);
            // 
            // hidCheckBox
            // 
            this.hidCheckBox.AutoCheck = false;
            this.hidCheckBox.Location = new System.Drawing.Point(270, 75);
            this.hidCheckBox.Name = "hidCheckBox";
            this.hidCheckBox.Size = new System.Drawing.Size(60, 20);
            this.hidCheckBox.TabIndex = 6;
            this.hidCheckBox.Text = "HID";
            this.hidCheckBox.Click += new System.EventHandler(this.HidCheckBox_Click);
            // 
            // hiiCheckBox
            // 
            this.hiiCheckBox.AutoCheck = false;
            this.hiiCheckBox.Location = new System.Drawing.Point(335, 75);
            this.hiiCheckBox.Name = "hiiCheckBox";
            this.hiiCheckBox.Size = new System.Drawing.Size(60, 20);
            this.hiiCheckBox.TabIndex = 7;
            this.hiiCheckBox.Text = "HII";
            this.hiiCheckBox.Click += new System.EventHandler(this.HiiCheckBox_Click);
            // 
            // sppCheckBox
            // 
            this.sppCheckBox.AutoCheck = false;
            this.sppCheckBox.Location = new System.Drawing.Point(400, 75);
            this.sppCheckBox.Name = "sppCheckBox";
            this.sppCheckBox.Size = new System.Drawing.Size(60, 20);
            this.sppCheckBox.TabIndex = 8;
            this.sppCheckBox.Text = "SPP";
            this.sppCheckBox.Click += new System.EventHandler(this.SppCheckBox_Click);
            // 
            // synchroniseClockCheckBox
            // 
            this.synchroniseClockCheckBox.AutoCheck = false;
            this.synchroniseClockCheckBox.Location = new System.Drawing.Point(12, 100);
            this.synchroniseClockCheckBox.Name = "synchroniseClockCheckBox";
            this.synchroniseClockCheckBox.Size = new System.Drawing.Size(250, 20);
            this.synchroniseClockCheckBox.TabIndex = 9;
            this.synchroniseClockCheckBox.Text = "Synchronise clock after download";
            this.synchroniseClockCheckBox.Click += new System.EventHandler(this.SynchroniseClockCheckBox_Click);
            // 
            // downloadButton
            // 
            this.downloadButton.Location = new System.Drawing.Point(12, 130);
            this.downloadButton.Name = "downloadButton";
            this.downloadButton.Size = new System.Drawing.Size(120, 27);
            this.downloadButton.TabIndex = 10;
            this.downloadButton.Text = "Download";
            this.downloadButton.Click += new System.EventHandler(this.DownloadButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.Location = new System.Drawing.Point(138, 130);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(120, 27);
            this.cancelButton.TabIndex = 11;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.Click += new System.EventHandler(this.CancelButton_Click);
            // 
            // resetHidButton
            // 
            this.resetHidButton.Location = new System.Drawing.Point(12, 163);
            this.resetHidButton.Name = "resetHidButton";
            this.resetHidButton.Size = new System.Drawing.Size(120, 27);
            this.resetHidButton.TabIndex = 12;
            this.resetHidButton.Text = "Reset BT to HID";
            this.resetHidButton.Click += new System.EventHandler(this.ResetHidButton_Click);
            // 
            // resetHiiButton
            // 
            this.resetHiiButton.Location = new System.Drawing.Point(138, 163);
            this.resetHiiButton.Name = "resetHiiButton";
            this.resetHiiButton.Size = new System.Drawing.Size(120, 27);
            this.resetHiiButton.TabIndex = 13;
            this.resetHiiButton.Text = "Reset BT to HII";
            this.resetHiiButton.Click += new System.EventHandler(this.ResetHiiButton_Click);
            // 
            // resetSppButton
            // 
            this.resetSppButton.Location = new System.Drawing.Point(264, 163);
            this.resetSppButton.Name = "resetSppButton";
            this.resetSppButton.Size = new System.Drawing.Size(120, 27);
            this.resetSppButton.TabIndex = 14;
            this.resetSppButton.Text = "Reset BT to SPP";
            this.resetSppButton.Click += new System.EventHandler(this.ResetSppButton_Click);
            // 
            // synchroniseClockButton
            // 
            this.synchroniseClockButton.Location = new System.Drawing.Point(390, 163);
            this.synchroniseClockButton.Name = "synchroniseClockButton";
            this.synchroniseClockButton.Size = new System.Drawing.Size(126, 27);
            this.synchroniseClockButton.TabIndex = 15;
            this.synchroniseClockButton.Text = "Synchronise clock";
            this.synchroniseClockButton.Click += new System.EventHandler(this.SynchroniseClockButton_Click);
            // 
            // progressBar
            // 
            this.progressBar.Location = new System.Drawing.Point(12, 200);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(504, 20);
            this.progressBar.TabIndex = 16;
            // 
            // statusLabel
            // 
            this.statusLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.statusLabel.Location = new System.Drawing.Point(12, 228);
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.Size = new System.Drawing.Size(504, 44);
            this.statusLabel.TabIndex = 17;
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(528, 284);
            this.Controls.Add(this.statusLabel);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.synchroniseClockButton);
            this.Controls.Add(this.resetSppButton);
            this.Controls.Add(this.resetHiiButton);
            this.Controls.Add(this.resetHidButton);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.downloadButton);
            this.Controls.Add(this.synchroniseClockCheckBox);
            this.Controls.Add(this.sppCheckBox);
            this.Controls.Add(this.hiiCheckBox);
            this.Controls.Add(this.hidCheckBox);
            this.Controls.Add(this.bluetoothResetCheckBox);
            this.Controls.Add(this.browseButton);
            this.Controls.Add(this.fileTextBox);
            this.Controls.Add(this.fileLabel);
            this.Controls.Add(this.portComboBox);
            this.Controls.Add(this.portLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "MainForm";
            this.Text = "Firmware Loader";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label portLabel;
        private System.Windows.Forms.ComboBox portComboBox;
        private System.Windows.Forms.Label fileLabel;
        private System.Windows.Forms.TextBox fileTextBox;
        private System.Windows.Forms.Button browseButton;
        private System.Windows.Forms.CheckBox bluetoothResetCheckBox;
        private System.Windows.Forms.CheckBox hidCheckBox;
        private System.Windows.Forms.CheckBox hiiCheckBox;
        private System.Windows.Forms.CheckBox sppCheckBox;
        private System.Windows.Forms.CheckBox synchroniseClockCheckBox;
        private System.Windows.Forms.Button downloadButton;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Button resetHidButton;
        private System.Windows.Forms.Button resetHiiButton;
        private System.Windows.Forms.Button resetSppButton;
        private System.Windows.Forms.Button synchroniseClockButton;
        private System.Windows.Forms.ProgressBar progressBar;
        private System.Windows.Forms.Label statusLabel;
    }
}
