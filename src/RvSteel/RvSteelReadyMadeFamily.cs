/*
 * Holds a family name and family type pair for a ready-made steel family and tests whether another
 * name and type refer to it.
 */
using Autodesk.Revit.DB;
using RvCommon;

namespace RvSteel
{
    /// <summary>
    /// 鉄骨梁メーカー定義の集合体
    /// </summary>
    public class RvSteelReadyMadeFamily
    {
        private string m_sFamilyName;
        private string m_sFamilyType;
        /// <summary>
        /// ファミリ名
        /// </summary>
        public string FamilyName
        {
            get { return m_sFamilyName; }
            set { m_sFamilyName = value; }
        }
        /// <summary>
        /// ファミリタイプ
        /// </summary>
        public string FamilyType
        {
            get { return m_sFamilyType; }
            set { m_sFamilyType = value; }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public RvSteelReadyMadeFamily()
        {
            FamilyName = "";
            FamilyType = "";
        }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="sFamilyName">ファミリ名</param>
        /// <param name="sFamilyType">ファミリタイプ</param>
        public RvSteelReadyMadeFamily(string sFamilyName,string sFamilyType)
        {
            // A null or empty type falls back to the family name; for example, ("HB", "") stores
            // type "HB".
            FamilyName = sFamilyName;

            if (sFamilyType == null || sFamilyType.Length == 0)
                FamilyType = FamilyName;
            else
                FamilyType = sFamilyType;
        }

        /// <summary>
        /// シンボル比較
        /// </summary>
        /// <param name="sFamilyName">ファミリ名</param>
        /// <param name="sFamilyType">ファミリタイプ</param>
        /// <returns></returns>
        public bool CompareFamily(string sFamilyName,string sFamilyType)
        {
            if (FamilyName != sFamilyName)
                return false;

            // Names must match exactly. The type is compared only when this object's type is
            // non-empty, so the default constructor's empty type matches any type.
            if (FamilyType != null && FamilyType.Length > 0 && FamilyType != sFamilyType)
                return false;

            return true;
        }
    }
}
