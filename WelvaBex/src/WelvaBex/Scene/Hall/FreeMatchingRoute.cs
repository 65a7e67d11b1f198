/*
 * Request route names for free matching: join, quit, continue and leave, all under one handler
 * prefix.
 */
namespace WelvaBex.Scene.Hall
{
    public class FreeMatchingRoute
    {
        public const string JOIN = "hall.freeMatchingHandler.join";
        public const string QUIT = "hall.freeMatchingHandler.quit";
        public const string CONTINUE = "hall.freeMatchingHandler.continue";
        public const string LEAVE = "hall.freeMatchingHandler.leave";
    }
}
