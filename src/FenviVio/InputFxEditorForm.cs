using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Reflection;
using System.Windows.Forms;

using MixerControls;

namespace FenviVio
{
    public class InputFxEditorForm : FxEditorForm<InputFxPartiion>
    {
        private Font			labelFontSm = new Font("Arial", 20, FontStyle.Bold);
        private Font		    labelFontLg = new Font("Arial", 24, FontStyle.Bold);

        internal RotoryKnob     eqFreqBaseKnob = new RotoryKnob();
        internal RotoryKnob     eqFreqMidKnob = new RotoryKnob();
        internal RotoryKnob     eqFreqTrebleKnob = new RotoryKnob();
        internal RotoryKnob     eqGainBaseKnob = new RotoryKnob();
        internal RotoryKnob     eqGainMidKnob = new RotoryKnob();
        internal RotoryKnob     eqGainTrebleKnob = new RotoryKnob();

        internal RotoryKnob     compThresholdKnob = new RotoryKnob();
        internal RotoryKnob     compRatioKnob = new RotoryKnob();
        internal RotoryKnob     compAttackKnob = new RotoryKnob();
        internal RotoryKnob     compReleaseKnob = new RotoryKnob();
        internal RotoryKnob     compMakeupKnob = new RotoryKnob();
        internal PushButton     inputFilterButton = new PushButton();


        private IContainer                  components;
        private StatusStrip                 ssMain;
        private ToolStripMenuItem           cmiCopy;
        private ToolStripMenuItem           cmiPaste;


        public InputFxEditorForm(MainForm parent)
        {
            this.parent = parent;

			InitializeComponent();

			pbMain.MouseWheel += new MouseEventHandler(pbMain_MouseWheel);

			// Bitmaps must be loaded first because BuildHereticControls adds them to the filter
			// button. It also reads parent's bitmaps, pens and handlers, so parent must be ready
			// when this form is built.
			LoadBitmapResources();
			BuildHereticControls();
		}

