using System;
using System.Globalization;
using System.Windows.Forms;

namespace M4.User_Controls
{
    /// <summary>
    /// Portfolio helpers; gives order ids to orders placed without a strategy name.
    /// </summary>
    public class ctlPortfolio : UserControl
    {
        private static readonly object IdLock = new object();
        private static long _lastOrderId;

        /// <summary>
        /// A new id on every call: the time to the millisecond (yyMMddHHmmssfff, 15 digits),
        /// raised by one when two calls fall in the same millisecond.
        /// </summary>
        public static string CreateOrderId()
        {
            lock (IdLock)
            {
                long now = long.Parse(DateTime.Now.ToString("yyMMddHHmmssfff", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
                _lastOrderId = Math.Max(now, _lastOrderId + 1);
                return _lastOrderId.ToString(CultureInfo.InvariantCulture);
            }
        }
    }
}
