using System;
using System.Collections;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Threading;
using System.Text;
using Microsoft.Win32.SafeHandles;
using System.Windows.Forms;

namespace FenviVio
{
    /// <summary>
    /// This class wraps the Windows HID I/O API.  HidDevice class gets USB
    /// data for the following HID and feature reports from a device:
    /// 
    /// OUTPUT REPORTS (Host to Device)
    /// 2nd Generation PowerBox
    /// nDeviceCommand - Length: 8
    /// uint8 nControlId;
    /// uint8 nGroupId;
    /// uint16 nConrolIdSub;
    /// uint16 nData1;
    /// uint16 nData2
    /// 
    /// INPUT REPORTS (Device to Host)
    /// nDeviceId - Length: 8
    /// uint8 nControlId;
    /// uint8 nGroupId;
    /// uint16 nConrolIdSub;
    /// uint16 nData1;
    /// uint16 nData2
    /// 
    /// FEATURE REPORTS
    /// nDeviceCapabilities - Length: 6
    /// uint16 nVendorId;
    /// uint16 nProcuctId;
    /// uint16 nHardwareVersion;
    /// 
    /// </summary>
    /// <remarks>
    /// Uses the .NET P/Invoke mechanism to call the following Windows APIs:
    /// 
    /// HidD_FlushQueue - purges the system input report queue for the device.
    /// HidD_FreePreparsedData - free preparsed data.
    /// HidD_GetAttributes - requests the attributes for a device.
    /// HidD_GetHidGuid - gets the device interface guid for HID class devices.
    /// HidD_GetPreParsedData - gets data from the .NET input report buffer.
    /// HidD_GetFeature - gets a feature report from a device.
    /// HidD_SetFeature - sends a feature report to a device.
    /// HidP_GetCaps - gets a device's capabilities from the device's report descriptor.
    /// CreateFile - Opens a file or I/O device.
    /// ReadFile - reads data from an open file.
    /// WriteFile - writes data to an open file.
    /// 
    /// </remarks>
    //===========================================================================
    public class Usb : AmpInterface
    {
        // The following IOCTL CODEs are passed in with the HidD_SetFeature/HidD_GetFeature 
        // API functions.  The device accepts the feature command, and performs
        // the appropriate function.  All Feature Reports contains a single
        // byte for REPORT ID itentification.

        // Feature Reports
        private const byte c_nFeatureReportCpuVer = 0x01;			// TITAN hardware & firmware version
        private const byte c_nFeatureReportDsp1Ver = 0x02;			// Gem1 hardware & firmware version
        private const byte c_nFeatureReportDsp2Ver = 0x03;			// Gem2 hardware & firmware version
        private const byte c_nFeatureReportBootloaderVer = 0x04;	// Bootloader firmware version
        private const byte c_nFeatureReportFirmwareUpdate = 0x0f;	// Initiates firmware updates
        private const byte c_nFeatureReportCpuStatus = 0x10;		// TITAN STM32 state flags
        private const byte c_nFeatureReportDsp1Status = 0x11;		// Gem1 state flags
        private const byte c_nFeatureReportDsp2tatus = 0x12;		// Gem2 state flags

        // Input Reports
        private const byte c_nInputReportSerialReceive8 = 0x20;		// Serial rx ep2 8: 3 + 5 created length 9
        private const byte c_nInputReportSerialReceive16 = 0x21;	// Serial rx ep3 16: 3 + 13 created length 17
        private const byte c_nInputReportSerialReceive32 = 0x22;	// Serial rx ep4 32: 3 + 29 created length 33
        private const byte c_nInputReportSerialReceive62 = 0x23;	// Serial rx ep5 62": 3 + 59 created length 63

        // Output Reports
        private const byte c_nOutputReportSerialTransmit8 = 0x30;	// Serial tx ep2 8: 3 + 5 created length 9
        private const byte c_nOutputReportSerialTransmit16 = 0x31;	// Serial tx ep3 16: 3 + 13 created length 17
        private const byte c_nOutputReportSerialTransmit32 = 0x32;	// Serial tx ep4 32: 3 + 29 created length 33
        private const byte c_nOutputReportSerialTransmit62 = 0x33;	// Serial tx ep5 62": 3 + 59 created length 63

        // Indices to reports (offset from start of packet)
        private const byte c_nReportIdSize = 1;
        private const byte c_nReportVerSize = 2;
        private const byte c_nReportFirmwareUpdateSize = 4;
        private const byte c_nReportCpuStatusSize = 4;
        private const byte c_nReportDspStatusSize = 4;
        private const byte c_nReportSerial8Size = 9;
        private const byte c_nReportSerial16Size = 17;
        private const byte c_nReportSerial32Size = 33;
        private const byte c_nReportSerial62Size = 63;

