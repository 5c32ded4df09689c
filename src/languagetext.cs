/*
 * Fills a legacy Text and/or TextMeshPro label with a string from the shared language object ls.l
 * and registers itself in that object's lists. It drops itself from those lists on destroy. FStart
 * runs on both enable and start and can run again safely.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class languagetext : MonoBehaviour
{
    public ls.w w;
    public bool empty;
    public int W;
    public Text text;
    public TextMeshProUGUI tmp;
    public bool add;
    public string addstring;

    void OnEnable()
    {
        FStart();
    }

    void Start()
    {
        FStart();
    }

    public void FStart()
    {
        if (text == null)
        {
            text = GetComponentInChildren<Text>();
        }
        if (tmp == null)
        {
            tmp = GetComponentInChildren<TextMeshProUGUI>();
        }
        // With no language object yet, nothing is found-and-set beyond the component lookups, so
        // the label keeps its current text.
        if (ls.l != null)
        {
            if (text != null)
            {
                // The Contains checks keep repeated FStart calls from adding duplicate entries.
                if (!ls.l.texts.Contains(this))
                {
                    ls.l.texts.Add(this);
                }
                // A nonzero W overrides w by casting it to ls.w; empty skips the lookup, so with
                // add set the label shows only addstring.
                text.text = (empty ? "" : ls.l.g((W == 0) ? w : (ls.w)W)) + (add ? addstring : "");
            }
            if (tmp != null)
            {
                tmp.enableKerning = false;
                if (!ls.l.tmps.Contains(this))
                {
                    ls.l.tmps.Add(this);
                }
                tmp.text = (empty ? "" : ls.l.g((W == 0) ? w : (ls.w)W)) + (add ? addstring : "");
            }
        }
    }

    private void OnDestroy()
    {
        // Skips cleanup while the scene is unloading, when ls.l may already be gone, or with no
        // language object, when nothing was registered.
        if (!this.gameObject.scene.isLoaded || ls.l == null)
        {
            return;
        }
        if (ls.l.texts.Contains(this))
        {
            ls.l.texts.Remove(this);
        }
        if (ls.l.tmps.Contains(this))
        {
            ls.l.tmps.Remove(this);
        }
    }
}
