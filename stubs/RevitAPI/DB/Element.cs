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
        OST_StructConnections = -2009000,
        OST_StructConnectionPlates = -2009016,
        OST_StructConnectionPlateTags = -2009056,
        OST_AssemblyTags = -2000267,
        OST_Assemblies = -2000266,
        OST_Materials = -2000700,
        OST_Views = -2000279,
        OST_TextNotes = -2000300,
        OST_Dimensions = -2000260,
        OST_Lines = -2000051,
        OST_AnalyticalMember = -2009657,
        OST_AnalyticalNodes = -2009645,
        OST_Floors = -2000032,
    }

    public class Category
    {
        internal Category(BuiltInCategory builtIn, string name) { Id = new ElementId(builtIn); Name = name; BuiltInCategory = builtIn; }
        public ElementId Id { get; private set; }
        public string Name { get; private set; }
        public BuiltInCategory BuiltInCategory { get; private set; }
        /// <summary>The parent category of a subcategory; null for the stand-in's categories, which are all top-level.</summary>
        public Category Parent { get { return null; } }
        public override bool Equals(object obj) { Category other = obj as Category; return other != null && other.Id == Id; }
        public override int GetHashCode() { return Id.GetHashCode(); }
        private static readonly Dictionary<BuiltInCategory, Category> s_categories = new Dictionary<BuiltInCategory, Category>();

        /// <summary>The category (one object per built-in category, as Revit keeps them).</summary>
        public static Category GetCategory(Document document, BuiltInCategory builtIn)
        {
            Category category;
            if (!s_categories.TryGetValue(builtIn, out category))
            {
                category = new Category(builtIn, builtIn.ToString().Replace("OST_", ""));
                s_categories.Add(builtIn, category);
            }
            return category;
        }
    }

    public class CategorySet : IEnumerable<Category>
    {
        private readonly List<Category> m_items = new List<Category>();
        public bool Insert(Category item) { if (m_items.Contains(item)) return false; m_items.Add(item); return true; }
        public bool Contains(Category item) { return m_items.Contains(item); }
        public IEnumerator<Category> GetEnumerator() { return m_items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return m_items.GetEnumerator(); }
    }

    public class ElementSet : IEnumerable<Element>
    {
        private readonly List<Element> m_items = new List<Element>();
        public IEnumerator<Element> GetEnumerator() { return m_items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return m_items.GetEnumerator(); }
    }

    public partial class Element : IDisposable
    {
        private Dictionary<Guid, Entity> m_entities = new Dictionary<Guid, Entity>();
        private List<Parameter> m_parameters = new List<Parameter>();
        private string m_name;
        private ElementId m_typeId = ElementId.InvalidElementId;
        private ElementId m_levelId = ElementId.InvalidElementId;

        protected Element(Document document)
        {
            Document = document;
            Id = ElementId.InvalidElementId;
            m_name = string.Empty;
        }

        public Document Document { get; private set; }
        public ElementId Id { get; internal set; }

        /// <summary>The name; a change to an element of the document is undone with its transaction.</summary>
        public virtual string Name
        {
            get { return m_name; }
            set
            {
                if (value == null) throw new ArgumentNullException("value");
                string old = m_name;
                if (IsValidObject) Document.RecordUndo(() => m_name = old);
                m_name = value;
            }
        }

        public Category Category { get; set; }
        public bool IsValidObject { get { return Document != null && Document.GetElement(Id) == this; } }

        /// <summary>The level the element belongs to, or InvalidElementId.</summary>
        public ElementId LevelId
        {
            get { return m_levelId; }
            internal set
            {
                ElementId old = m_levelId;
                if (IsValidObject) Document.RecordUndo(() => m_levelId = old);
                m_levelId = value ?? ElementId.InvalidElementId;
            }
        }

        /// <summary>Where the element stands (a point or a curve), or null.</summary>
        public Location Location { get; internal set; }

        /// <summary>The view an annotation belongs to, or InvalidElementId for a model element.</summary>
        public ElementId OwnerViewId { get; internal set; } = ElementId.InvalidElementId;

        /// <summary>The element can be hidden in the view: a model element or an annotation of that view.</summary>
        public bool CanBeHidden(View view)
        {
            if (view == null || view.Document != Document || this is View || this is ElementType) return false;
            return OwnerViewId == ElementId.InvalidElementId || OwnerViewId == view.Id;
        }

        /// <summary>The element is hidden in the view.</summary>
        public bool IsHidden(View view) { return view != null && view.IsElementHidden(Id); }

        /// <summary>The element's type (ElementType), or InvalidElementId.</summary>
        public ElementId GetTypeId() { return m_typeId; }

        /// <summary>The piece of the element's geometry a reference points at (a face), or null.</summary>
        public GeometryObject GetGeometryObjectFromReference(Reference reference)
        {
            return reference != null && reference.ElementId == Id ? reference.Target : null;
        }

        /// <summary>The element's geometry, or null when it has none.</summary>
        public GeometryElement get_Geometry(Options options)
        {
            IEnumerable<GeometryObject> objects = GetGeometryObjects(options);
            return objects == null ? null : new GeometryElement(objects, options != null && options.ComputeReferences ? Id : null);
        }

        /// <summary>Stand-in: the geometry objects an element kind has (solids, curves, or a
        /// GeometryInstance of its symbol); elements with geometry override this.</summary>
        internal virtual IEnumerable<GeometryObject> GetGeometryObjects(Options options) { return null; }

        /// <summary>The box around the element's geometry, or null when it has none.</summary>
        public BoundingBoxXYZ get_BoundingBox(View view) { return ComputeBoundingBox(view); }

        public virtual ElementId ChangeTypeId(ElementId typeId)
        {
            ElementType type = Document.GetElement(typeId) as ElementType;
            if (type == null) throw new ArgumentException("The id is not the id of an element type.", "typeId");
            SetTypeId(typeId);
            return Id;
        }

        /// <summary>Stand-in: sets the type with undo (ChangeTypeId and the creators use this).</summary>
        internal void SetTypeId(ElementId typeId)
        {
            ElementId old = m_typeId;
            if (IsValidObject) Document.RecordUndo(() => m_typeId = old);
            m_typeId = typeId ?? ElementId.InvalidElementId;
        }

        // ---- parameters

        /// <summary>Stand-in: what Revit updates when a parameter of the element has changed (nothing, unless the kind says).</summary>
        internal virtual void OnParameterChanged(Parameter parameter) { }

        /// <summary>Stand-in: gives the element a built-in parameter.</summary>
        internal Parameter AddParameter(BuiltInParameter builtIn, string name, StorageType storageType, object value, ForgeTypeId spec = null, bool isReadOnly = false)
        {
            Parameter parameter = new Parameter(this, new InternalDefinition(name, builtIn, spec), storageType, value, isReadOnly);
            m_parameters.Add(parameter);
            return parameter;
        }

        /// <summary>Stand-in: gives the element a parameter of the given definition (a bound shared or project parameter).</summary>
        internal Parameter AddParameter(Definition definition)
        {
            Parameter parameter = new Parameter(this, definition, SpecTypeId.StorageOf(definition.DataType), null, false);
            m_parameters.Add(parameter);
            if (IsValidObject) Document.RecordUndo(() => m_parameters.Remove(parameter));
            return parameter;
        }

        /// <summary>Stand-in: gives the element the parameters bound to its category and drops those no longer bound.</summary>
        private void SyncBoundParameters()
        {
            if (Document == null || Document.ParameterBindings == null) return;
            List<Definition> bound = new List<Definition>(Document.ParameterBindings.DefinitionsFor(this));
            m_parameters.RemoveAll(p => p.IsBound && !bound.Contains(p.Definition));
            foreach (Definition definition in bound)
            {
                if (m_parameters.Exists(p => p.Definition == definition)) continue;
                Parameter parameter = new Parameter(this, definition, SpecTypeId.StorageOf(definition.DataType), null, false);
                parameter.IsBound = true;
                m_parameters.Add(parameter);
            }
        }

        public Parameter get_Parameter(BuiltInParameter parameterId)
        {
            return m_parameters.Find(p => p.Definition is InternalDefinition d && d.BuiltInParameter == parameterId && parameterId != BuiltInParameter.INVALID);
        }

        public Parameter get_Parameter(Guid guid)
        {
            SyncBoundParameters();
            return m_parameters.Find(p => p.Definition is ExternalDefinition d && d.GUID == guid);
        }

        /// <summary>The first parameter with the name, or null.</summary>
        public Parameter LookupParameter(string name) { SyncBoundParameters(); return m_parameters.Find(p => p.Definition.Name == name); }

        public ParameterSet Parameters { get { SyncBoundParameters(); return new ParameterSet(m_parameters); } }

        /// <summary>The parameters by name (the first of each name).</summary>
        public ParameterMap ParametersMap { get { SyncBoundParameters(); return new ParameterMap(m_parameters); } }

        public IList<Parameter> GetOrderedParameters() { SyncBoundParameters(); return new List<Parameter>(m_parameters); }

        // ---- extensible storage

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

        private Action SnapshotEntities()
        {
            Dictionary<Guid, Entity> saved = new Dictionary<Guid, Entity>(m_entities);
            return () => { m_entities.Clear(); foreach (var pair in saved) m_entities.Add(pair.Key, pair.Value); };
        }

        /// <summary>Stand-in: a copy of the element, not yet in the document (ElementTransformUtils copies with this);
        /// null for the kinds of elements that cannot be copied.</summary>
        internal virtual Element CopyElement() { return null; }

        /// <summary>Stand-in: a member-by-member copy with its own parameters, entities and location.</summary>
        protected Element CloneElement()
        {
            Element copy = (Element)MemberwiseClone();
            copy.Id = ElementId.InvalidElementId;
            copy.m_entities = new Dictionary<Guid, Entity>();
            foreach (var pair in m_entities) copy.m_entities.Add(pair.Key, new Entity(pair.Value));
            copy.m_parameters = m_parameters.ConvertAll(p => p.CopyFor(copy));
            copy.Location = Location == null ? null : Location.CopyFor(copy);
            return copy;
        }

        /// <summary>Stand-in: moves the element by the transform (ElementTransformUtils calls this); false when the
        /// element has no placement to move.</summary>
        internal virtual bool TransformBy(Transform transform)
        {
            LocationPoint point = Location as LocationPoint;
            if (point != null)
            {
                point.Point = transform.OfPoint(point.Point);
                XYZ x = transform.OfVector(new XYZ(System.Math.Cos(point.Rotation), System.Math.Sin(point.Rotation), 0));
                point.Rotation = System.Math.Atan2(x.Y, x.X);
                return true;
            }
            LocationCurve curve = Location as LocationCurve;
            if (curve != null)
            {
                curve.Curve = curve.Curve.CreateTransformedCurve(transform);
                return true;
            }
            return false;
        }

        /// <summary>Stand-in: works out the element's box in the view: the box around its geometry,
        /// unless the kind of element (a tag ...) has its own.</summary>
        internal virtual BoundingBoxXYZ ComputeBoundingBox(View view)
        {
            GeometryElement geometry = get_Geometry(new Options());
            return geometry == null ? null : geometry.GetBoundingBox();
        }

        /// <summary>Stand-in: called when the document deletes the element; returns the ids of the elements that go with it.</summary>
        internal virtual IEnumerable<ElementId> GetDependentIds() { return new ElementId[0]; }

        public void Dispose() { }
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
