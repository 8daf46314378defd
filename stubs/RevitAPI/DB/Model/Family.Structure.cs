// Plain stand-in for Autodesk Revit's API (RevitAPI): the section shape of a structural family and
// the geometry of a family type. The family file is not parsed: a family defines its section shape
// when it is set, and its types carry it as the read-only STRUCTURAL_SECTION_SHAPE parameter; a
// type's geometry (in its own coordinates) is what the host gives it.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Structure.StructuralSections;

namespace Autodesk.Revit.DB
{
    public partial class Family
    {
        private StructuralSectionShape? m_sectionShape;

        public StructuralSectionShape StructuralSectionShape
        {
            get { return m_sectionShape ?? StructuralSectionShape.NotDefined; }
            set
            {
                m_sectionShape = value;
                foreach (FamilySymbol symbol in Document.Elements.OfType<FamilySymbol>().Where(s => s.Family == this)) ApplySectionShape(symbol);
            }
        }

        private void ApplySectionShape(FamilySymbol symbol)
        {
            if (m_sectionShape == null) return;
            Parameter parameter = symbol.get_Parameter(BuiltInParameter.STRUCTURAL_SECTION_SHAPE)
                ?? symbol.AddParameter(BuiltInParameter.STRUCTURAL_SECTION_SHAPE, "断面形状", StorageType.Integer, 0, null, true);
            parameter.SetInternal((int)m_sectionShape.Value);
        }
    }

    public partial class FamilySymbol
    {
        private readonly List<GeometryObject> m_geometry = new List<GeometryObject>();

        /// <summary>host: gives the type its geometry, in the type's own coordinates.</summary>
        public void SetGeometry(IList<GeometryObject> geometry)
        {
            m_geometry.Clear();
            m_geometry.AddRange(geometry);
        }

        internal override IEnumerable<GeometryObject> GetGeometryObjects(Options options) { return m_geometry.Count == 0 ? SectionGeometry() : m_geometry; }
    }
}