        private void BuildHereticControls()
        {
            BuildKnobDefaults();
            // Give over-rides to eq knobs
            eqFreqBaseKnob.Name = "Bass Freq";
            eqFreqBaseKnob.ItemString = "ieqfb";

            eqFreqMidKnob.Name = "Mid Freq";
            eqFreqMidKnob.ItemString = "ieqf1";

            eqFreqTrebleKnob.Name = "Treble Freq";
            eqFreqTrebleKnob.ItemString = "ieqft";

            eqGainBaseKnob.Name = "Bass Gain";
            eqGainBaseKnob.ItemString = "ieqb";

            eqGainMidKnob.Name = "Mid Gain";
            eqGainMidKnob.ItemString = "ieq1";

            eqGainTrebleKnob.Name = "Treble Gain";
            eqGainTrebleKnob.ItemString = "ieqt";

            compThresholdKnob.Name = "Threshold dBFS";
            compThresholdKnob.SetRange(0, 100 * 10);
            compThresholdKnob.XlateToUserValue = parent.IntDbFsToUserValue;
            compThresholdKnob.XlateFromUserValue = parent.UserValueToIntDbFS;
            compThresholdKnob.XlateToDeviceValue = parent.IntDbFsDeviceValue;
            compThresholdKnob.XlateFromDeviceValue = parent.DeviceValueToDb;
            compThresholdKnob.ItemString = "icpthr1";

            compRatioKnob.Name = "Ratio";
            // Ratio is held at 100 units per 1.0, so 100 to 1000 covers 1.0 to 10.0. The device
            // value is the ratio times 10, so 250 shows "2.5" and sends 25.
            compRatioKnob.SetRange(10 * 10, 100 * 10);
            compRatioKnob.XlateToUserValue = (int ival) => { return (ival / 100.0).ToString("0.0"); };
            compRatioKnob.XlateFromUserValue = CompRatioFromUserValue;
            compRatioKnob.XlateToDeviceValue = (int ival) => { return (int)(Convert.ToDouble(compRatioKnob.XlateToUserValue(ival)) * 10.0); };
            compRatioKnob.XlateFromDeviceValue = CompRatioFromDeviceValue;
            compRatioKnob.ItemString = "icprat1";

            compAttackKnob.Name = "Attack msec";
            // Attack is held at 4 units per device step. The range 4 to 1000 maps to device 1 to
            // 250, shown as 2 to 500 ms in 2 ms steps; 20 shows "10" and sends 5.
            compAttackKnob.SetRange(4, 250 * 4);
            compAttackKnob.XlateToUserValue = (int ival) => { return ((ival / 4) * 2).ToString(); };
            compAttackKnob.XlateFromUserValue = CompAttackFromUserValue;
            compAttackKnob.XlateToDeviceValue = (int ival) => { return (ival / 4); };
            compAttackKnob.XlateFromDeviceValue = CompAttackFromDeviceValue;
            compAttackKnob.ItemString = "icpatt1";

            compReleaseKnob.Name = "Release msec";
            // Release is held at 5 units per device step. The range 5 to 1250 maps to device 1 to
            // 250, shown as 10 to 2500 ms in 10 ms steps; 50 shows "100" and sends 10.
            compReleaseKnob.SetRange(5, 250 * 5);
            compReleaseKnob.XlateToUserValue = (int ival) => { return (((ival * 2 / 10) * 10)).ToString(); };
            compReleaseKnob.XlateFromUserValue = CompReleaseFromUserValue;
            compReleaseKnob.XlateToDeviceValue = (int ival) => { return (ival / 5); };
            compReleaseKnob.XlateFromDeviceValue = CompReleaseFromDeviceValue;
            compReleaseKnob.ItemString = "icprel1";

            compMakeupKnob.Name = "Makeup dB";
            // Makeup is held at 20 units per dB, so 0 to 800 covers 0.0 to 40.0 dB in 0.5 dB
            // steps. The device value is tenths of a dB in steps of 5, so 250 shows "12.5" and
            // sends 125.
            compMakeupKnob.SetRange(0, 80 * 10);
            compMakeupKnob.XlateToUserValue = (int ival) => { return (ival / 10 / 2.0).ToString("0.0"); };
            compMakeupKnob.XlateFromUserValue = CompMakeupFromUserValue;
            compMakeupKnob.XlateToDeviceValue = (int ival) => { return (ival / 10) * 5; };
            compMakeupKnob.XlateFromDeviceValue = CompMakeupFromDeviceValue;
            compMakeupKnob.ItemString = "icpmak1";

            inputFilterButton.Name = "High-pass Filter";
            inputFilterButton.AddImage(fxHiPassOffBmp);
            inputFilterButton.AddImage( fxHiPassFreq1Bmp);
            inputFilterButton.AddImage( fxHiPassFreq2Bmp);
            inputFilterButton.AddImage( fxHiPassFreq3Bmp);
            inputFilterButton.AddImage( fxHiPassFreq4Bmp);
            inputFilterButton.AddTile("Off");
            inputFilterButton.AddTile("40 Hz");
            inputFilterButton.AddTile("80 Hz");
            inputFilterButton.AddTile("120 Hz");

            inputFilterButton.ItemString = "ihpf";
            inputFilterButton.InternalValue = 0;
            inputFilterButton.SetRange(0, 4);
            inputFilterButton.AdjustType = ControlAdjustType.Toggle;
            inputFilterButton.ValueChangeEvent += parent.ControlValueChanged;
            inputFilterButton.ValueChangeEvent += parent.AmpSavePending;


			partition.BgColor = parent.matrixBgBrush;
            partition.Location = new Point(0, 0);
			partition.Size = new Size(1340, 1240);

			// The two EQ rows sit at y 320 and 520. The compressor divider falls at 820 and the
			// compressor row at 1110.
			int EqY = 320;
            partition.AddControl(eqFreqBaseKnob, 380, EqY);
            partition.AddControl(eqFreqMidKnob, 380 + 200, EqY);
            partition.AddControl(eqFreqTrebleKnob, 380 + 200 + 200, EqY);
			EqY += 200;

            partition.AddControl(eqGainBaseKnob, 380, EqY);
            partition.AddControl(eqGainMidKnob, 380 + 200, EqY);
            partition.AddControl(eqGainTrebleKnob, 380 + 200 + 200, EqY);
			EqY += 200;

			partition.CompressorSepY = EqY + 100;
			EqY += 390;

            // Xspan also becomes CompKnobSpacing, so the knobs and the partition share this one
            // value.
            int Xspan = 185;
            int CompY = EqY;
            partition.AddControl(compThresholdKnob, 140, CompY);
            partition.AddControl(compRatioKnob, 140 + Xspan, CompY);
            partition.AddControl(compAttackKnob, 140 + Xspan*2, CompY);
            partition.AddControl(compReleaseKnob, 140 + Xspan*3, CompY);
            partition.AddControl(compMakeupKnob, 140 + Xspan*4, CompY);

            partition.AddControl(inputFilterButton, 1160, 240);

            partition.RightColumnX = 1000;
            partition.CompKnobSpacing = Xspan;
            partition.Visible = true;
			partition.RenderRequestEvent += parent.RenderRequest;

			// Union with the empty starting rectangle also takes in (0, 0), so the fitted view
			// always includes the origin.
			boundary = Rectangle.Union(boundary, partition.Boundary);
		}

