// Plain stand-in for Autodesk Revit's API (RevitAPI): the analytical model Revit makes for physical
// structural members. When a transaction commits, each structural column, beam or brace placed in
// it whose analytical model is enabled (STRUCTURAL_ANALYTICAL_MODEL = 1) and that has no analytical
// element yet gets an analytical member along its axis, associated with it. Members placed earlier
// keep what the add-in made or removed of their analytical model.
using System.Linq;
using Autodesk.Revit.DB.Structure;

namespace Autodesk.Revit.DB
{
    public partial class Document
    {
        internal void CreateAutomaticAnalyticalModel(long firstNewId)
        {
            AnalyticalToPhysicalAssociationManager manager = AnalyticalToPhysicalAssociationManager.GetAnalyticalToPhysicalAssociationManager(this);
            foreach (FamilyInstance instance in Elements.OfType<FamilyInstance>().ToList())
            {
                if (instance.Id.Value < firstNewId
                    || (instance.StructuralType != StructuralType.Column && instance.StructuralType != StructuralType.Beam && instance.StructuralType != StructuralType.Brace))
                {
                    continue;
                }
                Parameter enabled = instance.get_Parameter(BuiltInParameter.STRUCTURAL_ANALYTICAL_MODEL);
                if (enabled == null || enabled.AsInteger() != 1 || manager.HasAssociation(instance.Id))
                {
                    continue;
                }
                Curve axis = AxisOf(instance);
                if (axis != null)
                {
                    manager.AddAssociation(AnalyticalMember.Create(this, axis).Id, instance.Id);
                }
            }
        }

        /// <summary>The member's axis: its location curve, or a column's line from base to top.</summary>
        internal Curve AxisOf(FamilyInstance instance)
        {
            LocationCurve curve = instance.Location as LocationCurve;
            if (curve != null)
            {
                return curve.Curve;
            }
            LocationPoint point = instance.Location as LocationPoint;
            if (point == null)
            {
                return null;
            }
            double baseZ = instance.LevelHeight(BuiltInParameter.FAMILY_BASE_LEVEL_PARAM, BuiltInParameter.FAMILY_BASE_LEVEL_OFFSET_PARAM);
            double topZ = instance.LevelHeight(BuiltInParameter.FAMILY_TOP_LEVEL_PARAM, BuiltInParameter.FAMILY_TOP_LEVEL_OFFSET_PARAM);
            if (topZ - baseZ < 1.0e-6)
            {
                return null;
            }
            return Line.CreateBound(new XYZ(point.Point.X, point.Point.Y, baseZ), new XYZ(point.Point.X, point.Point.Y, topZ));
        }
    }
}
