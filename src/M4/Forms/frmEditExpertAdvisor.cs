using System.Collections.Generic;

namespace M4.Forms
{
    /// <summary>
    /// Manages the expert advisors: edit, save and delete them through ExpertAdvisorIO
    /// (FormSaveFlag tells the caller to reload them).
    /// </summary>
    public class frmEditExpertAdvisor : frmExpertAdvisors
    {
        public frmEditExpertAdvisor(Dictionary<string, ExpertAdvisor> expertAdvisors)
            : base(expertAdvisors, true, null)
        {
            Name = "frmEditExpertAdvisor";
            Text = "Manage Expert Advisors";
        }
    }
}
