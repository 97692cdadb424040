/*
 * Measures frame rate and shows it with the screen resolution in the top-right corner through
 * immediate-mode GUI. Update gathers a rate for each frame, and after every update interval it
 * stores the average in m_CurrentFPS, which OnGUI draws on each GUI pass.
 */
using UnityEngine;

//FPS显示
public class FPS : MonoBehaviour {

    [SerializeField]
    private float m_FPSUpdateInterval = 0.5f;  //fps更新间隔
    private float m_AccumulatedFPS = 0f;//每帧速度
    private int m_FramesInInterval = 0;//每隔更新间隔的帧数
    private float m_TimeLeft;
    private float m_CurrentFPS;

    private GUIStyle m_GUIStyle = new GUIStyle();

    private Rect m_Rect1;
    private Rect m_Rect2;
    private string m_strResolution;

	// Use this for initialization
	void Start () {
        m_TimeLeft = m_FPSUpdateInterval;
        // Positions and resolution text are fixed once here, so a later window resize leaves them
        // as they were. The FPS label sits 60 pixels left of the resolution label and 15 pixels
        // lower.
        m_Rect1 = new Rect(Screen.width - 70, 0, 70, 50);
        m_Rect2 = new Rect(Screen.width - 130, 15, 70, 50);
        m_GUIStyle = new GUIStyle();
        m_GUIStyle.fontSize = 24;
        m_strResolution = Screen.width + "*" + Screen.height;
	}

    void Update()
    {
        // A paused frame (time scale zero) has no rate and is not counted.
        if (Time.deltaTime <= 0f)
            return;
        //更新
        m_TimeLeft -= Time.deltaTime;
        // Time.deltaTime is scaled by timeScale, so this division gives the real-time rate: at
        // timeScale 1 and a 0.02 s frame it adds 50.
        m_AccumulatedFPS += Time.timeScale / Time.deltaTime;
        m_FramesInInterval += 1;

        //更新界面显示
        if(m_TimeLeft < 0f)
        {
            // This averages the per-frame rates rather than dividing frames by time, so frames at
            // 50, 50 and 25 give 41.67.
            m_CurrentFPS = m_AccumulatedFPS / m_FramesInInterval;
            m_TimeLeft = m_FPSUpdateInterval;
            m_AccumulatedFPS = 0f;
            m_FramesInInterval = 0;
        }
    }

    void OnGUI()
    {
        GUI.Label(m_Rect1, m_strResolution);
        GUI.Label(m_Rect2,string.Format("<color=green>FPS:{0}</color>",m_CurrentFPS.ToString("F2")), m_GUIStyle);
    }
}
