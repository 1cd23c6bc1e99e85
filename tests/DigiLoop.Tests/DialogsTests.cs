using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using FenviVio;
using Xunit;

public class DialogsTests
{
    // Stands in for the link: always open, keeps every frame it is asked to send, answers nothing.
    class RecordingAmp : AmpInterface
    {
        internal readonly List<string> Sent = new List<string>();

        internal RecordingAmp(MainForm form) : base(form, m => { }) { }

        internal override bool IsOpen { get { return true; } }

        internal override void SetCommand(string channels, string item, int value)
        {
            SetCommand(channels, item, value.ToString());
        }

        internal override void SetCommand(string channels, string item, string value)
        {
            lock (Sent) Sent.Add("s" + (channels == "" ? "" : channels + "@") + item + ":" + value);
        }

        internal override void GetCommand(string channels, string item)
        {
            lock (Sent) Sent.Add("g" + (channels == "" ? "" : channels + "@") + item);
        }

        protected override void StateProcessor() { }
    }

    static MainForm NewForm(string model, out RecordingAmp amp)
    {
        // As under Application.Run, so awaits in handlers come back to the UI thread.
        SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
        DigiLoop.Properties.Settings.Default.AmpModel = model;
        DigiLoop.Properties.Settings.Default.Autoconnect = false;
        var form = new MainForm();
        form.ampInterface.Dispose();
        form.ampInterface = amp = new RecordingAmp(form);
        form.Show();
        return form;
    }

    static ToolStripItem Tool(MainForm form, string name)
    {
        return form.Controls.OfType<ToolStrip>().SelectMany(t => t.Items.OfType<ToolStripItem>()).First(i => i.Name == name);
    }

    // Keeps the window running until done() holds or a few seconds pass.
    static void WaitFor(Func<bool> done)
    {
        DateTime end = DateTime.Now.AddSeconds(8);
        while (!done() && DateTime.Now < end)
        {
            Application.DoEvents();
            Thread.Sleep(10);
        }
    }

    // Hands the replies to the program as the link would and returns the status box text once
    // it reads as expected (or whatever it reads after the wait).
    static string Status(MainForm form, string expected, params string[] replies)
    {
        form.mainStatusMessages.Name = "";
        foreach (string reply in replies)
            form.RxMessageParser(reply);
        WaitFor(() => form.mainStatusMessages.Name == expected);
        return form.mainStatusMessages.Name;
    }

    [Theory]
    [InlineData("DL205", "s1@looptest:1", "Loop: Test In Progress\r\n", "Loop: OK Z=8.5 Ohms\r\n")]
    [InlineData("DL207", "s1@looptest:1 s2@looptest:1", "Loop A: Test In Progress\r\nLoop B: Test In Progress", "Loop A: OK Z=8.5 Ohms\r\nLoop B: OK Z=12.0 Ohms")]
    [InlineData("DL210", "s1@looptest:1 s2@looptest:1", "Loop A: Test In Progress\r\nLoop B: Test In Progress", "Loop A: OK\r\nLoop B: OK")]
    public void LoopTestShowsInProgressThenTheResultAndImpedance(string model, string starts, string inProgress, string done)
    {
        RecordingAmp amp;
        var form = NewForm(model, out amp);
        try
        {
            Tool(form, "tsbtLoopTest").PerformClick();

            Assert.Equal(starts.Split(' '), amp.Sent);
            Assert.Equal(inProgress, form.mainStatusMessages.Name);
            Assert.True(form.ampStatusTimer.Enabled);
            Assert.False(form.LoopTestResultReceived);
            Assert.True(form.ReadImpedanceValues);
            // The results and impedances ampStatusTimer_Tick then asks for, and a status reply.
            Assert.Equal(done, Status(form, done, "r1@looptest:1", "r2@looptest:1", "r1@loopimp:85", "r2@loopimp:120", "ramp1:0"));
        }
        finally
        {
            form.Close();
        }
    }

