using System;
using Autodesk.Revit.DB;
using RvCommon;

namespace CreateSteelDetail
{
    /// <summary>
    /// ガセット・リブプレートのモデルクラス(矩形の板をダイレクトシェイプで作成する)
    /// </summary>
    public class SteelGussetRibPL : SteelPlate
    {
        private System.Collections.Generic.List<SteelBolt> m_rvBoltList = new System.Collections.Generic.List<SteelBolt>();

        /// <summary>
        /// 板に取り付けるボルトのリスト
        /// </summary>
        public System.Collections.Generic.List<SteelBolt> BoltList
        {
            get { return m_rvBoltList; }
            set { m_rvBoltList = value; }
        }

        /// <summary>
        /// リブプレートの生成情報
        /// </summary>
        public class GussetRibInfo : ICloneable
        {
            /// <summary>配置点(mm)</summary>
            public XYZ Location { get; set; } = XYZ.Zero;
            /// <summary>板の幅方向</summary>
            public XYZ LocVecX { get; set; } = XYZ.BasisX;
            /// <summary>板の高さ方向</summary>
            public XYZ LocVecY { get; set; } = XYZ.BasisY;
            /// <summary>板の法線(板厚)方向</summary>
            public XYZ LocVecZ { get; set; } = XYZ.BasisZ;
            /// <summary>幅(mm)</summary>
            public double Width { get; set; }
            /// <summary>高さ(mm)</summary>
            public double Height { get; set; }
            /// <summary>板厚(mm)</summary>
            public double Thick { get; set; }
            /// <summary>隅切り寸法(mm)</summary>
            public double CornerCut { get; set; }
            /// <summary>材質</summary>
            public Material Material { get; set; }
            /// <summary>符号</summary>
            public string Mark { get; set; } = string.Empty;

            /// <summary>
            /// 複製を作成する(座標・ベクトルは値のため、複製を変更しても元の情報は変わらない)
            /// </summary>
            /// <returns>複製</returns>
            public object Clone()
            {
                return MemberwiseClone();
            }
        }

        /// <summary>
        /// リブプレートのダイレクトシェイプを作成する
        /// </summary>
        /// <param name="rvtDoc">ドキュメント</param>
        /// <param name="basePl">リブを取り付ける板(ベースプレート等)</param>
        /// <param name="info">リブプレートの生成情報(配置点はmm、ベクトルはモデル座標系)</param>
        /// <param name="nExtrudFlg">押出し方向フラグ 0:法線プラス方向 1:法線マイナス方向 2:反転</param>
        /// <param name="nCornerType">隅切りの種類(RvPolygon.VertexTypeの値)</param>
        /// <param name="trans">トランザクション</param>
        /// <returns>0:正常 1:取り付ける板がない／作成できない</returns>
        public int CreateDirectShapePL(Document rvtDoc, SteelPlate basePl, GussetRibInfo info, int nExtrudFlg, int nCornerType, Transaction trans)
        {
            if (basePl == null || (basePl.IsInstanceNull() && basePl.IsDirectShapeNull()) || info == null)
            {
                return 1;
            }
            return CreateDirectShape(rvtDoc, info.Material, info.Width, info.Height, info.Thick,
                nExtrudFlg, info.Location, info.LocVecX, info.LocVecY, info.Mark, trans,
                (RvPolygon.VertexType)nCornerType, info.CornerCut);
        }
    }
}
