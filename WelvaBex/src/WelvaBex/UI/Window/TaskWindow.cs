/*
 * Task list window that reloads each time it is enabled. It clears the list, shows the loading
 * view and requests the tasks from the hall. Back on the main thread, it offers cancel or retry on
 * an error, shows the empty view when there are no tasks, or creates one TaskItemView per task
 * from the prefab loaded in Awake.
 */
using System.Collections;
using System.Threading;
using SoldaRex;
using SoldaRex.UI;
using WelvaBex.Scene.Hall;
using UnityEngine;

namespace WelvaBex.UI.Window
{
  public sealed class TaskWindow : WindowBase
  {
    public Transform ContentView;

    public GameObject LoadingView;

    public GameObject EmptyView;

    private TaskItemView mPrefab;

    void Awake()
    {
      mPrefab = Resources.Load<TaskItemView>("Prefabs/Windows/TaskItem");
    }

    private void OnEnable()
    {
      StartCoroutine(BeginLoad());
    }

    private IEnumerator BeginLoad()
    {
      ContentView.ClearChild();
      // Waits a frame after each step so the cleared list and the loading view appear before the
      // request goes out.
      yield return 1;

      if (!LoadingView.activeSelf) LoadingView.SetActive(true);
      if (EmptyView.activeSelf) EmptyView.SetActive(false);
      yield return 1;

      HallBusiness.GetTasks(OnResponse);
    }

    private void OnResponse(GetTasksResult response)
    {
      // The calling thread pauses for a fixed time before the result is handed to the main thread.
      Thread.Sleep(GameConstants.WINDOW_THREAD_SLEEP_TIME);

      InvokeOnMainThread(() =>
      {
        if(!response.IsSuccess)
        {
          UIMessageBox.ShowMessageBox("错误", response.ErrorMessage,
            new MessageBoxButtonData("取消", data => CloseWindow()){ButtonType = ButtonType.Yellow},
            new MessageBoxButtonData("重试", data => StartCoroutine(BeginLoad())));
          return;
        }

        if(LoadingView.activeSelf) LoadingView.SetActive(false);
        if (response.Tasks.IsNullOrBlank())
        {
          if(!EmptyView.activeSelf) EmptyView.SetActive(true);
          return;
        }

        StartCoroutine(BindItems(response.Tasks));
      });
    }

    private IEnumerator BindItems(TaskInfo[] list)
    {
      foreach (var item in list)
      {
        var view = UnityEngine.Object.Instantiate<TaskItemView>(mPrefab);
        view.Bind(item);
        view.transform.SetParent(ContentView, false);
        // Creates one item per frame, so a long list is built over several frames.
        yield return 1;
      }
    }
  }
}
