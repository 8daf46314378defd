// Plain stand-in for Autodesk Revit's API (RevitAPI): the shape of a structural framing or column
// family's section, as its type's STRUCTURAL_SECTION_SHAPE parameter holds it (an integer).
namespace Autodesk.Revit.DB.Structure.StructuralSections
{
    public enum StructuralSectionShape
    {
        NotDefined = 0,
        IWideFlange = 1,
        ITaperFlange = 2,
        Channel = 3,
        Angle = 4,
        StructuralTees = 5,
        RectangleHSS = 6,
        RoundHSS = 7,
        RectangularBar = 8,
        RoundBar = 9,
        PipeStandard = 10,
    }
}
