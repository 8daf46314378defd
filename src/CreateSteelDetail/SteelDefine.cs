using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Autodesk.Revit.DB;

/// <summary>
/// ファミリのマッピング定義(アセンブリフォルダのマッピングXML)
/// </summary>
/// <remarks>
/// XMLの形式:
/// &lt;SteelDefine&gt;
///   &lt;Family Kind="ColumnH" ModelType="Column" Name="ファミリ名"&gt;
///     &lt;Param Key="A" Name="パラメータ名"/&gt; ...
///   &lt;/Family&gt; ...
/// &lt;/SteelDefine&gt;
/// </remarks>
public class SteelDefine
{
    /// <summary>
    /// 鉄骨種別
    /// </summary>
    public enum FamilyKind
    {
        FamilyKind_Unknown = -1,    //!< 不明
        ColumnH,                    //!< 柱 H形鋼
        ColumnBox,                  //!< 柱 角形鋼管
        BeamH,                      //!< 梁 H形鋼
    }

    /// <summary>
    /// 部材の種類
    /// </summary>
    public enum ModelType
    {
        None,       //!< なし
        Column,     //!< 柱
        Girder,     //!< 大梁
        Beam,       //!< 小梁
    }

    /// <summary>
    /// マッピングで参照するパラメータのキー
    /// </summary>
    public enum ParamKey
    {
        A,      //!< せい
        B,      //!< 幅
        T,      //!< 板厚
        T1,     //!< ウェブ厚
        T2,     //!< フランジ厚
    }

    /// <summary>
    /// ファミリの定義(ファミリ名と参照するパラメータ名)
    /// </summary>
    public class FamilyDefine
    {
        private readonly Dictionary<ParamKey, string> m_params = new Dictionary<ParamKey, string>();

        public string Name { get; private set; }                //!< ファミリ名
        public FamilyKind FamilyKind { get; private set; }      //!< 鉄骨種別
        public ModelType ModelType { get; private set; }        //!< 部材の種類

        public FamilyDefine(string sName, FamilyKind kind, ModelType modelType)
        {
            Name = sName;
            FamilyKind = kind;
            ModelType = modelType;
        }

        /// <summary>
        /// 参照するパラメータ名(キー順)
        /// </summary>
        public IEnumerable<string> ParameterNames { get { return m_params.OrderBy(p => p.Key).Select(p => p.Value); } }

        /// <summary>
        /// 参照するパラメータ名を追加する
        /// </summary>
        public void AddParameterName(ParamKey key, string sName)
        {
            m_params[key] = sName;
        }

        /// <summary>
        /// 部材の種類がカテゴリ(構造柱/構造フレーム)に合う場合true
        /// </summary>
        public bool IsCategoryOf(Category category)
        {
            if (category == null)
            {
                return false;
            }
            if (ModelType == ModelType.Column)
            {
                return category.Id.Value == (long)BuiltInCategory.OST_StructuralColumns;
            }
            return category.Id.Value == (long)BuiltInCategory.OST_StructuralFraming;
        }
    }

    /// <summary>
    /// 全ファミリに共通の判定
    /// </summary>
    public class CommonDefine
    {
        private readonly SteelDefine m_owner;

        public CommonDefine(SteelDefine owner)
        {
            m_owner = owner;
        }

        /// <summary>
        /// 鉄骨種別を取得する。ファミリ名がマッピングにあり、定義のパラメータが全てタイプ(またはインスタンス)にある場合にその種別
        /// </summary>
        /// <param name="fi">ファミリインスタンス</param>
        /// <param name="symbol">判定するタイプ(nullの場合はインスタンスのタイプ)</param>
        /// <param name="lstLog">不明の理由を追加するリスト(不要の場合null)</param>
        /// <returns>鉄骨種別(判定できない場合FamilyKind_Unknown)</returns>
        public FamilyKind GetFamilyKind(FamilyInstance fi, FamilySymbol symbol, List<string> lstLog)
        {
            FamilySymbol sym = symbol ?? fi.Symbol;
            FamilyDefine def = m_owner.FindDefine(sym.Family.Name, fi.Category);
            if (def == null)
            {
                lstLog?.Add(string.Format("ファミリ[{0}]はマッピングにありません。", sym.Family.Name));
                return FamilyKind.FamilyKind_Unknown;
            }
            foreach (string sParam in def.ParameterNames)
            {
                if (sym.LookupParameter(sParam) == null && fi.LookupParameter(sParam) == null)
                {
                    lstLog?.Add(string.Format("ファミリ[{0}]にパラメータ[{1}]がありません。", sym.Family.Name, sParam));
                    return FamilyKind.FamilyKind_Unknown;
                }
            }
            return def.FamilyKind;
        }
    }

    private static readonly SteelDefine m_instance = new SteelDefine();

    /// <summary>
    /// 唯一のインスタンス
    /// </summary>
    public static SteelDefine Instance { get { return m_instance; } }

    private readonly List<FamilyDefine> m_defines = new List<FamilyDefine>();

    /// <summary>
    /// 全ファミリに共通の判定
    /// </summary>
    public CommonDefine Common { get; private set; }

    private SteelDefine()
    {
        Common = new CommonDefine(this);
    }

    /// <summary>
    /// マッピングXMLを読み込む
    /// </summary>
    /// <param name="sPath">マッピングXMLのあるフォルダ</param>
    /// <param name="sFileName">マッピングXMLのファイル名</param>
    /// <returns>0:正常 -1:ファイルなし -2:XMLの形式エラー</returns>
    public int LoadXml(string sPath, string sFileName)
    {
        m_defines.Clear();
        string sFile = Path.Combine(sPath, sFileName);
        if (!File.Exists(sFile))
        {
            return -1;
        }
        try
        {
            XDocument xml = XDocument.Load(sFile);
            foreach (XElement fam in xml.Root.Elements("Family"))
            {
                FamilyDefine def = new FamilyDefine((string)fam.Attribute("Name"),
                    (FamilyKind)Enum.Parse(typeof(FamilyKind), (string)fam.Attribute("Kind")),
                    (ModelType)Enum.Parse(typeof(ModelType), (string)fam.Attribute("ModelType")));
                foreach (XElement param in fam.Elements("Param"))
                {
                    def.AddParameterName((ParamKey)Enum.Parse(typeof(ParamKey), (string)param.Attribute("Key")), (string)param.Attribute("Name"));
                }
                m_defines.Add(def);
            }
        }
        catch (Exception)
        {
            m_defines.Clear();
            return -2;
        }
        return 0;
    }

    /// <summary>
    /// ファミリ名とカテゴリに合う定義を探す
    /// </summary>
    private FamilyDefine FindDefine(string sFamilyName, Category category)
    {
        return m_defines.FirstOrDefault(d => d.Name == sFamilyName && d.IsCategoryOf(category));
    }

    /// <summary>
    /// ファミリ名とカテゴリが合う定義を取得する
    /// </summary>
    /// <returns>定義(ない場合null)</returns>
    public FamilyDefine GetFamilyDefine(FamilyInstance fi)
    {
        return FindDefine(fi.Symbol.Family.Name, fi.Category);
    }

    /// <summary>
    /// 先行(柱)の定義をファミリ名で取得する。柱は先行して配置されるため、カテゴリによらず柱の定義から探す
    /// </summary>
    /// <returns>定義(ない場合null)</returns>
    public FamilyDefine GetFamilyPreDefine(FamilyInstance fi)
    {
        string sName = fi.Symbol.Family.Name;
        return m_defines.FirstOrDefault(d => d.Name == sName && d.ModelType == ModelType.Column);
    }
}