        // Device timeout so as not to block the GUI
        private const uint c_nFeatureReportRetries = 30;
        private const uint c_nOutputReportRetries = 3;
        private Guid guid;
        private SafeFileHandle deviceHandle;						// USB devce handle
        private string devicePathName;
        private Api.HIDP_CAPS capabilities;							// HID capabilities
        private bool usbAbort;
        private string rxQueue;
        private UsbParameters usbParams;
        private AutoResetEvent inputReportComplete = new AutoResetEvent(false);
        private unsafe NativeOverlapped* inputReportNativeOverlapped = null;
        internal UsbParameters UsbParams
        {
            get { return this.usbParams; }
            set
            {
                // Uses the overloaded != operator, so a new instance with the same vendor and
                // product IDs does not trigger a reconnect.
                if (this.usbParams != value)
                {
                    this.usbParams = value;
                    // If already open we need a close command
                    if (this.IsOpen)
                    {
                        // The worker cannot be interrupted mid-read from here. The flag makes
                        // WaitForStx/WaitForEtx go to Close, and Close then sees usbAbort and goes
                        // back to Connect with the new parameters.
                        this.usbAbort = true;
                    }
                    // Else we can just reset and open with the new parameters
                    else
                    {
                        // When closed, Connect is entered directly. Setting null here makes
                        // Connect report "USB Closed" and go Idle.
                        this.State = eCommState.Connect;
                    }
                    // Wakes the worker thread, which suspends itself in Idle.
                    this.Resume();
                }
            }
        }
        internal override bool IsOpen { get { return this.isOpen; } }
        internal unsafe Usb(MainForm parent, dRxMessage rxMessageHandler)
            : base(parent, rxMessageHandler)
        {
            // HidD_GetHidGuid fills this by ref. It is read once here and reused by every
            // OpenDevice call.
            this.guid = Guid.Empty;
            Api.HidD_GetHidGuid(ref guid);
            // On abort the base class is told to route to Close, so the handle and pinned buffers
            // get released.
            this.AbortState = eCommState.Close;
            this.Run(eCommState.Idle);
        }

        internal override void SetCommand(string channels, string item, int value)
        {
            // Forwards to the string overload. The value is formatted with the current culture's
            // ToString.
            SetCommand(channels, item, value.ToString());
        }

        internal override void SetCommand(string channels, string item, string value)
        {
            // Frame format: '=' + 's' + channels, then '@' only when channels is non-empty, then
            // item + ':' + value + '!'. For example, channels "A", item "g", value "5" gives
            // "=sA@g:5!", which is 8 characters.
            string tx = "=s" + channels;
            if (channels != "")
                tx += "@";
            tx += item + ":" + value + "!";

            if (this.IsOpen)
            {
                try
                {
                    // Each packet is a length byte followed by the text, so a 9-byte buffer holds
                    // at most 8 characters. The "8" in the next offset arithmetic makes the text
                    // start at index 1. SendOutputReport then puts the report ID in front, so the
                    // wire layout is ID, length, text.
                    if (tx.Length < c_nReportSerial8Size)
                    {
                        byte[] data = new byte[c_nReportSerial8Size];
                        data[0] = (byte)tx.Length;
                        Encoding.UTF8.GetBytes(tx, 0, tx.Length, data, c_nReportSerial8Size - 8);
                        SendOutputReport(c_nOutputReportSerialTransmit8, data);
                    }
                    else if (tx.Length < c_nReportSerial16Size)
                    {
                        byte[] data = new byte[c_nReportSerial16Size];
                        data[0] = (byte)tx.Length;
                        Encoding.UTF8.GetBytes(tx, 0, tx.Length, data, c_nReportSerial16Size - 16);
                        SendOutputReport(c_nOutputReportSerialTransmit16, data);
                    }
                    else if (tx.Length < c_nReportSerial32Size)
                    {
                        byte[] data = new byte[c_nReportSerial32Size];
                        data[0] = (byte)tx.Length;
                        Encoding.UTF8.GetBytes(tx, 0, tx.Length, data, c_nReportSerial32Size - 32);
                        SendOutputReport(c_nOutputReportSerialTransmit32, data);
                    }
                    else if (tx.Length < c_nReportSerial62Size)
                    {
                        byte[] data = new byte[c_nReportSerial62Size];
                        data[0] = (byte)tx.Length;
                        Encoding.UTF8.GetBytes(tx, 0, tx.Length, data, c_nReportSerial62Size - 62);
                        SendOutputReport(c_nOutputReportSerialTransmit62, data);
                    }
                }
                catch (System.Exception ex)
                {
                    System.Console.WriteLine(ex.ToString());
                    parent.SetStatusLabel("stsTxMessage", "Error", Color.FromArgb(255, 0, 0));
                    return;
                }
            }

            //add the tested tx message to the terminal text
            parent.stsTxMessage.Text = tx;

        }

        internal override void GetCommand(string channels, string item)
        {
            // Same framing as SetCommand but with 'g' and no ':' value. For example, channels ""
            // and item "ver" give "=gver!", which uses the 8-byte report.
            string tx = "=g" + channels;
            if (channels != "")
                tx += "@";
            tx += item + "!";

            if (this.IsOpen)
            {
                try
                {
                    if (tx.Length < c_nReportSerial8Size)
                    {
                        byte[] data = new byte[c_nReportSerial8Size];
                        data[0] = (byte)tx.Length;
                        Encoding.UTF8.GetBytes(tx, 0, tx.Length, data, c_nReportSerial8Size - 8);
                        SendOutputReport(c_nOutputReportSerialTransmit8, data);
                    }
                    else if (tx.Length < c_nReportSerial16Size)
                    {
                        byte[] data = new byte[c_nReportSerial16Size];
                        data[0] = (byte)tx.Length;
                        Encoding.UTF8.GetBytes(tx, 0, tx.Length, data, c_nReportSerial16Size - 16);
                        SendOutputReport(c_nOutputReportSerialTransmit16, data);
                    }
                    else if (tx.Length < c_nReportSerial32Size)
                    {
                        byte[] data = new byte[c_nReportSerial32Size];
                        data[0] = (byte)tx.Length;
                        Encoding.UTF8.GetBytes(tx, 0, tx.Length, data, c_nReportSerial32Size - 32);
                        SendOutputReport(c_nOutputReportSerialTransmit32, data);
                    }
                    else if (tx.Length < c_nReportSerial62Size)
                    {
                        byte[] data = new byte[c_nReportSerial62Size];
                        data[0] = (byte)tx.Length;
                        Encoding.UTF8.GetBytes(tx, 0, tx.Length, data, c_nReportSerial62Size - 62);
                        SendOutputReport(c_nOutputReportSerialTransmit62, data);
                    }
                }
                catch (System.Exception ex)
                {
                    System.Console.WriteLine(ex.ToString());
                    parent.SetStatusLabel("stsTxMessage", "Error", Color.FromArgb(255, 0, 0));
                    return;
                }
            }
            //add the tested tx message to the terminal text
            parent.stsTxMessage.Text = tx;
        }

