/*
 * Builds and drives the mixer window's drawn controls and polls an amplifier link. Embedded
 * bitmaps are loaded first, then BuildHereticControls creates per-channel arrays of knobs and
 * buttons that reuse those bitmaps and wire their value events to shared handlers such as
 * ControlValueChanged and AmpSavePending. Redraws go through RenderRequest, which invalidates
 * whichever editor form is visible or else the main canvas, and pbMain_Paint, which renders the
 * canvas partitions in two layer passes while holding a mutex. Two timers send amp query commands,
 * and ampStatus turns stored loop status, test and impedance fields into a two-line status text.
 */
namespace FenviVio
{
    using Microsoft.Win32;
    using DigiLoop.Properties;
    using MixerControls;
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Imaging;
    using System.IO;
    using System.IO.Ports;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    using Extensions;

    public partial class MainForm : Form
    {
        /// <summary>
        /// Converts one hexadecimal digit to its value for either letter case, and returns -1
        /// instead of throwing for any other character, so callers must check for a negative
        /// result. For example 'b' gives ('b' - 'a') + 10 = 11, 'F' gives 15, and 'g' gives -1.
        /// </summary>
        internal static int HexToInt(char c)
        {
            if ((c >= '0') && (c <= '9'))
            {
                return (c - '0');
            }
            else if ((c >= 'a') && (c <= 'f'))
            {
                return ((c - 'a') + 10);
            }
            else if ((c >= 'A') && (c <= 'F'))
            {
                return ((c - 'A') + 10);
            }
            return -1;
        }

