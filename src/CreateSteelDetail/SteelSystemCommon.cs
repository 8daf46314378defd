/*
 * Stores the program settings in SteelSystemCommon.xml in a given folder, optionally overlaid by a
 * per-project file next to the project, and serves them through one shared instance. Each setting
 * is a ParamKey that names an element, the section element that holds it, and a default value.
 * Lookups try the project document, then the folder document, then the default. LoadXml must run
 * before LoadProjectXml, because LoadXml drops any project settings. Writers update the in-memory
 * folder document and save it at once, and update the project file only when asked and a project
 * path is known. The Param…IO methods pack groups of values into several keys or separated
 * strings; nIO 1 writes and any other value reads.
 */
using System;
using System.IO;
using System.Xml.Linq;

/// <summary>
/// システム共通設定(アセンブリフォルダの設定XML)の読み書き
/// </summary>
public class SteelSystemCommon
{
    /// <summary>
    /// 設定XMLファイル名
    /// </summary>
    public const string XmlFileName = "SteelSystemCommon.xml";

    /// <summary>
    /// 設定のセクション名
    /// </summary>
    public enum SectionName
    {
        /// <summary>
        /// Member names become XML element names through ToString, so renaming a member moves its
        /// settings to a new, empty section.
        /// </summary>
        Common,         //!< 共通
        FamilySpec,     //!< ファミリ仕様
        ExportSpec,     //!< 出力仕様
        DetailSpec,     //!< 詳細部材仕様(アセンブリ・部材種別のプレフィックス)
        DetailView,     //!< 詳細部材の表示／非表示
        EditSetInfo,    //!< 属性確認の表示色
        JudgeResultColor, //!< 判定結果の表示色
        ToolSpec,       //!< ツール(解析モデル)の設定
        DetailTag,      //!< 詳細部材タグ
    }

    /// <summary>
    /// 設定の入出力(Param～IOの引数)
    /// </summary>
    public enum eIOAct
    {
        /// <summary>
        /// Only ParamDetailTagIO compares against these members; the other IO methods test for the
        /// literal 1 and treat any other value as a read.
        /// </summary>
        READ = 0,       //!< 読み込み
        WRITE = 1,      //!< 書き込み
    }

    /// <summary>
    /// 詳細部材タグのファミリの種類
    /// </summary>
    public enum FamilyCategory
    {
        SPL_PROJECT,    //!< スプライス継手用(アセンブリタグ)
        PL_PROJECT,     //!< PL用(構造接合プレートタグ)
    }

    /// <summary>
    /// 利用するファミリの仕様
    /// </summary>
    public enum UseFamilyTypeMode
    {
        /// <summary>
        /// GetFamilyTypeMode yields only RUG2018, RUG2019 or RUG2022; the other members appear only
        /// if they are assigned to UseFamilyType directly.
        /// </summary>
        RUG2010 = -2,
        RUG2014 = -1,
        RUG2018 = 0,    //!< 旧ファミリ仕様
        RUG2019 = 1,    //!< BIMS製準拠
        RUG2022 = 2,    //!< RUG2022準拠
    }

    /// <summary>
    /// 連携処理の実行モード
    /// </summary>
    public enum ExecuteMode
    {
        /// <summary>
        /// GetLogFile appends any member other than None to the log file name by its member name.
        /// </summary>
        None,           //!< 指定なし(コマンドからの単独実行)
        Detail,         //!< 詳細生成
        Create,         //!< 新規作成
        ReadStb,        //!< 連携データ読み込み
        Skeleton,       //!< 詳細プログラムからの起動(連携データとCBR)
        SkeletonCst,    //!< 詳細プログラムからの起動(連携データのみ)
        SkeletonCbr,    //!< 詳細プログラムからの起動(CBRのみ)
    }

    /// <summary>
    /// ログを出力するコマンド(ログファイル名に付ける)
    /// </summary>
    public enum CommandCode
    {
        /// <summary>
        /// GetLogFile always appends this name, for example model_Export.log.
        /// </summary>
        Import,         //!< インポート
        Export,         //!< エクスポート
        SkeletonCst,    //!< 詳細プログラムからのインポート
        MasterSet,      //!< マスター設定
    }

    /// <summary>
    /// 設定のキー(セクションと初期値を持つ)
    /// </summary>
    public sealed class ParamKey
    {
        /// <summary>
        /// Name is the element name inside the section element, and Section is the default section
        /// used by GetParamValue and by SaveParam when no section name is passed.
        /// </summary>
        public string Name { get; private set; }             //!< キー名
        public SectionName Section { get; private set; }     //!< セクション
        public string Default { get; private set; }          //!< 初期値

        /// <summary>
        /// The constructor is private, so the set of keys is fixed by the static fields below.
        /// </summary>
        private ParamKey(string name, SectionName section, string sDefault)
        {
            Name = name;
            Section = section;
            Default = sDefault;
        }

        /// <summary>
        /// Returning Name makes "{0}" in the log trace calls print the key name, for example
        /// TOOL_RELEASE_TYPE.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }

        public static readonly ParamKey UPDATE_POPUP = new ParamKey("UPDATE_POPUP", SectionName.Common, "1");
        public static readonly ParamKey FAMILY_PATH = new ParamKey("FAMILY_PATH", SectionName.FamilySpec, "");
        /// <summary>
        /// LoadXml and LoadProjectXml read this key to choose UseFamilyType.
        /// </summary>
        public static readonly ParamKey STEEL_DEFINE_XML = new ParamKey("STEEL_DEFINE_XML", SectionName.FamilySpec, "");
        public static readonly ParamKey TAG_DEF_FAMILY_DIR = new ParamKey("TAG_DEF_FAMILY_DIR", SectionName.FamilySpec, "");   //!< 標準タグのフォルダ
        public static readonly ParamKey TOOLTIP_SCALE = new ParamKey("TOOLTIP_SCALE", SectionName.Common, "1");              //!< ツールチップの画像の拡大率

        // 属性設定(柱)の前回値
        public static readonly ParamKey POST_PARAM = new ParamKey("POST_PARAM", SectionName.FamilySpec, "1");                        //!< 間柱の部材用途を設定する
        public static readonly ParamKey SETATR_COLM_GRP = new ParamKey("SETATR_COLM_GRP", SectionName.FamilySpec, "0");              //!< 柱をグループ化(自動レベル)する
        public static readonly ParamKey SETATR_POST_GRP = new ParamKey("SETATR_POST_GRP", SectionName.FamilySpec, "1");              //!< 間柱を設定する
        public static readonly ParamKey SETATR_COLM_AUTOLEVEL = new ParamKey("SETATR_COLM_AUTOLEVEL", SectionName.FamilySpec, "0");  //!< 自動レベル

        // 属性設定(梁)の前回値
        public static readonly ParamKey MIDDLE_PARAM = new ParamKey("MIDDLE_PARAM", SectionName.FamilySpec, "0");                    //!< 中間梁の部材用途を設定する
        /// <summary>
        /// ParamEditMiddleBeamIO stores the five values as, for example, "50,1,0,1,0". The empty
        /// default fails its five-field check, so the caller's values are kept.
        /// </summary>
        public static readonly ParamKey SETATR_MIDDLE_AUTO = new ParamKey("SETATR_MIDDLE_AUTO", SectionName.FamilySpec, "");        //!< 中間梁の自動設定(高さの許容値mm,大梁,小梁,断面を回転した梁のみ,部材用途)
        /// <summary>
        /// ParamInputStudIO stores four fields, for example "16,100,200,2", and ignores the value
        /// unless all four parse.
        /// </summary>
        public static readonly ParamKey SETATR_STUD = new ParamKey("SETATR_STUD", SectionName.FamilySpec, "");                      //!< スタッド(径,長さ,ピッチmm,列数)

        // アセンブリロール名称のプレフィックス
        public static readonly ParamKey ASSEMBLY_PREFIX_GJ = new ParamKey("ASSEMBLY_PREFIX_GJ", SectionName.DetailSpec, "GJ");          //!< 大梁継手
        public static readonly ParamKey ASSEMBLY_PREFIX_BJ = new ParamKey("ASSEMBLY_PREFIX_BJ", SectionName.DetailSpec, "BJ");          //!< 小梁継手
        public static readonly ParamKey ASSEMBLY_PREFIX_CJ = new ParamKey("ASSEMBLY_PREFIX_CJ", SectionName.DetailSpec, "CJ");          //!< 柱継手
        public static readonly ParamKey ASSEMBLY_PREFIX_PJ = new ParamKey("ASSEMBLY_PREFIX_PJ", SectionName.DetailSpec, "PJ");          //!< 間柱継手
        public static readonly ParamKey ASSEMBLY_PREFIX_VJ = new ParamKey("ASSEMBLY_PREFIX_VJ", SectionName.DetailSpec, "VJ");          //!< ブレース継手
        public static readonly ParamKey ASSEMBLY_PREFIX_GGJ = new ParamKey("ASSEMBLY_PREFIX_GGJ", SectionName.DetailSpec, "GGJ");       //!< 大梁格点
        public static readonly ParamKey ASSEMBLY_PREFIX_BGJ = new ParamKey("ASSEMBLY_PREFIX_BGJ", SectionName.DetailSpec, "BGJ");       //!< 小梁格点
        public static readonly ParamKey ASSEMBLY_PREFIX_CGJ = new ParamKey("ASSEMBLY_PREFIX_CGJ", SectionName.DetailSpec, "CGJ");       //!< 柱格点
        public static readonly ParamKey ASSEMBLY_PREFIX_PGJ = new ParamKey("ASSEMBLY_PREFIX_PGJ", SectionName.DetailSpec, "PGJ");       //!< 間柱格点
        public static readonly ParamKey ASSEMBLY_PREFIX_VGJ = new ParamKey("ASSEMBLY_PREFIX_VGJ", SectionName.DetailSpec, "VGJ");       //!< ブレース格点
        public static readonly ParamKey ASSEMBLY_PREFIX_PZ = new ParamKey("ASSEMBLY_PREFIX_PZ", SectionName.DetailSpec, "PZ");          //!< パネルゾーン
        public static readonly ParamKey ASSEMBLY_PREFIX_BPL = new ParamKey("ASSEMBLY_PREFIX_BPL", SectionName.DetailSpec, "BPL");       //!< 柱脚
        public static readonly ParamKey ASSEMBLY_PREFIX_DUMBPL = new ParamKey("ASSEMBLY_PREFIX_DUMBPL", SectionName.DetailSpec, "DBPL"); //!< 柱脚ダミー

