/*
 * Links Revit steel elements to their fabrication model objects and converts Revit coordinates in
 * feet to the model's millimetre points. GetFilerObject resolves an element through its steel
 * properties' unique id. CalculateBeamEnd converts the given point with XYZtoPoint3d so both
 * distances are measured in millimetres.
 */
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.Geometry;
using Autodesk.AdvanceSteel.Modelling;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Steel;

using RvGeom;

namespace RvSteel
{
    /// <summary>
    /// Revitの要素と鉄骨製作モデル(Advance Steel)のオブジェクトとの橋渡し。座標はRevitのフィート、製作モデルのミリで扱う
    /// </summary>
    public static class RvAdvanceSteel
    {
        /// <summary>
        /// 参照要素の製作情報から製作モデルのオブジェクトを取得（製作トランザクション中に呼ぶ）
        /// </summary>
        /// <param name="doc">ドキュメント</param>
        /// <param name="reference">要素の参照</param>
        /// <returns>製作モデルのオブジェクト（製作情報がない場合はnull）</returns>
        public static FilerObject GetFilerObject(Document doc, Reference reference)
        {
            // Elements without steel fabrication properties give null here, and then null is
            // returned.
            SteelElementProperties properties = SteelElementProperties.GetSteelElementProperties(doc.GetElement(reference));
            if (null == properties)
            {
                return null;
            }
            return FilerObject.GetFilerObject(properties.UniqueID);
        }

        /// <summary>
        /// 指定点に近い方の梁端を取得
        /// </summary>
        /// <param name="beam">梁</param>
        /// <param name="point">指定点(フィート)</param>
        /// <returns>始端／終端</returns>
        public static Beam.eEnd CalculateBeamEnd(Beam beam, XYZ point)
        {
            Point3d pt = XYZtoPoint3d(point);
            // A tie goes to the start. For example, a point 1 ft (304.8 mm) from each end returns
            // kStart.
            return pt.DistanceTo(beam.GetPointAtStart()) <= pt.DistanceTo(beam.GetPointAtEnd()) ? Beam.eEnd.kStart : Beam.eEnd.kEnd;
        }

        /// <summary>
        /// Revitの座標(フィート)を製作モデルの点(ミリ)に変換
        /// </summary>
        public static Point3d XYZtoPoint3d(XYZ point)
        {
            XYZ mm = RvGeomFuncs.FeetToMm(point);
            return new Point3d(mm.X, mm.Y, mm.Z);
        }

        /// <summary>
        /// Revitのベクトルを製作モデルのベクトルに変換（方向のみのため単位変換なし）
        /// </summary>
        public static Vector3d XYZtoVector3d(XYZ vector)
        {
            // The components are not scaled, so a unit vector stays a unit vector.
            return new Vector3d(vector.X, vector.Y, vector.Z);
        }
    }
}
