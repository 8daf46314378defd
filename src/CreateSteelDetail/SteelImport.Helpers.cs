/*
 * Holds the steel import command's helper routines and its main import flow. Process_NewFile opens
 * a Revit transaction group and calls CreateMain, which loads the model file and family symbols,
 * sets project information and levels, then creates columns, girders and braces. CreateMain then
 * edits sections, builds detail elements and assemblies, and the group is committed only if every
 * stage reports success. The helpers read plates, bolts, plate outlines and brace end points from
 * m_stbModel and map them to Revit elements and family symbols. Dictionaries held by the class
 * (DicStbPlate, DicBuzaiEdit and the anchor symbol caches) keep lookups across calls, so an ID
 * that repeats is resolved only once. Dispose closes the loaded model objects, so it has to come
 * after all import work.
 */
using System;
using System.Windows.Forms;
using System.IO;
using CalStbCLI;
using CreateSteelDetail.Properties;
using RvSteel;
using RvGeom;
using Autodesk.Revit.DB;
using System.Collections.Generic;
using Autodesk.Revit.DB.Structure;
using System.Linq;
using System.Reflection;
using RvCommon;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.Attributes;

namespace CreateSteelDetail
{
    partial class SteelImport : SteelCommandBase, IDisposable
    {
        /// <summary>
        /// SteelBraceの取得
        /// </summary>
        private SteelBrace GetSteelBrace(CCalStbBraceCLI brace)
        {
            SteelBrace rvSteel = null;
            // Detail and None modes find the Revit element through the ELEMENT_ID extended
            // property stored on the model brace. Every other mode uses DicBraceElemFromStb, keyed
            // by the model brace ID. In both cases the as cast yields null when the found element
            // is not a SteelBrace.
            if (ExecuteMode == SteelSystemCommon.ExecuteMode.Detail || ExecuteMode == SteelSystemCommon.ExecuteMode.None)
            {
                //取得したCCalStbブレースから、要素IDを取り出して関連付いたブレースを取得
                CCalStbExtPropertyCLI oStbIdProp = brace.GetExtProperty(SteelCommonConst.ExtPropertyKey.ELEMENT_ID, m_sStbExtIdentifier);
                // A brace without the element-ID property has no Revit counterpart to resolve, so
                // null is returned at once.
                if (oStbIdProp == null) return null;

                rvSteel = GetRvSteel(oStbIdProp) as SteelBrace;
            }
            else
            {
                //ブレースの要素IDを取得し、ブレースを取得する
                ElementId eleBrace = null;
                // A brace ID missing from the dictionary also gives null.
                if (!DicBraceElemFromStb.TryGetValue(brace.GetId(), out eleBrace)) return null;
                rvSteel = GetRvSteelFromElementId(eleBrace) as SteelBrace;
            }

            return rvSteel;
        }

        /// <summary>
        /// ボルト情報を取得
        /// </summary>
        private List<UV> GetStbBolt(int idBolt, int idBoltNum, ref int nKind, ref int nAncType, ref int nKei,
            ref double dLeng, ref Material mateBolt, ref double dWeight)
        {
            // Delegates to the overload that also reports the material name; the name lands in
            // this local and is dropped.
            string sMateName = "";
            return GetStbBolt(idBolt, idBoltNum, ref nKind, ref nAncType, ref nKei, ref dLeng, ref mateBolt, ref sMateName, ref dWeight);
        }

        /// <summary>
        /// ボルト情報を取得（材料名も取得）
        /// </summary>
        private List<UV> GetStbBolt(int idBolt, int idBoltNum, ref int nKind, ref int nAncType, ref int nKei,
            ref double dLeng, ref Material mateBolt, ref string sMateName, ref double dWeight)
        {
            // All lookup work is done by SteelCommonFuncs.GetStbBolt against the loaded model and
            // MaterialMgr; the ref arguments carry its results straight back to the caller.
            return SteelCommonFuncs.GetStbBolt(m_stbModel, MaterialMgr, idBolt, idBoltNum,
                ref nKind, ref nAncType, ref nKei, ref dLeng, ref mateBolt, ref sMateName, ref dWeight);

        }

        /// <summary>
        /// PL情報を取得
        /// </summary>
        protected bool GetStbPlate(int id, out double dThick, out double dWidth, out double dHeight, out string sStrength, out Material mate,
            out int nCutType, out double dCutLen, out int nKind, out int nIdCoord, out int nIdCoordNum)
        {
            // Every out value gets a neutral default first (zero sizes, empty strength, null
            // material, coordinate ID -1), so callers see defined values even when false is
            // returned.
            dThick = 0.0;
            dWidth = 0.0;
            dHeight = 0.0;
            sStrength = string.Empty;
            mate = null;
            nCutType = 0;
            dCutLen = 0.0;
            nKind = 0;
            nIdCoord = -1;
            nIdCoordNum = 0;

            // Negative IDs mean no plate, so no lookup is made.
            if (id < 0) return false;

            //取得済みのStbプレートが設定されている場合はそちらを使う
            CCalStbPlateCLI stbPlate = null;
            // DicStbPlate caches the plate for each ID, and a hit skips the model search. A miss
            // asks FindPlates for one plate and keeps the first non-null entry.
            if (DicStbPlate.TryGetValue(id, out stbPlate) == false)
            {
                //ＩＤからＰＬを取得
                IList<CCalStbPlateCLI> plates = m_stbModel.GetMembers().GetPlates().FindPlates(id, 1);
                // When the result is null or empty nothing is cached, so the next call with this
                // ID searches the model again.
                if (plates == null || plates.Count <= 0) return false;

                //取得したPLをチェックし１個目を返す
                stbPlate = null;
                foreach (CCalStbPlateCLI plate in plates)
                {
                    if (plate == null) continue;
                    stbPlate = plate;
                    break;
                }
                // The entry is added even when every returned plate was null. A later call with
                // the same ID then hits the cache, gets null and returns false without searching
                // again.
                DicStbPlate.Add(id, stbPlate);
            }

            if (stbPlate == null) return false;

            //取得したプレートの情報を設定
            dThick = stbPlate.GetTick();
            dWidth = stbPlate.GetWidth();
            dHeight = stbPlate.GetHeight();
            sStrength = stbPlate.GetStrength();
            // The Revit material comes from the strength string through GetSteelMaterial, the same
            // lookup that other callers of this class use.
            mate = GetSteelMaterial(sStrength);
            nCutType = stbPlate.GetCutType();
            dCutLen = stbPlate.GetCutLen();
            nKind = stbPlate.GetKind();
            // nIdCoord and nIdCoordNum are the inputs GetStbCoord takes to build the plate
            // outline.
            nIdCoord = stbPlate.GetIdCoord();
            nIdCoordNum = stbPlate.GetIdCoordNum();

            return true;
        }

