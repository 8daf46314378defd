// Plain stand-in for Autodesk Revit's API (RevitAPI): the in-memory document and its transactions.
// Every change made inside a transaction records how to undo it; a rollback undoes them in reverse.
// Failures (warnings and errors) posted while a transaction is open are handed, at its commit, to the
// transaction's failures preprocessor; errors left unresolved roll the transaction back, as choosing
// Cancel in Revit's error dialog does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB.Events;

namespace Autodesk.Revit.DB
{
    public partial class Document : IDisposable
    {
        private readonly SortedDictionary<long, Element> m_elements = new SortedDictionary<long, Element>();
        private long m_nextId = 100000;
        private readonly Stack<UndoScope> m_undo = new Stack<UndoScope>();
        private readonly List<FailureMessage> m_failures = new List<FailureMessage>();
        private readonly Dictionary<ElementTypeGroup, ElementId> m_defaultTypes = new Dictionary<ElementTypeGroup, ElementId>();

        internal enum ScopeKind { Group, Transaction, SubTransaction }

        internal class UndoScope
        {
            public UndoScope(ScopeKind kind) { Kind = kind; }
            public ScopeKind Kind { get; private set; }
            public readonly List<Action> Actions = new List<Action>();
        }

        /// <summary>host: a new project document, with what Revit's default template gives: two levels, the
        /// view family types, a text note type and the solid fill pattern.</summary>
        public Document(string title) : this(title, false) { }

        /// <summary>host: a new project or family document.</summary>
        public Document(string title, bool isFamilyDocument)
        {
            Title = title;
            PathName = string.Empty;
            IsFamilyDocument = isFamilyDocument;
            ParameterBindings = new BindingMap(this);
            m_undo.Push(new UndoScope(ScopeKind.Transaction));
            if (!isFamilyDocument) Seed();
            m_undo.Clear();
        }

        public Application Application { get; internal set; }
        public string Title { get; private set; }
        /// <summary>
        /// PathName has a public setter in this stub, unlike Revit, where Document.PathName is
        /// read-only.
        /// </summary>
        public string PathName { get; set; }
        public bool IsFamilyDocument { get; private set; }
        public bool IsModifiable { get { return m_undo.Any(s => s.Kind != ScopeKind.Group); } }
        /// <summary>
        /// ActiveView can be set here, unlike Revit, where Document.ActiveView is read-only and the
        /// active view is changed through UIDocument.
        /// </summary>
        public View ActiveView { get; set; }

        /// <summary>The bindings of shared and project parameters to categories.</summary>
        public BindingMap ParameterBindings { get; private set; }

        private readonly Units m_units = new Units();

        /// <summary>The document's display units.</summary>
        public Units GetUnits() { return m_units; }

        public Element GetElement(ElementId id)
        {
            Element element;
            return !ReferenceEquals(id, null) && m_elements.TryGetValue(id.Value, out element) ? element : null;
        }

        public Element GetElement(Reference reference)
        {
            return reference == null ? null : GetElement(reference.ElementId);
        }

        /// <summary>Every element, in id order (the collectors read this).</summary>
        internal IEnumerable<Element> Elements { get { return m_elements.Values; } }

        internal void RequireTransaction()
        {
            if (!IsModifiable) throw new Autodesk.Revit.Exceptions.ModificationOutsideTransactionException("Attempt to modify the model outside of transaction.");
        }

        /// <summary>Records how to undo a change; the change needs an open transaction.</summary>
        internal void RecordUndo(Action undo)
        {
            RequireTransaction();
            m_undo.Peek().Actions.Add(undo);
        }

        /// <summary>Stand-in: the id the next element added gets (ids only grow).</summary>
        internal long NextElementIdValue { get { return m_nextId; } }

        internal T AddElement<T>(T element) where T : Element
        {
            long id = m_nextId++;
            element.Id = new ElementId(id);
            m_elements.Add(id, element);
            RecordUndo(() => m_elements.Remove(id));
            return element;
        }

        /// <summary>host: adds a 3D view, as opening a project shows one.</summary>
        public View AddView(string name)
        {
            ViewFamilyType type = ViewFamilyType.Find(this, ViewFamily.ThreeDimensional);
            return AddElement(new View3D(this, name, type == null ? ElementId.InvalidElementId : type.Id, false));
        }

        /// <summary>Deletes the element and the elements that depend on it (a family's types, a type's instances ...).</summary>
        public ICollection<ElementId> Delete(ElementId id)
        {
            Element element = GetElement(id);
            if (element == null) throw new ArgumentException("The element does not exist in the document.", "id");
            RequireTransaction();
            List<ElementId> deleted = new List<ElementId>();
            CollectDependents(element, deleted);
            foreach (ElementId each in deleted)
            {
                Element removed = m_elements[each.Value];
                m_elements.Remove(each.Value);
                RecordUndo(() => m_elements.Add(each.Value, removed));
            }
            if (ActiveView != null && deleted.Contains(ActiveView.Id))
            {
                View old = ActiveView;
                ActiveView = null;
                RecordUndo(() => ActiveView = old);
            }
            return deleted;
        }

