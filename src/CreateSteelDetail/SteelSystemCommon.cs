using System;
using System.IO;
using System.Xml.Linq;

/// <summary>
/// システム共通設定(アセンブリフォルダの設定XML)の読み書き
/// </summary>
public class SteelSystemCommon
{
    /// <summary>
    /// 設定XMLファイル名
    /// </summary>
    public const string XmlFileName = "SteelSystemCommon.xml";

    /// <summary>
    /// 設定のセクション名
    /// </summary>
    public enum SectionName
    {
        Common,         //!< 共通
        FamilySpec,     //!< ファミリ仕様
        ExportSpec,     //!< 出力仕様
    }

    /// <summary>
    /// 利用するファミリの仕様
    /// </summary>
    public enum UseFamilyTypeMode
    {
        RUG2010 = -2,
        RUG2014 = -1,
        RUG2018 = 0,    //!< 旧ファミリ仕様
        RUG2019 = 1,    //!< BIMS製準拠
        RUG2022 = 2,    //!< RUG2022準拠
    }

    /// <summary>
    /// 設定のキー(セクションと初期値を持つ)
    /// </summary>
    public sealed class ParamKey
    {
        public string Name { get; private set; }             //!< キー名
        public SectionName Section { get; private set; }     //!< セクション
        public string Default { get; private set; }          //!< 初期値

        private ParamKey(string name, SectionName section, string sDefault)
        {
            Name = name;
            Section = section;
            Default = sDefault;
        }

        public override string ToString()
        {
            return Name;
        }

        public static readonly ParamKey UPDATE_POPUP = new ParamKey("UPDATE_POPUP", SectionName.Common, "1");
        public static readonly ParamKey FAMILY_PATH = new ParamKey("FAMILY_PATH", SectionName.FamilySpec, "");
        public static readonly ParamKey STEEL_DEFINE_XML = new ParamKey("STEEL_DEFINE_XML", SectionName.FamilySpec, "");
    }

    private static readonly SteelSystemCommon m_instance = new SteelSystemCommon();

    /// <summary>
    /// 唯一のインスタンス
    /// </summary>
    public static SteelSystemCommon Instance { get { return m_instance; } }

    private XDocument m_xml = new XDocument(new XElement("SteelSystemCommon"));

    /// <summary>
    /// 利用するファミリの仕様
    /// </summary>
    public UseFamilyTypeMode UseFamilyType { get; set; }

    private SteelSystemCommon()
    {
    }

    /// <summary>
    /// フォルダの設定XMLを読み込む。ファイルがない場合は初期値を使う
    /// </summary>
    /// <param name="sPath">設定XMLのあるフォルダ</param>
    /// <returns>読み込めた場合true</returns>
    public bool LoadXml(string sPath)
    {
        string sFile = Path.Combine(sPath, XmlFileName);
        bool bRead = false;
        m_xml = new XDocument(new XElement("SteelSystemCommon"));
        if (File.Exists(sFile))
        {
            try
            {
                m_xml = XDocument.Load(sFile);
                bRead = true;
            }
            catch (Exception)
            {
                bRead = false;
            }
        }
        UseFamilyType = GetFamilyTypeMode(GetParamValue(ParamKey.STEEL_DEFINE_XML));
        return bRead;
    }

    /// <summary>
    /// マッピングファイル名からファミリの仕様を求める
    /// </summary>
    private static UseFamilyTypeMode GetFamilyTypeMode(string sDefineXml)
    {
        if (string.Compare(sDefineXml, CreateSteelDetail.Properties.Resources.MAPPING_TYPE_BIMSUMMIT, true) == 0)
        {
            return UseFamilyTypeMode.RUG2019;
        }
        if (string.Compare(sDefineXml, CreateSteelDetail.Properties.Resources.MAPPING_TYPE_RUG2022, true) == 0)
        {
            return UseFamilyTypeMode.RUG2022;
        }
        return UseFamilyTypeMode.RUG2018;
    }

    /// <summary>
    /// ファミリの仕様の表示名を取得する
    /// </summary>
    public static string GetFamilyTypeName(UseFamilyTypeMode mode)
    {
        switch (mode)
        {
        case UseFamilyTypeMode.RUG2019:
            return "BIMS製準拠";
        case UseFamilyTypeMode.RUG2022:
            return "RUG2022準拠";
        default:
            return "旧ファミリ仕様";
        }
    }

    /// <summary>
    /// 設定値を取得する。設定がない場合は初期値
    /// </summary>
    public string GetParamValue(ParamKey key)
    {
        XElement elem = m_xml.Root.Element(key.Section.ToString())?.Element(key.Name);
        return elem == null ? key.Default : elem.Value;
    }

    /// <summary>
    /// 設定値を変更し、フォルダの設定XMLに保存する
    /// </summary>
    /// <param name="sPath">設定XMLのあるフォルダ</param>
    /// <param name="key">キー</param>
    /// <param name="section">セクション</param>
    /// <param name="value">値</param>
    public void SaveParam<T>(string sPath, ParamKey key, SectionName section, T value)
    {
        XElement sec = m_xml.Root.Element(section.ToString());
        if (sec == null)
        {
            sec = new XElement(section.ToString());
            m_xml.Root.Add(sec);
        }
        sec.SetElementValue(key.Name, Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
        m_xml.Save(Path.Combine(sPath, XmlFileName));
    }
}
