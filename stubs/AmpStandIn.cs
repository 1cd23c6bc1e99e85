// AmpStandIn.cs - a stand-in for the DigiLoop amplifier, for development and tests without the
// hardware. It is not part of the program and never ships.
//
// It opens one end of a pseudo-terminal pair (socat) as a plain file and speaks the program's
// serial framing: it reads "=s[channels@]item:value!" (set) and "=g[channels@]item!" (get),
// keeps every value it is set per item and channel, and answers each get from that table with
// one frame per channel, "=r[channel@]item:value!". A channel string is one hex digit per channel.
// While the device is open it also sends "=mivu:...!" and "=movu:...!" meter reports that follow
// its own faders and mutes. Every received frame and every reply is logged to stdout.
// Sets are not answered. Action items: "looptest"/"islooptest" (start a test: result 4, then 1
// after 1.5 s), "reset" (restart: loop tests forgotten), "factory" (all start values),
// "prssave:N" / "prsrecall:N" (user preset 1-4; 5-7 recall the factory presets), "save" (no-op).
//
// Build: mcs -out:stubs/AmpStandIn.exe stubs/AmpStandIn.cs
// Run:   socat pty,raw,echo=0,link=/tmp/ttyAmp pty,raw,echo=0,link=/tmp/ttyHost &
//        mono stubs/AmpStandIn.exe /tmp/ttyAmp DL210        (model: DL107, DL207, DL210 (default),
//        DL205, DL206, DL207S, DL210_20, DL211, DL250, DL407, Basic)
//        The program then opens /tmp/ttyHost under LD_PRELOAD=stubs/serialshim.so (see serialshim.c).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

static class AmpStandIn
{
    static readonly string[] Models = { "DL107", "DL207", "DL210", "DL205", "DL206", "DL207S", "DL210_20", "DL211", "DL250", "DL407", "Basic" };
    static string model = "DL210", devPath = "/tmp/ttyAmp";
    static int nIn, nOut, nLoops;
    static readonly object sync = new object();
    static Dictionary<string, string> table = new Dictionary<string, string>();      // "item@ch" -> value, ch "" for global items
    static readonly Dictionary<int, Dictionary<string, string>> presets = new Dictionary<int, Dictionary<string, string>>();
    static readonly Random rnd = new Random();
    static FileStream rd, wr;
    static readonly int[] testRun = new int[3];
    static double[] src;                                                                // per-input source level, dBFS
    static readonly string[] PerInput = { "itype", "iphantom", "igain", "ivol", "imute", "ieqfb", "ieqf1", "ieqft", "ieqb", "ieq1", "ieqt",
        "icpthr1", "icprat1", "icpatt1", "icprel1", "icpmak1", "ihpf", "iname" };
    static readonly string[] PerOutput = { "ovol", "omute", "oeqfb", "oeqf1", "oeqft", "oeqb", "oeq1", "oeqt", "oeqfmc", "oeqmc",
        "oagchld", "oagcrate", "oagcamt", "ohpf", "olpf", "odly", "oname" };
    static readonly string[] PerLoop = { "looptest", "loopimp", "ocal" };

    static int Main(string[] args)
    {
        if (args.Length > 0) devPath = args[0];
        if (args.Length > 1)
        {
            string m = args[1].Replace(" 2.0", "_20");
            model = Models.FirstOrDefault(x => string.Equals(x, m, StringComparison.OrdinalIgnoreCase));
            if (model == null) { Console.Error.WriteLine("unknown model {0}; use one of {1}", args[1], string.Join(", ", Models)); return 2; }
        }
        // Same layout rule as MainForm.SetupChannels: DL107 and DL207 have 5 inputs and 3 outputs, every other model 7 and 4.
        bool small = model == "DL107" || model == "DL207";
        nIn = small ? 5 : 7;
        nOut = small ? 3 : 4;
        nLoops = (model == "DL107" || model == "DL205" || model == "DL211") ? 1 : 2;
        src = new double[nIn];
        for (int i = 0; i < nIn; i++) src[i] = -20 + rnd.NextDouble() * 8;
        lock (sync) Defaults(false);
        Log("stand-in for {0} ({1} inputs, {2} outputs, {3} loop(s)) on {4}", model, nIn, nOut, nLoops, devPath);
        new Thread(MeterLoop) { IsBackground = true }.Start();
        ReadLoop();
        return 0;
    }

