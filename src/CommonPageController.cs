/*
 * Flips horizontally between a fixed set of page GameObjects, using the prev/next buttons and
 * horizontal swipes. Unlike the list controller, it does not rebuild any content: it only moves
 * existing pages on and off screen with slide tweens based at the origin and the container panel's
 * width. Initialize switches every page on, places pages before the current one off to the left
 * and the rest off to the right, then centres the current page. canSwipeLastPage allows one extra
 * swipe past the last page, which slides that page away with nothing following it. Each page turn
 * unlocks m_exclusive when its last tween ends.
 */
using System;
using System.Linq;
public class CommonPageController
{
    #region property
    private bool m_locked;
    public bool IsLocked
    {
        get { return m_locked; }
        set { m_locked = value; }
    }

    private UIButton m_prevButton;
    private UIButton m_nextButton;

    /// <summary>
    /// Optional. When set, swipes that start outside this rectangle's screen area are ignored.
    /// </summary>
    public UIRect SwipeAreaRect;

    private SwipeDetector m_swipeDetector;

    private UIPanel m_containerPanel;

    private UnityEngine.GameObject m_tweenSlideOutLeft;
    private UnityEngine.GameObject m_tweenSlideInLeft;

    /// <summary>
    /// 1-based. It can reach LastPage + 1 only when canSwipeLastPage is true.
    /// </summary>
    private int m_currentPage = 1;

    public int CurrentPage
    {
        get { return m_currentPage; }
    }

    private int m_lastPage;

    public int LastPage
    {
        get { return m_lastPage; }
    }

    private UnityEngine.GameObject[] m_pages;

    private ExclusiveAction m_exclusive = new ExclusiveAction();

    private UnityEngine.Camera m_camera;
    #endregion

    /// <summary>
    /// When isOverrideButton is false, the buttons are neither wired nor shown or hidden here, and
    /// the caller can drive the public OnPrevClick and OnNextClick itself.
    /// </summary>
    private bool m_isOverrideButton;
    private bool m_canSwipeLastPage;

    public CommonPageController(UIButton prevButton, UIButton nextButton, UIPanel containerPanel, bool isOverrideButton = true, bool canSwipeLastPage = false)
    {
        m_prevButton = prevButton;
        m_nextButton = nextButton;
        m_containerPanel = containerPanel;
        m_isOverrideButton = isOverrideButton;
        m_canSwipeLastPage = canSwipeLastPage;

        //リストはCommonListController<T>を親に持つスクロールビューとフルスクリーンスイープ領域
        //の二つが同時に操作されるため、イベントが通知されて欲しくない対象に通知されてしまう状態になる。
        //したがってListコンポーネントとフルスクリーンスイープ用のレイヤーは分ける必要がある。
        var layer = m_containerPanel.gameObject.layer;

        m_camera = GameObjectUtil.GetCameraForLayer(layer);

        m_swipeDetector = UnityEngine.Object.FindObjectOfType<SwipeDetector>();
        if (m_swipeDetector == null)
        {
            var sd = new UnityEngine.GameObject("_SwipeDetector(generated)");
            m_swipeDetector = sd.AddComponent<SwipeDetector>();

            m_swipeDetector.minDistance = 200;
        }

        m_tweenSlideOutLeft = TweenManager.InstantiateTweenSource("SlideOutLeft");
        var to = m_tweenSlideOutLeft.GetComponent<TweenPosition>();
        // The tweens are built relative to the origin. For example, a width of 720 sends a page
        // out to (-720,0) and brings one in from (720,0).
        to.from = UnityEngine.Vector3.zero;
        to.to = to.from + new UnityEngine.Vector3(-m_containerPanel.width, 0, 0);

        m_tweenSlideInLeft = TweenManager.InstantiateTweenSource("SlideInLeft");
        var ti = m_tweenSlideInLeft.GetComponent<TweenPosition>();
        ti.to = UnityEngine.Vector3.zero;
        ti.from = ti.to + new UnityEngine.Vector3(m_containerPanel.width, 0, 0);
        if (isOverrideButton)
        {
            EventDelegate.Set(m_prevButton.onClick, m_exclusive.WrapEventDelegate(() => OnPrevClick()));
            EventDelegate.Set(m_nextButton.onClick, m_exclusive.WrapEventDelegate(() => OnNextClick()));
        }
    }

    Gesture.SwipeEndHandler m_wrappedHandler;

