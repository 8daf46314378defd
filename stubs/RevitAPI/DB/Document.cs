// Plain stand-in for Autodesk Revit's API (RevitAPI): the in-memory document and its transactions.
// Every change made inside a transaction records how to undo it; a rollback undoes them in reverse.
using System;
using System.Collections.Generic;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB.Events;

namespace Autodesk.Revit.DB
{
    public class Document : IDisposable
    {
        private readonly SortedDictionary<long, Element> m_elements = new SortedDictionary<long, Element>();
        private long m_nextId = 100000;
        private readonly Stack<List<Action>> m_undo = new Stack<List<Action>>();

        /// <summary>host: a new, empty project document.</summary>
        public Document(string title)
        {
            Title = title;
            PathName = string.Empty;
        }

        public Application Application { get; internal set; }
        public string Title { get; private set; }
        public string PathName { get; set; }
        public bool IsFamilyDocument { get { return false; } }
        public bool IsModifiable { get { return m_undo.Count > 0; } }
        public bool IsReadOnly { get { return false; } }
        public View ActiveView { get; set; }

        public Element GetElement(ElementId id)
        {
            Element element;
            return !ReferenceEquals(id, null) && m_elements.TryGetValue(id.Value, out element) ? element : null;
        }

        /// <summary>Every element, in id order (the collectors read this).</summary>
        internal IEnumerable<Element> Elements { get { return m_elements.Values; } }

        internal void RequireTransaction()
        {
            if (m_undo.Count == 0) throw new Autodesk.Revit.Exceptions.ModificationOutsideTransactionException("Attempt to modify the model outside of transaction.");
        }

        /// <summary>Records how to undo a change; the change needs an open transaction.</summary>
        internal void RecordUndo(Action undo)
        {
            RequireTransaction();
            m_undo.Peek().Add(undo);
        }

        internal T AddElement<T>(T element) where T : Element
        {
            long id = m_nextId++;
            element.Id = new ElementId(id);
            m_elements.Add(id, element);
            RecordUndo(() => m_elements.Remove(id));
            return element;
        }

        /// <summary>host: adds a view, as opening a project shows one.</summary>
        public View AddView(string name) { return AddElement(new View(this, name)); }

        public ICollection<ElementId> Delete(ElementId id)
        {
            Element element = GetElement(id);
            if (element == null) throw new ArgumentException("The element does not exist in the document.", "id");
            m_elements.Remove(id.Value);
            RecordUndo(() => m_elements.Add(id.Value, element));
            return new List<ElementId> { id };
        }

        public ICollection<ElementId> Delete(ICollection<ElementId> ids)
        {
            List<ElementId> deleted = new List<ElementId>();
            foreach (ElementId id in ids)
            {
                deleted.AddRange(Delete(id));
            }
            return deleted;
        }

        internal void BeginUndoScope() { m_undo.Push(new List<Action>()); }

        internal void EndUndoScope(bool commit)
        {
            List<Action> actions = m_undo.Pop();
            if (!commit)
            {
                for (int i = actions.Count - 1; i >= 0; i--) actions[i]();
            }
            else if (m_undo.Count > 0)
            {
                m_undo.Peek().AddRange(actions);
            }
        }

        internal void RaiseChanged(string transactionName)
        {
            if (Application != null)
            {
                Application.ControlledApplication.RaiseDocumentChanged(this, UndoOperation.TransactionCommitted, new[] { transactionName });
            }
        }

        public void Regenerate() { }

        public void Dispose() { }
    }

    public enum TransactionStatus { Uninitialized, Started, RolledBack, Committed, Pending, Error, Proceed }

    public class Transaction : IDisposable
    {
        private readonly Document m_document;
        private TransactionStatus m_status = TransactionStatus.Uninitialized;

        public Transaction(Document document) : this(document, "") { }
        public Transaction(Document document, string name) { m_document = document; m_name = name; }

        private string m_name;
        public string GetName() { return m_name; }
        public void SetName(string name) { m_name = name; }
        public bool HasStarted() { return m_status != TransactionStatus.Uninitialized; }
        public bool HasEnded() { return m_status == TransactionStatus.Committed || m_status == TransactionStatus.RolledBack; }
        public TransactionStatus GetStatus() { return m_status; }

        public TransactionStatus Start()
        {
            if (m_status == TransactionStatus.Started) throw new InvalidOperationException("The transaction has already been started.");
            if (string.IsNullOrEmpty(m_name)) throw new InvalidOperationException("The transaction has no name.");
            m_document.BeginUndoScope();
            m_status = TransactionStatus.Started;
            return m_status;
        }

        public TransactionStatus Start(string name) { m_name = name; return Start(); }

        public TransactionStatus Commit()
        {
            if (m_status != TransactionStatus.Started) throw new InvalidOperationException("The transaction has not been started.");
            m_document.EndUndoScope(true);
            m_status = TransactionStatus.Committed;
            m_document.RaiseChanged(m_name);
            return m_status;
        }

        public TransactionStatus RollBack()
        {
            if (m_status != TransactionStatus.Started) throw new InvalidOperationException("The transaction has not been started.");
            m_document.EndUndoScope(false);
            m_status = TransactionStatus.RolledBack;
            return m_status;
        }

        public void Dispose()
        {
            if (m_status == TransactionStatus.Started) RollBack();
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
