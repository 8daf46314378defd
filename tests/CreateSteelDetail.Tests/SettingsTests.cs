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
        public void ShippedSettings_SelectTheOldMappingAndPopup()
        {
            SteelSystemCommon ssc = SteelSystemCommon.Instance;
            Assert.True(ssc.LoadXml(TestHost.AddInFolder));
            Assert.Equal("SteelDefine_RUG.xml", ssc.GetParamValue(SteelSystemCommon.ParamKey.STEEL_DEFINE_XML));
            Assert.Equal(SteelSystemCommon.UseFamilyTypeMode.RUG2018, ssc.UseFamilyType);
            Assert.Equal("1", ssc.GetParamValue(SteelSystemCommon.ParamKey.UPDATE_POPUP));
        }

        [Fact]
        public void SaveParam_ProjectCopyOverridesFolderAndOnlyWhenAsked()
        {
            SteelSystemCommon ssc = SteelSystemCommon.Instance;
            string project = Path.Combine(m_dir, "Tower.rvt");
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

        [Fact]
        public void DetailViewFlags_RoundTripAndKeepCallerDefaultsWhenMissing()
        {
            SteelSystemCommon ssc = SteelSystemCommon.Instance;
            ssc.LoadXml(m_dir);
            bool[] f = new bool[29];
            f[0] = true;
            f[20] = true;
            ViewIO(ssc, 0, f);
            Assert.True(f[0] && f[20] && !f[1]);

            for (int i = 0; i < f.Length; i++)
            {
                f[i] = i % 3 == 0;
            }
            ViewIO(ssc, 1, f);
            ssc.LoadXml(m_dir);
            bool[] g = new bool[29];
            ViewIO(ssc, 0, g);
            Assert.Equal(f, g);
        }

        private void ViewIO(SteelSystemCommon ssc, int nIO, bool[] f)
        {
            ssc.ParamDetailViewIO(nIO, m_dir,
                ref f[0], ref f[1], ref f[2], ref f[3], ref f[4], ref f[5], ref f[6], ref f[7], ref f[8], ref f[9],
                ref f[10], ref f[11], ref f[12], ref f[13], ref f[14], ref f[15], ref f[16], ref f[17], ref f[18], ref f[19],
                ref f[20], ref f[21], ref f[22], ref f[23], ref f[24], ref f[25], ref f[26], ref f[27], ref f[28]);
        }
    }
}
