using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using MixerControls;

namespace FenviVio
{
    /// <summary>
    /// The output twin of InputFxEditorForm. A loop output has an equalizer with a Metal/Comp
    /// band, AGC, high- and low-pass filters and delay; a line output has the equalizer only. The
    /// controls shown follow the sections OutputFxPartiion draws for the channel.
    /// </summary>
    public class OutputFxEditorForm : FxEditorForm<OutputFxPartiion>
    {
        internal RotoryKnob     eqFreqBaseKnob = new RotoryKnob();
        internal RotoryKnob     eqFreqMidKnob = new RotoryKnob();
        internal RotoryKnob     eqFreqTrebleKnob = new RotoryKnob();
        internal RotoryKnob     eqFreqMetalCompKnob = new RotoryKnob();
        internal RotoryKnob     eqGainBaseKnob = new RotoryKnob();
        internal RotoryKnob     eqGainMidKnob = new RotoryKnob();
        internal RotoryKnob     eqGainTrebleKnob = new RotoryKnob();
        internal RotoryKnob     eqGainMetalCompKnob = new RotoryKnob();

        internal RotoryKnob     agcAmountKnob = new RotoryKnob();
        internal RotoryKnob     agcHoldKnob = new RotoryKnob();
        internal RotoryKnob     agcRateKnob = new RotoryKnob();
        internal RotoryKnob     delayKnob = new RotoryKnob();

        internal PushButton     filterHighPassButton = new PushButton();
        internal PushButton     filterLowPassButton = new PushButton();

        /// <summary>
        /// The low-pass states after Off. There is no art for them, so their images are drawn.
        /// </summary>
        private static readonly string[] lowPassTitles = { "4 kHz", "6 kHz", "8 kHz", "10 kHz" };

        private IContainer                  components;
        private StatusStrip                 ssMain;
        private ToolStripMenuItem           cmiCopy;
        private ToolStripMenuItem           cmiPaste;


        public OutputFxEditorForm(MainForm parent)
        {
            this.parent = parent;

            InitializeComponent();

            pbMain.MouseWheel += new MouseEventHandler(pbMain_MouseWheel);

            // As in the input editor: the filter art first, then the controls, which read
            // parent's bitmaps, pens and handlers.
            LoadBitmapResources();
            BuildHereticControls();
        }