    static void Log(string fmt, params object[] a)
    {
        Console.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff") + " " + string.Format(fmt, a));
    }

    // ---- the held table -------------------------------------------------------------------
    static int Count(string item)
    {
        if (PerInput.Contains(item)) return nIn;
        if (PerOutput.Contains(item) || IsSend(item)) return nOut;
        if (PerLoop.Contains(item)) return nLoops;
        if (item == "prsname") return 4;
        return 0;                                                   // global item
    }

    static bool IsSend(string item)                                // oivol<N>: send from input N, channels are outputs
    {
        return item.Length == 6 && item.StartsWith("oivol") && HexVal(item[5]) >= 1 && HexVal(item[5]) <= nIn;
    }

    static bool IsAudio(string key)                                // what a preset holds
    {
        string item = key.Split('@')[0];
        return PerInput.Contains(item) || PerOutput.Contains(item) || IsSend(item) || item == "loopmode" || item == "picontrol" || item == "pithresh";
    }

    static int HexVal(char c) { return Uri.IsHexDigit(c) ? Convert.ToInt32(c.ToString(), 16) : -1; }
    static string Key(string item, int ch) { return item + "@" + (ch == 0 ? "" : ch.ToString("X")); }
    static string Get(string item, int ch) { string v; return table.TryGetValue(Key(item, ch), out v) ? v : null; }
    static int GetInt(string item, int ch) { int v; return int.TryParse(Get(item, ch), out v) ? v : 0; }
    static void Put(string item, int ch, object v) { table[Key(item, ch)] = v.ToString(); }

