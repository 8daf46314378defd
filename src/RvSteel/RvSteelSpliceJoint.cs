/*
 * Declares RvSteelSpliceJoint, an RvSteel subclass that adds no members of its own.
 */
using System.Windows;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;


using RvCommon;
using RvGeom;

namespace RvSteel
{
    public class RvSteelSpliceJoint : RvSteel
    {
    }
}
