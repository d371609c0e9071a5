using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using M4.DataFeed;
using M4.Forms;
using M4.User_Controls;
using M4.Zenberix;
using Nevron.UI.WinForm.Controls;
using Obbetro;
using Xunit;

namespace M4.Tests
{
    /// <summary>
    /// The start: the login window with its second steps and password windows, the main window
    /// behind the licence check, its exit, workspaces, layout, settings, colours, themes and the
    /// inactivity lock.
    /// </summary>
    [Collection("Program")]
    public class StartTests
    {
        #region Helpers

        private static bool MessageBoxOpen() =>
            Application.OpenForms.Cast<Form>().Any(f => f.Visible && f.GetType().Name == "MessageBoxForm");

        /// <summary>
        /// Answers modal dialogs: the handler fills a dialog and returns the click to make (null
        /// for a dialog it does not know). The click is posted, so that the dialogs and message
        /// boxes it opens are answered in turn; a dialog still open after it is handed over again.
        /// </summary>
        private static void OnDialogs(Func<Form, Action> handler)
        {
            var busy = new HashSet<Form>();
            Ui.OnDialog = form =>
            {
                // A form with a click already posted is not handed over twice. Nor is any form
                // while a message box is on top, so the box is answered before the window under
                // it.
                if (busy.Contains(form) || MessageBoxOpen()) return true;
                var click = handler(form);
                // Returning false leaves a dialog the handler does not know unanswered by this
                // test.
                if (click == null) return false;
                busy.Add(form);
                // The click is posted rather than run here, so this callback returns first; any
                // dialog or message box the click opens is then handed over on its own.
                form.BeginInvoke(new MethodInvoker(() =>
                {
                    try { click(); }
                    finally { busy.Remove(form); }
                }));
                return true;
            };
        }

        private static T Field<T>(object owner, string name) => Session.Field<T>(owner, name);

        private static void Click(object owner, string button) => Field<Button>(owner, button).PerformClick();

        /// <summary>Answers a file dialog of Mono with the file name, as a user types it.</summary>
        private static Action AnswerFileDialog(Form form, string fileName)
        {
            // Only a form whose "owner" is a file dialog is answered; for any other form the
            // handler returns null.
            var dialog = Field<CommonDialog>(form, "owner") as FileDialog;
            if (dialog == null) return null;
            Field<ComboBox>(dialog, "fileNameComboBox").Text = fileName;
            return () => Click(dialog, "openSaveButton");
        }

        /// <summary>A PIN or answers window of the login answered with the next of the answers (Cancel when none is left).</summary>
        private static Action Answer(Form form, Queue<string[]> answers)
        {
            if (!(form is frmSecondAuth)) return null;
            // When the answers run out, Cancel ends the login instead of leaving the window open.
            if (answers.Count == 0) return () => Click(form, "btnCancel");
            var answer = answers.Dequeue();
            Field<TextBox>(form, "txtAnswer1").Text = answer[0];
            // A PIN window has one answer, so the second box is left empty.
            Field<TextBox>(form, "txtAnswer2").Text = answer.Length > 1 ? answer[1] : "";
            return () => Click(form, "btnOK");
        }

        /// <summary>Closes a login window; true when it had closed with OK (the user is logged in).</summary>
        private static bool Close(frmDataZenberixLogin login) => Ui.Run(() =>
        {
            // The result is read before Close and Dispose.
            var ok = login.DialogResult == DialogResult.OK;
            login.Close();
            login.Dispose();
            return ok;
        });

        /// <summary>The login of the session's user, put back after a test logs other users in.</summary>
        private sealed class SessionLogin : IDisposable
        {
            /// <summary>
            /// These initializers run when the object is built, before the test body changes the
            /// login.
            /// </summary>
            private readonly string _loginId = UserProfile.LoginId, _name = UserProfile.Name, _broker = UserProfile.BrokerName,
                _pan = UserProfile.PanNumber, _email = UserProfile.EmailId, _token = Global.AuthToken,
                _user = Properties.Settings.Default.Username, _password = Properties.Settings.Default.Password;
            /// <summary>
            /// These are copies, because Dispose clears and refills the same collections.
            /// </summary>
            private readonly List<string> _exchanges = UserProfile.Exchanges.ToList();
            private readonly List<string> _products = Global.ProductEnabled.ToList();

            public SessionLogin()
            {
                Ui.ClearMessages();
            }

