// Plain stand-in for the Advance Steel API: the objects of the fabrication model and the
// fabrication transaction. Each Revit document has one fabrication model; an object of it is found
// by the unique id that the Revit element's fabrication information carries, and is made from the
// Revit member when first read (a member along a curve becomes a Beam). What is added to an object
// stays in the model, so that it can be read again.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Autodesk.AdvanceSteel.Modelling;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Steel;

namespace Autodesk.AdvanceSteel.CADAccess
{
    public class FilerObject
    {
        private static readonly ConditionalWeakTable<Document, Dictionary<Guid, FilerObject>> s_models = new ConditionalWeakTable<Document, Dictionary<Guid, FilerObject>>();

        protected FilerObject() { }

        /// <summary>The object of the open fabrication transaction's model with this unique id; null when no element carries it.</summary>
        public static FilerObject GetFilerObject(Guid uniqueId)
        {
            Document document = FabricationTransaction.OpenDocument;
            if (document == null) throw new InvalidOperationException("No fabrication transaction is open.");
            Dictionary<Guid, FilerObject> model = s_models.GetOrCreateValue(document);
            FilerObject found;
            if (model.TryGetValue(uniqueId, out found)) return found;
            foreach (Element element in new FilteredElementCollector(document))
            {
                SteelElementProperties properties = SteelElementProperties.GetSteelElementProperties(element);
                if (properties == null || properties.UniqueID != uniqueId) continue;
                LocationCurve location = element.Location as LocationCurve;
                found = location == null ? new FilerObject() : new Beam(location.Curve.GetEndPoint(0), location.Curve.GetEndPoint(1));
                model.Add(uniqueId, found);
                return found;
            }
            return null;
        }
    }

    /// <summary>Opens the document's fabrication model, within a Revit transaction that is committed when it ends.</summary>
    public class FabricationTransaction : IDisposable
    {
        [ThreadStatic]
        private static Document s_open;
        private readonly Transaction m_transaction;

        internal static Document OpenDocument { get { return s_open; } }

        public FabricationTransaction(Document document, bool cumulative, string name)
        {
            m_transaction = new Transaction(document, name);
            m_transaction.Start();
            s_open = document;
        }

        public void Dispose()
        {
            s_open = null;
            if (m_transaction.GetStatus() == TransactionStatus.Started) m_transaction.Commit();
        }
    }
}
