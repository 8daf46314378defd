/*
 * Checks that a setting saved with the project flag set lands in a copy named after the project
 * beside the folder's settings file. It also checks that the copy's value replaces the folder's
 * only once LoadProjectXml is called. The shared SteelSystemCommon singleton is pointed at a
 * temporary folder here, so Dispose reloads the add-in folder's settings for the tests that
 * follow.
 */
using System;
using System.IO;
using Xunit;

namespace CreateSteelDetail.Tests
{
    /// <summary>
    /// The settings XML beside the DLL and its per-project copy (SteelSystemCommon).
    /// </summary>
    public class SettingsTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each run gets its own empty folder under
        /// the temp path.
        /// </summary>
        private readonly string m_dir = Path.Combine(Path.GetTempPath(), "ssc-" + Guid.NewGuid().ToString("N"));

        public SettingsTests()
        {
            Directory.CreateDirectory(m_dir);
        }

        public void Dispose()
        {
            SteelSystemCommon.Instance.LoadXml(TestHost.AddInFolder);
            Directory.Delete(m_dir, true);
        }

        [Fact]
        public void SaveParam_ProjectCopyOverridesFolderAndOnlyWhenAsked()
        {
            SteelSystemCommon ssc = SteelSystemCommon.Instance;
            string project = Path.Combine(m_dir, "Tower.rvt");
            // Both loads report false on the empty folder, so the saves below start from no file
            // at all.
            Assert.False(ssc.LoadXml(m_dir));
            Assert.False(ssc.LoadProjectXml(project));

            ssc.SaveParam(m_dir, SteelSystemCommon.ParamKey.STEEL_DEFINE_XML, "SteelDefine_RUG2022.xml", true, null);
            ssc.SaveParam(m_dir, SteelSystemCommon.ParamKey.STEEL_DEFINE_XML, "SteelDefine_BIMSummit.xml", false, null);
            Assert.True(File.Exists(Path.Combine(m_dir, "Tower_SteelSystemCommon.xml")));

            // the folder has BIMSummit, the project copy keeps RUG2022 and wins
            ssc.LoadXml(m_dir);
            Assert.Equal(SteelSystemCommon.UseFamilyTypeMode.RUG2019, ssc.UseFamilyType);
            Assert.True(ssc.LoadProjectXml(project));
            Assert.Equal(SteelSystemCommon.UseFamilyTypeMode.RUG2022, ssc.UseFamilyType);
            Assert.Equal("SteelDefine_RUG2022.xml", ssc.GetParamValue(SteelSystemCommon.ParamKey.STEEL_DEFINE_XML));
        }

    }
}
