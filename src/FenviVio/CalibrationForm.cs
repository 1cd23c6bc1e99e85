/*
 * Provides an amplifier output-calibration window. It lays out knobs, toggle buttons and current
 * readouts on one canvas partition, draws them zoomed and panned inside a picture box, and sends
 * tone-generator, tone-frequency, volume and output-calibration commands through the parent form's
 * amp interface. Showing the form sets up the controls and starts the tone on loop A, B or A+B,
 * depending on the parent's selected main mode and amp model. Hiding it sends tonegen 0 and writes
 * the level knob back into calibration level A or B. The loop, level and offset handlers keep A, B
 * and the offset (B − A) in step and copy them onto the parent's output faders. Mouse input runs
 * through an idle/pan/adjust state machine, and every pointer position is converted between client
 * pixels and logical canvas units through pageScale and pageOffset.
 */
namespace FenviVio
{
    using MixerControls;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Reflection;
    using System.Threading;
    using System.Windows.Forms;
    
    /// <summary>
    /// The form depends on its MainForm for the amp interface, the app and amp state, the mode
    /// buttons, the output faders, and the pens and knob bitmap that the knobs share. The parent
    /// must already hold these when the constructor runs.
    /// </summary>
    public class CalibrationForm : Form
    {
        /// <summary>
        /// Read and written throughout: mainModeButtons[0..2] select Active Speaker, Phased Array
        /// or Monitor, and outputFaders[0] and [1] mirror levels A and B.
        /// </summary>
        private MainForm parent;
        /// <summary>
        /// Leaves Idle only in pbMain_MouseDown and returns to Idle only in pbMain_MouseUp, so at
        /// most one drag is handled at a time.
        /// </summary>
        private eMouseState mouseState;
        /// <summary>
        /// The previous pointer position. Pan mode adds the difference from it to pageOffset, and
        /// MouseLeave converts it to send a final mouse-up.
        /// </summary>
        private Point lastClientMouseLocation;
        /// <summary>
        /// Starts empty and becomes the partition's boundary at the end of BuildHereticControls.
        /// FitToCanvas returns early while it is still empty.
        /// </summary>
        private Rectangle boundary = Rectangle.Empty;
        /// <summary>
        /// Logical-to-client zoom factor. FitToCanvas sets it and the mouse wheel changes it; the
        /// wheel steps only while it is above 0.1 or below 2.0.
        /// </summary>
        private float pageScale;
        /// <summary>
        /// Client-pixel position of the logical origin, so client = logical × pageScale +
        /// pageOffset on each axis.
        /// </summary>
        private PointF pageOffset;
        private CalibrationPartition partition = new CalibrationPartition();
        private Font labelFontSm = new Font("Arial", 20, FontStyle.Bold);
        private Font labelFontLg = new Font("Arial", 24, FontStyle.Bold);
        /// <summary>
        /// Reused by every paint; it is reset before the translate and scale are applied, so
        /// transforms never pile up between paints.
        /// </summary>
        private Matrix gdiMatrix = new Matrix(1, 0, 0, 1, 0, 0);
        private Bitmap loopABmp, loopBBmp, loopABBmp, fxOffBmp, fxOnBmp, illumReadoutBmp, pinkNoiseOff, pinkNoiseOn;
        /// <summary>
        /// Tone frequencies in ascending order. The knob maps onto their indexes, and
        /// CalFreqFromDeviceValue binary-searches the array, so it must stay sorted.
        /// </summary>
        private static readonly int[] calFreq = { 100, 500, 1000, 2500, 5000 };
        /// <summary>
        /// Each table step spans 30 knob units. Internal values 0..120 are divided by 30 to pick an
        /// index, so 75 / 30 = 2 selects 1000 Hz.
        /// </summary>
        private const int FREQ_KNOB_SCALING = 30;
        /// <summary>
        /// These controls are positioned and drawn through the partition. BuildHereticControls
        /// configures them, and the event handlers below rewire their Index, visibility and values.
        /// </summary>
        internal RotoryKnob calVolumeKnob = new RotoryKnob();
        internal RotoryKnob calVolumeOffsetKnob = new RotoryKnob();
        internal RotoryKnob calFrequencyKnob = new RotoryKnob();
        internal PushButton calLoopButton = new PushButton();
        internal PushButton calFxButton = new PushButton();
        internal PushButton calPhasedArrayButton = new PushButton();
        internal PushButton pinkNoiseButton = new PushButton();
        /// <summary>
        /// Their Name carries a two-decimal text, "0.00" at first, which LoopControlValueChanged
        /// quotes in the loop A message.
        /// </summary>
        internal MixerLabel calCurrentReadout = new MixerLabel();
        internal MixerLabel calCurrentLoopBReadout = new MixerLabel();
        /// <summary>
        /// Backing fields for OutputCalibrationLevelA, OutputCalibrationLevelB and
        /// OutputCalibrationOffset, in dB. The handlers keep the offset equal to B − A.
        /// </summary>
        private double oCalA, oCalB, oCalOff;
        private IContainer components;
        public PictureBox pbMain;
        internal ToolStripStatusLabel stsControlName;
        private StatusStrip ssMain;
        internal ToolStripStatusLabel stsControlValue;
        private ContextMenuStrip contextMenu;
        private ToolStripMenuItem cmiCopy;
        private ToolStripMenuItem cmiPaste;

        /// <summary>
        /// Order matters here. InitializeComponent creates pbMain before the wheel handler is
        /// attached, and the bitmaps are loaded before BuildHereticControls adds them to the
        /// buttons.
        /// </summary>
        public CalibrationForm(MainForm parent)
        {
            this.parent = parent;
            this.InitializeComponent();
            // The wheel event is hooked here rather than in InitializeComponent.
            this.pbMain.MouseWheel += new MouseEventHandler(this.pbMain_MouseWheel);
            this.LoadBitmapResources();
            this.BuildHereticControls();
        }

        /// <summary>
        /// Loads each image from this assembly's embedded resources by manifest name. An unknown
        /// name yields a null stream, which the Bitmap constructor rejects with an exception, so a
        /// renamed resource fails at form construction.
        /// </summary>
        private void LoadBitmapResources()
        {
            Assembly thisExe = this.GetType().Assembly;
            this.loopABmp = new Bitmap(thisExe.GetManifestResourceStream("DigiLoop.Resources.A.bmp"));
            this.loopBBmp = new Bitmap(thisExe.GetManifestResourceStream("DigiLoop.Resources.B.bmp"));
            this.loopABBmp = new Bitmap(thisExe.GetManifestResourceStream("DigiLoop.Resources.A+B.bmp"));
            this.fxOffBmp = new Bitmap(thisExe.GetManifestResourceStream("DigiLoop.Resources.FxOff.bmp"));
            this.fxOnBmp = new Bitmap(thisExe.GetManifestResourceStream("DigiLoop.Resources.FxOn.bmp"));
            this.illumReadoutBmp = new Bitmap(thisExe.GetManifestResourceStream("DigiLoop.Resources.IllumReadout1x38.bmp"));
            this.pinkNoiseOff = new Bitmap(thisExe.GetManifestResourceStream("DigiLoop.Resources.PinkNoiseOff.bmp"));
            this.pinkNoiseOn = new Bitmap(thisExe.GetManifestResourceStream("DigiLoop.Resources.PinkNoiseOn.bmp"));
        }

        /// <summary>
        /// Idle: no drag in progress. Pan: a left drag that started off any adjustable control and
        /// moves the page. Adjust: a left drag that the partition assigned to a control.
        /// </summary>
        private enum eMouseState
        {
            Idle,
            Pan,
            Adjust
        }

