/*
 * Builds a small steel frame in an opened document and runs the SteelExport and BraceAdjustSet
 * commands on it. The frame has grids, columns, girders, a beam and a brace, each tied to an
 * analytical member. The constructor loads both settings singletons, gives the document a path in
 * a per-test temporary folder and installs a dialog handler that presses Save. Export runs the
 * command and reloads the written link file, so tests can check members, sections, nodes, axes and
 * stories. Dispose undoes the shared settings and deletes the folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using CalStbCLI;
using RevitHost;
using RvSteel;
using Xunit;
using static CreateSteelDetail.Tests.TestHost;

namespace CreateSteelDetail.Tests
{
    /// <summary>
    /// The link export (SteelExport) and the brace adjustment (BraceAdjustSet) behind the licence gate,
    /// on a frame built here: two levels, four grids, four columns, two girders, a beam between them
    /// and a brace, each with its analytical member.
    /// </summary>
    public class ExportJobTests : IDisposable
    {
        /// <summary>
        /// Feet per millimetre. Coordinates and sizes are written in mm and multiplied by this to
        /// get Revit's internal feet, so 4000 * Mm is about 13.12 ft. Dividing by it converts feet
        /// back to mm.
        /// </summary>
        private const double Mm = 1.0 / 304.8;
        /// <summary>
        /// A new folder for each test instance. It is passed to BindShared and Symbol and holds the
        /// project path, so the export's files land here, and Dispose deletes it recursively.
        /// </summary>
        private readonly string m_dir = Path.Combine(Path.GetTempPath(), "export-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Collects the text of each message box the handler answers. Tests check it: the plain
        /// export must leave it empty, and the brace adjustment must leave exactly one message.
        /// </summary>
        private readonly List<string> m_messages = new List<string>();
        private readonly Document m_doc;
        /// <summary>
        /// Every member the export is expected to write. The first test compares these ids with the
        /// exported column, girder and brace ids, so any member added to the frame must also be
        /// added here.
        /// </summary>
        private readonly List<FamilyInstance> m_members = new List<FamilyInstance>();
        private readonly Level[] m_levels;
        /// <summary>
        /// Kept separately because tests check the beam's section and exclusion and the brace's
        /// corrected end point.
        /// </summary>
        private FamilyInstance m_beam, m_brace;

        public ExportJobTests()
        {
            Directory.CreateDirectory(m_dir);
            // Both settings singletons are read from the add-in folder. SteelDefine reads the
            // named mapping file before the frame is built.
            SteelSystemCommon.Instance.LoadXml(TestHost.AddInFolder);
            SteelDefine.Instance.LoadXml(TestHost.AddInFolder, "SteelDefine_RUG.xml");
            m_doc = TestHost.Session.OpenDocument("Frame");
            // Giving the document a path in the temporary folder places Frame_Export.cst and its
            // log beside it. The project settings file that the rounding test writes, named Frame_
            // plus XmlFileName, is also read from this path.
            m_doc.PathName = Path.Combine(m_dir, "Frame.rvt");
            m_levels = new FilteredElementCollector(m_doc).OfClass(typeof(Level)).Cast<Level>().OrderBy(l => l.Elevation).ToArray();
            // Levels are sorted by elevation, and the opened document must already have a second
            // level at 4000 mm. The upper members are placed on that level at z = 4000.
            Assert.Equal(4000, m_levels[1].Elevation / Mm, 6);
            using (Transaction tr = new Transaction(m_doc, "frame"))
            {
                tr.Start();
                // These are the size parameters that Member writes on each type, plus the text
                // parameter that the rounding test sets on the beam to exclude it.
                BindShared(m_doc, m_dir, ("H", SpecTypeId.Length, false), ("B", SpecTypeId.Length, false), ("tw", SpecTypeId.Length, false),
                    ("tf", SpecTypeId.Length, false), ("t", SpecTypeId.Length, false), ("A", SpecTypeId.Length, false), ("部材用途", SpecTypeId.String.Text, true));
                // Each tuple is (name, x1, y1, x2, y2) in mm. X1 and X2 run along y at x = 0 and
                // 6000, and Y1 and Y2 run along x at y = 0 and 5000. Each grid extends 1000 mm
                // past the frame.
                foreach (var g in new[] { ("X1", 0.0, -1000.0, 0.0, 6000.0), ("X2", 6000.0, -1000.0, 6000.0, 6000.0),
                                          ("Y1", -1000.0, 0.0, 7000.0, 0.0), ("Y2", -1000.0, 5000.0, 7000.0, 5000.0) })
                {
                    Grid.Create(m_doc, Line.CreateBound(new XYZ(g.Item2, g.Item3, 0) * Mm, new XYZ(g.Item4, g.Item5, 0) * Mm)).Name = g.Item1;
                }
                // the fourth column stands 50 mm off its grid crossing; a column on the first reaches a height without a level
                foreach (XYZ p in new[] { new XYZ(0, 0, 0), new XYZ(6000, 0, 0), new XYZ(0, 5000, 0), new XYZ(6050, 5000, 0) })
                {
                    // Each lower column is a 300x300x12 box, 4000 mm tall, on the lowest level.
                    // The final zero is the unused second thickness.
                    m_members.Add(Member("S柱_角形鋼管", "C1", p, p + new XYZ(0, 0, 4000), StructuralType.Column, m_levels[0], 300, 300, 12, 0));
                }
                // This column reaches 6000 mm, above every level. The first test expects the
                // export to add a temporary story there and to remove the matching level from the
                // document afterwards.
                m_members.Add(Member("S柱_角形鋼管", "C2", new XYZ(0, 0, 4000), new XYZ(0, 0, 6000), StructuralType.Column, m_levels[1], 300, 300, 12, 0));
                m_members.Add(Member("S梁_H形鋼", "G1", new XYZ(0, 0, 4000), new XYZ(6000, 0, 4000), StructuralType.Beam, m_levels[1], 400, 200, 8, 13));
                m_members.Add(Member("S梁_H形鋼", "G1", new XYZ(0, 5000, 4000), new XYZ(6000, 5000, 4000), StructuralType.Beam, m_levels[1], 400, 200, 8, 13));
                // The beam spans from girder to girder at x = 3000 mm. Its section H-300x150x6.5x9
                // is the name the first test expects the export to write.
                m_beam = Member("S小梁_H形鋼", "B1", new XYZ(3000, 0, 4000), new XYZ(3000, 5000, 4000), StructuralType.Beam, m_levels[1], 300, 150, 6.5, 9);
                m_members.Add(m_beam);
                // the brace's top end is 100 mm off the frame's plane, its analytical member on the frame's joint
                m_brace = Member("Sブレース_山形鋼", "V1", new XYZ(0, 0, 0), new XYZ(6000, 100, 4000), StructuralType.Brace, m_levels[0], 65, 65, 6, 0, new XYZ(6000, 0, 4000));
                m_members.Add(m_brace);
                tr.Commit();
            }
            // The handler finds a button captioned Save on each form and clicks it if present. It
            // passes no button name of its own.
            DialogDriver.Start();
            // the save dialog: its file name as proposed (the progress bar is left alone)
            DialogDriver.Handler = Answer<Form>(m_messages, f => DialogDriver.Controls(f).OfType<Button>().FirstOrDefault(b => b.Text == "Save")?.PerformClick(), null);
        }

        public void Dispose()
        {
            // Clears the state that outlives the test: the dialog handler, the application's
            // shared parameter file and the project-level settings that the rounding test loaded.
            DialogDriver.Handler = null;
            TestHost.Session.Application.SharedParametersFilename = string.Empty;
            SteelSystemCommon.Instance.LoadProjectXml(string.Empty);
            Directory.Delete(m_dir, true);
        }

        /// <summary>A member (mm) of its own type: a box of the section's outer size along its axis, with its analytical member (to its end, or the end given).</summary>
        private FamilyInstance Member(string family, string type, XYZ start, XYZ end, StructuralType kind, Level level, double h, double b, double t1, double t2,
                                      XYZ analyticalEnd = null)
        {
            // Each member gets its own type, suffixed with four hex characters of a new GUID.
            // Writing sizes and geometry onto that type therefore changes no other member.
            FamilySymbol symbol = Symbol(m_doc, m_dir, family, type + "-" + Guid.NewGuid().ToString("N").Substring(0, 4),
                kind == StructuralType.Column ? BuiltInCategory.OST_StructuralColumns : BuiltInCategory.OST_StructuralFraming);
            // The height goes to both H and A, and the first thickness to both tw and t. For the
            // beam this sets H = A = 300, B = 150, tw = t = 6.5 and tf = 9, all converted to feet.
            foreach (var p in new[] { ("H", h), ("A", h), ("B", b), ("tw", t1), ("t", t1), ("tf", t2) })
            {
                symbol.LookupParameter(p.Item1).Set(p.Item2 * Mm);
            }
            // The distance in mm times Mm gives feet, so the beam's 5000 mm span becomes about
            // 16.4 ft for the prism's length.
            double length = start.DistanceTo(end) * Mm;
            XYZ axis = kind == StructuralType.Column ? XYZ.BasisZ : XYZ.BasisX;
            // the section: centred across, its top on the axis for framing, centred for columns
            double top = kind == StructuralType.Beam ? 0 : h / 2;
            XYZ[] corners = kind == StructuralType.Column
                ? new[] { new XYZ(-b / 2, -h / 2, 0), new XYZ(b / 2, -h / 2, 0), new XYZ(b / 2, h / 2, 0), new XYZ(-b / 2, h / 2, 0) }
                : new[] { new XYZ(0, -b / 2, top - h), new XYZ(0, b / 2, top - h), new XYZ(0, b / 2, top), new XYZ(0, -b / 2, top) };
            symbol.SetGeometry(new List<GeometryObject> { Prism(corners.Select(c => c * Mm).ToArray(), axis, length) });
            Line line = Line.CreateBound(start * Mm, end * Mm);
            // Columns are placed at their start point on the level, while beams and braces follow
            // the line.
            FamilyInstance fi = kind == StructuralType.Column
                ? m_doc.Create.NewFamilyInstance(start * Mm, symbol, level, kind)
                : m_doc.Create.NewFamilyInstance(line, symbol, level, kind);
            // The analytical member runs to analyticalEnd when one is given, otherwise to end, and
            // is then associated with the physical instance. The rounding test expects a girder
            // whose analytical member was deleted to be left out of the export.
            AnalyticalMember analytical = AnalyticalMember.Create(m_doc, Line.CreateBound(start * Mm, (analyticalEnd ?? end) * Mm));
            AnalyticalToPhysicalAssociationManager.GetAnalyticalToPhysicalAssociationManager(m_doc).AddAssociation(analytical.Id, fi.Id);
            return fi;
        }

        /// <summary>Exports the frame and reads the link file back.</summary>
        private CCalStbModelCLI Export()
        {
            // The export writes the project name plus _Export.cst beside the project. Deleting the
            // file first ensures that Load reads this run's output.
            string file = Path.Combine(m_dir, "Frame_Export.cst");
            File.Delete(file);
            // Runs the command behind the licence gate, and only Succeeded is accepted.
            Assert.Equal(Result.Succeeded, Run(Behind("SteelExport", m_doc)));
            CCalStbManagerCLI stb = new CCalStbManagerCLI();
            Assert.True(stb.Load(file));
            return stb.GetRoot().GetModel();
        }

        [Fact]
        public void SteelExport_WritesTheFrameToTheLinkFile_AndItReadsBack()
        {
            FamilyInstance flat;
            using (Transaction tr = new Transaction(m_doc, "flat bar"))
            {
                tr.Start();
                // The flat bar passes its thickness 9 as the height and its width 65 as b. It lies
                // on grid Y2 and is added to m_members so the id comparison includes it.
                flat = Member("Sブレース_フラットバー", "V2", new XYZ(0, 5000, 0), new XYZ(6000, 5000, 4000), StructuralType.Brace, m_levels[0], 9, 65, 9, 0);
                m_members.Add(flat);
                tr.Commit();
            }
            CCalStbModelCLI model = Export();
            Assert.Empty(m_messages);
            Assert.True(File.Exists(Path.Combine(m_dir, "Frame_Export.log")));

            var columns = new List<RvSTBridge.StbColumnInfo>();
            var girders = new List<RvSTBridge.StbGirderInfo>();
            var braces = new List<RvSTBridge.StbBraceInfo>();
            RvSTBridge.GetStbModelInfo(ref columns, ref girders, ref braces, model);
            // The sorted ids of all members in m_members must equal the combined column, girder
            // and brace ids. No member may be dropped or added, and the beam is counted among the
            // girders.
            Assert.Equal(m_members.Select(m => (int)m.Id.Value).OrderBy(i => i),
                         columns.Select(c => c.nElemId).Concat(girders.Select(g => g.nElemId)).Concat(braces.Select(b => b.nElemId)).OrderBy(i => i));
            RvSTBridge.StbGirderInfo beam = girders.Single(g => g.nElemId == m_beam.Id.Value);
            Assert.Equal("H-300x150x6.5x9", beam.vSecInfo.Single().sName);
            // The bridge's node points are in mm, so they are compared with unscaled coordinates.
            // The location curves are compared in feet.
            Assert.True(beam.nodePnt[0].IsAlmostEqualTo(new XYZ(3000, 0, 4000)) && beam.nodePnt[1].IsAlmostEqualTo(new XYZ(3000, 5000, 4000)));
            // the brace was brought into the frame's plane
            Assert.True(((LocationCurve)m_brace.Location).Curve.GetEndPoint(1).IsAlmostEqualTo(new XYZ(6000, 0, 4000) * Mm, 1e-9));
            Assert.True(braces.Single(b => b.nElemId == m_brace.Id.Value).nodePnt[1].IsAlmostEqualTo(new XYZ(6000, 0, 4000)));
            // the flat-bar brace's section: thickness and width
            Assert.Equal("FB-9x65", braces.Single(b => b.nElemId == flat.Id.Value).vSecInfo.Single().sName);
            // The section name gives thickness then width (FB-9x65), while the stored size array
            // reads width 65 then thickness 9.
            double[] size = new double[2];
            model.GetSections().GetSecSteel().FindSecSteel("FB-9x65").Get(string.Empty, size, out int count);
            Assert.Equal(new[] { 65.0, 9.0 }, size);

            // grids and levels, with the temporary level at the top of the upper column, which is gone again
            Assert.Equal(new[] { "X1", "X2" }, model.GetAxes().GetXAxes().Select(a => a.GetName()));
            Assert.Equal(new[] { "Y1", "Y2" }, model.GetAxes().GetYAxes().Select(a => a.GetName()));
            // Stories at 0 and 4000 come from the levels, and 6000 is the top of the upper column,
            // which no level reaches.
            Assert.Equal(new[] { 0.0, 4000.0, 6000.0 }, model.GetStories().GetStories().Select(s => Math.Round(s.GetHeight())).OrderBy(h => h));
            Assert.Equal("**1", model.GetStories().GetStories().Single(s => Math.Round(s.GetHeight()) == 6000).GetName());
            // The temporary story's name starts with "**", and no level with that prefix is left
            // in the document.
            Assert.DoesNotContain(new FilteredElementCollector(m_doc).OfClass(typeof(Level)).Cast<Level>(), l => l.Name.StartsWith("**"));
        }

        [Fact]
        public void SteelExport_RoundsNodesOntoGridCrossingsWithinTheTolerance_AndLeavesOutExcludedAndUnanalysedMembers()
        {
            // 50 mm off its crossing, the column's nodes go onto it, with the column offset from them
            CCalStbModelCLI model = Export();
            // Only the column at x = 6050 mm is expected to carry a non-zero bottom X offset.
            CCalStbColumnCLI column = model.GetMembers().GetColumns().GetColumns().Single(c => c.GetOffsetBottomX() != 0);
            Assert.Equal(50, column.GetOffsetBottomX(), 6);
            // Its node is moved onto the X2 crossing at 6000, and the 50 mm difference is kept as
            // the column's offset.
            Assert.Equal(6000, model.GetNodes().GetNode(column.GetIdNodeBottom()).GetX(), 6);

            // with a grid tolerance of 10 mm for this project, the beam excluded from the link and a girder without analytical member
            File.WriteAllText(Path.Combine(m_dir, "Frame_" + SteelSystemCommon.XmlFileName),
                "<SteelSystemCommon><ExportSpec><TOURI_MARUME_ALW>10</TOURI_MARUME_ALW></ExportSpec></SteelSystemCommon>");
            SteelSystemCommon.Instance.LoadProjectXml(m_doc.PathName);
            using (Transaction tr = new Transaction(m_doc, "exclude"))
            {
                tr.Start();
                m_beam.LookupParameter("部材用途").Set(SteelCommonConst.SharedParamValue.BUZAI_USE_EXCLUSION);
                // The new girder at y = 2500 is committed first. A second Start on the same
                // transaction then deletes its analytical member, so the export still finds only
                // the two original girders.
                FamilyInstance girder = Member("S梁_H形鋼", "G1", new XYZ(0, 2500, 4000), new XYZ(6000, 2500, 4000), StructuralType.Beam, m_levels[1], 400, 200, 8, 13);
                tr.Commit();
                tr.Start();
                m_doc.Delete(AnalyticalToPhysicalAssociationManager.GetAnalyticalToPhysicalAssociationManager(m_doc).GetAssociatedElementId(girder.Id));
                tr.Commit();
            }
            model = Export();
            // The excluded beam was the only member in the beams list, so the list is empty.
            Assert.Empty(model.GetMembers().GetBeams().GetBeams());
            Assert.Equal(2, model.GetMembers().GetGirders().GetGirders().Count);
            column = model.GetMembers().GetColumns().GetColumns().Single(c => model.GetNodes().GetNode(c.GetIdNodeBottom()).GetX() > 6000);
            Assert.Equal(6050, model.GetNodes().GetNode(column.GetIdNodeBottom()).GetX(), 6);
        }

        [Fact]
        public void BraceAdjustSet_BringsTheBraceIntoThePlaneOfItsBeam()
        {
            // The brace adjustment runs as its own command with no export. It moves the same end
            // point the export test checks.
            Assert.Equal(Result.Succeeded, Run(Behind("BraceAdjustSet", m_doc)));
            Assert.True(((LocationCurve)m_brace.Location).Curve.GetEndPoint(1).IsAlmostEqualTo(new XYZ(6000, 0, 4000) * Mm, 1e-9));
            Assert.Contains("処理が終了しました", Assert.Single(m_messages));
            // The log is written in Shift_JIS, so it is read with that encoding before its closing
            // line is checked.
            Assert.Contains("ブレース補正終了", File.ReadAllText(Path.Combine(m_dir, "Frame_BraceAdjust.log"), System.Text.Encoding.GetEncoding("Shift_JIS")));
        }
    }
}
