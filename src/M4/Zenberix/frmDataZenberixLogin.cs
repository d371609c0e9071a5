/*
 * Runs the sign-in dialog for the trading back end, collecting a client ID and password. The
 * constructor sets the icon and palette and decides whether to offer the contract download. Load
 * fills in the saved client ID and enables Login. Login (by click or Enter) rebuilds the global
 * exchange maps and then starts the login. The second step is raised through the shared
 * ObbetroCallBack event, which this form subscribes to at construction and drops in Dispose.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Nevron.UI.WinForm.Controls;
using System.Drawing;
using M4.Properties;
using M4.DataFeed;
using M4.Forms;
using Newtonsoft.Json;
using System.Collections.Generic;
using Obbetro;

namespace M4.Zenberix
{

    /// <summary>
    /// Login form for the trading back end.
    /// It first loads the saved user name from the settings.
    /// </summary>
    public partial class frmDataZenberixLogin : NForm
    {
        
        /// <summary>
        /// Set once in the constructor; decides whether Cancel restarts the whole application or
        /// just closes this dialog.
        /// </summary>
        readonly bool _mExitOnCancel;
        public string _serverResponse = "";
        bool _initialized;
        public bool _authenticationSuccess = false;
        public int _initializedLogin = 0;
        public bool passwordchanged = false;
        /// <summary>
        /// The callback object is shared, so the TwoFaUpdate subscription below outlives nothing
        /// but this form's Dispose.
        /// </summary>
        ObbetroCallBack obbetroCall = ObbetroCallBack.Instance();

        //obbetro
      
        internal string twofa_token;
        internal string alert;
        internal string type;
        internal bool reset_two_fa;
        internal bool reset_password;
        internal bool twofa_enabled;
        internal dynamic twofa;
        internal dynamic response;
        bool authToken = false;

        private static readonly object _lock = new object();
        private static frmEvtevo2FaQuestions _twoFaModFormInstance = null; //Singleton
        private static Dictionary<int, string> Questions = new Dictionary<int, string>();

        private IContainer components;
        internal NButton cmdOK;
        public Label _lblCaption_0;
        public Label _lblCaption_1;
        internal NTextBox txtPassword;
        internal NTextBox txtUsername;
        private Label stsLb;
        internal NButton cmdCancel;
        private LinkLabel forgetPasswordLinkLabel;
        private NCheckBox chkContract;

        public frmDataZenberixLogin(bool exitOnCancel)
        {

            this.InitializeComponent();

            // --------------------
            this.Text = Global.AppName;
            var mIcon = new FileInfo(Global.IconPath);
            if (mIcon.Exists)
                this.Icon = Icon.ExtractAssociatedIcon(Global.IconPath);


            _mExitOnCancel = exitOnCancel;
            if (frmMain.NevronPalette != null)
            {
                this.ApplyPalette(frmMain.NevronPalette);
            }
            chkContract.Visible = false;
          

            // Only the first file that GetFiles returns is examined; with no .bin file in the
            // startup folder the checkbox stays hidden.
            var constrFiles = Directory.GetFiles(Application.StartupPath, "*.bin", SearchOption.TopDirectoryOnly);

            if (constrFiles.Length != 0)
            {
                var fileConstrFile = new FileInfo(constrFiles[0]);

                
                var lastDate = fileConstrFile.LastWriteTime;
                var creationDate = fileConstrFile.CreationTime;
                fileConstrFile.Refresh();
                if (fileConstrFile.Exists)
                {
                    // Only the date part is compared. For example, a file last written yesterday
                    // at 23:59 counts as stale, so the checkbox is shown; one written today at
                    // 00:01 keeps it hidden.
                    if (lastDate.Date != DateTime.Now.Date)
                    {
                        chkContract.Visible = true;

                    }
                    
                }
            }
            else
            {
                chkContract.Visible = false;
            }

            // --------------------
            txtUsername.GotFocus += (sender, e) =>
            {
                txtUsername.SelectAll();
            };

            txtPassword.GotFocus += (sender, e) =>
             {
                 txtPassword.SelectAll();
             };

            // KeyPreview lets the form see Enter before the focused text box does, so
            // frmDataZenberixLogin_KeyDown fires from either field.
            KeyPreview = true;
            KeyDown += frmDataZenberixLogin_KeyDown;

            // The handler is attached to the shared ObbetroCallBack instance, which raises the
            // second-factor step.
            obbetroCall.TwoFaUpdate += ObbetroApi_TwoFaUpdate;
        }

        private void frmDataZenberixLogin_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
                cmdOK.PerformClick();
        }

       

        private async void cmdOK_Click(object sender, EventArgs e)
        {
         
           // The maps are rebuilt before the login starts, so they are in place for anything the
           // login reads from them.
           LoadExchangeMap();

            LoginAsync();
        }

        private async void ObbetroApi_TwoFaUpdate(LoginResponse responsedata)
        {
            // The second step of LoginAsync: PIN, security questions or their set-up.
            LoginZenberixFunction();
        }

        //obbetro
        void LoadExchangeMap()
        {
            // Forward and reverse maps hold the same five pairs, so each code looks up its name
            // and back; they replace whatever Global held before.
            Global.ExchangeCodeMap = new Dictionary<string, int>()
            {
                { "NSE"    , 1 },
                { "NFO"    , 2 },
                { "CDS"    , 3 },
                { "MCX"    , 4 },
                { "BSE"    , 6 },
        
            };
            Global.CodeExchangeMap = new Dictionary<int, string>()
            {
                { 1, "NSE" },
                { 2, "NFO" },
                { 3, "CDS" },
                { 4, "MCX" },
                { 6, "BSE" },
            };
        }


        private void cmdCancel_Click(object sender, EventArgs e)
        {
            if (_mExitOnCancel == true)
            {
                // Launches a fresh instance of the executable, then Environment.Exit ends this
                // process, so the lines below run only when _mExitOnCancel is false.
                Process.Start(Application.ExecutablePath);
                Environment.Exit(0);
            }
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void frmDataZenberixLogin_Load(object sender, EventArgs e)
        {
            // Outside live mode the button caption becomes "UAT Login".
            if (!Global.IsLive) cmdOK.Text = "UAT Login";

            txtUsername.Text = Settings.Default.Username;
            // With no saved client ID, focus goes to the client ID box and Login stays disabled,
            // as the designer leaves it, until txtUsername_Leave sees a non-blank name.
            if (txtUsername.Text != "" && txtUsername.Text != null)
            {
                ActiveControl = txtPassword;
                _initialized = true;
                cmdOK.Enabled = true;
            }
            else
            {
                ActiveControl = txtUsername;
            }
        }

        private void forgetPasswordLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            using (var forgetPassword = new ForgetPasswordForm())
            {
                forgetPassword.TopMost = true;
                forgetPassword.ShowDialog();
            }
        }

        private void txtUsername_Leave(object sender, EventArgs e)
        {
            // Re-posts itself to the UI thread if raised from another thread, so the control and
            // settings updates below always run on the UI thread.
            if (InvokeRequired)
            {
                BeginInvoke((MethodInvoker)(() => this.txtUsername_Leave(sender, e)));
                return;
            }
            // Blank or whitespace-only input leaves the stored name and the button state
            // unchanged.
            if (txtUsername.Text.Trim() == "")
            {
                return;
            }
            Settings.Default.Username = txtUsername.Text;
            _initialized = true;
            cmdOK.Enabled = true;
        }

        /// <summary>
        /// Global.DownloadContract changes only on a toggle; the designer sets Checked before
        /// attaching this handler, so the initial checked state does not call it.
        /// </summary>
        private void chkContract_CheckedChanged(object sender, EventArgs e)
        {
            if (chkContract.Checked)
            {
                Global.DownloadContract = true;
            }
            else
            {
                Global.DownloadContract = false;
            }
         

        }

        /// <summary>
        /// Thin generic wrapper over Json.NET; the result is whatever JsonConvert.DeserializeObject
        /// returns for the given text.
        /// </summary>
        public static T JsonDeserialize<T>(string response)
        {
          
            return JsonConvert.DeserializeObject<T>(response);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // the callback is shared: a closed login window must not take the next login's second step
            obbetroCall.TwoFaUpdate -= ObbetroApi_TwoFaUpdate;
            base.Dispose(disposing);
        }

        /// <summary>
        /// The designer layout starts Login disabled and the checkbox checked but hidden. It
        /// upper-cases the client ID as typed and masks the password with '*'.
        /// </summary>
        private void InitializeComponent()
        {
            this.cmdOK = new NButton();
            this._lblCaption_0 = new Label();
            this._lblCaption_1 = new Label();
            this.txtPassword = new NTextBox();
            this.txtUsername = new NTextBox();
            this.stsLb = new Label();
            this.cmdCancel = new NButton();
            this.forgetPasswordLinkLabel = new LinkLabel();
            this.chkContract = new NCheckBox();
            this.SuspendLayout();
            // 
            // cmdOK
            // 
            this.cmdOK.ButtonProperties.BorderOffset = 1;
            this.cmdOK.ButtonRoundedEdgeValue = 3F;
            this.cmdOK.Enabled = false;
            this.cmdOK.Font = new Font("Open Sans", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.cmdOK.Location = new Point(29, 165);
            this.cmdOK.Name = "cmdOK";
            this.cmdOK.Palette.Border = Color.FromArgb(51, 51, 51);
            this.cmdOK.Palette.Caption = Color.FromArgb(11, 11, 11);
            this.cmdOK.Palette.CaptionText = Color.FromArgb(204, 204, 204);
            this.cmdOK.Palette.CheckedDark = Color.FromArgb(80, 80, 80);
            this.cmdOK.Palette.CheckedLight = Color.FromArgb(58, 58, 58);
            this.cmdOK.Palette.Control = Color.FromArgb(68, 68, 68);
            this.cmdOK.Palette.ControlBorder = Color.FromArgb(51, 51, 51);
            this.cmdOK.Palette.ControlDark = Color.FromArgb(34, 34, 34);
            this.cmdOK.Palette.ControlLight = Color.FromArgb(68, 68, 68);
            this.cmdOK.Palette.ControlText = Color.FromArgb(204, 204, 204);
            this.cmdOK.Palette.Highlight = Color.FromArgb(80, 80, 80);
            this.cmdOK.Palette.HighlightDark = Color.FromArgb(68, 68, 68);
            this.cmdOK.Palette.HighlightLight = Color.FromArgb(80, 80, 80);
            this.cmdOK.Palette.HighlightText = Color.FromArgb(255, 255, 255);
            this.cmdOK.Palette.Menu = Color.FromArgb(51, 51, 51);
            this.cmdOK.Palette.MenuText = Color.FromArgb(204, 204, 204);
            this.cmdOK.Palette.PressedDark = Color.FromArgb(123, 123, 123);
            this.cmdOK.Palette.PressedLight = Color.FromArgb(34, 34, 34);
            this.cmdOK.Palette.SelectedBorder = Color.FromArgb(102, 102, 102);
            this.cmdOK.Palette.Window = Color.FromArgb(51, 51, 51);
            this.cmdOK.Palette.WindowText = Color.FromArgb(204, 204, 204);
            this.cmdOK.Size = new Size(185, 30);
            this.cmdOK.TabIndex = 2;
            this.cmdOK.Text = "Login";
            this.cmdOK.UseVisualStyleBackColor = false;
            this.cmdOK.Click += new EventHandler(this.cmdOK_Click);
            // 
            // _lblCaption_0
            // 
            this._lblCaption_0.BackColor = Color.Transparent;
            this._lblCaption_0.Cursor = Cursors.Default;
            this._lblCaption_0.Font = new Font("Open Sans", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this._lblCaption_0.ForeColor = SystemColors.Control;
            this._lblCaption_0.Location = new Point(29, 27);
            this._lblCaption_0.Name = "_lblCaption_0";
            this._lblCaption_0.RightToLeft = RightToLeft.No;
            this._lblCaption_0.Size = new Size(73, 20);
            this._lblCaption_0.TabIndex = 38;
            this._lblCaption_0.Text = "Client ID";
            // 
            // _lblCaption_1
            // 
            this._lblCaption_1.BackColor = Color.Transparent;
            this._lblCaption_1.Cursor = Cursors.Default;
            this._lblCaption_1.Font = new Font("Open Sans", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this._lblCaption_1.ForeColor = SystemColors.Control;
            this._lblCaption_1.Location = new Point(29, 86);
            this._lblCaption_1.Name = "_lblCaption_1";
            this._lblCaption_1.RightToLeft = RightToLeft.No;
            this._lblCaption_1.Size = new Size(73, 19);
            this._lblCaption_1.TabIndex = 37;
            this._lblCaption_1.Text = "Password";
            // 
            // txtPassword
            // 
            this.txtPassword.Border.Style = Nevron.UI.BorderStyle3D.Flat;
            this.txtPassword.Font = new Font("Open Sans", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.txtPassword.Location = new Point(29, 107);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.Palette.Border = Color.FromArgb(51, 51, 51);
            this.txtPassword.Palette.Caption = Color.FromArgb(11, 11, 11);
            this.txtPassword.Palette.CaptionText = Color.FromArgb(204, 204, 204);
            this.txtPassword.Palette.CheckedDark = Color.FromArgb(80, 80, 80);
            this.txtPassword.Palette.CheckedLight = Color.FromArgb(58, 58, 58);
            this.txtPassword.Palette.Control = Color.FromArgb(68, 68, 68);
            this.txtPassword.Palette.ControlBorder = Color.FromArgb(51, 51, 51);
            this.txtPassword.Palette.ControlDark = Color.FromArgb(34, 34, 34);
            this.txtPassword.Palette.ControlLight = Color.FromArgb(68, 68, 68);
            this.txtPassword.Palette.ControlText = Color.FromArgb(204, 204, 204);
            this.txtPassword.Palette.Highlight = Color.FromArgb(80, 80, 80);
            this.txtPassword.Palette.HighlightDark = Color.FromArgb(68, 68, 68);
            this.txtPassword.Palette.HighlightLight = Color.FromArgb(80, 80, 80);
            this.txtPassword.Palette.HighlightText = Color.FromArgb(255, 255, 255);
            this.txtPassword.Palette.Menu = Color.FromArgb(51, 51, 51);
            this.txtPassword.Palette.MenuText = Color.FromArgb(204, 204, 204);
            this.txtPassword.Palette.PressedDark = Color.FromArgb(123, 123, 123);
            this.txtPassword.Palette.PressedLight = Color.FromArgb(34, 34, 34);
            this.txtPassword.Palette.SelectedBorder = Color.FromArgb(102, 102, 102);
            this.txtPassword.Palette.Window = Color.FromArgb(51, 51, 51);
            this.txtPassword.Palette.WindowText = Color.FromArgb(204, 204, 204);
            this.txtPassword.PasswordChar = '*';
            this.txtPassword.Size = new Size(185, 25);
            this.txtPassword.TabIndex = 1;
            // 
            // txtUsername
            // 
            this.txtUsername.Border.Style = Nevron.UI.BorderStyle3D.Flat;
            this.txtUsername.CharacterCasing = CharacterCasing.Upper;
            this.txtUsername.Font = new Font("Open Sans", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.txtUsername.Location = new Point(29, 49);
            this.txtUsername.Name = "txtUsername";
            this.txtUsername.Palette.Border = Color.FromArgb(51, 51, 51);
            this.txtUsername.Palette.Caption = Color.FromArgb(11, 11, 11);
            this.txtUsername.Palette.CaptionText = Color.FromArgb(204, 204, 204);
            this.txtUsername.Palette.CheckedDark = Color.FromArgb(80, 80, 80);
            this.txtUsername.Palette.CheckedLight = Color.FromArgb(58, 58, 58);
            this.txtUsername.Palette.Control = Color.FromArgb(68, 68, 68);
            this.txtUsername.Palette.ControlBorder = Color.FromArgb(51, 51, 51);
            this.txtUsername.Palette.ControlDark = Color.FromArgb(34, 34, 34);
            this.txtUsername.Palette.ControlLight = Color.FromArgb(68, 68, 68);
            this.txtUsername.Palette.ControlText = Color.FromArgb(204, 204, 204);
            this.txtUsername.Palette.Highlight = Color.FromArgb(80, 80, 80);
            this.txtUsername.Palette.HighlightDark = Color.FromArgb(68, 68, 68);
            this.txtUsername.Palette.HighlightLight = Color.FromArgb(80, 80, 80);
            this.txtUsername.Palette.HighlightText = Color.FromArgb(255, 255, 255);
            this.txtUsername.Palette.Menu = Color.FromArgb(51, 51, 51);
            this.txtUsername.Palette.MenuText = Color.FromArgb(204, 204, 204);
            this.txtUsername.Palette.PressedDark = Color.FromArgb(123, 123, 123);
            this.txtUsername.Palette.PressedLight = Color.FromArgb(34, 34, 34);
            this.txtUsername.Palette.SelectedBorder = Color.FromArgb(102, 102, 102);
            this.txtUsername.Palette.Window = Color.FromArgb(51, 51, 51);
            this.txtUsername.Palette.WindowText = Color.FromArgb(204, 204, 204);
            this.txtUsername.Size = new Size(185, 25);
            this.txtUsername.TabIndex = 0;
            this.txtUsername.Leave += new EventHandler(this.txtUsername_Leave);
            // 
            // stsLb
            // 
            this.stsLb.AutoSize = true;
            this.stsLb.ForeColor = Color.Maroon;
            this.stsLb.Location = new Point(103, 132);
            this.stsLb.Name = "stsLb";
            this.stsLb.Size = new Size(0, 15);
            this.stsLb.TabIndex = 43;
            // 
            // cmdCancel
            // 
            this.cmdCancel.DialogResult = DialogResult.Cancel;
            this.cmdCancel.Location = new Point(33, 234);
            this.cmdCancel.Name = "cmdCancel";
            this.cmdCancel.Palette.Scheme = ColorScheme.Black;
            this.cmdCancel.Size = new Size(87, 27);
            this.cmdCancel.TabIndex = 5;
            this.cmdCancel.Text = "&Cancel";
            this.cmdCancel.UseVisualStyleBackColor = false;
            this.cmdCancel.Click += new EventHandler(this.cmdCancel_Click);
            // 
            // forgetPasswordLinkLabel
            // 
            this.forgetPasswordLinkLabel.AutoSize = true;
            this.forgetPasswordLinkLabel.Font = new Font("Calibri", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.forgetPasswordLinkLabel.LinkBehavior = LinkBehavior.HoverUnderline;
            this.forgetPasswordLinkLabel.LinkColor = Color.Gray;
            this.forgetPasswordLinkLabel.Location = new Point(108, 136);
            this.forgetPasswordLinkLabel.Name = "forgetPasswordLinkLabel";
            this.forgetPasswordLinkLabel.Size = new Size(105, 15);
            this.forgetPasswordLinkLabel.TabIndex = 44;
            this.forgetPasswordLinkLabel.TabStop = true;
            this.forgetPasswordLinkLabel.Text = "Forgot Password?";
            this.forgetPasswordLinkLabel.LinkClicked += new LinkLabelLinkClickedEventHandler(this.forgetPasswordLinkLabel_LinkClicked);
            // 
            // chkContract
            // 
            this.chkContract.AutoSize = true;
            this.chkContract.ButtonProperties.BorderOffset = 2;
            this.chkContract.Checked = true;
            this.chkContract.CheckState = CheckState.Checked;
            this.chkContract.Font = new Font("Open Sans", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.chkContract.Location = new Point(57, 201);
            this.chkContract.Name = "chkContract";
            this.chkContract.Palette.Border = Color.FromArgb(51, 51, 51);
            this.chkContract.Palette.Caption = Color.FromArgb(11, 11, 11);
            this.chkContract.Palette.CaptionText = Color.FromArgb(204, 204, 204);
            this.chkContract.Palette.CheckedDark = Color.FromArgb(80, 80, 80);
            this.chkContract.Palette.CheckedLight = Color.FromArgb(58, 58, 58);
            this.chkContract.Palette.Control = Color.FromArgb(68, 68, 68);
            this.chkContract.Palette.ControlBorder = Color.FromArgb(51, 51, 51);
            this.chkContract.Palette.ControlDark = Color.FromArgb(34, 34, 34);
            this.chkContract.Palette.ControlLight = Color.FromArgb(68, 68, 68);
            this.chkContract.Palette.ControlText = Color.FromArgb(204, 204, 204);
            this.chkContract.Palette.Highlight = Color.FromArgb(80, 80, 80);
            this.chkContract.Palette.HighlightDark = Color.FromArgb(68, 68, 68);
            this.chkContract.Palette.HighlightLight = Color.FromArgb(80, 80, 80);
            this.chkContract.Palette.HighlightText = Color.FromArgb(255, 255, 255);
            this.chkContract.Palette.Menu = Color.FromArgb(51, 51, 51);
            this.chkContract.Palette.MenuText = Color.FromArgb(204, 204, 204);
            this.chkContract.Palette.PressedDark = Color.FromArgb(123, 123, 123);
            this.chkContract.Palette.PressedLight = Color.FromArgb(34, 34, 34);
            this.chkContract.Palette.SelectedBorder = Color.FromArgb(102, 102, 102);
            this.chkContract.Palette.Window = Color.FromArgb(51, 51, 51);
            this.chkContract.Palette.WindowText = Color.FromArgb(204, 204, 204);
            this.chkContract.Size = new Size(130, 19);
            this.chkContract.TabIndex = 45;
            this.chkContract.Text = "Download contracts";
            this.chkContract.Visible = false;
            this.chkContract.CheckedChanged += new EventHandler(this.chkContract_CheckedChanged);
            // 
            // frmDataZenberixLogin
            // 
            this.AutoScaleDimensions = new SizeF(6F, 15F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(68, 68, 68);
            this.ClientSize = new Size(247, 275);
            this.Controls.Add(this.cmdCancel);
            this.Controls.Add(this.chkContract);
            this.Controls.Add(this.forgetPasswordLinkLabel);
            this.Controls.Add(this.stsLb);
            this.Controls.Add(this.cmdOK);
            this.Controls.Add(this._lblCaption_0);
            this.Controls.Add(this._lblCaption_1);
            this.Controls.Add(this.txtPassword);
            this.Controls.Add(this.txtUsername);
            this.Font = new Font("Open Sans", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = FormBorderStyle.Fixed3D;
            this.MaximizeBox = false;
            this.Name = "frmDataZenberixLogin";
            this.Palette.Border = Color.FromArgb(51, 51, 51);
            this.Palette.Caption = Color.FromArgb(11, 11, 11);
            this.Palette.CaptionText = Color.FromArgb(204, 204, 204);
            this.Palette.CheckedDark = Color.FromArgb(80, 80, 80);
            this.Palette.CheckedLight = Color.FromArgb(58, 58, 58);
            this.Palette.Control = Color.FromArgb(68, 68, 68);
            this.Palette.ControlBorder = Color.FromArgb(51, 51, 51);
            this.Palette.ControlDark = Color.FromArgb(34, 34, 34);
            this.Palette.ControlLight = Color.FromArgb(68, 68, 68);
            this.Palette.ControlText = Color.FromArgb(204, 204, 204);
            this.Palette.Highlight = Color.FromArgb(80, 80, 80);
            this.Palette.HighlightDark = Color.FromArgb(68, 68, 68);
            this.Palette.HighlightLight = Color.FromArgb(80, 80, 80);
            this.Palette.HighlightText = Color.FromArgb(255, 255, 255);
            this.Palette.Menu = Color.FromArgb(51, 51, 51);
            this.Palette.MenuText = Color.FromArgb(204, 204, 204);
            this.Palette.PressedDark = Color.FromArgb(123, 123, 123);
            this.Palette.PressedLight = Color.FromArgb(34, 34, 34);
            this.Palette.SelectedBorder = Color.FromArgb(102, 102, 102);
            this.Palette.Window = Color.FromArgb(51, 51, 51);
            this.Palette.WindowText = Color.FromArgb(204, 204, 204);
            this.Sizable = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Load += new EventHandler(this.frmDataZenberixLogin_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
