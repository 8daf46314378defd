/*
 * Builds and tracks the splice-joint parts of a steel member in a Revit document: up to eight
 * splice plates and three groups of bolts, placed as one integrated family instance, as separate
 * family instances, or as DirectShape solids. Each Create entry point records the creation mode,
 * host and SpliceJointInfo on the object, then asks the girder, column or brace for eight plate
 * positions (and bearing faces where the host supplies them). It creates a plate for each present
 * slot, then places bolts from UV offset lists relative to a base point on the chosen plate. The
 * created plates and bolts stay in the public properties, and GetElementIds later reads them back,
 * by creation mode, into element ids, name prefixes and shared-parameter values. Plate slots are 0
 * top outer, 1–2 top inner left/right, 3–4 web left/right, 5–6 bottom inner left/right and 7
 * bottom outer; bolt kinds are 0 top flange, 1 bottom flange and 2 web.
 */
using RvGeom;
using static RvGeom.RvGeomFuncs;
using RvCommon;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Element = Autodesk.Revit.DB.Element;

namespace CreateSteelDetail
{
    /// <summary>
    /// スプライスジョイント管理クラス
    /// </summary>
    public class SteelSpliceJoint : RvSteel.RvSteel
    {
        /// <summary>
        /// スプライスジョイント作成区分定義
        /// </summary>
        public enum CreateCode
        {
            /// <summary>
            /// Whole joint as a single family instance; CreateInstance sets this mode, and
            /// GetElementIds then returns only that instance's id and fills neither prefixes nor
            /// parameters.
            /// </summary>
            IntegrateFamily,
            /// <summary>
            /// Each plate and bolt is its own family instance; CreateInstanceG and CreateInstanceC
            /// set this mode, and GetFaceSplicePL then searches the plates' FamilyInstance geometry
            /// for bolt faces.
            /// </summary>
            SplitFamily,
            /// <summary>
            /// Plates (and optionally bolts) are DirectShape elements; CreateDirectShapeG, C and V
            /// set this mode, and it is the only mode in which GetElementIds rebuilds
            /// dicAssemblyParam.
            /// </summary>
            DirectShape
        }

        /// <summary>
        /// ファミリシンボル情報管理クラス
        /// </summary>
        public class FamilySymbolInfo
        {
            /// <summary>
            /// Fixed three-slot store: index 0 is the outer flange plate, 1 the inner flange plate,
            /// 2 the web plate, reached through FlnOutPL, FlnInPL and WebPL. The SplInfo setter
            /// swaps in the whole array, so an array shorter than three makes those properties
            /// throw IndexOutOfRangeException.
            /// </summary>
            private SteelFamilySymbolInfo[] m_splInfo = new SteelFamilySymbolInfo[3];

            /// <summary> 親部材要素ID </summary>
            public ElementId HostId { get; set; }
            /// <summary> スプライスプレートファミリ情報 </summary>
            public SteelFamilySymbolInfo[] SplInfo { get { return m_splInfo; } set { m_splInfo = value; } }

            /// <summary> 外フランジＰＬファミリ情報 </summary>
            public SteelFamilySymbolInfo FlnOutPL { get { return m_splInfo[0]; } set { m_splInfo[0] = value; } }
            /// <summary> 内フランジＰＬファミリ情報 </summary>
            public SteelFamilySymbolInfo FlnInPL { get { return m_splInfo[1]; } set { m_splInfo[1] = value; } }
            /// <summary> ウェブＰＬファミリ情報 </summary>
            public SteelFamilySymbolInfo WebPL { get { return m_splInfo[2]; } set { m_splInfo[2] = value; } }

            /// <summary>
            /// スプライスプレート情報セット
            /// </summary>
            public void SetSplList(SteelFamilySymbolInfo flnOutPL, SteelFamilySymbolInfo flnInPL, SteelFamilySymbolInfo webPL)
            {
                // Overwrites all three slots in a fixed order; null arguments are stored as null
                // and are then skipped by GetEqualInfo.
                FlnOutPL = flnOutPL;
                FlnInPL = flnInPL;
                WebPL = webPL;
            }

            /// <summary>
            /// 同一形状情報取得
            /// </summary>
            /// <param name="plInfo">プレート情報</param>
            /// <returns>同一形状情報(nullはなし)</returns>
            public SteelFamilySymbolInfo GetEqualInfo(SteelFamilySymbolInfo plInfo)
            {
                // Scans slots 0 to 2 in order, so when several stored entries match, the outer
                // flange entry wins over the inner, and the inner over the web.
                for (int i = 0; i < SplInfo.Length; i++)
                {
                    // Null slots are skipped before IsEqual is called, and IsEqual is invoked on
                    // the stored entry with plInfo as its argument, not the other way round.
                    if (SplInfo[i] != null && SplInfo[i].IsEqual(plInfo))
                    {
                        // The caller gets the result of Clone on the matching entry rather than
                        // the stored reference itself.
                        return SplInfo[i].Clone();
                    }
                }
                // Reached when every slot is null or none matches; callers read null as "no plate
                // with the same shape yet".
                return null;
            }
        }

        /// <summary>
        /// スプライスジョイント情報管理クラス
        /// </summary>
        public class SpliceJointInfo
        {
            /// <summary>
            /// フランジＰＬ種類
            /// </summary>
            public enum FlangePLKind
            {
                /// <summary>
                /// NONE drops every flange plate (slots 0–2, 5–7) and both flange bolt kinds; TOP
                /// keeps only slots 0–2 and bolt kind 0; BOTTOM keeps only slots 5–7 and bolt kind
                /// 1; BOTH keeps all. Web plates and web bolts ignore this value in every creation
                /// method.
                /// </summary>
                NONE, BOTH, TOP, BOTTOM
            }
            /// <summary> 
            /// ボルト・ナットの位置定義
            /// </summary>
            public enum BoltNutPos
            {
                /// <summary>
                /// For flange bolts, FLANGE_INSIDE makes the bolt bear on the single outer plate
                /// (slot 0 or 7), while any other value splits the bolts between the two inner
                /// plates by the sign of V. For web bolts, GIRDER_RIGHT takes slot 3 as the base
                /// and any other value takes slot 4.
                /// </summary>
                FLANGE_OUTSIDE, FLANGE_INSIDE, GIRDER_LEFT, GIRDER_RIGHT
            }
            
            /// <summary> 外フランジＰＬファミリシンボル </summary>
            public FamilySymbol FamilyFlnOutPL { get; set; }
            /// <summary> 内フランジＰＬファミリシンボル </summary>
            public FamilySymbol FamilyFlnInPL { get; set; }
            /// <summary> ウェブＰＬファミリシンボル </summary>
            public FamilySymbol FamilyWebPL { get; set; }
            /// <summary> フランジボルトファミリシンボル </summary>
            public FamilySymbol FamilyFlnBolt { get; set; }
            /// <summary> ウェブボルトファミリシンボル </summary>
            public FamilySymbol FamilyWebBolt { get; set; }

            /// <summary> 継手数 </summary>
            public int JntCount { get; set; }
            /// <summary> 上下フランジＰＬ </summary>
            public FlangePLKind FlnPlKind { get; set; }

            /// <summary>
            /// Index 0 is the outer flange plate, 1 the inner; both are summed into the flange bolt
            /// length in GetBoltLength and used as bolt-base offsets in GetFaceSplicePL. A zero
            /// thickness makes the plate creators skip that plate.
            /// </summary>
            private double[] m_dFlnPlThick = new double[2];
            /// <summary>
            /// Index 0 outer, 1 inner; the inner width is also handed to the host's
            /// GetSpliceJointPosFace, so it influences where the eight slot points are placed.
            /// </summary>
            private double[] m_dFlnPlWidth = new double[2];
            /// <summary> フランジ外ＰＬ板厚 </summary>
            public double FlnOutsidePlThick
            {
                get { return m_dFlnPlThick[0]; }
                set { m_dFlnPlThick[0] = value; }
            }
            /// <summary> フランジ内ＰＬ板厚 </summary>
            public double FlnInsidePlThick
            {
                get { return m_dFlnPlThick[1]; }
                set { m_dFlnPlThick[1] = value; }
            }
            /// <summary> フランジ外ＰＬ幅 </summary>
            public double FlnOutsidePlWidth
            {
                get { return m_dFlnPlWidth[0]; }
                set { m_dFlnPlWidth[0] = value; }
            }
            /// <summary> フランジ内ＰＬ幅 </summary>
            public double FlnInsidePlWidth
            {
                get { return m_dFlnPlWidth[1]; }
                set { m_dFlnPlWidth[1] = value; }
            }
            /// <summary> フランジＰＬ長さ(フランジ積算方向) </summary>
            public double FlnPlLength { get; set; }
            /// <summary> ウェブスプライスＰＬ板厚 </summary>
            public double WebPlThick { get; set; }
            /// <summary> ウェブＰＬ幅(断面方向) </summary>
            public double WebPlWidth { get; set; }
            /// <summary> ウェブＰＬ高(Ｚ方向) </summary>
            public double WebPlHeight { get; set; }

            /// <summary> ボルトを作成するか(0:作らない 1:分割ファミリ 2:ダイレクトシェイプ) </summary>
            public int BoltCreate { get; set; }
            /// <summary> フランジボルト径（リビジョン管理用） </summary>
            public double FlangeBoltDiameter { get; set; }
            /// <summary> ウェブボルト径（リビジョン管理用） </summary>
            public double WebBoltDiameter { get; set; }

            /// <summary>
            /// Index 0 top flange, 1 bottom flange, 2 web; the bolt methods read the entry that
            /// matches the bolt kind they are placing.
            /// </summary>
            private BoltNutPos[] m_enBoltNutPos = new BoltNutPos[3];
            /// <summary> 上フランジボルト位置 </summary>
            public BoltNutPos TopFlangeBoltNutPos
            {
                get { return m_enBoltNutPos[0]; }
                set { m_enBoltNutPos[0] = value; }
            }
            /// <summary> 下フランジボルト位置 </summary>
            public BoltNutPos BottomFlangeBoltNutPos
            {
                get { return m_enBoltNutPos[1]; }
                set { m_enBoltNutPos[1] = value; }
            }
            /// <summary> ウェブボルト位置 </summary>
            public BoltNutPos WebBoltNutPos
            {
                get { return m_enBoltNutPos[2]; }
                set { m_enBoltNutPos[2] = value; }
            }

            /// <summary>
            /// Index 0 top flange, 1 bottom flange, 2 web, each copied one by one from the
            /// constructor's three-element array.
            /// </summary>
            private double[] m_dLengthOfUpToNut = new double[3];
            /// <summary> 上フランジボルトの突出長 </summary>
            public double TopFlangeBoltLengthOfUpToNut
            {
                get { return m_dLengthOfUpToNut[0]; }
                set { m_dLengthOfUpToNut[0] = value; }
            }
            /// <summary> 下フランジボルトの突出長 </summary>
            public double BottomFlangeBoltLengthOfUpToNut
            {
                get { return m_dLengthOfUpToNut[1]; }
                set { m_dLengthOfUpToNut[1] = value; }
            }
            /// <summary> ウェブボルトの突出長 </summary>
            public double WebBoltLengthOfUpToNut
            {
                get { return m_dLengthOfUpToNut[2]; }
                set { m_dLengthOfUpToNut[2] = value; }
            }

            /// <summary>
            /// Bolt offsets in millimetres: the bolt methods convert U and V with MmToFeet and map
            /// them onto member axes according to bolt kind and nInstType (see CreateBolt).
            /// </summary>
            private List<UV> m_uvTopFlnBoltList = new List<UV>();
            /// <summary> 上フランジボルトリスト </summary>
            public List<UV> TopFlnBoltList
            {
                get { return m_uvTopFlnBoltList; }
                set { m_uvTopFlnBoltList = value; }
            }
            private List<UV> m_uvBotFlnBoltList = new List<UV>();
            /// <summary> 下フランジボルトリスト </summary>
            public List<UV> BottomFlnBoltList
            {
                get { return m_uvBotFlnBoltList; }
                set { m_uvBotFlnBoltList = value; }
            }
            /// <summary>
            /// Web bolt offsets; in the nInstType 0 branch V is added to the base point's local Y
            /// and U becomes local Z.
            /// </summary>
            private List<UV> m_uvWebBoltList = new List<UV>();
            /// <summary> ウェブボルトリスト </summary>
            public List<UV> WebBoltList
            {
                get { return m_uvWebBoltList; }
                set { m_uvWebBoltList = value; }
            }

            /// <summary> フランジＰＬマテリアル </summary>
            public Autodesk.Revit.DB.Material MaterialFlnPL { get; set; }
            /// <summary> フランジボルトマテリアル </summary>
            public Autodesk.Revit.DB.Material MaterialFlnBolt { get; set; }
            /// <summary> ウェブＰＬマテリアル </summary>
            public Autodesk.Revit.DB.Material MaterialWebPL { get; set; }
            /// <summary> ウェブボルトマテリアル </summary>
            public Autodesk.Revit.DB.Material MaterialWebBolt { get; set; }

            /// <summary> 親部材タイプ名 </summary>
            public string HostTypeName { get; set; }
            /// <summary> 親部材要素ＩＤ </summary>
            public ElementId HostElementId { get; set; }
            /// <summary> フランジ外ＰＬダイレクトシェイプのタイプ名 </summary>
            public string FlangeOuterPlateName { get; set; }
            /// <summary> フランジ内ＰＬダイレクトシェイプのタイプ名 </summary>
            public string FlangeInnerPlateName { get; set; }
            /// <summary> ウェブＰＬダイレクトシェイプのタイプ名 </summary>
            public string WebPlateName { get; set; }
            /// <summary> フランジボルトダイレクトシェイプのタイプ名 </summary>
            public string FlangeBoltName { get; set; }
            /// <summary> ウェブボルトダイレクトシェイプのタイプ名 </summary>
            public string WebBoltName { get; set; }
            /// <summary> フランジ外ＰＬダイレクトシェイプのダイレクトシェイプタイプ </summary>
            public DirectShapeType DirectShapeFlnOutPL { get; set; }
            /// <summary> フランジ内ＰＬダイレクトシェイプのダイレクトシェイプタイプ </summary>
            public DirectShapeType DirectShapeFlnInPL { get; set; }
            /// <summary> ウェブＰＬダイレクトシェイプのダイレクトシェイプタイプ </summary>
            public DirectShapeType DirectShapeWebPL { get; set; }
            /// <summary> フランジボルトダイレクトシェイプのダイレクトシェイプタイプ </summary>
            public DirectShapeType DirectShapeFlnBolt { get; set; }
            /// <summary> ウェブボルトダイレクトシェイプのダイレクトシェイプタイプ </summary>
            public DirectShapeType DirectShapeWebBolt { get; set; }
            /// <summary> フランジ外ＰＬ情報用の共有パラメータ </summary>
            public Dictionary<string, string> ShareParamFlnOutPL { get; set; }
            /// <summary> フランジ内ＰＬ情報用の共有パラメータ </summary>
            public Dictionary<string, string> ShareParamFlnInPL { get; set; }
            /// <summary> ウェブＰＬ情報用の共有パラメータ </summary>
            public Dictionary<string, string> ShareParamWebPL { get; set; }
            /// <summary> フランジボルト情報用の共有パラメータ </summary>
            public Dictionary<string, string> ShareParamFlnBolt { get; set; }
            /// <summary> ウェブボルト情報用の共有パラメータ </summary>
            public Dictionary<string, string> ShareParamWebBolt { get; set; }

