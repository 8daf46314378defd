// Plain stand-in for Autodesk Revit's API (RevitAPI): an element's parameters by name
// (Element.ParametersMap), a snapshot taken when it is asked for.
using System;
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public class ParameterMap : IDisposable
    {
        private readonly Dictionary<string, Parameter> m_byName = new Dictionary<string, Parameter>();

        internal ParameterMap(IEnumerable<Parameter> parameters)
        {
            foreach (Parameter p in parameters)
            {
                if (!m_byName.ContainsKey(p.Definition.Name)) m_byName.Add(p.Definition.Name, p);
            }
        }

        public int Size { get { return m_byName.Count; } }
        public bool IsEmpty { get { return m_byName.Count == 0; } }
        public bool Contains(string key) { return key != null && m_byName.ContainsKey(key); }
        public Parameter get_Item(string key) { Parameter p; return key != null && m_byName.TryGetValue(key, out p) ? p : null; }
        public void Dispose() { }
    }
}
