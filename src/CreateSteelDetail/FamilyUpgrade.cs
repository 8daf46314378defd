/*
 * Upgrades family files in bulk. The user picks a root folder, and each .rfa under it or its
 * subfolders is opened, saved compactly and closed; leftover work files are removed after each
 * one. Unlike the other commands, this class implements IExternalCommand directly, so no
 * base-class setup runs. Processing stops at the first file that fails to open, save or close,
 * leaving files already handled saved and the rest untouched.
 */
using System;
using System.IO;
using RvCommon;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.ApplicationServices;

namespace CreateSteelDetail
{
    [Autodesk.Revit.Attributes.Transaction(TransactionMode.Manual)]
    public class FamilyUpgrade : IExternalCommand
    {
        // * ファミリ アップグレート
        //   選択したフォルダ以下から全ての rfa を抽出し、
        //    Doc.Save() する。
        public Result Execute(ExternalCommandData cmdData, ref string msg, ElementSet elems)
        {
            UIApplication uiApp = cmdData.Application;
            UIDocument uiDoc = uiApp.ActiveUIDocument;

            // フォルダ選択ダイアログ表示
            RvCommon.RvFolderBrowserDialog oFolDlg = new RvCommon.RvFolderBrowserDialog("変換対象のファミリを格納しているルートフォルダを選択してください", "");
            if (oFolDlg.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                return Result.Cancelled;
            }

            string searchExt = "*.rfa";
            string[] rfaFiles;
            try
            {
                // AllDirectories makes the search recursive. If the folder cannot be searched, the
                // command ends as Failed with the folder, the pattern and the exception text.
                rfaFiles = System.IO.Directory.GetFiles(oFolDlg.SelectFolder, searchExt, System.IO.SearchOption.AllDirectories);
            }
            catch (System.Exception e)
            {
                RvCommon.RvMessageBox.Error(string.Format("ファミリ格納フォルダ[{0}]からファミリファイル[{1}]を検索できませんでした({2})",
                                                                    oFolDlg.SelectFolder, searchExt, e.Message));
                return Result.Failed;
            }

            foreach (string sFile in rfaFiles)
            {
                Document doc = null;
                try
                {
                    // OpenDocumentFile on the Application loads the family without showing it in a
                    // window, which is why it is closed explicitly further down.
                    doc = uiApp.Application.OpenDocumentFile(sFile);
                }
                catch (System.Exception e)
                {
                    RvCommon.RvMessageBox.Error(string.Format("[{0}]をロードできませんでした({1})",sFile,e.Message));
                    return Result.Failed;
                }
 
                SaveOptions saveOptions = new SaveOptions();
                // Saving from the running Revit rewrites the file in that version's format, and
                // Compact requests a compacted file.
                saveOptions.Compact = true;
                try
                {
                    doc.Save(saveOptions);
                }
                catch (System.Exception e)
                {
                    RvCommon.RvMessageBox.Error(string.Format("[{0}]をセーブできませんでした({1})", sFile, e.Message));
                    return Result.Failed;
                }
                // Close reports failure through its false return value, so that value is checked
                // separately from the exception handling around Save.
                if (!doc.Close())
                {
                    RvCommon.RvMessageBox.Error(string.Format("[{0}]をクローズできませんでした", sFile));
                    return Result.Failed;

                }
                //ファミリエディタでの作業ファイルとプロジェクト作業ファイルがファミリを開いている間に新規で作成されるのでここで削除する
                RvCommon.RvCommonFuncs.RemoveOldFiles(sFile);
            }
            // This line is reached after every file found has been handled. A folder with no .rfa
            // files also reaches it, with no file touched.
            RvCommon.RvMessageBox.Info("【ファミリ アップグレート】処理が完了しました。");
            return Result.Succeeded;
        }
    }
}
