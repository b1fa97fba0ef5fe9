/*
 * Pages a UIGrid through data supplied by two callbacks. The retrieval callback returns a page's
 * items and the last page number, and the page-changed coroutine lays those items out. Prev/next
 * clicks and horizontal swipes run through an ExclusiveAction, and each handler calls Unlock on
 * every path. Unlock runs at once when a request is rejected, or after ProceedPageChange finishes.
 * FirstPage installs the swipe handler and loads page 1, and until a retrieval runs the last page
 * stays 0. Coroutines run on the grid's MonoBehaviour.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PagenateController<T>{
    private bool m_locked = false;
    /// <summary>
    /// When this is set, swipes that start outside this widget's screen rectangle are ignored. When
    /// it is null, swipes are accepted anywhere.
    /// </summary>
    public UIRect SwipeAreaRect = null;
    private ExclusiveAction m_exclusive = new ExclusiveAction();

    private UIButton m_prevButton;
    private UIButton m_nextButton;
    private UIGrid m_targetGrid;

    private SwipeDetector m_swipeDetector;
    private UIPanel m_panel;
    private GameObject m_tweenSlideOutLeft;
    private GameObject m_tweenSlideInLeft;
    /// <summary>
    /// Pages are 1-based, and the last page is 0 until a retrieval reports it.
    /// </summary>
    private int m_currentPage = 1;
    private int m_lastPage = 0;
    private T m_fixedItem;

    /// <summary>
    /// This is called with a page number and a completion callback that must receive the page's
    /// items and the last page number. ProceedPageChange waits frame by frame until that callback
    /// runs.
    /// </summary>
    private Action<int, Action<T[], int>> m_pageRetreveFunc;
    /// <summary>
    /// This returns a coroutine that lays out the given page's items. When it is null, no retrieval
    /// happens.
    /// </summary>
    private Func<int, T[], IEnumerator> m_onPageChanged;

    private Camera m_camera;

    public PagenateController(UIButton prevButton, UIButton nextButton, UIGrid targetGrid, Action<int, Action<T[], int>> pageRetreveFunc, Func<int, T[], IEnumerator> pageChangedCallback)
    {
        m_prevButton = prevButton;
        m_nextButton = nextButton;
        m_targetGrid = targetGrid;

        var layer = m_targetGrid.gameObject.layer;
        Debug.Log("*** layer : " + layer);
        Debug.Log("*** layer name : " + LayerMask.LayerToName(layer));
        Debug.Log("*** layer mask : " + LayerMask.GetMask(LayerMask.LayerToName(layer)));
        // This camera is later used to project the swipe area into screen coordinates.
        m_camera = GameObjectUtil.GetCameraForLayer(layer);
        
        // An existing SwipeDetector is reused if there is one; otherwise a new one is created.
        // OnSwipeEnd also uses its minDistance as the horizontal threshold.
        m_swipeDetector = UnityEngine.Object.FindObjectOfType<SwipeDetector>();
        if (m_swipeDetector == null) {
            var detector = new GameObject("_SwipeDetector(generated)");
            m_swipeDetector = detector.AddComponent<SwipeDetector>();
            m_swipeDetector.minDistance = 200;
        }
        
        m_panel = m_targetGrid.GetComponentInParent<UIPanel>();
        
        m_tweenSlideOutLeft = TweenManager.InstantiateTweenSource("SlideOutLeft");
        var outTweenPosition = m_tweenSlideOutLeft.GetComponent<TweenPosition>();
        outTweenPosition.from = m_targetGrid.transform.localPosition;
        // For example, with the grid at x=0 and a panel 640 wide, the out tween moves from 0 to
        // -640 and the in tween moves from 640 to 0.
        outTweenPosition.to = outTweenPosition.from - new Vector3(m_panel.width, 0);
        
        m_tweenSlideInLeft = TweenManager.InstantiateTweenSource("SlideInLeft");
        var inTweenPosition = m_tweenSlideInLeft.GetComponent<TweenPosition>();
        inTweenPosition.to = m_targetGrid.transform.localPosition;
        inTweenPosition.from = inTweenPosition.to + new Vector3(m_panel.width, 0);
        
        // Set replaces any handlers already on onClick.
        EventDelegate.Set(m_prevButton.onClick, m_exclusive.WrapEventDelegate(() => OnPrevClick()));
        EventDelegate.Set(m_nextButton.onClick, m_exclusive.WrapEventDelegate(() => OnNextClick()));
        
        m_pageRetreveFunc = pageRetreveFunc;
        m_onPageChanged = pageChangedCallback;
    }

    public int LastPage
    {
        get{
            return m_lastPage;
        }
    }

    public T FixedItem
    {
        get{ 
            return m_fixedItem;
        }
        set{
            m_fixedItem = value;
        }
    }

    public ExclusiveAction ExclusiveObject
    {
        get{
            return m_exclusive;
        }
    }

    public int CurrentPage
    {
        set{
            m_currentPage = value;
        }
        get{
            return m_currentPage;
        }
    }

    public void FirstPage(Action callback = null)
    {
        // This handler is global, and only DetachEventHandler clears it.
        Gesture.SetSwipeHandler(m_exclusive.WrapSwipeHandler(OnSwipeEnd));
        m_currentPage = 1;
        // The lock is taken before loading, so input stays blocked until page 1 is laid out. The
        // lock is released before the callback runs.
        m_exclusive.Lock();
        m_targetGrid.StartCoroutine(ProceedPageChange(() => {
			m_exclusive.Unlock();
            if (callback != null)
            {
                callback();
            }
        }));
    }

    public void Redraw()
    {
        // Reloads the current page without changing its number.
        m_exclusive.Lock();
        m_targetGrid.StartCoroutine(ProceedPageChange(() => {
			m_exclusive.Unlock();
        }));
    }

    public void Clear()
    {
        GameObjectUtil.ClearGrid(m_targetGrid);
    }

    public void DetachEventHandler()
    {
        Gesture.SetSwipeHandler(null);
    }

    private void OnSwipeEnd(SwipeInfo info)
    {
        if (m_locked)
        {
            m_exclusive.Unlock();
            return;
        }

        // direction.x is compared against the detector's distance. With 200, a 150-pixel swipe is
        // dropped.
        if (Math.Abs(info.direction.x) < m_swipeDetector.minDistance)
        {
            m_exclusive.Unlock();
            return;
        }

        // The check treats corners 0 and 2 as the minimum and maximum screen x and y of the area.
        if(SwipeAreaRect != null)
        {
            Vector3 leftTop     = SwipeAreaRect.worldCorners[0];
            Vector3 rightBottom = SwipeAreaRect.worldCorners[2];
            
            Vector3 screenLeftTop     = m_camera.WorldToScreenPoint(leftTop);
            Vector3 screenRightBottom = m_camera.WorldToScreenPoint(rightBottom);
            
            if ((info.startPoint.x < screenLeftTop.x) || (screenRightBottom.x < info.startPoint.x) ||
                (info.startPoint.y < screenLeftTop.y) || (screenRightBottom.y < info.startPoint.y) ) {
                m_exclusive.Unlock();
                return;
            }
        }
        
        // A rightward swipe goes to the previous page and a leftward swipe goes to the next page.
        if (info.direction.x >= 1f)
        {
            var proceed = OnPrevClick();
            if (proceed)
            {
                // The sound plays only when the page actually changes.
                SoundManager.Instance.PlaySE("SE_003");
            }
        }
        else if (info.direction.x <= -1f)
        {
            var proceed = OnNextClick();
            if (proceed)
            {
                SoundManager.Instance.PlaySE("SE_003");
            }
        }
        else
        {
            // This branch is reachable only when minDistance is below 1.
            m_exclusive.Unlock();
        }
    }
        
    private bool OnPrevClick()
    {
        if (m_locked)
        {
            m_exclusive.Unlock();
            return false;
        }

        // On page 1 this releases the lock and returns false, so no sound plays.
        if (m_currentPage <= 1)
        {
            m_exclusive.Unlock();
            return false;
        }

        m_currentPage--;
        m_targetGrid.StartCoroutine(ProceedPageChange(() => {
			m_exclusive.Unlock();
        }));
        return true;
    }

    private bool OnNextClick()
    {
        if (m_locked)
        {
            m_exclusive.Unlock();
            return false;
        }

        // This also rejects next before any page has loaded, because the last page is still 0.
        if (m_currentPage >= m_lastPage)
        {
            m_exclusive.Unlock();
            return false;
        }

        m_currentPage++;
        m_targetGrid.StartCoroutine(ProceedPageChange(() => {
			m_exclusive.Unlock();
        }));
        return true;
    }

    IEnumerator ProceedPageChange(Action callback = null)
    {
        // Both buttons are hidden during loading so they cannot be clicked mid-retrieval.
        m_prevButton.gameObject.SetActive(false);
        m_nextButton.gameObject.SetActive(false);
        
        if (m_onPageChanged != null)
        {
            bool isRetreved = false;
            T[] pageItems = null;
            // The callback may run immediately or in a later frame. If it is never invoked, this
            // coroutine never finishes and the lock is never released.
            m_pageRetreveFunc(m_currentPage, (items, last) =>
                              {
                pageItems = items;
                m_lastPage = last;
                
                isRetreved = true;
            });
            while (isRetreved == false)
            {
                yield return null;
            }
            
            // Example: page 1 of 3 shows only next, and page 3 of 3 shows only prev.
            m_prevButton.gameObject.SetActive(m_currentPage > 1);
            m_nextButton.gameObject.SetActive(m_currentPage < m_lastPage);
            
            IEnumerator coroutine = m_onPageChanged(m_currentPage, pageItems);
            // The layout coroutine must finish before the callback releases the lock.
            yield return m_targetGrid.StartCoroutine(coroutine);
        }
        else
        {
            // Without a page-changed callback, retrieval is skipped and both buttons stay hidden.
            yield return null;
        }

        if (callback != null)
        {
            callback();
        }
    }
}
