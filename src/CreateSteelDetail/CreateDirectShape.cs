/*
 * Builds a 100 by 100 grid of steel plate DirectShape elements inside one transaction, then shows
 * the elapsed time and working-set growth in a message box. Execute stores the application and
 * documents in fields and prepares seven fixed placement transforms. For every grid cell it
 * combines a 500 mm offset with each of them, and each result, plus the plain offset, goes to
 * CreatePlate. CreatePlate chains CreatePlateRectangle (GetRectangleLoop, then
 * CreateExtrusionSolid) and Create, which writes a new element into m_rvtDoc. Execute therefore
 * has to set the fields before any plate is made.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Autodesk.Revit.UI;
using Autodesk.Revit.ApplicationServices;
using static RvCommon.RvPolygon;
using static Autodesk.Revit.DB.SpecTypeId;

namespace CreateSteelDetail
{
    /// <summary>
    /// Manual mode means Revit opens no transaction for this command, so the elements below can be
    /// created only because Execute starts its own Transaction.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    class CreateDirectShape : IExternalCommand
    {
        Autodesk.Revit.ApplicationServices.Application m_rvtApp;
        /// <summary>
        /// Document that Create writes into; it is set only in Execute, so plates can be made only
        /// after Execute has started.
        /// </summary>
        Document m_rvtDoc;
        UIDocument m_rvtUIDoc;

        /// <summary>
        /// 主処理です。排他コマンド
        /// </summary>
        /// <param name="commandData"></param>
        /// <param name="message"></param>
        /// <param name="elements"></param>
        /// <returns></returns>
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            UIApplication uiApp = commandData.Application;
            this.m_rvtUIDoc = uiApp.ActiveUIDocument;
            this.m_rvtApp = uiApp.Application;
            this.m_rvtDoc = this.m_rvtUIDoc.Document;

            // 起動時メモリ
            Process ps = Process.GetCurrentProcess();
            // The working set is sampled before any work so that the final message can show the
            // growth in KB.
            long memoryStart = (long)ps.WorkingSet64;

            // 実行時間計測
            Stopwatch sw = new Stopwatch();
            sw.Start();

            // スキーマオプション
            Options geomOptions = new Autodesk.Revit.DB.Options();
            geomOptions.ComputeReferences = true;


            // リバースX
            Transform tRevX = RvGeom.RvGeomFuncs.GetTransformFromVector(new XYZ(RvGeom.RvGeomFuncs.MmToFeet(60), 0, RvGeom.RvGeomFuncs.MmToFeet(-13)),
                XYZ.BasisX.Negate(), XYZ.BasisY, XYZ.BasisZ.Negate());

            // Both X transforms turn the plate 180° about Y (X and Z negated), so its thickness
            // grows along -Z; they differ only in origin, x = 60 mm and x = -60 mm, 13 mm below
            // the grid plane.
            Transform tRevX2 = RvGeom.RvGeomFuncs.GetTransformFromVector(new XYZ(RvGeom.RvGeomFuncs.MmToFeet(-60), 0, RvGeom.RvGeomFuncs.MmToFeet(-13)),
                XYZ.BasisX.Negate(), XYZ.BasisY, XYZ.BasisZ.Negate());

            // リバースY
            Transform tRevY = RvGeom.RvGeomFuncs.GetTransformFromVector(new XYZ(RvGeom.RvGeomFuncs.MmToFeet(-6), 0, RvGeom.RvGeomFuncs.MmToFeet(-250)),
                XYZ.BasisY.Negate(), XYZ.BasisZ, XYZ.BasisX.Negate());

            // tRevY lays width along -Y and height along Z and extrudes along -X from x = -6 mm;
            // tRevY2 lays width along Y and extrudes along +X from x = 6 mm, so the two start 12
            // mm apart around x = 0, 250 mm down.
            Transform tRevY2 = RvGeom.RvGeomFuncs.GetTransformFromVector(new XYZ(RvGeom.RvGeomFuncs.MmToFeet(6), 0, RvGeom.RvGeomFuncs.MmToFeet(-250)),
                XYZ.BasisY, XYZ.BasisZ, XYZ.BasisX);

            // リバースZ
            Transform tRevZ = RvGeom.RvGeomFuncs.GetTransformFromVector(new XYZ(RvGeom.RvGeomFuncs.MmToFeet(-60), 0, RvGeom.RvGeomFuncs.MmToFeet(-487)),
                XYZ.BasisX, XYZ.BasisY, XYZ.BasisZ);

            // The Z pair keeps the world axes and only shifts, to x = ±60 mm at 487 mm down;
            // tRevXZ flips like tRevX but sits at x = 0, 500 mm down.
            Transform tRevZ2 = RvGeom.RvGeomFuncs.GetTransformFromVector(new XYZ(RvGeom.RvGeomFuncs.MmToFeet(60), 0, RvGeom.RvGeomFuncs.MmToFeet(-487)),
                XYZ.BasisX, XYZ.BasisY, XYZ.BasisZ);

            // リバースXZ
            Transform tRevXZ = RvGeom.RvGeomFuncs.GetTransformFromVector(new XYZ(0, 0, RvGeom.RvGeomFuncs.MmToFeet(-500)),
                XYZ.BasisX.Negate(), XYZ.BasisY, XYZ.BasisZ.Negate());

            // コピー 枚数が多すぎるとメモリーを使い切ってエラー
            using (Transaction ts = new Transaction(m_rvtDoc, "Copy direct shape"))
            {
                // All 80,000 elements (100 × 100 cells × 8 plates) are created in this single
                // transaction and committed together; if an exception escapes, disposing the
                // started Transaction rolls the whole batch back.
                ts.Start();

                // i steps along X and j along Y by 500 mm, so the last cell sits at (49500, 49500,
                // 0) mm.
                for (int i = 0; i < 100; i++)
                {
                    for (int j = 0; j < 100; j++)
                    {
                        // 基本変換
                        Transform tOfs = RvGeom.RvGeomFuncs.GetTransformFromVector(RvGeom.RvGeomFuncs.MmToFeet(new XYZ(500 * i, 500 * j, 0)),
                            XYZ.BasisX, XYZ.BasisY, XYZ.BasisZ);

                        // tOrg is the same Transform object as tOfs, not a copy; neither is
                        // changed afterwards.
                        Transform tOrg = tOfs;
                        // Multiply applies the right-hand transform first: tRevX places the plate
                        // in cell space, then tOfs shifts it. For i = 2, j = 3 the tRevX origin
                        // (60, 0, -13) mm lands at (1060, 1500, -13) mm.
                        Transform t1 = tOfs.Multiply(tRevX);
                        Transform t2 = tOfs.Multiply(tRevX2);
                        Transform t3 = tOfs.Multiply(tRevY);
                        Transform t4 = tOfs.Multiply(tRevY2);
                        Transform t5 = tOfs.Multiply(tRevZ);
                        Transform t6 = tOfs.Multiply(tRevZ2);
                        Transform t7 = tOfs.Multiply(tRevXZ);

                        #region 2024追加 途中でエラーが出たので寸法を指定して分割生成

                        double dWidth;
                        double dHeight;
                        double dThick;

                        // Unqualified MmToFeet resolves to this class's own method; 200 mm becomes
                        // about 0.656 ft.
                        dWidth = MmToFeet(200);
                        dHeight = MmToFeet(400);
                        dThick = MmToFeet(12);
                        // The DirectShape returned by CreatePlate is not used, so a plate that
                        // fails gives null and the loop goes on.
                        CreatePlate(dWidth, dHeight, dThick, tOrg);
                        CreatePlate(dWidth, dHeight, dThick, t7);

                        dWidth = MmToFeet(80);
                        dHeight = MmToFeet(400);
                        dThick = MmToFeet(12);
                        CreatePlate(dWidth, dHeight, dThick, t1);
                        CreatePlate(dWidth, dHeight, dThick, t2);
                        CreatePlate(dWidth, dHeight, dThick, t5);
                        CreatePlate(dWidth, dHeight, dThick, t6);

                        // The 290 × 440 × 9 mm plates go on the Y pair and stand upright on either
                        // side of x = 0.
                        dWidth = MmToFeet(290);
                        dHeight = MmToFeet(440);
                        dThick = MmToFeet(9);
                        CreatePlate(dWidth, dHeight, dThick, t3);
                        CreatePlate(dWidth, dHeight, dThick, t4);

                        #endregion

                    }
                }

                ts.Commit();
            }

            // Process caches its figures when they are first read, so Refresh is needed here or
            // WorkingSet64 could repeat the starting value.
            ps.Refresh();
            // The stopwatch is read after the commit, so the time covers both creation and commit.
            RvCommon.RvMessageBox.Info(string.Format("[ダイレクトシェープ直接作成] 処理終了 ･･･ ({0}ﾐﾘ秒 {1}KB)", sw.ElapsedMilliseconds, (ps.WorkingSet64 - memoryStart) / 1024));

            sw.Stop();
            return Result.Succeeded;
        }

        #region 2024追加 直接指定での断面

        /// <summary>
        /// 直接指定で平板(型鋼)生成 X→高さ、Y→奥行き、Z→厚さ(ダイレクトシェープで生成)
        /// </summary>
        /// <param name="dWidth"></param>
        /// <param name="dHeight"></param>
        /// <param name="dThick"></param>
        /// <param name="transform"></param>
        /// <returns></returns>
        public DirectShape CreatePlate(double dWidth, double dHeight, double dThick, Transform transform)
        {
            Solid solid = null;
            // A nonzero code (-2 for no outline, -3 for no solid) or a null solid means failure;
            // then no element is made and null is returned.
            if (CreatePlateRectangle(ref solid, dWidth, dHeight, dThick, transform) != 0 || solid == null)
            {
                return null;
            }

            return Create(new List<GeometryObject>() { solid });
        }

        /// <summary>
        /// ダイレクトシェープで形状を生成する
        /// </summary>
        /// <param name="geomObjList"></param>
        /// <returns></returns>
        public DirectShape Create(IList<GeometryObject> geomObjList)
        {
            // A null or empty list gives no element at all.
            if (geomObjList == null || geomObjList.Count <= 0)
            {
                return null;
            }

            try
            {
                // DirectShape生成
                DirectShape ds = DirectShape.CreateElement(m_rvtDoc, new ElementId(BuiltInCategory.OST_StructConnections));
                if (ds == null)
                {
                    return null;
                }

                // 形状設定
                ds.SetShape(geomObjList);

                return ds;
            }
            catch (System.ArgumentException)
            {
            }

            // Reached only when CreateElement or SetShape throws ArgumentException; other
            // exception types propagate to the caller.
            return null;
        }

        /// <summary>
        /// 直接指定で平板領域の生成(X→高さ、Y→奥行き、Z→厚さ)
        /// </summary>
        /// <param name="solid"></param>
        /// <param name="dWidth"></param>
        /// <param name="dHeight"></param>
        /// <param name="dThick"></param>
        /// <param name="transform"></param>
        /// <returns></returns>
        public int CreatePlateRectangle(ref Solid solid, double dWidth, double dHeight, double dThick, Transform transform)
        {
            // 外周のカーブループを取得
            CurveLoop outCurveLoop = GetRectangleLoop(XYZ.Zero, dWidth, dHeight, transform);
            // Return codes are 0 for success, -2 when no outline is made and -3 when no solid is
            // made; on the -2 path the solid is left as the caller passed it.
            if (outCurveLoop == null)
            {
                return -2;
            }

            // 寸法を設定し平板領域を生成
            solid = CreateExtrusionSolid(new List<CurveLoop> { outCurveLoop },
                dThick, transform.BasisZ);
            // Thickness is extruded along transform.BasisZ, the axis the outline was turned into,
            // so the solid grows from the plate plane along its local Z; with tRevX that is world
            // -Z.
            if (solid == null)
            {
                return -3;
            }

            return 0;
        }

        /// <summary>
        /// トランスフォームをベクトルから算出
        /// </summary>
        /// <param name="orign"></param>
        /// <param name="baseX"></param>
        /// <param name="baseY"></param>
        /// <param name="baseZ"></param>
        /// <returns></returns>
        public Transform GetTransformFromVector(XYZ orign, XYZ baseX, XYZ baseY, XYZ baseZ)
        {
            // An angle of 0 gives an identity transform to start from; all four parts are then
            // overwritten exactly as given, without normalising or checking that the axes are
            // perpendicular.
            Transform tempTrans = Transform.CreateRotationAtPoint(XYZ.BasisX, 0, XYZ.Zero);
            tempTrans.BasisX = baseX;
            tempTrans.BasisY = baseY;
            tempTrans.BasisZ = baseZ;
            tempTrans.Origin = orign;

            return tempTrans;
        }

        /// <summary>
        /// 原点とWidth,Heightを指定してその矩形領域を作成
        /// </summary>
        /// <param name="orign"></param>
        /// <param name="dWidth"></param>
        /// <param name="dHeight"></param>
        /// <param name="transform"></param>
        /// <returns></returns>
        public CurveLoop GetRectangleLoop(XYZ orign, double dWidth, double dHeight, Transform transform)
        {
            // 矩形を作成
            CurveLoop curveLoop = new CurveLoop();

            // The rectangle is centred on the local origin in the z = 0 plane, with width along X
            // and height along Y; for 80 × 400 mm the corners are at x = ±40 and y = ±200 mm. Each
            // line starts where the last one ended, and the fourth returns to the first point, so
            // the loop is closed.
            Line line = Line.CreateBound(new XYZ(-dWidth / 2, dHeight / 2, 0), new XYZ(dWidth / 2, dHeight / 2, 0));
            curveLoop.Append(line);

            line = Line.CreateBound(new XYZ(dWidth / 2, dHeight / 2, 0), new XYZ(dWidth / 2, -dHeight / 2, 0));
            curveLoop.Append(line);

            line = Line.CreateBound(new XYZ(dWidth / 2, -dHeight / 2, 0), new XYZ(-dWidth / 2, -dHeight / 2, 0));
            curveLoop.Append(line);

            line = Line.CreateBound(new XYZ(-dWidth / 2, -dHeight / 2, 0), new XYZ(-dWidth / 2, dHeight / 2, 0));
            curveLoop.Append(line);

            // The loop is moved in place before extrusion, so the solid is built straight in its
            // world position.
            curveLoop.Transform(transform);

            return curveLoop;
        }

        /// <summary>
        /// 外周線リストを指定して押し出しソリッドを作成
        /// </summary>
        /// <param name="curveLoops"></param>
        /// <param name="dDist"></param>
        /// <param name="extrudeVec"></param>
        /// <param name="materId"></param>
        /// <returns></returns>
        public Solid CreateExtrusionSolid(List<CurveLoop> curveLoops, double dDist, XYZ extrudeVec, ElementId materId = null, ElementId graphicsStyleId = null)
        {
            // 押し出し距離は厚み(プラス値のみ)
            if (RvGeom.RvGeomFuncs.CompareDouble(dDist, 0) <= 0)
            {
                // A thickness that CompareDouble does not rank above zero gives null, which
                // CreatePlateRectangle turns into -3.
                return null;
            }

            // マテリアル
            ElementId materialId;
            if (materId != null)
            {
                materialId = materId;
            }
            else
            {
                // InvalidElementId leaves the material unassigned in SolidOptions, and the same
                // goes for the graphics style below.
                materialId = ElementId.InvalidElementId;
            }

            // グラフィックスタイルを指定
            ElementId graphicsId;
            if (graphicsStyleId != null)
            {
                graphicsId = graphicsStyleId;
            }
            else
            {
                graphicsId = ElementId.InvalidElementId;
            }

            SolidOptions op = new SolidOptions(materialId, graphicsId);
            // The loops are swept along extrudeVec by dDist.
            Solid outsideSolid = GeometryCreationUtilities.CreateExtrusionGeometry(curveLoops,
                extrudeVec, dDist, op);

            return outsideSolid;
        }

        /// <summary>
        /// ミリをフィートへ変換の代わり
        /// </summary>
        /// <param name="mm"></param>
        /// <returns></returns>
        public double MmToFeet(double mm)
        {
            // Uses Revit's unit conversion at 304.8 mm per foot, so 12 mm gives about 0.0394 ft.
            return UnitUtils.Convert(mm, UnitTypeId.Millimeters, UnitTypeId.Feet);
        }

        #endregion

    }
}
