using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Xml;

namespace M4.Forms
{
    /// <summary>
    /// The user's application settings (Res\userSettings.xml), one section per page of the
    /// settings window. frmMain.UserSetting reads the file element by element; Save writes the
    /// same elements.
    /// </summary>
    public class AppSettings
    {
        /// <summary>
        /// Every section starts with its defaults, so a new instance can be saved before any file
        /// is read.
        /// </summary>
        public GeneralSettings GeneralSettings = new GeneralSettings();
        public SoundSettings SoundSettings = new SoundSettings();
        public FontSettings FontSettings = new FontSettings();
        public MarketIndicesSettings MarketIndicesSettings = new MarketIndicesSettings();
        public PiBridgeSettings PiBridgeSetting = new PiBridgeSettings();
        public OrderSettings OrderSettings = new OrderSettings();
        public ChartColorSettings ChartColorSettings = new ChartColorSettings();

        /// <summary>A copy to edit: every section is copied, the indices map too.</summary>
        internal AppSettings Copy()
        {
            // MemberwiseClone leaves the sections shared. Each one is replaced below so edits to
            // the copy don't reach this instance.
            var copy = (AppSettings)MemberwiseClone();
            copy.GeneralSettings = (GeneralSettings)GeneralSettings.MemberwiseCopy();
            copy.SoundSettings = (SoundSettings)SoundSettings.MemberwiseCopy();
            copy.FontSettings = (FontSettings)FontSettings.MemberwiseCopy();
            copy.MarketIndicesSettings = (MarketIndicesSettings)MarketIndicesSettings.MemberwiseCopy();
            // The section copy still shares the dictionary and its lists. Rebuilding both keeps
            // list edits in the copy separate.
            copy.MarketIndicesSettings.MarketIndicesMap = MarketIndicesSettings.MarketIndicesMap.ToDictionary(e => e.Key, e => e.Value.ToList());
            copy.PiBridgeSetting = (PiBridgeSettings)PiBridgeSetting.MemberwiseCopy();
            copy.OrderSettings = (OrderSettings)OrderSettings.MemberwiseCopy();
            copy.ChartColorSettings = (ChartColorSettings)ChartColorSettings.MemberwiseCopy();
            return copy;
        }