            public void Dispose()
            {
                Ui.OnDialog = null;
                // the session's user logged in again holds a new token; another user's login leaves it as it was
                var token = UserProfile.LoginId == _loginId ? Global.AuthToken : _token;
                UserProfile.LoginId = _loginId;
                UserProfile.Name = _name;
                UserProfile.BrokerName = _broker;
                UserProfile.PanNumber = _pan;
                UserProfile.EmailId = _email;
                UserProfile.Exchanges.Clear();
                UserProfile.Exchanges.AddRange(_exchanges);
                Global.ProductEnabled.Clear();
                Global.ProductEnabled.UnionWith(_products);
                Global.AuthToken = token;
                Properties.Settings.Default.Username = _user;
                Properties.Settings.Default.Password = _password;
                // The broadcaster is set up again only when there is a token to give it.
                if (!string.IsNullOrEmpty(token))
                    ObbetroApi.Instance(Global.data_server, Global.feed_server).SetAuthenticationTokenAndInitializeBroadcaster(token, _loginId);
            }
        }

        #endregion

        #region Login

        [Theory]
        [InlineData("DEMO01", "wrong1", "\"Invalid password\"")]
        [InlineData("NOBODY", "demo@123", "\"User NOBODY does not exist\"")]
        [InlineData("", "demo@123", "Error occurred: Login id and password are required.")]
        public void LoginRefusesAWrongPasswordAnUnknownUserAndAnEmptyUserName(string user, string password, string message)
        {
            using (new SessionLogin())
            {
                // an empty name is refused only once a saved name was cleared; a new user's Login stays disabled
                Properties.Settings.Default.Username = user == "" ? "DEMO01" : "";
                var login = Session.TypeLogIn(user, password);
                Assert.Contains(message, Ui.Messages);
                Assert.False(Close(login));
                Properties.Settings.Default.Username = "";
                // With no saved name, a fresh login window keeps Login disabled until a name is
                // typed.
                Assert.False(Ui.Run(() =>
                {
                    using (var form = new frmDataZenberixLogin(false))
                    {
                        form.Show();
                        return form.cmdOK.Enabled;
                    }
                }));
            }
        }

        [Fact]
        public void LoginWithPinAsksAgainAfterAWrongPinThenFillsTheProfile()
        {
            using (new SessionLogin())
            {
                // 9999 is refused with "Invalid PIN" and 1234 is accepted. The empty queue
                // afterwards shows that both were asked.
                var pins = new Queue<string[]>(new[] { new[] { "9999" }, new[] { "1234" } });
                OnDialogs(form => Answer(form, pins));
                UserProfile.Exchanges.Clear();
                // Emptied first, so the NotEqual below shows the login set a token.
                Global.AuthToken = "";
                var login = Session.TypeLogIn("DEMO01", "demo@123");
                Assert.Equal(new[] { "\"Invalid PIN\"" }, Ui.Messages);
                Assert.Empty(pins);
                Assert.True(Close(login));
                Assert.Equal("DEMO01", UserProfile.LoginId);
                Assert.Equal("Demo Trader", UserProfile.Name);
                Assert.Equal(new[] { "NSE", "BSE", "NFO", "CDS", "MCX" }, UserProfile.Exchanges);
                Assert.NotEqual("", Global.AuthToken);
                Assert.False(UserProfile.Reset_password);
            }
        }

        [Fact]
        public void PinToBeResetIsSetAnewAndAskedAtTheNextLogin()
        {
            using (new SessionLogin())
            {
                var labels = new List<string>();
                // "12" is refused as too short, so the new PIN is asked again and 8642 is set. The
                // third answer is the PIN asked at the next login, which gives the labels New PIN,
                // New PIN, PIN.
                var pins = new Queue<string[]>(new[] { new[] { "12" }, new[] { "8642" }, new[] { "8642" } });
                OnDialogs(form =>
                {
                    if (form is frmSecondAuth) labels.Add(Field<Label>(form, "lblQuestion1").Text);
                    return Answer(form, pins);
                });
                Assert.True(Close(Session.TypeLogIn("DEMO05", "demo@123")));
                Assert.Equal(new[] { "The PIN must be 4 to 6 digits" }, Ui.Messages);
                Assert.True(Close(Session.TypeLogIn("DEMO05", "demo@123")));
                Assert.Empty(pins);
                Assert.Equal(new[] { "New PIN", "New PIN", "PIN" }, labels);
                Assert.Equal("PIN Reset", UserProfile.Name);
            }
        }