    [Theory]
    [InlineData("DL205", "Loop: ", "Warning")]
    [InlineData("DL207", "Loop A: ", "Warning")]
    [InlineData("DL210", "Loop A: ", "OK")]
    public void StatusBoxRanksErrorOverTestOverOpenOverWarningOverPowerSave(string model, string label, string onCode3)
    {
        RecordingAmp amp;
        var form = NewForm(model, out amp);
        try
        {
            string loopB = model == "DL205" ? "\r\n" : "\r\nLoop B: OK";
            Assert.Equal(label + "Error" + loopB, Status(form, label + "Error" + loopB, "r1@looptest:4", "ramp1:4"));
            Assert.Equal(label + "Test In Progress" + loopB, Status(form, label + "Test In Progress" + loopB, "ramp1:0"));
            Assert.Equal(label + "Open" + loopB, Status(form, label + "Open" + loopB, "r1@looptest:0", "ramp1:2"));
            Assert.Equal(label + "Warning" + loopB, Status(form, label + "Warning" + loopB, "r1@looptest:1", "ramp1:2"));
            Assert.Equal(label + "Power Save" + loopB, Status(form, label + "Power Save" + loopB, "ramp1:1"));
            Assert.Equal(label + onCode3 + loopB, Status(form, label + onCode3 + loopB, "ramp1:3"));
            if (model == "DL210")
            {
                // DL210 warns from the staamp flags instead: over 100 C for loop A, over 125 C for B.
                Assert.Equal("Loop A: Warning\r\nLoop B: Warning", Status(form, "Loop A: Warning\r\nLoop B: Warning", "ramp1:0", "rstaamp:134218752"));
            }
        }
        finally
        {
            form.Close();
        }
    }

    [Fact]
    public void InfoAsksForTheVersionsAndTheAboutBoxShowsThemAsSent()
    {
        RecordingAmp amp;
        var form = NewForm("DL210", out amp);
        try
        {
            AboutBox about = form.AboutBoxDialog;
            string[] asked = null;
            about.VisibleChanged += (s, e) =>
            {
                if (about.Visible)
                    about.BeginInvoke((MethodInvoker)delegate { asked = amp.Sent.ToArray(); about.Close(); });
            };
            Tool(form, "tsbtInfo").PerformClick();
            Assert.Equal(new[] { "gverboot", "gvercpu", "gverdsp1", "gverdsp2", "gvernet" }, asked);

            foreach (string reply in new[] { "rverboot:1.02", "rvercpu:12.40", "rverdsp1:3.7", "rverdsp2:none", "rvernet:D3.05" })
                form.RxMessageParser(reply);
            WaitFor(() => about.NetworkFirmwareVersion != "N/A");
            Assert.Equal(new[] { "1.02", "12.40", "3.07", "0.00", "D", "3.05" },
                new[] { about.BootloaderVersion, about.MainCPUVersion, about.DSP1Version, about.DSP2Version, about.NetworkType, about.NetworkFirmwareVersion });

            // Without the type letter only the version is read.
            form.RxMessageParser("rvernet:4.11");
            WaitFor(() => about.NetworkFirmwareVersion == "4.11");
            Assert.Equal("4.11", about.NetworkFirmwareVersion);
            Assert.Equal("-", about.NetworkType);
        }
        finally
        {
            form.Close();
        }
    }

    [Fact]
    public void NetworkSetupSendsTheStaticAddressWithTheMaskAsItsPrefixLength()
    {
        RecordingAmp amp;
        var form = NewForm("DL210", out amp);
        NetworkInfoForm net = form.NetworkInfo;
        net.UseStaticIP = true;
        net.StaticIP = "10.0.5.20";
        net.StaticSubnetMask = "255.255.240.0";
        net.StaticGateway = "10.0.5.1";
        net.StaticDNS = "10.0.5.2";
        string[] askedBeforeShown = null;
        bool setupDone = false;
        // Plays the user: Setup in the info form, OK in the setup dialog, then closes the info form.
        var user = new System.Windows.Forms.Timer { Interval = 50 };
        user.Tick += (s, e) =>
        {
            Form config = Application.OpenForms.OfType<NetworkConfigForm>().FirstOrDefault(f => f.Visible);
            if (config != null)
            {
                ((Button)config.Controls.Find("buttonOK", true)[0]).PerformClick();
            }
            else if (net.Visible && askedBeforeShown == null)
            {
                lock (amp.Sent) askedBeforeShown = amp.Sent.ToArray();
                // Posted, so this tick ends and the timer can answer the setup dialog.
                net.BeginInvoke((MethodInvoker)delegate
                {
                    ((Button)net.Controls.Find("buttonNetworkSetup", true)[0]).PerformClick();
                    setupDone = true;
                    net.Close();
                });
            }
        };
        try
        {
            user.Start();
            Tool(form, "tsbtNetworkInfo").PerformClick();
            WaitFor(() => setupDone && !net.Visible);

            Assert.NotNull(askedBeforeShown);
            Assert.Contains("gnetip", askedBeforeShown);
            Assert.Contains("gdntdefaultname", askedBeforeShown);
            Assert.Equal(new[] { "snetusestaticip:1", "snetip:10.0.5.20", "snetsubm:20", "snetgw:10.0.5.1", "snetdns:10.0.5.2" },
                amp.Sent.Where(f => f.StartsWith("snet")));
        }
        finally
        {
            user.Dispose();
            form.Close();
        }
    }
}