        // 詳細部材の種別プレフィックス
        public static readonly ParamKey TYPE_PREFIX_WPL = new ParamKey("TYPE_PREFIX_WPL", SectionName.DetailSpec, "WPL");       //!< 座金
        public static readonly ParamKey TYPE_PREFIX_JH = new ParamKey("TYPE_PREFIX_JH", SectionName.DetailSpec, "JH");          //!< 高力ボルト(格点)
        public static readonly ParamKey TYPE_PREFIX_BH = new ParamKey("TYPE_PREFIX_BH", SectionName.DetailSpec, "Bh");          //!< ボルト
        public static readonly ParamKey TYPE_PREFIX_BPL = new ParamKey("TYPE_PREFIX_BPL", SectionName.DetailSpec, "BPL");       //!< ベースプレート
        public static readonly ParamKey TYPE_PREFIX_DIA = new ParamKey("TYPE_PREFIX_DIA", SectionName.DetailSpec, "DA");        //!< ダイアフラム
        public static readonly ParamKey TYPE_PREFIX_GS = new ParamKey("TYPE_PREFIX_GS", SectionName.DetailSpec, "GS");          //!< 仕口
        public static readonly ParamKey TYPE_PREFIX_STP = new ParamKey("TYPE_PREFIX_STP", SectionName.DetailSpec, "STP");       //!< スチフナ
        public static readonly ParamKey TYPE_PREFIX_GWPL = new ParamKey("TYPE_PREFIX_GWPL", SectionName.DetailSpec, "GWPL");    //!< 仕口ウェブPL
        public static readonly ParamKey TYPE_PREFIX_GHPL = new ParamKey("TYPE_PREFIX_GHPL", SectionName.DetailSpec, "GHPL");    //!< 仕口フランジPL
        public static readonly ParamKey TYPE_PREFIX_CPLC = new ParamKey("TYPE_PREFIX_CPLC", SectionName.DetailSpec, "CG");      //!< ガセットPL(柱)
        public static readonly ParamKey TYPE_PREFIX_CPLD = new ParamKey("TYPE_PREFIX_CPLD", SectionName.DetailSpec, "BG");      //!< ガセットPL(梁)
        public static readonly ParamKey TYPE_PREFIX_CPLE = new ParamKey("TYPE_PREFIX_CPLE", SectionName.DetailSpec, "VGV");     //!< ガセットPL(ブレース)
        public static readonly ParamKey TYPE_PREFIX_DUMPL = new ParamKey("TYPE_PREFIX_DUMPL", SectionName.DetailSpec, "DUMPL"); //!< リブ等の補強PL
        public static readonly ParamKey TYPE_PREFIX_CHPL = new ParamKey("TYPE_PREFIX_CHPL", SectionName.DetailSpec, "CHPL");    //!< スプライスPL
        public static readonly ParamKey TYPE_PREFIX_CWPL = new ParamKey("TYPE_PREFIX_CWPL", SectionName.DetailSpec, "CWPL");    //!< スプライスウェブPL
        public static readonly ParamKey TYPE_PREFIX_HPL = new ParamKey("TYPE_PREFIX_HPL", SectionName.DetailSpec, "HPL");       //!< 水平PL
        public static readonly ParamKey TYPE_PREFIX_CPLG = new ParamKey("TYPE_PREFIX_CPLG", SectionName.DetailSpec, "CPLG");    //!< ガセットPL(その他)

        // 詳細部材のタイプ名称(記号)のプレフィックス。空の場合は命名しない
        public static readonly ParamKey NAMING_ABOLT = new ParamKey("NAMING_ABOLT", SectionName.DetailSpec, "ABL");    //!< アンカーボルト
        public static readonly ParamKey NAMING_BPL = new ParamKey("NAMING_BPL", SectionName.DetailSpec, "BP");       //!< ベースプレート
        public static readonly ParamKey NAMING_DIA = new ParamKey("NAMING_DIA", SectionName.DetailSpec, "DA");       //!< ダイアフラム
        public static readonly ParamKey NAMING_PZ_BOX = new ParamKey("NAMING_PZ_BOX", SectionName.DetailSpec, "PZB");   //!< 仕口(角形鋼管)
        public static readonly ParamKey NAMING_PZ_H = new ParamKey("NAMING_PZ_H", SectionName.DetailSpec, "PZH");     //!< 仕口(H形鋼)
        public static readonly ParamKey NAMING_PZ_PIPE = new ParamKey("NAMING_PZ_PIPE", SectionName.DetailSpec, "PZP");  //!< 仕口(鋼管)
        public static readonly ParamKey NAMING_PZ_PL = new ParamKey("NAMING_PZ_PL", SectionName.DetailSpec, "PZL");    //!< 仕口PL
        public static readonly ParamKey NAMING_BEAM_GPL = new ParamKey("NAMING_BEAM_GPL", SectionName.DetailSpec, "BG");  //!< 梁付きガセットPL
        public static readonly ParamKey NAMING_POST_GPL = new ParamKey("NAMING_POST_GPL", SectionName.DetailSpec, "CG");  //!< 柱付きガセットPL
        public static readonly ParamKey NAMING_BRACE_GPL_V = new ParamKey("NAMING_BRACE_GPL_V", SectionName.DetailSpec, "VGV"); //!< ブレースガセットPL(鉛直)
        public static readonly ParamKey NAMING_BRACE_GPL_H = new ParamKey("NAMING_BRACE_GPL_H", SectionName.DetailSpec, "VGH"); //!< ブレースガセットPL(水平)
        public static readonly ParamKey NAMING_RIB = new ParamKey("NAMING_RIB", SectionName.DetailSpec, "RB");       //!< リブPL
        public static readonly ParamKey NAMING_SPL = new ParamKey("NAMING_SPL", SectionName.DetailSpec, "SP");       //!< スプライスPL
        public static readonly ParamKey NAMING_BT = new ParamKey("NAMING_BT", SectionName.DetailSpec, "BT");        //!< BT(カットT)
        public static readonly ParamKey NAMING_CT = new ParamKey("NAMING_CT", SectionName.DetailSpec, "CT");        //!< CT形鋼
        public static readonly ParamKey NAMING_HAGOITA = new ParamKey("NAMING_HAGOITA", SectionName.DetailSpec, "HG");   //!< 羽子板
        public static readonly ParamKey NAMING_BOLT = new ParamKey("NAMING_BOLT", SectionName.DetailSpec, "BO");      //!< ボルト
        public static readonly ParamKey NAMING_HTB = new ParamKey("NAMING_HTB", SectionName.DetailSpec, "HT");       //!< 高力ボルト
        public static readonly ParamKey NAMING_PLT = new ParamKey("NAMING_PLT", SectionName.DetailSpec, "PT");       //!< プレート
        public static readonly ParamKey NAMING_JNT_CROSSSEC = new ParamKey("NAMING_JNT_CROSSSEC", SectionName.DetailSpec, "JC"); //!< 交差部継手

        // 材質名称の前後に付ける文字列
        public static readonly ParamKey MATERIAL_PREFIX = new ParamKey("MATERIAL_PREFIX", SectionName.FamilySpec, "");   //!< 材質名称の接頭辞
        public static readonly ParamKey MATERIAL_SUFFIX = new ParamKey("MATERIAL_SUFFIX", SectionName.FamilySpec, "");   //!< 材質名称の接尾辞

        // 柱脚
        public static readonly ParamKey MORTAR_THICK = new ParamKey("MORTAR_THICK", SectionName.DetailSpec, "30");    //!< ベースモルタルの厚さ(mm)
        public static readonly ParamKey DETAIL_CREATE_TYPE = new ParamKey("DETAIL_CREATE_TYPE", SectionName.DetailSpec, "0"); //!< 詳細部材の作成方法(0:ファミリ 0以外:DirectShape)

