using UnityEngine;

//管理器基类
public class Manager : MonoBehaviour
{
}