        private void BuildHereticControls()
        {
            BuildKnobDefaults();

            eqFreqBaseKnob.Name = "Bass Freq";
            eqFreqBaseKnob.ItemString = "oeqfb";

            eqFreqMidKnob.Name = "Mid Freq";
            eqFreqMidKnob.ItemString = "oeqf1";

            eqFreqTrebleKnob.Name = "Treble Freq";
            eqFreqTrebleKnob.ItemString = "oeqft";

            eqFreqMetalCompKnob.Name = "Metal/Comp Freq";
            eqFreqMetalCompKnob.ItemString = "oeqfmc";

            eqGainBaseKnob.Name = "Bass Gain";
            eqGainBaseKnob.ItemString = "oeqb";

            eqGainMidKnob.Name = "Mid Gain";
            eqGainMidKnob.ItemString = "oeq1";

            eqGainTrebleKnob.Name = "Treble Gain";
            eqGainTrebleKnob.ItemString = "oeqt";

            eqGainMetalCompKnob.Name = "Metal/Comp Gain";
            eqGainMetalCompKnob.ItemString = "oeqmc";

            agcAmountKnob.Name = "AGC Range dB";
            // Held at 40 units per dB, so 0 to 800 covers Off (0) to 20.0 dB in 0.5 dB steps. The
            // device value is tenths of a dB in steps of 5: 240 shows "6.0" and sends 60.
            agcAmountKnob.SetRange(0, 20 * 20 * 2);
            agcAmountKnob.XlateToUserValue = (int ival) => { return (ival / 20 / 2.0).ToString("0.0"); };
            agcAmountKnob.XlateFromUserValue = AgcAmountFromUserValue;
            agcAmountKnob.XlateToDeviceValue = (int ival) => { return (ival / 20) * 5; };
            agcAmountKnob.XlateFromDeviceValue = AgcAmountFromDeviceValue;
            agcAmountKnob.ItemString = "oagcamt";

            agcHoldKnob.Name = "AGC Hold msec";
            // Held at 4 units per device step of 10 ms. The range 0 to 1000 maps to device 0 to
            // 250, shown as 0 to 2500 ms; 20 shows "50" and sends 5.
            agcHoldKnob.SetRange(0, 250 * 4);
            agcHoldKnob.XlateToUserValue = (int ival) => { return ((ival / 4) * 10).ToString(); };
            agcHoldKnob.XlateFromUserValue = AgcHoldFromUserValue;
            agcHoldKnob.XlateToDeviceValue = (int ival) => { return ival / 4; };
            agcHoldKnob.XlateFromDeviceValue = AgcHoldFromDeviceValue;
            agcHoldKnob.ItemString = "oagchld";

            agcRateKnob.Name = "AGC Rate dB/sec";
            // Held at 40 units per dB/s, so 20 to 1000 covers 0.5 to 25.0 dB/s in 0.5 steps. The
            // device value is tenths of a dB/s in steps of 5: 120 shows "3.0" and sends 30.
            agcRateKnob.SetRange(1 * 20, 25 * 20 * 2);
            agcRateKnob.XlateToUserValue = (int ival) => { return (ival / 20 / 2.0).ToString("0.0"); };
            agcRateKnob.XlateFromUserValue = AgcRateFromUserValue;
            agcRateKnob.XlateToDeviceValue = (int ival) => { return (ival / 20) * 5; };
            agcRateKnob.XlateFromDeviceValue = AgcRateFromDeviceValue;
            agcRateKnob.ItemString = "oagcrate";

            delayKnob.Name = "Delay msec";
            // Held at 4 units per ms, so 0 to 1000 covers 0 to 250 ms. The device value is in ms:
            // 40 shows "10" and sends 10.
            delayKnob.SetRange(0, 250 * 4);
            delayKnob.XlateToUserValue = (int ival) => { return (ival / 4).ToString(); };
            delayKnob.XlateFromUserValue = OutputDelayFromUserValue;
            delayKnob.XlateToDeviceValue = (int ival) => { return ival / 4; };
            delayKnob.XlateFromDeviceValue = OutputDelayFromDeviceValue;
            delayKnob.ItemString = "odly";

            // The filter values are indexes into the image list, sent to the amp as they are.
            filterHighPassButton.Name = "High-pass Filter";
            filterHighPassButton.AddImage(fxHiPassOffBmp);
            filterHighPassButton.AddImage(fxHiPassFreq1Bmp);
            filterHighPassButton.AddImage(fxHiPassFreq2Bmp);
            filterHighPassButton.AddImage(fxHiPassFreq3Bmp);
            filterHighPassButton.AddImage(fxHiPassFreq4Bmp);
            filterHighPassButton.AddTile("Off");
            filterHighPassButton.AddTile("31 Hz");
            filterHighPassButton.AddTile("62 Hz");
            filterHighPassButton.AddTile("125 Hz");
            filterHighPassButton.AddTile("500 Hz");
            filterHighPassButton.ItemString = "ohpf";
            filterHighPassButton.InternalValue = 0;
            filterHighPassButton.SetRange(0, 4);
            filterHighPassButton.AdjustType = ControlAdjustType.Toggle;
            filterHighPassButton.ValueChangeEvent += parent.ControlValueChanged;
            filterHighPassButton.ValueChangeEvent += parent.AmpSavePending;

            filterLowPassButton.Name = "Low-pass Filter";
            filterLowPassButton.AddImage(fxHiPassOffBmp);
            filterLowPassButton.AddTile("Off");
            foreach (string title in lowPassTitles)
            {
                filterLowPassButton.AddImage(DrawFilterBitmap(fxHiPassFreq1Bmp, title));
                filterLowPassButton.AddTile(title);
            }
            filterLowPassButton.ItemString = "olpf";
            filterLowPassButton.InternalValue = 0;
            filterLowPassButton.SetRange(0, lowPassTitles.Length);
            filterLowPassButton.AdjustType = ControlAdjustType.Toggle;
            filterLowPassButton.ValueChangeEvent += parent.ControlValueChanged;
            filterLowPassButton.ValueChangeEvent += parent.AmpSavePending;


            partition.parent = parent;
            partition.BgColor = parent.matrixBgBrush;
            partition.Location = new Point(0, 0);
            partition.Size = new Size(1340, 1100);

            // The band columns sit under the Bass, Mid, Treble and Metal/Comp labels, the two EQ
            // rows beside Hz (y 320) and dB (y 520). The AGC divider falls at 620.
            int EqY = 320;
            partition.AddControl(eqFreqBaseKnob, 320, EqY);
            partition.AddControl(eqFreqMidKnob, 520, EqY);
            partition.AddControl(eqFreqTrebleKnob, 715, EqY);
            partition.AddControl(eqFreqMetalCompKnob, 920, EqY);
            EqY += 200;

            partition.AddControl(eqGainBaseKnob, 320, EqY);
            partition.AddControl(eqGainMidKnob, 520, EqY);
            partition.AddControl(eqGainTrebleKnob, 715, EqY);
            partition.AddControl(eqGainMetalCompKnob, 920, EqY);

            partition.AgcSepY = EqY + 100;

            // Xspan also becomes AgcKnobSpacing, which places the Hold and Rate labels. Range has
            // its Off and Max labels at the ends of its scale.
            int Xspan = 200;
            int AgcY = partition.AgcSepY + 320;
            partition.AddControl(agcAmountKnob, 320, AgcY);
            partition.AddControl(agcHoldKnob, 320 + Xspan, AgcY);
            partition.AddControl(agcRateKnob, 320 + Xspan * 2, AgcY);

            // The right column: each filter button above its label, and the delay under the
            // Output Delay title, whose divider lines up with the AGC one.
            partition.AddControl(filterHighPassButton, 1180, 190);
            partition.AddControl(filterLowPassButton, 1180, 333);
            partition.OutputSepY = partition.AgcSepY;
            partition.AddControl(delayKnob, 1180, AgcY);

            partition.RightColumnX = 1040;
            partition.AgcKnobSpacing = Xspan;
            partition.Visible = true;
            partition.RenderRequestEvent += parent.RenderRequest;

            boundary = Rectangle.Union(boundary, partition.Boundary);
        }

