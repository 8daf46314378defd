/*
 * Drives the internal SteelImport engine by reflection on link files built as strings. It checks
 * the model a new import creates, how an edit import moves members and remakes details, and the
 * error codes for a missing file or family folder. Model assembles the ST-Bridge text, Point and
 * Prop add the detailing program's extension properties, and Importer and Import create and run
 * the engine. The constructor points the shared settings' family folder at the host's library and
 * loads the RUG mapping; Dispose reloads the add-in folder's settings.
 */
using System;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using RevitHost;
using Xunit;

namespace CreateSteelDetail.Tests
{
    /// <summary>
    /// The link import engine (SteelImport) on a link file written here: two stories, grids, two
    /// columns, a girder with a splice joint, a brace and a base plate; imported new, then edited.
    /// </summary>
    public class SteelImportTests : IDisposable
    {
        /// <summary>
        /// Each test instance gets its own folder, removed again in Dispose.
        /// </summary>
        private readonly string m_dir = Path.Combine(Path.GetTempPath(), "import-" + Guid.NewGuid().ToString("N"));

        public SteelImportTests()
        {
            Directory.CreateDirectory(m_dir);
            string families = Path.Combine(TestHost.SfxHome, "Family");
            SteelSystemCommon.Instance.LoadXml(TestHost.AddInFolder);
            SteelSystemCommon.Instance.SaveParam(m_dir, SteelSystemCommon.ParamKey.FAMILY_PATH, families, false, null);
            SteelDefine.Instance.LoadXml(TestHost.AddInFolder, "SteelDefine_RUG.xml");
        }

        public void Dispose()
        {
            SteelSystemCommon.Instance.LoadXml(TestHost.AddInFolder);
            Directory.Delete(m_dir, true);
        }

