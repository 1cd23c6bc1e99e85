/*
 * Shows a dialog of an amplifier's Ethernet, Multi-Loop Monitor and Dante network values, and lets
 * the user send new network settings to it. The owner sets the public properties before showing
 * the form. The Load handler copies them into read-only text boxes, hiding the MLM group for the
 * DL210 model and the Dante group when the Dante MAC is all FF. The Setup button opens
 * NetworkConfigForm with this form. On OK it sends the static-IP and MLM ping settings, read from
 * the same properties, to parent.ampInterface as named commands, then redraws the MLM boxes.
 */
namespace FenviVio {
  using System;
  using System.ComponentModel;
  using System.Drawing;
  using System.Net;
  using System.Threading;
  using System.Windows.Forms;

  // Dialog for Network Information and Settings 
  public class NetworkInfoForm : Form 
  {
    // parent form
    private MainForm parent;

    // system components
    private IContainer components = null;

    // network interface information
    private bool useStaticIP = true;
    /// <summary>
    /// The Static values are sent by the Setup handler only when UseStaticIP is true; they are
    /// never displayed.
    /// </summary>
    private string staticIP = "N/A";
    private string staticSubnetMask = "N/A";
    private string staticGateway = "N/A";
    private string staticDNS = "N/A";
    /// <summary>
    /// Shown in the Ethernet group on Load; none of these five assigned values is sent back to the
    /// amplifier.
    /// </summary>
    private string assignedIP = "N/A";
    private string assignedSubnetMask = "N/A";
    private string assignedGateway = "N/A";
    private string assignedDNS = "N/A";
    private string macAddress = "N/A";

    // MLM information
    private string assignedMLMPingType = "Off";
    /// <summary>
    /// These MLM values are both displayed and, after Setup returns OK, sent back as nsping
    /// commands.
    /// </summary>
    private string assignedMLMIP = "N/A";
    private string assignedMLMPort = "1976";
    private string assignedMLMTime = "N/A";
    /// <summary>
    /// Empty means the host-name box shows the MLM IP instead, so with both defaults it shows N/A.
    /// </summary>
    private string assignedMLMHostName = "";

    // Dante interface information
    private string danteAssignedIP = "N/A";
    private string danteAssignedSubnetMask = "N/A";
    private string danteAssignedGateway = "N/A";
    /// <summary>
    /// Exactly FF:FF:FF:FF:FF:FF hides the Dante group on Load; the default N/A keeps it visible.
    /// </summary>
    private string danteMacAddress = "N/A";
    private string danteName = "";
    private string danteDefaultName = "";

    // UI objects
    private Label labelIPAddress;
    private Label labelSubnetMask;
    private Label labelGateway;
    private Label labelMacAddress;
    private GroupBox groupBoxNetworkInterface;
    private TextBox textBoxMacAddress;
    private TextBox textBoxGateway;
    private TextBox textBoxSubnetMask;
    private TextBox textBoxIPAddress;
    /// <summary>
    /// Hidden on Load by the Dante MAC check; its text boxes are filled only when it is shown.
    /// </summary>
    private GroupBox groupBoxDanteInterface;
    private TextBox textBoxDanteDefaultName;
    private TextBox textBoxDanteName;
    private Label labelDanteDefaultName;
    private Label labelDanteName;
    private TextBox textBoxDanteMacAddress;
    private TextBox textBoxDanteGateway;
    private TextBox textBoxDanteSubnetMask;
    private TextBox textBoxDanteIPAddress;
    private Label labelDanteIPAddress;
    private Label labelDanteMacAddress;
    private Label labelDanteSubnetMask;
    private Label labelDanteGateway;
    private TextBox textBoxDNSIPAddress;
    private Label labelDNSIPAddress;
    /// <summary>
    /// Starts disabled in InitializeComponent; Load enables it when parent.ampInterface.IsOpen,
    /// checked only once at load time.
    /// </summary>
    private Button buttonNetworkSetup;
    /// <summary>
    /// Hidden on Load when parent.appState.AmpModel is DL210.
    /// </summary>
    private GroupBox groupBoxMLM;

    private TextBox textBoxMLMIPAddress;
    private Label labelMLMIPAddress;
    private TextBox textBoxMLMPingType;
    private Label labelMLMPingType;
    private TextBox textBoxMLMHostName;
    private Label labelMLMHostName;
    private TextBox textBoxMLMTime;
    private Label labelMLMTime;
    private TextBox textBoxMLMPortNumber;
    private Label labelMLMPortNumber;

    /// <summary>
    /// Keeps the owner so Load can read parent.appState and parent.ampInterface and Setup can send
    /// commands; the parameterless constructor leaves it null.
    /// </summary>
    public NetworkInfoForm(MainForm parent)
    {
      // record parent
      this.parent = parent;
      
      // required for Windows Form Designer support
      InitializeComponent();
    }

