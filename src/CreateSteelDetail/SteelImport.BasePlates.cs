/*
 * Imports base plates and their bolts for steel columns and braces from the loaded model.
 * IsBaseEdge reports which ends of a column's section carry a conventional base plate.
 * EditColumnBasePLDel looks up prepared plate data per section end and deletes a previously placed
 * plate. CreateBaseBoltInfo turns that data into a CreateBaseInfo and appends it to DicCreateBase
 * under the host element id. EditColumsSetBoltFamilySymbol fills in the anchor bolt symbols that
 * were deferred, CreateColumnBasePL places one entry for a column or brace, and DetailBrace places
 * brace entries along with crossing voids and joint plates, so entries must be in DicCreateBase
 * before these methods read it.
 */
using System;
using CalStbCLI;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.Attributes;
using System.Collections.Generic;

using RvCommon;
using RvSteel;
using RvGeom;
using static SteelDefine;


namespace CreateSteelDetail
{
	partial class SteelImport : SteelCommandBase, IDisposable
	{
		#region 一貫性確認
		/// <summary>
		/// ベースプレート/アンカー取り合い確認(柱)
		/// </summary>
		public virtual void IsBaseEdge(ElementId colmElmId, out bool bBottom, out bool bTop)
		{
			// Both outputs start false, so every early return below reports no base plate at
			// either end.
			bBottom = false; 
			bTop = false;
			int nSecId = -1;
			// Finds the column whose ELEMENT_ID extended property holds the id of colmElmId; the
			// first match wins and its section id is used.
			foreach (CCalStbColumnCLI stbColm in m_stbModel.GetMembers().GetColumns().GetColumns())
			{
				CCalStbExtPropertyCLI exp = stbColm.GetExtProperty(SteelCommonConst.ExtPropertyKey.ELEMENT_ID, SteelCommandBase.m_sStbExtIdentifier);
				if (exp != null)
				{
					if (ElementId.Equals(new ElementId(exp.GetIntValue()), colmElmId))
					{
						nSecId = stbColm.GetIdSection();
						break;
					}
				}
			}
			// Posts are searched only when no column matched, with the same property comparison.
			if (nSecId < 0)
			{
				foreach (CCalStbPostCLI stbPost in m_stbModel.GetMembers().GetPosts().GetPosts())
				{
					CCalStbExtPropertyCLI exp = stbPost.GetExtProperty(SteelCommonConst.ExtPropertyKey.ELEMENT_ID, SteelCommandBase.m_sStbExtIdentifier);
					if (exp != null)
					{
						if (ElementId.Equals(new ElementId(exp.GetIntValue()), colmElmId))
						{
							nSecId = stbPost.GetIdSection();
							break;
						}
					}
				}
			}
			// With no matching member, both flags stay false.
			if (nSecId < 0)
			{
				return;
			}
			CCalStbSectionsCLI stbSections = m_stbModel.GetSections();
			if (stbSections == null)
			{
				return;
			}
			// A section that is not of this column kind gives null here and leaves both flags
			// false.
			CCalStbSecColumnSCLI stbSecColmS = stbSections.GetSecColumnS(nSecId);
			if (stbSecColmS == null)
			{
				return;
			}
			// Pass 0 checks the bottom end and pass 1 the top end.
			for (int nSe = 0; nSe < 2; nSe++)
			{
				bool isTop = false;
				if (nSe == 1)
				{
					isTop = true;
				}
				CCalStbSecBaseConventional_SCLI stbSecBaseConv = stbSecColmS.GetSecBaseConventional(isTop);
				if (stbSecBaseConv != null)
				{
					// A conventional base counts only when it has a base plate section; otherwise
					// that end's flag stays false.
					if (stbSecBaseConv.GetSecBasePlate() != null)
					{
						if (isTop)
						{
							bTop = true;
						}
						else
						{
							bBottom = true;
						}
					}
				}
			}
		}
		#endregion

