// Plain stand-in for Autodesk Revit's API (RevitAPI): the geometry of an element as Revit hands it
// out (GeometryElement, with GeometryInstance for family symbols), and the options it is read with.
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public class Options
    {
        public Options() { DetailLevel = ViewDetailLevel.Medium; }
        public bool ComputeReferences { get; set; }
        public ViewDetailLevel DetailLevel { get; set; }
        public bool IncludeNonVisibleObjects { get; set; }
    }

    public class GeometryElement : GeometryObject, IEnumerable<GeometryObject>
    {
        private readonly List<GeometryObject> m_objects;

        /// <summary>stand-in: an element's geometry (the element model builds it). With the
        /// element's id, the faces get references to it (Options.ComputeReferences).</summary>
        internal GeometryElement(IEnumerable<GeometryObject> objects, ElementId referencedElement = null)
        {
            // Copies, as Revit hands out: the element's own geometry is not changed through them.
            m_objects = new List<GeometryObject>();
            foreach (GeometryObject o in objects)
            {
                GeometryObject copy = o.TransformedBy(Transform.Identity);
                copy.IsElementGeometry = true;
                m_objects.Add(copy);
            }
            IsElementGeometry = true;
            if (referencedElement != null) SetReferences(m_objects, referencedElement);
        }

        private static void SetReferences(IEnumerable<GeometryObject> objects, ElementId element)
        {
            foreach (GeometryObject o in objects)
            {
                Solid solid = o as Solid;
                if (solid != null) foreach (Face f in solid.FaceList) f.Reference = new Reference(element, null) { Target = f };
                GeometryInstance gi = o as GeometryInstance;
                if (gi != null) SetReferences(gi.GetSymbolGeometry(), element);
            }
        }

        /// <summary>The box around all the geometry (instances placed by their transforms), or
        /// null when there is none.</summary>
        public BoundingBoxXYZ GetBoundingBox() { return BoundingBoxXYZ.Around(Points(this, Transform.Identity)); }

        private static IEnumerable<XYZ> Points(IEnumerable<GeometryObject> objects, Transform t)
        {
            foreach (GeometryObject o in objects)
            {
                Solid s = o as Solid;
                if (s != null) foreach (XYZ p in s.Points) yield return t.OfPoint(p);
                Curve c = o as Curve;
                if (c != null && c.IsBound) foreach (XYZ p in c.TessellatePoints()) yield return t.OfPoint(p);
                Point pt = o as Point;
                if (pt != null) yield return t.OfPoint(pt.Coord);
                GeometryInstance gi = o as GeometryInstance;
                if (gi != null) foreach (XYZ p in Points(gi.GetSymbolGeometry(), t.Multiply(gi.Transform))) yield return p;
                GeometryElement ge = o as GeometryElement;
                if (ge != null) foreach (XYZ p in Points(ge, t)) yield return p;
            }
        }

        internal override GeometryObject TransformedBy(Transform transform)
        {
            return new GeometryElement(m_objects.ConvertAll(o => o.TransformedBy(transform)));
        }

        public IEnumerator<GeometryObject> GetEnumerator() { return m_objects.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return m_objects.GetEnumerator(); }
    }

    /// <summary>A family symbol's geometry placed in the model by a transform.</summary>
    public class GeometryInstance : GeometryObject
    {
        private readonly GeometryElement m_symbolGeometry;

        internal GeometryInstance(GeometryElement symbolGeometry, Transform transform)
        {
            m_symbolGeometry = symbolGeometry;
            Transform = transform;
            IsElementGeometry = true;
        }

        /// <summary>Symbol space to model space.</summary>
        public Transform Transform { get; private set; }

        /// <summary>The geometry in the symbol's own coordinates.</summary>
        public GeometryElement GetSymbolGeometry() { return m_symbolGeometry; }
        public GeometryElement SymbolGeometry { get { return m_symbolGeometry; } }

        /// <summary>The geometry placed in the model (copies transformed).</summary>
        public GeometryElement GetInstanceGeometry() { return (GeometryElement)m_symbolGeometry.TransformedBy(Transform); }

        internal override GeometryObject TransformedBy(Transform transform)
        {
            return new GeometryInstance(m_symbolGeometry, transform.Multiply(Transform));
        }
    }
}
