namespace taltaren
{
    /// <summary>
    /// One connector row of a device as the translator finds it in the drawing.
    /// </summary>
    internal class Connector
    {
        public string Layer { get; set; }
        public string Quantity { get; set; }
        public string ConnectorInfo { get; set; }
        public string Description { get; set; }
    }
}
