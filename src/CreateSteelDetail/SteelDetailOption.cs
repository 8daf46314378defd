using System.Collections.Generic;
using System.Globalization;

namespace CreateSteelDetail
{
    /// <summary>
    /// 鉄骨詳細作成のオプション（Revitセッション中保持）
    /// </summary>
    public class SteelDetailOption
    {
        /// <summary>
        /// 継手ボルトの作成方法
        /// </summary>
        public enum enJointBolt
        {
            BoltNone = 0,           //!< ボルトを作成しない
            BoltFamily = 1,         //!< ボルトファミリで作成
            BoltDirectShape = 2,    //!< DirectShapeで作成
            CurveBolt = 3,          //!< 線分で作成
        }

        /// <summary>
        /// 解析モデルの作成方法
        /// </summary>
        public enum enAnalysis
        {
            Original = 0,           //!< 元の解析モデルを使用
            Regen = 1,              //!< 解析モデルを再作成
            NoRegen = 2,            //!< 解析モデルを再作成しない
        }

        /// <summary>
        /// 大梁の節点にレベルを使うか
        /// </summary>
        public enum enGirderUseLevelAlw
        {
            Use = 0,                //!< 許容値内のレベルを使う
            NoUse = 1,              //!< レベルを使わない
        }

        /// <summary>
        /// ダミーレベル(柱の端部の高さにレベルがない場合に一時的に作成するレベル)の作成
        /// </summary>
        public enum enDumLevel
        {
            All = 0,                //!< 全ての本柱の端部で作成する
            Option = 1,             //!< 作成を指定した本柱の端部のみ作成する
            None = 2,               //!< 作成しない
        }

        /// <summary>
        /// 中間梁の判定
        /// </summary>
        public enum enBeamMiddle
        {
            All = 0,                //!< 全ての梁を判定する
            Middle = 1,             //!< 中間梁の属性の梁のみ
        }

        /// <summary>
        /// 連携対象外の部材の除外(GetExportTargetFamilyのpCheckFamily)
        /// </summary>
        public enum enExclusion
        {
            All = 1,                //!< 連携対象外の部材を全て除く
            Analytical = 2,         //!< 連携対象外の部材を除く(解析モデルの連携)
        }

        private static readonly SteelDetailOption m_instance = new SteelDetailOption();

        /// <summary>
        /// 唯一のインスタンス
        /// </summary>
        public static SteelDetailOption Instance { get { return m_instance; } }

        private SteelDetailOption()
        {
            AutoAnalysis = true;
            JointBolt = enJointBolt.BoltFamily;
            AnalysisMode = (int)enAnalysis.Original;
            GridAlw = 100.0;
            EditColm = true;
            EditGirder = true;
            EditBrace = true;
            CreateAssembly = true;
            BraceCheck = true;
            BraceAlw = 50.0;
            LevelAlw = 100.0;
            AutoBracePos = true;
            JudgeBeamMiddle = enBeamMiddle.All;
            ExclustionBuzai = enExclusion.All;
            PlanLinkPath = string.Empty;
            PlanLinkList = new List<string>();
            ViewOrgName = string.Empty;
            ViewNewName = string.Empty;
            BplViewName = SteelSystemCommon.ParamKey.BPL_CONFVIEW_NAME.Default;
            BplSelViewName = SteelSystemCommon.ParamKey.BPL_CONFVIEW_NAME_SEL.Default;
        }