		#region "Interface event handling"

		private void InputFxEditorForm_Load(object sender, EventArgs e)
		{
			// Paste is offered only when the copy buffer holds input FX settings.
			cmiPaste.Enabled = parent.fxCopyBuffType == MainForm.eFxCopyBuffType.Input;

			FitToCanvas();
		}

        internal void LoadControlValues(object sender, AmpState.FxControlValues[] fxCtrlVals)
        {
            AmpState.FxControlValues fxCtrlVal = null;

            // A mixer-control sender selects its channel and retargets every control to it. Any
            // other sender loads from the copy buffer and keeps the current channel.
            if (sender is MixerControl)
            {
                MixerControl mc = sender as MixerControl;

                currentFxIndex = mc.Index;

                RetargetControls();
                // mc.Index must be a valid index into fxCtrlVals.
                fxCtrlVal = fxCtrlVals[mc.Index];
            }
            else // Copy buffer value
            {
                fxCtrlVal = parent.fxCopyBuffer;
            }

            // The counter is raised only around these assignments, and the increment and decrement
            // must stay paired.
            MainForm.suppressOutgoingCommMessages++;
            eqFreqBaseKnob.InternalValue = fxCtrlVal.eqFreqBase;
            eqFreqMidKnob.InternalValue = fxCtrlVal.eqFreqMid1;
            eqFreqTrebleKnob.InternalValue = fxCtrlVal.eqFreqTreble;

            eqGainBaseKnob.InternalValue = fxCtrlVal.eqGainBase;
            eqGainMidKnob.InternalValue = fxCtrlVal.eqGainMid1;
            eqGainTrebleKnob.InternalValue = fxCtrlVal.eqGainTreble;

            compThresholdKnob.InternalValue = fxCtrlVal.compThreshold;
            compRatioKnob.InternalValue = fxCtrlVal.compRatio;
            compAttackKnob.InternalValue = fxCtrlVal.compAttack;
            compReleaseKnob.InternalValue = fxCtrlVal.compRelease;
            compMakeupKnob.InternalValue = fxCtrlVal.compMakeup;

            inputFilterButton.InternalValue = fxCtrlVal.inHpFilter;
            MainForm.suppressOutgoingCommMessages--;
        }

        internal void SaveControlValues(object sender, AmpState.FxControlValues[] fxCtrlVals)
        {
            AmpState.FxControlValues fxCtrlVal = null;

            // This writes to the sender's Index entry, not to currentFxIndex; any other sender
            // writes to the copy buffer.
            if (sender is MixerControl)
            {
                fxCtrlVal = fxCtrlVals[((MixerControl)sender).Index];
            }
            else // Copy buffer value
            {
                fxCtrlVal = parent.fxCopyBuffer;
            }

            // Save internal state to original source
            fxCtrlVal.eqFreqBase = eqFreqBaseKnob.InternalValue;
            fxCtrlVal.eqFreqMid1 = eqFreqMidKnob.InternalValue;
            fxCtrlVal.eqFreqTreble = eqFreqTrebleKnob.InternalValue;

            fxCtrlVal.eqGainBase = eqGainBaseKnob.InternalValue;
            fxCtrlVal.eqGainMid1 = eqGainMidKnob.InternalValue;
            fxCtrlVal.eqGainTreble = eqGainTrebleKnob.InternalValue;

            fxCtrlVal.compThreshold = compThresholdKnob.InternalValue;
            fxCtrlVal.compRatio = compRatioKnob.InternalValue;
            fxCtrlVal.compAttack = compAttackKnob.InternalValue;
            fxCtrlVal.compRelease = compReleaseKnob.InternalValue;
            fxCtrlVal.compMakeup = compMakeupKnob.InternalValue;

            fxCtrlVal.inHpFilter = inputFilterButton.InternalValue;
        }

