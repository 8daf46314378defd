using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using RevitHost;
using RvCommon;
using Xunit;

namespace CreateSteelDetail.Tests
{
    /// <summary>
    /// The import jobs: the detailing program's start (SteelImportSkeleton, ungated) on the example link file
    /// and CBR file of tests/CreateSteelDetail.Tests/Link, and the re-import of a saved project (ImportEditTest).
    /// </summary>
    public class ImportJobTests : IDisposable
    {
        private readonly string m_dir = Path.Combine(Path.GetTempPath(), "link-" + Guid.NewGuid().ToString("N"));
        private readonly List<string> m_messages = new List<string>();
        private readonly string m_settings = File.ReadAllText(Path.Combine(TestHost.AddInFolder, SteelSystemCommon.XmlFileName));

        public ImportJobTests()
        {
            Directory.CreateDirectory(m_dir);
            DialogDriver.Start();
            // the detailing program's family folder, as the add-in's first start sets it
            SteelSystemCommon.Instance.LoadXml(TestHost.AddInFolder);
            SteelSystemCommon.Instance.SaveParam(TestHost.AddInFolder, SteelSystemCommon.ParamKey.FAMILY_PATH, Path.Combine(TestHost.SfxHome, "Family"), false, null);
        }

        public void Dispose()
        {
            DialogDriver.Handler = null;
            SteelDetailOption.Instance.CreateAssembly = true;
            File.WriteAllText(Path.Combine(TestHost.AddInFolder, SteelSystemCommon.XmlFileName), m_settings);
            SteelSystemCommon.Instance.LoadXml(TestHost.AddInFolder);
            Directory.Delete(m_dir, true);
        }

        private static string Example(string name)
        {
            return Path.Combine(TestHost.SfxHome, "..", "..", "tests", "CreateSteelDetail.Tests", "Link", name);
        }

        /// <summary>The example link file with the add-in's extension identifier; top: the height of the second floor's nodes (mm); ids: extension properties added.</summary>
        private string LinkFile(string name, int top = 3500, string ids = "")
        {
            string text = File.ReadAllText(Example("Frame.cst")).Replace("{ExtIdentifier}", RvSteel.RvSTBridge.ExtIdentifier)
                .Replace("Z=\"3500\"", "Z=\"" + top + "\"").Replace("value=\"3500\"", "value=\"" + top + "\"").Replace("</ST_BRIDGE>", ids + "</ST_BRIDGE>");
            string file = Path.Combine(m_dir, name);
            File.WriteAllText(file, text);
            return file;
        }

        /// <summary>The dialog of type TForm is filled and its button pressed; message boxes are noted and answered OK.</summary>
        private void Answer<TForm>(Action<TForm> fill, string button) where TForm : Form
        {
            DialogDriver.Handler = TestHost.Answer(m_messages, fill, button);
        }

        /// <summary>The detailing program's start, as Revit starts the command (SteelImportSkeleton checks no licence).</summary>
        private Result StartImport(string cst, string cbr)
        {
            Answer<SteelImportSkeletonDlg>(f => { f.CstPath = cst; f.CbrPath = cbr; }, "btnOK");
            return TestHost.Start("SteelImportSkeleton");
        }

        private static List<T> All<T>(Document doc) where T : Element
        {
            return new FilteredElementCollector(doc).OfClass(typeof(T)).Cast<T>().ToList();
        }

