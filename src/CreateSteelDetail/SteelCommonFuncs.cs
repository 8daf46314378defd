using System;
using System.IO;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using RvCommon;

namespace CreateSteelDetail
{
    /// <summary>
    /// 鉄骨詳細の共通関数
    /// </summary>
    public static class SteelCommonFuncs
    {
        /// <summary>
        /// すけるTONのフォルダ取得結果
        /// </summary>
        public enum enSpath
        {
            Error = -1,     //!< フォルダが見つからない
            Exist = 0,      //!< フォルダあり(設定済み)
            Init = 1,       //!< フォルダあり(ファミリパス未設定)
        }

        /// <summary>
        /// すけるTONのインストールフォルダを指定する環境変数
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
        /// すけるTONのフォルダを取得する
        /// </summary>
        /// <param name="sPath">[out]すけるTONのフォルダ</param>
        /// <param name="owner">メッセージの親ウィンドウ</param>
        /// <param name="bMsg">見つからない場合にメッセージを表示する場合true</param>
        /// <returns>enSpath(負の場合はフォルダなし)</returns>
        public static int GetSfxPath(out string sPath, IWin32Window owner, bool bMsg)
        {
            sPath = Environment.GetEnvironmentVariable(SFX_INSTALL_DIR);
            if (string.IsNullOrEmpty(sPath) || !Directory.Exists(sPath))
            {
                sPath = string.Empty;
                if (bMsg)
                {
                    RvMessageBox.Error("すけるTONのインストールフォルダが見つかりません。\n環境変数" + SFX_INSTALL_DIR + "を確認してください。", owner);
                }
                return (int)enSpath.Error;
            }

            SteelSystemCommon xmlFile = SteelSystemCommon.Instance;
            xmlFile.LoadXml(App.m_staPath);
            if (string.IsNullOrEmpty(xmlFile.GetParamValue(SteelSystemCommon.ParamKey.FAMILY_PATH)))
            {
                return (int)enSpath.Init;
            }
            return (int)enSpath.Exist;
        }

        /// <summary>
        /// すけるTONのファミリフォルダを設定XMLに設定する
        /// </summary>
        /// <param name="bTrace">設定したパスをトレース出力する場合true</param>
        public static void SetFamilyPath(bool bTrace)
        {
            string sPath;
            if (GetSfxPath(out sPath, null, false) < 0)
            {
                return;
            }
            string sFamilyPath = Path.Combine(sPath, "Family");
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
            string sDir = sAssemblyPath;
            for (int i = 0; i < 2 && !string.IsNullOrEmpty(sDir); i++)
            {
                string sFile = Path.Combine(sDir, VER_FILE_NAME);
                if (File.Exists(sFile))
                {
                    return sFile;
                }
                sDir = Path.GetDirectoryName(sDir.TrimEnd(Path.DirectorySeparatorChar, '\\'));
            }
            return string.Empty;
        }

        /// <summary>
        /// 詳細部材の情報のスキーマを取得する(未登録の場合は登録する)
        /// </summary>
        private static Schema GetDetailSchema()
        {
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
            Entity entity = new Entity(schema);
            entity.Set("GroupType", sGroupType);
            entity.Set("PartsType", sPartsType);
            entity.Set("CreatePosition", nCreatePosition);
            entity.Set("CreateFlag", nCreateFlag);
            doc.GetElement(elemId).SetEntity(entity);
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
            Element elem = doc.GetElement(elemId);
            if (elem == null)
            {
                return false;
            }
            Entity entity = elem.GetEntity(GetDetailSchema());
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
    }
}
