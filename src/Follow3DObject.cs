/*
 * Keeps a UI element over a 3D target each frame. It projects the target position plus the offset
 * to screen space with the main camera, then brings that point back into world space with the
 * camera tagged UICamera.
 */
using UnityEngine;
using UnityEngine.UI;

//替换 UGUINGUIBehaviour 中体现的关联
public class Follow3DObject : MonoBehaviour
{
    [SerializeField]
    private Transform m_Target;
    [SerializeField]
    private Vector3 m_Offset = new Vector3(0f, 1f, 0f);

    Vector3 m_ScreenPos;
    Camera m_Camera;

    private void Awake()
    {
        m_Camera = GameObject.FindWithTag("UICamera").GetComponent<Camera>();
    }
    void Update()
    {
        if (null == m_Target || null == Camera.main || null == m_Camera)
        {
            return;
        }

        m_ScreenPos = Camera.main.WorldToScreenPoint(m_Target.position + m_Offset);
        // The screen point's z, its depth in front of the main camera, is reused as the distance
        // from the UI camera.
        transform.position = m_Camera.ScreenToWorldPoint( m_ScreenPos);

    }

    public Transform Target
    {
        get { return m_Target; }
        set { m_Target = value; }
    }

}
