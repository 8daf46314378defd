/*
 * Static geometry helpers for a Revit add-in: tolerance-based number and point comparisons,
 * conversion between feet, millimetres and document units, 2D and 3D line, plane and vector math,
 * and creation of lines, sketch planes and extruded or revolved solids. Face searches chain
 * GetCurvesAndSolids, which flattens an element's geometry into RvElemSolidAndCueve entries that
 * carry their transforms, with GetSolidFaceNearest, which picks the closest planar face matching a
 * normal; the GetFaceNearest overloads wrap both steps. Volume, centre-of-gravity and bounding-box
 * helpers read element geometry. The analytical helpers fetch or reshape the analytical element
 * linked to a physical instance. Methods that create or change document elements rely on the
 * caller having an open transaction.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Xml.Linq;

using Autodesk.Revit;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;

using Autodesk.Revit.UI.Selection;


namespace RvGeom
{
    /// <summary>
    /// Every field and method of this class is static; the only instance state lives in the nested
    /// RvElemSolidAndCueve.
    /// </summary>
    public class RvGeomFuncs
    {
        /// <summary>
        /// Millimetres per foot, used by FeetToMm; the reverse direction goes through UnitUtils,
        /// and both directions use the same scale.
        /// </summary>
        private static double m_dFeetCoef = 304.8;
        /// <summary>
        /// Shortest segment CreateBoundLine accepts without lengthening it, 0.00257 in the units of
        /// its input, or about 0.783 mm when CreateBoundLine works from millimetres; shorter
        /// segments are stretched to twice this length.
        /// </summary>
        public static double AlwCurveLength { get { return 2.57 / 1000; } }
        /// <summary>
        /// Magnitude limit of 1,000,000,000. At or beyond it, GetCheckXYZ zeroes a coordinate and
        /// IsCheckXYZ rejects a point; with bFeet the limit is first converted from millimetres to
        /// feet.
        /// </summary>
        public static double AlwOffset { get { return 1000 * 1000 * 1000; } }
        /// <summary>
        /// AlwVal (0.000001) is the default band of CompareDouble and IsZero; AlwPnt (0.01) is the
        /// coarser point-coincidence tolerance used by the left/right tests and the bounding-box
        /// check.
        /// </summary>
        private static double m_dAlwVal = 0.000001, m_dAlwPnt = 0.01;
        /// <summary>
        /// AlwVec is the tolerance for unit-vector dot products, such as the face-normal match in
        /// IsSameDirectionFace.
        /// </summary>
        private static double m_dAlwVec = 0.000001, m_dAlwPlateSize = 100.0 / 1000;
        private static double m_dAlwAngle = 0.01;
        private static double m_dAlwAnalysis = 1;
        /// <summary>
        /// Cosine of 45 degrees; NearAxisXY compares the absolute X component of a direction
        /// against it.
        /// </summary>
        private static double m_dVec45 = 0.7071067824;
        public static double AlwVal { get { return m_dAlwVal; } }
        public static double AlwPnt { get { return m_dAlwPnt; } }
        public static double AlwVec { get { return m_dAlwVec; } }
        public static double AlwPlateSize { get { return m_dAlwPlateSize; } }
        public static double AlwAngle { get { return m_dAlwAngle; } }
        public static double AlwAnalysis { get { return m_dAlwAnalysis; } }
        public static double AlwVec45 { get { return m_dVec45; } }

        // 단위중량
        private static double m_dUnitWeightPL = 7.85;
        /// <summary>
        /// True when value lies within AlwVal of zero, inclusive: 0.0000009 counts as zero,
        /// 0.000002 does not.
        /// </summary>
        public static bool IsZero(double value)
        {
            if (0 != CompareDouble(value, 0))
                return false;
            return true;
        }
        /// <summary>
        /// Three-way compare with an inclusive band. It returns 0 when value1 is within alw of
        /// value2 on either side, and otherwise -1 or 1 by the sign of the difference. Example:
        /// (1.0000005, 1, 0.000001) gives 0 and (1.1, 1, 0.01) gives 1. A NaN argument fails both
        /// tests and yields 0.
        /// </summary>
        public static int CompareDouble(double value1, double value2, double alw)
        {
            if (value1 < value2 - alw)
                return -1;
            else if (value1 > value2 + alw)
                return 1;
            return 0;
        }
        /// <summary>
        /// Uses AlwVal as the band, so callers needing a coarser tolerance pass it to the
        /// three-argument overload.
        /// </summary>
        public static int CompareDouble(double value1, double value2)
        {
            return CompareDouble(value1, value2, AlwVal);
        }

        /// <summary>
        /// Returns 1 when |vecX| is below cos 45° by more than AlwVec, meaning a unit direction
        /// lies more than 45 degrees from the X axis. It returns 0 otherwise, including at exactly
        /// 45 degrees. Example: (0.6, 0.8, 0) gives 1 and (0.8, 0.6, 0) gives 0.
        /// </summary>
        public static int NearAxisXY(double vecX)
        {
            if (CompareDouble(Math.Abs(vecX), m_dVec45, m_dAlwVec) < 0)
                return 1;
            return 0;
        }
        /// <summary>
        /// Only the absolute X of the unit direction between the curve's ends is used, so end order
        /// does not change the result; a zero-length curve gives a zero vector and therefore 1.
        /// </summary>
        public static int NearAxisXY(Curve curve)
        {
            XYZ ep = curve.GetEndPoint(0);
            XYZ sp = curve.GetEndPoint(1);
            return NearAxisXY(GetNormalVector(ep,sp).X);
        }
        #region 길이 변환
        /// <summary>
        /// Multiplies by 304.8, so 2 ft becomes 609.6 mm. The XYZ and array overloads apply this to
        /// each coordinate and return new objects.
        /// </summary>
        public static double FeetToMm(double feet)
        {
            return feet * m_dFeetCoef;
        }
        public static XYZ FeetToMm(XYZ feetCoord)
        {
            return new XYZ(FeetToMm(feetCoord.X), FeetToMm(feetCoord.Y), FeetToMm(feetCoord.Z));
        }
        /// <summary>
        /// Fills a new array of the same length; an empty array gives an empty array.
        /// </summary>
        public static XYZ[] FeetToMm(XYZ[] feetCoord)
        {
            XYZ[] bufXYZ = new XYZ[feetCoord.Length];
            for (int i = 0; i < feetCoord.Length; i += 1)
            {
                bufXYZ[i] = FeetToMm(feetCoord[i]);
            }
            return bufXYZ;
        }

        /// <summary>
        /// Converts with the Revit unit utility from millimetres to feet, so 304.8 mm gives 1 ft.
        /// </summary>
        public static double MmToFeet(double mm)
        {
            return UnitUtils.Convert(mm, UnitTypeId.Millimeters, UnitTypeId.Feet);
        }
        public static XYZ MmToFeet(XYZ mmCoord)
        {
            return new XYZ(MmToFeet(mmCoord.X), MmToFeet(mmCoord.Y), MmToFeet(mmCoord.Z));
        }
        public static XYZ[] MmToFeet(XYZ[] mmCoord)
        {
            XYZ[] bufXYZ = new XYZ[mmCoord.Length];
            for (int i = 0; i < mmCoord.Length; i += 1)
            {
                bufXYZ[i] = MmToFeet(mmCoord[i]);
            }
            return bufXYZ;
        }

        /// <summary>
        /// Converts an internal length in feet to the unit the document displays lengths in, read
        /// from its length format options; with millimetres set, 1 ft gives 304.8.
        /// </summary>
        public static double FeetToDocumentUnits(double feet, Document document)
        {
            FormatOptions formatOptions = document.GetUnits().GetFormatOptions(SpecTypeId.Length);
            ForgeTypeId unitType = formatOptions.GetUnitTypeId();
            return UnitUtils.ConvertFromInternalUnits(feet, unitType);
        }

        /// <summary>
        /// Inverse of FeetToDocumentUnits for a linear unit. Converting docUnits forward multiplies
        /// it by the scale, the ratio docUnits/factor is one over the scale, and multiplying by
        /// that ratio divides by the scale. Example with millimetres: 304.8 gives factor 92903.04,
        /// ratio 1/304.8 and result 1 ft. Values within 0.00001 of zero return 0 before the ratio
        /// is formed.
        /// </summary>
        public static double DocumentUnitsToFeet(double docUnits, Document document)
        {
            if (0 == CompareDouble(docUnits, 0, 0.00001))
                return 0;

            double factor = FeetToDocumentUnits(docUnits, document);
            double ratio = docUnits / factor;
            return docUnits * ratio;
        }

        #region 구배
        /// <summary>
        /// Returns the tangent of an angle given in degrees, that is, rise over run: 45 gives 1 and
        /// 30 gives about 0.577. Near 90 degrees the result grows without bound.
        /// </summary>
        public static double AngleToSlope(double angle)
        {
            double radian = angle * Math.PI / 180.0;
            return Math.Sin(radian) / Math.Cos(radian);
        }
        #endregion
        #endregion

        // 라디안, 각도 변환
        public static double RadianToDegree(double radian)
        {
            // π radians equals 180 degrees; DegreeToRadian below is the reverse.
            return radian * 180.0 / Math.PI;
        }
        public static double DegreeToRadian(double degree)
        {
            return degree * Math.PI / 180.0;
        }

        /// <summary>
        /// Volume of a rectangular bar, width times height times length. A height of zero switches
        /// to a round bar whose diameter is dWidth. Example: width 10, height 0, length 100 gives
        /// π·25·100 ≈ 7854.
        /// </summary>
        public static double GetVolume(double dWidth, double dHeight, double dLenght)
        {
            double dArea = dWidth * dHeight;
            if (IsZero(dHeight))
            {
                double dRadius = dWidth / 2.0;
                dArea = dRadius * dRadius * Math.PI;
            }
            return dArea * dLenght;
        }
        /// <summary>
        /// Weight is the volume times the unit weight m_dUnitWeightPL, divided by 1,000,000. The
        /// volume is taken as cubic millimetres, or converted from cubic feet when isFeet is true,
        /// so 1,000,000 mm³ gives 7.85. A volume within AlwVal of zero returns 0.
        /// </summary>
        public static double GetWeight(double dVolume, Boolean isFeet = false)
        {
            double dWeight = 0.0;
            if (IsZero(dVolume))
                return dWeight;

            double volume = dVolume;
            if (isFeet)
                volume = UnitUtils.Convert(dVolume, UnitTypeId.CubicFeet, UnitTypeId.CubicMillimeters);

            dWeight = volume * m_dUnitWeightPL;
            dWeight /= 1000.0;
            dWeight /= 1000.0;
            return dWeight;
        }

        /// <summary>
        /// Compares each axis separately with the band dAlw, so the tolerance is a box rather than
        /// a sphere. For example, (0,0,0) and (0.009,0.009,0.009) are equal at 0.01 although they
        /// are about 0.0156 apart.
        /// </summary>
        public static bool IsEqualXYZ(XYZ point1, XYZ point2, double dAlw)
        {
            if (0 != CompareDouble(point1.X, point2.X, dAlw) ||
                0 != CompareDouble(point1.Y, point2.Y, dAlw) ||
                0 != CompareDouble(point1.Z, point2.Z, dAlw))
            {
                return false;
            }
            return true;
        }

        public static XYZ GetXYZ(double x, double y, double z)
        {
            return new XYZ(x, y, z);
        }

        /// <summary>
        /// Returns a copy of the point in which any coordinate whose magnitude reaches AlwOffset
        /// (within AlwVal) is replaced by 0; with bFeet the limit is AlwOffset millimetres
        /// expressed in feet. Because CompareDouble returns 0 for NaN, NaN coordinates are also
        /// replaced by 0. Example: (5, 2e9, -3) gives (5, 0, -3).
        /// </summary>
        public static XYZ GetCheckXYZ(double x, double y, double z, Boolean bFeet = false)
        {
            double dOffset = RvGeomFuncs.AlwOffset;
            double dx, dy, dz, dSetx, dSety, dSetz;
            dSetx = dOffset;
            dSety = dOffset;
            dSetz = dOffset;
            if (bFeet)
            {
                double dFeetOf = RvGeomFuncs.MmToFeet(RvGeomFuncs.AlwOffset);
                dSetx = dFeetOf;
                dSety = dFeetOf;
                dSetz = dFeetOf;
            }
            dx = x;
            if (RvGeomFuncs.CompareDouble(Math.Abs(dx), dSetz, RvGeomFuncs.AlwVal) >= 0)
                dx = 0;
            dy = y;
            if (RvGeomFuncs.CompareDouble(Math.Abs(dy), dSety, RvGeomFuncs.AlwVal) >= 0)
                dy = 0;
            dz = z;
            if (RvGeomFuncs.CompareDouble(Math.Abs(dz), dSetx, RvGeomFuncs.AlwVal) >= 0)
                dz = 0;
            return new XYZ(dx, dy, dz);
        }
        /// <summary>
        /// False when any coordinate is NaN or its magnitude reaches the same limit GetCheckXYZ
        /// uses, true otherwise; infinite coordinates fail the limit test.
        /// </summary>
        public static Boolean IsCheckXYZ(XYZ Coord, Boolean bFeet = false)
        {
            double dOffset = RvGeomFuncs.AlwOffset;
            double dOffX, dOffY, dOffZ;
            dOffX = dOffset;
            dOffY = dOffset;
            dOffZ = dOffset;
            if (bFeet)
            {
                double dFeetOf = RvGeomFuncs.MmToFeet(RvGeomFuncs.AlwOffset);
                dOffX = dFeetOf;
                dOffY = dFeetOf;
                dOffZ = dFeetOf;
            }

            if (Double.IsNaN(Coord.X))
                return false;

            if (Double.IsNaN(Coord.Y))
                return false;

            if (Double.IsNaN(Coord.Z))
                return false;

            if (RvGeomFuncs.CompareDouble(Math.Abs(Coord.X), dOffX, RvGeomFuncs.AlwVal) >= 0)
                return false;

            if (RvGeomFuncs.CompareDouble(Math.Abs(Coord.Y), dOffY, RvGeomFuncs.AlwVal) >= 0)
                return false;

            if (RvGeomFuncs.CompareDouble(Math.Abs(Coord.Z), dOffZ, RvGeomFuncs.AlwVal) >= 0)
                return false;

            return true;
        }
        /// <summary>
        /// Offsets point by dist along unitvec. The vector is not normalised here, so a non-unit
        /// vector scales the distance. Example: (1,0,0) moved along (0,1,0) by 5 gives (1,5,0).
        /// </summary>
        public static XYZ GetMovePoint(XYZ point, XYZ unitvec, double dist)
        {
            double x = point.X + unitvec.X * dist;
            double y = point.Y + unitvec.Y * dist;
            double z = point.Z + unitvec.Z * dist;
            return RvGeomFuncs.GetXYZ(x, y, z);
        }
        /// <summary>
        /// Same offset in the UV plane.
        /// </summary>
        public static UV GetMovePoint(UV point, UV unitvec, double dist)
        {
            double x = point.U + unitvec.U * dist;
            double y = point.V + unitvec.V * dist;
            return new UV(x, y);
        }
        //st=시작점,vec=단위벡터,p=방향을 볼타켜, 0=일직선,1=우측,-1=좌측
        public static int JudgeVecPointLR(XYZ st, XYZ vec, XYZ p)
        {
            // Returns 0 when p coincides with st within AlwPnt. Otherwise it takes the Z of the
            // cross product of vec and the unit direction from st to p, returning 1 when positive,
            // -1 when negative and 0 when within AlwVec, which covers points ahead of or behind st
            // on the line. Only X and Y enter the cross product. Example: st at the origin, vec
            // (1,0,0) and p (0,1,0) give a cross of 1 and return 1.
            if (st.IsAlmostEqualTo(p, RvGeomFuncs.AlwPnt))
                return 0;

            // GetVector returns null only for points within AlwVec of each other, which the larger
            // AlwPnt check above already excludes.
            XYZ pv = RvGeomFuncs.GetVector(st, p);

            return RvGeomFuncs.CompareDouble(vec.X * pv.Y - pv.X * vec.Y, 0, RvGeomFuncs.AlwVec);
        }
        /// <summary>
        /// Same test against the direction from st to ed, with the same early 0 when p is at st.
        /// </summary>
        public static int JudgeLinePointLR(XYZ st, XYZ ed, XYZ p)
        {
            if (st.IsAlmostEqualTo(p, RvGeomFuncs.AlwPnt))
                return 0;

            XYZ v = RvGeomFuncs.GetVector(st, ed);

            return JudgeVecPointLR(st, v, p);
        }
        // 선 안에 점이 있는지 확인
        public static Boolean IsLineOnPoint(Line lineObj, XYZ coord, double dAlw, Boolean bWithoutEdge = false)
        {
            //선 위에 점이 있는지 확인
            if (0 < RvGeomFuncs.CompareDouble(lineObj.Project(coord).Distance, dAlw, RvGeomFuncs.AlwVal))
                return false;

            // The check above rejects points farther than dAlw from the point Project finds on the
            // line. For a bound line with bWithoutEdge, points within dAlw of either end are also
            // rejected, so only interior points pass.
            if (lineObj.IsBound && bWithoutEdge)
            {
                if (0 == RvGeomFuncs.CompareDouble(lineObj.GetEndPoint(0).DistanceTo(coord), 0.0, dAlw))
                    return false;
                if (0 == RvGeomFuncs.CompareDouble(lineObj.GetEndPoint(1).DistanceTo(coord), 0.0, dAlw))
                    return false;
            }
            return true;
        }
        // 선 안에 점이 있는지 확인
        public static Boolean IsLineOnPoint(Line lineObj, Autodesk.Revit.DB.Point pntObj, double dAlw)
        {
            // Endpoints always count here, because bWithoutEdge keeps its default of false.
            return IsLineOnPoint(lineObj, pntObj.Coord, dAlw);
        }

        // 두선이 겹치는지 확인
        public static Boolean IsLineOverlap(Line Line1, Line Line2, double dAlw, Boolean isPara = true, double dVecAlw = 0.000001)
        {
            //평행하게 있는지 확인
            if (isPara && 0 != RvGeomFuncs.CompareDouble(Math.Abs(Line1.Direction.DotProduct(Line2.Direction)), 1, dVecAlw))
                return false;

            //시작점이 하나라도 다른 선 위에 있는지 확인한다.
            if (RvGeomFuncs.IsLineOnPoint(Line1, Line2.GetEndPoint(0), dAlw))
                return true;

            // An optional parallel test comes first: |dot| must be within dVecAlw of 1, in either
            // direction. The lines then overlap when any of the four endpoints lies on the other
            // line within dAlw. Endpoints count, so collinear segments 0–1 and 1–2 touching at 1
            // report true. With isPara false, lines that cross only at interior points report
            // false.
            if (RvGeomFuncs.IsLineOnPoint(Line1, Line2.GetEndPoint(1), dAlw))
                return true;

            if (RvGeomFuncs.IsLineOnPoint(Line2, Line1.GetEndPoint(0), dAlw))
                return true;

            if (RvGeomFuncs.IsLineOnPoint(Line2, Line1.GetEndPoint(1), dAlw))
                return true;

            return false;
        }

        /// <summary>
        /// Returns the intersection array only when Revit reports Overlap for the pair, otherwise
        /// null; callers test for null rather than the comparison result.
        /// </summary>
        public static IntersectionResultArray GetIntersection(Curve a, Curve b)
        {
            var r = a.Intersect(b, out var array);
            return r != SetComparisonResult.Overlap ? null : array;
        }

        /// <summary>
        /// Returns a point only when the intersection array holds exactly one entry; otherwise
        /// null.
        /// </summary>
        public static XYZ GetLineSegIntersect(Line line1, Line line2)
        {
            IntersectionResultArray array = GetIntersection(line1, line2);
            return array == null || array.Size != 1 ? null : array.get_Item(0).XYZPoint;
        }
        // 두 선의 교차점을 구한다
        public static UV GetLineIntersect2d(UV pnt1, UV vec1, UV pnt2, UV vec2, double dAlw)
        {
            // Parallel or anti-parallel unit directions, with |dot| within dAlw of 1, return null.
            // Otherwise b is the 2D cross product of (pnt2−pnt1) with vec2, a is minus the cross
            // of vec1 with vec2, and pnt1 − vec1·b/a is the crossing. Example: pnt1 (0,0), vec1
            // (1,0), pnt2 (2,−1), vec2 (0,1) give b = 2, a = −1 and the point (2,0).
            if (0 == RvGeomFuncs.CompareDouble(Math.Abs(vec1.DotProduct(vec2)), 1, dAlw))
                return null;

            double b = (pnt2.U - pnt1.U) * vec2.V + (pnt1.V - pnt2.V) * vec2.U;
            double a = vec1.V * vec2.U - vec1.U * vec2.V;
            double x = pnt1.U - (b * vec1.U) / a;
            double y = pnt1.V - (b * vec1.V) / a;
            return new UV(x, y);
        }

        // 두 선의 교차점을 구한다
        public static UV GetLineIntersect2d(XYZ pnt1, XYZ vec1, XYZ pnt2, XYZ vec2, double dAlw)
        {
            // Drops Z from the points and directions and normalises the directions, because the
            // parallel test in the UV overload compares their dot product with 1.
            UV vnt1 = new UV(pnt1.X, pnt1.Y);
            UV vnt2 = new UV(pnt2.X, pnt2.Y);
            UV vec1_ = new UV(vec1.X, vec1.Y).Normalize();
            UV vec2_ = new UV(vec2.X, vec2.Y).Normalize();
            return GetLineIntersect2d(vnt1, vec1_, vnt2, vec2_, dAlw);
        }

        // line 1과 line 2의 최단거리가 되는 점을 구해준다
        // 라인이 평행하거나 같은선일때는 함수가 실패하며 false를 리턴한다.
        public static Boolean Get2LineNearestPoint(Line line1, Line line2, out XYZ nearPnt1, out XYZ nearPnt2, double dParallelAlw = 0.000001f)
        {
            // Fails with null outputs when either line is null or the directions are parallel
            // within dParallelAlw, since the denominator 1 − cos² would then vanish.
            if (line1 == null || line2 == null || 0 == RvGeomFuncs.CompareDouble(System.Math.Abs(line1.Direction.DotProduct(line2.Direction)), 1.0, dParallelAlw))
            {
                nearPnt1 = null;
                nearPnt2 = null;
                return false;
            }

            // Both lines are treated as unbounded through Origin along Direction, so the returned
            // points can lie beyond a bound line's endpoints.
            var p1 = line1.Origin;
            var p2 = line2.Origin;

            double f1f2 = line1.Direction.DotProduct(line2.Direction);
            double denominator = 1.0 - f1f2 * f1f2;
            double dDotP0P1_F1 = line1.Direction.DotProduct(p2 - p1);
            double dDotP0P1_F2 = line2.Direction.DotProduct(p2 - p1);

            // f1 and f2 are the parameters along each direction where the connecting segment is
            // perpendicular to both lines. Example: line1 through (0,0,0) along X and line2
            // through (0,1,1) along Y give a cosine of 0, f1 = 0 and f2 = −1. The points are then
            // (0,0,0) and (0,0,1), a distance of 1 apart.
            double f1 = (dDotP0P1_F1 - dDotP0P1_F2 * f1f2) / denominator;
            double f2 = (dDotP0P1_F1 * f1f2 - dDotP0P1_F2) / denominator;

            nearPnt1 = p1 + f1 * line1.Direction;
            nearPnt2 = p2 + f2 * line2.Direction;

            return true;
        }

        /// <summary>
        /// Unit direction from a to b, or XYZ.Zero when the points are within AlwVal of each other;
        /// (0,0,0) to (0,3,4) gives (0,0.6,0.8).
        /// </summary>
        public static XYZ GetNormalVector(XYZ a, XYZ b)
        {
            double length = a.DistanceTo(b);
            if (length == 0 || RvGeomFuncs.IsZero(length))
                return XYZ.Zero;

            return new XYZ((b.X - a.X) / length, (b.Y - a.Y) / length, (b.Z - a.Z) / length).Normalize();
        }
        /// <summary>
        /// UV version, with the same zero result for coincident points.
        /// </summary>
        public static UV GetNormalVector(UV a, UV b)
        {
            if( 0 == RvGeomFuncs.CompareDouble(a.DistanceTo(b), 0) )
                return UV.Zero;

            return new UV(b.U - a.U, b.V - a.V).Normalize();
        }
        /// <summary>
        /// Uses only X and Y of the points, so (0,0,0) to (3,4,9) gives (0.6,0.8).
        /// </summary>
        public static UV GetNormalVector2d(XYZ a, XYZ b)
        {
            if (0 == RvGeomFuncs.CompareDouble(a.DistanceTo(b), 0))
                return UV.Zero;

            return new UV(b.X - a.X, b.Y - a.Y).Normalize();
        }
        // 두점의 중간지점을 구한다
        public static XYZ GetCenterPnt(XYZ a, XYZ b)
        {
            return new XYZ((a.X + b.X) / 2, (a.Y + b.Y) / 2, (a.Z + b.Z) / 2);
        }

        // 두점사이를 등분한 값을 구하여 리스트로 리턴한다
        public static List<UV> GetDivideLine(UV st, UV en, int nNum, Boolean bSeIn = true)
        {
            // With bSeIn, nNum is the total point count including both ends; otherwise it is the
            // number of interior points. A zero-length span returns just st when bSeIn is set, and
            // an empty list otherwise.
            List<UV> retList = new List<UV>();
            double len = st.DistanceTo(en);
            if (0==CompareDouble(len,0))
            {
                if (bSeIn)
                    retList.Add(st);
                return retList;
            }

            // With ends included, two of the requested points are the ends, leaving nNum−2
            // interior points. Example: (0,0) to (10,0) with nNum 5 gives num 3 and spacing 10/4 =
            // 2.5, so the points fall at 0, 2.5, 5, 7.5 and 10.
            int num = nNum;
            if (bSeIn)
                num = nNum - 2;

            // These guards settle small counts with ends included: nNum 2 gives both ends only,
            // nNum 1 makes num −1 and returns only st, and nNum 0 or less returns an empty list.
            if (bSeIn && -1 <= num)
                retList.Add(st);

            UV norvec = RvGeomFuncs.GetNormalVector(st, en);
            double setd = len / (num + 1);
            for (int i = 0; i < num; ++i)
            {
                UV vnt = GetMovePoint(st, norvec, setd * (i + 1));
                retList.Add(vnt);
            }

            if (bSeIn && 0 <= num)
                retList.Add(en);

            return retList;
        }
        // 직선을 안전하게 생성한다
        public static Line CreateBoundLine(XYZ start, XYZ end, Boolean bFeet = false)
        {
            // Discards the success flag, so a lengthened short line comes back without notice; a
            // zero-length input still returns null.
            Boolean bResult = true;
            return CreateBoundLine(ref bResult, start, end, bFeet);
        }
        // 직선을 생성하며 리턴을 bool 로 준다
        public static Line CreateBoundLine(ref Boolean bResult, XYZ start, XYZ end, Boolean bFeet = false)
        {
            // Copies of the inputs, so the short-line branch can move q without touching end.
            XYZ p = new XYZ(start.X, start.Y, start.Z);
            XYZ q = new XYZ(end.X, end.Y, end.Z);
            bResult = true;
            // 사이즈 null 이 자꾸 나와서 점길이를 늘린다/////
            double withAlw = bFeet ? RvGeomFuncs.FeetToMm(RvGeomFuncs.AlwCurveLength) : RvGeomFuncs.AlwCurveLength;
            // Coincident points give null with bResult false. When bFeet is true, the inputs are
            // treated as millimetres: the minimum length becomes 0.00257 ft in millimetres (about
            // 0.783 mm), and the ends are converted to feet before the line is built.
            double dist = start.DistanceTo(end);
            if (RvGeomFuncs.IsZero(dist))
            {
                bResult = false;
                return null;
            }
            // A segment no longer than the minimum is rebuilt from start along its own direction
            // to twice the minimum. bResult is set false, but a line is still returned. Example in
            // millimetres: a 0.5 mm segment becomes about 1.567 mm long.
            if (RvGeomFuncs.CompareDouble(dist, withAlw, RvGeomFuncs.AlwVal) <= 0)
            {
                var normvec = RvGeomFuncs.GetNormalVector(start, end);
                q = RvGeomFuncs.GetMovePoint(start, normvec, withAlw * 2);
                bResult = false;
            }
            /////////////////////////
            XYZ a, b;
            if (bFeet)
            {
                a = RvGeomFuncs.MmToFeet(p);
                b = RvGeomFuncs.MmToFeet(q);
            }
            else
            {
                a = p;
                b = q;
            }
            Line bufLine = Line.CreateBound(a, b);
            return bufLine;
        }
        // FamilyInstance 에 적용하여 인접한 face를 구한다.
        public static Autodesk.Revit.DB.Face GetFaceNearest(FamilyInstance famInst, XYZ point, XYZ normVec, double dNearAlw = 0.1, Boolean bInclude = true, Boolean bSymbolGeometry = true)
        {
            // Uses symbol geometry by default and discards the transform of the chosen face, so
            // the face stays in the coordinates of the geometry it came from.
            Transform buf = null;
            return GetFaceNearest(ref buf, famInst, point, normVec, dNearAlw, bInclude, bSymbolGeometry);
        }

        // DirectShape 에 적용하여 인접한 face를 구한다.
        public static Autodesk.Revit.DB.Face GetFaceNearest(DirectShape ds, XYZ point, XYZ normVec, double dNearAlw = 0.1, Boolean bInclude = true, Boolean bSymbolGeometry = true)
        {
            // DirectShape counterpart; the face's transform is likewise dropped.
            Transform buf = null;
            return GetFaceNearest(ref buf, ds, point, normVec, dNearAlw, bInclude, bSymbolGeometry);
        }

        // FamilyInstance 에 적용하여 인접한 face를 구한다.
        public static Autodesk.Revit.DB.Face GetFaceNearest(ref Transform nearFaceGeomMatrix, FamilyInstance famInst, XYZ point, XYZ normVec, double dNearAlw = 0.1, Boolean bInclude = true, Boolean bSymbolGeometry = true)
        {
            // Flattens the instance's curves and solids with their transforms, then picks the face
            // through GetSolidFaceNearest with priority 2, which prefers the face with the larger
            // UV extent when distances are equal. The transform of the winning face goes to
            // nearFaceGeomMatrix, so callers can map the face into model coordinates.
            List<RvElemSolidAndCueve> geomList = new List<RvElemSolidAndCueve>();
            GetCurvesAndSolids(famInst, bSymbolGeometry, ref geomList);

            if (geomList == null)
                return null;

            Solid nearSolid = null;
            Autodesk.Revit.DB.Face nearFace = null;

            GetSolidFaceNearest(geomList, point, normVec, dNearAlw, bInclude, 2, ref nearSolid, ref nearFace, ref nearFaceGeomMatrix);
            return nearFace;
        }

        // DirectShape 에 적용하여 인접한 face를 구한다.
        public static Autodesk.Revit.DB.Face GetFaceNearest(ref Transform nearFaceGeomMatrix, DirectShape ds, XYZ point, XYZ normVec, double dNearAlw = 0.1, Boolean bInclude = true, Boolean bSymbolGeometry = true)
        {
            // Reads the shape's geometry with references computed and returns null when there is
            // none; the rest matches the FamilyInstance overload.
            List<RvElemSolidAndCueve> geomList = new List<RvElemSolidAndCueve>();
            Autodesk.Revit.DB.Options options = new Autodesk.Revit.DB.Options();
            options.ComputeReferences = true;
            Autodesk.Revit.DB.GeometryElement geomElem = ds.get_Geometry(options);
            if (geomElem == null)
                return null;
            GetCurvesAndSolids(geomElem, bSymbolGeometry, ref geomList);

            if (geomList == null)
                return null;

            Solid nearSolid = null;
            Autodesk.Revit.DB.Face nearFace = null;
            
            GetSolidFaceNearest(geomList, point, normVec, dNearAlw, bInclude, 2, ref nearSolid, ref nearFace, ref nearFaceGeomMatrix);
            return nearFace;
        }

        public static Autodesk.Revit.DB.Face GetFaceNearestMM(FamilyInstance famInst, XYZ point, XYZ normVec, double dNearAlw = 0.1, Boolean bInclude = true, Boolean bSymbolGeometry = true)
        {
            // Only the point is converted from millimetres to feet. normVec is a direction, and
            // dNearAlw is used unchanged as a distance in feet.
            XYZ pointFt = RvGeomFuncs.MmToFeet(point);
            return GetFaceNearest(famInst, pointFt, normVec, dNearAlw, bInclude, bSymbolGeometry);
        }

        public static Autodesk.Revit.DB.Face GetFaceNearestMM(DirectShape ds, XYZ point, XYZ normVec, double dNearAlw = 0.1, Boolean bInclude = true, Boolean bSymbolGeometry = true)
        {
            // Same conversion as the FamilyInstance overload, for a DirectShape.
            XYZ pointFt = RvGeomFuncs.MmToFeet(point);
            return GetFaceNearest(ds, pointFt, normVec, dNearAlw, bInclude, bSymbolGeometry);
        }

        public static Transform GetFaceTransform(Autodesk.Revit.DB.Face face)
        {
            // Returns the derivative frame at the minimum corner of the face's UV bounding box:
            // its origin is the face point there, and its bases are the U and V derivatives and
            // the normal.
            BoundingBoxUV bbOfFace = face.GetBoundingBox();
            UV bbMAxOfFace = bbOfFace.Max;
            double dBBMax = bbMAxOfFace.GetLength();
            double dBBMin = bbOfFace.Min.GetLength();
            return face.ComputeDerivatives(bbOfFace.Min);
        }

        // 평면상에 임의의 점 q 에서 법선 normal 방향으로 떨어진 점까지의 거리를 구한다.
        public static double GetPlanePointDistance(XYZ p, XYZ normal, XYZ q)
        {
            // Dot product of normal with p − q: the signed distance of p from the plane through q,
            // exact when the normal is a unit vector. Example: p (0,0,5), normal (0,0,1) and q at
            // the origin give 5; a point below the plane gives a negative value.
            XYZ vec = new XYZ(p.X - q.X, p.Y - q.Y, p.Z - q.Z);
            double a = p.X - q.X;
            double b = p.Y - q.Y;
            double c = p.Z - q.Z;
            return normal.X * a + normal.Y * b + normal.Z * c;
        }

        // 평면의 법선벡터와 선을 교차시켜 교차하는 점을 구한다.
        public static XYZ GetPlaneLineIntersect(XYZ normal, XYZ pp, Line line, double alw)
        {
            // v is the signed height of the line's origin above the plane, and stepping t = −v/dot
            // along the direction lands on the plane. A direction within alw of perpendicular to
            // the normal returns null. Example: plane z = 0, origin (0,0,5) and direction (0,0,−1)
            // give v = 5, dot = −1, t = 5 and the point (0,0,0).
            double v = GetPlanePointDistance(line.Origin, normal, pp);
            double dot = normal.DotProduct(line.Direction);
            if (Math.Abs(dot) < alw)
            {
                return null;
            }
            double t = -v / dot;
            double setX = line.Origin.X + line.Direction.X * t;
            double setY = line.Origin.Y + line.Direction.Y * t;
            double setZ = line.Origin.Z + line.Direction.Z * t;
            return new XYZ(setX, setY, setZ);
        }

        // 평면의 법선벡터와 선을 교차시켜 교차하는 점을 구한다.
        public static XYZ GetPlaneLineIntersect(XYZ normal, XYZ pp, Line line)
        {
            // Same intersection written with plane constants: d = normal·pp and d1 =
            // normal·origin, so (d − d1)/d2 is the line parameter. There is no parallel check; a
            // direction perpendicular to the normal makes d2 zero and the coordinates non-finite.
            var lOri = line.Origin;
            double d = normal.X * pp.X + normal.Y * pp.Y + normal.Z * pp.Z;
            double d1 = normal.X * lOri.X + normal.Y * lOri.Y + normal.Z * lOri.Z;
            double d2 = normal.X * line.Direction.X + normal.Y * line.Direction.Y + normal.Z * line.Direction.Z;
            double x = line.Direction.X * (d - d1) / d2 + lOri.X;
            double y = line.Direction.Y * (d - d1) / d2 + lOri.Y;
            double z = line.Direction.Z * (d - d1) / d2 + lOri.Z;
            return new XYZ(x, y, z);
        }

        //평면의 노멀벡터와 입력된 벡터가 같은 방향인가?
        public static Boolean IsSameDirectionFace(Autodesk.Revit.DB.Face face, XYZ vec)
        {
            // Uses AlwVec, so the normals must match almost exactly.
            return IsSameDirectionFace(face, vec, RvGeomFuncs.AlwVec);
        }

        //평면의 노멀벡터와 입력된 벡터가 같은 방향인가?
        public static Boolean IsSameDirectionFace(Autodesk.Revit.DB.Face face, XYZ vec, double dAlw)
        {
            // A non-planar face is never treated as matching.
            var planarFace = face as PlanarFace;
            if (planarFace == null)
                return false;

            // The dot product must be within dAlw of +1, so an opposite normal fails; with unit
            // vectors this means the same direction.
            if (RvGeomFuncs.CompareDouble(vec.DotProduct(planarFace.FaceNormal), 1, dAlw) != 0)
                return false;

            return true;
        }

        public static Boolean GetDistanceToFace(Autodesk.Revit.DB.Face face, XYZ point, ref double dist)
        {
            // Measures the point's offset from the face's tangent plane at the UV minimum corner,
            // whether or not the point lies over the face. If the bounding box or frame cannot be
            // obtained, dist stays 0 and false is returned.
            dist = 0.0;
            // 평면을 기준점으로 변환해주는 메트릭스를 구한다.
            var bbOfFace = face.GetBoundingBox();
            if (bbOfFace == null)
                return false;

            // The derivative frame has the face normal as its Z axis, so after mapping the point
            // through the inverse, its Z coordinate is the offset along that normal.
            var mat = face.ComputeDerivatives(bbOfFace.Min);
            if (null == mat)
                return false;

            // 평면 기준으로 한 점의 위치를 구한다.
            var dispPoint = mat.Inverse.OfPoint(point);
            dist = Math.Abs(dispPoint.Z);
            return true;
        }

        // 평면상에 점을 법선에 수직인 방향으로 투영하여 투영점을 구하는 함수
        public static Boolean GetPlanePointProject(Autodesk.Revit.DB.Face face, XYZ point, XYZ projectVec, ref XYZ projectPoint)
        {
            // Only planar faces are projected; others return false with projectPoint at the
            // origin. The plane is taken in the face's own coordinates.
            projectPoint = new XYZ();

            var planarFace = face as PlanarFace;
            if (planarFace == null)
                return false;

            return GetPlanePointProject(planarFace.Origin, planarFace.FaceNormal, point, projectVec, ref projectPoint);
        }

        // 평면상에 점을 법선에 수직인 방향으로 투영하여 투영점을 구하는 함수
        public static Boolean GetPlanePointProject(Autodesk.Revit.DB.Face face, XYZ point, XYZ projectVec, Transform faceGeomMatrix, ref XYZ projectPoint)
        {
            // When faceGeomMatrix is given, such as the matrix returned by GetFaceNearest, the
            // face origin and normal are first mapped through it, so point and projectVec must be
            // in those outer coordinates.
            projectPoint = new XYZ();

            var planarFace = face as PlanarFace;
            if (planarFace == null)
                return false;

            var origin = planarFace.Origin;
            var normv = planarFace.FaceNormal;
            if (faceGeomMatrix != null)
            {
                origin = faceGeomMatrix.OfPoint(origin);
                normv = faceGeomMatrix.OfVector(normv);
            }

            return GetPlanePointProject(origin, normv, point, projectVec, ref projectPoint);
        }

        //평면상에 점을 법선에 수직인 방향으로 투영하여 투영점을 구하는 함수
        /// <summary>
        /// 평면상에 점을 법선에 수직인 방향으로 투영 하여 투영점을 구한다
        /// </summary>
        /// <param name="menPoint">평면상의 점</param>
        /// <param name="menVec">평면의 법선 벡터</param>
        /// <param name="point">투영될 점</param>
        /// <param name="projectVec">투영 벡터</param>
        /// <param name="projectPoint">투영 점</param>
        /// <returns>성공여부</returns>
        public static Boolean GetPlanePointProject(XYZ menPoint, XYZ menVec, XYZ point, XYZ projectVec, ref XYZ projectPoint)
        {
            // v is the signed distance of point from the plane, and moving t =
            // −v/(projectVec·normal) along projectVec cancels it. A projection direction lying in
            // the plane, with a dot product within AlwVal of zero, fails. Example: plane z = 0
            // with normal (0,0,1), point (1,2,5) and projectVec (0,0,1) give v = 5, t = −5 and the
            // point (1,2,0).
            double v = GetPlanePointDistance(point, menVec, menPoint);
            double plnNorDot = projectVec.DotProduct(menVec);
            if (RvGeomFuncs.CompareDouble(Math.Abs(plnNorDot), 0) <= 0)
            {
                projectPoint = new XYZ();
                return false;
            }

            double t = -v / plnNorDot;
            projectPoint = GetMovePoint(point, projectVec, t);
            return true;
        }

        //평면벡터 기준으로 기본벡터는 몇 도 차이일까?
        public static double GetPlaneRadian(XYZ menVec, XYZ baseVec, XYZ dirVec)
        {
            // AngleOnPlaneTo gives 0 to 2π from menVec to baseVec about dirVec. Angles above π are
            // shifted down by 2π, so the result falls in (−π, π]; 270 degrees becomes −90.
            var radian = menVec.AngleOnPlaneTo(baseVec, dirVec);
            if( RvGeomFuncs.CompareDouble(radian, 180.0 * Math.PI / 180) > 0 )
                return radian - 360.0 * Math.PI / 180;
            return radian;
        }

        //평면의 법선 벡터와 기본벡터 기준으로 반대에서 입력한 기본벡터상으로 투영한 벡터를 구한다.
        public static Boolean GetPlaneProjectVec(XYZ menVec, XYZ baseVec, ref XYZ projectVec)
        {
            // Builds the unit vector perpendicular to baseVec within the plane of baseVec and
            // menVec, on menVec's side. Unit inputs that are parallel within AlwVal fail with a
            // zero vector. Example: baseVec (1,0,0) and menVec (0.707,0.707,0) give bufVec1
            // (0,0,1) and bufVec2 (0,1,0); dt is 0.707, so the result is (0,1,0).
            projectVec = new XYZ();
            if (0 == RvGeomFuncs.CompareDouble(Math.Abs(baseVec.DotProduct(menVec)), 1))
                return false;

            XYZ bufVec1 = baseVec.CrossProduct(menVec).Normalize();
            XYZ bufVec2 = bufVec1.CrossProduct(baseVec).Normalize();
            double dt = menVec.DotProduct(bufVec2);
            projectVec = bufVec2;
            // A negative dt means bufVec2 points away from menVec, so it is flipped.
            if (RvGeomFuncs.CompareDouble(dt, 0) < 0)
                projectVec = bufVec2.Negate();
            return true;
        }
        /// <summary>
        /// Builds a plane from the normal and origin, then a sketch plane on it. Any exception from
        /// either step is swallowed and null returned. Adding the sketch plane needs an open
        /// transaction.
        /// </summary>
        public static Autodesk.Revit.DB.SketchPlane CreateSketchPlane(Document doc, XYZ normVec, XYZ pos)
        {
            SketchPlane bufSketchPlane = null;
            try
            {
                Autodesk.Revit.DB.Plane bufPlane = Plane.CreateByNormalAndOrigin(normVec, pos);
                if (null == bufPlane)
                    return null;

                bufSketchPlane = SketchPlane.Create(doc, bufPlane); // 에러 발생지점
            }
            catch (System.Exception)
            {
            }
            return bufSketchPlane;
        }

        // GeometryElement 에서 추출한 곡선 또는 솔리드와 그 Transform
        public class RvElemSolidAndCueve
        {
            /// <summary>
            /// Each entry holds either a curve or a solid, flagged by GeomType; the other member is
            /// null.
            /// </summary>
            public enum GeomTypeVal { SOLID, CURVE, NONE};
            private GeomTypeVal geomType = GeomTypeVal.NONE;
            /// <summary>
            /// Transform from the entry's own coordinates to those of the element's geometry. It is
            /// null for items at the top level and for everything reached through instance
            /// geometry.
            /// </summary>
            private Transform geomMat;
            private Curve geomCurve;
            private Solid geomSolid;
            public GeomTypeVal GeomType { get { return geomType; } set { geomType = value; } }
            public Transform GeomMatrix { get { return geomMat; } set { geomMat = value; } }
            public Curve GeomCurve { get { return geomCurve; } set { geomCurve = value; } }
            public Solid GeomSolid { get { return geomSolid; } set { geomSolid = value; } }

            public RvElemSolidAndCueve(Curve curve, Transform mat)
            {
                GeomType = GeomTypeVal.CURVE;
                GeomMatrix = mat;
                GeomCurve = curve;
                GeomSolid = null;
            }
            public RvElemSolidAndCueve(Solid solid, Transform mat)
            {
                GeomType = GeomTypeVal.SOLID;
                GeomMatrix = mat;
                GeomCurve = null;
                GeomSolid = solid;
            }
        }

        #region geomList
        // GeometryElement 에서 곡선과 솔리드를 추출(geomList 재호출시 구분 필요, bSymbolGeometry : 심볼지오매트릭 우선)
        public static void GetCurvesAndSolids(GeometryElement geomElem, Boolean bSymbolGeometry, ref List<RvElemSolidAndCueve> geomList, Transform trs = null)
        {
            // Appends to geomList without clearing it, so entries from earlier calls stay. Curves
            // and solids are recorded with the transform accumulated so far; geometry of other
            // kinds, such as points or meshes, is skipped.
            foreach (var obj in geomElem)
            {
                Curve curve = obj as Curve;
                if (null != curve)
                {
                    RvElemSolidAndCueve buf = new RvElemSolidAndCueve(curve, trs);
                    geomList.Add(buf);
                    continue;
                }
                Solid solid = obj as Solid;
                if (null != solid)
                {
                    RvElemSolidAndCueve buf = new RvElemSolidAndCueve(solid, trs);
                    geomList.Add(buf);
                    continue;
                }
                GeometryInstance gi = obj as GeometryInstance;
                if (null != gi)
                {
                    // The outer transform times the instance transform applies the instance
                    // placement first and the outer placement second, so nested instances compose
                    // from the inside out.
                    Transform tmpM = bSymbolGeometry ? (trs != null ? trs.Multiply(gi.Transform) : gi.Transform) : trs;
                    GeometryElement gi_geo;
                    // Symbol geometry is in the family's own coordinates, so the recorded
                    // transform (composed with the outer one) is needed to place it in the model.
                    // Instance geometry is already in the model and keeps the outer transform.
                    if (bSymbolGeometry)
                        gi_geo = gi.GetSymbolGeometry();
                    else
                        gi_geo = gi.GetInstanceGeometry();
                    // Recurses into the nested geometry, so instances within instances are
                    // flattened too.
                    GetCurvesAndSolids(gi_geo, bSymbolGeometry, ref geomList, tmpM);
                }
            }
        }
        /// <summary>
        /// Gets the geometry with references computed and starts the walk with no transform.
        /// </summary>
        public static void GetCurvesAndSolids(FamilyInstance famInst, Boolean bSymbolGeometry, ref List<RvElemSolidAndCueve> geomList)
        {
            Autodesk.Revit.DB.Options options = new Autodesk.Revit.DB.Options();
            options.ComputeReferences = true;
            
            GetCurvesAndSolids(famInst.get_Geometry(options), bSymbolGeometry, ref geomList);
        }
        #endregion
        // 인접한 솔리드를 찾는다.
        public static int GetSolidFaceNearest(List<RvElemSolidAndCueve> geomList, XYZ point, XYZ normv, double dNearAlw, Boolean bInclude, int nSolidPriority, ref Solid nearSolid, ref Autodesk.Revit.DB.Face nearFace, ref Transform nearFaceGeomMatrix)
        {
            // Scans every solid entry and keeps the planar face closest to the point among those
            // whose normal matches normv; ties are settled by nSolidPriority. Results go out
            // through the ref parameters.
            double minDist = double.MaxValue;
            double dist = 0.0;
            double setValue = default(Double);
            nearSolid = null;
            nearFace = null;
            nearFaceGeomMatrix = null;

            // refrenSize is the tie-break reference, the UV bounding-box length of the current
            // best face. Priority 1 prefers the smaller and starts at the largest double; priority
            // 2 prefers the larger and starts at the smallest; other values leave it at 0.
            // Example: two faces 0.05 away with lengths 2 and 3 end as the face of length 3 under
            // priority 2, and of length 2 under priority 1.
            double refrenSize = 0;
            if (nSolidPriority == 1)
                refrenSize = Double.MaxValue;
            else if (nSolidPriority == 2)
                refrenSize = Double.MinValue;

            foreach (var rvec in geomList)
            {
                if (rvec.GeomType != RvElemSolidAndCueve.GeomTypeVal.SOLID)
                    continue;

                Solid buf = rvec.GeomSolid;
                if (buf == null)
                    continue;

                // The point and normal are mapped into the entry's own coordinates through the
                // inverse of its transform, because its solid's faces are stored there.
                XYZ bufPnt = point;
                XYZ bufVec = normv;
                if (rvec.GeomMatrix != null)
                {
                    bufPnt = rvec.GeomMatrix.Inverse.OfPoint(point);
                    bufVec = rvec.GeomMatrix.Inverse.OfVector(normv);
                }

                FaceArray faceArr = buf.Faces;
                foreach (Autodesk.Revit.DB.Face bufFace in faceArr)
                {
                    // Face 가 법선과 평행하지 않으면 제외
                    if (!RvGeomFuncs.IsSameDirectionFace(bufFace, bufVec))
                        continue;

                    // With bInclude, only planar faces for which Project returns a result are
                    // measured, using the distance to the projected point. Otherwise the distance
                    // is the offset from the face plane given by GetDistanceToFace, wherever the
                    // point lies.
                    if (bInclude)
                    {
                        // 점을 포함하여 평면에 대한 투영길이를 구한다.
                        var planarFace = bufFace as PlanarFace;
                        if (planarFace == null)
                            continue;
                        var pnt = planarFace.Project(bufPnt);
                        if (pnt == null)
                            continue;
                        dist = pnt.Distance;
                    }
                    else
                    {
                        if (!RvGeomFuncs.GetDistanceToFace(bufFace, bufPnt, ref dist))
                            continue;
                    }

                    // Faces farther than dNearAlw are ignored, so when none qualify, all three
                    // outputs stay null.
                    if (RvGeomFuncs.CompareDouble(dist, dNearAlw) > 0)
                        continue;

                    // A strictly closer face always wins. A distance equal to the best within
                    // AlwVal goes to the size tie-break below, and an equal size lets the later
                    // face replace the earlier one.
                    int nCom = RvGeomFuncs.CompareDouble(dist, minDist);
                    if (nCom > 0)
                        continue;

                    // The tie-break size is the length of the UV bounding box's maximum corner, a
                    // parameter-space value rather than the face area.
                    var boundBox = bufFace.GetBoundingBox();
                    var biuMax = boundBox.Max.GetLength();
                    var biuMin = boundBox.Min.GetLength();
                    setValue = biuMax;
                    if (nCom == 0)
                    {
                        nCom = RvGeomFuncs.CompareDouble(setValue, refrenSize);
                        if (nSolidPriority == 1 && nCom > 0 ||
                            nSolidPriority == 2 && nCom < 0)
                            continue;
                    }
                    // The winning face's transform is stored with it, so callers can map the face
                    // back out.
                    refrenSize = setValue;
                    minDist = dist;
                    nearSolid = buf;
                    nearFace = bufFace;
                    nearFaceGeomMatrix = rvec.GeomMatrix;
                }
            }
            return 0;
        }

        // 인접한 솔리드를 찾는다.
        public static int GetSolidFaceNearest(List<RvElemSolidAndCueve> geomList, XYZ point, XYZ normv, double dNearAlw, Boolean bInclude, int nSolidPriority, ref Solid nearSolid, ref Autodesk.Revit.DB.Face nearFace)
        {
            // Drops the transform; the face stays in its entry's coordinates.
            Transform buf = null;
            return GetSolidFaceNearest(geomList, point, normv, dNearAlw, bInclude, nSolidPriority, ref nearSolid, ref nearFace, ref buf);
        }

        // Solid를 Cutting한다 (DB 변경)
        public static Boolean SolidVoidCutting(Document doc, ElementId cutElemId, ElementId cuttingElmId)
        {
            // Looks up both ids and fails when either element is missing.
            Element cutElem = doc.GetElement(cutElemId);
            Element cuttingElem = doc.GetElement(cuttingElmId);
            if (cutElem == null || cuttingElem == null)
                return false;

            // Adds the void cut only when Revit allows the element to be cut by a void; any
            // exception during the check or the cut returns false. Needs an open transaction.
            try
            {
                if (InstanceVoidCutUtils.CanBeCutWithVoid(cutElem))
                {
                    InstanceVoidCutUtils.AddInstanceVoidCut(doc, cutElem, cuttingElem);
                }
                else
                {
                    return false;
                }
            }
            catch (System.Exception)
            {
                return false;
            }
            return true;
        }

        // Solid끼리 Cutting한다. (DB 변경)
        public static Boolean SolidFormCutting(Document doc, ElementId cutElemId, ElementId cuttingElmId)
        {
            // Same lookups as SolidVoidCutting.
            Element cutElem = doc.GetElement(cutElemId);
            Element cuttingElem = doc.GetElement(cuttingElmId);
            if (cutElem == null || cuttingElem == null)
                return false;

            CutFailureReason que = default(CutFailureReason);
            // Asks whether cuttingElem can cut cutElem and discards the reason. Unlike
            // SolidVoidCutting, there is no exception handling here, so an error from adding the
            // cut propagates to the caller.
            if (SolidSolidCutUtils.CanElementCutElement(cuttingElem, cutElem, out que))
            {
                SolidSolidCutUtils.AddCutBetweenSolids(doc, cutElem, cuttingElem);
            }
            else
                return false;

            return true;
        }
        // 원점이 2D에서 x,y  0.0 에 위치한다는 가정하에 계산된함수
        // Revit 잘못된 호출로 면이 뒤집혀 폴리곤을 구한다
        // 양수는 원점기준 상 우 하 순으로 되어있다.
        // 음수는 원점기준 좌 하 우 상 순으로 되어있다.
        public static void DebugFacePolygon(XYZ pos, XYZ vec, Autodesk.Revit.DB.Face face)
        {
            XYZ st = FeetToMm(pos);
            var list = face.GetEdgesAsCurveLoops();
            foreach (var fb in list)
            {
                foreach (var fc in fb)
                {
                    XYZ ep = FeetToMm(fc.GetEndPoint(0));
                    XYZ ep2 = FeetToMm(fc.GetEndPoint(1));
                }
            }
        }

        public static void DebugFace(Autodesk.Revit.DB.Face face, Transform trans = null)
        {
            XYZ normvec = face.ComputeNormal(new UV(0.0, 0.0));
            if(trans != null)
                normvec = trans.OfVector(normvec);

            for (int i = 0; i < face.EdgeLoops.Size; i++)
            {
                EdgeArray eLoop = face.EdgeLoops.get_Item(i);

                for (int j = 0; j < eLoop.Size; j++)
                {
                    Edge edge = eLoop.get_Item(j);
                    IList<XYZ> xyzList2 = edge.Tessellate();
                    for (int k = 0; k < xyzList2.Count; k++)
                    {
                        XYZ xyz1 = xyzList2[k];
                        if (trans != null)
                            xyz1 = trans.OfPoint(xyz1);
                        xyz1 = RvGeomFuncs.FeetToMm(xyz1);
                    }

                }
            }
        }


        /// <summary>
        /// Extrudes the loops by dDist feet along extrudeVec. A distance not above zero (within
        /// AlwVal) returns null.
        /// </summary>
        public static Solid CreateExtrusionSolid(List<CurveLoop> curveLoops, double dDist, XYZ extrudeVec, ElementId materId = null, ElementId graphicsStyleId = null)
        {
            if (0>=CompareDouble(dDist, 0))
                return null;

            // Null material or graphics-style ids become InvalidElementId before the solid options
            // are built.
            ElementId materialElementId  = materId!=null? materId : ElementId.InvalidElementId;
            ElementId graphicsStyleElementId = graphicsStyleId != null? graphicsStyleId : ElementId.InvalidElementId;
            SolidOptions sldOpt = new SolidOptions(materialElementId, graphicsStyleElementId);
            return GeometryCreationUtilities.CreateExtrusionGeometry(curveLoops, extrudeVec, dDist, sldOpt);
        }

        public static int BooleanOperations(ref DirectShape rsShape, DirectShape dShape1, DirectShape dShape2, BooleanOperationsType opeType)
        {
            rsShape = null;
            return 0;
        }

        // Solid의 볼륨을 구한다.
        public static double GetDirectShapeVolueme(Document document, DirectShape ds)
        {
            // Measures the shape's type element when its id is non-negative and the element
            // exists, and otherwise the shape itself. The result is in cubic feet, and 0 for a
            // null shape.
            double volumn = 0.0;

            if (ds == null)
                return volumn;

            Element elmTmp = null;
            ElementId typId;
            typId = ds.GetTypeId();
            // The id is parsed from its text form; a negative id, such as an invalid one, skips
            // the lookup.
            int typeId2 = int.Parse(typId.ToString());
            if (typeId2 >= 0)
            {
                elmTmp = document.GetElement(typId);
            }
            if (elmTmp == null)
                elmTmp = ds;

            if (elmTmp == null)
                return volumn;

            volumn = GetVolueme(document, elmTmp);
            return volumn;
        }

        /// <summary>
        /// Measures only the instance's type element and returns 0 when that element is missing;
        /// unlike the DirectShape version, it never falls back to the instance.
        /// </summary>
        public static double GetFamilyInstanceVolueme(Document document, FamilyInstance fm)
        {
            double volumn = 0.0;

            if (fm == null)
                return volumn;
            Element elmTmp = null;
            ElementId typId;
            typId = fm.GetTypeId();
            int typeId2 = int.Parse(typId.ToString());
            if (typeId2 >= 0)
            {
                elmTmp = document.GetElement(typId);
            }
            if (elmTmp == null)
                return volumn;

            volumn = GetVolueme(document, elmTmp);
            return volumn;
        }

        // Solid의 볼륨을 구한다.
        public static double GetVolueme(Document document, Element elm)
        {
            // Sums, in cubic feet, the volumes of solids that sit directly in the element's
            // geometry. Solids nested inside geometry instances are not reached, and volumes
            // within AlwVal of zero are skipped.
            double volumn = 0.0;

            if (elm == null)
                return volumn;

            List<Solid> cListSolid = new List<Solid>();

            Autodesk.Revit.DB.Options options = new Autodesk.Revit.DB.Options();
            options.ComputeReferences = true;
            var geomElem = elm.get_Geometry(options);
            if (geomElem == null)
                return volumn;
            foreach (var obj in geomElem)
            {
                Solid solid = obj as Solid;
                if (null != solid)
                    cListSolid.Add(solid);
            }
            foreach (var sld in cListSolid)
            {
                if( !RvGeomFuncs.IsZero(sld.Volume))
                    volumn += sld.Volume;
            }
            return volumn;
        }

        /// <summary>
        /// Mirrors the elements across the plane through mrPoint with normal mrNorm, copying them
        /// when bCopise is true, and returns Revit's result list. Needs an open transaction.
        /// </summary>
        public static IList<ElementId> MirrorElements(Document doc, IList<ElementId> mrElemList, XYZ mrPoint, XYZ mrNorm, Boolean bCopise = false)
        {
            var plane = Autodesk.Revit.DB.Plane.CreateByNormalAndOrigin(mrNorm, mrPoint);
            if (plane == null)
                return null;
            return ElementTransformUtils.MirrorElements(doc, mrElemList, plane, bCopise);
        }

        // 반원기둥 형태의 단면을 OriginXYZ 위치를 원점으로 하여 회전시켜 Solid를 생성한다.
        // nHalf 1 - 0~180도 회전, -1 - -180~0도 회전, 그 외 - 360도 회전
        public static Solid CreateSphereCapSolid(XYZ center, XYZ basisX, XYZ basisY, double dRadius, double dThick,
            int nHalf = 1, ElementId materId = null, ElementId graphicsStyleId = null)
        {
            // center, dRadius and dThick are in millimetres and converted to feet here. The
            // profile is a half ring in the world XY plane with outer radius dRadius and inner
            // radius dRadius − dThick, so dThick must stay below dRadius. Example: radius 100 and
            // thickness 10 give an inner radius of 90 mm, with end strips from −100 to −90 and
            // from 90 to 100 along X.
            double FeetRadius = RvGeomFuncs.MmToFeet(dRadius);
            double FeetThick = RvGeomFuncs.MmToFeet(dThick);

            // face 생성을 위한 circle 을 center를 원점으로 하여 만든다.
            var plnOut = Plane.CreateByOriginAndBasis(RvGeomFuncs.MmToFeet(center), XYZ.BasisX, XYZ.BasisY);
            // The inner plane's X axis is reversed, so its arc from 0 to π runs from the −X side
            // over +Y to +X, the opposite way to the outer arc. With the two strips, the four
            // curves join head to tail into one closed loop.
            var plnInn = Plane.CreateByOriginAndBasis(RvGeomFuncs.MmToFeet(center), XYZ.BasisX.Negate(), XYZ.BasisY);
            Autodesk.Revit.DB.Arc outCir1 = Autodesk.Revit.DB.Arc.Create(plnOut, FeetRadius, 0, Math.PI);
            Autodesk.Revit.DB.Arc innCir2 = Autodesk.Revit.DB.Arc.Create(plnInn, FeetRadius - FeetThick, 0, Math.PI);
            Autodesk.Revit.DB.Line inLine1 = Autodesk.Revit.DB.Line.CreateBound(RvGeomFuncs.MmToFeet(new XYZ(center.X - dRadius, center.Y, center.Z)), RvGeomFuncs.MmToFeet(new XYZ(center.X - dRadius + dThick, center.Y, center.Z)));
            Autodesk.Revit.DB.Line outLine2 = Autodesk.Revit.DB.Line.CreateBound(RvGeomFuncs.MmToFeet(new XYZ(center.X + dRadius - dThick, center.Y, center.Z)), RvGeomFuncs.MmToFeet(new XYZ(center.X + dRadius, center.Y, center.Z)));

            // CurveLoop를 만들고 revolve 면을 그린다.
            CurveLoop profileLoop = new CurveLoop();
            // Each appended curve must start where the previous one ended, so the outer arc, left
            // strip, inner arc and right strip go in this order.
            profileLoop.Append(outCir1);
            profileLoop.Append(inLine1);
            profileLoop.Append(innCir2);
            profileLoop.Append(outLine2);

            // BasisX와 BasisY 가 만나 BasisZ 펴면이 만들어지도록 transform 한다.
            // The profile already stands at the centre in feet, so it is turned about the centre.
            XYZ bcenter = basisX.CrossProduct(basisY);
            // A rotation taking world X and Y to basisX and basisY. Placed between a move of
            // center to the origin and a move back, it turns the profile about center into the
            // plane of basisX and basisY.
            Transform trans3d = RvGeomFuncs.GetTransformFromVector(XYZ.Zero, basisX, basisY, bcenter);
            if (trans3d != null)
                profileLoop.Transform(Transform.CreateTranslation(RvGeomFuncs.MmToFeet(center)).Multiply(trans3d)
                    .Multiply(Transform.CreateTranslation(RvGeomFuncs.MmToFeet(center).Negate())));

            List<CurveLoop> lstcol = new List<CurveLoop>(1);
            lstcol.Add(profileLoop);

            // 횡방향면이 아닌 좀더 중심선에 가까운 screen position 이 필요하기에 center 를 원점으로 한다.
            Frame axisBasis = new Frame(RvGeomFuncs.MmToFeet(center), basisY, bcenter, basisX);
            // The frame's Z axis is basisX, the diameter line of the half ring, so revolving about
            // it sweeps the ring into a spherical shell, with angle 0 at basisY, where the profile
            // lies. nHalf 1 sweeps 0 to π toward basisX×basisY, −1 sweeps −π to 0 on the opposite
            // side, and any other value gives the full 2π.
            double dstart = 0;
            double dend = 2 * Math.PI;
            if (nHalf == 1) // 반원 기둥
                dend = Math.PI;
            else if (nHalf == -1)
            {
                dstart = -Math.PI;
                dend = 0;
            }
            // Null material or style ids fall back to InvalidElementId, as in
            // CreateExtrusionSolid.
            ElementId materialElementId = materId != null ? materId : ElementId.InvalidElementId;
            ElementId graphicsStyleElementId = graphicsStyleId != null ? graphicsStyleId : ElementId.InvalidElementId;
            SolidOptions sldOpt = new SolidOptions(materialElementId, graphicsStyleElementId);
            return GeometryCreationUtilities.CreateRevolvedGeometry(axisBasis, lstcol, dstart, dend, sldOpt);
        }

        // 점과 볼륨 목록으로 무게중심을 구한다.
        public static XYZ GetCenterOfGravity(List<XYZ> gravityList, List<double>volumeList, double dUnitWeight = 7.85)
        {
            // Volume-weighted average of the points. The unit weight multiplies every term equally
            // and cancels, so only the volumes matter unless it is zero. Lists of different length
            // give XYZ.Zero, and empty lists give NaN coordinates because the sum is zero.
            // Example: (0,0,0) with volume 1 and (10,0,0) with volume 3 give x = 30/4 = 7.5.
            if (gravityList.Count != volumeList.Count)
                return XYZ.Zero;

            double d1 = 0;
            double d2 = 0;
            double d3 = 0;
            double dSum = 0;
            for (int i = 0; i < gravityList.Count; ++i)
            {
                var buf1 = gravityList[i];
                var buf2 = volumeList[i]*dUnitWeight;
                d1 += buf1.X * buf2;
                d2 += buf1.Y * buf2;
                d3 += buf1.Z * buf2;
                dSum += buf2;
            }
            double x = d1 / dSum;
            double y = d2 / dSum;
            double z = d3 / dSum;
            
            return new XYZ(x,y,z);
        }


        // 어셈블리의 질심을 구한다.
        public static XYZ GetAssemblyCenterOfGravity(Document DbDoc, AssemblyInstance asmInst, double dUnitWeight = 7.85)
        {
            // Collects the centroid and volume of each positive-volume solid in each member's
            // instance geometry, then averages the centroids by volume.
            List<ElementId> idList = new List<ElementId>();
            List<XYZ> pntList = new List<XYZ>();
            List<double> volumeList = new List<double>();
            idList.Clear();
            pntList.Clear();
            volumeList.Clear();

            var listmem = asmInst.GetMemberIds();
            foreach (var memid in listmem)
            {
                var clist = new Autodesk.Revit.DB.CurveArray();
                List<RvElemSolidAndCueve> geomList = new List<RvElemSolidAndCueve>();
                Autodesk.Revit.DB.Options options = new Autodesk.Revit.DB.Options();
                options.ComputeReferences = true;
                // Instance geometry is already in model coordinates and its flattened entries
                // carry no transform, so centroids can be used as read.
                GetCurvesAndSolids(DbDoc.GetElement(memid).get_Geometry(options), false, ref geomList);
                foreach (var rvec in geomList)
                {
                    if (rvec.GeomType != RvElemSolidAndCueve.GeomTypeVal.SOLID)
                        continue;

                    Solid buf = rvec.GeomSolid;
                    if (buf == null)
                        continue;

                    double dvolume = buf.Volume;
                    // Empty or near-empty solids are skipped, so they add nothing to the weighted
                    // sums.
                    if (RvGeomFuncs.CompareDouble(dvolume, 0.0) <=0 )
                        continue;

                    XYZ cent = buf.ComputeCentroid();
                    if (RvGeomFuncs.CompareDouble(dvolume, 0.0) <= 0)
                        continue;

                    volumeList.Add(dvolume);
                    pntList.Add(cent);
                    idList.Add(memid);
                }
            }
            return RvGeomFuncs.GetCenterOfGravity(pntList, volumeList, RvGeomFuncs.m_dUnitWeightPL);
        }
        /// <summary>
        /// Reads the assembly's bounding box in targetView, or in the active view when none is
        /// given. Returns −1 when there is no box, 0 when its corners coincide within AlwPnt, and 1
        /// with the corners copied out; in the first two cases both outputs stay at the origin.
        /// </summary>
        public static int GetAssemblyBoundingBox(ref XYZ assemblyMin, ref XYZ assemblyMax,
            Document DbDoc, AssemblyInstance asmInst, Autodesk.Revit.DB.View targetView = null)
        {
            double asMinX = double.MaxValue, asMinY = double.MaxValue, asMinZ = double.MaxValue;
            double asMaxX = double.MinValue, asMaxY = double.MinValue, asMaxZ = double.MinValue;

            assemblyMin = new XYZ(0.0, 0.0, 0.0);
            assemblyMax = new XYZ(0.0, 0.0, 0.0);

            var view = targetView;
            if (view == null)
                view = DbDoc.ActiveView;

            BoundingBoxXYZ bbx = asmInst.get_BoundingBox(view);
            if (bbx == null)
                return -1;

            if (RvGeomFuncs.IsEqualXYZ(bbx.Min, bbx.Max, RvGeomFuncs.AlwPnt))
                return 0;

            assemblyMin = bbx.Min;
            assemblyMax = bbx.Max;
            
            return 1;
        }



        /// <summary>
        /// Unit direction from pnt1 to pnt2, taken from a bound line, or null when the points match
        /// within AlwVec on every axis.
        /// </summary>
        public static XYZ GetVector(XYZ pnt1, XYZ pnt2)
        {
            if (RvGeomFuncs.IsEqualXYZ(pnt1, pnt2, RvGeomFuncs.AlwVec))
                return null;

            Line curve = Line.CreateBound(pnt1, pnt2);
            if (curve == null)
                return null;

            return curve.Direction;
        }
        /// <summary>
        /// Builds a frame at orign with X along baseX. Z is taken as X × Y, and Y is rebuilt as Z ×
        /// X, so Y is perpendicular to X even when baseY is not. The axes are unit length only when
        /// baseX and baseY are already perpendicular.
        /// </summary>
        public static Transform GetTransformFromVector(XYZ orign, XYZ baseX, XYZ baseY, XYZ baseZ)
        {
            var newDirX = baseX.Normalize();
            var newDirY = baseY.Normalize();
            var newDirectionZ = newDirX.CrossProduct(newDirY);
            newDirY = newDirectionZ.CrossProduct(newDirX);

            Transform newTransform = Transform.Identity;
            newTransform.BasisX = newDirX;
            newTransform.BasisY = newDirY;
            newTransform.BasisZ = newDirectionZ;
            newTransform.Origin = orign;
            return newTransform;
        }

        #region 피복제작 회전을 위한 Transform
        /// <summary>
        /// newTrans is the same Transform object as mat, so mat itself is changed and returned. The
        /// axis chosen by nAxis (0 X, 1 Y, otherwise Z) stays fixed; the next axis in cyclic order
        /// is rotated about it by dRot, and the third is rebuilt as their cross product, keeping
        /// the frame right-handed.
        /// </summary>
        public static Transform RotatedTransform(Transform mat, int nAxis, double dRot)
        {
            Transform newTrans = mat;
            XYZ xbasis = null;
            if (nAxis == 0) xbasis = mat.BasisX;
            else if (nAxis == 1) xbasis = mat.BasisY;
            else xbasis = mat.BasisZ;
            XYZ ybasis = null;
            if (nAxis == 0) ybasis = mat.BasisY;
            else if (nAxis == 1) ybasis = mat.BasisZ;
            else ybasis = mat.BasisX;

            // bas1 is the rotated next axis; bas2, the fixed axis crossed with it, completes the
            // triple.
            XYZ bas1 = RotatedVector(ybasis, dRot, xbasis);
            XYZ bas2 = xbasis.CrossProduct(bas1).Normalize();
            if (nAxis == 0)
            {
                newTrans.BasisY = bas1;
                newTrans.BasisZ = bas2;
            }
            else if (nAxis == 1)
            {
                newTrans.BasisZ = bas1;
                newTrans.BasisX = bas2;
            }
            else
            {
                newTrans.BasisX = bas1;
                newTrans.BasisY = bas2;
            }
            return newTrans;
        }
        /// <summary>
        /// Rotates vec by dRad about axisVec with the Rodrigues rotation matrix, which assumes a
        /// unit axis; an angle within AlwVal of zero returns an unrotated copy. Positive angles
        /// turn counterclockwise looking down the axis. Example: (1,0,0) rotated by π/2 about
        /// (0,0,1) gives (0,1,0).
        /// </summary>
        public static XYZ RotatedVector(XYZ vec, double dRad, XYZ axisVec)
        {
            XYZ outVec = new XYZ(vec.X, vec.Y, vec.Z);
            if (0 == RvGeomFuncs.CompareDouble(dRad, 0))
                return outVec;

            XYZ point = new XYZ(vec.X, vec.Y, vec.Z);
            XYZ axisV = new XYZ(axisVec.X, axisVec.Y, axisVec.Z);
            XYZ[] rotMat = new XYZ[3];
            double a = 0.0, b = 0.0, c = 0.0;

            // ff is 1 − cos θ, the factor shared by the axis-product terms of every matrix entry.
            double ff = 1.0 - Math.Cos(dRad);
            a = axisV.X;
            b = axisV.Y;
            c = axisV.Z;

            rotMat[0] = new XYZ(Math.Cos(dRad) + a * a * ff, a * b * ff - c * Math.Sin(dRad), c * a * ff + b * Math.Sin(dRad));

            rotMat[1] = new XYZ(a * b * ff + c * Math.Sin(dRad), Math.Cos(dRad) + b * b * ff, b * c * ff - a * Math.Sin(dRad));

            rotMat[2] = new XYZ(c * a * ff - b * Math.Sin(dRad), b * c * ff + a * Math.Sin(dRad), Math.Cos(dRad) + c * c * ff);

            double dData = 0;
            int i = 0;
            double[] array = new double[3];
            // Each output component is the dot product of one matrix row with the input.
            for (i = 0; i < 3; i++)
            {
                dData = 0;	// Init
                dData += rotMat[i].X * point.X;	// x
                dData += rotMat[i].Y * point.Y;	// y
                dData += rotMat[i].Z * point.Z;	// z

                array[i] = dData;
            }
            outVec = new XYZ(array[0], array[1], array[2]);

            return outVec;
        }
        #endregion

        // 두 벡터 사이의 각도를 구한다.
        public static double GetVectorAbsoluteAngle2d(UV vec1, UV vec2)
        {
            // UV.AngleTo is measured anticlockwise from vec1, in 0..2π, so it tells which way vec2 lies.
            double dAngle = vec1.AngleTo(vec2);
            double crossZ = vec1.CrossProduct(vec2);
            
            return dAngle;
        }

        // 두 벡터를 XY 평면에 투영하여 사이의 각도를 구한다.
        public static double GetVectorAbsoluteAngle2d(XYZ vec1, XYZ vec2)
        {
            // Projects both vectors onto XY and normalises them before taking the anticlockwise
            // angle from the first to the second.
            UV[] bufVec = new UV[2];

            UV vc1 = new UV(vec1.X, vec1.Y);
            bufVec[0] = vc1.Normalize();
            UV vc2 = new UV(vec2.X, vec2.Y);
            bufVec[1] = vc2.Normalize();

            return GetVectorAbsoluteAngle2d(bufVec[0], bufVec[1]);
        }
        #region Analytical Point
        /// <summary>
        /// 구조선의 기준선을 가져온다
        /// </summary>
        /// <param name="start">기줄선의 시작점</param>
        /// <param name="end">기준선의 끝점</param>
        /// <param name="bFeetToMm">feet를 mm로 변환할것인가?</param>
        /// <returns></returns>
        public static Boolean GetAnalyticalPoint(AnalyticalElement am, out XYZ start, out XYZ end, Boolean bFeetToMm = true)
        {
            // The outputs start at the origin and stay there on failure. Only the two endpoints of
            // the analytical curve are read, so an arc is reduced to its ends; with bFeetToMm they
            // are converted from feet to millimetres.
            start = new XYZ();
            end = new XYZ();
            if (am == null)
                return false;
            var crv = am.GetCurve();
            if (crv == null)
                return false;
            start = crv.GetEndPoint(0);
            end = crv.GetEndPoint(1);
            if (bFeetToMm)
            {
                start = RvGeomFuncs.FeetToMm(start);
                end = RvGeomFuncs.FeetToMm(end);
            }
            return true;
        }

        /// <summary>
        /// 구조선의 기준선을 가져온다
        /// </summary>
        /// <param name="doc">Faimlyinstance가 위치하는 DB</param>
        /// <param name="inst">Subject</param>
        /// <param name="start">기줄선의 시작점</param>
        /// <param name="end">기준선의 끝점</param>
        /// <param name="bFeetToMm">feet를 mm로 변환할것인가?</param>
        /// <returns></returns>
        public static Boolean GetAnalyticalPoint(Document doc, FamilyInstance inst, out XYZ start, out XYZ end, Boolean bFeetToMm = true)
        {
            // On failure, start and end remain at the origin, as with the analytical element.
            start = new XYZ();
            end = new XYZ();
            if (doc == null)
                return false;

            // Looks up the analytical element associated with the instance through the document's
            // association manager, then reads its endpoints.
            AnalyticalToPhysicalAssociationManager analyAssMgr = AnalyticalToPhysicalAssociationManager.GetAnalyticalToPhysicalAssociationManager(doc);
            if (analyAssMgr == null)
                return false;
            Autodesk.Revit.DB.Structure.AnalyticalElement analyElem = null;

            if (!GetAnalyticalElement(doc, analyAssMgr, inst, out analyElem) || analyElem == null)
                return false;

            return GetAnalyticalPoint(analyElem, out start, out end, bFeetToMm);
        }
        /// <summary>
        /// 구조선의 기준선을 이동하여 변경시킨다.(AnalyticalElementSelectorValue : PLATE는 무시하면 좋을텐데? 구현된건 /FIRST, SECOND)
        /// </summary>
        /// <param name="doc">DB</param>
        /// <param name="anModel">Analytical Model 객체</param>
        /// <param name="anSelect">Analytacal Model의 시작,끝 결정</param>
        /// <param name="ptMove">이동시킬 포인터</param>
        /// <returns>성공여부</returns>
        public static Boolean SetAnalyticalMemberLine(Document dbDoc, AnalyticalElement anModel, AnalyticalElementSelector anSelect, XYZ ptMove)
        {
            // Only AnalyticalMember elements are changed; others return false. The curve is
            // replaced by a straight bound line between the unchanged end and ptMove. ptMove
            // replaces the start for the Start selector and the end for any other value. ptMove is
            // used as given, so it must be in internal feet like the curve. Needs an open
            // transaction.
            Boolean bRes = false;
            var analyticalModel = anModel as AnalyticalMember;
            if (analyticalModel == null)
                return bRes;

            Line bufLine = null;
            var line = anModel.GetCurve();
            XYZ pntBuf1 = line.GetEndPoint(0);
            XYZ pntBuf2 = line.GetEndPoint(1);
            if (anSelect == AnalyticalElementSelector.Start)
                pntBuf1 = ptMove;
            else
                pntBuf2 = ptMove;
            bufLine = Line.CreateBound(pntBuf1, pntBuf2);
            analyticalModel.SetCurve(bufLine);
            bRes = true;
            return bRes;
        }
        /// <summary>
        /// 구조선의 기준선을 이동하여 변경시킨다.(AnalyticalElementSelectorValue : PLATE면 무시하면 좋을텐데? 구현된건 /FIRST, SECOND)
        /// </summary>
        /// <param name="doc">DB</param>
        /// <param name="anModel">Analytical Model 객체</param>
        /// <param name="anSelect">Analytacal Model의 시작,끝 결정</param>
        /// <param name="ptMove">이동시킬 포인터</param>
        /// <returns>성공여부</returns>
        public static Boolean SetAnalyticalNodeOffset(Document dbDoc, AnalyticalElement anModel, AnalyticalElementSelector anSelect, XYZ ptCur, XYZ ptMove)
        {
            // Forwards to SetAnalyticalMemberLine, moving the selected end to ptMove.
            return RvGeomFuncs.SetAnalyticalMemberLine(dbDoc, anModel, anSelect, ptMove);
        }
        /// <summary>
        /// 구조선 유형중에 서 FamilyInstance와 관련된 유형을 가져온다
        /// </summary>
        /// <param name="doc">모델 Document</param>
        /// <param name="analyAssMgr">Analytical to Physical Association을 보유한 Document Manager</param>
        /// <param name="inst">FamilyInstance 객체</param>
        /// <param name="analyElem">유형을 보관할 객체</param>
        /// <returns>성공여부</returns>
        public static Boolean GetAnalyticalElement(Document doc , AnalyticalToPhysicalAssociationManager analyAssMgr, FamilyInstance inst, out AnalyticalElement analyElem)
        {
            // Passes the instance's id to the overload below.
            analyElem = null;
            if (doc == null)
                return false;

            return GetAnalyticalElement(doc, analyAssMgr, inst.Id, out analyElem);
        }
        /// <summary>
        /// 구조선 유형중에 서 FindId와 관련된 유형을 가져온다
        /// </summary>
        /// <param name="doc">모델 Document</param>
        /// <param name="analyAssMgr">Analytical to Physical Association을 보유한 Document Manager</param>
        /// <param name="inst">FamilyInstance 객체</param>
        /// <param name="analyElem">유형을 보관할 객체</param>
        /// <returns>성공여부</returns>
        public static Boolean GetAnalyticalElement(Document doc, AnalyticalToPhysicalAssociationManager analyAssMgr, ElementId instId, out AnalyticalElement analyElem)
        {
            // The manager maps the physical element id to its associated analytical element id.
            // Returns false when no element exists for that id or the element is not an
            // AnalyticalElement.
            analyElem = null;
            if (doc == null)
                return false;

            var analyElId = analyAssMgr.GetAssociatedElementId(instId);
            var analyElemId = doc.GetElement(analyElId);
            if (analyElemId == null)
                return false;

            analyElem = analyElemId as AnalyticalElement;
            if (analyElem == null)
                return false;
            return true;
        }

        /// <summary>
        /// 구조선 유형중에 서 FamilyInstance와 관련된 유형을 가져온다
        /// </summary>
        /// <param name="doc">모델 Document</param>
        /// <param name="analyAssMgr">Analytical to Physical Association을 보유한 Document Manager</param>
        /// <param name="inst">FamilyInstance 객체</param>
        /// <param name="analyElem">유형을 보관할 객체</param>
        /// <returns>성공여부</returns>
        public static Boolean GetAnalyticalElement(Document doc, FamilyInstance inst, out AnalyticalElement analyElem)
        {
            analyElem = null;
            if (doc == null)
                return false;

            // Fetches the document's association manager before delegating.
            AnalyticalToPhysicalAssociationManager analyAssMgr = AnalyticalToPhysicalAssociationManager.GetAnalyticalToPhysicalAssociationManager(doc);
            return GetAnalyticalElement(doc, analyAssMgr, inst, out analyElem);
        }

        #endregion

        // 코사인 공식을 이용하여 세변의 길이가 주어진 조건일때 각도를 구한다
        public static Boolean CosineFomula(ref double dRadian, double dLengA, double dLengB, double dLengC)
        {
            // Law of cosines: returns the angle between sides dLengA and dLengB, opposite dLengC.
            // Any side not above AlwVal fails with dRadian 0. Example: 3, 4 and 5 give (9 + 16 −
            // 25)/24 = 0 and an angle of π/2. Lengths that cannot form a triangle put the cosine
            // outside [−1, 1], so Acos returns NaN while the method still returns true.
            dRadian = 0;
            if (RvGeomFuncs.CompareDouble(dLengA, RvGeomFuncs.AlwVal) <= 0 ||
                RvGeomFuncs.CompareDouble(dLengB, RvGeomFuncs.AlwVal) <= 0 ||
                RvGeomFuncs.CompareDouble(dLengC, RvGeomFuncs.AlwVal) <= 0)
            {
                return false;
            }
            var radVal = (dLengA * dLengA + dLengB * dLengB - dLengC * dLengC) / (2 * dLengA * dLengB);
            dRadian = Math.Acos(radVal);
            return true;
        }

        // 두원의 교차점을 구한다.
        public static int GetCircleIntersection(ref XYZ ptCross1, ref XYZ ptCross2, XYZ ptCent1, double dRadius1, XYZ ptCent2, double dRadius2, double dAlw)
        {
            // Intersects two circles in the XY plane; results take ptCent1's Z. Return codes are
            // −1 for coincident centres, 0 for no intersection, 1 for a single touching point, 2
            // for two points, and −2 when the angle cannot be computed.
            ptCross1 = XYZ.Zero;
            ptCross2 = XYZ.Zero;

            double dCentDist = ptCent1.DistanceTo(ptCent2);
            if( RvGeomFuncs.IsZero(dCentDist) )
                return -1;
            // No intersection when the sum of the radii falls short of the centre distance
            // (circles apart), or the difference of the radii exceeds it (one circle inside the
            // other), both judged with dAlw.
            if (RvGeomFuncs.CompareDouble(dRadius1 + dRadius2, dCentDist, dAlw) < 0 ||
                RvGeomFuncs.CompareDouble(Math.Abs(dRadius1 - dRadius2), dCentDist, dAlw) > 0)
                return 0;
            // Only external tangency, where the sum of the radii equals the centre distance within
            // dAlw, takes this branch; it places the point dRadius1 from ptCent1 toward ptCent2.
            // Internal tangency goes on to the two-point path and returns the same point twice.
            if( 0 == RvGeomFuncs.CompareDouble(dRadius1 + dRadius2, dCentDist, dAlw))
            {
                XYZ bufNormvec = RvGeomFuncs.GetNormalVector(ptCent1, ptCent2);
                ptCross1 = RvGeomFuncs.GetMovePoint(ptCent1, bufNormvec, dRadius1);
                return 1;
            }

            UV unUv = UV.BasisU;

            // dAngle is the anticlockwise angle of the centre-to-centre direction, measured from
            // +X.
            UV bufUV = new UV(ptCent2.X - ptCent1.X, ptCent2.Y - ptCent1.Y).Normalize();
            double dAngle = RvGeomFuncs.GetVectorAbsoluteAngle2d(unUv, bufUV);
            double dOutAngle = 0.0;
            // dOutAngle is the angle at ptCent1 between the centre line and the radius to either
            // crossing, from the triangle whose sides are the centre distance, dRadius1 and
            // dRadius2.
            if (!RvGeomFuncs.CosineFomula(ref dOutAngle, dCentDist, dRadius1, dRadius2))
            {
                return -2;
            }
            // The crossings lie at dAngle ± dOutAngle around ptCent1. Example: centres (0,0) and
            // (8,0), both of radius 5, give a cosine of (64 + 25 − 25)/80 = 0.8 and an angle of
            // about 0.6435, so ptCross1 is (4,3) and ptCross2 is (4,−3).
            double dX = ptCent1.X + dRadius1 * Math.Cos(dAngle + dOutAngle);
            double dY = ptCent1.Y + dRadius1 * Math.Sin(dAngle + dOutAngle);
            ptCross1 = new XYZ(dX, dY, ptCent1.Z);

            dX = ptCent1.X + dRadius1 * Math.Cos(dAngle - dOutAngle);
            dY = ptCent1.Y + dRadius1 * Math.Sin(dAngle - dOutAngle);
            ptCross2 = new XYZ(dX, dY, ptCent1.Z);

            return 2;
        }

    }

}
