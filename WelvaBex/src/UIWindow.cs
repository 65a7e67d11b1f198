/*
 * UIWindow animates a window's canvas in and out with DOTween, and UIWindowController builds,
 * parents, layers and tracks those windows. CreateWindow raises OnCreateWindow. The controller's
 * handler takes a window from WindowTemplates or a Resources prefab, activates it and reparents it
 * under itself. It then sends it SetWindowData, starts ShowWindow and lifts its canvases'
 * sortingOrder. ShowWindow registers a back-key action and adds the window to the static
 * _runningWindows list; HideWindow undoes both, and HideFinished then destroys or deactivates the
 * object. SetWindowState reaches only enabled, named windows through OnSetWindowState.
 */
using System.Collections;

using UnityEngine;

using System;
using System.Collections.Generic;
using System.Linq;

using DG.Tweening;


public class UIWindow : MonoBehaviour
{
	public string WindowName;
	public bool Monopolize;

	public Canvas WindowCanva;
	/// <summary>
	/// ShowWindow does nothing unless this is true, and HideWindow only records a pending hide
	/// while it is true.
	/// </summary>
	public bool IsHidden = true;
	public UnityEngine.UI.Image Mask;
	/// <summary>
	/// When true, HideFinished destroys the object; when false it deactivates it and subtracts
	/// BaseDepth. The controller forces false for templates that are not cloned.
	/// </summary>
	public bool AutoDestroy = true;
	public bool AutoManagedBackKey = true;

	/// <summary>
	/// Zero means no slide. Otherwise the canvas starts at localPosition minus this offset and
	/// moves back: position (0,0,0) with offset (0,100,0) starts at (0,-100,0).
	/// </summary>
	public Vector3 ShowFromOffset = Vector3.zero;
	public Vector3 ShowFromScale = Vector3.one;

	public Vector3 HideToOffset = Vector3.zero;
	public Vector3 HideToScale = Vector3.one;

	/// <summary>
	/// Split across phases: the show scale takes Duration/2 and the mask wait takes 0.3×Duration.
	/// On hide, move and scale take 0.5×Duration, the mask fade 0.1× and the final shrink 0.4×, so
	/// 0.5 gives a 0.05s fade and a 0.2s shrink.
	/// </summary>
	public float Duration = 0.5f;
	public bool Clone = true;
	public bool PlaySoundOnHide = true;


	/// <summary>
	/// Raised as soon as hiding begins, not when the animation ends.
	/// </summary>
	public event Action Hidden;

	private bool _isStart = false;

	private Tweener _offsetTweener = null;
	private Tweener _alphaTweener = null;
	private Tweener _scaleTweener = null;
	// A hide that comes while the show is still under way, kept until the show ends.
	private bool _hideWhenShown = false;

	/// <summary>
	/// Falls back to the first child Canvas, and enables it only if no show or hide tween has been
	/// created yet.
	/// </summary>
	void Start()
	{
		_isStart = true;
		if (WindowCanva == null)
		{
			WindowCanva = GetComponentInChildren<Canvas>();
		}
		if (WindowCanva != null && _offsetTweener == null && _scaleTweener == null && _alphaTweener == null)
		{
			WindowCanva.enabled = true;
		}
	}

	/// <summary>
	/// Only named windows subscribe, and OnDisable unsubscribes, so inactive windows ignore
	/// SetWindowState.
	/// </summary>
	void OnEnable()
	{
		if (!string.IsNullOrEmpty(WindowName))
		{
			UIWindowController.OnSetWindowState += UIWindowController_OnSetWindowState;
		}
	}

	/// <summary>
	/// Show passes msg.Data to SetWindowData before showing. IsDone is set for any message with
	/// this name, whatever its state.
	/// </summary>
	void UIWindowController_OnSetWindowState(UIWindowMessage msg)
	{
		if (msg == null)
			return;

		if (msg.Name != WindowName)
			return;

		if (msg.State == UIWindowState.Show)
		{
			this.SendMessage("SetWindowData", msg.Data, SendMessageOptions.DontRequireReceiver);
			StartCoroutine(ShowWindow());
		}
		else if (msg.State == UIWindowState.Hide)
		{
			this.HideWindow();
		}
		msg.IsDone = true;
	}

	void OnDisable()
	{
		if (!string.IsNullOrEmpty(WindowName))
		{
			UIWindowController.OnSetWindowState -= UIWindowController_OnSetWindowState;
		}
	}

	public void InitWindow(object initData)
	{
	}