        private void CollectDependents(Element element, List<ElementId> into)
        {
            if (into.Contains(element.Id)) return;
            into.Add(element.Id);
            List<Element> dependents = new List<Element>();
            foreach (ElementId dependentId in element.GetDependentIds())
            {
                Element dependent = GetElement(dependentId);
                if (dependent != null) dependents.Add(dependent);
            }
            if (element is ElementType)
            {
                dependents.AddRange(m_elements.Values.Where(e => e.GetTypeId() == element.Id));
            }
            foreach (Element dependent in dependents) CollectDependents(dependent, into);
        }

        public ICollection<ElementId> Delete(ICollection<ElementId> ids)
        {
            List<ElementId> deleted = new List<ElementId>();
            foreach (ElementId id in ids.ToList())
            {
                if (deleted.Contains(id)) continue;
                deleted.AddRange(Delete(id));
            }
            return deleted;
        }

        // ---- default types

        public ElementId GetDefaultElementTypeId(ElementTypeGroup defaultTypeId)
        {
            ElementId id;
            return m_defaultTypes.TryGetValue(defaultTypeId, out id) && GetElement(id) != null ? id : ElementId.InvalidElementId;
        }

        /// <summary>What Revit's default project template holds.</summary>
        private void Seed()
        {
            foreach (ViewFamily family in new[] { ViewFamily.ThreeDimensional, ViewFamily.FloorPlan, ViewFamily.StructuralPlan, ViewFamily.CeilingPlan, ViewFamily.Section, ViewFamily.Elevation, ViewFamily.Drafting })
            {
                ViewFamilyType.CreateDefault(this, family);
            }
            TextNoteType textType = TextNoteType.CreateDefault(this, "2.5mm");
            m_defaultTypes[ElementTypeGroup.TextNoteType] = textType.Id;
            FillPatternElement.CreateDefault(this, FillPatternElement.SolidFillName, true);
            AddProjectInformation();
            Level level1 = Level.Create(this, 0.0);
            level1.Name = "レベル 1";
            Level level2 = Level.Create(this, 4000.0 / 304.8);
            level2.Name = "レベル 2";
        }

        // ---- failures

        /// <summary>Posts a failure; it is processed when the open transaction commits.</summary>
        public FailureMessageKey PostFailure(FailureMessage failure)
        {
            RequireTransaction();
            m_failures.Add(failure);
            RecordUndo(() => m_failures.Remove(failure));
            return new FailureMessageKey(m_failures.Count);
        }

        /// <summary>Stand-in: the failures posted since the outermost transaction started.</summary>
        internal List<FailureMessage> PendingFailures { get { return m_failures; } }

        // ---- undo scopes

        internal ScopeKind? InnermostScope { get { return m_undo.Count == 0 ? (ScopeKind?)null : m_undo.Peek().Kind; } }

        internal void BeginUndoScope(ScopeKind kind) { m_undo.Push(new UndoScope(kind)); }

        internal void EndUndoScope(bool commit)
        {
            UndoScope scope = m_undo.Pop();
            if (!commit)
            {
                for (int i = scope.Actions.Count - 1; i >= 0; i--) scope.Actions[i]();
            }
            else if (m_undo.Count > 0)
            {
                m_undo.Peek().Actions.AddRange(scope.Actions);
            }
            if (!m_undo.Any(s => s.Kind == ScopeKind.Transaction)) m_failures.Clear();
        }

        internal void RaiseChanged(string transactionName)
        {
            if (Application != null)
            {
                Application.ControlledApplication.RaiseDocumentChanged(this, UndoOperation.TransactionCommitted, new[] { transactionName });
            }
        }

        /// <summary>
        /// In this stub, Regenerate only checks that a transaction is open and updates nothing.
        /// Revit regenerates the model, so that geometry and parameters reflect the changes made so
        /// far.
        /// </summary>
        public void Regenerate() { RequireTransaction(); }

        // ---- families

        /// <summary>Loads a family file. The file is not parsed: the family is named after the file and
        /// gets its types as the code asks for them (FamilySymbol.Duplicate, LoadFamilySymbol).
        /// Returns false when a family of that name is already loaded.</summary>
        public bool LoadFamily(string fileName)
        {
            Family family;
            return LoadFamily(fileName, out family);
        }

