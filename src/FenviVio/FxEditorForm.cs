using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;
using System.Windows.Forms;

using MixerControls;

namespace FenviVio
{
    /// <summary>
    /// What the input and output FX editors share: the canvas with its pan, zoom and mouse
    /// handling, the knob defaults, the high-pass art and the EQ frequency and gain translations.
    /// </summary>
    public class FxEditorForm<TPartition> : Form where TPartition : CanvasPartition, new()
    {
        /// <summary>
        /// In Idle, hovering updates the status bar; in Pan, dragging moves the view; in Adjust,
        /// one control owns the mouse until a left release.
        /// </summary>
        private enum eMouseState
        {
            Idle,
            Pan,
            Adjust
        }

        protected MainForm        parent;
        protected int             currentFxIndex;

        protected Rectangle	    boundary = Rectangle.Empty;
        protected TPartition      partition = new TPartition();

        private Matrix          gdiMatrix = new Matrix(1, 0, 0, 1, 0, 0);
        private eMouseState     mouseState;
        private Point           lastClientMouseLocation;
        private float           pageScale;
        private PointF          pageOffset;

        protected Bitmap          fxHiPassOffBmp;
        protected Bitmap          fxHiPassFreq1Bmp;
        protected Bitmap          fxHiPassFreq2Bmp;
        protected Bitmap          fxHiPassFreq3Bmp;
        protected Bitmap          fxHiPassFreq4Bmp;

        public PictureBox                   pbMain;
        internal ToolStripStatusLabel       stsControlName;
        internal ToolStripStatusLabel       stsControlValue;
        protected ContextMenuStrip            contextMenu;

        private static readonly int[] eqFreq = { 20, 25, 32, 40, 50, 63, 80, 100, 125, 160, 200, 250, 315, 400, 500, 630, 800,
            1000,1250,1600,2000,2500, 3150, 4000, 5000, 6300, 8000, 10000, 12500, 16000, 20000 };


        protected void LoadBitmapResources()
        {
            Assembly asm = GetType().Assembly;

            // Each name must match its embedded resource exactly; a missing one returns a null
            // stream and the Bitmap constructor fails.
            fxHiPassOffBmp = new Bitmap(asm.GetManifestResourceStream("DigiLoop.Resources.Off.bmp"));
            fxHiPassFreq1Bmp = new Bitmap(asm.GetManifestResourceStream("DigiLoop.Resources.31Hz.bmp"));
            fxHiPassFreq2Bmp = new Bitmap(asm.GetManifestResourceStream("DigiLoop.Resources.62Hz.bmp"));
            fxHiPassFreq3Bmp = new Bitmap(asm.GetManifestResourceStream("DigiLoop.Resources.125Hz.bmp"));
            fxHiPassFreq4Bmp = new Bitmap(asm.GetManifestResourceStream("DigiLoop.Resources.500Hz.bmp"));
        }

