/*
 * Places a brace crossing void family instance on a Revit face and then writes its size and angle
 * parameters. All parameter access goes through SteelDefine.Instance, keyed by ParamKey, and each
 * setter writes one key. CreateInstance optionally converts units, activates the symbol, creates
 * the instance into the inherited FamilyInstance and regenerates the document. It then writes
 * height, width, length and angle in that order and stops at the first failure.
 */
using Autodesk.Revit.DB;
using RvCommon;
using RvSteel;
using System;
using RvGeom;

namespace CreateSteelDetail
{
    /// <summary>
    /// ブレース交差部クラス
    /// </summary>
    public class SteelBraceVoid : RvSteel.RvSteel
    {
        /// <summary>
        /// Leaves the object without a family instance. This is the state that GetGussetJoint in
        /// the joint class checks before attaching a void.
        /// </summary>
        public SteelBraceVoid()
        {
            FamilyInstance = null;
        }

        public SteelBraceVoid( FamilyInstance fmInst ) : base( fmInst )
        {
        }

        public bool SetParameter( SteelDefine.ParamKey paramKey, object value )
        {
            return SteelDefine.Instance.SetParameter( this, paramKey, value );
        }

        public Parameter GetParameter( SteelDefine.ParamKey paramKey )
        {
            // Passes a fixed third argument of 1 to the shared parameter lookup.
            return SteelDefine.Instance.GetParameter( this, paramKey, 1 );
        }

        public bool SetHeight( double dHeight )
        {
            return SetParameter( SteelDefine.ParamKey.BRACE_VOID_H, dHeight );
        }

        public bool SetWidth( double dWidth )
        {
            return SetParameter( SteelDefine.ParamKey.BRACE_VOID_W, dWidth );
        }

        public bool SetLength( double dLenth )
        {
            return SetParameter( SteelDefine.ParamKey.BRACE_VOID_L, dLenth );
        }

        public bool SetAngle( double dAngle )
        {
            return SetParameter( SteelDefine.ParamKey.BRACE_VOID_ANGLE, dAngle );
        }

        /// <summary>
        /// ブレース交差部ファミリインスタンスを作成する。
        /// </summary>
        /// <param name="rvtDoc">Revitドキュメント</param>
        /// <param name="famSymbol">ブレース交差部ファミリシンボル</param>
        /// <param name="face">フェース</param>
        /// <param name="pos">位置</param>
        /// <param name="vec">ベクトル</param>
        /// <param name="dHeight">高さ</param>
        /// <param name="dWidth">幅</param>
        /// <param name="dLength">奥行</param>
        /// <param name="dAngle">角度（ブレースに対して垂直に置きたい場合に指定される）</param>
        /// <param name="bMmToFeet">mmからフィートへ変換する場合true</param>
        /// <returns>0成功、0以外失敗</returns>
        public int CreateInstance( Document rvtDoc, FamilySymbol famSymbol, Face face, 
                           XYZ pos, XYZ vec, 
                           double dHeight, double dWidth, double dLength,
                           double dAngle, bool bMmToFeet = false ) 
        {

            // Only the position and the three sizes are converted, while dAngle is passed on
            // unchanged. For example, a height of 304.8 mm becomes 1 ft.
            if ( bMmToFeet ) 
            {
                pos = RvGeomFuncs.MmToFeet( pos );
                dHeight = RvGeomFuncs.MmToFeet( dHeight );
                dWidth = RvGeomFuncs.MmToFeet( dWidth );
                dLength = RvGeomFuncs.MmToFeet( dLength );

            }

            // Revit requires a family symbol to be active before an instance of it can be placed,
            // so an inactive symbol is activated first.
            if ( famSymbol.IsActive == false )
            {
                famSymbol.Activate();
            }

            try
            {
                // Places the instance on the given face at pos, with vec as its reference
                // direction, and stores it in the inherited FamilyInstance.
                FamilyInstance = rvtDoc.Create.NewFamilyInstance( face,
                                   pos, vec, famSymbol );

                if ( FamilyInstance == null )
                {
                    return 1;
                }
            }
            catch( System.Exception except )
            {
                // Any exception from placement is logged with its details and reported as return
                // code 1, the same code as a null result.
                SteelCommonFuncs.LogDebugTrace( SteelLogOut.HeaderEditBrace, "ブレース交差部作成に失敗({0})", except.ToString() );
                return 1;
            }

            // The document is regenerated after placement and before the parameter writes below.
            rvtDoc.Regenerate();

            // Any failed write returns 2. The created instance stays in the document, and the
            // parameters written before the failure keep their values.
            if ( !SetHeight( dHeight ) ) {
                return 2;
            }

            if ( !SetWidth( dWidth ) ) {
                return 2;
            }

            if ( !SetLength( dLength ) ) {
                return 2;
            }

            if ( !SetAngle( dAngle ) ) {
                return 2;
            }
            // Success is reported only after all four parameter writes have succeeded.
            return 0;
        }

    }
}
