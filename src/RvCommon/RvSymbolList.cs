/*
 * Keeps RvSymbolInfo entries in insertion order and finds FamilySymbol objects by family name,
 * optionally narrowed by type name, through linear scans. Duplicates are accepted, and SymbolMaps
 * hands out the live list rather than a copy.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace RvCommon
{
    public class RvSymbolList
    {
        // SymbolInfo list of creatimg family
        private readonly List<RvSymbolInfo> m_SymbolMaps = new List<RvSymbolInfo>();

        // =======================
        public List<RvSymbolInfo> SymbolMaps
        {
            get { return m_SymbolMaps; }
        }

        // =======================
        public int GetSize()
        {
            return m_SymbolMaps.Count;
        }

        // =======================
        public void Add(RvSymbolInfo familySymbol)
        {
            m_SymbolMaps.Add(familySymbol);
        }

        // =======================
        public void Clear()
        {
            m_SymbolMaps.Clear();
        }

        // =======================
        public FamilySymbol Search(string familyName, string typeName)
        {
            FamilySymbol FamSym = null;

            // Names compare with ordinal, case-sensitive string equality; the first match in
            // insertion order wins, and null is returned when nothing matches.
            foreach (var si in m_SymbolMaps)
            {
                if (si.FamilyName != familyName)
                {
                    continue;
                }

                if (si.TypeName != typeName)
                {
                    continue;
                }

                FamSym = si.ElementSymbol;

                break;
            }

            return FamSym;
        }

        // =======================
        public List<FamilySymbol> Search(string familyName)
        {
            // Collects every symbol of the family in insertion order, duplicates included; the
            // result is an empty list, never null, when nothing matches.
            List<FamilySymbol> famSymbols = new List<FamilySymbol>();

            foreach (var si in m_SymbolMaps)
            {
                if (si.FamilyName != familyName)
                {
                    continue;
                }

                famSymbols.Add(si.ElementSymbol);
            }

            return famSymbols;
        }

        // =======================
        public bool ContainsFamily(string familyName)
        {
            // Stops at the first entry whose family name matches.
            foreach (var si in m_SymbolMaps)
            {
                if (si.FamilyName != familyName)
                {
                    continue;
                }

                return true;
            }

            return false;
        }
    }
}
