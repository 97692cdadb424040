/*
 * On Start, loads the Cube and Sphere building prefabs through ResMgr and places them two units
 * either side of the origin on the x axis.
 */
using UnityEngine;

public class SceneMgr : Manager
{
    GameObject m_kCubeObj;
    GameObject m_kSphereObj;

    void Start()
    {
        LoadCfg();
    }
    void LoadCfg()
    {
        m_kCubeObj = AppFacade.Instance.ResMgr.Load("Prefabs/Scene/Building/Cube", true) as GameObject;
        m_kCubeObj.transform.position = new Vector3(-2, 0, 0);
        string strName = m_kCubeObj.transform.name;
        // Strips the "(Clone)" suffix Unity appends to instantiated copies, leaving a name such as
        // "Cube".
        m_kCubeObj.transform.name = strName.Replace("(Clone)", string.Empty);

        m_kSphereObj = AppFacade.Instance.ResMgr.Load("Prefabs/Scene/Building/Sphere", true) as GameObject;
        m_kSphereObj.transform.position = new Vector3(2, 0, 0);
        strName = m_kSphereObj.transform.name;
        m_kSphereObj.transform.name = strName.Replace("(Clone)", string.Empty);
    }
}
