/*
 * Drives the mixer controls of a freshly built window and checks what reaches the amp and the
 * screen. Record captures each frame the window sends, so a test can compare the exact sequence.
 * RxMessageParser feeds frames as if the amp had sent them, and WaitFor polls until the receive
 * path has updated a control. The tests cover echo suppression, click stepping, circular knob
 * drags, solo muting, and the decay of meter peaks and clips.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using FenviVio;
using MixerControls;
using Xunit;

namespace DigiLoop.Tests
{
    public class MixerTests
    {
        [Fact]
        public void AControlChangeIsSentUnlessItCameFromTheAmp()
        {
            var form = MainWindow.Create("DL210");
            try
            {
                var amp = MainWindow.Record(form);

                // Values the amp reports, a loop mode among them, move the controls but are
                // neither echoed back nor saved.
                form.RxMessageParser("rloopmode:2");
                // The fader shows -120 as -12.0, and channel 2 maps to index 1 of outputFaders.
                form.RxMessageParser("r2@ovol:-120");
                Assert.True(MainWindow.WaitFor(() => form.outputFaders[1].UserValue == "-12.0"));
                // Pumps pending window messages so the mode buttons have taken the reported loop
                // mode before they are read.
                Application.DoEvents();
                // Loop mode 2 lights the second of the three mode buttons, and the others stay at
                // 0.
                Assert.Equal(new[] { 0, 1, 0 }, form.mainModeButtons.Select(b => b.InternalValue));
                Assert.Empty(amp.Frames);
                Assert.NotEqual("Save Pending", form.stsSavePendingStatus.Text);

                // A user change goes out in the frame's units: "-6" on input fader 3 is sent as
                // ivol -60 on channel 3.
                form.inputFaders[2].UserValue = "-6";
                // Knob [0, 1] is input 1 feeding output 2, so it goes out on channel 2 as oivol1,
                // and internal value 1000 is sent as 0.
                form.inputKnobs[0, 1].InternalValue = 1000;
                Assert.Equal(new[] { "=s3@ivol:-60!", "=s2@oivol1:0!" }, amp.Frames);
                Assert.Equal("Save Pending", form.stsSavePendingStatus.Text);
            }
            finally
            {
                form.Close();
            }
        }

        [Fact]
        public void AClickStepsAButtonButLeavesAFader()
        {
            var form = MainWindow.Create("DL107");
            try
            {
                MainWindow.Click(form.inputFaders[0]);
                MainWindow.Click(form.inputMuteButtons[0]);
                // The fader still reads -6.0 after its click, while one click stepped the mute
                // button to 1.
                Assert.Equal("-6.0", form.inputFaders[0].UserValue);
                Assert.Equal(1, form.inputMuteButtons[0].InternalValue);
            }
            finally
            {
                form.Close();
            }
        }

        [Fact]
        public void ACircularDragTurnsAKnobByTheAngleSweptAndEachDragStartsAfresh()
        {
            var form = MainWindow.Create("DL210");
            try
            {
                RotoryKnob knob = form.inputKnobs[2, 0];
                knob.AdjustType = ControlAdjustType.Circular;
                knob.InternalValue = 500;
                // Maps an angle in degrees to a point 100 pixels from the knob's location, so a
                // drag can be swept around it.
                Func<double, System.Drawing.Point> at = degrees => new System.Drawing.Point(
                    knob.Location.X + (int)Math.Round(100 * Math.Cos(degrees * Math.PI / 180)),
                    knob.Location.Y + (int)Math.Round(100 * Math.Sin(degrees * Math.PI / 180)));
                var press = new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0);

                // About 20 degrees across the left side, where the angle wraps from +180 to -180,
                // turns the knob by about 20/90 of its range.
                knob.OnMouseDown(at(170), press);
                knob.OnMouseMove(at(170));
                knob.OnMouseMove(at(-170));
                int turned = knob.InternalValue;
                knob.OnMouseUp(at(-170), press);
                Assert.InRange(500 - turned, 200, 240);

                // A new drag starts from where the last one left the knob.
                knob.OnMouseDown(at(90), press);
                knob.OnMouseMove(at(90));
                Assert.Equal(turned, knob.InternalValue);
                knob.OnMouseUp(at(90), press);
            }
            finally
            {
                form.Close();
            }
        }

        [Fact]
        public void SoloMutesTheOthersAndRestoresTheirOwnMutes()
        {
            var form = MainWindow.Create("DL207");
            try
            {
                var amp = MainWindow.Record(form);
                // Input 4 is muted by hand first, and its frame is cleared, so only the solo's
                // frames remain.
                form.inputMuteButtons[3].InternalValue = 1;
                amp.Frames.Clear();

                form.inputSoloButtons[1].InternalValue = 1;
                // Soloing input 2 sends one mute frame per input in channel order, with its own
                // mute off and every other on; the faders of the muted inputs are disabled.
                Assert.Equal(new[] { "=s1@imute:1!", "=s2@imute:0!", "=s3@imute:1!", "=s4@imute:1!", "=s5@imute:1!" }, amp.Frames);
                Assert.False(form.inputFaders[0].Enabled);
                Assert.True(form.inputFaders[1].Enabled);

                amp.Frames.Clear();
                form.inputSoloButtons[1].InternalValue = 0;
                // Unsoloing restores each input's own mute, so input 4 stays muted while the rest
                // unmute.
                Assert.Equal(new[] { "=s1@imute:0!", "=s2@imute:0!", "=s3@imute:0!", "=s4@imute:1!", "=s5@imute:0!" }, amp.Frames);
                Assert.True(form.inputFaders[0].Enabled);
            }
            finally
            {
                form.Close();
            }
        }

        [Fact]
        public void MetersLightBarsHoldThePeakAndResetAClip()
        {
            var form = MainWindow.Create("DL210");
            try
            {
                InputVuMeter meter = form.inputVuMeters[0], masked = form.inputVuMeters[2];
                // persistentLevel is private to VuMeter, so the held peak is read by reflection; a
                // rename of that field breaks this test.
                FieldInfo peak = typeof(VuMeter).GetField("persistentLevel", BindingFlags.NonPublic | BindingFlags.Instance);

                // 0 dBFS on input 1 fills the meter and clips it; the mask after the levels clips
                // input 3.
                form.RxMessageParser("mivu:F00000004");
                Assert.True(MainWindow.WaitFor(() => meter.InternalValue == 1000));
                Assert.True(meter.Clipped);
                Assert.True(masked.Clipped);
                // A full-scale input holds the peak at the top bar, which is NumOfBars.
                Assert.Equal(meter.NumOfBars, peak.GetValue(meter));

                // Silence drops the level at once; the peak falls back a bar a tick, and the clip
                // clears by itself after CLIP_RESET_TICKS ticks.
                form.RxMessageParser("mivu:0000000");
                Assert.True(MainWindow.WaitFor(() => meter.InternalValue == 0));
                // With more than half the bars still held right after silence, the peak is shown
                // to decay over ticks rather than fall with the level.
                Assert.True((int)peak.GetValue(meter) > meter.NumOfBars / 2);
                Assert.True(meter.Clipped);
                Assert.True(MainWindow.WaitFor(() => !meter.Clipped));
                Assert.Equal(0, peak.GetValue(meter));
            }
            finally
            {
                form.Close();
            }
        }
    }
}
