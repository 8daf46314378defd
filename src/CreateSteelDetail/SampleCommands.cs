/*
 * Provides several Revit external commands for measuring, creating and pruning elements.
 * GetSolidMinMax asks the user to pick a family instance. It brings every tessellated solid-edge
 * point into the instance's own coordinate frame and reports the axis-aligned minimum and maximum
 * in millimetres. SketchPlaneTest creates an XY sketch plane and writes extension storage for it,
 * and SketchPlaneSearch deletes every sketch plane whose stored host id is null or equal to its
 * own id. CreateDirectShapeType defines four DirectShape types with matching library definitions,
 * then places a 5 by 5 grid of eight-piece assemblies plus one lone cap, and reports the time and
 * memory used.
 */
namespace CreateSteelDetail
{
    using Autodesk.Revit.Attributes;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.UI;
    using Autodesk.Revit.UI.Selection;
    using RvCommon;
    using RvGeom;

    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;

    /// <summary>
    /// Interactive command that shows the bounding extents of one picked family instance, measured
    /// in that instance's local frame.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    internal class GetSolidMinMax : IExternalCommand
    { // GetSolidMinMax

        /// <summary>
        /// Refreshed from the active document on every Execute call, so these fields hold no state
        /// between runs.
        /// </summary>
        private Autodesk.Revit.ApplicationServices.Application m_App;
        private Document m_Doc;

        /// <summary>
        /// implements the 'Execute' method. 
        /// The execution result of this command is determined based on the processing result.
        /// </summary>
        /// <param name="cmdData">The parameter is inputed by Revit. It stands for encapsulation of Revit application.</param>
        /// <param name="msg">Display message when the result of this command is any state without 'succeeded'.</param>
        /// <param name="elems">Elements to be displayed when the result of this command is any state without 'succeeded'.</param>
        /// <returns> The result of this command execution.</returns>
        public Result Execute(ExternalCommandData cmdData, ref string msg, ElementSet elems)
        { //  Execute

            // get application and document objects, etc.
            UIApplication app = cmdData.Application;
            UIDocument uidoc = app.ActiveUIDocument;
            m_App = app.Application;
            m_Doc = uidoc.Document;

            // PickObject throws OperationCanceledException when the user presses Esc, and that
            // exception is turned into a Cancelled result instead of a failure.
            Reference hRef;
            try
            {
                // perform Element type reference selection, and get it
                hRef = uidoc.Selection.PickObject(ObjectType.Element, "ファミリ 要素を選択して下さい。");
            }

            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            { // Autodesk.Revit.Exceptions.OperationCanceledException
                // cancel processing to press [ESC]
                return Result.Cancelled;
            } // Autodesk.Revit.Exceptions.OperationCanceledException
            // Elements that are not family instances, such as walls, give null from the cast and
            // end the command as Failed.
            FamilyInstance familyInst = m_Doc.GetElement(hRef) as FamilyInstance;
            if (familyInst == null)
            {
                RvMessageBox.Error("ファミリ取得失敗", null);
                return Result.Failed;
            }
            // Fine detail includes the most geometry. Non-visible objects are included too, so
            // hidden solids also widen the reported extents.
            Options opt = new Options();
            opt.DetailLevel = ViewDetailLevel.Fine;
            opt.IncludeNonVisibleObjects = true;

            // Filled with one plane per qualifying face, found by testing each face normal against
            // sideAxis.
            List<Plane> sidePlanes = new List<Plane>();
            XYZ sideAxis = XYZ.BasisX;
            // The inverse of the instance transform maps model-space points back into the family's
            // own coordinates.
            Transform trans = familyInst.GetTransform().Inverse;

            GeometryElement geomElement = familyInst.get_Geometry(opt);
            // Row 0 holds the running minimum X, Y, Z and row 1 the running maximum. The seeds are
            // the opposite extremes, so the first point replaces all six. If no solid yields a
            // point, these seed values are what get reported.
            double[,] dMinMax = { { double.MaxValue, double.MaxValue, double.MaxValue }, { double.MinValue, double.MinValue, double.MinValue } };
            foreach (var geomObj in geomElement)
            {
                // Top-level solids arrive in model coordinates, so they get the inverse transform.
                if (geomObj is Solid)
                {
                    UpdateSolidMinMax((Solid)geomObj, dMinMax, sidePlanes, sideAxis, trans);
                }
                else if (geomObj is GeometryInstance)
                {
                    foreach (var childGeomObj in (geomObj as GeometryInstance).SymbolGeometry)
                    {
                        if (childGeomObj is Solid)
                        {
                            // SymbolGeometry is already in the symbol's own coordinates, so no
                            // transform is passed. Only one level of nested instances is searched.
                            UpdateSolidMinMax((Solid)childGeomObj, dMinMax, sidePlanes, sideAxis, null);
                        }
                    }
                }
            }
            // Revit stores lengths in feet, and each value is converted to millimetres for
            // display. For example, 2.0 ft becomes 609.6 mm.
            string message = String.Format("min[{0},{1},{2}] max[{3},{4},{5}]",
                    UnitUtils.Convert(dMinMax[0, 0], UnitTypeId.Feet, UnitTypeId.Millimeters),
                    UnitUtils.Convert(dMinMax[0, 1], UnitTypeId.Feet, UnitTypeId.Millimeters),
                    UnitUtils.Convert(dMinMax[0, 2], UnitTypeId.Feet, UnitTypeId.Millimeters),
                    UnitUtils.Convert(dMinMax[1, 0], UnitTypeId.Feet, UnitTypeId.Millimeters),
                    UnitUtils.Convert(dMinMax[1, 1], UnitTypeId.Feet, UnitTypeId.Millimeters),
                    UnitUtils.Convert(dMinMax[1, 2], UnitTypeId.Feet, UnitTypeId.Millimeters));
            RvMessageBox.Info(message, null);

            // processing end

            return Result.Succeeded;

        } //  Execute

        /// <summary>
        /// Update MinMax by Solid
        /// </summary>
        private static void UpdateSolidMinMax(Solid solid, double[,] dMinMax, List<Plane> sidePlanes, XYZ sideAxis, Transform transform)
        { // UpdateSolidMinMax
            // Transfrom:Inversed

            if (solid.Faces.Size == 0 || solid.Edges.Size == 0)
            {
                // Solids with no faces or no edges contribute nothing and are skipped.
                return;
            }
            // baseLine
            Line baseLine = Line.CreateUnbound(XYZ.Zero, sideAxis);

            // Process Solid
            int fCount = 0;
            foreach (Face f in solid.Faces)
            { // f
                // The normal is taken at parameter (0,0). For a planar face it is the same
                // everywhere. OfVector rotates it into the local frame without applying the
                // translation.
                XYZ fNormal = f.ComputeNormal(UV.Zero);
                if (transform != null)
                {
                    fNormal = transform.OfVector(fNormal);
                }
                // process EdgeLoops
                int elCount = 0;
                foreach (EdgeArray loop in f.EdgeLoops)
                { // loop
                    int eCount = 0;
                    foreach (Edge edge in loop)
                    { // edge
                        // tessellate
                        int pCount = 0;
                        // Extents come from points along the tessellated edges. Each point is
                        // mapped into the local frame first when a transform is given.
                        foreach (XYZ p in edge.Tessellate() as List<XYZ>)
                        { // p
                            XYZ pt = p;
                            if (transform != null)
                            {
                                pt = transform.OfPoint(p);
                            }
                            // calc min.Max
                            if (pt.X < dMinMax[0, 0]) dMinMax[0, 0] = pt.X;
                            if (pt.Y < dMinMax[0, 1]) dMinMax[0, 1] = pt.Y;
                            if (pt.Z < dMinMax[0, 2]) dMinMax[0, 2] = pt.Z;
                            if (pt.X > dMinMax[1, 0]) dMinMax[1, 0] = pt.X;
                            if (pt.Y > dMinMax[1, 1]) dMinMax[1, 1] = pt.Y;
                            if (pt.Z > dMinMax[1, 2]) dMinMax[1, 2] = pt.Z;
                            // Only the first point of the first edge of the first loop of each
                            // face is considered, and the loop counters enforce that. A plane is
                            // added when the normal's dot product with the X axis differs from
                            // zero within the AlwVec tolerance. For example, a normal of (1,0,0)
                            // gives 1 and adds a plane, while (0,0,1) gives 0 and is skipped.
                            if (sidePlanes != null && elCount == 0 && eCount == 0 && pCount == 0 && RvGeomFuncs.CompareDouble(baseLine.Direction.DotProduct(fNormal), 0.0, RvGeomFuncs.AlwVec) != 0)
                            {
                                Plane plane = Plane.CreateByNormalAndOrigin(fNormal, pt);
                                sidePlanes.Add(plane);
                            }
                            pCount++;
                        } // p
                        eCount++;
                    } // edge
                    elCount++;
                } // loop
                fCount++;
            } // f
        } // UpdateSolidMinMax

        /// <summary>
        /// get a 3D view of the document
        /// </summary>
        /// <param name="doc"> The document </param>
        /// <returns> 3D View or NULL </returns>
        public View3D Get3DView(Document doc)
        { // Get3DView
            // Returns the 3D view named "{3D}" when one exists. Otherwise it returns the first
            // non-template 3D view found, or null if there are none.
            View3D default3DView = null;

            FilteredElementCollector collector = new FilteredElementCollector(doc).OfClass(typeof(View3D));
            foreach (View3D view in collector)
            { // view
                if (view.IsTemplate)
                {
                    // this is a special view used by project templates, ignore it
                }
                else
                {
                    // Stopping at "{3D}" makes it win over any earlier candidate. The null check
                    // below keeps only the first fallback view.
                    if (view.Name == "{3D}")
                    {
                        default3DView = view;
                        break; // preferably {3D} view
                    }
                    if (default3DView == null)
                    {
                        default3DView = view;
                    }
                }
            } // view
            return default3DView;
        } // Get3DView
    } // GetSolidMinMax

