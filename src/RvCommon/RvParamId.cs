// 初回コミットの欠落を補うために追加：RvParamId。RvSteel が取得・設定する組み込みパラメータの ID を
// コード上の名前で定義する。Revit で梁の位置合わせ・延長・カットバックのパラメータ名が変わった
// (STRUCTURAL_BEAM_Y_JUSTIFICATION → Y_JUSTIFICATION ...) ため、
// ここでは旧名の定数に現行パラメータの ID を割り当てる。呼び出し側で BuiltInParameter にキャストする。
using Autodesk.Revit.DB;

namespace RvCommon
{
    /// <summary>
    /// Each constant is the integer value of a BuiltInParameter member. Because they are const,
    /// their values are compiled into every calling assembly, so callers must be rebuilt if a
    /// mapping here changes.
    /// </summary>
    public static class RvParamId
    {
        // レベル
        public const int FAMILY_BASE_LEVEL_PARAM = (int)BuiltInParameter.FAMILY_BASE_LEVEL_PARAM;
        /// <summary>
        /// Keeping the type int lets callers store and compare ids as numbers;
        /// (BuiltInParameter)FAMILY_TOP_LEVEL_PARAM gives the enum member back.
        /// </summary>
        public const int FAMILY_TOP_LEVEL_PARAM = (int)BuiltInParameter.FAMILY_TOP_LEVEL_PARAM;
        public const int SCHEDULE_BASE_LEVEL_PARAM = (int)BuiltInParameter.SCHEDULE_BASE_LEVEL_PARAM;
        public const int SCHEDULE_TOP_LEVEL_PARAM = (int)BuiltInParameter.SCHEDULE_TOP_LEVEL_PARAM;
        public const int INSTANCE_REFERENCE_LEVEL_PARAM = (int)BuiltInParameter.INSTANCE_REFERENCE_LEVEL_PARAM;

        // 梁端部：高さとアタッチメント
        public const int STRUCTURAL_BEAM_END0_ELEVATION = (int)BuiltInParameter.STRUCTURAL_BEAM_END0_ELEVATION;
        public const int STRUCTURAL_BEAM_END1_ELEVATION = (int)BuiltInParameter.STRUCTURAL_BEAM_END1_ELEVATION;
        public const int STRUCTURAL_BEAM_END0_ATTACHMENT_TYPE = (int)BuiltInParameter.STRUCTURAL_BEAM_END0_ATTACHMENT_TYPE;
        public const int STRUCTURAL_BEAM_END1_ATTACHMENT_TYPE = (int)BuiltInParameter.STRUCTURAL_BEAM_END1_ATTACHMENT_TYPE;

        // 梁の位置合わせ（名前変更されたパラメータ）
        public const int STRUCTURAL_BEAM_YZ_JUSTIFICATION = (int)BuiltInParameter.YZ_JUSTIFICATION;
        /// <summary>
        /// From here the constant names differ from the enum members they hold, so trace a value by
        /// the enum member on the right, not by the constant name.
        /// </summary>
        public const int STRUCTURAL_BEAM_Y_JUSTIFICATION = (int)BuiltInParameter.Y_JUSTIFICATION;
        public const int STRUCTURAL_BEAM_Z_JUSTIFICATION = (int)BuiltInParameter.Z_JUSTIFICATION;
        /// <summary>
        /// The offset values are separate parameters from the justification choices; the START_ and
        /// END_ variants below address each end of the beam on its own.
        /// </summary>
        public const int STRUCTURAL_BEAM_Y_OFFSET_VALUE = (int)BuiltInParameter.Y_OFFSET_VALUE;
        public const int STRUCTURAL_BEAM_Z_OFFSET_VALUE = (int)BuiltInParameter.Z_OFFSET_VALUE;
        public const int STRUCTURAL_BEAM_START_Y_JUSTIFICATION = (int)BuiltInParameter.START_Y_JUSTIFICATION;
        public const int STRUCTURAL_BEAM_START_Z_JUSTIFICATION = (int)BuiltInParameter.START_Z_JUSTIFICATION;
        public const int STRUCTURAL_BEAM_START_Y_OFFSET_VALUE = (int)BuiltInParameter.START_Y_OFFSET_VALUE;
        public const int STRUCTURAL_BEAM_START_Z_OFFSET_VALUE = (int)BuiltInParameter.START_Z_OFFSET_VALUE;
        public const int STRUCTURAL_BEAM_END_Y_JUSTIFICATION = (int)BuiltInParameter.END_Y_JUSTIFICATION;
        public const int STRUCTURAL_BEAM_END_Z_JUSTIFICATION = (int)BuiltInParameter.END_Z_JUSTIFICATION;
        public const int STRUCTURAL_BEAM_END_Y_OFFSET_VALUE = (int)BuiltInParameter.END_Y_OFFSET_VALUE;
        public const int STRUCTURAL_BEAM_END_Z_OFFSET_VALUE = (int)BuiltInParameter.END_Z_OFFSET_VALUE;

        // 梁の延長とカットバック（名前変更されたパラメータ）
        public const int STRUCTURAL_BEAM_START_EXTENSION = (int)BuiltInParameter.START_EXTENSION;
        /// <summary>
        /// Extension and cutback each have separate start and end parameters, so code that handles
        /// both ends needs both constants.
        /// </summary>
        public const int STRUCTURAL_BEAM_END_EXTENSION = (int)BuiltInParameter.END_EXTENSION;
        public const int STRUCTURAL_BEAM_START_JOIN_CUTBACK = (int)BuiltInParameter.START_JOIN_CUTBACK;
        public const int STRUCTURAL_BEAM_END_JOIN_CUTBACK = (int)BuiltInParameter.END_JOIN_CUTBACK;

        // その他のインスタンスパラメータ
        public const int STRUCTURAL_BEND_DIR_ANGLE = (int)BuiltInParameter.STRUCTURAL_BEND_DIR_ANGLE;
        /// <summary>
        /// These two keep the same names as their enum members.
        /// </summary>
        public const int STRUCTURAL_MATERIAL_PARAM = (int)BuiltInParameter.STRUCTURAL_MATERIAL_PARAM;

        // 解析部材端部の解放条件
        public const int STRUCTURAL_AN_STICK_START_RELEASE = (int)BuiltInParameter.STRUCTURAL_START_RELEASE_TYPE;
        /// <summary>
        /// These two also differ in name: the constants say AN_STICK and RELEASE, while their
        /// values come from STRUCTURAL_START_RELEASE_TYPE and STRUCTURAL_END_RELEASE_TYPE.
        /// </summary>
        public const int STRUCTURAL_AN_STICK_END_RELEASE = (int)BuiltInParameter.STRUCTURAL_END_RELEASE_TYPE;
    }
}
