using System;
using System.Windows.Forms;

namespace M4
{
    public partial class ctlAlert : UserControl ,IDataSubscriber
    {

        #region  == - >  Constants, Variables
        private static readonly System.Globalization.CultureInfo usCulture = new System.Globalization.CultureInfo("en-US");
        private static DateTime BroadcastAlertlastTime = DateTime.Parse("1/1/1900",usCulture.DateTimeFormat);

        #endregion

        private void Text1_GotFocus(object sender, EventArgs e) {
            Text_Focus((TextBoxBase)sender);
        }

        private void Text2_GotFocus(object sender, EventArgs e) {
            Text_Focus((TextBoxBase)sender);
        }

        private void Text3_GotFocus(object sender, EventArgs e) {
            Text_Focus((TextBoxBase)sender);
        }

        private void Text4_GotFocus(object sender, EventArgs e) {
            Text_Focus((TextBoxBase)sender);
        }

        private void Text5_GotFocus(object sender, EventArgs e) {
            Text_Focus((TextBoxBase)sender);
        }
    }
}