        #endregion

        #region "Main Graphics Rendering"

        private void InputFxEditorForm_VisibleChanged(object sender, EventArgs e)
        {
            if (Visible == false)
                return;

            pbMain.Invalidate();
        }

        #endregion

		#region Handle xlating mixer control user to device values
        #region Input Comp

        private int CompRatioFromUserValue(string uval)
        {
            double dval;

            try
            {
                dval = Convert.ToDouble(uval);
            }
            catch (Exception ex)
            {
                string s = ex.Message;
                throw (new Exception("Valid range is 1.0 to 10.0"));
            }
            return (int)(dval * 100);
        }
        private int CompAttackFromUserValue(string uval)
        {
            int ival;

            try
            {
                ival = Convert.ToInt32(uval);
            }
            catch (Exception ex)
            {
                string s = ex.Message;
                throw (new Exception("Valid range is 2 to 500"));
            }
            // An odd entry drops to the 2 ms step below it: "11" gives 20, shown as 10.
            return (ival / 2 ) * 4;
        }

        internal int CompRatioFromDeviceValue(int ival)
        {
            // This inverts the ratio device step: 25 gives 250.
            return (int)(Convert.ToDouble(ival) / 10.0 * 100.0);
        }

        private int CompReleaseFromUserValue(string uval)
        {
            int ival;

            try
            {
                ival = Convert.ToInt32(uval);
            }
            catch (Exception ex)
            {
                string s = ex.Message;
                throw (new Exception("Valid range is 10 to 2500"));
            }
            // The entry is truncated to 10 ms and then halved: "105" gives 50.
            ival = ((ival / 10) * 10) / 2;
            return ival;
        }

        private int CompMakeupFromUserValue(string uval)
        {
            double dval;

            try
            {
                dval = Convert.ToDouble(uval);
            }
            catch (Exception ex)
            {
                string s = ex.Message;
                throw (new Exception("Valid range is 10 to 2500"));
            }

            // Entries finer than 0.5 dB are kept here but shown and sent rounded down: "12.7"
            // gives 254, shown as 12.5.
            return (int)(dval * 20);
        }

        #region xlate internal to external
        internal int CompAttackFromDeviceValue(int ival)
        {
            // This inverts ival / 4: device 5 gives 20.
            return (int)(Convert.ToDouble(ival) * 2.0 * 2.0);
        }

        internal int CompMakeupFromDeviceValue(int ival)
        {
            // The net effect is ival times 2, so device 125 gives 250.
            return (int)(Convert.ToDouble(ival) / 10.0 * 10.0 * 2);
        }
        internal int CompReleaseFromDeviceValue(int ival)
        {
            // This inverts ival / 5: device 10 gives 50.
            return (int)(Convert.ToDouble(ival) * 10.0 / 2);
        }
        #endregion
        #endregion

        #endregion

		private void cmiCopy_Click(object sender, EventArgs e)
		{
			// The menu item is not a MixerControl, so this writes the copy buffer.
			SaveControlValues(sender, parent.ampState.inputFxControls);
			parent.fxCopyBuffType = MainForm.eFxCopyBuffType.Input;
			cmiPaste.Enabled = true;
		}

