/*
 * Models a brace joint plate that is placed in Revit as DirectShape geometry, together with its
 * bolts. The constructor fixes the location and builds a right-handed local frame from a given X
 * direction and the host face normal. CreateDirectShape then creates the plate shape and, when
 * bolt centres exist, the bolt shapes at those centres, and keeps both in fields. GetGussetJoint
 * must run after CreateDirectShape, because it copies the created plate instance and bolt shapes
 * into a gusset joint record and can attach a brace void family instance. DirectShapeTypeInfo
 * holds the types, ids, plate thickness and parameter maps that the creation step reads.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using RvCommon;
using RvGeom;
using RvSteel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CreateSteelDetail
{
    /// <summary>
    /// ブレース亀甲継手クラス
    /// </summary>
    public class SteelBraceKameJoint : RvSteel.RvSteel
    {
        /// <summary>
        /// プロパティ：自身が接合したブレース情報
        /// </summary>
        public RvSteel.RvSteel BraceInfo { get; set; }

        /// <summary>
        /// プロパティ：自身を作成する時に使用したDirectShape情報
        /// </summary>
        public DirectShapeTypeInfo DsTypeInfo { get; set; }

        /// <summary>
        /// プロパティ：自身の位置
        /// </summary>
        private XYZ Location { get; set; }

        /// <summary>
        /// プロパティ：局所座標系のX軸方向単位ベクトル
        /// </summary>
        public XYZ LocVecX 
        { 
            // LocVecX, LocVecY and LocVecZ read and write the slots of m_LocVec directly. Setting
            // one replaces that array element without normalizing it or recomputing the other
            // axes.
            get { return m_LocVec[0]; } 
            set { m_LocVec[0] = value; }
        }

        /// <summary>
        /// プロパティ：局所座標系のY軸方向単位ベクトル
        /// </summary>
        public XYZ LocVecY
        {
            get { return m_LocVec[1]; }
            set { m_LocVec[1] = value; }
        }

        /// <summary>
        /// プロパティ：局所座標系のZ軸方向単位ベクトル
        /// </summary>
        public XYZ LocVecZ 
        {
            get { return m_LocVec[2]; }
            set { m_LocVec[2] = value; }
        }

        /// <summary>
        /// プロパティ：ボルトの長さを記載する文字列
        /// </summary>
        public string BoltMark { get; set; }

        /// <summary>
        /// プロパティ：ナット上レクを補正した長さ
        /// </summary>
        public double LengthOfUpToNut { get; set; }

        /// <summary>
        /// メンバ変数：局所座標系のX軸，Y軸，Z軸の単位ベクトル
        /// </summary>
        private XYZ[] m_LocVec = new XYZ[3];

        /// <summary>
        /// メンバ変数：ボルトの中心座標
        /// </summary>
        private List<UV> m_uvBoltList = new List<UV>();

        /// <summary>
        /// プロパティ：ボルトの中心座標
        /// </summary>
        public List<UV> BoltList
        {
            // The getter hands out the list itself, so edits made by callers change the bolt
            // centres that CreateDirectShape later passes on. The setter stores the caller's list
            // as given.
            get { return m_uvBoltList; }
            set { m_uvBoltList = value; }
        }

        /// <summary>
        /// メンバ変数：ボルトのDirectShapeインスタンスリスト
        /// </summary>
        private List<DirectShape> m_vBoltShape = new List<DirectShape>();

        /// <summary>
        /// プロパティ：ボルトのDirectShapeインスタンスリスト
        /// </summary>
        public List<DirectShape> BoltShapeList
        {
            // Holds the result of the bolt step in CreateDirectShape. GetGussetJoint enumerates
            // this list, so it must not be null when that method runs.
            get { return m_vBoltShape; }
            set { m_vBoltShape = value; }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="braceSteel">ブレース情報</param>
        /// <param name="dsTypeInfo">DirectShape情報</param>
        /// <param name="location">座標</param>
        /// <param name="locVecX">ローカル座標のX方向ベクトル</param>
        /// <param name="hostNorm">ホスト面の法線ベクトル</param>
        /// <param name="vBoltList">ボルトの中心座標リスト</param>
        public SteelBraceKameJoint
        (
            RvSteel.RvSteel braceSteel, 
            DirectShapeTypeInfo dsTypeInfo,
            XYZ location, 
            XYZ locVecX, 
            XYZ hostNorm,
            List<UV> vBoltList
        )
        {
            BraceInfo = braceSteel;
            DsTypeInfo = dsTypeInfo;
            Location = location;
            // X and Z are normalized before Y is derived, and Y reads both of them, so this order
            // matters. For example, X=(2,0,0) and normal=(0,0,5) give X=(1,0,0), Z=(0,0,1) and Y =
            // Z×X = (0,1,0). Y is a unit vector only when X is perpendicular to the normal.
            LocVecX = locVecX.Normalize();
            LocVecZ = hostNorm.Normalize();
            LocVecY = LocVecZ.CrossProduct(LocVecX);
            // Keeps a reference to the caller's list rather than a copy.
            BoltList = vBoltList;
        }

        /// <summary>
        /// DirectShapeインスタンスを作成する。
        /// </summary>
        /// <param name="rvtDoc">Revitドキュメント</param>
        /// <returns>処理情報</returns>
        public int CreateDirectShape(Document rvtDoc)
        {
            // A single helper, created with the structural connections category, serves both the
            // plate creation and the bolt creation below.
            RvDirectShape rvDirectShape = new RvDirectShape(rvtDoc, null, "", "", null, null, BuiltInCategory.OST_StructConnections);

            //  ブレース亀甲継手のDirectShapeを生成
            DirectShapeInstance = rvDirectShape.CreateDirectShapeType(
                DsTypeInfo.TypePlate,
                DsTypeInfo.sTypePlateId,
                Location,
                LocVecX,
                LocVecY,
                DsTypeInfo.ParamPlate,
                true
            );
            // Return codes: 0 means success, 1 means the plate failed and no bolts were attempted,
            // and 2 means the bolts failed after the plate already exists.
            if (DirectShapeInstance == null)
            {
                return 1;
            }

            // With an empty bolt list the bolt step is skipped, and m_vBoltShape keeps its earlier
            // value, which is an empty list for a new object.
            if (0 < BoltList.Count)
            {
                //  亀甲継手のボルトのDirectShapeを生成
                m_vBoltShape = rvDirectShape.CreateDirectShapeTypeBolt(
                    DsTypeInfo.TypeHTB,
                    DsTypeInfo.sTypeHTBId,
                    Location,
                    LocVecX,
                    LocVecY,
                    BoltList,
                    DsTypeInfo.dPlThick,
                    DsTypeInfo.ParamHTB,
                    true
                );
                if (m_vBoltShape == null)
                {
                    return 2;
                }
            }

            return 0;
        }

        /// <summary>
        /// ブレース亀甲継手から接合部時に使用する形式で情報を返す。
        /// </summary>
        /// <returns>ガセット接合部情報</returns>
        public SteelGussetJoint GetGussetJoint(SteelBraceVoid steelBraceVoid)
        {
            SteelGussetJoint gusSetJoint = new SteelGussetJoint();

            // Creates GusPL here when the new joint does not already provide one, so that the
            // assignments below can write to it.
            if (gusSetJoint.GusPL == null)
            {
                gusSetJoint.GusPL = new SteelGussetRibPL();
            }

            // Requires BraceInfo and its FamilyInstance to be set. The joint is recorded against
            // the brace element's id and its type name.
            gusSetJoint.HostElementId = BraceInfo.FamilyInstance.Id;
            gusSetJoint.CompText = BraceInfo.GetSymbolTypeName();
            gusSetJoint.JntType = SteelGussetJoint.JointType.BRACE_GUS;
            // Copies the plate instance set by CreateDirectShape. If that method has not run,
            // whatever value the property holds at that point is copied instead.
            gusSetJoint.GusPL.DirectShapeInstance = DirectShapeInstance;

            // Wraps each bolt shape in a SteelBolt and appends it to the plate's bolt list. The
            // list stays empty when no bolts were created.
            foreach (DirectShape dS in BoltShapeList)
            {
                SteelBolt steelBolt = new SteelBolt(dS);
                gusSetJoint.GusPL.BoltList.Add(steelBolt);
            }

            // The void is attached as GusEtc only when steelBraceVoid holds an instance. The
            // steelBraceVoid argument itself must not be null.
            if (false == steelBraceVoid.IsInstanceNull())
            {
                gusSetJoint.GusEtc = new SteelGussetRibPL();
                if (gusSetJoint.GusEtc != null)
                {
                    gusSetJoint.GusEtc.FamilyInstance = steelBraceVoid.FamilyInstance;
                }
            }

            return gusSetJoint;
        }

        /// <summary>
        /// 亀甲継手のDirectShape情報クラス
        /// </summary>
        public class DirectShapeTypeInfo
        {
            //  ブレース亀甲継手
            /// <summary>
            ///  プロパティ：亀甲継手で使用するDirectShapeType（プレート用）
            /// </summary>
            public DirectShapeType TypePlate { get; set; }

            //  ボルト（HTB）
            /// <summary>
            ///  プロパティ：亀甲継手で使用するDirectShapeType（HTB）
            /// </summary>
            public DirectShapeType TypeHTB { get; set; }

            //  ブレース亀甲継手：TypePlateの厚み
            /// <summary>
            /// プロパティ：ブレース亀甲継手：TypePlateの厚み
            /// </summary>
            public double dPlThick { get; set; }
            /// <summary>
            /// プロパティ：プレート用DirectShapeの元となったFamilyInstanceのID
            /// </summary>
            public string sTypePlateId { get; set; }

            /// <summary>
            /// プロパティ：HTB用DirectShapeの元となったFamilyInstanceのID
            /// </summary>
            public string sTypeHTBId { get; set; }

            /// <summary>
            /// プロパティ：亀甲継手のPL厚パラメータ名/値
            /// </summary>
            public Dictionary<string, string> ParamPlate { get; set; }

            /// <summary>
            /// プロパティ：HTBのパラメータ名/値のリスト
            /// </summary>
            public Dictionary<string, string> ParamHTB { get; set; }

            /// <summary>
            /// コンストラクタ
            /// </summary>
            public DirectShapeTypeInfo()
            {
            }
        }
    }
}
