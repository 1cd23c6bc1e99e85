/*
 * Builds the window for each amp model and checks its layout. The title and the input and output
 * strip counts must match the model, and every visible strip or main-section control must lie
 * inside the drawing canvas without sharing pixels with another. The form is closed in finally, so
 * it closes even when an assertion fails.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using MixerControls;
using Xunit;

namespace DigiLoop.Tests
{
    public class MainWindowTests
    {
        /// <summary>
        /// Each row gives a model with its expected input and output strip counts; the DL107 and
        /// DL207 rows expect the same counts.
        /// </summary>
        [Theory]
        [InlineData("DL107", 5, 3)]
        [InlineData("DL207", 5, 3)]
        [InlineData("DL210", 7, 4)]
        public void StripsAreLaidInsideTheCanvasWithoutOverlap(string model, int inputs, int outputs)
        {
            var form = MainWindow.Create(model);
            try
            {
                Assert.Equal("Digi Loop Mixer - " + model, form.Text);
                Assert.Equal(inputs, form.inputFaders.Length);
                Assert.Equal(outputs, form.outputFaders.Length);

                // Gathers every strip and main-section control into one list; Cast flattens the
                // two-dimensional knob array so it can join the one-dimensional arrays.
                var controls = new List<MixerControl>();
                controls.AddRange(form.inputKnobs.Cast<MixerControl>());
                controls.AddRange(form.inputFaders);
                controls.AddRange(form.inputVuMeters);
                controls.AddRange(form.inputMuteButtons);
                controls.AddRange(form.inputSoloButtons);
                controls.AddRange(form.inputFxButtons);
                controls.AddRange(form.inputTrimButtons);
                controls.AddRange(form.inputTypeButtons);
                controls.AddRange(form.inputPriorityButtons);
                controls.AddRange(form.inputPhyNames);
                controls.AddRange(form.inputUserNames);
                controls.AddRange(form.inputStereoButtons);
                controls.AddRange(form.outputFaders);
                controls.AddRange(form.outputVuMeters);
                controls.AddRange(form.outputMuteButtons);
                controls.AddRange(form.outputSoloButtons);
                controls.AddRange(form.outputFxButtons);
                controls.AddRange(form.outputPhyNames);
                controls.AddRange(form.outputUserNames);
                controls.AddRange(form.outputStereoButtons);
                controls.AddRange(form.mainModeButtons);
                controls.Add(form.mainVuA);
                controls.Add(form.mainVuB);
                controls.Add(form.mainStatusMessages);

                // After Zoom All every control is on screen, and no two shown controls share pixels.
                Rectangle canvas = form.pbMain.ClientRectangle;
                var shown = controls.Where(c => c.Visible).ToList();
                // Boundary is in logical units, so it is mapped to client pixels before the canvas
                // test, while the overlap loop below compares logical boundaries directly.
                foreach (var control in shown)
                    Assert.True(canvas.Contains(form.LogicalToClient(control.Boundary)), control.Name + " lies outside the canvas");
                // Starting b at a + 1 tests each unordered pair once; 60 shown controls would take
                // 60*59/2 = 1770 checks.
                for (int a = 0; a < shown.Count; a++)
                    for (int b = a + 1; b < shown.Count; b++)
                        Assert.False(shown[a].Boundary.IntersectsWith(shown[b].Boundary), shown[a].Name + " overlaps " + shown[b].Name);
            }
            finally
            {
                form.Close();
            }
        }
    }
}
