/*
 * Drives the main window's toolbar dialogs for several amp models against a recording transport,
 * and checks both the frames sent and what the window shows. Each test creates the form and swaps
 * in the recorder. It clicks a toolbar item that Tool finds by name, then feeds replies back
 * through RxMessageParser. Modal dialogs are answered from inside their own message loop, so the
 * click returns once they close. Each test closes the form in finally, so the program's shutdown
 * runs even when an assertion fails.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using FenviVio;
using Xunit;

namespace DigiLoop.Tests
{
    public class DialogsTests
    {
        static ToolStripItem Tool(MainForm form, string name)
        {
            // Searches every ToolStrip placed directly on the form. First throws if no item has
            // that name, so a renamed button fails at the lookup rather than at a later click.
            return form.Controls.OfType<ToolStrip>().SelectMany(t => t.Items.OfType<ToolStripItem>()).First(i => i.Name == name);
        }

        // Hands the replies to the program as the link would and returns the status box text once
        // it reads as expected (or whatever it reads after the wait).
        static string Status(MainForm form, string expected, params string[] replies)
        {
            // Clearing the text first stops WaitFor from passing on what the box already read,
            // which matters when consecutive calls expect the same text.
            form.mainStatusMessages.Name = "";
            foreach (string reply in replies)
                form.RxMessageParser(reply);
            MainWindow.WaitFor(() => form.mainStatusMessages.Name == expected);
            return form.mainStatusMessages.Name;
        }

        [Theory]
        [InlineData("DL205", "=s1@looptest:1!", "Loop: Test In Progress\r\n", "Loop: OK Z=8.5 Ohms\r\n")]
        [InlineData("DL207", "=s1@looptest:1! =s2@looptest:1!", "Loop A: Test In Progress\r\nLoop B: Test In Progress", "Loop A: OK Z=8.5 Ohms\r\nLoop B: OK Z=12.0 Ohms")]
        [InlineData("DL210", "=s1@looptest:1! =s2@looptest:1!", "Loop A: Test In Progress\r\nLoop B: Test In Progress", "Loop A: OK\r\nLoop B: OK")]
        public void LoopTestShowsInProgressThenTheResultAndImpedance(string model, string starts, string inProgress, string done)
        {
            var form = MainWindow.Create(model);
            var amp = MainWindow.Record(form);
            try
            {
                Tool(form, "tsbtLoopTest").PerformClick();

                // Compared as a whole sequence, so the click must send exactly these start frames
                // (one per loop) and nothing else since the recorder was swapped in.
                Assert.Equal(starts.Split(' '), amp.Frames);
                Assert.Equal(inProgress, form.mainStatusMessages.Name);
                // Right after the click the timer is running and no result has been taken in yet,
                // which is the state the later replies complete.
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
        [InlineData("DL210")]
        [InlineData("DL107")]
        public void CalibrationLoopButtonSendsTheToneOfTheChosenLoop(string model)
        {
            var form = MainWindow.Create(model);
            var amp = MainWindow.Record(form);
            try
            {
                CalibrationForm calibration = form.calibrationForm;
                Exception error = null;
                // The edit runs inside the dialog's own message loop, where an exception would not
                // reach the test. It is stored instead and asserted once the click returns.
                MainWindow.WhenShown(calibration, () =>
                {
                    try
                    {
                        calibration.calLoopButton.InternalValue = 1;
                        calibration.calLoopButton.InternalValue = 0;
                    }
                    catch (Exception e)
                    {
                        error = e;
                    }
                });

                Tool(form, "tsbtCalibrate").PerformClick();

                Assert.Null(error);
                // Opened on A, then B, back to A, and the tone off on closing.
                Assert.Equal(new[] { "=stonegen:1!", "=s1@tonegen:2!", "=s1@tonegen:1!", "=stonegen:0!" },
                    amp.Frames.Where(f => f.Contains("tonegen")));
            }
            finally
            {
                form.Close();
            }
        }

        [Fact]
        public void CalibrationLevelKnobAtMinusInfSendsTheFloorForBothLoops()
        {
            var form = MainWindow.Create("DL210");
            var amp = MainWindow.Record(form);
            try
            {
                // Phased Array opens calibration on A+B, where the level knob also sets loop A.
                form.mainModeButtons[1].InternalValue = 1;
                CalibrationForm calibration = form.calibrationForm;
                Exception error = null;
                MainWindow.WhenShown(calibration, () =>
                {
                    try
                    {
                        // Zero is the knob's lowest position, which the assertion below shows
                        // reads as -INF.
                        calibration.calVolumeKnob.InternalValue = 0;
                        calibration.calVolumeOffsetKnob.InternalValue = 40;
                    }
                    catch (Exception e)
                    {
                        error = e;
                    }
                });

                Tool(form, "tsbtCalibrate").PerformClick();

                Assert.Null(error);
                Assert.Equal("-INF", calibration.calVolumeKnob.UserValue);
                // -INF is the -96 dB floor; B is 0.5 dB above it.
                Assert.Contains("=s1@ocal:-960!", amp.Frames);
                // The frames carry tenths of a dB: -960 is -96.0 and -955 is -95.5.
                Assert.Contains("=s2@ocal:-955!", amp.Frames);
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
            var form = MainWindow.Create(model);
            var amp = MainWindow.Record(form);
            try
            {
                // The DL205 has one loop, so its text ends in a bare line break; the other models
                // show loop B as OK throughout.
                string loopB = model == "DL205" ? "\r\n" : "\r\nLoop B: OK";
                // Each Status call adds replies on top of the loop-test code and amp status left
                // by the previous call, so the steps must stay in this order. For example,
                // looptest 4 set here still holds when only ramp1:0 is sent next.
                Assert.Equal(label + "Error" + loopB, Status(form, label + "Error" + loopB, "r1@looptest:4", "ramp1:4"));
                Assert.Equal(label + "Test In Progress" + loopB, Status(form, label + "Test In Progress" + loopB, "ramp1:0"));
                Assert.Equal(label + "Open" + loopB, Status(form, label + "Open" + loopB, "r1@looptest:0", "ramp1:2"));
                Assert.Equal(label + "Warning" + loopB, Status(form, label + "Warning" + loopB, "r1@looptest:1", "ramp1:2"));
                Assert.Equal(label + "Power Save" + loopB, Status(form, label + "Power Save" + loopB, "ramp1:1"));
                // Amp status 3 reads Warning on the DL205 and DL207 but OK on the DL210, as the
                // InlineData gives.
                Assert.Equal(label + onCode3 + loopB, Status(form, label + onCode3 + loopB, "ramp1:3"));
                if (model == "DL207")
                {
                    // Loop B warns on status 3 as loop A does.
                    Assert.Equal("Loop A: OK\r\nLoop B: Warning", Status(form, "Loop A: OK\r\nLoop B: Warning", "ramp1:0", "ramp2:3"));
                }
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
            var form = MainWindow.Create("DL210");
            var amp = MainWindow.Record(form);
            try
            {
                AboutBox about = form.AboutBoxDialog;
                string[] asked = null;
                // Subscribed before the click because the box is shown modally. The snapshot taken
                // once it is visible holds exactly the requests sent before it appeared, and stays
                // null if it never shows.
                about.VisibleChanged += (s, e) =>
                {
                    if (about.Visible)
                        about.BeginInvoke((MethodInvoker)delegate { asked = amp.Frames.ToArray(); about.Close(); });
                };
                Tool(form, "tsbtInfo").PerformClick();
                Assert.Equal(new[] { "=gverboot!", "=gvercpu!", "=gverdsp1!", "=gverdsp2!", "=gvernet!" }, asked);

                foreach (string reply in new[] { "rverboot:1.02", "rvercpu:12.40", "rverdsp1:3.7", "rverdsp2:none", "rvernet:D3.05" })
                    form.RxMessageParser(reply);
                // Replies are applied asynchronously. rvernet is the last one sent, so waiting for
                // its field to leave N/A covers the others.
                MainWindow.WaitFor(() => about.NetworkFirmwareVersion != "N/A");
                // Versions are shown as parsed, not verbatim: 3.7 reads 3.07, none reads 0.00, and
                // D3.05 splits into type D and version 3.05.
                Assert.Equal(new[] { "1.02", "12.40", "3.07", "0.00", "D", "3.05" },
                    new[] { about.BootloaderVersion, about.MainCPUVersion, about.DSP1Version, about.DSP2Version, about.NetworkType, about.NetworkFirmwareVersion });

                // Without the type letter only the version is read.
                form.RxMessageParser("rvernet:4.11");
                MainWindow.WaitFor(() => about.NetworkFirmwareVersion == "4.11");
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
            var form = MainWindow.Create("DL210");
            var amp = MainWindow.Record(form);
            NetworkInfoForm net = form.NetworkInfo;
            // Filled in before the click, so these are the values that OK in the setup dialog
            // sends.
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
                // Checked first on each tick because the info form is still visible while the
                // setup dialog is up, and only the dialog's OK should be pressed then.
                Form config = Application.OpenForms.OfType<NetworkConfigForm>().FirstOrDefault(f => f.Visible);
                if (config != null)
                {
                    ((Button)config.Controls.Find("buttonOK", true)[0]).PerformClick();
                }
                else if (net.Visible && askedBeforeShown == null)
                {
                    // Frames may be added from any thread, so the copy is taken under the same
                    // lock RecordingAmp uses. Setting askedBeforeShown keeps this branch from
                    // running twice.
                    lock (amp.Frames) askedBeforeShown = amp.Frames.ToArray();
                    // Posted, so this tick ends and the timer can answer the setup dialog.
                    net.BeginInvoke((MethodInvoker)delegate
                    {
                        ((Button)net.Controls.Find("buttonNetworkSetup", true)[0]).PerformClick();
                        // Reached only after PerformClick returns, that is, after the modal setup
                        // dialog has been answered and closed.
                        setupDone = true;
                        net.Close();
                    });
                }
            };
            try
            {
                user.Start();
                Tool(form, "tsbtNetworkInfo").PerformClick();
                // Pumps messages so the timer ticks and both dialogs run.
                MainWindow.WaitFor(() => setupDone && !net.Visible);

                Assert.NotNull(askedBeforeShown);
                Assert.Contains("=gnetip!", askedBeforeShown);
                Assert.Contains("=gdntdefaultname!", askedBeforeShown);
                Assert.Equal(new[] { "=snetusestaticip:1!", "=snetip:10.0.5.20!", "=snetsubm:20!", "=snetgw:10.0.5.1!", "=snetdns:10.0.5.2!" },
                    amp.Frames.Where(f => f.StartsWith("=snet")));
            }
            finally
            {
                user.Dispose();
                form.Close();
            }
        }
    }
}