	void PlayTweeners()
	{
		if(_offsetTweener != null) _offsetTweener.Play();
		if(_alphaTweener != null) _alphaTweener.Play();
		if (_scaleTweener != null) _scaleTweener.Play();
	}

	/// <summary>
	/// Kills and clears each tween so a new show does not compete with a running hide.
	/// </summary>
	void StopTweeners()
	{
		if (_offsetTweener != null)
		{
			_offsetTweener.Pause();
			_offsetTweener.Kill();
			_offsetTweener = null;
		}

		if (_alphaTweener != null)
		{
			_alphaTweener.Pause();
			_alphaTweener.Kill();
			_alphaTweener = null;
		}

		if (_scaleTweener != null)
		{
			_scaleTweener.Pause();
			_scaleTweener.Kill();
			_scaleTweener = null;
		}
	}


	public IEnumerator ShowWindow()
	{
		if (IsHidden == false)
			yield break;

		yield return new WaitForEndOfFrame();
		this.SendMessage("OnShowingWindow", SendMessageOptions.DontRequireReceiver);


		if (WindowCanva != null)
		{
			StopTweeners();

			if (ShowFromOffset != Vector3.zero)
			{
				var to = WindowCanva.gameObject.transform.localPosition - ShowFromOffset;
				// From() swaps the ends: the tween starts at `to` and ends at the current
				// position.
				_offsetTweener = WindowCanva.gameObject.transform.DOLocalMove(to, Duration).From();
			}

			if (ShowFromScale != Vector3.one)
			{
				// Grows from ShowFromScale to the current scale, with an OutBack overshoot.
				_scaleTweener = WindowCanva.gameObject.transform.DOScale(ShowFromScale, Duration/2).SetEase(Ease.OutBack).From();
			}

			// Mask stays off while a 0.3×Duration scale-to-1 tween acts as a timer. After it, Mask
			// is turned on and set to alpha 0.7 at once, and that tween's completion sends
			// OnShowWindowFinished.
			Mask.enabled = false;

			WindowCanva.gameObject.transform.DOScale(1f, Duration*0.3f).OnComplete(() =>
			{
				Mask.enabled = true;
				DOTween.ToAlpha(() => Mask.color, x => Mask.color = x, 0.7f, 0).OnComplete(ShowFinished);
			});
		}

		// Set before the tweens finish, so a hide can start mid-animation.
		IsHidden = false;

		// register back key
		if (AutoManagedBackKey)
		{
			BackKeyManager.InsertBackKeyAction(this, () =>
			{
				HideWindow();
			}, false);
		}

		UIWindowController.AddWindow(this);

		// Applies a hide that arrived while this show was waiting for the end of the frame.
		if (_hideWhenShown)
			HideWindow();
	}


