/*
 * Each test runs analytical-model commands against a small frame built by Frame. The frame has two
 * square columns and a girder whose ends stop dGap mm short of the column centres, and Revit's own
 * analytical members are deleted so every test chooses when lines exist. CreateLines, CheckLines
 * and FillConnect answer the dialogs of the create, check and auto-connect commands.
 * AnalyticalCurve and Meets read lines back through the association manager. Behind points each
 * command's settings folder at the per-test temp folder, so logs and saved dialog settings land
 * there, and Dispose reloads the add-in folder's settings before deleting that folder. The last
 * tests run plain commands through RunPlain, queuing picks on the active document's selection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using RevitHost;
using RvGeom;
using Xunit;
using static CreateSteelDetail.Tests.TestHost;

namespace CreateSteelDetail.Tests
{
    /// <summary>
    /// The analytical-model jobs, each through its command class (found by name, as Revit finds a
    /// button's class) on a frame of two columns and a girder, behind the licence gate; dialogs and
    /// message boxes are answered from here.
    /// </summary>
    public class AnalysisJobTests : IDisposable
    {
        private readonly string m_dir = Path.Combine(Path.GetTempPath(), "ana-" + Guid.NewGuid().ToString("N"));
        private readonly List<string> m_messages = new List<string>();
        /// <summary>
        /// Set by Frame. Every test calls Frame first, since the helpers below read these fields.
        /// </summary>
        private Document m_doc;
        private FamilyInstance[] m_columns;
        private FamilyInstance m_girder;

        public AnalysisJobTests()
        {
            Directory.CreateDirectory(m_dir);
            // The same definition file is loaded for every test, so the family mappings the
            // commands use do not depend on test order.
            SteelDefine.Instance.LoadXml(TestHost.AddInFolder, "SteelDefine_RUG.xml");
        }

        public void Dispose()
        {
            // the dialogs' settings were saved in this folder: the add-in folder's settings come back
            SteelSystemCommon.Instance.LoadXml(TestHost.AddInFolder);
            Directory.Delete(m_dir, true);
        }

        /// <summary>A saved project with columns at x=0 and 6000 mm from 0 to 3500 mm and a girder between them,
        /// its ends dGap mm short of the column centres; no member has an analytical line.</summary>
        private void Frame(double dGap)
        {
            m_doc = TestHost.Session.OpenDocument("Frame");
            // A path is needed because the commands name their logs after the project, "Frame_…",
            // and write them beside it in m_dir.
            m_doc.PathName = Path.Combine(m_dir, "Frame.rvt");
            using (Transaction tr = new Transaction(m_doc, "frame"))
            {
                tr.Start();
                Level l0 = Level.Create(m_doc, 0.0);
                // Level 1 at 3500 mm is where the column tops and the girder line lie.
                Level l1 = Level.Create(m_doc, RvGeomFuncs.MmToFeet(3500));
                // the types' solids: a 300 mm square column 3500 mm high, a 200x400 mm girder under its top line
                FamilySymbol col = Symbol("S柱_角形鋼管", BuiltInCategory.OST_StructuralColumns, Box(new XYZ(-150, -150, 0), new XYZ(150, 150, 3500)));
                // The girder solid runs from x = 0 to 6000 − 2·dGap, y ±100, z −400 to 0. For
                // example, dGap = 100 gives a 5800 mm box, matching the placed girder's 5800 mm
                // length.
                FamilySymbol beam = Symbol("S梁_H形鋼", BuiltInCategory.OST_StructuralFraming, Box(new XYZ(0, -100, -400), new XYZ(6000 - 2 * dGap, 100, 0)));
                // Both columns are point-placed on level 0 at x = 0 and x = 6000.
                m_columns = new[] { 0.0, 6000.0 }.Select(x => m_doc.Create.NewFamilyInstance(RvGeomFuncs.MmToFeet(new XYZ(x, 0, 0)), col, l0, StructuralType.Column)).ToArray();
                // The girder runs from (dGap, 0, 3500) to (6000 − dGap, 0, 3500), so with dGap =
                // 100 each end is 100 mm from a column axis.
                m_girder = m_doc.Create.NewFamilyInstance(Line.CreateBound(RvGeomFuncs.MmToFeet(new XYZ(dGap, 0, 3500)), RvGeomFuncs.MmToFeet(new XYZ(6000 - dGap, 0, 3500))), beam, l1, StructuralType.Beam);
                tr.Commit();
            }
            // the frame starts without analytical lines: those Revit made on placing are removed
            using (Transaction tr = new Transaction(m_doc, "no analytical"))
            {
                tr.Start();
                // Every AnalyticalMember is deleted, leaving the physical members with no
                // associated line.
                m_doc.Delete(new FilteredElementCollector(m_doc).OfClass(typeof(AnalyticalMember)).ToElementIds());
                tr.Commit();
            }
        }

        /// <summary>A box between two corners given in millimetres.</summary>
        private static Solid Box(XYZ min, XYZ max)
        {
            XYZ a = RvGeomFuncs.MmToFeet(min), b = RvGeomFuncs.MmToFeet(max);
            // The four base corners are given in plan at the lower z and extruded up along Z by
            // the box height. For example, min (−150, −150, 0) and max (150, 150, 3500) give a 300
            // mm square, 3500 mm tall.
            return Prism(new[] { a, new XYZ(b.X, a.Y, a.Z), new XYZ(b.X, b.Y, a.Z), new XYZ(a.X, b.Y, a.Z) }, XYZ.BasisZ, b.Z - a.Z);
        }

        private FamilySymbol Symbol(string family, BuiltInCategory category, Solid solid)
        {
            FamilySymbol symbol = TestHost.Symbol(m_doc, m_dir, family, "S", category);
            symbol.SetGeometry(new List<GeometryObject> { solid });
            return symbol;
        }

        /// <summary>The command of the class named behind the gate, its settings folder this test's.</summary>
        private SteelCommandBase Behind(string className)
        {
            SteelCommandBase command = TestHost.Behind(className, m_doc);
            // AssemblyPath is where the command reads and saves its settings and writes its logs,
            // so this test's folder is used instead of the add-in folder.
            command.AssemblyPath = m_dir;
            return command;
        }

        /// <summary>Message boxes are noted and answered OK; a dialog is filled (the filling presses its button).</summary>
        private void Answer(Action<Form> fill)
        {
            // No button name is given because each fill presses its own button. Boxes are answered
            // OK first, then Yes.
            DialogDriver.Handler = TestHost.Answer(m_messages, fill, null, DialogResult.OK, DialogResult.Yes);
        }

        private Curve AnalyticalCurve(FamilyInstance member)
        {
            var mgr = AnalyticalToPhysicalAssociationManager.GetAnalyticalToPhysicalAssociationManager(m_doc);
            // The cast throws when the member has no associated analytical element, so this is
            // called only after lines exist.
            return ((AnalyticalMember)m_doc.GetElement(mgr.GetAssociatedElementId(member.Id))).GetCurve();
        }

        /// <summary>The end of the girder's analytical line meets the top of the column's.</summary>
        private bool Meets(int nEnd, FamilyInstance column)
        {
            // End 0 of the girder faces column 0 and end 1 faces column 1. Each is compared with
            // the column line's end 1, its top.
            return AnalyticalCurve(m_girder).GetEndPoint(nEnd).IsAlmostEqualTo(AnalyticalCurve(column).GetEndPoint(1));
        }

        private static void AssertMm(XYZ expectedMm, XYZ actualFeet)
        {
            // Tolerance is 0.001 mm. The failure message shows the actual point in mm.
            Assert.True(RvGeomFuncs.FeetToMm(actualFeet).IsAlmostEqualTo(expectedMm, 1.0e-3), RvGeomFuncs.FeetToMm(actualFeet).ToString());
        }

        /// <summary>Creates the analytical members of the frame (answering the confirmation and the report).</summary>
        private void CreateLines()
        {
            Answer(f => { });
            Assert.Equal(Result.Succeeded, Run(Behind("CreateAnalysisLine")));
            // Messages are cleared so callers can index from 0 for the command under test.
            m_messages.Clear();
        }

        /// <summary>Runs the connection check with a 1 mm tolerance (answering its dialog; the report is noted).</summary>
        private void CheckLines()
        {
            Answer(f =>
            {
                Control<TextBox>(f, "txtAlw").Text = "1";
                Control<Button>(f, "btnCheck").PerformClick();
            });
            Assert.Equal(Result.Succeeded, Run(Behind("CheckAnalysisLine")));
        }

        /// <summary>Fills the auto-connect dialog with one tolerance everywhere, re-creating the lines first.</summary>
        private static void FillConnect(Form f, string sAlw)
        {
            // Every tolerance box whose name starts with txtAlw, plus the girder snap tolerance,
            // gets the same value.
            foreach (TextBox text in DialogDriver.Controls(f).OfType<TextBox>().Where(t => t.Name.StartsWith("txtAlw") || t.Name == "txtGirderSnapAlw"))
            {
                text.Text = sAlw;
            }
            Control<TextBox>(f, "txtNotConnectLeng").Text = "1";
            Control<TextBox>(f, "txtGirderParallelAngle").Text = "5";
            Control<TextBox>(f, "txtRetryCnt").Text = "3";
            Control<CheckBox>(f, "chkAutoDetect").Checked = true;
            Control<Button>(f, "btnOK").PerformClick();
        }

        [Fact]
        public void CreateAnalysisLine_MakesOneAnalyticalMemberAMember_AndASecondRunNone()
        {
            Frame(0.0);
            CreateLines();
            // Three members: two columns and one girder.
            Assert.Equal(3, new FilteredElementCollector(m_doc).OfClass(typeof(AnalyticalMember)).GetElementCount());
            // With dGap = 0 the girder's line starts exactly on column 0's top.
            AssertMm(new XYZ(0, 0, 3500), AnalyticalCurve(m_girder).GetEndPoint(0));
            AssertMm(new XYZ(6000, 0, 3500), AnalyticalCurve(m_columns[1]).GetEndPoint(1));
            Assert.True(File.Exists(Path.Combine(m_dir, "Frame_解析モデル_全部材自動作成.log")));

            Assert.Equal(Result.Succeeded, Run(Behind("CreateAnalysisLine")));
            // Index 1 is the second box of this run, the report, showing that members which
            // already have lines get no new one.
            Assert.Contains("解析モデル 0本を作成しました。", m_messages[1]);
        }

        [Fact]
        public void AutoAnalysisLineConnection_RefusesAnEmptyTolerance_ThenSnapsGirderEndsOnlyWithinIt()
        {
            Frame(100.0);
            // an empty tolerance is refused and the dialog stays open; once the refusal is answered it is filled
            Form dlg = null;
            DialogDriver.Handler = form =>
            {
                if (DialogDriver.IsMessageBox(form))
                {
                    m_messages.Add(DialogDriver.MessageBoxText(form));
                    DialogDriver.Press(form, DialogResult.OK, DialogResult.Yes);
                    Form refused = dlg;
                    dlg = null;
                    // BeginInvoke defers the refill until the box has closed and the dialog runs
                    // its loop again. dlg is nulled so later boxes, such as the report, do not
                    // refill it.
                    refused?.BeginInvoke(new MethodInvoker(() => FillConnect(refused, "50")));
                    return;
                }
                dlg = form;
                // The horizontal girder tolerance is emptied so the OK click hits the empty-value
                // refusal.
                Control<TextBox>(form, "txtAlwHorizG").Text = "";
                // The click is posted rather than made directly, so it runs once the dialog is
                // actually showing.
                form.BeginInvoke(new MethodInvoker(() => Control<Button>(form, "btnOK").PerformClick()));
            };
            Assert.Equal(Result.Succeeded, Run(Behind("AutoAnalysisLineConnection")));
            Assert.Contains("許容値には0以上の数値", m_messages[0]);
            // The retried tolerance of 50 is below the 100 mm gap, so neither girder end reaches a
            // column.
            Assert.False(Meets(0, m_columns[0]) || Meets(1, m_columns[1]));

            Answer(f => FillConnect(f, "300"));
            Assert.Equal(Result.Succeeded, Run(Behind("AutoAnalysisLineConnection")));
            // A tolerance of 300 covers the 100 mm gap, so both ends snap onto the column tops.
            Assert.True(Meets(0, m_columns[0]) && Meets(1, m_columns[1]));
            Assert.Contains("接続処理", m_messages.Last());
            // The log records the girder tolerance used, 300.
            Assert.Contains("大梁(300)", File.ReadAllText(Path.Combine(m_dir, "Frame_解析モデル_全部材自動接続.log"), System.Text.Encoding.GetEncoding("Shift_JIS")));
        }

        [Fact]
        public void AreaAnalysisLineConnection_StopsWhenNothingIsPicked_AndConnectsThePickedMembers()
        {
            Frame(100.0);
            CreateLines();
            Answer(f => FillConnect(f, "300"));
            // Without queued picks the command stops as Cancelled, with exactly one message box.
            Assert.Equal(Result.Cancelled, Run(Behind("AreaAnalysisLineConnection")));
            Assert.Contains("選択されていません", m_messages.Single());

            SteelCommandBase command = Behind("AreaAnalysisLineConnection");
            // Only the girder and column 1 are picked, so only girder end 1 can connect; end 0
            // stays 100 mm short.
            command.UiDoc.Selection.QueuePick(m_girder.Id, m_columns[1].Id);
            Assert.Equal(Result.Succeeded, Run(command));
            Assert.True(Meets(1, m_columns[1]));
            Assert.False(Meets(0, m_columns[0]));
        }

        [Fact]
        public void SteelAnalysisOrig_RemovesAndRecreatesEveryAnalyticalMember()
        {
            Frame(0.0);
            CreateLines();
            // The old line's id is taken before the run to show that it is deleted rather than
            // edited.
            ElementId girderLine = AnalyticalToPhysicalAssociationManager.GetAnalyticalToPhysicalAssociationManager(m_doc).GetAssociatedElementId(m_girder.Id);
            Answer(f => { });
            Assert.Equal(Result.Succeeded, Run(Behind("SteelAnalysisOrig")));
            Assert.Contains("削除数:3 再作成数:3", m_messages.Last());
            Assert.Null(m_doc.GetElement(girderLine));
            AssertMm(new XYZ(0, 0, 3500), AnalyticalCurve(m_girder).GetEndPoint(0));
        }

        [Fact]
        public void SelectAnalysisLineConnection_MovesThePickedMembersNearerEndOntoTheTarget()
        {
            Frame(100.0);
            CreateLines();
            Answer(f => { });
            SteelCommandBase command = Behind("SelectAnalysisLineConnection");
            // Two separate picks: column 0 first, then the girder.
            command.UiDoc.Selection.QueuePick(m_columns[0].Id);
            command.UiDoc.Selection.QueuePick(m_girder.Id);
            Assert.Equal(Result.Succeeded, Run(command));
            // The girder end nearer to column 0, its start at (100, 0, 3500), moves to the column
            // top. End 1 stays at 5900.
            AssertMm(new XYZ(0, 0, 3500), AnalyticalCurve(m_girder).GetEndPoint(0));
            AssertMm(new XYZ(5900, 0, 3500), AnalyticalCurve(m_girder).GetEndPoint(1));
        }

        [Fact]
        public void CheckAnalysisLine_ColoursUnconnectedMembers_CountsThem_AndClearsTheColours()
        {
            Frame(100.0);
            Answer(f =>
            {
                Control<TextBox>(f, "txtAlw").Text = "1";
                Control<CheckBox>(f, "chkBoth").Checked = true;
                Control<CheckBox>(f, "chkSide").Checked = true;
                Control<Button>(f, "btnCheck").PerformClick();
            });
            // members with no analytical line are not checked
            Assert.Equal(Result.Succeeded, Run(Behind("CheckAnalysisLine")));
            Assert.Contains("解析モデルが存在しません", m_messages.Single());

            CreateLines();
            CheckLines();
            // With a 1 mm tolerance and 100 mm gaps, none of the three lines touches another, and
            // the girder is drawn red.
            Assert.Contains("3／3本の解析線が他の解析線と接していません", m_messages.Single());
            Color red = m_doc.ActiveView.GetElementOverrides(m_girder.Id).ProjectionLineColor;
            Assert.Equal(new byte[] { 255, 0, 0 }, new[] { red.Red, red.Green, red.Blue });

            // The second run only presses the colour-off button, which clears the overrides.
            Answer(f => Control<Button>(f, "btnColorOff").PerformClick());
            Assert.Equal(Result.Succeeded, Run(Behind("CheckAnalysisLine")));
            Assert.False(m_doc.ActiveView.GetElementOverrides(m_girder.Id).ProjectionLineColor.IsValid);
        }

        [Fact]
        public void SetAnalysisReleaseType_StopsWhenNothingIsPicked_AndPinsTheGirderEnds()
        {
            Frame(0.0);
            CreateLines();
            Answer(f => { });
            Assert.Equal(Result.Cancelled, Run(Behind("SetAnalysisReleaseType")));
            Assert.Contains("選択されていません", m_messages.Single());

            Answer(f =>
            {
                Control<CheckBox>(f, "chkGirder").Checked = true;
                // The combo index is taken from the enum's value, so the order of the combo's
                // items must match the enum.
                Control<ComboBox>(f, "cmbGirderStart").SelectedIndex = (int)SetAnalysisReleaseTypeDlg.ReleaseType.Pin;
                Control<ComboBox>(f, "cmbGirderEnd").SelectedIndex = (int)SetAnalysisReleaseTypeDlg.ReleaseType.Pin;
                Control<Button>(f, "btnOK").PerformClick();
            });
            SteelCommandBase command = Behind("SetAnalysisReleaseType");
            command.UiDoc.Selection.QueuePick(m_girder.Id);
            Assert.Equal(Result.Succeeded, Run(command));
            Assert.Contains("処理部材数：1", m_messages.Last());
            ReleaseType start, end;
            Assert.True(new RvSteel.RvSteel(m_girder).GetAnalyticalRelease(out start, out end));
            // GetAnalyticalRelease reads both ends back; both must be Pinned.
            Assert.Equal(new[] { ReleaseType.Pinned, ReleaseType.Pinned }, new[] { start, end });
        }

        [Fact]
        public void SetAnalysisOption_StoresTheTickedRcFamily_WhichTheConnectionCheckTakesAsAnRcColumn()
        {
            Frame(0.0);
            FamilyInstance rcColumn, girder;
            using (Transaction tr = new Transaction(m_doc, "rc"))
            {
                tr.Start();
                // an RC column of a family no mapping names, joined to the first column by a girder
                FamilySymbol rc = Symbol("RC柱_矩形", BuiltInCategory.OST_StructuralColumns, Box(new XYZ(-300, -300, 0), new XYZ(300, 300, 3500)));
                // The RC column is 600 mm square, placed at (0, 6000) on the first column's level.
                rcColumn = m_doc.Create.NewFamilyInstance(RvGeomFuncs.MmToFeet(new XYZ(0, 6000, 0)), rc, m_doc.GetElement(m_columns[0].LevelId) as Level, StructuralType.Column);
                // The new girder runs along Y from column 0's top to the RC column, using the
                // existing girder type.
                girder = m_doc.Create.NewFamilyInstance(Line.CreateBound(RvGeomFuncs.MmToFeet(new XYZ(0, 0, 3500)), RvGeomFuncs.MmToFeet(new XYZ(0, 6000, 3500))), m_girder.Symbol, m_doc.GetElement(m_girder.LevelId) as Level, StructuralType.Beam);
                tr.Commit();
            }
            Answer(f =>
            {
                DataGridView grid = Control<DataGridView>(f, "gridColm");
                // The grid lists only the one family that no mapping names; cell 0 is its tick
                // box.
                Assert.Equal("RC柱_矩形", grid.Rows.Cast<DataGridViewRow>().Single().Cells[1].Value);
                grid.Rows[0].Cells[0].Value = true;
                Control<Button>(f, "btnOK").PerformClick();
            });
            Assert.Equal(Result.Succeeded, Run(Behind("SetAnalysisOption")));
            var data = new SteelCreateDataStorage.CommonData03();
            Assert.True(SteelCreateDataStorage.Instance.GetCommonData03(ref data, m_doc));
            // The ticked family is stored in the document's data.
            Assert.Equal(new[] { "RC柱_矩形" }, data.listRcColm);

            CreateLines();
            CheckLines();
            // only the three columns' bases are free: the RC column is orange (one end), its girder connected
            Assert.Contains("3／5本の解析線が他の解析線と接していません。 \r\n両端部未接続数：0 \r\n片端部未接続数：3", m_messages.Single());
            Assert.False(m_doc.ActiveView.GetElementOverrides(girder.Id).ProjectionLineColor.IsValid);
            Color orange = m_doc.ActiveView.GetElementOverrides(rcColumn.Id).ProjectionLineColor;
            // One-end-unconnected members get this orange, while both-ends-unconnected ones got
            // red above.
            Assert.Equal(new byte[] { 205, 120, 49 }, new[] { orange.Red, orange.Green, orange.Blue });
        }

        [Fact]
        public void SteelAnalysisCheck_LogsLinesFartherThanTheRangeFromAnyOther()
        {
            Frame(100.0);
            CreateLines();
            Answer(f =>
            {
                Control<TextBox>(f, "txtMin").Text = "0";
                // Lines whose nearest other line is farther than 10 mm are logged.
                Control<TextBox>(f, "txtMax").Text = "10";
                Control<Button>(f, "btnOK").PerformClick();
            });
            Assert.Equal(Result.Succeeded, Run(Behind("SteelAnalysisCheck")));
            string log = File.ReadAllText(Path.Combine(m_dir, "Frame_異常解析線チェック.log"), System.Text.Encoding.GetEncoding("Shift_JIS"));
            Assert.Contains("0.000 ～ 10.000 [mm]", log);
            // The girder's line is 100 mm from the nearest column line because of the 100 mm gap.
            Assert.Contains("要素ID[" + m_girder.Id + "] 最も近い解析線までの距離 100.000 [mm]", log);
        }

        [Fact]
        public void FloorAnalysisOffAndOn_SwitchEveryFloorsAnalyticalModel()
        {
            Frame(0.0);
            Floor floor;
            using (Transaction tr = new Transaction(m_doc, "floor"))
            {
                tr.Start();
                // The corners are in feet, unconverted, so the floor is a 20 ft square on the
                // columns' level.
                XYZ[] p = { XYZ.Zero, new XYZ(20, 0, 0), new XYZ(20, 20, 0), new XYZ(0, 20, 0) };
                CurveLoop loop = CurveLoop.Create(Enumerable.Range(0, 4).Select(i => (Curve)Line.CreateBound(p[i], p[(i + 1) % 4])).ToList());
                floor = Floor.Create(m_doc, new List<CurveLoop> { loop }, ElementId.InvalidElementId, m_columns[0].LevelId);
                tr.Commit();
            }
            Answer(f => { });
            Assert.Equal(Result.Succeeded, Run(Behind("FloorAnalysisOff")));
            Assert.Equal(0, floor.get_Parameter(BuiltInParameter.STRUCTURAL_ANALYTICAL_MODEL).AsInteger());
            // The girder keeps its analytical model on, so only floors are switched.
            Assert.Equal(1, m_girder.get_Parameter(BuiltInParameter.STRUCTURAL_ANALYTICAL_MODEL).AsInteger());
            Assert.Equal(Result.Succeeded, Run(Behind("FloorAnalysisOn")));
            Assert.Equal(1, floor.get_Parameter(BuiltInParameter.STRUCTURAL_ANALYTICAL_MODEL).AsInteger());
        }

        [Fact]
        public void SteelAnalysisNone_WritesEveryAnalyticalLineBesideTheProject()
        {
            Frame(0.0);
            CreateLines();
            Assert.Equal(Result.Succeeded, Run(Behind("SteelAnalysisNone")));
            // The log holds one line per analytical member, read as Shift_JIS.
            string[] lines = File.ReadAllLines(Path.Combine(m_dir, "Frame_解析線(補正無し).log"), System.Text.Encoding.GetEncoding("Shift_JIS"));
            Assert.Equal(3, lines.Length);
            // The girder's line runs between the two column tops at 3500 mm.
            Assert.Contains(lines, l => l.Contains("(0.000, 0.000, 3500.000)-(6000.000, 0.000, 3500.000)"));
        }

        [Fact]
        public void SteelAnalysisRegenAndNoRegen_TurnFloorsOff_AndLogTheLines()
        {
            Frame(0.0);
            CreateLines();
            Assert.Equal(Result.Succeeded, Run(Behind("SteelAnalysisRegen")));
            Assert.Equal(Result.Succeeded, Run(Behind("SteelAnalysisNoRegen")));
            // Each of the two commands writes its own log, with one line per member.
            Assert.Equal(3, File.ReadAllLines(Path.Combine(m_dir, "Frame_解析線(途中でRegenerate).log"), System.Text.Encoding.GetEncoding("Shift_JIS")).Length);
            Assert.Equal(3, File.ReadAllLines(Path.Combine(m_dir, "Frame_解析線(Regenerate無し).log"), System.Text.Encoding.GetEncoding("Shift_JIS")).Length);
        }

        [Fact]
        public void Test03_DrawsAModelLineThroughThePickedGirdersSolid()
        {
            Frame(0.0);
            SteelCommandBase command = Behind("Test03");
            command.UiDoc.Selection.QueuePick(m_girder.Id);
            Assert.Equal(Result.Succeeded, Run(command));
            Curve line = ((ModelCurve)new FilteredElementCollector(m_doc).OfClass(typeof(ModelCurve)).FirstElement()).GeometryCurve;
            // the solid's centre line along the girder
            AssertMm(new XYZ(0, 0, 3300), line.GetEndPoint(0));
            AssertMm(new XYZ(6000, 0, 3300), line.GetEndPoint(1));
        }

        /// <summary>A plain (ungated) command of the class named, run as Revit runs it.</summary>
        private static Result RunPlain(string className, params ElementId[] picks)
        {
            foreach (ElementId pick in picks)
            {
                // Plain commands take the document from the application, so picks go on the active
                // UI document's selection.
                TestHost.Session.UIApplication.ActiveUIDocument.Selection.QueuePick(pick);
            }
            return Start(className);
        }

        [Fact]
        public void GetAnalyticalModelManual_LowersTheGirderEnds_TheSecondKeepsItsAnalyticalLine()
        {
            Frame(0.0);
            Assert.Equal(Result.Succeeded, RunPlain("GetAnalyticalModelManual", m_girder.Id));
            // The first command lowers end 0 by 100 mm, and the analytical start follows to 3500 −
            // 100 = 3400.
            Assert.Equal(-100.0, RvGeomFuncs.FeetToMm(m_girder.get_Parameter(BuiltInParameter.STRUCTURAL_BEAM_END0_ELEVATION).AsDouble()), 6);
            AssertMm(new XYZ(0, 0, 3400), m_girder.GetAnalyticalModel().GetCurve().GetEndPoint(0));

            Assert.Equal(Result.Succeeded, RunPlain("GetAnalyticalModelManual2", m_girder.Id));
            // The second command lowers end 1 by 200 mm, yet the analytical end stays at 3400.
            Assert.Equal(-200.0, RvGeomFuncs.FeetToMm(m_girder.get_Parameter(BuiltInParameter.STRUCTURAL_BEAM_END1_ELEVATION).AsDouble()), 6);
            AssertMm(new XYZ(6000, 0, 3400), m_girder.GetAnalyticalModel().GetCurve().GetEndPoint(1));
        }

        [Fact]
        public void SelectAnalysisLineConnectionTest1210_OffsetsTheNearerEndOntoTheTargetsLine()
        {
            Frame(100.0);
            Assert.Equal(Result.Succeeded, RunPlain("SelectAnalysisLineConnectionTest1210", m_girder.Id, m_columns[1].Id));
            // The end nearer column 1, at x = 5900, is offset onto column 1's line at x = 6000.
            // The start stays at 100.
            AssertMm(new XYZ(6000, 0, 3500), m_girder.GetAnalyticalModel().GetCurve().GetEndPoint(1));
            AssertMm(new XYZ(100, 0, 3500), m_girder.GetAnalyticalModel().GetCurve().GetEndPoint(0));
            // A second run keeps the end on the target: the offset adds to the one already set.
            Assert.Equal(Result.Succeeded, RunPlain("SelectAnalysisLineConnectionTest1210", m_girder.Id, m_columns[1].Id));
            AssertMm(new XYZ(6000, 0, 3500), m_girder.GetAnalyticalModel().GetCurve().GetEndPoint(1));
        }
    }
}
