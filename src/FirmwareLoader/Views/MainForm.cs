/*
 * Binds the Windows Forms window to the shared DownloaderViewModel in both directions. Changes in
 * the view model arrive as PropertyChanged with a property name, and UpdateControls copies only
 * the matching values into the controls. User actions go the other way: they set view model
 * properties or run its commands, and the controls change only when the view model raises
 * PropertyChanged again. The updating flag stops the form's own writes into controls from being
 * sent back to the view model as user edits.
 */
namespace FirmwareLoader.Views
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using FirmwareLoader.ViewModels;
    using ObleMex;

    /// <summary>
    /// The main window, on the shared DownloaderViewModel. View model changes reach the controls
    /// through PropertyChanged; the controls call the view model's commands.
    /// </summary>
    public partial class MainForm : Form
    {
        /// <summary>
        /// The same instance comes from Service, so its state and its subscribers can outlive this
        /// form.
        /// </summary>
        private readonly DownloaderViewModel viewModel;

        // Set while the controls are being filled from the view model, so that their change
        // events do not write back.
        private bool updating;

        public MainForm()
        {
            this.InitializeComponent();
            this.viewModel = Service.DownloaderViewModel;

            // The default file is chosen before the form subscribes, so this assignment's
            // PropertyChanged does not reach the form; the full refresh at the end shows the file
            // instead.
            if (string.IsNullOrEmpty(this.viewModel.FileName))
            {
                this.viewModel.FileName = DownloadHelper.FirstDownloaderFile();
            }

            this.viewModel.PropertyChanged += this.ViewModel_PropertyChanged;
            // An empty name refreshes every control, including the port list and the enabled
            // state.
            this.UpdateControls(string.Empty);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // The shared view model keeps a reference to this handler, so unsubscribing stops a
            // closed form from being kept alive and from receiving updates.
            this.viewModel.PropertyChanged -= this.ViewModel_PropertyChanged;
            base.OnFormClosed(e);
        }

        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Skips events that arrive after the form's handle and controls are gone.
            if (!this.IsDisposed)
            {
                this.SafeInvoke(() => this.UpdateControls(e.PropertyName));
            }
        }

        /// <summary>
        /// Shows the named view model property, or every one for an empty name.
        /// </summary>
        private void UpdateControls(string propertyName)
        {
            bool all = string.IsNullOrEmpty(propertyName);
            this.updating = true;
            try
            {
                // The text is reassigned after any refill of the list, so the box ends up showing
                // the view model's port over the new items.
                if (all || propertyName == "PortNames" || propertyName == "PortName")
                {
                    if (all || propertyName == "PortNames")
                    {
                        this.portComboBox.Items.Clear();
                        this.portComboBox.Items.AddRange(this.viewModel.PortNames.Cast<object>().ToArray());
                    }

                    this.portComboBox.Text = this.viewModel.PortName;
                }

                if (all || propertyName == "FileName")
                {
                    this.fileTextBox.Text = this.viewModel.FileName;
                }

                if (all || propertyName == "IsBluetoothResetEnabled")
                {
                    this.bluetoothResetCheckBox.Checked = this.viewModel.IsBluetoothResetEnabled;
                }

                // The three mode boxes all depend on the single BluetoothResetMode property, so
                // they are refreshed together.
                if (all || propertyName == "BluetoothResetMode")
                {
                    this.hidCheckBox.Checked = this.viewModel.IsBluetoothResetModeHid;
                    this.hiiCheckBox.Checked = this.viewModel.IsBluetoothResetModeHii;
                    this.sppCheckBox.Checked = this.viewModel.IsBluetoothResetModeSpp;
                }

                if (all || propertyName == "SynchroniseClock")
                {
                    this.synchroniseClockCheckBox.Checked = this.viewModel.SynchroniseClock;
                }

                if (all || propertyName == "PercentComplete")
                {
                    // ProgressBar.Value throws outside its range, which is 0 to 100 here because
                    // the designer keeps the defaults; for example, 105 becomes 100 and -3 becomes
                    // 0.
                    this.progressBar.Value = Math.Max(0, Math.Min(100, this.viewModel.PercentComplete));
                }

                if (all || propertyName == "Message")
                {
                    this.statusLabel.Text = this.viewModel.Message;
                }

                if (all || propertyName == "IsAlert")
                {
                    this.statusLabel.BackColor = this.viewModel.IsAlert ? Color.Yellow : SystemColors.Control;
                }

                if (all || propertyName == "IsBusy")
                {
                    // This walks only the form's direct children, which here are all of its
                    // controls, and leaves Cancel enabled so a running job can still be stopped.
                    foreach (Control control in this.Controls)
                    {
                        if (control != this.cancelButton)
                        {
                            control.Enabled = !this.viewModel.IsBusy;
                        }
                    }
                }
            }
            finally
            {
                this.updating = false;
            }
        }

        private void PortComboBox_TextChanged(object sender, EventArgs e)
        {
            // Text set by UpdateControls, or changed by refilling the list, also raises this event
            // and must not be written back.
            if (!this.updating)
            {
                this.viewModel.PortName = this.portComboBox.Text;
            }
        }

        private void BrowseButton_Click(object sender, EventArgs e)
        {
            // The dialog opens at the current file; if the user cancels, FileName stays unchanged.
            using (var dialog = new OpenFileDialog { Filter = "Firmware files (*.pff)|*.pff", FileName = this.viewModel.FileName })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    this.viewModel.FileName = dialog.FileName;
                }
            }
        }

        /// <summary>
        /// The check boxes have AutoCheck off, so a click does not flip them; the command changes
        /// the view model, and its PropertyChanged then sets Checked.
        /// </summary>
        private void BluetoothResetCheckBox_Click(object sender, EventArgs e)
        {
            this.viewModel.ToggleBluetoothResetEnabledCommand_Execute();
        }

        private void HidCheckBox_Click(object sender, EventArgs e)
        {
            this.viewModel.ToggleBluetoothHidModeCommand_Execute();
        }

        private void HiiCheckBox_Click(object sender, EventArgs e)
        {
            this.viewModel.ToggleBluetoothHiiModeCommand_Execute();
        }

        private void SppCheckBox_Click(object sender, EventArgs e)
        {
            this.viewModel.ToggleBluetoothSppModeCommand_Execute();
        }

        private void SynchroniseClockCheckBox_Click(object sender, EventArgs e)
        {
            // The property is flipped directly rather than through a command; the box is redrawn
            // from the resulting SynchroniseClock change.
            this.viewModel.SynchroniseClock = !this.viewModel.SynchroniseClock;
        }

        private void DownloadButton_Click(object sender, EventArgs e)
        {
            this.viewModel.DownloadFileCommand_Execute();
        }

        private void CancelButton_Click(object sender, EventArgs e)
        {
            this.viewModel.CancelCommand_Execute();
        }

        private void ResetHidButton_Click(object sender, EventArgs e)
        {
            this.viewModel.ResetBluetoothToHidCommand_Execute();
        }

        private void ResetHiiButton_Click(object sender, EventArgs e)
        {
            this.viewModel.ResetBluetoothToHiiCommand_Execute();
        }

        private void ResetSppButton_Click(object sender, EventArgs e)
        {
            this.viewModel.ResetBluetoothToSppCommand_Execute();
        }

        private void SynchroniseClockButton_Click(object sender, EventArgs e)
        {
            this.viewModel.SynchroniseClockCommand_Execute();
        }
    }
}