        /// <summary>
        /// Sets each control's images, value range, translation delegates and handlers, then places
        /// them in the partition at logical coordinates. The boundary is taken last, after every
        /// control is added, so FitToCanvas sees the full extent.
        /// </summary>
        private void BuildHereticControls()
        {
            this.calLoopButton.Name = "Loop Button";
            this.calLoopButton.AddImage(this.loopABmp);
            this.calLoopButton.AddImage(this.loopBBmp);
            this.calLoopButton.AddTile("A");
            this.calLoopButton.AddTile("B");
            this.calLoopButton.ItemString = "tonegen";
            this.calLoopButton.SetRange(0, 1);
            this.calLoopButton.XlateToDeviceValue = value => value + 1;   // tonegen 1 = A, 2 = B
            this.calLoopButton.InternalValue = 0;
            this.calLoopButton.AdjustType = ControlAdjustType.Toggle;
            this.calLoopButton.ValueChangeEvent += new MixerControl.dValueChange(this.LoopControlValueChanged);
            // On this model, loop A is the only choice, so the button cannot be toggled to B.
            if (parent.appState.AmpModel == AppState.eAmpModel.DL206)
            {
                this.calLoopButton.Enabled = false;
            }

            // Shares its name, position and handler with calLoopButton but has a third state, A+B.
            // CalibrationForm_VisibleChanged shows exactly one of the two buttons.
            this.calPhasedArrayButton.Name = "Loop Button";
            this.calPhasedArrayButton.AddImage(this.loopABmp);
            this.calPhasedArrayButton.AddImage(this.loopBBmp);
            this.calPhasedArrayButton.AddImage(this.loopABBmp);
            this.calPhasedArrayButton.AddTile("A");
            this.calPhasedArrayButton.AddTile("B");
            this.calPhasedArrayButton.AddTile("AB");
            this.calPhasedArrayButton.ItemString = "tonegen";
            this.calPhasedArrayButton.SetRange(0, 2);
            this.calPhasedArrayButton.XlateToDeviceValue = value => value + 1;   // tonegen 1 = A, 2 = B, 3 = A+B
            this.calPhasedArrayButton.InternalValue = 0;
            this.calPhasedArrayButton.AdjustType = ControlAdjustType.Toggle;
            this.calPhasedArrayButton.ValueChangeEvent += new MixerControl.dValueChange(this.LoopControlValueChanged);

            this.calFxButton.Name = "Fx Button";
            this.calFxButton.AddImage(this.fxOffBmp);
            this.calFxButton.AddImage(this.fxOnBmp);
            this.calFxButton.AddTile("FX");
            // Pressing it opens the parent's output FX editor through OutputFxButtonClicked; it
            // sends no command of its own.
            this.calFxButton.ItemString = "Output";
            this.calFxButton.SetRange(0, 1);
            this.calFxButton.InternalValue = 0;
            this.calFxButton.AdjustType = ControlAdjustType.Toggle;
            this.calFxButton.ValueChangeEvent += new MixerControl.dValueChange(this.OutputFxButtonClicked);
            this.calFxButton.Visible = true;

            this.calVolumeKnob.Name = "Volume Level";
            this.calVolumeKnob.ItemString = "ovol";
            this.calVolumeKnob.AddImage(this.parent.inputKnobBmp);
            this.calVolumeKnob.TickAdjustPen = this.parent.InputTickAdjustPen;
            this.calVolumeKnob.TickIdlePen = this.parent.InputTickIdlePen;
            this.calVolumeKnob.GraticulePen = this.parent.graticulePen;
            // Internal range 0..1000. Conversions to and from user text and device values are
            // delegated to the parent's dB-conversion methods.
            this.calVolumeKnob.SetRange(0, 1000);
            this.calVolumeKnob.InternalValue = 0;
            this.calVolumeKnob.AdjustType = ControlAdjustType.Vertical;
            this.calVolumeKnob.SetTick(RotoryKnob.eTickStyle.Triangle, 0.34f, 0.43f);
            this.calVolumeKnob.XlateToUserValue = new MixerControl.dXlateToUserValue(this.parent.IntDbFsToUserValue);
            this.calVolumeKnob.XlateFromUserValue = new MixerControl.dXlateFromUserValue(this.parent.UserValueToIntDbFS);
            this.calVolumeKnob.XlateToDeviceValue = new MixerControl.dXlateToDeviceValue(this.parent.IntDbFsDeviceValue);
            this.calVolumeKnob.XlateFromDeviceValue = new MixerControl.dXlateFromDeviceValue(this.parent.DeviceValueToDb);
            this.calVolumeKnob.ValueChangeEvent += new MixerControl.dValueChange(this.VolumeControlValueChanged);
            // Both handlers run on every change in subscription order: first the local command
            // send, then the parent's pending-save marker.
            this.calVolumeKnob.ValueChangeEvent += new MixerControl.dValueChange(parent.AmpSavePending);
            this.calVolumeKnob.DoubleClickEvent += new MixerControl.dDoubleClick(parent.LaunchValueEntryForm);
            // Index + 1 becomes the channel in VolumeControlValueChanged, so Index 0 addresses
            // channel "1". LoopControlValueChanged sets it to 1 to address channel "2".
            this.calVolumeKnob.Index = 0;
            this.calVolumeKnob.Visible = true;

            this.calVolumeOffsetKnob.Name = "Volume Offset";
            this.calVolumeOffsetKnob.ItemString = "ovol";
            this.calVolumeOffsetKnob.AddImage(this.parent.inputKnobBmp);
            this.calVolumeOffsetKnob.TickAdjustPen = this.parent.InputTickAdjustPen;
            this.calVolumeOffsetKnob.TickIdlePen = this.parent.InputTickIdlePen;
            this.calVolumeOffsetKnob.GraticulePen = this.parent.graticulePen;
            // Internal range ±480, which is ±6 dB in half-dB steps. The user text is (ival / 40) /
            // 2.0 with integer division first: 480 → 6.0, 100 → 1.0, −60 → −0.5.
            this.calVolumeOffsetKnob.SetRange(-480, 480);
            this.calVolumeOffsetKnob.InternalValue = 0;
            this.calVolumeOffsetKnob.AdjustType = ControlAdjustType.Vertical;
            this.calVolumeOffsetKnob.SetTick(RotoryKnob.eTickStyle.Triangle, 0.34f, 0.43f);
            this.calVolumeOffsetKnob.XlateToUserValue = delegate(int ival) { return ((ival / 40) / 2.0).ToString("0.0"); };
            // The reverse of the user-text mapping: dB × 80, so "6" → 480.
            this.calVolumeOffsetKnob.XlateFromUserValue = new MixerControl.dXlateFromUserValue(this.VolGainFromUserValue);
            // Goes through the user text and then × 2 × 5, giving tenths of a dB: 480 → "6.0" → 12
            // → 60, and −60 → "−0.5" → −1 → −5.
            this.calVolumeOffsetKnob.XlateToDeviceValue = delegate(int ival) { return ((int)(Convert.ToDouble(this.calVolumeOffsetKnob.XlateToUserValue(ival)) * 2.0)) * 5; };
            this.calVolumeOffsetKnob.XlateFromDeviceValue = new MixerControl.dXlateFromDeviceValue(this.VolGainFromDeviceValue);
            this.calVolumeOffsetKnob.ValueChangeEvent += new MixerControl.dValueChange(this.OffsetControlValueChanged);
            this.calVolumeOffsetKnob.ValueChangeEvent += new MixerControl.dValueChange(parent.AmpSavePending);
            this.calVolumeOffsetKnob.DoubleClickEvent += new MixerControl.dDoubleClick(parent.LaunchValueEntryForm);
            this.calVolumeOffsetKnob.Index = 1;
            // Hidden until Phased Array mode is entered, either on show or through the loop
            // button.
            this.calVolumeOffsetKnob.Visible = false;

            this.calFrequencyKnob.Name = "Calibration Frequency";
            this.calFrequencyKnob.ItemString = "tonefreq";
            this.calFrequencyKnob.AddImage(this.parent.inputKnobBmp);
            this.calFrequencyKnob.TickAdjustPen = this.parent.InputTickAdjustPen;
            this.calFrequencyKnob.TickIdlePen = this.parent.InputTickIdlePen;
            this.calFrequencyKnob.GraticulePen = this.parent.graticulePen;
            // (5 − 1) × 30 gives a range of 0..120, one index per 30 units.
            this.calFrequencyKnob.SetRange(0, (calFreq.Length - 1) * FREQ_KNOB_SCALING);
            this.calFrequencyKnob.InternalValue = 0;
            this.calFrequencyKnob.AdjustType = ControlAdjustType.Vertical;
            this.calFrequencyKnob.SetTick(RotoryKnob.eTickStyle.Triangle, 0.34f, 0.43f);
            this.calFrequencyKnob.XlateToUserValue = this.CalFreqToUserValue;
            this.calFrequencyKnob.XlateFromUserValue = this.CalFregFromUserValue;
            // The device value is the frequency in Hz itself: 60 / 30 = 2 → 1000.
            this.calFrequencyKnob.XlateToDeviceValue = (int ival) => { return calFreq[ival/FREQ_KNOB_SCALING]; };
            this.calFrequencyKnob.XlateFromDeviceValue = this.CalFreqFromDeviceValue;
            // Has no local handler; changes go straight to the parent's generic
            // ControlValueChanged.
            this.calFrequencyKnob.ValueChangeEvent += new MixerControl.dValueChange(parent.ControlValueChanged);
            this.calFrequencyKnob.DoubleClickEvent += new MixerControl.dDoubleClick(parent.LaunchValueEntryForm);
            this.calFrequencyKnob.Visible = true;

            this.pinkNoiseButton.Name = "Pink Noise";
            this.pinkNoiseButton.AddImage(this.pinkNoiseOff);
            this.pinkNoiseButton.AddImage(this.pinkNoiseOn);
            this.pinkNoiseButton.AddTile("Off");
            this .pinkNoiseButton.AddTile("On");
            // Shares the frequency knob's item string. Its handler sends tonefreq −1 itself
            // instead of using a translated value.
            this.pinkNoiseButton.ItemString = "tonefreq";
            this.pinkNoiseButton.SetRange(0, 1);
            this.pinkNoiseButton.InternalValue = 0;
            this.pinkNoiseButton.AdjustType = ControlAdjustType.Toggle;
            this.pinkNoiseButton.ValueChangeEvent += new MixerControl.dValueChange(this.PinkNoiseControlValueChanged);
            this.pinkNoiseButton.Visible = true;

            this.calCurrentReadout.Index = 0;
            this.calCurrentReadout.TextBrush = new SolidBrush(Color.Black);
            this.calCurrentReadout.TextFont = this.labelFontLg;
            this.calCurrentReadout.AddImage(this.illumReadoutBmp);
            this.calCurrentReadout.SetRange(0, 1);
            this.calCurrentReadout.InternalValue = 0;
            // Formats 0.0 with two decimals, giving "0.00".
            this.calCurrentReadout.Name = string.Format("{0:0.00}", 0.0);

            this.calCurrentLoopBReadout.Index = 0;
            this.calCurrentLoopBReadout.TextBrush = new SolidBrush(Color.Black);
            this.calCurrentLoopBReadout.TextFont = this.labelFontLg;
            this.calCurrentLoopBReadout.AddImage(this.illumReadoutBmp);
            this.calCurrentLoopBReadout.SetRange(0, 1);
            this.calCurrentLoopBReadout.InternalValue = 0;
            this.calCurrentLoopBReadout.Name = string.Format("{0:0.00}", 0.0);
            // Shown only while the phased-array button is on A+B.
            this.calCurrentLoopBReadout.Visible = false;

            this.partition.BgColor = parent.matrixBgBrush;
            this.partition.Location = new Point(0, 0);
            this.partition.Size = new Size(1340, 1240);
            // Two knob rows at logical Y 320 and 670. CurrentSepY is set 150 below the second row
            // (820), and the readouts sit 225 and 325 below that.
            int rowPos = 320;
            this.partition.AddControl(calVolumeKnob, 600, rowPos);
            this.partition.AddControl(calVolumeOffsetKnob, 900, rowPos);
            rowPos += 350;
            this.partition.AddControl(calFrequencyKnob, 600, rowPos);
            this.partition.AddControl(pinkNoiseButton, 900, rowPos);
            this.partition.CurrentSepY = rowPos + 150;
            // Both loop buttons occupy the same spot, which works because only one of them is
            // visible at a time.
            this.partition.AddControl(calLoopButton, 150, 300);
            this.partition.AddControl(calPhasedArrayButton, 150, 300);
            this.partition.AddControl(calFxButton, 150, 650);
            this.partition.RightColumnX = 275;
            this.partition.AddControl(calCurrentReadout, 900, this.partition.CurrentSepY + 225);
            this.partition.AddControl(calCurrentLoopBReadout, 900, this.partition.CurrentSepY + 325);
            this.partition.Visible = true;

            this.partition.RenderRequestEvent += new CanvasPartition.dRenderRequest(parent.RenderRequest);

            // Union with an empty rectangle, so the result is the partition's boundary.
            this.boundary = Rectangle.Union(this.boundary, this.partition.Boundary);
        }