        public bool AutoAnalysis { get; set; }              //!< 解析モデルを自動作成する場合true
        public enJointBolt JointBolt { get; set; }          //!< 継手ボルトの作成方法
        public int AnalysisMode { get; set; }               //!< 解析モデルの作成方法(enAnalysis)
        public double GridAlw { get; set; }                 //!< 通り芯の丸めの許容値(mm)
        public bool EditColm { get; set; }                  //!< 取り込みで柱を編集する場合true
        public bool EditGirder { get; set; }                //!< 取り込みで梁を編集する場合true
        public bool EditBrace { get; set; }                 //!< 取り込みでブレースを編集する場合true
        public bool CreateAssembly { get; set; }            //!< 詳細部材をアセンブリ化する場合true
        public bool BraceCheck { get; set; }                //!< ブレースの交点をチェックする場合true
        public double BraceAlw { get; set; }                //!< ブレースの位置の許容値(mm)
        public double LevelAlw { get; set; }                //!< レベルの許容値(mm)
        public bool AutoBracePos { get; set; }              //!< ブレースの位置を自動で補正する場合true
        public bool AnalysisOffNoLink { get; set; }         //!< 解析モデルがオフの部材を連携対象外とする場合true
        public bool LevelPriority { get; set; }             //!< 階(レベル)を優先する場合true
        public enGirderUseLevelAlw GirderUseLevelAlw { get; set; } //!< 大梁の節点にレベルを使うか
        public bool AutoMidBeam { get; set; }               //!< 中間梁を自動で判定する場合true
        public bool CreateDumGrid { get; set; }             //!< ダミー通り芯を作成する場合true
        public bool CreateBraceGrid { get; set; }           //!< ブレースの補助通り芯を作成する場合true
        public enDumLevel CreateDumLevel { get; set; }      //!< ダミーレベルの作成
        public enExclusion ExclustionBuzai { get; set; }    //!< 連携対象外の部材の除外
        public enBeamMiddle JudgeBeamMiddle { get; set; }   //!< 中間梁の判定
        public bool ModelOnly { get; set; }                 //!< 部材のみで詳細部材を作成しない場合true
        public bool PlanLink { get; set; }                  //!< 図面(DWG)を製図ビューにリンクする場合true
        public string PlanLinkPath { get; set; }            //!< リンクする図面のフォルダ
        public List<string> PlanLinkList { get; set; }      //!< リンクする図面のファイル
        public string ViewOrgName { get; set; }             //!< 図面をリンクする製図ビューのビュータイプ名
        public string ViewNewName { get; set; }             //!< 図面をリンクする製図ビューの名称
        public string BplViewName { get; set; }             //!< BPL確認用ビューの名称
        public string BplSelViewName { get; set; }          //!< BPL確認用ビューの名称(選択部材)

