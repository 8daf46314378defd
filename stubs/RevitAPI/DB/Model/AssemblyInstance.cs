// Plain stand-in for Autodesk Revit's API (RevitAPI): assemblies. An assembly holds member
// elements (an element belongs to one assembly at most) and is an instance of an assembly type
// named after it; deleting the assembly deletes its members, as in Revit.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class AssemblyType : ElementType
    {
        internal AssemblyType(Document document) : base(document) { }
        internal override ElementType MakeCopy() { return new AssemblyType(Document); }
    }

    public class AssemblyInstance : Element
    {
        private List<ElementId> m_members;

        private AssemblyInstance(Document document, IEnumerable<ElementId> members, ElementId namingCategoryId) : base(document)
        {
            Category = Category.GetCategory(document, BuiltInCategory.OST_Assemblies);
            m_members = new List<ElementId>(members);
            NamingCategoryId = namingCategoryId;
        }

        public ElementId NamingCategoryId { get; private set; }

        /// <summary>The naming category is the category of one of the members.</summary>
        public static bool IsValidNamingCategory(Document document, ElementId namingCategoryId, ICollection<ElementId> assemblyMemberIds)
        {
            return assemblyMemberIds.Select(document.GetElement).Any(e => e != null && e.Category != null && e.Category.Id == namingCategoryId);
        }

        public static AssemblyInstance Create(Document document, ICollection<ElementId> assemblyMemberIds, ElementId namingCategoryId)
        {
            if (assemblyMemberIds == null || assemblyMemberIds.Count == 0) throw new ArgumentException("An assembly needs members.", "assemblyMemberIds");
            foreach (ElementId id in assemblyMemberIds)
            {
                Element member = document.GetElement(id);
                if (member == null || member is ElementType || member is View) throw new ArgumentException("An id is not the id of an element that can be assembled.", "assemblyMemberIds");
                if (document.Elements.OfType<AssemblyInstance>().Any(a => a.m_members.Contains(id))) throw new ArgumentException("An element already belongs to an assembly.", "assemblyMemberIds");
            }
            if (!IsValidNamingCategory(document, namingCategoryId, assemblyMemberIds)) throw new ArgumentException("The naming category is not the category of a member.", "namingCategoryId");
            document.RequireTransaction();
            int n = document.Elements.OfType<AssemblyType>().Count() + 1;
            while (document.Elements.OfType<AssemblyType>().Any(t => t.Name == "アセンブリ" + n.ToString("000"))) n++;
            AssemblyType type = new AssemblyType(document);
            type.Name = "アセンブリ" + n.ToString("000");
            type.Category = Category.GetCategory(document, BuiltInCategory.OST_Assemblies);
            document.AddElement(type);
            AssemblyInstance assembly = new AssemblyInstance(document, assemblyMemberIds.Distinct(), namingCategoryId);
            assembly.SetTypeId(type.Id);
            return document.AddElement(assembly);
        }

        /// <summary>The assembly's name: its type's name.</summary>
        public override string Name
        {
            get { Element type = Document.GetElement(GetTypeId()); return type == null ? base.Name : type.Name; }
            set { AssemblyTypeName = value; }
        }

        public string AssemblyTypeName
        {
            get { return Name; }
            set
            {
                AssemblyType type = Document.GetElement(GetTypeId()) as AssemblyType;
                if (type == null) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The assembly has no type.");
                if (type.Name == value) return;
                type.CheckDuplicateName(value);
                type.Name = value;
            }
        }

        public ICollection<ElementId> GetMemberIds()
        {
            return m_members.Where(id => Document.GetElement(id) != null).ToList();
        }

        internal override IEnumerable<ElementId> GetDependentIds() { return GetMemberIds(); }

        internal override IEnumerable<GeometryObject> GetGeometryObjects(Options options)
        {
            List<GeometryObject> all = new List<GeometryObject>();
            foreach (ElementId id in GetMemberIds())
            {
                GeometryElement geometry = Document.GetElement(id).get_Geometry(options);
                if (geometry != null) all.AddRange(geometry);
            }
            return all.Count == 0 ? null : all;
        }
    }
}
