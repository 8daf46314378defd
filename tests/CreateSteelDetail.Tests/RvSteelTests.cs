using System;
using System.IO;
using Autodesk.Revit.DB;
using CalStbCLI;
using RvGeom;
using RvSteel;
using Xunit;

namespace CreateSteelDetail.Tests
{
    /// <summary>
    /// RvSteel's wrappers of a placed steel member: a girder placed in millimetres, read back
    /// through its driving curve, its (renamed) built-in parameters and its end conditions.
    /// </summary>
    public class RvSteelTests : IDisposable
    {
        private readonly string m_family = Path.Combine(Path.GetTempPath(), "H-girder-" + Guid.NewGuid().ToString("N") + ".rfa");

        public RvSteelTests()
        {
            File.WriteAllBytes(m_family, new byte[0]);
        }

        public void Dispose()
        {
            File.Delete(m_family);
        }

        [Fact]
        public void Girder_PlacedInMillimetres_ReadsBackItsCurveAndParameters()
        {
            Document doc = new Document("RvSteel");
            using (Transaction tr = new Transaction(doc, "girder"))
            {
                tr.Start();
                // The girder's level is the floor it stands on: its end offsets are reset to 0.
                Level level = Level.Create(doc, RvGeomFuncs.MmToFeet(3500.0));
                Assert.True(doc.LoadFamilySymbol(m_family, "H-600x200", out FamilySymbol symbol));

                var girder = new RvSteelGirder();
                Assert.True(girder.CreateInstance(doc, symbol, level, new XYZ(0, 0, 3500), new XYZ(6000, 0, 3500)));

                Curve curve = girder.GetSweptProfileDrivingCurve(girder.FamilyInstance);
                Assert.True(RvGeomFuncs.FeetToMm(curve.GetEndPoint(1)).IsAlmostEqualTo(new XYZ(6000, 0, 3500)));

                // The old parameter names of RvParamId reach the current parameters.
                Assert.True(girder.SetParamStartExtension(RvGeomFuncs.MmToFeet(150.0)));
                Assert.Equal(150.0, RvGeomFuncs.FeetToMm(girder.GetParamStartExtension()), 6);
                Assert.Equal(150.0, RvGeomFuncs.FeetToMm(
                    girder.FamilyInstance.get_Parameter(BuiltInParameter.START_EXTENSION).AsDouble()), 6);

                Assert.Equal(girder.FamilyInstance.StructuralUsage, girder.GetParamInstanceStructUsage());
                Assert.Null(girder.GetPointPlacementReference(0));
                Assert.Equal(0, girder.ExportStb(new CCalStbManagerCLI()));
                tr.RollBack();
            }
        }
    }
}
