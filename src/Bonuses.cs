using UnityEngine;

public class Bonuses : MonoBehaviour
{
    /// <summary>
    /// 速度
    /// </summary>
    private Vector3 mVelocity;

    /// <summary>
    /// 出生点
    /// </summary>
    private Vector3 mOriginPosition;

    private bool spring;

    private Rigidbody2D rigid;

    /// <summary>
    /// 减速系数
    /// </summary>
    public float k;

    private float upK;

    private float lastTime;

    /// <summary>
    /// 当前时间
    /// </summary>
    private float nowTime;

    /// <summary>
    /// 保持时间
    /// </summary>
    public float time;

    /// <summary>
    /// 差值回归速度系数
    /// </summary>
    public float lerpTime;

    // Use this for initialization
    void Awake()
    {
        lastTime = 0f;
        spring = false;
        rigid = GetComponent<Rigidbody2D>();
    }

    // Update is called once per frame
    void Update()
    {
        if (spring)
        {
            // Each frame the stored velocity is divided by k, then eased toward zero; k must be
            // nonzero. Example: k = 2 turns (4,0,0) into (2,0,0) before the ease.
            mVelocity = Vector3.Lerp(mVelocity / k, Vector3.zero, Time.deltaTime * lerpTime);
            // Negated so the pickup moves back against the velocity it had on reaching the wall.
            rigid.velocity = -mVelocity;

            // Stops the spring once its speed falls below 0.5.
            if (Vector3.Distance(mVelocity, Vector3.zero) < 0.5f)
            {
                spring = false;
                rigid.velocity = Vector3.zero;
            }
        }
    }

    void OnCollisionEnter2D(Collision2D other)
    {
        if (other.gameObject.tag == "wall")
        {
            spring = true;
        }
    }
    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag == "wall")
        {
            // Only this records the velocity used to spring back.
            mVelocity = rigid.velocity;
        }
    }
}
