/*
 * Builds the same 100 by 100 grid of eight steel plates per cell, but from three shared
 * definitions in the document's DirectShapeLibrary instead of one solid per plate, and shows time
 * and working-set growth. A first transaction makes one solid per plate size through
 * RvDirectShape.CreatePlateRectangle and registers each under the key SPL1, SPL2 or SPL3. A second
 * transaction places every plate with DirectShape.CreateGeometryInstance, which looks up a key in
 * that library, and passes the result to RvDirectShape.CreateDirectShape. The keys are added
 * before the loop names them, and the library is reset at the end.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.Attributes;
using RvCommon;
using RvGeom;
using System.Diagnostics;

namespace CreateSteelDetail
{
    /// <summary>
    /// ダイレクトシェープライブラリを作成
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    class CreateDirectShapeLibrary : SteelCommandBase
    {

        //************************************************************************
        //  メイン処理
        //************************************************************************
        public override Autodesk.Revit.UI.Result ExecuteMain(Autodesk.Revit.UI.ExternalCommandData commandData, ref string message, Autodesk.Revit.DB.ElementSet elements)
        {

            // 実行時間計測
            Stopwatch sw = new Stopwatch();
            sw.Start();

            // 起動時メモリ
            Process ps = Process.GetCurrentProcess();
            long memoryStart = (long)ps.WorkingSet64;

            // スキーマオプション
            Options geomOptions = new Autodesk.Revit.DB.Options();
            geomOptions.ComputeReferences = true;

            // ダイレクトシェープ用
            RvDirectShape rvdirshape = new RvDirectShape(DbDoc, null, "", "", null, null, BuiltInCategory.OST_StructConnections);

            // リバースX
            Transform tRevX = RvGeomFuncs.GetTransformFromVector(new XYZ(RvGeomFuncs.MmToFeet(60), 0, RvGeomFuncs.MmToFeet(-13)),
                XYZ.BasisX.Negate(), XYZ.BasisY, XYZ.BasisZ.Negate());

            // These seven transforms repeat those of the direct command, built here through
            // RvGeomFuncs.
            Transform tRevX2 = RvGeomFuncs.GetTransformFromVector(new XYZ(RvGeomFuncs.MmToFeet(-60), 0, RvGeomFuncs.MmToFeet(-13)),
                XYZ.BasisX.Negate(), XYZ.BasisY, XYZ.BasisZ.Negate());

            // リバースY
            Transform tRevY = RvGeomFuncs.GetTransformFromVector(new XYZ(RvGeomFuncs.MmToFeet(-6), 0, RvGeomFuncs.MmToFeet(-250)),
                XYZ.BasisY.Negate(), XYZ.BasisZ, XYZ.BasisX.Negate());

            Transform tRevY2 = RvGeomFuncs.GetTransformFromVector(new XYZ(RvGeomFuncs.MmToFeet(6), 0, RvGeomFuncs.MmToFeet(-250)),
                XYZ.BasisY, XYZ.BasisZ, XYZ.BasisX);

            // リバースZ
            Transform tRevZ = RvGeomFuncs.GetTransformFromVector(new XYZ(RvGeomFuncs.MmToFeet(-60), 0, RvGeomFuncs.MmToFeet(-487)),
                XYZ.BasisX, XYZ.BasisY, XYZ.BasisZ);

            Transform tRevZ2 = RvGeomFuncs.GetTransformFromVector(new XYZ(RvGeomFuncs.MmToFeet(60), 0, RvGeomFuncs.MmToFeet(-487)),
                XYZ.BasisX, XYZ.BasisY, XYZ.BasisZ);

            // リバースXZ
            Transform tRevXZ = RvGeomFuncs.GetTransformFromVector(new XYZ(0, 0, RvGeomFuncs.MmToFeet(-500)),
                XYZ.BasisX.Negate(), XYZ.BasisY, XYZ.BasisZ.Negate());


            // The library is fetched once and used in both transactions; keys added in the first
            // are looked up by name in the second.
            DirectShapeLibrary rvDsl = DirectShapeLibrary.GetDirectShapeLibrary(DbDoc);

            // ダイレクトシェープ追加
            using (Transaction ts = new Transaction(DbDoc, "Add direct shape Library"))
            {
                ts.Start();

                // 寝かせにて追加
                Solid solid = null;
                // The same solid variable is reused for each size, and AddDefinition runs only
                // when the call returns 0, so a size that fails leaves its key unregistered for
                // the loop below. The sizes are plain numbers, 200 × 410 × 12 here, placed at the
                // world origin on the world axes.
                if (rvdirshape.CreatePlateRectangle(ref solid, 200, 410, 12, 0, XYZ.Zero, XYZ.BasisX, XYZ.BasisY, XYZ.BasisZ) == 0)    // 床型鋼
                {
                    rvDsl.AddDefinition("SPL1", solid);
                }
                if (rvdirshape.CreatePlateRectangle(ref solid, 80, 410, 12, 0, XYZ.Zero, XYZ.BasisX, XYZ.BasisY, XYZ.BasisZ) == 0)     // 壁型鋼
                {
                    rvDsl.AddDefinition("SPL2", solid);
                }
                if (rvdirshape.CreatePlateRectangle(ref solid, 290, 440, 9, 0, XYZ.Zero, XYZ.BasisX, XYZ.BasisY, XYZ.BasisZ) == 0)     // ウオール型鋼
                {
                    rvDsl.AddDefinition("SPL3", solid);
                }

                ts.Commit();
            }

            // コピー 枚数が多すぎるとメモリーを使い切ってエラー
            using (Transaction ts = new Transaction(DbDoc, "Copy direct shape"))
            {
                ts.Start();

                // As in the direct command, 10,000 cells at 500 mm spacing each get eight
                // instances: SPL1 twice, SPL2 four times and SPL3 twice, 80,000 elements in one
                // transaction.
                for (int i = 0; i < 100; i++)
                {
                    for (int j = 0; j < 100; j++)
                    {
                        // 基本変換
                        Transform tOfs = RvGeomFuncs.GetTransformFromVector(RvGeomFuncs.MmToFeet(new XYZ(500 * i, 500 * j, 0)),
                            XYZ.BasisX, XYZ.BasisY, XYZ.BasisZ);

                        Transform tOrg = tOfs;
                        Transform t1 = tOfs.Multiply(tRevX);
                        Transform t2 = tOfs.Multiply(tRevX2);
                        Transform t3 = tOfs.Multiply(tRevY);
                        Transform t4 = tOfs.Multiply(tRevY2);
                        Transform t5 = tOfs.Multiply(tRevZ);
                        Transform t6 = tOfs.Multiply(tRevZ2);
                        Transform t7 = tOfs.Multiply(tRevXZ);

                        // CreateGeometryInstance returns geometry that refers to the named
                        // definition, placed by the given transform, so each element shares one of
                        // three solids instead of owning a new one.
                        var la1 = DirectShape.CreateGeometryInstance(DbDoc, "SPL1", tOrg);  // 床型鋼
                        rvdirshape.CreateDirectShape(la1, null);
                        var la2 = DirectShape.CreateGeometryInstance(DbDoc, "SPL2", t1);    // 壁型鋼
                        rvdirshape.CreateDirectShape(la2, null);
                        var la3 = DirectShape.CreateGeometryInstance(DbDoc, "SPL2", t2);    // 壁型鋼
                        rvdirshape.CreateDirectShape(la3, null);
                        var la4 = DirectShape.CreateGeometryInstance(DbDoc, "SPL3", t3);    // ウオール
                        rvdirshape.CreateDirectShape(la4, null);
                        var la5 = DirectShape.CreateGeometryInstance(DbDoc, "SPL3", t4);    // ウオール
                        rvdirshape.CreateDirectShape(la5, null);
                        var la6 = DirectShape.CreateGeometryInstance(DbDoc, "SPL2", t5);    // 壁型鋼
                        rvdirshape.CreateDirectShape(la6, null);
                        var la7 = DirectShape.CreateGeometryInstance(DbDoc, "SPL2", t6);    // 壁型鋼
                        rvdirshape.CreateDirectShape(la7, null);
                        var la8 = DirectShape.CreateGeometryInstance(DbDoc, "SPL1", t7);    // 床型鋼
                        rvdirshape.CreateDirectShape(la8, null);
                    }
                }
                ts.Commit();
            }

            // ダイレクトシェープライブラリ リセット
            rvDsl.Reset();

            // Reset, just above, clears the library's definitions once all instances exist;
            // Refresh then reloads the process figures so that WorkingSet64 is current.
            ps.Refresh();

            // 実行時間表示
            RvMessageBox.Info(string.Format("[ダイレクトシェープライブラリー作成] 処理終了 ･･･ ({0}ﾐﾘ秒 {1}KB)", sw.ElapsedMilliseconds, (ps.WorkingSet64 - memoryStart) / 1024));

            sw.Stop();
            return Autodesk.Revit.UI.Result.Succeeded;
        }
    }
}
