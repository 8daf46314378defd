// Plain stand-in for Autodesk Revit's API (RevitAPI): what a family file gives the family it loads.
// A real .rfa is not read. A stand-in family file may hold plain XML naming the family's category
// and types, as the detail-tag families do, and its type parameters (lengths), as the base plate does:
//   <Family Category="OST_AssemblyTags"><Type Name="標準" /></Family>
//   <Family Category="OST_StructConnectionPlates"><Param Name="t" /></Family>  (one type named after the family)
// (the parameters: Family.Params.cs; the section that gives the solid: Family.Section.cs)
// An empty (placeholder) file gives nothing, and the family gets one type named after it.
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Autodesk.Revit.DB
{
    public partial class Family
    {
        /// <summary>Stand-in: sets the category and adds the types the file names; false when it names none.</summary>
        internal bool ReadFamilyFile(string fileName)
        {
            if (new FileInfo(fileName).Length == 0) return false;
            XElement root;
            try
            {
                root = XDocument.Load(fileName).Root;
            }
            catch (System.Xml.XmlException)
            {
                return false;
            }
            if (root == null || root.Name != "Family") return false;
            string category = (string)root.Attribute("Category");
            if (category != null) FamilyCategory = Category.GetCategory(Document, (BuiltInCategory)Enum.Parse(typeof(BuiltInCategory), category));
            ReadFileParameters(root);
            m_section = root.Element("Section");
            bool any = false;
            foreach (XElement type in root.Elements("Type"))
            {
                AddSymbol((string)type.Attribute("Name"));
                any = true;
            }
            if (!any && root.Elements("Param").Any())
            {
                AddSymbol(Name);
                any = true;
            }
            return any;
        }
    }
}