        protected bool GetStbPlate(int id, out double dThick, out double dWidth, out double dHeight, out Material mate,
            out int nCutType, out double dCutLen, out int nKind, out int nIdCoord, out int nIdCoordNum)
        {
            // Convenience overload for callers that do not need the strength string.
            string sStrength;
            return GetStbPlate(id, out dThick, out dWidth, out dHeight, out sStrength, out mate,
                out nCutType, out dCutLen, out nKind, out nIdCoord, out nIdCoordNum);
        }

        /// <summary>
        /// StbのCoordsからRvPolugon情報を作成する。
        /// </summary>
        protected int GetStbCoord(out RvPolygon rvPoly, int nIdCoord, int nIdCoordNum)
        {
            // rvPoly is assigned a new empty polygon before any check, so a failing call still
            // hands back a polygon object.
            rvPoly = new RvPolygon();

            //座標情報がない
            if (nIdCoord < 0)
            {
                // Return codes are -1 for no coordinate ID, -2 for no coordinates found, -3 for
                // vertices too far apart, -4 for a failed shape check, and 0 for success. The
                // logging overload below picks its message from these codes.
                return -1;
            }

            //ＩＤからＰＬ座標を取得
            IList<CCalStbCoordCLI> coords = m_stbModel.GetMembers().GetCoords().FindCoords(nIdCoord, nIdCoordNum);

            //取得した座標がない
            if (coords == null || coords.Count <= 0)
            {
                return -2;
            }

            //取得した座標をチェックし、形状を作る
            foreach (CCalStbCoordCLI coord in coords)
            {
                //RvPolygonに設定するＰＬの形状を設定し、
                RvPolygon.VertexType nCutType = RvPolygon.VertexType.POINT;
                // Cut type codes 1, 2 and 3 map to SCALLOP, CUT and FILLET. Any other value, 0
                // included, leaves the vertex a plain POINT.
                int nStbCutType = coord.GetCutType();
                if (nStbCutType == 1)
                {
                    nCutType = RvPolygon.VertexType.SCALLOP;
                }
                else if (nStbCutType == 2)
                {
                    nCutType = RvPolygon.VertexType.CUT;
                }
                else if (nStbCutType == 3)
                {
                    nCutType = RvPolygon.VertexType.FILLET;
                }
                // The cut length is passed with every vertex, whatever its type.
                double dCutLen = coord.GetCutLen();

                //Coodsは座標単体で持っているため、要素の移動量を加算する必要がない
                XYZ stbCoord = new XYZ(coord.GetPosX(), coord.GetPosY(), coord.GetPosZ());

                //形状構築
                rvPoly.AddVertex(stbCoord, nCutType, dCutLen);
            }

            //ＰＬ座標を閉じる
            rvPoly.Closed();

            //頂点間の距離をチェック
            string strChkAlwP = SteelSystemCommon.Instance.GetParamValue(SteelSystemCommon.ParamKey.PLATE_CHECK_ALW);
            string strChkAlw;
            // An absent or empty PLATE_CHECK_ALW setting falls back to the text 2000, which is
            // then parsed as the allowed vertex distance. A setting that is not numeric makes
            // double.Parse throw.
            if (strChkAlwP == null || strChkAlwP.Length <= 0)
            {
                //もし取得出来なかった場合は2000
                strChkAlw = "2000";
            }
            else
            {
                strChkAlw = strChkAlwP;
            }
            int error = -1;
            // The distance check runs before CheckPolygon, so an outline that fails both checks
            // reports -3. The value CheckVertexDistance writes into error is not used here.
            if (!rvPoly.CheckVertexDistance(ref error, double.Parse(strChkAlw)))
            {
                return -3;
            }

            //ＰＬ形状のチェック
            if (rvPoly.CheckPolygon() != 0)
            {
                // Any non-zero result from CheckPolygon is reported as -4.
                return -4;
            }

            return 0;
        }

        /// <summary>
        /// Wraps the plain overload and only adds logging on failure; the return code passes
        /// through unchanged.
        /// </summary>
        public int GetStbCoord(out RvPolygon rvPoly, int nIdCoord, int nIdCoordNum,
                string sFamType, int nHostElemId = 0, int nSelfElemId = 0)
        {
            //Ｓｔｂ座標情報から、構築
            int ret = GetStbCoord(out rvPoly, nIdCoord, nIdCoordNum);
            if (ret != 0 || rvPoly == null)
            {
                string sSelfElemId = "";
                // IDs of 0 or below count as absent and leave the suffix empty, so the message
                // then carries only the type name.
                if (nSelfElemId > 0)
                {
                    sSelfElemId = string.Format(", 要素ID[{0}]", nSelfElemId);
                }

                string sHostElemId = "";
                if (nHostElemId > 0)
                {
                    sHostElemId = string.Format(", ホスト要素ID[{0}]", nHostElemId);
                }

                // The distance and shape failures (-3, -4) name the element itself. The generic
                // failure (-1, -2) names the host element instead.
                if (ret == -3)
                {
                    LogTrace(true, SteelLogOut.HeaderGus, "ＰＬ形状の頂点間が大きく離れているため除外しました。タイプ名[{0}]{1}", sFamType, sSelfElemId);
                }
                else if (ret == -4)
                {
                    LogTrace(true, SteelLogOut.HeaderGus, "ＰＬ形状にねじれ・くびれがあるため除外しました。タイプ名[{0}]{1}", sFamType, sSelfElemId);
                }
                else
                {
                    LogTrace(true, SteelLogOut.HeaderGus, "ＰＬ形状の取得に失敗しました。タイプ名[{0}]{1}", sFamType, sHostElemId);
                }
            }
            return ret;
        }

