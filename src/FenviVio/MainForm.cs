/*
 * MainForm is the mixer's main window, and it connects an amplifier to a canvas of mixer controls.
 * The constructor runs in a fixed order: it loads the saved app state, sizes the channel arrays
 * for the amp model, starts the receive task, creates the amp interface, loads resources, builds
 * the controls and editor forms, and may then auto-connect. Incoming text lines go through
 * RxMessageParser, which splits them into RxMessage records and queues them under a lock, then
 * signals an AutoResetEvent. A background task drains that queue, folds VU reports into per-batch
 * peak arrays, and passes the other messages to ProcessRxMessage. On closing, the form stops the
 * timers, disposes the interface, closes the VU meters and waits for the task to end.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using MixerControls;

namespace FenviVio
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// The constructor appends the amp model to this prefix to form the window title.
        /// </summary>
        internal const string APP_TITLEBAR_TEXT = "Digi Loop Mixer";

        /// <summary>
        /// The constructor passes this to MixerControl.PixelsPerInch, so every mixer control shares
        /// one scale.
        /// </summary>
        internal const int PPI = 160;
        internal const int COLUMN_MARGIN = 40;
        /// <summary>
        /// SetupChannels chooses one of these input and output count pairs by amp model; DL107 and
        /// DL207 share the same counts but differ in their output types.
        /// </summary>
        internal const int DL107_INPUT_COUNT = 5;
        internal const int DL107_OUTPUT_COUNT = 3;
        internal const int DL207_INPUT_COUNT = 5;
        internal const int DL207_OUTPUT_COUNT = 3;
        internal const int DL210_INPUT_COUNT = 7;
        internal const int DL210_OUTPUT_COUNT = 4;

        /// <summary>
        /// This is created and loaded first in the constructor, and its AmpModel decides the
        /// channel layout, the title text and whether the form auto-connects.
        /// </summary>
        internal AppState appState;

        private string ampModelResponse;
        public string AmpModelResponse 
        { 
            get
            {
                return ampModelResponse;
            }

            set
            {
                ampModelResponse = value;
            }

        }

        /// <summary>
        /// This stays 0 until SetupChannels runs; the public property only reads it.
        /// </summary>
        internal int inputChannelCount = 0;
        public int InputChannelCount 
        { 
            get
            {
                return inputChannelCount;
            }
        }

        /// <summary>
        /// Like inputChannelCount, SetupChannels sets this, and it also sets the length of
        /// outputChannelType.
        /// </summary>
        internal int outputChannelCount = 0;
        public int OutputChannelCount
        {
            get
            {
                return outputChannelCount;
            }
        }

        internal AmpState ampState;
        internal uint ampLoopStatus = 0;
        internal uint ampLoopAStatus = 0;
        internal uint ampLoopBStatus = 0;
        internal int ampLoopATestResult = 3;
        internal int ampLoopBTestResult = 3;
        internal bool LoopTestResultReceived = false;

        internal int amp1Temperature = 0;
        internal int amp2Temperature = 0;
        internal int ampTemperature = 0;
        internal double ampLoopAImpedance = 0;
        internal double ampLoopBImpedance = 0;
        internal bool ReadImpedanceValues = false;
        internal bool LoopAImpedanceReceived = false;
        internal bool LoopBImpedanceReceived = false;
        internal string LoopTestType = "looptest";


        /// <summary>
        /// SetupChannels fills inputChannelType with one entry per physical input, indexed by
        /// channel number, in the same order as defaultInputNames.
        /// </summary>
        internal enum eInputChannelTypes { Mic, V70_100, Line, Digital }
        internal eInputChannelTypes[] inputChannelType;
        internal enum eOutputChannelTypes { Disabled, Loop, Line }
        /// <summary>
        /// In the DL107 layout, output 1 is Disabled and has an empty default name, so index 1
        /// still exists but carries no signal type.
        /// </summary>
        internal eOutputChannelTypes[] outputChannelType;

        internal InputFxEditorForm inputFxEditor;
        internal OutputFxEditorForm outputFxEditor;
        internal CalibrationForm calibrationForm;
        internal PriorityForm priorityForm;
        internal InputTrimForm inputTrimEditor;

        /*** Mouse handling ***/
        private enum eMouseState { Up, Dn, Drag };
        private eMouseState mouseState = eMouseState.Up;

        Point lastClientMouseLocation;

        private Rectangle boundary = Rectangle.Empty;

        private List<CanvasPartition> partitionList = new List<CanvasPartition>();

        private string userPreset1 = "User Preset #1";
        private string userPreset2 = "User Preset #2";
        private string userPreset3 = "User Preset #3";
        private string userPreset4 = "User Preset #4";

        /* Default Input/Ouput Channel Names */
        string[] defaultInputNames;
        /// <summary>
        /// SetupChannels assigns these arrays together with the type arrays, so default names and
        /// types share the same channel indexes.
        /// </summary>
        string[] defaultOutputNames;
        /// <summary>
        /// This is "Speaker" only in the DL210 layout; DL107 and DL207 set it to an empty string.
        /// </summary>
        string defaultOutputNamesAlt;

        internal Brush matrixBgBrush;
        private Brush outputBgBrush;
        private Font labelFontSm = new Font("Arial", 20, FontStyle.Bold);
        private Font labelFontLg = new Font("Arial", 24, FontStyle.Bold);

        /// <summary>
        /// This is a fixed dark grey brush for stereo partitions; unlike the pens above, it is
        /// created at construction time.
        /// </summary>
        private Brush stereoPartitionBgBrush = new SolidBrush(Color.FromArgb(51, 51, 51));

        internal Pen InputTickAdjustPen;
        internal Pen InputTickIdlePen;
        internal Pen graticulePen;

        // GDI only
        private System.Drawing.Drawing2D.Matrix gdiMatrix = new System.Drawing.Drawing2D.Matrix(1, 0, 0, 1, 0, 0);
        internal System.Threading.Mutex gdiMutex = new System.Threading.Mutex();

        /// <summary>
        /// These control arrays are public so the editor forms built with a reference to this form
        /// can reach them.
        /// </summary>
        public MixerControls.RotoryKnob[,] inputKnobs;
        public MixerControls.PushButton[] input48vButtons;
        public MixerControls.PushButton[] inputTypeButtons;
        public MixerControls.PushButton[] inputTrimButtons;
        public MixerControls.PushButton[] inputMuteButtons;
        public MixerControls.PushButton[] inputSoloButtons;
        public MixerControls.PushButton[] inputFxButtons;
        public MixerControls.InputFader[] inputFaders;
        public MixerControls.InputVuMeter[] inputVuMeters;
        public MixerControls.MixerLabel[] inputPhyNames;
        public MixerControls.MixerLabel[] inputUserNames;
        public MixerControls.StereoButton[] inputStereoButtons;
        public MixerControls.PushButton[] inputPriorityButtons;

        public MixerControls.OutputFader[] outputFaders;
        public MixerControls.OutputVuMeter[] outputVuMeters;
        public MixerControls.MixerLabel[] outputPhyNames;
        public MixerControls.MixerLabel outputSlaveMessage;
        public MixerControls.MixerLabel[] outputUserNames;
        public MixerControls.PushButton[] outputMuteButtons;
        public MixerControls.PushButton[] outputSoloButtons;
        public MixerControls.PushButton[] outputFxButtons;
        public MixerControls.StereoButton[] outputStereoButtons;

        public MixerControls.PushButton[] mainModeButtons;
        public MixerControls.MainVuMeter mainVuA;
        public MixerControls.MainVuMeter mainVuB;
        public MixerControls.MixerLabel mainStatusMessages;

        internal Bitmap inputKnobBmp;
        private Bitmap v48OnBmp, v48OffBmp;
        private Bitmap inputTypeAesBmp, inputTypeDanteBmp, inputTypeLineBmp, inputTypeMicBmp;
        private Bitmap trimOnBmp, trimOffBmp;

        private Bitmap muteOnBmp, muteOffBmp;
        private Bitmap soloOnBmp, soloOffBmp;
        private Bitmap fxOnBmp, fxOffBmp;
        private Bitmap inputFaderBmp, inputFaderKnobOffBmp, inputFaderKnobOnBmp;
        private Bitmap inputVuOnBmp, inputVuOffBmp;
        private Bitmap inputPriorityOnBmp, inputPriorityOffBmp;
        private Bitmap inputStereoOnBmp, inputStereoOffBmp;

        private Bitmap outputFaderBmp, outputFaderKnobOffBmp, outputFaderKnobOnBmp;
        private Bitmap outputVuOnBmp, outputVuOffBmp;
        private Bitmap outputStereoOnBmp, outputStereoOffBmp;

        private Bitmap logoBmp;
        private Bitmap mainDualLoopOnBmp, mainDualLoopOffBmp;
        private Bitmap mainPhasedArrayOnBmp, mainPhasedArrayOffBmp;
        private Bitmap mainSpeakersOnBmp, mainSpeakersOffBmp;
        private Bitmap mainSingleLoopOnBmp, mainSingleLoopOffBmp;
        private Bitmap mainVuABmp, mainVuBBmp, mainVuCenterBmp, mainVuBottomBmp;
        private Bitmap labelBmp;
        private Bitmap ampConnectedState;

        internal Cursor panCursor;

        internal enum eFxCopyBuffType { Input, Output};
        // Null until FX settings are copied, so Paste is offered only after a Copy.
        internal eFxCopyBuffType? fxCopyBuffType;
        /// <summary>
        /// This holds the FX values from the last Copy, and fxCopyBuffType records whether they
        /// came from an input or an output strip.
        /// </summary>
        internal AmpState.FxControlValues fxCopyBuffer = new AmpState.FxControlValues();
        internal string AmpStateFilename = "DigiLoop.cfg";

        /// <summary>
        /// These are custom green and red shades kept as fields so all drawing code uses the same
        /// colours.
        /// </summary>
        internal System.Drawing.Color LIGHT_GREEN = System.Drawing.Color.FromArgb(34, 181, 78);
        internal System.Drawing.Color LIGHT_RED = System.Drawing.Color.FromArgb(255, 60, 60);

        /// <summary>
        /// The constructor also assigns this interface to MixerControl.MixerAmpInterface, so every
        /// mixer control talks through this same instance.
        /// </summary>
        internal AmpInterface ampInterface;
        /// <summary>
        /// ThreadStatic gives each thread its own counter, so a suppression count raised on one
        /// thread never affects another; every thread's copy starts at 0.
        /// </summary>
        [ThreadStatic]
        internal static int suppressOutgoingCommMessages = 0;

        private const int LOOP_SAMPLES = 4;

        public double loopACurAvg = 0;
        public double loopBCurAvg = 0;

        internal NetworkInfoForm NetworkInfo;
        internal AboutBox AboutBoxDialog = new AboutBox();

        internal int AmpSavePendingTime;

        #region rxMessage Queue management
        /* Queue  & Event for inbound message queue */
        private Queue<RxMessage> rxMessageQueue = new Queue<RxMessage>();
        /// <summary>
        /// AutoResetEvent wakes one waiter and then resets, so several Set calls before the task
        /// waits collapse into one wake; this is why the task drains the whole queue each time it
        /// wakes.
        /// </summary>
        private AutoResetEvent rxMsgEvent = new AutoResetEvent(false);
        /// <summary>
        /// This stays null until RxThread starts the task, and FormClosing only waits for shutdown
        /// when it is set.
        /// </summary>
        private Task rxThreadTask = null;
        /// <summary>
        /// FormClosing sets this, and the task checks it right after each wake, before touching the
        /// queue.
        /// </summary>
        private bool exitRxThread = false;
        /// <summary>
        /// These two records are reused across batches as accumulators: item is fixed to "ivu" or
        /// "ovu" in RxThread, and valid marks that the current drain has seen at least one report
        /// of that kind.
        /// </summary>
        private RxMessage inVuMeterReport;
        private RxMessage outVuMeterReport;
        /// <summary>
        /// SetupChannels sizes this to the input count; during a drain each slot keeps the highest
        /// character seen for that channel.
        /// </summary>
        private char[] inVuValues;
        /// <summary>
        /// SetupChannels sizes this to 5 for DL107 and DL207 and to 6 for DL210, which is more than
        /// the output count in both cases.
        /// </summary>
        private char[] outVuValues;
        #endregion

        #region Designer controls
        private System.ComponentModel.IContainer components;
        private ToolStrip tsMain;
        private StatusStrip ssMain;
        internal ToolStripStatusLabel stsControlName;
        internal ToolStripStatusLabel stsControlValue;
        private ToolStripButton tsbtZoomAll;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripDropDownButton toolStripDropDownButton1;
        private ToolStripMenuItem tsZeroInputKnobs;
        private ToolStripMenuItem tsZeroInputFaders;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripMenuItem tsZeroOutputFaders;
        private ToolStripButton tsbtSave;
        private ToolStripSeparator toolStripSeparator5;
        private ToolStripButton tsbtOpen;
        private ToolStripButton tsbtSettins;
        private ToolStripSeparator toolStripSeparator6;
        private ToolStripSeparator toolStripSeparator8;
        private ToolStripMenuItem tsZeroAll;
        private ToolStripSeparator toolStripSeparator7;
        public PictureBox pbMain;
        private ToolStripStatusLabel toolStripStatusLabel1;
        private ToolStripStatusLabel toolStripStatusLabel2;
        internal ToolStripStatusLabel stsTxMessage;
        internal ToolStripStatusLabel stsCommStatus;
        internal ToolStripButton tsbtAmp;
        private ToolStripSeparator toolStripSeparator9;
        private ToolStripButton tsbtInfo;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripButton tsbtCalibrate;
        private System.Windows.Forms.Timer loopCurrentTimer;
        private ToolStripButton tsbtLoopTest;
        private ToolStripSeparator toolStripSeparator10;
        internal System.Windows.Forms.Timer ampStatusTimer;
        private ToolStripButton tsbtNetworkInfo;
        private ToolStripSeparator toolStripSeparator11;
        private ToolStripButton tsbtPriority;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripButton tsbtResetAmp;
        private ToolStripDropDownButton tsbtPresets;
        private ToolStripMenuItem tsUserPreset1;
        private ToolStripMenuItem tsUserPreset2;
        private ToolStripMenuItem tsUserPreset3;
        private ToolStripMenuItem tsUserPreset4;
        private ToolStripMenuItem tsFactoryPreset1;
        private ToolStripMenuItem tsFactoryPreset2;
        private ToolStripMenuItem tsFactoryPreset3;
        internal System.Windows.Forms.Timer ampSavePendingTimer;
        internal ToolStripStatusLabel stsSavePendingStatus;
        #endregion

        /// <summary>
        /// SetupChannels runs before RxThread and before the amp interface exists, so the VU arrays
        /// and channel counts are in place before the receive task can handle a VU report.
        /// </summary>
        internal MainForm()
        {
            InitializeComponent();
            this.pbMain.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.pbMain_MouseWheel);

            appState = new AppState(this);
            appState.Load(this);

            // DL210_20 gets a hand-written "DL210 2.0" label, and every other model shows the enum
            // value's name.
            if(appState.AmpModel == AppState.eAmpModel.DL210_20)
            {
                this.Text = string.Format("{0} - {1}", APP_TITLEBAR_TEXT, "DL210 2.0");
            }
            else
            {
                this.Text = string.Format("{0} - {1}", APP_TITLEBAR_TEXT, appState.AmpModel);
            }
            NetworkInfo = new NetworkInfoForm(this);

            SetupChannels();
            RxThread();

            ampInterface = CreateAmpInterface();
            MixerControls.MixerControl.MixerAmpInterface = ampInterface;
            ampState = new AmpState(this);
            MixerControls.MixerControl.PixelsPerInch = PPI;
            // Mixer controls raise this static event to ask the form to redraw.
            MixerControls.MixerControl.RenderRequestEvent += RenderRequest;

            LoadEmbeddedResources();
            BuildHereticControls();

            // The editor forms are created last because each one receives this form and may read
            // the controls built just above.
            inputFxEditor = new InputFxEditorForm(this);
            outputFxEditor = new OutputFxEditorForm(this);

            calibrationForm = new CalibrationForm(this);
            priorityForm = new PriorityForm(this);
            inputTrimEditor = new InputTrimForm(this);

            // Autoconnect is cleared and saved before the click is simulated, so it acts once; if
            // that connection attempt fails or hangs, the next launch does not try again.
            if(appState.Autoconnect)
            {
                appState.Autoconnect = false;
                appState.Save();
                tsbtAmp.PerformClick();
            }
        }

        /// <summary>
        /// Any model other than DL107 or DL207, including DL210_20, falls into the DL210 layout.
        /// For example, DL207 gives 5 inputs (Mic, Line, 70-100V and two Digital) and 3 outputs
        /// (Loop, Loop, Line).
        /// </summary>
        internal void SetupChannels()
        {
            if(appState.AmpModel == AppState.eAmpModel.DL107)
            {
                inputChannelCount = DL107_INPUT_COUNT;
                outputChannelCount = DL107_OUTPUT_COUNT;

                // DL107's output 1 has an empty name, which matches its Disabled type below.
                var iNames = new string[] { "Mic/Line 1", "Line 2", "70-100V", "Dig L", "Dig R" };
                var oNames = new string[] { "Loop Out", "", "Line Out" };

                defaultInputNames = iNames;
                defaultOutputNames = oNames;
                defaultOutputNamesAlt = string.Empty;

                inputChannelType = new eInputChannelTypes[inputChannelCount];
                inputChannelType[0] = eInputChannelTypes.Mic;
                inputChannelType[1] = eInputChannelTypes.Line;
                inputChannelType[2] = eInputChannelTypes.V70_100;
                inputChannelType[3] = eInputChannelTypes.Digital;
                inputChannelType[4] = eInputChannelTypes.Digital;

                outputChannelType = new eOutputChannelTypes[outputChannelCount];
                outputChannelType[0] = eOutputChannelTypes.Loop;
                outputChannelType[1] = eOutputChannelTypes.Disabled;
                outputChannelType[2] = eOutputChannelTypes.Line;

                inVuValues = new char[DL107_INPUT_COUNT];
                // This holds 5 slots while the model has 3 outputs; ovu reports must be exactly 5
                // or 7 characters long to be read.
                outVuValues = new char[5];
            }
            else if(appState.AmpModel == AppState.eAmpModel.DL207)
            {
                inputChannelCount = DL207_INPUT_COUNT;
                outputChannelCount = DL207_OUTPUT_COUNT;

                var iNames = new string[] { "Mic/Line 1", "Line 2", "70-100V", "Dig L", "Dig R" };
                var oNames = new string[] { "Loop A", "Loop B", "Line" };

                defaultInputNames = iNames;
                defaultOutputNames = oNames;
                defaultOutputNamesAlt = string.Empty;

                inputChannelType = new eInputChannelTypes[inputChannelCount];
                inputChannelType[0] = eInputChannelTypes.Mic;
                inputChannelType[1] = eInputChannelTypes.Line;
                inputChannelType[2] = eInputChannelTypes.V70_100;
                inputChannelType[3] = eInputChannelTypes.Digital;
                inputChannelType[4] = eInputChannelTypes.Digital;

                outputChannelType = new eOutputChannelTypes[outputChannelCount];
                outputChannelType[0] = eOutputChannelTypes.Loop;
                outputChannelType[1] = eOutputChannelTypes.Loop;
                outputChannelType[2] = eOutputChannelTypes.Line;

                inVuValues = new char[DL207_INPUT_COUNT];
                outVuValues = new char[5];
            }
            else
            {
                inputChannelCount = DL210_INPUT_COUNT;
                outputChannelCount = DL210_OUTPUT_COUNT;

                /* Default Input/Ouput Channel Names */
                var iNames = new string[] { "Dig L", "Dig R", "Mic 1", "Mic 2", "Line 1", "Line 2", "70-100V" };
                var oNames = new string[] { "Loop A", "Loop B", "Line A", "Line B" };

                defaultInputNames = iNames;
                defaultOutputNames = oNames;
                defaultOutputNamesAlt = "Speaker";

                inputChannelType = new eInputChannelTypes[inputChannelCount];
                inputChannelType[0] = eInputChannelTypes.Digital;
                inputChannelType[1] = eInputChannelTypes.Digital;
                inputChannelType[2] = eInputChannelTypes.Mic;
                inputChannelType[3] = eInputChannelTypes.Mic;
                inputChannelType[4] = eInputChannelTypes.Line;
                inputChannelType[5] = eInputChannelTypes.Line;
                inputChannelType[6] = eInputChannelTypes.V70_100;

                outputChannelType = new eOutputChannelTypes[outputChannelCount];
                outputChannelType[0] = eOutputChannelTypes.Loop;
                outputChannelType[1] = eOutputChannelTypes.Loop;
                outputChannelType[2] = eOutputChannelTypes.Line;
                outputChannelType[3] = eOutputChannelTypes.Line;

                inVuValues = new char[DL210_INPUT_COUNT];
                outVuValues = new char[6];
            }
        }

        private void MainForm_Load(object sender, EventArgs e)
        {
            // FitToCanvas runs on Load rather than in the constructor.
            FitToCanvas();
        }

        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The timers stop first so none of them fires while the interface and meters are being
            // torn down.
            ampStatusTimer.Enabled = false;
            ampSavePendingTimer.Enabled = false;
            ampInterface.Dispose();

            foreach(var vu in this.inputVuMeters)
            {
                vu.Close();
            }

            foreach (var vu in this.outputVuMeters)
            {
                vu.Close();
            }

            //terminate thread
            if (rxThreadTask != null)
            {
                // The flag is set before the event, so the task sees it as soon as it wakes, even
                // with an empty queue. If the task is in the middle of a drain, it finishes that
                // drain and its VU flush first, then waits again and sees the flag.
                exitRxThread = true;
                rxMsgEvent.Set(); //set the event in case queue is empty
                //'hang' until thread is terminated.
                //Task has no method for killing, so we poll the IsCompleted flag
                while (rxThreadTask.IsCompleted == false);
            }
        }

        /// <summary>
        /// The first character is the prefix, optional channels sit between the prefix and '@', the
        /// item runs up to the first ':', and values hold the rest. For example, "s3@mute:1" gives
        /// prefix 's', channels "3", item "mute" and values "1", and "#ivu:12345" gives prefix '#',
        /// item "ivu" and values "12345". An empty string throws IndexOutOfRangeException here,
        /// outside the try block, so the caller receives it.
        /// </summary>
        public void RxMessageParser(string message)
        {
            RxMessage rxMsg = new RxMessage();
            rxMsg.channels = "";

            /* split out the prefix, channel and the rest of the stuff*/
            string[] step1 = message.Split('@');
            string[] step2;
            if (step1.Length == 1)
            {
                rxMsg.prefix = step1[0][0];
                step1[0] = step1[0].Substring(1);
                // Split with a limit of 2 keeps any later ':' inside values.
                step2 = step1[0].Split(new char[] { ':' }, 2);
            }
            else if (step1.Length == 2)
            {
                rxMsg.prefix = step1[0][0];
                // With '@', the item comes from the text after it, and the prefix character comes
                // from the text before it.
                step2 = step1[1].Split(new char[] { ':' }, 2);
                rxMsg.channels = step1[0].Substring(1);
            }
            else
            {
                // Not to be, just drop it
                return;
            }
            // Lowercasing lets the "ivu" and "ovu" checks in RxThread match any letter case. When
            // there is no ':', values is never assigned here.
            rxMsg.item = step2[0].Substring(0).ToLower();
            if (step2.Length == 2)
                rxMsg.values = step2[1];

            try
            {
                // Queue<T> is not thread-safe, and the receive task dequeues from another thread,
                // so every access to the queue goes through this lock.
                lock (rxMessageQueue)
                {
                    rxMessageQueue.Enqueue(rxMsg);
                }
                // Signalling after each enqueue is enough, because the task empties the whole
                // queue on every wake.
                rxMsgEvent.Set();
            }
            catch (Exception ex)
            {
                Console.WriteLine("rxMessageQueue Enqueue Error - {0} : {1}", ex.GetType().ToString(), ex.Message);
            }
        }
        /// <summary>
        /// This starts one background task that loops until exitRxThread is set. VU reports in a
        /// single drain are merged into one synthetic "ivu" and one "ovu" message, so the meters
        /// get one update per wake however many reports arrived.
        /// </summary>
        private void RxThread()
        {
            inVuMeterReport.item = "ivu";
            outVuMeterReport.item = "ovu";

            rxThreadTask = Task.Factory.StartNew(() =>
            {
                while (true)
                {
                    // The wait blocks until RxMessageParser or FormClosing calls Set.
                    rxMsgEvent.WaitOne();
                    if (exitRxThread)
                        break;
                    try
                    {
                        while (rxMessageQueue.Count > 0)
                        {
                            RxMessage rxMsg;

                            lock (rxMessageQueue)
                            {
                                rxMsg = rxMessageQueue.Dequeue();
                            }

                            /* Process ivu and ovu messages to update vu data in batch. */
                            if (rxMsg.item == "ivu")
                            {
                                /* If this if the first report of this new bundle, clear the storage array. */
                                if (inVuMeterReport.valid == false)
                                {
                                    for (int i = 0; i < inVuValues.Length; ++i)
                                        inVuValues[i] = '0';
                                    inVuMeterReport.valid = true;
                                }

                                /* Copy peak value into vu data storage array. */
                                if ((rxMsg.values.Length == inVuValues.Length) ||
                                    (rxMsg.values.Length == (inVuValues.Length + 2)))
                                {
                                    for (int i = 0; i < inVuValues.Length; ++i)
                                    {
                                        // Peaks compare by character code, so with '3' stored and
                                        // '7' arriving, '7' is kept.
                                        if (inVuValues[i] < rxMsg.values[i])
                                        {
                                            inVuValues[i] = rxMsg.values[i];
                                        }
                                    }
                                }

                                /* The clip message can come along for the ride with the appended channel mask. */
                                if (rxMsg.values.Length == (inVuValues.Length + 2))
                                {
                                    // The two trailing characters are read as hex, and bit i marks
                                    // input i. With 5 inputs, "1234505" gives peaks "12345" and
                                    // mask 0x05, so inputs 0 and 2 are flagged. A non-hex pair
                                    // throws FormatException, which the catch below handles.
                                    UInt32 clipMask = Convert.ToUInt32(rxMsg.values.Substring(inVuValues.Length), 16);
                                    UInt32 channelMask = 0x1;
                                    for (int i = 0; i < inVuValues.Length; ++i)
                                    {
                                        // This loop only ever sets Clipped to true; it never
                                        // clears it.
                                        if (0 != (channelMask & clipMask))
                                            inputVuMeters[i].Clipped = true;
                                        channelMask <<= 1;
                                    }
                                }
                            }
                            else if (rxMsg.item == "ovu")
                            {
                                /* If this if the first report of this new bundle, clear the storage array. */
                                if (outVuMeterReport.valid == false)
                                {
                                    // This does the same batch reset as the input branch, but over
                                    // the outVuValues length set per model.
                                    for (int i = 0; i < outVuValues.Length; ++i)
                                        outVuValues[i] = '0';
                                    outVuMeterReport.valid = true;
                                }

                                /* Copy peak value into vu data storage array. */
                                if ((rxMsg.values.Length == outVuValues.Length) ||
                                    (rxMsg.values.Length == (outVuValues.Length + 2)))
                                {
                                    for (int i = 0; i < outVuValues.Length; ++i)
                                    {
                                        if (outVuValues[i] < rxMsg.values[i])
                                            outVuValues[i] = rxMsg.values[i];
                                    }
                                }

                                /* The clip message can come along for the ride with the appended channel mask. */
                                if (rxMsg.values.Length == (outVuValues.Length + 2))
                                {
                                    UInt32 clipMask = Convert.ToUInt32(rxMsg.values.Substring(outVuValues.Length), 16);
                                    UInt32 channelMask = 0x1;
                                    for (int i = 0; i < outVuValues.Length; ++i)
                                    {
                                        if (0 != (channelMask & clipMask))
                                            outputVuMeters[i].Clipped = true;
                                        channelMask <<= 1;
                                    }
                                }
                            }
                            else
                            {
                                // Every other message goes to ProcessRxMessage in arrival order,
                                // on this background task's thread, not the UI thread.
                                ProcessRxMessage(rxMsg);
                            }
                        }

                        // This flush runs once per drain after the queue is empty, and clearing
                        // valid starts a fresh batch on the next wake.
                        if (inVuMeterReport.valid)
                        {
                            inVuMeterReport.values = new string(inVuValues);
                            ProcessRxMessage(inVuMeterReport);
                            inVuMeterReport.valid = false;
                        }

                        if (outVuMeterReport.valid)
                        {
                            outVuMeterReport.values = new string(outVuValues);
                            ProcessRxMessage(outVuMeterReport);
                            outVuMeterReport.valid = false;
                        }
                    }
                    catch (Exception ex)
                    {
                        // An exception ends the current drain early: the messages still queued and
                        // the VU batch flush wait for the next wake. Because valid stays true,
                        // peaks gathered so far carry into that next batch.
                        Console.WriteLine("RxThread: Error processing message off queue - {0} : {1}", ex.GetType().ToString(), ex.Message);
                    }
                }
                // This is reached only through the exitRxThread break, after which the task
                // completes and FormClosing stops waiting.
                Console.WriteLine("RxThread: End {0}", exitRxThread);
            });
        }

        int mainModeChReentrant = -1;
    }
}