        public bool LoadFamily(string fileName, out Family family)
        {
            family = null;
            string name = FamilyNameOf(fileName);
            if (!File.Exists(fileName)) return false;
            RequireTransaction();
            Family existing = new FilteredElementCollector(this).OfClass(typeof(Family)).Cast<Family>().FirstOrDefault(f => f.Name == name);
            if (existing != null) return false;
            family = Family.Create(this, name);
            if (!family.ReadFamilyFile(fileName)) family.AddSymbol(name);
            return true;
        }

        public bool LoadFamilySymbol(string fileName, string name, out FamilySymbol symbol)
        {
            symbol = null;
            if (!File.Exists(fileName)) return false;
            RequireTransaction();
            string familyName = FamilyNameOf(fileName);
            Family family = new FilteredElementCollector(this).OfClass(typeof(Family)).Cast<Family>().FirstOrDefault(f => f.Name == familyName);
            if (family == null) family = Family.Create(this, familyName);
            if (family.FindSymbol(name) != null) return false;
            symbol = family.AddSymbol(name);
            return true;
        }

        private static string FamilyNameOf(string fileName)
        {
            string name = fileName ?? string.Empty;
            int slash = name.LastIndexOfAny(new[] { '\\', '/' });
            if (slash >= 0) name = name.Substring(slash + 1);
            int dot = name.LastIndexOf('.');
            return dot > 0 ? name.Substring(0, dot) : name;
        }

        public bool Close() { return Close(false); }

        /// <summary>
        /// The stub ignores saveModified and neither saves nor closes anything, so the document
        /// stays usable afterwards. In Revit, passing true saves a modified document first, and a
        /// closed document can no longer be used.
        /// </summary>
        public bool Close(bool saveModified)
        {
            if (IsModifiable) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The document has an open transaction.");
            return true;
        }

        public void Dispose() { }
    }

    public enum TransactionStatus { Uninitialized, Started, RolledBack, Committed, Pending, Error, Proceed }

    public class Transaction : IDisposable
    {
        private readonly Document m_document;
        private TransactionStatus m_status = TransactionStatus.Uninitialized;
        private FailureHandlingOptions m_failureOptions = new FailureHandlingOptions();

        public Transaction(Document document, string name)
        {
            if (document == null) throw new ArgumentNullException("document");
            m_document = document;
            m_name = name;
        }

        private string m_name;
        public bool HasStarted() { return m_status != TransactionStatus.Uninitialized; }
        public bool HasEnded() { return m_status == TransactionStatus.Committed || m_status == TransactionStatus.RolledBack; }
        public TransactionStatus GetStatus() { return m_status; }

        public FailureHandlingOptions GetFailureHandlingOptions() { return m_failureOptions.Clone(); }
        public void SetFailureHandlingOptions(FailureHandlingOptions options)
        {
            if (options == null) throw new ArgumentNullException("options");
            m_failureOptions = options.Clone();
        }

        public TransactionStatus Start()
        {
            if (m_status == TransactionStatus.Started) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The transaction has already been started.");
            if (string.IsNullOrEmpty(m_name)) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The transaction has no name.");
            if (m_document.IsModifiable) throw new Autodesk.Revit.Exceptions.InvalidOperationException("Starting a new transaction is not permitted. It could be because another transaction already started and has not been completed yet.");
            m_document.BeginUndoScope(Document.ScopeKind.Transaction);
            m_firstNewId = m_document.NextElementIdValue;
            m_status = TransactionStatus.Started;
            return m_status;
        }

        /// <summary>Stand-in: the first id the elements added in this transaction get.</summary>
        private long m_firstNewId;

        public TransactionStatus Commit()
        {
            if (m_status != TransactionStatus.Started) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The transaction has not been started.");
            if (m_document.InnermostScope != Document.ScopeKind.Transaction) throw new Autodesk.Revit.Exceptions.InvalidOperationException("A sub-transaction is still open.");
            m_document.CreateAutomaticAnalyticalModel(m_firstNewId);
            if (!ProcessFailures())
            {
                m_document.EndUndoScope(false);
                m_status = TransactionStatus.RolledBack;
                return m_status;
            }
            m_document.EndUndoScope(true);
            m_status = TransactionStatus.Committed;
            m_document.RaiseChanged(m_name);
            return m_status;
        }

        /// <summary>Hands the posted failures to the preprocessor; false when the transaction must roll back.</summary>
        private bool ProcessFailures()
        {
            List<FailureMessage> failures = m_document.PendingFailures;
            if (failures.Count == 0) return true;
            FailuresAccessor accessor = new FailuresAccessor(m_document, failures, m_failureOptions);
            IFailuresPreprocessor preprocessor = m_failureOptions.GetFailuresPreprocessor();
            if (preprocessor != null)
            {
                FailureProcessingResult result = preprocessor.PreprocessFailures(accessor);
                if (result == FailureProcessingResult.ProceedWithRollBack) return false;
            }
            // Errors left unresolved: Revit's error dialog, answered with Cancel.
            return !accessor.GetFailureMessages().Any(f => f.GetSeverity() == FailureSeverity.Error || f.GetSeverity() == FailureSeverity.DocumentCorruption);
        }

