/*
 * Wraps one Revit document to delete and duplicate view family types, create drafting views, and
 * look up view family types by family. Each editing method takes an optional transaction. Without
 * one, it starts, commits or rolls back its own transaction. With one, it works only inside it and
 * leaves commit or rollback to the caller, so several edits can be grouped into one undo step.
 * Each lookup method scans every ViewFamilyType in the document and filters by family. They return
 * the first name match, all matches, or their names.
 */
namespace RvCommon
{
    internal class RvViewFamily
    {
        /// <summary>
        /// Every method reads this property at call time, so reassigning it redirects later calls
        /// to another document.
        /// </summary>
        public Autodesk.Revit.DB.Document DbDoc { get; set; }

        public RvViewFamily(Autodesk.Revit.DB.Document document)
        {
            DbDoc = document;
        }

        /// <summary>
        /// Deletes a view family type
        /// </summary>
        /// <param name="view">View family type to delete</param>
        /// <param name="trans">Transaction</param>
        /// <returns>true on success, false on failure</returns>
        public bool DeleteViewFamilyType(Autodesk.Revit.DB.ViewFamilyType view, Autodesk.Revit.DB.Transaction trans = null)
        {
            // A null trans means this method owns the transaction and is responsible for ending
            // it.
            Autodesk.Revit.DB.Transaction innerTrans = trans;
            if (innerTrans == null)
            {
                innerTrans = new Autodesk.Revit.DB.Transaction(DbDoc, "View Delete");
                innerTrans.Start();
            }
            // A caller's transaction that is not in the Started state makes the method return
            // false without touching the document.
            if (innerTrans == null || innerTrans.GetStatus() != Autodesk.Revit.DB.TransactionStatus.Started)
            {
                return false;
            }

            try
            {
                DbDoc.Delete(view.Id);
                // Regenerating inside the transaction brings the document's state up to date after
                // the deletion.
                DbDoc.Regenerate();

                // A caller's transaction is left open here, so the deletion is not final until the
                // caller commits.
                if (trans == null)
                {
                    innerTrans.Commit();
                }
            }
            catch
            {
                // Any exception rolls back only a transaction this method started. A caller's
                // transaction stays started, and the caller decides its fate.
                if (trans == null)
                {
                    innerTrans.RollBack();
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Duplicates a view family type
        /// </summary>
        /// <param name="orgView">Source view family type</param>
        /// <param name="sViewName">Name of the new type</param>
        /// <param name="trans">Transaction</param>
        /// <returns>Duplicated view family type</returns>
        public Autodesk.Revit.DB.ViewFamilyType DuplicateViewFamilyType(Autodesk.Revit.DB.ViewFamilyType orgView, string sViewName, Autodesk.Revit.DB.Transaction trans = null)
        {
            Autodesk.Revit.DB.ViewFamilyType newView = null;
            Autodesk.Revit.DB.Transaction innerTrans = trans;
            if (innerTrans == null)
            {
                innerTrans = new Autodesk.Revit.DB.Transaction(DbDoc, "View Duplicate");
                innerTrans.Start();
            }
            // As in DeleteViewFamilyType, an unstarted caller transaction yields null before any
            // change.
            if (innerTrans == null || innerTrans.GetStatus() != Autodesk.Revit.DB.TransactionStatus.Started) return null;

            try
            {
                // Duplicate returns a general element type, which is cast back. If Duplicate
                // throws or the cast fails, newView is never assigned, so the method returns null.
                newView = (Autodesk.Revit.DB.ViewFamilyType)orgView.Duplicate(sViewName);

                if (trans == null)
                {
                    innerTrans.Commit();
                }
            }
            catch
            {
                // Unlike DeleteViewFamilyType, the exception is swallowed and signalled only by
                // the null return value.
                if (trans == null)
                {
                    innerTrans.RollBack();
                }
            }
            return newView;
        }

        /// <summary>
        /// Creates a drafting view
        /// </summary>
        /// <param name="draftView">Drafting view family type</param>
        /// <param name="sViewName">Name of the new view</param>
        /// <param name="trans">Transaction</param>
        /// <returns>Created drafting view</returns>
        public Autodesk.Revit.DB.ViewDrafting CreateViewDrafting(Autodesk.Revit.DB.ViewFamilyType draftView, string sViewName, Autodesk.Revit.DB.Transaction trans = null)
        {
            Autodesk.Revit.DB.ViewDrafting newView = null;
            Autodesk.Revit.DB.Transaction innerTrans = trans;
            if (innerTrans == null)
            {
                innerTrans = new Autodesk.Revit.DB.Transaction(DbDoc, "View Duplicate");
                innerTrans.Start();
            }
            // An unstarted caller transaction yields null before any view is created.
            if (innerTrans == null || innerTrans.GetStatus() != Autodesk.Revit.DB.TransactionStatus.Started) return null;

            try
            {
                newView = Autodesk.Revit.DB.ViewDrafting.Create(DbDoc, draftView.Id);
                // The view is created before it is renamed, so a failure here happens after the
                // view already exists.
                newView.Name = sViewName;

                if (trans == null)
                {
                    innerTrans.Commit();
                }
            }
            catch
            {
                // With its own transaction, the rollback removes any created view and the result
                // is reset to null. With a caller's transaction, newView is not cleared. A view
                // whose rename threw is returned with its default name and stays in that
                // transaction.
                if (trans == null)
                {
                    innerTrans.RollBack();
                    newView = null;
                }
            }
            return newView;
        }

        /// <summary>
        /// Finds the ViewFamilyType of the given family with the given name
        /// </summary>
        /// <param name="viewFamily">View family</param>
        /// <param name="sName">Type name</param>
        /// <returns>Matching view family type</returns>
        public Autodesk.Revit.DB.ViewFamilyType GetViewFamilyType(Autodesk.Revit.DB.ViewFamily viewFamily, string sName)
        {
            // Only this lookup guards against a missing document. The two list methods below go
            // straight to the collector.
            if (DbDoc == null)
            {
                return null;
            }

            // The collector returns every ViewFamilyType element in the document, so each call
            // scans them all.
            var viewTypes = new Autodesk.Revit.DB.FilteredElementCollector(DbDoc).OfClass(typeof(Autodesk.Revit.DB.ViewFamilyType)).ToElements();
            Autodesk.Revit.DB.ViewFamilyType viewType = null;
            foreach (var view in viewTypes)
            {
                var elem = view as Autodesk.Revit.DB.ViewFamilyType;
                if (elem == null)
                {
                    continue;
                }

                // Types of other families are skipped, so the same name in a different family
                // never matches.
                if (elem.ViewFamily != viewFamily)
                {
                    continue;
                }

                // The == comparison is exact and case-sensitive. The first match in collector
                // order is returned, or null if none matches.
                if (elem.Name != sName)
                {
                    continue;
                }

                viewType = elem;
                break;
            }
            return viewType;
        }

        /// <summary>
        /// Gets all ViewFamilyTypes of the given family
        /// </summary>
        /// <param name="viewFamily">View family</param>
        /// <returns>View family type list</returns>        
        public System.Collections.Generic.List<Autodesk.Revit.DB.ViewFamilyType> GetViewFamilyTypeList(Autodesk.Revit.DB.ViewFamily viewFamily)
        {
            // An empty list, not null, is returned when no type belongs to the family.
            var viewTypes = new Autodesk.Revit.DB.FilteredElementCollector(DbDoc).OfClass(typeof(Autodesk.Revit.DB.ViewFamilyType)).ToElements();
            var viewTypeList = new System.Collections.Generic.List<Autodesk.Revit.DB.ViewFamilyType>();
            foreach (var view in viewTypes)
            {
                var elem = view as Autodesk.Revit.DB.ViewFamilyType;
                if (elem == null)
                {
                    continue;
                }

                if (elem.ViewFamily != viewFamily)
                {
                    continue;
                }

                viewTypeList.Add(elem);
            }
            return viewTypeList;
        }

        /// <summary>
        /// Gets the names of all ViewFamilyTypes of the given family
        /// </summary>
        /// <param name="viewFamily">View family</param>
        /// <returns>View family type name list</returns>
        public System.Collections.Generic.List<string> GetViewFamilyNameList(Autodesk.Revit.DB.ViewFamily viewFamily)
        {
            var viewTypes = new Autodesk.Revit.DB.FilteredElementCollector(DbDoc).OfClass(typeof(Autodesk.Revit.DB.ViewFamilyType)).ToElements();
            System.Collections.Generic.List<string> nameList = new System.Collections.Generic.List<string>();
            foreach (var view in viewTypes)
            {
                var elem = view as Autodesk.Revit.DB.ViewFamilyType;
                if (elem == null)
                {
                    continue;
                }

                if (elem.ViewFamily != viewFamily)
                {
                    continue;
                }

                // Names are added in collector order, parallel to what GetViewFamilyTypeList
                // returns for the same family.
                nameList.Add(elem.Name);
            }
            return nameList;
        }
    }
}
