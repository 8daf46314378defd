/*
 * Holds the state of the ST-Bridge import command: the process mode and error codes, plus tables
 * that map linked-data IDs and section IDs to created elements, family symbols and reusable detail
 * types, so that later steps can find and share them. DeleteRegenerateMember collects the Revit
 * IDs that the linked members record, then deletes the detail elements stored against those hosts
 * in a transaction of its own, and records every other detail element in CreatedDetailId. In the
 * single-create modes, deletion is limited to the selected hosts and to column-base or panel-zone
 * groups. The remaining helpers switch brace end joins on or off and cut crossing braces with a
 * void instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using RvCommon;

namespace CreateSteelDetail
{
    /// <summary>
    /// 連携データ(ST-Bridge)の取り込み。処理モード・エラーコード・取り込み中の状態
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    internal partial class SteelImport : SteelCommandBase, IDisposable
    {
        /// <summary>
        /// 取り込みの処理モード
        /// </summary>
        public enum enProcessMode
        {
            None,                   //!< 指定なし
            Normal,                 //!< 通常(全部材の詳細生成)
            Model,                  //!< モデルのみ
            AutoCreate,             //!< 自動作成(新規・詳細プログラムからの起動)
            ImportStd,              //!< 標準の取り込み(BPL確認用ビューを作成する)
            SingleCreateBase,       //!< 単一部材(柱脚)の作成
            SingleCreatePanelZone,  //!< 単一部材(仕口)の作成
        }

        /// <summary>
        /// 取り込みの処理結果
        /// </summary>
        public enum ErrorCode
        {
            Success = 0,                    //!< 正常
            /// <summary>
            /// ECODE_OK is an alias of Success (0); the values that follow count up from there, so
            /// Cancel is 1, LogOpen is 2, and so on.
            /// </summary>
            ECODE_OK = Success,             //!< 正常(編集)
            Cancel,                         //!< キャンセル
            LogOpen,                        //!< ログを開けない
            GetMaterialInfo,                //!< マテリアル情報の取得失敗
            LoadStb,                        //!< 連携データの読み込み失敗
            LoadFamilySymbol,               //!< ファミリシンボルの読み込み失敗
            CreateLevel,                    //!< レベル・スパンの作成失敗
            CreateColumns,                  //!< 柱の作成失敗
            CreateGirders,                  //!< 梁の作成失敗
            CreateBraces,                   //!< ブレースの作成失敗
            EditColumns,                    //!< 柱の編集失敗
            EditGirders,                    //!< 梁の編集失敗
            EditBraces,                     //!< ブレースの編集失敗
            EditDetail,                     //!< 詳細部材の作成・編集失敗
            CreateSplJointAssembly,         //!< 継手のアセンブリ化失敗
            CreateBeamGusJointAssembly,     //!< 格点のアセンブリ化失敗
            CreatePanelZoneAssembly,        //!< 仕口のアセンブリ化失敗
            CreateBaseAssembly,             //!< 柱脚のアセンブリ化失敗
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="procMode">処理モード</param>
        /// <param name="bDirectShape">詳細部材をDirectShapeで作成する場合true</param>
        public SteelImport(enProcessMode procMode, bool bDirectShape)
        {
            // Both DirectShape flags start from the same argument; IsBaseDirectShapeMode can be
            // changed on its own afterwards.
            ProcessMode = procMode;
            IsDirectShapeMode = bDirectShape;
            IsBaseDirectShapeMode = bDirectShape;
        }

        /// <summary>処理モード</summary>
        public enProcessMode ProcessMode { get; set; }
        /// <summary>詳細部材をDirectShapeで作成する場合true</summary>
        public bool IsDirectShapeMode { get; set; }
        /// <summary>柱脚をDirectShapeで作成する場合true</summary>
        public bool IsBaseDirectShapeMode { get; set; }
        /// <summary>実行モード</summary>
        public SteelSystemCommon.ExecuteMode ExecuteMode { get; set; }
        /// <summary>新規の取り込みの場合true</summary>
        public bool IsNew { get; set; }

        /// <summary>
        /// ボルトの作成方法
        /// </summary>
        public enum enBoltType
        {
            Family = 0,     //!< ボルトファミリ
            Direct = 1,     //!< ダイレクトシェイプ
        }

        private CCalStbManagerCLI m_stb = null;
        private CCalStbRootCLI m_stbRoot = null;
        /// <summary>
        /// DeleteRegenerateMember dereferences m_stbModel, so it must be loaded before that method
        /// runs.
        /// </summary>
        private CCalStbModelCLI m_stbModel = null;
        private string m_sImportXml = string.Empty;
        private int m_prgAdd = 0;
        private double m_prgPower = 1.0;
        /// <summary>
        /// Backing store for DicColmSymbolFromSecId, which returns this same dictionary rather than
        /// a copy.
        /// </summary>
        private Dictionary<int, FamilySymbol> m_dicColmSymbolFromSecId = new Dictionary<int, FamilySymbol>();

        /// <summary>取り込みで編集・作成する対象</summary>
        public EditCreateFlagMgr EditCreateFlagMgr { get; } = new EditCreateFlagMgr();
        /// <summary>アセンブリ管理</summary>
        public SteelAssemblyManager AssemblyMgr { get; set; }
        /// <summary>マテリアル管理</summary>
        public RvMaterialManager MaterialMgr { get; set; }
        /// <summary>DirectShapeのタイプのライブラリ</summary>
        public RvDirectShapeLibrary RvShapeLibrary { get; set; }
        /// <summary>詳細部材の符号</summary>
        public SteelNaming SteelNaming { get; } = new SteelNaming();
        /// <summary>ドキュメントの鉄骨部材</summary>
        public SteelManager SteelMgr { get; } = new SteelManager();
        /// <summary>BPL確認用ビュー(作成しない場合null)</summary>
        public SteelConfimationView ConfimationView { get; set; }
        /// <summary>ブレースの許容値(mm)</summary>
        public double BraceAlw { get; set; }
        /// <summary>レベルの許容値(mm)</summary>
        public double LevelAlw { get; set; }
        /// <summary>単一部材作成で選択された部材</summary>
        public List<ElementId> SelectElemList { get; set; } = new List<ElementId>();
        /// <summary>単一部材(仕口)作成の対象の部材</summary>
        public List<ElementId> TargetElemList { get; set; } = new List<ElementId>();
        /// <summary>仕口を作成する柱(選択された柱のうち連携データに仕口があるもの)</summary>
        public List<ElementId> ArrangePZElemList { get; set; }
        /// <summary>単一部材(仕口)作成の柱頭と梁端の許容範囲</summary>
        public SteelDetail.PzAlw ArrangePanelZoneAlw { get; set; }
        /// <summary>この取り込みで作成した詳細部材</summary>
        public List<ElementId> CreatedDetailId { get; } = new List<ElementId>();

        // 連携データの部材IDから作成した部材
        public Dictionary<int, ElementId> DicColmElemFromStb { get; } = new Dictionary<int, ElementId>();
        /// <summary>
        /// Keyed by linked-data member ID, like DicColmElemFromStb.
        /// </summary>
        public Dictionary<int, ElementId> DicGirderElemFromStb { get; } = new Dictionary<int, ElementId>();
        public Dictionary<int, ElementId> DicBraceElemFromStb { get; } = new Dictionary<int, ElementId>();
        // 断面IDから部材のファミリシンボル
        public Dictionary<int, FamilySymbol> DicColmSymbolFromSecId { get { return m_dicColmSymbolFromSecId; } }
        public Dictionary<int, FamilySymbol> DicGirderSymbolFromSecId { get; } = new Dictionary<int, FamilySymbol>();
        public Dictionary<int, FamilySymbol> DicBraceSymbolFromSecId { get; } = new Dictionary<int, FamilySymbol>();
        // 連携データの部品(IDで取得済みのもの)
        public Dictionary<int, CCalStbJointCLI> DicStbJoint { get; } = new Dictionary<int, CCalStbJointCLI>();
        public Dictionary<int, CCalStbPlateCLI> DicStbPlate { get; } = new Dictionary<int, CCalStbPlateCLI>();
        public Dictionary<int, CCalStbPanelzCLI> DicStbPz { get; } = new Dictionary<int, CCalStbPanelzCLI>();
        // 作成した詳細部材のタイプ(継手ID・タイプ名毎)
        public Dictionary<int, SteelSpliceJoint.FamilySymbolInfo> DicStbJointSplSymbolInfo { get; } = new Dictionary<int, SteelSpliceJoint.FamilySymbolInfo>();
        public Dictionary<int, SteelGussetRibPL.FamilySymbolInfo> DicStbGussetFamilySymbolInfo { get; } = new Dictionary<int, SteelGussetRibPL.FamilySymbolInfo>();
        public Dictionary<int, SteelFamilySymbolInfo> DicStbGus2SplFamilySymbolInfo { get; } = new Dictionary<int, SteelFamilySymbolInfo>();
        public Dictionary<int, SteelGussetRibPL.FamilySymbolInfo> DicStbRibFamilySymbolInfo { get; } = new Dictionary<int, SteelGussetRibPL.FamilySymbolInfo>();
        public Dictionary<int, SteelGussetRibPL.FamilySymbolInfo> DicStbJointBraceGusFamilySymbol { get; } = new Dictionary<int, SteelGussetRibPL.FamilySymbolInfo>();
        public Dictionary<string, SteelFamilySymbolInfo> DicCrossSecSplDsTypeFromListName { get; } = new Dictionary<string, SteelFamilySymbolInfo>();
        public Dictionary<string, DirectShapeType> DicCrossSecHagoitaDsTypeFromListName { get; } = new Dictionary<string, DirectShapeType>();
        public Dictionary<int, SteelBraceKameJoint.DirectShapeTypeInfo> DicKameDsTypeFromStbId { get; } = new Dictionary<int, SteelBraceKameJoint.DirectShapeTypeInfo>();
        public List<SteelPanelZone.FamilySymbolInfo> ListPZFamSymbolInfo { get; } = new List<SteelPanelZone.FamilySymbolInfo>();
        public List<SteelFamilySymbolInfo> ListAncBoltFamSymbolInfo { get; } = new List<SteelFamilySymbolInfo>();
        // アンカーボルトの記号から径区分を設定した要素
        public Dictionary<string, ElementId> ListAncBoltKeiFamSymbolInfo { get; } = new Dictionary<string, ElementId>();
        public Dictionary<string, ElementId> ListAncJBoltKeiFamSymbolInfo { get; } = new Dictionary<string, ElementId>();
        public Dictionary<string, ElementId> ListAncLBoltKeiFamSymbolInfo { get; } = new Dictionary<string, ElementId>();
        public Dictionary<string, ElementId> ListAncLABoltKeiFamSymbolInfo { get; } = new Dictionary<string, ElementId>();
        // 柱脚の断面(断面ID・端部のキー)、作成する柱脚、仕口
        public Dictionary<string, SteelColmBase.FamilySymbolInfo> DicSecBase { get; } = new Dictionary<string, SteelColmBase.FamilySymbolInfo>();
        public Dictionary<ElementId, List<SteelColmBase.CreateBaseInfo>> DicCreateBase { get; } = new Dictionary<ElementId, List<SteelColmBase.CreateBaseInfo>>();
        public Dictionary<ElementId, ElementId> DicCreatePz { get; } = new Dictionary<ElementId, ElementId>();
        public Dictionary<ElementId, SteelPanelZone> DicSteelPz { get; } = new Dictionary<ElementId, SteelPanelZone>();
        // 部材の端部を編集するか(始端・終端)、ブレースの亀甲継手(反転)
        public Dictionary<ElementId, Tuple<bool, bool>> DicBuzaiEdit { get; } = new Dictionary<ElementId, Tuple<bool, bool>>();
        public Dictionary<ElementId, bool> DicBraceDtl { get; } = new Dictionary<ElementId, bool>();
        // 編集する鉄骨の柱・梁
        public List<FamilyInstance> ListColumnElems { get; } = new List<FamilyInstance>();
        public List<FamilyInstance> ListGirderElems { get; } = new List<FamilyInstance>();

        /// <summary>
        /// 再作成する詳細部材(連携データにある部材をホストとする詳細部材とアセンブリ)を削除する。
        /// 単一部材作成では選択された部材の柱脚・仕口のみを削除する。残った詳細部材はCreatedDetailIdに入れる
        /// </summary>
        /// <param name="prgBar">プログレスバー</param>
        /// <returns>削除した要素数、キャンセルの場合-1</returns>
        private int DeleteRegenerateMember(RvTreadProgressBar prgBar)
        {
            // 連携データの部材(再作成する詳細部材のホスト)
            HashSet<ElementId> hostIds = new HashSet<ElementId>();
            // Columns, posts, girders, beams and braces are all scanned for host IDs.
            CCalStbMembersCLI members = m_stbModel.GetMembers();
            // Cast brings the column sequence to the common element type, so the other member
            // lists can be appended with Concat.
            IEnumerable<CCalStbElementCLI> stbElems = members.GetColumns().GetColumns().Cast<CCalStbElementCLI>()
                .Concat(members.GetPosts().GetPosts()).Concat(members.GetGirders().GetGirders())
                .Concat(members.GetBeams().GetBeams()).Concat(members.GetBraces().GetBraces());
            foreach (CCalStbElementCLI stbElem in stbElems)
            {
                // Only members that carry the element-ID extension property under
                // m_sStbExtIdentifier contribute a host; members without it are skipped.
                CCalStbExtPropertyCLI prop = stbElem.GetExtProperty(SteelCommonConst.ExtPropertyKey.ELEMENT_ID, m_sStbExtIdentifier);
                if (prop != null)
                {
                    // The stored integer is widened to long to build the ElementId.
                    hostIds.Add(new ElementId((long)prop.GetIntValue()));
                }
            }
            // In single-create modes only hosts that were also selected stay; for example, hosts
            // {10,11,12} with selection {11} leave {11}.
            if (ProcessMode == enProcessMode.SingleCreateBase || ProcessMode == enProcessMode.SingleCreatePanelZone)
            {
                hostIds.IntersectWith(SelectElemList);
            }
            // groups stays null in the other modes, which means details of any group type on a
            // matching host are deleted.
            List<string> groups = null;
            if (ProcessMode == enProcessMode.SingleCreateBase)
            {
                groups = new List<string> { AssemblyMgr.PrefixBPL, AssemblyMgr.PrefixDumBPL };
            }
            else if (ProcessMode == enProcessMode.SingleCreatePanelZone)
            {
                groups = new List<string> { AssemblyMgr.PrefixPZ };
            }

            List<ElementId> deleteIds = new List<ElementId>();
            // Cleared first, so the list reflects only the scan in this run.
            CreatedDetailId.Clear();
            // Every non-type element is materialised into a list so that its count can size the
            // progress sub-range.
            List<Element> elems = new FilteredElementCollector(DbDoc).WhereElementIsNotElementType().ToElements().ToList();
            prgBar.SetSubRange(prgBar.Message, 0, elems.Count, 0);
            foreach (Element elem in elems)
            {
                if (prgBar.Canceled)
                {
                    // Deletion happens only after the whole scan, so cancelling leaves the
                    // document unchanged; CreatedDetailId may hold a partial list.
                    return -1;
                }
                prgBar.SubStep();
                ElementId hostId;
                string sGroupType, sPartsType;
                int nCreatePosition, nCreateFlag;
                // Elements without detail storage are skipped: they are neither deleted nor added
                // to CreatedDetailId.
                if (!SteelCommonFuncs.GetDetailStorage(DbDoc, elem.Id, out hostId, out sGroupType, out sPartsType, out nCreatePosition, out nCreateFlag))
                {
                    continue;
                }
                // An element is deleted only if it has a host, that host is in hostIds, and its
                // group matches when a group filter is set. Every other detail element, including
                // one with a null host, is kept and recorded.
                if (hostId != null && hostIds.Contains(hostId) && (groups == null || groups.Contains(sGroupType)))
                {
                    deleteIds.Add(elem.Id);
                }
                else
                {
                    CreatedDetailId.Add(elem.Id);
                }
            }
            // When nothing matches, no transaction is opened and 0 is returned.
            if (deleteIds.Count <= 0)
            {
                return 0;
            }

            LogTraceDateAndMemory(false, SteelLogOut.HeaderDetail, "【再作成する詳細部材の削除】({0}個)", deleteIds.Count);
            // Opens and commits its own transaction, so the caller must not already have a
            // transaction open on DbDoc.
            using (Transaction trans = new Transaction(DbDoc, "DeleteRegenerateMember"))
            {
                trans.Start();
                DbDoc.Delete(deleteIds);
                trans.Commit();
            }
            return deleteIds.Count;
        }

        /// <summary>
        /// ブレースの端部の結合を許可・不許可にする
        /// </summary>
        /// <param name="frameJoint">結合の設定</param>
        /// <param name="elems">対象のブレース</param>
        /// <param name="bAllow">許可する場合true</param>
        /// <param name="bInTransaction">呼出し側のトランザクション内で行う場合true(falseの場合は自身のトランザクションで行う)</param>
        private void EditFrameAllowJoint(SteelFrameAllowJoint frameJoint, List<FamilyInstance> elems, bool bAllow, bool bInTransaction)
        {
            // If the caller claims to be inside a transaction but the document cannot be modified,
            // the method logs and returns without touching the joins.
            if (bInTransaction && !DbDoc.IsModifiable)
            {
                LogTrace(true, SteelLogOut.HeaderEditBrace, "ブレースの結合の設定はトランザクション内で行う必要があります。");
                return;
            }
            // Only a Failed result is logged; any other result passes without a message.
            if (frameJoint.AllowJoint(elems, bAllow ? SteelFrameAllowJoint.JointMode.Allow : SteelFrameAllowJoint.JointMode.Disallow) == SteelFrameAllowJoint.AllowResult.Failed)
            {
                LogTrace(true, SteelLogOut.HeaderEditBrace, "ブレースの結合の設定に失敗しました。");
            }
        }

        /// <summary>
        /// ブレースの交差部にボイドを配置してブレースを切り欠く
        /// </summary>
        /// <param name="steelVoid">[out]配置したボイド</param>
        /// <param name="steelBrace">ブレース</param>
        /// <param name="ptCenter">交差部の中心(フィート)</param>
        /// <param name="ptBottom">交差部の一方の端(フィート)</param>
        /// <param name="ptTop">交差部の他方の端(フィート)</param>
        /// <param name="dKameDist">切り欠く長さ(mm)</param>
        /// <returns>0:正常 1:ボイドのファミリがない／配置できない 2:パラメータを設定できない 3:切り欠けない</returns>
        private int EditBraceVoid(ref SteelBraceVoid steelVoid, SteelBrace steelBrace, XYZ ptCenter, XYZ ptBottom, XYZ ptTop, double dKameDist)
        {
            // Identical end points give no direction to normalize, so this case returns 1 just
            // like a missing void family.
            FamilySymbol voidSymbol = GetVoidSymbol(false);
            if (voidSymbol == null || ptBottom.IsAlmostEqualTo(ptTop))
            {
                return 1;
            }
            // The brace direction points from ptBottom to ptTop and sets the void's orientation.
            XYZ braceDir = (ptTop - ptBottom).Normalize();
            // The void is hosted on the brace face nearest ptCenter, searched with BasisZ as the
            // reference direction.
            Face face = RvGeom.RvGeomFuncs.GetFaceNearest(steelBrace.FamilyInstance, ptCenter, XYZ.BasisZ);
            if (face == null)
            {
                return 1;
            }
            // AngleTo returns radians between 0 and π, so (0,1,0) gives π/2 and (-1,0,0) gives π,
            // regardless of rotation sense.
            double dAngle = braceDir.AngleTo(XYZ.BasisX);
            // The crossing length is already in feet because the points are. dKameDist is
            // converted from millimetres and used for both void sizes; for example, 100 mm becomes
            // about 0.328 ft.
            int nRet = steelVoid.CreateInstance(DbDoc, voidSymbol, face, ptCenter, braceDir,
                ptBottom.DistanceTo(ptTop), RvGeom.RvGeomFuncs.MmToFeet(dKameDist), RvGeom.RvGeomFuncs.MmToFeet(dKameDist), dAngle);
            if (nRet != 0)
            {
                // A non-zero code from CreateInstance is passed back unchanged.
                return nRet;
            }
            try
            {
                InstanceVoidCutUtils.AddInstanceVoidCut(DbDoc, steelBrace.FamilyInstance, steelVoid.FamilyInstance);
            }
            catch (Exception ex)
            {
                LogTraceDebug(SteelLogOut.HeaderEditBrace, ex.Message);
                // A failed cut is logged at debug level and returns 3; the void placed earlier
                // stays in steelVoid and is not removed here.
                return 3;
            }
            return 0;
        }
    }

    /// <summary>
    /// 取り込みの処理結果(整数)
    /// </summary>
    internal static class Retcode
    {
        /// <summary>
        /// Equal to ErrorCode.Success numerically.
        /// </summary>
        public const int Normal = 0;    //!< 正常
    }

    /// <summary>
    /// 柱の種類(詳細部材作成の種類)
    /// </summary>
    internal enum ColmBmCls
    {
        /// <summary>
        /// Integer values 0 and 1 distinguish main columns from studs.
        /// </summary>
        KindColm = 0,   //!< 本柱
        KindPost = 1,   //!< 間柱
    }

    /// <summary>
    /// ブレースの作成で使う定数
    /// </summary>
    internal static class Define
    {
        /// <summary>
        /// Section and node IDs are valid from 1 upward.
        /// </summary>
        public const int MIN_SECTION_ID = 1;            //!< 断面IDの最小値
        public const int MIN_NODE_ID = 1;               //!< 節点IDの最小値
        /// <summary>
        /// A brace has exactly two nodes, indexed by INDEX_NODE_1ST (0) and INDEX_NODE_2ND (1).
        /// </summary>
        public const int NUM_BRACE_NODE = 2;            //!< ブレースの節点数
        public const int INDEX_NODE_1ST = 0;            //!< 始端の節点
        public const int INDEX_NODE_2ND = 1;            //!< 終端の節点
        /// <summary>
        /// The bottom, centre and top indexes 0 to 2 match STB_SEC_BRACE_S_COUNT, which is 3.
        /// </summary>
        public const int INDEX_BRACE_BOTTOM = 0;        //!< 断面の位置 下
        public const int INDEX_BRACE_CENTER = 1;        //!< 断面の位置 中央
        public const int INDEX_BRACE_TOP = 2;           //!< 断面の位置 上
        public const int STB_SEC_BRACE_S_COUNT = 3;     //!< 断面の位置の数
        /// <summary>
        /// The steel dimension indexes A to F run from 0 to 5, within this maximum of 10.
        /// </summary>
        public const int MAX_STEEL_SIZE = 10;           //!< 鋼材の寸法の最大数
        public const int STEEL_INDEX_A = 0;             //!< 鋼材の寸法 A
        public const int STEEL_INDEX_B = 1;             //!< 鋼材の寸法 B
        public const int STEEL_INDEX_C = 2;             //!< 鋼材の寸法 C
        public const int STEEL_INDEX_D = 3;             //!< 鋼材の寸法 D
        public const int STEEL_INDEX_E = 4;             //!< 鋼材の寸法 E
        public const int STEEL_INDEX_F = 5;             //!< 鋼材の寸法 F
        public const int NUMBER_ZERO = 0;               //!< 0
    }
}
