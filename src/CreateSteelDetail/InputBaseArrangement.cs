/*
 * Creates a base for each picked column. It first requires the project save check and
 * SkeltonMasterExec to succeed, then asks the user to pick columns and copies their ids into the
 * inherited SelectElemList. It then sets ImportProcessMode to SingleCreateBase and hands the
 * remaining work to base.PreMain.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using RvCommon;
using RvSteel;
using System.Collections.Generic;

namespace CreateSteelDetail
{
    /// <summary>
    /// ベースのモード切替で単体作成を行う
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    class InputBaseArrangement : SteelDetail
    {
        /// <summary>
        /// メイン処理
        /// </summary>
        /// <param name="commandData">外部コマンドデータ</param>
        /// <param name="message">成功/失敗メッセージ</param>
        /// <param name="elements">配置した要素</param>
        /// <returns>処理結果</returns>
        public override Result ExecuteMain(ExternalCommandData commandData,
            ref string message,
            ElementSet elements)
        {
            // プロジェクトの保存チェック
            if (!SteelCommonFuncs.IsProjectSave(DbDoc, true)) return Result.Failed;

            string masterInfo;
            // Any result other than Succeeded from SkeltonMasterExec is returned unchanged, so a
            // cancel there stays a cancel; masterInfo is not used afterwards.
            var ret = SkeltonMasterExec(false, out masterInfo);
            if(ret != Result.Succeeded) {
                return ret;
            }

            // 選択要素を取得
            List<FamilyInstance> selElemList = new List<FamilyInstance>();
            int selRet = SelectPickBuzai(ref selElemList, ObjectType.Element, "個別ベース配置を行う柱を選択してください。"
                                                , true, true, false, false, false);
            // A return of 0 from SelectPickBuzai (nothing picked) ends quietly as Succeeded, while
            // a negative return (picking aborted) ends as Failed.
            if (selRet == 0) {
                RvMessageBox.Info("柱が選択されていません。処理を終了します。");
                return Result.Succeeded;
            } else if (selRet < 0) {
                RvMessageBox.Info("処理を中止します。");
                return Result.Failed;
            }

            //生成対象の要素Idリストを作る
            SelectElemList.Clear();
            foreach (var elem in selElemList) {
                SelectElemList.Add(elem.Id);
            }

            //現在のモードを記録する。
            ImportProcessMode = SteelImport.enProcessMode.SingleCreateBase;
            // SelectElemList is cleared and refilled and ImportProcessMode is set before this
            // call, so both reflect only this pick when base.PreMain runs.
            return base.PreMain(commandData, ref message, elements);
        }

    }
}
