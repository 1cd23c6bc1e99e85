using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Extensions;

namespace FenviVio
{
	/// <summary>
	/// About dialog: the program's name and version, and the firmware versions reported by the
	/// amplifier. MainForm creates it once and reuses it.
	/// </summary>
	public class AboutBox : System.Windows.Forms.Form
	{
		// The version setters are called from the receive thread. Each value is kept in a field and
		// copied to its label on the UI thread: when the dialog is shown, and right away (through
		// Extensions.Invoke) once the dialog has a window handle.
		private volatile string bootloaderVersion = "N/A";
		private volatile string mainCPUVersion = "N/A";
		private volatile string dsp1Version = "N/A";
		private volatile string dsp2Version = "N/A";
		private volatile string networkType = "N/A";
		private volatile string networkFirmwareVersion = "N/A";

		private Label labelProgram;
		private Label labelBootloaderVersion;
		private Label labelMainCPUVersion;
		private Label labelDSP1Version;
		private Label labelDSP2Version;
		private Label labelNetworkType;
		private Label labelNetworkFirmwareVersion;
		private Button buttonOK;

		public AboutBox()
		{
			InitializeComponent();
		}

		public string BootloaderVersion
		{
			get { return bootloaderVersion; }
			set { bootloaderVersion = value; RefreshValues(); }
		}

		public string MainCPUVersion
		{
			get { return mainCPUVersion; }
			set { mainCPUVersion = value; RefreshValues(); }
		}

		public string DSP1Version
		{
			get { return dsp1Version; }
			set { dsp1Version = value; RefreshValues(); }
		}

		public string DSP2Version
		{
			get { return dsp2Version; }
			set { dsp2Version = value; RefreshValues(); }
		}

		public string NetworkType
		{
			get { return networkType; }
			set { networkType = value; RefreshValues(); }
		}

		public string NetworkFirmwareVersion
		{
			get { return networkFirmwareVersion; }
			set { networkFirmwareVersion = value; RefreshValues(); }
		}

		// Safe from any thread. Before the handle exists nothing is touched here; the labels are
		// filled when the dialog becomes visible.
		private void RefreshValues()
		{
			if (IsHandleCreated && !IsDisposed)
				this.Invoke(f => f.ShowValues());
		}

		// UI thread only.
		private void ShowValues()
		{
			labelBootloaderVersion.Text = bootloaderVersion;
			labelMainCPUVersion.Text = mainCPUVersion;
			labelDSP1Version.Text = dsp1Version;
			labelDSP2Version.Text = dsp2Version;
			labelNetworkType.Text = networkType;
			labelNetworkFirmwareVersion.Text = networkFirmwareVersion;
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			if (Visible)
				ShowValues();
			base.OnVisibleChanged(e);
		}

		// Adds a caption and a value label on one row and returns the value label.
		private Label AddRow(string caption, int row)
		{
			int y = 48 + row * 22;
			Label captionLabel = new Label();
			captionLabel.AutoSize = true;
			captionLabel.Location = new Point(12, y);
			captionLabel.Text = caption;
			Label valueLabel = new Label();
			valueLabel.AutoSize = true;
			valueLabel.Location = new Point(170, y);
			valueLabel.Text = "N/A";
			this.Controls.Add(captionLabel);
			this.Controls.Add(valueLabel);
			return valueLabel;
		}

		private void InitializeComponent()
		{
			AssemblyName assemblyName = typeof(AboutBox).Assembly.GetName();

			this.SuspendLayout();
			// 
			// labelProgram
			// 
			this.labelProgram = new Label();
			this.labelProgram.AutoSize = true;
			this.labelProgram.Font = new Font(this.Font, FontStyle.Bold);
			this.labelProgram.Location = new Point(12, 12);
			this.labelProgram.Name = "labelProgram";
			this.labelProgram.Text = String.Format("{0}  Version {1}", assemblyName.Name, assemblyName.Version);
			this.Controls.Add(this.labelProgram);
			// 
			// amplifier versions
			// 
			this.labelBootloaderVersion = AddRow("Bootloader Version:", 0);
			this.labelMainCPUVersion = AddRow("Main CPU Version:", 1);
			this.labelDSP1Version = AddRow("DSP 1 Version:", 2);
			this.labelDSP2Version = AddRow("DSP 2 Version:", 3);
			this.labelNetworkType = AddRow("Network Type:", 4);
			this.labelNetworkFirmwareVersion = AddRow("Network Firmware Version:", 5);
			// 
			// buttonOK
			// 
			this.buttonOK = new Button();
			this.buttonOK.DialogResult = DialogResult.OK;
			this.buttonOK.Location = new Point(207, 188);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new Size(75, 23);
			this.buttonOK.TabIndex = 0;
			this.buttonOK.Text = "OK";
			this.buttonOK.UseVisualStyleBackColor = true;
			this.Controls.Add(this.buttonOK);
			// 
			// AboutBox
			// 
			this.AcceptButton = this.buttonOK;
			this.CancelButton = this.buttonOK;
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(294, 223);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AboutBox";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "About " + assemblyName.Name;
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