    // Start values: faders, sends and EQ gains at 0 dB (device value 0, tenths of a dB), unmuted.
    static void Defaults(bool audioOnly)
    {
        if (audioOnly) table = table.Where(kv => !IsAudio(kv.Key)).ToDictionary(kv => kv.Key, kv => kv.Value);
        else table.Clear();
        for (int c = 1; c <= nIn; c++)
        {
            Put("itype", c, 0); Put("iphantom", c, 0); Put("igain", c, 0); Put("ivol", c, 0); Put("imute", c, 0);
            Put("ieqfb", c, 100); Put("ieqf1", c, 1000); Put("ieqft", c, 10000);                 // Hz, entries of the EQ table
            Put("ieqb", c, 0); Put("ieq1", c, 0); Put("ieqt", c, 0);                             // tenths of a dB
            Put("icpthr1", c, -200); Put("icprat1", c, 20); Put("icpatt1", c, 5);                // -20 dB, 2.0:1, 10 ms
            Put("icprel1", c, 10); Put("icpmak1", c, 0); Put("ihpf", c, 0);                      // 100 ms, 0 dB, off
            Put("iname", c, "Input " + c);
            for (int o = 1; o <= nOut; o++) Put("oivol" + c.ToString("X"), o, 0);
        }
        for (int o = 1; o <= nOut; o++)
        {
            Put("ovol", o, 0); Put("omute", o, 0);
            Put("oeqfb", o, 100); Put("oeqf1", o, 1000); Put("oeqft", o, 10000); Put("oeqfmc", o, 2500);
            Put("oeqb", o, 0); Put("oeq1", o, 0); Put("oeqt", o, 0); Put("oeqmc", o, 0);
            Put("oagchld", o, 0); Put("oagcrate", o, 0); Put("oagcamt", o, 0);
            Put("ohpf", o, 0); Put("olpf", o, 0); Put("odly", o, 0);
            Put("oname", o, "Output " + o);
        }
        Put("loopmode", 0, 1); Put("picontrol", 0, 0); Put("pithresh", 0, -40);
        if (audioOnly) return;
        for (int l = 1; l <= nLoops; l++) { Put("looptest", l, 3); Put("loopimp", l, 10 + 2 * l); Put("ocal", l, 0); }
        for (int p = 1; p <= 4; p++) Put("prsname", p, "User Preset #" + p);
        Put("model", 0, model);
        Put("verboot", 0, "1.02"); Put("vercpu", 0, "2.14"); Put("verdsp1", 0, "1.07"); Put("verdsp2", 0, "1.07");
        Put("vernet", 0, (model.StartsWith("DL210") ? "D" : "E") + "3.05");                  // network type char, then version
        Put("amp1", 0, 0); Put("amp2", 0, 0);                                                  // 0 = enabled and OK
        Put("statempamp1", 0, 41); Put("statempamp2", 0, nLoops > 1 ? 40 : 0); Put("statempcodec", 0, 37);
        Put("netusestaticip", 0, 0);
        Put("netip", 0, "192.168.1.50"); Put("netsubm", 0, "255.255.255.0"); Put("netgw", 0, "192.168.1.1"); Put("netdns", 0, "192.168.1.1");
        Put("netasgip", 0, "192.168.1.117"); Put("netasgsubm", 0, "255.255.255.0"); Put("netasggw", 0, "192.168.1.1"); Put("netasgdns", 0, "192.168.1.1");
        Put("netmacaddr", 0, "00:1E:C0:4A:2B:" + (0x10 + nIn).ToString("X2"));
        Put("nspingip", 0, "0.0.0.0"); Put("nspingport", 0, 0); Put("nspingprotocol", 0, 0); Put("nspinginterval", 0, 60); Put("nspinghostname", 0, "");
        bool dante = model.StartsWith("DL210");
        Put("dntasgip", 0, dante ? "169.254.23.8" : "0.0.0.0"); Put("dntasgsubm", 0, dante ? "255.255.0.0" : "0.0.0.0");
        Put("dntasggw", 0, "0.0.0.0"); Put("dntmacaddr", 0, dante ? "00:1D:C1:0E:5A:33" : "FF:FF:FF:FF:FF:FF");
        Put("dntname", 0, dante ? model + "-0e5a33" : ""); Put("dntdefaultname", 0, dante ? model + "-0e5a33" : "");
        Put("tonegen", 0, 0); Put("tonefreq", 0, 1000); Put("ivuratpc", 0, 10); Put("ovuratpc", 0, 10); Put("mvuratpc", 0, 10);
    }

    // Values the stand-in works out from what it holds rather than stores.
    static string Derived(string item, int ch)
    {
        if (item == "staamp")
        {
            // Loop A flags in the upper 16 bits, loop B in the lower 16 (see AmpStatusForm): 0x2000 enabled,
            // 0x1000 shutdown fault, 0x0100 current sense OK, 0x0200 clipping, 0x0400 over 125 C, 0x0800 over 100 C.
            uint w = 0;
            for (int l = 1; l <= nLoops; l++)
            {
                int code = GetInt("amp" + l, 0), t = GetInt("statempamp" + l, 0);
                uint f = code == 4 ? 0x1000u : 0x2000u | 0x0100u;
                if (code == 2 || OutDb(l) >= 0) f |= 0x0200;
                if (t > 100) f |= 0x0800;
                if (t > 125) f |= 0x0400;
                w |= l == 1 ? f << 16 : f;
            }
            return w.ToString();
        }
        if (item == "loopcur")                      // "rms,peak,rms,peak" in tenths of an amp: the loop asked for (or A) first, then the other
        {
            int a = ch == 0 ? 1 : ch, b = a == 1 ? 2 : 1;
            return string.Join(",", LoopAmps(a).Concat(LoopAmps(b)));
        }
        if (item == "islooptest") return Get("looptest", ch);
        if (item.StartsWith("statemp") && ch == 0 && GetInt(item, 0) > 0)          // held base temperature, give or take a degree
            return (GetInt(item, 0) + rnd.Next(-1, 2)).ToString();
        return null;
    }

