/*
 * Offers input reset, save, load, assign, cancel and clear calls; every body is empty, so they do
 * nothing.
 */
using UnityEngine; 
 
public class inputSettingScript : MonoBehaviour {
 
    public void ResetInput()
    {
    }

    public void SaveInput()
    {
    }

    public void LoadInput()
    {
    }
    public void Assign(int _input, int _index) 
    {
    }

    public void Cancel()
    {
    }

    public void Clear(int _input, int _index)
    {
    }
}