        // 取り込み
        public static readonly ParamKey PLATE_CHECK_ALW = new ParamKey("PLATE_CHECK_ALW", SectionName.DetailSpec, "2000");       //!< プレートの頂点間の距離の上限(mm)
        public static readonly ParamKey HTB_PREFIX = new ParamKey("HTB_PREFIX", SectionName.DetailSpec, "M");                    //!< 高力ボルトの記号の接頭辞
        public static readonly ParamKey ANC_PREFIX = new ParamKey("ANC_PREFIX", SectionName.DetailSpec, "AB");                   //!< アンカーボルトの記号の接頭辞
        /// <summary>
        /// GetParamEditAlw reads this key and EDIT_CUTBACK_ALW and falls back to these defaults
        /// when the stored text is not a number.
        /// </summary>
        public static readonly ParamKey EDIT_OFFSET_ALW = new ParamKey("EDIT_OFFSET_ALW", SectionName.DetailSpec, "1000");       //!< 編集で有効な柱端部のオフセットの上限(mm)
        public static readonly ParamKey EDIT_CUTBACK_ALW = new ParamKey("EDIT_CUTBACK_ALW", SectionName.DetailSpec, "50");       //!< 編集で有効なカットバックの上限(mm)
        public static readonly ParamKey BPL_CONFVIEW_NAME = new ParamKey("BPL_CONFVIEW_NAME", SectionName.DetailSpec, "BPL確認用");             //!< BPL確認用ビューの名称
        public static readonly ParamKey BPL_CONFVIEW_NAME_SEL = new ParamKey("BPL_CONFVIEW_NAME_SEL", SectionName.DetailSpec, "BPL確認用(選択)"); //!< BPL確認用ビューの名称(選択部材)
        public static readonly ParamKey BPL_CONFLEADER_ELBX = new ParamKey("BPL_CONFLEADER_ELBX", SectionName.DetailSpec, "300");    //!< BPL確認用タグの引出線の折点X(mm)
        public static readonly ParamKey BPL_CONFLEADER_ELBY = new ParamKey("BPL_CONFLEADER_ELBY", SectionName.DetailSpec, "300");    //!< BPL確認用タグの引出線の折点Y(mm)
        public static readonly ParamKey BPL_CONFLEADER_TEXTX = new ParamKey("BPL_CONFLEADER_TEXTX", SectionName.DetailSpec, "100");  //!< BPL確認用タグの文字位置X(mm)
        public static readonly ParamKey BPL_CONFLEADER_TEXTY = new ParamKey("BPL_CONFLEADER_TEXTY", SectionName.DetailSpec, "0");    //!< BPL確認用タグの文字位置Y(mm)
        // 連携データの出力
        public static readonly ParamKey TOURI_MARUME_ALW = new ParamKey("TOURI_MARUME_ALW", SectionName.ExportSpec, "100");   //!< 通り芯の丸めの許容値(mm)
        public static readonly ParamKey KAI_MARUME_ALW = new ParamKey("KAI_MARUME_ALW", SectionName.ExportSpec, "100");       //!< レベルの丸めの許容値(mm)
        public static readonly ParamKey POST_ONBEAM_ALW = new ParamKey("POST_ONBEAM_ALW", SectionName.ExportSpec, "1");       //!< 間柱が梁上にあるとみなす距離(mm)
        public static readonly ParamKey CSD_EXT_DESCRIPTION = new ParamKey("CSD_EXT_DESCRIPTION", SectionName.ExportSpec, ""); //!< 連携データの拡張の説明
        public static readonly ParamKey STB_EXT_DESCRIPTION = new ParamKey("STB_EXT_DESCRIPTION", SectionName.ExportSpec, ""); //!< ST-Bridgeの拡張の説明(連携データの説明がない場合)
        public static readonly ParamKey PZ_UPPER_ALW = new ParamKey("PZ_UPPER_ALW", SectionName.ExportSpec, "500");           //!< 個別仕口配置:柱頭から上の許容値(mm)
        public static readonly ParamKey PZ_LOWER_ALW = new ParamKey("PZ_LOWER_ALW", SectionName.ExportSpec, "500");           //!< 個別仕口配置:柱頭から下の許容値(mm)
        public static readonly ParamKey PZ_HORIZONTAL_ALW = new ParamKey("PZ_HORIZONTAL_ALW", SectionName.ExportSpec, "500"); //!< 個別仕口配置:水平方向の許容値(mm)

        // 詳細プログラムの実行
        public static readonly ParamKey LOG_LEVEL = new ParamKey("LOG_LEVEL", SectionName.Common, "1");                       //!< 詳細プログラムのログレベル(1の位を渡す)
        public static readonly ParamKey DETAIL_CMD_FILE = new ParamKey("DETAIL_CMD_FILE", SectionName.Common, "DetailCmd.txt"); //!< 共通仕様確認で詳細プログラムに渡すファイル(詳細プログラムのフォルダから)

        // 解析モデルのツール(ParamToolAutoConnectIO・ParamToolConnectChkIO・解析 端部設定)。値はカンマ区切り
        public static readonly ParamKey TOOL_AUTOCONNECT_TARGET = new ParamKey("TOOL_AUTOCONNECT_TARGET", SectionName.ToolSpec, "1,1,1,1,1,0");   //!< 自動接続の対象(本柱,間柱,大梁,小梁,ブレース,大梁⇒小梁)
        /// <summary>
        /// The fourteen defaults set the length of dAlw on read. Any stored field that is missing
        /// or not numeric is replaced by the default at the same position.
        /// </summary>
        public static readonly ParamKey TOOL_AUTOCONNECT_ALW = new ParamKey("TOOL_AUTOCONNECT_ALW", SectionName.ToolSpec,
            "500,500,500,500,500,500,1,300,5,500,500,500,500,300");                                                                              //!< 自動接続の許容値(mm、角度は度。ParamToolAutoConnectIOの順)
        public static readonly ParamKey TOOL_AUTOCONNECT_RESET = new ParamKey("TOOL_AUTOCONNECT_RESET", SectionName.ToolSpec, "0");               //!< 接続前に解析モデルを再作成する
        /// <summary>
        /// ParamToolConnectChkIO uses three fields, for example "10,1,0". With the empty default,
        /// the caller's values are kept.
        /// </summary>
        public static readonly ParamKey TOOL_CONNECTCHK = new ParamKey("TOOL_CONNECTCHK", SectionName.ToolSpec, "");                              //!< 接続チェック(許容値mm,両端部未接続,片端部未接続)
        public static readonly ParamKey TOOL_RELEASE_CHECK = new ParamKey("TOOL_RELEASE_CHECK", SectionName.ToolSpec, "1,1,1,1");                 //!< 端部設定の対象(大梁,小梁,間柱,片持ち梁)
        /// <summary>
        /// ParamToolReleaseIO writes the cantilever pin flag into both the sixth and the seventh
        /// field, and reads it as pinned only when both are 1.
        /// </summary>
        public static readonly ParamKey TOOL_RELEASE_TYPE = new ParamKey("TOOL_RELEASE_TYPE", SectionName.ToolSpec, "0,0,1,1,1,0,0");             //!< 端部設定(0:剛 1:ピン 2:溶接。大梁始端,終端,小梁,間柱始端,終端,片持ち梁始端,終端)

        // 入力画面設定値の出力(ParamSettingOutIO・ParamStbCheckIO)。値はカンマ区切り
        public static readonly ParamKey SETTING_OUT = new ParamKey("SETTING_OUT", SectionName.ToolSpec, "1,1,1,1,1,1");    //!< 出力する画面(自動生成 オプション,マスタ・変換仕様,連携チェック,通芯丸め優先設定,全部材自動接続,端部設定)
        /// <summary>
        /// ParamStbCheckIO uses the form "tolerances;default sizes;four flags", for example
        /// "10,20;100;1,0,1,1".
        /// </summary>
        public static readonly ParamKey STB_CHECK = new ParamKey("STB_CHECK", SectionName.ExportSpec, "");                //!< 連携チェック(許容値…;既定寸法…;エラー出力,連携許容,挿入位置同一,傾斜部材)
    }

    /// <summary>
    /// Created once when the type is first used; the private constructor stops any other instance
    /// from being made.
    /// </summary>
    private static readonly SteelSystemCommon m_instance = new SteelSystemCommon();

    /// <summary>
    /// 唯一のインスタンス
    /// </summary>
    public static SteelSystemCommon Instance { get { return m_instance; } }

    /// <summary>
    /// Starts as an empty root, so lookups made before LoadXml return the key defaults.
    /// </summary>
    private XDocument m_xml = new XDocument(new XElement("SteelSystemCommon"));
    /// <summary>
    /// Lookups skip this document while it is null and use the folder document only.
    /// </summary>
    private XDocument m_xmlProject = null;          //!< プロジェクト毎の設定(ない場合null)
    /// <summary>
    /// Set by LoadProjectXml even when that file does not exist yet, so a later save with bProject
    /// creates the file at this path.
    /// </summary>
    private string m_sProjectFile = string.Empty;    //!< プロジェクト毎の設定XMLのフルパス

    /// <summary>
    /// 詳細部材の表示／非表示の設定キー(ParamDetailViewIOの引数順)
    /// </summary>
    private static readonly string[] m_detailViewKeys = new string[]
    {
        "COLM_SPL", "COLM_SPL_PL", "COLM_SPL_BOLT",
        "GIRDER_SPL", "GIRDER_SPL_PL", "GIRDER_SPL_BOLT",
        "BRACE_SPL", "BRACE_SPL_PL", "BRACE_SPL_BOLT",
        "COLM_GPL", "COLM_GPL_PL", "COLM_GPL_RIB", "COLM_GPL_BOLT",
        "BEAM_GPL", "BEAM_GPL_PL", "BEAM_GPL_RIB", "BEAM_GPL_BOLT",
        "BRACE_KAME", "BRACE_KAME_PL", "BRACE_KAME_BOLT",
        "PANELZONE", "PANELZONE_PL", "PANELZONE_DIA",
        "BASE", "BASE_PL", "BASE_RIB", "BASE_ANC",
        "ETC", "ETC_PL",
    };