        /// <summary>
        /// Creates the cursor and every bitmap that the control builders attach, so it has to run
        /// before BuildHereticControls; BuildInputKnobs reads inputKnobBmp.Width and would fail on
        /// a null bitmap. Each name must match a manifest resource exactly, including case. A
        /// missing resource makes GetManifestResourceStream return null and the Bitmap or Cursor
        /// constructor throw, which leaves every later field in this method unassigned.
        /// </summary>
        private void LoadEmbeddedResources()
        {
            // Custom Mouse Cursors
            this.panCursor = new System.Windows.Forms.Cursor(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("DigiLoop.Resources.PanCursor.cur"));

            // Loop Level Knobs
            this.inputKnobBmp = new Bitmap(this.GetType().Assembly.GetManifestResourceStream("DigiLoop.Resources.SilverDial.bmp"));

            // Input 48V & Type Buttons
            this.v48OnBmp = new Bitmap(this.GetType().Assembly.GetManifestResourceStream("DigiLoop.Resources.48VOn.bmp"));
            this.v48OffBmp = new Bitmap(this.GetType().Assembly.GetManifestResourceStream("DigiLoop.Resources.48VOff.bmp"));
            this.inputTypeAesBmp = new Bitmap(this.GetType().Assembly.GetManifestResourceStream("DigiLoop.Resources.AES.bmp"));
            this.inputTypeDanteBmp = new Bitmap(this.GetType().Assembly.GetManifestResourceStream("DigiLoop.Resources.Dante.bmp"));
            this.inputTypeLineBmp = new Bitmap(this.GetType().Assembly.GetManifestResourceStream("DigiLoop.Resources.Line.bmp"));
            this.inputTypeMicBmp = new Bitmap(this.GetType().Assembly.GetManifestResourceStream("DigiLoop.Resources.Mic.bmp"));

            // Input Trim Button
            this.trimOnBmp = new Bitmap(this.GetType().Assembly.GetManifestResourceStream("DigiLoop.Resources.TrimOn.bmp"));
            this.trimOffBmp = new Bitmap(this.GetType().Assembly.GetManifestResourceStream("DigiLoop.Resources.TrimOff.bmp"));

            // Input Mute & Solo Buttons
            this.muteOnBmp = new Bitmap(this.GetType().Assembly.GetManifestResourceStream("DigiLoop.Resources.MuteOn.bmp"));
            this.muteOffBmp = new Bitmap(this.GetType().Assembly.GetManifestResourceStream("DigiLoop.Resources.MuteOff.bmp"));
            this.soloOnBmp = new Bitmap(this.GetType().Assembly.GetManifestResourceStream("DigiLoop.Resources.SoloButtonOn.bmp"));
            this.soloOffBmp = new Bitmap(this.GetType().Assembly.GetManifestResourceStream("DigiLoop.Resources.SoloButtonOff.bmp"));

            // Input & Output Fx Buttons
            this.fxOnBmp = new Bitmap(this.GetType().Assembly.GetManifestResourceStream("DigiLoop.Resources.FxOn.bmp"));
            this.fxOffBmp = new Bitmap(this.GetType().Assembly.GetManifestResourceStream("DigiLoop.Resources.FxOff.bmp"));

            // Input Fader
            this.inputFaderBmp = new Bitmap(this.GetType().Assembly.GetManifestResourceStream("DigiLoop.Resources.InputFader.bmp"));
            this.inputFaderKnobOffBmp = new Bitmap(this.GetType().Assembly.GetManifestResourceStream("DigiLoop.Resources.InputFaderKnobOff.bmp"));
            this.inputFaderKnobOnBmp = new Bitmap(this.GetType().Assembly.GetManifestResourceStream("DigiLoop.Resources.InputFaderKnobOn.bmp"));

            // Input VU Bars
            this.inputVuOnBmp = new Bitmap(this.GetType().Assembly.GetManifestResourceStream("DigiLoop.Resources.InputVuOn.bmp"));
            this.inputVuOffBmp = new Bitmap(this.GetType().Assembly.GetManifestResourceStream("DigiLoop.Resources.InputVuOff.bmp"));

            // Input Priority Buttons
            this.inputPriorityOnBmp = new Bitmap(this.GetType().Assembly.GetManifestResourceStream("DigiLoop.Resources.PriorityOn.bmp"));
            this.inputPriorityOffBmp = new Bitmap(this.GetType().Assembly.GetManifestResourceStream("DigiLoop.Resources.PriorityOff.bmp"));

            // Input Stereo Buttons
            this.inputStereoOnBmp = new Bitmap(this.GetType().Assembly.GetManifestResourceStream("DigiLoop.Resources.InputStereoButtonOn.bmp"));
            this.inputStereoOffBmp = new Bitmap(this.GetType().Assembly.GetManifestResourceStream("DigiLoop.Resources.InputStereoButtonOff.bmp"));

            // Output Fader
            this.outputFaderBmp = new Bitmap(this.GetType().Assembly.GetManifestResourceStream("DigiLoop.Resources.OutputFader.bmp"));
            this.outputFaderKnobOffBmp = new Bitmap(this.GetType().Assembly.GetManifestResourceStream("DigiLoop.Resources.OutputFaderKnobOff.bmp"));
            this.outputFaderKnobOnBmp = new Bitmap(this.GetType().Assembly.GetManifestResourceStream("DigiLoop.Resources.OutputFaderKnobOn.bmp"));

            // Output VU Bars
            this.outputVuOnBmp = new Bitmap(this.GetType().Assembly.GetManifestResourceStream("DigiLoop.Resources.OutputVuOn.bmp"));
            this.outputVuOffBmp = new Bitmap(this.GetType().Assembly.GetManifestResourceStream("DigiLoop.Resources.OutputVuOff.bmp"));

            // Output Stereo Buttons
            this.outputStereoOnBmp = new Bitmap(this.GetType().Assembly.GetManifestResourceStream("DigiLoop.Resources.OutputStereoButtonOn.bmp"));
            this.outputStereoOffBmp = new Bitmap(this.GetType().Assembly.GetManifestResourceStream("DigiLoop.Resources.OutputStereoButtonOff.bmp"));

            // Main Mode Buttons
            this.logoBmp = new Bitmap(this.GetType().Assembly.GetManifestResourceStream("DigiLoop.Resources.PSLogo1.bmp"));
            this.mainDualLoopOnBmp = new Bitmap(this.GetType().Assembly.GetManifestResourceStream("DigiLoop.Resources.DualLoopOn.bmp"));
            this.mainDualLoopOffBmp = new Bitmap(this.GetType().Assembly.GetManifestResourceStream("DigiLoop.Resources.DualLoopOff.bmp"));
            this.mainPhasedArrayOnBmp = new Bitmap(this.GetType().Assembly.GetManifestResourceStream("DigiLoop.Resources.PhasedArrayOn.bmp"));
            this.mainPhasedArrayOffBmp = new Bitmap(this.GetType().Assembly.GetManifestResourceStream("DigiLoop.Resources.PhasedArrayOff.bmp"));
            this.mainSpeakersOnBmp = new Bitmap(this.GetType().Assembly.GetManifestResourceStream("DigiLoop.Resources.SpeakerOn.bmp"));
            this.mainSpeakersOffBmp = new Bitmap(this.GetType().Assembly.GetManifestResourceStream("DigiLoop.Resources.SpeakerOff.bmp"));
            this.mainSingleLoopOnBmp = new Bitmap(this.GetType().Assembly.GetManifestResourceStream("DigiLoop.Resources.SingleLoopOn.bmp"));
            this.mainSingleLoopOffBmp = new Bitmap(this.GetType().Assembly.GetManifestResourceStream("DigiLoop.Resources.SingleLoopOff.bmp"));

            // Main Screen VU Bars
            this.mainVuABmp = new Bitmap(GetType().Assembly.GetManifestResourceStream("DigiLoop.Resources.MainVuA.bmp"));
            this.mainVuBBmp = new Bitmap(GetType().Assembly.GetManifestResourceStream("DigiLoop.Resources.MainVuB.bmp"));
            this.mainVuCenterBmp = new Bitmap(GetType().Assembly.GetManifestResourceStream("DigiLoop.Resources.MainVuCenter.bmp"));
            this.mainVuBottomBmp = new Bitmap(GetType().Assembly.GetManifestResourceStream("DigiLoop.Resources.MainVuBottom.bmp"));

            // Amps Connect State Bmp
            this.ampConnectedState = new Bitmap(GetType().Assembly.GetManifestResourceStream("DigiLoop.Resources.AmpConnectState.bmp"));
        }

