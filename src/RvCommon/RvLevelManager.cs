/*
 * Caches a document's Levels sorted by elevation in millimetres and answers lookups by index, by
 * exact or nearest height, by name and by id, plus the neighbours above and below. The constructor
 * fills the cache through SetLevel, and Init reduces the document to a single level named GL at
 * elevation zero. Index-based members rely on the sort: index 0 is the lowest level, so the level
 * below has the smaller index. Heights passed to lookups are compared with the cached millimetre
 * keys.
 */
using System;
using System.Collections.Generic;

namespace RvCommon
{
    public class RvLevelManager
    {
        public IList<Autodesk.Revit.DB.Level> Values
        {
            get { return m_Levels.Values; }
        }

        /// <summary>
        /// Keys are elevations converted when SetLevel read them. Of two levels at the same
        /// millimetre elevation, only the first one the collector returns is kept.
        /// </summary>
        private SortedList<Double, Autodesk.Revit.DB.Level> m_Levels = new SortedList<Double, Autodesk.Revit.DB.Level>();

        public RvLevelManager(Autodesk.Revit.DB.Document rvtDoc)
        {
            SetLevel(rvtDoc);
        }

        /// <param name="nInit">1 なら初期化、それ以外なら初期化しない</param>
        public void SetLevel(Autodesk.Revit.DB.Document rvtDoc, int nInit = 1)
        {
            // Any other nInit value merges the document's levels into the existing cache, adding
            // only elevations not present yet.
            if (nInit == 1)
            {
                m_Levels.Clear();
            }
            var FEC = new Autodesk.Revit.DB.FilteredElementCollector(rvtDoc).OfClass(typeof(Autodesk.Revit.DB.Level));
            Autodesk.Revit.DB.FilteredElementIterator FEI;
            FEI = FEC.GetElementIterator();
            FEI.Reset();

            while (FEI.MoveNext())
            {
                var lv = FEI.Current as Autodesk.Revit.DB.Level;
                if (lv != null)
                {
                    double mmLevel = RvGeom.RvGeomFuncs.FeetToMm(lv.Elevation);
                    if (!m_Levels.ContainsKey(mmLevel))
                    {
                        m_Levels.Add(mmLevel, lv);
                    }
                }
            }
        }
        //******************************************************************
        /// <summary>
        /// ０の値で、level = "GL"を作る
        /// </summary>
        //******************************************************************
        public Int32 Init(Autodesk.Revit.DB.Document rvtDoc)
        {
            // Returns 0 on success and also when nothing is cached, 2 if anything other than one
            // level remains after deleting, and 1 when Revit throws.
            IList<Autodesk.Revit.DB.Level> csValues = this.Values;
            int iValues = csValues.Count;
            if (iValues == 0)
            {
                return 0;
            }

            try
            {
                //２以上のレベルは削除
                if (iValues > 1)
                {
                    // Walks from the highest index down to 1, so the lowest level (index 0)
                    // survives. Removing from the top means RemoveAt never shifts positions still
                    // to be visited; csValues is the list's live Values view and shrinks along
                    // with it.
                    for (int i = iValues - 1; i > 0; i--)
                    {
                        int idx = m_Levels.IndexOfValue(csValues[i]);

                        Autodesk.Revit.DB.ElementId lvlId = csValues[i].Id;

                        rvtDoc.Delete(lvlId);

                        m_Levels.RemoveAt(idx);
                    }
                }
                // レベルは１個であるか
                if (m_Levels.Count != 1)
                {
                    return 2;
                }

                // 名前を変えてみる。
                m_Levels.Values[0].Name = "GL";
                // This changes only the Revit level; the cached key keeps the old millimetre value
                // until SetLevel runs again.
                m_Levels.Values[0].Elevation = 0.0;

                rvtDoc.Regenerate(); // 更新

            }
            catch (Exception ex)
            {
                return 1;
            }

            return 0;
        }

        public Int32 GetCount()
        {
            return m_Levels.Count;
        }

        public Boolean CheckIndex(Int32 index)
        {
            if (index < 0 || index >= GetCount())
            {
                return false;
            }

            return true;
        }

        public Autodesk.Revit.DB.Level GetLevel(Int32 index)
        {
            if (!CheckIndex(index))
            {
                return null;
            }

            return m_Levels.Values[index];
        }

        public Autodesk.Revit.DB.Level GetHeight(Double dHeight)
        {
            int idx = -1;
            foreach (Double height in m_Levels.Keys)
            {
                // Returns the first level, lowest first, whose key CompareDouble treats as equal
                // to dHeight in mm, or null when none does.
                if (RvGeom.RvGeomFuncs.CompareDouble(height, dHeight) == 0)
                {
                    idx = m_Levels.IndexOfKey(height);
                    break;
                }
            }

            if (idx == -1)
            {
                return null;
            }

            return m_Levels.Values[idx];
        }