    /// <summary>
    /// Creates a single sketch plane and attaches extension-storage data to it inside one manual
    /// transaction.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    internal class SketchPlaneTest : IExternalCommand
    { // SketchPlaneTest

        private Autodesk.Revit.ApplicationServices.Application m_App;
        private Document m_Doc;

        public Result Execute(ExternalCommandData cmdData, ref string msg, ElementSet elems)
        { // Execute

            // get application and document objects, etc.
            UIApplication app = cmdData.Application;
            UIDocument uidoc = app.ActiveUIDocument;
            m_App = app.Application;
            m_Doc = uidoc.Document;

            // A normal along Z through the origin gives the global XY plane.
            XYZ bo = XYZ.BasisZ;
            XYZ o = XYZ.Zero;
            SketchPlane sketchPlane = null;

            // トランザクション開始
            using (Transaction t = new Transaction(m_Doc, "SketchPlaneTest"))
            {
                t.Start();
                try
                {
                    Plane plane = Plane.CreateByNormalAndOrigin(bo, o);
                    if (plane == null)
                    {
                        return Result.Failed;
                    }
                    sketchPlane = SketchPlane.Create(m_Doc, plane);

                    // The new plane's id is passed in both positions. SketchPlaneSearch deletes
                    // any plane whose stored host id equals its own id.
                    SteelExtensionStorage.Instance.SetElementExtStorage01(m_Doc, sketchPlane.Id, sketchPlane.Id);

                    t.Commit();
                }
                catch (Exception)
                { // exception
                    // Any exception undoes the creation, yet the command still reports Succeeded.
                    t.RollBack();
                } // exception
            }

            // successful completion 

            // processing end

            return Result.Succeeded;

        } // Execute

    } // SketchPlaneTest