		#region ベースプレート
		/// <summary>
		/// ベースプレート作成の事前処理（柱既存ベースプレートの既存対応）
		/// </summary>
		public virtual bool EditColumnBasePLDel(out SteelColmBase.FamilySymbolInfo stbBaseInfo, out int nBaseFlg, out XYZ tempHost, CCalStbColumnCLI stbColm, CCalStbSecColumnSCLI stbSecColmS, SteelColm steelColm, int nEdge, bool bBaseNew = false)
		{
			// The result is true when prepared plate data was found in DicSecBase, or when the
			// section is a product base; it is false when neither applies, when the plate is
			// marked unchanged, or when the existing element is a base from bar arrangement.
			bool bRet = false;
			stbBaseInfo = null;
			nBaseFlg = 0;
			tempHost = null;	// ベースプレート中心マークを作成する位置,方向(座標変換時の作成位置と中心マーク作成位置が異なるため、削除前に取得する)
			CCalStbSecBaseProductCLI stbSecBaseProduct = stbSecColmS.GetSecBaseProduct();
			CCalStbSecBaseConventional_SCLI stbSecBaseConv = null;
			string sKey;
			// nEdge 0 selects the bottom end and any other value the top end; for section 12 the
			// keys are "12_0" and "12_1".
			if (nEdge == 0)
			{
				sKey = GetSecEdgeKey(stbSecColmS.GetId(), 0);
				stbSecBaseConv = stbSecColmS.GetSecBaseConventional(false);
			}
			else
			{
				sKey = GetSecEdgeKey(stbSecColmS.GetId(), 1);
				stbSecBaseConv = stbSecColmS.GetSecBaseConventional(true);
			}
			// A product base takes priority: nBaseFlg becomes 1, stbBaseInfo stays null and
			// nothing is deleted.
			if (stbSecBaseProduct != null)
			{
				nBaseFlg = 1;
				return true;
			}
			// Without a product or a conventional base for this end, the method returns false with
			// nBaseFlg 0.
			if (stbSecBaseConv != null)
			{
				// TryGetValue leaves stbBaseInfo null when the key is missing.
				DicSecBase.TryGetValue(sKey, out stbBaseInfo);
				if (stbBaseInfo != null)
				{
					bRet = true;
				}
				// When bBaseNew is true, the existing plate is left in place and only the lookup
				// result is returned.
				if (bBaseNew == false)
				{
					CCalStbExtPropertyCLI exp = null;
					CCalStbExtPropertyCLI expUnchg = null;
					if (nEdge == 0)
					{
						exp = stbColm.GetExtProperty(SteelCommonConst.ExtPropertyKey.BPL_ELEMENT_ID, SteelCommandBase.m_sStbExtIdentifier);
						expUnchg = stbColm.GetExtProperty(SteelCommonConst.ExtPropertyKey.BPL_UNCHG, SteelCommandBase.m_sStbExtIdentifier);
					}
					else
					{
						exp = stbColm.GetExtProperty(SteelCommonConst.ExtPropertyKey.BPL_ELEMENT_ID_TOP, SteelCommandBase.m_sStbExtIdentifier);
						expUnchg = stbColm.GetExtProperty(SteelCommonConst.ExtPropertyKey.BPL_UNCHG_TOP, SteelCommandBase.m_sStbExtIdentifier);
					}
					// No recorded plate element id means there is nothing to delete.
					if (exp == null)
					{
						return bRet;
					}
					// A BPL_UNCHG value of 1 keeps the existing plate and returns false, even
					// though stbBaseInfo may already be set.
					if (expUnchg != null)
					{
						if (expUnchg.GetIntValue() == 1)
						{
							return false;
						}
					}
					ElementId bplId = new ElementId(exp.GetIntValue());
					// If the element no longer exists, GetElement gives null and the branch below
					// logs and returns without deleting.
					Element bplElm = DbDoc.GetElement(bplId);
					FamilyInstance bplElmFam = bplElm as FamilyInstance;
					if (bplElmFam != null)
					{
						if (bplElmFam.Host != null)
						{
							// The face normal is taken only when the plate is hosted on this
							// column's own face and that face is planar; otherwise tempHost stays
							// null.
							if (bplElmFam.Host.Id == steelColm.FamilyInstance.Id)
							{
								Reference refFace = bplElmFam.HostFace;
								Face tmpFace = steelColm.FamilyInstance.GetGeometryObjectFromReference(refFace) as Face;
								if (tmpFace != null)
								{
									PlanarFace tmpPlFace = tmpFace as PlanarFace;
									if (tmpPlFace != null)
									{
										tempHost = tmpPlFace.FaceNormal;
									}
								}
							}
						}
					}
					else if (bplElmFam == null)
					{
                        if (DbDoc.GetElement(bplId) is DirectShape)
                        {
							// 配筋処理で作成したベースであれば削除しない
							if (IsBaseArrangement(bplId))
							{
								bRet = false;
								return bRet;
							}
						}
						else
						{
							LogTraceDebug(SteelLogOut.HeaderEditBase, Properties.Resources.IMP_BPL_ERR4, bplId.ToString(), steelColm.FamilyInstance.Id.ToString());
							return bRet;
						}
					}
					// The delete runs in its own subtransaction, so a failure rolls back only this
					// delete; tempHost is cleared in that case.
					using (SubTransaction subTrans = new SubTransaction(DbDoc))
					{
						if (subTrans != null)
						{
							subTrans.Start();
						}
						try
						{
							DbDoc.Delete(bplId);
							SteelCommandBase.LogTraceDebug(SteelLogOut.HeaderEditBase, "事前配置ベースプレート削除しました");
							if (subTrans != null)
							{
								subTrans.Commit();
							}
						}
						catch (Exception ex)
						{
							LogTrace(true, SteelLogOut.HeaderEditBase, Properties.Resources.IMP_BPL_ERR4, bplId.ToString(), steelColm.FamilyInstance.Id.ToString());
							LogTraceDebug(SteelLogOut.HeaderEditBase, ex.Message);
							tempHost = null;
							if (subTrans != null)
							{
								subTrans.RollBack();
							}
						}
						LogTraceDebug(SteelLogOut.HeaderEditBase, "既存ベースプレート削除");
					}
				}
			}
			return bRet;
		}

