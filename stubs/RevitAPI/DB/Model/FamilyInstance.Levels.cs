// Plain stand-in for Autodesk Revit's API (RevitAPI): what Revit does when an instance's level
// parameters change. A framing member's ends stand at its reference level plus the end offsets; a
// column's base and top stand at their levels plus offsets, and the schedule parameters show the same
// (setting a schedule offset sets the column's offset).
using System;

namespace Autodesk.Revit.DB
{
    public partial class FamilyInstance
    {
        internal override void OnParameterChanged(Parameter parameter)
        {
            InternalDefinition definition = parameter.Definition as InternalDefinition;
            if (definition == null) return;
            switch (definition.BuiltInParameter)
            {
                case BuiltInParameter.INSTANCE_REFERENCE_LEVEL_PARAM:
                case BuiltInParameter.STRUCTURAL_BEAM_END0_ELEVATION:
                case BuiltInParameter.STRUCTURAL_BEAM_END1_ELEVATION:
                    Level reference = LevelOf(BuiltInParameter.INSTANCE_REFERENCE_LEVEL_PARAM);
                    if (reference == null) return;
                    LevelId = reference.Id;
                    MoveEnds(LevelHeight(BuiltInParameter.INSTANCE_REFERENCE_LEVEL_PARAM, BuiltInParameter.STRUCTURAL_BEAM_END0_ELEVATION),
                             LevelHeight(BuiltInParameter.INSTANCE_REFERENCE_LEVEL_PARAM, BuiltInParameter.STRUCTURAL_BEAM_END1_ELEVATION), false);
                    break;
                case BuiltInParameter.SCHEDULE_BASE_LEVEL_OFFSET_PARAM:
                    get_Parameter(BuiltInParameter.FAMILY_BASE_LEVEL_OFFSET_PARAM).Set(parameter.AsDouble());
                    break;
                case BuiltInParameter.SCHEDULE_TOP_LEVEL_OFFSET_PARAM:
                    get_Parameter(BuiltInParameter.FAMILY_TOP_LEVEL_OFFSET_PARAM).Set(parameter.AsDouble());
                    break;
                case BuiltInParameter.FAMILY_BASE_LEVEL_PARAM:
                case BuiltInParameter.FAMILY_BASE_LEVEL_OFFSET_PARAM:
                case BuiltInParameter.FAMILY_TOP_LEVEL_PARAM:
                case BuiltInParameter.FAMILY_TOP_LEVEL_OFFSET_PARAM:
                    Mirror(BuiltInParameter.FAMILY_BASE_LEVEL_PARAM, BuiltInParameter.SCHEDULE_BASE_LEVEL_PARAM);
                    Mirror(BuiltInParameter.FAMILY_BASE_LEVEL_OFFSET_PARAM, BuiltInParameter.SCHEDULE_BASE_LEVEL_OFFSET_PARAM);
                    Mirror(BuiltInParameter.FAMILY_TOP_LEVEL_PARAM, BuiltInParameter.SCHEDULE_TOP_LEVEL_PARAM);
                    Mirror(BuiltInParameter.FAMILY_TOP_LEVEL_OFFSET_PARAM, BuiltInParameter.SCHEDULE_TOP_LEVEL_OFFSET_PARAM);
                    Level baseLevel = LevelOf(BuiltInParameter.FAMILY_BASE_LEVEL_PARAM);
                    Level topLevel = LevelOf(BuiltInParameter.FAMILY_TOP_LEVEL_PARAM);
                    if (baseLevel == null || topLevel == null) return;
                    LevelId = baseLevel.Id;
                    MoveEnds(LevelHeight(BuiltInParameter.FAMILY_BASE_LEVEL_PARAM, BuiltInParameter.FAMILY_BASE_LEVEL_OFFSET_PARAM),
                             LevelHeight(BuiltInParameter.FAMILY_TOP_LEVEL_PARAM, BuiltInParameter.FAMILY_TOP_LEVEL_OFFSET_PARAM), true);
                    break;
            }
        }

        private Level LevelOf(BuiltInParameter levelParameter)
        {
            Parameter level = get_Parameter(levelParameter);
            return level == null ? null : Document.GetElement(level.AsElementId()) as Level;
        }

        /// <summary>Stand-in: the elevation of the level the parameter names plus the offset parameter (a missing level or offset counts 0).</summary>
        internal double LevelHeight(BuiltInParameter levelParameter, BuiltInParameter offsetParameter)
        {
            Level level = LevelOf(levelParameter);
            Parameter offset = get_Parameter(offsetParameter);
            return (level == null ? 0.0 : level.Elevation) + (offset == null ? 0.0 : offset.AsDouble());
        }

        private void Mirror(BuiltInParameter from, BuiltInParameter to)
        {
            Parameter source = get_Parameter(from), mirror = get_Parameter(to);
            if (source == null || mirror == null) return;
            if (source.StorageType == StorageType.ElementId ? mirror.AsElementId() != source.AsElementId() : mirror.AsDouble() != source.AsDouble())
            {
                mirror.SetInternal(source.StorageType == StorageType.ElementId ? (object)source.AsElementId() : source.AsDouble());
            }
        }

        /// <summary>Sets the heights of the ends (a column's lower end takes z0, a point-placed column's point z0).</summary>
        private void MoveEnds(double z0, double z1, bool isColumn)
        {
            LocationPoint point = Location as LocationPoint;
            LocationCurve curve = Location as LocationCurve;
            if (point != null)
            {
                if (isColumn && Math.Abs(point.Point.Z - z0) > 1.0e-9) point.Point = new XYZ(point.Point.X, point.Point.Y, z0);
                return;
            }
            // Only a straight member is moved, so an arc or other curve keeps its ends when its
            // level or offsets change, while Revit also raises or lowers a curved framing member
            // with its offsets.
            if (curve == null || !(curve.Curve is Line)) return;
            XYZ start = curve.Curve.GetEndPoint(0), end = curve.Curve.GetEndPoint(1);
            bool lowerFirst = !isColumn || start.Z <= end.Z;
            XYZ newStart = new XYZ(start.X, start.Y, lowerFirst ? z0 : z1);
            XYZ newEnd = new XYZ(end.X, end.Y, lowerFirst ? z1 : z0);
            if (newStart.DistanceTo(newEnd) < 1.0e-9 || (newStart.DistanceTo(start) < 1.0e-9 && newEnd.DistanceTo(end) < 1.0e-9)) return;
            curve.Curve = Line.CreateBound(newStart, newEnd);
        }
    }
}
