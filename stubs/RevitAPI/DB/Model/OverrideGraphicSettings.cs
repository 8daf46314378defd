// Plain stand-in for Autodesk Revit's API (RevitAPI): per-view graphic overrides of elements and
// categories shown or hidden in a view. Changes are undone with their transaction.
using System;
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    /// <summary>
    /// Only the projection line colour and the surface and cut foreground pattern colours and ids
    /// are kept here; Revit's class has many more settings, such as line weights, transparency and
    /// halftone.
    /// </summary>
    public class OverrideGraphicSettings
    {
        public OverrideGraphicSettings()
        {
            ProjectionLineColor = Color.InvalidColorValue;
            SurfaceForegroundPatternColor = Color.InvalidColorValue;
            CutForegroundPatternColor = Color.InvalidColorValue;
            SurfaceForegroundPatternId = ElementId.InvalidElementId;
            CutForegroundPatternId = ElementId.InvalidElementId;
        }

        public OverrideGraphicSettings(OverrideGraphicSettings other)
        {
            ProjectionLineColor = other.ProjectionLineColor;
            SurfaceForegroundPatternColor = other.SurfaceForegroundPatternColor;
            CutForegroundPatternColor = other.CutForegroundPatternColor;
            SurfaceForegroundPatternId = other.SurfaceForegroundPatternId;
            CutForegroundPatternId = other.CutForegroundPatternId;
        }

        public Color ProjectionLineColor { get; private set; }
        public Color SurfaceForegroundPatternColor { get; private set; }
        public Color CutForegroundPatternColor { get; private set; }
        public ElementId SurfaceForegroundPatternId { get; private set; }
        public ElementId CutForegroundPatternId { get; private set; }

        public OverrideGraphicSettings SetProjectionLineColor(Color color) { ProjectionLineColor = color; return this; }
        public OverrideGraphicSettings SetSurfaceForegroundPatternColor(Color color) { SurfaceForegroundPatternColor = color; return this; }
        public OverrideGraphicSettings SetCutForegroundPatternColor(Color color) { CutForegroundPatternColor = color; return this; }
        public OverrideGraphicSettings SetSurfaceForegroundPatternId(ElementId fillPatternId) { SurfaceForegroundPatternId = fillPatternId; return this; }
        public OverrideGraphicSettings SetCutForegroundPatternId(ElementId fillPatternId) { CutForegroundPatternId = fillPatternId; return this; }
    }

    public partial class View
    {
        private readonly Dictionary<ElementId, OverrideGraphicSettings> m_overrides = new Dictionary<ElementId, OverrideGraphicSettings>();
        private readonly HashSet<ElementId> m_hiddenCategories = new HashSet<ElementId>();

        public void SetElementOverrides(ElementId elementId, OverrideGraphicSettings overrideGraphicSettings)
        {
            if (Document.GetElement(elementId) == null) throw new ArgumentException("The id is not the id of an element of the document.", "elementId");
            if (IsTemplate) throw new Autodesk.Revit.Exceptions.InvalidOperationException("A view template has no element overrides.");
            OverrideGraphicSettings old;
            bool had = m_overrides.TryGetValue(elementId, out old);
            Document.RecordUndo(() => { if (had) m_overrides[elementId] = old; else m_overrides.Remove(elementId); });
            m_overrides[elementId] = new OverrideGraphicSettings(overrideGraphicSettings);
        }

        /// <summary>The element's overrides in the view (no overrides when none were set).</summary>
        public OverrideGraphicSettings GetElementOverrides(ElementId elementId)
        {
            OverrideGraphicSettings settings;
            return m_overrides.TryGetValue(elementId, out settings) ? new OverrideGraphicSettings(settings) : new OverrideGraphicSettings();
        }

        public bool GetCategoryHidden(ElementId categoryId) { return m_hiddenCategories.Contains(categoryId); }
    }
}
