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
            // A collector with no filter applied can be iterated or listed in this stub. Revit
            // throws an InvalidOperationException when a collector without any filter is used that
            // way.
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
        public FilteredElementCollector Excluding(ICollection<ElementId> ids) { return Where(e => !ids.Contains(e.Id)); }

        public IList<Element> ToElements() { return m_elements.ToList(); }
        public ICollection<ElementId> ToElementIds() { return m_elements.Select(e => e.Id).ToList(); }
        public Element FirstElement() { return m_elements.FirstOrDefault(); }
        public int GetElementCount() { return m_elements.Count(); }

        public FilteredElementCollector WherePasses(ElementFilter filter) { return Where(filter.PassesFilter); }
        public FilteredElementCollector WhereElementIsNotElementType() { return Where(e => !(e is ElementType)); }

        /// <summary>An iterator over the elements that pass the filters.</summary>
        public FilteredElementIterator GetElementIterator() { return new FilteredElementIterator(m_elements.ToList()); }

        public IEnumerator<Element> GetEnumerator() { return m_elements.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class FilteredElementIterator : IEnumerator<Element>
    {
        private readonly List<Element> m_elements;
        private int m_index = -1;

        internal FilteredElementIterator(List<Element> elements) { m_elements = elements; }

        public Element Current
        {
            get
            {
                if (m_index < 0 || m_index >= m_elements.Count) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The iterator is not on an element.");
                return m_elements[m_index];
            }
        }

        object IEnumerator.Current { get { return Current; } }
        public bool MoveNext() { if (m_index < m_elements.Count) m_index++; return m_index < m_elements.Count; }
        public void Reset() { m_index = -1; }
        public void Dispose() { }
    }
}