        /// <summary>
        /// システム共通設定からオプションの初期値(通り芯・レベルの丸めの許容値、BPL確認用ビューの名称)を設定する
        /// </summary>
        /// <param name="sc">システム共通設定</param>
        /// <param name="doc">ドキュメント(保存済みの場合はプロジェクト毎の設定を使う)</param>
        /// <param name="sMsg">[out]使用するマッピングファイルとファミリの仕様</param>
        /// <returns>アセンブリロール名称のプレフィックスが全て設定されていて、詳細部材をアセンブリ化できる場合true</returns>
        public bool SetSystemCommonInit(SteelSystemCommon sc, Autodesk.Revit.DB.Document doc, out string sMsg)
        {
            if (doc != null && !string.IsNullOrEmpty(doc.PathName))
            {
                sc.LoadProjectXml(doc.PathName);
            }
            double dVal;
            if (double.TryParse(sc.GetParamValue(SteelSystemCommon.ParamKey.TOURI_MARUME_ALW), NumberStyles.Float, CultureInfo.InvariantCulture, out dVal))
            {
                GridAlw = dVal;
            }
            if (double.TryParse(sc.GetParamValue(SteelSystemCommon.ParamKey.KAI_MARUME_ALW), NumberStyles.Float, CultureInfo.InvariantCulture, out dVal))
            {
                LevelAlw = dVal;
            }
            BplViewName = sc.GetParamValue(SteelSystemCommon.ParamKey.BPL_CONFVIEW_NAME);
            BplSelViewName = sc.GetParamValue(SteelSystemCommon.ParamKey.BPL_CONFVIEW_NAME_SEL);
            sMsg = string.Format("マッピングファイル：{0}（{1}）", sc.GetParamValue(SteelSystemCommon.ParamKey.STEEL_DEFINE_XML),
                SteelSystemCommon.GetFamilyTypeName(sc.UseFamilyType));

            SteelSystemCommon.ParamKey[] prefixes =
            {
                SteelSystemCommon.ParamKey.ASSEMBLY_PREFIX_GJ, SteelSystemCommon.ParamKey.ASSEMBLY_PREFIX_BJ, SteelSystemCommon.ParamKey.ASSEMBLY_PREFIX_CJ,
                SteelSystemCommon.ParamKey.ASSEMBLY_PREFIX_PJ, SteelSystemCommon.ParamKey.ASSEMBLY_PREFIX_VJ, SteelSystemCommon.ParamKey.ASSEMBLY_PREFIX_GGJ,
                SteelSystemCommon.ParamKey.ASSEMBLY_PREFIX_BGJ, SteelSystemCommon.ParamKey.ASSEMBLY_PREFIX_CGJ, SteelSystemCommon.ParamKey.ASSEMBLY_PREFIX_PGJ,
                SteelSystemCommon.ParamKey.ASSEMBLY_PREFIX_VGJ, SteelSystemCommon.ParamKey.ASSEMBLY_PREFIX_PZ, SteelSystemCommon.ParamKey.ASSEMBLY_PREFIX_BPL,
                SteelSystemCommon.ParamKey.ASSEMBLY_PREFIX_DUMBPL,
            };
            foreach (SteelSystemCommon.ParamKey key in prefixes)
            {
                if (string.IsNullOrWhiteSpace(sc.GetParamValue(key)))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// オプションを設定する(鉄骨詳細作成・取り込みのオプション画面の結果)
        /// </summary>
        public void Set(double gridAlw, double levelAlw, bool autoAnalysis, bool autoBracePos, bool analysisOffNoLink, bool levelPriority,
            enGirderUseLevelAlw girderUseLevelAlw, bool autoMidBeam, bool createDumGrid, bool createBraceGrid, enDumLevel createDumLevel,
            bool bExclusionAnalytical, enBeamMiddle judgeBeamMiddle, bool modelOnly,
            bool editColm, bool editGirder, bool editBrace, enJointBolt jointBolt, bool braceCheck, double braceAlw, bool createAssembly,
            bool planLink, string planLinkPath, List<string> planLinkList, string viewOrgName, string viewNewName,
            string bplViewName, string bplSelViewName)
        {
            GridAlw = gridAlw;
            LevelAlw = levelAlw;
            AutoAnalysis = autoAnalysis;
            AutoBracePos = autoBracePos;
            AnalysisOffNoLink = analysisOffNoLink;
            LevelPriority = levelPriority;
            GirderUseLevelAlw = girderUseLevelAlw;
            AutoMidBeam = autoMidBeam;
            CreateDumGrid = createDumGrid;
            CreateBraceGrid = createBraceGrid;
            CreateDumLevel = createDumLevel;
            ExclustionBuzai = bExclusionAnalytical ? enExclusion.Analytical : enExclusion.All;
            JudgeBeamMiddle = judgeBeamMiddle;
            ModelOnly = modelOnly;
            EditColm = editColm;
            EditGirder = editGirder;
            EditBrace = editBrace;
            JointBolt = jointBolt;
            BraceCheck = braceCheck;
            BraceAlw = braceAlw;
            CreateAssembly = createAssembly;
            PlanLink = planLink;
            PlanLinkPath = planLinkPath;
            PlanLinkList = planLinkList;
            ViewOrgName = viewOrgName;
            ViewNewName = viewNewName;
            BplViewName = bplViewName;
            BplSelViewName = bplSelViewName;
        }
    }
}
