// Stand-in for the maker's CalStbCLI library, written from its callers: the methods the export
// uses to build an ST-Bridge model (common information, nodes, members, stories, axes). Each adds
// the ST-Bridge element of the same name with its attributes and returns the new id (-1 when the
// arguments cannot make one). A length of double.MinValue and a null text mean "not given" and
// leave the attribute out. Kinds given as names of this library's enums are written as ST-Bridge's values
// (see StbValue).
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace CalStbCLI
{
    public partial class CCalStbManagerCLI
    {
        private XElement Model => m_root.GetModel().Element;

        private static XElement ListElement(XElement parent, string name) => StbObject.Ensure(parent, name);

        /// <summary>Adds an element with the next free id of its list and the given attributes.</summary>
        private static int AddWithId(XElement list, string name, params (string, object)[] attributes)
        {
            int id = 1 + StbObject.Children(list, name).Select(e => (int?)e.Attribute("id") ?? 0).DefaultIfEmpty(0).Max();
            var given = attributes.Where(a => !(a.Item2 is double d && d == double.MinValue)).ToArray();
            StbObject.Make(list, name, new[] { ("id", (object)id) }.Concat(given).ToArray());
            return id;
        }

        private static void AddNodeIds(XElement parent, IEnumerable<int> nodeIds)
        {
            XElement ids = StbObject.Ensure(parent, "StbNodeid_List");
            foreach (int id in nodeIds ?? Enumerable.Empty<int>()) StbObject.Make(ids, "StbNodeid", ("id", id));
        }

        private bool NodesExist(params int[] ids) => ids.All(id => m_root.GetModel().GetNodes().GetNode(id) != null);

        /// <summary>Sets StbCommon's attributes.</summary>
        public bool SetCommon(string guid, string projectName, string appName, string strengthConcrete, string strengthSteel)
        {
            XElement common = m_root.GetCommon().Element;
            common.SetAttributeValue("guid", guid);
            common.SetAttributeValue("project_name", projectName);
            common.SetAttributeValue("app_name", appName);
            common.SetAttributeValue("strength_concrete", strengthConcrete);
            common.SetAttributeValue("strength_steel", strengthSteel);
            return true;
        }

        /// <summary>
        /// Adds a node (StbNode). With <paramref name="reuse"/> a node already at that exact point is
        /// returned instead. <paramref name="idMember"/> is the member the node lies on (int.MinValue: none).
        /// </summary>
        public int AddNode(double x, double y, double z, bool reuse, string kind, int idMember)
        {
            if (reuse)
            {
                int found = FindNode(x, y, z, 0.0);
                if (found >= 0) return found;
            }
            return AddWithId(ListElement(Model, "StbNodes"), "StbNode", ("X", x), ("Y", y), ("Z", z), ("kind", kind),
                             ("id_member", idMember == int.MinValue ? null : (object)idMember));
        }

        /// <summary>The id of the first node within <paramref name="tolerance"/> of the point, or -1.</summary>
        public int FindNode(double x, double y, double z, double tolerance)
        {
            foreach (var node in m_root.GetModel().GetNodes().GetNodes().Values)
            {
                double dx = node.GetX() - x, dy = node.GetY() - y, dz = node.GetZ() - z;
                if (dx * dx + dy * dy + dz * dz <= tolerance * tolerance) return node.GetId();
            }
            return -1;
        }

        /// <summary>Changes a node's kind and the member it lies on.</summary>
        public bool EditNode(int id, string kind, int idMember)
        {
            CCalStbNodeCLI node = m_root.GetModel().GetNodes().GetNode(id);
            if (node == null) return false;
            node.Element.SetAttributeValue("kind", kind);
            node.Element.SetAttributeValue("id_member", idMember == int.MinValue ? null : StbObject.Text(idMember));
            return true;
        }

        public int AddColumn(string name, int idNodeBottom, int idNodeTop, double rotate, int idSection, string kindStructure,
                             double offsetX, double offsetY,
                             double offsetBottomX, double offsetBottomY, double offsetBottomZ,
                             double offsetTopX, double offsetTopY, double offsetTopZ,
                             double scaleTopY, double scaleTopZ, double scaleBottomY, double scaleBottomZ,
                             string conditionBottom, string conditionTop, double jointTop, double jointBottom,
                             int? jointIdBottom, int? jointIdTop) =>
            AddColumnOrPost("StbColumns", "StbColumn", name, idNodeBottom, idNodeTop, rotate, idSection, kindStructure,
                            offsetX, offsetY, offsetBottomX, offsetBottomY, offsetBottomZ, offsetTopX, offsetTopY, offsetTopZ,
                            scaleTopY, scaleTopZ, scaleBottomY, scaleBottomZ, conditionBottom, conditionTop,
                            jointTop, jointBottom, jointIdBottom, jointIdTop);

        public int AddPost(string name, int idNodeBottom, int idNodeTop, double rotate, int idSection, string kindStructure,
                           double offsetX, double offsetY,
                           double offsetBottomX, double offsetBottomY, double offsetBottomZ,
                           double offsetTopX, double offsetTopY, double offsetTopZ,
                           double scaleTopY, double scaleTopZ, double scaleBottomY, double scaleBottomZ,
                           string conditionBottom, string conditionTop, double jointTop, double jointBottom,
                           int? jointIdBottom, int? jointIdTop) =>
            AddColumnOrPost("StbPosts", "StbPost", name, idNodeBottom, idNodeTop, rotate, idSection, kindStructure,
                            offsetX, offsetY, offsetBottomX, offsetBottomY, offsetBottomZ, offsetTopX, offsetTopY, offsetTopZ,
                            scaleTopY, scaleTopZ, scaleBottomY, scaleBottomZ, conditionBottom, conditionTop,
                            jointTop, jointBottom, jointIdBottom, jointIdTop);

        private int AddColumnOrPost(string listName, string element, string memberName, int idNodeBottom, int idNodeTop,
                                    double rotate, int idSection, string kindStructure, double offsetX, double offsetY,
                                    double offsetBottomX, double offsetBottomY, double offsetBottomZ,
                                    double offsetTopX, double offsetTopY, double offsetTopZ,
                                    double scaleTopY, double scaleTopZ, double scaleBottomY, double scaleBottomZ,
                                    string conditionBottom, string conditionTop, double jointTop, double jointBottom,
                                    int? jointIdBottom, int? jointIdTop)
        {
            if (!NodesExist(idNodeBottom, idNodeTop)) return -1;
            return AddWithId(ListElement(ListElement(Model, "StbMembers"), listName), element,
                ("name", memberName), ("id_node_bottom", idNodeBottom), ("id_node_top", idNodeTop), ("rotate", rotate),
                ("id_section", idSection), ("kind_structure", StbValue(kindStructure)), ("offset_X", offsetX), ("offset_Y", offsetY),
                ("offset_bottom_X", offsetBottomX), ("offset_bottom_Y", offsetBottomY), ("offset_bottom_Z", offsetBottomZ),
                ("offset_top_X", offsetTopX), ("offset_top_Y", offsetTopY), ("offset_top_Z", offsetTopZ),
                ("scale_top_Y", scaleTopY), ("scale_top_Z", scaleTopZ), ("scale_bottom_Y", scaleBottomY), ("scale_bottom_Z", scaleBottomZ),
                ("condition_bottom", conditionBottom), ("condition_top", conditionTop),
                ("joint_top", jointTop), ("joint_bottom", jointBottom),
                ("joint_id_bottom", jointIdBottom), ("joint_id_top", jointIdTop));
        }

        public int AddGirder(string name, int idNodeStart, int idNodeEnd, double rotate, int idSection, string kindStructure,
                             bool isFoundation, double offset, double level,
                             double offsetStartX, double offsetStartY, double offsetStartZ,
                             double offsetEndX, double offsetEndY, double offsetEndZ,
                             double scaleStartY, double scaleStartZ, double scaleEndY, double scaleEndZ,
                             string conditionStart, string conditionEnd, double haunchStart, double haunchEnd,
                             double jointStart, double jointEnd, string kindHaunchStart, string kindHaunchEnd,
                             string typeHaunchH, string typeHaunchV,
                             string kindJointStart, string kindJointEnd, int? jointIdStart, int? jointIdEnd,
                             double studStartA, double studStartB, double studEndA, double studEndB, int idStud) =>
            AddGirderOrBeam("StbGirders", "StbGirder", name, idNodeStart, idNodeEnd, rotate, idSection, kindStructure,
                            isFoundation, offset, level, offsetStartX, offsetStartY, offsetStartZ, offsetEndX, offsetEndY, offsetEndZ,
                            scaleStartY, scaleStartZ, scaleEndY, scaleEndZ, conditionStart, conditionEnd, haunchStart, haunchEnd,
                            jointStart, jointEnd, kindHaunchStart, kindHaunchEnd, typeHaunchH, typeHaunchV,
                            kindJointStart, kindJointEnd, jointIdStart, jointIdEnd, studStartA, studStartB, studEndA, studEndB, idStud);

        public int AddBeam(string name, int idNodeStart, int idNodeEnd, double rotate, int idSection, string kindStructure,
                           bool isFoundation, double offset, double level,
                           double offsetStartX, double offsetStartY, double offsetStartZ,
                           double offsetEndX, double offsetEndY, double offsetEndZ,
                           double scaleStartY, double scaleStartZ, double scaleEndY, double scaleEndZ,
                           string conditionStart, string conditionEnd, double haunchStart, double haunchEnd,
                           double jointStart, double jointEnd, string kindHaunchStart, string kindHaunchEnd,
                           string typeHaunchH, string typeHaunchV,
                           string kindJointStart, string kindJointEnd, int? jointIdStart, int? jointIdEnd,
                           double studStartA, double studStartB, double studEndA, double studEndB, int idStud) =>
            AddGirderOrBeam("StbBeams", "StbBeam", name, idNodeStart, idNodeEnd, rotate, idSection, kindStructure,
                            isFoundation, offset, level, offsetStartX, offsetStartY, offsetStartZ, offsetEndX, offsetEndY, offsetEndZ,
                            scaleStartY, scaleStartZ, scaleEndY, scaleEndZ, conditionStart, conditionEnd, haunchStart, haunchEnd,
                            jointStart, jointEnd, kindHaunchStart, kindHaunchEnd, typeHaunchH, typeHaunchV,
                            kindJointStart, kindJointEnd, jointIdStart, jointIdEnd, studStartA, studStartB, studEndA, studEndB, idStud);

        private int AddGirderOrBeam(string listName, string element, string memberName, int idNodeStart, int idNodeEnd,
                                    double rotate, int idSection, string kindStructure, bool isFoundation, double offset, double level,
                                    double offsetStartX, double offsetStartY, double offsetStartZ,
                                    double offsetEndX, double offsetEndY, double offsetEndZ,
                                    double scaleStartY, double scaleStartZ, double scaleEndY, double scaleEndZ,
                                    string conditionStart, string conditionEnd, double haunchStart, double haunchEnd,
                                    double jointStart, double jointEnd, string kindHaunchStart, string kindHaunchEnd,
                                    string typeHaunchH, string typeHaunchV,
                                    string kindJointStart, string kindJointEnd, int? jointIdStart, int? jointIdEnd,
                                    double studStartA, double studStartB, double studEndA, double studEndB, int idStud)
        {
            if (!NodesExist(idNodeStart, idNodeEnd)) return -1;
            return AddWithId(ListElement(ListElement(Model, "StbMembers"), listName), element,
                ("name", memberName), ("id_node_start", idNodeStart), ("id_node_end", idNodeEnd), ("rotate", rotate),
                ("id_section", idSection), ("kind_structure", StbValue(kindStructure)), ("isFoundation", isFoundation),
                ("offset", offset), ("level", level),
                ("offset_start_X", offsetStartX), ("offset_start_Y", offsetStartY), ("offset_start_Z", offsetStartZ),
                ("offset_end_X", offsetEndX), ("offset_end_Y", offsetEndY), ("offset_end_Z", offsetEndZ),
                ("scale_start_Y", scaleStartY), ("scale_start_Z", scaleStartZ), ("scale_end_Y", scaleEndY), ("scale_end_Z", scaleEndZ),
                ("condition_start", conditionStart), ("condition_end", conditionEnd),
                ("haunch_start", haunchStart), ("haunch_end", haunchEnd), ("joint_start", jointStart), ("joint_end", jointEnd),
                ("kind_haunch_start", kindHaunchStart), ("kind_haunch_end", kindHaunchEnd),
                ("type_haunch_H", typeHaunchH), ("type_haunch_V", typeHaunchV),
                ("kind_joint_start", kindJointStart), ("kind_joint_end", kindJointEnd),
                ("joint_id_start", jointIdStart), ("joint_id_end", jointIdEnd),
                ("stud_start_A", studStartA), ("stud_start_B", studStartB), ("stud_end_A", studEndA), ("stud_end_B", studEndB),
                ("id_stud", idStud));
        }

        public int AddBrace(string name, int idNodeStart, int idNodeEnd, double rotate, int idSection, string kindStructure,
                            string conditionStart, string conditionEnd, string kindBrace, double jointStart, double jointEnd,
                            int? jointIdStart, int? jointIdEnd,
                            double offsetStartX, double offsetStartY, double offsetStartZ,
                            double offsetEndX, double offsetEndY, double offsetEndZ)
        {
            if (!NodesExist(idNodeStart, idNodeEnd)) return -1;
            return AddWithId(ListElement(ListElement(Model, "StbMembers"), "StbBraces"), "StbBrace",
                ("name", name), ("id_node_start", idNodeStart), ("id_node_end", idNodeEnd), ("rotate", rotate),
                ("id_section", idSection), ("kind_structure", StbValue(kindStructure)),
                ("condition_start", conditionStart), ("condition_end", conditionEnd), ("kind_brace", kindBrace),
                ("joint_start", jointStart), ("joint_end", jointEnd), ("joint_id_start", jointIdStart), ("joint_id_end", jointIdEnd),
                ("offset_start_X", offsetStartX), ("offset_start_Y", offsetStartY), ("offset_start_Z", offsetStartZ),
                ("offset_end_X", offsetEndX), ("offset_end_Y", offsetEndY), ("offset_end_Z", offsetEndZ));
        }

        /// <summary>Adds a story (StbStory) at a height with the nodes on it.</summary>
        public int AddStory(double height, string kind, List<int> nodeIds, string name, string strengthConcrete)
        {
            XElement list = ListElement(Model, "StbStories");
            int id = AddWithId(list, "StbStory", ("name", name), ("height", height), ("kind", kind), ("strength_concrete", strengthConcrete));
            AddNodeIds(list.Elements().Last(), nodeIds);
            return id;
        }

        /// <summary>Adds a grid axis at a distance along X (StbX_Axis) with the nodes on it.</summary>
        public int AddXAxis(double distance, List<int> nodeIds, string name) => AddAxis("StbX_Axis", distance, nodeIds, name);

        /// <summary>Adds a grid axis at a distance along Y (StbY_Axis) with the nodes on it.</summary>
        public int AddYAxis(double distance, List<int> nodeIds, string name) => AddAxis("StbY_Axis", distance, nodeIds, name);

        private int AddAxis(string element, double distance, List<int> nodeIds, string name)
        {
            XElement list = ListElement(Model, "StbAxes");
            int id = AddWithId(list, element, ("name", name), ("distance", distance));
            AddNodeIds(list.Elements().Last(), nodeIds);
            return id;
        }

        /// <summary>Adds the plan line of a grid axis (CCalStbDrawingAxisCLI).</summary>
        public void AddDrawingAxis(string name, double startX, double startY, double endX, double endY) =>
            StbObject.Make(ListElement(Model, "StbAxes"), nameof(CCalStbDrawingAxisCLI),
                           ("name", name), ("start_X", startX), ("start_Y", startY), ("end_X", endX), ("end_Y", endY));

        /// <summary>Adds a diagonal grid axis: its plan line and the nodes on it.</summary>
        public void AddNanameAxis(string name, double startX, double startY, double endX, double endY, List<int> nodeIds) =>
            AddNodeIds(StbObject.Make(ListElement(Model, "StbAxes"), "CCalStbNanameAxisCLI",
                                      ("name", name), ("start_X", startX), ("start_Y", startY), ("end_X", endX), ("end_Y", endY)),
                       nodeIds);
    }
}
