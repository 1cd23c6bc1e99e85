using System;
using System.Windows.Forms;
using MixerControls;

namespace FenviVio
{
    public partial class MainForm : Form
    {
        private void InputFxButtonClicked(MixerControl sender, MouseEventArgs e)
        {
            OpenChannelEditor(inputFxEditor, sender,
                () => inputFxEditor.LoadControlValues(sender, ampState.inputFxControls),
                () => inputFxEditor.SaveControlValues(sender, ampState.inputFxControls));
        }

        private void OutputFxButtonClicked(MixerControl sender, MouseEventArgs e)
        {
            OpenChannelEditor(outputFxEditor, sender,
                () => outputFxEditor.LoadControlValues(sender, ampState.outputFxControls),
                () => outputFxEditor.SaveControlValues(sender, ampState.outputFxControls));
        }

        private void InputTrimButtonClicked(MixerControl sender, MouseEventArgs e)
        {
            OpenChannelEditor(inputTrimEditor, sender,
                () => inputTrimEditor.LoadControlValues(sender, ampState.inputTrimValues, ampState.inputTrimTypes),
                () => inputTrimEditor.SaveControlValues(sender, ampState.inputTrimValues, ampState.inputTrimTypes));
        }

        /// <summary>
        /// The FX and trim buttons are toggles whose click event fires after the toggle, so the
        /// editor opens on 1 and the button is put back to 0 to act as a momentary launcher. The
        /// button's Name is the channel's user name and its Index the channel the editor loads.
        /// </summary>
        private void OpenChannelEditor(Form editor, MixerControl sender, Action load, Action save)
        {
            if (sender.InternalValue != 1)
            {
                return;
            }
            editor.Location = LocateChildWindow(editor, sender, pbMain);
            editor.Text = sender.Name;
            load();
            // ShowDialog blocks until the editor closes; the edits are stored only then.
            editor.ShowDialog();
            save();
            sender.InternalValue = 0;
        }

        private void tsbtPriority_Click(object sender, EventArgs e)
        {
            priorityForm.LoadControlValues(ampState.inputPriorityChannel, ampState.inputPriorityThreshold);
            // Modal so the single PriorityForm is hidden, not disposed, on close; its
            // StartPosition centres it on this owner.
            priorityForm.ShowDialog(this);
            priorityForm.SaveControlValues(ref ampState.inputPriorityChannel, ref ampState.inputPriorityThreshold);
            UpdatePriorityButtons();
        }

        /// <summary>
        /// The priority form lists Off and then the inputs in channel order, so channel c lights
        /// input c - 1 and 0 lights none. While the form is open ProcessRxMessage keeps the
        /// channel in the form, not in ampState, so it is read from there.
        /// </summary>
        internal void UpdatePriorityButtons()
        {
            int channel = ampState.inputPriorityChannel;
            if (priorityForm.Displayed())
            {
                int threshold = ampState.inputPriorityThreshold;
                priorityForm.SaveControlValues(ref channel, ref threshold);
            }
            for (int i = 0; i < inputPriorityButtons.Length; i++)
            {
                inputPriorityButtons[i].InternalValue = (i == channel - 1) ? 1 : 0;
            }
        }
    }
}
