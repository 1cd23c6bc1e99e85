/*
 * Draws one input channel strip in two passes. Pass 0 paints the area above BottomKnobY with the
 * partition background and the area below with the shared InputBgColor, then renders the controls.
 * Pass 1 draws the frame, a divider at BottomKnobY, and separators between the knob rows.
 */
using System.Drawing;

namespace MixerControls
{
    public class InputPartition : CanvasPartition
    {
        /// <summary>
        /// Static, so all input partitions share one brush for the lower area.
        /// </summary>
        public static Brush InputBgColor = Brushes.Black;
        public static Pen HorizontalLinePen = Pens.Black;

        private int outputChannelCount = 4;
        public int OutputChannelCount
        {
            get { return outputChannelCount; }
            set { outputChannelCount = value; }
        }
        public eStereoChannel StereoChannel;

        public int BottomKnobY;
        public static int KnobHeight;

        public override void Render(Graphics gdi, Rectangle clipRect, int pass)
        {
            if (!boundary.IntersectsWith(clipRect))
                return;

            if (pass == 0)
            {
                Rectangle adjusted = new Rectangle (boundary.Left, boundary.Top, boundary.Width, BottomKnobY);
                gdi.FillRectangle(bgColor, adjusted);

                adjusted = new Rectangle (boundary.Left, BottomKnobY, boundary.Width, boundary.Height - BottomKnobY);
                gdi.FillRectangle(InputBgColor, adjusted);

                foreach (MixerControl i in partitionControls)
                    i.Render(gdi, clipRect);
            }

            if (pass == 1)
            {
                Rectangle adjusted = boundary;
                adjusted.Inflate(-(PartitionMargin / 2), -(PartitionMargin / 2));
                // Inflate shrank the bottom too; adding half the margin back puts the frame's
                // bottom edge on the boundary's bottom.
                adjusted.Height += PartitionMargin / 2;
                gdi.DrawRectangle(BorderPen, adjusted);
                gdi.DrawLine(BorderPen, adjusted.Left, BottomKnobY, adjusted.Right, BottomKnobY);

                int vSepY = boundary.Top + PartitionMargin / 2 + KnobHeight;
                // Draws one line fewer than outputChannelCount: with 4 channels, margin 10,
                // KnobHeight 80 and top 0, lines fall at 85, 165 and 245.
                for (int cc = 1; cc < this.outputChannelCount; ++cc)
                {
                    gdi.DrawLine(HorizontalLinePen, boundary.Left + PartitionMargin / 2 + 4,  vSepY, boundary.Right - PartitionMargin / 2, vSepY);
                    vSepY += KnobHeight;
                }
            }
        }
    }
}
