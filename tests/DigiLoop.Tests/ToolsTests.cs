/*
 * Exercises the Tools menu and the amp state file. The zero commands move faders and knobs to 0 dB
 * and send a frame for each control that moves. SaveAmpState and LoadAmpState round-trip the whole
 * state, and a load sends the restored values to the amp. A file that is not a saved state for the
 * window's model is refused, with no control changed and nothing sent.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using FenviVio;
using MixerControls;
using Xunit;

namespace DigiLoop.Tests
{
    public class ToolsTests
    {
        /// <summary>
        /// Searches the drop-down items of every tool strip placed directly on the form, only one
        /// level deep, and clicks the first whose Name matches; First throws if none does.
        /// </summary>
        private static void Click(MainForm form, string name)
        {
            form.Controls.OfType<ToolStrip>().SelectMany(t => t.Items.OfType<ToolStripDropDownItem>())
                .SelectMany(d => d.DropDownItems.OfType<ToolStripItem>()).First(i => i.Name == name).PerformClick();
        }

        [Fact]
        public void ZeroMenuMovesControlsToZeroDbAndSendsThem()
        {
            var form = MainWindow.Create("DL210");
            try
            {
                var amp = MainWindow.Record(form);

                Click(form, "tsZeroInputFaders");
                // There is one frame per input channel, 1 to 7 on the DL210, and the knobs stay
                // where they were, as knob [1, 0] still reading -INF shows.
                Assert.Equal(Enumerable.Range(1, 7).Select(n => "=s" + n + "@ivol:0!"), amp.Frames);
                Assert.Equal("-INF", form.inputKnobs[1, 0].UserValue);

                // The input faders are at 0 dB already, so only the knobs and output faders move.
                amp.Frames.Clear();
                Click(form, "tsZeroAll");
                // Knob frames come input by input, each sweeping outputs 1 to 4, so the output
                // range is nested inside the input range, and the four output faders follow.
                var knobs = from i in Enumerable.Range(1, 7) from o in Enumerable.Range(1, 4) select "=s" + o + "@oivol" + i + ":0!";
                Assert.Equal(knobs.Concat(Enumerable.Range(1, 4).Select(n => "=s" + n + "@ovol:0!")), amp.Frames);
                var all = form.inputKnobs.Cast<MixerControl>().Concat(form.inputFaders).Concat(form.outputFaders);
                Assert.All(all, c => Assert.Equal("0.0", c.UserValue));
            }
            finally
            {
                form.Close();
            }
        }

        [Fact]
        public void OpenBringsBackASavedStateAndSendsIt()
        {
            var form = MainWindow.Create("DL210");
            string saved = Path.GetTempFileName(), again = Path.GetTempFileName();
            try
            {
                var amp = MainWindow.Record(form);
                form.inputFaders[2].UserValue = "-6";
                // Knob [1, 0] is input 2 to output 1, so the load later sends it as
                // =s1@oivol2:-120!.
                form.inputKnobs[1, 0].UserValue = "-12";
                form.outputMuteButtons[1].InternalValue = 1;
                form.mainModeButtons[1].InternalValue = 1;
                form.inputTypeButtons[2].InternalValue = 0;
                // A name with spaces and an '=' checks that the saved line keeps everything after
                // the key's separator.
                form.inputUserNames[0].Name = "Pulpit = front";
                form.ampState.inputFxControls[3].compRatio = 250;
                form.ampState.outputFxControls[2].delay = 40;
                form.ampState.inputTrimValues[2] = 960;
                form.ampState.inputPriorityChannel = 3;
                form.ampState.inputPriorityThreshold = -1600;
                form.SaveAmpState(saved);

                // Every value is then moved away from what was saved, so the load has something to
                // restore and each frame it sends can be told apart.
                form.inputFaders[2].UserValue = "0";
                form.inputKnobs[1, 0].UserValue = "0";
                form.outputMuteButtons[1].InternalValue = 0;
                form.mainModeButtons[0].InternalValue = 1;
                form.inputTypeButtons[2].InternalValue = 1;
                form.inputUserNames[0].Name = "Other";
                form.ampState.inputFxControls[3].compRatio = 100;
                form.ampState.outputFxControls[2].delay = 0;
                form.ampState.inputTrimValues[2] = 0;
                form.ampState.inputPriorityChannel = 0;
                form.ampState.inputPriorityThreshold = -1200;
                amp.Frames.Clear();

                Assert.True(form.LoadAmpState(saved));

                // The whole state is back: saving it again writes the same file.
                form.SaveAmpState(again);
                Assert.Equal(File.ReadAllText(saved), File.ReadAllText(again));
                Assert.Equal("-6.0", form.inputFaders[2].UserValue);
                Assert.Equal("Pulpit = front", form.inputUserNames[0].Name);
                Assert.Equal(40, form.ampState.outputFxControls[2].delay);
                // Spot checks of the frames the load sends: mode button 2 goes out as loop mode 2,
                // and priority channel 3 as picontrol 3, which also lights priority button 3
                // below.
                foreach (string frame in new[] { "=s3@ivol:-60!", "=s1@oivol2:-120!", "=s2@omute:1!", "=sloopmode:2!", "=s3@itype:0!",
                    "=s1@iname:Pulpit = front!", "=s4@icprat1:25!", "=s3@igain:24!", "=s1@picontrol:3!", "=s1@pithresh:-40!" })
                    Assert.Contains(frame, amp.Frames);
                Assert.Equal(1, form.inputPriorityButtons[2].InternalValue);
            }
            finally
            {
                form.Close();
                File.Delete(saved);
                File.Delete(again);
            }
        }

        [Fact]
        public void AFileThatIsNotASavedStateIsRefusedAndChangesNothing()
        {
            var form = MainWindow.Create("DL210");
            string saved = Path.GetTempFileName(), before = Path.GetTempFileName(), after = Path.GetTempFileName();
            try
            {
                var amp = MainWindow.Record(form);
                // Saving first gives a real file whose lines can then be spoiled one way at a
                // time.
                form.SaveAmpState(saved);
                string[] lines = File.ReadAllLines(saved);
                form.inputFaders[2].UserValue = "-6";
                form.SaveAmpState(before);
                amp.Frames.Clear();

                // There are three refusals: text without the header line, another model's header
                // over this model's body, and a numeric key given a word.
                File.WriteAllText(saved, "Shopping list\nivol.3=1000\n");
                Assert.False(form.LoadAmpState(saved));
                File.WriteAllLines(saved, new[] { "DigiLoop configuration DL207" }.Concat(lines.Skip(1)));
                Assert.False(form.LoadAmpState(saved));
                File.WriteAllLines(saved, lines.Select(l => l.StartsWith("ivol.3=") ? "ivol.3=loud" : l));
                Assert.False(form.LoadAmpState(saved));

                form.SaveAmpState(after);
                // Identical saves and no frames show that each refused load left every control as
                // it was.
                Assert.Equal(File.ReadAllText(before), File.ReadAllText(after));
                Assert.Empty(amp.Frames);
            }
            finally
            {
                form.Close();
                File.Delete(saved);
                File.Delete(before);
                File.Delete(after);
            }
        }
    }
}
