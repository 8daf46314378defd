// Plain stand-in for Autodesk Revit's API (RevitAPI): moving, rotating, mirroring and copying
// elements, void and solid cuts and geometry joins between elements. Changes are undone with
// their transaction.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Autodesk.Revit.DB
{
    public static class ElementTransformUtils
    {
        private static void Apply(Document document, ICollection<ElementId> elementIds, Transform transform)
        {
            document.RequireTransaction();
            foreach (ElementId id in elementIds)
            {
                Element element = document.GetElement(id);
                if (element == null) throw new ArgumentException("An id is not the id of an element of the document.", "elementIds");
                if (!element.TransformBy(transform)) throw new ArgumentException("The element " + id + " cannot be moved.", "elementIds");
            }
        }

        public static void MoveElements(Document document, ICollection<ElementId> elementsToMove, XYZ translation)
        {
            Apply(document, elementsToMove, Transform.CreateTranslation(translation));
        }

        public static void RotateElement(Document document, ElementId elementToRotate, Line axis, double angle)
        {
            RotateElements(document, new List<ElementId> { elementToRotate }, axis, angle);
        }

        public static void RotateElements(Document document, ICollection<ElementId> elementsToRotate, Line axis, double angle)
        {
            Apply(document, elementsToRotate, Transform.CreateRotationAtPoint(axis.Direction, angle, axis.Origin));
        }

        /// <summary>The reflection in the plane.</summary>
        internal static Transform Reflection(Plane plane)
        {
            XYZ n = plane.Normal.Normalize();
            Transform t = Transform.Identity;
            t.BasisX = XYZ.BasisX - n * (2 * n.X);
            t.BasisY = XYZ.BasisY - n * (2 * n.Y);
            t.BasisZ = XYZ.BasisZ - n * (2 * n.Z);
            t.Origin = n * (2 * plane.Origin.DotProduct(n));
            return t;
        }

        /// <summary>Mirrors the elements in the plane; with mirrorCopies the originals stay and mirrored copies are
        /// made. Returns the ids of the copies (empty when the originals are mirrored).</summary>
        public static IList<ElementId> MirrorElements(Document document, ICollection<ElementId> elementsToMirror, Plane plane, bool mirrorCopies)
        {
            Transform reflection = Reflection(plane);
            if (!mirrorCopies)
            {
                Apply(document, elementsToMirror, reflection);
                return new List<ElementId>();
            }
            ICollection<ElementId> copies = CopyElements(document, elementsToMirror, XYZ.Zero);
            Apply(document, copies, reflection);
            return copies.ToList();
        }

        public static ICollection<ElementId> CopyElements(Document document, ICollection<ElementId> elementsToCopy, XYZ translation)
        {
            document.RequireTransaction();
            List<ElementId> copies = new List<ElementId>();
            foreach (ElementId id in elementsToCopy)
            {
                Element element = document.GetElement(id);
                Element copy = element == null ? null : element.CopyElement();
                if (copy == null) throw new ArgumentException("The element " + id + " cannot be copied.", "elementsToCopy");
                document.AddElement(copy);
                copies.Add(copy.Id);
            }
            if (translation.GetLength() > 0) Apply(document, copies, Transform.CreateTranslation(translation));
            return copies;
        }
    }

    public enum CutFailureReason { CutAllowed = 0, CutAlreadyExists = 1, CutTargetNotAllowed = 2, CutFailureUnknown = 3 }

    /// <summary>Stand-in: the pairs of elements cut, cutting, or joined, kept per document.</summary>
    internal class ElementPairs
    {
        private static readonly ConditionalWeakTable<Document, Dictionary<string, List<Tuple<ElementId, ElementId>>>> s_pairs =
            new ConditionalWeakTable<Document, Dictionary<string, List<Tuple<ElementId, ElementId>>>>();

        internal static List<Tuple<ElementId, ElementId>> Of(Document document, string kind)
        {
            Dictionary<string, List<Tuple<ElementId, ElementId>>> all = s_pairs.GetValue(document, d => new Dictionary<string, List<Tuple<ElementId, ElementId>>>());
            List<Tuple<ElementId, ElementId>> list;
            if (!all.TryGetValue(kind, out list)) { list = new List<Tuple<ElementId, ElementId>>(); all.Add(kind, list); }
            list.RemoveAll(p => document.GetElement(p.Item1) == null || document.GetElement(p.Item2) == null);
            return list;
        }

        internal static void Add(Document document, string kind, ElementId a, ElementId b)
        {
            List<Tuple<ElementId, ElementId>> list = Of(document, kind);
            Tuple<ElementId, ElementId> pair = Tuple.Create(a, b);
            document.RecordUndo(() => list.Remove(pair));
            list.Add(pair);
        }

        internal static bool Remove(Document document, string kind, Func<Tuple<ElementId, ElementId>, bool> match)
        {
            List<Tuple<ElementId, ElementId>> list = Of(document, kind);
            List<Tuple<ElementId, ElementId>> saved = new List<Tuple<ElementId, ElementId>>(list);
            int removed = list.RemoveAll(p => match(p));
            if (removed > 0) document.RecordUndo(() => { list.Clear(); list.AddRange(saved); });
            return removed > 0;
        }
    }

    public static class InstanceVoidCutUtils
    {
        /// <summary>Model elements with geometry of their own (family instances, DirectShapes) can be cut.</summary>
        public static bool CanBeCutWithVoid(Element element) { return element is FamilyInstance || element is DirectShape; }

        /// <summary>
        /// Any family instance counts as a cutting instance here. Revit returns true only for a
        /// family instance that has unattached voids.
        /// </summary>
        public static bool IsVoidInstanceCuttingElement(Element element) { return element is FamilyInstance; }

        public static void AddInstanceVoidCut(Document document, Element element, Element cuttingInstance)
        {
            if (!CanBeCutWithVoid(element)) throw new ArgumentException("The element cannot be cut with a void.", "element");
            if (!IsVoidInstanceCuttingElement(cuttingInstance)) throw new ArgumentException("The element is not a cutting instance.", "cuttingInstance");
            if (ElementPairs.Of(document, "void").Any(p => p.Item1 == element.Id && p.Item2 == cuttingInstance.Id)) throw new ArgumentException("The cut already exists.");
            ElementPairs.Add(document, "void", element.Id, cuttingInstance.Id);
        }

    }

    public static class SolidSolidCutUtils
    {
        public static bool CanElementCutElement(Element cuttingElement, Element cutElement, out CutFailureReason reason)
        {
            reason = CutFailureReason.CutAllowed;
            if (cuttingElement == null || cutElement == null || cuttingElement.Id == cutElement.Id) { reason = CutFailureReason.CutFailureUnknown; return false; }
            if (!(cutElement is FamilyInstance || cutElement is DirectShape) || !(cuttingElement is FamilyInstance || cuttingElement is DirectShape)) { reason = CutFailureReason.CutTargetNotAllowed; return false; }
            if (ElementPairs.Of(cutElement.Document, "solid").Any(p => p.Item1 == cutElement.Id && p.Item2 == cuttingElement.Id)) { reason = CutFailureReason.CutAlreadyExists; return false; }
            return true;
        }

        public static void AddCutBetweenSolids(Document document, Element solidToBeCut, Element cuttingSolid)
        {
            CutFailureReason reason;
            if (!CanElementCutElement(cuttingSolid, solidToBeCut, out reason)) throw new ArgumentException("The element cannot cut the other: " + reason + ".");
            ElementPairs.Add(document, "solid", solidToBeCut.Id, cuttingSolid.Id);
        }

    }

    public static class JoinGeometryUtils
    {
        public static bool AreElementsJoined(Document document, Element firstElement, Element secondElement)
        {
            return ElementPairs.Of(document, "join").Any(p => (p.Item1 == firstElement.Id && p.Item2 == secondElement.Id) || (p.Item1 == secondElement.Id && p.Item2 == firstElement.Id));
        }

        /// <summary>Joins the two elements; the first cuts the second.</summary>
        public static void JoinGeometry(Document document, Element firstElement, Element secondElement)
        {
            if (firstElement == null || secondElement == null || firstElement.Id == secondElement.Id) throw new ArgumentException("Two different elements are needed.");
            if (AreElementsJoined(document, firstElement, secondElement)) throw new ArgumentException("The elements are already joined.");
            ElementPairs.Add(document, "join", firstElement.Id, secondElement.Id);
        }

        public static void UnjoinGeometry(Document document, Element firstElement, Element secondElement)
        {
            if (!ElementPairs.Remove(document, "join", p => (p.Item1 == firstElement.Id && p.Item2 == secondElement.Id) || (p.Item1 == secondElement.Id && p.Item2 == firstElement.Id)))
            {
                throw new ArgumentException("The elements are not joined.");
            }
        }

        /// <summary>The second element now cuts the first, and the other way round.</summary>
        public static void SwitchJoinOrder(Document document, Element firstElement, Element secondElement)
        {
            if (!AreElementsJoined(document, firstElement, secondElement)) throw new ArgumentException("The elements are not joined.");
            bool firstCuts = IsCuttingElementInJoin(document, firstElement, secondElement);
            UnjoinGeometry(document, firstElement, secondElement);
            if (firstCuts) ElementPairs.Add(document, "join", secondElement.Id, firstElement.Id);
            else ElementPairs.Add(document, "join", firstElement.Id, secondElement.Id);
        }

        public static bool IsCuttingElementInJoin(Document document, Element firstElement, Element secondElement)
        {
            return ElementPairs.Of(document, "join").Any(p => p.Item1 == firstElement.Id && p.Item2 == secondElement.Id);
        }

    }
}
