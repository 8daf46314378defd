/*
 * Checks how transaction failures are handled once the warning swallower from RvCommonFuncs is
 * attached. Two overlapping grids still commit, and their warning's elements are recorded. An
 * error posted on a new level makes Commit roll the whole transaction back.
 */
using System;
using Autodesk.Revit.DB;
using RvCommon;
using Xunit;

namespace CreateSteelDetail.Tests
{
    /// <summary>
    /// The rule the RvCommon services rest on in the stand-in document: failures reach the warning
    /// swallower, which deletes warnings and lets errors roll the transaction back.
    /// </summary>
    public class DocumentModelTests
    {
        [Fact]
        public void WarningSwallower_DeletesGridWarnings_ErrorsRollBack()
        {
            Document doc = new Document("grids");
            RvTransactionWarningSwallower swallower;
            using (Transaction tr = new Transaction(doc, "grids"))
            {
                tr.Start();
                swallower = RvCommonFuncs.CreateTransactionWarningSwallower(tr, 1);
                // The second grid, from 5 to 20, lies on the first grid's line from 0 to 30, so
                // the commit's warning names both grids. The warning is deleted rather than
                // blocking, so Commit still returns Committed, two ids are recorded and both grids
                // remain.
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
                // An error-severity failure is not deleted, so Commit returns RolledBack and the
                // level created above does not survive the transaction.
                doc.PostFailure(new FailureMessage(new FailureDefinitionId(Guid.NewGuid()), FailureSeverity.Error, "error").SetFailingElement(level.Id));
                Assert.Equal(TransactionStatus.RolledBack, tr.Commit());
            }
            Assert.Equal(2, new FilteredElementCollector(doc).OfClass(typeof(Level)).GetElementCount());
        }

    }
}