            /// <summary> 出力用リスト名 </summary>
            public string ListName { get; set; }

            /// <summary>
            /// コンストラクタ
            /// </summary>
            public SpliceJointInfo(int nJntCnt, FlangePLKind enFlnPlKind, double dFlnOutsidePlThick, double dFlnInsidePlThick,
                double dFlnOutsidePlWidth, double dFlnInsidePlWidth, double dFlnPlLength, double dWebPlThick, double dWebPlWidth,
                double dWebPlHeight, BoltNutPos enTopFlnBoltNut, BoltNutPos enBottomFlnBoltNut, BoltNutPos enWebBoltNut,
                List<UV> uvTopFlnBoltList, List<UV> uvBotFlnBoltList, List<UV> uvWebBoltList, double[] dLengthOfUpToNut,
                Autodesk.Revit.DB.Material mateFlnPL, Autodesk.Revit.DB.Material mateWebPL, Autodesk.Revit.DB.Material mateFlnBolt,
                Autodesk.Revit.DB.Material mateWebBolt, string sHostTypeName, string sFlnOutPl, string sFlnInPl, string sWebPl,
                int nBoltCreate = 0, double dFlnBoltDiameter = 0, double dWebBoltDiameter = 0, string sFlnBolt = "", string sWebBolt = "")
            {
                // Stores every argument as given; the three UV lists are kept as the same List
                // objects the caller passed, so later edits by the caller show up here. The
                // optional bolt arguments default to 0 or empty, and BoltCreate 0 means the
                // DirectShape creators place no bolts.
                JntCount = nJntCnt;
                FlnPlKind = enFlnPlKind;
                FlnOutsidePlThick = dFlnOutsidePlThick;
                FlnInsidePlThick = dFlnInsidePlThick;
                FlnOutsidePlWidth = dFlnOutsidePlWidth;
                FlnInsidePlWidth = dFlnInsidePlWidth;
                FlnPlLength = dFlnPlLength;
                WebPlThick = dWebPlThick;
                WebPlWidth = dWebPlWidth;
                WebPlHeight = dWebPlHeight;
                TopFlangeBoltNutPos = enTopFlnBoltNut;
                BottomFlangeBoltNutPos = enBottomFlnBoltNut;
                WebBoltNutPos = enWebBoltNut;
                // dLengthOfUpToNut must hold at least three elements; index 0 feeds the top
                // flange, 1 the bottom flange, 2 the web.
                TopFlangeBoltLengthOfUpToNut = dLengthOfUpToNut[0];
                BottomFlangeBoltLengthOfUpToNut = dLengthOfUpToNut[1];
                WebBoltLengthOfUpToNut = dLengthOfUpToNut[2];
                TopFlnBoltList = uvTopFlnBoltList;
                BottomFlnBoltList = uvBotFlnBoltList;
                WebBoltList = uvWebBoltList;
                MaterialFlnPL = mateFlnPL;
                MaterialWebPL = mateWebPL;
                MaterialFlnBolt = mateFlnBolt;
                MaterialWebBolt = mateWebBolt;
                HostTypeName = sHostTypeName;
                FlangeOuterPlateName = sFlnOutPl;
                FlangeInnerPlateName = sFlnInPl;
                WebPlateName = sWebPl;
                // 0 skips bolts in the DirectShape creators, 1 places family bolts through
                // CreateBolt after a regenerate, and any other value places DirectShape bolts
                // (CreateDirectShapeV treats every non-zero value as DirectShape).
                BoltCreate = nBoltCreate;
                FlangeBoltDiameter = dFlnBoltDiameter;
                WebBoltDiameter = dWebBoltDiameter;
                FlangeBoltName = sFlnBolt;
                WebBoltName = sWebBolt;
            }

            /// <summary>
            /// 親部材情報設定
            /// </summary>
            public void SetFamilyInfo(FamilySymbol famFlnOutPL, FamilySymbol famFlnInPL, FamilySymbol famWebPL, FamilySymbol famFlnBolt,
                FamilySymbol famWebBolt)
            {
                // Symbols consumed by CreateSplicePlate and CreateBolt; a null plate symbol makes
                // CreateSplicePlate return null for that plate, and CreateInstanceG turns that
                // into result 1.
                FamilyFlnOutPL = famFlnOutPL;
                FamilyFlnInPL = famFlnInPL;
                FamilyWebPL = famWebPL;
                FamilyFlnBolt = famFlnBolt;
                FamilyWebBolt = famWebBolt;
            }

            /// <summary>
            /// ダイレクトシェイプ情報のセット
            /// </summary>
            public void SetDirectShapeInfo(DirectShapeType dsFlnOutPL, DirectShapeType dsFlnInPL, DirectShapeType dsWebPL, DirectShapeType dsFlnBolt,
                DirectShapeType dsWebBolt, Dictionary<string, string> dicParamFlnOutPL, Dictionary<string, string> dicParamFlnInPL,
                Dictionary<string, string> dicParamWebPL, Dictionary<string, string> dicParamFlnBolt, Dictionary<string, string> dicParamWebBolt)
            {
                // When a DirectShapeType here is non-null, CreateSplicePlateDS and
                // CreateBoltDirectShape instantiate that type with the matching parameter
                // dictionary; when it is null they build the geometry from the stored sizes
                // instead.
                DirectShapeFlnOutPL = dsFlnOutPL;
                DirectShapeFlnInPL = dsFlnInPL;
                DirectShapeWebPL = dsWebPL;
                DirectShapeFlnBolt = dsFlnBolt;
                DirectShapeWebBolt = dsWebBolt;
                ShareParamFlnOutPL = dicParamFlnOutPL;
                ShareParamFlnInPL = dicParamFlnInPL;
                ShareParamWebPL = dicParamWebPL;
                ShareParamFlnBolt = dicParamFlnBolt;
                ShareParamWebBolt = dicParamWebBolt;
            }
        }

        /// <summary> 作成区分(一体型:0 分割型:1 ダイレクトシェイプ:2) </summary>
        private CreateCode m_nFamilyType;
        /// <summary> コンポーネントケーブル名称 </summary>
        private string m_sCompText;
        /// <summary> 親部材要素Id </summary>
        private ElementId m_HostElemId;
        /// <summary> 作成位置(１桁目：始点側終点側、　２桁目：鋼桁左右側 JawsUtil参照) </summary>
        public int CreatePosition { get; set; }
        /// <summary> スプライス情報 </summary>
        public SpliceJointInfo SplJointInfo { get; set; }

        /// <summary>
        /// 作成区分
        /// </summary>
        public CreateCode FamilyType
        {
            // Holds IntegrateFamily, the enum's first member, until a Create method assigns a
            // mode; GetElementIds and GetFaceSplicePL both branch on this value, so it must be set
            // before they run.
            get { return m_nFamilyType; }
            set { m_nFamilyType = value; }
        }
        /// <summary>
        /// コンポーネントケーブル名称
        /// </summary>
        public string CompText
        {
            // Every Create method except CreateInstance copies SpliceJointInfo.HostTypeName here.
            get { return m_sCompText; }
            set { m_sCompText = value; }
        }
        /// <summary>
        /// 親部材要素Id
        /// </summary>
        public ElementId HostElementId
        {
            // Copied from SpliceJointInfo.HostElementId by the same Create methods that set
            // CompText.
            get { return m_HostElemId; }
            set { m_HostElemId = value; }
        }

        /// <summary>
        /// All eight plate wrappers start as empty SteelPlate objects, so GetElementIds can call
        /// IsInstanceNull and IsDirectShapeNull on them without null checks; this one is slot 0.
        /// </summary>
        private SteelPlate m_rvTopFlnOutsidePl = new SteelPlate();
        /// <summary> 上フランジ外スプライスＰＬ </summary>
        public SteelPlate TopFlnOutsidePl
        {
            get { return m_rvTopFlnOutsidePl; }
            set { m_rvTopFlnOutsidePl = value; }
        }
        /// <summary>
        /// Slot 1, created with the inner flange symbol or DirectShape type.
        /// </summary>
        private SteelPlate m_rvTopFlnInsideLeftPl = new SteelPlate();
        /// <summary> 上フランジ内左スプライスＰＬ </summary>
        public SteelPlate TopFlnInsideLeftPl
        {
            get { return m_rvTopFlnInsideLeftPl; }
            set { m_rvTopFlnInsideLeftPl = value; }
        }
        /// <summary>
        /// Slot 2; in GetFaceSplicePL it is chosen whenever nFlnLr is anything but 1.
        /// </summary>
        private SteelPlate m_rvTopFlnInsideRightPl = new SteelPlate();
        /// <summary> 上フランジ内右スプライスＰＬ </summary>
        public SteelPlate TopFlnInsideRightPl
        {
            get { return m_rvTopFlnInsideRightPl; }
            set { m_rvTopFlnInsideRightPl = value; }
        }
        /// <summary>
        /// Slot 7, the bottom counterpart of slot 0, using the outer flange symbol and sizes.
        /// </summary>
        private SteelPlate m_rvBottomFlnOutsidePl = new SteelPlate();
        /// <summary> 下フランジ外スプライスＰＬ </summary>
        public SteelPlate BottomFlnOutsidePl
        {
            get { return m_rvBottomFlnOutsidePl; }
            set { m_rvBottomFlnOutsidePl = value; }
        }
        /// <summary>
        /// Slot 5, chosen for bottom flange bolts when nFlnLr is 1.
        /// </summary>
        private SteelPlate m_rvBottomFlnInsideLeftPl = new SteelPlate();
        /// <summary> 下フランジ内左スプライスＰＬ </summary>
        public SteelPlate BottomFlnInsideLeftPl
        {
            get { return m_rvBottomFlnInsideLeftPl; }
            set { m_rvBottomFlnInsideLeftPl = value; }
        }
        /// <summary>
        /// Slot 6, the bottom inner plate picked for any nFlnLr other than 1.
        /// </summary>
        private SteelPlate m_rvBottomFlnInsideRightPl = new SteelPlate();
        /// <summary> 下フランジ内右スプライスＰＬ </summary>
        public SteelPlate BottomFlnInsideRightPl
        {
            get { return m_rvBottomFlnInsideRightPl; }
            set { m_rvBottomFlnInsideRightPl = value; }
        }
        /// <summary>
        /// Slot 3; web bolts with GIRDER_RIGHT take their base point and bearing face from this
        /// plate.
        /// </summary>
        private SteelPlate m_rvWebLeftPl = new SteelPlate();
        /// <summary> ウェブ左スプライスＰＬ </summary>
        public SteelPlate WebLeftPl
        {
            get { return m_rvWebLeftPl; }
            set { m_rvWebLeftPl = value; }
        }
        /// <summary>
        /// Slot 4; web bolts with any nut position other than GIRDER_RIGHT use this plate.
        /// </summary>
        private SteelPlate m_rvWebRightPl = new SteelPlate();
        /// <summary> ウェブ右スプライスＰＬ </summary>
        public SteelPlate WebRightPl
        {
            get { return m_rvWebRightPl; }
            set { m_rvWebRightPl = value; }
        }
        /// <summary>
        /// Filled only by appending in CreateBolt and CreateBoltDirectShape and never cleared by
        /// them, so running bolt creation twice on one object doubles the list; GetElementIds uses
        /// its count in the flange bolt size string.
        /// </summary>
        private List<SteelBolt> m_rvTopBoltList = new List<SteelBolt>();
        /// <summary> 上フランジボルトリスト </summary>
        public List<SteelBolt> TopBoltList
        {
            get { return m_rvTopBoltList; }
            set { m_rvTopBoltList = value; }
        }
        /// <summary>
        /// Bolt kind 1; its count is added to the top list's count when GetElementIds builds the
        /// flange bolt size.
        /// </summary>
        private List<SteelBolt> m_rvBottomBoltList = new List<SteelBolt>();
        /// <summary> 下フランジボルトリスト </summary>
        public List<SteelBolt> BottomBoltList
        {
            get { return m_rvBottomBoltList; }
            set { m_rvBottomBoltList = value; }
        }
        /// <summary>
        /// Bolt kind 2; its count alone makes up the web bolt size string.
        /// </summary>
        private List<SteelBolt> m_rvWebBoltList = new List<SteelBolt>();
        /// <summary> ウェブボルトリスト </summary>
        public List<SteelBolt> WebBoltList
        {
            get { return m_rvWebBoltList; }
            set { m_rvWebBoltList = value; }
        }

