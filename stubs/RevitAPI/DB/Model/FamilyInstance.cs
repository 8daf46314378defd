// Plain stand-in for Autodesk Revit's API (RevitAPI): instances of family types. An instance stands
// at a point (with a rotation) or along a curve, on a level or a host; structural instances carry
// the level, offset, justification and release parameters Revit gives them. The family file is not
// parsed, so an instance's geometry is its type's geometry, or a member's solid from its section (Family.Section.cs).
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Structure;

namespace Autodesk.Revit.DB
{
    public partial class FamilyInstance : Element
    {
        private XYZ m_hand = XYZ.BasisX;
        private XYZ m_facing = XYZ.BasisY;
        private bool m_mirrored;

        internal FamilyInstance(Document document, FamilySymbol symbol, StructuralType structuralType) : base(document)
        {
            StructuralType = structuralType;
            SetTypeId(symbol.Id);
            Category = CategoryFor(document, symbol, structuralType);
            AddParameter(BuiltInParameter.ALL_MODEL_MARK, "マーク", StorageType.String, string.Empty);
            if (symbol.Family != null) symbol.Family.ApplyFileParameters(this);
            if (structuralType != StructuralType.NonStructural)
            {
                AddParameter(BuiltInParameter.STRUCTURAL_ANALYTICAL_MODEL, "解析モデルを有効化", StorageType.Integer, 1);
                AddParameter(BuiltInParameter.STRUCTURAL_MATERIAL_PARAM, "構造マテリアル", StorageType.ElementId, ElementId.InvalidElementId);
            }
        }

        /// <summary>
        /// In this stub the structural type picks the category ahead of the symbol's own: a beam or
        /// brace becomes structural framing, a column a structural column and a footing a
        /// foundation. In Revit an instance always takes the category of its family.
        /// </summary>
        private static Category CategoryFor(Document document, FamilySymbol symbol, StructuralType structuralType)
        {
            switch (structuralType)
            {
                case StructuralType.Beam:
                case StructuralType.Brace:
                    return Category.GetCategory(document, BuiltInCategory.OST_StructuralFraming);
                case StructuralType.Column:
                    return Category.GetCategory(document, BuiltInCategory.OST_StructuralColumns);
                case StructuralType.Footing:
                    return Category.GetCategory(document, BuiltInCategory.OST_StructuralFoundation);
                default:
                    return symbol.Category ?? Category.GetCategory(document, BuiltInCategory.OST_GenericModel);
            }
        }

        public FamilySymbol Symbol
        {
            get { return Document.GetElement(GetTypeId()) as FamilySymbol; }
            set { ChangeTypeId(value.Id); }
        }

        /// <summary>The type's name, as Revit names an instance.</summary>
        public override string Name
        {
            get { FamilySymbol symbol = Symbol; return symbol == null ? base.Name : symbol.Name; }
            set { throw new Autodesk.Revit.Exceptions.InvalidOperationException("The name of a family instance is its type's name."); }
        }

        public StructuralType StructuralType { get; private set; }

        public StructuralInstanceUsage StructuralUsage
        {
            get
            {
                Parameter usage = get_Parameter(BuiltInParameter.STRUCTURAL_USAGE_PARAM);
                return usage == null ? StructuralInstanceUsage.Undefined : (StructuralInstanceUsage)usage.AsInteger();
            }
            set
            {
                Parameter usage = get_Parameter(BuiltInParameter.STRUCTURAL_USAGE_PARAM);
                if (usage == null) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The instance is not a structural framing instance.");
                usage.Set((int)value);
            }
        }

        public Element Host { get; private set; }
        public Reference HostFace { get; private set; }
        /// <summary>The instance has been mirrored (an odd number of times).</summary>
        public bool Mirrored { get { return m_mirrored; } }

        /// <summary>A column that stands on a curve that is not vertical.</summary>
        public bool IsSlantedColumn
        {
            get
            {
                if (StructuralType != StructuralType.Column) return false;
                LocationCurve curve = Location as LocationCurve;
                if (curve == null) return false;
                XYZ d = (curve.Curve.GetEndPoint(1) - curve.Curve.GetEndPoint(0)).Normalize();
                return Math.Abs(Math.Abs(d.Z) - 1.0) > 1.0e-9;
            }
        }