    static IEnumerable<string> LoopAmps(int loop)
    {
        double db = loop <= nLoops ? OutDb(loop) : double.NegativeInfinity;
        double rms = double.IsNegativeInfinity(db) ? 0 : 30 * Math.Pow(10, Math.Min(db, 6) / 20) * (0.95 + 0.1 * rnd.NextDouble());
        return new[] { ((int)Math.Round(rms)).ToString(), ((int)Math.Round(rms * 1.41)).ToString() };
    }

    // ---- frames -----------------------------------------------------------------------------
    static void ReadLoop()
    {
        var frame = new StringBuilder();
        bool inFrame = false;
        var buf = new byte[256];
        while (true)
        {
            try
            {
                if (!File.Exists(devPath)) { Thread.Sleep(500); continue; }
                rd = new FileStream(devPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 1);
                lock (sync) wr = new FileStream(devPath, FileMode.Open, FileAccess.Write, FileShare.ReadWrite, 1);
                Log("device {0} open", devPath);
                int n;
                while ((n = rd.Read(buf, 0, buf.Length)) > 0)
                {
                    for (int i = 0; i < n; i++)
                    {
                        char c = (char)buf[i];
                        if (c == '=') { frame.Clear(); inFrame = true; }
                        else if (c == '!' && inFrame) { inFrame = false; Handle(frame.ToString()); }
                        else if (inFrame && frame.Length < 200) frame.Append(c);
                    }
                }
                Log("device {0}: end of input", devPath);
            }
            catch (Exception ex) { Log("device {0}: {1}", devPath, ex.Message); }
            lock (sync) { if (wr != null) try { wr.Dispose(); } catch { } wr = null; }
            if (rd != null) try { rd.Dispose(); } catch { }
            rd = null;
            Thread.Sleep(1000);                     // socat gone or restarted: wait and reopen
        }
    }

    static void Send(string payload, bool log)
    {
        lock (sync)
        {
            if (log) Log("tx ={0}!", payload);
            if (wr == null) return;
            try { var b = Encoding.ASCII.GetBytes("=" + payload + "!"); wr.Write(b, 0, b.Length); wr.Flush(); }
            catch (Exception ex) { Log("write failed: {0}", ex.Message); }
        }
    }

    static void Handle(string f)
    {
        Log("rx ={0}!", f);
        if (f.Length < 2 || (f[0] != 's' && f[0] != 'g')) { Log("   not a set or get frame, ignored"); return; }
        string rest = f.Substring(1), chans = "", value = null;
        int at = rest.IndexOf('@'), colon = rest.IndexOf(':');
        if (at >= 0 && (colon < 0 || at < colon)) { chans = rest.Substring(0, at); rest = rest.Substring(at + 1); }
        if (f[0] == 's')
        {
            colon = rest.IndexOf(':');
            if (colon < 0) { Log("   set without ':value', ignored"); return; }
            value = rest.Substring(colon + 1); rest = rest.Substring(0, colon);
        }
        string item = rest.ToLowerInvariant();
        var list = new List<int>();
        foreach (char c in chans)
        {
            int ch = HexVal(c);
            if (ch < 1) { Log("   bad channel digit '{0}', frame ignored", c); return; }
            list.Add(ch);
        }
        if (f[0] == 's') lock (sync) DoSet(item, list, value);
        else DoGet(item, list);
    }