        [Fact]
        public void TwoFaQuestionsSetUpNeedsFiveAnswersAndTheNextLoginAsksTwoOfThem()
        {
            using (new SessionLogin())
            {
                var answers = new Dictionary<string, string>();
                var rowCount = 0;
                var asked = new Queue<string[]>();
                OnDialogs(form =>
                {
                    if (form is frmEvtevo2FaQuestions)
                    {
                        // four answers first (refused), then a fifth
                        var rows = form.Controls.OfType<ctlQuestionAnswer>().ToList();
                        rowCount = rows.Count;
                        // The first pass has no answers yet and checks 4 rows, which are refused.
                        // The second has 4 stored and checks 5, so 5 answers are kept in all.
                        foreach (var row in rows.Take(answers.Count == 0 ? 4 : 5))
                        {
                            Field<CheckBox>(row, "chkQuestion").Checked = true;
                            Field<TextBox>(row, "txtAnswer").Text = answers[row.QuesIndex] = "answer" + row.QuesIndex;
                        }
                        return () => Field<Button>(form, "saveButton").PerformClick();
                    }
                    if (form is frmSecondAuth)
                        asked.Enqueue(Global.IdAndQuestionDic.Keys.Select(id => answers[id.ToString()]).ToArray());
                    return Answer(form, asked);
                });
                Assert.True(Close(Session.TypeLogIn("DEMO03", "demo@123")));
                Assert.Equal(10, rowCount);
                Assert.Equal(new[] { "You need to select at-least 5 questions." }, Ui.Messages);
                Assert.Equal(5, answers.Count);
                Assert.True(Close(Session.TypeLogIn("DEMO03", "demo@123")));
                Assert.Equal(2, Global.IdAndQuestionDic.Count);
                Assert.Equal("New Trader", UserProfile.Name);
                Assert.False(UserProfile.Reset_password);
            }
        }

        [Fact]
        public void ExpiredPasswordIsResetBeforeTheLoginGoesOn()
        {
            using (new SessionLogin())
            {
                // The first confirmation differs from the new password and is refused. The second
                // matches. With none left, a reopened window is cancelled.
                var confirms = new Queue<string>(new[] { "other@123", "fresh@123" });
                var titles = new List<string>();
                var pins = new Queue<string[]>(new[] { new[] { "4567" } });
                OnDialogs(form =>
                {
                    if (!(form is ChangePassword)) return Answer(form, pins);
                    titles.Add(form.Text);
                    if (confirms.Count == 0) return () => Click(form, "btnCancel");
                    Field<TextBox>(form, "txtOldPassword").Text = "demo@123";
                    Field<TextBox>(form, "txtNewPassword").Text = "fresh@123";
                    Field<TextBox>(form, "txtConfirmPassword").Text = confirms.Dequeue();
                    return () => Click(form, "btnSubmit");
                });
                // The reset ends this login without a session. Only the next login, with the new
                // password, goes through.
                Assert.False(Close(Session.TypeLogIn("DEMO04", "demo@123")));
                Assert.Equal(new[] { "Your password has expired. Click Yes to reset.", "The new passwords do not match.", "Password changed" }, Ui.Messages);
                Assert.Equal("Reset Password", titles.Distinct().Single());
                Assert.True(Close(Session.TypeLogIn("DEMO04", "fresh@123")));
                Assert.Empty(pins);
                Assert.False(UserProfile.Reset_password);
            }
        }

        [Fact]
        public void ForgotPasswordGivesATemporaryPasswordThatOnlyLeadsToTheReset()
        {
            using (new SessionLogin())
            {
                // The wrong PAN gives "Invalid user id or PAN". The right one gives the temporary
                // password. Then the window is cancelled.
                var pans = new Queue<string>(new[] { "WRONG1234X", "AAAPD6789F" });
                var resets = 0;
                OnDialogs(form =>
                {
                    if (form is ChangePassword)
                    {
                        resets++;
                        return () => Click(form, "btnCancel");
                    }
                    if (!(form is ForgetPasswordForm)) return null;
                    if (pans.Count == 0) return () => Click(form, "btnCancel");
                    Field<TextBox>(form, "txtUserId").Text = "DEALER1";
                    Field<TextBox>(form, "txtPan").Text = pans.Dequeue();
                    return () => Click(form, "btnSubmit");
                });
                var login = Ui.Run(() => new frmDataZenberixLogin(false));
                // The link's handler is called directly, with no event args.
                Ui.Run(() => Session.Call(login, "forgetPasswordLinkLabel_LinkClicked", login, null));
                Ui.Run(() => login.Dispose());
                Assert.Equal(2, Ui.Messages.Count);
                Assert.Equal("Invalid user id or PAN", Ui.Messages[0]);
                // The temporary password is taken from the text of the second message.
                var temporary = Ui.Messages[1].Replace("Temporary password: ", "");
                Assert.StartsWith("Tmp", temporary);

                // the temporary password opens no session: only the reset window (here cancelled)
                var exchanges = UserProfile.Exchanges.Count;
                Assert.False(Close(Session.TypeLogIn("DEALER1", temporary)));
                Assert.Equal("Your temporary password must be changed. Click Yes to reset.", Ui.Messages.Last());
                Assert.Equal(1, resets);
                Assert.Equal(exchanges, UserProfile.Exchanges.Count);
                Assert.False(UserProfile.Reset_password);
            }
        }

