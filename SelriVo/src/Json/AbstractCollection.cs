using System.Collections.Generic;

namespace SelriVo.Json
{
    /// <summary>
    /// The content of one device file: its items, the salted checksum of the file and the format version.
    /// </summary>
    public abstract class AbstractCollection<T> where T : Entity
    {
        public List<T> Items { get; set; } = new List<T>();

        public string Checksum { get; set; }

        public string Version { get; set; }
    }

    public class ChecklistsCollection : AbstractCollection<Checklist>
    {
    }

    public class ResultsCollection : AbstractCollection<Result>
    {
    }

    public class TesterCollection : AbstractCollection<Tester>
    {
    }

    public class UnitCollection : AbstractCollection<Unit>
    {
    }
}
