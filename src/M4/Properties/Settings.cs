using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace M4.Properties
{
    /// <summary>
    /// The user's settings, kept between sessions in user.config under the user's local
    /// application data folder.
    /// </summary>
    public sealed class Settings
    {
        private static Settings _default;

        public static Settings Default
        {
            get { return _default ?? (_default = Load()); }
        }

        private static string FilePath
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "M4", "user.config"); }
        }

        public string Username { get; set; } = "";
        public string Password { get; set; } = "";
        public string LSTR { get; set; } = "";
        public string Style { get; set; } = "WindowsDefault";
        public string Symbol { get; set; } = "";
        public int Days { get; set; }
        public Point LastPos { get; set; }
        public Size LastSize { get; set; }
        public FormWindowState WindowState { get; set; }
        public Point LastLocationFindSymbol { get; set; }
        public Point LastLocationMarketIndices { get; set; }
        public Size LastSizeMarketIndices { get; set; }
        public Point LastPositionOrderForm { get; set; }
        public Point LastPositionSnapQuote { get; set; }
        public Size SnapQuoteSize { get; set; }
        public bool SoundAlertEnabled { get; set; } = true;
        public bool SoundExpertAdvisorEnabled { get; set; } = true;
        public bool SoundOrderEventEnabled { get; set; } = true;
        public string BOTargetValue { get; set; } = "";
        public string BOStopLossValue { get; set; } = "";
        public string BOTrailingSLValue { get; set; } = "";
        public bool BOTrailingSLCheck { get; set; }
        public bool BOLTPSqOffRadioBtn { get; set; } = true;
        public bool BOLTPSLRadioBtn { get; set; } = true;
        public bool BOAbsSqOffRadioBtn { get; set; }
        public bool BOAbsSLRadioBtn { get; set; }
        public string oauth_token { get; set; } = "";
        public string oauth_secret { get; set; } = "";

        /// <summary>Reads the saved settings; a missing or unreadable file gives the defaults.</summary>
        private static Settings Load()
        {
            try
            {
                if (File.Exists(FilePath))
                {
                    using (var reader = new StreamReader(FilePath))
                    {
                        return (Settings)new XmlSerializer(typeof(Settings)).Deserialize(reader);
                    }
                }
            }
            catch (Exception)
            {
            }
            return new Settings();
        }

        /// <summary>
        /// Writes every setting to user.config. A file that can't be written keeps the settings in
        /// memory only: the save must not fail its callers (the main window's load would then go
        /// on without its licence check).
        /// </summary>
        public void Save()
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                using (var writer = new StreamWriter(FilePath))
                {
                    new XmlSerializer(typeof(Settings)).Serialize(writer, this);
                }
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
            }
        }
    }
}
