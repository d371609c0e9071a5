using System;
using System.Drawing;
using System.Windows.Forms;
using M4.Forms;
using Nevron.UI.WinForm.Controls;

namespace M4.User_Controls
{
    /// <summary>
    /// One row of the 2FA questions set-up: tick the question to answer it.
    /// </summary>
    public partial class ctlQuestionAnswer : UserControl
    {
        private readonly frmEvtevo2FaQuestions _owner;
        private NCheckBox chkQuestion;
        private NTextBox txtAnswer;

        public ctlQuestionAnswer(frmEvtevo2FaQuestions owner)
        {
            _owner = owner;
            InitializeComponent();
        }

        /// <summary>The question's id, as the broker numbers it.</summary>
        public string QuesIndex { get; private set; }

        /// <summary>True when the user ticked the question.</summary>
        public bool UcEnabled
        {
            get { return chkQuestion.Checked; }
        }

        public string Answer
        {
            // Trimmed, so an answer of spaces only reads as empty.
            get { return txtAnswer.Text.Trim(); }
        }

        public void Initialize(string question, string questionId)
        {
            chkQuestion.Text = question;
            QuesIndex = questionId;
        }

        private void chkQuestion_CheckedChanged(object sender, EventArgs e)
        {
            // The answer box is usable only while its question is ticked. It starts disabled, so
            // an unticked row never holds an answer.
            txtAnswer.Enabled = chkQuestion.Checked;
            if (chkQuestion.Checked)
                txtAnswer.Focus();
        }

        private void InitializeComponent()
        {
            chkQuestion = new NCheckBox();
            txtAnswer = new NTextBox();
            SuspendLayout();
            chkQuestion.Location = new Point(4, 8);
            chkQuestion.Name = "chkQuestion";
            chkQuestion.Size = new Size(330, 22);
            chkQuestion.CheckedChanged += new EventHandler(chkQuestion_CheckedChanged);
            txtAnswer.Enabled = false;
            txtAnswer.Location = new Point(340, 8);
            txtAnswer.Name = "txtAnswer";
            txtAnswer.Size = new Size(185, 22);
            Controls.Add(chkQuestion);
            Controls.Add(txtAnswer);
            Name = "ctlQuestionAnswer";
            Size = new Size(533, 38);
            ResumeLayout(false);
        }
    }
}