        /// <summary>
        /// 材質から材料を検索
        /// </summary>
        public Material GetSteelMaterial(string sStrength)
        {
            // Thin wrapper over SteelCommonFuncs.GetSteelMaterial that uses this command's
            // MaterialMgr.
            return SteelCommonFuncs.GetSteelMaterial(MaterialMgr, sStrength, true);
        }

        /// <summary>
        /// ボルトファミリシンボル取得
        /// </summary>
        /// <param name="nBoltKei"></param>
        /// <param name="kind"></param>
        /// <returns></returns>
        public FamilySymbol GetFamilySymbolBolt(int nBoltKei, SteelDefine.FamilyKind kind = SteelDefine.FamilyKind.HTB,
            double dLeng = 0.0, Material mat = null, Transaction transObj = null)
        {
            // Without a family definition for the kind there is no family name to search, so null
            // is returned.
            SteelDefine.FamilyDefine def = SteelDefine.Instance.GetFamilyDefine(kind);
            if (def == null) return null;

            //HTB記号取得
            string htbSymbol = GetSymbolBoltName(nBoltKei, kind);

            FamilySymbol symbol = null;
            //アンカーの場合は、パラメータの取得先が別ファミリなので別処理とする
            if (kind == SteelDefine.FamilyKind.ANC || kind == SteelDefine.FamilyKind.ANCJ || kind == SteelDefine.FamilyKind.ANCL || kind == SteelDefine.FamilyKind.ANCLA)
            {
                // Anchor kinds resolve their symbol in two steps. First a diameter symbol is found
                // by name and cached per anchor kind, and its ID feeds the parameter values. Then
                // a type that matches those values and the material is found in, or added to,
                // ListAncBoltFamSymbolInfo.
                string sKeyD = def.GetParameterName(SteelDefine.ParamKey.D, true);

                //ボルト径区分のキー情報を取得
                bool isExist = false;
                ElementId focerId = null;
                // Each anchor kind keeps its own dictionary from symbol name to the diameter
                // symbol's ElementId; plain ANC uses ListAncBoltKeiFamSymbolInfo.
                if (kind == SteelDefine.FamilyKind.ANCJ)
                {
                    isExist = ListAncJBoltKeiFamSymbolInfo.TryGetValue(htbSymbol, out focerId);
                }
                else if (kind == SteelDefine.FamilyKind.ANCL)
                {
                    isExist = ListAncLBoltKeiFamSymbolInfo.TryGetValue(htbSymbol, out focerId);
                }
                else if (kind == SteelDefine.FamilyKind.ANCLA)
                {
                    isExist = ListAncLABoltKeiFamSymbolInfo.TryGetValue(htbSymbol, out focerId);
                }
                else
                {
                    isExist = ListAncBoltKeiFamSymbolInfo.TryGetValue(htbSymbol, out focerId);
                }

                //該当の種別が存在していない場合は、ないので作成する
                if (!isExist || focerId == (ElementId)null)
                {
                    //名称からファミリシンボルを取得（Ｄを取得するのにファミリパラメータ名はいらない）
                    FamilySymbol tmpSymbol = SymbolMgr.GetFamilySymbol(def.Name, htbSymbol, null, sKeyD, transObj);
                    // On a cache miss the diameter symbol is fetched through SymbolMgr by family
                    // name and symbol name with only the D parameter key. A null symbol or ID ends
                    // the call with null, and nothing is cached.
                    if (tmpSymbol == null) return null;

                    focerId = tmpSymbol.Id;
                    if (focerId == (ElementId)null) return null;

                    //ＨＴＢ記号とのセットで設定
                    if (kind == SteelDefine.FamilyKind.ANCJ)
                    {
                        // Stores the ID so that later calls with the same kind and diameter skip
                        // SymbolMgr.
                        ListAncJBoltKeiFamSymbolInfo[htbSymbol] = focerId;
                    }
                    else if (kind == SteelDefine.FamilyKind.ANCL)
                    {
                        ListAncLBoltKeiFamSymbolInfo[htbSymbol] = focerId;
                    }
                    else if (kind == SteelDefine.FamilyKind.ANCLA)
                    {
                        ListAncLABoltKeiFamSymbolInfo[htbSymbol] = focerId;
                    }
                    else
                    {
                        ListAncBoltKeiFamSymbolInfo[htbSymbol] = focerId;
                    }
                }

                //ファミリタイプ名を取得
                // ファミリパラメータ名を取得（Ｄ,Ｌ）アンカーの場合は別ファミリなのでパラメータ取得先変更
                string param;
                // The comparison record combines the material with the family parameter values
                // derived from kind, dLeng and the diameter symbol ID. The value written to param
                // is not used here.
                SteelFamilySymbolInfo compareSymInfo = new SteelFamilySymbolInfo(kind);
                compareSymInfo.SetCompareInfo(SteelBolt.GetFamilyParamValue(out param, kind, dLeng, focerId), mat);

                string typeName = string.Empty;
                isExist = false;
                // Linear search over one list shared by all four anchor kinds. The first record
                // that IsEqual accepts supplies both the type name and the symbol.
                foreach (SteelFamilySymbolInfo symbolInfo in this.ListAncBoltFamSymbolInfo)
                {
                    isExist = symbolInfo.IsEqual(compareSymInfo);
                    if (isExist)
                    {
                        typeName = symbolInfo.FamilyType;
                        symbol = symbolInfo.FamilySymbol;
                        break;
                    }
                }

                if (!isExist)
                {
                    //命名規約からタイプ名を取得
                    this.SteelNaming.GetTypeName(SteelSystemCommon.ParamKey.NAMING_ABOLT, ref typeName);
                    this.SteelNaming.CountUp(SteelSystemCommon.ParamKey.NAMING_ABOLT);

                    //指定した名称のファミリ、ファミリタイプを作成
                    symbol = SymbolMgr.GetFamilySymbol(def.Name, typeName, compareSymInfo.FamilyParam, transObj);
                }

                //作成したファミリ記号をリストに留めておく
                compareSymInfo.FamilyName = def.Name;
                // The record is filled in on both paths but appended only when it is new, so each
                // distinct combination of parameters and material is stored once.
                compareSymInfo.FamilyType = typeName;
                compareSymInfo.FamilySymbol = symbol;
                if (!isExist) this.ListAncBoltFamSymbolInfo.Add(compareSymInfo);
            }
            else
            {
                //通常のボルト
                symbol = SymbolMgr.GetFamilySymbolSubTrans(def.Name, htbSymbol);
            }

            // Null comes back when the anchor path cannot resolve a symbol. Ordinary bolts are
            // looked up through GetFamilySymbolSubTrans by family and symbol name alone, so dLeng,
            // mat and transObj matter only for anchors.
            return symbol;
        }

