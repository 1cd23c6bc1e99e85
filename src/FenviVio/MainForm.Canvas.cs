/*
 * Lays the mixer's controls out on a logical canvas made of partitions, maps that canvas onto the
 * picture box through the current view's scale and offset, and routes mouse input to the
 * partitions. BuildColumns creates the partitions and registers each one through AddPartition.
 * AddPartition grows the boundary rectangle that FitToCanvas fits to the window, and adds the
 * partition to the list that PartitionAt searches in order. The mouse handlers convert client
 * points to logical ones and run a small state machine. In Up, hover is passed to the partitions;
 * in Dn, moves go to adjustPartition until release, double click or leave; in Drag, the view pans.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using MixerControls;

namespace FenviVio
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// The partition that owns the control being adjusted while the mouse is down on it.
        /// </summary>
        private CanvasPartition adjustPartition;

        /// <summary>
        /// Lays the controls into the canvas: one InputPartition column per input (a knob row
        /// per output, then its buttons, fader, meter and name), a BottomPartition under them
        /// for the user names and stereo buttons, an OutputPartition with one section per output
        /// (knob rows and output sections share a height) and the main controls below, and a
        /// SidePartition with the output names.
        /// </summary>
        private void BuildColumns(int inputs, int outputs)
        {
            int margin = COLUMN_MARGIN;
            // This is a static setting, so it holds for every partition that reads it, not only
            // the ones built here.
            CanvasPartition.PartitionMargin = margin;
            // The editors' partitions set this pen's width, which a stock pen refuses.
            CanvasPartition.BorderPen = new Pen(Color.White, 5f);
            matrixBgBrush = new SolidBrush(Color.FromArgb(80, 80, 80));
            outputBgBrush = new SolidBrush(Color.FromArgb(200, 200, 200));
            InputPartition.InputBgColor = Brushes.Black;
            InputPartition.HorizontalLinePen = Pens.Gray;

            // The first control of each kind sets the size for all of its kind, so these arrays
            // need at least one element.
            Size fader = inputFaders[0].Size;
            Size meter = inputVuMeters[0].Size;
            Size button = inputMuteButtons[0].Size;
            Size outFader = outputFaders[0].Size;
            Size outMeter = outputVuMeters[0].Size;
            // Column width is the widest of the fader-plus-meter strip, the knob bitmap and two
            // buttons with a 10 px gap. For example, fader 40, meter 20, knob 50 and button 30
            // give max(60, max(50, 70)) = 70, plus the margin.
            int colWidth = Math.Max(fader.Width + meter.Width, Math.Max(inputKnobBmp.Width, 2 * button.Width + 10)) + margin;

            // A knob row and an output section are the same height, so the rows line up.
            int knobHeight = Math.Max(inputKnobBmp.Height, Math.Max(outFader.Height + outMeter.Height, 2 * labelBmp.Height)) + margin;
            InputPartition.KnobHeight = knobHeight;
            // This is the bottom of the last knob row. For example, margin 10, 4 outputs and
            // knobHeight 60 give 5 + 240 = 245.
            int bottomKnobY = margin / 2 + outputs * knobHeight;

            int rowPitch = button.Height + 10;
            int buttonsY = bottomKnobY + margin / 2;
            // Four button rows sit above the fader: three paired rows and the priority row.
            int faderY = buttonsY + 4 * rowPitch;
            int nameY = faderY + fader.Height + 10;
            int inputHeight = nameY + labelBmp.Height + margin;

            for (int input = 0; input < inputs; input++)
            {
                InputPartition partition = new InputPartition();
                partition.Location = new Point(input * colWidth, 0);
                partition.Size = new Size(colWidth, inputHeight);
                partition.BgColor = matrixBgBrush;
                partition.OutputChannelCount = outputs;
                partition.BottomKnobY = bottomKnobY;
                // Even inputs are Left and odd inputs are Right, except that a last input with an
                // even index has no partner and gets None. With 5 inputs, input 4 gives 4+1<5
                // false and 4%2==0, so None. With 4 inputs, input 3 is still Right because 3%2==1.
                partition.StereoChannel = (input + 1 < inputs || input % 2 == 1) ? (input % 2 == 0 ? eStereoChannel.Left : eStereoChannel.Right) : eStereoChannel.None;

                for (int output = 0; output < outputs; output++)
                    partition.AddControl(inputKnobs[input, output], colWidth / 2, margin / 2 + output * knobHeight + knobHeight / 2);

                // The two button centres sit half a button plus 5 px either side of the column
                // centre, which leaves a 10 px gap between the pair.
                int left = colWidth / 2 - button.Width / 2 - 5;
                int right = colWidth / 2 + button.Width / 2 + 5;
                partition.AddControl(input48vButtons[input], left, buttonsY + rowPitch / 2);
                partition.AddControl(inputTypeButtons[input], right, buttonsY + rowPitch / 2);
                partition.AddControl(inputTrimButtons[input], left, buttonsY + rowPitch * 3 / 2);
                partition.AddControl(inputFxButtons[input], right, buttonsY + rowPitch * 3 / 2);
                partition.AddControl(inputMuteButtons[input], left, buttonsY + rowPitch * 5 / 2);
                partition.AddControl(inputSoloButtons[input], right, buttonsY + rowPitch * 5 / 2);
                partition.AddControl(inputPriorityButtons[input], colWidth / 2, buttonsY + rowPitch * 7 / 2);

                // This offset centres the fader and meter pair in the column; the meter's centre
                // follows right after the fader's full width.
                int stripLeft = (colWidth - fader.Width - meter.Width) / 2;
                partition.AddControl(inputFaders[input], stripLeft + fader.Width / 2, faderY + fader.Height / 2);
                partition.AddControl(inputVuMeters[input], stripLeft + fader.Width + meter.Width / 2, faderY + meter.Height / 2);
                partition.AddControl(inputPhyNames[input], colWidth / 2, nameY + labelBmp.Height / 2);
                AddPartition(partition);
            }

            // Output sections, then the main controls below the last one.
            Size stereo = outputStereoButtons.Length > 0 ? outputStereoButtons[0].Size : Size.Empty;
            // The section needs room for the fader, three buttons at a 10 px pitch and the stereo
            // button, or for the wider of the status box and the main meter plus both margins,
            // whichever is larger.
            int outWidth = Math.Max(margin + outFader.Width + 3 * (button.Width + 10) + stereo.Width + 10, Math.Max(mainStatusMessages.Size.Width, mainVuA.Size.Width) + 2 * margin);
            int outLeft = inputs * colWidth;
            OutputPartition outPartition = new OutputPartition();
            outPartition.Location = new Point(outLeft, 0);
            outPartition.BgColor = outputBgBrush;
            outPartition.OutputChannelCount = outputs;
            outPartition.BottomKnobY = bottomKnobY;
            outPartition.LogoBmp = logoBmp;
            outPartition.vuScaleBmp = mainVuCenterBmp;

            // Main controls start 50 px below the last knob row, leaving the logo bitmap's height
            // plus 10 px above them.
            int mainY = bottomKnobY + 50 + logoBmp.Height + 10;
            int mainX = outWidth / 2;
            // The A meter, the centre scale bitmap and the B meter are stacked with no gaps, then
            // the mode buttons follow 10 px lower.
            int modeY = mainY + mainVuA.Size.Height + mainVuCenterBmp.Height + mainVuB.Size.Height + 10;
            int statusY = modeY + mainModeButtons[0].Size.Height + 10;
            int outHeight = statusY + mainStatusMessages.Size.Height + margin;
            // This height is shared by the output, bottom and side partitions, so all three end on
            // the same line. The input side needs its column plus a name row, a stereo button and
            // two margins.
            int height = Math.Max(outHeight, inputHeight + labelBmp.Height + stereo.Height + 2 * margin);
            outPartition.Size = new Size(outWidth, height);

            for (int output = 0; output < outputs; output++)
            {
                // Two half margins are used here rather than one margin, so for an odd margin the
                // section starts one pixel higher than margin would put it.
                int top = margin / 2 + output * knobHeight + margin / 2;
                int x = margin + outFader.Width / 2;
                outPartition.AddControl(outputFaders[output], x, top + outFader.Height / 2);
                outPartition.AddControl(outputVuMeters[output], margin + outMeter.Width / 2, top + outFader.Height + outMeter.Height / 2);
                x = margin + outFader.Width + 10 + button.Width / 2;
                outPartition.AddControl(outputMuteButtons[output], x, top + button.Height / 2);
                outPartition.AddControl(outputSoloButtons[output], x + button.Width + 10, top + button.Height / 2);
                outPartition.AddControl(outputFxButtons[output], x + 2 * (button.Width + 10), top + button.Height / 2);
            }
            // A pair's stereo button sits on the line between its two sections.
            for (int pair = 0; pair < outputStereoButtons.Length; pair++)
                outPartition.AddControl(outputStereoButtons[pair], outWidth - margin - stereo.Width / 2, margin / 2 + (2 * pair + 1) * knobHeight);

            outPartition.AddControl(mainVuA, mainX, mainY + mainVuA.Size.Height / 2);
            outPartition.AddControl(mainVuB, mainX, mainY + mainVuA.Size.Height + mainVuCenterBmp.Height + mainVuB.Size.Height / 2);
            int modePitch = mainModeButtons[0].Size.Width + 10;
            for (int mode = 0; mode < mainModeButtons.Length; mode++)
                outPartition.AddControl(mainModeButtons[mode], mainX + (mode - 1) * modePitch, modeY + mainModeButtons[mode].Size.Height / 2);
            outPartition.AddControl(mainStatusMessages, mainX, statusY + mainStatusMessages.Size.Height / 2);
            AddPartition(outPartition);

            // The user names and the input stereo buttons under the input columns.
            BottomPartition bottom = new BottomPartition();
            // Static, like the margin, so every BottomPartition uses this row height.
            BottomPartition.ControlHeight = labelBmp.Height + margin;
            bottom.Location = new Point(0, inputHeight);
            bottom.Size = new Size(inputs * colWidth, height - inputHeight);
            bottom.BgColor = stereoPartitionBgBrush;
            bottom.ColumnCount = inputs - 1;
            bottom.ColumnWidth = colWidth + margin;
            for (int input = 0; input < inputs; input++)
                bottom.AddControl(inputUserNames[input], input * colWidth + colWidth / 2, BottomPartition.ControlHeight / 2);
            for (int pair = 0; pair < inputStereoButtons.Length; pair++)
                bottom.AddControl(inputStereoButtons[pair], (2 * pair + 1) * colWidth, BottomPartition.ControlHeight + margin / 2 + inputStereoButtons[pair].Size.Height / 2);
            AddPartition(bottom);

            // The output names, one row per output section.
            SidePartition side = new SidePartition();
            SidePartition.ControlWidth = labelBmp.Width;
            side.Location = new Point(outLeft + outWidth, 0);
            side.Size = new Size(labelBmp.Width + 2 * margin, height);
            side.BgColor = outputBgBrush;
            side.ColumnCount = outputs;
            // The knob row height is reused, matching the pitch of the output sections.
            side.ColumnWidth = knobHeight;
            int sideX = margin + labelBmp.Width / 2;
            for (int output = 0; output < outputs; output++)
            {
                int middle = margin / 2 + output * knobHeight + knobHeight / 2;
                // The physical name sits 5 px above the row's middle and the user name 5 px below
                // it, so the two labels are centred as a pair.
                side.AddControl(outputPhyNames[output], sideX, middle - labelBmp.Height / 2 - 5);
                side.AddControl(outputUserNames[output], sideX, middle + labelBmp.Height / 2 + 5);
            }
            // The slave message takes the place of Loop B's user name while it shows.
            if (outputSlaveMessage != null)
                side.AddControl(outputSlaveMessage, sideX, margin / 2 + knobHeight + knobHeight / 2 + labelBmp.Height / 2 + 5);
            AddPartition(side);
        }

        /// <summary>
        /// Each registered partition is shown, can ask for a repaint through RenderRequest, and
        /// widens the boundary that FitToCanvas fits.
        /// </summary>
        private void AddPartition(CanvasPartition partition)
        {
            partition.Visible = true;
            partition.RenderRequestEvent += RenderRequest;
            partitionList.Add(partition);
            boundary = Rectangle.Union(boundary, partition.Boundary);
        }

        #region Canvas view

        internal void FitToCanvas()
        {
            // This check avoids a zero-sized client area, such as a minimised window, which would
            // give a zero scale.
            if (boundary.IsEmpty || pbMain.ClientRectangle.Width == 0 || pbMain.ClientRectangle.Height == 0)
                return;

            // The smaller ratio fits the whole canvas; the spare room on the other axis is split
            // evenly.
            float xRatio = (float)pbMain.ClientRectangle.Width / boundary.Width;
            float yRatio = (float)pbMain.ClientRectangle.Height / boundary.Height;
            AppState.View view = appState.currentView;
            // For example, a 800x600 client and a 1600x900 boundary at the origin give xRatio 0.5
            // and yRatio 0.667. Width limits the fit, so the scale is 0.5 and the y offset is (600
            // - 450) / 2 = 75.
            if (xRatio < yRatio)
            {
                view.pageScale = xRatio;
                view.pageOffset = new PointF(-boundary.X * xRatio, (pbMain.ClientRectangle.Height - boundary.Height * xRatio) / 2 - boundary.Y * xRatio);
            }
            else
            {
                view.pageScale = yRatio;
                view.pageOffset = new PointF((pbMain.ClientRectangle.Width - boundary.Width * yRatio) / 2 - boundary.X * yRatio, -boundary.Y * yRatio);
            }
            pbMain.Invalidate();
        }

        internal Point ClientToLogical(Point client)
        {
            AppState.View view = appState.currentView;
            // This inverts LogicalToClient: logical = (client - offset) / scale, rounded. With
            // scale 0.5 and offset (0, 75), client (100, 175) becomes logical (200, 200).
            return new Point((int)Math.Round((client.X - view.pageOffset.X) / view.pageScale), (int)Math.Round((client.Y - view.pageOffset.Y) / view.pageScale));
        }

        internal Rectangle ClientToLogical(Rectangle client)
        {
            Point pt1 = ClientToLogical(new Point(client.Left, client.Top));
            Point pt2 = ClientToLogical(new Point(client.Right, client.Bottom));
            // Right and Bottom are mapped as corners, and the +1 keeps the converted size
            // inclusive of both ends.
            return new Rectangle(pt1.X, pt1.Y, pt2.X - pt1.X + 1, pt2.Y - pt1.Y + 1);
        }

        internal Point LogicalToClient(Point logical)
        {
            AppState.View view = appState.currentView;
            return new Point((int)Math.Round(logical.X * view.pageScale + view.pageOffset.X), (int)Math.Round(logical.Y * view.pageScale + view.pageOffset.Y));
        }

        internal Rectangle LogicalToClient(Rectangle logical)
        {
            Point pt1 = LogicalToClient(new Point(logical.Left, logical.Top));
            Point pt2 = LogicalToClient(new Point(logical.Right, logical.Bottom));
            // This follows the same corner mapping as the client-to-logical rectangle, going the
            // other way.
            return new Rectangle(pt1.X, pt1.Y, pt2.X - pt1.X + 1, pt2.Y - pt1.Y + 1);
        }

        private CanvasPartition PartitionAt(Point logical)
        {
            // The first partition in list order that contains the point wins, so where partitions
            // overlap the earlier one takes the click.
            foreach (CanvasPartition partition in partitionList)
            {
                if (partition.Contains(logical))
                    return partition;
            }
            return null;
        }

        /// <summary>
        /// Places a child window at the mouse, where the control that opens it was clicked, kept
        /// inside the screen that shows the canvas.
        /// </summary>
        internal Point LocateChildWindow(Form child, MixerControl control, PictureBox canvas)
        {
            Rectangle screen = Screen.FromControl(canvas).WorkingArea;
            // The window opens 20 px right of and below the cursor. It is clamped so it ends
            // inside the working area; a child larger than the screen is pinned to the left or top
            // edge.
            Point at = Cursor.Position;
            at.Offset(20, 20);
            at.X = Math.Max(screen.Left, Math.Min(at.X, screen.Right - child.Width));
            at.Y = Math.Max(screen.Top, Math.Min(at.Y, screen.Bottom - child.Height));
            return at;
        }

        #endregion

        #region Canvas mouse handling

        private void tsbtZoomAll_Click(object sender, EventArgs e)
        {
            FitToCanvas();
        }

        private void pbMain_MouseEnter(object sender, EventArgs e)
        {
            // Taking focus on entry lets the wheel handler receive events while the cursor is over
            // the canvas.
            if (pbMain.Focused == false)
                pbMain.Focus();
            // The entry point becomes the reference for the first pan delta and for a later leave.
            lastClientMouseLocation = pbMain.PointToClient(Cursor.Position);
        }

        private void pbMain_MouseLeave(object sender, EventArgs e)
        {
            // Releases a control that still holds the mouse.
            if (mouseState == eMouseState.Dn && adjustPartition != null)
            {
                // A leave event carries no position, so the last seen client point stands in for
                // the release, sent as a left button up.
                Point pt = ClientToLogical(lastClientMouseLocation);
                adjustPartition.OnMouseUp(pt, new MouseEventArgs(MouseButtons.Left, 1, pt.X, pt.Y, 0));
                adjustPartition = null;
                mouseState = eMouseState.Up;
            }
        }

        private void pbMain_MouseWheel(object sender, MouseEventArgs e)
        {
            // Only a plain wheel or Ctrl alone zooms; any other modifier combination is ignored.
            if (ModifierKeys != Keys.None && ModifierKeys != Keys.Control)
                return;

            // The logical point under the cursor stays under it after the zoom step.
            Point pt = ClientToLogical(e.Location);
            AppState.View view = appState.currentView;
            float startScale = view.pageScale;
            float step = (ModifierKeys == Keys.Control) ? 0.9375f : 0.875f;
            if (e.Delta < 0)
            {
                // The limits are tested before the step, so the scale can end one step past 0.1 or
                // 2.0.
                if (view.pageScale > 0.1f)
                    view.pageScale *= step;
            }
            else if (view.pageScale < 2.0f)
            {
                view.pageScale /= step;
            }
            // Near 1:1 snaps to it, except a step away from 1:1, as a Ctrl step lands inside.
            if (view.pageScale >= 0.92f && view.pageScale <= 1.08f && startScale != 1.0f)
                view.pageScale = 1.0f;

            // The offset is solved from client = logical*scale + offset, so pt maps back to
            // e.Location at the new scale.
            view.pageOffset = new PointF(e.Location.X - pt.X * view.pageScale, e.Location.Y - pt.Y * view.pageScale);
            pbMain.Invalidate();
        }

        private void pbMain_MouseDown(object sender, MouseEventArgs e)
        {
            // Presses that arrive while an adjust or a pan is already running are ignored.
            if (mouseState != eMouseState.Up)
                return;

            Point pt = ClientToLogical(e.Location);
            CanvasPartition partition = PartitionAt(pt);
            if (partition != null)
            {
                // The move comes first so the partition knows what lies under pt before it handles
                // the press and sets AdjustTarget.
                partition.OnMouseMove(pt);
                partition.OnMouseDown(pt, e);
                if (partition.AdjustTarget != null)
                {
                    adjustPartition = partition;
                    mouseState = eMouseState.Dn;
                    // Ctrl gives fine steps on knobs.
                    if (partition.AdjustTarget is RotoryKnob && ModifierKeys == Keys.Control)
                        (partition.AdjustTarget as RotoryKnob).MouseMultiplier = 1;
                    return;
                }
            }

            // A left press on empty canvas pans the view.
            if (e.Button == MouseButtons.Left)
            {
                pbMain.Cursor = panCursor;
                mouseState = eMouseState.Drag;
            }
        }

        private void pbMain_MouseMove(object sender, MouseEventArgs e)
        {
            Point pt = ClientToLogical(e.Location);

            switch (mouseState)
            {
                case eMouseState.Up:
                    // The status fields are cleared on every hover move and refilled only when a
                    // target is under the cursor.
                    stsControlName.Text = "";
                    stsControlValue.Text = "";
                    CanvasPartition partition = PartitionAt(pt);
                    if (partition != null)
                    {
                        partition.OnMouseMove(pt);
                        if (partition.MouseOverTarget != null)
                        {
                            stsControlName.Text = partition.MouseOverTarget.Name;
                            stsControlValue.Text = partition.MouseOverTarget.ToString();
                        }
                    }
                    break;

                case eMouseState.Drag:
                    AppState.View view = appState.currentView;
                    // The pan delta is measured from lastClientMouseLocation, which is updated at
                    // the end of every move in every state.
                    view.pageOffset = new PointF(view.pageOffset.X + e.Location.X - lastClientMouseLocation.X, view.pageOffset.Y + e.Location.Y - lastClientMouseLocation.Y);
                    pbMain.Invalidate();
                    break;

                case eMouseState.Dn:
                    if (adjustPartition != null && adjustPartition.AdjustTarget != null)
                    {
                        adjustPartition.OnMouseMove(pt);
                        stsControlValue.Text = adjustPartition.AdjustTarget.ToString();
                    }
                    break;
            }
            lastClientMouseLocation = e.Location;
        }

        private void pbMain_MouseUp(object sender, MouseEventArgs e)
        {
            Point pt = ClientToLogical(e.Location);

            // A release while in Up changes nothing; a pan or an adjust ends here and returns to
            // Up.
            if (mouseState == eMouseState.Drag)
            {
                pbMain.Cursor = Cursors.Default;
                mouseState = eMouseState.Up;
            }
            else if (mouseState == eMouseState.Dn && adjustPartition != null)
            {
                adjustPartition.OnMouseUp(pt, e);
                adjustPartition = null;
                mouseState = eMouseState.Up;
            }
        }

        private void pbMain_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            Point pt = ClientToLogical(e.Location);
            // The second press began an adjust; it ends here, so the entry box a double click
            // may open doesn't leave the control following the mouse.
            if (mouseState == eMouseState.Dn && adjustPartition != null)
            {
                adjustPartition.OnMouseUp(pt, e);
                adjustPartition = null;
                mouseState = eMouseState.Up;
            }
            CanvasPartition partition = PartitionAt(pt);
            if (partition != null)
                partition.OnMouseMove(pt);

            // A double click on empty canvas fits the view.
            if (partition == null || partition.MouseOverTarget == null)
            {
                FitToCanvas();
                return;
            }
            partition.OnDoubleClick(pt, e);
        }

        #endregion
    }
}