		private void cmiPaste_Click(object sender, EventArgs e)
		{
			if (parent.fxCopyBuffType != MainForm.eFxCopyBuffType.Input)
				return;

			// Load the copy buffer into the shown channel, send it all and keep it in ampState.
			LoadControlValues(sender, parent.ampState.inputFxControls);
			SendAllValues();
			SaveControlValues(eqFreqBaseKnob, parent.ampState.inputFxControls);
		}

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InputFxEditorForm));
            this.pbMain = new System.Windows.Forms.PictureBox();
            this.ssMain = new System.Windows.Forms.StatusStrip();
            this.stsControlName = new System.Windows.Forms.ToolStripStatusLabel();
            this.stsControlValue = new System.Windows.Forms.ToolStripStatusLabel();
            this.contextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.cmiCopy = new System.Windows.Forms.ToolStripMenuItem();
            this.cmiPaste = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.pbMain)).BeginInit();
            this.ssMain.SuspendLayout();
            this.contextMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // pbMain
            // 
            this.pbMain.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pbMain.Location = new System.Drawing.Point(0, 0);
            this.pbMain.Name = "pbMain";
            this.pbMain.Size = new System.Drawing.Size(519, 462);
            this.pbMain.TabIndex = 1;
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
            // ssMain
            // 
            this.ssMain.BackColor = System.Drawing.Color.Gainsboro;
            this.ssMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.stsControlName,
            this.stsControlValue});
            this.ssMain.Location = new System.Drawing.Point(0, 465);
            this.ssMain.Name = "ssMain";
            this.ssMain.Size = new System.Drawing.Size(519, 24);
            this.ssMain.TabIndex = 2;
            this.ssMain.Text = "statusStrip1";
            // 
            // stsControlName
            // 
            this.stsControlName.AutoSize = false;
            this.stsControlName.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
            this.stsControlName.BorderStyle = System.Windows.Forms.Border3DStyle.Sunken;
            this.stsControlName.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.stsControlName.Name = "stsControlName";
            this.stsControlName.Size = new System.Drawing.Size(150, 19);
            this.stsControlName.Text = "control name";
            // 
            // stsControlValue
            // 
            this.stsControlValue.AutoSize = false;
            this.stsControlValue.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
            this.stsControlValue.BorderStyle = System.Windows.Forms.Border3DStyle.Sunken;
            this.stsControlValue.Name = "stsControlValue";
            this.stsControlValue.Size = new System.Drawing.Size(150, 19);
            this.stsControlValue.Text = "val";
            // 
            // contextMenu
            // 
            this.contextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cmiCopy,
            this.cmiPaste});
            this.contextMenu.Name = "contextMenuStrip1";
            this.contextMenu.Size = new System.Drawing.Size(145, 48);
            // 
            // cmiCopy
            // 
            this.cmiCopy.Name = "cmiCopy";
            this.cmiCopy.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.C)));
            this.cmiCopy.Size = new System.Drawing.Size(144, 22);
            this.cmiCopy.Text = "Copy";
            this.cmiCopy.ToolTipText = "Copy these FX settings";
            this.cmiCopy.Click += new System.EventHandler(this.cmiCopy_Click);
            // 
            // cmiPaste
            // 
            this.cmiPaste.Enabled = false;
            this.cmiPaste.Name = "cmiPaste";
            this.cmiPaste.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.V)));
            this.cmiPaste.Size = new System.Drawing.Size(144, 22);
            this.cmiPaste.Text = "Paste";
            this.cmiPaste.ToolTipText = "Paste last copied FX settings";
            this.cmiPaste.Click += new System.EventHandler(this.cmiPaste_Click);
            // 
            // InputFxEditorForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(519, 489);
            this.Controls.Add(this.ssMain);
            this.Controls.Add(this.pbMain);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimizeBox = false;
            this.Name = "InputFxEditorForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "FxEditorForm";
            this.Load += new System.EventHandler(this.InputFxEditorForm_Load);
            this.VisibleChanged += new System.EventHandler(this.InputFxEditorForm_VisibleChanged);
            ((System.ComponentModel.ISupportInitialize)(this.pbMain)).EndInit();
            this.ssMain.ResumeLayout(false);
            this.ssMain.PerformLayout();
            this.contextMenu.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }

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
                // 0.875 = 1.0045, which snaps to 1.0.
                if (pageScale >= 0.92f && pageScale <= 1.08f)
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
