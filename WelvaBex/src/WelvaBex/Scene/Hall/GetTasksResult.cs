using Newtonsoft.Json;

namespace WelvaBex.Scene.Hall
{
    /// <summary>
    /// Reply listing tasks.
    /// </summary>
    public sealed class GetTasksResult : SoldaRex.Response
    {
        [JsonProperty("tasks")]
        public TaskInfo[] Tasks { get; private set; }
    }
}
