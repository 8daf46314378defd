// Stand-in for the maker's CalStbCLI library, written from its callers: the bolts of the detailing
// program's own parts (the groups a joint or column base names by IdBolt and IdBoltNum), kept like
// the other parts as a list under StbMembers, one element a bolt, each attribute named after the
// getter that reads it:
//   <CCalStbBoltsCLI> <CCalStbBoltCLI Id="1" Kind="2" Type="1" Kei="24" Length="600" Strength="ABR490"
//                                     Weight="2.1" PosX="-150" PosY="-150"/> ...
// The bolts of one group have consecutive ids, so a group is found by (id, count).
using System.Collections.Generic;
using System.Xml.Linq;

namespace CalStbCLI
{
    public partial class CCalStbMembersCLI
    {
        public CCalStbBoltsCLI GetBolts() => new CCalStbBoltsCLI(Ensure(Element, nameof(CCalStbBoltsCLI)));
    }

    public class CCalStbBoltsCLI : StbObject
    {
        internal CCalStbBoltsCLI(XElement element) : base(element) { }
        public IList<CCalStbBoltCLI> FindBolts(int id, int count) => StbPart.Range(Element, id, count, e => new CCalStbBoltCLI(e));
    }

    /// <summary>One bolt: its kind, anchor type, diameter and length (mm), strength, weight and position (mm) in its plate.</summary>
    public class CCalStbBoltCLI : StbPart
    {
        internal CCalStbBoltCLI(XElement element) : base(element) { }

        public int GetKind() => Int("Kind");
        public new int GetType() => Int("Type");
        public int GetKei() => Int("Kei");
        public double GetLength() => Dbl("Length");
        public string GetStrength() => Str("Strength");
        public double GetWeight() => Dbl("Weight");
        public double GetPosX() => Dbl("PosX");
        public double GetPosY() => Dbl("PosY");
    }
}