        #endregion

        #region Main window

        [Fact]
        public void MainWindowBehindTheLicenceCheckShowsItsMenusToolbarsStatusBarAndTheDefaultMarketWatch()
        {
            var main = Session.Main;
            Ui.Run(() =>
            {
                Assert.Equal(new[] { "File", "View", "Data", "Order", "Chart", "Tools", "Help" },
                    main.m_MenuBar.Commands.Select(c => c.Properties.Text.Replace("&", "")).Take(7));
                Assert.True(main.m_MenuBar.Enabled && main.nDockingToolbar3.Enabled);
                Assert.Contains("Load Workspace", main.nDockingToolbar3.Commands.Select(c => c.Properties.Text));
                Assert.Equal("Broadcast", main.nStatusBarPanel3.Text);
                Assert.Equal("Default MW", main.m_DocMan.Documents.First().Text);
                // The document hosts the very watch kept in the dictionary, not a copy.
                Assert.Same(main._ddfUserMktWtchDictionary["Default"], main.m_DocMan.Documents.First().Client);
                Assert.True(main.ContractDictionary["NSE"].ContainsKey("2885"));
            });
        }

        [Fact]
        public void BackOfficeAndThenPayInFromTheDataMenuOpenTheirPages()
        {
            var main = Session.Main;
            try
            {
                Ui.Run(() => Field<NCommand>(main, "mnuBO").PerformClick());
                // WaitUntil polls, so the page need not exist yet when PerformClick returns.
                Assert.True(Ui.WaitUntil(() => main.m_DocMan.GetDocumentByText("Back Office")?.Client is ctlWeb));
                Ui.Run(() => Field<NCommand>(main, "mnuPayIn").PerformClick());
                Assert.True(Ui.WaitUntil(() => (main.m_DocMan.GetDocumentByText("Pay In")?.Client as ctlWeb)?.URL == Global.PayInUrl));
            }
            finally
            {
                // ToList takes the documents before closing them, since closing changes the
                // collection being read.
                Ui.Run(() => main.m_DocMan.Documents.Where(d => d.Text == "Back Office" || d.Text == "Pay In").ToList().ForEach(d => main.m_DocMan.CloseDocument(d)));
            }
        }

        [Fact]
        public void ExcelTradingListsTheShippedWorkbookWhoseCommandNeedsExcel()
        {
            var main = Session.Main;
            Ui.ClearMessages();
            // Removing the key makes the Excel check fail; false means no error when the key is
            // already gone.
            Microsoft.Win32.Registry.ClassesRoot.DeleteSubKeyTree("Excel.Application", false);
            Ui.Run(() => Field<NCommand>(main, "mnuExcelTrading").Commands.Single(c => c.Properties.Text == "Trading.xlsx").PerformClick());
            Assert.True(Ui.WaitForMessage("Excel application not found"));
        }

        #endregion

        #region Workspace and layout

        /// <summary>The symbols of a market watch, in order.</summary>
        private static List<string> Symbols(DDFDataManager watch) => watch.m_symbols.OrderBy(x => x).ToList();

        /// <summary>Adds BSE RELIANCE to a market watch from its symbol bar, as a user does.</summary>
        private static void AddBseReliance(DDFDataManager watch)
        {
            watch.cboExng.Text = "BSE";
            Field<ComboBox>(watch, "cboTrdSymbol").Text = "RELIANCE";
            Field<NCommand>(watch, "cmdAdd").PerformClick();
        }