        /// <summary>
        /// 部材の子コンポーネントのＥｌｅｍｅｎｔIdを取得する
        /// </summary>
        /// <param name="dicAssemblyParam">構成要素情報</param>
        /// <param name="dicTypePrefix">接頭辞情報のタイプ名のセット</param>
        /// <param name="nParamType">コンポーネントの共有パラメータ取得のタイプ</param>
        /// <returns>部材コンポーネントのＥｌｅｍｅｎｔＩｄリスト</returns>
        public override IList<ElementId> GetElementIds(ref Dictionary<string, string> dicAssemblyParam, ref Dictionary<ElementId, string> dicTypePrefix, int nParamType = 0)
        {
            // Element ids are collected in a fixed order: plates first (by mode), then top, web
            // and bottom bolts.
            IList<ElementId> elemList = new List<ElementId>();
            // dicTypePrefix is cleared on every call so entries from an earlier call never remain;
            // dicAssemblyParam, by contrast, is only cleared in the DirectShape branch further
            // down.
            dicTypePrefix.Clear();

            // Plate elements are tagged with the NAMING_SPL prefix and DirectShape bolts with
            // NAMING_HTB, both read from the SteelSystemCommon singleton on each call.
            string strPrefixSpl = SteelSystemCommon.Instance.GetParamValue(SteelSystemCommon.ParamKey.NAMING_SPL);    // プレート用接頭辞
            string strPrefixHtb = SteelSystemCommon.Instance.GetParamValue(SteelSystemCommon.ParamKey.NAMING_HTB);    // ボルト用接頭辞
            double dBoltDiameter;
            string strMaterial;
            string strListName;
            string strParam;

            // スプライスプレートのサイズ、材質
            string strOutFlnPlSize = string.Empty;
            // These start empty so that a plate that does not exist leaves its parameter out,
            // since each is added only when its Length is above zero.
            string strOutFlnPlMat = string.Empty;
            string strInFlnPlSize = string.Empty;
            string strInFlnPlMat = string.Empty;
            string strWebPlSize = string.Empty;
            string strWebPlMat = string.Empty;

            // すべて連結型の場合
            if (FamilyType == CreateCode.IntegrateFamily)
            {
                // Integrated mode returns right away: bolts are not listed, no prefixes are
                // written and dicAssemblyParam is left as the caller passed it.
                elemList.Add(FamilyInstance.Id);
                return elemList;
            }
            // ファミリを分割して移設した場合
            else if (FamilyType == CreateCode.SplitFamily)
            {
                // Only plates whose FamilyInstance exists are listed, each with the plate prefix;
                // order is top outer, top inner left/right, web left/right, bottom inner
                // left/right, bottom outer.
                if (!TopFlnOutsidePl.IsInstanceNull())
                {
                    elemList.Add(TopFlnOutsidePl.FamilyInstance.Id);
                    dicTypePrefix[TopFlnOutsidePl.FamilyInstance.Id] = strPrefixSpl;
                }
                if (!TopFlnInsideLeftPl.IsInstanceNull())
                {
                    elemList.Add(TopFlnInsideLeftPl.FamilyInstance.Id);
                    dicTypePrefix[TopFlnInsideLeftPl.FamilyInstance.Id] = strPrefixSpl;
                }
                if (!TopFlnInsideRightPl.IsInstanceNull())
                {
                    elemList.Add(TopFlnInsideRightPl.FamilyInstance.Id);
                    dicTypePrefix[TopFlnInsideRightPl.FamilyInstance.Id] = strPrefixSpl;
                }
                if (!WebLeftPl.IsInstanceNull())
                {
                    elemList.Add(WebLeftPl.FamilyInstance.Id);
                    dicTypePrefix[WebLeftPl.FamilyInstance.Id] = strPrefixSpl;
                }
                if (!WebRightPl.IsInstanceNull())
                {
                    elemList.Add(WebRightPl.FamilyInstance.Id);
                    dicTypePrefix[WebRightPl.FamilyInstance.Id] = strPrefixSpl;
                }
                if (!BottomFlnInsideLeftPl.IsInstanceNull())
                {
                    elemList.Add(BottomFlnInsideLeftPl.FamilyInstance.Id);
                    dicTypePrefix[BottomFlnInsideLeftPl.FamilyInstance.Id] = strPrefixSpl;
                }
                if (!BottomFlnInsideRightPl.IsInstanceNull())
                {
                    elemList.Add(BottomFlnInsideRightPl.FamilyInstance.Id);
                    dicTypePrefix[BottomFlnInsideRightPl.FamilyInstance.Id] = strPrefixSpl;
                }
                if (!BottomFlnOutsidePl.IsInstanceNull())
                {
                    elemList.Add(BottomFlnOutsidePl.FamilyInstance.Id);
                    dicTypePrefix[BottomFlnOutsidePl.FamilyInstance.Id] = strPrefixSpl;
                }
            }
            // ダイレクトシェイプの場合
            else if (FamilyType == CreateCode.DirectShape)
            {
                // スプライスプレート
                if (!TopFlnOutsidePl.IsDirectShapeNull())
                {
                    // DirectShape plates are listed by their DirectShapeInstance id and also
                    // report their size and material for the shared parameters.
                    elemList.Add(TopFlnOutsidePl.DirectShapeInstance.Id);
                    dicTypePrefix[TopFlnOutsidePl.DirectShapeInstance.Id] = strPrefixSpl;

                    // The first out value is the size and the third is the material; the second
                    // and fourth are thrown away into scratch variables.
                    TopFlnOutsidePl.GetModelPropParamValue(out strOutFlnPlSize, out strMaterial, out strOutFlnPlMat, out dBoltDiameter);
                }
                if (!TopFlnInsideLeftPl.IsDirectShapeNull())
                {
                    elemList.Add(TopFlnInsideLeftPl.DirectShapeInstance.Id);
                    dicTypePrefix[TopFlnInsideLeftPl.DirectShapeInstance.Id] = strPrefixSpl;

                    // Inner size and material are shared by slots 1, 2, 5 and 6, so each later
                    // existing plate overwrites them; when all four exist, the bottom inner right
                    // plate's values end up in the parameters.
                    TopFlnInsideLeftPl.GetModelPropParamValue(out strInFlnPlSize, out strMaterial, out strInFlnPlMat, out dBoltDiameter);
                }
                if (!TopFlnInsideRightPl.IsDirectShapeNull())
                {
                    elemList.Add(TopFlnInsideRightPl.DirectShapeInstance.Id);
                    dicTypePrefix[TopFlnInsideRightPl.DirectShapeInstance.Id] = strPrefixSpl;

                    TopFlnInsideRightPl.GetModelPropParamValue(out strInFlnPlSize, out strMaterial, out strInFlnPlMat, out dBoltDiameter);
                }
                if (!WebLeftPl.IsDirectShapeNull())
                {
                    elemList.Add(WebLeftPl.DirectShapeInstance.Id);
                    dicTypePrefix[WebLeftPl.DirectShapeInstance.Id] = strPrefixSpl;

                    // The web left and right plates share one size and material pair, so the right
                    // plate's values win when both exist.
                    WebLeftPl.GetModelPropParamValue(out strWebPlSize, out strMaterial, out strWebPlMat, out dBoltDiameter);
                }
                if (!WebRightPl.IsDirectShapeNull())
                {
                    elemList.Add(WebRightPl.DirectShapeInstance.Id);
                    dicTypePrefix[WebRightPl.DirectShapeInstance.Id] = strPrefixSpl;

                    WebRightPl.GetModelPropParamValue(out strWebPlSize, out strMaterial, out strWebPlMat, out dBoltDiameter);
                }
                if (!BottomFlnInsideLeftPl.IsDirectShapeNull())
                {
                    elemList.Add(BottomFlnInsideLeftPl.DirectShapeInstance.Id);
                    dicTypePrefix[BottomFlnInsideLeftPl.DirectShapeInstance.Id] = strPrefixSpl;

                    BottomFlnInsideLeftPl.GetModelPropParamValue(out strInFlnPlSize, out strMaterial, out strInFlnPlMat, out dBoltDiameter);
                }
                if (!BottomFlnInsideRightPl.IsDirectShapeNull())
                {
                    elemList.Add(BottomFlnInsideRightPl.DirectShapeInstance.Id);
                    dicTypePrefix[BottomFlnInsideRightPl.DirectShapeInstance.Id] = strPrefixSpl;

                    BottomFlnInsideRightPl.GetModelPropParamValue(out strInFlnPlSize, out strMaterial, out strInFlnPlMat, out dBoltDiameter);
                }
                if (!BottomFlnOutsidePl.IsDirectShapeNull())
                {
                    elemList.Add(BottomFlnOutsidePl.DirectShapeInstance.Id);
                    dicTypePrefix[BottomFlnOutsidePl.DirectShapeInstance.Id] = strPrefixSpl;

                    // Overwrites the top outer plate's values, so with both outer plates present
                    // the bottom one determines the outer size and material.
                    BottomFlnOutsidePl.GetModelPropParamValue(out strOutFlnPlSize, out strMaterial, out strOutFlnPlMat, out dBoltDiameter);
                }
            }

            // ボルトの径、マテリアルを取得
            double dMaxFlanBoltDia = 0;
            // Diameters start at 0, so if no DirectShape bolt reports values the size string reads
            // like "24-M0".
            double dMaxWebBoltDia = 0;
            string strMatFlnBol = string.Empty;
            string strFlnNutMat = string.Empty;
            string strMatWebBol = string.Empty;
            string strWebNutMat = string.Empty;

            // ボルト
            foreach (SteelBolt bolt in TopBoltList)
            {
                // Null list entries are skipped; a bolt holding both a family instance and a
                // DirectShape contributes both ids.
                if (bolt != null)
                {
                    if (!bolt.IsInstanceNull())
                    {
                        // Family-instance bolts are listed without a prefix entry; only
                        // DirectShape bolts get the bolt prefix.
                        elemList.Add(bolt.FamilyInstance.Id);
                    }
                    if (!bolt.IsDirectShapeNull())
                    {
                        elemList.Add(bolt.DirectShapeInstance.Id);
                        dicTypePrefix[bolt.DirectShapeInstance.Id] = strPrefixHtb;
                        // 上フランジ・下フランジのボルト
                        if (string.IsNullOrEmpty(strMatFlnBol))
                        {
                            // Only the first DirectShape bolt that returns a non-empty material
                            // supplies the flange bolt material, nut material and diameter (third
                            // out value); the top list is read before the bottom, so a top bolt's
                            // values take precedence.
                            bolt.GetModelPropParamValue(out strMatFlnBol, out strFlnNutMat, out dMaxFlanBoltDia, out dBoltDiameter);
                        }
                    }
                }
            }
            // Web bolts fill a separate set of material, nut and diameter variables, independent
            // of the flange bolts.
            foreach (SteelBolt bolt in WebBoltList)
            {
                if (bolt != null)
                {
                    if (!bolt.IsInstanceNull())
                    {
                        elemList.Add(bolt.FamilyInstance.Id);
                    }
                    if (!bolt.IsDirectShapeNull())
                    {
                        elemList.Add(bolt.DirectShapeInstance.Id);
                        dicTypePrefix[bolt.DirectShapeInstance.Id] = strPrefixHtb;
                        // ウェブ部のボルト
                        if (string.IsNullOrEmpty(strMatWebBol))
                        {
                            // Same first-non-empty rule as the flange bolts, applied to the web
                            // list alone.
                            bolt.GetModelPropParamValue(out strMatWebBol, out strWebNutMat, out dMaxWebBoltDia, out dBoltDiameter);
                        }
                    }
                }
            }
            // Shares the flange variables with the top list; the empty-material guard means a
            // bottom bolt supplies values only when no top bolt did.
            foreach (SteelBolt bolt in BottomBoltList)
            {
                if (bolt != null)
                {
                    if (!bolt.IsInstanceNull())
                    {
                        elemList.Add(bolt.FamilyInstance.Id);
                    }
                    if (!bolt.IsDirectShapeNull())
                    {
                        elemList.Add(bolt.DirectShapeInstance.Id);
                        dicTypePrefix[bolt.DirectShapeInstance.Id] = strPrefixHtb;
                        // 上フランジ・下フランジのボルト
                        if (string.IsNullOrEmpty(strMatFlnBol))
                        {
                            bolt.GetModelPropParamValue(out strMatFlnBol, out strFlnNutMat, out dMaxFlanBoltDia, out dBoltDiameter);
                        }
                    }
                }
            }


            // 長さと重量を計算するためのパラメータ設定
            if (FamilyType == CreateCode.DirectShape)
            {
                // Rebuilds the parameter dictionary from scratch; each key is added at most once
                // below, so Add never meets a duplicate after this Clear.
                dicAssemblyParam.Clear();
                // Any other nParamType leaves dicAssemblyParam empty after the Clear.
                if (nParamType == 0)
                {
                    strListName = SplJointInfo.ListName;
                    strParam = RvCommon.RvSharedParameter.ParameterKey.ListName.ToString();          // 鋼材名称
                    // Parameter keys are the enum member names from ToString; the IsNullOrEmpty
                    // test on the key guards each Add together with the value check.
                    if (strListName.Length > 0 && !string.IsNullOrEmpty(strParam))
                    {
                        dicAssemblyParam.Add(strParam, strListName);
                    }
                    strParam = RvCommon.RvSharedParameter.ParameterKey.SplicePlateOutFlangeSize.ToString(); // スプライスプレート（フランジ外）サイズ
                    if (strOutFlnPlSize.Length > 0 && !string.IsNullOrEmpty(strParam))
                    {
                        dicAssemblyParam.Add(strParam, strOutFlnPlSize);
                    }
                    strParam = RvCommon.RvSharedParameter.ParameterKey.SplicePlateOutFlangeMaterial.ToString(); // スプライスプレート（フランジ外）材質
                    if (strOutFlnPlMat.Length > 0 && !string.IsNullOrEmpty(strParam))
                    {
                        dicAssemblyParam.Add(strParam, strOutFlnPlMat);
                    }
                    strParam = RvCommon.RvSharedParameter.ParameterKey.SplicePlateInFlangeSize.ToString(); // スプライスプレート（フランジ内）サイズ
                    if (strInFlnPlSize.Length > 0 && !string.IsNullOrEmpty(strParam))
                    {
                        dicAssemblyParam.Add(strParam, strInFlnPlSize);
                    }
                    strParam = RvCommon.RvSharedParameter.ParameterKey.SplicePlateInFlangeMaterial.ToString(); // スプライスプレート（フランジ内）材質
                    if (strInFlnPlMat.Length > 0 && !string.IsNullOrEmpty(strParam))
                    {
                        dicAssemblyParam.Add(strParam, strInFlnPlMat);
                    }
                    strParam = RvCommon.RvSharedParameter.ParameterKey.SplicePlateWebSize.ToString();     // スプライスプレート（ウエブ）サイズ
                    if (strWebPlSize.Length > 0 && !string.IsNullOrEmpty(strParam))
                    {
                        dicAssemblyParam.Add(strParam, strWebPlSize);
                    }
                    strParam = RvCommon.RvSharedParameter.ParameterKey.SplicePlateWebMaterial.ToString(); // スプライスプレート（ウエブ）材質
                    if (strWebPlMat.Length > 0 && !string.IsNullOrEmpty(strParam))
                    {
                        dicAssemblyParam.Add(strParam, strWebPlMat);
                    }
                    strParam = RvCommon.RvSharedParameter.ParameterKey.SplicePlateFlangeBoltSize.ToString(); // スプライスプレート（フランジ部ボルト径）
                    // Count covers every entry in the top and bottom lists, not only DirectShape
                    // bolts; for example 12 top and 12 bottom bolts with diameter 20 give
                    // "24-M20".
                    string strBoltSize = string.Format("{0}-M{1}", TopBoltList.Count + BottomBoltList.Count, dMaxFlanBoltDia);
                    // The size is written only when at least one flange bolt exists, so a zero
                    // count leaves the parameter out.
                    if ((TopBoltList.Count + BottomBoltList.Count) > 0 && !string.IsNullOrEmpty(strParam))
                    {
                        dicAssemblyParam.Add(strParam, strBoltSize);
                    }
                    strParam = RvCommon.RvSharedParameter.ParameterKey.SplicePlateFlangeBoltMaterial.ToString();    // スプライスプレート（フランジ部ボルト材質）
                    if (!string.IsNullOrEmpty(strMatFlnBol))
                    {
                        // The grade is the text before the first hyphen, followed by a space and
                        // the nut material; e.g. "GR-1" with nut "N2" yields "GR N2". A string
                        // with no hyphen, or one starting with a hyphen, writes no material.
                        int nCharaIdx = strMatFlnBol.IndexOf("-");
                        if (!string.IsNullOrEmpty(strParam) && nCharaIdx > 0)
                        {
                            string strGrade = strMatFlnBol.Substring(0, nCharaIdx);
                            string strBoltMaterial = string.Format("{0} {1}", strGrade, strFlnNutMat);
                            dicAssemblyParam.Add(strParam, strBoltMaterial);
                        }
                    }
                    strParam = RvCommon.RvSharedParameter.ParameterKey.SplicePlateWebBoltSize.ToString(); // スプライスプレート（ウェブ部ボルト径）
                    // Same "count-Mdiameter" pattern using only the web list and the web bolt
                    // diameter.
                    strBoltSize = string.Format("{0}-M{1}", WebBoltList.Count, dMaxWebBoltDia);
                    if (WebBoltList.Count > 0 && !string.IsNullOrEmpty(strParam))
                    {
                        dicAssemblyParam.Add(strParam, strBoltSize);
                    }
                    strParam = RvCommon.RvSharedParameter.ParameterKey.SplicePlateWebBoltMaterial.ToString();    // スプライスプレート（ウェブ部ボルト材質)
                    if (!string.IsNullOrEmpty(strMatWebBol))
                    {
                        // Same grade extraction as the flange bolts, built from the web bolt and
                        // web nut materials.
                        int nCharaIdx = strMatWebBol.IndexOf("-");
                        if (!string.IsNullOrEmpty(strParam) && nCharaIdx > 0)
                        {
                            string strGrade = strMatWebBol.Substring(0, nCharaIdx);
                            string strBoltMaterial = string.Format("{0} {1}", strGrade, strWebNutMat);
                            dicAssemblyParam.Add(strParam, strBoltMaterial);
                        }
                    }
                }
            }

            // In SplitFamily mode dicAssemblyParam is returned untouched, since only DirectShape
            // mode clears or fills it.
            return elemList;
        }