        /// <summary>The link file, its second-floor nodes at <paramref name="top"/> (mm); ids: the element ids the file gives the members.</summary>
        private static string Model(int top, string ids = "")
        {
            // Nodes 3 and 4 follow top while story 2FL stays at 3500, so a top of 3600 puts both
            // column heads 100 above their level. Column 1's X offsets of 50 and its edge points
            // at X 50 move it off grid X1. The girder's id_spljoint_start property of 1 matches
            // the splice joint's Id 1. The joint's flange and web references pick bolts from the
            // bolt list by Id.
            return
            "<ST_BRIDGE xmlns=\"https://www.building-smart.or.jp/dl\" version=\"2.0.2\"><StbCommon project_name=\"取込テスト\" app_name=\"詳細プログラム\"/><StbModel>" +
            "<StbNodes><StbNode id=\"1\" X=\"0\" Y=\"0\" Z=\"0\"/><StbNode id=\"2\" X=\"6000\" Y=\"0\" Z=\"0\"/>" +
            "<StbNode id=\"3\" X=\"0\" Y=\"0\" Z=\"" + top + "\"/><StbNode id=\"4\" X=\"6000\" Y=\"0\" Z=\"" + top + "\"/></StbNodes>" +
            "<StbAxes><StbX_Axis id=\"1\" name=\"X1\" distance=\"0\"/><StbX_Axis id=\"2\" name=\"X2\" distance=\"6000\"/><StbY_Axis id=\"3\" name=\"Y1\" distance=\"0\"/></StbAxes>" +
            "<StbStories><StbStory id=\"1\" name=\"1FL\" height=\"0\"><StbNodeid_List><StbNodeid id=\"1\"/><StbNodeid id=\"2\"/></StbNodeid_List></StbStory>" +
            "<StbStory id=\"2\" name=\"2FL\" height=\"3500\"><StbNodeid_List><StbNodeid id=\"3\"/><StbNodeid id=\"4\"/></StbNodeid_List></StbStory></StbStories>" +
            "<StbMembers>" +
            "<StbColumns><StbColumn id=\"1\" name=\"C1\" id_node_bottom=\"1\" id_node_top=\"3\" rotate=\"0\" id_section=\"10\" kind_structure=\"S\" offset_bottom_X=\"50\" offset_top_X=\"50\"/>" +
            "<StbColumn id=\"2\" name=\"C1\" id_node_bottom=\"2\" id_node_top=\"4\" rotate=\"0\" id_section=\"10\" kind_structure=\"S\"/></StbColumns>" +
            "<StbGirders><StbGirder id=\"1\" name=\"G1\" id_node_start=\"3\" id_node_end=\"4\" id_section=\"11\" kind_structure=\"S\" joint_start=\"1000\" joint_end=\"0\"/></StbGirders>" +
            "<StbBraces><StbBrace id=\"1\" name=\"V1\" id_node_start=\"1\" id_node_end=\"4\" id_section=\"12\" kind_structure=\"S\"/></StbBraces>" +
            // the girder's splice joint: flange and web plates, two web bolts and one bolt on each flange
            "<CCalStbJointsCLI><CCalStbJointSpliceCLI Id=\"1\" Name=\"GJ1\" Kind=\"SPL\" FlangePlKind=\"BOTH\" FlangePlL=\"410\" FlangePlT1=\"12\" FlangePlT2=\"12\"" +
            " FlangePlW1=\"200\" FlangePlW2=\"80\" WebPlL=\"290\" WebPlT=\"9\" WebPlW=\"440\" StrengthFlangePl=\"SN490B\" StrengthWebPl=\"SN490B\"" +
            " IdTopFlangeBolt=\"1\" IdTopFlangeBoltNum=\"1\" IdBottomFlangeBolt=\"2\" IdBottomFlangeBoltNum=\"1\" IdWebBolt=\"3\" IdWebBoltNum=\"2\"/></CCalStbJointsCLI>" +
            "<CCalStbBoltsCLI><CCalStbBoltCLI Id=\"1\" Kind=\"1\" Kei=\"20\" Length=\"65\" Strength=\"S10T\" PosX=\"-40\" PosY=\"0\"/>" +
            "<CCalStbBoltCLI Id=\"2\" Kind=\"1\" Kei=\"20\" Length=\"65\" Strength=\"S10T\" PosX=\"-40\" PosY=\"0\"/>" +
            "<CCalStbBoltCLI Id=\"3\" Kind=\"1\" Kei=\"20\" Length=\"55\" Strength=\"S10T\" PosX=\"-40\" PosY=\"-60\"/>" +
            "<CCalStbBoltCLI Id=\"4\" Kind=\"1\" Kei=\"20\" Length=\"55\" Strength=\"S10T\" PosX=\"-40\" PosY=\"60\"/></CCalStbBoltsCLI>" +
            "</StbMembers>" +
            "<StbSections>" +
            "<StbSecColumn_S id=\"10\" name=\"C1\" floor=\"1F\"><StbSecSteelFigureColumn_S><StbSecSteelColumn_S_Same shape=\"BX-400x19\" strength_main=\"BCR295\"/></StbSecSteelFigureColumn_S>" +
            "<StbSecBaseConventional_S><StbSecBaseConventional_S_Plate B_X=\"600\" B_Y=\"600\" t=\"40\" strength=\"SN490B\"/></StbSecBaseConventional_S></StbSecColumn_S>" +
            "<StbSecBeam_S id=\"11\" name=\"G1\"><StbSecSteelFigureBeam_S><StbSecSteelBeam_S_Straight shape=\"H-600x200x11x17\" strength_main=\"SN490B\"/></StbSecSteelFigureBeam_S></StbSecBeam_S>" +
            "<StbSecBrace_S id=\"12\" name=\"V1\"><StbSecSteelFigureBrace_S><StbSecSteelBrace_S_Same shape=\"FB-9x65\" strength_main=\"SS400\"/></StbSecSteelFigureBrace_S></StbSecBrace_S>" +
            "<StbSecSteel><StbSecRoll-BOX name=\"BX-400x19\" type=\"BCR\" A=\"400\" B=\"400\" t=\"19\" r=\"47.5\"/>" +
            "<StbSecRoll-H name=\"H-600x200x11x17\" type=\"H\" A=\"600\" B=\"200\" t1=\"11\" t2=\"17\" r=\"13\"/>" +
            "<StbSecFlatBar name=\"FB-9x65\" B=\"65\" t=\"9\"/></StbSecSteel>" +
            "</StbSections></StbModel>" +
            Point("StbColumn", 1, "bottom_edge_", 50, 0, 0) + Point("StbColumn", 1, "top_edge_", 50, 0, top) +
            Point("StbColumn", 2, "bottom_edge_", 6000, 0, 0) + Point("StbColumn", 2, "top_edge_", 6000, 0, top) +
            Prop("StbGirder", 1, "id_spljoint_start", 1) + ids +
            "</ST_BRIDGE>";
        }