        public TransactionStatus RollBack()
        {
            if (m_status != TransactionStatus.Started) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The transaction has not been started.");
            while (m_document.InnermostScope == Document.ScopeKind.SubTransaction) m_document.EndUndoScope(false);
            m_document.EndUndoScope(false);
            m_status = TransactionStatus.RolledBack;
            return m_status;
        }

        public void Dispose()
        {
            if (m_status == TransactionStatus.Started) RollBack();
        }
    }

    /// <summary>A part of an open transaction that can be committed or rolled back on its own.</summary>
    public class SubTransaction : IDisposable
    {
        private readonly Document m_document;
        private TransactionStatus m_status = TransactionStatus.Uninitialized;

        public SubTransaction(Document document)
        {
            if (document == null) throw new ArgumentNullException("document");
            m_document = document;
        }

        public TransactionStatus Start()
        {
            if (m_status == TransactionStatus.Started) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The sub-transaction has already been started.");
            if (!m_document.IsModifiable) throw new Autodesk.Revit.Exceptions.InvalidOperationException("A sub-transaction can only be started inside an open transaction.");
            m_document.BeginUndoScope(Document.ScopeKind.SubTransaction);
            m_status = TransactionStatus.Started;
            return m_status;
        }

        public TransactionStatus Commit()
        {
            if (m_status != TransactionStatus.Started) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The sub-transaction has not been started.");
            m_document.EndUndoScope(true);
            m_status = TransactionStatus.Committed;
            return m_status;
        }

        public TransactionStatus RollBack()
        {
            if (m_status != TransactionStatus.Started) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The sub-transaction has not been started.");
            m_document.EndUndoScope(false);
            m_status = TransactionStatus.RolledBack;
            return m_status;
        }

        public bool HasStarted() { return m_status == TransactionStatus.Started; }

        public bool HasEnded() { return m_status == TransactionStatus.Committed || m_status == TransactionStatus.RolledBack; }

        public void Dispose()
        {
            if (m_status == TransactionStatus.Started) RollBack();
        }
    }

    /// <summary>Transactions grouped so that they can be undone together or merged into one.</summary>
    public class TransactionGroup : IDisposable
    {
        private readonly Document m_document;
        private TransactionStatus m_status = TransactionStatus.Uninitialized;
        private string m_name;

        public TransactionGroup(Document document, string name)
        {
            if (document == null) throw new ArgumentNullException("document");
            m_document = document;
            m_name = name;
        }

        public TransactionStatus Start()
        {
            if (m_status == TransactionStatus.Started) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The transaction group has already been started.");
            if (m_document.IsModifiable) throw new Autodesk.Revit.Exceptions.InvalidOperationException("A transaction group cannot be started while a transaction is open.");
            m_document.BeginUndoScope(Document.ScopeKind.Group);
            m_status = TransactionStatus.Started;
            return m_status;
        }

        private void RequireOwnScope()
        {
            if (m_status != TransactionStatus.Started) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The transaction group has not been started.");
            if (m_document.InnermostScope != Document.ScopeKind.Group) throw new Autodesk.Revit.Exceptions.InvalidOperationException("A transaction inside the group is still open.");
        }

        public TransactionStatus Commit()
        {
            RequireOwnScope();
            m_document.EndUndoScope(true);
            m_status = TransactionStatus.Committed;
            return m_status;
        }

        /// <summary>Merges the group's transactions into one.</summary>
        public TransactionStatus Assimilate()
        {
            TransactionStatus status = Commit();
            m_document.RaiseChanged(m_name);
            return status;
        }

        /// <summary>Undoes every transaction committed in the group.</summary>
        public TransactionStatus RollBack()
        {
            RequireOwnScope();
            m_document.EndUndoScope(false);
            m_status = TransactionStatus.RolledBack;
            return m_status;
        }

        public void Dispose()
        {
            if (m_status == TransactionStatus.Started && m_document.InnermostScope == Document.ScopeKind.Group) RollBack();
        }
    }
}

namespace Autodesk.Revit.Exceptions
{
    public class ApplicationException : System.ApplicationException
    {
        public ApplicationException(string message) : base(message) { }
    }

    public class InvalidOperationException : ApplicationException
    {
        public InvalidOperationException(string message) : base(message) { }
    }

    public class ModificationOutsideTransactionException : InvalidOperationException
    {
        public ModificationOutsideTransactionException(string message) : base(message) { }
    }

    public class OperationCanceledException : ApplicationException
    {
        public OperationCanceledException(string message) : base(message) { }
    }
}
