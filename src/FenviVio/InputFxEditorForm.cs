/*
 * Builds the editor window for one input channel's EQ, compressor and high-pass filter, drawn as
 * knobs and a multi-state button on a partition inside pbMain. The constructor runs the designer
 * setup, calls LoadBitmapResources, then gives each control its range and its translators between
 * internal, user-typed and device values. LoadControlValues and SaveControlValues copy values
 * between the controls and either one FxControlValues entry or the parent's copy buffer, choosing
 * by whether the sender is a MixerControl. The Copy and Paste menu items use that same sender test
 * to reach the copy buffer.
 */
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


        /// <summary>
        /// Designer container, disposed in Dispose; it owns the context menu.
        /// </summary>
        private IContainer                  components;
        private StatusStrip                 ssMain;
        private ToolStripMenuItem           cmiCopy;
        private ToolStripMenuItem           cmiPaste;


        public InputFxEditorForm(MainForm parent)
        {
            // parent must be set first, because BuildHereticControls reads its translators, event
            // handlers and background brush.
            this.parent = parent;

			InitializeComponent();

			// The wheel handler is attached here, while InitializeComponent attaches the other
			// pbMain mouse handlers.
			pbMain.MouseWheel += new MouseEventHandler(pbMain_MouseWheel);

			// Runs before BuildHereticControls, which hands the fxHiPass bitmaps to the filter
			// button.
			LoadBitmapResources();
			BuildHereticControls();
		}

        private void BuildHereticControls()
        {
            // Called before the per-knob settings below, so anything it assigns to these knobs is
            // then overridden by them.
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
            // Internal range 0 to 1000, and all four conversions for this knob are done by methods
            // on the parent form.
            compThresholdKnob.SetRange(0, 100 * 10);
            compThresholdKnob.XlateToUserValue = parent.IntDbFsToUserValue;
            compThresholdKnob.XlateFromUserValue = parent.UserValueToIntDbFS;
            compThresholdKnob.XlateToDeviceValue = parent.IntDbFsDeviceValue;
            compThresholdKnob.XlateFromDeviceValue = parent.DeviceValueToDb;
            compThresholdKnob.ItemString = "icpthr1";

            compRatioKnob.Name = "Ratio";
            // Internal value is ratio times 100, so 100 to 1000 covers 1.0 to 10.0.
            compRatioKnob.SetRange(10 * 10, 100 * 10);
            compRatioKnob.XlateToUserValue = (int ival) => { return (ival / 100.0).ToString("0.0"); };
            compRatioKnob.XlateFromUserValue = CompRatioFromUserValue;
            // The device value goes through the user text, so it is ratio times 10: internal 250
            // shows "2.5" and sends 25, and CompRatioFromDeviceValue(25) gives 250 back.
            compRatioKnob.XlateToDeviceValue = (int ival) => { return (int)(Convert.ToDouble(compRatioKnob.XlateToUserValue(ival)) * 10.0); };
            compRatioKnob.XlateFromDeviceValue = CompRatioFromDeviceValue;
            compRatioKnob.ItemString = "icprat1";

            compAttackKnob.Name = "Attack msec";
            compAttackKnob.SetRange(4, 250 * 4);
            // Internal value is device value times 4 and the user sees device value times 2 msec:
            // internal 100 sends 25 and shows "50", and CompAttackFromDeviceValue(25) returns 100.
            compAttackKnob.XlateToUserValue = (int ival) => { return ((ival / 4) * 2).ToString(); };
            compAttackKnob.XlateFromUserValue = CompAttackFromUserValue;
            compAttackKnob.XlateToDeviceValue = (int ival) => { return (ival / 4); };
            compAttackKnob.XlateFromDeviceValue = CompAttackFromDeviceValue;
            compAttackKnob.ItemString = "icpatt1";

            compReleaseKnob.Name = "Release msec";
            compReleaseKnob.SetRange(5, 250 * 5);
            // Internal value is device value times 5 and the user sees whole tens of msec:
            // internal 103 shows 206/10*10 = 200 and sends 103/5 = 20, and
            // CompReleaseFromDeviceValue(20) returns 100.
            compReleaseKnob.XlateToUserValue = (int ival) => { return (((ival * 2 / 10) * 10)).ToString(); };
            compReleaseKnob.XlateFromUserValue = CompReleaseFromUserValue;
            compReleaseKnob.XlateToDeviceValue = (int ival) => { return (ival / 5); };
            compReleaseKnob.XlateFromDeviceValue = CompReleaseFromDeviceValue;
            compReleaseKnob.ItemString = "icprel1";

            compMakeupKnob.Name = "Makeup dB";
            compMakeupKnob.SetRange(0, 80 * 10);
            // Internal value is device value times 2 and the device counts tenths of dB: internal
            // 125 truncates to 12, shows "6.0" and sends 60, and CompMakeupFromDeviceValue(60)
            // returns 120, so display moves in 0.5 dB steps up to 40.0.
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
            // Five states, 0 to 4, matching the five images added above; Toggle makes a click step
            // to the next one.
            inputFilterButton.SetRange(0, 4);
            inputFilterButton.AdjustType = ControlAdjustType.Toggle;
            // Each value change of this button calls both parent handlers, in this order.
            inputFilterButton.ValueChangeEvent += parent.ControlValueChanged;
            inputFilterButton.ValueChangeEvent += parent.AmpSavePending;


			partition.BgColor = parent.matrixBgBrush;
            partition.Location = new Point(0, 0);
			partition.Size = new Size(1340, 1240);

			// In partition coordinates, frequency knobs sit at y 320 and gain knobs at y 520, with
			// columns at x 380, 580 and 780.
			int EqY = 320;
            partition.AddControl(eqFreqBaseKnob, 380, EqY);
            partition.AddControl(eqFreqMidKnob, 380 + 200, EqY);
            partition.AddControl(eqFreqTrebleKnob, 380 + 200 + 200, EqY);
			EqY += 200;

            partition.AddControl(eqGainBaseKnob, 380, EqY);
            partition.AddControl(eqGainMidKnob, 380 + 200, EqY);
            partition.AddControl(eqGainTrebleKnob, 380 + 200 + 200, EqY);
			EqY += 200;

			// With EqY at 720 the compressor divider is at y 820 and the compressor row at y 1110.
			partition.CompressorSepY = EqY + 100;
			EqY += 390;

            // Five compressor knobs from x 140 at 185 apart, ending at x 880; CompKnobSpacing
            // below gets the same spacing.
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

			// Grows the form's drawing boundary so it also covers the partition.
			boundary = Rectangle.Union(boundary, partition.Boundary);
		}

		#region "Interface event handling"

		private void InputFxEditorForm_Load(object sender, EventArgs e)
		{
			// Paste is enabled only when the copy buffer holds input FX settings, not those of
			// another editor kind.
			cmiPaste.Enabled = parent.fxCopyBuffType == MainForm.eFxCopyBuffType.Input;

			FitToCanvas();
		}

        /// <summary>
        /// A MixerControl sender picks a channel: currentFxIndex and RetargetControls are updated
        /// before its entry is read. Any other sender reads the copy buffer and leaves the shown
        /// channel unchanged.
        /// </summary>
        internal void LoadControlValues(object sender, AmpState.FxControlValues[] fxCtrlVals)
        {
            AmpState.FxControlValues fxCtrlVal = null;

            if (sender is MixerControl)
            {
                MixerControl mc = sender as MixerControl;

                currentFxIndex = mc.Index;

                RetargetControls();
                fxCtrlVal = fxCtrlVals[mc.Index];
            }
            else // Copy buffer value
            {
                fxCtrlVal = parent.fxCopyBuffer;
            }

            // The counter is raised while the controls are refilled so code that checks it can
            // hold back outgoing messages; being a count, it works when suppression is nested.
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

        /// <summary>
        /// Same sender test as LoadControlValues, but it only writes the chosen entry and never
        /// changes currentFxIndex or the control targets.
        /// </summary>
        internal void SaveControlValues(object sender, AmpState.FxControlValues[] fxCtrlVals)
        {
            AmpState.FxControlValues fxCtrlVal = null;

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
            // Repaints only when the form becomes visible; hiding it does nothing.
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
            // Integer division drops odd milliseconds: "51" becomes 25 * 4 = 100, which shows as
            // 50.
            return (ival / 2 ) * 4;
        }

        internal int CompRatioFromDeviceValue(int ival)
        {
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
            // Drops the units digit and halves: "205" becomes 200 / 2 = 100 internal, which shows
            // as 200.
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

            // dB times 20: "6.0" gives 120, which shows as 6.0 again.
            return (int)(dval * 20);
        }

        #region xlate internal to external
        internal int CompAttackFromDeviceValue(int ival)
        {
            return (int)(Convert.ToDouble(ival) * 2.0 * 2.0);
        }

        internal int CompMakeupFromDeviceValue(int ival)
        {
            return (int)(Convert.ToDouble(ival) / 10.0 * 10.0 * 2);
        }
        internal int CompReleaseFromDeviceValue(int ival)
        {
            return (int)(Convert.ToDouble(ival) * 10.0 / 2);
        }
        #endregion
        #endregion

        #endregion

		private void cmiCopy_Click(object sender, EventArgs e)
		{
			// The menu item is not a MixerControl, so this writes the copy buffer.
			SaveControlValues(sender, parent.ampState.inputFxControls);
			// Marks the buffer as input settings so Paste here, and in any editor of this kind at
			// Load, is enabled.
			parent.fxCopyBuffType = MainForm.eFxCopyBuffType.Input;
			cmiPaste.Enabled = true;
		}

		private void cmiPaste_Click(object sender, EventArgs e)
		{
			// Returns when the buffer holds settings of another editor kind.
			if (parent.fxCopyBuffType != MainForm.eFxCopyBuffType.Input)
				return;

			// Load the copy buffer into the shown channel, send it all and keep it in ampState.
			LoadControlValues(sender, parent.ampState.inputFxControls);
			// Runs after LoadControlValues has lowered the suppression counter.
			SendAllValues();
			// A knob is passed instead of the menu item so the sender test in SaveControlValues
			// can pick a channel entry by its Index instead of the copy buffer.
			SaveControlValues(eqFreqBaseKnob, parent.ampState.inputFxControls);
		}

        /// <summary>
        /// Disposes the designer container, then the base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: pbMain is anchored on all sides so it resizes with the form, the status
        /// strip holds the control name and value labels, and the context menu carries Copy
        /// (Ctrl+C) and Paste (Ctrl+V), with Paste starting disabled until Load or a copy enables
        /// it.
        /// </summary>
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
}