    static void DoGet(string item, List<int> chans)
    {
        var replies = new List<string>();
        lock (sync)
        {
            int count = item == "islooptest" ? nLoops : Count(item);
            bool known = table.ContainsKey(Key(item, 0)) || count > 0 || item == "staamp" || item == "loopcur" || table.Keys.Any(k => k.StartsWith(item + "@"));
            if (!known) { Log("   unknown item '{0}', no reply", item); return; }
            if (item == "loopcur" && chans.Count == 0) { replies.Add("rloopcur:" + Derived(item, 0)); }
            else if (chans.Count == 0 && count == 0 && !table.Keys.Any(k => k.StartsWith(item + "@") && k != Key(item, 0)))
                replies.Add("r" + item + ":" + (Derived(item, 0) ?? Get(item, 0)));
            else
            {
                if (chans.Count == 0) chans = Enumerable.Range(1, count > 0 ? count : 15).ToList();
                foreach (int ch in chans)
                {
                    if (item == "loopcur" && ch > nLoops) { Log("   no loop {0} on {1}", ch, model); continue; }
                    string v = Derived(item, ch) ?? Get(item, ch);
                    if (v == null) { Log("   no channel {0} for '{1}' on {2}", ch, item, model); continue; }
                    replies.Add("r" + ch.ToString("X") + "@" + item + ":" + v);
                }
            }
        }
        foreach (var r in replies) Send(r, true);
    }

    static void DoSet(string item, List<int> chans, string value)
    {
        switch (item)
        {
            case "looptest": case "islooptest":                       // start a loop test: in progress (4), pass (1) after 1.5 s
                foreach (int l in chans.Count > 0 ? chans : Enumerable.Range(1, nLoops).ToList())
                {
                    if (l > nLoops) continue;
                    Put("looptest", l, 4);
                    int loop = l, run = ++testRun[l];                 // a newer start on the same loop supersedes this one
                    new Thread(() =>
                    {
                        Thread.Sleep(1500);
                        lock (sync)
                        {
                            if (run != testRun[loop]) return;
                            Put("looptest", loop, 1); Put("loopimp", loop, 10 + 2 * loop + rnd.Next(-1, 2));
                            Log("   loop {0} test done: pass", loop);
                        }
                    }) { IsBackground = true }.Start();
                }
                Log("   loop test started");
                return;
            case "reset":                                             // a restart: settings stay, loop tests are forgotten
                for (int l = 1; l <= nLoops; l++) { Put("looptest", l, 3); Put("amp" + l, 0, 0); }
                Log("   reset: amplifier restarted, settings kept"); return;
            case "factory": case "factoryreset":
                Defaults(false); presets.Clear(); Log("   factory reset: all values back to start values"); return;
            case "prssave":
                { int p; if (int.TryParse(value, out p) && p >= 1 && p <= 4) { presets[p] = table.Where(kv => IsAudio(kv.Key)).ToDictionary(kv => kv.Key, kv => kv.Value); Log("   saved to user preset {0}", p); } return; }
            case "prsrecall": case "prsload": case "preset":
                {
                    int p; Dictionary<string, string> snap;
                    if (!int.TryParse(value, out p)) return;
                    if (p >= 5 && p <= 7) { Defaults(true); Log("   factory preset {0} recalled", p - 4); }
                    else if (presets.TryGetValue(p, out snap)) { foreach (var kv in snap) table[kv.Key] = kv.Value; Log("   user preset {0} recalled", p); }
                    else Log("   user preset {0} is empty", p);
                    return;
                }
            case "save":
                Log("   save: held values kept"); return;
            case "netsubm":                                            // the program sends a prefix length, and reads a dotted mask
                {
                    int bits;
                    if (int.TryParse(value, out bits) && bits >= 0 && bits <= 32)
                    {
                        uint m = bits == 0 ? 0 : uint.MaxValue << (32 - bits);
                        value = string.Format("{0}.{1}.{2}.{3}", m >> 24, (m >> 16) & 255, (m >> 8) & 255, m & 255);
                    }
                    break;
                }
        }
        int count = Count(item);
        if (chans.Count == 0 && count > 0) chans = Enumerable.Range(1, count).ToList();   // no channels: all of them
        if (chans.Count == 0) Put(item, 0, value);
        foreach (int ch in chans)
        {
            if (count > 0 && ch > count) { Log("   no channel {0} for '{1}' on {2}", ch, item, model); continue; }
            Put(item, ch, value);
        }
        if (item.StartsWith("net") && GetInt("netusestaticip", 0) == 1)                   // static addressing shows as the assigned one
            foreach (var p in new[] { "ip", "subm", "gw", "dns" }) Put("netasg" + p, 0, Get("net" + p, 0));
    }

