/*
 * Applies a JSON scrip-details reply to a known contract. It runs on the UI thread and skips
 * replies whose error code is not "0". It then finds the contract by exchange and token, copies
 * tick size, circuit limits and expiry onto it, and writes it back into the contract dictionary.
 */
using System;
using System.Windows.Forms;
using Nevron.UI.WinForm.Controls;
using M4.DataFeed;

namespace M4
{
    public partial class frmMain : NForm
    {
        private void Api_ScripInfoReply(string message)
        {
            // Re-posts the call asynchronously to the form's thread and returns, so the updates
            // below only run there.
            if (InvokeRequired)
            {
                this.BeginInvoke((MethodInvoker)delegate ()
                {
                    Api_ScripInfoReply(message);
                });
                return;
            }

            var m = Global.JsonDeserialize<dynamic>(message);
            if (Convert.ToString(m["error"]["code"]) != "0") return;
            var res = m["result"];
            var ex = Convert.ToString(res["expiry"]);
            var cx = Global.CodeExchangeMap[Convert.ToInt16(res["exchange"])];
            Contract contract = m_ctlData.ReturnContractGivenExchangeAndToken(cx, Convert.ToString(res["instrument_token"]));

            // Replies for a contract that is not found are dropped without updating anything.
            if (contract == null) return;

            contract.LTickSize = Convert.ToDouble(res["tick_size"]);
            contract.Hpr = Convert.ToDouble(res["higher_circuit_limit"]);
            contract.Lpr = Convert.ToDouble(res["lower_circuit_limit"]);
            contract.DtExpiryData = ex;
            ContractDictionary[cx][contract.Token] = contract;
        }
    }
}
