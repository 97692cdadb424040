/*
 * Starts the app: on Awake it asks the AppFacade singleton to start up.
 */
using UnityEngine;

//启动入口
public class Main : MonoBehaviour
{
    void Awake()
    {
        AppFacade.Instance.StartUp();
    }
}
