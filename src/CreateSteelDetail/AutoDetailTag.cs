/*
 * Places tags on steel detail parts in the active view, using settings chosen in DetailTagDlg.
 * Main gathers candidate assemblies and elements and turns each accepted one into a DetailInfo
 * through GetDetailHostInfo and GetTagBasePoint. It then creates every tag in one transaction,
 * with leader points from GetLeaderInfo. The eight settings and the eight TagPointInfo offset sets
 * share one slot order (Dia, SplC, SplG, SplV, GplC, GplG, GplV, Etc), and
 * SetTagOffsetPointInActiveView must run after the settings are stored because it reads them.
 * ExecuteMain wraps the whole run in a transaction group that is kept only on success.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using RvCommon;
using RvGeom;

namespace CreateSteelDetail
{
    /// <summary>
    /// Manual mode is needed because ExecuteMain and Main open their own TransactionGroup and
    /// Transaction.
    /// </summary>
    [TransactionAttribute(TransactionMode.Manual)]
    public class AutoDetailTag : SteelCommandBase
    {
        /// <summary>
        /// Tells whether a DetailInfo tags an assembly (asmInst) or a single element (elmInst);
        /// entries still at None are skipped when tags are created.
        /// </summary>
        public enum enModelType
        {
            None = 0,
            Assembly,
            Element
        }

        /// <summary>
        /// Detail kind that decides which settings slot, tag family and offset set an entry uses;
        /// Plate, and any kind not matched earlier, falls to the Etc slot.
        /// </summary>
        public enum enDetailType
        {
            None = 0,
            SplicePL,
            GussetPL,
            DiaPL,
            Plate
        }

        /// <summary>
        /// One tag to be placed: the tagged object, its model-space bounding box, the tag base
        /// point, and facts about the host member that GetDetailHostInfo derives.
        /// </summary>
        public class DetailInfo
        {
            public enModelType mdType;

            public enDetailType dtType;

            public AssemblyInstance asmInst;

            public Element elmInst;

            public XYZ min;

            public XYZ max;

            /// <summary>
            /// Tag base point in model coordinates from GetTagBasePoint; GetLeaderInfo passes it
            /// through FeetToMm before adding offsets.
            /// </summary>
            public XYZ pos;

            public TagOrientation tagOri;

            public FamilyInstance hostInst;

            /// <summary>
            /// Defaults to Girder, so an entry whose host lookup returns before setting it is
            /// handled as a girder.
            /// </summary>
            public SteelDefine.ModelType hostMdType;

            /// <summary>
            /// 0 when the detail's box centre is as close or closer to the host's first end point
            /// than to its second, 1 otherwise.
            /// </summary>
            public int hostPos;

            /// <summary>
            /// 0 selects the horizontal tag layout and 1 the vertical layout, both in
            /// GetTagBasePoint and in GetLeaderInfo.
            /// </summary>
            public int hostDirType;

            /// <summary>
            /// Sector code from the host's angle in the view; 4 when the host is seen end-on or
            /// lies within 22.5 degrees of the view X axis.
            /// </summary>
            public int hostDir;

            /// <summary>
            /// Cell of the 0–8 grid used by GetTagBasePoint (0 top-left, 4 centre, 8 bottom-right)
            /// on the side of the host end nearest the detail; GetLeaderInfo reads it to pick the
            /// leader side.
            /// </summary>
            public int detailViewPos;

            /// <summary>
            /// Defaults: no model or detail type, zero points, horizontal orientation, a Girder
            /// host, and code 4 for both hostDir and detailViewPos, the same values an end-on host
            /// gets.
            /// </summary>
            public DetailInfo()
            {
                mdType = enModelType.None;
                dtType = enDetailType.None;
                asmInst = null;
                elmInst = null;
                min = XYZ.Zero;
                max = XYZ.Zero;
                pos = XYZ.Zero;
                tagOri = TagOrientation.Horizontal;
                hostInst = null;
                hostMdType = SteelDefine.ModelType.Girder;
                hostPos = 0;
                hostDirType = 0;
                hostDir = 4;
                detailViewPos = 4;
            }
        }

        /// <summary>
        /// Leader offsets for one settings slot, already turned into model-space vectors by
        /// GetTagOffsetPointInActiveView. LR members serve the horizontal layout and UD members the
        /// vertical layout, and each array holds the two sides.
        /// </summary>
        public class TagPointInfo
        {
            public bool bLeaderDisp;

            public bool bTagLabelLeftBase;

            public XYZ baseOfsLR;

            public XYZ baseOfsUD;

            /// <summary>
            /// Index 0 uses the negated X offset and index 1 the positive one, before the view
            /// rotation is applied.
            /// </summary>
            public XYZ[] elbowOfsLR = new XYZ[2];

            public XYZ[] textOfsLR = new XYZ[2];

            /// <summary>
            /// The LR offsets turned a quarter turn counterclockwise in the view plane; index 0 is
            /// the turned form of elbowOfsLR[1] and index 1 of elbowOfsLR[0].
            /// </summary>
            public XYZ[] elbowOfsUD = new XYZ[2];

            public XYZ[] textOfsUD = new XYZ[2];
        }

        private SteelAssemblyManager m_steelAssmbMgr;

        /// <summary>
        /// Running model-space extents of every part passed to SetPlanMinMax. They are seeded with
        /// MaxValue and MinValue so the first part sets all three axes, and they are not reset when
        /// Main clears DetailInfoList.
        /// </summary>
        public double[] dPlanMin = new double[3] { double.MaxValue, double.MaxValue, double.MaxValue };

        public double[] dPlanMax = new double[3] { double.MinValue, double.MinValue, double.MinValue };

        /// <summary>
        /// Cleared at the start of each collection pass in Main, then filled with one entry per tag
        /// to create.
        /// </summary>
        public List<DetailInfo> DetailInfoList = new List<DetailInfo>();

        public RvLogOut LogOut { get; set; }

        public int LogLevel { get; set; }

        /// <summary>
        /// 1 by default and 0 when the view direction is close enough to world Z by the AlwVec45
        /// test; while it is 1, girders and beams always keep hostDirType 0.
        /// </summary>
        public int FuseJikuFlg { get; set; }

        public SteelAssemblyManager AssemblyMgr
        {
            get
            {
                return m_steelAssmbMgr;
            }
            set
            {
                m_steelAssmbMgr = value;
            }
        }

        /// <summary>
        /// Dialog settings in the fixed slot order Dia, SplC, SplG, SplV, GplC, GplG, GplV, Etc,
        /// matching the indices of DetailTagDlg.SettingInfo; the properties below are named views
        /// onto these slots.
        /// </summary>
        public SteelCommonFuncs.DetailTagSettingInfo[] m_setDlgInfo = new SteelCommonFuncs.DetailTagSettingInfo[8];

        public SteelCommonFuncs.DetailTagSettingInfo SettingDlgInfoDia
        {
            get
            {
                return (SteelCommonFuncs.DetailTagSettingInfo)this.m_setDlgInfo[0];
            }
            set
            {
                m_setDlgInfo[0] = value;
            }
        }

        public SteelCommonFuncs.DetailTagSettingInfo SettingDlgInfoSplC
        {
            get
            {
                return (SteelCommonFuncs.DetailTagSettingInfo)this.m_setDlgInfo[1];
            }
            set
            {
                m_setDlgInfo[1] = value;
            }
        }

        public SteelCommonFuncs.DetailTagSettingInfo SettingDlgInfoSplG
        {
            get
            {
                return (SteelCommonFuncs.DetailTagSettingInfo)this.m_setDlgInfo[2];
            }
            set
            {
                m_setDlgInfo[2] = value;
            }
        }

        public SteelCommonFuncs.DetailTagSettingInfo SettingDlgInfoSplV
        {
            get
            {
                return (SteelCommonFuncs.DetailTagSettingInfo)this.m_setDlgInfo[3];
            }
            set
            {
                m_setDlgInfo[3] = value;
            }
        }

        public SteelCommonFuncs.DetailTagSettingInfo SettingDlgInfoGplC
        {
            get
            {
                return (SteelCommonFuncs.DetailTagSettingInfo)this.m_setDlgInfo[4];
            }
            set
            {
                m_setDlgInfo[4] = value;
            }
        }

        public SteelCommonFuncs.DetailTagSettingInfo SettingDlgInfoGplG
        {
            get
            {
                return (SteelCommonFuncs.DetailTagSettingInfo)this.m_setDlgInfo[5];
            }
            set
            {
                m_setDlgInfo[5] = value;
            }
        }

        public SteelCommonFuncs.DetailTagSettingInfo SettingDlgInfoGplV
        {
            get
            {
                return (SteelCommonFuncs.DetailTagSettingInfo)this.m_setDlgInfo[6];
            }
            set
            {
                m_setDlgInfo[6] = value;
            }
        }

        public SteelCommonFuncs.DetailTagSettingInfo SettingDlgInfoEtc
        {
            get
            {
                return (SteelCommonFuncs.DetailTagSettingInfo)this.m_setDlgInfo[7];
            }
            set
            {
                m_setDlgInfo[7] = value;
            }
        }

        /// <summary>
        /// Offset sets in the same slot order as m_setDlgInfo, filled by
        /// SetTagOffsetPointInActiveView.
        /// </summary>
        private TagPointInfo[] ViewOfsTagInfo = new TagPointInfo[8];

        public TagPointInfo ViewOfsTagInfoDia
        {
            get
            {
                return ViewOfsTagInfo[0];
            }
            set
            {
                ViewOfsTagInfo[0] = value;
            }
        }

        public TagPointInfo ViewOfsTagInfoSplC
        {
            get
            {
                return ViewOfsTagInfo[1];
            }
            set
            {
                ViewOfsTagInfo[1] = value;
            }
        }

        public TagPointInfo ViewOfsTagInfoSplG
        {
            get
            {
                return ViewOfsTagInfo[2];
            }
            set
            {
                ViewOfsTagInfo[2] = value;
            }
        }

        public TagPointInfo ViewOfsTagInfoSplV
        {
            get
            {
                return ViewOfsTagInfo[3];
            }
            set
            {
                ViewOfsTagInfo[3] = value;
            }
        }

        public TagPointInfo ViewOfsTagInfoGplC
        {
            get
            {
                return ViewOfsTagInfo[4];
            }
            set
            {
                ViewOfsTagInfo[4] = value;
            }
        }

        public TagPointInfo ViewOfsTagInfoGplG
        {
            get
            {
                return ViewOfsTagInfo[5];
            }
            set
            {
                ViewOfsTagInfo[5] = value;
            }
        }

        public TagPointInfo ViewOfsTagInfoGplV
        {
            get
            {
                return ViewOfsTagInfo[6];
            }
            set
            {
                ViewOfsTagInfo[6] = value;
            }
        }

        public TagPointInfo ViewOfsTagInfoEtc
        {
            get
            {
                return ViewOfsTagInfo[7];
            }
            set
            {
                ViewOfsTagInfo[7] = value;
            }
        }

        /// <summary>
        /// Runs Main inside a TransactionGroup. On success, Assimilate merges its transactions into
        /// one undo step. Any other result, Cancelled included, rolls the group back.
        /// </summary>
        public override Result ExecuteMain(ExternalCommandData cmdData, ref string msg, ElementSet elems)
        {
            // 3D views are rejected with an error message before any transaction opens.
            if (DbDoc.ActiveView.ViewType == ViewType.ThreeD)
            {
                RvMessageBox.Error("３Ｄビューには対応していません。");
                return Result.Failed;
            }
            Result result;
            using (TransactionGroup transactionGroup = new TransactionGroup(DbDoc, RvCommonFuncs.MenuCmdAutoDetailTag))
            {
                transactionGroup.Start();
                result = Main(cmdData, ref msg, elems);
                if (result == Result.Succeeded)
                {
                    transactionGroup.Assimilate();
                }
                else
                {
                    transactionGroup.RollBack();
                }
            }
            return result;
        }

        /// <summary>
        /// Shows the dialog, collects candidates from the active view, classifies each into a
        /// DetailInfo, and creates the tags in one transaction. It returns Cancelled when the
        /// dialog is not confirmed or element gathering fails, Failed when tag creation throws, and
        /// Succeeded otherwise.
        /// </summary>
        public Result Main(ExternalCommandData cmdData, ref string msg, ElementSet elems)
        {
            FuseJikuFlg = 1;
            // When the absolute cosine between world Z and the view direction exceeds AlwVec45,
            // FuseJikuFlg drops to 0, so girders and beams may also get the vertical layout. A
            // view looking straight along Z gives a cosine of 1.
            if (RvGeomFuncs.CompareDouble(Math.Abs(new XYZ(0.0, 0.0, 1.0).DotProduct(DbDoc.ActiveView.ViewDirection)), RvGeomFuncs.AlwVec45) > 0)
            {
                FuseJikuFlg = 0;
            }
            // The flag, the assembly path and the view name go to the dialog, and only Result_OK
            // lets the command proceed.
            DetailTagDlg detailTagDlg = new DetailTagDlg(UiApp, FuseJikuFlg, AssemblyPath, DbDoc.ActiveView.Name);
            detailTagDlg.ShowDialog();
            if (detailTagDlg.ResultStatus != DetailTagDlg.ResultStatusValue.Result_OK)
            {
                return Result.Cancelled;
            }
            // These slot indices fix the meaning of each SettingDlgInfo property and must match
            // the dialog's order.
            SettingDlgInfoDia = detailTagDlg.SettingInfo[0];
            SettingDlgInfoSplC = detailTagDlg.SettingInfo[1];
            SettingDlgInfoSplG = detailTagDlg.SettingInfo[2];
            SettingDlgInfoSplV = detailTagDlg.SettingInfo[3];
            SettingDlgInfoGplC = detailTagDlg.SettingInfo[4];
            SettingDlgInfoGplG = detailTagDlg.SettingInfo[5];
            SettingDlgInfoGplV = detailTagDlg.SettingInfo[6];
            SettingDlgInfoEtc = detailTagDlg.SettingInfo[7];
            // One tag family symbol per slot, looked up by the symbol and type names the dialog
            // returned; an entry that maps to a null symbol gets no tag.
            FamilySymbol familySymbol = RvCommonFuncs.GetFamilySymbol(DbDoc, SettingDlgInfoDia.sTagSymbolName, SettingDlgInfoDia.sTagTypeName);
            FamilySymbol familySymbol2 = RvCommonFuncs.GetFamilySymbol(DbDoc, SettingDlgInfoSplC.sTagSymbolName, SettingDlgInfoSplC.sTagTypeName);
            FamilySymbol familySymbol3 = RvCommonFuncs.GetFamilySymbol(DbDoc, SettingDlgInfoSplG.sTagSymbolName, SettingDlgInfoSplG.sTagTypeName);
            FamilySymbol familySymbol4 = RvCommonFuncs.GetFamilySymbol(DbDoc, SettingDlgInfoSplV.sTagSymbolName, SettingDlgInfoSplV.sTagTypeName);
            FamilySymbol familySymbol5 = RvCommonFuncs.GetFamilySymbol(DbDoc, SettingDlgInfoGplC.sTagSymbolName, SettingDlgInfoGplC.sTagTypeName);
            FamilySymbol familySymbol6 = RvCommonFuncs.GetFamilySymbol(DbDoc, SettingDlgInfoGplG.sTagSymbolName, SettingDlgInfoGplG.sTagTypeName);
            FamilySymbol familySymbol7 = RvCommonFuncs.GetFamilySymbol(DbDoc, SettingDlgInfoGplV.sTagSymbolName, SettingDlgInfoGplV.sTagTypeName);
            FamilySymbol familySymbol8 = RvCommonFuncs.GetFamilySymbol(DbDoc, SettingDlgInfoEtc.sTagSymbolName, SettingDlgInfoEtc.sTagTypeName);
            // Maps view coordinates (right, up, view direction) to model coordinates;
            // GetTagBasePoint and GetDetailHostInfo use its inverse to work in view coordinates.
            Transform transformFromVector = RvGeomFuncs.GetTransformFromVector(DbDoc.ActiveView.Origin, DbDoc.ActiveView.RightDirection, DbDoc.ActiveView.UpDirection, DbDoc.ActiveView.ViewDirection);
            // Must follow the settings assignments above. The call zeroes Origin on
            // transformFromVector itself, so every later use of this transform in Main applies
            // rotation only.
            SetTagOffsetPointInActiveView(transformFromVector);
            List<ElementId> assemblyIds = new List<ElementId>();
            List<ElementId> elementIds = new List<ElementId>();
            // Collects assembly ids and element ids from the active view; a non-zero return
            // cancels the command.
            if (GetDetailElementIds(ref assemblyIds, ref elementIds, null, null, DbDoc.ActiveView, onlyNoDetailElement: false, onlyDetailElement: false) != 0)
            {
                return Result.Cancelled;
            }
            // The prefixes below come from the assembly manager, so it must be created first.
            m_steelAssmbMgr = CreateAssemblyManager();
            // Assembly type prefix that marks Dia assemblies.
            List<string> list = new List<string>();
            list.Add(AssemblyMgr.PrefixPZ);
            // Prefixes that mark splice assemblies; the whole assembly is tagged as one SplicePL
            // entry.
            List<string> list2 = new List<string>();
            list2.Add(AssemblyMgr.PrefixCJ);
            list2.Add(AssemblyMgr.PrefixPJ);
            list2.Add(AssemblyMgr.PrefixGJ);
            list2.Add(AssemblyMgr.PrefixBJ);
            list2.Add(AssemblyMgr.PrefixVJ);
            // Prefixes that mark gusset assemblies; their qualifying members are tagged one by
            // one.
            List<string> list3 = new List<string>();
            list3.Add(AssemblyMgr.PrefixCGJ);
            list3.Add(AssemblyMgr.PrefixPGJ);
            list3.Add(AssemblyMgr.PrefixGGJ);
            list3.Add(AssemblyMgr.PrefixBGJ);
            list3.Add(AssemblyMgr.PrefixVGJ);
            GetSystemCommonTypePrefix(out var strDia_C, out var strPlateTurn_C, out var strPlate1_C, out var strPlate2_C, out var strHBracket_C, out var strHStiffener_C, out var strVStiffener_C, out var strHStiffenerPair_C, out var strVStiffenerPair_C, out var strHGussetPL_G, out var strVGussetPL_G, out var strHStiffenerPL_V, out var strVStiffenerPL_V, out var strPlatePL_P,
                out var strHSStiffener, out var strHSStiffenerPair, out var strVSStiffener);
            // Member detail names accepted inside gusset assemblies.
            List<string> list4 = new List<string>();
            list4.Add(strHGussetPL_G);
            list4.Add(strHStiffenerPL_V);
            list4.Add(strVGussetPL_G);
            // Names accepted for elements collected outside assemblies; each maps to a detail type
            // in the element loop.
            List<string> list5 = new List<string>();
            list5.Add(strHBracket_C);
            list5.Add(strHGussetPL_G);
            list5.Add(strHStiffenerPL_V);
            list5.Add(strVGussetPL_G);
            list5.Add(strVStiffenerPL_V);
            // strHBracket_C is the detail name that marks a Dia part, both inside Dia assemblies
            // and as a loose element.
            string text = strHBracket_C;
            // zero and zero2 are reused for every assembly as output slots of
            // GetAssemblyBoundingBox.
            XYZ zero = XYZ.Zero;
            XYZ zero2 = XYZ.Zero;
            DetailInfoList.Clear();
            string strRenb;
            int nBlockNo;
            int nMemberNo;
            // Each assembly is checked against the splice, Dia and gusset lists in that order, and
            // the first match decides how it is handled.
            foreach (ElementId item2 in assemblyIds)
            {
                AssemblyInstance assemblyInstance = DbDoc.GetElement(item2) as AssemblyInstance;
                DetailInfo detailElementTagInfo = null;
                // Digits are stripped from the assembly type name so that numbered names match the
                // bare prefixes; a name in none of the three lists is skipped.
                string text2 = RvCommonFuncs.DeleteNumberString(assemblyInstance.AssemblyTypeName);
                if (list2.Contains(text2))
                {
                    // Assemblies whose bounding box call returns zero or less are skipped.
                    if (RvGeomFuncs.GetAssemblyBoundingBox(ref zero, ref zero2, DbDoc, assemblyInstance) <= 0)
                    {
                        continue;
                    }
                    detailElementTagInfo = new DetailInfo();
                    // The return value is not checked. If the host lookup returns before setting
                    // hostMdType, the entry keeps the Girder default and takes the girder branch.
                    GetDetailHostInfo(ref detailElementTagInfo, assemblyInstance, zero, zero2, transformFromVector);
                    int num;
                    // The host type picks the settings slot: column or post to SplC, girder or
                    // beam to SplG, brace to SplV. Any other type, or a disabled slot, drops the
                    // assembly. The chosen nLeaderBasePos is the grid cell for the base point.
                    if (detailElementTagInfo.hostMdType == SteelDefine.ModelType.Column || detailElementTagInfo.hostMdType == SteelDefine.ModelType.Post)
                    {
                        if (!SettingDlgInfoSplC.bCreate)
                        {
                            continue;
                        }
                        num = SettingDlgInfoSplC.nLeaderBasePos;
                    }
                    else if (detailElementTagInfo.hostMdType == SteelDefine.ModelType.Girder || detailElementTagInfo.hostMdType == SteelDefine.ModelType.Beam)
                    {
                        if (!SettingDlgInfoSplG.bCreate)
                        {
                            continue;
                        }
                        num = SettingDlgInfoSplG.nLeaderBasePos;
                    }
                    else
                    {
                        if (detailElementTagInfo.hostMdType != SteelDefine.ModelType.Brace || !SettingDlgInfoSplV.bCreate)
                        {
                            continue;
                        }
                        num = SettingDlgInfoSplV.nLeaderBasePos;
                    }
                    detailElementTagInfo.mdType = enModelType.Assembly;
                    detailElementTagInfo.dtType = enDetailType.SplicePL;
                    detailElementTagInfo.asmInst = assemblyInstance;
                    detailElementTagInfo.min = zero;
                    detailElementTagInfo.max = zero2;
                    // The base point uses the host's hostDirType, so splice tags use the vertical
                    // grid whenever the host qualified for it.
                    detailElementTagInfo.pos = GetTagBasePoint(transformFromVector, detailElementTagInfo.min, detailElementTagInfo.max, num, detailElementTagInfo.hostDirType);
                    SetPlanMinMax(detailElementTagInfo.min, detailElementTagInfo.max);
                    if (detailElementTagInfo != null)
                    {
                        DetailInfoList.Add(detailElementTagInfo);
                    }
                    continue;
                }
                // Dia assemblies tag each DirectShape member whose stored detail name equals
                // strHBracket_C; other members are ignored.
                if (list.Contains(text2))
                {
                    if (!SettingDlgInfoDia.bCreate)
                    {
                        continue;
                    }
                    ICollection<ElementId> memberIds = assemblyInstance.GetMemberIds();
                    foreach (ElementId item3 in memberIds)
                    {
                        Element element = DbDoc.GetElement(item3);
                        // GetDetailStorage must succeed with non-null strRenb and name. The
                        // negated inequality is an equality test against strHBracket_C.
                        if (element is DirectShape && SteelCommonFuncs.GetDetailStorage(DbDoc, item3, out strRenb, out var strName, out nBlockNo, out nMemberNo) && strRenb != null && strName != null && !(text != strName))
                        {
                            detailElementTagInfo = GetDetailElementTagInfo(element, transformFromVector, enDetailType.DiaPL);
                            if (detailElementTagInfo != null)
                            {
                                DetailInfoList.Add(detailElementTagInfo);
                            }
                        }
                    }
                    continue;
                }
                // Only gusset assemblies go on from here; anything else is ignored.
                if (!list3.Contains(text2))
                {
                    continue;
                }
                ICollection<ElementId> memberIds2 = assemblyInstance.GetMemberIds();
                foreach (ElementId item4 in memberIds2)
                {
                    Element element2 = DbDoc.GetElement(item4);
                    // A member qualifies only as a DirectShape with stored detail data, non-null
                    // strRenb, and a name in list4.
                    if (!(element2 is DirectShape) || !SteelCommonFuncs.GetDetailStorage(DbDoc, item4, out strRenb, out var strName2, out nBlockNo, out nMemberNo) || strRenb == null || strName2 == null || !list4.Contains(strName2))
                    {
                        continue;
                    }
                    // GetDetailElementTagInfo widens the plan extents even when the slot check
                    // below then drops the entry.
                    detailElementTagInfo = GetDetailElementTagInfo(element2, transformFromVector, enDetailType.GussetPL);
                    if (detailElementTagInfo == null)
                    {
                        continue;
                    }
                    // Slot by host type: GplC, GplG, GplV, otherwise Etc; a disabled slot drops
                    // the member.
                    if (detailElementTagInfo.hostMdType == SteelDefine.ModelType.Column || detailElementTagInfo.hostMdType == SteelDefine.ModelType.Post)
                    {
                        if (!SettingDlgInfoGplC.bCreate)
                        {
                            continue;
                        }
                    }
                    else if (detailElementTagInfo.hostMdType == SteelDefine.ModelType.Girder || detailElementTagInfo.hostMdType == SteelDefine.ModelType.Beam)
                    {
                        if (!SettingDlgInfoGplG.bCreate)
                        {
                            continue;
                        }
                    }
                    else if (detailElementTagInfo.hostMdType == SteelDefine.ModelType.Brace)
                    {
                        if (!SettingDlgInfoGplV.bCreate)
                        {
                            continue;
                        }
                    }
                    else if (!SettingDlgInfoEtc.bCreate)
                    {
                        continue;
                    }
                    DetailInfoList.Add(detailElementTagInfo);
                }
            }
            // Loose elements need no DirectShape check, only stored detail data with non-null
            // strRenb and a name in list5.
            foreach (ElementId item in elementIds)
            {
                Element element3 = DbDoc.GetElement(item);
                if (!SteelCommonFuncs.GetDetailStorage(DbDoc, item, out strRenb, out var strName3, out nBlockNo, out nMemberNo) || strRenb == null || strName3 == null)
                {
                    continue;
                }
                string text3 = strName3;
                if (!list5.Contains(text3))
                {
                    continue;
                }
                // Here the name, not the host, picks the enabling slot: strHBracket_C to Dia,
                // strVGussetPL_G to GplC, strHGussetPL_G to GplG, strHStiffenerPL_V to GplV, and
                // strVStiffenerPL_V to Etc as Plate.
                enDetailType dtType = enDetailType.None;
                if (text3 == text)
                {
                    if (!SettingDlgInfoDia.bCreate)
                    {
                        continue;
                    }
                    dtType = enDetailType.DiaPL;
                }
                else if (text3 == strVGussetPL_G)
                {
                    if (!SettingDlgInfoGplC.bCreate)
                    {
                        continue;
                    }
                    dtType = enDetailType.GussetPL;
                }
                else if (text3 == strHGussetPL_G)
                {
                    if (!SettingDlgInfoGplG.bCreate)
                    {
                        continue;
                    }
                    dtType = enDetailType.GussetPL;
                }
                else if (text3 == strHStiffenerPL_V)
                {
                    if (!SettingDlgInfoGplV.bCreate)
                    {
                        continue;
                    }
                    dtType = enDetailType.GussetPL;
                }
                else if (text3 == strVStiffenerPL_V)
                {
                    if (!SettingDlgInfoEtc.bCreate)
                    {
                        continue;
                    }
                    dtType = enDetailType.Plate;
                }
                // Guards against a list5 name that matched none of the branches above.
                if (dtType == enDetailType.None)
                {
                    continue;
                }
                // This goes through the same path as assembly members and yields null when no
                // geometry box is found.
                DetailInfo detailElementTagInfo = GetDetailElementTagInfo(element3, transformFromVector, dtType);
                if (detailElementTagInfo != null)
                {
                    DetailInfoList.Add(detailElementTagInfo);
                }
            }
            // Declared outside the loop because GetLeaderInfo resets it for each entry.
            TagOrientation tagOrient2 = TagOrientation.Horizontal;
            // All tags are created in one Transaction inside the group opened by ExecuteMain, so
            // an exception rolls back every tag from this run.
            using (Transaction transaction = new Transaction(DbDoc, RvCommonFuncs.MenuCmdAutoDetailTag))
            {
                transaction.Start();
                try
                {
                    foreach (DetailInfo detailInfoList in DetailInfoList)
                    {
                        bool bElbowLeft = false;
                        FamilySymbol familySymbol9 = null;
                        XYZ zero3 = XYZ.Zero;
                        XYZ zero4 = XYZ.Zero;
                        XYZ zero5 = XYZ.Zero;
                        bool bTextLeft = true;
                        // Fills the end, elbow and text points in that order (zero3, zero4, zero5)
                        // and the orientation. bElbowLeft receives the slot's leader display flag
                        // and bTextLeft its bTagLabelLeftBase flag.
                        GetLeaderInfo(ref zero3, ref zero4, ref zero5, ref tagOrient2, ref bElbowLeft, ref bTextLeft, detailInfoList);
                        // Family symbol by detail type and host type. A splice or gusset entry
                        // whose host is not a column, post, girder, beam or brace gets no symbol.
                        // Plate and None use the Etc symbol.
                        if (detailInfoList.dtType == enDetailType.DiaPL)
                        {
                            familySymbol9 = familySymbol;
                        }
                        else if (detailInfoList.dtType == enDetailType.SplicePL)
                        {
                            if (detailInfoList.hostMdType == SteelDefine.ModelType.Column || detailInfoList.hostMdType == SteelDefine.ModelType.Post)
                            {
                                familySymbol9 = familySymbol2;
                            }
                            else if (detailInfoList.hostMdType == SteelDefine.ModelType.Girder || detailInfoList.hostMdType == SteelDefine.ModelType.Beam)
                            {
                                familySymbol9 = familySymbol3;
                            }
                            else if (detailInfoList.hostMdType == SteelDefine.ModelType.Brace)
                            {
                                familySymbol9 = familySymbol4;
                            }
                        }
                        else if (detailInfoList.dtType == enDetailType.GussetPL)
                        {
                            if (detailInfoList.hostMdType == SteelDefine.ModelType.Column || detailInfoList.hostMdType == SteelDefine.ModelType.Post)
                            {
                                familySymbol9 = familySymbol5;
                            }
                            else if (detailInfoList.hostMdType == SteelDefine.ModelType.Girder || detailInfoList.hostMdType == SteelDefine.ModelType.Beam)
                            {
                                familySymbol9 = familySymbol6;
                            }
                            else if (detailInfoList.hostMdType == SteelDefine.ModelType.Brace)
                            {
                                familySymbol9 = familySymbol7;
                            }
                        }
                        else
                        {
                            familySymbol9 = familySymbol8;
                        }
                        // Entries with no symbol are skipped without a tag.
                        if (familySymbol9 != null)
                        {
                            RvIndependentTag rvIndependentTag = new RvIndependentTag(DbDoc, null);
                            if (rvIndependentTag == null)
                            {
                                continue;
                            }
                            // Assembly entries tag asmInst and element entries tag elmInst; an
                            // entry with mdType None is skipped.
                            Element host;
                            if (detailInfoList.mdType == enModelType.Assembly)
                            {
                                host = detailInfoList.asmInst;
                            }
                            else
                            {
                                if (detailInfoList.mdType != enModelType.Element)
                                {
                                    continue;
                                }
                                host = detailInfoList.elmInst;
                            }
                            string id = "";
                            // Points go in text, elbow, end order, the reverse of how
                            // GetLeaderInfo returned them. Tags are added by category with the
                            // per-entry orientation and symbol.
                            rvIndependentTag.Create(ref id, DbDoc.ActiveView, host, zero5, zero4, zero3, TagMode.TM_ADDBY_CATEGORY, tagOrient2, bElbowLeft, familySymbol9.Id, bTextLeft);
                        }
                    }
                    transaction.Commit();
                }
                catch (Exception ex)
                {
                    // Rolls back this transaction and shows the exception text; returning Failed
                    // makes ExecuteMain roll back the group too.
                    transaction.RollBack();
                    RvMessageBox.Info(ex.ToString());
                    return Result.Failed;
                }
            }
            return Result.Succeeded;
        }

        /// <summary>
        /// Builds a DetailInfo for a single element. Its box comes from the first GeometryInstance
        /// in the element geometry whose instance geometry has a bounding box. Returns null for a
        /// null element or when no such box exists. Otherwise the entry is filled, its base point
        /// computed and the plan extents widened.
        /// </summary>
        public DetailInfo GetDetailElementTagInfo(Element elem, Transform viewMat, enDetailType dtType)
        {
            if (elem == null)
            {
                return null;
            }
            // Default Options are used. The box is read from the instance geometry, which is in
            // model coordinates.
            GeometryElement geometryElement = elem.get_Geometry(new Options());
            BoundingBoxXYZ boundingBoxXYZ = null;
            foreach (GeometryObject item in geometryElement)
            {
                // Top-level geometry objects that are not a GeometryInstance are skipped.
                if (!(item is GeometryInstance geometryInstance))
                {
                    continue;
                }
                boundingBoxXYZ = geometryInstance.GetInstanceGeometry().GetBoundingBox();
                if (boundingBoxXYZ != null)
                {
                    break;
                }
            }
            // No usable box means no tag for this element.
            if (boundingBoxXYZ == null)
            {
                return null;
            }
            DetailInfo detailInfo = new DetailInfo();
            // Host facts fill hostMdType, hostPos, hostDirType, hostDir and detailViewPos. The
            // return value is ignored, so a failed lookup leaves the constructor defaults.
            GetDetailHostInfo(ref detailInfo, elem, boundingBoxXYZ.Min, boundingBoxXYZ.Max, viewMat);
            // num2 becomes the settings grid cell and num the layout passed to GetTagBasePoint.
            // Dia and other types always use the horizontal layout 0, while splice and gusset use
            // the host's hostDirType.
            int num = 0;
            int num2;
            if (dtType == enDetailType.DiaPL)
            {
                num2 = SettingDlgInfoDia.nLeaderBasePos;
                num = 0;
            }
            else if (dtType == enDetailType.SplicePL)
            {
                if (detailInfo.hostMdType == SteelDefine.ModelType.Column || detailInfo.hostMdType == SteelDefine.ModelType.Post)
                {
                    num2 = SettingDlgInfoSplC.nLeaderBasePos;
                }
                else if (detailInfo.hostMdType == SteelDefine.ModelType.Girder || detailInfo.hostMdType == SteelDefine.ModelType.Beam)
                {
                    num2 = SettingDlgInfoSplG.nLeaderBasePos;
                }
                else if (detailInfo.hostMdType == SteelDefine.ModelType.Brace)
                {
                    num2 = SettingDlgInfoSplV.nLeaderBasePos;
                }
                else
                {
                    num2 = SettingDlgInfoEtc.nLeaderBasePos;
                }
                num = detailInfo.hostDirType;
            }
            else if (dtType == enDetailType.GussetPL)
            {
                if (detailInfo.hostMdType == SteelDefine.ModelType.Column || detailInfo.hostMdType == SteelDefine.ModelType.Post)
                {
                    num2 = SettingDlgInfoGplC.nLeaderBasePos;
                }
                else if (detailInfo.hostMdType == SteelDefine.ModelType.Girder || detailInfo.hostMdType == SteelDefine.ModelType.Beam)
                {
                    num2 = SettingDlgInfoGplG.nLeaderBasePos;
                }
                else if (detailInfo.hostMdType == SteelDefine.ModelType.Brace)
                {
                    num2 = SettingDlgInfoGplV.nLeaderBasePos;
                }
                else
                {
                    num2 = SettingDlgInfoEtc.nLeaderBasePos;
                }
                num = detailInfo.hostDirType;
            }
            else
            {
                // Any other type, Plate included, uses the Etc cell with the horizontal layout.
                num2 = SettingDlgInfoEtc.nLeaderBasePos;
                num = 0;
            }
            // Always marked Element here, even for members of an assembly, so the tag hosts the
            // member itself.
            detailInfo.mdType = enModelType.Element;
            detailInfo.dtType = dtType;
            detailInfo.elmInst = elem;
            detailInfo.min = boundingBoxXYZ.Min;
            detailInfo.max = boundingBoxXYZ.Max;
            detailInfo.pos = GetTagBasePoint(viewMat, detailInfo.min, detailInfo.max, num2, num);
            SetPlanMinMax(detailInfo.min, detailInfo.max);
            return detailInfo;
        }

        /// <summary>
        /// Widens dPlanMin and dPlanMax axis by axis with CompareDouble, so a value within its
        /// tolerance of the current extent leaves it unchanged. Example: X extents 0 to 10 and a
        /// part spanning -2 to 5 give X extents -2 to 10.
        /// </summary>
        public void SetPlanMinMax(XYZ partMin, XYZ partMax)
        {
            if (RvGeomFuncs.CompareDouble(partMin.X, dPlanMin[0]) < 0)
            {
                dPlanMin[0] = partMin.X;
            }
            if (RvGeomFuncs.CompareDouble(partMin.Y, dPlanMin[1]) < 0)
            {
                dPlanMin[1] = partMin.Y;
            }
            if (RvGeomFuncs.CompareDouble(partMin.Z, dPlanMin[2]) < 0)
            {
                dPlanMin[2] = partMin.Z;
            }
            if (RvGeomFuncs.CompareDouble(partMax.X, dPlanMax[0]) > 0)
            {
                dPlanMax[0] = partMax.X;
            }
            if (RvGeomFuncs.CompareDouble(partMax.Y, dPlanMax[1]) > 0)
            {
                dPlanMax[1] = partMax.Y;
            }
            if (RvGeomFuncs.CompareDouble(partMax.Z, dPlanMax[2]) > 0)
            {
                dPlanMax[2] = partMax.Z;
            }
        }

        /// <summary>
        /// Converts each slot's dialog offsets into model-space vectors, one TagPointInfo per slot
        /// in slot order. With Origin cleared, OfPoint applies just the rotation to the view-plane
        /// offsets.
        /// </summary>
        public void SetTagOffsetPointInActiveView(Transform viewMat)
        {
            Transform viewMat2 = viewMat;
            viewMat2.Origin = XYZ.Zero;
            ViewOfsTagInfoDia = GetTagOffsetPointInActiveView(SettingDlgInfoDia, viewMat2);
            ViewOfsTagInfoSplC = GetTagOffsetPointInActiveView(SettingDlgInfoSplC, viewMat2);
            ViewOfsTagInfoSplG = GetTagOffsetPointInActiveView(SettingDlgInfoSplG, viewMat2);
            ViewOfsTagInfoSplV = GetTagOffsetPointInActiveView(SettingDlgInfoSplV, viewMat2);
            ViewOfsTagInfoGplC = GetTagOffsetPointInActiveView(SettingDlgInfoGplC, viewMat2);
            ViewOfsTagInfoGplG = GetTagOffsetPointInActiveView(SettingDlgInfoGplG, viewMat2);
            ViewOfsTagInfoGplV = GetTagOffsetPointInActiveView(SettingDlgInfoGplV, viewMat2);
            ViewOfsTagInfoEtc = GetTagOffsetPointInActiveView(SettingDlgInfoEtc, viewMat2);
        }

        /// <summary>
        /// Builds the horizontal (LR) and vertical (UD) offset sets from one slot's settings in
        /// view coordinates. Each is then mapped to model space with viewMat, which comes from
        /// SetTagOffsetPointInActiveView with a zero origin.
        /// </summary>
        public TagPointInfo GetTagOffsetPointInActiveView(SteelCommonFuncs.DetailTagSettingInfo dlgInfo, Transform viewMat)
        {
            TagPointInfo tagPointInfo = new TagPointInfo();
            // nLeaderTextDir multiplies every horizontal elbow and label offset, so its sign flips
            // which side index 1 points to.
            double num = dlgInfo.nLeaderTextDir;
            double num2 = dlgInfo.dLeaderElbowOfsX * num;
            double dLeaderLavelOfsX = dlgInfo.dLeaderLavelOfsX * num;
            // Elbow types 1 and 2 derive the elbow X offset from |Y| so the leg from end to elbow
            // keeps a fixed slope: type 1 divides by tan 60° and type 2 by tan 45°. Example: Y =
            // 10 gives about 5.77 for type 1 and 10 for type 2, before the nLeaderTextDir factor.
            if (dlgInfo.nLeaderElbowType == 1)
            {
                num2 = Math.Abs(dlgInfo.dLeaderElbowOfsY) / Math.Tan(Math.PI / 3.0) * num;
            }
            else if (dlgInfo.nLeaderElbowType == 2)
            {
                num2 = Math.Abs(dlgInfo.dLeaderElbowOfsY) / Math.Tan(Math.PI / 4.0) * num;
            }
            double dLeaderBaseOfsX = dlgInfo.dLeaderBaseOfsX;
            double dLeaderBaseOfsY = dlgInfo.dLeaderBaseOfsY;
            double dLeaderElbowOfsY = dlgInfo.dLeaderElbowOfsY;
            double dLeaderLavelOfsY = dlgInfo.dLeaderLavelOfsY;
            // LR offsets: the base offset is used as given, while the elbow and text offsets are
            // mirrored in X between index 0 (negated) and index 1.
            tagPointInfo.baseOfsLR = viewMat.OfPoint(new XYZ(dLeaderBaseOfsX, dLeaderBaseOfsY, 0.0));
            tagPointInfo.elbowOfsLR[0] = viewMat.OfPoint(new XYZ(0.0 - num2, dLeaderElbowOfsY, 0.0));
            tagPointInfo.elbowOfsLR[1] = viewMat.OfPoint(new XYZ(num2, dLeaderElbowOfsY, 0.0));
            tagPointInfo.textOfsLR[0] = viewMat.OfPoint(new XYZ(0.0 - dLeaderLavelOfsX, dLeaderLavelOfsY, 0.0));
            tagPointInfo.textOfsLR[1] = viewMat.OfPoint(new XYZ(dLeaderLavelOfsX, dLeaderLavelOfsY, 0.0));
            // UD offsets turn each LR vector a quarter turn counterclockwise, from (x, y) to (-y,
            // x); for example, a base offset of (5, 3) becomes (-3, 5).
            tagPointInfo.baseOfsUD = viewMat.OfPoint(new XYZ(0.0 - dLeaderBaseOfsY, dLeaderBaseOfsX, 0.0));
            tagPointInfo.elbowOfsUD[0] = viewMat.OfPoint(new XYZ(0.0 - dLeaderElbowOfsY, num2, 0.0));
            tagPointInfo.elbowOfsUD[1] = viewMat.OfPoint(new XYZ(0.0 - dLeaderElbowOfsY, 0.0 - num2, 0.0));
            tagPointInfo.textOfsUD[0] = viewMat.OfPoint(new XYZ(0.0 - dLeaderLavelOfsY, dLeaderLavelOfsX, 0.0));
            tagPointInfo.textOfsUD[1] = viewMat.OfPoint(new XYZ(0.0 - dLeaderLavelOfsY, 0.0 - dLeaderLavelOfsX, 0.0));
            tagPointInfo.bLeaderDisp = dlgInfo.bLeaderDisp;
            tagPointInfo.bTagLabelLeftBase = dlgInfo.bTagLabelLeftBase;
            return tagPointInfo;
        }

        /// <summary>
        /// Picks one of nine points on the element box as seen in the view and returns it in model
        /// coordinates. Both corners go through the inverse transform and are reordered per axis,
        /// since the rotation can swap which corner is smaller. nBaseNo 0–8 is a 3×3 grid: with
        /// nHoriVert 0, 0 is top-left, 4 the centre and 8 bottom-right, and any other nHoriVert
        /// turns the grid a quarter turn counterclockwise.
        /// </summary>
        public XYZ GetTagBasePoint(Transform viewMat, XYZ min, XYZ max, int nBaseNo, int nHoriVert = 0)
        {
            double[] array = new double[3];
            // Clears Origin on the caller's Transform object itself, so only rotation applies here
            // and in later uses of that transform.
            viewMat.Origin = XYZ.Zero;
            Transform transform = viewMat;
            XYZ xYZ = transform.Inverse.OfPoint(min);
            XYZ xYZ2 = transform.Inverse.OfPoint(max);
            double[] array2 = new double[2];
            double[] array3 = new double[2];
            array2[0] = xYZ.X;
            array3[0] = xYZ2.X;
            if (RvGeomFuncs.CompareDouble(xYZ.X, xYZ2.X) > 0)
            {
                array2[0] = xYZ2.X;
                array3[0] = xYZ.X;
            }
            array2[1] = xYZ.Y;
            array3[1] = xYZ2.Y;
            if (RvGeomFuncs.CompareDouble(xYZ.Y, xYZ2.Y) > 0)
            {
                array2[1] = xYZ2.Y;
                array3[1] = xYZ.Y;
            }
            // Horizontal layout: nBaseNo % 3 selects left, centre or right, and nBaseNo / 3
            // selects top, middle or bottom. Example: a view box with X 0–100, Y 0–50 and nBaseNo
            // 5 gives (100, 25), the right middle.
            if (nHoriVert == 0)
            {
                if (nBaseNo % 3 == 0)
                {
                    array[0] = array2[0];
                }
                else if (nBaseNo % 3 == 1)
                {
                    array[0] = (array2[0] + array3[0]) / 2.0;
                }
                else
                {
                    array[0] = array3[0];
                }
                if (nBaseNo < 3)
                {
                    array[1] = array3[1];
                }
                else if (nBaseNo > 5)
                {
                    array[1] = array2[1];
                }
                else
                {
                    array[1] = (array2[1] + array3[1]) / 2.0;
                }
            }
            else
            {
                // Vertical layout: the row picks X (0–2 left, 3–5 centre, 6–8 right) and the
                // column picks Y (0 bottom, 1 middle, 2 top). Example: the same box with nBaseNo 5
                // gives (50, 50), the top centre.
                if (nBaseNo < 3)
                {
                    array[0] = array2[0];
                }
                else if (nBaseNo >= 3 && nBaseNo <= 5)
                {
                    array[0] = (array2[0] + array3[0]) / 2.0;
                }
                else
                {
                    array[0] = array3[0];
                }
                if (nBaseNo % 3 == 0)
                {
                    array[1] = array2[1];
                }
                else if (nBaseNo % 3 == 2)
                {
                    array[1] = array3[1];
                }
                else
                {
                    array[1] = (array2[1] + array3[1]) / 2.0;
                }
            }
            // Depth comes from the transformed first corner, not from the box centre.
            array[2] = xYZ.Z;
            return transform.OfPoint(new XYZ(array[0], array[1], array[2]));
        }

        /// <summary>
        /// Finds the host member of a detail and derives hostMdType, hostPos, hostDirType, hostDir
        /// and detailViewPos from the host's end points. Returns false and leaves the later fields
        /// unchanged when there is no stored host id, the host is not a FamilyInstance, its type is
        /// not column, post, girder, beam or brace, or its end points cannot be read.
        /// </summary>
        public bool GetDetailHostInfo(ref DetailInfo dtInst, Element elem, XYZ elemMin, XYZ elemMax, Transform viewMat)
        {
            ElementId detailStorageHostId = SteelCommonFuncs.GetDetailStorageHostId(DbDoc, elem.Id);
            if (detailStorageHostId == null)
            {
                return false;
            }
            if (!(DbDoc.GetElement(detailStorageHostId) is FamilyInstance familyInstance))
            {
                return false;
            }
            // Box centre, used to decide which host end the detail sits at.
            XYZ xYZ = (elemMin + elemMax) / 2.0;
            XYZ[] array = new XYZ[2];
            // Set before the type checks, so it holds the host's type even when a later step
            // returns false.
            dtInst.hostMdType = SteelDefine.Instance.GetModelType(familyInstance);
            if (dtInst.hostMdType == SteelDefine.ModelType.Column || dtInst.hostMdType == SteelDefine.ModelType.Post)
            {
                SteelColm steelColm = new SteelColm(familyInstance);
                if (steelColm == null)
                {
                    return false;
                }
                array[0] = steelColm.GetColmPoint(0);
                array[1] = steelColm.GetColmPoint(1);
            }
            else if (dtInst.hostMdType == SteelDefine.ModelType.Girder || dtInst.hostMdType == SteelDefine.ModelType.Beam)
            {
                SteelGirder steelGirder = new SteelGirder(familyInstance);
                if (steelGirder == null)
                {
                    return false;
                }
                if (!steelGirder.GetLocationPoint(out array[0], out array[1]))
                {
                    return false;
                }
            }
            else
            {
                if (dtInst.hostMdType != SteelDefine.ModelType.Brace)
                {
                    return false;
                }
                SteelBrace steelBrace = new SteelBrace(familyInstance);
                if (steelBrace == null)
                {
                    return false;
                }
                if (!steelBrace.GetLocationPoint(out array[0], out array[1]))
                {
                    return false;
                }
            }
            // Ties go to the first end (hostPos 0).
            double num = xYZ.DistanceTo(array[0]);
            double num2 = xYZ.DistanceTo(array[1]);
            if (RvGeomFuncs.CompareDouble(num, num2) <= 0)
            {
                dtInst.hostPos = 0;
            }
            else
            {
                dtInst.hostPos = 1;
            }
            // End points in view coordinates, flattened onto the view plane by dropping Z.
            XYZ xYZ2 = viewMat.Inverse.OfPoint(array[0]);
            XYZ xYZ3 = viewMat.Inverse.OfPoint(array[1]);
            XYZ rhsVec = new XYZ(1.0, 0.0, 0.0);
            UV uV = new UV(xYZ2.X, xYZ2.Y);
            UV uV2 = new UV(xYZ3.X, xYZ3.Y);
            XYZ v = new XYZ(uV.U, uV.V, 0.0);
            XYZ v2 = new XYZ(uV2.U, uV2.V, 0.0);
            // The layout and angle tests below read normalVector against the view X axis.
            XYZ normalVector = RvGeomFuncs.GetNormalVector(v, v2);
            double num3 = rhsVec.DotProduct(normalVector);
            dtInst.hostDirType = 0;
            // The vertical layout (1) applies when |X·normalVector| is within AlwVec45 by
            // tolerance AlwVec, and either FuseJikuFlg is 0 or the host is not a girder or beam.
            if (RvGeomFuncs.CompareDouble(Math.Abs(num3), RvGeomFuncs.AlwVec45, RvGeomFuncs.AlwVec) <= 0 && (FuseJikuFlg == 0 || (FuseJikuFlg == 1 && dtInst.hostMdType != SteelDefine.ModelType.Girder && dtInst.hostMdType != SteelDefine.ModelType.Beam)))
            {
                dtInst.hostDirType = 1;
            }
            // Ends that coincide in the view within AlwPnt, a member seen end-on, get the centre
            // code 4 for both fields.
            if (RvGeomFuncs.CompareDouble(uV.U, uV2.U, RvGeomFuncs.AlwPnt) == 0 && RvGeomFuncs.CompareDouble(uV.V, uV2.V, RvGeomFuncs.AlwPnt) == 0)
            {
                dtInst.hostDir = 4;
                dtInst.detailViewPos = 4;
            }
            else
            {
                // AngleTo gives 0 to π, split into five sectors with edges at 22.5°, 67.5°, 112.5°
                // and 157.5°. The sign of normalVector.Y separates the two directions in each
                // slanted or upright sector, and hostPos picks the detailViewPos.
                double value = rhsVec.AngleTo(normalVector);
                // Within 22.5° of +X: a detail at the first end gets cell 3 (middle left) and one
                // at the second end gets cell 5 (middle right).
                if (RvGeomFuncs.CompareDouble(Math.Abs(value), Math.PI / 8.0, RvGeomFuncs.AlwVec) <= 0)
                {
                    dtInst.hostDir = 4;
                    if (dtInst.hostPos == 0)
                    {
                        dtInst.detailViewPos = 3;
                    }
                    else
                    {
                        dtInst.detailViewPos = 5;
                    }
                }
                else if (RvGeomFuncs.CompareDouble(Math.Abs(value), Math.PI / 8.0, RvGeomFuncs.AlwVec) > 0 && RvGeomFuncs.CompareDouble(Math.Abs(value), 67.5 * Math.PI / 180.0, RvGeomFuncs.AlwVec) < 0)
                {
                    // From 22.5° to 67.5°: positive Y gives hostDir 2 with cells 6/2, otherwise
                    // hostDir 8 with cells 0/8, for the first/second end.
                    if (normalVector.Y > 0.0)
                    {
                        dtInst.hostDir = 2;
                        if (dtInst.hostPos == 0)
                        {
                            dtInst.detailViewPos = 6;
                        }
                        else
                        {
                            dtInst.detailViewPos = 2;
                        }
                    }
                    else
                    {
                        dtInst.hostDir = 8;
                        if (dtInst.hostPos == 0)
                        {
                            dtInst.detailViewPos = 0;
                        }
                        else
                        {
                            dtInst.detailViewPos = 8;
                        }
                    }
                }
                else if (RvGeomFuncs.CompareDouble(Math.Abs(value), 67.5 * Math.PI / 180.0, RvGeomFuncs.AlwVec) >= 0 && RvGeomFuncs.CompareDouble(Math.Abs(value), 112.5 * Math.PI / 180.0, RvGeomFuncs.AlwVec) <= 0)
                {
                    // From 67.5° to 112.5°: positive Y gives hostDir 1 with cells 7/1, otherwise
                    // hostDir 7 with cells 1/7.
                    if (normalVector.Y > 0.0)
                    {
                        dtInst.hostDir = 1;
                        if (dtInst.hostPos == 0)
                        {
                            dtInst.detailViewPos = 7;
                        }
                        else
                        {
                            dtInst.detailViewPos = 1;
                        }
                    }
                    else
                    {
                        dtInst.hostDir = 7;
                        if (dtInst.hostPos == 0)
                        {
                            dtInst.detailViewPos = 1;
                        }
                        else
                        {
                            dtInst.detailViewPos = 7;
                        }
                    }
                }
                else if (RvGeomFuncs.CompareDouble(Math.Abs(value), 112.5 * Math.PI / 180.0, RvGeomFuncs.AlwVec) > 0 && RvGeomFuncs.CompareDouble(Math.Abs(value), 157.5 * Math.PI / 180.0, RvGeomFuncs.AlwVec) < 0)
                {
                    // From 112.5° to 157.5°: positive Y gives hostDir 0 with cells 8/0, otherwise
                    // hostDir 6 with cells 2/6.
                    if (normalVector.Y > 0.0)
                    {
                        dtInst.hostDir = 0;
                        if (dtInst.hostPos == 0)
                        {
                            dtInst.detailViewPos = 8;
                        }
                        else
                        {
                            dtInst.detailViewPos = 0;
                        }
                    }
                    else
                    {
                        dtInst.hostDir = 6;
                        if (dtInst.hostPos == 0)
                        {
                            dtInst.detailViewPos = 2;
                        }
                        else
                        {
                            dtInst.detailViewPos = 6;
                        }
                    }
                }
                else
                {
                    // Beyond 157.5°, near −X: hostDir 3, with cell 5 at the first end and cell 3
                    // at the second, the mirror of the first sector.
                    dtInst.hostDir = 3;
                    if (dtInst.hostPos == 0)
                    {
                        dtInst.detailViewPos = 5;
                    }
                    else
                    {
                        dtInst.detailViewPos = 3;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Computes the leader end, elbow and text points for one entry from its base point and the
        /// matching offset set, and also returns the orientation and the slot's leader display and
        /// label flags. Splice and gusset entries choose the offset side from hostDirType and
        /// detailViewPos. Other types always use the index 1 horizontal offsets.
        /// </summary>
        public void GetLeaderInfo(ref XYZ leaderEndPnt, ref XYZ leaderElbPnt, ref XYZ leaderTextPnt, ref TagOrientation tagOrient, ref bool bLeaderDisp, ref bool bTextRevFlg, DetailInfo dtInfo)
        {
            bLeaderDisp = false;
            tagOrient = TagOrientation.Horizontal;
            bTextRevFlg = false;
            bool flag = false;
            // Slot choice follows Main, except that a splice or gusset host of any other type
            // falls into the V slot here.
            TagPointInfo tagPointInfo = null;
            if (dtInfo.dtType == enDetailType.DiaPL)
            {
                tagPointInfo = ViewOfsTagInfoDia;
            }
            else if (dtInfo.dtType == enDetailType.SplicePL)
            {
                if (dtInfo.hostMdType == SteelDefine.ModelType.Column || dtInfo.hostMdType == SteelDefine.ModelType.Post)
                {
                    tagPointInfo = ViewOfsTagInfoSplC;
                }
                else if (dtInfo.hostMdType == SteelDefine.ModelType.Girder || dtInfo.hostMdType == SteelDefine.ModelType.Beam)
                {
                    tagPointInfo = ViewOfsTagInfoSplG;
                }
                else
                {
                    tagPointInfo = ViewOfsTagInfoSplV;
                }
                flag = true;
            }
            else if (dtInfo.dtType == enDetailType.GussetPL)
            {
                if (dtInfo.hostMdType == SteelDefine.ModelType.Column || dtInfo.hostMdType == SteelDefine.ModelType.Post)
                {
                    tagPointInfo = ViewOfsTagInfoGplC;
                }
                else if (dtInfo.hostMdType == SteelDefine.ModelType.Girder || dtInfo.hostMdType == SteelDefine.ModelType.Beam)
                {
                    tagPointInfo = ViewOfsTagInfoGplG;
                }
                else
                {
                    tagPointInfo = ViewOfsTagInfoGplV;
                }
                flag = true;
            }
            else
            {
                tagPointInfo = ViewOfsTagInfoEtc;
            }
            // Offsets are added after the base point passes through FeetToMm, so all three points
            // are in the unit that function returns.
            leaderEndPnt = RvGeomFuncs.FeetToMm(dtInfo.pos) + tagPointInfo.baseOfsLR;
            leaderElbPnt = leaderEndPnt + tagPointInfo.elbowOfsLR[1];
            leaderTextPnt = leaderElbPnt + tagPointInfo.textOfsLR[1];
            bLeaderDisp = tagPointInfo.bLeaderDisp;
            tagOrient = TagOrientation.Horizontal;
            if (flag)
            {
                if (dtInfo.hostDirType == 0)
                {
                    // Horizontal layout: detail cells in the right column (2, 5, 8) take the index
                    // 0 offsets and all other cells index 1. With nLeaderTextDir positive, index 0
                    // is the negated X side.
                    if (dtInfo.detailViewPos == 2 || dtInfo.detailViewPos == 5 || dtInfo.detailViewPos == 8)
                    {
                        leaderElbPnt = leaderEndPnt + tagPointInfo.elbowOfsLR[0];
                        leaderTextPnt = leaderElbPnt + tagPointInfo.textOfsLR[0];
                    }
                    else
                    {
                        leaderElbPnt = leaderEndPnt + tagPointInfo.elbowOfsLR[1];
                        leaderTextPnt = leaderElbPnt + tagPointInfo.textOfsLR[1];
                    }
                }
                else
                { 
                    // Vertical layout: bottom-row cells (6 and above) take UD index 0 and the
                    // others UD index 1. The base offset stays the LR one, and the tag turns
                    // vertical.
                    if (dtInfo.detailViewPos >= 6)
                    {
                        leaderElbPnt = leaderEndPnt + tagPointInfo.elbowOfsUD[0];
                        leaderTextPnt = leaderElbPnt + tagPointInfo.textOfsUD[0];
                    }
                    else
                    {
                        leaderElbPnt = leaderEndPnt + tagPointInfo.elbowOfsUD[1];
                        leaderTextPnt = leaderElbPnt + tagPointInfo.textOfsUD[1];
                    }
                    tagOrient = TagOrientation.Vertical;
                }
            }
            // bTextRevFlg carries bTagLabelLeftBase unchanged, and Main passes it on as bTextLeft.
            bTextRevFlg = tagPointInfo.bTagLabelLeftBase;
        }
    }
}
