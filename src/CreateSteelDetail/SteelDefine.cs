/*
 * Holds, as a process-wide singleton, a family mapping read from XML: each entry ties a family
 * name to a steel kind, a member type and a table from parameter keys to Revit parameter names,
 * beside one shared table of common parameter names. LoadXml fills these and must run before
 * lookups; AddFamilyDefines can then append unmapped names. Lookups match a family by exact name
 * and by whether its category fits the member type, then resolve keys to parameters on an element.
 * Section names and sizes come from those parameters converted from feet to millimetres.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Autodesk.Revit.DB;

/// <summary>
/// ファミリのマッピング定義(アセンブリフォルダのマッピングXML)
/// </summary>
/// <remarks>
/// XMLの形式:
/// &lt;SteelDefine&gt;
///   &lt;Family Kind="ColumnH" ModelType="Column" Name="ファミリ名"&gt;
///     &lt;Param Key="A" Name="パラメータ名"/&gt; ...
///   &lt;/Family&gt; ...
/// &lt;/SteelDefine&gt;
/// </remarks>
public class SteelDefine
{
    /// <summary>
    /// 鉄骨種別
    /// </summary>
    public enum FamilyKind
    {
        /// <summary>
        /// Member names are matched as text in several places: LoadXml parses the Kind attribute by
        /// name, GetFamilyKindFromSTB builds names like ColumnH or BraceAngleDbl by concatenation,
        /// and the IsSec checks and GetSecSteelShapeKeys test suffixes such as Box, Pipe, Angle or
        /// Dbl, so renaming a member changes behaviour.
        /// </summary>
        FamilyKind_Unknown = -1,    //!< 不明
        ColumnH,                    //!< 柱 H形鋼
        ColumnBox,                  //!< 柱 角形鋼管
        BeamH,                      //!< 梁 H形鋼
        ColumnPipe,                 //!< 柱 鋼管
        ColumnChannel,              //!< 柱 溝形鋼
        ColumnChannelDbl,           //!< 柱 溝形鋼(抱き合わせ)
        ColumnLipChannel,           //!< 柱 リップ溝形鋼
        ColumnLipChannelDbl,        //!< 柱 リップ溝形鋼(抱き合わせ)
        ColumnAngle,                //!< 柱 山形鋼
        ColumnAngleDbl,             //!< 柱 山形鋼(抱き合わせ)
        CantiBeamH,                 //!< 片持ち梁 H形鋼
        BeamBox,                    //!< 梁 角形鋼管
        BeamPipe,                   //!< 梁 鋼管
        BeamChannel,                //!< 梁 溝形鋼
        BeamChannelDbl,             //!< 梁 溝形鋼(抱き合わせ)
        BeamLightChannel,           //!< 梁 軽溝形鋼
        BeamLightChannelDbl,        //!< 梁 軽溝形鋼(抱き合わせ)
        BeamLipChannel,             //!< 梁 リップ溝形鋼
        BeamLipChannelDbl,          //!< 梁 リップ溝形鋼(抱き合わせ)
        BeamAngle,                  //!< 梁 山形鋼
        BeamAngleDbl,               //!< 梁 山形鋼(抱き合わせ)
        BasePlate,                  //!< ベースプレート
        BasePlateCut,               //!< ベースプレート(隅切り)
        BasePlateCut2,              //!< ベースプレート(隅切り2)
        BasePlateCutAng,            //!< ベースプレート(角度隅切り)
        BasePlateCutAng2,           //!< ベースプレート(角度隅切り2)
        ANC,                        //!< アンカーボルト
        ANCJ,                       //!< アンカーボルト(J形)
        ANCL,                       //!< アンカーボルト(L形)
        ANCLA,                      //!< アンカーボルト(LA形)
        HTB,                        //!< 高力ボルト
        Diaphragm,                  //!< ダイアフラム
        InnerDiaphragm,             //!< 内ダイアフラム
        PzBox,                      //!< 仕口 角形鋼管
        PzBbox,                     //!< 仕口 角形鋼管(BOX)
        PzH,                        //!< 仕口 H形鋼
        PzPipe,                     //!< 仕口 鋼管
        PzPl,                       //!< 仕口PL
        SplicePlate1,               //!< スプライスPL(フランジ)
        SplicePlate2,               //!< スプライスPL(ウェブ)
        BraceH,                     //!< ブレース H形鋼
        BraceBox,                   //!< ブレース 角形鋼管
        BracePipe,                  //!< ブレース 鋼管
        BraceChannel,               //!< ブレース 溝形鋼
        BraceChannelDbl,            //!< ブレース 溝形鋼(抱き合わせ)
        BraceLipChannel,            //!< ブレース リップ溝形鋼
        BraceLipChannelDbl,         //!< ブレース リップ溝形鋼(抱き合わせ)
        BraceAngle,                 //!< ブレース 山形鋼
        BraceAngleDbl,              //!< ブレース 山形鋼(抱き合わせ)
        BraceFB,                    //!< ブレース 平鋼
        BraceReBar,                 //!< ブレース 丸鋼
        BraceGusset1,               //!< ブレースのガセットPL(一枚)
        BraceGusset2,               //!< ブレースのガセットPL(二面せん断)
        BraceJointCrsSec,           //!< ブレースの交差部継手
        GirderSplJoint,             //!< 梁継手
        GussetPlatePoly,            //!< ガセットPL(多角形)
        GussetPlatePolySingleEdged, //!< ガセットPL(多角形・片側傾斜)
        GussetPlatePolyDoubleEdged, //!< ガセットPL(多角形・両側傾斜)
        GussetPlateRect,            //!< ガセットPL(矩形)
        GussetPlateRectSingleEdged, //!< ガセットPL(矩形・片側傾斜)
        GussetPlateRectDoubleEdged, //!< ガセットPL(矩形・両側傾斜)
        GussetPlateTwoPlaneShear,   //!< ガセットPL(二面せん断)
        GussetPlateTypeBT,          //!< ガセットPL(柱フェース形ハチ)
        GussetPlateTypeCT,          //!< ガセットPL(心REV形ハチ)
        GussetPlateTypeDouble,      //!< ガセットPL(二枚取付け)
        RibPlate1,                  //!< リブPL
        TagConnect,                 //!< 構造接合タグ
        Void,                       //!< ボイド
        /// <summary>
        /// None shares the value -1 with FamilyKind_Unknown, so a definition added with None
        /// compares equal to Unknown and is treated as undetermined by callers testing either name.
        /// </summary>
        None = FamilyKind_Unknown,  //!< なし
    }

    /// <summary>
    /// 部材の種類
    /// </summary>
    public enum ModelType
    {
        /// <summary>
        /// Names must match the XML ModelType attribute exactly, since Enum.Parse in LoadXml is
        /// case-sensitive and an unknown name makes the whole load return -2.
        /// </summary>
        None,       //!< なし
        Column,     //!< 柱
        Post,       //!< 間柱
        Girder,     //!< 大梁
        Beam,       //!< 小梁
        RCColumn,   //!< RC柱
        RCGirder,   //!< RC梁
        Brace,      //!< ブレース
        Base,       //!< 柱脚(構造接合)
        Detail,     //!< 詳細部材(構造接合)
    }

    /// <summary>
    /// 柱の端部(EditInfoの添字)
    /// </summary>
    public enum EdgeKind
    {
        Bottom = 0,     //!< 下端(始端)
        Top = 1,        //!< 上端(終端)
    }

    /// <summary>
    /// 取り込みで作成・編集する対象(EditCreateFlagMgrのフラグの番号)
    /// </summary>
    public enum InitCreateFlgMgr
    {
        Girder = 1,     //!< 梁の編集(EditCreateFlag.GIRDER)
    }

    /// <summary>
    /// 柱の種別
    /// </summary>
    public enum ColumnKind
    {
        COLUMN,     //!< 柱
        POST,       //!< ポスト(間柱)
    }

    /// <summary>
    /// 鋼製梁の区分
    /// </summary>
    public enum GirderKind
    {
        NONE,           //!< その他
        GIRDER,         //!< 大梁
        CANTI_GIRDER,   //!< 片持ち梁
        BEAM,           //!< 小梁
        BRACE,          //!< ブレース
    }

    /// <summary>
    /// プレートの図形の種類(押出しフラグとして渡す。0:z軸プラス方向)
    /// </summary>
    public static class FigureType
    {
        public const int RECTANGLE = 0;     //!< 矩形
    }

    /// <summary>
    /// 仕口PLの最大セット数
    /// </summary>
    public const int MAX_PZPL_SETNUM = 4;
    /// <summary>
    /// 仕口PL(テーパー)の最大セット数
    /// </summary>
    public const int MAX_PZ_TAP_PL_SETNUM = 3;
    /// <summary>
    /// 仕口PL(片側テーパー)の最大セット数
    /// </summary>
    public const int MAX_PZ_HTAP_PL_SETNUM = 6;

    /// <summary>
    /// マッピングで参照するパラメータのキー
    /// </summary>
    public enum ParamKey
    {
        /// <summary>
        /// Names must match the XML Key attributes exactly. Declaration order also matters:
        /// ParameterNames sorts by this enum's value, so GetFamilyKind checks and logs missing
        /// parameters in this order, A before B before T and so on.
        /// </summary>
        A,      //!< せい
        B,      //!< 幅
        T,      //!< 板厚
        T1,     //!< ウェブ厚
        T2,     //!< フランジ厚
        H,                   //!< せい(リップ溝形鋼)
        C,                   //!< リップ長
        D,                   //!< 径
        R1,                  //!< フィレット(共通断面)
        R2,                  //!< フィレット2
        SIDE,                //!< 抱き合わせ方向
        BUILD,               //!< ビルドH(共通断面)
        BUILD_T1_T2,         //!< ビルドHのウェブ厚・フランジ厚
        MATERIAL,            //!< 材質
        FLN_MATERIAL,        //!< フランジ材質
        WEB_MATERIAL,        //!< ウェブ材質
        COLUMN_KIND,         //!< 柱種別
        DIAPHRAGM_FLAG,      //!< ダイアフラムフラグ
        IS_CANTI,            //!< 片持ち梁として出力
        JOINT,               //!< 継手の有無
        JOINT_COUNT,         //!< 継手数
        JOINT_HEIGHT,        //!< 継手高さ(下)
        JOINT_HEIGHT_UP,     //!< 継手高さ(上)
        INTERVAL,            //!< 間隔
        START_H,             //!< 始端 せい
        START_W,             //!< 始端 幅
        START_WEB_T,         //!< 始端 ウェブ厚
        START_FLN_T,         //!< 始端 フランジ厚
        START_FILLET,        //!< 始端 フィレット
        START_BUILD,         //!< 始端 ビルドH
        START_FLN_MATERIAL,  //!< 始端 フランジ材質
        START_WEB_MATERIAL,  //!< 始端 ウェブ材質
        START_JOINT_DIST,    //!< 始端 継手距離
        START_WEB_DEHABA,    //!< 始端 ウェブ出幅
        START_HANCH_L,       //!< 始端 ハンチ長さ
        START_TAPER_SIZE,    //!< 始端 テーパー寸法
        START_FLN_ANGLE,     //!< 始端 フランジ角度
        CENTER_H,            //!< 中央 せい
        CENTER_W,            //!< 中央 幅
        CENTER_WEB_T,        //!< 中央 ウェブ厚
        CENTER_FLN_T,        //!< 中央 フランジ厚
        CENTER_FILLET,       //!< 中央 フィレット
        CENTER_FLN_MATERIAL, //!< 中央 フランジ材質
        CENTER_WEB_MATERIAL, //!< 中央 ウェブ材質
        END_H,               //!< 終端 せい
        END_W,               //!< 終端 幅
        END_WEB_T,           //!< 終端 ウェブ厚
        END_FLN_T,           //!< 終端 フランジ厚
        END_FILLET,          //!< 終端 フィレット
        END_BUILD,           //!< 終端 ビルドH
        END_FLN_MATERIAL,    //!< 終端 フランジ材質
        END_WEB_MATERIAL,    //!< 終端 ウェブ材質
        END_JOINT_DIST,      //!< 終端 継手距離
        END_WEB_DEHABA,      //!< 終端 ウェブ出幅
        END_HANCH_L,         //!< 終端 ハンチ長さ
        END_TAPER_SIZE,      //!< 終端 テーパー寸法
        END_FLN_ANGLE,       //!< 終端 フランジ角度
        PL_THICK,            //!< 板厚
        PL_WIDTH,            //!< 幅
        PL_HEIGHT,           //!< 高さ
        PL_SLOPE_W,          //!< 幅方向勾配
        PL_SLOPE_H,          //!< 高さ方向勾配
        PL_CORNER_CUT_KIND,  //!< 隅切り種別
        PL_CORNER_CUT_LEN,   //!< 隅切り長さ
        BASE_MORTAR_T,       //!< モルタル厚
        ECCENTRIC_W,         //!< 偏心(幅)
        ECCENTRIC_H,         //!< 偏心(せい)
        EDGE_ANGLE,          //!< 端部角度
        SLOPE_ANGLE,         //!< 勾配角度
        SWING_ANGLE,         //!< 振れ角度
        DIA_OFFSET,          //!< ダイアフラム出寸法
        TAIKO_HEIGHT,        //!< タイコ高さ
        TAIKO_HEIGHT_L,      //!< タイコ高さ(左)
        TAIKO_UP_POS,        //!< タイコ上端位置
        TAIKO_WIDTH_UP,      //!< タイコ上幅
        TOP_SLOPE_W,         //!< 上フランジ幅勾配
        TOP_SLOPE_H,         //!< 上フランジ高さ勾配
        BOTTOM_SLOPE_W,      //!< 下フランジ幅勾配
        BOTTOM_SLOPE_H,      //!< 下フランジ高さ勾配
        EXT_LENGTH,          //!< 延長長さ
        BOLT_TYPE,           //!< ボルト種別
        BOLT_STRENGTH,       //!< ボルト強度
        BOLT_LEN,            //!< ボルト長さ
        BOLT_NUM,            //!< ボルト本数
        BOLT_POS,            //!< ボルト位置
        BOLT_POS_SP,         //!< ボルト位置(特殊)
        BOLT_PX,             //!< ボルトピッチX
        BOLT_PY,             //!< ボルトピッチY
        BOLT_EX,             //!< ボルト縁端X
        BOLT_EY,             //!< ボルト縁端Y
        WASHER_TYPE,         //!< 座金種別
        WASHER_T,            //!< 座金厚
        WASHER_GAI,          //!< 座金外径
        WASHER_NAI,          //!< 座金内径
        TEI_TYPE,            //!< 定着板種別
        TEI_T,               //!< 定着板厚
        TEI_GAI,             //!< 定着板外径
        TEI_NAI,             //!< 定着板内径
        RIB_T,               //!< リブ厚
        RIB_H,               //!< リブ高さ
        RIB_NUM,             //!< リブ枚数
        RIB_HASI,            //!< リブ端あき
        RIB_ANGLE,           //!< リブ角度
        RIB_STRENGTH,        //!< リブ材質
        RIB_T_FLN,           //!< フランジ側リブ厚
        RIB_H_FLN,           //!< フランジ側リブ高さ
        RIB_NUM_FLN,         //!< フランジ側リブ枚数
        RIB_HASI_FLN,        //!< フランジ側リブ端あき
        RIB_OFFSET_FLN,      //!< フランジ側リブオフセット
        RIB_T_WEB,           //!< ウェブ側リブ厚
        RIB_H_WEB,           //!< ウェブ側リブ高さ
        RIB_NUM_WEB,         //!< ウェブ側リブ枚数
        RIB_HASI_WEB,        //!< ウェブ側リブ端あき
        RIB_OFFSET_WEB,      //!< ウェブ側リブオフセット
        STUD_D,              //!< スタッド径
        STUD_LEN,            //!< スタッド長さ
        STUD_PIT,            //!< スタッドピッチ
        STUD_COL,            //!< スタッド列数
        STUD_HASHI,          //!< スタッド端あき
        GIRDER_SPL_H,        //!< 梁継手 せい
        GIRDER_SPL_WEB_T,    //!< 梁継手 ウェブ厚
        GIRDER_SPL_FLN_T,    //!< 梁継手 フランジ厚
        BRACE_VOID_W,        //!< ブレースのボイド 幅
        BRACE_VOID_L,        //!< ブレースのボイド 長さ
        BRACE_VOID_H,        //!< ブレースのボイド 高さ
        BRACE_VOID_ANGLE,    //!< ブレースのボイド 角度
        GUS_JNC_WIDTH,       //!< ガセットPL 取付け部の幅
        GUS_JNC_HEIGHT,      //!< ガセットPL 取付け部の高さ
        GUS_JNC_POS,         //!< ガセットPL 取付け位置
        GUS_KATABA,          //!< ガセットPL 片刃の辺
    }

    /// <summary>
    /// ファミリの定義(ファミリ名と参照するパラメータ名)
    /// </summary>
    public class FamilyDefine
    {
        /// <summary>
        /// One parameter name per key; a key repeated within a Family element keeps the last name,
        /// because AddParameterName assigns through the indexer.
        /// </summary>
        private readonly Dictionary<ParamKey, string> m_params = new Dictionary<ParamKey, string>();

        public string Name { get; private set; }                //!< ファミリ名
        public FamilyKind FamilyKind { get; private set; }      //!< 鉄骨種別
        public ModelType ModelType { get; private set; }        //!< 部材の種類
        /// <summary>
        /// Starts as the family name and is replaced by LoadXml only when the Family element
        /// carries a TypeName attribute.
        /// </summary>
        public string TypeName { get; set; }                    //!< 使うタイプ名(タグ等。初期値はファミリ名)

        public FamilyDefine(string sName, FamilyKind kind, ModelType modelType)
        {
            Name = sName;
            FamilyKind = kind;
            ModelType = modelType;
            TypeName = sName;
        }

        /// <summary>柱・間柱の場合true</summary>
        public bool IsColumn()
        {
            // RCColumn is not counted here, even though IsCategoryOf treats it as a column
            // category.
            return ModelType == ModelType.Column || ModelType == ModelType.Post;
        }

        /// <summary>大梁・小梁の場合true</summary>
        public bool IsGirder()
        {
            return ModelType == ModelType.Girder || ModelType == ModelType.Beam;
        }

        /// <summary>ブレースの場合true</summary>
        public bool IsBrace()
        {
            return ModelType == ModelType.Brace;
        }

        /// <summary>角形鋼管の場合true</summary>
        public bool IsSecBOX()
        {
            // Tests the enum name suffix case-sensitively: ColumnBox, BeamBox, BraceBox and PzBox
            // match, while PzBbox does not because it ends in lowercase box.
            return FamilyKind.ToString().EndsWith("Box");
        }

        /// <summary>鋼管の場合true</summary>
        public bool IsSecPipe()
        {
            // Matches ColumnPipe, BeamPipe, BracePipe and PzPipe.
            return FamilyKind.ToString().EndsWith("Pipe");
        }

        /// <summary>山形鋼の場合true</summary>
        public bool IsSecL()
        {
            // Uses Contains rather than EndsWith, so the doubled kinds such as BeamAngleDbl match
            // as well; BasePlateCutAng does not, since it lacks the full word.
            return FamilyKind.ToString().Contains("Angle");
        }

        /// <summary>断面が左右非対称(ミラーすると始終端が逆になる)の場合true</summary>
        public bool IsSideDepend()
        {
            // Only the ten single channel, lip channel, light channel and angle kinds listed
            // return true; every doubled (Dbl) kind and every other kind returns false.
            switch (FamilyKind)
            {
                case FamilyKind.ColumnChannel:
                case FamilyKind.ColumnLipChannel:
                case FamilyKind.ColumnAngle:
                case FamilyKind.BeamChannel:
                case FamilyKind.BeamLightChannel:
                case FamilyKind.BeamLipChannel:
                case FamilyKind.BeamAngle:
                case FamilyKind.BraceChannel:
                case FamilyKind.BraceLipChannel:
                case FamilyKind.BraceAngle:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// 参照するパラメータ名(キー順)
        /// </summary>
        public IEnumerable<string> ParameterNames { get { return m_params.OrderBy(p => p.Key).Select(p => p.Value); } }

        /// <summary>
        /// 参照するパラメータ名を追加する
        /// </summary>
        public void AddParameterName(ParamKey key, string sName)
        {
            // Overwrites an existing entry for the same key instead of throwing, so the last name
            // given wins.
            m_params[key] = sName;
        }

        /// <summary>
        /// キーに対応するパラメータ名を取得する
        /// </summary>
        /// <param name="key">パラメータのキー</param>
        /// <param name="bOptional">定義がなくてもよいキーの場合true(ログを出力しない)</param>
        /// <returns>パラメータ名(定義がない場合は空文字)</returns>
        public string GetParameterName(ParamKey key, bool bOptional = false)
        {
            string sName;
            // A key mapped to an empty or null name counts as undefined, the same as a key never
            // mapped.
            if (m_params.TryGetValue(key, out sName) && !string.IsNullOrEmpty(sName))
            {
                return sName;
            }
            // Only required keys log, at Debug level; either way the caller receives an empty
            // string and must check for it before looking the name up.
            if (!bOptional)
            {
                CreateSteelDetail.SteelLogOut.Instance.Trace(RvCommon.RvLogOut.logOutLevel.Debug, 0,
                    "ファミリ[{0}]にキー[{1}]のパラメータ定義がありません。", Name, key);
            }
            return string.Empty;
        }

        /// <summary>
        /// 断面が全長で同一(共通断面のキーで定義され、始端・中央・終端の断面を持たないか共通断面と同じパラメータ)場合true
        /// </summary>
        public bool IsSecSameH()
        {
            string sH;
            // True only when key A is mapped and each of START_H, CENTER_H and END_H is absent or
            // mapped to the same name as A. Example: A and START_H naming one parameter with no
            // END_H gives true; END_H naming a different parameter gives false; a definition
            // without A gives false even with no positional keys.
            return m_params.TryGetValue(ParamKey.A, out sH)
                && new[] { ParamKey.START_H, ParamKey.CENTER_H, ParamKey.END_H }.All(k => !m_params.ContainsKey(k) || m_params[k] == sH);
        }

        /// <summary>
        /// H形鋼(柱・梁・片持ち梁)の場合true
        /// </summary>
        public bool IsSecH()
        {
            return FamilyKind == FamilyKind.ColumnH || IsStructuralFrameH();
        }

        /// <summary>
        /// H形鋼の構造フレーム(梁・片持ち梁)の場合true
        /// </summary>
        public bool IsStructuralFrameH()
        {
            return FamilyKind == FamilyKind.BeamH || FamilyKind == FamilyKind.CantiBeamH;
        }

        /// <summary>
        /// 部材の種類がカテゴリ(構造柱/構造フレーム)に合う場合true
        /// </summary>
        public bool IsCategoryOf(Category category)
        {
            // A null category matches no model type, so FindDefine skips every definition and the
            // element is treated as unmapped.
            if (category == null)
            {
                return false;
            }
            // Column, Post and RCColumn require the structural columns category, Base and Detail
            // the structural connections category; every other type, including None, Girder, Beam,
            // RCGirder and Brace, falls through to structural framing.
            if (ModelType == ModelType.Column || ModelType == ModelType.Post || ModelType == ModelType.RCColumn)
            {
                return category.Id.Value == (long)BuiltInCategory.OST_StructuralColumns;
            }
            if (ModelType == ModelType.Base || ModelType == ModelType.Detail)
            {
                return category.Id.Value == (long)BuiltInCategory.OST_StructConnections;
            }
            return category.Id.Value == (long)BuiltInCategory.OST_StructuralFraming;
        }
    }

    /// <summary>
    /// 全ファミリに共通の判定
    /// </summary>
    public class CommonDefine
    {
        /// <summary>
        /// Back reference used to read the owner's private common parameter table and its
        /// FindDefine, which a nested class may access.
        /// </summary>
        private readonly SteelDefine m_owner;

        public CommonDefine(SteelDefine owner)
        {
            m_owner = owner;
        }

        /// <summary>
        /// 梁端の基準(0:ウェブ 1:フランジ)。マッピングXMLのCommon要素のGirderEdgeBase属性
        /// </summary>
        public int GirderEdgeBase { get; set; }

        /// <summary>
        /// 鉄骨種別を取得する。ファミリ名がマッピングにあり、定義のパラメータが全てタイプ(またはインスタンス)にある場合にその種別
        /// </summary>
        /// <param name="fi">ファミリインスタンス</param>
        /// <param name="symbol">判定するタイプ(nullの場合はインスタンスのタイプ)</param>
        /// <param name="lstLog">不明の理由を追加するリスト(不要の場合null)</param>
        /// <returns>鉄骨種別(判定できない場合FamilyKind_Unknown)</returns>
        public FamilyKind GetFamilyKind(FamilyInstance fi, FamilySymbol symbol, List<string> lstLog)
        {
            // A given symbol replaces the instance's type for the name lookup and the parameter
            // check, but fi is still used for the category and for instance parameters, so it
            // cannot be null.
            FamilySymbol sym = symbol ?? fi.Symbol;
            FamilyDefine def = m_owner.FindDefine(sym.Family.Name, fi.Category);
            if (def == null)
            {
                lstLog?.Add(string.Format("ファミリ[{0}]はマッピングにありません。", sym.Family.Name));
                return FamilyKind.FamilyKind_Unknown;
            }
            // Every mapped parameter must exist on the type or on the instance; the first missing
            // one, in ParamKey order, is logged and ends the check with Unknown. A definition with
            // no parameters, such as one added by AddFamilyDefines, returns its own kind None,
            // equal to Unknown, without logging.
            foreach (string sParam in def.ParameterNames)
            {
                if (sym.LookupParameter(sParam) == null && fi.LookupParameter(sParam) == null)
                {
                    lstLog?.Add(string.Format("ファミリ[{0}]にパラメータ[{1}]がありません。", sym.Family.Name, sParam));
                    return FamilyKind.FamilyKind_Unknown;
                }
            }
            return def.FamilyKind;
        }

        /// <summary>
        /// 全ファミリに共通のパラメータ名を取得する
        /// </summary>
        /// <param name="key">パラメータのキー</param>
        /// <returns>パラメータ名(定義がない場合は空文字)</returns>
        public string GetParamValue(ParamKey key)
        {
            string sName;
            // A missing key gives an empty string without any log, unlike
            // FamilyDefine.GetParameterName.
            return m_owner.m_commonParams.TryGetValue(key, out sName) ? sName : string.Empty;
        }

        /// <summary>
        /// 符号(インスタンスのマーク)を取得する
        /// </summary>
        /// <param name="fi">ファミリインスタンス</param>
        /// <returns>符号(取得できない場合は空文字)</returns>
        public string GetFugo(FamilyInstance fi)
        {
            if (fi == null)
            {
                return string.Empty;
            }
            Parameter param = fi.get_Parameter(BuiltInParameter.ALL_MODEL_MARK);
            // An unset mark yields null from AsString and is returned as an empty string, the same
            // as a null instance or a missing parameter.
            string sMark = param == null ? null : param.AsString();
            return sMark ?? string.Empty;
        }

        /// <summary>
        /// ダイアフラムフラグ(共通パラメータ)のパラメータ名を取得する
        /// </summary>
        /// <returns>パラメータ名(定義がない場合は空文字)</returns>
        public string GetDiaphragmFlagParamName()
        {
            return GetParamValue(ParamKey.DIAPHRAGM_FLAG);
        }

        /// <summary>
        /// ダイアフラムフラグ(共通パラメータ)を設定する
        /// </summary>
        /// <param name="fi">ファミリインスタンス</param>
        /// <param name="nOnOff">0:OFF, 1:ON</param>
        /// <returns>0:設定不要／1:設定成功／-1:設定失敗／-2:パラメータ未設定</returns>
        public int SetDiaphragmFlag(FamilyInstance fi, int nOnOff)
        {
            // Both an unmapped key and a parameter missing on the element return -2, so callers
            // cannot tell these cases apart.
            string sName = GetParamValue(ParamKey.DIAPHRAGM_FLAG);
            if (string.IsNullOrEmpty(sName))
            {
                return -2;
            }
            Parameter param = RvCommon.RvCommonFuncs.GetFamilyParameter(fi, sName, true);
            if (param == null)
            {
                return -2;
            }
            // Skips the write when an integer parameter already holds the requested value, e.g.
            // current 1 and nOnOff 1 returns 0; a non-integer parameter is always written and the
            // helper's result decides between 1 and -1.
            if (param.StorageType == StorageType.Integer && param.AsInteger() == nOnOff)
            {
                return 0;
            }
            return RvCommon.RvCommonFuncs.SetParameterValue(param, nOnOff) ? 1 : -1;
        }

        /// <summary>
        /// 柱の種別を取得する。部材用途がポスト、または柱種別のパラメータが「ポスト」の場合にポスト
        /// </summary>
        /// <param name="fi">ファミリインスタンス</param>
        /// <returns>柱の種別</returns>
        public ColumnKind GetColumnKind(FamilyInstance fi)
        {
            // The member-use check runs first; only when it does not report a post is the mapped
            // column kind parameter read.
            if (RvCommon.RvCommonFuncs.IsParamInstanceBuzaiUse(fi, CreateSteelDetail.SteelCommonConst.SharedParamValue.BUZAI_USE_POST))
            {
                return ColumnKind.POST;
            }
            string sName = GetParamValue(ParamKey.COLUMN_KIND);
            if (!string.IsNullOrEmpty(sName))
            {
                Parameter param = RvCommon.RvCommonFuncs.GetFamilyParameter(fi, sName, true);
                // The parameter text must equal the literal from GetColumnKindStr(POST) exactly;
                // any other value, an unmapped key or a missing parameter leaves the column as
                // COLUMN.
                if (param != null && param.AsString() == GetColumnKindStr(ColumnKind.POST))
                {
                    return ColumnKind.POST;
                }
            }
            return ColumnKind.COLUMN;
        }

        /// <summary>
        /// 柱種別のパラメータに設定する文字列を取得する
        /// </summary>
        /// <param name="kind">柱の種別</param>
        /// <returns>柱種別の文字列</returns>
        public string GetColumnKindStr(ColumnKind kind)
        {
            // These literals are also what GetColumnKind compares against, so changing one side
            // alone breaks the round trip.
            return kind == ColumnKind.POST ? "ポスト" : "柱";
        }

        /// <summary>
        /// 鋼製梁の区分を取得する(マッピングの部材の種類と鉄骨種別から判定)
        /// </summary>
        /// <param name="fi">ファミリインスタンス</param>
        /// <param name="lstLog">判定できない理由を追加するリスト(不要の場合null)</param>
        /// <returns>鋼製梁の区分(マッピングにない場合NONE)</returns>
        public GirderKind GetGirderKind(FamilyInstance fi, List<string> lstLog = null)
        {
            // Uses the category-aware lookup, so a family mapped only as a column is not found
            // when the instance sits in the framing category.
            FamilyDefine def = m_owner.GetFamilyDefine(fi);
            if (def == null)
            {
                lstLog?.Add(string.Format("ファミリ[{0}]はマッピングにありません。", fi.Symbol.Family.Name));
                return GirderKind.NONE;
            }
            switch (def.ModelType)
            {
                case ModelType.Girder:
                    // Girder with CantiBeamH gives CANTI_GIRDER and any other kind under Girder
                    // gives GIRDER; a Beam entry gives BEAM even when its kind is CantiBeamH, and
                    // types such as Column or Post give NONE.
                    return def.FamilyKind == FamilyKind.CantiBeamH ? GirderKind.CANTI_GIRDER : GirderKind.GIRDER;
                case ModelType.Beam:
                    return GirderKind.BEAM;
                case ModelType.Brace:
                    return GirderKind.BRACE;
                default:
                    return GirderKind.NONE;
            }
        }

        /// <summary>
        /// 片持ち梁(鉄骨種別が片持ち梁)の場合true
        /// </summary>
        /// <param name="fi">ファミリインスタンス</param>
        public bool IsCanti(FamilyInstance fi)
        {
            if (fi == null || fi.Symbol == null)
            {
                return false;
            }
            // Goes through GetFamilyKind, so a CantiBeamH mapping still yields false when any
            // mapped parameter is missing from both the type and the instance.
            return GetFamilyKind(fi, null, null) == FamilyKind.CantiBeamH;
        }
    }

    /// <summary>
    /// RC柱の共通設定
    /// </summary>
    public class RCColumnDefine
    {
        public double dFusagi = 24.0;   //!< FC値(N/mm2)
    }

    /// <summary>
    /// Created eagerly when the class is first used; with the private constructor this is the only
    /// instance, and its state lives for the process.
    /// </summary>
    private static readonly SteelDefine m_instance = new SteelDefine();

    /// <summary>
    /// 唯一のインスタンス
    /// </summary>
    public static SteelDefine Instance { get { return m_instance; } }

    /// <summary>
    /// Kept in file order; lookups use FirstOrDefault, so when two entries share a family name and
    /// match the same category, the earlier one wins. The same name may appear under different
    /// model types.
    /// </summary>
    private readonly List<FamilyDefine> m_defines = new List<FamilyDefine>();
    private readonly Dictionary<ParamKey, string> m_commonParams = new Dictionary<ParamKey, string>();  //!< 全ファミリに共通のパラメータ名

    /// <summary>
    /// RC柱の共通設定
    /// </summary>
    public RCColumnDefine RCColumn { get; private set; } = new RCColumnDefine();

    /// <summary>
    /// 全ファミリに共通の判定
    /// </summary>
    public CommonDefine Common { get; private set; }

    /// <summary>
    /// Hストラット(束材)の解析モデルを柱として扱う場合true
    /// </summary>
    public bool HStructFlg { get; set; }

    private SteelDefine()
    {
        // Created only here; LoadXml changes GirderEdgeBase and refills the tables it reads rather
        // than replacing it, so references held by callers stay current.
        Common = new CommonDefine(this);
    }

    /// <summary>
    /// マッピングXMLを読み込む
    /// </summary>
    /// <param name="sPath">マッピングXMLのあるフォルダ</param>
    /// <param name="sFileName">マッピングXMLのファイル名</param>
    /// <returns>0:正常 -1:ファイルなし -2:XMLの形式エラー</returns>
    public int LoadXml(string sPath, string sFileName)
    {
        // Everything is cleared first, so a reload replaces the previous mapping; a missing file
        // returns -1 with both tables empty and RCColumn back at its defaults.
        m_defines.Clear();
        m_commonParams.Clear();
        RCColumn = new RCColumnDefine();
        string sFile = Path.Combine(sPath, sFileName);
        if (!File.Exists(sFile))
        {
            return -1;
        }
        try
        {
            // Any exception in this block, such as malformed XML, a Kind, ModelType or Key that is
            // absent or not an exact enum name, or a non-numeric GirderEdgeBase or Fusagi, lands
            // in the catch and returns -2.
            XDocument xml = XDocument.Load(sFile);
            foreach (XElement fam in xml.Root.Elements("Family"))
            {
                // A missing Name attribute casts to null and is stored without error, while a
                // missing Kind or ModelType makes Enum.Parse throw.
                FamilyDefine def = new FamilyDefine((string)fam.Attribute("Name"),
                    (FamilyKind)Enum.Parse(typeof(FamilyKind), (string)fam.Attribute("Kind")),
                    (ModelType)Enum.Parse(typeof(ModelType), (string)fam.Attribute("ModelType")));
                foreach (XElement param in fam.Elements("Param"))
                {
                    def.AddParameterName((ParamKey)Enum.Parse(typeof(ParamKey), (string)param.Attribute("Key")), (string)param.Attribute("Name"));
                }
                if (fam.Attribute("TypeName") != null)
                {
                    def.TypeName = (string)fam.Attribute("TypeName");
                }
                m_defines.Add(def);
            }
            XElement common = xml.Root.Element("Common");
            // Reset before reading so a file without the attribute gets 0 rather than the value
            // from an earlier load.
            Common.GirderEdgeBase = 0;
            if (common != null)
            {
                if (common.Attribute("GirderEdgeBase") != null)
                {
                    Common.GirderEdgeBase = (int)common.Attribute("GirderEdgeBase");
                }
                foreach (XElement param in common.Elements("Param"))
                {
                    // Assigned through the indexer, so a key repeated under Common keeps its last
                    // name.
                    m_commonParams[(ParamKey)Enum.Parse(typeof(ParamKey), (string)param.Attribute("Key"))] = (string)param.Attribute("Name");
                }
            }
            XElement rc = xml.Root.Element("RCColumn");
            if (rc != null && rc.Attribute("Fusagi") != null)
            {
                // Parsed with the invariant culture so a value like 24.5 reads the same whatever
                // decimal separator the system uses; without the element or attribute the
                // RCColumnDefine default remains.
                RCColumn.dFusagi = double.Parse((string)rc.Attribute("Fusagi"), System.Globalization.CultureInfo.InvariantCulture);
            }
        }
        catch (Exception)
        {
            // Both tables are emptied so callers never see a partly loaded family mapping after
            // -2.
            m_defines.Clear();
            m_commonParams.Clear();
            return -2;
        }
        return 0;
    }

    /// <summary>
    /// マッピングにないファミリを、鉄骨種別なしの指定の部材の種類で追加する(マッピングにあるファミリは定義のまま)
    /// </summary>
    /// <param name="names">ファミリ名のリスト</param>
    /// <param name="modelType">部材の種類</param>
    public void AddFamilyDefines(IEnumerable<string> names, ModelType modelType)
    {
        // A name already mapped under any model type is skipped. Because ToList runs the filter
        // over every name before any add, a name repeated in the input passes twice and is added
        // once per occurrence.
        foreach (string sName in names.Where(s => m_defines.All(d => d.Name != s)).ToList())
        {
            m_defines.Add(new FamilyDefine(sName, FamilyKind.None, modelType));
        }
    }

    /// <summary>
    /// マッピングのファミリ名のリストを取得する(重複なし)
    /// </summary>
    /// <returns>ファミリ名のリスト</returns>
    public List<string> GetFamilyList()
    {
        // Distinct because the same family may be mapped once per model type.
        return m_defines.Select(d => d.Name).Distinct().ToList();
    }

    /// <summary>
    /// マッピングの定義(ファミリ名・鉄骨種別・部材の種類)をログに出力する
    /// </summary>
    public void LogOut()
    {
        foreach (FamilyDefine def in m_defines)
        {
            CreateSteelDetail.SteelLogOut.Instance.Trace(RvCommon.RvLogOut.logOutLevel.Log, 0,
                "マッピング ファミリ[{0}] 鉄骨種別[{1}] 部材の種類[{2}]", def.Name, def.FamilyKind, def.ModelType);
        }
    }

    /// <summary>
    /// ファミリ名とカテゴリに合う定義を探す
    /// </summary>
    private FamilyDefine FindDefine(string sFamilyName, Category category)
    {
        // The name comparison is exact and case-sensitive; the category test lets one family name
        // carry separate definitions for columns, framing and connections.
        return m_defines.FirstOrDefault(d => d.Name == sFamilyName && d.IsCategoryOf(category));
    }

    /// <summary>
    /// ファミリ名とカテゴリが合う定義を取得する
    /// </summary>
    /// <returns>定義(ない場合null)</returns>
    public FamilyDefine GetFamilyDefine(FamilyInstance fi)
    {
        // Reads fi.Symbol without a null check; GetModelType and GetParameterName guard against a
        // null symbol before calling.
        return FindDefine(fi.Symbol.Family.Name, fi.Category);
    }

    /// <summary>
    /// 先行(柱)の定義をファミリ名で取得する。柱は先行して配置されるため、カテゴリによらず柱の定義から探す
    /// </summary>
    /// <returns>定義(ない場合null)</returns>
    public FamilyDefine GetFamilyPreDefine(FamilyInstance fi)
    {
        string sName = fi.Symbol.Family.Name;
        // Ignores the category and matches only ModelType.Column, not Post, so a post-only mapping
        // is not returned here.
        return m_defines.FirstOrDefault(d => d.Name == sName && d.ModelType == ModelType.Column);
    }

    /// <summary>
    /// 鉄骨種別の定義を取得する(同じ種別が複数ある場合は先の定義)
    /// </summary>
    /// <returns>定義(ない場合null)</returns>
    public FamilyDefine GetFamilyDefine(FamilyKind kind)
    {
        // Returns the first entry in file order with that kind; asking for None or
        // FamilyKind_Unknown can return an entry added by AddFamilyDefines.
        return m_defines.FirstOrDefault(d => d.FamilyKind == kind);
    }

    /// <summary>
    /// 連携データの鋼材の断面から鉄骨種別を求める
    /// </summary>
    /// <param name="type">部材の種類(柱・間柱、梁、ブレース)</param>
    /// <param name="secKind">鋼材の断面の種類</param>
    /// <param name="sMemo">鋼材の名称(抱き合わせは「2」で始まる)</param>
    /// <param name="nSize">寸法の数</param>
    /// <param name="nGirderType">梁の種類(0:小梁 1:大梁)</param>
    /// <returns>鉄骨種別(ない場合FamilyKind_Unknown)</returns>
    public FamilyKind GetFamilyKindFromSTB(ModelType type, CalStbCLI.SEC_STEEL_ENUM_CLI secKind, string sMemo, int nSize, int nGirderType)
    {
        // Only a leading character 2 marks a doubled section; a null or empty memo means single.
        bool bDbl = !string.IsNullOrEmpty(sMemo) && sMemo.StartsWith("2");
        // Column and Post build Column names and Brace builds Brace names; every other type,
        // including Girder, Beam and None, builds Beam names.
        string sPrefix = (type == ModelType.Column || type == ModelType.Post) ? "Column" : (type == ModelType.Brace) ? "Brace" : "Beam";
        string sShape;
        switch (secKind)
        {
            case CalStbCLI.SEC_STEEL_ENUM_CLI.SEC_STEEL_H: sShape = "H"; break;
            case CalStbCLI.SEC_STEEL_ENUM_CLI.SEC_STEEL_BOX: sShape = "Box"; break;
            case CalStbCLI.SEC_STEEL_ENUM_CLI.SEC_STEEL_PIPE: sShape = "Pipe"; break;
            case CalStbCLI.SEC_STEEL_ENUM_CLI.SEC_STEEL_C: sShape = "Channel"; break;
            case CalStbCLI.SEC_STEEL_ENUM_CLI.SEC_STEEL_LIPC: sShape = "LipChannel"; break;
            case CalStbCLI.SEC_STEEL_ENUM_CLI.SEC_STEEL_L: sShape = "Angle"; break;
            case CalStbCLI.SEC_STEEL_ENUM_CLI.SEC_STEEL_FB: sShape = "FB"; break;
            case CalStbCLI.SEC_STEEL_ENUM_CLI.SEC_STEEL_RB: sShape = "ReBar"; break;
            default: return FamilyKind.FamilyKind_Unknown;
        }
        FamilyKind kind;
        // Tries the doubled name first and falls back to the single name when no such member
        // exists. Examples: Beam with a channel and a memo starting with 2 gives BeamChannelDbl;
        // Beam with a box and the same memo finds no BeamBoxDbl and gives BeamBox; Column with a
        // flat bar finds no ColumnFB and returns Unknown; Brace with a round bar gives BraceReBar.
        if ((bDbl && Enum.TryParse(sPrefix + sShape + "Dbl", out kind)) || Enum.TryParse(sPrefix + sShape, out kind))
        {
            return kind;
        }
        return FamilyKind.FamilyKind_Unknown;
    }

    /// <summary>
    /// ファミリインスタンスの部材の種類を取得する
    /// </summary>
    /// <returns>部材の種類(マッピングにない場合None)</returns>
    public ModelType GetModelType(FamilyInstance fi)
    {
        if (fi == null || fi.Symbol == null)
        {
            return ModelType.None;
        }
        FamilyDefine def = GetFamilyDefine(fi);
        // An unmapped family, or one whose category fits none of its definitions, reports None.
        return def == null ? ModelType.None : def.ModelType;
    }

    /// <summary>
    /// 連携(ST-Bridge出力)の部材の種類が指定の種類の場合true。マッピングで柱の部材は、柱の種別がポストの場合に間柱とする
    /// </summary>
    /// <param name="fi">ファミリインスタンス</param>
    /// <param name="modelType">部材の種類</param>
    public bool IsStbExportFamily(FamilyInstance fi, ModelType modelType)
    {
        ModelType type = GetModelType(fi);
        // Only a Column mapping is promoted to Post when the column kind reads as a post. Example:
        // on such an element, asking for Column returns false and asking for Post returns true.
        if (type == ModelType.Column && Common.GetColumnKind(fi) == ColumnKind.POST)
        {
            type = ModelType.Post;
        }
        return type == modelType;
    }

    /// <summary>
    /// ファミリインスタンスの定義からキーに対応するパラメータ名を取得する
    /// </summary>
    /// <param name="fi">ファミリインスタンス</param>
    /// <param name="key">パラメータのキー</param>
    /// <param name="bOptional">定義がなくてもよいキーの場合true(ログを出力しない)</param>
    /// <returns>パラメータ名(定義がない場合は空文字)</returns>
    public string GetParameterName(FamilyInstance fi, ParamKey key, bool bOptional)
    {
        // A null instance, a null symbol and an unmapped family all return an empty string without
        // logging; only FamilyDefine.GetParameterName logs, and only for required keys.
        FamilyDefine def = (fi == null || fi.Symbol == null) ? null : GetFamilyDefine(fi);
        return def == null ? string.Empty : def.GetParameterName(key, bOptional);
    }

    /// <summary>
    /// 部材のキーに対応するパラメータを取得する(インスタンス、なければタイプ)
    /// </summary>
    /// <param name="steel">部材</param>
    /// <param name="key">パラメータのキー</param>
    /// <param name="nLogOut">パラメータ未設定時のログ出力／0:出力しない／0以外:出力する</param>
    /// <returns>パラメータ(ない場合null)</returns>
    public Parameter GetParameter(RvSteel.RvSteel steel, ParamKey key, int nLogOut)
    {
        // A null wrapper or one without an instance returns null before any lookup or log.
        if (steel == null || steel.IsInstanceNull())
        {
            return null;
        }
        // nLogOut 0 passes bOptional true, so no log is written for either a missing key or a
        // missing parameter; any other value logs both cases.
        string sName = GetParameterName(steel.FamilyInstance, key, nLogOut == 0);
        if (string.IsNullOrEmpty(sName))
        {
            return null;
        }
        Parameter param = steel.GetParameter(sName);
        if (param == null && nLogOut != 0)
        {
            CreateSteelDetail.SteelLogOut.Instance.Trace(RvCommon.RvLogOut.logOutLevel.Log, 0,
                "要素ID[{0}]にパラメータ[{1}]がありません。", steel.FamilyInstance.Id, sName);
        }
        return param;
    }

    /// <summary>
    /// 部材のキーに対応するパラメータに値を設定する
    /// </summary>
    /// <param name="steel">部材</param>
    /// <param name="key">パラメータのキー</param>
    /// <param name="value">設定値(長さはフィート)</param>
    /// <returns>設定できた場合true</returns>
    public bool SetParameter(RvSteel.RvSteel steel, ParamKey key, object value)
    {
        // Always requests logging, so an unmapped key or a missing parameter is traced before
        // false is returned.
        Parameter param = GetParameter(steel, key, 1);
        if (param == null)
        {
            return false;
        }
        return RvCommon.RvCommonFuncs.SetParameterValue(param, value);
    }

    /// <summary>
    /// 断面位置の寸法パラメータのキーを取得する
    /// </summary>
    /// <param name="nSec">断面位置(-1:共通断面 0:始端 1:終端 2:中央)</param>
    /// <param name="keyH">[out]せい</param>
    /// <param name="keyW">[out]幅</param>
    /// <param name="keyTw">[out]ウェブ厚</param>
    /// <param name="keyTf">[out]フランジ厚</param>
    /// <param name="keyFillet">[out]フィレット</param>
    /// <param name="keyFw">[out]ビルドHフラグ</param>
    /// <param name="bIsCanti">片持ち梁の場合true(中央断面を持たないため、中央は終端の断面)</param>
    /// <returns>断面位置が範囲外の場合false</returns>
    public static bool GetSecSteelParamKey(int nSec, out ParamKey keyH, out ParamKey keyW, out ParamKey keyTw, out ParamKey keyTf,
        out ParamKey keyFillet, out ParamKey keyFw, bool bIsCanti)
    {
        // A cantilever has no centre section, so position 2 becomes 1 and uses the end keys; other
        // positions pass through unchanged.
        if (bIsCanti && nSec == 2)
        {
            nSec = 1;
        }
        switch (nSec)
        {
            case -1:
                keyH = ParamKey.A; keyW = ParamKey.B; keyTw = ParamKey.T1; keyTf = ParamKey.T2; keyFillet = ParamKey.R1; keyFw = ParamKey.BUILD;
                return true;
            case 0:
                keyH = ParamKey.START_H; keyW = ParamKey.START_W; keyTw = ParamKey.START_WEB_T; keyTf = ParamKey.START_FLN_T; keyFillet = ParamKey.START_FILLET; keyFw = ParamKey.START_BUILD;
                return true;
            case 1:
                keyH = ParamKey.END_H; keyW = ParamKey.END_W; keyTw = ParamKey.END_WEB_T; keyTf = ParamKey.END_FLN_T; keyFillet = ParamKey.END_FILLET; keyFw = ParamKey.END_BUILD;
                return true;
            case 2:
                // No CENTER_BUILD key exists, so the centre position uses the common BUILD key for
                // its build-H flag.
                keyH = ParamKey.CENTER_H; keyW = ParamKey.CENTER_W; keyTw = ParamKey.CENTER_WEB_T; keyTf = ParamKey.CENTER_FLN_T; keyFillet = ParamKey.CENTER_FILLET; keyFw = ParamKey.BUILD;
                return true;
            default:
                // Out parameters must be assigned on every path, so an invalid position fills them
                // all with A and returns false; callers must ignore them then.
                keyH = keyW = keyTw = keyTf = keyFillet = keyFw = ParamKey.A;
                return false;
        }
    }

    /// <summary>
    /// ST-Bridgeの断面名(形状と寸法mm)を取得する。例: H-400x200x8x13
    /// </summary>
    /// <param name="steel">部材</param>
    /// <param name="stbMgr">構造モデル情報(null:全鉄骨部材が対象／指定時はモデルに登録済みの断面のみ)</param>
    /// <param name="nSec">断面位置(-1:共通断面 0:始端 1:終端 2:中央)</param>
    /// <param name="bIsCanti">片持ち梁の場合true</param>
    /// <returns>断面名(取得できない場合null)</returns>
    public string GetSecSteelName(RvSteel.RvSteel steel, CalStbCLI.CCalStbManagerCLI stbMgr, int nSec, bool bIsCanti)
    {
        if (steel == null || steel.IsInstanceNull())
        {
            return null;
        }
        FamilyDefine def = GetFamilyDefine(steel.FamilyInstance);
        if (def == null)
        {
            return null;
        }
        ParamKey keyH, keyW, keyTw, keyTf, keyFillet, keyFw;
        // A uniform section ignores nSec and always uses the common keys; e.g. a beam mapped with
        // A, B, T1 and T2 only and asked for position 0 still reads A and B.
        if (!GetSecSteelParamKey(def.IsSecSameH() ? -1 : nSec, out keyH, out keyW, out keyTw, out keyTf, out keyFillet, out keyFw, bIsCanti))
        {
            return null;
        }
        string sPrefix;
        ParamKey[] keys;
        if (!GetSecSteelShapeKeys(def, keyH, keyW, keyTw, keyTf, out sPrefix, out keys))
        {
            return null;
        }
        List<string> sizes = new List<string>();
        foreach (ParamKey key in keys)
        {
            Parameter param = GetParameter(steel, key, 1);
            if (param == null)
            {
                return null;
            }
            // Each size is feet converted to millimetres and printed with at most one decimal in
            // invariant culture: 400.0 becomes 400, 12.5 stays 12.5 and 8.04 becomes 8. A missing
            // parameter aborts with null rather than a partial name.
            sizes.Add(RvGeom.RvGeomFuncs.FeetToMm(param.AsDouble()).ToString("0.#", System.Globalization.CultureInfo.InvariantCulture));
        }
        string sName = sPrefix + string.Join("x", sizes);
        // 構造モデルが指定された場合は、モデルに登録済みの断面だけを対象にする
        if (stbMgr != null && stbMgr.GetRoot().GetModel().GetSections().GetSecSteel().FindSecSteel(sName) == null)
        {
            // Returns null when a model is given and holds no steel section with exactly this
            // name.
            return null;
        }
        return sName;
    }

    /// <summary>
    /// 鉄骨種別から断面名の形状記号と寸法のキー(せい・幅を先頭に、鋼管は径)を取得する
    /// </summary>
    /// <returns>断面名を作れない種別の場合false</returns>
    private static bool GetSecSteelShapeKeys(FamilyDefine def, ParamKey keyH, ParamKey keyW, ParamKey keyTw, ParamKey keyTf,
        out string sPrefix, out ParamKey[] keys)
    {
        // The kind name decides the shape, tested in this order: ending in H (ColumnH, BeamH,
        // CantiBeamH, BraceH, PzH), ending in Box, ending in Pipe, containing Channel, containing
        // Angle, ending in FB. ReBar, plates, bolts and other kinds return false, so
        // GetSecSteelName gives null and GetSecSteelSize gives 0 for them.
        string sKind = def.FamilyKind.ToString();
        if (sKind.EndsWith("H"))
        {
            sPrefix = "H-"; keys = new ParamKey[] { keyH, keyW, keyTw, keyTf };
        }
        else if (sKind.EndsWith("Box"))
        {
            // Box and angle take their thickness from the common T key and pipes use D and T only,
            // so nSec changes just the height and width keys for these shapes.
            sPrefix = "BX-"; keys = new ParamKey[] { keyH, keyW, ParamKey.T };
        }
        else if (sKind.EndsWith("Pipe"))
        {
            sPrefix = "P-"; keys = new ParamKey[] { ParamKey.D, ParamKey.T };
        }
        else if (sKind.Contains("Channel"))
        {
            // Covers plain, lip and light channels; a Dbl suffix switches to the doubled prefix.
            sPrefix = sKind.EndsWith("Dbl") ? "2[-" : "[-"; keys = new ParamKey[] { keyH, keyW, keyTw, keyTf };
        }
        else if (sKind.Contains("Angle"))
        {
            sPrefix = sKind.EndsWith("Dbl") ? "2L-" : "L-"; keys = new ParamKey[] { keyH, keyW, ParamKey.T };
        }
        else if (sKind.EndsWith("FB"))
        {
            // Flat bars list the thickness before the width.
            sPrefix = "FB-"; keys = new ParamKey[] { ParamKey.T, keyW };
        }
        else
        {
            sPrefix = null; keys = null;
            return false;
        }
        return true;
    }

    /// <summary>
    /// 部材の断面寸法(mm)を取得する。せい・幅・板厚の順(鋼管は径・板厚)
    /// </summary>
    /// <param name="dSize">[in/out]寸法(mm)。キーの数(最大4)以上の長さ</param>
    /// <param name="nIdxH">[out]せいの位置</param>
    /// <param name="nIdxW">[out]幅の位置</param>
    /// <param name="steel">部材</param>
    /// <param name="nSec">断面位置(-1:共通断面 0:始端 1:終端 2:中央)</param>
    /// <returns>取得した寸法の数(鉄骨断面でない・パラメータがない場合0)</returns>
    public int GetSecSteelSize(ref double[] dSize, ref int nIdxH, ref int nIdxW, RvSteel.RvSteel steel, int nSec)
    {
        if (steel == null || steel.IsInstanceNull())
        {
            return 0;
        }
        FamilyDefine def = GetFamilyDefine(steel.FamilyInstance);
        if (def == null)
        {
            return 0;
        }
        ParamKey keyH, keyW, keyTw, keyTf, keyFillet, keyFw;
        string sPrefix;
        ParamKey[] keys;
        // The cantilever flag comes from Common.IsCanti here, so it also depends on every mapped
        // parameter being present; GetSecSteelName takes it as an argument instead.
        if (!GetSecSteelParamKey(def.IsSecSameH() ? -1 : nSec, out keyH, out keyW, out keyTw, out keyTf, out keyFillet, out keyFw, Common.IsCanti(steel.FamilyInstance))
            || !GetSecSteelShapeKeys(def, keyH, keyW, keyTw, keyTf, out sPrefix, out keys))
        {
            return 0;
        }
        for (int n = 0; n < keys.Length; n++)
        {
            // dSize must be allocated by the caller with room for up to four values; on a missing
            // parameter the method returns 0 and any values already written stay in the array.
            Parameter param = GetParameter(steel, keys[n], 1);
            if (param == null)
            {
                return 0;
            }
            dSize[n] = RvGeom.RvGeomFuncs.FeetToMm(param.AsDouble());
        }
        // 鋼管は径がせいと幅
        nIdxH = 0;
        // Pipes put the diameter first and have no width key, so both indices point to slot 0; the
        // other shapes report height at 0 and width at 1.
        nIdxW = keys[0] == ParamKey.D ? 0 : 1;
        // Count of filled values: 4 for H and channel, 3 for box and angle, 2 for pipe and flat
        // bar.
        return keys.Length;
    }
}