        /// <summary>
        /// A filter image for a state without art: the template's frame and face with the title
        /// in white capitals, like the art's own.
        /// </summary>
        private static Bitmap DrawFilterBitmap(Bitmap template, string title)
        {
            Bitmap bmp = new Bitmap(template);
            Rectangle face = new Rectangle(0, 0, bmp.Width, bmp.Height);
            face.Inflate(-bmp.Width / 20, -bmp.Height / 10);
            Color faceColor = template.GetPixel(face.Left, face.Top);
            string text = title.ToUpper();

            using (Graphics gdi = Graphics.FromImage(bmp))
            using (Brush faceBrush = new SolidBrush(faceColor))
            using (StringFormat format = new StringFormat())
            {
                gdi.FillRectangle(faceBrush, face);
                format.Alignment = StringAlignment.Center;
                format.LineAlignment = StringAlignment.Center;

                // The art's capitals are about 0.4 of the image height; shrink to fit the face.
                float size = bmp.Height * 0.55f;
                Font font = new Font("Arial", size, FontStyle.Bold, GraphicsUnit.Pixel);
                while (gdi.MeasureString(text, font).Width > face.Width && size > 8f)
                {
                    font.Dispose();
                    size -= 2f;
                    font = new Font("Arial", size, FontStyle.Bold, GraphicsUnit.Pixel);
                }
                gdi.DrawString(text, font, Brushes.White, face, format);
                font.Dispose();
            }
            return bmp;
        }

        #region "Interface event handling"

        private void OutputFxEditorForm_Load(object sender, EventArgs e)
        {
            // Paste is offered only when the copy buffer holds output FX settings.
            cmiPaste.Enabled = parent.fxCopyBuffType == MainForm.eFxCopyBuffType.Output;

            FitToCanvas();
        }

