// Stand-in for the maker's CalStbCLI library, written from its callers: StbSections, read from
// ST-Bridge's own elements: StbSecColumn_S / StbSecBeam_S / StbSecBrace_S with their steel
// figures by position, StbSecColumn_RC with its figure, and the steel shapes of StbSecSteel.
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace CalStbCLI
{
    public class CCalStbSectionsCLI : StbModelObject
    {
        internal CCalStbSectionsCLI(XElement element, CCalStbModelCLI model) : base(element, model) { }

        private XElement Find(string name, int id)
        {
            string sId = Text(id);
            return Children(Element, name).FirstOrDefault(e => (string)e.Attribute("id") == sId);
        }

        /// <summary>All steel column sections.</summary>
        public IList<CCalStbSecColumnSCLI> GetSecColumnS() =>
            Children(Element, "StbSecColumn_S").Select(e => new CCalStbSecColumnSCLI(e, Model)).ToList();

        /// <summary>The steel column section with that id, or null.</summary>
        public CCalStbSecColumnSCLI GetSecColumnS(int id)
        {
            XElement e = Find("StbSecColumn_S", id);
            return e == null ? null : new CCalStbSecColumnSCLI(e, Model);
        }

        public CCalStbSecBeamSCLI GetSecBeamS(int id)
        {
            XElement e = Find("StbSecBeam_S", id);
            return e == null ? null : new CCalStbSecBeamSCLI(e, Model);
        }

        /// <summary>All steel brace sections.</summary>
        public IList<CCalStbSecBraceSCLI> GetSecBraceS() =>
            Children(Element, "StbSecBrace_S").Select(e => new CCalStbSecBraceSCLI(e, Model)).ToList();

        public CCalStbSecBraceSCLI GetSecBraceS(int id)
        {
            XElement e = Find("StbSecBrace_S", id);
            return e == null ? null : new CCalStbSecBraceSCLI(e, Model);
        }

        public CCalStbSecColumnRCCLI GetSecColumnRC(int id)
        {
            XElement e = Find("StbSecColumn_RC", id);
            return e == null ? null : new CCalStbSecColumnRCCLI(e, Model);
        }

        /// <summary>The table of steel shapes (StbSecSteel).</summary>
        public CCalStbSecSteelCLI GetSecSteel() => new CCalStbSecSteelCLI(Ensure(Element, "StbSecSteel"));

        /// <summary>The tables of steel shapes, as a list (a file has one).</summary>
        public IList<CCalStbSecSteelCLI> GetSecSteels() =>
            Children(Element, "StbSecSteel").Select(e => new CCalStbSecSteelCLI(e)).ToList();
    }

    /// <summary>
    /// A steel member section: a figure element holding one steel part per position (ALL for
    /// the _Same/_Straight form, otherwise the part's pos attribute).
    /// </summary>
    public abstract class StbSecSteelMember : CCalStbElementCLI
    {
        private readonly string m_figure, m_part;

        internal StbSecSteelMember(XElement element, CCalStbModelCLI model, string figure, string part)
            : base(element, model) { m_figure = figure; m_part = part; }

        public string GetFloor() => Str("floor");

        /// <summary>
        /// The conventional base (StbSecBaseConventional_S) at the column's foot, or with
        /// <paramref name="top"/> the one at its head (pos="TOP"); null when there is none.
        /// </summary>
        public CCalStbSecBaseConventional_SCLI GetSecBaseConventional(bool top = false)
        {
            XElement e = Children(Element, "StbSecBaseConventional_S")
                .FirstOrDefault(b => ((string)b.Attribute("pos") == CCalStbConstCLI.STB_POS_TOP_CLI) == top);
            return e == null ? null : new CCalStbSecBaseConventional_SCLI(e);
        }

        /// <summary>The ready-made base (StbSecBaseProduct_S), or null.</summary>
        public CCalStbSecBaseProductCLI GetSecBaseProduct()
        {
            XElement e = Child(Element, "StbSecBaseProduct_S");
            return e == null ? null : new CCalStbSecBaseProductCLI(e);
        }

        /// <summary>The steel part at that position (CCalStbConstCLI.STB_POS_*), or null.</summary>
        internal XElement FindPart(string pos)
        {
            foreach (XElement part in Children(Child(Element, m_figure), null).Where(e => e.Name.LocalName.StartsWith(m_part)))
            {
                string partPos = (string)part.Attribute("pos") ?? CCalStbConstCLI.STB_POS_ALL_CLI;
                if (partPos == pos) return part;
            }
            return null;
        }
    }

    /// <summary>StbSecColumn_S: StbSecSteelFigureColumn_S / StbSecSteelColumn_S_Same or _NotSame (BOTTOM, TOP).</summary>
    public class CCalStbSecColumnSCLI : StbSecSteelMember
    {
        internal CCalStbSecColumnSCLI(XElement element, CCalStbModelCLI model)
            : base(element, model, "StbSecSteelFigureColumn_S", "StbSecSteelColumn_S_") { }

        public CCalStbSecSteelColumnCLI FindSecSteelColumn(string pos)
        {
            XElement e = FindPart(pos);
            return e == null ? null : new CCalStbSecSteelColumnCLI(e);
        }
    }

    /// <summary>StbSecBeam_S: StbSecSteelFigureBeam_S / StbSecSteelBeam_S_Straight, _Taper or _Haunch (START, CENTER, END).</summary>
    public class CCalStbSecBeamSCLI : StbSecSteelMember
    {
        internal CCalStbSecBeamSCLI(XElement element, CCalStbModelCLI model)
            : base(element, model, "StbSecSteelFigureBeam_S", "StbSecSteelBeam_S_") { }

        public CCalStbSecSteelBeamCLI FindSecSteelBeam(string pos)
        {
            XElement e = FindPart(pos);
            return e == null ? null : new CCalStbSecSteelBeamCLI(e);
        }
    }

    /// <summary>StbSecBrace_S: StbSecSteelFigureBrace_S / StbSecSteelBrace_S_Same, _NotSame or _ThreeTypes (BOTTOM, CENTER, TOP).</summary>
    public class CCalStbSecBraceSCLI : StbSecSteelMember
    {
        internal CCalStbSecBraceSCLI(XElement element, CCalStbModelCLI model)
            : base(element, model, "StbSecSteelFigureBrace_S", "StbSecSteelBrace_S_") { }

        public CCalStbSecSteelBraceCLI FindSecSteelBrace(string pos)
        {
            XElement e = FindPart(pos);
            return e == null ? null : new CCalStbSecSteelBraceCLI(e);
        }
    }

    /// <summary>The steel part of a member section at one position: a shape name and grades.</summary>
    public abstract class StbSecSteelPart : StbObject
    {
        internal StbSecSteelPart(XElement element) : base(element) { }

        /// <summary>The shape's name in StbSecSteel.</summary>
        public string GetShape() => Str("shape");
        public string GetStrengthMain() => Str("strength_main");
    }

    public class CCalStbSecSteelColumnCLI : StbSecSteelPart
    {
        internal CCalStbSecSteelColumnCLI(XElement element) : base(element) { }
    }

    public class CCalStbSecSteelBeamCLI : StbSecSteelPart
    {
        internal CCalStbSecSteelBeamCLI(XElement element) : base(element) { }
    }

    public class CCalStbSecSteelBraceCLI : StbSecSteelPart
    {
        internal CCalStbSecSteelBraceCLI(XElement element) : base(element) { }
    }

    /// <summary>StbSecColumn_RC: StbSecFigureColumn_RC / StbSecColumn_RC_Rect or StbSecColumn_RC_Circle.</summary>
    public class CCalStbSecColumnRCCLI : CCalStbElementCLI
    {
        internal CCalStbSecColumnRCCLI(XElement element, CCalStbModelCLI model) : base(element, model) { }

        public CCalStbSecFigureRCCLI GetSecFigure() =>
            new CCalStbSecFigureRCCLI(Children(Child(Element, "StbSecFigureColumn_RC"), null).FirstOrDefault()
                                      ?? new XElement("StbSecFigureColumn_RC"));
    }

    /// <summary>The figure of an RC section: a rectangle (width_X, width_Y) or a circle (D).</summary>
    public class CCalStbSecFigureRCCLI : StbObject
    {
        internal CCalStbSecFigureRCCLI(XElement element) : base(element) { }

        /// <summary>"Rect", "Circle", or "" when the section has no figure.</summary>
        public string GetKind()
        {
            string name = Element.Name.LocalName;
            int i = name.LastIndexOf('_');
            return name.StartsWith("StbSecColumn_RC_") ? name.Substring(i + 1) : string.Empty;
        }

        /// <summary>Gives the figure's sizes in order and returns how many it has (rectangle 2, circle 1).</summary>
        public int GetSize(ref double size1, ref double size2, ref double size3, ref double size4)
        {
            switch (GetKind())
            {
                case "Rect": size1 = Dbl("width_X"); size2 = Dbl("width_Y"); return 2;
                case "Circle": size1 = Dbl("D"); return 1;
                default: return 0;
            }
        }
    }

    /// <summary>StbSecSteel: the steel shapes by name.</summary>
    public class CCalStbSecSteelCLI : StbObject
    {
        internal CCalStbSecSteelCLI(XElement element) : base(element) { }

        /// <summary>The shape with that name, or null.</summary>
        public CCalStbSecAbstractCLI FindSecSteel(string name)
        {
            XElement e = Element.Elements().FirstOrDefault(x => (string)x.Attribute("name") == name
                                                              && CCalStbSecAbstractCLI.Shapes.ContainsKey(x.Name.LocalName));
            return e == null ? null : new CCalStbSecAbstractCLI(e);
        }

        public IList<CCalStbSecRollHCLI> GetSecRollH() =>
            Children(Element, "StbSecRoll-H").Select(e => new CCalStbSecRollHCLI(e)).ToList();
    }

    /// <summary>StbSecRoll-H: a rolled H shape.</summary>
    public class CCalStbSecRollHCLI : CCalStbSecAbstractCLI
    {
        internal CCalStbSecRollHCLI(XElement element) : base(element) { }
    }

    /// <summary>StbSecBaseConventional_S: a column base made of a base plate and anchor bolts.</summary>
    public class CCalStbSecBaseConventional_SCLI : StbObject
    {
        internal CCalStbSecBaseConventional_SCLI(XElement element) : base(element) { }

        /// <summary>The base plate (StbSecBaseConventional_S_Plate), or null.</summary>
        public CCalStbSecBaseConventional_S_PlateCLI GetSecBasePlate()
        {
            XElement e = Child(Element, "StbSecBaseConventional_S_Plate");
            return e == null ? null : new CCalStbSecBaseConventional_S_PlateCLI(e);
        }
    }

    /// <summary>
    /// StbSecBaseConventional_S_Plate: B_X x B_Y x t, its offset (offset_X, offset_Y) from the
    /// column's centre and the cut sizes of its four corners (corner_X, corner_Y: four numbers each).
    /// </summary>
    public class CCalStbSecBaseConventional_S_PlateCLI : StbPart
    {
        internal CCalStbSecBaseConventional_S_PlateCLI(XElement element) : base(element) { }

        public double GetLengthX() => Dbl("B_X");
        public double GetLengthY() => Dbl("B_Y");
        public double GetThick() => Dbl("t");
        public string GetStrength() => Str("strength");
        public double GetHenshinX() => Dbl("offset_X");
        public double GetHenshinY() => Dbl("offset_Y");
        public double GetCornerX(int index) => DblAt("corner_X", index);
        public double GetCornerY(int index) => DblAt("corner_Y", index);
    }

    /// <summary>StbSecBaseProduct_S: a ready-made base, by maker and product code.</summary>
    public class CCalStbSecBaseProductCLI : StbObject
    {
        internal CCalStbSecBaseProductCLI(XElement element) : base(element) { }

        public string GetProductCompany() => Str("product_company");
        public string GetProductCode() => Str("product_code");
    }

    /// <summary>A steel shape of StbSecSteel (StbSecRoll-H, StbSecBuild-BOX, StbSecPipe ...).</summary>
    public class CCalStbSecAbstractCLI : StbObject
    {
        /// <summary>Element name: the shape's kind and its sizes in the order Get gives them.</summary>
        internal static readonly Dictionary<string, (SEC_STEEL_ENUM_CLI kind, string[] sizes)> Shapes = new()
        {
            ["StbSecRoll-H"] = (SEC_STEEL_ENUM_CLI.SEC_STEEL_H, new[] { "A", "B", "t1", "t2", "r" }),
            ["StbSecBuild-H"] = (SEC_STEEL_ENUM_CLI.SEC_STEEL_H, new[] { "A", "B", "t1", "t2" }),
            ["StbSecRoll-BOX"] = (SEC_STEEL_ENUM_CLI.SEC_STEEL_BOX, new[] { "A", "B", "t", "r" }),
            ["StbSecBuild-BOX"] = (SEC_STEEL_ENUM_CLI.SEC_STEEL_BOX, new[] { "A", "B", "t1", "t2" }),
            ["StbSecPipe"] = (SEC_STEEL_ENUM_CLI.SEC_STEEL_PIPE, new[] { "D", "t" }),
            ["StbSecRoll-L"] = (SEC_STEEL_ENUM_CLI.SEC_STEEL_L, new[] { "A", "B", "t1", "t2", "r1", "r2" }),
            ["StbSecRoll-C"] = (SEC_STEEL_ENUM_CLI.SEC_STEEL_C, new[] { "A", "B", "t1", "t2", "r1", "r2" }),
            ["StbSecRoll-T"] = (SEC_STEEL_ENUM_CLI.SEC_STEEL_T, new[] { "A", "B", "t1", "t2", "r" }),
            ["StbSecRoll-LipC"] = (SEC_STEEL_ENUM_CLI.SEC_STEEL_LIPC, new[] { "H", "A", "C", "t" }),
            ["StbSecFlatBar"] = (SEC_STEEL_ENUM_CLI.SEC_STEEL_FB, new[] { "B", "t" }),
            ["StbSecRoundBar"] = (SEC_STEEL_ENUM_CLI.SEC_STEEL_RB, new[] { "R" }),
        };

        internal CCalStbSecAbstractCLI(XElement element) : base(element) { }

        public SEC_STEEL_ENUM_CLI GetKind() => Shapes[Element.Name.LocalName].kind;

        /// <summary>
        /// Fills <paramref name="sizes"/> with the shape's sizes (as many as fit), gives their
        /// count in <paramref name="count"/> and returns the shape's name. <paramref name="memo"/>
        /// is the caller's note and is not read.
        /// </summary>
        public string Get(string memo, double[] sizes, out int count)
        {
            string[] names = Shapes[Element.Name.LocalName].sizes;
            count = System.Math.Min(names.Length, sizes?.Length ?? 0);
            for (int i = 0; i < count; i++) sizes[i] = Dbl(names[i]);
            return Str("name");
        }
    }
}