        /// <summary>
        /// Runs one step of the connection state machine per call on the worker thread: Idle -&gt;
        /// Connect -&gt; WaitForStx &lt;-&gt; WaitForEtx -&gt; Close -&gt; Connect or Idle.
        /// </summary>
        protected override unsafe void StateProcessor()
        {
            uint cbBytesRead = 0;

            switch (this.State)
            {
                case eCommState.Idle:
                    //we are in the usb thread. Suspend it.
                    Suspend(this);
                    break;

                case eCommState.Connect:
                    if (IsOpen)
                    {
                        // Reconnecting with new parameters closes any old handle first, so only
                        // one device handle is held at a time.
                        this.CloseDevice();
                    }
                    if (usbParams == null)
                    {
                        State = eCommState.Idle;
                        parent.SetStatusLabel("stsCommStatus", "USB Closed", Color.Gainsboro);
                        break;
                    }
                    //open a usb connection
                    if (OpenDevice(usbParams))
                    {
                        // The OS input queue is raised to 512 reports so bursts arriving between
                        // reads are queued rather than lost.
                        Api.HidD_SetNumInputBuffers(this.deviceHandle, 512);

                        //Project a ReadFile() into the ThreadPool:
                        ThreadPool.BindHandle(this.deviceHandle);
                        //Allocate the NATIVE OVERLAPPED: 
                        this.inputReportComplete.Reset();
                        // One NativeOverlapped and one pinned buffer are reused for every read
                        // until Close frees them. They must stay alive and fixed while a ReadFile
                        // is pending.
                        this.inputReportOverlapped = new Overlapped();
                        this.inputReportNativeOverlapped = this.inputReportOverlapped.Pack(new IOCompletionCallback(InputReportCompletionCallback), null);

                        //Allocate the 'report byte length' for a read
                        this.InputReportBuffer = new byte[(int)capabilities.InputReportByteLength];
                        // Pinned because the address goes to ReadFile and must not move while the
                        // kernel writes into it.
                        this.gchInputReportBuffer = GCHandle.Alloc(this.InputReportBuffer, GCHandleType.Pinned);
                        this.usbAbort = false;
                        // Clearing the receive state here keeps a half-received frame from a
                        // previous connection out of the new one.
                        this.rxQueue = string.Empty;
                        this.StxRecv = false;
                        this.isOpen = true;
                        this.parent.SetStatusLabel("stsCommStatus", this.usbParams.VendorId + ":" + this.usbParams.ProductId + "  Open", this.parent.LIGHT_GREEN);
                        this.State = eCommState.WaitForStx;
                    }
                    else
                    {
                        this.parent.SetStatusLabel("stsCommStatus", this.usbParams.VendorId + ":" + this.usbParams.ProductId + "  Error", this.parent.LIGHT_RED);
                        // Cleared so later Resume calls do not retry a device that was not found.
                        // A new UsbParams value is needed to try again.
                        this.usbParams = null;
                        this.State = eCommState.Idle;
                    }
                    break;

                case eCommState.WaitForStx:
                    {
                        if (usbAbort)
                        {
                            State = eCommState.Close;
                            break;
                        }
                        // The handle was opened with FILE_FLAG_OVERLAPPED, so this normally
                        // returns false with ERROR_IO_PENDING. A true result means the data is
                        // already in the buffer.
                        if (Api.ReadFile(this.deviceHandle, this.gchInputReportBuffer.AddrOfPinnedObject(), (uint)InputReportBuffer.Length, System.IntPtr.Zero, this.inputReportNativeOverlapped))
                        {
                            this.ProcessInputReportBuffer();
                            // State stays WaitForStx, so the next step issues a fresh read.
                            break;
                        }
                        int nError = Marshal.GetLastWin32Error();
                        if (nError == (int)Api.ErrorCode.ERROR_IO_PENDING)
                        {
                            // The completion callback sets inputReportComplete. WaitForEtx polls
                            // it so abort requests are still seen.
                            State = eCommState.WaitForEtx;
                        }
                        else
                        {
                            System.Console.WriteLine(string.Format("ReadFile error {0}", nError));
                            this.State = eCommState.Close;
                        }
                        break;
                    }
                case eCommState.WaitForEtx:
                    if (this.usbAbort)
                    {
                        int nError = 0;
                        // A pending read must be cancelled and waited out before the overlapped
                        // structure and pinned buffer are freed in Close. Otherwise the kernel
                        // could write into released memory.
                        if (Api.CancelIo(this.deviceHandle))
                        {
                            if (!Api.GetOverlappedResult(deviceHandle, inputReportNativeOverlapped, out cbBytesRead, true))
                            {
                                nError = Marshal.GetLastWin32Error();
                                // ERROR_OPERATION_ABORTED is the expected result of the cancel
                                // above and is not logged.
                                if (nError != (int)Api.ErrorCode.ERROR_OPERATION_ABORTED)
                                {
                                    System.Console.WriteLine(string.Format("Get overlapped results error {0}", nError));
                                }
                            }
                        }
                        else
                        {
                            nError = Marshal.GetLastWin32Error();
                            System.Console.WriteLine(string.Format("Cancel I/O error {0}", nError));
                        }
                        State = eCommState.Close;
                    }
                    else
                    {
                        //check if the event is set yet
                        if (inputReportComplete.WaitOne(0))
                        {
                            //we have some work to do
                            if (Api.GetOverlappedResult(this.deviceHandle, this.inputReportNativeOverlapped, out cbBytesRead, true))
                            {
                                this.ProcessInputReportBuffer();
                            }
                            // A new read is queued even when GetOverlappedResult failed.
                            this.State = eCommState.WaitForStx;
                        }
                    }
                    break;

                case eCommState.Close:
                    this.CloseDevice();
                    // Order matters: the handle is closed first, then the pinned buffer and the
                    // overlapped structure are released.
                    if (gchInputReportBuffer.IsAllocated) gchInputReportBuffer.Free();
                    if (this.inputReportNativeOverlapped != null)
                    {
                        try
                        {
                            // Unpack undoes the Pack done in Connect, and Free releases the native
                            // block. Nulling the pointer stops a second Close from freeing it
                            // twice.
                            Overlapped.Unpack(this.inputReportNativeOverlapped);
                            Overlapped.Free(this.inputReportNativeOverlapped);
                            this.inputReportNativeOverlapped = null;
                        }
                        catch (System.Exception ex)
                        {
                            System.Console.WriteLine(ex.ToString());
                        }
                    }
                    // usbAbort set means new parameters are waiting, so reconnect. Otherwise,
                    // after a read error for example, stay Idle.
                    if (this.usbAbort)
                    {
                        this.State = eCommState.Connect;
                    }
                    else
                    {
                        this.State = eCommState.Idle;
                    }
                    break;
            }
        }

