/*
 * Draws a segmented output level meter: a background image (a second image when clipped), then a
 * row of bars that are lit up to currentLevel and dimmed up to persistentLevel. Its report rate is
 * a static value shared by all OutputVuMeter instances, and it is sent to the amp interface each
 * time it is set.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace MixerControls
{
    public class OutputVuMeter : VuMeter
    {
        [Description("Sets the update rate for all output VU meters.  Valid range is 0 to 30 reports per second.")]
        public ushort UpdateRate
        {
            get { return updateRate; }

            set
            {
                // Values above 30 are cut to 30, and ushort rules out negatives. For example,
                // setting 45 stores and sends 30.
                if (value > 30)
                    value = 30;

                updateRate = value;
                // The command is sent on every set, even when the value has not changed.
                mixerAmpInterface.SetCommand("", "ovuratpc", updateRate);
            }
        }

        static ushort updateRate = 10;

        public override void Render(Graphics gdi, Rectangle clipRect)
        {
            if (!boundary.IntersectsWith(clipRect) || !rangeValid || !Visible)
                return;

            gdi.SmoothingMode = Parent.appState.GraphicsQuality;
            gdi.DrawImage(clipped ? imageList[1] : imageList[0], boundary);
            // Bars are filled with smoothing off, and the app's quality setting is restored after
            // the loop.
            gdi.SmoothingMode = SmoothingMode.None;

            // Each bar is 17 × 37; the first sits at (31, 21) inside the meter, and each following
            // bar is 20 px further right.
            Rectangle r = new Rectangle(0, 0, 17, 37);

            r.X = boundary.Left + 31;
            r.Y = boundary.Top + 21;

            Brush b;

            for (int i = 0; i < NumOfBars; i++)
            {
                // For example, with currentLevel 5, persistentLevel 8, yellowThreshold 6 and
                // redThreshold 9: bars 0–4 are lime green, bar 5 is dark green, bars 6–7 are dark
                // yellow, and the loop stops at bar 8.
                if (i < currentLevel)
                {
                    if (i < yellowThreshold)
                        b = Brushes.LimeGreen;
                    else if (i < redThreshold)
                        b = Brushes.Yellow;
                    else
                        b = Brushes.Red;
                }
                else if (i >= persistentLevel)
                    break;
                else
                {
                    if (i < yellowThreshold)
                        b = DarkGreenBrush;
                    else if (i < redThreshold)
                        b = DarkYellowBrush;
                    else
                        b = DarkRedBrush;
                }

                gdi.FillRectangle(b, r);

                r.Offset(20, 0);
            }

            gdi.SmoothingMode = Parent.appState.GraphicsQuality;
        }
    }
}