        /// <summary>
        /// ボルトの「記号名」を返す
        /// ANCの場合はアンカー記号の接頭辞、通常の場合はＨＴＢ記号の接頭辞にボルト径を付ける。
        /// </summary>
        public string GetSymbolBoltName(int nBoltKei, SteelDefine.FamilyKind kind = SteelDefine.FamilyKind.HTB)
        {
            // The HTB prefix is read first and replaced by the anchor prefix for the four anchor
            // kinds. For example, an anchor prefix P with diameter 20 gives P20, and that name is
            // the key for the anchor caches in GetFamilySymbolBolt.
            string sSymPrefix = SystemCommon.GetParamValue(SteelSystemCommon.ParamKey.HTB_PREFIX);
            if (kind == SteelDefine.FamilyKind.ANC || kind == SteelDefine.FamilyKind.ANCJ || kind == SteelDefine.FamilyKind.ANCL || kind == SteelDefine.FamilyKind.ANCLA)
            {
                sSymPrefix = SystemCommon.GetParamValue(SteelSystemCommon.ParamKey.ANC_PREFIX);
            }

            return string.Format("{0}{1}", sSymPrefix, nBoltKei.ToString());
        }
        /// <summary>
        /// Places a tag for a base plate in the confirmation plan view of the column's base level.
        /// Returns -1 when there is no confirmation view, no tag symbol, or tag creation throws.
        /// Otherwise it returns 0, including when the level or plan view is missing or the tag
        /// comes back null.
        /// </summary>
        public int AddConfimationViewBasePL(SteelColm steelColm, Element baseElem, string sBaseName)
        {
            if (ConfimationView == null) return -1;

            // The four leader offsets are read from settings with double.Parse, which throws on an
            // empty or non-numeric value before any tag work starts.
            double elbx = double.Parse(SteelSystemCommon.Instance.GetParamValue(SteelSystemCommon.ParamKey.BPL_CONFLEADER_ELBX));
            double elby = double.Parse(SteelSystemCommon.Instance.GetParamValue(SteelSystemCommon.ParamKey.BPL_CONFLEADER_ELBY));
            double textx = double.Parse(SteelSystemCommon.Instance.GetParamValue(SteelSystemCommon.ParamKey.BPL_CONFLEADER_TEXTX));
            double texty = double.Parse(SteelSystemCommon.Instance.GetParamValue(SteelSystemCommon.ParamKey.BPL_CONFLEADER_TEXTY));

            //タグファミリシンボル取得
            FamilySymbol symbol = null;
            // The tag type comes from the TagConnect family definition, looked up by its family
            // and type name.
            SteelDefine.FamilyDefine def = SteelDefine.Instance.GetFamilyDefine(SteelDefine.FamilyKind.TagConnect);
            if (def != null)
            {
                symbol = SymbolMgr.GetFamilySymbol(def.Name, def.TypeName);
            }
            if (symbol == null)
            {
                LogTraceDebug(SteelLogOut.HeaderEditBase, "構造接合のタグファミリが取得できませんでしたので、タグ付を行いません。");
                return -1;
            }

            RvIndependentTag tag = new RvIndependentTag(DbDoc, null);
            if (tag != null)
            {
                //基準レベルからビューを取得
                Level level = steelColm.GetFamilyBaseLevel();
                if (level != null)
                {
                    Autodesk.Revit.DB.View viewPlan = this.ConfimationView.GetViewPlan(level);
                    if (viewPlan != null)
                    {
                        //タグを配置する座標を計算
                        XYZ elbow = RvGeom.RvGeomFuncs.FeetToMm(steelColm.GetColmPoint(0));
                        // The elbow sits at column point 0 after FeetToMm. The leader point is
                        // offset from it by (elbx, elby), and the text head by a further (textx,
                        // texty). For example, elbow (1000, 2000, 0) with elbx 300, elby 0, textx
                        // 500 and texty 200 gives point (1300, 2000, 0) and head (1800, 2200, 0).
                        XYZ tagPoint = elbow + new XYZ(elbx, elby, 0);
                        XYZ tagHead = tagPoint + new XYZ(textx, texty, 0);

                        //タグをビューに配置
                        string errMsg = "";

                        // Revit lets a SubTransaction start only inside an open Transaction, so
                        // the caller must already have one running.
                        using (SubTransaction trans = new SubTransaction(DbDoc))
                        {
                            trans.Start();
                            try
                            {
                                //タグ生成
                                IndependentTag dimTags = tag.Create(ref errMsg, viewPlan, baseElem, tagHead, tagPoint, elbow,
                                    TagMode.TM_ADDBY_CATEGORY, TagOrientation.Horizontal, true, symbol.Id);
                                // A null tag is logged, but the sub-transaction still commits and
                                // the method still returns 0.
                                if (dimTags == null)
                                {
                                    LogTrace(true, SteelLogOut.HeaderEditBase, Resources.IMP_BPL_VIEW_ERR2, sBaseName);
                                }

                                trans.Commit();
                            }
                            catch (Exception ex)
                            {
                                // Any exception is logged at debug level and the sub-transaction
                                // is rolled back, so a failed tag leaves no partial change.
                                LogTraceDebug(SteelLogOut.HeaderEditBase, ex.Message);
                                trans.RollBack();
                                return -1;
                            }
                        }
                    }
                }
            }
            return 0;
        }
        /// <summary>
        /// STBブレースの向きを取得
        /// </summary>
        /// <param name="stbBrace">Stbブレース</param>
        /// <param name="steelbrace">作成したブレース</param>
        /// <returns>反転しているか</returns>
        public bool IsBraceReverse(CCalStbBraceCLI stbBrace, SteelBrace steelbrace)
        {
            // These arrays are replaced by GetBracePoint's out parameters, and only seNodePt is
            // used afterwards.
            int[] nIdNode = new int[2];
            XYZ[] offset = new XYZ[2];
            XYZ[] seNodePt = new XYZ[2];
            XYZ[] seAnaPt = new XYZ[2];

            // Stbブレースの端点情報取得
            GetBracePoint(stbBrace, out nIdNode, out offset, out seNodePt, out seAnaPt);

            // 生成後ブレースの端点情報取得
            XYZ[] seAnaPt2 = new XYZ[2];
            // The created brace's analytical end points are compared with the model node points to
            // decide its direction.
            steelbrace.GetAnalyticalPoint(out seAnaPt2[0], out seAnaPt2[1], true);

            XYZ[] outPnt = new XYZ[2];
            // outPnt holds two null entries and is thrown away, so only the boolean result matters
            // here.
            return IsNodeReverse(steelbrace, seNodePt, seAnaPt2, ref outPnt);
        }