        /// <summary>The instance's placement: origin at its point (or the curve's start), X along its hand
        /// (or the curve), Z up (or the host face's normal).</summary>
        public Transform GetTransform()
        {
            Transform transform = Transform.Identity;
            LocationPoint point = Location as LocationPoint;
            LocationCurve curve = Location as LocationCurve;
            XYZ x = m_hand, y = m_facing;
            if (point != null)
            {
                transform.Origin = point.Point;
                double r = point.Rotation;
                // A hosted instance keeps the hand it was placed with (on a face: across its normal).
                if (Host == null) x = new XYZ(Math.Cos(r), Math.Sin(r), 0);
                if (Host == null) y = new XYZ(-Math.Sin(r), Math.Cos(r), 0);
            }
            else if (curve != null)
            {
                XYZ start = curve.Curve.GetEndPoint(0), end = curve.Curve.GetEndPoint(1);
                transform.Origin = start;
                x = (end - start).Normalize();
                XYZ side = Math.Abs(x.Z) > 1.0 - 1.0e-9 ? XYZ.BasisY : XYZ.BasisZ.CrossProduct(x).Normalize();
                y = side;
            }
            XYZ z = x.CrossProduct(y).Normalize();
            y = z.CrossProduct(x).Normalize();
            // A framing member's cross-section turns about its axis by its rotation parameter.
            Parameter bend = curve != null ? get_Parameter(BuiltInParameter.STRUCTURAL_BEND_DIR_ANGLE) : null;
            if (bend != null && bend.AsDouble() != 0.0)
            {
                XYZ turned = y * Math.Cos(bend.AsDouble()) + z * Math.Sin(bend.AsDouble());
                z = z * Math.Cos(bend.AsDouble()) - y * Math.Sin(bend.AsDouble());
                y = turned;
            }
            transform.BasisX = x;
            transform.BasisY = y;
            transform.BasisZ = z;
            return transform;
        }

        internal override IEnumerable<GeometryObject> GetGeometryObjects(Options options)
        {
            FamilySymbol symbol = Symbol;
            GeometryElement symbolGeometry = symbol == null ? null : symbol.get_Geometry(options);
            // A type given no geometry gives its instances none but a member's solid (an instance always has geometry).
            if (symbolGeometry == null) return MemberGeometry() ?? new GeometryObject[0];
            return new GeometryObject[] { new GeometryInstance(symbolGeometry, GetTransform().Multiply(SectionShift())) };
        }

        internal override Element CopyElement() { return CloneElement(); }

        internal override bool TransformBy(Transform transform)
        {
            XYZ hand = m_hand, facing = m_facing;
            bool mirrored = m_mirrored;
            Document.RecordUndo(() => { m_hand = hand; m_facing = facing; m_mirrored = mirrored; });
            if (transform.BasisX.CrossProduct(transform.BasisY).DotProduct(transform.BasisZ) < 0) m_mirrored = !m_mirrored;
            m_hand = transform.OfVector(m_hand).Normalize();
            m_facing = transform.OfVector(m_facing).Normalize();
            return base.TransformBy(transform);
        }

        // ---- placement (Autodesk.Revit.Creation.Document calls these)

        internal static FamilyInstance PlaceAtPoint(Document document, XYZ location, FamilySymbol symbol, Level level, StructuralType structuralType)
        {
            CheckSymbol(document, symbol);
            FamilyInstance instance = new FamilyInstance(document, symbol, structuralType);
            instance.Location = new LocationPoint(instance, location, 0.0);
            if (level != null) instance.LevelId = level.Id;
            if (structuralType == StructuralType.Column)
            {
                Level top = level == null ? null : document.Elements.OfType<Level>().Where(l => l.Elevation > level.Elevation + 1.0e-9).OrderBy(l => l.Elevation).FirstOrDefault();
                instance.AddColumnParameters(level, location.Z - (level == null ? 0.0 : level.Elevation), top ?? level, top == null ? 10.0 : 0.0);
            }
            else
            {
                instance.AddParameter(BuiltInParameter.FAMILY_BASE_LEVEL_PARAM, "基準レベル", StorageType.ElementId, level == null ? ElementId.InvalidElementId : level.Id);
                instance.AddParameter(BuiltInParameter.INSTANCE_FREE_HOST_OFFSET_PARAM, "オフセット", StorageType.Double, location.Z - (level == null ? 0.0 : level.Elevation), SpecTypeId.Length);
            }
            return document.AddElement(instance);
        }

