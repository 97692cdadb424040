/*
 * Draws the registered IDrawer objects with GL after the camera renders. It sets the line
 * material's pass first so their GL calls use that material. The static Instance lets other code
 * add and remove drawers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//屏幕2D划线
public class Screen2DDrawer : MonoBehaviour {

    public static Screen2DDrawer Instance;
    [SerializeField]
    private Material m_kLineMatrial;
    private List<IDrawer> m_DrawerList = new List<IDrawer>();

    void Awake()
    {
        // The last instance to wake replaces any earlier one.
        Instance = this;
    }

    void OnPostRender()
    {
        m_kLineMatrial.SetPass(0);
        for(int i=0;i<m_DrawerList.Count;i++)
        {
            IDrawer kDrawer = m_DrawerList[i];
            if (null == kDrawer)
                continue;
            kDrawer.OnDraw();
        }
    }

    public void AddDrawer(IDrawer kDrawer)
    {
        m_DrawerList.Add(kDrawer);
    }

    public void RemoveDrawer(IDrawer kDrawer)
    {
        // Add allows duplicates, and Remove takes out only the first match.
        if (m_DrawerList.Contains(kDrawer))
        {
            m_DrawerList.Remove(kDrawer);
        }
    }
}
