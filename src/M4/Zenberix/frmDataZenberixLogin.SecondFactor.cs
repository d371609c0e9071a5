/*
 * Runs the second-factor step of login and then loads the user's profile, picking one of three
 * paths from the login type and two flags. The reset-2FA PIN path only needs the second-auth
 * dialog to return OK. The PIN path and the 2FA-enabled path loop that dialog, submit the stored
 * answers and wait for the server to report correct answers. The remaining path shows a
 * question-setup form. A successful path calls OnLoginSuccessUpdate, sets this form's DialogResult
 * to OK and loads the exchange map, while a cancelled dialog returns before the profile fetch that
 * fills UserProfile and Global lists.
 */
using M4.DataFeed;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Obbetro;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Windows.Forms;
using Nevron.UI.WinForm.Controls;
using M4.Forms;

namespace M4.Zenberix
{
    public partial class frmDataZenberixLogin : NForm
    {
        /// <summary>
        /// Being async void, callers cannot await this method or catch its exceptions; the awaits
        /// inside let the dialogs and submissions run without blocking the caller.
        /// </summary>
        async void LoginZenberixFunction()
        {

            Dictionary<String, dynamic> parseRes;
            // The same client instance is passed to every dialog, used for answer submission and
            // used for the profile fetch at the end.
            ObbetroApi obbetro = ObbetroApi.Instance(Global.data_server, Global.feed_server);
            // Drives all three while loops; it is set true only on a successful path, so failures
            // repeat the dialog.
            bool twoFaValidated = false;

            //To get second factor
            if (type == EnumLoginTypes.PIN.ToString() && reset_two_fa == true)
            {
                // Here the first OK from the dialog sets the flag, so this loop runs once unless
                // the dialog is cancelled.
                while (twoFaValidated != true){

                    frmSecondAuth newForm = new frmSecondAuth(obbetro, this);
                    newForm.TopMost = true;


                    // Any result other than OK leaves the whole method, so no token setup or
                    // profile fetch happens.
                    if (newForm.ShowDialog() != DialogResult.OK) {
                        newForm.Close();
                        return;
                    }

                    else {

                        // No answers are submitted in this branch; the dialog's OK alone counts as
                        // validated.
                        twoFaValidated = true;
                        obbetroCall.OnLoginSuccessUpdate();

                        this.DialogResult = DialogResult.OK;
                        LoadExchangeMap();
                    } 
                }     
            
            }

            //validation afterPinLogin2FA
            else if (type == EnumLoginTypes.PIN.ToString()) {


                // Repeats the dialog after wrong answers or an error status, each shown in a
                // message box, until success or cancel.
                while (twoFaValidated != true)
                {
                    //To pass second factor
                    frmSecondAuth newForm = new frmSecondAuth(obbetro, this);
                    newForm.TopMost = true;

                    //To get second factor
                    if (newForm.ShowDialog() != DialogResult.OK)
                    {
                        newForm.Close();

                        return;
                    }
                    else
                    {
                        Dictionary<int, string> idAndAnsDic = new Dictionary<int, string>();

                        // Sized to the question count so every question has a slot for the answer
                        // it is paired with.
                        String[] answers = new String[Global.IdAndQuestionDic.Count];

                        int answersCount = 0;

                        // The first question gets TwoFAns1 and every later one gets TwoFAns2; e.g.
                        // questions 7 and 12 give {7: TwoFAns1, 12: TwoFAns2}, and a third
                        // question would also get TwoFAns2.
                        foreach (KeyValuePair<int, String> item in Global.IdAndQuestionDic)
                        {

                            if (answersCount == 0)
                            {
                                answers[answersCount] = Global.TwoFAns1;
                            }
                            else
                            {
                                answers[answersCount] = Global.TwoFAns2;
                            }

                            if (!idAndAnsDic.ContainsKey(item.Key))
                                idAndAnsDic.Add(item.Key, answers[answersCount]);

                            answersCount++;
                        }

                        // Sends username, question-to-answer map, the twofa_token and the login
                        // type, awaiting the raw response text.
                        String submitTwoFaResult = await obbetro.SubmitTwoFaAsync(Properties.Settings.Default.Username, idAndAnsDic, twofa_token, type);

                        // Values are dynamic, so the string comparisons below are resolved at
                        // runtime against the parsed JSON values.
                        parseRes = JsonConvert.DeserializeObject<Dictionary<String, dynamic>>(submitTwoFaResult);

                        // Success needs both status "success" and the exact message "correct
                        // answers"; anything else shows the message and loops.
                        if (parseRes["status"] == "success")
                        {
                            if (parseRes["message"] == "correct answers")
                            {
                                // The data part is turned back into JSON text so it can be
                                // deserialized into the typed TwoFaResponseSuccess.
                                string dataObj = JsonConvert.SerializeObject(parseRes["data"]);

                                Console.WriteLine("Login success");

                                var responseSuccess = JsonDeserialize<TwoFaResponseSuccess>(dataObj);
                                // Stored globally so the token setup after the branches can hand
                                // it to the API client.
                                Global.AuthToken = responseSuccess.auth_token;
                                UserProfile.Reset_password = responseSuccess.reset_password;

                                twoFaValidated = true;

                                obbetroCall.OnLoginSuccessUpdate();
                                this.DialogResult = DialogResult.OK;
                                LoadExchangeMap();
                            }

                            else
                            {
                                // The message is serialized as JSON, so a plain string message is
                                // shown with surrounding quotes.
                                MessageBox.Show(JsonConvert.SerializeObject(parseRes["message"]), Global.AppName);

                            }
                        }

                        else
                        {
                            MessageBox.Show(JsonConvert.SerializeObject(parseRes["message"]), Global.AppName);
                        }
                    }
                }

            }

            //validate if answer is pre-populate
            else
            {

                // When 2FA is enabled the stored answers are checked exactly as in the PIN branch;
                // otherwise the user is sent to set up questions.
                if (twofa_enabled == true)
                {

                    twoFaValidated = false;

                    // validation for 2FA
                    while (twoFaValidated != true)
                    {
                        frmSecondAuth newForm = new frmSecondAuth(obbetro, this);
                        newForm.TopMost = true;

                        if (newForm.ShowDialog() != DialogResult.OK)
                        {
                            newForm.Close();
                            return;
                        }
                        else
                        {

                            Dictionary<int, string> idAndAnsDic = new Dictionary<int, string>();

                            String[] answers = new String[Global.IdAndQuestionDic.Count];

                            int answersCount = 0;

                            foreach (KeyValuePair<int, String> item in Global.IdAndQuestionDic)
                            {

                                if (answersCount == 0)
                                {
                                    answers[answersCount] = Global.TwoFAns1;
                                }
                                else
                                {
                                    answers[answersCount] = Global.TwoFAns2;
                                }

                                if (!idAndAnsDic.ContainsKey(item.Key))
                                    idAndAnsDic.Add(item.Key, answers[answersCount]);

                                answersCount++;
                            }

                            String submitTwoFaResult = await obbetro.SubmitTwoFaAsync(Properties.Settings.Default.Username, idAndAnsDic, twofa_token, type);

                            parseRes = JsonConvert.DeserializeObject<Dictionary<String, dynamic>>(submitTwoFaResult);

                            if (parseRes["status"] == "success")
                            {
                                if (parseRes["message"] == "correct answers")
                                {

                                    string dataObj = JsonConvert.SerializeObject(parseRes["data"]);

                                    Console.WriteLine("Login success");

                                    TwoFaResponseSuccess responseSuccess = JsonDeserialize<TwoFaResponseSuccess>(dataObj);
                                    Global.AuthToken = responseSuccess.auth_token;
                                    UserProfile.Reset_password = responseSuccess.reset_password;

                                    twoFaValidated = true;

                                    obbetroCall.OnLoginSuccessUpdate();
                                    this.DialogResult = DialogResult.OK;
                                    LoadExchangeMap();
                                }

                                else
                                {
                                    MessageBox.Show(JsonConvert.SerializeObject(parseRes["message"]), Global.AppName);

                                }
                            }

                            else
                            {
                                MessageBox.Show(JsonConvert.SerializeObject(parseRes["message"]), Global.AppName);
                            }
                        }
                    }
                }
                else {

                    //To show twofa question form modify
                    _twoFaModFormInstance = frmEvtevo2FaQuestions.GetInstance(Global.IdAndQuestionDic, obbetro);

                    
                    // The using block disposes the form once ShowDialog returns; modify2Fa is read
                    // from the instance afterwards.
                    using (_twoFaModFormInstance)
                        _twoFaModFormInstance.ShowDialog();

                    if (_twoFaModFormInstance.modify2Fa)
                    {
                        _twoFaModFormInstance.Close();

                        obbetroCall.OnLoginSuccessUpdate();
                        this.DialogResult = DialogResult.OK;
                        LoadExchangeMap();
                    }
                    else
                    {
                        // Only a message is shown here; execution still falls through to the token
                        // and profile steps below.
                        MessageBox.Show("Try again!!", Global.AppName);
                    }
                }
            }

            // When authToken is false, Global.AuthToken and the login id are given to the client;
            // in the question-setup path this method itself never assigns Global.AuthToken.
            if (!authToken)
            {
                obbetro.SetAuthenticationTokenAndInitializeBroadcaster(Global.AuthToken, UserProfile.LoginId);
            }

            // The profile reply is parsed the same way as the 2FA reply, into a string-keyed
            // dictionary of dynamic values.
            parseRes = JsonConvert.DeserializeObject<Dictionary<String, dynamic>>(obbetro.GetProfileWaitAsync(UserProfile.LoginId).ToString());


            // parseRes is null-checked before indexing; a null result skips both this block and
            // the error block.
            if (parseRes != null && parseRes["status"] == "success")
            {
                string dataObj = JsonConvert.SerializeObject(parseRes["data"]);

                dynamic dynamicData = Global.JsonDeserialize<dynamic>(dataObj);

                // Any user type other than CLIENT ends the process after a topmost message box.
                if (dynamicData["user_type"] != "CLIENT")
                {    
                    MessageBox.Show(new Form { TopMost = true }, "Usertype of " + dynamicData.user_type + " is not allowed.", Global.AppName);
                    System.Environment.Exit(0);
                }

                UserProfile.BrokerName = dynamicData["broker_id"];
                UserProfile.PanNumber = dynamicData["pan_number"];
                UserProfile.EmailId = dynamicData["email_id"];

                UserProfile.Name = dynamicData["name"];


                // The subscribed exchanges and enabled products are read from the original
                // response and reparsed as JSON arrays.
                var exchangeSubscribedList = JArray.Parse(parseRes["data"]["exchanges_subscribed"].ToString());

                var productSubscribedList = JArray.Parse(parseRes["data"]["products_enabled"].ToString());

                foreach (JValue productEnabled in productSubscribedList)
                {
                    // Entries are added to whatever Global.ProductEnabled already holds.
                    Global.ProductEnabled.Add(productEnabled.ToObject<string>());
                }
                // This checks Global.BrokerName, not the UserProfile.BrokerName set above; a match
                // adds BTST to the enabled products.
                if (Global.BrokerName == "bralavel")
                {
                    Global.ProductEnabled.Add("BTST");
                }

                foreach (JValue exchange in exchangeSubscribedList)
                {
                    UserProfile.Exchanges.Add(exchange.ToObject<String>());
                }

                // BFO is taken out of the exchange list after all subscribed exchanges have been
                // added.
                if (UserProfile.Exchanges.Contains("BFO"))
                {
                    UserProfile.Exchanges.Remove("BFO");
                }

            }
            else
            {

                // Only status "error" is handled; any other status leaves the method with nothing
                // shown.
                if (parseRes != null && parseRes["status"] == "error")
                {
                    string properties = JsonConvert.SerializeObject(parseRes["message"]);

                    

                    // A message containing "unauthorised" in any letter case starts a new copy of
                    // the program and exits this one.
                    if (properties.ToLower().Contains("unauthorised"))
                    {

                        MessageBox.Show("User id " + UserProfile.LoginId + " logged out,please relogin", Global.AppName);
                        System.Diagnostics.Process.Start(Application.ExecutablePath);
                        System.Environment.Exit(0);

                    }
                    

                    // Any other error shows its JSON message text, and the method ends with the
                    // profile fields unset.
                    MessageBox.Show(new Form { TopMost = true }, "Unable to login,please try again " + properties, Global.AppName);

                }
            }
            
        }
    }
}