    // public accessors
    public bool UseStaticIP
    {
      get { return useStaticIP; }
      set { useStaticIP = value; }
    }

    public string StaticIP
    {
      get { return staticIP; }
      set { staticIP = value; }
    }

    public string StaticSubnetMask
    {
      get { return staticSubnetMask; }
      set { staticSubnetMask = value; }
    }

    public string StaticGateway
    {
      get { return staticGateway; }
      set { staticGateway = value; }
    }

    public string StaticDNS
    {
      get { return staticDNS; }
      set { staticDNS = value; }
    }

    public string AssignedIP
    {
      get { return assignedIP; }
      set { assignedIP = value; }
    }

    public string AssignedSubnetMask
    {
      get { return assignedSubnetMask; }
      set { assignedSubnetMask = value; }
    }

    public string AssignedGateway
    {
      get { return assignedGateway; }
      set { assignedGateway = value; }
    }

    public string AssignedDNS
    {
      get { return assignedDNS; }
      set { assignedDNS = value; }
    }

    public string MacAddress
    {
      get { return macAddress; }
      set { macAddress = value; }
    }

    public string AssignedMLMPingType
    {
      get { return assignedMLMPingType; }
      set { assignedMLMPingType = value; }
    }

    public string AssignedMLMIP
    {
      get { return assignedMLMIP; }
      set { assignedMLMIP = value; }
    }

    public string AssignedMLMPort
    {
      get { return assignedMLMPort; }
      set { assignedMLMPort = value; }
    }

    public string AssignedMLMTime
    {
      get { return assignedMLMTime; }
      set { assignedMLMTime = value; }
    }

    public string AssignedMLMHostName
    {
      get { return assignedMLMHostName; }
      set { assignedMLMHostName = value; }
    }

    public string DanteAssignedIP
    {
      get { return danteAssignedIP; }
      set { danteAssignedIP = value; }
    }

    public string DanteAssignedSubnetMask
    {
      get { return danteAssignedSubnetMask; }
      set { danteAssignedSubnetMask = value; }
    }

    public string DanteAssignedGateway
    {
      get { return danteAssignedGateway; }
      set { danteAssignedGateway = value; }
    }

    public string DanteMacAddress
    {
      get { return danteMacAddress; }
      set { danteMacAddress = value; }
    }

    public string DanteName
    {
      get { return danteName; }
      set { danteName = value; }
    }

    public string DanteDefaultName
    {
      get { return danteDefaultName; }
      set { danteDefaultName = value; }
    }


    // parameterless constructor (required by WinForms)
    public NetworkInfoForm()
    {
      // required for Windows Form Designer support
      InitializeComponent();
    }

    /// <summary>
    /// Runs when the form first loads, so the properties must be set before the form is shown;
    /// later property changes reach only the MLM boxes, through the refresh in the Setup handler.
    /// </summary>
    private void NetworkInfoForm_Load(object sender, EventArgs e)
    {
      // network interface info
      textBoxIPAddress.Text = AssignedIP;
      textBoxSubnetMask.Text = AssignedSubnetMask;
      textBoxGateway.Text = AssignedGateway;
      textBoxDNSIPAddress.Text = AssignedDNS;
      textBoxMacAddress.Text = MacAddress;

      // MLM info
      if (parent.appState.AmpModel == AppState.eAmpModel.DL210)
      {
        // DL210 has no MLM support
        groupBoxMLM.Visible = false;
      }
      else
      {
        groupBoxMLM.Visible = true;
        textBoxMLMPingType.Text = AssignedMLMPingType;
        textBoxMLMIPAddress.Text = AssignedMLMIP;
        textBoxMLMPortNumber.Text = AssignedMLMPort;
        textBoxMLMTime.Text = AssignedMLMTime;

        // if host name specified, display it instead of IP address
        if (AssignedMLMHostName != String.Empty)
        {
          textBoxMLMHostName.Text = AssignedMLMHostName;
        }
        else
        {
          // With the default empty host name, the MLM IP takes its place in this box.
          textBoxMLMHostName.Text = AssignedMLMIP;
        }
      }

      // dante interface info
      if (danteMacAddress == "FF:FF:FF:FF:FF:FF") 
      {
        // no DDM ports installed
        groupBoxDanteInterface.Visible = false;
      }
      else
      {
        // DDM ports installed
        groupBoxDanteInterface.Visible = true;
        // These boxes keep their empty designer text while the group is hidden.
        textBoxDanteIPAddress.Text = DanteAssignedIP;
        textBoxDanteSubnetMask.Text = DanteAssignedSubnetMask;
        textBoxDanteGateway.Text = DanteAssignedGateway;
        textBoxDanteMacAddress.Text = DanteMacAddress;
        textBoxDanteName.Text = DanteName;
        textBoxDanteDefaultName.Text = DanteDefaultName;
      }

      // if we are connected to the amplifier, network setup button is enabled
      if (parent.ampInterface.IsOpen)
      {
        buttonNetworkSetup.Enabled = true;
      }
      else
      {
        buttonNetworkSetup.Enabled = false;
      }
    }

