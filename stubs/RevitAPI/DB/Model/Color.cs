// Plain stand-in for Autodesk Revit's API (RevitAPI): an RGB colour.
namespace Autodesk.Revit.DB
{
    public class Color
    {
        public Color(byte red, byte green, byte blue) { Red = red; Green = green; Blue = blue; IsValid = true; }

        public byte Red { get; set; }
        public byte Green { get; set; }
        public byte Blue { get; set; }
        public bool IsValid { get; private set; }

        public static Color InvalidColorValue { get { return new Color(0, 0, 0) { IsValid = false }; } }

        public override bool Equals(object obj)
        {
            Color other = obj as Color;
            return other != null && other.IsValid == IsValid && other.Red == Red && other.Green == Green && other.Blue == Blue;
        }

        public override int GetHashCode() { return (Red << 16) | (Green << 8) | Blue; }
    }
}
