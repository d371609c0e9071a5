/*
 * Runs the login form's sign-in. It saves the trimmed credentials, sends them to the Obbetro API
 * and parses the JSON reply as a dictionary. Depending on the reply, it shows an error, offers a
 * password reset, or loads the two-factor questions and registers the auth token. In that last
 * case it hands off to obbetroCall.OnTwoFaUpdate. Nothing runs unless _initialized is set.
 */
using System;
using System.Windows.Forms;
using Nevron.UI.WinForm.Controls;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using M4.DataFeed;
using M4.Forms;
using M4.Properties;
using Microsoft.Win32;
using System.Collections.Generic;
using Obbetro;

namespace M4.Zenberix
{
	public partial class frmDataZenberixLogin : NForm
	{
		public async void LoginAsync()
		{
			Timer t = new Timer();
			t.Start();
			var obbetroApi = ObbetroApi.Instance(Global.data_server, Global.feed_server);
			this.TopMost = false;
			if (_initialized)
			{
				// Credentials go into the application settings and UserProfile.LoginId before the
				// request, and the request reads them back from Settings.
				Settings.Default.Username = this.txtUsername.Text.Trim();
				UserProfile.LoginId = Settings.Default.Username;
				Settings.Default.Password = this.txtPassword.Text.Trim();
				string response = await obbetroApi.LoginAsync(Settings.Default.Username, Settings.Default.Password, "web");
				// A 502 reply is caught as raw text before any JSON parsing, and the method
				// returns at once.
				if (response.ToLower().Contains("502 bad"))
				{
					MessageBox.Show("502 Bad Gateway, please retry.", Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}
				this.response = JsonConvert.DeserializeObject<Dictionary<string, object>>(response);
				if (this.response.ContainsKey("errors"))
				{
					string function = "Error occurred: ";
					// The "errors" value is serialized and parsed again as a dictionary; its
					// "detail" text, when present, follows the "Error occurred: " prefix.
					var jsonDict = JsonConvert.DeserializeObject<Dictionary<string, object>>(this.response["errors"].ToString());
					if (jsonDict.ContainsKey("detail"))
					{
						function += jsonDict["detail"];
					}
					MessageBox.Show(function, Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}
				else if (this.response["status"] == "success")
				{
					LoginResponse loginResp = new LoginResponse();
					if (this.response["data"]["auth_token"] != null && (string)this.response["data"]["auth_token"] != "")
					{
						Global.AuthToken = this.response["data"]["auth_token"].ToString();
					}

					this.alert = this.response["data"]["alert"].ToString();
					this.reset_two_fa = (bool)this.response["data"]["reset_two_fa"];
					this.reset_password = (bool)this.response["data"]["reset_password"];
					this.twofa_enabled = (bool)this.response["data"]["twofa_enabled"];
					this.twofa = JsonConvert.DeserializeObject<Dictionary<string, object>>(this.response["data"]["twofa"].ToString());
					// A required password reset opens the dialog only if an alert text exists and
					// the user clicks Yes; the two-factor branch is skipped either way.
					if (this.reset_password)
					{
						if (!string.IsNullOrEmpty(this.alert))
						{
							if (MessageBox.Show(this.alert + ". Click Yes to reset.", "Reset Password", MessageBoxButtons.YesNo) == DialogResult.Yes)
							{
								using (var changePassword = ChangePassword.GetInstance(null, obbetroApi))
								{
									changePassword.Text = "";
									changePassword.Text = "Reset Password";
									changePassword.ShowDialog();
									txtPassword.Clear();
									txtPassword.Focus();
								}
							}
						}
					}
					else
					{
						// An empty twofa object skips loading the questions.
						if (this.twofa.Count != 0)
						{
							this.type = this.twofa["type"].ToString();
							this.twofa_token = this.twofa["twofa_token"].ToString();
							var questions = JArray.Parse(this.twofa["questions"].ToString());
							// The shared question table is emptied first, and a repeated
							// question_id keeps its first text.
							Global.IdAndQuestionDic.Clear();
							foreach (var question in questions)
							{
								int id = (int)question["question_id"];
								var text = question["question"].ToString();
								if (!Global.IdAndQuestionDic.ContainsKey(id))
								{
									Global.IdAndQuestionDic.Add(id, text);
								}
							}
						}
						// The token is registered with the API and broadcaster only when the reply
						// supplied one.
						if (!string.IsNullOrEmpty(Global.AuthToken))
						{
							obbetroApi.SetAuthenticationTokenAndInitializeBroadcaster(Global.AuthToken, UserProfile.LoginId);
							this.authToken = true;
						}
						// The LoginResponse passed here is newly created and none of its fields
						// are set in this method.
						this.obbetroCall.OnTwoFaUpdate(loginResp);
					}
				}
				else

				if (this.response["status"] == "error")
				{
					// The message is serialized to JSON text, so timeout detection is a substring
					// search on that text.
					string msg = JsonConvert.SerializeObject(this.response["message"]);
					if (msg.Contains("timeout"))
					{
						MessageBox.Show("Request timed out,please retry!", Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
					}
					else
						MessageBox.Show(msg, Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);

				}
			}

		}

	}
}
