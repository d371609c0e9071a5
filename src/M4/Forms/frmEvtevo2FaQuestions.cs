/*
 * Lists security questions, one ctlQuestionAnswer per dictionary entry, and sends the chosen
 * question ids with their answers through RequesettoSet2Fa. Save collects answers from enabled
 * controls until five are taken, and needs five distinct ids with non-empty answers. If the JSON
 * reply has status "success", the form sets DialogResult OK and modify2Fa and closes; any other
 * reply keeps it open. GetInstance builds a fresh form on each call and stores it in _instance
 * under _lock.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Newtonsoft.Json;
using M4.Forms;
using Obbetro;
using System.IO;
using Nevron.UI.WinForm.Controls;

namespace M4.Forms
{
    public partial class frmEvtevo2FaQuestions : NForm
    {
        /// <summary>
        /// Keeps concurrent GetInstance calls from replacing _instance at the same time.
        /// </summary>
        private static readonly object _lock = new object();
        /// <summary>
        /// One control per question, in dictionary enumeration order, so its length equals the
        /// question count.
        /// </summary>
        private readonly User_Controls.ctlQuestionAnswer[] _mCtlQuestionAnswer;

        public int Count;
        private static frmEvtevo2FaQuestions _instance;
        ObbetroApi _api;
        /// <summary>
        /// Becomes true only after the server reports success, so callers can read it once the form
        /// has closed.
        /// </summary>
        public bool modify2Fa = false;

        // get shared instance  
        public static frmEvtevo2FaQuestions GetInstance(Dictionary<int, string> idAndQuestionsDic, ObbetroApi _apiLayerInstance)
        {
            lock (_lock)
            {
                //as session has singleton behaviour, I did not make its creation singleton. 
                if (_instance == null)
                    _instance = new frmEvtevo2FaQuestions(idAndQuestionsDic, _apiLayerInstance);
                else
                {
                    // A form stored earlier is replaced, not reused, so each call gets a form
                    // built from the questions it was given.
                    _instance = new frmEvtevo2FaQuestions(idAndQuestionsDic, _apiLayerInstance);
                }
                
            }

            return _instance;
        }

        public frmEvtevo2FaQuestions(Dictionary<int, string> questions, ObbetroApi instanceClassAPI)
        {
            InitializeComponent();
            if (new FileInfo(Global.IconPath).Exists)
                Icon = Icon.ExtractAssociatedIcon(Global.IconPath);

            _api = instanceClassAPI;

            //Adding Questionaires
            _mCtlQuestionAnswer = new M4.User_Controls.ctlQuestionAnswer[questions.Count];
            var i = 0;
            foreach (var idAndQuestion in questions)
            {
                _mCtlQuestionAnswer[i] = new M4.User_Controls.ctlQuestionAnswer(this);

                // The question id is passed as a string, which matches the string keys of the
                // dictionary sent to the API.
                _mCtlQuestionAnswer[i].Initialize(idAndQuestion.Value, idAndQuestion.Key.ToString());
                _mCtlQuestionAnswer[i].Location = new Point(8, 27);
                _mCtlQuestionAnswer[i].Name = "ctlQuestionAnswer" + i;
                _mCtlQuestionAnswer[i].Size = new Size(533, 38);
                // Docking overrides the Location set above, so the controls stack along the top
                // edge, each 38 pixels high.
                _mCtlQuestionAnswer[i].Dock = DockStyle.Top;
                _mCtlQuestionAnswer[i].TabIndex = i;
                Controls.Add(_mCtlQuestionAnswer[i]);
                ResumeLayout(false);

                i++;
            }
            // The form grows by 100 pixels once, however many questions were added.
            Size = new Size(Size.Width, Size.Height + 100);

            KeyPreview = true;
            KeyDown += frmEvtevo2FaQuestions_KeyDown;
        }

        private void frmEvtevo2FaQuestions_Load(object sender, EventArgs e)
        {
        }

        private async void saveButton_Click(object sender, EventArgs e)
        {
            // This is a countdown: each enabled control lowers it, and the loop stops after five.
            // With seven enabled controls, only the first five are sent.
            var minAnswers = 5;
            List<string> Collans = new List<string>();
            var AnsIDpairs = new Dictionary<string, string>();
            for (var i = 0; i < _mCtlQuestionAnswer.Length; i++)
            {
                if (_mCtlQuestionAnswer[i].UcEnabled)
                {
                    // A repeated QuesIndex is kept once but still lowers the countdown, so
                    // duplicates can leave fewer than five pairs and fail the check below.
                    if (!AnsIDpairs.ContainsKey(_mCtlQuestionAnswer[i].QuesIndex))
                        AnsIDpairs.Add(_mCtlQuestionAnswer[i].QuesIndex, _mCtlQuestionAnswer[i].Answer);
                    minAnswers--;
                }
                if (minAnswers <= 0)
                    break;
            }

            // For example, four enabled controls give four pairs, so the message shows and no
            // request is sent.
            if (AnsIDpairs.Count < 5)
            {
                MessageBox.Show("You need to select at-least 5 questions.", Global.AppName);
                return;
            }
            if (Collans.Any(ans => ans == null) || Collans.Any(ans => ans == ""))
            {
                MessageBox.Show("Please provide answer for all selected questions.", Global.AppName);
                return;
            }

            // Rejects null or empty answers among the collected pairs before any request is made.
            foreach (var keyValuePair in AnsIDpairs)
            {
                if (string.IsNullOrEmpty(keyValuePair.Value))
                {
                    MessageBox.Show("Please provide answer for all selected questions.", "PriraTra Dealer");
                    return;
                }
            }

            var ReturnedData = await _api.RequesettoSet2Fa(AnsIDpairs, UserProfile.LoginId);
            // The values are deserialized as dynamic, so the status comparison below is resolved
            // at runtime.
            var apiAnsID = JsonConvert.DeserializeObject<Dictionary<string, dynamic>>(ReturnedData);
            // A reply without a "status" key, or with any status other than "success", leaves
            // the form open with a message.
            dynamic status;
            if (apiAnsID.TryGetValue("status", out status) && status == "success")
            {
                // DialogResult is set before Close so that a ShowDialog caller sees OK.
                DialogResult = DialogResult.OK;
                // set modify2Fa to true if Evtevo2Fa successful.
                modify2Fa = true;
                Close();
            }
            else
            {
                MessageBox.Show("Unable to save the security questions. Please try again.", Global.AppName);
            }
        }
    

    private void frmEvtevo2FaQuestions_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Return:
                    // Enter runs the same checks and request as clicking Save. Escape is not
                    // handled here.
                    saveButton.PerformClick();
                    e.SuppressKeyPress = true;
                    break;
            }
        }

    }
}
