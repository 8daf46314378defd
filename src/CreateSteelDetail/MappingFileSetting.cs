/*
 * Lets the user choose which SteelDefine*.xml mapping file is in use. It lists the matching files
 * in the assembly folder, shows them in a dialog together with the current setting, and stores the
 * chosen file name.
 */
using System;
using System.IO;
using System.Windows;          //#Rv1.0.5:#C2006:
using RvCommon;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows.Forms;     //#Rv2024: Unit
using Autodesk.Revit.ApplicationServices;

namespace CreateSteelDetail
{
    [Autodesk.Revit.Attributes.Transaction(TransactionMode.Manual)]
    public class MappingFileSetting : SteelCommandBase
    {
        // * マッピングファイル選択
        public override Autodesk.Revit.UI.Result ExecuteMain(ExternalCommandData cmdData, ref string msg, ElementSet elems)
        {
            string nowSteelDefine = SystemCommon.GetParamValue(SteelSystemCommon.ParamKey.STEEL_DEFINE_XML);

            string sTargetFolder = AssemblyPath;                        //実行ファイルの格納されているAssemblyフォルダ
            string searchExt = "SteelDefine*.xml";           //SteelDefine*.xml

            //AssemblyフォルダからSteelDefine*.xmlを探してリスト化
            string[] mapFiles;
            try
            {
                // Only the top level of the assembly folder is searched. If that search throws,
                // the command ends as Failed without a message.
                mapFiles = Directory.GetFiles(sTargetFolder, searchExt);
            }
            catch(System.Exception e)
            {
                return Result.Failed;
            }
            
            List<string> lstMapFiles = new List<string>();
            foreach (string sFile in mapFiles)
            {
                // Only bare file names are kept, so the dialog and the saved setting both deal in
                // names without folders.
                lstMapFiles.Add(Path.GetFileName(sFile));
            }


            SteelDetailMappingFileSetDlg setDlg = new SteelDetailMappingFileSetDlg(lstMapFiles, nowSteelDefine);
            setDlg.ShowDialog();

            // Any dialog result other than OK skips saving and leaves the current setting
            // unchanged.
            if (setDlg.ResultStatus != SteelDetailMappingFileSetDlg.ResultStatusValue.Result_OK)
            {
                return Result.Cancelled;
            }

            nowSteelDefine = setDlg.SelectFile;
            SystemCommon.SaveParam(AssemblyPath, SteelSystemCommon.ParamKey.STEEL_DEFINE_XML, nowSteelDefine);     // Global と Project の２つを書き換え
            return Result.Succeeded;
        }
    }
}
