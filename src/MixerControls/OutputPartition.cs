/*
 * Draws the output strip in two passes: pass 0 fills the background, renders the visible controls
 * and places the logo and VU scale bitmaps; pass 1 draws the outline and OutputChannelCount
 * horizontal dividers spaced evenly above BottomKnobY.
 */
using System.Drawing;

namespace MixerControls
{
    internal class OutputPartition : CanvasPartition
    {
        #region Member Variables

        private int outputChannelCount = 4;

        public int OutputChannelCount
        {
            get { return outputChannelCount; }
            set { outputChannelCount = value; }
        }

        public eStereoChannel StereoChannel;
        /// <summary>
        /// Sets the logo's y (BottomKnobY + 50) and the height that the channel dividers share in
        /// pass 1.
        /// </summary>
        public int BottomKnobY;

        public Bitmap LogoBmp;   // Image to be displayed near bottom output knobs.
        public Bitmap vuScaleBmp;

        #endregion

        public override void Render(Graphics gdi, Rectangle clipRect, int pass)
        {
            if (!boundary.IntersectsWith(clipRect))
                return;

            if (pass == 0)
            {
                int x = 0;
                int y = 0;

                // The left edge moves right by half the margin and the width shrinks by the same
                // amount, so the right edge stays at boundary.Right.
                Rectangle r = new Rectangle(boundary.Left + CanvasPartition.PartitionMargin / 2, boundary.Top, boundary.Width - CanvasPartition.PartitionMargin / 2, boundary.Height);
                gdi.FillRectangle(bgColor, r);

                foreach (MixerControl mc in partitionControls)
                {
                    if (mc.Visible)
                        mc.Render(gdi, clipRect);

                    // While x is 0 no meter has been recorded, so the bottom-left corner of the
                    // first MainVuMeter met is kept for placing the scale.
                    if (x == 0 && mc is MainVuMeter)
                    {
                        x = mc.Boundary.Left;
                        y = mc.Boundary.Bottom;
                    }
                }

                // Render logo
                if (LogoBmp != null)
                {
                    r = new Rectangle(boundary.X + 120, BottomKnobY + 50, LogoBmp.Width, LogoBmp.Height);
                    gdi.DrawImage(LogoBmp, r);
                }
                // Render vu scale
                if (vuScaleBmp != null)
                {
                    // The scale is placed under the recorded meter, raised 2 px to overlap its
                    // bottom edge. If no MainVuMeter was found, it lands at (0, -2).
                    r = new Rectangle(x, y - 2, vuScaleBmp.Width, vuScaleBmp.Height);
                    gdi.DrawImage(vuScaleBmp, r);
                }
            }

            if (pass == 1)
            {
                Rectangle r = boundary;
                r.Inflate(-(CanvasPartition.PartitionMargin / 2), -(CanvasPartition.PartitionMargin / 2));
                // Adding back half the margin puts the outline's bottom edge at boundary.Bottom,
                // while the other three edges stay inset.
                r.Height += CanvasPartition.PartitionMargin / 2;

                gdi.DrawRectangle(BorderPen, r);

                int i;
                // For example, with BottomKnobY 820, a margin of 20 and 4 channels, growSpace is
                // (820 − 10) / 4 = 202. The first line is at y 20 + 202 − 10 = 212, and the rest
                // follow at 414, 616 and 818.
                int growSpace = (BottomKnobY - CanvasPartition.PartitionMargin / 2) / OutputChannelCount;
                int prevLineY = CanvasPartition.PartitionMargin + growSpace - CanvasPartition.PartitionMargin / 2;

                for (i = 0; i < OutputChannelCount;)
                {
                    gdi.DrawLine(BorderPen, r.Left, prevLineY, r.Right, prevLineY);
                    ++i;
                    prevLineY += growSpace;
                }
            }
        }
    }
}
