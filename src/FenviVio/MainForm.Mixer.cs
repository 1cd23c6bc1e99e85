using System;
using System.Drawing;
using System.Windows.Forms;
using MixerControls;

namespace FenviVio
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Sends a changed control to the amp, unless the change came from the amp or an editor
        /// load (suppressOutgoingCommMessages raised) or the control has no item.
        /// </summary>
        internal void ControlValueChanged(MixerControl sender)
        {
            SetStatusLabel("stsControlName", sender.Name, Color.HotPink);
            SetStatusLabel("stsControlValue", sender.ToString(), Color.HotPink);

            if (suppressOutgoingCommMessages > 0 || sender.ItemString == "")
                return;

            // The channel is Index + 1 in hex, so index 9 is "A".
            ampInterface.SetCommand((sender.Index + 1).ToString("X"), sender.ItemString, sender.DeviceValue);
        }

        /// <summary>
        /// Starts or restarts the pending period after which the amp is told to keep its
        /// settings. Changes that come from the amp don't start it.
        /// </summary>
        internal void AmpSavePending(MixerControl sender)
        {
            if (suppressOutgoingCommMessages > 0)
                return;

            Extensions.Extensions.Invoke(this, f =>
            {
                ampSavePendingTimer.Stop();
                ampSavePendingTimer.Interval = AmpSavePendingTime;
                ampSavePendingTimer.Start();
                SetStatusLabel("stsSavePendingStatus", "Save Pending", Color.Yellow);
            });
        }

        private void ampSavePendingTimer_Tick(object sender, EventArgs e)
        {
            ampSavePendingTimer.Stop();
            ampInterface.SetCommand("", "save", 1);
            SetStatusLabel("stsSavePendingStatus", "", Color.Gainsboro);
        }

        /// <summary>
        /// A small entry box at the mouse: Enter hands the text to the control's UserValue, so
        /// the control's own translation and its message for invalid text apply; Escape cancels.
        /// </summary>
        internal void LaunchValueEntryForm(MixerControl sender, MouseEventArgs e)
        {
            string text = EnterText(sender.Name, sender.UserValue);
            if (text != null)
                sender.UserValue = text;
        }

        /// <summary>
        /// Shows a one-line entry box titled with the control's name; returns null when
        /// cancelled.
        /// </summary>
        private string EnterText(string title, string text)
        {
            using (Form entry = new Form())
            {
                TextBox box = new TextBox();
                box.Text = text;
                box.Dock = DockStyle.Fill;
                entry.Controls.Add(box);
                entry.Text = title;
                entry.FormBorderStyle = FormBorderStyle.FixedToolWindow;
                entry.StartPosition = FormStartPosition.Manual;
                entry.ClientSize = new Size(160, box.PreferredHeight);
                entry.Location = new Point(Cursor.Position.X - 80, Cursor.Position.Y - 10);
                entry.KeyPreview = true;
                entry.KeyDown += (s, k) =>
                {
                    if (k.KeyCode == Keys.Enter)
                        entry.DialogResult = DialogResult.OK;
                    else if (k.KeyCode == Keys.Escape)
                        entry.DialogResult = DialogResult.Cancel;
                };
                return entry.ShowDialog(this) == DialogResult.OK ? box.Text : null;
            }
        }

        #region Solo, mute, stereo and type buttons

        /// <summary>
        /// While any input is soloed, the others are muted on the amp and their strips switched
        /// off; when no solo is left, each input gets its own mute back.
        /// </summary>
        private void InputSoloValueChanged(MixerControl sender)
        {
            bool anySolo = Array.Exists(inputSoloButtons, b => b.InternalValue == 1);
            for (int i = 0; i < inputChannelCount; i++)
            {
                bool heard = !anySolo || inputSoloButtons[i].InternalValue == 1;
                InputChannelControl(i, heard);
                ampInterface.SetCommand((i + 1).ToString("X"), "imute", heard ? inputMuteButtons[i].DeviceValue : 1);
            }
        }

        /// <summary>
        /// The same as the input solo, for the outputs.
        /// </summary>
        private void OutputSoloValueChanged(MixerControl sender)
        {
            bool anySolo = Array.Exists(outputSoloButtons, b => b.InternalValue == 1);
            for (int i = 0; i < outputChannelCount; i++)
            {
                bool heard = !anySolo || outputSoloButtons[i].InternalValue == 1;
                outputFaders[i].Enabled = heard;
                outputMuteButtons[i].Enabled = heard;
                outputFxButtons[i].Enabled = heard;
                ampInterface.SetCommand((i + 1).ToString("X"), "omute", heard ? outputMuteButtons[i].DeviceValue : 1);
            }
        }

        /// <summary>
        /// A linked output pair mutes together.
        /// </summary>
        private void OutputMuteValueChanged(MixerControl sender)
        {
            OutputFader fader = outputFaders[sender.Index];
            if (fader.StereoLink && fader.StereoBuddy != null)
                outputMuteButtons[fader.StereoBuddy.Index].InternalValue = sender.InternalValue;
        }

        private void InputStereoButtonClicked(MixerControl sender, MouseEventArgs e)
        {
            StereoButton button = (StereoButton)sender;
            button.LeftFader.StereoLink = button.InternalValue == 1;
            button.RightFader.StereoLink = button.InternalValue == 1;
        }

        private void OutputStereoButtonClicked(MixerControl sender, MouseEventArgs e)
        {
            StereoButton button = (StereoButton)sender;
            button.TopFader.StereoLink = button.InternalValue == 1;
            button.BottomFader.StereoLink = button.InternalValue == 1;
        }

        /// <summary>
        /// Keeps the trim type in step with the type button. A mic input shows its 48V button
        /// only while it is set to MIC; the AES/Dante switch of DL210 serves both digital inputs.
        /// </summary>
        private void InputTypeValueChanged(MixerControl sender)
        {
            if (suppressOutgoingCommMessages == 0)
                ampState.inputTrimTypes[sender.Index] = sender.InternalValue;
            if (inputChannelType[sender.Index] == eInputChannelTypes.Mic)
            {
                input48vButtons[sender.Index].Visible = sender.InternalValue == 0;
            }
            else if (inputChannelType[sender.Index] == eInputChannelTypes.Digital)
            {
                for (int i = 0; i < inputChannelCount; i++)
                {
                    if (inputChannelType[i] == eInputChannelTypes.Digital)
                        inputTypeButtons[i].InternalValue = sender.InternalValue;
                }
            }
        }

        /// <summary>
        /// One loop mode at a time, sent as "loopmode" in the numbering ProcessRxMessage reads
        /// back: button b is b + 1, except the Single Loop button of Basic and DL207, which is 0.
        /// In Phased Array, Loop B follows Loop A and shows the slave message; in Single Loop,
        /// Loop B's strip is hidden.
        /// </summary>
        private void MainModeChanged(MixerControl sender)
        {
            if (mainModeChReentrant >= 0)
                return;

            mainModeChReentrant = sender.Index;
            if (sender.InternalValue == 1)
            {
                foreach (PushButton button in mainModeButtons)
                {
                    if (button != sender)
                        button.InternalValue = 0;
                }
            }
            else if (!Array.Exists(mainModeButtons, b => b.InternalValue == 1))
            {
                // The mode in use can't be switched off, only replaced.
                sender.InternalValue = 1;
            }
            mainModeChReentrant = -1;

            int mode = Array.FindIndex(mainModeButtons, b => b.InternalValue == 1);
            bool singleLoop = mode == 2 && appState.AmpModel != AppState.eAmpModel.DL210 && appState.AmpModel != AppState.eAmpModel.DL210_20;
            if (outputChannelCount > 1 && outputChannelType[1] == eOutputChannelTypes.Loop)
            {
                outputFaders[1].Visible = !singleLoop;
                outputVuMeters[1].Visible = !singleLoop;
                outputMuteButtons[1].Visible = !singleLoop;
                outputSoloButtons[1].Visible = !singleLoop;
                outputFxButtons[1].Visible = !singleLoop;
                outputFaders[1].Enabled = mode != 1;
                outputMuteButtons[1].Enabled = mode != 1;
                outputUserNames[1].Visible = mode != 1;
                outputSlaveMessage.Visible = mode == 1;
                for (int input = 0; input < inputChannelCount; input++)
                    inputKnobs[input, 1].Visible = !singleLoop;
            }

            if (suppressOutgoingCommMessages > 0 || sender.InternalValue != 1)
                return;

            int value = sender.Index + 1;
            if (sender.Index == 2 && (appState.AmpModel == AppState.eAmpModel.Basic || appState.AmpModel == AppState.eAmpModel.DL207))
                value = 0;
            ampInterface.SetCommand("", "loopmode", value);
        }

        #endregion

        #region Channel names

        private void InputNameClicked(MixerControl sender, MouseEventArgs e)
        {
            string name = EnterText("Input " + (sender.Index + 1), sender.Name);
            if (name == null)
                return;
            sender.Name = name;
            ampInterface.SetCommand((sender.Index + 1).ToString("X"), "iname", name);
        }

        private void OutputNameClicked(MixerControl sender, MouseEventArgs e)
        {
            string name = EnterText("Output " + (sender.Index + 1), sender.Name);
            if (name == null)
                return;
            sender.Name = name;
            ampInterface.SetCommand((sender.Index + 1).ToString("X"), "oname", name);
        }

        /// <summary>
        /// The input's controls carry its name, so the status bar and the editor titles show it.
        /// </summary>
        private void InputNameChanged(MixerControl sender)
        {
            int i = sender.Index;
            inputFaders[i].Name = sender.Name;
            inputMuteButtons[i].Name = sender.Name + " Mute";
            inputSoloButtons[i].Name = sender.Name + " Solo";
            input48vButtons[i].Name = sender.Name + " 48V";
            inputTypeButtons[i].Name = sender.Name + " Type";
            inputFxButtons[i].Name = sender.Name;
            inputTrimButtons[i].Name = sender.Name;
            inputVuMeters[i].Name = sender.Name;
            for (int o = 0; o < outputChannelCount; o++)
                inputKnobs[i, o].Name = sender.Name + " > " + outputUserNames[o].Name;
        }

        private void OutputNameChanged(MixerControl sender)
        {
            int o = sender.Index;
            outputFaders[o].Name = sender.Name;
            outputMuteButtons[o].Name = sender.Name + " Mute";
            outputSoloButtons[o].Name = sender.Name + " Solo";
            outputFxButtons[o].Name = sender.Name;
            outputVuMeters[o].Name = sender.Name;
            for (int i = 0; i < inputChannelCount; i++)
                inputKnobs[i, o].Name = inputUserNames[i].Name + " > " + sender.Name;
        }

        #endregion

        #region Meter translations

        /// <summary>
        /// A meter level arrives as one hex digit: 0 is silence, F is 0 dBFS and each step below
        /// is 3 dB. The result is on the faders' 0..1000 scale.
        /// </summary>
        internal int DeviceValueToVu(int value)
        {
            int level = HexToInt((char)value);
            if (level <= 0)
                return 0;
            return UserValueToIntDbFS(((level - 15) * 3).ToString());
        }

        /// <summary>
        /// The main meters show 24 bars of 2 dB each, from -36 dB at bar 0 to +12 dB at the top.
        /// </summary>
        internal string MainVuInternalToUserValue(int value)
        {
            return (value * 2 - 36).ToString();
        }

        internal int UserValueToMainVuInternal(string value)
        {
            return (int)Math.Round((Convert.ToDouble(value) + 36) / 2);
        }

        /// <summary>
        /// The main meter's hex digit spread over its 24 bars.
        /// </summary>
        internal int DeviceValueToMainVuInternal(int value)
        {
            int level = HexToInt((char)value);
            return level <= 0 ? 0 : level * 24 / 15;
        }

        #endregion
    }
}