        /// <summary>
        /// スプライスジョイント生成（鋼桁)
        /// </summary>
        /// <returns>0:正常終了 1:スプライスプレートエラー</returns>
        public int CreateInstanceG(Document rvtDoc, SteelGirder steelGirder, int nSeFlg, XYZ jointPos, SpliceJointInfo spliceJnt)
        {
            // Stays 0 unless some plate creation returns null.
            int nRes = 0;

            // Sets the mode first because GetFaceSplicePL, called later through CreateBolt, reads
            // FamilyType to decide which plate geometry to search for bolt faces.
            FamilyType = CreateCode.SplitFamily;
            CompText = spliceJnt.HostTypeName;
            HostElementId = spliceJnt.HostElementId;

            // nSeFlg is both stored and passed to the girder's position query.
            CreatePosition = nSeFlg;
            Transform girdMat = steelGirder.GetTransform();

            bool bStartMat, bStartFlg;
            double dHaunchVar, dBaseHeight;
            // Only the returned haunch position is passed on; the out values are not used further
            // in this method.
            int nHaunchPos = steelGirder.GetHaunchPos(out dHaunchVar, out dBaseHeight, out bStartMat, out bStartFlg);

            SplJointInfo = spliceJnt;
            // Eight slots filled by the girder; a slot left null means the girder provided no
            // position for that plate, and the loop below skips it.
            XYZ[] pntSplPos = new XYZ[8];
            Face[] faceSplPos = new Face[8];
            Transform[] mat = new Transform[8];
            double[] dBoltBaseT = new double[3];
            // 正確な位置と上面フェイスを取得する
            steelGirder.GetSpliceJointPosFace(girdMat, nHaunchPos, jointPos, spliceJnt.JntCount, nSeFlg, spliceJnt.FlnInsidePlWidth,
                 ref pntSplPos, ref faceSplPos, ref mat, ref dBoltBaseT);
            // Converts the per-kind base thicknesses from feet to millimetres so GetBoltLength can
            // add them to plate thicknesses stored in millimetres; e.g. 0.05 ft becomes 15.24 mm.
            double[] dInstT = new double[3];
            dInstT[0] = FeetToMm(dBoltBaseT[0]);
            dInstT[1] = FeetToMm(dBoltBaseT[1]);
            dInstT[2] = FeetToMm(dBoltBaseT[2]);

            // スプライスプレート作成
            for (int i = 0; i < 8; i++)
            {
                // A slot needs both a point and a bearing face, because family placement in
                // CreateSplicePlate is face-based.
                if (pntSplPos[i] != null && faceSplPos[i] != null)
                {
                    XYZ vec;
                    // Web slots 3 and 4 take the girder's BasisX as the reference direction; every
                    // flange slot takes BasisY.
                    if (i == 3 || i == 4)
                        vec = girdMat.BasisX;
                    else
                        vec = girdMat.BasisY;
                    // The returned instance is null when the plate is excluded by FlnPlKind, has
                    // zero thickness, lacks a symbol, or its creation produced no instance.
                    var spliceInst = CreateSplicePlate(rvtDoc, i, vec, faceSplPos, pntSplPos, spliceJnt);
                    if (spliceInst == null)
                    {
                        // Any null sets result 1, and nothing later resets it, so a web plate
                        // recovered by the retry below still leaves 1.
                        nRes = 1;
                    }
                    // Ｙ軸角度を立てる
                    if (i == 3 || i == 4)
                    {
                        // For the web slots only, a failed placement is retried with a zero
                        // reference vector and the new instance is then turned about the girder's
                        // BasisY by RotateSplicePlate's default of -π/2 unless its face X already
                        // lines up with the girder X.
                        if (spliceInst == null)
                        {
                            spliceInst = CreateSplicePlate(rvtDoc, i, XYZ.Zero, faceSplPos, pntSplPos, spliceJnt);
                            if (spliceInst != null)
                            {
                                RotateSplicePlate(rvtDoc, girdMat, spliceInst, faceSplPos[i], mat[i], pntSplPos[i], girdMat.BasisY);
                            }
                        }
                    }
                }
            }
            // Regenerates before bolt placement so GetFaceSplicePL can read the geometry of the
            // plates just created when it looks for bearing faces.
            rvtDoc.Regenerate();

            // スプライスボルト
            CreateBolt(rvtDoc, 1, dInstT, girdMat, jointPos, pntSplPos, faceSplPos, spliceJnt);

            // 0 when every present slot produced an instance, otherwise 1.
            return nRes;
        }

        /// <summary>
        /// スプライスジョイント生成（鋼柱)
        /// </summary>
        /// <param name="rvtDoc">ドキュメント</param>
        /// <returns>常にtrue</returns>
        public bool CreateInstanceC(Document rvtDoc, SteelColm steelColm, int nSeFlg, XYZ jointPos, SpliceJointInfo spliceJnt)
        {
            // Same set-up as the girder version, but the column supplies positions without a
            // haunch position or joint count.
            FamilyType = CreateCode.SplitFamily;
            CompText = spliceJnt.HostTypeName;
            HostElementId = spliceJnt.HostElementId;

            CreatePosition = nSeFlg;
            // The column transform drives every plate and bolt direction below.
            Transform coltMat = steelColm.GetTransform();

            SplJointInfo = spliceJnt;
            // Eight-slot arrays, filled by the column the same way the girder fills them.
            XYZ[] pntSplPos = new XYZ[8];
            Face[] faceSplPos = new Face[8];
            Transform[] mat = new Transform[8];
            double[] dBoltBaseT = new double[3];
            // 正確な位置と上面フェイスを取得する
            steelColm.GetSpliceJointPosFace(coltMat, jointPos, nSeFlg, spliceJnt.FlnInsidePlWidth,
                 ref pntSplPos, ref faceSplPos, ref mat, ref dBoltBaseT);
            // Base thicknesses converted from feet to millimetres for GetBoltLength, as in the
            // girder path.
            double[] dInstT = new double[3];
            dInstT[0] = FeetToMm(dBoltBaseT[0]);
            dInstT[1] = FeetToMm(dBoltBaseT[1]);
            dInstT[2] = FeetToMm(dBoltBaseT[2]);

            // スプライスプレート作成
            for (int i = 0; i < 8; i++)
            {
                // Slots lacking either a point or a face are skipped.
                if (pntSplPos[i] != null && faceSplPos[i] != null)
                {
                    XYZ vec;

                    // Web slots pass a zero reference vector and flange slots the column's BasisX;
                    // there is no rotate-and-retry step here.
                    if (i == 3 || i == 4)
                        vec = XYZ.Zero;
                    else
                        vec = coltMat.BasisX;

                    // The returned instance is not checked, so the method reports success
                    // regardless of how many plates were created.
                    CreateSplicePlate(rvtDoc, i, vec, faceSplPos, pntSplPos, spliceJnt);
                }
            }
            // Regenerate before bolts so face lookups see the new plate geometry.
            rvtDoc.Regenerate();

            // スプライスボルト
            CreateBolt(rvtDoc, 0, dInstT, coltMat, jointPos, pntSplPos, faceSplPos, spliceJnt);

            // Always true, whatever the plate and bolt results.
            return true;
        }

        /// <summary>
        /// スプライスプレート作成時に向きが合っていない場合の処理
        /// </summary>
        /// <param name="rvtDoc">ドキュメント</param>
        /// <param name="girderMat">元部材の変換</param>
        /// <param name="splFamInst">スプライスプレートのファミリインスタンス</param>
        /// <param name="splFace">スプライスプレートの支圧フェイス</param>
        /// <param name="splFaceMat">支圧フェイスの座標系</param>
        /// <param name="splPos">スプライスプレートの配置点</param>
        /// <param name="rotAxis">回転する軸</param>
        /// <param name="rotRadian">回転するラジアン（デフォルトのウェブプレート用）</param>
        public void RotateSplicePlate(Document rvtDoc, Transform girderMat, FamilyInstance splFamInst, Face splFace, Transform splFaceMat,
            XYZ splPos, XYZ rotAxis, double rotRadian = -System.Math.PI / 2)
        {
            // Only planar faces have an XVector to compare against; any other face leaves the
            // plate as it is.
            PlanarFace pFace = splFace as PlanarFace;
            if (pFace == null) return;

            // The member's X axis is the target direction for the plate face's X vector.
            XYZ vecGX = girderMat.BasisX;
            XYZ vecX = pFace.XVector;
            if (splFaceMat != null)
            {
                // When a face transform is supplied, the face's XVector is mapped through it first
                // so both vectors are compared in one frame.
                vecX = splFaceMat.OfVector(pFace.XVector);
            }

            // For unit vectors the dot product is the cosine of the angle between them, so a value
            // of ±1 means they are parallel or opposite.
            double angle = vecGX.DotProduct(vecX);

            // すでにXVectorが合っている場合は終了
            if (CompareDouble(1, Math.Abs(angle)) == 0) return;

            // The rotation axis runs from splPos to a second point 100 along rotAxis;
            // Line.CreateBound needs two distinct points, so rotAxis must not be zero.
            XYZ rotP1 = RvGeomFuncs.GetMovePoint(splPos, rotAxis, 100);
            Line rotAxisLine = Line.CreateBound(splPos, rotP1);

            // With the default -π/2 the plate turns -90° about that axis; e.g. a face X equal to
            // the member's BasisZ gives a dot of 0, so the plate is rotated.
            ElementTransformUtils.RotateElement(rvtDoc, splFamInst.Id, rotAxisLine, rotRadian);

            // Regenerates so the rotated geometry is current before any later face queries.
            rvtDoc.Regenerate();
        }

        /// <summary>
        /// スプライスプレート生成
        /// </summary>
        /// <returns>スプライスプレートのファミリインスタンス</returns>
        public FamilyInstance CreateSplicePlate(Document rvtDoc, int nSpl, XYZ plVec, Face[] splFaceList, XYZ[] splPosList,
            SpliceJointInfo spliceJnt)
        {
            // Stays null for any skipped plate, and the caller reads null as a failed plate.
            FamilyInstance rvFamInst = null;
            double[] dPlOutSize = new double[3];

            // Decides from FlnPlKind whether this flange slot should exist at all; the web branch
            // never reads it.
            bool bExist = true;
            // なしの場合はすべてスキップ
            if (spliceJnt.FlnPlKind == SpliceJointInfo.FlangePLKind.NONE)
            {
                // NONE excludes all flange slots.
                bExist = false;
            }
            else
            {
                // 上フランジの場合はスキップ
                if (nSpl == 0 || nSpl == 1 || nSpl == 2)
                {
                    // BOTTOM excludes the top flange slots 0–2.
                    if (spliceJnt.FlnPlKind == SpliceJointInfo.FlangePLKind.BOTTOM)
                        bExist = false;
                }
                // 下フランジの場合はスキップ
                if (nSpl == 5 || nSpl == 6 || nSpl == 7)
                {
                    // TOP excludes the bottom flange slots 5–7.
                    if (spliceJnt.FlnPlKind == SpliceJointInfo.FlangePLKind.TOP)
                        bExist = false;
                }
            }
            // フランジＰＬの場合
            if (nSpl == 0 || nSpl == 7) // 外側
            {
                // Only the thickness in dPlOutSize[0] is checked; width and length are gathered
                // but not passed to the family placement.
                dPlOutSize[0] = spliceJnt.FlnOutsidePlThick;   // 外側スプライス板厚
                dPlOutSize[1] = spliceJnt.FlnOutsidePlWidth;   // 外側スプライス板幅
                dPlOutSize[2] = spliceJnt.FlnPlLength;          // スプライス板高さ

                // Zero thickness, a missing outer symbol, or exclusion by FlnPlKind ends the
                // method with null.
                if (IsZero(dPlOutSize[0]) || spliceJnt.FamilyFlnOutPL == null || !bExist) return rvFamInst;
                if (nSpl == 0)
                {
                    // Places the outer plate symbol on the slot's face at the slot's point with
                    // plVec as reference direction, then reads back the wrapper's instance.
                    TopFlnOutsidePl.CreateInstance(rvtDoc, splFaceList[nSpl], splPosList[nSpl], plVec, spliceJnt.FamilyFlnOutPL, SteelDefine.FamilyKind.SplicePlate1, 
                        spliceJnt.MaterialFlnPL);
                    rvFamInst = TopFlnOutsidePl.FamilyInstance;
                }
                else
                {
                    BottomFlnOutsidePl.CreateInstance(rvtDoc, splFaceList[nSpl], splPosList[nSpl], plVec, spliceJnt.FamilyFlnOutPL, SteelDefine.FamilyKind.SplicePlate1, 
                        spliceJnt.MaterialFlnPL);
                    rvFamInst = BottomFlnOutsidePl.FamilyInstance;
                }
            }
            else if (nSpl == 1 || nSpl == 2 || nSpl == 5 || nSpl == 6)  // 内側
            {
                // Inner slots 1, 2, 5 and 6 all share one set of inner thickness and width values.
                dPlOutSize[0] = spliceJnt.FlnInsidePlThick;    // 内側スプライス板厚
                dPlOutSize[1] = spliceJnt.FlnInsidePlWidth;    // 内側スプライス板幅
                dPlOutSize[2] = spliceJnt.FlnPlLength;          // スプライス板高さ

                // Same skip rule as the outer plates, checked against the inner symbol.
                if (IsZero(dPlOutSize[0]) || spliceJnt.FamilyFlnInPL == null || !bExist) return rvFamInst;
                if (nSpl == 1)
                {
                    TopFlnInsideLeftPl.CreateInstance(rvtDoc, splFaceList[nSpl], splPosList[nSpl], plVec, spliceJnt.FamilyFlnInPL, SteelDefine.FamilyKind.SplicePlate1, 
                        spliceJnt.MaterialFlnPL);
                    rvFamInst = TopFlnInsideLeftPl.FamilyInstance;
                }
                else if (nSpl == 2)
                {
                    TopFlnInsideRightPl.CreateInstance(rvtDoc, splFaceList[nSpl], splPosList[nSpl], plVec, spliceJnt.FamilyFlnInPL, SteelDefine.FamilyKind.SplicePlate1, 
                        spliceJnt.MaterialFlnPL);
                    rvFamInst = TopFlnInsideRightPl.FamilyInstance;
                }
                else if (nSpl == 5)
                {
                    BottomFlnInsideLeftPl.CreateInstance(rvtDoc, splFaceList[nSpl], splPosList[nSpl], plVec, spliceJnt.FamilyFlnInPL, SteelDefine.FamilyKind.SplicePlate1, 
                        spliceJnt.MaterialFlnPL);
                    rvFamInst = BottomFlnInsideLeftPl.FamilyInstance;
                }
                else
                {
                    BottomFlnInsideRightPl.CreateInstance(rvtDoc, splFaceList[nSpl], splPosList[nSpl], plVec, spliceJnt.FamilyFlnInPL, SteelDefine.FamilyKind.SplicePlate1, 
                        spliceJnt.MaterialFlnPL);
                    rvFamInst = BottomFlnInsideRightPl.FamilyInstance;
                }
            }
            else   // ウェブＰＬ
            {
                // Web slots 3 and 4 use the web thickness, width and height.
                dPlOutSize[0] = spliceJnt.WebPlThick;    // ウェブスプライス板厚
                dPlOutSize[1] = spliceJnt.WebPlWidth;    // ウェブスプライス板幅
                dPlOutSize[2] = spliceJnt.WebPlHeight;   // ウェブスプライス板高さ

                // The web plate is created even when FlnPlKind is NONE, since only thickness and
                // the web symbol are checked.
                if (IsZero(dPlOutSize[0]) || spliceJnt.FamilyWebPL == null) return rvFamInst;
                if (nSpl == 3)
                {
                    WebLeftPl.CreateInstance(rvtDoc, splFaceList[nSpl], splPosList[nSpl], plVec, spliceJnt.FamilyWebPL, SteelDefine.FamilyKind.SplicePlate1, 
                        spliceJnt.MaterialWebPL);
                    rvFamInst = WebLeftPl.FamilyInstance;
                }
                else
                {
                    WebRightPl.CreateInstance(rvtDoc, splFaceList[nSpl], splPosList[nSpl], plVec, spliceJnt.FamilyWebPL, SteelDefine.FamilyKind.SplicePlate1,
                        spliceJnt.MaterialWebPL);
                    rvFamInst = WebRightPl.FamilyInstance;
                }
            }
            // The instance read back from the wrapper, which can still be null if the wrapper's
            // CreateInstance placed nothing.
            return rvFamInst;
        }

