/*
 * Creates and configures every mixer control object the main form uses: input and output faders,
 * VU meters, name labels, stereo, priority, mute, solo and FX buttons, the main mode buttons, the
 * two main meters and the status label. Each builder fills one form-level array or field, gives
 * each control its index, images, range and starting value, and subscribes the form's handlers to
 * its events. Several builders depend on earlier ones. BuildInputPhyNames reads the first input
 * fader's and meter's Boundary and creates the shared labelBmp. The output name and user-name
 * builders then reuse that bitmap. Stereo buttons index into fader arrays that must already be
 * filled.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using MixerControls;

namespace FenviVio
{
    public partial class MainForm : Form
    {
        #region Input Faders
        /// <summary>
        /// Fills inputFaders with inputCount faders and links neighbouring pairs as stereo buddies.
        /// It must run before BuildInputVuMeters, which borrows the tick-line pen set here, and
        /// before BuildInputStereoButtons and BuildInputPhyNames, which read this array.
        /// </summary>
        private void BuildInputFaders(int inputCount)
        {
            // These settings are assigned through the type name, so one set of knob images, fonts,
            // pen and brush serves every InputFader. Each call replaces the whole set.
            InputFader.ButtonOffImage = inputFaderKnobOffBmp;
            InputFader.ButtonOnImage = inputFaderKnobOnBmp;
            InputFader.ReadoutFont = new Font("Arial", 20f, FontStyle.Bold);
            InputFader.IncrLinePen = new Pen(Color.FromArgb(160, 160, 160), 3.0f);
            InputFader.IncrLinePen.StartCap = LineCap.Round;
            InputFader.IncrLinePen.EndCap = LineCap.Round;
            InputFader.TextBrush = new SolidBrush(Color.FromArgb(160, 160, 160));
            InputFader.IncrLineFont = new Font("Arial", 12f);


            inputFaders = new InputFader[inputCount];

            for (int in_index = 0; in_index < inputCount; in_index++)
            {
                InputFader fader = new InputFader();
                fader.Index = in_index;
                fader.ItemString = "ivol";
                fader.AddImage(inputFaderBmp);
                // The four translators convert between the fader's internal 0..1000 position, the
                // user-facing value and the device value. The output faders use the same
                // delegates.
                fader.XlateToUserValue = IntDbFsToUserValue;
                fader.XlateFromUserValue = UserValueToIntDbFS;
                fader.XlateToDeviceValue = IntDbFsDeviceValue;
                fader.XlateFromDeviceValue = DeviceValueToDb;
                // With the range 0..1000, the start position is (int)(0.750f * 1000f) = 750, three
                // quarters of the travel.
                fader.SetRange(0, 1000);
                fader.InternalValue = (int)(0.750f * 1000f);
                // Each value change goes to ControlValueChanged and to AmpSavePending, which are
                // attached in that order. A double-click opens the value entry form.
                fader.ValueChangeEvent += new MixerControl.dValueChange(ControlValueChanged);
                fader.ValueChangeEvent += new MixerControl.dValueChange(AmpSavePending);
                fader.DoubleClickEvent += new MixerControl.dDoubleClick(LaunchValueEntryForm);

                inputFaders[in_index] = fader;
            }

            // Links faders in pairs (0,1), (2,3) and so on, starting from the odd index. With an
            // odd inputCount such as 5, the loop visits 1 and 3 only, so fader 4 keeps no
            // StereoBuddy.
            for (int in_index = 1; in_index < inputCount; in_index += 2)
            {
                inputFaders[in_index - 1].StereoBuddy = inputFaders[in_index];
                inputFaders[in_index].StereoBuddy = inputFaders[in_index - 1];
            }
        }

        /// <summary>
        /// Fills inputVuMeters with one meter per input, starting at 0 on a 0..1000 scale. The
        /// shared VuMeter settings here are also set through the type name, so they apply to every
        /// meter.
        /// </summary>
        private void BuildInputVuMeters(int inputCount)
        {
            VuMeter.Parent = this;
            // Reuses the pen created in BuildInputFaders. If this method ran first, it would copy
            // whatever InputFader.IncrLinePen held at that moment.
            VuMeter.IncrLinesPen = InputFader.IncrLinePen;
            VuMeter.DarkRedBrush = new SolidBrush(Color.FromArgb(80, 0, 0));
            VuMeter.DarkYellowBrush = new SolidBrush(Color.FromArgb(128, 128, 0));
            VuMeter.DarkGreenBrush = new SolidBrush(Color.FromArgb(0, 64, 0));
            InputVuMeter.TextBrush = new SolidBrush(Color.FromArgb(160, 160, 160));
            InputVuMeter.IncrLineFont = new Font("Arial", 12f);
            inputVuMeters = new InputVuMeter[inputCount];

            for (int in_index = 0; in_index < inputCount; in_index++)
            {
                InputVuMeter meter = new InputVuMeter();
                meter.Index = in_index;

                // The off image is added before the on image, the same order the buttons use for
                // their two states.
                meter.AddImage(inputVuOffBmp);
                meter.AddImage(inputVuOnBmp);

                meter.SetRange(0, 1000);
                meter.InternalValue = 0;

                // Only user-value and from-device translators are set. No to-device translator is
                // assigned, so the meter takes readings but does not map its value back toward the
                // device.
                meter.XlateToUserValue = IntDbFsToUserValue;
                meter.XlateFromUserValue = UserValueToIntDbFS;
                meter.XlateFromDeviceValue = DeviceValueToVu;

                // The clip threshold is given as a string rather than an internal position.
                // AutoReset is the clipping behaviour chosen for all input meters.
                meter.ClipThreshold = "0";
                meter.ClippingBehavior = VuMeter.eClipping.AutoReset;

                inputVuMeters[in_index] = meter;

            }
        }

        /// <summary>
        /// Builds the fixed physical-channel labels under the inputs. It indexes inputFaders[0] and
        /// inputVuMeters[0], so both arrays must exist and hold at least one control. It also
        /// creates labelBmp, which later label builders reuse.
        /// </summary>
        private void BuildInputPhyNames(int inputCount)
        {

            Pen borderPen = new Pen(Color.LightGray, 3f);
            // The label width spans one fader plus one meter, minus 3 pixels, at a height of 60.
            // For example, a 100-pixel fader and a 40-pixel meter give a 137 x 60 bitmap.
            labelBmp = new Bitmap(inputFaders[0].Boundary.Width + inputVuMeters[0].Boundary.Width - 3, 60);
            SolidBrush textBrush = new SolidBrush(Color.Gray);

            inputPhyNames = new MixerLabel[inputCount];

            for (int in_index = 0; in_index < inputCount; in_index++)
            {
                MixerLabel label = new MixerLabel();
                label.Index = in_index;

                // One pen and one brush object are shared by every label in this set instead of
                // one per label.
                label.BorderPen = borderPen;
                label.TextBrush = textBrush;
                label.TextFont = labelFontSm;

                label.AddImage(labelBmp);

                label.SetRange(0, 1);
                label.InternalValue = 0;

                // defaultInputNames must hold at least inputCount entries, or this indexing
                // throws.
                label.Name = defaultInputNames[in_index];

                inputPhyNames[in_index] = label;
            }
        }

        /// <summary>
        /// Builds one stereo toggle per input pair, wired to the faders built earlier. pairCount
        /// must not exceed inputCount / 2, because button i reads fader 2*i+1. Eight inputs allow
        /// at most 4 pairs.
        /// </summary>
        private void BuildInputStereoButtons(int pairCount)
        {
            inputStereoButtons = new StereoButton[pairCount];

            for (int in_index = 0; in_index < pairCount; in_index++)
            {
                StereoButton button = new StereoButton();
                button.Index = in_index;

                button.AddImage(inputStereoOffBmp);
                button.AddImage(inputStereoOnBmp);

                button.SetRange(0, 1);
                button.InternalValue = 0;

                button.AdjustType = ControlAdjustType.Toggle;

                // The name shows the 1-based channel pair. For in_index 2 it is "Input 5/6".
                button.Name = "Input " + ((in_index * 2) + 1).ToString() + "/" + ((in_index * 2) + 2).ToString();

                // Each stereo button links faders 2*i and 2*i+1, so index 3 uses faders 6 and 7.
                button.LeftFader = inputFaders[(in_index * 2)];
                button.RightFader = inputFaders[(in_index * 2) + 1];

                // Stereo buttons report clicks through ButtonClickEvent. They do not use
                // ValueChangeEvent, so they neither call ControlValueChanged nor mark a pending
                // save here.
                button.ButtonClickEvent += new MixerControl.dButtonClick(InputStereoButtonClicked);

                inputStereoButtons[in_index] = button;
            }
        }

        /// <summary>
        /// Priority toggles are created disabled and with no event handlers, so clicking them has
        /// no effect until they are enabled and wired elsewhere.
        /// </summary>
        private void BuildInputPriorityButtons(int inputCount)
        {
            inputPriorityButtons = new PushButton[inputCount];

            for (int in_index = 0; in_index < inputCount; in_index++)
            {
                PushButton button = new PushButton();
                button.Index = in_index;

                button.AddImage(inputPriorityOffBmp);
                button.AddImage(inputPriorityOnBmp);

                button.SetRange(0, 1);
                button.InternalValue = 0;

                button.AdjustType = ControlAdjustType.Toggle;

                button.Name = "InputPriority " + in_index.ToString();

                button.Enabled = false;

                inputPriorityButtons[in_index] = button;
            }
        }
        #endregion

        #region Output Faders
        /// <summary>
        /// Builds the output faders on the same pattern as the inputs, with their own shared knob
        /// images and readout font. outputChannelType must hold at least outputCount entries,
        /// because each fader's visibility is taken from it.
        /// </summary>
        private void BuildOutputFaders(int outputCount)
        {
            OutputFader.ButtonOffImage = outputFaderKnobOffBmp;
            OutputFader.ButtonOnImage = outputFaderKnobOnBmp;
            OutputFader.ReadoutFont = new Font("Arial", 20f, FontStyle.Bold);

            outputFaders = new OutputFader[outputCount];

            for (int out_index = 0; out_index < outputCount; out_index++)
            {
                OutputFader fader = new OutputFader();
                fader.Index = out_index;
                fader.ItemString = "ovol";
                fader.AddImage(outputFaderBmp);
                fader.XlateToUserValue = IntDbFsToUserValue;
                fader.XlateFromUserValue = UserValueToIntDbFS;
                fader.XlateToDeviceValue = IntDbFsDeviceValue;
                fader.XlateFromDeviceValue = DeviceValueToDb;
                fader.SetRange(0, 1000);
                fader.InternalValue = (int)(0.750f * 1000f);
                fader.ValueChangeEvent += new MixerControl.dValueChange(ControlValueChanged);
                fader.ValueChangeEvent += new MixerControl.dValueChange(AmpSavePending);
                fader.DoubleClickEvent += new MixerControl.dDoubleClick(LaunchValueEntryForm);

                // Outputs whose channel type is Disabled are still created and stored, only
                // hidden, so array indexes stay aligned with channel numbers.
                if (outputChannelType[out_index] != eOutputChannelTypes.Disabled)
                    fader.Visible = true;
                else
                    fader.Visible = false;

                outputFaders[out_index] = fader;

            }

            // Pairs outputs (0,1), (2,3) and so on as stereo buddies, the same way as the inputs.
            for (int out_index = 1; out_index < outputCount; out_index += 2)
            {
                outputFaders[out_index - 1].StereoBuddy = outputFaders[out_index];
                outputFaders[out_index].StereoBuddy = outputFaders[out_index - 1];
            }
        }

        /// <summary>
        /// Output meters match the input meters in range, translators and clipping, and also follow
        /// the Disabled visibility rule.
        /// </summary>
        private void BuildOutputVuMeters(int outputCount)
        {
            outputVuMeters = new OutputVuMeter[outputCount];

            for (int out_index = 0; out_index < outputCount; out_index++)
            {
                OutputVuMeter meter = new OutputVuMeter();
                meter.Index = out_index;

                meter.AddImage(outputVuOffBmp);
                meter.AddImage(outputVuOnBmp);

                meter.SetRange(0, 1000);
                meter.InternalValue = 0;

                meter.XlateToUserValue = IntDbFsToUserValue;
                meter.XlateFromUserValue = UserValueToIntDbFS;
                meter.XlateFromDeviceValue = DeviceValueToVu;

                meter.ClipThreshold = "0";
                meter.ClippingBehavior = VuMeter.eClipping.AutoReset;

                if (outputChannelType[out_index] != eOutputChannelTypes.Disabled)
                    meter.Visible = true;
                else
                    meter.Visible = false;

                outputVuMeters[out_index] = meter;
            }
        }

        /// <summary>
        /// Builds the output mute toggles. Their value 0 or 1 selects the "OFF" or "ON" tile, and
        /// they share the "omute" item string.
        /// </summary>
        private void BuildOutputMuteButtons(int outputCount)
        {
            outputMuteButtons = new PushButton[outputCount];

            for (int out_index = 0; out_index < outputCount; out_index++)
            {
                PushButton button = new PushButton();
                button.Index = out_index;
                button.ItemString = "omute";

                button.AddImage(muteOffBmp);
                button.AddImage(muteOnBmp);

                button.AddTile("OFF");
                button.AddTile("ON");

                button.SetRange(0, 1);
                button.InternalValue = 0;

                button.AdjustType = ControlAdjustType.Toggle;

                // OutputMuteValueChanged is attached first, followed by the generic
                // ControlValueChanged and AmpSavePending handlers.
                button.ValueChangeEvent += OutputMuteValueChanged;
                button.ValueChangeEvent += new MixerControl.dValueChange(ControlValueChanged);
                button.ValueChangeEvent += new MixerControl.dValueChange(AmpSavePending);

                if (outputChannelType[out_index] != eOutputChannelTypes.Disabled)
                    button.Visible = true;
                else
                    button.Visible = false;

                outputMuteButtons[out_index] = button;
            }
        }

        /// <summary>
        /// Solo toggles get no item string. Only OutputSoloValueChanged and AmpSavePending are
        /// attached, not ControlValueChanged, and no Disabled visibility rule is applied to them.
        /// </summary>
        private void BuildOutputSoloButtons(int outputCount)
        {
            outputSoloButtons = new PushButton[outputCount];

            for (int out_index = 0; out_index < outputCount; out_index++)
            {
                PushButton button = new PushButton();
                button.Index = out_index;

                button.AddImage(soloOffBmp);
                button.AddImage(soloOnBmp);

                button.AddTile("OFF");
                button.AddTile("ON");

                button.SetRange(0, 1);
                button.InternalValue = 0;

                button.AdjustType = ControlAdjustType.Toggle;

                button.ValueChangeEvent += OutputSoloValueChanged;
                button.ValueChangeEvent += new MixerControl.dValueChange(AmpSavePending);

                outputSoloButtons[out_index] = button;

            }
        }

        /// <summary>
        /// FX toggles carry the item string "Output" and a single "FX" tile. Clicks go through
        /// ButtonClickEvent to OutputFxButtonClicked rather than through a value change.
        /// </summary>
        private void BuildOutputFxButtons(int outputCount)
        {
            outputFxButtons = new PushButton[outputCount];

            for (int out_index = 0; out_index < outputCount; out_index++)
            {
                PushButton button = new PushButton();
                button.Index = out_index;
                button.ItemString = "Output";

                button.AddImage(fxOffBmp);
                button.AddImage(fxOnBmp);

                button.AddTile("FX");

                button.SetRange(0, 1);
                button.InternalValue = 0;

                button.AdjustType = ControlAdjustType.Toggle;

                button.ButtonClickEvent += new MixerControl.dButtonClick(OutputFxButtonClicked);

                if (outputChannelType[out_index] != eOutputChannelTypes.Disabled)
                    button.Visible = true;
                else
                    button.Visible = false;

                outputFxButtons[out_index] = button;

            }
        }

        /// <summary>
        /// Builds the physical output labels with the labelBmp created by BuildInputPhyNames, so
        /// that method must run first. It also reads inputFaders[0] and inputVuMeters[0] when
        /// sizing the slave-mode label.
        /// </summary>
        private void BuildOutputPhyNames(int outputCount)
        {
            outputPhyNames = new MixerLabel[outputCount];

            SolidBrush textBrush = new SolidBrush(Color.Black);

            Pen borderPen = new Pen(Color.LightGray, 3f);

            for (int out_index = 0; out_index < outputCount; out_index++)
            {
                MixerLabel label = new MixerLabel();
                label.Index = out_index;
                label.BorderPen = borderPen;
                label.TextBrush = textBrush;
                label.TextFont = labelFontSm;

                label.AddImage(labelBmp);

                label.SetRange(0, 1);
                label.InternalValue = 0;

                // defaultOutputNames must hold at least outputCount entries.
                label.Name = defaultOutputNames[out_index];

                outputPhyNames[out_index] = label;

                //add extra name for slave mode message
                if (out_index > 0 && outputChannelType[out_index] == eOutputChannelTypes.Loop)
                {
                    // For each Loop-type output after the first, a separate hidden label reading
                    // "Slave to Loop A" is built and stored in outputSlaveMessage, not in
                    // outputPhyNames. If several outputs qualify, each one replaces the previous
                    // label, so the last wins.
                    label = new MixerLabel();
                    label.Index = 0;
                    label.BorderPen = borderPen;
                    label.TextBrush = textBrush;
                    label.TextFont = labelFontSm;

                    // This label gets its own bitmap of the same size as labelBmp instead of
                    // sharing the common one.
                    Bitmap tmpBmp = new Bitmap(inputFaders[0].Boundary.Width + inputVuMeters[0].Boundary.Width - 3, 60);

                    label.AddImage(tmpBmp);

                    label.SetRange(0, 1);
                    label.InternalValue = 0;

                    label.Name = "Slave to Loop A";
                    label.Visible = false;

                    outputSlaveMessage = label;
                }
            }
        }

        /// <summary>
        /// Output stereo toggles use TopFader and BottomFader where the input buttons use LeftFader
        /// and RightFader. pairCount must not exceed outputCount / 2.
        /// </summary>
        private void BuildOutputStereoButtons(int pairCount)
        {
            outputStereoButtons = new StereoButton[pairCount];

            for (int out_index = 0; out_index < pairCount; out_index++)
            {
                StereoButton button = new StereoButton();
                button.Index = out_index;

                button.AddImage(outputStereoOffBmp);
                button.AddImage(outputStereoOnBmp);

                button.SetRange(0, 1);
                button.InternalValue = 0;

                button.AdjustType = ControlAdjustType.Toggle;

                // For out_index 0 the name is "Output 1/2".
                button.Name = "Output " + ((out_index * 2) + 1).ToString() + "/" + ((out_index * 2) + 2).ToString();

                // Same pairing as the input stereo buttons: button i takes faders 2*i and 2*i+1.
                button.TopFader = outputFaders[(out_index * 2)];
                button.BottomFader = outputFaders[(out_index * 2) + 1];

                button.ButtonClickEvent += new MixerControl.dButtonClick(OutputStereoButtonClicked);

                outputStereoButtons[out_index] = button;
            }
        }
        #endregion

        /// <summary>
        /// Builds the editable user-name labels for all inputs and outputs. Input names use
        /// light-grey text and border, output names use black. Every label draws on the shared
        /// labelBmp, so BuildInputPhyNames must have run first.
        /// </summary>
        private void BuildInputOutputUserNames(int inputCount, int outputCount)
        {
            inputUserNames = new MixerLabel[inputCount];
            outputUserNames = new MixerLabel[outputCount];

            SolidBrush digiColor = new SolidBrush(Color.LightGray);
            SolidBrush ampColor = new SolidBrush(Color.Black);

            Pen digiPen = new Pen(Color.LightGray, 5f);

            for (int in_index = 0; in_index < inputCount; in_index++)
            {
                MixerLabel label = new MixerLabel();
                label.Index = in_index;
                label.ItemString = "iname";
                label.BorderPen = digiPen;
                label.TextFont = labelFontLg;
                label.TextBrush = digiColor;

                label.AddImage(labelBmp);

                label.HasBorder = true;
                label.SetRange(0, 1);
                label.InternalValue = 0;

                // Name changes and clicks go to separate input and output handlers. The ItemString
                // "iname" or "oname" tells which list a label belongs to.
                label.NameChangeEvent += new MixerControl.dNameChange(InputNameChanged);
                label.ButtonClickEvent += new MixerControl.dButtonClick(InputNameClicked);
                

                inputUserNames[in_index] = label;
            }

            Pen ampPen = new Pen(Color.Black, 5f);

            for (int out_index = 0; out_index < outputCount; out_index++)
            {
                MixerLabel label = new MixerLabel();
                label.Index = out_index;
                label.ItemString = "oname";
                label.BorderPen = ampPen;
                label.TextFont = labelFontLg;
                label.TextBrush = ampColor;

                label.AddImage(labelBmp);

                // Only outputs that are not Disabled get a border. Disabled outputs keep the
                // label's default HasBorder value.
                if (outputChannelType[out_index] != eOutputChannelTypes.Disabled)
                    label.HasBorder = true;

                label.SetRange(0, 1);
                label.InternalValue = 0;

                label.NameChangeEvent += new MixerControl.dNameChange(OutputNameChanged);
                label.ButtonClickEvent += new MixerControl.dButtonClick(OutputNameClicked);

                outputUserNames[out_index] = label;
            }

            // Default names are assigned only after every label in both arrays has been created
            // and has its handlers attached.
            for (int in_index = 0; in_index < inputCount; in_index++)
                inputUserNames[in_index].Name = defaultInputNames[in_index];

            for (int out_index = 0; out_index < outputCount; out_index++)
                outputUserNames[out_index].Name = defaultOutputNames[out_index];
        }

        /// <summary>
        /// Builds the three main mode toggles, the two main meters and the status label. The exact
        /// set and which of them are visible depend on appState.AmpModel.
        /// </summary>
        private void BuildMainControls()
        {
            // The array always has three slots. All three buttons share the "loopmode" item string
            // and the MainModeChanged and AmpSavePending handlers.
            mainModeButtons = new PushButton[3];

            PushButton button = new PushButton();
            button.Index = 0;

            button.AddImage(mainDualLoopOffBmp);
            button.AddImage(mainDualLoopOnBmp);

            button.AddTile("OFF");
            button.AddTile("ON");

            button.SetRange(0, 1);
            button.AdjustType = ControlAdjustType.Toggle;
            button.ItemString = "loopmode";
            // Dual Loop is the only mode button that starts on (1). The others start at 0.
            button.InternalValue = 1;
            button.Name = "Dual Loop";
            button.ValueChangeEvent += new MixerControl.dValueChange(MainModeChanged);
            button.ValueChangeEvent += new MixerControl.dValueChange(AmpSavePending);

            // On the DL250 model the Dual Loop, Phased Array and Single Loop buttons and the B
            // meter are all hidden.
            if (appState.AmpModel == AppState.eAmpModel.DL250)
                button.Visible = false;
            else
                button.Visible = true;

            mainModeButtons[0] = button;


            button = new PushButton();
            button.Index = 1;

            button.AddImage(mainPhasedArrayOffBmp);
            button.AddImage(mainPhasedArrayOnBmp);

            button.AddTile("OFF");
            button.AddTile("ON");

            button.SetRange(0, 1);
            button.AdjustType = ControlAdjustType.Toggle;
            button.ItemString = "loopmode";
            button.InternalValue = 0;
            button.Name = "Phased Array";
            button.ValueChangeEvent += new MixerControl.dValueChange(MainModeChanged);
            button.ValueChangeEvent += new MixerControl.dValueChange(AmpSavePending);

            if (appState.AmpModel == AppState.eAmpModel.DL250)
                button.Visible = false;
            else
                button.Visible = true;

            mainModeButtons[1] = button;


            // The third slot depends on the model. DL210 and DL210_20 get an always-visible
            // "Speaker" button, and every other model gets "Single Loop".
            if (appState.AmpModel == AppState.eAmpModel.DL210 || appState.AmpModel == AppState.eAmpModel.DL210_20)
            {
                button = new PushButton();
                button.Index = 2;

                button.AddImage(mainSpeakersOffBmp);
                button.AddImage(mainSpeakersOnBmp);

                button.AddTile("OFF");
                button.AddTile("ON");

                button.SetRange(0, 1);
                button.AdjustType = ControlAdjustType.Toggle;
                button.ItemString = "loopmode";
                button.InternalValue = 0;
                button.Name = "Speaker";
                button.ValueChangeEvent += new MixerControl.dValueChange(MainModeChanged);
                button.ValueChangeEvent += new MixerControl.dValueChange(AmpSavePending);

                button.Visible = true;

                mainModeButtons[2] = button;
            }
            else
            {
                button = new PushButton();
                button.Index = 2;

                button.AddImage(mainSingleLoopOffBmp);
                button.AddImage(mainSingleLoopOnBmp);

                button.AddTile("OFF");
                button.AddTile("ON");

                button.SetRange(0, 1);
                button.AdjustType = ControlAdjustType.Toggle;
                button.ItemString = "loopmode";
                button.InternalValue = 0;
                button.Name = "Single Loop";
                button.ValueChangeEvent += new MixerControl.dValueChange(MainModeChanged);
                button.ValueChangeEvent += new MixerControl.dValueChange(AmpSavePending);

                if (appState.AmpModel == AppState.eAmpModel.DL250)
                    button.Visible = false;
                else
                    button.Visible = true;

                mainModeButtons[2] = button;
            }


            // Main meter A has an internal range of 0..24, one step per bar, with its own
            // translators for user and device values.
            mainVuA = new MainVuMeter();
            mainVuA.Index = 0;

            mainVuA.AddImage(mainVuABmp);
            mainVuA.AddImage(mainVuABmp);

            mainVuA.SetRange(0, 24);
            mainVuA.InternalValue = 0;

            mainVuA.XlateToUserValue = MainVuInternalToUserValue;
            mainVuA.XlateFromUserValue = UserValueToMainVuInternal;
            mainVuA.XlateFromDeviceValue = DeviceValueToMainVuInternal;

            mainVuA.NumOfBars = 24;
            // The red, yellow and clip thresholds are strings, like the channel meters' clip
            // threshold. Yellow is negative while red and clip are positive.
            mainVuA.RedThreshold = "6";
            mainVuA.YellowThreshold = "-15";
            mainVuA.ClipThreshold = "12";


            // Meter B is configured like meter A except for its bitmap and a vertical offset of
            // -12. It is hidden on the DL250 model.
            mainVuB = new MainVuMeter();
            mainVuB.Index = 0;

            mainVuB.AddImage(mainVuBBmp);
            mainVuB.AddImage(mainVuBBmp);

            mainVuB.SetRange(0, 24);
            mainVuB.InternalValue = 0;

            mainVuB.XlateToUserValue = MainVuInternalToUserValue;
            mainVuB.XlateFromUserValue = UserValueToMainVuInternal;
            mainVuB.XlateFromDeviceValue = DeviceValueToMainVuInternal;

            mainVuB.NumOfBars = 24;
            mainVuB.RedThreshold = "6";
            mainVuB.YellowThreshold = "-15";
            mainVuB.ClipThreshold = "12";

            mainVuB.Yoffset = -12;

            if (appState.AmpModel == AppState.eAmpModel.DL250)
                mainVuB.Visible = false;
            else
                mainVuB.Visible = true;

            SolidBrush statusBrush = new SolidBrush(Color.Black);

            Pen borderPen = new Pen(Color.LightGray, 5f);

            // The status label's border is drawn with the black 5-pixel pen assigned here.
            borderPen = new Pen(Color.Black, 5f);

            // The status label uses its own 500 x 120 bitmap rather than the shared labelBmp.
            Bitmap tmpBitmap = new Bitmap(500, 120);

            mainStatusMessages = new MixerLabel();
            mainStatusMessages.Index = 0;
            mainStatusMessages.ItemString = "status";
            mainStatusMessages.BorderPen = borderPen;
            mainStatusMessages.TextFont = labelFontLg;
            mainStatusMessages.TextBrush = statusBrush;
            mainStatusMessages.AddImage(tmpBitmap);
            mainStatusMessages.HasBorder = true;
            mainStatusMessages.SetRange(0, 1);
            mainStatusMessages.InternalValue = 0;
            // The status label starts with an empty name. Clicks on it go to ampStatusClicked.
            mainStatusMessages.Name = "";

            mainStatusMessages.ButtonClickEvent += ampStatusClicked;
        }
    }
}
