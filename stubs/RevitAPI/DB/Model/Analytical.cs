// Plain stand-in for Autodesk Revit's API (RevitAPI): the analytical model. Analytical members are
// lines in the document; hubs (analytical nodes) stand where member ends meet and connect them;
// the association manager pairs analytical and physical elements; a member's ends carry its release
// parameters. Changes are undone with their transaction.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Autodesk.Revit.DB.Structure
{
    public enum AnalyticalElementSelector { StartOrBase = 0, Start = 0, StartPoint = 0, EndOrTop = 1, End = 1, EndPoint = 1, Whole = 2 }

    public enum AnalyticalStructuralRole
    {
        StructuralRoleUnset = 0, StructuralRoleBeam = 1, StructuralRoleColumn = 2, StructuralRoleGirder = 3,
        StructuralRoleBrace = 4, StructuralRoleMember = 5, StructuralRoleFloor = 6, StructuralRoleWall = 7,
    }

    public enum ReleaseType { Fixed = 0, Pinned = 1, BendingMoment = 2, UserDefined = 3, Pin = 1 }

    public enum AnalyticalAlignmentMethod { AutoDetect = 0, Automatic = 0, Projection = 1, EndPoint = 2 }

    public enum ColumnAttachmentJustification { Minimum = 0, Center = 1, Tangent = 2, Maximum = 3 }

    public enum YJustification { Left = 0, Center = 1, Origin = 2, Right = 3 }

    public enum ZJustification { Top = 0, Center = 1, Origin = 2, Bottom = 3 }

    public enum YZJustificationOption { Uniform = 0, Independent = 1, Individual = 1 }

    public abstract class AnalyticalElement : Element
    {
        protected AnalyticalElement(Document document) : base(document)
        {
            Category = Category.GetCategory(document, BuiltInCategory.OST_AnalyticalMember);
        }

        private AnalyticalStructuralRole m_role = AnalyticalStructuralRole.StructuralRoleUnset;

        public abstract Curve GetCurve();
        public virtual bool IsSingleCurve() { return true; }

        public AnalyticalStructuralRole StructuralRole
        {
            get { return m_role; }
            set { AnalyticalStructuralRole old = m_role; Document.RecordUndo(() => m_role = old); m_role = value; }
        }
    }

    /// <summary>A line of the analytical model.</summary>
    public class AnalyticalMember : AnalyticalElement
    {
        private Curve m_curve;

        private AnalyticalMember(Document document, Curve curve) : base(document)
        {
            m_curve = curve;
            Name = "解析部材";
            // the end releases (ReleaseType), fixed when created
            AddParameter(BuiltInParameter.STRUCTURAL_START_RELEASE_TYPE, "始端の解放", StorageType.Integer, (int)ReleaseType.Fixed);
            AddParameter(BuiltInParameter.STRUCTURAL_END_RELEASE_TYPE, "終端の解放", StorageType.Integer, (int)ReleaseType.Fixed);
        }

        public static AnalyticalMember Create(Document document, Curve curve)
        {
            if (curve == null) throw new ArgumentNullException("curve");
            if (!curve.IsBound) throw new ArgumentException("The curve is not bound.", "curve");
            document.RequireTransaction();
            AnalyticalMember member = document.AddElement(new AnalyticalMember(document, curve.Clone()));
            Hub.EnsureAt(document, curve.GetEndPoint(0));
            Hub.EnsureAt(document, curve.GetEndPoint(1));
            return member;
        }

        public override Curve GetCurve() { return m_curve.Clone(); }

        /// <summary>Moves the member onto the curve; hubs follow its ends.</summary>
        public void SetCurve(Curve curve)
        {
            if (curve == null) throw new ArgumentNullException("curve");
            if (!curve.IsBound) throw new ArgumentException("The curve is not bound.", "curve");
            Curve old = m_curve;
            Document.RecordUndo(() => m_curve = old);
            m_curve = curve.Clone();
            Hub.RemoveOrphansAt(Document, old.GetEndPoint(0));
            Hub.RemoveOrphansAt(Document, old.GetEndPoint(1));
            Hub.EnsureAt(Document, m_curve.GetEndPoint(0));
            Hub.EnsureAt(Document, m_curve.GetEndPoint(1));
        }

        internal XYZ EndPoint(int end) { return m_curve.GetEndPoint(end); }

        /// <summary>The hubs that only this member reaches go with it.</summary>
        internal override IEnumerable<ElementId> GetDependentIds()
        {
            return Document.Elements.OfType<Hub>().Where(h => h.Members().All(m => m.Item1 == this)).Select(h => h.Id).ToList();
        }
    }

    /// <summary>A link between two hubs.</summary>
    public class AnalyticalLink : Element
    {
        private AnalyticalLink(Document document, ElementId startHubId, ElementId endHubId) : base(document)
        {
            StartHubId = startHubId; EndHubId = endHubId; Name = "解析リンク";
        }

        public ElementId StartHubId { get; private set; }
        public ElementId EndHubId { get; private set; }
    }

    /// <summary>An analytical node: where member ends meet.</summary>
    public class Hub : Element
    {
        internal const double Tolerance = 1.0e-6;
        private readonly XYZ m_origin;

        private Hub(Document document, XYZ origin) : base(document)
        {
            Category = Category.GetCategory(document, BuiltInCategory.OST_AnalyticalNodes);
            m_origin = origin;
            Name = "解析ノード";
        }

        internal static Hub EnsureAt(Document document, XYZ point)
        {
            Hub hub = document.Elements.OfType<Hub>().FirstOrDefault(h => h.m_origin.DistanceTo(point) < Tolerance);
            return hub ?? document.AddElement(new Hub(document, point));
        }

        internal static void RemoveOrphansAt(Document document, XYZ point)
        {
            List<ElementId> orphans = document.Elements.OfType<Hub>().Where(h => h.m_origin.DistanceTo(point) < Tolerance && !h.Members().Any()).Select(h => h.Id).ToList();
            if (orphans.Count > 0) document.Delete(orphans);
        }

        /// <summary>Stand-in: the members (and which end) that reach the hub.</summary>
        internal IEnumerable<Tuple<AnalyticalMember, int>> Members()
        {
            foreach (AnalyticalMember member in Document.Elements.OfType<AnalyticalMember>())
            {
                for (int end = 0; end <= 1; end++)
                {
                    if (member.EndPoint(end).DistanceTo(m_origin) < Tolerance) yield return Tuple.Create(member, end);
                }
            }
        }

        /// <summary>
        /// This stub always answers true, unlike Revit, where a hub may have no origin.
        /// </summary>
        public bool HasOrigin() { return true; }
        public XYZ GetOrigin() { return m_origin; }

        public ConnectorManager GetHubConnectorManager()
        {
            ConnectorSet set = new ConnectorSet();
            foreach (Tuple<AnalyticalMember, int> reach in Members())
            {
                Connector hubSide = new Connector(this, m_origin, ConnectorType.Logical);
                Connector memberSide = new Connector(reach.Item1, m_origin, ConnectorType.End);
                hubSide.Refs.Insert(memberSide);
                memberSide.Refs.Insert(hubSide);
                set.Insert(hubSide);
            }
            return new ConnectorManager(this, set);
        }
    }

    /// <summary>The one association manager of a document: pairs of analytical and physical elements.</summary>
    public class AnalyticalToPhysicalAssociationManager
    {
        private static readonly ConditionalWeakTable<Document, AnalyticalToPhysicalAssociationManager> s_managers = new ConditionalWeakTable<Document, AnalyticalToPhysicalAssociationManager>();
        private readonly Document m_document;
        private readonly Dictionary<ElementId, ElementId> m_pairs = new Dictionary<ElementId, ElementId>();

        private AnalyticalToPhysicalAssociationManager(Document document) { m_document = document; }

        public static AnalyticalToPhysicalAssociationManager GetAnalyticalToPhysicalAssociationManager(Document document)
        {
            return s_managers.GetValue(document, d => new AnalyticalToPhysicalAssociationManager(d));
        }

        /// <summary>Pairs the elements (either side first); an element already paired is unpaired first.</summary>
        public void AddAssociation(ElementId analyticalElementId, ElementId physicalElementId)
        {
            // The only check is that both ids name elements of the document; Revit also requires
            // one element to be analytical and the other physical, and this stub does not check
            // that.
            if (m_document.GetElement(analyticalElementId) == null || m_document.GetElement(physicalElementId) == null) throw new ArgumentException("An id is not the id of an element of the document.");
            Snapshot();
            Unpair(analyticalElementId);
            Unpair(physicalElementId);
            m_pairs[analyticalElementId] = physicalElementId;
            m_pairs[physicalElementId] = analyticalElementId;
        }

        public void RemoveAssociation(ElementId elementId)
        {
            if (!m_pairs.ContainsKey(elementId)) throw new ArgumentException("The element has no association.", "elementId");
            Snapshot();
            Unpair(elementId);
        }

        public bool HasAssociation(ElementId elementId) { return GetAssociatedElementId(elementId) != ElementId.InvalidElementId; }

        /// <summary>The element paired with the element, or InvalidElementId.</summary>
        public ElementId GetAssociatedElementId(ElementId elementId)
        {
            ElementId other;
            if (elementId == null || !m_pairs.TryGetValue(elementId, out other)) return ElementId.InvalidElementId;
            return m_document.GetElement(other) != null && m_document.GetElement(elementId) != null ? other : ElementId.InvalidElementId;
        }

        private void Unpair(ElementId id)
        {
            ElementId other;
            if (m_pairs.TryGetValue(id, out other))
            {
                m_pairs.Remove(id);
                m_pairs.Remove(other);
            }
        }

        private void Snapshot()
        {
            Dictionary<ElementId, ElementId> saved = new Dictionary<ElementId, ElementId>(m_pairs);
            m_document.RecordUndo(() => { m_pairs.Clear(); foreach (var pair in saved) m_pairs.Add(pair.Key, pair.Value); });
        }
    }

    /// <summary>Whether beam ends join other framing.</summary>
    public static class StructuralFramingUtils
    {
        private static readonly ConditionalWeakTable<FamilyInstance, bool[]> s_disallowed = new ConditionalWeakTable<FamilyInstance, bool[]>();

        private static bool[] Flags(FamilyInstance instance, int end)
        {
            if (instance == null) throw new ArgumentNullException("familyInstance");
            if (end != 0 && end != 1) throw new ArgumentOutOfRangeException("end");
            // Any instance with a location curve passes here; this stub does not check that the
            // instance is structural framing, as Revit does.
            if (!(instance.Location is LocationCurve)) throw new ArgumentException("The instance is not framing on a curve.", "familyInstance");
            return s_disallowed.GetValue(instance, i => new bool[2]);
        }

        public static bool IsJoinAllowedAtEnd(FamilyInstance familyInstance, int end) { return !Flags(familyInstance, end)[end]; }

        public static void AllowJoinAtEnd(FamilyInstance familyInstance, int end) { Set(familyInstance, end, false); }

        public static void DisallowJoinAtEnd(FamilyInstance familyInstance, int end) { Set(familyInstance, end, true); }

        /// <summary>
        /// This stub only stores a flag per end and changes no geometry or joins, unlike Revit,
        /// where allowing or disallowing a join at an end changes how the beam joins other framing.
        /// </summary>
        private static void Set(FamilyInstance instance, int end, bool disallowed)
        {
            bool[] flags = Flags(instance, end);
            bool old = flags[end];
            instance.Document.RecordUndo(() => flags[end] = old);
            flags[end] = disallowed;
        }
    }
}

