using System;
using System.Collections.Generic;
using System.IO;
using Autodesk.Revit.DB;
using CalStbCLI;
using RvSteel;
using Xunit;

namespace CreateSteelDetail.Tests
{
    /// <summary>
    /// RvSTBridge: the members of a link file returned by the detailing program, with their end
    /// points, Revit element ids and sections, as the import reads them.
    /// </summary>
    public class StbBridgeTests : IDisposable
    {
        private readonly string m_file = Path.Combine(Path.GetTempPath(), "stbridge-" + Guid.NewGuid().ToString("N") + ".stb");

        public void Dispose()
        {
            if (File.Exists(m_file)) File.Delete(m_file);
        }

        private static readonly string Ext = "<CCalStbExtPropertyCLI identifier=\"" + RvSTBridge.ExtIdentifier + "\" object_name=\"";

        private static readonly string Model =
            "<ST_BRIDGE xmlns=\"https://www.building-smart.or.jp/dl\" version=\"2.0.2\"><StbModel>" +
            "<StbNodes><StbNode id=\"1\" X=\"0\" Y=\"0\" Z=\"0\"/><StbNode id=\"2\" X=\"0\" Y=\"0\" Z=\"3500\"/>" +
            "<StbNode id=\"3\" X=\"6000\" Y=\"0\" Z=\"3500\"/></StbNodes>" +
            "<StbMembers>" +
            "<StbColumns><StbColumn id=\"1\" name=\"C1\" id_node_bottom=\"1\" id_node_top=\"2\" rotate=\"90\" id_section=\"10\" kind_structure=\"S\" offset_X=\"50\"/>" +
            "<StbColumn id=\"2\" name=\"C2\" id_node_bottom=\"1\" id_node_top=\"2\" id_section=\"10\" kind_structure=\"S\"/></StbColumns>" +
            "<StbGirders><StbGirder id=\"1\" name=\"G1\" id_node_start=\"2\" id_node_end=\"3\" id_section=\"11\" kind_structure=\"S\" offset_start_Z=\"-100\" offset_end_Z=\"-100\"/></StbGirders>" +
            "<StbBraces><StbBrace id=\"1\" name=\"V1\" id_node_start=\"1\" id_node_end=\"3\" id_section=\"12\" kind_structure=\"S\"/></StbBraces>" +
            "</StbMembers>" +
            "<StbSections>" +
            "<StbSecColumn_S id=\"10\" name=\"C1\"><StbSecSteelFigureColumn_S><StbSecSteelColumn_S_Same shape=\"BX-400x19\" strength_main=\"BCR295\"/></StbSecSteelFigureColumn_S></StbSecColumn_S>" +
            "<StbSecBeam_S id=\"11\" name=\"G1\"><StbSecSteelFigureBeam_S><StbSecSteelBeam_S_Straight shape=\"H-600x200x11x17\" strength_main=\"SN490B\"/></StbSecSteelFigureBeam_S></StbSecBeam_S>" +
            "<StbSecBrace_S id=\"12\" name=\"V1\"><StbSecSteelFigureBrace_S><StbSecSteelBrace_S_NotSame pos=\"BOTTOM\" shape=\"FB-9x65\" strength_main=\"SS400\"/>" +
            "<StbSecSteelBrace_S_NotSame pos=\"TOP\" shape=\"FB-9x65\" strength_main=\"SS400\"/></StbSecSteelFigureBrace_S></StbSecBrace_S>" +
            "<StbSecSteel><StbSecRoll-BOX name=\"BX-400x19\" type=\"BCR\" A=\"400\" B=\"400\" t=\"19\" r=\"47.5\"/>" +
            "<StbSecRoll-H name=\"H-600x200x11x17\" type=\"H\" A=\"600\" B=\"200\" t1=\"11\" t2=\"17\" r=\"13\"/>" +
            "<StbSecFlatBar name=\"FB-9x65\" B=\"65\" t=\"9\"/></StbSecSteel>" +
            "</StbSections></StbModel>" +
            Ext + "StbColumn\" id_object=\"1\" key=\"ElementId\" value=\"4711\"/>" +
            Ext + "StbGirder\" id_object=\"1\" key=\"ElementId\" value=\"4712\"/>" +
            Ext + "StbGirder\" id_object=\"1\" key=\"web_edge_start_X\" value=\"10\"/>" +
            Ext + "StbGirder\" id_object=\"1\" key=\"web_edge_start_Y\" value=\"0\"/>" +
            Ext + "StbGirder\" id_object=\"1\" key=\"web_edge_start_Z\" value=\"3200\"/>" +
            Ext + "StbBrace\" id_object=\"1\" key=\"ElementId\" value=\"4713\"/>" +
            "</ST_BRIDGE>";

        [Fact]
        public void GetStbModelInfo_ReadsMembersWithTheirElementIdsAndSections()
        {
            File.WriteAllText(m_file, Model);
            var stb = new CCalStbManagerCLI();
            Assert.True(stb.Load(m_file));
            var columns = new List<RvSTBridge.StbColumnInfo>();
            var girders = new List<RvSTBridge.StbGirderInfo>();
            var braces = new List<RvSTBridge.StbBraceInfo>();

            Assert.Equal(0, RvSTBridge.GetStbModelInfo(ref columns, ref girders, ref braces, stb.GetRoot().GetModel()));

            // C2 has no ElementId property and is dropped.
            RvSTBridge.StbColumnInfo column = Assert.Single(columns);
            Assert.Equal(4711, column.nElemId);
            Assert.Equal(Math.PI / 2, column.dSecRot, 9);
            Assert.True(column.edgePnt[0].IsAlmostEqualTo(new XYZ(50, 0, 0)));
            Assert.True(column.edgePnt[1].IsAlmostEqualTo(new XYZ(50, 0, 3500)));
            RvSTBridge.StbSecInfo colSec = Assert.Single(column.vSecInfo);
            Assert.Equal(SEC_STEEL_ENUM_CLI.SEC_STEEL_BOX, colSec.secKind);
            Assert.Equal("BCR295", colSec.sStrength);
            Assert.Equal(new double[] { 400, 400, 19, 47.5, 0, 0 }, colSec.dSize);

            // The girder's start comes from its extension properties, its end from node plus offset.
            RvSTBridge.StbGirderInfo girder = Assert.Single(girders);
            Assert.Equal(4712, girder.nElemId);
            Assert.True(girder.edgePnt[0].IsAlmostEqualTo(new XYZ(10, 0, 3200)));
            Assert.True(girder.edgePnt[1].IsAlmostEqualTo(new XYZ(6000, 0, 3400)));
            Assert.Equal("H-600x200x11x17", Assert.Single(girder.vSecInfo).sName);

            RvSTBridge.StbBraceInfo brace = Assert.Single(braces);
            Assert.Equal(4713, brace.nElemId);
            Assert.Equal(2, brace.vSecInfo.Count);
            Assert.Equal(SEC_STEEL_ENUM_CLI.SEC_STEEL_FB, brace.vSecInfo[0].secKind);
        }
    }
}
