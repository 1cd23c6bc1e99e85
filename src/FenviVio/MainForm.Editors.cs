using System;
using System.Windows.Forms;
using MixerControls;

namespace FenviVio
{
    public partial class MainForm : Form
    {
        private void InputFxButtonClicked(MixerControl sender, MouseEventArgs e) { }
        private void OutputFxButtonClicked(MixerControl sender, MouseEventArgs e) { }
        private void InputTrimButtonClicked(MixerControl sender, MouseEventArgs e) { }
        private void tsbtPriority_Click(object sender, EventArgs e) { }
        internal void UpdatePriorityButtons() { }
    }
}
