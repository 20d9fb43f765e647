/*
 * Plain holder types with no behaviour: four expose one Name string, and Queries exposes one
 * lowercase sql string for text values read elsewhere.
 */
namespace Galrivan.Mobile.Common.Data
{
    public class TableName
    {
        public string Name { get; set; }
    }
    
    public class IndexName
    {
        public string Name { get; set; }
    }

    public class TriggerName
    {
        public string Name { get; set; }
    }

    public class Id
    {
        public string Name { get; set; }
    }

    public class Queries
    {
        public string sql { get; set; }
    }
}
