// 初回コミットの欠落を補うために追加：RvSteel のシンボル管理（RvSteelSymbolManager）が呼ぶ、
// ファミリタイプとトランザクション用の RvCommonFuncs ヘルパー。ファミリ名・タイプ名によるファミリタイプ検索、
// トランザクションが警告を報告する失敗ハンドラ、ファミリ編集に渡すパラメータ記述
// (ParamInfo, ParamValue)。
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Autodesk.Revit.DB;

namespace RvCommon
{
    public static partial class RvCommonFuncs
    {
        /// <summary>ファミリに追加（または名前変更）するパラメータ</summary>
        public class ParamInfo
        {
            /// <summary>
            /// Name passed to the family editor when the parameter is added or renamed.
            /// </summary>
            public string sName;            // パラメータ名
            /// <summary>
            /// Text such as Length, Integer or YesNo; GetSpecTypeId maps it to a spec, with unknown
            /// text becoming Text.
            /// </summary>
            public string sType;            // データ型 (Text, Length, Integer, Number, YesNo ...)
            /// <summary>
            /// GetShareBuiltInGroup wraps this text unchanged as the group identifier.
            /// </summary>
            public string sGroup;           // パラメータグループ (PG_IDENTITY_DATA ...)
            public bool bInstance;          // インスタンスパラメータ
            public string sValue;           // 既定値（空文字は設定しない）
            public bool bReporting;         // レポートパラメータ
            public string sGuid;            // 共有パラメータのGUID（null は共有でない）
            public bool bVisible;           // 表示

            public ParamInfo(string name, string type, string group, bool isInstance, string value,
                             bool isReporting, string guid, bool isVisible)
            {
                // The constructor only copies its arguments; no value is validated here.
                sName = name; sType = type; sGroup = group; bInstance = isInstance; sValue = value;
                bReporting = isReporting; sGuid = guid; bVisible = isVisible;
            }
        }

        /// <summary>タイプパラメータの設定値（文字列、長さは mm）</summary>
        public class ParamValue
        {
            /// <summary>
            /// Kept as text so one class can describe values of any parameter type.
            /// </summary>
            public string sValue;           // 値
            /// <summary>
            /// True means sValue is a length in millimetres rather than plain text or a number.
            /// </summary>
            public bool bLength;            // 長さ（mm）

            public ParamValue(string value, bool isLength)
            {
                sValue = value; bLength = isLength;
            }
        }

        /// <summary>指定ファミリ名・タイプ名のファミリタイプを取得する（無ければ null）</summary>
        public static FamilySymbol GetFamilySymbol(Document doc, string famName, string famTypeName)
        {
            // Both family name and type name must match exactly, and the first symbol in collector
            // order is returned. If none matches, the result is null.
            return new FilteredElementCollector(doc).OfClass(typeof(FamilySymbol)).Cast<FamilySymbol>()
                .FirstOrDefault(fs => fs.FamilyName == famName && fs.Name == famTypeName);
        }

        /// <summary>
        /// ファミリファイルをまとめてロードする(ロード済みのファミリはそのまま)
        /// </summary>
        /// <param name="doc">ドキュメント</param>
        /// <param name="familysPath">ファミリファイル(*.rfa)のパス</param>
        /// <param name="owner">メッセージの親ウィンドウ</param>
        /// <returns>true:成功, false:ロードできないファイルがあった(何もロードしない)</returns>
        public static bool LoadFamily(Document doc, string[] familysPath, System.Windows.Forms.IWin32Window owner)
        {
            // All files load in one transaction, so an exception on any file rolls back the
            // families already loaded from earlier paths.
            using (Transaction trans = new Transaction(doc, "ファミリロード"))
            {
                trans.Start();
                foreach (string sPath in familysPath)
                {
                    try
                    {
                        doc.LoadFamily(sPath);
                    }
                    catch (System.Exception ex)
                    {
                        // The rollback happens before the message box, so the document is
                        // unchanged when the user sees the error.
                        trans.RollBack();
                        RvMessageBox.Error("ファミリをロードできませんでした。\n" + sPath + "\n" + ex.Message, owner);
                        return false;
                    }
                }
                trans.Commit();
            }
            return true;
        }

        /// <summary>
        /// トランザクションの失敗を、<paramref name="logOut"/> に <paramref name="sLogPrefix"/> 付きで
        /// ログ出力する RvFailureHandler 経由で報告させ、そのハンドラを返す
        /// </summary>
        public static RvFailureHandler CreateFailureHandler(Transaction trans, RvLogOut logOut, string sLogPrefix)
        {
            // The handler logs through logOut with sLogPrefix; GetFailureHandlerLogInfo reads the
            // same two values back from it later.
            RvFailureHandler handler = new RvFailureHandler(logOut, sLogPrefix);
            // The options are read, given the handler and written back with
            // SetFailureHandlingOptions. This replaces any preprocessor set earlier, for example
            // by CreateTransactionWarningSwallower.
            FailureHandlingOptions options = trans.GetFailureHandlingOptions();
            options.SetFailuresPreprocessor(handler);
            trans.SetFailureHandlingOptions(options);
            return handler;
        }

        /// <summary>トランザクションの RvFailureHandler のログとプレフィックスを取得する（無ければ null）</summary>
        public static RvLogOut GetFailureHandlerLogInfo(Transaction trans, out string sLogPrefix)
        {
            // When no preprocessor is set, or it is not an RvFailureHandler, both the returned log
            // and sLogPrefix are null.
            RvFailureHandler handler = trans.GetFailureHandlingOptions().GetFailuresPreprocessor() as RvFailureHandler;
            sLogPrefix = handler == null ? null : handler.LogOutPrefix;
            return handler == null ? null : handler.LogOutClass;
        }

        /// <summary>
        /// ファイルを保存した際にできるバックアップファイル(名前.0001.rfa など)を削除する
        /// </summary>
        /// <param name="sFile">保存したファイル</param>
        public static void RemoveOldFiles(string sFile)
        {
            string sDir = Path.GetDirectoryName(sFile);
            string sName = Path.GetFileNameWithoutExtension(sFile);
            string sExt = Path.GetExtension(sFile);
            // Example: for Beam.rfa this matches Beam.0001.rfa and beam.0012.RFA but not Beam.rfa
            // or Beam.01.rfa. Escaping keeps dots in the name literal.
            Regex backup = new Regex(
                "^" + Regex.Escape(sName) + @"\.\d{4}" + Regex.Escape(sExt) + "$",
                RegexOptions.IgnoreCase);
            // Only the saved file's own folder is searched, not its subfolders.
            foreach (string sOld in Directory.GetFiles(sDir))
            {
                if (backup.IsMatch(Path.GetFileName(sOld)))
                {
                    File.Delete(sOld);
                }
            }
        }
    }
}