        [Fact]
        public void LinkImport_CreatesTheMembersAndTheCbrPartsNotInTheLinkFile()
        {
            Document doc = TestHost.Session.OpenDocument("Frame");
            // a second girder of another section, on the first floor
            string cst = LinkFile("Frame.cst");
            File.WriteAllText(cst, File.ReadAllText(cst).Replace("</StbGirders>", "<StbGirder id=\"2\" name=\"G2\" id_node_start=\"1\" id_node_end=\"2\" id_section=\"12\" kind_structure=\"S\"/></StbGirders>")
                .Replace("</StbSecSteel>", "<StbSecRoll-H name=\"H-500x200x10x16\" type=\"H\" A=\"500\" B=\"200\" t1=\"10\" t2=\"16\" r=\"13\"/></StbSecSteel>")
                .Replace("<StbSecSteel>", "<StbSecBeam_S id=\"12\" name=\"G2\"><StbSecSteelFigureBeam_S><StbSecSteelBeam_S_Straight shape=\"H-500x200x10x16\" strength_main=\"SN490B\"/></StbSecSteelFigureBeam_S></StbSecBeam_S><StbSecSteel>"));
            Assert.Equal(Result.Succeeded, StartImport(cst, Example("Frame.cbr")));
            Assert.Equal("連携データ インポート処理が終了しました。", Assert.Single(m_messages));

            Assert.Equal(new[] { "S柱_角形鋼管", "S柱_角形鋼管", "S梁_H形鋼", "S梁_H形鋼" }, All<FamilyInstance>(doc).Select(f => f.Symbol.FamilyName).OrderBy(n => n));
            // each girder has the type of its own section
            Assert.Equal(new[] { 500.0, 600.0 }, All<FamilyInstance>(doc).Where(f => f.Symbol.FamilyName == "S梁_H形鋼").Select(f => Math.Round(f.Symbol.LookupParameter("H").AsDouble() * 304.8)).OrderBy(h => h));
            // the girder's splice plates come from the link file; of the CBR's parts only the erection piece, as the
            // column is the link file's, in its product's assembly
            Assert.Equal(8, All<DirectShape>(doc).Count(d => d.Name.StartsWith("SP")));
            DirectShape piece = All<DirectShape>(doc).Single(d => !d.Name.StartsWith("SP"));
            AssemblyInstance product = All<AssemblyInstance>(doc).Single(a => a.Name != "GJ1");
            Assert.Equal(new[] { piece.Id }, product.GetMemberIds());
            Assert.Equal("1節C1", product.AssemblyTypeName);
            // the mapping names the connection tag's family
            Assert.DoesNotContain("構造接合タグのファミリ定義の取得に失敗しました。", File.ReadAllText(Path.Combine(m_dir, "Frame_SkeletonCst_Skeleton.log"), System.Text.Encoding.GetEncoding("Shift_JIS")));
        }

        [Fact]
        public void AFailingCbrUndoesTheWholeImport_AndAMissingLinkFileImportsNothing()
        {
            Document doc = TestHost.Session.OpenDocument("FrameFails");
            string bad = Path.Combine(m_dir, "bad.cbr");
            File.WriteAllText(bad, "<none/>");
            Assert.Equal(Result.Succeeded, StartImport(LinkFile("Frame.cst"), bad));
            Assert.Contains("bad.cbr", m_messages[0]);
            Assert.Empty(All<FamilyInstance>(doc));
            Assert.Empty(All<Grid>(doc));

            m_messages.Clear();
            Assert.Equal(Result.Succeeded, StartImport(Path.Combine(m_dir, "none.cst"), string.Empty));
            Assert.Equal("連携データ インポート処理が終了しました。", Assert.Single(m_messages));
            Assert.DoesNotContain(All<Level>(doc), l => l.Name == "2FL");
        }
    

        [Fact]
        public void ImportEditTest_ReimportsTheProjectsImportFile_WithTheOptionsOfItsDialog()
        {
            Document doc = TestHost.Session.OpenDocument("Edit");
            doc.PathName = Path.Combine(m_dir, "Edit.rvt");
            Assert.Equal(Result.Succeeded, StartImport(LinkFile("Frame.cst"), string.Empty));
            string ids = string.Concat(All<FamilyInstance>(doc).OrderBy(f => f.Symbol.FamilyName).ThenBy(f => f.GetTransform().Origin.X).Select((f, i) =>
                string.Format("<CCalStbExtPropertyCLI identifier=\"{0}\" object_name=\"{1}\" id_object=\"{2}\" key=\"ElementId\" value=\"{3}\"/>",
                    RvSteel.RvSTBridge.ExtIdentifier, i < 2 ? "StbColumn" : "StbGirder", i < 2 ? i + 1 : 1, f.Id)));
            LinkFile("Edit_Import.cst", 3500, ids);

            // details as families (the default): the splice's plates and bolts replace the link import's, without the assembly the dialog turns off
            Answer<SteelDetailOptionDlg>(f => DialogDriver.Controls(f).OfType<CheckBox>().First(c => c.Name == "chkAssembly").Checked = false, "btnOK");
            Assert.Equal(Result.Succeeded, TestHost.Run(TestHost.Behind("ImportEditTest", doc)));
            Assert.False(SteelDetailOption.Instance.CreateAssembly);
            Assert.Empty(All<DirectShape>(doc));
            Assert.Equal(8, All<FamilyInstance>(doc).Count(f => f.Symbol.FamilyName == "S継手_スプライスPL"));
            Assert.Equal(4, All<FamilyInstance>(doc).Count(f => f.Symbol.FamilyName == "S高力ボルト"));
            Assert.Empty(All<AssemblyInstance>(doc));
        }
    }
}
