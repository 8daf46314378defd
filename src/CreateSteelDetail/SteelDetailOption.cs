/*
 * Holds one shared set of steel-detail import options. A private constructor fills in defaults,
 * the static Instance is the only object, and Set overwrites every option except AnalysisMode at
 * once from the option dialog's results. SetSystemCommonInit builds a message naming the project,
 * the mapping file and the family type, and reports whether mapping definitions are loaded. LogOut
 * then writes that message and every public option to a log. Because the instance is static,
 * values stay until the next Set or setter call.
 */
using System.Collections.Generic;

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
            /// <summary>
            /// Numbering starts at 1 and there is no zero member. ExclustionBuzai holds a named
            /// value only because the constructor and Set both assign one.
            /// </summary>
            All = 1,                //!< 連携対象外の部材を全て除く
            Analytical = 2,         //!< 連携対象外の部材を除く(解析モデルの連携)
        }

        /// <summary>
        /// Created once by the static initializer when the class is first used. Every caller of
        /// Instance shares this object and its settings.
        /// </summary>
        private static readonly SteelDetailOption m_instance = new SteelDetailOption();

        /// <summary>
        /// 唯一のインスタンス
        /// </summary>
        public static SteelDetailOption Instance { get { return m_instance; } }

        /// <summary>
        /// Properties not assigned here keep the language defaults. AnalysisOffNoLink,
        /// LevelPriority, AutoMidBeam, CreateDumGrid, CreateBraceGrid, ModelOnly and PlanLink start
        /// false. GirderUseLevelAlw and CreateDumLevel start at value 0, which is Use and All.
        /// </summary>
        private SteelDetailOption()
        {
            AutoAnalysis = true;
            JointBolt = enJointBolt.BoltFamily;
            // The property is an int, so the enum is cast on the way in, and readers must cast it
            // back to enAnalysis.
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
            // Strings and the list start as empty values rather than null. Set can later replace
            // them with whatever the caller passes, including null.
            PlanLinkPath = string.Empty;
            PlanLinkList = new List<string>();
            ViewOrgName = string.Empty;
            ViewNewName = string.Empty;
            BplViewName = string.Empty;
            BplSelViewName = string.Empty;
        }

        public bool AutoAnalysis { get; set; }              //!< 解析モデルを自動作成する場合true
        public enJointBolt JointBolt { get; set; }          //!< 継手ボルトの作成方法
        /// <summary>
        /// Set has no parameter for this, so it keeps the constructor's Original unless it is
        /// assigned through its setter directly.
        /// </summary>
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
            // The dialog's flag is mapped to the enum: true gives Analytical (2) and false gives
            // All (1). No other value can be set through Set.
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
            // The caller's list object itself is stored, not a copy. Later changes to that list
            // therefore show up in PlanLinkList and in the log.
            PlanLinkList = planLinkList;
            ViewOrgName = viewOrgName;
            ViewNewName = viewNewName;
            BplViewName = bplViewName;
            BplSelViewName = bplSelViewName;
        }

        /// <summary>
        /// システム共通の設定で使用するマッピングファイルを確認する
        /// </summary>
        /// <param name="sysCommon">システム共通の設定</param>
        /// <param name="doc">ドキュメント</param>
        /// <param name="sMsgSteelFile">[out]使用するマッピングファイルのメッセージ</param>
        /// <returns>マッピングファイルの定義が読み込まれている場合true</returns>
        public bool SetSystemCommonInit(SteelSystemCommon sysCommon, Autodesk.Revit.DB.Document doc, out string sMsgSteelFile)
        {
            // This method only builds the message and changes nothing on this object. sysCommon
            // supplies the mapping file parameter and the family type name, and doc supplies only
            // its title.
            sMsgSteelFile = string.Format("プロジェクト：{0}　マッピングファイル：{1}（{2}）", doc.Title,
                sysCommon.GetParamValue(SteelSystemCommon.ParamKey.STEEL_DEFINE_XML), SteelSystemCommon.GetFamilyTypeName(sysCommon.UseFamilyType));
            // Returns true when SteelDefine.Instance holds at least one family entry; an empty
            // list means no mapping definition is loaded. The result is meant to be passed to
            // LogOut as bInit.
            return SteelDefine.Instance.GetFamilyList().Count > 0;
        }

        /// <summary>
        /// オプションの設定値をログに出力する
        /// </summary>
        /// <param name="sMsg">マッピングファイルのメッセージ(SetSystemCommonInit)</param>
        /// <param name="logOut">ログ</param>
        /// <param name="bInit">マッピングファイルの定義が読み込まれている場合true</param>
        /// <param name="sHeader">見出しの後に付ける文字列</param>
        public void LogOut(string sMsg, RvCommon.RvLogOut logOut, bool bInit, string sHeader)
        {
            logOut.Trace(logOut.OutLevel, 0, "■■■■鉄骨詳細自動生成 - オプション,{0}", sHeader);
            // When bInit is false, a note saying that no mapping definition exists follows the
            // message. Otherwise the second field is empty.
            logOut.Trace(logOut.OutLevel, 0, "{0},{1}", sMsg, bInit ? string.Empty : "マッピングファイルの定義がありません");
            // Reflection picks up every public instance property, so a newly added option is
            // logged without editing this loop. BindingFlags.Instance keeps the static Instance
            // out.
            foreach (System.Reflection.PropertyInfo option in GetType().GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance))
            {
                object value = option.GetValue(this);
                // A List<string> is joined with commas, so PlanLinkList holding A.dwg and B.dwg is
                // written with "{0},{1}" as PlanLinkList,A.dwg,B.dwg. A null list fails the type
                // test and is passed on as null, and every other value is passed unchanged as an
                // object.
                logOut.Trace(logOut.OutLevel, 0, "{0},{1}", option.Name, value is List<string> list ? string.Join(",", list) : value);
            }
        }
    }
}
