using System;
using System.Drawing;
using FenviVio;

namespace MixerControls
{
    /// <summary>
    /// A bar meter. The value lights NumOfBars bars in proportion; a held peak falls back one bar
    /// per tick; the Yellow and Red thresholds pick bar colours and a value at ClipThreshold, or a
    /// clip report, shows the clip image until it is cleared.
    /// </summary>
    public abstract class VuMeter : MixerControl
    {
        public enum eClipping { Latch, AutoReset }

        internal static MainForm Parent;
        public static Pen IncrLinesPen;
        public static Brush DarkRedBrush;
        public static Brush DarkYellowBrush;
        public static Brush DarkGreenBrush;

        /// <summary>
        /// Ticks of the hold timer a clip shows before AutoReset clears it.
        /// </summary>
        internal const int CLIP_RESET_TICKS = 20;
        internal const int HOLD_TICK_MS = 100;

        public int NumOfBars = 16;
        public eClipping ClippingBehavior = eClipping.Latch;

        protected bool clipped = false;
        protected int currentLevel = 0;
        protected int persistentLevel = 0;
        protected int yellowThreshold = 0;
        protected int redThreshold = 0;

        private string yellowUserValue = null;
        private string redUserValue = null;
        private int clipValue = int.MaxValue;
        private int clipTicks = 0;
        private System.Threading.Timer holdTimer;

        protected VuMeter()
        {
            holdTimer = new System.Threading.Timer(state => HoldTick(), null, HOLD_TICK_MS, HOLD_TICK_MS);
        }

        public string ClipThreshold
        {
            set { clipValue = XlateFromUserValue(value); }
        }

        public string RedThreshold
        {
            set { redUserValue = value; PrepRenderingFactors(); }
        }

        public string YellowThreshold
        {
            set { yellowUserValue = value; PrepRenderingFactors(); }
        }

        public bool Clipped
        {
            get { return clipped; }
            set
            {
                clipped = value;
                clipTicks = 0;
                RenderRequest();
            }
        }

        /// <summary>
        /// Stops the hold timer.
        /// </summary>
        public void Close()
        {
            holdTimer.Dispose();
        }

        /// <summary>
        /// The number of bars lit by an internal value.
        /// </summary>
        protected int BarsOf(int value)
        {
            if (maxValue <= minValue)
                return 0;
            int bars = (int)((long)(value - minValue) * NumOfBars / (maxValue - minValue));
            return Math.Max(0, Math.Min(NumOfBars, bars));
        }

        public override void PrepRenderingFactors()
        {
            if (!rangeValid)
                return;

            // Without a given threshold the top sixth of the bars is red and the sixth below it
            // yellow.
            yellowThreshold = yellowUserValue == null ? NumOfBars * 2 / 3 : BarsOf(XlateFromUserValue(yellowUserValue));
            redThreshold = redUserValue == null ? NumOfBars * 5 / 6 : BarsOf(XlateFromUserValue(redUserValue));

            currentLevel = BarsOf(internalValue);
            if (currentLevel > persistentLevel)
                persistentLevel = currentLevel;

            if (internalValue >= clipValue && !clipped)
            {
                clipped = true;
                clipTicks = 0;
            }
        }

        /// <summary>
        /// One tick of the hold timer: the held peak falls back one bar towards the level, and an
        /// AutoReset clip clears once it has shown for CLIP_RESET_TICKS ticks.
        /// </summary>
        internal void HoldTick()
        {
            bool changed = false;

            if (persistentLevel > currentLevel)
            {
                persistentLevel--;
                changed = true;
            }

            if (clipped && ClippingBehavior == eClipping.AutoReset && ++clipTicks >= CLIP_RESET_TICKS)
            {
                clipped = false;
                changed = true;
            }

            if (changed && !boundary.IsEmpty)
                RenderRequest();
        }
    }
}