        /// <summary>
        /// ボルト生成
        /// </summary>
        public int CreateBolt(Document rvtDoc, int nInstType, double[] dInstT,
            Transform InstMat, XYZ jointPos, XYZ[] splPosList, Face[] splFaceList, SpliceJointInfo spliceJnt)
        {
            // Copies the member's rotation but moves the origin to the joint position, so bolt UV
            // offsets are measured from the joint.
            Transform newMat = new Transform(InstMat);
            newMat.Origin = jointPos;
            double[] dLength = new double[3];
            // Fills dLength with total grip per kind; e.g. outer 12, inner 12 and base 16 mm give
            // 40 for a flange, and web 9 with base 10 gives 28.
            GetBoltLength(ref dLength, dInstT, spliceJnt);

            // Kind 0 is the top flange, 1 the bottom flange, 2 the web.
            for (int kind = 0; kind < 3; kind++)
            {
                // ボルトの判定
                bool bExist = true;
                if (kind == 0)
                {
                    // Top flange bolts are skipped for BOTTOM and NONE.
                    if (spliceJnt.FlnPlKind == SpliceJointInfo.FlangePLKind.BOTTOM || spliceJnt.FlnPlKind == SpliceJointInfo.FlangePLKind.NONE)
                        bExist = false;
                }
                if (kind == 1)
                {
                    // Bottom flange bolts are skipped for TOP and NONE; web bolts (kind 2) are
                    // never skipped here.
                    if (spliceJnt.FlnPlKind == SpliceJointInfo.FlangePLKind.TOP || spliceJnt.FlnPlKind == SpliceJointInfo.FlangePLKind.NONE)
                        bExist = false;
                }
                if (!bExist) continue;

                SpliceJointInfo.BoltNutPos enNutPos;
                FamilySymbol boltSymbol = null;
                List<UV> pntList = null;

                if (kind == 0 || kind == 1)
                {
                    // Both flange kinds share the flange bolt symbol and differ only in point list
                    // and nut position.
                    boltSymbol = spliceJnt.FamilyFlnBolt;
                    if (kind == 0)
                    {
                        pntList = spliceJnt.TopFlnBoltList;
                        enNutPos = spliceJnt.TopFlangeBoltNutPos;
                    }
                    else
                    {
                        pntList = spliceJnt.BottomFlnBoltList;
                        enNutPos = spliceJnt.BottomFlangeBoltNutPos;
                    }
                }
                else
                {
                    boltSymbol = spliceJnt.FamilyWebBolt;
                    pntList = spliceJnt.WebBoltList;
                    enNutPos = spliceJnt.WebBoltNutPos;
                }

                // スプライスプレートのFace
                XYZ pntBase = null;
                XYZ vec = null;
                Face[] faceArr = new Face[2];

                // Web bolts and flange bolts whose nut sits at FLANGE_INSIDE bear on one plate, so
                // both face slots hold the same face.
                if (kind == 2 || (kind < 2 && enNutPos == SteelSpliceJoint.SpliceJointInfo.BoltNutPos.FLANGE_INSIDE))
                {
                    // nFlnLr 0 is passed because that lookup does not choose between left and
                    // right plates.
                    faceArr[0] = GetFaceSplicePL(kind, 0, nInstType, InstMat, enNutPos, splPosList, splFaceList, spliceJnt, ref pntBase, ref vec);
                    faceArr[1] = faceArr[0];
                }
                else
                {
                    // Left plate (1) then right plate (2); the second call overwrites pntBase and
                    // vec, so the base point used below comes from the right-hand inner plate.
                    faceArr[0] = GetFaceSplicePL(kind, 1, nInstType, InstMat, enNutPos, splPosList, splFaceList, spliceJnt, ref pntBase, ref vec);
                    faceArr[1] = GetFaceSplicePL(kind, 2, nInstType, InstMat, enNutPos, splPosList, splFaceList, spliceJnt, ref pntBase, ref vec);
                }

                // The base point in joint-frame coordinates; only its Y (or Z) is used to place
                // the bolts, while the other axes come from the UV offsets.
                XYZ localBase = newMat.Inverse.OfPoint(pntBase);

                // Grip length for this kind, passed to each bolt's CreateInstance.
                double boltT = dLength[kind];

                // ボルトの穴を作る
                foreach (UV pnt in pntList)
                {
                    // faceIdx picks which of the two faces a flange bolt bears on; for web bolts
                    // it stays 0.
                    int faceIdx = 0;
                    XYZ pnt_2 = null;
                    if (kind == 2)
                    {
                        // Web bolts are skipped one by one when no bearing face was found.
                        if (faceArr[faceIdx] == null) continue;

                        if (nInstType == 0) // 桁
                        {
                            // nInstType 0 web bolt: local X 0, Y = V plus base Y, Z = U; e.g. U
                            // 100 mm and V 50 mm give roughly (0, 0.164 ft + baseY, 0.328 ft).
                            pnt_2 = newMat.OfPoint(new XYZ(0, MmToFeet(pnt.V) + localBase.Y, MmToFeet(pnt.U)));    // Boltの配置点
                        }
                        else   // 柱
                        {
                            pnt_2 = newMat.OfPoint(new XYZ(MmToFeet(pnt.U), 0, MmToFeet(pnt.V) + localBase.Z));    // Boltの配置点
                        }
                    }
                    else
                    {
                        if (nInstType == 0) // 桁
                        {
                            // Positive V takes face 0 (the left plate, or the single face) and
                            // zero or negative V takes face 1.
                            if (pnt.V > 0)
                                faceIdx = 0;
                            else
                                faceIdx = 1;
                            // A bolt whose selected face is missing is skipped without creating
                            // anything.
                            if (faceArr[faceIdx] == null) continue;

                            // nInstType 0 flange bolt: local X = V, Y = base Y, Z = U, so V runs
                            // across the flange and U along the member.
                            pnt_2 = newMat.OfPoint(new XYZ(MmToFeet(pnt.V), localBase.Y, MmToFeet(pnt.U)));        // Boltの配置点
                        }
                        else   // 柱
                        {
                            if (pnt.V > 0)
                                faceIdx = 0;
                            else
                                faceIdx = 1;
                            if (faceArr[faceIdx] == null) continue;

                            // Other nInstType: local X = U, Y = V, Z = base Z, which places the
                            // flange plane across the member's X and Y.
                            pnt_2 = newMat.OfPoint(new XYZ(MmToFeet(pnt.U), MmToFeet(pnt.V), localBase.Z));        // Boltの配置点
                        }
                    }

                    // Web bolts use the web bolt material, both flange kinds the flange bolt
                    // material.
                    Autodesk.Revit.DB.Material strMaterial = null;
                    if (kind == 2)
                    {
                        strMaterial = spliceJnt.MaterialWebBolt;
                    }
                    else
                    {
                        strMaterial = spliceJnt.MaterialFlnBolt;
                    }

                    SteelBolt rvBolt = new SteelBolt();
                    // vec is XYZ.Zero at this point, since GetFaceSplicePL sets its direction
                    // output to zero before returning.
                    rvBolt.CreateInstance(rvtDoc, faceArr[faceIdx], pnt_2, vec, boltSymbol, 
                        SteelDefine.FamilyKind.HTB, strMaterial, boltT,
                        0, false);
                    // Only bolts whose family instance exists are recorded in the kind's list.
                    if (!rvBolt.IsInstanceNull())
                    {
                        if (kind == 0)
                        {
                            TopBoltList.Add(rvBolt);
                        }
                        else if (kind == 1)
                        {
                            BottomBoltList.Add(rvBolt);
                        }
                        else
                        {
                            WebBoltList.Add(rvBolt);
                        }
                    }
                }
            }
            // One regenerate after all bolts, rather than one per bolt.
            rvtDoc.Regenerate();

            // Always 0; skipped bolts do not change the result.
            return 0;
        }

