/*
 * Splits an array of T into pages and feeds one page at a time to a caller-supplied coroutine that
 * fills a UIGrid. Pages are turned by the prev/next buttons or by horizontal swipes. The
 * constructor wires the buttons, finds or creates a SwipeDetector and builds slide tweens from the
 * grid's position and the panel's width. Initialize must follow: it stores the list and the
 * callback, registers the swipe handler, computes the page count and loads page 1. A page turn
 * runs a slide-out tween, then ProceedPageChange, then a slide-in tween, and unlocks m_exclusive
 * only at the end. A FixedItem, if set, is pinned to the first slot of every page.
 */
using System;
using System.Linq;
using System.Collections;

public class CommonListController<T>
{
    #region property
    /// <summary>
    /// While locked, swipes and button presses are ignored, but m_exclusive is still unlocked so
    /// that later input is accepted.
    /// </summary>
    private bool m_locked;
    public bool IsLocked
    {
        get { return m_locked; }
        set { m_locked = value; }
    }

    private UIButton m_prevButton;
    private UIButton m_nextButton;
    private UIGrid m_targetGrid;

    /// <summary>
    /// Optional. When set, swipes that start outside this rectangle's screen area are ignored.
    /// </summary>
    public UIRect SwipeAreaRect;

    private SwipeDetector m_swipeDetector;

    private UIPanel m_panel;

    private UnityEngine.GameObject m_tweenSlideOutLeft;
    private UnityEngine.GameObject m_tweenSlideInLeft;

    private int m_itemsPerPage = 10;

    public int ItemsPerPage
    {
        get { return m_itemsPerPage; }
    }

    /// <summary>
    /// Zero until Initialize runs. After that it is at least 1, even for an empty list.
    /// </summary>
    private int m_lastPage = 0;
    public int LastPage
    {
        get { return m_lastPage; }
    }

    private int m_currentPage = 1;
    private T[] m_list;

    public int Length
    {
        get
        {
            return m_list.Length;
        }
    }

    public T[] SourceList
    {
        get
        {
            return m_list;
        }
    }

    /// <summary>
    /// Must be set before Initialize, because it changes both the page count and the page contents.
    /// </summary>
    private T m_fixedItem;
    public T FixedItem
    {
        get
        {
            return m_fixedItem;
        }
        set
        {
            m_fixedItem = value;
        }
    }

    /// <summary>
    /// Button and swipe handlers run through these wrappers. Each path out of a handler calls
    /// Unlock, either at once or after the last tween of a page turn.
    /// </summary>
    private ExclusiveAction m_exclusive = new ExclusiveAction();
    /// <summary>
    /// Receives the 1-based page number and that page's items, and returns a coroutine that the
    /// controller waits on before the slide-in.
    /// </summary>
    private System.Func<int, T[], System.Collections.IEnumerator> m_onPageChanged;
    #endregion

    private UnityEngine.Camera m_camera;

