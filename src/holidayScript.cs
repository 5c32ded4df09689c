/*
 * Shows or hides groups of objects depending on whether a holiday is active, as judged by
 * mainscript.CheckHoliday. FStart first hides every object in every entry. For each entry it then
 * shows objs when the holiday is active and inverseObjs when it is not. For each object it shows,
 * it calls FStart on a tosaveitemscript found among that object's children.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
 
public class holidayScript : MonoBehaviour
{
    public List<hclass> objs;
    private bool holidayActive;
    private void Start()
    {
        FStart();
    }
    public void FStart()
    {
        if (objs != null)
        {
            for (int i = 0; i < objs.Count; i++)
            {
                if (objs[i].objs != null)
                {
                    for (int j = 0; j < objs[i].objs.Count; j++)
                    {
                        objs[i].objs[j].SetActive(false);
                    }
                }
                if (objs[i].inverseObjs != null)
                {
                    for (int j = 0; j < objs[i].inverseObjs.Count; j++)
                    {
                        objs[i].inverseObjs[j].SetActive(false);
                    }
                }
            }
 
            // Because this pass only shows objects, an object listed in several entries ends up
            // visible if any entry shows it.
            for (int i = 0; i < objs.Count; i++)
            {
                holidayActive = mainscript.CheckHoliday(objs[i].holiday);
                if (objs[i].objs != null)
                {
                    for (int j = 0; j < objs[i].objs.Count; j++)
                    {
                        if (holidayActive)
                        {
                            objs[i].objs[j].SetActive(true);
                            // Only the first tosaveitemscript that GetComponentInChildren finds is
                            // started.
                            tosaveitemscript t = objs[i].objs[j].GetComponentInChildren<tosaveitemscript>();
                            if (t != null)
                            {
                                t.FStart();
                            }
                        }
                    }
                }
                if (objs[i].inverseObjs != null)
                {
                    for (int j = 0; j < objs[i].inverseObjs.Count; j++)
                    {
                        if (!holidayActive)
                        {
                            objs[i].inverseObjs[j].SetActive(true);
                            tosaveitemscript t = objs[i].inverseObjs[j].GetComponentInChildren<tosaveitemscript>();
                            if (t != null)
                            {
                                t.FStart();
                            }
                        }
                    }
                }
            }
        }
    }
}
/// <summary>
/// One holiday, with the objects shown during it (objs) and those shown outside it (inverseObjs).
/// </summary>
[Serializable]
public class hclass
{
    public mainscript.holiday holiday;
    public List<GameObject> objs;
    public List<GameObject> inverseObjs;
}