        private GCHandle gchInputReportBuffer;
        private Overlapped inputReportOverlapped;
        private bool isOpen;
        private bool StxRecv;
        private AutoResetEvent outputReportComplete;
        private byte[] InputReportBuffer;

         
        /// <summary>
        /// Runs on a thread-pool I/O thread because the handle was bound with
        /// ThreadPool.BindHandle. It only signals; processing stays on the worker thread.
        /// </summary>
        public unsafe void InputReportCompletionCallback(uint errorCode, uint numBytes, NativeOverlapped* pOVERLAP)
        {
            //fires when input report is ready for processing
            inputReportComplete.Set();
        }

        /// <summary>
        /// Parses the Input Report buffer and passes each complete message to the receive callback.
        /// </summary>
        //===========================================================================
        private void ProcessInputReportBuffer()
        {
            //Received report buffer ready to go
            byte[] ba = new byte[InputReportBuffer[1]];
            // Report layout: byte 0 is the report ID, byte 1 is the payload length, and the
            // payload starts at byte 2. The copy trusts byte 1, so a length above
            // InputReportBuffer.Length - 2 throws here.
            Array.Copy(InputReportBuffer, 2, ba, 0, ba.Length);
            for (int i = 0; i < ba.Length; i++)
            {
                // 0x3d ('=') starts a frame and 0x21 ('!') ends it. A second '=' before '!' drops
                // the partial text and starts over. Bytes outside a frame are ignored.
                if (ba[i] == (char)0x3d)
                {
                    StxRecv = true;
                    rxQueue = string.Empty;
                }
                else if (ba[i] == (char)0x21 && StxRecv)
                {
                    // Only the text between the markers is passed on. For example, "=gA@vol!"
                    // arrives as "gA@vol".
                    RxMessageCallback(rxQueue);
                    rxQueue = string.Empty;
                    StxRecv = false;
                }
                else if (StxRecv)
                {
                    // rxQueue and StxRecv persist between calls, so a message split across several
                    // input reports is still joined into one callback.
                    rxQueue += Convert.ToChar(ba[i]);
                }
            }
        }