        [Fact]
        public void AMissingLinkFile_OrAFamilyFolderThatCannotBeSearched_StopsTheImportUntouched()
        {
            Document doc = TestHost.Session.OpenDocument("ImportErrors");
            var messages = new System.Collections.Generic.List<string>();
            DialogDriver.Start();
            DialogDriver.Handler = f =>
            {
                if (DialogDriver.IsMessageBox(f))
                {
                    messages.Add(DialogDriver.MessageBoxText(f));
                    DialogDriver.Press(f, System.Windows.Forms.DialogResult.OK);
                }
            };
            // A link file that doesn't exist stops the import at the LoadStb step.
            Assert.Equal("LoadStb", Import(Importer(doc, "AutoCreate", true), Path.Combine(m_dir, "none.cst"), true, SteelSystemCommon.ExecuteMode.SkeletonCst));

            // a family folder setting that names no folder: the mapped families cannot be loaded
            SteelSystemCommon.Instance.SaveParam(m_dir, SteelSystemCommon.ParamKey.FAMILY_PATH, Path.Combine(m_dir, "families"), false, null);
            File.WriteAllText(Path.Combine(m_dir, "model.cst"), Model(3500));
            // The same valid model now stops at LoadFamilySymbol, so this failure comes from the
            // family folder setting alone.
            Assert.Equal("LoadFamilySymbol", Import(Importer(doc, "AutoCreate", true), Path.Combine(m_dir, "model.cst"), true, SteelSystemCommon.ExecuteMode.SkeletonCst));
            // No family instance exists, so the failed import left the document as it was.
            Assert.Empty(new FilteredElementCollector(doc).OfClass(typeof(FamilyInstance)));
            // Three message boxes are expected: the first names the missing file, the third
            // reports the family check's return of -1, and the second is not checked.
            Assert.Equal(3, messages.Count);
            Assert.Contains("none.cst", messages[0]);
            Assert.Contains("マッピングファイルに定義されたファミリの確認に失敗しました。(戻り値:-1)", messages[2]);
        }

        private static FamilyInstance[] Instances(Document doc, string family)
        {
            // Matches on the family name of each instance's type.
            return new FilteredElementCollector(doc).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().Where(f => f.Symbol.FamilyName == family).ToArray();
        }

        /// <summary>A point the detailing program stores as three extension properties (key + X, Y, Z).</summary>
        internal static string Point(string objectName, int id, string key, double x, double y, double z)
        {
            // For example, Point("StbColumn", 1, "top_edge_", 50, 0, 3500) yields top_edge_X 50,
            // top_edge_Y 0 and top_edge_Z 3500 on column 1.
            return Prop(objectName, id, key + "X", x) + Prop(objectName, id, key + "Y", y) + Prop(objectName, id, key + "Z", z);
        }

        private static string Prop(string objectName, int id, string key, object value)
        {
            // The value passes through string.Format, so a number is written in the current
            // culture and an ElementId as its ToString text; every property carries the engine's
            // extension identifier.
            return string.Format("<CCalStbExtPropertyCLI identifier=\"{4}\" object_name=\"{0}\" id_object=\"{1}\" key=\"{2}\" value=\"{3}\"/>",
                objectName, id, key, value, RvSteel.RvSTBridge.ExtIdentifier);
        }

