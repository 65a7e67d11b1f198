/*
 * Plain data holder for one player's entry: name, uid, avatar and marks.
 */
namespace WelvaBex.Window.Model {
    public class DrawScoreData
    {
        public string Name;
        public int UID;
        public string Avatar;
        public Scene.GameTable.MarkInfo[] Marks;
    }
}