    // Network Setup button click
    private void buttonNetworkSetup_Click(object sender, EventArgs e)
    {
      // show the network config dialog
      NetworkConfigForm networkConfigForm;
 
      // Passing this form gives the config dialog access to these properties, and every value sent
      // below is read from them after it closes.
      networkConfigForm = new NetworkConfigForm(this);

      // Cancel or any result other than OK sends nothing, and the dialog is still disposed below.
      if (networkConfigForm.ShowDialog() == DialogResult.OK)
      {
        string hostName;
        string pingProtocol;

        if (UseStaticIP == true)
        {
          // Commands go out in order: the flag, address, prefix length, gateway, DNS.
          // StaticSubnetMask must parse as an IPv4 address, or IPAddress.Parse throws after the
          // first two commands are already sent.
          parent.ampInterface.SetCommand("", "netusestaticip", 1);
          parent.ampInterface.SetCommand("", "netip", StaticIP);

          // convert subnet mask from string format to binary format
          uint mask = (uint)(IPAddress.NetworkToHostOrder(BitConverter.ToInt32((IPAddress.Parse(StaticSubnetMask)).GetAddressBytes(), 0)));
          Console.WriteLine(mask);

          uint bit = 0x80000000;
          int i = 0;

          while ((bit > 0) && ((bit & mask) != 0))
          {
            i++;
            bit = bit >> 1;
          }

          // netsubm takes the prefix length as an int, not the dotted mask string sent for the
          // other addresses.
          parent.ampInterface.SetCommand("", "netsubm", i);
          parent.ampInterface.SetCommand("", "netgw", StaticGateway);
          parent.ampInterface.SetCommand("", "netdns", StaticDNS);
        }
        else
        {
          // With DHCP only the flag 0 is sent, and the stored static values are left untouched.
          parent.ampInterface.SetCommand("", "netusestaticip", 0);
        }

        // hostname
        hostName = AssignedMLMHostName;

        // ping IP address
        parent.ampInterface.SetCommand("", "nspingip", AssignedMLMIP);

        // ping port number
        parent.ampInterface.SetCommand("", "nspingport", AssignedMLMPort);

        // ping protocol
        if (AssignedMLMPingType == "TCP")
        {
          // Ping type text maps to IP protocol numbers, TCP 6 and UDP 17; the match is exact and
          // case-sensitive, so any other string, including Off, sends 0.
          pingProtocol = "6";         // TCP = 6
        }
        else if (AssignedMLMPingType == "UDP")
        {
          pingProtocol = "17";        // UDP = 17
        }
        else
        {
          pingProtocol = "0";         // Off = 0
        }
        // The protocol goes out as a numeric string, while the IP, port, interval and host name
        // are sent as the stored text.
        parent.ampInterface.SetCommand("", "nspingprotocol", pingProtocol);

        // ping interval
        parent.ampInterface.SetCommand("", "nspinginterval", AssignedMLMTime);

        // hostname
        parent.ampInterface.SetCommand("", "nspinghostname", hostName);

        // delay briefly for the amplifier to update, then refresh
        Thread.Sleep(1000);

        // reinitialize this dialog's values, in case changes were made
        textBoxMLMPingType.Text = AssignedMLMPingType;
        // These reread the same properties as Load, so they show any values changed through this
        // form's setters while the config dialog was open; the Ethernet and Dante boxes are not
        // refreshed here.
        textBoxMLMIPAddress.Text = AssignedMLMIP;
        textBoxMLMPortNumber.Text = AssignedMLMPort;
        textBoxMLMTime.Text = AssignedMLMTime;

        // if host name specified, display it instead of IP address
        if (AssignedMLMHostName != String.Empty)
        {
          // Same host-name fallback rule as in Load.
          textBoxMLMHostName.Text = AssignedMLMHostName;
        }
        else
        {
          textBoxMLMHostName.Text = AssignedMLMIP;
        }
      } 
      // A form closed after ShowDialog is only hidden, so it is disposed here.
      networkConfigForm.Dispose();
    }

    // This method is called by Win Forms to clean up any resources
    // being used.
    protected override void Dispose( bool disposing )
    {
      // InitializeComponent never assigns components, so it stays null and this branch does
      // nothing; base.Dispose still releases the form and its child controls.
      if( disposing && (components != null) )
        components.Dispose();
      base.Dispose( disposing );
    }

    #region Windows Form Designer Generated Code


