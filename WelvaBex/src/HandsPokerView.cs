/*
 * Shows a player's hand as a row of card group views and turns mouse or touch drags into actions
 * on it. A press raycasts onto a card. A free card or a King is dragged alone as an indicator
 * copy, while a locked non-King card drags its whole group. On release, a card dropped above the
 * play line is sent through the play event, another dropped card moves to the group under it, and
 * a dragged group is reordered among the others. Init builds the groups with GroupPokers, and
 * Remove and AddBankerPoker edit them later. The order of mGroups is kept as the left-to-right
 * order and copied into sibling order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using DG.Tweening.Plugins.Core.PathCore;
using SoldaRex;
using WelvaBex;
using WelvaBex.UI;
using WelvaBex.UI.Pokers;
using WelvaBex.UIs.Game;
using UnityEngine;
using UnityEngine.UI;

public class HandsPokerView : MonoBehaviour
{
    /// <summary>
    /// Upper limit on group views in the row; when full, drops create no new group, and
    /// AddBankerPoker treats index 9 as the last group.
    /// </summary>
    private const int MaxCountOfPokerGroups = 10;

    /// <summary>
    /// Despite its name, this is used as the most cards a group may hold before a dragged single
    /// card is refused by it.
    /// </summary>
    public const int MaxCountOfPokerGroupViewInPokerView = 4;

    /// <summary>
    /// Left-to-right order of the group views; UpdatePositionsOfPokerGroupView writes this order
    /// into the transform hierarchy.
    /// </summary>
    private List<PokerGroupView> mGroups;

    /// <summary>
    /// Invoked with the played card's value; when unset, releasing a card above the play line does
    /// nothing.
    /// </summary>
    public HandsUIPlayPokerEvent _playPokerEvent;

    /// <summary>
    /// Parent object under which the temporary drag copies are created.
    /// </summary>
    public GameObject indicator;
    public Canvas Root = null;
    public Camera UICamera;

    private bool _canPlayPoker;
    private bool _inputEnable = true;

    private bool _isInputByMouse;
    private PokerView _selectedPokerView;
    private PokerGroupView _selectedPokerGroupView;

    /// <summary>
    /// Drag copies that follow the pointer; created on select and destroyed on deselect or at the
    /// next press with nothing selected.
    /// </summary>
    private PokerView _indicatorOfPokerView;
    private PokerGroupView _indicatorOfPokerGroupView;
    /// <summary>
    /// Hit width of one group in local x; a drop lands on a group when it is within half this width
    /// of the group's centre.
    /// </summary>
    public float _widthOfPokerView;

    public Transform playLine;

    public WaitForActionController
        WaitForAction;

    private void Awake()
    {
        mGroups = new List<PokerGroupView>();
    }

    // Use this for initialization
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
        // All input handling in Update is skipped while CanInputEnable is false.
        if (CanInputEnable)
        {
            // Once the wait-for-action object is shown, input is switched off, dropping any drag,
            // and stays off until CanInputEnable is set again.
            if (WaitForAction.gameObject.activeSelf)
            {
                CanInputEnable = false;
            }
            else
            {
                UpdateInput();
            }
        }
    }


    /// <summary>
    /// Setting false also drops any current drag through Release(), without playing or moving
    /// anything.
    /// </summary>
    public bool CanInputEnable
    {
        get { return _inputEnable; }
        set
        {
            _inputEnable = value;
            if (!_inputEnable) Release();
        }
    }

    /// <summary>
    /// Also gates IfWillPlayPoker, so with this false no card can be played even if dropped above
    /// the line.
    /// </summary>
    public bool CanPlayPoker
    {
        get { return _canPlayPoker; }
        set
        {
            _canPlayPoker = value;
            UpdateCanPlayLayout();
        }
    }

    private void UpdateCanPlayLayout()
    {
        playLine.gameObject.SetActive(_canPlayPoker);
    }

    /// <summary>
    /// Two phases: with nothing selected it only looks for a new press; otherwise each frame it
    /// moves the indicator while held and releases once it is not. _isInputByMouse, fixed at press
    /// time, picks which device is followed.
    /// </summary>
    private void UpdateInput()
    {
        if (_selectedPokerView == null && _selectedPokerGroupView == null)
        {
            RemoveIndicatorOfPokerView();
            RemoveIndicatorOfPokerGroupView();
            if (Input.GetMouseButtonDown(0))
            {
                _isInputByMouse = true;
                Select(Input.mousePosition);
            }
            else if (Input.touchCount > 0)
                if (Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    _isInputByMouse = false;
                    Select(Input.GetTouch(0).position);
                }

            // Returns so the press frame never also runs the move or release step.
            return;
        }

        // move
        if (_isInputByMouse)
        {
            Vector2 localPoint;
            // The pointer is converted to Root's local space before moving, so IfWillPlayPoker is
            // later called without conversion.
            if (Input.GetMouseButton(0))
            {
                RectTransformUtility.ScreenPointToLocalPointInRectangle
                (
                    Root.transform as RectTransform,
                    Input.mousePosition,
                    Root.worldCamera,
                    out localPoint
                );
                Move(localPoint);
            }
            else
            {
                Release(Input.mousePosition);
            }
        }
        else
        {
            // touch
            var touch = Input.GetTouch(0);
            Vector2 localPoint;
            if (touch.phase == TouchPhase.Moved ||
                touch.phase == TouchPhase.Stationary)
            {
                RectTransformUtility.ScreenPointToLocalPointInRectangle
                (
                    Root.transform as RectTransform,
                    touch.position,
                    Root.worldCamera,
                    out localPoint
                );
                Move(localPoint);
            }
            else
            {
                // Any touch phase other than Moved or Stationary, such as Ended or Canceled,
                // counts as the release.
                Release(touch.position);
            }
        }
    }

    /// <summary>
    /// Drops the current selection with no play and no move; indicators are destroyed and the
    /// card's state is restored.
    /// </summary>
    public void Release()
    {
        if (_selectedPokerView != null)
        {
            DeSelectedPokerView();
        }

        if (_selectedPokerGroupView != null)
        {
            DeSelectedPokerGroupView();
        }
    }

    private void Release(Vector2 position)
    {
        GameManager.PlayPokerSendSFX();
        if (_selectedPokerView != null)
        {
            // The release point is in screen space, so turn is true to convert it into Root space
            // before comparing with the play line.
            if (IfWillPlayPoker(position, true))
            {
                PlayPoker(_selectedPokerView);
            }
            else
            {
                MovePokerViewToOtherPokerGroupView(_selectedPokerView, position);
            }

            // Deselection runs after PlayPoker because PlayPoker reads the indicator that
            // DeSelectedPokerView destroys.
            DeSelectedPokerView();
            return;
        }

        if (_selectedPokerGroupView != null)
        {
            MovePokerGroupView(_selectedPokerGroupView, position);

            DeSelectedPokerGroupView();
            return;
        }
    }

    /// <summary>
    /// The target index counts groups whose screen x is not right of the drop point, the dragged
    /// group included. Example: groups A, B, C at screen x 100, 200, 300, dragging A (index 0) to x
    /// 250 gives 2; after removing A it becomes 1, so the order is B, A, C.
    /// </summary>
    private void MovePokerGroupView(PokerGroupView selectedGroupView, Vector3 position)
    {
        int targetIndex = 0;
        foreach (var pokerGroupView in mGroups)
        {
            var screenPoint = RectTransformUtility.WorldToScreenPoint(Root.worldCamera,
                pokerGroupView.transform.position);
            if (screenPoint.x > position.x) break;
            targetIndex++;
        }

        var currentIndex = mGroups.IndexOf(selectedGroupView);

        if (targetIndex == currentIndex) return;
        mGroups.RemoveAt(currentIndex);

        if (targetIndex > currentIndex)
        {
            // The removal shifted every later group one place left, so the index is corrected to
            // match.
            targetIndex--;
        }

        mGroups.Insert(targetIndex, selectedGroupView);

        UpdatePositionsOfPokerGroupView();
    }

    private void DeSelectedPokerView()
    {
        RemoveIndicatorOfPokerView();
        // The card was set Locked by SelectPokerView; only non-King cards go back to Normal, so a
        // dragged King stays Locked.
        if (_selectedPokerView.Value.Type != PokerType.King)
            _selectedPokerView.State = PokerViewState.Normal;
        _selectedPokerView = null;
    }

    private void DeSelectedPokerGroupView()
    {
        RemoveIndicatorOfPokerGroupView();
        _selectedPokerGroupView = null;
    }

    private void MovePokerViewToOtherPokerGroupView(PokerView pokerView, Vector3 position)
    {
        var selectedPokerGroupView = GetPokerGroupViewWithPokerView(pokerView);
        var targetPokerGroupView = GetPokerGroupViewAtPosition(position);

        // No target means the drop fell between groups, or on no group while the row is already
        // full.
        if (targetPokerGroupView == null) return;

        var targetPokerGroup = targetPokerGroupView.Group;
        // Besides full groups, groups whose IsHomology is true also refuse a dragged card.
        if (targetPokerGroup.Count >= MaxCountOfPokerGroupViewInPokerView || targetPokerGroup.IsHomology) // 如果目标已满或者同花
            return;

        if (!selectedPokerGroupView.MovePokerViewToOther(pokerView, targetPokerGroupView)) return;

        // The source group may now be empty; it is destroyed before sibling order is refreshed.
        RemoveEmptyPokerGroupView();
        UpdatePositionsOfPokerGroupView();
    }

    private void RemoveEmptyPokerGroupView()
    {
        int index = 0;
        // The index only advances when nothing was removed, because RemoveAt shifts the next group
        // into the same slot.
        while (index < mGroups.Count)
        {
            if (mGroups[index].Group.Count == 0)
            {
                var pokerGroupView = mGroups[index];
                mGroups.RemoveAt(index);
                Destroy(pokerGroupView.gameObject);
            }
            else
            {
                index++;
            }
        }
    }

    /// <summary>
    /// Finds the group under a screen point by converting it through Camera.main to this
    /// transform's local space and comparing x with each group centre. If no group is hit and there
    /// is room, a new empty group is added at the left or right end when the point lies beyond the
    /// outermost group.
    /// </summary>
    private PokerGroupView GetPokerGroupViewAtPosition(Vector3 position)
    {
        if (mGroups.Count == 0)
        {
            // With no groups at all, any drop creates the first group.
            return CreatePokerGroupView(gameObject, mGroups, mGroups.Count);
        }

        var worldPosition = Camera.main.ScreenToWorldPoint(position);

        var localPoint = transform.worldToLocalMatrix.MultiplyPoint3x4(worldPosition);

        var halfWidthOfPokerView = _widthOfPokerView / 2f;
        foreach (var pokerGroupView in mGroups)
        {
            var x = Mathf.Abs(pokerGroupView.transform.localPosition.x - localPoint.x);
            if (x <= halfWidthOfPokerView)
                return pokerGroupView;
        }

        if (mGroups.Count >= MaxCountOfPokerGroups) return null;

        if (worldPosition.x < mGroups[0].transform.position.x)
        {
            return CreatePokerGroupView(gameObject, mGroups, 0);
        }

        if (worldPosition.x > mGroups.Last().transform.position.x)
        {
            return CreatePokerGroupView(gameObject, mGroups, mGroups.Count);
        }

        return null;
    }

    /// <summary>
    /// Creates a view under parent and inserts it into the list at the given index; index 0 puts it
    /// first, Count puts it last.
    /// </summary>
    private static PokerGroupView CreatePokerGroupView(GameObject parent, List<PokerGroupView> pokerGroupViews,
        int indexOfPosition)
    {
        var pokerGroupView = PokerGroupView.Create(parent);
        pokerGroupViews.Insert(indexOfPosition, pokerGroupView);
        return pokerGroupView;
    }

    private PokerGroupView GetPokerGroupViewWithPokerView(PokerView pokerView)
    {
        // Looks up by card value in the group data; returns null when no group holds it.
        return mGroups.FirstOrDefault(x => x.Group.ContainsPoker(pokerView.Value));
    }

    private void PlayPoker(PokerView pokerView)
    {
        if (_playPokerEvent == null) return;
        // Checks the indicator, not the dragged card: only a copy switched to Large while over the
        // play line, and not a King, is played.
        if (_indicatorOfPokerView.ViewType != PokerViewType.Large) return;
        if (_indicatorOfPokerView.Value.Type == PokerType.King) return;

        _playPokerEvent.Invoke(pokerView.Value);
    }

    private void Move(Vector3 position)
    {
        if (_selectedPokerView != null)
        {
            MoveIndicatorOfPokerView(position);
        }

        if (_selectedPokerGroupView != null)
        {
            MoveIndicatorOfPokerGroup(position);
        }
    }

    private void MoveIndicatorOfPokerView(Vector3 position)
    {
        _indicatorOfPokerView.gameObject.transform.localPosition = position;

        IndicateOfPokerViewAction(position);
    }

    private void MoveIndicatorOfPokerGroup(Vector3 position)
    {
        _indicatorOfPokerGroupView.SetCenterPosition(position);
    }

    /// <summary>
    /// Large view marks a card that would be played if released now; Kings never switch to it.
    /// </summary>
    private void IndicateOfPokerViewAction(Vector3 position)
    {
        if (_indicatorOfPokerView.Value.Type != PokerType.King &&
            IfWillPlayPoker(position))
        {
            _indicatorOfPokerView.ViewType = PokerViewType.Large;
        }
        else
        {
            _indicatorOfPokerView.ViewType = PokerViewType.Normal;
        }
    }

    private bool IfWillPlayPoker(Vector2 position, bool turn = false)
    {
        if (turn)
        {
            RectTransformUtility.ScreenPointToLocalPointInRectangle
            (
                Root.transform as RectTransform,
                position,
                Root.worldCamera,
                out position
            );
        }

        // position must already be in Root's local space here; it is compared with the play line's
        // local y.
        return _canPlayPoker &&
               position.y > playLine.transform.localPosition.y;
    }

    private void Select(Vector3 screenPosition)
    {
        var ray = Camera.main.ScreenPointToRay(screenPosition);

        RaycastHit raycastHit;

        // Needs colliders on the cards; a press that hits nothing selects nothing.
        if (!Physics.Raycast(ray, out raycastHit)) return;

        var pokerView = raycastHit.collider.GetComponentInParent<PokerView>();

        // Cards hit by the ray that do not belong to this hand are ignored.
        if (pokerView == null || !ContainsPoker(pokerView.Value)) return;

        Vector2 localPoint;
        GameManager.PlayPokerClickSFX();
        RectTransformUtility.ScreenPointToLocalPointInRectangle
        (
            Root.transform as RectTransform,
            screenPosition,
            Root.worldCamera,
            out localPoint
        );
        // A card that is not Locked, or any King, is dragged alone; a locked non-King card drags
        // its whole group.
        if (pokerView.State != PokerViewState.Locked ||
            pokerView.Value.Type == PokerType.King)
            SelectPokerView(pokerView, localPoint);
        else
            SelectPokerGroupView(pokerView, localPoint);
    }

    private void SelectPokerView(PokerView pokerView, Vector3 position)
    {
        _selectedPokerView = pokerView;
        // Locked marks the card while it is being dragged; DeSelectedPokerView restores it for
        // non-Kings.
        _selectedPokerView.State = PokerViewState.Locked;

        ShowIndicatorOfPokerView(_selectedPokerView.Value, position);
    }

    private void SelectPokerGroupView(PokerView pokerView, Vector3 position)
    {
        _selectedPokerGroupView = GetPokerGroupViewWithPokerView(pokerView);
        ShowIndicatorOfPokerGroupView(_selectedPokerGroupView, position);
    }

    private void ShowIndicatorOfPokerView(Poker poker, Vector2 position)
    {
        // Any older copy is destroyed first, so at most one card indicator exists.
        RemoveIndicatorOfPokerView();

        _indicatorOfPokerView = PokerView.Create(indicator, poker);
        _indicatorOfPokerView.gameObject.transform.localPosition = position;
    }

    private void ShowIndicatorOfPokerGroupView(PokerGroupView pokerGroupView, Vector3 position)
    {
        RemoveIndicatorOfPokerGroupView();

        _indicatorOfPokerGroupView = PokerGroupView.Create(indicator);
        // The indicator group is bound to the same group data as the real view.
        _indicatorOfPokerGroupView.Bind(pokerGroupView.Group);
        _indicatorOfPokerGroupView.SetCenterPosition(position);
    }

    private void RemoveIndicatorOfPokerView()
    {
        if (_indicatorOfPokerView == null) return;

        Destroy(_indicatorOfPokerView.gameObject);
        _indicatorOfPokerView = null;
    }

    private void RemoveIndicatorOfPokerGroupView()
    {
        if (_indicatorOfPokerGroupView == null) return;


        Destroy(_indicatorOfPokerGroupView.gameObject);
        _indicatorOfPokerGroupView = null;
    }

    private bool ContainsPoker(Poker poker)
    {
        return mGroups.Any(x => x.Group.ContainsPoker(poker));
    }

    private void UpdatePositionsOfPokerGroupView()
    {
        for (var i = 0; i < mGroups.Count; i++)
        {
            // Sibling index follows list position, so the hierarchy order matches mGroups.
            mGroups[i].gameObject.transform.SetSiblingIndex(i);
        }
    }

    public void Init(IEnumerable<Poker> pokers, bool animation = false)
    {
        Clear();
        var groups = GroupPokers(pokers);
        // Each group gets its own coroutine, with a delay of 0.2 s times its position (0.2, 0.4,
        // 0.6 ...). Add creates and appends its view before its first wait, so mGroups keeps the
        // order of groups.
        for (var index = 1; index <= groups.Count(); index++)
        {
            StartCoroutine(Add(groups[index - 1], animation, index * 0.2f));
        }
    }

    public void Clear()
    {
        // mGroups is replaced by a new empty list rather than cleared.
        mGroups = new List<PokerGroupView>();
        gameObject.ClearChild();
    }

    public void Remove(params Poker[] pokers)
    {
        if (pokers.IsNullOrBlank()) return;

        // Every card is tried against every group; a view is refreshed whenever its group reports
        // a removal, then emptied groups are destroyed.
        foreach (var pokerGroupView in mGroups)
        {
            foreach (var poker in pokers)
            {
                if (pokerGroupView.Group.RemovePoker(poker, true))
                    pokerGroupView.UpdateView();
            }
        }

        RemoveEmptyPokerGroupView();
    }

    private IEnumerator Add(PokerGroup groupData, bool animation = false, float delayTime = 0.2f)
    {
        if (mGroups.Count >= MaxCountOfPokerGroups)
        {
            yield return 1;
        }

        var pokerGroupView = PokerGroupView.Create(gameObject);
        pokerGroupView.Bind(groupData);
        mGroups.Add(pokerGroupView);
        if (animation)
        {
            // When animated, the view starts fully transparent, waits its delay, then fades in
            // over one second.
            var canvasGroup = pokerGroupView.gameObject.GetComponent<CanvasGroup>();
            canvasGroup.alpha = 0;
            yield return new WaitForSeconds(delayTime);
            if (canvasGroup != null)
            {
                canvasGroup.DOFade(1, 1f);
            }
        }

        yield return 1;
    }

    public void AddBankerPoker(Poker bankerPoker)
    {
        // First choice: a group with IsHomology or IsPair holding a card of the same ValueNumber
        // takes the banker card directly.
        var sameGroupViewWithBankerPoker = mGroups.Where(x => (x.Group.IsHomology || x.Group.IsPair) &&
                                                              x.Group.ContainsPoker(bankerPoker,
                                                                  p => p.ValueNumber == bankerPoker.ValueNumber))
            .FirstOrDefault();
        if (sameGroupViewWithBankerPoker != null)
        {
            sameGroupViewWithBankerPoker.Group.AddPokers(bankerPoker);
            sameGroupViewWithBankerPoker.UpdateView();
            return;
        }

        // Input is switched off, dropping any drag, while the card is being placed; every later
        // branch switches it back on.
        CanInputEnable = false;
        // With the row exactly full, the card is offered to the last group first and placed there
        // if accepted.
        if (mGroups.Count == MaxCountOfPokerGroups &&
            mGroups[9].Group.AddPokers(bankerPoker))
        {
            mGroups[9].UpdateView();
            CanInputEnable = true;
        }
        else
        {
            // Walks the groups from the right. Each single-card group is offered the card. The
            // first group with any other count stops the walk and gets a new group instead. If
            // every group holds one card and all refuse it, or there are no groups at all, the
            // card gets a new group too.
            int i = mGroups.Count - 1;
            for (; i >= 0; i--)
            {
                if (mGroups[i].Group.Count == 1)
                {
                    if (mGroups[i].Group.AddPokers(bankerPoker))
                    {
                        mGroups[i].UpdateView();
                        CanInputEnable = true;
                        break;
                    }
                }
                else
                {
                    StartCoroutine(Add(new PokerGroup(bankerPoker)));
                    CanInputEnable = true;
                    break;
                }
            }
            if (i < 0)
            {
                StartCoroutine(Add(new PokerGroup(bankerPoker)));
                CanInputEnable = true;
            }
        }
    }

    /// <summary>
    /// 牌组重新整理
    /// </summary>
    /// <param name="pokers"></param>
    /// <returns></returns>
    public static List<PokerGroup> GroupPokers(IEnumerable<Poker> pokers)
    {
        var result = new List<PokerGroup>();
        if (pokers.IsNullOrBlank())
            return result;

        // 将组按照牌的量从大到小排列，然后对数量大于1的组拆开纳入到pair
        var pairPokersGroup = pokers.GroupBy(item => new {item.Number, item.Type, King = item.IsKing ? 1 : 0},
                item => item)
            .OrderByDescending(g => g.Key.King)
            .ThenByDescending(g => g.Count())
            .ThenBy(g => g.Key.Number)
            .Select(g => g.Select(x => x).ToList());
        // 将数量为1的牌提取出来
        var notPairPokers = pairPokersGroup.Where(x => x.Count() == 1 && x.Any(y => y.Type != PokerType.King))
            .Select(x => x.FirstOrDefault()).Where(x => x != null).OrderBy(x => x.Type).ThenBy(x => x.Number).ToList();

        #region 同花

        // 将数量大于1的牌
        result.AddRange(pairPokersGroup.Where(x => x.Count() > 1 || x.Any(y => y.Type == PokerType.King))
            .Select(x => new PokerGroup(x)));

        // 大于等于1小于等于3的
        if (!notPairPokers.IsNullOrBlank())
        {
            // Four fixed triples are tried in turn: Big 1-2-3, Big 2-7-10, Little 1-2-3, Little
            // 2-7-10. A triple is taken only when all three are found, so a Big 2 goes to 1-2-3
            // before 2-7-10 is checked.
            var pattern = notPairPokers.Where(x =>
                x.Type == PokerType.Big && (x.Number == 1 || x.Number == 2 || x.Number == 3)).ToList();
            if (pattern.Count == 3)
            {
                result.Add(new PokerGroup(pattern));
                notPairPokers.RemoveAll(x => pattern.Contains(x));
            }

            pattern = notPairPokers.Where(x =>
                x.Type == PokerType.Big && (x.Number == 2 || x.Number == 7 || x.Number == 10)).ToList();
            if (pattern.Count == 3)
            {
                result.Add(new PokerGroup(pattern));
                notPairPokers.RemoveAll(x => pattern.Contains(x));
            }

            pattern = notPairPokers.Where(x =>
                x.Type == PokerType.Little && (x.Number == 1 || x.Number == 2 || x.Number == 3)).ToList();
            if (pattern.Count == 3)
            {
                result.Add(new PokerGroup(pattern));
                notPairPokers.RemoveAll(x => pattern.Contains(x));
            }

            pattern = notPairPokers.Where(x =>
                x.Type == PokerType.Little && (x.Number == 2 || x.Number == 7 || x.Number == 10)).ToList();
            if (pattern.Count == 3)
            {
                result.Add(new PokerGroup(pattern));
                notPairPokers.RemoveAll(x => pattern.Contains(x));
            }

            // Each two-card group takes one remaining single of the same Number, of any Type; for
            // example a pair of Big 4 plus a single Little 4 becomes a group of three.
            var pairs = result.Where(x => x.Count == 2).ToList();
            foreach (var item in pairs)
            {
                var single = notPairPokers.Where(x => x.Number == item[0].Number).FirstOrDefault();
                if (single == null) continue;
                item.AddPokers(single);
                notPairPokers.Remove(single);
            }

            // Remaining singles that share a Number across types are grouped together.
            var sameNumberGroups = notPairPokers
                .GroupBy(item => item.Number, item => item)
                .Where(g => g.Count() > 1)
                .Select(g => g.Select(x => x).ToList());
            foreach (var item in sameNumberGroups)
            {
                result.Add(new PokerGroup(item));
                notPairPokers.RemoveAll(x => item.Contains(x));
            }
        }

        #endregion

        #region 找顺子

        if (!notPairPokers.IsNullOrBlank())
        {
            List<Poker> series = new List<Poker>();
            // Scans the sorted singles for three of one Type with consecutive Numbers; on a match
            // the loop skips past all three. Example: Little 4, 5, 6, 8 gives 4-5-6 and leaves 8.
            for (int i = 0, j = notPairPokers.Count; i < j; i++)
            {
                // Stops once fewer than three cards remain from position i.
                if (i >= j - 2) break;
                var p1 = notPairPokers[i];
                var p2 = notPairPokers[i + 1];
                var p3 = notPairPokers[i + 2];
                if (p1.Type == p2.Type && p1.Type == p3.Type &&
                    p1.Number == p2.Number - 1 &&
                    p2.Number == p3.Number - 1)
                {
                    series.AddRange(notPairPokers.Skip(i).Take(3));
                    i = i + 2;
                }
            }

            notPairPokers.RemoveAll(x => series.Contains(x));

            // Runs were collected in order, so taking three at a time rebuilds each run as its own
            // group.
            while (!series.IsNullOrBlank())
            {
                var three = series.Take(3);
                result.Add(new PokerGroup(three));
                series.RemoveAll(x => three.Contains(x));
            }

            // Leftover singles are chunked in threes in sorted order; the last chunk may hold one
            // or two cards.
            while (!notPairPokers.IsNullOrBlank())
            {
                var three = notPairPokers.Take(3);
                result.Add(new PokerGroup(three));
                notPairPokers.RemoveAll(x => three.Contains(x));
            }
        }

        #endregion


        // Past the group limit, the first ten groups are kept. Each extra group's cards are merged
        // into the rightmost kept group holding fewer than three cards, found again for each extra
        // group. Example: with 12 groups, groups 11 and 12 are both folded into kept groups.
        if (result.Count > MaxCountOfPokerGroups)
        {
            var capped = new List<PokerGroup>();
            for (int i = 0; i < result.Count; i++)
            {
                if (i < MaxCountOfPokerGroups)
                    capped.Add(result[i]);
                else
                {
                    var lastPokerGroup = capped.FindLast(x=>x.Count<3);
                    
                    lastPokerGroup.AddPokers(result[i].mPokers.ToArray());
                }
            }

            result = capped;
        }

        return result;
    }
}