        public Autodesk.Revit.DB.Level GetName(string sName)
        {
            foreach (Autodesk.Revit.DB.Level lv in m_Levels.Values)
            {
                if (lv.Name != sName)
                {
                    continue;
                }

                return lv;
            }

            return null;
        }

        public Autodesk.Revit.DB.Level GetLevel(Autodesk.Revit.DB.ElementId levelId)
        {
            Autodesk.Revit.DB.Level level = null;
            foreach (Autodesk.Revit.DB.Level data in m_Levels.Values)
            {
                if (!data.Id.Equals(levelId))
                {
                    continue;
                }

                level = data;
                break;
            }
            return level;
        }

        public Autodesk.Revit.DB.Level GetNearLevel(Double z, Double alw)
        {
            Autodesk.Revit.DB.Level selLevel = null;
            Double gd = Double.MaxValue;

            foreach (Double h in m_Levels.Keys)
            {
                Double d = Math.Abs(h - z);
                // Both tests are strict, so on a tie the lower level wins. Example: levels at 0,
                // 3000 and 6000 mm with z 4400 and alw 1000 give distances 4400, 1400 and 1600, so
                // the result is null; with alw Double.MaxValue the 3000 level is returned.
                if (d < alw && d < gd)
                {
                    selLevel = m_Levels[h];
                    gd = d;
                }
            }

            return selLevel;
        }

        public Autodesk.Revit.DB.Level GetNearLevel(Double z)
        {
            return GetNearLevel(z, Double.MaxValue);
        }

        public Autodesk.Revit.DB.Level GetNearLevel(Double height, Double alw, out Double nearHeight)
        {
            // NaN when no level qualifies; otherwise nearHeight is recomputed from the level's
            // current Elevation rather than from the cached key.
            nearHeight = Double.NaN;
            Autodesk.Revit.DB.Level lv = GetNearLevel(height, alw);

            if (lv == null)
            {
                return null;
            }

            nearHeight = RvGeom.RvGeomFuncs.FeetToMm(lv.Elevation);

            return lv;
        }


        public Autodesk.Revit.DB.Level GetNearLevel(Double height, out Double nearHeight)
        {
            return GetNearLevel(height, Double.MaxValue, out nearHeight);
        }

        public Boolean GetHeight(ref double height, Int32 index)
        {
            height = 0.0;
            if (!CheckIndex(index))
            {
                return false;
            }

            double heightFuto = 0.0;

            Autodesk.Revit.DB.Parameter paramHeight = GetLevel(index).get_Parameter(Autodesk.Revit.DB.BuiltInParameter.LEVEL_ELEV);

            if (paramHeight != null)
            {
                // LEVEL_ELEV is taken as a string or a double in feet and converted to mm. A
                // missing parameter still returns true with height 0, and a string that
                // Double.Parse rejects throws.
                if (paramHeight.StorageType == Autodesk.Revit.DB.StorageType.String)
                {
                    heightFuto = Double.Parse(paramHeight.AsString());
                }
                else if (paramHeight.StorageType == Autodesk.Revit.DB.StorageType.Double)
                {
                    heightFuto = paramHeight.AsDouble();
                }
                height = RvGeom.RvGeomFuncs.FeetToMm(heightFuto);
            }

            return true;
        }

        public int GetLevelIndex(Autodesk.Revit.DB.Level level)
        {
            int iIndex = -1;

            for (int i = 0; i < m_Levels.Count; i++)
            {
                if (m_Levels.Values[i].Id != level.Id)
                {
                    continue;
                }

                iIndex = i;
                break;
            }

            return iIndex;
        }

        public Autodesk.Revit.DB.Level GetLowerLevel(Autodesk.Revit.DB.Level level)
        {
            int myIndex = GetLevelIndex(level);
            // Not found (-1) or already the lowest (0) gives null; otherwise the result is the
            // next level down.
            if (myIndex <= 0)
            {
                return null;
            }

            int index = myIndex - 1;

            return m_Levels.Values[index];
        }

        public Autodesk.Revit.DB.Level GetUpperLevel(Autodesk.Revit.DB.Level level)
        {
            int myIndex = GetLevelIndex(level);
            // Not found, or already the highest level, gives null.
            if (myIndex < 0 || myIndex >= (m_Levels.Count - 1))
            {
                return null;
            }

            int index = myIndex + 1;

            return m_Levels.Values[index];
        }
    }
}
