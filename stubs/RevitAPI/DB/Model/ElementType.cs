// Plain stand-in for Autodesk Revit's API (RevitAPI): element types, families and family types.
// A family file is not parsed: a loaded family is named after its file and gets the types the code
// asks for.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public enum ElementTypeGroup { TextNoteType = 1, DimensionType = 2, ViewType3D = 3, LevelType = 4, GridType = 5 }

    public enum FamilyPlacementType { Invalid = -1, OneLevelBased = 0, OneLevelBasedHosted = 1, TwoLevelsBased = 2, ViewBased = 3, WorkPlaneBased = 4, CurveBased = 5, CurveBasedDetail = 6, CurveDrivenStructural = 7, Adaptive = 8 }

    /// <summary>A type of elements.</summary>
    public class ElementType : Element
    {
        protected ElementType(Document document) : base(document) { }

        /// <summary>The type's name; names are unique among the types it is listed with (a family's types ...).</summary>
        public override string Name
        {
            get { return base.Name; }
            set
            {
                if (IsValidObject && value != base.Name && Siblings().Any(t => t != this && t.Name == value)) throw new ArgumentException("The name \"" + value + "\" is already in use.", "value");
                base.Name = value;
            }
        }

        /// <summary>The family name shown in Revit (the family's name for a family type, the kind otherwise).</summary>
        public virtual string FamilyName { get { return GetType().Name; } }

        /// <summary>A copy of the type under a new name, with the same parameter values.</summary>
        public virtual ElementType Duplicate(string name)
        {
            CheckDuplicateName(name);
            ElementType copy = MakeCopy();
            copy.Category = Category;
            copy.Name = name;
            foreach (Parameter parameter in Parameters) copy.CopyParameter(parameter);
            Document.AddElement(copy);
            return copy;
        }

        /// <summary>Stand-in: a new, unnamed type of the same kind (Duplicate fills it in).</summary>
        internal virtual ElementType MakeCopy()
        {
            throw new Autodesk.Revit.Exceptions.InvalidOperationException("This type cannot be duplicated.");
        }

        /// <summary>Stand-in: the types a name must differ from.</summary>
        internal virtual IEnumerable<ElementType> Siblings()
        {
            return Document.Elements.OfType<ElementType>().Where(t => t.GetType() == GetType());
        }

        internal void CheckDuplicateName(string name)
        {
            if (string.IsNullOrEmpty(name)) throw new ArgumentException("The name is empty.", "name");
            if (Siblings().Any(t => t.Name == name)) throw new ArgumentException("The name \"" + name + "\" is already in use.", "name");
        }

        internal void CopyParameter(Parameter source)
        {
            Parameter target = source.Definition is ExternalDefinition ext ? get_Parameter(ext.GUID) : LookupParameter(source.Definition.Name);
            if (target == null)
            {
                target = source.Definition is InternalDefinition def
                    ? AddParameter(def.BuiltInParameter, def.Name, source.StorageType, null, def.DataType, source.IsReadOnly)
                    : AddParameter(source.Definition);
            }
            switch (source.StorageType)
            {
                case StorageType.Double: target.SetInternal(source.AsDouble()); break;
                case StorageType.Integer: target.SetInternal(source.AsInteger()); break;
                case StorageType.String: target.SetInternal(source.AsString()); break;
                case StorageType.ElementId: target.SetInternal(source.AsElementId()); break;
            }
        }
    }

    /// <summary>A loaded family.</summary>
    public partial class Family : Element
    {
        private Family(Document document) : base(document) { }

        /// <summary>The family's category (its types share it).</summary>
        public Category FamilyCategory
        {
            get { return Category; }
            set
            {
                Category = value;
                foreach (FamilySymbol symbol in Document.Elements.OfType<FamilySymbol>().Where(s => s.Family == this)) symbol.Category = value;
            }
        }
        public FamilyPlacementType FamilyPlacementType { get; internal set; }

        /// <summary>Stand-in: a family of the given name, as loading its file makes it.</summary>
        internal static Family Create(Document document, string name)
        {
            Family family = new Family(document);
            family.Name = name;
            family.Category = Category.GetCategory(document, BuiltInCategory.OST_GenericModel);
            family.FamilyPlacementType = FamilyPlacementType.OneLevelBased;
            document.AddElement(family);
            return family;
        }

        public ISet<ElementId> GetFamilySymbolIds()
        {
            return new HashSet<ElementId>(Document.Elements.OfType<FamilySymbol>().Where(s => s.Family == this).Select(s => s.Id));
        }

        internal FamilySymbol FindSymbol(string name)
        {
            return Document.Elements.OfType<FamilySymbol>().FirstOrDefault(s => s.Family == this && s.Name == name);
        }

        /// <summary>Stand-in: adds a type to the family.</summary>
        internal FamilySymbol AddSymbol(string name)
        {
            FamilySymbol symbol = new FamilySymbol(Document, this);
            symbol.Name = name;
            symbol.Category = Category;
            Document.AddElement(symbol);
            ApplyFileParameters(symbol);
            ApplySectionShape(symbol);
            return symbol;
        }

        internal override IEnumerable<ElementId> GetDependentIds() { return GetFamilySymbolIds(); }
    }

    /// <summary>A type of a family.</summary>
    public partial class FamilySymbol : ElementType
    {
        private bool m_active;

        internal FamilySymbol(Document document, Family family) : base(document)
        {
            Family = family;
        }

        public Family Family { get; private set; }
        public override string FamilyName { get { return Family == null ? string.Empty : Family.Name; } }

        public bool IsActive { get { return m_active; } }

        public void Activate()
        {
            if (m_active) return;
            Document.RecordUndo(() => m_active = false);
            m_active = true;
        }

        internal override ElementType MakeCopy() { return new FamilySymbol(Document, Family); }

        internal override IEnumerable<ElementType> Siblings()
        {
            return Document.Elements.OfType<FamilySymbol>().Where(s => s.Family == Family);
        }
    }
}
