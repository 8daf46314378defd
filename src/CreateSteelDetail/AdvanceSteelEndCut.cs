/*
 * Adds a fixed-length end shortening to a beam the user picks, as a Revit external command.
 * Execute picks an element, attaches fabrication information when the element has none, and
 * resolves the matching steel object. For a beam it adds a BeamShortening at the end chosen from
 * the click point, then sets its cut with a normal tilted 30 degrees from the default frame. All
 * of these edits run inside one FabricationTransaction, and pressing Esc during the pick returns
 * Cancelled.
 */
namespace CreateSteelDetail
{
    using Autodesk.AdvanceSteel.CADAccess;
    using Autodesk.AdvanceSteel.Geometry;
    using Autodesk.AdvanceSteel.Modelling;
    using Autodesk.Revit.Attributes;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.DB.Steel;
    using Autodesk.Revit.Exceptions;
    using Autodesk.Revit.UI;
    using Autodesk.Revit.UI.Selection;
    using RvGeom;
    using RvSteel;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// With manual transaction mode Revit opens no transaction for the command, so the
    /// FabricationTransaction below is what allows the model edits.
    /// </summary>
    [Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual), Journaling(JournalingMode.NoCommandData)]
    public class AdvanceSteelEndCut : IExternalCommand
    {
        public Autodesk.Revit.UI.Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
             UIDocument uidoc = commandData.Application.ActiveUIDocument;
             Document doc = uidoc.Document;
             if (null == doc)
             {
                 // do nothing if there is no active document
                 return Result.Failed;
             }

            try
            {
                // The transaction is opened before the pick, so adding fabrication data, adding
                // the feature and setting its cut all happen inside the same using block.
                using (FabricationTransaction transaction = new FabricationTransaction(doc, false, "Create shortening"))
                {
                    // Revit throws OperationCanceledException when the user presses Esc here; the
                    // catch below turns it into Result.Cancelled.
                    Reference stickReference = uidoc.Selection.PickObject(Autodesk.Revit.UI.Selection.ObjectType.Element, "Pick a beam to add shortening on it");
                    Element selectedElement = null;
                    if (null != stickReference && stickReference.ElementId != ElementId.InvalidElementId)
                    {
                        selectedElement = doc.GetElement(stickReference.ElementId);
                    }

                    if (null == selectedElement) // nothing was picked or anything else wrong, just leave the command
                    {
                        return Result.Failed;
                    }

                    // A null result means the element carries no fabrication data yet, so it is
                    // registered by id before its steel object is looked up below.
                    SteelElementProperties properties = SteelElementProperties.GetSteelElementProperties(selectedElement);

                    if (null == properties)
                    {
                        // No fabrication information found, add it to the picked element.
                        List<ElementId> intput = new List<ElementId>();
                        intput.Add(selectedElement.Id);

                        SteelElementProperties.AddFabricationInformationForRevitElements(doc, intput);
                    }

                    FilerObject shapeObj = RvAdvanceSteel.GetFilerObject(doc, stickReference);
                    // When no steel object is found, nothing is changed and the method still falls
                    // through to Result.Succeeded.
                    if (null != shapeObj)
                    {
                        // only a beam can get a shortening
                        if (shapeObj is Beam)
                        {
                            Beam el = shapeObj as Beam;

                            // The end is chosen from the global point where the user clicked on
                            // the beam.
                            Beam.eEnd end = RvAdvanceSteel.CalculateBeamEnd(el, stickReference.GlobalPoint);

                            // The shortening length is fixed at 150.0; the user is never asked for
                            // a value.
                            BeamShortening shortening = new BeamShortening(end, 150.0);

                            // The feature is attached to the beam first, so the later Set call
                            // changes a feature that already belongs to the beam.
                            el.AddFeature(shortening);

                            // set normal vector to 30 degree towards beam local X
                            Transform backingPos = RvGeomFuncs.GetTransformFromVector(XYZ.Zero, XYZ.BasisX, XYZ.BasisY, XYZ.BasisZ);
                            // DegreeToRadian(30.0) gives about 0.5236 radians, and the rotation is
                            // applied to the frame built on the world axes.
                            backingPos = RvGeomFuncs.RotatedTransform(backingPos, 1, RvGeomFuncs.DegreeToRadian(30.0));

                            // The Z axis of the rotated frame becomes the normal of the cut.
                            XYZ rvVector = backingPos.BasisZ;
                            XYZ rvNormal = RvGeomFuncs.RotatedTransform(backingPos, 2, RvGeomFuncs.DegreeToRadian(45.0)).BasisX;

                            Point3d position = RvAdvanceSteel.XYZtoPoint3d(stickReference.GlobalPoint);
                            Vector3d AStealNormal = RvAdvanceSteel.XYZtoVector3d(rvVector);

                            // The cut passes through the click point, uses the tilted normal, and
                            // is set at the same end as the one given to the constructor.
                            shortening.Set(position, AStealNormal, end);
                        }
                        else
                        {
                            return Result.Failed;
                        }
                    }
                }
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                return Autodesk.Revit.UI.Result.Cancelled;
            }

            return Result.Succeeded;
        }
    }
}