        /// <summary>
        /// ボルトをつける支圧フェイスを取得する
        /// </summary>
        /// <param name="nSplFw">スプライスの位置 0:上フランジ 1:下フランジ 2:ウェブ</param>
        /// <param name="nFlnLr">フランジ内側の左右 左:1 右:それ以外</param>
        /// <param name="nInstType">部材種類 桁:0 柱:1</param>
        /// <param name="instMat">部材の座標系</param>
        /// <param name="nutPos">ナットの位置</param>
        /// <param name="splPosList">スプライスプレートの配置点リスト</param>
        /// <param name="splFaceList">スプライスプレートの支圧フェイスリスト</param>
        /// <param name="spliceJnt">スプライス情報</param>
        /// <param name="boltBase">取得したボルトが通る配置点</param>
        /// <param name="boltVec">取得したボルトの方向</param>
        /// <returns>ボルトがつく支圧フェイス</returns>
        public Face GetFaceSplicePL(int nSplFw, int nFlnLr, int nInstType, Transform instMat, SpliceJointInfo.BoltNutPos nutPos,
            XYZ[] splPosList, Face[] splFaceList, SpliceJointInfo spliceJnt, ref XYZ boltBase, ref XYZ boltVec)
        {
            // Ends up either as a precomputed face from splFaceList or as a face searched on the
            // created plate geometry.
            Face face = null;
            XYZ pnt;
            XYZ vec;
            double dPosX = 0;    // スプライスプレート取得点からの基準点
            double dPosY = 0;
            FamilyInstance fmInst = null;
            DirectShape boltDS = null;
            // Both outputs are reset first, so a caller never sees values left from an earlier
            // call.
            boltBase = null;
            boltVec = null;

            // Web: the nut position chooses the plate, the direction sign and the offset sign.
            if (nSplFw == 2)  // ウェブ
            {
                // GIRDER_RIGHT takes slot 3 with a positive direction and a positive thickness
                // offset.
                if (nutPos == SpliceJointInfo.BoltNutPos.GIRDER_RIGHT)
                {
                    pnt = splPosList[3];
                    if (nInstType == 0) // 桁
                    {
                        vec = instMat.BasisX;
                    }
                    else    // 柱
                    {
                        vec = instMat.BasisY;
                    }
                    // The bolt base moves one web plate thickness from the plate point to its
                    // bearing side; the value is in millimetres and converted below.
                    dPosX = spliceJnt.WebPlThick;    // 内側から支圧フェイスまで
                    // Uses the precomputed slot face when the plate wrapper or its instance for
                    // the current mode is missing; otherwise keeps the created geometry for a
                    // nearest-face search.
                    if (WebLeftPl == null)
                    {
                        face = splFaceList[3];
                    }
                    else if (FamilyType == CreateCode.DirectShape)
                    {
                        if (WebLeftPl.DirectShapeInstance == null)
                        {
                            face = splFaceList[3];
                        }
                        else
                        {
                            boltDS = WebLeftPl.DirectShapeInstance;
                        }
                    }
                    else
                    {
                        if (WebLeftPl.FamilyInstance == null)
                        {
                            face = splFaceList[3];
                        }
                        else
                        {
                            fmInst = WebLeftPl.FamilyInstance;
                        }
                    }
                }
                else
                {
                    // Any other nut position takes slot 4 with the direction and offset both
                    // negated.
                    pnt = splPosList[4];
                    if (nInstType == 0) // 桁
                    {
                        vec = instMat.BasisX.Negate();
                    }
                    else    // 柱
                    {
                        vec = instMat.BasisY.Negate();
                    }
                    // Negative offset mirrors the GIRDER_RIGHT case onto the other side of the
                    // web.
                    dPosX = -spliceJnt.WebPlThick;    // 内側から支圧フェイスまで
                    if (WebRightPl == null)
                    {
                        face = splFaceList[4];
                    }
                    else if (FamilyType == CreateCode.DirectShape)
                    {
                        if (WebRightPl.DirectShapeInstance == null)
                        {
                            face = splFaceList[4];
                        }
                        else
                        {
                            boltDS = WebRightPl.DirectShapeInstance;
                        }
                    }
                    else
                    {
                        if (WebRightPl.FamilyInstance == null)
                        {
                            face = splFaceList[4];
                        }
                        else
                        {
                            fmInst = WebRightPl.FamilyInstance;
                        }
                    }
                }
            }
            // フランジの外側
            else if (nutPos == SpliceJointInfo.BoltNutPos.FLANGE_INSIDE)
            {
                if (nSplFw == 0)
                {
                    pnt = splPosList[0];
                    if (nInstType == 0) // 桁
                    {
                        vec = instMat.BasisY;
                    }
                    else    // 柱
                    {
                        vec = instMat.BasisZ;
                    }
                    // Offset by the outer plate thickness; positive for the top flange.
                    dPosY = spliceJnt.FlnOutsidePlThick;    // 内側から支圧フェイスまで
                    if (TopFlnOutsidePl == null)
                    {
                        face = splFaceList[0];
                    }
                    else if (FamilyType == CreateCode.DirectShape)
                    {
                        if (TopFlnOutsidePl.DirectShapeInstance == null)
                        {
                            face = splFaceList[0];
                        }
                        else
                        {
                            boltDS = TopFlnOutsidePl.DirectShapeInstance;
                        }
                    }
                    else
                    {
                        if (TopFlnOutsidePl.FamilyInstance == null)
                        {
                            face = splFaceList[0];
                        }
                        else
                        {
                            fmInst = TopFlnOutsidePl.FamilyInstance;
                        }
                    }
                }
                else
                {
                    // The bottom outer plate uses negated directions and a negative offset.
                    pnt = splPosList[7];
                    if (nInstType == 0) // 桁
                    {
                        vec = instMat.BasisY.Negate();
                    }
                    else    // 柱
                    {
                        vec = instMat.BasisZ.Negate();
                    }
                    dPosY = -spliceJnt.FlnOutsidePlThick;    // 内側から支圧フェイスまで
                    if (BottomFlnOutsidePl == null)
                    {
                        face = splFaceList[7];
                    }
                    else if (FamilyType == CreateCode.DirectShape)
                    {
                        if (BottomFlnOutsidePl.DirectShapeInstance == null)
                        {
                            face = splFaceList[7];
                        }
                        else
                        {
                            boltDS = BottomFlnOutsidePl.DirectShapeInstance;
                        }
                    }
                    else
                    {
                        if (BottomFlnOutsidePl.FamilyInstance == null)
                        {
                            face = splFaceList[7];
                        }
                        else
                        {
                            fmInst = BottomFlnOutsidePl.FamilyInstance;
                        }
                    }
                }
            }
            // フランジの内側
            else
            {
                // Any other nut position uses the inner plates, with nFlnLr 1 for the left plate
                // and anything else for the right.
                if (nSplFw == 0)
                {
                    if (nFlnLr == 1)
                    {
                        pnt = splPosList[1];
                        if (TopFlnInsideLeftPl == null)
                        {
                            face = splFaceList[1];
                        }
                        else if (FamilyType == CreateCode.DirectShape)
                        {
                            if (TopFlnInsideLeftPl.DirectShapeInstance == null)
                            {
                                face = splFaceList[1];
                            }
                            else
                            {
                                boltDS = TopFlnInsideLeftPl.DirectShapeInstance;
                            }
                        }
                        else
                        {
                            if (TopFlnInsideLeftPl.FamilyInstance == null)
                            {
                                face = splFaceList[1];
                            }
                            else
                            {
                                fmInst = TopFlnInsideLeftPl.FamilyInstance;
                            }
                        }
                    }
                    else
                    {
                        pnt = splPosList[2];
                        if (TopFlnInsideRightPl == null)
                        {
                            face = splFaceList[2];
                        }
                        else if (FamilyType == CreateCode.DirectShape)
                        {
                            if (TopFlnInsideRightPl.DirectShapeInstance == null)
                            {
                                face = splFaceList[2];
                            }
                            else
                            {
                                boltDS = TopFlnInsideRightPl.DirectShapeInstance;
                            }
                        }
                        else
                        {
                            if (TopFlnInsideRightPl.FamilyInstance == null)
                            {
                                face = splFaceList[2];
                            }
                            else
                            {
                                fmInst = TopFlnInsideRightPl.FamilyInstance;
                            }
                        }
                    }
                    // Top inner plates take the negative Y (or Z) direction, opposite to the top
                    // outer case.
                    if (nInstType == 0) // 桁
                    {
                        vec = instMat.BasisY.Negate();
                    }
                    else    // 柱
                    {
                        vec = instMat.BasisZ.Negate();
                    }
                    // Negative inner thickness offset for the top flange, mirroring the top outer
                    // plate's positive offset.
                    dPosY = -spliceJnt.FlnInsidePlThick;    // 内側から支圧フェイスまで
                }
                else
                {
                    if (nFlnLr == 1)
                    {
                        pnt = splPosList[5];
                        if (BottomFlnInsideLeftPl == null)
                        {
                            face = splFaceList[5];
                        }
                        else if (FamilyType == CreateCode.DirectShape)
                        {
                            if (BottomFlnInsideLeftPl.DirectShapeInstance == null)
                            {
                                face = splFaceList[5];
                            }
                            else
                            {
                                boltDS = BottomFlnInsideLeftPl.DirectShapeInstance;
                            }
                        }
                        else
                        {
                            if (BottomFlnInsideLeftPl.FamilyInstance == null)
                            {
                                face = splFaceList[5];
                            }
                            else
                            {
                                fmInst = BottomFlnInsideLeftPl.FamilyInstance;
                            }
                        }
                    }
                    else
                    {
                        pnt = splPosList[6];
                        if (BottomFlnInsideRightPl == null)
                        {
                            face = splFaceList[6];
                        }
                        else if (FamilyType == CreateCode.DirectShape)
                        {
                            if (BottomFlnInsideRightPl.DirectShapeInstance == null)
                            {
                                face = splFaceList[6];
                            }
                            else
                            {
                                boltDS = BottomFlnInsideRightPl.DirectShapeInstance;
                            }
                        }
                        else
                        {
                            if (BottomFlnInsideRightPl.FamilyInstance == null)
                            {
                                face = splFaceList[6];
                            }
                            else
                            {
                                fmInst = BottomFlnInsideRightPl.FamilyInstance;
                            }
                        }
                    }
                    // Bottom inner plates take the positive direction, opposite to the bottom
                    // outer plate.
                    if (nInstType == 0) // 桁
                    {
                        vec = instMat.BasisY;
                    }
                    else    // 柱
                    {
                        vec = instMat.BasisZ;
                    }
                    // Positive offset, the mirror of the top inner case.
                    dPosY = spliceJnt.FlnInsidePlThick;    // 内側から支圧フェイスまで
                }
            }
            // スプライスの座標系
            Transform splMat = new Transform(instMat);
            // Keeps the member's rotation and moves the origin to the chosen slot point, so the
            // offsets below run along member axes.
            splMat.Origin = pnt;

            if (nInstType == 0)  // 桁
            {
                // nInstType 0 puts the web offset on local X and the flange offset on local Y;
                // e.g. GIRDER_RIGHT with a 9 mm web plate gives slot 3's point moved 9 mm along
                // BasisX.
                boltBase = splMat.OfPoint(new XYZ(MmToFeet(dPosX), MmToFeet(dPosY), 0));
            }
            else   // 柱
            {
                // Other nInstType puts the web offset on local Y and the flange offset on local Z,
                // matching the BasisY and BasisZ directions chosen above.
                boltBase = splMat.OfPoint(new XYZ(0, MmToFeet(dPosX), MmToFeet(dPosY)));
            }
            // The direction output is always XYZ.Zero; vec is used only for the face search.
            boltVec = XYZ.Zero;

            // もしfaceがなかった場合
            if (face == null)
            {
                // With no precomputed face, the nearest face of the created DirectShape or family
                // instance around boltBase along vec is looked up, with 0.1 and two true flags
                // passed to GetFaceNearest.
                if (FamilyType == CreateCode.DirectShape && boltDS != null)
                {
                    face = RvGeomFuncs.GetFaceNearest(boltDS, boltBase, vec, 0.1, true, true);
                }
                else if (FamilyType == CreateCode.SplitFamily && fmInst != null)
                {
                    // This search runs only in SplitFamily mode; in IntegrateFamily mode a found
                    // instance leaves face null.
                    face = RvGeomFuncs.GetFaceNearest(fmInst, boltBase, vec, 0.1, true, true);
                }
            }
            // May be null, and the bolt methods skip bolts whose face is null.
            return face;
        }

        /// <summary>
        /// ボルトを突っ込むための配置点だけを取得する
        /// </summary>
        /// <param name="nSplFw">スプライスの位置 0:上フランジ 1:下フランジ 2:ウェブ</param>
        /// <param name="nFlnLr">フランジ内側の左右 左:1 右:それ以外</param>
        /// <param name="nInstType">部材種類 桁:0 柱:1</param>
        /// <param name="instMat">部材の座標系</param>
        /// <param name="nutPos">ナットの位置</param>
        /// <param name="splPosList">スプライスプレートの配置点リスト</param>
        /// <param name="spliceJnt">スプライス情報</param>
        /// <param name="boltBase">取得したボルトが通る配置点</param>
        /// <param name="boltVec">ボルトの方向(nullを返す)</param>
        /// <returns>0:正常終了</returns>
        public int GetFaceSplicePL(int nSplFw, int nFlnLr, int nInstType, Transform instMat, SpliceJointInfo.BoltNutPos nutPos,
            XYZ[] splPosList, SpliceJointInfo spliceJnt, ref XYZ boltBase, ref XYZ boltVec)
        {
            // Same slot and offset choice as the face-returning overload but without any face
            // lookup, for callers that need only the base point.
            XYZ pnt;
            double dPosX = 0;    // スプライスプレート取得点からの基準点
            double dPosY = 0;
            // Both outputs reset; boltVec stays null on return.
            boltBase = null;
            boltVec = null;

            //
            // フェイスを取得せずに飛ばしていく　フェイスを取得すると時間がかかるため（大幅に）
            //
            if (nSplFw == 2)  // ウェブ
            {
                // Web: slot 3 with a positive offset for GIRDER_RIGHT, slot 4 with a negative
                // offset otherwise.
                if (nutPos == SpliceJointInfo.BoltNutPos.GIRDER_RIGHT)
                {
                    pnt = splPosList[3];
                    dPosX = spliceJnt.WebPlThick;    // 内側から支圧フェイスまで
                }
                else
                {
                    pnt = splPosList[4];
                    dPosX = -spliceJnt.WebPlThick;    // 内側から支圧フェイスまで
                }
            }
            // フランジの外側
            else if (nutPos == SpliceJointInfo.BoltNutPos.FLANGE_INSIDE)
            {
                // Nut at FLANGE_INSIDE: outer plate slot 0 with a positive offset, or slot 7 with
                // a negative one.
                if (nSplFw == 0)
                {
                    pnt = splPosList[0];
                    dPosY = spliceJnt.FlnOutsidePlThick;    // 内側から支圧フェイスまで
                }
                else
                {
                    pnt = splPosList[7];
                    dPosY = -spliceJnt.FlnOutsidePlThick;    // 内側から支圧フェイスまで
                }
            }
            // フランジの内側
            else
            {
                // Other nut positions: inner plates chosen by nFlnLr, negative offset on top and
                // positive on the bottom.
                if (nSplFw == 0)
                {
                    if (nFlnLr == 1)
                    {
                        pnt = splPosList[1];
                    }
                    else
                    {
                        pnt = splPosList[2];
                    }
                    dPosY = -spliceJnt.FlnInsidePlThick;    // 内側から支圧フェイスまで
                }
                else
                {
                    if (nFlnLr == 1)
                    {
                        pnt = splPosList[5];
                    }
                    else
                    {
                        pnt = splPosList[6];
                    }
                    dPosY = spliceJnt.FlnInsidePlThick;    // 内側から支圧フェイスまで
                }
            }
            // スプライスの座標系
            Transform splMat = new Transform(instMat);
            // Member rotation with origin at the chosen slot point.
            splMat.Origin = pnt;

            if (nInstType == 0)  // 桁
            {
                // Same axis mapping as the face overload: web offset on X, flange on Y for
                // nInstType 0.
                boltBase = splMat.OfPoint(new XYZ(MmToFeet(dPosX), MmToFeet(dPosY), 0));
            }
            else   // 柱
            {
                boltBase = splMat.OfPoint(new XYZ(0, MmToFeet(dPosX), MmToFeet(dPosY)));
            }
            // Always 0.
            return 0;
        }

        /// <summary>
        /// ファミリ生成
        /// </summary>
        public bool CreateInstance(Document rvtDoc, FamilySymbol fmSymbol, SteelGirder steelGirder)
        {
            // Integrated mode: the whole joint becomes one family instance, which GetElementIds
            // then reports alone.
            FamilyType = CreateCode.IntegrateFamily;

            // 設置位置・法線ベクトル取得
            XYZ pnt = null;
            XYZ[] vec = new XYZ[2];
            Face[] face = new Face[2];
            // The girder returns one placement point, two directions and faces, plus a code
            // telling which faces are usable.
            int nRes = steelGirder.GetJointPosFace(ref pnt, ref vec[0], ref face[0], ref vec[1], ref face[1]);

            // ファミリの配置
            for (int i = 0; i < 2; i++)
            {
                // Code 1 or 3 places on face 0; code 2 or 3 places on face 1; any other code
                // places nothing.
                if (i == 0 && !(nRes == 1 || nRes == 3)) continue;
                if (i == 1 && !(nRes == 2 || nRes == 3)) continue;

                if (!(pnt == null) && !(vec[i] == null) && !(face[i] == null))
                {
                    // FamilyInstance is overwritten, so with code 3 it ends up holding the face 1
                    // instance.
                    FamilyInstance = rvtDoc.Create.NewFamilyInstance(face[i], vec[i], pnt, fmSymbol);
                }
            }
            rvtDoc.Regenerate();

            // Always true, even when nothing was placed.
            return true;
        }

        /// <summary>
        /// ボルトの突出長さを計算する
        /// </summary>
        public void GetBoltLength(ref double[] dLength, double[] dBoltBaseT, SpliceJointInfo spliceJnt)
        {
            // Accumulates with += into the caller's array, so it must start at zero; both callers
            // pass a fresh array. Flange grip is outer plus inner thickness plus base, e.g. 12 + 9
            // + 19 = 40 mm.
            dLength[0] += spliceJnt.FlnOutsidePlThick + spliceJnt.FlnInsidePlThick + dBoltBaseT[0];  // フランジ
            dLength[1] += spliceJnt.FlnOutsidePlThick + spliceJnt.FlnInsidePlThick + dBoltBaseT[1];  // フランジ
            // The web grip counts two web plate thicknesses, e.g. 9 × 2 + 10 = 28 mm.
            dLength[2] += spliceJnt.WebPlThick * 2 + dBoltBaseT[2];      // ウェブ
        }

