// Plain stand-in for Autodesk Revit's API (RevitAPI): failures (warnings and errors) that a change
// posts and that the transaction hands to its failures preprocessor at commit.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public enum FailureSeverity { None = 0, Warning = 1, Error = 2, DocumentCorruption = 3 }

    public enum FailureProcessingResult { Continue = 0, ProceedWithCommit = 1, WaitForUserInput = 2, ProceedWithRollBack = 3 }

    public enum FailureResolutionType { Invalid = -1, Default = 0, DeleteElements = 1, UnlockConstraints = 2, SkipElements = 3, DetachElements = 4 }

    public class FailureDefinitionId : IEquatable<FailureDefinitionId>
    {
        public FailureDefinitionId(Guid guid) { Guid = guid; }
        public Guid Guid { get; private set; }
        public bool Equals(FailureDefinitionId other) { return !ReferenceEquals(other, null) && other.Guid == Guid; }
        public override bool Equals(object obj) { return Equals(obj as FailureDefinitionId); }
        public override int GetHashCode() { return Guid.GetHashCode(); }
    }

    /// <summary>The failures the stand-in's model posts.</summary>
    public static class BuiltInFailures
    {
        public static class OverlapFailures
        {
            /// <summary>Two grids lie on one line.</summary>
            public static FailureDefinitionId DuplicateGrids { get { return new FailureDefinitionId(new Guid("6d6d2a49-3b5f-4e34-8b2f-0d1c1e3f6a01")); } }
        }
    }

    public class FailureMessageKey
    {
        internal FailureMessageKey(int sequence) { Sequence = sequence; }
        internal int Sequence { get; private set; }
    }

    /// <summary>A failure to post to the document.</summary>
    public class FailureMessage
    {
        private readonly List<ElementId> m_failingIds = new List<ElementId>();

        /// <summary>Stand-in: a failure with its severity and text (Revit keeps these in its failure definition registry).</summary>
        public FailureMessage(FailureDefinitionId id, FailureSeverity severity, string description)
        {
            FailureDefinitionId = id; Severity = severity; Description = description ?? string.Empty;
        }

        internal FailureDefinitionId FailureDefinitionId { get; private set; }
        internal FailureSeverity Severity { get; private set; }
        internal string Description { get; private set; }
        internal IList<ElementId> FailingIds { get { return m_failingIds; } }

        public FailureMessage SetFailingElement(ElementId id) { m_failingIds.Clear(); m_failingIds.Add(id); return this; }
        public FailureMessage SetFailingElements(ICollection<ElementId> ids) { m_failingIds.Clear(); m_failingIds.AddRange(ids); return this; }
    }

    /// <summary>A posted failure as the preprocessor sees it.</summary>
    public class FailureMessageAccessor
    {
        internal FailureMessageAccessor(FailureMessage message) { Message = message; }
        internal FailureMessage Message { get; private set; }

        public FailureDefinitionId GetFailureDefinitionId() { return Message.FailureDefinitionId; }
        public FailureSeverity GetSeverity() { return Message.Severity; }
        public string GetDescriptionText() { return Message.Description; }
        public ICollection<ElementId> GetFailingElementIds() { return new List<ElementId>(Message.FailingIds); }
    }

    /// <summary>The failures of the committing transaction.</summary>
    public class FailuresAccessor
    {
        private readonly Document m_document;
        private readonly List<FailureMessage> m_failures;
        private readonly FailureHandlingOptions m_options;

        internal FailuresAccessor(Document document, List<FailureMessage> failures, FailureHandlingOptions options)
        {
            m_document = document; m_failures = failures; m_options = options;
        }

        public IList<FailureMessageAccessor> GetFailureMessages()
        {
            return m_failures.Select(f => new FailureMessageAccessor(f)).ToList();
        }

        public void DeleteWarning(FailureMessageAccessor failure)
        {
            if (failure.GetSeverity() != FailureSeverity.Warning) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The failure is not a warning.");
            m_failures.Remove(failure.Message);
        }

    }

    public interface IFailuresPreprocessor
    {
        FailureProcessingResult PreprocessFailures(FailuresAccessor failuresAccessor);
    }

    public class FailureHandlingOptions
    {
        private IFailuresPreprocessor m_preprocessor;
        internal FailureHandlingOptions() { }

        /// <summary>
        /// The flag is only stored here and copied by Clone, and nothing in this stub acts on it,
        /// whereas in Revit setting it clears the transaction's failures after a rollback.
        /// </summary>
        public FailureHandlingOptions SetClearAfterRollback(bool clearAfterRollback) { m_clearAfterRollback = clearAfterRollback; return this; }
        private bool m_clearAfterRollback;

        public IFailuresPreprocessor GetFailuresPreprocessor() { return m_preprocessor; }
        public FailureHandlingOptions SetFailuresPreprocessor(IFailuresPreprocessor preprocessor) { m_preprocessor = preprocessor; return this; }

        internal FailureHandlingOptions Clone()
        {
            return new FailureHandlingOptions { m_preprocessor = m_preprocessor, m_clearAfterRollback = m_clearAfterRollback };
        }
    }
}
