using System.Collections.Generic;

namespace taltaren
{
    /// <summary>
    /// What the parser reads of one connector stub of a device block, with the device's own
    /// attributes.
    /// </summary>
    internal class ConnectorInfo
    {
        public string Connector { get; set; }
        public string Description { get; set; }
        public string Sysname { get; set; }
        public string Location { get; set; }
        public string FullModel { get; set; }
        public string Power { get; set; }
        public string IP { get; set; }
        public string Quantity { get; set; }
        public string Layer { get; set; }
        public string Manufacturer { get; set; }
        public string Model { get; set; }
        public List<string> HardOptions { get; set; }
        public List<string> SoftOptions { get; set; }
    }
}