        /// <summary>Writes the settings as the flat elements frmMain.UserSetting reads.</summary>
        public void Save(string configFile)
        {
            var g = GeneralSettings;
            var f = FontSettings;
            var o = OrderSettings;
            var c = ChartColorSettings;
            // Each key is an element name that frmMain.UserSetting reads, so renaming one stops
            // that value from loading. A duplicate key throws when the dictionary is built.
            var values = new Dictionary<string, object>
            {
                { "sessionExpiryTime", g.SessionExpiryTime }, { "DeActivatePiLockFlag", g.DeActivatePiLock },
                { "reconcilePromptFlag", g.ReconcilePrompt }, { "alertPromptFlag", g.AlertPrompt },
                { "InQty", g.InQty }, { "InLots", g.InLots }, { "SnapQuoteResizeAuthorization", g.AuthorizeToResize },
                { "font", g.Font }, { "fontStyle", g.FontStyle }, { "fontSize", g.Size }, { "fontColor", ColorTranslator.ToHtml(g.Color) },
                { "saveChartsFlag", f.SaveCharts }, { "SaveLayoutFlag", f.Layout }, { "marketWatchFlag", f.MarketWatch },
                { "UpPrice", ColorTranslator.ToHtml(f.UpPriceColor) }, { "DownPrice", ColorTranslator.ToHtml(f.DownPriceColor) },
                { "IntraDayInterval", f.IntraDayinterval },
                { "alerts", SoundSettings.Alerts }, { "expertAdvisor", SoundSettings.ExpertAdvisor }, { "orderEvent", SoundSettings.OrderEvent },
                { "showMarketIndices", MarketIndicesSettings.ShowMarketIndices },
                { "MarketIndicesList", string.Join(",", MarketIndicesSettings.MarketIndicesMap.SelectMany(e => e.Value.Select(i => e.Key + ":" + i))) },
                { "PiBridgeMode", PiBridgeSetting.Mode }, { "PiBridgeServer", PiBridgeSetting.StartPiBridgeServerAutomatically },
                { "ProducttypeFO", o.ProducttypeFO }, { "ProducttypeCM", o.ProducttypeCM }, { "Ordertype", o.Ordertype },
                { "OrderQty", o.OrderQty }, { "DisQty", o.DisclosedQty }, { "OrderQtyFnO", o.OrderQtyFnO }, { "OrderQtyCM", o.OrderQtyCm },
                { "DefaultQty", o.DefaultQty }, { "ConfirmOrder", o.ConfirmOrder }, { "TransactionPassword", o.TransactionPassword },
                { "UpTick", ColorTranslator.ToHtml(c.UpTickColor) }, { "DownTick", ColorTranslator.ToHtml(c.DownTickColor) },
                { "ToolColor", ColorTranslator.ToHtml(c.ToolColor) }, { "SemilogFlag", c.SemilogScale }, { "XGridFlag", c.XGrid },
                { "YGridFlag", c.YGrid }, { "PanelSepFlag", c.PanelSeparator }, { "ThreeDFlag", c.ThreeDStyle },
                { "DarvasBoxFlag", c.DarvasBox }, { "VolumePanelFlag", c.PanelVolume }, { "CrossHairFlag", c.CrossHair },
                { "DataBoxFlag", c.DataBox }, { "DaySeparatorFlag", c.DaySeparator }, { "PivotLinesFlag", c.PivotLines },
                { "BasicPivotFlag", c.BasicPivot }, { "CamarillaPivotFlag", c.CamarillaPivot }, { "FibonacciPivotFlag", c.FibonacciPivot },
                { "WoodiesPivotFlag", c.WoodiesPivot }, { "QuickOrderPanelFlag", c.QuickOrderPanel }, { "ConfirmationQloFlag", c.QloConfirm },
                { "DefaultTemplateFlag", c.DefaultTemplate }, { "TemplateAddress1Flag", c.TemplateAddress1 },
                { "TemplateAddress2Flag", c.TemplateAddress2 }, { "TemplateAddress3Flag", c.TemplateAddress3 },
                { "RboTemplate1Flag", c.RboTemplate1 }, { "RboTemplate2Flag", c.RboTemplate2 }, { "RboTemplate3Flag", c.RboTemplate3 },
                { "EnableBtnSearch1Flag", c.EnableBtnSearch1 }, { "EnableBtnSearch2Flag", c.EnableBtnSearch2 },
                { "EnableBtnSearch3Flag", c.EnableBtnSearch3 }, { "ChartToolsThick", c.ThickChartTools },
                { "FloatingToolbar", c.FloatingToolbar }, { "QLimit", c.QuickLimitOrder }
            };
            // Backslashes become the platform separator so the path resolves off Windows. The
            // folder is created first because XmlWriter.Create needs it to exist. configFile must
            // include a folder, since an empty directory name makes CreateDirectory throw.
            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(configFile.Replace('\\', System.IO.Path.DirectorySeparatorChar)));
            // Any existing file is overwritten.
            using (var writer = XmlWriter.Create(configFile, new XmlWriterSettings { Indent = true }))
            {
                writer.WriteStartElement("userSettings");
                foreach (var value in values)
                {
                    // Formatting uses the current culture: bools give True or False, enums their
                    // names, and doubles may use a comma. Colors were already turned into strings
                    // by ColorTranslator.ToHtml: a known color gives its name, such as Lime, and
                    // others give #RRGGBB with alpha dropped.
                    writer.WriteElementString(value.Key, System.Convert.ToString(value.Value));
                }
                writer.WriteEndElement();
            }
        }
    }

    /// <summary>A page of the settings; the settings window shows its properties.</summary>
    public abstract class SettingsSection
    {
        /// <summary>
        /// Shallow copy. Strings and Color need no more, but a collection property stays shared
        /// unless the caller replaces it, as Copy does for MarketIndicesMap.
        /// </summary>
        internal object MemberwiseCopy()
        {
            return MemberwiseClone();
        }
    }

    public class GeneralSettings : SettingsSection
    {
        /// <summary>Minutes of inactivity before the session locks, as the settings file holds them.</summary>
        [Browsable(false)]
        public string SessionExpiryTime { get; set; }

        /// <summary>The same minutes in the settings window: a number field, which refuses other text.</summary>
        [DisplayName("SessionExpiryTime")]
        public long? SessionExpiryMinutes
        {
            // Empty or non-numeric text reads as null. Setting null stores null, which Save writes
            // as an empty element.
            get { return long.TryParse(SessionExpiryTime, out var minutes) ? minutes : (long?)null; }
            set { SessionExpiryTime = value?.ToString(); }
        }
        public bool DeActivatePiLock { get; set; }
        public bool ReconcilePrompt { get; set; }
        public bool AlertPrompt { get; set; }
        public bool InQty { get; set; } = true;
        public bool InLots { get; set; }
        public bool AuthorizeToResize { get; set; }
        public string Font { get; set; } = "Open Sans";
        public FontStyle FontStyle { get; set; } = FontStyle.Regular;
        /// <summary>
        /// Kept as text because it is written as-is to fontSize.
        /// </summary>
        public string Size { get; set; } = "8.25";
        public Color Color { get; set; } = Color.Black;
    }

    public class SoundSettings : SettingsSection
    {
        public bool Alerts { get; set; } = true;
        public bool ExpertAdvisor { get; set; } = true;
        public bool OrderEvent { get; set; } = true;
    }

    public class FontSettings : SettingsSection
    {
        public bool SaveCharts { get; set; }
        public bool Layout { get; set; }
        public bool MarketWatch { get; set; }
        public Color UpPriceColor { get; set; } = Color.Lime;
        public Color DownPriceColor { get; set; } = Color.Red;
        public int IntraDayinterval { get; set; } = 1;
    }

    public class MarketIndicesSettings : SettingsSection
    {
        public bool ShowMarketIndices { get; set; }

        /// <summary>Index names by exchange, e.g. NSE -> [NIFTY 50]; edited as a list on its own page.</summary>
        [System.ComponentModel.Browsable(false)]
        public Dictionary<string, List<string>> MarketIndicesMap { get; set; } = new Dictionary<string, List<string>>();
    }

    public class PiBridgeSettings : SettingsSection
    {
        public PiBridgeAccessType Mode { get; set; } = PiBridgeAccessType.FULLYAUTO;
        public bool StartPiBridgeServerAutomatically { get; set; }
    }

    public class OrderSettings : SettingsSection
    {
        public int ProducttypeFO { get; set; }
        public int ProducttypeCM { get; set; }
        public int Ordertype { get; set; }
        public bool OrderQty { get; set; }
        public double DisclosedQty { get; set; }
        public double OrderQtyFnO { get; set; } = 1;
        public double OrderQtyCm { get; set; } = 1;
        public bool DefaultQty { get; set; }
        public bool ConfirmOrder { get; set; } = true;
        public bool TransactionPassword { get; set; }
    }

    public class ChartColorSettings : SettingsSection
    {
        public Color UpTickColor { get; set; } = Color.Lime;
        public Color DownTickColor { get; set; } = Color.Red;
        public Color ToolColor { get; set; } = Color.Blue;
        public bool SemilogScale { get; set; }
        public bool XGrid { get; set; } = true;
        public bool YGrid { get; set; } = true;
        public bool PanelSeparator { get; set; } = true;
        public bool ThreeDStyle { get; set; } = true;
        public bool DarvasBox { get; set; } = true;
        public bool PanelVolume { get; set; } = true;
        public bool CrossHair { get; set; } = true;
        public bool DataBox { get; set; } = true;
        public bool DaySeparator { get; set; } = true;
        public bool PivotLines { get; set; } = true;
        public bool BasicPivot { get; set; } = true;
        public bool CamarillaPivot { get; set; } = true;
        public bool FibonacciPivot { get; set; } = true;
        public bool WoodiesPivot { get; set; } = true;
        public bool QuickOrderPanel { get; set; } = true;
        public bool QloConfirm { get; set; } = true;
        public bool DefaultTemplate { get; set; }
        public string TemplateAddress1 { get; set; } = "";
        public string TemplateAddress2 { get; set; } = "";
        public string TemplateAddress3 { get; set; } = "";
        public bool RboTemplate1 { get; set; } = true;
        public bool RboTemplate2 { get; set; } = true;
        public bool RboTemplate3 { get; set; } = true;
        public bool EnableBtnSearch1 { get; set; }
        public bool EnableBtnSearch2 { get; set; }
        public bool EnableBtnSearch3 { get; set; }
        public int ThickChartTools { get; set; } = 2;
        public bool FloatingToolbar { get; set; }
        public bool QuickLimitOrder { get; set; } = true;
    }
}
