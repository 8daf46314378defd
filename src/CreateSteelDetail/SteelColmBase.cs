/*
 * Builds the base of a steel column in a Revit model and tracks every element it creates: the base
 * plate (a family instance or a direct shape), the bolts placed on the plate, the rib plates, a
 * void family instance, and a sketch plane used as a host. The static GetBaseInfoColumn,
 * GetBasePosFace and GetBaseVector work out the column transform, the host face or plane, the base
 * position and the plate axes. The static GetFamilyParamValueFromStbBase overloads and
 * GetFamilyParamValue turn section data into a FamilySymbolInfo holding plate size, offsets,
 * corner cuts and bolts. A caller passes those results, with a BaseInfo, to CreateInstance (family
 * route) or CreateInstanceDS (direct-shape route). Each places the plate, then CreateInstanceBolt
 * and, in the direct-shape route only, CreateInstanceRibPL append to the instance's bolt and rib
 * lists. GetElementIds later reports each created element with its naming prefix, and the getters
 * read plate and base details back from the base's own parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RvtDB = Autodesk.Revit.DB;

using RvCMat = RvCommon.RvMaterialManager;
using RvCF   = RvCommon.RvCommonFuncs;
using RvSS2  = RvCommon.RvSteelSection;
using RvSPS  = RvCommon.RvSharedParameter.SP_SHAPE;
using RvPV   = RvCommon.RvCommonFuncs.ParamValue;
using RvGFns = RvGeom.RvGeomFuncs;
using System.ComponentModel.Design;
using System.Reflection.Emit;
using static CreateSteelDetail.SteelColmBase;
using System.Security.AccessControl;

namespace CreateSteelDetail
{
    /// <summary>
    /// Holds the column, plate, bolt, rib, void and plane references that one base owns. The create
    /// methods fill this state as they go, so one instance is meant to describe one base. The lists
    /// are appended to and never cleared here, so running a create method twice on the same object
    /// adds to the earlier results.
    /// </summary>
    public class SteelColmBase : RvSteel.RvSteelColmBase
    {
        /// <summary>
        /// 会社情報文言
        /// </summary>
        public string CompText { get; set;  }

        /// <summary>
        /// 所属柱ID
        /// </summary>
        public RvtDB.ElementId HostElementId { get; set; } = null;
        
        /// <summary>
        /// 柱どちら向き（開始方向：0、終了方向：1）
        /// </summary>
        public int CreatePosition { get; set; } = 0;

        /// <summary>
        /// ボイドファミリ保持用
        /// </summary>
        public SteelVoid Voidfamily { get; set; } = null;

        /// <summary>
        /// ベースＰＬ用ホスト面（直接形状のみ）
        /// </summary>
        public RvtDB.SketchPlane FacePlane { get; set; } = null;

        /// <summary>
        /// ベースＰＬファミリー保持用
        /// </summary>
        public SteelPlate BasePl
        {
            get { return m_rvBasePl; }
            set { this.m_rvBasePl = value; }
        }
        /// <summary>
        /// Public backing field for BasePl, so it can also be replaced directly. It starts as a
        /// fresh SteelPlate, so BasePl is not null after construction. Both create methods build
        /// into this same plate object instead of making a new one.
        /// </summary>
        public SteelPlate m_rvBasePl = new SteelPlate();

        /// <summary>
        /// ベース内ボルトリスト
        /// </summary>
        public List<SteelBolt> BoltList
        {
            get { return m_rvBoltList; }
            set { this.m_rvBoltList = value; }
        }
        /// <summary>
        /// CreateInstanceBolt adds a bolt here only when creation returned 0 and an instance or
        /// direct shape exists. Bolts that fail are left out without an error.
        /// </summary>
        public List<SteelBolt> m_rvBoltList = new List<SteelBolt>();

        /// <summary>
        /// ベース内リブリスト
        /// </summary>
        public List<SteelGussetRibPL> RibPlList
        {
            get { return m_rvRibPlList; }
            set { this.m_rvRibPlList = value; }
        }
        /// <summary>
        /// CreateInstanceRibPL adds a rib here only when CreateDirectShapePL returned 0. The list
        /// is appended to, never reset.
        /// </summary>
        public List<SteelGussetRibPL> m_rvRibPlList = new List<SteelGussetRibPL>();




        // ========================================================================
        //! コンストラクタ
        /*! 
          \param    なし
          \retval   なし
          \note     なし
        */
        // ========================================================================
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SteelColmBase()
        {
            // An empty SteelVoid is assigned instead of null because later code calls
            // IsInstanceNull on Voidfamily without a null check.
            Voidfamily = new SteelVoid();
            HostElementId = null;
            FacePlane = null;
        }
        // ========================================================================
        //! コンストラクタ
        /*! 
          \param    RvtDB.FamilyInstance fmInst – 鉄骨柱ファミリー
          \retval   なし
          \note     なし
        */
        // ========================================================================
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="fmInst">保持用ベースファミリー</param>
        public SteelColmBase(RvtDB.FamilyInstance fmInst) : base(fmInst)
        {
            // Same setup as the parameterless constructor, after the base class has taken the
            // column family instance.
            Voidfamily = new SteelVoid();
            HostElementId = null;
            FacePlane = null;
        }

        // ========================================================================
        //! ベースの保持ファミリのエレメントＩＤのリストを返す。
        /*! 
          \param    なし
          \retval   RvtDB.ElementId – リスト
          \note     なし
        */
        // ========================================================================
        /// <summary>
        /// ベースの保持ファミリのエレメントＩＤのリストを返す
        /// </summary>
        /// <returns>ベースの保持ファミリのエレメントＩＤのリスト</returns>
        public IList<RvtDB.ElementId> GetElementIds(ref Dictionary<RvtDB.ElementId, string> dicTypePrefix)
        {
            // Collects the ids of every element this base created and fills dicTypePrefix with a
            // naming string for each id. The order is plate instance, plate direct shape, bolts,
            // void, ribs, then sketch plane. Elements that were never created are skipped, so the
            // result can be empty.
            IList<RvtDB.ElementId> lstReturn = new List<RvtDB.ElementId>();
            // The dictionary comes in by ref and is emptied first, so entries from an earlier call
            // or another base do not stay mixed in.
            dicTypePrefix.Clear();

            // 命名パターン文字列
            string sNaBasePl = SteelSystemCommon.Instance.GetParamValue(SteelSystemCommon.ParamKey.NAMING_BPL);
            string sNaAncBolt = SteelSystemCommon.Instance.GetParamValue(SteelSystemCommon.ParamKey.NAMING_ABOLT);
            string sNaHtbBolt = SteelSystemCommon.Instance.GetParamValue(SteelSystemCommon.ParamKey.NAMING_HTB);
            string sNaRib = SteelSystemCommon.Instance.GetParamValue(SteelSystemCommon.ParamKey.NAMING_RIB);


            // Fixed tags for the two helper elements that have no naming setting: the void
            // instance and the host sketch plane.
            string sTagVoid = "Void";
            string sTagPlane = "Plane";

            // ベースＰＬのインスタンス
            if (this.BasePl.IsInstanceNull() == false)
            {
                // Adds the plate's family instance, created by the family route.
                lstReturn.Add(this.BasePl.FamilyInstance.Id);
                dicTypePrefix[this.BasePl.FamilyInstance.Id] = sNaBasePl;
            }
            // ベースＰＬの直接形状
            if (this.BasePl.DirectShapeInstance != null)
            {
                // Adds the plate's direct shape, created by the direct-shape route. A plate built
                // both ways would add two ids with the same prefix.
                lstReturn.Add(this.BasePl.DirectShapeInstance.Id);
                dicTypePrefix[this.BasePl.DirectShapeInstance.Id] = sNaBasePl;
            }

            // ボルトのインスタンス
            foreach (var wkSteelBolt in this.BoltList)
            {
                // Null entries in the bolt list are skipped.
                if (wkSteelBolt is null) { continue; }
                // Every bolt kind other than HTB gets the anchor bolt naming, so anchor types such
                // as ANC, ANCJ, ANCL and ANCLA all share it.
                string sNaBolt = sNaAncBolt;

                // ボルト種別
                if (wkSteelBolt.BoltKind == SteelDefine.FamilyKind.HTB)
                {
                    sNaBolt = sNaHtbBolt;
                }

                // ボルトのインスタンス
                if (wkSteelBolt.IsInstanceNull() == false)
                {
                    // A bolt may have a family instance, a direct shape or both. Each present one
                    // is listed with the same prefix.
                    lstReturn.Add(wkSteelBolt.FamilyInstance.Id);
                    dicTypePrefix[wkSteelBolt.FamilyInstance.Id] = sNaBolt;
                }
                // ボルトの直接形状
                if (wkSteelBolt.IsDirectShapeNull() == false)
                {
                    lstReturn.Add(wkSteelBolt.DirectShapeInstance.Id);
                    dicTypePrefix[wkSteelBolt.DirectShapeInstance.Id] = sNaBolt;
                }
            }

            //ボイドファミリのインスタンス
            if (this.Voidfamily.IsInstanceNull() == false)
            {
                // The void is listed only when CreateInstanceDS replaced the constructor's empty
                // SteelVoid with a created one.
                lstReturn.Add(this.Voidfamily.FamilyInstance.Id);
                dicTypePrefix[this.Voidfamily.FamilyInstance.Id] = sTagVoid;
            }

            // リブＰＬの直接形状
            foreach (var wkRibPl in this.RibPlList)
            {
                // Ribs are only ever built as direct shapes by CreateInstanceRibPL, so only their
                // direct-shape ids are checked.
                if (wkRibPl.IsDirectShapeNull() == false)
                {
                    lstReturn.Add(wkRibPl.DirectShapeInstance.Id);
                    dicTypePrefix[wkRibPl.DirectShapeInstance.Id] = sNaRib;
                }
            }

            // ベース用ホスト面
            if (this.FacePlane != null)
            {
                // The sketch plane is listed only if it was kept as FacePlane, that is when the
                // direct-shape route had no real face to host on.
                lstReturn.Add(this.FacePlane.Id);
                dicTypePrefix[this.FacePlane.Id] = sTagPlane;
            }

            // If one id were added twice, the list would hold it twice while the dictionary would
            // keep a single entry holding the last prefix written.
            return lstReturn;
        }

        // ========================================================================
        //! ベースＰＬの保持ファミリを返す。
        /*! 
          \param    なし
          \retval   SteelPlate – ベースＰＬ情報
          \note     なし
        */
        // ========================================================================
        /// <summary>
        /// ベースＰＬの保持ファミリを返す
        /// </summary>
        /// <returns>ベースＰＬ情報/returns>
        public SteelPlate GetBasePl()
        {
            // Returns null unless the plate exists in at least one form, so callers can test a
            // single value instead of both creation routes.
            if (this.BasePl.IsInstanceNull() && this.BasePl.IsDirectShapeNull())
            {
                return null;
            }
            return this.BasePl;
        }

        // ========================================================================
        //! ベースＰＬのインスタンスを作成する。
        /*! 
          \param    RvtDB.Document rvtDoc         – ドキュメント
          \param    RvtDB.ElementId colmElmId     – 柱のＩＤ
          \param    RvtDB.Transform colmMat        – 柱の配置
          \param    RvtDB.Face face               – ホスト面
          \param    RvtDB.XYZ basePos             – ホスト面位置
          \param    RvtDB.XYZ plVecZ              – ベースPLＺベクトル
          \param    RvtDB.XYZ plVecX              – ベースPLＸベクトル
          \param    int nSeFlg                    – 開始方向＝0、終了方向＝1
          \param    SteelColmBase.BaseInfo baseInfo – ベース情報
          \param    int nRotation                 – ベースの回転
          \param    Dictionary<string, string> dicParam – 共有パラメータ値
          \param    RvtDB.XYZ colmCutP            – ベース底の位置
          \retval   bool                          – false（失敗）, true（成功）
          \note     なし
        */
        // ========================================================================
        /// <summary>
        /// ベースＰＬのインスタンスを作成する
        /// </summary>
        /// <param name="rvtDoc">ドキュメント</param>
        /// <param name="colmElmId">柱のＩＤ</param>
        /// <param name="colmMat">柱の配置</param>
        /// <param name="face">ホスト面</param>
        /// <param name="basePos">ホスト面位置</param>
        /// <param name="plVecZ">ベースPLＺベクトル</param>
        /// <param name="plVecX">ベースPLＸベクトル</param>
        /// <param name="nSeFlg">開始方向＝0、終了方向＝1</param>
        /// <param name="baseInfo">ベース情報</param>
        /// <param name="nRotation">ベースの回転</param>
        /// <param name="dicParam">共有パラメータ値</param>
        /// <param name="colmCutP">ベース底の位置</param>
        /// <returns>正常：True, 以上：False</returns>
        public bool CreateInstance(RvtDB.Document rvtDoc, RvtDB.ElementId colmElmId, RvtDB.Transform colmMat, RvtDB.Face face,
                                          RvtDB.XYZ basePos, RvtDB.XYZ plVecZ, RvtDB.XYZ plVecX, int nSeFlg,
                                          SteelColmBase.BaseInfo baseInfo, int nRotation, Dictionary<string, string> dicParam, RvtDB.XYZ colmCutP)
        {
            // Family route: places the base plate family on the given face, applies shared
            // parameters, finds a face on the new plate, places bolts on it and cuts the column.
            // It returns false on missing input, failed plate creation or no plate face. It
            // returns true even if some or all bolts failed.
            CompText = baseInfo.HostTypeName;
            if (colmElmId != null)
            {
                HostElementId = colmElmId; 
            }

            // ベース生成情報取得
            if (colmMat == null || face == null || basePos == null || plVecZ == null || plVecX == null)
            {
                SteelCommonFuncs.LogTrace(SteelLogOut.HeaderCreateBase, "ベース生成情報取得に失敗しました。" + CreateSteelDetail.Properties.Resources.ELEMENT_INFO, this.HostElementId.ToString());
                return false;
            }

            // ベースＰＬの回転反映
            double rotateRad1 = Math.PI / 2 * nRotation;
            RvtDB.XYZ plVec = RvGFns.RotatedVector(plVecX, rotateRad1, plVecZ).Normalize();


            // ベースＰＬファミリのインスタンス作成
            if (BasePl.CreateInstance(rvtDoc, face, basePos, plVec, baseInfo.FamilyPL,
                                      SteelDefine.FamilyKind.BasePlate, baseInfo.PlMaterial) != 0)
            {
                SteelCommonFuncs.LogTrace(SteelLogOut.HeaderCreateBase, "ベースＰＬファミリのインスタンス作成に失敗しました。" + CreateSteelDetail.Properties.Resources.ELEMENT_INFO, this.HostElementId.ToString());
                return false;
            }

            // 共有パラメータ値設定
            if (BasePl.IsInstanceNull() == false && dicParam != null && dicParam.Count > 0)
            {
                RvCommon.RvSharedParameter.Instance.SetParameter(BasePl.FamilyInstance, dicParam);
            }

            // Regenerates so that the new instance's transform and geometry, read in the next
            // steps, reflect the placement just made.
            rvtDoc.Regenerate();

            // ベース用ホストフェイス取得
            RvtDB.Transform baseMat = new RvtDB.Transform(colmMat);
            baseMat.Origin = basePos;

            RvtDB.Transform plMat = BasePl.FamilyInstance.GetTransform();

            // Looks for the plate face to host the bolts, starting at basePos and looking along
            // the plate's negative Z axis, with PlHanare passed as the distance argument.
            RvtDB.Face facePl = RvGFns.GetFaceNearest(BasePl.FamilyInstance, basePos, plMat.BasisZ.Negate(), baseInfo.PlHanare);
            if (facePl == null)
            {
                SteelCommonFuncs.LogTrace(SteelLogOut.HeaderCreateBase, "ベースＰＬファミリのホスト面の取得に失敗しました。" + CreateSteelDetail.Properties.Resources.ELEMENT_INFO, this.HostElementId.ToString());
                return false;
            }

            // ボルト作成
            CreateInstanceBolt(rvtDoc, facePl, baseMat, baseInfo);


            // 柱の切り抜き
            RvGFns.SolidVoidCutting(rvtDoc,colmElmId, BasePl.FamilyInstance.Id);

            return true;
        }

        // ========================================================================
        //! ベースＰＬのインスタンスを作成する。
        /*! 
          \param    RvtDB.Document rvtDoc         – ドキュメント
          \param    RvtDB.ElementId colmElmId     – 柱のＩＤ
          \param    RvtDB.Transform colmMat        – 柱の配置
          \param    RvtDB.Face face               – ホスト面
          \param    RvtDB.SketchPlane skPlaneFace – ホスト面（空間投影）
          \param    RvtDB.XYZ basePos             – ホスト面位置
          \param    RvtDB.XYZ plVecZ              – ベースPLＺベクトル
          \param    RvtDB.XYZ plVec               – ベースPLＸベクトル
          \param    int nSeFlg                    – 開始方向＝0、終了方向＝1
          \param    SteelColmBase.BaseInfo baseInfo – ベース情報
          \param    SteelColmBase.FamilySymbolInfo info – 生成パラメータ情報
          \param    RvtDB.FamilySymbol voidSymbol – ボイドファミリシンボル
          \param    RvtDB.XYZ colmCutP            – ベース底の位置
          \param    RvtDB.Transaction trans       – トランザクション情報
          \retval   bool                          – false（失敗）, true（成功）
          \note     なし
        */
        // ========================================================================
        /// <summary>
        /// ベースＰＬのインスタンスを作成する
        /// </summary>
        /// <param name="rvtDoc">ドキュメント</param>
        /// <param name="colmElmId">柱のＩＤ</param>
        /// <param name="colmMat">柱の配置</param>
        /// <param name="face">ホスト面</param>
        /// <param name="skPlaneFace">ホスト面（空間投影）</param>
        /// <param name="basePos">ホスト面位置</param>
        /// <param name="plVecZ">ベースPLＺベクトル</param>
        /// <param name="plVec">ベースPLＸベクトル</param>
        /// <param name="nSeFlg">開始方向＝0、終了方向＝1</param>
        /// <param name="baseInfo">ベース情報</param>
        /// <param name="info">生成パラメータ情報</param>
        /// <param name="voidSymbol">ボイドファミリシンボル</param>
        /// <param name="colmCutP">ベース底の位置</param>
        /// <param name="trans">トランザクション情報</param>
        /// <returns>正常：True, 以上：False</returns>
        public bool CreateInstanceDS(RvtDB.Document rvtDoc, RvtDB.ElementId colmElmId, RvtDB.Transform colmMat, RvtDB.Face face,
                                          RvtDB.SketchPlane skPlaneFace, RvtDB.XYZ basePos, RvtDB.XYZ plVecZ, RvtDB.XYZ plVec, int nSeFlg,
                                          SteelColmBase.BaseInfo baseInfo,  SteelColmBase.FamilySymbolInfo info, 
                                          RvtDB.FamilySymbol voidSymbol, RvtDB.XYZ colmCutP, RvtDB.Transaction trans)
        {
            // Direct-shape route: moves the base position to the column cut point where needed,
            // builds the plate as a direct shape, adds a void for any gap and cuts the column with
            // it. It then finds the plate's host face, places bolts and ribs, and records the end
            // it was built at. It returns false at the first failed step and leaves whatever was
            // already created in place.
            CompText = baseInfo.HostTypeName;
            if (colmElmId != null)
            {
                HostElementId = colmElmId; 
            }

            // ベース生成情報取得
            if (colmMat == null || basePos == null || plVecZ == null || plVec == null)
            {
                SteelCommonFuncs.LogTrace(SteelLogOut.HeaderCreateBase, "ベース生成情報取得に失敗しました。" + CreateSteelDetail.Properties.Resources.ELEMENT_INFO, this.HostElementId.ToString());
                return false;
            }
            // A void needs something to host on, so when a void symbol is given, at least one of
            // face or skPlaneFace must be present.
            if (voidSymbol != null && face == null && skPlaneFace == null)
            {
                SteelCommonFuncs.LogTrace(SteelLogOut.HeaderCreateBase, "ベース生成ホスト面取得に失敗しました。" + CreateSteelDetail.Properties.Resources.ELEMENT_INFO, this.HostElementId.ToString());
                return false;
            }

            if (face == null && skPlaneFace != null)
            {
                FacePlane = skPlaneFace;
            }

            // ベースＰＬの回転反映
            double rotateRad1 = Math.PI / 2 * info.Rotation;
            RvtDB.XYZ plVec2 = RvGFns.RotatedVector(plVec, rotateRad1, plVecZ.Negate()).Normalize();

            // Completes a right-handed plate frame: Y = (-Z) × X. With -Z straight down and X
            // along world X, Y comes out along world Y.
            RvtDB.XYZ plVecY = plVecZ.Negate().CrossProduct(plVec2).Normalize(); // 外積

            // ベースＰＬファミリ・直接形状のインスタンス作成
            double dPlHanare = baseInfo.PlHanare;
            // From here movePos and the working positions are in mm, and colmCutP is treated as mm
            // too, since its Z is combined directly with mm coordinates.
            RvtDB.XYZ movePos = RvGFns.FeetToMm(basePos);
            // For non-anchor bolt kinds with a known column cut point, the base is moved to the
            // cut point. For anchor kinds (ANC, ANCJ, ANCL, ANCLA), or when no cut point is given,
            // the plate is just offset by PlHanare.
            if (colmCutP != null && baseInfo.BoltFamilyKind != SteelDefine.FamilyKind.ANC && baseInfo.BoltFamilyKind != SteelDefine.FamilyKind.ANCJ &&
                  baseInfo.BoltFamilyKind != SteelDefine.FamilyKind.ANCL && baseInfo.BoltFamilyKind != SteelDefine.FamilyKind.ANCLA)
            {
                // 位置決定
                RvtDB.XYZ baseXyz = RvGFns.FeetToMm(basePos);
                RvtDB.XYZ newBasePos = null;

                // Pre-filled answer: keep the base's X and Y and take the cut point's Z. This is
                // also the fallback if the projection helper reports failure.
                newBasePos = new RvtDB.XYZ(baseXyz.X, baseXyz.Y, colmCutP.Z);
                // The projection helper gets the cut point and the base point, each with plVecZ as
                // its direction, and writes the projected point into newBasePos when it returns
                // true.
                if (RvGeom.RvGeomFuncs.GetPlanePointProject(colmCutP, plVecZ, baseXyz, plVecZ, ref newBasePos) == false)
                {
                    newBasePos = new RvtDB.XYZ(baseXyz.X, baseXyz.Y, colmCutP.Z);
                }

                // basePos itself is replaced, so the void placement and the end-side face search
                // below use the moved position, not the one passed in.
                basePos = RvGFns.MmToFeet(newBasePos);
                // The gap is the distance moved. For example, a base at Z 1000 mm with a cut point
                // at Z 850 mm and the fallback projection gives 150 mm. A zero gap means no void
                // is made.
                dPlHanare = Math.Abs(baseXyz.DistanceTo(newBasePos));
                movePos = RvGFns.FeetToMm(basePos);
                // At the end side (nSeFlg 1) the plate is offset by PlHanare along -plVecZ from
                // the moved base. At the start side it sits exactly on the moved base.
                if(nSeFlg == 1)
                {
                    movePos = RvGeom.RvGeomFuncs.GetMovePoint(RvGeom.RvGeomFuncs.FeetToMm(basePos), plVecZ.Negate(), baseInfo.PlHanare);
                }
            }
            else
            {
                // Anchor kinds and calls without a cut point: the plate is offset by PlHanare
                // along -plVecZ, and dPlHanare keeps PlHanare, so the void depth equals that
                // offset.
                movePos = RvGeom.RvGeomFuncs.GetMovePoint(RvGeom.RvGeomFuncs.FeetToMm(basePos), plVecZ.Negate(), baseInfo.PlHanare);
            }

            int nRet = 0;
            // A prepared direct-shape type takes precedence, with its own parameters. Otherwise
            // the plate is built from the size, offset and corner data in info.
            if (info.PlateFamilyInfo.DsType != null)
            {
                nRet = BasePl.CreateDirectShape(rvtDoc, info.PlateFamilyInfo.DsType, info.PlateFamilyInfo.FamilyType,
                                                movePos, plVec2, plVecY,
                                                info.PlateFamilyInfo.DsParam, trans);
            }
            else
            {
                // 直接形状作成
                RvCommon.RvDirectShape dsObj = new RvCommon.RvDirectShape(rvtDoc);
                if (baseInfo.PlMaterial != null)
                    dsObj.MaterialId = baseInfo.PlMaterial.Id;

                // Builds the plate from width, height and thickness, the MoveWidth and MoveHeight
                // offsets and the corner cuts, placed at movePos with the plate X and Y axes.
                nRet = BasePl.CreateBaseDirectShape(
                    rvtDoc, baseInfo.PlMaterial,
                    info.Width, info.Height, info.Thick,
                    0, info.MoveWidth, info.MoveHeight,
                    info.CornerInfo,
                    movePos, plVec2, plVecY,
                    info.PlateFamilyInfo.FamilyType, trans);
            }
            // A return of 1, or no direct shape afterwards, counts as failure. Other nonzero
            // return values pass as long as a shape exists.
            if (nRet == 1 || BasePl.IsDirectShapeNull() == true)
            {
                SteelCommonFuncs.LogTrace(SteelLogOut.HeaderCreateBase, "ベースＰＬのインスタンス作成に失敗しました。" + CreateSteelDetail.Properties.Resources.ELEMENT_INFO, this.HostElementId.ToString());
                return false;
            }

            // A void is made only when a void symbol is given and the gap is not zero within
            // RvGFns.IsZero tolerance.
            if (voidSymbol != null && !RvGFns.IsZero(dPlHanare))
            {
                // ボイドファミリーのインスタンス
                SteelVoid stVoif = new SteelVoid();
                double dHeight = info.Height;
                double dWidth = info.Width;
                // If one plate dimension is zero the other is used for both. For example, Width
                // 400 with Height 0 gives a 400 by 400 void outline.
                if (RvGFns.IsZero(dHeight))
                {
                    dHeight = dWidth;
                }
                else if (RvGFns.IsZero(dWidth))
                {
                    dWidth = dHeight;
                }
                // The void is placed at the (possibly moved) base position, converted to mm, along
                // the rotated plate X. It gets the plate height and width, the gap, and FacePlane
                // when no face was given.
                nRet = stVoif.CreateInstance(rvtDoc, voidSymbol, face,
                                        RvGFns.FeetToMm(basePos), plVec2,
                                        dHeight, dWidth, dPlHanare, 0, 0, -1, true, this.FacePlane);
                if (nRet != 0 || stVoif == null)
                {
                    SteelCommonFuncs.LogTrace(SteelLogOut.HeaderCreateBase, "ボイドファミリのインスタンス作成に失敗しました。" + CreateSteelDetail.Properties.Resources.ELEMENT_INFO, this.HostElementId.ToString());
                    return false;
                }
                // Voidfamily is replaced only after a successful creation, so a failure leaves the
                // earlier or empty void in place.
                Voidfamily = stVoif;
            }

            // Regenerates before the cut and the face lookup so both see the new plate and void
            // geometry.
            rvtDoc.Regenerate();

            // 柱の切り抜き
            if (Voidfamily.IsInstanceNull() == false)
            {
                RvGFns.SolidVoidCutting(rvtDoc, this.HostElementId,this.Voidfamily.FamilyInstance.Id);
            }

            // ベース用ホストフェイス取得
            RvtDB.Transform baseMat = new RvtDB.Transform(colmMat);
            RvtDB.XYZ vecZ = plVecZ;

            // 位置決定
            RvtDB.XYZ movePosZ = RvGFns.MmToFeet(movePos);
            // At the end side the frame origin is the moved base position and the Z used for the
            // search is flipped. At the start side the origin is the plate position movePos.
            if(nSeFlg == 1)
            {
                vecZ = plVecZ.Negate();
                movePosZ = basePos;
            }

            baseMat.Origin = movePosZ;
            // Searches the plate's direct shape from that origin against vecZ, which means along
            // -plVecZ at the start and along plVecZ at the end, with the shared AlwPnt distance.
            RvtDB.Face facePl = RvGFns.GetFaceNearest(BasePl.DirectShapeInstance,movePosZ, vecZ.Negate(), RvGFns.AlwPnt);
            if (facePl == null)
            {
                SteelCommonFuncs.LogTrace(SteelLogOut.HeaderCreateBase, "ベースＰＬのホスト面の取得に失敗しました。" + CreateSteelDetail.Properties.Resources.ELEMENT_INFO, this.HostElementId.ToString());
                return false;
            }

            // ボルト作成
            CreateInstanceBolt(rvtDoc, facePl, baseMat, baseInfo);

            // リブＰＬの作成
            CreateInstanceRibPL(rvtDoc, info, baseMat, nSeFlg, trans);

            // 開始方向・終了方向
            this.CreatePosition = nSeFlg;
     
            return true;
        }

        // ========================================================================
        //! ベースのボルトのインスタンスを作成する。
        /*! 
          \param    RvtDB.Document rvtDoc         – ドキュメント
          \param    RvtDB.Face facePl             – ベースのＰＬホスト面
          \param    RvtDB.Transform plMat          – ベースの配置
          \param    SteelColmBase.BaseInfo info   – ベース情報
          \retval   bool                          – true
          \note     なし
        */
        // ========================================================================
        /// <summary>
        /// ベースのボルトのインスタンスを作成する
        /// </summary>
        /// <param name="rvtDoc">ドキュメント</param>
        /// <param name="facePl">ベースのＰＬホスト面</param>
        /// <param name="plMat">ベースの配置</param>
        /// <param name="info">ベース情報</param>
        /// <returns>true</returns>
        private bool CreateInstanceBolt(RvtDB.Document rvtDoc, RvtDB.Face facePl, RvtDB.Transform plMat, SteelColmBase.BaseInfo baseInfo)
        {
            // A null bolt layout means nothing to place, and the method reports success. It
            // returns true on every path, so callers cannot detect failed bolts from the result.
            if (baseInfo.BoltList == null)
            {
                return true;
            }

            double dFlip;
            int nRet;

            // The bolt normal is the host face's normal when the face is planar. Otherwise, or
            // with no face, it is the Z axis of the frame.
            RvtDB.XYZ vecZ = plMat.BasisZ;
            if (facePl != null)
            {
                RvtDB.PlanarFace plfPl = facePl as RvtDB.PlanarFace;
                if (plfPl != null)
                {
                    vecZ = plfPl.FaceNormal;
                }
            }
            // World X is the reference direction that the flip angle below is measured from.
            RvtDB.XYZ vecZ2 = new RvtDB.XYZ(1, 0, 0);
            RvtDB.XYZ vecX = vecZ.CrossProduct(vecZ2);
            // Angle between the frame's X axis and world X. AngleTo gives 0 to π, so the sign
            // comes from the next test.
            dFlip = plMat.OfVector(RvtDB.XYZ.BasisX).AngleTo(vecZ2);
            // The angle is made negative when the frame X lies on the negative side of (normal ×
            // world X). For example, a frame X of world -Y under a +Z normal gives π/2 from
            // AngleTo and a dot product of -1, so dFlip becomes -π/2.
            if (RvGFns.CompareDouble(vecX.DotProduct(plMat.BasisX), 0) < 0)
            {
                dFlip *= -1;
            }

            // Each UV entry is one bolt's offset in mm within the plate frame.
            foreach (RvtDB.UV wkUV in baseInfo.BoltList)
            {
                // With neither a bolt family nor a direct-shape type nothing can be placed, so the
                // loop stops at its first pass and no bolts are added.
                if (baseInfo.FamilyBolt == null && baseInfo.BoltDsType == null)
                {
                    break;
                }

                // ボルト配置位置
                RvtDB.XYZ boltPos = RvtDB.XYZ.Zero;
                // The U and V offsets go from mm to feet and through the frame at zero depth. The
                // same point is computed whether the bolt will be a direct shape or a family.
                if (baseInfo.BoltDsType != null)
                {
                    // 直接形状の長さはｍｍで返ってくる
                    boltPos = plMat.OfPoint(new RvtDB.XYZ(
                        RvGFns.MmToFeet(wkUV.U),
                        RvGFns.MmToFeet(wkUV.V),
                        0));
                }
                else
                {
                    boltPos = plMat.OfPoint(new RvtDB.XYZ(RvGeom.RvGeomFuncs.MmToFeet(wkUV.U), RvGeom.RvGeomFuncs.MmToFeet(wkUV.V), 0));
                }

                // The bolt's in-plane direction comes from the UV offset via GetNormalVector. Its
                // Z component is taken from the frame X axis, and it is then turned by dFlip about
                // the frame Z axis.
                RvtDB.UV vecUV = new RvtDB.UV();
                vecUV = RvGFns.GetNormalVector(vecUV, wkUV);
                RvtDB.XYZ boltVecX = RvGFns.RotatedVector(new RvtDB.XYZ(vecUV.U, vecUV.V, plMat.BasisX.Z), dFlip, plMat.BasisZ);
                // Bolt Y = (-frame Z) × bolt X, the same right-handed pattern the plate uses.
                RvtDB.XYZ boltVecY = plMat.BasisZ.Negate().CrossProduct(boltVecX).Normalize();

                SteelBolt wkBolt = new SteelBolt();
                // Starts as failure, so a bolt that neither branch builds is not added.
                nRet = 1;
                // A bolt family wins when both a family and a direct-shape type are set. The
                // direct-shape type is only used when no family is given.
                if (baseInfo.FamilyBolt != null)
                {
                    nRet = wkBolt.CreateInstance(
                        rvtDoc, facePl,
                        boltPos, boltVecX,
                        baseInfo.FamilyBolt, baseInfo.BoltFamilyKind,
                        baseInfo.BoltMaterial, baseInfo.BoltLength);
                    // 共有パラメータ値設定
                    if (wkBolt.IsInstanceNull() == false && baseInfo.BoltDsParam != null && baseInfo.BoltDsParam.Count > 0)
                    {
                        // The same BoltDsParam dictionary is also written onto family bolts, when
                        // the instance exists and the dictionary is non-empty.
                        RvCommon.RvSharedParameter.Instance.SetParameter(wkBolt.FamilyInstance, baseInfo.BoltDsParam, false);
                    }
                }
                else if (baseInfo.BoltDsType != null)
                {
                    // Direct-shape bolts get the type id, position, both in-plane axes and the
                    // bolt normal vecZ found above.
                    nRet = wkBolt.CreateDirectShape(
                        rvtDoc, baseInfo.BoltDsType, baseInfo.BoltTypeId,
                        boltPos, boltVecX, boltVecY, vecZ,
                        baseInfo.BoltDsParam);
                }

                // A bolt is kept only if creation returned 0 and it has at least one form, so
                // BoltList never gains empty bolts.
                if (nRet == 0)
                {
                    if (!wkBolt.IsInstanceNull() || !wkBolt.IsDirectShapeNull())
                    {
                        this.BoltList.Add(wkBolt);
                    }
                }
            }

            return true;
        }

        // ========================================================================
        //! ベースのリブＰＬの直接形状のインスタンスを作成する。
        /*! 
          \param    RvtDB.Document rvtDoc         – ドキュメント
          \param    SteelColmBase.FamilySymbolInfo info – ファミリー生成情報
          \param    RvtDB.Transform plMat          – ベースの配置
          \param    int nSeFlg                    – 開始方向＝0、終了方向＝1
          \param    RvtDB.Transaction trans       – トランザクション情報
          \retval   bool                          – true
          \note     なし
        */
        // ========================================================================
        /// <summary>
        /// ベースのリブＰＬの直接形状のインスタンスを作成する
        /// </summary>
        /// <param name="rvtDoc">ドキュメント</param>
        /// <param name="info">ファミリー生成情報</param>
        /// <param name="plMat">ベースの配置</param>
        /// <param name="nSeFlg">開始方向＝0、終了方向＝1</param>
        /// <param name="trans">トランザクション情報</param>
        /// <returns>true</returns>
        private bool CreateInstanceRibPL(RvtDB.Document rvtDoc, SteelColmBase.FamilySymbolInfo info, RvtDB.Transform plMat, int nSeFlg, RvtDB.Transaction trans)
        {
            // Start end (nSeFlg 0) uses the bottom rib list. Any other value uses the top list.
            List<SteelGussetRibPL.GussetRibInfo> ribs = new List<SteelGussetRibPL.GussetRibInfo>();
            if (nSeFlg == 0)
            {
                ribs = info.BotRibPlList;
            }
            else
            {
                ribs = info.TopRibPlList;
            }

            foreach (SteelGussetRibPL.GussetRibInfo wkRibInfo in ribs)
            {
                // Each rib is worked on through the object returned by Clone, so the property
                // writes below land on that object and not on the entry in info.
                SteelGussetRibPL.GussetRibInfo wkInfo = (SteelGussetRibPL.GussetRibInfo)wkRibInfo.Clone();

                // The rib location is stored in mm relative to the plate frame. It goes to feet,
                // through the frame, and back to mm as a model position.
                RvtDB.XYZ locRibPos = plMat.OfPoint(RvGeom.RvGeomFuncs.MmToFeet(wkInfo.Location));
                // 終了方向
                if (nSeFlg == 1)
                {
                    wkInfo.LocVecY = wkInfo.LocVecY.Negate();
                    wkInfo.LocVecZ = wkInfo.LocVecZ.Negate();
                }
                wkInfo.Location = RvGeom.RvGeomFuncs.FeetToMm(locRibPos);

                // All three local axes are turned into model directions by the same frame. They
                // are transformed as vectors, so the frame origin does not shift them.
                RvtDB.XYZ tempVecX = plMat.OfVector(wkInfo.LocVecX);
                RvtDB.XYZ tempVecY = plMat.OfVector(wkInfo.LocVecY);
                RvtDB.XYZ tempVecZ = plMat.OfVector(wkInfo.LocVecZ);

                wkInfo.LocVecX = tempVecX;
                wkInfo.LocVecY = tempVecY;
                wkInfo.LocVecZ = tempVecZ;

                SteelGussetRibPL wkRibPl = new SteelGussetRibPL();
                // Each rib is built against the plate this base created. Failed ribs are skipped,
                // and the method still returns true.
                int nRet = wkRibPl.CreateDirectShapePL(rvtDoc, this.BasePl, wkInfo, 1, 0, trans);
                if (nRet == 0)
                {
                    this.RibPlList.Add(wkRibPl);
                }
            }

            return true;
        }

        // ========================================================================
        //! ベース生成情報を取得する（鉄骨柱情報）
        /*! 
          \param    RvtDB.Document rvtDoc         – ドキュメント
          \param    SteelColm steelColm           – 鉄骨柱情報
          \param    int nSeFlg                    – 0：柱の開始面、１：柱の終了面
          \param    RvtDB.XYZ colmFace            – 柱がわベクトル（認識結果）
          \param    bool isDirectShap             – 直接形状の場合は＝true
          \param    RvtDB.Transform colmMat        – out 柱の配置
          \param    RvtDB.Face face               – out 検索結果面
          \param    RvtDB.SketchPlane skPlanFace  – out 直接形状用の平面
          \param    RvtDB.XYZ pos                 – out 検索結果面位置
          \param    RvtDB.XYZ plVecZ              – out ベースPLＺベクトル
          \param    RvtDB.XYZ plVecX              – out ベースPLＸベクトル
          \retval   int – 0:正常、
                        1:検索結果位置・面取得失敗、
                        2:検索面から直接鋼材用のPlaneが取得できない、
                        3:ベース配置変化取得失敗
          \note     なし
        */
        // ========================================================================
        /// <summary>
        /// ベース生成情報を取得する（鉄骨柱情報）
        /// </summary>
        /// <param name="rvtDoc">ドキュメント</param>
        /// <param name="steelColm">鉄骨柱情報</param>
        /// <param name="nSeFlg">０：柱の開始面、１：柱の終了面</param>
        /// <param name="colmFace">柱がわベクトル（認識結果）</param>
        /// <param name="isDirectShap">直接形状の場合は＝true</param>
        /// <param name="colmMat">out 柱の配置</param>
        /// <param name="face">out 検索結果面</param>
        /// <param name="skPlanFace">out 直接形状用の平面</param>
        /// <param name="pos">out 検索結果面位置</param>
        /// <param name="plVecZ">out ベースPLＺベクトル</param>
        /// <param name="plVecX">out ベースPLＸベクトル</param>
        /// <returns>0:正常、
        ///          1:ベース用ホストフェイス取得失敗、
        ///          2:ベースＰＬによる検索面から直接鋼材用のPlaneが取得できない、
        ///          3:ベース配置変化取得失敗</returns>
        public static int GetBaseInfoColumn(RvtDB.Document rvtDoc, SteelColm steelColm, int nSeFlg, RvtDB.XYZ colmFace, bool isDirectShap, out RvtDB.Transform colmMat, out RvtDB.Face face, out RvtDB.SketchPlane skPlanFace,
                                    out RvtDB.XYZ pos, out RvtDB.XYZ plVecZ, out RvtDB.XYZ plVecX)
        {
            // Every out value starts as null, so on any early error return the caller gets nulls
            // for everything not yet found.
            colmMat = null;
            face = null;
            skPlanFace = null;
            pos = null;
            plVecZ = null;
            plVecX = null;

            int nRet = 0;

            // 検索結果位置・面取得
            nRet = GetBasePosFace(steelColm, nSeFlg, out colmMat, out face, out pos);
            if (nRet == -1)
            {
                // エラー
                return 1;
            }

            // Without a face, only the direct-shape route can go on, by building a sketch plane
            // below. The family route needs a real face and stops with code 1.
            if (isDirectShap == false && nRet < 0)
            {
                // 直加工ではない場合に結果が異常は否
                return 1;
            }

            // ベースがわの向き
            plVecZ = RvtDB.XYZ.BasisZ.Negate();
            if (face != null)
            {
                // Only planar faces are used. A curved face is dropped, which sends the method
                // into the sketch-plane path.
                RvtDB.PlanarFace plfTemp = face as RvtDB.PlanarFace;
                if (plfTemp == null)
                {
                    face = null;
                }
                else
                {
                    plVecZ = plfTemp.FaceNormal;
                    // At the end face the normal is reversed, so the plate Z points consistently
                    // relative to the column at both ends.
                    if (nSeFlg == 1)
                    {
                        plVecZ = plfTemp.FaceNormal.Negate();
                    }
                }
            }

            if (face == null)
            {
                // 直接形状
                plVecZ = colmMat.BasisZ.Negate();
                if (colmFace != null)
                {
                    // 柱がわベクトル（認識結果）
                    plVecZ = colmFace;
                    if (nSeFlg == 1)
                    {
                        plVecZ = colmFace.Negate();
                    }
                }

                // A sketch plane is built through pos with the chosen normal, to serve as host.
                // Code 2 means it could not be made.
                RvtDB.SketchPlane skPlane = RvGeom.RvGeomFuncs.CreateSketchPlane(rvtDoc, plVecZ, pos);
                if (skPlane == null)
                {
                    // 直接形状のベースの平面が認識できない
                    return 2;
                }
                skPlanFace = skPlane;
            }

            // ベースVECX取得
            nRet = GetBaseVector(steelColm, colmMat, face, plVecZ, out plVecX);
            if (nRet < 0)
            {
                return 3;
            }

            return 0;
        }

        // ========================================================================
        //! ベース生成情報を取得する（鉄骨柱情報）
        /*! 
          \param    SteelColm steelColm          – 鉄骨柱情報
          \param    int nSeFlg                   – 0：柱の開始面、１：柱の終了面
          \param    RvtDB.Transform colmMat       – out 柱の配置
          \param    RvtDB.Face face              – out 検索結果面
          \param    RvtDB.XYZ pos                – out 検索結果面位置
          \retval   int – 0:正常、
                        -2: 検索面なし
          \note     なし
        */
        // ========================================================================
        /// <summary>
        /// ベース生成情報を取得する（鉄骨柱情報）
        /// </summary>
        /// <param name="steelColm">鉄骨柱情報</param>
        /// <param name="nSeFlg">０：柱の開始面、１：柱の終了面</param>
        /// <param name="colmMat">out 柱の配置</param>
        /// <param name="face">out 検索結果面</param>
        /// <param name="pos">out 検索結果面位置</param>
        /// <returns>0:正常、
        ///          -2: 検索面なし</returns>
        public static int GetBasePosFace(SteelColm steelColm, int nSeFlg, out RvtDB.Transform colmMat, out RvtDB.Face face, out RvtDB.XYZ pos)
        {
            colmMat = null;
            face = null;
            pos = null;

            // 柱の配置
            colmMat = steelColm.GetTransform();

            // 鉄骨柱からベース用の検索面と位置情報取得
            face = steelColm.GetColmFace(nSeFlg, out pos);
            if (face != null)
            {
                return 0;
            }

            // エッジからの検索
            RvtDB.XYZ pntEdgeFace = steelColm.GetSolidePoint(nSeFlg);
            if (face == null)
            {
                // Fallback searches look downward (world -Z), first from pos and then from the
                // solid point. A hit found from the solid point also makes that point the new pos.
                face = RvGFns.GetFaceNearest(steelColm.FamilyInstance, pos, RvtDB.XYZ.BasisZ.Negate(), RvGFns.AlwPnt);
                if (face == null && pntEdgeFace != null)
                {
                    face = RvGFns.GetFaceNearest(steelColm.FamilyInstance, pntEdgeFace, RvtDB.XYZ.BasisZ.Negate(), RvGFns.AlwPnt);
                    pos = pntEdgeFace;
                }
            }

            if (face == null)
            {
                // If the downward searches fail, the same two searches are repeated along the
                // column's own -Z axis, which can differ from world -Z for sloped columns.
                face = RvGFns.GetFaceNearest(steelColm.FamilyInstance, pos, colmMat.BasisZ.Negate(), RvGFns.AlwPnt);
                if (face == null && pntEdgeFace != null)
                {
                    face = RvGFns.GetFaceNearest(steelColm.FamilyInstance, pntEdgeFace, colmMat.BasisZ.Negate(), RvGFns.AlwPnt);
                    pos = pntEdgeFace;
                }
            }

            // -2 means every search failed. The column transform and pos may still hold values.
            if (face == null)
            {
                // Ｎｕｌｌ
                return -2;
            }

            return 0;
        }

        // ========================================================================
        //! ベース生成情報を取得する（鉄骨柱情報）
        /*! 
          \param    SteelColm steelColm          – 鉄骨柱情報
          \param    RvtDB.Transform colmMat      – 柱の配置
          \param    RvtDB.Face face              – 検索結果面
          \param    RvtDB.XYZ plVecZ             – 【IN】Ｚベクトル
          \param    RvtDB.XYZ plVec              – 【OUT】Ｘベクトル
          \retval   int – 0:正常、
                        -1: 異常
          \note     なし
        */
        // ========================================================================
        /// <summary>
        /// ベース生成情報を取得する（鉄骨柱情報）
        /// </summary>
        /// <param name="steelColm">鉄骨柱情報</param>
        /// <param name="colmMat">柱の配置</param>
        /// <param name="face">検索結果面</param>
        /// <param name="plVecZ">Ｚベクトル</param>
        /// <param name="plVec">out Ｘベクトル</param>
        /// <returns>0:正常、
        ///          -1: 異常</returns>
        public static int GetBaseVector(SteelColm steelColm, RvtDB.Transform colmMat, RvtDB.Face face, RvtDB.XYZ plVecZ, out RvtDB.XYZ plVec)
        {
            // ボルトX方向ベクトル
            plVec = null;
            // A null normal is the only input that fails.
            if (plVecZ == null)
            {
                return -1;
            }

            RvtDB.XYZ tempPlVecX = RvtDB.XYZ.Zero;
            // The column's rotation angle is used to turn the base axis to match the column.
            double dWkRotate = steelColm.GetRotate();

            // World X is projected onto the plate plane. If the projection helper reports failure,
            // world X is used unprojected.
            if (RvGeom.RvGeomFuncs.GetPlaneProjectVec(RvtDB.XYZ.BasisX, plVecZ, ref tempPlVecX) == false)
            {
                tempPlVecX = RvtDB.XYZ.BasisX;
            }

            // The projected X is turned by the column rotation about -plVecZ, the same axis
            // CreateInstanceDS uses for its quarter turns.
            plVec = RvGFns.RotatedVector(tempPlVecX, dWkRotate, plVecZ.Negate());     // ベースＰＬ用Vecに変換
            return 0;
        }

        // ========================================================================
        //! パラメータ設定
        /*! 
          \param    SteelDefine.ParamKey paramKey パラメータキー
          \param    object value      バッファオブジェクト
          \retval   bool – true: 正常
          \note
        */
        // ========================================================================
        public bool SetParameter(SteelDefine.ParamKey paramKey, object value)
        {
            // Forwards to the shared SteelDefine helper with this base as the target, so key
            // lookup and writing rules live there.
            return SteelDefine.Instance.SetParameter(this, paramKey, value);
        }

        // ========================================================================
        //! パラメータ取得
        /*! 
          \param    SteelDefine.ParamKey paramKey – パラメータキー
          \param    int nLogOut – ログ出力情報
          \retval   RvtDB.Parameter パラメータ情報
          \note
        */
        // ========================================================================
        public RvtDB.Parameter GetParameter(SteelDefine.ParamKey paramKey, int nLogOut = 1)
        {
            // nLogOut is passed through; the plate getters below pass 1, while
            // GetStbSecBaseConventionalList passes 0 for every key.
            return SteelDefine.Instance.GetParameter(this, paramKey, nLogOut);
        }


        // ========================================================================
        //! ベースＰＬ板厚を取得
        /*! 
          \param    なし
          \retval   dobule     板厚、デフォルト：0.0
          \note
        */
        // ========================================================================
        /// <summary>
        /// ベースＰＬ板厚を取得
        /// </summary>
        /// <returns>板厚、デフォルト：0.0</returns>
        public double GetPlateThick()
        {
            // Returns the raw parameter double (Revit internal units, not converted to mm here) or
            // 0.0 when the parameter is absent.
            double dThick = 0.0;
            RvtDB.Parameter param = GetParameter(SteelDefine.ParamKey.PL_THICK, 1);
            if (param != null)
            {
                dThick = param.AsDouble();
            }

            return dThick;
        }
    
        // ========================================================================
        //! ベースＰＬ幅を取得
        /*! 
          \param    なし
          \retval   dobule     幅、デフォルト：0.0
          \note
        */
        // ========================================================================
        /// <summary>
        /// ベースＰＬ幅を取得
        /// </summary>
        /// <returns>幅、デフォルト：0.0</returns>
        public double GetPlateWidth()
        {
            // Same pattern as the thickness getter: unconverted value, or 0.0 when missing.
            double dWidth = 0.0;
            RvtDB.Parameter param = GetParameter(SteelDefine.ParamKey.PL_WIDTH, 1);
            if (param != null)
            {
                dWidth = param.AsDouble();
            }

            return dWidth;
        }

        // ========================================================================
        //! ベースＰＬ高さを取得
        /*! 
          \param    なし
          \retval   dobule     高さ、デフォルト：0.0
          \note
        */
        // ========================================================================
        /// <summary>
        /// ベースＰＬ高さを取得
        /// </summary>
        /// <returns>高さ、デフォルト：0.0</returns>
        public double GetPlateHeight()
        {
            // Same pattern as the thickness getter: unconverted value, or 0.0 when missing.
            double dHeight = 0.0;
            RvtDB.Parameter param = GetParameter(SteelDefine.ParamKey.PL_HEIGHT, 1);
            if (param != null)
            {
                dHeight = param.AsDouble();
            }

            return dHeight;
        }

        // ========================================================================
        //! stbSecBaseConventionalList取得
        /*! 
          \param    なし
          \retval   stbSecBaseConventionalList  stbSecBaseConventionalList、デフォルト：null
          \note
        */
        // ========================================================================
        /// <summary>
        /// stbSecBaseConventionalList取得
        /// </summary>
        /// <returns>ベース納まりの情報、デフォルト：null</returns>
        public stStbSecBaseConventionalListCLI GetStbSecBaseConventionalList()
        {
            // Reads the base's bolt, washer, rib and other settings from its parameters into one
            // structure, converting lengths to mm and the rib angle to degrees. It returns null
            // unless at least one group is actually present: bolts with a count above 0, a nonzero
            // TEI_TYPE or washer type, or a complete flange or web rib.
            bool bReturn = false;
            stStbSecBaseConventionalListCLI stbSecBaseConventionalList = new stStbSecBaseConventionalListCLI();

            // Bolt position settings are always read. A missing parameter becomes 0 and does not
            // make the result non-null on its own.
            RvtDB.Parameter param = GetParameter(SteelDefine.ParamKey.BOLT_POS, 0);
            stbSecBaseConventionalList.nBoltPos = param == null ? 0 : param.AsInteger();

            param = GetParameter(SteelDefine.ParamKey.BOLT_POS_SP, 0);
            stbSecBaseConventionalList.nBoltPosSp = param == null ? 0 : param.AsInteger();

            param = GetParameter(SteelDefine.ParamKey.BOLT_NUM, 0);
            stbSecBaseConventionalList.nBoltNum = param == null ? 0 : param.AsInteger();
            // Bolt details are read only when there is at least one bolt. Otherwise they keep the
            // structure's defaults.
            if (stbSecBaseConventionalList.nBoltNum > 0)
            {
                bReturn = true;
                param = GetParameter(SteelDefine.ParamKey.BOLT_LEN, 0);
                // Length goes from feet to mm and is then truncated by the int cast, so a value
                // just under a whole millimetre drops to the integer below.
                stbSecBaseConventionalList.nBoltLen = param == null ? 0 : (int)RvGeom.RvGeomFuncs.FeetToMm(param.AsDouble());
                param = GetParameter(SteelDefine.ParamKey.BOLT_TYPE, 0);
                stbSecBaseConventionalList.nBoltType = param == null ? 0 : param.AsInteger();
                param = GetParameter(SteelDefine.ParamKey.BOLT_EX, 0);
                stbSecBaseConventionalList.dBoltEX = param == null ? 0.0 : RvGeom.RvGeomFuncs.FeetToMm(param.AsDouble());
                param = GetParameter(SteelDefine.ParamKey.BOLT_EY, 0);
                stbSecBaseConventionalList.dBoltEY = param == null ? 0.0 : RvGeom.RvGeomFuncs.FeetToMm(param.AsDouble());
                param = GetParameter(SteelDefine.ParamKey.BOLT_PX, 0);
                stbSecBaseConventionalList.dBoltPX = param == null ? 0.0 : RvGeom.RvGeomFuncs.FeetToMm(param.AsDouble());
                param = GetParameter(SteelDefine.ParamKey.BOLT_PY, 0);
                stbSecBaseConventionalList.dBoltPY = param == null ? 0.0 : RvGeom.RvGeomFuncs.FeetToMm(param.AsDouble());
                // The bolt strength comes from the material name of the parameter, wrapped with
                // the configured prefix and suffix, or null.
                stbSecBaseConventionalList.sBoltStrength = GetMaterialName(SteelDefine.ParamKey.BOLT_STRENGTH);
            }

            param = GetParameter(SteelDefine.ParamKey.TEI_TYPE, 0);
            stbSecBaseConventionalList.nTeiType = param == null ? 0 : param.AsInteger();
            // Any nonzero TEI_TYPE counts as present and pulls in its thickness and two diameters,
            // all in mm.
            if (stbSecBaseConventionalList.nTeiType != 0)
            {
                bReturn = true;
                param = GetParameter(SteelDefine.ParamKey.TEI_T, 0);
                stbSecBaseConventionalList.dTeiT = param == null ? 0.0 : RvGeom.RvGeomFuncs.FeetToMm(param.AsDouble());
                param = GetParameter(SteelDefine.ParamKey.TEI_GAI, 0);
                stbSecBaseConventionalList.dTeiGai = param == null ? 0.0 : RvGeom.RvGeomFuncs.FeetToMm(param.AsDouble());
                param = GetParameter(SteelDefine.ParamKey.TEI_NAI, 0);
                stbSecBaseConventionalList.dTeiNai = param == null ? 0.0 : RvGeom.RvGeomFuncs.FeetToMm(param.AsDouble());
            }

            param = GetParameter(SteelDefine.ParamKey.WASHER_TYPE, 0);
            stbSecBaseConventionalList.nWasherType = param == null ? 0 : param.AsInteger();
            // Same rule as TEI_TYPE: a nonzero washer type marks the result as present and loads
            // its three sizes in mm.
            if (stbSecBaseConventionalList.nWasherType != 0)
            {
                bReturn = true;
                param = GetParameter(SteelDefine.ParamKey.WASHER_T, 0);
                stbSecBaseConventionalList.dWasherT = param == null ? 0.0 : RvGeom.RvGeomFuncs.FeetToMm(param.AsDouble());
                param = GetParameter(SteelDefine.ParamKey.WASHER_GAI, 0);
                stbSecBaseConventionalList.dWasherGai = param == null ? 0.0 : RvGeom.RvGeomFuncs.FeetToMm(param.AsDouble());
                param = GetParameter(SteelDefine.ParamKey.WASHER_NAI, 0);
                stbSecBaseConventionalList.dWasherNai = param == null ? 0.0 : RvGeom.RvGeomFuncs.FeetToMm(param.AsDouble());
            }

            param = GetParameter(SteelDefine.ParamKey.RIB_ANGLE, 0);
            // The rib angle is stored in radians and returned in degrees. For example, π/4 becomes
            // 45. It does not affect whether the result is null.
            stbSecBaseConventionalList.dRibAngle = param == null ? 0.0 : RvGeom.RvGeomFuncs.RadianToDegree(param.AsDouble());
            
            // Shared by both rib lambdas, so the rib material name is looked up at most once when
            // the first lambda gets that far.
            string sRibMaterial = null;
            // Each rib block is a lambda that is called at once, so early returns can leave that
            // rib null. The lambdas also reassign the outer param and bReturn through closure.
            stbSecBaseConventionalList.FlnRib = new Func<stStbSecBaseConventionalListCLI.stRib>(() =>
            {
                stStbSecBaseConventionalListCLI.stRib ribInfo = new stStbSecBaseConventionalListCLI.stRib();

                // The flange-specific count is preferred. Without it, the general rib count is
                // halved, so 8 gives 4 and, by integer division, 7 gives 3.
                param = GetParameter(SteelDefine.ParamKey.RIB_NUM_FLN, 0);
                if (param != null)
                {
                    ribInfo.nNum = param == null ? 0 : param.AsInteger();
                }
                else
                {
                    param = GetParameter(SteelDefine.ParamKey.RIB_NUM, 0);
                    ribInfo.nNum = param == null ? 0 : param.AsInteger()/2;
                }

                // A flange rib needs a positive count, a positive thickness and a positive height.
                // Failing any of these gives a null rib and leaves bReturn as it was.
                if (ribInfo.nNum <= 0)
                {
                    return null;
                }

                // Thickness, height and end distance each use the flange-specific key first and
                // the general key as fallback. The offset below has no fallback.
                param = GetParameter(SteelDefine.ParamKey.RIB_T_FLN, 0);
                if (param != null)
                {
                    ribInfo.dT = param == null ? 0.0 : RvGeom.RvGeomFuncs.FeetToMm(param.AsDouble());
                }
                else
                {
                    param = GetParameter(SteelDefine.ParamKey.RIB_T, 0);
                    ribInfo.dT = param == null ? 0.0 : RvGeom.RvGeomFuncs.FeetToMm(param.AsDouble());
                }

                if (RvGeom.RvGeomFuncs.CompareDouble(ribInfo.dT, 0) <= 0)
                {
                    return null;
                }

                param = GetParameter(SteelDefine.ParamKey.RIB_H_FLN, 0);
                if (param != null)
                {
                    // The height is truncated to whole mm, so a height under 1 mm becomes 0 and
                    // drops the rib at the next check.
                    ribInfo.nH = param == null ? 0 : (int)RvGeom.RvGeomFuncs.FeetToMm(param.AsDouble());
                }
                else
                {
                    param = GetParameter(SteelDefine.ParamKey.RIB_H, 0);
                    ribInfo.nH = param == null ? 0 : (int)RvGeom.RvGeomFuncs.FeetToMm(param.AsDouble());
                }

                if (ribInfo.nH <= 0)
                {
                    return null;
                }

                param = GetParameter(SteelDefine.ParamKey.RIB_HASI_FLN, 0);
                if (param != null)
                {
                    ribInfo.dHasi = param == null ? 0.0 : RvGeom.RvGeomFuncs.FeetToMm(param.AsDouble());
                }
                else
                {
                    param = GetParameter(SteelDefine.ParamKey.RIB_HASI, 0);
                    ribInfo.dHasi = param == null ? 0.0 : RvGeom.RvGeomFuncs.FeetToMm(param.AsDouble());
                }

                param = GetParameter(SteelDefine.ParamKey.RIB_OFFSET_FLN, 0);
                ribInfo.dOffset = param == null ? 0.0 : RvGeom.RvGeomFuncs.FeetToMm(param.AsDouble());

                if (sRibMaterial == null)
                {
                    sRibMaterial = GetMaterialName(SteelDefine.ParamKey.RIB_STRENGTH);
                }
                ribInfo.sStrength = sRibMaterial;
                // Only a complete rib counts towards a non-null result.
                bReturn = true;
                return ribInfo;
            })();

            stbSecBaseConventionalList.WebRib = new Func<stStbSecBaseConventionalListCLI.stRib>(() =>
            {
                stStbSecBaseConventionalListCLI.stRib ribInfo = new stStbSecBaseConventionalListCLI.stRib();

                // The web rib has no fallback keys; every value comes from a web-specific
                // parameter.
                param = GetParameter(SteelDefine.ParamKey.RIB_NUM_WEB, 0);
                ribInfo.nNum = param == null ? 0 : param.AsInteger();

                if (ribInfo.nNum <= 0)
                {
                    return null;
                }

                param = GetParameter(SteelDefine.ParamKey.RIB_T_WEB, 0);
                ribInfo.dT = param == null ? 0.0 : RvGeom.RvGeomFuncs.FeetToMm(param.AsDouble());
                // Same validity rules as the flange rib: a positive count, a positive thickness
                // (checked with the tolerant compare) and a positive whole-mm height.
                if (RvGeom.RvGeomFuncs.CompareDouble(ribInfo.dT, 0) <= 0)
                {
                    return null;
                }

                param = GetParameter(SteelDefine.ParamKey.RIB_H_WEB, 0);
                ribInfo.nH = param == null ? 0 : (int)RvGeom.RvGeomFuncs.FeetToMm(param.AsDouble());
                if (ribInfo.nH <= 0)
                {
                    return null;
                }

                param = GetParameter(SteelDefine.ParamKey.RIB_HASI_WEB, 0);
                ribInfo.dHasi = param == null ? 0.0 : RvGeom.RvGeomFuncs.FeetToMm(param.AsDouble());

                param = GetParameter(SteelDefine.ParamKey.RIB_OFFSET_WEB, 0);
                ribInfo.dOffset = param == null ? 0.0 : RvGeom.RvGeomFuncs.FeetToMm(param.AsDouble());

                if (sRibMaterial == null)
                {
                    sRibMaterial = GetMaterialName(SteelDefine.ParamKey.RIB_STRENGTH);
                }
                ribInfo.sStrength = sRibMaterial;
                bReturn = true;
                return ribInfo;
            })();


            // For example, with no bolts, TEI_TYPE 0, washer type 0 and both ribs null, the whole
            // structure is discarded and null is returned.
            if (bReturn)
            {
                return stbSecBaseConventionalList;
            }

            return null;
        }

        // ========================================================================
        //! パラメータ値（材料名）を取得
        /*! 
          \param    SteelDefine.ParamKey paramKey パラメータキー
          \retval   string 編集されたパラメータ(上下の余白除く）
          \note
        */
        // ========================================================================
        public string GetMaterialName(SteelDefine.ParamKey paramKey)
        { 
            // Reads the text of the parameter behind the key from this base's family instance. A
            // null or empty text gives null at once.
            string sParamValue = SteelDefine.Instance.GetParameterName(this.FamilyInstance, paramKey, false);
            if (string.IsNullOrEmpty(sParamValue))
            {
                return null;
            }

            // The configured material prefix and suffix are read on each call and handed to
            // GetParameterMaterialName with the raw text.
            string sMatPrefix = SteelSystemCommon.Instance.GetParamValue(SteelSystemCommon.ParamKey.MATERIAL_PREFIX);
            string sMatSuffix = SteelSystemCommon.Instance.GetParamValue(SteelSystemCommon.ParamKey.MATERIAL_SUFFIX);

            return GetParameterMaterialName(sParamValue, sMatPrefix, sMatSuffix);
        }

        // ========================================================================
        //! ベース情報から生成パラメータ値を設定する
        /*! 
          \param    RvCommon.RvMaterialManager materialMgr    マテリアルマネージャ
          \retval   SteelColmBase.FamilySymbolInfo            生成パラメータ情報
          \note
        */
        // ========================================================================
        public static SteelColmBase.FamilySymbolInfo GetFamilyParamValueFromStbBase( CCalStbModelCLI stbModel, 
                                                                                     CCalStbBaseCLI stbBase,
                                                                                     RvCMat materialMgr, bool isDirectShape = false)
        {
            // コーナー面取り情報
            double[,] dCorner = new double[4, 2];
            // Converts a plain base section into plate, corner and bolt data, then hands it to the
            // general overload. The ten-argument overload stays in charge of the rules that decide
            // the plate family kind and rotation.
            string[] sCutFlg = new string[4];
            for(int nIndex = 0; nIndex < 4; nIndex++)
            {
                // デフォルトは切り
                sCutFlg[nIndex] = "CUT";

                // コーナー位置寸法X,Y
                double dCX = stbBase.GetCornerX(nIndex);
                double dCY = stbBase.GetCornerY(nIndex);

                // 直接形状用
                if(isDirectShape == true)
                {
                    dCorner[nIndex, 0] = Math.Abs(dCX);
                    dCorner[nIndex, 1] = Math.Abs(dCY);
                }

                // 面取り0、げこみ＜0
                if (RvGFns.CompareDouble(dCX, 0) != 0 && RvGFns.CompareDouble(dCY, 0) != 0)
                {
                    if (RvGFns.CompareDouble(dCX, 0) < 0)
                    {
                        sCutFlg[nIndex] = "GOUGE";
                    }
                }
            }

            // ベース大きさ情報

            // 長さX,Y
            double[] dLength = new double[2];
            // Plate lengths and offsets are passed on with their signs unchanged, unlike the
            // conventional-plate overload below.
            dLength[0] = stbBase.GetLengthX();
            dLength[1] = stbBase.GetLengthY();

            // 変心量X,Y
            double[] dHenshin = new double[2];
            dHenshin[0] = stbBase.GetHenshinX();
            dHenshin[1] = stbBase.GetHenshinY();

            // This source always allows mortar. Temperature, bolt id and bolt count come from the
            // section itself.
            return GetFamilyParamValueFromStbBase(stbModel, materialMgr, stbBase.GetThick(), dLength, dHenshin, dCorner, sCutFlg, stbBase.GetStrength(), 
                                                  stbBase.GetTemp(), stbBase.GetIdBolt(), stbBase.GetIdBoltNum(), isDirectShape, true);
        }

        // ========================================================================
        //! ベース情報から生成パラメータ値を設定する
        /*! 
          \param    RvCommon.RvMaterialManager materialMgr    マテリアルマネージャ
          \retval   SteelColmBase.FamilySymbolInfo            生成パラメータ情報
          \note
        */
        // ========================================================================
        public static SteelColmBase.FamilySymbolInfo GetFamilyParamValueFromStbBase( CCalStbModelCLI stbModel, 
                                                                                     CCalStbSecBaseConventional_S_PlateCLI stbBase,
                                                                                     string[] sCutFlg, int nTemp, int nBoltId, int nBoltNum, 
                                                                                     RvCMat materialMgr, bool isDirectShape = false, bool isMortor = true)
        {
            // コーナー面取り情報
            double[,] dCorner = new double[4, 2];
            // Converts a conventional plate section, with corner cut flags supplied by the caller,
            // into the same form as the plain overload. Corner order and offset signs differ from
            // the plain overload. sCutFlg must hold at least four entries.
            string[] sCutFlgConvT = new string[4];
            for(int nIndex = 0; nIndex < 4; nIndex++)
            {
                // Corners 0 and 2 trade places while 1 and 3 stay put. For example, the flag for
                // input corner 0 ends up at index 2. Both the flags and, for direct shapes, the
                // sizes follow the same mapping.
                int nCornerInd = nIndex;
                if(nIndex == 0)
                {
                    nCornerInd = 2;
                }
                else if (nIndex == 2)
                {
                    nCornerInd = 0;
                }

                // コーナー切のテキスト変換
                sCutFlgConvT[nCornerInd] = sCutFlg[nIndex];

                // コーナー位置寸法X,Y
                double dCX = stbBase.GetCornerX(nIndex);
                double dCY = stbBase.GetCornerY(nIndex);

                // 直接形状用
                if(isDirectShape == true)
                {
                    // As in the plain overload, corner sizes are filled only for direct shapes and
                    // as absolute values.
                    dCorner[nCornerInd, 0] = Math.Abs(dCX);
                    dCorner[nCornerInd, 1] = Math.Abs(dCY);
                }
            }

            // ベース大きさ情報

            // 長さX,Y
            double[] dLength = new double[2];
            dLength[0] = stbBase.GetLengthX();
            dLength[1] = stbBase.GetLengthY();

            // 変心量X,Y
            double[] dHenshin = new double[2];
            // Both offsets are negated for this source. For example, a section offset of (25, -10)
            // is passed on as (-25, 10).
            dHenshin[0] = stbBase.GetHenshinX()*-1;
            dHenshin[1] = stbBase.GetHenshinY()*-1;

            return GetFamilyParamValueFromStbBase(stbModel, materialMgr, stbBase.GetThick(), dLength, dHenshin, dCorner, sCutFlgConvT, stbBase.GetStrength(), 
                                                  nTemp, nBoltId, nBoltNum, isDirectShape, isMortor);
        }

        // ========================================================================
        //! ベース情報から生成パラメータ値を設定する
        /*! 
          \param    RvCommon.RvMaterialManager materialMgr    マテリアルマネージャ
          \retval   SteelColmBase.FamilySymbolInfo            生成パラメータ情報
          \note
        */
        // ========================================================================
        public static SteelColmBase.FamilySymbolInfo GetFamilyParamValueFromStbBase( CCalStbModelCLI stbModel, 
                                                                                     RvCMat materialMgr, 
                                                                                     double dThick, double[] dLength, double[] dHenshin,
                                                                                     double[,] dCorner, string[] sCutFlg, 
                                                                                     string sStrength, int nTemp, int nBoltId, int nBoltNum, 
                                                                                     bool isDirectShape = false, bool isMortor = true)
        {
            // Turns plate, corner and bolt data into a FamilySymbolInfo. It works out the plate
            // family kind, a quarter-turn rotation that matches the cut corners, the swapped and
            // signed size and offsets, the bolt layout and the mortar thickness. The two overloads
            // above feed it.
            int nFlgCut = 0;            // 切りフラグ：ファミリ生成用変数
            int nFlgNone = 0;           // 両方切り:ファミリ生成用変数
            double dCornerCut = 0;      // 面取り寸法:ファミリ生成用変数
            int nCornerCut = 0;         // 面取り有無
            int[] n4Corner = new int[4];    // 面取り有無（４点）

            // コーナー面取りリスト（直接形状用）
            List<RvSS2.CornerCut> cornerList = new List<RvSS2.CornerCut>();

            // コーナー面取り情報
            for (int nIndex = 0; nIndex < 4; nIndex++)
            {
                // Each corner starts as not cut. A corner counts as cut only when both its X and Y
                // sizes are nonzero.
                n4Corner[nIndex] = 0;

                double dCornerX = dCorner[nIndex, 0];
                double dCornerY = dCorner[nIndex, 1];

                // 直接形状用
                if (isDirectShape == true)
                {
                    // For direct shapes one CornerCut is added for every index, so cornerList
                    // always has four entries, which indexing by nIndex below relies on.
                    cornerList.Add(new RvSS2.CornerCut(RvSS2.CornerCut.CutType.NONE, Math.Abs(dCornerX), Math.Abs(dCornerY)));
                }

                if (RvGFns.CompareDouble(dCornerX, 0) != 0 && RvGFns.CompareDouble(dCornerY, 0) != 0)
                {
                    nCornerCut++;
                    n4Corner[nIndex] = 1;

                    // Direct-shape cut types are mapped from the flags: "CUT" becomes SLOPE and
                    // any other flag becomes CUT.
                    if (isDirectShape == true)
                    {
                        if (sCutFlg[nIndex] == "CUT")
                        {
                            cornerList[nIndex].Type = RvSS2.CornerCut.CutType.SLOPE;
                        }
                        else
                        {
                            cornerList[nIndex].Type = RvSS2.CornerCut.CutType.CUT;
                        }
                    }
                    // With several cut corners, the size and the cut flag of the last cut corner
                    // in index order are the ones kept.
                    dCornerCut = Math.Abs(dCornerX);
                    if (sCutFlg[nIndex] == "CUT")
                    {
                        nFlgCut = 1;        // 切
                    }
                    else
                    {
                        nFlgCut = 2;        // げこみ
                    }
                }
            }

            // ファミリ：面取り有無
            if (nCornerCut >= 3)
            {
                // The cut count is grouped for the family: three or four cut corners become 4, one
                // or two become 2, and none stays 0. For example, corners 0 and 1 cut gives 2.
                nCornerCut = 4;
            }
            else if (nCornerCut >= 1 && nCornerCut <= 2)
            {
                nCornerCut = 2;
            }
            else
            {
                nCornerCut = 0;
            }
            // 直接形状は切り無し
            if (isDirectShape == true)
            {
                // Direct shapes carry their cuts in cornerList, so the family counters are
                // cleared. With no count, the rotation stays 0 and the plain plate kind is used.
                nCornerCut = 0;
                dCornerCut = 0;
                nFlgCut = 0;
            }

            // ファミリ：１角のみ面取りの場合の位置
            int nAroundCorner = 0;
            // With one or two cut corners, a plate family that cuts two corners is used and turned
            // so its cuts land on the right corners.
            if (nCornerCut == 2)
            {
                nFlgNone = 1;       // ２カ所しか面取りがありません。
                nAroundCorner = 0;
                // Adjacent pairs map to their first index: (0,1) gives 0, (1,2) gives 1, (2,3)
                // gives 2 and (3,0) gives 3. Single corners 1, 2 and 3 map to themselves. Corner 0
                // alone stays 0, and the diagonal pairs resolve to 2 for (0,2) and 1 for (1,3).
                if (n4Corner[0] == 1 && n4Corner[1] == 1)
                {
                    nAroundCorner = 0;      // 左上／右上の回転
                }
                else if (n4Corner[1] == 1 && n4Corner[2] == 1)
                {
                    nAroundCorner = 1;      // 左下／右上の回転
                }
                else if (n4Corner[2] == 1 && n4Corner[3] == 1)
                {
                    nAroundCorner = 2;      // 左上／左下の回転
                }
                else if (n4Corner[3] == 1 && n4Corner[0] == 1)
                {
                    nAroundCorner = 3;      // 右上／左上の回転
                }
                else if (n4Corner[1] == 1)
                {
                    nAroundCorner = 1;      // 左下／右上の回転
                }
                else if (n4Corner[2] == 1)
                {
                    nAroundCorner = 2;      // 左上／左下の回転
                }
                else if (n4Corner[3] == 1)
                {
                    nAroundCorner = 3;      // 右上／左上の回転
                }
            }

            // Working copies, because the next steps swap and negate size and offsets in place
            // through ref arguments.
            double[] dWkPlate = new double[3];  // ベースＰＬ：板厚／長さＸ／長さＹ
            dWkPlate[0] = dThick;
            dWkPlate[1] = dLength[0];
            dWkPlate[2] = dLength[1];

            double[] dWkHenshin = new double[2];    // ベースＰＬ：変心量Ｘ／変心量Ｙ
            dWkHenshin[0] = dHenshin[0];
            dWkHenshin[1] = dHenshin[1];

            // For quarter and three-quarter turns both offsets are negated first.
            // GetFamilyParamValue then swaps and negates again. For example, offsets (10, 20) at
            // rotation 1 come out as MoveWidth -20 and MoveHeight 10.
            if (nAroundCorner == 1 || nAroundCorner == 3)
            {
                dWkHenshin[0] *= -1;
                dWkHenshin[1] *= -1;
            }

            //0: べース厚,　1: ベース長辺,　2: べース短辺,　3: 面取り有無（①切加工②げこみ加工）,　4: 面取り寸法(切加工,げこみ共通),　５：１個所面取り時の位置設定
            // 面取り寸法の適応

            double dNewCornerCut = dCornerCut;
            // Plain BasePlate is the default and the only kind for direct shapes.
            SteelDefine.FamilyKind enKind = SteelDefine.FamilyKind.BasePlate;
            if (!isDirectShape)
            {
                // ファミリの場合は面取りの値を適応する
                if (nFlgCut == 1)
                {
                    // "CUT" corners select the BasePlateCut families and gouged ones the
                    // BasePlateCutAng families, each with its two-corner variant when nFlgNone is
                    // set.
                    enKind = SteelDefine.FamilyKind.BasePlateCut;
                    if (nFlgNone == 1)
                    {
                        enKind = SteelDefine.FamilyKind.BasePlateCut2;
                    }
                }
                else if (nFlgCut == 2)
                {
                    enKind = SteelDefine.FamilyKind.BasePlateCutAng;
                    if (nFlgNone == 1)
                    {
                        enKind = SteelDefine.FamilyKind.BasePlateCutAng2;
                    }
                }
            }

            // The result is created with the chosen kind so that its plate family info matches
            // that family.
            FamilySymbolInfo resultInfo = new FamilySymbolInfo(enKind);

            // ボルト情報取得
            double dBoltLength = 0.0;
            double dBoltWeight = 0.0;
            RvtDB.Material mBoltMaterial = null;
            List<RvtDB.UV> uvBoltList = new List<RvtDB.UV>();
            int nKind, nType, nKei;
            nKind = nType = nKei = 0;
            // The bolt layout and its kind, type, shape, length, material and weight are all
            // filled in by GetStbBolt through its ref arguments.
            uvBoltList = SteelCommonFuncs.GetStbBolt(stbModel, materialMgr,
                                                      nBoltId, nBoltNum,
                                                      ref nKind, ref nType, ref nKei,
                                                      ref dBoltLength, ref mBoltMaterial, ref dBoltWeight);

            resultInfo.BoltKind = nKind;
            resultInfo.BoltType = nType;
            resultInfo.BoltKei = nKei;
            resultInfo.BoltList = uvBoltList;
            resultInfo.BoltLength = dBoltLength;
            resultInfo.BoltMaterial = mBoltMaterial;
            resultInfo.BoltWeight = dBoltWeight;

            double dMortar = 0.0;
            // The mortar thickness setting is parsed before it is known whether it is needed. A
            // value that is not a number throws FormatException here, even for bases that end up
            // with no mortar.
            dMortar = double.Parse(SteelSystemCommon.Instance.GetParamValue(SteelSystemCommon.ParamKey.MORTAR_THICK));
            // Mortar is kept only for bolt kind 2, and only when the caller allows mortar.
            if(resultInfo.BoltKind != 2)
            {
                dMortar = 0;
            }
            if(isMortor == false)
            {
                dMortar = 0;
            }

            // ベースファミリのパラメータ値設定
            string sFamilyName = string.Empty;
            // Size and offsets come back swapped and signed for the rotation, and cornerList is
            // turned to match. The returned dictionary holds the family parameter values, and
            // sFamilyName is set by the plate helper.
            var hParamValue = GetFamilyParamValue(enKind, nAroundCorner, dWkPlate[0], dMortar, dNewCornerCut,
                                                    ref dWkPlate[1], ref dWkPlate[2],
                                                    ref dWkHenshin[0], ref dWkHenshin[1], ref cornerList, out sFamilyName);
             
            // 生成パラメータ値
            resultInfo.Rotation = nAroundCorner;
            // Width and height here are the values after any swap, so for rotation 1 or 3 Width
            // holds the input Y length.
            resultInfo.Thick = dWkPlate[0];
            resultInfo.Width = dWkPlate[1];
            resultInfo.Height = dWkPlate[2];
            resultInfo.MoveWidth = dWkHenshin[0];
            resultInfo.MoveHeight = dWkHenshin[1];
            resultInfo.ConerCut = dNewCornerCut;
            resultInfo.Mortal = dMortar;
            resultInfo.CornerInfo = cornerList;
            // The plate's material is found from the strength name through the material manager.
            // The corner list set just before is kept, because no cut list is passed.
            resultInfo.SetCompareInfo(hParamValue,
                                    SteelCommonFuncs.GetSteelMaterial(materialMgr, sStrength, true),
                                    nTemp);
            resultInfo.TempFlg = nTemp;
            resultInfo.PlateFamilyInfo.FamilyName = sFamilyName;

            // Rib lists and rib ids stay at their constructor defaults; this method does not fill
            // them.
            return resultInfo;
        }
        
        // ========================================================================
        //! ファミリシンボルパラメータ値を取得する
        /*! 
          \param    enKind              – ベース種別
          \param    nRotation           – ベース配置
          \param    dPlthick            – ベース厚
          \param    dCornerCut          – 面取寸法
          \param    dPlWidth            – out ベース幅
          \param    dPlHeight           – out ベース高さ
          \param    MoveWidth           – out ベース変心量幅方向
          \param    MoveHeight          – out ベース変心量高さ方向
          \param    cornerList          – 面取情報
          \param    sFamilyName         – ファミリ名
          \retval   Dictionaly
          \note     なし
        */
        // ========================================================================
        public static Dictionary<string, RvPV> GetFamilyParamValue(SteelDefine.FamilyKind enKind, int nRotation,
                                                                   double dPlthick, double dMortal, double dCornerCut,
                                                                   ref double dPlWidth, ref double dPlHeight,
                                                                   ref double MoveWidth, ref double MoveHeight,
                                                                   ref List<RvSS2.CornerCut> cornerList, out string sFamilyName)
        {
            // Adjusts plate size, offsets and corner list for the quarter-turn rotation, then asks
            // SteelPlate for the family name and parameter values.
            sFamilyName = string.Empty;

            // At 90° or 270° the plate's width and height axes trade places, so size and offsets
            // are swapped. For example, a 500 by 400 plate at rotation 1 becomes width 400 and
            // height 500.
            if (nRotation == 1 || nRotation == 3)
            {
                // 幅と高さ、変心量の入れ替え（回転の角度により、ファミリのパラ値を取得するXYが逆になるため帳尻合わせ）
                double dTempVal = dPlWidth;
                dPlWidth = dPlHeight;
                dPlHeight = dTempVal;

                dTempVal = MoveWidth;
                MoveWidth = MoveHeight;
                MoveHeight = dTempVal;
            }

            // After the swap, rotations 1 and 2 negate the height offset and rotations 2 and 3
            // negate the width offset. For example, offsets (10, 20) at rotation 2 become (-10,
            // -20).
            if (nRotation == 1 || nRotation == 2)
            {
                MoveHeight = MoveHeight * -1.0;
            }

            if (nRotation == 3 || nRotation == 2)
            {
                MoveWidth = MoveWidth * -1.0;
            }

            // A null list is replaced with an empty one. The caller sees the new list through the
            // ref argument.
            if (cornerList == null)
            {
                cornerList = new List<RvSS2.CornerCut>();
            }

            // Corners are turned only for a full set of four and a nonzero rotation. Other counts
            // pass through unchanged.
            if (cornerList.Count == 4 && nRotation != 0)
            {
                List<RvSS2.CornerCut> wkCornerList = new List<RvSS2.CornerCut>();

                for (int i = 0; i < 4; i++)
                {
                    // New index i takes old corner (i - nRotation) wrapped into 0 to 3. For
                    // example, at rotation 1 new corner 0 takes old corner 3 and new corner 1
                    // takes old corner 0.
                    int j = i - nRotation;
                    if (j < 0)
                    {
                        j += 4;
                    }
                    else if (j >= 4)
                    {
                        j -= 4;
                    }

                    if (nRotation == 1 || nRotation == 3)
                    {
                        // At 90° and 270° each corner's X and Y sizes are swapped along with the
                        // corner move.
                        wkCornerList.Add(new RvSS2.CornerCut(cornerList[j].Type, cornerList[j].LenY, cornerList[j].LenX));
                    }
                    else
                    {
                        wkCornerList.Add(new RvSS2.CornerCut(cornerList[j].Type, cornerList[j].LenX, cornerList[j].LenY));
                    }
                }

                // The turned values are copied into the caller's existing CornerCut objects, so
                // anything else holding those objects sees the change.
                for (int i = 0; i < 4; i++)
                {
                    cornerList[i].Type = wkCornerList[i].Type;
                    cornerList[i].LenX = wkCornerList[i].LenX;
                    cornerList[i].LenY = wkCornerList[i].LenY;
                }
            }

            // The corner size passed on is the single size chosen earlier, which is 0 for direct
            // shapes.
            return SteelPlate.GetFamilyParamValue(out sFamilyName, enKind, dPlthick, dPlWidth, dPlHeight, dMortal, MoveWidth, MoveHeight, dCornerCut);
        }

        // ========================================================================
        /*! 
          鉄骨柱ファミリパラメータ情報
        */
        // ========================================================================
        /// <summary>
        /// 鉄骨柱ファミリパラメータ情報
        /// </summary>
        public class FamilySymbolInfo
        {
            /// <summary>
            /// ファミリシンボル情報
            /// </summary>
            public SteelFamilySymbolInfo PlateFamilyInfo { get; set; }

            /// <summary>
            /// サイズ規格区分（0：mm, 1：inch）
            /// </summary>
            public int TempFlg { get; set; }

            /// <summary>
            /// ベース回転情報
            /// </summary>
            public int Rotation { get; set; }

            /// <summary>
            /// 板厚
            /// </summary>
            public double Thick { get; set; }

            /// <summary>
            /// 幅
            /// </summary>
            public double Width { get; set; }

            /// <summary>
            /// 高さ
            /// </summary>
            public double Height { get; set; }

            /// <summary>
            /// 変心量幅方向
            /// </summary>
            public double MoveWidth { get; set; }

            /// <summary>
            /// 変心量高さ方向
            /// </summary>
            public double MoveHeight { get; set; }

            /// <summary>
            /// モルタル厚
            /// </summary>
            public double Mortal { get; set; }

            /// <summary>
            /// コーナー切寸法
            /// </summary>
            public double ConerCut { get; set; }

            /// <summary>
            /// ボルト種別
            /// </summary>
            public int BoltKind { get; set; }

            /// <summary>
            /// タイプ
            /// </summary>
            public int BoltType { get; set; }

            /// <summary>
            /// 形状（丸＝０、角＝１）
            /// </summary>
            public int BoltKei { get; set; }

            /// <summary>
            /// ボルト位置リスト
            /// </summary>
            public List<RvtDB.UV> BoltList { get; set; }

            /// <summary>
            /// ボルト長さ
            /// </summary>
            public double BoltLength { get; set; }

            /// <summary>
            /// ボルトマテリアル
            /// </summary>
            public RvtDB.Material BoltMaterial { get; set; }

            /// <summary>
            /// ボルト重量
            /// </summary>
            public double BoltWeight { get; set; }

            /// <summary>
            /// 下リブ取付ＰＬ生成時の名称ＩＤ
            /// </summary>
            public int BotRibPlId { get; set; }

            /// <summary>
            /// 下リブ取付ＰＬ生成時の名称連番
            /// </summary>
            public int BotRibPlIdNum { get; set; }

            /// <summary>
            /// 上リブ取付ＰＬ生成時の名称ＩＤ
            /// </summary>
            public int TopRibPlId { get; set; }

            /// <summary>
            /// 上リブ取付ＰＬ生成時の名称連番
            /// </summary>
            public int TopRibPlIdNum { get; set; }

            /// <summary>
            /// 下リブ取付ＰＬ情報
            /// </summary>
            public List<SteelGussetRibPL.GussetRibInfo> BotRibPlList { get; set; }

            /// <summary>
            /// 上リブ取付ＰＬ情報
            /// </summary>
            public List<SteelGussetRibPL.GussetRibInfo> TopRibPlList { get; set; }

            /// <summary>
            /// 面取り情報
            /// </summary>
            public List<RvSS2.CornerCut> CornerInfo { get; set; }

            // ========================================================================
            //! コンストラクタ
            /*! 
              \param    SteelDefine.FamilyKind kind パラメータキー
              \retval   なし
              \note
            */
            // ========================================================================
            /// <summary>
            /// コンストラクタ
            /// </summary>
            public FamilySymbolInfo(SteelDefine.FamilyKind kind)
            {
                // Defaults: the plate family info for the given kind, zero sizes, empty bolt,
                // corner and rib lists, and rib ids of -1 with counts of 0.
                PlateFamilyInfo = new SteelFamilySymbolInfo(kind);
                TempFlg = 0;
                Rotation = 0;
                Thick = 0.0;
                Width = 0.0;
                Height = 0.0;
                MoveWidth = 0.0;
                MoveHeight = 0.0;
                Mortal = 0.0;
                ConerCut = 0.0;
                BoltKind = 0;
                BoltType = 0;
                BoltKei = 0;
                BoltList = new List<RvtDB.UV>();
                BoltLength = 0.0;
                BoltMaterial = null;
                BoltWeight = 0.0;
                CornerInfo = new List<RvSS2.CornerCut>();
                BotRibPlId = -1;
                BotRibPlIdNum = 0;
                TopRibPlId = -1;
                TopRibPlIdNum = 0;
                BotRibPlList = new List<SteelGussetRibPL.GussetRibInfo>();
                TopRibPlList = new List<SteelGussetRibPL.GussetRibInfo>();
            }

            // ========================================================================
            //! パラメータ値を設定
            /*! 
              \param    Dictionary<string, RvPV> dicParam – パラメータ値
              \param    RvtDB.Material mate       – マテリアル
              \param    int nTempFlg              – サイズ規格区分
              \param    List<RvSS2.CornerCut> cutInfo – 面取り情報
              \retval   なし
              \note
            */
            // ========================================================================
            public void SetCompareInfo(Dictionary<string, RvPV> dicParam, RvtDB.Material mate, int nTempFlg, List<RvSS2.CornerCut> cutInfo = null)
            {
                // The comparison parameters and material go into the plate family info. The corner
                // list is replaced only when cutInfo is given, so a null keeps the current list.
                PlateFamilyInfo.SetCompareInfo(dicParam, mate);
                this.TempFlg = nTempFlg;
                if(cutInfo != null)
                {
                    this.CornerInfo = cutInfo;
                }
             }

            // ========================================================================
            //! 等価比較
            /*! 
              \param    SteelColmBase.FamilySymbolInfo compObj – 比較対象
              \retval   bool – true: 等価、false: 非等価
              \note
            */
            // ========================================================================
            public bool IsEqual(SteelColmBase.FamilySymbolInfo compObj)
            {
                // サイズ規格区分比較
                if (this.TempFlg != compObj.TempFlg)
                {
                    // Differing size standards end the comparison first. A null compObj throws
                    // here.
                    return false;
                }

                // 面取り情報
                if (CornerInfo.Count != compObj.CornerInfo.Count)
                {
                    return false;
                }
                // Corner lists must have the same length. Then at most the first four corners are
                // compared, by type and by X and Y with the tolerant compare, and any entries
                // beyond four are ignored.
                for (int i = 0; i < 4; i++)
                {
                    if (this.CornerInfo.Count <= i)
                    {
                        break;
                    }

                    // Two lists with the same sizes but different cut types count as different.
                    if (this.CornerInfo[i].Type != compObj.CornerInfo[i].Type)
                    {
                        return false;
                    }

                    if (RvGFns.CompareDouble(this.CornerInfo[i].LenX, compObj.CornerInfo[i].LenX) != 0)
                    {
                        return false;
                    }
                    if (RvGFns.CompareDouble(this.CornerInfo[i].LenY, compObj.CornerInfo[i].LenY) != 0)
                    {
                        return false;
                    }
                }

                // ベースＰＬのファミリシンボル情報
                return PlateFamilyInfo.IsEqual(compObj.PlateFamilyInfo);
            }
        }

        // ========================================================================
        /*! 
          鉄骨柱ファミリパラメータ情報
        */
        // ========================================================================
        /// <summary>
        /// 鉄骨柱ファミリパラメータ情報
        /// </summary>
        public class BaseInfo
        {
            /// <summary>
            /// ベースＰＬファミリシンボル
            /// </summary>
            public RvtDB.FamilySymbol FamilyPL { get; set; }

            /// <summary>
            /// ボルトファミリシンボル
            /// </summary>
            public RvtDB.FamilySymbol FamilyBolt { get; set; }

            /// <summary>
            /// ベースＰＬ隅寸法
            /// </summary>
            public double PlHanare { get; set; }

            /// <summary>
            /// ベースＰＬマテリアル
            /// </summary>
            public RvtDB.Material PlMaterial { get; set; }

            /// <summary>
            /// ベースボルト種別
            /// </summary>
            public SteelDefine.FamilyKind BoltFamilyKind { get; set; }

            /// <summary>
            /// ベースボルト長さ
            /// </summary>
            public double BoltLength { get; set; }

            /// <summary>
            /// ベースボルトマテリアル
            /// </summary>
            public RvtDB.Material BoltMaterial { get; set; }

            /// <summary>
            /// ベースボルト（直接形状）
            /// </summary>
            public RvtDB.DirectShapeType BoltDsType { get; set; }

            /// <summary>
            /// ベースボルト（直接形状）
            /// </summary>
            public Dictionary<string, string> BoltDsParam { get; set; } = null;

            /// <summary>
            /// ベースボルト（直接形状）ＩＤ
            /// </summary>
            public string BoltTypeId { get; set; }

            /// <summary>
            /// ベースボルト配置リスト
            /// </summary>
            public List<RvtDB.UV> BoltList { get; set; }

            /// <summary>
            /// 柱がわベクトル（認識された結果）
            /// </summary>
            public RvtDB.XYZ ColmFace { get; set; }

            /// <summary>
            /// 会社情報名称
            /// </summary>
            public string HostTypeName { get; set; }

            // ========================================================================
            //! コンストラクタ
            /*! 
              \param    RvtDB.FamilySymbol famPL              – ベースＰＬファミリシンボル
              \param    RvtDB.FamilySymbol famBolt            – ボルトファミリシンボル
              \param    RvtDB.Material mMaterial              – ベースＰＬマテリアル
              \param    double dThick                         – ベースＰＬ隅寸法
              \param    SteelDefine.FamilyKind boltFamKind    – ボルト種別
              \param    double dBoltLength                    – ボルト長さ
              \param    RvtDB.Material mBoltMaterial          – ボルトマテリアル
              \param    List<RvtDB.UV> uvBoltList             – ボルト配置リスト
              \param    string sHostTypeName                  – 会社情報名称
              \param    RvtDB.XYZ tempHost                    – 柱がわベクトル（認識された結果）
              \param    RvtDB.DirectShapeType dsTypeBolt      – ボルト（直接形状）
              \param    Dictionary<string, string> dicBoltParam          – ボルト（直接形状）
              \param    string sBoltTypeId                    – ボルト（直接形状）ＩＤ
              \retval   なし
              \note
            */
            // ========================================================================
            public BaseInfo(RvtDB.FamilySymbol famPL, RvtDB.FamilySymbol famBolt, RvtDB.Material mMaterial, double dThick, 
                            SteelDefine.FamilyKind boltFamKind, double dBoltLength, RvtDB.Material mBoltMaterial, 
                            List<RvtDB.UV> uvBoltList, 
                            string sHostTypeName, RvtDB.XYZ tempHost = null, RvtDB.DirectShapeType dsTypeBolt = null, Dictionary<string, string> dicBoltParam = null, string sBoltTypeId = "")
            {
                // The constructor's dThick argument is stored as PlHanare, which later serves as
                // the plate offset and void gap in CreateInstanceDS and as the face-search
                // distance in CreateInstance.
                FamilyPL = famPL;
                FamilyBolt = famBolt;
                PlHanare = dThick;
                PlMaterial = mMaterial;
                BoltFamilyKind = boltFamKind;
                BoltLength = dBoltLength;
                BoltMaterial = mBoltMaterial;
                BoltDsType = dsTypeBolt;
                // The bolt parameter dictionary is used for direct-shape bolts and is also written
                // onto family bolts by CreateInstanceBolt.
                BoltDsParam = dicBoltParam;
                BoltTypeId = sBoltTypeId;
                BoltList = uvBoltList;
                HostTypeName = sHostTypeName;
                ColmFace = tempHost;
            }
        }

        /// <summary>
        /// Carries the choices for building one base: whether it is new or finished, the plate
        /// parameter data, which column end, the base normal, the edge mode, and the bolt family or
        /// direct-shape details.
        /// </summary>
        public class CreateBaseInfo
        {
            /// <summary>
            /// 全く新規で作った場合＝true
            /// </summary>
            public bool IsNew { get; set; }
            /// <summary>
            /// ベース生成の完了の場合＝true
            /// </summary>
            public bool IsCreate { get; set; }

            /// <summary>
            /// ベースＰＬファミリシンボルのパラメータ情報
            /// </summary>
            public SteelColmBase.FamilySymbolInfo stbBaseInfo { get; set; }

            /// <summary>
            /// 柱の開始時方向＝０
            /// </summary>
            public int nBaseFlg { get; set; }

            /// <summary>
            /// ベース法線ベクトル
            /// </summary>
            public RvtDB.XYZ tempVecZ { get; set; }

            /// <summary>
            /// ベース作成方向（0:H鋼、１：ボックス）
            /// </summary>
            public int nEdge { get; set; }

            /// <summary>
            /// ベースボルトファミリシンボル
            /// </summary>
            public RvtDB.FamilySymbol boltFamily { get; set; }

            /// <summary>
            /// ベースボルト直接形状タイプ
            /// </summary>
            public RvtDB.DirectShapeType BoltDsType { get; set; }

            /// <summary>
            /// ベースボルト直接形状パラメータリスト
            /// </summary>
            public Dictionary<string, string> BoltDsParam { get; set; }

            /// <summary>
            /// ベースボルト直接形状タイプＩＤ
            /// </summary>
            public string BoltTypeId { get; set; }

            /// <summary>
            /// アンカーボルト種別
            /// </summary>
            public SteelDefine.FamilyKind boltKind { get; set; }

            /// <summary>
            /// 必ず生成（モルタルは除く）
            /// </summary>
            public bool NeedFamilySymbol { get; set; }

            public CreateBaseInfo()
            {
                // Defaults: not new, not created, no plate data, start end (0), no normal, no bolt
                // family or direct-shape type, and an empty bolt type id.
                this.IsNew = false;

                this.IsCreate = false;

                this.stbBaseInfo = null;
                this.nBaseFlg = 0;
                this.tempVecZ = null;
                this.boltFamily = null;
                // The bolt kind starts as ANC, one of the anchor kinds for which CreateInstanceDS
                // offsets the plate by PlHanare and does not move it to the column cut point.
                this.boltKind = SteelDefine.FamilyKind.ANC;
                this.BoltDsType = null;
                this.BoltDsParam = null;
                this.BoltTypeId = "";
                this.NeedFamilySymbol = false;

            }
        }

    }
}
