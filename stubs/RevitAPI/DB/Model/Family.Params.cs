// Plain stand-in for Autodesk Revit's API (RevitAPI): the parameters a stand-in family file names.
// A family file may list its parameters beside its category and types, as the families of the
// link import do:
//   <Family Category="OST_StructuralColumns"><Param Name="H" Spec="Length" Value="400" /><Param Name="符号" Spec="Text" Instance="true" /></Family>
// Spec is Length (the default; mm in the file), Angle (degrees), Number, Integer or Text. Type parameters go
// to each type of the family, instance parameters to each instance placed.
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Linq;

namespace Autodesk.Revit.DB
{
    public partial class Family
    {
        private readonly List<XElement> m_fileParameters = new List<XElement>();

        /// <summary>Stand-in: keeps the parameters the family file names.</summary>
        internal void ReadFileParameters(XElement root)
        {
            m_fileParameters.AddRange(root.Elements("Param"));
        }

        /// <summary>Stand-in: gives a type of the family its type parameters, or an instance its instance parameters.</summary>
        internal void ApplyFileParameters(Element element)
        {
            bool bInstance = element is FamilyInstance;
            foreach (XElement param in m_fileParameters)
            {
                string name = (string)param.Attribute("Name");
                if (((bool?)param.Attribute("Instance") ?? false) != bInstance || element.LookupParameter(name) != null)
                {
                    continue;
                }
                ForgeTypeId spec;
                object value;
                string text = (string)param.Attribute("Value") ?? string.Empty;
                double d;
                double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out d);
                switch ((string)param.Attribute("Spec"))
                {
                    case "Length": spec = SpecTypeId.Length; value = d / 304.8; break;
                    case "Angle": spec = SpecTypeId.Angle; value = d * System.Math.PI / 180.0; break;
                    case "Number": spec = SpecTypeId.Number; value = d; break;
                    case "Integer": spec = SpecTypeId.Int.Integer; value = (int)d; break;
                    case "Text": spec = SpecTypeId.String.Text; value = text; break;
                    default: spec = SpecTypeId.Length; value = d / 304.8; break;
                }
                element.AddParameter(BuiltInParameter.INVALID, name, SpecTypeId.StorageOf(spec), value, spec);
            }
        }
    }
}
