/*
 * Keeps one lazily created manager that holds the ready-made column base catalogs read from
 * ReadyMadeBase.xml beside the executing assembly. The first access to Instance runs Load, which
 * reads the HiBase and BasePack nodes into separate RvSteelReadyMadeHiBase objects and keeps only
 * those whose LoadXml returns 0. SearchSktonName picks a catalog by the detailing program's
 * product name. The HiBase helpers map a ParamKey name to the catalog's family parameter name,
 * then build values or fetch that parameter from an instance. The catalogs are read once per
 * process.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using Autodesk.Revit.DB;
using RvSteel;

namespace RvCommon
{
    /// <summary>
    /// 既製品(柱脚ベース)管理クラス(シングルトン)
    /// 既製品カタログ(DLLと同じフォルダの ReadyMadeBase.xml)の HiBase / BasePack ノードを読み込む。
    /// カタログがない場合は既製品なしとして扱う。
    /// </summary>
    public class RvSteelReadyMadeManager
    {
        /// <summary>既製品カタログファイル名</summary>
        public static readonly string CatalogFileName = "ReadyMadeBase.xml";

        /// <summary>
        /// Stays null until the first access to Instance.
        /// </summary>
        private static RvSteelReadyMadeManager m_instance = null;

        /// <summary>インスタンス(初回にカタログを読み込む)</summary>
        public static RvSteelReadyMadeManager Instance
        {
            get
            {
                if (m_instance == null)
                {
                    m_instance = new RvSteelReadyMadeManager();
                    // Load runs only here, so later accesses reuse the catalogs read the first
                    // time.
                    m_instance.Load(RvCommonFuncs.GetPath(Assembly.GetExecutingAssembly().Location));
                }
                return m_instance;
            }
        }

        /// <summary>カタログ名(HiBase, BasePack) → 既製品</summary>
        private readonly Dictionary<string, RvSteelReadyMadeHiBase> m_readyMades = new Dictionary<string, RvSteelReadyMadeHiBase>();

        private RvSteelReadyMadeManager()
        {
        }

        /// <summary>
        /// カタログを読み込む
        /// </summary>
        /// <param name="sFolder">フォルダ(末尾に区切り文字あり)</param>
        private void Load(string sFolder)
        {
            m_readyMades.Clear();
            // Without the file, the dictionary stays empty: searches return null and the HiBase
            // helpers give an empty dictionary or null.
            if (!File.Exists(sFolder + CatalogFileName))
            {
                return;
            }
            foreach (RvSteelReadyMadeHiBase.ParamKey key in new[] { RvSteelReadyMadeHiBase.ParamKey.HiBase, RvSteelReadyMadeHiBase.ParamKey.BasePack })
            {
                RvSteelReadyMadeHiBase readyMade = new RvSteelReadyMadeHiBase();
                // The enum name doubles as the XML node name, so a missing or failing node leaves
                // only that catalog out.
                if (readyMade.LoadXml(sFolder, CatalogFileName, key.ToString()) == 0)
                {
                    m_readyMades[key.ToString()] = readyMade;
                }
            }
        }

        /// <summary>
        /// 詳細プログラムの製品名から既製品を検索する
        /// </summary>
        /// <param name="sktonCode">[out]見つかったカタログ名(HiBase, BasePack)</param>
        /// <param name="sSktonName">詳細プログラムの製品名</param>
        /// <returns>既製品(見つからない場合null)</returns>
        public RvSteelReadyMade SearchSktonName(out string sktonCode, string sSktonName)
        {
            sktonCode = string.Empty;
            // Returns the first catalog whose ContainsMatchingSktonName accepts the name; on no
            // match sktonCode stays empty.
            foreach (KeyValuePair<string, RvSteelReadyMadeHiBase> pair in m_readyMades)
            {
                if (pair.Value.ContainsMatchingSktonName(sSktonName))
                {
                    sktonCode = pair.Key;
                    return pair.Value;
                }
            }
            return null;
        }

        /// <summary>
        /// Hiベースのパラメータ名のキー → パラメータ名を取得する
        /// </summary>
        private bool GetHiBaseParamName(out string sParamName, string sKey)
        {
            sParamName = string.Empty;
            RvSteelReadyMadeHiBase readyMade;
            // Only the HiBase catalog is consulted; this is false when that catalog was not loaded
            // or does not define the key.
            return m_readyMades.TryGetValue(RvSteelReadyMadeHiBase.ParamKey.HiBase.ToString(), out readyMade)
                && readyMade.GetParameter(ref sParamName, sKey);
        }

        /// <summary>
        /// Hiベースに設定するパラメータ値を取得する(パラメータ名 → 値、長さはmm)
        /// </summary>
        /// <param name="inst">柱のファミリインスタンス</param>
        /// <param name="dAnchorLeng">アンカー長さ(mm)</param>
        /// <param name="dOffset">柱脚の基準レベルからのずれ(mm、アンカー長さに加える)</param>
        /// <returns>パラメータ名 → 値(カタログにアンカー長さの定義がない場合は空)</returns>
        public Dictionary<string, string> GetHiBaseParamValue(FamilyInstance inst, double dAnchorLeng, double dOffset)
        {
            Dictionary<string, string> values = new Dictionary<string, string>();
            string sParamName;
            if (inst != null && GetHiBaseParamName(out sParamName, RvSteelReadyMadeHiBase.ParamKey.ANCHOR_LENG.ToString()))
            {
                // Example: anchor 600 and offset 25 give "625"; the invariant culture keeps "." as
                // the decimal mark.
                values[sParamName] = (dAnchorLeng + dOffset).ToString(CultureInfo.InvariantCulture);
            }
            return values;
        }

        /// <summary>
        /// Hiベースのパラメータを取得する(インスタンスになければタイプから)
        /// </summary>
        /// <param name="inst">Hiベースのファミリインスタンス</param>
        /// <param name="sKey">キー(RvSteelReadyMadeHiBase.ParamKey の名前)</param>
        /// <returns>パラメータ(見つからない場合null)</returns>
        public Parameter GetHiBaseParameter(FamilyInstance inst, string sKey)
        {
            string sParamName;
            // A null instance or unknown key returns null without reading the family.
            if (inst == null || !GetHiBaseParamName(out sParamName, sKey))
            {
                return null;
            }
            return RvCommonFuncs.GetFamilyParameter(inst, sParamName, true);
        }
    }
}