        /// <summary>
        /// Searches for the Device and initializes variables in the class.
        /// </summary>
        /// <remarks>
        /// Uses the Api functions SetupDiGetClassDevs, SetupDiEnumDeviceInterfaces, SetupDiGetDeviceInterfaceDetail
        /// to get whether the device is not attached or is already attached. Gets handle to device if successful, 
        /// with overlap structure. Gets the device capabilities to get client buffer sizes for Read/Writes.
        /// </remarks>
        //===========================================================================
        public bool OpenDevice(UsbParameters Params)
        {
            // Returns true and stores the handle, path and capabilities only when an attached HID
            // interface matches both IDs. Each non-matching handle is closed before the next is
            // tried.
            Api.HIDD_ATTRIBUTES hidAttrib = new Api.HIDD_ATTRIBUTES();
            //Setup the parameters to the CreateFile Call (ie. Read/Write, ShareMode,...)
            Api.SECURITY_ATTRIBUTES MyHidSecurityAttribute = new Api.SECURITY_ATTRIBUTES();
            MyHidSecurityAttribute.lpSecurityDescriptor = IntPtr.Zero;
            // The handle is marked inheritable by child processes.
            MyHidSecurityAttribute.bInheritHandle = true;			// allow the handle to be inherited
            MyHidSecurityAttribute.nLength = (uint)Marshal.SizeOf(MyHidSecurityAttribute);
            bool deviceDetected = false;							// set to true when device is detected

            //Close the open device, if we're already open
            this.CloseDevice();

            //Now satisfy all those parameters then open the device
            try
            {
                ArrayList usbDevicePathNames = UsbFindDevices(this.guid);

                //This for loop iterates through all the devices on the guid bus types
                SafeFileHandle handle = null;
                foreach (string s in usbDevicePathNames)
                {
                    handle = Api.CreateFile(s, (uint)(Api.GenericAccessRights.GENERIC_READ |
                        Api.GenericAccessRights.GENERIC_WRITE),
                        (uint)(Api.FileShare.FILE_SHARE_READ | Api.FileShare.FILE_SHARE_WRITE), ref MyHidSecurityAttribute,
                        (uint)(Api.CreationDisposition.OPEN_EXISTING),
                        (uint)(Api.FileAttributes.FILE_FLAG_OVERLAPPED),
                        IntPtr.Zero);
                    if (!handle.IsInvalid)
                    {
                        //the file is opened, determine if this is our device
                        hidAttrib.Size = Marshal.SizeOf(hidAttrib);		//let API determine which device driver is by looking at hid struct
                        if (Api.HidD_GetAttributes(handle, ref hidAttrib) != 0)
                        {
                            // Start Debugging
                            System.Console.WriteLine("");
                            System.Console.WriteLine("Vendor ID: " + hidAttrib.VendorID.ToString("x"));
                            System.Console.WriteLine("Product ID: " + hidAttrib.ProductID.ToString("x"));
                            System.Console.WriteLine("Version Number: " + hidAttrib.VersionNumber.ToString("x"));
                            System.Console.WriteLine("HID Handle: " + handle.ToString());
                            // End Debugging

                            // Does this device match our device
                            int vendor = hidAttrib.VendorID & 0x0ffff;
                            UInt32 product = (uint)hidAttrib.ProductID & 0x0ffff;
                            if ((vendor == Params.VendorId) && (product == Params.ProductId))
                            {
                                System.Console.WriteLine("Device detected and opened");
                                deviceDetected = true;
                                this.devicePathName = s;
                                // The loop stops with handle still open on the matching device.
                                // That same handle is used below.
                                break;
                            }
                            // Else close and look again
                            else
                            {
                                handle.Close();
                                // deviceHandle is still null here, so this only clears isOpen and
                                // does not touch the handle just closed.
                                this.CloseDevice();
                                System.Console.WriteLine("Wrong device, closing");
                            }
                        }
                        else
                        {
                            System.Console.WriteLine("Error reading device attributes.");
                            handle.Close();
                            this.CloseDevice();
                        }
                    }
                }

                System.Console.WriteLine("");

                // If the device is detected store the handle
                if (deviceDetected == true)
                {
                    // Capabilities must be read before any report buffer is sized, because every
                    // buffer length comes from them.
                    GetDeviceCapabilities(handle);
                    this.deviceHandle = handle;

                }
                else
                {
                    System.Console.WriteLine("Device not found.");
                }

            }
            catch (Exception er)
            {
                // Any failure, including one from UsbFindDevices, surfaces as a UsbException
                // naming this method.
                throw new UsbException(MethodBase.GetCurrentMethod().ToString(), er);
            }
            return deviceDetected;
        }

        /// <summary>
        /// Closes the Device.
        /// </summary>
        /// <remarks>
        /// Closes the Device file handle in .NET.
        /// </remarks>
        //===========================================================================
        public void CloseDevice()
        {
            // isOpen is cleared first so SetCommand/GetCommand stop sending before the handle goes
            // away. Calling this twice is harmless.
            this.isOpen = false;
            if (this.deviceHandle != null)
            {
                this.deviceHandle.Close();
                this.devicePathName = string.Empty;
                this.deviceHandle = null;
            }
        }

        /// <summary>
        /// Gets a feature report from the device.
        /// </summary>
        /// <remarks>
        /// Prepends the nReportID with the returned buffer. The buffer length is
        /// retrieved from the FeatureReportByteLength variable obtained from the Device
        /// Capabilities function call.
        /// </remarks>
        /// <param name="nReportID">
        /// Report number to retrieve.
        /// </param>
        //===========================================================================
        public byte[] GetFeatureReport(byte nReportID, byte nBytes)
        {
            return GetFeatureReport(nReportID, nBytes, c_nFeatureReportRetries);
        }

        public byte[] GetFeatureReport(byte nReportID, byte nBytes, uint nRetries)
        {
            bool bSuccess = false;							// result retrieved via P/Invoke call
            int nError = 0;									// Error retrieved from .NET Invoke
            // One extra byte holds the report ID in front of the report data.
            byte[] inFeatureBuffer = new byte[(this.capabilities.FeatureReportByteLength + 1)];		// Data to retrieve
            inFeatureBuffer[0] = nReportID;					// REPORT ID

            // Retry this report if requred
            for (uint i = 0; i < nRetries; i++)
            {
                // Retries up to nRetries times (30 by default). nError keeps the last failure code
                // for the exception.
                bSuccess = Api.HidD_GetFeature(deviceHandle, ref inFeatureBuffer[0],
                                    inFeatureBuffer.Length);
                if (bSuccess) break;
                nError = Marshal.GetLastWin32Error();
            }

            // Copy USB HID FEATURE REPORT buffer to local buffer
            // Start at 1 to skip over the REPORT ID
            byte[] data = new byte[nBytes];
            if (bSuccess == true)
            {
                // Validate REPORT ID
                if (nReportID != inFeatureBuffer[0])
                {
                    throw new UsbException(string.Format("{0} - Report ID incorrect. Sent: {1} Received: {2}",
                        MethodBase.GetCurrentMethod().ToString(), nReportID, inFeatureBuffer[0]));
                }

                // Copy data to return array
                for (int i = 0; i < nBytes; i++)
                {
                    // i + 1 skips the report ID. nBytes must not exceed FeatureReportByteLength or
                    // this throws.
                    data[i] = inFeatureBuffer[i + 1];
                }
            }
            else
            {
                throw new UsbException(MethodBase.GetCurrentMethod().ToString() + " - HidD API error: " + nError);
            }

            return data;

        }	// end GetFeatureReport

