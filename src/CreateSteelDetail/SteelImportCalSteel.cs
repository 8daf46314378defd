/*
 * Builds Revit panel zones and rib plates on existing steel columns, girders and braces from the
 * imported structural model, and wraps a whole import in one transaction group. Panel zones take
 * two passes: SetColumnPanelzoneInfo caches the model's panel zone record in DicStbPz and records
 * the column and upper-column pair in DicCreatePz; CreateColumnPanelzone then reads that cache,
 * builds sizes, materials and diaphragm plates, and stores the finished zone in DicSteelPz. Rib
 * and other plates get their type from GetRibPlateFamilySymbol, which caches per plate id in
 * DicStbRibFamilySymbolInfo. DetailEtcPlatePosList looks up DicSteelPz to attach ribs to a
 * column's panel zone assembly, and every builder branches on IsDirectShapeMode.
 */
namespace CreateSteelDetail
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Forms;
    using Autodesk.Revit.Attributes;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.UI;
    using RvCommon;
    using RvGeom;
    using RvSteel;
    using static CreateSteelDetail.SteelCommonConst;
    using static CreateSteelDetail.SteelCommonConst.ExtPropertyKey;
    using static System.Net.Mime.MediaTypeNames;
    using System.Reflection;

    internal partial class SteelImport : SteelCommandBase
    {
        #region パネルゾーン作成関数

        /// <summary>
        /// [ IsColumnConnect ]
        /// 柱の分析モデル線上に点が含まれるか判定
        /// </summary>
        /// <param name="pnt">対象とする点</param>
        /// <param name="analyticalStart">柱分析モデル線 始端座標</param>
        /// <param name="analyticalEnd">柱分析モデル線 終端座標</param>
        /// <param name="isConnectEnd">柱上下コネクタ判別 false:柱始端調査 検索対象とするコネクタが上下どちらか切分け用</param>
        /// <returns>true:接続 false:非接続</returns>
        public bool IsColumnConnect(XYZ pnt, XYZ analyticalStart, XYZ analyticalEnd, bool isConnectEnd = false)
        {
            // The result stays false unless one of the two tests below confirms the connection, so
            // any early exit or exception reports "not connected".
            bool ret = false;

            // A zero-length analytical line is rejected before Line.CreateBound, which cannot
            // build a bound line from two coincident points.
            if (RvGeomFuncs.IsZero(analyticalStart.DistanceTo(analyticalEnd)))
            {
                // 分析モデル長さ0のため false返却
                return ret;
            }

            // Geometry creation and the tolerance checks can throw on degenerate input, and the
            // catch turns any such failure into a plain false.
            try
            {
                Line line = Line.CreateBound(analyticalStart, analyticalEnd);

                bool bConnect = false;
                // First test: does the point lie on the analytical segment within the
                // RvGeomFuncs.AlwPnt tolerance?
                bConnect = RvGeomFuncs.IsLineOnPoint(line, pnt, RvGeomFuncs.AlwPnt, false);

                // The second test runs only when the first one fails and the command is creating
                // panel zones on their own; in every other mode an off-line point is simply not
                // connected.
                if (bConnect == false && this.ProcessMode == enProcessMode.SingleCreatePanelZone)
                {
                    // パネルゾーン単独作成時の場合、柱の上下節点それぞれ判定し補強パネルゾーンを作成する必要があるため判定追加。

                    if (isConnectEnd)
                    {
                        // Compares the point with the column's end node in millimetres, using the
                        // ArrangePanelZoneAlw tolerance, so a node at the top of the column counts
                        // even when it lies just past the analytical line.
                        bConnect = this.ArrangePanelZoneAlw.IsConnected(RvGeomFuncs.FeetToMm(pnt), RvGeomFuncs.FeetToMm(analyticalEnd));
                    }
                    else
                    {
                        // With isConnectEnd false, the same millimetre check runs against the
                        // start (lower) node instead.
                        bConnect = this.ArrangePanelZoneAlw.IsConnected(RvGeomFuncs.FeetToMm(pnt), RvGeomFuncs.FeetToMm(analyticalStart));
                    }
                }

                if(bConnect)
                {
                    ret = true;
                }
            }
            catch
            {
                // Peak時にNG発生は想定すること。
                ret = false;
            }

            return ret;
        }


        /// <summary>
        /// [ SetColumnPanelzoneInfo ]
        /// 作成するパネルゾーンの情報を格納
        /// </summary>
        /// <param name="stbColm">ＳＴＢ上柱情報</param>
        /// <param name="steelColm">柱情報</param>
        /// <param name="steelColmUp">上柱情報</param>
        /// <returns>0:正常:-1:異常</returns>
        public int SetColumnPanelzoneInfo(CCalStbColumnCLI stbColm, SteelColm steelColm, SteelColm steelColmUp)
        {
            // Columns that have no panel zone id in their extended properties end here with 0, so
            // having no panel zone is not an error.
            CCalStbExtPropertyCLI extProperty = stbColm.GetExtProperty(ID_PZ, m_sStbExtIdentifier);
            if (extProperty == null)
            {
                // パネルゾーンを指定していない部材のため終了
                return 0;
            }

            // パネルゾーン情報の取得
            int id = extProperty.GetIntValue();
            // DicStbPz acts as a per-id cache, so several columns that share one panel zone
            // definition search the model only once.
            CCalStbPanelzCLI stbPanelz = null;
            if (!this.DicStbPz.TryGetValue(id, out stbPanelz))
            {
                // The lookup result is cached even when it is null, so a missing id is searched
                // only once and every later call takes the null exit below.
                stbPanelz = m_stbModel.GetMembers().GetPanelzs().FindPanelz(id);
                this.DicStbPz.Add(id, stbPanelz);
            }
            if (stbPanelz == null)
            {
                // パネルゾーンを指定していない部材のため終了
                return 0;
            }

            // The upper column is optional: a column with no column above it is recorded with a
            // null upper id.
            ElementId elemIdUp = null;
            if (steelColmUp != null)
            {
                elemIdUp = steelColmUp.FamilyInstance.Id;
            }

            // Dictionary.Add throws if the same column id is registered twice, so each column may
            // pass through this method only once per import.
            this.DicCreatePz.Add(steelColm.FamilyInstance.Id, elemIdUp);

            return 0;
        }


        /// <summary>
        /// 柱パネルゾーン作成関数
        /// </summary>
        /// <param name="stbColm">ＳＴＢ上柱情報</param>
        /// <param name="steelColm">柱情報</param>
        /// <param name="steelColmUp">上柱情報</param>
        /// <returns></returns>
        public int CreateColumnPanelzone(CCalStbColumnCLI stbColm, SteelColm steelColm, SteelColm steelColmUp)
        {
            int ret = 0;
            // The column's type name is passed into PanelZoneInfo below along with the geometry
            // data.
            string sykmei = steelColm.GetSymbolTypeName();

            // The same extended property lookup as in SetColumnPanelzoneInfo; columns with no
            // panel zone return 0 and nothing is created.
            CCalStbExtPropertyCLI extProperty = stbColm.GetExtProperty(ID_PZ, m_sStbExtIdentifier);
            if (extProperty == null)
            {
                // パネルゾーンを指定していない部材のため終了
                return 0;
            }

            int id = extProperty.GetIntValue();
            CCalStbPanelzCLI stbPanelz = null;
            // Only the cache is read here, with no model lookup, so SetColumnPanelzoneInfo must
            // already have run for this panel zone id or the method returns 0 without creating
            // anything.
            this.DicStbPz.TryGetValue(id, out stbPanelz);
            if (stbPanelz == null)
            {
                // パネルゾーンを指定していない部材のため終了
                return 0;
            }

            //       パネル位置補正量 取得
            double dPosZ = 0.0;
            // The optional position correction along the column defaults to 0.0 when the property
            // is absent.
            extProperty = stbColm.GetExtProperty(PZ_POS, m_sStbExtIdentifier);
            if (extProperty != null)
            {
                dPosZ = extProperty.GetDoubleValue();
            }

            // Kind mapping: negative gives NONE, 1 to 5 map to H, PIPE, BBOX, BH and PL in the
            // switch, and any other value, including 0, keeps the RBOX default.
            SteelPanelZone.TaikoKind taikoKind = SteelPanelZone.TaikoKind.RBOX;
            if (stbPanelz.GetKind() < 0)
            {
                taikoKind = SteelPanelZone.TaikoKind.NONE;
            }

            switch (stbPanelz.GetKind())
            {
                case 1:
                    taikoKind = SteelPanelZone.TaikoKind.H;
                    break;
                case 2:
                    taikoKind = SteelPanelZone.TaikoKind.PIPE;
                    break;
                case 3:
                    taikoKind = SteelPanelZone.TaikoKind.BBOX;
                    break;
                case 4:
                    taikoKind = SteelPanelZone.TaikoKind.BH;
                    break;
                case 5:
                    taikoKind = SteelPanelZone.TaikoKind.PL;
                    break;
                default:
                    break;
            }

            // Taper mapping: negative gives NONE, 1 gives TOP, 2 gives BOTTOM, and 0 or anything
            // above 2 gives ALL.
            SteelPanelZone.TaperKind taperKind = SteelPanelZone.TaperKind.NONE;
            int taperKindTemp = stbPanelz.GetTaperKind();
            if (taperKindTemp >= 0)
            {
                if (taperKindTemp == 1)
                {
                    taperKind = SteelPanelZone.TaperKind.TOP;
                }
                else if (taperKindTemp == 2)
                {
                    taperKind = SteelPanelZone.TaperKind.BOTTOM;
                }
                else
                {
                    taperKind = SteelPanelZone.TaperKind.ALL;
                }
            }

            // The material prefix and suffix come from system settings, so the main and taper
            // materials are looked up with the same naming scheme.
            string prefix = SteelSystemCommon.Instance.GetParamValue(SteelSystemCommon.ParamKey.MATERIAL_PREFIX);
            string suffix = SteelSystemCommon.Instance.GetParamValue(SteelSystemCommon.ParamKey.MATERIAL_SUFFIX);

            Material matePz = this.MaterialMgr.GetMaterial(stbPanelz.GetStrength(), prefix, suffix);
            Material mateTaperPz = this.MaterialMgr.GetMaterial(stbPanelz.GetTaperStrength(), prefix, suffix);

            // The two materials are resolved separately because the taper part can have its own
            // strength grade.
            SteelPanelZone.TaikoInfo taikoInfo = new SteelPanelZone.TaikoInfo(
                taikoKind,
                stbPanelz.GetThick(), stbPanelz.GetWidth(), stbPanelz.GetHeight(), stbPanelz.GetThickFln(),
                stbPanelz.GetR(),
                stbPanelz.GetLength(),
                matePz,
                taperKind,
                stbPanelz.GetTaperThick(), stbPanelz.GetTaperWidth(), stbPanelz.GetTaperHeight(), mateTaperPz,
                0.0,
                stbPanelz.GetTaperThickFln());

            List <SteelPanelZone.DiaInfo> listDiaInfo = new List<SteelPanelZone.DiaInfo>();

            steelColm.GetTransform();
            // A global Z axis, used below as the rotation axis for diaphragm normals.
            XYZ diaSizeInvariable = new XYZ(0, 0, 1);
            // The column's rotation angle; each diaphragm normal is turned about global Z by this
            // angle so the plates follow the column's orientation.
            double diaAngle = steelColm.GetRotate();

            // Diaphragm plates are read as a run of plate position records starting at the panel
            // zone's plate position id, with the given count.
            IList<CCalStbPlatePosCLI> platePoses = m_stbModel.GetMembers().GetPlatePoses().FindPlatePoses(stbPanelz.GetIdPlatePos(), stbPanelz.GetIdPlatePosNum());

            foreach (CCalStbPlatePosCLI stbPnlPlate in platePoses)
            {
                // Diaphragm kind mapping: 1 gives INNER, negative gives NONE, and every other
                // value stays THROUGH.
                SteelPanelZone.DiaKind diaKind = SteelPanelZone.DiaKind.THROUGH;
                if (stbPnlPlate.GetKind() == 1)
                {
                    diaKind = SteelPanelZone.DiaKind.INNER;
                }
                else if (stbPnlPlate.GetKind() < 0)
                {
                    diaKind = SteelPanelZone.DiaKind.NONE;
                }

                // The plate normal is normalised, but the Y direction is used as read.
                XYZ diaVecZ = new XYZ(stbPnlPlate.GetVecX(), stbPnlPlate.GetVecY(), stbPnlPlate.GetVecZ()).Normalize();
                XYZ diaCenter = new XYZ(stbPnlPlate.GetPosX(), stbPnlPlate.GetPosY(), stbPnlPlate.GetPosZ());
                XYZ diaVecY = new XYZ(stbPnlPlate.GetYVecX(), stbPnlPlate.GetYVecY(), stbPnlPlate.GetYVecZ());

                bool isFix = false;

                XYZ diaRotateVecZ = RvGeomFuncs.RotatedVector(diaVecZ, diaAngle, diaSizeInvariable);

                double dThick;
                double dWidth;
                double dHeight;
                double dPreAngle;
                int plKind;
                int plBaseMode, plBaseMode1, plBaseMode2;
                Material plMaterial;
                // A plate definition that cannot be read is fatal only for a real diaphragm; a
                // NONE entry goes on with whatever values GetStbPlate returned.
                if (!GetStbPlate(stbPnlPlate.GetIdPl(), out dThick, out dWidth, out dHeight, out plMaterial, out plBaseMode, out dPreAngle, out plKind, out plBaseMode1, out plBaseMode2)
                    && diaKind != SteelPanelZone.DiaKind.NONE)
                {
                    LogTrace(true, SteelLogOut.HeaderPz, Properties.Resources.IMP_PZ_ERR4, steelColm.FamilyInstance.Id.ToString());
                    // Returns 1 at once, so no panel zone is built and nothing is added to
                    // DicSteelPz for this column.
                    ret = 1;
                    return ret;
                }

                if (this.IsDirectShapeMode)
                {
                    // In direct shape mode, plate kind 2 marks the diaphragm as fixed through the
                    // isFix flag.
                    if (plKind == 2)
                    {
                        isFix = true;
                    }
                }
                else
                {
                    // ファミリモード固定
                    if (plKind != 0)                    //  STB dsStbPlate.nPlKind = 0:ファミリ 1:DirectShape
                    {
                        // In family mode, only plates of kind 0 (family plates) are kept, and the
                        // rest are left out of the diaphragm list.
                        continue;
                    }
                }

                listDiaInfo.Add(new SteelPanelZone.DiaInfo(diaKind, dThick, dWidth, dHeight, diaCenter, diaVecY, diaRotateVecZ, plMaterial, plBaseMode, dPreAngle, isFix));
            }
            // Combines the body, position correction, diaphragm list and column type name into one
            // description for the creator.
            SteelPanelZone.PanelZoneInfo panelzoneInfo = new SteelPanelZone.PanelZoneInfo(taikoInfo, dPosZ, listDiaInfo, sykmei);

            SteelPanelZone steelPZ = new SteelPanelZone();
            SteelPanelZone.FamilySymbolInfo famSymbolInfo = new SteelPanelZone.FamilySymbolInfo();

            if (IsDirectShapeMode)
            {
                // Both modes pass ListPZFamSymbolInfo and fill famSymbolInfo by ref; the direct
                // shape call also passes the mode flag and the shape library, and every result is
                // appended to the list.
                steelPZ.CreateFamilyInfo(DbDoc, this.SymbolMgr, this.SteelNaming, steelColm, steelColmUp, panelzoneInfo, this.ListPZFamSymbolInfo, ref famSymbolInfo, this.IsDirectShapeMode, this.RvShapeLibrary);
                this.ListPZFamSymbolInfo.Add(famSymbolInfo);
            }

            if (!IsDirectShapeMode)
            {
                steelPZ.CreateFamilyInfo(DbDoc, this.SymbolMgr, this.SteelNaming, steelColm, steelColmUp, panelzoneInfo, this.ListPZFamSymbolInfo, ref famSymbolInfo);
                this.ListPZFamSymbolInfo.Add(famSymbolInfo);
            }

            bool isKbeam = false;
            isKbeam = true;
            // The void symbol from GetVoidSymbol goes to CreateInstance along with the family
            // symbol info.
            FamilySymbol voidSymbol = GetVoidSymbol(isKbeam);

            // Set to 1 when instance creation returns false; this skips registration in DicSteelPz
            // while the sub-transaction still commits.
            int nIgnoreDia = 0;

            // サブトランザクション 開始
            using (SubTransaction subTrans = new SubTransaction(DbDoc))
            {
                subTrans.Start();

                try
                {
                    // CreateInstance places the panel zone on the column inside this
                    // sub-transaction, so a thrown exception can undo just this zone without
                    // touching the surrounding import.
                    if (steelPZ.CreateInstance(DbDoc, this.SymbolMgr, steelColm, famSymbolInfo, this.IsDirectShapeMode, voidSymbol))
                    {
                        // レイヤ保存
                        if (steelPZ.GetElementIds().Count() > 1)
                        {
                            this.AssemblyMgr.AddPanelZone(steelPZ);
                        }
                        else if (steelPZ.GetElementIds().Count() == 1)
                        {
                            var elementId = steelPZ.GetElementIds()[0];

                            if (steelPZ.HostElementId != null && elementId != null)
                            {
                                // Stores the host column id on the single panel zone element so
                                // the link between the two is kept in the document.
                                SteelExtensionStorage.Instance.SetElementExtStorage01(DbDoc, elementId, steelPZ.HostElementId);
                            }
                        }
                    }
                    else
                    {
                        LogTrace(true, SteelLogOut.HeaderPz, Properties.Resources.IMP_PZ_ERR5, steelColm.FamilyInstance.Id.ToString());
                        nIgnoreDia = 1;
                    }
                    // This commit also runs when CreateInstance returned false, so any partial
                    // result is kept while the zone is still left unregistered.
                    subTrans.Commit();
                }
                catch (Exception ex)
                {
                    // On an exception, the rollback removes everything this sub-transaction
                    // created, and the method returns -1.
                    subTrans.RollBack();

                    LogTrace(true, SteelLogOut.HeaderPz, Properties.Resources.IMP_PZ_ERR5, steelColm.FamilyInstance.Id.ToString());
                    ret = -1;
                    return ret;

                }
            }

            // Return codes: 0 created and registered, 1 plate data or instance creation failed, -1
            // exception.
            if (nIgnoreDia != 0)
            {
                return nIgnoreDia;
            }

            // パネルゾーン 情報格納
            this.DicSteelPz.Add(steelColm.FamilyInstance.Id, steelPZ);      //パネルゾーン情報箇所


            return ret;
        }

        #endregion


        #region リブプレート作成関数

        /// <summary>
        /// Collects rib plate descriptions for a run of plate position records without placing
        /// anything. Only kinds 2 and 3 are taken; positions whose type cannot be resolved for the
        /// current mode are skipped, and nErrFlg is reset to 0.
        /// </summary>
        public List<SteelGussetRibPL.GussetRibInfo> CreateRibPlateInfo(
            ref int nErrFlg,
            int nPlId,
            int nPlIdNum,
            Transaction transObj)
        {
            nErrFlg = 0;
            List<SteelGussetRibPL.GussetRibInfo> retRibInfos = new List<SteelGussetRibPL.GussetRibInfo>();

            // Every rib uses the RibPlate1 family kind, whatever the plate position record holds.
            SteelDefine.FamilyKind famKindPL = SteelDefine.FamilyKind.RibPlate1;

            IList<CCalStbPlatePosCLI> platePoses = m_stbModel.GetMembers().GetPlatePoses().FindPlatePoses(nPlId, nPlIdNum);

            foreach (CCalStbPlatePosCLI stbPlatePos in platePoses)
            {
                int nPlateKind = stbPlatePos.GetKind();
                if (nPlateKind != 2 && nPlateKind != 3)
                {
                    // リブプレートでない場合はスキップ
                    continue;
                }

                int nIdPlSteel = stbPlatePos.GetIdPl();
                double dThk = 0.0;
                string sMark = string.Empty;
                Material materialPL = null;
                RvPolygon plPoly = null;
                // The plate thickness, material, outline and mark name are all filled by ref from
                // the shared per-plate cache.
                SteelGussetRibPL.FamilySymbolInfo famSymInfo = GetRibPlateFamilySymbol(famKindPL, nIdPlSteel, ref materialPL, ref plPoly, ref dThk, ref sMark, transObj);
                if (famSymInfo == null)
                {
                    continue;
                }
                // A symbol info is usable only if it holds the part for the current mode: a family
                // symbol in family mode, a direct shape type in direct shape mode.
                if (IsDirectShapeMode == false && famSymInfo.FamilySymbol == null)
                {
                    continue;
                }
                if (IsDirectShapeMode == true && famSymInfo.DsType == null)
                {
                    continue;
                }

                XYZ posOrigin = new XYZ(stbPlatePos.GetPosX(), stbPlatePos.GetPosY(), stbPlatePos.GetPosZ());
                XYZ vecZ = new XYZ(stbPlatePos.GetVecX(), stbPlatePos.GetVecY(), stbPlatePos.GetVecZ()).Normalize();
                XYZ vecY = new XYZ(stbPlatePos.GetYVecX(), stbPlatePos.GetYVecY(), stbPlatePos.GetYVecZ()).Normalize();
                // X completes the plate frame from Z × Y; with Z=(0,0,1) and Y=(0,1,0) this gives
                // X=(-1,0,0).
                XYZ vecX = vecZ.CrossProduct(vecY);

                // Both the loading and the primary X directions are set to the plate normal, not
                // to the computed vecX.
                XYZ vecLoadingX = vecZ;
                XYZ vecPrimarilyX = vecZ;

                double dSwingAngle = stbPlatePos.GetSwingAngle();
                double dPostAngle = stbPlatePos.GetPostAngle();

                SteelGussetRibPL.GussetRibInfo retRib = null;
                retRib = new SteelGussetRibPL.GussetRibInfo(famKindPL, posOrigin, vecZ, vecY, vecX, vecPrimarilyX, vecLoadingX, dThk, dSwingAngle, dPostAngle, materialPL, sMark);

                if (retRib != null)
                {
                    // The description carries only the geometry data for the current mode,
                    // matching the check made above.
                    if (IsDirectShapeMode)
                    {
                        retRib.SetDsInfoRib(famSymInfo.DsType, famSymInfo.DsParam);
                    }
                    else
                    {
                        retRib.SetFamilyInfoRib(famSymInfo.FamilySymbol);
                    }
                    retRibInfos.Add(retRib);
                }
            }

            return retRibInfos;
        }

        /// <summary>
        /// [ GetRibPlateFamilySymbol ]
        /// リブプレートのファミリシンボルクラスを取得
        /// </summary>
        /// <param name="famKindPL"></param>
        /// <param name="nIdPlate"></param>
        /// <param name="matePL"></param>
        /// <param name="plPoly"></param>
        /// <param name="dThick"></param>
        /// <returns></returns>
        public SteelGussetRibPL.FamilySymbolInfo GetRibPlateFamilySymbol(
            SteelDefine.FamilyKind famKindPL,
            int nIdPlate,
            ref Material matePL,
            ref RvPolygon plPoly,
            ref double dThick,
            ref string sMark,
            Transaction transObj)
        {

            // Slots 0 and 1 receive the plate width and height; they are kept in an array so both
            // can be passed as out arguments.
            double[] dThick2 = new double[2];
            int plKind;
            double dPreAngle;
            int plBaseMode, plBaseMode1, plBaseMode2;
            // The plate data is read on every call, cache hit or not, so matePL and dThick always
            // reflect this plate id; the bool result is not checked.
            GetStbPlate(nIdPlate, out dThick, out dThick2[0], out dThick2[1], out matePL, out plBaseMode, out dPreAngle, out plKind, out plBaseMode1, out plBaseMode2);

            FamilySymbol famSymbol = null;

            SteelGussetRibPL.FamilySymbolInfo retSymbol = null;
            // Cache per plate id: a missing or null entry builds a new symbol info, and a hit only
            // copies the cached outline and type name back to the caller.
            if (!this.DicStbRibFamilySymbolInfo.TryGetValue(nIdPlate, out retSymbol) ||  retSymbol == null)
            {
                retSymbol = new SteelGussetRibPL.FamilySymbolInfo(famKindPL);
                retSymbol.PlMaterial = matePL;
                retSymbol.Thick = dThick;
                retSymbol.Width = dThick2[0];
                retSymbol.Height = dThick2[1];

                string ribType = string.Empty; // ファミリ タイプ名称
                // GetTypeName gives the next rib type name, and CountUp below advances the counter
                // only once a new type has actually been made.
                this.SteelNaming.GetTypeName(SteelSystemCommon.ParamKey.NAMING_RIB, ref ribType);
                sMark = ribType; // 各部材情報へのプレート名・サイズ書き込み用

                if (IsDirectShapeMode)
                {
                    // Direct shape ribs need a closed outline; a failed or empty outline returns
                    // null, and the callers then skip the plate.
                    int res = GetStbCoord(out plPoly, plBaseMode1, plBaseMode2, ribType, 0, 0);
                    if (res != 0 || plPoly == null)
                    {
                        return null;
                    }

                    retSymbol.DsType = this.RvShapeLibrary.AddPlatePolygonType(plPoly, retSymbol.Thick, 1, ribType, matePL, null, (BuiltInCategory)(-2009030));
                    if (retSymbol.DsType == null)
                    {
                        return null;
                    }
                    
                    // Plate kind 0 is described by its rectangle size parameters, and any other
                    // kind only by thickness and material because its shape comes from the
                    // polygon.
                    if (plKind == 0)
                    {
                        retSymbol.DsParam = RvDirectShape.GetSharedParamValuePlateRect(
                            retSymbol.Thick,
                            retSymbol.Width,
                            retSymbol.Height,
                            SteelCommonFuncs.GetSteelMaterial(this.DbDoc, retSymbol.PlMaterial),
                            retSymbol.PlMaterial);
                    }
                    else
                    {
                        retSymbol.DsParam = RvDirectShape.GetSharedParamValuePlatePoly(
                            retSymbol.Thick,
                            SteelCommonFuncs.GetSteelMaterial(this.DbDoc, retSymbol.PlMaterial),
                            retSymbol.PlMaterial);
                    }

                    retSymbol.FamilyType = ribType;
                    retSymbol.PlatePolygon = plPoly;
                    // Only a fully built direct shape type is cached, so a failure above leaves no
                    // entry for this plate id.
                    this.DicStbRibFamilySymbolInfo[nIdPlate] = retSymbol;

                    this.SteelNaming.CountUp(SteelSystemCommon.ParamKey.NAMING_RIB);
                }
                else
                {
                    // In family mode, any cached rib with equal properties (IsEqual non-zero) is
                    // cloned, so plates with the same size and material share one family type.
                    foreach(var item in this.DicStbRibFamilySymbolInfo)
                    {
                        if(item.Value.IsEqual( retSymbol ) != 0)
                        {
                            // When the clone already holds a family symbol it is returned as is,
                            // without being cached under this plate id, so a later request for the
                            // same id repeats this scan.
                            retSymbol = item.Value.InfoClone();
                            break;
                        }
                    }

                    // A null symbol means no equal rib was cached, so a new family type is created
                    // under the rib type name in the given transaction.
                    if (retSymbol.FamilySymbol == null)
                    {
                        string sFamilyName = string.Empty;
                        var dicParams = SteelGussetRibPL.GetFamilyParamValueRibPL(out sFamilyName, famKindPL, dThick, dThick2[0], dThick2[1]);
                        famSymbol = this.SymbolMgr.GetFamilySymbol(sFamilyName, ribType, dicParams, transObj);
                        // The name counter is advanced before the null check, so a failed creation
                        // still uses up a rib name.
                        this.SteelNaming.CountUp(SteelSystemCommon.ParamKey.NAMING_RIB);

                        if (famSymbol == null)
                        {
                            LogTrace(true, SteelLogOut.HeaderGus, "リブＰＬファミリタイプの作成に失敗しました。タイプ名[{0}]", ribType);
                            return null;
                        }

                        retSymbol.FamilyName = sFamilyName;
                        retSymbol.FamilyType = ribType;
                        retSymbol.FamilySymbol = famSymbol;
                        this.DicStbRibFamilySymbolInfo[nIdPlate] = retSymbol;
                    }
                }
            }
            else
            {
                // On a cache hit, the outline and type name are passed back, so the caller's sMark
                // matches the cached type.
                if (retSymbol != null)
                {
                    plPoly = retSymbol.PlatePolygon;
                    sMark = retSymbol.FamilyType;
                }
            }


            return retSymbol;
        }

        /// <summary>
        /// その他プレート取込み
        /// 
        /// 　取込対象：ｐｒｏｃｋｉｎｄ＝
        /// 　0（柱分割継ぎ手）
        /// 　1（柱脚・柱頭フランジプレート）
        /// 　10（ビーム端部継手（下フランジ接合支点終端）、
        /// 　11（ビーム端部継手（上フランジ接合支点終端）、
        /// 　20（ブレースプレート）
        /// </summary>
        /// <param name="prgBar">進捗バー</param>
        /// <param name="nKind">0,1は柱　10,11は梁　20はブレース</param>
        /// <param name="stbElem">要素</param>
        /// <param name="steelElem">リビットオブジェクト</param>
        /// <returns>0（正常）、1（取込み対象なし）</returns>
        public int DetailEtcPlate(RvTreadProgressBar prgBar, int nKind, CCalStbElementCLI stbElem, RvSteel steelElem, Transaction transObj)
        {
            // 取込みエラーの調査をするために出力を追加
            SteelCommandBase.LogTraceDebug(SteelLogOut.HeaderPlate,
                "その他ＰＬの作成 種別[{0}] ファミリインスタンスID[{1}]",
                nKind,
                steelElem.FamilyInstance.Id);

            // nPlId stays -1 and nPlIdNum stays 0 when the element has no plate position
            // properties, which leads to the return value 1 below.
            CCalStbExtPropertyCLI extProperty = null;
            int nPlId = -1;
            int nPlIdNum = 0;
            // 必要な情報を取得
            if (nKind == 0 || nKind == 1)
            {
                // nKind decides the cast: 0 and 1 require a column, 10 and 11 a girder, and 20 a
                // brace; a mismatched element throws InvalidCastException.
                CCalStbColumnCLI stbColm = (CCalStbColumnCLI)stbElem;

                extProperty = stbColm.GetExtProperty(ID_PLATE_POS, m_sStbExtIdentifier);
                if (extProperty != null)
                {
                    nPlId = extProperty.GetIntValue();
                }

                extProperty = stbColm.GetExtProperty(ID_PLATE_POS_NUM, m_sStbExtIdentifier);
                if (extProperty != null)
                {
                    nPlIdNum = extProperty.GetIntValue();
                }
            }
            else if (nKind == 10 || nKind == 11)
            {
                CCalStbGirderCLI stbGir = (CCalStbGirderCLI)stbElem;

                extProperty = stbGir.GetExtProperty(ID_PLATE_POS, m_sStbExtIdentifier);
                if (extProperty != null)
                {
                    nPlId = extProperty.GetIntValue();
                }

                extProperty = stbGir.GetExtProperty(ID_PLATE_POS_NUM, m_sStbExtIdentifier);
                if (extProperty != null)
                {
                    nPlIdNum = extProperty.GetIntValue();
                }
            }
            else if (nKind == 20)
            {
                CCalStbBraceCLI stbBra = (CCalStbBraceCLI)stbElem;
                // Braces hold separate plate runs for each end: the start end is handled inside
                // the loop, and the end end's values are left in nPlId and nPlIdNum for the call
                // after the loop.
                for (int iPos = 0; iPos < 2; iPos++)
                {
                    // Both values are reset on each pass so the end end cannot inherit the start
                    // end's ids.
                    nPlId = -1;
                    nPlIdNum = 0;
                    string idKey = ID_PLATE_POS_START;
                    if (iPos == 1)
                    {
                        idKey = ID_PLATE_POS_END;
                    }
                    extProperty = stbBra.GetExtProperty(idKey, m_sStbExtIdentifier);
                    if (extProperty != null)
                    {
                        nPlId = extProperty.GetIntValue();
                    }

                    idKey = ID_PLATE_POS_NUM_START;
                    if (iPos == 1)
                    {
                        idKey = ID_PLATE_POS_NUM_END;
                    }

                    extProperty = stbBra.GetExtProperty(idKey, m_sStbExtIdentifier);
                    if (extProperty != null)
                    {
                        nPlIdNum = extProperty.GetIntValue();
                    }

                    if (nPlId != -1 && nPlIdNum > 0)
                    {
                        // Only the start end is placed here, so the end end is not placed twice.
                        if (iPos == 0)
                        {
                            DetailEtcPlatePosList(prgBar, nKind, nPlId, nPlIdNum, steelElem, transObj);
                        }
                    }
                }
            }

            // For a brace this checks only the end end: a brace with a valid start but no end run
            // still returns 1 after its start plates were created.
            if (nPlId == -1 || nPlIdNum <= 0)
            {
                // PlatePosリストID設定なしでエラー
                return 1;
            }

            // The return value is that of the final plate run.
            return DetailEtcPlatePosList(prgBar, nKind, nPlId, nPlIdNum, steelElem, transObj);
        }

        /// <summary>
        /// Places rib plates for one run of plate position records, each in its own
        /// sub-transaction, and returns nResult, which starts at 0 and is not changed below.
        /// </summary>
        public int DetailEtcPlatePosList(RvTreadProgressBar prgBar, int nKind, int nPlId, int nPlIdNum, RvSteel steelElem, Transaction transObj)
        {
            int nResult = 0;

            SteelDefine.FamilyKind famKindPL = SteelDefine.FamilyKind.RibPlate1; 
            // The configured rib naming value is written into detail storage for ribs that do not
            // join a panel zone assembly.
            string retColumnElementTypeNoKind = SteelSystemCommon.Instance.GetParamValue(SteelSystemCommon.ParamKey.NAMING_RIB);
            IList<CCalStbPlatePosCLI> platePoses = m_stbModel.GetMembers().GetPlatePoses().FindPlatePoses(nPlId, nPlIdNum);

            int nTotalCnt = platePoses.Count();
            // Runs with more than 3 plates in family mode, which is slower, show a dummy
            // sub-progress; the same condition at the end stops it.
            if (nTotalCnt > 3 && prgBar != null && this.IsDirectShapeMode == false)
            {
                // 処理に時間がかかる場合は、ダミー進捗表示
                prgBar.StartDummySubProgress(); 
            }

            int nManuType = 2;           // 作業項目：リブ 固定
            int aryNaming = 0;          // CalSTEEL取込その他プレート部材用名称
            // aryNaming is 1 for import or panel zone reinforcement runs and 0 otherwise, and it
            // is passed to SetDetailStorage with the fixed work item 2.
            if (ProcessMode != enProcessMode.None)   // 取込、パネルゾーン補強
            {
                aryNaming = 1;          // 部材用名称
            }


            foreach (CCalStbPlatePosCLI stbPlatePos in platePoses)
            {
                int nPlateKind = stbPlatePos.GetKind();
                // Kinds 2 and 10 are placed here, while CreateRibPlateInfo takes kinds 2 and 3.
                if (nPlateKind != 2 && nPlateKind != 10)
                {
                    // リブプレートでない場合はスキップ
                    continue;
                }

                int nIdPlSteel = stbPlatePos.GetIdPl();
                double dThk = 0.0;
                string sMark = string.Empty;
                Material materialPL = null;
                RvPolygon plPoly = null;
                SteelGussetRibPL.FamilySymbolInfo famSymInfo = GetRibPlateFamilySymbol(famKindPL, nIdPlSteel, ref materialPL, ref plPoly, ref dThk, ref sMark, transObj);
                if (famSymInfo == null)
                {
                    continue;
                }
                if (IsDirectShapeMode == false && famSymInfo.FamilySymbol == null)
                {
                    continue;
                }
                if (IsDirectShapeMode == true && famSymInfo.DsType == null)
                {
                    continue;
                }

                double dSwingAngle = stbPlatePos.GetSwingAngle();
                double dPostAngle = stbPlatePos.GetPostAngle();
                XYZ posOrigin = new XYZ(stbPlatePos.GetPosX(), stbPlatePos.GetPosY(), stbPlatePos.GetPosZ());
                XYZ vecZ = new XYZ(stbPlatePos.GetVecX(), stbPlatePos.GetVecY(), stbPlatePos.GetVecZ()).Normalize();
                XYZ vecY = new XYZ(stbPlatePos.GetYVecX(), stbPlatePos.GetYVecY(), stbPlatePos.GetYVecZ()).Normalize();
                XYZ vecX = vecZ.CrossProduct(vecY);

                XYZ vecLoadingX = vecZ;
                XYZ vecPrimarilyX = vecZ;

                // Ribs are hosted on the given element by default; for columns, the panel zone
                // element found at the plate origin along its normal is used instead when there is
                // one.
                RvSteel elemRib = steelElem;
                if (nKind == 0 || nKind == 1)
                {
                    elemRib = GetPanelZoneSteelOnPointVec(steelElem.FamilyInstance.Id, posOrigin, vecZ);
                    if (elemRib == null)
                    {
                        elemRib = steelElem;
                    }
                }

                SteelGussetRibPL.GussetRibInfo retGessetRibInfo = new SteelGussetRibPL.GussetRibInfo(famKindPL, posOrigin, vecZ, vecY, vecX, vecPrimarilyX, vecLoadingX, dThk, dSwingAngle, dPostAngle, materialPL, sMark);
                if (retGessetRibInfo != null)
                {
                    if (steelElem.FamilyInstance.Id != null)
                    {
                        // The host id is always the original element's id, even when the rib is
                        // placed on a panel zone element.
                        retGessetRibInfo.HostElementId = steelElem.FamilyInstance.Id;
                    }
                    // サブトランザクション 開始
                    SubTransaction subTrans = new SubTransaction(DbDoc);
                    subTrans.Start();

                    try
                    {
                        int nRes = -1;

                        SteelGussetJoint gpl = new SteelGussetJoint();
                        if (IsDirectShapeMode)
                        {
                            SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderPlate, "CreateDirectShapeRib 開始");
                            retGessetRibInfo.SetDsInfoRib(famSymInfo.DsType, famSymInfo.DsParam);
                            // Direct shape ribs get the type and parameters from the cached symbol
                            // info before they are created.
                            nRes = gpl.CreateDirectShapeRib(this.DbDoc, elemRib, retGessetRibInfo, 1, 0, null, 0);
                            SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderPlate, "CreateDirectShapeRib 終了");
                        }
                        else
                        {
                            retGessetRibInfo.SetFamilyInfoRib(famSymInfo.FamilySymbol);
                            nRes = gpl.CreateInstanceRib(this.DbDoc, elemRib, retGessetRibInfo, 0, false);
                        }

                        int nFlgAssembly = 0;
                        if (nRes == 0)
                        {
                            // A rib that went onto a direct shape host or onto a panel zone
                            // element is added to the column's panel zone assembly, but only when
                            // DicSteelPz holds a zone for that column.
                            if (elemRib.DirectShapeInstance != null || elemRib.FamilyInstance.Id != steelElem.FamilyInstance.Id)
                            {
                                var elemId = gpl.GetElementIdFromRib();
                                if (elemId != null)
                                {
                                    SteelPanelZone steelPZ;
                                    if (this.DicSteelPz.TryGetValue(steelElem.FamilyInstance.Id, out steelPZ) && steelPZ != null)
                                    {
                                        // レイヤ保存
                                        this.AssemblyMgr.AddPanelZone(steelPZ, elemId);
                                        // Marks the rib as grouped so the fallback detail storage
                                        // below is skipped.
                                        nFlgAssembly = 1;
                                    }
                                    SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderPlate, "AssemblyMgr.AddPanelZone 終了");
                                }
                            }
                        }

                        // Ribs that were created but not grouped into a panel zone assembly are
                        // tagged in detail storage as "Etc" plates.
                        if (nRes == 0 && nFlgAssembly == 0)
                        {
                            var elemId = gpl.GetElementIdFromRib();
                            if (elemId != null)
                            {
                                SteelCommonFuncs.SetDetailStorage(DbDoc, elemId, "Etc", retColumnElementTypeNoKind, nManuType, aryNaming);
                            }

                        }

                        // The subtransaction is committed on success and rolled back otherwise.
                        if (nRes == 0)
                        {
                            subTrans.Commit();
                        }
                        else
                        {
                            subTrans.RollBack();
                        }
                    }
                    catch (Exception e)
                    {
                        // Exceptions are only logged; the rollback runs only if the
                        // sub-transaction is still open, and the loop goes on with the next plate.
                        LogTraceDebug(SteelLogOut.HeaderPlate, e.Message);
                        if (subTrans.HasStarted() && !subTrans.HasEnded())
                        {
                            subTrans.RollBack();
                        }
                    }
                }
            }

            if (nTotalCnt > 3 && prgBar != null && this.IsDirectShapeMode == false)
            {
                prgBar.StopDummySubProgress();
            }

            return nResult;
        }
        #endregion

        #region 取込

        /// <summary>
        /// 取込み処理
        /// </summary>
        /// <param name="nExeMode"></param>
        /// <returns></returns>
        private ErrorCode Process_OpenFile(SteelSystemCommon.ExecuteMode nExeMode = SteelSystemCommon.ExecuteMode.Detail)
        {
            // The steel element collection is refreshed from the document before the assembly
            // manager is created for this run.
            this.SteelMgr.Collect(this.DbDoc);
            this.AssemblyMgr = CreateAssemblyManager();

            if (this.ProcessMode != enProcessMode.None)
            {
                // Any process mode other than None sets the assembly manager's creation flag.
                this.AssemblyMgr.CreateFlag = 1;
            }

            // 取込み全体でﾄﾗﾝｻﾞｸｼｮﾝ
            ErrorCode retEcode;
            // Every transaction opened inside EditMain belongs to this group, so the whole import
            // is kept or discarded as one unit.
            using (TransactionGroup transGrp = new TransactionGroup(DbDoc, "ImportEditGrp"))
            {
                transGrp.Start();

                // 編集処理本体
                retEcode = this.EditMain(nExeMode);

                if (retEcode == ErrorCode.ECODE_OK)
                {
                    // Assimilate merges the group's transactions into a single undo step in Revit.
                    transGrp.Assimilate();
                }
                else
                {
                    // Any result other than ECODE_OK undoes every change made during the import.
                    transGrp.RollBack();
                }
            }
            return retEcode;
        }


        #endregion
    }
}
