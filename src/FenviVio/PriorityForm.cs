/*
 * Shows one amplifier setting, a priority-channel selector and a threshold knob, as mixer controls
 * drawn on a zoomable, pannable picture box. The constructor loads the bitmaps, builds the
 * controls and places them in a single PriorityPartition, which then gets every paint, mouse event
 * and hit test in logical coordinates. The pageScale and pageOffset fields map logical points to
 * client points as client = logical * scale + offset; paint, hit tests, zoom and pan all rely on
 * this mapping. LoadControlValues and SaveControlValues move values in and out and pick one of two
 * selector buttons by amplifier model.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using MixerControls;
using System.Reflection;

namespace FenviVio
{
    public partial class PriorityForm : Form
    {
        /// <summary>
        /// Mouse gesture in progress: Idle until a left press, then Adjust if the press hit a
        /// control with an adjust target, otherwise Pan, until the matching button release.
        /// </summary>
        private enum eMouseState
        {
            Idle,
            Pan,
            Adjust
        }
        
        MainForm parent;

        /// <summary>
        /// Logical extent of all placed controls, used by FitToCanvas; it stays empty until
        /// BuildHereticControls unions in the partition's boundary.
        /// </summary>
        Rectangle boundary = Rectangle.Empty;        
        eMouseState mouseState;
        Point lastClientMouseLocation;              // sampled mouse position from last event
        /// <summary>
        /// Together with pageOffset this maps a logical point to client coordinates as logical *
        /// pageScale + pageOffset.
        /// </summary>
        float pageScale;                            // magnification factor for displayed page
        PointF pageOffset;                          // offset of logical origin in client onordinates
        Font labelFontSm = new Font("Arial", 20, FontStyle.Bold);
        Font labelFontLg = new Font("Arial", 24, FontStyle.Bold);
        
        PriorityPartition partition = new PriorityPartition();

        /// <summary>
        /// Only one of these two selector buttons is made visible, by amplifier model; both share
        /// one logical position.
        /// </summary>
        internal PushButton priorityX07Button = new PushButton();
        internal PushButton priority210Button = new PushButton();
        internal RotoryKnob priorityThresholdKnob = new RotoryKnob();

        Bitmap priorityOffBmp;
        Bitmap priorityDigLBmp;
        Bitmap priorityDigRBmp;
        Bitmap priorityMic1Bmp;
        Bitmap priorityMic2Bmp;
        Bitmap priorityLine1Bmp;
        Bitmap priorityLine2Bmp;
        Bitmap priority70_100Bmp;
        
        /// <summary>
        /// Reused on every paint and reset to identity before each rebuild.
        /// </summary>
        Matrix gdiMatrix = new Matrix(1, 0, 0, 1, 0, 0);

        public PriorityForm(MainForm parent)
        {
            this.parent = parent;

            // The bitmaps must load before BuildHereticControls, because it hands them to the
            // buttons.
            InitializeComponent();

            // Wired here in code rather than in InitializeComponent; wheel events reach the
            // picture box only while it has focus, which pbMain_MouseEnter provides.
            pbMain.MouseWheel += pbMain_MouseWheel;

            LoadBitmapResources();

            BuildHereticControls();
        }

        private void LoadBitmapResources()
        {
            // If a resource name isn't found the stream is null and the Bitmap constructor throws,
            // so the form can't be built.
            Assembly assembly = this.GetType().Assembly;

            priorityOffBmp = new Bitmap(assembly.GetManifestResourceStream("DigiLoop.Resources.Off.bmp"));
            priorityDigLBmp = new Bitmap(assembly.GetManifestResourceStream("DigiLoop.Resources.Dig L.bmp"));
            priorityDigRBmp = new Bitmap(assembly.GetManifestResourceStream("DigiLoop.Resources.Dig R.bmp"));
            priorityMic1Bmp = new Bitmap(assembly.GetManifestResourceStream("DigiLoop.Resources.Mic 1.bmp"));
            priorityMic2Bmp = new Bitmap(assembly.GetManifestResourceStream("DigiLoop.Resources.Mic 2.bmp"));
            priorityLine1Bmp = new Bitmap(assembly.GetManifestResourceStream("DigiLoop.Resources.Line 1.bmp"));
            priorityLine2Bmp = new Bitmap(assembly.GetManifestResourceStream("DigiLoop.Resources.Line 2.bmp"));
            priority70_100Bmp = new Bitmap(assembly.GetManifestResourceStream("DigiLoop.Resources.70-100V.bmp"));
        }
        
        /// <summary>
        /// Sets up both selector buttons and the threshold knob and places them in the partition.
        /// Each image is paired with a tile of the same index, and that index is the button value,
        /// so 0 means Off on both buttons.
        /// </summary>
        private void BuildHereticControls()
        {
            priorityX07Button.Name = "Priority Button";
            priorityX07Button.AddImage(priorityOffBmp);
            priorityX07Button.AddImage(priorityMic1Bmp);
            priorityX07Button.AddImage(priorityLine2Bmp);
            priorityX07Button.AddImage(priority70_100Bmp);
            priorityX07Button.AddImage(priorityDigLBmp);
            priorityX07Button.AddImage(priorityDigRBmp);
            priorityX07Button.AddTile("Off");
            priorityX07Button.AddTile("Mic/Line 1");
            priorityX07Button.AddTile("Line 2");
            priorityX07Button.AddTile("70-100V");
            priorityX07Button.AddTile("Dig L");
            priorityX07Button.AddTile("Dig R");
            priorityX07Button.ItemString = "picontrol";
            // Six positions, 0 to 5, matching the six images and tiles added above.
            priorityX07Button.SetRange(0, 5);
            priorityX07Button.InternalValue = 0;
            priorityX07Button.AdjustType = ControlAdjustType.Toggle;
            priorityX07Button.ValueChangeEvent += new MixerControl.dValueChange(PriorityValueChanged);
            // Both handlers run on each change: PriorityValueChanged shows or hides the knob and
            // forwards the change to the parent, and AmpSavePending is called as well.
            priorityX07Button.ValueChangeEvent += new MixerControl.dValueChange(parent.AmpSavePending);
            priorityX07Button.Visible = false;

            priority210Button.Name = "Priority Button";
            priority210Button.AddImage(priorityOffBmp);
            priority210Button.AddImage(priorityDigLBmp);
            priority210Button.AddImage(priorityDigRBmp);
            priority210Button.AddImage(priorityMic1Bmp);
            priority210Button.AddImage(priorityMic2Bmp);
            priority210Button.AddImage(priorityLine1Bmp);
            priority210Button.AddImage(priorityLine2Bmp);
            priority210Button.AddImage(priority70_100Bmp);
            priority210Button.AddTile("Off");
            priority210Button.AddTile("Dig L");
            priority210Button.AddTile("Dig R");
            priority210Button.AddTile("Mic 1");
            priority210Button.AddTile("Mic 2");
            priority210Button.AddTile("Line 1");
            priority210Button.AddTile("Line 2");
            priority210Button.AddTile("70-100V");
            priority210Button.ItemString = "picontrol";
            // Eight positions, 0 to 7, for the larger channel list of the other models.
            priority210Button.SetRange(0, 7);
            priority210Button.InternalValue = 0;
            priority210Button.AdjustType = ControlAdjustType.Toggle;
            priority210Button.ValueChangeEvent += new MixerControl.dValueChange(PriorityValueChanged);
            priority210Button.ValueChangeEvent += new MixerControl.dValueChange(parent.AmpSavePending);
            priority210Button.Visible = false;

            priorityThresholdKnob.Name = "Threshold";
            priorityThresholdKnob.ItemString = "pithresh";
            // rack knob bitmap
            priorityThresholdKnob.AddImage(parent.inputKnobBmp);

            // assign proper pens
            priorityThresholdKnob.TickAdjustPen = parent.InputTickAdjustPen;
            priorityThresholdKnob.TickIdlePen = parent.InputTickIdlePen;
            priorityThresholdKnob.GraticulePen = parent.graticulePen;

            // Internal units are 40 per user step, so this range is -50.0 to -30.0 as shown to the
            // user.
            priorityThresholdKnob.SetRange(-2000, -1200);
            priorityThresholdKnob.InternalValue = 0;
            priorityThresholdKnob.AdjustType = ControlAdjustType.Vertical;
            priorityThresholdKnob.SetTick(RotoryKnob.eTickStyle.Triangle, 0.34f, 0.43f);

            // The four translators convert between internal, displayed and device values; see
            // ThresholdToUserValue and the methods after it.
            priorityThresholdKnob.XlateToUserValue = new MixerControl.dXlateToUserValue(ThresholdToUserValue);
            priorityThresholdKnob.XlateFromUserValue = new MixerControl.dXlateFromUserValue(ThresholdFromUserValue);
            priorityThresholdKnob.XlateToDeviceValue = new MixerControl.dXlateToDeviceValue(ThresholdToDeviceValue);
            priorityThresholdKnob.XlateFromDeviceValue = new MixerControl.dXlateFromDeviceValue(ThresholdFromDeviceValue);

            priorityThresholdKnob.ValueChangeEvent += new MixerControl.dValueChange(parent.ControlValueChanged);
            priorityThresholdKnob.ValueChangeEvent += new MixerControl.dValueChange(parent.AmpSavePending);
            priorityThresholdKnob.DoubleClickEvent += new MixerControl.dDoubleClick(parent.LaunchValueEntryForm);

            priorityThresholdKnob.Index = 0;
            priorityThresholdKnob.Visible = false;

            // Assigns the parent's matrix background brush so this page's background matches it.
            partition.BgColor = parent.matrixBgBrush;   // needed to match Display Matix background

            int y;
            int x = 240;

            partition.Location = new Point(0, 0);
            partition.Size = new System.Drawing.Size(480, 500);

            // primary row of controls
            y = 100;

            // Both buttons go to the same spot (240, 100); visibility decides which one is drawn.
            partition.AddControl(priorityX07Button, x, y);
            partition.AddControl(priority210Button, x, y);

            // priority threshold
            y += 250;

            partition.AddControl(priorityThresholdKnob, x, y);

            partition.Visible = true;
            partition.RenderRequestEvent += parent.RenderRequest;
            // Rectangle.Union takes the minimum corners, so the empty rectangle at (0,0) keeps the
            // origin inside boundary.
            boundary = Rectangle.Union(boundary, partition.Boundary);
        }
        
        /// <summary>
        /// From another thread, Invoke blocks until the UI thread runs the nested call, where
        /// InvokeRequired is false. A form without a window (never shown, or closed) is read
        /// directly.
        /// </summary>
        internal bool Displayed()
        {
            // This local shadows the form's Visible property, which is why the property is read as
            // this.Visible below.
            bool Visible = false;
            
            if (IsHandleCreated && InvokeRequired)
            {
                Invoke((MethodInvoker)delegate 
                { 
                    Visible = Displayed();
                } );
            }
            else if (this.Visible)
            {
                Visible = true;
            }
            
            return Visible;
        }
        
        /// <summary>
        /// Shows only the selector for the current amplifier model and the threshold knob only when
        /// a channel other than Off is chosen. Buttons and knob are hidden first, so a model change
        /// never leaves the other selector showing.
        /// </summary>
        internal void LoadControlValues(int priorityChannel, int thresholdValue)
        {
            // suppress MMC comm events while we adjust the control values
            MainForm.suppressOutgoingCommMessages++;

            // Hides all three controls first; the model branch below then makes only the ones it
            // needs visible.
            priorityX07Button.Visible = false;
            priority210Button.Visible = false;
            priorityThresholdKnob.Visible = false;
            
            // DL407 and DL207 use the six-position selector; every other model uses the
            // eight-position one.
            if (parent.appState.AmpModel == AppState.eAmpModel.DL407 ||
                parent.appState.AmpModel == AppState.eAmpModel.DL207)
            {
                priorityX07Button.InternalValue = priorityChannel;
                priorityX07Button.Visible = true;

                if (priorityX07Button.InternalValue > 0)
                {
                    priorityThresholdKnob.Visible = true;
                }
            }
            else
            {
                priority210Button.InternalValue = priorityChannel;
                priority210Button.Visible = true;

                if (priority210Button.InternalValue > 0)
                {
                    priorityThresholdKnob.Visible = true;
                }
            }
            
            // The threshold is loaded even while the knob stays hidden, so it holds its value for
            // when a channel is chosen later.
            priorityThresholdKnob.InternalValue = thresholdValue;
            
            // Paired with the increment at the top of this method.
            MainForm.suppressOutgoingCommMessages--;
        }
    
        /// <summary>
        /// Reads the selector that matches the current model, which is the same choice
        /// LoadControlValues makes, and the threshold knob whatever its visibility.
        /// </summary>
        internal void SaveControlValues(ref int priorityChannel, ref int thresholdValue)
        {
            if (parent.appState.AmpModel == AppState.eAmpModel.DL407 ||
                parent.appState.AmpModel == AppState.eAmpModel.DL207)
            {
                priorityChannel = priorityX07Button.InternalValue;
            }
            else
            {
                priorityChannel = priority210Button.InternalValue;
            }
            
            thresholdValue = priorityThresholdKnob.InternalValue;
        }
        
        private void pbMain_Paint(object sender, PaintEventArgs pe)
        {
            // Both calls prepend, so a point is scaled first and then shifted: the same mapping
            // LogicalToClient computes by hand.
            gdiMatrix.Reset();							            	// start with identity matrix
            gdiMatrix.Translate(pageOffset.X, pageOffset.Y);			// translate next
            gdiMatrix.Scale(pageScale, pageScale);						// scale next

            pe.Graphics.Transform = gdiMatrix;							// apply to graphics context (order is important)

            pe.Graphics.SmoothingMode = parent.appState.GraphicsQuality;

            // Converts the dirty area into logical units so the partition can compare it with its
            // control bounds.
            Rectangle cb = ClientToLogical(pe.ClipRectangle);           // clip bounds in context of logical space

            // Layer 0 draws the partition background, and layer 1 draws the controls over it.
            int z = 0;                                                  // render partition background

            partition.Render(pe.Graphics, cb, z);

            ++z;
            
            partition.Render(pe.Graphics, cb, z);                       // render partition contents
        }

        private void pbMain_Resize(object sender, EventArgs e)
        {
            // Refits the page on each resize, which drops any zoom or pan the user set.
            FitToCanvas();
            pbMain.Invalidate();
        }
        
        private void pbMain_MouseEnter(object sender, EventArgs e)
        {
            if (!pbMain.Focused)
            {
                // Focus here lets the wheel zoom work without a click first.
                pbMain.Focus();
            }
            
            // Seeds the pan delta so the first MouseMove doesn't jump from an old position.
            lastClientMouseLocation = PointToClient(Control.MousePosition);
        }

        private void pbMain_MouseLeave(object sender, EventArgs e)
        {
            // MouseLeave carries no coordinates, so the last sampled position is used.
            Point mousePositionLogical = ClientToLogical(lastClientMouseLocation);

            // simulate button up to force adjust completion
            MouseEventArgs args = new MouseEventArgs(MouseButtons.Left, 1, mousePositionLogical.X, mousePositionLogical.Y, 0);
            partition.OnMouseUp(mousePositionLogical, args);
        }

        /// <summary>
        /// Zooms about the mouse: the logical point under the cursor is taken before the scale
        /// changes, and the offset is then recomputed so that point stays under the cursor.
        /// </summary>
        private void pbMain_MouseWheel(object sender, MouseEventArgs e)
        {
            Point mousePositionLogical = ClientToLogical(e.Location);
            float startScale = pageScale;

            // Other modifier keys, like Shift, leave the wheel without effect here.
            if ((ModifierKeys == 0) || (ModifierKeys == Keys.Control))      // Ctrl by itself does same Zoom as no-key
            {
                // for zooming, Ctrl is a slow rate
                // the mouse scroll wheel is oriented back at us, so delta > 0 means roll-up
                // We want 'up' to reduce magnification factor; 'down' increases magnification factor

                if (e.Delta < 0)
                {
                    if (pageScale > 0.1f)
                    {
                        pageScale *= (ModifierKeys == Keys.Control) ? 15.0f / 16 : 7.0f / 8;
                    }
                }
                else if (pageScale < 2)
                {
                    pageScale /= (ModifierKeys == Keys.Control) ? 15.0f / 16 : 7.0f / 8; ;

                }

                // Snaps anything within 8% of 1:1 back to exactly 1.0, so float drift from
                // repeated multiply and divide cannot leave the page at 0.9999. A step away from
                // 1:1 is kept, as a Ctrl step from it lands inside that window.
                if (pageScale >= 0.92f && pageScale <= 1.08f && startScale != 1.0f)
                {
                    pageScale = 1.0f;
                }
                
                // Example: cursor at client (200,100) over logical (100,50) with the new scale 2
                // gives offset (200 - 200, 100 - 100) = (0,0), so logical (100,50) still maps to
                // (200,100).
                pageOffset = PageOffsetFromCL(e.Location, mousePositionLogical);          // adjust Offset to maintain Zoom focus 

                pbMain.Invalidate();
            }
        }
        
        /// <summary>
        /// Presses count only in Idle; a second button pressed during a pan or adjust is ignored
        /// until the gesture ends in pbMain_MouseUp.
        /// </summary>
        private void pbMain_MouseDown(object sender, MouseEventArgs e)
        {
            Point mousePositionLogical = ClientToLogical(e.Location);
            
            switch (mouseState)
            {
                case eMouseState.Idle:
                    // if clicked on control with right mouse button, temporarily launch Value Entry Form, if allowed
                    if (e.Button == MouseButtons.Right)
                    {
                        // A right press only reaches the partition over a control; the context
                        // menu itself opens on release in pbMain_MouseUp.
                        if (partition.Contains(mousePositionLogical))
                        {
                            partition.OnMouseDown(mousePositionLogical, e);
                        }
                    }
                    else if (e.Button == MouseButtons.Left)
                    {
                        if (partition.Contains(mousePositionLogical))     // try to adjust a control first
                        {
                            partition.OnMouseDown(mousePositionLogical, e);

                            if (partition.AdjustTarget != null)
                            {
                                mouseState = eMouseState.Adjust;

                                // Ctrl + LeftDown on a Big Knob resets it to full-speed mouse adjust mode
                                if ((partition.AdjustTarget is RotoryKnob) && 
                                    (ModifierKeys == Keys.Control))
                                {
                                    (partition.AdjustTarget as RotoryKnob).MouseMultiplier = 1;
                                }
                            }
                        }
                        
                        // A left press that missed every control, or hit one with no adjust
                        // target, starts a pan.
                        if (mouseState != eMouseState.Adjust)       // otherwise begin Pan operation
                        {
                            Cursor = parent.panCursor;
                            // Keeps the cursor inside the form's client area on screen while
                            // panning, so the release isn't lost outside it; pbMain_MouseUp clears
                            // it.
                            Cursor.Clip = RectangleToScreen(ClientRectangle);
                            mouseState = eMouseState.Pan;
                        }
                    }
                    break;

                case eMouseState.Pan:
                    break;

                case eMouseState.Adjust:
                    break;

                default: break;
            }
        }
        
        private void pbMain_MouseMove(object sender, MouseEventArgs e)
        {
            Point mousePositionLogical = ClientToLogical(e.Location);

            switch (mouseState)
            {
                // tile = control, stack = category/tabname of controls
                case eMouseState.Idle:              // tell user what control is beneath mouse leather
                    // Cleared on each move, so the status bar is empty over background;
                    // pbMain_MouseDoubleClick treats an empty name as a background click.
                    stsControlName.Text = "";
                    stsControlValue.Text = "";

                    if (partition.Contains(mousePositionLogical))
                    {
                        partition.OnMouseMove(mousePositionLogical);
                        
                        if (partition.MouseOverTarget != null)
                        {
                            stsControlName.Text = partition.MouseOverTarget.Name;
                            stsControlValue.Text = partition.MouseOverTarget.ToString();
                        }
                    }
                    break;

                case eMouseState.Pan:
                    // Shifts the page by the client-space mouse delta since the last sample, so
                    // the page follows the cursor one to one at any zoom.
                    pageOffset.X += e.Location.X - lastClientMouseLocation.X;
                    pageOffset.Y += e.Location.Y - lastClientMouseLocation.Y;

                    pbMain.Invalidate();
                    break;

                case eMouseState.Adjust:
                    stsControlValue.Text = "";
                    
                    if (partition.AdjustTarget != null)
                    {
                        partition.OnMouseMove(mousePositionLogical);        // do the required mouse move

                        stsControlValue.Text = partition.AdjustTarget.ToString();
                    }
                    break;
            }
            
            // Updated in every state, so the next pan delta always counts from this event.
            lastClientMouseLocation = e.Location;		                    // remember last sample for delta calculation
        }
        
        private void pbMain_MouseUp(object sender, MouseEventArgs e)
        {
            Point mousePositionLogical = ClientToLogical(e.Location);
            
            switch (mouseState)
            {
                case eMouseState.Idle:
                    if (e.Button == MouseButtons.Right)
                    {
                        contextMenu.Show(PointToScreen(e.Location));
                    }
                    break;
                
                // Restores the default cursor and removes the clip set when the pan began.
                case eMouseState.Pan:
                    Cursor = Cursors.Default;
                    Cursor.Clip = Rectangle.Empty;

                    pbMain.Invalidate();
                    mouseState = eMouseState.Idle;
                    break;

                case eMouseState.Adjust:
                    // Only the left release ends an adjust, because only a left press starts one.
                    if (e.Button == MouseButtons.Left)
                    {
                        partition.OnMouseUp(mousePositionLogical, e);       // discontinue adjusting
                        mouseState = eMouseState.Idle;
                    }
                    break;
            }
        }

        private void pbMain_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            Point mousePositionLogical = ClientToLogical(e.Location);
            
            // Relies on the status text set during Idle moves to tell whether the mouse is over a
            // control.
            if (stsControlName.Text == "")
            {
                FitToCanvas();      // double-clicking on background resets Zoom and centers Display Matrix
            }
            else if (partition.Contains(mousePositionLogical))
            {
                partition.OnDoubleClick(mousePositionLogical, e);       // double-clicking on a control is useful for unmapped controls
            }             
        }
        
        /// <summary>
        /// Inverts the page mapping and adds 0.5 before the int cast, which rounds to nearest for
        /// non-negative results. Example: client 210 with offset 10 and scale 0.5 gives 200 / 0.5 =
        /// 400.
        /// </summary>
        public Point ClientToLogical(Point client)
        {
            return new Point((int)(((float)(client.X - pageOffset.X) / pageScale) + 0.5f), 
                             (int)(((float)(client.Y - pageOffset.Y) / pageScale) + 0.5f));
        }
        
        public Rectangle ClientToLogical(Rectangle client)
        {
        Point logicalTopLeft = ClientToLogical(new Point(client.Left, client.Top));
        Point logicalBottomRight = ClientToLogical(new Point(client.Right, client.Bottom));
        
        // Corners are converted separately; the +1 counts both edges, so a rectangle from 0 to 9
        // after conversion is 10 units wide.
        return new Rectangle(logicalTopLeft.X, logicalTopLeft.Y, 
            logicalBottomRight.X - logicalTopLeft.X + 1, logicalBottomRight.Y - logicalTopLeft.Y + 1);
        }

        /// <summary>
        /// The forward page mapping, matching the transform pbMain_Paint sets; the 0.5 rounds to
        /// nearest for non-negative results.
        /// </summary>
        public Point LogicalToClient(Point logical)
        {
        return new Point((int)((float)(logical.X * pageScale) + pageOffset.X + 0.5),
            (int)((float)(logical.Y * pageScale) + pageOffset.Y + 0.5));
        }

        public Rectangle LogicalToClient(Rectangle logical)
        {
        Point clientTopLeft = LogicalToClient(new Point(logical.Left, logical.Top));
        Point clientBottomRight = LogicalToClient(new Point(logical.Right, logical.Bottom));
        
        return new Rectangle(clientTopLeft.X, clientTopLeft.Y, 
            clientBottomRight.X - clientTopLeft.X + 1, clientBottomRight.Y - clientTopLeft.Y + 1);
        }

        /// <summary>
        /// Solves client = logical * pageScale + offset for offset, so the given logical point
        /// lands on the given client point at the current scale.
        /// </summary>
        public PointF PageOffsetFromCL(Point client, Point logical)
        {
            return new PointF(client.X - (float)logical.X * pageScale, client.Y - (float)logical.Y * pageScale);
        }

        /// <summary>
        /// Each point is rounded on its own, so the delta can differ by one from an exact scaled
        /// difference.
        /// </summary>
        public Size ClientDeltaToLogicalDelta(Point a, Point b)
        {
        a = ClientToLogical(a);
        b = ClientToLogical(b);
        
        return new Size(b.X - a.X, b.Y - a.Y);
        }
        
        /// <summary>
        /// Value-change handler on both selector buttons: shows the threshold knob for any channel
        /// but Off (0), hides it for Off, then passes the change to the parent and repaints the
        /// page.
        /// </summary>
        internal void PriorityValueChanged(MixerControl sender)
        {
            if (parent.appState.AmpModel == AppState.eAmpModel.DL407 ||
                parent.appState.AmpModel == AppState.eAmpModel.DL207)
            {
                if (priorityX07Button.InternalValue > 0)
                {
                    priorityThresholdKnob.Visible = true;
                }
                else
                {
                    priorityThresholdKnob.Visible = false;
                }
            }
            else
            {
                if (priority210Button.InternalValue > 0)
                {
                    priorityThresholdKnob.Visible = true;
                }
                else
                {
                    priorityThresholdKnob.Visible = false;
                }
            }

            parent.ControlValueChanged(sender);
            
            pbMain.Invalidate();
        }
        
        /// <summary>
        /// Internal units are 40 per displayed step with one decimal. Example: -1800 becomes
        /// "-45.0" and -1820 becomes "-45.5".
        /// </summary>
        private string ThresholdToUserValue(int ival)
        {
            return (ival / 40.0).ToString("0.0");
        }

        /// <summary>
        /// Inverse of ThresholdToUserValue. Example: "-45.5" gives -1820; any text that won't parse
        /// as a number is rethrown with the range message.
        /// </summary>
        private int ThresholdFromUserValue(string uval)
        {
            try
            {
                return (int)(Convert.ToDouble(uval) * 40.0);
            }
            catch (Exception e)
            {
                String s = e.Message;                       // need to do this to prevent VS warning

                throw new Exception("Valid range is -50 to -30");
            }
        }

        /// <summary>
        /// Goes through the one-decimal text and then casts to int, which truncates toward zero.
        /// Example: -1820 becomes "-45.5" and then -45.
        /// </summary>
        internal int ThresholdToDeviceValue(int input)
        {
            return (int)Convert.ToDouble(ThresholdToUserValue(input));
        }

        /// <summary>
        /// Example: -45 becomes -1800, so a device value returns to the internal scale without the
        /// fraction.
        /// </summary>
        internal int ThresholdFromDeviceValue(int ival)
        {
            return (int)(Convert.ToDouble(ival) * 40.0);
        }

        /// <summary>
        /// Picks the smaller of the two axis scales so the whole boundary fits, then centers it
        /// along the other axis. Example: a 600x400 client with a 480x500 boundary gives scalex
        /// 1.25 and scaley 0.8, so the scale is 0.8 and the X offset is (600 - 384) / 2 = 108.
        /// </summary>
        public void FitToCanvas()
        {
            // The early return also avoids dividing by a zero width or height.
            if (boundary.IsEmpty)
            {
                return;
            }

            float scalex = (float)pbMain.ClientRectangle.Width / boundary.Width;
            float scaley = (float)pbMain.ClientRectangle.Height / boundary.Height;
            
            if (scalex < scaley)
            {
                pageOffset.X = 0;
                pageOffset.Y = (pbMain.ClientRectangle.Height - (boundary.Height * scalex)) / 2;
                pageScale = scalex;
            }
            else
            {
                pageOffset.Y = 0;
                pageOffset.X = (pbMain.ClientRectangle.Width - (boundary.Width * scaley)) / 2;
                pageScale = scaley;
            }
            
            pbMain.Invalidate();
        }
        
        private void PriorityForm_Load(object sender, EventArgs e)
        {
            // Paste is enabled only when the parent's copy buffer holds the Input type.
            cmiPaste.Enabled = (parent.fxCopyBuffType == MainForm.eFxCopyBuffType.Input);
            FitToCanvas();
        }

        private void PriorityForm_VisibleChanged(object sender, EventArgs e)
        {
            if (!this.Visible)
            {
                return;
            }

            pbMain.Invalidate();
        }
    }
}
