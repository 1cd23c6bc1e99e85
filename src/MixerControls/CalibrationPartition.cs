/*
 * Draws the calibration panel in two passes: pass 0 paints the background and renders the child
 * controls, and pass 1 overlays section titles, divider lines and labels at fixed pixel positions.
 * Some rows are anchored to CurrentSepY and the right column to RightColumnX. The two loop message
 * setters only store text and request no redraw, so a caller that wants them shown must trigger
 * one. Which labels appear depends on which messages are non-empty.
 */
using System.Drawing;

namespace MixerControls
{
    public class CalibrationPartition : CanvasPartition
    {
        private Pen sectionPen = new Pen(Color.LightGray, 5.0f);
        private Font sectionTitleFont = new Font("Arial", 36.0f, FontStyle.Bold);
        private Font eqLabelFont = new Font("Arial", 30.0f, FontStyle.Bold);
        private Font compLabelFont = new Font("Arial", 24.0f, FontStyle.Bold);
        private Brush dkGrayBrush = new SolidBrush(Color.FromArgb(64, 64, 64));
        private string loopAMsg = string.Empty;
        private string loopBMsg = string.Empty;

        public string LoopAMsg { set { loopAMsg = value; } }
        public string LoopBMsg { set { loopBMsg = value; } }

        protected Brush inputBgColor = Brushes.Black;

        public Brush InputBgColor
        {
            get { return inputBgColor; }
            set { inputBgColor = value; RenderRequest(boundary); }
        }

        public int RightColumnX;
        /// <summary>
        /// Y of the separator between the calibration area and the average-current area; the title,
        /// rule and message rows below it are offsets from it.
        /// </summary>
        public int CurrentSepY;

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
                // sectionPen is recoloured between draws, so each pass 1 starts from light gray.
                sectionPen.Color = Color.LightGray;
                adjusted.Inflate(-(PartitionMargin / 2), -(PartitionMargin / 2));

                gdi.DrawString("Loop", sectionTitleFont, Brushes.DarkBlue, 75.0f, 40.0f);
                gdi.DrawString("Calibration Control", sectionTitleFont, Brushes.DarkBlue, 300.0f, 40.0f);
                // The title is only roughly centred: half the inset width less 200, which gives
                // 500 for a width of 1400.
                gdi.DrawString("Average Current", sectionTitleFont, Brushes.DarkBlue, (adjusted.Right - adjusted.Left) / 2 - 200, CurrentSepY + 30);

                gdi.DrawLine(sectionPen, adjusted.Left, 110, adjusted.Right, 110);
                gdi.DrawLine(sectionPen, adjusted.Left, CurrentSepY + 110, adjusted.Right, CurrentSepY + 110);

                sectionPen.Color = Color.FromArgb(80, 80, 80);
                // This vertical rule sits 170 px right of the column divider and stops at
                // CurrentSepY.
                gdi.DrawLine(sectionPen, RightColumnX + 170, adjusted.Top + 90, RightColumnX + 170, CurrentSepY);
                sectionPen.Color = Color.FromArgb(112, 112, 112);
                // The rule lies halfway between the header rule at 110 and CurrentSepY, so a
                // CurrentSepY of 710 puts it at 410.
                gdi.DrawLine(sectionPen, RightColumnX, 110 + (CurrentSepY - 110) / 2, adjusted.Right, 110 + (CurrentSepY - 110) / 2);

                gdi.DrawString ("Test Tone", eqLabelFont, Brushes.DarkGreen, 490.0f, 510);       

                gdi.DrawString("dB", eqLabelFont, Brushes.DarkGreen, RightColumnX + 50, 300);
                gdi.DrawString("Hz", eqLabelFont, Brushes.DarkGreen, RightColumnX + 50, 650);

                // With only A set, one message line and the Offset label are drawn; with both set,
                // two message lines and the A+B, B and second Amps labels are drawn; otherwise
                // only the Volume label is drawn.
                if (loopAMsg != string.Empty && loopBMsg == string.Empty)
                {
                    gdi.DrawString (loopAMsg, eqLabelFont, Brushes.Black, 50f, CurrentSepY + 200);
                    gdi.DrawString("Offset", eqLabelFont, Brushes.DarkGreen, 835, 160);
                }
                else if (loopAMsg != string.Empty && loopBMsg != string.Empty)
                {
                    gdi.DrawString(loopAMsg, eqLabelFont, Brushes.Black, 50f, CurrentSepY + 200);
                    gdi.DrawString(loopBMsg, eqLabelFont, Brushes.Black, 50f, CurrentSepY + 300);
                    gdi.DrawString("Loop A+B", eqLabelFont, Brushes.DarkGreen, 500, 120);
                    gdi.DrawString("Volume", eqLabelFont, Brushes.DarkGreen, 515, 160);
                    gdi.DrawString("Loop B", eqLabelFont, Brushes.DarkGreen, 825, 120);
                    gdi.DrawString("Offset", eqLabelFont, Brushes.DarkGreen, 835, 160);
                    gdi.DrawString("Amps", eqLabelFont, Brushes.DarkGreen, 1000, CurrentSepY + 300);
                }
                else
                    gdi.DrawString("Volume", eqLabelFont, Brushes.DarkGreen, 515, 160);

                // The first Amps label is drawn in all three message cases.
                gdi.DrawString("Amps", eqLabelFont, Brushes.DarkGreen, 1000, CurrentSepY + 200);

                sectionPen.Color = Color.LightGray;
                gdi.DrawRectangle(BorderPen, adjusted);
                gdi.DrawLine(BorderPen, adjusted.Left, CurrentSepY, adjusted.Right, CurrentSepY);
                // BorderPen is static and shared by all partitions, so its width goes back to 5
                // after the thick column divider.
                BorderPen.Width = 10.0f;
                gdi.DrawLine(BorderPen, RightColumnX, adjusted.Top, RightColumnX, CurrentSepY);
                BorderPen.Width = 5.0f;
            }
        }
    }
}