        public void SetFeatureReport(byte nReportID, byte[] nData)
        {
            bool bSuccess = false;							// result retrieved via P/Invoke call
            int nError = 0;									// Error retrieved from .NET Invoke

            // Sanity check on reportID vs buffersize
            if (this.capabilities.FeatureReportByteLength <= nData.Length)
            {
                throw new UsbException(string.Format("{0} - Report {1} byte length {2}, data length {3}",
                    MethodBase.GetCurrentMethod().ToString(), nReportID, this.capabilities.FeatureReportByteLength,
                        nData.Length));
            }

            // Create send buffer with new address and length: + 1 is for REPORT ID
            byte[] sendBuffer;

            try
            {
                sendBuffer = new byte[this.capabilities.FeatureReportByteLength];
                sendBuffer[0] = nReportID;	// REPORT ID
                nData.CopyTo(sendBuffer, 1);
            }
            catch (Exception er)
            {
                throw new UsbException(MethodBase.GetCurrentMethod().ToString(), er);
            }

            // Retry this attempt if required
            for (uint i = 0; i < c_nFeatureReportRetries; i++)
            {
                // The whole report is sent, ID and data padded to the feature report's length, as
                // HidD_SetFeature asks.
                bSuccess = Api.HidD_SetFeature(deviceHandle, ref sendBuffer[0], sendBuffer.Length);
                nError = Marshal.GetLastWin32Error();
                if (bSuccess) break;
                nError = Marshal.GetLastWin32Error();
            }

            if (!bSuccess)
            {
                throw new UsbException(MethodBase.GetCurrentMethod().ToString() + " - HidD API error: " + nError);
            }

            return;

        }	// end SetFeatureReport

        /// <summary>
        /// Sends nData behind the report ID in one overlapped write. Each attempt gets a fresh
        /// event, overlapped and pinned buffer, and up to 3 attempts are made with a 100 ms wait
        /// each.
        /// </summary>
        public unsafe void SendOutputReport(byte nReportID, byte[] nData)
        {
            bool bSuccess = false;							// result retrieved via P/Invoke call
            int nError = 0;									// Error retrieved from .NET Invoke
            uint lpNumberOfBytesWritten;
            byte[] sendBuffer;
            // Retry this attempt if required
            for (int i = 0; i < c_nOutputReportRetries; i++)
            {
                this.outputReportComplete = new AutoResetEvent(false);
                Overlapped ovOutputReport = new Overlapped();
                NativeOverlapped* nativeOverlapped = ovOutputReport.Pack(new IOCompletionCallback(this.SendOutputReportCompletionCallback), null);

                // nData must be at most OutputReportByteLength - 1 bytes or CopyTo throws. For
                // example, the 63-byte serial packet needs an output length of 64.
                sendBuffer = new byte[this.capabilities.OutputReportByteLength];
                sendBuffer[0] = nReportID;	// REPORT ID
                nData.CopyTo(sendBuffer, 1);
                GCHandle gchSendBuffer = GCHandle.Alloc(sendBuffer, GCHandleType.Pinned);
                bSuccess = Api.WriteFile(this.deviceHandle, gchSendBuffer.AddrOfPinnedObject(), (uint)sendBuffer.Length, out lpNumberOfBytesWritten, nativeOverlapped);
                if (bSuccess)
                {
                    // The handle is bound to the thread pool, so a write done at once still
                    // queues its completion; it is waited for before the overlapped is freed.
                    this.outputReportComplete.WaitOne();
                }
                else
                {
                    nError = Marshal.GetLastWin32Error();
                    if (nError == (int)Api.ErrorCode.ERROR_IO_PENDING)
                    {
                        // Waits at most 100 ms so a send from the GUI thread does not block the
                        // form for long.
                        if (this.outputReportComplete.WaitOne(100))
                        {
                            bSuccess = true;
                        }
                        else
                        {
                            Console.WriteLine("USB SendOutputReport: Timeout waiting for asynchronous write!");
                            // The write is cancelled and its completion waited for, so the kernel
                            // is done with the buffer and overlapped before they are freed.
                            Api.CancelIo(this.deviceHandle);
                            this.outputReportComplete.WaitOne();
                        }
                    }
                }
                // Every attempt releases its pinned buffer, overlapped and event once the write is
                // over.
                if (gchSendBuffer.IsAllocated) gchSendBuffer.Free();
                Overlapped.Unpack(nativeOverlapped);
                Overlapped.Free(nativeOverlapped);
                this.outputReportComplete.Dispose();
                if (bSuccess)
                {
                    break;
                }
            }

            if (!bSuccess)
            {
                // ERROR_IO_PENDING as the last error means every attempt timed out rather than
                // being refused.
                if (nError == (int)Api.ErrorCode.ERROR_IO_PENDING)
                {
                    throw new UsbException(MethodBase.GetCurrentMethod().ToString() + " - API error: " + "Timeout waiting for asynchronous write!");
                }
                else
                {
                    throw new UsbException(MethodBase.GetCurrentMethod().ToString() + " - API error: " + nError);
                }
            }

            return;
        }