		/// <summary>
		/// ベースプレート情報構築
		/// </summary>
		public virtual void CreateBaseBoltInfo(bool bBaseNew, bool bCreate, int nBaseFlg, int nEdge, SteelColmBase.FamilySymbolInfo stbBaseInfo, ElementId famInstId, XYZ tempFaceVec, Transaction tranObj = null)
		{
			#region ベースプレート情報
			// tempVecZ is overwritten only when a face normal was passed, so otherwise the default
			// from CreateBaseInfo is kept.
			SteelColmBase.CreateBaseInfo info = new SteelColmBase.CreateBaseInfo();
			info.IsNew = bBaseNew;
			info.IsCreate = bCreate;
			info.nBaseFlg = nBaseFlg;
			info.stbBaseInfo = stbBaseInfo;
			if (tempFaceVec != null)
			{
				info.tempVecZ = tempFaceVec;
			}
			info.nEdge = nEdge;
			#endregion

			#region ベースプレート登録
			// In direct-shape mode, a newly created conventional plate gets its DirectShape type
			// found by FamilyType name, or created when it is missing.
			if (IsBaseDirectShapeMode)
			{
				if (bCreate)
				{
					if (nBaseFlg == 0)
					{
						if (stbBaseInfo != null)
						{
							if (RvShapeLibrary != null)
							{
								// info.stbBaseInfo is the same FamilySymbolInfo object that was
								// passed in, so DsType, DsParam and the rib lists are written onto
								// that shared object.
								info.stbBaseInfo.PlateFamilyInfo.DsType = RvShapeLibrary.GetDirectShapeType(info.stbBaseInfo.PlateFamilyInfo.FamilyType);
								if (info.stbBaseInfo.PlateFamilyInfo.DsType == null)
								{
                                    // A failed type creation is logged and rolled back, which
                                    // leaves DsType null, while DsParam below is still computed.
                                    using (SubTransaction subTrans = new SubTransaction(DbDoc))
									{
										if (subTrans != null)
										{
											subTrans.Start();
										}
										try
										{
											info.stbBaseInfo.PlateFamilyInfo.DsType = RvShapeLibrary.AddPlateBaseType(info.stbBaseInfo.PlateFamilyInfo.PlMaterial, info.stbBaseInfo.Width, info.stbBaseInfo.Height, info.stbBaseInfo.Thick, 0, info.stbBaseInfo.MoveWidth, info.stbBaseInfo.MoveHeight, info.stbBaseInfo.CornerInfo, info.stbBaseInfo.PlateFamilyInfo.FamilyType, null, BuiltInCategory.OST_GenericModel);

											if (subTrans != null)
											{
												subTrans.Commit();
											}
										}
										catch (Exception ex)
										{
											SteelCommandBase.LogTraceDebug(SteelLogOut.HeaderEditBase, ex.Message);
											if (subTrans != null)
											{
												subTrans.RollBack();
											}
										}
									}
								}
								info.stbBaseInfo.PlateFamilyInfo.DsParam = RvCommon.RvDirectShape.GetSharedParamValuePlateRect(info.stbBaseInfo.Thick, info.stbBaseInfo.Width, info.stbBaseInfo.Height, SteelCommonFuncs.GetSteelMaterial(DbDoc, info.stbBaseInfo.PlateFamilyInfo.PlMaterial), info.stbBaseInfo.PlateFamilyInfo.PlMaterial);
                                // Rib plate lists are filled only on this direct-shape path.
                                CreateBaseRibPlateInfo(nEdge, stbBaseInfo);
							}
						}
					}
				}
			}
			if (bCreate)
			{
				if (nBaseFlg == 0)
				{
					if (stbBaseInfo != null)
					{
						// Bolts are set up only when the joint bolt option is not BoltNone.
						if (SteelDetailOption.Instance.JointBolt != SteelDetailOption.enJointBolt.BoltNone)
						{
							string stbMaterial = SteelCommonFuncs.GetSteelMaterial(DbDoc, stbBaseInfo.BoltMaterial);
							// ANC is the default kind, and a negative BoltKei leaves it with no
							// family, type or parameters set.
							info.boltKind = FamilyKind.ANC;
							if (stbBaseInfo.BoltKei >= 0)
							{
								// A BoltKind other than 2 is treated as HTB, while 2 chooses an
								// anchor kind from BoltType: 2 gives ANCJ, 1 gives ANCL, 3 gives
								// ANCLA and any other value keeps ANC.
								if (stbBaseInfo.BoltKind != 2)
								{
									info.boltKind = FamilyKind.HTB;
									// With the bolt family option the symbol is resolved at once;
									// otherwise a DirectShape type is found or created under a
									// generated name.
									if (SteelDetailOption.Instance.JointBolt == SteelDetailOption.enJointBolt.BoltFamily)
									{
										// ボルトファミリ使用の場合
										info.boltFamily = GetFamilySymbolBolt(stbBaseInfo.BoltKei, FamilyKind.HTB, 0, null, null);
									}
									else
									{
										// ボルトシェイプ使用の場合
										string sBoltShape = string.Empty;
										// If naming fails or gives an empty name, BoltDsType and
										// BoltTypeId stay unset, but BoltDsParam is still filled
										// at the end of this branch.
										if (this.SteelNaming.GetNamingDirectShapeTypeBOLT(ref sBoltShape, 0, stbBaseInfo.BoltKei, stbBaseInfo.BoltLength, stbMaterial) == true)
										{
											if (sBoltShape.Length > 0)
											{
												info.BoltDsType = RvShapeLibrary.GetDirectShapeType(sBoltShape);
												if (info.BoltDsType == null)
												{
                                                    using (SubTransaction subTrans = new SubTransaction(DbDoc))
													{
														if (subTrans != null)
														{
															subTrans.Start();
														}
														try
														{
															info.BoltDsType = RvShapeLibrary.AddHTBType(stbBaseInfo.BoltKei, stbBaseInfo.BoltLength, 0, sBoltShape, stbBaseInfo.BoltMaterial);

															if (subTrans != null)
															{
																subTrans.Commit();
															}
														}
														catch (Exception ex)
														{
															SteelCommandBase.LogTraceDebug(SteelLogOut.HeaderEditBase, ex.Message);
															if (subTrans != null)
															{
																subTrans.RollBack();
															}
														}
													}
												}
												info.BoltTypeId = sBoltShape;
											}
										}
										info.BoltDsParam = RvCommon.RvDirectShape.GetSharedParamValueHTB(stbBaseInfo.BoltKei, stbBaseInfo.BoltLength, stbMaterial, stbBaseInfo.BoltWeight, stbBaseInfo.BoltMaterial);
									}
								}
								else
								{
									if (stbBaseInfo.BoltType == 2)
									{
										info.boltKind = FamilyKind.ANCJ;
									}
									else if (stbBaseInfo.BoltType == 1)
									{
										info.boltKind = FamilyKind.ANCL;
									}
									else if (stbBaseInfo.BoltType == 3)
									{
										info.boltKind = FamilyKind.ANCLA;
									}
									// Anchor bolt symbols are not looked up here; NeedFamilySymbol
									// marks them for EditColumsSetBoltFamilySymbol.
									info.NeedFamilySymbol = true;
									string sBoltNaming = string.Empty;
									this.SteelNaming.GetNaming(SteelSystemCommon.ParamKey.NAMING_ABOLT, ref sBoltNaming);
									info.BoltDsParam = RvCommon.RvDirectShape.GetSharedParamValueBLT(sBoltNaming, stbBaseInfo.BoltKei, stbBaseInfo.BoltLength, stbMaterial, stbBaseInfo.BoltWeight, stbBaseInfo.BoltMaterial);
								}
							}
						}
					}
				}
			}
			// キーがすでにある場合は途中の処理も実行されているのでリストに登録する
			if (DicCreateBase.ContainsKey(famInstId))
			{
				DicCreateBase[famInstId].Add(info);
			}
			else
			{
				// Each call appends one entry, so a column processed for both ends ends up with
				// two entries under the same host id.
				List<SteelColmBase.CreateBaseInfo> listInfo = new List<SteelColmBase.CreateBaseInfo>();
				listInfo.Add(info);
				DicCreateBase.Add(famInstId, listInfo);
			}
			#endregion
		}

