using System;
using System.Collections.Generic;
using System.IO;
using CalStbCLI;
using Xunit;

namespace CreateSteelDetail.Tests
{
    /// <summary>
    /// The ST-Bridge link file as the CalStbCLI stand-in writes and reads it: what the export adds
    /// comes back from a saved file through the getters the import uses.
    /// </summary>
    public class StbLinkFileTests : IDisposable
    {
        private const string Identifier = "PelletoRevitExport";
        private readonly string m_file = Path.Combine(Path.GetTempPath(), "stb-" + Guid.NewGuid().ToString("N") + ".stb");

        public void Dispose()
        {
            if (File.Exists(m_file)) File.Delete(m_file);
        }

        /// <summary>A column and a girder on three nodes, with a story and an axis, saved to m_file.</summary>
        private void SaveSmallModel()
        {
            var stb = new CCalStbManagerCLI();
            Assert.True(stb.SetCommon("guid-1", "Tower", "RevitToSkelton", null, null));
            int n1 = stb.AddNode(0, 0, 0, false, KIND_NODE_CLI.NORMAL.ToString(), int.MinValue);
            int n2 = stb.AddNode(0, 0, 3500, false, KIND_NODE_CLI.NORMAL.ToString(), int.MinValue);
            int n3 = stb.AddNode(6000, 0, 3500, false, KIND_NODE_CLI.NORMAL.ToString(), int.MinValue);
            Assert.Equal(n2, stb.FindNode(0, 0, 3499.5, 1.0));
            Assert.Equal(-1, stb.FindNode(100, 0, 0, 1.0));

            int col = stb.AddColumn("C1", n1, n2, 90, 1, KIND_STRUCTURE_CLI.S.ToString(), 0, 0, 0, 0, 0, 0, 0, 0,
                                    double.MinValue, double.MinValue, double.MinValue, double.MinValue,
                                    KIND_CONDITION_CLI.JOINT_RIGID.ToString(), KIND_CONDITION_CLI.JOINT_PIN.ToString(),
                                    double.MinValue, 900, null, null);
            int gir = stb.AddGirder("G1", n2, n3, 0, 2, KIND_STRUCTURE_CLI.S.ToString(), false, 0, 0, 0, 0, -100, 0, 0, -100,
                                    double.MinValue, double.MinValue, double.MinValue, double.MinValue, null, null,
                                    double.MinValue, double.MinValue, double.MinValue, double.MinValue, null, null, null, null,
                                    null, null, null, null, 0, 0, 0, 0, 0);
            Assert.Equal(-1, stb.AddBrace("B1", n1, 99, 0, 3, "S", null, null, null, 0, 0, null, null, 0, 0, 0, 0, 0, 0));
            Assert.True(stb.AddExtPropValue(Identifier, "StbColumn", col, "ElementId", 4711));
            Assert.True(stb.AddExtPropValue(Identifier, "StbGirder", gir, "ElementId", 4712));
            Assert.Equal(1, stb.AddStory(3500, "GENERAL", new List<int> { n2, n3 }, "2FL", null));
            Assert.Equal(1, stb.AddXAxis(0, new List<int> { n1, n2 }, "X1"));
            Assert.True(stb.Save(m_file));
        }

        [Fact]
        public void SavedModel_ReadsBackThroughTheImportGetters()
        {
            SaveSmallModel();
            var stb = new CCalStbManagerCLI();
            Assert.True(stb.Load(m_file));
            Assert.Equal("Tower", stb.GetRoot().GetCommon().GetProjectName());
            CCalStbModelCLI model = stb.GetRoot().GetModel();

            CCalStbColumnCLI column = Assert.Single(model.GetMembers().GetColumns().GetColumns());
            Assert.Equal(90, column.GetRotate());
            Assert.Equal("S", column.GetKindStructure());
            Assert.Equal(3500, model.GetNodes().GetNode(column.GetIdNodeTop()).GetZ());
            Assert.Equal("JOINT_RIGID", column.GetConditionBottom());
            Assert.Equal(900, column.GetJointBottom());
            Assert.True(CCalStbManagerCLI.IsDBLMIN(column.GetJointTop()));
            Assert.Equal(4711, column.GetExtProperty("ElementId", Identifier).GetIntValue());
            Assert.Null(column.GetExtProperty("ElementId", "OtherApp"));

            CCalStbGirderCLI girder = Assert.Single(model.GetMembers().GetGirders().GetGirders());
            Assert.Equal(-100, girder.GetOffsetEndZ());
            Assert.Equal("4712", stb.GetExtProperty("StbGirder", girder.GetId(), "ElementId", Identifier).GetValue());
            Assert.Empty(model.GetMembers().GetBraces().GetBraces());

            CCalStbStoryCLI story = Assert.Single(model.GetStories().GetStories());
            Assert.Equal(2, story.GetNodeidList().GetNodeids().Count);
            Assert.Equal("X1", Assert.Single(model.GetAxes().GetXAxes()).GetName());
        }