        /// <summary>
        /// Paste is enabled only when the parent's copy buffer holds Input-type settings. The fit
        /// is done here, after pbMain has its loaded size.
        /// </summary>
        private void CalibrationForm_Load(object sender, EventArgs e)
        {
            this.cmiPaste.Enabled = this.parent.fxCopyBuffType == MainForm.eFxCopyBuffType.Input;
            this.FitToCanvas();
        }

        /// <summary>
        /// Can be called from any thread. Off the UI thread it re-enters itself synchronously
        /// through Invoke; a form without a window (never shown, or closed) is read directly.
        /// </summary>
        internal bool Displayed()
        {
            bool Visible = false;
            if (this.IsHandleCreated && this.InvokeRequired)
            {
                this.Invoke((MethodInvoker)delegate { Visible = Displayed(); });
            }
            else if (this.Visible)
            {
                Visible = true;
            }
            return Visible;
        }

        /// <summary>
        /// Takes the same (sender, FX values) pair that OutputFxButtonClicked passes to the
        /// parent's output FX editor.
        /// </summary>
        internal void LoadControlValues(object sender, AmpState.FxControlValues[] fxCtrlVals)
        {
        }

        internal void SaveControlValues(object sender, AmpState.FxControlValues[] fxCtrlVals)
        {
        }

