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

                form.inputFaders[2].UserValue = "-6";
                form.inputKnobs[0, 1].InternalValue = 1000;
                Assert.Equal(new[] { "=s3@ivol:-60!", "=s2@oivol1:0!" }, amp.Frames);
                Assert.Equal("Save Pending", form.stsSavePendingStatus.Text);

                // A value reported by the amp moves the fader but is not echoed back.
                amp.Frames.Clear();
                form.outputFaders[1].DeviceValue = -120;
                Assert.Equal("-12.0", form.outputFaders[1].UserValue);
                Assert.Empty(amp.Frames);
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
                foreach (MixerControl control in new MixerControl[] { form.inputFaders[0], form.inputMuteButtons[0] })
                {
                    var at = new System.Drawing.Point(control.Boundary.X + control.Boundary.Width / 2, control.Boundary.Y + control.Boundary.Height / 2);
                    var click = new System.Windows.Forms.MouseEventArgs(System.Windows.Forms.MouseButtons.Left, 1, at.X, at.Y, 0);
                    control.OnMouseDown(at, click);
                    control.OnMouseUp(at, click);
                }
                Assert.Equal("-6.0", form.inputFaders[0].UserValue);
                Assert.Equal(1, form.inputMuteButtons[0].InternalValue);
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
                form.inputMuteButtons[3].InternalValue = 1;
                amp.Frames.Clear();

                form.inputSoloButtons[1].InternalValue = 1;
                Assert.Equal(new[] { "=s1@imute:1!", "=s2@imute:0!", "=s3@imute:1!", "=s4@imute:1!", "=s5@imute:1!" }, amp.Frames);
                Assert.False(form.inputFaders[0].Enabled);
                Assert.True(form.inputFaders[1].Enabled);

                amp.Frames.Clear();
                form.inputSoloButtons[1].InternalValue = 0;
                Assert.Equal(new[] { "=s1@imute:0!", "=s2@imute:0!", "=s3@imute:0!", "=s4@imute:1!", "=s5@imute:0!" }, amp.Frames);
                Assert.True(form.inputFaders[0].Enabled);
            }
            finally
            {
                form.Close();
            }
        }

        /// <summary>
        /// Exposes the bar counts the meter draws from.
        /// </summary>
        private class ProbeMeter : InputVuMeter
        {
            internal int Level { get { return currentLevel; } }
            internal int Peak { get { return persistentLevel; } }
            internal int Red { get { return redThreshold; } }
        }

        [Fact]
        public void MetersLightBarsHoldThePeakAndResetAClip()
        {
            var form = MainWindow.Create("DL210");
            try
            {
                // Set up as BuildInputVuMeters does, with the hold timer stopped so the test
                // makes the ticks.
                var meter = new ProbeMeter();
                meter.Close();
                meter.SetRange(0, 1000);
                meter.XlateFromUserValue = form.UserValueToIntDbFS;
                meter.XlateFromDeviceValue = form.DeviceValueToVu;
                meter.ClipThreshold = "0";
                meter.RedThreshold = "-6";
                meter.ClippingBehavior = VuMeter.eClipping.AutoReset;

                meter.DeviceValue = 'F';
                Assert.Equal(16, meter.Level);
                Assert.True(meter.Clipped);
                Assert.Equal(11, meter.Red);

                meter.DeviceValue = '0';
                Assert.Equal(0, meter.Level);
                meter.HoldTick();
                Assert.Equal(15, meter.Peak);

                for (int i = 1; i < VuMeter.CLIP_RESET_TICKS; i++)
                    meter.HoldTick();
                Assert.False(meter.Clipped);
                Assert.Equal(0, meter.Peak);

                // A latched clip stays until cleared.
                meter.ClippingBehavior = VuMeter.eClipping.Latch;
                meter.Clipped = true;
                for (int i = 0; i < 2 * VuMeter.CLIP_RESET_TICKS; i++)
                    meter.HoldTick();
                Assert.True(meter.Clipped);
            }
            finally
            {
                form.Close();
            }
        }
    }
}
