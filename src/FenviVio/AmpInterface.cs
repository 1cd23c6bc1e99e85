using System;

namespace FenviVio
{
    /// <summary>
    /// States of the amp transports. Unused comes first because StateMachine treats default(T)
    /// as "no state".
    /// </summary>
    public enum eCommState { Unused, Idle, Connect, WaitForStx, WaitForEtx, Close }

    /// <summary>
    /// Receives the text of one frame, without its '=' and '!' markers.
    /// </summary>
    public delegate void dRxMessage(string message);

    /// <summary>
    /// One parsed frame: prefix character, channel list, lower-case item and its values.
    /// </summary>
    internal struct RxMessage
    {
        internal char prefix;
        internal string channels;
        internal string item;
        internal string values;
        internal bool valid;
    }

    /// <summary>
    /// The link to the amp (serial port or USB). Subclasses frame and send commands and hand each
    /// received frame to RxMessageCallback.
    /// </summary>
    public abstract class AmpInterface : Utilities.StateMachine<eCommState>
    {
        protected MainForm parent;
        private dRxMessage rxMessageHandler;

        internal AmpInterface(MainForm parent, dRxMessage rxMessageHandler)
        {
            this.parent = parent;
            this.rxMessageHandler = rxMessageHandler;
        }

        internal abstract bool IsOpen { get; }

        internal abstract void SetCommand(string channels, string item, int value);

        internal abstract void SetCommand(string channels, string item, string value);

        internal abstract void GetCommand(string channels, string item);

        protected void RxMessageCallback(string message)
        {
            // A frame the parser cannot read is dropped here, so the receive loop goes on.
            try
            {
                rxMessageHandler(message);
            }
            catch (Exception ex)
            {
                Console.WriteLine("RxMessage dropped - {0} : {1}", ex.GetType().ToString(), ex.Message);
            }
        }
    }
}
