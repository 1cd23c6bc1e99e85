namespace FenviVio
{
    /// <summary>
    /// The amp's settings that no main window control holds: FX, trim and priority, per channel.
    /// </summary>
    internal class AmpState
    {
        /// <summary>
        /// The FX editor controls' internal values for one channel.
        /// </summary>
        internal class FxControlValues
        {
            internal int eqFreqBase, eqFreqMid1, eqFreqTreble;
            internal int eqGainBase, eqGainMid1, eqGainTreble;
            internal int eqFreqMetalComp, eqGainMetalComp;
            internal int compThreshold, compRatio, compAttack, compRelease, compMakeup;
            internal int inHpFilter;
            internal int agcHold, agcRate, agcAmount;
            internal int outHpFilter, outLpFilter;
            internal int delay;
        }

        internal FxControlValues[] inputFxControls;
        internal FxControlValues[] outputFxControls;
        internal int[] inputTrimTypes;
        internal int[] inputTrimValues;
        internal int inputPriorityChannel;
        internal int inputPriorityThreshold;

        internal AmpState(MainForm parent)
        {
            inputFxControls = new FxControlValues[parent.InputChannelCount];
            outputFxControls = new FxControlValues[parent.OutputChannelCount];
            for (int i = 0; i < inputFxControls.Length; i++)
                inputFxControls[i] = new FxControlValues();
            for (int i = 0; i < outputFxControls.Length; i++)
                outputFxControls[i] = new FxControlValues();
            inputTrimTypes = new int[parent.InputChannelCount];
            inputTrimValues = new int[parent.InputChannelCount];
        }
    }
}
