// Stand-in for the maker's CalStbCLI library, written from its callers: the manager that loads
// and saves an ST-Bridge link file, and the file's root and common information.
// The file is ST-Bridge XML (ST_BRIDGE / StbCommon / StbModel ...); extension properties are kept
// as CCalStbExtPropertyCLI elements directly under ST_BRIDGE.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace CalStbCLI
{
    public partial class CCalStbManagerCLI
    {
        /// <summary>C's DBL_MIN: what an optional length the file leaves out reads as.</summary>
        internal const double DBL_MIN = 2.2250738585072014e-308;

        internal static readonly XNamespace StbNamespace = "https://www.building-smart.or.jp/dl";

        private CCalStbRootCLI m_root;

        /// <summary>A manager holding an empty ST-Bridge document, ready for the Add methods.</summary>
        public CCalStbManagerCLI()
        {
            XDocument doc = new XDocument(new XElement(StbNamespace + "ST_BRIDGE", new XAttribute("version", "2.0.2")));
            m_root = new CCalStbRootCLI(doc);
        }

        public static bool IsDBLMIN(double value) => value == DBL_MIN;

        /// <summary>Reads an ST-Bridge file. False when it is missing or is not ST-Bridge XML.</summary>
        public bool Load(string path)
        {
            try
            {
                XDocument doc = XDocument.Load(path);
                if (doc.Root == null || doc.Root.Name.LocalName != "ST_BRIDGE") return false;
                m_root = new CCalStbRootCLI(doc);
                return true;
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is System.Xml.XmlException)
            {
                return false;
            }
        }

        /// <summary>Writes the document to a file (UTF-8). False when it cannot be written.</summary>
        public bool Save(string path)
        {
            try
            {
                m_root.Document.Save(path);
                return true;
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                return false;
            }
        }

        /// <summary>Forgets the loaded document.</summary>
        public void Close() => m_root.Close();

        public CCalStbRootCLI GetRoot() => m_root;

        /// <summary>The extension property of the object (element name and id) with that key, or null.</summary>
        public CCalStbExtPropertyCLI GetExtProperty(string objectName, int id, string key, string identifier) =>
            m_root.FindExtProperty(identifier, objectName, id, key);

        /// <summary>Sets an extension property of an object (element name and id), replacing one with the same key.</summary>
        public bool AddExtPropValue(string identifier, string objectName, int id, string key, int value) =>
            m_root.SetExtProperty(identifier, objectName, id, key, value);

        public bool AddExtPropValue(string identifier, string objectName, int id, string key, bool value) =>
            m_root.SetExtProperty(identifier, objectName, id, key, value);
    }

    /// <summary>The ST_BRIDGE element: version, common information, model and extension properties.</summary>
    public class CCalStbRootCLI
    {
        internal CCalStbRootCLI(XDocument document) { Document = document; }

        internal XDocument Document { get; private set; }

        internal XElement Element => Document.Root;

        /// <summary>The version as a number: "2.0.2" gives 202, "1.4.00" gives 140.</summary>
        public int GetVersion()
        {
            string[] parts = ((string)Element.Attribute("version") ?? "").Split('.');
            int version = 0;
            for (int i = 0; i < 3; i++)
            {
                int n = 0;
                if (i < parts.Length) int.TryParse(parts[i], NumberStyles.Integer, CultureInfo.InvariantCulture, out n);
                version = version * 10 + Math.Min(n, 9);
            }
            return version;
        }

        public CCalStbCommonCLI GetCommon() => new CCalStbCommonCLI(StbObject.Ensure(Element, "StbCommon"));

        public CCalStbModelCLI GetModel() => new CCalStbModelCLI(StbObject.Ensure(Element, "StbModel"), this);

        /// <summary>Empties the document (version kept), as after closing the file.</summary>
        public void Close() =>
            Document = new XDocument(new XElement(Element.Name, Element.Attributes().Where(a => a.Name == "version")));

        internal CCalStbExtPropertyCLI FindExtProperty(string identifier, string objectName, int id, string key)
        {
            XElement e = StbObject.Children(Element, CCalStbExtPropertyCLI.Tag).FirstOrDefault(x =>
            {
                var p = new CCalStbExtPropertyCLI(x);
                return p.Identifier == identifier && p.ObjectName == objectName && p.IdObject == id && p.Key == key;
            });
            return e == null ? null : new CCalStbExtPropertyCLI(e);
        }

        internal bool SetExtProperty(string identifier, string objectName, int id, string key, object value)
        {
            if (string.IsNullOrEmpty(objectName) || string.IsNullOrEmpty(key) || id < 1) return false;
            CCalStbExtPropertyCLI found = FindExtProperty(identifier, objectName, id, key);
            if (found != null)
            {
                found.Element.SetAttributeValue("value", StbObject.Text(value));
                return true;
            }
            StbObject.Make(Element, CCalStbExtPropertyCLI.Tag, ("identifier", identifier ?? string.Empty),
                ("object_name", objectName), ("id_object", id), ("key", key), ("value", value));
            return true;
        }
    }

    /// <summary>StbCommon: the project's and the writing application's names.</summary>
    public class CCalStbCommonCLI : StbObject
    {
        internal CCalStbCommonCLI(XElement element) : base(element) { }

        public string GetProjectName() => Str("project_name");

        public string GetAppName() => Str("app_name");
    }
}
