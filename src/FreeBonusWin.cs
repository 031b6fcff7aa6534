/*
 * A component that stores the tab number given to SetInitTab.
 */
using UnityEngine;

public class FreeBonusWin : MonoBehaviour
{
    public int initTab;

    public void SetInitTab(int tab)
    {
        initTab = tab;
    }
}