        /// <summary>
        /// Runs on both hide and show. On hide it turns the tone off and stores the level knob into
        /// A or B by model and mode. On show it resets pink noise and frequency and picks which
        /// knobs and buttons appear for the current mode. Either way the canvas is repainted.
        /// </summary>
        private void CalibrationForm_VisibleChanged(object sender, EventArgs e)
        {
            double uval;
            if (this.Visible == false)
            {
                // Just stopped displaying

                parent.ampInterface.SetCommand("", "tonegen", 0);

                // "-INF" cannot be parsed as a number, so it is taken as the −96 dB floor.
                if (calVolumeKnob.UserValue == @"-INF")
                {
                    uval = -96.0;
                }
                else
                {
                    uval = Convert.ToDouble(calVolumeKnob.UserValue);
                }
                // DL206 is checked before the mode buttons, so on that model the level always goes
                // to A.
                if (parent.appState.AmpModel == AppState.eAmpModel.DL206)
                {
                    if (this.OutputCalibrationLevelA != uval)
                    {
                        this.OutputCalibrationLevelA = uval;
                    }
                    parent.outputFaders[0].UserValue = this.OutputCalibrationLevelA.ToString();
                    // Calibration is sent in tenths of a dB, truncated toward zero: −12.55 dB →
                    // −125.
                    parent.ampInterface.SetCommand("1", "ocal", (int)(this.OutputCalibrationLevelA * 10));
                }
                else if (parent.mainModeButtons[0].InternalValue == 1) // Active Speaker
                {
                    if (calLoopButton.InternalValue == 0)
                    {
                        if (this.OutputCalibrationLevelA != uval)
                        {
                            this.OutputCalibrationLevelA = uval;
                        }
                        this.parent.outputFaders[0].UserValue = this.OutputCalibrationLevelA.ToString();
                        parent.ampInterface.SetCommand("1", "ocal", (int)(this.OutputCalibrationLevelA * 10));
                    }
                    else
                    {
                        if (this.OutputCalibrationLevelB != uval)
                        {
                            this.OutputCalibrationLevelB = uval;
                        }
                        this.parent.outputFaders[1].UserValue = this.OutputCalibrationLevelB.ToString();
                        parent.ampInterface.SetCommand("2", "ocal", (int)(this.OutputCalibrationLevelB * 10));
                    }
                }
                else if (parent.mainModeButtons[1].InternalValue == 1) // Phased Array
                {
                    if (this.OutputCalibrationLevelA != uval)
                    {
                        this.OutputCalibrationLevelA = uval;
                    }
                    if (this.OutputCalibrationOffset != Convert.ToDouble(calVolumeOffsetKnob.UserValue))
                    {
                        this.OutputCalibrationOffset = Convert.ToDouble(calVolumeOffsetKnob.UserValue);
                    }
                    // B is rebuilt as A plus the offset knob's value. Both channels then get
                    // matching ocal and ovol, each in tenths of a dB.
                    this.OutputCalibrationLevelB = OutputCalibrationOffset + this.OutputCalibrationLevelA;
                    parent.outputFaders[0].UserValue = this.OutputCalibrationLevelA.ToString();
                    parent.ampInterface.SetCommand("1", "ocal", (int)(this.OutputCalibrationLevelA * 10));
                    parent.ampInterface.SetCommand("2", "ocal", (int)(this.OutputCalibrationLevelB * 10));
                    parent.ampInterface.SetCommand("1", "ovol", (int)(this.OutputCalibrationLevelA * 10));
                    parent.ampInterface.SetCommand("2", "ovol", (int)(this.OutputCalibrationLevelB * 10));
                }
                else if (parent.mainModeButtons[2].InternalValue == 1) // Monitor
                {
                    // In Monitor mode, DL207 calibrates A and every other model calibrates B.
                    if (parent.appState.AmpModel == AppState.eAmpModel.DL207)
                    {
                        if (this.OutputCalibrationLevelA != uval)
                        {
                            this.OutputCalibrationLevelA = uval;
                        }
                        parent.outputFaders[0].UserValue = this.OutputCalibrationLevelA.ToString();
                        parent.ampInterface.SetCommand("1", "ocal", (int)(this.OutputCalibrationLevelA * 10));
                    }
                    else
                    {
                        if (this.OutputCalibrationLevelB != uval)
                        {
                            this.OutputCalibrationLevelB = uval;
                        }
                        parent.outputFaders[1].UserValue = this.OutputCalibrationLevelB.ToString();
                        parent.ampInterface.SetCommand("2", "ocal", (int)(this.OutputCalibrationLevelB * 10));
                    }
                }
                parent.AmpSavePending(this.calVolumeKnob);
            }
            else
            {
                // Just opened calibration form

                pinkNoiseButton.InternalValue = 0;
                // The middle of the 0..120 range: 60 → index 2 → 1000 Hz.
                calFrequencyKnob.InternalValue = (calFreq.Length - 1) * FREQ_KNOB_SCALING / 2;

                // Active Speaker, or Monitor on a DL207: calibration starts on loop A with the
                // single level knob.
                if (parent.mainModeButtons[0].InternalValue == 1 || (parent.appState.AmpModel == AppState.eAmpModel.DL207 && parent.mainModeButtons[2].InternalValue == 1))          // either "Active Speaker" selected or "Monitor" selected
                {
                    calVolumeKnob.UserValue = this.OutputCalibrationLevelA.ToString();
                    calVolumeOffsetKnob.Visible = false;
                    calVolumeKnob.Visible = true;
                    calLoopButton.Visible = true;           // display combo control
                    calPhasedArrayButton.Visible = false;
                    calLoopButton.InternalValue = 0;        // always start with "A"
                    // Locked to A on a DL206, or on a DL207 in Monitor mode; otherwise the user
                    // may switch to B.
                    if (parent.appState.AmpModel == AppState.eAmpModel.DL206 || (parent.appState.AmpModel == AppState.eAmpModel.DL207 && parent.mainModeButtons[2].InternalValue == 1))
                    {
                        calLoopButton.Enabled = false;      // locked to A
                    }
                    else
                    {
                        calLoopButton.Enabled = true;
                    }
                    calFxButton.Index = 0;
                    parent.ampInterface.SetCommand("", "tonegen", 1);
                    partition.LoopAMsg = string.Empty;
                    partition.LoopBMsg = string.Empty;
                    calCurrentLoopBReadout.Visible = false;
                }
                else if (parent.mainModeButtons[1].InternalValue == 1)   // "Phased Array" selected
                {
                    // An offset outside ±6 dB is reset to 0, and B is pulled back to A and sent to
                    // channel 2. For example, A = −10 and B = −2 give 8, so B becomes −10 and −100
                    // is sent.
                    this.OutputCalibrationOffset = this.OutputCalibrationLevelB - this.OutputCalibrationLevelA;
                    if ((OutputCalibrationOffset < -6.0) || (OutputCalibrationOffset > 6.0))
                    {
                        OutputCalibrationOffset = 0.0;
                        OutputCalibrationLevelB = OutputCalibrationOffset + OutputCalibrationLevelA;
                        parent.ampInterface.SetCommand("2", "ocal", (int)(OutputCalibrationLevelB * 10));
                        parent.ampInterface.SetCommand("2", "ovol", (int)(OutputCalibrationLevelB * 10));
                    }
                    calVolumeKnob.UserValue = this.OutputCalibrationLevelA.ToString();
                    calVolumeKnob.Visible = true;

                    calVolumeOffsetKnob.Visible = true;
                    calVolumeOffsetKnob.UserValue = (this.OutputCalibrationLevelB - this.OutputCalibrationLevelA).ToString();

                    calLoopButton.Visible = false;
                    calPhasedArrayButton.Visible = true;
                    // Starts on A+B, and the tone value 3 matches the button's value + 1 mapping
                    // for index 2.
                    calPhasedArrayButton.InternalValue = 2; // start with "A+B"
                    calPhasedArrayButton.Enabled = true;
                    calFxButton.Index = 0;
                    parent.ampInterface.SetCommand("", "tonegen", 3);
                    calCurrentLoopBReadout.Visible = true;
                }
                else
                {
                    calLoopButton.Visible = true;
                    calPhasedArrayButton.Visible = false;
                    calLoopButton.InternalValue = 1;
                    calLoopButton.Enabled = false;
                    calFxButton.Index = 1;
                    parent.ampInterface.SetCommand("", "tonegen", 2);
                    calVolumeKnob.UserValue = this.OutputCalibrationLevelB.ToString();
                    calVolumeOffsetKnob.Visible = false;
                    calVolumeKnob.Visible = true;

                    partition.LoopAMsg = string.Empty;
                    partition.LoopBMsg = string.Empty;
                    calCurrentLoopBReadout.Visible = false;
                }

                calFrequencyKnob.Visible = true;
                pinkNoiseButton.Visible = true;
            }
            pbMain.Invalidate();
        }

