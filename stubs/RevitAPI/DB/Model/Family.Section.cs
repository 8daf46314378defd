// Plain stand-in for Autodesk Revit's API (RevitAPI): the solid a family builds from its size
// parameters, as a loaded family does in Revit. The family file is not parsed, so a stand-in family
// file names the type parameters of its section:
//   <Section Width="B" Height="H" Web="tw" Flange="tf" />   an I shape (without Web and Flange a rectangle)
//   <Section Width="B" Height="D" Length="t" />             a plate
//   <Section Width="B" Height="D" Length="t" Below="o" />   a plate hung below its host face by the instance parameter o
// The section lies centred on the family's origin, Width along its X, Height along its Y. A structural
// column extrudes it from its base to its top; a structural framing member, Width across and Height
// upright, along its location line, below, about or above the line as its z justification (top,
// centre or origin, bottom) says; the types of another family extrude it from the origin along Z by
// Length (with Below, down from the origin, and each instance lowers it by its Below parameter).
// Geometry the host gives a type (FamilySymbol.SetGeometry) stands instead.
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Autodesk.Revit.DB.Structure;

namespace Autodesk.Revit.DB
{
    public partial class Family
    {
        private XElement m_section;

        /// <summary>Stand-in: the instance parameter that lowers the type's solid (null when the section names none).</summary>
        internal string SectionBelow { get { return m_section == null ? null : (string)m_section.Attribute("Below"); } }

        /// <summary>Stand-in: the section the family file names, in the type's sizes (null when it names none); length: the type's Length.</summary>
        internal CurveLoop SectionOf(FamilySymbol symbol, out double length)
        {
            double w = SectionSize(symbol, "Width") / 2, h = SectionSize(symbol, "Height") / 2;
            double tw = SectionSize(symbol, "Web") / 2, tf = SectionSize(symbol, "Flange");
            length = SectionSize(symbol, "Length");
            if (w <= 0 || h <= 0) return null;
            XYZ[] points = tw > 0 && tf > 0
                ? new[] { new XYZ(-w, -h, 0), new XYZ(w, -h, 0), new XYZ(w, tf - h, 0), new XYZ(tw, tf - h, 0), new XYZ(tw, h - tf, 0), new XYZ(w, h - tf, 0),
                          new XYZ(w, h, 0), new XYZ(-w, h, 0), new XYZ(-w, h - tf, 0), new XYZ(-tw, h - tf, 0), new XYZ(-tw, tf - h, 0), new XYZ(-w, tf - h, 0) }
                : new[] { new XYZ(-w, -h, 0), new XYZ(w, -h, 0), new XYZ(w, h, 0), new XYZ(-w, h, 0) };
            return CurveLoop.Create(points.Select((p, i) => (Curve)Line.CreateBound(p, points[(i + 1) % points.Length])).ToList());
        }

        private double SectionSize(FamilySymbol symbol, string attribute)
        {
            Parameter size = m_section == null || m_section.Attribute(attribute) == null ? null : symbol.LookupParameter((string)m_section.Attribute(attribute));
            return size == null ? 0.0 : size.AsDouble();
        }
    }

    public partial class FamilySymbol
    {
        /// <summary>Stand-in: the section extruded from the origin of transform along its Z.</summary>
        internal static Solid Extrude(CurveLoop section, double length, Transform transform)
        {
            Solid solid = GeometryCreationUtilities.CreateExtrusionGeometry(new List<CurveLoop> { section }, XYZ.BasisZ, length, new SolidOptions(ElementId.InvalidElementId, ElementId.InvalidElementId));
            return SolidUtils.CreateTransformed(solid, transform);
        }

        /// <summary>Stand-in: the type's plate solid (its section extruded by its Length), or null.</summary>
        private IEnumerable<GeometryObject> SectionGeometry()
        {
            double length = 0.0;
            CurveLoop section = Family == null ? null : Family.SectionOf(this, out length);
            if (section == null || length <= 0) return null;
            return new GeometryObject[] { Extrude(section, length, Transform.CreateTranslation(new XYZ(0, 0, Family.SectionBelow == null ? 0.0 : -length))) };
        }
    }

    public partial class FamilyInstance
    {
        /// <summary>Stand-in: the type's solid lowered by the family's Below parameter of the instance.</summary>
        private Transform SectionShift()
        {
            FamilySymbol symbol = Symbol;
            Parameter below = symbol == null || symbol.Family == null || symbol.Family.SectionBelow == null ? null : LookupParameter(symbol.Family.SectionBelow);
            return Transform.CreateTranslation(new XYZ(0, 0, below == null ? 0.0 : -below.AsDouble()));
        }

        /// <summary>Stand-in: a structural column's or framing member's solid along its location, in model coordinates, or null.</summary>
        private IEnumerable<GeometryObject> MemberGeometry()
        {
            double length;
            FamilySymbol symbol = Symbol;
            CurveLoop section = symbol == null || symbol.Family == null || StructuralType == StructuralType.NonStructural ? null : symbol.Family.SectionOf(symbol, out length);
            if (section == null) return null;
            Transform placement = GetTransform(), transform = Transform.Identity;
            LocationCurve curve = Location as LocationCurve;
            if (curve == null)
            {
                length = LevelHeight(BuiltInParameter.FAMILY_TOP_LEVEL_PARAM, BuiltInParameter.FAMILY_TOP_LEVEL_OFFSET_PARAM) - placement.Origin.Z;
                transform = placement;
            }
            else
            {
                length = curve.Curve.Length;
                Parameter z = get_Parameter(BuiltInParameter.Z_JUSTIFICATION);
                double h = (section.Max(c => c.GetEndPoint(0).Y) - section.Min(c => c.GetEndPoint(0).Y)) / 2;
                transform.Origin = placement.Origin + placement.BasisZ * (z == null ? 0.0 : z.AsInteger() == 0 ? -h : z.AsInteger() == 3 ? h : 0.0);
                transform.BasisX = placement.BasisY;
                transform.BasisY = placement.BasisZ;
                transform.BasisZ = placement.BasisX;
            }
            return length <= 0 ? null : new GeometryObject[] { FamilySymbol.Extrude(section, length, transform) };
        }
    }
}
