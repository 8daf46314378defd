using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using RvGeom;
using RvCommon;
using CalStbCLI;

namespace RvSteel
{
    /// <summary>
    /// 鉄骨桁ファミリ編集クラス
    /// </summary>
    public class RvSteelEditGirderFamily : RvCommon.RvEditFamily
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public RvSteelEditGirderFamily(Document dbDoc, RvLogOut rvLogOut)
            : base(dbDoc, rvLogOut)
        {
        }
    }
}
