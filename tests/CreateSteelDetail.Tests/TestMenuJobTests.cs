/*
 * Runs the add-in's test and sample commands against documents opened in the shared TestHost
 * session and checks the model and the message-box text that results. Each test builds its
 * members, analytical lines or sketch planes in committed transactions, queues the picks and
 * dialog answers a command will take, and only then runs the command. Gated commands go through
 * ExecuteMain with the test's document set on them; the others go through Execute on the active
 * document. Message-box text is collected per test in the order shown, so the position of each
 * assertion depends on the order of the runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.Modelling;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Steel;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.Structure.StructuralSections;
using Autodesk.Revit.UI;
using RevitHost;
using Xunit;

namespace CreateSteelDetail.Tests
{
    /// <summary>
    /// The test menu's test and sample commands and the Advance Steel end cut, each group on a model
    /// built here; gated commands behind the licence gate, the others as Revit starts them.
    /// </summary>
    public class TestMenuJobTests : IDisposable
    {
        /// <summary>
        /// A fresh folder per test instance for the empty family files, deleted again in Dispose.
        /// </summary>
        private readonly string m_dir = Path.Combine(Path.GetTempPath(), "testmenu-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Indexed by the tests, so each index matches the order in which the boxes appear across
        /// the runs.
        /// </summary>
        private readonly List<string> m_messages = new List<string>();
        /// <summary>
        /// Answers are used one per dialog, in queue order; once the queue is empty, the default
        /// below applies.
        /// </summary>
        private readonly Queue<System.Windows.Forms.DialogResult> m_answers = new Queue<System.Windows.Forms.DialogResult>();

        public TestMenuJobTests()
        {
            Directory.CreateDirectory(m_dir);
            DialogDriver.Start();
            // This replaces any earlier handler and treats every dialog as a message box, so its
            // text is always recorded.
            DialogDriver.Handler = form =>
            {
                m_messages.Add(DialogDriver.MessageBoxText(form));
                // With two results given, the box is answered with the first of OK or Yes that it
                // offers.
                if (m_answers.Count > 0) DialogDriver.Press(form, m_answers.Dequeue());
                else DialogDriver.Press(form, System.Windows.Forms.DialogResult.OK, System.Windows.Forms.DialogResult.Yes);
            };
        }

        public void Dispose()
        {
            Directory.Delete(m_dir, true);
        }

        /// <summary>
        /// For commands behind the licence gate: the command is built on this test's document and
        /// its ExecuteMain is called.
        /// </summary>
        private static Result Run(string className, Document doc)
        {
            return TestHost.Run(TestHost.Behind(className, doc));
        }

        /// <summary>
        /// Picks are taken in queue order, one call per prompt; SelectAnalysisLineConnectionTest
        /// takes two, the adjusted member's first.
        /// </summary>
        private static void Pick(params ElementId[] ids)
        {
            TestHost.Session.UIApplication.ActiveUIDocument.Selection.QueuePick(ids);
        }

        /// <summary>A member of a family loaded from an empty file, along the line (feet).</summary>
        private FamilyInstance Member(Document doc, string family, XYZ start, XYZ end, StructuralType type)
        {
            // The file is written only once per family name, so later members of the same family
            // reuse it.
            string file = Path.Combine(m_dir, family + ".rfa");
            if (!File.Exists(file)) File.WriteAllBytes(file, new byte[0]);
            FamilySymbol symbol;
            doc.LoadFamilySymbol(file, family, out symbol);
            // When the load gives no symbol, the type already in the document is found by family
            // name instead; type and family share the name.
            symbol = symbol ?? new FilteredElementCollector(doc).OfClass(typeof(FamilySymbol)).Cast<FamilySymbol>().First(s => s.FamilyName == family);
            symbol.Family.FamilyCategory = Category.GetCategory(doc, BuiltInCategory.OST_StructuralFraming);
            symbol.Activate();
            // The document must already hold a level; the first one found is used.
            Level level = new FilteredElementCollector(doc).OfClass(typeof(Level)).Cast<Level>().First();
            // This must run inside a transaction, which is why callers wrap it in Edit.
            return doc.Create.NewFamilyInstance(Line.CreateBound(start, end), symbol, level, type);
        }

        /// <summary>A 1 x 1 ft box along X from 0 to the length (feet), in a type's own coordinates.</summary>
        private static Solid Box(double length)
        {
            // A 1 ft square in the YZ plane, centred on the axis and run along X: Box(20) is 1 × 1
            // × 20 = 20 cubic feet, and its extent is -0.5 to 0.5 ft across and 0 to 20 ft along.
            return TestHost.Prism(new[] { new XYZ(0, -0.5, -0.5), new XYZ(0, 0.5, -0.5), new XYZ(0, 0.5, 0.5), new XYZ(0, -0.5, 0.5) }, XYZ.BasisX, length);
        }

        /// <summary>
        /// Runs change in one committed transaction named "model" and hands back its value; callers
        /// with nothing to return pass 0.
        /// </summary>
        private static T Edit<T>(Document doc, Func<T> change)
        {
            using (Transaction tr = new Transaction(doc, "model"))
            {
                tr.Start();
                T result = change();
                tr.Commit();
                return result;
            }
        }

        [Fact]
        public void MemoryTest_DrawsTenThousandLines_TransactionTest_KeepsTheGirderCutback()
        {
            Document doc = TestHost.Session.OpenDocument("Transactions");
            Assert.Equal(Result.Succeeded, Run("MemoryTest", doc));
            // MemoryTest adds exactly 10000 model curves to the document.
            Assert.Equal(10000, new FilteredElementCollector(doc).OfClass(typeof(ModelCurve)).GetElementCount());

            FamilyInstance girder = Edit(doc, () => Member(doc, "Steel_Girder H", XYZ.Zero, new XYZ(20, 0, 0), StructuralType.Beam));
            // The cutback is committed in its own transaction before TransactionTest runs, so the
            // check below sees whether the command leaves it alone.
            Edit(doc, () => girder.get_Parameter(BuiltInParameter.START_JOIN_CUTBACK).Set(0.5));
            var trace = new StringWriter();
            var listener = new System.Diagnostics.TextWriterTraceListener(trace);
            // The command's trace output is captured here; the listener is removed in finally so
            // later tests do not write into it.
            System.Diagnostics.Trace.Listeners.Add(listener);
            try
            {
                Assert.Equal(Result.Succeeded, Run("TransactionTest", doc));
            }
            finally
            {
                System.Diagnostics.Trace.Listeners.Remove(listener);
            }
            Assert.Contains("=== クリア後 ===", trace.ToString());
            // 0.5 ft, compared to nine places.
            Assert.Equal(0.5, girder.get_Parameter(BuiltInParameter.START_JOIN_CUTBACK).AsDouble(), 9);
            // Across both runs only one box appears, and it comes from TransactionTest.
            Assert.StartsWith("経過時間=", Assert.Single(m_messages));
        }

        [Fact]
        public void IniTest_WritesTheImportArgumentsToTheSettingSection()
        {
            Document doc = TestHost.Session.OpenDocument("Ini");
            // IniTest writes this file beside the add-in; it is deleted in finally so later runs
            // start without it.
            string ini = Path.Combine(TestHost.AddInFolder, "SfxEnviroment.ini");
            try
            {
                Assert.Equal(Result.Succeeded, Run("IniTest", doc));
                // The "Setting" section is read back into the same settings type the commands use.
                SteelCommandBase.SettingInfo info = RvCommon.RvIniFile.Read<SteelCommandBase.SettingInfo>("Setting", ini);
                Assert.Equal("inptkrv", info.CmdArg4);
                Assert.EndsWith("_Import.cst", info.CmdArg3);
                Assert.Equal("0", info.CmdArg6);
                Assert.StartsWith("処理が終了しました。", Assert.Single(m_messages));
            }
            finally
            {
                File.Delete(ini);
            }
        }

        [Fact]
        public void PickedMembers_ShowTheirVolumeShapeAndJoins_GetTheirParametersSet_AndNothingPickedCancels()
        {
            Document doc = TestHost.Session.OpenDocument("Picks");
            FamilyInstance beam = null, brace = null;
            Edit(doc, () =>
            {
                beam = Member(doc, "S梁_H形鋼", XYZ.Zero, new XYZ(20, 0, 0), StructuralType.Beam);
                brace = Member(doc, "ブレース", new XYZ(20, 0, 0), new XYZ(20, 10, 10), StructuralType.Brace);
                beam.get_Parameter(BuiltInParameter.STRUCTURAL_MATERIAL_PARAM).Set(Material.Create(doc, "SN400B"));
                beam.Symbol.Family.StructuralSectionShape = StructuralSectionShape.IWideFlange;
                return 0;
            });
            // The box geometry is given to the type after the transaction, in the type's own
            // coordinates.
            beam.Symbol.SetGeometry(new List<GeometryObject> { Box(20) });

            Pick(beam.Id);
            Assert.Equal(Result.Succeeded, Run("GetSelectElmVolume", doc));
            Pick(beam.Id);
            Assert.Equal(Result.Succeeded, Run("GetSectionShape", doc));
            Pick(beam.Id);
            Assert.Equal(Result.Succeeded, Run("SteelJointCheck", doc));
            Pick(brace.Id);
            Assert.Equal(Result.Succeeded, Run("SetBraceRotateParameter", doc));
            Pick(beam.Id, brace.Id);
            // The No goes to the first box shown after this point; every earlier box took the
            // OK/Yes default.
            m_answers.Enqueue(System.Windows.Forms.DialogResult.No);
            Assert.Equal(Result.Succeeded, Run("SetBuzaiUseParameter", doc));

            // The volume comes from Box(20): 1 × 1 × 20 = 20 cubic feet, on one material.
            Assert.Equal("■マテリアル数 1\n■体積 20\n", m_messages[0]);
            Assert.Equal("断面形状[1:IWideFlange]", m_messages[1]);
            Assert.Equal("始端\n終端\n[" + brace.Id + "]\n", m_messages[2]);
            Assert.Equal("始終端で結合が許可されています。結合を禁止しますか？", m_messages[3]);
            Assert.False(StructuralFramingUtils.IsJoinAllowedAtEnd(beam, 0) || StructuralFramingUtils.IsJoinAllowedAtEnd(beam, 1));
            // The brace's ends in millimetres: 20 ft × 304.8 = 6096 and 10 ft × 304.8 = 3048, the
            // same before and after.
            Assert.Equal("■ 変換前\n6096.000, 0.000, 0.000\n6096.000, 3048.000, 3048.000\n■ 変換後\n6096.000, 0.000, 0.000\n6096.000, 3048.000, 3048.000\n", m_messages[4]);
            Assert.Equal(-0.02, brace.get_Parameter(BuiltInParameter.STRUCTURAL_BEND_DIR_ANGLE).AsDouble());
            Assert.Equal("Post", beam.LookupParameter("部材用途").AsString());
            Assert.Equal("Post", brace.LookupParameter("部材用途").AsString());

            // Nothing is queued to pick now, so the command ends with Cancelled.
            Assert.Equal(Result.Cancelled, Run("GetSectionShape", doc));
        }

        [Fact]
        public void SolidMinMax_SketchPlaneCleanUp_AndAnalyticalLineSnap()
        {
            Document doc = TestHost.Session.OpenDocument("Samples");
            FamilyInstance target = null, adjusted = null;
            AnalyticalMember adjustedLine = null;
            SketchPlane hosted = Edit(doc, () =>
            {
                target = Member(doc, "S梁_H形鋼", XYZ.Zero, new XYZ(20, 0, 0), StructuralType.Beam);
                adjusted = Member(doc, "S梁_H形鋼", new XYZ(5, 1, 0), new XYZ(5, 10, 0), StructuralType.Beam);
                var manager = AnalyticalToPhysicalAssociationManager.GetAnalyticalToPhysicalAssociationManager(doc);
                manager.AddAssociation(AnalyticalMember.Create(doc, Line.CreateBound(XYZ.Zero, new XYZ(20, 0, 0))).Id, target.Id);
                adjustedLine = AnalyticalMember.Create(doc, Line.CreateBound(new XYZ(5, 1, 0), new XYZ(5, 10, 0)));
                manager.AddAssociation(adjustedLine.Id, adjusted.Id);
                SketchPlane plane = SketchPlane.Create(doc, Plane.CreateByNormalAndOrigin(XYZ.BasisZ, XYZ.Zero));
                // Links the new plane to the target, which makes it the hosted plane that the
                // clean-up keeps.
                SteelExtensionStorage.Instance.SetElementExtStorage01(doc, plane.Id, target.Id);
                return plane;
            });
            target.Symbol.SetGeometry(new List<GeometryObject> { Box(20) });

            Pick(target.Id);
            Assert.Equal(Result.Succeeded, TestHost.Start("GetSolidMinMax"));
            // Box(20) in millimetres: 0.5 ft × 304.8 = 152.4 across, 20 ft × 304.8 = 6096 along.
            Assert.Equal("min[0,-152.4,-152.4] max[6096,152.4,152.4]", Assert.Single(m_messages));

            // the plane made by SketchPlaneTest points at itself: the clean-up deletes it and keeps the hosted one
            Assert.Equal(Result.Succeeded, TestHost.Start("SketchPlaneTest"));
            // The hosted plane plus the one SketchPlaneTest made.
            Assert.Equal(2, new FilteredElementCollector(doc).OfClass(typeof(SketchPlane)).GetElementCount());
            Assert.Equal(Result.Succeeded, TestHost.Start("SketchPlaneSearch"));
            Assert.Equal(hosted.Id, new FilteredElementCollector(doc).OfClass(typeof(SketchPlane)).Single().Id);
            Assert.Equal(Result.Succeeded, TestHost.Start("UnitTypeTest"));

            // the adjusted member's nearer end snaps onto the target's analytical line
            Pick(adjusted.Id);
            Pick(target.Id);
            Assert.Equal(Result.Succeeded, TestHost.Start("SelectAnalysisLineConnectionTest"));
            // The adjusted line started at (5, 1, 0), 1 ft off the target's line along y = 0; that
            // end moves onto it while the far end stays at (5, 10, 0).
            Assert.True(adjustedLine.GetCurve().GetEndPoint(0).IsAlmostEqualTo(new XYZ(5, 0, 0)));
            Assert.True(adjustedLine.GetCurve().GetEndPoint(1).IsAlmostEqualTo(new XYZ(5, 10, 0)));
        }

        [Fact]
        public void DirectShapes_ComeFromTheSampleSolids_AndTakeTheSharedParameter()
        {
            Document doc = TestHost.Session.OpenDocument("DirectShapes");
            Assert.Equal(Result.Succeeded, Run("CreateDirectShapeType", doc));
            var types = new FilteredElementCollector(doc).OfClass(typeof(DirectShapeType)).OrderBy(t => t.Name).ToList();
            // Sorted by name, so types[1] is DST_SPL1.
            Assert.Equal(new[] { "DST_CAP", "DST_SPL1", "DST_SPL2", "DST_SPL3" }, types.Select(t => t.Name));
            // A 200 × 410 × 12 mm plate, turned into cubic feet by dividing by 304.8 cubed.
            Assert.Equal(200 * 410 * 12 / Math.Pow(304.8, 3), ((Solid)types[1].get_Geometry(new Options()).Single()).Volume, 9);
            Assert.Equal(201, new FilteredElementCollector(doc).OfClass(typeof(DirectShape)).GetElementCount());
            Assert.Equal(Result.Succeeded, Run("CreateDirectShapeLibrary", doc));
            // The library command adds 80000 shapes on top of the 201 made earlier.
            Assert.Equal(201 + 80000, new FilteredElementCollector(doc).OfClass(typeof(DirectShape)).GetElementCount());

            // the shared parameters, in a document of their own
            doc = TestHost.Session.OpenDocument("DirectShapes2");

            string sharedFile = Path.Combine(TestHost.AddInFolder, "MySharedParameterFile.txt");
            try
            {
                Assert.Equal(Result.Succeeded, TestHost.Start("DirectShapeParameter"));
                Assert.Equal(Result.Succeeded, TestHost.Start("DirectShapeParameter2"));
                string[] values = new FilteredElementCollector(doc).OfCategory(BuiltInCategory.OST_GenericModel).Select(e => e.LookupParameter("Test Name").AsString()).ToArray();
                // Twenty shapes, listed in the collector's order.
                Assert.Equal(new[] { "0", "1", "2", "3", "4", "5", "6", "7", "8", "9", "0", "1", "2", "0", "1", "2", "0", "1", "2", "0" }, values);
                Assert.Contains("Test Name", File.ReadAllText(sharedFile));
            }
            finally
            {
                // The filename is cleared before the file is deleted, so the session does not keep
                // pointing at a removed file.
                TestHost.Session.Application.SharedParametersFilename = string.Empty;
                File.Delete(sharedFile);
            }
        }

        [Fact]
        public void AdvanceSteelEndCut_ShortensThePickedEndBy150()
        {
            Document doc = TestHost.Session.OpenDocument("EndCut");
            FamilyInstance beam = Edit(doc, () => Member(doc, "S梁_H形鋼", XYZ.Zero, new XYZ(20, 0, 0), StructuralType.Beam));
            // The pick point lies at 18 ft on a beam running from 0 to 20 ft, which puts it nearer
            // the end point.
            TestHost.Session.UIApplication.ActiveUIDocument.Selection.QueuePick(beam.Id, new XYZ(18, 0, 0));
            Assert.Equal(Result.Succeeded, TestHost.Start("AdvanceSteelEndCut"));
            // The Advance Steel objects behind the beam are read inside a fabrication transaction.
            using (new FabricationTransaction(doc, false, "read"))
            {
                Beam fabricated = (Beam)FilerObject.GetFilerObject(SteelElementProperties.GetSteelElementProperties(beam).UniqueID);
                BeamShortening shortening = Assert.Single(fabricated.Features);
                Assert.Equal(Beam.eEnd.kEnd, shortening.End);
                Assert.Equal(150.0, shortening.Length);
                // The position is in millimetres: 18 × 304.8 = 5486.4, checked to six places.
                Assert.Equal(18 * 304.8, shortening.Position.x, 6);
            }
        }

    }
}
