/*
 * Opens the input FX, priority and trim editors of a DL210 main window and checks what each shows
 * on opening and what it writes back to ampState. The editors are modal, so each edit is
 * registered with WhenShown before the click and runs inside the dialog before it closes. No
 * recorder is swapped in, so only stored state and control values are checked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace DigiLoop.Tests
{
    public class EditorsTests
    {
        [Fact]
        public void InputFxButtonOpensTheClickedChannelAndSavesEditsBack()
        {
            var form = MainWindow.Create("DL210");
            try
            {
                var fx = form.ampState.inputFxControls;
                // Two channels with different values show that the editor loads the clicked
                // channel and not a fixed one.
                fx[2].eqGainBase = 40;
                fx[5].eqGainBase = -120;
                form.inputUserNames[2].Name = "Lectern";
                form.inputUserNames[5].Name = "Stage";
                var seen = new List<string>();
                MainWindow.WhenShown(form.inputFxEditor, () =>
                {
                    seen.Add(form.inputFxEditor.Text + "=" + form.inputFxEditor.eqGainBaseKnob.InternalValue);
                    form.inputFxEditor.eqGainBaseKnob.InternalValue += 80;
                });

                MainWindow.Click(form.inputFxButtons[2]);
                MainWindow.Click(form.inputFxButtons[5]);

                Assert.Equal(new[] { "Lectern=40", "Stage=-120" }, seen);
                // Each opening added 80 to what it showed: 40 became 120 and -120 became -40,
                // while the untouched channel 0 stays 0.
                Assert.Equal(120, fx[2].eqGainBase);
                Assert.Equal(-40, fx[5].eqGainBase);
                Assert.Equal(0, fx[0].eqGainBase);
                Assert.Equal(0, form.inputFxButtons[2].InternalValue);

                // Once the editor is closed, what the amp reports for a channel is kept again.
                form.RxMessageParser("r3@ieqb:60");
                // A reported 60 is stored as 240, four times the report. Reaching that value shows
                // the report is applied again after the editor closes.
                Assert.True(MainWindow.WaitFor(() => fx[2].eqGainBase == 240));
            }
            finally
            {
                form.Close();
            }
        }

        [Fact]
        public void PriorityButtonStoresTheChosenInputAndLightsIt()
        {
            var form = MainWindow.Create("DL210");
            try
            {
                form.ampState.inputPriorityChannel = 3;
                int shownChannel = -1;
                MainWindow.WhenShown(form.priorityForm, () =>
                {
                    shownChannel = form.priorityForm.priority210Button.InternalValue;
                    form.priorityForm.priority210Button.InternalValue = 5;
                });
                var tool = form.Controls.OfType<ToolStrip>().SelectMany(t => t.Items.OfType<ToolStripItem>()).First(i => i.Name == "tsbtPriority");

                tool.PerformClick();

                // Channel numbers are 1-based: the stored 3 is what the selector shows, choosing 5
                // lights the fifth button (index 4), and 0 lights none.
                Assert.Equal(3, shownChannel);
                Assert.Equal(5, form.ampState.inputPriorityChannel);
                Assert.Equal(new[] { 0, 0, 0, 0, 1, 0, 0 }, form.inputPriorityButtons.Select(b => b.InternalValue));

                form.ampState.inputPriorityChannel = 0;
                form.UpdatePriorityButtons();
                Assert.All(form.inputPriorityButtons, b => Assert.Equal(0, b.InternalValue));
            }
            finally
            {
                form.Close();
            }
        }

        [Fact]
        public void TheTrimEditorOpensOnTheMicTypeTheAmpReports()
        {
            var form = MainWindow.Create("DL210");
            try
            {
                // Mic 1 (input 3) is switched to MIC while disconnected; on connecting the amp
                // reports its type 3, then a fader, which marks the reports as applied.
                MainWindow.Click(form.inputTypeButtons[2]);
                form.RxMessageParser("r3@itype:3");
                form.RxMessageParser("r3@ivol:-200");
                // Asserted so that a report which never arrives fails here, instead of the trim
                // editor opening on stale state.
                Assert.True(MainWindow.WaitFor(() => form.inputFaders[2].DeviceValue == -200));
                bool selectorShown = false;
                int selector = -1;
                MainWindow.WhenShown(form.inputTrimEditor, () =>
                {
                    selectorShown = form.inputTrimEditor.trimMicInputTypeButton.Visible;
                    selector = form.inputTrimEditor.trimMicInputTypeButton.InternalValue;
                });

                MainWindow.Click(form.inputTrimButtons[2]);

                // The click set the type button to 1 and the report set the stored type to 3. The
                // trim editor's selector shows that type as 2, one below the stored value.
                Assert.Equal(1, form.inputTypeButtons[2].InternalValue);
                Assert.Equal(3, form.ampState.inputTrimTypes[2]);
                Assert.True(selectorShown);
                Assert.Equal(2, selector);
            }
            finally
            {
                form.Close();
            }
        }
    }
}
