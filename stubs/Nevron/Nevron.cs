// Stand-in for the Nevron UI library (outside code that can't be had here). Each type is a thin
// subclass of the WinForms control it stands for, so it really shows, clicks and holds text; it
// carries only the members that the program's files use. Looks (palettes, fills, strokes) are kept
// as plain values and not drawn.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Nevron.GraphicsCore
{
    public enum FontStyleEx { Regular, Bold, Italic, Underline, Strikeout }
}

namespace Nevron.UI
{
    public enum BorderStyle3D { None, Flat, Raised, RaisedThin, Sunken, Etched, Bump }
    public enum TooltipTriggerEvent { MouseHover, MouseDown }

    public class NPopupAnimationInfo
    {
        public NPopupAnimationInfo(int steps, int interval, bool fade, bool slide) { Steps = steps; Interval = interval; }
        public int Steps { get; }
        public int Interval { get; }
    }

    public class NThemeFontInfo
    {
        public NThemeFontInfo(string name, float size, Nevron.GraphicsCore.FontStyleEx style)
        {
            Font = new Font(name, size, (FontStyle)(int)style);
        }
        public Font Font { get; }
    }
}

namespace Nevron.UI.WinForm.Controls
{
    using Nevron.UI.WinForm.Docking;

    public enum ColorScheme { Light, Black, Blue, Silver, Default, Custom, Office2007Blue, Office2007Black }
    public enum FillStyle { Solid, Gradient, MatteGradient, GlassGradient }
    public enum GroupBoxStyle { Normal, Standard, Header }
    [Flags] public enum ModifierKeys { None = 0, Shift = 1, Control = 2, Alt = 4 }

    /// <summary>The colours of a Nevron control, kept as values.</summary>
    public class NPalette
    {
        public ColorScheme Scheme { get; set; }
        public Color Border { get; set; }
        public Color Caption { get; set; }
        public Color CaptionText { get; set; }
        public Color CheckedDark { get; set; }
        public Color CheckedLight { get; set; }
        public Color Control { get; set; }
        public Color ControlBorder { get; set; }
        public Color ControlDark { get; set; }
        public Color ControlLight { get; set; }
        public Color ControlText { get; set; }
        public Color Highlight { get; set; }
        public Color HighlightDark { get; set; }
        public Color HighlightLight { get; set; }
        public Color HighlightText { get; set; }
        public Color Menu { get; set; }
        public Color MenuText { get; set; }
        public Color PressedDark { get; set; }
        public Color PressedLight { get; set; }
        public Color SelectedBorder { get; set; }
        public Color Window { get; set; }
        public Color WindowText { get; set; }
    }

    public class NFillInfo { public FillStyle FillStyle { get; set; } public bool Draw { get; set; } = true; }
    public class NDrawInfo { public bool Draw { get; set; } = true; }
    public class NItemStyle { public Nevron.UI.NThemeFontInfo FontInfo { get; set; } }
    public class NBorderInfo { public Nevron.UI.BorderStyle3D Style { get; set; } }
    public class NButtonProperties { public int BorderOffset { get; set; } }
    public class NListProperties
    {
        public string CheckBoxDataMember { get; set; }
        public object DataSource { get; set; }
        public string DisplayMember { get; set; }
    }
    public class NBackgroundImageInfo { public bool Shadow { get; set; } }
    public class NMenuOptions
    {
        public NBackgroundImageInfo BackgroundImageInfo { get; } = new NBackgroundImageInfo();
        public bool ColumnOnLeft { get; set; }
        public Size CommandSize { get; set; }
        public bool DisplayTooltips { get; set; }
        public bool FitInWorkingArea { get; set; }
        public bool ImageSpace { get; set; }
        public bool Shadow { get; set; }
    }

    /// <summary>The header or footer strip of a grouper: a label docked at its edge.</summary>
    public class NGrouperItem
    {
        internal readonly Label Label = new Label { AutoSize = false, Height = 20 };
        public string Text { get => Label.Text; set => Label.Text = value; }
        public bool Enabled { get; set; } = true;
        public bool Visible { get => Label.Visible; set => Label.Visible = value; }
        public bool AllowCapture { get; set; }
        public bool AllowFocus { get; set; }
        public bool AutoPaintImage { get; set; }
        public bool AutoPaintText { get; set; }
        public ContentAlignment ContentAlign { get => Label.TextAlign; set => Label.TextAlign = value; }
        public NItemStyle Style { get; } = new NItemStyle();
    }

