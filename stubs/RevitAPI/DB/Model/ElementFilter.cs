// Plain stand-in for Autodesk Revit's API (RevitAPI): element filters that collectors pass elements
// through (by class, by category, and their logical combinations).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public abstract class ElementFilter
    {
        protected ElementFilter(bool inverted) { Inverted = inverted; }
        public bool Inverted { get; private set; }

        /// <summary>The element passes the filter.</summary>
        public bool PassesFilter(Element element) { return Matches(element) != Inverted; }

        internal abstract bool Matches(Element element);
    }

    public class ElementClassFilter : ElementFilter
    {
        private readonly Type m_type;
        public ElementClassFilter(Type type) : this(type, false) { }
        public ElementClassFilter(Type type, bool inverted) : base(inverted)
        {
            if (type == null || !typeof(Element).IsAssignableFrom(type)) throw new ArgumentException("The type is not an element class.", "type");
            m_type = type;
        }
        internal override bool Matches(Element element) { return m_type.IsInstanceOfType(element); }
    }

    public class ElementCategoryFilter : ElementFilter
    {
        private readonly ElementId m_categoryId;
        public ElementCategoryFilter(BuiltInCategory category) : this(new ElementId(category), false) { }
        public ElementCategoryFilter(ElementId categoryId, bool inverted) : base(inverted) { m_categoryId = categoryId; }
        internal override bool Matches(Element element) { return element.Category != null && element.Category.Id == m_categoryId; }
    }

    public class LogicalOrFilter : ElementFilter
    {
        private readonly List<ElementFilter> m_filters;
        public LogicalOrFilter(IList<ElementFilter> filters) : base(false)
        {
            if (filters == null || filters.Count == 0) throw new ArgumentException("No filters.", "filters");
            m_filters = new List<ElementFilter>(filters);
        }
        internal override bool Matches(Element element) { return m_filters.Any(f => f.PassesFilter(element)); }
    }

    /// <summary>
    /// This stub has only appending and enumeration. Revit's ElementArray also has Size, IsEmpty,
    /// indexed access, Insert and Clear.
    /// </summary>
    public class ElementArray : System.Collections.IEnumerable
    {
        private readonly List<Element> m_items = new List<Element>();
        public void Append(Element element) { m_items.Add(element); }
        public System.Collections.IEnumerator GetEnumerator() { return m_items.GetEnumerator(); }
    }

    /// <summary>A floor: a structural floor carries the analytical-model switch.</summary>
    public class Floor : Element
    {
        private readonly List<CurveLoop> m_profile;

        private Floor(Document document, IList<CurveLoop> profile) : base(document)
        {
            m_profile = new List<CurveLoop>(profile);
            Category = Category.GetCategory(document, BuiltInCategory.OST_Floors);
            Name = "床";
            AddParameter(BuiltInParameter.STRUCTURAL_ANALYTICAL_MODEL, "解析モデルを有効化", StorageType.Integer, 1);
        }

        public static Floor Create(Document document, IList<CurveLoop> profile, ElementId floorTypeId, ElementId levelId)
        {
            if (profile == null || profile.Count == 0) throw new ArgumentException("The profile is empty.", "profile");
            Level level = document.GetElement(levelId) as Level;
            if (level == null) throw new ArgumentException("The id is not the id of a level.", "levelId");
            document.RequireTransaction();
            Floor floor = new Floor(document, profile);
            floor.LevelId = levelId;
            // A floor type id that is not an element type is silently ignored here. Revit throws
            // ArgumentException for an id that is not a floor type.
            if (document.GetElement(floorTypeId) is ElementType) floor.SetTypeId(floorTypeId);
            return document.AddElement(floor);
        }
    }
}