        internal static FamilyInstance PlaceOnCurve(Document document, Curve curve, FamilySymbol symbol, Level level, StructuralType structuralType)
        {
            CheckSymbol(document, symbol);
            if (curve == null || !curve.IsBound) throw new ArgumentException("The curve is not bound.", "curve");
            FamilyInstance instance = new FamilyInstance(document, symbol, structuralType);
            instance.Location = new LocationCurve(instance, curve);
            if (level != null) instance.LevelId = level.Id;
            double levelZ = level == null ? 0.0 : level.Elevation;
            if (structuralType == StructuralType.Column)
            {
                double z0 = Math.Min(curve.GetEndPoint(0).Z, curve.GetEndPoint(1).Z);
                double z1 = Math.Max(curve.GetEndPoint(0).Z, curve.GetEndPoint(1).Z);
                instance.AddColumnParameters(level, z0 - levelZ, level, z1 - levelZ);
                instance.AddParameter(BuiltInParameter.SLANTED_COLUMN_TYPE_PARAM, "柱のスタイル", StorageType.Integer, instance.IsSlantedColumn ? 2 : 0);
            }
            else
            {
                instance.AddParameter(BuiltInParameter.INSTANCE_REFERENCE_LEVEL_PARAM, "参照レベル", StorageType.ElementId, level == null ? ElementId.InvalidElementId : level.Id);
                instance.AddParameter(BuiltInParameter.STRUCTURAL_BEAM_END0_ELEVATION, "始端レベル オフセット", StorageType.Double, curve.GetEndPoint(0).Z - levelZ, SpecTypeId.Length);
                instance.AddParameter(BuiltInParameter.STRUCTURAL_BEAM_END1_ELEVATION, "終端レベル オフセット", StorageType.Double, curve.GetEndPoint(1).Z - levelZ, SpecTypeId.Length);
                instance.AddParameter(BuiltInParameter.STRUCTURAL_USAGE_PARAM, "構造用途", StorageType.Integer, (int)(structuralType == StructuralType.Brace ? StructuralInstanceUsage.Brace : StructuralInstanceUsage.Girder));
                instance.AddParameter(BuiltInParameter.YZ_JUSTIFICATION, "YZ 位置合わせ", StorageType.Integer, 0);
                instance.AddParameter(BuiltInParameter.Y_JUSTIFICATION, "y 位置合わせ", StorageType.Integer, 2);
                instance.AddParameter(BuiltInParameter.Z_JUSTIFICATION, "z 位置合わせ", StorageType.Integer, 0);
                // The y and z offset values and the start and end justifications are only stored.
                // The section solid is placed by the z justification alone, and GetTransform reads
                // just the section rotation, whereas Revit shifts the member's geometry by these
                // values.
                instance.AddParameter(BuiltInParameter.Y_OFFSET_VALUE, "y オフセット値", StorageType.Double, 0.0, SpecTypeId.Length);
                instance.AddParameter(BuiltInParameter.Z_OFFSET_VALUE, "z オフセット値", StorageType.Double, 0.0, SpecTypeId.Length);
                instance.AddParameter(BuiltInParameter.START_Y_JUSTIFICATION, "始端 y 位置合わせ", StorageType.Integer, 2);
                instance.AddParameter(BuiltInParameter.START_Z_JUSTIFICATION, "始端 z 位置合わせ", StorageType.Integer, 0);
                instance.AddParameter(BuiltInParameter.START_Y_OFFSET_VALUE, "始端 y オフセット値", StorageType.Double, 0.0, SpecTypeId.Length);
                instance.AddParameter(BuiltInParameter.START_Z_OFFSET_VALUE, "始端 z オフセット値", StorageType.Double, 0.0, SpecTypeId.Length);
                instance.AddParameter(BuiltInParameter.END_Y_JUSTIFICATION, "終端 y 位置合わせ", StorageType.Integer, 2);
                instance.AddParameter(BuiltInParameter.END_Z_JUSTIFICATION, "終端 z 位置合わせ", StorageType.Integer, 0);
                instance.AddParameter(BuiltInParameter.END_Y_OFFSET_VALUE, "終端 y オフセット値", StorageType.Double, 0.0, SpecTypeId.Length);
                instance.AddParameter(BuiltInParameter.END_Z_OFFSET_VALUE, "終端 z オフセット値", StorageType.Double, 0.0, SpecTypeId.Length);
                instance.AddParameter(BuiltInParameter.START_JOIN_CUTBACK, "始端結合カットバック", StorageType.Double, 0.0, SpecTypeId.Length);
                instance.AddParameter(BuiltInParameter.END_JOIN_CUTBACK, "終端結合カットバック", StorageType.Double, 0.0, SpecTypeId.Length);
                instance.AddParameter(BuiltInParameter.START_EXTENSION, "始端延長", StorageType.Double, 0.0, SpecTypeId.Length);
                instance.AddParameter(BuiltInParameter.END_EXTENSION, "終端延長", StorageType.Double, 0.0, SpecTypeId.Length);
                instance.AddParameter(BuiltInParameter.STRUCTURAL_BEND_DIR_ANGLE, "断面の回転", StorageType.Double, 0.0, SpecTypeId.Angle);
                instance.AddParameter(BuiltInParameter.STRUCTURAL_START_RELEASE_TYPE, "始端の解放", StorageType.Integer, 0);
                instance.AddParameter(BuiltInParameter.STRUCTURAL_END_RELEASE_TYPE, "終端の解放", StorageType.Integer, 0);
            }
            return document.AddElement(instance);
        }