    public CommonListController(UIButton prevButton, UIButton nextButton, UIGrid targetGrid, int itemsPerPage)
    {
        m_prevButton = prevButton;
        m_nextButton = nextButton;
        m_targetGrid = targetGrid;
        m_itemsPerPage = itemsPerPage;

        //リストはCommonListController<T>を親に持つスクロールビューとフルスクリーンスイープ領域
        //の二つが同時に操作されるため、イベントが通知されて欲しくない対象に通知されてしまう状態になる。
        //したがってListコンポーネントとフルスクリーンスイープ用のレイヤーは分ける必要がある。
        //またListコンポーネントの親にあるUIPanelのレイヤーとListコンポーネント自身のレイヤーは一致させる必要があるので注意。
        var layer = m_targetGrid.gameObject.layer;
        UnityEngine.Debug.Log("*** layer : " + layer);
        UnityEngine.Debug.Log("*** layer name : " + UnityEngine.LayerMask.LayerToName(layer));
        UnityEngine.Debug.Log("*** layer mask : " + UnityEngine.LayerMask.GetMask(UnityEngine.LayerMask.LayerToName(layer)));

        // The camera that renders the grid's layer. It is used to project SwipeAreaRect to screen
        // space.
        m_camera = GameObjectUtil.GetCameraForLayer(layer);

        // Reuses any SwipeDetector in the scene, or creates one with minDistance 200. That same
        // minDistance is the threshold in OnSwipeEnd.
        m_swipeDetector = UnityEngine.Object.FindObjectOfType<SwipeDetector>();
        if (m_swipeDetector == null)
        {
            var sd = new UnityEngine.GameObject("_SwipeDetector(generated)");
            m_swipeDetector = sd.AddComponent<SwipeDetector>();

            m_swipeDetector.minDistance = 200;
        }

        m_panel = m_targetGrid.GetComponentInParent<UIPanel>();

        // Slide-out moves the grid left by one panel width, and slide-in brings it from one width
        // to the right back to its start. For example, a grid at (0,0) with a panel width of 720
        // goes out to (-720,0) and comes in from (720,0).
        m_tweenSlideOutLeft = TweenManager.InstantiateTweenSource("SlideOutLeft");
        var to = m_tweenSlideOutLeft.GetComponent<TweenPosition>();
        to.from = m_targetGrid.transform.localPosition;
        to.to = to.from + new UnityEngine.Vector3(-m_panel.width, 0, 0);

        m_tweenSlideInLeft = TweenManager.InstantiateTweenSource("SlideInLeft");
        var ti = m_tweenSlideInLeft.GetComponent<TweenPosition>();
        ti.to = m_targetGrid.transform.localPosition;
        ti.from = ti.to + new UnityEngine.Vector3(m_panel.width, 0, 0);

        // EventDelegate.Set replaces any onClick handlers already on the buttons.
        EventDelegate.Set(m_prevButton.onClick, m_exclusive.WrapEventDelegate(() => OnPrevClick()));
        EventDelegate.Set(m_nextButton.onClick, m_exclusive.WrapEventDelegate(() => OnNextClick()));
    }

    Gesture.SwipeEndHandler m_wrappedHandler;

    public void Initialize(T[] allList, System.Func<int, T[], System.Collections.IEnumerator> pageChangedCallback)
    {
        m_wrappedHandler = m_exclusive.WrapSwipeHandler(OnSwipeEnd);
        Gesture.SetSwipeHandler(m_wrappedHandler);

        m_currentPage = 1;
        // With a fixed item, one slot per page is taken. For example, 10 per page with 25 items
        // gives ceil(25/10) = 3 pages, or ceil(25/9) = 3 with a fixed item, while 28 items give 3
        // or 4. An empty list gives 0, which the next line raises to 1.
        if (m_fixedItem != null)
        {
            m_lastPage = (int)Math.Ceiling(allList.Length / (double)(this.m_itemsPerPage - 1));
        }
        else
        {
            m_lastPage = (int)Math.Ceiling(allList.Length / (double)this.m_itemsPerPage);
        }

        m_lastPage = Math.Max(1, m_lastPage);

        this.m_list = allList;
        m_onPageChanged = pageChangedCallback;

        // Loads page 1 in a coroutine on the grid's MonoBehaviour, without any tween.
        m_targetGrid.StartCoroutine(ProceedPageChange());
    }

    /// <summary>
    /// Clears the global swipe handler. Call this when the list goes away, so that swipes stop
    /// reaching this controller.
    /// </summary>
    public void DetachEventHandler()
    {
        Gesture.SetSwipeHandler(null);
    }


    private void OnSwipeEnd(SwipeInfo info)
    {
        if (this.m_locked)
        {
            m_exclusive.Unlock();
            return;
        }

        // Swipes whose horizontal distance is below the detector's minimum (200 for a generated
        // detector) are ignored.
        if (Math.Abs(info.direction.x) < m_swipeDetector.minDistance)
        {
            m_exclusive.Unlock();
            return;
        }

        // Corners 0 and 2 are the rectangle's bottom-left and top-right. They are projected to the
        // screen, and the swipe's start point must lie between them on both axes.
        if (SwipeAreaRect != null)
        {
            var a = SwipeAreaRect.worldCorners[0];
            var b = SwipeAreaRect.worldCorners[2];
            var sa = m_camera.WorldToScreenPoint(a);
            var sb = m_camera.WorldToScreenPoint(b);

            if (info.startPoint.x < sa.x
                || sb.x < info.startPoint.x
                || info.startPoint.y < sa.y
                || sb.y < info.startPoint.y)
            {
                m_exclusive.Unlock();
                return;
            }
        }

        // A swipe to the right goes to the previous page and a swipe to the left to the next one.
        // The sound plays only when the page actually changed.
        if (info.direction.x >= 1)
        {
            if (this.OnPrevClick())
            {
                SoundManager.Instance.PlaySE("SE_003");
            }
            return;
        }
        else if (info.direction.x <= -1)
        {
            if (this.OnNextClick())
            {
                SoundManager.Instance.PlaySE("SE_003");
            }
            return;
        }

        m_exclusive.Unlock();
    }

