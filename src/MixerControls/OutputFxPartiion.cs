/*
 * Draws the output-effects panel for the output channel chosen by currentFxIndex on the parent
 * form, in two passes: pass 0 paints the background and the child controls, and pass 1 draws
 * titles, divider lines and captions on top. Pass 1 reads parent.outputChannelType and
 * parent.appState, so parent must be set before the first render. Positions are mostly fixed pixel
 * coordinates, combined with the layout fields RightColumnX, AgcSepY, AgcKnobSpacing and
 * OutputSepY. A Loop-type channel gets the equalizer, AGC, filter and output-delay sections, and
 * any other channel gets the equalizer only. Whether the Metal/Comp and AGC captions appear
 * depends on the amp model, LoopMode and currentFxIndex.
 */
using System;
using System.Drawing;

using FenviVio;

namespace MixerControls
{
    public class OutputFxPartiion : CanvasPartition
    {

        /// <summary>
        /// sectionPen is shared by all the dividers in pass 1. Its colour is switched between light
        /// gray and two darker grays during the pass, and reset at the start of each pass 1.
        /// </summary>
        private Pen sectionPen = new Pen(Color.LightGray, 5f);
        private Font sectionTitleFont = new Font("Arial", 36f, FontStyle.Bold);
        private Font eqLabelFont = new Font("Arial", 30, FontStyle.Bold);
        private Font compLabelFont = new Font("Arial", 24, FontStyle.Bold);

        /// <summary>
        /// Dark gray brush for the High Pass and Low Pass captions in the right column.
        /// </summary>
        private Brush dkGrayBrush = new SolidBrush(Color.FromArgb(64, 64, 64));

        protected Brush inputBgColor = Brushes.Black;
        /// <summary>
        /// Setting InputBgColor stores the brush and asks for a repaint of the whole partition
        /// boundary.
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

        /// <summary>
        /// X of the vertical divider between the left area (equalizer/AGC) and the right column
        /// (filters/output). Horizontal dividers on the left stop at this x, and those on the right
        /// start at it.
        /// </summary>
        public int RightColumnX;
        /// <summary>
        /// Y of the border line between the equalizer and AGC areas. The AGC title is drawn at +40,
        /// its divider at +150, the knob captions at +190 and Off/Max at +395.
        /// </summary>
        public int AgcSepY;
        /// <summary>
        /// Horizontal step between AGC knob captions: Range at x 260, Hold at 265 + spacing and
        /// Rate at 265 + 2 × spacing. For example, a spacing of 200 puts Hold at 465 and Rate at
        /// 665.
        /// </summary>
        public int AgcKnobSpacing;
        public int CompKnobSpacing;
        /// <summary>
        /// Y of the border between the filters and output-delay areas in the right column. The
        /// Output and Delay titles go at +15 and +75, and a divider at +150.
        /// </summary>
        public int OutputSepY;

        public MainForm parent;
        /// <summary>
        /// Index into parent.outputChannelType. It is also compared with 1 (loop layout) and 3
        /// (non-loop layout) in the DL210 checks.
        /// </summary>
        public int currentFxIndex;
        /// <summary>
        /// When true, DL210 and DL210_20 models show the Metal/Comp and AGC captions whatever
        /// currentFxIndex is.
        /// </summary>
        public bool LoopMode;

