/*
 * Converts the solids held by a CCalBrepManagerCLI into Revit DirectShape elements inside one
 * transaction, and records codes, shared parameters, material and product-group membership for
 * each created element. CreateDirectShape loads shared-parameter settings, parses the exclude
 * lists through SetExcludeList, then walks the solids and groups consecutive solids that share an
 * id into runs. It hands each run to CreateSolid, which filters the run, picks a category and
 * material, builds the geometry and adds the element to AssemblyListFromGrpId. For bolt codes,
 * geometry is stored once as a DirectShapeType in RvShapeLibrary and placed by transform. The
 * other codes are tessellated per run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

using RvGeom; //2021 add

namespace RvCommon
{
    /// <summary>
    /// One instance carries both settings and results: the exclude list and the product groups in
    /// AssemblyListFromGrpId keep growing across calls to CreateDirectShape on the same instance.
    /// </summary>
    public class RvImportCBR
    {
        #region メンバー変数
        //--------------------------------------------
        // メンバー変数
        //--------------------------------------------
        private RvMaterialManager m_MaterialMgr = new RvMaterialManager();
        /// <summary>
        /// Built in the constructor from the document and the two GUID strings. CreateSolid looks
        /// bolt types up here by their size string and adds a new type under that string when none
        /// is found.
        /// </summary>
        private RvDirectShapeLibrary m_RvShapeLibrary;
        /// <summary>
        /// Starts empty and is only appended to by SetExcludeList. Because CreateDirectShape calls
        /// SetExcludeList on every run, a second run on the same instance adds the same entries
        /// again; repeated entries only repeat a match in IsExclude.
        /// </summary>
        private List<ExcludeItem> m_ExcludeList = new List<ExcludeItem>();
        /// <summary>
        /// Optional; every use in CreateDirectShape checks for null before touching it, and
        /// cancellation is only possible when one is supplied.
        /// </summary>
        private RvTreadProgressBar m_proBarTread;
        private RvLogOut m_logOut;
        #endregion

        #region メンバー変数 (プロパティ)
        //--------------------------------------------
        // メンバー変数 (プロパティ)
        //--------------------------------------------
        public Document DbDoc { get; set; }

        /// <summary>
        /// Used only when loading the shared-parameter definitions at the start of
        /// CreateDirectShape.
        /// </summary>
        public Autodesk.Revit.ApplicationServices.Application DbApp { get; set; }

        /// <summary>
        /// Source of all solids. A null value makes CreateDirectShape return 1 before the document
        /// is touched.
        /// </summary>
        public CCalBrepManagerCLI CalBrepMgr { get; set; }

        public RvMaterialManager MaterialMgr
        {
            get { return m_MaterialMgr; }
            set { m_MaterialMgr = value; }
        }

        public RvDirectShapeLibrary RvShapeLibrary
        {
            get { return m_RvShapeLibrary; }
            set { m_RvShapeLibrary = value; }
        }

        /// <summary>
        /// Passed to RvSharedParameter when loading the shared-parameter settings that CreateSolid
        /// later applies to each element.
        /// </summary>
        public string SharedXmlFile { get; set; }

        public List<ExcludeItem> ExcludeList
        {
            get { return m_ExcludeList; }
            set { m_ExcludeList = value; }
        }

        /// <summary>
        /// Comma-separated exclude codes in the format read by GetExcludeItem; parsed exactly like
        /// ExcludeBuhinList and appended to the same list.
        /// </summary>
        public string CstBuhinList { get; set; }
        public string ExcludeBuhinList { get; set; }

        /// <summary>
        /// A null list turns kind-based exclusion off; IsExcludeElemKind then returns false for
        /// every solid.
        /// </summary>
        public List<ElemKind> ExcludeElmKind { get; set; }

        /// <summary>
        /// Joined around the kikaku string when GetSteelMaterial asks MaterialMgr for a material;
        /// both default to empty.
        /// </summary>
        public string MaterialPrefix { get; set; }
        public string MaterialSuffix { get; set; }

        /// <summary>
        /// Keyed by the product group id read from each solid. Only ids above zero are added, and
        /// the constructor is the only place that creates the dictionary.
        /// </summary>
        public Dictionary<int, AssemblyGroup> AssemblyListFromGrpId { get; set; }

        public RvTreadProgressBar ProBarTread
        {
            get { return m_proBarTread; }
            set { m_proBarTread = value; }
        }
        public RvLogOut LogOut
        {
            get { return m_logOut; }
            set { m_logOut = value; }
        }

        /// <summary>
        /// Any value above zero adds one log line at the start of each CreateSolid call, giving the
        /// run's start index and solid count.
        /// </summary>
        public int DebugLevel { get; set; }

        #endregion

        /// <summary>
        /// A field of -1 acts as a wildcard in IsExclude. GetExcludeItem sets -1 for a field given
        /// as asterisks or missing because the code string is too short.
        /// </summary>
        public class ExcludeItem
        {
            public int SpeCode { get; set; }
            public int BuiCode { get; set; }
            public int BuhinCode { get; set; }
        }

        /// <summary>
        /// 出力部材要素区分
        /// </summary>
        public enum ElemKind
        {
            /// <summary>
            /// The numeric value is cast to int and written to extension storage in CreateSolid, so
            /// changing these numbers changes what is stored. GetElemKindFormSfxCode returns NONE
            /// for unmapped codes and never returns ElemKind_ETC.
            /// </summary>
            ElemKind_NONE = 0,          // 未設定
            ElemKind_COLM,              // 柱(鉄骨)
            ElemKind_BASE,              // 柱脚(鉄骨)
            ElemKind_TAIKO,             // 通し柱
            ElemKind_GIRDER,            // 梁
            ElemKind_BRACKET,           // ブラケット
            ElemKind_BRACE,             // ブレース
            ElemKind_SPL,               // SPL
            ElemKind_GPL,               // G-PL
            ElemKind_BOLT,              // ボルト
            ElemKind_MOYADOU,           // 間柱、胴縁、他
            ElemKind_HOSOKU,            // 補強材
            ElemKind_KANAMONO,          // 仮設部材
            ElemKind_KISO,              // 基礎
            ElemKind_SLVREIN,           // スリーブ、レインホール
            ElemKind_ETC = 90,          // その他
            ElemKind_PLATE = 91,        // プレート
            ElemKind_RCCOLM = 100,      // RC柱
        };

        /// <summary>
        /// 出力部材要素区分（特殊コード　部材データ）
        /// </summary>
        public enum SfxBuhinNo
        {
            /// <summary>
            /// Buhin codes read from solids are cast straight to this enum in the switches below.
            /// The cast does not check the value, so a number with no member here reaches the
            /// default branch. The literals 17 and 18 tested in CreateSolid equal BUHIN_HTB and
            /// BUHIN_BOLT.
            /// </summary>
            BUHIN_BASEPL = 1,
            BUHIN_HIBASE = 2,
            BUHIN_BASEPACK = 3,
            BUHIN_RIBPL = 4,
            BUHIN_GUSPL = 5,
            BUHIN_SPLFO = 6,
            BUHIN_SPLFI = 7,
            BUHIN_SPLW = 8,
            BUHIN_FILFO = 9,
            BUHIN_FILFI = 10,
            BUHIN_FILW = 11,
            BUHIN_ERECT = 12,
            BUHIN_URAATE = 13,
            BUHIN_FTAB = 14,
            BUHIN_DECKI = 15,
            BUHIN_ANC = 16,
            BUHIN_HTB = 17,
            BUHIN_BOLT = 18,
            BUHIN_STDC = 19,
            BUHIN_STDG = 20,
            BUHIN_STDE = 21,
            BUHIN_TBACKLE = 22,
            BUHIN_HAGOPL = 23,
            BUHIN_CAP = 24,
            BUHIN_ANAPL = 25,
            BUHIN_SLVPL = 26,           //スリーブ補強材
            BUHIN_MAIN = 27,
            BUHIN_PZCOLM = 28,
            BUHIN_PZPL = 29,
            BUHIN_SDIAPL = 30,
            BUHIN_UDIAPL = 31,
            BUHIN_BHFLN = 32,           //青図H鋼フランジ
            BUHIN_BHWEB = 33,           //青図H鋼ウェブ
            BUHIN_TOPPL = 34,
            BUHIN_COVPL = 35,
            BUHIN_LINPL = 36,
            BUHIN_BANDPL = 37,
            BUHIN_HASHIRA = 38,
            BUHIN_HARI = 39,
            BUHIN_BRACKET = 40,
            BUHIN_KOBARI = 41,
            BUHIN_MABASHIRA = 42,
            BUHIN_BRACE_K = 43,
            BUHIN_BRACE_M = 44,
            BUHIN_HASHIRAS = 45,        //短期柱
            BUHIN_SLVPIPE = 46,         //スリーブ管
            BUHIN_DECKPL = 47,
            BUHIN_BRIBF = 48,
            BUHIN_BRIBW = 49,
            BUHIN_BRIBE = 50,
            BUHIN_STAB = 51,           //頭つきｱﾝｶｰ耐火被覆
            BUHIN_BRACE_F = 52,
            BUHIN_WINGPL = 53,
            BUHIN_GCOLM = 54,
            BUHIN_HGUS = 55,
            BUHIN_HSPL = 56,
            BUHIN_CRIBPL = 57,
            BUHIN_BGUSPL = 58,
            BUHIN_CGUSPL = 59,
            BUHIN_MOYAT = 60,
            BUHIN_MOYAY = 61,
            BUHIN_DOUT = 62,
            BUHIN_DOUY = 63,
            BUHIN_NEKO = 64,
            BUHIN_NEKO_PL = 65,
            BUHIN_NEKO_RIB = 66,
            BUHIN_PS = 67,
            BUHIN_PSPL = 68,
            BUHIN_CT = 69,
            BUHIN_BSf = 70,
            BUHIN_BS = 71,
            BUHIN_VGUSPL = 72,
            BUHIN_FP = 73,
            BUHIN_PLTF = 74,
            BUHIN_PLTW = 75,
            BUHIN_GDIA = 76,            //丸グセ
            BUHIN_SLVANA = 77,
            BUHIN_NC = 78,
            BUHIN_UB = 79,
            BUHIN_PZH = 80,
            BUHIN_PZCT = 81,
            BUHIN_MGUSPL = 82,
            BUHIN_BRIBPL = 83,
            BUHIN_MRIBPL = 84,
            BUHIN_BPACKNT = 85,
            BUHIN_HIBASEEC = 86,
            BUHIN_JUSTBS = 87,
            BUHIN_BBPL = 88,
            BUHIN_CSTF = 89,
            BUHIN_MSTF = 90,
            BUHIN_PS_FIL = 91,
            BUHIN_PS_LIP = 92,
            BUHIN_KVGUSPL = 93,
            BUHIN_HS_SEP = 94,
            BUHIN_HS_KAS = 95,
            BUHIN_HS_DEK = 96,
            BUHIN_KANA = 97,
            BUHIN_NEDAT = 98,
            BUHIN_NEDAY = 99,
            BUHIN_TEIGI = 100,
            BUHIN_ISB = 101,
            BUHIN_KISO_C = 102,
            BUHIN_KISO_G = 103,
            BUHIN_HOGOPL = 107,
            BUHIN_CLRB = 108,
            BUHIN_HARI_NOHOKYO = 109,
            BUHIN_HARI_HOKYO = 110,
            BUHIN_HARI_NOSLV = 111,
            BUHIN_SLV_ERR = 112,
            BUHIN_TENTURIT = 113,
            BUHIN_TENTURIY = 114,
            BUHIN_NEKOTUKA = 115,
            BUHIN_LUB = 116,
            BUHIN_LLB = 117,
            BUHIN_LEL = 118,
            BUHIN_LCL = 119,
            BUHIN_LEP = 120,
            BUHIN_LCP = 121,
            BUHIN_LUBG = 122,
            BUHIN_LUCG = 123,
            BUHIN_LUCP = 124,
            BUHIN_LLBG = 125,
            BUHIN_LLBR = 126,
            BUHIN_LLCG = 127,
            BUHIN_LLCR = 128,
            BUHIN_FUTA = 129,
            BUHIN_LLCP = 130,
            BUHIN_FUSAGIPL = 131,
            BUHIN_CONDOMEPL = 132,
            BUHIN_3DKANAKZ = 133,
            BUHIN_3DKANAPL = 134,
            BUHIN_3DKANAET = 135,
            BUHIN_RC_DECKPL = 136,
            BUHIN_RC_DECKL = 137,
            BUHIN_ELCNTL = 138,
            BUHIN_ELCNTPL = 139,
            BUHIN_FABDS = 140,
            BUHIN_SMTDIA = 141,
            BUHIN_C_DECKPL = 142,
            BUHIN_HVGUSPL = 143,
            BUHIN_FREEB = 144,
            BUHIN_KISO_W = 151,
            BUHIN_KISO_D = 152,
            BUHIN_KISO_N = 153,
            BUHIN_KISO_S = 154,
            BUHIN_KISO_P = 155,
            BUHIN_KISO_MS = 156,
            BUHIN_RCHASHIRA = 157,
        }

        /// <summary>
        /// 部位コード
        /// </summary>
        public enum SfxBuiNo
        {
            /// <summary>
            /// The bui literals 1, 4, 5 and 6 tested for PLTF and PLTW in GetElemKindFormSfxCode
            /// equal BUI_HASHIRA, BUI_OOBARI, BUI_MABASHIRA and BUI_KOBARI here.
            /// </summary>
            BUI_HASHIRA = 1,
            BUI_SHIGUCHI = 2,
            BUI_BRACKET = 3,
            BUI_OOBARI = 4,
            BUI_MABASHIRA = 5,
            BUI_KOBARI = 6,
            BUI_KABEBRACE = 7,
            BUI_YUKABRACE = 8,
            BUI_YUKA = 9,
            BUI_DOUBUCHI = 10,
            BUI_MOYA = 11,
            BUI_KAIDAN = 12,
            BUI_NKALL = 14,
            BUI_PZALL = 15,
            BUI_SONOTA = 16,
            BUI_CFUZOKU = 17,
            BUI_BRAFUZOKU = 18,
            BUI_GFUZOKU = 19,
            BUI_PFUZOKU = 20,
            BUI_BFUZOKU = 21,
            BUI_KVFUZOKU = 22,
            BUI_YVFUZOKU = 23,
        }

        /// <summary>
        /// 製品ｸﾞﾙｰﾌﾟ名称
        /// </summary>
        public enum ProductItem
        {
            /// <summary>
            /// CreateSolid compares the kai number with this value; a match leaves the section or
            /// grid name empty.
            /// </summary>
            ProductSecGridNone = -9999,
        }

        /// <summary>
        ///  グループ
        /// </summary>
        public class AssemblyGroup
        {
            /// <summary>
            /// m_sKind and m_sSecGridNo are overwritten by each element added to the group, so they
            /// end up holding the last element's values. m_sSeihin keeps the first non-empty name,
            /// and m_dTotalWeight sums every added weight.
            /// </summary>
            public string m_sKind;          // 区分
            public string m_sSecGridNo;     // 節名称・通り名称
            public string m_sSeihin;        // 製品名称
            public double m_dTotalWeight;   // 総重量
            public List<ElementId> m_ElemList;  // 要素IDのリスト

            /// <summary>
            /// Strings start as string.Empty, not null, because CreateSolid decides whether to fill
            /// m_sSeihin by comparing it with string.Empty.
            /// </summary>
            public AssemblyGroup()
            {
                m_sKind = string.Empty;
                m_sSeihin = string.Empty;
                m_dTotalWeight = 0.0;
                m_ElemList = new List<ElementId>();
                m_sSecGridNo = string.Empty;
            }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="sAppGUID"></param>
        /// <param name="sAppDataGUID"></param>
        public RvImportCBR
        (
            Document doc,
            Autodesk.Revit.ApplicationServices.Application app,
            CCalBrepManagerCLI brMgr,
            RvMaterialManager mtMgr,
            string sSharedXmlFile,
            string sAppGUID,
            string sAppDataGUID,
            RvTreadProgressBar proBarTread = null,
            RvLogOut logOut = null,
            string sCstList = "",
            string sExcludeList = "",
            List<ElemKind> listExcludeElm = null,
            string sMaterialPrefix = "",
            string sMaterialSuffix = "",
            int nDebugLevel = 0
        )
        {
            // Only stores settings. The exclude code strings are not parsed here;
            // CreateDirectShape parses them on each run.
            DbDoc = doc;
            DbApp = app;
            CalBrepMgr = brMgr;
            MaterialMgr = mtMgr;
            SharedXmlFile = sSharedXmlFile;
            CstBuhinList = sCstList;
            ExcludeBuhinList = sExcludeList;
            MaterialPrefix = sMaterialPrefix;
            MaterialSuffix = sMaterialSuffix;
            ProBarTread = proBarTread;
            LogOut = logOut;
            ExcludeElmKind = listExcludeElm;
            DebugLevel = nDebugLevel;

            AssemblyListFromGrpId = new Dictionary<int, AssemblyGroup>();
            AssemblyListFromGrpId.Clear();

            // Must follow the DbDoc assignment above, since the library is built from DbDoc.
            RvShapeLibrary = new RvDirectShapeLibrary(DbDoc, sAppGUID, sAppDataGUID);
        }

        /// <summary>
        /// Prefixes for log lines: material lookup failures use the first header, and
        /// shape-creation messages use the second.
        /// </summary>
        public static readonly string HeaderMaterial = $"[マテリアル設定]";
        public static readonly string HeaderDirectShape = $"[DirectShape作成]";

        /// <summary>
        /// DirectShape 作成
        /// </summary>
        public int CreateDirectShape()
        {
            // Result codes: 1 when a manager is missing, 3 when there are no solids, -2 when the
            // user cancels, -1 when an exception stops the transaction, and 0 otherwise, even if
            // some runs were skipped or failed.
            if (CalBrepMgr == null || MaterialMgr == null)
            {
                return 1;
            }

            // 共有パラメータ振分リスト読込
            RvSharedParameter.Instance.LoadSharedParameter(DbDoc, DbApp, SharedXmlFile, LogOut);

            // The count is read after the shared parameters are loaded, so an empty manager still
            // loads them but returns 3 before the exclude list is extended. SetExcludeList runs
            // outside the try below, so a FormatException from a bad code escapes this method
            // uncaught.
            int nSolidCnt = CalBrepMgr.GetSolidCount();
            if (nSolidCnt <= 0)
            {
                return 3;
            }

            // 除外リストのセット
            SetExcludeList();

            // 形状作成
            ElementId drSolidId;

            //// 形状作成IDリスト
            List<ElementId> drSolidIdList = new List<ElementId>();

            // Every DirectShape of the run is created in this single transaction. A rollback on
            // cancel or exception therefore removes all shapes created so far, not just the
            // current one.
            using (Transaction tr = new Transaction(DbDoc, "CreateTessellatedShape"))
            {
                tr.Start();

                try
                {
                    if (ProBarTread != null)
                    {
                        ProBarTread.Message = "DirectShape 作成中 ･･･";
                        // The range covers every solid, but the position is set only at the first
                        // index of each run, so the bar jumps by the run length.
                        ProBarTread.SetRange(0, nSolidCnt, 0);
                    }

                    for (int i = 0; i < nSolidCnt; i++)
                    {
                        if (ProBarTread != null)
                        {
                            if (ProBarTread.Canceled)
                            {
                                // Cancellation is polled once per run. After the rollback,
                                // returning from inside the using block still disposes the
                                // transaction.
                                tr.RollBack();
                                return -2;
                            }

                            // The displayed counter is the zero-based start index, so with 10
                            // solids the first run shows (0／10).
                            ProBarTread.Message = string.Format("DirectShape 作成中 ･･･ ({0}／{1})", i, nSolidCnt);
                            ProBarTread.SetPos(i);
                        }

                        CCalBrepSolidCLI csol = CalBrepMgr.GetSolid(i);
                        if (csol != null)
                        {
                            // Runs are found by comparing ids of consecutive solids only. With ids
                            // 5, 5, 5, 7 the run at index 0 has nDefSolidCnt 3, solids 0 to 2
                            // become one DirectShape, and the loop resumes at index 3 for id 7.
                            // Equal ids that are not adjacent form separate runs.
                            int nSolidId = csol.GetId();

                            // 単品データかのチェック
                            int nDefSolidCnt = 1;
                            for (int j = i + 1; j < nSolidCnt; j++)
                            {
                                int nCheckId = CalBrepMgr.GetSolid(j).GetId();
                                if (nSolidId != nCheckId) { break; }
                                nDefSolidCnt++;
                            }

                            // Only result 0 counts as created. Exclusion (1), missing geometry
                            // (-1), creation failure (-2) and an undefined weight (-3) leave
                            // nothing in the list.
                            if (CreateSolid(out drSolidId, CalBrepMgr, i, nDefSolidCnt, tr) == 0)
                            {
                                if (drSolidId != null)
                                {
                                    drSolidIdList.Add(drSolidId);
                                }
                            }
                            // The rest of the run is skipped whatever the result, so an excluded
                            // or failed part does not leave its remaining solids behind.
                            i += nDefSolidCnt - 1;
                        }
                    }

                    if (ProBarTread != null)
                    {
                        ProBarTread.Message = string.Format("コミット中 ･･･ ");
                    }
                    // Committed once after all runs, so nothing becomes visible in the document
                    // until every run has been processed.
                    tr.Commit();
                }
                catch
                {
                    // Any exception from CreateSolid or the Revit API lands here and rolls back
                    // every shape of this call.
                    tr.RollBack();
                    return -1;
                }
            }

            return 0;
        }

        /// <summary>
        /// ソリッド作成 [ DirectShape ]
        /// </summary>
        protected int CreateSolid(out ElementId drSolidId, CCalBrepManagerCLI BrepMgr, int nIdx, int nCnt, Transaction trans)
        {
            // Builds one DirectShape from the solids at nIdx to nIdx+nCnt-1 and tags it. Result
            // codes: 0 created, 1 excluded, -1 no solids or geometry failure, -2 DirectShape
            // creation failed, -3 undefined weight. The out id is non-null only for 0.
            string sLogOut = string.Empty;

            if (DebugLevel > 0)
            {
                sLogOut = string.Format("▼▼▼▼▼▼▼▼ [CreateSolid] ソリッド  Index, 同一ｸﾞﾙｰﾌﾟ数     : {0}, {1}", nIdx, nCnt);
                RvCommonFuncs.LogTraceErr(LogOut, RvLogOut.logOutLevel.Log, HeaderDirectShape, sLogOut, 0, true);
            }

            // Set before any early return, so every failing path reports a null id.
            drSolidId = null;
            List<CCalBrepSolidCLI> scbList = new List<CCalBrepSolidCLI>();
            // Null solids are skipped, so the list can be shorter than nCnt. It is empty only when
            // every solid in the run is null.
            for (int i = 0; i < nCnt; i++)
            {
                CCalBrepSolidCLI csol = BrepMgr.GetSolid(nIdx + i);
                if (csol != null)
                {
                    scbList.Add(csol);
                }
            }

            // ソリッドの数が0のときはスルー
            if (scbList.Count <= 0)
            {
                return -1;
            }

            // 部位部品特殊コード取得
            int nBuino = scbList[0].GetBuino();     // 部位コード
            int nBuhinno = scbList[0].GetBuhinno(); // 部品コード
            int nSpeno = scbList[0].GetSpCode();    // 特殊コード

            // 除外部材を除く [D出力対象チェック処理と被り]
            if (IsExclude(nSpeno, nBuino, nBuhinno))
            {
                // Returns before any element or geometry is built, so excluded runs cost no
                // document change.
                return 1;
            }

            // 除外部材種別か
            if (IsExcludeElemKind(nSpeno, nBuino, nBuhinno))
            {
                // IsExcludeElemKind takes the special code first, unlike GetElemKindFormSfxCode,
                // which takes it last; this call passes them in the order each expects.
                return 1;
            }

            // All shared-parameter values and the material name come from this first solid.
            string sMark = scbList[0].GetMark();                // Reference Mark              A          
            string sKikaku = scbList[0].GetKikaku();            // 規格名称                    A          
            string sListName = scbList[0].GetListName();        // リスト名称                              
            string sSize = scbList[0].GetSizeStr();             // 断面形状                              
            string sAiban = scbList[0].GetAiban();              // 照合番号                    A          
            string sKoku = scbList[0].GetKoku();                // 工区                        A                       
            string sSeihin = scbList[0].GetSeihin();            // 製品名称
            double dWeight = scbList[0].GetWeight();            // 重量 [kg]
            int nKaiNo = scbList[0].GetKaiNo();                 // 節記号番号
            int nSeihinGrpId = scbList[0].GetSeihinGrp();       // 製品グループID
            string sSeihinGrp = scbList[0].GetSeihinGrpStr();   // 製品グループ区分
            string sSecGridMei = string.Empty;                  // 節名称・通り名称

            // 節名称
            if ((sSeihinGrp != "M")
                && (sSeihinGrp != "D")
                && (nKaiNo != (int)ProductItem.ProductSecGridNone))
            {
                // The name is skipped for group strings M and D and for the -9999 sentinel. A kai
                // number of zero or more is used as an index into BrepMgr's key plans. A negative
                // one is formatted as its absolute value, so -3 gives "3節".
                if (nKaiNo >= 0)
                {
                    sSecGridMei = BrepMgr.GetKeyPlan(nKaiNo).GetName();
                }
                else
                {
                    sSecGridMei = string.Format("{0}節", -nKaiNo);
                }
            }

            // カテゴリー取得
            var Category = GetCategoryFromSfxCode(nBuino, nBuhinno, nSpeno);

            // DirectShape 作成準備
            RvDirectShape drSolid = new RvDirectShape(DbDoc, trans, "", "", null, null, BuiltInCategory.OST_StructConnections);

            // カテゴリーセット
            drSolid.Category = Category;

            // マテリアルの取得 [マテリアル名：[1]規格名称]
            Material mt = GetSteelMaterial(MaterialMgr, sKikaku, false);
            // The lookup above runs with logging off. A missing material is logged later with the
            // new element's id, and only when kikaku is not empty.
            if (mt != null)
            {
                drSolid.MaterialId = mt.Id;
            }

            // dirsh stays null until one of the two creation paths below succeeds; a null value at
            // the check further down means failure.
            DirectShape dirsh = null;       // 作成された DirectShape
            int nCreateShape = 0;           // 作成結果コード
            bool bCreatedAsType = false;    // DirectShapeType から作成した場合は true

            // Filled only on the tessellated path, so failure messages from the type path carry no
            // detail text.
            string sCreateErr = "";

            // 2021/09/29 更新 版数101以降＆特殊コード > 0 で形状クローン生成
            if (101U <= BrepMgr.GetVersion() && nSpeno > 0)
            {
                // ボルト[017,018]は DirectShapeType として作成
                if (nBuhinno == 17 || nBuhinno == 18)
                {
                    // Reached only when GetVersion is at least 101, the special code is above zero
                    // and the buhin code is 17 or 18. Every later bolt with the same size string
                    // reuses the type built from the first one, so its own solids are not
                    // tessellated.
                    DirectShapeType drShapeDT = RvShapeLibrary.GetDirectShapeType(sSize);

                    if (drShapeDT == null)
                    {
                        // 形状作成
                        if (!drSolid.SetBrepSolid(scbList))
                        {
                            // Geometry failures here return -1 before any element is created.
                            return -1;
                        }

                        List<Solid> solidList = new List<Solid>();
                        List<GeometryObject> geomObjs = new List<GeometryObject>();
                        nCreateShape = drSolid.GetTessellatedShapeGeomList(solidList, geomObjs);
                        if (nCreateShape != 0)
                        {
                            return -1;
                        }

                        // DirectShapeType の作成
                        drShapeDT = RvShapeLibrary.AddGeometryObjectType(geomObjs, sSize, null, null, BuiltInCategory.OST_StructConnections);
                    }

                    // 原点
                    double dOriginX = 0.0, dOriginY = 0.0, dOriginZ = 0.0;
                    // The origin arrives in millimetres and is converted to feet when the
                    // Transform data is built. The basis vectors are directions and are used
                    // unscaled.
                    scbList[0].GetOrigin(ref dOriginX, ref dOriginY, ref dOriginZ);

                    // 指定ローカル座標
                    double dx = 0, dy = 0, dz = 0;
                    double dxx = 0, dxy = 0, dxz = 0;
                    double dyx = 0, dyy = 0, dyz = 0;
                    // The nine values are taken in groups of three as the X, Y and Z axis vectors
                    // of the placement transform.
                    scbList[0].GetBuzaiz(ref dx, ref dy, ref dz, ref dxx, ref dxy, ref dxz, ref dyx, ref dyy, ref dyz);

                    // Transform用データセット
                    XYZ origin = RvGeomFuncs.MmToFeet(new XYZ(dOriginX, dOriginY, dOriginZ));   // 原点
                    XYZ basisX = new XYZ(dx, dy, dz);   // X軸ベクトル
                    XYZ basisY = new XYZ(dxx, dxy, dxz);    // Y軸ベクトル
                    XYZ basisZ = new XYZ(dyx, dyy, dyz);    // Z軸ベクトル

                    // Transform作成
                    Transform transform = RvGeomFuncs.GetTransformFromVector(origin, basisX, basisY, basisZ);

                    // DirectShape作成[インスタンス配置]
                    dirsh = drSolid.CreateDirectShapeType(drShapeDT, sSize, transform, null);
                    // Set even when dirsh is null, so a failed type placement does not fall back
                    // to the tessellated path; the failure check below returns -2.
                    bCreatedAsType = true;

                    // 作成に失敗した場合はエラー扱い
                    if (dirsh == null)
                    {
                        nCreateShape = -1;
                    }
                }
            }

            // Every run that did not go through the type path is tessellated from its own solids.
            if (!bCreatedAsType)
            {
                // スッキリさせる STTS-129対応による修正出し
                if (!drSolid.SetBrepSolid(scbList))
                {
                    return -1;
                }

                // Context string used in every warning and error logged for this run from here on.
                sCreateErr = string.Format("Index[{0}], リスト名[{1}], マーク[{2}], 規格名[{3}], 部位コード[{4}], 部品コード[{5}], 特殊コード[{6}]",
                            nIdx, sListName, sMark, sKikaku, nBuino, nBuhinno, nSpeno);

                // 面数が0のジオメトリは作成せず、重量不定をログ出力 こちらに修正
                if (dWeight.Equals(Double.NaN))
                {
                    // Double.Equals treats NaN as equal to NaN, which == does not, so this test is
                    // how an undefined weight is caught; the run is logged and returns -3 with no
                    // element.
                    string sWarn = $"重量不定(NaNQ)のソリッドを除外しました。<HSPLはﾀﾞﾐｰPL> {sCreateErr}";
                    RvCommonFuncs.LogTraceErr(LogOut, RvLogOut.logOutLevel.Log, HeaderDirectShape, sWarn, 0, false);
                    return -3;
                }

                // ジオメトリで直接要素を作成する場合
                nCreateShape = drSolid.CreateTessellatedShapeTransWarning(ref dirsh, sMark);
            }

            // nCreateShape = 2のときはエラーだが、作成はできているので処理継続してあげないと要素が作成されない
            if ((nCreateShape != 0 && nCreateShape != 2) || dirsh == null)
            {
                // Result codes other than 0 and 2, or a null element, return -2. Code 1 gets its
                // own message about vertex counts.
                string sErr = $"DirectShape作成に失敗しました。{sCreateErr}";
                if (nCreateShape == 1)
                {
                    sErr = $"ソリッド面の頂点数に異常がありました。{sCreateErr}";
                }
                RvCommonFuncs.LogTraceErr(LogOut, RvLogOut.logOutLevel.Log, HeaderDirectShape, sErr, 0, false);
                return -2;
            }

            if (nCreateShape == 2)
            {
                // Code 2 is logged as a warning and processing continues, since the element
                // exists.
                string sErr = $"ソリッドが作成できなかったため(1mm以下の辺があるなど)、ジオメトリで直接作成しました。{sCreateErr}";
                RvCommonFuncs.LogTraceErr(LogOut, RvLogOut.logOutLevel.Log, HeaderDirectShape, sErr, 0, true);
            }
          
            // The only place the out id is set, after creation has succeeded.
            drSolidId = dirsh.Id;

            // 共有パラメータ用
            Dictionary<string, string> dicValues = RvDirectShape.GetSharedParamValue(sSize, sKikaku, dWeight, sListName, sMark,
                                                                                sAiban, sKoku, sSeihin, 0.0);

            // Adds the material values into the same dictionary by ref, so it has to run before
            // SetParameter reads the dictionary.
            RvDirectShape.GetSharedParamValueMaterial(mt, ref dicValues);

            // Uses the singleton loaded at the start of CreateDirectShape; parameters are written
            // on the new element inside the caller's transaction.
            RvSharedParameter.Instance.SetParameter(dirsh, dicValues, true);

            // マテリアルが取得できなかったときはログ出力
            Element setelm = DbDoc.GetElement(dirsh.Id);
            // Logs only when the lookup failed, a kikaku name was present, the element can be read
            // back, and a log is attached.
            if (null == mt && !string.IsNullOrEmpty(sKikaku) && null != setelm && LogOut != null)
            {
                // Reports the element id, not a unique id, in the log.
                string sErr = $"マテリアルの取得に失敗しました。要素ID[{setelm.Id.Value}], {sCreateErr}";// ログにユニークIDを表示しない
                RvCommonFuncs.LogTraceErr(LogOut, RvLogOut.logOutLevel.Log, HeaderMaterial, sErr, 0, true);
            }

            // Sfx部材情報格納
            ElemKind elmKind = GetElemKindFormSfxCode(nBuino, nBuhinno, nSpeno);
            // Stores the three raw codes and the element kind as int, so readers of this storage
            // see the ElemKind numbers.
            RvExtensionStorageCBR.Instance.SetCbrExtStorage01(DbDoc, dirsh.Id, nBuino, nBuhinno, nSpeno, (int)elmKind);

            // グループ化
            if (null != setelm && nSeihinGrpId > 0)
            {
                // 製品グループ名リストへセット
                AssemblyGroup assem;
                // Groups only elements with a product group id above zero. Example: two elements
                // of group 12 weighing 10.5 and 4.0 give one entry with m_dTotalWeight 14.5 and
                // two ids.
                if (!AssemblyListFromGrpId.TryGetValue(nSeihinGrpId, out assem))
                {
                    assem = new AssemblyGroup();
                    assem.m_dTotalWeight = dWeight;
                    assem.m_sKind = sSeihinGrp;
                    assem.m_sSecGridNo = sSecGridMei;
                    if (sSeihin.Length > 0)
                    {
                        assem.m_sSeihin = sSeihin;
                    }
                    assem.m_ElemList.Add(setelm.Id);
                }
                else
                {
                    assem.m_dTotalWeight += dWeight;
                    assem.m_sKind = sSeihinGrp;
                    assem.m_sSecGridNo = sSecGridMei;
                    // An existing group keeps its first non-empty product name; later names are
                    // ignored.
                    if (sSeihin.Length > 0 && assem.m_sSeihin == string.Empty)
                    {
                        assem.m_sSeihin = sSeihin;
                    }
                    assem.m_ElemList.Add(setelm.Id);
                }

                // Stores a newly made group. For an existing group it writes back the same
                // reference it already holds.
                AssemblyListFromGrpId[nSeihinGrpId] = assem;
            }

            return 0;
        }

        /// <summary>
        /// 除外部材リストを作成
        /// </summary>
        public void SetExcludeList()
        {
            // Both strings are split on commas only; each piece is parsed by GetExcludeItem and
            // appended to ExcludeList.
            char[] cSplit = {','};

            // CST連携で除外部材リストを消す 入力無し＝なしを意味する 

            // 出力を選択しない部材リスト ★★RevitからエクスポートしたCBRだとFUTAが出力されてしまう★★

            var cstbuhin = CstBuhinList;
            // A null or empty string adds nothing.
            if (cstbuhin != null && cstbuhin.Length > 0)
            {
                var sCodes = cstbuhin.Split(cSplit);
                foreach (string strCode in sCodes)
                {
                    ExcludeItem item = GetExcludeItem(strCode);
                    // Pieces that give no code at all are dropped, such as an empty piece between
                    // two commas or "*********".
                    if (item.SpeCode != -1 || item.BuiCode != -1 || item.BuhinCode != -1)
                    {
                        ExcludeList.Add(item);
                    }
                }
            }

            // REVIT用 セミコロンが使用できないためCSTと同じ挙動
            var excbuhin = ExcludeBuhinList;
            if (excbuhin != null && excbuhin.Length > 0)
            {
                var sCodes = excbuhin.Split(cSplit);
                foreach (string strCode in sCodes)
                {
                    ExcludeItem item = GetExcludeItem(strCode);
                    if (item.SpeCode != -1 || item.BuiCode != -1 || item.BuhinCode != -1)
                    {
                        ExcludeList.Add(item);
                    }
                }
            }
        }

        /// <summary>
        /// 部材を取得する[*を除く]
        /// </summary>
        /// <param name="sCode"></param>
        /// <returns></returns>
        public ExcludeItem GetExcludeItem(string sCode)
        {
            // Reads fields from the end of the string. For "001204017", buhin is the last three
            // characters (17), bui is the two before them (4) and the special code is the four
            // before those (12). "017" alone sets only buhin 17.
            ExcludeItem item = new ExcludeItem();
            item.SpeCode = -1;
            item.BuiCode = -1;
            item.BuhinCode = -1;

            string strCode;
            // A field made entirely of asterisks stays -1. Any other non-numeric field makes
            // int.Parse throw FormatException.
            if (sCode.Length >= 3)
            {
                strCode = sCode.Substring(sCode.Length - 3, 3);
                if (strCode.CompareTo("***") != 0)
                {
                    item.BuhinCode = int.Parse(strCode);
                }
            }

            // Read only when at least five characters exist, so a three- or four-character code
            // leaves bui as a wildcard.
            if (sCode.Length >= 5)
            {
                strCode = sCode.Substring(sCode.Length - 5, 2);
                if (strCode.CompareTo("**") != 0)
                {
                    item.BuiCode = int.Parse(strCode);
                }
            }

            // Characters in front of these nine are ignored, so a longer string is read only by
            // its last nine characters.
            if (sCode.Length >= 9)
            {
                strCode = sCode.Substring(sCode.Length - 9, 4);
                if (strCode.CompareTo("****") != 0)
                {
                    item.SpeCode = int.Parse(strCode);
                }
            }
            return item;
        }

        /// <summary>
        /// 除外アイテムかどうかを判定する
        /// </summary>
        /// <param name="nSpeCode"></param>
        /// <param name="nBuiCode"></param>
        /// <param name="nBuhinCode"></param>
        /// <returns></returns>
        public bool IsExclude(int nSpeCode, int nBuiCode, int nBuhinCode)
        {
            // Returns true on the first matching entry; an empty list excludes nothing. Example:
            // an entry from "****04***" has only bui 4, lands in the second branch and excludes
            // every solid with bui code 4.
            foreach (ExcludeItem item in ExcludeList)
            {
                // An entry that gives a special code lands in the last branch. Its -1 fields
                // there match any code.
                if (item.SpeCode == -1 && item.BuiCode == -1)
                {
                    if (item.BuhinCode != nBuhinCode)
                    {
                        continue;
                    }
                    else
                    {
                        return true;
                    }
                }
                else if (item.SpeCode == -1 && item.BuhinCode == -1)
                {
                    if (item.BuiCode != nBuiCode)
                    {
                        continue;
                    }
                    else
                    {
                        return true;
                    }
                }
                else if (item.SpeCode == -1)
                {
                    if (item.BuiCode != nBuiCode || item.BuhinCode != nBuhinCode)
                    {
                        continue;
                    }
                    else
                    {
                        return true;
                    }
                }
                else
                {
                    if (item.SpeCode == nSpeCode
                        && (item.BuiCode == -1 || item.BuiCode == nBuiCode)
                        && (item.BuhinCode == -1 || item.BuhinCode == nBuhinCode))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Sfx部材情報[nBuino, nBuhinno, nSpeno]から作成する部材区分を判定する
        /// </summary>
        /// <param name="nSpeCode"></param>
        /// <param name="nBuiCode"></param>
        /// <param name="nBuhinCode"></param>
        /// <returns></returns>
        public bool IsExcludeElemKind(int nSpeCode, int nBuiCode, int nBuhinCode)
        {
            // The kind is derived from the codes with GetElemKindFormSfxCode. Listing
            // ElemKind_NONE excludes every solid whose buhin code has no mapping.
            if (ExcludeElmKind == null)
            {
                return false;
            }

            bool bResult = false;

            // Arguments are reordered here, since GetElemKindFormSfxCode takes bui, buhin and then
            // the special code.
            ElemKind elKind = GetElemKindFormSfxCode(nBuiCode, nBuhinCode, nSpeCode);

            foreach (ElemKind elkind in ExcludeElmKind)
            {
                if (elkind == elKind)
                {
                    bResult = true;
                    break;
                }
            }

            return bResult;
        }

        /// <summary>
        /// 固定文字列を付加された規格名からマテリアル情報を検索して取得する
        /// cf.RvRevitFuncs.GetSteelMaterialを流用している共通関数
        /// </summary>
        /// <param name="materialMgr"></param>
        /// <param name="sStrength"></param>
        /// <returns></returns>
        public Material GetSteelMaterial(RvMaterialManager materialMgr, string sStrength, bool bLogOut = true)
        {
            // The manager builds the name from prefix, kikaku and suffix. Because the same string
            // is used in the log, the log shows the full name that was looked up.
            Material mt = materialMgr.GetMaterial(sStrength, MaterialPrefix, MaterialSuffix);
            if (null == mt && bLogOut)
            {
                // Revit-基礎でマテリアルorファミリタイプ関連エラー発生で出力を止めた形で修正
                string sErr = $"マテリアルの取得に失敗しました。取得規格名称[{(MaterialPrefix + sStrength + MaterialSuffix)}]";
                RvCommonFuncs.LogTraceErr(LogOut, RvLogOut.logOutLevel.Log, HeaderMaterial, sErr, 0, false);
            }

            return mt;
        }

        /// <summary>
        /// 部位・部品・特殊コードからカテゴリーをフィルタ。
        /// 基礎データは工区選択で作図行が設定されている行が引数に来ないと値が極端におかしくなるので除外
        /// </summary>
        /// <param name="nBuino"></param>
        /// <param name="nBuhinno"></param>
        /// <param name="nSpeno"></param>
        public BuiltInCategory GetCategoryFromSfxCode(int nBuino, int nBuhinno, int nSpeno)
        {
            // Only the buhin code decides the category; bui and special codes are ignored. Codes
            // listed in no case get OST_GenericModel, for example 27 (BUHIN_MAIN) and 46
            // (BUHIN_SLVPIPE), as does any number outside the enum.
            BuiltInCategory Category = BuiltInCategory.OST_StructConnections;
            switch ((SfxBuhinNo)nBuhinno)
            {
                case SfxBuhinNo.BUHIN_HASHIRA:
                case SfxBuhinNo.BUHIN_MABASHIRA:
                // A BUHIN_KISO_C foundation part is placed with columns, and BUHIN_KISO_G below
                // goes with framing, while the remaining KISO codes become foundations.
                case SfxBuhinNo.BUHIN_KISO_C:
                case SfxBuhinNo.BUHIN_RCHASHIRA:
                    Category = BuiltInCategory.OST_StructuralColumns;
                    break;

                case SfxBuhinNo.BUHIN_HARI:
                case SfxBuhinNo.BUHIN_BRACKET:
                case SfxBuhinNo.BUHIN_KOBARI:
                case SfxBuhinNo.BUHIN_BRACE_K:
                case SfxBuhinNo.BUHIN_BRACE_M:
                case SfxBuhinNo.BUHIN_BRACE_F:
                case SfxBuhinNo.BUHIN_MOYAT:
                case SfxBuhinNo.BUHIN_MOYAY:
                case SfxBuhinNo.BUHIN_DOUT:
                case SfxBuhinNo.BUHIN_DOUY:
                case SfxBuhinNo.BUHIN_HS_SEP:
                case SfxBuhinNo.BUHIN_HS_KAS:
                case SfxBuhinNo.BUHIN_HS_DEK:
                case SfxBuhinNo.BUHIN_NEDAT:
                case SfxBuhinNo.BUHIN_NEDAY:
                case SfxBuhinNo.BUHIN_KISO_G:
                case SfxBuhinNo.BUHIN_TENTURIT:
                case SfxBuhinNo.BUHIN_TENTURIY:
                case SfxBuhinNo.BUHIN_LUB:
                case SfxBuhinNo.BUHIN_LLB:
                case SfxBuhinNo.BUHIN_LEL:
                case SfxBuhinNo.BUHIN_LCL:
                case SfxBuhinNo.BUHIN_LEP:
                case SfxBuhinNo.BUHIN_LCP:
                    Category = BuiltInCategory.OST_StructuralFraming;
                    break;

                case SfxBuhinNo.BUHIN_BASEPL:
                case SfxBuhinNo.BUHIN_HIBASE:
                case SfxBuhinNo.BUHIN_BASEPACK:
                case SfxBuhinNo.BUHIN_RIBPL:
                case SfxBuhinNo.BUHIN_GUSPL:
                case SfxBuhinNo.BUHIN_SPLFO:
                case SfxBuhinNo.BUHIN_SPLFI:
                case SfxBuhinNo.BUHIN_SPLW:
                case SfxBuhinNo.BUHIN_FILFO:
                case SfxBuhinNo.BUHIN_FILFI:
                case SfxBuhinNo.BUHIN_FILW:
                case SfxBuhinNo.BUHIN_ERECT:
                case SfxBuhinNo.BUHIN_URAATE:
                case SfxBuhinNo.BUHIN_FTAB:
                case SfxBuhinNo.BUHIN_DECKI:
                case SfxBuhinNo.BUHIN_ANC:
                case SfxBuhinNo.BUHIN_HTB:
                case SfxBuhinNo.BUHIN_BOLT:
                case SfxBuhinNo.BUHIN_STDC:
                case SfxBuhinNo.BUHIN_STDG:
                case SfxBuhinNo.BUHIN_STDE:
                case SfxBuhinNo.BUHIN_TBACKLE:
                case SfxBuhinNo.BUHIN_HAGOPL:
                case SfxBuhinNo.BUHIN_CAP:
                case SfxBuhinNo.BUHIN_ANAPL:
                case SfxBuhinNo.BUHIN_SLVPL:
                case SfxBuhinNo.BUHIN_PZCOLM:
                case SfxBuhinNo.BUHIN_PZPL:
                case SfxBuhinNo.BUHIN_SDIAPL:
                case SfxBuhinNo.BUHIN_UDIAPL:
                case SfxBuhinNo.BUHIN_TOPPL:
                case SfxBuhinNo.BUHIN_COVPL:
                case SfxBuhinNo.BUHIN_LINPL:
                case SfxBuhinNo.BUHIN_BANDPL:
                case SfxBuhinNo.BUHIN_DECKPL:
                case SfxBuhinNo.BUHIN_BRIBF:
                case SfxBuhinNo.BUHIN_BRIBW:
                case SfxBuhinNo.BUHIN_BRIBE:
                case SfxBuhinNo.BUHIN_CRIBPL:
                case SfxBuhinNo.BUHIN_BGUSPL:
                case SfxBuhinNo.BUHIN_CGUSPL:
                case SfxBuhinNo.BUHIN_NEKO:
                case SfxBuhinNo.BUHIN_NEKO_PL:
                case SfxBuhinNo.BUHIN_NEKO_RIB:
                case SfxBuhinNo.BUHIN_PS:
                case SfxBuhinNo.BUHIN_PSPL:
                case SfxBuhinNo.BUHIN_CT:
                case SfxBuhinNo.BUHIN_BSf:
                case SfxBuhinNo.BUHIN_BS:
                case SfxBuhinNo.BUHIN_VGUSPL:
                case SfxBuhinNo.BUHIN_FP:
                case SfxBuhinNo.BUHIN_PLTF:
                case SfxBuhinNo.BUHIN_PLTW:
                case SfxBuhinNo.BUHIN_GDIA:
                case SfxBuhinNo.BUHIN_SLVANA:
                case SfxBuhinNo.BUHIN_NC:
                case SfxBuhinNo.BUHIN_UB:
                case SfxBuhinNo.BUHIN_PZH:
                case SfxBuhinNo.BUHIN_PZCT:
                case SfxBuhinNo.BUHIN_MGUSPL:
                case SfxBuhinNo.BUHIN_BRIBPL:
                case SfxBuhinNo.BUHIN_MRIBPL:
                case SfxBuhinNo.BUHIN_BPACKNT:
                case SfxBuhinNo.BUHIN_HIBASEEC:
                case SfxBuhinNo.BUHIN_JUSTBS:
                case SfxBuhinNo.BUHIN_BBPL:
                case SfxBuhinNo.BUHIN_CSTF:
                case SfxBuhinNo.BUHIN_MSTF:
                case SfxBuhinNo.BUHIN_PS_FIL:
                case SfxBuhinNo.BUHIN_PS_LIP:
                case SfxBuhinNo.BUHIN_KVGUSPL:
                case SfxBuhinNo.BUHIN_CLRB:
                case SfxBuhinNo.BUHIN_NEKOTUKA:
                case SfxBuhinNo.BUHIN_LUBG:
                case SfxBuhinNo.BUHIN_LUCG:
                case SfxBuhinNo.BUHIN_LUCP:
                case SfxBuhinNo.BUHIN_LLBG:
                case SfxBuhinNo.BUHIN_LLBR:
                case SfxBuhinNo.BUHIN_LLCG:
                case SfxBuhinNo.BUHIN_LLCR:
                case SfxBuhinNo.BUHIN_FUTA:
                case SfxBuhinNo.BUHIN_LLCP:
                case SfxBuhinNo.BUHIN_FUSAGIPL: //03
                case SfxBuhinNo.BUHIN_CONDOMEPL:    //04
                case SfxBuhinNo.BUHIN_RC_DECKPL:    //11
                case SfxBuhinNo.BUHIN_RC_DECKL:     //12
                case SfxBuhinNo.BUHIN_ELCNTL:       //13
                case SfxBuhinNo.BUHIN_ELCNTPL:      //14
                case SfxBuhinNo.BUHIN_FABDS:      //15
                case SfxBuhinNo.BUHIN_SMTDIA:    //16
                case SfxBuhinNo.BUHIN_C_DECKPL:    //17
                case SfxBuhinNo.BUHIN_HVGUSPL:    //18 Ｈ鋼ｳｪﾌﾞｶﾞｾ
                case SfxBuhinNo.BUHIN_FREEB:       //22
                    Category = BuiltInCategory.OST_StructConnections;
                    break;

                case SfxBuhinNo.BUHIN_KISO_W:
                case SfxBuhinNo.BUHIN_KISO_D:
                case SfxBuhinNo.BUHIN_KISO_N:
                case SfxBuhinNo.BUHIN_KISO_S:
                case SfxBuhinNo.BUHIN_KISO_P:
                case SfxBuhinNo.BUHIN_KISO_MS:
                    Category = BuiltInCategory.OST_StructuralFoundation;
                    break;

                default:
                    Category = BuiltInCategory.OST_GenericModel;
                    break;
            }

            return Category;
        }

        /// <summary>
        /// Sfx部材情報[nBuino, nBuhinno, nSpeno]から作成する部材区分を取得する
        /// </summary>
        /// <param name="nBuino"></param>
        /// <param name="nBuhinno"></param>
        /// <param name="nSpeno"></param>
        public ElemKind GetElemKindFormSfxCode(int nBuino, int nBuhinno, int nSpeno)
        {
            // Like the category mapping, this reads only the buhin code, except for PLTF and PLTW,
            // which also read the bui code. Unlisted codes such as 27 (BUHIN_MAIN) and 56
            // (BUHIN_HSPL) give ElemKind_NONE.
            ElemKind elKind = ElemKind.ElemKind_NONE;

            switch ((SfxBuhinNo)nBuhinno)
            {
                // 柱
                case SfxBuhinNo.BUHIN_HASHIRA:
                case SfxBuhinNo.BUHIN_MABASHIRA:
                    elKind = ElemKind.ElemKind_COLM;
                    break;
                // RC柱
                case SfxBuhinNo.BUHIN_RCHASHIRA:
                    elKind = ElemKind.ElemKind_RCCOLM;
                    break;
                // 通し柱(ﾃﾞﾌﾟﾚｰﾄだと思ったら DH DL HDJ006 プレートが存在)
                case SfxBuhinNo.BUHIN_PZCOLM:
                case SfxBuhinNo.BUHIN_PZPL:
                case SfxBuhinNo.BUHIN_SDIAPL:
                case SfxBuhinNo.BUHIN_UDIAPL:
                case SfxBuhinNo.BUHIN_TOPPL:
                case SfxBuhinNo.BUHIN_PZH:
                case SfxBuhinNo.BUHIN_PZCT:
                case SfxBuhinNo.BUHIN_FABDS:    // 工場見切り線
                case SfxBuhinNo.BUHIN_SMTDIA:   // 定尺単位線分図
                    elKind = ElemKind.ElemKind_TAIKO;
                    break;
                // 柱脚 & ベース
                case SfxBuhinNo.BUHIN_BASEPL:
                case SfxBuhinNo.BUHIN_HIBASE:
                case SfxBuhinNo.BUHIN_BASEPACK:
                case SfxBuhinNo.BUHIN_ANC:
                case SfxBuhinNo.BUHIN_STDC:
                case SfxBuhinNo.BUHIN_NC:
                case SfxBuhinNo.BUHIN_UB:
                case SfxBuhinNo.BUHIN_BPACKNT:
                case SfxBuhinNo.BUHIN_HIBASEEC:
                case SfxBuhinNo.BUHIN_JUSTBS:
                case SfxBuhinNo.BUHIN_ISB:
                case SfxBuhinNo.BUHIN_CLRB:
                case SfxBuhinNo.BUHIN_FREEB:    //22 投入線
                    elKind = ElemKind.ElemKind_BASE;
                    break;
                // 梁
                case SfxBuhinNo.BUHIN_HARI:
                case SfxBuhinNo.BUHIN_KOBARI:
                case SfxBuhinNo.BUHIN_LUB:
                case SfxBuhinNo.BUHIN_LLB:
                case SfxBuhinNo.BUHIN_LEL:
                case SfxBuhinNo.BUHIN_LCL:
                case SfxBuhinNo.BUHIN_LEP:
                case SfxBuhinNo.BUHIN_LCP:
                    elKind = ElemKind.ElemKind_GIRDER;
                    break;
                // ブラケット                            
                case SfxBuhinNo.BUHIN_BRACKET:
                    elKind = ElemKind.ElemKind_BRACKET;
                    break;
                // ブレース
                case SfxBuhinNo.BUHIN_TBACKLE:
                case SfxBuhinNo.BUHIN_HAGOPL:
                case SfxBuhinNo.BUHIN_CAP:
                case SfxBuhinNo.BUHIN_BRACE_K:
                case SfxBuhinNo.BUHIN_BRACE_M:
                case SfxBuhinNo.BUHIN_BRACE_F:
                case SfxBuhinNo.BUHIN_BSf:
                case SfxBuhinNo.BUHIN_BS:
                    elKind = ElemKind.ElemKind_BRACE;
                    break;
                // 間柱・胴縁など
                case SfxBuhinNo.BUHIN_MOYAT:
                case SfxBuhinNo.BUHIN_MOYAY:
                case SfxBuhinNo.BUHIN_DOUT:
                case SfxBuhinNo.BUHIN_DOUY:
                case SfxBuhinNo.BUHIN_NEKO:
                case SfxBuhinNo.BUHIN_NEKO_PL:
                case SfxBuhinNo.BUHIN_NEKO_RIB:
                case SfxBuhinNo.BUHIN_PS:
                case SfxBuhinNo.BUHIN_PSPL:
                case SfxBuhinNo.BUHIN_FP:
                case SfxBuhinNo.BUHIN_PS_FIL:
                case SfxBuhinNo.BUHIN_PS_LIP:
                case SfxBuhinNo.BUHIN_NEDAT:
                case SfxBuhinNo.BUHIN_NEDAY:
                case SfxBuhinNo.BUHIN_TENTURIT:
                case SfxBuhinNo.BUHIN_TENTURIY:
                case SfxBuhinNo.BUHIN_NEKOTUKA:
                    elKind = ElemKind.ElemKind_MOYADOU;
                    break;
                // SPL
                case SfxBuhinNo.BUHIN_SPLFO:
                case SfxBuhinNo.BUHIN_SPLFI:
                case SfxBuhinNo.BUHIN_SPLW:
                case SfxBuhinNo.BUHIN_FILFO:
                case SfxBuhinNo.BUHIN_FILFI:
                case SfxBuhinNo.BUHIN_FILW:
                    elKind = ElemKind.ElemKind_SPL;
                    break;
                // G-PL リブプレート・ガゼット
                case SfxBuhinNo.BUHIN_RIBPL:
                case SfxBuhinNo.BUHIN_GUSPL:
                case SfxBuhinNo.BUHIN_BGUSPL:
                case SfxBuhinNo.BUHIN_CGUSPL:
                case SfxBuhinNo.BUHIN_VGUSPL:
                case SfxBuhinNo.BUHIN_MGUSPL:
                case SfxBuhinNo.BUHIN_BRIBPL:
                case SfxBuhinNo.BUHIN_MRIBPL:
                case SfxBuhinNo.BUHIN_KVGUSPL:
                case SfxBuhinNo.BUHIN_LUBG:
                case SfxBuhinNo.BUHIN_LUCG:
                case SfxBuhinNo.BUHIN_LUCP:
                case SfxBuhinNo.BUHIN_LLBG:
                case SfxBuhinNo.BUHIN_LLBR:
                case SfxBuhinNo.BUHIN_LLCG:
                case SfxBuhinNo.BUHIN_LLCR:
                case SfxBuhinNo.BUHIN_LLCP:
                case SfxBuhinNo.BUHIN_HVGUSPL:
                    elKind = ElemKind.ElemKind_GPL;
                    break;
                // その他プレート
                case SfxBuhinNo.BUHIN_ERECT: //03
                case SfxBuhinNo.BUHIN_URAATE: //05
                case SfxBuhinNo.BUHIN_ANAPL:
                case SfxBuhinNo.BUHIN_COVPL:
                case SfxBuhinNo.BUHIN_LINPL:
                case SfxBuhinNo.BUHIN_BANDPL:
                case SfxBuhinNo.BUHIN_DECKPL:
                case SfxBuhinNo.BUHIN_BRIBF:
                case SfxBuhinNo.BUHIN_BRIBW:
                case SfxBuhinNo.BUHIN_BRIBE:
                case SfxBuhinNo.BUHIN_WINGPL:
                case SfxBuhinNo.BUHIN_CRIBPL:
                case SfxBuhinNo.BUHIN_CT:
                case SfxBuhinNo.BUHIN_GDIA:
                case SfxBuhinNo.BUHIN_BBPL:
                case SfxBuhinNo.BUHIN_CSTF:
                case SfxBuhinNo.BUHIN_MSTF:
                case SfxBuhinNo.BUHIN_FUTA: //02
                case SfxBuhinNo.BUHIN_FUSAGIPL: //03
                case SfxBuhinNo.BUHIN_CONDOMEPL:    //04
                case SfxBuhinNo.BUHIN_RC_DECKPL:    //11
                case SfxBuhinNo.BUHIN_ELCNTPL:      //14
                case SfxBuhinNo.BUHIN_C_DECKPL:     //17
                    elKind = ElemKind.ElemKind_PLATE;
                    break;
                // ボルト
                case SfxBuhinNo.BUHIN_HTB:
                case SfxBuhinNo.BUHIN_BOLT:
                case SfxBuhinNo.BUHIN_STDG:
                case SfxBuhinNo.BUHIN_STDE:
                    elKind = ElemKind.ElemKind_BOLT;
                    break;
                // スリーブ・レインホール
                case SfxBuhinNo.BUHIN_SLVPL:
                case SfxBuhinNo.BUHIN_SLVPIPE:
                case SfxBuhinNo.BUHIN_SLVANA:
                case SfxBuhinNo.BUHIN_HARI_NOHOKYO: //付け梁
                case SfxBuhinNo.BUHIN_HARI_HOKYO:   //穴補強
                case SfxBuhinNo.BUHIN_HARI_NOSLV:   //スリーブ無し
                    elKind = ElemKind.ElemKind_SLVREIN;
                    break;
                // 基礎
                case SfxBuhinNo.BUHIN_KISO_C:
                case SfxBuhinNo.BUHIN_KISO_G:
                case SfxBuhinNo.BUHIN_KISO_W:
                case SfxBuhinNo.BUHIN_KISO_D:
                case SfxBuhinNo.BUHIN_KISO_N:
                case SfxBuhinNo.BUHIN_KISO_S:
                case SfxBuhinNo.BUHIN_KISO_P:
                case SfxBuhinNo.BUHIN_KISO_MS:
                    elKind = ElemKind.ElemKind_KISO;
                    break;
                // 補助線記号
                case SfxBuhinNo.BUHIN_HS_SEP:
                case SfxBuhinNo.BUHIN_HS_KAS:
                case SfxBuhinNo.BUHIN_HS_DEK:
                    elKind = ElemKind.ElemKind_HOSOKU;
                    break;
                case SfxBuhinNo.BUHIN_KANA:
                case SfxBuhinNo.BUHIN_3DKANAKZ: //28
                case SfxBuhinNo.BUHIN_3DKANAPL: //29
                case SfxBuhinNo.BUHIN_3DKANAET: //30
                    elKind = ElemKind.ElemKind_KANAMONO;
                    break;
                // PLT両方
                case SfxBuhinNo.BUHIN_PLTF:
                case SfxBuhinNo.BUHIN_PLTW:
                    {
                        // Bui codes 1, 5, 4 and 6 all give GPL, so a PLTF or PLTW part becomes GPL
                        // for those four and PLATE for every other bui code.
                        if (nBuino == 1 || nBuino == 5)
                        {
                            elKind = ElemKind.ElemKind_GPL;
                        }
                        else if (nBuino == 4 || nBuino == 6)
                        {
                            elKind = ElemKind.ElemKind_GPL;
                        }
                        else
                        {
                            elKind = ElemKind.ElemKind_PLATE;
                        }
                    }
                    break;
                // Also reached by any buhin number that has no member in SfxBuhinNo.
                default:
                    elKind = ElemKind.ElemKind_NONE;
                    break;
            }

            return elKind;
        }

        /// <summary>
        /// 版数101以降から適用
        /// シェルのフェイス・ループ・頂点情報をログ出力する LogoutBrepShellLoop
        /// </summary>
        /// <param name="brShell"></param>
        public int LogoutBrepShellLoop(CCalBrepShellCLI brShell, int nSolidNo)
        {
            // Writes one log line per face, loop and vertex of the shell and returns the shell's
            // face count. Null faces, loops and vertices are skipped without a line of their own,
            // but their index lines are still written.
            string sLogOut = string.Empty;

            sLogOut = string.Format("▼▼▼▼ Outerシェル  ソリッドNO       : {0}", nSolidNo);
            RvCommonFuncs.LogTraceErr(LogOut, RvLogOut.logOutLevel.Log, HeaderDirectShape, sLogOut, 0, true);

            List<List<XYZ>> listFaceLoop = new List<List<XYZ>>();

            int nFaceCount = brShell.GetFaceCount();

            sLogOut = string.Format("■■■■ フェイス数                   ： {0}", nFaceCount);
            RvCommonFuncs.LogTraceErr(LogOut, RvLogOut.logOutLevel.Log, HeaderDirectShape, sLogOut, 0, true);

            for (int iFace = 0; iFace < nFaceCount; iFace++)
            {
                sLogOut = string.Format("●●●● フェイス Index               ： {0}", iFace);
                RvCommonFuncs.LogTraceErr(LogOut, RvLogOut.logOutLevel.Log, HeaderDirectShape, sLogOut, 0, true);

                CCalBrepFaceCLI face = brShell.GetFace(iFace);
                if (face != null)
                {
                    List<XYZ> listLoopPoints = new List<XYZ>();
                    List<List<XYZ>> lstPoly = new List<List<XYZ>>();

                    int nLoopCount = face.GetLoopCount();
                    sLogOut = string.Format("○○○○ Loop面数                     ： {0}", nLoopCount);
                    RvCommonFuncs.LogTraceErr(LogOut, RvLogOut.logOutLevel.Log, HeaderDirectShape, sLogOut, 0, true);

                    for (int j = 0; j < nLoopCount; j++)
                    {
                        sLogOut = string.Format("○○○○ Loop面 Index                 ： {0}", j);
                        RvCommonFuncs.LogTraceErr(LogOut, RvLogOut.logOutLevel.Log, HeaderDirectShape, sLogOut, 0, true);

                        CCalBrepLoopCLI loop = face.GetLoop(j);
                        if (loop != null)
                        {
                            int nVertexCnt = loop.GetVertexCount();
                            sLogOut = string.Format("-------> 頂点数                       ： {0}", nVertexCnt);
                            RvCommonFuncs.LogTraceErr(LogOut, RvLogOut.logOutLevel.Log, HeaderDirectShape, sLogOut, 0, true);

                            List<XYZ> listPoints = new List<XYZ>();
                            for (int iVertex = 0; iVertex < nVertexCnt; iVertex++)
                            {
                                CCalBrepVertexCLI vertex = loop.GetVertex(iVertex);
                                if (vertex != null)
                                {
                                    double dX, dY, dZ;
                                    dZ = dY = dX = 0.0;
                                    // Coordinates are logged exactly as GetPoint returns them,
                                    // with no unit conversion.
                                    vertex.GetPoint(ref dX, ref dY, ref dZ);

                                    XYZ point = new XYZ(dX, dY, dZ);
                                    listPoints.Add(point);

                                    sLogOut = string.Format("         頂点[{0}] = {1}, {2}, {3}", iVertex, dX, dY, dZ);
                                    RvCommonFuncs.LogTraceErr(LogOut, RvLogOut.logOutLevel.Log, HeaderDirectShape, sLogOut, 0, true);
                                }
                            }
                        }
                    }
                }
            }

            // The count includes faces that came back null, since it is read before the loop.
            return nFaceCount;
        }

    }
}
