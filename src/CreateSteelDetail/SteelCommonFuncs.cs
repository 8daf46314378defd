/*
 * Shared helpers for the steel detail commands. GetSfxPath finds the install folder from an
 * environment variable, and SetFamilyPath records its Family subfolder in the settings.
 * Per-element detail data is kept in a Revit extensible-storage schema that is registered on first
 * use, while host element ids go through SteelExtensionStorage. Logging writes to the shared log
 * only while it is open. Other helpers read and set family parameters with fallback values, and
 * GetSteelSpliceJointHeight computes splice plate heights that feed the placement points in
 * GetSteelSplicePlatePos. Bolt groups are read from the structural model, and a settings class
 * holds one row of tag options.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using RvCommon;

namespace CreateSteelDetail
{
    /// <summary>
    /// 鉄骨詳細の共通関数
    /// </summary>
    public static partial class SteelCommonFuncs
    {
        /// <summary>
        /// 詳細プログラムのフォルダ取得結果
        /// </summary>
        public enum enSpath
        {
            /// <summary>
            /// GetSfxPath returns these values as int, so callers can treat any negative result as
            /// "no folder".
            /// </summary>
            Error = -1,     //!< フォルダが見つからない
            Exist = 0,      //!< フォルダあり(設定済み)
            Init = 1,       //!< フォルダあり(ファミリパス未設定)
        }

        /// <summary>
        /// 詳細プログラムのインストールフォルダを指定する環境変数
        /// </summary>
        public const string SFX_INSTALL_DIR = "SFX_INSTALL_DIR";

        /// <summary>
        /// バージョンファイル名(更新履歴)
        /// </summary>
        public const string VER_FILE_NAME = "CreateSteelDetail_Version.txt";

        /// <summary>
        /// 詳細部材の情報(拡張ストレージ)のスキーマ
        /// </summary>
        private static readonly Guid m_guidDetail = new Guid("6A0C5F3E-2B7D-4C1A-9E55-3F1D7B20C201");

        /// <summary>
        /// 詳細プログラムのフォルダを取得する
        /// </summary>
        /// <param name="sPath">[out]詳細プログラムのフォルダ</param>
        /// <param name="owner">メッセージの親ウィンドウ</param>
        /// <param name="bMsg">見つからない場合にメッセージを表示する場合true</param>
        /// <returns>enSpath(負の場合はフォルダなし)</returns>
        public static int GetSfxPath(out string sPath, IWin32Window owner, bool bMsg)
        {
            // The variable must name an existing directory. An unset, empty or missing path gives
            // Error with an empty sPath.
            sPath = Environment.GetEnvironmentVariable(SFX_INSTALL_DIR);
            if (string.IsNullOrEmpty(sPath) || !Directory.Exists(sPath))
            {
                sPath = string.Empty;
                if (bMsg)
                {
                    RvMessageBox.Error("詳細プログラムのインストールフォルダが見つかりません。\n環境変数" + SFX_INSTALL_DIR + "を確認してください。", owner);
                }
                return (int)enSpath.Error;
            }

            // If the folder exists but the FAMILY_PATH setting is still empty, the result is Init,
            // telling the caller that the family path has not been set yet.
            if (string.IsNullOrEmpty(SteelSystemCommon.Instance.GetParamValue(SteelSystemCommon.ParamKey.FAMILY_PATH)))
            {
                return (int)enSpath.Init;
            }
            return (int)enSpath.Exist;
        }

        /// <summary>
        /// 詳細プログラムのファミリフォルダを設定XMLに設定する
        /// </summary>
        /// <param name="bTrace">設定したパスをトレース出力する場合true</param>
        public static void SetFamilyPath(bool bTrace)
        {
            string sPath;
            // When the install folder is missing, nothing is saved and no message is shown,
            // because bMsg is false.
            if (GetSfxPath(out sPath, null, false) < 0)
            {
                return;
            }
            string sFamilyPath = Path.Combine(sPath, "Family");
            // The Family subfolder of the install folder is saved under the FamilySpec section of
            // the settings file at App.m_staPath.
            SteelSystemCommon.Instance.SaveParam(App.m_staPath, SteelSystemCommon.ParamKey.FAMILY_PATH, SteelSystemCommon.SectionName.FamilySpec, sFamilyPath);
            if (bTrace)
            {
                System.Diagnostics.Trace.WriteLine("FAMILY_PATH=" + sFamilyPath);
            }
        }
    
        /// <summary>
        /// プロジェクトが保存済みか判定する
        /// </summary>
        /// <param name="doc">ドキュメント</param>
        /// <param name="bMsg">未保存の場合にメッセージを表示する場合true</param>
        /// <returns>保存済みの場合true</returns>
        public static bool IsProjectSave(Document doc, bool bMsg)
        {
            // A document that has never been saved has an empty PathName.
            if (!string.IsNullOrEmpty(doc.PathName))
            {
                return true;
            }
            if (bMsg)
            {
                RvMessageBox.Error("プロジェクトが保存されていません。\nプロジェクトを保存してから実行してください。", null);
            }
            return false;
        }

        /// <summary>
        /// バージョンファイルのパスを取得する。アセンブリフォルダになければ親フォルダを探す
        /// </summary>
        /// <param name="sAssemblyPath">アセンブリのフォルダ</param>
        /// <returns>バージョンファイルのフルパス(見つからない場合は空)</returns>
        public static string GetVerFilePath(string sAssemblyPath)
        {
            // At most two folders are checked, the assembly folder and then its parent: for a
            // folder ending in bin\Release, Release is checked first and then bin.
            string sDir = sAssemblyPath;
            for (int i = 0; i < 2 && !string.IsNullOrEmpty(sDir); i++)
            {
                string sFile = Path.Combine(sDir, VER_FILE_NAME);
                if (File.Exists(sFile))
                {
                    return sFile;
                }
                // Trailing separators are trimmed so GetDirectoryName returns the parent rather
                // than the same folder ("C:\a\b\" gives "C:\a"). At a drive root it returns null,
                // which ends the loop.
                sDir = Path.GetDirectoryName(sDir.TrimEnd(Path.DirectorySeparatorChar, '\\'));
            }
            return string.Empty;
        }

        /// <summary>
        /// 詳細部材の情報のスキーマを取得する(未登録の場合は登録する)
        /// </summary>
        private static Schema GetDetailSchema()
        {
            // A schema registered earlier in the session is reused; otherwise it is built once.
            // The field names here must match the strings used by SetDetailStorage and
            // GetDetailStorage.
            Schema schema = Schema.Lookup(m_guidDetail);
            if (schema != null)
            {
                return schema;
            }
            SchemaBuilder builder = new SchemaBuilder(m_guidDetail);
            builder.SetSchemaName("SteelDetailStorage");
            builder.AddSimpleField("GroupType", typeof(string));
            builder.AddSimpleField("PartsType", typeof(string));
            builder.AddSimpleField("CreatePosition", typeof(int));
            builder.AddSimpleField("CreateFlag", typeof(int));
            return builder.Finish();
        }

        /// <summary>
        /// 詳細部材の情報(グループ種別・部材種別・作図位置・作図フラグ)を要素に設定する。開始済みのトランザクションが必要
        /// </summary>
        /// <param name="doc">ドキュメント</param>
        /// <param name="elemId">要素ID</param>
        /// <param name="sGroupType">グループ種別(アセンブリロール名称のプレフィックス)</param>
        /// <param name="sPartsType">部材種別</param>
        /// <param name="nCreatePosition">作図位置(1:作図位置、2:対応位置)</param>
        /// <param name="nCreateFlag">作図フラグ</param>
        public static void SetDetailStorage(Document doc, ElementId elemId, string sGroupType, string sPartsType, int nCreatePosition, int nCreateFlag)
        {
            Schema schema = GetDetailSchema();
            // The entity is built in full and then attached to the element with SetEntity.
            Entity entity = new Entity(schema);
            entity.Set("GroupType", sGroupType);
            entity.Set("PartsType", sPartsType);
            entity.Set("CreatePosition", nCreatePosition);
            entity.Set("CreateFlag", nCreateFlag);
            // SetEntity replaces any earlier entity of this schema on the element, so the last
            // call wins. Like all document changes it needs an open transaction.
            doc.GetElement(elemId).SetEntity(entity);
        }

        /// <summary>
        /// 取り付く部材(柱等)を持つ詳細部材の情報を要素に設定する。開始済みのトランザクションが必要
        /// </summary>
        /// <param name="doc">ドキュメント</param>
        /// <param name="elemId">要素ID</param>
        /// <param name="hostId">取り付く部材の要素ID</param>
        /// <param name="sGroupType">グループ種別(仮ベースの場合"TempBase")</param>
        /// <param name="sPartsType">部材種別(記号のプレフィックス)</param>
        /// <param name="nCreatePosition">作図位置(柱脚の場合 0:下端 1:上端)</param>
        public static void SetDetailStorage(Document doc, ElementId elemId, ElementId hostId, string sGroupType, string sPartsType, int nCreatePosition)
        {
            // Hosted parts always store CreateFlag 0, and the host link is kept in a separate
            // storage.
            SetDetailStorage(doc, elemId, sGroupType, sPartsType, nCreatePosition, 0);
            SteelExtensionStorage.Instance.SetElementExtStorage01(doc, elemId, hostId);
        }

        /// <summary>
        /// 要素の詳細部材の情報を取得する
        /// </summary>
        /// <param name="doc">ドキュメント</param>
        /// <param name="elemId">要素ID</param>
        /// <param name="sGroupType">[out]グループ種別(情報がない場合null)</param>
        /// <param name="sPartsType">[out]部材種別(情報がない場合null)</param>
        /// <param name="nCreatePosition">[out]作図位置</param>
        /// <param name="nCreateFlag">[out]作図フラグ</param>
        /// <returns>情報がある場合true</returns>
        public static bool GetDetailStorage(Document doc, ElementId elemId, out string sGroupType, out string sPartsType, out int nCreatePosition, out int nCreateFlag)
        {
            sGroupType = null;
            sPartsType = null;
            nCreatePosition = 0;
            nCreateFlag = 0;
            // A missing element returns false with null strings and zero numbers.
            Element elem = doc.GetElement(elemId);
            if (elem == null)
            {
                return false;
            }
            Entity entity = elem.GetEntity(GetDetailSchema());
            // An element that exists but has no entity of this schema also returns false with the
            // defaults.
            if (!entity.IsValid())
            {
                return false;
            }
            sGroupType = entity.Get<string>("GroupType");
            sPartsType = entity.Get<string>("PartsType");
            nCreatePosition = entity.Get<int>("CreatePosition");
            nCreateFlag = entity.Get<int>("CreateFlag");
            return true;
        }

        /// <summary>
        /// 要素の詳細部材の情報とホスト要素IDを取得する
        /// </summary>
        /// <param name="hostId">[out]ホスト要素ID(ない場合null)</param>
        /// <returns>詳細部材の情報がある場合true</returns>
        public static bool GetDetailStorage(Document doc, ElementId elemId, out ElementId hostId, out string sGroupType, out string sPartsType, out int nCreatePosition, out int nCreateFlag)
        {
            // The host id is read from its own storage before and apart from the detail info, so
            // it can be set even when the method returns false.
            hostId = GetDetailStorageHostId(doc, elemId);
            return GetDetailStorage(doc, elemId, out sGroupType, out sPartsType, out nCreatePosition, out nCreateFlag);
        }

        /// <summary>
        /// 詳細部材(アセンブリ・要素)のホストフレームのIdを取得する
        /// </summary>
        /// <param name="doc">ドキュメント</param>
        /// <param name="elemId">要素ID</param>
        /// <returns>ホストフレームのId(設定がない場合null)</returns>
        public static ElementId GetDetailStorageHostId(Document doc, ElementId elemId)
        {
            ElementId hostId = SteelExtensionStorage.Instance.GetElementExtStorageHostId(doc, elemId);
            // InvalidElementId is mapped to null so callers only need a null test.
            return (hostId == ElementId.InvalidElementId) ? null : hostId;
        }

        /// <summary>
        /// ログを出力する(共有のログが開いている場合のみ)
        /// </summary>
        /// <param name="sHeader">処理の見出し(SteelLogOut.Header～)</param>
        /// <param name="sFormat">メッセージ(引数がある場合は書式)</param>
        /// <param name="args">書式の引数</param>
        public static void LogTrace(string sHeader, string sFormat, params object[] args)
        {
            WriteLog(RvLogOut.logOutLevel.Log, sHeader, sFormat, args);
        }

        /// <summary>
        /// デバッグログを出力する(共有のログがデバッグレベルで開いている場合のみ)
        /// </summary>
        /// <param name="sHeader">処理の見出し(SteelLogOut.Header～)</param>
        /// <param name="sFormat">メッセージ(引数がある場合は書式)</param>
        /// <param name="args">書式の引数</param>
        public static void LogDebugTrace(string sHeader, string sFormat, params object[] args)
        {
            WriteLog(RvLogOut.logOutLevel.Debug, sHeader, sFormat, args);
        }

        /// <summary>
        /// 見出しを付けて共有のログに出力する
        /// </summary>
        private static void WriteLog(RvLogOut.logOutLevel level, string sHeader, string sFormat, object[] args)
        {
            // When the shared log is closed, nothing is formatted or written.
            RvLogOut log = SteelLogOut.Instance;
            if (!log.IsOpen())
            {
                return;
            }
            // String.Format is used only when arguments are given, so a message with no arguments
            // is written as is, braces included: "a{0}" stays "a{0}".
            string sMsg = (args != null && args.Length > 0) ? string.Format(sFormat, args) : sFormat;
            log.Trace(level, 1, sHeader + " " + sMsg);
        }

        /// <summary>
        /// 部材のファミリパラメータをまとめて設定し、設定できなかったパラメータをログに出力する
        /// </summary>
        /// <param name="sHeader">処理の見出し(SteelLogOut.Header～)</param>
        /// <param name="steel">対象の部材</param>
        /// <param name="dicFamParamVal">パラメータ名と値(長さはmm)</param>
        /// <returns>全て設定できた場合true</returns>
        public static bool SetParamaters(string sHeader, RvSteel.RvSteel steel, System.Collections.Generic.Dictionary<string, string> dicFamParamVal)
        {
            // A null wrapper or one without an instance is logged and reported as false before any
            // parameter is touched.
            if (steel == null || steel.IsInstanceNull())
            {
                LogTrace(sHeader, "パラメータを設定するファミリインスタンスがありません。");
                return false;
            }
            bool bRet;
            try
            {
                // Only FormatException from a bad value is caught here; any other exception goes
                // to the caller.
                bRet = steel.SetParamaters(dicFamParamVal);
            }
            catch (FormatException ex)
            {
                LogTrace(sHeader, "パラメータの値が不正です。要素ID[{0}] {1}", steel.FamilyInstance.Id, ex.Message);
                return false;
            }
            if (!bRet)
            {
                // On failure, only names the member does not have at all are logged; a parameter
                // that exists but could not be set gives no message here.
                foreach (string sName in dicFamParamVal.Keys)
                {
                    if (steel.GetParameter(sName) == null)
                    {
                        LogTrace(sHeader, "パラメータ[{0}]がありません。要素ID[{1}]", sName, steel.FamilyInstance.Id);
                    }
                }
            }
            return bRet;
        }

        /// <summary>
        /// 共有パラメータに設定する材質名を取得する
        /// </summary>
        /// <param name="doc">ドキュメント</param>
        /// <param name="mat">材質(null可)</param>
        /// <returns>材質名(材質がない場合は空文字)</returns>
        public static string GetSteelMaterial(Document doc, Material mat)
        {
            // A deleted or otherwise invalid material is treated like a missing one.
            if (mat == null || !mat.IsValidObject)
            {
                return string.Empty;
            }
            return RvMaterialManager.GetMaterialName(mat);
        }

        /// <summary>
        /// 強度(材質名)から材質を取得する
        /// </summary>
        /// <param name="materialMgr">材質管理(ドキュメントを読み込み済み)</param>
        /// <param name="sStrength">強度(材質名)</param>
        /// <param name="bInfoName">材質名で見つからない場合に材質の情報名(構造アセット名)でも探す場合true</param>
        /// <returns>材質(見つからない場合null)</returns>
        public static Material GetSteelMaterial(RvMaterialManager materialMgr, string sStrength, bool bInfoName)
        {
            if (materialMgr == null || string.IsNullOrEmpty(sStrength))
            {
                return null;
            }
            // The exact material name is tried first, and the info-name lookup runs only when that
            // fails and bInfoName is set.
            Material mat = materialMgr.GetMaterial(sStrength);
            if (mat == null && bInfoName)
            {
                mat = materialMgr.GetMaterialFromInfoName(sStrength);
            }
            return mat;
        }

        /// <summary>
        /// ファミリパラメータの値の辞書が等しいか判定する(キーと値・長さフラグが全て一致)
        /// </summary>
        /// <param name="dic1">辞書1</param>
        /// <param name="dic2">辞書2</param>
        /// <returns>等しい場合true</returns>
        public static bool IsEqualFamilyParameterDictionary(System.Collections.Generic.Dictionary<string, RvCommonFuncs.ParamValue> dic1,
            System.Collections.Generic.Dictionary<string, RvCommonFuncs.ParamValue> dic2)
        {
            // Two null dictionaries are equal; one null against one non-null is not.
            if (dic1 == null || dic2 == null)
            {
                return dic1 == dic2;
            }
            // Equal counts plus every key of dic1 being found in dic2 means the key sets are the
            // same.
            if (dic1.Count != dic2.Count)
            {
                return false;
            }
            foreach (var pair in dic1)
            {
                RvCommonFuncs.ParamValue value2;
                // Null values match only a null under the same key: {"A":null} equals {"A":null}
                // but not {"A":v} or a dictionary without "A".
                if (!dic2.TryGetValue(pair.Key, out value2) || value2 == null || pair.Value == null)
                {
                    if (!(value2 == null && pair.Value == null && dic2.ContainsKey(pair.Key)))
                    {
                        return false;
                    }
                    continue;
                }
                // Values are compared as exact strings, so "100" and "100.0" differ even though
                // they describe the same number.
                if (pair.Value.sValue != value2.sValue || pair.Value.bLength != value2.bLength)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 梁・ブレースの継手数(ファミリパラメータ)を取得する
        /// </summary>
        /// <param name="girder">梁・ブレース</param>
        /// <returns>継手数(取得できない場合-1)</returns>
        public static int GetParamJointCount(RvSteel.RvSteel girder)
        {
            Parameter param = SteelDefine.Instance.GetParameter(girder, SteelDefine.ParamKey.JOINT_COUNT, 0);
            if (param == null)
            {
                return -1;
            }
            // An integer parameter is returned as is. A double is rounded with Math.Round's
            // default to-even rule (2.6 gives 3, 2.5 gives 2). Any other storage is parsed as a
            // string.
            if (param.StorageType == StorageType.Integer)
            {
                return param.AsInteger();
            }
            if (param.StorageType == StorageType.Double)
            {
                return (int)Math.Round(param.AsDouble());
            }
            int nCount;
            // An empty or non-numeric string gives -1, the same as a missing parameter.
            return int.TryParse(param.AsString(), out nCount) ? nCount : -1;
        }

        /// <summary>
        /// 梁の開始部継手距離(ファミリパラメータ値、フィート)を取得する
        /// </summary>
        /// <param name="girder">梁</param>
        /// <param name="bLogOut">パラメータがない場合にログを出力する場合true</param>
        /// <returns>継手距離(取得できない場合double.NaN)</returns>
        public static double GetParamStartJointDist(SteelGirder girder, bool bLogOut)
        {
            // The joint-distance getters log a missing parameter only on request and return NaN on
            // failure.
            return GetParamDouble(girder, SteelDefine.ParamKey.START_JOINT_DIST, bLogOut ? 1 : 0, double.NaN);
        }

        /// <summary>
        /// 梁の終了部継手距離(ファミリパラメータ値、フィート)を取得する
        /// </summary>
        /// <param name="girder">梁</param>
        /// <param name="bLogOut">パラメータがない場合にログを出力する場合true</param>
        /// <returns>継手距離(取得できない場合double.NaN)</returns>
        public static double GetParamEndJointDist(SteelGirder girder, bool bLogOut)
        {
            return GetParamDouble(girder, SteelDefine.ParamKey.END_JOINT_DIST, bLogOut ? 1 : 0, double.NaN);
        }

        /// <summary>
        /// 梁の開始部ウェブ出幅(フィート)を取得する
        /// </summary>
        /// <returns>出幅(取得できない場合double.MaxValue)</returns>
        public static double GetParamStartWebDehaba(SteelGirder girder)
        {
            // The web getters always log a missing parameter and return MaxValue on failure, so
            // callers must test for MaxValue, not NaN.
            return GetParamDouble(girder, SteelDefine.ParamKey.START_WEB_DEHABA, 1, double.MaxValue);
        }

        /// <summary>
        /// 梁の終了部ウェブ出幅(フィート)を取得する
        /// </summary>
        /// <returns>出幅(取得できない場合double.MaxValue)</returns>
        public static double GetParamEndWebDehaba(SteelGirder girder)
        {
            return GetParamDouble(girder, SteelDefine.ParamKey.END_WEB_DEHABA, 1, double.MaxValue);
        }

        /// <summary>
        /// 梁の開始部ウェブ出幅(フィート)を設定する
        /// </summary>
        /// <returns>設定できた場合true</returns>
        public static bool SetParamStartWebDehaba(SteelGirder girder, double dValue)
        {
            // The value is passed through unchanged, so it must already be in feet.
            return SteelDefine.Instance.SetParameter(girder, SteelDefine.ParamKey.START_WEB_DEHABA, dValue);
        }

        /// <summary>
        /// 梁の終了部ウェブ出幅(フィート)を設定する
        /// </summary>
        /// <returns>設定できた場合true</returns>
        public static bool SetParamEndWebDehaba(SteelGirder girder, double dValue)
        {
            return SteelDefine.Instance.SetParameter(girder, SteelDefine.ParamKey.END_WEB_DEHABA, dValue);
        }

        /// <summary>
        /// 部材の実数パラメータを取得する
        /// </summary>
        /// <param name="steel">部材</param>
        /// <param name="key">パラメータのキー</param>
        /// <param name="nLogOut">0:ログを出力しない 0以外:出力する</param>
        /// <param name="dFail">取得できない場合の値</param>
        private static double GetParamDouble(RvSteel.RvSteel steel, SteelDefine.ParamKey key, int nLogOut, double dFail)
        {
            Parameter param = SteelDefine.Instance.GetParameter(steel, key, nLogOut);
            // A parameter stored as anything other than a double is treated the same as a missing
            // one and gives dFail.
            if (param == null || param.StorageType != StorageType.Double)
            {
                return dFail;
            }
            return param.AsDouble();
        }

        /// <summary>
        /// H形断面の継手位置のスプライスプレートの基準位置(継手位置からのせい方向の位置)を取得する
        /// </summary>
        /// <param name="dSplHigh">[out]基準位置(5個) [0]:上フランジ外面 [1]:上フランジ内面 [2]:中心 [3]:下フランジ内面 [4]:下フランジ外面</param>
        /// <param name="dWebT">[out]ウェブ厚</param>
        /// <param name="nKind">継手位置(0:断面中心 1:天端(梁))</param>
        /// <param name="nSeFlg">継手の始終端(0:始部 1:終部)</param>
        /// <param name="nHanch">ハンチフラグ(0:ハンチなし 1:始部 2:終部 3:両端)</param>
        /// <param name="dSizeStart">始部断面の寸法(H,W,tw,tf,φ)</param>
        /// <param name="dSizeCenter">中央断面の寸法(H,W,tw,tf,φ)</param>
        /// <param name="dSizeEnd">終部断面の寸法(H,W,tw,tf,φ)</param>
        public static void GetSteelSpliceJointHeight(ref double[] dSplHigh, ref double dWebT, int nKind, int nSeFlg, int nHanch,
            double[] dSizeStart, double[] dSizeCenter, double[] dSizeEnd)
        {
            // 継手側の断面(ハンチのある場合、呼び出し側が中央断面を渡す)
            double[] size = (nSeFlg == 0) ? dSizeStart : dSizeEnd;
            // Indexes: size[0] is the depth H, size[2] the web thickness and size[3] the flange
            // thickness. With H 600 and tf 20, nKind 0 gives 300, 280, 0, -280 and -300, while
            // nKind 1 shifts the origin to the top edge and gives 0, -20, -300, -580 and -600.
            double dCenter = (nKind == 1) ? -size[0] / 2.0 : 0.0;
            dSplHigh[0] = dCenter + size[0] / 2.0;
            dSplHigh[1] = dCenter + size[0] / 2.0 - size[3];
            dSplHigh[2] = dCenter;
            dSplHigh[3] = dCenter - size[0] / 2.0 + size[3];
            dSplHigh[4] = dCenter - size[0] / 2.0;
            dWebT = size[2];
        }

        /// <summary>
        /// スプライスプレートの配置点(8個)を取得する
        /// </summary>
        /// <param name="splPosList">[out]配置点 [0]:上フランジ外側 [1][2]:上フランジ内側(左・右) [5][6]:下フランジ内側(左・右) [7]:下フランジ外側 [3][4]:ウェブ(表・裏)</param>
        /// <param name="nKind">部材(0:柱 せい方向がY軸・幅方向がX軸／1:梁 せい方向がZ軸・幅方向がY軸)</param>
        /// <param name="jntMat">継手位置を原点とする部材の座標系</param>
        /// <param name="dInsidePos">内側の板の幅(mm、板はフランジ端に揃える)</param>
        /// <param name="dSize">断面の寸法(H,W,tw,tf,φ)</param>
        /// <param name="dSplHigh">基準位置(GetSteelSpliceJointHeightの結果)</param>
        /// <param name="dWebT">ウェブ厚</param>
        public static void GetSteelSplicePlatePos(ref XYZ[] splPosList, int nKind, Transform jntMat, double dInsidePos,
            double[] dSize, double[] dSplHigh, double dWebT)
        {
            // For columns the depth runs along Y and the width along X. For girders the depth runs
            // along Z and the width along Y.
            XYZ vecHigh = (nKind == 0) ? jntMat.BasisY : jntMat.BasisZ;     // せい方向
            XYZ vecWidth = (nKind == 0) ? jntMat.BasisX : jntMat.BasisY;    // 幅方向
            XYZ basePos = jntMat.Origin;
            // Each inner plate is centred (W - p) / 2 from the axis, which puts its outer edge at
            // W / 2, the flange edge: W 300 and p 130 give ±85, spanning 20 to 150. dSize must be
            // in feet, because dInsidePos is converted from mm before the subtraction.
            double dInner = (dSize[1] - RvGeom.RvGeomFuncs.MmToFeet(dInsidePos)) / 2.0;

            // The outer flange plates sit on the axis, the inner plates sit on both sides at each
            // inner flange face, and the two web plates are offset by half the web thickness
            // either side of the centre. Indexes 3 and 4 are the web pair.
            splPosList[0] = basePos + vecHigh * dSplHigh[0];
            splPosList[1] = basePos + vecHigh * dSplHigh[1] + vecWidth * dInner;
            splPosList[2] = basePos + vecHigh * dSplHigh[1] - vecWidth * dInner;
            splPosList[5] = basePos + vecHigh * dSplHigh[3] + vecWidth * dInner;
            splPosList[6] = basePos + vecHigh * dSplHigh[3] - vecWidth * dInner;
            splPosList[7] = basePos + vecHigh * dSplHigh[4];
            splPosList[3] = basePos + vecHigh * dSplHigh[2] + vecWidth * (dWebT / 2.0);
            splPosList[4] = basePos + vecHigh * dSplHigh[2] - vecWidth * (dWebT / 2.0);
        }

        /// <summary>
        /// 構造モデルからボルト群の情報と配置位置を取得する
        /// </summary>
        /// <param name="stbModel">構造モデル</param>
        /// <param name="materialMgr">材質管理</param>
        /// <param name="idBolt">ボルト群の先頭のID</param>
        /// <param name="idBoltNum">ボルト群の本数</param>
        /// <param name="nKind">[out]ボルトの種類</param>
        /// <param name="nAncType">[out]アンカーボルトのタイプ</param>
        /// <param name="nKei">[out]ボルト径(mm)</param>
        /// <param name="dLeng">[out]ボルト長さ(mm)</param>
        /// <param name="mateBolt">[out]材質(強度の材質がない場合null)</param>
        /// <param name="dWeight">[out]1本の重量</param>
        /// <returns>配置位置(板の座標系、mm)のリスト(ボルトがない場合は空)</returns>
        public static List<UV> GetStbBolt(CalStbCLI.CCalStbModelCLI stbModel, RvMaterialManager materialMgr, int idBolt, int idBoltNum,
            ref int nKind, ref int nAncType, ref int nKei, ref double dLeng, ref Material mateBolt, ref double dWeight)
        {
            string sMateName = string.Empty;
            return GetStbBolt(stbModel, materialMgr, idBolt, idBoltNum, ref nKind, ref nAncType, ref nKei, ref dLeng, ref mateBolt, ref sMateName, ref dWeight);
        }

        /// <summary>
        /// 構造モデルからボルト群の情報(強度名も)と配置位置を取得する
        /// </summary>
        /// <param name="sMateName">[out]強度名</param>
        /// <returns>配置位置(板の座標系、mm)のリスト(ボルトがない場合は空)</returns>
        public static List<UV> GetStbBolt(CalStbCLI.CCalStbModelCLI stbModel, RvMaterialManager materialMgr, int idBolt, int idBoltNum,
            ref int nKind, ref int nAncType, ref int nKei, ref double dLeng, ref Material mateBolt, ref string sMateName, ref double dWeight)
        {
            List<UV> uvList = new List<UV>();
            // On invalid input or when no bolts are found, an empty list is returned and every ref
            // output is left as the caller passed it.
            if (stbModel == null || idBolt < 0 || idBoltNum <= 0)
            {
                return uvList;
            }
            IList<CalStbCLI.CCalStbBoltCLI> bolts = stbModel.GetMembers().GetBolts().FindBolts(idBolt, idBoltNum);
            if (bolts == null || bolts.Count <= 0)
            {
                return uvList;
            }
            // ボルト群の仕様は先頭のボルトで代表する
            CalStbCLI.CCalStbBoltCLI first = bolts[0];
            // The material is found by the strength name, with the info-name fallback, and is null
            // when neither lookup matches.
            nKind = first.GetKind();
            nAncType = first.GetType();
            nKei = first.GetKei();
            dLeng = first.GetLength();
            sMateName = first.GetStrength();
            mateBolt = GetSteelMaterial(materialMgr, sMateName, true);
            dWeight = first.GetWeight();
            // The positions of all bolts are collected in the order FindBolts returns them, as
            // plate-coordinate pairs.
            foreach (CalStbCLI.CCalStbBoltCLI bolt in bolts)
            {
                uvList.Add(new UV(bolt.GetPosX(), bolt.GetPosY()));
            }
            return uvList;
        }

        /// <summary>
        /// 詳細部材タグの設定(タグファミリと配置)。詳細部材タグ設定ダイアログの1行分
        /// </summary>
        public class DetailTagSettingInfo
        {
            public bool bCreate = false;                    //!< タグ生成フラグ
            public string sTagSymbolName = string.Empty;    //!< タグのファミリ名
            public string sTagTypeName = string.Empty;      //!< タグのタイプ名
            public int nLeaderBasePos = 4;                  //!< 基準位置(0:左上～8:右下、4:芯)
            public double dLeaderBaseOfsX = 0.0;            //!< 基準位置のオフセットX(mm)
            public double dLeaderBaseOfsY = 0.0;            //!< 基準位置のオフセットY(mm)
            public bool bLeaderDisp = true;                 //!< 引出線の有無
            public int nLeaderElbowType = 0;                //!< 折れ曲がり種別(0:X座標指定, 1:60度, 2:45度)
            public double dLeaderElbowOfsX = 500.0;         //!< 折れ曲がり位置X(mm)
            public double dLeaderElbowOfsY = 500.0;         //!< 折れ曲がり位置Y(mm)
            public double dLeaderLavelOfsX = 500.0;         //!< テキスト位置X(mm)
            public double dLeaderLavelOfsY = 0.0;           //!< テキスト位置Y(mm)
            public int nLeaderTextDir = 1;                  //!< テキストの向き(-1:左, 1:右)

            /// <summary>
            /// テキストを引出線の左に置く(ラベルの幅だけ左へずらす)場合true
            /// </summary>
            public bool bTagLabelLeftBase
            {
                // Only -1 places the text on the left; any other value, not just 1, counts as
                // right.
                get { return nLeaderTextDir == -1; }
            }
        }
    }
}
