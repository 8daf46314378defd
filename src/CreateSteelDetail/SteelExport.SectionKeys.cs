/*
 * Groups steel members into sections by floor and kind, and chains columns that touch end to end.
 * Column, girder and brace keys act as dictionary keys: Equals compares their fields one by one,
 * and GetHashCode returns a stored m_HashCode. Girder and brace keys work that hash out once in
 * their constructors, from the same fields their Equals compares. The girder and brace managers
 * build a key from floor and kind, store it with the member's family instance and symbol through
 * SetBase, and read it back through GetSecInfoBase. ColumnConnected takes columns out of a shared
 * dictionary and builds one ordered stack from them.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.ApplicationServices;
using System.Linq;
using MessageBox = System.Windows.Forms.MessageBox;

namespace CreateSteelDetail
{
    partial class SteelExport : SteelCommandBase, IDisposable
    {
        partial class SecColmKey : SecItemKey
        {
            /// <summary>
            /// Two column keys are equal only if floor, column kind, structure, base type and both
            /// base flags match. Their base products must also match: if both are set, product code
            /// and company must be equal, and if only one is null the keys differ.
            /// </summary>
            public override bool Equals(object obj)
            {
                if (obj == null) return false;
                if (obj is SecColmKey == false) return false;
                SecColmKey o = obj as SecColmKey;

                if (m_floor != o.m_floor) return false;
                if (m_kindColumn != o.m_kindColumn) return false;
                if (m_structure != o.m_structure) return false;
                if (m_baseType != o.m_baseType) return false;
                if (IsColmBase != o.IsColmBase) return false;
                if (IsColmBaseTop != o.IsColmBaseTop) return false;

                if (m_baseProduct != null && o.m_baseProduct != null)
                {
                    if (m_baseProduct.product_code != o.m_baseProduct.product_code) return false;
                    if (m_baseProduct.product_company != o.m_baseProduct.product_company) return false;
                }
                else if (m_baseProduct == null && o.m_baseProduct == null)
                {
                    // 何もしない
                }
                else
                {
                    return false;
                }
                
                return true;
            }

            /// <summary>
            /// Returns the stored m_HashCode rather than working it out again from the fields that
            /// Equals compares.
            /// </summary>
            public override int GetHashCode()
            {
                return m_HashCode;
            }
        }

        class SecGirderMgr : SecItemMgr<SecGirderKey>
        {
            /// <summary>
            /// The key holds only floor, kind and the cantilever flag, so girders that share these
            /// values all map to the same key.
            /// </summary>
            public void Set(SteelGirder girder, string fugo, string floor, KIND_BEAM_CLI kind, int nIsCanti)
            {
                SecGirderKey key = new SecGirderKey(floor, kind, nIsCanti);
                SetBase(girder.FamilyInstance, key, fugo);
            }

            /// <summary>
            /// The outs are set to null, 0 and -1 first, so a caller still gets defined values when
            /// the lookup fails.
            /// </summary>
            public int GetSecInfo(SteelGirder girder, out String fugo, out String floor, out KIND_BEAM_CLI kind, out int nIsCanti)
            {
                int m_nResult = -1;
                fugo = null;
                floor = null;
                kind = 0;
                nIsCanti = -1;

                SecGirderKey outKey;
                // A negative result returns at once, before outKey is read. The beam export header
                // is passed along with the lookup.
                m_nResult = GetSecInfoBase(girder.FamilyInstance, SteelLogOut.HeaderExportBeam, out outKey, out fugo);
                if (m_nResult < 0) return m_nResult;

                floor = outKey.floor;
                kind = outKey.kind;
                nIsCanti = outKey.nIsCanti;

                return m_nResult;
            }
        }

        class SecGirderKey : SecItemKey
        {
            KIND_BEAM_CLI m_kind;
            int m_nIsCanti;
            public KIND_BEAM_CLI kind { get { return m_kind; } }
            public int nIsCanti { get { return m_nIsCanti; } }

            public SecGirderKey(string inFloor, KIND_BEAM_CLI inKind, int nInIsCanti)
            {
                m_floor = inFloor;
                m_kind = inKind;
                m_nIsCanti = nInIsCanti;
                // The hash is an XOR of the same three fields that Equals compares, and a null
                // floor adds 0. Equal keys therefore always hash alike, while unequal keys may
                // still collide, which Equals then settles.
                m_HashCode = (m_floor == null ? 0 : m_floor.GetHashCode())
                    ^ m_kind.GetHashCode()
                    ^ m_nIsCanti.GetHashCode();
            }

            public override bool Equals(object obj)
            {
                if (obj == null) return false;
                if (obj is SecGirderKey == false) return false;
                SecGirderKey o = obj as SecGirderKey;

                // C# string != compares by value, so two keys with null floors count as equal
                // here.
                if (m_floor != o.m_floor) return false;
                if (m_kind != o.m_kind) return false;
                if (m_nIsCanti != o.m_nIsCanti) return false;

                return true;
            }

            public override int GetHashCode()
            {
                return m_HashCode;
            }
        }

        class SecBraceMgr : SecItemMgr<SecBraceKey>
        {
            /// <summary>
            /// Brace keys carry floor and kind only, with no cantilever flag.
            /// </summary>
            public void Set(SteelBrace brace, string fugo, string floor, KIND_BRACE_CLI kind)
            {
                SecBraceKey key = new SecBraceKey(floor, kind);
                SetBase(brace.FamilyInstance, key, fugo);
            }

            public int GetSecInfo(SteelBrace brace, out String fugo, out String floor, out KIND_BRACE_CLI kind)
            {
                int m_nResult = -1;
                fugo = null;
                floor = null;
                kind = 0;

                SecBraceKey outKey;

                // Same flow as the girder version: on a negative result the outs keep their
                // defaults (null and 0).
                m_nResult  = GetSecInfoBase(brace.FamilyInstance, SteelLogOut.HeaderExportBrace, out outKey, out fugo);
                if (m_nResult < 0) return m_nResult;

                floor = outKey.floor;
                kind = outKey.kind;

                return m_nResult;
            }
        }

        class SecBraceKey : SecItemKey
        {
            KIND_BRACE_CLI m_kind;
            public KIND_BRACE_CLI kind { get { return m_kind; } }

            public SecBraceKey(string inFloor, KIND_BRACE_CLI inKind)
            {
                m_floor = inFloor;
                m_kind = inKind;
                // A null floor adds 0 to the hash; the rest comes from the kind's hash.
                m_HashCode = (m_floor == null ? 0 : m_floor.GetHashCode())
                    ^ m_kind.GetHashCode();
            }

            public override bool Equals(object obj)
            {
                if (obj == null) return false;
                if (obj is SecBraceKey == false) return false;
                SecBraceKey o = obj as SecBraceKey;

                if (m_floor != o.m_floor) return false;
                if (m_kind != o.m_kind) return false;

                return true;
            }

            public override int GetHashCode()
            {
                return m_HashCode;
            }
        }

        //==================================================================
        // 柱の接合情報
        //==================================================================
        class ColumnConnected
        {
            /// <summary>
            /// Ordered chain of connected columns, filled by the public ConnectColumn. It stays
            /// null until that method runs, so GetMain and IsSetback need it to have been called
            /// first.
            /// </summary>
            public List<ColumnInfo> m_columns;

            /// <summary>
            /// Caches the result of GetMain.
            /// </summary>
            ColumnInfo main;
            
            public bool m_bXYMutch;

            public XYCrossNode m_xyNode;

            // ------------------------------------------------------------------
            // コンストラクタ
            // ------------------------------------------------------------------
            public ColumnConnected()
            {
                main = null;
                m_bXYMutch = false;
                m_xyNode = null;
            }

            // ------------------------------------------------------------------
            // 接合した柱を調べる
            // ------------------------------------------------------------------
            public void ConnectColumn(ref Dictionary<ElementId, ColumnInfo> preConnectedColumns)
            {
                // First() throws on an empty dictionary, so the caller must pass at least one
                // column. Each column taken is removed from the dictionary in place, so calling
                // this again on the rest splits all columns into separate chains.
                List<ColumnInfo> connectedColumns = new List<ColumnInfo>();

                // 接合対象列から柱を1本取り出して接合リストにセットする
                KeyValuePair<ElementId, ColumnInfo> pair1 = preConnectedColumns.First();
                preConnectedColumns.Remove(pair1.Key);
                connectedColumns.Add(pair1.Value);

                // それを基準に前後を前後を確認。
                ConnectColumn(pair1, 0, ref connectedColumns, ref preConnectedColumns);
                ConnectColumn(pair1, 1, ref connectedColumns, ref preConnectedColumns);
                m_columns = connectedColumns;
                // Links every column back to this chain.
                foreach (ColumnInfo col in m_columns)
                {
                    col.m_connected = this;
                }

                return;
            }
            // ------------------------------------------------------------------
            // 接合した柱を調べる
            //  引数
            //   pair1 ： チェック対象柱
            //   nSE1  ： チェック対象柱の始点（0）か終点（1）か
            //   connectedColumns  : 発見した柱の総集合
            //   preConnectedColumns ： 接合調べ対象の柱集合
            // ------------------------------------------------------------------
            void ConnectColumn(KeyValuePair<ElementId, ColumnInfo> pair1, int nSE1,
                ref List<ColumnInfo> connectedColumns, ref Dictionary<ElementId, ColumnInfo> preConnectedColumns)
            {
                // pair1指定の始点/終点と接合している柱を調べる。
                foreach (KeyValuePair<ElementId, ColumnInfo> pair2 in preConnectedColumns)
                {
                    if( pair1.Key == pair2.Key) 
                    {
                        continue;
                    }

                    // The chosen end of the current column is compared with the other end of the
                    // candidate. For example, with nSE1 = 0 the current start point must meet the
                    // candidate's end point.
                    int nSE2 = 1 - nSE1;

                    // Points are compared within the AlwAnalysis tolerance, not for exact
                    // equality.
                    if ( RvGeom.RvGeomFuncs.IsEqualXYZ(pair1.Value.m_SE[nSE1].m_XYZMM, pair2.Value.m_SE[nSE2].m_XYZMM, RvGeom.RvGeomFuncs.AlwAnalysis) )
                    {
                        // The dictionary is changed while it is being enumerated, so the loop must
                        // break right after this. Only the first matching column at each end is
                        // followed.
                        preConnectedColumns.Remove(pair2.Key);
                        if (nSE1 == 0)
                        {
                            connectedColumns.Add(pair2.Value);
                        }
                        else if (nSE1 == 1)
                        {
                            connectedColumns.Insert(0, pair2.Value);
                        }
                        // Recursion keeps going in the same direction from the column just found,
                        // and stops when no remaining column touches it.
                        ConnectColumn(pair2, nSE1, ref connectedColumns, ref preConnectedColumns);
                        break;
                    }
                }

                return;
            }

            // ------------------------------------------------------------------
            // 接合した柱列の代表柱をゲット（セットバックでない柱を優先）
            // ------------------------------------------------------------------
            public ColumnInfo GetMain()
            {
                // Once found, the main column is kept and never searched for again.
                if ( main != null)
                {
                    return main;
                }

                // Picks the first column in chain order that is not set back. If all are set back,
                // it falls back to m_columns[0].
                foreach (ColumnInfo col in m_columns)
                {
                    if (col.m_bSetback == false)
                    {
                        main = col;
                        return main;
                    }
                }

                main = m_columns[0];
                return (main);
            }

            public bool IsSetback()
            {
                // Returns true if any column in the chain is set back.
                foreach(ColumnInfo col in m_columns)
                {
                    if ( col.m_bSetback )
                    {
                        return true;
                    }
                }
                return false;
            }
        }


        /// <summary>
        /// Cancel is -1 and Success is 0. The codes without values count up from 1 (LogOpen = 1
        /// through SaveStb = 8), and Exception is fixed at 999.
        /// </summary>
        public enum ErrorCode
        {
            Cancel = -1,
            Success = 0,
            LogOpen,
            OutputCommon,
            ExportTarget,
            ProcessGrid,
            ProcessItem,
            OutputAxes,
            OutputStories,
            SaveStb,

            Exception = 999
        };
    }


}