    public class NForm : Form
    {
        public NPalette Palette { get; private set; } = new NPalette();
        public void ApplyPalette(NPalette palette) { if (palette != null) Palette = palette; }
        /// <summary>False keeps the window at its size, as a fixed border does.</summary>
        public bool Sizable
        {
            get => FormBorderStyle == FormBorderStyle.Sizable;
            set => FormBorderStyle = value ? FormBorderStyle.Sizable : FormBorderStyle.FixedSingle;
        }
    }

    public class NButton : Button
    {
        /// <summary>A Nevron button draws its own text colour, not its parent's.</summary>
        public NButton() { ForeColor = SystemColors.ControlText; }
        public NPalette Palette { get; } = new NPalette();
        public NBorderInfo Border { get; } = new NBorderInfo();
        public NButtonProperties ButtonProperties { get; } = new NButtonProperties();
        public float ButtonRoundedEdgeValue { get; set; }
    }

    public class NTextBox : TextBox
    {
        public NPalette Palette { get; } = new NPalette();
        public NBorderInfo Border { get; } = new NBorderInfo();
    }

    public class NCheckBox : CheckBox
    {
        public NPalette Palette { get; } = new NPalette();
        public NButtonProperties ButtonProperties { get; } = new NButtonProperties();
    }

    public class NComboBox : ComboBox
    {
        public NComboBox() { Items = new NComboBoxItemCollection(this); }
        public NPalette Palette { get; } = new NPalette();
        public NListProperties ListProperties { get; } = new NListProperties();
        public new NComboBoxItemCollection Items { get; }
        internal ObjectCollection BaseItems => base.Items;
    }

    /// <summary>The items of a combo box; an NListBoxItem added to it knows its index there.</summary>
    public class NComboBoxItemCollection : System.Collections.IEnumerable
    {
        private readonly NComboBox _owner;
        internal NComboBoxItemCollection(NComboBox owner) { _owner = owner; }
        public int Count => _owner.BaseItems.Count;
        public object this[int index] { get => _owner.BaseItems[index]; set => _owner.BaseItems[index] = value; }
        public int Add(object item)
        {
            if (item is NListBoxItem li) li.Owner = this;
            return _owner.BaseItems.Add(item);
        }
        public void AddRange(object[] items) { foreach (var i in items) Add(i); }
        public void Insert(int index, object item) { if (item is NListBoxItem li) li.Owner = this; _owner.BaseItems.Insert(index, item); }
        public void Remove(object item) => _owner.BaseItems.Remove(item);
        public void RemoveAt(int index) => _owner.BaseItems.RemoveAt(index);
        public void Clear() => _owner.BaseItems.Clear();
        public bool Contains(object item) => _owner.BaseItems.Contains(item);
        public int IndexOf(object item) => _owner.BaseItems.IndexOf(item);
        public System.Collections.IEnumerator GetEnumerator() => _owner.BaseItems.GetEnumerator();
    }

    public class NGroupBox : GroupBox
    {
        public NPalette Palette { get; } = new NPalette();
        public GroupBoxStyle Style { get; set; }
    }

