// Stand-in for the maker's CalStbCLI library, written from its callers: the methods the export
// uses to write the sections of an ST-Bridge model (StbSecColumn_S, StbSecBeam_S, StbSecBrace_S
// with one steel part for the whole member, and the steel shapes of StbSecSteel), as the
// section readers of CCalStbSectionsCLI read them back. Kinds are given as the names of this
// library's enums (COLUMN_1, STEEL_2 ...) and written as ST-Bridge's values (COLUMN, S ...).
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace CalStbCLI
{
    public partial class CCalStbManagerCLI
    {
        private XElement Sections => m_root.GetModel().GetSections().Element;

        /// <summary>ST-Bridge's value for the name of one of this library's enum values: "COLUMN_1" gives "COLUMN", "STEEL_2" gives "S".</summary>
        internal static string StbValue(string kind)
        {
            if (kind == null) return null;
            string value = Regex.Replace(kind, "_[0-9]+$", "");
            return value == "STEEL" ? "S" : value;
        }

        /// <summary>Adds a section with the next free id of StbSections, before the table of steel shapes.</summary>
        private XElement AddSection(string element, params (string, object)[] attributes)
        {
            int id = 1 + Sections.Elements().Select(e => (int?)e.Attribute("id") ?? 0).DefaultIfEmpty(0).Max();
            XElement section = StbObject.Make(Sections, element, new[] { ("id", (object)id) }.Concat(attributes).ToArray());
            XElement steel = StbObject.Child(Sections, "StbSecSteel");
            if (steel != null)
            {
                section.Remove();
                steel.AddBeforeSelf(section);
            }
            return section;
        }

        private static int AddPart(XElement section, string figure, string part, string shape, string strength)
        {
            StbObject.Make(StbObject.Ensure(section, figure), part, ("shape", shape), ("strength_main", strength));
            return (int)section.Attribute("id");
        }

        /// <summary>Adds a steel column section (StbSecColumn_S) of one shape over its length, with its ready-made base when given.</summary>
        public int AddSecColumnS(string name, string floor, string kindColumn, string shape, string strength,
                                 string baseType, stStbSecBaseProductCLI baseProduct)
        {
            if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(shape)) return -1;
            XElement section = AddSection("StbSecColumn_S", ("name", name), ("floor", floor), ("kind_column", StbValue(kindColumn)),
                                          ("base_type", StbValue(baseType)));
            int id = AddPart(section, "StbSecSteelFigureColumn_S", "StbSecSteelColumn_S_Same", shape, strength);
            if (baseProduct != null)
            {
                StbObject.Make(section, "StbSecBaseProduct_S", ("product_company", baseProduct.product_company),
                               ("product_code", baseProduct.product_code));
            }
            return id;
        }

        /// <summary>Adds a steel beam section (StbSecBeam_S) of one shape over its length.</summary>
        public int AddSecBeamS(string name, string floor, string kindBeam, bool isCanti, string shape, string strength)
        {
            if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(shape)) return -1;
            XElement section = AddSection("StbSecBeam_S", ("name", name), ("floor", floor), ("kind_beam", StbValue(kindBeam)),
                                          ("isCanti", isCanti));
            return AddPart(section, "StbSecSteelFigureBeam_S", "StbSecSteelBeam_S_Straight", shape, strength);
        }

        /// <summary>Adds a steel brace section (StbSecBrace_S) of one shape over its length.</summary>
        public int AddSecBraceS(string name, string floor, string kindBrace, string shape, string strength)
        {
            if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(shape)) return -1;
            XElement section = AddSection("StbSecBrace_S", ("name", name), ("floor", floor), ("kind_brace", StbValue(kindBrace)));
            return AddPart(section, "StbSecSteelFigureBrace_S", "StbSecSteelBrace_S_Same", shape, strength);
        }

        /// <summary>
        /// Adds a steel shape to StbSecSteel, unless one of that name is there. The sizes (mm) are in
        /// the order of the shape's name: H A,B,t1,t2; BOX A,B,t; pipe D,t; angle A,B,t; channel A,B,t1,t2; flat bar t,B.
        /// </summary>
        public bool AddSecSteel(SEC_STEEL_ENUM_CLI kind, string name, double[] sizes)
        {
            if (string.IsNullOrEmpty(name) || sizes == null) return false;
            CCalStbSecSteelCLI table = m_root.GetModel().GetSections().GetSecSteel();
            if (table.FindSecSteel(name) != null) return true;
            string element;
            string[] keys;
            switch (kind)
            {
                case SEC_STEEL_ENUM_CLI.SEC_STEEL_H: element = "StbSecBuild-H"; keys = new[] { "A", "B", "t1", "t2" }; break;
                case SEC_STEEL_ENUM_CLI.SEC_STEEL_BOX: element = "StbSecRoll-BOX"; keys = new[] { "A", "B", "t" }; break;
                case SEC_STEEL_ENUM_CLI.SEC_STEEL_PIPE: element = "StbSecPipe"; keys = new[] { "D", "t" }; break;
                case SEC_STEEL_ENUM_CLI.SEC_STEEL_L: element = "StbSecRoll-L"; keys = new[] { "A", "B", "t1" }; break;
                case SEC_STEEL_ENUM_CLI.SEC_STEEL_C: element = "StbSecRoll-C"; keys = new[] { "A", "B", "t1", "t2" }; break;
                case SEC_STEEL_ENUM_CLI.SEC_STEEL_FB: element = "StbSecFlatBar"; keys = new[] { "t", "B" }; break;
                default: return false;
            }
            if (sizes.Length < keys.Length) return false;
            XElement shape = StbObject.Make(table.Element, element, new[] { ("name", (object)name) }
                .Concat(keys.Select((k, i) => (k, (object)sizes[i]))).ToArray());
            if (kind == SEC_STEEL_ENUM_CLI.SEC_STEEL_L) shape.SetAttributeValue("t2", StbObject.Text(sizes[2]));
            return true;
        }

        /// <summary>Sets an extension property with a number value.</summary>
        public bool AddExtPropValue(string identifier, string objectName, int id, string key, double value) =>
            m_root.SetExtProperty(identifier, objectName, id, key, value);
    }
}
