using System;
using System.Windows.Forms;
using MixerControls;

namespace FenviVio
{
    public partial class MainForm : Form
    {
        internal void ControlValueChanged(MixerControl sender) { }
        internal void AmpSavePending(MixerControl sender) { }
        private void ampSavePendingTimer_Tick(object sender, EventArgs e) { }
        internal void LaunchValueEntryForm(MixerControl sender, MouseEventArgs e) { }
        private void InputSoloValueChanged(MixerControl sender) { }
        private void InputStereoButtonClicked(MixerControl sender, MouseEventArgs e) { }
        private void InputTypeValueChanged(MixerControl sender) { }
        private void InputNameChanged(MixerControl sender) { }
        private void InputNameClicked(MixerControl sender, MouseEventArgs e) { }
        private void OutputMuteValueChanged(MixerControl sender) { }
        private void OutputSoloValueChanged(MixerControl sender) { }
        private void OutputStereoButtonClicked(MixerControl sender, MouseEventArgs e) { }
        private void OutputNameChanged(MixerControl sender) { }
        private void OutputNameClicked(MixerControl sender, MouseEventArgs e) { }
        private void MainModeChanged(MixerControl sender) { }
        internal int DeviceValueToVu(int value) { return 0; }
        internal string MainVuInternalToUserValue(int value) { return value.ToString(); }
        internal int UserValueToMainVuInternal(string value) { return 0; }
        internal int DeviceValueToMainVuInternal(int value) { return 0; }
    }
}