        /// <summary>
        /// Stbブレースの端点情報取得
        /// </summary>
        /// <param name="stbBrace">Stbブレース</param>
        /// <param name="nIdNode">始終点のノードID</param>
        /// <param name="offset">始終点のオフセット</param>
        /// <param name="seNodeMM">ノードの座標</param>
        /// <param name="sePntMM">オフセットを適用したブレース端部の座標</param>
        /// <returns>成否</returns>
        private bool GetBracePoint(CCalStbBraceCLI stbBrace, out int[] nIdNode, out XYZ[] offset, out XYZ[] seNodeMM, out XYZ[] sePntMM)
        {
            // The arrays are allocated before validation, so on a false return the point entries
            // stay null.
            nIdNode = new int[2];
            offset = new XYZ[2];
            seNodeMM = new XYZ[2];
            sePntMM = new XYZ[2];

            nIdNode[0] = stbBrace.GetIdNodeStart();
            nIdNode[1] = stbBrace.GetIdNodeEnd();
            // A node ID below 1 means a missing end node and fails the call.
            if (nIdNode[0] < 1 || nIdNode[1] < 1)
            {
                return false;
            }

            //始終点ノードオフセット値
            offset[0] = RvGeom.RvGeomFuncs.GetCheckXYZ(stbBrace.GetOffsetStartX(), stbBrace.GetOffsetStartY(), stbBrace.GetOffsetStartZ(), false);
            offset[1] = RvGeom.RvGeomFuncs.GetCheckXYZ(stbBrace.GetOffsetEndX(), stbBrace.GetOffsetEndY(), stbBrace.GetOffsetEndZ(), false);

            //始終点Stb座標
            for (int nSe = 0; nSe < 2; nSe++)
            {
                // Each end point is its node position plus that end's offset, added component by
                // component. For example, node (0, 0, 3000) with offset (0, 50, -100) gives (0,
                // 50, 2900).
                seNodeMM[nSe] = GetStbNodePoint(nIdNode[nSe]);
                //オフセット値を位置に適用
                sePntMM[nSe] = RvGeom.RvGeomFuncs.GetXYZ(seNodeMM[nSe].X + offset[nSe].X, seNodeMM[nSe].Y + offset[nSe].Y, seNodeMM[nSe].Z + offset[nSe].Z);
            }
            return true;
        }

        /// <summary>
        /// 指定された情報から、始終点が反転しているか判定する
        /// </summary>
        /// <param name="steel">Steel</param>
        /// <param name="seNodeMM">ノード情報</param>
        /// <param name="anaPntMM">解析線情報</param>
        /// <param name="sePnt">反転したら入れ替えて返す</param>
        /// <returns>反転したか</returns>
        static public bool IsNodeReverse(RvSteel.RvSteel steel, XYZ[] seNodeMM, XYZ[] anaPntMM, ref XYZ[] sePnt)
        {
            // Starts as not reversed. A missing vector on either side returns false before the
            // mirror check runs.
            bool reverse = false;

            //それぞれの始終点情報からベクトルを算出
            XYZ seVec = RvGeomFuncs.GetVector(seNodeMM[0], seNodeMM[1]);
            XYZ anaVec = RvGeomFuncs.GetVector(anaPntMM[0], anaPntMM[1]);
            if (seVec == null || anaVec == null) return reverse;

            //ベクトルの向きから反転しているかどうかを確認する
            if (seVec.DotProduct(anaVec) < 0.0)
            {
                // A negative dot product means the two directions point more than 90 degrees
                // apart, so the ends count as swapped and sePnt's two entries are exchanged. For
                // example, (1, 0, 0) against (-1, 0, 0) gives -1, so reverse becomes true.
                reverse = true;
                RvCommon.RvCommonFuncs.Swap(ref sePnt[0], ref sePnt[1]);
            }

            //ミラー時は始点終点が逆
            FamilyInstance fam = steel.FamilyInstance;
            SteelDefine.FamilyDefine def = SteelDefine.Instance.GetFamilyDefine(fam);
            // A mirrored instance of a side-dependent family flips the result once more, so a
            // swapped and mirrored member ends up not reversed. sePnt keeps its earlier swap in
            // that case.
            if (fam.Mirrored && def.IsSideDepend())
            {
                reverse = !reverse;
            }

            return reverse;
        }

