// Stand-in for the maker's CalStbCLI library, written from its callers: the constants and enums
// the callers name. Position constants are ST-Bridge's pos values; condition names are written
// to the file through ToString().

namespace CalStbCLI
{
    public static class CCalStbConstCLI
    {
        // ST-Bridge pos values of the steel parts of a section.
        public const string STB_POS_ALL_CLI = "ALL";
        public const string STB_POS_START_CLI = "START";
        public const string STB_POS_CENTER_CLI = "CENTER";
        public const string STB_POS_END_CLI = "END";
        public const string STB_POS_BOTTOM_CLI = "BOTTOM";
        public const string STB_POS_TOP_CLI = "TOP";

        // Kinds of the detailing program's joints (CCalStbJointCLI.GetKind).
        public const string STB_JOINT_KIND_SPL_CLI = "SPL";             // splice
        public const string STB_JOINT_KIND_GUS1P_CLI = "GUS1P";         // one gusset plate
        public const string STB_JOINT_KIND_GUS1R_CLI = "GUS1R";         // one gusset plate, rib
        public const string STB_JOINT_KIND_GUS2_CLI = "GUS2";           // gusset, double shear
        public const string STB_JOINT_KIND_BT_CLI = "BT";               // gusset, split tee
        public const string STB_JOINT_KIND_CT_CLI = "CT";               // gusset, cut tee
        public const string STB_JOINT_KIND_DBL_CLI = "DBL";             // two gusset plates
        public const string STB_JOINT_KIND_KAME_CLI = "KAME";           // brace turtle plate
        public const string STB_JOINT_KIND_SECSTEEL_CLI = "SECSTEEL";   // brace of a steel shape
        public const string STB_JOINT_KIND_BAR_CLI = "BAR";             // round-bar brace
        public const string STB_JOINT_KIND_PLT_CLI = "PLT";             // flat-bar brace
        public const string STB_JOINT_KIND_CROSS_CLI = "CROSS";         // brace crossing

        // Which edges of a gusset plate are cut (CCalStbJointGusset1CLI.GetKatabaType).
        public const string STB_GUS_KATABA_TYPE_TOP_CLI = "TOP";
        public const string STB_GUS_KATABA_TYPE_BOTTOM_CLI = "BOTTOM";
        public const string STB_GUS_KATABA_TYPE_BOTH_CLI = "BOTH";

        // How a girder end is joined (kind_joint_start, kind_joint_end).
        public const string STB_KIND_JOINT_WELD_CLI = "WELD";
        public const string STB_KIND_JOINT_WBOLT_CLI = "WBOLT";

        // Haunches of girders (kind_haunch_start/end, type_haunch_H, type_haunch_V).
        public const string STB_KIND_HAUNCH_SLOPE_CLI = "SLOPE";
        public const string STB_TYPE_HAUNCH_H_BOTH_CLI = "BOTH";
        public const string STB_TYPE_HAUNCH_V_BOTTOM_CLI = "BOTTOM";
    }

    /// <summary>End conditions of members, as the callers name them.</summary>
    public enum KIND_CONDITION_CLI
    {
        KC_OTHER = 0,
        RIGID_1 = 1,
        PIN_2 = 2,
        FIX,
        WELD,
        JOINT_RIGID,
        JOINT_PIN,
        CONDITION_RIGID,
        CONDITION_HINGE,
    }

    /// <summary>Kinds of the steel shapes of StbSecSteel; INVALID for a section that is not steel.</summary>
    public enum SEC_STEEL_ENUM_CLI
    {
        TSEC_TYPE_INVALID_CLI = -1,
        SEC_STEEL_H = 0,
        SEC_STEEL_BOX,
        SEC_STEEL_PIPE,
        SEC_STEEL_L,
        SEC_STEEL_C,
        SEC_STEEL_T,
        SEC_STEEL_LIPC,
        SEC_STEEL_FB,
        SEC_STEEL_RB,
    }

    /// <summary>Kinds of nodes (StbNode kind), as the export names them.</summary>
    public enum KIND_NODE_CLI { NORMAL, ON_BEAM, ON_COLUMN, GIRDER, POST, NOGRID, Other }

    /// <summary>Structure kinds of members (kind_structure).</summary>
    public enum KIND_STRUCTURE_CLI { STRCLASS_NONE = 0, RC_1 = 1, STEEL_2 = 2, S }

    public enum KIND_COLUMN_CLI { CLM_NONE = 0, COLUMN_1 = 1, POST_2 = 2 }

    public enum KIND_BEAM_CLI { BEAM_NONE = 0, GIRDER_1 = 1, BEAM_2 = 2 }

    public enum KIND_BRACE_CLI { Unknown_0 = 0, VERTICAL_1 = 1, HORIZONTAL_2 = 2 }

    /// <summary>Kinds of column bases.</summary>
    public enum BASE_TYPE_CLI { COLUMN_BASE_NONE_0 = 0, COLUMN_BASE_SECOND_PLATE_1 = 1 }
}
