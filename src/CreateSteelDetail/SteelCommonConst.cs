namespace CreateSteelDetail
{
  /// <summary>
  /// 共通定数クラス
  /// </summary>
  public static class SteelCommonConst
  {
    /// <summary>
    /// コマンド定数
    /// </summary>
    public static class System
    {
      // コマンドのタイトル名称
      public static readonly string EXPORT = "Export";
      public static readonly string IMPORT = "Import";
      /// <summary>
      /// The extension includes the leading dot, so callers append it directly to a base name, as
      /// in "name" + EXT giving "name.cst".
      /// </summary>
      public static readonly string EXT = ".cst";
    }

    /// <summary>
    /// 鉄骨プロパティ.
    /// </summary>
    public static class StbElementName
    {
      // 柱
      public static readonly string COLUMN = "StbColumn";

      // 間柱
      public static readonly string POST = "StbPost";

      public static readonly string SEC_COLUMN_S = "StbSecColumn_S";
    }

    /// <summary>
    /// CAD連携キー情報
    /// </summary>
    public static class CadToKey
    {
      /// <summary>
      /// CAD共通
      /// </summary>
      public static readonly string CAD_WKINP = "wkinp";

      /// <summary>
      /// 柱梁ツールCmd
      /// </summary>
      public static readonly string CMD_NAME = "SfxManagerExec.cmd";
      /// <summary>
      /// This shared argument string holds four tokens and no trailing space. Anything appended to
      /// it must start with a space, as CMD_COMMON_ARG_NOBOOT does.
      /// </summary>
      public static readonly string CMD_COMMON_ARG = "-N skton -NODLG -Revit";
      /// <summary>
      /// Static readonly fields are initialized in declaration order, so CMD_COMMON_ARG must stay
      /// above this line. If it were moved below, it would still be null here and this value would
      /// be just " -NoBOOT". The leading space keeps -NoBOOT a separate token after -Revit, giving
      /// "-N skton -NODLG -Revit -NoBOOT".
      /// </summary>
      public static readonly string CMD_COMMON_ARG_NOBOOT = CMD_COMMON_ARG + " -NoBOOT";
      public static readonly string CMD_COMMON_NON = "NON";

      /// <summary>
      /// 鉄骨詳細
      /// </summary>
      public static readonly string AUTO_FLG_AUTO = "-AUTO";
      /// <summary>
      /// Each flag carries its own leading hyphen and is a single token. It has no surrounding
      /// spaces, so the caller must add the separators when joining it to CMD_COMMON_ARG.
      /// </summary>
      public static readonly string AUTO_FLG_NORMAL = "-NORMAL";
      /// <summary>
      /// The -REV* flags share a prefix but are compared as whole tokens. -REVCOMSPEC and
      /// -REVCOMSPEC_2 below are different flags.
      /// </summary>
      public static readonly string AUTO_FLG_BASE = "-REVBASE";
      public static readonly string AUTO_FLG_PZ = "-REVPZ";
      public static readonly string AUTO_FLG_MASSET = "-REVSET";
      public static readonly string AUTO_FLG_MASCHK = "-REVCHK";
      public static readonly string AUTO_FLG_COMSPEC = "-REVCOMSPEC";
      /// <summary>
      /// This relies on AUTO_FLG_COMSPEC being declared above, for the same initialization-order
      /// reason. No space is inserted, so the result is the single token "-REVCOMSPEC_2", a
      /// distinct flag rather than an extra argument.
      /// </summary>
      public static readonly string AUTO_FLG_COMSPEC_PZ = AUTO_FLG_COMSPEC + "_2";

      /// <summary>
      /// マスター.
      /// </summary>
      public static readonly string MASTER_DEFAULT = "DEFAULT";
    }

    /// <summary>
    /// 拡張プロパティキー定数
    /// </summary>
    public static class ExtPropertyKey
    {
      /// <summary>要素ID</summary>
      public static readonly string ELEMENT_ID = "ElementId";

      /// <summary>アンカー 長さ</summary>
      public static readonly string ANCHOR_LENGTH = "anchor_length";

      /// <summary>アンカー 径</summary>
      public static readonly string ANCHOR_DIAMETER = "anchor_diameter";

      /// <summary>ブレース交点情報</summary>
      public static readonly string BRACE_CROSS_POINT = "brace_cross_point_";

      /// <summary>ブレース起点情報</summary>
      public static readonly string BRACE_FIRST_END_POINT = "brace_first_end_point_";

      /// <summary>ブレース終点情報</summary>
      public static readonly string BRACE_SECOND_START_POINT = "brace_second_start_point_";

      /// <summary>如何始点情報</summary>
      public static readonly string COMPONENT_START = "component_start_";

      /// <summary>如何終点情報</summary>
      public static readonly string COMPONENT_END = "component_end_";

      // 柱トップ調整量
      public static readonly string COLM_TOP_ADJ = "top_adjust";

      // 柱トップ建て起こし高さ
      public static readonly string COLM_TOP_SLOPE_H = "top_slope_h";

      // 柱トップ建て起こし幅
      public static readonly string COLM_TOP_SLOPE_W = "top_slope_w";

      // 柱トップ端上辺位置情報
      public static readonly string COLM_TOP_EDGE = "top_edge_";

      // 柱トップ切り欠き情報
      public static readonly string COLM_TOP_CUTV = "top_cutv_";

      // 柱トップ部品外接矩形情報
      public static readonly string COLM_TOP_BBOX = "top_bbox";

      // 柱ボトム端上辺位置情報
      public static readonly string COLM_BOTTOM_EDGE = "bottom_edge_";

      // 柱ボトム切り欠き情報
      public static readonly string COLM_BOTTOM_CUTV = "bottom_cutv_";

      // 柱ボトム部品外接矩形情報
      public static readonly string COLM_BOTTOM_BBOX = "bottom_bbox";

      // 中間梁_柱仕口板、仕口プレート(鋼管柱(SRC)大梁用)の板厚.
      public static readonly string GPL_THICK = "gpl_thick";

      // 避けるべき部材　BPL_ELEMENT_IDは仕口の梁主板こちらはベース柱専用
      public static readonly string ID_BPL = "id_bpl";

      /// 避けるべき部材　大梁の梁主板
      public static readonly string BPL_ELEMENT_ID = "BplElementId";

      /// 避けるべき部材　大梁の梁主板
      public static readonly string BPL_ELEMENT_ID_TOP = "BplElementId_Top";

      /// 始点の継手
      public static readonly string ID_SPL_START = "id_spljoint_start";

      /// 終点の継手
      public static readonly string ID_SPL_END = "id_spljoint_end";

      /// パネルゾーン
      public static readonly string ID_PZ = "id_pz";

      /// パネルゾーン配置位置
      public static readonly string PZ_POS = "pz_pos";

      /// <summary>
      /// 以下ガセットプレート(鋼管柱(SRC)大梁用)用
      /// </summary>>
      /// ガセット継手 始点
      public static readonly string ID_GUSJNT_START = "id_gusjoint_start";

      /// ガセット継手 終点
      public static readonly string ID_GUSJNT_END = "id_gusjoint_end";

      /// リブプレート 始点
      public static readonly string ID_RIBPL_START = "id_ribpl_start";

      /// リブプレート 終点
      public static readonly string ID_RIBPL_END = "id_ribpl_end";

      /// リブプレート 始点数
      public static readonly string ID_RIBPL_START_NUM = "id_ribpl_start_num";

      /// リブプレート 終点数
      public static readonly string ID_RIBPL_END_NUM = "id_ribpl_end_num";

      /// ガセット継手 亀プレート(リブプレート 終点数が0の時のみ取得可能)
      public static readonly string ID_GUSJNT_KAME = "id_gusjoint_kame";

      /// プレートミラーフラグ
      public static readonly string MIRRORED = "mirrored";

      /// プレート情報「プレート」配置位置
      public static readonly string BPL_POS = "bpl_pos_";

      /// プレート情報「プレート」配置座標ベクトル
      public static readonly string BPL_POS_VEC = "bpl_pos_vec_";

      /// プレート情報「プレート」センター位置変更不可フラグ
      public static readonly string BPL_UNCHG = "bpl_unchg";

      /// プレート情報「上プレート」センター位置変更不可フラグ
      public static readonly string BPL_UNCHG_TOP = "bpl_unchg_top";

      /// プレート情報ファミリの配置位置
      public static readonly string ID_PLATE_POS = "id_plate_pos";

      /// プレート情報ファミリの配置位置の数
      public static readonly string ID_PLATE_POS_NUM = "id_plate_pos_num";

      /// プレート情報ファミリの配置位置(始点)
      public static readonly string ID_PLATE_POS_START = "id_plate_pos_start";

      /// プレート情報ファミリの配置位置の数(始点)
      public static readonly string ID_PLATE_POS_NUM_START = "id_plate_pos_num_start";

      /// プレート情報ファミリの配置位置(終点)
      public static readonly string ID_PLATE_POS_END = "id_plate_pos_end";

      /// プレート情報ファミリの配置位置の数(終点)
      public static readonly string ID_PLATE_POS_NUM_END = "id_plate_pos_num_end";

      /// ガセットプレートファミリの中心座標
      public static readonly string ID_GUS_START_X ="{0}_{1}_X";
      /// <summary>
      /// These are composite format strings that need two arguments. string.Format with only one
      /// argument throws a FormatException because {1} has nothing to fill it. For example,
      /// string.Format(ID_GUS_START_Y, "a", "start") gives "a_start_Y".
      /// </summary>
      public static readonly string ID_GUS_START_Y = "{0}_{1}_Y";
      /// <summary>
      /// This is the Z counterpart of the X and Y templates above, and it takes the same two
      /// arguments in the same order. Keys written and read must use identical arguments, or the
      /// lookup misses.
      /// </summary>
      public static readonly string ID_GUS_START_Z = "{0}_{1}_Z";

      /// ベクトル情報
      public static readonly string ID_GUS_VEC_START_X_X = "{0}_vector_{1}_X_X";
      /// <summary>
      /// The first axis letter names the vector and the second names its component. Here the X
      /// vector's Y component with arguments "a" and "end" gives "a_vector_end_X_Y".
      /// </summary>
      public static readonly string ID_GUS_VEC_START_X_Y = "{0}_vector_{1}_X_Y";
      /// <summary>
      /// This is the Z component of the X vector. Together, the three X_* keys hold one full
      /// vector.
      /// </summary>
      public static readonly string ID_GUS_VEC_START_X_Z = "{0}_vector_{1}_X_Z";
      /// <summary>
      /// This starts the Y vector. Its three components use the same "{0}_vector_{1}" stem as the X
      /// vector, so only the last two letters tell the keys apart.
      /// </summary>
      public static readonly string ID_GUS_VEC_START_Y_X = "{0}_vector_{1}_Y_X";
      /// <summary>
      /// This is the Y component of the Y vector.
      /// </summary>
      public static readonly string ID_GUS_VEC_START_Y_Y = "{0}_vector_{1}_Y_Y";
      /// <summary>
      /// This is the Z component of the Y vector. Changing any suffix breaks reading of values
      /// already stored under the old key.
      /// </summary>
      public static readonly string ID_GUS_VEC_START_Y_Z = "{0}_vector_{1}_Y_Z";

      /// ホスト面の法線ベクトル情報
      public static readonly string ID_GUS_HOSTNORM_START_X = "{0}_hostnorm_{1}_X";
      /// <summary>
      /// This is the Y component of the host normal. The stem "hostnorm" keeps these keys apart
      /// from the "vector" keys that share the same {0} and {1} arguments.
      /// </summary>
      public static readonly string ID_GUS_HOSTNORM_START_Y = "{0}_hostnorm_{1}_Y";
      /// <summary>
      /// This is the Z component of the host normal. It takes the same two format arguments as the
      /// X and Y keys.
      /// </summary>
      public static readonly string ID_GUS_HOSTNORM_START_Z = "{0}_hostnorm_{1}_Z";

      /// ガセットプレート(鋼管柱(SRC)大梁用)振れ角情報
      public static readonly string ID_GUS_SWING_ANGLE_START = "{0}_swing_angle_{1}";

      /// ガセットプレート(鋼管柱(SRC)大梁用)姿勢角情報
      public static readonly string ID_GUS_POSTURE_ANGLE_START = "{0}_posture_angle_{1}";

      /// ガセットプレート(鋼管柱(SRC)大梁用)取り付け方向情報
      public static readonly string ID_GUS_MOUNT_DIR_START = "{0}_mount_direction_{1}";

      /// ガセットプレート(鋼管柱(SRC)大梁用)ファミリのWスタッド
      public static readonly string ID_GUS_ID_ELEMENT_START ="id_elem_{0}";

      /// {始点名称/終点名称} 配列用の名称
      public static readonly string[] START_END = new string[] { "start", "end", "mid" };
      /// フランジ位置情報の頭名称
      public static readonly string FLN_EDGE = "fln_edge_{0}_";
      /// ウエブ位置情報の頭名称
      public static readonly string WEB_EDGE = "web_edge_{0}_";
      /// 部材傾き情報(Smaller/Larger)
      public static readonly string WEB_DEHABA = "web_dehaba_{0}";
      /// 断面形状差情報(Smaller/Larger)
      public static readonly string TAPER_DIFF = "taper_diff_{0}";
      /// フランジ角
      public static readonly string FLN_ANGLE = "fln_angle_{0}";
      /// 切り欠き情報(Top/Left/Right/Bottom)
      public static readonly string EDGE_CUTV = "{0}_cutv_";
      /// ボルト情報　フランジ位置情報の接合ボルト情報
      public static readonly string ID_BOLT_EDGE = "id_bolt_{0}";
      /// ボルト情報　フランジ位置情報の接合ボルトの数
      public static readonly string ID_BOLT_NUM_EDGE = "id_bolt_{0}_num";

      /// exclusion　一時的使用フラグ
      public static readonly string IS_TEMP_EDGE = "isTemporary_{0}";
      /// exclusion　対象語配置の切り欠き情報
      public static readonly string CUT_TYPE_EDGE = "cut_type{1}_{0}";
    }

    /// <summary>
    /// 共有パラメータ値定数
    /// </summary>
    public static class SharedParamValue
    {
      /// <summary>特殊部材用途 柱</summary>
      public static readonly string BUZAI_USE_POST = "Post";
      /// <summary>特殊部材用途 中間梁</summary>
      public static readonly string BUZAI_USE_MIDDLE_BEAM = "Middle";
      /// <summary>特殊部材用途 連携対象外</summary>
      public static readonly string BUZAI_USE_EXCLUSION = "Exclusion";
      /// <summary>特殊部材用途 大梁スタッド材始点</summary>
      public static readonly string BUZAI_USE_WELD_START = "WeldS";
      /// <summary>特殊部材用途 大梁スタッド材終点</summary>
      public static readonly string BUZAI_USE_WELD_END = "WeldE";
    }


    /// <summary>
    /// Every path below is built by concatenating a group prefix declared earlier in this class. A
    /// prefix must stay above the entries that use it, or those entries lose their folder part. The
    /// %20 sequences are already-escaped spaces, so these values are in URL form, not plain
    /// file-system paths.
    /// </summary>
    public static class CommandHelpURL
    {
      //---------------------
      // 個別配置
      //---------------------
      /// <summary>
      /// 個別配置　ツール　ブレース変換
      /// </summary>
      public static readonly string HELP_CREATE = "_RESOURCE/06_Revit_コマンド_マスター_個別配置_ツール_";

      /// <summary>
      /// ツール マッピング編集
      /// </summary>
      public static readonly string EDIT_MAPPING_FILE = HELP_CREATE + "マッピング編集.htm";

      /// <summary>
      /// ツール ファミリ分解チェック
      /// </summary>
      public static readonly string EDIT_MAPPING_CHK = HELP_CREATE + "ファミリチェック.htm";

      /// <summary>
      /// マスター対象選択
      /// </summary>
      public static readonly string CREATE_MASTER = HELP_CREATE + "マスター選択.htm";

      /// <summary>
      /// Ｓ梁接合形式から配置 
      /// </summary>
      public static readonly string RCS_JOINT_STRUCTURE = HELP_CREATE + "ハイブリッド構法.htm";

      /// <summary>
      /// 個別配置　ツール　ベース配置
      /// </summary>
      public static readonly string INDARRANGE_BASE = HELP_CREATE + "個別配置_個別配置%20ベース(在来).htm";

      /// <summary>
      /// 個別配置　ツール　仕口創成
      /// </summary>
      public static readonly string INDARRANGE_SHIGUCHI = HELP_CREATE + "個別配置_個別配置%20仕口(タイコ).htm";

      /// <summary>
      /// 個別配置　ツール　詳細部材表示
      /// </summary>
      public static readonly string CREATE_HIDEDETAIL = HELP_CREATE + "詳細部材%20表示.htm";

      /// <summary>
      ///  個別配置　ツール　タグ配置
      /// </summary>
      public static readonly string CREATE_DETAILTAG = HELP_CREATE + "鉄骨詳細_タグ.htm";

      /// <summary>
      /// 個別配置　ツール　通芯丸め優先設定
      /// </summary>
      public static readonly string EDIT_PRIGRID = HELP_CREATE + "ツール_通芯丸め優先設定.htm";

      /// <summary>
      /// 個別配置　ツール　ダンプ出力
      /// </summary>
      public static readonly string CREATE_OUTPUT = HELP_CREATE + "ツール_入力画面設定値出力.htm";

      /// <summary>
      /// 個別配置　ツール　一時的確認半解除
      /// </summary>
      public static readonly string CREATE_RESET_ELEMCOL = HELP_CREATE + "ツール_一時的な確認色の解除.htm";

      /// <summary>
      /// 個別配置　ツール　未使用のDirectShapeTypeの削除
      /// </summary>
      public static readonly string CREATE_DEL_UNUSEDTYPE = HELP_CREATE + "ツール_未使用のDirectShapeTypeの削除.htm";

      //---------------------
      // 鉄骨詳細
      //---------------------
      /// <summary>
      /// 鉄骨詳細　ヘルプ共通
      /// </summary>
      public static readonly string HELP_DETAIL = "_RESOURCE/06_Revit_コマンド_鉄骨詳細_自動生成_";

      /// <summary>
      /// 鉄骨詳細　全部材自動生成
      /// </summary>
      public static readonly string CREATE_ALLBUZAI = HELP_DETAIL + "鉄骨詳細_鉄骨詳細%20全部材自動生成.htm";

      /// <summary>
      /// 鉄骨詳細　選択部材再生成
      /// </summary>
      public static readonly string CREATE_SELBUZAI = HELP_DETAIL + "鉄骨詳細_鉄骨詳細%20選択部材再生成.htm";

      /// <summary>
      /// 鉄骨詳細　連携判定チェック
      /// </summary>
      public static readonly string CREATE_JUDEGECOL = HELP_DETAIL + "鉄骨詳細_鉄骨詳細%20連携判定チェック.htm";

      /// <summary>
      /// 鉄骨詳細　仮ベース配置
      /// </summary>
      public static readonly string CREATE_PRIBASE = HELP_DETAIL + "鉄骨詳細_鉄骨詳細%20仮ベース配置.htm";

      //---------------------
      // 属性設定
      //---------------------
      /// <summary>
      /// 属性設定　ヘルプ共通
      /// </summary>
      public static readonly string HELP_ATTR = "_RESOURCE/06_Revit_コマンド_属性設定_";

      /// <summary>
      /// 属性設定　柱
      /// </summary>
      public static readonly string EDIT_COLMSET = HELP_ATTR + "属性設定_属性設定%20柱.htm";

      /// <summary>
      /// 属性設定　梁
      /// </summary>
      public static readonly string EDIT_BEAMSET = HELP_ATTR + "属性設定_属性設定%20梁.htm";

      /// <summary>
      /// 属性設定　中間梁
      /// </summary>
      public static readonly string EDIT_BEAMMIDDLE = HELP_ATTR + "属性設定_属性設定%20中間梁.htm";

      /// <summary>
      /// 属性設定　梁スタッド
      /// </summary>
      public static readonly string EDIT_BEAMSTUD = HELP_ATTR + "属性設定_属性設定%20梁スタッド.htm";

      /// <summary>
      /// 属性設定　連携対象外
      /// </summary>
      public static readonly string EDIT_EXCLUSION = HELP_ATTR + "属性設定_属性設定%20連携対象外.htm";

      /// <summary>
      /// 属性確認　
      /// </summary>
      public static readonly string EDIT_INFOCHK = HELP_ATTR + "属性確認.htm";

      /// <summary>
      /// 属性解除　
      /// </summary>
      public static readonly string EDIT_INFODEL = HELP_ATTR + "属性解除.htm";

      //---------------------
      // 解析調整
      //---------------------
      /// <summary>
      /// 解析調整　ヘルプ共通
      /// </summary>
      public static readonly string HELP_ANALYSIS = "_RESOURCE/06_Revit_コマンド_解析_調整_";

      /// <summary>
      /// 解析　解析用床　全有効化
      /// </summary>
      public static readonly string TOOL_FLOORON = HELP_ANALYSIS + "解析_解析用床%20全有効化.htm";

      /// <summary>
      /// 解析　解析用床　全無効化
      /// </summary>
      public static readonly string TOOL_FLOOROFF = HELP_ANALYSIS + "解析_解析用床%20全無効化.htm";

      /// <summary>
      /// 解析　解析線自動作成
      /// </summary>
      public static readonly string TOOL_CREATETANALYSISLINE = HELP_ANALYSIS + "解析%20自動接続_解析%20全部材自動作成.htm";

      /// <summary>
      /// 解析%　全部材自動接続
      /// </summary>
      public static readonly string TOOL_AUTOADJUSTANALYSISLINE = HELP_ANALYSIS + "解析%20自動接続_解析%20全部材自動接続.htm";

      /// <summary>
      /// 解析　範囲部材自動接続
      /// </summary>
      public static readonly string TOOL_AREAADJUSTANALYSISLINE = HELP_ANALYSIS + "解析%20自動接続_解析%20範囲部材自動接続.htm";

      /// <summary>
      /// 解析　解析線調整　
      /// </summary>
      public static readonly string TOOL_AUTOLINE = HELP_ANALYSIS + "解析_解析%20全部材リセット.htm";

      /// <summary>
      /// 解析　選択部材調整
      /// </summary>
      public static readonly string TOOL_ADJUSTLINE = HELP_ANALYSIS + "解析_解析%20選択部材調整.htm";

      /// <summary>
      /// 解析　施工キズ(接続不良)チェック
      /// </summary>
      public static readonly string TOOL_CHKLINE = HELP_ANALYSIS + "解析_解析%20全部材接続チェック.htm";

      /// <summary>
      /// 解析　端部設定
      /// </summary>
      public static readonly string TOOL_SETRELEASETYPE = HELP_ANALYSIS + "解析_解析%20端部設定.htm";

      /// <summary>
      /// 解析　オプション
      /// </summary>
      public static readonly string TOOL_SETANALYSISOPTION = HELP_ANALYSIS + "解析_解析%20オプション.htm";

      /// <summary>
      /// 調整　Ｚオフセット→レベルオフセット変換
      /// </summary>
      public static readonly string TOOL_ZOFFSET_LEVEL = HELP_ANALYSIS + "調整_Ｚオフセット→レベルオフセット変換.htm";

      /// <summary>
      /// 調整　Ｙオフセット→要素移動変換
      /// </summary>
      public static readonly string TOOL_YOFFSET_MOVE = HELP_ANALYSIS + "調整_Ｙオフセット→要素移動変換.htm";

      /// <summary>
      /// 調整　格子線によるレベル自動調整
      /// </summary>
      public static readonly string TOOL_AUTOLEVELCORRECT = HELP_ANALYSIS + "調整_参照レベル調整.htm";

      /// <summary>
      /// 調整　ダイアフラム表示の無効化
      /// </summary>
      public static readonly string TOOL_COLMDIAOFF = HELP_ANALYSIS + "調整_ダイアフラム表示の無効化.htm";

      /// <summary>
      /// 調整　トラス束柱ファミリ変換
      /// </summary>
      public static readonly string TOOL_FAMILYREPLACE = HELP_ANALYSIS + "調整_トラス束柱ファミリ変換.htm";

      //---------------------
      // ライセンス等
      //---------------------
      /// <summary>
      /// ライセンス等　ヘルプ共通
      /// </summary>
      public static readonly string HELP_LICENSE = "_RESOURCE/06_Revit_コマンド_ライセンス等_";

      /// <summary>
      /// ライセンス等 　ライセンス設定・確認
      /// </summary>
      public static readonly string CREATE_LICENSE = HELP_LICENSE + "ライセンス管理.htm";

      /// <summary>
      /// ライセンス等　 バージョン履歴確認
      /// </summary>
      public static readonly string CREATE_VERSION = HELP_LICENSE + "バージョン履歴確認.htm";

      /// <summary>
      /// ライセンス等　 参照モジュールパス確認
      /// </summary>
      public static readonly string CREATE_PATHINFO = HELP_LICENSE + "モジュールパス確認.htm";

    } // class CommandHelpURL

  }  // class SteelCommonConst

  /// <summary>
  /// Revit共通の名称定数
  /// </summary>
  public static class CommonDefine
  {
    /// <summary>塗り潰しパターン 塗り潰し</summary>
    public static readonly string FillNameSolidFill = "<塗り潰し>";
  }
}
