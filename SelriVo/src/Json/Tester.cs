namespace SelriVo.Json
{
    /// <summary>
    /// An Entity that adds only a Name.
    /// </summary>
    public class Tester : Entity
    {
        public string Name { get; set; }
    }
}
