/*
 * Provides an entry point for a command that works on behalf of another command, plus read-only
 * access to the detail program's folder, version and revision. The entry point calls the
 * grandparent Execute directly, so the license check, settings load and ExecuteMain of
 * SteelCommandBase.Execute are skipped. Version and revision each parse Version.txt again on every
 * access.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace CreateSteelDetail
{
    public partial class SteelCommandBase
    {
        /// <summary>
        /// 他のコマンドから処理を任されたコマンドの初期化。ドキュメントとパスを取得する
        /// (ライセンスの確認と設定の読み込みは呼び出し元のコマンドが済ませている)
        /// </summary>
        /// <param name="cmdData">[in]コマンドデータ</param>
        /// <param name="msg">[in]コメント</param>
        /// <param name="elems">[in]要素Set</param>
        /// <returns>処理結果</returns>
        public Result ExecuteInitial(ExternalCommandData cmdData, ref string msg, ElementSet elems)
        {
            // base here is RvCommandBase, so only its document and path set-up runs, and
            // ExecuteMain is not called.
            return base.Execute(cmdData, ref msg, elems);
        }

        /// <summary>
        /// 詳細プログラムのフォルダ(見つからない場合は空文字)
        /// </summary>
        public string SfxHomePath
        {
            get
            {
                string sPath;
                // Looked up again on every access; the return value of the lookup is not used,
                // only the path.
                SteelCommonFuncs.GetSfxPath(out sPath, null, false);
                return sPath;
            }
        }

        /// <summary>
        /// 詳細プログラムのバージョン(フォルダのVersion.txtの「Ver x.y.z」の最新。ない場合は空文字)
        /// </summary>
        public string SfxVer { get { return GetSfxVersionLine().Groups[1].Value; } }

        /// <summary>
        /// 詳細プログラムのリビジョン(最新のバージョンの行のバージョンに続く文字列)
        /// </summary>
        public string SfxRevision { get { return GetSfxVersionLine().Groups[2].Value.Trim(); } }

        /// <summary>
        /// Returns the Ver line with the highest version, or Match.Empty whose groups give empty
        /// strings. For example, lines "Ver 2.10.1 r5" and "Ver 2.9.0" sort as
        /// 00000002.00000010.00000001 after 00000002.00000009.00000000, so version is "2.10.1" and
        /// revision "r5".
        /// </summary>
        private Match GetSfxVersionLine()
        {
            string sFile = Path.Combine(SfxHomePath, "Version.txt");
            // Combine runs before the check, but with an empty folder it only yields a bare file
            // name, which is rejected here.
            if (string.IsNullOrEmpty(SfxHomePath) || !File.Exists(sFile))
            {
                return Match.Empty;
            }
            // Padding each part to 8 digits makes string order match numeric order for parts up to
            // 8 digits. Lines not starting with Ver are dropped; among equal versions the later
            // line wins; with no match LastOrDefault gives null, which becomes Match.Empty.
            return File.ReadAllLines(sFile)
                .Select(s => Regex.Match(s, @"^Ver\s*([0-9][0-9.]*)(.*)$"))
                .Where(m => m.Success)
                .OrderBy(m => m.Groups[1].Value.Split('.').Select(n => n.PadLeft(8, '0')).Aggregate((a, b) => a + "." + b))
                .LastOrDefault() ?? Match.Empty;
        }
    }
}
