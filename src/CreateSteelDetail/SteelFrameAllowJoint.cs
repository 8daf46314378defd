using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

namespace CreateSteelDetail
{
    /// <summary>
    /// 構造フレーム(ブレース・梁)の端部の結合の許可・不許可
    /// </summary>
    public class SteelFrameAllowJoint
    {
        /// <summary>
        /// 結合の設定
        /// </summary>
        public enum JointMode
        {
            Allow,          //!< 結合を許可する
            Disallow,       //!< 結合を許可しない
        }

        /// <summary>
        /// 処理結果
        /// </summary>
        public enum AllowResult
        {
            Success,        //!< 正常
            NoTarget,       //!< 対象の部材がない
            Failed,         //!< 失敗
        }

        private Document m_doc;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="doc">ドキュメント</param>
        public SteelFrameAllowJoint(Document doc)
        {
            m_doc = doc;
        }

        /// <summary>
        /// 部材の両端の結合を許可・不許可にする(トランザクションを開いていない場合は自身のトランザクションで行う)
        /// </summary>
        /// <param name="elems">対象の部材(線分で配置された構造フレーム)</param>
        /// <param name="mode">結合の設定</param>
        /// <returns>処理結果</returns>
        public AllowResult AllowJoint(List<FamilyInstance> elems, JointMode mode)
        {
            if (elems == null || elems.Count <= 0)
            {
                return AllowResult.NoTarget;
            }

            Transaction trans = null;
            if (!m_doc.IsModifiable)
            {
                trans = new Transaction(m_doc, "AllowJoint");
                trans.Start();
            }
            try
            {
                foreach (FamilyInstance inst in elems)
                {
                    if (!(inst.Location is LocationCurve))
                    {
                        continue;
                    }
                    for (int end = 0; end < 2; end++)
                    {
                        if (mode == JointMode.Allow)
                        {
                            StructuralFramingUtils.AllowJoinAtEnd(inst, end);
                        }
                        else
                        {
                            StructuralFramingUtils.DisallowJoinAtEnd(inst, end);
                        }
                    }
                }
                if (trans != null)
                {
                    trans.Commit();
                }
            }
            catch (System.Exception)
            {
                if (trans != null)
                {
                    trans.RollBack();
                }
                return AllowResult.Failed;
            }
            finally
            {
                if (trans != null)
                {
                    trans.Dispose();
                }
            }
            return AllowResult.Success;
        }
    }
}
