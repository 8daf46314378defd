// Plain stand-in for Autodesk Revit's API (RevitAPI): materials and their structural assets.
using System;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public enum StructuralAssetClass { Undefined = 0, Basic = 1, Generic = 2, Metal = 3, Concrete = 4, Wood = 5, Liquid = 6, Gas = 7, Plastic = 8 }

    public class Material : Element
    {
        private ElementId m_structuralAssetId = ElementId.InvalidElementId;

        private Material(Document document) : base(document)
        {
            Category = Category.GetCategory(document, BuiltInCategory.OST_Materials);
        }

        /// <summary>A new material; names are unique among materials.</summary>
        public static ElementId Create(Document document, string name)
        {
            if (string.IsNullOrEmpty(name)) throw new ArgumentException("The name is empty.", "name");
            if (document.Elements.OfType<Material>().Any(m => m.Name == name)) throw new ArgumentException("The name is already in use.", "name");
            Material material = new Material(document);
            material.Name = name;
            document.AddElement(material);
            return material.Id;
        }

        /// <summary>The PropertySetElement of the structural asset, or InvalidElementId.</summary>
        public ElementId StructuralAssetId
        {
            get { return m_structuralAssetId; }
            set
            {
                ElementId old = m_structuralAssetId;
                Document.RecordUndo(() => m_structuralAssetId = old);
                m_structuralAssetId = value ?? ElementId.InvalidElementId;
            }
        }

    }

    /// <summary>The element that holds a material's structural asset (its class is PROPERTY_SET_ASSET_CLASS).</summary>
    public class PropertySetElement : Element
    {
        private PropertySetElement(Document document) : base(document)
        {
            AddParameter(BuiltInParameter.PROPERTY_SET_ASSET_CLASS, "クラス", StorageType.Integer, (int)StructuralAssetClass.Undefined, null, true);
        }

    }
}
