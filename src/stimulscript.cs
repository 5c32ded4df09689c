using UnityEngine;

/// <summary>
/// A sound others can notice; audioValue is how loud it was played. Every stimulus is listed in
/// mainscript.allStimuls.
/// </summary>
public class stimulscript : MonoBehaviour
{
    public float audioValue;

    private void Start()
    {
        mainscript.s.allStimuls.Add(this);
    }

    public void SetAudioValue(float _value)
    {
        audioValue = _value;
    }
}
