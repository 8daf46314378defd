/*
 * Holds the data used to decide whether an existing steel family symbol can be reused or a new one
 * must be created, plus optional DirectShape override types and parameters. A producer constructs
 * it with a family kind, then calls SetCompareInfo to supply the parameter dictionary and plate
 * material. Only after that does IsEqual give a meaningful result: it matches kind, material
 * reference and the parameter dictionaries in turn. Clone makes a shallow copy that can be
 * adjusted without replacing the source object's own field values.
 */
using Autodesk.Revit.DB;
using RvCommon;
using System.Collections.Generic;
using static SteelDefine;
using static RvCommon.RvCommonFuncs;

namespace CreateSteelDetail
{
    /// <summary>
    /// 鋼材ファミリ(シンボル)情報。新規の時に新規シンボルを作るかシンボルを使うか判定する元データ。
    /// </summary>
    public class SteelFamilySymbolInfo
    {
        /// <summary>
        /// 板材かH形鋼か
        /// </summary>        
        public FamilyKind FamilyKind { get; set; }
        /// <summary>
        /// ファミリパラメータ(ディクショナリ)
        /// </summary>
        public Dictionary<string, ParamValue> FamilyParam { get; set; }
        /// <summary>
        /// 断面鋼材から決まるプレートの材質
        /// </summary>
        public Material PlMaterial { get; set; }
        /// <summary>
        /// 鋼材ファミリ名
        /// </summary>
        public string FamilyName { get; set; }
        /// <summary>
        /// 鋼材ファミリタイプ名
        /// </summary>
        public string FamilyType { get; set; }
        /// <summary>
        /// ファミリシンボルを生成するのに使用したタイプ
        /// </summary>
        public FamilySymbol FamilySymbol { get; set; }
        /// <summary>
        /// プレートポリゴン(板ファミリー生成時に元となるプレートのポリゴンを入れておく)
        /// </summary>
        public RvPolygon PlatePolygon { get; set; }

        /// <summary>
        /// DS用の上書き情報(DsType)
        /// </summary>
        public DirectShapeType DsType { get; set; }

        /// <summary>
        /// DS用の上書き情報(DsType)
        /// </summary>
        public Dictionary<string, string> DsParam { get; set; }

        /// <summary>
        /// DS用の上書き情報(DsType)
        /// </summary>
        public DirectShapeType DsType2 { get; set; }

        /// <summary>
        /// DS用の上書き情報(DsType)
        /// </summary>
        public Dictionary<string, string> DsParam2 { get; set; }

        /// <summary>
        /// DS用の上書き情報(DsTypeName)
        /// </summary>
        public string DsTypeName2 { get; set; }

        /// <summary>
        /// 鋼材ファミリ(シンボル)情報クラスの初期化
        /// <para>初期化時には</para>
        /// <para>・FamilyParamは初期化されているがFamilyParam要素数は0</para>
        /// <para>・鋼材ファミリ(シンボル)情報生成者が「FamilyParam」,「PlMaterial」をセットすることで比較が可能になる</para>
        /// </summary>
        /// <param name="famKind">鋼材の種類</param>
        public SteelFamilySymbolInfo(FamilyKind famKind)
        {
            // Name and type start as empty strings rather than null. PlatePolygon, DsType2,
            // DsParam2 and DsTypeName2 are not set here and keep their default of null.
            this.FamilyName   = string.Empty;
            this.FamilyType   = string.Empty;
            this.FamilyKind   = famKind;
            // An empty but non-null dictionary lets comparison run before SetCompareInfo is
            // called.
            this.FamilyParam  = new Dictionary<string, ParamValue>();
            this.PlMaterial   = null;
            this.FamilySymbol = null;

            this.DsType       = null;
            // Only the first DirectShape parameter dictionary is created here; DsParam2 stays null
            // until assigned.
            this.DsParam      = new Dictionary<string, string>();
        }

        /// <summary>
        /// 比較のためにプロパティ(Family)、欠損値修正したプレートマテリアルをセット
        /// </summary>
        /// <param name="dicParam">ファミリシンボル情報から得られるプロパティの辞書</param>
        /// <param name="mate">欠損値修正したプレートマテリアル</param>
        public void SetCompareInfo(Dictionary<string, ParamValue> dicParam, Material mate)
        {
            // The caller's dictionary reference is stored as is, so later changes the caller makes
            // to it also change this object's comparison data.
            this.FamilyParam = dicParam;
            this.PlMaterial = mate;
        }

        /// <summary>
        /// 鋼材ファミリ(シンボル)情報として比較する
        /// </summary>
        /// <param name="compObj"></param>
        /// <returns></returns>
        public bool IsEqual(SteelFamilySymbolInfo compObj)
        {
            //比較対象と属性値が異なればこの時点でfalse
            if (this.FamilyKind != compObj.FamilyKind) return false;

            //マテリアルは参照で比較する
            if ((object)this.PlMaterial != (object)compObj.PlMaterial) return false;

            // The parameter dictionaries are compared by the shared helper rather than by
            // reference, unlike the material above.
            if (SteelCommonFuncs.IsEqualFamilyParameterDictionary(this.FamilyParam, compObj.FamilyParam) == false) return false;

            // Reached only when kind, material reference and parameters all match.
            return true;
        }

        /// <summary>
        /// クローン生成
        /// <para>プレート化は新規にしたい時はシンボル(ファミリ)タイプにセットせずクローンを生成</para>
        /// <para>プレート化して倍数アイテムでまとめたい時は再利用するのでセットせずクローンを生成</para>
        /// </summary>
        /// <returns></returns>
        public SteelFamilySymbolInfo Clone()
        {
            // MemberwiseClone copies references, so the copy shares the same dictionaries,
            // polygon, symbol and DirectShape types with the original; only reassigning a property
            // on the copy separates them.
            var copy = (SteelFamilySymbolInfo)this.MemberwiseClone();
            return copy;
        }
    }

}
