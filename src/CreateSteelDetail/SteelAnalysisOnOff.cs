/*
 * Provides Revit commands for steel members and the helpers one of them uses. FloorAnalysisOn,
 * FloorAnalysisOff, SteelAnalysisRegen and SteelAnalysisNoRegen each build a one-entry list with a
 * class filter for Floor and pass it to a SteelAnalysisManager created in ANALYSIS mode, varying
 * the numeric arguments and label given to TurnOff. The two floor commands first stop when
 * CheckExistAnalyticalLink returns 2, and the other two follow TurnOff with a LogOut call. Test03
 * runs ListFamilyGeometry, which asks the user to pick an element and draws a model line along its
 * solid's centre line inside one transaction. Its other methods read a beam's swept profile,
 * transforms and offsets and build text dumps of point coordinates in millimetres.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Autodesk.Revit;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB.Structure;

namespace CreateSteelDetail
{
  [Transaction(TransactionMode.Manual)]
  class FloorAnalysisOn : SteelCommandBase
  {
    public override Result ExecuteMain(ExternalCommandData cmdData, ref string msg, ElementSet elems)
    {
      // A return value of 2 from CheckExistAnalyticalLink ends the command as Cancelled before any
      // manager is created, so nothing is changed or reported.
      if (CheckExistAnalyticalLink() == 2)
      {
        return Result.Cancelled;
      }

      // The list passed to TurnOff holds one class filter that matches Floor elements.
      List<ElementFilter> exfilters = new List<ElementFilter>();
      exfilters.Add(new ElementClassFilter(typeof(Floor)));

      SteelAnalysisManager steeMng = new SteelAnalysisManager(DbDoc, SteelAnalysisManager.ProsessType.ANALYSIS);
      // Compared with FloorAnalysisOff, only the fourth argument (1 here, 0 there) and the menu
      // command label differ; the other arguments are identical.
      steeMng.TurnOff(exfilters, null, null, 1, -1, null, RvCommon.RvCommonFuncs.MenuCmdFloorAnalysisOn);

      // Reached only after TurnOff returns; an exception from TurnOff would skip both this dialog
      // and the Succeeded result.
      EndMessageDialog("");

      return Result.Succeeded;
    }
  }

  [Transaction(TransactionMode.Manual)]
  class FloorAnalysisOff : SteelCommandBase
  {
    public override Result ExecuteMain(ExternalCommandData cmdData, ref string msg, ElementSet elems)
    {
      // Same guard as FloorAnalysisOn: a result of 2 cancels the command before anything is done.
      if (CheckExistAnalyticalLink() == 2)
      {
        return Result.Cancelled;
      }

      List<ElementFilter> exfilters = new List<ElementFilter>();
      exfilters.Add(new ElementClassFilter(typeof(Floor)));

      SteelAnalysisManager steeMng = new SteelAnalysisManager(DbDoc, SteelAnalysisManager.ProsessType.ANALYSIS);
      // Passes 0 where FloorAnalysisOn passes 1; everything else but the label matches.
      steeMng.TurnOff(exfilters, null, null, 0, -1, null, RvCommon.RvCommonFuncs.MenuCmdFloorAnalysisOff);

      EndMessageDialog("");

      return Result.Succeeded;
    }
  }

  [Transaction(TransactionMode.Manual)]
  class  Test03 : SteelCommandBase
  {
    /// <summary>
    /// Returns Succeeded even when the user cancels the pick or picks a non-family element, because
    /// ListFamilyGeometry returns without a message in those cases and rolls back on failure
    /// without reporting it.
    /// </summary>
    public override Result ExecuteMain(ExternalCommandData cmdData, ref string msg, ElementSet elems)
    {
      ListFamilyGeometry(UiDoc);
      return Result.Succeeded;
    }

    /// <summary>
    /// Profile取得
    /// </summary>
    /// <param name="element"></param>
    public void GetProfile(Element element)
    {
      string txt = "Profile : ";
      // Only structural beam family instances are examined; any other element leaves the method
      // with nothing done.
      if (element is FamilyInstance)
      {
        FamilyInstance fi = element as FamilyInstance;
        if (fi.StructuralType == StructuralType.Beam)
        {
          // The analytical curve and the swept profile's driving curve are both written out when
          // they are straight lines, so the two axes can be compared in millimetres; curved ones
          // are skipped.
          AnalyticalModel modelFrame = fi.GetAnalyticalModel();
          Curve curve = modelFrame.GetCurve();
          if (curve is Line)
          {
            Line line = curve as Line;
            XYZ st = RvGeom.RvGeomFuncs.FeetToMm(line.GetEndPoint(0));
            XYZ ed = RvGeom.RvGeomFuncs.FeetToMm(line.GetEndPoint(1));
            txt += "[modelFrame.GetCurve]\n";
            txt += "line(" + st.X.ToString() + "," + st.Y.ToString() + "," + st.Z.ToString() + ")-(" + ed.X.ToString() + "," + ed.Y.ToString() + "," + ed.Z.ToString() + ")\n";
            bool a = line.IsElementGeometry;
          }

          SweptProfile sweptProfile = fi.GetSweptProfile();
          curve = sweptProfile.GetDrivingCurve();
          if (curve is Line)
          {
            Line line = curve as Line;
            XYZ st = RvGeom.RvGeomFuncs.FeetToMm(line.GetEndPoint(0));
            XYZ ed = RvGeom.RvGeomFuncs.FeetToMm(line.GetEndPoint(1));
            txt += "[sweptProfile.GetDrivingCurve]\n";
            txt += "line(" + st.X.ToString() + "," + st.Y.ToString() + "," + st.Z.ToString() + ")-(" + ed.X.ToString() + "," + ed.Y.ToString() + "," + ed.Z.ToString() + ")\n";
          }

          // The set-backs are appended as stored, without going through FeetToMm like the points.
          txt += "StartSetBack=" + sweptProfile.StartSetBack.ToString() + "\n";
          txt += "EndSetBack=" + sweptProfile.EndSetBack.ToString() + "\n";

          Transform trf = new Transform(fi.GetTransform());
          trf.BasisX = new XYZ(trf.BasisY.X, trf.BasisY.Y, trf.BasisY.Z).Negate();
          trf.BasisY = new XYZ(trf.BasisZ.X, trf.BasisZ.Y, trf.BasisZ.Z);
          trf.BasisZ = new XYZ(trf.BasisX.X, trf.BasisX.Y, trf.BasisX.Z);

          Profile elementSketch = sweptProfile.GetSweptProfile();
          txt += "\nSelection name : " + fi.Name;
          txt += "\nSwept Profile Driving Curve size is " + elementSketch.Curves.Size;
          txt += "\nProfile is filled :  " + elementSketch.Filled;

          // Filled is flipped only when the profile is writable; the text records the value both
          // before and after the change.
          if (!elementSketch.IsReadOnly)
          {
            elementSketch.Filled = !elementSketch.Filled;
            txt += "\nProfile is filled after setting:  " + elementSketch.Filled + "\n";
          }
          int num = 0;
          Curve locCurve = (fi.Location as LocationCurve).Curve;
          Transform transform = trf;

          // Each profile curve is written twice: cv lines give its end points as stored in the
          // profile, cv2 lines the same points mapped through the adjusted transform, both in
          // millimetres.
          foreach (Curve c in elementSketch.Curves)
          {
            XYZ st = RvGeom.RvGeomFuncs.FeetToMm(c.GetEndPoint(0));
            XYZ ed = RvGeom.RvGeomFuncs.FeetToMm(c.GetEndPoint(1));
            txt += "cv[" + num.ToString() + "(" + st.X.ToString() + "," + st.Y.ToString() + "," + st.Z.ToString() + ")-(" + ed.X.ToString() + "," + ed.Y.ToString() + "," + ed.Z.ToString() + ")\n";

            // ローカル座標からグローバル変換
            XYZ g0 = RvGeom.RvGeomFuncs.FeetToMm(transform.OfPoint(c.GetEndPoint(0)));
            XYZ g1 = RvGeom.RvGeomFuncs.FeetToMm(transform.OfPoint(c.GetEndPoint(1)));
            txt += "cv2[" + num.ToString() + "(" + g0.X.ToString() + "," + g0.Y.ToString() + "," + g0.Z.ToString() + ")-(" + g1.X.ToString() + "," + g1.Y.ToString() + "," + g1.Z.ToString() + ")\n";

            num++;
          }
        }
      }
    }

    /// <summary>
    /// Proifle筐体算出
    /// </summary>
    /// <param name="fi"></param>
    /// <returns></returns>
    public BoundingBoxUV GetProfileBoundingBox(FamilyInstance fi)
    {
      // The box is built in profile coordinates converted to millimetres; only the X and Y of each
      // curve end point feed U and V, and Z is ignored.
      AnalyticalModel modelIncolumn = fi.GetAnalyticalModel();

      string txt = "";

      Profile elementSketch = fi.GetSweptProfile().GetSweptProfile();
      int num = 0;
      // Row 0 holds the running minimum (X, Y) and row 1 the running maximum, seeded with MaxValue
      // and MinValue so the first end point replaces both; with no curves the seeds come back
      // unchanged, minimum above maximum.
      double[,] bb = { { double.MaxValue, double.MaxValue }, { double.MinValue, double.MinValue } };
      // Example: for curves (0,0)-(100,0) and (100,0)-(100,200) the minimum stays (0,0) and the
      // maximum grows to (100,200).
      foreach (Curve c in elementSketch.Curves)
      {
      	XYZ st = RvGeom.RvGeomFuncs.FeetToMm(c.GetEndPoint(0));
        XYZ ed = RvGeom.RvGeomFuncs.FeetToMm(c.GetEndPoint(1));
        txt += "cv[" + num.ToString() + "(" + st.X.ToString() + "," + st.Y.ToString() + "," + st.Z.ToString() + ")-(" + ed.X.ToString() + "," + ed.Y.ToString() + "," + ed.Z.ToString() + ")\n";

        num++;
        
        // 最大、最小をチェック
        if (st.X < bb[0 , 0])
        {
          bb[0, 0] = st.X;
        }
        if (st.Y < bb[0, 1])
        {
          bb[0, 1] = st.Y;
        }
        if (ed.X < bb[0, 0])
        {
          bb[0, 0] = ed.X;
        }
        if (ed.Y < bb[0, 1])
        {
          bb[0, 1] = ed.Y;
        }
        if (st.X > bb[1, 0])
        {
          bb[1, 0] = st.X;
        }
        if (st.Y > bb[1, 1])
        {
          bb[1, 1] = st.Y;
        }
        if (ed.X > bb[1, 0])
        {
          bb[1, 0] = ed.X;
        }
        if (ed.Y > bb[1, 1])
        {
          bb[1, 1] = ed.Y;
        }
      }
        
      // Arguments are min U, min V, max U, max V, taken from the X and Y columns of bb.
      return new BoundingBoxUV( bb[0 , 0] , bb[0 , 1] ,  bb[1 , 0] , bb[1 , 1] );
    }

    /// <summary>
    /// 小梁にモデル線を書く
    /// </summary>
    /// <param name="uidoc"></param>
    public void ListFamilyGeometry(UIDocument uidoc)
    {
      Document doc = uidoc.Document;
      Reference beem;
      try
      {
        // Cancelling the pick ends the method without a message or change.
        beem = uidoc.Selection.PickObject(ObjectType.Element);
      }
      catch (Autodesk.Revit.Exceptions.OperationCanceledException)
      {
        return;
      }

      // An element that is not a family instance also ends the method without a message.
      FamilyInstance hostBeem = doc.GetElement(beem) as FamilyInstance;
      if (hostBeem == null)
      {
        return;
      }

      RvSteel.RvSteelGirder rvSteelGirder = new RvSteel.RvSteelGirder(hostBeem);
      // pt0 and pt1 come back through the out parameters below and become the end points of the
      // model line.
      XYZ pt0;
      XYZ pt1;
      // The line is taken at the centre of the solid in both Y and Z, along the member's
      // length axis (a framing member's family X).
      rvSteelGirder.GetSolidJustificationLine(out pt0, out pt1, ZJustification.Center, YJustification.Center, XYZ.BasisX);
      // The model line is created inside its own transaction; if creation throws, the exception is
      // caught, the transaction rolled back and the method returns as if it had finished.
      using (Transaction trans = new Transaction(doc, "ListFamilyGeometry"))
      {
        trans.Start();

        try
        {
          RvCommon.RvCommonFuncs.CreateModelLine(UiApp, pt0, pt1, null);   // ModelLineを作成

          trans.Commit();
        }
        catch (Exception e)
        {
          trans.RollBack();
        }
      }
    }

    /// <summary>
    /// Appends the type name of each top-level geometry object and, for lines, their end points in
    /// millimetres without any transform; lines inside a GeometryInstance's symbol geometry are
    /// instead mapped through the given transform.
    /// </summary>
    private void DumpGeometryElement(GeometryElement geoElem, Transform transform, ref string data)
    {
      foreach (GeometryObject gObj in geoElem)
      {
        data += gObj.GetType().ToString() + System.Environment.NewLine;
        // Line  
        DumpLine(gObj, null, ref data);

        // GeometryInstance  
        if (gObj is GeometryInstance)
        {
          foreach (GeometryObject subObj in (gObj as GeometryInstance).GetSymbolGeometry())
          {
            data += " - " + subObj.GetType().ToString() + System.Environment.NewLine;

            // Line  
            DumpLine(subObj, transform, ref data);
          }
        }
      }
    }

    /// <summary>
    /// Non-line objects add nothing. When a transform is given it is applied in feet before
    /// conversion, so the output is in millimetres either way; a null transform writes the stored
    /// coordinates.
    /// </summary>
    private void DumpLine(GeometryObject obj, Transform transform, ref string data)
    {
      // Line  
      if (obj is Line)
      {
        Line line = obj as Line;
        XYZ ptSt;
        XYZ ptEd;
        if (transform != null)
        {
          ptSt = RvGeom.RvGeomFuncs.FeetToMm(transform.OfPoint(line.GetEndPoint(0)));
          ptEd = RvGeom.RvGeomFuncs.FeetToMm(transform.OfPoint(line.GetEndPoint(1)));
        }
        else
        {
          ptSt = RvGeom.RvGeomFuncs.FeetToMm(line.GetEndPoint(0));
          ptEd = RvGeom.RvGeomFuncs.FeetToMm(line.GetEndPoint(1));
        }
        data += "line(" + ptSt.X.ToString() + "," + ptSt.Y.ToString() + "," + ptSt.Z.ToString() + ")-(" + ptEd.X.ToString() + "," + ptEd.Y.ToString() + "," + ptEd.Z.ToString() + ")" + System.Environment.NewLine;
      }
    }

    /// <summary>
    /// Same walk as DumpGeometryElement, but top-level lines also go through the transform, so a
    /// null transform gives untransformed output at both levels.
    /// </summary>
    private void DumpOriginalGeometry(GeometryElement geoElem, Transform transform, ref string data)
    {
      foreach (GeometryObject gObj in geoElem)
      {
        data += gObj.GetType().ToString() + System.Environment.NewLine;
        // Line  
        DumpLine(gObj, transform, ref data);

        // GeometryInstance  
        if (gObj is GeometryInstance)
        {
          foreach (GeometryObject subObj in (gObj as GeometryInstance).GetSymbolGeometry())
          {
            data += " - " + subObj.GetType().ToString() + System.Environment.NewLine;

            // Line  
            DumpLine(subObj, transform, ref data);
          }
        }
      }
    }


    /// <summary>
    /// Reads the beam's Y and Z offset parameters in internal units into cIn, leaving zero where a
    /// parameter is absent. For each end of the location curve it then builds a frame at that end,
    /// shifted along the local Y axis, maps the offset point into it and maps the result back into
    /// the instance frame.
    /// </summary>
    void Test(FamilyInstance hostBeem)
    {
      Transform trf = hostBeem.GetTransform();
      Location loc = hostBeem.Location;
      BoundingBoxUV uv = GetProfileBoundingBox(hostBeem);
      Parameter param = null;

      // Z軸断面向き
      double[] cIn = {0, 0 };
      param = hostBeem.get_Parameter(BuiltInParameter.Y_OFFSET_VALUE);
      if (param != null)
      {
        cIn[0] = param.AsDouble();
      }
      param = hostBeem.get_Parameter(BuiltInParameter.Z_OFFSET_VALUE);
      if (param != null)
      {
        cIn[1]= param.AsDouble();
      }

      param = hostBeem.get_Parameter(BuiltInParameter.Y_JUSTIFICATION);
      if (param != null)
      {
        YJustification yJust = YJustification.Left;
        // If parsing fails, TryParse overwrites yJust with the enum's default value, so the Left
        // initial value does not survive a failed parse.
        Enum.TryParse<YJustification>(param.AsString(), out yJust);
      }
      param = hostBeem.get_Parameter(BuiltInParameter.Z_JUSTIFICATION);
      if (param != null)
      {
        ZJustification zJust = ZJustification.Top;
        Enum.TryParse<ZJustification>(param.AsString(), out zJust);
      }

      // 始点、端点で工程を行うためのループ
      for (int i = 0; i < 2; i++)
      {
        double scalY = 0;
        // sweptTrf restarts as a copy of the instance transform on each pass, so the shift made
        // for the first end does not carry into the second.
        Transform sweptTrf = new Transform(trf);
        if (loc is LocationCurve)
        {
          LocationCurve Curve = loc as LocationCurve;
          Curve curve = Curve.Curve;

          Transform transform = new Transform(sweptTrf);
          // transform keeps the instance's axes but takes end i of the location curve as its
          // origin, so the shift below is measured from that end.
          transform.Origin = curve.GetEndPoint(i);    // 端点で
          sweptTrf.Origin = transform.OfPoint(new XYZ(RvGeom.RvGeomFuncs.MmToFeet(0), RvGeom.RvGeomFuncs.MmToFeet(-100), RvGeom.RvGeomFuncs.MmToFeet(0))); // Y軸で-100mm
          XYZ localLoc = RvGeom.RvGeomFuncs.FeetToMm(sweptTrf.Origin);

          if( i == 1 )
          {
            scalY = -scalY;
          }
          // The point uses scalY along local X and the Y and Z offset parameters along local Y and
          // Z, all already in feet.
          XYZ orgLoc = new XYZ(scalY, cIn[0], cIn[1]);
         
          XYZ hojyo = sweptTrf.OfPoint(orgLoc);         // 補助線から始めに配置した中心に移動

          // Mapping through the inverse of the instance transform expresses the shifted point in
          // the instance's own frame.
          XYZ ammTrf = trf.Inverse.OfPoint(hojyo);

          XYZ aaa = new XYZ(trf.BasisX.X, trf.BasisX.Y, trf.BasisX.Z);
        }
      }
    }
  }

  /// <summary>
  /// Runs TurnOff on the floor filter without the analytical-link check, then passes the same value
  /// (1) as TurnOff's fifth argument to LogOut; SteelAnalysisNoRegen differs only in using 2 for
  /// both.
  /// </summary>
  [Transaction(TransactionMode.Manual)]
  class SteelAnalysisRegen : SteelCommandBase
  {
    public override Result ExecuteMain(ExternalCommandData cmdData, ref string msg, ElementSet elems)
    {
      List<ElementFilter> exfilters = new List<ElementFilter>();
      exfilters.Add(new ElementClassFilter(typeof(Floor)));

      SteelAnalysisManager steeMng = new SteelAnalysisManager(DbDoc, SteelAnalysisManager.ProsessType.ANALYSIS);
      steeMng.TurnOff(exfilters, null, null, 0, 1, null, "解析線分 ON/OF切替");

      steeMng.LogOut(1, cmdData.Application);

      return Result.Succeeded;
    }
  }

  [Transaction(TransactionMode.Manual)]
  class SteelAnalysisNoRegen : SteelCommandBase
  {
    public override Result ExecuteMain(ExternalCommandData cmdData, ref string msg, ElementSet elems)
    {
      List<ElementFilter> exfilters = new List<ElementFilter>();
      exfilters.Add(new ElementClassFilter(typeof(Floor)));

      SteelAnalysisManager steeMng = new SteelAnalysisManager(DbDoc, SteelAnalysisManager.ProsessType.ANALYSIS);
      steeMng.TurnOff(exfilters, null, null, 0, 2, null, "解析線分 ON/OF切替");

      steeMng.LogOut(2, cmdData.Application);

      return Result.Succeeded;
    }
  }

}