		/// <summary>
		/// ベース補剛リブプレート情報登録
		/// </summary>
		public bool CreateBaseRibPlateInfo(int nEdge, SteelColmBase.FamilySymbolInfo stbBaseInfo)
		{
			// nCnt is only a counter for CreateRibPlateInfo, and its final value is not used here.
			int nCnt = 0;
			int ribId = -1;
			int ribNum = 0;
			if (nEdge == 0)
			{
				ribId = stbBaseInfo.BotRibPlId;
				ribNum = stbBaseInfo.BotRibPlIdNum;
			}
			else
			{
				ribId = stbBaseInfo.TopRibPlId;
				ribNum = stbBaseInfo.TopRibPlIdNum;
			}
			// A rib id of -1 or a count of zero or less leaves the rib lists untouched and returns
			// false.
			if ((ribId == -1) || (ribNum <= 0))
			{
				return false;
			}
			if (nEdge == 0)
			{
				stbBaseInfo.BotRibPlList = CreateRibPlateInfo(ref nCnt, ribId, ribNum, null);
			}
			else
			{
				stbBaseInfo.TopRibPlList = CreateRibPlateInfo(ref nCnt, ribId, ribNum, null);
			}
			return true;
		}

		/// <summary>
		/// ベースプレート用ボルトファミリシンボル登録
		/// </summary>
		private bool EditColumsSetBoltFamilySymbol()
		{
			// All deferred symbols are resolved inside one transaction, and the failure handler is
			// attached before Start.
			using (Transaction trans = new Transaction(DbDoc, "EditColumsSetBoltFamilySymbol"))
			{
				RvCommonFuncs.CreateFailureHandler(trans, SteelLogOut.Instance, SteelLogOut.HeaderEditColumn);
				trans.Start();
				try
				{
					foreach (KeyValuePair<ElementId, List<SteelColmBase.CreateBaseInfo>> kvInfo in DicCreateBase)
					{
						foreach (SteelColmBase.CreateBaseInfo info in kvInfo.Value)
						{
							if (info.NeedFamilySymbol)
							{
								info.boltFamily = GetFamilySymbolBolt(info.stbBaseInfo.BoltKei, info.boltKind, info.stbBaseInfo.BoltLength, info.stbBaseInfo.BoltMaterial, trans);
								if (info.boltFamily == null)
								{
									LogTrace(true, SteelLogOut.HeaderEditBase, Properties.Resources.IMP_BOLT_ERR1, info.stbBaseInfo.BoltKei);
								}
								// The flag is cleared even when no symbol was found, so a failed
								// lookup is logged once and not retried.
								info.NeedFamilySymbol = false;
							}
						}
					}
					trans.Commit();
				}
				catch (Exception ex)
				{
					SteelCommandBase.LogTraceDebug(SteelLogOut.HeaderEditColumn, ex.Message);
					trans.RollBack();
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// ベースプレートGENSETを配置
		/// </summary>
		public int CreateColumnBasePL(XYZ baseCutP, SteelColmBase.CreateBaseInfo info, SteelColm steelColm, SteelBrace steelBrace, XYZ baseVecX = null)
		{
			// The method returns 0 when there is nothing to place or on success, 1 after a logged
			// failure, and -1 when placement throws.
			if (info == null)
			{
				return 0;
			}
			if (info.stbBaseInfo == null)
			{
				return 0;
			}
			// When both a column and a brace are given, the column is used as host.
			if (steelColm == null && steelBrace == null)
			{
				return 0;
			}
			bool ret;
			string sStbSymbolName = string.Empty;
			ElementId hostId = null;
			if (steelColm != null)
			{
				hostId = steelColm.FamilyInstance.Id;
			}
			else if (steelBrace != null)
			{
				// A brace gets a base only in direct-shape mode; otherwise the method returns 0
				// and does nothing.
				if (IsBaseDirectShapeMode == false)
				{
					// ベース到チェックボックスがONでない場合、斜材にはベースを作らない
					return 0;
				}
				hostId = steelBrace.FamilyInstance.Id;
			}

			FamilySymbol basePlFamSymbol = null;
			Dictionary<string, string> paramKeyValue = null;
			// Family mode requires the plate FamilySymbol, while direct-shape mode passes a null
			// symbol and an empty type name.
			if (IsBaseDirectShapeMode == false)
			{
				#region 元部材タイプ名称
				if (steelColm != null)
				{
					sStbSymbolName = steelColm.GetSymbolTypeName();
				}
				else if (steelBrace != null)
				{
					sStbSymbolName = steelBrace.GetSymbolTypeName();
				}
				#endregion
				#region ファミリシンボル取得
				basePlFamSymbol = info.stbBaseInfo.PlateFamilyInfo.FamilySymbol;
				if (basePlFamSymbol == null)
				{
					LogTrace(true, SteelLogOut.HeaderEditBase, Properties.Resources.IMP_BPL_ERR2, hostId.ToString());
					return 1;
				}
				#endregion
			}

			#region ベースプレート情報クラス作成
			// The thickness passed on is Thick plus Mortal.
			SteelColmBase.BaseInfo baseInfo = new SteelColmBase.BaseInfo(basePlFamSymbol, info.boltFamily, info.stbBaseInfo.PlateFamilyInfo.PlMaterial, (info.stbBaseInfo.Thick + info.stbBaseInfo.Mortal), info.boltKind, info.stbBaseInfo.BoltLength, info.stbBaseInfo.BoltMaterial, info.stbBaseInfo.BoltList, sStbSymbolName, info.tempVecZ, info.BoltDsType, info.BoltDsParam, info.BoltTypeId);
			XYZ posXY = baseCutP;
			bool bIsDetailLv1 = false;
			// The void symbol is always requested with true.
			bIsDetailLv1 = true;
			FamilySymbol voidFamilySymbol = null;
			if (steelColm != null)
			{
				voidFamilySymbol = GetVoidSymbol(bIsDetailLv1);
			}
			#endregion
			#region GENSET配置用情報取得
			SteelColmBase colmBasePl = new SteelColmBase();
			Transform facePlaneTrans = null;
			Face hostFace = null;
			SketchPlane sketchPlane = null;
			XYZ facePlaneOriginBase = null;
			XYZ facePlaneVecX = null;
			XYZ facePlaneVecZ = null;
			if (steelColm != null)
			{
				// Failure codes 1, 2 and 3 each log their own message, and any nonzero code
				// returns 1.
				int nRet = SteelColmBase.GetBaseInfoColumn(DbDoc, steelColm, info.nEdge, baseInfo.ColmFace, IsBaseDirectShapeMode, out facePlaneTrans, out hostFace, out sketchPlane, out facePlaneOriginBase, out facePlaneVecZ, out facePlaneVecX);
				if (nRet != 0)
				{
					if (nRet == 1)
					{
						LogTrace(true, SteelLogOut.HeaderCreateBase, "柱ホスト面取得に失敗しました。" + Properties.Resources.ELEMENT_INFO, hostId.ToString());
					}
					else if (nRet == 2)
					{
						LogTrace(true, SteelLogOut.HeaderCreateBase, "柱のホスト面の取得およびホスト面作成に失敗しました。" + Properties.Resources.ELEMENT_INFO, hostId.ToString());
					}
					else if (nRet == 3)
					{
						LogTrace(true, SteelLogOut.HeaderEditBase, Properties.Resources.IMP_BPL_ERR3, hostId.ToString());
					}
					return 1;
				}
			}
			else if (steelBrace != null)
			{
				// For a brace, Z points down, and X is the brace X axis with its vertical part
				// dropped, reversed when it points downward; BasisX (0.6,0,-0.8) gives (-0.6,0,0),
				// which is not normalized.
				facePlaneTrans = steelBrace.GetTransform();
				facePlaneVecZ = XYZ.BasisZ.Negate();
				facePlaneVecX = new XYZ(facePlaneTrans.BasisX.X, facePlaneTrans.BasisX.Y, 0);
				if (RvGeomFuncs.CompareDouble(facePlaneTrans.BasisX.Z, 0) < 0)
				{
					facePlaneVecX = facePlaneVecX.Negate();
				}
				// A supplied baseVecX replaces the derived X direction completely.
				if (baseVecX != null)
				{
					facePlaneVecX = baseVecX;
				}
				facePlaneTrans.BasisX = facePlaneVecX;
				// The transform's Z points up, and Y = Z × X, so X (1,0,0) with Z (0,0,1) gives Y
				// (0,1,0).
				facePlaneTrans.BasisZ = facePlaneVecZ.Negate();
				facePlaneTrans.BasisY = facePlaneTrans.BasisZ.CrossProduct(facePlaneVecX);
				if (baseCutP != null)
				{
					// baseCutP is in millimetres: it is moved down by PlHanare and then converted
					// to feet; without it the transform keeps its own origin.
					facePlaneOriginBase = RvGeomFuncs.MmToFeet(RvGeomFuncs.GetMovePoint(baseCutP, facePlaneVecZ, baseInfo.PlHanare));
				}
				if (facePlaneOriginBase != null)
				{
					facePlaneTrans.Origin = facePlaneOriginBase;
				}
			}			
			#endregion
			using (SubTransaction subTrans = new SubTransaction(DbDoc))
			{
				subTrans.Start();
				try
				{
					#region ベースプレート配置
					if (!IsBaseDirectShapeMode)
					{
						ret = colmBasePl.CreateInstance(DbDoc, hostId, facePlaneTrans, hostFace, facePlaneOriginBase, facePlaneVecZ, facePlaneVecX, info.nEdge, baseInfo, info.stbBaseInfo.Rotation, paramKeyValue, posXY);
					}
					else
					{
						ret = colmBasePl.CreateInstanceDS(DbDoc, hostId, facePlaneTrans, hostFace, sketchPlane, facePlaneOriginBase, facePlaneVecZ, facePlaneVecX, info.nEdge, baseInfo, info.stbBaseInfo, voidFamilySymbol, posXY, null);
					}
					// When placement reports failure, any face plane the placer created is deleted
					// before the commit.
					if (!ret)
					{
						if (colmBasePl.FacePlane != null)
						{
							DbDoc.Delete(colmBasePl.FacePlane.Id);
							colmBasePl.FacePlane = null;
						}
					}
					#endregion
					subTrans.Commit();
				}
				catch (Exception)
				{
					subTrans.RollBack();
					LogTrace(true, SteelLogOut.HeaderEditBase, Properties.Resources.IMP_BPL_ERR3, hostId.ToString());
					return -1;
				}
			}
			#region ベースプレート登録、確認図ビュー追加
			// Plates with TempFlg 1 are registered as dummy bases and all other plates as regular
			// bases.
			if (ret)
			{
				if (info.stbBaseInfo.TempFlg != 1)
				{
					AssemblyMgr.AddBase(colmBasePl);
				}
				else
				{
					AssemblyMgr.AddDumBase(colmBasePl);
				}
			}
			else
			{
				LogTrace(true, SteelLogOut.HeaderEditBase, Properties.Resources.IMP_BPL_ERR3, hostId.ToString());
				return 1;
			}
			// A confirmation view is added only for column plates with TempFlg 1.
			if (steelColm == null)
			{
				return 0;
			}
			if (info.stbBaseInfo.TempFlg != 1)
			{
				return 0;
			}
            SteelPlate steelBasePl = colmBasePl.GetBasePl();
            if (steelBasePl == null)
            {
                return 0;
            }
			// Family mode passes the family instance and direct-shape mode passes the DirectShape;
			// the method returns 0 when either one is missing.
			if (IsBaseDirectShapeMode == false)
			{
				if (steelBasePl.IsInstanceNull() == true)
				{
					return 0;
				}
				AddConfimationViewBasePL(steelColm, steelBasePl.FamilyInstance, info.stbBaseInfo.PlateFamilyInfo.FamilyType);
			}
			if (IsBaseDirectShapeMode == true)
			{
				if (steelBasePl.IsDirectShapeNull() == true)
				{
					return 0;
				}
				AddConfimationViewBasePL(steelColm, steelBasePl.DirectShapeInstance, info.stbBaseInfo.PlateFamilyInfo.FamilyType);
			}
			#endregion
			return 0;
		}

		/// <summary>
		/// 製品番号のべースプレートを配置
		/// </summary>
		public int EditColumnBaseReadyMade(CCalStbColumnCLI stbColm, CCalStbSecBaseProductCLI stbSecBaseProduct, SteelColm steelColm)
		{
			// The method returns 1 for a section id below 1 or a missing product, -1 when
			// placement throws, and otherwise the placement code; it also returns 0 when the
			// product code has no ready-made match.
			int nRet = 0;
			int sectId = stbColm.GetIdSection();
			if (sectId < 1)
			{
				return 1;
			}
			if (stbSecBaseProduct == null)
			{
				return 1;
			}
			string sProducrCompany = stbSecBaseProduct.GetProductCompany();
			string sProducrCode = stbSecBaseProduct.GetProductCode();
			double dAncLength = 0;
			// The anchor length is read as text from the section's extended property, and it stays
			// 0 when the value is absent or cannot be parsed.
			CCalStbExtPropertyCLI exp = m_stb.GetExtProperty(SteelCommonConst.StbElementName.SEC_COLUMN_S, sectId, SteelCommonConst.ExtPropertyKey.ANCHOR_LENGTH, SteelCommandBase.m_sStbExtIdentifier);
			if (exp != null)
			{
				double dVal = 0;
				bool isConverted = double.TryParse(exp.GetValue(), out dVal);
				if (isConverted)
				{
					dAncLength = dVal;
				}
			}
			string sktonCode;
			RvSteelReadyMade readyMade = RvSteelReadyMadeManager.Instance.SearchSktonName(out sktonCode, sProducrCode);
			if (readyMade != null)
			{
				string sRmFamilyName;
				string sRmFamilyType;
				readyMade.GetMatchingFamily(out sRmFamilyName, out sRmFamilyType, sProducrCode);
				FamilySymbol famSym = SymbolMgr.GetFamilySymbol(sRmFamilyName, sRmFamilyType);
				Level level = steelColm.GetFamilyBaseLevel();
				RvSteelColmBase rvBaseProdRI = new RvSteelColmBase();
				using (SubTransaction subTrans = new SubTransaction(DbDoc))
				{
					subTrans.Start();
					try
					{
						// A mortar thickness that is not numeric makes Double.Parse throw, which
						// rolls the subtransaction back and returns -1.
						nRet = rvBaseProdRI.CreateInstanceHiBase(DbDoc, famSym, steelColm, level, dAncLength, 0.0);
						if (nRet == 0)
						{
							if (!rvBaseProdRI.IsInstanceNull())
							{
								// The mortar thickness setting is in millimetres and is converted
								// to feet before it is applied as the column's host offset.
								double dMortalThick = RvGeomFuncs.MmToFeet(Double.Parse(SteelSystemCommon.Instance.GetParamValue(SteelSystemCommon.ParamKey.MORTAR_THICK)));
								if (!steelColm.SetParameter(BuiltInParameter.INSTANCE_FREE_HOST_OFFSET_PARAM, dMortalThick))
								{
									LogTraceDebug(SteelLogOut.HeaderCreateBase, "ファミリインスタンス[{0} ID:{1}]の「基準レベルからのオフセット」パラメータの設定に失敗", steelColm.FamilyInstance.Symbol.Name, steelColm.FamilyInstance.Id);
								}
								// The base and the column are joined, regenerated, and then their
								// join order is switched.
								JoinGeometryUtils.JoinGeometry(DbDoc, rvBaseProdRI.FamilyInstance, steelColm.FamilyInstance);
								DbDoc.Regenerate();
								JoinGeometryUtils.SwitchJoinOrder(DbDoc, rvBaseProdRI.FamilyInstance, steelColm.FamilyInstance);
							}
						}
						subTrans.Commit();
					}
					catch (Exception ex)
					{
						LogTraceDebug(SteelLogOut.HeaderCreateBase, ex.Message);
						subTrans.RollBack();
						return -1;
					}
				}
			}
			return nRet;
		}

		/// <summary>
		/// 断面ID・端部からキー文字列を作成
		/// </summary>
		public static string GetSecEdgeKey(int nSecId, int nSe)
		{
			// For example, section 12 at end 1 gives "12_1".
			return string.Format("{0}_{1}", nSecId, nSe);
		}
		#endregion

		#region ブレース交差部
		/// <summary>
		/// ブレース詳細作成
		/// </summary>
		public int DetailBrace(RvTreadProgressBar prgBar,CCalStbBraceCLI stbBrace, SteelBrace steelBrace, Transaction transObj = null)
		{
			// The original progress message is kept so that each step's text is appended to it
			// rather than chained.
			string orgMsg = prgBar.Message;
			bool bKame;
			// ブレースがカメだった場合
			if (DicBraceDtl.TryGetValue(steelBrace.FamilyInstance.Id, out bKame) == false)
			{
				return 0;
			}
			XYZ ptCrossPoint = GetExtPropPoint(stbBrace, SteelCommonConst.ExtPropertyKey.BRACE_CROSS_POINT);
			XYZ ptFirstEnd = GetExtPropPoint(stbBrace, SteelCommonConst.ExtPropertyKey.BRACE_FIRST_END_POINT);
			XYZ ptSecondStart = GetExtPropPoint(stbBrace, SteelCommonConst.ExtPropertyKey.BRACE_SECOND_START_POINT);
			SteelBraceVoid steelVoid = new SteelBraceVoid();
			// The crossing void is placed only when all three extended property points are
			// present.
			if (ptCrossPoint != null && ptFirstEnd != null && ptSecondStart != null)
			{
				#region ブレース交差部断面調整
				#region 座標取得
				prgBar.Message = orgMsg + Properties.Resources.IMP_PROG_CROSS;
				XYZ ptCenter = RvGeomFuncs.MmToFeet(ptCrossPoint);
				XYZ ptBottom = RvGeomFuncs.MmToFeet(ptFirstEnd);
				XYZ ptTop = RvGeomFuncs.MmToFeet(ptSecondStart);
				if (bKame)	// 増設カメ部材の場合
				{
					RvCommonFuncs.Swap<XYZ>(ref ptBottom, ref ptTop);
				}
				#endregion
				#region 距離取得
				double dKameDist = 0;
				// The distance is the joint thickness when the joint is of the matching kind,
				// raised to BraceAlw when BraceCheck is on; a thickness of 9 with BraceAlw 12
				// gives 12.
				CCalStbExtPropertyCLI exp = stbBrace.GetExtProperty(SteelCommonConst.ExtPropertyKey.ID_GUSJNT_KAME, SteelCommandBase.m_sStbExtIdentifier);
				if (exp != null)
				{
					int nJntId = exp.GetIntValue();
					CCalStbJointCLI stbJnt = GetStbJoint(nJntId);
					if (stbJnt.GetKind().CompareTo(CCalStbConstCLI.STB_JOINT_KIND_KAME_CLI) == 0)
					{
						dKameDist = (stbJnt as CCalStbJointBraceKameCLI).GetThick();
						// 増設カメ部豪の場合、ユーザ指定以下の設定の場合はユーザ指定値を使用
						if (SteelDetailOption.Instance.BraceCheck)
						{
							if (RvGeomFuncs.CompareDouble(dKameDist, SteelDetailOption.Instance.BraceAlw) < 0)
							{
								dKameDist = SteelDetailOption.Instance.BraceAlw;
							}
						}
					}
				}
				#endregion
				#region ブレース交差ボイドファミリ配置
				if (this.EditBraceVoid(ref steelVoid, steelBrace, ptCenter, ptBottom, ptTop, dKameDist) != 0)
				{
					LogTrace(true, SteelLogOut.HeaderEditBrace, "ブレース[{0}]の交差部にボイドファミリを配置できませんでした。", steelBrace.FamilyInstance.Id);
				}
				#endregion
				#endregion
			}
			// Progress sub-steps are advanced only outside direct-shape mode.
			if (IsDirectShapeMode == false)
			{
				prgBar.SubStep();
			}
			#region「ブレース接合部」の添接
			// ダイレクトシェイプ作成の場合はｽﾌﾟﾗｲｽがIFCに含まれるのでここで作成する
			if (IsDirectShapeMode == true)
			{
				#region ブレース添接
				if (EditCreateFlagMgr.Get(12) == true)
				{
					DetailBraceSpliceJoint(0, stbBrace, steelBrace);
				}
				#endregion
			}
			#endregion
			#region ①「ブレース接合部」の添板ﾌﾟﾚｰﾄとベースﾌﾟﾚｰﾄ ②補剛リブプレートと幅止めプレート
			if (EditCreateFlagMgr.Get(13) == true)
			{
				#region ①「ブレース接合部」の添板ﾌﾟﾚｰﾄとベースﾌﾟﾚｰﾄ
				#region ガセットの添板ﾌﾟﾚｰﾄ
				prgBar.Message = orgMsg + Properties.Resources.IMP_PROG_JNT_GPL;
				DetailBraceGussetJoint(0, stbBrace, steelBrace);
				if (IsDirectShapeMode == false)
				{
					prgBar.SubStep();
				}
				#endregion
				#region 亀甲プレート
				if (IsDirectShapeMode == true)
				{
					DetailBraceKameKou(0, stbBrace, steelBrace, steelVoid);
				}
				#endregion
				#region ブレース部材のベースプレート
				prgBar.Message = orgMsg + Properties.Resources.IMP_PROG_JNT_BASE;
				List<SteelColmBase.CreateBaseInfo> listBaseInfo = null;
				if (DicCreateBase.TryGetValue(steelBrace.FamilyInstance.Id, out listBaseInfo) == true)
				{
					if (listBaseInfo != null)
					{
						foreach (SteelColmBase.CreateBaseInfo info in listBaseInfo)
						{
							if (info.IsCreate == true)
							{
								if (info.nBaseFlg == 0)
								{
									// The base position and direction come from the brace's
									// extended properties, the direction becoming baseVecX, and
									// the placement result is ignored.
									XYZ tmpBaseCutP = GetExtPropPoint(stbBrace, SteelCommonConst.ExtPropertyKey.BPL_POS);
									XYZ tmpFacePlaneVec = GetExtPropPoint(stbBrace, SteelCommonConst.ExtPropertyKey.BPL_POS_VEC);
									this.CreateColumnBasePL(tmpBaseCutP, info, null, steelBrace, tmpFacePlaneVec);
								}
							}
						}
					}
				}
				#endregion
				#endregion
			}
			if (EditCreateFlagMgr.Get(14) == true)
			{
				#region ②補剛リブプレートと幅止めプレート
				prgBar.Message = orgMsg + Properties.Resources.IMP_PROG_RIB;
				DetailEtcPlate(prgBar, 20, stbBrace, steelBrace, transObj);
				#endregion
			}
			#endregion

			if (IsDirectShapeMode == false)
			{
				prgBar.SubStep();
			}
			return 0;
		}
		#endregion
	}
}