        /// <summary>
        /// Gives every knob field of the editor the shared image, pens, tick and handlers, and
        /// the EQ knobs their range and translators. Other knobs get theirs afterwards.
        /// </summary>
        protected void BuildKnobDefaults()
        {
            RotoryKnob rk;

            // Give over-rides to eq knobs
            foreach (FieldInfo fi in GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance))
            {
                if (fi.FieldType == typeof(RotoryKnob))
                {
                    rk = (RotoryKnob)fi.GetValue(this);

                    // Setup defaults
                    if (fi.Name.Contains("eqFreq"))
                    {
                        // EQ frequency knobs hold a table index times 20, so the 31 entries give 0
                        // to 600. For example, 340 is index 17, which is 1000 Hz.
                        rk.SetRange(0, (eqFreq.Length - 1) * 20);
                        rk.XlateToUserValue = EqFreqToUserValue;
                        rk.XlateFromUserValue = EqFreqFromUserValue;
                        // Integer division sends values between steps down to the lower table
                        // entry, so 359 still gives 1000 Hz.
                        rk.XlateToDeviceValue = (int ival) => { return eqFreq[ival / 20]; };
                        rk.XlateFromDeviceValue = EqFreqFromDeviceValue;
                    }
                    if (fi.Name.Contains("eqGain"))
                    {
                        // EQ gain is held at 40 units per dB, so ±12 dB is ±480.
                        rk.SetRange(-12 * 20 * 2, 12 * 20 * 2);
                        // Dividing by 20 first truncates toward zero to whole half-dB steps. For
                        // example, 250 shows "6.0" and -250 shows "-6.0".
                        rk.XlateToUserValue = (int ival) => { return (ival / 20/ 2.0).ToString("0.0"); };
                        rk.XlateFromUserValue = EqGainFromUserValue;
                        // The lambda reads this knob, not rk, which ends the loop on the last knob.
                        RotoryKnob gainKnob = rk;
                        rk.XlateToDeviceValue = (int ival) => { return (int)(Convert.ToDouble(gainKnob.XlateToUserValue(ival)) * 2.0) * 5; };
                        rk.XlateFromDeviceValue = EqGainFromDeviceValue;
                    }
                    // Every knob, the compressor ones included, takes these shared images, pens
                    // and handlers. Compressor ranges and translators are set after the loop.
                    rk.AddImage(parent.inputKnobBmp);

                    rk.TickAdjustPen = parent.InputTickAdjustPen;
                    rk.TickIdlePen = parent.InputTickIdlePen;
                    rk.GraticulePen = parent.graticulePen;
                    rk.InternalValue = 0;
                    rk.AdjustType = ControlAdjustType.Vertical;
                    rk.SetTick(RotoryKnob.eTickStyle.Triangle, 0.34f, 0.43f);
                    rk.ValueChangeEvent += parent.ControlValueChanged;
                    rk.ValueChangeEvent += parent.AmpSavePending;
                    rk.DoubleClickEvent += parent.LaunchValueEntryForm;
                }
            }
        }

        internal bool Displayed(int Index)
        {
            bool Visable = false;

            // Calls from another thread rerun on the UI thread, where Visible and currentFxIndex
            // are read. A form without a window (never shown, or closed) is not shown.
            if (IsHandleCreated && InvokeRequired)
            {
                Invoke((MethodInvoker)delegate { Visable =  Displayed(Index);});
            }
            else
            {
	            Visable = Visible && Index == currentFxIndex ? true : false;
            }

            return Visable;
        }

