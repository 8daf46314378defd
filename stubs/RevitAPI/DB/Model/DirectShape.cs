// Plain stand-in for Autodesk Revit's API (RevitAPI): DirectShape elements, their types and the
// document's DirectShapeLibrary. A DirectShape keeps the geometry it is given (or its type's,
// placed by its transform); the library, as in Revit, is a session registry of the document that
// transactions do not undo.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Autodesk.Revit.DB
{
    public class DirectShape : Element
    {
        /// <summary>Stand-in: undo of SetShape.</summary>
        internal void RestoreShape(List<GeometryObject> shape) { m_shape = shape; }

        private List<GeometryObject> m_shape = new List<GeometryObject>();
        private Transform m_placement;
        private string m_applicationId = string.Empty;
        private string m_applicationDataId = string.Empty;

        private DirectShape(Document document, Category category) : base(document)
        {
            Category = category;
            Name = category.Name;
            AddParameter(BuiltInParameter.ALL_MODEL_MARK, "マーク", StorageType.String, string.Empty);
        }

        private static Category CheckCategory(Document document, ElementId categoryId)
        {
            if (!IsValidCategoryId(categoryId, document)) throw new ArgumentException("The category cannot hold DirectShapes.", "categoryId");
            return Category.GetCategory(document, (BuiltInCategory)categoryId.Value);
        }

        /// <summary>Model categories can hold DirectShapes; annotation, datum and view categories cannot.</summary>
        public static bool IsValidCategoryId(ElementId categoryId, Document document)
        {
            // The document argument is ignored here, and only the categories listed below are
            // refused. Any other defined BuiltInCategory passes, including annotation and tag
            // categories not in the list. Revit refuses those, because only model categories can
            // hold DirectShapes.
            if (categoryId == null || !Enum.IsDefined(typeof(BuiltInCategory), (int)categoryId.Value)) return false;
            switch ((BuiltInCategory)categoryId.Value)
            {
                case BuiltInCategory.INVALID:
                case BuiltInCategory.OST_Levels:
                case BuiltInCategory.OST_Grids:
                case BuiltInCategory.OST_Views:
                case BuiltInCategory.OST_TextNotes:
                case BuiltInCategory.OST_Dimensions:
                case BuiltInCategory.OST_AssemblyTags:
                case BuiltInCategory.OST_StructConnectionPlateTags:
                case BuiltInCategory.OST_Materials:
                case BuiltInCategory.OST_Assemblies:
                    return false;
                default:
                    return true;
            }
        }

        public static DirectShape CreateElement(Document document, ElementId categoryId)
        {
            Category category = CheckCategory(document, categoryId);
            document.RequireTransaction();
            return document.AddElement(new DirectShape(document, category));
        }

        /// <summary>An instance of a DirectShapeType: the type's geometry placed by the transform.</summary>
        public static DirectShape CreateElementInstance(Document document, ElementId typeId, ElementId categoryId, string definitionId, Transform trf)
        {
            if (!(document.GetElement(typeId) is DirectShapeType)) throw new ArgumentException("The id is not the id of a DirectShapeType.", "typeId");
            if (trf == null) throw new ArgumentNullException("trf");
            Category category = CheckCategory(document, categoryId);
            document.RequireTransaction();
            DirectShape shape = new DirectShape(document, category);
            shape.m_placement = new Transform(trf);
            shape.SetTypeId(typeId);
            shape.Name = string.IsNullOrEmpty(definitionId) ? category.Name : definitionId;
            return document.AddElement(shape);
        }

        /// <summary>The geometry of a library definition placed by the transform (empty when the library has no such definition).</summary>
        public static IList<GeometryObject> CreateGeometryInstance(Document document, string definitionId, Transform trf)
        {
            DirectShapeLibrary library = DirectShapeLibrary.GetDirectShapeLibrary(document);
            IList<GeometryObject> definition = library.FindDefinition(definitionId);
            if (definition == null || definition.Count == 0)
            {
                ElementId typeId = library.FindDefinitionType(definitionId);
                DirectShapeType type = document.GetElement(typeId) as DirectShapeType;
                definition = type == null ? new List<GeometryObject>() : type.Shape;
            }
            return definition.Select(g => g.TransformedBy(trf)).ToList();
        }

        public string ApplicationId
        {
            get { return m_applicationId; }
            set { string old = m_applicationId; Document.RecordUndo(() => m_applicationId = old); m_applicationId = value ?? string.Empty; }
        }

        public string ApplicationDataId
        {
            get { return m_applicationDataId; }
            set { string old = m_applicationDataId; Document.RecordUndo(() => m_applicationDataId = old); m_applicationDataId = value ?? string.Empty; }
        }

        /// <summary>Sets the element's geometry (solids, curves, points, meshes, geometry instances).</summary>
        public void SetShape(IList<GeometryObject> shape)
        {
            m_shape = DirectShapeType.CheckShape(Document, this, shape, m_shape);
        }

        public new void SetTypeId(ElementId typeId)
        {
            if (!(Document.GetElement(typeId) is DirectShapeType)) throw new ArgumentException("The id is not the id of a DirectShapeType.", "typeId");
            base.SetTypeId(typeId);
        }

        internal override Element CopyElement() { return CloneElement(); }

        internal override bool TransformBy(Transform transform)
        {
            List<GeometryObject> shape = m_shape;
            Transform placement = m_placement;
            Document.RecordUndo(() => { m_shape = shape; m_placement = placement; });
            m_shape = m_shape.Select(g => g.TransformedBy(transform)).ToList();
            if (m_placement != null) m_placement = transform.Multiply(m_placement);
            return true;
        }

        internal override IEnumerable<GeometryObject> GetGeometryObjects(Options options)
        {
            List<GeometryObject> all = new List<GeometryObject>(m_shape);
            DirectShapeType type = Document.GetElement(GetTypeId()) as DirectShapeType;
            if (type != null && m_placement != null)
            {
                // As in Revit, an instance of a type hands out the type's geometry as one instance.
                all.Add(new GeometryInstance(new GeometryElement(type.Shape), m_placement));
            }
            return all.Count == 0 ? null : all;
        }
    }

    public class DirectShapeType : ElementType
    {
        private List<GeometryObject> m_shape = new List<GeometryObject>();

        private DirectShapeType(Document document) : base(document) { }

        public static DirectShapeType Create(Document document, string name, ElementId categoryId)
        {
            if (string.IsNullOrEmpty(name)) throw new ArgumentException("The name is empty.", "name");
            if (!DirectShape.IsValidCategoryId(categoryId, document)) throw new ArgumentException("The category cannot hold DirectShapes.", "categoryId");
            document.RequireTransaction();
            DirectShapeType type = new DirectShapeType(document);
            type.Name = name;
            type.Category = Category.GetCategory(document, (BuiltInCategory)categoryId.Value);
            return document.AddElement(type);
        }

        internal IList<GeometryObject> Shape { get { return m_shape.AsReadOnly(); } }

        public void SetShape(IList<GeometryObject> shape)
        {
            m_shape = CheckShape(Document, this, shape, m_shape);
        }

        internal override ElementType MakeCopy()
        {
            DirectShapeType copy = new DirectShapeType(Document);
            copy.m_shape = new List<GeometryObject>(m_shape);
            return copy;
        }

        internal override IEnumerable<GeometryObject> GetGeometryObjects(Options options) { return m_shape.Count == 0 ? null : m_shape; }

        /// <summary>Stand-in: checks a shape and records how to undo setting it.</summary>
        internal static List<GeometryObject> CheckShape(Document document, Element owner, IList<GeometryObject> shape, List<GeometryObject> old)
        {
            // This stub refuses only a null list, null entries, faces and edges. Revit's SetShape
            // also rejects geometry that fails its own shape validation for the element.
            if (shape == null) throw new ArgumentNullException("shape");
            if (shape.Any(g => g == null)) throw new ArgumentException("The shape holds a null geometry object.", "shape");
            if (shape.Any(g => g is Face || g is Edge)) throw new ArgumentException("Faces and edges are not valid DirectShape geometry.", "shape");
            document.RecordUndo(() =>
            {
                if (owner is DirectShape ds) ds.RestoreShape(old);
                else if (owner is DirectShapeType t) t.m_shape = old;
            });
            return new List<GeometryObject>(shape);
        }
    }

    /// <summary>The document's registry of shape definitions and types, by name.</summary>
    public class DirectShapeLibrary
    {
        private static readonly ConditionalWeakTable<Document, DirectShapeLibrary> s_libraries = new ConditionalWeakTable<Document, DirectShapeLibrary>();
        private readonly Dictionary<string, List<GeometryObject>> m_definitions = new Dictionary<string, List<GeometryObject>>();
        private readonly Dictionary<string, ElementId> m_types = new Dictionary<string, ElementId>();
        private readonly Document m_document;

        private DirectShapeLibrary(Document document) { m_document = document; }

        public static DirectShapeLibrary GetDirectShapeLibrary(Document document)
        {
            return s_libraries.GetValue(document, d => new DirectShapeLibrary(d));
        }

        public void AddDefinition(string id, GeometryObject geometryObject)
        {
            if (geometryObject == null) throw new ArgumentNullException("geometryObject");
            AddDefinition(id, new List<GeometryObject> { geometryObject });
        }

        public void AddDefinition(string id, IList<GeometryObject> geometryObjects)
        {
            if (string.IsNullOrEmpty(id)) throw new ArgumentException("The id is empty.", "id");
            if (geometryObjects == null) throw new ArgumentNullException("geometryObjects");
            m_definitions[id] = new List<GeometryObject>(geometryObjects);
        }

        public void AddDefinitionType(string id, ElementId typeId)
        {
            if (string.IsNullOrEmpty(id)) throw new ArgumentException("The id is empty.", "id");
            if (!(m_document.GetElement(typeId) is DirectShapeType)) throw new ArgumentException("The id is not the id of a DirectShapeType.", "typeId");
            m_types[id] = typeId;
        }

        public IList<GeometryObject> FindDefinition(string id)
        {
            List<GeometryObject> definition;
            return id != null && m_definitions.TryGetValue(id, out definition) ? new List<GeometryObject>(definition) : new List<GeometryObject>();
        }

        /// <summary>The type registered under the id, or InvalidElementId (also when the type has been deleted).</summary>
        public ElementId FindDefinitionType(string id)
        {
            ElementId typeId;
            return id != null && m_types.TryGetValue(id, out typeId) && m_document.GetElement(typeId) is DirectShapeType ? typeId : ElementId.InvalidElementId;
        }

        public void Reset()
        {
            m_definitions.Clear();
            m_types.Clear();
        }
    }
}
