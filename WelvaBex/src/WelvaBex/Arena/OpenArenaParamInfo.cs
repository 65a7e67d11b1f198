/*
 * Plain mutable parameter bag with no JSON mapping; a null ArenaId differs from arena 0.
 */
using System;

namespace WelvaBex.Arena
{
    public sealed class OpenArenaParamInfo
    {
        public bool IsBack { get; set; }
        public string Type { get; set; }
        public int? ArenaId { get; set; }
    }
}
