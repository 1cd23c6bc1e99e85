using System.Drawing;

namespace MixerControls
{
    /// <summary>
    /// The vertical meter of an input strip, with its scale drawn beside the bars.
    /// </summary>
    public class InputVuMeter : VuMeter
    {
        public static Brush TextBrush;
        public static Font IncrLineFont;

        public override void Render(Graphics gdi, Rectangle clipRect)
        {
            if (!boundary.IntersectsWith(clipRect) || !rangeValid || !Visible)
                return;

            gdi.DrawImage(clipped ? imageList[1] : imageList[0], boundary);

            // The bars fill the right half of the image from the bottom up; the scale takes the
            // left half.
            int pitch = (boundary.Height - 20) / NumOfBars;
            Rectangle r = new Rectangle(boundary.Left + boundary.Width / 2, boundary.Bottom - 10 - pitch, boundary.Width / 2 - 8, pitch - 3);

            for (int i = 0; i < NumOfBars; i++)
            {
                Brush b;
                if (i < currentLevel)
                    b = (i < yellowThreshold) ? Brushes.LimeGreen : (i < redThreshold) ? Brushes.Yellow : Brushes.Red;
                else if (i < persistentLevel)
                    b = (i < yellowThreshold) ? DarkGreenBrush : (i < redThreshold) ? DarkYellowBrush : DarkRedBrush;
                else
                    b = null;

                if (b != null)
                    gdi.FillRectangle(b, r);

                // A scale mark every fourth bar, labelled with the level where that bar starts.
                if (i % 4 == 0)
                {
                    gdi.DrawLine(IncrLinesPen, r.Left - 12, r.Bottom, r.Left - 4, r.Bottom);
                    string mark = XlateToUserValue(minValue + (maxValue - minValue) * i / NumOfBars);
                    gdi.DrawString(mark, IncrLineFont, TextBrush, boundary.Left + 2, r.Bottom - IncrLineFont.Height);
                }
                r.Offset(0, -pitch);
            }
        }
    }
}