    /// <summary>A group box with a header and a footer strip.</summary>
    public class NGrouper : Panel, System.ComponentModel.ISupportInitialize
    {
        public void BeginInit() { }
        public void EndInit() { }
        public NGrouper()
        {
            HeaderItem.Label.Dock = DockStyle.Top;
            FooterItem.Label.Dock = DockStyle.Bottom;
            FooterItem.Label.Visible = false;
            Controls.Add(HeaderItem.Label);
            Controls.Add(FooterItem.Label);
        }
        /// <summary>A client control is docked inside the header and footer strips.</summary>
        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            if (e.Control != HeaderItem.Label && e.Control != FooterItem.Label) e.Control.BringToFront();
        }
        public NPalette Palette { get; } = new NPalette();
        public NGrouperItem HeaderItem { get; } = new NGrouperItem();
        public NGrouperItem FooterItem { get; } = new NGrouperItem();
        public NFillInfo HeaderFillInfo { get; } = new NFillInfo();
        public NFillInfo FooterFillInfo { get; } = new NFillInfo();
        public NDrawInfo FooterStrokeInfo { get; } = new NDrawInfo();
        public NDrawInfo StrokeInfo { get; } = new NDrawInfo();
        public NDrawInfo ShadowInfo { get; } = new NDrawInfo();
        public NTooltipInfo TooltipInfo { get; } = new NTooltipInfo();
    }

    public class NUIPanel : Panel
    {
        public NPalette Palette { get; } = new NPalette();
        public NFillInfo FillInfo { get; } = new NFillInfo();
    }

    public class NDataGridView : DataGridView
    {
        public NPalette Palette { get; } = new NPalette();
    }

    public class NRichTextLabel : Label
    {
        public NPalette Palette { get; } = new NPalette();
    }

    public class NStatusBar : StatusBar
    {
        public NPalette Palette { get; } = new NPalette();
    }

    public class NStatusBarPanel : StatusBarPanel
    {
        public Nevron.UI.BorderStyle3D BorderStyle { get; set; }
        public Color ForeColor { get; set; }
        public string Name { get; set; }
    }

    public class NListBoxItem
    {
        public NListBoxItem(object value) { Value = value; }
        public object Value { get; }
        public string Text => Value?.ToString() ?? "";
        internal NComboBoxItemCollection Owner;
        public int Index => Owner?.IndexOf(this) ?? -1;
        public override string ToString() => Text;
    }

    // ---- commands: menus, toolbars and context menus ----

    public class CommandEventArgs : EventArgs
    {
        public CommandEventArgs(NCommand command) { Command = command; }
        public NCommand Command { get; }
    }

    public delegate void CommandEventHandler(object sender, CommandEventArgs e);

    public class NShortcut
    {
        public NShortcut(Keys key, ModifierKeys modifiers = ModifierKeys.None) { Key = key; Modifiers = modifiers; }
        public Keys Key { get; }
        public ModifierKeys Modifiers { get; }
        internal Keys ToKeys() => Key | (Modifiers.HasFlag(ModifierKeys.Control) ? Keys.Control : 0)
            | (Modifiers.HasFlag(ModifierKeys.Shift) ? Keys.Shift : 0) | (Modifiers.HasFlag(ModifierKeys.Alt) ? Keys.Alt : 0);
    }

    /// <summary>What a command shows: its text, visibility and shortcut.</summary>
    public class NCommandProperties
    {
        private readonly NCommand _owner;
        internal NCommandProperties(NCommand owner) { _owner = owner; }
        public string Text { get => _owner.Text; set => _owner.Text = value; }
        public bool Visible { get => _owner.Available; set => _owner.Available = value; }
        public NShortcut Shortcut
        {
            get => _shortcut;
            set { _shortcut = value; _owner.ShortcutKeys = value == null ? Keys.None : value.ToKeys(); }
        }
        private NShortcut _shortcut;
    }

    /// <summary>The sub-commands of a command, a menu bar, a toolbar or a context menu.</summary>
    public class NCommandCollection : IEnumerable<NCommand>
    {
        private readonly ToolStripItemCollection _items;
        internal NCommandCollection(ToolStripItemCollection items) { _items = items; }
        public int Count => _items.OfType<NCommand>().Count();
        public NCommand this[int index] => _items.OfType<NCommand>().ElementAt(index);
        public void Add(NCommand command) => _items.Add(command);
        public void AddRange(NCommand[] commands) { foreach (var c in commands) _items.Add(c); }
        public void Remove(NCommand command) => _items.Remove(command);
        public void Clear() => _items.Clear();
        public IEnumerator<NCommand> GetEnumerator() => _items.OfType<NCommand>().GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>A menu or toolbar entry; choosing it raises Click with the command.</summary>
    public class NCommand : ToolStripMenuItem
    {
        public NCommand()
        {
            Properties = new NCommandProperties(this);
            Commands = new NCommandCollection(DropDownItems);
        }
        public NCommandProperties Properties { get; }
        public NCommandCollection Commands { get; }
        public new event CommandEventHandler Click;
        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            if (Commands.Count == 0) Click?.Invoke(this, new CommandEventArgs(this));
        }
        /// <summary>Chooses the command, as a click on it does.</summary>
        public new void PerformClick() => OnClick(EventArgs.Empty);
    }

    /// <summary>A combo box placed on a toolbar.</summary>
    public class NComboBoxCommand : ToolStripComboBox
    {
        public NComboBoxCommand()
        {
            Properties = new NComboBoxCommandProperties(this);
            // Mono's finalizer of a toolbar-hosted control touches GDI+ after it is gone
            GC.SuppressFinalize(this);
        }
        public NComboBoxCommandProperties Properties { get; }
        public NComboBox ComboBox { get; } = new NComboBox();
    }

    public class NComboBoxCommandProperties
    {
        private readonly ToolStripItem _owner;
        internal NComboBoxCommandProperties(ToolStripItem owner) { _owner = owner; }
        public string Text { get => _owner.Text; set => _owner.Text = value; }
        public bool Visible { get => _owner.Available; set => _owner.Available = value; }
    }

    public class NMenuBar : MenuStrip
    {
        public NMenuBar() { Commands = new NCommandCollection(Items); }
        public NCommandCollection Commands { get; }
    }

    public class NToolbar : ToolStrip
    {
        public NToolbar() { Commands = new NCommandCollection(Items); }
        public NCommandCollection Commands { get; }
    }

    public class NDockingToolbar : NToolbar
    {
    }

    public class NContextMenu : ContextMenuStrip
    {
        public NContextMenu() { Commands = new NCommandCollection(Items); }
        public NContextMenu(System.ComponentModel.IContainer container) : base(container) { Commands = new NCommandCollection(Items); }
        public NCommandCollection Commands { get; }
        public NPalette Palette { get; } = new NPalette();
        public NMenuOptions MenuOptions { get; } = new NMenuOptions();
    }

    /// <summary>Holds the menu bar and toolbars of a form and places them at its top.</summary>
    public class NCommandBarsManager : System.ComponentModel.Component
    {
        public NCommandBarsManager() { }
        public NCommandBarsManager(System.ComponentModel.IContainer container) { container?.Add(this); }
        public List<ToolStrip> Toolbars { get; } = new List<ToolStrip>();
        public Control ParentControl
        {
            get => _parent;
            set
            {
                _parent = value;
                foreach (var t in Enumerable.Reverse(Toolbars)) { t.Dock = DockStyle.Top; value.Controls.Add(t); }
            }
        }
        private Control _parent;
        public NPalette Palette { get; } = new NPalette();
    }

    // ---- documents ----

    /// <summary>A tab of the document manager, holding one client control.</summary>
    public class NUIDocument
    {
        internal readonly TabPage Page;
        public NUIDocument(string text, int imageIndex, Control client)
        {
            Client = client;
            Page = new TabPage(text) { Tag = this };
            client.Dock = DockStyle.Fill;
            Page.Controls.Add(client);
        }
        public Control Client { get; }
        public string Text { get => Page.Text; set => Page.Text = value; }
        public NDocumentManager Manager { get; internal set; }
        public void Activate() => Manager?.Activate(this);
        public void Close() => Manager?.CloseDocument(this);
    }

    public class NHyperLinkEventArgs : EventArgs
    {
        public NHyperLinkEventArgs(string url) { Url = url; }
        public string Url { get; }
    }

    public class NTooltipInfo
    {
        public Nevron.UI.TooltipTriggerEvent TirggerEvent { get; set; }
        public Nevron.UI.NPopupAnimationInfo AnimationInfo { get; set; }
    }

    /// <summary>A small notification window shown in the lower right of the screen.</summary>
    public class NPopupNotify : Form
    {
        public NPopupNotify()
        {
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            StartPosition = FormStartPosition.Manual;
            ShowInTaskbar = false;
            TopMost = true;
            Size = new Size(300, 120);
            Controls.Add(_label);
        }
        private readonly Label _label = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter };
        public string Caption { get => Text; set => Text = value; }
        public string ContentText { get => _label.Text; set => _label.Text = value; }
        public NPalette Palette { get; } = new NPalette();
        public void Show(Point location) { Location = location; Show(); }
    }
}