        /// <summary>
        /// Shows the controls of the sections OutputFxPartiion draws for the current channel.
        /// </summary>
        private void ShowSections()
        {
            bool loopOutput = parent.outputChannelType[currentFxIndex] == MainForm.eOutputChannelTypes.Loop;
            bool dl210 = parent.appState.AmpModel == AppState.eAmpModel.DL210 || parent.appState.AmpModel == AppState.eAmpModel.DL210_20;

            partition.currentFxIndex = currentFxIndex;
            // On DL210 models mode button 2 is Speaker, which drives output 1 as a speaker; every
            // other mode drives loops.
            partition.LoopMode = parent.mainModeButtons[2].InternalValue != 1;

            // The same conditions as the partition's labels: on DL210 models AGC and Metal/Comp
            // need loop mode or output 2 (output 4 for Metal/Comp on a line output).
            bool agc = loopOutput && (!dl210 || partition.LoopMode || currentFxIndex == 1);
            bool metalComp = !dl210 || partition.LoopMode || currentFxIndex == (loopOutput ? 1 : 3);

            eqFreqMetalCompKnob.Visible = metalComp;
            eqGainMetalCompKnob.Visible = metalComp;
            agcAmountKnob.Visible = agc;
            agcHoldKnob.Visible = agc;
            agcRateKnob.Visible = agc;
            filterHighPassButton.Visible = loopOutput;
            filterLowPassButton.Visible = loopOutput;
            delayKnob.Visible = loopOutput;
        }

        internal void LoadControlValues(object sender, AmpState.FxControlValues[] fxCtrlVals)
        {
            AmpState.FxControlValues fxCtrlVal = null;

            // As in the input editor: a mixer-control sender selects its channel and retargets
            // every control to it; any other sender loads the copy buffer into the current one.
            if (sender is MixerControl)
            {
                MixerControl mc = sender as MixerControl;

                currentFxIndex = mc.Index;

                RetargetControls();
                ShowSections();
                fxCtrlVal = fxCtrlVals[mc.Index];
            }
            else // Copy buffer value
            {
                fxCtrlVal = parent.fxCopyBuffer;
            }

            MainForm.suppressOutgoingCommMessages++;
            eqFreqBaseKnob.InternalValue = fxCtrlVal.eqFreqBase;
            eqFreqMidKnob.InternalValue = fxCtrlVal.eqFreqMid1;
            eqFreqTrebleKnob.InternalValue = fxCtrlVal.eqFreqTreble;
            eqFreqMetalCompKnob.InternalValue = fxCtrlVal.eqFreqMetalComp;

            eqGainBaseKnob.InternalValue = fxCtrlVal.eqGainBase;
            eqGainMidKnob.InternalValue = fxCtrlVal.eqGainMid1;
            eqGainTrebleKnob.InternalValue = fxCtrlVal.eqGainTreble;
            eqGainMetalCompKnob.InternalValue = fxCtrlVal.eqGainMetalComp;

            agcAmountKnob.InternalValue = fxCtrlVal.agcAmount;
            agcHoldKnob.InternalValue = fxCtrlVal.agcHold;
            agcRateKnob.InternalValue = fxCtrlVal.agcRate;

            filterHighPassButton.InternalValue = fxCtrlVal.outHpFilter;
            filterLowPassButton.InternalValue = fxCtrlVal.outLpFilter;
            delayKnob.InternalValue = fxCtrlVal.delay;
            MainForm.suppressOutgoingCommMessages--;
        }

        internal void SaveControlValues(object sender, AmpState.FxControlValues[] fxCtrlVals)
        {
            AmpState.FxControlValues fxCtrlVal = null;

            // The sender's Index entry, or the copy buffer for any other sender.
            if (sender is MixerControl)
            {
                fxCtrlVal = fxCtrlVals[((MixerControl)sender).Index];
            }
            else // Copy buffer value
            {
                fxCtrlVal = parent.fxCopyBuffer;
            }

            fxCtrlVal.eqFreqBase = eqFreqBaseKnob.InternalValue;
            fxCtrlVal.eqFreqMid1 = eqFreqMidKnob.InternalValue;
            fxCtrlVal.eqFreqTreble = eqFreqTrebleKnob.InternalValue;
            fxCtrlVal.eqFreqMetalComp = eqFreqMetalCompKnob.InternalValue;

            fxCtrlVal.eqGainBase = eqGainBaseKnob.InternalValue;
            fxCtrlVal.eqGainMid1 = eqGainMidKnob.InternalValue;
            fxCtrlVal.eqGainTreble = eqGainTrebleKnob.InternalValue;
            fxCtrlVal.eqGainMetalComp = eqGainMetalCompKnob.InternalValue;

            fxCtrlVal.agcAmount = agcAmountKnob.InternalValue;
            fxCtrlVal.agcHold = agcHoldKnob.InternalValue;
            fxCtrlVal.agcRate = agcRateKnob.InternalValue;

            fxCtrlVal.outHpFilter = filterHighPassButton.InternalValue;
            fxCtrlVal.outLpFilter = filterLowPassButton.InternalValue;
            fxCtrlVal.delay = delayKnob.InternalValue;
        }

