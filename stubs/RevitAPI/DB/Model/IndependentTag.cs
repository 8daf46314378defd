// Plain stand-in for Autodesk Revit's API (RevitAPI): tags of elements in a view. A tag's box is
// worked out from its label (the tagged element's name) at 2.5 mm text height on paper, so it
// grows with the view's scale.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public enum TagMode { TM_ADDBY_CATEGORY = 0, TM_ADDBY_MULTICATEGORY = 1, TM_ADDBY_MATERIAL = 2 }

    public enum TagOrientation { Horizontal = 0, Vertical = 1, AnyModelDirection = 2 }

    public enum LeaderEndCondition { Attached = 0, Free = 1 }

    public class IndependentTag : Element
    {
        private const double TextHeightOnPaper = 2.5 / 304.8;
        private XYZ m_head;
        private LeaderEndCondition m_endCondition = LeaderEndCondition.Attached;
        private XYZ m_elbow;
        private XYZ m_end;
        private bool m_hasLeader;

        private IndependentTag(Document document) : base(document) { }

        /// <summary>A tag of the referenced element in the view (not a 3D view).</summary>
        public static IndependentTag Create(Document document, ElementId ownerViewId, Reference referenceToTag, bool addLeader,
            TagMode tagMode, TagOrientation tagOrientation, XYZ tagHeadPosition)
        {
            View view = document.GetElement(ownerViewId) as View;
            if (view == null) throw new ArgumentException("The id is not the id of a view.", "ownerViewId");
            if (view.ViewType == ViewType.ThreeD || view.IsTemplate) throw new ArgumentException("Tags cannot be placed in this view.", "ownerViewId");
            Element tagged = document.GetElement(referenceToTag);
            if (tagged == null) throw new ArgumentException("The reference does not refer to an element of the document.", "referenceToTag");
            if (tagged is View || tagged is ElementType) throw new ArgumentException("The element cannot be tagged.", "referenceToTag");
            document.RequireTransaction();
            IndependentTag tag = new IndependentTag(document);
            // Only two tag categories are used here: connection-plate tags for connection plates
            // and assembly tags for every other element, unlike Revit, where a tag's category
            // follows the tagged element's category (door tags for doors).
            tag.Category = Category.GetCategory(document, tagged.Category != null && tagged.Category.BuiltInCategory == BuiltInCategory.OST_StructConnectionPlates
                ? BuiltInCategory.OST_StructConnectionPlateTags : BuiltInCategory.OST_AssemblyTags);
            tag.OwnerViewId = ownerViewId;
            tag.TaggedElementId = tagged.Id;
            tag.TagMode = tagMode;
            tag.TagOrientation = tagOrientation;
            tag.m_head = tagHeadPosition;
            tag.m_hasLeader = addLeader;
            // The leader's end and elbow start at the head position, or at the head of a tagged
            // tag, and not on the tagged element, where Revit puts the end of an attached leader.
            XYZ target = tagged is IndependentTag other ? other.m_head : tagHeadPosition;
            tag.m_end = target;
            tag.m_elbow = target;
            document.AddElement(tag);
            return tag;
        }

        public ElementId TaggedElementId { get; private set; }
        public TagMode TagMode { get; private set; }
        /// <summary>
        /// Read-only outside this class in this stub; Revit lets callers set a tag's orientation.
        /// </summary>
        public TagOrientation TagOrientation { get; private set; }

        public Element GetTaggedLocalElement() { return Document.GetElement(TaggedElementId); }

        /// <summary>The label: the tagged element's name.</summary>
        public string TagText
        {
            get { Element tagged = GetTaggedLocalElement(); return tagged == null ? "?" : tagged.Name; }
        }

        public XYZ TagHeadPosition
        {
            get { return m_head; }
            set { XYZ old = m_head; Document.RecordUndo(() => m_head = old); m_head = value; }
        }

        public LeaderEndCondition LeaderEndCondition
        {
            get { return m_endCondition; }
            set
            {
                if (!m_hasLeader) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The tag has no leader.");
                LeaderEndCondition old = m_endCondition;
                Document.RecordUndo(() => m_endCondition = old);
                m_endCondition = value;
            }
        }

        private void CheckLeaderReference(Reference reference)
        {
            if (!m_hasLeader) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The tag has no leader.");
            if (reference == null || reference.ElementId != TaggedElementId) throw new ArgumentException("The reference is not the tagged element.", "referenceTagged");
        }

        public void SetLeaderElbow(Reference referenceTagged, XYZ elbow)
        {
            CheckLeaderReference(referenceTagged);
            XYZ old = m_elbow;
            Document.RecordUndo(() => m_elbow = old);
            m_elbow = elbow;
        }

        public void SetLeaderEnd(Reference referenceTagged, XYZ end)
        {
            CheckLeaderReference(referenceTagged);
            if (m_endCondition != LeaderEndCondition.Free) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The leader end is attached; set LeaderEndCondition to Free first.");
            XYZ old = m_end;
            Document.RecordUndo(() => m_end = old);
            m_end = end;
        }

        /// <summary>The label's box around the head, in the view's plane (with the leader when there is one).</summary>
        internal override BoundingBoxXYZ ComputeBoundingBox(View view)
        {
            View owner = Document.GetElement(OwnerViewId) as View;
            if (owner == null) return null;
            double height = TextHeightOnPaper * owner.Scale;
            double width = Math.Max(1, TagText.Length) * height * 0.8;
            XYZ along = TagOrientation == TagOrientation.Vertical ? owner.UpDirection : owner.RightDirection;
            XYZ across = TagOrientation == TagOrientation.Vertical ? owner.RightDirection.Negate() : owner.UpDirection;
            List<XYZ> points = new List<XYZ>();
            foreach (int a in new[] { -1, 1 })
            {
                foreach (int b in new[] { -1, 1 })
                {
                    points.Add(m_head + along * (a * width / 2) + across * (b * height / 2));
                }
            }
            if (m_hasLeader) { points.Add(m_elbow); points.Add(m_end); }
            return BoundingBoxXYZ.Around(points);
        }
    }
}
