/*
 * Shows the input trim controls for one input channel at a time: a trim-type toggle for mic, line
 * or speaker level and a gain knob, all placed in one partition and drawn in a PictureBox under a
 * pan-and-zoom transform. LoadControlValues copies a channel's trim type and gain from the
 * caller's arrays into the controls. It also chooses which controls are visible and which value
 * conversions and range the knob uses. SaveControlValues writes the values back. Mouse handlers
 * map client points to logical coordinates through pageScale and pageOffset, then either route
 * them to the partition or pan and zoom the view. Control changes go to handlers on the parent
 * MainForm.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Reflection;
using MixerControls;

namespace FenviVio
{
	/// <summary>
	/// Summary description for InputTrimForm.
	/// </summary>
	public class InputTrimForm : System.Windows.Forms.Form
	{
		#region Constants

		private static readonly int[] calFreq = new int[] { 100, 500, 1000, 2500, 5000};

		public const int MIN_MIC_TRIM = 9;

		#endregion

		#region Instance vars

		/// <summary>
		/// Owning form, which supplies app state, pens, bitmaps, the pan cursor and the handlers
		/// that control events are wired to.
		/// </summary>
		private MainForm			parent;
		/// <summary>
		/// Logical extent of the partition, set once in BuildHereticControls; while it is still
		/// Empty, FitToCanvas returns without changing the view.
		/// </summary>
		private Rectangle  		    boundary = Rectangle.Empty;
		private InputTrimPartition  partition = new InputTrimPartition();
		private Font                labelFontSm = new Font("Arial", 20f, FontStyle.Bold);
		private Font                labelFontLg = new Font("Arial", 24f, FontStyle.Bold);
		/// <summary>
		/// A single matrix reused by every paint; pbMain_Paint resets it before building the
		/// transform.
		/// </summary>
		private Matrix              gdiMatrix = new Matrix(1f, 0f, 0f, 1f, 0f, 0f);
	
		/// <summary>
		/// Channel whose trim is shown. LoadControlValues, SaveControlValues and
		/// TrimModeValueChanged set it from a control's Index, and Displayed compares against it.
		/// </summary>
		private int					currentIndex;
		/// <summary>
		/// Drag state: MouseDown acts only from Idle, and MouseUp returns Pan or a left-button
		/// Adjust to Idle.
		/// </summary>
		private eMouseState			mouseState;
		/// <summary>
		/// Previous pointer position in client pixels; MouseMove pans by the difference from it and
		/// then overwrites it.
		/// </summary>
		private	Point				lastClientMouseLocation;
		/// <summary>
		/// Logical-to-client scale, so client = logical * pageScale + pageOffset; it stays 0 until
		/// FitToCanvas first runs.
		/// </summary>
		private	float				pageScale;
		private	PointF				pageOffset;

		private Bitmap				linelevelPos4Bmp;
		private Bitmap				linelevelNeg4Bmp;
		private Bitmap				linelevelPos8Bmp;
		private Bitmap				linelevelNeg10Bmp;
		private Bitmap				speakerlevel25VrmsBmp;
		private Bitmap				speakerlevel70VrmsBmp;
		private Bitmap				speakerlevel100VrmsBmp;

		/// <summary>
		/// All three type buttons sit at the same spot, and LoadControlValues makes at most one of
		/// them visible for the current channel type.
		/// </summary>
		internal PushButton			trimMicInputTypeButton = new PushButton();
		internal PushButton			trimLineInputTypeButton = new PushButton();
		internal PushButton			trimSpeakerInputTypeButton = new PushButton();
		internal MixerControls.RotoryKnob   trimGainKnob = new RotoryKnob();
		#endregion
		private const int FREQ_KNOB_SCALING = 30;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ContextMenuStrip contextMenu;
		private System.Windows.Forms.ToolStripMenuItem cmiCopy;
		private System.Windows.Forms.ToolStripMenuItem cmiPaste;
		private System.Windows.Forms.StatusStrip ssMain;
		internal System.Windows.Forms.ToolStripStatusLabel stsControlName;
		internal System.Windows.Forms.ToolStripStatusLabel stsControlValue;
		public System.Windows.Forms.PictureBox pbMain;

		#region Construction & disposal
		
		/// <summary>
		/// Order matters here: InitializeComponent creates pbMain before the wheel handler is
		/// attached, and the bitmaps must be loaded before BuildHereticControls adds them to the
		/// buttons.
		/// </summary>
		public InputTrimForm(MainForm parent)
		{
			this.parent = parent;

			InitializeComponent();

			pbMain.MouseWheel += new MouseEventHandler(pbMain_MouseWheel);

			LoadBitmapResources();

			BuildHereticControls();
		}
		private void LoadBitmapResources()
		{
			// In stand-alone version, we reside in separate assy from MainForm
			Assembly assy = this.GetType().Assembly;

			linelevelPos4Bmp = new Bitmap(assy.GetManifestResourceStream("DigiLoop.Resources.+4dBu.bmp"));
			linelevelNeg4Bmp = new Bitmap(assy.GetManifestResourceStream("DigiLoop.Resources.-4dBV.bmp"));
			linelevelPos8Bmp = new Bitmap(assy.GetManifestResourceStream("DigiLoop.Resources.+8dBu.bmp"));
			linelevelNeg10Bmp = new Bitmap(assy.GetManifestResourceStream("DigiLoop.Resources.-10dBV.bmp"));
			speakerlevel25VrmsBmp = new Bitmap(assy.GetManifestResourceStream("DigiLoop.Resources.25Vrms.bmp"));
			speakerlevel70VrmsBmp = new Bitmap(assy.GetManifestResourceStream("DigiLoop.Resources.70Vrms.bmp"));
			speakerlevel100VrmsBmp = new Bitmap(assy.GetManifestResourceStream("DigiLoop.Resources.100Vrms.bmp"));
		}
		/// <summary>
		/// Configures the four controls, wires their events to this form and the parent, places
		/// them in the partition and records the partition's extent as boundary.
		/// </summary>
		private void BuildHereticControls()
		{
			trimMicInputTypeButton.Name = "Trim Input Type Button";
			// Tile order sets what each mic toggle position means, and LoadControlValues stores
			// trim type minus one in it. On DL207/DL207S, type 1 is -10 dBV (consumer), 2 is +4
			// dBu (pro) and 3 is +8 dBu (no gain knob). On other models, type 1 is +4 dBu (pro), 2
			// is +8 dBu (no knob) and 3 is -10 dBV (consumer).
			if (parent.appState.AmpModel == AppState.eAmpModel.DL207S || parent.appState.AmpModel == AppState.eAmpModel.DL207)
			{
				trimMicInputTypeButton.AddImage(linelevelNeg10Bmp);
				trimMicInputTypeButton.AddImage(linelevelPos4Bmp);
				trimMicInputTypeButton.AddImage(linelevelPos8Bmp);
				trimMicInputTypeButton.AddTile("-10 dBV");
				trimMicInputTypeButton.AddTile("+4 dBu");
				trimMicInputTypeButton.AddTile("+8 dBu");
			}
			else
			{
				trimMicInputTypeButton.AddImage(linelevelPos4Bmp);
				trimMicInputTypeButton.AddImage(linelevelPos8Bmp);
				trimMicInputTypeButton.AddImage(linelevelNeg10Bmp);
				trimMicInputTypeButton.AddTile("+4 dBu");
				trimMicInputTypeButton.AddTile("+8 dBu");
				trimMicInputTypeButton.AddTile("-10 dBV");
			}
			trimMicInputTypeButton.ItemString = "itype";
			// Three positions, matching the three tiles added above.
			trimMicInputTypeButton.SetRange(0, 2);
			trimMicInputTypeButton.InternalValue = 0;
			trimMicInputTypeButton.AdjustType = ControlAdjustType.Toggle;
			trimMicInputTypeButton.ValueChangeEvent   += new MixerControl.dValueChange(this.TrimModeValueChanged);
			trimMicInputTypeButton.ValueChangeEvent   += new MixerControl.dValueChange(parent.AmpSavePending);
			// Every control starts hidden; LoadControlValues decides which ones to show for the
			// selected channel.
			trimMicInputTypeButton.Visible = false;

			// The line button stores the trim type as-is, with no offset. It has four positions on
			// DL207/DL207S and two on other models.
			trimLineInputTypeButton.Name = "Trim Input Type Button";
			if (parent.appState.AmpModel == AppState.eAmpModel.DL207S || parent.appState.AmpModel == AppState.eAmpModel.DL207)
			{
				trimLineInputTypeButton.AddImage(linelevelNeg10Bmp);
				trimLineInputTypeButton.AddImage(linelevelNeg4Bmp);
				trimLineInputTypeButton.AddImage(linelevelPos4Bmp);
				trimLineInputTypeButton.AddImage(linelevelPos8Bmp);
				trimLineInputTypeButton.AddTile("-10 dBV");
				trimLineInputTypeButton.AddTile("-4 dBV");
				trimLineInputTypeButton.AddTile("+4 dBu");
				trimLineInputTypeButton.AddTile("+8 dBu");
				trimLineInputTypeButton.SetRange(0, 3);
			}
			else
			{
				trimLineInputTypeButton.AddImage(linelevelNeg10Bmp);
				trimLineInputTypeButton.AddImage(linelevelNeg4Bmp);
				trimLineInputTypeButton.AddTile("-10 dBV");
				trimLineInputTypeButton.AddTile("-4 dBV");
				trimLineInputTypeButton.SetRange(0, 1);
			}
			trimLineInputTypeButton.ItemString = "itype";
			trimLineInputTypeButton.InternalValue = 0;
			trimLineInputTypeButton.AdjustType = ControlAdjustType.Toggle;
			trimLineInputTypeButton.ValueChangeEvent   += new MixerControl.dValueChange(this.TrimModeValueChanged);
			trimLineInputTypeButton.ValueChangeEvent   += new MixerControl.dValueChange(parent.AmpSavePending);
			trimLineInputTypeButton.Visible = false;

			// The speaker level choices are the same for every model.
			trimSpeakerInputTypeButton.Name = "Trim Speaker Input Type Button";
			trimSpeakerInputTypeButton.AddImage(speakerlevel25VrmsBmp);
			trimSpeakerInputTypeButton.AddImage(speakerlevel70VrmsBmp);
			trimSpeakerInputTypeButton.AddImage(speakerlevel100VrmsBmp);
			trimSpeakerInputTypeButton.AddTile("25 Vrms");
			trimSpeakerInputTypeButton.AddTile("70 Vrms");
			trimSpeakerInputTypeButton.AddTile("100 Vrms");
			trimSpeakerInputTypeButton.ItemString = "itype";
			trimSpeakerInputTypeButton.SetRange(0, 2);
			trimSpeakerInputTypeButton.InternalValue = 0;
			trimSpeakerInputTypeButton.AdjustType = ControlAdjustType.Toggle;
			trimSpeakerInputTypeButton.ValueChangeEvent   += new MixerControl.dValueChange(this.TrimModeValueChanged);
			trimSpeakerInputTypeButton.ValueChangeEvent   += new MixerControl.dValueChange(parent.AmpSavePending);
			trimSpeakerInputTypeButton.Visible = false;

			trimGainKnob.Name = "Trim Gain";
			trimGainKnob.ItemString = "igain";
			trimGainKnob.AddImage(parent.inputKnobBmp);
			trimGainKnob.TickAdjustPen = parent.InputTickAdjustPen;
			trimGainKnob.TickIdlePen = parent.InputTickIdlePen;
			trimGainKnob.GraticulePen = parent.graticulePen;

			// This matches the Pro conversions set below, where the display divides by 80, so
			// -480..480 shows as -6.0..+6.0.
			trimGainKnob.SetRange(-480, 480);
			trimGainKnob.InternalValue = 0;
			trimGainKnob.AdjustType = ControlAdjustType.Vertical;
			trimGainKnob.SetTick(RotoryKnob.eTickStyle.Triangle, 0.34f, 0.43f); 
			// These four conversion delegates are replaced per trim type in LoadControlValues and
			// TrimModeValueChanged; only the Pro set is active at startup.
			trimGainKnob.XlateToUserValue = new MixerControl.dXlateToUserValue(this.ProTrimGainToUserValue);
			trimGainKnob.XlateFromUserValue = new MixerControl.dXlateFromUserValue(this.ProTrimGainFromUserValue);
			trimGainKnob.XlateToDeviceValue   = new MixerControl.dXlateToDeviceValue(this.ProTrimGainToDeviceValue);
			trimGainKnob.XlateFromDeviceValue = new MixerControl.dXlateFromDeviceValue(this.ProTrimGainFromDeviceValue);
			trimGainKnob.ValueChangeEvent   += new MixerControl.dValueChange(parent.ControlValueChanged);
			trimGainKnob.ValueChangeEvent   += new MixerControl.dValueChange(parent.AmpSavePending);
			trimGainKnob.DoubleClickEvent   += new MixerControl.dDoubleClick(parent.LaunchValueEntryForm);
			// Placeholder index; LoadControlValues overwrites Index on each control field before
			// any values are loaded.
			trimGainKnob.Index = 0;
			trimGainKnob.Visible = false;

			partition.BgColor = parent.matrixBgBrush;
			partition.Location = new Point(0, 0);
			partition.Size = new Size(480, 500);

			// Logical layout: the shared type-button spot at (240,100), with the knob 250 units
			// below it at (240,350).
			int y = 100;
			partition.AddControl(trimMicInputTypeButton, 240, y);
			partition.AddControl(trimLineInputTypeButton, 240, y);
			partition.AddControl(trimSpeakerInputTypeButton, 240, y);
			y += 250;
			partition.AddControl(trimGainKnob, 240, y);

			partition.Visible = true;
			partition.RenderRequestEvent += new CanvasPartition.dRenderRequest(parent.RenderRequest);
			// The union with an Empty rectangle yields the partition's extent, which FitToCanvas
			// scales to fit the picture box.
			boundary = Rectangle.Union(boundary, partition.Boundary);
		}
		#endregion

		#region Exposed API

		/// <summary>
		/// Paste is enabled only when the parent's copy buffer holds input FX settings. FitToCanvas
		/// sets the first scale and offset here, because pbMain now has its size.
		/// </summary>
		private void InputTrimForm_Load(object sender, System.EventArgs e)
		{
			cmiPaste.Enabled = (parent.fxCopyBuffType == MainForm.eFxCopyBuffType.Input);
			FitToCanvas();
		}
		/// <summary>
		/// Returns true only when this form is visible and is currently showing channel Index.
		/// </summary>
		internal bool Displayed(int Index)
		{
			bool Visible = false;

			// On another thread this re-enters itself through Invoke, so Visible and currentIndex
			// are read on the UI thread. A form without a window (never shown, or closed) is read
			// directly.
			if (this.IsHandleCreated && this.InvokeRequired)
			{
				this.Invoke(new MethodInvoker(delegate ()
				{
					Visible = Displayed(Index);
				}));
			}
			else if (this.Visible)
			{
				if (Index == currentIndex)
				{
					Visible = true;
				}
			}
			return Visible;
		}
		/// <summary>
		/// Selects the channel from the sender's Index, then shows the controls that fit that
		/// channel's type and loads its stored values.
		/// </summary>
		internal void LoadControlValues(object sender, int[] trimValues, int[] trimTypes)
		{
			MixerControl temp = sender as MixerControl;

			currentIndex = temp.Index;
	
			// Fix index values for fixed controls
			Type type = GetType();
			// Reflection reaches the internal control fields as non-public instance fields. Only
			// fields whose type derives directly from MixerControl get the new Index.
			FieldInfo[] infos = type.GetFields(BindingFlags.NonPublic | BindingFlags.Instance);
			foreach (FieldInfo info in infos)
			{
				if (info.FieldType.BaseType == typeof(MixerControl))
				{
					temp = (MixerControl) info.GetValue(this);
					temp.Index = currentIndex;
				}
			}

			// The shared counter is raised while the InternalValue assignments below run, and
			// lowered again at the end, so each increment is matched by a decrement.
			MainForm.suppressOutgoingCommMessages++;

			// Everything is hidden first, so a Digital channel ends with no control visible.
			trimMicInputTypeButton.Visible = false;
			trimLineInputTypeButton.Visible = false;
			trimSpeakerInputTypeButton.Visible = false;
			trimGainKnob.Visible = false;
			if (parent.inputChannelType[currentIndex] != MainForm.eInputChannelTypes.Digital)
			{
				if (parent.inputChannelType[currentIndex] == MainForm.eInputChannelTypes.Mic)
				{
					// Trim type 0 on a mic channel means no type toggle is shown; the knob then
					// uses the Mic conversions. Any other type is shown as toggle position type -
					// 1.
					if (trimTypes[currentIndex] != 0)
					{
						trimMicInputTypeButton.Visible = true;
						trimMicInputTypeButton.InternalValue = trimTypes[currentIndex] - 1;
					}


					// The knob is shown unless the type has no gain (2 on DL210/DL210_20, 3 on
					// DL207/DL207S). On any other model this test fails, and the mic knob stays
					// hidden.
					if (((parent.appState.AmpModel == AppState.eAmpModel.DL210 || parent.appState.AmpModel == AppState.eAmpModel.DL210_20) && (trimTypes[currentIndex] != 2)) || ((parent.appState.AmpModel == AppState.eAmpModel.DL207 || parent.appState.AmpModel == AppState.eAmpModel.DL207S) && (trimTypes[currentIndex] != 3)))
					{
						if (trimTypes[currentIndex] == 0)
						{
							trimGainKnob.XlateToUserValue = new MixerControl.dXlateToUserValue(this.MicTrimGainToUserValue);
							trimGainKnob.XlateFromUserValue = new MixerControl.dXlateFromUserValue(this.MicTrimGainFromUserValue);
							trimGainKnob.XlateToDeviceValue = new MixerControl.dXlateToDeviceValue(this.MicTrimGainToDeviceValue);
							trimGainKnob.XlateFromDeviceValue = new MixerControl.dXlateFromDeviceValue(this.MicTrimGainFromDeviceValue);
							if (parent.appState.AmpModel == AppState.eAmpModel.DL207 || parent.appState.AmpModel == AppState.eAmpModel.DL207S)
							{
								// The Mic display divides by 40, so 360..2520 shows as 9.0..63.0
								// on DL207 models and 360..2400 shows as 9.0..60.0 elsewhere.
								trimGainKnob.SetRange(360, 2520);
							}
							else
							{
								trimGainKnob.SetRange(360, 2400);
							}
						}
						else if (((parent.appState.AmpModel == AppState.eAmpModel.DL210 || parent.appState.AmpModel == AppState.eAmpModel.DL210_20) && (trimTypes[currentIndex] == 1))
							|| ((parent.appState.AmpModel == AppState.eAmpModel.DL207 || parent.appState.AmpModel == AppState.eAmpModel.DL207S) && (trimTypes[currentIndex] == 2)))
						{
							trimGainKnob.XlateToUserValue = new MixerControl.dXlateToUserValue(this.ProTrimGainToUserValue);
							trimGainKnob.XlateFromUserValue = new MixerControl.dXlateFromUserValue(this.ProTrimGainFromUserValue);
							trimGainKnob.XlateToDeviceValue = new MixerControl.dXlateToDeviceValue(this.ProTrimGainToDeviceValue);
							trimGainKnob.XlateFromDeviceValue = new MixerControl.dXlateFromDeviceValue(this.ProTrimGainFromDeviceValue);
							// Pro range, -6.0..+6.0 on the display.
							trimGainKnob.SetRange(-480, 480);
						}
						else if (((parent.appState.AmpModel == AppState.eAmpModel.DL210 || parent.appState.AmpModel == AppState.eAmpModel.DL210_20) && (trimTypes[currentIndex] == 3)) 
							|| ((parent.appState.AmpModel == AppState.eAmpModel.DL207 || parent.appState.AmpModel == AppState.eAmpModel.DL207S) && (trimTypes[currentIndex] == 1)))
						{
							trimGainKnob.XlateToUserValue = new MixerControl.dXlateToUserValue(this.ConsumerTrimGainToUserValue);
							trimGainKnob.XlateFromUserValue = new MixerControl.dXlateFromUserValue(this.ConsumerTrimGainFromUserValue);
							trimGainKnob.XlateToDeviceValue = new MixerControl.dXlateToDeviceValue(this.ConsumerTrimGainToDeviceValue);
							trimGainKnob.XlateFromDeviceValue = new MixerControl.dXlateFromDeviceValue(this.ConsumerTrimGainFromDeviceValue);
							if (parent.appState.AmpModel == AppState.eAmpModel.DL207 || parent.appState.AmpModel == AppState.eAmpModel.DL207S)
							{
								// The Consumer display divides by 40, so -480..2280 shows as
								// -12.0..57.0 on DL207 models and -1320..720 shows as -33.0..18.0
								// elsewhere.
								trimGainKnob.SetRange(-480, 2280);
							}
							else
							{
								trimGainKnob.SetRange(-1320, 720);
							}
						}
						// The value is set after SetRange, so it is applied against the range just
						// chosen.
						trimGainKnob.InternalValue = trimValues[currentIndex];
						trimGainKnob.Visible = true;
					}
				}
				else if (parent.inputChannelType[currentIndex] == MainForm.eInputChannelTypes.Line)
				{
					trimLineInputTypeButton.Visible = true;
					trimLineInputTypeButton.InternalValue = trimTypes[currentIndex];
				}
				else	// Speaker
				{
					trimSpeakerInputTypeButton.Visible = true;
					trimSpeakerInputTypeButton.InternalValue = trimTypes[currentIndex];
				}
			}
			// The stored gain is loaded for every channel type, including hidden knobs; line and
			// speaker channels hold 0 here, as written by SaveControlValues.
			trimGainKnob.InternalValue = trimValues[currentIndex];


			MainForm.suppressOutgoingCommMessages--;
		}
		/// <summary>
		/// Reverse of LoadControlValues for the sender's channel. Digital channels are left
		/// untouched, and line and speaker channels always store a gain of 0.
		/// </summary>
		internal void SaveControlValues(object sender, int[] trimValues, int[] trimTypes)
		{
			MixerControl temp = sender as MixerControl;

			currentIndex = temp.Index;
	
			if (parent.inputChannelType[currentIndex] != MainForm.eInputChannelTypes.Digital)
			{
				if (parent.inputChannelType[currentIndex] == MainForm.eInputChannelTypes.Mic)
				{
					if (trimTypes[currentIndex] != 0)
					{
						// The +1 undoes the -1 applied on load. A mic type of 0 stays 0, because
						// no toggle is shown for it.
						trimTypes[currentIndex] = trimMicInputTypeButton.InternalValue + 1;
					}
					trimValues[currentIndex] = trimGainKnob.InternalValue; 
				}
				else if (parent.inputChannelType[currentIndex] == MainForm.eInputChannelTypes.Line)
				{
					trimTypes[currentIndex] = trimLineInputTypeButton.InternalValue + 0;
					trimValues[currentIndex] = 0; 
				}
				else
				{
					// speaker
					trimTypes[currentIndex] = trimSpeakerInputTypeButton.InternalValue + 0;
					trimValues[currentIndex] = 0; 
				}
			}
		}
		#endregion

		#region Event handlers

		private void InputTrimForm_VisibleChanged(object sender, System.EventArgs e)
		{
			// Repaints only when the form becomes visible; hiding it needs no redraw.
			if (Visible == false)
			{
				return;
			}

			pbMain.Invalidate();  
		}

		private void pbMain_Paint(object sender, PaintEventArgs pe)
		{
			// Invert the logical->client mapping
			gdiMatrix.Reset();
			// With the default prepend order, points are scaled first and then translated, giving
			// client = logical * pageScale + pageOffset, the same as LogicalToClient.
			gdiMatrix.Translate(pageOffset.X, pageOffset.Y);
			gdiMatrix.Scale(pageScale, pageScale);
			pe.Graphics.Transform = gdiMatrix;

			pe.Graphics.SmoothingMode = parent.appState.GraphicsQuality;

			// Derive visible boundary
			Rectangle logClipBounds = ClientToLogical(pe.ClipRectangle);

			// First we need to render any controls that display outside the boundaries of their own parition
			partition.Render(pe.Graphics, logClipBounds, 0);

			// Then we need to render all controls that display inside the boundaries of their partition
			partition.Render(pe.Graphics, logClipBounds, 1);
		}
		private void pbMain_Resize(object sender, System.EventArgs e)
		{
			// Refitting on every resize discards any zoom or pan the user set.
			FitToCanvas();
			pbMain.Invalidate();
		}

		private void pbMain_MouseEnter(object sender, System.EventArgs e)
		{
			// Giving pbMain focus on hover is what routes wheel events to pbMain_MouseWheel.
			if (!pbMain.Focused)
			{
					pbMain.Focus();
			}
			// Seeds the pan origin, measured in the form's client coordinates.
			lastClientMouseLocation = this.PointToClient(Control.MousePosition);
		}
		private void pbMain_MouseLeave(object sender, System.EventArgs e)
		{
			// A synthetic left-button release at the last known point lets the partition end any
			// drag that leaves the picture box.
			Point where = ClientToLogical(lastClientMouseLocation);
			MouseEventArgs e1 = new MouseEventArgs(MouseButtons.Left, 1, where.X, where.Y, 0);

			partition.OnMouseUp(where, e1);
		}

		/// <summary>
		/// Zooms around the pointer: the logical point under the cursor is taken before the scale
		/// changes, and the offset is recomputed so that point stays put. A plain step scales by
		/// 0.875 and a Ctrl step by 0.9375; any other modifier is ignored.
		/// </summary>
		private void pbMain_MouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			Point where = ClientToLogical(e.Location);
			float startScale = pageScale;

			if (Control.ModifierKeys == Keys.None || Control.ModifierKeys == Keys.Control)
			{
				// Pinch vs zoom (Pinch is much lower rate)
				if (e.Delta < 0)
				{
					// The limits only decide whether a step starts, so the scale can pass them;
					// for example, 1.9 / 0.875 is about 2.17.
					if (pageScale > 0.1)
					{
						pageScale *= (Control.ModifierKeys == Keys.Control) ? 0.9375f : 0.875f;
					}
				}
				else
				{
					if (pageScale < 2.0)
					{
						pageScale /= (Control.ModifierKeys == Keys.Control) ? 0.9375f : 0.875f;
					}
				}

				// Any scale that lands within 8% of 1.0 snaps to exactly 1.0, except a step away
				// from 1.0: a plain step gives 0.875, outside that window, but a Ctrl step gives
				// 0.9375, inside it.
				if (pageScale >= 0.92 && pageScale <= 1.08 && startScale != 1.0f)
				{
					pageScale = 1.0f;
				}

				// For example, a cursor at client (200,100) over logical (400,200), at a new scale
				// of 0.5, gives offset (200 - 400*0.5, 100 - 200*0.5) = (0,0).
				pageOffset = PageOffsetFromCL(e.Location, where);
	
				pbMain.Invalidate();
			}

		}
		/// <summary>
		/// Starts an interaction only from Idle. A left press on a control that becomes the adjust
		/// target enters Adjust; a left press anywhere else starts a background pan.
		/// </summary>
		private void pbMain_MouseDown(object sender, MouseEventArgs e)
		{
			Point where = ClientToLogical(e.Location);

			switch (mouseState)
			{
				case eMouseState.Idle:
					if (e.Button == MouseButtons.Right)
					{
						if (partition.Contains(where))
						{
							partition.OnMouseDown(where, e);
						}
						else
						{
							// The Pan case only breaks, so a right press outside the partition
							// does nothing here; the context menu appears on MouseUp instead.
							goto case eMouseState.Pan;
						}
					}
					else if (e.Button == MouseButtons.Left)
					{
						// Start pars moving
						if (partition.Contains(where))
						{
							partition.OnMouseDown(where, e);

							if (partition.AdjustTarget != null)
							{
								// If we are starting drag ops, freeze up controls in other visible tabs
								mouseState = eMouseState.Adjust;

								// Handle special case for knobs initiated w/Ctrl modifier.
								if ((partition.AdjustTarget as RotoryKnob != null) && Control.ModifierKeys == Keys.Control)
								{
									(partition.AdjustTarget as RotoryKnob).MouseMultiplier = 1;
								}
							}
						}
						// A press inside the partition that hits no adjustable control falls
						// through to panning.
						if (mouseState == eMouseState.Adjust)
						{
							// Only go on to changed Cursor to Pan if we are not starting a drag op
							break;
						}

						// Background drag
						this.Cursor = parent.panCursor;
						// Confines the pointer to the form's screen rectangle while panning;
						// MouseUp clears the clip.
						Cursor.Clip = this.RectangleToScreen(this.ClientRectangle);
						mouseState = eMouseState.Pan;
					}
					break;

				// We only allow MouseDown when we were idle to start with
				case eMouseState.Pan:
				case eMouseState.Adjust:
					break;
			}
		}
		/// <summary>
		/// In Idle it shows the hovered control's name and value in the status bar. In Pan it moves
		/// the offset one-for-one with the pixel delta, whatever the scale. In Adjust it feeds the
		/// drag to the partition.
		/// </summary>
		private void pbMain_MouseMove(object sender, MouseEventArgs e)
		{
			Point where = ClientToLogical(e.Location);

			switch (mouseState)
			{
				case eMouseState.Idle:
					// The status labels are cleared on every idle move, so the name label stays
					// empty unless the pointer is over a control; the double-click handler relies
					// on this.
					stsControlName.Text="";
					stsControlValue.Text = "";
					if (partition.Contains(where))
					{
						partition.OnMouseMove(where);
						if (partition.MouseOverTarget != null)
						{
							stsControlName.Text = partition.MouseOverTarget.Name;
							stsControlValue.Text = partition.MouseOverTarget.ToString();
						}
					}
					break;

				case eMouseState.Pan:
					pageOffset.X += e.Location.X - lastClientMouseLocation.X;
					pageOffset.Y += e.Location.Y - lastClientMouseLocation.Y;
				
					pbMain.Invalidate();  
					break;

				case eMouseState.Adjust:
					stsControlValue.Text = "";
					if (partition.AdjustTarget != null)
					{
						partition.OnMouseMove(where);
						stsControlValue.Text = partition.AdjustTarget.ToString();

					}
					break;
			}
			// Updated in every state, so the next pan delta is measured from this event.
			lastClientMouseLocation = e.Location;
		}
		/// <summary>
		/// Ends whatever MouseDown started. In Adjust, only a left release ends the drag; other
		/// buttons leave the state unchanged.
		/// </summary>
		private void pbMain_MouseUp(object sender, MouseEventArgs e)
		{
			Point where = ClientToLogical(e.Location);

			switch (mouseState)
			{
				case eMouseState.Idle:
					if (e.Button == MouseButtons.Right)
					{
						// A right click that started no drag opens the Copy/Paste menu at the
						// pointer.
						contextMenu.Show(this.PointToScreen(e.Location));
					}
					break;

				case eMouseState.Pan:
					this.Cursor = Cursors.Default;
					Cursor.Clip = Rectangle.Empty;

					pbMain.Invalidate();  
					mouseState = eMouseState.Idle;
					break;

				case eMouseState.Adjust:
					if (e.Button == MouseButtons.Left)
					{
						partition.OnMouseUp(where, e);
						mouseState = eMouseState.Idle;
					}
					break;
			}
		}
		private void pbMain_MouseDoubleClick(object sender, MouseEventArgs e)
		{
			Point where = ClientToLogical(e.Location);

			// An empty name label means the last idle move was over no control, so a double-click
			// there refits the view instead of reaching a control.
			if (stsControlName.Text == "")
			{
				FitToCanvas();
				return;
			}

			if (partition.Contains(where))
			{
				partition.OnDoubleClick(where, e);
			}
		}

		private void cmiCopy_Click(object sender, EventArgs e)
		{
			// Copies the FX settings of the input shown here: the FX editor takes them from
			// ampState and, with the menu item as sender, writes them to the copy buffer.
			parent.inputFxEditor.LoadControlValues(trimGainKnob, parent.ampState.inputFxControls);
			parent.inputFxEditor.SaveControlValues(sender, parent.ampState.inputFxControls);
			// InputTrimForm_Load checks this buffer type to decide whether Paste is enabled.
			parent.fxCopyBuffType = MainForm.eFxCopyBuffType.Input;
			cmiPaste.Enabled = true;
		}

		private void cmiPaste_Click(object sender, EventArgs e)
		{
			// Puts the copy buffer on the input shown here through the FX editor, sends it all and
			// keeps it in ampState.
			parent.inputFxEditor.LoadControlValues(trimGainKnob, parent.ampState.inputFxControls);
			// trimGainKnob is passed first as a MixerControl whose Index LoadControlValues set to
			// the channel shown here.
			parent.inputFxEditor.LoadControlValues(sender, parent.ampState.inputFxControls);
			parent.inputFxEditor.SendAllValues();
			parent.inputFxEditor.SaveControlValues(trimGainKnob, parent.ampState.inputFxControls);
		}

		#endregion

		#region Mapping to Logical
		/// <summary>
		/// Inverse of LogicalToClient, rounding by adding 0.5 and truncating. For example, with
		/// scale 0.5 and offset (10,0), client (60,40) maps to logical (100,80).
		/// </summary>
		public Point ClientToLogical(Point client)
		{
			// We could push this Matrix to the DC, so GDI+ xlates drawing calls for us,
			// but we are also handling mouse activity at the logical level, and have the need
			// to convert them to logical coordinates.

			// X' = (X - B)/m
			// Simple scale + transl + clip
			PointF res = new PointF();

			res.X = (client.X - pageOffset.X) / pageScale;
			res.Y = (client.Y - pageOffset.Y) / pageScale;

			return new Point((int) (res.X + 0.5f), (int) (res.Y + 0.5f));
		}
		public Rectangle ClientToLogical(Rectangle client)
		{
			// We could push this Matrix to the DC, so GDI+ xlates drawing calls for us,
			// but we are also handling mouse activity at the logical level, and have the need
			// to convert them to logical coordinates.

			// X' = (X - B)/m
			// Simple scale + transl + clip
			Point res1 = ClientToLogical(new Point(client.Left, client.Top));
			Point res2 = ClientToLogical(new Point(client.Right, client.Bottom));

			// Right and Bottom are one past the edge, and the +1 adds one more unit, so the result
			// can extend a unit beyond the scaled rectangle.
			return new Rectangle(res1.X, res1.Y, res2.X - res1.X + 1, res2.Y - res1.Y + 1);
		}
		public Point LogicalToClient(Point logical)
		{
			// We could push this Matrix to the DC, so GDI+ xlates drawing calls for us,
			// but we are also handling mouse activity at the logical level, and have the need
			// to convert them to logical coordinates.

			// X = X'm + B
			// Simple scale + transl + clip
			PointF res = new PointF();

			// For example, with scale 0.5 and offset (10,0), logical (100,80) maps to client
			// (60,40).
			res.X = logical.X * pageScale + pageOffset.X;
			res.Y = logical.Y * pageScale + pageOffset.Y;

			return new Point((int) (res.X + 0.5), (int) (res.Y + 0.5));
		}
		public Rectangle LogicalToClient(Rectangle logical)
		{
			// We could push this Matrix to the DC, so GDI+ xlates drawing calls for us,
			// but we are also handling mouse activity at the logical level, and have the need
			// to convert them to logical coordinates.

			// X' = (X - B)/m
			// Simple scale + transl + clip
			Point res1 = LogicalToClient(new Point(logical.Left, logical.Top));
			Point res2 = LogicalToClient(new Point(logical.Right, logical.Bottom));

			return new Rectangle(res1.X, res1.Y, res2.X - res1.X + 1, res2.Y - res1.Y + 1);
		}
		/// <summary>
		/// Returns the offset that puts logical under client at the current pageScale; the wheel
		/// handler calls it after the scale has changed.
		/// </summary>
		public PointF PageOffsetFromCL(Point client, Point logical)
		{

			PointF res = new PointF();

			res.X = client.X - logical.X * pageScale;
			res.Y = client.Y - logical.Y * pageScale;

			return res;
		}
		/// <summary>
		/// Each point is rounded separately, so the result can differ by one from the client delta
		/// divided by the scale.
		/// </summary>
		public Size ClientDeltaToLogicalDelta(Point a, Point b)
		{
			a = ClientToLogical(a);
			b = ClientToLogical(b);

			return new Size(b.X - a.X, b.Y - a.Y);
		}
		#endregion

		#region Operational methods

		/// <summary>
		/// Handles a type toggle change. For a mic channel, modeAsInt is the trim type (toggle
		/// position + 1). It picks the knob's conversions and range for that type, resets the gain
		/// to 0, shows the knob unless the type has no gain, and sends the type to the amp. Line
		/// and speaker toggles go to the parent's generic handler.
		/// </summary>
		internal void TrimModeValueChanged(MixerControl sender)
		{
			currentIndex = sender.Index;

			if (parent.inputChannelType[currentIndex] == MainForm.eInputChannelTypes.Mic)
			{
				// The knob stays hidden when the new type has no gain, or on any model other than
				// the DL210 and DL207 families.
				trimGainKnob.Visible = false;
				int modeAsInt = sender.InternalValue + 1;
				if (((parent.appState.AmpModel == AppState.eAmpModel.DL210 || parent.appState.AmpModel == AppState.eAmpModel.DL210_20) && (modeAsInt != 2)) || ((parent.appState.AmpModel == AppState.eAmpModel.DL207 || parent.appState.AmpModel == AppState.eAmpModel.DL207S) && (modeAsInt != 3)))
				{
					if (((parent.appState.AmpModel == AppState.eAmpModel.DL210 || parent.appState.AmpModel == AppState.eAmpModel.DL210_20) && (modeAsInt == 1)) || ((parent.appState.AmpModel == AppState.eAmpModel.DL207 || parent.appState.AmpModel == AppState.eAmpModel.DL207S) && (modeAsInt == 2)))
					{
						trimGainKnob.XlateToUserValue = new MixerControl.dXlateToUserValue(this.ProTrimGainToUserValue);
						trimGainKnob.XlateFromUserValue = new MixerControl.dXlateFromUserValue(this.ProTrimGainFromUserValue);
						trimGainKnob.XlateToDeviceValue = new MixerControl.dXlateToDeviceValue(this.ProTrimGainToDeviceValue);
						trimGainKnob.XlateFromDeviceValue = new MixerControl.dXlateFromDeviceValue(this.ProTrimGainFromDeviceValue);
						trimGainKnob.SetRange(-480, 480);
					}
					else if (((parent.appState.AmpModel == AppState.eAmpModel.DL210 || parent.appState.AmpModel == AppState.eAmpModel.DL210_20) && (modeAsInt == 3)) 
								|| ((parent.appState.AmpModel == AppState.eAmpModel.DL207 || parent.appState.AmpModel == AppState.eAmpModel.DL207S) && (modeAsInt == 1)))
					{
						trimGainKnob.XlateToUserValue = new MixerControl.dXlateToUserValue(this.ConsumerTrimGainToUserValue);
						trimGainKnob.XlateFromUserValue = new MixerControl.dXlateFromUserValue(this.ConsumerTrimGainFromUserValue);
						trimGainKnob.XlateToDeviceValue = new MixerControl.dXlateToDeviceValue(this.ConsumerTrimGainToDeviceValue);
						trimGainKnob.XlateFromDeviceValue = new MixerControl.dXlateFromDeviceValue(this.ConsumerTrimGainFromDeviceValue);
						if (parent.appState.AmpModel == AppState.eAmpModel.DL207 || parent.appState.AmpModel == AppState.eAmpModel.DL207S)
						{
							trimGainKnob.SetRange(-480, 2280);
						} 
						else
						{
							trimGainKnob.SetRange(-1320, 720);
						}
					}

					// 0 lies inside both the Pro and Consumer ranges chosen above.
					trimGainKnob.InternalValue = 0;
					trimGainKnob.Visible = true;
				}
				// The target is the channel index + 1 in hex (index 9 gives "A"), and the value is
				// the toggle's device value + 1.
				parent.ampInterface.SetCommand((sender.Index + 1).ToString("X"), "itype", sender.DeviceValue + 1);
			}
			else
			{
				parent.ControlValueChanged(sender);
			}

			pbMain.Invalidate();  
		}

		/// <summary>
		/// Convert from device/internal value to user value (these are mic settings)
		/// </summary>
		/// <param name="ival"></param>
		/// <returns></returns>
		private string MicTrimGainToUserValue(int ival)
		{
			// Scale to step size (convert then fix as we use integer 
			// values for displaytiation)
			if (Math.Abs(ival) % 120 != 0)
			{
				// Snaps to a multiple of 120 with Convert.ToInt32's round-half-to-even, for
				// example 1000/120 = 8.33 -> 8 -> 960. The integer division by 40 then gives a
				// whole number, so 960 shows as "24.0" and the display moves in steps of 3.
				ival = (Convert.ToInt32(Convert.ToDouble(ival) / 120)) * 120;
			}
			return ((Double)(ival / 40)).ToString("0.0");
		}
		/// <summary>
		/// Convert from user value to device/display value (these are mic settings)
		/// </summary>
		/// <param name="uval"></param>
		/// <returns></returns>
		private int MicTrimGainFromUserValue(string uval)
		{
			try
			{
				// Scales by 40 and truncates; a parse failure becomes an exception carrying a
				// range message, but the range itself is not checked here.
				return (int)(Convert.ToDouble(uval) * 40);
			}
			catch (Exception ex)
			{
				string foo = ex.Message;
				throw new Exception("Valid range is +9 to +60");
			}
		}
		internal int MicTrimGainToDeviceValue(int input)
		{
			// Goes through the display string, so the device value is the whole displayed figure:
			// 1000 -> "24.0" -> 24.
			return (int)Convert.ToDouble(MicTrimGainToUserValue(input));
		}
		internal int MicTrimGainFromDeviceValue(int ival)
		{
			// Inverse of MicTrimGainToDeviceValue for snapped values: 24 * 40 = 960.
			return (int)(Convert.ToDouble(ival) * 20 * 2);
		}

		/// <summary>
		/// Convert from device/internal value to user value (these are pro level settings)
		/// </summary>
		/// <param name="ival"></param>
		/// <returns></returns>
		private string ProTrimGainToUserValue(int ival)
		{
			if (Math.Abs(ival) % 240 != 0)
			{
				// Snaps to a multiple of 240 before the integer division by 80, so steps are 3 on
				// the display: 300 -> 240 -> "3.0", and -480 -> "-6.0".
				ival = (Convert.ToInt32(Convert.ToDouble(ival) / 240)) * 240;
			}
			return ((Double)(ival / 80)).ToString("0.0");
		}
		/// <summary>
		/// Convert from user value to device/display value (these are pro level settings)
		/// </summary>
		/// <param name="uval"></param>
		/// <returns></returns>
		private int ProTrimGainFromUserValue(string uval)
		{
			try
			{
				// Scales by 80 and truncates; a parse failure becomes an exception carrying a
				// range message.
				return (int)(Convert.ToDouble(uval) * 80);
			}
			catch (Exception ex)
			{
				string foo = ex.Message;
				throw new Exception("Valid range is -6 to +6");
			}
		}
		internal int ProTrimGainToDeviceValue(int input)
		{
			// Returns the whole displayed Pro figure, for example 480 -> 6.
			return (int)Convert.ToDouble(ProTrimGainToUserValue(input));
		}
		internal int ProTrimGainFromDeviceValue(int ival)
		{
			// Inverse for snapped values: 6 * 80 = 480.
			return (int)(Convert.ToDouble(ival) * 40 * 2);
		}

		/// <summary>
		/// Convert from device/internal value to user value (these are consumer settings)
		/// </summary>
		/// <param name="ival"></param>
		/// <returns></returns>
		private string ConsumerTrimGainToUserValue(int ival)
		{
			// Scale to step size (convert then fix as we use integer 
			// values for displaytiation)
			if (Math.Abs(ival) % 120 != 0)
			{
				// Same arithmetic as the Mic display: snap to a multiple of 120, then integer
				// division by 40, for example -1320 -> "-33.0".
				ival = (Convert.ToInt32(Convert.ToDouble(ival) / 120)) * 120;
			}
			return ((Double)(ival / 40)).ToString("0.0");
		}
		/// <summary>
		/// Convert from user value to device/display value (these are consumer settings)
		/// </summary>
		/// <param name="uval"></param>
		/// <returns></returns>
		private int ConsumerTrimGainFromUserValue(string uval)
		{
			try
			{
				// Scales by 40 and truncates; a parse failure becomes an exception carrying a
				// range message.
				return (int)(Convert.ToDouble(uval) * 40);
			}
			catch (Exception ex)
			{
				string foo = ex.Message;
				throw new Exception("Valid range is -12 to +39");
			}
		}
		internal int ConsumerTrimGainToDeviceValue(int input)
		{
			// Returns the whole displayed Consumer figure, for example -480 -> -12.
			return (int)Convert.ToDouble(ConsumerTrimGainToUserValue(input));
		}

		internal int ConsumerTrimGainFromDeviceValue(int ival)
		{
			// Inverse for snapped values: -12 * 40 = -480.
			return (int)(Convert.ToDouble(ival) * 20 * 2);
		}
		#endregion

		#region Misc

		/// <summary>
		/// Called when size is known to need updating
		/// </summary>
		public void FitToCanvas()
		{
			// Fits boundary into pbMain with one uniform scale, centring along the axis that has
			// room to spare. For example, a 514x502 client area with a 480x500 boundary gives xr
			// 1.071 and yr 1.004, so the scale is 1.004 and X is offset by (514 - 481.92) / 2 =
			// 16.04.
			if (boundary.IsEmpty)
			{
				return;
			}

			float xr = (float)pbMain.ClientRectangle.Width / (float)boundary.Width;
			float yr = (float)pbMain.ClientRectangle.Height / (float)boundary.Height;

			if (xr < yr)
			{
				pageOffset.X = 0;
				pageOffset.Y = (pbMain.ClientRectangle.Height - boundary.Height * xr) / 2;
				pageScale = xr;
			}
			else
			{
				pageOffset.Y = 0;
				pageOffset.X = (pbMain.ClientRectangle.Width - boundary.Width * yr) / 2;
				pageScale = yr;
			}
			
			pbMain.Invalidate();
		}
		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Designer layout: pbMain fills the form above the status strip and receives all the
		/// paint, mouse and resize handlers; Paste starts disabled.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InputTrimForm));
			this.pbMain = new System.Windows.Forms.PictureBox();
			this.contextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.cmiCopy = new System.Windows.Forms.ToolStripMenuItem();
			this.cmiPaste = new System.Windows.Forms.ToolStripMenuItem();
			this.ssMain = new System.Windows.Forms.StatusStrip();
			this.stsControlName = new System.Windows.Forms.ToolStripStatusLabel();
			this.stsControlValue = new System.Windows.Forms.ToolStripStatusLabel();
			((System.ComponentModel.ISupportInitialize)(this.pbMain)).BeginInit();
			this.contextMenu.SuspendLayout();
			this.ssMain.SuspendLayout();
			this.SuspendLayout();
			// 
			// pbMain
			// 
			this.pbMain.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.pbMain.Location = new System.Drawing.Point(0, 0);
			this.pbMain.Margin = new System.Windows.Forms.Padding(0);
			this.pbMain.Name = "pbMain";
			this.pbMain.Size = new System.Drawing.Size(514, 502);
			this.pbMain.TabIndex = 0;
			this.pbMain.TabStop = false;
			this.pbMain.Paint += new System.Windows.Forms.PaintEventHandler(this.pbMain_Paint);
			this.pbMain.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.pbMain_MouseDoubleClick);
			this.pbMain.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pbMain_MouseDown);
			this.pbMain.MouseEnter += new System.EventHandler(this.pbMain_MouseEnter);
			this.pbMain.MouseLeave += new System.EventHandler(this.pbMain_MouseLeave);
			this.pbMain.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pbMain_MouseMove);
			this.pbMain.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pbMain_MouseUp);
			this.pbMain.Resize += new System.EventHandler(this.pbMain_Resize);
			// 
			// contextMenu
			// 
			this.contextMenu.ImageScalingSize = new System.Drawing.Size(32, 32);
			this.contextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cmiCopy,
            this.cmiPaste});
			this.contextMenu.Name = "contextMenuStrip1";
			this.contextMenu.Size = new System.Drawing.Size(254, 80);
			// 
			// cmiCopy
			// 
			this.cmiCopy.Name = "cmiCopy";
			this.cmiCopy.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.C)));
			this.cmiCopy.Size = new System.Drawing.Size(253, 38);
			this.cmiCopy.Text = "Copy";
			this.cmiCopy.ToolTipText = "Copy these FX settings";
			this.cmiCopy.Click += new System.EventHandler(this.cmiCopy_Click);
			// 
			// cmiPaste
			// 
			this.cmiPaste.Enabled = false;
			this.cmiPaste.Name = "cmiPaste";
			this.cmiPaste.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.V)));
			this.cmiPaste.Size = new System.Drawing.Size(253, 38);
			this.cmiPaste.Text = "Paste";
			this.cmiPaste.ToolTipText = "Paste last copied FX settings";
			this.cmiPaste.Click += new System.EventHandler(this.cmiPaste_Click);
			// 
			// ssMain
			// 
			this.ssMain.BackColor = System.Drawing.Color.Gainsboro;
			this.ssMain.ImageScalingSize = new System.Drawing.Size(32, 32);
			this.ssMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.stsControlName,
            this.stsControlValue});
			this.ssMain.Location = new System.Drawing.Point(0, 510);
			this.ssMain.Name = "ssMain";
			this.ssMain.Padding = new System.Windows.Forms.Padding(2, 0, 28, 0);
			this.ssMain.Size = new System.Drawing.Size(514, 38);
			this.ssMain.TabIndex = 4;
			this.ssMain.Text = "statusStrip1";
			// 
			// stsControlName
			// 
			this.stsControlName.AutoSize = false;
			this.stsControlName.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
			this.stsControlName.BorderStyle = System.Windows.Forms.Border3DStyle.Sunken;
			this.stsControlName.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.stsControlName.Name = "stsControlName";
			this.stsControlName.Size = new System.Drawing.Size(125, 33);
			this.stsControlName.Text = "control name";
			// 
			// stsControlValue
			// 
			this.stsControlValue.AutoSize = false;
			this.stsControlValue.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
			this.stsControlValue.BorderStyle = System.Windows.Forms.Border3DStyle.Sunken;
			this.stsControlValue.Name = "stsControlValue";
			this.stsControlValue.Size = new System.Drawing.Size(100, 33);
			this.stsControlValue.Text = "val";
			// 
			// InputTrimForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(12F, 25F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Control;
			this.ClientSize = new System.Drawing.Size(514, 548);
			this.Controls.Add(this.ssMain);
			this.Controls.Add(this.pbMain);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Margin = new System.Windows.Forms.Padding(6);
			this.MinimizeBox = false;
			this.Name = "InputTrimForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "InputTrimForm";
			this.Load += new System.EventHandler(this.InputTrimForm_Load);
			this.VisibleChanged += new System.EventHandler(this.InputTrimForm_VisibleChanged);
			((System.ComponentModel.ISupportInitialize)(this.pbMain)).EndInit();
			this.contextMenu.ResumeLayout(false);
			this.ssMain.ResumeLayout(false);
			this.ssMain.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	
		/// <summary>
		/// Idle means no drag is in progress, Pan means a background drag is moving pageOffset, and
		/// Adjust means a control drag is being fed to the partition.
		/// </summary>
		private enum eMouseState { Idle, Pan, Adjust};
	}
}