        [Theory]
        [InlineData("cmdSaveWorkspace", "cmdLoadWorkspace")]           // the toolbar
        [InlineData("mnuFileSaveWorkspace", "mnuFileLoadWorkspace")]   // the File menu
        public void WorkspaceSavedFromTheToolbarOrMenuIsLoadedBackAfterAChange(string save, string load)
        {
            var main = Session.Main;
            // A unique temporary name keeps runs from sharing a file.
            var file = Path.Combine(Path.GetTempPath(), "i4-" + Guid.NewGuid().ToString("N") + ".workspace");
            OnDialogs(form => AnswerFileDialog(form, file));
            var watch = main._ddfUserMktWtchDictionary["Default"];
            // The symbols are taken first so the finally can put the watch back.
            var symbols = Ui.Run(() => watch.m_symbols.ToList());
            try
            {
                Ui.Run(() =>
                {
                    main.m_DocMan.ActiveDocument = main.m_DocMan.GetDocumentByText("Default MW");
                    AddBseReliance(watch);
                    // The width is set to 91 before the save and 40 before the load, so 91
                    // afterwards shows widths travel with the workspace.
                    watch.dgvPrices.Columns["Last"].Width = 91;
                    Field<NCommand>(main, save).PerformClick();
                });
                var saved = Ui.Run(() => Symbols(watch));
                // BSE RELIANCE is stored as exchange_token, the same key removed and matched
                // below.
                Assert.Contains("BSE_500325", File.ReadAllLines(file));

                Ui.Run(() =>
                {
                    watch.ZenberixRemove("BSE_500325", "BSE");
                    watch.dgvPrices.Columns["Last"].Width = 40;
                    Field<NCommand>(main, load).PerformClick();
                });
                Ui.Run(() =>
                {
                    Assert.Equal(saved, Symbols(watch));
                    Assert.Equal(91, watch.dgvPrices.Columns["Last"].Width);
                    Assert.Contains(watch.dgvPrices.Rows.Cast<DataGridViewRow>(), r => Convert.ToString(r.Cells["Token"].Value) == "500325");
                });
            }
            finally
            {
                // The handler is dropped first, so no later dialog is answered with this file
                // name.
                Ui.OnDialog = null;
                File.Delete(file);
                Ui.Run(() => watch.LoadSymbols(symbols));
            }
        }

        [Fact]
        public void WorkspaceSavedAtExitIsLoadedAtTheNextStart()
        {
            var main = Session.Main;
            var watch = main._ddfUserMktWtchDictionary["Default"];
            var file = Path.Combine(Ui.Run(() => Application.StartupPath), "default.workspace");
            var before = File.Exists(file) ? File.ReadAllText(file) : null;
            var symbols = Ui.Run(() => watch.m_symbols.ToList());
            try
            {
                Ui.Run(() =>
                {
                    AddBseReliance(watch);
                    var saved = Symbols(watch);
                    // the start found the workspace of the last exit (the only one taken here)
                    main._defaultWorkSpaceNames = new[] { file };
                    main.DefaultWorkspace = true;   // as the exit sets it
                    main.SaveWorkspace();
                    main.m_ctlData = watch;
                    // Emptied, so the equality below can only hold if the workspace load put the
                    // symbols back.
                    watch.LoadSymbols(new List<string>());
                    main.LoadAllCustomMktWatch();
                    Assert.Equal(saved, Symbols(watch));
                });
            }
            finally
            {
                // The earlier file is written back, or removed if there was none.
                if (before == null) File.Delete(file); else File.WriteAllText(file, before);
                Ui.Run(() =>
                {
                    main.DefaultWorkspace = false;
                    main._defaultWorkSpaceNames = null;
                    main.m_ctlData = watch;
                    watch.LoadSymbols(symbols);
                });
            }
        }

        [Fact]
        public void LayoutSavedWithTheWorkspaceReopensItsWindows()
        {
            var main = Session.Main;
            Ui.Run(() =>
            {
                var wasOpen = main.m_DocMan.GetDocumentByText("Generated Alerts") != null;
                Field<NCommand>(main, "mnuGeneratedAlerts").PerformClick();
                try
                {
                    Session.Call(main, "SaveLayout");
                    // "Layout" is a relative path, read from the current directory.
                    Assert.Contains("Generated Alerts", File.ReadAllLines("Layout"));
                    // (the Nevron stand-in can't close the active tab under Mono)
                    main.m_DocMan.ActiveDocument = main.m_DocMan.GetDocumentByText("Default MW");
                    main.m_DocMan.CloseDocument(main.m_DocMan.GetDocumentByText("Generated Alerts"));
                    Assert.Null(main.m_DocMan.GetDocumentByText("Generated Alerts"));
                    main.DocforLayoutRestore();
                    Assert.NotNull(main.m_DocMan.GetDocumentByText("Generated Alerts"));
                }
                finally
                {
                    // The layout is cleared so later starts do not reopen the window. Generated
                    // Alerts is closed only if this test opened it.
                    Session.Call(main, "Clearlayout");
                    main.m_DocMan.ActiveDocument = main.m_DocMan.GetDocumentByText("Default MW");
                    var doc = main.m_DocMan.GetDocumentByText("Generated Alerts");
                    if (!wasOpen && doc != null) main.m_DocMan.CloseDocument(doc);
                }
            });
        }

