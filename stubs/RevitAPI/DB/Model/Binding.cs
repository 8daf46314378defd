// Plain stand-in for Autodesk Revit's API (RevitAPI): bindings of shared and project parameters to
// categories. An element of a bound category has the parameter (instance bindings for instances,
// type bindings for types); the binding is undone with its transaction.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public abstract class Binding
    {
        protected Binding(CategorySet categories) { Categories = categories ?? new CategorySet(); }
        public CategorySet Categories { get; set; }
    }

    public abstract class ElementBinding : Binding
    {
        protected ElementBinding(CategorySet categories) : base(categories) { }
    }

    public class InstanceBinding : ElementBinding
    {
        public InstanceBinding() : base(new CategorySet()) { }
        public InstanceBinding(CategorySet categories) : base(categories) { }
    }

    public class TypeBinding : ElementBinding
    {
        public TypeBinding(CategorySet categories) : base(categories) { }
    }

    /// <summary>The document's parameter bindings, by definition.</summary>
    public class BindingMap : IEnumerable<Binding>
    {
        private readonly Document m_document;
        private readonly List<KeyValuePair<Definition, Binding>> m_items = new List<KeyValuePair<Definition, Binding>>();

        internal BindingMap(Document document) { m_document = document; }

        private int IndexOf(Definition key)
        {
            ExternalDefinition external = key as ExternalDefinition;
            return m_items.FindIndex(p => external != null && p.Key is ExternalDefinition e ? e.GUID == external.GUID : p.Key.Name == key.Name);
        }

        public bool Contains(Definition key) { return IndexOf(key) >= 0; }

        [System.Runtime.CompilerServices.IndexerName("Items")]
        public Binding this[Definition key] { get { int i = IndexOf(key); return i < 0 ? null : m_items[i].Value; } }
        public Binding get_Item(Definition key) { return this[key]; }

        /// <summary>Binds the definition; false when it is bound already.</summary>
        public bool Insert(Definition key, Binding item)
        {
            if (key == null || item == null) throw new ArgumentNullException(key == null ? "key" : "item");
            if (Contains(key)) return false;
            Set(key, item);
            return true;
        }

        /// <summary>
        /// groupId is ignored in this stub, while in Revit it sets the group that the bound
        /// parameter is listed under in an element's properties.
        /// </summary>
        public bool Insert(Definition key, Binding item, ForgeTypeId groupId) { return Insert(key, item); }

        /// <summary>Replaces the binding of a bound definition; false when it is not bound.</summary>
        public bool ReInsert(Definition key, Binding item)
        {
            if (!Contains(key)) return false;
            Set(key, item);
            return true;
        }

        /// <summary>
        /// As with Insert, groupId is ignored here, while Revit applies it as the parameter's
        /// group.
        /// </summary>
        public bool ReInsert(Definition key, Binding item, ForgeTypeId groupId) { return ReInsert(key, item); }

        private void Set(Definition key, Binding item)
        {
            List<KeyValuePair<Definition, Binding>> saved = new List<KeyValuePair<Definition, Binding>>(m_items);
            m_document.RecordUndo(() => { m_items.Clear(); m_items.AddRange(saved); });
            int i = IndexOf(key);
            if (i >= 0) m_items[i] = new KeyValuePair<Definition, Binding>(m_items[i].Key, item);
            else m_items.Add(new KeyValuePair<Definition, Binding>(key, item));
        }

        /// <summary>Stand-in: the definitions bound to the element's category for its kind (instance or type).</summary>
        internal IEnumerable<Definition> DefinitionsFor(Element element)
        {
            if (element.Category == null) return new Definition[0];
            bool isType = element is ElementType;
            return m_items.Where(p => (isType ? p.Value is TypeBinding : p.Value is InstanceBinding)
                                      && p.Value.Categories.Any(c => c.Id == element.Category.Id))
                          .Select(p => p.Key).ToList();
        }

        public IEnumerator<Binding> GetEnumerator() { return m_items.Select(p => p.Value).GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

        public DefinitionBindingMapIterator ForwardIterator() { return new DefinitionBindingMapIterator(m_items); }
    }

    public class DefinitionBindingMapIterator
    {
        private readonly List<KeyValuePair<Definition, Binding>> m_items;
        private int m_index = -1;
        internal DefinitionBindingMapIterator(List<KeyValuePair<Definition, Binding>> items) { m_items = new List<KeyValuePair<Definition, Binding>>(items); }
        public bool MoveNext() { m_index++; return m_index < m_items.Count; }
        public Definition Key { get { return m_items[m_index].Key; } }
        public object Current { get { return m_items[m_index].Value; } }
    }
}
