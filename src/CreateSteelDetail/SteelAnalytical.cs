/*
 * Two Revit commands act on one user-picked beam family instance and change its analytical model
 * in separate transactions. GetAnalyticalModelManual zeroes the analytical offsets at both ends
 * and then lowers each end's elevation parameter by 100 mm. GetAnalyticalModelManual2 records the
 * analytical end points first, switches each end's alignment to Projection where it was Automatic
 * or EndPoint, lowers the elevations the same way and finally sets offsets that move the
 * analytical end points back to the recorded positions. Both fill their document fields from the
 * command data at the start of Execute and return Failed when the pick is cancelled or the element
 * is not a family instance.
 */
using System;

using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

namespace CreateSteelDetail
{
  #region GetAnalyticalModelManual
  [TransactionAttribute(TransactionMode.Manual)]
  class GetAnalyticalModelManual : IExternalCommand
  {

    /// <summary>
    /// Filled at the start of Execute from the command data; nothing in the class reads them before
    /// that.
    /// </summary>
    private Autodesk.Revit.ApplicationServices.Application RvApp;
    private Document RvDoc;
    private UIDocument RvUIDoc;

    /// <summary>
    /// 
    /// </summary>
    /// <param name="commandData"></param>
    /// <param name="message"></param>
    /// <param name="elements"></param>
    /// <returns></returns>
    public Result Execute( ExternalCommandData commandData, ref string message, ElementSet elements)
    {
      UIApplication uiApp = commandData.Application;
      RvUIDoc = uiApp.ActiveUIDocument;
      RvApp = uiApp.Application;
      RvDoc = RvUIDoc.Document;
      Reference beem;

      try
      {
        beem = RvUIDoc.Selection.PickObject(ObjectType.Element, "小梁を選択して下さい。");
      }
      catch (Autodesk.Revit.Exceptions.OperationCanceledException)
      {
        // Cancelling the pick reports Failed rather than Cancelled.
        return Autodesk.Revit.UI.Result.Failed;
      }

      // 解析モデルのオフセットを初期化
      FamilyInstance hostBeem = RvDoc.GetElement( beem ) as FamilyInstance;
      if (hostBeem == null)
      {
        message = "ファミリインスタンスではない要素が選択されました。";
        return Autodesk.Revit.UI.Result.Failed;
      }

      // Both end offsets are reset to zero in one transaction, so the elevation changes that
      // follow start from an analytical curve with no manual offset.
      using (Transaction trmov1 = new Transaction(RvDoc, "AnalyticalModelManual"))
      {
        trmov1.Start();

        AnalyticalModel model = hostBeem.GetAnalyticalModel();
        model.GetCurve();
        XYZ pt0 = Autodesk.Revit.DB.XYZ.Zero;
        XYZ pt1 = Autodesk.Revit.DB.XYZ.Zero;
        model.SetOffset(AnalyticalElementSelector.Start, pt0);
        model.SetOffset(AnalyticalElementSelector.End, pt1);
        trmov1.Commit();
      }

      // One Transaction object is started and ended once per end; each pass commits or rolls back
      // on its own, so a failure at one end does not undo the other.
      using (Transaction trmov1 = new Transaction(RvDoc, "LevelOffset"))
      {
        for (int i = 0; i < 2; i++)
        {
          trmov1.Start();
          try
          {
            Parameter p;
            double d;

            if (i == 0)
            {
              p = hostBeem.get_Parameter(BuiltInParameter.STRUCTURAL_BEAM_END0_ELEVATION);
            }
            else
            {
              p = hostBeem.get_Parameter(BuiltInParameter.STRUCTURAL_BEAM_END1_ELEVATION);
            }

            if (p != null)
            {
              // Only a parameter stored as a double is changed; an absent or otherwise stored
              // parameter still leads to an empty commit.
              if (p.StorageType == StorageType.Double)
              {
                d = p.AsDouble();
                // 100.0 / 304.8 is 100 mm in feet, the internal length unit (about 0.328 ft), so
                // an end elevation of 0.0 becomes about -0.328.
                d = d - 100.0 / 304.8;
                p.Set(d);
              }
            }
    
            trmov1.Commit();
          }
          catch
          {
            trmov1.RollBack();
          }
        }
      }

      return Autodesk.Revit.UI.Result.Succeeded;
    }
  }

  [TransactionAttribute(TransactionMode.Manual)]
  class GetAnalyticalModelManual2 : IExternalCommand
  {

    private Autodesk.Revit.ApplicationServices.Application RvApp;
    private Document RvDoc;
    private UIDocument RvUIDoc;

