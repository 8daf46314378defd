// Written to fill a gap in the first commit: the helpers of RvCommonFuncs for family types and
// transactions that RvSteel's symbol manager calls: finding a family type by family and type name,
// the failure handler a transaction reports its warnings through, and the parameter descriptions
// (ParamInfo, ParamValue) handed to the family editor.
using System.Linq;
using Autodesk.Revit.DB;

namespace RvCommon
{
    public static partial class RvCommonFuncs
    {
        /// <summary>A parameter to add to (or rename in) a family.</summary>
        public class ParamInfo
        {
            public string sName;            // パラメータ名
            public string sType;            // データ型 (Text, Length, Integer, Number, YesNo ...)
            public string sGroup;           // パラメータグループ (PG_IDENTITY_DATA ...)
            public bool bInstance;          // インスタンスパラメータ
            public string sValue;           // 既定値（空文字は設定しない）
            public bool bReporting;         // レポートパラメータ
            public string sGuid;            // 共有パラメータのGUID（null は共有でない）
            public bool bVisible;           // 表示

            public ParamInfo(string name, string type, string group, bool isInstance, string value,
                             bool isReporting, string guid, bool isVisible)
            {
                sName = name; sType = type; sGroup = group; bInstance = isInstance; sValue = value;
                bReporting = isReporting; sGuid = guid; bVisible = isVisible;
            }
        }

        /// <summary>A type parameter's wanted value, as text; lengths in millimetres.</summary>
        public class ParamValue
        {
            public string sValue;           // 値
            public bool bLength;            // 長さ（mm）

            public ParamValue(string value, bool isLength)
            {
                sValue = value; bLength = isLength;
            }
        }

        /// <summary>The type of that name of the family of that name, or null.</summary>
        public static FamilySymbol GetFamilySymbol(Document doc, string famName, string famTypeName)
        {
            return new FilteredElementCollector(doc).OfClass(typeof(FamilySymbol)).Cast<FamilySymbol>()
                .FirstOrDefault(fs => fs.FamilyName == famName && fs.Name == famTypeName);
        }

        /// <summary>
        /// Makes the transaction report its failures through an RvFailureHandler that logs to
        /// <paramref name="logOut"/> with <paramref name="sLogPrefix"/>, and returns the handler.
        /// </summary>
        public static RvFailureHandler CreateFailureHandler(Transaction trans, RvLogOut logOut, string sLogPrefix)
        {
            RvFailureHandler handler = new RvFailureHandler(logOut, sLogPrefix);
            FailureHandlingOptions options = trans.GetFailureHandlingOptions();
            options.SetFailuresPreprocessor(handler);
            trans.SetFailureHandlingOptions(options);
            return handler;
        }

        /// <summary>The log and prefix of the transaction's RvFailureHandler; null when it has none.</summary>
        public static RvLogOut GetFailureHandlerLogInfo(Transaction trans, out string sLogPrefix)
        {
            RvFailureHandler handler = trans.GetFailureHandlingOptions().GetFailuresPreprocessor() as RvFailureHandler;
            sLogPrefix = handler == null ? null : handler.LogOutPrefix;
            return handler == null ? null : handler.LogOutClass;
        }
    }
}