        /// <summary>
        /// Creates all control arrays, sized from InputChannelCount and OutputChannelCount.
        /// BuildMainControls and BuildColumns run last, after every per-channel array has been
        /// created.
        /// </summary>
        internal void BuildHereticControls()
        {
            BuildInputKnobs(this.InputChannelCount, this.OutputChannelCount);
            BuildInput48VButtons(this.InputChannelCount);
            BuildInputTypeButtons(this.InputChannelCount);
            BuildInputTrimButtons(this.InputChannelCount);
            BuildInputMuteButtons(this.InputChannelCount);
            BuildInputSoloButtons(this.InputChannelCount);
            BuildInputFxButtons(this.InputChannelCount);
            BuildInputFaders(this.InputChannelCount);
            BuildInputVuMeters(this.InputChannelCount);
            BuildInputPhyNames(this.InputChannelCount);
            // Stereo buttons are built per channel pair, so the count is halved by integer
            // division: 8 inputs give 4 buttons, and an odd count such as 7 gives 3, which leaves
            // the last channel outside any pair.
            BuildInputStereoButtons(this.InputChannelCount / 2);
            BuildInputPriorityButtons(this.InputChannelCount);
            BuildOutputFaders(this.OutputChannelCount);
            BuildOutputVuMeters(this.OutputChannelCount);
            BuildOutputPhyNames(this.OutputChannelCount);
            BuildOutputMuteButtons(this.OutputChannelCount);
            BuildOutputSoloButtons(this.OutputChannelCount);
            BuildOutputFxButtons(this.OutputChannelCount);
            BuildInputOutputUserNames(this.InputChannelCount, this.OutputChannelCount);
            BuildOutputStereoButtons(this.OutputChannelCount / 2);
            BuildMainControls();
            BuildColumns(this.InputChannelCount, this.OutputChannelCount);
        }

        /// <summary>
        /// Enables or disables the controls of one input strip: its knob in every output column,
        /// plus its 48V, type, trim, mute, FX, fader and user-name controls. Solo, VU, stereo and
        /// priority controls keep their state. The arrays must already be built, and channelIndex
        /// must be below InputChannelCount or the indexing throws.
        /// </summary>
        private void InputChannelControl(int channelIndex, bool Enable)
        {
            for (int output = 0; output < OutputChannelCount; output++)
            { // Each control for a specific input channel
                inputKnobs[channelIndex, output].Enabled = Enable;
            }
            input48vButtons[channelIndex].Enabled = Enable;
            inputTypeButtons[channelIndex].Enabled = Enable;
            inputTrimButtons[channelIndex].Enabled = Enable;
            inputMuteButtons[channelIndex].Enabled = Enable;
            inputFxButtons[channelIndex].Enabled = Enable;
            inputFaders[channelIndex].Enabled = Enable;
            inputUserNames[channelIndex].Enabled = Enable;
        }

        /// <summary>
        /// Invalidates exactly one surface. It picks the first visible form in this order: output
        /// FX editor, input FX editor, calibration, priority, input trim. It falls back to the main
        /// canvas only when none of them is visible. invalidRect is in logical canvas units, and
        /// each target converts it with its own LogicalToClient mapping before invalidating its
        /// pbMain.
        /// </summary>
        internal void RenderRequest(Rectangle invalidRect)
        {
            // Invalidate a section of the canvas which is outdated
            if ((outputFxEditor != null) && outputFxEditor.Visible)
            { // Route to output fx editor
                outputFxEditor.pbMain.Invoke(c => { c.Invalidate(outputFxEditor.LogicalToClient(invalidRect)); });
            }
            else if ((inputFxEditor != null) && inputFxEditor.Visible)
            { // Route to input fx editor
                inputFxEditor.pbMain.Invoke(c => { c.Invalidate(inputFxEditor.LogicalToClient(invalidRect)); });
            }
            else if ((calibrationForm != null) && calibrationForm.Visible)
            { // Route to calibration form
                calibrationForm.pbMain.Invoke(c => { c.Invalidate(calibrationForm.LogicalToClient(invalidRect)); });
            }
            else if ((priorityForm != null) && priorityForm.Visible)
            { // Route to priority form
                priorityForm.pbMain.Invoke(c => { c.Invalidate(priorityForm.LogicalToClient(invalidRect)); });
            }
            else if ((inputTrimEditor != null) && inputTrimEditor.Visible)
            { // Route to input trim editor
                inputTrimEditor.pbMain.Invoke(c => { c.Invalidate(inputTrimEditor.LogicalToClient(invalidRect)); });
            }
            else
            {
                pbMain.Invoke(c => { c.Invalidate(LogicalToClient(invalidRect)); });
            }
        }

