// Plain stand-in for Autodesk Revit's API (RevitAPI): a reference to an element or to a piece of
// its geometry (a face), optionally with the picked point.
namespace Autodesk.Revit.DB
{
    public class Reference
    {
        public Reference(Element element) : this(element.Id, null) { }

        internal Reference(ElementId elementId, XYZ globalPoint)
        {
            ElementId = elementId;
            GlobalPoint = globalPoint;
        }

        public ElementId ElementId { get; private set; }

        /// <summary>Stand-in: the piece of geometry (a face) the reference points at, or null for the element itself.</summary>
        internal GeometryObject Target { get; set; }

        /// <summary>The picked point, in model coordinates (null when not picked).</summary>
        public XYZ GlobalPoint { get; internal set; }
    }
}
