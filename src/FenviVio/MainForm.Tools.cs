using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using MixerControls;

namespace FenviVio
{
    public partial class MainForm : Form
    {
        #region Presets and reset

        /// <summary>
        /// The user presets show the names the amp reported (prsname); the factory presets keep
        /// their own.
        /// </summary>
        private void tsbtPresets_DropDownOpening(object sender, EventArgs e)
        {
            tsUserPreset1.Text = userPreset1;
            tsUserPreset2.Text = userPreset2;
            tsUserPreset3.Text = userPreset3;
            tsUserPreset4.Text = userPreset4;
        }

        /// <summary>
        /// Recalls the chosen preset on the amp, user presets as 1..4 and factory presets as
        /// 5..7, then reads the amp's state so every control shows the recalled values.
        /// </summary>
        private void tsPreset_Click(object sender, EventArgs e)
        {
            ToolStripItem[] presets = { tsUserPreset1, tsUserPreset2, tsUserPreset3, tsUserPreset4,
                tsFactoryPreset1, tsFactoryPreset2, tsFactoryPreset3 };
            ampInterface.SetCommand("", "prsrecall", Array.IndexOf(presets, sender) + 1);
            RequestAmpState();
        }

        private void tsbtResetAmp_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show(this, "Reset the amplifier?", "Reset Amp", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) != DialogResult.OK)
                return;
            ampInterface.SetCommand("", "reset", 1);
            RequestAmpState();
        }

        /// <summary>
        /// Asks the amp for every value a preset, a reset or a connect can change, one channel per
        /// frame; ProcessRxMessage applies the replies to the controls and ampState. itype comes
        /// before igain because the gain reply is read by the trim type.
        /// </summary>
        internal void RequestAmpState()
        {
            string[] inputItems = { "iname", "ivol", "imute", "iphantom", "itype", "igain",
                "ieqfb", "ieqf1", "ieqft", "ieqb", "ieq1", "ieqt", "icpthr1", "icprat1", "icpatt1", "icprel1", "icpmak1", "ihpf" };
            string[] outputItems = { "oname", "ovol", "omute", "oeqfb", "oeqf1", "oeqft", "oeqb", "oeq1", "oeqt", "oeqfmc", "oeqmc",
                "oagchld", "oagcrate", "oagcamt", "ohpf", "olpf", "odly" };

            for (int i = 0; i < inputChannelCount; i++)
            {
                foreach (string item in inputItems)
                    ampInterface.GetCommand((i + 1).ToString("X"), item);
            }
            for (int o = 0; o < outputChannelCount; o++)
            {
                foreach (string item in outputItems)
                    ampInterface.GetCommand((o + 1).ToString("X"), item);
                // The send knobs are asked for the way they send: item oivol<input>, channel the
                // output.
                for (int i = 0; i < inputChannelCount; i++)
                    ampInterface.GetCommand((o + 1).ToString("X"), inputKnobs[i, o].ItemString);
            }
            ampInterface.GetCommand("", "loopmode");
            ampInterface.GetCommand("", "picontrol");
            ampInterface.GetCommand("", "pithresh");
            for (int p = 1; p <= 4; p++)
                ampInterface.GetCommand(p.ToString(), "prsname");
        }

        #endregion

        #region Zero

        /// <summary>
        /// Moves the controls to 0 dB; each change reaches the amp through ControlValueChanged.
        /// </summary>
        private void ZeroControls(IEnumerable<MixerControl> controls)
        {
            int zero = UserValueToIntDbFS("0");
            foreach (MixerControl control in controls)
                control.InternalValue = zero;
        }

        private void tsZeroInputKnobs_Click(object sender, EventArgs e)
        {
            ZeroControls(inputKnobs.Cast<MixerControl>());
        }

        private void tsZeroInputFaders_Click(object sender, EventArgs e)
        {
            ZeroControls(inputFaders);
        }

        private void tsZeroOutputFaders_Click(object sender, EventArgs e)
        {
            ZeroControls(outputFaders);
        }

        private void tsZeroAll_Click(object sender, EventArgs e)
        {
            ZeroControls(inputKnobs.Cast<MixerControl>().Concat(inputFaders).Concat(outputFaders));
        }

        #endregion

        #region Save and open a configuration

        private const string CONFIG_FILE_FILTER = "Configuration (*.cfg)|*.cfg|All files (*.*)|*.*";

        /// <summary>
        /// One number of the mixer's state in a configuration file: its key, and how it is read
        /// and set.
        /// </summary>
        private class ConfigValue
        {
            internal string Key;
            internal Func<int> Get;
            internal Action<int> Set;

            internal ConfigValue(string key, Func<int> get, Action<int> set)
            {
                Key = key;
                Get = get;
                Set = set;
            }
        }

        /// <summary>
        /// The first line of a configuration file; a file for another model is refused.
        /// </summary>
        private string ConfigHeader()
        {
            return "DigiLoop configuration " + appState.AmpModel;
        }

        /// <summary>
        /// Every number of the mixer's state, channels counted from 1, in the order Open applies
        /// them: stereo links before the faders they couple, and the window's controls before
        /// ampState, whose trim types overrule the ones the type buttons store.
        /// </summary>
        private List<ConfigValue> ConfigValues()
        {
            var values = new List<ConfigValue>();
            Action<string, MixerControl> control = (key, c) => values.Add(new ConfigValue(key, () => c.InternalValue, v => c.InternalValue = v));

            for (int p = 0; p < inputStereoButtons.Length; p++)
            {
                StereoButton button = inputStereoButtons[p];
                values.Add(new ConfigValue("istereo." + (p + 1), () => button.InternalValue,
                    v => { button.InternalValue = v; InputStereoButtonClicked(button, null); }));
            }
            for (int p = 0; p < outputStereoButtons.Length; p++)
            {
                StereoButton button = outputStereoButtons[p];
                values.Add(new ConfigValue("ostereo." + (p + 1), () => button.InternalValue,
                    v => { button.InternalValue = v; OutputStereoButtonClicked(button, null); }));
            }
            for (int i = 0; i < inputChannelCount; i++)
            {
                string n = "." + (i + 1);
                control("ivol" + n, inputFaders[i]);
                control("imute" + n, inputMuteButtons[i]);
                control("isolo" + n, inputSoloButtons[i]);
                control("iphantom" + n, input48vButtons[i]);
                control("itype" + n, inputTypeButtons[i]);
                for (int o = 0; o < outputChannelCount; o++)
                    control("oivol" + n + "." + (o + 1), inputKnobs[i, o]);
            }
            for (int o = 0; o < outputChannelCount; o++)
            {
                string n = "." + (o + 1);
                control("ovol" + n, outputFaders[o]);
                control("omute" + n, outputMuteButtons[o]);
                control("osolo" + n, outputSoloButtons[o]);
            }
            for (int m = 0; m < mainModeButtons.Length; m++)
            {
                // Only the lit mode button is set: lighting it switches the others off, and a lit
                // button can't be switched off on its own.
                PushButton button = mainModeButtons[m];
                values.Add(new ConfigValue("loopmode." + (m + 1), () => button.InternalValue,
                    v => { if (v == 1) button.InternalValue = 1; }));
            }

            FieldInfo[] fxFields = typeof(AmpState.FxControlValues).GetFields(BindingFlags.Instance | BindingFlags.NonPublic);
            for (int i = 0; i < inputChannelCount; i++)
            {
                AmpState.FxControlValues fx = ampState.inputFxControls[i];
                foreach (FieldInfo field in fxFields)
                    values.Add(new ConfigValue("ifx." + (i + 1) + "." + field.Name, () => (int)field.GetValue(fx), v => field.SetValue(fx, v)));
            }
            for (int o = 0; o < outputChannelCount; o++)
            {
                AmpState.FxControlValues fx = ampState.outputFxControls[o];
                foreach (FieldInfo field in fxFields)
                    values.Add(new ConfigValue("ofx." + (o + 1) + "." + field.Name, () => (int)field.GetValue(fx), v => field.SetValue(fx, v)));
            }
            for (int i = 0; i < inputChannelCount; i++)
            {
                int input = i;
                values.Add(new ConfigValue("itrimtype." + (i + 1), () => ampState.inputTrimTypes[input], v => ampState.inputTrimTypes[input] = v));
                values.Add(new ConfigValue("itrim." + (i + 1), () => ampState.inputTrimValues[input], v => ampState.inputTrimValues[input] = v));
            }
            values.Add(new ConfigValue("prichannel", () => ampState.inputPriorityChannel, v => ampState.inputPriorityChannel = v));
            values.Add(new ConfigValue("prithreshold", () => ampState.inputPriorityThreshold, v => ampState.inputPriorityThreshold = v));
            return values;
        }

        /// <summary>
        /// The channel name labels, by key.
        /// </summary>
        private Dictionary<string, MixerLabel> ConfigNames()
        {
            var names = new Dictionary<string, MixerLabel>();
            for (int i = 0; i < inputChannelCount; i++)
                names.Add("iname." + (i + 1), inputUserNames[i]);
            for (int o = 0; o < outputChannelCount; o++)
                names.Add("oname." + (o + 1), outputUserNames[o]);
            return names;
        }

        /// <summary>
        /// Writes the mixer's whole state as "key=value" lines after the header line.
        /// </summary>
        internal void SaveAmpState(string path)
        {
            var lines = new List<string> { ConfigHeader() };
            foreach (ConfigValue value in ConfigValues())
                lines.Add(value.Key + "=" + value.Get().ToString(CultureInfo.InvariantCulture));
            foreach (var name in ConfigNames())
                lines.Add(name.Key + "=" + name.Value.Name);
            File.WriteAllLines(path, lines);
        }

        /// <summary>
        /// Reads a file SaveAmpState wrote into the controls, whose changes go to the amp through
        /// ControlValueChanged, and into ampState, which is then sent too. The whole file is
        /// checked first, so a file that is not a configuration for this model changes nothing
        /// and gives false.
        /// </summary>
        internal bool LoadAmpState(string path)
        {
            string[] lines;
            try
            {
                lines = File.ReadAllLines(path);
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                return false;
            }
            if (lines.Length == 0 || lines[0] != ConfigHeader())
                return false;

            var file = new Dictionary<string, string>();
            for (int l = 1; l < lines.Length; l++)
            {
                // A name may hold '=', so only the first one splits.
                int split = lines[l].IndexOf('=');
                if (split < 0)
                    return false;
                file[lines[l].Substring(0, split)] = lines[l].Substring(split + 1);
            }

            List<ConfigValue> values = ConfigValues();
            int[] numbers = new int[values.Count];
            for (int v = 0; v < values.Count; v++)
            {
                string text;
                if (!file.TryGetValue(values[v].Key, out text) ||
                    !int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out numbers[v]))
                    return false;
            }
            Dictionary<string, MixerLabel> names = ConfigNames();
            if (!names.Keys.All(file.ContainsKey))
                return false;

            for (int v = 0; v < values.Count; v++)
                values[v].Set(numbers[v]);
            foreach (var name in names)
            {
                MixerLabel label = name.Value;
                if (label.Name == file[name.Key])
                    continue;
                label.Name = file[name.Key];
                ampInterface.SetCommand((label.Index + 1).ToString("X"), label.ItemString, label.Name);
            }
            SendAmpStateValues();
            UpdatePriorityButtons();
            // FX, trim and priority are sent without a control change, so the amp is told to keep
            // them here.
            AmpSavePending(null);
            return true;
        }

        /// <summary>
        /// Sends one value as the editor control sends it: the control's item, its device units,
        /// and the channel index + 1.
        /// </summary>
        private void SendEditorValue(MixerControl control, int index, int value)
        {
            ampInterface.SetCommand((index + 1).ToString("X"), control.ItemString, control.XlateToDeviceValue(value));
        }

        /// <summary>
        /// Sends ampState's FX, trim and priority values in the items and units their editors use.
        /// </summary>
        private void SendAmpStateValues()
        {
            // The FX editors send a channel's values as their own controls do.
            for (int i = 0; i < inputChannelCount; i++)
            {
                inputFxEditor.LoadControlValues(inputFxButtons[i], ampState.inputFxControls);
                inputFxEditor.SendAllValues();
            }
            for (int o = 0; o < outputChannelCount; o++)
            {
                outputFxEditor.LoadControlValues(outputFxButtons[o], ampState.outputFxControls);
                outputFxEditor.SendAllValues();
            }
            for (int i = 0; i < inputChannelCount; i++)
            {
                // A digital input's type goes with its type button, and it has no trim.
                if (inputChannelType[i] == eInputChannelTypes.Digital)
                    continue;
                ampInterface.SetCommand((i + 1).ToString("X"), "itype", ampState.inputTrimTypes[i]);
                // The trim editor picks the gain's scale by model and type, and shows its knob
                // only for types that have a gain.
                inputTrimEditor.LoadControlValues(inputTrimButtons[i], ampState.inputTrimValues, ampState.inputTrimTypes);
                if (inputTrimEditor.trimGainKnob.Visible)
                    SendEditorValue(inputTrimEditor.trimGainKnob, i, inputTrimEditor.trimGainKnob.InternalValue);
            }
            // Both priority buttons send the channel number as it is, and the priority controls
            // have index 0.
            SendEditorValue(priorityForm.priority210Button, 0, ampState.inputPriorityChannel);
            SendEditorValue(priorityForm.priorityThresholdKnob, 0, ampState.inputPriorityThreshold);
        }

        private void tsbtSave_Click(object sender, EventArgs e)
        {
            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                dialog.FileName = AmpStateFilename;
                dialog.Filter = CONFIG_FILE_FILTER;
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return;
                try
                {
                    SaveAmpState(dialog.FileName);
                }
                catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
                {
                    MessageBox.Show(this, ex.Message, "Save", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }

        private void tsbtOpen_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.FileName = AmpStateFilename;
                dialog.Filter = CONFIG_FILE_FILTER;
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return;
                if (!LoadAmpState(dialog.FileName))
                {
                    MessageBox.Show(this, string.Format("{0} is not a saved {1} configuration; nothing was changed.",
                        Path.GetFileName(dialog.FileName), appState.AmpModel), "Open", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }

        #endregion
    }
}
