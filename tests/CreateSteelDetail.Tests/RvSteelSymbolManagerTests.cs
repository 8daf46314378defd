using System;
using System.Collections.Generic;
using System.IO;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using RvCommon;
using RvGeom;
using RvSteel;
using Xunit;

namespace CreateSteelDetail.Tests
{
    /// <summary>
    /// RvSteelSymbolManager: a family found in the family folder is loaded on first use, edited
    /// (parameters added) and given the types the import asks for, with their sizes.
    /// </summary>
    public class RvSteelSymbolManagerTests : IDisposable
    {
        private const string Family = "H形鋼梁";
        private readonly string m_folder = Path.Combine(Path.GetTempPath(), "families-" + Guid.NewGuid().ToString("N"));

        public RvSteelSymbolManagerTests()
        {
            Directory.CreateDirectory(Path.Combine(m_folder, "梁"));
            File.WriteAllBytes(Path.Combine(m_folder, "梁", Family + ".rfa"), new byte[0]);
        }

        public void Dispose()
        {
            Directory.Delete(m_folder, true);
        }

        [Fact]
        public void GetFamilySymbol_LoadsTheFamilyAndAddsTheAskedType()
        {
            Document doc = new Document("symbols");
            var manager = new RvSteelSymbolManager(doc, null);
            Assert.Equal(0, manager.CheckExistFamily(m_folder, new List<string> { Family, "無い" }));

            // First use loads the family file; its one type is named after the file.
            FamilySymbol loaded = manager.GetFamilySymbol(Family, Family);
            Assert.NotNull(loaded);

            // A type parameter H (a length) and an instance parameter are added to the family.
            var addParams = new List<RvCommonFuncs.ParamInfo>
            {
                new RvCommonFuncs.ParamInfo("H", "Length", "PG_GEOMETRY", false, "500", false, null, true),
                new RvCommonFuncs.ParamInfo("部材用途", "Text", "PG_IDENTITY_DATA", true, "", false, null, true),
            };
            Assert.Equal(0, manager.ParameterChangeAdd(null, Family, null, addParams, null));
            Assert.Equal(500.0, RvGeomFuncs.FeetToMm(loaded.LookupParameter("H").AsDouble()), 6);

            // A type with H = 600 does not exist yet: it is added to the family.
            var sizes = new Dictionary<string, string> { { "H", "600" } };
            FamilySymbol h600 = manager.GetFamilySymbol(Family, "H-600", sizes);
            Assert.NotNull(h600);
            Assert.Equal("H-600", h600.Name);
            Assert.Equal(600.0, RvGeomFuncs.FeetToMm(h600.LookupParameter("H").AsDouble()), 6);
            Assert.Equal(h600.Id, manager.GetFamilySymbol(Family, "H-600", sizes).Id);

            // An instance placed afterwards is given the family's instance parameter when the family is reloaded.
            FamilyInstance beam;
            using (Transaction tr = new Transaction(doc, "place"))
            {
                tr.Start();
                h600.Activate();
                beam = doc.Create.NewFamilyInstance(Line.CreateBound(XYZ.Zero, new XYZ(20, 0, 0)), h600, Level.Create(doc, 0.0), StructuralType.Beam);
                tr.Commit();
            }
            Assert.Equal(0, manager.ParameterChangeAdd(null, Family, null, null, new Dictionary<string, string> { { "H", "700" } }));
            Assert.NotNull(beam.LookupParameter("部材用途"));
            Assert.Equal(700.0, RvGeomFuncs.FeetToMm(h600.LookupParameter("H").AsDouble()), 6);

            // A family that is neither loaded nor in the folder gives no type.
            Assert.Null(manager.GetFamilySymbol("無い", "x"));
        }
    }
}