namespace Nevron.UI.WinForm.Docking
{
    using Nevron.UI.WinForm.Controls;

    public enum TabAlign { Top, Bottom }
    [Flags] public enum DocumentStripButtons { None = 0, Close = 1, Pin = 2 }
    public enum DocumentViewStyle { MdiStandard, OfficeDocument }

    public class DocumentEventArgs : EventArgs
    {
        public DocumentEventArgs(NUIDocument document) { Document = document; }
        public NUIDocument Document { get; }
    }

    public class DocumentCancelEventArgs : System.ComponentModel.CancelEventArgs
    {
        public DocumentCancelEventArgs(NUIDocument document) { Document = document; }
        public NUIDocument Document { get; }
    }

    public delegate void DocumentEventHandler(object sender, DocumentEventArgs e);
    public delegate void DocumentCancelEventHandler(object sender, DocumentCancelEventArgs e);

    public class NDocumentStyle
    {
        internal TabControl Tabs;
        public TabAlign TabAlign
        {
            get => _align;
            set { _align = value; if (Tabs != null) Tabs.Alignment = value == TabAlign.Bottom ? TabAlignment.Bottom : TabAlignment.Top; }
        }
        private TabAlign _align;
        public DocumentStripButtons StripButtons { get; set; }
        public DocumentViewStyle DocumentViewStyle { get; set; }
    }

