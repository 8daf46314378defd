// Plain stand-in for Autodesk Revit's API (RevitAPI): parameters of elements, their definitions and
// the shared-parameter file. A parameter keeps its value in memory; a change is recorded for undo in
// the owner's document (and so needs an open transaction).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace Autodesk.Revit.DB
{
    public enum BuiltInParameter
    {
        INVALID = -1,
        ALL_MODEL_MANUFACTURER = -1002002,
        ALL_MODEL_MARK = -1001203,
        COLUMN_BASE_ATTACHED_PARAM = -1001126,
        COLUMN_BASE_ATTACHMENT_JUSTIFICATION_PARAM = -1001127,
        COLUMN_BASE_ATTACHMENT_OFFSET_PARAM = -1001128,
        COLUMN_TOP_ATTACHED_PARAM = -1001129,
        COLUMN_TOP_ATTACHMENT_JUSTIFICATION_PARAM = -1001130,
        COLUMN_TOP_ATTACHMENT_OFFSET_PARAM = -1001131,
        END_JOIN_CUTBACK = -1001132,
        FAMILY_BASE_LEVEL_OFFSET_PARAM = -1001108,
        FAMILY_BASE_LEVEL_PARAM = -1001107,
        FAMILY_TOP_LEVEL_OFFSET_PARAM = -1001110,
        FAMILY_TOP_LEVEL_PARAM = -1001109,
        INSTANCE_FREE_HOST_OFFSET_PARAM = -1001133,
        LEVEL_COMMENTS = -1007112,
        LEVEL_ELEV = -1007100,
        PROPERTY_SET_ASSET_CLASS = -1012805,
        SCHEDULE_BASE_LEVEL_OFFSET_PARAM = -1001134,
        SCHEDULE_TOP_LEVEL_OFFSET_PARAM = -1001135,
        SLANTED_COLUMN_BASE_CUT_STYLE = -1001136,
        SLANTED_COLUMN_TOP_CUT_STYLE = -1001137,
        SLANTED_COLUMN_TYPE_PARAM = -1001138,
        START_JOIN_CUTBACK = -1001139,
        STEEL_ELEM_CUTBACK_END = -1001140,
        STEEL_ELEM_CUTBACK_START = -1001141,
        STRUCTURAL_ANALYTICAL_MODEL = -1001142,
        STRUCTURAL_ANALYTICAL_STRUCTURAL_MODEL = -1001143,
        STRUCTURAL_BEAM_END0_ELEVATION = -1001144,
        STRUCTURAL_BEAM_END1_ELEVATION = -1001145,
        STRUCTURAL_COLUMN_BOTTOM_RELEASE = -1001146,
        STRUCTURAL_COLUMN_TOP_RELEASE = -1001147,
        STRUCTURAL_SECTION_SHAPE = -1001148,
        STRUCTURAL_USAGE_PARAM = -1001149,
        TEXT_ALIGN_HORZ = -1006101,
        TEXT_ALIGN_VERT = -1006102,
        Y_JUSTIFICATION = -1001150,
        Y_OFFSET_VALUE = -1001151,
        Z_JUSTIFICATION = -1001152,
        Z_OFFSET_VALUE = -1001153,
        // Read and set by RvSteel (through RvParamId).
        SCHEDULE_BASE_LEVEL_PARAM = -1001960,
        SCHEDULE_TOP_LEVEL_PARAM = -1001961,
        INSTANCE_REFERENCE_LEVEL_PARAM = -1001962,
        STRUCTURAL_BEAM_END0_ATTACHMENT_TYPE = -1001963,
        STRUCTURAL_BEAM_END1_ATTACHMENT_TYPE = -1001964,
        YZ_JUSTIFICATION = -1001965,
        START_Y_JUSTIFICATION = -1001966,
        START_Z_JUSTIFICATION = -1001967,
        START_Y_OFFSET_VALUE = -1001968,
        START_Z_OFFSET_VALUE = -1001969,
        END_Y_JUSTIFICATION = -1001970,
        END_Z_JUSTIFICATION = -1001971,
        END_Y_OFFSET_VALUE = -1001972,
        END_Z_OFFSET_VALUE = -1001973,
        START_EXTENSION = -1001974,
        END_EXTENSION = -1001975,
        STRUCTURAL_BEND_DIR_ANGLE = -1001976,
        STRUCTURAL_MATERIAL_PARAM = -1001977,
        STRUCTURAL_START_RELEASE_TYPE = -1001978,
        STRUCTURAL_END_RELEASE_TYPE = -1001979,
    }

    public enum StorageType { None = 0, Integer = 1, Double = 2, String = 3, ElementId = 4 }

    /// <summary>The name and kind of a parameter.</summary>
    public abstract class Definition
    {
        internal Definition(string name, ForgeTypeId dataType) { Name = name; DataType = dataType; }
        public string Name { get; internal set; }
        /// <summary>Stand-in: the spec (length, number, text ...), or null when the kind does not say.</summary>
        internal ForgeTypeId DataType { get; private set; }
        public ForgeTypeId GetDataType() { return DataType; }
    }

    /// <summary>The definition of a built-in or project parameter.</summary>
    public class InternalDefinition : Definition
    {
        internal InternalDefinition(string name, BuiltInParameter builtIn, ForgeTypeId dataType) : base(name, dataType) { BuiltInParameter = builtIn; }
        public BuiltInParameter BuiltInParameter { get; private set; }
    }

    /// <summary>The definition of a shared parameter, read from a shared-parameter file.</summary>
    public class ExternalDefinition : Definition
    {
        internal ExternalDefinition(string name, Guid guid, ForgeTypeId dataType, DefinitionGroup group, bool visible, string description)
            : base(name, dataType)
        {
            GUID = guid; OwnerGroup = group; Visible = visible; Description = description ?? string.Empty;
        }
        public Guid GUID { get; private set; }
        public DefinitionGroup OwnerGroup { get; private set; }
        public bool Visible { get; private set; }
        public string Description { get; private set; }
    }

    public class ExternalDefinitionCreationOptions
    {
        public ExternalDefinitionCreationOptions(string name, ForgeTypeId dataType) { Name = name; Type = dataType; Visible = true; Description = string.Empty; }
        public string Name { get; set; }
        public ForgeTypeId Type { get; set; }
        public Guid GUID { get; set; }
        public bool Visible { get; set; }
        public string Description { get; set; }
    }

    /// <summary>Spec identifiers of parameter data types.</summary>
    public static class SpecTypeId
    {
        public static ForgeTypeId Length { get { return new ForgeTypeId("autodesk.spec.aec:length-2.0.0"); } }
        public static ForgeTypeId Number { get { return new ForgeTypeId("autodesk.spec.aec:number-2.0.0"); } }
        public static ForgeTypeId Angle { get { return new ForgeTypeId("autodesk.spec.aec:angle-2.0.0"); } }
        public static class String { public static ForgeTypeId Text { get { return new ForgeTypeId("autodesk.spec:spec.string-2.0.0"); } } }
        public static class Int { public static ForgeTypeId Integer { get { return new ForgeTypeId("autodesk.spec:spec.int64-2.0.0"); } } }
        public static class Boolean { public static ForgeTypeId YesNo { get { return new ForgeTypeId("autodesk.spec:spec.bool-1.0.0"); } } }

        /// <summary>Stand-in: the storage a value of this spec takes.</summary>
        internal static StorageType StorageOf(ForgeTypeId spec)
        {
            if (spec == null) return StorageType.String;
            string id = spec.TypeId ?? string.Empty;
            if (id.Contains("string")) return StorageType.String;
            if (id.Contains("int64") || id.Contains("bool")) return StorageType.Integer;
            if (id.Contains("reference")) return StorageType.ElementId;
            return StorageType.Double;
        }
    }

    /// <summary>A parameter of an element.</summary>
    public class Parameter
    {
        private object m_value;

        internal Parameter(Element owner, Definition definition, StorageType storageType, object value, bool isReadOnly)
        {
            Element = owner;
            Definition = definition;
            StorageType = storageType;
            IsReadOnly = isReadOnly;
            m_value = Normalise(value);
            HasValue = value != null;
        }

        public Element Element { get; private set; }
        public Definition Definition { get; private set; }
        public StorageType StorageType { get; private set; }
        public bool IsReadOnly { get; internal set; }
        /// <summary>Stand-in: the parameter comes from a binding of the document.</summary>
        internal bool IsBound { get; set; }
        public bool HasValue { get; private set; }

        /// <summary>Stand-in: the value is a length (kept in feet, shown in millimetres).</summary>
        private bool IsLength { get { return Definition.DataType != null && Definition.DataType.Equals(SpecTypeId.Length); } }

        private object Normalise(object value)
        {
            switch (StorageType)
            {
                case StorageType.Double: return value == null ? 0.0 : Convert.ToDouble(value, CultureInfo.InvariantCulture);
                case StorageType.Integer: return value == null ? 0 : Convert.ToInt32(value, CultureInfo.InvariantCulture);
                case StorageType.ElementId: return value as ElementId ?? ElementId.InvalidElementId;
                case StorageType.String: return value == null ? string.Empty : value.ToString();
                default: return null;
            }
        }

        public double AsDouble() { return StorageType == StorageType.Double ? (double)m_value : 0.0; }
        public int AsInteger() { return StorageType == StorageType.Integer ? (int)m_value : 0; }
        public ElementId AsElementId() { return StorageType == StorageType.ElementId ? (ElementId)m_value : ElementId.InvalidElementId; }
        public string AsString() { return StorageType == StorageType.String ? (string)m_value : null; }

        private bool Assign(StorageType expected, object value)
        {
            if (StorageType != expected) throw new InvalidOperationException("The parameter's storage type is " + StorageType + ", not " + expected + ".");
            if (IsReadOnly) throw new InvalidOperationException("The parameter is read-only.");
            object old = m_value;
            bool oldHasValue = HasValue;
            if (Element != null && Element.IsValidObject)
            {
                Element.Document.RecordUndo(() => { m_value = old; HasValue = oldHasValue; });
            }
            m_value = Normalise(value);
            HasValue = true;
            if (Element != null && Element.IsValidObject) Element.OnParameterChanged(this);
            return true;
        }

        public bool Set(double value) { return Assign(StorageType.Double, value); }
        public bool Set(int value) { return Assign(StorageType.Integer, value); }
        public bool Set(string value) { return Assign(StorageType.String, value); }
        public bool Set(ElementId value) { return Assign(StorageType.ElementId, value); }

        /// <summary>Sets the value from text as a person types it (lengths in millimetres).</summary>
        public bool SetValueString(string valueString)
        {
            switch (StorageType)
            {
                case StorageType.Double:
                    double d;
                    if (!double.TryParse(valueString, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) return false;
                    return Set(IsLength ? d / 304.8 : d);
                case StorageType.Integer:
                    int n;
                    if (!int.TryParse(valueString, NumberStyles.Integer, CultureInfo.InvariantCulture, out n)) return false;
                    return Set(n);
                case StorageType.String:
                    return Set(valueString);
                default:
                    return false;
            }
        }

        /// <summary>Stand-in: the same parameter with its value, for a copy of the owner.</summary>
        internal Parameter CopyFor(Element owner)
        {
            return new Parameter(owner, Definition, StorageType, m_value, IsReadOnly) { IsBound = IsBound, HasValue = HasValue };
        }

        /// <summary>Stand-in: sets the value whatever the read-only flag says (Revit's own updates).</summary>
        internal void SetInternal(object value)
        {
            bool readOnly = IsReadOnly;
            IsReadOnly = false;
            try { Assign(StorageType, value); } finally { IsReadOnly = readOnly; }
        }
    }

    public class ParameterSet : IEnumerable<Parameter>
    {
        private readonly List<Parameter> m_items;
        internal ParameterSet(IEnumerable<Parameter> items) { m_items = new List<Parameter>(items); }
        public IEnumerator<Parameter> GetEnumerator() { return m_items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return m_items.GetEnumerator(); }
    }

    /// <summary>A shared-parameter file: groups of parameter definitions, kept in a text file.</summary>
    public class DefinitionFile
    {
        internal DefinitionFile(string fileName)
        {
            Filename = fileName;
            Groups = new DefinitionGroups(this);
        }

        public string Filename { get; private set; }
        public DefinitionGroups Groups { get; private set; }

        /// <summary>Reads a shared-parameter file (Revit's tab-separated format); null when it cannot be read.</summary>
        internal static DefinitionFile Open(string fileName)
        {
            if (string.IsNullOrEmpty(fileName) || !File.Exists(fileName)) return null;
            DefinitionFile file = new DefinitionFile(fileName);
            Dictionary<string, DefinitionGroup> groups = new Dictionary<string, DefinitionGroup>();
            foreach (string line in File.ReadAllLines(fileName))
            {
                string[] cells = line.Split('\t');
                if (cells.Length >= 3 && cells[0] == "GROUP")
                {
                    DefinitionGroup group = file.Groups.AddGroup(cells[2]);
                    groups[cells[1]] = group;
                }
                else if (cells.Length >= 6 && cells[0] == "PARAM")
                {
                    DefinitionGroup group;
                    if (!groups.TryGetValue(cells[5], out group)) continue;
                    Guid guid;
                    if (!Guid.TryParse(cells[1], out guid)) continue;
                    bool visible = cells.Length < 7 || cells[6] != "0";
                    string description = cells.Length >= 8 ? cells[7] : string.Empty;
                    group.Definitions.Add(new ExternalDefinition(cells[2], guid, SpecFromFileType(cells[3]), group, visible, description));
                }
            }
            return file;
        }

        internal void Save()
        {
            StringBuilder text = new StringBuilder();
            text.AppendLine("# This is a Revit shared parameter file.");
            text.AppendLine("# Do not edit manually.");
            text.AppendLine("*META\tVERSION\tMINVERSION");
            text.AppendLine("META\t2\t1");
            text.AppendLine("*GROUP\tID\tNAME");
            int id = 1;
            Dictionary<DefinitionGroup, int> ids = new Dictionary<DefinitionGroup, int>();
            foreach (DefinitionGroup group in Groups)
            {
                ids[group] = id;
                text.AppendLine("GROUP\t" + id + "\t" + group.Name);
                id++;
            }
            text.AppendLine("*PARAM\tGUID\tNAME\tDATATYPE\tDATACATEGORY\tGROUP\tVISIBLE\tDESCRIPTION\tUSERMODIFIABLE");
            foreach (DefinitionGroup group in Groups)
            {
                foreach (ExternalDefinition def in group.Definitions)
                {
                    text.AppendLine("PARAM\t" + def.GUID.ToString("D") + "\t" + def.Name + "\t" + FileTypeOf(def.DataType) + "\t\t" + ids[group] + "\t" + (def.Visible ? "1" : "0") + "\t" + def.Description + "\t1");
                }
            }
            File.WriteAllText(Filename, text.ToString(), Encoding.Unicode);
        }

        /// <summary>Stand-in: the spec of a material parameter (an ElementId of a material).</summary>
        private const string MaterialSpec = "autodesk.spec.reference:material-1.0.0";

        private static ForgeTypeId SpecFromFileType(string type)
        {
            switch (type)
            {
                case "LENGTH": return SpecTypeId.Length;
                case "NUMBER": return SpecTypeId.Number;
                case "ANGLE": return SpecTypeId.Angle;
                case "INTEGER": return SpecTypeId.Int.Integer;
                case "YESNO": return SpecTypeId.Boolean.YesNo;
                case "MATERIAL": return new ForgeTypeId(MaterialSpec);
                default: return SpecTypeId.String.Text;
            }
        }

        private static string FileTypeOf(ForgeTypeId spec)
        {
            if (spec == null) return "TEXT";
            if (spec.Equals(SpecTypeId.Length)) return "LENGTH";
            if (spec.Equals(SpecTypeId.Number)) return "NUMBER";
            if (spec.Equals(SpecTypeId.Angle)) return "ANGLE";
            if (spec.Equals(SpecTypeId.Int.Integer)) return "INTEGER";
            if (spec.Equals(SpecTypeId.Boolean.YesNo)) return "YESNO";
            if (spec.TypeId == MaterialSpec) return "MATERIAL";
            return "TEXT";
        }
    }

    public class DefinitionGroups : IEnumerable<DefinitionGroup>
    {
        private readonly DefinitionFile m_file;
        private readonly List<DefinitionGroup> m_groups = new List<DefinitionGroup>();
        internal DefinitionGroups(DefinitionFile file) { m_file = file; }

        [System.Runtime.CompilerServices.IndexerName("Items")]
        public DefinitionGroup this[string name] { get { return m_groups.FirstOrDefault(g => g.Name == name); } }
        public DefinitionGroup get_Item(string name) { return this[name]; }

        internal DefinitionGroup AddGroup(string name)
        {
            DefinitionGroup group = this[name];
            if (group == null)
            {
                group = new DefinitionGroup(m_file, name);
                m_groups.Add(group);
            }
            return group;
        }

        /// <summary>Adds a group and writes the file.</summary>
        public DefinitionGroup Create(string name)
        {
            if (this[name] != null) throw new ArgumentException("A group with this name already exists.", "name");
            DefinitionGroup group = AddGroup(name);
            m_file.Save();
            return group;
        }

        public IEnumerator<DefinitionGroup> GetEnumerator() { return m_groups.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return m_groups.GetEnumerator(); }
    }

    public class DefinitionGroup
    {
        internal DefinitionGroup(DefinitionFile file, string name) { File = file; Name = name; Definitions = new Definitions(this); }
        internal DefinitionFile File { get; private set; }
        public string Name { get; private set; }
        public Definitions Definitions { get; private set; }
    }

    public class Definitions : IEnumerable<Definition>
    {
        private readonly DefinitionGroup m_group;
        private readonly List<Definition> m_items = new List<Definition>();
        internal Definitions(DefinitionGroup group) { m_group = group; }

        [System.Runtime.CompilerServices.IndexerName("Items")]
        public Definition this[string name] { get { return m_items.FirstOrDefault(d => d.Name == name); } }
        public Definition get_Item(string name) { return this[name]; }
        internal void Add(Definition definition) { m_items.Add(definition); }

        /// <summary>Adds a definition to the group and writes the file.</summary>
        public Definition Create(ExternalDefinitionCreationOptions options)
        {
            if (this[options.Name] != null) throw new ArgumentException("A definition with this name already exists.", "options");
            Guid guid = options.GUID == Guid.Empty ? Guid.NewGuid() : options.GUID;
            ExternalDefinition definition = new ExternalDefinition(options.Name, guid, options.Type, m_group, options.Visible, options.Description);
            m_items.Add(definition);
            m_group.File.Save();
            return definition;
        }

        public IEnumerator<Definition> GetEnumerator() { return m_items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return m_items.GetEnumerator(); }
    }
}
