/*
 * Finds which structural hubs a host family instance's analytical member is attached to, and which
 * analytical members those hubs connect. The constructor snapshots every Hub in the document and
 * gets the analytical-to-physical association manager. That manager is used to map a host to its
 * analytical element. GetConnectAnalyticalModelId builds on GetHubElementId: the first finds hubs
 * that reference the host's analytical element, and the second walks those hubs' connectors to
 * collect analytical members. With IsDebug set, each step shows a text trace of the connectors it
 * visited in a message box.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using RvGeom;

namespace RvCommon
{
    public class RvHubConnectorManager
    {
        private AnalyticalToPhysicalAssociationManager m_AnalyticalMgr = null;
        public AnalyticalToPhysicalAssociationManager AnalyticalMgr { get { return m_AnalyticalMgr; } }

        public Document DbDoc { get; set; }
        /// <summary>
        /// Snapshot taken by InitHub; hubs created later are not seen until InitHub is called
        /// again.
        /// </summary>
        public ICollection<Element> HubCollection { get; set; }  //  Hub一覧
        public bool IsDebug { get; set; }


        public RvHubConnectorManager(Document doc)
        {
            DbDoc = doc;
            IsDebug = false;

            InitHub();
            m_AnalyticalMgr = AnalyticalToPhysicalAssociationManager.GetAnalyticalToPhysicalAssociationManager(DbDoc);
        }

        /// <summary>
        /// Hubを名取る
        /// </summary>
        /// <returns></returns>
        public int InitHub()
        {
            FilteredElementCollector col = new FilteredElementCollector(DbDoc);
            HubCollection = col.OfClass(typeof(Hub)).ToElements();
            return HubCollection.Count;
        }

        /// <summary>
        /// Hubを取得する
        /// </summary>
        /// <returns></returns>
        public List<ElementId> GetHubElementId(ElementId hostId)
        {
            // Returns null only when HubCollection has been set to null; an empty collection gives
            // an empty list.
            if (HubCollection == null)
            {
                return null;
            }

            // ホストからの解析モデルスティックを取得

            FamilyInstance ht = DbDoc.GetElement(hostId) as FamilyInstance;
            AnalyticalElement element;
            // The host's analytical element id is the value that connector owners are matched
            // against below.
            RvGeomFuncs.GetAnalyticalElement(DbDoc, AnalyticalMgr, ht, out element);
            ElementId asetid = element.Id;

            // ----------------------------------------------------------
            // Hubのコネクタの情報を書く(コネクタが無くてもOK)
            String str = "■ Hub Collection リスト" + "   ホストID: " + hostId + ", AnalyticalModelId: " + asetid;
            List<ElementId> hubElementIds = new List<ElementId>();
            foreach (Element ele in HubCollection)
            {
                Hub thishub = ele as Hub;
                // Only connectors that report IsConnected are followed here, and each matching
                // reference adds the hub id again, so one hub can appear more than once.
                foreach (Connector con in thishub.GetHubConnectorManager().Connectors)
                {
                    if (con.IsConnected == true)
                    {
                        // コネクタに紐づいた要素を列挙する
                        ConnectorSetIterator ic = con.AllRefs.ForwardIterator();
                        while (ic.MoveNext())
                        {
                            Connector a = ic.Current as Connector;
                            if (a != null)
                            {
                                str += "\n⇒ connected Owner.Name[" + a.Owner.Name + "], Owner.Id[" + a.Owner.Id + "], ConnectorType[" + a.ConnectorType.ToString() + "]";
                                // ここで、ヒットした Id が Analitical Model Stick の Id と同じかどうかをセットする
                                if (a.Owner.Id == asetid)
                                {
                                    str += "\n   Owner.Id 一致!!";
                                    hubElementIds.Add(thishub.Id);
                                }
                            }
                        }
                    }
                }
            }

            if (IsDebug == true)
            {
                RvMessageBox.Info(str);
            }
            return hubElementIds;
        }


        /// <summary>
        /// ホストに対するAnalyticalModelがコネクトしてるかを返却する。
        /// </summary>
        /// <param name="hostId"></param>
        /// <returns></returns>
        public List<ElementId> GetConnectAnalyticalModelId(ElementId hostId)
        {
            // A null from GetHubElementId is passed on as null, while an empty hub list gives an
            // empty result.
            List<ElementId> hubElementIds = GetHubElementId(hostId);
            if (hubElementIds == null)
            {
                return null;
            }

            // ----------------------------------------------------------
            // _HubのコネクトしてるAnalyticalModelStick（AMS）を書く
            String  str = "■ AnalyticalModelStick コネクト"  + "   ホストID: " + hostId;
            List<ElementId> AMSElementIds = new List<ElementId>();
            foreach (ElementId hubElementId in hubElementIds)
            {
                Hub thishub = DbDoc.GetElement(hubElementId) as Hub;
                // Unlike GetHubElementId, this loop does not check IsConnected and walks AllRefs
                // of every connector on each hub.
                foreach (Connector con in thishub.GetHubConnectorManager().Connectors)
                {
                    // Only owners that are analytical members are listed, and the host's own
                    // member is included in the result, possibly repeated.
                    foreach (Connector a in con.AllRefs)
                    {
                        AnalyticalMember member = a.Owner as AnalyticalMember;
                        if (member == null)
                        {
                            continue;
                        }
                        ElementId elementId = member.Id;
                        str +=  "\n⇒ connected Owner.Name[" + a.Owner.Name + "], Owner.Id[" + a.Owner.Id + "], ConnectorType["+ a.ConnectorType+ "]";
                        AMSElementIds.Add(elementId);
                    }
                }
            }

            if (IsDebug == true)
            {
                RvMessageBox.Info(str);
            }

            return AMSElementIds;
        }
    }
}
