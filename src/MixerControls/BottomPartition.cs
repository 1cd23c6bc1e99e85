/*
 * Draws a partition made of a control strip over columns, in two passes: pass 0 fills the
 * background and renders the controls, and pass 1 overlays the border, the strip divider and the
 * column separators.
 */
using System.Drawing;

namespace MixerControls
{
    class BottomPartition : CanvasPartition
    {
        public static int ControlHeight;
        public int ColumnCount;
        public int ColumnWidth;

        public override void Render(Graphics gdi, Rectangle clipRect, int pass)
        {
            if (!boundary.IntersectsWith(clipRect))
                return;

            if (pass == 0)
            {
                gdi.FillRectangle(BgColor, boundary);
                foreach (MixerControl i in partitionControls)
                    i.Render(gdi, clipRect);
            }

            if (pass == 1)
            {
                Rectangle adjusted = boundary;
                // Insets both sides by half the margin and trims the same amount from the bottom,
                // so the frame ends where the separators stop.
                adjusted.Inflate(-(PartitionMargin / 2), 0);
                adjusted.Height -= PartitionMargin / 2;

                gdi.DrawRectangle(BorderPen, adjusted);
                
                gdi.DrawLine(BorderPen, adjusted.Left, boundary.Top + ControlHeight, adjusted.Right, boundary.Top + ControlHeight);

                int bottom = boundary.Bottom - PartitionMargin / 2;
                int top = boundary.Top;
                // With margin 10, ColumnWidth 100 and X 0, separators fall at 95, 185 and 275, one
                // per column.
                int vSepSpacing = ColumnWidth - PartitionMargin;
                int vSepX = boundary.X + PartitionMargin / 2 + vSepSpacing;

                for (int cc = 1; cc <= ColumnCount; ++cc)
                {
                    gdi.DrawLine(BorderPen, vSepX, top, vSepX, bottom);
                    vSepX += vSepSpacing;
                }
            }
        }
    }
}
