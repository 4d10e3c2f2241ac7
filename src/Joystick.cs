/*
 * Implements an on-screen joystick: pointer events on this rect move the mStick knob, and each
 * position becomes a unit direction m_dir and a distance mLen from this RectTransform's centre.
 * OnPointerDown activates it and raises onActive, OnDrag clamps the knob to mRadius and raises
 * onMove on every drag event, and OnPointerUp recentres it and raises onDisActive. OnDisable and
 * DisActive perform the same reset outside the pointer flow, raising onDisActive only when the
 * stick was active. Start must run before any pointer event, since it caches both transforms and
 * the radius.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using lormeRel;

public class JoyStick : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
{
    public GameObject mStick;
    private float mRadius;

    private RectTransform selfTransform;
    private RectTransform stickTransform;

    private Vector2 originPosition;

    /// <summary>
    /// Unit direction from the centre to the knob, or zero when released or when a drag point can't
    /// be mapped.
    /// </summary>
    public Vector2 m_dir;

    private bool mIsActive;

    private float mLen; // 摇杆到中心的距离长度

    public event stickOnActive onActive;
    public event stickMove onMove;
    public event stickOnDisActive onDisActive;

    /// <summary>
    /// Setting it raises no event; only the pointer handlers and the two resets fire the callbacks.
    /// </summary>
    public bool isActive
    {
        get { return mIsActive; }
        set
        {
            mIsActive = value;
        }
    }


    void Start()
    {
        selfTransform = this.GetComponent<RectTransform>();
        originPosition = selfTransform.anchoredPosition;
        stickTransform = mStick.GetComponent<RectTransform>();
        // Travel limit is half the base's width minus half the knob's, so a 200-wide base and a
        // 60-wide knob give 70, keeping the knob's edge inside the base.
        mRadius = selfTransform.sizeDelta.x / 2 - stickTransform.sizeDelta.x / 2;

        m_dir = Vector2.zero;
        mLen = 0f;
        isActive = false;
    }

    void OnDisable()
    {
        GameObject Controller = mStick;
        
        if(Controller == null)
        {
            
            return;
        }
       
        RectTransform rect = Controller.GetComponent<RectTransform>();
        if (rect == null || stickTransform == null)
        {
          
            return;
        }
        stickTransform.anchoredPosition = Vector2.zero;
        m_dir = Vector2.zero;
        mLen = 0f;
        // Checking mIsActive keeps a stick that was already released from raising onDisActive a
        // second time.
        if (mIsActive && onDisActive != null)
            onDisActive();
        isActive = false;
        return;
    }

    /// <summary>
    /// Same reset as OnDisable, for callers that release the stick in code.
    /// </summary>
    public void DisActive()
    {

        GameObject Controller = mStick;

        if (Controller == null)
        {

            return;
        }

        RectTransform rect = Controller.GetComponent<RectTransform>();
        if (rect == null || stickTransform == null)
        {

            return;
        }
        stickTransform.anchoredPosition = Vector2.zero;
        m_dir = Vector2.zero;
        mLen = 0f;
        if (mIsActive && onDisActive != null)
            onDisActive();
        isActive = false;
        return;
    }

    public float getLength()
    {
        return mLen;
    }

    /// <summary>
    /// 摇杆边缘半径
    /// </summary>
    /// <returns></returns>
    public float Radius()
    {
        return mRadius;
    }

    /// <summary>
    /// 摇杆点半径
    /// </summary>
    /// <returns></returns>
    public float getPointRadius()
    {
        return stickTransform.sizeDelta.x / 2;
    }


    #region IPointerDownHandler接口
    public void OnPointerDown(PointerEventData eventData)
    {
        Vector2 localPosition;

           // The knob jumps straight to the press point in local space; clamping to mRadius
           // happens in OnDrag.
           RectTransformUtility.ScreenPointToLocalPointInRectangle(selfTransform, eventData.pressPosition, eventData.pressEventCamera, out localPosition);
        stickTransform.anchoredPosition = localPosition;
        m_dir = localPosition.normalized;
        mLen = localPosition.magnitude;
        isActive = true;
        if (onActive != null)
            onActive();
     
        return;
    }
    #endregion

    #region IPointerUpHandler接口
    public void OnPointerUp(PointerEventData eventData)
    {
        RectTransform Controller = mStick.GetComponent<RectTransform>();
        stickTransform.anchoredPosition = Vector2.zero;
        m_dir = Vector2.zero;
        mLen = 0f;
        // Fires onDisActive whether or not isActive was set, unlike the two reset methods.
        if(onDisActive != null)
             onDisActive();
        isActive = false;
    }
    #endregion

    #region IDragHandler接口
    public void OnDrag(PointerEventData eventData)
    {
        Vector2 localPosition = Vector2.zero;
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(selfTransform, eventData.position, eventData.pressEventCamera, out localPosition))
        {
            // A drag to (140, 0) with mRadius 70 is pulled back to (70, 0), giving m_dir (1, 0)
            // and mLen 70.
            if (localPosition.magnitude > mRadius)
                localPosition = localPosition.normalized * mRadius;
            stickTransform.anchoredPosition = localPosition;
            m_dir = localPosition.normalized;
            mLen = localPosition.magnitude;
        }
        else
        {
            // When the point can't be mapped the knob stays where it was, but listeners still get
            // onMove with a zero direction.
            m_dir = Vector2.zero;
            mLen = 0f;
        }
        if (onMove != null)
            onMove(m_dir);
        return;
    }
    #endregion
}
