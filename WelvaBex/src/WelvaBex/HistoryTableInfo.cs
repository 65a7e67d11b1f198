/*
 * Plain holder of a table id and title, with no JSON mapping.
 */
using Newtonsoft.Json;

namespace WelvaBex
{
    public sealed class HistoryTableInfo
    {
        public string Id { get; set; }
        public string Title{ get; set; }
    }
}