        #region ダイレクトシェイプのプレート生成処理
        /// <summary>
        /// スプライスジョイント生成（鋼桁)
        /// </summary>
        /// <returns>0:正常終了 1:スプライスプレートエラー</returns>
        public int CreateDirectShapeG(Document rvtDoc, SteelGirder steelGirder, int nSeFlg, XYZ jointPos, SpliceJointInfo spliceJnt, Transaction trans)
        {
            // Never changed below, so this method returns 0 in every path.
            int nRes = 0;

            // DirectShape mode must be set before bolt placement, since GetFaceSplicePL then
            // searches the DirectShape plate geometry.
            FamilyType = CreateCode.DirectShape;
            CompText = spliceJnt.HostTypeName;
            HostElementId = spliceJnt.HostElementId;

            CreatePosition = nSeFlg;
            Transform girdMat = steelGirder.GetTransform();
            bool bStartMat, bStartFlg;
            double dHaunchVar, dBaseHeight;
            // Only the haunch position is forwarded to the position query.
            int nHaunchPos = steelGirder.GetHaunchPos(out dHaunchVar, out dBaseHeight, out bStartMat, out bStartFlg);

            SplJointInfo = spliceJnt;
            XYZ[] pntSplPos = new XYZ[8];
            Face[] faceSplPos = new Face[8];
            Transform[] mat = new Transform[8];
            double[] dBoltBaseT = new double[3];
            // 正確な位置と上面フェイスを取得する
            steelGirder.GetSpliceJointPosFace(girdMat, nHaunchPos, jointPos, spliceJnt.JntCount, nSeFlg, spliceJnt.FlnInsidePlWidth,
                 ref pntSplPos, ref faceSplPos, ref mat, ref dBoltBaseT);
            // Base thicknesses converted from feet to millimetres for GetBoltLength.
            double[] dInstT = new double[3];
            dInstT[0] = FeetToMm(dBoltBaseT[0]);
            dInstT[1] = FeetToMm(dBoltBaseT[1]);
            dInstT[2] = FeetToMm(dBoltBaseT[2]);

            // Debug trace markers around plate creation under the splice header.
            SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderSplice, "スプライスＰＬ作成 開始");
            // スプライスプレート作成
            for (int i = 0; i < 8; i++)
            {
                // DirectShape plates need only a point, so slots without a face are still created
                // here.
                if (pntSplPos[i] != null)
                {
                    XYZ vecX;
                    XYZ vecY;

                    // Web plates span the member's X and Z axes; flange plates use -Y and X, and
                    // CreateSplicePlateDS may negate the first vector again per slot.
                    if (i == 3 || i == 4)
                    {
                        vecX = girdMat.BasisX;
                        vecY = girdMat.BasisZ;
                    }
                    else
                    {
                        vecX = girdMat.BasisY.Negate();
                        vecY = girdMat.BasisX;
                    }
                    // A null transaction is passed, and the returned DirectShape is not checked.
                    CreateSplicePlateDS(rvtDoc, i, vecX, vecY, pntSplPos, spliceJnt, null);
                }
            }
            SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderSplice, "スプライスＰＬ作成 終了");