    /// <summary>
    /// Deletes sketch planes that have no stored host, or whose stored host id points back at the
    /// plane itself.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    internal class SketchPlaneSearch : IExternalCommand
    { // SketchPlaneSearch

        private Autodesk.Revit.ApplicationServices.Application m_App;
        private Document m_Doc;

        public Result Execute(ExternalCommandData cmdData, ref string msg, ElementSet elems)
        { // Execute

            // get application and document objects, etc.
            UIApplication app = cmdData.Application;
            UIDocument uidoc = app.ActiveUIDocument;
            m_App = app.Application;
            m_Doc = uidoc.Document;

            XYZ bo = XYZ.BasisZ;
            XYZ o = XYZ.Zero;

            IList<Element> sketchPlaneList;
            // The elements are gathered into a list before the transaction starts, so deleting
            // inside the loop does not disturb the collector that is being iterated.
            sketchPlaneList = (new FilteredElementCollector(m_Doc)).OfClass(typeof(SketchPlane)).ToElements();
            if (sketchPlaneList == null || sketchPlaneList.Count <= 0)
            { // エリア無、又は 0件
                // An empty document returns Succeeded without opening a transaction.
                return Result.Succeeded;
            } // エリア無、又は 0件

            // トランザクション開始
            using (Transaction t = new Transaction(m_Doc, "SketchPlaneSearch"))
            {
                t.Start();
                try
                {
                    foreach (Element element in sketchPlaneList)
                    { // SketchPlane
                        SketchPlane sketchPlane = element as SketchPlane;
                        if (sketchPlane != null)
                        {
                            ElementId eidHost = SteelExtensionStorage.Instance.GetElementExtStorageHostId(m_Doc, sketchPlane.Id);
                            // A null host id or a self-reference both count as having no host.
                            if (eidHost == null || eidHost == sketchPlane.Id)
                            {	//	参照する外装がない。
                                // 参照する外装がないスケッチを削除する
                                m_Doc.Delete(sketchPlane.Id);
                            }
                        }
                    } // SketchPlane

                    t.Commit();
                }
                catch (Exception)
                { // exception
                    // One failure rolls back every deletion made in this run, yet the command
                    // still reports Succeeded.
                    t.RollBack();
                } // exception
            }

            // successful completion 

            // processing end

            return Result.Succeeded;

        } // Execute

    } // SketchPlaneSearch

