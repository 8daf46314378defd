// Plain stand-in for Autodesk Revit's API (RevitAPI): the creation objects of a document
// (Document.Create) and of the application (Application.Create), and the elements they make that
// have no creator of their own (dimensions, sketch planes, model curves).
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

namespace Autodesk.Revit.DB
{
    public partial class Document
    {
        private Autodesk.Revit.Creation.Document m_create;

        /// <summary>Makes elements that have no creator of their own.</summary>
        public Autodesk.Revit.Creation.Document Create
        {
            get { return m_create ?? (m_create = new Autodesk.Revit.Creation.Document(this)); }
        }
    }

    public class ReferenceArray : System.Collections.IEnumerable
    {
        private readonly List<Reference> m_items = new List<Reference>();
        public void Append(Reference reference) { m_items.Add(reference); }
        public System.Collections.IEnumerator GetEnumerator() { return m_items.GetEnumerator(); }
    }

    /// <summary>A dimension (or an alignment, a locked dimension of zero) between references in a view.</summary>
    public class Dimension : Element
    {
        internal Dimension(Document document, View view, ReferenceArray references, bool isAlignment) : base(document)
        {
            Category = Category.GetCategory(document, BuiltInCategory.OST_Dimensions);
            OwnerViewId = view.Id;
            View = view;
            References = references;
            IsAlignment = isAlignment;
            Name = isAlignment ? "位置合わせ" : "寸法";
        }

        public View View { get; private set; }
        public ReferenceArray References { get; private set; }
        /// <summary>Stand-in: the dimension is an alignment (locked at zero).</summary>
        internal bool IsAlignment { get; private set; }
    }

    public class SketchPlane : Element
    {
        private SketchPlane(Document document, Plane plane) : base(document) { m_plane = plane; Name = "作業面"; }
        private readonly Plane m_plane;

        public static SketchPlane Create(Document document, Plane plane)
        {
            if (plane == null) throw new ArgumentNullException("plane");
            document.RequireTransaction();
            return document.AddElement(new SketchPlane(document, plane));
        }

        public Plane GetPlane() { return m_plane; }
    }

    /// <summary>A model line or arc drawn on a sketch plane.</summary>
    public class ModelCurve : Element
    {
        internal ModelCurve(Document document, Curve curve, SketchPlane sketchPlane) : base(document)
        {
            Category = Category.GetCategory(document, BuiltInCategory.OST_Lines);
            SketchPlane = sketchPlane;
            Location = new LocationCurve(this, curve);
            Name = "モデル線分";
        }

        public SketchPlane SketchPlane { get; private set; }
        public Curve GeometryCurve { get { return ((LocationCurve)Location).Curve; } }

        internal override IEnumerable<GeometryObject> GetGeometryObjects(Options options) { return new GeometryObject[] { GeometryCurve }; }
    }
}

namespace Autodesk.Revit.Creation
{
    public class Document
    {
        private readonly Autodesk.Revit.DB.Document m_document;

        internal Document(Autodesk.Revit.DB.Document document) { m_document = document; }

        public FamilyInstance NewFamilyInstance(XYZ location, FamilySymbol symbol, Level level, StructuralType structuralType)
        {
            return FamilyInstance.PlaceAtPoint(m_document, location, symbol, level, structuralType);
        }

        public FamilyInstance NewFamilyInstance(Curve curve, FamilySymbol symbol, Level level, StructuralType structuralType)
        {
            return FamilyInstance.PlaceOnCurve(m_document, curve, symbol, level, structuralType);
        }

        public FamilyInstance NewFamilyInstance(Face face, XYZ location, XYZ referenceDirection, FamilySymbol symbol)
        {
            return FamilyInstance.PlaceOnFace(m_document, face, location, referenceDirection, symbol);
        }

        public FamilyInstance NewFamilyInstance(XYZ location, FamilySymbol symbol, XYZ referenceDirection, Element host, StructuralType structuralType)
        {
            return FamilyInstance.PlaceOnHost(m_document, location, symbol, referenceDirection, host, structuralType);
        }

        /// <summary>An alignment between two references (faces of elements) in a view.</summary>
        public Dimension NewAlignment(View view, Reference reference1, Reference reference2)
        {
            if (view == null) throw new ArgumentNullException("view");
            if (reference1 == null || reference2 == null) throw new ArgumentNullException(reference1 == null ? "reference1" : "reference2");
            // This stub checks the references only this far. Revit also requires the two
            // references to be geometrically aligned already, since NewAlignment does not move
            // them into line.
            if (m_document.GetElement(reference1) == null || m_document.GetElement(reference2) == null) throw new ArgumentException("A reference does not refer to an element of the document.");
            if (view.ViewType == ViewType.ThreeD || view.ViewType == ViewType.DraftingView) throw new ArgumentException("Alignments cannot be made in this view.", "view");
            m_document.RequireTransaction();
            ReferenceArray references = new ReferenceArray();
            references.Append(reference1);
            references.Append(reference2);
            return m_document.AddElement(new Dimension(m_document, view, references, true));
        }

        public ModelCurve NewModelCurve(Curve curve, SketchPlane sketchPlane)
        {
            if (curve == null) throw new ArgumentNullException("curve");
            if (sketchPlane == null) throw new ArgumentNullException("sketchPlane");
            Plane plane = sketchPlane.GetPlane();
            // Only the two end points are tested against the plane, within 1.0e-6 along its
            // normal. An arc whose ends lie in the plane therefore passes even if its middle
            // leaves the plane, whereas Revit requires the whole curve to lie in the sketch plane.
            for (int i = 0; i <= 1; i++)
            {
                if (Math.Abs((curve.GetEndPoint(i) - plane.Origin).DotProduct(plane.Normal)) > 1.0e-6) throw new ArgumentException("The curve is not in the sketch plane.", "curve");
            }
            m_document.RequireTransaction();
            return m_document.AddElement(new ModelCurve(m_document, curve, sketchPlane));
        }
    }

    /// <summary>Creation objects of the application (Application.Create).</summary>
    public class Application
    {
        internal Application() { }
        public CategorySet NewCategorySet() { return new CategorySet(); }
        public InstanceBinding NewInstanceBinding(CategorySet categorySet) { return new InstanceBinding(categorySet); }
    }
}
