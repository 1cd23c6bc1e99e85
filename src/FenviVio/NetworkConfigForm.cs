/*
 * A modal dialog that fills its controls from the NetworkInfoForm on Load and writes them back on
 * OK. OK checks only the subnet mask, and only when static IP is checked. A rejected mask shows an
 * error and refocuses the mask box, and the dialog stays open. InitializeComponent builds the
 * controls in code, and AddRow places each caption and text box pair.
 */
using System;
using System.Drawing;
using System.Net;
using System.Windows.Forms;

namespace FenviVio
{
	/// <summary>
	/// Network setup dialog. Edits the static IP and Multi-Loop Monitor properties of the
	/// NetworkInfoForm that opened it; that form sends them to the amplifier when this dialog
	/// returns OK. Cancel leaves the properties unchanged.
	/// </summary>
	public class NetworkConfigForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Read on Load and written only by a successful OK.
		/// </summary>
		private NetworkInfoForm networkInfo;

		private CheckBox checkBoxUseStaticIP;
		private TextBox textBoxIPAddress;
		private TextBox textBoxSubnetMask;
		private TextBox textBoxGateway;
		private TextBox textBoxDNS;
		private ComboBox comboBoxPingType;
		private TextBox textBoxPingIPAddress;
		private TextBox textBoxPingPort;
		private TextBox textBoxPingTime;
		private TextBox textBoxHostName;
		/// <summary>
		/// OK has no DialogResult of its own, so the dialog stays open until buttonOK_Click sets
		/// one after validation.
		/// </summary>
		private Button buttonOK;
		private Button buttonCancel;

		public NetworkConfigForm(NetworkInfoForm networkInfo)
		{
			this.networkInfo = networkInfo;
			InitializeComponent();
		}

		private void NetworkConfigForm_Load(object sender, EventArgs e)
		{
			checkBoxUseStaticIP.Checked = networkInfo.UseStaticIP;
			textBoxIPAddress.Text = networkInfo.StaticIP;
			textBoxSubnetMask.Text = networkInfo.StaticSubnetMask;
			textBoxGateway.Text = networkInfo.StaticGateway;
			textBoxDNS.Text = networkInfo.StaticDNS;
			// Setting Checked raises CheckedChanged only on a change, so an unchecked box would
			// leave the address boxes enabled; this call syncs them either way.
			checkBoxUseStaticIP_CheckedChanged(this, EventArgs.Empty);

			// The list holds the three types NetworkInfoForm knows; anything else shows as Off.
			int index = comboBoxPingType.Items.IndexOf(networkInfo.AssignedMLMPingType);
			comboBoxPingType.SelectedIndex = (index >= 0) ? index : 0;
			textBoxPingIPAddress.Text = networkInfo.AssignedMLMIP;
			textBoxPingPort.Text = networkInfo.AssignedMLMPort;
			textBoxPingTime.Text = networkInfo.AssignedMLMTime;
			textBoxHostName.Text = networkInfo.AssignedMLMHostName;
		}

		private void checkBoxUseStaticIP_CheckedChanged(object sender, EventArgs e)
		{
			bool useStatic = checkBoxUseStaticIP.Checked;
			textBoxIPAddress.Enabled = useStatic;
			textBoxSubnetMask.Enabled = useStatic;
			textBoxGateway.Enabled = useStatic;
			textBoxDNS.Enabled = useStatic;
		}

		private void buttonOK_Click(object sender, EventArgs e)
		{
			string mask = textBoxSubnetMask.Text.Trim();

			// NetworkInfoForm parses only the subnet mask (IPAddress.Parse, then counts the leading
			// one bits), and only when static IP is used; everything else is sent as text.
			if (checkBoxUseStaticIP.Checked && !IsValidSubnetMask(mask))
			{
				MessageBox.Show(this,
					String.Format("Subnet Mask \"{0}\" is not valid. Enter four numbers from 0 to 255 separated by dots, with the one bits first (e.g. 255.255.255.0).", mask),
					"Subnet Mask", MessageBoxButtons.OK, MessageBoxIcon.Error);
				textBoxSubnetMask.Focus();
				textBoxSubnetMask.SelectAll();
				return;
			}

			// Reached only after validation, so a rejected mask leaves every property unchanged.
			networkInfo.UseStaticIP = checkBoxUseStaticIP.Checked;
			networkInfo.StaticIP = textBoxIPAddress.Text.Trim();
			networkInfo.StaticSubnetMask = mask;
			networkInfo.StaticGateway = textBoxGateway.Text.Trim();
			networkInfo.StaticDNS = textBoxDNS.Text.Trim();
			// The drop-down list style and the index set on Load keep an item selected, so the
			// cast yields one of the three strings.
			networkInfo.AssignedMLMPingType = (string)comboBoxPingType.SelectedItem;
			networkInfo.AssignedMLMIP = textBoxPingIPAddress.Text.Trim();
			networkInfo.AssignedMLMPort = textBoxPingPort.Text.Trim();
			networkInfo.AssignedMLMTime = textBoxPingTime.Text.Trim();
			networkInfo.AssignedMLMHostName = textBoxHostName.Text.Trim();

			this.DialogResult = DialogResult.OK;
		}