        /// <summary>
        /// StbElementから拡張属性情報を取得する
        /// </summary>
        private static XYZ GetExtPropPoint(CCalStbElementCLI stbElement, string strKey)
        {
            // Uses the extended-property identifier m_sStbExtIdentifier, the same one this class
            // uses for its ELEMENT_ID lookups.
            return RvSteel.RvSTBridge.GetExtPropPoint(stbElement, strKey, m_sStbExtIdentifier);
        }

        /// <summary>
        /// 指定したFamilyInstanceから、Stbの柱を取得する
        /// </summary>
        public virtual void GetStbColumn(out CCalStbColumnCLI stbInfo, ElementId judgeElmId)
        {
            // stbInfo stays null when the ID is not a FamilyInstance, or when no column or post
            // carries a matching ELEMENT_ID property.
            stbInfo = null;

            FamilyInstance instance = DbDoc.GetElement(judgeElmId) as FamilyInstance;
            if (instance == null) return;

            CCalStbExtPropertyCLI stbId = null;
            IList<CCalStbColumnCLI> stbColumns = m_stbModel.GetMembers().GetColumns().GetColumns();
            // Linear scan over every model column. The stored integer ID is widened to long to
            // build an ElementId for comparison with judgeElmId.
            foreach (CCalStbColumnCLI column in stbColumns)
            {
                stbId = column.GetExtProperty(SteelCommonConst.ExtPropertyKey.ELEMENT_ID, m_sStbExtIdentifier);
                if (stbId == null) continue;
                if (new ElementId((long)stbId.GetIntValue()) != judgeElmId) continue;
                stbInfo = column;
                break;
            }

            if (stbInfo == null)
            {
                //取得できなかったので、ポストタイプで再検索
                IList<CCalStbPostCLI> stbPosts = m_stbModel.GetMembers().GetPosts().GetPosts();
                // Posts are searched only when no column matched, and the first post with the same
                // ID is taken.
                foreach (CCalStbPostCLI post in stbPosts)
                {
                    stbId = post.GetExtProperty(SteelCommonConst.ExtPropertyKey.ELEMENT_ID, m_sStbExtIdentifier);
                    if (stbId == null) continue;

                    if (new ElementId((long)stbId.GetIntValue()) != judgeElmId) continue;
                    stbInfo = post;
                    return;
                }
            }
        }

        /// <summary>
        /// 拡張情報のパネルゾーンのフラグを取得する
        /// </summary>
        private bool IsBuzaiEdit(ElementId elmId, int nSe)
        {
            // The default is editable in Normal mode and not editable in the single-create modes.
            bool isEdit = true;

            if (ProcessMode != enProcessMode.Normal)
            {
                //単品作成では初期値を非編集とする
                isEdit = false;
            }

            // A null ID returns the mode default and is not cached.
            if (elmId == (ElementId)null)
            {
                return isEdit;
            }

            //処理の中でキャッシュを持っているので、該当情報の有無を確認
            Tuple<bool, bool> pairEdit;
            // DicBuzaiEdit caches a start/end pair for each element. On a hit, nSe 0 selects the
            // start flag and any other value selects the end flag.
            if (DicBuzaiEdit.TryGetValue(elmId, out pairEdit))
            {
                if (nSe == 0) isEdit = pairEdit.Item1;
                else isEdit = pairEdit.Item2;
                return isEdit;
            }

            bool flgS, flgE;
            // On a miss each mode computes both end flags once and caches them. In these branches
            // only nSe 0 and 1 pick a flag; other values keep the default.
            if (ProcessMode == enProcessMode.SingleCreateBase)
            {
                //基礎修正の場合
                IsBaseEdge(elmId, out flgS, out flgE);
                if (nSe == 0)
                {
                    isEdit = flgS;
                }
                else if (nSe == 1)
                {
                    isEdit = flgE;
                }
                pairEdit = new Tuple<bool, bool>(flgS, flgE);
                DicBuzaiEdit.Add(elmId, pairEdit);
            }
            else if (ProcessMode == enProcessMode.SingleCreatePanelZone)
            {
                //パネルゾーン作成の場合
                IsPanelZone(elmId, out flgS, out flgE);
                if (nSe == 0)
                {
                    isEdit = flgS;
                }
                else if (nSe == 1)
                {
                    isEdit = flgE;
                }

                pairEdit = new Tuple<bool, bool>(flgS, flgE);
                DicBuzaiEdit.Add(elmId, pairEdit);
            }
            else if (ProcessMode == enProcessMode.Normal)
            {
                // In Normal mode an element with a panel-zone arrangement stores inverted flags,
                // so a flagged end is not edited here. For example, flgS true and flgE false store
                // (false, true), and nSe 1 then returns true.
                if (IsPzArrangement(elmId, out flgS, out flgE))
                {
                    //パネルゾーン配置の場合は反転させる
                    if (nSe == 0)
                    {
                        isEdit = !flgS;
                    }
                    else if (nSe == 1)
                    {
                        isEdit = !flgE;
                    }
                    pairEdit = new Tuple<bool, bool>(!flgS, !flgE);
                    DicBuzaiEdit.Add(elmId, pairEdit);
                }
                else
                {
                    // Without a panel-zone arrangement, both ends take the default of true.
                    pairEdit = new Tuple<bool, bool>(isEdit, isEdit);
                    DicBuzaiEdit.Add(elmId, pairEdit);
                }
            }

            // Process modes not handled above cache nothing and return the default.
            return isEdit;
        }

