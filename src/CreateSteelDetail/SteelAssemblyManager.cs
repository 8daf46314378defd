/*
 * Collects steel connection descriptions: splice and gusset joints for each member type, panel
 * zones with extra rib plates, and column bases and dummy bases. For each one it links the
 * elements to their host frame and stamps every named element with a role-name prefix and an
 * element name. It can also group those elements into a Revit assembly that carries their total
 * weight. GetBuzaiAssemblyPrefix picks each prefix from the connection kind and member type, and
 * that prefix is also the key under which created assemblies are recorded. The calls run in this
 * order: Add methods, then Create methods inside an open transaction, then SetAssemblyNameCount to
 * seed per-prefix counters, then SetAssemblyName or SetRegAssemblyName to rename each recorded
 * assembly type to prefix plus a running number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using System.Windows;

namespace CreateSteelDetail
{
  /// <summary>鉄骨アセンブリロール名称を作成するクラス</summary>
  public class SteelAssemblyManager
  {
    public static class UndefinedElementTypeName
    {
      public const string sAssembly = "Assembly";
      public const string sVoid = "Void";
      public const string sSPlane = "Plane";
    }
    public static class UndefinedAssemblyName
    {
      public const string sPlate = "Etc";
      public const string sTempBase = "TempBase";
    }

    /// <summary>部材の種類クラス</summary>
    public enum KIND
    {
      /// <summary>
      /// Selects the prefix family in GetBuzaiAssemblyPrefix: SPL and GUSSET also depend on the
      /// member type, while PZ, BASE and DUMBASE each map to one prefix whatever the member type.
      /// </summary>
      SPL, GUSSET, PZ, BASE, DUMBASE, 
    }

    /// <summary>部材の種類クラス</summary>
    public enum BUZAI
    {
      /// <summary>
      /// NONE matches no list or prefix, so the Add methods drop it and CreateSplJoint and
      /// CreateGusJoint return 1 for it.
      /// </summary>
      NONE, GIRDER, BEAM, COLUMN, POST, BRACE, 
    }

    /// <summary>
    /// Each Prefix property holds a role-name prefix set by the constructor, and the list next to
    /// it holds the connections of that kind and member type queued by the Add methods and
    /// processed by the matching Create method.
    /// </summary>
    private string m_sPrefixGJ = "";
    public string PrefixGJ
    {
      get { return m_sPrefixGJ; }
      set { m_sPrefixGJ = value; }
    }
    private List<SteelSpliceJoint> m_GirderSplList = new List<SteelSpliceJoint>();
    public List<SteelSpliceJoint> GirderSplList
    {
      get { return m_GirderSplList; }
      set { m_GirderSplList = value; }
    }
    private string m_sPrefixBJ = "";
    public string PrefixBJ
    {
      get { return m_sPrefixBJ; }
      set { m_sPrefixBJ = value; }
    }
    private List<SteelSpliceJoint> m_BeamSplList = new List<SteelSpliceJoint>();
    public List<SteelSpliceJoint> BeamSplList
    {
      get { return m_BeamSplList; }
      set { m_BeamSplList = value; }
    }
    private string m_sPrefixCJ = "";
    public string PrefixCJ
    {
      get { return m_sPrefixCJ; }
      set { m_sPrefixCJ = value; }
    }
    private List<SteelSpliceJoint> m_ColumnSplList = new List<SteelSpliceJoint>();
    public List<SteelSpliceJoint> ColumnSplList
    {
      get { return m_ColumnSplList; }
      set { m_ColumnSplList = value; }
    }
    private string m_sPrefixPJ = "";
    public string PrefixPJ
    {
      get { return m_sPrefixPJ; }
      set { m_sPrefixPJ = value; }
    }
    private List<SteelSpliceJoint> m_PostSplList = new List<SteelSpliceJoint>();
    public List<SteelSpliceJoint> PostSplList
    {
      get { return m_PostSplList; }
      set { m_PostSplList = value; }
    }
    private string m_sPrefixVJ = "";
    public string PrefixVJ
    {
      get { return m_sPrefixVJ; }
      set { m_sPrefixVJ = value; }
    }
    private List<SteelSpliceJoint> m_BraceSplList = new List<SteelSpliceJoint>();
    public List<SteelSpliceJoint> BraceSplList
    {
      get { return m_BraceSplList; }
      set { m_BraceSplList = value; }
    }

    private string m_sPrefixGGJ = "";
    public string PrefixGGJ
    {
      get { return m_sPrefixGGJ; }
      set { m_sPrefixGGJ = value; }
    }
    private List<SteelGussetJoint> m_GirderGusList = new List<SteelGussetJoint>();
    public List<SteelGussetJoint> GirderGusList
    {
      get { return m_GirderGusList; }
      set { m_GirderGusList = value; }
    }
    private string m_sPrefixBGJ = "";
    public string PrefixBGJ
    {
      get { return m_sPrefixBGJ; }
      set { m_sPrefixBGJ = value; }
    }
    private List<SteelGussetJoint> m_BeamGusList = new List<SteelGussetJoint>();
    public List<SteelGussetJoint> BeamGusList
    {
      get { return m_BeamGusList; }
      set { m_BeamGusList = value; }
    }
    private string m_sPrefixCGJ = "";
    public string PrefixCGJ
    {
      get { return m_sPrefixCGJ; }
      set { m_sPrefixCGJ = value; }
    }
    private List<SteelGussetJoint> m_ColumnGusList = new List<SteelGussetJoint>();
    public List<SteelGussetJoint> ColumnGusList
    {
      get { return m_ColumnGusList; }
      set { m_ColumnGusList = value; }
    }
    private string m_sPrefixPGJ = "";
    public string PrefixPGJ
    {
      get { return m_sPrefixPGJ; }
      set { m_sPrefixPGJ = value; }
    }
    private List<SteelGussetJoint> m_PostGusList = new List<SteelGussetJoint>();
    public List<SteelGussetJoint> PostGusList
    {
      get { return m_PostGusList; }
      set { m_PostGusList = value; }
    }
    private string m_sPrefixVGJ = "";
    public string PrefixVGJ
    {
      get { return m_sPrefixVGJ; }
      set { m_sPrefixVGJ = value; }
    }
    private List<SteelGussetJoint> m_BraceGusList = new List<SteelGussetJoint>();
    public List<SteelGussetJoint> BraceGusList
    {
      get { return m_BraceGusList; }
      set { m_BraceGusList = value; }
    }

    private string m_sPrefixPZ = "";
    public string PrefixPZ
    {
      get { return m_sPrefixPZ; }
      set { m_sPrefixPZ = value; }
    }
    /// <summary>
    /// Getter only, so zones enter through AddPanelZone; CreatePanelZone sorts this list in place.
    /// </summary>
    private List<SteelPanelZone> m_PzList = new List<SteelPanelZone>();
    public List<SteelPanelZone> PzList
    {
      get { return m_PzList; }
    }
    /// <summary>
    /// Extra rib plate ids per panel zone, appended by the two-argument AddPanelZone and merged
    /// into that zone's element list by CreatePanelZone.
    /// </summary>
    private Dictionary<SteelPanelZone, List<ElementId>> m_PzAddRib = new Dictionary<SteelPanelZone, List<ElementId>>();
    public Dictionary<SteelPanelZone, List<ElementId>> PzAddRib
    {
      get { return m_PzAddRib; }
      set { m_PzAddRib = value; }
    }
    private string m_sPrefixBPL = "";
    public string PrefixBPL
    {
      get { return m_sPrefixBPL; }
      set { m_sPrefixBPL = value; }
    }
    /// <summary>
    /// Getter-only lists filled by AddBase and AddDumBase and walked by CreateBase.
    /// </summary>
    private List<SteelColmBase> m_BaseList = new List<SteelColmBase>();
    public List<SteelColmBase> BaseList
    {
      get { return m_BaseList; }
    }
    private string m_sPrefixDumBPL = "";
    public string PrefixDumBPL
    {
      get { return m_sPrefixDumBPL; }
      set { m_sPrefixDumBPL = value; }
    }
    private List<SteelColmBase> m_DumBaseList = new List<SteelColmBase>();
    public List<SteelColmBase> DumBaseList
    {
      get { return m_DumBaseList; }
    }

    private Document m_dbDoc;
    public Transaction TransAssemb { get; set; }
    /// <summary>
    /// Passed unchanged as the creation flag to every SetDetailStorage call, both for member
    /// elements and for assemblies.
    /// </summary>
    public int CreateFlag { get; set; }                 // 作図処理１回目実行フラグ
    #region 補剛材用アセンブリ名
    /// <summary>
    /// Prefix to ids of the assembly instances created under it, filled by CreateAssembly in
    /// creation order and read by SetAssemblyName and SetRegAssemblyName.
    /// </summary>
    private Dictionary<string, List<ElementId>> m_BuzaiAsmInst = new Dictionary<string,List<ElementId>>();
    /// <summary>
    /// Prefix to its next running number, seeded by SetAssemblyNameCount and incremented each time
    /// a type is renamed.
    /// </summary>
    private Dictionary<string, int> m_BuzaiAsmCount = new Dictionary<string, int>();
    #endregion

    /// <summary>ドキュメントプロパティ</summary>
    public Document DbDoc
    {
      get { return m_dbDoc; }
      set { m_dbDoc = value; }
    }

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="dbDoc">Revitドキュメント</param>
    /// <param name="sPrefixGJ">継手アセンブリロール名称Prefix</param>
    /// <param name="sPrefixBJ">継手アセンブリロール名称Prefix</param>
    /// <param name="sPrefixCJ">継手アセンブリロール名称Prefix</param>
    /// <param name="sPrefixPJ">継手アセンブリロール名称Prefix</param>
    /// <param name="sPrefixVJ">継手アセンブリロール名称Prefix</param>
    /// <param name="sPrefixGGJ">格点アセンブリロール名称Prefix</param>
    /// <param name="sPrefixBGJ">格点アセンブリロール名称Prefix</param>
    /// <param name="sPrefixCGJ">格点アセンブリロール名称Prefix</param>
    /// <param name="sPrefixPGJ">格点アセンブリロール名称Prefix</param>
    /// <param name="sPrefixVGJ">格点アセンブリロール名称Prefix</param>
    /// <param name="sPrefixPZ">PZアセンブリロール名称Prefix</param>
    /// <param name="sPrefixBPL">柱脚アセンブリロール名称Prefix</param>
    /// <param name="sPrefixDumBPL">柱脚ダミーアセンブリロール名称Prefix</param>
    public SteelAssemblyManager(Document dbDoc, string sPrefixGJ, string sPrefixBJ, string sPrefixCJ, string sPrefixPJ, string sPrefixVJ,
      string sPrefixGGJ, string sPrefixBGJ, string sPrefixCGJ, string sPrefixPGJ, string sPrefixVGJ, string sPrefixPZ, string sPrefixBPL, string sPrefixDumBPL)
    {
      // Only stores the document and the thirteen prefixes; nothing in the Revit document changes
      // until the Create methods run.
      DbDoc = dbDoc;
      PrefixGJ = sPrefixGJ;
      PrefixBJ = sPrefixBJ;
      PrefixCJ = sPrefixCJ;
      PrefixPJ = sPrefixPJ;
      PrefixVJ = sPrefixVJ;
      PrefixGGJ = sPrefixGGJ;
      PrefixBGJ = sPrefixBGJ;
      PrefixCGJ = sPrefixCGJ;
      PrefixPGJ = sPrefixPGJ;
      PrefixVGJ = sPrefixVGJ;
      PrefixPZ = sPrefixPZ;
      PrefixBPL = sPrefixBPL;
      PrefixDumBPL = sPrefixDumBPL;
      TransAssemb = null;
      CreateFlag = 0;   // ０のとき実行完了
    }

    /// <summary>
    /// Maps a connection kind and member type to a prefix. For example, (SPL, BEAM) gives PrefixBJ
    /// and (PZ, any member type) gives PrefixPZ, while SPL or GUSSET with NONE match no branch and
    /// give the empty string.
    /// </summary>
    public string GetBuzaiAssemblyPrefix(KIND kind, BUZAI bzKind)
    {
      string sName = "";

      switch (kind)
      {
      case KIND.SPL:       // 継手
        if (bzKind == BUZAI.GIRDER)
          sName = PrefixGJ;
        else if (bzKind == BUZAI.BEAM)
          sName = PrefixBJ;
        else if (bzKind == BUZAI.COLUMN)
          sName = PrefixCJ;
        else if (bzKind == BUZAI.POST)
          sName = PrefixPJ;
        else if (bzKind == BUZAI.BRACE)
          sName = PrefixVJ;
        break;
      case KIND.GUSSET:     // 格点
        if (bzKind == BUZAI.GIRDER)
          sName = PrefixGGJ;
        else if (bzKind == BUZAI.BEAM)
          sName = PrefixBGJ;
        else if (bzKind == BUZAI.COLUMN)
          sName = PrefixCGJ;
        else if (bzKind == BUZAI.POST)
          sName = PrefixPGJ;
        else if (bzKind == BUZAI.BRACE)
          sName = PrefixVGJ;
        break;
      case KIND.PZ:         // PZ
        sName = PrefixPZ;
        break;
      case KIND.BASE:       // 柱脚
        sName = PrefixBPL;
        break;
      case KIND.DUMBASE:    // 柱脚ダミー
        sName = PrefixDumBPL;
        break;
      default:
        sName = string.Empty;
        break;
      }

      return sName;
    }

    /// <summary>
    /// Revitアセンブリを作成する。
    /// </summary>
    /// <param name="elemIds">アセンブリへ追加する要素のIDリスト</param>
    /// <param name="kind">部材の種類</param>
    /// <param name="bzKind">部材の種類</param>
    /// <param name="hostId">ホストフレームのId</param>
    /// <param name="sAsmbPrefix">アセンブリ名称のPrefix</param>
    /// <param name="nCreatePos">作図位置(1:作図位置、2:対応位置)</param>
    /// <param name="nCreateFlag">作図フラグ(1:作図、2:未作図)</param>
    /// <returns>アセンブリ</returns>
    private AssemblyInstance CreateAssembly(IList<ElementId> elemIds, KIND kind, BUZAI bzKind, ElementId hostId, string sAsmbPrefix,
      int nCreatePos, int nCreateFlag)
    {
      // An empty id list yields null without touching the document.
      if (elemIds.Count <= 0)
        return null;

      AssemblyInstance asmbInst = null;
      // The category of the first element names the assembly and must be a valid naming category
      // for the whole set, otherwise null is returned before any change; the cast works for any
      // IList<ElementId> because IList<T> extends ICollection<T>.
      ElementId catId = DbDoc.GetElement(elemIds[0]).Category.Id;  // カテゴリを取得する
      if (!AssemblyInstance.IsValidNamingCategory(DbDoc, catId, elemIds as ICollection<ElementId>))
        return null;

      // AssemblyInstance.Create changes the document, so the caller must have a transaction open
      // on DbDoc. Any exception in this block is swallowed; if it comes after Create, the new
      // instance is still returned but its id is not recorded and so is never renamed.
      try
      {
        // アセンブリの作成
        asmbInst = AssemblyInstance.Create(DbDoc, elemIds as ICollection<ElementId>, catId);
        // The host link and the detail record are written only when a host id is given, and the
        // assembly itself is tagged with the literal element name "Assembly".
        if (asmbInst != null && hostId != null)
        {
          // 拡張ストレージを付ける
          // ホストフレームの情報を設定する
          SteelExtensionStorage.Instance.SetElementExtStorage01(DbDoc, asmbInst.Id, hostId);

          // この部材情報を付ける
          SteelCommonFuncs.SetDetailStorage(DbDoc, asmbInst.Id, sAsmbPrefix, "Assembly", nCreatePos, nCreateFlag);
        }

        #region アセンブリ情報を格納
        // The key is recomputed from kind and member type instead of being taken from sAsmbPrefix;
        // every caller here passes the same prefix, so both agree, and prefixes with equal strings
        // share one list.
        string key = GetBuzaiAssemblyPrefix(kind, bzKind);      // アセンブリロール名
        List<ElementId> elems;
        if (!m_BuzaiAsmInst.TryGetValue(key, out elems)) {
          elems = new List<ElementId>();
          m_BuzaiAsmInst.Add(key, elems);
        }
        elems.Add(asmbInst.Id);
        #endregion
      }
      catch
      {
        // 含められない要素がある場合
        // Assembly:Assembly.CreateAssembly に失敗しました。
        // アセンブリに含めるべきではない要素が選択された。
        // 例えば、Family配下の要素(架構記号の文字や注記記号)を含んでいる場合、失敗する
      }

      return asmbInst;
    }

    /// <summary>継手情報を追加する</summary>
    /// <param name="bzKind">部材の種類</param>
    /// <param name="splJnt">継手情報</param>
    public void AddSplJoint(BUZAI bzKind, SteelSpliceJoint splJnt)
    {
      // NONE falls to default, so the joint is neither stored nor processed.
      switch (bzKind)
      {
        case BUZAI.GIRDER:
          m_GirderSplList.Add(splJnt);
          break;
        case BUZAI.BEAM:
          m_BeamSplList.Add(splJnt);
          break;
        case BUZAI.COLUMN:
          m_ColumnSplList.Add(splJnt);
          break;
        case BUZAI.POST:
          m_PostSplList.Add(splJnt);
          break;
        case BUZAI.BRACE:
          m_BraceSplList.Add(splJnt);
          break;
        default:
          break;
      }
    }

    /// <summary>格点情報を追加する</summary>
    /// <param name="bzKind">部材の種類</param>
    /// <param name="gusJnt">格点情報</param>
    public void AddGusJoint(BUZAI bzKind, SteelGussetJoint gusJnt)
    {
      // Same routing as AddSplJoint, through the public list properties, so a list swapped in by a
      // setter receives the joint.
      switch (bzKind)
      {
        case BUZAI.GIRDER:
          GirderGusList.Add(gusJnt);
          break;
        case BUZAI.BEAM:
          BeamGusList.Add(gusJnt);
          break;
        case BUZAI.COLUMN:
          ColumnGusList.Add(gusJnt);
          break;
        case BUZAI.POST:
          PostGusList.Add(gusJnt);
          break;
        case BUZAI.BRACE:
          BraceGusList.Add(gusJnt);
          break;
        default:
          break;
      }
    }

    /// <summary>
    /// Adds without a duplicate check, so passing one zone twice makes CreatePanelZone process it
    /// twice.
    /// </summary>
    public void AddPanelZone(SteelPanelZone pzInfo)
    {
      m_PzList.Add(pzInfo);
    }
    /// <summary>
    /// Registers the zone at most once and then appends the rib plate under it. Two calls with zone
    /// Z and plates P1 and P2 leave Z once in m_PzList and [P1, P2] in m_PzAddRib[Z].
    /// </summary>
    public void AddPanelZone(SteelPanelZone pzInfo, ElementId ribPlId)
    {
      bool bFound = false;
      // Reference identity is used here, so a distinct object with the same content is still added
      // as a separate zone.
      foreach (SteelPanelZone pz in m_PzList) {
        if ((object)pz == (object)pzInfo) {
          bFound = true;
          break;
        }
      }
      if (!bFound) {
        m_PzList.Add(pzInfo);
      }
      List<ElementId> lstPla;
      // The dictionary lookup uses the zone's own equality, unlike the reference check above; a
      // missing or null list is replaced by a new one.
      bool bFoundPla = m_PzAddRib.TryGetValue(pzInfo, out lstPla);
      if (!bFoundPla || (lstPla == null)) {
        lstPla = new List<ElementId>();
      }
      lstPla.Add(ribPlId);
      if (!bFoundPla) {
        m_PzAddRib.Add(pzInfo, lstPla);
      }
      else {
        m_PzAddRib[pzInfo] = lstPla;
      }
    }

    /// <summary>
    /// No duplicate check; each call adds one base that CreateBase will process.
    /// </summary>
    public void AddBase(SteelColmBase baseInfo)
    {
      m_BaseList.Add(baseInfo);
    }
    public void AddDumBase(SteelColmBase baseInfo)
    {
      m_DumBaseList.Add(baseInfo);
    }

    /// <summary>
    /// 継手アセンブリの作成
    /// </summary>
    /// <returns></returns>
    public int CreateSplJoint(BUZAI bzKind, Boolean bAssembly)
    {
      // Returns 1 for NONE without changes, otherwise 0 after processing every queued joint;
      // failures inside CreateAssembly do not change the result.
      List<SteelSpliceJoint> lstSPL;
      switch (bzKind)
      {
        case BUZAI.GIRDER:
          lstSPL = this.GirderSplList;
          break;
        case BUZAI.BEAM:
          lstSPL = this.BeamSplList;
          break;
        case BUZAI.COLUMN:
          lstSPL = this.ColumnSplList;
          break;
        case BUZAI.POST:
          lstSPL = this.PostSplList;
          break;
        case BUZAI.BRACE:
          lstSPL = this.BraceSplList;
          break;
        default:
          return 1;
      }

      // 継手コンポーネント毎に対象フレームがあるかを確認する
      lstSPL.Sort(CompareSplJoint);  // リストを比較値.CompTextでソートする
      BUZAI buzaiKind = bzKind;
      // The list was sorted in place just above, so joints are handled, and their assemblies later
      // numbered, in CompText order; List.Sort is unstable, so joints with equal CompText keep no
      // fixed order.
      string key = GetBuzaiAssemblyPrefix(SteelAssemblyManager.KIND.SPL, buzaiKind);   // アセンブリロール名
      foreach (SteelSpliceJoint spl in lstSPL)
      {
        Dictionary<string, string> mappings = new Dictionary<string, string>();
        Dictionary<ElementId, string> idToNameMappings = new Dictionary<ElementId, string>();
        // GetElementIds fills mappings, which later become the assembly's shared parameters, and
        // idToNameMappings with a name per element; both are new for each joint, so nothing
        // carries over between joints.
        IList<ElementId> lstElementIds = spl.GetElementIds(ref mappings, ref idToNameMappings, 0);  // 継手情報を取得する
        ElementId hostId = spl.HostElementId;		// 継手情報を取得する
        int nCreatePosition = spl.CreatePosition;		// 継手情報を取得する

        // 継手要素をホストフレームに関連付ける
        SteelExtensionStorage.Instance.SetElementExtStorage01(DbDoc, lstElementIds, hostId);

        // 要素毎にアセンブリロール名称を付与する
        foreach (ElementId elemId in lstElementIds)
        {
          string sElmName;
          // Elements with no name entry or a null name get no detail record but are still linked
          // to the host and put in the assembly.
          if (idToNameMappings.TryGetValue(elemId, out sElmName) && sElmName != null)
          {
            SteelCommonFuncs.SetDetailStorage(DbDoc, elemId, key, sElmName, nCreatePosition, CreateFlag);
          }
        }

        #region アセンブリ作成
        // With bAssembly false only host links and detail records are written, and no assembly ids
        // are recorded for later renaming.
        if (bAssembly == true)
        {
          AssemblyInstance asmbInst = CreateAssembly(lstElementIds, SteelAssemblyManager.KIND.SPL, buzaiKind, hostId, key, nCreatePosition, CreateFlag);
          // The weight is summed over the member elements rather than read from the assembly, and
          // is written together with the values GetElementIds placed in mappings.
          if (asmbInst != null)
          {
            // ★要素集計
            double dTotWeight = RvCommon.RvCommonFuncs.GetAllWeightParameter(lstElementIds, DbDoc);
            // アセンブリの質量を設定
            mappings.Add(RvCommon.RvSharedParameter.ParameterKey.TotalWeight.ToString(), dTotWeight.ToString());
            RvCommon.RvSharedParameter.Instance.SetParameter(asmbInst, mappings, false);
          }
        }
        #endregion
      }
      return 0;
    }
    /// <summary>リストの要素を比較する</summary>
    private static int CompareSplJoint(SteelSpliceJoint a, SteelSpliceJoint b)
    {
      // Clamps CompareTo to -1, 0 or 1; for example a raw result of 5 becomes 1.
      int ret = a.CompText.CompareTo(b.CompText);   // 比較値.CompTextで比較する
      if (ret > 0) {
        return 1;
      }
      else if (ret < 0) {
        return -1;
      }
      return 0;
    }
    /// <summary>
    /// 格点アセンブリの作成
    /// </summary>
    /// <returns></returns>
    public int CreateGusJoint(BUZAI bzKind, Boolean bAssembly)
    {
      // Same flow as CreateSplJoint, but GetElementIds here takes the document and returns no
      // parameter mappings, so TotalWeight is the only value written to the assembly.
      List<SteelGussetJoint> lstGJ;
      switch (bzKind)
      {
        case BUZAI.GIRDER:
          lstGJ = this.GirderGusList;
          break;
        case BUZAI.BEAM:
          lstGJ = this.BeamGusList;
          break;
        case BUZAI.COLUMN:
          lstGJ = this.ColumnGusList;
          break;
        case BUZAI.POST:
          lstGJ = this.PostGusList;
          break;
        case BUZAI.BRACE:
          lstGJ = this.BraceGusList;
          break;
        default:
          return 1;
      }

      // 格点コンポーネント毎に対象フレームがあるかを確認する
      lstGJ.Sort(CompareGusJoint);  // リストを比較値.CompTextでソートする
      BUZAI buzaiKind = bzKind;
      // Every gusset of this member type shares this key, so their assemblies are numbered in one
      // sequence.
      string key = GetBuzaiAssemblyPrefix(KIND.GUSSET, buzaiKind);   // アセンブリロール名
      foreach (SteelGussetJoint gus in lstGJ)
      {
        Dictionary<ElementId, string> idToNameMappings = new Dictionary<ElementId, string>();
        IList<ElementId> lstElementIds = gus.GetElementIds(ref idToNameMappings, DbDoc);   // 継手情報を取得する
        ElementId hostId = gus.HostElementId;		// 継手情報を取得する
        int nCreatePosition = gus.CreatePosition;		// 継手情報を取得する

        // 継手要素をホストフレームに関連付ける
        SteelExtensionStorage.Instance.SetElementExtStorage01(DbDoc, lstElementIds, hostId);

        // 要素毎にアセンブリロール名称を付与する
        foreach (ElementId elemId in lstElementIds)
        {
          string sElmName;
          if (idToNameMappings.TryGetValue(elemId, out sElmName) && sElmName != null)
          {
            SteelCommonFuncs.SetDetailStorage(DbDoc, elemId, key, sElmName, nCreatePosition, CreateFlag);
          }
        }

        #region アセンブリ作成
        if (bAssembly == true)
        {
          AssemblyInstance asmbInst = CreateAssembly(lstElementIds, SteelAssemblyManager.KIND.GUSSET, buzaiKind, hostId, key, nCreatePosition, CreateFlag);
          // ★要素集計
          double dTotWeight = RvCommon.RvCommonFuncs.GetAllWeightParameter(lstElementIds, DbDoc);
          // アセンブリの質量を設定
          RvCommon.RvSharedParameter.Instance.SetParameter(asmbInst, 
            RvCommon.RvSharedParameter.ParameterKey.TotalWeight, dTotWeight.ToString(), false);
        }
        #endregion
      }

      return 0;
    }
    /// <summary>リストの要素を比較する</summary>
    private static int CompareGusJoint(SteelGussetJoint a, SteelGussetJoint b)
    {
      // Orders gussets by CompText, clamped to -1, 0 or 1.
      int ret = a.CompText.CompareTo(b.CompText);   // 比較値.CompTextで比較する
      if (ret > 0) {
        return 1;
      }
      else if (ret < 0) {
        return -1;
      }
      return 0;
    }
    /// <summary>
    /// PZアセンブリの作成
    /// </summary>
    /// <returns></returns>
    public int CreatePanelZone(Boolean bAssembly)
    {
      // PZコンポーネント毎に対象フレームがあるかを確認する
      m_PzList.Sort(ComparePanelZone);  // リストを比較値.CompTextでソートする
      // The member type does not affect the PZ prefix, so the key is always PrefixPZ.
      BUZAI buzaiKind = BUZAI.COLUMN;   // PZ対象は柱
      string key = GetBuzaiAssemblyPrefix(KIND.PZ, buzaiKind);   // アセンブリロール名
      foreach (SteelPanelZone fmPZ in m_PzList)
      {
        Dictionary<ElementId, string> idToNameMappings = new Dictionary<ElementId, string>();
        IList<ElementId> lstElementIds = fmPZ.GetElementIds(ref idToNameMappings);  // 取得する
        List<ElementId> lstPl;
        // Rib plates queued by the two-argument AddPanelZone are appended to the list
        // GetElementIds returned, so they also get the host link and join the assembly.
        bool bFound = this.m_PzAddRib.TryGetValue(fmPZ, out lstPl);
        if (bFound && lstPl != null) {
          foreach (ElementId plId in lstPl) {
            lstElementIds.Add(plId);
          }
        }
        // A zone with neither own elements nor rib plates is skipped, so no assembly is attempted
        // for it.
        if (lstElementIds.Count == 0) {
          continue;
        }
        
        ElementId hostId = fmPZ.HostElementId;   // ホストフレームのId
        // Fixed at 1 for every zone instead of being read from the zone.
        int nCreatePosition = 1;                    // 作図位置(PZ対象は架構線位置)

        // 継手要素をホストフレームに関連付ける
        SteelExtensionStorage.Instance.SetElementExtStorage01(DbDoc, lstElementIds, hostId);

        // 要素毎にアセンブリロール名称を付与する
        foreach (ElementId elemId in lstElementIds)
        {
          string sElmName;
          // Appended rib plates get a detail record only if GetElementIds put a name for them in
          // idToNameMappings.
          if (idToNameMappings.TryGetValue(elemId, out sElmName) && sElmName != null)
          {
            SteelCommonFuncs.SetDetailStorage(DbDoc, elemId, key, sElmName, nCreatePosition, CreateFlag);
          }
        }

        #region アセンブリ作成
        if (bAssembly == true)
        {
          AssemblyInstance asmbInst = CreateAssembly(lstElementIds, SteelAssemblyManager.KIND.PZ, buzaiKind, hostId, key, nCreatePosition, CreateFlag);
          // ★要素集計
          double dTotWeight = RvCommon.RvCommonFuncs.GetAllWeightParameter(lstElementIds, DbDoc);
          // アセンブリの質量を設定
          RvCommon.RvSharedParameter.Instance.SetParameter(asmbInst, 
            RvCommon.RvSharedParameter.ParameterKey.TotalWeight, dTotWeight.ToString(), false);
        }
        #endregion
      }

      return 0;
    }
    /// <summary>リストの要素を比較する</summary>
    private static int ComparePanelZone(SteelPanelZone a, SteelPanelZone b)
    {
      // Orders panel zones by CompText, clamped to -1, 0 or 1.
      int ret = a.CompText.CompareTo(b.CompText);   // 比較値.CompTextで比較する
      if (ret > 0) {
        return 1;
      }
      else if (ret < 0) {
        return -1;
      }
      return 0;
    }
    /// <summary>
    /// 柱脚アセンブリの作成
    /// </summary>
    /// <returns></returns>
    public int CreateBase(Boolean bAssembly)
    {
      // 柱脚コンポーネント毎に対象フレームがあるかを確認する
      m_BaseList.Sort(CompareBase);  // リストを柱脚の比較値.CompTextでソートする
      // Bases and dummy bases are both handled in this call, under PrefixBPL for m_BaseList and
      // PrefixDumBPL for m_DumBaseList.
      BUZAI buzaiKind = BUZAI.COLUMN;   // 柱脚対象は柱
      string key = GetBuzaiAssemblyPrefix(KIND.BASE, buzaiKind);   // アセンブリロール名
      foreach (SteelColmBase bse in m_BaseList)
      {
        Dictionary<ElementId, string> idToNameMappings = new Dictionary<ElementId, string>();
        IList<ElementId> lstElementIds = bse.GetElementIds(ref idToNameMappings);  // 柱脚情報を取得する
        ElementId hostId = bse.HostElementId;		// 柱脚情報を取得する
        int nCreatePosition = bse.CreatePosition;		// 柱脚情報を取得する

        // 継手要素をホストフレームに関連付ける
        SteelExtensionStorage.Instance.SetElementExtStorage01(DbDoc, lstElementIds, hostId);

        // 要素毎にアセンブリロール名称を付与する
        foreach (ElementId elemId in lstElementIds)
        {
          string sElmName;
          if (idToNameMappings.TryGetValue(elemId, out sElmName) && sElmName != null)
          {
            SteelCommonFuncs.SetDetailStorage(DbDoc, elemId, key, sElmName, nCreatePosition, CreateFlag);
          }
        }

        #region アセンブリ作成
        if (bAssembly == true)
        {
          AssemblyInstance asmbInst = CreateAssembly(lstElementIds, SteelAssemblyManager.KIND.BASE, buzaiKind, hostId, key, nCreatePosition, CreateFlag);
          // ★要素集計
          double dTotWeight = RvCommon.RvCommonFuncs.GetAllWeightParameter(lstElementIds, DbDoc);
          // アセンブリの質量を設定
          RvCommon.RvSharedParameter.Instance.SetParameter(asmbInst, 
            RvCommon.RvSharedParameter.ParameterKey.TotalWeight, dTotWeight.ToString(), false);
        }
        #endregion
      }

      // 柱脚ダミーコンポーネント毎に対象フレームがあるかを確認する
      buzaiKind = BUZAI.COLUMN;   // 柱脚ダミー対象は柱
      // m_DumBaseList is never sorted, so dummy bases are handled and numbered in the order
      // AddDumBase received them.
      key = GetBuzaiAssemblyPrefix(KIND.DUMBASE, buzaiKind);   // アセンブリロール名
      foreach (SteelColmBase bse in m_DumBaseList)
      {
        Dictionary<ElementId, string> idToNameMappings = new Dictionary<ElementId, string>();
        IList<ElementId> lstElementIds = bse.GetElementIds(ref idToNameMappings);  // 柱脚情報を取得する
        ElementId hostId = bse.HostElementId;		// 柱脚情報を取得する
        int nCreatePosition = bse.CreatePosition;		// 柱脚情報を取得する

        // 継手要素をホストフレームに関連付ける
        SteelExtensionStorage.Instance.SetElementExtStorage01(DbDoc, lstElementIds, hostId);

        // 要素毎にアセンブリロール名称を付与する
        foreach (ElementId elemId in lstElementIds)
        {
          string sElmName;
          if (idToNameMappings.TryGetValue(elemId, out sElmName) && sElmName != null)
          {
            SteelCommonFuncs.SetDetailStorage(DbDoc, elemId, key, sElmName, nCreatePosition, CreateFlag);
          }
        }

        #region アセンブリ作成
        if (bAssembly == true)
        {
          AssemblyInstance asmbInst = CreateAssembly(lstElementIds, SteelAssemblyManager.KIND.DUMBASE, buzaiKind, hostId, key, nCreatePosition, CreateFlag);
          // ★要素集計
          double dTotWeight = RvCommon.RvCommonFuncs.GetAllWeightParameter(lstElementIds, DbDoc);
          // アセンブリの質量を設定
          RvCommon.RvSharedParameter.Instance.SetParameter(asmbInst, 
            RvCommon.RvSharedParameter.ParameterKey.TotalWeight, dTotWeight.ToString(), false);
        }
        #endregion
      }

      // Returns 0 in every case; there is no member type to reject here.
      return 0;
    }
    /// <summary>リストの要素を比較する</summary>
    private static int CompareBase(SteelColmBase a, SteelColmBase b)
    {
      // Orders bases by CompText, clamped to -1, 0 or 1.
      int ret = a.CompText.CompareTo(b.CompText);   // 比較値.CompTextで比較する
      if (ret > 0) {
        return 1;
      }
      else if (ret < 0) {
        return -1;
      }
      return 0;
    }

    /// <summary>
    /// 部材名称の先頭に必ずPrefixを付けた名称に変更する
    /// </summary>
    /// <returns>処理成功(true) ／ 失敗(false)</returns>
    public bool SetAssemblyName()
    {
      // The type name is what changes, and several recorded instances can share one assembly type,
      // so each type is renamed once; later instances of a renamed type are skipped.
      HashSet<ElementId> tidsRenamed = new HashSet<ElementId>();  // 一度付けたTypeIDのセット
      // Requires SetAssemblyNameCount first, because m_BuzaiAsmCount[key] throws
      // KeyNotFoundException for a prefix never seeded. The prefixes must not change between the
      // two calls.
      foreach (string key in this.m_BuzaiAsmInst.Keys)
      {
        foreach (ElementId elmId in this.m_BuzaiAsmInst[key])
        {
          AssemblyInstance inst = DbDoc.GetElement(elmId) as AssemblyInstance;
          // Ids whose element is gone, invalid or no longer an assembly instance are skipped.
          if (inst != null && inst.IsValidObject)
          {
            ElementId tid = inst.GetTypeId();
            if (tid != null && !tidsRenamed.Contains(tid)) {
              int nCount = m_BuzaiAsmCount[key];
              // A counter of 0 leaves that prefix's assemblies unrenamed. With a counter of 3 for
              // key GJ, the first new type becomes GJ3 and the counter moves to 4, so the next
              // becomes GJ4.
              if (nCount > 0) {
                inst.AssemblyTypeName = key + nCount;       // PrefixGG1、PrefixGG2、‥と設定する
                this.m_BuzaiAsmCount[key]++;
                tidsRenamed.Add(tid);
              }
            }
          }
        }
      }
      // Returns true in every case; a failed rename surfaces as an exception, not as false.
      return true;
    }

    /// <summary>部材アセンブリ情報(既存)に、部材名称をPrefixNOを付けた名称に変更する</summary>
    /// <returns>処理成功(true)／失敗(false)</returns>
    public bool SetRegAssemblyName()
    {
      // Same numbering as SetAssemblyName but without the null and validity checks, so every
      // recorded id must still resolve to a live assembly instance.
      HashSet<ElementId> tidsRenamed = new HashSet<ElementId>();  // 一度付けたTypeIDのセット
      foreach (string key in this.m_BuzaiAsmInst.Keys)
      {
        foreach (ElementId elmId in this.m_BuzaiAsmInst[key])
        {
          AssemblyInstance inst = DbDoc.GetElement(elmId) as AssemblyInstance;
          ElementId tid = inst.GetTypeId();
          if (!tidsRenamed.Contains(tid)) {
            int nCount = m_BuzaiAsmCount[key];
            if (nCount > 0) {
              inst.AssemblyTypeName = key + nCount;       // PrefixGG1、PrefixGG2、‥と設定する
              this.m_BuzaiAsmCount[key]++;
              tidsRenamed.Add(tid);
            }
          }
        }
      }
      return true;
    }

    /// <summary>アセンブリ名称の末尾連番</summary>
    private int GetAssemblyNameLastNum(ICollection<ElementId> assembTypeIds, string sPrefix)
    {
      // The value returned here becomes the starting counter for sPrefix in SetAssemblyNameCount.
      int nLastNum = RvCommon.RvCommonFuncs.GetAssemblyPrefixLastNumbers(this.DbDoc, assembTypeIds, sPrefix);
      return nLastNum;
    }

    /// <summary>アセンブリネームの連番初期値を取得する</summary>
    public void SetAssemblyNameCount()
    {
      // アセンブリルネーム連番初期値を取得する
      List<ElementFilter> elemFilters = new List<ElementFilter>();
      // カテゴリフィルタを作る
      ElementClassFilter filterAssembType = new ElementClassFilter(typeof(AssemblyType));
      // The OR filter wraps a single class filter, so it selects exactly the AssemblyType elements
      // in the document, that is existing assembly types rather than instances.
      elemFilters.Add(filterAssembType);
      // アセンブリフィルタ
      LogicalOrFilter elemFilter = new LogicalOrFilter(elemFilters);
      FilteredElementCollector elems = new FilteredElementCollector(DbDoc);
      elems.WherePasses(elemFilter);
      ICollection<ElementId> assembTypeIds = elems.ToElementIds();
      // All thirteen prefixes are seeded whether or not any assembly was created under them;
      // prefixes with the same string share one counter and get the same value.
      string[] prefixAssemblies = new string[] {
        PrefixGJ, PrefixBJ, PrefixCJ, PrefixPJ, PrefixVJ, PrefixGGJ, PrefixBGJ, PrefixCGJ, PrefixPGJ, PrefixVGJ, PrefixPZ, PrefixBPL, PrefixDumBPL,
      };
      foreach (string prefix in prefixAssemblies) {
        int nLastNum = GetAssemblyNameLastNum(assembTypeIds, prefix);
        // Overwrites any earlier counter, so calling this again resets each prefix to what the
        // helper reports for the types now in the document.
        m_BuzaiAsmCount[prefix] = nLastNum;
      }
      return;
    }
  }
}
