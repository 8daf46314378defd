/*
 * Wraps a Revit column family instance and reads or writes its steel parameters through the
 * SteelDefine singleton, which maps each ParamKey to a family parameter name. The UseFamilyType
 * mode in SteelSystemCommon switches behaviour in several places: RUG2014 skips the upper joint
 * height, and RUG2019/RUG2022 change which box thickness keys are written and invert the channel
 * Side flag. Joint heights feed both the calculation-sheet section list and the joint positions,
 * and the section sizes A/B/T1/T2/R1 feed the splice-plate offsets and face search. Static
 * builders turn raw section values into name-to-value dictionaries for creating family types and
 * instances.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace CreateSteelDetail
{
    /// <summary>
    /// 柱情報クラス
    /// </summary>
    public class SteelColm : RvSteel.RvSteelColm
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SteelColm()
        {
            // The default constructor leaves the column unbound, so FamilyInstance must be
            // assigned before use; GetColmFace, for one, calls FamilyInstance.GetTransform()
            // directly once the base lookup fails.
            FamilyInstance = null;
        }

        /// <summary>
        /// コンストラクタ(ファミリインスタンスから情報作成)
        /// </summary>
        /// <param name="fmInst">柱ファミリーインスタンス</param>
        public SteelColm(FamilyInstance fmInst) : base(fmInst) { }

        /// <summary>
        /// パラメータ設定(列挙値指定)
        /// </summary>
        /// <param name="paramKey">パラメータ列挙値</param>
        /// <param name="value">設定値</param>
        /// <returns>true：設定成功、false：失敗</returns>
        public bool SetParameter(SteelDefine.ParamKey paramKey, object value)
        {
            // Passes this column rather than its FamilyInstance, so SteelDefine can resolve the
            // parameter name for this column's family definition before writing the value.
            return SteelDefine.Instance.SetParameter(this, paramKey, value);
        }

        /// <summary>
        /// パラメータ取得(列挙値指定)
        /// </summary>
        /// <param name="paramKey">パラメータ列挙値</param>
        /// <param name="nLogOut">パラメータ未設定時のログ出力／0:出力しない／1:出力する</param>
        /// <returns>パラメータ</returns>
        public Parameter GetParameter(SteelDefine.ParamKey paramKey, int nLogOut = 1)
        {
            // Every parameter read in this class funnels through here, so the logging behaviour
            // selected by nLogOut applies to every caller that passes it.
            return SteelDefine.Instance.GetParameter(this, paramKey, nLogOut);
        }

        /// <summary>
        /// 符号を取得(工作図記号を含む)
        /// </summary>
        /// <returns>工作図記号を含む部材符号</returns>
        public string GetFugo()
        {
            // Unlike SetParameter and GetParameter, this delegates with the raw FamilyInstance
            // rather than this wrapper.
            return SteelDefine.Instance.Common.GetFugo(this.FamilyInstance);
        }

        /// <summary>
        /// ダイアフラムフラグを設定
        /// </summary>
        /// <param name="nOnOff">0:OFF, 1:ON</param>
        /// <returns>0:設定不要／1:設定成功／-1:設定失敗／-2:パラメータ未設定</returns>
        public int OnOffDiaphragmFlag(int nOnOff)
        {
            // The int result (0 no change needed, 1 set, -1 failed, -2 parameter missing) is
            // passed straight through, so callers must tell "not needed" apart from failure.
            return SteelDefine.Instance.Common.SetDiaphragmFlag(this.FamilyInstance, nOnOff);
        }

        /// <summary>
        /// 仕口長を設定
        /// </summary>
        /// <param name="dJointHeight">仕口長</param>
        /// <returns>true：設定成功／false：失敗</returns>
        public bool SetJointHeight(double dJointHeight)
        {
            // A null result means the family defines no JOINT_HEIGHT parameter (or it was not
            // found); that is reported as failure rather than as "nothing to do".
            Parameter p = GetParameter(SteelDefine.ParamKey.JOINT_HEIGHT);
            if (p == null)
            {
                return false;
            }
            // Parameter.Set returns false when the value cannot be stored, for example on a
            // read-only parameter, and that false becomes this method's result.
            return p.Set(dJointHeight);
        }

        /// <summary>
        /// 仕口長(Up)を設定
        /// </summary>
        /// <param name="dJointHeight">仕口長(Up)</param>
        /// <returns>true：設定成功／false：失敗</returns>
        public bool SetJointHeightUp(double dJointHeight)
        {
            // In RUG2014 mode the upper joint height does not exist, so the call reports success
            // without writing anything; GetJointHeightUp returns 0.0 in the same mode, which keeps
            // the two methods consistent.
            if (SteelSystemCommon.Instance.UseFamilyType == SteelSystemCommon.UseFamilyTypeMode.RUG2014)
            {
                // ラグ2014は対象外
                return true;
            }

            SteelDefine.ParamKey paramKey = SteelDefine.ParamKey.JOINT_HEIGHT_UP;
            // The name lookup passes false as its last argument and only an empty result is
            // checked; in RUG2022 mode a family with no mapped name is treated as not applicable
            // and succeeds, while in other modes it falls through and fails at the null check
            // below.
            if (SteelSystemCommon.Instance.UseFamilyType == SteelSystemCommon.UseFamilyTypeMode.RUG2022 &&
                String.IsNullOrEmpty(SteelDefine.Instance.GetParameterName(this.FamilyInstance, paramKey, false)))
            {
                // ラグ2022でパラメータ名が未設定の場合は対象外
                return true;
            }

            // Uses the default nLogOut of 1, so a missing parameter is logged here even though the
            // name check above already filtered the RUG2022 case.
            Parameter p = GetParameter(paramKey);
            if (p == null)
            {
                return false;
            }
            return p.Set(dJointHeight);
        }

        /// <summary>
        /// 仕口長を取得
        /// </summary>
        /// <param name="nOnlyH">0:H以外の形状は0.0を返す／1:H以外の形状も取得(形状によって極端に長い値になる場合あり)</param>
        /// <returns>仕口長(H以外の形状や未取得時は0.0)</returns>
        public double GetJointHeight(int nOnlyH = 1)
        {
            // Stays 0.0 whenever the family kind is excluded or the parameter is missing, so
            // callers cannot tell "no joint" from "not readable".
            double dValue = 0.0;
            SteelDefine.FamilyDefine fDefine = SteelDefine.Instance.GetFamilyDefine(this.FamilyInstance);
            // With nOnlyH == 1 (the default) only ColumnH families are read; any other value also
            // admits ColumnBox and ColumnPipe. Example: a box column returns 0.0 for
            // GetJointHeight() but the stored value for GetJointHeight(0), which is how
            // GetStbSecSteelColumnList calls it.
            if (fDefine.FamilyKind == SteelDefine.FamilyKind.ColumnH ||
                (nOnlyH != 1 && (fDefine.FamilyKind == SteelDefine.FamilyKind.ColumnBox || fDefine.FamilyKind == SteelDefine.FamilyKind.ColumnPipe)))
            {
                // Passes nLogOut 1, so a missing lower joint height is logged, unlike the silent
                // read in GetJointHeightUp.
                Parameter p = GetParameter(SteelDefine.ParamKey.JOINT_HEIGHT, 1);
                if (p != null)
                {
                    dValue = p.AsDouble();
                }
            }
            return dValue;
        }

        /// <summary>
        /// 仕口長(Up)を取得
        /// </summary>
        /// <param name="nOnlyH">0:H以外の形状は0.0を返す／1:H以外の形状も取得(形状によって極端に長い値になる場合あり)</param>
        /// <returns>仕口長(H以外の形状や未取得時は0.0)</returns>
        public double GetJointHeightUp(int nOnlyH = 1)
        {
            double dValue = 0.0;

            // The RUG2014 early return mirrors SetJointHeightUp, so every caller sees 0.0 (no
            // upper joint) in that mode.
            if (SteelSystemCommon.Instance.UseFamilyType == SteelSystemCommon.UseFamilyTypeMode.RUG2014)
            {
                // ラグ2014は対象外
                return dValue;
            }

            SteelDefine.FamilyDefine fDefine = SteelDefine.Instance.GetFamilyDefine(this.FamilyInstance);
            if (fDefine.FamilyKind == SteelDefine.FamilyKind.ColumnH ||
                (nOnlyH != 1 && (fDefine.FamilyKind == SteelDefine.FamilyKind.ColumnBox || fDefine.FamilyKind == SteelDefine.FamilyKind.ColumnPipe)))
            {
                // Passes nLogOut 0, so families that lack the upper joint height parameter are
                // read silently and simply yield 0.0.
                Parameter p = GetParameter(SteelDefine.ParamKey.JOINT_HEIGHT_UP, 0);
                if (p != null)
                {
                    dValue = p.AsDouble();
                }
            }
            return dValue;
        }

        /// <summary>
        /// 上端勾配高さを設定
        /// </summary>
        /// <param name="dSlopeH">上端勾配高さ</param>
        /// <returns>true：設定成功／false：失敗</returns>
        public bool SetTopSlopeH(double dSlopeH)
        {
            Parameter p = GetParameter(SteelDefine.ParamKey.TOP_SLOPE_H);
            if (p == null)
            {
                return false;
            }
            return p.Set(dSlopeH);
        }

        /// <summary>
        /// 上端勾配幅を設定
        /// </summary>
        /// <param name="dSlopeW">上端勾配幅</param>
        /// <returns>true：設定成功／false：失敗</returns>
        public bool SetTopSlopeW(double dSlopeW)
        {
            Parameter p = GetParameter(SteelDefine.ParamKey.TOP_SLOPE_W);
            if (p == null)
            {
                return false;
            }
            return p.Set(dSlopeW);
        }

        /// <summary>
        /// 材質名を取得(鉄骨集計用)
        /// </summary>
        /// <param name="prefix">プレフィックス(存在すればパラメータ値の前に付加)</param>
        /// <param name="suffix">サフィックス(存在すればパラメータ値の後に付加)</param>
        /// <returns>材質名(プレフィックス＋パラメータ(なければファミリの材質)＋サフィックス)</returns>
        public override string GetStructuralMaterialName(string prefix = "", string suffix = "")
        {
            // 材質パラメータがあれば、パラメータを優先的に取得
            string value = SteelDefine.Instance.Common.GetParamValue(SteelDefine.ParamKey.MATERIAL);
            // When the MATERIAL key maps to a non-empty value, that value is handed to
            // GetParameterMaterialName; otherwise the base class computes the name from the
            // family's own structural material.
            string structuralMaterialName = null;
            // An empty string and null are treated alike, so an empty configured value also falls
            // back to the base implementation.
            if (String.IsNullOrEmpty(value))
            {
                structuralMaterialName = base.GetStructuralMaterialName(prefix, suffix);
            }
            else
            {
                structuralMaterialName = this.GetParameterMaterialName(value, prefix, suffix);
            }
            return structuralMaterialName;
        }

        /// <summary>
        /// フランジ材質パラメータ名／腹板材質パラメータ名を取得
        /// </summary>
        /// <param name="nFlnWeb">0:フランジ材質パラメータ名／0以外:腹板材質パラメータ名</param>
        /// <returns>フランジ材質パラメータ名／腹板材質パラメータ名</returns>
        public static SteelDefine.ParamKey GetParamMaterialKey(int nFlnWeb)
        {
            SteelDefine.ParamKey paramKey;
            // Only 0 selects the flange key; any other value, including negatives, selects the web
            // key, which matches how GetMaterialName is called with 0 and 1.
            if (nFlnWeb == 0)
            {
                paramKey = SteelDefine.ParamKey.FLN_MATERIAL;
            }
            else
            {
                paramKey = SteelDefine.ParamKey.WEB_MATERIAL;
            }
            return paramKey;
        }

        /// <summary>
        /// フランジ材質名／腹板材質名を取得
        /// </summary>
        /// <param name="nFlnWeb">0:フランジ材質名／0以外:腹板材質名</param>
        /// <param name="prefix">プレフィックス(存在すればパラメータ値の前に付加)</param>
        /// <param name="suffix">サフィックス(存在すればパラメータ値の後に付加)</param>
        /// <returns>プレフィックス＋材質名(パラメータ)＋サフィックス</returns>
        public string GetMaterialName(int nFlnWeb, string prefix = "", string suffix = "")
        {
            SteelDefine.ParamKey paramKey = GetParamMaterialKey(nFlnWeb);
            // The false argument is passed unchanged to GetParameterName; the resolved parameter
            // name, which may be empty or null, is then passed to GetParameterMaterialName
            // together with the prefix and suffix.
            string materialName = SteelDefine.Instance.GetParameterName(this.FamilyInstance, paramKey, false);
            return this.GetParameterMaterialName(materialName, prefix, suffix);
        }

        /// <summary>
        /// 鉄骨計算書用の断面情報リスト
        /// </summary>
        /// <param name="stbMgr">構造モデル取得クラス</param>
        /// <returns>Null以外:鉄骨計算書用の断面情報リスト</returns>
        public List<stStbSecSteelColumnCLI> GetStbSecSteelColumnList(CCalStbManagerCLI stbMgr)
        {
            // -------------------------------
            // 断面名を取得
            string secSteelName = this.GetSecSteelName(stbMgr);
            // Without a section name no list is produced and null is returned, so callers must
            // null-check rather than expect an empty list.
            if (String.IsNullOrEmpty(secSteelName))
            {
                return null;
            }

            // -------------------------------
            // 情報を取得
            string prefix = SteelSystemCommon.Instance.GetParamValue(SteelSystemCommon.ParamKey.MATERIAL_PREFIX);
            // The same prefix and suffix from SteelSystemCommon are applied to the structural,
            // flange and web material names so all three are formatted alike.
            string suffix = SteelSystemCommon.Instance.GetParamValue(SteelSystemCommon.ParamKey.MATERIAL_SUFFIX);
            string structuralMatName = this.GetStructuralMaterialName(prefix, suffix);
            string flnMaterialName = this.GetMaterialName(0, prefix, suffix);
            string webMaterialName = this.GetMaterialName(1, prefix, suffix);
            // The flag is set when the lower joint height is non-zero per IsZero's tolerance.
            // Passing 0 means box and pipe columns count as well as H columns.
            bool isTopContinue = !RvGeom.RvGeomFuncs.IsZero(this.GetJointHeight(0));
            // Same test on the upper joint height; in RUG2014 mode GetJointHeightUp returns 0.0,
            // so this flag is always false there.
            bool isBottomContinue = !RvGeom.RvGeomFuncs.IsZero(this.GetJointHeightUp(0));

            // -------------------------------
            // 下部を作成
            stStbSecSteelColumnCLI addSo = new stStbSecSteelColumnCLI();
            addSo.shape = secSteelName;
            // The first entry covers the whole column ("ALL") only when neither joint exists; any
            // joint turns it into the "BOTTOM" segment.
            addSo.pos = isTopContinue ? "BOTTOM" : "ALL";
            // This second check makes the upper joint alone also force "BOTTOM", so the entry is
            // "ALL" only in the no-joint case.
            if (isBottomContinue)
            {
                addSo.pos = "BOTTOM";
            }
            // A null flange material name falls back to the structural material name; an empty
            // string is not null and is kept as is.
            addSo.strength_main = flnMaterialName != null ? flnMaterialName : structuralMatName;
            addSo.strength_web = webMaterialName;

            // -------------------------------
            // 計算書用リストを作成
            List<stStbSecSteelColumnCLI> addList = new List<stStbSecSteelColumnCLI>();
            // Entry 0 is the template: the later CENTER and TOP entries copy its shape and
            // strengths, so they must be filled in before any other entry is built.
            addList.Add(addSo);

            // -------------------------------
            // 仕口がある場合
            if (isTopContinue || isBottomContinue)
            {
                // 両方に仕口がある場合
                if (isTopContinue && isBottomContinue)
                {
                    // -------------------------------
                    // 途中を作成
                    addSo = new stStbSecSteelColumnCLI();
                    // Added only when both joints exist. Example: both flags true gives [BOTTOM,
                    // CENTER, TOP]; one flag true gives [BOTTOM, TOP]; none gives [ALL].
                    addSo.shape = addList[0].shape;
                    addSo.pos = "CENTER";
                    addSo.strength_main = addList[0].strength_main;
                    addSo.strength_web = addList[0].strength_web;

                    // 計算書用リストを作成
                    addList.Add(addSo);
                }

                // -------------------------------
                // 上部を作成
                addSo = new stStbSecSteelColumnCLI();
                // A TOP segment is added whenever at least one joint exists, so with a single
                // joint the list has exactly two entries.
                addSo.shape = addList[0].shape;
                addSo.pos = "TOP";
                addSo.strength_main = addList[0].strength_main;
                addSo.strength_web = addList[0].strength_web;

                // 計算書用リストを作成
                addList.Add(addSo);
            }
            // Every entry shares the same shape and strengths; only pos differs between them.
            return addList;
        }

        /// <summary>
        /// 断面名を取得
        /// </summary>
        /// <param name="stbMgr">構造モデル情報用ヘルパー(=null :全鉄骨部材が対象)</param>
        /// <returns>Null:取得失敗／Null以外:断面名</returns>
        public string GetSecSteelName(CCalStbManagerCLI stbMgr)
        {
            // -1 and false are fixed arguments to SteelDefine.GetSecSteelName; a null stbMgr is
            // passed through as well.
            return SteelDefine.Instance.GetSecSteelName(this, stbMgr, -1, false);
        }

        /// <summary>
        /// 指定端部の面を取得
        /// </summary>
        /// <param name="seFlg">0:始端／0以外:終端</param>
        /// <returns>Null以外:指定端部の面</returns>
        public override Face GetColmFace(int seFlg)
        {
            XYZ edgePnt;
            // edgePnt is discarded here; use the two-argument overload when the end point is also
            // needed.
            return GetColmFace(seFlg, out edgePnt);
        }

        /// <summary>
        /// 指定端部の面を取得(端部点も取得)
        /// </summary>
        /// <param name="seFlg">0:始端／0以外:終端</param>
        /// <param name="edgePnt">端部点／取得しない場合はnull</param>
        /// <returns>Null以外:指定端部の面</returns>
        public override Face GetColmFace(int seFlg, out XYZ edgePnt)
        {
            // 親の取得
            Face retFace = base.GetColmFace(seFlg, out edgePnt);
            // The slope-based search below runs only when the base class finds no face, so
            // families the base class already handles never reach it.
            if (retFace != null)
            {
                return retFace;
            }

            // 端部法線方向を取得
            XYZ checkPnt = edgePnt;
            // From here on FamilyInstance must be non-null, because its transform supplies the
            // local axes used to tilt the end normal.
            Transform tMat = this.FamilyInstance.GetTransform();
            XYZ normal = tMat.BasisZ;
            Parameter param = null;
            double dSlopeW, dSlopeH;
            // seFlg 0 reads the BOTTOM_SLOPE parameters; any other value reads the TOP_SLOPE ones.
            // A missing parameter leaves its slope at 0.0, which later leaves the axis unrotated
            // for that component.
            if (seFlg == 0)
            {
                // 始端勾配パラメータ
                dSlopeW = 0.0;
                param = GetParameter(SteelDefine.ParamKey.BOTTOM_SLOPE_W);
                if (param != null)
                {
                    dSlopeW = param.AsDouble();
                }
                dSlopeH = 0.0;
                param = GetParameter(SteelDefine.ParamKey.BOTTOM_SLOPE_H);
                if (param != null)
                {
                    dSlopeH = param.AsDouble();
                }
            }
            else
            {
                // 終端勾配パラメータ
                dSlopeW = 0.0;
                param = GetParameter(SteelDefine.ParamKey.TOP_SLOPE_W);
                if (param != null)
                {
                    dSlopeW = param.AsDouble();
                }
                dSlopeH = 0.0;
                param = GetParameter(SteelDefine.ParamKey.TOP_SLOPE_H);
                if (param != null)
                {
                    dSlopeH = param.AsDouble();
                }
            }
            // The local Z axis is rotated first by dSlopeW around negated BasisY, then by dSlopeH
            // around negated BasisX, giving the sloped end plane's normal. Example: both slopes
            // 0.0 leave normal equal to BasisZ.
            normal = RvGeom.RvGeomFuncs.RotatedVector(RvGeom.RvGeomFuncs.RotatedVector(tMat.BasisZ, dSlopeW, tMat.BasisY.Negate()), dSlopeH, tMat.BasisX.Negate());
            if (seFlg == 0)
            {
                // At the start end the outward normal points against local Z, so the vector is
                // flipped; the end face search needs the outward direction.
                normal = normal.Negate();
            }

            // 端部法線方向で、点と距離が近い面を取得
            if (checkPnt != null)
            {
                // Uses the end point from the base call; if that point is null this search is
                // skipped and the fallback below runs instead.
                retFace = RvGeom.RvGeomFuncs.GetFaceNearest(this.FamilyInstance, checkPnt, normal, RvGeom.RvGeomFuncs.AlwPnt, false, true);
            }

            // ヒットしなかったら別の方法で面取得
            if (retFace == null)
            {
                // Fallback: a point taken from the solid at this end is used instead, and only
                // when a face is found there is edgePnt replaced, so on total failure edgePnt
                // keeps the base value.
                XYZ sPnt = GetSolidePoint(seFlg);
                if (sPnt != null)
                {
                    // 法線方向の面を取得
                    retFace = RvGeom.RvGeomFuncs.GetFaceNearest(this.FamilyInstance, sPnt, normal, RvGeom.RvGeomFuncs.AlwPnt, false, true);
                    // edgePnt is updated only on a hit, so the returned point always matches the
                    // returned face when both are non-null.
                    if (retFace != null)
                    {
                        // 取得した端部点をセット
                        edgePnt = sPnt;
                    }
                }
            }
            return retFace;
        }

        /// <summary>
        /// 仕口情報を取得
        /// </summary>
        /// <param name="nJntFlg">仕口有無フラグ[0]:始端 [1]:終端(1：仕口あり／0：無し)</param>
        /// <param name="jntPos">継手位置(仕口がある場合のみセット／原寸上の位置になる。通り芯芯ではない)</param>
        /// <returns>部材の行列</returns>
        public Transform GetJointInfo(ref int[] nJntFlg, ref XYZ[] jntPos)
        {
            // 初期化
            nJntFlg[0] = nJntFlg[1] = 0;
            // Both outputs are reset first, so a column without joints returns flags {0,0} and
            // zero positions. The caller must pass arrays of length 2 or more.
            jntPos[0] = jntPos[1] = XYZ.Zero;

            // 行列は取得
            Transform tMat = GetTransform();

            // -------------------------------
            // 仕口高さを取得
            double[] jHei = new double[2];
            // Uses the default nOnlyH of 1, so only ColumnH families report a lower joint here;
            // box and pipe columns yield 0.0 and no flag.
            jHei[0] = GetJointHeight();
            jHei[1] = this.GetJointHeightUp();
            // A flag is set only for a height strictly greater than zero per CompareDouble, so
            // zero or negative heights mean no joint.
            if (RvGeom.RvGeomFuncs.CompareDouble(jHei[0], 0.0) > 0)
            {
                nJntFlg[0] = 1;
            }
            if (RvGeom.RvGeomFuncs.CompareDouble(jHei[1], 0.0) > 0)
            {
                nJntFlg[1] = 1;
            }

            // 仕口無い場合は以降処理不要
            if (nJntFlg[0] == 0 && nJntFlg[1] == 0)
            {
                // The transform is returned even when no joint exists, so callers always get the
                // member matrix.
                return tMat;
            }

            // -------------------------------
            // 断面サイズを取得
            Parameter p = GetParameter(SteelDefine.ParamKey.A);
            double A = 0.0;
            if (p != null && p.StorageType == StorageType.Double)
            {
                A = p.AsDouble();
            }
            p = GetParameter(SteelDefine.ParamKey.B);
            double B = 0.0;
            if (p != null && p.StorageType == StorageType.Double)
            {
                B = p.AsDouble();
            }

            // -------------------------------
            // 仕口位置を取得
            XYZ bgnPnt = GetColmPoint(0);
            // The start and end points set the column axis; the start-side joint is measured from
            // the start point and the end-side joint from the end point.
            XYZ endPnt = GetColmPoint(1);

            // 鉛直方向を取得
            XYZ vDir = RvGeom.RvGeomFuncs.GetNormalVector(bgnPnt, endPnt);
            // Index 0 is the start end and index 1 the end end, matching nJntFlg and jHei.
            for (int i = 0; i < 2; i++)
            {
                if (nJntFlg[i] == 0)
                {
                    // 仕口無し
                    continue;
                }

                // The end-side position moves back along the axis by the joint height, the start
                // side moves forward. Example: bgnPnt z=0, endPnt z=10, both heights 1 give
                // positions at z=1 and z=9.
                if (i == 1)
                {
                    // 終端側
                    jntPos[i] = RvGeom.RvGeomFuncs.GetMovePoint(endPnt, vDir, -jHei[i]);
                }
                else
                {
                    // 始端側
                    jntPos[i] = RvGeom.RvGeomFuncs.GetMovePoint(bgnPnt, vDir, jHei[i]);
                }
            }

            return tMat;
        }

        /// <summary>
        /// 鉄骨部材の部材サイズを取得
        /// </summary>
        /// <param name="dSize">
        /// 部材サイズ[0]:高さ/外形[1]:幅/板厚/外形厚[2]:ウェブ板厚/板厚[3]:フランジ板厚/板厚/外形細[4]:フィレット半径
        /// 4個以下なら処理しない
        /// </param>
        /// <param name="nMmFlg">
        /// 単位[mm]情報設定フラグ[0]:スケールフィート[1]:ミリ
        /// </param>
        public int GetParamSteelSize(ref double[] dSize, int nMmFlg = 0)
        {
            // -------------------------------
            // チェック
            if (dSize.Length < 5)
            {
                // -1 means the array is too short and nothing is written; a shorter array would
                // fail at dSize[4].
                return -1;
            }

            // -------------------------------
            // 高さを取得
            SteelDefine.ParamKey paramKey = SteelDefine.ParamKey.A;
            Parameter p = this.GetParameter(paramKey);
            if (p == null)
            {
                // 0 means a parameter was missing. Values read before the missing one are already
                // written, so dSize can be partly filled on this result.
                return 0;
            }
            // nMmFlg 1 converts the value with FeetToMm; any other value keeps Revit's internal
            // feet. The same switch is repeated for every dimension below.
            if (nMmFlg == 1)
            {
                dSize[0] = RvGeom.RvGeomFuncs.FeetToMm(p.AsDouble());
            }
            else
            {
                dSize[0] = p.AsDouble();
            }

            // -------------------------------
            // 幅を取得
            paramKey = SteelDefine.ParamKey.B;
            p = this.GetParameter(paramKey);
            if (p == null)
            {
                return 0;
            }
            if (nMmFlg == 1)
            {
                dSize[1] = RvGeom.RvGeomFuncs.FeetToMm(p.AsDouble());
            }
            else
            {
                dSize[1] = p.AsDouble();
            }

            // -------------------------------
            // ウェブ板厚を取得
            paramKey = SteelDefine.ParamKey.T1;
            p = this.GetParameter(paramKey);
            if (p == null)
            {
                return 0;
            }
            if (nMmFlg == 1)
            {
                dSize[2] = RvGeom.RvGeomFuncs.FeetToMm(p.AsDouble());
            }
            else
            {
                dSize[2] = p.AsDouble();
            }

            // -------------------------------
            // フランジ板厚を取得
            paramKey = SteelDefine.ParamKey.T2;
            p = this.GetParameter(paramKey);
            if (p == null)
            {
                return 0;
            }
            if (nMmFlg == 1)
            {
                dSize[3] = RvGeom.RvGeomFuncs.FeetToMm(p.AsDouble());
            }
            else
            {
                dSize[3] = p.AsDouble();
            }

            // -------------------------------
            // フィレット半径を取得
            paramKey = SteelDefine.ParamKey.R1;
            p = this.GetParameter(paramKey);
            if (p == null)
            {
                return 0;
            }
            if (nMmFlg == 1)
            {
                dSize[4] = RvGeom.RvGeomFuncs.FeetToMm(p.AsDouble());
            }
            else
            {
                dSize[4] = p.AsDouble();
            }

            // 1 is returned only when all five values A, B, T1, T2 and R1 were found and written.
            return 1;
        }

        /// <summary>
        /// 接合板の高さをベースに長さを取得
        /// </summary>
        /// <param name="dBoltLeng">
        /// ボルトの基本長リスト[0]:下部の板に対するボルトの基本長／[1]:上部の板に対するボルトの基本長／[2]:添え板のボルトの基本長
        /// </param>
        /// <param name="nSeFlg">始終端フラグ／0:始端／1:終端</param>
        public void GetSpliceBoltBaseLength(ref double[] dBoltLeng, int nSeFlg)
        {
            // 接合高さをベースに、下部の板の位置を取得
            double[] jointHeightList = new double[5];
            // This method's result does not depend on nSeFlg. The five offsets and the web
            // thickness come from GetSpliceJointHeight, still in feet.
            double dWebThick = 0.0;
            this.GetSpliceJointHeight(ref jointHeightList, ref dWebThick);

            // 断面中心から板位置の長さを取得
            double[] boltLengList = new double[3];
            // Both differences reduce to the flange thickness T2, because the outer and inner
            // offsets differ by size[3] at each flange. Example: A 0.4, T2 0.02 gives 0.02 for [0]
            // and [1].
            boltLengList[0] = Math.Abs(jointHeightList[1] - jointHeightList[0]);
            boltLengList[1] = Math.Abs(jointHeightList[4] - jointHeightList[3]);
            boltLengList[2] = dWebThick;

            // フィートをmmに変換
            dBoltLeng[0] = RvGeom.RvGeomFuncs.FeetToMm(boltLengList[0]);
            dBoltLeng[1] = RvGeom.RvGeomFuncs.FeetToMm(boltLengList[1]);
            dBoltLeng[2] = RvGeom.RvGeomFuncs.FeetToMm(boltLengList[2]);
        }

        /// <summary>
        /// 部材の断面からスプライスプレートの基準位置を取得(x軸方向の中心からの位置リスト)
        /// </summary>
        /// <param name="dSplLeng">スプライスプレートの基準長リスト／フランジ部材中心から板位置の長さを返す(5個以下なら処理しない)</param>
        /// <param name="dWebThick">ウェブ板厚／幅</param>
        public void GetSpliceJointHeight(ref double[] dSplLeng, ref double dWebThick)
        {
            // 部材サイズ情報取得
            double[] size = new double[5];
            // The return code of GetParamSteelSize is ignored, so a missing parameter leaves its
            // slot at 0.0 (and later slots unread) and the offsets below are built from those
            // zeros.
            this.GetParamSteelSize(ref size, 0);

            // スプライスプレートの条件(マスター固定)
            // 部材から板の長さリストを返す
            dSplLeng[0] = size[0] / 2.0;
            // The offsets run from the outer face of one flange to the outer face of the other,
            // measured from the section centre. Example: A 0.4, T2 0.02 gives [0.2, 0.18, 0.0,
            // -0.18, -0.2].
            dSplLeng[1] = size[0] / 2.0 - size[3];
            dSplLeng[2] = 0.0;
            dSplLeng[3] = -size[0] / 2.0 + size[3];
            dSplLeng[4] = -size[0] / 2.0;

            // ウェブ板厚
            dWebThick = size[2];
        }

        /// <summary>
        /// 指定勾配位置を基準にスプライスプレートの情報を取得
        ///  (端部法線方向の指定位置から、ボルト基準長指定に従った位置で取得)
        /// </summary>
        /// <param name="colmMat">スプライスプレート位置から見た親Revit部材行列</param>
        /// <param name="jntPos">親Revit部材と仕口の接合位置(原寸上の位置になる。通り芯芯ではない)</param>
        /// <param name="jntSe">接合位置の始終端(0:始端／1:終端)</param>
        /// <param name="dInsidePos">接合位置から板までの、鉄骨柱断面中央から板位置の線引き上での長さ／出力予定(負数可能)</param>
        /// <param name="splPosList">
        /// 各厚板のスプライスプレートの取得位置[0]:下部の板上／[3]:上部の板上(NG予定な配列長は呼出し側チェック※)
        /// [4]:下部の板下／[7]:上部の板下(nullの場合、処理不要)
        /// 切欠き予定(切欠き処理が別途必要)[1]:右かつ下部の板下／[2]:左かつ下部の板下／[5]:右かつ上部の板上／[6]:左かつ上部の板上
        /// </param>
        /// <param name="splFaceList">
        /// 各厚板のスプライスプレートの取得面[0]:下部の板上／[3]:上部の板上(NG予定な配列長は呼出し側チェック※)
        /// [4]:下部の板下／[7]:上部の板下(nullの場合、処理不要)
        /// 切欠き予定(切欠き処理が別途必要)[1]:右かつ下部の板下／[2]:左かつ下部の板下／[5]:右かつ上部の板上／[6]:左かつ上部の板上
        /// </param>
        /// <param name="splFaceMatList">
        /// 各厚板のスプライスプレートの点取得位置の為の行列[0]:下部の板上／[3]:上部の板上(NG予定な配列長は呼出し側チェック※)
        /// [4]:下部の板下／[7]:上部の板下(nullの場合、処理不要)
        /// 切欠き予定(切欠き処理が別途必要)[1]:右かつ下部の板下／[2]:左かつ下部の板下／[5]:右かつ上部の板上／[6]:左かつ上部の板上
        /// </param>
        /// <param name="dBoltBaseT">ボルト位置の長さ[0]:下部の板に対するボルトの基本長／[1]:上部の板に対するボルトの基本長／[2]:添え板のボルトの基本長</param>
        /// <returns>0:成功／NG:失敗</returns>
        public int GetSpliceJointPosFace(Transform colmMat, XYZ jntPos, int jntSe, double dInsidePos, ref XYZ[] splPosList, ref Face[] splFaceList, ref Transform[] splFaceMatList, ref double[] dBoltBaseT)
        {
            // -------------------------------
            // 初期化
            dBoltBaseT[0] = 0.0;
            // The bolt lengths are cleared before the array-length check, so even an early return
            // of 1 leaves them at zero.
            dBoltBaseT[1] = 0.0;
            dBoltBaseT[2] = 0.0;

            // -------------------------------
            // 配列長チェック
            if (splPosList.Length != 8 || splFaceList.Length != 8)
            {
                // 想定出力以外
                return 1;
            }

            // -------------------------------
            // 部材サイズ情報取得
            double[] size = new double[5];
            // Section sizes are read in feet (flag 0) and passed to GetSteelSplicePlatePos
            // together with the offsets.
            this.GetParamSteelSize(ref size, 0);

            // -------------------------------
            // 断面中心からのボルトの線引く位置を作成(部材の横軸ベース)
            double[] splXList = new double[5];
            double dWebThick = 0.0;
            this.GetSpliceJointHeight(ref splXList, ref dWebThick);
            // Same flange-thickness and web-thickness values as GetSpliceBoltBaseLength, but left
            // in feet here rather than converted to mm.
            dBoltBaseT[0] = Math.Abs(splXList[1] - splXList[0]);
            dBoltBaseT[1] = Math.Abs(splXList[4] - splXList[3]);
            dBoltBaseT[2] = dWebThick;

            // -------------------------------
            // スプライスプレートに対する行列
            // 原点を接合位置にセット
            Transform tMat = new Transform(colmMat);
            // The copy keeps the caller's colmMat unchanged while moving the origin to the joint,
            // so plate positions are computed relative to the joint.
            tMat.Origin = jntPos;

            // -------------------------------
            // スプライスプレートの配置座標を取得
            SteelCommonFuncs.GetSteelSplicePlatePos(ref splPosList, 0, tMat, dInsidePos, size, splXList, dWebThick);

            // -------------------------------
            // 座標情報を元に、スプライスプレートを取得
            for (int i = 0; i < 8; i++)
            {
                // Each slot starts null so that an entry with no face found reads as null.
                splFaceList[i] = null;

                // Plates 0, 5 and 6 look along +BasisY, plates 1, 2 and 7 along -BasisY, plate 3
                // along +BasisX, and every remaining index (only 4) along -BasisX.
                XYZ normVec;
                // plate法線方向を求めて調整
                if (i == 0 || i == 5 || i == 6)
                {
                    normVec = tMat.BasisY;
                }
                else if (i == 1 || i == 2 || i == 7)
                {
                    normVec = tMat.BasisY.Negate();
                }
                else if (i == 3)
                {
                    normVec = tMat.BasisX;
                }
                else
                {
                    normVec = tMat.BasisX.Negate();
                }

                // Each plate position is matched against the column's faces along its normal, with
                // 0.1 and true passed as the search tolerance and flag; a miss leaves the slot
                // null.
                Face tmp = RvGeom.RvGeomFuncs.GetFaceNearest(FamilyInstance, splPosList[i], normVec, 0.1, true, true);
                if (tmp != null)
                {
                    splFaceList[i] = tmp;
                }
            }
            // 0 is returned even if some or all faces were not found, so callers must check
            // individual slots for null.
            return 0;
        }

        /// <summary>
        /// 柱種別がポストか判断する
        /// </summary>
        /// <returns>true:ポスト柱 / false:ポスト柱でない</returns>
        public bool IsPost()
        {
            // ポストの場合、[ポスト用部材かどうか]のパラメータに"ポスト"がセットされている為、そちらから判定
            if (SteelDefine.Instance.Common.GetColumnKind(FamilyInstance) == SteelDefine.ColumnKind.POST)
            {
                // Only the column-kind lookup decides; no other parameter is consulted here.
                return true;
            }

            return false;
        }

        /// <summary>
        /// ポストとして扱うかどうかを設定する
        /// </summary>
        /// <param name="isBuzaiUse">683マスタから追加で設定するかどうか</param>
        /// <returns>true:設定成功 / false:設定失敗</returns>
        public bool SetPost(bool isBuzaiUse)
        {
            // 戻り値
            bool retValue = false;

            // 683マスタから設定する場合
            if (isBuzaiUse)
            {
                // Any result of 0 or more counts as success, so only negative results from
                // SetParamInstanceBuzaiUse leave retValue false.
                if (0 <= RvCommon.RvCommonFuncs.SetParamInstanceBuzaiUse(FamilyInstance,
                    SteelCommonConst.SharedParamValue.BUZAI_USE_POST, false))
                {
                    retValue = true;
                }
            }
            else
            {
                // ポスト柱だった場合、処理を抜ける
                if (SteelDefine.Instance.Common.GetColumnKind(FamilyInstance) == SteelDefine.ColumnKind.POST)
                {
                    // A column already marked POST returns true without writing again, so repeated
                    // calls are harmless.
                    return true;
                }

                // ポスト柱設定用のパラメータ名を取得する
                string kindParamRvtName =
                    SteelDefine.Instance.Common.GetParamValue(SteelDefine.ParamKey.COLUMN_KIND);
                // If the family configuration has no parameter name for COLUMN_KIND, the post flag
                // cannot be stored and the method fails.
                if (String.IsNullOrEmpty(kindParamRvtName))
                {
                    return false;
                }

                // パラメータ名からパラメータを取得する
                Parameter kindParam = RvCommon.RvCommonFuncs.GetFamilyParameter(FamilyInstance, kindParamRvtName, true);
                // The lookup passes true as its last argument; a null result aborts with false
                // before anything is written.
                if (kindParam == null)
                {
                    return false;
                }

                // 柱種別／ポストを設定
                retValue = RvCommon.RvCommonFuncs.SetParameterValue(kindParam,
                    SteelDefine.Instance.Common.GetColumnKindStr(SteelDefine.ColumnKind.POST));
            }

            // Reached only by the two writing paths; the early returns above skip it.
            return retValue;
        }

        /// <summary>
        /// 683で指定されている柱が除外対象か否かを判定
        /// </summary>
        /// <param name="nMode">判断モード(0:デフォルト 1:集計系 2:変換系)</param>
        /// <returns>true:683で指定されている ほか:なし</returns>
        public bool IsExclusion(int nMode)
        {
            // Mode 0 and 1 consult the 683 exclusion flag; any other mode skips this check.
            if (nMode == 0 || nMode == 1)
            {
                // モードが集計系解析の場合
                // 683フラグを参照
                if (RvCommon.RvCommonFuncs.IsParamInstanceBuzaiUse(FamilyInstance,
                    SteelCommonConst.SharedParamValue.BUZAI_USE_EXCLUSION) == true)
                {
                    return true;
                }
            }
            // Mode 0 and 2 also treat a non-analytical column as excluded, so mode 0 applies both
            // tests and any mode outside 0 to 2 always returns false.
            if (nMode == 0 || nMode == 2)
            {
                if (IsAnalytical() == false)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// RC柱か否かを判定
        /// </summary>
        /// <returns>true:RC柱／false:上記以外</returns>
        public bool IsRC()
        {
            // Only the RCColumn model type counts; every other model type, steel or not, returns
            // false.
            if (SteelDefine.Instance.GetModelType(this.FamilyInstance) != SteelDefine.ModelType.RCColumn)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// FC値とサイズ情報を取得
        /// </summary>
        /// <param name="dFusagi">[OUT]FC値(N/mm2)／戻り値==false時はセットされない</param>
        /// <param name="dA">[OUT]断面サイズA(mm)／戻り値==false時はセットされない</param>
        /// <param name="dB">[OUT]断面サイズB(mm)／戻り値==false時はセットされない</param>
        /// <returns>true:成功／false:失敗</returns>
        public bool GetRCParameter(out double dFusagi, out double dA, out double dB)
        {
            // All outputs start at 0.0, so on a false result they hold zero, except that dA
            // already holds its converted value when only B is missing.
            dA = dB = dFusagi = 0.0;
            if (SteelDefine.Instance.GetModelType(this.FamilyInstance) != SteelDefine.ModelType.RCColumn)
            {
                return false;
            }

            // A,B,FCを設定
            Parameter param = GetParameter(SteelDefine.ParamKey.A, 2);
            // The 2 passed as nLogOut differs from the 0/1 used elsewhere; its handling belongs to
            // SteelDefine.GetParameter.
            if (param == null)
            {
                return false;
            }
            // A and B are converted from feet to mm via FeetToMm.
            dA = RvGeom.RvGeomFuncs.FeetToMm(param.AsDouble());
            param = GetParameter(SteelDefine.ParamKey.B, 2);
            if (param == null)
            {
                return false;
            }
            dB = RvGeom.RvGeomFuncs.FeetToMm(param.AsDouble());
            // The FC value is not read from the column; it comes from the shared RCColumn setting
            // in SteelDefine, so every RC column gets the same value.
            dFusagi = SteelDefine.Instance.RCColumn.dFusagi;
            return true;
        }

        /// <summary>
        /// H形鋼用のパラメータ一覧作成
        /// </summary>
        /// <param name="famName">[OUT]ファミリ名</param>
        /// <param name="dColmH">H形鋼のA</param>
        /// <param name="dColmW">H形鋼のB</param>
        /// <param name="dWebT">H形鋼のT1</param>
        /// <param name="dFlnT">H形鋼のT2</param>
        /// <param name="dFillet">H形鋼のR1</param>
        /// <param name="nBuildH">H形鋼のBuild</param>
        /// <param name="defFamKind">ファミリの種類</param>
        /// <returns>パラメータ一覧</returns>
        public static Dictionary<string, RvCommon.RvCommonFuncs.ParamValue> 
            GetFamilyTypeValueColmH(out string famName, double dColmH, double dColmW, 
            double dWebT, double dFlnT, double dFillet, int nBuildH,
            SteelDefine.FamilyKind defFamKind = SteelDefine.FamilyKind.ColumnH)
        {
            // -------------------------------
            // 初期化
            famName = String.Empty;

            // The family definition for the requested kind supplies both the family name and the
            // parameter names; without one, famName stays empty and null is returned.
            SteelDefine.FamilyDefine fDefine
                = SteelDefine.Instance.GetFamilyDefine(defFamKind);
            if (fDefine == null)
            {
                return null;
            }
            // famName is set before the dictionary is built, so the out value is valid on every
            // non-null return.
            famName = fDefine.Name;

            // -------------------------------
            // パラメータ一覧を返す
            Dictionary<string, RvCommon.RvCommonFuncs.ParamValue> retDict
                = new Dictionary<string, RvCommon.RvCommonFuncs.ParamValue>();

            // H形鋼のA
            string sParamName = fDefine.GetParameterName(SteelDefine.ParamKey.A);
            // Each value is added only when the definition maps a name for that key, so the
            // dictionary holds just the parameters this family actually has. Dictionary.Add throws
            // if two keys map to the same name.
            if (!String.IsNullOrEmpty(sParamName))
            {
                retDict.Add(sParamName, new RvCommon.RvCommonFuncs.ParamValue(dColmH.ToString(), true));
            }

            // H形鋼のB
            sParamName = fDefine.GetParameterName(SteelDefine.ParamKey.B);
            if (!String.IsNullOrEmpty(sParamName))
            {
                retDict.Add(sParamName, new RvCommon.RvCommonFuncs.ParamValue(dColmW.ToString(), true));
            }

            // H形鋼のT1
            sParamName = fDefine.GetParameterName(SteelDefine.ParamKey.T1);
            if (!String.IsNullOrEmpty(sParamName))
            {
                retDict.Add(sParamName, new RvCommon.RvCommonFuncs.ParamValue(dWebT.ToString(), true));
            }

            // H形鋼のT2
            sParamName = fDefine.GetParameterName(SteelDefine.ParamKey.T2);
            if (!String.IsNullOrEmpty(sParamName))
            {
                retDict.Add(sParamName, new RvCommon.RvCommonFuncs.ParamValue(dFlnT.ToString(), true));
            }

            // H形鋼のR1
            sParamName = fDefine.GetParameterName(SteelDefine.ParamKey.R1);
            if (!String.IsNullOrEmpty(sParamName))
            {
                retDict.Add(sParamName, new RvCommon.RvCommonFuncs.ParamValue(dFillet.ToString(), true));
            }

            // H形鋼のBuild
            sParamName = fDefine.GetParameterName(SteelDefine.ParamKey.BUILD);
            if (!String.IsNullOrEmpty(sParamName))
            {
                // Build is the one entry here flagged false in ParamValue; every dimension entry
                // above is flagged true. The value is written with int.ToString().
                retDict.Add(sParamName, new RvCommon.RvCommonFuncs.ParamValue(nBuildH.ToString(), false));
            }

            return retDict;
        }

        /// <summary>
        /// H形鋼用のファミリインスタンスパラメータ一覧作成
        /// </summary>
        /// <param name="dJntH">接合部の高さ</param>
        /// <param name="dTopSlopeH">上端勾配／高さ</param>
        /// <param name="dTopSlopeW">上端勾配／幅</param>
        /// <param name="dBaseSlopeH">始端勾配／高さ</param>
        /// <param name="dBaseSlopeW">始端勾配／幅</param>
        /// <param name="defFamKind">ファミリの種類</param>
        /// <returns>パラメータ一覧</returns>
        public static Dictionary<string, string> GetFamilyInstValueColmH(double dJntH,
            double dTopSlopeH, double dTopSlopeW,
            double dBaseSlopeH, double dBaseSlopeW,
            SteelDefine.FamilyKind defFamKind = SteelDefine.FamilyKind.ColumnH)
        {
            // Instance-level values are plain strings rather than ParamValue, and the joint height
            // and both slope pairs are added only where the definition names them.
            SteelDefine.FamilyDefine fDefine
                = SteelDefine.Instance.GetFamilyDefine(defFamKind);
            if (fDefine == null)
            {
                return null;
            }

            // -------------------------------
            // パラメータ一覧を返す
            Dictionary<string, string> retDict
                = new Dictionary<string, string>();

            // 接合部の高さ
            string sParamName = fDefine.GetParameterName(SteelDefine.ParamKey.JOINT_HEIGHT);
            if (!String.IsNullOrEmpty(sParamName))
            {
                // The double is written with ToString(), which formats it in the current culture.
                retDict.Add(sParamName, dJntH.ToString());
            }

            // 上端勾配／高さ
            sParamName = fDefine.GetParameterName(SteelDefine.ParamKey.TOP_SLOPE_H);
            if (!String.IsNullOrEmpty(sParamName))
            {
                retDict.Add(sParamName, dTopSlopeH.ToString());
            }

            // 上端勾配／幅
            sParamName = fDefine.GetParameterName(SteelDefine.ParamKey.TOP_SLOPE_W);
            if (!String.IsNullOrEmpty(sParamName))
            {
                retDict.Add(sParamName, dTopSlopeW.ToString());
            }

            // 始端勾配／高さ
            sParamName = fDefine.GetParameterName(SteelDefine.ParamKey.BOTTOM_SLOPE_H);
            if (!String.IsNullOrEmpty(sParamName))
            {
                retDict.Add(sParamName, dBaseSlopeH.ToString());
            }

            // 始端勾配／幅
            sParamName = fDefine.GetParameterName(SteelDefine.ParamKey.BOTTOM_SLOPE_W);
            if (!String.IsNullOrEmpty(sParamName))
            {
                retDict.Add(sParamName, dBaseSlopeW.ToString());
            }

            return retDict;
        }

        /// <summary>
        /// 角形鋼用のパラメータ一覧作成
        /// </summary>
        /// <param name="famName">[OUT]ファミリ名</param>
        /// <param name="dColmH">角形鋼のA</param>
        /// <param name="dColmW">角形鋼のB</param>
        /// <param name="dPlateT">角形鋼の板厚</param>
        /// <param name="dFillet">角形鋼のR1</param>
        /// <param name="dBBoxT1T2">角形鋼のT1T2</param>
        /// <param name="dBBoxT1">角形鋼のT1</param>
        /// <param name="dBBoxT2">角形鋼のT2</param>
        /// <param name="nRoll">角形鋼のRoll</param>
        /// <param name="nBuild">角形鋼のBuild</param>
        /// <param name="defFamKind">ファミリの種類</param>
        /// <returns>パラメータ一覧</returns>
        public static Dictionary<string, RvCommon.RvCommonFuncs.ParamValue>
            GetFamilyTypeValueColmBox(out string famName, double dColmH, double dColmW,
            double dPlateT, double dFillet, double dBBoxT1T2, double dBBoxT1,
            double dBBoxT2, int nRoll = 0, int nBuild = 0,
            SteelDefine.FamilyKind defFamKind = SteelDefine.FamilyKind.ColumnBox)
        {
            // -------------------------------
            // 初期化
            famName = String.Empty;

            // Same pattern as the H builder: a missing definition returns null with famName left
            // empty.
            SteelDefine.FamilyDefine fDefine
                = SteelDefine.Instance.GetFamilyDefine(defFamKind);
            if (fDefine == null)
            {
                return null;
            }
            famName = fDefine.Name;

            // -------------------------------
            // パラメータ一覧を返す
            Dictionary<string, RvCommon.RvCommonFuncs.ParamValue> retDict
                = new Dictionary<string, RvCommon.RvCommonFuncs.ParamValue>();

            // 角形鋼のA
            string sParamName = fDefine.GetParameterName(SteelDefine.ParamKey.A);
            if (!String.IsNullOrEmpty(sParamName))
            {
                retDict.Add(sParamName, new RvCommon.RvCommonFuncs.ParamValue(dColmH.ToString(), true));
            }

            // 角形鋼のB
            sParamName = fDefine.GetParameterName(SteelDefine.ParamKey.B);
            if (!String.IsNullOrEmpty(sParamName))
            {
                retDict.Add(sParamName, new RvCommon.RvCommonFuncs.ParamValue(dColmW.ToString(), true));
            }

            // 角形鋼の板厚
            sParamName = fDefine.GetParameterName(SteelDefine.ParamKey.T);
            if (!String.IsNullOrEmpty(sParamName))
            {
                retDict.Add(sParamName, new RvCommon.RvCommonFuncs.ParamValue(dPlateT.ToString(), true));
            }

            // 角形鋼のR1
            sParamName = fDefine.GetParameterName(SteelDefine.ParamKey.R1);
            if (!String.IsNullOrEmpty(sParamName))
            {
                retDict.Add(sParamName, new RvCommon.RvCommonFuncs.ParamValue(dFillet.ToString(), true));
            }

            // ラグ2019／2022の場合
            if (SteelSystemCommon.Instance.UseFamilyType == SteelSystemCommon.UseFamilyTypeMode.RUG2019 ||
                SteelSystemCommon.Instance.UseFamilyType == SteelSystemCommon.UseFamilyTypeMode.RUG2022)
            {
                // In RUG2019/RUG2022 mode only the T2 key is written for the box thickness;
                // BUILD_T1_T2 and T1 are not added.
                sParamName = fDefine.GetParameterName(SteelDefine.ParamKey.T2);
                if (!String.IsNullOrEmpty(sParamName))
                {
                    // A positive dBBoxT1T2 selects dBBoxT2; otherwise the plain plate thickness
                    // goes into T2. Example: dBBoxT1T2 0.0 and dPlateT 0.03 give T2 = 0.03.
                    if (RvGeom.RvGeomFuncs.CompareDouble(dBBoxT1T2, 0.0) > 0)
                    {
                        retDict.Add(sParamName, new RvCommon.RvCommonFuncs.ParamValue(dBBoxT2.ToString(), true));
                    }
                    else
                    {
                        retDict.Add(sParamName, new RvCommon.RvCommonFuncs.ParamValue(dPlateT.ToString(), true));
                    }
                }
            }
            else
            {
                // 角形鋼のT1T2
                sParamName = fDefine.GetParameterName(SteelDefine.ParamKey.BUILD_T1_T2);
                // In the other modes the three build values are written as given, with no fallback
                // to dPlateT.
                if (!String.IsNullOrEmpty(sParamName))
                {
                    retDict.Add(sParamName, new RvCommon.RvCommonFuncs.ParamValue(dBBoxT1T2.ToString(), true));
                }

                // 角形鋼のT1
                sParamName = fDefine.GetParameterName(SteelDefine.ParamKey.T1);
                if (!String.IsNullOrEmpty(sParamName))
                {
                    retDict.Add(sParamName, new RvCommon.RvCommonFuncs.ParamValue(dBBoxT1.ToString(), true));
                }

                // 角形鋼のT2
                sParamName = fDefine.GetParameterName(SteelDefine.ParamKey.T2);
                if (!String.IsNullOrEmpty(sParamName))
                {
                    retDict.Add(sParamName, new RvCommon.RvCommonFuncs.ParamValue(dBBoxT2.ToString(), true));
                }
            }

            return retDict;
        }

        /// <summary>
        /// 角形鋼用のファミリインスタンスパラメータ一覧作成
        /// </summary>
        /// <param name="dJntH">接合部の高さ</param>
        /// <param name="dTopSlopeH">上端勾配／高さ</param>
        /// <param name="dTopSlopeW">上端勾配／幅</param>
        /// <param name="dBaseSlopeH">始端勾配／高さ</param>
        /// <param name="dBaseSlopeW">始端勾配／幅</param>
        /// <param name="defFamKind">ファミリの種類</param>
        /// <returns>パラメータ一覧</returns>
        public static Dictionary<string, string> GetFamilyInstValueColmBox(double dJntH,
            double dTopSlopeH, double dTopSlopeW,
            double dBaseSlopeH, double dBaseSlopeW,
            SteelDefine.FamilyKind defFamKind = SteelDefine.FamilyKind.ColumnBox)
        {
            // The result of GetFamilyDefine is used without a null check, unlike the type-value
            // builders.
            SteelDefine.FamilyDefine fDefine
                = SteelDefine.Instance.GetFamilyDefine(defFamKind);

            // -------------------------------
            // パラメータ一覧を返す
            Dictionary<string, string> retDict
                = new Dictionary<string, string>();

            // 接合部の高さ
            string sParamName = fDefine.GetParameterName(SteelDefine.ParamKey.JOINT_HEIGHT);
            if (!String.IsNullOrEmpty(sParamName))
            {
                retDict.Add(sParamName, dJntH.ToString());
            }

            // 上端勾配／高さ
            sParamName = fDefine.GetParameterName(SteelDefine.ParamKey.TOP_SLOPE_H);
            if (!String.IsNullOrEmpty(sParamName))
            {
                retDict.Add(sParamName, dTopSlopeH.ToString());
            }

            // 上端勾配／幅
            sParamName = fDefine.GetParameterName(SteelDefine.ParamKey.TOP_SLOPE_W);
            if (!String.IsNullOrEmpty(sParamName))
            {
                retDict.Add(sParamName, dTopSlopeW.ToString());
            }

            // 始端勾配／高さ
            sParamName = fDefine.GetParameterName(SteelDefine.ParamKey.BOTTOM_SLOPE_H);
            if (!String.IsNullOrEmpty(sParamName))
            {
                retDict.Add(sParamName, dBaseSlopeH.ToString());
            }

            // 始端勾配／幅
            sParamName = fDefine.GetParameterName(SteelDefine.ParamKey.BOTTOM_SLOPE_W);
            if (!String.IsNullOrEmpty(sParamName))
            {
                retDict.Add(sParamName, dBaseSlopeW.ToString());
            }

            return retDict;
        }

        /// <summary>
        /// パイプ用のパラメータ一覧作成
        /// </summary>
        /// <param name="famName">[OUT]ファミリ名</param>
        /// <param name="dDiameter">パイプの外径</param>
        /// <param name="dPlateT">パイプの板厚</param>
        /// <param name="defFamKind">ファミリの種類</param>
        /// <returns>パラメータ一覧</returns>
        public static Dictionary<string, RvCommon.RvCommonFuncs.ParamValue>
            GetFamilyTypeValueColmPipe(out string famName, double dDiameter, double dPlateT,
            SteelDefine.FamilyKind defFamKind = SteelDefine.FamilyKind.ColumnPipe)
        {
            // -------------------------------
            // 初期化
            famName = String.Empty;

            // A pipe is described by diameter D and thickness T only; A, B and the fillet keys are
            // not written.
            SteelDefine.FamilyDefine fDefine
                = SteelDefine.Instance.GetFamilyDefine(defFamKind);
            if (fDefine == null)
            {
                return null;
            }
            famName = fDefine.Name;

            // -------------------------------
            // パラメータ一覧を返す
            Dictionary<string, RvCommon.RvCommonFuncs.ParamValue> retDict
                = new Dictionary<string, RvCommon.RvCommonFuncs.ParamValue>();

            // パイプのD
            string sParamName = fDefine.GetParameterName(SteelDefine.ParamKey.D);
            if (!String.IsNullOrEmpty(sParamName))
            {
                retDict.Add(sParamName, new RvCommon.RvCommonFuncs.ParamValue(dDiameter.ToString(), true));
            }

            // パイプのT
            sParamName = fDefine.GetParameterName(SteelDefine.ParamKey.T);
            if (!String.IsNullOrEmpty(sParamName))
            {
                retDict.Add(sParamName, new RvCommon.RvCommonFuncs.ParamValue(dPlateT.ToString(), true));
            }

            return retDict;
        }

        /// <summary>
        /// パイプ用のファミリインスタンスパラメータ一覧作成
        /// </summary>
        /// <param name="dJntH">接合部の高さ</param>
        /// <param name="defFamKind">ファミリの種類</param>
        /// <returns>パラメータ一覧</returns>
        public static Dictionary<string, string> GetFamilyInstValueColmPipe(double dJntH,
            SteelDefine.FamilyKind defFamKind = SteelDefine.FamilyKind.ColumnPipe)
        {
            // Only the joint height is built for pipe instances; no slope parameters are included.
            SteelDefine.FamilyDefine fDefine
                = SteelDefine.Instance.GetFamilyDefine(defFamKind);

            // -------------------------------
            // パラメータ一覧を返す
            Dictionary<string, string> retDict
                = new Dictionary<string, string>();

            // 接合部の高さ
            string sParamName = fDefine.GetParameterName(SteelDefine.ParamKey.JOINT_HEIGHT);
            if (!String.IsNullOrEmpty(sParamName))
            {
                retDict.Add(sParamName, dJntH.ToString());
            }

            return retDict;
        }

        /// <summary>
        /// 溝形鋼用のパラメータ一覧作成
        /// </summary>
        /// <param name="famName">[OUT]ファミリ名</param>
        /// <param name="dHeight">溝形鋼のA</param>
        /// <param name="dWidth">溝形鋼のB</param>
        /// <param name="dWebT">溝形鋼のT1</param>
        /// <param name="dFlnT">溝形鋼のT2</param>
        /// <param name="dR1">溝形鋼のR1</param>
        /// <param name="dR2">溝形鋼のR2</param>
        /// <param name="defFamKind">ファミリの種類</param>
        /// <returns>パラメータ一覧</returns>
        public static Dictionary<string, RvCommon.RvCommonFuncs.ParamValue>
            GetFamilyTypeValueColmChannel(out string famName, double dHeight, double dWidth,
            double dWebT, double dFlnT, double dR1, double dR2,
            SteelDefine.FamilyKind defFamKind = SteelDefine.FamilyKind.ColumnChannel)
        {
            // -------------------------------
            // 初期化
            famName = String.Empty;

            // The channel builder writes A, B, T1, T2, R1 and R2, each only where the definition
            // names it.
            SteelDefine.FamilyDefine fDefine
                = SteelDefine.Instance.GetFamilyDefine(defFamKind);
            if (fDefine == null)
            {
                return null;
            }
            famName = fDefine.Name;

            // -------------------------------
            // パラメータ一覧を返す
            Dictionary<string, RvCommon.RvCommonFuncs.ParamValue> retDict
                = new Dictionary<string, RvCommon.RvCommonFuncs.ParamValue>();

            // 溝形鋼のA
            string sParamName = fDefine.GetParameterName(SteelDefine.ParamKey.A);
            if (!String.IsNullOrEmpty(sParamName))
            {
                retDict.Add(sParamName, new RvCommon.RvCommonFuncs.ParamValue(dHeight.ToString(), true));
            }

            // 溝形鋼のB
            sParamName = fDefine.GetParameterName(SteelDefine.ParamKey.B);
            if (!String.IsNullOrEmpty(sParamName))
            {
                retDict.Add(sParamName, new RvCommon.RvCommonFuncs.ParamValue(dWidth.ToString(), true));
            }

            // 溝形鋼のT1
            sParamName = fDefine.GetParameterName(SteelDefine.ParamKey.T1);
            if (!String.IsNullOrEmpty(sParamName))
            {
                retDict.Add(sParamName, new RvCommon.RvCommonFuncs.ParamValue(dWebT.ToString(), true));
            }

            // 溝形鋼のT2
            sParamName = fDefine.GetParameterName(SteelDefine.ParamKey.T2);
            if (!String.IsNullOrEmpty(sParamName))
            {
                retDict.Add(sParamName, new RvCommon.RvCommonFuncs.ParamValue(dFlnT.ToString(), true));
            }

            // 溝形鋼のR1
            sParamName = fDefine.GetParameterName(SteelDefine.ParamKey.R1);
            if (!String.IsNullOrEmpty(sParamName))
            {
                retDict.Add(sParamName, new RvCommon.RvCommonFuncs.ParamValue(dR1.ToString(), true));
            }

            // 溝形鋼のR2
            sParamName = fDefine.GetParameterName(SteelDefine.ParamKey.R2);
            if (!String.IsNullOrEmpty(sParamName))
            {
                retDict.Add(sParamName, new RvCommon.RvCommonFuncs.ParamValue(dR2.ToString(), true));
            }

            return retDict;
        }

        /// <summary>
        /// 溝形鋼２丁用のパラメータ一覧作成
        /// </summary>
        /// <param name="famName">[OUT]ファミリ名</param>
        /// <param name="dColmH">溝形鋼２丁のA</param>
        /// <param name="dColmW">溝形鋼２丁のB</param>
        /// <param name="dWebT">溝形鋼２丁のT1</param>
        /// <param name="dFlnT">溝形鋼２丁のT2</param>
        /// <param name="dR1">溝形鋼２丁のR1</param>
        /// <param name="dR2">溝形鋼２丁のR2</param>
        /// <param name="dInterval">溝形鋼２丁のInterval</param>
        /// <param name="nSide">溝形鋼２丁のSide</param>
        /// <param name="defFamKind">ファミリの種類</param>
        /// <returns>パラメータ一覧</returns>
        public static Dictionary<string, RvCommon.RvCommonFuncs.ParamValue>
            GetFamilyTypeValueColmChannelDbl(out string famName, double dColmH, double dColmW,
            double dWebT, double dFlnT, double dR1, double dR2, double dInterval, int nSide,
            SteelDefine.FamilyKind defFamKind = SteelDefine.FamilyKind.ColumnChannelDbl)
        {
            // -------------------------------
            // 初期化
            famName = String.Empty;

            // The double-channel builder adds Interval and Side to the single-channel set.
            SteelDefine.FamilyDefine fDefine
                = SteelDefine.Instance.GetFamilyDefine(defFamKind);
            if (fDefine == null)
            {
                return null;
            }
            famName = fDefine.Name;

            // -------------------------------
            // パラメータ一覧を返す
            Dictionary<string, RvCommon.RvCommonFuncs.ParamValue> retDict
                = new Dictionary<string, RvCommon.RvCommonFuncs.ParamValue>();

            // 溝形鋼２丁のA
            string sParamName = fDefine.GetParameterName(SteelDefine.ParamKey.A);
            if (!String.IsNullOrEmpty(sParamName))
            {
                retDict.Add(sParamName, new RvCommon.RvCommonFuncs.ParamValue(dColmH.ToString(), true));
            }

            // 溝形鋼２丁のB
            sParamName = fDefine.GetParameterName(SteelDefine.ParamKey.B);
            if (!String.IsNullOrEmpty(sParamName))
            {
                retDict.Add(sParamName, new RvCommon.RvCommonFuncs.ParamValue(dColmW.ToString(), true));
            }

            // 溝形鋼２丁のT1
            sParamName = fDefine.GetParameterName(SteelDefine.ParamKey.T1);
            if (!String.IsNullOrEmpty(sParamName))
            {
                retDict.Add(sParamName, new RvCommon.RvCommonFuncs.ParamValue(dWebT.ToString(), true));
            }

            // 溝形鋼２丁のT2
            sParamName = fDefine.GetParameterName(SteelDefine.ParamKey.T2);
            if (!String.IsNullOrEmpty(sParamName))
            {
                retDict.Add(sParamName, new RvCommon.RvCommonFuncs.ParamValue(dFlnT.ToString(), true));
            }

            // 溝形鋼２丁のR1
            sParamName = fDefine.GetParameterName(SteelDefine.ParamKey.R1);
            if (!String.IsNullOrEmpty(sParamName))
            {
                retDict.Add(sParamName, new RvCommon.RvCommonFuncs.ParamValue(dR1.ToString(), true));
            }

            // 溝形鋼２丁のR2
            sParamName = fDefine.GetParameterName(SteelDefine.ParamKey.R2);
            if (!String.IsNullOrEmpty(sParamName))
            {
                retDict.Add(sParamName, new RvCommon.RvCommonFuncs.ParamValue(dR2.ToString(), true));
            }

            // 溝形鋼２丁のInterval
            sParamName = fDefine.GetParameterName(SteelDefine.ParamKey.INTERVAL);
            if (!String.IsNullOrEmpty(sParamName))
            {
                retDict.Add(sParamName, new RvCommon.RvCommonFuncs.ParamValue(dInterval.ToString(), true));
            }

            // 溝形鋼２丁のSide
            sParamName = fDefine.GetParameterName(SteelDefine.ParamKey.SIDE);
            if (!String.IsNullOrEmpty(sParamName))
            {
                // In RUG2019/RUG2022 mode the Side value is inverted before writing; other modes
                // write nSide unchanged.
                if (SteelSystemCommon.Instance.UseFamilyType == SteelSystemCommon.UseFamilyTypeMode.RUG2019 ||
                    SteelSystemCommon.Instance.UseFamilyType == SteelSystemCommon.UseFamilyTypeMode.RUG2022)
                {
                    // 2019以降は既定が逆(0:外 1:内)で取得する
                    int nSide2019Num = (nSide == 0) ? 1 : 0;
                    // 0 becomes 1 and any other value becomes 0. Example: nSide 1 gives 0, and
                    // nSide 2 also gives 0.
                    retDict.Add(sParamName, new RvCommon.RvCommonFuncs.ParamValue(nSide2019Num.ToString(), false));
                }
                else
                {
                    retDict.Add(sParamName, new RvCommon.RvCommonFuncs.ParamValue(nSide.ToString(), false));
                }
            }

            return retDict;
        }

        /// <summary>
        /// アングル用のパラメータ一覧作成
        /// </summary>
        /// <param name="famName">[OUT]ファミリ名</param>
        /// <param name="dColmH">アングルのA</param>
        /// <param name="dColmW">アングルのB</param>
        /// <param name="dPlateT">アングルのT</param>
        /// <param name="dR1">アングルのR1</param>
        /// <param name="dR2">アングルのR2</param>
        /// <param name="defFamKind">ファミリの種類</param>
        /// <returns>パラメータ一覧</returns>
        public static Dictionary<string, RvCommon.RvCommonFuncs.ParamValue>
            GetFamilyTypeValueColmAngle(out string famName, double dColmH, double dColmW,
            double dPlateT, double dR1, double dR2,
            SteelDefine.FamilyKind defFamKind = SteelDefine.FamilyKind.ColumnAngle)
        {
            // -------------------------------
            // 初期化
            famName = String.Empty;

            // Single angles write A, B, T, R1 and R2; the double-angle builder below adds Interval
            // but no Side.
            SteelDefine.FamilyDefine fDefine
                = SteelDefine.Instance.GetFamilyDefine(defFamKind);
            if (fDefine == null)
            {
                return null;
            }
            famName = fDefine.Name;

            // -------------------------------
            // パラメータ一覧を返す
            Dictionary<string, RvCommon.RvCommonFuncs.ParamValue> retDict
                = new Dictionary<string, RvCommon.RvCommonFuncs.ParamValue>();

            // アングルのA
            string sParamName = fDefine.GetParameterName(SteelDefine.ParamKey.A);
            if (!String.IsNullOrEmpty(sParamName))
            {
                retDict.Add(sParamName, new RvCommon.RvCommonFuncs.ParamValue(dColmH.ToString(), true));
            }

            // アングルのB
            sParamName = fDefine.GetParameterName(SteelDefine.ParamKey.B);
            if (!String.IsNullOrEmpty(sParamName))
            {
                retDict.Add(sParamName, new RvCommon.RvCommonFuncs.ParamValue(dColmW.ToString(), true));
            }

            // アングルのT
            sParamName = fDefine.GetParameterName(SteelDefine.ParamKey.T);
            if (!String.IsNullOrEmpty(sParamName))
            {
                retDict.Add(sParamName, new RvCommon.RvCommonFuncs.ParamValue(dPlateT.ToString(), true));
            }

            // アングルのR1
            sParamName = fDefine.GetParameterName(SteelDefine.ParamKey.R1);
            if (!String.IsNullOrEmpty(sParamName))
            {
                retDict.Add(sParamName, new RvCommon.RvCommonFuncs.ParamValue(dR1.ToString(), true));
            }

            // アングルのR2
            sParamName = fDefine.GetParameterName(SteelDefine.ParamKey.R2);
            if (!String.IsNullOrEmpty(sParamName))
            {
                retDict.Add(sParamName, new RvCommon.RvCommonFuncs.ParamValue(dR2.ToString(), true));
            }

            return retDict;
        }

        /// <summary>
        /// アングル２丁用のパラメータ一覧作成
        /// </summary>
        /// <param name="famName">[OUT]ファミリ名</param>
        /// <param name="dColmH">アングル２丁のA</param>
        /// <param name="dColmW">アングル２丁のB</param>
        /// <param name="dPlateT">アングル２丁のT</param>
        /// <param name="dR1">アングル２丁のR1</param>
        /// <param name="dR2">アングル２丁のR2</param>
        /// <param name="dInterval">アングル２丁のInterval</param>
        /// <param name="defFamKind">ファミリの種類</param>
        /// <returns>パラメータ一覧</returns>
        public static Dictionary<string, RvCommon.RvCommonFuncs.ParamValue>
            GetFamilyTypeValueColmAngleDbl(out string famName, double dColmH, double dColmW,
            double dPlateT, double dR1, double dR2, double dInterval,
            SteelDefine.FamilyKind defFamKind = SteelDefine.FamilyKind.ColumnAngleDbl)
        {
            // -------------------------------
            // 初期化
            famName = String.Empty;

            // Same null return and famName rule as the other builders when the definition is
            // missing.
            SteelDefine.FamilyDefine fDefine
                = SteelDefine.Instance.GetFamilyDefine(defFamKind);
            if (fDefine == null)
            {
                return null;
            }
            famName = fDefine.Name;

            // -------------------------------
            // パラメータ一覧を返す
            Dictionary<string, RvCommon.RvCommonFuncs.ParamValue> retDict
                = new Dictionary<string, RvCommon.RvCommonFuncs.ParamValue>();

            // アングルのA
            string sParamName = fDefine.GetParameterName(SteelDefine.ParamKey.A);
            if (!String.IsNullOrEmpty(sParamName))
            {
                retDict.Add(sParamName, new RvCommon.RvCommonFuncs.ParamValue(dColmH.ToString(), true));
            }

            // アングルのB
            sParamName = fDefine.GetParameterName(SteelDefine.ParamKey.B);
            if (!String.IsNullOrEmpty(sParamName))
            {
                retDict.Add(sParamName, new RvCommon.RvCommonFuncs.ParamValue(dColmW.ToString(), true));
            }

            // アングルのT
            sParamName = fDefine.GetParameterName(SteelDefine.ParamKey.T);
            if (!String.IsNullOrEmpty(sParamName))
            {
                retDict.Add(sParamName, new RvCommon.RvCommonFuncs.ParamValue(dPlateT.ToString(), true));
            }

            // アングルのR1
            sParamName = fDefine.GetParameterName(SteelDefine.ParamKey.R1);
            if (!String.IsNullOrEmpty(sParamName))
            {
                retDict.Add(sParamName, new RvCommon.RvCommonFuncs.ParamValue(dR1.ToString(), true));
            }

            // アングルのR2
            sParamName = fDefine.GetParameterName(SteelDefine.ParamKey.R2);
            if (!String.IsNullOrEmpty(sParamName))
            {
                retDict.Add(sParamName, new RvCommon.RvCommonFuncs.ParamValue(dR2.ToString(), true));
            }

            // アングルのInterval
            sParamName = fDefine.GetParameterName(SteelDefine.ParamKey.INTERVAL);
            if (!String.IsNullOrEmpty(sParamName))
            {
                retDict.Add(sParamName, new RvCommon.RvCommonFuncs.ParamValue(dInterval.ToString(), true));
            }

            return retDict;
        }

        /// <summary>
        /// リップ溝形鋼用のパラメータ一覧作成
        /// </summary>
        /// <param name="famName">[OUT]ファミリ名</param>
        /// <param name="dColmH">リップ溝形鋼のH</param>
        /// <param name="dColmW">リップ溝形鋼のA</param>
        /// <param name="dLip">リップ溝形鋼のC</param>
        /// <param name="dPlateT">リップ溝形の板厚／T</param>
        /// <param name="defFamKind">ファミリの種類</param>
        /// <returns>パラメータ一覧</returns>
        public static Dictionary<string, RvCommon.RvCommonFuncs.ParamValue>
            GetFamilyTypeValueColmLipChannel(out string famName, double dColmH, double dColmW,
            double dLip, double dPlateT,
            SteelDefine.FamilyKind defFamKind = SteelDefine.FamilyKind.ColumnLipChannel)
        {
            // -------------------------------
            // 初期化
            famName = String.Empty;

            // Lip channels use H for height and A for width, so the keys differ from the H-section
            // builders, where A is the height.
            SteelDefine.FamilyDefine fDefine
                = SteelDefine.Instance.GetFamilyDefine(defFamKind);
            if (fDefine == null)
            {
                return null;
            }
            famName = fDefine.Name;

            // -------------------------------
            // パラメータ一覧を返す
            Dictionary<string, RvCommon.RvCommonFuncs.ParamValue> retDict
                = new Dictionary<string, RvCommon.RvCommonFuncs.ParamValue>();

            // リップ溝形鋼のH
            string sParamName = fDefine.GetParameterName(SteelDefine.ParamKey.H);
            if (!String.IsNullOrEmpty(sParamName))
            {
                retDict.Add(sParamName, new RvCommon.RvCommonFuncs.ParamValue(dColmH.ToString(), true));
            }

            // リップ溝形鋼のA
            sParamName = fDefine.GetParameterName(SteelDefine.ParamKey.A);
            if (!String.IsNullOrEmpty(sParamName))
            {
                retDict.Add(sParamName, new RvCommon.RvCommonFuncs.ParamValue(dColmW.ToString(), true));
            }

            // リップ溝形鋼のC
            sParamName = fDefine.GetParameterName(SteelDefine.ParamKey.C);
            if (!String.IsNullOrEmpty(sParamName))
            {
                retDict.Add(sParamName, new RvCommon.RvCommonFuncs.ParamValue(dLip.ToString(), true));
            }

            // リップ溝形の板厚／T
            sParamName = fDefine.GetParameterName(SteelDefine.ParamKey.T);
            if (!String.IsNullOrEmpty(sParamName))
            {
                retDict.Add(sParamName, new RvCommon.RvCommonFuncs.ParamValue(dPlateT.ToString(), true));
            }

            return retDict;
        }

        /// <summary>
        /// リップ溝形鋼２丁用のパラメータ一覧作成
        /// </summary>
        /// <param name="famName">[OUT]ファミリ名</param>
        /// <param name="dColmH">リップ溝形鋼１対のH</param>
        /// <param name="dColmW">リップ溝形鋼１対のA</param>
        /// <param name="dLip">リップ溝形鋼１対のC</param>
        /// <param name="dPlateT">リップ溝形鋼１対の板厚／T</param>
        /// <param name="dInterval">リップ溝形鋼１対のInterval</param>
        /// <param name="nSide">リップ溝形鋼１対のSide</param>
        /// <param name="defFamKind">ファミリの種類</param>
        /// <returns>パラメータ一覧</returns>
        public static Dictionary<string, RvCommon.RvCommonFuncs.ParamValue>
            GetFamilyTypeValueColmLipChannelDbl(out string famName, double dColmH, double dColmW,
            double dLip, double dPlateT, double dInterval, int nSide,
            SteelDefine.FamilyKind defFamKind = SteelDefine.FamilyKind.ColumnLipChannelDbl)
        {
            // -------------------------------
            // 初期化
            famName = String.Empty;

            // Same keys as the single lip channel plus Interval and Side.
            SteelDefine.FamilyDefine fDefine
                = SteelDefine.Instance.GetFamilyDefine(defFamKind);
            if (fDefine == null)
            {
                return null;
            }
            famName = fDefine.Name;

            // -------------------------------
            // パラメータ一覧を返す
            Dictionary<string, RvCommon.RvCommonFuncs.ParamValue> retDict
                = new Dictionary<string, RvCommon.RvCommonFuncs.ParamValue>();

            // リップ溝形鋼１対のH
            string sParamName = fDefine.GetParameterName(SteelDefine.ParamKey.H);
            if (!String.IsNullOrEmpty(sParamName))
            {
                retDict.Add(sParamName, new RvCommon.RvCommonFuncs.ParamValue(dColmH.ToString(), true));
            }

            // リップ溝形鋼１対のA
            sParamName = fDefine.GetParameterName(SteelDefine.ParamKey.A);
            if (!String.IsNullOrEmpty(sParamName))
            {
                retDict.Add(sParamName, new RvCommon.RvCommonFuncs.ParamValue(dColmW.ToString(), true));
            }

            // リップ溝形鋼１対のC
            sParamName = fDefine.GetParameterName(SteelDefine.ParamKey.C);
            if (!String.IsNullOrEmpty(sParamName))
            {
                retDict.Add(sParamName, new RvCommon.RvCommonFuncs.ParamValue(dLip.ToString(), true));
            }

            // リップ溝形鋼１対の板厚／T
            sParamName = fDefine.GetParameterName(SteelDefine.ParamKey.T);
            if (!String.IsNullOrEmpty(sParamName))
            {
                retDict.Add(sParamName, new RvCommon.RvCommonFuncs.ParamValue(dPlateT.ToString(), true));
            }

            // リップ溝形鋼１対のInterval
            sParamName = fDefine.GetParameterName(SteelDefine.ParamKey.INTERVAL);
            if (!String.IsNullOrEmpty(sParamName))
            {
                retDict.Add(sParamName, new RvCommon.RvCommonFuncs.ParamValue(dInterval.ToString(), true));
            }

            // リップ溝形鋼１対のSide
            sParamName = fDefine.GetParameterName(SteelDefine.ParamKey.SIDE);
            if (!String.IsNullOrEmpty(sParamName))
            {
                // Side is inverted in RUG2019/RUG2022 mode just as for double channels, 0 to 1 and
                // anything else to 0, and written with the flag false.
                if (SteelSystemCommon.Instance.UseFamilyType == SteelSystemCommon.UseFamilyTypeMode.RUG2019 ||
                    SteelSystemCommon.Instance.UseFamilyType == SteelSystemCommon.UseFamilyTypeMode.RUG2022)
                {
                    // 2019以降は既定が逆(0:外 1:内)で取得する
                    int nSide2019Num = (nSide == 0) ? 1 : 0;
                    retDict.Add(sParamName, new RvCommon.RvCommonFuncs.ParamValue(nSide2019Num.ToString(), false));
                }
                else
                {
                    // In other modes the unchanged nSide is written with the ParamValue flag true,
                    // unlike the false used for the inverted value above and for the
                    // double-channel Side.
                    retDict.Add(sParamName, new RvCommon.RvCommonFuncs.ParamValue(nSide.ToString(), true));
                }
            }

            return retDict;
        }
     }
}
