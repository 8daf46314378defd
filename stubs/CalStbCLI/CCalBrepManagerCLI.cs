// Stand-in for the maker's CalStbCLI library, written from its callers: the CBR file of the
// detailing program's part solids, as plain XML named after the classes:
//   <CCalBrepManagerCLI Version="101" TouriMin="x y" TouriMax="x y">
//     <CCalBrepKeyPlanCLI Name="X1" Type="1"> <CCalBrepVertexCLI X="" Y="" Z=""/> ... </CCalBrepKeyPlanCLI>
//     <CCalBrepSolidCLI Id="" Buino="" Buhinno="" SpCode="" Mark="" ... Origin="x y z" Buzaiz="9 numbers">
//       <CCalBrepShellCLI> <CCalBrepFaceCLI> <CCalBrepLoopCLI Inner="false"> <CCalBrepVertexCLI .../> ...
// Attributes are named after the getters that read them; lengths are in millimetres.
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace CalStbCLI
{
    public class CCalBrepManagerCLI : StbObject
    {
        private XElement[] m_solids = new XElement[0];
        private XElement[] m_keyPlans = new XElement[0];

        public CCalBrepManagerCLI() : base(new XElement(nameof(CCalBrepManagerCLI))) { }

        /// <summary>Reads a CBR file. False when it is missing or is not a CBR file.</summary>
        public bool Load(string path)
        {
            try
            {
                XElement root = XDocument.Load(path).Root;
                if (root == null || root.Name.LocalName != nameof(CCalBrepManagerCLI)) return false;
                Element.ReplaceAll(root.Attributes(), root.Elements());
                m_solids = Children(Element, nameof(CCalBrepSolidCLI)).ToArray();
                m_keyPlans = Children(Element, nameof(CCalBrepKeyPlanCLI)).ToArray();
                return true;
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is System.Xml.XmlException)
            {
                return false;
            }
        }

        /// <summary>The file's version number (101 and later carry the shape-clone codes).</summary>
        public uint GetVersion() => (uint)Math.Max(0, Int("Version"));

        public int GetSolidCount() => m_solids.Length;

        /// <summary>The solid at that index, or null.</summary>
        public CCalBrepSolidCLI GetSolid(int index) =>
            index >= 0 && index < m_solids.Length ? new CCalBrepSolidCLI(m_solids[index]) : null;

        public int GetKeyPlanCount() => m_keyPlans.Length;

        /// <summary>The key plan (axis or level) at that index, or null.</summary>
        public CCalBrepKeyPlanCLI GetKeyPlan(int index) =>
            index >= 0 && index < m_keyPlans.Length ? new CCalBrepKeyPlanCLI(m_keyPlans[index]) : null;

        /// <summary>The plan extent of the axes; the values stay as they are when the file gives none.</summary>
        public void GetTouriMinMax(ref double minX, ref double minY, ref double maxX, ref double maxY)
        {
            double[] min = Numbers("TouriMin"), max = Numbers("TouriMax");
            if (min.Length >= 2) { minX = min[0]; minY = min[1]; }
            if (max.Length >= 2) { maxX = max[0]; maxY = max[1]; }
        }

        internal double[] Numbers(string name) =>
            Str(name).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(ParseDouble).ToArray();
    }

    /// <summary>A key plan: a named axis (Type 1 or 2) or level (Type 0) given by its vertices.</summary>
    public class CCalBrepKeyPlanCLI : StbObject
    {
        internal CCalBrepKeyPlanCLI(XElement element) : base(element) { }

        public string GetName() => Str("Name");

        /// <summary>0: level (height), 1 and 2: plan axes.</summary>
        public new int GetType() => Int("Type");

        public int GetVertexCount() => Children(Element, nameof(CCalBrepVertexCLI)).Count();

        public CCalBrepVertexCLI GetVetex(int index) => CCalBrepVertexCLI.At(Element, index);
    }

    /// <summary>One part solid and its list attributes.</summary>
    public class CCalBrepSolidCLI : StbObject
    {
        internal CCalBrepSolidCLI(XElement element) : base(element) { }

        public int GetId() => Int("Id");
        public int GetBuino() => Int("Buino");
        public int GetBuhinno() => Int("Buhinno");
        public int GetSpCode() => Int("SpCode");
        public string GetMark() => Str("Mark");
        public string GetKikaku() => Str("Kikaku");
        public string GetListName() => Str("ListName");
        public string GetSizeStr() => Str("SizeStr");
        public string GetAiban() => Str("Aiban");
        public string GetKoku() => Str("Koku");
        public string GetSeihin() => Str("Seihin");
        public double GetWeight() => Dbl("Weight");
        public int GetKaiNo() => Int("KaiNo");
        public int GetSeihinGrp() => Int("SeihinGrp");
        public string GetSeihinGrpStr() => Str("SeihinGrpStr");

        /// <summary>The part's placement point.</summary>
        public void GetOrigin(ref double x, ref double y, ref double z)
        {
            double[] v = Numbers("Origin", 3);
            x = v[0]; y = v[1]; z = v[2];
        }

        /// <summary>The part's three axis vectors (X, then Y, then Z), three numbers each.</summary>
        public void GetBuzaiz(ref double xx, ref double xy, ref double xz,
                              ref double yx, ref double yy, ref double yz,
                              ref double zx, ref double zy, ref double zz)
        {
            double[] v = Numbers("Buzaiz", 9);
            xx = v[0]; xy = v[1]; xz = v[2];
            yx = v[3]; yy = v[4]; yz = v[5];
            zx = v[6]; zy = v[7]; zz = v[8];
        }

        /// <summary>The outer shell of the solid (empty when the file gives none).</summary>
        public CCalBrepShellCLI GetOuter() =>
            new CCalBrepShellCLI(Child(Element, nameof(CCalBrepShellCLI)) ?? new XElement(nameof(CCalBrepShellCLI)));

        private double[] Numbers(string name, int count)
        {
            double[] v = new double[count];
            string[] parts = Str(name).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < Math.Min(count, parts.Length); i++) v[i] = ParseDouble(parts[i]);
            return v;
        }
    }

    public class CCalBrepShellCLI : StbObject
    {
        internal CCalBrepShellCLI(XElement element) : base(element) { }

        public int GetFaceCount() => Children(Element, nameof(CCalBrepFaceCLI)).Count();

        public CCalBrepFaceCLI GetFace(int index) =>
            new CCalBrepFaceCLI(Children(Element, nameof(CCalBrepFaceCLI)).ElementAt(index));
    }

    /// <summary>A planar face bounded by its loops (the outer one and any holes).</summary>
    public class CCalBrepFaceCLI : StbObject
    {
        internal CCalBrepFaceCLI(XElement element) : base(element) { }

        public int GetLoopCount() => Children(Element, nameof(CCalBrepLoopCLI)).Count();

        public CCalBrepLoopCLI GetLoop(int index) =>
            new CCalBrepLoopCLI(Children(Element, nameof(CCalBrepLoopCLI)).ElementAt(index));
    }

    public class CCalBrepLoopCLI : StbObject
    {
        internal CCalBrepLoopCLI(XElement element) : base(element) { }

        /// <summary>True for a hole's loop.</summary>
        public bool GetInner() => string.Equals(Str("Inner"), "true", StringComparison.OrdinalIgnoreCase) || Str("Inner") == "1";

        public int GetVertexCount() => Children(Element, nameof(CCalBrepVertexCLI)).Count();

        public CCalBrepVertexCLI GetVertex(int index) => CCalBrepVertexCLI.At(Element, index);
    }

    public class CCalBrepVertexCLI : StbObject
    {
        internal CCalBrepVertexCLI(XElement element) : base(element) { }

        internal static CCalBrepVertexCLI At(XElement parent, int index) =>
            new CCalBrepVertexCLI(Children(parent, nameof(CCalBrepVertexCLI)).ElementAt(index));

        public void GetPoint(ref double x, ref double y, ref double z)
        {
            x = Dbl("X"); y = Dbl("Y"); z = Dbl("Z");
        }
    }
}
