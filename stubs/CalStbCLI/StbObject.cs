// Stand-in for the maker's CalStbCLI library, written from its callers: the common base of the
// objects of a link file. Each object is a view over one XML element of the loaded document, so
// what a getter returns is what the file says, and what an Add method sets is what Save writes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace CalStbCLI
{
    /// <summary>An object of a link file: one XML element, read through its attributes.</summary>
    public abstract class StbObject
    {
        internal StbObject(XElement element) { Element = element; }

        internal XElement Element { get; }

        internal string Str(string name) => (string)Element.Attribute(name) ?? string.Empty;

        internal double Dbl(string name) => ParseDouble(Str(name));

        /// <summary>A length the file may leave out: DBL_MIN when it does (see CCalStbManagerCLI.IsDBLMIN).</summary>
        internal double Optional(string name) => Element.Attribute(name) == null ? CCalStbManagerCLI.DBL_MIN : Dbl(name);

        internal int Int(string name) =>
            int.TryParse(Str(name), NumberStyles.Integer, CultureInfo.InvariantCulture, out int n) ? n : 0;

        internal static double ParseDouble(string text) =>
            double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? d : 0.0;

        /// <summary>Text of a value as the file holds it: invariant numbers, lower-case booleans.</summary>
        internal static string Text(object value) => value switch
        {
            null => null,
            bool b => b ? "true" : "false",
            IFormattable f => f.ToString(null, CultureInfo.InvariantCulture),
            _ => value.ToString(),
        };

        /// <summary>Children of an element by local name, whatever the namespace (all of them for a null name).</summary>
        internal static IEnumerable<XElement> Children(XElement parent, string name) =>
            parent == null ? Enumerable.Empty<XElement>() : parent.Elements().Where(e => name == null || e.Name.LocalName == name);

        internal static XElement Child(XElement parent, string name) => Children(parent, name).FirstOrDefault();

        /// <summary>The child of that name, made when missing (in the parent's namespace).</summary>
        internal static XElement Ensure(XElement parent, string name)
        {
            XElement child = Child(parent, name);
            if (child == null)
            {
                child = new XElement(parent.Name.Namespace + name);
                parent.Add(child);
            }
            return child;
        }

        /// <summary>A new element with the given attributes; null values are left out.</summary>
        internal static XElement Make(XElement parent, string name, params (string, object)[] attributes)
        {
            XElement e = new XElement(parent.Name.Namespace + name);
            foreach (var (key, value) in attributes)
            {
                if (value != null) e.SetAttributeValue(key, Text(value));
            }
            parent.Add(e);
            return e;
        }
    }

    /// <summary>An object of a model (a list of its objects, or one of them).</summary>
    public abstract class StbModelObject : StbObject
    {
        internal StbModelObject(XElement element, CCalStbModelCLI model) : base(element) { Model = model; }

        internal CCalStbModelCLI Model { get; }
    }

    /// <summary>An ST-Bridge object with an id (node, member, section, story ...).</summary>
    public abstract class StbIdObject : StbModelObject
    {
        internal StbIdObject(XElement element, CCalStbModelCLI model) : base(element, model) { }

        public int GetId() => Int("id");

        public string GetName() => Str("name");
    }

    /// <summary>A member or section that carries extension properties (kept per object name and id).</summary>
    public abstract class CCalStbElementCLI : StbIdObject
    {
        internal CCalStbElementCLI(XElement element, CCalStbModelCLI model) : base(element, model) { }

        /// <summary>The extension property of this object with that key, or null.</summary>
        public CCalStbExtPropertyCLI GetExtProperty(string key, string identifier) =>
            Model.Root.FindExtProperty(identifier, Element.Name.LocalName, GetId(), key);
    }

    /// <summary>
    /// One extension property: an application's key and value on an ST-Bridge object. Stored as
    /// &lt;CCalStbExtPropertyCLI identifier object_name id_object key value/&gt; in the file.
    /// </summary>
    public class CCalStbExtPropertyCLI : StbObject
    {
        internal const string Tag = "CCalStbExtPropertyCLI";

        internal CCalStbExtPropertyCLI(XElement element) : base(element) { }

        internal string Identifier => Str("identifier");
        internal string ObjectName => Str("object_name");
        internal int IdObject => Int("id_object");
        internal string Key => Str("key");

        public string GetValue() => Str("value");

        public int GetIntValue() => Int("value");

        public double GetDoubleValue() => Dbl("value");

        public bool GetBoolValue()
        {
            string s = GetValue();
            return s == "1" || string.Equals(s, "true", StringComparison.OrdinalIgnoreCase);
        }
    }
}
