// Plain stand-in for Autodesk Revit's API (RevitAPI): unit and spec identifiers.
namespace Autodesk.Revit.DB
{
    public class ForgeTypeId
    {
        public ForgeTypeId(string typeId) { TypeId = typeId; }
        public string TypeId { get; private set; }
        public override bool Equals(object obj) { return obj is ForgeTypeId other && other.TypeId == TypeId; }
        public override int GetHashCode() { return (TypeId ?? "").GetHashCode(); }
        public static bool operator ==(ForgeTypeId a, ForgeTypeId b) { return ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b); }
        public static bool operator !=(ForgeTypeId a, ForgeTypeId b) { return !(a == b); }
    }
}
