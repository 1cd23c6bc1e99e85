using System;
using System.Windows.Forms;
using MixerControls;

namespace FenviVio
{
    public partial class MainForm : Form
    {
        private void tsbtCalibrate_Click(object sender, EventArgs e) { }
        private void tsbtLoopTest_Click(object sender, EventArgs e) { }
        private void ampStatusClicked(MixerControl sender, MouseEventArgs e) { }
        private void tsbtNetworkInfo_Click(object sender, EventArgs e) { }
        private void tsbtInfo_Click(object sender, EventArgs e) { }
        internal void GetVersion(char[] value, ref byte major, ref byte point) { }
        internal void GetNetworkVersion(char[] value, ref byte major, ref byte point, ref char type) { }
    }
}
