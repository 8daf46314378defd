// Plain stand-in for Autodesk Revit's API (RevitAPI): collectors that filter the document's elements.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class FilteredElementCollector : IEnumerable<Element>
    {
        private IEnumerable<Element> m_elements;

        public FilteredElementCollector(Document document)
        {
            m_elements = document.Elements.ToList();
        }

        public FilteredElementCollector(Document document, ICollection<ElementId> elementIds)
        {
            m_elements = elementIds.Select(document.GetElement).Where(e => e != null).ToList();
        }

        private FilteredElementCollector Where(Func<Element, bool> predicate)
        {
            m_elements = m_elements.Where(predicate).ToList();
            return this;
        }

        public FilteredElementCollector OfClass(Type type) { return Where(type.IsInstanceOfType); }
        public FilteredElementCollector OfCategory(BuiltInCategory category) { return Where(e => e.Category != null && e.Category.BuiltInCategory == category); }
        public FilteredElementCollector OfCategoryId(ElementId categoryId) { return Where(e => e.Category != null && e.Category.Id == categoryId); }
        public FilteredElementCollector Excluding(ICollection<ElementId> ids) { return Where(e => !ids.Contains(e.Id)); }

        public IList<Element> ToElements() { return m_elements.ToList(); }
        public ICollection<ElementId> ToElementIds() { return m_elements.Select(e => e.Id).ToList(); }
        public Element FirstElement() { return m_elements.FirstOrDefault(); }
        public ElementId FirstElementId() { Element e = FirstElement(); return e == null ? ElementId.InvalidElementId : e.Id; }
        public int GetElementCount() { return m_elements.Count(); }

        public IEnumerator<Element> GetEnumerator() { return m_elements.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}