    /// <summary>
    /// 
    /// </summary>
    /// <param name="commandData"></param>
    /// <param name="message"></param>
    /// <param name="elements"></param>
    /// <returns></returns>
    public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
    {
      UIApplication uiApp = commandData.Application;
      RvUIDoc = uiApp.ActiveUIDocument;
      RvApp = uiApp.Application;
      RvDoc = RvUIDoc.Document;
      Reference beem;

      try
      {
        beem = RvUIDoc.Selection.PickObject(ObjectType.Element, "小梁を選択して下さい。");
      }
      catch (Autodesk.Revit.Exceptions.OperationCanceledException)
      {
        return Autodesk.Revit.UI.Result.Failed;
      }

      // 解析モデル形状自動
      FamilyInstance hostBeem = RvDoc.GetElement(beem) as FamilyInstance;
      if (hostBeem == null)
      {
        message = "ファミリインスタンスではない要素が選択されました。";
        return Autodesk.Revit.UI.Result.Failed;
      }
      AnalyticalModel model = hostBeem.GetAnalyticalModel();
      Curve curve = model.GetCurve();
      // The analytical end points are captured before any change; the final transaction uses them
      // as the target positions.
      Autodesk.Revit.DB.XYZ pt0 = curve.GetEndPoint(0);
      Autodesk.Revit.DB.XYZ pt1 = curve.GetEndPoint(1);
      AnalyticalModelStick modeStick = model as AnalyticalModelStick;

      using (Transaction tr1 = new Transaction(RvDoc, "ChangeAlignmentMethod"))
      {
        tr1.Start();
        AnalyticalElementSelector aes;
        aes = Autodesk.Revit.DB.Structure.AnalyticalElementSelector.Start;
        // Each end is switched to Projection only when its method is Automatic or EndPoint; any
        // other method is left as it is.
        if (modeStick.GetAlignmentMethod(aes) == AnalyticalAlignmentMethod.Automatic ||
            modeStick.GetAlignmentMethod(aes) == AnalyticalAlignmentMethod.EndPoint)
        {
          modeStick.SetAlignmentMethod(aes, AnalyticalAlignmentMethod.Projection);
        }

        aes = Autodesk.Revit.DB.Structure.AnalyticalElementSelector.End;
        if (modeStick.GetAlignmentMethod(aes) == AnalyticalAlignmentMethod.Automatic ||
            modeStick.GetAlignmentMethod(aes) == AnalyticalAlignmentMethod.EndPoint)
        {
          modeStick.SetAlignmentMethod(aes, AnalyticalAlignmentMethod.Projection);
        }
        // Regenerating inside the transaction brings the document up to date with the new
        // alignment before the elevations are changed.
        RvDoc.Regenerate();

        tr1.Commit();
      }

      using (Transaction trmov1 = new Transaction(RvDoc, "LevelOffset"))
      {
        for (int i = 0; i < 2; i++)
        {
          trmov1.Start();
          try
          {
            Parameter p;
            double d;

            if (i == 0)
            {
              p = hostBeem.get_Parameter(BuiltInParameter.STRUCTURAL_BEAM_END0_ELEVATION);
            }
            else
            {
              p = hostBeem.get_Parameter(BuiltInParameter.STRUCTURAL_BEAM_END1_ELEVATION);
            }

            if (p != null)
            {
              if (p.StorageType == StorageType.Double)
              {
                d = p.AsDouble();
                d = d - 100.0 / 304.8;
                p.Set(d);
              }
            }

            trmov1.Commit();
          }
          catch
          {
            trmov1.RollBack();
          }
        }
      }

      using (Transaction trmov1 = new Transaction(RvDoc, "AnalyticalMove"))
      {
        trmov1.Start();

        AnalyticalModel am = hostBeem.GetAnalyticalModel();
        Curve amCurve = am.GetCurve();
        Autodesk.Revit.DB.XYZ pt0Mod = amCurve.GetEndPoint(0);
        Autodesk.Revit.DB.XYZ pt1Mod = amCurve.GetEndPoint(1);

        // Each offset is the recorded point minus the current one, so applying it moves the
        // analytical end back: if the start was at Z 10.0 ft and now sits at 9.672 ft, offset0 is
        // (0, 0, 0.328).
        Autodesk.Revit.DB.XYZ offset0 = new Autodesk.Revit.DB.XYZ(pt0.X - pt0Mod.X, pt0.Y - pt0Mod.Y, pt0.Z - pt0Mod.Z);
        Autodesk.Revit.DB.XYZ offset1 = new Autodesk.Revit.DB.XYZ(pt1.X - pt1Mod.X, pt1.Y - pt1Mod.Y, pt1.Z - pt1Mod.Z);
        am.SetOffset(AnalyticalElementSelector.Start, offset0);
        am.SetOffset(AnalyticalElementSelector.End, offset1);
        trmov1.Commit();
      }

      return Autodesk.Revit.UI.Result.Succeeded;
    }
  }
  #endregion

}
