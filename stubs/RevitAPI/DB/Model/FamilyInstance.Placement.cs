// Plain stand-in for Autodesk Revit's API (RevitAPI): what a family instance tells of its family's
// own geometry: the swept profile of a framing member, the geometry before placement and the named
// placement points. The family file is not parsed, so a framing member's profile has no curves, a
// member's original geometry is its section's solid (Family.Section.cs), and no instance has named placement points.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Structure;

namespace Autodesk.Revit.DB
{
    public partial class FamilyInstance
    {
        /// <summary>A framing member (beam or brace) placed along a curve.</summary>
        public bool HasSweptProfile()
        {
            return (StructuralType == StructuralType.Beam || StructuralType == StructuralType.Brace) && Location is LocationCurve;
        }

        /// <summary>The framing member's location curve as driving curve, its cutbacks as set backs; null
        /// for an instance without a swept profile.</summary>
        public SweptProfile GetSweptProfile()
        {
            if (!HasSweptProfile()) return null;
            Parameter start = get_Parameter(BuiltInParameter.START_JOIN_CUTBACK);
            Parameter end = get_Parameter(BuiltInParameter.END_JOIN_CUTBACK);
            return new SweptProfile(((LocationCurve)Location).Curve, new Profile(Enumerable.Empty<Curve>(), true, true),
                                    start == null ? 0.0 : start.AsDouble(), end == null ? 0.0 : end.AsDouble());
        }

        /// <summary>The type's geometry in the family's own coordinates, before the instance's placement.</summary>
        public GeometryElement GetOriginalGeometry(Options options)
        {
            FamilySymbol symbol = Symbol;
            GeometryElement geometry = symbol == null ? null : symbol.get_Geometry(options);
            IEnumerable<GeometryObject> member = geometry == null ? MemberGeometry() : null;
            return geometry ?? new GeometryElement(member == null ? Enumerable.Empty<GeometryObject>() : member.Select(g => g.TransformedBy(GetTransform().Inverse)));
        }

        /// <summary>The named placement points of an adaptive family: none here.</summary>
        public IList<FamilyPointPlacementReference> GetFamilyPointPlacementReferences()
        {
            return new List<FamilyPointPlacementReference>();
        }
    }

    /// <summary>A named placement point of a family instance.</summary>
    public class FamilyPointPlacementReference
    {
        public Transform Location { get; private set; }
    }
}
