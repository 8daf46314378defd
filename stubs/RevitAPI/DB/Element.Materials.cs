// Plain stand-in for Autodesk Revit's API (RevitAPI): the materials of an element's solids and their
// volumes. A solid takes the material it was made with; one made without takes the element's
// structural material (the instance's, else its type's), as a structural family's geometry does.
// Nothing is painted in the stand-in.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class Element
    {
        public ICollection<ElementId> GetMaterialIds(bool returnPaintMaterials)
        {
            return returnPaintMaterials ? new List<ElementId>() : SolidVolumes().Keys.ToList();
        }

        /// <summary>The volume of the element's solids of the material (cubic feet).</summary>
        public double GetMaterialVolume(ElementId materialId)
        {
            double volume;
            return SolidVolumes().TryGetValue(materialId, out volume) ? volume : 0.0;
        }

        private Dictionary<ElementId, double> SolidVolumes()
        {
            Dictionary<ElementId, double> volumes = new Dictionary<ElementId, double>();
            GeometryElement geometry = get_Geometry(new Options());
            if (geometry != null) AddVolumes(geometry, volumes);
            return volumes;
        }

        private void AddVolumes(IEnumerable<GeometryObject> objects, Dictionary<ElementId, double> volumes)
        {
            foreach (GeometryObject o in objects)
            {
                GeometryInstance gi = o as GeometryInstance;
                if (gi != null) AddVolumes(gi.GetSymbolGeometry(), volumes);
                Solid solid = o as Solid;
                if (solid == null || solid.Volume <= 0) continue;
                ElementId material = solid.MaterialId != ElementId.InvalidElementId ? solid.MaterialId : StructuralMaterialId();
                if (material == ElementId.InvalidElementId) continue;
                double sum;
                volumes.TryGetValue(material, out sum);
                volumes[material] = sum + solid.Volume;
            }
        }

        private ElementId StructuralMaterialId()
        {
            foreach (Element source in new[] { this, Document.GetElement(GetTypeId()) })
            {
                Parameter parameter = source == null ? null : source.get_Parameter(BuiltInParameter.STRUCTURAL_MATERIAL_PARAM);
                if (parameter != null && parameter.AsElementId() != ElementId.InvalidElementId) return parameter.AsElementId();
            }
            return ElementId.InvalidElementId;
        }
    }
}