        internal static FamilyInstance PlaceOnFace(Document document, Face face, XYZ location, XYZ referenceDirection, FamilySymbol symbol)
        {
            CheckSymbol(document, symbol);
            if (face == null) throw new ArgumentNullException("face");
            IntersectionResult onFace = face.Project(location);
            XYZ normal = onFace == null ? XYZ.BasisZ : face.ComputeNormal(onFace.UVPoint).Normalize();
            FamilyInstance instance = new FamilyInstance(document, symbol, StructuralType.NonStructural);
            instance.Location = new LocationPoint(instance, location, 0.0);
            XYZ hand = (referenceDirection - normal * referenceDirection.DotProduct(normal));
            instance.m_hand = hand.GetLength() < 1.0e-9 ? XYZ.BasisX : hand.Normalize();
            instance.m_facing = normal.CrossProduct(instance.m_hand).Normalize();
            instance.HostFace = face.Reference;
            instance.Host = face.Reference == null ? null : document.GetElement(face.Reference.ElementId);
            instance.AddParameter(BuiltInParameter.INSTANCE_FREE_HOST_OFFSET_PARAM, "オフセット", StorageType.Double, 0.0, SpecTypeId.Length);
            return document.AddElement(instance);
        }

        internal static FamilyInstance PlaceOnHost(Document document, XYZ location, FamilySymbol symbol, XYZ referenceDirection, Element host, StructuralType structuralType)
        {
            CheckSymbol(document, symbol);
            FamilyInstance instance = new FamilyInstance(document, symbol, structuralType);
            instance.Location = new LocationPoint(instance, location, Math.Atan2(referenceDirection.Y, referenceDirection.X));
            instance.m_hand = referenceDirection.Normalize();
            instance.Host = host;
            if (host != null) instance.LevelId = host.LevelId;
            instance.AddParameter(BuiltInParameter.INSTANCE_FREE_HOST_OFFSET_PARAM, "オフセット", StorageType.Double, 0.0, SpecTypeId.Length);
            return document.AddElement(instance);
        }