		// True when the text is a dotted-quad mask that NetworkInfoForm's conversion turns into
		// the same mask. IPAddress.Parse alone also accepts short forms such as "255.255.0" or
		// "24", so four decimal parts are required, and the one bits must be contiguous because
		// the conversion stops at the first zero bit.
		private static bool IsValidSubnetMask(string text)
		{
			string[] parts = text.Split('.');
			if (parts.Length != 4)
				return false;
			foreach (string part in parts)
			{
				// One to three digits rejects empty parts, signs and spaces, and keeps Int32.Parse
				// in range.
				if (part.Length < 1 || part.Length > 3)
					return false;
				foreach (char c in part)
					if (c < '0' || c > '9')
						return false;
				if (Int32.Parse(part) > 255)
					return false;
			}

			uint mask;
			try
			{
				// same conversion as NetworkInfoForm.buttonNetworkSetup_Click
				mask = (uint)(IPAddress.NetworkToHostOrder(BitConverter.ToInt32(IPAddress.Parse(text).GetAddressBytes(), 0)));
			}
			catch (FormatException)
			{
				return false;
			}
			uint hostBits = ~mask;
			return (hostBits & (hostBits + 1)) == 0;
		}

		// Adds a caption label and a text box on one row of a group box.
		private TextBox AddRow(GroupBox group, string caption, int row)
		{
			// Row 0 holds the check box or combo, so the rows start at y 49 and step 27. The label
			// sits 3 pixels lower to line up with the text.
			int y = 22 + row * 27;
			Label label = new Label();
			label.AutoSize = true;
			label.Location = new Point(10, y + 3);
			label.Text = caption;
			TextBox textBox = new TextBox();
			textBox.Location = new Point(120, y);
			textBox.Size = new Size(140, 20);
			group.Controls.Add(label);
			group.Controls.Add(textBox);
			return textBox;
		}

		private void InitializeComponent()
		{
			GroupBox groupBoxStatic = new GroupBox();
			GroupBox groupBoxMLM = new GroupBox();
			this.SuspendLayout();
			// 
			// groupBoxStatic
			// 
			groupBoxStatic.Location = new Point(12, 12);
			groupBoxStatic.Size = new Size(275, 162);
			groupBoxStatic.Text = "Network Interface";
			this.checkBoxUseStaticIP = new CheckBox();
			this.checkBoxUseStaticIP.AutoSize = true;
			this.checkBoxUseStaticIP.Location = new Point(10, 20);
			this.checkBoxUseStaticIP.Name = "checkBoxUseStaticIP";
			this.checkBoxUseStaticIP.Text = "Use Static IP";
			this.checkBoxUseStaticIP.CheckedChanged += new EventHandler(this.checkBoxUseStaticIP_CheckedChanged);
			groupBoxStatic.Controls.Add(this.checkBoxUseStaticIP);
			this.textBoxIPAddress = AddRow(groupBoxStatic, "IP Address:", 1);
			this.textBoxSubnetMask = AddRow(groupBoxStatic, "Subnet Mask:", 2);
			this.textBoxGateway = AddRow(groupBoxStatic, "Gateway:", 3);
			this.textBoxDNS = AddRow(groupBoxStatic, "DNS IP Address:", 4);
			// 
			// groupBoxMLM
			// 
			groupBoxMLM.Location = new Point(12, 180);
			groupBoxMLM.Size = new Size(275, 162);
			groupBoxMLM.Text = "Multi-Loop Monitor";
			Label labelPingType = new Label();
			labelPingType.AutoSize = true;
			labelPingType.Location = new Point(10, 25);
			labelPingType.Text = "Ping Type:";
			groupBoxMLM.Controls.Add(labelPingType);
			this.comboBoxPingType = new ComboBox();
			this.comboBoxPingType.DropDownStyle = ComboBoxStyle.DropDownList;
			this.comboBoxPingType.Items.AddRange(new object[] { "Off", "TCP", "UDP" });
			this.comboBoxPingType.Location = new Point(120, 22);
			this.comboBoxPingType.Name = "comboBoxPingType";
			this.comboBoxPingType.Size = new Size(140, 21);
			groupBoxMLM.Controls.Add(this.comboBoxPingType);
			this.textBoxPingIPAddress = AddRow(groupBoxMLM, "IP Address:", 1);
			this.textBoxPingPort = AddRow(groupBoxMLM, "Port Number:", 2);
			this.textBoxPingTime = AddRow(groupBoxMLM, "Time (Seconds):", 3);
			this.textBoxHostName = AddRow(groupBoxMLM, "Host Name:", 4);
			// 
			// buttonOK
			// 
			this.buttonOK = new Button();
			this.buttonOK.Location = new Point(131, 352);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new Size(75, 23);
			this.buttonOK.Text = "OK";
			this.buttonOK.UseVisualStyleBackColor = true;
			this.buttonOK.Click += new EventHandler(this.buttonOK_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel = new Button();
			this.buttonCancel.DialogResult = DialogResult.Cancel;
			this.buttonCancel.Location = new Point(212, 352);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new Size(75, 23);
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			// 
			// NetworkConfigForm
			// 
			this.AcceptButton = this.buttonOK;
			this.CancelButton = this.buttonCancel;
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(299, 387);
			this.Controls.Add(groupBoxStatic);
			this.Controls.Add(groupBoxMLM);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "NetworkConfigForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Network Setup";
			this.Load += new EventHandler(this.NetworkConfigForm_Load);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
