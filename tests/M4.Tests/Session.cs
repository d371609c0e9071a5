using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using M4.Forms;
using M4.Zenberix;
using Nevron.UI.WinForm.Controls;
using Obbetro;
using Xunit;

namespace M4.Tests
{
    /// <summary>
    /// One logged-in user and one main window for the tests, made the way the program makes them: the
    /// login window logs DEMO01 in (PIN 1234), then the main window is built and its load steps after
    /// the licence check are run (the licence check itself always refuses here, so tests begin
    /// behind it).
    /// </summary>
    public static class Session
    {
        private static frmMain _main;

        /// <summary>Logs the user in through the login window; true when it closed with OK.</summary>
        public static bool LogIn(string user = "DEMO01", string password = "demo@123", string pin = "1234")
        {
            Ui.OnDialog = form =>
            {
                if (!(form is frmSecondAuth)) return false;
                Field<TextBox>(form, "txtAnswer1").Text = pin;
                Field<Button>(form, "btnOK").PerformClick();
                return true;
            };
            var login = TypeLogIn(user, password);
            var ok = Ui.WaitUntil(() => login.DialogResult == DialogResult.OK && UserProfile.Exchanges != null && UserProfile.Exchanges.Count > 0);
            Ui.Run(() => login.Close());
            return ok;
        }

        /// <summary>
        /// Types a user name and password into a new login window as a user does (leaving the
        /// user name box enables Login) and clicks Login; returns the window, still open.
        /// </summary>
        public static frmDataZenberixLogin TypeLogIn(string user, string password) => Ui.Run(() =>
        {
            var form = new frmDataZenberixLogin(false);
            form.Show();
            form.ActiveControl = form.txtUsername;
            form.txtUsername.Text = user;
            form.ActiveControl = form.txtPassword;
            form.txtPassword.Text = password;
            form.cmdOK.PerformClick();
            return form;
        });

        /// <summary>The main window of DEMO01, with its default market watch, built behind the licence check.</summary>
        public static frmMain Main
        {
            get
            {
                if (_main != null) return _main;
                if (!LogIn()) throw new InvalidOperationException("login failed: " + string.Join(" | ", Ui.Messages));
                _main = Ui.Run(() =>
                {
                    var main = new frmMain();
                    // shown without its Load handler, whose first step is the licence check
                    main.Load -= (EventHandler)Delegate.CreateDelegate(typeof(EventHandler), main, "frmMain_Load");
                    Global.LatestCurrentTime = DateTime.Now; // what the licence check sets before it refuses
                    _ = main.Handle; // made before the load steps, as when Load runs, for the feed's events
                    main.DataApi = M4.DataFeed.DataFeed.GetInstance(main, ObbetroApi.Instance(Global.data_server, Global.feed_server));
                    Call(main, "ChartTime");
                    Call(main, "RegisterEvents");
                    Call(main, "LoadExcelTradingMenu");
                    main.m_ctlData = new DDFDataManager(main) { Dock = DockStyle.Fill };
                    var doc = new NUIDocument("Default MW", -1, main.m_ctlData);
                    main.m_ctlData.isdefaultmw = true;
                    main.m_DocMan.AddDocument(doc);
                    main._ddfUserMktWtchDictionary.Add("Default", main.m_ctlData);
                    main.UserApplicationSettings = (AppSettings)Call(main, "UserSetting");
                    main.Show();
                    return main;
                });
                Ui.WaitUntil(() => _main.LoadComplete, 60000);
                return _main;
            }
        }

        /// <summary>Closes the main window as the program's exit does (its toolbar hosts must not be left to the finalizer).</summary>
        public static void Close()
        {
            if (_main == null) return;
            Ui.Run(() =>
            {
                _main.exityesOrNo = true;
                _main.Dispose();
            });
            _main = null;
        }

        /// <summary>A field of a window, whatever its access.</summary>
        public static T Field<T>(object owner, string name)
        {
            for (var type = owner.GetType(); type != null; type = type.BaseType)
            {
                var field = type.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
                if (field != null) return (T)field.GetValue(owner);
            }
            throw new MissingFieldException(owner.GetType().Name, name);
        }

        /// <summary>
        /// A key or mouse message (WM_KEYDOWN 0x100 with the key, WM_RBUTTONDOWN 0x204 with the point, ...)
        /// as the control receives it from what the user does: the message loop's pre-processing (dialog
        /// keys) first, then the control's window procedure.
        /// </summary>
        public static void Send(Control control, int message, int wParam, int lParam = 0)
        {
            var m = Message.Create(control.Handle, message, (IntPtr)wParam, (IntPtr)lParam);
            if (!control.PreProcessMessage(ref m))
                typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { m });
        }

        /// <summary>Calls a method of an object, whatever its access, as the program's own code calls it.</summary>
        public static object Call(object owner, string name, params object[] args)
        {
            var method = owner.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
                .First(m => m.Name == name && m.GetParameters().Length == args.Length);
            return method.Invoke(owner, args);
        }
    }

    /// <summary>Every test shares the one UI thread, broker and main window, so they run one at a time.</summary>
    [CollectionDefinition("Program")]
    public class ProgramCollection : ICollectionFixture<ProgramFixture>
    {
    }

    public class ProgramFixture : IDisposable
    {
        public void Dispose()
        {
            Session.Close();
            Ui.Stop();
        }
    }
}
