/*
 * Creates 10,000 model lines one at a time, each in its own started-and-committed transaction on
 * DbDoc, so memory use across many small transactions can be watched. Line i runs from (0, i, 0)
 * to (10000, i, 0); for example, i = 5 lies at y = 5, one unit from its neighbours.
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
  // メモリリークテスト
  class MemoryTest : SteelCommandBase
  {
    /// <summary>
    /// メモリリークテスト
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
      for(int i=0; i<10000; i++)
      {
        Transaction tran = new Transaction(DbDoc, "Create Model Lines");
        tran.Start();
        RvCommonFuncs.CreateModelLine(cmdData.Application, new XYZ(0, i, 0), new XYZ(10000, i, 0),  null);
        tran.Commit();
      }
      return Result.Succeeded;
    }
  }
}