        /// <summary>
        /// Each attempt waits for its own write's completion before the next one starts, so this
        /// always signals the current attempt's event.
        /// </summary>
        public unsafe void SendOutputReportCompletionCallback(uint errorCode, uint numBytes, NativeOverlapped* pOVERLAP)
        {
            //fires when output report has been written
            outputReportComplete.Set();
        }

        /// <summary>
        /// Retrieves list of HID devices
        /// </summary>
        /// <param name="Guid">
        /// GUID retrieved from HidD_GetHidGuid
        /// </param>
        /// <returns></returns>
        //===========================================================================
        private ArrayList UsbFindDevices(Guid Guid)
        {
            ArrayList usbDevicePathNames = new ArrayList();		// Return list of device path names
            IntPtr hDevInfo = IntPtr.Zero;						// Internal Window Device Information For SetupApi
            IntPtr ptrSP_DEVICE_INTERFACE_DETAIL_DATA = IntPtr.Zero;

            try
            {
                //Get Device Information for HID bus
                hDevInfo = Api.SetupDiGetClassDevs(ref Guid, null, IntPtr.Zero,
                    (uint)Api.ClassDevsFlags.DIGCF_PRESENT | (uint)Api.ClassDevsFlags.DIGCF_INTERFACEDEVICE);
                // SetupDiGetClassDevs returns INVALID_HANDLE_VALUE (-1) on failure.
                if ((int)hDevInfo == -1)
                {
                    throw new UsbException(string.Format("{0} API (SetupDiGetClassDevs) Last Error: {1}",
                        MethodBase.GetCurrentMethod(), Marshal.GetLastWin32Error()));
                }

                //Next get get each Device Interface Information:
                // *	Prepare the structures
                // *	Microsoft Windows OS save the data returned into the structures as
                // *	the interface enumerator reaches the end of the list. This is easily 
                // *	detected by checking if the result is false and the result from GetLastError is
                // *	ERROR_NO_MORE_ITEMS

                UInt32 nDevNum = 0;									// Device Number

                // Prepare the structures to be passed into the API functions
                Api.SP_DEVICE_INTERFACE_DATA diData = new Api.SP_DEVICE_INTERFACE_DATA();
                diData.cbSize = (uint)Marshal.SizeOf(diData);

                // The loop ends when enumeration returns false, normally with ERROR_NO_MORE_ITEMS.
                // The index nDevNum must advance by one each pass.
                while (Api.SetupDiEnumDeviceInterfaces(hDevInfo, IntPtr.Zero, ref Guid, nDevNum, ref diData))
                {
                    // Determine Detail:
                    // *	Detail buffer will hold all device interface details
                    // *	from UBS devices.
                    UInt32 nSize = 0;
                    // The first call passes no buffer only to learn the required size in nSize.
                    // ERROR_INSUFFICIENT_BUFFER is the expected failure.
                    if (!Api.SetupDiGetDeviceInterfaceDetail(hDevInfo, ref diData, IntPtr.Zero, 0, ref nSize, IntPtr.Zero) &&
                        Marshal.GetLastWin32Error() != (int)Api.ErrorCode.ERROR_INSUFFICIENT_BUFFER)
                    {
                        throw new UsbException(string.Format("{0} API (SetupDiGetDeviceInterfaceDetail) Last Error: {1}",
                            MethodBase.GetCurrentMethod(), Marshal.GetLastWin32Error()));
                    }

                    // Now do error checking to make sure we got the Win32 structure size
                    Api.SP_DEVICE_INTERFACE_DETAIL_DATA diDetailData = new Api.SP_DEVICE_INTERFACE_DETAIL_DATA();
                    diDetailData.cbSize = (uint)Marshal.SizeOf(diDetailData);
                    // Allocate unmanaged memory for the detail buffer
                    ptrSP_DEVICE_INTERFACE_DETAIL_DATA = Marshal.AllocHGlobal((int)nSize);
                    // Write cbSize to the unmanaged memory
                    Marshal.WriteInt32(ptrSP_DEVICE_INTERFACE_DETAIL_DATA, (IntPtr.Size == 4) ? (4 + Marshal.SystemDefaultCharSize) : 8);

                    // Now do call to actually get the device interface detail data
                    if (!Api.SetupDiGetDeviceInterfaceDetail(hDevInfo, ref diData, ptrSP_DEVICE_INTERFACE_DETAIL_DATA, nSize, ref nSize, IntPtr.Zero))		// now get device data from internal to managed space
                    {
                        throw new UsbException(string.Format("{0} API (SetupDiGetDeviceInterfaceDetail) Last Error: {1}",
                            MethodBase.GetCurrentMethod(), Marshal.GetLastWin32Error()));
                    }

                    // Now we are ready to display the path name of the HID device
                    // *	Build the path name by traversing the structures
                    IntPtr pDevicePathName = new IntPtr((ptrSP_DEVICE_INTERFACE_DETAIL_DATA.ToInt64() + 4));
                    usbDevicePathNames.Add(Marshal.PtrToStringAuto(pDevicePathName));

                    // Clean up the unmanaged memory allocations
                    Marshal.FreeHGlobal(ptrSP_DEVICE_INTERFACE_DETAIL_DATA);
                    // Reset after freeing so the finally block does not free it again.
                    ptrSP_DEVICE_INTERFACE_DETAIL_DATA = IntPtr.Zero;

                    // Whats next device
                    nDevNum += 1;
                }

                return usbDevicePathNames;
            }
            catch (Exception er)
            {
                if (typeof(UsbException).IsInstanceOfType(er))
                    throw er;
                else
                    throw new UsbException(MethodBase.GetCurrentMethod().ToString(), er);
            }
            finally
            {
                if (ptrSP_DEVICE_INTERFACE_DETAIL_DATA != IntPtr.Zero)
                    Marshal.FreeHGlobal(ptrSP_DEVICE_INTERFACE_DETAIL_DATA);
                if (hDevInfo != IntPtr.Zero)
                    Api.SetupDiDestroyDeviceInfoList(hDevInfo);
            }
        }	// end UsbFindDevices


