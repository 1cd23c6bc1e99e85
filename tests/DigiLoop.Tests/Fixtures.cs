using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using FenviVio;

namespace DigiLoop.Tests
{
    /// <summary>
    /// Records the frames the program sends, in the form CommPort writes them, from any thread.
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
            lock (Frames) Frames.Add("=s" + channels + (channels != "" ? "@" : "") + item + ":" + value + "!");
        }

        internal override void GetCommand(string channels, string item)
        {
            lock (Frames) Frames.Add("=g" + channels + (channels != "" ? "@" : "") + item + "!");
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
            // As under Application.Run, so awaits in handlers come back to the UI thread.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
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

        /// <summary>
        /// Runs the window's messages until the condition holds or the time is up.
        /// </summary>
        internal static bool WaitFor(Func<bool> condition, int timeoutMs = 8000)
        {
            var clock = Stopwatch.StartNew();
            while (!condition())
            {
                if (clock.ElapsedMilliseconds > timeoutMs)
                    return false;
                Application.DoEvents();
                Thread.Sleep(10);
            }
            return true;
        }

        /// <summary>
        /// A left press and release on the control's centre, as the canvas delivers them.
        /// </summary>
        internal static void Click(MixerControls.MixerControl control)
        {
            var p = new System.Drawing.Point(control.Boundary.X + control.Boundary.Width / 2, control.Boundary.Y + control.Boundary.Height / 2);
            var e = new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0);
            control.OnMouseDown(p, e);
            control.OnMouseUp(p, e);
        }

        /// <summary>
        /// Runs edit once the modal dialog is up, then closes it so ShowDialog returns.
        /// </summary>
        internal static void WhenShown(Form dialog, Action edit)
        {
            dialog.VisibleChanged += (s, e) =>
            {
                if (dialog.Visible)
                    dialog.BeginInvoke((MethodInvoker)delegate { try { edit(); } finally { dialog.Close(); } });
            };
        }
    }
}