namespace Autodesk.Revit.DB
{
    public enum ConnectorType { Invalid = 0, End = 1, Curve = 2, Physical = 3, Logical = 4, Reference = 5, AnyEnd = 6, MasterSurface = 7 }

    public class Connector
    {
        internal Connector(Element owner, XYZ origin, ConnectorType type) { Owner = owner; Origin = origin; ConnectorType = type; Refs = new ConnectorSet(); }

        public Element Owner { get; private set; }
        public XYZ Origin { get; private set; }
        public ConnectorType ConnectorType { get; private set; }
        internal ConnectorSet Refs { get; private set; }
        public bool IsConnected { get { return !Refs.IsEmpty; } }
        /// <summary>The connectors this one is connected to.</summary>
        public ConnectorSet AllRefs { get { return Refs; } }
    }

    public class ConnectorSet : IEnumerable
    {
        private readonly List<Connector> m_items = new List<Connector>();
        public bool IsEmpty { get { return m_items.Count == 0; } }
        public bool Insert(Connector item) { if (m_items.Contains(item)) return false; m_items.Add(item); return true; }
        public ConnectorSetIterator ForwardIterator() { return new ConnectorSetIterator(m_items); }
        public IEnumerator GetEnumerator() { return m_items.GetEnumerator(); }
    }

    public class ConnectorSetIterator : IEnumerator
    {
        private readonly List<Connector> m_items;
        private int m_index = -1;
        internal ConnectorSetIterator(List<Connector> items) { m_items = new List<Connector>(items); }
        public object Current { get { return m_index >= 0 && m_index < m_items.Count ? m_items[m_index] : null; } }
        public bool MoveNext() { if (m_index < m_items.Count) m_index++; return m_index < m_items.Count; }
        public void Reset() { m_index = -1; }
    }

    public class ConnectorManager
    {
        internal ConnectorManager(Element owner, ConnectorSet connectors) { Owner = owner; Connectors = connectors; }
        public Element Owner { get; private set; }
        public ConnectorSet Connectors { get; private set; }
    }
}
