/*
 * Edits every family instance of the family "Steel_Girder H" in three stages. ClearDehaba sets the
 * start and end WebDehaba, taper size and flange angle parameters to 0, the document is
 * regenerated, and SetDehaba writes the cutback or extension values back. ExecuteMain runs only
 * FilterSelect2, which clears all girders, regenerates once and then sets all values inside a
 * single transaction, reporting elapsed time and working-set growth. SingleSelect works on one
 * picked element, and FilterSelect regenerates once per girder. ClearDehaba and SetDehaba open
 * SubTransactions, so they need a transaction already started on DbDoc.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using RvGeom;
using RvCommon;

namespace CreateSteelDetail
{
  [Transaction(TransactionMode.Manual)]
  // 鋼桁編集テスト
  class TransactionTest : SteelCommandBase
  {
    /// <summary>
    /// メイン処理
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
      // The result of FilterSelect2 is discarded, so the command reports Succeeded whatever it
      // returns.
      FilterSelect2();
      return Result.Succeeded;
    }

    /// <summary>
    /// １個選択して実行
    /// </summary>
    /// <returns></returns>
    private Result SingleSelect()
    {
      // PickObject throws OperationCanceledException when the user cancels, and that is turned
      // into Failed.
      Reference pickRef1;
      try
      {
        // 鋼桁のファミリインスタンスを選択
        pickRef1 = UiDoc.Selection.PickObject(ObjectType.Element, "ファミリ要素を選択して下さい。");
      }
      catch (Autodesk.Revit.Exceptions.OperationCanceledException)
      {
        // ユーザー操作でキャンセルされました
        return Result.Failed;
      }

      // 鋼桁のインスタンスを取得
      FamilyInstance StFamilyInstance = DbDoc.GetElement(pickRef1) as FamilyInstance;
      // Anything picked that is not a FamilyInstance ends the method with Failed.
      if (StFamilyInstance == null)
      {
        // 取得失敗
        return Result.Failed;
      }
      // 鋼桁クラスのインスタンスを生成
      var steel = new SteelGirder(StFamilyInstance);


      long memory = System.Environment.WorkingSet; // アプリケーションのメモリ使用量
      Stopwatch sw = new Stopwatch();
      // 経過時間をミリ秒単位で表示します
      sw.Start();  // 測定開始

      // Clearing, regeneration and setting share one transaction. GetSolidLine after Commit only
      // reads and traces the resulting line.
      using (Transaction t = new Transaction(DbDoc, "Edit Girder"))
      {
        try
        {
          t.Start();

          // 出幅クリア
          ClearDehaba(steel);

          DbDoc.Regenerate();

          // 出幅計算
          SetDehaba(steel);

          t.Commit();

          // ソリッドを取得してファミリに保存する
          GetSolidLine(steel);
        }
        catch
        {
          t.RollBack();
          return Result.Failed;
        }
      }

      return Result.Succeeded;
    }
    /// <summary>
    /// フィルタで一括 sub使用
    /// </summary>
    /// <returns></returns>
    private Result FilterSelect()
    {
      long memory = System.Environment.WorkingSet; // アプリケーションのメモリ使用量

      Stopwatch sw = new Stopwatch();
      // 経過時間をミリ秒単位で表示します
      sw.Start();  // 測定開始

      // One transaction covers every girder, while Regenerate runs once per girder so each
      // SetDehaba sees its own cleared geometry. With 50 girders that is 50 regenerations.
      using (Transaction t = new Transaction(DbDoc, "Edit Girder"))
      {
        t.Start();

        // 鋼桁のインスタンスを一括取得
        var instances = new FilteredElementCollector(DbDoc)
          .OfClass(typeof(FamilyInstance))
          .ToElements();

        foreach (var instance in instances)
        {
          // OfClass guarantees each element is a FamilyInstance. Only those whose family name is
          // exactly "Steel_Girder H" are edited.
          FamilyInstance StFamilyInstance = instance as FamilyInstance;

          //メジャー度成用のためにプリネームで経路調整
          if(StFamilyInstance.Symbol.FamilyName != "Steel_Girder H")
          {
            continue;
          }

          // 鋼桁クラスのインスタンスを生成
          var steel = new SteelGirder(StFamilyInstance);
          try
          {
            System.Diagnostics.Trace.WriteLine("=== クリア前 ===");
            // 出幅クリア
            ClearDehaba(steel);

            DbDoc.Regenerate();

            System.Diagnostics.Trace.WriteLine("=== クリア後 ===");
            // 出幅計算
            SetDehaba(steel);

            System.Diagnostics.Trace.WriteLine("=== コミット後 ===");

            // ソリッドを取得してファミリに保存する
            GetSolidLine(steel);
          }
          catch (Exception ex)
          {
            // The first exception stops the loop and returns Failed before Commit, so the using
            // block disposes the transaction without committing it.
            System.Diagnostics.Trace.WriteLine(ex.Message);
            return Result.Failed;
          }
        }

        t.Commit();
      }

      // メモリ、時間の計測
      string msg = string.Format("経過時間={0}ms 使用メモリ={1}byte", new object[] { sw.ElapsedMilliseconds, (System.Environment.WorkingSet - memory)/1024 });
      // The memory figure is the working-set change divided by 1024: growth of 2,097,152 is shown
      // as 2048.
      System.Diagnostics.Trace.WriteLine(msg);
      RvMessageBox.Info(msg);

      return Result.Succeeded;
    }

    /// <summary>
    /// フィルタで一括 優先使用
    /// </summary>
    /// <returns></returns>
    private Result FilterSelect2()
    {
      long memory = System.Environment.WorkingSet; // アプリケーションのメモリ使用量

      Stopwatch sw = new Stopwatch();
      // 経過時間をミリ秒単位で表示します
      sw.Start();  // 測定開始

      // Elements are collected before the transaction starts. Each kept girder is cleared and
      // stored, so a single Regenerate afterwards serves all of them.
      IList<Element> instances = new FilteredElementCollector(DbDoc)
          .OfClass(typeof(FamilyInstance))
          .ToElements();

      using (Transaction t = new Transaction(DbDoc, "Edit Girder"))
      {
        t.Start();

        var steels = new List<SteelGirder>();
        foreach (var instance in instances)
        {
          FamilyInstance StFamilyInstance = instance as FamilyInstance;

          //メジャー度成用のためにプリネームで経路調整
          if (StFamilyInstance.Symbol.FamilyName != "Steel_Girder H")
          {
            continue;
          }

          // 鋼桁クラスのインスタンスを生成
          var steel = new SteelGirder(StFamilyInstance);

          System.Diagnostics.Trace.WriteLine("=== クリア前 ===");
          // 出幅クリア
          ClearDehaba(steel);

          steels.Add(steel);
        }

        // One regeneration for all cleared girders: with 50 girders this is 1 call instead of the
        // 50 made by FilterSelect.
        DbDoc.Regenerate();

        // Unlike FilterSelect, exceptions from here propagate out of the method, and the return
        // values of ClearDehaba and SetDehaba are ignored.
        foreach (var steel in steels)
        {
          System.Diagnostics.Trace.WriteLine("=== クリア後 ===");
          // 出幅計算
          SetDehaba(steel);
        }

        t.Commit();
      }

      // メモリ、時間の計測
      string msg = string.Format("経過時間={0}ms 使用メモリ={1}byte", new object[] { sw.ElapsedMilliseconds, (System.Environment.WorkingSet - memory) / 1024 });
      System.Diagnostics.Trace.WriteLine(msg);
      RvMessageBox.Info(msg);

      return Result.Succeeded;
    }

    /// <summary>
    /// ウェブ出幅のクリア
    /// </summary>
    /// <param name="steelGirder"></param>
    /// <returns></returns>
    private int ClearDehaba(SteelGirder steelGirder)
    {
      // ソリッドを取得してファミリに保存する
      GetSolidLine(steelGirder);

      // サブトランザクション（ファミリ値を一時的に変更する）
      using (SubTransaction t = new SubTransaction(DbDoc))
      {
        // The SubTransaction needs an outer transaction already started on DbDoc. The GetSolidLine
        // call above traces the line before the values change.
        t.Start();
        try
        {
          // All six values go to 0 together. If any setter throws, the SubTransaction rollback
          // discards all six, the failure is logged with the instance id and -1 is returned;
          // otherwise the method returns 0.
          steelGirder.SetParamStartWebDehaba(0);
          steelGirder.SetParamEndWebDehaba(0);
          steelGirder.SetParamStartTaperSize(0);
          steelGirder.SetParamEndTaperSize(0);
          steelGirder.SetParamStartFlnAngle(0);
          steelGirder.SetParamEndFlnAngle(0);
          t.Commit();
        }
        catch
        {
          t.RollBack();
          LogTrace(true, SteelLogOut.HeaderEditBeam, "梁[{0}]のウェブ出幅クリアに失敗しました。", steelGirder.FamilyInstance.Id);
          return -1;
        }
      }
      return 0;
    }

    /// <summary>
    /// 鋼桁端部後退距離格納
    /// </summary>
    /// <param name="steel">鋼桁</param>
    private bool SetDehaba(SteelGirder steel)
    {
      // ソリッドを取得してファミリに保存する
      GetSolidLine(steel);

      // The current value is read before anything is written. An element with the cutback
      // parameter uses its join cutback as it is; any other element uses its extension negated, so
      // an extension of 30 gives startExt = -30.
      double startExt = 0.0, endExt = 0.0;

      // 前回値を保存
      // 出幅クリア前のソリッド位置により数値が変動してビームがジャンピングしてしまうのを防止する
      if (steel.HasBuiltInParameter(BuiltInParameter.STEEL_ELEM_CUTBACK_START, false) != null)
      {
        // 構造フレーム
        startExt = steel.GetParamStartJoinCutback();
      }
      else
      {
        startExt = -steel.GetParamStartExtension();
      }

      if (steel.HasBuiltInParameter(BuiltInParameter.STEEL_ELEM_CUTBACK_END, false) != null)
      {
        // 構造フレーム
        endExt = steel.GetParamEndJoinCutback();
      }
      else
      {
        endExt = -steel.GetParamEndExtension();
      }


      // サブトランザクション（ファミリ値を一時的に変更する）
      using (SubTransaction t = new SubTransaction(DbDoc))
      {
        try
        {
          t.Start();

          // The same test picks the setter, and the extension is negated back, so -30 is written
          // as 30 and each value ends up as it was read.
          if (steel.HasBuiltInParameter(BuiltInParameter.STEEL_ELEM_CUTBACK_START, false) != null)
          {
            // 構造フレーム
            steel.SetParamStartJoinCutback(startExt);
          }
          else
          {
            //鋼材設定用の線
            steel.SetParamStartExtension(-startExt);
          }

          if (steel.HasBuiltInParameter(BuiltInParameter.STEEL_ELEM_CUTBACK_END, false) != null)
          {
            // 構造フレーム
            steel.SetParamEndJoinCutback(endExt);
          }
          else
          {
            //鋼材設定用の線
            steel.SetParamEndExtension(-endExt);
          }

          t.Commit();
        }
        catch (Exception ex)
        {
          // A failure is logged, rolled back and reported as false; the callers shown do not check
          // the result.
          LogTraceDebug(SteelLogOut.HeaderEditBeam, ex.Message);
          t.RollBack();
          return false;
        }
      }

      return true;
    }

    /// <summary>
    /// ソリッド中心芯線取得
    /// </summary>
    /// <param name="steel">鋼材部材</param>
    /// <returns>ソリッド芯線</returns>
    private XYZ[] GetSolidLine(SteelGirder steel)
    {
      // The two array slots are filled through out arguments with the start and end of the solid's
      // line at top and centre justification along BasisX. A non-zero status means failure, which
      // is logged with the instance id, and null is returned.
      var ptStarts = new XYZ[2];
      // ソリッドを取る
      if (steel.GetSolidJustificationLine(out ptStarts[0], out ptStarts[1], ZJustification.Top, YJustification.Center, XYZ.BasisX, false) != 0)
      {
        LogTrace(true, SteelLogOut.HeaderEditBeam, "ファミリインスタンス[{0}]のソリッド芯線取得に失敗しました。", steel.FamilyInstance.Id);
        return null;
      }

      // The FeetToMm values are used only for the trace line; the returned points are the
      // unconverted ones.
      var ptMms = ptStarts.FeetToMm();
      System.Diagnostics.Trace.WriteLine(string.Format("ｿﾘｯﾄﾞ芯線({0},{1},{2})-({3},{4},{5})", ptMms[0].X, ptMms[0].Y, ptMms[0].Z, ptMms[1].X, ptMms[1].Y, ptMms[1].Z));

      return ptStarts;
    }

  }
}
