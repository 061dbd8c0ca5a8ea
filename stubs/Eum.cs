// Stand-in for DHI's MIKE Zero library (DHI.Generic.MikeZero, EUM units and items): not DHI's code.
// Only the units and items that this project's EUM.xml names; their numbers are this stand-in's own.
using System.Collections.Generic;

namespace DHI.Generic.MikeZero
{
    public enum eumUnit
    {
        eumUUnitUndefined = 0,
        eumUmeter = 1,
        eumUmillimeter = 2,
        eumUfeet = 3,
        eumUsec = 10,
        eumUhour = 11,
        eumUday = 12,
        eumUm3PerSec = 20,
        eumUmmPerDay = 30,
        eumUmmPerHour = 31,
        eumUdegreeCelsius = 40
    }

    public class eumQuantity
    {
        static readonly Dictionary<int, string> itemDescriptions = new Dictionary<int, string>
        {
            { 0, "Undefined" }, { 1, "Water Level" }, { 2, "Rainfall" }, { 3, "Discharge" },
            { 4, "Temperature" }, { 5, "Evapotranspiration" }, { 6, "Precipitation Rate" }
        };

        public int ItemInt { get; set; }
        public int UnitInt { get; set; }

        public static eumQuantity UnDefined
        {
            get { return new eumQuantity(); }
        }

        public eumUnit Unit
        {
            get { return (eumUnit)UnitInt; }
        }

        public string ItemDescription
        {
            get { string s; return itemDescriptions.TryGetValue(ItemInt, out s) ? s : "Undefined"; }
        }

        public string UnitDescription
        {
            get { return eumUtil.Describe(Unit); }
        }

        public override string ToString()
        {
            return ItemDescription + ", " + UnitDescription;
        }
    }

    public static class eumUtil
    {
        static readonly Dictionary<eumUnit, double> factors = new Dictionary<eumUnit, double>
        {
            { eumUnit.eumUUnitUndefined, 1.0 }, { eumUnit.eumUmeter, 1.0 }, { eumUnit.eumUmillimeter, 0.001 },
            { eumUnit.eumUfeet, 0.3048 }, { eumUnit.eumUsec, 1.0 }, { eumUnit.eumUhour, 3600.0 },
            { eumUnit.eumUday, 86400.0 }, { eumUnit.eumUm3PerSec, 1.0 }, { eumUnit.eumUmmPerDay, 0.001 / 86400.0 },
            { eumUnit.eumUmmPerHour, 0.001 / 3600.0 }, { eumUnit.eumUdegreeCelsius, 1.0 }
        };

        /// <summary>
        /// Value in the base (SI) unit of the unit's dimension
        /// </summary>
        public static double ConvertToBase(eumUnit unit, double value)
        {
            return value * factors[unit];
        }

        internal static string Describe(eumUnit unit)
        {
            // The description is the enum name without its eumU prefix, so eumUm3PerSec gives
            // m3PerSec; the real library takes unit descriptions from its EUM database instead.
            string s = unit.ToString();
            return s.StartsWith("eumU") ? s.Substring(4) : s;
        }
    }
}
