/*
 * Callback delivering a list of BarData together with one string key.
 */
using System.Collections.Generic;
using BarData = M4.DataManager.BarData;

namespace M4.DataFeed
{
    public delegate void BackendDataReceived(List<BarData> cfvLogicset, string key);
}
