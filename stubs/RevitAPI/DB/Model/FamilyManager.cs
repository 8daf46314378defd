// Plain stand-in for Autodesk Revit's API (RevitAPI): editing a loaded family. EditFamily opens a
// family document whose FamilyManager holds the family's types and parameters as the project has
// them (the family file is not parsed); new types, renamed or added parameters and set values take
// effect in the project when the family document is loaded back (LoadFamily(targetDocument)). The
// family keeps the instance parameters an edit gave it; instances get them at each load.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class Document
    {
        private FamilyManager m_familyManager;

        /// <summary>The family document's manager of types and parameters (null in a project).</summary>
        public FamilyManager FamilyManager { get { return m_familyManager; } }

        /// <summary>Opens a loaded family for editing. Not while a transaction is open.</summary>
        public Document EditFamily(Family loadedFamily)
        {
            if (loadedFamily == null) throw new ArgumentNullException("loadedFamily");
            if (IsModifiable) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The document has an open transaction.");
            Document familyDocument = new Document(loadedFamily.Name, true);
            familyDocument.Application = Application;
            familyDocument.m_familyManager = new FamilyManager(loadedFamily);
            return familyDocument;
        }

        /// <summary>Loads the edited family back into the project it came from; returns the family.</summary>
        public Family LoadFamily(Document targetDocument)
        {
            if (m_familyManager == null) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The document is not a family document.");
            if (targetDocument != m_familyManager.Family.Document) throw new ArgumentException("The family was not opened from this document.", "targetDocument");
            if (targetDocument.IsModifiable)
            {
                m_familyManager.Apply();
            }
            else
            {
                using (Transaction load = new Transaction(targetDocument, "Load family"))
                {
                    load.Start();
                    m_familyManager.Apply();
                    load.Commit();
                }
            }
            return m_familyManager.Family;
        }
    }

    /// <summary>A parameter of a family: of its types, or of its instances.</summary>
    public class FamilyParameter
    {
        internal FamilyParameter(string name, StorageType storageType, ForgeTypeId spec, bool isInstance, BuiltInParameter builtIn)
        {
            Definition = new InternalDefinition(name, builtIn, spec);
            LoadedName = name;
            StorageType = storageType;
            IsInstance = isInstance;
        }

        public Definition Definition { get; private set; }
        public StorageType StorageType { get; private set; }
        public bool IsInstance { get; private set; }
        /// <summary>Stand-in: the name the project knows the parameter by.</summary>
        internal string LoadedName { get; set; }
        internal BuiltInParameter BuiltIn { get { return ((InternalDefinition)Definition).BuiltInParameter; } }
    }

    /// <summary>A type of a family, with its parameter values.</summary>
    public class FamilyType
    {
        internal readonly Dictionary<FamilyParameter, object> Values = new Dictionary<FamilyParameter, object>();

        internal FamilyType(string name) { Name = name; }

        public string Name { get; private set; }
    }

    public class FamilyTypeSet : IEnumerable<FamilyType>
    {
        private readonly List<FamilyType> m_types;
        internal FamilyTypeSet(List<FamilyType> types) { m_types = types; }
        public IEnumerator<FamilyType> GetEnumerator() { return m_types.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class FamilyManager
    {
        /// <summary>Stand-in: the instance parameters each family was given by an edit, as its file would keep them.</summary>
        private static readonly System.Runtime.CompilerServices.ConditionalWeakTable<Family, List<FamilyParameter>> s_instanceParameters =
            new System.Runtime.CompilerServices.ConditionalWeakTable<Family, List<FamilyParameter>>();

        private readonly List<FamilyType> m_types = new List<FamilyType>();
        private readonly List<FamilyParameter> m_parameters = new List<FamilyParameter>();

        /// <summary>Stand-in: the types and parameters of the family as the project has them.</summary>
        internal FamilyManager(Family family)
        {
            Family = family;
            foreach (FamilySymbol symbol in family.GetFamilySymbolIds().Select(id => family.Document.GetElement(id)).OfType<FamilySymbol>())
            {
                FamilyType type = new FamilyType(symbol.Name);
                foreach (Parameter p in symbol.GetOrderedParameters())
                {
                    type.Values[Find(p, false)] = Value(p);
                }
                m_types.Add(type);
            }
            foreach (FamilyParameter p in s_instanceParameters.GetOrCreateValue(family))
            {
                m_parameters.Add(new FamilyParameter(p.Definition.Name, p.StorageType, p.Definition.GetDataType(), true, p.BuiltIn));
            }
            CurrentType = m_types.FirstOrDefault();
        }

        internal Family Family { get; private set; }

        public FamilyTypeSet Types { get { return new FamilyTypeSet(m_types); } }
        public FamilyType CurrentType { get; set; }

        /// <summary>The family parameter of that name, or null.</summary>
        public FamilyParameter get_Parameter(string name) { return m_parameters.FirstOrDefault(p => p.Definition.Name == name); }

        /// <summary>A new type, a copy of the current one's values, made current.</summary>
        public FamilyType NewType(string typeName)
        {
            if (string.IsNullOrEmpty(typeName) || m_types.Any(t => t.Name == typeName)) throw new ArgumentException("The type name is empty or in use.", "typeName");
            FamilyType type = new FamilyType(typeName);
            if (CurrentType != null) foreach (var kv in CurrentType.Values) type.Values[kv.Key] = kv.Value;
            m_types.Add(type);
            CurrentType = type;
            return type;
        }

        public FamilyParameter AddParameter(string parameterName, ForgeTypeId groupTypeId, ForgeTypeId specTypeId, bool isInstance)
        {
            if (string.IsNullOrEmpty(parameterName) || get_Parameter(parameterName) != null) throw new ArgumentException("The parameter name is empty or in use.", "parameterName");
            FamilyParameter parameter = new FamilyParameter(parameterName, SpecTypeId.StorageOf(specTypeId), specTypeId, isInstance, BuiltInParameter.INVALID);
            parameter.LoadedName = null;
            m_parameters.Add(parameter);
            return parameter;
        }

        public void RenameParameter(FamilyParameter familyParameter, string name)
        {
            if (string.IsNullOrEmpty(name) || (get_Parameter(name) != null && get_Parameter(name) != familyParameter)) throw new ArgumentException("The parameter name is empty or in use.", "name");
            familyParameter.Definition.Name = name;
        }

        public void Set(FamilyParameter familyParameter, double value) { SetValue(familyParameter, StorageType.Double, value); }
        public void Set(FamilyParameter familyParameter, int value) { SetValue(familyParameter, StorageType.Integer, value); }
        public void Set(FamilyParameter familyParameter, string value) { SetValue(familyParameter, StorageType.String, value); }
        public void Set(FamilyParameter familyParameter, ElementId value) { SetValue(familyParameter, StorageType.ElementId, value); }

        private void SetValue(FamilyParameter parameter, StorageType storage, object value)
        {
            if (parameter == null) throw new ArgumentNullException("familyParameter");
            if (parameter.StorageType != storage) throw new ArgumentException("The value does not fit the parameter's storage.");
            if (CurrentType == null) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The family has no current type.");
            CurrentType.Values[parameter] = value;
        }

        private FamilyParameter Find(Parameter p, bool isInstance)
        {
            FamilyParameter found = m_parameters.FirstOrDefault(f => f.Definition.Name == p.Definition.Name && f.IsInstance == isInstance);
            if (found != null) return found;
            InternalDefinition def = p.Definition as InternalDefinition;
            found = new FamilyParameter(p.Definition.Name, p.StorageType, p.Definition.GetDataType(), isInstance,
                                        def == null ? BuiltInParameter.INVALID : def.BuiltInParameter);
            m_parameters.Add(found);
            return found;
        }

        private static object Value(Parameter p)
        {
            switch (p.StorageType)
            {
                case StorageType.Double: return p.AsDouble();
                case StorageType.Integer: return p.AsInteger();
                case StorageType.String: return p.AsString();
                case StorageType.ElementId: return p.AsElementId();
                default: return null;
            }
        }

        private IEnumerable<FamilyInstance> Instances()
        {
            return Family.Document.Elements.OfType<FamilyInstance>().Where(i => i.Symbol != null && i.Symbol.Family == Family).ToList();
        }

        /// <summary>Stand-in: what loading the edited family does to the project: types made, type
        /// parameters renamed, added and set on each type, instance parameters given to each instance.</summary>
        internal void Apply()
        {
            foreach (FamilyType type in m_types)
            {
                FamilySymbol symbol = Family.FindSymbol(type.Name) ?? Family.AddSymbol(type.Name);
                foreach (FamilyParameter fp in m_parameters.Where(p => !p.IsInstance))
                {
                    Parameter target = Ensure(symbol, fp);
                    object value;
                    if (type.Values.TryGetValue(fp, out value) && value != null) target.SetInternal(value);
                }
            }
            foreach (FamilyInstance instance in Instances())
            {
                foreach (FamilyParameter fp in m_parameters.Where(p => p.IsInstance)) Ensure(instance, fp);
            }
            foreach (FamilyParameter fp in m_parameters) fp.LoadedName = fp.Definition.Name;
            List<FamilyParameter> kept = s_instanceParameters.GetOrCreateValue(Family);
            kept.Clear();
            kept.AddRange(m_parameters.Where(p => p.IsInstance));
        }

        private static Parameter Ensure(Element element, FamilyParameter fp)
        {
            Parameter existing = fp.LoadedName == null ? null : element.LookupParameter(fp.LoadedName);
            if (existing != null)
            {
                existing.Definition.Name = fp.Definition.Name;
                return existing;
            }
            return element.AddParameter(fp.BuiltIn, fp.Definition.Name, fp.StorageType, null, fp.Definition.GetDataType());
        }
    }
}
