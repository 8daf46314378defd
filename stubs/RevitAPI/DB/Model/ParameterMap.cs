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

        public bool Contains(string key) { return key != null && m_byName.ContainsKey(key); }
        public void Dispose() { }
    }
}
