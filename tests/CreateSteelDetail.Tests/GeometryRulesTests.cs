using System;
using System.Collections.Generic;
using System.IO;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using RvGeom;
using Xunit;

namespace CreateSteelDetail.Tests
{
    /// <summary>
    /// The geometry rules of RvGeomFuncs that the import, export and detail jobs rest on.
    /// </summary>
    public class GeometryRulesTests : IDisposable
    {
        private readonly string m_dir = Path.Combine(Path.GetTempPath(), "geom-" + Guid.NewGuid().ToString("N"));

        public GeometryRulesTests()
        {
            Directory.CreateDirectory(m_dir);
        }

        public void Dispose()
        {
            Directory.Delete(m_dir, true);
        }

        [Fact]
        public void LinesCirclesAndCaps_KeepTheirSizeAndPlace()
        {
            // a 0.5 ft line given in feet is long enough for Revit and is not stretched
            Assert.Equal(0.5, RvGeomFuncs.CreateBoundLine(XYZ.Zero, new XYZ(0.5, 0, 0)).Length, 9);

            // a circle inside the other crosses it nowhere
            XYZ p1 = null, p2 = null;
            Assert.Equal(0, RvGeomFuncs.GetCircleIntersection(ref p1, ref p2, XYZ.Zero, 3.0, new XYZ(0, 0.5, 0), 1.0, RvGeomFuncs.AlwPnt));

            // a cap about a centre off the origin (mm) stands at that centre
            Solid cap = RvGeomFuncs.CreateSphereCapSolid(new XYZ(1000, 0, 0), XYZ.BasisX, XYZ.BasisY, 100.0, 12.0, 1);
            Assert.Equal(RvGeomFuncs.MmToFeet(1000), cap.ComputeCentroid().X, 6);
        }

        [Fact]
        public void GetFaceNearest_FindsTheFaceInTheInstanceGeometryOfAMemberOffTheOrigin()
        {
            Document doc = TestHost.Session.OpenDocument("Geom");
            FamilyInstance column;
            using (Transaction tr = new Transaction(doc, "column"))
            {
                tr.Start();
                Level l0 = Level.Create(doc, 0.0);
                FamilySymbol symbol = TestHost.Symbol(doc, m_dir, "S柱_角形鋼管", "S", BuiltInCategory.OST_StructuralColumns);
                XYZ a = RvGeomFuncs.MmToFeet(new XYZ(-150, -150, 0)), b = RvGeomFuncs.MmToFeet(new XYZ(150, 150, 3500));
                symbol.SetGeometry(new List<GeometryObject> { TestHost.Prism(new[] { a, new XYZ(b.X, a.Y, 0), new XYZ(b.X, b.Y, 0), new XYZ(a.X, b.Y, 0) }, XYZ.BasisZ, b.Z) });
                column = doc.Create.NewFamilyInstance(RvGeomFuncs.MmToFeet(new XYZ(6000, 0, 0)), symbol, l0, StructuralType.Column);
                tr.Commit();
            }

            // the column's top at x=6000 mm, searched in its instance geometry (model coordinates)
            Face top = RvGeomFuncs.GetFaceNearest(column, RvGeomFuncs.MmToFeet(new XYZ(6000, 0, 3500)), XYZ.BasisZ, RvGeomFuncs.AlwPnt, true, false);
            Assert.NotNull(top);
            Assert.Equal(RvGeomFuncs.MmToFeet(3500), ((PlanarFace)top).Origin.Z, 6);
        }
    }
}
