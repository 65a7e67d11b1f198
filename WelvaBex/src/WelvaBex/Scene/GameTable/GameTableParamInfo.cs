/*
 * Holds a table's type, id, arena id and an untyped extra parameter.
 */
namespace WelvaBex.Scene.GameTable
{
    using SoldaRex;

    public sealed class GameTableParamInfo
    {
        public SoldaRex.GameTableType TableType { get; set; }

        public string TableId { get; set; }

        public int ArenaId { get; set; }

        public object ParamData { get; set; }
    }
}
