/*
 * Builds a steel panel-zone detail for one Revit column in two stages. CreateFamilyInfo turns a
 * PanelZoneInfo description into a FamilySymbolInfo holding diaphragm, taiko and panel-zone plate
 * placements, and it creates or reuses a family symbol or DirectShape type for each.
 * CreateInstance then places those pieces and relies on the FamilySymbolInfo from that first
 * stage, including the PanelInfo it stores. Diaphragms are always placed first, because taiko and
 * plate placement search the faces of the through diaphragms recorded in DiaList. Created pieces
 * stay in this object's lists, and GetElementIds reports their ids with a naming prefix for each
 * id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB.Structure;

namespace CreateSteelDetail
{
    /// <summary>
    /// パネルゾーンクラス
    /// </summary>
    public class SteelPanelZone
    {
        /// <summary>
        /// パネルゾーンマーカー
        /// </summary>
        public string CompText { get; set; }
        /// <summary>
        /// ホスト要素Id
        /// </summary>
        public ElementId HostElementId { get; set; }
        #region メンバー変数
        /// <summary>
        /// パネルゾーンタイコリスト
        /// </summary>
        List<SteelTaiko> m_rvPzTaikoList = new List<SteelTaiko>();
        /// <summary>
        /// パネルゾーンタイコリスト
        /// </summary>
        public List<SteelTaiko> PzTaikoList { get { return m_rvPzTaikoList; } set { m_rvPzTaikoList = value; } }
        /// <summary>
        /// パネルゾーンPLリスト
        /// </summary>
        List<SteelPlate> m_rvPzPlList = new List<SteelPlate>();
        /// <summary>
        /// パネルゾーンPLリスト
        /// </summary>
        public List<SteelPlate> PzPlList { get { return m_rvPzPlList; } set { m_rvPzPlList = value; } }
        /// <summary>
        /// ダイヤリスト
        /// </summary>
        List<ThroughDia> m_rvDiaList = new List<ThroughDia>();
        /// <summary>
        /// ダイヤリスト
        /// </summary>
        public List<ThroughDia> DiaList { get { return m_rvDiaList; } set { m_rvDiaList = value; } }
        /// <summary>
        /// 内ダイヤリスト
        /// </summary>
        List<SteelPlate> m_rvInnerDiaList = new List<SteelPlate>();
        /// <summary>
        /// 内ダイヤリスト
        /// </summary>
        public List<SteelPlate> InnerDiaList { get { return m_rvInnerDiaList; } set { m_rvInnerDiaList = value; } }
        /// <summary>
        /// ボイドファミリ
        /// </summary>
        SteelVoid Voidfamily { get; set; }
        /// <summary>
        /// 作業面
        /// </summary>
        SketchPlane FacePlane { get; set; }
        #endregion
        #region コンストラクタ
        /// <summary>
        /// 初期化
        /// </summary>
        public SteelPanelZone()
        {
            // Voidfamily starts as an empty SteelVoid instead of null, so GetElementIds can call
            // IsInstanceNull on it without a guard; CreateDiaphragmDS replaces it only after a
            // void instance is actually created.
            Voidfamily = new SteelVoid();
            // HostElementId stays null until CreateInstance sees a column family instance, and
            // FacePlane stays null unless CreateDiaphragmDS has to make its own sketch plane.
            HostElementId = null;
            FacePlane = null;
        }
        #endregion

        #region 要素IDリストの取得
        /// <summary>
        /// 要素IDリストの取得
        /// </summary>
        /// <param name="dicTypePrefix"></param>
        /// <returns></returns>
        public IList<ElementId> GetElementIds(ref Dictionary<ElementId, string> dicTypePrefix)
        {
            // Builds the id list in a fixed group order: taikos, panel-zone plates, through
            // diaphragms, inner diaphragms, void, sketch plane. One item can add two ids when it
            // holds both a family instance and a DirectShape, and each id gets the prefix of its
            // group.
            IList<ElementId> elementIds = new List<ElementId>();
            // The caller's dictionary is emptied first, so afterwards it maps only this panel
            // zone's ids. Entries are written through the indexer, so an id seen twice keeps the
            // prefix of its last group instead of raising a duplicate-key error.
            dicTypePrefix.Clear();
            //パネルゾーンタイコ
            var prefixPzBox = SteelSystemCommon.Instance.GetParamValue(SteelSystemCommon.ParamKey.NAMING_PZ_BOX);
            var prefixPzPipe = SteelSystemCommon.Instance.GetParamValue(SteelSystemCommon.ParamKey.NAMING_PZ_PIPE);
            var prefixPzH = SteelSystemCommon.Instance.GetParamValue(SteelSystemCommon.ParamKey.NAMING_PZ_H);
            // The prefix depends on the taiko kind. PzPipe and PzH have their own naming keys, and
            // any other kind, including PzBox, PzBbox and PzPl, falls back to the box prefix.
            foreach (var item in PzTaikoList)
            {
                // Null entries in the taiko list are skipped, and each of the two element kinds is
                // tested separately, so a taiko with only a DirectShape still contributes its id.
                if (item == null) { continue; }
                string prefix = string.Empty;
                if (item.PanelZoneKind == SteelDefine.FamilyKind.PzPipe) { prefix = prefixPzPipe; }
                else if (item.PanelZoneKind == SteelDefine.FamilyKind.PzH) { prefix = prefixPzH; }
                else { prefix = prefixPzBox; }
                if (!item.IsInstanceNull())
                {
                    elementIds.Add(item.FamilyInstance.Id);
                    dicTypePrefix[item.FamilyInstance.Id] = prefix;
                }
                if (!item.IsDirectShapeNull())
                {
                    elementIds.Add(item.DirectShapeInstance.Id);
                    dicTypePrefix[item.DirectShapeInstance.Id] = prefix;
                }
            }
            //パネルゾーンPL
            var prefixPlate = SteelSystemCommon.Instance.GetParamValue(SteelSystemCommon.ParamKey.NAMING_PZ_PL);
            // Panel-zone plates all share the single NAMING_PZ_PL prefix, whichever side of the
            // box or flange they were placed on.
            foreach (var item in PzPlList)
            {
                if (item != null)
                {
                    if (!item.IsInstanceNull())
                    {
                        elementIds.Add(item.FamilyInstance.Id);
                        dicTypePrefix[item.FamilyInstance.Id] = prefixPlate;
                    }
                    if (!item.IsDirectShapeNull())
                    {
                        elementIds.Add(item.DirectShapeInstance.Id);
                        dicTypePrefix[item.DirectShapeInstance.Id] = prefixPlate;
                    }
                }
            }
            //ダイヤ
            var prefixDia = SteelSystemCommon.Instance.GetParamValue(SteelSystemCommon.ParamKey.NAMING_DIA);
            // Through diaphragms are ThroughDia records, and the placed plate is reached through
            // PlateInstance. A record whose plate was never assigned contributes nothing.
            foreach (var item in DiaList)
            {
                if (item.PlateInstance != null)
                {
                    if (!item.PlateInstance.IsInstanceNull())
                    {
                        elementIds.Add(item.PlateInstance.FamilyInstance.Id);
                        dicTypePrefix[item.PlateInstance.FamilyInstance.Id] = prefixDia;
                    }
                    if (!item.PlateInstance.IsDirectShapeNull())
                    {
                        elementIds.Add(item.PlateInstance.DirectShapeInstance.Id);
                        dicTypePrefix[item.PlateInstance.DirectShapeInstance.Id] = prefixDia;
                    }
                }   
            }
            // Inner diaphragms are plain SteelPlate objects and get the same diaphragm prefix as
            // through diaphragms, so the two cannot be told apart by prefix alone.
            foreach (var item in InnerDiaList)
            {
                if (item != null)
                {
                    if (!item.IsInstanceNull())
                    {
                        elementIds.Add(item.FamilyInstance.Id);
                        dicTypePrefix[item.FamilyInstance.Id] = prefixDia;
                    }
                    if (!item.IsDirectShapeNull())
                    {
                        elementIds.Add(item.DirectShapeInstance.Id);
                        dicTypePrefix[item.DirectShapeInstance.Id] = prefixDia;
                    }
                }
            }
            //ボイド
            var prefixVoid = "Void";
            // The void and the sketch plane use fixed literal prefixes instead of configured
            // naming parameters, and each adds at most one id.
            if (!Voidfamily.IsInstanceNull())
            {
                elementIds.Add(Voidfamily.FamilyInstance.Id);
                dicTypePrefix[Voidfamily.FamilyInstance.Id] = prefixVoid;
            }
            var prefixPlane = "Plane";
            // FacePlane is set only when CreateDiaphragmDS had to build its own work plane, so in
            // family-instance mode no plane id is ever reported.
            if (FacePlane != null)
            {
                elementIds.Add(FacePlane.Id);
                dicTypePrefix[FacePlane.Id] = prefixPlane;
            }
            return elementIds;
        }
        /// <summary>
        /// 要素IDリストの取得
        /// </summary>
        /// <returns></returns>
        public IList<ElementId> GetElementIds()
        {
            // Convenience overload for callers that need only the ids; the prefixes go into a
            // throwaway dictionary.
            var dicTypePrefix = new Dictionary<ElementId, string>();
            return GetElementIds(ref dicTypePrefix);
        }
        #endregion

        #region 面の取得
        /// <summary>
        /// 面の取得
        /// </summary>
        /// <param name="point"></param>
        /// <param name="normVec"></param>
        /// <param name="dNearAlw"></param>
        /// <returns></returns>
        public RvSteel.RvSteel GetNearFaceFamily(XYZ point, XYZ normVec, double dNearAlw)
        {
            // Searches taikos first and panel-zone plates second, and returns the first piece with
            // a face near point with normal normVec within dNearAlw. The family instance is tested
            // before the DirectShape, and the DirectShape is tried only when the instance gave
            // nothing. The result is the first match in list order, not the nearest overall, so a
            // matching taiko wins over any plate.
            foreach (var item in PzTaikoList)
            {
                if (item != null)
                {
                    Autodesk.Revit.DB.Face nearestFace = null;
                    if (!item.IsInstanceNull())
                    {
                        nearestFace = RvGeom.RvGeomFuncs.GetFaceNearestMM(item.FamilyInstance, point, normVec, dNearAlw, true);
                    }
                    if (nearestFace == null && !item.IsDirectShapeNull())
                    {
                        nearestFace = RvGeom.RvGeomFuncs.GetFaceNearestMM(item.DirectShapeInstance, point, normVec, dNearAlw, true);
                    }
                    if (nearestFace != null)
                    {
                        return item;
                    }
                }
            }
            // Panel-zone plates are searched only after no taiko matched, using the same
            // instance-then-DirectShape order.
            foreach (var item in PzPlList)
            {
                if (item != null )
                {
                    Autodesk.Revit.DB.Face nearestFace = null;
                    if (!item.IsInstanceNull())
                    {
                        nearestFace = RvGeom.RvGeomFuncs.GetFaceNearestMM(item.FamilyInstance, point, normVec, dNearAlw, true);
                    }
                    if (nearestFace == null && !item.IsDirectShapeNull())
                    {
                        nearestFace = RvGeom.RvGeomFuncs.GetFaceNearestMM(item.DirectShapeInstance, point, normVec, dNearAlw, true);
                    }
                    if (nearestFace != null)
                    {
                        return item;
                    }
                }
            }
            // Null tells the caller that no taiko or panel-zone plate of this panel zone has a
            // face near the point.
            return null;
        }
        #endregion

        #region ファミリ生成
        /// <summary>
        /// ファミリインスタンス生成
        /// </summary>
        /// <param name="rvtDoc"></param>
        /// <param name="SymbolMgr"></param>
        /// <param name="steelColm"></param>
        /// <param name="famSymbolInfo"></param>
        /// <param name="isDirectShape"></param>
        /// <param name="voidSymbol"></param>
        /// <returns></returns>
        public bool CreateInstance(Document rvtDoc, RvSteel.RvSteelSymbolManager SymbolMgr, SteelColm steelColm, FamilySymbolInfo famSymbolInfo, bool isDirectShape = false, FamilySymbol voidSymbol = null, Transaction trans = null)
        {
            
            // Entry point for placement. famSymbolInfo must already be filled by CreateFamilyInfo,
            // because its PanelInfo is read on the next line and its ListDia, ListPz and ListPzPl
            // drive every later step.
            SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderPz, string.Format("ファミリインスタンス生成開始 要素ID[{0}]", steelColm.FamilyInstance.Id));
            CompText = famSymbolInfo.PanelInfo.HostTypeName;
            // The column's instance id is recorded as host, so later lookups can link this panel
            // zone to its column.
            if (steelColm.FamilyInstance != null) { HostElementId = steelColm.FamilyInstance.Id; }
            //'//手順10.柱回転マトリクスの取得
            Autodesk.Revit.DB.Transform  colmMat = steelColm.GetTransform();
            //'//手順11_3.柱天端面の取得
            //// 上下のどちらの端面からみるか
            Autodesk.Revit.DB.XYZ colmTopPos;
            // Argument 1 selects the column end face whose top position is returned through
            // colmTopPos. Family mode needs that face as the diaphragm host and stops without it.
            // DirectShape mode carries on, and CreateDiaphragmDS then makes a sketch plane at
            // colmTopPos instead.
            Autodesk.Revit.DB.Face colmFace = steelColm.GetColmFace(1, out colmTopPos);
            if (!isDirectShape && colmFace == null) { return false; }
            //'//手順12.ダイヤライブラリ取得
            bool ret = false;
            //'//手順13.ダイヤフォルダーID取得
            Autodesk.Revit.DB.ElementId cutId = null;
            // cutId collects the element that will cut the column at the end. In family mode it is
            // the first diaphragm, in DirectShape mode it is the void, and a BBox taiko, when one
            // is made, overrides either.
            if (isDirectShape)
            {
                SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderPz, "DirectShape生成---ダイヤ生成開始");
                ret = CreateDiaphragmDS(rvtDoc, SymbolMgr, steelColm, colmMat, colmTopPos, colmFace, famSymbolInfo, ref cutId, voidSymbol, trans);
                // A diaphragm failure stops placement before any taiko or plate, because those
                // later steps depend on the diaphragm faces.
                if (!ret) { return ret; }
                SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderPz, "DirectShape生成---ダイヤ生成終了");
            }
            else
            {
                SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderPz, "ファミリインスタンス生成---ダイヤ生成開始");
                ret = CreateDiaphragm(rvtDoc, SymbolMgr, steelColm, colmMat, colmTopPos, colmFace, famSymbolInfo, ref cutId);
                if (!ret) { return ret; }
                SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderPz, "ファミリインスタンス生成---ダイヤ生成終了");
            }
            // The BBox taiko is made only in family mode and only when CreateFamilyInfo supplied
            // one. Its id replaces the diaphragm's as the cutting element.
            if (famSymbolInfo.PzBbox != null && !isDirectShape)
            {
                SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderPz, "ファミリインスタンス生成---BBOX生成開始");
                Autodesk.Revit.DB.ElementId cutKzId = null;
                //'//手順14.BBox生成
                ret = CreateTaikoBbox(rvtDoc, SymbolMgr, steelColm, colmMat, colmTopPos, colmFace, famSymbolInfo, ref cutKzId);
                if (!ret)
                {
                    // A failed BBox is logged with the column id and aborts the remaining steps,
                    // so no taikos or panel-zone plates are placed for this column.
                    var err = string.Format(CreateSteelDetail.Properties.Resources.IMP_PZ_ERR7, steelColm.FamilyInstance.Id.ToString());
                    SteelCommonFuncs.LogTrace(SteelLogOut.HeaderPz, err);
                    return ret;
                }
                if (cutKzId != null)
                {
                    cutId = cutKzId;
                }
                SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderPz, "ファミリインスタンス生成---BBOX生成終了");
            }
            //'//手順15.パネルゾーンタイコ
            if (famSymbolInfo.ListPz.Count() > 0)
            {
                // Taikos must come after diaphragms. CreateTaiko and CreateTaikoDS search DiaList
                // for a matching face, so with an empty DiaList every taiko only logs a not-found
                // error.
                if (isDirectShape)
                {
                    SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderPz, "DirectShape生成---タイコ生成開始");
                    ret = CreateTaikoDS(rvtDoc, SymbolMgr, steelColm, colmMat, famSymbolInfo, trans);
                    if (!ret) { return ret; }
                    SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderPz, "DirectShape生成---タイコ生成終了");
                }
                else
                {
                    SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderPz, "ファミリインスタンス生成---タイコ生成開始");
                    ret = CreateTaiko(rvtDoc, SymbolMgr, steelColm, colmMat, famSymbolInfo);
                    if (!ret) { return ret; }
                    SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderPz, "ファミリインスタンス生成---タイコ生成終了");
                }
            }
            //'//手順16.パネルゾーンPL生成
            if (famSymbolInfo.ListPzPl.Count() > 0)
            {
                // Panel-zone plates follow the taikos and search DiaList faces the same way.
                if (isDirectShape)
                {
                    SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderPz, "DirectShape生成---PZPL生成開始");
                    ret = CreatePzPlDS(rvtDoc, SymbolMgr, steelColm, colmMat, famSymbolInfo, trans);
                    if (!ret) { return ret; }
                    SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderPz, "DirectShape生成---PZPL生成終了");
                }
                else
                {
                    SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderPz, "ファミリインスタンス生成---PZPL生成開始");
                    ret = CreatePzPl(rvtDoc, SymbolMgr, steelColm, colmMat, famSymbolInfo);
                    if (!ret) { return ret; }
                    SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderPz, "ファミリインスタンス生成---PZPL生成終了");
                }
            }
            //'//手順17.ダイヤカット
            if (cutId != null)
            {
                // The cut runs last, once all pieces exist, using the single element chosen
                // earlier. When no cutting element was produced the column is left uncut.
                SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderPz, "CreateInstance---SolidVoidCutting開始");
                RvGeom.RvGeomFuncs.SolidVoidCutting(rvtDoc, steelColm.FamilyInstance.Id, cutId);
                SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderPz, "CreateInstance---SolidVoidCutting終了");
            }
            SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderPz, "ファミリインスタンス生成終了");
            // Reaching here returns true even when individual taikos or plates could not be
            // placed, because those failures are only logged inside their loops.
            return true;
        }

        /// <summary>
        /// ダイヤ生成
        /// </summary>
        /// <param name="rvtDoc"></param>
        /// <param name="SymbolMgr"></param>
        /// <param name="steelColm"></param>
        /// <param name="colmMat"></param>
        /// <param name="topPos"></param>
        /// <param name="face"></param>
        /// <param name="famSymbolInfo"></param>
        /// <param name="cutDiaId"></param>
        /// <returns></returns>
        bool CreateDiaphragm(Document rvtDoc, RvSteel.RvSteelSymbolManager SymbolMgr, SteelColm steelColm, Autodesk.Revit.DB.Transform  colmMat, XYZ topPos, Autodesk.Revit.DB.Face face, FamilySymbolInfo famSymbolInfo, ref Autodesk.Revit.DB.ElementId cutDiaId)
        {
            //'//手順12.ダイヤモデルの生成
            if (face == null)
            {
                // Family-mode diaphragms are hosted on the column end face, so without it none can
                // be placed.
                return false;
            }
            
            // Each ListDia entry becomes one plate in list order, and entries of kind NONE are
            // skipped.
            foreach(var item in famSymbolInfo.ListDia)
            {
                if (item.PosInfo.DiaInfo.Kind == DiaKind.NONE) { continue; }
                var famSymbol = item.FamilyInfo.FamilySymbol;
                // A missing symbol ends the whole loop rather than skipping one entry, so later
                // diaphragms are not placed either, yet the method still returns true.
                if (famSymbol == null) { break; }
                // The position is copied into a new XYZ before it is passed on, so the stored
                // ListDia position is not handed over directly.
                var diaTopPos = new XYZ(item.Pos.X, item.Pos.Y, item.Pos.Z);
                var plate = new SteelPlate();
                // SteelPlate.CreateInstance reports failure as 1. Any other result counts as
                // success, but only when an instance really exists.
                var ret = plate.CreateInstance(rvtDoc, face, diaTopPos, item.Vec, famSymbol, item.FamilyInfo.FamilyKind, item.FamilyInfo.PlMaterial, item.OffsetLevel
                    , item.SlopeWidth, item.SlopeHeight, 0);
                if (ret != 1)
                {
                    if (!plate.IsInstanceNull())
                    {
                        // Only through diaphragms enter DiaList, together with their plate, and
                        // only DiaList is used later to place taikos and plates. Inner diaphragms
                        // go to InnerDiaList and take no part in that placement.
                        if (item.PosInfo.DiaInfo.Kind == DiaKind.THROUGH)
                        {
                            item.PosInfo.PlateInstance = plate;
                            //'//リストへの登録
                            DiaList.Add(item.PosInfo);
                        }
                        else
                        {
                            InnerDiaList.Add(plate);
                        }
                        // The plate built from the panel zone's first DiaInfo becomes the cutting
                        // element, and the match is by object identity. If that first DiaInfo is
                        // of kind NONE, no diaphragm is chosen here.
                        if (item.PosInfo.DiaInfo == famSymbolInfo.PanelInfo.DiaList[0])
                        {
                            cutDiaId = plate.FamilyInstance.Id;
                        }
                    }
                }
            }
            // Regenerates the document so that the face searches in CreateTaiko and CreatePzPl
            // read the geometry of the plates just placed.
            rvtDoc.Regenerate();
            return true;
        }

        /// <summary>
        /// ダイヤ生成
        /// </summary>
        /// <param name="rvtDoc"></param>
        /// <param name="SymbolMgr"></param>
        /// <param name="steelColm"></param>
        /// <param name="colmMat"></param>
        /// <param name="topPos"></param>
        /// <param name="face"></param>
        /// <param name="famSymbolInfo"></param>
        /// <param name="cutDiaId"></param>
        /// <returns></returns>
        bool CreateDiaphragmDS(Document rvtDoc, RvSteel.RvSteelSymbolManager SymbolMgr, SteelColm steelColm, Autodesk.Revit.DB.Transform  colmMat, XYZ topPos, Autodesk.Revit.DB.Face face, FamilySymbolInfo famSymbolInfo, ref Autodesk.Revit.DB.ElementId cutDiaId, FamilySymbol voidSymbol, Transaction trans = null)
        {
            //'//手順12.ダイヤモデルの生成
            var colmVec = colmMat.BasisZ.Negate();
            // colmVec points opposite the column's local Z. Each diaphragm point is moved along it
            // by OffsetLevel, so a positive offset lowers the plate and a negative one raises it.
            SketchPlane colmTopPlane = null;
            Autodesk.Revit.DB.Face nonCheckFace = face;
            double dp = 0;
            if (nonCheckFace != null)
            {
                // dp is the cosine between the reversed face normal and colmVec. When no face was
                // found dp stays 0, which sends the code down the sketch-plane branch.
                dp = ((PlanarFace)nonCheckFace).FaceNormal.Negate().DotProduct(colmVec);
            }
            // 方向の判定
            if (RvGeom.RvGeomFuncs.CompareDouble(Math.Abs(dp), 1) != 0)
            {
                // The face counts as usable only when |dp| equals 1 within CompareDouble's
                // tolerance, meaning the end face is square to the column axis. Otherwise the face
                // is dropped and the void is placed on a new plane through topPos, normal to the
                // column axis.
                nonCheckFace = null;
                SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderPz, "CreateDiaphragmDS---作業面作成開始");
                //作業平面作成（天端面がとれない時はトップレベルから作る）
                colmTopPlane = RvGeom.RvGeomFuncs.CreateSketchPlane(rvtDoc, colmMat.BasisZ, topPos);
                SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderPz, "CreateDiaphragmDS---作業面作成終了");
                // Failing to make that plane aborts all DirectShape diaphragms, because the void
                // would have no host.
                if (colmTopPlane == null)
                {
                    return false;
                }
                // The plane is kept so that GetElementIds reports it as part of this panel zone.
                FacePlane = colmTopPlane;
            }
            SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderPz, "CreateDiaphragmDS---ダイヤ作成開始");
            foreach (var item in famSymbolInfo.ListDia)
            {
                if (item.PosInfo.DiaInfo.Kind == DiaKind.NONE) { continue; }
                // The stored position (feet) is converted to mm and pushed OffsetLevel mm along
                // colmVec. For a vertical column, a position at 3000 mm with OffsetLevel 25 ends
                // at 2975 mm.
                var offsetLevel = RvGeom.RvGeomFuncs.GetMovePoint(RvGeom.RvGeomFuncs.FeetToMm(item.Pos), colmVec, item.OffsetLevel);
                // The plate's in-plane axes: menXVec is the stored X direction, and menVec is the
                // diaphragm normal crossed with X, which gives the in-plane Y passed to the
                // DirectShape builders.
                var menXVec = item.PosInfo.MenXVec.Normalize();
                var menVec = item.PosInfo.DiaInfo.MenVec.CrossProduct(menXVec).Normalize();
                var plate = new SteelPlate();
                var ret = 0;
                // There are three build paths: the DirectShape type prepared by
                // CreateDiaphragmInfo, a round plate from width and thickness, or a rectangle
                // built on the spot with its corner cut.
                if (item.FamilyInfo.DsType != null)
                {
                    SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderPz, "CreateDiaphragmDS---DS作成開始");
                    ret = plate.CreateDirectShape(rvtDoc, item.FamilyInfo.DsType, item.FamilyInfo.FamilyType, offsetLevel, menXVec, menVec, item.FamilyInfo.DsParam, trans);
                    SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderPz, "CreateDiaphragmDS---DS作成終了");
                }
                else if (item.IsRound == true)
                {
                    SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderPz, "CreateDiaphragmDS---円形DS作成開始");
                    ret = plate.CreateRoundDirectShape(rvtDoc, item.FamilyInfo.PlMaterial, item.PosInfo.DiaInfo.Width,
                        item.PosInfo.DiaInfo.Thick, 2, offsetLevel, menXVec, menVec, item.FamilyInfo.FamilyType, trans);
                    SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderPz, "CreateDiaphragmDS---円形DS作成終了");
                }
                else
                {
                    // The cut kind maps to a polygon vertex type: SCALLOP to SCALLOP, SLOPE to
                    // CUT, and NONE keeps POINT. CutLen is passed along, and for NONE it is 0 as
                    // set by DiaInfo.
                    RvCommon.RvPolygon.VertexType vertype = RvCommon.RvPolygon.VertexType.POINT;
                    //カットの処理
                    if (item.PosInfo.DiaInfo.CutType == CutKind.SCALLOP) { vertype = RvCommon.RvPolygon.VertexType.SCALLOP;  }
                    else if (item.PosInfo.DiaInfo.CutType == CutKind.SLOPE) { vertype = RvCommon.RvPolygon.VertexType.CUT; }
                    SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderPz, "CreateDiaphragmDS---矩形DS作成開始");
                    ret = plate.CreateDirectShape(rvtDoc, item.FamilyInfo.PlMaterial, item.PosInfo.DiaInfo.Width,
                        item.PosInfo.DiaInfo.Height, item.PosInfo.DiaInfo.Thick, 2, offsetLevel, menXVec, menVec, item.FamilyInfo.FamilyType,
                        trans, vertype, item.PosInfo.DiaInfo.CutLen);//カット
                    SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderPz, "CreateDiaphragmDS---矩形DS作成終了");
                }
                // As in family mode, 1 means failure, and success also needs a DirectShape to
                // exist.
                if (ret != 1)
                {
                    if (!plate.IsDirectShapeNull())
                    {
                        // Through diaphragms are recorded in DiaList with their plate, and inner
                        // ones only in InnerDiaList, just as in CreateDiaphragm.
                        if (item.PosInfo.DiaInfo.Kind == DiaKind.THROUGH)
                        {
                            item.PosInfo.PlateInstance = plate;
                            //'//リストへの登録
                            DiaList.Add(item.PosInfo);
                        }
                        else
                        {
                            InnerDiaList.Add(plate);
                        }
                        // A void is tried only when a through diaphragm exists and a void symbol
                        // was passed, and only for the first through diaphragm's plate. Inner
                        // diaphragms never match, because their PosInfo.PlateInstance stays null.
                        if (DiaList.Count() > 0)
                        {
                            if (voidSymbol != null)
                            {
                                if (item.PosInfo.PlateInstance == DiaList[0].PlateInstance)
                                {
                                    SteelVoid SteelVoidMgr = new SteelVoid();
                                    SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderPz, "CreateDiaphragmDS---ボイド作成開始");
                                    // The void is hosted on the square end face or, failing that,
                                    // on the plane made above, at the column top. It is sized by
                                    // the diaphragm height and width, with an offset of
                                    // OffsetLevel plus the plate thickness.
                                    ret = SteelVoidMgr.CreateInstance(rvtDoc, voidSymbol, nonCheckFace, RvGeom.RvGeomFuncs.FeetToMm(topPos), item.Vec, item.PosInfo.DiaInfo.Height,
                                        item.PosInfo.DiaInfo.Width, item.OffsetLevel + item.PosInfo.DiaInfo.Thick,
                                        item.SlopeHeight, item.SlopeWidth, -1, true, colmTopPlane);
                                    SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderPz, "CreateDiaphragmDS---ボイド作成終了");
                                    // SteelVoid.CreateInstance reports success as 0, unlike the
                                    // plate builders where 1 means failure. A void is kept, and
                                    // its id used as the cut id, only when an instance was
                                    // created.
                                    if (ret == 0 && !SteelVoidMgr.IsInstanceNull())
                                    {
                                        Voidfamily = SteelVoidMgr;
                                        cutDiaId = Voidfamily.FamilyInstance.Id;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderPz, "CreateDiaphragmDS---ダイヤ作成終了");
            // Regeneration is skipped when no through diaphragm was added, because then nothing
            // downstream will query new faces.
            if (DiaList.Count > 0)
            {
                SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderPz, "CreateDiaphragmDS---再作図開始");
                rvtDoc.Regenerate();
                SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderPz, "CreateDiaphragmDS---再作図終了");
            }
            // Once the optional plane step has passed, the method always returns true, so
            // individual plate failures show only as missing entries.
            return true;
        }
        /// <summary>
        /// パネルゾーンタイコ生成
        /// </summary>
        /// <param name="rvtDoc"></param>
        /// <param name="SymbolMgr"></param>
        /// <param name="steelColm"></param>
        /// <param name="colmMat"></param>
        /// <param name="famSymbolInfo"></param>
        /// <returns></returns>
        bool CreateTaiko(Document rvtDoc, RvSteel.RvSteelSymbolManager SymbolMgr, SteelColm steelColm, Autodesk.Revit.DB.Transform  colmMat, FamilySymbolInfo famSymbolInfo)
        {
            //'//手順15.パネルゾーンタイコ
            if (famSymbolInfo.ListPz.Count() <= 0)
            {
                // Nothing to place counts as success, and DiaList is left as it is.
                return true;
            }
            // setcnt counts the taikos that found a face and is reused as the start index of the
            // next search. It rises by one per match, not to the matched index. For example, if
            // the first taiko matched at index 2, the second still starts searching at index 1.
            int setcnt = 0;
            foreach (var itemTaiko in famSymbolInfo.ListPz)
            {
                int nowcnt = setcnt;
                // The last DiaList entry is never a candidate. A list with a single through
                // diaphragm therefore places no taiko and logs IMP_PZ_ERR10 for each one.
                for (int i = setcnt; i < DiaList.Count() - 1; i++)
                {
                    var itemPl = DiaList[i];
                    Autodesk.Revit.DB.Transform projectMat = null;
                    // A diaphragm qualifies when its instance has a face near the taiko position
                    // whose normal is the diaphragm's MenVec, within AlwPnt.
                    Autodesk.Revit.DB.Face face = RvGeom.RvGeomFuncs.GetFaceNearest(ref projectMat, itemPl.PlateInstance.FamilyInstance, itemTaiko.Pos, itemPl.DiaInfo.MenVec,
                        RvGeom.RvGeomFuncs.AlwPnt, false);
                    if (face != null)
                    {
                        // setcnt rises as soon as a face is found. A missing symbol then only logs
                        // and continues the search at the next diaphragm, so one taiko can raise
                        // setcnt more than once.
                        setcnt++;
                        var famSymbol = itemTaiko.FamilyInfo.FamilySymbol;
                        if (famSymbol == null)
                        {
                            SteelCommonFuncs.LogTrace(SteelLogOut.HeaderPz, string.Format(CreateSteelDetail.Properties.Resources.IMP_PZ_ERR8, steelColm.FamilyInstance.Id.ToString()));
                            continue;
                        }
                        SteelTaiko taiko = new SteelTaiko();
                        // The taiko is hosted on the found diaphragm face at that diaphragm's top
                        // point. A result of 1 is logged and ends the search for this taiko, but
                        // setcnt has already advanced.
                        var ret = taiko.CreateInstance(rvtDoc, face, itemPl.DiaTopPos, itemTaiko.Vec, famSymbol, itemTaiko.FamilyInfo.FamilyKind, itemTaiko.FamilyInfo.PlMaterial);
                        if (ret == 1)
                        {
                            var errstr = string.Format(CreateSteelDetail.Properties.Resources.IMP_PZ_ERR9, steelColm.FamilyInstance.Id.ToString());
                            SteelCommonFuncs.LogTrace(SteelLogOut.HeaderPz, errstr);
                            break;
                        }
                        PzTaikoList.Add(taiko);
                        break;
                    }
                }
                // An unchanged setcnt means no diaphragm face matched this taiko. That is logged
                // and the next taiko is still processed, and the method returns true regardless.
                if (nowcnt == setcnt)
                {
                    var errstr = string.Format(CreateSteelDetail.Properties.Resources.IMP_PZ_ERR10, steelColm.FamilyInstance.Id.ToString());
                    SteelCommonFuncs.LogTrace(SteelLogOut.HeaderPz, errstr);
                }                
            }
            return true;
        }

        /// <summary>
        /// パネルゾーンタイコ生成
        /// </summary>
        /// <param name="rvtDoc"></param>
        /// <param name="SymbolMgr"></param>
        /// <param name="steelColm"></param>
        /// <param name="colmMat"></param>
        /// <param name="famSymbolInfo"></param>
        /// <returns></returns>
        bool CreateTaikoDS(Document rvtDoc, RvSteel.RvSteelSymbolManager SymbolMgr, SteelColm steelColm, Autodesk.Revit.DB.Transform  colmMat, FamilySymbolInfo famSymbolInfo, Transaction trans = null)
        {
            int ret = 0;
            //'//手順15.パネルゾーンタイコ
            if (famSymbolInfo.ListPz.Count() <= 0)
            {
                return true;
            }
            // Unlike CreateDiaphragmDS, this uses the column's local Z as is, pointing up the
            // column.
            var colmVec = colmMat.BasisZ;
            var setcnt = 0;
            foreach (var itemTaiko in famSymbolInfo.ListPz)
            {
                int nowcnt = setcnt;
                // The shared setcnt cursor works exactly as in CreateTaiko.
                for (int i = setcnt; i < DiaList.Count() - 1; i++)
                {
                    var itemPl = DiaList[i];
                    ThroughDia nextPl = null;
                    // Looks for the next through diaphragm after i. This class adds only THROUGH
                    // items to DiaList, and the bound i < Count−1 guarantees an entry exists, so
                    // this normally finds DiaList[i+1].
                    for (int iii = (i + 1); iii < DiaList.Count(); iii++)
                    {
                        if(DiaList[iii].DiaInfo.Kind == DiaKind.THROUGH)
                        {
                            nextPl = DiaList[iii];
                            break;
                        }
                    }
                    if (nextPl == null)
                    {
                        continue;
                    }
                    // The taiko's side direction is perpendicular to both the column axis and the
                    // taiko direction.
                    var menXVec = colmVec.CrossProduct(itemTaiko.Vec).Normalize();
                    // The taiko spans from the lower diaphragm's top point to the upper
                    // diaphragm's bottom point, both in mm.
                    var botPos = RvGeom.RvGeomFuncs.FeetToMm(itemPl.DiaTopPos);
                    var topPos = RvGeom.RvGeomFuncs.FeetToMm(nextPl.DiaBotPos);
                    Autodesk.Revit.DB.Transform projectMat = null;
                    // The face test reads the lower diaphragm's DirectShape rather than a family
                    // instance, because DirectShape mode creates only DirectShapes.
                    if (RvGeom.RvGeomFuncs.GetFaceNearest(ref projectMat, itemPl.PlateInstance.DirectShapeInstance, itemTaiko.Pos, itemPl.DiaInfo.MenVec,
                        RvGeom.RvGeomFuncs.AlwPnt, false) != null)
                    {
                        setcnt++;
                        var taiko = new SteelTaiko();
                        if (itemTaiko.FamilyInfo.DsType != null)
                        {
                            // A prepared DirectShape type is oriented by the column X and Y axes.
                            // Otherwise the shape is built from the two end points and both
                            // diaphragm normals, so each end follows its own diaphragm plane.
                            ret = taiko.CreateDirectShape(rvtDoc, itemTaiko.FamilyInfo.DsType, itemTaiko.FamilyInfo.FamilyKind, itemTaiko.FamilyInfo.FamilyType, botPos, colmMat.BasisX, colmMat.BasisY, itemTaiko.FamilyInfo.DsParam, trans);
                        }
                        else { ret = taiko.CreateDirectShape(rvtDoc, itemTaiko.FamilyInfo.PlMaterial, itemTaiko.FamilyInfo, itemTaiko.FamilyInfo.FamilyKind, menXVec, botPos, topPos, itemPl.DiaInfo.MenVec.Normalize(), nextPl.DiaInfo.MenVec.Normalize(), trans); }
                        // Failure is either the result 1 or no DirectShape being created; it is
                        // logged and ends this taiko's search.
                        if (ret == 1 || taiko.IsDirectShapeNull())
                        {
                            var errstr = string.Format(CreateSteelDetail.Properties.Resources.IMP_PZ_ERR9, steelColm.FamilyInstance.Id.ToString());
                            SteelCommonFuncs.LogTrace(SteelLogOut.HeaderPz, errstr);
                            break;
                        }
                        PzTaikoList.Add(taiko);
                        break; 
                    }
                }
                if (nowcnt == setcnt)
                {
                    var errstr = string.Format(CreateSteelDetail.Properties.Resources.IMP_PZ_ERR10, steelColm.FamilyInstance.Id.ToString());
                    SteelCommonFuncs.LogTrace(SteelLogOut.HeaderPz, errstr);
                }
            }
            return true;
        }

        /// <summary>
        /// パネルゾーンPL生成
        /// </summary>
        /// <param name="rvtDoc"></param>
        /// <param name="SymbolMgr"></param>
        /// <param name="steelColm"></param>
        /// <param name="colmMat"></param>
        /// <param name="famSymbolInfo"></param>
        /// <returns></returns>
        bool CreatePzPl(Document rvtDoc, RvSteel.RvSteelSymbolManager SymbolMgr, SteelColm steelColm, Autodesk.Revit.DB.Transform  colmMat, FamilySymbolInfo famSymbolInfo)
        {
            //'//手順16.パネルゾーンPL生成
            if (famSymbolInfo.ListPzPl.Count() <= 0)
            {
                return true;
            }
            // Plates come in sets of PzPlSetNum consecutive ListPzPl entries, one set per
            // diaphragm gap. A face search runs only at the first entry of a set and its result is
            // reused by the rest. With PzPlSetNum 4, entries 0 to 3 share one face and entry 4
            // starts a new search.
            var nowCnt = 0;
            int setNum = -1;
            Autodesk.Revit.DB.Face nearestFace = null;
            ThroughDia nearestDiaInfo = null;
            foreach (var itemPzPl in famSymbolInfo.ListPzPl)
            {
                setNum++;
                // setNum wraps to 0 at the set size. With PzPlSetNum 0 it is 0 on every entry, so
                // every plate makes its own search.
                if(setNum >= famSymbolInfo.PzPlSetNum)
                {
                    setNum = 0;
                }
                if (setNum == 0)
                {
                    nearestFace = null;
                    nearestDiaInfo = null;
                    // The search starts at nowCnt and never tries the last DiaList entry, as with
                    // the taikos.
                    for (int i = nowCnt; i < DiaList.Count() - 1; i++)
                    {
                        var itemPl = DiaList[i];
                        Autodesk.Revit.DB.Transform projectMat = null;
                        nearestFace = RvGeom.RvGeomFuncs.GetFaceNearest(ref projectMat, itemPl.PlateInstance.FamilyInstance, itemPzPl.Pos, itemPl.DiaInfo.MenVec,
                            RvGeom.RvGeomFuncs.AlwPnt, false);
                        if (nearestFace != null)
                        {
                            nearestDiaInfo = itemPl;
                            break;
                        }
                    }
                }
                // When a set's search fails, nearestFace stays null for the whole set, so each of
                // its plates is logged and skipped.
                if (nearestFace == null || nearestDiaInfo == null)
                {
                    var errstr = string.Format(CreateSteelDetail.Properties.Resources.IMP_PZ_ERR10, steelColm.FamilyInstance.Id.ToString());
                    SteelCommonFuncs.LogTrace(SteelLogOut.HeaderPz, errstr);
                    continue;
                }
                // nowCnt advances by one per successful set, not to the matched index, so the next
                // set starts one entry further on.
                if (setNum == 0)
                {
                    nowCnt++;
                }
                FamilySymbol famSymbol = itemPzPl.FamilyInfo.FamilySymbol;
                if (famSymbol == null)
                {
                    SteelCommonFuncs.LogTrace(SteelLogOut.HeaderPz, string.Format(CreateSteelDetail.Properties.Resources.IMP_PZ_ERR11, steelColm.FamilyInstance.Id.ToString()));
                    continue;
                }
                SteelPlate pzPl = new SteelPlate();
                // The plate is hosted on the diaphragm face at its own stored position, and its
                // swing angle tilts it away from the diaphragm normal.
                var ret = pzPl.CreateInstance(rvtDoc, nearestFace, itemPzPl.Pos, itemPzPl.Vec, famSymbol, itemPzPl.FamilyInfo.FamilyKind, itemPzPl.FamilyInfo.PlMaterial, itemPzPl.SwingAngle);
                // A failed plate is logged and skipped while the rest of the set continues, and
                // the method still returns true.
                if (ret == 1)
                {
                    var errstr = string.Format(CreateSteelDetail.Properties.Resources.IMP_PZ_ERR9, steelColm.FamilyInstance.Id.ToString());
                    SteelCommonFuncs.LogTrace(SteelLogOut.HeaderPz, errstr);
                    continue;
                }
                //'//リストへの登録
                PzPlList.Add(pzPl);
            }
            return true;
        }
        
        /// <summary>
        /// パネルゾーンPL生成
        /// </summary>
        /// <param name="rvtDoc"></param>
        /// <param name="SymbolMgr"></param>
        /// <param name="steelColm"></param>
        /// <param name="colmMat"></param>
        /// <param name="famSymbolInfo"></param>
        /// <returns></returns>
        bool CreatePzPlDS(Document rvtDoc, RvSteel.RvSteelSymbolManager SymbolMgr, SteelColm steelColm, Autodesk.Revit.DB.Transform  colmMat, FamilySymbolInfo famSymbolInfo, Transaction trans = null)
        {
            //'//手順16.パネルゾーンPL生成
            int nRet = 0;
            if (famSymbolInfo.ListPzPl.Count() <= 0)
            {
                return true;
            }
            var nowCnt = 0;
            int setNum = -1;
            Autodesk.Revit.DB.Face nearestFace = null;
            ThroughDia nearestDiaInfo = null;
            foreach (var itemPzPl in famSymbolInfo.ListPzPl)
            {
                setNum++;
                if (setNum >= famSymbolInfo.PzPlSetNum)
                {
                    setNum = 0;
                }
                if (setNum == 0)
                {
                    nearestFace = null;
                    nearestDiaInfo = null;
                    for (int i = nowCnt; i < DiaList.Count() - 1; i++)
                    {
                        var itemPl = DiaList[i];
                        Autodesk.Revit.DB.Transform projectMat = null;
                        // DirectShape variant: the face search runs on the diaphragm's
                        // DirectShape, with the same set and cursor handling as CreatePzPl.
                        nearestFace = RvGeom.RvGeomFuncs.GetFaceNearest(ref projectMat, itemPl.PlateInstance.DirectShapeInstance, itemPzPl.Pos, itemPl.DiaInfo.MenVec,
                            RvGeom.RvGeomFuncs.AlwPnt, false);
                        if (nearestFace != null)
                        {
                            nearestDiaInfo = itemPl;
                            break;
                        }
                    }
                }
                if (nearestFace == null || nearestDiaInfo == null)
                {
                    var errstr = string.Format(CreateSteelDetail.Properties.Resources.IMP_PZ_ERR10, steelColm.FamilyInstance.Id.ToString());
                    SteelCommonFuncs.LogTrace(SteelLogOut.HeaderPz, errstr);
                    continue;
                }
                if (setNum == 0)
                {
                    nowCnt++;
                }
                // menXDir starts as the diaphragm normal rotated by the plate's swing angle about
                // the reversed plate direction, which tilts it with the plate.
                var menXDir = RvGeom.RvGeomFuncs.RotatedVector(nearestDiaInfo.DiaInfo.MenVec, itemPzPl.SwingAngle, itemPzPl.Vec.Negate()).Normalize();
                XYZ projPt = XYZ.Zero;
                // projPt is the plate direction projected onto the diaphragm plane. If the
                // projection fails, the raw direction is used.
                if (!RvGeom.RvGeomFuncs.GetPlaneProjectVec(itemPzPl.Vec, nearestDiaInfo.DiaInfo.MenVec, ref projPt))
                {
                    projPt = itemPzPl.Vec;
                }
                // (p×m)×p keeps only the part of menXDir perpendicular to projPt, so the two axes
                // passed to the DirectShape builders are at right angles.
                menXDir = projPt.CrossProduct(menXDir).Normalize().CrossProduct(projPt).Normalize();
                SteelPlate pzPl = new SteelPlate();
                if (itemPzPl.FamilyInfo.DsType != null)
                {
                    var topPos = RvGeom.RvGeomFuncs.FeetToMm(itemPzPl.Pos);
                    // A tilted plate's insertion point moves along menXDir by half the thickness
                    // times tan|SwingAngle|. For example, 20 mm thickness and a 0.1 rad swing give
                    // 10 × 0.1003 ≈ 1.0 mm.
                    if (!RvGeom.RvGeomFuncs.IsZero(itemPzPl.SwingAngle))
                    {
                        var offsetLevel = itemPzPl.Thick / 2 * Math.Tan(Math.Abs(itemPzPl.SwingAngle));
                        topPos = RvGeom.RvGeomFuncs.GetMovePoint(RvGeom.RvGeomFuncs.FeetToMm(itemPzPl.Pos), menXDir, offsetLevel);
                    }
                    nRet = pzPl.CreateDirectShape(rvtDoc, itemPzPl.FamilyInfo.DsType, itemPzPl.FamilyInfo.FamilyType, topPos, projPt, menXDir, itemPzPl.FamilyInfo.DsParam, trans);
                }
                else
                {
                    // Without a prepared type, the trapezoid is built directly from the family
                    // info and the swing angle.
                    nRet = pzPl.CreatePzplDirectShape(rvtDoc, itemPzPl.FamilyInfo.PlMaterial, itemPzPl.FamilyInfo, itemPzPl.SwingAngle,
                        RvGeom.RvGeomFuncs.FeetToMm(itemPzPl.Pos), projPt, menXDir, trans);
                }

                // 1 or a missing DirectShape is logged and skipped, and successful plates are kept
                // in PzPlList.
                if (nRet == 1 || pzPl.IsDirectShapeNull())
                {
                    var errstr = string.Format(CreateSteelDetail.Properties.Resources.IMP_PZ_ERR9, steelColm.FamilyInstance.Id.ToString());
                    SteelCommonFuncs.LogTrace(SteelLogOut.HeaderPz, errstr);
                }
                else
                {
                    //'//リストへの登録
                    PzPlList.Add(pzPl);
                }
            }
            return true;
        }
        
        /// <summary>
        /// ボックスタイコ生成
        /// </summary>
        /// <param name="rvtDoc"></param>
        /// <param name="SymbolMgr"></param>
        /// <param name="steelColm"></param>
        /// <param name="colmMat"></param>
        /// <param name="topPos"></param>
        /// <param name="face"></param>
        /// <param name="famSymbolInfo"></param>
        /// <param name="cutKzId"></param>
        /// <returns></returns>
        bool CreateTaikoBbox(Document rvtDoc, RvSteel.RvSteelSymbolManager SymbolMgr, SteelColm steelColm, Autodesk.Revit.DB.Transform  colmMat, XYZ topPos, Autodesk.Revit.DB.Face face, FamilySymbolInfo famSymbolInfo, ref Autodesk.Revit.DB.ElementId cutKzId)
        {
            //'//タイコBBOXモデルの生成
            cutKzId = null;
            // The BBox taiko is hosted on the column end face, so its absence is a failure.
            // cutKzId is cleared first, so a failed call never passes back a stale id.
            if (face == null)
            {
                return false;
            }
            //'//手順14.BBox生成
            if (famSymbolInfo.PzBbox == null)
            {
                // No BBox requested counts as success with no cut id.
                return true;
            }
            FamilySymbol famSymbol = famSymbolInfo.PzBbox.FamilyInfo.FamilySymbol;
            if (famSymbol == null) { return false; }
            var taiko = new SteelTaiko();
            // The BBox is oriented by a copy of the column's local X.
            var vec = new XYZ(colmMat.BasisX.X, colmMat.BasisX.Y, colmMat.BasisX.Z);
            var ret = taiko.CreateInstance(rvtDoc, face, topPos, vec, famSymbol, famSymbolInfo.PzBbox.FamilyInfo.FamilyKind,
                famSymbolInfo.PzBbox.FamilyInfo.PlMaterial, famSymbolInfo.PzBbox.OffsetLevel);
            // 1 means the instance failed. The caller logs IMP_PZ_ERR7 and stops placement.
            if (ret == 1) { return false; }
            PzTaikoList.Add(taiko);
            // The BBox taiko's instance becomes the element that cuts the column in
            // CreateInstance.
            cutKzId = taiko.FamilyInstance.Id;
            return true;
        }
        #endregion

        #region ファミリ情報取得
        /// <summary>
        /// ファミリ情報取得
        /// </summary>
        /// <param name="rvtDoc"></param>
        /// <param name="SymbolMgr"></param>
        /// <param name="NameMgr"></param>
        /// <param name="steelColm"></param>
        /// <param name="steelColmUp"></param>
        /// <param name="pzInfo"></param>
        /// <param name="ListFamSymbolInfo"></param>
        /// <param name="famSymbolInfo"></param>
        /// <param name="isDirectShape"></param>
        /// <param name="RvShapeLibrary"></param>
        /// <returns></returns>
        public bool CreateFamilyInfo(Document rvtDoc, RvSteel.RvSteelSymbolManager SymbolMgr, SteelNaming NameMgr, SteelColm steelColm, SteelColm steelColmUp, 
            PanelZoneInfo pzInfo, List<FamilySymbolInfo> ListFamSymbolInfo, ref FamilySymbolInfo famSymbolInfo, bool isDirectShape = false, RvCommon.RvDirectShapeLibrary RvShapeLibrary = null)
        {
            SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderPz, string.Format("ファミリ情報取得開始 要素ID[{0}]", steelColm.FamilyInstance.Id.ToString()));
            // PanelInfo is stored first, so CreateInstance can read HostTypeName and the first
            // DiaInfo from it.
            famSymbolInfo.PanelInfo = pzInfo;
            //'//手順10.柱回転マトリクスの取得
            Autodesk.Revit.DB.Transform  colmMat = steelColm.GetTransform();
            //'//手順11_3.柱天端面の取得
            //// 上下のどちらの端面からみるか
            Autodesk.Revit.DB.XYZ colmTopPos;
            var colmFace = steelColm.GetColmFace(1, out colmTopPos);
            // Without an end face, the column point with the same index stands in as top position.
            // The method fails only when that point is missing too.
            if (colmFace == null)
            {
                colmTopPos = steelColm.GetColmPoint(1);
                if (colmTopPos == null) { return false; }
            }
            SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderPz, "ファミリ情報取得---ダイヤ開始");
            // Diaphragm data must come first, because CreateTaikoInfo walks the
            // famSymbolInfo.ListDia that this call fills.
            bool ret = CreateDiaphragmInfo(rvtDoc, SymbolMgr, NameMgr, steelColm, steelColmUp, pzInfo, colmMat, colmTopPos, ListFamSymbolInfo, ref famSymbolInfo, isDirectShape, RvShapeLibrary);
            if (!ret)
            {
                var err = string.Format(CreateSteelDetail.Properties.Resources.IMP_PZ_ERR12, steelColm.FamilyInstance.Id.ToString());
                SteelCommonFuncs.LogTrace(SteelLogOut.HeaderPz, err);
                return ret;
            }
            SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderPz, "ファミリ情報取得---ダイヤ終了");
            //'//タイコ情報の取得
            if (pzInfo.TaikoInfo.Kind != TaikoKind.NONE)
            {
                SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderPz, "ファミリ情報取得---タイコ開始");
                ret = CreateTaikoInfo(rvtDoc, SymbolMgr, NameMgr, steelColm, pzInfo, colmMat, colmTopPos, ListFamSymbolInfo, ref famSymbolInfo, isDirectShape, RvShapeLibrary);
                if (!ret)
                {
                    // A failed taiko step is logged only while the log is open, but it is returned
                    // as false either way.
                    if (SteelLogOut.Instance.IsOpen() == true)
                    {
                        var err = string.Format(CreateSteelDetail.Properties.Resources.IMP_PZ_ERR13, steelColm.FamilyInstance.Id.ToString());
                        SteelCommonFuncs.LogTrace(SteelLogOut.HeaderPz, err);
                    }
                    return ret;
                }
                SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderPz, "ファミリ情報取得---タイコ終了");
            }
            SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderPz, "ファミリ情報取得終了");
            return true;
        }

        /// <summary>
        /// ダイヤ情報取得
        /// </summary>
        /// <param name="rvtDoc"></param>
        /// <param name="SymbolMgr"></param>
        /// <param name="NameMgr"></param>
        /// <param name="steelColm"></param>
        /// <param name="steelColmUp"></param>
        /// <param name="pzInfo"></param>
        /// <param name="colmMat"></param>
        /// <param name="topPos"></param>
        /// <param name="ListFamSymbolInfo"></param>
        /// <param name="famSymbolInfo"></param>
        /// <param name="isDirectShape"></param>
        /// <param name="RvShapeLibrary"></param>
        /// <returns></returns>
        bool CreateDiaphragmInfo(Document rvtDoc, RvSteel.RvSteelSymbolManager SymbolMgr, SteelNaming NameMgr, SteelColm steelColm, SteelColm steelColmUp
            , PanelZoneInfo pzInfo, Autodesk.Revit.DB.Transform  colmMat, XYZ topPos, List<FamilySymbolInfo> ListFamSymbolInfo, ref FamilySymbolInfo famSymbolInfo
            , bool isDirectShape = false, RvCommon.RvDirectShapeLibrary RvShapeLibrary = null)
        {
            //'//手順12.ダイヤライブラリ情報の保存
            List<FamilySymbolInfo.FamDia> rvListDia = new List<FamilySymbolInfo.FamDia>();//リストの初期化
            // An empty DiaList returns true at once, leaving ListDia as it was and skipping the
            // taper and corner-point steps below.
            if (pzInfo.DiaList.Count() <= 0)
            {
                return true;
            }
            //'//ダイヤベース座標の取得
            var colmVec = new XYZ(0, 0, 1);
            // Plan axes are rebuilt from global Z and the column's rotation angle rather than
            // taken from colmMat. X is global X rotated about Z, and Y = Z × X; if X comes out as
            // (0,1,0), Y is (−1,0,0). The MostColmPos and MostDiaMovePos plan offsets are measured
            // along these axes.
            var colmXVec = RvGeom.RvGeomFuncs.RotatedVector(new XYZ(1, 0, 0), steelColm.GetRotate(), colmVec);
            var colmYVec = colmVec.CrossProduct(colmXVec);
            //'//高さ方向
            var topPosMm = new XYZ(RvGeom.RvGeomFuncs.FeetToMm(topPos.X), RvGeom.RvGeomFuncs.FeetToMm(topPos.Y), RvGeom.RvGeomFuncs.FeetToMm(topPos.Z));
            // The first DiaInfo's MostColmPos X and Y shift the reference point in plan. Zero
            // components are skipped by CompareDouble.
            if (RvGeom.RvGeomFuncs.CompareDouble(pzInfo.DiaList[0].MostColmPos.X, 0) != 0)
            {
                topPosMm = RvGeom.RvGeomFuncs.GetMovePoint(topPosMm, colmXVec, pzInfo.DiaList[0].MostColmPos.X);
            }
            if (RvGeom.RvGeomFuncs.CompareDouble(pzInfo.DiaList[0].MostColmPos.Y, 0) != 0)
            {
                topPosMm = RvGeom.RvGeomFuncs.GetMovePoint(topPosMm, colmYVec, pzInfo.DiaList[0].MostColmPos.Y);
            }
            // vec takes the shifted plan position at the height MostDiaElevation. The call is then
            // given the horizontal plane through vec and the column-axis line through topPosMm, so
            // the reference point can follow a leaning column.
            var vec = new XYZ(topPosMm.X, topPosMm.Y, pzInfo.MostDiaElevation);
            var pos = new XYZ(topPosMm.X, topPosMm.Y, topPosMm.Z);
            // When that call fails, vec keeps the unprojected point.
            if (RvGeom.RvGeomFuncs.GetPlanePointProject(vec, colmVec, topPosMm, colmMat.BasisZ, ref pos))
            {
                vec = new XYZ(pos.X, pos.Y, pos.Z);
            }
            double diaElev;
            foreach (var itemDia in pzInfo.DiaList)
            {
                // NONE entries produce no FamDia, so ListDia indexes can differ from
                // pzInfo.DiaList indexes. The index-based taper logic further down uses ListDia
                // indexes.
                if (itemDia.Kind == DiaKind.NONE) { continue; }
                // An inner diaphragm uses the InnerDiaphragm family only when it has a cut. A
                // plain inner diaphragm shares the ordinary Diaphragm family.
                SteelDefine.FamilyKind kind = SteelDefine.FamilyKind.Diaphragm;
                if (itemDia.Kind == DiaKind.INNER && itemDia.CutType != CutKind.NONE)
                {
                    kind = SteelDefine.FamilyKind.InnerDiaphragm;
                }
                FamilySymbolInfo.FamDia famDia = new FamilySymbolInfo.FamDia(kind);
                // diaElev is the fallback OffsetLevel: column top height in mm minus
                // MostDiaElevation minus this diaphragm's Z move. A top at 3000 with
                // MostDiaElevation 2900 and a move of 50 gives 50.
                diaElev = RvGeom.RvGeomFuncs.FeetToMm(topPos.Z) - pzInfo.MostDiaElevation - itemDia.MostDiaMovePos.Z;
                // diaPos starts at the reference point raised by the diaphragm's own Z move and is
                // then shifted in plan by its X and Y moves.
                var diaPos = new XYZ(vec.X, vec.Y, vec.Z + itemDia.MostDiaMovePos.Z);
                if (RvGeom.RvGeomFuncs.CompareDouble(itemDia.MostDiaMovePos.X, 0) != 0)
                {
                    diaPos = RvGeom.RvGeomFuncs.GetMovePoint(diaPos, colmXVec, itemDia.MostDiaMovePos.X);
                }
                if (RvGeom.RvGeomFuncs.CompareDouble(itemDia.MostDiaMovePos.Y, 0) != 0)
                {
                    diaPos = RvGeom.RvGeomFuncs.GetMovePoint(diaPos, colmYVec, itemDia.MostDiaMovePos.Y);
                }
                //ダイヤ位置を柱天端より上に作図した時に天端位置より値が大きくなるので調整が必要
                var vec2 = new XYZ();
                // Whatever its height, diaPos is carried along the column axis onto the plane
                // through the column top normal to that axis. The diaphragm's height is then
                // expressed only through OffsetLevel.
                if (RvGeom.RvGeomFuncs.GetPlanePointProject(RvGeom.RvGeomFuncs.FeetToMm(topPos), colmMat.BasisZ, diaPos, colmMat.BasisZ, ref vec2))
                {
                    diaPos = vec2;
                }
                // topPzPos is the diaphragm's plan point at the reference height, moved along
                // global Z by the diaphragm's Z move. It lies on the diaphragm's own plane used
                // just below.
                var topPzPos = new XYZ(diaPos.X, diaPos.Y, vec.Z);
                if (RvGeom.RvGeomFuncs.CompareDouble(itemDia.MostDiaMovePos.Z, 0) != 0)
                {
                    topPzPos = RvGeom.RvGeomFuncs.GetMovePoint(topPzPos, colmVec, itemDia.MostDiaMovePos.Z);
                }
                //パネルゾーン部の中心位置
                var pzCenterPos = new XYZ(vec.X, vec.Y, vec.Z);
                // pzCenterPos is the panel-zone centre: the reference point moved by MostColmPos
                // in all three directions. It later becomes CenterPos and the ThroughDia top
                // point.
                if (RvGeom.RvGeomFuncs.CompareDouble(itemDia.MostColmPos.X, 0) != 0)
                {
                    pzCenterPos = RvGeom.RvGeomFuncs.GetMovePoint(pzCenterPos, colmXVec, itemDia.MostColmPos.X);
                }
                if (RvGeom.RvGeomFuncs.CompareDouble(itemDia.MostColmPos.Y, 0) != 0)
                {
                    pzCenterPos = RvGeom.RvGeomFuncs.GetMovePoint(pzCenterPos, colmYVec, itemDia.MostColmPos.Y);
                }
                if (RvGeom.RvGeomFuncs.CompareDouble(itemDia.MostColmPos.Z, 0) != 0)
                {
                    pzCenterPos = RvGeom.RvGeomFuncs.GetMovePoint(pzCenterPos, colmVec, itemDia.MostColmPos.Z);
                }
                var projVec = new XYZ();
                XYZ cutDiaFltPos;
                var offsetLevel = diaElev;
                // When the column-axis line through diaPos meets the diaphragm plane (through
                // topPzPos, normal MenVec), OffsetLevel becomes the distance to that hit point. It
                // is negative when the hit lies in the column's +Z direction, because
                // CreateDiaphragmDS moves points down the column by this value.
                if (RvGeom.RvGeomFuncs.GetPlanePointProject(topPzPos, itemDia.MenVec, diaPos, colmMat.BasisZ, ref projVec))
                {
                    //柱の位置調整に伴うパネルゾーン位置調整
                    offsetLevel = diaPos.DistanceTo(projVec);
                    var vec3 = RvGeom.RvGeomFuncs.GetNormalVector(diaPos, projVec);
                    if (RvGeom.RvGeomFuncs.CompareDouble(colmMat.BasisZ.DotProduct(vec3), 0) > 0)
                    {
                        offsetLevel *= -1;
                    }
                }
                var xVec = new XYZ(colmMat.BasisX.X, colmMat.BasisX.Y, colmMat.BasisX.Z);
                double dColSlopeWidth = 0;
                double dColSlopeHeight = 0;
                // Gets the column edge slopes against the diaphragm normal, later used to place a
                // plate on a sloped end face.
                steelColm.GetEdgeSlopeRadian(itemDia.MenVec, ref dColSlopeWidth, ref dColSlopeHeight);
                string instName = string.Empty;
                var dicParamValue = new Dictionary<string, RvCommon.RvCommonFuncs.ParamValue>();
                // The parameter set that identifies the plate type. instName receives the family
                // name that goes with this diaphragm kind.
                dicParamValue = SteelPlate.GetFamilyParamValue(out instName, kind, itemDia.Thick, itemDia.Width
                    , itemDia.Height, (int)itemDia.CutType, itemDia.CutLen, 0, 0);
                famDia.SetCompareInfo(dicParamValue, itemDia.Material, itemDia.IsRound);
                famDia.FamilyInfo.FamilyName = instName;
                var compObj = famDia.FamilyInfo;
                // Looks for an existing type with equal parameters, material and roundness, first
                // among diaphragms of this panel zone and then in other panel zones. A hit means
                // no new type is made and the naming counter does not move.
                if (!GetEqualDiaFamilyType(ListFamSymbolInfo, rvListDia, itemDia.IsRound, ref compObj))
                {
                    //プレフィックスの取得
                    var batchTypeName = string.Empty; ;
                    // The type name is reserved before creation, and the counter is advanced only
                    // after creation succeeds. A failure returns false and leaves the counter
                    // unchanged.
                    NameMgr.GetTypeName(SteelSystemCommon.ParamKey.NAMING_DIA, ref batchTypeName);
                    if (isDirectShape)
                    {
                        // In DirectShape mode a null library skips type creation, yet the name is
                        // still counted up and assigned as FamilyType.
                        if (RvShapeLibrary != null)
                        {
                            SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderPz, "ファミリ情報取得---ダイヤ1枚タイプ生成開始(DsType)");
                            RvCommon.RvPolygon.VertexType vType = RvCommon.RvPolygon.VertexType.POINT;
                            if (itemDia.CutType == CutKind.SCALLOP) { vType = RvCommon.RvPolygon.VertexType.SCALLOP; }
                            else if (itemDia.CutType == CutKind.SLOPE) { vType = RvCommon.RvPolygon.VertexType.CUT; }
                            if(itemDia.IsRound == true)
                            {
                                // Round plates get a round library type sized by width and
                                // thickness, while rectangles also carry height and the corner
                                // cut.
                                famDia.FamilyInfo.DsType = RvShapeLibrary.AddPlateRoundType(itemDia.Width, itemDia.Thick, 2, batchTypeName, itemDia.Material, null, RvCommon.RvDirectShapeLibrary.DS_CATEGORY);
                            }
                            else
                            {
                                famDia.FamilyInfo.DsType = RvShapeLibrary.AddPlateRectangleType(itemDia.Width, itemDia.Height, itemDia.Thick, 2, batchTypeName, itemDia.Material, vType, itemDia.CutLen, null, RvCommon.RvDirectShapeLibrary.DS_CATEGORY);
                            }
                            
                            // A library that cannot create the type aborts the whole diaphragm
                            // step, which CreateFamilyInfo logs as IMP_PZ_ERR12.
                            if (famDia.FamilyInfo.DsType == null)
                            {
                                return false;
                            }
                            famDia.FamilyInfo.DsParam = RvCommon.RvDirectShape.GetSharedParamValuePlateRect(itemDia.Thick, itemDia.Width, itemDia.Height
                                , SteelCommonFuncs.GetSteelMaterial(rvtDoc, itemDia.Material), itemDia.Material);
                            SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderPz, "ファミリ情報取得---ダイヤ1枚タイプ生成終了(DsType)");
                        }
                    }
                    else
                    {
                        SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderPz, "ファミリ情報取得---ダイヤ1枚タイプ生成開始");
                        //ファミリシンボルの作成
                        famDia.FamilyInfo.FamilySymbol = SymbolMgr.GetFamilySymbol(instName, batchTypeName, famDia.FamilyInfo.FamilyParam);
                        if (famDia.FamilyInfo.FamilySymbol == null)
                        {
                            return false;
                        }
                        SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderPz, "ファミリ情報取得---ダイヤ1枚タイプ生成終了");
                    }
                    //名前のカウントアップ
                    NameMgr.CountUp(SteelSystemCommon.ParamKey.NAMING_DIA);
                    famDia.FamilyInfo.FamilyType = batchTypeName;
                }
                else
                {
                    // On reuse, compObj already carries the matched type name, symbol and
                    // DirectShape data copied by the GetEqual helpers.
                    famDia.FamilyInfo = compObj;
                }
                //プロパティ設定
                famDia.Pos   = RvGeom.RvGeomFuncs.MmToFeet(diaPos);
                // Positions are stored in feet, converted back from the mm values used for the
                // arithmetic above.
                var pos2 = RvGeom.RvGeomFuncs.MmToFeet(pzCenterPos);
                famDia.CenterPos = pos2;
                // Every diaphragm is oriented by the column's local X.
                famDia.Vec = xVec.Normalize();
                famDia.OffsetLevel = offsetLevel;
                famDia.SlopeHeight = dColSlopeHeight;
                famDia.SlopeWidth = dColSlopeWidth;

                //IFamilyDataのついでに必用な情報を取得しておく
                var cutFltPos = famDia.CenterPos;
                // The ThroughDia top point is the panel-zone centre. The bottom point is that
                // centre moved Thick against MenVec, then brought back along the column axis onto
                // a plane parallel to the plate, so a flat 25 mm plate on a vertical column gets a
                // bottom point 25 mm straight below.
                cutDiaFltPos = new XYZ();
                var flangePos = RvGeom.RvGeomFuncs.GetMovePoint(cutFltPos, itemDia.MenVec.Negate(), RvGeom.RvGeomFuncs.MmToFeet(itemDia.Thick));
                if (!RvGeom.RvGeomFuncs.GetPlanePointProject(flangePos, itemDia.MenVec, cutFltPos, colmMat.BasisZ, ref cutDiaFltPos))
                {
                    cutDiaFltPos = flangePos;
                }
                // Finds the plate's in-plane X: the centre moved 10 units along column X and
                // projected along the column axis onto the diaphragm plane. The direction from
                // centre to that point is flipped if it opposes column X, so on a sloped diaphragm
                // X tilts with the plate.
                var centerPos = RvGeom.RvGeomFuncs.GetMovePoint(cutFltPos, colmMat.BasisX, 10);
                var projPos = new XYZ();
                if (!RvGeom.RvGeomFuncs.GetPlanePointProject(cutFltPos, itemDia.MenVec, centerPos, colmMat.BasisZ, ref projPos))
                {
                    projPos = centerPos;
                }
                var vec4 = RvGeom.RvGeomFuncs.GetNormalVector(cutFltPos, projPos);
                if (RvGeom.RvGeomFuncs.CompareDouble(colmMat.BasisX.DotProduct(vec4), 0) < 0)
                {
                    vec4 = RvGeom.RvGeomFuncs.GetNormalVector(projPos, cutFltPos);
                }
                // PlateInstance stays null until CreateDiaphragm or CreateDiaphragmDS places the
                // plate. The twelve corner points start at zero and are filled below.
                famDia.PosInfo = new ThroughDia(itemDia, null, cutFltPos, cutDiaFltPos, vec4);
                //'//リストへの登録
                rvListDia.Add(famDia);
            }
            famSymbolInfo.ListDia = rvListDia;
            //'//タイコのテーパー生成位置の判定
            DiaInfo diaInfoBot = null;
            DiaInfo diaInfoTop = null;

            // Picks the two through diaphragms that bound the tapered section, in DiaList order.
            // For BOTTOM, the first and second THROUGH entries are taken. For ALL with a PL taiko,
            // the first stays bottom and top moves to each later THROUGH. With THROUGH entries at
            // 0, 2 and 3, BOTTOM gives 0 and 2, while ALL/PL gives 0 and 3.
            if (pzInfo.TaikoInfo.Taper == TaperKind.BOTTOM
                || (pzInfo.TaikoInfo.Kind == TaikoKind.PL && pzInfo.TaikoInfo.Taper == TaperKind.ALL))
            {
                for (int i = 0; i < pzInfo.DiaList.Count(); i++)
                {
                    var diaInfo = pzInfo.DiaList[i];
                    if (diaInfo.Kind == DiaKind.THROUGH)
                    {
                        if(pzInfo.TaikoInfo.Taper == TaperKind.BOTTOM)
                        {
                            if (diaInfoBot != null && diaInfoTop == null)
                            {
                                diaInfoTop = diaInfo;
                            }
                        }
                        else
                        {
                            if (diaInfoBot != null)
                            {
                                diaInfoTop = diaInfo;
                            }
                        }
                        if (diaInfoBot == null)
                        {
                            diaInfoBot = diaInfo;
                        }
                        if(pzInfo.TaikoInfo.Taper == TaperKind.BOTTOM && diaInfoBot != null && diaInfoTop != null)
                        {
                            break;
                        }
                    }
                }
            }
            else if(pzInfo.TaikoInfo.Taper == TaperKind.TOP)
            {
                // TOP scans from the end: the last THROUGH entry is top and the one before it is
                // bottom. With THROUGH entries at 0, 2 and 3 that gives top 3 and bottom 2.
                for(int i = (pzInfo.DiaList.Count() - 1); i >= 0; i--)
                {
                    var diaInfo = pzInfo.DiaList[i];
                    if (diaInfo.Kind == DiaKind.THROUGH)
                    {
                        if(diaInfoTop != null && diaInfoBot == null)
                        {
                            diaInfoBot = diaInfo;
                        }
                        if(diaInfoTop == null)
                        {
                            diaInfoTop = diaInfo;
                        }
                        if (diaInfoBot != null && diaInfoTop != null)
                        {
                            break;
                        }
                    }
                }
            }
            // A half-found pair is cleared, so only a complete pair can drive the taper steps. A
            // single through diaphragm therefore gets no taper.
            if(diaInfoBot == null && diaInfoTop != null)
            {
                diaInfoTop = null;
            }
            if(diaInfoBot != null && diaInfoTop == null)
            {
                diaInfoBot = null;
            }
            //'//タイコのテーパー生成対象判定
            //'//終点部検索(フランジ有り時の処理)
            bool bTaikoFlngExist = false;
            // A PL taiko with a non-zero TaperFlnThick is treated as having flanges, which selects
            // the larger point layout below.
            if (pzInfo.TaikoInfo.Kind == TaikoKind.PL
                && !RvGeom.RvGeomFuncs.IsZero(pzInfo.TaikoInfo.TaperFlnThick))
            {
                bTaikoFlngExist = true;
            }
            //'//PZPL_SET数を取得(フランジ有り場合は処理を変えるので追加)
            int pzPlNum = 0;
            // Sets the number of corner points stored per diaphragm: MAX_PZPL_SETNUM for RBOX,
            // BBOX and PL, and MAX_PZ_HTAP_PL_SETNUM for BH or a flanged PL. H and PIPE keep 0, so
            // no corner points are computed and the second pass below stops at once.
            if (pzInfo.TaikoInfo.Kind == TaikoKind.RBOX
                || pzInfo.TaikoInfo.Kind == TaikoKind.BBOX
                || pzInfo.TaikoInfo.Kind == TaikoKind.PL)
            {
                pzPlNum = SteelDefine.MAX_PZPL_SETNUM;//'4
            }
            if (pzInfo.TaikoInfo.Kind == TaikoKind.BH || bTaikoFlngExist == true)
            {
                pzPlNum = SteelDefine.MAX_PZ_HTAP_PL_SETNUM;//'6
            }
            //'//PZPLの形状情報を取得
            XYZ plPos;
            var plProjPos = new XYZ();
            ThroughDia diaInfoPos = null;
            ThroughDia diaInfoKz = null;
            // taiTrans starts as a copy of the column transform and is swapped for the upper
            // column's transform when the top taper diaphragm is handled.
            var taiTrans = new Autodesk.Revit.DB.Transform(colmMat);
            // addKzIdx and addKzIdx2 record the ListDia indexes of the bottom and top taper
            // diaphragms. isCull and isCullenRotate record how the upper column is turned, so the
            // second pass can repeat the same swap.
            int addKzIdx = -1;
            int addKzIdx2 = -1;
            bool isCull = false;
            bool isCullenRotate = false;
            for (int iF = 0; iF < famSymbolInfo.ListDia.Count(); iF++)
            {
                double dWidth = 0;
                double dHeight = 0;
                // The bottom taper diaphragm gets corners from the taiko Width and Height in
                // column axes.
                if (famSymbolInfo.ListDia[iF].PosInfo.DiaInfo == diaInfoBot)
                {
                    diaInfoKz = famSymbolInfo.ListDia[iF].PosInfo;
                    dWidth = pzInfo.TaikoInfo.Width;
                    dHeight = pzInfo.TaikoInfo.Height;
                    addKzIdx = iF;
                }
                else if (famSymbolInfo.ListDia[iF].PosInfo.DiaInfo == diaInfoTop)
                {
                    diaInfoPos = famSymbolInfo.ListDia[iF].PosInfo;
                    dWidth = pzInfo.TaikoInfo.TaperWidth;
                    dHeight = pzInfo.TaikoInfo.TaperHeight;
                    addKzIdx2 = iF;
                    // The top taper diaphragm uses the upper column's axes when there is an upper
                    // column, and taper sizes in place of the base sizes.
                    if (steelColmUp != null && steelColmUp.GetTransform() != null)
                    {
                        taiTrans = new Autodesk.Revit.DB.Transform(steelColmUp.GetTransform());
                    }
                    // angle is the cosine between column X and the upper column's Y. It is near 0
                    // when both columns face the same way and near ±1 after a quarter turn.
                    var angle = colmMat.BasisX.DotProduct(taiTrans.BasisY);
                    // 上層柱の方向を判定
                    if (RvGeom.RvGeomFuncs.CompareDouble(colmMat.BasisX.DotProduct(taiTrans.BasisX), Math.PI / -4) < 0)
                    {
                        dWidth *= -1;
                        dHeight *= -1;
                        isCullenRotate = true;
                    }
                    else if (RvGeom.RvGeomFuncs.CompareDouble(Math.Abs(angle), Math.PI / 4) > 0)
                    {
                        dWidth = pzInfo.TaikoInfo.TaperHeight;
                        dHeight = -pzInfo.TaikoInfo.TaperWidth;
                        isCull = true;
                        if (RvGeom.RvGeomFuncs.CompareDouble(angle, 0) < 0)
                        {
                            dWidth = -pzInfo.TaikoInfo.TaperHeight;
                            dHeight = pzInfo.TaikoInfo.TaperWidth;
                            isCullenRotate = true;
                        }
                    }
                }
                else {
                    continue;
                }
                // Corner index scheme shared with GetPzPlPos: 0 is (+X,+Y), 1 is (+X,−Y), 2 is
                // (−X,−Y), 3 is (−X,+Y), 4 is the +Y side centre and 5 the −Y side centre. Each is
                // offset by half a size from DiaTopPos, so Width 400 and Height 300 put corner 0
                // at +200 X and +150 Y. Negative sizes flip these sides.
                for (int i = 0; i < pzPlNum; i++)
                {
                    if (i == 0 || i == 1)
                    {
                        //'//X方向位置
                        plPos = RvGeom.RvGeomFuncs.GetMovePoint(famSymbolInfo.ListDia[iF].PosInfo.DiaTopPos, taiTrans.BasisX, RvGeom.RvGeomFuncs.MmToFeet(dWidth / 2));
                    }
                    else if (i == 2 || i == 3)
                    {
                        //'//X方向位置
                        plPos = RvGeom.RvGeomFuncs.GetMovePoint(famSymbolInfo.ListDia[iF].PosInfo.DiaTopPos, taiTrans.BasisX.Negate(), RvGeom.RvGeomFuncs.MmToFeet(dWidth / 2));
                    }
                    else
                    {
                        //'//Y方向位置
                        plPos = RvGeom.RvGeomFuncs.GetMovePoint(famSymbolInfo.ListDia[iF].PosInfo.DiaTopPos, taiTrans.BasisY, RvGeom.RvGeomFuncs.MmToFeet(dHeight / 2));
                    }
                    if (i == 0 || i == 3)
                    {
                        plPos = RvGeom.RvGeomFuncs.GetMovePoint(plPos, taiTrans.BasisY, RvGeom.RvGeomFuncs.MmToFeet(dHeight / 2));
                    }
                    else if (i == 1 || i == 2)
                    {
                        plPos = RvGeom.RvGeomFuncs.GetMovePoint(plPos, taiTrans.BasisY.Negate(), RvGeom.RvGeomFuncs.MmToFeet(dHeight / 2));
                    }
                    else if (i == 5)
                    {
                        //center位置
                        plPos = RvGeom.RvGeomFuncs.GetMovePoint(famSymbolInfo.ListDia[iF].PosInfo.DiaTopPos, taiTrans.BasisY.Negate(), RvGeom.RvGeomFuncs.MmToFeet(dHeight / 2));
                    }
                    // Each corner is carried along taiTrans Z onto the diaphragm's top plane and
                    // stored as a top point, then onto the bottom plane and stored as a bottom
                    // point. A failed projection stores the unprojected corner.
                    if (!RvGeom.RvGeomFuncs.GetPlanePointProject(famSymbolInfo.ListDia[iF].PosInfo.DiaTopPos, famSymbolInfo.ListDia[iF].PosInfo.DiaInfo.MenVec, plPos, taiTrans.BasisZ, ref plProjPos))
                    {
                        plProjPos = plPos;
                    }
                    famSymbolInfo.ListDia[iF].PosInfo.SetPzPlPos(plProjPos, i);
                    if (!RvGeom.RvGeomFuncs.GetPlanePointProject(famSymbolInfo.ListDia[iF].PosInfo.DiaBotPos, famSymbolInfo.ListDia[iF].PosInfo.DiaInfo.MenVec, plPos, taiTrans.BasisZ, ref plProjPos))
                    {
                        plProjPos = plPos;
                    }
                    famSymbolInfo.ListDia[iF].PosInfo.SetPzPlPos(plProjPos, i, false);
                }
                // Debug trace of the four box corners in mm for each taper diaphragm.
                plProjPos = RvGeom.RvGeomFuncs.FeetToMm(famSymbolInfo.ListDia[iF].PosInfo.GetPzPlPos(0));
                SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderPz, string.Format("DIA[{3}]---PL位置 右上[{0},{1},{2}]", plProjPos.X.ToString("f3"), plProjPos.Y.ToString("f3"), plProjPos.Z.ToString("f3"), iF));
                plProjPos = RvGeom.RvGeomFuncs.FeetToMm(famSymbolInfo.ListDia[iF].PosInfo.GetPzPlPos(1));
                SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderPz, string.Format("DIA[{3}]---PL位置 右下[{0},{1},{2}]", plProjPos.X.ToString("f3"), plProjPos.Y.ToString("f3"), plProjPos.Z.ToString("f3"), iF));
                plProjPos = RvGeom.RvGeomFuncs.FeetToMm(famSymbolInfo.ListDia[iF].PosInfo.GetPzPlPos(2));
                SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderPz, string.Format("DIA[{3}]---PL位置 左下[{0},{1},{2}]", plProjPos.X.ToString("f3"), plProjPos.Y.ToString("f3"), plProjPos.Z.ToString("f3"), iF));
                plProjPos = RvGeom.RvGeomFuncs.FeetToMm(famSymbolInfo.ListDia[iF].PosInfo.GetPzPlPos(3));
                SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderPz, string.Format("DIA[{3}]---PL位置 左上[{0},{1},{2}]", plProjPos.X.ToString("f3"), plProjPos.Y.ToString("f3"), plProjPos.Z.ToString("f3"), iF));
            }
            //'//ベース柱ラチス材・スチフナ材相殺削り情報取得
            taiTrans = new Autodesk.Revit.DB.Transform(colmMat);
            // Second pass for every other diaphragm. Those up to the top taper diaphragm get the
            // base Width and Height, and those after it (iF > addKzIdx2) get taper sizes turned
            // the same way as the top one. Once taiTrans switches to the upper column it stays
            // switched for all later entries.
            for (int iF = 0; iF < famSymbolInfo.ListDia.Count(); iF++)
            {
                //サイズの決定
                if (pzPlNum <= 0) { break; }
                // The two taper diaphragms were finished in the first pass and keep their corners.
                if (famSymbolInfo.ListDia[iF].PosInfo != diaInfoKz && famSymbolInfo.ListDia[iF].PosInfo != diaInfoPos)
                {
                    var dWidth = pzInfo.TaikoInfo.Width;
                    var dHeight = pzInfo.TaikoInfo.Height;
                    if (addKzIdx2 >= 0 && iF > addKzIdx2)
                    {
                        dWidth = pzInfo.TaikoInfo.TaperWidth;
                        dHeight = pzInfo.TaikoInfo.TaperHeight;
                        if (isCull == true)
                        {
                            dWidth = pzInfo.TaikoInfo.TaperHeight;
                            dHeight = -pzInfo.TaikoInfo.TaperWidth;
                            if (isCullenRotate == true)
                            {
                                dWidth = -pzInfo.TaikoInfo.TaperHeight;
                                dHeight = pzInfo.TaikoInfo.TaperWidth;
                            }
                        }
                        else if (isCullenRotate == true)
                        {
                            dWidth *= -1;
                            dHeight *= -1;
                        }
                        if (steelColmUp != null && steelColmUp.GetTransform() != null)
                        {
                            taiTrans = new Autodesk.Revit.DB.Transform(steelColmUp.GetTransform());
                        }
                    }
                    for (int i = 0; i < pzPlNum; i++)
                    {
                        if (i == 0 || i == 1)
                        {
                            plPos = RvGeom.RvGeomFuncs.GetMovePoint(famSymbolInfo.ListDia[iF].PosInfo.DiaTopPos, taiTrans.BasisX, RvGeom.RvGeomFuncs.MmToFeet(dWidth / 2));
                        }
                        else if (i == 2 || i == 3)
                        {
                            plPos = RvGeom.RvGeomFuncs.GetMovePoint(famSymbolInfo.ListDia[iF].PosInfo.DiaTopPos, taiTrans.BasisX, RvGeom.RvGeomFuncs.MmToFeet(-dWidth / 2));
                        }
                        else
                        {
                            plPos = RvGeom.RvGeomFuncs.GetMovePoint(famSymbolInfo.ListDia[iF].PosInfo.DiaTopPos, taiTrans.BasisY, RvGeom.RvGeomFuncs.MmToFeet(dHeight / 2));
                        }
                        if (i == 0 || i == 3)
                        {
                            plPos = RvGeom.RvGeomFuncs.GetMovePoint(plPos, taiTrans.BasisY, RvGeom.RvGeomFuncs.MmToFeet(dHeight / 2));
                        }
                        else if (i == 1 || i == 2)
                        {
                            plPos = RvGeom.RvGeomFuncs.GetMovePoint(plPos, taiTrans.BasisY, RvGeom.RvGeomFuncs.MmToFeet(-dHeight / 2));
                        }
                        else if (i == 5)
                        {
                            //center位置
                            plPos = RvGeom.RvGeomFuncs.GetMovePoint(famSymbolInfo.ListDia[iF].PosInfo.DiaTopPos, taiTrans.BasisY.Negate(), RvGeom.RvGeomFuncs.MmToFeet(dHeight / 2));
                        }
                        if (!RvGeom.RvGeomFuncs.GetPlanePointProject(famSymbolInfo.ListDia[iF].PosInfo.DiaTopPos, famSymbolInfo.ListDia[iF].PosInfo.DiaInfo.MenVec, plPos, taiTrans.BasisZ, ref plProjPos))
                        {
                            plProjPos = plPos;
                        }
                        famSymbolInfo.ListDia[iF].PosInfo.SetPzPlPos(plProjPos, i);
                        if (!RvGeom.RvGeomFuncs.GetPlanePointProject(famSymbolInfo.ListDia[iF].PosInfo.DiaBotPos, famSymbolInfo.ListDia[iF].PosInfo.DiaInfo.MenVec, plPos, taiTrans.BasisZ, ref plProjPos))
                        {
                            plProjPos = plPos;
                        }
                        famSymbolInfo.ListDia[iF].PosInfo.SetPzPlPos(plProjPos, i, false);
                    }
                    plProjPos = RvGeom.RvGeomFuncs.FeetToMm(famSymbolInfo.ListDia[iF].PosInfo.GetPzPlPos(0));
                    SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderPz, string.Format("DIA[{3}]---PL位置 右上[{0},{1},{2}]", plProjPos.X.ToString("f3"), plProjPos.Y.ToString("f3"), plProjPos.Z.ToString("f3"), iF));
                    plProjPos = RvGeom.RvGeomFuncs.FeetToMm(famSymbolInfo.ListDia[iF].PosInfo.GetPzPlPos(1));
                    SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderPz, string.Format("DIA[{3}]---PL位置 右下[{0},{1},{2}]", plProjPos.X.ToString("f3"), plProjPos.Y.ToString("f3"), plProjPos.Z.ToString("f3"), iF));
                    plProjPos = RvGeom.RvGeomFuncs.FeetToMm(famSymbolInfo.ListDia[iF].PosInfo.GetPzPlPos(2));
                    SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderPz, string.Format("DIA[{3}]---PL位置 左下[{0},{1},{2}]", plProjPos.X.ToString("f3"), plProjPos.Y.ToString("f3"), plProjPos.Z.ToString("f3"), iF));
                    plProjPos = RvGeom.RvGeomFuncs.FeetToMm(famSymbolInfo.ListDia[iF].PosInfo.GetPzPlPos(3));
                    SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderPz, string.Format("DIA[{3}]---PL位置 左上[{0},{1},{2}]", plProjPos.X.ToString("f3"), plProjPos.Y.ToString("f3"), plProjPos.Z.ToString("f3"), iF));
                    // Diaphragms lying between the taper pair by ListDia index are THROUGH plates
                    // inside the sloped section. Each corner is moved to where the line from the
                    // bottom taper diaphragm's corner toward the top taper diaphragm's matching
                    // bottom corner crosses this diaphragm's top and bottom planes. Where that
                    // fails, the level-section corner from above stays.
                    if (diaInfoKz != null && diaInfoPos != null
                        && famSymbolInfo.ListDia[iF].PosInfo.DiaInfo.Kind == DiaKind.THROUGH
                        && iF >= addKzIdx
                        && iF <= addKzIdx2)
                    {
                        for (int i = 0; i < pzPlNum; i++)
                        {
                            var plVec = RvGeom.RvGeomFuncs.GetNormalVector(diaInfoKz.GetPzPlPos(i), diaInfoPos.GetPzPlPos(i, false));
                            plPos = diaInfoKz.GetPzPlPos(i);
                            if (RvGeom.RvGeomFuncs.GetPlanePointProject(famSymbolInfo.ListDia[iF].PosInfo.DiaTopPos, famSymbolInfo.ListDia[iF].PosInfo.DiaInfo.MenVec, plPos, plVec, ref plProjPos))
                            {
                                famSymbolInfo.ListDia[iF].PosInfo.SetPzPlPos(plProjPos, i);
                            }
                            if (RvGeom.RvGeomFuncs.GetPlanePointProject(famSymbolInfo.ListDia[iF].PosInfo.DiaBotPos, famSymbolInfo.ListDia[iF].PosInfo.DiaInfo.MenVec, plPos, plVec, ref plProjPos))
                            {
                                famSymbolInfo.ListDia[iF].PosInfo.SetPzPlPos(plProjPos, i, false);
                            }
                        }
                        plProjPos = RvGeom.RvGeomFuncs.FeetToMm(famSymbolInfo.ListDia[iF].PosInfo.GetPzPlPos(0));
                        SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderPz, string.Format("DIA[{3}]---絞り位置 右上[{0},{1},{2}]", plProjPos.X.ToString("f3"), plProjPos.Y.ToString("f3"), plProjPos.Z.ToString("f3"), iF));
                        plProjPos = RvGeom.RvGeomFuncs.FeetToMm(famSymbolInfo.ListDia[iF].PosInfo.GetPzPlPos(1));
                        SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderPz, string.Format("DIA[{3}]---絞り位置 右下[{0},{1},{2}]", plProjPos.X.ToString("f3"), plProjPos.Y.ToString("f3"), plProjPos.Z.ToString("f3"), iF));
                        plProjPos = RvGeom.RvGeomFuncs.FeetToMm(famSymbolInfo.ListDia[iF].PosInfo.GetPzPlPos(2));
                        SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderPz, string.Format("DIA[{3}]---絞り位置 左下[{0},{1},{2}]", plProjPos.X.ToString("f3"), plProjPos.Y.ToString("f3"), plProjPos.Z.ToString("f3"), iF));
                        plProjPos = RvGeom.RvGeomFuncs.FeetToMm(famSymbolInfo.ListDia[iF].PosInfo.GetPzPlPos(3));
                        SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderPz, string.Format("DIA[{3}]---絞り位置 左上[{0},{1},{2}]", plProjPos.X.ToString("f3"), plProjPos.Y.ToString("f3"), plProjPos.Z.ToString("f3"), iF));
                    }
                }
            }

            // Success here means every diaphragm type was found or created. The corner points feed
            // CreateTaikoPlInfo, which edits them further.
            return true;
        }

        /// <summary>
        /// タイコ情報取得
        /// </summary>
        /// <param name="rvtDoc"></param>
        /// <param name="SymbolMgr"></param>
        /// <param name="NameMgr"></param>
        /// <param name="steelColm"></param>
        /// <param name="pzInfo"></param>
        /// <param name="colmMat"></param>
        /// <param name="topPos"></param>
        /// <param name="ListFamSymbolInfo"></param>
        /// <param name="famSymbolInfo"></param>
        /// <param name="isDirectShape"></param>
        /// <param name="RvShapeLibrary"></param>
        /// <returns></returns>
        bool CreateTaikoInfo(Document rvtDoc, RvSteel.RvSteelSymbolManager SymbolMgr, SteelNaming NameMgr, SteelColm steelColm
            , PanelZoneInfo pzInfo, Autodesk.Revit.DB.Transform  colmMat, XYZ topPos, List<FamilySymbolInfo> ListFamSymbolInfo, ref FamilySymbolInfo famSymbolInfo
            , bool isDirectShape = false, RvCommon.RvDirectShapeLibrary RvShapeLibrary = null)
        {
            // taikoList and pzplList are built locally and copied into famSymbolInfo only at the
            // end, so a failure partway leaves the previous lists in place.
            List<FamilySymbolInfo.FamPz> taikoList = new List<FamilySymbolInfo.FamPz>();
            List<FamilySymbolInfo.FamPzPl> pzplList = new List<FamilySymbolInfo.FamPzPl>();
            // pzPlSetNum ends as the set size from the last CreateTaikoPlInfo call, and stays 0
            // when every gap becomes a taiko.
            int pzPlSetNum = 0;
            //'//角度
            var vec = new XYZ(colmMat.BasisX.X, colmMat.BasisX.Y, colmMat.BasisX.Z);
            //'//タイコのパラメータをセットする
            if (pzInfo.TaikoInfo.Kind == TaikoKind.NONE)
            {
                return true;
            }
            // The column rotation is needed by GetTaikoEdgeSlopeRadian when end slopes are
            // computed.
            var colmRotate = steelColm.GetRotate();

            //生成位置の決定(下位から探していくように変更)
            ThroughDia diaInfoTop = null;
            // Scans ListDia from the end and stops at the second THROUGH entry, so diaInfoTop
            // becomes the second-to-last through diaphragm, or the only one if there is just one.
            // THROUGH at 0, 2 and 3 gives index 2.
            for (int i = (famSymbolInfo.ListDia.Count() - 1); i >= 0; i--)
            {
                if (famSymbolInfo.ListDia[i].PosInfo.DiaInfo.Kind == DiaKind.THROUGH)
                {
                    if (diaInfoTop != null)
                    {
                        diaInfoTop = famSymbolInfo.ListDia[i].PosInfo;
                        break;
                    }
                    diaInfoTop = famSymbolInfo.ListDia[i].PosInfo;
                }
            }

            // Taikos use the base section unless the taper is BOTTOM. In that case the non-plate
            // taikos above the bottom gap take the taper section.
            double dWidth = pzInfo.TaikoInfo.Width;
            double dHeight = pzInfo.TaikoInfo.Height;
            if (pzInfo.TaikoInfo.Taper == TaperKind.BOTTOM)
            {
                dWidth = pzInfo.TaikoInfo.TaperWidth;
                dHeight = pzInfo.TaikoInfo.TaperHeight;
            }

            // Each through diaphragm is a lower end, and the upper end is the next THROUGH entry,
            // skipping inner ones. The first lower end with nothing above stops the loop.
            for (int i = 0; i < famSymbolInfo.ListDia.Count() - 1; i++)
            {
                var diapInfoBtm = famSymbolInfo.ListDia[i].PosInfo;
                if (diapInfoBtm.DiaInfo.Kind == DiaKind.THROUGH)
                {
                    ThroughDia diaInfoTop2 = null;
                    for(int i2 = (i + 1); i2 < famSymbolInfo.ListDia.Count(); i2++)
                    {
                        if (famSymbolInfo.ListDia[i2].PosInfo.DiaInfo.Kind == DiaKind.THROUGH)
                        {
                            diaInfoTop2 = famSymbolInfo.ListDia[i2].PosInfo;
                            break;
                        }
                    }
                    if(diaInfoTop2 == null) { break; }

                    // 長さの取得
                    double dLength = diaInfoTop2.DiaBotPos.DistanceTo(diapInfoBtm.DiaTopPos);
                    // タイコ種類毎にパラメータをセット
                    SteelDefine.FamilyKind enKind = SteelDefine.FamilyKind.PzBox;
                    // RBOX keeps PzBox, H and PIPE get their own kinds, and BH, BBOX and PL become
                    // PzPl, so their gaps are built from plates.
                    if (pzInfo.TaikoInfo.Kind == TaikoKind.H) { enKind = SteelDefine.FamilyKind.PzH; }
                    else if (pzInfo.TaikoInfo.Kind == TaikoKind.PIPE) { enKind = SteelDefine.FamilyKind.PzPipe; }
                    else if (pzInfo.TaikoInfo.Kind == TaikoKind.BH) { enKind = SteelDefine.FamilyKind.PzPl; }
                    else if (pzInfo.TaikoInfo.Kind == TaikoKind.BBOX) { enKind = SteelDefine.FamilyKind.PzPl; }
                    else if (pzInfo.TaikoInfo.Kind == TaikoKind.PL) { enKind = SteelDefine.FamilyKind.PzPl; }

                    //*ベース柱の生成部でTAPERしない時と、２段目のダイヤ位置がTOPの時は
                    //*テーパーをPLで作成する
                    if (pzInfo.TaikoInfo.Taper == TaperKind.NONE)
                    {
                        // With no taper, every gap is built from plates whatever the taiko kind.
                        enKind = SteelDefine.FamilyKind.PzPl;
                    }
                    else if ((i == 0 && pzInfo.TaikoInfo.Taper == TaperKind.BOTTOM)
                        || (pzInfo.TaikoInfo.Taper == TaperKind.TOP && diapInfoBtm == diaInfoTop))
                    {
                        // With BOTTOM taper, only the gap whose lower end is ListDia index 0 is
                        // plate-built. With TOP, only the gap starting at the second-to-last
                        // through diaphragm is. Because i is a ListDia index, BOTTOM matches only
                        // when ListDia starts with a through diaphragm.
                        enKind = SteelDefine.FamilyKind.PzPl;
                    }
                    // For plate-built gaps, a gap under 1 mm is reported with its length and
                    // height while the log is open, rather than built.
                    if (enKind == SteelDefine.FamilyKind.PzPl)
                    {
                        // 長さが小さすぎる場合はログ出力のみ
                        if (RvGeom.RvGeomFuncs.CompareDouble(RvGeom.RvGeomFuncs.FeetToMm(dLength), 1) < 0 && SteelLogOut.Instance.IsOpen())
                        {
                            var errstr = string.Format(CreateSteelDetail.Properties.Resources.IMP_PZ_ERR14,
                                steelColm.FamilyInstance.Id.ToString(), RvGeom.RvGeomFuncs.FeetToMm(dLength).ToString("f2"),
                                RvGeom.RvGeomFuncs.FeetToMm(diapInfoBtm.DiaTopPos.Z).ToString("f1"));
                            SteelCommonFuncs.LogTrace(SteelLogOut.HeaderPz, errstr);
                        }
                        else
                        {
                            List<FamilySymbolInfo.FamPzPl> setPzPlInfo = new List<FamilySymbolInfo.FamPzPl>();
                            // One plate set is built per gap, and its plates are appended in
                            // order. pzPlSetNum is overwritten by each call, and CreatePzPl uses
                            // it to group plates back into gaps.
                            bool ret = CreateTaikoPlInfo(rvtDoc, SymbolMgr, NameMgr, diapInfoBtm, diaInfoTop2, pzInfo, colmMat, ListFamSymbolInfo
                                , enKind, dLength, out setPzPlInfo, out pzPlSetNum, isDirectShape, RvShapeLibrary);
                            if (!ret)
                            {
                                // Any plate failure aborts the whole taiko step before
                                // famSymbolInfo is updated.
                                return false;
                            }
                            foreach (var itemPzPl in setPzPlInfo)
                            {
                                pzplList.Add(itemPzPl);
                            }
                        }                       
                    }
                    else
                    {
                        //'//リストに追加
                        FamilySymbolInfo.FamPz famTaiko = new FamilySymbolInfo.FamPz(enKind);
                        // 上部ダイヤのずれ量を取得
                        double dOffsetX = 0;
                        double dOffsetY = 0;
                        var projPos = new XYZ();
                        // projPos is the point where the normal line from the lower top point
                        // meets the plane through the upper bottom point parallel to the lower
                        // plate. dLength becomes the taiko height along that normal, while
                        // DirectShape mode uses the straight point-to-point distance instead.
                        if (RvGeom.RvGeomFuncs.GetPlanePointProject(diaInfoTop2.DiaBotPos, diapInfoBtm.DiaInfo.MenVec, diapInfoBtm.DiaTopPos, diapInfoBtm.DiaInfo.MenVec, ref projPos))
                        {
                            dLength = diapInfoBtm.DiaTopPos.DistanceTo(projPos);
                            if (isDirectShape)
                            {
                                dLength = diapInfoBtm.DiaTopPos.DistanceTo(diaInfoTop2.DiaBotPos);
                            }
                            var offsetPos = new XYZ();
                            // The upper diaphragm's offset from the taiko axis is split in two.
                            // Projecting along MenYVec leaves the X shift (dOffsetX) and along
                            // MenXVec the Y shift (dOffsetY), both in mm and signed by the upper
                            // plate's axes. An upper diaphragm straight above gives 0 and 0.
                            if (RvGeom.RvGeomFuncs.GetPlanePointProject(diaInfoTop2.DiaBotPos, diapInfoBtm.MenYVec, projPos, diapInfoBtm.MenYVec, ref offsetPos))
                            {
                                dOffsetX = RvGeom.RvGeomFuncs.FeetToMm(offsetPos.DistanceTo(diaInfoTop2.DiaBotPos));
                                if (RvGeom.RvGeomFuncs.CompareDouble(RvGeom.RvGeomFuncs.GetNormalVector(offsetPos, diaInfoTop2.DiaTopPos).DotProduct(diaInfoTop2.MenXVec), 0) < 0)
                                {
                                    dOffsetX *= -1;
                                }
                            }
                            if (RvGeom.RvGeomFuncs.GetPlanePointProject(diaInfoTop2.DiaBotPos, diapInfoBtm.MenXVec, projPos, diapInfoBtm.MenXVec, ref offsetPos))
                            {
                                dOffsetY = RvGeom.RvGeomFuncs.FeetToMm(offsetPos.DistanceTo(diaInfoTop2.DiaBotPos));
                                if (RvGeom.RvGeomFuncs.CompareDouble(RvGeom.RvGeomFuncs.GetNormalVector(offsetPos, diaInfoTop2.DiaTopPos).DotProduct(diaInfoTop2.MenYVec), 0) < 0)
                                {
                                    dOffsetY *= -1;
                                }
                            }
                        }
                        double dWidthRadian = 0;
                        double dHeightRadian = 0;
                        // Slope angles of the taiko end, from the lower normal, the column
                        // rotation and the upper diaphragm's normal and X axis.
                        GetTaikoEdgeSlopeRadian(diapInfoBtm.DiaInfo.MenVec, colmRotate, diaInfoTop2.DiaInfo.MenVec, diaInfoTop2.MenXVec, ref dWidthRadian, ref dHeightRadian);
                        // タイコ1個生成に必要なパラメータを取得
                        var dicParamValue = new Dictionary<string, RvCommon.RvCommonFuncs.ParamValue>();
                        var instName = string.Empty;
                        // Everything that makes a taiko type distinct goes into this parameter
                        // set: section size, thickness, length in mm, fillet, end slopes, offsets
                        // and flange thickness.
                        dicParamValue = SteelTaiko.GetFamilyParamValue(out instName, enKind, dWidth, dHeight,
                            pzInfo.TaikoInfo.Thick, RvGeom.RvGeomFuncs.FeetToMm(dLength), pzInfo.TaikoInfo.Fillet,
                            dWidthRadian, dHeightRadian, 0, 0, dOffsetX, dOffsetY, pzInfo.TaikoInfo.FlnThick, 0);
                        famTaiko.SetCompareInfo(dicParamValue, pzInfo.TaikoInfo.Material);
                        famTaiko.FamilyInfo.FamilyName = instName;
                        var compObj = famTaiko.FamilyInfo;
                        // 同一パラメータが既存ファミリになければ
                        if (!GetEqualTaikoFamilyType(ListFamSymbolInfo, taikoList, ref compObj))
                        {
                            //プレフィックスの取得
                            var batchTypeName = string.Empty; ;
                            RvCommon.RvSteelSection.SteelCode steelHCode;
                            List<double> steelHParam;
                            Dictionary<string, string> dicParam = null; ;
                            // The naming key follows the taiko kind: H and pipe have their own
                            // keys and every other non-plate kind uses the box key.
                            SteelSystemCommon.ParamKey namingKey = SteelSystemCommon.ParamKey.NAMING_PZ_BOX;
                            if (enKind == SteelDefine.FamilyKind.PzH)
                            {
                                namingKey = SteelSystemCommon.ParamKey.NAMING_PZ_H;
                            }
                            else if (enKind == SteelDefine.FamilyKind.PzPipe)
                            {
                                namingKey = SteelSystemCommon.ParamKey.NAMING_PZ_PIPE;
                            }
                            NameMgr.GetTypeName(namingKey, ref batchTypeName);
                            if (isDirectShape)
                            {
                                if (RvShapeLibrary != null)
                                {
                                    // A negative result from GetDirectShapeInfo means no steel
                                    // section could be derived, and the taiko step fails.
                                    if (SteelTaiko.GetDirectShapeInfo(rvtDoc, pzInfo.TaikoInfo.Material, compObj, out steelHCode, out steelHParam, out dicParam) < 0)
                                    {
                                        return false;
                                    }
                                    SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderPz, "ファミリ情報取得---タイコ1個タイプ生成開始(DS)");
                                    XYZ xVec = null;
                                    XYZ yVec = null;
                                    // End-cut directions are the two diaphragm normals in
                                    // column-local coordinates. A normal equal to local Z, a
                                    // square end, is passed as null.
                                    xVec = colmMat.Inverse.OfVector(diapInfoBtm.DiaInfo.MenVec);
                                    if(RvGeom.RvGeomFuncs.IsEqualXYZ(xVec, XYZ.BasisZ, RvGeom.RvGeomFuncs.AlwVec)) { xVec = null; }
                                    yVec = colmMat.Inverse.OfVector(diaInfoTop2.DiaInfo.MenVec);
                                    if (RvGeom.RvGeomFuncs.IsEqualXYZ(yVec, XYZ.BasisZ, RvGeom.RvGeomFuncs.AlwVec)) { yVec = null; }
                                    famTaiko.FamilyInfo.DsType = RvShapeLibrary.AddSteelType(steelHCode, steelHParam, RvGeom.RvGeomFuncs.FeetToMm(dLength),
                                    batchTypeName, pzInfo.TaikoInfo.Material, xVec, yVec, builtCategory: RvCommon.RvDirectShapeLibrary.DS_CATEGORY);
                                    if (famTaiko.FamilyInfo.DsType == null)
                                    {
                                        return false;
                                    }
                                    famTaiko.FamilyInfo.DsParam = dicParam;
                                    SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderPz, "ファミリ情報取得---タイコ1個タイプ生成終了(DS)");
                                }
                            }
                            else
                            {
                                SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderPz, "ファミリ情報取得---タイコ1個タイプ生成開始");
                                //ファミリシンボルの作成
                                famTaiko.FamilyInfo.FamilySymbol = SymbolMgr.GetFamilySymbol(instName, batchTypeName, famTaiko.FamilyInfo.FamilyParam);
                                // A symbol that cannot be created fails the step before the name
                                // counter moves.
                                if (famTaiko.FamilyInfo.FamilySymbol == null)
                                {
                                    return false;
                                }
                                SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderPz, "ファミリ情報取得---タイコ1個タイプ生成終了");
                            }
                            //名前のカウントアップ
                            NameMgr.CountUp(namingKey);
                            famTaiko.FamilyInfo.FamilyType = batchTypeName;
                        }
                        else
                        {
                            famTaiko.FamilyInfo = compObj;
                        }
                        //プロパティ設定
                        famTaiko.Pos = new XYZ(diapInfoBtm.DiaTopPos.X, diapInfoBtm.DiaTopPos.Y, diapInfoBtm.DiaTopPos.Z);
                        // Each taiko stands at its lower diaphragm's top point and faces the
                        // column's local X.
                        famTaiko.Vec = vec.Normalize();
                        taikoList.Add(famTaiko);
                    }                          
                }
            }
            // The lists are replaced even when empty, so a panel zone whose gaps were all skipped
            // ends with no taikos or plates.
            famSymbolInfo.ListPz = taikoList;
            famSymbolInfo.ListPzPl = pzplList;
            famSymbolInfo.PzPlSetNum = pzPlSetNum;
            return true;
        }

        /// <summary>
        /// ボックスタイコ情報取得
        /// </summary>
        /// <param name="plate"></param>
        /// <param name="plateUp"></param>
        /// <param name="pzInfo"></param>
        /// <param name="colmMat"></param>
        /// <param name="ListFamSymbolInfo"></param>
        /// <param name="enKind"></param>
        /// <param name="dLength"></param>
        /// <param name="pzPlNum"></param>
        /// <param name="isDirectShape"></param>
        /// <param name="RvShapeLibrary"></param>
        /// <returns></returns>
        bool CreateTaikoPlInfo(Document rvtDoc, RvSteel.RvSteelSymbolManager SymbolMgr, SteelNaming NameMgr, ThroughDia plate, ThroughDia plateUp
            , PanelZoneInfo pzInfo, Autodesk.Revit.DB.Transform  colmMat, List<FamilySymbolInfo> ListFamSymbolInfo, SteelDefine.FamilyKind enKind, double dLength
            , out List<FamilySymbolInfo.FamPzPl> ListPzPl, out int pzPlNum
            , bool isDirectShape = false, RvCommon.RvDirectShapeLibrary RvShapeLibrary = null)
        {
            //'//パネルゾーン位置×4か所
            //'//パネルゾーン厚さ
            //'ファミリP/L追加設置
            bool bTaikoFlngExist = false;
            // A box uses MAX_PZPL_SETNUM side plates. BH and flanged PL use MAX_PZ_TAP_PL_SETNUM
            // plates laid around a centre line.
            pzPlNum = SteelDefine.MAX_PZPL_SETNUM;//'4
            if (pzInfo.TaikoInfo.Kind == TaikoKind.BH)
            {
                pzPlNum = SteelDefine.MAX_PZ_TAP_PL_SETNUM;//'3
            }
            if (pzInfo.TaikoInfo.Kind == TaikoKind.PL && !RvGeom.RvGeomFuncs.IsZero(pzInfo.TaikoInfo.TaperFlnThick))
            {
                pzPlNum = SteelDefine.MAX_PZ_TAP_PL_SETNUM;//'3
                bTaikoFlngExist = true;
            }
            // The default thickness is TaperThick. When pzPlNum is 3, plates 0 and 1 take the
            // flange thickness (TaperFlnThick when flanged, else FlnThick), and plate 2 switches
            // back below.
            double dPzThick = pzInfo.TaikoInfo.TaperThick;
            if (pzPlNum == 3)
            {
                if (bTaikoFlngExist)
                {
                    dPzThick = pzInfo.TaikoInfo.TaperFlnThick;
                }
                else
                {
                    dPzThick = pzInfo.TaikoInfo.FlnThick;
                }
            }
            ListPzPl = new List<FamilySymbolInfo.FamPzPl>();

            var pos = new XYZ();
            for (int nP = 0; nP < pzPlNum; nP++)
            {
                SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderPz, string.Format("PZPL---{0}枚目の処理開始", nP + 1));
                //'//位置計算
                int generIdx = nP;
                // Maps the loop index to a corner index: the box layout visits corners 0, 2, 1, 3
                // and the three-plate layout visits 3, 1, 4. Each plate spans from generIdx to
                // refIdx = generIdx + 1, with 4 wrapping to 0, so corner 3 pairs with 0 and corner
                // 4 pairs with 5, the two side centres.
                if (pzPlNum == SteelDefine.MAX_PZPL_SETNUM)
                {
                    if (nP == 1)
                    {
                        generIdx = 2;
                    }
                    else if (nP == 2)
                    {
                        generIdx = 1;
                    }
                }
                else
                {
                    if (nP == 0)
                    {
                        generIdx = 3;
                    }
                    else if (nP == 2)
                    {
                        generIdx = 4;
                    }
                }
                // The wrap applies only to the value 4. A centre plate (generIdx 4) keeps refIdx
                // 5, because GetPzPlPos reads 5 as the other centre point.
                int refIdx = generIdx + 1;
                if (refIdx == 4)
                {
                    refIdx -= 4;
                }
                //'//PZPL厚さの取得※フランジの場合は設定された厚さを使用
                double dPzPlTaperThick = dPzThick;
                // In the three-plate layout the third plate (generIdx 4) uses the body thickness:
                // TaperThick when flanged, else Thick.
                if (pzPlNum == 3 && nP == 2)
                {
                    if (bTaikoFlngExist)
                    {
                        dPzPlTaperThick = pzInfo.TaikoInfo.TaperThick;
                    }
                    else
                    {
                        dPzPlTaperThick = pzInfo.TaikoInfo.Thick;
                    }
                }
                // Sets the per-side frame. rotate is the angle about column Z that turns column X
                // to face the plate: ±π/2 for corners 0, 2 and 4, and 0 or π for corners 1 and 3.
                // angleVec is the lower diaphragm axis the plate swings about, and menMakeVec the
                // axis it is built along.
                var menXVec = colmMat.BasisY.Negate();
                var menYVec = colmMat.BasisX;
                var angleVec = plate.MenYVec.Negate();
                var menMakeVec = plate.MenXVec;
                var rotate = 0.0;
                if (generIdx == 0 || generIdx == 2 || generIdx == 4)
                {
                    rotate = Math.PI / 2;
                    if (generIdx == 2)
                    {
                        rotate = rotate * -1;
                        menXVec = colmMat.BasisY;
                        menYVec = colmMat.BasisX.Negate();
                        angleVec = plate.MenYVec;
                        menMakeVec = plate.MenXVec.Negate();
                    }
                }
                else
                {
                    angleVec = plate.MenXVec;
                    menMakeVec = plate.MenYVec.Negate();

                    menXVec = colmMat.BasisX;
                    menYVec = colmMat.BasisY.Negate();
                    rotate = Math.PI;
                    if (generIdx == 1)
                    {
                        rotate = 0;
                        menXVec = colmMat.BasisX.Negate();
                        menYVec = colmMat.BasisY;
                        angleVec = plate.MenXVec.Negate();
                        menMakeVec = plate.MenYVec;
                    }
                }
                var dir = XYZ.Zero;
                // Both side axes are flattened onto the horizontal plane when projection succeeds.
                // dir is reused as scratch output by every projection that follows.
                if (RvGeom.RvGeomFuncs.GetPlaneProjectVec(menXVec, XYZ.BasisZ, ref dir))
                {
                    menXVec = dir;
                }
                if (RvGeom.RvGeomFuncs.GetPlaneProjectVec(menYVec, XYZ.BasisZ, ref dir))
                {
                    menYVec = dir;
                }
                //'//端部位置を板厚分補正する
                if (nP == 2 || nP == 3)
                {
                    // For the last two plates of each set, the shared corners on the lower and
                    // upper diaphragm are pulled along the edge by thickness ÷ sin(angle between
                    // edge and flattened side line), so those plates are shortened by the first
                    // plates' thickness. At 90° a 20 mm plate moves 20 mm, and at 60° it moves
                    // 20/0.866 ≈ 23.1 mm. The points are written back, so later plates and gaps
                    // see them.
                    var edgeVec = RvGeom.RvGeomFuncs.GetNormalVector(plate.GetPzPlPos(generIdx), plate.GetPzPlPos(refIdx));
                    var sideVec = RvGeom.RvGeomFuncs.GetNormalVector(plate.GetPzPlPos(generIdx), plateUp.GetPzPlPos(generIdx, false));
                    if (RvGeom.RvGeomFuncs.GetPlaneProjectVec(sideVec, menYVec, ref dir))
                    {
                        sideVec = dir;
                    }
                    var angle = sideVec.AngleTo(edgeVec);
                    var moveLen = RvGeom.RvGeomFuncs.MmToFeet(dPzThick) / Math.Sin(angle);
                    pos = RvGeom.RvGeomFuncs.GetMovePoint(plate.GetPzPlPos(generIdx), edgeVec, moveLen);
                    plate.SetPzPlPos(pos, generIdx);
                    edgeVec = RvGeom.RvGeomFuncs.GetNormalVector(plateUp.GetPzPlPos(generIdx, false), plateUp.GetPzPlPos(refIdx, false));
                    angle = sideVec.AngleTo(edgeVec);
                    moveLen = RvGeom.RvGeomFuncs.MmToFeet(dPzThick) / Math.Sin(angle);
                    pos = RvGeom.RvGeomFuncs.GetMovePoint(plateUp.GetPzPlPos(generIdx, false), edgeVec, moveLen);
                    plateUp.SetPzPlPos(pos, generIdx, false);
                    edgeVec = RvGeom.RvGeomFuncs.GetNormalVector(plate.GetPzPlPos(refIdx), plate.GetPzPlPos(generIdx));
                    sideVec = RvGeom.RvGeomFuncs.GetNormalVector(plate.GetPzPlPos(refIdx), plateUp.GetPzPlPos(refIdx, false));
                    if (RvGeom.RvGeomFuncs.GetPlaneProjectVec(sideVec, menYVec, ref dir))
                    {
                        sideVec = dir;
                    }
                    angle = sideVec.AngleTo(edgeVec);
                    moveLen = RvGeom.RvGeomFuncs.MmToFeet(dPzThick) / Math.Sin(angle);
                    pos = RvGeom.RvGeomFuncs.GetMovePoint(plate.GetPzPlPos(refIdx), edgeVec, moveLen);
                    plate.SetPzPlPos(pos, refIdx);
                    edgeVec = RvGeom.RvGeomFuncs.GetNormalVector(plateUp.GetPzPlPos(refIdx, false), plateUp.GetPzPlPos(generIdx, false));
                    angle = sideVec.AngleTo(edgeVec);
                    moveLen = RvGeom.RvGeomFuncs.MmToFeet(dPzThick) / Math.Sin(angle);
                    pos = RvGeom.RvGeomFuncs.GetMovePoint(plateUp.GetPzPlPos(refIdx, false), edgeVec, moveLen);
                    plateUp.SetPzPlPos(pos, refIdx, false);
                }
                //'//実際の厚さ方向面上方向鉛直方向を求める。
                var vec5 = angleVec.Negate().CrossProduct(plate.DiaInfo.MenVec);
                // vec5 runs across the plate in the diaphragm plane, and vec6 rises from the lower
                // corner to the upper one. swingAngle is the angle from the diaphragm normal to
                // that rise about angleVec, folded from [0, 2π) into (−π, π], so 6.109 rad (350°)
                // becomes −0.175 rad (−10°).
                var vec6 = RvGeom.RvGeomFuncs.GetNormalVector(plate.GetPzPlPos(generIdx), plateUp.GetPzPlPos(generIdx, false));
                var swingAngle = plate.DiaInfo.MenVec.AngleOnPlaneTo(vec6, angleVec);
                if (RvGeom.RvGeomFuncs.CompareDouble(swingAngle, Math.PI) > 0)
                {
                    swingAngle = swingAngle - (Math.PI * 2);
                }
                // vec7 is the diaphragm normal tilted by the swing, giving the plate's rising
                // direction. vec8 is the plate's thickness direction, at right angles to vec7.
                var vec7 = RvGeom.RvGeomFuncs.RotatedVector(plate.DiaInfo.MenVec, swingAngle, angleVec);
                var vec8 = angleVec.Negate().CrossProduct(vec7);
                // n1 and n2 are the lower and upper edge lengths in mm, and p1 and p2 are the
                // midpoints of those edges. All four may be refined below.
                var n1 = RvGeom.RvGeomFuncs.FeetToMm(plate.GetPzPlPos(generIdx).DistanceTo(plate.GetPzPlPos(refIdx)));
                var n2 = RvGeom.RvGeomFuncs.FeetToMm(plateUp.GetPzPlPos(generIdx, false).DistanceTo(plateUp.GetPzPlPos(refIdx, false)));
                vec6 = RvGeom.RvGeomFuncs.GetNormalVector(plate.GetPzPlPos(generIdx), plate.GetPzPlPos(refIdx));
                var p1 = RvGeom.RvGeomFuncs.GetMovePoint(plate.GetPzPlPos(generIdx), vec6, RvGeom.RvGeomFuncs.MmToFeet(n1 / 2));
                vec6 = RvGeom.RvGeomFuncs.GetNormalVector(plateUp.GetPzPlPos(generIdx, false), plateUp.GetPzPlPos(refIdx, false));
                var p2 = RvGeom.RvGeomFuncs.GetMovePoint(plateUp.GetPzPlPos(generIdx, false), vec6, RvGeom.RvGeomFuncs.MmToFeet(n2 / 2));
                // These corner values are computed only for the debug trace.
                var dx1 = RvGeom.RvGeomFuncs.FeetToMm(plate.GetPzPlPos(generIdx));
                var dy1 = RvGeom.RvGeomFuncs.FeetToMm(plate.GetPzPlPos(refIdx));
                var cx1 = RvGeom.RvGeomFuncs.FeetToMm(plateUp.GetPzPlPos(generIdx, false));
                var cy1 = RvGeom.RvGeomFuncs.FeetToMm(plateUp.GetPzPlPos(refIdx, false));
                SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderPz, string.Format("PZPL---参照位置[{0}] 参照次位置[{1}]", generIdx, refIdx));
                SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderPz, string.Format("PZPL---ダイア鉛直方向[{0},{1},{2}]", vec7.X.ToString("f3"), vec7.Y.ToString("f3"), vec7.Z.ToString("f3")));
                SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderPz, string.Format("PZPL---PZPL厚面上方向[{0},{1},{2}]", vec5.X.ToString("f3"), vec5.Y.ToString("f3"), vec5.Z.ToString("f3")));
                SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderPz, string.Format("PZPL---PZPL厚方向[{0},{1},{2}]", vec8.X.ToString("f3"), vec8.Y.ToString("f3"), vec8.Z.ToString("f3")));
                SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderPz, string.Format("PZPL---下中心[{0},{1},{2}]", RvGeom.RvGeomFuncs.FeetToMm(p1.X).ToString("f3"), RvGeom.RvGeomFuncs.FeetToMm(p1.Y).ToString("f3"), RvGeom.RvGeomFuncs.FeetToMm(p1.Z).ToString("f3")));
                SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderPz, string.Format("PZPL---上中心[{0},{1},{2}]", RvGeom.RvGeomFuncs.FeetToMm(p2.X).ToString("f3"), RvGeom.RvGeomFuncs.FeetToMm(p2.Y).ToString("f3"), RvGeom.RvGeomFuncs.FeetToMm(p2.Z).ToString("f3")));
                SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderPz, string.Format("PZPL---右下[{0},{1},{2}]", dx1.X.ToString("f3"), dx1.Y.ToString("f3"), dx1.Z.ToString("f3")));
                SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderPz, string.Format("PZPL---左下[{0},{1},{2}]", dy1.X.ToString("f3"), dy1.Y.ToString("f3"), dy1.Z.ToString("f3")));
                SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderPz, string.Format("PZPL---右上[{0},{1},{2}]", cx1.X.ToString("f3"), cx1.Y.ToString("f3"), cx1.Z.ToString("f3")));
                SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderPz, string.Format("PZPL---左上[{0},{1},{2}]", cy1.X.ToString("f3"), cy1.Y.ToString("f3"), cy1.Z.ToString("f3")));
                SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderPz, string.Format("PZPL---振れ角度[{0}]", RvGeom.RvGeomFuncs.RadianToDegree(swingAngle)));
                // Only the box layout with a non-zero swing recomputes edge widths for a tilted
                // plate. bFlg marks a negative swing, in which case the upper edge is measured
                // instead of the lower.
                if (pzPlNum == (int)SteelDefine.MAX_PZPL_SETNUM //4置き
                    && RvGeom.RvGeomFuncs.CompareDouble(swingAngle, 0) != 0)
                {
                    bool bFlg = false;
                    if (RvGeom.RvGeomFuncs.CompareDouble(swingAngle, 0) < 0)
                    {
                        bFlg = true;
                    }
                    // Here vec6 is the normal of the side plane at the right edge: the diaphragm
                    // normal rotated by that edge's own lean about menMakeVec, crossed with vec5.
                    vec6 = RvGeom.RvGeomFuncs.GetNormalVector(plate.GetPzPlPos(generIdx), plateUp.GetPzPlPos(generIdx, false));
                    var r = plate.DiaInfo.MenVec.AngleOnPlaneTo(vec6, menYVec);
                    if (RvGeom.RvGeomFuncs.CompareDouble(r, Math.PI) > 0)
                    {
                        r = r - (Math.PI * 2);
                    }
                    vec6 = RvGeom.RvGeomFuncs.RotatedVector(plate.DiaInfo.MenVec, r, menMakeVec);
                    vec6 = vec6.CrossProduct(vec5).Normalize();
                    // dBaseLen is the thickness times the tangent of the angle between vec5 and
                    // vec8. For 20 mm and 0.1 rad it is 20 × 0.1003 ≈ 2.0 mm, the distance the
                    // face shifts along vec7.
                    var dAngle1 = vec5.AngleTo(vec8);
                    var dBaseLen = RvGeom.RvGeomFuncs.MmToFeet(dPzPlTaperThick) * Math.Tan(dAngle1);
                    SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderPz, string.Format("PZPL---下離れ量[{0}]", RvGeom.RvGeomFuncs.FeetToMm(dBaseLen)));
                    var plPt = plate.GetPzPlPos(generIdx);
                    if (bFlg)
                    {
                        plPt = plateUp.GetPzPlPos(generIdx, false);
                    }
                    //'//--------------
                    //'//右
                    //'//--------------
                    var pt1 = RvGeom.RvGeomFuncs.GetMovePoint(plPt, vec7, dBaseLen);
                    // The right corner is moved dBaseLen along vec7, then projected along angleVec
                    // back onto that edge's side plane.
                    SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderPz, string.Format("PZPL---右投影前位置[{0},{1},{2}]", RvGeom.RvGeomFuncs.FeetToMm(pt1.X).ToString("f3"), RvGeom.RvGeomFuncs.FeetToMm(pt1.Y).ToString("f3"), RvGeom.RvGeomFuncs.FeetToMm(pt1.Z).ToString("f3")));
                    SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderPz, string.Format("PZPL---右投影ベクトル方向[{0},{1},{2}]", vec6.X.ToString("f3"), vec6.Y.ToString("f3"), vec6.Z.ToString("f3")));
                    //'//パネルゾーン天板のから発生させた右ベクトルに対し直行する面に投影して有理
                    if (RvGeom.RvGeomFuncs.GetPlanePointProject(plPt, vec6, pt1, angleVec, ref pos))
                    {
                        pt1 = pos;
                    }
                    //'//--------------
                    //'//左
                    //'//--------------
                    vec6 = RvGeom.RvGeomFuncs.GetNormalVector(plate.GetPzPlPos(refIdx), plateUp.GetPzPlPos(refIdx, false));
                    // The left edge repeats the same steps with mirrored axes: the side lean is
                    // measured about −menYVec and the rotation is about −menMakeVec.
                    r = plate.DiaInfo.MenVec.AngleOnPlaneTo(vec6, menYVec.Negate());
                    if (RvGeom.RvGeomFuncs.CompareDouble(r, Math.PI) > 0)
                    {
                        r = r - (Math.PI * 2);
                    }
                    vec6 = RvGeom.RvGeomFuncs.RotatedVector(plate.DiaInfo.MenVec, r, menMakeVec.Negate());
                    vec6 = vec6.CrossProduct(vec5).Normalize();
                    plPt = plate.GetPzPlPos(refIdx, true);
                    if (bFlg)
                    {
                        plPt = plateUp.GetPzPlPos(refIdx, false);
                    }
                    var pt2 = RvGeom.RvGeomFuncs.GetMovePoint(plPt, vec7, dBaseLen);
                    SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderPz, string.Format("PZPL---左投影前位置[{0},{1},{2}]", RvGeom.RvGeomFuncs.FeetToMm(pt2.X).ToString("f3"), RvGeom.RvGeomFuncs.FeetToMm(pt2.Y).ToString("f3"), RvGeom.RvGeomFuncs.FeetToMm(pt2.Z).ToString("f3")));
                    SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderPz, string.Format("PZPL---左投影ベクトル方向[{0},{1},{2}]", vec6.X.ToString("f3"), vec6.Y.ToString("f3"), vec6.Z.ToString("f3")));
                    if (RvGeom.RvGeomFuncs.GetPlanePointProject(plPt, vec6, pt2, angleVec, ref pos))
                    {
                        pt2 = pos;
                    }
                    SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderPz, string.Format("PZPL---右位置[{0},{1},{2}]", RvGeom.RvGeomFuncs.FeetToMm(pt1.X).ToString("f3"), RvGeom.RvGeomFuncs.FeetToMm(pt1.Y).ToString("f3"), RvGeom.RvGeomFuncs.FeetToMm(pt1.Z).ToString("f3")));
                    SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderPz, string.Format("PZPL---左位置[{0},{1},{2}]", RvGeom.RvGeomFuncs.FeetToMm(pt2.X).ToString("f3"), RvGeom.RvGeomFuncs.FeetToMm(pt2.Y).ToString("f3"), RvGeom.RvGeomFuncs.FeetToMm(pt2.Z).ToString("f3")));
                    // A positive swing replaces the lower width n1 and midpoint p1. A negative
                    // swing replaces the upper width n2 and midpoint p2, with the new midpoint
                    // projected along vec7 onto that diaphragm's plane.
                    if (!bFlg)
                    {
                        //'//２方向指定（右
                        n1 = RvGeom.RvGeomFuncs.FeetToMm(pt1.DistanceTo(pt2));
                        var pt = RvGeom.RvGeomFuncs.GetNormalVector(plate.GetPzPlPos(generIdx), plate.GetPzPlPos(refIdx));
                        pos = RvGeom.RvGeomFuncs.GetMovePoint(pt1, pt, RvGeom.RvGeomFuncs.MmToFeet(n1 / 2));
                        //'投影処理
                        if (RvGeom.RvGeomFuncs.GetPlanePointProject(plate.GetPzPlPos(generIdx), plate.DiaInfo.MenVec, pos, vec7, ref pos))
                        {
                            p1 = pos;
                        }
                    }
                    else
                    {
                        n2 = RvGeom.RvGeomFuncs.FeetToMm(pt1.DistanceTo(pt2));
                        var pt = RvGeom.RvGeomFuncs.GetNormalVector(plateUp.GetPzPlPos(generIdx, false), plateUp.GetPzPlPos(refIdx, false));
                        pos = RvGeom.RvGeomFuncs.GetMovePoint(pt1, pt, RvGeom.RvGeomFuncs.MmToFeet(n2 / 2));
                        if (RvGeom.RvGeomFuncs.GetPlanePointProject(plateUp.GetPzPlPos(generIdx, false), plateUp.DiaInfo.MenVec, pos, vec7, ref pos))
                        {
                            p2 = pos;
                        }
                    }
                    SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderPz, string.Format("PZPL---下部幅[{0}]", n1));
                    SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderPz, string.Format("PZPL---上部幅[{0}]", n2));
                    SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderPz, string.Format("PZPL---下中心[{0},{1},{2}]", RvGeom.RvGeomFuncs.FeetToMm(p1.X).ToString("f3"), RvGeom.RvGeomFuncs.FeetToMm(p1.Y).ToString("f3"), RvGeom.RvGeomFuncs.FeetToMm(p1.Z).ToString("f3")));
                    SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderPz, string.Format("PZPL---上中心[{0},{1},{2}]", RvGeom.RvGeomFuncs.FeetToMm(p2.X).ToString("f3"), RvGeom.RvGeomFuncs.FeetToMm(p2.Y).ToString("f3"), RvGeom.RvGeomFuncs.FeetToMm(p2.Z).ToString("f3")));
                }
                //'//PZ前面厚面上方向に投影した時の幅
                vec6 = RvGeom.RvGeomFuncs.GetNormalVector(plate.GetPzPlPos(generIdx), plateUp.GetPzPlPos(generIdx, false));
                // n2 is reset to the distance between the two upper corners after each is
                // projected along the lower normal onto the lower diaphragm's plane, which gives
                // the upper width seen square to the lower plate. When both projections succeed
                // this overrides any earlier n2.
                if (RvGeom.RvGeomFuncs.GetPlanePointProject(plate.GetPzPlPos(generIdx), plate.DiaInfo.MenVec, plateUp.GetPzPlPos(generIdx, false), plate.DiaInfo.MenVec, ref pos))
                {
                    var pt = pos;
                    vec6 = RvGeom.RvGeomFuncs.GetNormalVector(plate.GetPzPlPos(refIdx), plateUp.GetPzPlPos(refIdx, false));
                    if (RvGeom.RvGeomFuncs.GetPlanePointProject(plate.GetPzPlPos(refIdx), plate.DiaInfo.MenVec, plateUp.GetPzPlPos(refIdx, false), plate.DiaInfo.MenVec, ref pos))
                    {
                        n2 = RvGeom.RvGeomFuncs.FeetToMm(pos.DistanceTo(pt));
                        SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderPz, string.Format("PZPL---上部幅[{0}]", n2));
                    }
                }
                //'//配置位置情報取得
                var pa1 = RvGeom.RvGeomFuncs.GetMovePoint(p1, vec8, RvGeom.RvGeomFuncs.MmToFeet(-(dPzPlTaperThick / 2)));
                // The insertion point starts half a thickness back along vec8 from the lower
                // midpoint. The centre plate (generIdx 4) keeps the midpoint itself, because its
                // corner points already lie on its centre line.
                if (generIdx == 4)
                {
                    pa1 = new XYZ(p1.X, p1.Y, p1.Z);
                }
                SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderPz, string.Format("PZPL---配置位置[{0},{1},{2}]", RvGeom.RvGeomFuncs.FeetToMm(pa1.X).ToString("f3"), RvGeom.RvGeomFuncs.FeetToMm(pa1.Y).ToString("f3"), RvGeom.RvGeomFuncs.FeetToMm(pa1.Z).ToString("f3")));
                // p1 is carried along vec5 onto the plane through that shifted point normal to
                // vec8, so the insertion point stays on the lower edge line.
                if (RvGeom.RvGeomFuncs.GetPlanePointProject(pa1, vec8, p1, vec5, ref pos))
                {
                    pa1 = pos;
                }
                var d4 = 0.0;
                var upPos = new XYZ();
                // upPos is where the plate, rising along vec7 from the insertion point, meets the
                // upper diaphragm's bottom plane. If that fails, the same plan point at the upper
                // bottom height is used.
                if (!RvGeom.RvGeomFuncs.GetPlanePointProject(plateUp.DiaBotPos, plateUp.DiaInfo.MenVec, pa1, vec7, ref upPos))
                {
                    upPos = new XYZ(pa1.X, pa1.Y, plateUp.DiaBotPos.Z);
                }
                SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderPz, string.Format("PZPL---上部投影配置位置[{0},{1},{2}]", RvGeom.RvGeomFuncs.FeetToMm(upPos.X).ToString("f3"), RvGeom.RvGeomFuncs.FeetToMm(upPos.Y).ToString("f3"), RvGeom.RvGeomFuncs.FeetToMm(upPos.Z).ToString("f3")));
                // pa2 is found from the upper midpoint the same way. d4, the distance from upPos
                // to pa2 in mm, measures how far the top centre sits sideways from a straight
                // rise.
                var pa2 = RvGeom.RvGeomFuncs.GetMovePoint(p2, vec8, RvGeom.RvGeomFuncs.MmToFeet(-(dPzPlTaperThick / 2)));
                if (generIdx == 4)
                {
                    pa2 = new XYZ(p2.X, p2.Y, p2.Z);
                }
                if (RvGeom.RvGeomFuncs.GetPlanePointProject(plateUp.DiaBotPos, plateUp.DiaInfo.MenVec, pa2, vec7, ref pos))
                {
                    pa2 = pos;
                }
                d4 = RvGeom.RvGeomFuncs.FeetToMm(pa2.DistanceTo(upPos));
                SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderPz, string.Format("PZPL---上部投影配置位置Wk[{0},{1},{2}]", RvGeom.RvGeomFuncs.FeetToMm(pa2.X).ToString("f3"), RvGeom.RvGeomFuncs.FeetToMm(pa2.Y).ToString("f3"), RvGeom.RvGeomFuncs.FeetToMm(pa2.Z).ToString("f3")));
                //'//許容値は繰り返し
                //'//ダイヤ鉛直方向と上下決定した複数の距離から位置の補正をする
                var df3 = RvGeom.RvGeomFuncs.GetNormalVector(upPos, pa2);
                // d4 is negative when the shift points along +menXVec, because the sign is taken
                // against menXVec reversed.
                var d5 = menXVec.Negate().DotProduct(df3);
                SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderPz, string.Format("PZPL---調整距離[{0}] プラス方向[{1},{2},{3}]", d4, df3.X.ToString("f3"), df3.Y.ToString("f3"), df3.Z.ToString("f3")));
                if (RvGeom.RvGeomFuncs.CompareDouble(d5, 0) < 0)
                {
                    d4 = d4 * -1;
                }
                if (RvGeom.RvGeomFuncs.CompareDouble(d4, 0) != 0)
                {
                    // The signed shift is scaled by the cosine of the angle between angleVec and
                    // the shift, after the angle is folded into [0, π/2]. For r = 2.5 rad: 2.5 − π
                    // = −0.642, folded to 0.642, cos ≈ 0.80, so a d4 of 10 becomes 8.0.
                    var r = angleVec.AngleOnPlaneTo(df3, menMakeVec);
                    SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderPz, string.Format("PZPL---ダイヤ鉛直方向とプラス方向の角度[{0}]", r));
                    r = Math.Abs(r);
                    while (true)
                    {
                        if (RvGeom.RvGeomFuncs.CompareDouble(r, Math.PI / 2) <= 0)
                        {
                            break;
                        }
                        else if (RvGeom.RvGeomFuncs.CompareDouble(r, Math.PI / 2) >= 0)
                        {
                            r = r - Math.PI;
                            if (RvGeom.RvGeomFuncs.CompareDouble(r, 0) < 0)
                            {
                                r = Math.Abs(r);
                            }
                        }
                    }
                    SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderPz, string.Format("PZPL---ダイヤ鉛直方向とプラス方向の調整後角度[{0}]", r));
                    if (RvGeom.RvGeomFuncs.CompareDouble(Math.Abs(r), 0) > 0)
                    {
                        d4 *= Math.Cos(Math.Abs(r));
                    }
                }
                SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderPz, string.Format("PZPL---調整距離最終決定[{0}]", d4));
                //'//複数の点で距離を測った時に離れてる方をとる
                var x1 = dLength;
                var x2 = dLength;
                for (int iG = 0; iG < 2; iG++)
                {
                    int index = generIdx;
                    if (iG == 1)
                    {
                        index = refIdx;
                    }
                    //'//上下による位置の計算
                    var vp1 = new XYZ();
                    var vp2 = new XYZ();
                    var vp3 = new XYZ();
                    // Builds the two thickness-face foot points on the lower diaphragm. With a
                    // positive swing, the upper corner is pulled a full thickness (half for index
                    // 4) against vec8 and dropped along vec7 (vp2), and vp3 lies a thickness
                    // further along vec8. With a negative swing, the corner itself is dropped
                    // (vp3) and vp2 is a thickness back.
                    if (RvGeom.RvGeomFuncs.CompareDouble(swingAngle, 0) > 0)
                    {
                        //'//上に座標が移動
                        if (index < 4)
                        {
                            vp1 = RvGeom.RvGeomFuncs.GetMovePoint(plateUp.GetPzPlPos(index, false), vec8.Negate(), RvGeom.RvGeomFuncs.MmToFeet(dPzPlTaperThick));
                        }
                        else
                        {
                            vp1 = RvGeom.RvGeomFuncs.GetMovePoint(plateUp.GetPzPlPos(index, false), vec8.Negate(), RvGeom.RvGeomFuncs.MmToFeet(dPzPlTaperThick / 2));
                        }

                        if (!RvGeom.RvGeomFuncs.GetPlanePointProject(plate.DiaTopPos, plate.DiaInfo.MenVec, vp1, vec7, ref vp2))
                        {
                            // If that projection fails, this edge keeps the gap length as its
                            // height.
                            continue;
                        }
                        vp3 = RvGeom.RvGeomFuncs.GetMovePoint(vp2, vec8, RvGeom.RvGeomFuncs.MmToFeet(dPzPlTaperThick));
                    }
                    else
                    {
                        //'//下に座標が移動
                        if (index < 4)
                        {
                            vp1 = plateUp.GetPzPlPos(index, false);
                        }
                        else
                        {
                            vp1 = RvGeom.RvGeomFuncs.GetMovePoint(plateUp.GetPzPlPos(index, false), vec8, RvGeom.RvGeomFuncs.MmToFeet(dPzPlTaperThick / 2));
                        }
                        if (!RvGeom.RvGeomFuncs.GetPlanePointProject(plate.DiaTopPos, plate.DiaInfo.MenVec, vp1, vec7, ref vp3))
                        {
                            continue;
                        }
                        vp2 = RvGeom.RvGeomFuncs.GetMovePoint(vp3, vec8.Negate(), RvGeom.RvGeomFuncs.MmToFeet(dPzPlTaperThick));
                    }

                    var projPt = new XYZ();
                    // Both thickness faces are then measured up to the upper bottom plane, and the
                    // shorter of the two lengths is kept as that edge's height.
                    if (index < 4)
                    {
                        vp1 = RvGeom.RvGeomFuncs.GetMovePoint(plateUp.GetPzPlPos(index, false), vec8.Negate(), RvGeom.RvGeomFuncs.MmToFeet(dPzPlTaperThick));
                    }
                    else
                    {
                        vp1 = RvGeom.RvGeomFuncs.GetMovePoint(plateUp.GetPzPlPos(index, false), vec8.Negate(), RvGeom.RvGeomFuncs.MmToFeet(dPzPlTaperThick / 2));
                    }
                    //'//２点間の距離を求める
                    if (RvGeom.RvGeomFuncs.GetPlanePointProject(plateUp.DiaBotPos, plateUp.DiaInfo.MenVec, vp1, vec7, ref projPt))
                    {
                        var len = vp2.DistanceTo(projPt);
                        var projPt2 = new XYZ();
                        if (index < 4)
                        {
                            vp1 = plateUp.GetPzPlPos(index, false);
                        }
                        else
                        {
                            vp1 = RvGeom.RvGeomFuncs.GetMovePoint(plateUp.GetPzPlPos(index, false), vec8, RvGeom.RvGeomFuncs.MmToFeet(dPzPlTaperThick / 2));
                        }
                        if (RvGeom.RvGeomFuncs.GetPlanePointProject(plateUp.DiaBotPos, plateUp.DiaInfo.MenVec, vp1, vec7, ref projPt2))
                        {
                            var wLen = vp3.DistanceTo(projPt2);
                            var minLen = len;
                            if (RvGeom.RvGeomFuncs.CompareDouble(len, wLen) > 0)
                            {
                                minLen = wLen;
                            }
                            if (iG == 0)
                            {
                                x1 = minLen;
                            }
                            else
                            {
                                x2 = minLen;
                            }
                        }
                    }
                }
                //'//タイコの方向取得
                var up = RvGeom.RvGeomFuncs.RotatedVector(colmMat.BasisX, rotate, colmMat.BasisZ);
                //'//PZPLサイズ指定
                var dicParamValue = new Dictionary<string, RvCommon.RvCommonFuncs.ParamValue>();
                // up is column X turned by rotate about column Z, which is the direction the plate
                // faces.
                var instName = string.Empty;
                // Values are passed in this order: thickness, lower width, height at generIdx,
                // upper width, height at refIdx and the side shift d4, with lengths in mm.
                dicParamValue = SteelPlate.GetFamilyParamValue(out instName, enKind, dPzPlTaperThick, n1, RvGeom.RvGeomFuncs.FeetToMm(x1), n2, RvGeom.RvGeomFuncs.FeetToMm(x2), d4, 0);
                FamilySymbolInfo.FamPzPl famPzPl = new FamilySymbolInfo.FamPzPl(enKind);
                famPzPl.SetCompareInfo(dicParamValue, pzInfo.TaikoInfo.TaperMaterial);
                famPzPl.FamilyInfo.FamilyName = instName;
                var compObj = famPzPl.FamilyInfo;
                //'//同じパラメータは読み込んでオブジェクトタイプを再利用します
                var result = GetEqualPzPlFamilyType(ListFamSymbolInfo, ListPzPl, ref compObj);
                if (!result)
                {
                    //'//反転した形状で同じパラメータを検索
                    if (ListFamSymbolInfo.Count() != 0 || ListPzPl.Count() != 0)
                    {

                        // Swapping the two edge heights and negating the shift describes the same
                        // plate seen from its other face. A type match there is reused, with the
                        // plate turned π about column Z and its swing negated to compensate. The
                        // check is skipped when both lists are empty, since there is nothing to
                        // match.
                        SteelFamilySymbolInfo wkCompObj = new SteelFamilySymbolInfo(famPzPl.FamilyInfo.FamilyKind);
                        var dicParamValue2 = SteelPlate.GetFamilyParamValue(out instName, enKind, dPzPlTaperThick, n1, RvGeom.RvGeomFuncs.FeetToMm(x2), n2, RvGeom.RvGeomFuncs.FeetToMm(x1), -d4, 0);
                        wkCompObj.SetCompareInfo(dicParamValue2, famPzPl.FamilyInfo.PlMaterial);
                        result = GetEqualPzPlFamilyType(ListFamSymbolInfo, ListPzPl, ref wkCompObj);
                        if (result)
                        {
                            // Only the identifying type data is copied, symbol for family mode or
                            // DirectShape data otherwise, so the placement values computed above
                            // are kept.
                            compObj.FamilyParam = wkCompObj.FamilyParam;
                            compObj.FamilyType = wkCompObj.FamilyType;
                            if (!isDirectShape)
                            {
                                compObj.FamilySymbol = wkCompObj.FamilySymbol;
                            }
                            else
                            {
                                compObj.DsType = wkCompObj.DsType;
                                compObj.DsParam= wkCompObj.DsParam;
                            }
                            up = RvGeom.RvGeomFuncs.RotatedVector(up, Math.PI, colmMat.BasisZ);
                            swingAngle = swingAngle * -1;
                        }
                    }
                }
                if (!result)
                {
                    //'//ファミリプレフィックスの取得
                    var batchTypeName = string.Empty;
                    NameMgr.GetTypeName(SteelSystemCommon.ParamKey.NAMING_PZ_PL, ref batchTypeName);

                    // Any exception while creating the type fails the step, and the name counter
                    // is not advanced.
                    try
                    {
                        //'//ファミリシンボルの取得
                        if (isDirectShape)
                        {
                            if (RvShapeLibrary != null)
                            {
                                double outerWidthBtm, outerWidthTop, height, offset1, offset2, thick;
                                Dictionary<string, string> dicParam = null;
                                // A negative result means the trapezoid dimensions could not be
                                // derived from the compare parameters.
                                if (SteelPlate.GetPzplDirectShapeInfo(rvtDoc, pzInfo.TaikoInfo.TaperMaterial, compObj,
                                    out outerWidthBtm, out outerWidthTop, out height, out offset1, out offset2, out thick, out dicParam) < 0)
                                {
                                    return false;
                                }
                                SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderPz, "ファミリ情報取得---PZPL1枚タイプ生成開始(DS)");
                                famPzPl.FamilyInfo.DsType = RvShapeLibrary.AddPlateTrapezoid(outerWidthBtm, outerWidthTop, height, offset1, offset2, thick, 1,
                                    batchTypeName, pzInfo.TaikoInfo.TaperMaterial, builtCategory: RvCommon.RvDirectShapeLibrary.DS_CATEGORY);
                                if (famPzPl.FamilyInfo.DsType == null)
                                {
                                    return false;
                                }
                                famPzPl.FamilyInfo.DsParam = dicParam;
                                SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderPz, "ファミリ情報取得---PZPL1枚タイプ生成終了(DS)");
                            }
                        }
                        else
                        {
                            SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderPz, "ファミリ情報取得---PZPL1枚タイプ生成開始");
                            famPzPl.FamilyInfo.FamilySymbol = SymbolMgr.GetFamilySymbol(instName, batchTypeName, famPzPl.FamilyInfo.FamilyParam);
                            if (famPzPl.FamilyInfo.FamilySymbol == null)
                            {
                                return false;
                            }
                            SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderPz, "ファミリ情報取得---PZPL1枚タイプ生成終了");
                        }
                    }
                    catch (Exception)
                    {
                        return false;
                    }
                    //名前のカウントアップ
                    NameMgr.CountUp(SteelSystemCommon.ParamKey.NAMING_PZ_PL);
                    famPzPl.FamilyInfo.FamilyType = batchTypeName;
                }
                else
                {
                    famPzPl.FamilyInfo = compObj;
                }
                //'//配置オブジェクト情報をリストに追加
                famPzPl.Pos = pa1;
                // The stored placement: insertion point, facing, swing (possibly negated for a
                // mirrored type) and the thickness that CreatePzPlDS uses for its tilt offset.
                famPzPl.Vec = up.Normalize();
                famPzPl.SwingAngle = swingAngle;
                famPzPl.Thick = dPzPlTaperThick;
                ListPzPl.Add(famPzPl);
            }
            return true;
        }

        /// <summary>
        /// ボックスタイコ情報取得
        /// </summary>
        /// <param name="SymbolMgr"></param>
        /// <param name="colmMat"></param>
        /// <param name="topPos"></param>
        /// <param name="face"></param>
        /// <param name="ListFamSymbolInfo"></param>
        /// <param name="famSymbolInfo"></param>
        /// <returns></returns>
        bool CreateTaikoBboxInfo(Document rvtDoc, RvSteel.RvSteelSymbolManager SymbolMgr, SteelNaming NameMgr, SteelColm steelColm, PanelZoneInfo pzInfo, Autodesk.Revit.DB.Transform  colmMat, XYZ topPos
            , Autodesk.Revit.DB.Face face, List<FamilySymbolInfo> ListFamSymbolInfo, ref FamilySymbolInfo famSymbolInfo)
        {
            // Only BBOX taikos get a panel-zone box, and every other kind succeeds with nothing
            // added.
            if (pzInfo.TaikoInfo.Kind != TaikoKind.BBOX)
            {
                return true;
            }
            double sideAngle = 0, topAngle = 0;
            double sideAngle2 = 0, topAngle2 = 0;
            double offSetTopLvl = 0;
            bool isGetAngle = false;
            bool isGetAngle2 = false;
            // Reads the column edge slopes against the first NONE-kind DiaInfo's normal twice,
            // with the output pairs in opposite order, and takes that entry's Z move as the box
            // offset. Both flags are set on the first NONE entry, so later entries are never read.
            foreach (var itemDia in pzInfo.DiaList)
            {
                if (itemDia.Kind == DiaKind.NONE)
                {
                    if (!isGetAngle)
                    {
                        steelColm.GetEdgeSlopeRadian(itemDia.MenVec, ref sideAngle2, ref topAngle2);
                        isGetAngle = true;
                    }
                    if (!isGetAngle2)
                    {
                        steelColm.GetEdgeSlopeRadian(itemDia.MenVec, ref topAngle, ref sideAngle);
                        isGetAngle2 = true;
                        //'//柱が上下違いの場合は上下で補正する
                        offSetTopLvl = itemDia.MostDiaMovePos.Z;
                    }
                    if (isGetAngle && isGetAngle2) { break; }
                }
            }
            var dicParamValue = new Dictionary<string, RvCommon.RvCommonFuncs.ParamValue>();
            var instName = string.Empty;
            // The box type is sized from the taiko Width, Height, Thick, Length and Fillet plus
            // the four slope angles read above.
            dicParamValue = SteelTaiko.GetFamilyParamValue(out instName, SteelDefine.FamilyKind.PzBbox, 
                pzInfo.TaikoInfo.Width, pzInfo.TaikoInfo.Height, pzInfo.TaikoInfo.Thick, pzInfo.TaikoInfo.Length, pzInfo.TaikoInfo.Fillet,
                topAngle, sideAngle, sideAngle2, topAngle2, 0, 0, 0, 0);
            FamilySymbolInfo.FamPz famZBbox = new FamilySymbolInfo.FamPz(SteelDefine.FamilyKind.PzBbox);
            famZBbox.SetCompareInfo(dicParamValue, pzInfo.TaikoInfo.Material);
            famZBbox.FamilyInfo.FamilyName = instName;
            var compObj = famZBbox.FamilyInfo;
            // Reuse is checked only against other panel zones (mode 1), because this panel zone
            // holds at most one box.
            if (!GetEqualFamilyType(ListFamSymbolInfo, 1, ref compObj))
            {
                //プレフィックスの取得
                var batchTypeName = string.Empty;
                NameMgr.GetTypeName(SteelSystemCommon.ParamKey.NAMING_PZ_BOX, ref batchTypeName);
                famZBbox.FamilyInfo.FamilySymbol = SymbolMgr.GetFamilySymbol(instName, batchTypeName, famZBbox.FamilyInfo.FamilyParam);
                if (famZBbox.FamilyInfo.FamilySymbol == null)
                {
                    return false;
                }
                //名前のカウントアップ
                NameMgr.CountUp(SteelSystemCommon.ParamKey.NAMING_PZ_BOX);
                famZBbox.FamilyInfo.FamilyType = batchTypeName;
            }
            else
            {
                famZBbox.FamilyInfo = compObj;
            }
            //プロパティ設定
            famZBbox.Pos = topPos;
            // The box is placed at the column top, lowered or raised by the offset read above.
            famZBbox.OffsetLevel = offSetTopLvl;
            famSymbolInfo.PzBbox = famZBbox;
            return true;
        }

        #endregion

        #region 共通

        /// <summary>
        /// タイコの角度取得
        /// </summary>
        /// <param name="colmZVec"></param>
        /// <param name="dColmRad"></param>
        /// <param name="menVec"></param>
        /// <param name="menXVec"></param>
        /// <param name="dWidthRadian"></param>
        /// <param name="dHeightRadian"></param>
        void GetTaikoEdgeSlopeRadian(XYZ colmZVec, double dColmRad, XYZ menVec, XYZ menXVec, ref double dWidthRadian, ref double dHeightRadian)
        {
            //'//施工計画書通りのベクトル取得
            var diaVec = menVec;
            // Sets up the upper diaphragm's frame: diaYVec = normal × X.
            var diaXVec = menXVec;
            var diaYVec = diaVec.CrossProduct(diaXVec);

            //'//ベース角度用の高さ方向をがいちゅ方向になるように角度をセットする
            dWidthRadian = RvGeom.RvGeomFuncs.GetPlaneRadian(colmZVec, diaVec, diaYVec.Negate());
            // The two end angles are measured in two planes, using the −Y axis for width and the X
            // axis for height, against colmZVec. The caller passes the lower diaphragm's normal as
            // colmZVec.
            dHeightRadian = RvGeom.RvGeomFuncs.GetPlaneRadian(colmZVec, diaVec, diaXVec);
        }

        /// <summary>
        /// 同一テキストを持つスチールタイプの取得
        /// </summary>
        /// <param name="ListFamSymbolInfo"></param>
        /// <param name="ListDia"></param>
        /// <param name="compObj"></param>
        /// <returns></returns>
        bool GetEqualDiaFamilyType(List<FamilySymbolInfo> ListFamSymbolInfo, List<FamilySymbolInfo.FamDia> ListDia, bool isRound, ref SteelFamilySymbolInfo compObj)
        {
            // Checks this panel zone's diaphragms before other panel zones'. On a hit, the type
            // name, symbol and DirectShape type and parameters are copied into compObj for the
            // caller to adopt.
            bool ret = false;
            foreach (FamilySymbolInfo.FamDia itemDia in ListDia)
            {
                ret = itemDia.IsEqual(compObj, isRound);
                if (ret)
                {
                    compObj.FamilyType = itemDia.FamilyInfo.FamilyType;
                    compObj.FamilySymbol = itemDia.FamilyInfo.FamilySymbol;
                    compObj.DsType = itemDia.FamilyInfo.DsType;
                    compObj.DsParam = itemDia.FamilyInfo.DsParam;
                    break;
                }
            }
            if (ret) { return ret; }
            // Falls back to mode 0 of every other FamilySymbolInfo. The first match wins, and
            // empty lists give false.
            ret = GetEqualFamilyType(ListFamSymbolInfo, 0, ref compObj, isRound);
            return ret;
        }
        /// <summary>
        /// 同一テキストを持つスチールタイプの取得
        /// </summary>
        /// <param name="ListFamSymbolInfo"></param>
        /// <param name="ListPz"></param>
        /// <param name="compObj"></param>
        /// <returns></returns>
        bool GetEqualTaikoFamilyType(List<FamilySymbolInfo> ListFamSymbolInfo, List<FamilySymbolInfo.FamPz> ListPz, ref SteelFamilySymbolInfo compObj)
        {
            bool ret = false;
            foreach (var itemDia in ListPz)
            {
                ret = itemDia.IsEqual(compObj);
                if (ret)
                {
                    compObj.FamilyType = itemDia.FamilyInfo.FamilyType;
                    compObj.FamilySymbol = itemDia.FamilyInfo.FamilySymbol;
                    compObj.DsType = itemDia.FamilyInfo.DsType;
                    compObj.DsParam = itemDia.FamilyInfo.DsParam;
                    break;
                }
            }
            if (ret) { return ret; }
            // Taikos fall back to mode 1, which also checks each other panel zone's box before its
            // taikos.
            ret = GetEqualFamilyType(ListFamSymbolInfo, 1, ref compObj);
            return ret;
        }
        /// <summary>
        /// 同一テキストを持つスチールタイプの取得
        /// </summary>
        /// <param name="ListFamSymbolInfo"></param>
        /// <param name="compObj"></param>
        /// <returns></returns>
        bool GetEqualPzPlFamilyType(List<FamilySymbolInfo> ListFamSymbolInfo, List<FamilySymbolInfo.FamPzPl> ListPzPl, ref SteelFamilySymbolInfo compObj)
        {
            bool ret = false;
            foreach (var itemDia in ListPzPl)
            {
                ret = itemDia.IsEqual(compObj);
                if (ret)
                {
                    compObj.FamilyType = itemDia.FamilyInfo.FamilyType;
                    compObj.FamilySymbol = itemDia.FamilyInfo.FamilySymbol;
                    compObj.DsType = itemDia.FamilyInfo.DsType;
                    compObj.DsParam = itemDia.FamilyInfo.DsParam;
                    break;
                }
            }
            if (ret) { return ret; }
            // Any mode other than 0 or 1 compares panel-zone plates. 2 is the value used here.
            ret = GetEqualFamilyType(ListFamSymbolInfo, 2, ref compObj);
            return ret;
        }
        /// <summary>
        /// 同一テキストを持つスチールタイプの取得
        /// </summary>
        /// <param name="ListFamSymbolInfo"></param>
        /// <param name="nMode">0:ダイヤ 1:タイコ それ以外:パネルゾーンPL</param>
        /// <param name="compObj"></param>
        /// <param name="isRound"></param>
        /// <returns></returns>
        bool GetEqualFamilyType(List<FamilySymbolInfo> ListFamSymbolInfo, int nMode, ref SteelFamilySymbolInfo compObj, bool isRound = false)
        {
            // Returns false on an empty list. On a hit, compObj has already been filled by
            // FamilySymbolInfo.IsEqual.
            bool ret = false;
            foreach (FamilySymbolInfo itemMunber in ListFamSymbolInfo)
            {
                ret = itemMunber.IsEqual(nMode, ref compObj, isRound);
                if (ret)
                {
                    break;
                }
            }
            return ret;
        }
        #endregion

        #region ファミリ情報クラス
        /// <summary>
        /// ファミリ情報クラス
        /// </summary>
        public class FamilySymbolInfo
        {
            #region メンバー
            /// <summary>
            /// ダイヤリスト
            /// </summary>
            public List<FamDia> ListDia { get; set; }
            /// <summary>
            /// パネルタイコリスト
            /// </summary>
            public List<FamPz> ListPz { get; set; }
            /// <summary>
            /// PZBOX
            /// </summary>
            public FamPz PzBbox { get; set; }
            /// <summary>
            /// パネルタイコリスト
            /// </summary>
            public List<FamPzPl> ListPzPl { get; set; }
            /// <summary>
            /// PZ設置枚数
            /// </summary>
            public int PzPlSetNum { get; set; }
            /// <summary>
            /// パネルゾーン情報
            /// </summary>
            public PanelZoneInfo PanelInfo { get; set; }

            #endregion
            #region コンストラクタ
            /// <summary>
            /// 初期化
            /// </summary>
            public FamilySymbolInfo()
            {
                ListDia = new List<FamDia>();
                ListPz = new List<FamPz>();
                PzBbox = null;
                ListPzPl = new List<FamPzPl>();
                PzPlSetNum = 0;
                PanelInfo = null;
            }
            #endregion

            #region 比較
            /// <summary>
            /// 比較
            /// </summary>
            /// <param name="nMode">0:ダイヤ 1:タイコ それ以外:パネルゾーンPL</param>
            /// <param name="compObj"></param>
            /// <returns></returns>
            public bool IsEqual(int nMode, ref SteelFamilySymbolInfo compObj, bool isRound = false)
            {
                // Compares compObj with one group of this panel zone's types, chosen by nMode, and
                // copies the first match's type data into compObj.
                bool isHit = false;
                if (nMode == 0)
                {
                    foreach (var itemDia in ListDia)
                    {
                        isHit = itemDia.IsEqual(compObj, isRound);
                        if (isHit)
                        {
                            compObj.FamilyType = itemDia.FamilyInfo.FamilyType;
                            compObj.FamilySymbol = itemDia.FamilyInfo.FamilySymbol;
                            compObj.DsType = itemDia.FamilyInfo.DsType;
                            compObj.DsParam = itemDia.FamilyInfo.DsParam;
                            break;
                        }
                    }
                }
                else if (nMode == 1)
                {
                    // Mode 1 tries the box first, and a box hit skips the taiko loop.
                    if (PzBbox != null)
                    {
                        isHit = PzBbox.IsEqual(compObj);
                        if (isHit)
                        {
                            compObj.FamilyType = PzBbox.FamilyInfo.FamilyType;
                            compObj.FamilySymbol = PzBbox.FamilyInfo.FamilySymbol;
                            compObj.DsType = PzBbox.FamilyInfo.DsType;
                            compObj.DsParam = PzBbox.FamilyInfo.DsParam;
                        }
                    }
                    foreach (var itemDia in ListPz)
                    {
                        if (isHit) { break; }
                        isHit = itemDia.IsEqual(compObj);
                        if (isHit)
                        {
                            compObj.FamilyType = itemDia.FamilyInfo.FamilyType;
                            compObj.FamilySymbol = itemDia.FamilyInfo.FamilySymbol;
                            compObj.DsType = itemDia.FamilyInfo.DsType;
                            compObj.DsParam = itemDia.FamilyInfo.DsParam;
                            break;
                        }
                    }
                }
                else
                {
                    foreach (var itemDia in ListPzPl)
                    {
                        isHit = itemDia.IsEqual(compObj);
                        if (isHit)
                        {
                            compObj.FamilyType = itemDia.FamilyInfo.FamilyType;
                            compObj.FamilySymbol = itemDia.FamilyInfo.FamilySymbol;
                            compObj.DsType = itemDia.FamilyInfo.DsType;
                            compObj.DsParam = itemDia.FamilyInfo.DsParam;
                            break;
                        }
                    }
                }
                return isHit;
            }
            #endregion

            #region ダイヤ情報クラス
            /// <summary>
            /// ダイヤ情報クラス
            /// </summary>
            public class FamDia
            {
                #region メンバー変数
                /// <summary>
                /// ファミリ情報
                /// </summary>
                public SteelFamilySymbolInfo FamilyInfo { get; set; }
                /// <summary>
                /// 丸かどうか
                /// </summary>
                public bool IsRound { get; set; }
                /// <summary>
                /// 配置位置
                /// </summary>
                public XYZ Pos { get; set; }
                /// <summary>
                /// Panel-zone centre in feet, taken from MostColmPos. It is also used as the
                /// ThroughDia top point.
                /// </summary>
                public XYZ CenterPos { get; set; }
                /// <summary>
                /// 配置方向
                /// </summary>
                public XYZ Vec { get; set; }
                /// <summary>
                /// 配置位置のオフセット高さ
                /// </summary>
                public double OffsetLevel { get; set; }
                /// <summary>
                /// 配置位置のオフセット斜め高さ
                /// </summary>
                public double SlopeHeight { get; set; }
                /// <summary>
                /// 配置位置のオフセット斜め幅
                /// </summary>
                public double SlopeWidth { get; set; }
                /// <summary>
                /// ダイヤ情報
                /// </summary>
                public ThroughDia PosInfo { get; set; }

                #endregion

                #region コンストラクタ
                /// <summary>
                /// 初期化
                /// </summary>
                public FamDia(SteelDefine.FamilyKind kind)
                {
                    // Each part starts with a SteelFamilySymbolInfo of its kind. Placement fields
                    // are filled later by CreateDiaphragmInfo.
                    FamilyInfo = new SteelFamilySymbolInfo(kind);
                    Pos = null;
                    CenterPos = null;
                    Vec = null;
                    OffsetLevel = 0;
                    SlopeHeight = 0;
                    SlopeWidth = 0;
                    PosInfo = null;
                }
                #endregion
                #region パラメータ設定
                /// <summary>
                /// パラメータ設定
                /// </summary>
                /// <param name="dicParam"></param>
                /// <param name="mate"></param>
                public void SetCompareInfo(Dictionary<string, RvCommon.RvCommonFuncs.ParamValue> dicParam, Autodesk.Revit.DB.Material mate, bool isRound = false)
                {
                    // FamilyInfo.SetCompareInfo takes only parameters and material, so roundness
                    // is kept here and checked separately by IsEqual.
                    FamilyInfo.SetCompareInfo(dicParam, mate);
                    IsRound = isRound;
                }
                #endregion
                #region 比較
                /// <summary>
                /// 比較
                /// </summary>
                /// <param name="compObj"></param>
                /// <returns></returns>
                public bool IsEqual(SteelFamilySymbolInfo compObj, bool isRound = false)
                {
                    // A round plate and a rectangular plate never share a type, even when their
                    // parameters match.
                    if(IsRound != isRound) { return false; }
                    return FamilyInfo.IsEqual(compObj);
                }
                #endregion
            };
            #endregion

            #region パネルゾーンタイコ情報クラス
            /// <summary>
            /// パネルゾーン情報クラス
            /// </summary>
            public class FamPz
            {
                #region メンバー変数
                /// <summary>
                /// ファミリ情報
                /// </summary>
                public SteelFamilySymbolInfo FamilyInfo { get; set; }
                /// <summary>
                /// 配置位置
                /// </summary>
                public XYZ Pos { get; set; }
                /// <summary>
                /// 配置方向
                /// </summary>
                public XYZ Vec { get; set; }
                /// <summary>
                /// 配置位置のオフセット高さ
                /// </summary>
                public double OffsetLevel { get; set; }
                #endregion
                #region コンストラクタ
                /// <summary>
                /// 初期化
                /// </summary>
                public FamPz(SteelDefine.FamilyKind kind)
                {
                    FamilyInfo = new SteelFamilySymbolInfo(kind);
                    Pos = null;
                    Vec = null;
                    OffsetLevel = 0;
                }
                #endregion
                #region パラメータ設定
                /// <summary>
                /// パラメータ設定
                /// </summary>
                /// <param name="dicParam"></param>
                /// <param name="mate"></param>
                public void SetCompareInfo(Dictionary<string, RvCommon.RvCommonFuncs.ParamValue> dicParam, Autodesk.Revit.DB.Material mate)
                {
                    FamilyInfo.SetCompareInfo(dicParam, mate);
                }
                #endregion
                #region 比較
                /// <summary>
                /// 比較
                /// </summary>
                /// <param name="compObj"></param>
                /// <returns></returns>
                public bool IsEqual(SteelFamilySymbolInfo compObj)
                {
                    return FamilyInfo.IsEqual(compObj);
                }
                #endregion
            };
            #endregion

            #region パネルゾーンPL情報クラス

            /// <summary>
            /// パネルゾーンプレート情報クラス
            /// </summary>
            public class FamPzPl
            {
                #region メンバー変数
                /// <summary>
                /// ファミリ情報
                /// </summary>
                public SteelFamilySymbolInfo FamilyInfo { get; set; }
                /// <summary>
                /// 配置位置
                /// </summary>
                public XYZ Pos { get; set; }
                /// <summary>
                /// 配置方向
                /// </summary>
                public XYZ Vec { get; set; }
                /// <summary>
                /// 振れ角度
                /// </summary>
                public double SwingAngle { get; set; }
                /// <summary>
                /// Plate thickness in mm, used by CreatePzPlDS to offset tilted plates.
                /// </summary>
                public double Thick { get; set; }
                #endregion
                #region コンストラクタ
                /// <summary>
                /// 初期化
                /// </summary>
                public FamPzPl(SteelDefine.FamilyKind kind)
                {
                    FamilyInfo = new SteelFamilySymbolInfo(kind);
                    Pos = null;
                    Vec = null;
                    SwingAngle = 0;
                    Thick = 0;
                }
                #endregion
                #region パラメータ設定
                /// <summary>
                /// パラメータ設定
                /// </summary>
                /// <param name="dicParam"></param>
                /// <param name="mate"></param>
                public void SetCompareInfo(Dictionary<string, RvCommon.RvCommonFuncs.ParamValue> dicParam, Autodesk.Revit.DB.Material mate)
                {
                    FamilyInfo.SetCompareInfo(dicParam, mate);
                }
                #endregion
                #region 比較
                /// <summary>
                /// 比較
                /// </summary>
                /// <param name="compObj"></param>
                /// <returns></returns>
                public bool IsEqual(SteelFamilySymbolInfo compObj)
                {
                    return FamilyInfo.IsEqual(compObj);
                }
                #endregion
            };
            #endregion
        };
        #endregion

        #region タイコ情報

        /// <summary>
        /// タイコ情報クラス
        /// </summary>
        public class TaikoInfo
        {
            #region メンバー

            /// <summary>
            /// パネルゾーンの種類
            /// </summary>
            public TaikoKind Kind { get; set; }
            /// <summary>
            /// タイコ板厚
            /// </summary>
            public double Thick { get; set; }
            /// <summary>
            /// タイコ幅
            /// </summary>
            public double Width { get; set; }
            /// <summary>
            /// タイコ高さ
            /// </summary>
            public double Height { get; set; }
            /// <summary>
            /// フランジの厚さ
            /// </summary>
            public double FlnThick { get; set; }
            /// <summary>
            /// R部
            /// </summary>
            public double Fillet { get; set; }
            /// <summary>
            /// 長さ
            /// </summary>
            public double Length { get; set; }
            /// <summary>
            /// 材料
            /// </summary>
            public Autodesk.Revit.DB.Material Material { get; set; }
            /// <summary>
            /// テーパーの種類
            /// </summary>
            public TaperKind Taper { get; set; }
            /// <summary>
            /// テーパー板厚
            /// </summary>
            public double TaperThick { get; set; }
            /// <summary>
            /// テーパーフランジ厚
            /// </summary>
            public double TaperFlnThick { get; set; }
            /// <summary>
            /// テーパー幅
            /// </summary>
            public double TaperWidth { get; set; }
            /// <summary>
            /// テーパー高さ
            /// </summary>
            public double TaperHeight { get; set; }
            /// <summary>
            /// テーパー部のマテリアル
            /// </summary>
            public Autodesk.Revit.DB.Material TaperMaterial { get; set; }
            /// <summary>
            /// 単位重量
            /// </summary>
            public double UnitWeight { get; set; }
            #endregion
            #region コンストラクタ
            /// <summary>
            /// タイコ情報
            /// </summary>
            /// <param name="kind">パネルゾーンの種類</param>
            /// <param name="dThick">タイコ板厚</param>
            /// <param name="dWidth">タイコ幅</param>
            /// <param name="dHeight">タイコ高さ</param>
            /// <param name="dFlnThick">フランジの厚さ</param>
            /// <param name="dFillet">R部</param>
            /// <param name="dLength">長さ</param>
            /// <param name="mMaterial">鋼材</param>
            /// <param name="taper">テーパーの種類</param>
            /// <param name="dTaperThick">テーパー板厚</param>
            /// <param name="dTaperWidth">テーパー幅</param>
            /// <param name="dTaperHeight">テーパー高さ</param>
            /// <param name="mTaperMat">テーパー鋼材</param>
            public TaikoInfo(TaikoKind kind, double dThick, double dWidth, double dHeight, double dFlnThick, double dFillet, double dLength, Autodesk.Revit.DB.Material mMaterial
                , TaperKind taper = TaperKind.NONE, double dTaperThick = 0, double dTaperWidth = 0, double dTaperHeight = 0, Autodesk.Revit.DB.Material mTaperMat = null
                , double dUnitWeight = 0, double dTaperThcikFln = 0)
            {
                this.Kind = kind;
                this.Thick = dThick;
                this.Width = dWidth;
                this.Height = dHeight;
                this.FlnThick = dFlnThick;
                this.Fillet = dFillet;
                this.Length = dLength;
                this.Material = mMaterial;
                this.Taper = taper;
                this.TaperThick = dTaperThick;
                // Zero taper sizes fall back to the base sizes, so TaperWidth 0 with Width 400
                // becomes 400. Taper code can then read taper values without checking for zero.
                if (RvGeom.RvGeomFuncs.CompareDouble(dTaperThick, 0) == 0)
                {
                    this.TaperThick = dThick;
                }
                this.TaperWidth = dTaperWidth;
                if (RvGeom.RvGeomFuncs.CompareDouble(dTaperWidth, 0) == 0)
                {
                    this.TaperWidth = dWidth;
                }
                this.TaperHeight = dTaperHeight;
                if (RvGeom.RvGeomFuncs.CompareDouble(dTaperHeight, 0) == 0)
                {
                    this.TaperHeight = Height;
                }
                this.TaperMaterial = mTaperMat;
                // The taper material falls back to the base material.
                if(mTaperMat == null)
                {
                    TaperMaterial = mMaterial;
                }
                // UnitWeight stays 0 unless a non-zero value is given.
                UnitWeight = 0;
                if(!RvGeom.RvGeomFuncs.IsZero(dUnitWeight))
                {
                    UnitWeight = dUnitWeight;
                }
                // TaperFlnThick has no fallback. Zero here means no flange, which
                // CreateDiaphragmInfo and CreateTaikoPlInfo test with IsZero.
                TaperFlnThick = dTaperThcikFln;
            }
            #endregion
        };
        #endregion

        #region ダイヤ情報

        /// <summary>
        /// ダイヤ情報クラス
        /// </summary>
        public class DiaInfo
        {
            #region メンバー
            /// <summary>
            /// タイコの種類
            /// </summary>
            public DiaKind Kind { get; set; }
            /// <summary>
            /// ダイヤ板厚
            /// </summary>
            public double Thick { get; set; }
            /// <summary>
            /// ダイヤ幅
            /// </summary>
            public double Width { get; set; }
            /// <summary>
            /// ダイヤ高さ
            /// </summary>
            public double Height { get; set; }
            /// <summary>
            /// ダイヤ座標
            /// </summary>
            public XYZ MostDiaMovePos { get; set; }
            /// <summary>
            /// パネルゾーン座標
            /// </summary>
            public XYZ MostColmPos { get; set; }
            /// <summary>
            /// 間VEC
            /// </summary>
            public XYZ MenVec { get; set; }
            /// <summary>
            /// 材料
            /// </summary>
            public Autodesk.Revit.DB.Material Material { get; set;}

            /// <summary>
            /// Cut kind and length. The constructor forces NONE with length 0 when either input
            /// does not describe a real cut.
            /// </summary>
            public CutKind CutType { get; set; }
            public double CutLen { get; set; }
            /// <summary>
            /// Round plates are built and matched separately from rectangles.
            /// </summary>
            public bool IsRound { get; set; }
            #endregion

            #region コンストラクタ
            /// <summary>
            /// ダイヤ情報クラス
            /// </summary>
            /// <param name="enkind">タイコの種類</param>
            /// <param name="dThick">ダイヤ板厚</param>
            /// <param name="dWidth">ダイヤ幅</param>
            /// <param name="dHeight">ダイヤ高さ</param>
            /// <param name="mostDiaMovePos">ダイヤ座標</param>
            /// <param name="mostColmPos">パネルゾーン座標</param>
            /// <param name="menVec">間VEC</param>
            /// <param name="mMaterial">材料</param>
            public DiaInfo(DiaKind enkind, double dThick, double dWidth, double dHeight, XYZ mostDiaMovePos, XYZ mostColmPos, XYZ menVec, Autodesk.Revit.DB.Material mMaterial, int nCutType = 0, double dCutLen = 0, bool isRound = false)
            {
                this.Kind = enkind;
                this.Thick = dThick;
                this.Width = dWidth;
                this.Height = dHeight;
                this.MostDiaMovePos = mostDiaMovePos;
                this.MostColmPos = mostColmPos;
                this.MenVec = menVec;
                this.Material = mMaterial;
                // Only the integer values of SCALLOP and SLOPE are recognised, and any other value
                // means no cut. A non-positive length cancels the cut, so type 1 with length 0
                // gives NONE and 0.
                this.CutType = CutKind.NONE;
                this.CutLen = 0;
                if(nCutType == (int)CutKind.SCALLOP) { this.CutType = CutKind.SCALLOP;  }
                else if(nCutType == (int)CutKind.SLOPE) { this.CutType = CutKind.SLOPE; }
                if (RvGeom.RvGeomFuncs.CompareDouble(dCutLen, 0) <= 0)
                {
                    this.CutType = CutKind.NONE;
                }
                if(this.CutType != CutKind.NONE)
                {
                    this.CutLen = dCutLen;
                }
                IsRound = isRound;
            }
            #endregion
        };
        #endregion

        #region パネルゾーン情報

        /// <summary>
        /// パネルゾーン情報クラス
        /// </summary>
        public class PanelZoneInfo
        {
            #region メンバー
            /// <summary>
            /// パネルゾーンタイコ情報クラス
            /// </summary>
            public TaikoInfo TaikoInfo { get; set; }
            /// <summary>
            /// 一番下のダイヤの高さ
            /// </summary>
            public double MostDiaElevation { get; set; }
            /// <summary>
            /// ダイヤ情報リスト
            /// </summary>
            public List<DiaInfo> DiaList { get; set; }
            /// <summary>
            /// ホストの型名
            /// </summary>
            public string HostTypeName { get; set; }
            #endregion
            #region コンストラクタ
            /// <summary>
            /// パネルゾーン情報
            /// </summary>
            /// <param name="taikoInfo">パネルゾーンタイコ情報クラス</param>
            /// <param name="dMostDiaElevation">一番下のダイヤの高さ</param>
            /// <param name="listDia">ダイヤ情報リスト</param>
            /// <param name="sHostTypeName">ホストの型名</param>
            public PanelZoneInfo(TaikoInfo taikoInfo, double dMostDiaElevation, List<DiaInfo> listDia, string sHostTypeName)
            {
                // The DiaInfo list is kept by reference. CreateDiaphragmInfo compares its entries
                // by identity with ThroughDia.DiaInfo and with DiaList[0].
                this.TaikoInfo = taikoInfo;
                this.MostDiaElevation = dMostDiaElevation;
                this.DiaList = listDia;
                this.HostTypeName = sHostTypeName;
            }
            #endregion
        };
        #endregion

        #region ダイヤ板情報
        /// <summary>
        /// ダイヤ板情報クラス
        /// </summary>
        public class ThroughDia
        {
            #region メンバー変数
            /// <summary>
            /// ダイヤ情報
            /// </summary>
            public DiaInfo DiaInfo { get; set; }
            /// <summary>
            /// プレートインスタンス
            /// </summary>
            public SteelPlate PlateInstance { get; set; }
            /// <summary>
            /// ダイヤ天端中心位置mm
            /// </summary>
            public XYZ DiaTopPos { get; set; }
            /// <summary>
            /// ダイヤ地端中心位置mm
            /// </summary>
            public XYZ DiaBotPos { get; set; }
            /// <summary>
            /// MenXベクトル
            /// </summary>
            public XYZ MenXVec { get; set; }
            /// <summary>
            /// MenYベクトル
            /// </summary>
            public XYZ MenYVec { get; set; }
            /// <summary>
            /// 右上
            /// </summary>
            public XYZ PzPlTopPosRU { get; set; }
            /// <summary>
            /// 右下
            /// </summary>
            public XYZ PzPlTopPosRD { get; set; }
            /// <summary>
            /// 左下
            /// </summary>
            public XYZ PzPlTopPosLD { get; set; }
            /// <summary>
            /// 左上
            /// </summary>
            public XYZ PzPlTopPosLU { get; set; }
            /// <summary>
            /// 中央上
            /// </summary>
            public XYZ PzPlTopPosCU { get; set; }
            /// <summary>
            /// 中央下
            /// </summary>
            public XYZ PzPlTopPosCD { get; set; }
            /// <summary>
            /// 右上
            /// </summary>
            public XYZ PzPlBotPosRU { get; set; }
            /// <summary>
            /// 右下
            /// </summary>
            public XYZ PzPlBotPosRD { get; set; }
            /// <summary>
            /// 左下
            /// </summary>
            public XYZ PzPlBotPosLD { get; set; }
            /// <summary>
            /// 左上
            /// </summary>
            public XYZ PzPlBotPosLU { get; set; }
            /// <summary>
            /// 中央上
            /// </summary>
            public XYZ PzPlBotPosCU { get; set; }
            /// <summary>
            /// 中央下
            /// </summary>
            public XYZ PzPlBotPosCD { get; set; }
            #endregion
            #region コンストラクタ
            /// <summary>
            /// ダイヤ板情報クラス
            /// </summary>
            /// <param name="info">ダイヤ情報</param>
            /// <param name="instance">プレートインスタンス</param>
            /// <param name="topPos">上面中心</param>
            /// <param name="botPos">下面中心</param>
            /// <param name="menVecX">MenXベクトル</param>
            public ThroughDia(DiaInfo info, SteelPlate instance, XYZ topPos, XYZ botPos, XYZ menVecX)
            {
                this.DiaInfo = info;
                this.PlateInstance = instance;
                this.DiaTopPos = topPos;
                this.DiaBotPos = botPos;
                this.MenXVec = menVecX;
                // MenYVec = diaphragm normal × MenXVec, completing the plate's in-plane frame.
                this.MenYVec = info.MenVec.CrossProduct(menVecX);
                // All twelve corner fields start at the same zero XYZ. XYZ coordinates are
                // read-only, and SetPzPlPos replaces a field instead of changing the shared point.
                var vec = new XYZ();
                this.PzPlTopPosRU = vec;
                this.PzPlTopPosRD = vec;
                this.PzPlTopPosLU = vec;
                this.PzPlTopPosLD = vec;
                this.PzPlTopPosCU = vec;
                this.PzPlTopPosCD = vec;
                this.PzPlBotPosRU = vec;
                this.PzPlBotPosRD = vec;
                this.PzPlBotPosLU = vec;
                this.PzPlBotPosLD = vec;
                this.PzPlBotPosCU = vec;
                this.PzPlBotPosCD = vec;
            }
            #endregion
            #region パネルゾーン位置取得
            /// <summary>
            /// パネルゾーン位置取得
            /// </summary>
            /// <param name="nPos">1:右下 2:左下 3:左上 4:中央上 5:中央下 それ以外:右上</param>
            /// <param name="bTop"></param>
            /// <returns></returns>
            public XYZ GetPzPlPos(int nPos, bool bTop = true)
            {
                // Indexes 1 to 5 select RD, LD, LU, CU and CD, and every other value, including 0,
                // selects RU. bTop chooses between the top-plane and bottom-plane set.
                XYZ retPos = null;
                switch (nPos)
                {
                    case 1:
                        if (bTop) { retPos = this.PzPlTopPosRD; }
                        else { retPos = this.PzPlBotPosRD; }
                        break;
                    case 2:
                        if (bTop) { retPos = this.PzPlTopPosLD; }
                        else { retPos = this.PzPlBotPosLD; }
                        break;
                    case 3:
                        if (bTop) { retPos = this.PzPlTopPosLU; }
                        else { retPos = this.PzPlBotPosLU; }
                        break;
                    case 4:
                        if (bTop) { retPos = this.PzPlTopPosCU; }
                        else { retPos = this.PzPlBotPosCU; }
                        break;
                    case 5:
                        if (bTop) { retPos = this.PzPlTopPosCD; }
                        else { retPos = this.PzPlBotPosCD; }
                        break;
                    default:
                        if (bTop) { retPos = this.PzPlTopPosRU; }
                        else { retPos = this.PzPlBotPosRU; }
                        break;
                }
                return retPos;
            }
            /// <summary>
            /// パネルゾーン位置設定
            /// </summary>
            /// <param name="pos"></param>
            /// <param name="nPos">1:右下 2:左下 3:左上 4:中央上 5:中央下 それ以外:右上</param>
            /// <param name="bTop"></param>
            public void SetPzPlPos(XYZ pos, int nPos, bool bTop = true)
            {
                // Uses the same index mapping as GetPzPlPos, so a corner written under one index
                // is read back under the same index.
                switch (nPos)
                {
                    case 1:
                        if (bTop) { this.PzPlTopPosRD = pos; }
                        else { this.PzPlBotPosRD = pos; }
                        break;
                    case 2:
                        if (bTop) { this.PzPlTopPosLD = pos; }
                        else { this.PzPlBotPosLD = pos; }
                        break;
                    case 3:
                        if (bTop) { this.PzPlTopPosLU = pos; }
                        else { this.PzPlBotPosLU = pos; }
                        break;
                    case 4:
                        if (bTop) { this.PzPlTopPosCU = pos; }
                        else { this.PzPlBotPosCU = pos; }
                        break;
                    case 5:
                        if (bTop) { this.PzPlTopPosCD = pos; }
                        else { this.PzPlBotPosCD = pos; }
                        break;
                    default:
                        if (bTop) { this.PzPlTopPosRU = pos; }
                        else { this.PzPlBotPosRU = pos; }
                        break;
                }
            }
            #endregion
        };
        #endregion

        #region 定数
        /// <summary>
        /// CreateTaikoInfo maps H and PIPE to their own families, RBOX to PzBox, and BBOX, BH and
        /// PL to plate-built gaps. NONE disables taikos.
        /// </summary>
        public enum TaikoKind {
            RBOX,
            H,
            PIPE,
            BBOX,
            BH,
            PL,
            NONE
        };

        /// <summary>
        /// Only THROUGH diaphragms enter DiaList and bound taiko gaps, INNER ones are placed but
        /// skipped there, and NONE ones are not built.
        /// </summary>
        public enum DiaKind { THROUGH, INNER, NONE };
        /// <summary>
        /// Selects which through-diaphragm pair the taper uses. NONE makes every gap plate-built.
        /// </summary>
        public enum TaperKind { ALL, TOP, BOTTOM, NONE };

        /// <summary>
        /// The numeric order is the nCutType encoding read by DiaInfo, and (int)CutType is also
        /// passed to SteelPlate.GetFamilyParamValue.
        /// </summary>
        public enum CutKind { NONE, SCALLOP, SLOPE };
        #endregion

    }
}