        /// <summary>
        /// プロジェクト情報の反映を実施する（Stb構図情報）
        /// </summary>
        /// <returns></returns>
        private bool ProcessCommon()
        {
            // The project name is copied exactly as read, even if empty, whereas CreateMain sets
            // it only when non-empty.
            CCalStbCommonCLI stbCommon = m_stb.GetRoot().GetCommon();

            //プロジェクト情報の設定
            Document docObj = this.DbDoc;
            // Revit allows a document property to change only inside an open transaction.
            docObj.ProjectInformation.Name = stbCommon.GetProjectName();

            return true;
        }

        /// <summary>
        /// 読み込んだStbファイルの情報を走査する
        /// </summary>
        private void LogStBridge(CCalStbManagerCLI stbMgr)
        {
            //Ｓｔｂ構図
            CCalStbRootCLI stbRoot = m_stb.GetRoot();

            //バージョン
            int stbVersion = stbRoot.GetVersion();

            //構図
            this.ProcessCommon();

            //Ｓｔｂモデル
            CCalStbModelCLI stbModel = stbRoot.GetModel();

            //節点
            IDictionary<int, CCalStbNodeCLI> stbNode = stbModel.GetNodes().GetNodes();
            foreach (int key in stbNode.Keys)
            {
            }

            //通心
            CCalStbAxesCLI stbAxes = stbModel.GetAxes();
            foreach (CCalStbXAxisCLI xyz in stbAxes.GetXAxes())
            {
            }
            foreach (CCalStbYAxisCLI yxz in stbAxes.GetYAxes())
            {
            }
            foreach (CCalStbDrawingAxisCLI input in stbAxes.GetDrawingAxis())
            {
            }

            //階
            foreach (CCalStbStoryCLI kai in stbModel.GetStories().GetStories())
            {
            }

            //部材
            CCalStbMembersCLI stbMembers = stbModel.GetMembers();
            foreach (CCalStbColumnCLI stbC in stbMembers.GetColumns().GetColumns())
            {
            }
            foreach (CCalStbPostCLI stbP in stbMembers.GetPosts().GetPosts())
            {
            }

            //断面
            CCalStbSectionsCLI stbSection = stbModel.GetSections();
            foreach (CCalStbSecColumnSCLI stbSec in stbSection.GetSecColumnS())
            {
            }
            foreach (CCalStbSecSteelCLI stbSecRoll in stbSection.GetSecSteels())
            {
                foreach (CCalStbSecRollHCLI stbSec1 in stbSecRoll.GetSecRollH())
                {
                }
            }
        }

        /// <summary>
        /// Standard dispose pattern: resources are released through Dispose(true), then
        /// finalization is suppressed.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// 参照しているオブジェクトを解放する
        protected virtual void Dispose(bool disposing)
        {

            // マネージオブジェクトの解放
            if (disposing == true)
            {
                // Only an explicit Dispose closes the three model objects; with disposing false
                // nothing is released.
                m_stb.Close();
                m_stbRoot.Close();
                m_stbModel.Close();
            }
        }

        //--------------------------------- メイン
        /// <summary>
        /// インポート処理開始
        /// </summary>
        private ErrorCode Process_NewFile(SteelSystemCommon.ExecuteMode nExeMode = SteelSystemCommon.ExecuteMode.Detail)
        {
            // Success is the starting value, and it is returned unchanged if the group does not
            // start and CreateMain never runs.
            ErrorCode retCode = ErrorCode.Success;

            // A new assembly manager is made for each import run, before any transaction begins.
            this.AssemblyMgr = CreateAssemblyManager();

            // Every transaction of the import runs inside one group. On Success the group is
            // assimilated into a single undo step. On any other code, Cancel included, everything
            // is rolled back.
            using (TransactionGroup tg = new TransactionGroup(this.DbDoc, "ImportNewGrp"))
            {
                TransactionStatus tgStatus = tg.Start();
                if (tgStatus == TransactionStatus.Started)
                {
                    retCode = CreateMain(nExeMode);

                    if (retCode == ErrorCode.Success)
                    {
                        if (tg != null) tg.Assimilate();
                    }
                    else
                    {
                        if (tg != null) tg.RollBack();
                    }
                }
            }

            return retCode;
        }

