/*
 * Base Revit external command that keeps the running assembly's location and the UI and database
 * application and document objects in fields shared by its helper methods. Execute fills those
 * fields, so it must run before the helpers, which read the document or UI document from them. The
 * level helpers also need SetLevelMgr to have run first, since they call the level manager without
 * a null check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Reflection;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.ApplicationServices;

namespace RvCommon
{
    public class RvCommandBase : IExternalCommand
    {
        private string m_sAssemblyName;
        private string m_sAssemblyPath;
        private UIApplication m_uiApp;
        private UIDocument m_uiDoc;
        private Application m_dbApp;
        private Document m_dbDoc;

        public string AssemblyName { get => m_sAssemblyName; set => m_sAssemblyName = value; }
        public string AssemblyPath { get => m_sAssemblyPath; set => m_sAssemblyPath = value; }
        public UIApplication UiApp { get => m_uiApp; set => m_uiApp = value; }
        public UIDocument UiDoc { get => m_uiDoc; set => m_uiDoc = value; }
        public Application DbApp { get => m_dbApp; set => m_dbApp = value; }
        public Document DbDoc { get => m_dbDoc; set => m_dbDoc = value; }

        private RvLevelManager m_levelMgr = null;

        public RvLevelManager LevelMgr { get => m_levelMgr; }

        public static readonly string SharedXmlFileName = "SharedParameter.xml";

        public virtual Result Execute( ExternalCommandData cmdData, ref string msg, ElementSet elems )
        {
            AssemblyName = Assembly.GetExecutingAssembly().Location;
            AssemblyPath = RvCommonFuncs.GetPath( AssemblyName );

            // The four fields are passed by ref so GetAppInfo can assign them from the command
            // data; the DbDoc and UiDoc properties read those same fields.
            RvCommonFuncs.GetAppInfo( ref m_uiApp, ref m_uiDoc, ref m_dbApp, ref m_dbDoc, cmdData );

            return Result.Succeeded;
        }

        /// <summary>
        /// Both filters apply, so only elements of the given class that are also in the given
        /// category are returned; an empty list means none match.
        /// </summary>
        public List<Element> FetchElements( Type type, BuiltInCategory category )
        {
            var collector = new FilteredElementCollector( m_dbDoc );
            collector.OfClass( type );
            collector.OfCategory( category );

            return collector.ToElements().ToList();
        }

        public bool ZoomToFit( View targetView = null )
        {
            if ( m_uiDoc == null ) {
                return false;
            }

            View removeTgt = targetView;
            if ( removeTgt == null ) {
                removeTgt = m_uiDoc.ActiveView;
            }

            if ( removeTgt == null ) {
                return false;
            }

            // The view must already be open in the UI; if no open UIView has the matching id,
            // nothing is zoomed and false is returned.
            UIView uiView = null;
            foreach ( UIView uiv in m_uiDoc.GetOpenUIViews() ) {
                if ( uiv.ViewId.Equals( removeTgt.Id ) ) {
                    uiView = uiv;
                    break;
                }
            }
            if ( uiView == null ) {
                return false;
            }

            uiView.ZoomToFit();
            return true;
        }

        public bool Change3DView()
        {
            if ( m_uiDoc == null ) {
                return false;
            }

            if ( m_uiDoc.ActiveView == null ) {
                return false;
            }

            var view3D = RvCommonFuncs.Get3DView( DbDoc );
            if ( view3D == null ) {
                return false;
            }

            // Returns false without switching when there is no active view or no 3D view is found.
            m_uiDoc.ActiveView = view3D;
            return true;
        }

        /// <summary>
        /// Adds the suffix after an underscore and appends replaceExt as given, so it needs its own
        /// dot: for House.rvt, addFileName log and replaceExt .txt give House_log.txt in the
        /// project's folder.
        /// </summary>
        public string GetProjectPath( string addFileName = null, string replaceExt = null )
        {
            string projDir = Path.GetDirectoryName( DbDoc.PathName );
            string projName = Path.GetFileNameWithoutExtension( DbDoc.PathName );
            string projExt = Path.GetExtension( DbDoc.PathName );

            if ( addFileName != null ) {
                projName += "_" + addFileName;
            }

            if ( replaceExt != null ) {
                projExt = replaceExt;
            }

            return Path.Combine( projDir, projName + projExt );
        }

        /// <summary>
        /// The first call creates the manager; later calls reuse it and reload levels from the
        /// current document.
        /// </summary>
        public void SetLevelMgr()
        {
            if ( m_levelMgr == null ) {
                m_levelMgr = new RvLevelManager( DbDoc );
            } else {
                m_levelMgr.SetLevel( DbDoc );
            }
        }

        /// <summary>
        /// Throws NullReferenceException if SetLevelMgr has not run yet.
        /// </summary>
        public Level GetHeightLevel( double dHeight )
        {
            return m_levelMgr.GetHeight( dHeight );
        }

        public Level GetNameLevel( string sName )
        {
            return m_levelMgr.GetName( sName );
        }
    }
}
