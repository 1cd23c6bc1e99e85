using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using FenviVio;
using Xunit;

namespace DigiLoop.Tests
{
    /// <summary>
    /// The amp link: frames through CommPort over a pseudo-terminal, and the receive path from
    /// RxMessageParser to the window's controls.
    /// </summary>
    public class LinkTests
    {
        [Fact]
        public void AmpButtonConnectsAndFramesPassBothWays()
        {
            // Mono's SerialPort opens a pseudo-terminal only with stubs/serialshim.so preloaded
            // (build-and-test.sh does that); without it the open fails and the link never opens,
            // so the test says why here instead.
            Assert.Contains("serialshim.so", Environment.GetEnvironmentVariable("LD_PRELOAD") ?? "");
            string tag = Guid.NewGuid().ToString("N").Substring(0, 8);
            string ampEnd = "/tmp/ttyLinkTestAmp" + tag, hostEnd = "/tmp/ttyLinkTestHost" + tag;
            var socat = Process.Start(new ProcessStartInfo("socat",
                "pty,raw,echo=0,link=" + ampEnd + " pty,raw,echo=0,link=" + hostEnd)
            {
                // Its own output pipes, so it never holds the runner's output open.
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            });
            MainForm form = null;
            FileStream peerIn = null, peerOut = null;
            try
            {
                Assert.True(MainWindow.WaitFor(() => File.Exists(ampEnd) && File.Exists(hostEnd)));
                peerIn = new FileStream(ampEnd, FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 1);
                peerOut = new FileStream(ampEnd, FileMode.Open, FileAccess.Write, FileShare.ReadWrite, 1);
                var received = new StringBuilder();
                new Thread(() =>
                {
                    var buffer = new byte[256];
                    int n;
                    try
                    {
                        while ((n = peerIn.Read(buffer, 0, buffer.Length)) > 0)
                            lock (received) received.Append(Encoding.ASCII.GetString(buffer, 0, n));
                    }
                    catch (IOException) { /* the pair is gone at the end of the test */ }
                }) { IsBackground = true }.Start();
                Func<string, bool> peerGot = frame => { lock (received) return received.ToString().Contains(frame); };
                Action<string> peerSends = text =>
                {
                    byte[] bytes = Encoding.ASCII.GetBytes(text);
                    peerOut.Write(bytes, 0, bytes.Length);
                    peerOut.Flush();
                };

                form = MainWindow.Create("DL210");
                // A port that isn't there is reported closed; once the connect has given up, the
                // next click opens the right one.
                string missing = "/tmp/ttyLinkTestMissing" + tag;
                form.appState.PortName = missing;
                form.tsbtAmp.PerformClick();
                Assert.True(MainWindow.WaitFor(() => form.stsCommStatus.Text == missing + "  Closed"));
                MainWindow.WaitFor(() => false, MainForm.LINK_OPEN_TIMEOUT_MS + 500);
                Assert.False(form.ampInterface.IsOpen);

                form.appState.PortName = hostEnd;
                form.tsbtAmp.PerformClick();
                // The program opens the link and asks for the model; the peer is the model the
                // window is built for, so the connect goes on to the state requests and the poll.
                Assert.True(MainWindow.WaitFor(() => peerGot("=gmodel!")));
                peerSends("=rmodel:DL210!");
                Assert.True(MainWindow.WaitFor(() => form.ampStatusTimer.Enabled));
                Assert.True(form.ampInterface.IsOpen);
                Assert.True(peerGot("=g1@ivol!"));

                form.ampInterface.SetCommand("1", "ivol", -60);
                Assert.True(MainWindow.WaitFor(() => peerGot("=s1@ivol:-60!")));

                // An empty frame is dropped, and the frame after it still moves the fader.
                Assert.NotEqual(-200, form.inputFaders[0].DeviceValue);
                peerSends("=!=r1@ivol:-200!");
                Assert.True(MainWindow.WaitFor(() => form.inputFaders[0].DeviceValue == -200));

                // Amp again closes the link.
                form.tsbtAmp.PerformClick();
                Assert.True(MainWindow.WaitFor(() => !form.ampInterface.IsOpen));
                Assert.False(form.ampStatusTimer.Enabled);
            }
            finally
            {
                if (form != null)
                    form.Close();
                socat.Kill();
                socat.WaitForExit();
                if (peerOut != null)
                    peerOut.Dispose();
                if (peerIn != null)
                    peerIn.Dispose();
                File.Delete(ampEnd);
                File.Delete(hostEnd);
            }
        }

        /// <summary>
        /// The links' state machine over a class of states, which StateMachine allows.
        /// </summary>
        class Machine : Utilities.StateMachine<string>
        {
            internal readonly ManualResetEventSlim Entered = new ManualResetEventSlim();

            protected override void StateProcessor()
            {
                if (EnteringState && State == "open")
                    Entered.Set();
            }
        }

        [Fact]
        public void AStateMachineSuspendedBeforeItsFirstPassRunsOnResumeAndIsDisposed()
        {
            // Suspended before Run, as a link may be, and with states that start out null.
            var machine = new Machine();
            machine.Suspend(null);
            machine.Run("open");
            try
            {
                machine.Resume();
                Assert.True(machine.Entered.Wait(2000));
            }
            finally
            {
                // No AbortState: Dispose stops the worker at once.
                machine.Dispose();
            }
        }

        [Fact]
        public void ReceivedFramesMoveControlsAndMalformedOnesAreDropped()
        {
            var form = MainWindow.Create("DL210");
            try
            {
                form.RxMessageParser("X1@ivol:-200");
                Assert.True(MainWindow.WaitFor(() => form.inputFaders[0].DeviceValue == -200));

                // Without channels a frame is for every channel.
                form.RxMessageParser("Xoname:Hall");
                Assert.True(MainWindow.WaitFor(() => Array.TrueForAll(form.outputUserNames, n => n.Name == "Hall")));

                // Two '@' drop the frame; a value that isn't a number fails on the receive thread,
                // which goes on: later frames are still applied.
                form.RxMessageParser("X1@2@ivol:-300");
                form.RxMessageParser("X1@ivol:loud");
                Assert.True(MainWindow.WaitFor(() =>
                {
                    form.RxMessageParser("X2@imute:1");
                    return form.inputMuteButtons[1].DeviceValue == 1;
                }));
                Assert.Equal(-200, form.inputFaders[0].DeviceValue);
                Assert.Equal(0, form.inputMuteButtons[0].DeviceValue);
            }
            finally
            {
                form.Close();
            }
        }
    }
}