        private void OutputFxEditorForm_VisibleChanged(object sender, EventArgs e)
        {
            if (Visible == false)
                return;

            pbMain.Invalidate();
        }

        private void cmiCopy_Click(object sender, EventArgs e)
        {
            // The menu item is not a MixerControl, so this writes the copy buffer.
            SaveControlValues(sender, parent.ampState.outputFxControls);
            parent.fxCopyBuffType = MainForm.eFxCopyBuffType.Output;
            cmiPaste.Enabled = true;
        }

        private void cmiPaste_Click(object sender, EventArgs e)
        {
            if (parent.fxCopyBuffType != MainForm.eFxCopyBuffType.Output)
                return;

            // Load the copy buffer into the shown channel, send it all and keep it in ampState.
            LoadControlValues(sender, parent.ampState.outputFxControls);
            SendAllValues();
            SaveControlValues(eqFreqBaseKnob, parent.ampState.outputFxControls);
        }

        #endregion

        #region Handle xlating mixer control user to device values

        // The Metal/Comp band uses the EQ scales: a table frequency in Hz and tenths of a dB.
        internal int EqFreqMcFromDeviceValue(int ival)
        {
            return EqFreqFromDeviceValue(ival);
        }

        internal int EqGainMcFromDeviceValue(int ival)
        {
            return EqGainFromDeviceValue(ival);
        }

        private int AgcAmountFromUserValue(string uval)
        {
            double dval;

            try
            {
                dval = Convert.ToDouble(uval);
            }
            catch (Exception)
            {
                throw (new Exception("Valid range is 0 to 20"));
            }
            // Rounds to the nearest 0.5 dB: "6.3" gives 260, shown as 6.5.
            return (int)(dval * 2.0 + 0.5) * 20;
        }

        internal int AgcAmountFromDeviceValue(int ival)
        {
            // This inverts (ival / 20) * 5: device 60 gives 240.
            return ival * 4;
        }

        private int AgcHoldFromUserValue(string uval)
        {
            int ival;

            try
            {
                ival = Convert.ToInt32(uval);
            }
            catch (Exception)
            {
                throw (new Exception("Valid range is 0 to 2500"));
            }
            // Rounds to the nearest 10 ms step: "105" gives 44, shown as 110.
            return ((ival + 5) / 10) * 4;
        }

        internal int AgcHoldFromDeviceValue(int ival)
        {
            // This inverts ival / 4: device 5 gives 20.
            return ival * 4;
        }

        private int AgcRateFromUserValue(string uval)
        {
            double dval;

            try
            {
                dval = Convert.ToDouble(uval);
            }
            catch (Exception)
            {
                throw (new Exception("Valid range is 0.5 to 25"));
            }
            // Rounds to the nearest 0.5 dB/s: "3.2" gives 120, shown as 3.0.
            return (int)(dval * 2.0 + 0.5) * 20;
        }

        internal int AgcRateFromDeviceValue(int ival)
        {
            // This inverts (ival / 20) * 5: device 30 gives 120.
            return ival * 4;
        }

        private int OutputDelayFromUserValue(string uval)
        {
            int ival;

            try
            {
                ival = Convert.ToInt32(uval);
            }
            catch (Exception)
            {
                throw (new Exception("Valid range is 0 to 250"));
            }
            return ival * 4;
        }

        internal int OutputDelayFromDeviceValue(int ival)
        {
            // This inverts ival / 4: device 10 gives 40.
            return ival * 4;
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

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OutputFxEditorForm));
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
            this.pbMain.Size = new System.Drawing.Size(519, 426);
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
            this.ssMain.Location = new System.Drawing.Point(0, 429);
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
            // OutputFxEditorForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(519, 453);
            this.Controls.Add(this.ssMain);
            this.Controls.Add(this.pbMain);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimizeBox = false;
            this.Name = "OutputFxEditorForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "FxEditorForm";
            this.Load += new System.EventHandler(this.OutputFxEditorForm_Load);
            this.VisibleChanged += new System.EventHandler(this.OutputFxEditorForm_VisibleChanged);
            ((System.ComponentModel.ISupportInitialize)(this.pbMain)).EndInit();
            this.ssMain.ResumeLayout(false);
            this.ssMain.PerformLayout();
            this.contextMenu.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
