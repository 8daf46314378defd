/*
 * Holds a Revit FamilySymbol together with its family name, type name and a combined display name,
 * all taken from the symbol at construction; every value can be replaced later through setters,
 * and the names are not recomputed when ElementSymbol changes.
 */
using Autodesk.Revit.DB;

namespace RvCommon
{
    public class RvSymbolInfo
    {
        private string m_familyName = "";
        private string m_typeName = "";
        private string m_symbolName = "";

        private FamilySymbol m_symbol;

        // ======================
        private RvSymbolInfo()
        {
        }

        // ======================
        public RvSymbolInfo(FamilySymbol symbol)
        {
            ElementSymbol = symbol;

            var familyName = "";

            // A symbol without a Family keeps an empty family name, so SymbolName then begins with
            // " : ".
            if (symbol.Family != null)
            {
                familyName = symbol.Family.Name;
            }

            FamilyName = familyName;
            TypeName = symbol.Name;
            // For a family "F1" with type "T1", SymbolName becomes "F1 : T1".
            SymbolName = familyName + " : " + symbol.Name;
        }

        // ======================
        public FamilySymbol ElementSymbol
        {
            get { return m_symbol; }
            set { m_symbol = value; }
        }

        // ======================
        public string FamilyName
        {
            get { return m_familyName; }
            set { m_familyName = value; }
        }

        // ======================
        public string TypeName
        {
            get { return m_typeName; }
            set { m_typeName = value; }
        }

        // ======================
        public string SymbolName
        {
            get { return m_symbolName; }
            set { m_symbolName = value; }
        }
    }
}
