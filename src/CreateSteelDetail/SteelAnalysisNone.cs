/*
 * Builds a SteelAnalysisManager on DbDoc with ProsessType.ANALYSIS and a null third argument, then
 * calls its LogOut with -1 and the Revit application. It returns Succeeded whenever those calls do
 * not throw.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using RvCommon;
using RvGeom;
using CalStbCLI;

namespace CreateSteelDetail
{
  [Transaction(TransactionMode.Manual)]
  // 鋼材色分け
  class SteelAnalysisNone : SteelCommandBase
  {
    /// <summary>
    /// 鋼材色分けメイン処理
    /// </summary>
    /// <param name="cmdData">外部コマンド情報</param>
    /// <param name="msg">メッセージ</param>
    /// <param name="elems">要素セット</param>
    /// <returns>処理結果</returns>
    public override Result ExecuteMain(
      ExternalCommandData cmdData,
      ref string msg,
      ElementSet elems)
    {
      SteelAnalysisManager man = new SteelAnalysisManager(DbDoc, SteelAnalysisManager.ProsessType.ANALYSIS, null);
      man.LogOut(-1, cmdData.Application);

      return Result.Succeeded;
    }
  }
}