    // The InitializeComponent method is required for Windows Forms
    // designer support.  Do not modify the contents of this
    // method with the code editor.
    private void InitializeComponent()
    {
      this.labelIPAddress = new System.Windows.Forms.Label();
      this.labelSubnetMask = new System.Windows.Forms.Label();
      this.labelGateway = new System.Windows.Forms.Label();
      this.labelMacAddress = new System.Windows.Forms.Label();
      this.groupBoxNetworkInterface = new System.Windows.Forms.GroupBox();
      this.textBoxDNSIPAddress = new System.Windows.Forms.TextBox();
      this.labelDNSIPAddress = new System.Windows.Forms.Label();
      this.textBoxMacAddress = new System.Windows.Forms.TextBox();
      this.textBoxGateway = new System.Windows.Forms.TextBox();
      this.textBoxSubnetMask = new System.Windows.Forms.TextBox();
      this.textBoxIPAddress = new System.Windows.Forms.TextBox();
      this.groupBoxDanteInterface = new System.Windows.Forms.GroupBox();
      this.textBoxDanteDefaultName = new System.Windows.Forms.TextBox();
      this.textBoxDanteName = new System.Windows.Forms.TextBox();
      this.labelDanteDefaultName = new System.Windows.Forms.Label();
      this.labelDanteName = new System.Windows.Forms.Label();
      this.textBoxDanteMacAddress = new System.Windows.Forms.TextBox();
      this.textBoxDanteGateway = new System.Windows.Forms.TextBox();
      this.textBoxDanteSubnetMask = new System.Windows.Forms.TextBox();
      this.textBoxDanteIPAddress = new System.Windows.Forms.TextBox();
      this.labelDanteIPAddress = new System.Windows.Forms.Label();
      this.labelDanteMacAddress = new System.Windows.Forms.Label();
      this.labelDanteSubnetMask = new System.Windows.Forms.Label();
      this.labelDanteGateway = new System.Windows.Forms.Label();
      this.buttonNetworkSetup = new System.Windows.Forms.Button();
      this.groupBoxMLM = new System.Windows.Forms.GroupBox();
      this.textBoxMLMPingType = new System.Windows.Forms.TextBox();
      this.labelMLMPingType = new System.Windows.Forms.Label();
      this.textBoxMLMHostName = new System.Windows.Forms.TextBox();
      this.labelMLMHostName = new System.Windows.Forms.Label();
      this.textBoxMLMTime = new System.Windows.Forms.TextBox();
      this.labelMLMTime = new System.Windows.Forms.Label();
      this.textBoxMLMPortNumber = new System.Windows.Forms.TextBox();
      this.labelMLMPortNumber = new System.Windows.Forms.Label();
      this.textBoxMLMIPAddress = new System.Windows.Forms.TextBox();
      this.labelMLMIPAddress = new System.Windows.Forms.Label();
      this.groupBoxNetworkInterface.SuspendLayout();
      this.groupBoxDanteInterface.SuspendLayout();
      this.groupBoxMLM.SuspendLayout();
      this.SuspendLayout();
      // 
      // labelIPAddress
      // 
      this.labelIPAddress.AutoSize = true;
      this.labelIPAddress.Location = new System.Drawing.Point(42, 48);
      this.labelIPAddress.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
      this.labelIPAddress.Name = "labelIPAddress";
      this.labelIPAddress.Size = new System.Drawing.Size(122, 25);
      this.labelIPAddress.TabIndex = 0;
      this.labelIPAddress.Text = "IP Address:";
      // 
      // labelSubnetMask
      // 
      this.labelSubnetMask.AutoSize = true;
      this.labelSubnetMask.Location = new System.Drawing.Point(42, 110);
      this.labelSubnetMask.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
      this.labelSubnetMask.Name = "labelSubnetMask";
      this.labelSubnetMask.Size = new System.Drawing.Size(144, 25);
      this.labelSubnetMask.TabIndex = 1;
      this.labelSubnetMask.Text = "Subnet Mask:";
      // 
      // labelGateway
      // 
      this.labelGateway.AutoSize = true;
      this.labelGateway.Location = new System.Drawing.Point(42, 171);
      this.labelGateway.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
      this.labelGateway.Name = "labelGateway";
      this.labelGateway.Size = new System.Drawing.Size(102, 25);
      this.labelGateway.TabIndex = 2;
      this.labelGateway.Text = "Gateway:";
      // 
      // labelMacAddress
      // 
      this.labelMacAddress.AutoSize = true;
      this.labelMacAddress.Location = new System.Drawing.Point(42, 294);
      this.labelMacAddress.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
      this.labelMacAddress.Name = "labelMacAddress";
      this.labelMacAddress.Size = new System.Drawing.Size(150, 25);
      this.labelMacAddress.TabIndex = 3;
      this.labelMacAddress.Text = "MAC Address:";
      // 
      // groupBoxNetworkInterface
      // 
      this.groupBoxNetworkInterface.Controls.Add(this.textBoxDNSIPAddress);
      this.groupBoxNetworkInterface.Controls.Add(this.labelDNSIPAddress);
      this.groupBoxNetworkInterface.Controls.Add(this.textBoxMacAddress);
      this.groupBoxNetworkInterface.Controls.Add(this.textBoxGateway);
      this.groupBoxNetworkInterface.Controls.Add(this.textBoxSubnetMask);
      this.groupBoxNetworkInterface.Controls.Add(this.textBoxIPAddress);
      this.groupBoxNetworkInterface.Controls.Add(this.labelIPAddress);
      this.groupBoxNetworkInterface.Controls.Add(this.labelMacAddress);
      this.groupBoxNetworkInterface.Controls.Add(this.labelSubnetMask);
      this.groupBoxNetworkInterface.Controls.Add(this.labelGateway);
      this.groupBoxNetworkInterface.Location = new System.Drawing.Point(17, 23);
      this.groupBoxNetworkInterface.Margin = new System.Windows.Forms.Padding(6);
      this.groupBoxNetworkInterface.Name = "groupBoxNetworkInterface";
      this.groupBoxNetworkInterface.Padding = new System.Windows.Forms.Padding(6);
      this.groupBoxNetworkInterface.Size = new System.Drawing.Size(460, 356);
      this.groupBoxNetworkInterface.TabIndex = 4;
      this.groupBoxNetworkInterface.TabStop = false;
      this.groupBoxNetworkInterface.Text = "Ethernet Interface";
      // 
      // textBoxDNSIPAddress
      // 
      this.textBoxDNSIPAddress.Location = new System.Drawing.Point(222, 227);
      this.textBoxDNSIPAddress.Margin = new System.Windows.Forms.Padding(6);
      this.textBoxDNSIPAddress.Name = "textBoxDNSIPAddress";
      this.textBoxDNSIPAddress.ReadOnly = true;
      this.textBoxDNSIPAddress.Size = new System.Drawing.Size(208, 31);
      this.textBoxDNSIPAddress.TabIndex = 10;
      // 
      // labelDNSIPAddress
      // 
      this.labelDNSIPAddress.AutoSize = true;
      this.labelDNSIPAddress.Location = new System.Drawing.Point(42, 233);
      this.labelDNSIPAddress.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
      this.labelDNSIPAddress.Name = "labelDNSIPAddress";
      this.labelDNSIPAddress.Size = new System.Drawing.Size(172, 25);
      this.labelDNSIPAddress.TabIndex = 9;
      this.labelDNSIPAddress.Text = "DNS IP Address:";
      // 
      // textBoxMacAddress
      // 
      this.textBoxMacAddress.Location = new System.Drawing.Point(222, 288);
      this.textBoxMacAddress.Margin = new System.Windows.Forms.Padding(6);
      this.textBoxMacAddress.Name = "textBoxMacAddress";
      this.textBoxMacAddress.ReadOnly = true;
      this.textBoxMacAddress.Size = new System.Drawing.Size(208, 31);
      this.textBoxMacAddress.TabIndex = 8;
      // 
      // textBoxGateway
      // 
      this.textBoxGateway.Location = new System.Drawing.Point(222, 165);
      this.textBoxGateway.Margin = new System.Windows.Forms.Padding(6);
      this.textBoxGateway.Name = "textBoxGateway";
      this.textBoxGateway.ReadOnly = true;
      this.textBoxGateway.Size = new System.Drawing.Size(208, 31);
      this.textBoxGateway.TabIndex = 7;
      // 
      // textBoxSubnetMask
      // 
      this.textBoxSubnetMask.Location = new System.Drawing.Point(222, 104);
      this.textBoxSubnetMask.Margin = new System.Windows.Forms.Padding(6);
      this.textBoxSubnetMask.Name = "textBoxSubnetMask";
      this.textBoxSubnetMask.ReadOnly = true;
      this.textBoxSubnetMask.Size = new System.Drawing.Size(208, 31);
      this.textBoxSubnetMask.TabIndex = 6;
      // 
      // textBoxIPAddress
      // 
      this.textBoxIPAddress.Location = new System.Drawing.Point(222, 42);
      this.textBoxIPAddress.Margin = new System.Windows.Forms.Padding(6);
      this.textBoxIPAddress.Name = "textBoxIPAddress";
      this.textBoxIPAddress.ReadOnly = true;
      this.textBoxIPAddress.Size = new System.Drawing.Size(208, 31);
      this.textBoxIPAddress.TabIndex = 5;
      // 
      // groupBoxDanteInterface
      // 
      this.groupBoxDanteInterface.Controls.Add(this.textBoxDanteDefaultName);
      this.groupBoxDanteInterface.Controls.Add(this.textBoxDanteName);
      this.groupBoxDanteInterface.Controls.Add(this.labelDanteDefaultName);
      this.groupBoxDanteInterface.Controls.Add(this.labelDanteName);
      this.groupBoxDanteInterface.Controls.Add(this.textBoxDanteMacAddress);
      this.groupBoxDanteInterface.Controls.Add(this.textBoxDanteGateway);
      this.groupBoxDanteInterface.Controls.Add(this.textBoxDanteSubnetMask);
      this.groupBoxDanteInterface.Controls.Add(this.textBoxDanteIPAddress);
      this.groupBoxDanteInterface.Controls.Add(this.labelDanteIPAddress);
      this.groupBoxDanteInterface.Controls.Add(this.labelDanteMacAddress);
      this.groupBoxDanteInterface.Controls.Add(this.labelDanteSubnetMask);
      this.groupBoxDanteInterface.Controls.Add(this.labelDanteGateway);
      this.groupBoxDanteInterface.Location = new System.Drawing.Point(985, 23);
      this.groupBoxDanteInterface.Margin = new System.Windows.Forms.Padding(6);
      this.groupBoxDanteInterface.Name = "groupBoxDanteInterface";
      this.groupBoxDanteInterface.Padding = new System.Windows.Forms.Padding(6);
      this.groupBoxDanteInterface.Size = new System.Drawing.Size(460, 413);
      this.groupBoxDanteInterface.TabIndex = 9;
      this.groupBoxDanteInterface.TabStop = false;
      this.groupBoxDanteInterface.Text = "Dante Interface";
      // 
      // textBoxDanteDefaultName
      // 
      this.textBoxDanteDefaultName.Location = new System.Drawing.Point(222, 350);
      this.textBoxDanteDefaultName.Margin = new System.Windows.Forms.Padding(6);
      this.textBoxDanteDefaultName.Name = "textBoxDanteDefaultName";
      this.textBoxDanteDefaultName.ReadOnly = true;
      this.textBoxDanteDefaultName.Size = new System.Drawing.Size(208, 31);
      this.textBoxDanteDefaultName.TabIndex = 12;
      // 
      // textBoxDanteName
      // 
      this.textBoxDanteName.Location = new System.Drawing.Point(222, 288);
      this.textBoxDanteName.Margin = new System.Windows.Forms.Padding(6);
      this.textBoxDanteName.Name = "textBoxDanteName";
      this.textBoxDanteName.ReadOnly = true;
      this.textBoxDanteName.Size = new System.Drawing.Size(208, 31);
      this.textBoxDanteName.TabIndex = 11;
      // 
      // labelDanteDefaultName
      // 
      this.labelDanteDefaultName.AutoSize = true;
      this.labelDanteDefaultName.Location = new System.Drawing.Point(42, 356);
      this.labelDanteDefaultName.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
      this.labelDanteDefaultName.Name = "labelDanteDefaultName";
      this.labelDanteDefaultName.Size = new System.Drawing.Size(148, 25);
      this.labelDanteDefaultName.TabIndex = 10;
      this.labelDanteDefaultName.Text = "Default Name:";
      // 
      // labelDanteName
      // 
      this.labelDanteName.AutoSize = true;
      this.labelDanteName.Location = new System.Drawing.Point(42, 294);
      this.labelDanteName.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
      this.labelDanteName.Name = "labelDanteName";
      this.labelDanteName.Size = new System.Drawing.Size(74, 25);
      this.labelDanteName.TabIndex = 9;
      this.labelDanteName.Text = "Name:";
      // 
      // textBoxDanteMacAddress
      // 
      this.textBoxDanteMacAddress.Location = new System.Drawing.Point(222, 227);
      this.textBoxDanteMacAddress.Margin = new System.Windows.Forms.Padding(6);
      this.textBoxDanteMacAddress.Name = "textBoxDanteMacAddress";
      this.textBoxDanteMacAddress.ReadOnly = true;
      this.textBoxDanteMacAddress.Size = new System.Drawing.Size(208, 31);
      this.textBoxDanteMacAddress.TabIndex = 8;
      // 
      // textBoxDanteGateway
      // 
      this.textBoxDanteGateway.Location = new System.Drawing.Point(222, 165);
      this.textBoxDanteGateway.Margin = new System.Windows.Forms.Padding(6);
      this.textBoxDanteGateway.Name = "textBoxDanteGateway";
      this.textBoxDanteGateway.ReadOnly = true;
      this.textBoxDanteGateway.Size = new System.Drawing.Size(208, 31);
      this.textBoxDanteGateway.TabIndex = 7;
      // 
      // textBoxDanteSubnetMask
      // 
      this.textBoxDanteSubnetMask.Location = new System.Drawing.Point(222, 104);
      this.textBoxDanteSubnetMask.Margin = new System.Windows.Forms.Padding(6);
      this.textBoxDanteSubnetMask.Name = "textBoxDanteSubnetMask";
      this.textBoxDanteSubnetMask.ReadOnly = true;
      this.textBoxDanteSubnetMask.Size = new System.Drawing.Size(208, 31);
      this.textBoxDanteSubnetMask.TabIndex = 6;
      // 
      // textBoxDanteIPAddress
      // 
      this.textBoxDanteIPAddress.Location = new System.Drawing.Point(222, 42);
      this.textBoxDanteIPAddress.Margin = new System.Windows.Forms.Padding(6);
      this.textBoxDanteIPAddress.Name = "textBoxDanteIPAddress";
      this.textBoxDanteIPAddress.ReadOnly = true;
      this.textBoxDanteIPAddress.Size = new System.Drawing.Size(208, 31);
      this.textBoxDanteIPAddress.TabIndex = 5;
      // 
      // labelDanteIPAddress
      // 
      this.labelDanteIPAddress.AutoSize = true;
      this.labelDanteIPAddress.Location = new System.Drawing.Point(42, 48);
      this.labelDanteIPAddress.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
      this.labelDanteIPAddress.Name = "labelDanteIPAddress";
      this.labelDanteIPAddress.Size = new System.Drawing.Size(122, 25);
      this.labelDanteIPAddress.TabIndex = 0;
      this.labelDanteIPAddress.Text = "IP Address:";
      // 
      // labelDanteMacAddress
      // 
      this.labelDanteMacAddress.AutoSize = true;
      this.labelDanteMacAddress.Location = new System.Drawing.Point(42, 233);
      this.labelDanteMacAddress.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
      this.labelDanteMacAddress.Name = "labelDanteMacAddress";
      this.labelDanteMacAddress.Size = new System.Drawing.Size(150, 25);
      this.labelDanteMacAddress.TabIndex = 3;
      this.labelDanteMacAddress.Text = "MAC Address:";
      // 
      // labelDanteSubnetMask
      // 
      this.labelDanteSubnetMask.AutoSize = true;
      this.labelDanteSubnetMask.Location = new System.Drawing.Point(42, 110);
      this.labelDanteSubnetMask.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
      this.labelDanteSubnetMask.Name = "labelDanteSubnetMask";
      this.labelDanteSubnetMask.Size = new System.Drawing.Size(144, 25);
      this.labelDanteSubnetMask.TabIndex = 1;
      this.labelDanteSubnetMask.Text = "Subnet Mask:";
      // 
      // labelDanteGateway
      // 
      this.labelDanteGateway.AutoSize = true;
      this.labelDanteGateway.Location = new System.Drawing.Point(42, 171);
      this.labelDanteGateway.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
      this.labelDanteGateway.Name = "labelDanteGateway";
      this.labelDanteGateway.Size = new System.Drawing.Size(102, 25);
      this.labelDanteGateway.TabIndex = 2;
      this.labelDanteGateway.Text = "Gateway:";
      // 
      // buttonNetworkSetup
      // 
      this.buttonNetworkSetup.Enabled = false;
      this.buttonNetworkSetup.Location = new System.Drawing.Point(643, 461);
      this.buttonNetworkSetup.Name = "buttonNetworkSetup";
      this.buttonNetworkSetup.Size = new System.Drawing.Size(177, 50);
      this.buttonNetworkSetup.TabIndex = 10;
      this.buttonNetworkSetup.Text = "Setup";
      this.buttonNetworkSetup.UseVisualStyleBackColor = true;
      this.buttonNetworkSetup.Click += new System.EventHandler(this.buttonNetworkSetup_Click);
      // 
      // groupBoxMLM
      // 
      this.groupBoxMLM.Controls.Add(this.textBoxMLMPingType);
      this.groupBoxMLM.Controls.Add(this.labelMLMPingType);
      this.groupBoxMLM.Controls.Add(this.textBoxMLMHostName);
      this.groupBoxMLM.Controls.Add(this.labelMLMHostName);
      this.groupBoxMLM.Controls.Add(this.textBoxMLMTime);
      this.groupBoxMLM.Controls.Add(this.labelMLMTime);
      this.groupBoxMLM.Controls.Add(this.textBoxMLMPortNumber);
      this.groupBoxMLM.Controls.Add(this.labelMLMPortNumber);
      this.groupBoxMLM.Controls.Add(this.textBoxMLMIPAddress);
      this.groupBoxMLM.Controls.Add(this.labelMLMIPAddress);
      this.groupBoxMLM.Location = new System.Drawing.Point(501, 23);
      this.groupBoxMLM.Name = "groupBoxMLM";
      this.groupBoxMLM.Size = new System.Drawing.Size(460, 356);
      this.groupBoxMLM.TabIndex = 11;
      this.groupBoxMLM.TabStop = false;
      this.groupBoxMLM.Text = "Multi-Loop Monitor";
      // 
      // textBoxMLMPingType
      // 
      this.textBoxMLMPingType.Location = new System.Drawing.Point(222, 42);
      this.textBoxMLMPingType.Name = "textBoxMLMPingType";
      this.textBoxMLMPingType.ReadOnly = true;
      this.textBoxMLMPingType.Size = new System.Drawing.Size(208, 31);
      this.textBoxMLMPingType.TabIndex = 9;
      // 
      // labelMLMPingType
      // 
      this.labelMLMPingType.AutoSize = true;
      this.labelMLMPingType.Location = new System.Drawing.Point(42, 48);
      this.labelMLMPingType.Name = "labelMLMPingType";
      this.labelMLMPingType.Size = new System.Drawing.Size(115, 25);
      this.labelMLMPingType.TabIndex = 8;
      this.labelMLMPingType.Text = "Ping Type:";
      // 
      // textBoxMLMHostName
      // 
      this.textBoxMLMHostName.Location = new System.Drawing.Point(222, 288);
      this.textBoxMLMHostName.Name = "textBoxMLMHostName";
      this.textBoxMLMHostName.ReadOnly = true;
      this.textBoxMLMHostName.Size = new System.Drawing.Size(208, 31);
      this.textBoxMLMHostName.TabIndex = 7;
      // 
      // labelMLMHostName
      // 
      this.labelMLMHostName.AutoSize = true;
      this.labelMLMHostName.Location = new System.Drawing.Point(42, 294);
      this.labelMLMHostName.Name = "labelMLMHostName";
      this.labelMLMHostName.Size = new System.Drawing.Size(124, 25);
      this.labelMLMHostName.TabIndex = 6;
      this.labelMLMHostName.Text = "Host Name:";
      // 
      // textBoxMLMTime
      // 
      this.textBoxMLMTime.Location = new System.Drawing.Point(222, 227);
      this.textBoxMLMTime.Name = "textBoxMLMTime";
      this.textBoxMLMTime.ReadOnly = true;
      this.textBoxMLMTime.Size = new System.Drawing.Size(208, 31);
      this.textBoxMLMTime.TabIndex = 5;
      // 
      // labelMLMTime
      // 
      this.labelMLMTime.AutoSize = true;
      this.labelMLMTime.Location = new System.Drawing.Point(42, 233);
      this.labelMLMTime.Name = "labelMLMTime";
      this.labelMLMTime.Size = new System.Drawing.Size(169, 25);
      this.labelMLMTime.TabIndex = 4;
      this.labelMLMTime.Text = "Time (Seconds):";
      // 
      // textBoxMLMPortNumber
      // 
      this.textBoxMLMPortNumber.Location = new System.Drawing.Point(222, 165);
      this.textBoxMLMPortNumber.Name = "textBoxMLMPortNumber";
      this.textBoxMLMPortNumber.ReadOnly = true;
      this.textBoxMLMPortNumber.Size = new System.Drawing.Size(208, 31);
      this.textBoxMLMPortNumber.TabIndex = 3;
      // 
      // labelMLMPortNumber
      // 
      this.labelMLMPortNumber.AutoSize = true;
      this.labelMLMPortNumber.Location = new System.Drawing.Point(42, 171);
      this.labelMLMPortNumber.Name = "labelMLMPortNumber";
      this.labelMLMPortNumber.Size = new System.Drawing.Size(138, 25);
      this.labelMLMPortNumber.TabIndex = 2;
      this.labelMLMPortNumber.Text = "Port Number:";
      // 
      // textBoxMLMIPAddress
      // 
      this.textBoxMLMIPAddress.Location = new System.Drawing.Point(222, 104);
      this.textBoxMLMIPAddress.Name = "textBoxMLMIPAddress";
      this.textBoxMLMIPAddress.ReadOnly = true;
      this.textBoxMLMIPAddress.Size = new System.Drawing.Size(208, 31);
      this.textBoxMLMIPAddress.TabIndex = 1;
      // 
      // labelMLMIPAddress
      // 
      this.labelMLMIPAddress.AutoSize = true;
      this.labelMLMIPAddress.Location = new System.Drawing.Point(42, 110);
      this.labelMLMIPAddress.Name = "labelMLMIPAddress";
      this.labelMLMIPAddress.Size = new System.Drawing.Size(122, 25);
      this.labelMLMIPAddress.TabIndex = 0;
      this.labelMLMIPAddress.Text = "IP Address:";
      // 
      // NetworkInfoForm
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(12F, 25F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(1462, 536);
      this.Controls.Add(this.groupBoxMLM);
      this.Controls.Add(this.buttonNetworkSetup);
      this.Controls.Add(this.groupBoxDanteInterface);
      this.Controls.Add(this.groupBoxNetworkInterface);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.Margin = new System.Windows.Forms.Padding(6);
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "NetworkInfoForm";
      this.Padding = new System.Windows.Forms.Padding(18, 17, 18, 17);
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "Network Information";
      this.Load += new System.EventHandler(this.NetworkInfoForm_Load);
      this.groupBoxNetworkInterface.ResumeLayout(false);
      this.groupBoxNetworkInterface.PerformLayout();
      this.groupBoxDanteInterface.ResumeLayout(false);
      this.groupBoxDanteInterface.PerformLayout();
      this.groupBoxMLM.ResumeLayout(false);
      this.groupBoxMLM.PerformLayout();
      this.ResumeLayout(false);

    }
    #endregion
  }
}
