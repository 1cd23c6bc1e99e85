using System.Collections.Generic;
using FenviVio;

namespace DigiLoop.Tests
{
    /// <summary>
    /// Records the frames the program sends, in the form CommPort writes them.
    /// </summary>
    internal class RecordingAmp : AmpInterface
    {
        internal readonly List<string> Frames = new List<string>();

        internal RecordingAmp(MainForm parent) : base(parent, parent.RxMessageParser) { }

        internal override bool IsOpen { get { return true; } }

        internal override void SetCommand(string channels, string item, int value)
        {
            SetCommand(channels, item, value.ToString());
        }

        internal override void SetCommand(string channels, string item, string value)
        {
            Frames.Add("=s" + channels + (channels != "" ? "@" : "") + item + ":" + value + "!");
        }

        internal override void GetCommand(string channels, string item)
        {
            Frames.Add("=g" + channels + (channels != "" ? "@" : "") + item + "!");
        }

        protected override void StateProcessor() { }
    }

    internal static class MainWindow
    {
        /// <summary>
        /// Creates and shows the main window as Program does, for the given model, kept in
        /// memory only. Closing it runs the program's own shutdown.
        /// </summary>
        internal static MainForm Create(string model)
        {
            DigiLoop.Properties.Settings.Default.AmpModel = model;
            DigiLoop.Properties.Settings.Default.Autoconnect = false;
            MainForm form = new MainForm();
            form.Show();
            return form;
        }

        /// <summary>
        /// Swaps the idle serial transport for a recorder.
        /// </summary>
        internal static RecordingAmp Record(MainForm form)
        {
            form.ampInterface.Dispose();
            RecordingAmp amp = new RecordingAmp(form);
            form.ampInterface = amp;
            MixerControls.MixerControl.MixerAmpInterface = amp;
            return amp;
        }
    }
}
