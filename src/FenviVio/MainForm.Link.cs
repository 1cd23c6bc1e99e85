using System;
using System.Drawing;
using System.Windows.Forms;

namespace FenviVio
{
    public partial class MainForm : Form
    {
        internal const int COMM_BAUD = 115200;

        /// <summary>
        /// The transport the settings ask for, idle until a connect. Without the Windows HID
        /// libraries USB can't be had, and the serial port is used instead.
        /// </summary>
        private AmpInterface CreateAmpInterface()
        {
            if (appState.UseUsb)
            {
                try
                {
                    return new Usb(this, RxMessageParser);
                }
                catch (DllNotFoundException)
                {
                    Console.WriteLine("USB is not available on this system; using the serial port.");
                }
            }
            return new CommPort(this, RxMessageParser, COMM_BAUD);
        }

        private void tsbtSettins_Click(object sender, EventArgs e) { throw new NotImplementedException(); }
        private void tsbtAmp_Click(object sender, EventArgs e) { throw new NotImplementedException(); }
        internal void Amp_Disconnect() { throw new NotImplementedException(); }
    }
}
