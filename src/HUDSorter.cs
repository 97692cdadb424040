/*
 * Each frame, reorders this object's children by world z so that sibling order, which sets UI draw
 * order, follows depth; the child with the largest z becomes the last sibling.
 */
using System.Collections.Generic;
using UnityEngine;

//多个显示在一起的  排序
public class HUDSorter : MonoBehaviour {
    private List<Transform> m_TransList = new List<Transform>();

    void Update()
    {
        m_TransList.Clear();
        for (int i = 0; i < transform.childCount; i++)
        {
            m_TransList.Add(transform.GetChild(i));
        }

        // List.Sort is unstable, so children with equal z may swap places between frames.
        m_TransList.Sort((a, b) => { return a.position.z.CompareTo(b.position.z); });

        for (int i = 0; i < m_TransList.Count; i++)
        {
            m_TransList[i].SetSiblingIndex(i);
        }
    }

}
