/*
 * Draws mixer widgets (vertical and horizontal faders, labels, VU meters, momentary buttons and a
 * panel partition) and turns mouse drags into integer values. MixerControl holds a value clamped
 * to a range set by SetRange, four pluggable translation hooks for user text and device values,
 * and a bounding box centred on Location and sized from the first added image. Setting
 * InternalValue fires ValueChangeEvent, then PrepRenderingFactors lets a subclass recompute its
 * geometry, then RenderRequest raises the shared static RenderRequestEvent with the box to
 * repaint. Mouse down records a start point and value, mouse move maps the pixel offset to a new
 * value, and mouse up ends the drag. Stereo-linked faders copy each new value to their buddy.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using System.ComponentModel;
using System.Resources;
using Extensions;
using FenviVio;

namespace MixerControls
	{
	/////////////////////////////////////////////////////////////////////////////
	public abstract class MixerControl
		{
		/// <summary>
		/// Translation hooks: the defaults below pass device values through unchanged and convert
		/// user text with Convert.ToInt32 and ToString.
		/// </summary>
		public delegate string dXlateToUserValue(int value);
		public delegate int dXlateFromUserValue(string value);
		public delegate int dXlateToDeviceValue(int value);
		public delegate int dXlateFromDeviceValue(int value);

		////////////////////////////////////////////////////////////////
		public delegate void dValueChange(MixerControl sender);
		/// <summary>
		/// Every event starts with an empty handler, so it can be raised without a null check.
		/// </summary>
		public event dValueChange ValueChangeEvent = delegate(MixerControl a) { };
		public dXlateToUserValue XlateToUserValue = DefaultXlateToUserValue;
		public dXlateFromUserValue XlateFromUserValue = DefaultXlateFromUserValue;
		public dXlateToDeviceValue XlateToDeviceValue =	DefaultXlateToDeviceValue;
		public dXlateFromDeviceValue XlateFromDeviceValue = DefaultXlateFromDeviceValue;

		////////////////////////////////////////////////////////////////
		public delegate void dNameChange(MixerControl sender);
		public event dNameChange NameChangeEvent = delegate(MixerControl a) { };

		////////////////////////////////////////////////////////////////
		public delegate void dRenderRequest(Rectangle invalidRect);
		/// <summary>
		/// Static, so one subscriber list serves every control; the handler receives the rectangle
		/// that needs repainting.
		/// </summary>
		public static event dRenderRequest RenderRequestEvent = delegate(Rectangle a) { };

		////////////////////////////////////////////////////////////////
		public delegate void dButtonClick(MixerControl sender, MouseEventArgs e);
		public event dButtonClick ButtonClickEvent = delegate(MixerControl a, MouseEventArgs b) { };

		////////////////////////////////////////////////////////////////
		public delegate void dDoubleClick(MixerControl sender, MouseEventArgs e);
		public event dDoubleClick DoubleClickEvent = delegate(MixerControl a, MouseEventArgs b) { };

		////////////////////////////////////////////////////////////////
		internal ControlAdjustType AdjustType;
		internal int Index;
		internal string ItemString = "";

		////////////////////////////////////////////////////////////////
		protected List<Bitmap> imageList = new List<Bitmap>();
		/// <summary>
		/// Both bounds stay 0 until SetRange runs, so until then the InternalValue setter clamps
		/// every value to 0.
		/// </summary>
		protected int minValue = 0, maxValue = 0;
		/// <summary>
		/// When set, the InternalValue setter fires even for an unchanged value, and stereo-linked
		/// faders stop pushing values to their buddy.
		/// </summary>
		internal static bool ForceValueChange = false;

		private string name = "";
		protected int internalValue = int.MinValue; // Guarantee a refresh custom value change
		private Point location = Point.Empty;

		/// <summary>
		/// The drag start point and the value at that moment; move handlers work out each new value
		/// from these rather than step by step, so rounding error does not build up.
		/// </summary>
		protected Point adjustStartLocation;
		protected int adjustStartValue;
		protected Rectangle boundary = Rectangle.Empty;
		protected bool selected = false;

		private byte visEnab = 0x03; // Bit 0 Enabled, Bit 1 Visible

		////////////////////////////////////////////////////////////////
		protected static float ppi;
		protected static AmpInterface mixerAmpInterface = null;

		////////////////////////////////////////////////////////////////
		protected MixerControl()
			{
			}

		////////////////////////////////////////////////////////////////
		[Browsable(false)]
		internal static float PixelsPerInch
			{
			get
				{
				return ppi;
				}

			set
				{
				// Math.Round rounds halves to even, so 95.5 becomes 96 and 96.5 also becomes 96.
				ppi = (float)Math.Round(value);
				}
			}

		[Browsable(false)]
		internal static AmpInterface MixerAmpInterface
			{
			get
				{
				return mixerAmpInterface;
				}

			set
				{
				mixerAmpInterface = value;
				}
			}

		[Browsable(false)]
		internal String Name
			{
			get
				{
				return name;
				}

			set
				{
				name = value;
				// The order is fixed: subscribers first, then geometry, then a repaint of the
				// current boundary.
				NameChangeEvent(this);
				PrepRenderingFactors();
				RenderRequest();
				}
			}

		[Browsable(false)]
		internal virtual int InternalValue
			{
			get
				{
				return internalValue;
				}

			set
				{
				// The Mutex serializes clamp, compare and assign, and the same thread may acquire
				// it again. A handler that sets a linked buddy, which then sets this control back,
				// therefore does not block itself.
				valueMutex.WaitOne();
				// Example with range 0..100: assigning 150 stores 100, and assigning 100 again
				// then takes the early return with no event.
				if (value < minValue)
					{
					value = minValue;
					}

				if (value > maxValue)
					{
					value = maxValue;
					}

				if (value == internalValue && !ForceValueChange)
					{
					// The early exit has to release the mutex itself, because it skips the release
					// at the end.
					valueMutex.ReleaseMutex();
					return;
					}

				internalValue = value;
				ValueChangeEvent(this);
				PrepRenderingFactors();
				RenderRequest();
				valueMutex.ReleaseMutex();
				}
			}

		[Browsable(false)]
		internal String UserValue
			{
			get
				{
				return XlateToUserValue(internalValue);
				}

			set
				{
				try
					{
					// If parsing throws (for example "abc" with the default hook), a warning box
					// shows the message and the stored value stays as it was.
					InternalValue = XlateFromUserValue(value);
					}
				catch (Exception e)
					{
					MessageBox.Show(e.Message, "Invalid Value", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					}
				}
			}

		[Browsable(false)]
		internal virtual int DeviceValue
			{
			get
				{
				return XlateToDeviceValue(internalValue);
				}

			set
				{
				// Device values that arrive while the user is dragging are dropped, so the dragged
				// value stands.
				if (!adjusting)
					{
					// A counter rather than a flag, so nested device updates stay suppressed until
					// the outermost one decrements it. ValueChangeEvent handlers see it non-zero.
					FenviVio.MainForm.suppressOutgoingCommMessages++;
					InternalValue = XlateFromDeviceValue(value);
					FenviVio.MainForm.suppressOutgoingCommMessages--;
					}
				}
			}

		[Browsable(false)]
		internal Point Location
			{
			get
				{
				return location;
				}

			set
				{
				// SetBoundaryRect repaints the old area and then the new one.
				location = value;
				SetBoundaryRect();
				}
			}

		[Browsable(false)]
		internal bool Adjusting
			{
			get
				{
				return adjusting;
				}
			}

		[Browsable(false)]
		internal Size Size
			{
			get
				{
				return boundary.Size;
				}
			}

		[Browsable(false)]
		internal Rectangle Boundary
			{
			get
				{
				return boundary;
				}
			}

		[Browsable(false)]
		internal bool Enabled
			{
			get
				{
				// Both bits must be set, so a hidden control also reports itself as disabled.
				return visEnab == 0x03;
				}

			set
				{
				// Masking with 0xfe clears only the enabled bit. Unlike Visible, this setter
				// neither recomputes geometry nor asks for a repaint.
				if (value)
					visEnab |= 0x01;
				else
					visEnab &= 0xfe;
				}
			}

		[Browsable(false)]
		internal bool Visible
			{
			get
				{
				return (visEnab & 0x02) == 0x02;
				}

			set
				{
				if (value)
					visEnab |= 0x02;
				else
					visEnab &= 0xfd;

				PrepRenderingFactors();
				RenderRequest();
				}
			}

		[Browsable(false)]
		internal int MinInternalValue
			{
			get
				{
				return minValue;
				}
			}

		[Browsable(false)]
		internal int MaxInternalValue
			{
			get
				{
				return maxValue;
				}
			}

		/// <summary>
		/// Null images are ignored. Only the first image sets the boundary; later ones are
		/// alternates picked by value elsewhere (toggle states, button states, the clipped VU
		/// face).
		/// </summary>
		internal void AddImage(Bitmap image)
			{
			if (image == null)
				return;

			imageList.Add(image);

			if (imageList.Count == 1)
				SetBoundaryRect();
			}

		/// <summary>
		/// An index past the end is ignored. Replacing image 0 does not resize the boundary.
		/// </summary>
		internal void ChangeImage(int index, Bitmap image)
			{
			if (index >= imageList.Count)
				return;

			imageList[index] = image;
			PrepRenderingFactors();
			RenderRequest();
			}

		private static string DefaultXlateToUserValue(int value)
			{
			return value.ToString();
			}

		private static int DefaultXlateFromUserValue(string value)
			{
			return Convert.ToInt32(value);
			}

		private static int DefaultXlateToDeviceValue(int value)
			{
			return value;
			}

		private static int DefaultXlateFromDeviceValue(int value)
			{
			return value;
			}

		////////////////////////////////////////////////////////////////
		public virtual void ShowProperties()
			{
			}

		public virtual void OnMouseDown(Point p, MouseEventArgs e)
			{
			if (e.Button == MouseButtons.Left)
				{
				// The value at press time is kept so a drag can be measured against it.
				adjusting = true;
				adjustStartLocation = p;
				adjustStartValue = InternalValue;
				selected = true;
				RenderRequest();
				}
			else if (e.Button == MouseButtons.Right)
				{
				ShowProperties();
				}
			}

		public virtual void OnMouseUp(Point p, MouseEventArgs e)
			{
			if (!adjusting)
				return;

			adjusting = false;
			selected = false;

			// A release counts as a click only if the pointer is still over the control and the
			// control is both visible and enabled.
			if (Contains(p))
				{
				if (AdjustType == ControlAdjustType.Toggle)
					{
					// A Toggle cycles through its images: with three images the value goes 0, 1,
					// 2, 0.
					if (internalValue + 1 >= imageList.Count)
						InternalValue = 0;
					else
						InternalValue = internalValue + 1;
					}

				ButtonClickEvent(this, e);
				}

			RenderRequest();
			}

		public virtual void OnDoubleClick(Point p, MouseEventArgs e)
			{
			DoubleClickEvent(this, e);
			}

		public virtual void OnMouseMove(Point p)
			{
			}

		public void SetRange(int minValue, int maxValue)
			{
			// Equal bounds are rejected too; SetRange(5, 5) throws.
			if (minValue >= maxValue)
				throw new Exception("MixerControl minValue must be less than the maxValue");

			this.minValue = minValue;
			this.maxValue = maxValue;

			// The field is written directly, so clamping here raises no ValueChangeEvent and no
			// repaint request.
			if (internalValue < minValue)
				internalValue = minValue;
			else if (internalValue > maxValue)
				internalValue = maxValue;

			// Faders skip geometry and MainVuMeter skips drawing until this is set.
			rangeValid = true;

			PrepRenderingFactors();
			}

		////////////////////////////////////////////////////////////////
		protected bool adjusting = false;
		protected bool rangeValid = false;

		public virtual void PrepRenderingFactors()
			{
			}

		public virtual bool Contains(Point p)
			{
			return visEnab == 0x03 && boundary.Contains(p);
			}

		public abstract void Render(Graphics gdi, Rectangle clipRect);

		public override string ToString()
			{
			return UserValue;
			}

		protected void RenderRequest()
			{
			// If no boundary is set yet, an empty rectangle is sent.
			RenderRequestEvent(boundary);
			}

		protected virtual void SetBoundaryRect()
			{
			if (imageList.Count == 0)
				return;

			// The old area is repainted before the move so stale pixels are cleared.
			if (!boundary.IsEmpty)
				RenderRequest();

			// Centres the image on location; for example, location (200,300) with a 120x400 image
			// gives X 140, Y 100, size 120x400.
			boundary.X = location.X - imageList[0].Width / 2;
			boundary.Y = location.Y - imageList[0].Height / 2;
			boundary.Width = imageList[0].Width;
			boundary.Height = imageList[0].Height;
			PrepRenderingFactors();
			RenderRequest();
			}

		protected Mutex valueMutex = new Mutex();
		}

	/////////////////////////////////////////////////////////////////////////////
	public class InputFader : MixerControl
		{
		public MixerControl StereoBuddy;

		public static Bitmap ButtonOffImage = null;
		public static Bitmap ButtonOnImage = null;
		public static Font ReadoutFont = null;
		public static Pen IncrLinePen = null;
		public static Font IncrLineFont = null;
		public static Brush TextBrush = null;

		private static ImageAttributes attr = new ImageAttributes();

		private Rectangle buttonPosition = Rectangle.Empty;

		private int slotTop, slotBottom;
		private bool stereoLink = false;

		/// <summary>
		/// Value units per pixel of drag, computed in PrepRenderingFactors.
		/// </summary>
		private double adjScaleFactor = 1.0;

		////////////////////////////////////////////////////////////////
		public InputFader()
			{
			}

		////////////////////////////////////////////////////////////////
		public bool StereoLink
			{
			get
				{
				return stereoLink;
				}

			set
				{
				stereoLink = value;

				if (stereoLink && StereoBuddy != null)
					{
					// Linking takes the lower of the two values; 40 and 70 both become 40.
					int stereoValue = (InternalValue < StereoBuddy.InternalValue) ? InternalValue : StereoBuddy.InternalValue;
					InternalValue = stereoValue;

					if (!ForceValueChange)
						StereoBuddy.InternalValue = stereoValue;
					}
				}
			}

		////////////////////////////////////////////////////////////////
		public override void OnMouseMove(Point p)
			{
			if (!adjusting)
				return;

			// Dragging up raises the value. Adding 0.5 and then truncating toward zero is not
			// symmetric: with scale 0.5, 3 px up gives +2 but 3 px down gives -1.
			InternalValue = adjustStartValue + (int)((adjustStartLocation.Y - p.Y) * adjScaleFactor + 0.5);
			}

		public override void PrepRenderingFactors()
			{
			if (boundary.IsEmpty || ButtonOnImage == null || !rangeValid)
				return;

			// The buddy's own PrepRenderingFactors pushes the value back, and the equal-value
			// early return in the setter ends the exchange.
			if (stereoLink && StereoBuddy != null && !ForceValueChange)
				StereoBuddy.InternalValue = internalValue;

			Point center = boundary.Center();
			// The slot runs from 130 px above the centre to 190 px below it, a 320 px travel.
			slotTop = center.Y - 130;
			slotBottom = center.Y + 190;

			double windowSize = slotBottom - slotTop;
			// Example: range -60..10 gives 70 / 320, about 0.22 value units per pixel.
			adjScaleFactor = (maxValue - minValue) / windowSize;

			// minValue maps to slotBottom + 1 and maxValue to slotTop + 1. Example: range 0..100,
			// value 50, centre Y 500: slotBottom is 690, 0.5 × 320 = 160, so Y is 531 before half
			// the knob height is subtracted.
			buttonPosition.Y = 1 + slotBottom - (int)(((double)(internalValue - minValue)) / ((maxValue - minValue)) * windowSize + 0.5);
			buttonPosition.Y -= ButtonOnImage.Height / 2;
			// The integer cast happens before dividing; at 96 ppi the knob sits 6 px in from the
			// left edge.
			buttonPosition.X = boundary.X + (int)PixelsPerInch / 16;
			buttonPosition.Width = ButtonOnImage.Width;
			buttonPosition.Height = ButtonOnImage.Height;
			}

		public override void Render(Graphics gdi, Rectangle clipRect)
			{
			if (!boundary.IntersectsWith(clipRect))
				return;

			gdi.DrawImage(imageList[0], boundary);

			// One tick every 40 px across the 320 px slot gives nine ticks, both ends included.
			for (int i = slotTop; i <= slotBottom; i += 40)
				{
				gdi.DrawLine(IncrLinePen, boundary.X + 23, i, boundary.X + 43, i);
				gdi.DrawLine(IncrLinePen, boundary.X + 76, i, boundary.X + 96, i);
				}

			if (buttonPosition != Rectangle.Empty)
				{
				if (selected)
					{
					// The pixel at (3,3) is taken as the transparent colour, and the source
					// rectangle starts at x = -4.
					attr.SetColorKey(ButtonOnImage.GetPixel(3, 3), ButtonOnImage.GetPixel(3, 3));
					gdi.DrawImage(ButtonOnImage, buttonPosition, -4, 0, ButtonOnImage.Width, ButtonOnImage.Height, GraphicsUnit.Pixel, attr);
					}
				else
					{
					attr.SetColorKey(ButtonOffImage.GetPixel(3, 3), ButtonOffImage.GetPixel(3, 3));
					gdi.DrawImage(ButtonOffImage, buttonPosition, -4, 0, ButtonOffImage.Width, ButtonOffImage.Height, GraphicsUnit.Pixel, attr);
					}
				}

			string readout = UserValue;
			SizeF readoutSize = gdi.MeasureString(readout, ReadoutFont);
			// The readout is right-aligned to 32 px right of centre and drawn 194 px above centre,
			// above the slot top.
			gdi.DrawString(readout, ReadoutFont, Brushes.Black, boundary.Center().X + 32 - (int)readoutSize.Width, boundary.Center().Y - 194);
			}
		}

	/////////////////////////////////////////////////////////////////////////////
	public class InputTrimPartition : CanvasPartition
		{
		private Pen sectionPen = new Pen(Color.LightGray, 5);
		private Font sectionTitleFont = new Font("Arial", 36.0f, FontStyle.Bold);
		private Font eqLabelFont = new Font("Arial", 30.0f, FontStyle.Bold);
		private Font compLabelFont = new Font("Arial", 24.0f, FontStyle.Bold);
		private Brush dkGrayBrush = new SolidBrush(Color.FromArgb(64, 64, 64));

		////////////////////////////////////////////////////////////////
		protected Brush inputBgColor = Brushes.Black;

		////////////////////////////////////////////////////////////////
		public int RightColumnX;
		public int CurrentSepY;

		////////////////////////////////////////////////////////////////
		public InputTrimPartition()
			{
			}

		////////////////////////////////////////////////////////////////
		public Brush InputBgColor
			{
			get
				{
				return inputBgColor;
				}

			set
				{
				inputBgColor = value;
				RenderRequest(boundary);
				}
			}

		////////////////////////////////////////////////////////////////
		public override void Render(Graphics gdi, Rectangle clipRect, int pass)
			{
			if (!boundary.IntersectsWith(clipRect))
				return;

			// Rectangle is a struct, so inflating this copy leaves boundary unchanged.
			Rectangle drawZone = boundary;

			// Pass 0 fills the background and draws the child controls; pass 1 then draws the
			// border over them, inset by half the partition margin.
			if (pass == 0)
				{
				gdi.FillRectangle(bgColor, drawZone);

				foreach (MixerControl control in partitionControls)
					{
					control.Render(gdi, clipRect);
					}
				}

			if (pass == 1)
				{
				//Draw section borders
				sectionPen.Color = Color.LightGray;
				drawZone.Inflate(-PartitionMargin / 2, -PartitionMargin / 2);
				BorderPen.Width = 5;
				gdi.DrawRectangle(BorderPen, drawZone);
				}
			}
		}

	/////////////////////////////////////////////////////////////////////////////
	public class MixerLabel : MixerControl
		{
		public Pen BorderPen;
		public bool HasBorder;
		public Font TextFont;
		public Brush TextBrush;

		////////////////////////////////////////////////////////////////
		static StringFormat strFormat = new StringFormat();

		////////////////////////////////////////////////////////////////
		public MixerLabel()
			{
			}

		////////////////////////////////////////////////////////////////
		public override void Render(Graphics gdi, Rectangle clipRect)
			{
			if (!boundary.IntersectsWith(clipRect) || !Visible)
				return;

			if (HasBorder)
				gdi.DrawRectangle(BorderPen, boundary);

			if (imageList[0] != null)
				gdi.DrawImage(imageList[0], boundary);

			// The StringFormat is shared by all labels, so its alignment is set again on every
			// draw; the name is centred both ways in the boundary.
			strFormat.Alignment = StringAlignment.Center;
			strFormat.LineAlignment = StringAlignment.Center;
			gdi.DrawString(Name, TextFont, TextBrush, boundary, strFormat);
			}
		}

	/////////////////////////////////////////////////////////////////////////////
	public class MainVuMeter : VuMeter
		{
		/// <summary>
		/// Static, so every MainVuMeter shares one rate, and setting it through any instance
		/// changes it for all of them.
		/// </summary>
		static UInt16 updateRate = 10;

		public int Yoffset;

		////////////////////////////////////////////////////////////////
		[Description("Sets the update rate for main VU meters.  Valid range is 0 to 30 reports per second.")]
		public UInt16 UpdateRate
			{
			get
				{
				return updateRate;
				}

			set
				{
				// UInt16 cannot be negative, so after this cap the stored rate lies between 0 and
				// 30.
				if (value > 30)
					value = 30;

				updateRate = value;
				Parent.ampInterface.SetCommand("", "mvuratpc", (int)updateRate);
				}
			}

		////////////////////////////////////////////////////////////////
		public override void Render(Graphics gdi, Rectangle clipRect)
			{
			if (!boundary.IntersectsWith(clipRect) || !rangeValid)
				return;

			gdi.SmoothingMode = Parent.appState.GraphicsQuality;
			// The second image is the face shown while clipped.
			gdi.DrawImage(clipped ? imageList[1] : imageList[0], boundary);
			gdi.SmoothingMode = SmoothingMode.None;

			// Bars are 17x57 px and step 20 px to the right, leaving a 3 px gap between them.
			Rectangle barRect = new Rectangle(0, 0, 17, 57);
			barRect.X = boundary.Left + 63;
			barRect.Y = boundary.Top + 22 + Yoffset;

				{
				Brush barBrush = null;

				// Bars below currentLevel are lit, bars below persistentLevel are drawn dim, and
				// the loop stops at the first bar above both. Example: yellowThreshold 6,
				// redThreshold 9, currentLevel 7: bars 0–5 are green and bar 6 is yellow.
				for (int i = 0; i < NumOfBars; i++)
					{
					if (i < currentLevel)
						{
						// Draw bar
						if (i < yellowThreshold)
							barBrush = Brushes.LimeGreen;
						else if (i < redThreshold)
							barBrush = Brushes.Yellow;
						else
							barBrush = Brushes.Red;
						}
					else if (i < persistentLevel)
						{
						// Draw background bar
						if (i < yellowThreshold)
							barBrush = DarkGreenBrush;
						else if (i < redThreshold)
							barBrush = DarkYellowBrush;
						else
							barBrush = DarkRedBrush;
						}
					else
						break;

					gdi.FillRectangle(barBrush, barRect);
					barRect.Offset(20, 0);
					}
				}
			// Smoothing is switched off for the bars and restored to the configured quality
			// afterwards.
			gdi.SmoothingMode = Parent.appState.GraphicsQuality;
			}
		}

	/////////////////////////////////////////////////////////////////////////////
	public class MomentaryButton : MixerControl
		{
		private List<String> titleList = new List<String>();

		/// <summary>
		/// Titles are indexed by value, as ToString shows.
		/// </summary>
		public void AddTile(String title)
			{
			titleList.Add(title);
			}

		////////////////////////////////////////////////////////////////
		public override void Render(Graphics gdi, Rectangle clipRect)
			{
			if (!boundary.IntersectsWith(clipRect) || !Visible)
				return;

			// Each possible value needs an image at that index.
			gdi.DrawImage(imageList[internalValue], boundary);
			}

		public override String ToString()
			{
			if (internalValue >= titleList.Count)
				return "";
			else
				return titleList[internalValue];
			}

		public override void OnMouseDown(Point p, MouseEventArgs e)
			{
			if (e.Button == MouseButtons.Left)
				{
				adjusting = true;
				adjustStartLocation = p;
				adjustStartValue = InternalValue;
				selected = true;
				// Pressing sets the value to 1 and releasing sets it to 0, so each press and
				// release raises ValueChangeEvent.
				InternalValue = 1;
				RenderRequest();
				}
			else if (e.Button == MouseButtons.Right)
				{
				ShowProperties();
				}
			}

		/// <summary>
		/// Unlike the base class, release does not check that the pointer is still over the control
		/// and raises no ButtonClickEvent.
		/// </summary>
		public override void OnMouseUp(Point p, MouseEventArgs e)
			{
			if (!adjusting)
				return;

			adjusting = false;
			selected = false;
			InternalValue = 0;
			RenderRequest();
			}
		}

	/////////////////////////////////////////////////////////////////////////////
	public class OutputFader : MixerControl
		{
		public MixerControl StereoBuddy;

		public static Bitmap ButtonOffImage = null;
		public static Bitmap ButtonOnImage = null;
		public static Font ReadoutFont = null;

		static StringFormat strFormat = new StringFormat();
		private static ImageAttributes attr = new ImageAttributes();

		private Rectangle buttonPosition = Rectangle.Empty;

		private int slotRight, slotLeft;
		private bool stereoLink = false;

		private double adjScaleFactor = 1.0;

		////////////////////////////////////////////////////////////////
		public OutputFader()
			{
			}

		////////////////////////////////////////////////////////////////
		public bool StereoLink
			{
			get
				{
				return stereoLink;
				}

			set
				{
				stereoLink = value;

				if (stereoLink && StereoBuddy != null)
					{
					int stereoValue = (InternalValue < StereoBuddy.InternalValue) ? InternalValue : StereoBuddy.InternalValue;
					InternalValue = stereoValue;

					if (!ForceValueChange)
						StereoBuddy.InternalValue = stereoValue;
					}
				}
			}

		////////////////////////////////////////////////////////////////
		public override void OnMouseMove(Point p)
			{
			if (!adjusting)
				return;

			// Horizontal drag: moving right raises the value, with the same rounding as
			// InputFader.
			InternalValue = adjustStartValue + (int)((p.X - adjustStartLocation.X) * adjScaleFactor + 0.5);
			}

		public override void PrepRenderingFactors()
			{
			if (boundary.IsEmpty || ButtonOnImage == null || !rangeValid)
				return;

			if (stereoLink && StereoBuddy != null && !ForceValueChange)
				StereoBuddy.InternalValue = internalValue;

			Point center = boundary.Center();
			// The slot runs from 208 px left of centre to 112 px right of it, also 320 px of
			// travel.
			slotRight = center.X + 112;
			slotLeft = center.X - 208;

			double windowSize = slotRight - slotLeft;
			adjScaleFactor = (maxValue - minValue) / windowSize;

			// minValue maps to slotLeft; with range 0..100 and value 25, the knob centre is 80 px
			// right of slotLeft.
			buttonPosition.X = slotLeft + (int)((double)(internalValue - minValue) / (maxValue - minValue) * windowSize + 0.5);
			buttonPosition.X -= ButtonOnImage.Width / 2;
			// At 96 ppi the knob sits 12 px below the top edge.
			buttonPosition.Y = boundary.Y + (int)PixelsPerInch / 8;
			buttonPosition.Width = ButtonOnImage.Width;
			buttonPosition.Height = ButtonOnImage.Height;
			}

		public override void Render(Graphics gdi, Rectangle clipRect)
			{
			if (!boundary.IntersectsWith(clipRect) || !Visible)
				return;

			gdi.DrawImage(imageList[0], boundary);

			if (buttonPosition != Rectangle.Empty)
				{
				if (selected)
					{
					// Here the top-left pixel of each knob image is the transparent colour.
					attr.SetColorKey(ButtonOnImage.GetPixel(0, 0), ButtonOnImage.GetPixel(0, 0));
					gdi.DrawImage(ButtonOnImage, buttonPosition, 0, 0, ButtonOnImage.Width, ButtonOnImage.Height, GraphicsUnit.Pixel, attr);
					}
				else
					{
					attr.SetColorKey(ButtonOffImage.GetPixel(0, 0), ButtonOffImage.GetPixel(0, 0));
					gdi.DrawImage(ButtonOffImage, buttonPosition, 0, 0, ButtonOffImage.Width, ButtonOffImage.Height, GraphicsUnit.Pixel, attr);
					}
				}

			string readout = UserValue;
			SizeF readoutSize = gdi.MeasureString(readout, ReadoutFont);
			// The readout is right-aligned to 212 px right of centre, past the right end of the
			// slot.
			gdi.DrawString(readout, ReadoutFont, Brushes.Black, boundary.Center().X + 212 - (int)readoutSize.Width, boundary.Center().Y - 4);
			}
		}
	}