        /// <summary>The engine (an internal class) in the given mode, behind the gate: document and paths set.</summary>
        internal static SteelCommandBase Importer(Document doc, string mode, bool bDirectShape)
        {
            // SteelImport is internal, so it is found by name in the add-in assembly, and the mode
            // is parsed from the names of its nested enProcessMode enum; an unknown mode name
            // makes Enum.Parse throw.
            Type type = typeof(App).Assembly.GetType("CreateSteelDetail.SteelImport");
            object procMode = Enum.Parse(type.GetNestedType("enProcessMode"), mode);
            // The engine is created here rather than by a command, so the document, application,
            // UI document and add-in folder are all set by hand before it runs.
            SteelCommandBase import = (SteelCommandBase)Activator.CreateInstance(type, procMode, bDirectShape);
            import.DbDoc = doc;
            import.DbApp = TestHost.Session.Application;
            import.UiDoc = TestHost.Session.UIApplication.ActiveUIDocument;
            import.AssemblyPath = TestHost.AddInFolder;
            return import;
        }

        /// <summary>Process_DoWork(file, bNewFile, mode); the error code's name.</summary>
        internal static string Import(SteelCommandBase import, string file, bool bNewFile, SteelSystemCommon.ExecuteMode mode)
        {
            // Any exception thrown by Process_DoWork arrives wrapped in a
            // TargetInvocationException, and the returned ErrorCode is turned into its name, such
            // as "LoadStb".
            return import.GetType().GetMethod("Process_DoWork").Invoke(import, new object[] { file, bNewFile, mode }).ToString();
        }

        /// <summary>Imports the link file as the detailing program's start does (a new model, DirectShape details); the error code's name.</summary>
        private string ImportNew(Document doc, string content)
        {
            string file = Path.Combine(m_dir, "model.cst");
            File.WriteAllText(file, content);
            DialogDriver.Start();
            // DialogDriver.Handler is static, so clearing it drops any handler an earlier test
            // left behind.
            DialogDriver.Handler = null;
            return Import(Importer(doc, "AutoCreate", true), file, true, SteelSystemCommon.ExecuteMode.SkeletonCst);
        }

        [Fact]
        public void NewFile_CreatesLevelsGridsMembersAndTheSplicesDetailParts()
        {
            Document doc = TestHost.Session.OpenDocument("Import");
            // The engine must return the ErrorCode whose value is 0.
            Assert.Equal(0, (int)Enum.Parse(typeof(App).Assembly.GetType("CreateSteelDetail.SteelImport+ErrorCode"), ImportNew(doc, Model(3500))));

            // levels and grids from the stories and axes, in feet
            Assert.Equal(new[] { "1FL:0", "2FL:3500" }, new FilteredElementCollector(doc).OfClass(typeof(Level)).Cast<Level>()
                .OrderBy(l => l.Elevation).Select(l => l.Name + ":" + Math.Round(l.Elevation * 304.8)));
            Assert.Equal(new[] { "X1", "X2", "Y1" }, new FilteredElementCollector(doc).OfClass(typeof(Grid)).Select(g => g.Name).OrderBy(n => n));
            Assert.Equal("取込テスト", doc.ProjectInformation.Name);

            // members: instances of the mapped families at the nodes, plus the offsets the file gives
            FamilyInstance[] columns = Instances(doc, "S柱_角形鋼管");
            // 50 is node 1's X of 0 plus column 1's offset of 50; the other column sits on node 2
            // at 6000.
            Assert.Equal(new[] { 50.0, 6000.0 }, columns.Select(c => Math.Round(((LocationPoint)c.Location).Point.X * 304.8)).OrderBy(x => x));
            FamilyInstance girder = Assert.Single(Instances(doc, "S梁_H形鋼"));
            Curve girderLine = ((LocationCurve)girder.Location).Curve;
            // The girder's line runs from node 3 to node 4 at 3500 mm, turned into feet.
            Assert.True(girderLine.GetEndPoint(0).IsAlmostEqualTo(new XYZ(0, 0, 3500 / 304.8)) && girderLine.GetEndPoint(1).IsAlmostEqualTo(new XYZ(6000 / 304.8, 0, 3500 / 304.8)));
            FamilyInstance brace = Assert.Single(Instances(doc, "Sブレース_フラットバー"));
            // The brace's second end is node 4.
            Assert.True(((LocationCurve)brace.Location).Curve.GetEndPoint(1).IsAlmostEqualTo(new XYZ(6000 / 304.8, 0, 3500 / 304.8)));

            // the girder's splice joint and the column bases: plates as DirectShapes, the joint's in one assembly named after it
            Assert.Equal(10, new FilteredElementCollector(doc).OfClass(typeof(DirectShape)).GetElementCount());
            AssemblyInstance joint = new FilteredElementCollector(doc).OfClass(typeof(AssemblyInstance)).Cast<AssemblyInstance>().Single(a => a.Name == "GJ1");
            Assert.Equal(8, joint.GetMemberIds().Count);
            // each base plate lies flat under its column: 600 square, its 40 thickness below the column's foot
            Assert.Equal(new[] { "50,0,-40,600", "6000,0,-40,600" }, new FilteredElementCollector(doc).OfClass(typeof(DirectShape)).Where(d => d.Name.StartsWith("BP"))
                .Select(d => d.get_BoundingBox(null)).Select(b => string.Join(",", new[] { (b.Min.X + b.Max.X) / 2, b.Max.Z, b.Min.Z, b.Max.Y - b.Min.Y }.Select(v => Math.Round(v * 304.8))))
                .OrderBy(s => s));
        }

