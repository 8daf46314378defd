/*
 * Places a face-based fitting on the top of a steel column. CreateInstance takes a face and point
 * from the column and builds placement axes from a rotation about Z and the face normal. It
 * offsets the point in millimetres along those axes, activates the symbol, and creates the
 * instance on the face. The result is stored in the inherited FamilyInstance property.
 */
using System.Windows;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;


using RvCommon;
using RvGeom;

namespace RvSteel
{
    public class RvSteelTaiko : RvSteel
    {
        /// <summary>
        /// たこ面取り付け（鉄骨柱・ファミリシンボル）
        /// </summary>
        /// <param name="rvtDoc">Document情報</param>
        /// <param name="fmSymbol">ファミリシンボル</param>
        /// <param name="steelColm">鉄骨柱</param>
        /// <param name="dOffsetX">x方向のオフセット</param>
        /// <param name="dOffsetY">y方向のオフセット</param>
        /// <param name="dRotate">回転角度</param>
        /// <returns>作成の成否</returns>
        public bool CreateInstance(Document rvtDoc, FamilySymbol fmSymbol, RvSteelColm steelColm,
            double dOffsetX = 0, double dOffsetY = 0, double dRotate = 0)
        {
            //子柱の頂部に面を取得
            XYZ xyz;
            Face tmpFace = steelColm.GetColmFace(1, out xyz);
            if (tmpFace == null)
            {
                return false;
            }

            //鉄骨柱の配置要素の変換マトリクスを取得
            Transform colmTrans = steelColm.GetTransform();

            //回転のための変換マトリクスを作成
            Transform transform = Transform.CreateRotation(new XYZ(0, 0, 1), dRotate);
            XYZ xDir = transform.BasisX;
            XYZ yDir = tmpFace.ComputeNormal(new UV(xyz.X, xyz.Y));
            // The normal is flipped when it points against the column's Z axis, so the fitting
            // keeps the same orientation relative to the column.
            if (RvGeomFuncs.CompareDouble(colmTrans.BasisZ.DotProduct(yDir), 0) < 0)
            {
                yDir = yDir.Negate();
            }
            // Two cross products give axes orthogonal to the normal: zDir is perpendicular to
            // both, and xDir is recomputed to lie in the face plane. BasisZ keeps the rotation's
            // Z.
            XYZ zDir = yDir.CrossProduct(xDir);
            xDir = zDir.CrossProduct(yDir);
            transform.BasisX = xDir;
            transform.BasisY = zDir;
            
            //配置点を算出
            XYZ xyzOrg = transform.OfPoint(new XYZ(
                RvGeomFuncs.MmToFeet(dOffsetX), RvGeomFuncs.MmToFeet(dOffsetY), 0));
            // Offsets are converted from mm to feet and turned by the transform. Its origin is
            // zero, so only directions apply: dOffsetX of 100 mm moves about 0.328 ft along xDir,
            // dOffsetY moves along zDir, and the sum is then added to the face point.
            xyzOrg = new XYZ(xyz.X + xyzOrg.X, xyz.Y + xyzOrg.Y, xyz.Z + xyzOrg.Z);

            //指定したファミリシンボルをアクティブにします。
            if (! fmSymbol.IsActive)
            {
                fmSymbol.Activate();
            }

            //子柱（ファミリ）にたこを取付ける
            FamilyInstance = rvtDoc.Create.NewFamilyInstance(tmpFace, xyzOrg, xDir, fmSymbol);

            if (FamilyInstance == null)
            {
                return false;
            }
            return true;
        }
    }
}
