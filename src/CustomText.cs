namespace taltaren
{
    /// <summary>
    /// A picked text with the lower-left corner of its extents.
    /// </summary>
    internal class CustomText
    {
        public string Layer { get; set; }
        public string Text { get; set; }
        public double X { get; set; }
        public double Y { get; set; }
    }
}
