/*
 * Adds itself to mainscript.s.helpTexts at Start unless isFix is set, and takes itself out of that
 * list again when destroyed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
 
public class helptextscript : MonoBehaviour
{
    public bool ForceAuto;
    public bool isMotorcycle;
    public bool isBike;
    public string[] Text;
    public bool isFix, showifmenudisabledtoo;
    // Start is called before the first frame update
    void Start()
    {
        if (isFix)
        {
            return;
        }
        mainscript.s.helpTexts.Add(this);
    }
 
    private void OnDestroy()
    {
        if (mainscript.s.helpTexts.Contains(this))
        {
            mainscript.s.helpTexts.Remove(this);
        }
    }
}
