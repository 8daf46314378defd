// Plain stand-in for Autodesk Revit's API (RevitAPI): the analytical model of a physical member as
// Revit's earlier API hands it out (FamilyInstance.GetAnalyticalModel): the member's own line with
// each end moved by its offset. The line of framing is its location curve; the line of a column runs
// from its base to its top. With no other member to align to, every alignment method keeps the
// member's own end. Offsets and alignment methods are undone with their transaction.
using System;
using System.Runtime.CompilerServices;

namespace Autodesk.Revit.DB.Structure
{
    public abstract class AnalyticalModel
    {
        private readonly XYZ[] m_offsets = { XYZ.Zero, XYZ.Zero };

        internal AnalyticalModel(FamilyInstance instance) { Instance = instance; }

        internal FamilyInstance Instance { get; private set; }

        /// <summary>The member's line (its axis, as the automatic analytical member's) with the offsets of its ends.</summary>
        public Curve GetCurve()
        {
            Curve member = Instance.Document.AxisOf(Instance);
            return Line.CreateBound(member.GetEndPoint(0) + m_offsets[0], member.GetEndPoint(1) + m_offsets[1]);
        }

        public XYZ GetOffset(AnalyticalElementSelector selector) { return m_offsets[End(selector)]; }

        public void SetOffset(AnalyticalElementSelector selector, XYZ offset)
        {
            if (offset == null) throw new ArgumentNullException("offset");
            int end = End(selector);
            XYZ old = m_offsets[end];
            Instance.Document.RecordUndo(() => m_offsets[end] = old);
            m_offsets[end] = offset;
        }

        internal static int End(AnalyticalElementSelector selector)
        {
            if (selector == AnalyticalElementSelector.Whole) throw new ArgumentException("An end is needed.", "selector");
            return selector == AnalyticalElementSelector.StartOrBase ? 0 : 1;
        }
    }

    /// <summary>The analytical model of a column, beam or brace.</summary>
    public class AnalyticalModelStick : AnalyticalModel
    {
        private readonly AnalyticalAlignmentMethod[] m_methods = { AnalyticalAlignmentMethod.AutoDetect, AnalyticalAlignmentMethod.AutoDetect };

        internal AnalyticalModelStick(FamilyInstance instance) : base(instance) { }

        public AnalyticalAlignmentMethod GetAlignmentMethod(AnalyticalElementSelector selector) { return m_methods[End(selector)]; }

        public void SetAlignmentMethod(AnalyticalElementSelector selector, AnalyticalAlignmentMethod method)
        {
            int end = End(selector);
            AnalyticalAlignmentMethod old = m_methods[end];
            Instance.Document.RecordUndo(() => m_methods[end] = old);
            m_methods[end] = method;
        }
    }
}

namespace Autodesk.Revit.DB
{
    public partial class FamilyInstance
    {
        private static readonly ConditionalWeakTable<FamilyInstance, Structure.AnalyticalModelStick> s_analyticalModels = new ConditionalWeakTable<FamilyInstance, Structure.AnalyticalModelStick>();

        /// <summary>The analytical model of a structural column, beam or brace whose analytical model is on; else null.</summary>
        public Structure.AnalyticalModel GetAnalyticalModel()
        {
            Parameter enabled = get_Parameter(BuiltInParameter.STRUCTURAL_ANALYTICAL_MODEL);
            if (enabled == null || enabled.AsInteger() == 0) return null;
            if (StructuralType != Structure.StructuralType.Column && !(Location is LocationCurve)) return null;
            return s_analyticalModels.GetValue(this, i => new Structure.AnalyticalModelStick(i));
        }
    }
}
