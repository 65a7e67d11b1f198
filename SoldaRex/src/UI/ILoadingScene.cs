/*
 * AppContext.LoadScene hands the target scene name to a MonoBehaviour implementing this.
 */
namespace SoldaRex.UI
{
    /// <summary>
    /// 加载场景：在加载场景中异步加载目标场景
    /// </summary>
    public interface ILoadingScene
    {
        void LoadSceneAsync(string sceneName);
    }
}
