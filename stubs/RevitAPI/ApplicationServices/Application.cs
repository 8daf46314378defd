// Plain stand-in for Autodesk Revit's API (RevitAPI): the application services.
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;

namespace Autodesk.Revit.ApplicationServices
{
    public class Application
    {
        private readonly List<Document> m_documents = new List<Document>();

        /// <summary>host</summary>
        public Application() { ControlledApplication = new ControlledApplication(this); }

        public ControlledApplication ControlledApplication { get; private set; }

        /// <summary>host</summary>
        public void AddDocument(Document document)
        {
            if (!m_documents.Contains(document)) m_documents.Add(document);
            document.Application = this;
        }

        private Autodesk.Revit.Creation.Application m_create;

        /// <summary>Makes category sets and parameter bindings.</summary>
        public Autodesk.Revit.Creation.Application Create { get { return m_create ?? (m_create = new Autodesk.Revit.Creation.Application()); } }

        /// <summary>The shared-parameter file OpenSharedParameterFile reads.</summary>
        public string SharedParametersFilename { get; set; } = string.Empty;

        /// <summary>Reads the shared-parameter file; null when none is set or it cannot be read.</summary>
        public DefinitionFile OpenSharedParameterFile() { return DefinitionFile.Open(SharedParametersFilename); }

        /// <summary>Opens a project (.rvt) or family (.rfa) file. The file is not parsed: a family file gives a
        /// family document named after it, a project file an empty project document.</summary>
        public Document OpenDocumentFile(string fileName)
        {
            if (!System.IO.File.Exists(fileName)) throw new System.IO.FileNotFoundException("The file does not exist.", fileName);
            bool isFamily = string.Equals(System.IO.Path.GetExtension(fileName), ".rfa", StringComparison.OrdinalIgnoreCase);
            Document document = new Document(System.IO.Path.GetFileNameWithoutExtension(fileName), isFamily);
            document.PathName = fileName;
            AddDocument(document);
            return document;
        }

        /// <summary>Releases API objects the add-in no longer holds (the stand-in's are garbage collected).</summary>
        public void PurgeReleasedAPIObjects() { GC.Collect(); }
    }

    public class ControlledApplication
    {
        internal ControlledApplication(Application application) { Application = application; }
        internal Application Application { get; private set; }

        public event EventHandler<DocumentOpenedEventArgs> DocumentOpened;
        public event EventHandler<DocumentChangedEventArgs> DocumentChanged;

        /// <summary>host: Revit has opened a document.</summary>
        public void RaiseDocumentOpened(Document document)
        {
            DocumentOpened?.Invoke(Application, new DocumentOpenedEventArgs(document));
        }

        /// <summary>host: a transaction, undo or redo has changed a document.</summary>
        public void RaiseDocumentChanged(Document document, UndoOperation operation, IEnumerable<string> transactionNames)
        {
            DocumentChanged?.Invoke(Application, new DocumentChangedEventArgs(document, operation, transactionNames));
        }
    }
}

namespace Autodesk.Revit.DB.Events
{
    public enum UndoOperation { TransactionCommitted, TransactionUndone, TransactionRedone, TransactionGroupRolledBack, TransactionRolledBack }

    public class RevitAPIEventArgs : EventArgs { }

    public class DocumentOpenedEventArgs : RevitAPIEventArgs
    {
        public DocumentOpenedEventArgs(Document document) { Document = document; }
        public Document Document { get; private set; }
    }

    public class DocumentChangedEventArgs : RevitAPIEventArgs
    {
        private readonly List<string> m_names;
        public DocumentChangedEventArgs(Document document, UndoOperation operation, IEnumerable<string> transactionNames)
        {
            m_document = document;
            Operation = operation;
            m_names = new List<string>(transactionNames ?? new string[0]);
        }
        private readonly Document m_document;
        public UndoOperation Operation { get; private set; }
    }
}