        [Fact]
        public void EditMode_MovesTheMembersOfTheChangedFile_AndReplacesTheRegeneratedDetails()
        {
            Document doc = TestHost.Session.OpenDocument("ImportEdit");
            Assert.Equal(0, (int)Enum.Parse(typeof(App).Assembly.GetType("CreateSteelDetail.SteelImport+ErrorCode"), ImportNew(doc, Model(3500))));
            // Sorted by X, so columns[0] is file column 1 at X 50 and columns[1] is file column 2.
            FamilyInstance[] columns = Instances(doc, "S柱_角形鋼管").OrderBy(c => ((LocationPoint)c.Location).Point.X).ToArray();
            FamilyInstance girder = Instances(doc, "S梁_H形鋼").Single();
            FamilyInstance brace = Instances(doc, "Sブレース_フラットバー").Single();
            // the file the detailing program returns: the members carry their element ids, the second floor is 100 higher
            string ids = Prop("StbColumn", 1, "ElementId", columns[0].Id) + Prop("StbColumn", 2, "ElementId", columns[1].Id) +
                Prop("StbGirder", 1, "ElementId", girder.Id) + Prop("StbBrace", 1, "ElementId", brace.Id);
            string file = Path.Combine(m_dir, "edit.cst");
            // The nodes move up to 3600 while story 2FL stays at 3500.
            File.WriteAllText(file, Model(3600, ids));
            Assert.Equal(0, (int)Enum.Parse(typeof(App).Assembly.GetType("CreateSteelDetail.SteelImport+ErrorCode"),
                Import(Importer(doc, "Normal", true), file, false, SteelSystemCommon.ExecuteMode.Detail)));

            foreach (FamilyInstance column in columns)
            {
                // Each column's top offset, turned from feet into mm and rounded to 3 decimals, is
                // the 100 between the new node height and the level.
                Assert.Equal(100.0, Math.Round(column.get_Parameter(BuiltInParameter.FAMILY_TOP_LEVEL_OFFSET_PARAM).AsDouble() * 304.8, 3));
            }
            // the splice's and bases' plates are made again, not added to the old ones; each joint and base is an assembly
            // and each plate carries its weight
            DirectShape[] plates = new FilteredElementCollector(doc).OfClass(typeof(DirectShape)).Cast<DirectShape>().ToArray();
            // 8 splice plates and 2 base plates, the same 10 as after the first import.
            Assert.Equal(8, plates.Count(p => p.Name.StartsWith("SP")));
            Assert.Equal(2, plates.Count(p => p.Name.StartsWith("BP")));
            // GJ1 is no longer there, and the names BPL3, BPL4 and GJ2 show that the assemblies
            // were made again.
            Assert.Equal(new[] { "BPL3", "BPL4", "GJ2" }, new FilteredElementCollector(doc).OfClass(typeof(AssemblyInstance)).Select(a => a.Name).OrderBy(n => n));
            // GetParameter must return 0, meaning the weight parameter was found, and the weight
            // it holds must be positive.
            Assert.All(plates, p => Assert.True(RvCommon.RvSharedParameter.Instance.GetParameter(p, RvCommon.RvSharedParameter.ParameterKey.Weight, out Parameter w) == 0 && w.AsDouble() > 0));
        }
    }
}
