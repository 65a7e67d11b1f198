/*
 * Route names for the connector's init, login and logout requests.
 */
namespace WelvaBex.Scene.Login
{
    public sealed class LoginRoute
    {
        public const string INIT = "connector.gameHandler.init";
        public const string LOGIN = "connector.gameHandler.login";
        public const string LOGOUT = "connector.gameHandler.logout";
    }
}