        internal void SetStatusLabel(string itemName, string text, Color bgColor)
        {
            int index = 0;
            // A linear search compares each item's Name with itemName; if nothing matches, the
            // method returns without changing anything.
            while ((index < ssMain.Items.Count) && (ssMain.Items[index].Name != itemName))
            {
                index++;
            }
            if (index >= ssMain.Items.Count)
            {
                return;
            }
            // Passing null text keeps the item's current text, so a caller can change only the
            // colour.
            if (text != null)
            {
                ssMain.Invoke(ss => { ss.Items[index].Text = text; });
            }
            // Color.HotPink is used as a 'leave unchanged' value for the background, so that exact
            // colour can never be applied through this method. For example,
            // SetStatusLabel("stsTxMessage", "x", Color.HotPink) changes only the text.
            if (bgColor != Color.HotPink)
            {
                ssMain.Invoke(ss => { ss.Items[index].BackColor = bgColor; });
            }
        }

        private void pbMain_Paint(object sender, PaintEventArgs pe)
        {
            // The mutex is held across the whole paint, so the shared gdiMatrix and the partition
            // rendering are never used at the same time by other code that takes the same mutex.
            gdiMutex.WaitOne();
            // Translate and Scale are prepended by default in GDI+, so a logical point is scaled
            // first and then offset. With pageScale 0.5 and pageOffset (10, 20), logical (100,
            // 100) is drawn at (60, 70).
            gdiMatrix.Reset();
            gdiMatrix.Translate(appState.currentView.pageOffset.X, appState.currentView.pageOffset.Y);
            gdiMatrix.Scale(appState.currentView.pageScale, appState.currentView.pageScale);
            pe.Graphics.Transform = gdiMatrix;
            pe.Graphics.SmoothingMode = appState.GraphicsQuality;
            // The clip rectangle arrives in client pixels and is mapped back into logical units,
            // so it matches the coordinate space of the transform set above.
            Rectangle canvasClip = ClientToLogical(pe.ClipRectangle);
            // Two full passes instead of one: every partition's layer-0 backing is drawn before
            // any layer-1 control. A neighbouring partition's backing therefore cannot paint over
            // a control that has already been drawn.
            foreach (MixerControls.CanvasPartition partition in this.partitionList)
            {
                // Layer 0: Draw backing sprites for a region
                partition.Render(pe.Graphics, canvasClip, 0);
            }
            foreach (MixerControls.CanvasPartition partition in this.partitionList)
            {
                // Layer 1: Draw controls for a region
                partition.Render(pe.Graphics, canvasClip, 1);
            }
            this.gdiMutex.ReleaseMutex();
        }

        private void pbMain_Resize(object sender, EventArgs e)
        {
            // After FitToCanvas, the whole picture box is invalidated rather than one rectangle,
            // so every part is painted again for the new size.
            FitToCanvas();
            pbMain.Invalidate();
        }

        /// <summary>
        /// Sends one loopcur request per tick; the first argument selects the loop number. DL205,
        /// and DL207 while mode button 2 reads 1, ask for loop 1. DL207 in any other mode asks for
        /// "12", and every other model sends an empty loop number. For DL207 the condition reads
        /// mainModeButtons[2], so that array must exist before this timer ticks.
        /// </summary>
        private void loopCurrentTimer_Tick(object sender, EventArgs e)
        {
            if (appState.AmpModel == AppState.eAmpModel.DL205
                || (appState.AmpModel == AppState.eAmpModel.DL207 && mainModeButtons[2].InternalValue == 1))
            { // XLR
                ampInterface.GetCommand("1", "loopcur");
            }
            else if (appState.AmpModel == AppState.eAmpModel.DL207)
            { // Speakon
                ampInterface.GetCommand("12", "loopcur"); // loop current back from both loops
            }
            else
            {
                ampInterface.GetCommand("", "loopcur"); // no loop number on this amp
            }
        }

        /// <summary>
        /// Polls the amp once per tick. Loop test requests repeat on every tick until
        /// LoopTestResultReceived becomes true. Impedance requests go out once, because
        /// ReadImpedanceValues is cleared after sending. Status and temperature queries go out on
        /// every tick. The catch block separates link failures from everything else.
        /// </summary>
        private void ampStatusTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                // Receive test results if not received yet
                if (LoopTestResultReceived == false)
                { // Speaker or Loop A First
                    // The test result is requested for output 1, and then for only the first later
                    // output whose type is Loop. Loop numbers are 1-based, so output index c is
                    // sent as c+1. DL205 never makes the second request.
                    ampInterface.GetCommand("1", LoopTestType);
                    if (appState.AmpModel != AppState.eAmpModel.DL205)
                    {
                        for (int c = 1; c < outputChannelCount; c++)
                        {
                            if (outputChannelType[c] == eOutputChannelTypes.Loop)
                            {
                                ampInterface.GetCommand((c + 1).ToString(), LoopTestType);
                                break;
                            }
                        }
                    }
                }

