/*
 * Draws the input effects panel in two passes: pass 0 paints the background and renders the child
 * controls, and pass 1 overlays titles, rules and labels. An equalizer and a compressor sit on the
 * left, and a high-pass filter sits right of RightColumnX. Most coordinates are fixed pixels; the
 * compressor rows follow CompressorSepY and its knob labels step by CompKnobSpacing.
 */
using System.Drawing;

namespace MixerControls
{
    public class InputFxPartiion : CanvasPartition
    {
        private Pen sectionPen = new Pen(Color.LightGray, 5.0f);
        private Font sectionTitleFont = new Font("Arial", 36.0f, FontStyle.Bold);
        private Font eqLabelFont = new Font("Arial", 30.0f, FontStyle.Bold);
        private Font compLabelFont = new Font("Arial", 24.0f, FontStyle.Bold);
        private Brush dkGrayBrush = new SolidBrush(Color.FromArgb(64, 64, 64));

        protected Brush inputBgColor = Brushes.Black;

        public Brush InputBgColor
        {
            get { return inputBgColor; }
            set { inputBgColor = value; RenderRequest(boundary); }
        }

        public int RightColumnX;
        public int CompressorSepY;
        /// <summary>
        /// Horizontal distance between compressor knobs; each label adds a multiple of it to its
        /// own base X.
        /// </summary>
        public int CompKnobSpacing;

        public override void Render(Graphics gdi, Rectangle clipRect, int pass)
        {
            if (!boundary.IntersectsWith(clipRect))
                return;

            Rectangle adjusted = boundary;

            if (pass == 0)
            {
                gdi.FillRectangle(bgColor, adjusted);
                foreach (MixerControl i in partitionControls)
                    i.Render(gdi, clipRect);
            }

            if (pass == 1)
            {
                // Resets the recoloured sectionPen so each pass 1 starts light gray.
                sectionPen.Color = Color.LightGray;
                adjusted.Inflate(-(PartitionMargin / 2), -(PartitionMargin / 2));

                gdi.DrawString("Equalizer", sectionTitleFont, Brushes.DarkBlue, 400.0f, 40.0f);
                gdi.DrawString("Compressor", sectionTitleFont, Brushes.DarkBlue, 360, CompressorSepY + 30);

                // Left-column rules stop at RightColumnX, so they stay out of the filter column.
                gdi.DrawLine(sectionPen, adjusted.Left, 120, RightColumnX, 120);
                gdi.DrawLine(sectionPen, adjusted.Left, CompressorSepY + 110, RightColumnX, CompressorSepY + 110);

                sectionPen.Color = Color.FromArgb(80, 80, 80);
                // A vertical rule at X 160 separates the Hz and dB row labels from the equalizer
                // bands, running from the first rule down to CompressorSepY.
                gdi.DrawLine(sectionPen, 160, 120, 160, CompressorSepY);
                gdi.DrawLine(sectionPen, adjusted.Left, 220, RightColumnX, 220);
                sectionPen.Color = Color.FromArgb(112, 112, 112);
                gdi.DrawLine(sectionPen, adjusted.Left, 420, RightColumnX, 420);
                gdi.DrawLine(sectionPen, adjusted.Left, 620, RightColumnX, 620);

                gdi.DrawString("Bass", eqLabelFont, Brushes.DarkGreen, 325, 160);
                gdi.DrawString("Mid", eqLabelFont, Brushes.DarkGreen, 538, 160);
                gdi.DrawString("Treble", eqLabelFont, Brushes.DarkGreen, 715, 160);

                gdi.DrawString("Hz", eqLabelFont, Brushes.DarkGreen, 60, 300);
                gdi.DrawString("dB", eqLabelFont, Brushes.DarkGreen, 60, 500);
                gdi.DrawString("Thresh", compLabelFont, Brushes.DarkGreen, 80, CompressorSepY + 150);
                // With a spacing of 150, the Ratio, Attack, Release and Makeup labels start at
                // 242, 385, 525 and 675; the small base offsets differ per word.
                gdi.DrawString("Ratio", compLabelFont, Brushes.DarkGreen, 92 + CompKnobSpacing, CompressorSepY + 150);
                gdi.DrawString("Attack", compLabelFont, Brushes.DarkGreen, 85 + CompKnobSpacing * 2, CompressorSepY + 150);
                gdi.DrawString("Release", compLabelFont, Brushes.DarkGreen, 75 + CompKnobSpacing * 3, CompressorSepY + 150);
                gdi.DrawString("Makeup", compLabelFont, Brushes.DarkGreen, 75 + CompKnobSpacing * 4, CompressorSepY + 150);

                sectionPen.Color = Color.LightGray;
                gdi.DrawString("High-pass", sectionTitleFont, Brushes.DarkBlue, 1040.0f, 40.0f);
                gdi.DrawString("Filter", sectionTitleFont, Brushes.DarkBlue, 1095, 90);

                gdi.DrawLine(sectionPen, RightColumnX, 160, adjusted.Right, 160);

                gdi.DrawRectangle(BorderPen, adjusted);
                // The compressor separator spans only the left column.
                gdi.DrawLine(BorderPen, adjusted.Left, CompressorSepY, RightColumnX, CompressorSepY);
                BorderPen.Width = 10.0f;
                // Unlike the calibration panel, this thick divider runs the full inset height; the
                // static, shared BorderPen is put back to width 5 after it.
                gdi.DrawLine(BorderPen, RightColumnX, adjusted.Top, RightColumnX, adjusted.Bottom);
                BorderPen.Width = 5.0f;
            }
        }
    }
}