    public void Initialize(UnityEngine.GameObject[] pages, int initialPage = 1)
    {
        m_wrappedHandler = m_exclusive.WrapSwipeHandler(OnSwipeEnd);
        // The handler is added to a multicast event, so DetachEventHandler must remove this same
        // instance. Each Initialize stores a new instance.
        Gesture.onSwipeEndE += m_wrappedHandler;

        // For example, with 3 pages and initialPage 2, page 0 goes left and pages 1 and 2 go
        // right, and then page 1 is moved to the centre.
        m_currentPage = initialPage;
        m_lastPage = pages.Length;

        m_pages = pages;

        foreach (var page in m_pages)
        {
            page.SetActive(true);
        }

        PrepareTweenPage();

        var ti = m_tweenSlideInLeft.GetComponent<TweenPosition>();
        m_pages[m_currentPage - 1].transform.localPosition = ti.to;
    }

    public void DetachEventHandler()
    {
        Gesture.onSwipeEndE -= m_wrappedHandler;
    }


    /// <summary>
    /// Applies the same lock, distance and area checks as the list controller. A rightward swipe
    /// goes back and a leftward one goes forward.
    /// </summary>
    private void OnSwipeEnd(SwipeInfo info)
    {
        if (this.m_locked)
        {
            m_exclusive.Unlock();
            return;
        }

        if (Math.Abs(info.direction.x) < m_swipeDetector.minDistance)
        {
            m_exclusive.Unlock();
            return;
        }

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
    }

    /// <summary>
    /// Returns false, and unlocks, when locked or on page 1. Normally the current page slides
    /// right, the layout is rebuilt and the previous page slides in from the left.
    /// </summary>
    public bool OnPrevClick()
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

        var current = m_currentPage;
        m_currentPage--;
        // After a swipe past the end (for example, page 4 of 3), there is no page object to slide
        // away, so only the last page is laid out and slid back in.
        if (current > m_lastPage)
        {
            PrepareTweenPage();
            TweenManager.PlayTween(m_pages[m_currentPage - 1], m_tweenSlideOutLeft, false, false, () =>
            {
                m_exclusive.Unlock();
            });
            return true;
        }
        TweenManager.PlayTween(m_pages[current - 1], m_tweenSlideInLeft, false, false, () =>
        {
            PrepareTweenPage();
            TweenManager.PlayTween(m_pages[m_currentPage - 1], m_tweenSlideOutLeft, false, false, () =>
            {
                m_exclusive.Unlock();
            });
        });
        return true;
    }

    public bool OnNextClick()
    {
        if (this.m_locked)
        {
            m_exclusive.Unlock();
            return false;
        }

        // At the last page, the move is allowed only with canSwipeLastPage, and never beyond
        // LastPage + 1. For example, with 3 pages it goes 3 → 4, page 3 slides out and nothing
        // slides in.
        if (m_currentPage >= m_lastPage)
        {
            if (!this.m_canSwipeLastPage || m_currentPage > m_lastPage)
            {
                m_exclusive.Unlock();
                return false;
            }
        }

        var current = m_currentPage;
        m_currentPage++;
        TweenManager.PlayTween(m_pages[current - 1], m_tweenSlideOutLeft, true, false, () =>
        {
            // The next page slides in only if it exists. Past the end, the turn simply unlocks.
            if (m_currentPage <= m_lastPage)
            {
                PrepareTweenPage();
                TweenManager.PlayTween(m_pages[m_currentPage - 1], m_tweenSlideInLeft, true, false, () =>
                {
                    m_exclusive.Unlock();
                });
            }
            else
            {
                m_exclusive.Unlock();
            }
        });
        return true;
    }

    /// <summary>
    /// Shows or hides the buttons for the current page. It then puts pages from the current one
    /// onward at the slide-in start (right) and earlier pages at the slide-out end (left), so the
    /// current page is still off screen until a tween or Initialize moves it.
    /// </summary>
    private void PrepareTweenPage()
    {
        if (m_isOverrideButton)
        {
            m_prevButton.gameObject.SetActive(m_currentPage > 1);
            m_nextButton.gameObject.SetActive(m_currentPage < m_lastPage);
        }

        var from = m_tweenSlideInLeft.GetComponent<TweenPosition>().from;
        var to = m_tweenSlideOutLeft.GetComponent<TweenPosition>().to;

        var activeIndex = m_currentPage - 1;

        for (int i = 0; i < m_pages.Length; i++)
        {
            if (activeIndex <= i)
            {
                m_pages[i].transform.localPosition = from;
            }
            else
            {
                m_pages[i].transform.localPosition = to;
            }
        }
    }
}
