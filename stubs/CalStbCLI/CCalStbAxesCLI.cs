// Stand-in for the maker's CalStbCLI library, written from its callers: the stories and grid axes
// of StbModel, read from ST-Bridge's StbStories/StbStory and StbAxes/StbX_Axis, StbY_Axis (each with
// its StbNodeid_List); the detailing program's drawing axes are CCalStbDrawingAxisCLI elements
// under StbAxes.
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace CalStbCLI
{
    public partial class CCalStbModelCLI
    {
        public CCalStbStoriesCLI GetStories() => new CCalStbStoriesCLI(Ensure(Element, "StbStories"), this);

        public CCalStbAxesCLI GetAxes() => new CCalStbAxesCLI(Ensure(Element, "StbAxes"), this);
    }

    public class CCalStbStoriesCLI : StbModelObject
    {
        internal CCalStbStoriesCLI(XElement element, CCalStbModelCLI model) : base(element, model) { }
        public List<CCalStbStoryCLI> GetStories() => Model.ListOf(Element, "StbStory", e => new CCalStbStoryCLI(e, Model));
    }

    /// <summary>StbStory: a named floor height and the nodes on it.</summary>
    public class CCalStbStoryCLI : StbIdObject
    {
        internal CCalStbStoryCLI(XElement element, CCalStbModelCLI model) : base(element, model) { }

        public double GetHeight() => Dbl("height");

        public CCalStbNodeidListCLI GetNodeidList() => new CCalStbNodeidListCLI(Ensure(Element, "StbNodeid_List"));
    }

    /// <summary>StbNodeid_List: the ids of the nodes on a story or axis.</summary>
    public class CCalStbNodeidListCLI : StbObject
    {
        internal CCalStbNodeidListCLI(XElement element) : base(element) { }

        public List<CCalStbNodeidCLI> GetNodeids() => Children(Element, "StbNodeid").Select(e => new CCalStbNodeidCLI(e)).ToList();
    }

    public class CCalStbNodeidCLI : StbObject
    {
        internal CCalStbNodeidCLI(XElement element) : base(element) { }

        public int GetId() => Int("id");
    }

    public class CCalStbAxesCLI : StbModelObject
    {
        internal CCalStbAxesCLI(XElement element, CCalStbModelCLI model) : base(element, model) { }

        public List<CCalStbXAxisCLI> GetXAxes() => Model.ListOf(Element, "StbX_Axis", e => new CCalStbXAxisCLI(e, Model));

        public List<CCalStbYAxisCLI> GetYAxes() => Model.ListOf(Element, "StbY_Axis", e => new CCalStbYAxisCLI(e, Model));

        public List<CCalStbDrawingAxisCLI> GetDrawingAxis() =>
            Children(Element, nameof(CCalStbDrawingAxisCLI)).Select(e => new CCalStbDrawingAxisCLI(e)).ToList();
    }

    /// <summary>StbX_Axis: a grid line at a distance along X.</summary>
    public class CCalStbXAxisCLI : StbIdObject
    {
        internal CCalStbXAxisCLI(XElement element, CCalStbModelCLI model) : base(element, model) { }

        public double GetDistance() => Dbl("distance");
    }

    /// <summary>StbY_Axis: a grid line at a distance along Y.</summary>
    public class CCalStbYAxisCLI : StbIdObject
    {
        internal CCalStbYAxisCLI(XElement element, CCalStbModelCLI model) : base(element, model) { }

        public double GetDistance() => Dbl("distance");
    }

    /// <summary>A drawing axis: a named line in plan from its start to its end point.</summary>
    public class CCalStbDrawingAxisCLI : StbObject
    {
        internal CCalStbDrawingAxisCLI(XElement element) : base(element) { }

        public string GetName() => Str("name");
        public double GetStartX() => Dbl("start_X");
        public double GetStartY() => Dbl("start_Y");
        public double GetEndX() => Dbl("end_X");
        public double GetEndY() => Dbl("end_Y");
    }
}