    // ---- meters -----------------------------------------------------------------------------
    // One hex digit per meter, as MainForm.DeviceValueToVu reads it: '0' silent, 'F' 0 dBFS and
    // up, 3 dB a step. The two main meters (loop A/B drive, last two ovu digits) use the main
    // scale, -36..+12 dB over 0..F, with +12 at 0 dBFS drive. Then a two-hex-digit clip mask:
    // bit i = meter i at or above 0 dBFS, set for channel meters only (the program indexes its
    // channel meter arrays with it).
    static double InDb(int ch)
    {
        double fader = GetInt("ivol", ch) / 10.0;
        if (GetInt("imute", ch) != 0 || fader <= -96) return double.NegativeInfinity;
        return src[ch - 1] + fader;
    }

    static double OutDb(int o)
    {
        double fader = GetInt("ovol", o) / 10.0, best = double.NegativeInfinity;
        if (o < 1 || o > nOut || GetInt("omute", o) != 0 || fader <= -96 || (model == "DL107" && o == 2)) return best;
        for (int i = 1; i <= nIn; i++)
        {
            double send = GetInt("oivol" + i.ToString("X"), o) / 10.0;
            if (send > -96) best = Math.Max(best, InDb(i) + send);
        }
        return best + fader;
    }

    static string Report(double[] db, int mains)
    {
        var sb = new StringBuilder();
        int clip = 0;
        for (int i = 0; i < db.Length; i++)
        {
            bool main = i >= db.Length - mains;
            double level = main ? (db[i] + 48) / 3.2 : 15 + db[i] / 3;
            int d = double.IsNegativeInfinity(db[i]) ? 0 : Math.Max(0, Math.Min(15, (int)Math.Round(level)));
            sb.Append(d.ToString("X"));
            if (!main && db[i] >= 0) clip |= 1 << i;
        }
        return sb.Append(clip.ToString("X2")).ToString();
    }

    static void MeterLoop()
    {
        DateTime nextIn = DateTime.Now, nextOut = DateTime.Now;
        int sent = 0;
        while (true)
        {
            Thread.Sleep(20);
            string ivu = null, ovu = null;
            lock (sync)
            {
                if (wr == null) continue;
                var now = DateTime.Now;
                int inRate = Math.Min(30, GetInt("ivuratpc", 0)), outRate = Math.Min(30, GetInt("ovuratpc", 0));
                for (int i = 0; i < nIn; i++)                                              // slow drift around -24..-12 dBFS
                    src[i] = Math.Max(-24, Math.Min(-12, src[i] + (rnd.NextDouble() - 0.5) * 1.5));
                if (inRate > 0 && now >= nextIn)
                {
                    nextIn = now.AddMilliseconds(1000.0 / inRate);
                    ivu = "mivu:" + Report(Enumerable.Range(1, nIn).Select(c => InDb(c) + (rnd.NextDouble() - 0.5) * 4).ToArray(), 0);
                }
                if (outRate > 0 && now >= nextOut)
                {
                    nextOut = now.AddMilliseconds(1000.0 / outRate);
                    var o = Enumerable.Range(1, nOut).Select(c => OutDb(c) + (rnd.NextDouble() - 0.5) * 4).ToList();
                    o.Add(o[0]); o.Add(nLoops > 1 ? o[1] : double.NegativeInfinity);          // main meters: loop A, loop B
                    ovu = "movu:" + Report(o.ToArray(), 2);
                }
            }
            bool show = ivu != null && (sent++ % 50 == 0);                                  // log about one meter pair in 50
            if (ivu != null) Send(ivu, show);
            if (ovu != null) Send(ovu, show);
        }
    }
}
