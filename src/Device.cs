using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace taltaren
{
    /// <summary>
    /// One device of the schematic: what the translator gathers from texts and draws as a block,
    /// and what the parser reads back from a block and stores in the catalog.
    /// </summary>
    internal class Device
    {
        public string Manufacturer { get; set; }
        public string Model { get; set; }
        public string FullName { get; set; }
        public string Sysname { get; set; }
        public string PowerString { get; set; }
        public string IP { get; set; }
        public string Location { get; set; }
        public string Comment { get; set; }
        /// <summary>
        /// "No", or the connectors in the form of Translator.GetConnectorsStringFromList.
        /// </summary>
        public string INs { get; set; }
        public string OUTs { get; set; }
        public string BlockForm { get; set; }
        public string User { get; set; }
        public double X { get; set; }
        public double Y { get; set; }
        public List<string> HardOptionsList { get; set; }
        public List<string> SoftOptionsList { get; set; }

        /// <summary>
        /// The number that PowerString starts with ("150W" gives 150), or 0 where there is none.
        /// </summary>
        public double Power
        {
            get
            {
                var number = Regex.Match(PowerString ?? "", @"^\d+(\.\d+)?");
                return number.Success ? double.Parse(number.Value, CultureInfo.InvariantCulture) : 0;
            }
        }
    }
}