    /// <summary>
    /// 詳細部材タグの設定キー(ParamDetailTagIOで「TAG(ビュー)_(部位)_(区分)_」の後に付ける)
    /// </summary>
    private static readonly string[] m_detailTagKeys = new string[]
    {
        "CREATE", "SYMBOL", "TYPE", "BASE_POS", "BASE_OFS_X", "BASE_OFS_Y", "LEADER",
        "ELBOW_TYPE", "ELBOW_OFS_X", "ELBOW_OFS_Y", "LABEL_OFS_X", "LABEL_OFS_Y", "TEXT_DIR",
    };

    /// <summary>
    /// 利用するファミリの仕様
    /// </summary>
    public UseFamilyTypeMode UseFamilyType { get; set; }

    /// <summary>
    /// Private so that Instance is the only way to reach the settings.
    /// </summary>
    private SteelSystemCommon()
    {
    }

    /// <summary>
    /// フォルダの設定XMLを読み込む。ファイルがない場合は初期値を使う
    /// </summary>
    /// <param name="sPath">設定XMLのあるフォルダ</param>
    /// <returns>読み込めた場合true</returns>
    public bool LoadXml(string sPath)
    {
        string sFile = Path.Combine(sPath, XmlFileName);
        bool bRead = false;
        // Resetting first means a missing or unreadable file leaves an empty document, and every
        // lookup then falls back to the defaults.
        m_xml = new XDocument(new XElement("SteelSystemCommon"));
        if (File.Exists(sFile))
        {
            try
            {
                // If Load throws, the assignment never happens, so m_xml stays the empty document
                // from the reset.
                m_xml = XDocument.Load(sFile);
                bRead = true;
            }
            catch (Exception)
            {
                bRead = false;
            }
        }
        // Project settings from an earlier project are dropped here, so LoadProjectXml must be
        // called again after this.
        m_xmlProject = null;
        m_sProjectFile = string.Empty;
        // With no project loaded yet, the family spec is derived from the folder value or the
        // empty default.
        UseFamilyType = GetFamilyTypeMode(GetParamValue(ParamKey.STEEL_DEFINE_XML));
        return bRead;
    }

    /// <summary>
    /// 編集の許容値(mm)を取得する
    /// </summary>
    /// <param name="nIndex">0:柱端部のオフセットの上限 1:カットバックの上限</param>
    public double GetParamEditAlw(int nIndex)
    {
        // Index 0 selects the column-end offset limit; any other index selects the cutback limit.
        ParamKey key = (nIndex == 0) ? ParamKey.EDIT_OFFSET_ALW : ParamKey.EDIT_CUTBACK_ALW;
        double dValue;
        if (!double.TryParse(GetParamValue(key), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out dValue))
        {
            // The defaults "1000" and "50" always parse, so the method always returns a number.
            dValue = double.Parse(key.Default, System.Globalization.CultureInfo.InvariantCulture);
        }
        return dValue;
    }

    /// <summary>
    /// ログファイルのフルパス(基準のファイルと同じフォルダの「ファイル名_コマンド[_実行モード].log」)
    /// </summary>
    /// <param name="sBasePath">基準のファイル(プロジェクト・連携データ)</param>
    /// <param name="code">コマンド</param>
    /// <param name="mode">実行モード(None以外はファイル名に付ける)</param>
    public string GetLogFile(string sBasePath, CommandCode code, ExecuteMode mode)
    {
        // For a base file model.rvt, command Export and mode Detail, the name becomes
        // model_Export_Detail; with mode None it is model_Export.
        string sName = Path.GetFileNameWithoutExtension(sBasePath) + "_" + code.ToString();
        if (mode != ExecuteMode.None)
        {
            sName += "_" + mode.ToString();
        }
        // The log goes into the same folder as the base file.
        return Path.Combine(Path.GetDirectoryName(sBasePath), sName + ".log");
    }

    /// <summary>
    /// プロジェクト毎の設定XML(プロジェクトファイルと同じフォルダの「プロジェクト名_SteelSystemCommon.xml」)を読み込む。
    /// プロジェクトの設定はフォルダの設定より優先する
    /// </summary>
    /// <param name="sProjectPath">プロジェクトファイルのフルパス(未保存の場合は空)</param>
    /// <returns>プロジェクトの設定を読み込めた場合true</returns>
    public bool LoadProjectXml(string sProjectPath)
    {
        // Cleared first, so an unsaved project or a failed load leaves only the folder settings
        // active.
        m_xmlProject = null;
        m_sProjectFile = string.Empty;
        // An unsaved project has no path, so no project file is used and later saves touch only
        // the folder file.
        if (string.IsNullOrEmpty(sProjectPath))
        {
            return false;
        }
        // For a project file Tower.rvt, this gives Tower_SteelSystemCommon.xml in the project's
        // folder.
        m_sProjectFile = Path.Combine(Path.GetDirectoryName(sProjectPath),
            Path.GetFileNameWithoutExtension(sProjectPath) + "_" + XmlFileName);
        // The path is kept even when the file is missing, so SaveValues with bProject can create
        // it later.
        if (!File.Exists(m_sProjectFile))
        {
            return false;
        }
        try
        {
            // If parsing fails, the catch below sets the document back to null, and lookups use
            // the folder settings.
            m_xmlProject = XDocument.Load(m_sProjectFile);
        }
        catch (Exception)
        {
            m_xmlProject = null;
            return false;
        }
        // Derived again because the project file may override STEEL_DEFINE_XML.
        UseFamilyType = GetFamilyTypeMode(GetParamValue(ParamKey.STEEL_DEFINE_XML));
        return true;
    }

    /// <summary>
    /// マッピングファイル名からファミリの仕様を求める
    /// </summary>
    private static UseFamilyTypeMode GetFamilyTypeMode(string sDefineXml)
    {
        // The comparison ignores case. Any name that matches neither resource string, including an
        // unset key, gives RUG2018.
        if (string.Compare(sDefineXml, CreateSteelDetail.Properties.Resources.MAPPING_TYPE_BIMSUMMIT, true) == 0)
        {
            return UseFamilyTypeMode.RUG2019;
        }
        if (string.Compare(sDefineXml, CreateSteelDetail.Properties.Resources.MAPPING_TYPE_RUG2022, true) == 0)
        {
            return UseFamilyTypeMode.RUG2022;
        }
        return UseFamilyTypeMode.RUG2018;
    }

    /// <summary>
    /// ファミリの仕様の表示名を取得する
    /// </summary>
    public static string GetFamilyTypeName(UseFamilyTypeMode mode)
    {
        // RUG2010, RUG2014 and RUG2018 all fall into the default branch.
        switch (mode)
        {
        case UseFamilyTypeMode.RUG2019:
            return "BIMS製準拠";
        case UseFamilyTypeMode.RUG2022:
            return "RUG2022準拠";
        default:
            return "旧ファミリ仕様";
        }
    }

    /// <summary>
    /// 設定値を取得する。設定がない場合は初期値
    /// </summary>
    public string GetParamValue(ParamKey key)
    {
        // The section comes from the key itself; values saved under another section name through
        // the overloads that take a section are not found here.
        return GetValue(key.Section.ToString(), key.Name, key.Default);
    }

    /// <summary>
    /// 設定値を取得する。設定がない場合は初期値
    /// </summary>
    /// <param name="key">キー</param>
    /// <param name="bOn">[out]値が0以外の数値の場合true</param>
    public string GetParamValue(ParamKey key, out bool bOn)
    {
        string sValue = GetParamValue(key);
        int nVal;
        // "1" and "2" give true; "0", "" and "abc" give false, since the text must parse as an
        // integer and be nonzero.
        bOn = int.TryParse(sValue, out nVal) && nVal != 0;
        return sValue;
    }

    /// <summary>
    /// 設定値を取得する。プロジェクトの設定、フォルダの設定、初期値の順に探す
    /// </summary>
    private string GetValue(string sSection, string sName, string sDefault)
    {
        XElement elem = null;
        if (m_xmlProject != null)
        {
            // The null-conditional operator covers a missing section, so a missing section and a
            // missing key both leave elem null.
            elem = m_xmlProject.Root.Element(sSection)?.Element(sName);
        }
        if (elem == null)
        {
            // Consulted only when the project has no element, so an element that is present but
            // empty in the project still overrides the folder value with "".
            elem = m_xml.Root.Element(sSection)?.Element(sName);
        }
        // Only a missing element falls back to the default; an element with empty text returns "".
        return elem == null ? sDefault : elem.Value;
    }

    /// <summary>
    /// XMLのセクションに値を設定する
    /// </summary>
    private static void SetValue(XDocument xml, string sSection, string sName, string sValue)
    {
        // Section elements are created when they are first written, so a fresh file grows sections
        // as settings are saved.
        XElement sec = xml.Root.Element(sSection);
        if (sec == null)
        {
            sec = new XElement(sSection);
            xml.Root.Add(sec);
        }
        // SetElementValue adds the child or replaces its text. A null value removes the element,
        // so the next read returns the default.
        sec.SetElementValue(sName, sValue);
    }

