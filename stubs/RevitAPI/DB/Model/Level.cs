// Plain stand-in for Autodesk Revit's API (RevitAPI): levels. The elevation is the LEVEL_ELEV
// parameter (feet); names are unique among the levels, as Revit requires.
using System;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class Level : Element
    {
        private Level(Document document) : base(document)
        {
            Category = Category.GetCategory(document, BuiltInCategory.OST_Levels);
            AddParameter(BuiltInParameter.LEVEL_ELEV, "高さ", StorageType.Double, 0.0, SpecTypeId.Length);
            AddParameter(BuiltInParameter.LEVEL_COMMENTS, "コメント", StorageType.String, string.Empty);
        }

        /// <summary>A new level at the elevation (feet), named after the last level as Revit names it.</summary>
        public static Level Create(Document document, double elevation)
        {
            if (double.IsNaN(elevation) || double.IsInfinity(elevation)) throw new ArgumentException("The elevation is not a number.", "elevation");
            document.RequireTransaction();
            Level level = new Level(document);
            int n = document.Elements.OfType<Level>().Count() + 1;
            while (document.Elements.OfType<Level>().Any(l => l.Name == "レベル " + n)) n++;
            level.Name = "レベル " + n;
            level.get_Parameter(BuiltInParameter.LEVEL_ELEV).SetInternal(elevation);
            document.AddElement(level);
            return level;
        }

        public double Elevation
        {
            get { return get_Parameter(BuiltInParameter.LEVEL_ELEV).AsDouble(); }
            set { get_Parameter(BuiltInParameter.LEVEL_ELEV).Set(value); }
        }

        /// <summary>Deleting a level deletes what stands on it: its plan views and the elements placed on it.</summary>
        internal override System.Collections.Generic.IEnumerable<ElementId> GetDependentIds()
        {
            return Document.Elements.Where(e => e != this && e.LevelId == Id).Select(e => e.Id).ToList();
        }

        /// <summary>The elevation from the project base point (the stand-in's base point is at 0).</summary>
        public double ProjectElevation { get { return Elevation; } }

        public override string Name
        {
            get { return base.Name; }
            set
            {
                if (IsValidObject && Document.Elements.OfType<Level>().Any(l => l != this && l.Name == value))
                {
                    throw new ArgumentException("Name must be unique.", "value");
                }
                base.Name = value;
            }
        }
    }
}
