// Stand-in for the maker's CalStbCLI library, written from its callers: the detailing program's
// own parts of a link file that ST-Bridge has no elements for (joints, plates, their coordinates,
// panel zones and plate positions). They are plain XML named after the classes, kept in lists
// under StbMembers, each attribute named after the getter that reads it:
//   <CCalStbJointsCLI> <CCalStbJointSpliceCLI Id="3" Name="J1" Kind="SPL" WebPlT="9" .../> ...
// Ids run consecutively, so a part and the n-1 after it are found by (id, count).
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace CalStbCLI
{
    public partial class CCalStbMembersCLI
    {
        public CCalStbJointsCLI GetJoints() => new CCalStbJointsCLI(Ensure(Element, nameof(CCalStbJointsCLI)));
        public CCalStbPlatesCLI GetPlates() => new CCalStbPlatesCLI(Ensure(Element, nameof(CCalStbPlatesCLI)));
        public CCalStbCoordsCLI GetCoords() => new CCalStbCoordsCLI(Ensure(Element, nameof(CCalStbCoordsCLI)));
        public CCalStbPanelzsCLI GetPanelzs() => new CCalStbPanelzsCLI(Ensure(Element, nameof(CCalStbPanelzsCLI)));
        public CCalStbPlatePosesCLI GetPlatePoses() => new CCalStbPlatePosesCLI(Ensure(Element, nameof(CCalStbPlatePosesCLI)));
    }

    /// <summary>A part of the detailing program's own: an element named after its class, with an Id.</summary>
    public abstract class StbPart : StbObject
    {
        internal StbPart(XElement element) : base(element) { }

        internal int PartId => Int("Id");

        /// <summary>The value at that index of a space-separated list attribute (0 past its end).</summary>
        internal double DblAt(string name, int index)
        {
            string[] items = Str(name).Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
            return index >= 0 && index < items.Length ? ParseDouble(items[index]) : 0.0;
        }

        internal int IntAt(string name, int index) => (int)DblAt(name, index);

        /// <summary>The parts of a list with ids from id to id + count - 1, in id order.</summary>
        internal static List<T> Range<T>(XElement list, int id, int count, System.Func<XElement, T> make) where T : StbPart =>
            list.Elements().Select(make).Where(p => p.PartId >= id && p.PartId < id + count).OrderBy(p => p.PartId).ToList();
    }

    public class CCalStbJointsCLI : StbObject
    {
        internal CCalStbJointsCLI(XElement element) : base(element) { }

        /// <summary>The joint with that id, as the class its element names, or null.</summary>
        public CCalStbJointCLI FindJoint(int id) =>
            Element.Elements().Select(CCalStbJointCLI.Make).FirstOrDefault(j => j != null && j.PartId == id);
    }

    public class CCalStbPlatesCLI : StbObject
    {
        internal CCalStbPlatesCLI(XElement element) : base(element) { }
        public IList<CCalStbPlateCLI> FindPlates(int id, int count) => StbPart.Range(Element, id, count, e => new CCalStbPlateCLI(e));
    }

    public class CCalStbCoordsCLI : StbObject
    {
        internal CCalStbCoordsCLI(XElement element) : base(element) { }
        public IList<CCalStbCoordCLI> FindCoords(int id, int count) => StbPart.Range(Element, id, count, e => new CCalStbCoordCLI(e));
    }

    public class CCalStbPanelzsCLI : StbObject
    {
        internal CCalStbPanelzsCLI(XElement element) : base(element) { }
        public CCalStbPanelzCLI FindPanelz(int id) => StbPart.Range(Element, id, 1, e => new CCalStbPanelzCLI(e)).FirstOrDefault();
    }

    public class CCalStbPlatePosesCLI : StbObject
    {
        internal CCalStbPlatePosesCLI(XElement element) : base(element) { }
        public IList<CCalStbPlatePosCLI> FindPlatePoses(int id, int count) => StbPart.Range(Element, id, count, e => new CCalStbPlatePosCLI(e));
    }

    /// <summary>A joint; its Kind (CCalStbConstCLI.STB_JOINT_KIND_*) says which class it is.</summary>
    public class CCalStbJointCLI : StbPart
    {
        internal CCalStbJointCLI(XElement element) : base(element) { }

        internal static CCalStbJointCLI Make(XElement e)
        {
            switch (e.Name.LocalName)
            {
                case nameof(CCalStbJointBraceBarCLI): return new CCalStbJointBraceBarCLI(e);
                case nameof(CCalStbJointBraceCrossSectionCLI): return new CCalStbJointBraceCrossSectionCLI(e);
                case nameof(CCalStbJointBraceKameCLI): return new CCalStbJointBraceKameCLI(e);
                case nameof(CCalStbJointBracePLTCLI): return new CCalStbJointBracePLTCLI(e);
                case nameof(CCalStbJointBraceSecSteelCLI): return new CCalStbJointBraceSecSteelCLI(e);
                case nameof(CCalStbJointGusset1CLI): return new CCalStbJointGusset1CLI(e);
                case nameof(CCalStbJointGusset2CLI): return new CCalStbJointGusset2CLI(e);
                case nameof(CCalStbJointGussetCTCLI): return new CCalStbJointGussetCTCLI(e);
                case nameof(CCalStbJointGussetDoubleCLI): return new CCalStbJointGussetDoubleCLI(e);
                case nameof(CCalStbJointSpliceCLI): return new CCalStbJointSpliceCLI(e);
                case nameof(CCalStbJointCLI): return new CCalStbJointCLI(e);
                default: return null;
            }
        }

        public string GetKind() => Str("Kind");
        public string GetName() => Str("Name");
    }

    public class CCalStbJointBraceBarCLI : CCalStbJointCLI
    {
        internal CCalStbJointBraceBarCLI(XElement element) : base(element) { }

        public double GetBoltOffset() => Dbl("BoltOffset");
        public double GetCutAngle() => Dbl("CutAngle");
        public double GetCutLength() => Dbl("CutLength");
        public double GetHgGusLength() => Dbl("HgGusLength");
        public double GetHgLength() => Dbl("HgLength");
        public string GetHgStrength() => Str("HgStrength");
        public double GetHgThick() => Dbl("HgThick");
        public double GetHgWeldLength() => Dbl("HgWeldLength");
        public double GetHgWidth() => Dbl("HgWidth");
        public int GetIdBolt() => Int("IdBolt");
        public int GetIdBoltNum() => Int("IdBoltNum");
        public int GetIdCoord() => Int("IdCoord");
        public int GetIdCoordNum() => Int("IdCoordNum");
        public double GetSteelAngle() => Dbl("SteelAngle");
        public double GetSteelLength() => Dbl("SteelLength");
        public string GetStrength() => Str("Strength");
        public double GetThick() => Dbl("Thick");
        public double GetWeldAngle() => Dbl("WeldAngle");
        public double GetWeldLength() => Dbl("WeldLength");
        public double GetWeldSteelLength() => Dbl("WeldSteelLength");
    }

    public class CCalStbJointBraceCrossSectionCLI : CCalStbJointCLI
    {
        internal CCalStbJointBraceCrossSectionCLI(XElement element) : base(element) { }

        public double GetCoverHeight() => Dbl("CoverHeight");
        public string GetCoverStrength() => Str("CoverStrength");
        public double GetCoverThick() => Dbl("CoverThick");
        public double GetCoverWidth() => Dbl("CoverWidth");
        public double GetGusClear() => Dbl("GusClear");
        public double GetHagoWidth(int index) => DblAt("HagoWidth", index);
        public int GetIdBolt(int index) => IntAt("IdBolt", index);
        public int GetIdBoltNum(int index) => IntAt("IdBoltNum", index);
        public int GetIdPlateGusEnd() => Int("IdPlateGusEnd");
        public int GetIdPlateGusWing() => Int("IdPlateGusWing");
        public int GetIdPlateHagoEnd() => Int("IdPlateHagoEnd");
        public int GetIdPlateHagoWing() => Int("IdPlateHagoWing");
        public int GetIdPlateSpl(int index) => IntAt("IdPlateSpl", index);
        public double GetPosX() => Dbl("PosX");
        public double GetPosY() => Dbl("PosY");
        public double GetPosZ() => Dbl("PosZ");
    }

    public class CCalStbJointBraceKameCLI : CCalStbJointCLI
    {
        internal CCalStbJointBraceKameCLI(XElement element) : base(element) { }

        public double GetBoltOffset() => Dbl("BoltOffset");
        public int GetIdBolt() => Int("IdBolt");
        public int GetIdBoltNum() => Int("IdBoltNum");
        public int GetIdCoord() => Int("IdCoord");
        public int GetIdCoordNum() => Int("IdCoordNum");
        public string GetStrengthPl() => Str("StrengthPl");
        public double GetThick() => Dbl("Thick");
    }

    public class CCalStbJointBracePLTCLI : CCalStbJointCLI
    {
        internal CCalStbJointBracePLTCLI(XElement element) : base(element) { }

        public double GetBoltOffset() => Dbl("BoltOffset");
        public double GetBtCoverA() => Dbl("BtCoverA");
        public double GetBtCoverB() => Dbl("BtCoverB");
        public double GetBtCoverT() => Dbl("BtCoverT");
        public double GetGusClear() => Dbl("GusClear");
        public int GetIdBolt() => Int("IdBolt");
        public int GetIdBoltNum() => Int("IdBoltNum");
        public int GetIdCoord() => Int("IdCoord");
        public int GetIdCoordNum() => Int("IdCoordNum");
        public int GetIdPlate() => Int("IdPlate");
        public int GetIdPlateSpl() => Int("IdPlateSpl");
        public double GetPosX() => Dbl("PosX");
        public double GetPosY() => Dbl("PosY");
        public double GetPosZ() => Dbl("PosZ");
        public string GetStrengthBt() => Str("StrengthBt");
        public string GetStrengthPl() => Str("StrengthPl");
        public double GetThick() => Dbl("Thick");
        public new int GetType() => Int("Type");
    }

    public class CCalStbJointBraceSecSteelCLI : CCalStbJointCLI
    {
        internal CCalStbJointBraceSecSteelCLI(XElement element) : base(element) { }

        public double GetBoltOffset() => Dbl("BoltOffset");
        public double GetCutAngle() => Dbl("CutAngle");
        public double GetCutLength() => Dbl("CutLength");
        public double GetGusClear() => Dbl("GusClear");
        public int GetIdBolt() => Int("IdBolt");
        public int GetIdBoltNum() => Int("IdBoltNum");
        public int GetIdCoord() => Int("IdCoord");
        public int GetIdCoordNum() => Int("IdCoordNum");
        public int GetIdPlateSpl() => Int("IdPlateSpl");
        public double GetSteelAngle() => Dbl("SteelAngle");
        public double GetSteelLength() => Dbl("SteelLength");
        public string GetStrength() => Str("Strength");
        public double GetThick() => Dbl("Thick");
        public double GetWeldAngle() => Dbl("WeldAngle");
        public double GetWeldLength() => Dbl("WeldLength");
        public double GetWeldSteelLength() => Dbl("WeldSteelLength");
    }

    public class CCalStbJointGusset1CLI : CCalStbJointCLI
    {
        internal CCalStbJointGusset1CLI(XElement element) : base(element) { }

        public double GetBoltOffset() => Dbl("BoltOffset");
        public double GetEdgeAngle() => Dbl("EdgeAngle");
        public double GetHeight() => Dbl("Height");
        public int GetIdBolt() => Int("IdBolt");
        public int GetIdBoltNum() => Int("IdBoltNum");
        public int GetIdCoord() => Int("IdCoord");
        public int GetIdCoordNum() => Int("IdCoordNum");
        public double GetJunctioPos() => Dbl("JunctioPos");
        public double GetJunctioPos2() => Dbl("JunctioPos2");
        public double GetJunctionHeight() => Dbl("JunctionHeight");
        public double GetJunctionWidth() => Dbl("JunctionWidth");
        public string GetKatabaType() => Str("KatabaType");
        public double GetSlopeAngle() => Dbl("SlopeAngle");
        public string GetStrengthPl() => Str("StrengthPl");
        public double GetThick() => Dbl("Thick");
        public double GetWidth() => Dbl("Width");
    }

    public class CCalStbJointGusset2CLI : CCalStbJointCLI
    {
        internal CCalStbJointGusset2CLI(XElement element) : base(element) { }

        public double GetHeight() => Dbl("Height");
        public int GetIdBolt() => Int("IdBolt");
        public int GetIdBoltNum() => Int("IdBoltNum");
        public int GetIdCoord() => Int("IdCoord");
        public int GetIdCoordNum() => Int("IdCoordNum");
        public double GetSlopeAngle() => Dbl("SlopeAngle");
        public double GetSplHeight() => Dbl("SplHeight");
        public int GetSplIdCoord() => Int("SplIdCoord");
        public int GetSplIdCoordNum() => Int("SplIdCoordNum");
        public double GetSplPosX() => Dbl("SplPosX");
        public double GetSplPosY() => Dbl("SplPosY");
        public double GetSplThick() => Dbl("SplThick");
        public double GetSplWidth() => Dbl("SplWidth");
        public string GetStrengthPl() => Str("StrengthPl");
        public string GetStrengthSpl() => Str("StrengthSpl");
        public double GetThick() => Dbl("Thick");
        public double GetWidth() => Dbl("Width");
    }

    public class CCalStbJointGussetCTCLI : CCalStbJointCLI
    {
        internal CCalStbJointGussetCTCLI(XElement element) : base(element) { }

        public double GetBoltOffset() => Dbl("BoltOffset");
        public double GetBtCoverA() => Dbl("BtCoverA");
        public double GetBtCoverB() => Dbl("BtCoverB");
        public double GetBtCoverT() => Dbl("BtCoverT");
        public double GetBtEdgeA() => Dbl("BtEdgeA");
        public double GetBtEdgeB() => Dbl("BtEdgeB");
        public double GetBtEdgeT() => Dbl("BtEdgeT");
        public double GetGusClear() => Dbl("GusClear");
        public int GetIdBolt() => Int("IdBolt");
        public int GetIdBoltNum() => Int("IdBoltNum");
        public int GetIdCoord() => Int("IdCoord");
        public int GetIdCoordNum() => Int("IdCoordNum");
        public int GetIdPlateSpl() => Int("IdPlateSpl");
        public double GetPosX() => Dbl("PosX");
        public double GetPosY() => Dbl("PosY");
        public double GetPosZ() => Dbl("PosZ");
        public string GetStrengthBt() => Str("StrengthBt");
        public string GetStrengthPl() => Str("StrengthPl");
        public double GetThick() => Dbl("Thick");
    }

    public class CCalStbJointGussetDoubleCLI : CCalStbJointCLI
    {
        internal CCalStbJointGussetDoubleCLI(XElement element) : base(element) { }

        public double GetBoltOffset() => Dbl("BoltOffset");
        public int GetIdBolt() => Int("IdBolt");
        public int GetIdBoltNum() => Int("IdBoltNum");
        public int GetIdCoord() => Int("IdCoord");
        public int GetIdCoord2() => Int("IdCoord2");
        public int GetIdCoordNum() => Int("IdCoordNum");
        public int GetIdCoordNum2() => Int("IdCoordNum2");
        public double GetPlDist() => Dbl("PlDist");
        public string GetStrengthPl() => Str("StrengthPl");
        public double GetThick() => Dbl("Thick");
    }

    public class CCalStbJointSpliceCLI : CCalStbJointCLI
    {
        internal CCalStbJointSpliceCLI(XElement element) : base(element) { }

        public string GetFlangePlKind() => Str("FlangePlKind");
        public double GetFlangePlL() => Dbl("FlangePlL");
        public double GetFlangePlT1() => Dbl("FlangePlT1");
        public double GetFlangePlT2() => Dbl("FlangePlT2");
        public double GetFlangePlW1() => Dbl("FlangePlW1");
        public double GetFlangePlW2() => Dbl("FlangePlW2");
        public int GetIdBottomFlangeBolt() => Int("IdBottomFlangeBolt");
        public int GetIdBottomFlangeBoltNum() => Int("IdBottomFlangeBoltNum");
        public int GetIdTopFlangeBolt() => Int("IdTopFlangeBolt");
        public int GetIdTopFlangeBoltNum() => Int("IdTopFlangeBoltNum");
        public int GetIdWebBolt() => Int("IdWebBolt");
        public int GetIdWebBoltNum() => Int("IdWebBoltNum");
        public string GetStrengthFlangePl() => Str("StrengthFlangePl");
        public string GetStrengthWebPl() => Str("StrengthWebPl");
        public double GetWebPlL() => Dbl("WebPlL");
        public double GetWebPlT() => Dbl("WebPlT");
        public double GetWebPlW() => Dbl("WebPlW");
    }

    public class CCalStbPlateCLI : StbPart
    {
        internal CCalStbPlateCLI(XElement element) : base(element) { }

        public double GetCutLen() => Dbl("CutLen");
        public int GetCutType() => Int("CutType");
        public double GetHeight() => Dbl("Height");
        public int GetId() => Int("Id");
        public int GetIdCoord() => Int("IdCoord");
        public int GetIdCoordNum() => Int("IdCoordNum");
        public int GetKind() => Int("Kind");
        public string GetStrength() => Str("Strength");
        public double GetTick() => Dbl("Tick");
        public double GetWidth() => Dbl("Width");
    }

    public class CCalStbCoordCLI : StbPart
    {
        internal CCalStbCoordCLI(XElement element) : base(element) { }

        public double GetCutLen() => Dbl("CutLen");
        public int GetCutType() => Int("CutType");
        public double GetPosX() => Dbl("PosX");
        public double GetPosY() => Dbl("PosY");
        public double GetPosZ() => Dbl("PosZ");
    }

    public class CCalStbPanelzCLI : StbPart
    {
        internal CCalStbPanelzCLI(XElement element) : base(element) { }

        public double GetHeight() => Dbl("Height");
        public int GetIdPlatePos() => Int("IdPlatePos");
        public int GetIdPlatePosNum() => Int("IdPlatePosNum");
        public int GetKind() => Int("Kind");
        public double GetLength() => Dbl("Length");
        public double GetR() => Dbl("R");
        public string GetStrength() => Str("Strength");
        public double GetTaperHeight() => Dbl("TaperHeight");
        public int GetTaperKind() => Int("TaperKind");
        public string GetTaperStrength() => Str("TaperStrength");
        public double GetTaperThick() => Dbl("TaperThick");
        public double GetTaperThickFln() => Dbl("TaperThickFln");
        public double GetTaperWidth() => Dbl("TaperWidth");
        public double GetThick() => Dbl("Thick");
        public double GetThickFln() => Dbl("ThickFln");
        public double GetWidth() => Dbl("Width");
    }

    public class CCalStbPlatePosCLI : StbPart
    {
        internal CCalStbPlatePosCLI(XElement element) : base(element) { }

        public int GetIdPl() => Int("IdPl");
        public int GetKind() => Int("Kind");
        public double GetPosX() => Dbl("PosX");
        public double GetPosY() => Dbl("PosY");
        public double GetPosZ() => Dbl("PosZ");
        public double GetPostAngle() => Dbl("PostAngle");
        public double GetSwingAngle() => Dbl("SwingAngle");
        public double GetVecX() => Dbl("VecX");
        public double GetVecY() => Dbl("VecY");
        public double GetVecZ() => Dbl("VecZ");
        public double GetYVecX() => Dbl("YVecX");
        public double GetYVecY() => Dbl("YVecY");
        public double GetYVecZ() => Dbl("YVecZ");
    }

    /// <summary>A base plate of the detailing program's own (the callers take it as a parameter only).</summary>
    public class CCalStbBaseCLI : StbPart
    {
        internal CCalStbBaseCLI(XElement element) : base(element) { }

        public double GetCornerX(int index) => DblAt("CornerX", index);
        public double GetCornerY(int index) => DblAt("CornerY", index);
        public double GetHenshinX() => Dbl("HenshinX");
        public double GetHenshinY() => Dbl("HenshinY");
        public int GetIdBolt() => Int("IdBolt");
        public int GetIdBoltNum() => Int("IdBoltNum");
        public double GetLengthX() => Dbl("LengthX");
        public double GetLengthY() => Dbl("LengthY");
        public string GetStrength() => Str("Strength");
        public int GetTemp() => Int("Temp");
        public double GetThick() => Dbl("Thick");
    }
}
