// Plain stand-in for Autodesk Revit's API (RevitAPI): the fabrication information of a steel
// element, whose unique id names the element's object in the steel-fabrication model.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Autodesk.Revit.DB.Steel
{
    public class SteelElementProperties
    {
        private static readonly ConditionalWeakTable<Element, SteelElementProperties> s_properties = new ConditionalWeakTable<Element, SteelElementProperties>();

        private SteelElementProperties() { UniqueID = Guid.NewGuid(); }

        public Guid UniqueID { get; private set; }

        /// <summary>The element's fabrication information; null when it has none.</summary>
        public static SteelElementProperties GetSteelElementProperties(Element element)
        {
            SteelElementProperties properties;
            return element != null && s_properties.TryGetValue(element, out properties) ? properties : null;
        }

        /// <summary>Gives each element that has none its fabrication information (needs an open transaction).</summary>
        public static void AddFabricationInformationForRevitElements(Document document, IList<ElementId> elementIds)
        {
            foreach (ElementId id in elementIds)
            {
                Element element = document.GetElement(id);
                if (element == null || GetSteelElementProperties(element) != null) continue;
                s_properties.Add(element, new SteelElementProperties());
                document.RecordUndo(() => s_properties.Remove(element));
            }
        }
    }
}
