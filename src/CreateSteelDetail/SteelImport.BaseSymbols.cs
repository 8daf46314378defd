/*
 * Builds steel detail data from the structural model: gusset joints at the start and end of edited
 * members, and base plate family type information for column, post and brace sections.
 * DetailGussetJoint reads each end's joint ID from extended properties and collects gusset and rib
 * plate info. It then creates the geometry inside a sub-transaction and registers successful
 * joints with AssemblyMgr. CreateBaseFamilySymbolInfo clears DicSecBase, fills it per section and
 * end, and then calls the brace variant, which adds to the same dictionary.
 * CreateBaseFamilySymbolInfoRec reuses a stored entry's family type when the plate matches it,
 * possibly after rotation, and otherwise names a new type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.Attributes;


using CreateSteelDetail.Properties;
using static CreateSteelDetail.SteelColmBase;

namespace CreateSteelDetail
{
    partial class SteelImport : SteelCommandBase, IDisposable
    {
        //-------------------------------------------------------
        /// <summary>
        /// ガセット継手作成
        /// </summary>
        public int DetailGussetJoint(int nType, CCalStbElementCLI stbElem, RvSteel.RvSteel steelElem, SteelSystemCommon.ParamKey paramKeyNaming, Transaction transObj)
        {
            // Each end of the host member is handled in turn, and an end is skipped unless
            // IsBuzaiEdit reports it edited. The method returns 0 whatever happens inside, so
            // failures show only in the log.
            SteelCommandBase.LogTraceDebug(SteelLogOut.HeaderGus, "ガセット継手作成 処理タイプ[{0}] ファミリインスタンスID[{1}]", nType, steelElem.FamilyInstance.Id);

            ElementId hostElementId = steelElem.FamilyInstance.Id;

            // nPos 0 is the start end and 1 the far end. It selects the ID_GUSJNT_START/END and
            // ID_RIBPL_START/END property keys and the side label used in error messages.
            for (int nPos = 0; nPos < 2; nPos++)
            {
                //方向部材の業務編集有無を判定
                if (IsBuzaiEdit(hostElementId, nPos))
                {
                    CCalStbExtPropertyCLI? prop = null;

                    if (nPos == 0)
                    {
                        //全体モデルの拡張情報からガセット継手部材リストのIDを取得する
                        prop = stbElem.GetExtProperty(SteelCommonConst.ExtPropertyKey.ID_GUSJNT_START, m_sStbExtIdentifier);
                    }
                    else
                    {
                        //全体モデルの拡張情報からガセット継手部材リストのIDを取得する
                        prop = stbElem.GetExtProperty(SteelCommonConst.ExtPropertyKey.ID_GUSJNT_END, m_sStbExtIdentifier);
                    }

                    // Without the joint ID property this end gets no gusset at all.
                    if (prop != null)
                    {
                        int id = prop.GetIntValue();

                        CCalStbJointCLI stbgusJnt = GetStbJoint(id);
                        string kind = stbgusJnt.GetKind();

                        //継手の種類ごとに作成処理をかえる（1:片面継手・2:２面せん断継手・3:CT・4:DBL）
                        int type = 1;
                        // Any kind other than GUS2, CT, BT or DBL keeps type 1, and CT and BT
                        // share type 3. For example, a BT joint gives type 3 and, in direct-shape
                        // mode, is built by CreateDirectShapeGussetCT.
                        if (kind.CompareTo(CCalStbConstCLI.STB_JOINT_KIND_GUS2_CLI) == 0)
                        {
                            type = 2;
                        }
                        else if (kind.CompareTo(CCalStbConstCLI.STB_JOINT_KIND_CT_CLI) == 0 || kind.CompareTo(CCalStbConstCLI.STB_JOINT_KIND_BT_CLI) == 0)
                        {
                            type = 3;
                        }
                        else if (kind.CompareTo(CCalStbConstCLI.STB_JOINT_KIND_DBL_CLI) == 0)
                        {
                            type = 4;
                        }

                        //作成したガセット部品のファミリインスタンスIDを格納するID
                        long idGusset = -1;
                        // Both IDs start at -1 and are filled by CreateGussetJointInfo through
                        // ref. idGusset is then used as the element ID of the gusset steel, and
                        // idFamilyGusset is passed on by ref to CreateRibPlateInfo.
                        int idFamilyGusset = -1;

                        //ガセット部品を作成する
                        SteelGussetRibPL.GussetRibInfo? gussetInfo = CreateGussetJointInfo(ref idFamilyGusset, ref idGusset, nType, hostElementId, stbElem, paramKeyNaming, nPos, id, stbgusJnt, transObj);

                        // A null info means nothing is created for this end.
                        if (gussetInfo != null)
                        {
                            //鉄骨要素を取得する
                            ElementId elementId = new ElementId(idGusset);
                            RvSteel.RvSteel steelInfo = SteelMgr.GetSteel(elementId);

                            // If no steel element can be resolved for the gusset ID, the error is
                            // logged with a member label, a side label and the host ID. The loop
                            // then moves on to the next end, with nothing created for this one.
                            if (steelInfo == null || steelInfo.IsInstanceNull())
                            {
                                string sBuzai = "柱";
                                // Integer division picks the label: nType 12 gives 12/10 = 1 and
                                // the beam label, while nType 3 gives 0 and keeps the column
                                // label. Any tens digit other than 1 keeps the column label.
                                if (nType/10 == 1)
                                {
                                    sBuzai = "梁";
                                }
                                string sPos = "始端側";
                                if (nPos == 1)
                                {
                                    sPos = "終端側";
                                }

                                string errFormat = Resources.INP_ASSEMBLY_ERR1;
                                SteelCommandBase.LogTrace(true, SteelLogOut.HeaderGus, errFormat,  sBuzai,sPos, hostElementId.Value);
                                continue;
                            }

                            // The info carries both the host member ID and the gusset element ID
                            // into the creation call.
                            gussetInfo.HostElementId = hostElementId;
                            gussetInfo.ToriElementId = elementId;

                            //開先プレートの情報リスト
                            List<SteelGussetRibPL.GussetRibInfo>? ribGussetList = null;
                            // Rib plate info needs both the plate ID and its count. If either
                            // property is missing its value stays -1, ribGussetList stays null,
                            // and the creation calls receive null.
                            int idHead = -1;
                            int idHeadNum = -1;

                            if (nPos == 0)
                            {
                                prop = stbElem.GetExtProperty(SteelCommonConst.ExtPropertyKey.ID_RIBPL_START, m_sStbExtIdentifier);
                                if (prop != null)
                                {
                                    idHead = prop.GetIntValue();
                                }

                                prop = stbElem.GetExtProperty(SteelCommonConst.ExtPropertyKey.ID_RIBPL_START_NUM, m_sStbExtIdentifier);
                                if (prop != null)
                                {
                                    idHeadNum = prop.GetIntValue();
                                }
                            }
                            else
                            {
                                prop = stbElem.GetExtProperty(SteelCommonConst.ExtPropertyKey.ID_RIBPL_END, m_sStbExtIdentifier);
                                if (prop != null)
                                {
                                    idHead = prop.GetIntValue();
                                }

                                prop = stbElem.GetExtProperty(SteelCommonConst.ExtPropertyKey.ID_RIBPL_END_NUM, m_sStbExtIdentifier);
                                if (prop != null)
                                {
                                    idHeadNum = prop.GetIntValue();
                                }
                            }
                            if (idHead != -1 && idHeadNum != -1)
                            {
                                ribGussetList = CreateRibPlateInfo(ref idFamilyGusset, idHead, idHeadNum, transObj);
                            }

                            // The sub-transaction is committed on success in either case; it is
                            // only rolled back or disposed here when transObj is null; with an
                            // outer transaction those calls are skipped, so they stay with the
                            // using block and the caller's transaction.
                            using (Autodesk.Revit.DB.SubTransaction trans = new SubTransaction(DbDoc))
                            {
                                trans.Start();

                                try
                                {
                                    // iresult starts at -1, so a type with no branch in the
                                    // current mode (types 3 and 4 outside direct-shape mode)
                                    // counts as failure and commits nothing.
                                    int iresult = -1;

                                    //モデル指定で作成する場合
                                    SteelGussetJoint GussetJoint = new SteelGussetJoint();

                                    //ダイレクトシェイプモードの場合
                                    if (IsDirectShapeMode)
                                    {
                                        // Direct-shape mode has a builder for each of the four
                                        // types; only the CT builder takes an extra 0 argument.
                                        if (type == 2) //２面せん断継手
                                        {
                                            SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderGus, "ガセット２面せん断継手 CreateDirectShapeGusset2 開始");
                                            iresult = GussetJoint.CreateDirectShapeGusset2(DbDoc, steelInfo, steelElem, nPos, gussetInfo, ribGussetList);
                                            SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderGus, "ガセット２面せん断継手 CreateDirectShapeGusset2 終了");
                                        }
                                        else if (type == 3) //CT形式
                                        {
                                            SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderGus, "ガセット継手 BT/CT形式 CreateDirectShapeGussetCT 開始");
                                            iresult = GussetJoint.CreateDirectShapeGussetCT(DbDoc, steelInfo, steelElem, 0, nPos, gussetInfo, ribGussetList);
                                            SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderGus, "ガセット継手 BT/CT形式 CreateDirectShapeGussetCT 終了");
                                        }
                                        else if (type == 4) //DBL形式
                                        {
                                            SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderGus, "ガセット継手 挟み込み形式 CreateDirectShapeGussetDouble 開始");
                                            iresult = GussetJoint.CreateDirectShapeGussetDouble(DbDoc, steelInfo, steelElem, nPos, gussetInfo, ribGussetList);
                                            SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderGus, "ガセット継手 挟み込み形式 CreateDirectShapeGussetDouble 終了");
                                        }
                                        else
                                        {
                                            SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderGus, "ガセット１面継手 CreateDirectShapeGusset1 開始");
                                            iresult = GussetJoint.CreateDirectShapeGusset1(DbDoc, steelInfo, steelElem, nPos, gussetInfo, ribGussetList);
                                            SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderGus, "ガセット１面継手 CreateDirectShapeGusset1 終了");
                                        }
                                    }
                                    else
                                    {
                                        // Instance mode builds only one-face and two-face shear
                                        // joints.
                                        if (type == 1) //１面継手
                                        {
                                            SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderGus, "ガセット１面継手 CreateInstanceGusset1 開始");
                                            iresult = GussetJoint.CreateInstanceGusset1(DbDoc, steelInfo, steelElem, nPos, gussetInfo, ribGussetList);
                                            SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderGus, "ガセット１面継手 CreateInstanceGusset1 終了");
                                        }
                                        else if (type == 2) //２面せん断継手
                                        {
                                            SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderGus, "ガセット２面せん断継手 CreateInstanceGusset1 開始");
                                            iresult = GussetJoint.CreateInstanceGusset2(DbDoc, steelInfo, steelElem, nPos, gussetInfo, ribGussetList);
                                            SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderGus, "ガセット２面せん断継手 CreateInstanceGusset2 終了");
                                        }
                                    }
                                    // Only a return of 0 counts as success. In that case the joint
                                    // is registered and then the sub-transaction is committed.
                                    if (iresult == 0)
                                    {
                                        // The category comes from steelInfo, the resolved gusset
                                        // steel, not from steelElem. Column, post, girder and beam
                                        // map to BUZAI values, and any other model type leaves
                                        // NONE, so the joint is not added to AssemblyMgr.
                                        SteelDefine.ModelType modelTypeHost = SteelDefine.Instance.GetModelType(steelInfo.FamilyInstance);
                                        SteelAssemblyManager.BUZAI ebuzai = SteelAssemblyManager.BUZAI.NONE;
                                        if (modelTypeHost == SteelDefine.ModelType.Column)
                                        {
                                            ebuzai = SteelAssemblyManager.BUZAI.COLUMN;
                                        }
                                        else if (modelTypeHost == SteelDefine.ModelType.Post)
                                        {
                                            ebuzai = SteelAssemblyManager.BUZAI.POST;
                                        }
                                        else if (modelTypeHost == SteelDefine.ModelType.Girder)
                                        {
                                            ebuzai = SteelAssemblyManager.BUZAI.GIRDER;
                                        }
                                        else if (modelTypeHost == SteelDefine.ModelType.Beam)
                                        {
                                            ebuzai = SteelAssemblyManager.BUZAI.BEAM;
                                        }
                                        if (ebuzai != SteelAssemblyManager.BUZAI.NONE)
                                        {
                                            AssemblyMgr.AddGusJoint(ebuzai, GussetJoint);
                                        }

                                        //サブトランザクションが開始されている場合
                                        if (trans.HasStarted())
                                        {
                                            SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderGus, "ガセット継手 trans.Commit 開始");
                                            trans.Commit();
                                            SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderGus, "ガセット継手 trans.Commit 終了");
                                        }
                                    }
                                    else
                                    {
                                        //サブトランザクションではない場合
                                        if (transObj == null)
                                        {
                                            trans.RollBack();
                                        }
                                    }
                                }
                                catch (Exception e)
                                {
                                    // Any exception is logged at debug level and not rethrown, so
                                    // the loop continues with the other end and the method still
                                    // returns 0.
                                    SteelCommandBase.LogTraceDebug(SteelLogOut.HeaderGus, e.Message);
                                    //サブトランザクションではない場合
                                    if (transObj == null)
                                    {
                                        trans.RollBack();
                                    }
                                }
                                finally
                                {
                                    //サブトランザクションではない場合
                                    if (transObj == null)
                                    {
                                        trans.Dispose();
                                    }
                                }

                            }

                        }
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// 開先プレートのボイドファミリを取得
        /// </summary>
        public virtual FamilySymbol GetVoidSymbol(bool bSubTrans)
        {
            // This implementation has no void family and returns null, so callers must allow for
            // null.
            return null;
        }

        /// <summary>
        /// Collects the IDs of the plates that the structural model finds for a plate ID and a
        /// count.
        /// </summary>
        public List<int>? GetStbPlateIdList(int nPlateId, int nPlateIdNum)
        {
            // FindPlates takes a starting plate ID and a count. A null or empty result yields null
            // rather than an empty list, so callers must check for null.
            IList<CCalStbPlateCLI> lstStbPlate = m_stbModel.GetMembers().GetPlates().FindPlates(nPlateId, nPlateIdNum);
            if (lstStbPlate == null || lstStbPlate.Count <= 0)
                return null;

            // IDs keep the order in which FindPlates returned the plates.
            List<int> lstPlId = new List<int>();
            foreach (CCalStbPlateCLI plate in lstStbPlate)
            {
                int nPlId = plate.GetId();
                lstPlId.Add(nPlId);
            }
            return lstPlId;
        }


        /// <summary>
        /// Fills the ref values with a plate's strength, material, outline polygon, thickness and
        /// two sizes. It returns 0 on success, 1 when the plate lookup fails and 2 when the outline
        /// coordinates cannot be read. On a non-zero code the ref values may already have been
        /// overwritten.
        /// </summary>
        public int GetStbPlateInfo(ref string sStrength, ref Material matePL, ref RvCommon.RvPolygon plPoly, ref double dThick, ref double dSize1, ref double dSize2, int nIdPlate)
        {
            // 全体モデルから補剛材プレート情報を取得
            if (false == GetStbPlate(nIdPlate, out dThick, out dSize1, out dSize2, out sStrength, out matePL, out _, out _, out _, out int nIdNode, out int nIdNodeNum))
                return 1; // 取得失敗
            // The node ID and node count taken from the plate above locate the coordinates that
            // form plPoly.
            if (GetStbCoord(out plPoly, nIdNode, nIdNodeNum) != 0)
                return 2;

            return 0;
        }

        /// <summary>
        /// Rebuilds the base plate family type table for column sections and then for brace
        /// sections. It always returns an empty string.
        /// </summary>
        public virtual string CreateBaseFamilySymbolInfo(RvCommon.RvTreadProgressBar prgBar)
        {
            string errMsg = string.Empty;

            CCalStbExtPropertyCLI? prop = null;

             // DicSecBase is cleared only here and not in the brace variant. This method must
             // therefore run first, and brace entries can reuse column types.
             DicSecBase.Clear();

            Dictionary<int, List<ElementId>> dicSecColmId = new Dictionary<int, List<ElementId>>();
            Dictionary<int, List<ElementId>> dicSecBaseIdS = new Dictionary<int, List<ElementId>>();
            Dictionary<int, List<ElementId>> dicSecBaseIdE = new Dictionary<int, List<ElementId>>();

            //モデル指定で作成の場合
            if (ProcessMode == enProcessMode.Model)
            {
                // The section-to-element maps are built only in model mode; in other modes they
                // stay empty and are never consulted.
                GetSectionBaseInfo(ref dicSecColmId, ref dicSecBaseIdS, ref dicSecBaseIdE);
            }

            IList<CCalStbSecColumnSCLI> sections = m_stbModel.GetSections().GetSecColumnS();
            foreach (CCalStbSecColumnSCLI sec in sections)
            {
                if (sec == null)
                    continue;

                // In model mode, a section that no column or post uses is skipped.
                if (ProcessMode == enProcessMode.Model)
                {
                    List<ElementId>? colmId = null;
                    dicSecColmId.TryGetValue(sec.GetId(), out colmId);
                    if (colmId == null || colmId.Count <= 0)
                        continue;
                }

                // i 0 is the bottom end (isTop false) and i 1 the top end. i also indexes
                // START_END and forms the key through GetSecEdgeKey, so each section can give up
                // to two entries.
                for (int i = 0; i < 2; i++)
                {
                    bool isTop = false;

                    if (i == 1)
                    {
                        isTop = true;
                    }

                    CCalStbSecBaseConventional_SCLI secBase = sec.GetSecBaseConventional(isTop);

                    if (secBase == null)
                        continue;

                    CCalStbSecBaseConventional_S_PlateCLI secBasePlate = secBase.GetSecBasePlate();

                    if (secBasePlate == null)
                        continue;

                    int sectionId = sec.GetId();
                    // Section IDs below 1 are skipped.
                    if (sectionId < 1)
                        continue;

                    if (ProcessMode == enProcessMode.Model)
                    {
                        // bJudge starts true, so an end with no recorded base plate element is
                        // still built. With recorded elements, the end is built only if at least
                        // one is not in standard arrangement. Example: if element A has kind 1 and
                        // element B does not, bJudge becomes true and the end is built; if both
                        // have kind 1, it is skipped.
                        bool bJudge = true;

                        List<ElementId> colmId = new List<ElementId>();
                        if (i == 0)
                        {
                            // TryGetValue leaves colmId null when the section is absent, which the
                            // null check below covers.
                            dicSecBaseIdS.TryGetValue(sectionId, out colmId);
                        }
                        else
                        {
                            dicSecBaseIdE.TryGetValue(sectionId, out colmId);
                        }
                        if (colmId != null && colmId.Count > 0)
                        {
                            bJudge = false;

                            //モデル指定の場合は、断面ベース用のダイレクトシェイプの作成・配置を調整する
                            foreach (ElementId id in colmId)
                            {
                                //標準配置ではないベースプレートの場合
                                if (!IsBaseArrangement(id))
                                {
                                    bJudge = true;
                                    break;
                                }
                            }
                        }

                        if (bJudge == false)
                            continue;

                    }


                    string sKey = GetSecEdgeKey(sectionId, i);

                    // A key already in DicSecBase is not rebuilt, so each section end is stored
                    // once.
                    if (DicSecBase.ContainsKey(sKey) == false) 
                    {
                        //梁天端部分で、梁上端が半分開先の場合（エッジのIDと本数を取得する）
                        int idBolt = -1;
                        // Without the properties, the bolt edge ID stays -1 and the bolt count
                        // stays 0.
                        int numBolt = 0;
                        prop = sec.GetExtProperty(string.Format(SteelCommonConst.ExtPropertyKey.ID_BOLT_EDGE, SteelCommonConst.ExtPropertyKey.START_END[i]), m_sStbExtIdentifier);
                        if (prop != null)
                        {
                            idBolt = prop.GetIntValue();
                        }

                        prop = sec.GetExtProperty(string.Format(SteelCommonConst.ExtPropertyKey.ID_BOLT_NUM_EDGE, SteelCommonConst.ExtPropertyKey.START_END[i]), m_sStbExtIdentifier);
                        if (prop != null)
                        {
                            numBolt = prop.GetIntValue();
                        }

                        //断面ベースの一時設計考慮を取得する
                        int nTemp = 0;
                        // nTemp becomes 1 only when the property exists and is true.
                        prop = sec.GetExtProperty(string.Format(SteelCommonConst.ExtPropertyKey.IS_TEMP_EDGE, SteelCommonConst.ExtPropertyKey.START_END[i]), m_sStbExtIdentifier);
                        if (prop != null && prop.GetBoolValue() == true) 
                        {
                            nTemp = 1;
                        }

                        //カット情報を取得する
                        string[] aryCutType = new string[4] { "CUT", "CUT", "CUT", "CUT" };
                        // All four corners default to CUT. Each corner's key is formatted with the
                        // end and a 1-based corner number, so corners 1 to 4 fill indexes 0 to 3.
                        for (int nCutNum = 0; nCutNum < 4; nCutNum++)
                        {
                            prop = sec.GetExtProperty(string.Format(SteelCommonConst.ExtPropertyKey.CUT_TYPE_EDGE, SteelCommonConst.ExtPropertyKey.START_END[i], nCutNum+1), m_sStbExtIdentifier);
                            if (prop != null)
                            {
                                aryCutType[nCutNum] = prop.GetValue();
                            }
                        }

                        //ベースプレートの情報を取得して、ファミリーパラメータを作る
                        FamilySymbolInfo info = SteelColmBase.GetFamilyParamValueFromStbBase(m_stbModel, secBasePlate, aryCutType, nTemp, idBolt, numBolt, MaterialMgr, IsBaseDirectShapeMode, true);

                        //開先プレートのIDを指定する
                        if (i == 0)
                        {
                            prop = sec.GetExtProperty(SteelCommonConst.ExtPropertyKey.ID_RIBPL_START, m_sStbExtIdentifier);
                            if (prop != null)
                            {
                                info.BotRibPlId = prop.GetIntValue();
                            }
                            prop = sec.GetExtProperty(SteelCommonConst.ExtPropertyKey.ID_RIBPL_START_NUM, m_sStbExtIdentifier);
                            if (prop != null)
                            {
                                info.BotRibPlIdNum = prop.GetIntValue();
                            }
                        }
                        else
                        {
                            prop = sec.GetExtProperty(SteelCommonConst.ExtPropertyKey.ID_RIBPL_END, m_sStbExtIdentifier);
                            if (prop != null)
                            {
                                info.TopRibPlId = prop.GetIntValue();
                            }
                            prop = sec.GetExtProperty(SteelCommonConst.ExtPropertyKey.ID_RIBPL_END_NUM, m_sStbExtIdentifier);
                            if (prop != null)
                            {
                                info.TopRibPlIdNum = prop.GetIntValue();
                            }
                        }

                        // Passing info by ref lets the matched or new family type, symbol, and any
                        // rotation be written back before it is stored under sKey.
                        CreateBaseFamilySymbolInfoRec(sKey, ref info);
                    }
                }
            }


            // The brace variant adds to the same DicSecBase; its return value is discarded.
            CreateBaseFamilySymbolInfoBrace(prgBar);

            return errMsg;
        }

        /// <summary>
        /// ダイレクトシェイプモード作成の場合に、ブレース用のファミリタイプの作成情報を作る
        /// </summary>
        public virtual string CreateBaseFamilySymbolInfoBrace(RvCommon.RvTreadProgressBar prgBar)
        {
            string errMsg = string.Empty;

            CCalStbExtPropertyCLI? prop = null;

            // Brace base plate types are built only in base direct-shape mode. Otherwise the
            // method returns an empty string without touching DicSecBase.
            if (IsBaseDirectShapeMode == false)
                return errMsg;


            Dictionary<int, List<ElementId>> dicSecColmId = new Dictionary<int, List<ElementId>>();
            Dictionary<int, List<ElementId>> dicSecBaseIdS = new Dictionary<int, List<ElementId>>();

            //モデル指定で作成の場合
            if (ProcessMode == enProcessMode.Model)
            {
                //ブレースに配置する場合
                foreach (CCalStbBraceCLI brace in m_stbModel.GetMembers().GetBraces().GetBraces())
                {
                    // In model mode the maps come from braces only. A brace is recorded only when
                    // it has a positive element ID and a base plate position.
                    GetSectionBaseInfoRec(brace, ref dicSecColmId, ref dicSecBaseIdS);
                }
            }

            IList<CCalStbSecBraceSCLI> sections = m_stbModel.GetSections().GetSecBraceS();
            foreach (CCalStbSecBraceSCLI sec in sections)
            {
                if (sec == null)
                    continue;


                if (ProcessMode == enProcessMode.Model)
                {
                    List<ElementId>? colmId = null;
                    dicSecColmId.TryGetValue(sec.GetId(), out colmId);
                    // In model mode, a section that no recorded brace uses is skipped.
                    if (colmId == null || colmId.Count <= 0)
                        continue;
                }


                //断面ベース情報
                CCalStbSecBaseConventional_SCLI secBase = sec.GetSecBaseConventional();

                // A brace section has a single base, so only the index 0 key and the START
                // properties are used.
                if (secBase == null)
                    continue;

                CCalStbSecBaseConventional_S_PlateCLI secBasePlate = secBase.GetSecBasePlate();
                if (secBasePlate == null)
                    continue;


                int sectionId = sec.GetId();
                if (sectionId < 1)
                    continue;

                if (ProcessMode == enProcessMode.Model)
                {
                    // Same rule as for columns: the section is built unless every recorded base
                    // element is in standard arrangement.
                    bool bJudge = true;

                    List<ElementId> colmId = new List<ElementId>();
                    dicSecBaseIdS.TryGetValue(sectionId, out colmId);

                    if (colmId != null && colmId.Count > 0)
                    {
                        bJudge = false;

                        //モデル指定の場合は、断面ベース用のダイレクトシェイプの作成・配置を調整する
                        foreach (ElementId id in colmId)
                        {
                            //標準配置ではないベースプレートの場合
                            if (!IsBaseArrangement(id))
                            {
                                bJudge = true;
                                break;
                            }
                        }
                    }
                    if (bJudge == false)
                        continue;
                }

                string sKey = GetSecEdgeKey(sectionId, 0);
                if (DicSecBase.ContainsKey(sKey) == false)
                {
                    // For braces, the temporary design flag is fixed at 0 and all four corners at
                    // CUT, rather than read from properties.
                    int nTemp = 0;
                    string[] aryCutType = new string[4] { "CUT", "CUT", "CUT", "CUT" };

                    int idBolt = -1;
                    int numBolt = 0;
                    prop = sec.GetExtProperty(string.Format(SteelCommonConst.ExtPropertyKey.ID_BOLT_EDGE, SteelCommonConst.ExtPropertyKey.START_END[0]), m_sStbExtIdentifier);
                    if (prop != null)
                    {
                        idBolt = prop.GetIntValue();
                    }

                    prop = sec.GetExtProperty(string.Format(SteelCommonConst.ExtPropertyKey.ID_BOLT_NUM_EDGE, SteelCommonConst.ExtPropertyKey.START_END[0]), m_sStbExtIdentifier);
                    if (prop != null)
                    {
                        numBolt = prop.GetIntValue();
                    }

                    FamilySymbolInfo info = SteelColmBase.GetFamilyParamValueFromStbBase(m_stbModel, secBasePlate, aryCutType, nTemp, idBolt, numBolt, MaterialMgr, IsBaseDirectShapeMode, false);

                    //開先プレートのIDを指定する
                    prop = sec.GetExtProperty(SteelCommonConst.ExtPropertyKey.ID_RIBPL_START, m_sStbExtIdentifier);
                    if (prop != null)
                    {
                        info.BotRibPlId = prop.GetIntValue();
                    }
                    prop = sec.GetExtProperty(SteelCommonConst.ExtPropertyKey.ID_RIBPL_START_NUM, m_sStbExtIdentifier);
                    if (prop != null)
                    {
                        info.BotRibPlIdNum = prop.GetIntValue();
                    }

                    // Brace entries are compared against every stored entry, including column
                    // ones, so a brace plate can share a column plate's type.
                    CreateBaseFamilySymbolInfoRec(sKey, ref info);
                }
            }

            return errMsg;
        }

        /// <summary>
        /// ベースプレートファミリタイプの作成情報を作成する
        /// </summary>
        public virtual void CreateBaseFamilySymbolInfoRec(string sKey, ref FamilySymbolInfo info)
        {
            bool bFound = false;

            // Tries up to four orientations. nNum 0 compares the plate as given, and nNum 1 to 3
            // recompute the family parameters for that rotation and compare again.
            for (int nNum = 0; nNum < 4; nNum++)
            {
                //初回

                if (DicSecBase.Count() <= 0)
                    break;

                int rotateNum = nNum;
                if (nNum == 0 && info.Rotation != 0)
                {
                    rotateNum = info.Rotation;
                }

                string err = string.Empty;
                double[] aryWidth  = new double[2];
                double[] aryMove   = new double[2];

                // Sizes, offsets and corner cuts are copied into locals because
                // GetFamilyParamValue rewrites them by ref for a rotated trial. info itself
                // changes only when a rotated match is found.
                aryWidth[0] = info.Width;
                aryWidth[1] = info.Height;

                aryMove[0] = info.MoveWidth;
                aryMove[1] = info.MoveHeight;

                //角カットのリストをコピー
                List<RvCommon.RvSteelSection.CornerCut> lstCutInfo = new List<RvCommon.RvSteelSection.CornerCut>();
                foreach (RvCommon.RvSteelSection.CornerCut info2 in info.CornerInfo)
                {
                    lstCutInfo.Add(new RvCommon.RvSteelSection.CornerCut(info2.Type, info2.LenX, info2.LenY));
                }


                //ベースプレートのファミリパラメータを取得する
                SteelColmBase.FamilySymbolInfo infoTmpBase = new SteelColmBase.FamilySymbolInfo(info.PlateFamilyInfo.FamilyKind);
                // At nNum 0 the plate's own parameters are compared unchanged.
                Dictionary<string, RvCommon.RvCommonFuncs.ParamValue>? familyParamBase = info.PlateFamilyInfo.FamilyParam;

                if (nNum != 0)
                {
                    familyParamBase = SteelColmBase.GetFamilyParamValue(info.PlateFamilyInfo.FamilyKind, rotateNum, info.Thick, info.Mortal, info.ConerCut, ref aryWidth[0], ref aryWidth[1], ref aryMove[0], ref aryMove[1], ref lstCutInfo, out _/*sSecType*/);
                }

                // The comparison object carries the parameters, plate material, temporary flag and
                // corner cuts, and IsEqual checks it against each stored entry.
                infoTmpBase.SetCompareInfo(familyParamBase, info.PlateFamilyInfo.PlMaterial, info.TempFlg, lstCutInfo);

                foreach (KeyValuePair<string, SteelColmBase.FamilySymbolInfo> item in DicSecBase)
                {
                    bFound = item.Value.IsEqual(infoTmpBase);
                    if (bFound == true)
                    {
                        // A match copies the stored type name and symbol, so this plate shares
                        // that family type.
                        info.PlateFamilyInfo.FamilyType = item.Value.PlateFamilyInfo.FamilyType;
                        info.PlateFamilyInfo.FamilySymbol = item.Value.PlateFamilyInfo.FamilySymbol;

                        // An unrotated match needs nothing more, since info already holds the
                        // matching parameters.
                        if (nNum == 0)
                        {
                            break;
                        }

                        info.PlateFamilyInfo.FamilyParam = familyParamBase;
                        info.Width = aryWidth[0];
                        info.Height = aryWidth[1];
                        info.MoveWidth = aryMove[0];
                        info.MoveHeight = aryMove[1];
                        // The stored rotation is the complement of the trial rotation: a match at
                        // nNum 1 gives Rotation 3, and a match at nNum 3 gives 1. The rotated
                        // parameters, sizes, offsets and cuts replace the originals.
                        info.Rotation = 4 - rotateNum;
                        info.CornerInfo = new List<RvCommon.RvSteelSection.CornerCut>();
                        foreach (RvCommon.RvSteelSection.CornerCut info2 in lstCutInfo)
                        {
                            info.CornerInfo.Add(new RvCommon.RvSteelSection.CornerCut(info2.Type, info2.LenX, info2.LenY));
                        }

                        break;
                    }
                }

                // After a match the loop stops. It also stops after the unrotated trial when width
                // or height is zero, or when the kind is BasePlateCut2 or BasePlateCutAng2.
                if (bFound == true || RvGeom.RvGeomFuncs.IsZero(info.Width) || RvGeom.RvGeomFuncs.IsZero(info.Height) || info.PlateFamilyInfo.FamilyKind == SteelDefine.FamilyKind.BasePlateCut2 || info.PlateFamilyInfo.FamilyKind == SteelDefine.FamilyKind.BasePlateCutAng2)
                    break;
            }


            //新たにファミリー作成の場合
            if (bFound == false)
            {
                // A new type takes its name from the NAMING_BPL counter. CountUp is called after
                // the name is taken, so the next new type is named from the advanced counter.
                string typeName = string.Empty;
                SteelNaming.GetTypeName(SteelSystemCommon.ParamKey.NAMING_BPL, ref typeName);

                // In base direct-shape mode only the name is assigned and no family symbol is
                // fetched.
                if (IsBaseDirectShapeMode == false)
                {
                    //ファミリの取得作成を行う
                    info.PlateFamilyInfo.FamilySymbol = SymbolMgr.GetFamilySymbol(info.PlateFamilyInfo.FamilyName, typeName, info.PlateFamilyInfo.FamilyParam, null);
                }

                info.PlateFamilyInfo.FamilyType = typeName;

                SteelNaming.CountUp(SteelSystemCommon.ParamKey.NAMING_BPL);
            }

            // Every call stores info under sKey, whether it matched or is new. Callers check
            // ContainsKey first, so each key is added once.
            DicSecBase.Add(sKey, info);

        }

        /// <summary>
        /// 断面情報（柱脚柱頭のベースプレート情報）を取得する
        /// </summary>
        public virtual void GetSectionBaseInfo(ref Dictionary<int, List<ElementId>> dicSecColm, ref Dictionary<int, List<ElementId>> dicSecBaseS, ref Dictionary<int, List<ElementId>> dicSecBaseE)
        {
            //構造体モデルから鉄骨部材リストを取得
            foreach (var colm in m_stbModel.GetMembers().GetColumns().GetColumns())
            {
                // Columns are processed before posts. Both fill the same maps, so a post and a
                // column with the same section ID add to the same lists.
                GetSectionBaseInfoRec(colm, ref dicSecColm, ref dicSecBaseS, ref dicSecBaseE);
            }

            foreach (var post in m_stbModel.GetMembers().GetPosts().GetPosts())
            {
                GetSectionBaseInfoRec(post, ref dicSecColm, ref dicSecBaseS, ref dicSecBaseE);
            }
        }

        //断面情報リストを作る（柱・間柱）
        public virtual void GetSectionBaseInfoRec(CCalStbColumnCLI colm, ref Dictionary<int, List<ElementId>> dicSecColm, ref Dictionary<int, List<ElementId>> dicSecBaseS, ref Dictionary<int, List<ElementId>> dicSecBaseE)
        {
            CCalStbExtPropertyCLI? prop = null;

            //柱の断面IDを取得する
            int sectionId = colm.GetIdSection();

            //部材IDを取得する
            prop = colm.GetExtProperty(SteelCommonConst.ExtPropertyKey.ELEMENT_ID, m_sStbExtIdentifier);
            if (prop == null)
            {
                return;
            }
            // Members without a positive element ID property are left out of all three maps.
            long nIdColm = prop.GetIntValue();
            if (nIdColm <= 0)
            {
                return;
            }


            //断面IDに対して鉄骨要素IDを登録
            List<ElementId> elementId = new List<ElementId>();
            // The element ID is appended to the section's list, and the list is created on first
            // use.
            if (dicSecColm.TryGetValue(sectionId, out elementId) == true)
            {
                elementId.Add(new ElementId(nIdColm));
                dicSecColm[sectionId] = elementId;
            }
            else
            {
                elementId = new List<ElementId>();
                elementId.Add(new ElementId(nIdColm));
                dicSecColm.Add(sectionId, elementId);
            }

            // nPos 0 reads BPL_ELEMENT_ID into the S map (bottom), and nPos 1 reads
            // BPL_ELEMENT_ID_TOP into the E map. An end without the property adds nothing.
            for (int nPos = 0; nPos < 2; nPos++)
            {
                if (nPos == 0)
                {
                    prop = colm.GetExtProperty(SteelCommonConst.ExtPropertyKey.BPL_ELEMENT_ID, m_sStbExtIdentifier);
                }
                else
                {
                    prop = colm.GetExtProperty(SteelCommonConst.ExtPropertyKey.BPL_ELEMENT_ID_TOP, m_sStbExtIdentifier);
                }

                if (prop != null) 
                {
                    //ベースプレート要素のIDを取得する
                    ElementId idBase = new ElementId((long)prop.GetIntValue());

                    //断面IDに対してベースプレート要素IDを登録する
                    bool bList = false;

                    List<ElementId> colmId = new List<ElementId>();
                    if (nPos == 0)
                    {
                        // TryGetValue sets colmId to null when the section is absent, hence the
                        // null check. bList then decides between replacing and adding the map
                        // entry.
                        bList = dicSecBaseS.TryGetValue(sectionId, out colmId);
                    }
                    else
                    {
                        bList = dicSecBaseE.TryGetValue(sectionId, out colmId);
                    }
                    if (colmId == null)
                    {
                        colmId = new List<ElementId>();
                    }
                    colmId.Add(idBase);
                    if (bList == true)
                    {
                        if (nPos == 0)
                        {
                            dicSecBaseS[sectionId] = colmId;
                        }
                        else
                        {
                            dicSecBaseE[sectionId] = colmId;
                        }
                    }
                    else
                    {
                        if (nPos == 0)
                        {
                            dicSecBaseS.Add(sectionId, colmId);
                        }
                        else
                        {
                            dicSecBaseE.Add(sectionId, colmId);
                        }
                    }
                }
            }
        }

        //断面情報リストを作る（ブレース）
        public virtual void GetSectionBaseInfoRec(CCalStbBraceCLI brace, ref Dictionary<int, List<ElementId>> dicSecColm, ref Dictionary<int, List<ElementId>> dicSecBase)
        {
            CCalStbExtPropertyCLI? prop = null;

            //ブレースの断面IDを取得する
            int sectionId = brace.GetIdSection();

            //部材IDを取得する
            prop = brace.GetExtProperty(SteelCommonConst.ExtPropertyKey.ELEMENT_ID, m_sStbExtIdentifier);
            if (prop == null)
            {
                return;
            }
            // Braces without a positive element ID property are left out of both maps.
            long nIdColm = prop.GetIntValue();
            if (nIdColm <= 0)
            {
                return;
            }

            //ベースプレートの拡張情報があるかで、ベースプレートが配置されているかを判定する
            XYZ posInfo = GetExtPropPoint(brace, SteelCommonConst.ExtPropertyKey.BPL_POS);
            // A brace without the BPL_POS point is treated as having no base plate and is not
            // recorded in either map.
            if (posInfo == null)
            {
                return;
            }



            //断面IDに対して鉄骨要素IDを登録
            List<ElementId> elementId = new List<ElementId>();
            // The brace element ID is appended to the section's list, and the list is created on
            // first use.
            if (dicSecColm.TryGetValue(sectionId, out elementId) == true)
            {
                elementId.Add(new ElementId(nIdColm));
                dicSecColm[sectionId] = elementId;
            }
            else
            {
                elementId = new List<ElementId>();
                elementId.Add(new ElementId(nIdColm));
                dicSecColm.Add(sectionId, elementId);
            }




            ElementId? idBase = null;

            //断面IDに対してベースプレート要素IDを登録する
            bool bList = false;

            List<ElementId> colmId = new List<ElementId>();
            // As with columns, bList decides whether the section entry is replaced or added.
            bList = dicSecBase.TryGetValue(sectionId, out colmId);

            if (colmId == null)
            {
                colmId = new List<ElementId>();
            }
            colmId.Add(idBase);
            if (bList == true)
            {
                dicSecBase[sectionId] = colmId;
            }
            else
            {
                dicSecBase.Add(sectionId, colmId);
            }

        }



        /// <summary>
        /// Reports whether a base plate element is in standard arrangement, judged by the model
        /// kind held in its detail storage.
        /// </summary>
        public virtual bool IsBaseArrangement(ElementId baseId)
        {
            bool ret  = false;

            string sFromId = string.Empty;
            string sToId   = string.Empty;
            int iModelType  = 0;
            int iModelKind  = 0;

            //鉄骨の必要な情報を取得する（柱を取得する）
            SteelCommonFuncs.GetDetailStorage(DbDoc, baseId, out sFromId, out sToId, out iModelType, out iModelKind);

            //種類（　－１：通常　１：ベース鉄骨）
            if (iModelKind == 1)
            {
                //ベースの標準配置
                ret = true;
            }

            // Any kind other than 1 yields false.
            return ret;
        }
    }
}