    /// <summary>The documents of a form, shown as the tabs of a tab control.</summary>
    public class NDocumentManager
    {
        internal readonly TabControl Tabs = new TabControl { Dock = DockStyle.Fill };
        public NDocumentManager()
        {
            Tabs.SelectedIndexChanged += (s, e) =>
            {
                var doc = ActiveDocument;
                if (doc == null) return;
                ActiveDocumentChanged?.Invoke(this, new DocumentEventArgs(doc));
                DocumentActivated?.Invoke(this, new DocumentEventArgs(doc));
            };
            // a right click on a tab makes its document the active one and opens the tab menu
            Tabs.MouseDown += (s, e) =>
            {
                for (var i = 0; e.Button == MouseButtons.Right && i < Tabs.TabCount; i++)
                    if (Tabs.GetTabRect(i).Contains(e.Location)) Tabs.SelectedIndex = i;
            };
            Tabs.MouseUp += (s, e) =>
            {
                for (var i = 0; e.Button == MouseButtons.Right && i < Tabs.TabCount; i++)
                    if (Tabs.GetTabRect(i).Contains(e.Location)) _tabMenu?.Show(Tabs, e.Location);
            };
        }
        public event DocumentEventHandler ActiveDocumentChanged;
        public event DocumentEventHandler DocumentActivated;
        public event DocumentCancelEventHandler DocumentClosing;
        public event DocumentEventHandler DocumentInserted;

        private ContextMenuStrip _tabMenu;

        /// <summary>A close button on each tab: here the Close of a tab's right-click menu, which closes the active document.</summary>
        public bool ShowCloseOnEachTab
        {
            get => _tabMenu != null;
            set
            {
                _tabMenu = value ? new ContextMenuStrip() : null;
                _tabMenu?.Items.Add("Close", null, (s, e) => { if (ActiveDocument != null) CloseDocument(ActiveDocument); });
            }
        }

        public NUIDocument[] Documents => Tabs.TabPages.Cast<TabPage>().Select(p => (NUIDocument)p.Tag).ToArray();

        public NUIDocument ActiveDocument
        {
            get => Tabs.SelectedTab?.Tag as NUIDocument;
            set { if (value != null) Activate(value); }
        }

        public void AddDocument(NUIDocument document)
        {
            document.Manager = this;
            Tabs.TabPages.Add(document.Page);
            DocumentInserted?.Invoke(this, new DocumentEventArgs(document));
            Activate(document);
        }

        internal void Activate(NUIDocument document)
        {
            if (Tabs.SelectedTab == document.Page)
            {
                ActiveDocumentChanged?.Invoke(this, new DocumentEventArgs(document));
                DocumentActivated?.Invoke(this, new DocumentEventArgs(document));
            }
            else Tabs.SelectedTab = document.Page;
        }

        public NUIDocument GetDocumentByText(string text) => Documents.FirstOrDefault(d => d.Text == text);

        public bool CloseDocument(NUIDocument document)
        {
            var e = new DocumentCancelEventArgs(document);
            DocumentClosing?.Invoke(this, e);
            if (e.Cancel) return false;
            if (Tabs.SelectedTab == document.Page)
            {
                // the neighbouring document becomes active before the page (and its focus) goes
                Tabs.Focus();
                if (Tabs.TabCount > 1) Tabs.SelectedIndex = Tabs.SelectedIndex == 0 ? 1 : Tabs.SelectedIndex - 1;
            }
            Tabs.TabPages.Remove(document.Page);
            return true;
        }

        public void CloseAllDocuments()
        {
            foreach (var d in Documents) CloseDocument(d);
        }
    }

    /// <summary>Places the document manager's tabs in its form.</summary>
    public class NDockManager : System.ComponentModel.Component
    {
        public NDockManager() { DocumentStyle.Tabs = DocumentManager.Tabs; }
        public NDockManager(System.ComponentModel.IContainer container) : this() { container?.Add(this); }
        public NDocumentManager DocumentManager { get; } = new NDocumentManager();
        public NDocumentStyle DocumentStyle { get; } = new NDocumentStyle();
        public NPalette Palette { get; } = new NPalette();
        public Control Form
        {
            get => _form;
            set { _form = value; value.Controls.Add(DocumentManager.Tabs); DocumentManager.Tabs.BringToFront(); }
        }
        private Control _form;
    }

    /// <summary>The saved layout of a form's documents: their titles, in order.</summary>
    public class NDockingFrameworkState
    {
        private readonly NDockManager _manager;
        public NDockingFrameworkState(NDockManager manager) { _manager = manager; }
        public void Save(string file) => System.IO.File.WriteAllLines(file, _manager.DocumentManager.Documents.Select(d => d.Text));
    }
}