        /// <summary>
        /// Points every control of the editor at currentFxIndex.
        /// </summary>
        protected void RetargetControls()
        {
                foreach (FieldInfo fi in GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance))
                {
                    // Only fields whose type derives directly from MixerControl receive the new
                    // index.
                    if (fi.FieldType.BaseType == typeof(MixerControl))
                    {
                        ((MixerControl)fi.GetValue(this)).Index = currentFxIndex;
                    }
                }
        }

        #region "Main Graphics Rendering"

        protected void pbMain_Paint(object sender, PaintEventArgs pe)
		{
			// Translate then Scale prepends, so points are scaled first and then offset: client =
			// logical × pageScale + pageOffset, the same mapping as LogicalToClient.
			gdiMatrix.Reset();
			gdiMatrix.Translate(pageOffset.X, pageOffset.Y);
			gdiMatrix.Scale(pageScale, pageScale);
			pe.Graphics.Transform = gdiMatrix;
			pe.Graphics.SmoothingMode = parent.appState.GraphicsQuality;

            // The partition works in logical units, so the clip rectangle is converted before
            // rendering.
            Rectangle Cliprect = ClientToLogical(pe.ClipRectangle);
			// The static layer goes first so the active layer paints over it.
			partition.Render(pe.Graphics, Cliprect, 0);			// Render them static layer
			partition.Render(pe.Graphics, Cliprect, 1);			// Render active layer
		}

        #endregion

        #region "Handling of mouse events"

        protected void pbMain_Resize(object sender, EventArgs e)
		{
			FitToCanvas();
			pbMain.Invalidate();
		}

        protected void pbMain_MouseEnter(object sender, EventArgs e)
        {
            if (pbMain.Focused == false)
            {
                pbMain.Focus();
            }
            // This is the form's client point. It matches pbMain's only while pbMain sits at (0,
            // 0), and MouseMove takes pan deltas from it.
            lastClientMouseLocation = PointToClient(Cursor.Position);
        }

        protected void pbMain_MouseLeave(object sender, EventArgs e)
		{
			Point pt = ClientToLogical(lastClientMouseLocation);

			// Release any mouse captures on the partition
			MouseEventArgs me = new MouseEventArgs(MouseButtons.Left, 1, pt.X, pt.Y, 0);
			partition.OnMouseUp(pt, me);
		}

		protected void pbMain_MouseWheel(object sender, MouseEventArgs e)
		{
			// The logical point is taken before the scale changes so that PageOffsetFromCL can
			// keep it under the cursor afterwards.
			Point pt = ClientToLogical(e.Location);
            float startScale = pageScale;

            const float zoomIncrement = 0.875f;
            const float zoomIncrCtrl = 0.9375f;

            // Zoom works only with no modifier or with Ctrl alone; Shift or Alt makes the wheel do
            // nothing.
            if (ModifierKeys == Keys.None || ModifierKeys == Keys.Control)
			{
                if (e.Delta < 0)
                {
                    // Limits are checked before the step, so the scale can end one step beyond
                    // them: 1.9 zoomed in becomes about 2.17.
                    if (pageScale > 0.1f)
                    {
                        pageScale *= (ModifierKeys == Keys.Control) ? zoomIncrCtrl : zoomIncrement;
                    }
                }
                else if (pageScale < 2.0)
                {
                    pageScale /= (ModifierKeys == Keys.Control) ? zoomIncrCtrl : zoomIncrement;
                }
                // Snapping near unity lets mixed steps return to exact 1:1. For example, 0.8789 /
                // 0.875 = 1.0045, which snaps to 1.0. A step away from 1.0 is kept, as a Ctrl step
                // from 1.0 lands inside the window.
                if (pageScale >= 0.92f && pageScale <= 1.08f && startScale != 1.0f)
                    pageScale = 1.0f;

                pageOffset = PageOffsetFromCL(e.Location, pt);
                pbMain.Invalidate();
			}
		}

		protected void pbMain_MouseDown(object sender, MouseEventArgs e)
		{
			Point pt = ClientToLogical(e.Location);

			switch (mouseState)
			{
			case eMouseState.Idle:

				// Popup a context menu if it's right click and not on a control
				if (e.Button == MouseButtons.Right)
				{
					// Ask partition for control at this point 
					if (partition.Contains(pt))
					{
						partition.OnMouseDown(pt, e);
						return;
					}
					break;
				}
				if (e.Button == MouseButtons.Left)
				{
					// Ask partition for control at this point 
					if (partition.Contains(pt))
					{
						partition.OnMouseDown(pt, e);

						// If this control wants a mouse event exclusively, set that up now
						if (partition.AdjustTarget != null)
						{
							mouseState = eMouseState.Adjust;

                            // If control is pressed, use 1 dB increments on eq adjustments
                            if (partition.AdjustTarget is RotoryKnob && ModifierKeys == Keys.Control)
                                (partition.AdjustTarget as RotoryKnob).MouseMultiplier = 1;
						}
					}
					if (mouseState == eMouseState.Adjust)
						break;

					Cursor = parent.panCursor;
					// The pointer is confined to the form while panning; MouseUp releases the
					// clip.
					Cursor.Clip = RectangleToScreen(this.ClientRectangle);

					mouseState = eMouseState.Pan;
					break;
				}
				break;

			case eMouseState.Pan:
			case eMouseState.Adjust:
				break;
			}

		}


		protected void pbMain_MouseMove(object sender, MouseEventArgs e)
		{
			Point pt = ClientToLogical(e.Location);

			switch (mouseState)
			{
				case eMouseState.Idle:
					stsControlName.Text = "";
					stsControlValue.Text = "";
					if (partition.Contains(pt))
					{
						partition.OnMouseMove(pt);
						if (partition.MouseOverTarget != null)
						{
							stsControlName.Text = partition.MouseOverTarget.Name;
							stsControlValue.Text = partition.MouseOverTarget.ToString();
						}
					}
					break;

				// Pan canvas in response to movements
				case eMouseState.Pan:
					// The pan moves by raw client pixels, whatever the zoom.
					pageOffset.X += e.Location.X - lastClientMouseLocation.X;
					pageOffset.Y += e.Location.Y - lastClientMouseLocation.Y;
					pbMain.Invalidate();
					break;

				// Adjust exclusively owned control
				case eMouseState.Adjust:
					stsControlValue.Text = "";
					if (partition.AdjustTarget != null)
					{
						partition.OnMouseMove(pt);			// This will call the adjust action handler for the control
						stsControlValue.Text = partition.AdjustTarget.ToString();
					}
					break;
			}

			// This is updated in every state so the next pan delta starts from here.
			lastClientMouseLocation = e.Location;
		}

		protected void pbMain_MouseUp(object sender, MouseEventArgs e)
		{
			Point pt = ClientToLogical(e.Location);

			switch (mouseState)
			{
			case eMouseState.Idle:
				if (e.Button == System.Windows.Forms.MouseButtons.Right)
				{
					contextMenu.Show(PointToScreen(e.Location));
				}
				break;

			case eMouseState.Pan:
				Cursor = Cursors.Default;
				Cursor.Clip = Rectangle.Empty;
				pbMain.Invalidate();
				mouseState = eMouseState.Idle;
				break;

			case eMouseState.Adjust:
				// Only a left release ends an adjust.
				if (e.Button == MouseButtons.Left)
				{
					partition.OnMouseUp(pt, e);
					mouseState = eMouseState.Idle;
				}
                break;

            default:
            	break;
			}

		}

		protected void pbMain_MouseDoubleClick(object sender, MouseEventArgs e)
		{
			Point pt = ClientToLogical(e.Location);

            // MouseMove clears the name when nothing is hovered, so a double-click on empty canvas
            // refits the view.
            if (stsControlName.Text == "")
            {
                FitToCanvas();
                return;
            }

            if (partition.Contains(pt))
			{
				partition.OnDoubleClick(pt, e);
			}
		}

		#endregion

		#region "Client Logical translation helpers"


		public Point ClientToLogical(Point client)
		{
			// Adding 0.5 before the cast rounds non-negative results to the nearest unit.
			return new Point((int)((client.X - pageOffset.X) / pageScale + 0.5f), (int)((client.Y - pageOffset.Y) / pageScale + 0.5f));
		}
		public Rectangle ClientToLogical(Rectangle client)
		{
			Point pt1 = ClientToLogical(new Point(client.Left, client.Top));
			Point pt2 = ClientToLogical(new Point(client.Right, client.Bottom));

			// One unit is added to each side. At scale 0.5 with zero offset, client 0..100 gives
			// logical 0..200 and a width of 201.
			return new Rectangle(pt1.X, pt1.Y, pt2.X - pt1.X + 1, pt2.Y - pt1.Y + 1);
		}

		public Point LogicalToClient(Point logical)
		{
			return new Point((int)(logical.X * pageScale + pageOffset.X + 0.5), (int)(logical.Y * pageScale + pageOffset.Y + 0.5));
		}
		public Rectangle LogicalToClient(Rectangle logical)
		{
			Point pt1 = LogicalToClient(new Point(logical.Left, logical.Top));
			Point pt2 = LogicalToClient(new Point(logical.Right, logical.Bottom));

			return new Rectangle(pt1.X, pt1.Y, pt2.X - pt1.X + 1, pt2.Y - pt1.Y + 1);
		}


		public PointF PageOffsetFromCL(Point client, Point logical)
		{
			// This is LogicalToClient solved for the offset, so the logical point lands on the
			// client point at the current scale.
			return new PointF(client.X - logical.X * pageScale, client.Y - logical.Y * pageScale);
		}


		public Size ClientDeltaToLogicalDelta(Point a, Point b)
		{
			a = ClientToLogical(a);
			b = ClientToLogical(b);
			return new Size(b.X - a.X, b.Y - a.Y);
		}

		#endregion

		#region Handle xlating mixer control user to device values


		private string EqFreqToUserValue(int ival)
		{
			ival /= 20;

			// Frequencies longer than four digits are shown in kHz, and "#.##" drops trailing
			// zeros. So 12500 shows "12.5K" and 10000 shows "10K".
			return (eqFreq[ival].ToString().Length > 4) ?
				   (eqFreq[ival] / 1000.0).ToString("#.##") + "K" :
				   eqFreq[ival].ToString();
		}


		private int EqFreqFromUserValue(string uval)
		{
			int userFreq;

			try
			{
				userFreq = Convert.ToInt32(uval);
			}
			catch (Exception ex)
			{
				string s = ex.Message;
				throw (new Exception("Valid range is 20 to 20000"));
			}

			int diff = 100000000;
			int index = 0;

			// This picks the nearest table entry; on a tie the lower one wins, since only a
			// strictly smaller distance replaces it. For example, "1100" gives 1000 Hz, value 340.
			// Entries outside 20 to 20000 go to the nearest end.
			for (int i = 0; i < eqFreq.Length; ++i)
			{
				int d = Math.Abs(eqFreq[i] - userFreq);
				if (d < diff)
				{
					diff = d;
					index = i;
				}
			}

			return index * 20;
		}

		internal int EqFreqFromDeviceValue(int ival)
		{
			// Array.BinarySearch needs eqFreq in ascending order, so the table must stay sorted.
			// The device value is a frequency in Hz that is expected to match a table entry
			// exactly: 1000 is index 17, giving 340.
			return Array.BinarySearch(eqFreq, ival) * 20;
		}


		#region Input EQ

		private int EqGainFromUserValue(string uval)
		{
			double dval;

			try
			{
				dval = Convert.ToDouble(uval);
			}
			catch (Exception ex)
			{
				string s = ex.Message;
				throw (new Exception("Valid range is -12 to +12"));
			}
			// The added 0.25 dB makes the truncation round positive entries to the nearest half
			// dB. "6.3" gives 262, shown as 6.5; "6.2" gives 258, shown as 6.0.
			return (int)((dval +0.25) * 20 * 2.0);
		}

		internal int EqGainFromDeviceValue(int ival)
		{
			// Device gain is in tenths of a dB, so 60 becomes 240, shown as 6.0.
			return (int)(Convert.ToDouble(ival) / 10.0 * 20.0 * 2.0);
		}

