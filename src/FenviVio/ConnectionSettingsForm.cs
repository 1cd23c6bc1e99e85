using System;
using System.Drawing;
using System.IO.Ports;
using System.Windows.Forms;

namespace FenviVio
{
    /// <summary>
    /// The Settings dialog: how the program reaches the amp, a serial port or USB. The port is
    /// picked from the ports the system lists or typed, since some (a device path, for instance)
    /// are not listed.
    /// </summary>
    internal class ConnectionSettingsForm : Form
    {
        private RadioButton rbSerial = new RadioButton();
        private RadioButton rbUsb = new RadioButton();
        private ComboBox cbPort = new ComboBox();

        internal string PortName { get { return cbPort.Text.Trim(); } }
        internal bool UseUsb { get { return rbUsb.Checked; } }

        internal ConnectionSettingsForm(string portName, bool useUsb)
        {
            Text = "Connection Settings";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(340, 120);

            rbSerial.Text = "Serial port";
            rbSerial.Location = new Point(12, 14);
            rbSerial.AutoSize = true;
            cbPort.Location = new Point(130, 12);
            cbPort.Width = 198;
            cbPort.DropDownStyle = ComboBoxStyle.DropDown;
            cbPort.Items.AddRange(SerialPort.GetPortNames());
            cbPort.Text = portName;
            rbUsb.Text = "USB";
            rbUsb.Location = new Point(12, 46);
            rbUsb.AutoSize = true;
            // The port only matters for the serial link.
            rbSerial.CheckedChanged += (s, e) => cbPort.Enabled = rbSerial.Checked;
            rbSerial.Checked = !useUsb;
            rbUsb.Checked = useUsb;
            cbPort.Enabled = !useUsb;

            var btOk = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(172, 84) };
            var btCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(253, 84) };
            AcceptButton = btOk;
            CancelButton = btCancel;
            Controls.AddRange(new Control[] { rbSerial, cbPort, rbUsb, btOk, btCancel });
        }
    }
}
