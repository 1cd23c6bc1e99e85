using System;
using System.Windows.Forms;

namespace FenviVio
{
    public partial class MainForm : Form
    {
        private void tsbtSettins_Click(object sender, EventArgs e) { throw new NotImplementedException(); }
        private void tsbtAmp_Click(object sender, EventArgs e) { throw new NotImplementedException(); }
        internal void Amp_Disconnect() { throw new NotImplementedException(); }
    }
}
