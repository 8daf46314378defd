// Plain stand-in for Autodesk Revit's API (RevitAPI): views and view family types. A view keeps its
// scale, its hidden elements and its type; names are unique among views of one kind.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public enum ViewType
    {
        Undefined = 0, FloorPlan = 1, CeilingPlan = 2, Elevation = 3, ThreeD = 4, Schedule = 5, DrawingSheet = 6,
        ProjectBrowser = 7, Report = 8, DraftingView = 10, Legend = 11, SystemBrowser = 12, EngineeringPlan = 115,
        AreaPlan = 116, Section = 117, Detail = 118, CostReport = 119, LoadsReport = 120, PresureLossReport = 121,
        ColumnSchedule = 122, PanelSchedule = 123, Walkthrough = 124, Rendering = 125, Internal = 214,
    }

    public enum ViewFamily
    {
        Invalid = 0, ThreeDimensional = 1, Walkthrough = 2, ImageView = 3, Schedule = 4, CostReport = 5, LoadsReport = 6,
        PressureLossReport = 7, PanelSchedule = 8, GraphicalColumnSchedule = 9, StructuralPlan = 10, Elevation = 11,
        Section = 12, Detail = 13, CeilingPlan = 14, FloorPlan = 15, AreaPlan = 16, Legend = 17, Drafting = 18,
        SystemsAnalysisReport = 19,
    }

    public enum ViewDetailLevel { Undefined = 0, Coarse = 1, Medium = 2, Fine = 3 }

    public partial class View : Element
    {
        private int m_scale = 100;
        private readonly HashSet<ElementId> m_hidden = new HashSet<ElementId>();
        private readonly HashSet<ElementId> m_temporaryHidden = new HashSet<ElementId>();

        internal View(Document document, string name, ViewType viewType, ElementId typeId) : base(document)
        {
            Category = Category.GetCategory(document, BuiltInCategory.OST_Views);
            ViewType = viewType;
            base.Name = name;
            SetTypeId(typeId);
            if (viewType == ViewType.ThreeD)
            {
                // Revit's default 3D view: seen from the south-east, above.
                SetOrientation(XYZ.Zero, new XYZ(1, 1, 0), new XYZ(-1, 1, 2), new XYZ(1, -1, 1));
            }
        }

        public ViewType ViewType { get; private set; }
        /// <summary>
        /// Fixed at false here, and only View3D overrides it, so a plan or drafting view in this
        /// stub is never a template, unlike Revit, where view templates of those kinds exist and
        /// report true.
        /// </summary>
        public virtual bool IsTemplate { get { return false; } }

        /// <summary>The scale's denominator (100 for 1:100).</summary>
        public int Scale
        {
            get { return m_scale; }
            set
            {
                // Only zero and negative scales are refused in this stub; Revit also rejects
                // scales above 24000.
                if (value <= 0) throw new ArgumentOutOfRangeException("value", "The scale must be positive.");
                int old = m_scale;
                Document.RecordUndo(() => m_scale = old);
                m_scale = value;
            }
        }

        public override string Name
        {
            get { return base.Name; }
            set
            {
                if (IsValidObject && Document.Elements.OfType<View>().Any(v => v != this && v.ViewType == ViewType && v.Name == value))
                {
                    throw new ArgumentException("Name must be unique.", "value");
                }
                base.Name = value;
            }
        }

        /// <summary>Stand-in: a name for a new view that no view of its kind has.</summary>
        internal static string UniqueName(Document document, ViewType viewType, string stem)
        {
            int n = 1;
            while (document.Elements.OfType<View>().Any(v => v.ViewType == viewType && v.Name == stem + " " + n)) n++;
            return stem + " " + n;
        }

        public void HideElements(ICollection<ElementId> elementIds)
        {
            ChangeHidden(m_hidden, elementIds, true);
        }

        public void UnhideElements(ICollection<ElementId> elementIds)
        {
            ChangeHidden(m_hidden, elementIds, false);
        }

        /// <summary>Hides for the temporary hide/isolate mode: not saved, and not undone.</summary>
        public void HideElementsTemporary(ICollection<ElementId> elementIds)
        {
            foreach (ElementId id in elementIds) m_temporaryHidden.Add(id);
        }

        private void ChangeHidden(HashSet<ElementId> set, ICollection<ElementId> elementIds, bool hide)
        {
            foreach (ElementId id in elementIds)
            {
                Element element = Document.GetElement(id);
                if (hide && (element == null || !element.CanBeHidden(this))) throw new ArgumentException("An element cannot be hidden in this view.", "elementIds");
            }
            HashSet<ElementId> saved = new HashSet<ElementId>(set);
            Document.RecordUndo(() => { set.Clear(); set.UnionWith(saved); });
            foreach (ElementId id in elementIds)
            {
                if (hide) set.Add(id); else set.Remove(id);
            }
        }

        /// <summary>Stand-in for Element.IsHidden(View): the element is hidden in this view (for good or for now).</summary>
        internal bool IsElementHidden(ElementId id) { return m_hidden.Contains(id) || m_temporaryHidden.Contains(id); }
    }

    public partial class View
    {
        private XYZ m_origin = XYZ.Zero;
        private XYZ m_right = XYZ.BasisX;
        private XYZ m_up = XYZ.BasisY;
        private XYZ m_viewDirection = XYZ.BasisZ;

        /// <summary>Stand-in: sets the orientation (the creators call this).</summary>
        internal void SetOrientation(XYZ origin, XYZ right, XYZ up, XYZ viewDirection)
        {
            m_origin = origin; m_right = right.Normalize(); m_up = up.Normalize(); m_viewDirection = viewDirection.Normalize();
        }

        public XYZ Origin { get { return m_origin; } }
        public XYZ RightDirection { get { return m_right; } }
        public XYZ UpDirection { get { return m_up; } }
        /// <summary>The direction towards the viewer.</summary>
        public XYZ ViewDirection { get { return m_viewDirection; } }
    }

    public class View3D : View
    {
        private readonly bool m_isTemplate;

        internal View3D(Document document, string name, ElementId typeId, bool isTemplate) : base(document, name, ViewType.ThreeD, typeId)
        {
            m_isTemplate = isTemplate;
        }

        public override bool IsTemplate { get { return m_isTemplate; } }

    }

    public class ViewPlan : View
    {
        internal ViewPlan(Document document, string name, ViewType viewType, ElementId typeId, Level level) : base(document, name, viewType, typeId)
        {
            GenLevel = level;
            LevelId = level == null ? ElementId.InvalidElementId : level.Id;
        }

        public Level GenLevel { get; private set; }

        public static ViewPlan Create(Document document, ElementId viewFamilyTypeId, ElementId levelId)
        {
            ViewFamilyType type = document.GetElement(viewFamilyTypeId) as ViewFamilyType;
            if (type == null || (type.ViewFamily != ViewFamily.FloorPlan && type.ViewFamily != ViewFamily.StructuralPlan && type.ViewFamily != ViewFamily.CeilingPlan))
            {
                throw new ArgumentException("The type is not a plan view family type.", "viewFamilyTypeId");
            }
            Level level = document.GetElement(levelId) as Level;
            if (level == null) throw new ArgumentException("The id is not the id of a level.", "levelId");
            ViewType viewType = type.ViewFamily == ViewFamily.StructuralPlan ? ViewType.EngineeringPlan : type.ViewFamily == ViewFamily.CeilingPlan ? ViewType.CeilingPlan : ViewType.FloorPlan;
            string name = document.Elements.OfType<View>().Any(v => v.ViewType == viewType && v.Name == level.Name) ? View.UniqueName(document, viewType, level.Name) : level.Name;
            return document.AddElement(new ViewPlan(document, name, viewType, viewFamilyTypeId, level));
        }

        internal override IEnumerable<ElementId> GetDependentIds() { return new ElementId[0]; }
    }

    public class ViewDrafting : View
    {
        private ViewDrafting(Document document, string name, ElementId typeId) : base(document, name, ViewType.DraftingView, typeId) { }

        public static ViewDrafting Create(Document document, ElementId viewFamilyTypeId)
        {
            ViewFamilyType.Require(document, viewFamilyTypeId, ViewFamily.Drafting);
            return document.AddElement(new ViewDrafting(document, View.UniqueName(document, ViewType.DraftingView, "製図ビュー"), viewFamilyTypeId));
        }
    }

    /// <summary>A type of views of one view family.</summary>
    public class ViewFamilyType : ElementType
    {
        private ViewFamilyType(Document document, ViewFamily viewFamily) : base(document)
        {
            ViewFamily = viewFamily;
        }

        public ViewFamily ViewFamily { get; private set; }

        internal override ElementType MakeCopy() { return new ViewFamilyType(Document, ViewFamily); }

        internal override IEnumerable<ElementType> Siblings()
        {
            return Document.Elements.OfType<ViewFamilyType>().Where(t => t.ViewFamily == ViewFamily);
        }

        /// <summary>Stand-in: the type Revit's default template gives a view family.</summary>
        internal static ViewFamilyType CreateDefault(Document document, ViewFamily viewFamily)
        {
            ViewFamilyType type = new ViewFamilyType(document, viewFamily);
            type.Name = DefaultName(viewFamily);
            return document.AddElement(type);
        }

        private static string DefaultName(ViewFamily viewFamily)
        {
            switch (viewFamily)
            {
                case ViewFamily.ThreeDimensional: return "3D ビュー";
                case ViewFamily.FloorPlan: return "平面図";
                case ViewFamily.StructuralPlan: return "構造伏図";
                case ViewFamily.CeilingPlan: return "天井伏図";
                case ViewFamily.Section: return "断面図";
                case ViewFamily.Elevation: return "立面図";
                case ViewFamily.Drafting: return "製図ビュー";
                default: return viewFamily.ToString();
            }
        }

        internal static ViewFamilyType Find(Document document, ViewFamily viewFamily)
        {
            return document.Elements.OfType<ViewFamilyType>().FirstOrDefault(t => t.ViewFamily == viewFamily);
        }

        internal static ViewFamilyType Require(Document document, ElementId typeId, ViewFamily viewFamily)
        {
            ViewFamilyType type = document.GetElement(typeId) as ViewFamilyType;
            if (type == null || type.ViewFamily != viewFamily) throw new ArgumentException("The id is not the id of a " + viewFamily + " view family type.", "viewFamilyTypeId");
            return type;
        }
    }
}
