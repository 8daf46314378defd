using System.Linq;
using Autodesk.Revit.UI;
using RvCommon;
using Xunit;

namespace CreateSteelDetail.Tests
{
    public class StartupTests
    {
        [Fact]
        public void OnStartup_BuildsTabPanelAndRelabelledButtons()
        {
            UIControlledApplication uica = TestHost.Session.UIControlledApplication;

            Assert.Contains(RvCommonFuncs.AppTabName, uica.GetRibbonTabNames());
            RibbonPanel panel = Assert.Single(uica.GetRibbonPanels(RvCommonFuncs.AppTabName));
            Assert.StartsWith(RvCommonFuncs.RibbonMenuUnderTitle, panel.Name);
            Assert.NotEmpty(panel.GetItems());
            Assert.NotNull(TestHost.Session.FindButton("SteelDetail"));

            Assert.Equal(RvCommonFuncs.RbnBtnSkeMasterText + "\n[デフォルト]", App.CmdButtonSelSkeletonMaster.ItemText);
            Assert.Equal(RvCommonFuncs.RbnBtnRcsText + "\n[なし]", App.CmdButtonRCSJointStruct.ItemText);
            Assert.Equal(RvCommonFuncs.RbnBtnEditMapping + "\n[旧ファミリ仕様]", App.CmdButtonEditMapFile.ItemText);
            Assert.NotNull(App.thisApp);
        }
    }
}
