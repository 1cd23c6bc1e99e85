using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using MixerControls;

namespace FenviVio
{
    public partial class MainForm : Form
    {
        // The network items ProcessRxMessage stores into NetworkInfo.
        private static readonly string[] networkInfoItems =
        {
            "netusestaticip", "netip", "netsubm", "netgw", "netdns",
            "netasgip", "netasgsubm", "netasggw", "netasgdns", "netmacaddr",
            "nspingip", "nspingport", "nspingprotocol", "nspinginterval", "nspinghostname",
            "dntasgip", "dntasgsubm", "dntasggw", "dntmacaddr", "dntname", "dntdefaultname"
        };

        // The version items ProcessRxMessage stores into AboutBoxDialog.
        private static readonly string[] versionItems = { "verboot", "vercpu", "verdsp1", "verdsp2", "vernet" };

        // NetworkInfoForm copies its properties into its boxes only when it loads, so the replies
        // to the network items are given this long to arrive before it is shown.
        internal const int NETWORK_REPLY_WAIT_MS = 500;

        // The test result code the status box shows as "Test In Progress" (4 or 5).
        internal const int LOOP_TEST_IN_PROGRESS = 4;

        private void tsbtCalibrate_Click(object sender, EventArgs e)
        {
            // The form is made once and shown modally each time: closing a modal form only hides
            // it. Its VisibleChanged starts the tone generator, and on hiding turns it off and
            // keeps the levels. The current readouts come from the loopcur replies.
            loopCurrentTimer.Start();
            try
            {
                calibrationForm.ShowDialog(this);
            }
            finally
            {
                loopCurrentTimer.Stop();
            }
        }

        private void tsbtLoopTest_Click(object sender, EventArgs e)
        {
            // Without a link no test starts, and the status box would stay at "Test In Progress".
            if (!ampInterface.IsOpen)
                return;

            // ampStatusTimer_Tick asks for results until one arrives, then once for the
            // impedances. Until then the status box shows the test as in progress.
            LoopTestResultReceived = false;
            ReadImpedanceValues = true;
            LoopAImpedanceReceived = false;
            LoopBImpedanceReceived = false;

            // The same loops ampStatusTimer_Tick asks results for: loop 1 and, except on DL205,
            // the next output of type Loop.
            ampLoopATestResult = LOOP_TEST_IN_PROGRESS;
            ampInterface.SetCommand("1", LoopTestType, 1);
            if (appState.AmpModel != AppState.eAmpModel.DL205)
            {
                for (int c = 1; c < outputChannelCount; c++)
                {
                    if (outputChannelType[c] == eOutputChannelTypes.Loop)
                    {
                        ampLoopBTestResult = LOOP_TEST_IN_PROGRESS;
                        ampInterface.SetCommand((c + 1).ToString(), LoopTestType, 1);
                        break;
                    }
                }
            }
            ampStatus();
            ampStatusTimer.Start();
        }

        private void ampStatusClicked(MixerControl sender, MouseEventArgs e)
        {
            // AmpStatusForm reads the values once when it loads, so each click gets a new one.
            using (AmpStatusForm statusForm = new AmpStatusForm(this))
            {
                statusForm.ShowDialog(this);
            }
        }

        private async void tsbtNetworkInfo_Click(object sender, EventArgs e)
        {
            foreach (string item in networkInfoItems)
            {
                ampInterface.GetCommand("", item);
            }
            // The window stays live while the replies come in; the button is off meanwhile so a
            // second click can't show the form twice.
            tsbtNetworkInfo.Enabled = false;
            try
            {
                if (ampInterface.IsOpen)
                {
                    await Task.Delay(NETWORK_REPLY_WAIT_MS);
                }
                if (!IsDisposed)
                {
                    NetworkInfo.ShowDialog(this);
                }
            }
            finally
            {
                tsbtNetworkInfo.Enabled = true;
            }
        }

        private void tsbtInfo_Click(object sender, EventArgs e)
        {
            // The About box shows each version as its reply arrives, so it opens right away.
            foreach (string item in versionItems)
            {
                ampInterface.GetCommand("", item);
            }
            AboutBoxDialog.ShowDialog(this);
        }

        /// <summary>
        /// Reads a version the amp sends as "major.point", e.g. "2.14" gives 2 and 14. Text that
        /// does not read that way leaves both as they were.
        /// </summary>
        internal void GetVersion(char[] value, ref byte major, ref byte point)
        {
            string[] parts = new string(value).Trim().Split('.');
            byte m, pt;
            if (parts.Length == 2 && byte.TryParse(parts[0], out m) && byte.TryParse(parts[1], out pt))
            {
                major = m;
                point = pt;
            }
        }

        /// <summary>
        /// Reads the network module's version, which the amp sends after a letter naming the
        /// module's type, e.g. "D3.05" gives type 'D', 3 and 5. Without the letter only the
        /// version is read and the type is left as it was.
        /// </summary>
        internal void GetNetworkVersion(char[] value, ref byte major, ref byte point, ref char type)
        {
            if (value.Length > 0 && char.IsLetter(value[0]))
            {
                type = value[0];
                GetVersion(new string(value, 1, value.Length - 1).ToCharArray(), ref major, ref point);
            }
            else
            {
                GetVersion(value, ref major, ref point);
            }
        }
    }
}
