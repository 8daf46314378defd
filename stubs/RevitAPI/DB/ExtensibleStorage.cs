// Plain stand-in for Autodesk Revit's API (RevitAPI): extensible storage. Schemas live for the
// session, as Revit keeps them in memory; entities are copied in and out of elements.
using System;
using System.Collections.Generic;

namespace Autodesk.Revit.DB.ExtensibleStorage
{
    public enum AccessLevel { Public, Vendor, Application }

    public class Field
    {
        internal Field(Schema schema, string name, Type valueType, Type containerType)
        {
            Schema = schema; FieldName = name; ValueType = valueType; ContainerType = containerType;
        }
        public Schema Schema { get; private set; }
        public string FieldName { get; private set; }
        public Type ValueType { get; private set; }
        /// <summary>Stand-in: null for a simple field, typeof(IList&lt;&gt;) or typeof(IDictionary&lt;,&gt;) otherwise.</summary>
        internal Type ContainerType { get; private set; }
    }

    public class Schema
    {
        private static readonly Dictionary<Guid, Schema> s_schemas = new Dictionary<Guid, Schema>();
        private readonly List<Field> m_fields = new List<Field>();

        private Schema(Guid guid, string name) { GUID = guid; SchemaName = name; }
        public Guid GUID { get; private set; }
        public string SchemaName { get; private set; }

        public static Schema Lookup(Guid guid)
        {
            Schema schema;
            return s_schemas.TryGetValue(guid, out schema) ? schema : null;
        }

        public Field GetField(string fieldName) { return m_fields.Find(f => f.FieldName == fieldName); }

        internal static Schema Register(SchemaBuilder builder)
        {
            if (s_schemas.ContainsKey(builder.Guid)) throw new ArgumentException("A schema with this GUID already exists.");
            Schema schema = new Schema(builder.Guid, builder.Name);
            foreach (FieldBuilder fb in builder.Fields)
            {
                schema.m_fields.Add(new Field(schema, fb.Name, fb.ValueType, fb.ContainerType));
            }
            s_schemas.Add(schema.GUID, schema);
            return schema;
        }
    }

    public class FieldBuilder
    {
        internal FieldBuilder(string name, Type valueType, Type containerType) { Name = name; ValueType = valueType; ContainerType = containerType; }
        internal string Name { get; private set; }
        internal Type ValueType { get; private set; }
        internal Type ContainerType { get; private set; }
    }

    public class SchemaBuilder
    {
        internal readonly List<FieldBuilder> Fields = new List<FieldBuilder>();
        public SchemaBuilder(Guid guid) { Guid = guid; }
        internal Guid Guid { get; private set; }
        internal string Name { get; private set; }

        public SchemaBuilder SetSchemaName(string name) { Name = name; return this; }
        /// <summary>
        /// Both access-level setters ignore the level in this stub. Revit's SchemaBuilder records
        /// the level, and only the allowed vendor or add-in may then read or write entities of that
        /// schema.
        /// </summary>
        public SchemaBuilder SetReadAccessLevel(AccessLevel level) { return this; }
        public SchemaBuilder SetWriteAccessLevel(AccessLevel level) { return this; }

        private FieldBuilder Add(string name, Type valueType, Type containerType)
        {
            if (Fields.Exists(f => f.Name == name)) throw new ArgumentException("A field with this name already exists.", "fieldName");
            FieldBuilder field = new FieldBuilder(name, valueType, containerType);
            Fields.Add(field);
            return field;
        }

        public FieldBuilder AddSimpleField(string fieldName, Type fieldType) { return Add(fieldName, fieldType, null); }
        public FieldBuilder AddArrayField(string fieldName, Type fieldType) { return Add(fieldName, fieldType, typeof(IList<>)); }

        public Schema Finish() { return Schema.Register(this); }
    }

    public class Entity
    {
        private readonly Dictionary<string, object> m_values = new Dictionary<string, object>();

        public Entity() { }
        public Entity(Schema schema) { Schema = schema; }
        internal Entity(Entity other)
        {
            Schema = other.Schema;
            foreach (var pair in other.m_values) m_values.Add(pair.Key, Copy(pair.Value));
        }

        public Schema Schema { get; private set; }
        public bool IsValid() { return Schema != null; }

        private static object Copy(object value)
        {
            if (value is System.Collections.ICollection collection && !(value is string))
            {
                return Activator.CreateInstance(value.GetType(), value);
            }
            return value;
        }

        private Field Check(string fieldName)
        {
            if (Schema == null) throw new InvalidOperationException("The entity is not valid.");
            Field field = Schema.GetField(fieldName);
            if (field == null) throw new ArgumentException("The schema has no field named " + fieldName + ".", "fieldName");
            return field;
        }

        public T Get<T>(string fieldName)
        {
            Check(fieldName);
            object value;
            if (m_values.TryGetValue(fieldName, out value)) return (T)Copy(value);
            if (typeof(T) == typeof(string)) return (T)(object)string.Empty;
            if (typeof(T).IsInterface && typeof(T).IsGenericType)
            {
                Type[] args = typeof(T).GetGenericArguments();
                Type concrete = args.Length == 1 ? typeof(List<>).MakeGenericType(args) : typeof(Dictionary<,>).MakeGenericType(args);
                return (T)Activator.CreateInstance(concrete);
            }
            if (typeof(T) == typeof(ElementId)) return (T)(object)ElementId.InvalidElementId;
            return default(T);
        }

        public void Set<T>(string fieldName, T value)
        {
            // Check only finds the field, and the field's ValueType is never compared with T, so a
            // value of any type is stored. Revit's Entity.Set throws when the value's type does
            // not match the field's type.
            Check(fieldName);
            m_values[fieldName] = Copy(value);
        }
    }
}
