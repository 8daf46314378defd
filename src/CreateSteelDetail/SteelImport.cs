/*
 * Imports steel member and detail data from an STB-format file into the open Revit document and
 * fills in derived parameters on the resulting elements. Process_DoWork is the entry point: it
 * opens the log, reads materials and shared parameters, sets which member kinds may be created or
 * edited, hands off to new-file or open-file processing, and closes the log. LoadStb reads the
 * file into m_stb, m_stbRoot and m_stbModel. The joint, node and story lookups here read
 * m_stbModel, so LoadStb must succeed before they run. SetDetailElementWeight runs after creation
 * and writes weight, volume and area onto detail elements, caching the results per element type.
 * The remaining helpers build extended-property keys, read joint placement data, and resolve STB
 * ids or stored element ids to RvSteel wrappers through SteelMgr, DicSteelPz and the per-mode
 * lookup dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using RvCommon;
using Autodesk.Revit.DB.Structure;
using RvGeom;
using static CreateSteelDetail.SteelCommonConst;
using static SteelSystemCommon;

namespace CreateSteelDetail
{
    using RvGeom = global::RvGeom.RvGeomFuncs;
    using RvSteel = global::RvSteel.RvSteel;

    /// <summary>
    /// Revit鉄骨詳細取り込み
    /// </summary>
    internal partial class SteelImport : SteelCommandBase
    {
        /// <summary>
        /// Returns -1 if the user cancels, which rolls back every write made in this run. Otherwise
        /// returns 0, including when there is nothing to process. Elements that already carry a
        /// nonzero weight are left untouched.
        /// </summary>
        public int SetDetailElementWeight(RvTreadProgressBar prgBar)
        {
            // Every DirectShape in the document is taken, whatever its category. Connection family
            // instances are added below only when they pass the export-family check.
            List<Element> lstElement = new FilteredElementCollector(DbDoc)
                .OfClass(typeof(DirectShape)).ToElements().ToList();

            IList<Element> lstFamily = FetchElements(typeof(FamilyInstance), BuiltInCategory.OST_StructConnections);
            foreach (Element element in lstFamily)
            {
                FamilyInstance elem = element as FamilyInstance;
                if (elem == null)
                {
                    continue;
                }

                // Only instances that SteelDefine reports as STB export families of the Base model
                // type are weighed. Other structural connection instances are ignored.
                if (SteelDefine.Instance.IsStbExportFamily(elem, SteelDefine.ModelType.Base))
                {
                    lstElement.Add(element);
                }
            }

            // With no candidates, returns before any transaction is started or anything is logged.
            if (lstElement == null || lstElement.Count() <= 0)
            {
                return 0;
            }

            // Both caches are keyed by type id. dicValues holds [weight, volume] or [weight,
            // volume, area], so later instances of the same type skip the geometry volume
            // calculation.
            Dictionary<ElementId, double> dicWeights = new Dictionary<ElementId, double>();
            Dictionary<ElementId, List<double>> dicValues = new Dictionary<ElementId, List<double>>();

            LogTraceDateAndMemory(false, $@"▽▽▽詳細部材の重量設定開始▽▽▽ ({lstElement.Count()}個)");

            string oldMessage = prgBar.Message;
            // The sub-range covers one step per candidate element and keeps the caller's existing
            // progress message.
            prgBar.SetSubRange(oldMessage, 0, lstElement.Count(), 0);

            // All parameter writes share this one transaction. An exception on one element is
            // logged and the loop moves on, so a single bad element does not stop the commit.
            using (Transaction trans = new Transaction(DbDoc, "SetDetailWeight"))
            {
                trans.Start();
                foreach (Element element in lstElement)
                {
                    try
                    {
                        // Cancel is checked before each element. Rolling back here discards the
                        // weights of every element already handled in this run.
                        if (prgBar.Canceled)
                        {
                            trans.RollBack();
                            return -1;
                        }

                        prgBar.SubStep();

                        //重量取得

                        var weight = 0.0;
                        var values = new List<double>();

                        var volume = 0.0;
                        var area = 0.0;

                        // Only elements whose Weight is missing or zero get a computed value.
                        RvSharedParameter.Instance.GetParameter(element, RvSharedParameter.ParameterKey.Weight, out Parameter paramWeight);
                        if (paramWeight != null)
                        {
                            weight = paramWeight.AsDouble();
                        }

                        if (!weight.IsZero())
                        {
                            continue;
                        }

                        // 鉄板輸入？
                        var isInputPLThick = false;
                        // The plate thickness is converted from Revit feet to mm. A nonzero
                        // thickness marks the element as a plate, and an area is then derived from
                        // its volume.
                        double plThick = 0.0;
                        RvSharedParameter.Instance.GetParameter(element, RvSharedParameter.ParameterKey.PLThick, out Parameter paramPLThick);
                        if (paramPLThick != null)
                        {
                            plThick = paramPLThick.AsDouble().FeetToMm();
                        }
                        if (!plThick.IsZero())
                        {
                            isInputPLThick = true;
                        }

                        // Elements with no Size parameter, or an empty size, are skipped before
                        // any geometry work.
                        RvSharedParameter.Instance.GetParameter(element, RvSharedParameter.ParameterKey.Size, out Parameter paramSize);
                        if (paramSize == null)
                        {
                            continue;
                        }

                        //import SSスクリプトでサイズ指定なしのPLファミリを入力している場合、サイズなしはスキップ
                        if (string.IsNullOrEmpty(paramSize.AsString()))
                        {
                            continue;
                        }

                        // existDic ends up holding the result of the dicValues lookup. On a miss,
                        // TryGetValue sets weight to 0 and values to null, and both are recomputed
                        // below.
                        var existDic = false;
                        var typeId = element.GetTypeId();
                        // ElementId.ToString gives the integer id. Elements without a type return
                        // InvalidElementId (-1), and for those the cache is neither read nor
                        // filled, so their volume is always computed.
                        if (int.Parse(typeId.ToString()) >= 0)
                        {
                            existDic = dicWeights.TryGetValue(typeId, out weight);
                            existDic = dicValues.TryGetValue(typeId, out values); //重量計算スキップのため
                        }

                        if (!existDic)
                        {
                            if (element is DirectShape elem)
                            {
                                // The geometry helpers return cubic feet, Revit's internal unit.
                                // The value is converted to m³ for the Volume parameter and then
                                // to mm³ for GetWeight.
                                volume = RvGeom.GetDirectShapeVolueme(DbDoc, elem);
                            }
                            else if (element is FamilyInstance elem2)
                            {
                                volume = RvGeom.GetFamilyInstanceVolueme(DbDoc, elem2);
                            }
                            volume = UnitUtils.Convert(volume, UnitTypeId.CubicFeet, UnitTypeId.CubicMeters);

                            var mmVolume = UnitUtils.Convert(volume, UnitTypeId.CubicMeters, UnitTypeId.CubicMillimeters);
                            weight = RvGeom.GetWeight(mmVolume);
                            if (isInputPLThick)
                            {
                                // Area is volume divided by thickness. For example, 1,000,000 mm³
                                // with a 10 mm plate gives 100,000 mm², which converts to 0.1 m².
                                area = mmVolume / plThick;//板厚あり？
                                area = UnitUtils.Convert(area, UnitTypeId.SquareMillimeters, UnitTypeId.SquareMeters);
                            }
                            // The cache order is weight, volume, then area (plates only). The
                            // cached branch below depends on this order.
                            if (int.Parse(typeId.ToString()) >= 0)
                            {
                                values = new List<double>();

                                dicWeights.Add(typeId, weight);
                                values.Add(weight);
                                values.Add(volume);
                                if (isInputPLThick)
                                {
                                    values.Add(area);
                                }
                                dicValues.Add(typeId, values);
                            }
                        }
                        else
                        {
                            // A type first cached from a non-plate element has no third entry. The
                            // Count check then leaves area at 0 for a later plate of that type.
                            weight = values[0];
                            volume = values[1];
                            if (isInputPLThick && values.Count >= 3)
                            {
                                area = values[2];
                            }
                        }

                        // A computed weight of zero, for example from an element with no solid
                        // volume, leaves the element's parameters unchanged.
                        if (weight.IsZero())
                        {
                            continue;
                        }

                        // Values are passed as strings keyed by ParameterKey names: volume in m³,
                        // area in m².
                        Dictionary<string, string> dicParams = new Dictionary<string, string>();
                        dicParams.Add(RvSharedParameter.ParameterKey.Weight.ToString(), weight.ToString());
                        dicParams.Add(RvSharedParameter.ParameterKey.Volume.ToString(), volume.ToString());
                        // 鉄板輸入？
                        if (isInputPLThick)
                        {
                            dicParams.Add(RvSharedParameter.ParameterKey.Area.ToString(), area.ToString());
                        }
                        RvSharedParameter.Instance.SetParameter(element, dicParams);
                    }
                    catch (Exception)
                    {
                        // A failure on one element is logged with its id. The transaction stays
                        // open for the rest.
                        LogTrace(true, SteelLogOut.HeaderEtc, "詳細部材のパラメータ[重量]の設定に失敗しました。【ElementId:{0}】"
                                                                , element.Id.ToString());
                    }
                }

                trans.Commit();
            }
            LogTraceDateAndMemory(false, $@"△△△詳細部材の重量設定終了△△△");

            return 0;
        }

        /// <summary>
        /// Returns the ErrorCode from new-file or open-file processing, or an early code if the log
        /// or the material data cannot be read. Skeleton and SkeletonCst both log under the
        /// SkeletonCst command code.
        /// </summary>
        public ErrorCode Process_DoWork(string sImportXml, bool bNewFile, SteelSystemCommon.ExecuteMode nExeMode = SteelSystemCommon.ExecuteMode.Detail)
        {
            var commandCode = SteelSystemCommon.CommandCode.Import;
            if (nExeMode == ExecuteMode.Skeleton || nExeMode == ExecuteMode.SkeletonCst)
            {
                commandCode = SteelSystemCommon.CommandCode.SkeletonCst;
            }

            //新規グリッド判断用
            IsNew = bNewFile;
            // These fields are read later. LoadStb loads m_sImportXml, and the column and girder
            // lookups choose their source from ExecuteMode.
            m_sImportXml = sImportXml;
            ExecuteMode = nExeMode;

            // If the log cannot be opened, returns at once and nothing else is touched.
            if (!this.LogOpen(sImportXml, commandCode, nExeMode))
            {
                return ErrorCode.LogOpen;
            }

            // Gives the shared-parameter helper the same log as this import.
            RvSharedParameter.Instance.LogOut = SteelLogOut.Instance;

            // Progress offset and scale default to 0 and 1.0. In Skeleton mode they become 50 and
            // (100 − 50) / 100 = 0.5.
            m_prgAdd = 0;
            m_prgPower = 1.0;
            if (nExeMode == ExecuteMode.Skeleton)
            {
                // 芯(すけるスクリプト)
                LogTraceDateAndMemory(false, "■■■すけるＴＯＮ ⇒ Revitインポート開始■■■");
                m_prgAdd = 50;
                m_prgPower = (100 - m_prgAdd) / 100.0;
            }
            else
            {
                LogTraceDateAndMemory(false, "■■■すけるＴＯＮ連携データ インポート開始■■■");
            }

            LogTrace(false, SteelLogOut.HeaderStbExp, "USE_SUB_TRANS有効");
            LogTrace(false, SteelLogOut.HeaderStbExp, "USE_SUB_TRANS_EDIT有効");

            //マテリアル情報取得
            LogTraceDateAndMemory(false, SteelLogOut.HeaderStbImp, "【マテリアル情報取得】");
            MaterialMgr = new RvCommon.RvMaterialManager();
            // If the document's materials cannot be read, returns GetMaterialInfo.
            if (!MaterialMgr.ReadDocument(DbDoc))
            {
                return ErrorCode.GetMaterialInfo;
            }

            SteelNaming.Init();

            //ライブラリ類
            RvShapeLibrary = new RvDirectShapeLibrary(DbDoc, "鉄骨ディテール生成", "Plate");

            // 共有パラメータファイル名
            string sSharedPrmFile = Path.GetDirectoryName(App.m_staAssemblyPath);
            sSharedPrmFile = Path.Combine(sSharedPrmFile, SharedXmlFileName);

            //表示パラメータ（拡張プロパティ）を読込
            RvSharedParameter.Instance.LoadSharedParameter(DbDoc, DbApp, sSharedPrmFile, SteelLogOut.Instance);

            ErrorCode errorCode;

            //新規
            if (bNewFile)
            {
                // A new file runs Process_NewFile with no flag setup. The flag manager is
                // configured only for an existing file.
                errorCode = this.Process_NewFile(nExeMode);
            }
            else
            {
                // 単一部材作成時は変更箇所は一致になり、下処理もとばす
                if (ProcessMode == enProcessMode.SingleCreateBase)
                {
                    // Single-base creation clears every flag and then enables only column, base
                    // and assembly.
                    EditCreateFlagMgr.SetAll(false);
                    EditCreateFlagMgr.Set((int)EditCreateFlag.COLM, true);
                    EditCreateFlagMgr.Set((int)EditCreateFlag.BASE, true);
                    EditCreateFlagMgr.Set((int)EditCreateFlag.ASSEMBLY, true);
                }
                // 単一部材(節点)作成時は変更箇所は一致になり、下処理もとばす
                else if (ProcessMode == enProcessMode.SingleCreatePanelZone)
                {
                    // Single panel-zone creation clears every flag and then enables column, panel
                    // zone, girder, joint and assembly.
                    EditCreateFlagMgr.SetAll(false);
                    EditCreateFlagMgr.Set((int)EditCreateFlag.COLM, true);
                    EditCreateFlagMgr.Set((int)EditCreateFlag.PANEL_ZONE, true);
                    EditCreateFlagMgr.Set((int)EditCreateFlag.GIRDER, true);
                    EditCreateFlagMgr.Set((int)EditCreateFlag.JOINT, true);
                    EditCreateFlagMgr.Set((int)EditCreateFlag.ASSEMBLY, true);
                }
                else
                {
                    // A normal update starts with every flag on and turns off each one the user's
                    // options disable.
                    EditCreateFlagMgr.SetAll(true);
                    // 柱梁ブレースの部材の編集無し（構造柱梁ブレースは処理無し）
                    if (!SteelDetailOption.Instance.EditColm)
                    {
                        EditCreateFlagMgr.Set((int)EditCreateFlag.COLM, false);
                    }
                    if (!SteelDetailOption.Instance.EditGirder)
                    {
                        EditCreateFlagMgr.Set((int)EditCreateFlag.GIRDER, false);
                    }
                    if (!SteelDetailOption.Instance.EditBrace)
                    {
                        EditCreateFlagMgr.Set((int)EditCreateFlag.BRACE, false);
                    }
                    if (!SteelDetailOption.Instance.CreateAssembly)
                    {
                        EditCreateFlagMgr.Set((int)EditCreateFlag.ASSEMBLY, false);
                    }
                    // ブレース交点チェック
                    if (!SteelDetailOption.Instance.BraceCheck)
                    {
                        EditCreateFlagMgr.Set((int)EditCreateFlag.BRACE_CHECK, false);
                    }
                    // Joint bolts are disabled only when the option is BoltNone. Every other bolt
                    // setting keeps the flag on.
                    if (SteelDetailOption.Instance.JointBolt == SteelDetailOption.enJointBolt.BoltNone)
                    {
                        // ボルト無し
                        EditCreateFlagMgr.Set((int)EditCreateFlag.JOINT_BOLT, false);
                    }
                    // パラメータの範囲指定
                    BraceAlw = SteelDetailOption.Instance.BraceAlw;
                    LevelAlw = SteelDetailOption.Instance.LevelAlw;
                }

                errorCode = Process_OpenFile(nExeMode);
            }

            if (nExeMode == ExecuteMode.Skeleton)
            {
                LogTraceDateAndMemory(false, "□□□すけるＴＯＮ ⇒ Revitインポート完了□□□");
            }
            else
            {
                LogTraceDateAndMemory(false, "□□□すけるＴＯＮ連携データ インポート完了□□□");
            }

            // The log is closed after both paths. The first argument is false only in Skeleton
            // mode.
            this.LogClose(nExeMode != ExecuteMode.Skeleton, true);

            return errorCode;
        }

        #region STBデータからの取得

        /// <summary>
        /// Returns true only when the file loads and the root and model are stored. A load that
        /// returns false goes through Process_Error, which also closes the log. An exception only
        /// shows a message box.
        /// </summary>
        private bool LoadStb()
        {
            bool bRet = false;
            try
            {
                m_stb = new CCalStbManagerCLI();
                bRet = m_stb.Load(m_sImportXml);
                if (!bRet)
                {
                    string sErr1 = string.Format(Properties.Resources.IMP_STB_READ_ERR1, m_sImportXml);
                    this.Process_Error(sErr1);
                    return false;
                }

                // Later lookups such as GetStbJoint and GetStbNodePoint read m_stbModel stored
                // here.
                m_stbRoot = m_stb.GetRoot();
                m_stbModel = m_stbRoot.GetModel();


                return true;
            }
            catch (Exception ex)
            {
                string sMsg = string.Format(Properties.Resources.IMP_STB_READ_ERR2, ex.Message);
                RvMessageBox.Error(sMsg);
                bRet = false;
            }
            return bRet;
        }


        #endregion

        #region サブメソッド

        /// <summary>
        /// ファミリシンボルの読込
        /// </summary>
        /// <returns></returns>
        private bool LoadFamilySymbol(RvTreadProgressBar prgBar)
        {
            // Runs three checks in order: the family list is not empty, CheckExistFamily returns
            // 0, and symbol-info creation returns an empty error string. The first check that
            // fails is reported through Process_Error and returns false.
            int nRet;
            string sErr;

            //読み込むファミリ名を取得
            List<string> keys = SteelDefine.Instance.GetFamilyList();
            if (0 >= keys.Count)
            {
                sErr = Properties.Resources.IMP_LOAD_FAMILY_ERR1;
                this.Process_Error(sErr);
                return false;
            }

            nRet = CheckExistFamily(keys);
            if (nRet != 0)
            {
                // CheckExistFamily's nonzero result is formatted into the message.
                sErr = string.Format(Properties.Resources.IMP_LOAD_FAMILY_ERR2, nRet);
                this.Process_Error(sErr);
                return false;
            }

            //ファミリインスタンスの情報をリストに設定
            string sErr2 = CreateDetailFamilySymbolInfo(prgBar);

            // An empty string means symbol info was created successfully.
            if (0 < sErr2.Length)
            {
                this.Process_Error(sErr2);
                return false;
            }

            return true;
        }

        /// <summary>
        /// エラー出力 ※エラーは一つとする
        /// </summary>
        public void Process_Error(string sErr)
        {
            // Shows the message, logs it as an error and closes the log. Callers are expected to
            // stop after calling this.
            RvMessageBox.Error(sErr);

            LogTrace(true, SteelLogOut.HeaderStbImp, sErr);

            this.LogClose(true, true);

        }
        /// <summary>
        /// Rolls back the given transaction before reporting, so this overload's changes are gone
        /// when the user sees the message. A null transaction is allowed.
        /// </summary>
        public void Process_Error(string sErr, Transaction trans)
        {
            if (trans != null)
            {
                trans.RollBack();
            }

            RvMessageBox.Error(sErr);

            LogTrace(true, SteelLogOut.HeaderStbImp, sErr);

            this.LogClose(true, true);
        }

        /// <summary>
        /// 梁継手ファミリのパラメータ値取得
        /// </summary>
        public Dictionary<string, string> GetFamilyParamValueGirderSplJoint(out string famName, double[] dSize)
        {
            // famName is cleared first, so it is defined even when there is no girder-splice
            // family definition and null is returned.
            famName = "";

            SteelDefine.FamilyDefine famDefine = SteelDefine.Instance.GetFamilyDefine(SteelDefine.FamilyKind.GirderSplJoint);
            if (famDefine == null)
            {
                return null;
            }
            famName = famDefine.Name;

            Dictionary<string, string> dicParams = new Dictionary<string, string>();

            // dSize is read at indexes 0 (height), 2 (web thickness) and 3 (flange thickness);
            // index 1 is not used. A key is added only when the definition names that parameter.
            string paramName = famDefine.GetParameterName(SteelDefine.ParamKey.GIRDER_SPL_H, true);
            if (!string.IsNullOrEmpty(paramName))
            {
                dicParams.Add(paramName, dSize[0].ToString());
            }
            paramName = famDefine.GetParameterName(SteelDefine.ParamKey.GIRDER_SPL_WEB_T, true);
            if (!string.IsNullOrEmpty(paramName))
            {
                dicParams.Add(paramName, dSize[2].ToString());
            }
            paramName = famDefine.GetParameterName(SteelDefine.ParamKey.GIRDER_SPL_FLN_T, true);
            if (!string.IsNullOrEmpty(paramName))
            {
                dicParams.Add(paramName, dSize[3].ToString());
            }

            return dicParams;
        }

        /// <summary>
        /// 詳細部材のファミリシンボル情報作成
        /// </summary>
        public string CreateDetailFamilySymbolInfo(RvTreadProgressBar prgBar)
        {
            // The base symbol error string is what gets returned. A missing tag definition is only
            // logged and does not turn success into failure.
            string sErr = CreateBaseFamilySymbolInfo(prgBar);

            // 構造接合タグ
            SteelDefine.FamilyDefine tagDefine = SteelDefine.Instance.GetFamilyDefine(SteelDefine.FamilyKind.TagConnect);
            if (tagDefine == null)
            {
                LogTrace(true, "", "構造接合タグのファミリ定義の取得に失敗しました。");
                return sErr;
            }

            SymbolMgr.GetFamilySymbol(tagDefine.Name, string.Empty, null, null, null);

            return sErr;
        }

        /// <summary>
        /// 通りをRevitインスタンスで作成
        /// </summary>
        /// <returns></returns>
        private bool ProcessAxes()
        {
            // Each drawing axis becomes a Grid at Z = 0, using the STB coordinates unconverted, in
            // its own transaction. The first failed creation rolls back that grid and returns
            // false. Grids committed before it stay in the document.
            List<Line> lstLines = new List<Line>();
            MinMax minMax = new MinMax();

            CCalStbAxesCLI stbAxes = m_stb.GetRoot().GetModel().GetAxes();

            foreach (CCalStbDrawingAxisCLI dax in stbAxes.GetDrawingAxis())
            {
                XYZ ptStart = new XYZ(dax.GetStartX(), dax.GetStartY(), 0);
                XYZ ptEnd = new XYZ(dax.GetEndX(), dax.GetEndY(), 0);
                Line line = Line.CreateBound(ptStart, ptEnd);
                lstLines.Add(line);
                minMax.Update(ptStart);
                minMax.Update(ptEnd);
                using (Transaction trans = new Transaction(DbDoc, "Create Grid"))
                {
                    trans.Start();
                    try
                    {
                        Grid grid = Grid.Create(DbDoc, line);
                        // Grid names must be unique in a Revit document, so a duplicate axis name
                        // throws here and ends the loop through the catch.
                        grid.Name = dax.GetName();
                        trans.Commit();
                    }
                    catch (Exception ex)
                    {
                        LogTraceDebug(SteelLogOut.HeaderExportGrid, ex.Message);
                        trans.RollBack();
                        return false;
                    }
                }
            }

            foreach (CCalStbXAxisCLI xAxis in stbAxes.GetXAxes())
            {
            }

            return true;
        }

        /// <summary>
        /// ElementIdからRevit部材の取得
        /// </summary>
        /// <param name="nElementId"></param>
        /// <param name="mdType"></param>
        /// <returns></returns>
        private RvSteel GetRvSteelFromElementId(long nElementId, ref SteelDefine.ModelType mdType, ref ElementId elemenetId)
        {
            // mdType is reset to None. elemenetId ends up holding the id built from nElementId
            // even when no RvSteel is found for it.
            mdType = SteelDefine.ModelType.None;
            elemenetId = null;

            elemenetId = new ElementId(nElementId);
            if (elemenetId == null)
            {
                return null;
            }

            RvSteel steel = GetRvSteelFromElementId(elemenetId);
            if (steel == null)
            {
                return null;
            }

            // The model type is taken from the resolved member's family instance. An id not known
            // to SteelMgr returns null with the type left as None.
            mdType = SteelDefine.Instance.GetModelType(steel.FamilyInstance);

            return steel;
        }

        /// <summary>
        /// ElementIdからRevit部材の取得
        /// </summary>
        /// <param name="elemenetId"></param>
        /// <returns></returns>
        private RvSteel GetRvSteelFromElementId(ElementId elemenetId)
        {
            if (elemenetId == null)
            {
                return null;
            }

            // Resolves only elements SteelMgr already tracks. Any other id gives null.
            RvSteel steel = this.SteelMgr.GetSteel(elemenetId);

            return steel;
        }

        /// <summary>
        /// 総合図/詳細図のいずれか
        /// </summary>
        /// <param name="stbExtPropId"></param>
        /// <returns></returns>
        private RvSteel GetRvSteel(CCalStbExtPropertyCLI stbExtPropId)
        {
            // A value that does not parse leaves nElementId at 0, so id 0 is looked up and
            // normally yields null.
            long.TryParse(stbExtPropId.GetValue(), out long nElementId);
            ElementId elemenetId = new ElementId(nElementId);
            if (elemenetId == null)
            {
                return null;
            }

            return GetRvSteelFromElementId(elemenetId);
        }

        private RvSteel GetRvSteel(CCalStbExtPropertyCLI stbExtPropId, ref SteelDefine.ModelType mdType)
        {
            mdType = SteelDefine.ModelType.None;

            // Parses the same way as the overload above, but also reports the model type of the
            // member that is found.
            long.TryParse(stbExtPropId.GetValue(), out long nElementId);
            ElementId elemenetId = null;
            return GetRvSteelFromElementId(nElementId, ref mdType, ref elemenetId);
        }

        /// <summary>
        /// 梁取得
        /// </summary>
        /// <param name="nElementId"></param>
        /// <param name="point"></param>
        /// <param name="norm"></param>
        /// <param name="stlModelType"></param>
        /// <returns></returns>
        private RvSteel GetSteelOnPointVec(long nElementId, XYZ point, XYZ norm, ref SteelDefine.ModelType stlModelType, ref ElementId elemenetId)
        {

            // Columns are checked for a panel-zone family facing point along norm. If none
            // matches, the column itself is returned, and other member types are returned
            // unchanged.
            RvSteel steel = GetRvSteelFromElementId(nElementId, ref stlModelType, ref elemenetId);
            if (steel == null)
            {
                return null;
            }

            // 柱の場合は、柱かパネルゾーンを返す
            if (stlModelType == SteelDefine.ModelType.Column)
            {
                // 柱のパネルゾーン
                var panelZoneSteel = GetPanelZoneSteelOnPointVec(elemenetId, point, norm);
                if (panelZoneSteel != null)
                {
                    return panelZoneSteel;
                }
            }
            return steel;
        }

        // 柱のパネルゾーン取得
        private RvSteel GetPanelZoneSteelOnPointVec(ElementId elementId, XYZ point, XYZ norm)
        {
            SteelPanelZone panelZone;
            // DicSteelPz is keyed by the column's element id. The nearest face is chosen within
            // the point tolerance RvGeom.AlwPnt.
            if (DicSteelPz.TryGetValue(elementId, out panelZone) && panelZone != null)
            {
                RvSteel panelSteel = panelZone.GetNearFaceFamily(point, norm, RvGeom.AlwPnt);
                if (panelSteel != null)
                {
                    return panelSteel;
                }
            }
            return null;
        }

        public CCalStbJointCLI GetStbJoint(int nStbJntId)
        {
            // Joints are cached in DicStbJoint by STB id. On a cache miss the model is searched,
            // so m_stbModel must already be loaded.
            CCalStbJointCLI stbJointCLI = null;
            if (!DicStbJoint.TryGetValue(nStbJntId, out stbJointCLI))
            {
                stbJointCLI = m_stbModel.GetMembers().GetJoints().FindJoint(nStbJntId);
            }
            if (stbJointCLI == null)
            {
                // A joint that is not found is logged and not cached, so the next call searches
                // again.
                LogTrace(true, SteelLogOut.HeaderSplice, "継手情報の取得に失敗しました。継手ID({0})", nStbJntId);
                return null;
            }
            DicStbJoint[nStbJntId] = stbJointCLI;

            return stbJointCLI;
        }




        /// <summary>
        /// 拡張プロパティキー取得
        ///
        /// </summary>
        /// <param name="nKind"></param>
        /// <param name="nEdge"></param>
        /// <param name="sLocation"></param>
        /// <param name="sLocVecX"></param>
        /// <param name="sLocVecY"></param>
        /// <param name="sHostNorm"></param>
        /// <param name="sSwingAng"></param>
        /// <param name="sPostAng"></param>
        /// <param name="sMountDir"></param>
        /// <param name="sElemId"></param>
        /// <returns></returns>
        private static int GetJointInfoExtPropertyKey(int nKind, int nEdge, ref string[] sLocation, ref string[] sLocVecX, ref string[] sLocVecY,
                                                        ref string[] sHostNorm, ref string sSwingAng, ref string sPostAng, ref string sMountDir
                                                        , ref string sElemId)
        {
            // nKind selects the part name: 1 gives rib, 2 rib2, 3 rib3, and any other value gus.
            // nEdge selects the end: 1 gives end, 2 mid, and any other value start. For example,
            // nKind 2 with nEdge 1 formats every template with rib2 and end.
            string edge = "gus";
            if (nKind == 1)
            {
                edge = "rib";
            }
            else if (nKind == 2)
            {
                edge = "rib2";
            }
            else if (nKind == 3)
            {
                edge = "rib3";
            }

            string element = "start";
            if (nEdge == 1)
            {
                element = "end";
            }
            else if (nEdge == 2)
            {
                element = "mid";
            }
            // Each array must already have at least three slots. Slots 0 to 2 receive the X, Y and
            // Z key names.
            sLocation[0] = string.Format(ExtPropertyKey.ID_GUS_START_X, edge, element);
            sLocation[1] = string.Format(ExtPropertyKey.ID_GUS_START_Y, edge, element);
            sLocation[2] = string.Format(ExtPropertyKey.ID_GUS_START_Z, edge, element);
            //x方向
            sLocVecX[0] = string.Format(ExtPropertyKey.ID_GUS_VEC_START_X_X, edge, element);
            sLocVecX[1] = string.Format(ExtPropertyKey.ID_GUS_VEC_START_X_Y, edge, element);
            sLocVecX[2] = string.Format(ExtPropertyKey.ID_GUS_VEC_START_X_Z, edge, element);
            //y方向
            sLocVecY[0] = string.Format(ExtPropertyKey.ID_GUS_VEC_START_Y_X, edge, element);
            sLocVecY[1] = string.Format(ExtPropertyKey.ID_GUS_VEC_START_Y_Y, edge, element);
            sLocVecY[2] = string.Format(ExtPropertyKey.ID_GUS_VEC_START_Y_Z, edge, element);

            sHostNorm[0] = string.Format(ExtPropertyKey.ID_GUS_HOSTNORM_START_X, edge, element);
            sHostNorm[1] = string.Format(ExtPropertyKey.ID_GUS_HOSTNORM_START_Y, edge, element);
            sHostNorm[2] = string.Format(ExtPropertyKey.ID_GUS_HOSTNORM_START_Z, edge, element);
            sSwingAng = string.Format(ExtPropertyKey.ID_GUS_SWING_ANGLE_START, edge, element);
            sPostAng = string.Format(ExtPropertyKey.ID_GUS_POSTURE_ANGLE_START, edge, element);
            sMountDir = string.Format(ExtPropertyKey.ID_GUS_MOUNT_DIR_START, edge, element);
            // The element id key is formatted with the end name only, so it is shared by gus and
            // all rib kinds. The method always returns 0.
            sElemId = string.Format(ExtPropertyKey.ID_GUS_ID_ELEMENT_START, element);

            return 0;
        }

        /// <summary>
        /// 拡張プロパティ取得
        /// </summary>
        /// <param name="stbElem"></param>
        /// <param name="nKind"></param>
        /// <param name="nEdge"></param>
        /// <param name="location"></param>
        /// <param name="vectorX"></param>
        /// <param name="vectorY"></param>
        /// <param name="vectorZ"></param>
        /// <param name="hostNorm"></param>
        /// <param name="mountVec"></param>
        /// <param name="dSwingAng"></param>
        /// <param name="dPostAng"></param>
        /// <returns></returns>
        private static int GetJointInfoExtProperty(CCalStbElementCLI stbElem, int nKind, int nEdge, ref long hostElemId, ref XYZ location, ref XYZ vectorX, ref XYZ vectorY,
                                                   ref XYZ vectorZ, ref XYZ hostNorm, ref XYZ mountVec, ref double dSwingAng, ref double dPostAng)
        {
            // Returns 0 on success, or the code of the first missing property: 1 location, 2 X
            // vector, 3 Y vector, 7 host element id, 4 host normal, 5 swing angle, 6 posture
            // angle, 8 mount direction. Outputs filled before a failure keep their new values.
            var exPropLoc = new string[] { "", "", "" };
            var exPropVecX = new string[] { "", "", "" };
            var exPropVecY = new string[] { "", "", "" };
            var exPropHostNorm = new string[] { "", "", "" };
            var exPropSwingAng = "";
            var exPropPostAng = "";
            var exPropMountDir = "";
            var exPropElemId = "";
            GetJointInfoExtPropertyKey(nKind, nEdge, ref exPropLoc, ref exPropVecX, ref exPropVecY, ref exPropHostNorm, ref exPropSwingAng, ref exPropPostAng
                                            , ref exPropMountDir, ref exPropElemId);

            double dStartX, dStartY, dStartZ;

            CCalStbExtPropertyCLI stbLocXProp = null, stbLocYProp = null, stbLocZProp = null;
            stbLocXProp = stbElem.GetExtProperty(exPropLoc[0], SteelCommandBase.m_sStbExtIdentifier);
            stbLocYProp = stbElem.GetExtProperty(exPropLoc[1], SteelCommandBase.m_sStbExtIdentifier);
            stbLocZProp = stbElem.GetExtProperty(exPropLoc[2], SteelCommandBase.m_sStbExtIdentifier);
            if (stbLocXProp != null && stbLocYProp != null && stbLocZProp != null)
            {
                dStartX = stbLocXProp.GetDoubleValue();
                dStartY = stbLocYProp.GetDoubleValue();
                dStartZ = stbLocZProp.GetDoubleValue();

                // The location is kept as read, with no normalization or unit conversion here.
                location = RvGeom.GetXYZ(dStartX, dStartY, dStartZ);
            }
            else
            {
                return 1;
            }

            stbLocXProp = stbElem.GetExtProperty(exPropVecX[0], SteelCommandBase.m_sStbExtIdentifier);
            stbLocYProp = stbElem.GetExtProperty(exPropVecX[1], SteelCommandBase.m_sStbExtIdentifier);
            stbLocZProp = stbElem.GetExtProperty(exPropVecX[2], SteelCommandBase.m_sStbExtIdentifier);
            if (stbLocXProp != null && stbLocYProp != null && stbLocZProp != null)
            {
                dStartX = stbLocXProp.GetDoubleValue();
                dStartY = stbLocYProp.GetDoubleValue();
                dStartZ = stbLocZProp.GetDoubleValue();

                vectorX = RvGeom.GetXYZ(dStartX, dStartY, dStartZ);
                // Both axis vectors are normalized, so the direction read from the file is what
                // matters, not its length.
                vectorX = vectorX.Normalize();
            }
            else
            {
                return 2;
            }

            stbLocXProp = stbElem.GetExtProperty(exPropVecY[0], SteelCommandBase.m_sStbExtIdentifier);
            stbLocYProp = stbElem.GetExtProperty(exPropVecY[1], SteelCommandBase.m_sStbExtIdentifier);
            stbLocZProp = stbElem.GetExtProperty(exPropVecY[2], SteelCommandBase.m_sStbExtIdentifier);
            if (stbLocXProp != null && stbLocYProp != null && stbLocZProp != null)
            {
                dStartX = stbLocXProp.GetDoubleValue();
                dStartY = stbLocYProp.GetDoubleValue();
                dStartZ = stbLocZProp.GetDoubleValue();

                vectorY = RvGeom.GetXYZ(dStartX, dStartY, dStartZ);
                vectorY = vectorY.Normalize();
            }
            else
            {
                return 3;
            }

            // Z is X × Y, normalized. It forms a right-handed frame with the X and Y just read.
            vectorZ = vectorX.CrossProduct(vectorY);
            vectorZ = vectorZ.Normalize();



            CCalStbExtPropertyCLI stbRevitIdProp = null;
            stbRevitIdProp = stbElem.GetExtProperty(exPropElemId, SteelCommandBase.m_sStbExtIdentifier);
            if (stbRevitIdProp != null)
            {
                // The stored host element id is read as an integer and widened to long.
                hostElemId = stbRevitIdProp.GetIntValue();
            }
            else
            {
                return 7;
            }

            stbLocXProp = stbElem.GetExtProperty(exPropHostNorm[0], SteelCommandBase.m_sStbExtIdentifier);
            stbLocYProp = stbElem.GetExtProperty(exPropHostNorm[1], SteelCommandBase.m_sStbExtIdentifier);
            stbLocZProp = stbElem.GetExtProperty(exPropHostNorm[2], SteelCommandBase.m_sStbExtIdentifier);
            if (stbLocXProp != null && stbLocYProp != null && stbLocZProp != null)
            {
                dStartX = stbLocXProp.GetDoubleValue();
                dStartY = stbLocYProp.GetDoubleValue();
                dStartZ = stbLocZProp.GetDoubleValue();

                hostNorm = RvGeom.GetXYZ(dStartX, dStartY, dStartZ);
            }
            else
            {
                return 4;
            }

            stbRevitIdProp = stbElem.GetExtProperty(exPropSwingAng, SteelCommandBase.m_sStbExtIdentifier);
            if (stbRevitIdProp != null)
            {
                dSwingAng = stbRevitIdProp.GetDoubleValue();
            }
            else
            {
                return 5;
            }

            stbRevitIdProp = stbElem.GetExtProperty(exPropPostAng, SteelCommandBase.m_sStbExtIdentifier);
            if (stbRevitIdProp != null)
            {
                dPostAng = stbRevitIdProp.GetDoubleValue();
            }
            else
            {
                return 6;
            }

            stbRevitIdProp = stbElem.GetExtProperty(exPropMountDir, SteelCommandBase.m_sStbExtIdentifier);
            if (stbRevitIdProp != null)
            {
                // Only the exact, case-sensitive string TRUE selects +Z as the mount direction.
                // Any other value selects −Z.
                if (stbRevitIdProp.GetValue() == "TRUE")
                {
                    mountVec = vectorZ;
                }
                else
                {
                    mountVec = vectorZ.Negate();
                }
            }
            else
            {
                return 8;
            }

            return 0;
        }

        /// <summary>
        /// In Detail or None mode, the Revit element id comes from the column's ELEMENT_ID extended
        /// property. In other modes it comes from DicColmElemFromStb, keyed by STB column id. Null
        /// is returned if either source is missing or the element is not a SteelColm.
        /// </summary>
        private SteelColm GetSteelColumn(CCalStbColumnCLI colm)
        {
            SteelColm? ret = null;


            // スケルトン作成時と詳細インポート時では、それぞれのリストから参照する※Noステ処理対応
            if (this.ExecuteMode == ExecuteMode.Detail || this.ExecuteMode == ExecuteMode.None)
            {
                var stbExtPropElemAry = colm.GetExtProperty(ExtPropertyKey.ELEMENT_ID, SteelCommandBase.m_sStbExtIdentifier);
                if (stbExtPropElemAry == null)
                {
                    return null;
                }
                ret = GetRvSteel(stbExtPropElemAry) as SteelColm;

            }
            else
            {
                ElementId elemId = null;

                if (!DicColmElemFromStb.TryGetValue(colm.GetId(), out elemId))
                {
                    return null;
                }

                ret = GetRvSteelFromElementId(elemId) as SteelColm;

            }

            return ret;
        }

        /// <summary>
        /// Resolves girders the same way as columns: from the ELEMENT_ID extended property in
        /// Detail or None mode, otherwise from DicGirderElemFromStb. Null is returned if the result
        /// is not a SteelGirder.
        /// </summary>
        private SteelGirder GetSteelGirder(CCalStbGirderCLI girder)
        {
            SteelGirder? ret = null;

            // スケルトン作成時と詳細インポート時では、それぞれのリストから参照する※Noステ処理対応
            if (this.ExecuteMode == ExecuteMode.Detail || this.ExecuteMode == ExecuteMode.None)
            {
                var stbExtPropElemAry = girder.GetExtProperty(ExtPropertyKey.ELEMENT_ID, SteelCommandBase.m_sStbExtIdentifier);
                if (stbExtPropElemAry == null)
                {
                    return null;
                }
                ret = GetRvSteel(stbExtPropElemAry) as SteelGirder;

            }
            else
            {
                ElementId elemId = null;

                if (!DicGirderElemFromStb.TryGetValue(girder.GetId(), out elemId))
                {
                    return null;
                }

                ret = GetRvSteelFromElementId(elemId) as SteelGirder;

            }

            return ret;
        }

        /// <summary>
        /// Returns the height of the first story whose node list has nIdNode, or 0.0 if none does.
        /// stbStory acts as a local marker that stops the outer loop; callers get only the height
        /// back.
        /// </summary>
        public double GetStbNodeStory(CCalStbModelCLI stbModel, CCalStbStoryCLI stbStory, int nIdNode)
        {
            double dHeight = 0.0;
            stbStory = null;

            foreach (CCalStbStoryCLI story in stbModel.GetStories().GetStories())
            {
                foreach (CCalStbNodeidCLI idNode in story.GetNodeidList().GetNodeids())
                {
                    if (idNode.GetId() == nIdNode)
                    {
                        stbStory = story;
                        dHeight = story.GetHeight();
                    }
                }

                // 外部からのSTB対策　一致する節点がない場合は、nullのままになる
                if (stbStory != null)
                {
                    break;
                }
            }

            return dHeight;
        }

        public double GetStbNodeStory(CCalStbStoryCLI stbStory, int nIdNode)
        {
            // Searches the model loaded by LoadStb.
            return GetStbNodeStory(m_stbModel, stbStory, nIdNode);
        }

        public XYZ GetStbNodePoint(int nIdNode)
        {
            // Coordinates are returned as stored in the STB file, with no unit conversion.
            CCalStbNodeCLI stbNode = this.m_stbModel.GetNodes().GetNode(nIdNode);

            return new XYZ(stbNode.GetX(), stbNode.GetY(), stbNode.GetZ());
        }
        public CCalStbStoryCLI GetStbNodeStory(int nIdNode)
        {
            // Returns the first story listing the node, or null if no story lists it.
            foreach (var story in this.m_stbModel.GetStories().GetStories())
            {
                foreach (var sNode in story.GetNodeidList().GetNodeids())
                {
                    if ((int)sNode.GetId() == nIdNode)
                    {
                        return story;
                    }
                }

            }
            return null;
        }
        #endregion
    }
}