        #endregion

        #region Settings, colours, themes, inactivity

        /// <summary>
        /// Runs a test of the settings window, then puts back the settings file, the main window's
        /// settings (applied again), the session timeout and the up price colour.
        /// </summary>
        private static void KeepingSettings(Action test)
        {
            var main = Session.Main;
            var file = Ui.Run(() => Path.Combine(Application.StartupPath, "Res", "userSettings.xml"));
            var before = File.Exists(file) ? File.ReadAllText(file) : null;
            var settings = main.AppSettings;
            var applied = main.UserApplicationSettings;
            // SessionExpiryTime is kept as a value because tests change it on this same settings
            // object.
            var expiry = settings.GeneralSettings.SessionExpiryTime;
            var timeout = Global.Timeout;
            var upPrice = Global.MwupPrice;
            try
            {
                test();
            }
            finally
            {
                Ui.OnDialog = null;
                if (before == null) File.Delete(file); else File.WriteAllText(file, before);
                Ui.Run(() =>
                {
                    settings.GeneralSettings.SessionExpiryTime = expiry;
                    main.AppSettings = settings;
                    main.UserApplicationSettings = applied;
                    main.ApplyUserApplSettings(settings, true);
                });
                // These two are set after the apply, so the values from before the test stand
                // whatever the apply set.
                Global.Timeout = timeout;
                Global.MwupPrice = upPrice;
            }
        }

        [Fact]
        public void SettingsAndColoursAreSavedAppliedAndReadBack()
        {
            var main = Session.Main;
            var chosen = Color.FromArgb(1, 2, 3);
            var picked = false;
            OnDialogs(form =>
            {
                if (form is frmSettings)
                {
                    // On the first handover the colours are opened. When that window closes, the
                    // still-open settings window is handed over again, now with picked set, and
                    // gets the timeout and Save.
                    if (!picked) return () => Click(form, "btnColors");
                    var general = Field<TabControl>(form, "tabSettings").TabPages.Cast<TabPage>().Single(p => p.Text == "General");
                    ((GeneralSettings)general.Controls.OfType<PropertyGrid>().Single().SelectedObject).SessionExpiryTime = "15";
                    return () => Click(form, "btnSave");
                }
                if (form is frmColor)
                {
                    // The first swatch opens the colour dialog answered below; after the pick, the
                    // colour window is closed.
                    if (!picked) return () => Field<Button[]>(form, "_swatches")[0].PerformClick();
                    return () => form.Controls.OfType<Button>().Single(b => b.Name == "btnClose").PerformClick();
                }
                var colors = Field<CommonDialog>(form, "owner") as ColorDialog;
                if (colors == null) return null;
                colors.Color = chosen;
                picked = true;
                return () => Click(colors, "okButton");
            });
            KeepingSettings(() =>
            {
                Ui.Run(() => Field<NCommand>(main, "mnuUserSettings").PerformClick());
                Assert.True(picked);
                // The timeout is in minutes and held in milliseconds: 15 × 60000 = 900000.
                Assert.Equal(15 * 60000, Global.Timeout);
                Assert.Equal(chosen.ToArgb(), Global.MwupPrice.ToArgb());
                // Read back from the saved file, not from memory.
                var read = Ui.Run(() => (AppSettings)Session.Call(main, "UserSetting"));
                Assert.Equal("15", read.GeneralSettings.SessionExpiryTime);
                Assert.Equal(chosen.ToArgb(), read.FontSettings.UpPriceColor.ToArgb());
            });
        }

