/*
 * Forwards touch input on this object to Lua handlers in the LuaObjMgr module, passing
 * GetInstanceID first on every call so Lua can tell instances apart. Awake loads the module and
 * registers the object with its Lua file, and the later lifecycle and input methods look up their
 * functions in that module. A finger down picks the selected role from where the touch meets the z
 * = 0 plane. Drags by the finger that began the drag move that role inside a clamped area, and
 * drags, swipes and finger ups are forwarded with the role's tag.
 */
using UnityEngine;
using LuaInterface;

public class DragExtension : MonoBehaviour
{
    Vector3 startPos;
    private LuaFunction m_OnDrag = null;
    private LuaFunction m_OnSwipe = null;
    private LuaFunction m_OnFingerDown = null;
    private LuaFunction m_OnFingerUp = null;

    /// <summary>
    /// Lua script name handed to LuaObjMgr.Awake; when empty, Awake returns before loading or
    /// registering anything.
    /// </summary>
    [SerializeField]
    private string m_LuaFile = string.Empty;

    private GameObject m_role1 = null;
    private GameObject m_role2 = null;

    private GameObject m_selectRole = null;
    /// <summary>
    /// Index of the finger that began the current drag, or -1 when there is none; drag updates from
    /// other fingers are ignored.
    /// </summary>
    private int dragFingerIndex = -1;
	void Awake()
    {
        if (string.IsNullOrEmpty(m_LuaFile))
            return;
        Debug.Log(AppFacade.Instance.LuaMgr);
        AppFacade.Instance.LuaMgr.DoFile("Logic/Common/LuaObjMgr");
        LuaFunction func = AppFacade.Instance.LuaMgr.GetFunction("LuaObjMgr.Awake");
        if (null != func)
        {
            func.Call(GetInstanceID(), m_LuaFile, gameObject);
            func.Dispose(); func = null;
        }

        startPos  = Vector3.zero;
    }
	// Use this for initialization
    void Start()
    {
        LuaFunction func = AppFacade.Instance.LuaMgr.GetFunction("LuaObjMgr.Start");
        if (null != func)
        {
            func.Call(GetInstanceID());
            func.Dispose(); func = null;
        }
        // Kept for the object's lifetime and disposed in OnDestroy, unlike the one-shot functions
        // disposed right after their call.
        m_OnDrag = AppFacade.Instance.LuaMgr.GetFunction("LuaObjMgr.OnDrag");
        m_OnSwipe = AppFacade.Instance.LuaMgr.GetFunction("LuaObjMgr.OnSwipe");
        m_OnFingerDown = AppFacade.Instance.LuaMgr.GetFunction("LuaObjMgr.OnFingerDown");
        m_OnFingerUp = AppFacade.Instance.LuaMgr.GetFunction("LuaObjMgr.OnFingerUp");
        m_role1 = transform.Find("controller/roleTop").gameObject;        
        m_role2 = transform.Find("controller/roleBottom").gameObject;
    }

	// Update is called once per frame
	void Update () 
    {
		
	}

    void LateUpdate()
    {

    }
    void FixedUpdate()
    {

    }

    void OnDestroy()
    {
        LuaFunction func = AppFacade.Instance.LuaMgr.GetFunction("LuaObjMgr.OnDestroy");
        if (null != func)
        {
            func.Call(GetInstanceID());
            func.Dispose(); func = null;
        }
        if (null != m_OnDrag) m_OnDrag.Dispose();
        if (null != m_OnSwipe) m_OnSwipe.Dispose();
        if (null != m_OnFingerDown) m_OnFingerDown.Dispose();
        if (null != m_OnFingerUp) m_OnFingerUp.Dispose();
    }    

