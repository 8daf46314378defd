/*
 * Runs the inherited analysis-line connection routine with argument 1 as a single undoable
 * command. It stops unless the project has been saved, opens a log tied to the document path, and
 * keeps the routine's changes only when the routine reports success.
 */
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB.Structure;

namespace CreateSteelDetail
{
    /// <summary>
    /// 範囲指定解析線分の対象部材接続処理
    /// </summary>
    [Autodesk.Revit.Attributes.TransactionAttribute(TransactionMode.Manual)]
    class AreaAnalysisLineConnection : AutoAnalysisLineConnection
    {
        /// <summary>
        /// コマンド処理
        /// </summary>
        /// <param name="cmdData">コマンドデータ</param>
        /// <param name="msg">メッセージ</param>
        /// <param name="elems">要素タイプ設定</param>
        /// <returns>コマンド処理結果</returns>
        public override Result ExecuteMain(ExternalCommandData cmdData, ref string msg, Autodesk.Revit.DB.ElementSet elems)
        {
            //プロジェクトが保存されているかチェックする
            if (!SteelCommonFuncs.IsProjectSave(DbDoc, true))
            {
                return Autodesk.Revit.UI.Result.Failed;
            }

            // 解析オプションを確認し、登録されていない鉄骨造のファミリが存在する場合は解析オプションに追加する
            AddAnalysisOptionRCSteelDefine();

            // The save check runs first, so the log opened here always has a saved document path
            // to work from.
            LogOpen(DbDoc.PathName, "_解析モデル_範囲部材自動接続");
            
            Result ret = Result.Succeeded;

            // 「解析モデル接続(エリア指定)」単位の処理
            using (TransactionGroup transGrpAreaCon = new TransactionGroup(DbDoc, RvCommon.RvCommonFuncs.MenuCmdAreaAnalysisConnect))
            {
                transGrpAreaCon.Start();

                ret = AnalysisLineConnectionMain(1);

                // Assimilate merges every transaction committed inside the group into one undo
                // entry, and any other result rolls all of them back.
                if (ret == Result.Succeeded)
                    transGrpAreaCon.Assimilate();
                else
                    transGrpAreaCon.RollBack();
            }
            return ret;
        }


    }
}
