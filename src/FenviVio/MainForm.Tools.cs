using System;
using System.Windows.Forms;

namespace FenviVio
{
    public partial class MainForm : Form
    {
        private void tsPreset_Click(object sender, EventArgs e) { }
        private void tsZeroInputKnobs_Click(object sender, EventArgs e) { }
        private void tsZeroInputFaders_Click(object sender, EventArgs e) { }
        private void tsZeroOutputFaders_Click(object sender, EventArgs e) { }
        private void tsZeroAll_Click(object sender, EventArgs e) { }
        private void tsbtSave_Click(object sender, EventArgs e) { }
        private void tsbtOpen_Click(object sender, EventArgs e) { }
        private void tsbtResetAmp_Click(object sender, EventArgs e) { }
    }
}
