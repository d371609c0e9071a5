using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace M4.Tests
{
    /// <summary>
    /// Runs the program's windows on one UI thread with a message loop, as the program does. Message
    /// boxes are answered (their texts kept in <see cref="Messages"/>) and other modal dialogs are handed
    /// to <see cref="OnDialog"/>, so that a test never waits on a window nobody clicks.
    /// </summary>
    public static class Ui
    {
        private static Form _host;
        private static Thread _thread;
        private static readonly List<string> _messages = new List<string>();
        private static readonly HashSet<Form> _handled = new HashSet<Form>();

        /// <summary>The button a message box is answered with (OK or Yes by default).</summary>
        public static DialogResult Answer = DialogResult.Yes;

        /// <summary>Fills and closes a modal dialog other than a message box; returns true when it did.</summary>
        public static Func<Form, bool> OnDialog;

        private static readonly object _startLock = new object();

        private static void Start()
        {
            lock (_startLock)
            {
                if (_host != null) return;
                Start(out _host);
            }
            Run(() => Global.SetClientVariables("lordavel"));
            StartDataServer();
        }

        /// <summary>The shell that runs the data server; it ends the server once its input closes.</summary>
        private static System.Diagnostics.Process _dataServer;

        /// <summary>
        /// Starts the stand-in data server (stubs/DataServer) on a free port of this machine for this
        /// test run and points the program's DATA_SERVER setting at it. The server ends with the run,
        /// however the run ends: its shell's input is this process's pipe, closed when it exits.
        /// </summary>
        private static void StartDataServer()
        {
            var dir = new DirectoryInfo(Environment.CurrentDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "stubs", "DataServer", "serve.sh"))) dir = dir.Parent;
            var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            var port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            _dataServer = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("sh",
                "-c \"sh \\\"$0\\\" $1 & cat >/dev/null; kill $!\" \"" + Path.Combine(dir.FullName, "stubs", "DataServer", "serve.sh") + "\" " + port)
                { UseShellExecute = false, RedirectStandardInput = true });
            Global.data_server = new Uri("http://127.0.0.1:" + port + "/");
            var end = DateTime.Now.AddSeconds(10);
            while (DateTime.Now < end)
            {
                try { using (new System.Net.Sockets.TcpClient("127.0.0.1", port)) return; }
                catch (System.Net.Sockets.SocketException) { Thread.Sleep(100); }
            }
        }

        private static void Start(out Form host)
        {
            Form created = null;
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            // each run starts as on a new machine: the contract cache is downloaded again, with its csv
            foreach (var cache in Directory.GetFiles(".", "*_contract.bin*")) File.Delete(cache);
            var ready = new ManualResetEventSlim();
            var thread = _thread = new Thread(() =>
            {
                created = new Form { ShowInTaskbar = false };
                var sweep = new System.Windows.Forms.Timer { Interval = 50 };
                sweep.Tick += (s, e) => Sweep();
                sweep.Start();
                // Mono's finalizer thread frees the fonts, graphics and window buffers left to it
                // (its own message boxes and forms leave some) in libgdiplus, cairo and Xlib; beside
                // this thread's drawing, the native heap was found corrupted now and then. The
                // garbage is collected here, each second, and finalized while this thread waits
                // (test.runsettings sizes the nursery so that nothing else starts a collection).
                var collect = new System.Windows.Forms.Timer { Interval = 1000 };
                collect.Tick += (s, e) =>
                {
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                };
                collect.Start();
                created.Load += (s, e) => ready.Set();
                Application.Run(created);
            }) { IsBackground = true };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            ready.Wait();
            host = created;
        }

        /// <summary>The texts of the message boxes shown so far.</summary>
        public static List<string> Messages
        {
            get { lock (_messages) return _messages.ToList(); }
        }

        public static void ClearMessages()
        {
            lock (_messages) _messages.Clear();
        }

        /// <summary>
        /// Ends the UI thread's message loop before the run ends, so that the runtime's shutdown
        /// does not abort it in the middle of a window or drawing call.
        /// </summary>
        public static void Stop()
        {
            if (_host == null) return;
            _host.Invoke(new Action(_host.Close));
            _thread.Join(10000);
        }

        public static void Run(Action action)
        {
            if (_host == null) Start();
            _host.Invoke(action);
        }

        public static T Run<T>(Func<T> func)
        {
            if (_host == null) Start();
            return (T)_host.Invoke(func);
        }

        /// <summary>Waits (the UI thread goes on with its messages) until the condition, checked on the UI thread, holds.</summary>
        public static bool WaitUntil(Func<bool> condition, int milliseconds = 15000)
        {
            var end = DateTime.Now.AddMilliseconds(milliseconds);
            while (DateTime.Now < end)
            {
                if (Run(condition)) return true;
                Thread.Sleep(50);
            }
            return false;
        }

        /// <summary>Waits until a message box containing the text has been shown.</summary>
        public static bool WaitForMessage(string text, int milliseconds = 15000) =>
            WaitUntil(() => Messages.Any(m => m.Contains(text)), milliseconds);

        private static void Sweep()
        {
            foreach (var form in Application.OpenForms.Cast<Form>().ToList())
            {
                if (!form.Visible) continue;
                var type = form.GetType();
                if (type.Name == "MessageBoxForm")
                {
                    var text = (string)type.GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
                    var buttons = (Button[])type.GetField("buttons", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
                    lock (_messages) _messages.Add(text);
                    var wanted = Answer == DialogResult.Yes ? new[] { DialogResult.Yes, DialogResult.OK } : new[] { Answer, DialogResult.OK };
                    // Mono's message box buttons carry no DialogResult: they are told apart by their text
                    var button = wanted.Select(w => buttons.FirstOrDefault(b => b != null && (b.DialogResult == w
                        || string.Equals(b.Text.Replace("&", ""), w.ToString(), StringComparison.OrdinalIgnoreCase))))
                        .FirstOrDefault(b => b != null) ?? buttons.First(b => b != null);
                    button.PerformClick();
                }
                else if (form.Modal && OnDialog != null && !_handled.Contains(form))
                {
                    // handed on from the message loop, not inside this tick, so that a message box the
                    // dialog opens is answered too; again at each tick while the dialog stays open
                    _handled.Add(form);
                    var onDialog = OnDialog;
                    _host.BeginInvoke(new Action(() =>
                    {
                        try { onDialog(form); }
                        finally { _handled.Remove(form); }
                    }));
                }
            }
        }
    }
}