    void OnDrag(DragGesture gesture)
    {        
        if (m_selectRole == null)
        {
            return;
        }

        Vector2 dragDir = gesture.DeltaMove.normalized;

        FingerGestures.Finger finger = gesture.Fingers[0];

        // The Started phase only records the finger and moves nothing, so the first delta is
        // dropped; later phases from any other finger return here.
        if (gesture.Phase == ContinuousGesturePhase.Started)
        {
            dragFingerIndex = finger.Index;
            return;
        }
        else
            if (finger.Index != dragFingerIndex)
            return;

        if (m_selectRole == null)
        {
            return;
        }        

        // Any phase other than Updated, such as the drag ending, clears the tracked finger so the
        // next Started can claim it.
        if (gesture.Phase == ContinuousGesturePhase.Updated)
        {
            // Pixels become viewport fractions, then are scaled by 9.5 local units; with a
            // full-screen camera 1080 pixels wide, a 108-pixel move gives 0.1 and a shift of 0.95.
            Vector2 deltaMove = Camera.main.ScreenToViewportPoint(gesture.DeltaMove);

            Vector3 newPos = new Vector3(m_selectRole.transform.localPosition.x + deltaMove.x * 9.5f, m_selectRole.transform.localPosition.y + deltaMove.y * 9.5f, m_selectRole.transform.localPosition.z);

            // role1 is kept within y 1.6 to 4.5 and x -2.2 to 2.2; a computed y of 5.0 becomes
            // 4.5.
            if (m_selectRole.tag == "role1")     //定义拖动区域
            {     
                if (newPos.y <= 1.6f)
                {
                    newPos.y = 1.6f;
                }

                if (newPos.y >= 4.5f)
                {
                    newPos.y = 4.5f;
                }

                if (newPos.x <= -2.2f)
                {
                    newPos.x = -2.2f;
                }

                if (newPos.x >= 2.2f)
                {
                    newPos.x = 2.2f;
                }

            }
            else if (m_selectRole.tag == "role2")       //定义拖动区域
            {
                // role2 is kept within y -4.5 to -1.8 and the same x range; a role with any other
                // tag moves unclamped.
                if (newPos.y <= -4.5f)
                {
                    newPos.y = -4.5f;
                }
                if (newPos.y >= -1.8f)
                {
                    newPos.y = -1.8f;
                }

                if (newPos.x <= -2.2f)
                {
                    newPos.x = -2.2f;
                }
                
                if (newPos.x >= 2.2f)
                {
                    newPos.x = 2.2f;
                }
            }
            m_selectRole.transform.localPosition = newPos;
            // Lua gets the viewport delta rather than the clamped position.
            if (null != m_OnDrag)
            {
                m_OnDrag.Call(GetInstanceID(), deltaMove, m_selectRole.tag);
            }
        }
        else
            dragFingerIndex = -1;
    }

    void OnSwipe(SwipeGesture gesture)
    {
        if (m_selectRole)
        {           
            Vector2 move = gesture.Move;

            float velocity = gesture.Velocity;

            if (null != m_OnSwipe)
            {
                m_OnSwipe.Call(GetInstanceID(), move, velocity, m_selectRole.tag);
            }

        }
    }
    void OnFingerDown(FingerDownEvent e)
    {
        // Each bound is tested on the touch's point on the z = 0 plane; a y above -5 and up to 5
        // keeps a role selected, and anything else clears the selection, so later drags, swipes
        // and finger ups do nothing.
        if (GetWorldPos(e.Position).y >= 0.0f && GetWorldPos(e.Position).y <= 5)
        {
            m_selectRole = m_role2;
        }
        else if (GetWorldPos(e.Position).y > -5 && GetWorldPos(e.Position).y < 0.0f)
        {
            m_selectRole = m_role2;
        }
        else
        {
            m_selectRole = null;
            return;
        }

        if (m_selectRole && m_selectRole.tag == "robot")
        {
            m_selectRole = m_role2;
            return;
        }

        if (m_selectRole)
        {
            Vector2 pos = e.Position;

            if (null != m_OnFingerDown)
            {
                m_OnFingerDown.Call(GetInstanceID(), pos, m_selectRole.tag);
            }
        }

        if(m_selectRole != null)
        startPos = m_selectRole.transform.localPosition;
    }
    
    void OnFingerUp(FingerUpEvent e)
    {
        if (m_selectRole)
        {
            // Lua receives the finger's previous position and its release position, both in screen
            // pixels.
            Vector2 previousXY = e.Finger.PreviousPosition;
            Vector2 currentXY = e.Position;
            if (null != m_OnFingerUp)
            {
                m_OnFingerUp.Call(GetInstanceID(), previousXY, currentXY, m_selectRole.tag);
            }
        }
    }

    public static Vector3 GetWorldPos(Vector2 screenPos)
    {
        Ray ray = Camera.main.ScreenPointToRay(screenPos);

        // Ray parameter at which z reaches 0; for example, origin z -10 and direction z 1 give 10,
        // so the returned point lies on the z = 0 plane.
        float z = -ray.origin.z / ray.direction.z;

        Vector3 worldPos = ray.GetPoint(z);

        return worldPos;

    }
}