        [Fact]
        public void Sections_GiveTheSteelShapeByPosition()
        {
            File.WriteAllText(m_file,
                "<ST_BRIDGE xmlns=\"https://www.building-smart.or.jp/dl\" version=\"2.0.2\"><StbModel><StbSections>" +
                "<StbSecBeam_S id=\"2\" name=\"G1\"><StbSecSteelFigureBeam_S>" +
                "<StbSecSteelBeam_S_Haunch pos=\"START\" shape=\"H-600\" strength_main=\"SN490B\"/>" +
                "<StbSecSteelBeam_S_Haunch pos=\"CENTER\" shape=\"H-500\" strength_main=\"SN490B\"/>" +
                "</StbSecSteelFigureBeam_S></StbSecBeam_S>" +
                "<StbSecColumn_RC id=\"3\" name=\"C1\"><StbSecFigureColumn_RC><StbSecColumn_RC_Rect width_X=\"600\" width_Y=\"750\"/></StbSecFigureColumn_RC></StbSecColumn_RC>" +
                "<StbSecSteel><StbSecRoll-H name=\"H-600\" type=\"H\" A=\"600\" B=\"200\" t1=\"11\" t2=\"17\" r=\"13\"/></StbSecSteel>" +
                "</StbSections></StbModel></ST_BRIDGE>");
            var stb = new CCalStbManagerCLI();
            Assert.True(stb.Load(m_file));
            CCalStbSectionsCLI sections = stb.GetRoot().GetModel().GetSections();

            CCalStbSecBeamSCLI beam = sections.GetSecBeamS(2);
            Assert.Null(beam.FindSecSteelBeam(CCalStbConstCLI.STB_POS_ALL_CLI));
            Assert.Null(beam.FindSecSteelBeam(CCalStbConstCLI.STB_POS_END_CLI));
            Assert.Equal("H-500", beam.FindSecSteelBeam(CCalStbConstCLI.STB_POS_CENTER_CLI).GetShape());

            CCalStbSecAbstractCLI shape = sections.GetSecSteel().FindSecSteel("H-600");
            Assert.Equal(SEC_STEEL_ENUM_CLI.SEC_STEEL_H, shape.GetKind());
            double[] size = new double[6];
            Assert.Equal("H-600", shape.Get("", size, out int count));
            Assert.Equal(5, count);
            Assert.Equal(new double[] { 600, 200, 11, 17, 13, 0 }, size);
            Assert.Null(sections.GetSecSteel().FindSecSteel("H-500"));

            double w = 0, d = 0, u3 = 0, u4 = 0;
            Assert.Equal(2, sections.GetSecColumnRC(3).GetSecFigure().GetSize(ref w, ref d, ref u3, ref u4));
            Assert.Equal(750, d);
            Assert.Null(sections.GetSecColumnS(3));
        }

        [Fact]
        public void Load_RefusesAFileThatIsNotStBridge()
        {
            File.WriteAllText(m_file, "<CCalBrepManagerCLI/>");
            Assert.False(new CCalStbManagerCLI().Load(m_file));
            Assert.False(new CCalStbManagerCLI().Load(m_file + ".missing"));
        }

        [Fact]
        public void CbrFile_GivesSolidsFacesAndKeyPlans()
        {
            File.WriteAllText(m_file,
                "<CCalBrepManagerCLI Version=\"101\" TouriMax=\"12000 8000\">" +
                "<CCalBrepKeyPlanCLI Name=\"2節\" Type=\"0\"><CCalBrepVertexCLI X=\"0\" Y=\"0\" Z=\"3500\"/></CCalBrepKeyPlanCLI>" +
                "<CCalBrepSolidCLI Id=\"7\" Buhinno=\"17\" SizeStr=\"M20\" KaiNo=\"0\" Origin=\"10 20 30\" Buzaiz=\"1 0 0 0 1 0 0 0 1\">" +
                "<CCalBrepShellCLI><CCalBrepFaceCLI><CCalBrepLoopCLI Inner=\"true\">" +
                "<CCalBrepVertexCLI X=\"0\" Y=\"0\" Z=\"0\"/><CCalBrepVertexCLI X=\"5\" Y=\"6\" Z=\"7\"/>" +
                "</CCalBrepLoopCLI></CCalBrepFaceCLI></CCalBrepShellCLI></CCalBrepSolidCLI></CCalBrepManagerCLI>");
            var cbr = new CCalBrepManagerCLI();
            Assert.True(cbr.Load(m_file));
            Assert.Equal(101U, cbr.GetVersion());
            Assert.Equal(1, cbr.GetSolidCount());
            Assert.Null(cbr.GetSolid(1));

            CCalBrepSolidCLI solid = cbr.GetSolid(0);
            Assert.Equal("2節", cbr.GetKeyPlan(solid.GetKaiNo()).GetName());
            double x = 0, y = 0, z = 0;
            solid.GetOrigin(ref x, ref y, ref z);
            Assert.Equal(30, z);
            CCalBrepLoopCLI loop = solid.GetOuter().GetFace(0).GetLoop(0);
            Assert.True(loop.GetInner());
            loop.GetVertex(1).GetPoint(ref x, ref y, ref z);
            Assert.Equal(new[] { 5.0, 6.0, 7.0 }, new[] { x, y, z });

            double minX = -1, minY = -1, maxX = 0, maxY = 0;
            cbr.GetTouriMinMax(ref minX, ref minY, ref maxX, ref maxY);
            Assert.Equal(new[] { -1.0, -1.0, 12000.0, 8000.0 }, new[] { minX, minY, maxX, maxY });
        }
    }
}