        /// <summary>
        /// Gets a device's capabilities.
        /// </summary>
        /// <remarks>
        /// Called during Connect
        /// </remarks>
        //===========================================================================
        private void GetDeviceCapabilities(SafeHandle hidHandle)
        {
            IntPtr ipHIDPreparsedData = IntPtr.Zero;	// address returned from GetPreParsedData

            try
            {
                // Get the Windows HID parsed data
                Api.HidD_GetPreparsedData(hidHandle, ref ipHIDPreparsedData);

                //Update Capabilities Struct
                if (Api.HidP_GetCaps(ipHIDPreparsedData, ref capabilities) != 0)
                {
                    System.Console.WriteLine("Device Capabilities:");

                    // Report the device capabilities
                    System.Console.WriteLine("\tUsage: " + capabilities.Usage.ToString("x"));
                    System.Console.WriteLine("\tUsage Page: " + capabilities.UsagePage.ToString("x"));
                    System.Console.WriteLine("\tInput Report Byte Length: " + capabilities.InputReportByteLength);
                    System.Console.WriteLine("\tOutput Report Byte Length: " + capabilities.OutputReportByteLength);
                    System.Console.WriteLine("\tFeature Report Byte Length: " + capabilities.FeatureReportByteLength);
                    System.Console.WriteLine("\tNumber of Link Collection Nodes: " + capabilities.NumberLinkCollectionNodes);
                    System.Console.WriteLine("\tNumber of Input Button Caps: " + capabilities.NumberInputButtonCaps);
                    System.Console.WriteLine("\tNumber of Input Value Caps: " + capabilities.NumberInputValueCaps);
                    System.Console.WriteLine("\tNumber of Input Data Indices: " + capabilities.NumberInputDataIndices);
                    System.Console.WriteLine("\tNumber of Output Button Caps: " + capabilities.NumberOutputButtonCaps);
                    System.Console.WriteLine("\tNumber of Output Value Caps: " + capabilities.NumberOutputValueCaps);
                    System.Console.WriteLine("\tNumber of Output Data Indices: " + capabilities.NumberOutputDataIndices);
                    System.Console.WriteLine("\tNumber of Feature Button Caps: " + capabilities.NumberFeatureButtonCaps);
                    System.Console.WriteLine("\tNumber of Feature Value Caps: " + capabilities.NumberFeatureValueCaps);
                    System.Console.WriteLine("\tNumber of Feature Data Indices: " + capabilities.NumberFeatureDataIndices);
                    System.Console.WriteLine("");

                    // Free the memory retrieved from HidD_GetPreparsedData
                    Api.HidD_FreePreparsedData(ref ipHIDPreparsedData);
                }
            }
            catch (Exception er)
            {
                throw new UsbException(MethodBase.GetCurrentMethod().ToString(), er);
            }

        }
    }	// end HIDDevice

    /// <summary>
    /// Usb exception is the base class wrapper for the other exceptions used in
    /// this class. This exception is thrown for General API errors.
    /// </summary>
    //===========================================================================
    class UsbException : System.ApplicationException
    {
        public UsbException(string Message) : base(Message) { }
        public UsbException(string Message, System.Exception innerException) : base(Message, innerException)
        {
        }
    }

    /// <summary>
    /// USB Parameters.
    /// </summary>
    public class UsbParameters
    {
        private uint m_nVendorId;
        private uint m_nProductId;

        /// <summary>
        /// The defaults of 0:0 match no device.
        /// </summary>
        public UsbParameters() : this(0u, 0u) { }
        public UsbParameters(uint VendorId, uint ProductId)
        {
            this.VendorId = VendorId;
            this.ProductId = ProductId;
        }

        public uint VendorId
        {
            get { return m_nVendorId; }
            set { m_nVendorId = value; }
        }

        public uint ProductId
        {
            get { return m_nProductId; }
            set { m_nProductId = value; }
        }

        public override bool Equals(object comparand)
        {
            try
            {
                // A non-UsbParameters argument makes the cast throw, and null makes the member
                // access throw. Both cases return false.
                UsbParameters p = (UsbParameters)comparand;
                return (p.VendorId == VendorId && p.ProductId == ProductId);
            }
            catch
            {
                return false;
            }
        }

        public bool Equals(UsbParameters comparand)
        {
            try
            {
                return (comparand.VendorId == VendorId && comparand.ProductId == ProductId);
            }
            catch
            {
                return false;
            }
        }

        public override int GetHashCode()
        {
            // XOR keeps equal parameters hashing equal. Swapped IDs, such as 1:2 and 2:1, share a
            // hash.
            return (int)(VendorId ^ ProductId);
        }

        public static bool operator ==(UsbParameters a, UsbParameters b)
        {
            // If both are null, or both are same instance, return true.
            if (System.Object.ReferenceEquals(a, b))
            {
                return true;
            }

            // If one is null, but not both, return false.
            if (((object)a == null) || ((object)b == null))
            {
                return false;
            }

            return (a.VendorId == b.VendorId && a.ProductId == b.ProductId);
        }

        public static bool operator !=(UsbParameters a, UsbParameters b)
        {
            return !(a == b);
        }
    }
}