        [Fact]
        public void SettingsWindowShowsSaveAndCancelInsideItAndCancelClosesIt()
        {
            var main = Session.Main;
            var shown = new List<bool>();
            OnDialogs(form =>
            {
                if (!(form is frmSettings)) return null;
                foreach (var button in new[] { "btnSave", "btnCancel" })
                {
                    var control = Field<Button>(form, button);
                    // A button counts as shown only if it is visible and its whole rectangle lies
                    // within the window's client area.
                    shown.Add(control.Visible && form.ClientRectangle.Contains(form.RectangleToClient(control.RectangleToScreen(control.ClientRectangle))));
                }
                return () => Click(form, "btnCancel");
            });
            try
            {
                Ui.Run(() => Field<NCommand>(main, "mnuUserSettings").PerformClick());
            }
            finally
            {
                Ui.OnDialog = null;
            }
            Assert.Equal(new[] { true, true }, shown);
            Assert.False(Ui.Run(() => Application.OpenForms.OfType<frmSettings>().Any()));
        }

        [Fact]
        public void SettingsWindowTakesOnlyANumberAsTheSessionTimeout()
        {
            var main = Session.Main;
            var values = new List<string>();
            OnDialogs(form =>
            {
                if (!(form is frmSettings)) return null;
                // All edits run in the posted action, while the settings window is shown.
                return () =>
                {
                    var tabs = Field<TabControl>(form, "tabSettings");
                    tabs.SelectedTab = tabs.TabPages.Cast<TabPage>().Single(p => p.Text == "General");
                    var grid = tabs.SelectedTab.Controls.OfType<PropertyGrid>().Single();
                    var general = (GeneralSettings)grid.SelectedObject;
                    var root = grid.SelectedGridItem;
                    while (root.Parent != null) root = root.Parent;
                    var item = root.GridItems.Cast<GridItem>().SelectMany(c => c.GridItems.Cast<GridItem>()).Single(i => i.Label == "SessionExpiryTime");
                    foreach (var text in new[] { "abc", "20" })
                    {
                        // the user picks the field, types and presses Enter
                        grid.SelectedGridItem = item;
                        var box = Field<TextBox>(Field<Control>(Field<Control>(grid, "property_grid_view"), "grid_textbox"), "textbox");
                        box.Text = text;
                        // 0x100 is WM_KEYDOWN: Enter commits the typed text.
                        Session.Send(box, 0x100, (int)Keys.Enter);
                        // After "abc" the value stays "15", as set below. After "20" it changes,
                        // giving 15, 20.
                        values.Add(general.SessionExpiryTime);
                    }
                    Click(form, "btnSave");
                };
            });
            KeepingSettings(() =>
            {
                // A known starting value, so the refused entry is seen to leave it unchanged.
                Ui.Run(() => main.AppSettings.GeneralSettings.SessionExpiryTime = "15");
                Ui.ClearMessages();
                Ui.Run(() => Field<NCommand>(main, "mnuUserSettings").PerformClick());
                Assert.Equal(new[] { "15", "20" }, values);
                Assert.Contains(Ui.Messages, m => m.StartsWith("Property value 'abc'"));
                // 20 minutes × 60000 = 1200000 ms.
                Assert.Equal(20 * 60000, Global.Timeout);
            });
        }

        [Fact]
        public void ThemeMenuRestylesTheWindowAndTheMarketWatches()
        {
            var main = Session.Main;
            var style = Properties.Settings.Default.Style;
            var watch = main._ddfUserMktWtchDictionary["Default"];
            try
            {
                Ui.Run(() =>
                {
                    Field<NCommand>(main, "mnuAppOffice2007").PerformClick();
                    Assert.Equal("Office2007Blue", Properties.Settings.Default.Style);
                    Assert.Equal(ColorScheme.Blue, main.curColorScheme);
                    Assert.Equal(ColorScheme.Blue, frmMain.NevronPalette.Scheme);
                    Assert.True(Field<NCommand>(main, "mnuAppOffice2007").Checked);
                    // The blue scheme gives market watches this back colour; the custom theme
                    // gives the dark one checked below.
                    Assert.Equal(Color.FromArgb(183, 215, 255).ToArgb(), watch.BackColor.ToArgb());

                    Field<NCommand>(main, "mnuCustomTheme").PerformClick();
                    Assert.Equal(ColorScheme.Black, main.curColorScheme);
                    Assert.False(Field<NCommand>(main, "mnuAppOffice2007").Checked);
                    Assert.True(Field<NCommand>(main, "mnuCustomTheme").Checked);
                    Assert.Equal(Color.FromArgb(34, 34, 34).ToArgb(), watch.BackColor.ToArgb());
                });
            }
            finally
            {
                Properties.Settings.Default.Style = style;
                // The saved style is put back, then applied to the window again.
                Ui.Run(() => main.UpdateStyle(true));
            }
        }

