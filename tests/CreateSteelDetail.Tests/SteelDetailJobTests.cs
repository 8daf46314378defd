/*
 * Runs the SteelDetail command and the base and panel-zone placement commands on a project built
 * by importing a small ST-Bridge start file. It then checks the plates, assemblies and messages
 * the commands leave. Project depends on the family folder and RUG mapping loaded in the
 * constructor. Message boxes are answered through DialogDriver, and each test reads the texts
 * collected in m_messages, mostly the last one as the command's outcome. Dispose reloads the
 * shared settings singleton from the add-in folder, so later tests don't keep this class's
 * settings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using RevitHost;
using Xunit;
using static CreateSteelDetail.Tests.TestHost;

namespace CreateSteelDetail.Tests
{
    /// <summary>
    /// The detail round trip (SteelDetail) and the two placement commands, behind the gate, on a saved
    /// project with two columns, a girder and a brace: export, the detailing program's stand-in, import.
    /// </summary>
    public class SteelDetailJobTests : IDisposable
    {
        private readonly string m_dir = Path.Combine(Path.GetTempPath(), "detail-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Message-box texts in the order they were shown, as the dialog handlers record them;
        /// Last() is the closing message and [0] the first one shown.
        /// </summary>
        private readonly List<string> m_messages = new List<string>();

        public SteelDetailJobTests()
        {
            Directory.CreateDirectory(m_dir);
            SteelSystemCommon.Instance.LoadXml(TestHost.AddInFolder);
            // The family folder setting is saved under m_dir, not the add-in folder, and names the
            // host's family library so the mapped families can be loaded.
            SteelSystemCommon.Instance.SaveParam(m_dir, SteelSystemCommon.ParamKey.FAMILY_PATH, Path.Combine(TestHost.SfxHome, "Family"), false, null);
            SteelDefine.Instance.LoadXml(TestHost.AddInFolder, "SteelDefine_RUG.xml");
            DialogDriver.Start();
            // Default handler for every test in this class; the panel-zone test replaces it with
            // its own handler.
            DialogDriver.Handler = Answer<Form>(m_messages, f => { }, null);
        }

        public void Dispose()
        {
            SteelSystemCommon.Instance.LoadXml(TestHost.AddInFolder);
            Directory.Delete(m_dir, true);
        }

        /// <summary>A project as the detailing program's start makes it: two columns, a girder between their heads and a brace.</summary>
        private Document Project(string name)
        {
            Document doc = TestHost.Session.OpenDocument(name);
            string file = Path.Combine(m_dir, "start.cst");
            // The start file has five nodes and three S columns: two on the ground at X 0 and
            // 6000, and one stacked on the X 0 column up to 7000. A girder joins the two 3500
            // nodes and a brace runs from node 1 to node 4, and each column's ends are also given
            // as extension-property points.
            File.WriteAllText(file,
                "<ST_BRIDGE xmlns=\"https://www.building-smart.or.jp/dl\" version=\"2.0.2\"><StbCommon project_name=\"" + name + "\"/><StbModel>" +
                "<StbNodes><StbNode id=\"1\" X=\"0\" Y=\"0\" Z=\"0\"/><StbNode id=\"2\" X=\"6000\" Y=\"0\" Z=\"0\"/>" +
                "<StbNode id=\"3\" X=\"0\" Y=\"0\" Z=\"3500\"/><StbNode id=\"4\" X=\"6000\" Y=\"0\" Z=\"3500\"/><StbNode id=\"5\" X=\"0\" Y=\"0\" Z=\"7000\"/></StbNodes>" +
                "<StbAxes><StbX_Axis id=\"1\" name=\"X1\" distance=\"0\"/><StbX_Axis id=\"2\" name=\"X2\" distance=\"6000\"/><StbY_Axis id=\"3\" name=\"Y1\" distance=\"0\"/></StbAxes>" +
                "<StbStories><StbStory id=\"1\" name=\"1FL\" height=\"0\"><StbNodeid_List><StbNodeid id=\"1\"/><StbNodeid id=\"2\"/></StbNodeid_List></StbStory>" +
                "<StbStory id=\"2\" name=\"2FL\" height=\"3500\"><StbNodeid_List><StbNodeid id=\"3\"/><StbNodeid id=\"4\"/></StbNodeid_List></StbStory>" +
                "<StbStory id=\"3\" name=\"3FL\" height=\"7000\"><StbNodeid_List><StbNodeid id=\"5\"/></StbNodeid_List></StbStory></StbStories>" +
                "<StbMembers><StbColumns><StbColumn id=\"1\" name=\"C1\" id_node_bottom=\"1\" id_node_top=\"3\" id_section=\"10\" kind_structure=\"S\"/>" +
                "<StbColumn id=\"2\" name=\"C1\" id_node_bottom=\"2\" id_node_top=\"4\" id_section=\"10\" kind_structure=\"S\"/>" +
                "<StbColumn id=\"3\" name=\"C1\" id_node_bottom=\"3\" id_node_top=\"5\" id_section=\"10\" kind_structure=\"S\"/></StbColumns>" +
                "<StbGirders><StbGirder id=\"1\" name=\"G1\" id_node_start=\"3\" id_node_end=\"4\" id_section=\"11\" kind_structure=\"S\"/></StbGirders>" +
                "<StbBraces><StbBrace id=\"1\" name=\"V1\" id_node_start=\"1\" id_node_end=\"4\" id_section=\"12\" kind_structure=\"S\"/></StbBraces></StbMembers>" +
                "<StbSections><StbSecColumn_S id=\"10\" name=\"C1\"><StbSecSteelFigureColumn_S><StbSecSteelColumn_S_Same shape=\"BX-400x19\" strength_main=\"BCR295\"/></StbSecSteelFigureColumn_S></StbSecColumn_S>" +
                "<StbSecBeam_S id=\"11\" name=\"G1\"><StbSecSteelFigureBeam_S><StbSecSteelBeam_S_Straight shape=\"H-600x200x11x17\" strength_main=\"SN490B\"/></StbSecSteelFigureBeam_S></StbSecBeam_S>" +
                "<StbSecBrace_S id=\"12\" name=\"V1\"><StbSecSteelFigureBrace_S><StbSecSteelBrace_S_Same shape=\"FB-9x65\" strength_main=\"SS400\"/></StbSecSteelFigureBrace_S></StbSecBrace_S>" +
                "<StbSecSteel><StbSecRoll-BOX name=\"BX-400x19\" type=\"BCR\" A=\"400\" B=\"400\" t=\"19\" r=\"47.5\"/>" +
                "<StbSecRoll-H name=\"H-600x200x11x17\" type=\"H\" A=\"600\" B=\"200\" t1=\"11\" t2=\"17\" r=\"13\"/>" +
                "<StbSecFlatBar name=\"FB-9x65\" B=\"65\" t=\"9\"/></StbSecSteel></StbSections></StbModel>" +
                Edge(1, "bottom_edge_", 0, 0) + Edge(1, "top_edge_", 0, 3500) + Edge(2, "bottom_edge_", 6000, 0) + Edge(2, "top_edge_", 6000, 3500) +
                Edge(3, "bottom_edge_", 0, 3500) + Edge(3, "top_edge_", 0, 7000) + "</ST_BRIDGE>");
            // Imported as a new file in AutoCreate mode with DirectShape details, as the detailing
            // program's start does; the returned name is parsed back into ErrorCode and must have
            // the value 0.
            string code = SteelImportTests.Import(SteelImportTests.Importer(doc, "AutoCreate", true), file, true, SteelSystemCommon.ExecuteMode.SkeletonCst);
            Assert.Equal(0, (int)Enum.Parse(typeof(App).Assembly.GetType("CreateSteelDetail.SteelImport+ErrorCode"), code));
            // The project is placed in m_dir, where the commands put link files named after it,
            // such as Detail_Import.cst for the project "Detail".
            doc.PathName = Path.Combine(m_dir, name + ".rvt");
            return doc;
        }

        /// <summary>A column end as the detailing program gives it: three extension properties (key + X, Y, Z).</summary>
        private static string Edge(int column, string key, double x, double z)
        {
            return SteelImportTests.Point("StbColumn", column, key, x, 0, z);
        }

        private static FamilyInstance[] Columns(Document doc)
        {
            // Sorting by X + Z of each insertion point gives a fixed order in feet: the X 0 ground
            // column (0), the X 0 upper column (3500 mm) and the X 6000 column (6000 mm). So index
            // 2 is the right-hand column, and indexes 0 and 1 are the two stacked left-hand ones.
            return new FilteredElementCollector(doc).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().Where(f => f.Symbol.FamilyName == "S柱_角形鋼管")
                .OrderBy(c => ((LocationPoint)c.Location).Point.X + ((LocationPoint)c.Location).Point.Z).ToArray();
        }

        /// <summary>The X of the middle of each base plate (family) the import made, to 100 mm, in order.</summary>
        private static double[] BasePlates(Document doc)
        {
            // Instances whose names start with "BP" are counted; each bounding-box midpoint is
            // turned from feet to mm and rounded to 100, so a midpoint of 19.685 ft gives 6000.
            return new FilteredElementCollector(doc).OfClass(typeof(FamilyInstance)).Where(d => d.Name.StartsWith("BP")).Select(d => d.get_BoundingBox(null))
                .Select(b => Math.Round((b.Min.X + b.Max.X) / 2 * 304.8 / 100) * 100).OrderBy(x => x).ToArray();
        }

        [Fact]
        public void SteelDetail_ImportsTheDetailsTheDetailingProgramReturns()
        {
            Document doc = Project("Detail");
            Assert.Equal(Result.Succeeded, Run(Behind("SteelDetail", doc)));
            Assert.Equal("鉄骨詳細の作成が終了しました。", m_messages.Last());
            // a base plate under each column section the detailing program gave one, each its own assembly
            Assert.Equal(new[] { 0.0, 0.0, 6000.0 }, BasePlates(doc));
            // Three assemblies, sorted by name, one for each base plate above.
            Assert.Equal(new[] { "BPL1", "BPL2", "BPL3" }, new FilteredElementCollector(doc).OfClass(typeof(AssemblyInstance)).Select(a => a.Name).OrderBy(n => n));

            // the detailing program cannot write its link file: its error is reported, nothing is imported
            string import = Path.Combine(m_dir, "Detail_Import.cst");
            // File.Delete does nothing when the link file is absent, and the directory created
            // under that name keeps the path from being written as a file.
            File.Delete(import);
            Directory.CreateDirectory(import);
            // The same document is run through the command a second time; this time it must fail.
            Assert.Equal(Result.Failed, Run(Behind("SteelDetail", doc)));
            Assert.StartsWith("詳細プログラムの処理中にエラーが発生しました。", m_messages.Last());
        }

        [Fact]
        public void InputBaseArrangement_PlacesABaseAtThePickedColumnOnly()
        {
            Document doc = Project("Base");
            // QueuePick hands the X 6000 column to the command's next pick, so only that column is
            // chosen.
            TestHost.Session.UIApplication.ActiveUIDocument.Selection.QueuePick(Columns(doc)[2].Id);
            Assert.Equal(Result.Succeeded, Run(Behind("InputBaseArrangement", doc)));
            Assert.Equal("ベースの配置が終了しました。", m_messages.Last());
            // A single plate, at 6000, also shows that the project import itself added none.
            Assert.Equal(new[] { 6000.0 }, BasePlates(doc));
        }

        [Fact]
        public void InputShiguchiArrangement_StoresTheTolerancesTheDialogTakes_ReportsAFailingCommonSpecCheck_AndAddsPanelZones()
        {
            Document doc = Project("Pz");
            FamilyInstance[] columns = Columns(doc);
            // The dialog saves its tolerances into the add-in folder's settings file, so that
            // file's text is kept here and written back in finally, whatever the asserts do.
            string settings = Path.Combine(TestHost.AddInFolder, SteelSystemCommon.XmlFileName);
            string saved = File.ReadAllText(settings);
            // the common spec's command file is not in the detailing program's folder
            SteelSystemCommon.Instance.SaveParam(m_dir, SteelSystemCommon.ParamKey.DETAIL_CMD_FILE, "none.txt", false, null);
            // Message boxes are recorded and closed with OK; every other form shown is treated as
            // the tolerance dialog.
            DialogDriver.Handler = form =>
            {
                if (DialogDriver.IsMessageBox(form))
                {
                    m_messages.Add(DialogDriver.MessageBoxText(form));
                    DialogDriver.Press(form, DialogResult.OK);
                    return;
                }
                // pressed from the dialog's own loop, so that the message box the check opens is answered too
                form.BeginInvoke(new MethodInvoker(() =>
                {
                    // The common-spec check is clicked first, so its failure on none.txt shows an
                    // error box while the dialog is still open; then the three tolerances are
                    // typed and OK closes the dialog.
                    DialogDriver.Controls(form).OfType<Button>().First(b => b.Name == "btnComChk").PerformClick();
                    DialogDriver.Controls(form).OfType<TextBox>().First(t => t.Name == "txtUpper").Text = "300";
                    DialogDriver.Controls(form).OfType<TextBox>().First(t => t.Name == "txtLower").Text = "400";
                    DialogDriver.Controls(form).OfType<TextBox>().First(t => t.Name == "txtHorizontal").Text = "200";
                    DialogDriver.Controls(form).OfType<Button>().First(b => b.Name == "btnOK").PerformClick();
                }));
            };
            // Both X 0 columns are queued for the command's selection.
            TestHost.Session.UIApplication.ActiveUIDocument.Selection.QueuePick(columns[0].Id, columns[1].Id);
            try
            {
                Assert.Equal(Result.Succeeded, Run(Behind("InputShiguchiArrangement", doc)));
                // Reloading from the add-in folder reads what the dialog saved to disk rather than
                // the values in memory.
                SteelSystemCommon.Instance.LoadXml(TestHost.AddInFolder);
                Assert.Equal(new[] { "300", "400", "200" }, new[] { SteelSystemCommon.ParamKey.PZ_UPPER_ALW, SteelSystemCommon.ParamKey.PZ_LOWER_ALW,
                    SteelSystemCommon.ParamKey.PZ_HORIZONTAL_ALW }.Select(k => SteelSystemCommon.Instance.GetParamValue(k)));
            }
            finally
            {
                File.WriteAllText(settings, saved);
            }
            // The failed check's box is the first message, yet the command still succeeds and
            // finishes.
            Assert.Equal("詳細プログラムの処理中にエラーが発生しました。", m_messages[0]);
            // the panel zones the detailing program gave the two picked columns: their diaphragms and drums, each zone an assembly
            Assert.Equal(4, new FilteredElementCollector(doc).OfClass(typeof(FamilyInstance)).Count(d => d.Name.StartsWith("DA")));
            Assert.Equal(2, new FilteredElementCollector(doc).OfClass(typeof(FamilyInstance)).Count(d => d.Name.StartsWith("PZB")));
            Assert.Equal(new[] { "PZ1", "PZ2" }, new FilteredElementCollector(doc).OfClass(typeof(AssemblyInstance)).Select(a => a.Name).OrderBy(n => n));
            Assert.Equal("仕口の配置が終了しました。", m_messages.Last());
        }
    }
}