#endregion
        #endregion

        // Called when parent or we need to present to the user
        public void FitToCanvas()
		{
			// An empty boundary has zero width or height, so the view is left as is.
			if (boundary.IsEmpty)
				return;

			// Scale to fit the available space
			float xRatio = (float)pbMain.ClientRectangle.Width / boundary.Width;
			float yRatio = (float)pbMain.ClientRectangle.Height / boundary.Height;

            // The smaller ratio fits the whole boundary, and the spare room on the other axis is
            // split evenly. A 500×400 canvas with a 1000×1000 boundary gives scale 0.4 and an X
            // offset of 50.
            if (xRatio < yRatio)
            {
            	pageOffset.X = 0;
                pageOffset.Y = (pbMain.ClientRectangle.Height - boundary.Height * xRatio) / 2;
                pageScale = xRatio;
            }
            else
            {
                pageOffset.Y = 0;
                pageOffset.X = (pbMain.ClientRectangle.Width - boundary.Width * yRatio) / 2;
                pageScale = yRatio;
            }
			pbMain.Invalidate();
		}

        /// <summary>
        /// Sends every control's value to the amp for the shown channel: re-assigning a value
        /// under ForceValueChange raises its ValueChangeEvent even though it is unchanged.
        /// </summary>
        internal void SendAllValues()
        {
            MixerControl.ForceValueChange = true;
            try
            {
                foreach (MixerControl mc in partition.partitionControls)
                    mc.InternalValue = mc.InternalValue;
            }
            finally
            {
                MixerControl.ForceValueChange = false;
            }
        }
    }
}
