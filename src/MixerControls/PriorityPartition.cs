/*
 * Outlines a partition and hosts its controls: pass 0 fills the background and renders every child
 * control, and pass 1 draws only a border inset by half the margin.
 */
using System.Drawing;

namespace MixerControls
{
    public class PriorityPartition : CanvasPartition
    {
        private Pen sectionPen = new Pen(Color.LightGray, 5f);
        private Font sectionTitleFont = new Font("Arial", 36f, FontStyle.Bold);
        private Font eqLabelFont = new Font("Arial", 30, FontStyle.Bold);
        private Font compLabelFont = new Font("Arial", 24, FontStyle.Bold);

        private Brush dkGrayBrush = new SolidBrush(Color.FromArgb(64, 64, 64));

        protected Brush inputBgColor = Brushes.Black;
        /// <summary>
        /// Setting InputBgColor stores the brush and requests a repaint of the partition boundary.
        /// </summary>
        public Brush InputBgColor
        {
            get { return inputBgColor; }
            set
            {
                inputBgColor = value;
                RenderRequest(boundary);
            }
        }

        public int RightColumnX;
        public int CurrentSepY;

        public override void Render(Graphics gdi, Rectangle clipRect, int pass)
        {
            if (!boundary.IntersectsWith(clipRect))
                return;

            Rectangle r = boundary;

            if (pass == 0)
            {
                gdi.FillRectangle(bgColor, r);

                foreach (MixerControl control in partitionControls)
                    control.Render(gdi, clipRect);
            }

            if (pass == 1)
            {
                sectionPen.Color = Color.LightGray;

                r.Inflate(-(CanvasPartition.PartitionMargin / 2), -(CanvasPartition.PartitionMargin / 2));

                // The width is set explicitly so the outline is always drawn at 5, whatever width
                // the shared pen was left at.
                BorderPen.Width = 5f;
                gdi.DrawRectangle(BorderPen, r);
            }
        }
    }
}
