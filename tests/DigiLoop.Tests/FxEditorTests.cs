/*
 * Checks the output and input FX editors of a DL210 with the recording transport. Values reported
 * by the amp reach the editor knobs, while knob changes and pastes go out as set frames. Reports
 * are fed through RxMessageParser and waited for with Receive, and menu items are clicked by
 * reading the editors' private fields through reflection. LoadControlValues is called directly to
 * point an editor at a channel without showing it.
 */
using System;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using FenviVio;
using MixerControls;
using Xunit;

namespace DigiLoop.Tests
{
    public class FxEditorTests
    {
        /// <summary>
        /// Hands frames to the receive path and waits until the receive thread has applied them.
        /// </summary>
        private static void Receive(MainForm form, Func<bool> applied, params string[] frames)
        {
            foreach (string frame in frames)
                form.RxMessageParser(frame);
            // Polls up to 100 times at 20 ms each, about two seconds, without pumping window
            // messages. The final check gives a readable failure on timeout.
            for (int i = 0; i < 100 && !applied(); i++)
                Thread.Sleep(20);
            Assert.True(applied(), "the reported values never arrived");
        }

        [Fact]
        public void OutputEditorShowsWhatTheAmpReportsAndSendsItBack()
        {
            var form = MainWindow.Create("DL210");
            try
            {
                var amp = MainWindow.Record(form);
                var editor = form.outputFxEditor;
                var stored = form.ampState.outputFxControls[1];
                // odly is the last frame handed over, so a nonzero delay is what the wait looks
                // for.
                Receive(form, () => stored.delay != 0,
                    "r2@oeqfb:125", "r2@oeqb:-60", "r2@oeqfmc:4000", "r2@oeqmc:35", "r2@oagcamt:60",
                    "r2@oagchld:25", "r2@oagcrate:30", "r2@ohpf:2", "r2@olpf:1", "r2@odly:10");

                // Opening channel 2 shows the stored values; each knob sends what was reported.
                editor.LoadControlValues(form.outputFxButtons[1], form.ampState.outputFxControls);
                var expected = new[] {
                    Tuple.Create((MixerControl)editor.eqFreqBaseKnob, 125), Tuple.Create((MixerControl)editor.eqGainBaseKnob, -60),
                    Tuple.Create((MixerControl)editor.eqFreqMetalCompKnob, 4000), Tuple.Create((MixerControl)editor.eqGainMetalCompKnob, 35),
                    Tuple.Create((MixerControl)editor.agcAmountKnob, 60), Tuple.Create((MixerControl)editor.agcHoldKnob, 25),
                    Tuple.Create((MixerControl)editor.agcRateKnob, 30), Tuple.Create((MixerControl)editor.delayKnob, 10),
                    Tuple.Create((MixerControl)editor.filterHighPassButton, 2), Tuple.Create((MixerControl)editor.filterLowPassButton, 1) };
                foreach (var pair in expected)
                    Assert.Equal(pair.Item2, pair.Item1.DeviceValue);
                // Loading stored values into the editor must not echo them to the amp; only
                // changes made afterwards send frames.
                Assert.Empty(amp.Frames);

                editor.eqGainBaseKnob.UserValue = "3";
                editor.delayKnob.UserValue = "20";
                // A user value of 3 goes out as 30, ten times larger, while the delay of 20 goes
                // out unchanged. Channel index 1 is sent as s2.
                Assert.Equal(new[] { "=s2@oeqb:30!", "=s2@odly:20!" }, amp.Frames);
            }
            finally
            {
                form.Close();
            }
        }

        private static void Click(Form editor, string item)
        {
            // GetField returns null for a wrong name, so a renamed menu item fails here with a
            // null reference.
            var field = editor.GetType().GetField(item, BindingFlags.NonPublic | BindingFlags.Instance);
            ((ToolStripMenuItem)field.GetValue(editor)).PerformClick();
        }

        [Fact]
        public void CopyOnOneInputAndPasteOnAnotherSendsAndKeepsTheSettings()
        {
            var form = MainWindow.Create("DL210");
            try
            {
                var amp = MainWindow.Record(form);
                var editor = form.inputFxEditor;

                // Before anything is copied the editor opens with nothing to paste.
                MainWindow.WhenShown(editor, () => Click(editor, "cmiPaste"));
                MainWindow.Click(form.inputFxButtons[0]);
                Assert.Empty(amp.Frames);

                var first = form.ampState.inputFxControls[0];
                first.eqGainMid1 = 240;
                first.compRatio = 400;
                first.inHpFilter = 3;

                // The values were written to ampState directly, so LoadControlValues is what puts
                // them into the editor before Copy.
                editor.LoadControlValues(form.inputFxButtons[0], form.ampState.inputFxControls);
                Click(editor, "cmiCopy");
                editor.LoadControlValues(form.inputFxButtons[1], form.ampState.inputFxControls);
                Click(editor, "cmiPaste");

                var second = form.ampState.inputFxControls[1];
                Assert.Equal(240, second.eqGainMid1);
                Assert.Equal(400, second.compRatio);
                Assert.Equal(3, second.inHpFilter);
                // Frame values differ from stored ones: eqGainMid1 240 goes out as 60 and
                // compRatio 400 as 40, while the filter value 3 is sent as stored.
                Assert.Contains("=s2@ieq1:60!", amp.Frames);
                Assert.Contains("=s2@icprat1:40!", amp.Frames);
                Assert.Contains("=s2@ihpf:3!", amp.Frames);
                // No channel 1 frame means copying sends nothing to the source channel.
                Assert.DoesNotContain(amp.Frames, f => f.StartsWith("=s1@"));

                // The trim editor's menu copies and pastes the FX settings of the input it shows.
                var trim = form.inputTrimEditor;
                form.ampState.inputFxControls[2].eqGainMid1 = -120;
                trim.LoadControlValues(form.inputTrimButtons[2], form.ampState.inputTrimValues, form.ampState.inputTrimTypes);
                Click(trim, "cmiCopy");
                trim.LoadControlValues(form.inputTrimButtons[3], form.ampState.inputTrimValues, form.ampState.inputTrimTypes);
                Click(trim, "cmiPaste");
                Assert.Equal(-120, form.ampState.inputFxControls[3].eqGainMid1);
                // -120 goes out as -30, the same quarter scale as the input editor's paste.
                Assert.Contains("=s4@ieq1:-30!", amp.Frames);
            }
            finally
            {
                form.Close();
            }
        }
    }
}
