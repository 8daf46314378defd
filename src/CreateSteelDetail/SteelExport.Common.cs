/*
 * Helpers shared by the export of Revit steel members to linked data. They write extended
 * properties (a Revit element ID, or X, Y and Z coordinates) onto an element of m_stb under
 * m_sStbExtIdentifier. They also convert rotations from radians to the data's degrees and decide
 * when a member's ends are swapped. Finally, they derive the justification line of a member's
 * solid in millimetres, which GetSolidJustificationLineOffset then compares with the member's
 * start and end nodes.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using RvGeom;

namespace CreateSteelDetail
{
    partial class SteelExport
    {
        /// <summary>
        /// 連携データで変更不要とする柱脚(詳細プログラムの既製品リストにある柱脚)の要素ID
        /// </summary>
        private HashSet<ElementId> m_SktonListBaseIds = new HashSet<ElementId>();

        /// <summary>
        /// 連携データを閉じる
        /// </summary>
        public void Dispose()
        {
            m_stb.Close();
        }

        /// <summary>
        /// 単品取得(柱脚・仕口の個別生成)のモードの場合true
        /// </summary>
        private bool IsSingleCreateMode()
        {
            // Both single-create modes, for column bases and for panel zones, count; every other
            // import mode returns false.
            return ImportProcessMode == SteelImport.enProcessMode.SingleCreateBase ||
                   ImportProcessMode == SteelImport.enProcessMode.SingleCreatePanelZone;
        }

        /// <summary>
        /// 連携データの要素の拡張属性にRevitの要素IDを設定する
        /// </summary>
        /// <param name="sElemName">要素名(StbColumn等)</param>
        /// <param name="nStbId">要素のID</param>
        /// <param name="elemId">Revitの要素ID</param>
        /// <returns>設定できた場合true</returns>
        private bool AddExtPropElementId(string sElemName, int nStbId, ElementId elemId)
        {
            // Stores the Revit element ID as an int under the ELEMENT_ID key of the element given
            // by sElemName and nStbId.
            return m_stb.AddExtPropValue(m_sStbExtIdentifier, sElemName, nStbId, SteelCommonConst.ExtPropertyKey.ELEMENT_ID, (int)elemId.Value);
        }

        /// <summary>
        /// 連携データの要素の拡張属性に座標(キー+X,Y,Z)を設定する
        /// </summary>
        /// <param name="sElemName">要素名(StbColumn等)</param>
        /// <param name="nStbId">要素のID</param>
        /// <param name="sKey">キー(末尾にX,Y,Zを付ける)</param>
        /// <param name="xyz">座標(mm)</param>
        /// <returns>設定できた場合true</returns>
        private bool AddExtPropXyz(string sElemName, int nStbId, string sKey, XYZ xyz)
        {
            // The three writes short-circuit: if the X write fails, Y and Z are not tried and
            // false is returned, while a failed Y write leaves X already written. For example,
            // sKey "Pos" writes PosX, PosY and PosZ.
            return m_stb.AddExtPropValue(m_sStbExtIdentifier, sElemName, nStbId, sKey + "X", xyz.X) &&
                   m_stb.AddExtPropValue(m_sStbExtIdentifier, sElemName, nStbId, sKey + "Y", xyz.Y) &&
                   m_stb.AddExtPropValue(m_sStbExtIdentifier, sElemName, nStbId, sKey + "Z", xyz.Z);
        }

        /// <summary>
        /// 梁・ブレースの回転角(ラジアン)を連携データの回転角(度)に変換する。
        /// 連携データの回転角は向きが逆(取り込みで(2π－角度)に戻す)
        /// </summary>
        private static double ConvStbRotate(double dRotate)
        {
            // Reverses the direction and wraps the result into 0 to 2π. For example, π/2 (90°)
            // gives 3π/2, which is 270°; 0 gives 2π % 2π = 0; −π/2 gives 5π/2 % 2π = π/2, which is
            // 90°.
            double dStb = (Math.PI * 2 - dRotate) % (Math.PI * 2);
            // C# % keeps the sign of the dividend, so an input above 2π leaves a negative
            // remainder. For example, 5π gives −3π % 2π = −π, which is corrected to π (180°).
            if (dStb < 0)
            {
                dStb += Math.PI * 2;
            }
            return RvGeomFuncs.RadianToDegree(dStb);
        }

        /// <summary>
        /// 柱の回転角(ラジアン)を連携データの回転角(度)に変換する。回転角は0以上2π未満にする
        /// </summary>
        /// <param name="inst">柱</param>
        /// <param name="defInfo">柱のファミリの定義</param>
        /// <param name="dRotate">[in/out]回転角(ラジアン)</param>
        /// <returns>回転角(度)</returns>
        private static double ConvStbRotateColm(FamilyInstance inst, SteelDefine.FamilyDefine defInfo, ref double dRotate)
        {
            // Normalizes the caller's angle in place to at least 0 and below 2π, without reversing
            // its direction as ConvStbRotate does. For example, −π/2 becomes 3π/2 (270°) and 5π
            // becomes π.
            dRotate %= Math.PI * 2;
            if (dRotate < 0)
            {
                dRotate += Math.PI * 2;
            }
            return RvGeomFuncs.RadianToDegree(dRotate);
        }

        /// <summary>
        /// 部材の始終端を入れ替えて出力するかを判定する。左右非対称の断面のミラーした部材は始終端が逆になる
        /// (取り込みのIsNodeReverseと同じ判定)。入れ替える場合は回転角の向きも逆にする
        /// </summary>
        /// <param name="inst">部材</param>
        /// <param name="def">部材のファミリの定義</param>
        /// <param name="dRotate">[in/out]回転角(ラジアン)</param>
        /// <returns>入れ替える場合true</returns>
        private static bool JudgeReverse(FamilyInstance inst, SteelDefine.FamilyDefine def, ref double dRotate)
        {
            // Ends are swapped only for a mirrored instance whose family definition exists and is
            // side dependent. The angle is negated together with the swap, and with a null
            // definition nothing changes.
            if (inst.Mirrored && def != null && def.IsSideDepend())
            {
                dRotate = -dRotate;
                return true;
            }
            return false;
        }

        /// <summary>
        /// 部材のソリッドから配置基準の線(mm)を求める
        /// </summary>
        /// <param name="steel">部材</param>
        /// <param name="sideAxis">断面を見る方向(部材の軸)</param>
        /// <param name="nPosZ">Z方向の配置基準</param>
        /// <param name="nPosY">Y方向の配置基準</param>
        /// <param name="bOriginalGeom">配置前のジオメトリを使う場合true</param>
        /// <returns>線(mm。ソリッドから求められない場合null)</returns>
        private static Line GetSolidJustificationLine(RvSteel.RvSteel steel, XYZ sideAxis, ZJustification nPosZ, YJustification nPosY, bool bOriginalGeom)
        {
            XYZ start, end;
            // Any nonzero return from RvSteel counts as failure. The endpoints come back in feet
            // and are converted to mm before the line is built.
            if (steel.GetSolidJustificationLine(out start, out end, nPosZ, nPosY, sideAxis, bOriginalGeom) != 0)
            {
                return null;
            }
            return RvGeomFuncs.CreateBoundLine(RvGeomFuncs.FeetToMm(start), RvGeomFuncs.FeetToMm(end), false);
        }

        /// <summary>
        /// 節点から部材の端部(配置基準の線の端点)までのオフセット(mm)を求める
        /// </summary>
        /// <param name="solidLine">配置基準の線(mm)</param>
        /// <param name="start">始端の節点(mm)</param>
        /// <param name="end">終端の節点(mm)</param>
        /// <returns>[始端,終端][X,Y,Z]のオフセット(線がない場合null)</returns>
        private static double[,] GetSolidJustificationLineOffset(Line solidLine, XYZ start, XYZ end)
        {
            // Any null input gives null, so a member whose solid line could not be found yields no
            // offsets.
            if (solidLine == null || start == null || end == null)
            {
                return null;
            }
            XYZ lineStart = solidLine.GetEndPoint(0);
            XYZ lineEnd = solidLine.GetEndPoint(1);
            // 線の向きが節点の向きと逆の場合は、近い方の端点を対応させる
            if (lineStart.DistanceTo(start) + lineEnd.DistanceTo(end) > lineEnd.DistanceTo(start) + lineStart.DistanceTo(end))
            {
                XYZ w = lineStart;
                lineStart = lineEnd;
                lineEnd = w;
            }
            // Each offset points from the node to the matching line end, so node plus offset gives
            // that end.
            XYZ[] offset = { lineStart - start, lineEnd - end };
            // Row 0 holds the start offset and row 1 the end offset; the columns are X, Y and Z in
            // mm.
            double[,] dOffset = new double[2, 3];
            for (int i = 0; i < 2; i++)
            {
                dOffset[i, 0] = offset[i].X;
                dOffset[i, 1] = offset[i].Y;
                dOffset[i, 2] = offset[i].Z;
            }
            return dOffset;
        }
    }
}
