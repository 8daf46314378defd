// Stand-in for the maker's CalStbCLI library, written from its callers: StbModel with its nodes
// (StbNodes/StbNode) and members (StbMembers: StbColumns, StbPosts, StbGirders, StbBeams,
// StbBraces), read from the ST-Bridge elements and attributes of the same names.
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace CalStbCLI
{
    public partial class CCalStbModelCLI : StbObject
    {
        internal CCalStbModelCLI(XElement element, CCalStbRootCLI root) : base(element) { Root = root; }

        internal CCalStbRootCLI Root { get; }

        public CCalStbNodesCLI GetNodes() => new CCalStbNodesCLI(Ensure(Element, "StbNodes"), this);

        public CCalStbMembersCLI GetMembers() => new CCalStbMembersCLI(Ensure(Element, "StbMembers"), this);

        public CCalStbSectionsCLI GetSections() => new CCalStbSectionsCLI(Ensure(Element, "StbSections"), this);

        /// <summary>Empties the model, as after closing the file.</summary>
        public void Close() => Element.RemoveNodes();

        /// <summary>The objects of one kind under a list element, made by the given view.</summary>
        internal List<T> ListOf<T>(XElement list, string name, System.Func<XElement, T> make) =>
            Children(list, name).Select(make).ToList();
    }

    public class CCalStbNodesCLI : StbModelObject
    {
        internal CCalStbNodesCLI(XElement element, CCalStbModelCLI model) : base(element, model) { }

        /// <summary>The node with that id, or null.</summary>
        public CCalStbNodeCLI GetNode(int id)
        {
            string sId = Text(id);
            XElement e = Children(Element, "StbNode").FirstOrDefault(n => (string)n.Attribute("id") == sId);
            return e == null ? null : new CCalStbNodeCLI(e, Model);
        }

        /// <summary>All nodes by id.</summary>
        public IDictionary<int, CCalStbNodeCLI> GetNodes()
        {
            var nodes = new SortedDictionary<int, CCalStbNodeCLI>();
            foreach (XElement e in Children(Element, "StbNode"))
            {
                var node = new CCalStbNodeCLI(e, Model);
                nodes[node.GetId()] = node;
            }
            return nodes;
        }
    }

    /// <summary>StbNode: a point in millimetres.</summary>
    public class CCalStbNodeCLI : StbIdObject
    {
        internal CCalStbNodeCLI(XElement element, CCalStbModelCLI model) : base(element, model) { }

        public double GetX() => Dbl("X");
        public double GetY() => Dbl("Y");
        public double GetZ() => Dbl("Z");
    }

    public partial class CCalStbMembersCLI : StbModelObject
    {
        internal CCalStbMembersCLI(XElement element, CCalStbModelCLI model) : base(element, model) { }

        public CCalStbColumnsCLI GetColumns() => new CCalStbColumnsCLI(Ensure(Element, "StbColumns"), Model);
        public CCalStbPostsCLI GetPosts() => new CCalStbPostsCLI(Ensure(Element, "StbPosts"), Model);
        public CCalStbGirdersCLI GetGirders() => new CCalStbGirdersCLI(Ensure(Element, "StbGirders"), Model);
        public CCalStbBeamsCLI GetBeams() => new CCalStbBeamsCLI(Ensure(Element, "StbBeams"), Model);
        public CCalStbBracesCLI GetBraces() => new CCalStbBracesCLI(Ensure(Element, "StbBraces"), Model);
    }

    public class CCalStbColumnsCLI : StbModelObject
    {
        internal CCalStbColumnsCLI(XElement element, CCalStbModelCLI model) : base(element, model) { }
        public List<CCalStbColumnCLI> GetColumns() => Model.ListOf(Element, "StbColumn", e => new CCalStbColumnCLI(e, Model));
    }

    public class CCalStbPostsCLI : StbModelObject
    {
        internal CCalStbPostsCLI(XElement element, CCalStbModelCLI model) : base(element, model) { }
        public List<CCalStbPostCLI> GetPosts() => Model.ListOf(Element, "StbPost", e => new CCalStbPostCLI(e, Model));
    }

    public class CCalStbGirdersCLI : StbModelObject
    {
        internal CCalStbGirdersCLI(XElement element, CCalStbModelCLI model) : base(element, model) { }
        public List<CCalStbGirderCLI> GetGirders() => Model.ListOf(Element, "StbGirder", e => new CCalStbGirderCLI(e, Model));
    }

    public class CCalStbBeamsCLI : StbModelObject
    {
        internal CCalStbBeamsCLI(XElement element, CCalStbModelCLI model) : base(element, model) { }
        public List<CCalStbBeamCLI> GetBeams() => Model.ListOf(Element, "StbBeam", e => new CCalStbBeamCLI(e, Model));
    }

    public class CCalStbBracesCLI : StbModelObject
    {
        internal CCalStbBracesCLI(XElement element, CCalStbModelCLI model) : base(element, model) { }
        public List<CCalStbBraceCLI> GetBraces() => Model.ListOf(Element, "StbBrace", e => new CCalStbBraceCLI(e, Model));
    }

    /// <summary>StbColumn: a member from its bottom node to its top node.</summary>
    public class CCalStbColumnCLI : CCalStbElementCLI
    {
        internal CCalStbColumnCLI(XElement element, CCalStbModelCLI model) : base(element, model) { }

        public int GetIdSection() => Int("id_section");
        public int GetIdNodeBottom() => Int("id_node_bottom");
        public int GetIdNodeTop() => Int("id_node_top");
        /// <summary>Rotation of the section in degrees.</summary>
        public double GetRotate() => Dbl("rotate");
        /// <summary>"RC", "S", "SRC" or "CFT".</summary>
        public string GetKindStructure() => Str("kind_structure");
        public double GetOffsetX() => Dbl("offset_X");
        public double GetOffsetY() => Dbl("offset_Y");
        public double GetOffsetBottomX() => Dbl("offset_bottom_X");
        public double GetOffsetBottomY() => Dbl("offset_bottom_Y");
        public double GetOffsetBottomZ() => Dbl("offset_bottom_Z");
        public double GetOffsetTopX() => Dbl("offset_top_X");
        public double GetOffsetTopY() => Dbl("offset_top_Y");
        public double GetOffsetTopZ() => Dbl("offset_top_Z");
        public string GetConditionBottom() => Str("condition_bottom");
        public string GetConditionTop() => Str("condition_top");
        /// <summary>Height of the splice above the bottom node; DBL_MIN when the file gives none.</summary>
        public double GetJointBottom() => Optional("joint_bottom");
        /// <summary>Height of the splice below the top node; DBL_MIN when the file gives none.</summary>
        public double GetJointTop() => Optional("joint_top");
    }

    /// <summary>StbPost: a column standing on a girder.</summary>
    public class CCalStbPostCLI : CCalStbColumnCLI
    {
        internal CCalStbPostCLI(XElement element, CCalStbModelCLI model) : base(element, model) { }
    }

    /// <summary>A member from its start node to its end node (StbGirder, StbBeam, StbBrace).</summary>
    public abstract class StbStartEndMember : CCalStbElementCLI
    {
        internal StbStartEndMember(XElement element, CCalStbModelCLI model) : base(element, model) { }

        public int GetIdSection() => Int("id_section");
        public int GetIdNodeStart() => Int("id_node_start");
        public int GetIdNodeEnd() => Int("id_node_end");
        /// <summary>Rotation of the section in degrees.</summary>
        public double GetRotate() => Dbl("rotate");
        public double GetOffsetStartX() => Dbl("offset_start_X");
        public double GetOffsetStartY() => Dbl("offset_start_Y");
        public double GetOffsetStartZ() => Dbl("offset_start_Z");
        public double GetOffsetEndX() => Dbl("offset_end_X");
        public double GetOffsetEndY() => Dbl("offset_end_Y");
        public double GetOffsetEndZ() => Dbl("offset_end_Z");
    }

    /// <summary>StbGirder.</summary>
    public class CCalStbGirderCLI : StbStartEndMember
    {
        internal CCalStbGirderCLI(XElement element, CCalStbModelCLI model) : base(element, model) { }

        /// <summary>Horizontal offset of the whole member.</summary>
        public double GetOffset() => Dbl("offset");
        /// <summary>Vertical offset of the whole member.</summary>
        public double GetLevel() => Dbl("level");
        public double GetJointStart() => Dbl("joint_start");
        public double GetJointEnd() => Dbl("joint_end");
        /// <summary>How the start is joined (CCalStbConstCLI.STB_KIND_JOINT_*).</summary>
        public string GetKindJointStart() => Str("kind_joint_start");
        public string GetKindJointEnd() => Str("kind_joint_end");
    }

    /// <summary>StbBeam: a girder that is a small beam.</summary>
    public class CCalStbBeamCLI : CCalStbGirderCLI
    {
        internal CCalStbBeamCLI(XElement element, CCalStbModelCLI model) : base(element, model) { }
    }

    /// <summary>StbBrace.</summary>
    public class CCalStbBraceCLI : StbStartEndMember
    {
        internal CCalStbBraceCLI(XElement element, CCalStbModelCLI model) : base(element, model) { }
    }
}