        /// <summary>
        /// The matrix is built as translate-then-scale, so a logical point p is drawn at p ×
        /// pageScale + pageOffset, matching LogicalToClient. The clip rectangle is taken back to
        /// logical units for the partition. Pass 1 is drawn after pass 0, so it lands on top.
        /// </summary>
        private void pbMain_Paint(object sender, PaintEventArgs pe)
        {
            this.gdiMatrix.Reset();
            this.gdiMatrix.Translate(this.pageOffset.X, this.pageOffset.Y);
            this.gdiMatrix.Scale(this.pageScale, this.pageScale);
            pe.Graphics.Transform = gdiMatrix;
            pe.Graphics.SmoothingMode = this.parent.appState.GraphicsQuality;
            Rectangle clipRect = this.ClientToLogical(pe.ClipRectangle);
            this.partition.Render(pe.Graphics, clipRect, 0);
            this.partition.Render(pe.Graphics, clipRect, 1);
        }

        /// <summary>
        /// Refits on every resize, which discards any zoom or pan the user had set.
        /// </summary>
        private void pbMain_Resize(object sender, EventArgs e)
        {
            this.FitToCanvas();
            pbMain.Invalidate();
        }

        /// <summary>
        /// Gives pbMain focus so it receives wheel events, and records the entry position so the
        /// first pan step measures from here.
        /// </summary>
        private void pbMain_MouseEnter(object sender, EventArgs e)
        {
            if (pbMain.Focused == false)
                pbMain.Focus();
            this.lastClientMouseLocation = this.PointToClient(MousePosition);
        }

        /// <summary>
        /// Sends the partition a synthetic left mouse-up at the last known position converted to
        /// logical units, so a press begun on a control is released when the pointer leaves.
        /// </summary>
        private void pbMain_MouseLeave(object sender, EventArgs e)
        {
            Point logicalLoc = this.ClientToLogical(this.lastClientMouseLocation);
            MouseEventArgs mouse = new MouseEventArgs(MouseButtons.Left, 1, logicalLoc.X, logicalLoc.Y, 0);
            this.partition.OnMouseUp(logicalLoc, mouse);
        }

        /// <summary>
        /// Zooms about the pointer. Plain wheel steps by 7/8, and Control by 15/16. Other modifier
        /// combinations are ignored. The bound is tested before stepping, so the scale can end just
        /// past it (0.11 × 7/8 ≈ 0.096). For example, stepping up from 0.8 gives 0.914, and the
        /// next step gives 1.045, which snaps to 1.0.
        /// </summary>
        private void pbMain_MouseWheel(object sender, MouseEventArgs e)
        {
            Point logicalLocation = this.ClientToLogical(e.Location);
            float startScale = this.pageScale;
            if ((Control.ModifierKeys == Keys.None) || (Control.ModifierKeys == Keys.Control))
            {
                if (e.Delta < 0)
                {
                    if (this.pageScale > 0.1f)
                        this.pageScale *= Control.ModifierKeys == Keys.Control ? 15.0f / 16.0f : 7.0f / 8.0f;
                }
                else
                {
                    if (this.pageScale < 2.0)
                        this.pageScale /= Control.ModifierKeys == Keys.Control ? 15.0f / 16.0f : 7.0f / 8.0f;
                }
                // Scales within 8% of 1.0 snap to exactly 1.0, except a step away from 1.0: a
                // Control step from 1.0 (15/16) lands inside that window.
                if ((this.pageScale >= 0.92f) && (this.pageScale <= 1.08f) && (startScale != 1.0f))
                {
                    this.pageScale = 1.0f;
                }
                // Recomputes the offset so the logical point that was under the pointer before the
                // zoom stays under it after.
                this.pageOffset = this.PageOffsetFromCL(e.Location, logicalLocation);
                pbMain.Invalidate();
            }
        }

        /// <summary>
        /// Acts only in Idle; presses arriving during a pan or an adjust are ignored. A right press
        /// is passed to the partition without changing state. A left press becomes Adjust if the
        /// partition picks an adjust target, and Pan otherwise.
        /// </summary>
        private void pbMain_MouseDown(object sender, MouseEventArgs e)
        {
            Point logicalLocation = this.ClientToLogical(e.Location);
            switch (this.mouseState)
            {
                case eMouseState.Idle:
                    if (e.Button == MouseButtons.Right)
                    {
                        if (this.partition.Contains(logicalLocation))
                        {
                            this.partition.OnMouseDown(logicalLocation, e);
                        }
                    }
                    else if (e.Button == MouseButtons.Left)
                    {
                        if (this.partition.Contains(logicalLocation))
                        {
                            this.partition.OnMouseDown(logicalLocation, e);
                            if (this.partition.AdjustTarget != null)
                            {
                                this.mouseState = eMouseState.Adjust;
                                // Control held on a knob sets its mouse multiplier to 1 for this
                                // drag.
                                if ((this.partition.AdjustTarget is RotoryKnob) && (Control.ModifierKeys == Keys.Control))
                                {
                                    (this.partition.AdjustTarget as RotoryKnob).MouseMultiplier = 1;
                                }
                            }
                        }
                        if (this.mouseState != eMouseState.Adjust)
                        {
                            this.Cursor = this.parent.panCursor;
                            // Confines the cursor to the form's client area on screen until
                            // MouseUp releases it.
                            Cursor.Clip = this.RectangleToScreen(this.ClientRectangle);
                            this.mouseState = eMouseState.Pan;
                        }
                    }
                    break;

                case eMouseState.Pan:
                case eMouseState.Adjust:
                    break;
            }
        }

        /// <summary>
        /// Idle: shows the hovered control's name and value in the status strip. Pan: moves the
        /// page by the raw pixel delta, independent of zoom. Adjust: forwards the move and shows
        /// the live value. The stored location is updated in every state so the next delta is
        /// correct.
        /// </summary>
        private void pbMain_MouseMove(object sender, MouseEventArgs e)
        {
            Point logicalLocation = this.ClientToLogical(e.Location);
            switch (this.mouseState)
            {
                case eMouseState.Idle:
                    this.stsControlName.Text = "";
                    this.stsControlValue.Text = "";
                    if (this.partition.Contains(logicalLocation))
                    {
                        this.partition.OnMouseMove(logicalLocation);
                        if (this.partition.MouseOverTarget != null)
                        {
                            this.stsControlName.Text = this.partition.MouseOverTarget.Name;
                            this.stsControlValue.Text = this.partition.MouseOverTarget.ToString();
                        }
                    }
                    break;

                case eMouseState.Pan:
                    this.pageOffset.X += e.Location.X - this.lastClientMouseLocation.X;
                    this.pageOffset.Y += e.Location.Y - this.lastClientMouseLocation.Y;
                    pbMain.Invalidate();
                    break;

                case eMouseState.Adjust:
                    this.stsControlValue.Text = "";
                    if (this.partition.AdjustTarget != null)
                    {
                        this.partition.OnMouseMove(logicalLocation);
                        this.stsControlValue.Text = this.partition.AdjustTarget.ToString();
                    }
                    break;
            }
            this.lastClientMouseLocation = e.Location;
        }

        /// <summary>
        /// Idle with the right button opens the context menu at the pointer. Pan restores the
        /// cursor and releases the clip. Adjust ends only on a left release, so a right release
        /// mid-drag stays in Adjust.
        /// </summary>
        private void pbMain_MouseUp(object sender, MouseEventArgs e)
        {
            Point logicalLocation = this.ClientToLogical(e.Location);
            switch (this.mouseState)
            {
                case eMouseState.Idle:
                    if (e.Button == MouseButtons.Right)
                    {
                        this.contextMenu.Show(this.PointToScreen(e.Location));
                    }
                    break;

                case eMouseState.Pan:
                    this.Cursor = Cursors.Default;
                    Cursor.Clip = Rectangle.Empty;
                    pbMain.Invalidate();
                    this.mouseState = eMouseState.Idle;
                    break;

                case eMouseState.Adjust:
                    if (e.Button == MouseButtons.Left)
                    {
                        this.partition.OnMouseUp(logicalLocation, e);
                        this.mouseState = eMouseState.Idle;
                    }
                    break;
            }
        }

