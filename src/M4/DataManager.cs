using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace M4
{
    /// <summary>
    /// Base of the market watch and the data feed: the bar types, the list of chart watches fed
    /// with real-time bars, and the shared log writer.
    /// </summary>
    public class DataManager : UserControl
    {
        /// <summary>
        /// The length unit of one bar.
        /// </summary>
        public enum Periodicity
        {
            Secondly,
            Minutely,
            Hourly,
            Daily,
            Weekly,
            Monthly,
            Yearly
        }

        /// <summary>
        /// One price bar; prices are in display units.
        /// </summary>
        public class BarData
        {
            public DateTime TradeDate;
            public double OpenPrice;
            public double HighPrice;
            public double LowPrice;
            public double ClosePrice;
            public long Volume;
        }

        /// <summary>
        /// A subscriber watching one symbol in bars of BarSize x BarType.
        /// </summary>
        public class WatchItem
        {
            public string Symbol;
            public Periodicity BarType;
            public int BarSize;
            public IDataSubscriber Subscriber;
            public List<BarData> Bars;
            public bool IsNewBar;
            public DateTime RTLastTradeTime;
        }

        protected readonly List<WatchItem> m_WatchList = new List<WatchItem>();

        private readonly Dictionary<string, long> m_LastVolume = new Dictionary<string, long>(StringComparer.OrdinalIgnoreCase);

        private static readonly object m_LogLock = new object();

        /// <summary>
        /// Turns the day's cumulative volume of a symbol into the volume traded since its previous
        /// tick. The first tick of a symbol, or a volume that went back (a new session), counts
        /// from zero.
        /// </summary>
        protected long GetTickVolume(string Symbol, long Volume)
        {
            lock (m_LastVolume)
            {
                long last;
                long tickVolume = m_LastVolume.TryGetValue(Symbol, out last) ? Volume - last : 0;
                m_LastVolume[Symbol] = Volume;
                return tickVolume < 0 ? Volume : tickVolume;
            }
        }

        /// <summary>
        /// Appends a time-stamped line to Logs\&lt;fileName&gt;_yyyyMMdd.log in the startup folder.
        /// </summary>
        public static void LogFile(string message, string fileName)
        {
            try
            {
                lock (m_LogLock)
                {
                    string folder = Path.Combine(Application.StartupPath, "Logs");
                    Directory.CreateDirectory(folder);
                    File.AppendAllText(Path.Combine(folder, fileName + "_" + DateTime.Now.ToString("yyyyMMdd") + ".log"),
                        DateTime.Now.ToString("HH:mm:ss.fff") + " " + message + Environment.NewLine);
                }
            }
            catch (IOException)
            {
            }
        }
    }
}