            // スプライスボルト
            if (spliceJnt.BoltCreate != 0)
            {
                // Family bolts (BoltCreate 1) need a regenerate first so their face lookup sees
                // the new DirectShape plates.
                if (spliceJnt.BoltCreate == 1)
                {
                    rvtDoc.Regenerate();
                }

                if (spliceJnt.BoltCreate == 1)
                {
                    SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderSplice, "CreateBolt 開始");
                    // Family bolts placed on DirectShape plates, found through GetFaceSplicePL's
                    // DirectShape branch.
                    CreateBolt(rvtDoc, 1, dInstT, girdMat, jointPos, pntSplPos, faceSplPos, spliceJnt);
                    SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderSplice, "CreateBolt 終了");
                }
                else
                {
                    SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderSplice, "CreateBoltDirectShape 開始");
                    // Any other non-zero BoltCreate places DirectShape bolts, using the face-aware
                    // lookup because faceSplPos is passed.
                    CreateBoltDirectShape(rvtDoc, 1, dInstT, girdMat, jointPos, pntSplPos, faceSplPos, spliceJnt, null);
                    SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderSplice, "CreateBoltDirectShape 終了");
                }
            }

            // Always 0.
            return nRes;
        }

        /// <summary>
        /// スプライスジョイント生成（鋼柱)
        /// </summary>
        public bool CreateDirectShapeC(Document rvtDoc, SteelColm steelColm, int nSeFlg, XYZ jointPos, SpliceJointInfo spliceJnt, Transaction trans)
        {
            // Column version of the DirectShape build; the same BoltCreate rules apply.
            FamilyType = CreateCode.DirectShape;
            CompText = spliceJnt.HostTypeName;
            HostElementId = spliceJnt.HostElementId;

            CreatePosition = nSeFlg;
            Transform coltMat = steelColm.GetTransform();

            SplJointInfo = spliceJnt;
            XYZ[] pntSplPos = new XYZ[8];
            Face[] faceSplPos = new Face[8];
            Transform[] mat = new Transform[8];
            double[] dBoltBaseT = new double[3];
            // 正確な位置と上面フェイスを取得する
            steelColm.GetSpliceJointPosFace(coltMat, jointPos, nSeFlg, spliceJnt.FlnInsidePlWidth,
                 ref pntSplPos, ref faceSplPos, ref mat, ref dBoltBaseT);
            double[] dInstT = new double[3];
            dInstT[0] = FeetToMm(dBoltBaseT[0]);
            dInstT[1] = FeetToMm(dBoltBaseT[1]);
            dInstT[2] = FeetToMm(dBoltBaseT[2]);

            // スプライスプレート作成
            for (int i = 0; i < 8; i++)
            {
                if (pntSplPos[i] != null)
                {
                    XYZ vecX;
                    XYZ vecY;

                    // Web plates span the column's Z and Y axes; flange plates use -X and Z.
                    if (i == 3 || i == 4)
                    {
                        vecX = coltMat.BasisZ;
                        vecY = coltMat.BasisY;
                    }
                    else
                    {
                        vecX = coltMat.BasisX.Negate();
                        vecY = coltMat.BasisZ;
                    }
                    CreateSplicePlateDS(rvtDoc, i, vecX, vecY, pntSplPos, spliceJnt, null);
                }
            }

            // スプライスボルト
            if (spliceJnt.BoltCreate != 0)
            {
                if (spliceJnt.BoltCreate == 1)
                {
                    rvtDoc.Regenerate();
                }
                // BoltCreate 1 uses family bolts, any other non-zero value DirectShape bolts, both
                // with nInstType 0.
                if (spliceJnt.BoltCreate == 1)
                {
                    CreateBolt(rvtDoc, 0, dInstT, coltMat, jointPos, pntSplPos, faceSplPos, spliceJnt);
                }
                else
                {
                    CreateBoltDirectShape(rvtDoc, 0, dInstT, coltMat, jointPos, pntSplPos, faceSplPos, spliceJnt, null);
                }
            }

            // Always true.
            return true;
        }

        /// <summary>
        /// スプライスジョイント生成（鋼材)
        /// </summary>
        /// <returns>常にtrue</returns>
        public bool CreateDirectShapeV(Document rvtDoc, SteelBrace steelBrace, int nSeFlg, XYZ jointPos, SpliceJointInfo spliceJnt, Transaction trans)
        {
            // Brace version: the brace supplies only points and base thicknesses, with no faces or
            // transforms.
            FamilyType = CreateCode.DirectShape;
            CompText = spliceJnt.HostTypeName;
            HostElementId = spliceJnt.HostElementId;

            CreatePosition = nSeFlg;
            Transform braceMat = steelBrace.GetTransform();

            SplJointInfo = spliceJnt;
            XYZ[] pntSplPos = new XYZ[8];
            double[] dBoltBaseT = new double[3];
            // 正確な位置を取得する
            steelBrace.GetSpliceJointPosFace(braceMat, jointPos, nSeFlg, spliceJnt.FlnInsidePlWidth,
                 ref pntSplPos, ref dBoltBaseT);
            double[] dInstT = new double[3];
            dInstT[0] = FeetToMm(dBoltBaseT[0]);
            dInstT[1] = FeetToMm(dBoltBaseT[1]);
            dInstT[2] = FeetToMm(dBoltBaseT[2]);

            // スプライスプレート作成
            for (int i = 0; i < 8; i++)
            {
                if (pntSplPos[i] != null)
                {
                    XYZ vecX;
                    XYZ vecY;
                    // Web and flange vectors follow the girder pattern: X and Z for the web, -Y
                    // and X for the flanges.
                    if (i == 3 || i == 4)
                    {
                        vecX = braceMat.BasisX;
                        vecY = braceMat.BasisZ;
                    }
                    else
                    {
                        vecX = braceMat.BasisY.Negate();
                        vecY = braceMat.BasisX;
                    }
                    CreateSplicePlateDS(rvtDoc, i, vecX, vecY, pntSplPos, spliceJnt, null);
                }
            }

            // スプライスボルト
            if (spliceJnt.BoltCreate != 0)
            {
                // Any non-zero BoltCreate produces DirectShape bolts through the point-only
                // overload, since no faces exist for the brace.
                CreateBoltDirectShape(rvtDoc, 1, dInstT, braceMat, jointPos, pntSplPos, spliceJnt, null);
            }

            // Always true.
            return true;
        }

        /// <summary>
        /// スプライスプレート生成
        /// </summary>
        /// <returns>スプライスプレートのダイレクトシェイプ</returns>
        public DirectShape CreateSplicePlateDS(Document rvtDoc, int nSpl, XYZ plVecX, XYZ plVecY, XYZ[] splPosList,
            SpliceJointInfo spliceJnt, Transaction trans)
        {
            // Null when the slot is skipped; the callers in this file ignore the return.
            DirectShape ds = null;
            double[] dPlOutSize = new double[3];
            // The placement point is converted from feet to millimetres before being passed to the
            // DirectShape builders.
            XYZ pnt = FeetToMm(splPosList[nSpl]);

            // Same FlnPlKind exclusion rules as CreateSplicePlate: NONE drops all flange slots,
            // BOTTOM the top ones, TOP the bottom ones.
            bool bExist = true;
            // なしの場合はすべてスキップ
            if (spliceJnt.FlnPlKind == SpliceJointInfo.FlangePLKind.NONE)
            {
                bExist = false;
            }
            else
            {
                // 上フランジの場合はスキップ
                if (nSpl == 0 || nSpl == 1 || nSpl == 2)
                {
                    if (spliceJnt.FlnPlKind == SpliceJointInfo.FlangePLKind.BOTTOM)
                        bExist = false;
                }
                // 下フランジの場合はスキップ
                if (nSpl == 5 || nSpl == 6 || nSpl == 7)
                {
                    if (spliceJnt.FlnPlKind == SpliceJointInfo.FlangePLKind.TOP)
                        bExist = false;
                }
            }
            // フランジＰＬの場合
            if (nSpl == 0 || nSpl == 7) // 外側
            {
                dPlOutSize[0] = spliceJnt.FlnOutsidePlThick;   // 外側スプライス板厚
                dPlOutSize[1] = spliceJnt.FlnOutsidePlWidth;   // 外側スプライス板幅
                dPlOutSize[2] = spliceJnt.FlnPlLength;         // スプライス板高さ

                // Zero thickness or exclusion skips the plate; the symbol check of the family path
                // is replaced by the choice between two builders below.
                if (IsZero(dPlOutSize[0]) || !bExist) return ds;
                if (nSpl == 0)
                {
                    // A prepared DirectShapeType is instanced with its shared parameters;
                    // otherwise a rectangle is built from the plate sizes.
                    if (spliceJnt.DirectShapeFlnOutPL != null)
                    {
                        TopFlnOutsidePl.CreateDirectShape(rvtDoc, spliceJnt.DirectShapeFlnOutPL, spliceJnt.FlangeOuterPlateName,
                            pnt, plVecX, plVecY, spliceJnt.ShareParamFlnOutPL, null);
                    }
                    else
                    {
                        // Sizes are passed as width, length and thickness, with the outer plate
                        // material and the outer plate type name.
                        TopFlnOutsidePl.CreateDirectShape(rvtDoc, spliceJnt.MaterialFlnPL, dPlOutSize[1], dPlOutSize[2], dPlOutSize[0],
                            SteelDefine.FigureType.RECTANGLE, pnt, plVecX, plVecY, spliceJnt.FlangeOuterPlateName, trans, RvPolygon.VertexType.POINT);
                    }
                    ds = TopFlnOutsidePl.DirectShapeInstance;
                }
                else
                {
                    if (spliceJnt.DirectShapeFlnOutPL != null)
                    {
                        // The bottom outer plate negates the first direction, mirroring the top
                        // outer plate across the member.
                        BottomFlnOutsidePl.CreateDirectShape(rvtDoc, spliceJnt.DirectShapeFlnOutPL, spliceJnt.FlangeOuterPlateName,
                            pnt, plVecX.Negate(), plVecY, spliceJnt.ShareParamFlnOutPL, null);
                    }
                    else
                    {
                        BottomFlnOutsidePl.CreateDirectShape(rvtDoc, spliceJnt.MaterialFlnPL, dPlOutSize[1], dPlOutSize[2], dPlOutSize[0],
                            SteelDefine.FigureType.RECTANGLE, pnt, plVecX.Negate(), plVecY, spliceJnt.FlangeOuterPlateName, trans, RvPolygon.VertexType.POINT);
                    }
                    ds = BottomFlnOutsidePl.DirectShapeInstance;
                }
            }
            else if (nSpl == 1 || nSpl == 2 || nSpl == 5 || nSpl == 6)  // 内側
            {
                dPlOutSize[0] = spliceJnt.FlnInsidePlThick;    // 内側スプライス板厚
                dPlOutSize[1] = spliceJnt.FlnInsidePlWidth;    // 内側スプライス板幅
                dPlOutSize[2] = spliceJnt.FlnPlLength;          // スプライス板高さ

                if (IsZero(dPlOutSize[0]) || !bExist) return ds;

                if (nSpl == 1)
                {
                    if (spliceJnt.DirectShapeFlnInPL != null)
                    {
                        // Top inner plates negate the first direction, the opposite of the top
                        // outer plate.
                        TopFlnInsideLeftPl.CreateDirectShape(rvtDoc, spliceJnt.DirectShapeFlnInPL, spliceJnt.FlangeInnerPlateName,
                            pnt, plVecX.Negate(), plVecY, spliceJnt.ShareParamFlnInPL, null);
                    }
                    else
                    {
                        TopFlnInsideLeftPl.CreateDirectShape(rvtDoc, spliceJnt.MaterialFlnPL, dPlOutSize[1], dPlOutSize[2], dPlOutSize[0],
                            SteelDefine.FigureType.RECTANGLE, pnt, plVecX.Negate(), plVecY, spliceJnt.FlangeInnerPlateName, trans, RvPolygon.VertexType.POINT);
                    }
                    ds = TopFlnInsideLeftPl.DirectShapeInstance;
                }
                else if (nSpl == 2)
                {
                    if (spliceJnt.DirectShapeFlnInPL != null)
                    {
                        TopFlnInsideRightPl.CreateDirectShape(rvtDoc, spliceJnt.DirectShapeFlnInPL, spliceJnt.FlangeInnerPlateName,
                            pnt, plVecX.Negate(), plVecY, spliceJnt.ShareParamFlnInPL, null);
                    }
                    else
                    {
                        TopFlnInsideRightPl.CreateDirectShape(rvtDoc, spliceJnt.MaterialFlnPL, dPlOutSize[1], dPlOutSize[2], dPlOutSize[0],
                            SteelDefine.FigureType.RECTANGLE, pnt, plVecX.Negate(), plVecY, spliceJnt.FlangeInnerPlateName, trans, RvPolygon.VertexType.POINT);
                    }
                    ds = TopFlnInsideRightPl.DirectShapeInstance;
                }
                else if (nSpl == 5)
                {
                    if (spliceJnt.DirectShapeFlnInPL != null)
                    {
                        // Bottom inner plates keep the direction as given, the mirror of the top
                        // inner plates.
                        BottomFlnInsideLeftPl.CreateDirectShape(rvtDoc, spliceJnt.DirectShapeFlnInPL, spliceJnt.FlangeInnerPlateName,
                            pnt, plVecX, plVecY, spliceJnt.ShareParamFlnInPL, null);
                    }
                    else
                    {
                        BottomFlnInsideLeftPl.CreateDirectShape(rvtDoc, spliceJnt.MaterialFlnPL, dPlOutSize[1], dPlOutSize[2], dPlOutSize[0],
                            SteelDefine.FigureType.RECTANGLE, pnt, plVecX, plVecY, spliceJnt.FlangeInnerPlateName, trans, RvPolygon.VertexType.POINT);
                    }
                    ds = BottomFlnInsideLeftPl.DirectShapeInstance;
                }
                else
                {
                    if (spliceJnt.DirectShapeFlnInPL != null)
                    {
                        BottomFlnInsideRightPl.CreateDirectShape(rvtDoc, spliceJnt.DirectShapeFlnInPL, spliceJnt.FlangeInnerPlateName,
                            pnt, plVecX, plVecY, spliceJnt.ShareParamFlnInPL, null);
                    }
                    else
                    {
                        BottomFlnInsideRightPl.CreateDirectShape(rvtDoc, spliceJnt.MaterialFlnPL, dPlOutSize[1], dPlOutSize[2], dPlOutSize[0],
                            SteelDefine.FigureType.RECTANGLE, pnt, plVecX, plVecY, spliceJnt.FlangeInnerPlateName, trans, RvPolygon.VertexType.POINT);
                    }
                    ds = BottomFlnInsideRightPl.DirectShapeInstance;
                }
            }
            else   // ウェブＰＬ
            {
                dPlOutSize[0] = spliceJnt.WebPlThick;    // ウェブスプライス板厚
                dPlOutSize[1] = spliceJnt.WebPlWidth;    // ウェブスプライス板幅
                dPlOutSize[2] = spliceJnt.WebPlHeight;   // ウェブスプライス板高さ

                // Web plates check only thickness, so they are built even when FlnPlKind is NONE.
                if (IsZero(dPlOutSize[0])) return ds;
                if (nSpl == 3)
                {
                    if (spliceJnt.DirectShapeWebPL != null)
                    {
                        // The left web plate negates the first direction and the right one keeps
                        // it, placing the two plates facing opposite ways.
                        WebLeftPl.CreateDirectShape(rvtDoc, spliceJnt.DirectShapeWebPL, spliceJnt.WebPlateName, pnt,
                            plVecX.Negate(), plVecY, spliceJnt.ShareParamWebPL, null);
                    }
                    else
                    {
                        WebLeftPl.CreateDirectShape(rvtDoc, spliceJnt.MaterialWebPL, dPlOutSize[1], dPlOutSize[2], dPlOutSize[0],
                            SteelDefine.FigureType.RECTANGLE, pnt, plVecX.Negate(), plVecY, spliceJnt.WebPlateName, trans, RvPolygon.VertexType.POINT);
                    }
                    ds = WebLeftPl.DirectShapeInstance;
                }
                else
                {
                    if (spliceJnt.DirectShapeWebPL != null)
                    {
                        // The right web plate uses the vectors unchanged.
                        WebRightPl.CreateDirectShape(rvtDoc, spliceJnt.DirectShapeWebPL, spliceJnt.WebPlateName, pnt,
                            plVecX, plVecY, spliceJnt.ShareParamWebPL, null);
                    }
                    else
                    {
                        WebRightPl.CreateDirectShape(rvtDoc, spliceJnt.MaterialWebPL, dPlOutSize[1], dPlOutSize[2], dPlOutSize[0],
                            SteelDefine.FigureType.RECTANGLE, pnt, plVecX, plVecY, spliceJnt.WebPlateName, trans, RvPolygon.VertexType.POINT);
                    }
                    ds = WebRightPl.DirectShapeInstance;
                }
            }
            // The wrapper's DirectShapeInstance after creation.
            return ds;
        }

        // スプライスジョイントのボルトの生成(ダイレクトシェイプ用)
        public int CreateBoltDirectShape(Document rvtDoc, int nInstType, double[] dInstT,
            Transform InstMat, XYZ jointPos, XYZ[] splPosList, Face[] splFaceList, SpliceJointInfo spliceJnt, Transaction trans)
        {
            // Joint frame: member rotation with origin at the joint position, as in CreateBolt.
            Transform newMat = new Transform(InstMat);
            newMat.Origin = jointPos;
            double[] dLength = new double[3];
            // Grip lengths per kind, used only by the parametric bolt builder below.
            GetBoltLength(ref dLength, dInstT, spliceJnt);

            for (int kind = 0; kind < 3; kind++)
            {
                // ボルトの判定
                bool bExist = true;
                // Top flange bolts skipped for BOTTOM and NONE.
                if (kind == 0)
                {
                    if (spliceJnt.FlnPlKind == SpliceJointInfo.FlangePLKind.BOTTOM || spliceJnt.FlnPlKind == SpliceJointInfo.FlangePLKind.NONE)
                        bExist = false;
                }
                // Bottom flange bolts skipped for TOP and NONE; web bolts are always attempted.
                if (kind == 1)
                {
                    if (spliceJnt.FlnPlKind == SpliceJointInfo.FlangePLKind.TOP || spliceJnt.FlnPlKind == SpliceJointInfo.FlangePLKind.NONE)
                        bExist = false;
                }
                if (!bExist) continue;

                SpliceJointInfo.BoltNutPos enNutPos;
                List<UV> pntList = null;

                // Per-kind builder inputs: flange kinds share the flange bolt type, parameters,
                // diameter and name, while the web has its own set.
                double dBoltDiameter = 0;
                string strFModelName = "";
                DirectShapeType dsType = null;
                Dictionary<string, string> paramDic = null;
                if (kind == 0 || kind == 1)
                {
                    if (kind == 0)
                    {
                        pntList = spliceJnt.TopFlnBoltList;
                        enNutPos = spliceJnt.TopFlangeBoltNutPos;
                    }
                    else
                    {
                        pntList = spliceJnt.BottomFlnBoltList;
                        enNutPos = spliceJnt.BottomFlangeBoltNutPos;
                    }
                    dsType = spliceJnt.DirectShapeFlnBolt;
                    paramDic = spliceJnt.ShareParamFlnBolt;
                    dBoltDiameter = spliceJnt.FlangeBoltDiameter;
                    strFModelName = spliceJnt.FlangeBoltName;
                }
                else
                {
                    pntList = spliceJnt.WebBoltList;
                    enNutPos = spliceJnt.WebBoltNutPos;
                    dsType = spliceJnt.DirectShapeWebBolt;
                    paramDic = spliceJnt.ShareParamWebBolt;
                    dBoltDiameter = spliceJnt.WebBoltDiameter;
                    strFModelName = spliceJnt.WebBoltName;
                }

                // スプライスプレートのFace
                XYZ pntBase = null;
                XYZ vec = null;
                Face[] faceArr = new Face[2];

                // A null or empty point list skips the kind entirely, so no base-point lookup
                // happens for it.
                if (pntList != null && pntList.Count > 0)
                {
                    //
                    // スプライスプレートのダイレクトシェイプからフェイスの取得を試す
                    //
                    if (splFaceList != null)
                    {
                        // With faces available the face-returning overload runs; as in CreateBolt,
                        // the second call overwrites pntBase with the right-hand plate's base.
                        if (kind == 2 || (kind < 2 && enNutPos == SteelSpliceJoint.SpliceJointInfo.BoltNutPos.FLANGE_INSIDE))
                        {
                            faceArr[0] = GetFaceSplicePL(kind, 0, nInstType, InstMat, enNutPos, splPosList, splFaceList, spliceJnt, ref pntBase, ref vec);
                            faceArr[1] = faceArr[0];
                        }
                        else
                        {
                            faceArr[0] = GetFaceSplicePL(kind, 1, nInstType, InstMat, enNutPos, splPosList, splFaceList, spliceJnt, ref pntBase, ref vec);
                            faceArr[1] = GetFaceSplicePL(kind, 2, nInstType, InstMat, enNutPos, splPosList, splFaceList, spliceJnt, ref pntBase, ref vec);
                        }
                    }
                    //
                    // スプライスプレートのフェイスを取得せずにポイントだけ取得
                    //
                    else
                    {
                        // Without faces only base points are computed, avoiding the face search.
                        if (kind == 2 || (kind < 2 && enNutPos == SteelSpliceJoint.SpliceJointInfo.BoltNutPos.FLANGE_INSIDE))
                        {
                            GetFaceSplicePL(kind, 0, nInstType, InstMat, enNutPos, splPosList, spliceJnt, ref pntBase, ref vec);
                        }
                        else
                        {
                            GetFaceSplicePL(kind, 1, nInstType, InstMat, enNutPos, splPosList, spliceJnt, ref pntBase, ref vec);
                            GetFaceSplicePL(kind, 2, nInstType, InstMat, enNutPos, splPosList, spliceJnt, ref pntBase, ref vec);
                        }
                    }

                    // Base point in joint-frame coordinates; unlike CreateBolt, the web path here
                    // also uses its X (or Y) component.
                    XYZ localBase = newMat.Inverse.OfPoint(pntBase);

                    // Grip length for this kind, passed to the parametric DirectShape bolt.
                    double boltT = dLength[kind];

                    // ボルトの穴を作る
                    foreach (UV pnt in pntList)
                    {
                        XYZ pnt_2 = null;
                        XYZ dir1 = null;
                        XYZ dir2 = null;
                        if (kind == 2)
                        {
                            if (nInstType == 0) // 桁
                            {
                                // nInstType 0 web bolt: X from the base, Y = V plus base Y, Z = U;
                                // dir1 and dir2 are the member's Z and Y.
                                pnt_2 = newMat.OfPoint(new XYZ(localBase.X, MmToFeet(pnt.V) + localBase.Y, MmToFeet(pnt.U)));    // Boltの配置点
                                dir1 = newMat.BasisZ;
                                dir2 = newMat.BasisY;
                                // The bolt direction points away from the nut plate's side: -X for
                                // GIRDER_RIGHT, +X otherwise.
                                if (enNutPos == SteelSpliceJoint.SpliceJointInfo.BoltNutPos.GIRDER_RIGHT)
                                    vec = newMat.BasisX.Negate();
                                else
                                    vec = newMat.BasisX;
                            }
                            else   // 柱
                            {
                                // Other nInstType web bolt: X = U, Y from the base, Z = V plus
                                // base Z, with the direction along ±Y.
                                pnt_2 = newMat.OfPoint(new XYZ(MmToFeet(pnt.U), localBase.Y, MmToFeet(pnt.V) + localBase.Z));    // Boltの配置点
                                dir1 = newMat.BasisX;
                                dir2 = newMat.BasisZ;
                                if (enNutPos == SteelSpliceJoint.SpliceJointInfo.BoltNutPos.GIRDER_RIGHT)
                                    vec = newMat.BasisY.Negate();
                                else
                                    vec = newMat.BasisY;
                            }
                        }
                        else
                        {
                            if (nInstType == 0) // 桁
                            {
                                // nInstType 0 flange bolt: X = V, Y = base Y, Z = U; dir1 and dir2
                                // are the member's Z and X.
                                pnt_2 = newMat.OfPoint(new XYZ(MmToFeet(pnt.V), localBase.Y, MmToFeet(pnt.U)));        // Boltの配置点
                                dir1 = newMat.BasisZ;
                                dir2 = newMat.BasisX;
                                // e.g. a top flange bolt (kind 0) with FLANGE_INSIDE points along
                                // -Y, and the bottom one along +Y; other nut positions flip both.
                                if (enNutPos == SteelSpliceJoint.SpliceJointInfo.BoltNutPos.FLANGE_INSIDE)
                                {
                                    if (kind == 0)
                                        vec = newMat.BasisY.Negate();
                                    else
                                        vec = newMat.BasisY;
                                }
                                else
                                {
                                    if (kind == 0)
                                        vec = newMat.BasisY;
                                    else
                                        vec = newMat.BasisY.Negate();
                                }
                            }
                            else   // 柱
                            {
                                // Other nInstType flange bolt: X = U, Y = V, Z = base Z, with the
                                // direction along ±Z by the same rule.
                                pnt_2 = newMat.OfPoint(new XYZ(MmToFeet(pnt.U), MmToFeet(pnt.V), localBase.Z));        // Boltの配置点
                                dir1 = newMat.BasisX;
                                dir2 = newMat.BasisY;
                                if (enNutPos == SteelSpliceJoint.SpliceJointInfo.BoltNutPos.FLANGE_INSIDE)
                                {
                                    if (kind == 0)
                                        vec = newMat.BasisZ.Negate();
                                    else
                                        vec = newMat.BasisZ;
                                }
                                else
                                {
                                    if (kind == 0)
                                        vec = newMat.BasisZ;
                                    else
                                        vec = newMat.BasisZ.Negate();
                                }
                            }
                        }
                        // A new wrapper per bolt point; every one is appended below regardless of
                        // whether a DirectShape was produced.
                        SteelBolt rvBolt = new SteelBolt();

                        if (dsType != null)
                        {
                            // A prepared bolt type receives the negated direction, while the
                            // parametric builder below receives vec as is.
                            rvBolt.CreateDirectShape(rvtDoc, dsType, strFModelName, pnt_2, dir1, dir2, vec.Negate(),
                                paramDic, false, null);
                        }
                        else
                        {
                            // Parametric bolt built from diameter and grip length with the third
                            // numeric argument 0, using the bolt name as type name.
                            rvBolt.CreateDirectShape(rvtDoc, dBoltDiameter, boltT, 0, strFModelName, pnt_2,
                                dir1, dir2, vec, paramDic, null);
                        }

                        // Appended without checking the created instance, unlike CreateBolt.
                        if (kind == 0)
                        {
                            TopBoltList.Add(rvBolt);
                        }
                        else if (kind == 1)
                        {
                            BottomBoltList.Add(rvBolt);
                        }
                        else
                        {
                            WebBoltList.Add(rvBolt);
                        }
                    }
                }
            }

            // Always 0.
            return 0;
        }

        // スプライスジョイントのボルトの生成(ダイレクトシェイプ用)
        public int CreateBoltDirectShape(Document rvtDoc, int nInstType, double[] dInstT,
            Transform InstMat, XYZ jointPos, XYZ[] splPosList, SpliceJointInfo spliceJnt, Transaction trans)
        {
            // Delegates with a null face list, which sends the main overload down the point-only
            // base lookup.
            return CreateBoltDirectShape(rvtDoc, nInstType, dInstT, InstMat, jointPos, splPosList, null, spliceJnt, trans);
        }
        #endregion
    }
}
