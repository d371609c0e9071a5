/*
 * Holds static client credentials, license key and subscribed exchanges for the main form, and
 * wraps OpenBO, OpenPayout and OpenPayin, queuing the latter two onto the UI thread with
 * BeginInvoke.
 */
using Nevron.UI.WinForm.Controls;
using Nevron.UI.WinForm.Docking;
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Management;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Web;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace M4
{
	public partial class frmMain : Nevron.UI.WinForm.Controls.NForm
	{
		public static string ClientID = "<CLIENT_ID>";

		public static string ClientPassword = "<CLIENT_PASSWORD>";

		public static string AdminLicenseKey = "<ADMIN_LICENSE_KEY>";

		private static string templateFileName = null;

		public static List<string> SubscribedExchangeList = new List<string>();

		private static DateTime lastDate = DateTime.Now.Date;

		private void CallOpenBO()
		{
			OpenBO();
		}

		private async void InvokeOpenPayout()
		{
			// On the UI thread nothing is queued, so OpenPayout is not called.
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new MethodInvoker(OpenPayout));
			}
		}

		public async void InvokeOpenPayin(bool returnval)
		{
			if (this.InvokeRequired)
			{
				// Assigning false inside the lambda means OpenPayin always gets false.
				this.BeginInvoke(new MethodInvoker(() => OpenPayin(returnval = false)));
			}
		}
	}
}
