using System;
using System.Collections.Generic;
using System.IO;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Xunit;

namespace CreateSteelDetail.Tests
{
    /// <summary>
    /// The family mapping (SteelDefine) as the mapping check asks it: by family name and category,
    /// and the steel kind only when the type has the parameters the mapping reads.
    /// </summary>
    public class MappingTests : IDisposable
    {
        private readonly string m_dir = Path.Combine(Path.GetTempPath(), "map-" + Guid.NewGuid().ToString("N"));

        public MappingTests()
        {
            Directory.CreateDirectory(m_dir);
        }

        public void Dispose()
        {
            TestHost.Session.Application.SharedParametersFilename = string.Empty;
            Directory.Delete(m_dir, true);
        }

        /// <summary>Places a member of the family named by the file; the column's type gets the parameters named.</summary>
        private FamilyInstance Place(Document doc, string family, StructuralType kind)
        {
            string file = Path.Combine(m_dir, family + ".rfa");
            File.WriteAllBytes(file, new byte[0]);
            FamilySymbol symbol;
            Assert.True(doc.LoadFamilySymbol(file, "H-400x200", out symbol));
            symbol.Activate();
            Level level = Level.Create(doc, 0.0);
            if (kind == StructuralType.Column)
            {
                symbol.Family.FamilyCategory = Category.GetCategory(doc, BuiltInCategory.OST_StructuralColumns);
                return doc.Create.NewFamilyInstance(XYZ.Zero, symbol, level, kind);
            }
            symbol.Family.FamilyCategory = Category.GetCategory(doc, BuiltInCategory.OST_StructuralFraming);
            return doc.Create.NewFamilyInstance(Line.CreateBound(XYZ.Zero, new XYZ(20, 0, 0)), symbol, level, kind);
        }

        [Fact]
        public void Rug2022Column_IsKnownByNameAndParameters_BeamWithoutThemOnlyByName()
        {
            Document doc = new Document("Mapping");
            string sharedFile = Path.Combine(m_dir, "shared.txt");
            File.WriteAllText(sharedFile, string.Empty);
            TestHost.Session.Application.SharedParametersFilename = sharedFile;
            Autodesk.Revit.DB.DefinitionGroup group = TestHost.Session.Application.OpenSharedParameterFile().Groups.Create("S");
            CategorySet columns = new CategorySet();
            columns.Insert(Category.GetCategory(doc, BuiltInCategory.OST_StructuralColumns));

            using (Transaction tr = new Transaction(doc, "members"))
            {
                tr.Start();
                foreach (string name in new[] { "H", "B", "t1", "t2" })
                {
                    doc.ParameterBindings.Insert(group.Definitions.Create(new ExternalDefinitionCreationOptions(name, SpecTypeId.Length)), new TypeBinding(columns));
                }
                FamilyInstance column = Place(doc, "RUG2022_S柱_H形鋼", StructuralType.Column);
                FamilyInstance beam = Place(doc, "RUG2022_S梁_H形鋼", StructuralType.Beam);

                SteelDefine define = SteelDefine.Instance;
                Assert.Equal(0, define.LoadXml(TestHost.AddInFolder, "SteelDefine_RUG2022.xml"));
                Assert.Equal(SteelDefine.FamilyKind.ColumnH, define.Common.GetFamilyKind(column, null, null));
                Assert.Equal(SteelDefine.FamilyKind.ColumnH, define.GetFamilyPreDefine(column).FamilyKind);

                List<string> log = new List<string>();
                Assert.Equal(SteelDefine.FamilyKind.FamilyKind_Unknown, define.Common.GetFamilyKind(beam, null, log));
                Assert.Contains("パラメータ[H]", Assert.Single(log));
                Assert.Equal(SteelDefine.FamilyKind.BeamH, define.GetFamilyDefine(beam).FamilyKind);
                Assert.Null(define.GetFamilyPreDefine(beam));

                // the old mapping does not know the RUG2022 families; a missing mapping file is reported
                Assert.Equal(0, define.LoadXml(TestHost.AddInFolder, "SteelDefine_RUG.xml"));
                Assert.Equal(SteelDefine.FamilyKind.FamilyKind_Unknown, define.Common.GetFamilyKind(column, null, null));
                Assert.Null(define.GetFamilyDefine(column));
                Assert.Equal(-1, define.LoadXml(m_dir, "SteelDefine_RUG.xml"));
                tr.RollBack();
            }
        }
    }
}