        public override void Render(Graphics gdi, Rectangle clipRect, int pass)
        {
            // Skips all drawing when the partition lies wholly outside the area being repainted.
            if (!boundary.IntersectsWith(clipRect))
                return;

            // Rectangle is a struct, so inflating r in pass 1 leaves boundary unchanged.
            Rectangle r = boundary;

            // Pass 0 paints the background before the controls so they appear over it. Pass 1
            // draws over the controls. Any other pass value draws nothing.
            if (pass == 0)
            {
                gdi.FillRectangle(bgColor, r);

                foreach (MixerControl control in partitionControls)
                    control.Render(gdi, clipRect);
            }

            if (pass == 1)
            {
                // Reset, because the previous pass 1 left the pen set to a darker gray.
                sectionPen.Color = Color.LightGray;

                // Insets r by half the margin on each edge. For example, a margin of 20 moves each
                // edge in by 10, so width and height shrink by 20.
                r.Inflate(-(CanvasPartition.PartitionMargin / 2), -(CanvasPartition.PartitionMargin / 2));

                if (parent.outputChannelType[currentFxIndex] == MainForm.eOutputChannelTypes.Loop)
                {
                    gdi.DrawString("Equalizer", sectionTitleFont, Brushes.DarkBlue, 415f, 40f);
                    gdi.DrawLine(sectionPen, r.Left, 120, RightColumnX, 120);

                    // For DL210 and DL210_20 the AGC title and divider appear only with LoopMode
                    // or currentFxIndex 1. For any other model they always appear.
                    if (parent.appState.AmpModel == AppState.eAmpModel.DL210 || parent.appState.AmpModel == AppState.eAmpModel.DL210_20)
                    {
                        if (LoopMode || currentFxIndex == 1) // If loop mode or for Output Channel #2
                        {
                            gdi.DrawString("AGC", sectionTitleFont, Brushes.DarkBlue, 470f, AgcSepY + 40f);
                            gdi.DrawLine(sectionPen, r.Left, AgcSepY + 150, RightColumnX, AgcSepY + 150);
                        }
                    }
                    else // Else, it's a DL100
                    {
                        gdi.DrawString("AGC", sectionTitleFont, Brushes.DarkBlue, 470f, AgcSepY + 40f);
                        gdi.DrawLine(sectionPen, r.Left, AgcSepY + 150, RightColumnX, AgcSepY + 150);
                    }

                    // The darker pen draws the vertical line at x 160, which separates the Hz/dB
                    // caption column from the knobs, and the line at y 220 under the
                    // Bass/Mid/Treble captions.
                    sectionPen.Color = Color.FromArgb(80, 80, 80);
                    gdi.DrawLine(sectionPen, 160, 120, 160, AgcSepY);
                    gdi.DrawLine(sectionPen, r.Left, 220, RightColumnX, 220);

                    sectionPen.Color = Color.FromArgb(112, 112, 112);
                    // The line at y 420 lies between the Hz row (y 300) and the dB row (y 500).
                    gdi.DrawLine(sectionPen, r.Left, 420, RightColumnX, 420);

                    // Equalizer labels
                    gdi.DrawString("Bass", eqLabelFont, Brushes.DarkGreen, 265f, 160f);
                    gdi.DrawString("Mid", eqLabelFont, Brushes.DarkGreen, 480f, 160f);
                    gdi.DrawString("Treble", eqLabelFont, Brushes.DarkGreen, 650f, 160f);

                    if (parent.appState.AmpModel == AppState.eAmpModel.DL210 || parent.appState.AmpModel == AppState.eAmpModel.DL210_20)
                    {
                        if (LoopMode || currentFxIndex == 1) // If loop mode or for Output Channel #2
                        {
                            // Metal and Comp are stacked at y 130 and 170 as a two-line caption at
                            // x 860–865.
                            gdi.DrawString("Metal", eqLabelFont, Brushes.DarkGreen, 865f, 130f);
                            gdi.DrawString("Comp", eqLabelFont, Brushes.DarkGreen, 860f, 170f);
                        }
                    }
                    else // Else, it's a DL100
                    {
                        gdi.DrawString("Metal", eqLabelFont, Brushes.DarkGreen, 865f, 130f);
                        gdi.DrawString("Comp", eqLabelFont, Brushes.DarkGreen, 860f, 170f);
                    }

                    gdi.DrawString("Hz", eqLabelFont, Brushes.DarkGreen, 60f, 300f);
                    gdi.DrawString("dB", eqLabelFont, Brushes.DarkGreen, 60f, 500f);

                    // AGC labels
                    if (parent.appState.AmpModel == AppState.eAmpModel.DL210 || parent.appState.AmpModel == AppState.eAmpModel.DL210_20)
                    {
                        if (LoopMode || currentFxIndex == 1) // If loop mode or for Output Channel #2
                        {
                            gdi.DrawString("Range", eqLabelFont, Brushes.DarkGreen, 260f, AgcSepY + 190f);
                            gdi.DrawString("Hold", eqLabelFont, Brushes.DarkGreen, 265f + AgcKnobSpacing, AgcSepY + 190f);
                            gdi.DrawString("Rate", eqLabelFont, Brushes.DarkGreen, 265f + AgcKnobSpacing * 2, AgcSepY + 190f);
                            // The smaller Off and Max captions sit at x 235 and 335, on either
                            // side of the Range caption's x of 260.
                            gdi.DrawString("Off", compLabelFont, Brushes.DarkGreen, 235f, AgcSepY + 395f);
                            gdi.DrawString("Max", compLabelFont, Brushes.DarkGreen, 335f, AgcSepY + 395f);
                        }
                    }
                    else // Else, it's a DL100
                    {
                        gdi.DrawString("Range", eqLabelFont, Brushes.DarkGreen, 260f, AgcSepY + 190f);
                        gdi.DrawString("Hold", eqLabelFont, Brushes.DarkGreen, 265f + AgcKnobSpacing, AgcSepY + 190f);
                        gdi.DrawString("Rate", eqLabelFont, Brushes.DarkGreen, 265f + AgcKnobSpacing * 2, AgcSepY + 190f);
                        gdi.DrawString("Off", compLabelFont, Brushes.DarkGreen, 235f, AgcSepY + 395f);
                        gdi.DrawString("Max", compLabelFont, Brushes.DarkGreen, 335f, AgcSepY + 395f);
                    }

                    // Back to light gray for the right-column dividers drawn below.
                    sectionPen.Color = Color.LightGray;

                    // Filter labels
                    gdi.DrawString("Filters", sectionTitleFont, Brushes.DarkBlue, 1105f, 40f);
                    gdi.DrawString("Output", sectionTitleFont, Brushes.DarkBlue, 1095f, OutputSepY + 15f);
                    gdi.DrawString("Delay", sectionTitleFont, Brushes.DarkBlue, 1112f, OutputSepY + 75f);
                    gdi.DrawLine(sectionPen, RightColumnX, 120, r.Right, 120);
                    gdi.DrawLine(sectionPen, RightColumnX, OutputSepY + 150, r.Right, OutputSepY + 150);
                    gdi.DrawString("High Pass", compLabelFont, dkGrayBrush, 1098f, 250f);
                    gdi.DrawString("Low Pass", compLabelFont, dkGrayBrush, 1103f, 375f);
                    // This line uses BorderPen rather than sectionPen, so the Filters/Output
                    // boundary is drawn with the same pen as the partition outline.
                    gdi.DrawLine(BorderPen, RightColumnX, OutputSepY, r.Right, OutputSepY);
                }
                else // Output Channel #1 and #2
                {
                    // Non-loop channels repeat the equalizer part of the loop layout but draw no
                    // AGC captions and nothing in the right column.
                    gdi.DrawString("Equalizer", sectionTitleFont, Brushes.DarkBlue, 415f, 40f);
                    gdi.DrawLine(sectionPen, r.Left, 120, RightColumnX, 120);

                    sectionPen.Color = Color.FromArgb(80, 80, 80);
                    gdi.DrawLine(sectionPen, 160, 120, 160, AgcSepY);
                    gdi.DrawLine(sectionPen, r.Left, 220, RightColumnX, 220);

                    sectionPen.Color = Color.FromArgb(112, 112, 112);
                    gdi.DrawLine(sectionPen, r.Left, 420, RightColumnX, 420);

                    // Equalizer labels
                    gdi.DrawString("Bass", eqLabelFont, Brushes.DarkGreen, 265f, 160f);
                    gdi.DrawString("Mid", eqLabelFont, Brushes.DarkGreen, 480f, 160f);
                    gdi.DrawString("Treble", eqLabelFont, Brushes.DarkGreen, 650f, 160f);

                    if (parent.appState.AmpModel == AppState.eAmpModel.DL210 || parent.appState.AmpModel == AppState.eAmpModel.DL210_20)
                    {
                        // In this layout, DL210 and DL210_20 show Metal/Comp only with LoopMode or
                        // currentFxIndex 3. Other models always show them.
                        if (LoopMode || currentFxIndex == 3) // If loop mode or for Output Channel #2
                        {
                            gdi.DrawString("Metal", eqLabelFont, Brushes.DarkGreen, 865f, 130f);
                            gdi.DrawString("Comp", eqLabelFont, Brushes.DarkGreen, 860f, 170f);
                        }
                    }
                    else // Else, it's a DL100
                    {
                        gdi.DrawString("Metal", eqLabelFont, Brushes.DarkGreen, 865f, 130f);
                        gdi.DrawString("Comp", eqLabelFont, Brushes.DarkGreen, 860f, 170f);
                    }

                    gdi.DrawString("Hz", eqLabelFont, Brushes.DarkGreen, 60f, 300f);
                    gdi.DrawString("dB", eqLabelFont, Brushes.DarkGreen, 60f, 500f);
                }

                // The outline and the equalizer/AGC border line are drawn for both layouts, after
                // the captions.
                gdi.DrawRectangle(BorderPen, r);
                gdi.DrawLine(BorderPen, r.Left, AgcSepY, RightColumnX, AgcSepY);
                // The column divider is drawn at width 10, then BorderPen is set back to 5 so
                // later lines drawn with it are at 5.
                BorderPen.Width = 10f;
                gdi.DrawLine(BorderPen, RightColumnX, r.Top, RightColumnX, r.Bottom);
                BorderPen.Width = 5f;
            }
        }
    }
}