                // Receive magnitude values if requested
                if ((appState.AmpModel == AppState.eAmpModel.DL205) && ReadImpedanceValues && LoopTestResultReceived)
                { // Speaker or Loop A First
                    // Impedance is asked for only after test results have arrived; DL205 queries
                    // loop 1 alone.
                    ampInterface.GetCommand("1", "loopimp");
                    ReadImpedanceValues = false;
                }
                else if ((appState.AmpModel == AppState.eAmpModel.DL210_20 || appState.AmpModel == AppState.eAmpModel.DL207) && ReadImpedanceValues && LoopTestResultReceived)
                {
                    // DL207 always queries loop 1, while DL210_20 skips it when mode button 2
                    // reads 1. Then only the first Loop output after index 0 is queried, sent as
                    // c+1: a Loop output at index 2 gets the command for "3".
                    if (appState.AmpModel == AppState.eAmpModel.DL207 || mainModeButtons[2].InternalValue != 1)
                    { // Speaker or Loop A
                        ampInterface.GetCommand("1", "loopimp");
                    }
                    for (int c = 1; c < outputChannelCount; c++)
                    {
                        if (outputChannelType[c] == eOutputChannelTypes.Loop)
                        {
                            ampInterface.GetCommand((c + 1).ToString(), "loopimp");
                            break;
                        }
                    }
                    // Cleared once the requests are sent, so another impedance read needs
                    // ReadImpedanceValues set again. If no later output is a Loop, only loop 1, or
                    // nothing at all, was queried.
                    ReadImpedanceValues = false;
                }

