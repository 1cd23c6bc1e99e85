/*
 * Sends set and get commands to an amplifier over a serial port, and reads its replies with a
 * state machine that the base class drives through StateProcessor. Assigning PortName moves the
 * machine to Connect and resumes it. Connect opens the port and moves to WaitForStx. WaitForStx
 * and WaitForEtx read one character per pass and hand each text framed by '=' and '!' to
 * RxMessageCallback. Errors from the port drop the machine to Idle, where it suspends until
 * PortName changes again.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using System.Drawing;
using System.IO.Ports;

namespace FenviVio
{
    public class CommPort : AmpInterface
    {
        internal SerialPort serialPort = new SerialPort();
        private string portName = "";
        /// <summary>
        /// Holds the characters of the reply being read, without its '=' and '!' framing.
        /// </summary>
        private string rxQueue;
        #region Properites
        internal string PortName
        {
            get
            {
                return portName;
            }

            set
            {
                // Only a changed name reconnects, so assigning the current name again does
                // nothing. Assigning "" still runs Connect, which closes the port and returns to
                // Idle.
                if (portName != value)
                {
                    portName = value;
                    State = eCommState.Connect;
                    // Pairs with the Suspend in Idle, so the machine starts working on the new
                    // name.
                    Resume();
                }
            }
        }

        internal override bool IsOpen
        {
            get
            {
                return serialPort.IsOpen;
            }
        }
        #endregion

        #region Methods
        #region Constructor

        internal CommPort(MainForm parent, dRxMessage rxMessageHandler, int baud) : base(parent, rxMessageHandler)
        {
            serialPort.BaudRate = baud;
            // In milliseconds. A write that stalls longer throws the TimeoutException caught in
            // SetCommand and GetCommand.
            serialPort.WriteTimeout = 250;
            AbortState = eCommState.Close;
            // Starting in Idle keeps the port closed until a PortName is assigned.
            Run(eCommState.Idle);
        }
        #endregion

        internal override void SetCommand(string channels, string item, int value)
        {
            SetCommand(channels, item, value.ToString());
        }

        internal override void SetCommand(string channels, string item, string value)
        {
            // For example, channels "1", item "vol" and value "5" give "=s1@vol:5!". Empty
            // channels give "=svol:5!".
            string msg = "=s" + channels;

            if (channels != "")
                msg += "@";

            msg += item + ":" + value + "!";
            if (serialPort.IsOpen)
            {
                // Polls every 10 ms until the write buffer has room for the whole message, so
                // Write is not asked to queue more than fits.
                while (serialPort.WriteBufferSize - serialPort.BytesToWrite < msg.Length)
                {
                    Thread.Sleep(10);
                }

                try { serialPort.Write(msg); }

                catch (TimeoutException)
                {
                    // Returns before the status line is updated, so that line keeps showing the
                    // last message that was sent.
                    parent.SetStatusLabel("stsTxMessage", "Timeout", Color.FromArgb(255, 0, 0));
                    return;
                }
            }
            // Also runs when the port is closed, so a message can show here without having been
            // sent.
            parent.stsTxMessage.Text = msg;
        }

        internal override void GetCommand(string channels, string item)
        {
            // Builds the same frame as SetCommand without the ":value" part, e.g. "=g1@vol!".
            string msg = "=g" + channels;

            if (channels != "")
                msg += "@";

            msg += item + "!";

            if (serialPort.IsOpen)
            { 
                while (serialPort.WriteBufferSize - serialPort.BytesToWrite < msg.Length)
                {
                    Thread.Sleep(10);
                }

                try { serialPort.Write(msg); }

                catch (TimeoutException)
                {
                    parent.SetStatusLabel("stsTxMessage", "Timeout", Color.FromArgb(255, 0, 0));
                    return;
                }
            }
            parent.stsTxMessage.Text = msg;
        }
        #endregion


        protected override void StateProcessor()
        {
            try
            {
                ProcessState();
            }
            catch (Exception ex) when (ex is System.IO.IOException || ex is UnauthorizedAccessException || ex is InvalidOperationException)
            {
                // A port that can't be opened, or that goes away, ends the link here: uncaught,
                // it would stop this thread and the program with it.
                parent.SetStatusLabel("stsCommStatus", portName + "  Closed", parent.LIGHT_RED);
                // Idle is set before the disconnect is posted, so the next pass suspends instead
                // of touching the failed port again. BeginInvoke runs Amp_Disconnect on the form's
                // UI thread.
                State = eCommState.Idle;
                parent.BeginInvoke((MethodInvoker)parent.Amp_Disconnect);
            }
        }

        private void ProcessState()
        {

			switch (State)
            {
                case eCommState.Idle:
                    Suspend(this);
                    return;

                case eCommState.Connect:
                    if (serialPort.IsOpen)
                    {
                        serialPort.Close();
                        Thread.Sleep(500);
                    }

                    if (portName == "")
                    {
                        State = eCommState.Idle;
                        // Reports the previous port name, since serialPort.PortName has not been
                        // changed on this path.
                        parent.SetStatusLabel("stsCommStatus", serialPort.PortName + "  Closed", Color.Gainsboro);
                        return;
                    }

                    serialPort.PortName = portName;
                    serialPort.Handshake = Handshake.None;

                    // XMOS based ICE on Raspberry Pi does not honor required flow control
                    // Set DTR and RTS to High to workaround
                    serialPort.DtrEnable = true;
                    serialPort.RtsEnable = true;

                    serialPort.Open();
                    parent.SetStatusLabel("stsCommStatus", portName + "  " +
                        (serialPort.IsOpen ? "Open" : "Closed"), (serialPort.IsOpen ? parent.LIGHT_GREEN : parent.LIGHT_RED));

                    // Start a new read cycle with an empty buffer
                    serialPort.DiscardInBuffer();
                    State = eCommState.WaitForStx;
                    return;

                case eCommState.WaitForStx:
                    // Any character other than '=' is read and thrown away, which keeps the reader
                    // in step with message starts.
                    if (serialPort.BytesToRead > 0)
                    {
                        if ((ushort)serialPort.ReadChar() == '=')
                        {
                            State = eCommState.WaitForEtx;
                            return;
                        }
                    }
                    break;

                case eCommState.WaitForEtx:

                    // Runs on the first pass in this state: it clears the buffer and starts the
                    // timeout that limits how long one reply may take.
                    if (EnteringState)
                    {
                        Timeout = 100;
                        rxQueue = "";
                    }

                    if (serialPort.BytesToRead > 0)
                    {
                        char c = (char)serialPort.ReadChar();
                        if (c == '!')
                        {
                            // For input "=vol:5!", the callback gets "vol:5".
                            RxMessageCallback(rxQueue);
                            State = eCommState.WaitForStx;
                        }
                        else
                        {
                            rxQueue += c.ToString();
                        }
                    }

                    if (TimeoutExpired)
                    {
                        // RxMessage timeout. Just start over.
                        State = eCommState.WaitForStx;
                        return;
                    }
                    break;

                // This is the AbortState set in the constructor. The port is disposed here, so
                // this object can't open it again afterwards.
                case eCommState.Close:
                    if (serialPort.IsOpen)
                    {
                        serialPort.Close();
                    }
                    serialPort.Dispose();
                    State = eCommState.Idle;
                    break;
            }
        }
    }
}
