// Plain stand-in for Autodesk Revit's API (RevitAPI): text note types and fill patterns.
using System;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class TextNoteType : ElementType
    {
        private TextNoteType(Document document) : base(document) { }

        internal static TextNoteType CreateDefault(Document document, string name)
        {
            TextNoteType type = new TextNoteType(document);
            type.Name = name;
            return document.AddElement(type);
        }

        internal override ElementType MakeCopy() { return new TextNoteType(Document); }
    }

    public enum FillPatternTarget { Drafting = 0, Model = 1 }

    public class FillPattern
    {
        internal FillPattern(string name, FillPatternTarget target, bool isSolidFill) { Name = name; Target = target; IsSolidFill = isSolidFill; }
        public string Name { get; set; }
        public FillPatternTarget Target { get; private set; }
        public bool IsSolidFill { get; private set; }
    }

    public class FillPatternElement : Element
    {
        /// <summary>Stand-in: the name of the solid fill pattern in a Japanese Revit.</summary>
        internal const string SolidFillName = "<塗り潰し>";
        private FillPattern m_pattern;

        private FillPatternElement(Document document) : base(document) { }

        internal static FillPatternElement CreateDefault(Document document, string name, bool isSolidFill)
        {
            FillPatternElement element = new FillPatternElement(document);
            element.Name = name;
            element.m_pattern = new FillPattern(name, FillPatternTarget.Drafting, isSolidFill);
            return document.AddElement(element);
        }

        public FillPattern GetFillPattern() { return new FillPattern(m_pattern.Name, m_pattern.Target, m_pattern.IsSolidFill); }

    }
}
