namespace CoreShop.Model
{
    /// <summary>One enum member as a list item (value and its description).</summary>
    public class EnumEntity
    {
        public int value { get; set; }
        public string description { get; set; }
    }
}