	void ShowFinished()
	{
		this.SendMessage("OnShowWindowFinished", SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// The sound plays even when the window is already hidden.
	/// </summary>
	public void HideWindow()
	{
		// audio

		if (PlaySoundOnHide)
		{
			WelvaBex.GameManager.PlayButtonSFX();
		}

		// main proc
		if (IsHidden)
		{
			// A pending hide is remembered only if the object is active.
			_hideWhenShown = gameObject.activeSelf;
			return;
		}

		gameObject.SetActive(true);

		this.SendMessage("OnHidingWindow", SendMessageOptions.DontRequireReceiver);

		if (WindowCanva != null)
		{
			// Only the offset tween is killed here; the scale tween is replaced below.
			if (_offsetTweener != null)
			{
				_offsetTweener.Pause();
				_offsetTweener.Kill();
				_offsetTweener = null;
			}

			if (HideToOffset != Vector3.zero)
			{
				var to = WindowCanva.gameObject.transform.localPosition - HideToOffset;
				_offsetTweener = WindowCanva.gameObject.transform.DOLocalMove(to, Duration * 0.5f);
			}

			if (HideToScale != Vector3.one)
			{
				_scaleTweener = WindowCanva.gameObject.transform.DOScale(HideToScale, Duration*0.5f);
			}

			// Mask fades to 0, then the whole canvas shrinks to 0, and only then does HideFinished
			// run.
			_alphaTweener = DOTween.ToAlpha(() => Mask.color, x => Mask.color = x, 0, Duration * 0.1f)
				.OnComplete(() =>
				{
					// Kept, so a show that comes before it ends stops it.
					_scaleTweener = WindowCanva.gameObject.transform.DOScale(0, Duration * 0.4f).OnComplete(HideFinished);
				});
		}

		// Marked hidden and unregistered at once, while the animation still runs.
		IsHidden = true;

		if (Hidden != null)
			Hidden();

		// remove backkey
		BackKeyManager.RemoveSenderBackKeyActions(this);

		// remove from UIWindowController
		UIWindowController.RemoveWindow(this);
	}

	void HideFinished()
	{
		this.SendMessage("OnHideWindowFinished", SendMessageOptions.DontRequireReceiver);
		if (AutoDestroy)
		{
			// Detached first so it leaves the controller's children at once, before Destroy takes
			// effect.
			transform.SetParent(null);
			Destroy(this.gameObject);
		}
		else
		{
			// Includes inactive canvases and removes the BaseDepth offset added in
			// BeginSetWindowData, so the next show does not stack offsets.
			Canvas[] panels = this.GetComponentsInChildren<Canvas>(true);
			if (panels.Length > 0)
			{
				foreach (Canvas p in panels)
				{
					p.sortingOrder -= BaseDepth;
				}
			}

			gameObject.SetActive(false);
		}
	}

	public int BaseDepth { get; set; }
}

/// <summary>
/// The creation handler fills Window, which CreateWindow returns.
/// </summary>
public class UIWindowControllerMessage
{
	public UIWindow Window { get; set; }
	public object Data { get; set; }
	public string Name { get; set; }
	public int CustomDepth { get; set; }
	public Action CallBack { get; set; }
}

public class UIWindowController : MonoBehaviour
{
	private static int _windowPanelDepth = 2000;

	/// <summary>
	/// Windows currently shown; CreateWindow scans it for a Monopolize window to reuse.
	/// </summary>
	private static List<UIWindow> _runningWindows = new List<UIWindow>();

	private static string _currentStackLevelName = null;

	public List<UIWindow> WindowTemplates = new List<UIWindow>();

	#region new features

	void OnEnable()
	{
		UIWindowController.OnCreateWindow += UIWindowController_OnCreateWindow;
	}

	/// <summary>
	/// A null windowObject means a new window: templates are tried by WindowName, then the
	/// Resources path "Prefabs/Windows/&lt;name&gt;". A non-cloned template is reused and set never
	/// to auto-destroy. Only an inactive object is activated and shown; an already active one is
	/// left as it is, with msg.Window unset.
	/// </summary>
	void UIWindowController_OnCreateWindow(UIWindowControllerMessage msg, GameObject windowObject)
	{
		if (windowObject == null && msg != null && msg.Name != null)
		{
			GameObject newObj = null;
			// From Templates
			UIWindow targetWindow = WindowTemplates.FirstOrDefault(p => p.WindowName == msg.Name);
			if (targetWindow)
			{
				if (targetWindow.Clone)
				{
					newObj = GameObject.Instantiate(targetWindow.gameObject);
				}
				else
				{
					targetWindow.AutoDestroy = false;
					newObj = targetWindow.gameObject;
				}
			}
			else
			{
				// From Resources
				var resObj = Resources.Load("Prefabs/Windows/" + msg.Name);
				if (resObj != null)
				{
					newObj = GameObject.Instantiate(resObj) as GameObject;
				}
			}

			if (newObj != null)
			{
				if (newObj.activeSelf == false)
				{
					newObj.SetActive(true);
					SetWindowData(msg, newObj);
				}
			}
		}
		else
		{
			if (windowObject.activeSelf == false)
			{
				windowObject.SetActive(true);
				SetWindowData(msg, windowObject);
			}
		}
	}

	void SetWindowData(UIWindowControllerMessage msg, GameObject newObj)
	{
		var window = newObj.GetComponent<UIWindow>();
		if (window != null)
		{
			// Set synchronously so CreateWindow can return the window before the coroutine
			// continues.
			msg.Window = window;
			StartCoroutine(BeginSetWindowData(msg, window));
		}
	}

	System.Collections.IEnumerator BeginSetWindowData(UIWindowControllerMessage msg, UIWindow window)
	{
		if (window == null)
			yield break;

		var localPosition = window.gameObject.transform.localPosition;
		Vector3 localScale = window.gameObject.transform.localScale;
		// Passing false keeps local values and reapplies position and scale explicitly.
		window.gameObject.transform.SetParent(this.transform, false);
		window.gameObject.transform.localPosition = localPosition;
		// The window keeps its own scale; the show tweens on its canvas start from it.
		window.gameObject.transform.localScale = localScale;
		yield return new WaitForEndOfFrame();
		// Sends the whole message, whereas SetWindowState sends only msg.Data.
		window.gameObject.SendMessage("SetWindowData", msg, SendMessageOptions.DontRequireReceiver);

		StartCoroutine(window.ShowWindow());

		// Depth is the highest active canvas order under the controller plus one; a positive
		// CustomDepth overrides it. Orders 0 and 5 give 6, so window canvases at 0 and 2 become 6
		// and 8, and panelDepth becomes 6+(2−0+100)=108.
		int panelDepth = this.GetComponentsInChildren<Canvas>().Max(p => p.sortingOrder) + 1;
		if (msg.CustomDepth > 0)
		{
			panelDepth = msg.CustomDepth;
		}
		window.BaseDepth = panelDepth;

		// fix depth
		int minDepth = int.MaxValue;
		int maxDepth = int.MinValue;
		Canvas[] panels = window.gameObject.GetComponentsInChildren<Canvas>(true);
		if (panels.Length > 0)
		{
			foreach (Canvas p in panels)
			{
				maxDepth = Math.Max(maxDepth, p.sortingOrder);
				minDepth = Math.Min(minDepth, p.sortingOrder);
				p.overrideSorting = true;
				p.sortingOrder += panelDepth;
			}
			panelDepth += (maxDepth - minDepth + 100);
		}
		// Stored only for automatically chosen depths.
		if (msg.CustomDepth <= 0)
		{
			_windowPanelDepth = panelDepth;
		}
	}

	void OnDisable()
	{
		UIWindowController.OnCreateWindow -= UIWindowController_OnCreateWindow;
		// The scene's windows go with it, and so do their back-key entries.
		BackKeyManager.ClearThisSceneActions();
	}

	void Update()
	{
		// The back key (Escape) counts a press; each press pops the back-key stack once.
		if (Input.GetKeyDown(KeyCode.Escape))
			BackKeyManager.SetBackKeyPressed();
		// Runs every frame, after any press has been counted.
		BackKeyManager.UpdateBackKeyPressed();
	}

	void OnMessageArrived(UIWindowControllerMessage msg)
	{
	}

	/// <summary>
	/// Depth 0 means the depth is chosen automatically.
	/// </summary>
	public static UIWindow CreateWindow(string name, System.Action callback = null)
	{
		return CreateWindow(name, null, 0, callback);
	}

	public static UIWindow CreateWindow(string name, object data, System.Action callback = null)
	{
		return CreateWindow(name, data, 0, callback);
	}


	/// <summary>
	/// A running Monopolize window with this name is reused and returned. Otherwise the result is
	/// msg.Window, which stays null if no controller handles the event or nothing is found.
	/// </summary>
	public static UIWindow CreateWindow(string name, object data, int customDepth, System.Action callback)
	{
		var msg = new UIWindowControllerMessage
		{
			Name = name,
			Data = data,
			CustomDepth = customDepth,
			CallBack = callback
		};

		foreach (var w in _runningWindows)
		{
			if (w.WindowName == name && w.Monopolize)
			{
				if (OnCreateWindow != null)
				{
					OnCreateWindow(msg, w.gameObject);
				}
				return w;
			}
		}

		if (OnCreateWindow != null)
		{
			OnCreateWindow(msg, null);
		}

		return msg.Window;
	}

	public static event System.Action<UIWindowControllerMessage, GameObject> OnCreateWindow;


	public static bool SetWindowState(string name, UIWindowState state, object data = null, System.Action callback = null)
	{
		var msg = new UIWindowMessage()
		{
			Name = name,
			State = state,
			Data = data,
			CallBack = callback
		};

		if (OnSetWindowState != null)
		{
			OnSetWindowState(msg);
		}
		// True only if an enabled window with this name received the message.
		return msg.IsDone;
	}

	public static event System.Action<UIWindowMessage> OnSetWindowState;

	public static void AddWindow(UIWindow window)
	{
		// A change of loaded level name empties the list, dropping windows from the previous
		// scene.
		if (_currentStackLevelName != Application.loadedLevelName)
		{
			// we're in a new level , clear the stack
			_runningWindows.Clear();
		}
		_currentStackLevelName = Application.loadedLevelName;

		_runningWindows.Add(window);
	}

	public static void RemoveWindow(UIWindow window)
	{
		// Removes every copy; i-- rechecks the element that shifts into the removed slot.
		for (int i = 0; i < _runningWindows.Count; i++)
		{
			if (_runningWindows[i] == window)
			{
				_runningWindows.RemoveAt(i);
				i--;
			}
		}
	}

	#endregion
}
