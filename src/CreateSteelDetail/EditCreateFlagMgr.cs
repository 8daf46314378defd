/*
 * Keeps one on/off switch per import target in a bool array indexed by EditCreateFlag. The other
 * enums and the constant class reuse those same indexes under the names each editing step uses, so
 * they all read and write the same slots through Get and Set. Every switch starts on.
 */
namespace CreateSteelDetail
{
    /// <summary>
    /// 取り込みで編集・作成する対象(EditCreateFlagMgrのフラグの番号)
    /// </summary>
    internal enum EditCreateFlag
    {
        COLM = 0,           //!< 柱の編集
        GIRDER = 1,         //!< 梁の編集
        BRACE = 2,          //!< ブレースの編集
        ASSEMBLY = 3,       //!< アセンブリ化
        PANEL_ZONE = 4,     //!< 仕口(パネルゾーン)の作成
        BASE = 5,           //!< 柱脚の作成
        JOINT = 6,          //!< 柱の継手の作成
        COLM_GUSSET = 7,    //!< 柱のガセットPLの作成
        COLM_PLATE = 8,     //!< 柱の小物PLの作成
        GIRDER_JOINT = 9,   //!< 梁の継手の作成
        GIRDER_GUSSET = 10, //!< 梁のガセットPLの作成
        GIRDER_PLATE = 11,  //!< 梁の小物PLの作成
        BRACE_JOINT = 12,   //!< ブレースの継手・ガセットの作成
        BRACE_CHECK = 13,   //!< ブレース交点チェック
        JOINT_BOLT = 14,    //!< 継手ボルトの作成
        /// <summary>
        /// COUNT evaluates to 15 and sizes the flag array, so a new flag must be placed before
        /// COUNT to get a slot.
        /// </summary>
        COUNT,              //!< フラグの数
    }

    /// <summary>
    /// 詳細部材の作成・編集の対象(詳細部材作成で見るフラグ)
    /// </summary>
    internal enum SteelEditCreateFlag
    {
        EDIT_COLM = EditCreateFlag.COLM,
        /// <summary>
        /// CREATE_PANELZONE, CREATE_GIRDER_PANELZONE and CREATE_BRACE_PANELZONE all equal 4.
        /// Turning off any one of them therefore turns off the panel zone for columns, girders and
        /// braces at once.
        /// </summary>
        CREATE_PANELZONE = EditCreateFlag.PANEL_ZONE,
        CREATE_SPLICE = EditCreateFlag.JOINT,
        CREATE_GUSSET = EditCreateFlag.COLM_GUSSET,
        CREATE_BASE = EditCreateFlag.BASE,
        EDIT_GIRDER = EditCreateFlag.GIRDER,
        CREATE_GIRDER_PANELZONE = EditCreateFlag.PANEL_ZONE,
        CREATE_GIRDER_SPLICE = EditCreateFlag.GIRDER_JOINT,
        EDIT_BRACE = EditCreateFlag.BRACE,
        CREATE_BRACE_PANELZONE = EditCreateFlag.PANEL_ZONE,
        CREATE_BRACE_SPLICE = EditCreateFlag.BRACE_JOINT,
    }

    /// <summary>
    /// ブレース編集で見るフラグ
    /// </summary>
    internal enum SteelCreate
    {
        RecCreateColmBrace = EditCreateFlag.BRACE,  //!< ブレース端部の調整
        RecCreateBasePlate = EditCreateFlag.BASE,   //!< ブレースのベースPLの編集
    }

    /// <summary>
    /// 柱編集・アセンブリ化で見るフラグ
    /// </summary>
    internal static class CreateFlagKind
    {
        public const int Column = (int)EditCreateFlag.COLM;
        public const int Panelzone = (int)EditCreateFlag.PANEL_ZONE;
        public const int BasePlate = (int)EditCreateFlag.BASE;
        public const int DetailIsAssembly = (int)EditCreateFlag.ASSEMBLY;
    }

    /// <summary>
    /// 取り込みで編集・作成する対象のフラグ(初期値はすべて対象)
    /// </summary>
    internal class EditCreateFlagMgr
    {
        /// <summary>
        /// The array has one slot per EditCreateFlag value, indexed 0 to 14.
        /// </summary>
        private readonly bool[] m_flags = new bool[(int)EditCreateFlag.COUNT];

        public EditCreateFlagMgr()
        {
            // A new manager therefore reports every target as enabled until Set or SetAll(false)
            // is called.
            SetAll(true);
        }

        /// <summary>すべてのフラグを設定する</summary>
        public void SetAll(bool bOn)
        {
            for (int i = 0; i < m_flags.Length; i++)
            {
                m_flags[i] = bOn;
            }
        }

        /// <summary>フラグを設定する</summary>
        public void Set(int nFlag, bool bOn)
        {
            // nFlag must be 0 to 14, or the array access throws IndexOutOfRangeException. Values
            // from the enums must be cast to int before they are passed in.
            m_flags[nFlag] = bOn;
        }

        /// <summary>フラグを取得する</summary>
        public bool Get(int nFlag)
        {
            return m_flags[nFlag];
        }
    }
}
