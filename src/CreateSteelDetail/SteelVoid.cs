using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;


namespace CreateSteelDetail
{
	/// <summary>
	/// 鉄骨開口モデルクラス
	/// </summary>
	public class SteelVoid : RvSteel.RvSteel
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public SteelVoid() { FamilyInstance = null; }
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public SteelVoid(FamilyInstance fmInst) : base(fmInst) { }

		/// <summary>
		/// ファミリーパラメータ値の設定
		/// </summary>
		/// <param name="paramKey">パラメータキー</param>
		/// <param name="value">設定するパラメータ値</param>
		/// <returns>
		///		true:正常
		///		false:異常
		///	</returns>
		/// <remarks>パラメータの設定方法はパラメータキー単位で可能性があるため、サブクラスで定義</remarks>
		public bool SetParameter(SteelDefine.ParamKey paramKey, object value) { return SteelDefine.Instance.SetParameter(this, paramKey, value); }

		/// <summary>
		/// ファミリーパラメータ値の取得
		/// </summary>
		/// <param name="paramKey">パラメータキー</param>
		/// <returns>パラメータ値</returns>
		/// <remarks>パラメータの設定方法はパラメータキー単位で可能性があるため、サブクラスで定義</remarks>
		public Parameter GetParameter(SteelDefine.ParamKey paramKey) { return SteelDefine.Instance.GetParameter(this, paramKey, 1); }

		/// <summary>
		/// 開口モデルの高さ設定
		/// </summary>
		/// <param name="dHeight">高さ</param>
		/// <returns>
		///		true:正常
		///		false:異常
		///	</returns>
		public bool SetHeight(double dHeight) { return SetParameter(SteelDefine.ParamKey.PL_HEIGHT, dHeight); }

		/// <summary>
		/// 開口モデルの幅設定
		/// </summary>
		/// <param name="dWidth">幅</param>
		/// <returns>
		///		true:正常
		///		false:異常
		///	</returns>
		public bool SetWidth(double dWidth) { return SetParameter(SteelDefine.ParamKey.PL_WIDTH, dWidth); }

		/// <summary>
		/// 開口モデルの長さ設定
		/// </summary>
		/// <param name="dLenth">長さ</param>
		/// <returns>
		///		true:正常
		///		false:異常
		///	</returns>
		public bool SetLength(double dLenth) { return SetParameter(SteelDefine.ParamKey.PL_THICK, dLenth); }

		/// <summary>
		/// 開口モデルの幅方向角度
		/// </summary>
		/// <param name="dAngle">角度[度]</param>
		/// <returns>
		///		true:正常
		///		false:異常
		///	</returns>
		public bool SetAngleWidht(double dAngle) { return SetParameter(SteelDefine.ParamKey.PL_SLOPE_W, dAngle); }

		/// <summary>
		/// 開口モデルの高さ方向角度
		/// </summary>
		/// <param name="dAngle">角度[度]</param>
		/// <returns>
		///		true:正常
		///		false:異常
		///	</returns>
		public bool SetAngleHeight(double dAngle) { return SetParameter(SteelDefine.ParamKey.PL_SLOPE_H, dAngle); }

		/// <summary>
		/// 開口モデルの押し出し値設定
		/// </summary>
		/// <param name="dLen">押し出し値</param>
		/// <returns>
		///		true:正常
		///		false:異常
		///	</returns>
		public bool SetExtLength(double dLen) { return SetParameter(SteelDefine.ParamKey.EXT_LENGTH, dLen); }

		/// <summary>
		/// 開口モデル作成
		/// </summary>
		/// <param name="rvtDoc">ドキュメントオブジェクト</param>
		/// <param name="famSymbol">ファミリーシンボル要素</param>
		/// <param name="face">配置ファミリー配置面</param>
		/// <param name="pos">挿入座標</param>
		/// <param name="vec">挿入方向</param>
		/// <param name="dHeight">開口モデルの高さ</param>
		/// <param name="dWidth">開口モデルの幅</param>
		/// <param name="dLength">開口モデルの長さ</param>
		/// <param name="dAngleHeight">開口モデルの高さ方向角度</param>
		/// <param name="dAngleWidht">開口モデルの幅方向角度</param>
		/// <param name="dExtLen">開口モデルの押し出し値</param>
		/// <param name="bMmToFeet">長さ等ミリをフィートに変換する場合</param>
		/// <param name="hostElm">ホスト要素(faceがnullの場合に使用)</param>
		/// <returns>
		///		0:正常
		///		1:ファミリーインスタンス生成失敗
		///		2:パラメータ値設定失敗
		///		3:開口モデルの長さが負の値
		///	</returns>
		public int CreateInstance(Document rvtDoc, FamilySymbol famSymbol, Face face, XYZ pos, XYZ vec, double dHeight, double dWidth, double dLength, double dAngleHeight = 0, double dAngleWidht = 0, double dExtLen = -1, bool bMmToFeet = false, Element hostElm = null)
		{
			// Placement needs either a face or a host element; the face is used first when both
			// are given.
			if(null == face && null == hostElm)
				return 1;

			double dExt = dExtLen;
			// A negative extrusion means "use the default of 300 mm". With bMmToFeet set, 300
			// stays in mm here and is converted with the other values below, so it is never
			// converted twice.
			if (RvGeom.RvGeomFuncs.CompareDouble(dExtLen, 0) < 0)
			{
				if (bMmToFeet)
					dExt = 300;
				else
					dExt = RvGeom.RvGeomFuncs.MmToFeet(300);
			}

			// pos, height, width, length and extrusion are converted from mm to feet. The angles
			// are in degrees and are never converted.
			if (bMmToFeet)
			{
				pos = RvGeom.RvGeomFuncs.MmToFeet(pos);
				dHeight = RvGeom.RvGeomFuncs.MmToFeet(dHeight);
				dWidth = RvGeom.RvGeomFuncs.MmToFeet(dWidth);
				dLength = RvGeom.RvGeomFuncs.MmToFeet(dLength);
				dExt = RvGeom.RvGeomFuncs.MmToFeet(dExt);
			}

			// The length is checked after conversion, but the sign does not change, so 3 is
			// returned before any instance is created.
			if (RvGeom.RvGeomFuncs.CompareDouble(dLength, 0) < 0)
				return 3;

			if (false == famSymbol.IsActive)
			{
				famSymbol.Activate();
			}

			// ファミリーインスタンス生成
			try
			{
				// With no face, the instance is placed on hostElm as a non-structural element.
				if (null != face)
					FamilyInstance = rvtDoc.Create.NewFamilyInstance(face, pos, vec, famSymbol);
				else
					FamilyInstance = rvtDoc.Create.NewFamilyInstance(pos, famSymbol, vec, hostElm, StructuralType.NonStructural);

				if (null == FamilyInstance)
					return 1;
			}
			catch(Exception)
			{
				return 1;
			}

			// ファミリーインスタンスの各パラメータ値設定
			if (false == SetHeight(dHeight))
				return 2;
			// The parameters are set one at a time and stop at the first failure, leaving the
			// instance in the model with only the earlier values set.
			if (false == SetWidth(dWidth))
				return 2;
			if (false == SetLength(dLength))
				return 2;
			if (false == SetAngleHeight(dAngleHeight))
				return 2;
			if (false == SetAngleWidht(dAngleWidht))
				return 2;
			if(false == SetExtLength(dExt))
				return 2;

			return 0;
		}
	}
}