        [Fact]
        public void InactivityLocksTheSessionUntilThePasswordIsTyped()
        {
            var main = Session.Main;
            var timeout = Global.Timeout;
            var passwords = new Queue<string>(new[] { "wrong1", "demo@123" });
            OnDialogs(form =>
            {
                if (!(form is frmUserInactiveReLogin)) return null;
                // With no passwords left the session is exited instead of waiting.
                if (passwords.Count == 0) return () => Click(form, "btnExit");
                Field<TextBox>(form, "txtPassword").Text = passwords.Dequeue();
                return () => Click(form, "btnLogin");
            });
            Ui.ClearMessages();
            try
            {
                Ui.Run(() => main.Password = "demo@123");   // kept by the main window's load from the login
                // A 1 ms timeout plus a 20 ms sleep means the inactivity limit has already passed
                // when the tick runs.
                Global.Timeout = 1;
                System.Threading.Thread.Sleep(20);
                // The tick is called directly instead of waiting for the timer.
                Ui.Run(() => Session.Call(main, "frmMainUpdateTimetimer_Tick", main, EventArgs.Empty));
            }
            finally
            {
                Ui.OnDialog = null;
                Global.Timeout = timeout;
            }
            Assert.Empty(passwords);
            // Only the wrong password gives a message; the right one unlocks silently.
            Assert.Equal(new[] { "Invalid password." }, Ui.Messages);
            Ui.Run(() =>
            {
                // After unlocking, the lock window is released and the session is valid again.
                Assert.Null(main.reLogin);
                Assert.False(main.sessionInvalidFlag);
                Assert.True(main.Visible && !main.IsDisposed);
            });
        }

        [Fact]
        public void LockFromTheFileMenuShowsTheLockScreenAtOnceAndThePasswordReturnsToTheMainWindow()
        {
            var main = Session.Main;
            string shown = null;
            OnDialogs(form =>
            {
                if (!(form is frmUserInactiveReLogin)) return null;
                shown = form.Text;
                Field<TextBox>(form, "txtPassword").Text = "demo@123";
                return () => Click(form, "btnLogin");
            });
            try
            {
                Ui.Run(() => main.Password = "demo@123");
                Ui.Run(() => Field<NCommand>(main, "mnuFilePiLock").PerformClick());
            }
            finally
            {
                Ui.OnDialog = null;
            }
            Assert.Equal(Global.AppName + " - Locked", shown);
            Ui.Run(() => Assert.True(main.reLogin == null && !main.sessionInvalidFlag && main.Visible && !main.IsDisposed));
        }

        [Fact]
        public void ChangePasswordFromTheFileMenuNeedsTheOldPassword()
        {
            var main = Session.Main;
            // A wrong old password is refused. The right one sets next@123. The third step, run by
            // the click in the finally, sets demo@123 again.
            var steps = new Queue<string[]>(new[]
            {
                new[] { "bad@123", "next@123" }, new[] { "demo@123", "next@123" }, new[] { "next@123", "demo@123" }
            });
            var titles = new List<string>();
            OnDialogs(form =>
            {
                if (!(form is ResetPasswordLogin)) return null;
                titles.Add(form.Text);
                // With no steps left, a reopened window is cancelled.
                if (steps.Count == 0) return () => Click(form, "btnCancel");
                var step = steps.Dequeue();
                Field<TextBox>(form, "txtOldPassword").Text = step[0];
                Field<TextBox>(form, "txtNewPassword").Text = Field<TextBox>(form, "txtConfirmPassword").Text = step[1];
                return () => Click(form, "btnSubmit");
            });
            Ui.ClearMessages();
            try
            {
                Ui.Run(() => Field<NCommand>(main, "mnuFileChangePassword").PerformClick());
                Assert.Equal(new[] { "Invalid old password", "Password changed" }, Ui.Messages);
                Assert.Equal("Change Password", titles.Distinct().Single());
                Assert.Equal("next@123", Ui.Run(() => main.Password));
            }
            finally
            {
                // back to the password the other tests log in with
                Ui.Run(() => Field<NCommand>(main, "mnuFileChangePassword").PerformClick());
                Ui.OnDialog = null;
            }
            // Checked after the finally, so the third step has run and the password is back.
            Assert.Empty(steps);
            Assert.Equal("demo@123", Ui.Run(() => main.Password));
        }

        #endregion
    }
}