                // Receive stacheck, amp status commands
                if (appState.AmpModel == AppState.eAmpModel.DL210 || appState.AmpModel == AppState.eAmpModel.DL210_20)
                {
                    // staamp goes only to DL210 and DL210_20. amp1, amp2, statempamp1 and
                    // statempcodec go to every model, and statempamp2 goes to every model except
                    // DL205.
                    ampInterface.GetCommand("", "staamp");
                }
                ampInterface.GetCommand("", "amp1");
                ampInterface.GetCommand("", "amp2");
                ampInterface.GetCommand("", "statempamp1");
                if (appState.AmpModel != AppState.eAmpModel.DL205)
                {
                    ampInterface.GetCommand("", "statempamp2");
                }
                ampInterface.GetCommand("", "statempcodec");
            }
            catch (Exception ex)
            {
                // Only an IOException is treated as a broken link: the status item turns red and
                // Amp_Disconnect runs, and the timer handler then returns normally.
                if (typeof(IOException).IsInstanceOfType(ex))
                {
                    SetStatusLabel("stsTxMessage", "Amp Interface Error", Color.FromArgb(255, 0, 0));
                    Amp_Disconnect();
                }
                else
                {
                    // Any other exception is written to the console with its type and message and
                    // then raised again to the timer's caller.
                    Console.WriteLine("Amp Interface Error - {0} : {1}", ex.GetType().ToString(), ex.Message);
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Builds the status text from cached loop status, test result and impedance fields,
        /// without sending anything to the amp. The first-line label depends on the model, and on
        /// mode button 2 for both DL210 models. The first matching case then wins, in this order:
        /// status 4 or 5 gives Error, test result 4 or 5 gives Test In Progress, test result 0
        /// gives Open, status 2 gives Warning, status 1 gives Power Save, then the model-specific
        /// warning checks run, and anything else is OK.
        /// </summary>
        private void ampStatus()
        {
            string loopAName = "Loop A: ";
            string loopBName = "";
            if (appState.AmpModel == AppState.eAmpModel.DL205)
            {
                loopAName = "Loop: ";
            }
            else if (appState.AmpModel == AppState.eAmpModel.DL207)
            {
                loopAName = "Loop A: ";
            }
            else if((appState.AmpModel == AppState.eAmpModel.DL210) || (appState.AmpModel == AppState.eAmpModel.DL210_20))
            {
                // On DL210 and DL210_20 the first line is labelled Speaker while mode button 2
                // reads 1, and Loop A otherwise.
                if(mainModeButtons[2].InternalValue == 1)
                { // XLR Mode
                    loopAName = "Speaker: ";
                }
                else
                { // Speakon Mode
                    loopAName = "Loop A: ";
                }
            }
            else
            {
                loopAName = "Loop A: ";
            }
            // Order matters here: an Error status hides a running test, and a test result of 0
            // reports Open even when the status alone would give Warning. For example, status 2
            // with test result 0 gives "Loop A: Open".
            if ((ampLoopAStatus == 4) || (ampLoopAStatus == 5))
            {
                loopAName += "Error";
            }
            else if ((ampLoopATestResult == 4) || (ampLoopATestResult == 5))
            {
                loopAName += "Test In Progress";
            }
            else if (ampLoopATestResult == 0)
            {
                loopAName += "Open";
            }
            else if (ampLoopAStatus == 2)
            {
                loopAName += "Warning";
            }
            else if (ampLoopAStatus == 1)
            {
                loopAName += "Power Save";
            }
            else if (((appState.AmpModel == AppState.eAmpModel.DL210) || (appState.AmpModel == AppState.eAmpModel.DL210_20)) && ((ampLoopStatus & 201326592) > 0))
            {
                loopAName += "Warning";
            }
            else if (((appState.AmpModel == AppState.eAmpModel.DL205) || (appState.AmpModel == AppState.eAmpModel.DL207)) && (ampLoopAStatus == 3))
            {
                loopAName += "Warning";
            }
            else
            {
                loopAName += "OK";
                // The impedance is appended only for DL205, DL207 and DL210_20, only when mode
                // button 2 is not 1, and only once a value has been received. The format gives one
                // decimal place followed by the literal unit text, so an impedance of 8 gives
                // "Loop A: OK Z=8.0 Ohms".
                if ((appState.AmpModel == AppState.eAmpModel.DL205) || (appState.AmpModel == AppState.eAmpModel.DL207) || (appState.AmpModel == AppState.eAmpModel.DL210_20))
                {
                    if((mainModeButtons[2].InternalValue != 1) && LoopAImpedanceReceived)
                    {
                        loopAName += string.Format(" Z={0:0.0 Ohms}", ampLoopAImpedance);
                    }
                }
            }
            // A second line is built for both DL210 models and for DL207 outside mode 1. Otherwise
            // loopBName stays empty and the text ends with a bare line break.
            if ((appState.AmpModel == AppState.eAmpModel.DL210_20) 
                || (appState.AmpModel == AppState.eAmpModel.DL210) 
                 || ((appState.AmpModel == AppState.eAmpModel.DL207) && (mainModeButtons[2].InternalValue != 1)))
            {
                loopBName = "Loop B: ";
                // Uses the same case order as Loop A, applied to the B status and test fields.
                if ((ampLoopBStatus == 4) || (ampLoopBStatus == 5))
                {
                    loopBName += "Error";
                }
                else if ((ampLoopBTestResult == 4) || (ampLoopBTestResult == 5))
                {
                    loopBName += "Test In Progress";
                }
                else if (ampLoopBTestResult == 0)
                {
                    loopBName += "Open";
                }
                else if (ampLoopBStatus == 2)
                {
                    loopBName += "Warning";
                }
                else if (ampLoopBStatus == 1)
                {
                    loopBName += "Power Save";
                }
                else if (((appState.AmpModel == AppState.eAmpModel.DL210) || (appState.AmpModel == AppState.eAmpModel.DL210_20)) && ((ampLoopStatus & 3072) > 0))
                {
                    loopBName += "Warning";
                }
                else if (((appState.AmpModel == AppState.eAmpModel.DL205) || (appState.AmpModel == AppState.eAmpModel.DL207)) && (ampLoopBStatus == 3))
                {
                    loopBName += "Warning";
                }
                else
                {
                    loopBName += "OK";
                    // Unlike Loop A, the Loop B impedance ignores the mode button. Of the models
                    // that reach this block, it is shown for DL210_20 and DL207 whenever a value
                    // has been received.
                    if(appState.AmpModel != AppState.eAmpModel.DL210)
                    {
                        if (LoopBImpedanceReceived)
                        {
                            loopBName += string.Format(" Z={0:0.0 Ohms}", ampLoopBImpedance);
                        }
                    }
                }
            }
            // The result is stored in Name rather than Text, with the two lines joined by CR LF.
            mainStatusMessages.Name = loopAName + "\r\n" + loopBName;
        }

        /// <summary>
        /// Fills an inputs-by-outputs grid with one level knob per input and output column, so 4
        /// inputs and 3 outputs give 12 knobs. The RotoryKnob font, brush and graticule settings
        /// are static, so each call resets them for all knobs. The three pens are single instances
        /// shared by every knob, so changing one pen later changes all knobs. outputChannelType
        /// needs at least outputCount entries, and inputKnobBmp must already be loaded.
        /// </summary>
        private void BuildInputKnobs(int inputCount, int outputCount)
        {
            // Set input knobs static values
            RotoryKnob.ReadoutFont = new Font("Arial", 22, FontStyle.Bold);
            RotoryKnob.ReadoutBrush = new SolidBrush(Color.White);
            RotoryKnob.ShowGraticule = true;
            RotoryKnob.SetGraticuleFactors(135, 45, (inputKnobBmp.Width / 2), 5);

            // Create knob object
            inputKnobs = new RotoryKnob[inputCount, outputCount];
            InputTickAdjustPen = new Pen(Color.FromArgb(255, 0, 0), 9);
            InputTickAdjustPen.StartCap = LineCap.Round;
            InputTickAdjustPen.EndCap = LineCap.Round;
            // The idle pen is a clone, so setting its colour to black leaves the red adjust pen
            // unchanged; both keep the 9-pixel width and the round caps.
            InputTickIdlePen = (Pen)InputTickAdjustPen.Clone();
            InputTickIdlePen.Color = Color.FromArgb(0, 0, 0);
            // The graticule colour is copied from appState when the knobs are built; changing
            // InputGraticuleColor afterwards does not recolour this pen.
            graticulePen = new Pen(appState.InputGraticuleColor, 5);
            graticulePen.StartCap = LineCap.Round;
            graticulePen.EndCap = LineCap.Round;
            for (int input = 0; input < inputCount; input++)
            { // Each control for a specific input channel
                for (int output = 0; output < outputCount; output++)
                {
                    RotoryKnob knob = new RotoryKnob();
                    // Index holds the output column, not the input. The input appears only in
                    // ItemString, as a 1-based uppercase hex number shared by all knobs in the
                    // row: input index 9 gives "oivolA" and index 15 gives "oivol10".
                    knob.Index = output;
                    // Amp connection properties
                    knob.ItemString = "oivol" + ((input + 1).ToString("X")); // +1 is for 1 based count, no further calc is ok
                    // Visual properties
                    knob.AddImage(inputKnobBmp);
                    knob.TickAdjustPen = InputTickAdjustPen;
                    knob.TickIdlePen = InputTickIdlePen;
                    knob.GraticulePen = graticulePen;
                    // Knob properties
                    knob.SetRange(0, 1000);
                    // Every knob starts at 0, the bottom of its 0..1000 range.
                    knob.InternalValue = 0;
                    knob.AdjustType = MixerControls.ControlAdjustType.Vertical;
                    knob.SetTick(RotoryKnob.eTickStyle.Triangle, 0.34f, 0.43f);
                    // Translations
                    knob.XlateToUserValue = IntDbFsToUserValue;
                    knob.XlateFromUserValue = UserValueToIntDbFS;
                    knob.XlateToDeviceValue = IntDbFsDeviceValue;
                    knob.XlateFromDeviceValue = DeviceValueToDb;
                    // Handlers run in subscription order, so ControlValueChanged sees a change
                    // before AmpSavePending does.
                    knob.ValueChangeEvent += ControlValueChanged;
                    knob.ValueChangeEvent += AmpSavePending;
                    knob.DoubleClickEvent += LaunchValueEntryForm;

                    // Default visibility for controls
                    if (outputChannelType[output] == MainForm.eOutputChannelTypes.Loop)
                    {
                        // Only knobs in Loop output columns start visible; the rest are built but
                        // hidden.
                        knob.Visible = true;
                    }
                    else
                    {
                        knob.Visible = false;
                    }

                    // Insert knob to associative array, assign to loop channel
                    inputKnobs[input, output] = knob;
                }
            }
        }

        /// <summary>
        /// Builds one hidden phantom-power toggle per input. All of them carry the same "iphantom"
        /// item string, and Index is what tells the channels apart. Images and tiles are added off
        /// first and on second, alongside a 0..1 range that starts at 0.
        /// </summary>
        private void BuildInput48VButtons(int inputCount)
        {
            input48vButtons = new PushButton[inputCount];
            for (int input = 0; input < inputCount; input++)
            { // Each control for a specific input channel
                PushButton button = new PushButton();
                button.Index = input;
                button.ItemString = "iphantom";
                // Load the graphic collections for each control
                button.AddImage(v48OffBmp);
                button.AddImage(v48OnBmp);
                button.AddTile("OFF");
                button.AddTile("ON");
                // Further set the control properties
                button.SetRange(0, 1);
                button.InternalValue = 0;
                button.AdjustType = MixerControls.ControlAdjustType.Toggle;
                button.ValueChangeEvent += ControlValueChanged;
                button.ValueChangeEvent += AmpSavePending;
                button.Visible = false;
                input48vButtons[input] = button;
            }
        }

        /// <summary>
        /// Labels and default value depend on the input type. Digital inputs get AES/Dante, start
        /// at 0 and are visible only on DL210. Mic inputs get MIC/LINE, start at 1 and are visible.
        /// Any other type gets no images or tiles and stays hidden. InputTypeValueChanged is
        /// subscribed first, so it runs before ControlValueChanged and AmpSavePending on each
        /// change.
        /// </summary>
        private void BuildInputTypeButtons(int inputCount)
        {
            inputTypeButtons = new PushButton[inputCount];
            for (int input = 0; input < inputCount; input++)
            { // Each control for a specific input channel
                PushButton button = new PushButton();
                button.Index = input;
                button.ItemString = "itype";
                button.SetRange(0, 1);
                if (inputChannelType[input] == MainForm.eInputChannelTypes.Digital)
                {
                    button.AddImage(inputTypeAesBmp);
                    button.AddImage(inputTypeDanteBmp);
                    button.AddTile("AES");
                    button.AddTile("Dante");
                    button.InternalValue = 0;
                    if (appState.AmpModel == AppState.eAmpModel.DL210)
                    {
                        button.Visible = true;
                    }
                    else
                    {
                        button.Visible = false;
                    }
                }
                else if (inputChannelType[input] == MainForm.eInputChannelTypes.Mic)
                {
                    button.AddImage(inputTypeMicBmp);
                    button.AddImage(inputTypeLineBmp);
                    button.AddTile("MIC");
                    button.AddTile("LINE");
                    button.InternalValue = 1;
                    button.Visible = true;
                }
                else
                {
                    button.Visible = false;
                }
                button.AdjustType = MixerControls.ControlAdjustType.Toggle;
                button.ValueChangeEvent += InputTypeValueChanged; // For the 210 AES / Dante switch
                button.ValueChangeEvent += ControlValueChanged;
                button.ValueChangeEvent += AmpSavePending;
                inputTypeButtons[input] = button;
            }
        }

        /// <summary>
        /// Trim buttons have no ItemString and no value-change handlers, so a toggle does not pass
        /// through ControlValueChanged or AmpSavePending; they only raise InputTrimButtonClicked. A
        /// single tile serves both states, and digital inputs hide the button.
        /// </summary>
        private void BuildInputTrimButtons(int inputCount)
        {
            inputTrimButtons = new PushButton[inputCount];
            for (int input = 0; input < inputCount; input++)
            {
                PushButton button = new PushButton();
                button.Index = input;
                button.AddImage(trimOffBmp);
                button.AddImage(trimOnBmp);
                button.AddTile("Trim");
                button.SetRange(0, 1);
                button.InternalValue = 0;
                button.AdjustType = MixerControls.ControlAdjustType.Toggle;
                button.ButtonClickEvent += InputTrimButtonClicked;
                // Trim editor is not available for AES / Dante ch
                if (inputChannelType[input] == MainForm.eInputChannelTypes.Digital)
                {
                    button.Visible = false;
                }
                else
                {
                    button.Visible = true;
                }
                inputTrimButtons[input] = button;
            }
        }

        /// <summary>
        /// Mute toggles report through "imute", with Index as the channel. They start unmuted, and
        /// every change also calls AmpSavePending.
        /// </summary>
        private void BuildInputMuteButtons(int inputCount)
        {
            inputMuteButtons = new PushButton[inputCount];
            for (int input = 0; input < inputCount; input++)
            {
                PushButton button = new PushButton();
                button.Index = input;
                button.ItemString = "imute";
                button.AddImage(muteOffBmp);
                button.AddImage(muteOnBmp);
                button.AddTile("OFF");
                button.AddTile("ON");
                button.SetRange(0, 1);
                button.InternalValue = 0;
                button.AdjustType = MixerControls.ControlAdjustType.Toggle;
                button.ValueChangeEvent += ControlValueChanged;
                button.ValueChangeEvent += AmpSavePending;
                inputMuteButtons[input] = button;
            }
        }

        /// <summary>
        /// Solo buttons carry no ItemString and use InputSoloValueChanged in place of
        /// ControlValueChanged, though each change still calls AmpSavePending.
        /// </summary>
        private void BuildInputSoloButtons(int inputCount)
        {
            inputSoloButtons = new PushButton[inputCount];
            for (int input = 0; input < inputCount; input++)
            {
                PushButton button = new PushButton();
                button.Index = input;
                button.AddImage(soloOffBmp);
                button.AddImage(soloOnBmp);
                button.AddTile("OFF");
                button.AddTile("ON");
                button.SetRange(0, 1);
                button.InternalValue = 0;
                button.AdjustType = MixerControls.ControlAdjustType.Toggle;
                button.ValueChangeEvent += InputSoloValueChanged;
                button.ValueChangeEvent += AmpSavePending;
                inputSoloButtons[input] = button;
            }
        }

        /// <summary>
        /// FX buttons are wired only to InputFxButtonClicked, with no value-change handlers. Every
        /// channel has the same ItemString "Input", so Index is the only per-channel value on the
        /// button.
        /// </summary>
        private void BuildInputFxButtons(int inputCount)
        {
            inputFxButtons = new PushButton[inputCount];
            for (int input = 0; input < inputCount; input++)
            {
                PushButton button = new PushButton();
                button.Index = input;
                button.ItemString = "Input";
                button.AddImage(fxOffBmp);
                button.AddImage(fxOnBmp);
                button.AddTile("FX");
                button.SetRange(0, 1);
                button.InternalValue = 0;
                button.AdjustType = MixerControls.ControlAdjustType.Toggle;
                button.ButtonClickEvent += InputFxButtonClicked;
                inputFxButtons[input] = button;
            }
        }
    }
}
