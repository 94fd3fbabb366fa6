// Stand-in for the host application's tools (simplification, interpolation, delineation, geocoding
// and catchment processing), each a whole engine that is not rebuilt here. Each engine and service
// call writes one line to standard output naming the call and the values it received, and does
// nothing else. ParameterUtil.loadUserConfig really loads a settings file: the XmlSerializer form of
// the parameter class.
namespace LANNOLOR.Amelia.Tools.ToolCommon
{
    using System.IO;
    using System.Xml.Serialization;

    public static class ParameterUtil
    {
        /// <summary>
        /// Reads the settings file at path into a new object of the type of parameters.
        /// </summary>
        public static object loadUserConfig(object parameters, string path)
        {
            using (var reader = new StreamReader(path))
            {
                return new XmlSerializer(parameters.GetType()).Deserialize(reader);
            }
        }
    }
}

namespace LANNOLOR.Amelia.Tools.SimplificationEngine
{
    using System;
    using Microsoft.Practices.CompositeUI;

    public class SimplificationParameters
    {
        /// <summary>
        /// The area to simplify; null when the settings file names none.
        /// </summary>
        public SimplificationParameter Area;
    }

    public class SimplificationParameter
    {
        public string SelectionID;
        public int areatype;
    }

    public class SimplificationEngine
    {
        public SimplificationEngine(WorkItem workItem, SimplificationParameters parameters, bool interactive)
        {
            string area = parameters.Area == null ? "none" : parameters.Area.areatype + " " + parameters.Area.SelectionID;
            Console.WriteLine("SimplificationEngine(area: {0}, {1})", area, interactive);
        }
    }
}

namespace LANNOLOR.Amelia.Tools.InterpolationEngine
{
    using System;
    using Microsoft.Practices.CompositeUI;

    public class InterpolationToolParameters
    {
    }

    public class InterpolationEngine
    {
        public InterpolationEngine(WorkItem workItem, InterpolationToolParameters parameters, bool interactive)
        {
            Console.WriteLine("InterpolationEngine({0}, {1})", parameters.GetType().Name, interactive);
        }
    }
}

namespace LANNOLOR.Amelia.Tools.DelineationEngine
{
    using System;
    using Microsoft.Practices.CompositeUI;

    public class DelineationParameters
    {
    }

    public class DelineationEngine
    {
        public DelineationEngine(WorkItem workItem, DelineationParameters parameters, bool interactive)
        {
            Console.WriteLine("DelineationEngine({0}, {1})", parameters.GetType().Name, interactive);
        }
    }
}

namespace LANNOLOR.Amelia.Tools.CatchmentUI
{
    using System.Collections.Generic;
    using System.Data;

    public class ConnectionParameters
    {
        public int netWorkType;
        public double maxDistance;
        public int ConnectionType;
        public double maxDiameter;
        public string itemString;
    }

    public class ProcessingParameters
    {
        public bool indcludeHydro;
        public int modelType;
        public double meanVelocity;
        public double iniLoss;
        public double reducFactor;
        public bool fixedCurve;
        public string timeCurve;
        public bool includeImpervious;
        public bool fixedImpervious;
        public double FixedValue;
        public List<string> selectedLayers = new List<string>();
        public List<string> selectedComponents = new List<string>();
        public DataTable layerValues;
        public DataTable ADValues;
    }
}

namespace LANNOLOR.Amelia.Tools.Interface.Services
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Microsoft.Practices.CompositeUI;

    public interface IGeocoding
    {
        void geocode(WorkItem workItem, int netWorkType, double maxDistance, int connectionType, double maxDiameter, string itemString);
    }

    public interface ICatchmentProcessing
    {
        void CalculateMOUSEHydrology(WorkItem workItem, double meanVelocity, double iniLoss, double reducFactor, bool fixedCurve, string timeCurve);

        void UpdateImpTable(WorkItem workItem, double value, int option);

        void Imperviousnes(WorkItem workItem, Dictionary<string, double> zones, Dictionary<string, List<double>> components);
    }

    public class GeocodingStandIn : IGeocoding
    {
        public void geocode(WorkItem workItem, int netWorkType, double maxDistance, int connectionType, double maxDiameter, string itemString)
        {
            Console.WriteLine(FormattableString.Invariant($"geocode({netWorkType}, {maxDistance}, {connectionType}, {maxDiameter}, {itemString})"));
        }
    }

    public class CatchmentProcessingStandIn : ICatchmentProcessing
    {
        public void CalculateMOUSEHydrology(WorkItem workItem, double meanVelocity, double iniLoss, double reducFactor, bool fixedCurve, string timeCurve)
        {
            Console.WriteLine(FormattableString.Invariant($"CalculateMOUSEHydrology({meanVelocity}, {iniLoss}, {reducFactor}, {fixedCurve}, {timeCurve})"));
        }

        public void UpdateImpTable(WorkItem workItem, double value, int option)
        {
            Console.WriteLine(FormattableString.Invariant($"UpdateImpTable({value}, {option})"));
        }

        /// <summary>
        /// Writes e.g. "Imperviousnes(zones: a=0.5 b=0.7; components: roof=[1 2])".
        /// </summary>
        public void Imperviousnes(WorkItem workItem, Dictionary<string, double> zones, Dictionary<string, List<double>> components)
        {
            string zoneText = string.Join(" ", zones.Select(z => FormattableString.Invariant($"{z.Key}={z.Value}")));
            string componentText = components == null
                                       ? "none"
                                       : string.Join(" ", components.Select(c => c.Key + "=[" + string.Join(" ", c.Value.Select(v => v.ToString(System.Globalization.CultureInfo.InvariantCulture))) + "]"));
            Console.WriteLine("Imperviousnes(zones: {0}; components: {1})", zoneText, componentText);
        }
    }
}