    /// <summary>
    /// 設定値を変更し、フォルダの設定XMLに保存する
    /// </summary>
    /// <param name="sPath">設定XMLのあるフォルダ</param>
    /// <param name="key">キー</param>
    /// <param name="section">セクション</param>
    /// <param name="value">値</param>
    public void SaveParam<T>(string sPath, ParamKey key, SectionName section, T value)
    {
        // Converts with the invariant culture, so 1.5 is stored as "1.5". Only the folder document
        // is written, under the section passed in rather than the key's own section.
        SetValue(m_xml, section.ToString(), key.Name, Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
        // The whole folder document is saved on every call.
        m_xml.Save(Path.Combine(sPath, XmlFileName));
    }

    /// <summary>
    /// 設定値(文字列)を変更し、フォルダの設定XMLに保存する。
    /// bProjectがtrueで読み込み済みのプロジェクトがある場合はプロジェクトの設定XMLにも保存する
    /// </summary>
    /// <param name="sPath">設定XMLのあるフォルダ</param>
    /// <param name="key">キー</param>
    /// <param name="sValue">値</param>
    /// <param name="bProject">プロジェクトの設定XMLにも保存する場合true</param>
    /// <param name="sSection">セクション名(nullの場合はキーのセクション)</param>
    public void SaveParam(string sPath, ParamKey key, string sValue, bool bProject = true, string sSection = null)
    {
        // A null or empty section name selects the key's own section.
        string sec = string.IsNullOrEmpty(sSection) ? key.Section.ToString() : sSection;
        SaveValues(sPath, sec, new[] { key.Name }, new[] { sValue }, bProject);
    }

    /// <summary>
    /// セクションの設定値を変更し、フォルダの設定XMLに保存する。
    /// bProjectがtrueで読み込み済みのプロジェクトがある場合はプロジェクトの設定XMLにも保存する
    /// </summary>
    /// <param name="sPath">設定XMLのあるフォルダ</param>
    /// <param name="sSection">セクション名</param>
    /// <param name="names">キーの名前</param>
    /// <param name="values">値</param>
    /// <param name="bProject">プロジェクトの設定XMLにも保存する場合true</param>
    private void SaveValues(string sPath, string sSection, string[] names, string[] values, bool bProject)
    {
        // names and values are parallel arrays; entry i of values is stored under the element
        // named by entry i of names.
        for (int i = 0; i < names.Length; i++)
        {
            SetValue(m_xml, sSection, names[i], values[i]);
        }
        // The folder file is always saved, whether or not the project file is updated.
        m_xml.Save(Path.Combine(sPath, XmlFileName));
        // The project copy is written only when asked and a project path exists, that is, after a
        // LoadProjectXml call with a saved project path.
        if (bProject && !string.IsNullOrEmpty(m_sProjectFile))
        {
            if (m_xmlProject == null)
            {
                // If the project file did not exist or failed to load, a new document is started,
                // so the saved project file holds only the keys written through this path.
                m_xmlProject = new XDocument(new XElement("SteelSystemCommon"));
            }
            for (int i = 0; i < names.Length; i++)
            {
                SetValue(m_xmlProject, sSection, names[i], values[i]);
            }
            m_xmlProject.Save(m_sProjectFile);
        }
    }

    /// <summary>
    /// 詳細部材の表示／非表示の設定を読み書きする
    /// </summary>
    /// <param name="nIO">0:読み込み(設定がない項目は引数の値のまま) 1:書き込み</param>
    /// <param name="sPath">設定XMLのあるフォルダ</param>
    public void ParamDetailViewIO(int nIO, string sPath,
        ref bool colmSpl, ref bool colmSplPl, ref bool colmSplBolt,
        ref bool girderSpl, ref bool girderSplPl, ref bool girderSplBolt,
        ref bool braceSpl, ref bool braceSplPl, ref bool braceSplBolt,
        ref bool colmGpl, ref bool colmGplPl, ref bool colmGplRib, ref bool colmGplBolt,
        ref bool beamGpl, ref bool beamGplPl, ref bool beamGplRib, ref bool beamGplBolt,
        ref bool braceKame, ref bool braceKamePl, ref bool braceKameBolt,
        ref bool panelZone, ref bool panelZonePl, ref bool panelZoneDia,
        ref bool baseParts, ref bool basePl, ref bool baseRib, ref bool baseAnc,
        ref bool etc, ref bool etcPl)
    {
        // Copies the ref arguments into an array in the same order as m_detailViewKeys; the two
        // lists must stay aligned one to one, 29 entries each.
        bool[] flags = new bool[]
        {
            colmSpl, colmSplPl, colmSplBolt, girderSpl, girderSplPl, girderSplBolt,
            braceSpl, braceSplPl, braceSplBolt, colmGpl, colmGplPl, colmGplRib, colmGplBolt,
            beamGpl, beamGplPl, beamGplRib, beamGplBolt, braceKame, braceKamePl, braceKameBolt,
            panelZone, panelZonePl, panelZoneDia, baseParts, basePl, baseRib, baseAnc, etc, etcPl,
        };
        string sSection = SectionName.DetailView.ToString();
        if (nIO == 1)
        {
            // 書き込み("1"/"0")
            SaveValues(sPath, sSection, m_detailViewKeys, Array.ConvertAll(flags, b => b ? "1" : "0"), false);
            // The flags are written to the folder file only, never to the project file.
            return;
        }

        // 読み込み(数値でない値は引数の値のまま)
        for (int i = 0; i < flags.Length; i++)
        {
            int nVal;
            // The empty fallback never parses, so a missing key keeps the incoming argument. Any
            // nonzero integer, such as "2", counts as shown.
            if (int.TryParse(GetValue(sSection, m_detailViewKeys[i], string.Empty), out nVal))
            {
                flags[i] = nVal != 0;
            }
        }
        // Unpacks in the same order used to build the array; on read this copies back the merged
        // values.
        int n = 0;
        colmSpl = flags[n++]; colmSplPl = flags[n++]; colmSplBolt = flags[n++];
        girderSpl = flags[n++]; girderSplPl = flags[n++]; girderSplBolt = flags[n++];
        braceSpl = flags[n++]; braceSplPl = flags[n++]; braceSplBolt = flags[n++];
        colmGpl = flags[n++]; colmGplPl = flags[n++]; colmGplRib = flags[n++]; colmGplBolt = flags[n++];
        beamGpl = flags[n++]; beamGplPl = flags[n++]; beamGplRib = flags[n++]; beamGplBolt = flags[n++];
        braceKame = flags[n++]; braceKamePl = flags[n++]; braceKameBolt = flags[n++];
        panelZone = flags[n++]; panelZonePl = flags[n++]; panelZoneDia = flags[n++];
        baseParts = flags[n++]; basePl = flags[n++]; baseRib = flags[n++]; baseAnc = flags[n++];
        etc = flags[n++]; etcPl = flags[n++];
    }

    /// <summary>
    /// 設定のグループを読み書きする。読み込みで設定がない項目は初期値
    /// </summary>
    /// <param name="nIO">0:読み込み 1:書き込み</param>
    /// <param name="sPath">設定XMLのあるフォルダ</param>
    /// <param name="section">セクション</param>
    /// <param name="keys">キー</param>
    /// <param name="defaults">初期値</param>
    /// <param name="values">[in/out]値</param>
    private void ParamGroupIO(int nIO, string sPath, SectionName section, string[] keys, string[] defaults, string[] values)
    {
        string sSection = section.ToString();
        // On write, values holds the caller's current settings and is saved to the folder file
        // only.
        if (nIO == 1)
        {
            SaveValues(sPath, sSection, keys, values, false);
            return;
        }
        for (int i = 0; i < keys.Length; i++)
        {
            // On read, each entry of values is replaced with the stored text or the matching entry
            // of defaults, so the three arrays must have the same length and order.
            values[i] = GetValue(sSection, keys[i], defaults[i]);
        }
    }

    /// <summary>
    /// 属性確認の表示色(適用の有無と色"R,G,B")を読み書きする
    /// </summary>
    /// <param name="nIO">0:読み込み 1:書き込み</param>
    /// <param name="sPath">設定XMLのあるフォルダ</param>
    public void ParamEditSetInfoIO(int nIO, string sPath,
        ref bool bAppPost, ref bool bAppMiddleBeam,
        ref string sPostColor, ref string sMiddleColor,
        ref bool bAppAutoLevel, ref string sAutoLevelColor,
        ref string sReserve,
        ref bool bAppMiddleBeam2, ref string sMiddleColor2,
        ref bool bKaigaiApp, ref string sKaigaiColor,
        ref bool bKaigaiApp2, ref string sKaigaiColor2,
        ref bool bAppWeld, ref string sWeldColor)
    {
        // The key order fixes the position of every value below; for example, bKaigaiApp is stored
        // under APP_EXCLUSION.
        string[] keys = { "APP_POST", "APP_MIDDLE", "POST_COLOR", "MIDDLE_COLOR", "APP_AUTOLEVEL", "AUTOLEVEL_COLOR", "RESERVE",
            "APP_MIDDLE2", "MIDDLE_COLOR2", "APP_EXCLUSION", "EXCLUSION_COLOR", "APP_EXCLUSION2", "EXCLUSION_COLOR2", "APP_WELD", "WELD_COLOR" };
        // Colors are "R,G,B" text, and the RESERVE entry defaults to empty.
        string[] defaults = { "1", "1", "255,0,0", "0,160,0", "0", "0,0,255", "", "1", "0,160,160", "1", "128,128,128", "1", "80,80,80", "0", "255,0,255" };
        // Flags are packed as "1" or "0" so that the packed array can be written directly or
        // overwritten by a read.
        string[] values = { B(bAppPost), B(bAppMiddleBeam), sPostColor, sMiddleColor, B(bAppAutoLevel), sAutoLevelColor, sReserve,
            B(bAppMiddleBeam2), sMiddleColor2, B(bKaigaiApp), sKaigaiColor, B(bKaigaiApp2), sKaigaiColor2, B(bAppWeld), sWeldColor };
        // After a write, the values are unchanged, so the unpacking below returns the caller's own
        // settings.
        ParamGroupIO(nIO, sPath, SectionName.EditSetInfo, keys, defaults, values);
        int n = 0;
        // A flag is true only for the exact text "1"; a stored "2" reads as false, unlike the
        // nonzero rule in ParamDetailViewIO.
        bAppPost = values[n++] == "1"; bAppMiddleBeam = values[n++] == "1"; sPostColor = values[n++]; sMiddleColor = values[n++];
        bAppAutoLevel = values[n++] == "1"; sAutoLevelColor = values[n++]; sReserve = values[n++];
        bAppMiddleBeam2 = values[n++] == "1"; sMiddleColor2 = values[n++];
        bKaigaiApp = values[n++] == "1"; sKaigaiColor = values[n++]; bKaigaiApp2 = values[n++] == "1"; sKaigaiColor2 = values[n++];
        bAppWeld = values[n++] == "1"; sWeldColor = values[n++];
    }

    /// <summary>
    /// 判定結果の表示色(△・×・連携NGの適用の有無と色"R,G,B")を読み書きする
    /// </summary>
    /// <param name="nIO">0:読み込み 1:書き込み</param>
    /// <param name="sPath">設定XMLのあるフォルダ</param>
    public void ParamJudgeResultColorIO(int nIO, string sPath, ref bool bChkWarning, ref bool bChkError, ref bool bChkUnlink,
        ref string sColWarning, ref string sColError, ref string sColUnlink)
    {
        // The six keys pair with defaults and values by position: three flags, then three "R,G,B"
        // colors.
        string[] keys = { "CHK_WARNING", "CHK_ERROR", "CHK_UNLINK", "COLOR_WARNING", "COLOR_ERROR", "COLOR_UNLINK" };
        string[] defaults = { "1", "1", "1", "255,200,0", "255,0,0", "0,0,255" };
        string[] values = { B(bChkWarning), B(bChkError), B(bChkUnlink), sColWarning, sColError, sColUnlink };
        ParamGroupIO(nIO, sPath, SectionName.JudgeResultColor, keys, defaults, values);
        // As in ParamEditSetInfoIO, only the exact text "1" gives true.
        bChkWarning = values[0] == "1";
        bChkError = values[1] == "1";
        bChkUnlink = values[2] == "1";
        sColWarning = values[3];
        sColError = values[4];
        sColUnlink = values[5];
    }

    /// <summary>
    /// フラグを設定値("1"/"0")にする
    /// </summary>
    private static string B(bool bFlag)
    {
        // Gives the "1"/"0" form that the readers test for.
        return bFlag ? "1" : "0";
    }

    /// <summary>
    /// 詳細部材タグの設定(タグファミリと配置)を読み書きする。ビューの種類・部位・区分ごとに保存する
    /// </summary>
    /// <param name="nIO">eIOAct(READ:設定がない項目は初期値 WRITE:書き込み)</param>
    /// <param name="nFJMode">ビューの種類(0:伏図 1:軸組図など)</param>
    /// <param name="nPart">部位(0:柱, 1:梁, 2:ブレース)</param>
    /// <param name="nIndx">区分(0:スプライス, 1:ガセット, 2:ダイアフラム, 3:その他PL)</param>
    /// <param name="sPath">設定XMLのあるフォルダ</param>
    /// <param name="info">タグ設定情報(READの場合は読み込んだ情報を返す)</param>
    /// <param name="doc">ドキュメント(bProjectの場合、保存済みであること)</param>
    /// <param name="bProject">プロジェクトの設定XMLにも保存する場合true</param>
    public void ParamDetailTagIO(int nIO, int nFJMode, int nPart, int nIndx, string sPath,
        ref CreateSteelDetail.SteelCommonFuncs.DetailTagSettingInfo info, Autodesk.Revit.DB.Document doc, bool bProject)
    {
        // Every combination of view kind, part and category shares one section and is told apart
        // by its key prefix.
        string sSection = SectionName.DetailTag.ToString();
        // For example, nFJMode 1, nPart 0 and nIndx 2 give the prefix "TAG1_0_2_", so the leader
        // flag is stored as "TAG1_0_2_LEADER".
        string sKey = string.Format("TAG{0}_{1}_{2}_", nFJMode, nPart, nIndx);
        System.Globalization.CultureInfo inv = System.Globalization.CultureInfo.InvariantCulture;
        // WRITE is 1; any other value reads.
        if (nIO == (int)eIOAct.WRITE)
        {
            // Thirteen values in the same order as m_detailTagKeys; the offsets use the invariant
            // culture so that they parse back on read.
            string[] values = new string[]
            {
                info.bCreate ? "1" : "0", info.sTagSymbolName, info.sTagTypeName, info.nLeaderBasePos.ToString(),
                info.dLeaderBaseOfsX.ToString(inv), info.dLeaderBaseOfsY.ToString(inv), info.bLeaderDisp ? "1" : "0",
                info.nLeaderElbowType.ToString(), info.dLeaderElbowOfsX.ToString(inv), info.dLeaderElbowOfsY.ToString(inv),
                info.dLeaderLavelOfsX.ToString(inv), info.dLeaderLavelOfsY.ToString(inv), info.nLeaderTextDir.ToString(),
            };
            // The project file is updated only when it is requested and the document has a saved
            // path.
            SaveValues(sPath, sSection, Array.ConvertAll(m_detailTagKeys, k => sKey + k), values,
                bProject && doc != null && !string.IsNullOrEmpty(doc.PathName));
            return;
        }

        // 読み込み(設定がない・数値でない項目は初期値のまま)
        info = new CreateSteelDetail.SteelCommonFuncs.DetailTagSettingInfo();
        // The null fallback marks a missing key, so it can be told apart from a stored empty
        // string.
        string[] read = new string[m_detailTagKeys.Length];
        for (int i = 0; i < read.Length; i++)
        {
            // Reads take the project value first, then the folder value.
            read[i] = GetValue(sSection, sKey + m_detailTagKeys[i], null);
        }
        int nVal;
        double dVal;
        System.Globalization.NumberStyles num = System.Globalization.NumberStyles.Float;
        // Because info was replaced by a new object above, fields for missing keys hold that
        // object's initial values, not the caller's.
        if (read[0] != null) info.bCreate = read[0] == "1";
        if (read[1] != null) info.sTagSymbolName = read[1];
        if (read[2] != null) info.sTagTypeName = read[2];
        // int.TryParse returns false for null, so a missing key keeps the initial value here as
        // well.
        if (int.TryParse(read[3], out nVal)) info.nLeaderBasePos = nVal;
        // Offsets are parsed with the invariant culture, matching the way they are written.
        if (double.TryParse(read[4], num, inv, out dVal)) info.dLeaderBaseOfsX = dVal;
        if (double.TryParse(read[5], num, inv, out dVal)) info.dLeaderBaseOfsY = dVal;
        if (read[6] != null) info.bLeaderDisp = read[6] == "1";
        if (int.TryParse(read[7], out nVal)) info.nLeaderElbowType = nVal;
        if (double.TryParse(read[8], num, inv, out dVal)) info.dLeaderElbowOfsX = dVal;
        if (double.TryParse(read[9], num, inv, out dVal)) info.dLeaderElbowOfsY = dVal;
        if (double.TryParse(read[10], num, inv, out dVal)) info.dLeaderLavelOfsX = dVal;
        if (double.TryParse(read[11], num, inv, out dVal)) info.dLeaderLavelOfsY = dVal;
        if (int.TryParse(read[12], out nVal)) info.nLeaderTextDir = nVal;
    }

    /// <summary>
    /// 解析モデル自動接続の設定を読み書きする
    /// </summary>
    /// <param name="nIO">0:読み込み 1:書き込み</param>
    /// <param name="sPath">設定XMLのあるフォルダ</param>
    /// <param name="bConnect">[in/out]接続対象(本柱,間柱,大梁,小梁,ブレース,大梁⇒小梁)</param>
    /// <param name="dAlw">[in/out]許容値(mm)。水平 本柱,小梁,ブレース／垂直 本柱,小梁,ブレース／未接続判定／ブレーススナップ／
    /// 梁同方向角度(度)／水平 間柱,大梁／垂直 間柱,大梁／梁柱頭スナップ の順</param>
    /// <param name="bAutoDetect">[in/out]接続前に解析モデルを再作成する場合true</param>
    /// <param name="doc">ドキュメント(保存済みの場合は読み込み済みのプロジェクト毎の設定にも書き込む)</param>
    /// <param name="bProject">プロジェクト毎の設定にも書き込む場合true</param>
    /// <param name="logOut">設定値を出力するログ(null可)</param>
    public void ParamToolAutoConnectIO(int nIO, string sPath, ref bool[] bConnect, ref double[] dAlw, ref bool bAutoDetect,
        Autodesk.Revit.DB.Document doc, bool bProject = true, RvCommon.RvLogOut logOut = null)
    {
        // The project file is written only when it is requested and the document has been saved to
        // a path.
        bool bUseProject = bProject && doc != null && !string.IsNullOrEmpty(doc.PathName);
        if (nIO == 1)
        {
            // Each of the three SaveParam calls saves the folder file, and the project file if
            // enabled, on its own.
            SaveParam(sPath, ParamKey.TOOL_AUTOCONNECT_TARGET, string.Join(",", Array.ConvertAll(bConnect, b => b ? "1" : "0")), bUseProject, null);
            SaveParam(sPath, ParamKey.TOOL_AUTOCONNECT_ALW, string.Join(",", Array.ConvertAll(dAlw, d => d.ToString(System.Globalization.CultureInfo.InvariantCulture))), bUseProject, null);
            SaveParam(sPath, ParamKey.TOOL_AUTOCONNECT_RESET, bAutoDetect ? "1" : "0", bUseProject, null);
        }
        else
        {
            // 初期値の後に設定値を読む(数値でない項目は初期値のまま)
            string[] sDefFlags = ParamKey.TOOL_AUTOCONNECT_TARGET.Default.Split(',');
            // The default lists fix the array lengths: 6 flags and 14 tolerances.
            string[] sDefAlw = ParamKey.TOOL_AUTOCONNECT_ALW.Default.Split(',');
            string[] sFlags = GetParamValue(ParamKey.TOOL_AUTOCONNECT_TARGET).Split(',');
            string[] sAlw = GetParamValue(ParamKey.TOOL_AUTOCONNECT_ALW).Split(',');
            // New arrays replace the caller's, so their lengths always match the defaults,
            // whatever length the stored value has.
            bConnect = new bool[sDefFlags.Length];
            dAlw = new double[sDefAlw.Length];
            for (int i = 0; i < bConnect.Length; i++)
            {
                // For example, a stored "1,0,1" gives true, false, true, followed by the defaults
                // for positions 3 to 5: true, true, false. Extra stored fields are ignored.
                bConnect[i] = (i < sFlags.Length ? sFlags[i] : sDefFlags[i]).Trim() == "1";
            }
            for (int i = 0; i < dAlw.Length; i++)
            {
                // A missing or non-numeric field takes the default at the same position; TryParse
                // writes 0 first, and this line then overwrites it.
                if (i >= sAlw.Length || !double.TryParse(sAlw[i], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out dAlw[i]))
                {
                    dAlw[i] = double.Parse(sDefAlw[i], System.Globalization.CultureInfo.InvariantCulture);
                }
            }
            // Only the exact text "1", after trimming, enables re-creating the model.
            bAutoDetect = GetParamValue(ParamKey.TOOL_AUTOCONNECT_RESET).Trim() == "1";
        }
        if (logOut != null)
        {
            // Logs the values now in the arguments, after either branch, so the log shows what was
            // written or read.
            logOut.Trace(logOut.OutLevel, 0, "■■■■解析 全部材自動接続,");
            logOut.Trace(logOut.OutLevel, 0, "{0},{1}", ParamKey.TOOL_AUTOCONNECT_TARGET, string.Join(",", Array.ConvertAll(bConnect, b => b ? "1" : "0")));
            logOut.Trace(logOut.OutLevel, 0, "{0},{1}", ParamKey.TOOL_AUTOCONNECT_ALW, string.Join(",", Array.ConvertAll(dAlw, d => d.ToString(System.Globalization.CultureInfo.InvariantCulture))));
            logOut.Trace(logOut.OutLevel, 0, "{0},{1}", ParamKey.TOOL_AUTOCONNECT_RESET, bAutoDetect ? "1" : "0");
        }
    }

    /// <summary>
    /// 解析線チェックの設定を読み書きする
    /// </summary>
    /// <param name="nIO">0:読み込み(設定がない場合は引数の値のまま) 1:書き込み</param>
    /// <param name="sPath">設定XMLのあるフォルダ</param>
    /// <param name="dAlw">[in/out]接続判定許容値(mm)</param>
    /// <param name="bCheckBoth">[in/out]両端部未接続の部材を表示する場合true</param>
    /// <param name="bCheckSide">[in/out]片端部未接続の部材を表示する場合true</param>
    public void ParamToolConnectChkIO(int nIO, string sPath, ref double dAlw, ref bool bCheckBoth, ref bool bCheckSide)
    {
        // The value is written to the folder file only.
        if (nIO == 1)
        {
            SaveParam(sPath, ParamKey.TOOL_CONNECTCHK, string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0},{1},{2}",
                dAlw, B(bCheckBoth), B(bCheckSide)), false, null);
            return;
        }
        // The empty default splits into one field and fails the three-field check below, so the
        // caller's values are kept.
        string[] read = GetParamValue(ParamKey.TOOL_CONNECTCHK).Split(',');
        double dVal;
        // For example, "25,1,0" sets the tolerance to 25, shows members with both ends
        // unconnected, and hides those with one end unconnected.
        if (read.Length == 3 && double.TryParse(read[0], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out dVal))
        {
            dAlw = dVal;
            bCheckBoth = read[1].Trim() == "1";
            bCheckSide = read[2].Trim() == "1";
        }
    }
    /// <summary>
    /// 入力画面設定値の出力対象の画面を読み書きする
    /// </summary>
    /// <param name="nIO">0:読み込み 1:書き込み</param>
    /// <param name="sPath">設定XMLのあるフォルダ</param>
    /// <param name="items">[in/out]出力する画面(ParamKey.SETTING_OUTの順)</param>
    public void ParamSettingOutIO(int nIO, string sPath, ref bool[] items)
    {
        // The value is written to the folder file only.
        if (nIO == 1)
        {
            SaveParam(sPath, ParamKey.SETTING_OUT, string.Join(",", Array.ConvertAll(items, b => b ? "1" : "0")), false, null);
            return;
        }
        // The six defaults fix the length of the returned array; missing stored fields are filled
        // from them.
        string[] sDef = ParamKey.SETTING_OUT.Default.Split(',');
        string[] sRead = GetParamValue(ParamKey.SETTING_OUT).Split(',');
        // A new array replaces the caller's, so its length comes from the defaults and not from
        // what the caller passed in.
        items = new bool[sDef.Length];
        for (int i = 0; i < items.Length; i++)
        {
            // A field is true only when it is "1" after trimming.
            items[i] = (i < sRead.Length ? sRead[i] : sDef[i]).Trim() == "1";
        }
    }

    /// <summary>
    /// 鉄骨詳細自動生成の連携チェックの設定を読み書きする
    /// </summary>
    /// <param name="nIO">0:読み込み(設定がない場合は引数の値のまま) 1:書き込み</param>
    /// <param name="sPath">設定XMLのあるフォルダ</param>
    /// <param name="dAlw">[in/out]許容値(mm)</param>
    /// <param name="dDefaultSize">[in/out]既定寸法(mm)</param>
    /// <param name="bWriteError">[in/out]エラーを出力する場合true</param>
    /// <param name="bLinkAllowance">[in/out]許容値内を連携とする場合true</param>
    /// <param name="bInsertEqual">[in/out]挿入位置が同じ場合に同一とする場合true</param>
    /// <param name="bLeaningPart">[in/out]傾斜部材を対象とする場合true</param>
    /// <param name="logOut">設定値を出力するログ(null可)</param>
    public void ParamStbCheckIO(int nIO, string sPath, ref double[] dAlw, ref double[] dDefaultSize, ref bool bWriteError,
        ref bool bLinkAllowance, ref bool bInsertEqual, ref bool bLeaningPart, RvCommon.RvLogOut logOut = null)
    {
        // The invariant culture keeps the decimal point a period, so the tolerances parse back on
        // read.
        System.Globalization.CultureInfo inv = System.Globalization.CultureInfo.InvariantCulture;
        if (nIO == 1)
        {
            // For example, tolerances {10,20}, default size {100} and flags true, false, true,
            // true give "10;20"… more exactly "10,20;100;1,0,1,1". The value goes to the folder
            // file only.
            SaveParam(sPath, ParamKey.STB_CHECK, string.Format("{0};{1};{2},{3},{4},{5}",
                string.Join(",", Array.ConvertAll(dAlw, d => d.ToString(inv))), string.Join(",", Array.ConvertAll(dDefaultSize, d => d.ToString(inv))),
                B(bWriteError), B(bLinkAllowance), B(bInsertEqual), B(bLeaningPart)), false, null);
        }
        else
        {
            // Semicolons split the value into three parts, and commas split each part.
            string[] read = GetParamValue(ParamKey.STB_CHECK).Split(';');
            // The last part holds the four flags; for the empty default it is "" and yields one
            // field.
            string[] flags = read[read.Length - 1].Split(',');
            // Both checks must pass; otherwise the caller's arrays and flags are kept.
            if (read.Length == 3 && flags.Length == 4)
            {
                // Array lengths come from the stored data, not from fixed defaults, and
                // RemoveEmptyEntries drops blank fields such as the gap in "10,,20".
                dAlw = Array.ConvertAll(read[0].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries), v => double.Parse(v, inv));
                dDefaultSize = Array.ConvertAll(read[1].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries), v => double.Parse(v, inv));
                bWriteError = flags[0].Trim() == "1";
                bLinkAllowance = flags[1].Trim() == "1";
                bInsertEqual = flags[2].Trim() == "1";
                bLeaningPart = flags[3].Trim() == "1";
            }
        }
        if (logOut != null)
        {
            logOut.Trace(logOut.OutLevel, 0, "■■■■鉄骨詳細自動生成 - 連携チェック,");
            // Logs the stored text with semicolons turned into commas, not the arguments.
            logOut.Trace(logOut.OutLevel, 0, "{0},{1}", ParamKey.STB_CHECK, GetParamValue(ParamKey.STB_CHECK).Replace(';', ','));
        }
    }

    /// <summary>
    /// 解析 端部設定を読み書きする(ParamKey.TOOL_RELEASE_CHECK・TOOL_RELEASE_TYPE)
    /// </summary>
    /// <param name="nIO">0:読み込み 1:書き込み</param>
    /// <param name="sPath">設定XMLのあるフォルダ</param>
    /// <param name="bSet">[out]設定する部材の種類がある場合true</param>
    /// <param name="nGirderStart">[in/out]大梁始端(0:剛 1:ピン 2:溶接)</param>
    /// <param name="nGirderEnd">[in/out]大梁終端</param>
    /// <param name="bGirder">[in/out]大梁を設定する場合true</param>
    /// <param name="bBeam">[in/out]小梁を設定する場合true</param>
    /// <param name="bCanti">[in/out]片持ち梁を設定する場合true</param>
    /// <param name="nPostStart">[in/out]間柱始端(下端)</param>
    /// <param name="nPostEnd">[in/out]間柱終端(上端)</param>
    /// <param name="bPost">[in/out]間柱を設定する場合true</param>
    /// <param name="bBeamPin">[in/out]小梁の両端がピンの場合true</param>
    /// <param name="bCantiPin">[in/out]片持ち梁の両端がピンの場合true</param>
    /// <param name="logOut">設定値を出力するログ(null可)</param>
    public void ParamToolReleaseIO(int nIO, string sPath, ref bool bSet, ref int nGirderStart, ref int nGirderEnd,
        ref bool bGirder, ref bool bBeam, ref bool bCanti, ref int nPostStart, ref int nPostEnd,
        ref bool bPost, ref bool bBeamPin, ref bool bCantiPin, RvCommon.RvLogOut logOut = null)
    {
        // Both keys are written to the folder file only.
        if (nIO == 1)
        {
            // The check order is girder, beam, post, cantilever, and the read below uses the same
            // order.
            SaveParam(sPath, ParamKey.TOOL_RELEASE_CHECK, string.Format("{0},{1},{2},{3}", B(bGirder), B(bBeam), B(bPost), B(bCanti)), false, null);
            // For example, girder 0 and 1, beam pin true, post 1 and 1 and cantilever pin false
            // give "0,1,1,1,1,0,0"; the cantilever flag fills both of the last two fields.
            SaveParam(sPath, ParamKey.TOOL_RELEASE_TYPE, string.Format("{0},{1},{2},{3},{4},{5},{5}",
                nGirderStart, nGirderEnd, B(bBeamPin), nPostStart, nPostEnd, B(bCantiPin)), false, null);
        }
        else
        {
            // With the default "1,1,1,1", all four member kinds are selected.
            bool[] checks = Array.ConvertAll(GetParamValue(ParamKey.TOOL_RELEASE_CHECK).Split(','), v => v.Trim() == "1");
            // With the default "0,0,1,1,1,0,0", the girder ends are 0, the beam is pinned, the
            // post ends are 1 and the cantilever is not pinned.
            int[] types = Array.ConvertAll(GetParamValue(ParamKey.TOOL_RELEASE_TYPE).Split(','), v => int.Parse(v));
            bGirder = checks[0]; bBeam = checks[1]; bPost = checks[2]; bCanti = checks[3];
            nGirderStart = types[0]; nGirderEnd = types[1]; bBeamPin = types[2] == 1;
            // The beam field is tested against 1, and the cantilever counts as pinned only when
            // both of its fields are 1.
            nPostStart = types[3]; nPostEnd = types[4]; bCantiPin = types[5] == 1 && types[6] == 1;
        }
        // Computed after either branch, so it reflects the flags just written or just read.
        bSet = bGirder || bBeam || bPost || bCanti;
        if (logOut != null)
        {
            logOut.Trace(logOut.OutLevel, 0, "■■■■解析 端部設定,");
            // Logs the stored strings rather than the arguments.
            logOut.Trace(logOut.OutLevel, 0, "{0},{1}", ParamKey.TOOL_RELEASE_CHECK, GetParamValue(ParamKey.TOOL_RELEASE_CHECK));
            logOut.Trace(logOut.OutLevel, 0, "{0},{1}", ParamKey.TOOL_RELEASE_TYPE, GetParamValue(ParamKey.TOOL_RELEASE_TYPE));
        }
    }

    /// <summary>
    /// 中間梁の自動設定の前回値を読み書きする
    /// </summary>
    /// <param name="nIO">0:読み込み(設定がない場合は引数の値のまま) 1:書き込み</param>
    /// <param name="sPath">設定XMLのあるフォルダ</param>
    /// <param name="dAlwH">[in/out]端部の高さの許容値(mm)</param>
    /// <param name="bGirder">[in/out]大梁を対象とする場合true</param>
    /// <param name="bBeam">[in/out]小梁を対象とする場合true</param>
    /// <param name="bAngle90">[in/out]断面を回転した梁のみを対象とする場合true</param>
    /// <param name="bBuzaiUse">[in/out]部材用途で設定する場合true</param>
    public void ParamEditMiddleBeamIO(int nIO, string sPath, ref double dAlwH, ref bool bGirder, ref bool bBeam, ref bool bAngle90, ref bool bBuzaiUse)
    {
        // This write also goes to the project file when a project path is known, unlike most tool
        // settings.
        if (nIO == 1)
        {
            // The invariant culture keeps the decimal point in the tolerance a period; these are
            // the same five values that SteelMiddleBeamAutoDlg takes in and returns.
            SaveParam(sPath, ParamKey.SETATR_MIDDLE_AUTO, string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0},{1},{2},{3},{4}",
                dAlwH, B(bGirder), B(bBeam), B(bAngle90), B(bBuzaiUse)), true, null);
            return;
        }
        // An unset key gives one empty field, which fails the five-field check, so the arguments
        // are kept.
        string[] read = GetParamValue(ParamKey.SETATR_MIDDLE_AUTO).Split(',');
        double dVal;
        // For example, "50,1,0,1,0" gives 50 mm, girders on, beams off, rotated beams only, and
        // structural usage.
        if (read.Length == 5 && double.TryParse(read[0], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out dVal))
        {
            dAlwH = dVal;
            bGirder = read[1].Trim() == "1";
            bBeam = read[2].Trim() == "1";
            bAngle90 = read[3].Trim() == "1";
            bBuzaiUse = read[4].Trim() == "1";
        }
    }

    /// <summary>
    /// スタッド設定の前回値を読み書きする
    /// </summary>
    /// <param name="nIO">0:読み込み(設定がない場合は引数の値のまま) 1:書き込み</param>
    /// <param name="sPath">設定XMLのあるフォルダ</param>
    /// <param name="dD">[in/out]径(mm)</param>
    /// <param name="dLen">[in/out]長さ(mm)</param>
    /// <param name="dPit">[in/out]ピッチ(mm)</param>
    /// <param name="nCol">[in/out]列数</param>
    public void ParamInputStudIO(int nIO, string sPath, ref double dD, ref double dLen, ref double dPit, ref int nCol)
    {
        // The invariant culture keeps the diameter, length and pitch formatted the same way for
        // writing and reading.
        System.Globalization.CultureInfo inv = System.Globalization.CultureInfo.InvariantCulture;
        if (nIO == 1)
        {
            // Like the middle-beam setting, this is written to the project file as well when a
            // project path is known.
            SaveParam(sPath, ParamKey.SETATR_STUD, string.Format(inv, "{0},{1},{2},{3}", dD, dLen, dPit, nCol), true, null);
            return;
        }
        // The empty default gives one field and fails the four-field check, so the arguments are
        // kept.
        string[] read = GetParamValue(ParamKey.SETATR_STUD).Split(',');
        double[] vals = new double[3];
        int nVal = 0;
        // All four fields must parse, or nothing is assigned; the temporary array and nVal keep a
        // partial parse from changing the arguments.
        if (read.Length == 4 && double.TryParse(read[0], System.Globalization.NumberStyles.Float, inv, out vals[0])
            && double.TryParse(read[1], System.Globalization.NumberStyles.Float, inv, out vals[1])
            && double.TryParse(read[2], System.Globalization.NumberStyles.Float, inv, out vals[2]) && int.TryParse(read[3], out nVal))
        {
            dD = vals[0];
            dLen = vals[1];
            dPit = vals[2];
            nCol = nVal;
        }
    }
}