        private void AddColumnParameters(Level baseLevel, double baseOffset, Level topLevel, double topOffset)
        {
            AddParameter(BuiltInParameter.FAMILY_BASE_LEVEL_PARAM, "基準レベル", StorageType.ElementId, baseLevel == null ? ElementId.InvalidElementId : baseLevel.Id);
            AddParameter(BuiltInParameter.FAMILY_BASE_LEVEL_OFFSET_PARAM, "基準レベル オフセット", StorageType.Double, baseOffset, SpecTypeId.Length);
            AddParameter(BuiltInParameter.FAMILY_TOP_LEVEL_PARAM, "上部レベル", StorageType.ElementId, topLevel == null ? ElementId.InvalidElementId : topLevel.Id);
            AddParameter(BuiltInParameter.FAMILY_TOP_LEVEL_OFFSET_PARAM, "上部レベル オフセット", StorageType.Double, topOffset, SpecTypeId.Length);
            AddParameter(BuiltInParameter.SCHEDULE_BASE_LEVEL_PARAM, "基準レベル", StorageType.ElementId, baseLevel == null ? ElementId.InvalidElementId : baseLevel.Id, null, true);
            AddParameter(BuiltInParameter.SCHEDULE_TOP_LEVEL_PARAM, "上部レベル", StorageType.ElementId, topLevel == null ? ElementId.InvalidElementId : topLevel.Id, null, true);
            AddParameter(BuiltInParameter.SCHEDULE_BASE_LEVEL_OFFSET_PARAM, "基準レベル オフセット", StorageType.Double, baseOffset, SpecTypeId.Length);
            AddParameter(BuiltInParameter.SCHEDULE_TOP_LEVEL_OFFSET_PARAM, "上部レベル オフセット", StorageType.Double, topOffset, SpecTypeId.Length);
            AddParameter(BuiltInParameter.COLUMN_BASE_ATTACHED_PARAM, "基部をアタッチ", StorageType.Integer, 0);
            AddParameter(BuiltInParameter.COLUMN_TOP_ATTACHED_PARAM, "上部をアタッチ", StorageType.Integer, 0);
            AddParameter(BuiltInParameter.COLUMN_BASE_ATTACHMENT_OFFSET_PARAM, "基部アタッチ オフセット", StorageType.Double, 0.0, SpecTypeId.Length);
            AddParameter(BuiltInParameter.COLUMN_TOP_ATTACHMENT_OFFSET_PARAM, "上部アタッチ オフセット", StorageType.Double, 0.0, SpecTypeId.Length);
            AddParameter(BuiltInParameter.COLUMN_BASE_ATTACHMENT_JUSTIFICATION_PARAM, "基部アタッチ位置合わせ", StorageType.Integer, 0);
            AddParameter(BuiltInParameter.COLUMN_TOP_ATTACHMENT_JUSTIFICATION_PARAM, "上部アタッチ位置合わせ", StorageType.Integer, 0);
            AddParameter(BuiltInParameter.SLANTED_COLUMN_BASE_CUT_STYLE, "基部カット スタイル", StorageType.Integer, 0);
            AddParameter(BuiltInParameter.SLANTED_COLUMN_TOP_CUT_STYLE, "上部カット スタイル", StorageType.Integer, 0);
            AddParameter(BuiltInParameter.STRUCTURAL_COLUMN_BOTTOM_RELEASE, "下端の解放", StorageType.Integer, 0);
            AddParameter(BuiltInParameter.STRUCTURAL_COLUMN_TOP_RELEASE, "上端の解放", StorageType.Integer, 0);
        }

        private static void CheckSymbol(Document document, FamilySymbol symbol)
        {
            if (symbol == null) throw new ArgumentNullException("symbol");
            if (symbol.Document != document) throw new ArgumentException("The symbol is not in this document.", "symbol");
            if (!symbol.IsActive) throw new ArgumentException("The symbol is not active.", "symbol");
            document.RequireTransaction();
        }
    }
}

namespace Autodesk.Revit.DB.Structure
{
    public enum StructuralType { NonStructural = 0, Beam = 1, Brace = 2, Column = 3, Footing = 4, UnknownFraming = 5 }

    public enum StructuralInstanceUsage
    {
        Undefined = 0, Wall = 1, Column = 2, Girder = 3, Joist = 4, Purlin = 5, Brace = 6, HorizontalBracing = 7,
        KickerBracing = 8, Other = 9, TrussChord = 10, TrussWeb = 11, Automatic = 12,
    }
}
