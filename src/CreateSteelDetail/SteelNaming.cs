/*
 * Keeps type-name prefixes read from system parameters and a running sequence number per prefix,
 * and builds names for generated steel parts from them. Init loads each prefix with its counter at
 * 1, and SetNamingMaxCount raises a counter past a number already found in an existing mark.
 * GetTypeName joins prefix and counter, and CountUp advances the counter once a name is used. The
 * DirectShape and brace joint builders instead combine the prefix with dimensions and leave the
 * counters alone. Every lookup goes through GetNaming, so a key whose prefix was not loaded makes
 * each builder return false.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using RvC = RvCommon;
using RvS = RvSteel;

namespace CreateSteelDetail
{
    public class SteelNaming
    {
        /// <summary>
        /// Prefix per key, as filled by Init only for keys whose parameter value is non-empty.
        /// </summary>
        private Dictionary<SteelSystemCommon.ParamKey, string> m_dicNaming = new Dictionary<SteelSystemCommon.ParamKey, string>();
        /// <summary>
        /// Next sequence number per key, seeded with 1 by Init for the same keys that receive a
        /// prefix.
        /// </summary>
        private Dictionary<SteelSystemCommon.ParamKey, int> m_dicNamingNum = new Dictionary<SteelSystemCommon.ParamKey, int>();
        public Dictionary<SteelSystemCommon.ParamKey, string> DicNaming
        {
            get
            {
                return m_dicNaming;
            }

            set
            {
                m_dicNaming = value;
            }
        }

        public Dictionary<SteelSystemCommon.ParamKey, int> DicNamingNum
        {
            get
            {
                return m_dicNamingNum;
            }

            set
            {
                m_dicNamingNum = value;
            }
        }

        public SteelNaming()
        {
        }
        /// <summary>
        /// Fixed key set that Init loads and SetNamingMaxCount scans, so a key not listed here
        /// never gets a prefix from Init.
        /// </summary>
        public List<SteelSystemCommon.ParamKey> GetNamingKeyList()
        {
            return new List<SteelSystemCommon.ParamKey>()
            {
                SteelSystemCommon.ParamKey.NAMING_ABOLT,
                SteelSystemCommon.ParamKey.NAMING_BPL,
                SteelSystemCommon.ParamKey.NAMING_DIA,
                SteelSystemCommon.ParamKey.NAMING_PZ_BOX,
                SteelSystemCommon.ParamKey.NAMING_PZ_H,
                SteelSystemCommon.ParamKey.NAMING_PZ_PIPE,
                SteelSystemCommon.ParamKey.NAMING_PZ_PL,
                SteelSystemCommon.ParamKey.NAMING_BEAM_GPL,
                SteelSystemCommon.ParamKey.NAMING_POST_GPL,
                SteelSystemCommon.ParamKey.NAMING_BRACE_GPL_V,
                SteelSystemCommon.ParamKey.NAMING_BRACE_GPL_H,
                SteelSystemCommon.ParamKey.NAMING_RIB,
                SteelSystemCommon.ParamKey.NAMING_SPL,
                SteelSystemCommon.ParamKey.NAMING_BT,
                SteelSystemCommon.ParamKey.NAMING_CT,
                SteelSystemCommon.ParamKey.NAMING_HAGOITA,
                SteelSystemCommon.ParamKey.NAMING_BOLT,
                SteelSystemCommon.ParamKey.NAMING_HTB,
                SteelSystemCommon.ParamKey.NAMING_PLT,
                SteelSystemCommon.ParamKey.NAMING_JNT_CROSSSEC
            };
        }
        /// <summary>
        /// 初期化
        /// </summary>
        public void Init()
        {
            List<SteelSystemCommon.ParamKey> listKey = GetNamingKeyList();
            foreach (SteelSystemCommon.ParamKey key in listKey)
            {
                string sNaming = SteelSystemCommon.Instance.GetParamValue(key);
                if (sNaming != null && sNaming.Length > 0)
                {
                    // Keys already present are left alone, so calling Init again does not reset
                    // counters that have been raised.
                    if (!DicNaming.ContainsKey(key))
                    {
                        DicNaming[key] = sNaming;   // キー,命名辞書を登録する
                        DicNamingNum[key] = 1;      // 記号の番号　初期値(１)
                    }
                }
            }
        }
        /// <summary>
        /// 記号の番号　最大値を設定する
        /// </summary>
        public void SetNamingMaxCount(string sMark)
        {
            List<SteelSystemCommon.ParamKey> listKey = GetNamingKeyList();
            foreach (SteelSystemCommon.ParamKey key in listKey)
            {
                string sNaming = string.Empty;
                if (GetNaming(key, ref sNaming))
                {
                    // For example, prefix BPL and mark BPL12 leave 12, and a counter of 5 then
                    // becomes 13. A mark of BPL3 with that counter stops the method. An empty
                    // remainder parses to 0 and is ignored, and a remainder with any non-digit is
                    // skipped.
                    if (sMark.Contains(sNaming))
                    {
                        string sNum = sMark.Replace(sNaming, "");
                        if (!Regex.IsMatch(sNum, @"[^0-9]"))
                        {
                            int.TryParse(sNum, out int nNum);
                            if (nNum > 0)
                            {
                                if (DicNamingNum.TryGetValue(key, out int nCurMax))
                                {
                                    // This return leaves the whole method, so keys later in the
                                    // list are not examined for this mark.
                                    if (nNum < nCurMax) return; // 既に記号番号が存在するので何もしない
                                }
                                DicNamingNum[key] = nNum + 1;
                            }
                        }
                    }
                }
            }
        }

        public bool GetNaming(SteelSystemCommon.ParamKey namingKey, ref string sNaming)
        {
            sNaming = string.Empty;
            // TryGetValue leaves sNaming null when the key is absent, and the method returns
            // false.
            if (!DicNaming.TryGetValue(namingKey, out sNaming)) return false;
            return true;
        }
        public bool GetTypeName(SteelSystemCommon.ParamKey namingKey, ref string sTypeName)
        {
            sTypeName = string.Empty;
            string sNaming = string.Empty;
            if (!GetNaming(namingKey, ref sNaming)) return false;

            if (!DicNamingNum.TryGetValue(namingKey, out int nCount)) return false;

            // Prefix BPL with counter 3 gives BPL3. The counter is not advanced here, so CountUp
            // has to follow once the name is taken.
            sTypeName = string.Format("{0}{1}", sNaming, nCount);
            return true;
        }
        public bool CountUp(SteelSystemCommon.ParamKey namingKey)
        {
            // Returns false without creating a counter when Init never seeded the key.
            if (!DicNamingNum.TryGetValue(namingKey, out int nCount)) return false;
            nCount++;
            DicNamingNum[namingKey] = nCount;
            return true;
        }
        /// <summary>
        /// Lists one "prefix : number" line per counter for reporting and returns the heading
        /// through sTitle.
        /// </summary>
        public List<string> GetNamingNumStr(ref string sTitle)
        {
            sTitle = "◆◆◆ 命名接頭辞 : 追番";
            List<string> listStr = new List<string>();
            foreach (var num in DicNamingNum)
            {
                string sNaming = string.Empty;
                GetNaming(num.Key, ref sNaming);
                string sStr = sNaming + " : " + num.Value.ToString();
                listStr.Add(sStr);
            }
            return listStr;
        }
        public bool GetNamingDirectShapeTypeBOLT(ref string sTypeName, int nKind, int nKei, double dLeng, string sKikaku)
        {
            sTypeName = string.Empty;

            SteelSystemCommon.ParamKey key = SteelSystemCommon.ParamKey.NAMING_BOLT;
            // nKind 1 selects the bolt prefix and any other value selects the HTB prefix. For
            // example, prefix P with diameter 16 and length 45 gives P16x45, and a non-empty
            // sKikaku K appends " (K)".
            if (nKind == 1) key = SteelSystemCommon.ParamKey.NAMING_BOLT;
            else key = SteelSystemCommon.ParamKey.NAMING_HTB;

            string sNaming = string.Empty;
            if (!GetNaming(key, ref sNaming)) return false;

            sTypeName = string.Format("{0}{1}x{2}", sNaming, nKei, dLeng);
            if (sKikaku.Length > 0)
            {
                sTypeName += string.Format(" ({0})", sKikaku);
            }
            return true;
        }

        public bool GetNamingDirectShapeTypeHagoita(ref string sTypeName, double dThick, double dWidth, double dLength, string sKikaku)
        {
            sTypeName = string.Empty;

            SteelSystemCommon.ParamKey key = SteelSystemCommon.ParamKey.NAMING_HAGOITA;

            string sNaming = string.Empty;
            if (!GetNaming(key, ref sNaming)) return false;

            // Thickness, width and length use default number formatting, so prefix P gives names
            // like P9x60x120.
            sTypeName = string.Format("{0}{1}x{2}x{3}", sNaming, dThick, dWidth, dLength);
            if (sKikaku.Length > 0)
            {
                sTypeName += string.Format(" ({0})", sKikaku);
            }
            return true;
        }

        public bool GetNamingDirectShapeTypeCT(ref string sTypeName, double dA, double dB, double dT1, double dT2, double dR1, double dLeng, string sKikaku)
        {
            sTypeName = string.Empty;

            string sNaming = string.Empty;
            SteelSystemCommon.ParamKey key = SteelSystemCommon.ParamKey.NAMING_CT;
            if (!GetNaming(key, ref sNaming))
                return false;

            // The five section values use 0.#, keeping at most one decimal (12.34 gives 12.3, 12.0
            // gives 12), while the length after L= keeps default formatting.
            sTypeName = string.Format("{0}{1}x{2}x{3}x{4}x{5} L={6}", sNaming, dA.ToString("0.#"), dB.ToString("0.#"), dT1.ToString("0.#"), dT2.ToString("0.#"), dR1.ToString("0.#"), dLeng);
            if (sKikaku.Length > 0)
            {
                sTypeName += string.Format(" ({0})", sKikaku);
            }
            return true;
        }
        public bool GetNamingDirectShapeTypeBT(ref string sTypeName, double dCovWidth, double dCovHeight, double dCovThick, double dEdgeWidth, double dEdgeHeight, double dEdgeThick, string sKikaku)
        {
            sTypeName = string.Empty;

            string sNaming = string.Empty;
            SteelSystemCommon.ParamKey key = SteelSystemCommon.ParamKey.NAMING_BT;
            if (!GetNaming(key, ref sNaming))
                return false;

            // Cover values and edge width and height use 0.#, while edge thickness uses default
            // formatting.
            sTypeName = string.Format("{0}蓋:{1}x{2}x{3} 刃:{4}x{5}x{6}", sNaming
                                                , dCovWidth.ToString("0.#"), dCovHeight.ToString("0.#"), dCovThick.ToString("0.#")
                                                , dEdgeWidth.ToString("0.#"), dEdgeHeight.ToString("0.#"), dEdgeThick);
            if (sKikaku.Length > 0)
            {
                sTypeName += string.Format(" ({0})", sKikaku);
            }
            return true;

        }

        public bool GetNamingDirectShapeTypePLT(ref string sTypeName, int nCoverMode, double dCovThick, double dCovHeight, double dCovWidth, double dEdgeThick, string sKikaku)
        {
            sTypeName = string.Empty;

            string sNaming = string.Empty;
            SteelSystemCommon.ParamKey key = SteelSystemCommon.ParamKey.NAMING_PLT;
            if (!GetNaming(key, ref sNaming))
                return false;
            // nCoverMode = 0 径違い曲面
            //            = 1 半球状
            if (nCoverMode == 0)
            {
                sTypeName = string.Format("{0}蓋:{1}x{2}x{3} 刃:{4}x型切", sNaming
                    , dCovThick.ToString("0.#"), dCovWidth.ToString("0.#"), dCovHeight.ToString("0.#"), dEdgeThick.ToString("0.#"));
            }
            else
            {
                sTypeName = string.Format("{0}半球:{1}x{2} 刃:{3}x型切", sNaming
                    , dCovThick.ToString("0.#"), dCovWidth.ToString("0.#"), dEdgeThick.ToString("0.#"));

            }
            if (sKikaku.Length > 0)
            {
                sTypeName += string.Format(" ({0})", sKikaku);
            }
            return true;
        }

        public bool GetNamingBraceJointCrossSection(ref string sTypeHagoName, ref string sTypeHagoSplE, ref string sTypeHagoSplW, ref string sTypeGusName
                                            , string sBraceJntName, int nStbJntId)
        {
            sTypeHagoName = string.Empty;
            sTypeHagoSplE = string.Empty;
            sTypeHagoSplW = string.Empty;
            sTypeGusName = string.Empty;

            string sTypeName = string.Empty;
            SteelSystemCommon.ParamKey key = SteelSystemCommon.ParamKey.NAMING_JNT_CROSSSEC;
            if (!GetNaming(key, ref sTypeName))
                return false;

            // Prefix J, joint name A1 and id 7 give JA1, JA1_SPL1, JA1_SPL2 and JA1_7. When the
            // prefix is missing, all four outputs stay empty.
            sTypeHagoName = string.Format("{0}{1}", sTypeName, sBraceJntName);
            sTypeHagoSplE = string.Format("{0}_SPL1", sTypeHagoName);
            sTypeHagoSplW = string.Format("{0}_SPL2", sTypeHagoName);

            sTypeGusName = string.Format("{0}_{1}", sTypeHagoName, nStbJntId);
            return true;
        }

    }

}