    /// <summary>
    /// Returns false, and unlocks at once, when locked or already on page 1. Otherwise it plays the
    /// same two tweens as OnNextClick in the opposite order with the third argument false,
    /// reloading the page between them, and returns true.
    /// </summary>
    private bool OnPrevClick()
    {
        if (this.m_locked)
        {
            m_exclusive.Unlock();
            return false;
        }

        if (m_currentPage <= 1)
        {
            m_exclusive.Unlock();
            return false;
        }
        // The page number changes before the tweens start, so ProceedPageChange reads the new
        // page.
        m_currentPage--;
        TweenManager.PlayTween(m_targetGrid.gameObject, m_tweenSlideInLeft, false, false, () => {
            m_targetGrid.StartCoroutine(ProceedPageChange(() =>
            {
                TweenManager.PlayTween(m_targetGrid.gameObject, m_tweenSlideOutLeft, false, false, () =>
                {
                    m_exclusive.Unlock();
                });
            }));
        });
        return true;
    }

    /// <summary>
    /// Returns false, and unlocks at once, when locked or already on the last page. Otherwise it
    /// slides out, loads the next page, slides in and unlocks.
    /// </summary>
    private bool OnNextClick()
    {
        if (this.m_locked)
        {
            m_exclusive.Unlock();
            return false;
        }

        if (m_currentPage >= m_lastPage)
        {
            m_exclusive.Unlock();
            return false;
        }

        m_currentPage++;

        TweenManager.PlayTween(m_targetGrid.gameObject, m_tweenSlideOutLeft, true, false, () => {
            m_targetGrid.StartCoroutine(ProceedPageChange(() =>
            {
                TweenManager.PlayTween(m_targetGrid.gameObject, m_tweenSlideInLeft, true, false, () =>
                {
                    m_exclusive.Unlock();
                });
            }));
        });
        return true;
    }

    /// <summary>
    /// Updates the button visibility first. It then cuts out the current page, waits for the
    /// caller's coroutine to finish and finally runs the callback, which is how the tween chain
    /// continues.
    /// </summary>
    private IEnumerator ProceedPageChange(System.Action callback = null)
    {
        m_prevButton.gameObject.SetActive(m_currentPage > 1);
        m_nextButton.gameObject.SetActive(m_currentPage < m_lastPage);

        if (m_onPageChanged != null)
        {
            // Works on a copy of the list, so the page cut is taken from a fresh array each time.
            var allItems = m_list.ToArray();
            T[] pageItems;
            if (m_fixedItem != null)
            {
                // With ItemsPerPage 10, Paginate takes pages of 9, and the result is grown to 10
                // with the fixed item at index 0. An empty page still yields the fixed item alone.
                var items = allItems.Paginate(m_itemsPerPage - 1, m_currentPage);
                pageItems = new T[items.Length + 1];
                pageItems[0] = m_fixedItem;
                if (items.Length > 0)
                {
                    Array.Copy(items, 0, pageItems, 1, items.Length);
                }
            }
            else
            {
                pageItems = allItems.Paginate(m_itemsPerPage, m_currentPage);
            }
            var coroutine = m_onPageChanged.Invoke(m_currentPage, pageItems);
            yield return m_targetGrid.StartCoroutine(coroutine);
        }
        else
        {
            // With no page callback, it waits one frame before running the callback.
            yield return null;
        }

        if (callback != null)
        {
            callback();
        }
    }
}
