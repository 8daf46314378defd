// Plain stand-in for Autodesk Revit's API (RevitAPIUI): the ribbon. Items keep what the add-in
// gives them, so a host can print the ribbon and press its buttons.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Autodesk.Revit.UI
{
    /// <summary>
    /// Imitates Revit's ribbon. Each item copies the text, tooltips and images of its data object
    /// when it is built. Panels and pulldown buttons keep their entries in one list in the order
    /// they were added, separators included.
    /// </summary>
    public enum ContextualHelpType { Url, ChmFile, Help, ContextId }

    public class ContextualHelp
    {
        public ContextualHelp(ContextualHelpType helpType, string helpPath) { HelpType = helpType; HelpPath = helpPath; }
        public ContextualHelpType HelpType { get; private set; }
        public string HelpPath { get; private set; }
    }

    public abstract class RibbonItemData
    {
        protected RibbonItemData(string name) { Name = name; }
        public string Name { get; private set; }
        public string Text { get; set; }
        public string ToolTip { get; set; }
        public string LongDescription { get; set; }
        /// <summary>In Revit an ImageSource; the stand-in runs no WPF and keeps a GDI+ image.</summary>
        public Image ToolTipImage { get; set; }
        internal ContextualHelp Help { get; private set; }
        public void SetContextualHelp(ContextualHelp help) { Help = help; }
    }

    public abstract class ButtonData : RibbonItemData
    {
        protected ButtonData(string name, string text) : base(name) { Text = text; }
        public Image Image { get; set; }
        public Image LargeImage { get; set; }
    }

    public class PushButtonData : ButtonData
    {
        public PushButtonData(string name, string text, string assemblyName, string className) : base(name, text)
        {
            AssemblyName = assemblyName;
            ClassName = className;
        }
        public string AssemblyName { get; set; }
        public string ClassName { get; set; }
        public string AvailabilityClassName { get; set; }
    }

    public class PulldownButtonData : ButtonData
    {
        public PulldownButtonData(string name, string text) : base(name, text) { }
    }

    public enum RibbonItemType { PushButton, PulldownButton, Separator }

    public class RibbonItem
    {
        internal RibbonItem(RibbonItemData data, RibbonItemType type)
        {
            Name = data == null ? "" : data.Name;
            ItemType = type;
            Enabled = true;
            Visible = true;
            if (data != null)
            {
                ItemText = data.Text;
                ToolTip = data.ToolTip;
                LongDescription = data.LongDescription;
                ToolTipImage = data.ToolTipImage;
            }
        }
        public string Name { get; private set; }
        public RibbonItemType ItemType { get; private set; }
        public string ItemText { get; set; }
        public string ToolTip { get; set; }
        public string LongDescription { get; set; }
        public Image ToolTipImage { get; set; }
        public bool Enabled { get; set; }
        public bool Visible { get; set; }
    }

    public class RibbonButton : RibbonItem
    {
        internal RibbonButton(ButtonData data, RibbonItemType type) : base(data, type)
        {
            Image = data.Image;
            LargeImage = data.LargeImage;
        }
        public Image Image { get; set; }
        public Image LargeImage { get; set; }
    }

    public class PushButton : RibbonButton
    {
        internal PushButton(PushButtonData data) : base(data, RibbonItemType.PushButton)
        {
            AssemblyName = data.AssemblyName;
            ClassName = data.ClassName;
            AvailabilityClassName = data.AvailabilityClassName;
        }
        public string AssemblyName { get; set; }
        public string ClassName { get; private set; }
        public string AvailabilityClassName { get; set; }
    }

    public class PulldownButton : RibbonButton
    {
        private readonly List<RibbonItem> m_items = new List<RibbonItem>();
        internal PulldownButton(PulldownButtonData data, RibbonItemType type) : base(data, type) { }
        public PushButton AddPushButton(PushButtonData buttonData)
        {
            PushButton button = new PushButton(buttonData);
            m_items.Add(button);
            return button;
        }
        public void AddSeparator() { m_items.Add(new RibbonItem(null, RibbonItemType.Separator)); }
        public IList<PushButton> GetItems() { return m_items.FindAll(i => i is PushButton).ConvertAll(i => (PushButton)i); }
        /// <summary>Stand-in only: every entry, separators included, in order.</summary>
        public IList<RibbonItem> GetAllItems() { return m_items.AsReadOnly(); }
    }

    public class RibbonPanel
    {
        private readonly List<RibbonItem> m_items = new List<RibbonItem>();
        internal RibbonPanel(string tabName, string name) { TabName = tabName; Name = name; Title = name; Enabled = true; Visible = true; }
        public string Name { get; private set; }
        public string Title { get; set; }
        public string TabName { get; private set; }
        public bool Enabled { get; set; }
        public bool Visible { get; set; }

        /// <summary>
        /// Unlike Revit, which also accepts split buttons, combo boxes, text boxes and radio button
        /// groups, this stub builds only push and pulldown buttons and throws ArgumentException for
        /// any other data.
        /// </summary>
        private static RibbonItem Create(RibbonItemData itemData)
        {
            if (itemData is PushButtonData push) return new PushButton(push);
            if (itemData is PulldownButtonData pull) return new PulldownButton(pull, RibbonItemType.PulldownButton);
            throw new ArgumentException("Unsupported ribbon item data.", "itemData");
        }

        public RibbonItem AddItem(RibbonItemData itemData)
        {
            RibbonItem item = Create(itemData);
            m_items.Add(item);
            return item;
        }

        /// <summary>
        /// Unlike Revit, which stacks the two or three items in one column, this stub adds each
        /// item to the panel in turn, just as AddItem would.
        /// </summary>
        public IList<RibbonItem> AddStackedItems(RibbonItemData item1, RibbonItemData item2)
        {
            return AddStackedItems(new[] { item1, item2 });
        }

        public IList<RibbonItem> AddStackedItems(RibbonItemData item1, RibbonItemData item2, RibbonItemData item3)
        {
            return AddStackedItems(new[] { item1, item2, item3 });
        }

        private IList<RibbonItem> AddStackedItems(RibbonItemData[] datas)
        {
            List<RibbonItem> items = new List<RibbonItem>();
            foreach (RibbonItemData data in datas)
            {
                items.Add(AddItem(data));
            }
            return items;
        }

        public void AddSeparator() { m_items.Add(new RibbonItem(null, RibbonItemType.Separator)); }
        public IList<RibbonItem> GetItems() { return m_items.FindAll(i => i.ItemType != RibbonItemType.Separator); }
        /// <summary>Stand-in only: every entry, separators included, in order.</summary>
        public IList<RibbonItem> GetAllItems() { return m_items.AsReadOnly(); }
    }
}
