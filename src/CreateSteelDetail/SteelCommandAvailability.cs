namespace CreateSteelDetail
{
    /// <summary>
    /// Enables the command button only while Revit has an active UI document.
    /// </summary>
    public class SteelCommandAvailability : Autodesk.Revit.UI.IExternalCommandAvailability
    {
        /// <summary> 
        /// availability check function
        /// </summary>
        /// <param name="appData">The instance of UIApplication</param>
        /// <param name="selectedCategories">selected categories</param>
        /// <returns> If the function return true, the command button of toolbar will available, if it return false, the command will be disabled.</returns>
        public bool IsCommandAvailable(Autodesk.Revit.UI.UIApplication appData, Autodesk.Revit.DB.CategorySet selectedCategories)
        {
            // ActiveUIDocument is null when no document is open, and the button then stays
            // disabled.
            if (null == appData.ActiveUIDocument)
            {
                return false;
            }
            return true;
        }
    }
}
