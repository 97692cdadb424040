/*
 * Keeps a ScrollRect's content snapped so that one child sits at a fixed slot, and tracks which
 * child that is. Start gives each child a slot at -i*width and moves the content to the index
 * saved in PlayerPrefs. Each Update finds the nearest slot from the content's x, clamped to
 * 0..childCount-2, and when not dragging lerps the content toward it. On pointer up, the press and
 * release x positions are compared, and a swipe no longer than width steps the index by one. The
 * flags onDragging, move and _isCentering are shared between Update and the pointer handlers, and
 * they decide which lerp runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


/*滑动ScrollView 让子节点中心靠近滑动框*/
public class ScrollRectCenter : MonoBehaviour, IEndDragHandler, IDragHandler, IBeginDragHandler, IPointerDownHandler, IPointerUpHandler
{
    /// <summary>
    /// Distance between neighbouring slots in content local units. pointUp also uses it as the
    /// swipe threshold in screen pixels.
    /// </summary>
    public float width;
    public ScrollDir Dir;

    private bool _isCentering;
    private float BeginDragPos;
    private float EndDragPos;

    /// <summary>
    /// When true, Update lerps toward the slot of _curCenterChildIndex at a fixed rate of 5,
    /// independent of MoveToCenterSpeed.
    /// </summary>
    public bool move = false;
    private List<float> _childrenPos = new List<float>();
    private ScrollRect _scrollView;
    private Transform _content;
    public float MoveToCenterSpeed = 10;

    private float _targetPos;
    private int center;
    /// <summary>
    /// Starts true, so no snapping happens until the first pointer up clears it.
    /// </summary>
    public bool onDragging = true;

    public GameObject CurCenterChildItem
    {
        get
        {
            // Returns null before Start has set _content, or when the index is out of range.
            GameObject centerItem = null;
            if (_content != null && _curCenterChildIndex >= 0 && _curCenterChildIndex < _content.childCount)
            {
                centerItem = _content.GetChild(_curCenterChildIndex).gameObject;
            }

            return centerItem;
        }
    }

    void Awake()
    {
        // Both indices start from the same saved value, and Start places the content at that slot,
        // so the first Update sees no offset and does not recenter.
        _curCenterChildIndex = PlayerPrefs.GetInt("game_player_role", 0);
        center = PlayerPrefs.GetInt("game_player_role", 0);
    }

    void Start()
    {
        _scrollView = GetComponent<ScrollRect>();
        _content = _scrollView.content;
        for (int i = 0; i < _content.childCount; i++)
        {
            // Example: with width 300, children 0, 1 and 2 get slots 0, -300 and -600.
            _childrenPos.Add(-i * width);
        }
        if (_curCenterChildIndex >= 0 && _curCenterChildIndex < _childrenPos.Count)
        {
            Vector3 localPos = _content.localPosition;
            localPos.x = _childrenPos[_curCenterChildIndex];
            _content.localPosition = localPos;
        }
    }

    float lastPos;
    int _curCenterChildIndex;
    private Vector3 screenPos;

    private float GetChildItemWidth(int index)
    {
        return (_content.GetChild(index) as RectTransform).sizeDelta.x;
    }

    private float GetChildItemHeight(int index)
    {
        return (_content.GetChild(index) as RectTransform).sizeDelta.y;
    }

    void Update()
    {

        // Example: content x -420 and width 300 give position 1.4 and result 1; with center 0, the
        // gap of 1.4 is at least 0.5, so center becomes 1. The upper clamp to childCount-2 means
        // the last child never becomes center.
        float position = -_content.localPosition.x / width;
        float result = Mathf.Round(position);
        if (Mathf.Abs(position - center) >= 0.5f)
        {
            if (result < 0)
            {
                result = 0;
            }
            else if (result > _content.childCount - 2)
            {
                result = _content.childCount - 2;
            }

            center = (int)result;
            _isCentering = true;
            _targetPos = _childrenPos[center];
        }

        if (_isCentering && !move && !onDragging)
        {
            Vector3 localpos = _content.localPosition;
            switch (Dir)
            {
                case ScrollDir.Horizontal:
                    localpos.x = Mathf.Lerp(_content.localPosition.x, _targetPos, MoveToCenterSpeed * Time.deltaTime);
                    _content.localPosition = localpos;
                    // On arrival within 0.05, hands off to the move phase by copying center into
                    // _curCenterChildIndex.
                    if (Math.Abs(_content.localPosition.x - _targetPos) < 0.05f)
                    {
                        _isCentering = false;
                        _curCenterChildIndex = center;
                        move = true;
                    }
                    break;
                case ScrollDir.Vertical:
                    localpos.y = Mathf.Lerp(_content.localPosition.y, _targetPos, MoveToCenterSpeed * Time.deltaTime);
                    _content.localPosition = localpos;
                    if (Math.Abs(_content.localPosition.y - _targetPos) < 0.01f)
                    {
                        _isCentering = false;
                    }
                    break;
                default:
                    break;
            }
        }
        // Runs after pointUp sets move or after horizontal centering finishes, and it clears both
        // flags once within 0.05 of the slot.
        if (move && !onDragging)
        {
            Vector3 localPos = _content.localPosition;
            localPos.x = Mathf.Lerp(_content.localPosition.x, _childrenPos[_curCenterChildIndex], 5 * Time.deltaTime);
            _content.localPosition = localPos;
            if (Math.Abs(_content.localPosition.x - _childrenPos[_curCenterChildIndex]) < 0.05f)
            {
                _isCentering = false;
                move = false;
            }
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        // Any drag pauses both lerps, and only pointer up clears the flag again.
        drag();
    }

    public void drag()
    {
        onDragging = true;
    }

    public void OnEndDrag(PointerEventData eventData)
    {

    }

    public void OnBeginDrag(PointerEventData eventData)
    {

    }

    public void OnPointerDown(PointerEventData eventData)
    {
        pointerDown();
    }

    public void pointerDown()
    {
        // Reads the screen x from Input.mousePosition rather than from eventData.
        BeginDragPos = Input.mousePosition.x;
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        pointUp();
    }

    public void pointUp()
    {
        onDragging = false;
        EndDragPos = Input.mousePosition.x;

        // Example: width 300, press at 500, release at 600 gives 100 ≤ 300, so the index drops by
        // one (not below 0) and move starts. A release at 900 gives 400 > 300, so move stays false
        // and Update's nearest-slot logic decides. Equal positions change nothing except
        // onDragging.
        if (BeginDragPos < EndDragPos)
        {
            if ((EndDragPos - BeginDragPos) > width)
            {
                move = false;
            }
            else
            {
                _curCenterChildIndex--;
                move = true;
                if (_curCenterChildIndex < 0)
                {
                    _curCenterChildIndex = 0;
                }
            }
        }
        else if (BeginDragPos > EndDragPos)
        {
            if ((BeginDragPos - EndDragPos) > width)
            {
                move = false;
            }
            else
            {
                move = true;
                _curCenterChildIndex++;
                // Same upper bound as Update, so a swipe never targets the last child.
                if (_curCenterChildIndex > _content.childCount - 2)
                {
                    _curCenterChildIndex = _content.childCount - 2;
                }
            }
        }
    }
}