    /// <summary>
    /// Only binds the application and document, then returns Succeeded.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    internal class UnitTypeTest : IExternalCommand
    {
        private Autodesk.Revit.ApplicationServices.Application m_App;
        private Document m_Doc;

        public Result Execute(ExternalCommandData cmdData, ref string msg, ElementSet elems)
        { // Execute
            UIApplication app = cmdData.Application;
            UIDocument uidoc = app.ActiveUIDocument;
            m_App = app.Application;
            m_Doc = uidoc.Document;

            return Result.Succeeded;
        } // Execute
    } // UnitTypeTest

    /// <summary>
    /// Builds reusable DirectShape types in one transaction, then creates many transformed
    /// instances of them in a second transaction.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    internal class CreateDirectShapeType : SteelCommandBase
    { // CreateDirectShapeType

        /// <summary>
        /// Carry out the contents of the process.
        /// </summary>
        /// <param name="commandData">Input from Revit</param>
        /// <param name="message">Display messages</param>
        /// <param name="elements">If set, the Revit display element</param>
        /// <returns>result</returns>
        public override Result ExecuteMain(ExternalCommandData commandData, ref string message, ElementSet elements)
        { // ExecuteMain

            // The stopwatch and the starting working-set size are used for the timing and memory
            // figures shown at the end.
            Stopwatch sw = new Stopwatch();
            sw.Start();
            System.Diagnostics.Process ps = System.Diagnostics.Process.GetCurrentProcess();
            Int64 startMem = ps.WorkingSet64;
            Options geomObjOption = new Options();
            geomObjOption.ComputeReferences = true;

            RvDirectShape rvDirectShape = new RvDirectShape(DbDoc, null);

            // Local placements inside one grid cell. Each is built from an offset passed through
            // MmToFeet and three basis vectors. SPL1 pieces sit at x of plus or minus 60 and z of
            // -13, flipped by negated X and Z. SPL2 pieces sit at x of plus or minus 6 and z of
            // -250, with their X axis turned onto Y. SPL3 pieces sit at x of plus or minus 60 and
            // z of -487, unrotated. The cap sits at z of -500, flipped.
            Transform transSPL1a = RvGeomFuncs.GetTransformFromVector(new XYZ(RvGeomFuncs.MmToFeet(60.0), 0.0, RvGeomFuncs.MmToFeet(-13.0)), XYZ.BasisX.Negate(), XYZ.BasisY, XYZ.BasisZ.Negate());
            Transform transSPL1b = RvGeomFuncs.GetTransformFromVector(new XYZ(RvGeomFuncs.MmToFeet(-60.0), 0.0, RvGeomFuncs.MmToFeet(-13.0)), XYZ.BasisX.Negate(), XYZ.BasisY, XYZ.BasisZ.Negate());
            Transform transSPL2a = RvGeomFuncs.GetTransformFromVector(new XYZ(RvGeomFuncs.MmToFeet(-6.0), 0.0, RvGeomFuncs.MmToFeet(-250.0)), XYZ.BasisY.Negate(), XYZ.BasisZ, XYZ.BasisX.Negate());
            Transform transSPL2b = RvGeomFuncs.GetTransformFromVector(new XYZ(RvGeomFuncs.MmToFeet(6.0), 0.0, RvGeomFuncs.MmToFeet(-250.0)), XYZ.BasisY, XYZ.BasisZ, XYZ.BasisX);
            Transform transSPL3a = RvGeomFuncs.GetTransformFromVector(new XYZ(RvGeomFuncs.MmToFeet(-60.0), 0.0, RvGeomFuncs.MmToFeet(-487.0)), XYZ.BasisX, XYZ.BasisY, XYZ.BasisZ);
            Transform transSPL3b = RvGeomFuncs.GetTransformFromVector(new XYZ(RvGeomFuncs.MmToFeet(60.0), 0.0, RvGeomFuncs.MmToFeet(-487.0)), XYZ.BasisX, XYZ.BasisY, XYZ.BasisZ);
            Transform transCAP = RvGeomFuncs.GetTransformFromVector(new XYZ(0.0, 0.0, RvGeomFuncs.MmToFeet(-500.0)), XYZ.BasisX.Negate(), XYZ.BasisY, XYZ.BasisZ.Negate());
            // The same Structural Framing category is used for every type and every instance.
            ElementId catElementIdGeneric = new ElementId(BuiltInCategory.OST_StructuralFraming);

            // Instances created with CreateElementInstance look up their geometry in this library
            // by definition id.
            DirectShapeLibrary directShapeLibrary = DirectShapeLibrary.GetDirectShapeLibrary(DbDoc);
            ElementId dstRUR, dstRUB, dstPNL, dstCAP;
            using (Transaction tran = new Transaction(DbDoc, "Create Direct Shape Type"))
            {
                tran.Start();
                // The types are created first and get their shapes only if geometry creation
                // succeeds below.
                DirectShapeType dstPLTR = DirectShapeType.Create(DbDoc, "DST_SPL1", catElementIdGeneric);
                DirectShapeType dstPLTS = DirectShapeType.Create(DbDoc, "DST_SPL2", catElementIdGeneric);
                DirectShapeType dstPLTT = DirectShapeType.Create(DbDoc, "DST_SPL3", catElementIdGeneric);
                DirectShapeType dstTypeCAP = DirectShapeType.Create(DbDoc, "DST_CAP", catElementIdGeneric);

                Solid SPL1 = null;
                // A return value of 0 from CreatePlateRectangle counts as success. Only then is
                // the solid assigned to its type and registered.
                if (rvDirectShape.CreatePlateRectangle(ref SPL1, 200.0, 410.0, 12.0, 0, XYZ.Zero, XYZ.BasisX, XYZ.BasisY, XYZ.BasisZ) == 0)
                {
                    IList<GeometryObject> geometryObjects = new List<GeometryObject>();
                    geometryObjects.Add(SPL1);
                    dstPLTR.SetShape(geometryObjects);
                    // The key "SPL1" must match the definition id passed to CreateElementInstance
                    // later. SPL2, SPL3 and CAP follow the same rule.
                    directShapeLibrary.AddDefinition("SPL1", SPL1);
                }

                Solid SPL2 = null;
                if (rvDirectShape.CreatePlateRectangle(ref SPL2, 80.0, 410.0, 12.0, 0, XYZ.Zero, XYZ.BasisX, XYZ.BasisY, XYZ.BasisZ) == 0)
                {
                    IList<GeometryObject> geometryObjects = new List<GeometryObject>();
                    geometryObjects.Add(SPL2);
                    dstPLTS.SetShape(geometryObjects);
                    directShapeLibrary.AddDefinition("SPL2", SPL2);
                }

                Solid SPL3 = null;
                if (rvDirectShape.CreatePlateRectangle(ref SPL3, 290.0, 440.0, 9.0, 0, XYZ.Zero, XYZ.BasisX, XYZ.BasisY, XYZ.BasisZ) == 0)
                {
                    IList<GeometryObject> geometryObjects = new List<GeometryObject>();
                    geometryObjects.Add(SPL3);
                    dstPLTT.SetShape(geometryObjects);
                    directShapeLibrary.AddDefinition("SPL3", SPL3);
                }

                // A null result leaves the cap type without a shape and without a library
                // definition.
                Solid CAP = RvGeomFuncs.CreateSphereCapSolid(XYZ.Zero, XYZ.BasisX, XYZ.BasisY, 100.0, 12.0, 1);
                if (CAP != null)
                {
                    IList<GeometryObject> geometryObjects = new List<GeometryObject>();
                    geometryObjects.Add(CAP);
                    dstTypeCAP.SetShape(geometryObjects);
                    directShapeLibrary.AddDefinition("CAP", CAP);
                }
                tran.Commit();

                // The ids are kept after commit so that the second transaction can create
                // instances of these types.
                dstRUR = dstPLTR.Id;
                dstRUB = dstPLTS.Id;
                dstPNL = dstPLTT.Id;
                dstCAP = dstTypeCAP.Id;
            }

            Transaction transDstShape = new Transaction(DbDoc, "Copy direct shape");
            transDstShape.Start();
            // Lays out 25 cells with eight instances each, giving 200 DirectShapes before the
            // extra cap.
            for (int i = 0; i < 5; i++)
            { // i
                for (int j = 0; j < 5; j++)
                { // j
                    // Cell origins are 500 mm apart. For example, i = 2 and j = 3 gives a cell
                    // origin of (1000, 1500, 0) mm.
                    Transform transMain = RvGeomFuncs.GetTransformFromVector(RvGeomFuncs.MmToFeet(new XYZ(500.0 * i, 500.0 * j, 0.0)), XYZ.BasisX, XYZ.BasisY, XYZ.BasisZ);
                    Transform trsSPL1a = transMain;
                    // transMain.Multiply(local) applies the local placement first and then the
                    // cell offset, so each piece keeps its position relative to the cell.
                    Transform trsSPL1b = transMain.Multiply(transSPL1a);
                    Transform trsSPL1c = transMain.Multiply(transSPL1b);
                    Transform trsSPL1d = transMain.Multiply(transSPL2a);
                    Transform trsSPL1e = transMain.Multiply(transSPL2b);
                    Transform trsSPL1f = transMain.Multiply(transSPL3a);
                    Transform trsSPL1g = transMain.Multiply(transSPL3b);
                    Transform trsSPL1h = transMain.Multiply(transCAP);
                    // The first SPL1 uses the bare cell transform, so it sits unrotated at the
                    // cell origin. The other two SPL1 pieces use the plus and minus 60 placements.
                    DirectShape dsSPL1a = DirectShape.CreateElementInstance(DbDoc, dstRUR, catElementIdGeneric, "SPL1", trsSPL1a);
                    dsSPL1a.SetTypeId(dstRUR);
                    DirectShape dsSPL1b = DirectShape.CreateElementInstance(DbDoc, dstRUR, catElementIdGeneric, "SPL1", trsSPL1b);
                    DirectShape dsSPL1c = DirectShape.CreateElementInstance(DbDoc, dstRUR, catElementIdGeneric, "SPL1", trsSPL1c);
                    DirectShape dsSPL1d = DirectShape.CreateElementInstance(DbDoc, dstRUB, catElementIdGeneric, "SPL2", trsSPL1d);
                    DirectShape dsSPL1e = DirectShape.CreateElementInstance(DbDoc, dstRUB, catElementIdGeneric, "SPL2", trsSPL1e);
                    DirectShape dsSPL1f = DirectShape.CreateElementInstance(DbDoc, dstPNL, catElementIdGeneric, "SPL3", trsSPL1f);
                    DirectShape dsSPL1g = DirectShape.CreateElementInstance(DbDoc, dstPNL, catElementIdGeneric, "SPL3", trsSPL1g);
                    DirectShape dsSPL1h = DirectShape.CreateElementInstance(DbDoc, dstCAP, catElementIdGeneric, "CAP", trsSPL1h);
                } // j
            } // i
            // One extra cap is placed at x = -500 mm, outside the grid.
            Transform transCap = RvGeomFuncs.GetTransformFromVector(RvGeomFuncs.MmToFeet(new XYZ(-500.0, 0.0, 0.0)), XYZ.BasisX, XYZ.BasisY, XYZ.BasisZ);
            DirectShape dsCap = DirectShape.CreateElementInstance(DbDoc, dstCAP, catElementIdGeneric, "CAP", transCap);
            transDstShape.Commit();

            // Process properties are cached when first read, so Refresh is needed for WorkingSet64
            // to show the current value.
            ps.Refresh();

            // Memory growth is reported in KB from a byte difference. For example, 3,145,728 bytes
            // gives 3072 KB. The figure is negative if the working set shrank.
            RvMessageBox.Info(String.Format("[ダイレクトシェープタイプ作成] 処理終了 ･･･ ({0}ﾐﾘ秒 {1}KB)", sw.ElapsedMilliseconds, (ps.WorkingSet64 - startMem) / 1024), null);
            sw.Stop();

            return Result.Succeeded;

        } // ExecuteMain

    } // CreateDirectShapeType
}
