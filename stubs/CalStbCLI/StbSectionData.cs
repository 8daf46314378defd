// Stand-in for the maker's CalStbCLI library, written from its callers: the plain records the
// export fills to describe sections (a steel part per position, a ready-made base, a conventional
// base with its bolts and ribs). Their fields carry ST-Bridge's attribute names.
namespace CalStbCLI
{
    /// <summary>The steel part of a column section at one position.</summary>
    public class stStbSecSteelColumnCLI
    {
        public string pos;
        public string shape;
        public string strength_main;
        public string strength_web;
    }

    /// <summary>The steel part of a beam section at one position.</summary>
    public class stStbSecSteelBeamCLI
    {
        public string pos;
        public string shape;
        public string strength_main;
        public string strength_web;
    }

    /// <summary>A ready-made column base, by maker and product code.</summary>
    public class stStbSecBaseProductCLI
    {
        public string product_company;
        public string product_code;
    }

    /// <summary>A conventional column base: plate, anchor bolts, washers and ribs.</summary>
    public class stStbSecBaseConventionalListCLI
    {
        /// <summary>A group of ribs: count, height, thickness, grade, chamfer and offset.</summary>
        public class stRib
        {
            public int nNum;
            public int nH;
            public double dT;
            public string sStrength;
            public double dHasi;
            public double dOffset;
        }

        public int nTeiType;
        public double dTeiT;
        public double dTeiGai;
        public double dTeiNai;
        public int nBoltType;
        public int nBoltNum;
        public int nBoltLen;
        public int nBoltPos;
        public int nBoltPosSp;
        public string sBoltStrength;
        public double dBoltPX;
        public double dBoltPY;
        public double dBoltEX;
        public double dBoltEY;
        public int nWasherType;
        public double dWasherT;
        public double dWasherGai;
        public double dWasherNai;
        public double dRibAngle;
        /// <summary>The ribs on the flange side (null: none).</summary>
        public stRib FlnRib;
        /// <summary>The ribs on the web side (null: none).</summary>
        public stRib WebRib;
    }
}