        /// <summary>
        /// The status name text tells whether a control was under the pointer: empty means blank
        /// canvas, so the view is refitted; otherwise the double-click goes to the partition. The
        /// label starts as "control name", so before any idle move the double-click is forwarded.
        /// </summary>
        private void pbMain_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            Point logicalLocation = this.ClientToLogical(e.Location);
            if (this.stsControlName.Text == "")
            {
                this.FitToCanvas();
            }
            else
            {
                if (this.partition.Contains(logicalLocation))
                {
                    this.partition.OnDoubleClick(logicalLocation, e);
                }
            }
        }

        /// <summary>
        /// Disposes the designer container that owns the context menu, then the base form.
        /// </summary>
        [DebuggerStepThrough]
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the picture box that fills the form above the status strip, the two status labels
        /// and the Copy/Paste context menu, with Paste disabled until Load. It wires the paint,
        /// resize and mouse handlers; the wheel handler is added in the constructor.
        /// </summary>
        [DebuggerStepThrough]
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(CalibrationForm));
            this.pbMain = new PictureBox();
            this.stsControlName = new ToolStripStatusLabel();
            this.ssMain = new StatusStrip();
            this.stsControlValue = new ToolStripStatusLabel();
            this.contextMenu = new ContextMenuStrip(this.components);
            this.cmiCopy = new ToolStripMenuItem();
            this.cmiPaste = new ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.pbMain)).BeginInit();
            this.ssMain.SuspendLayout();
            this.contextMenu.SuspendLayout();
            this.SuspendLayout();
            this.pbMain.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.pbMain.Location = new Point(0, -1);
            this.pbMain.Name = "pbMain";
            this.pbMain.Size = new Size(517, 464);
            this.pbMain.TabIndex = 0;
            this.pbMain.TabStop = false;
            this.pbMain.Paint += new PaintEventHandler(this.pbMain_Paint);
            this.pbMain.MouseDoubleClick += new MouseEventHandler(this.pbMain_MouseDoubleClick);
            this.pbMain.MouseDown += new MouseEventHandler(this.pbMain_MouseDown);
            this.pbMain.MouseEnter += new EventHandler(this.pbMain_MouseEnter);
            this.pbMain.MouseLeave += new EventHandler(this.pbMain_MouseLeave);
            this.pbMain.MouseMove += new MouseEventHandler(this.pbMain_MouseMove);
            this.pbMain.MouseUp += new MouseEventHandler(this.pbMain_MouseUp);
            this.pbMain.Resize += new EventHandler(this.pbMain_Resize);
            this.stsControlName.AutoSize = false;
            this.stsControlName.BorderSides = ToolStripStatusLabelBorderSides.All;
            this.stsControlName.BorderStyle = Border3DStyle.Sunken;
            this.stsControlName.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.stsControlName.Name = "stsControlName";
            this.stsControlName.Size = new Size(150, 19);
            this.stsControlName.Text = "control name";
            this.ssMain.BackColor = Color.Gainsboro;
            this.ssMain.Items.AddRange(new ToolStripItem[] { this.stsControlName, this.stsControlValue });
            this.ssMain.Location = new Point(0, 465);
            this.ssMain.Name = "ssMain";
            this.ssMain.Size = new Size(517, 24);
            this.ssMain.TabIndex = 3;
            this.ssMain.Text = "statusStrip1";
            this.stsControlValue.AutoSize = false;
            this.stsControlValue.BorderSides = ToolStripStatusLabelBorderSides.All;
            this.stsControlValue.BorderStyle = Border3DStyle.Sunken;
            this.stsControlValue.Name = "stsControlValue";
            this.stsControlValue.Size = new Size(150, 19);
            this.stsControlValue.Text = "val";
            this.contextMenu.Items.AddRange(new ToolStripItem[] { this.cmiCopy, this.cmiPaste });
            this.contextMenu.Name = "contextMenuStrip1";
            this.contextMenu.Size = new Size(145, 48);
            this.cmiCopy.Name = "cmiCopy";
            this.cmiCopy.ShortcutKeys = Keys.C | Keys.Control;
            this.cmiCopy.Size = new Size(144, 22);
            this.cmiCopy.Text = "Copy";
            this.cmiCopy.ToolTipText = "Copy these FX settings";
            this.cmiPaste.Enabled = false;
            this.cmiPaste.Name = "cmiPaste";
            this.cmiPaste.ShortcutKeys = Keys.V | Keys.Control;
            this.cmiPaste.Size = new Size(144, 22);
            this.cmiPaste.Text = "Paste";
            this.cmiPaste.ToolTipText = "Paste last copied FX settings";
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(517, 489);
            this.Controls.Add(this.ssMain);
            this.Controls.Add(this.pbMain);
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.MinimizeBox = false;
            this.Name = "CalibrationForm";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Calibration";
            this.Load += new EventHandler(this.CalibrationForm_Load);
            this.VisibleChanged += new EventHandler(this.CalibrationForm_VisibleChanged);
            ((System.ComponentModel.ISupportInitialize)(this.pbMain)).EndInit();
            this.ssMain.ResumeLayout(false);
            this.ssMain.PerformLayout();
            this.contextMenu.ResumeLayout(false);
            base.ResumeLayout(false);
            base.PerformLayout();
        }

        /// <summary>
        /// Shared by both loop buttons. It first shows or hides the knobs and retargets their
        /// channel indexes, then clears the parent's current averages, then moves values between A,
        /// B and the offset for the selection. Finally it repaints and passes the button to the
        /// parent's ControlValueChanged. uval is read before any knob is reloaded, so it holds the
        /// level of the loop being left.
        /// </summary>
        internal void LoopControlValueChanged(MixerControl sender)
        {
            double uval;
            if (calVolumeKnob.UserValue == @"-INF")
            {
                uval = -96.0;
            }
            else
            {
                uval = Convert.ToDouble(calVolumeKnob.UserValue);
            }
            // Phased Array: A shows only the level knob, B shows only the offset knob, and A+B
            // shows both.
            if (parent.mainModeButtons[1].InternalValue == 1)   // "Phased Array" selected
            {
                if (calPhasedArrayButton.InternalValue == 0)    // "A" selected
                {
                    calVolumeKnob.Visible = true;
                    calVolumeOffsetKnob.Visible = false;
                    calVolumeKnob.Index = 0;
                    calFxButton.Index = 0;
                }
                else if (calPhasedArrayButton.InternalValue == 1)    // "B" selected
                {
                    calVolumeKnob.Visible = false;
                    calVolumeOffsetKnob.Visible = true;
                    calFxButton.Index = 1;
                }
                else
                {
                    calVolumeKnob.Visible = true;
                    calVolumeOffsetKnob.Visible = true;
                    calFxButton.Index = 0;
                }
            }
            else
            {
                calVolumeKnob.Visible = true;
                calVolumeOffsetKnob.Visible = false;
                if (calLoopButton.InternalValue == 0)      // "A" selected
                {
                    calVolumeKnob.Index = 0;
                    calFxButton.Index = 0;
                }
                else
                {
                    calVolumeKnob.Index = 1;
                    // Looks for the first speaker output among channels 1..outputChannelCount - 1.
                    // If no speaker channel is found, the FX button keeps its previous index.
                    for (int i = 1; i < this.parent.outputChannelCount; i++)
                    {
                        if (this.parent.outputChannelType[i] == MainForm.eOutputChannelTypes.Loop)
                        {
                            calFxButton.Index = i;
                            break;
                        }
                    }
                }
            }

            // Both loop current averages restart at zero on every selection change.
            parent.loopACurAvg = 0d;
            parent.loopBCurAvg = 0d;

            if (parent.mainModeButtons[1].InternalValue == 1)   // "Phased Array" selected
            {
                if (sender.InternalValue == 0)                  // "A" selected
                {
                    partition.LoopAMsg = string.Empty;
                    partition.LoopBMsg = string.Empty;
                    this.calCurrentLoopBReadout.Visible = false;
                    // A takes the knob's value, and B follows as offset + A.
                    this.OutputCalibrationLevelA = uval;
                    this.OutputCalibrationLevelB = this.OutputCalibrationOffset + this.OutputCalibrationLevelA;
                    calVolumeKnob.UserValue = this.OutputCalibrationLevelA.ToString();
                }
                else if (sender.InternalValue == 1)             // "B" selected
                {
                    // Stores loop A's readout text and the tone frequency label, e.g. "1000" for
                    // knob value 60, as the loop A message.
                    partition.LoopAMsg = string.Format("Loop A: {0:0.00} amps @ {1}Hz", calCurrentReadout.Name, CalFreqToUserValue(calFrequencyKnob.InternalValue));
                    partition.LoopBMsg = string.Empty;
                    calCurrentLoopBReadout.Visible = false;

                    this.OutputCalibrationLevelA = uval;
                    parent.ampInterface.SetCommand("1", "ocal", (int)(this.OutputCalibrationLevelA * 10));
                    parent.ampInterface.SetCommand("1", "ovol", (int)(this.OutputCalibrationLevelA * 10));
                    this.parent.outputFaders[0].UserValue = this.OutputCalibrationLevelA.ToString();
                    this.OutputCalibrationLevelB = this.OutputCalibrationOffset + this.OutputCalibrationLevelA;
                    // At or below −102 dB for B, the offset is zeroed without updating the knob.
                    // Otherwise B − A is clamped to ±6 and shown. For example, an offset of 8
                    // gives B = A + 8, which clamps to 6.
                    if (this.OutputCalibrationLevelB <= -102.0)
                    {
                        this.OutputCalibrationOffset = 0.0;
                    }
                    else
                    {
                        this.OutputCalibrationOffset = this.OutputCalibrationLevelB - this.OutputCalibrationLevelA;
                        if (this.OutputCalibrationOffset < -6.0)
                        {
                            this.OutputCalibrationOffset = -6.0;
                        }
                        else if (this.OutputCalibrationOffset > 6.0)
                        {
                            this.OutputCalibrationOffset = 6.0;
                        }
                        calVolumeOffsetKnob.UserValue = this.OutputCalibrationOffset.ToString();
                    }
                }
                else                                            // "A+B" selected
                {
                    // A+B: B is rebuilt as A plus the offset knob's value.
                    partition.LoopAMsg = string.Format("Loop A: ");
                    partition.LoopBMsg = string.Format("Loop B: ");
                    this.calCurrentLoopBReadout.Visible = true;
                    this.OutputCalibrationLevelB = this.OutputCalibrationLevelA + Convert.ToDouble(this.calVolumeOffsetKnob.UserValue);
                    this.OutputCalibrationOffset = this.OutputCalibrationLevelB - this.OutputCalibrationLevelA;

                    // Channel 2 is only commanded on a DL207 outside Monitor, a DL210 or a
                    // DL210_20; fader 1 is updated on every model.
                    if ((parent.appState.AmpModel == AppState.eAmpModel.DL207 && parent.mainModeButtons[2].InternalValue != 1) || parent.appState.AmpModel == AppState.eAmpModel.DL210 || parent.appState.AmpModel == AppState.eAmpModel.DL210_20)
                    {
                        parent.ampInterface.SetCommand("2", "ocal", (int)(this.OutputCalibrationLevelB * 10));
                        parent.ampInterface.SetCommand("2", "ovol", (int)(this.OutputCalibrationLevelB * 10));
                    }
                    this.parent.outputFaders[1].UserValue = this.OutputCalibrationLevelB.ToString();
                }
            }
            else
            {
                // Switching loops: for example, with the knob at −20 on B and stored A = −15,
                // choosing A reloads the knob with −15, stores −20 as B and sends −200 to channel
                // 2 on the listed models.
                partition.LoopAMsg = string.Empty;
                partition.LoopBMsg = string.Empty;
                if (sender.InternalValue == 0)                  // "A" selected
                {
                    calVolumeKnob.UserValue = this.OutputCalibrationLevelA.ToString();
                    this.OutputCalibrationLevelB = uval;
                    if ((parent.appState.AmpModel == AppState.eAmpModel.DL207 && parent.mainModeButtons[2].InternalValue != 1) || parent.appState.AmpModel == AppState.eAmpModel.DL210 || parent.appState.AmpModel == AppState.eAmpModel.DL210_20)
                    {
                        parent.ampInterface.SetCommand("2", "ocal", (int)(this.OutputCalibrationLevelB * 10));
                    }
                    this.parent.outputFaders[1].UserValue = this.OutputCalibrationLevelB.ToString();
                }
                else                                            // "B" selected
                {
                    calVolumeKnob.UserValue = this.OutputCalibrationLevelB.ToString();
                    // The level left behind on A is stored only in Active Speaker mode.
                    if (parent.mainModeButtons[0].InternalValue == 1)
                    {
                        this.OutputCalibrationLevelA = uval;
                        parent.ampInterface.SetCommand("1", "ocal", (int)(this.OutputCalibrationLevelA * 10));
                        this.parent.outputFaders[0].UserValue = this.OutputCalibrationLevelA.ToString();
                    }
                }
            }
            pbMain.Invalidate();
            this.parent.ControlValueChanged(sender);
        }

        /// <summary>
        /// Acts as a momentary button. A press opens the parent's output FX editor beside it,
        /// modally, and saves the editor's values after it closes. The button is then set back to
        /// 0, and a value of 0 is ignored here, so the reset does not reopen the editor.
        /// </summary>
        internal void OutputFxButtonClicked(MixerControl sender)
        {
            if (sender.InternalValue == 1)
            {
                parent.outputFxEditor.Location = parent.LocateChildWindow(parent.outputFxEditor, sender, pbMain);
                parent.outputFxEditor.Text = sender.Name;
                parent.outputFxEditor.LoadControlValues(sender, parent.ampState.outputFxControls);
                parent.outputFxEditor.ShowDialog();
                parent.outputFxEditor.SaveControlValues(sender, parent.ampState.outputFxControls);
                sender.InternalValue = 0;
            }
        }

        /// <summary>
        /// Turning pink noise off re-sends the current frequency through the parent and re-enables
        /// the frequency knob. Turning it on disables the knob so no tone frequency is sent while
        /// noise plays.
        /// </summary>
        internal void PinkNoiseControlValueChanged(MixerControl sender)
        {
            if (this.pinkNoiseButton.InternalValue == 0)
            {
                this.parent.ControlValueChanged(this.calFrequencyKnob);
                this.calFrequencyKnob.Enabled = true;
            }
            else
            {
                this.parent.ampInterface.SetCommand("", "tonefreq", -1);    // cause console to enable pink noise
                this.calFrequencyKnob.Enabled = false;
            }
        }

        /// <summary>
        /// In Phased Array on A+B, A is also refreshed and sent as ch 1 calibration. The knob's own
        /// value then always goes out on channel Index + 1 in hex, so Index 0 → "1" and Index 1 →
        /// "2".
        /// </summary>
        internal void VolumeControlValueChanged(MixerControl sender)
        {
            if (parent.mainModeButtons[1].InternalValue == 1 && calPhasedArrayButton.InternalValue == 2)  // "Phased Array" selected and "A+B" selected
            {
                // The knob's device value is in tenths of a dB, with -INF as the -96 dB floor.
                this.OutputCalibrationLevelA = this.calVolumeKnob.DeviceValue / 10.0;
                parent.ampInterface.SetCommand("1", "ocal", (int)(this.OutputCalibrationLevelA * 10));
            }
            this.parent.ampInterface.SetCommand((sender.Index + 1).ToString("X"), sender.ItemString, sender.DeviceValue);
        }

        internal void OffsetControlValueChanged(MixerControl sender)
        {
            double uval;
            if (calVolumeKnob.UserValue == @"-INF")
            {
                uval = -96.0;
            }
            else
            {
                uval = Convert.ToDouble(calVolumeKnob.UserValue);
            }
            // Recomputes B from the two knobs, with a level knob at -INF taken as -96 dB. The
            // stored offset is always B - A.
            this.OutputCalibrationLevelA = uval;
            this.OutputCalibrationLevelB = OutputCalibrationLevelA + Convert.ToDouble(calVolumeOffsetKnob.UserValue);
            this.OutputCalibrationOffset = OutputCalibrationLevelB - OutputCalibrationLevelA;

            // Channel 2 commands follow the same model rule as LoopControlValueChanged; fader 1 is
            // updated on every model.
            if ((parent.appState.AmpModel == AppState.eAmpModel.DL207 && parent.mainModeButtons[2].InternalValue != 1) || parent.appState.AmpModel == AppState.eAmpModel.DL210 || parent.appState.AmpModel == AppState.eAmpModel.DL210_20)
            {
                parent.ampInterface.SetCommand("2", "ocal", (int)(this.OutputCalibrationLevelB * 10));
                parent.ampInterface.SetCommand("2", "ovol", (int)(this.OutputCalibrationLevelB * 10));
            }
            this.parent.outputFaders[1].UserValue = this.OutputCalibrationLevelB.ToString();
        }

        /// <summary>
        /// User dB × 80, truncated: "6" → 480 and "−0.5" → −40. If the text does not parse, the
        /// original error is replaced by an exception carrying the range message.
        /// </summary>
        private int VolGainFromUserValue(string uval)
        {
            try
            {
                return (int)((Convert.ToDouble(uval) * 80));
            } 
            catch (Exception ex)
            {
                string msg = ex.Message;
                throw new Exception("Valid range is -6 to +6");
            }

        }

        /// <summary>
        /// Tenths of a dB to internal units: 60 → 6.0 dB → 480, and −5 → −40.
        /// </summary>
        internal int VolGainFromDeviceValue(int ival)
        {
            return (int)((Convert.ToDouble(ival) / 10.0) * 40.0 * 2.0);
        }

        /// <summary>
        /// Integer division picks the table entry: 89 / 30 = 2 → "1000". The "K" form applies only
        /// to five-digit values, so no entry in the current table takes it.
        /// </summary>
        private string CalFreqToUserValue(int ival)
        {
            ival = ival / FREQ_KNOB_SCALING;
            if (calFreq[ival].ToString().Length > 4)
            {
                return (calFreq[ival] / 1000.0).ToString("#.##") + @"K";
            }
            return calFreq[ival].ToString();
        }

        /// <summary>
        /// Returns the knob value of the nearest table frequency. A strict less-than keeps the
        /// earlier index on ties, so "750" ties 500 and 1000 and yields 30, while "3000" yields 90
        /// (2500). Text that is not a whole number is rejected with a range message.
        /// </summary>
        private int CalFregFromUserValue(string uval)
        {
            try
            {
                int ptVal = Convert.ToInt32(uval);
                int diff = 100000000;
                int idx = 0;
                for (int i = 0; i < calFreq.Length; i++)
                {
                    int curDiff = Math.Abs(calFreq[i] - ptVal);
                    if (curDiff < diff)
                    {
                        diff = curDiff;
                        idx = i;
                    }
                }
                return idx * FREQ_KNOB_SCALING;
            }
            catch (Exception ex)
            {
                string msg = ex.Message;
                throw new Exception("Valid range is 20 to 20000");
            }
        }

        /// <summary>
        /// An exact frequency maps to its knob value: 2500 → 3 → 90. For a value not in the table,
        /// Array.BinarySearch returns the complement of its insertion point, so 750 gives −3 → −90.
        /// </summary>
        internal int CalFreqFromDeviceValue(int ival)
        {
            return (Array.BinarySearch(calFreq, ival)*FREQ_KNOB_SCALING); 
        }

        /// <summary>
        /// Uses the smaller of the two axis scales so the whole boundary fits, and centres it along
        /// the other axis. For example, a 517×464 client and a 1340×1240 boundary give scales of
        /// 0.386 and 0.374. The scale is set to 0.374, and X is offset by (517 − 501.4) / 2 ≈ 7.8.
        /// </summary>
        public void FitToCanvas()
        {
            if (this.boundary.IsEmpty)
            {
                return;
            }
            float scalex = ((float)this.pbMain.ClientRectangle.Width) / ((float)this.boundary.Width);
            float scaley = ((float)this.pbMain.ClientRectangle.Height) / ((float)this.boundary.Height);
            if (scalex < scaley)
            {
                this.pageOffset.X = 0f;
                this.pageOffset.Y = (this.pbMain.ClientRectangle.Height - (this.boundary.Height * scalex)) / 2f;
                this.pageScale = scalex;
            }
            else
            {
                this.pageOffset.Y = 0f;
                this.pageOffset.X = (this.pbMain.ClientRectangle.Width - (this.boundary.Width * scaley)) / 2f;
                this.pageScale = scaley;
            }
            this.pbMain.Invalidate();
        }

        public Point ClientToLogical(Point client)
        {
            // The inverse of the paint transform, rounded by adding 0.5 and then truncating toward
            // zero. Negative results therefore round toward zero: −0.7 gives 0.
            return new Point((int)((((client.X - this.pageOffset.X) / this.pageScale) + 0.5f)), (int)((((client.Y - this.pageOffset.Y) / this.pageScale) + 0.5f)));
        }

        /// <summary>
        /// Converts the two corners, then widens by one so the logical rectangle covers both edge
        /// points. At scale 0.5 and zero offset, client (0,0,100,100) becomes 201×201.
        /// </summary>
        public Rectangle ClientToLogical(Rectangle client)
        {
            Point pt1 = this.ClientToLogical(new Point(client.Left, client.Top));
            Point pt2 = this.ClientToLogical(new Point(client.Right, client.Bottom));
            return new Rectangle(pt1.X, pt1.Y, pt2.X - pt1.X + 1, pt2.Y - pt1.Y + 1);
        }

        public Point LogicalToClient(Point logical)
        {
            // The same mapping the paint matrix applies, rounded to the nearest pixel for
            // non-negative results.
            return new Point((int)((logical.X * this.pageScale) + this.pageOffset.X + 0.5), (int)((logical.Y * this.pageScale) + this.pageOffset.Y + 0.5));
        }

        public Rectangle LogicalToClient(Rectangle logical)
        {
            Point pt1 = this.LogicalToClient(new Point(logical.Left, logical.Top));
            Point pt2 = this.LogicalToClient(new Point(logical.Right, logical.Bottom));
            return new Rectangle(pt1.X, pt1.Y, pt2.X - pt1.X + 1, pt2.Y - pt1.Y + 1);
        }

        /// <summary>
        /// Solves client = logical × pageScale + offset for the offset, pinning the given logical
        /// point to the given client pixel at the current scale.
        /// </summary>
        public PointF PageOffsetFromCL(Point client, Point logical)
        {
            return new PointF(client.X - (logical.X * this.pageScale), client.Y - (logical.Y * this.pageScale));
        }

        /// <summary>
        /// Each point is rounded on its own before subtracting, so at high zoom a one-pixel move
        /// can give a zero or one-unit logical delta.
        /// </summary>
        public Size ClientDeltaToLogicalDelta(Point a, Point b)
        {
            a = this.ClientToLogical(a);
            b = this.ClientToLogical(b);
            return new Size(b.X - a.X, b.Y - a.Y);
        }

        /// <summary>
        /// Plain storage in dB with no range check; the handlers above keep offset = B − A.
        /// </summary>
        public double OutputCalibrationLevelA
        {
            get { return this.oCalA; }
            set { this.oCalA = value; }
        }

        public double OutputCalibrationLevelB
        {
            get { return this.oCalB; }
            set { this.oCalB = value; }
        }

        public double OutputCalibrationOffset
        {
            get { return this.oCalOff; }
            set { this.oCalOff = value; }
        }
    }
}
