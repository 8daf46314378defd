// Plain stand-in for Autodesk Revit's API (RevitAPI): element ids, elements, categories and the
// in-memory document that holds them.
using System;
using System.Collections;
using System.Collections.Generic;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB.ExtensibleStorage;

namespace Autodesk.Revit.DB
{
    public class ElementId : IComparable<ElementId>, IEquatable<ElementId>
    {
        public static readonly ElementId InvalidElementId = new ElementId(-1L);
        public ElementId(long id) { Value = id; }
        public ElementId(int id) { Value = id; }
        public ElementId(BuiltInCategory category) { Value = (long)category; }
        public long Value { get; private set; }
        [Obsolete("Use Value")]
        public int IntegerValue { get { return (int)Value; } }
        public int CompareTo(ElementId other) { return Value.CompareTo(other.Value); }
        public bool Equals(ElementId other) { return !ReferenceEquals(other, null) && other.Value == Value; }
        public override bool Equals(object obj) { return Equals(obj as ElementId); }
        public override int GetHashCode() { return Value.GetHashCode(); }
        public override string ToString() { return Value.ToString(); }
        public static bool operator ==(ElementId a, ElementId b) { return ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b); }
        public static bool operator !=(ElementId a, ElementId b) { return !(a == b); }
    }

    public enum BuiltInCategory
    {
        INVALID = -1,
        OST_StructuralColumns = -2001330,
        OST_StructuralFraming = -2001320,
        OST_StructuralFoundation = -2001300,
        OST_GenericModel = -2000151,
        OST_Levels = -2000240,
        OST_Grids = -2000220,
    }

    public class Category
    {
        internal Category(BuiltInCategory builtIn, string name) { Id = new ElementId(builtIn); Name = name; BuiltInCategory = builtIn; }
        public ElementId Id { get; private set; }
        public string Name { get; private set; }
        public BuiltInCategory BuiltInCategory { get; private set; }
        public static Category GetCategory(Document document, BuiltInCategory builtIn) { return new Category(builtIn, builtIn.ToString().Replace("OST_", "")); }
    }

    public class CategorySet : IEnumerable<Category>
    {
        private readonly List<Category> m_items = new List<Category>();
        public int Size { get { return m_items.Count; } }
        public bool IsEmpty { get { return m_items.Count == 0; } }
        public bool Insert(Category item) { if (m_items.Contains(item)) return false; m_items.Add(item); return true; }
        public IEnumerator<Category> GetEnumerator() { return m_items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return m_items.GetEnumerator(); }
    }

    public class ElementSet : IEnumerable<Element>
    {
        private readonly List<Element> m_items = new List<Element>();
        public int Size { get { return m_items.Count; } }
        public bool IsEmpty { get { return m_items.Count == 0; } }
        public bool Insert(Element item) { if (m_items.Contains(item)) return false; m_items.Add(item); return true; }
        public void Clear() { m_items.Clear(); }
        public IEnumerator<Element> GetEnumerator() { return m_items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return m_items.GetEnumerator(); }
    }

    public class Element : IDisposable
    {
        private readonly Dictionary<Guid, Entity> m_entities = new Dictionary<Guid, Entity>();

        protected Element(Document document)
        {
            Document = document;
            Id = ElementId.InvalidElementId;
            Name = string.Empty;
        }

        public Document Document { get; private set; }
        public ElementId Id { get; internal set; }
        public virtual string Name { get; set; }
        public Category Category { get; set; }
        public bool IsValidObject { get { return Document != null && Document.GetElement(Id) == this; } }

        public Entity GetEntity(Schema schema)
        {
            Entity entity;
            return m_entities.TryGetValue(schema.GUID, out entity) ? new Entity(entity) : new Entity();
        }

        public void SetEntity(Entity entity)
        {
            Document.RecordUndo(SnapshotEntities());
            m_entities[entity.Schema.GUID] = new Entity(entity);
        }

        public bool DeleteEntity(Schema schema)
        {
            Document.RecordUndo(SnapshotEntities());
            return m_entities.Remove(schema.GUID);
        }

        public IList<Guid> GetEntitySchemaGuids() { return new List<Guid>(m_entities.Keys); }

        private Action SnapshotEntities()
        {
            Dictionary<Guid, Entity> saved = new Dictionary<Guid, Entity>(m_entities);
            return () => { m_entities.Clear(); foreach (var pair in saved) m_entities.Add(pair.Key, pair.Value); };
        }

        public void Dispose() { }
    }

    public class View : Element
    {
        public View(Document document, string name) : base(document) { Name = name; }
    }

    public class DataStorage : Element
    {
        private DataStorage(Document document) : base(document) { }

        public static DataStorage Create(Document document)
        {
            DataStorage storage = new DataStorage(document);
            document.AddElement(storage);
            return storage;
        }
    }
}