        /// <summary>
        /// メインのプログレスゲージ
        /// </summary>
        /// <returns></returns>
        private ErrorCode CreateMain(SteelSystemCommon.ExecuteMode nExeMode)
        {
            // The progress bar is disposed when this block exits, on every return path.
            using (RvTreadProgressBar bar = new RvTreadProgressBar())
            {
                //stb読み込み
                bar.SetInfo(nExeMode == SteelSystemCommon.ExecuteMode.Detail ?
                            "すけるTON ⇒ Revitインポート" :
                            "インポート処理",
                            Resources.IMP_PROG_STB_READ, 0, 100, 0, true);
                //Revitのウィンドウハンドルを親にして表示する
                RvWindowHandle mainWindowHandle = RvCommonFuncs.GetRevitWindowHandle();
                bar.Show(mainWindowHandle);
                // A failed model load stops the run before anything is created.
                if (!this.LoadStb())
                {
                    return ErrorCode.LoadStb;
                }
                if (bar.Canceled) return ErrorCode.Cancel;

                //ファミリシンボルをすべて取得
                int nValue = m_prgAdd + (int)(m_prgPower * 10);
                // Main progress positions are m_prgAdd plus m_prgPower times 10, 20, and so on up
                // to 100. For example, m_prgAdd 0 and m_prgPower 1 give 10 for symbols and 100 at
                // the end.
                bar.SetPos(Resources.IMP_PROG_CREATE_SYMBOL, nValue);
                if (!this.LoadFamilySymbol(bar)) return ErrorCode.LoadFamilySymbol;
                if (bar.Canceled) return ErrorCode.Cancel;

                //プロジェクト情報の設定
                nValue = m_prgAdd + (int)(m_prgPower * 20);
                bar.SetPos(Resources.IMP_PROG_SET_PROJECT, nValue);
                ProjectInfo docInfo = this.DbDoc.ProjectInformation;
                if (docInfo != null)
                {
                    // Project name and author are set only for non-empty values, in their own
                    // committed transaction inside the group.
                    using (Transaction docTrans = new Transaction(this.DbDoc, "ProjectInfo"))
                    {
                        if (docTrans != null && docTrans.Start() == TransactionStatus.Started)
                        {
                            //プロジェクト情報の設定
                            string strProjName = m_stbRoot.GetCommon().GetProjectName();
                            if (strProjName != null && strProjName.Length > 0)
                            {
                                docInfo.Name = strProjName;
                            }

                            //アプリ情報の設定
                            string appName = m_stbRoot.GetCommon().GetAppName();
                            if (appName != null && appName.Length > 0)
                            {
                                docInfo.Author = appName;
                            }
                            docTrans.Commit();
                        }
                    }
                }

                //レベルを作成
                nValue = m_prgAdd + (int)(m_prgPower * 30);
                bar.SetPos(Resources.IMP_PROG_CREATE_SPAN, nValue);
                // SetLevelMgr prepares LevelMgr, which RvSpanLevel receives next to build levels
                // and spans before any member stage.
                SetLevelMgr();

                RvSpanLevel spanLv = new RvSpanLevel(this.DbDoc, this.LevelMgr, SteelLogOut.Instance);
                int nRet = spanLv.CreateSpanLevel(this.m_stbModel, bar, Resources.IMP_PROG_CREATE_LEVEL);
                // A negative CreateSpanLevel result is treated as cancel. A result of 1 means
                // levels were made but no spans, and any other non-zero value is a level error.
                // Both errors are reported through Process_Error.
                if (nRet < 0) 
                {
                    return ErrorCode.Cancel;
                }
                if (nRet == 1)
                {
                    //レベルは作成できているが、スパンがないケース
                    this.Process_Error(Resources.IMP_SPAN_ERR1);
                    return ErrorCode.CreateLevel;
                }
                if (nRet != 0)
                {
                    this.Process_Error(Resources.IMP_LEVEL_ERR1);
                    return ErrorCode.CreateLevel;
                }

                //柱作成
                nValue = m_prgAdd + (int)(m_prgPower * 40);
                int nPowEnd = m_prgAdd + (int)(m_prgPower * 50);
                bar.SetPos(Resources.IMP_PROG_CREATE_COLM, nValue);
                // Each member stage is given its end progress value and must return 0. Columns,
                // girders and braces are created in that order, before SteelMgr.Collect rebuilds
                // the member data.
                nRet = this.CreateColumns(bar, nPowEnd);
                if (nRet != 0)
                {
                    this.Process_Error(Resources.IMP_COLM_ERR1);
                    return ErrorCode.CreateColumns;
                }
                if (bar.Canceled) return ErrorCode.Cancel;

                //大梁作成
                nValue = nPowEnd;
                nPowEnd = m_prgAdd + (int)(m_prgPower * 60);
                bar.SetPos(Resources.IMP_PROG_CREATE_GIRDER, nValue);
                nRet = this.CreateGirders(bar, nPowEnd);
                if (nRet != 0)
                {
                    this.Process_Error(Resources.IMP_GIRDER_ERR1);
                    return ErrorCode.CreateGirders;
                }
                if (bar.Canceled) return ErrorCode.Cancel;

                //ブレース作成
                nValue = nPowEnd;
                nPowEnd = m_prgAdd + (int)(m_prgPower * 70);
                bar.SetPos(Resources.IMP_PROG_CREATE_BRACE, nValue);
                nRet = this.CreateBraces(bar, nPowEnd);
                if (nRet != 0)
                {
                    this.Process_Error(Resources.IMP_BRACE_ERR1);
                    return ErrorCode.CreateBraces;
                }

                if (bar.Canceled) return ErrorCode.Cancel;

                //部材管理情報を作成し直す
                SteelMgr.Collect(this.DbDoc);

                //断面修正
                nValue = nPowEnd;
                nPowEnd = m_prgAdd + (int)(m_prgPower * 80);
                // Section editing and detail creation run after the member data is rebuilt. Their
                // failures return EditDetail without a Process_Error message here.
                nRet = this.EditMain(bar, nPowEnd);
                if (nRet != 0)
                {
                    return ErrorCode.EditDetail;
                }
                if (bar.Canceled) return ErrorCode.Cancel;

                //詳細要素生成
                nValue = nPowEnd;
                nPowEnd = m_prgAdd + (int)(m_prgPower * 90);
                nRet = this.CreateDetailElement(bar, nPowEnd);
                if (nRet != 0)
                {
                    return ErrorCode.EditDetail;
                }
                if (bar.Canceled) return ErrorCode.Cancel;

                //アセンブリ化
                nValue = nPowEnd;
                nPowEnd = m_prgAdd + (int)(m_prgPower * 100);
                bar.SetPos("アセンブリ化中･･･", nValue);
                // The assembly stage reports progress on a sub-range of 0 to 6 steps, and its own
                // error code is passed through unchanged.
                bar.SetSubRange("アセンブリ化中･･･" , 0, 6, 0);
                ErrorCode retCode = this.CreateDetailAssembly(bar, SteelDetailOption.Instance.CreateAssembly);
                if (retCode != ErrorCode.Success)
                {
                    return retCode;
                }

                //終了
                nValue = nPowEnd;
                // Reaching the end position means every stage returned success, so Process_NewFile
                // will assimilate the group.
                bar.SetPos(Resources.IMP_PROG_END, nValue);
            }

            return ErrorCode.Success;
        }
    }
}
