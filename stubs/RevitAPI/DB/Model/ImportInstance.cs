// Plain stand-in for Autodesk Revit's API (RevitAPI): CAD files (DWG) linked into a view. The file is
// not read: a link is an element of the view that records the file it links, named after the file.
using System;
using System.IO;

namespace Autodesk.Revit.DB
{
    public enum ImportPlacement { Origin = 0, Centered = 1, Shared = 2, Site = 3 }

    public class DWGImportOptions
    {
        public bool ThisViewOnly { get; set; }
        public ImportPlacement Placement { get; set; } = ImportPlacement.Centered;
    }

    /// <summary>A CAD file imported or linked into the document.</summary>
    public class ImportInstance : Element
    {
        internal ImportInstance(Document document, string file, bool isLinked) : base(document)
        {
            base.Name = Path.GetFileName(file);
            LinkedFile = file;
            IsLinked = isLinked;
        }

        public bool IsLinked { get; private set; }

        /// <summary>Stand-in: the file the instance links (Revit keeps it on the CAD link type).</summary>
        public string LinkedFile { get; private set; }
    }

    public partial class Document
    {
        /// <summary>Links a DWG file; with ThisViewOnly the link belongs to the view. False when the file does not exist.</summary>
        public bool Link(string file, DWGImportOptions options, View view, out ElementId elementId)
        {
            elementId = ElementId.InvalidElementId;
            if (options == null) throw new ArgumentNullException("options");
            RequireTransaction();
            if (!File.Exists(file)) return false;
            ImportInstance link = new ImportInstance(this, file, true);
            if (options.ThisViewOnly && view != null) link.OwnerViewId = view.Id;
            elementId = AddElement(link).Id;
            return true;
        }
    }
}
