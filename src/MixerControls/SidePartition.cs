/*
 * Fills the side strip and draws its controls in pass 0. In pass 1 it draws a border inset by half
 * the margin, plus ColumnCount horizontal dividers spaced ColumnWidth apart.
 */
using System.Drawing;

namespace MixerControls
{
    class SidePartition : CanvasPartition
    {
        public static int ControlWidth;
        public int ColumnCount;
        public int ColumnWidth;

        public override void Render(Graphics gdi, Rectangle clipRect, int pass)
        {
            if (!boundary.IntersectsWith(clipRect))
                return;

            if (pass == 0)
            {
                // Only the left edge is inset by half the margin, so the fill still reaches
                // boundary.Right and keeps its full height.
                Rectangle r = new Rectangle(boundary.Left + CanvasPartition.PartitionMargin / 2, boundary.Top, boundary.Width - CanvasPartition.PartitionMargin / 2, Boundary.Height);
                gdi.FillRectangle(BgColor, r);

                foreach (MixerControl control in partitionControls)
                    control.Render(gdi, clipRect);
            }

            if (pass == 1)
            {
                Rectangle r = boundary;
                r.Inflate(-(CanvasPartition.PartitionMargin / 2), -(CanvasPartition.PartitionMargin / 2));

                gdi.DrawRectangle(BorderPen, r);

                int left = boundary.Left + CanvasPartition.PartitionMargin / 2;
                int right = boundary.Right - CanvasPartition.PartitionMargin / 2;
                // For example, boundary.Y 0, margin 20, ColumnWidth 100 and ColumnCount 3 put
                // dividers at y 110, 210 and 310.
                int y = boundary.Y + CanvasPartition.PartitionMargin / 2 + ColumnWidth;

                for (int i = 1; i <= ColumnCount; i++)
                {
                    gdi.DrawLine(BorderPen, left, y, right, y);
                    y += ColumnWidth;
                }
            }
        }
    }
}
