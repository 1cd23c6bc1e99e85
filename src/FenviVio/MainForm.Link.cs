using System;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace FenviVio
{
    public partial class MainForm : Form
    {
        internal const int COMM_BAUD = 115200;

        // The amp's USB HID identity. Its controller is an STM32 (see Usb.cs), which presents
        // ST's vendor ID and custom HID product ID.
        internal const uint USB_VENDOR_ID = 0x0483;
        internal const uint USB_PRODUCT_ID = 0x5750;

        // How long a connect waits for the link to open, and then for the amp to name its model.
        internal const int LINK_OPEN_TIMEOUT_MS = 3000;
        internal const int MODEL_REPLY_TIMEOUT_MS = 2000;

        // Set while a connect waits for the link and the model, so a second click can't start
        // another one.
        private bool ampConnecting = false;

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

        private void tsbtSettins_Click(object sender, EventArgs e)
        {
            using (var dialog = new ConnectionSettingsForm(appState.PortName, appState.UseUsb))
            {
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return;

                bool transportChanged = dialog.UseUsb != appState.UseUsb;
                appState.PortName = dialog.PortName;
                appState.UseUsb = dialog.UseUsb;
                appState.Save();

                if (transportChanged)
                {
                    // Dispose closes an open link without reporting through the window, so the
                    // window is set to closed here.
                    StopAmpTimers();
                    ampInterface.Dispose();
                    tsbtAmp.Image = null;
                    SetStatusLabel("stsCommStatus", "Closed", Color.Gainsboro);
                    ampInterface = CreateAmpInterface();
                    MixerControls.MixerControl.MixerAmpInterface = ampInterface;
                }
            }
        }

        private async void tsbtAmp_Click(object sender, EventArgs e)
        {
            if (ampConnecting)
                return;

            if (ampInterface.IsOpen)
            {
                Amp_Disconnect();
                return;
            }

            // The constructor's autoconnect clicks before the window exists, and the transport
            // reports through the window's status strip, so that connect waits until it is shown.
            if (!IsHandleCreated)
            {
                Shown += (s, a) => tsbtAmp.PerformClick();
                return;
            }

            if (!OpenLink())
                return;

            ampConnecting = true;
            try
            {
                // The transport opens the link on its own thread; the UI goes on meanwhile.
                AmpInterface link = ampInterface;
                bool open = await Task.Run(() => SpinWait.SpinUntil(() => link.IsOpen, LINK_OPEN_TIMEOUT_MS));
                if (IsDisposed)
                    return;
                if (!open)
                {
                    // Forgets the port, so the next click tries it afresh.
                    Amp_Disconnect();
                    return;
                }

                // The reply is stored by ProcessRxMessage on the receive thread.
                AmpModelResponse = null;
                ampInterface.GetCommand("", "model");
                if (await Task.Run(() => SpinWait.SpinUntil(() => AmpModelResponse != null, MODEL_REPLY_TIMEOUT_MS)) && !IsDisposed)
                {
                    // The amp's text reads like the model names, with "DL210 2.0" for DL210_20 as
                    // in the title bar.
                    AppState.eAmpModel model;
                    if (Enum.TryParse(AmpModelResponse.Trim().Replace(" 2.0", "_20"), out model) &&
                        Enum.IsDefined(typeof(AppState.eAmpModel), model) && model != appState.AmpModel)
                    {
                        // The window is built for one model's channels. The new model is kept and
                        // the program starts again; its constructor connects by itself. Closing
                        // the window disposes the transport, which closes the port first.
                        appState.AmpModel = model;
                        appState.Autoconnect = true;
                        appState.Save();
                        StopAmpTimers();
                        Application.Restart();
                        return;
                    }
                }
                if (IsDisposed)
                    return;

                tsbtAmp.Image = ampConnectedState;
                foreach (string item in versionItems.Concat(networkInfoItems))
                {
                    ampInterface.GetCommand("", item);
                }
                ampInterface.GetCommand("", "ocal");
                RequestAmpState();
                // One poll now for the status box, then the timer keeps it current.
                ampStatusTimer_Tick(this, EventArgs.Empty);
                ampStatusTimer.Start();
            }
            finally
            {
                ampConnecting = false;
            }
        }

        /// <summary>
        /// Points the transport at the chosen port or device, which makes it open the link. False
        /// when there is nothing to open; the status label then says why.
        /// </summary>
        private bool OpenLink()
        {
            if (ampInterface is Usb)
            {
                ((Usb)ampInterface).UsbParams = new UsbParameters(USB_VENDOR_ID, USB_PRODUCT_ID);
                return true;
            }

            string port = appState.PortName;
            if (port == "")
            {
                SetStatusLabel("stsCommStatus", "No port chosen  Closed", Color.Gainsboro);
                return false;
            }
            ((CommPort)ampInterface).PortName = port;
            return true;
        }

        private void StopAmpTimers()
        {
            ampStatusTimer.Stop();
            loopCurrentTimer.Stop();
            ampSavePendingTimer.Stop();
            // A pending save is dropped with its timer.
            SetStatusLabel("stsSavePendingStatus", "", Color.Gainsboro);
        }

        /// <summary>
        /// Stops the polls and closes the link; the transport reports the closed state.
        /// </summary>
        internal void Amp_Disconnect()
        {
            StopAmpTimers();
            if (ampInterface is Usb)
            {
                ((Usb)ampInterface).UsbParams = null;
            }
            else
            {
                ((CommPort)ampInterface).PortName = "";
            }
            tsbtAmp.Image = null;
        }
    }
}
