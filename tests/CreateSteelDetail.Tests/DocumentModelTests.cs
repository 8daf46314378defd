using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using RvCommon;
using Xunit;

namespace CreateSteelDetail.Tests
{
    /// <summary>
    /// The rules the RvCommon services rest on in the stand-in document: transactions undo what
    /// they did when rolled back, failures reach the warning swallower, levels and grids keep
    /// unique names, shared parameters bind by category.
    /// </summary>
    public class DocumentModelTests
    {
        [Fact]
        public void LevelManager_InitKeepsOneLevelNamedGL_AndRollBackUndoes()
        {
            Document doc = new Document("levels");
            RvLevelManager levels = new RvLevelManager(doc);
            Assert.Equal(2, levels.GetCount());

            using (Transaction tr = new Transaction(doc, "init"))
            {
                tr.Start();
                Assert.Equal(0, levels.Init(doc));
                tr.RollBack();
            }
            levels.SetLevel(doc);
            Assert.Equal(2, levels.GetCount());

            using (Transaction tr = new Transaction(doc, "init"))
            {
                tr.Start();
                Assert.Equal(0, levels.Init(doc));
                Level extra = Level.Create(doc, 3500 / 304.8);
                Assert.Throws<ArgumentException>(() => extra.Name = "GL");
                tr.Commit();
            }
            levels.SetLevel(doc);
            Assert.Equal("GL", levels.GetName("GL").Name);
            Assert.Same(levels.GetLevel(1), levels.GetNearLevel(3499.0, 10.0));
            Assert.Throws<Autodesk.Revit.Exceptions.ModificationOutsideTransactionException>(() => levels.GetLevel(0).Elevation = 1.0);
        }

        [Fact]
        public void WarningSwallower_DeletesGridWarnings_ErrorsRollBack()
        {
            Document doc = new Document("grids");
            RvTransactionWarningSwallower swallower;
            using (Transaction tr = new Transaction(doc, "grids"))
            {
                tr.Start();
                swallower = RvCommonFuncs.CreateTransactionWarningSwallower(tr, 1);
                Grid.Create(doc, Line.CreateBound(new XYZ(0, 0, 0), new XYZ(30, 0, 0))).Name = "Y1";
                Grid.Create(doc, Line.CreateBound(new XYZ(5, 0, 0), new XYZ(20, 0, 0))).Name = "Y1'";
                Assert.Equal(TransactionStatus.Committed, tr.Commit());
            }
            Assert.Equal(2, swallower.WarningElementIds.Count);
            Assert.Equal(2, new FilteredElementCollector(doc).OfClass(typeof(Grid)).GetElementCount());

            using (Transaction tr = new Transaction(doc, "error"))
            {
                tr.Start();
                RvCommonFuncs.CreateTransactionWarningSwallower(tr, 1);
                Level level = Level.Create(doc, 10.0);
                doc.PostFailure(new FailureMessage(new FailureDefinitionId(Guid.NewGuid()), FailureSeverity.Error, "error").SetFailingElement(level.Id));
                Assert.Equal(TransactionStatus.RolledBack, tr.Commit());
            }
            Assert.Equal(2, new FilteredElementCollector(doc).OfClass(typeof(Level)).GetElementCount());
        }

        [Fact]
        public void SharedParameters_BindToDirectShapes_AndTakeTheirValues()
        {
            Document doc = new Document("shared");
            var app = new Autodesk.Revit.ApplicationServices.Application();
            string xml = Path.Combine(TestHost.AddInFolder, RvCommandBase.SharedXmlFileName);
            Assert.Equal(0, RvSharedParameter.Instance.LoadSharedParameter(doc, app, xml, null));

            using (Transaction tr = new Transaction(doc, "ds"))
            {
                tr.Start();
                DirectShape ds = DirectShape.CreateElement(doc, new ElementId(BuiltInCategory.OST_GenericModel));
                int failed = RvSharedParameter.Instance.SetParameter(ds, new Dictionary<string, string>
                {
                    { RvSharedParameter.ParameterKey.Size.ToString(), "PL-12" },
                    { RvSharedParameter.ParameterKey.Weight.ToString(), "12.5" },
                    { "NoSuchKey", "x" },
                }, false);
                Assert.Equal(1, failed);
                Assert.Equal(0, RvSharedParameter.Instance.GetParameter(ds, RvSharedParameter.ParameterKey.Size, out Parameter size));
                Assert.Equal("PL-12", size.AsString());
                Assert.Equal(12.5, RvCommonFuncs.GetAllWeightParameter(new List<ElementId> { ds.Id }, doc), 9);
                tr.Commit();
            }
        }
    }
}
