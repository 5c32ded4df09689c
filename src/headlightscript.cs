/*
 * Drives a light fixture through a list of numbered states, fading between them with a shared
 * energy value. SwitchState records the wanted state and enables the component. Update then lowers
 * energy to 0, swaps currentState, raises energy back to 1 and disables itself again.
 * RefreshLights applies the current state and energy to lights, emissive renderers, an audio
 * source and lists of objects. FStart runs once, and RefreshLights can also trigger it; it caches
 * default colors and, when paint is set, copies materials so that painting tints only this
 * instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
 
public class headlightscript : MonoBehaviour
{
    /// <summary>
    /// One selectable state: the lights and renderers lit in it, the objects shown relative to it,
    /// and an audio source whose volume follows energy times audioVolume.
    /// </summary>
    [Serializable]
    public class lightState
    {
        public List<lightClass> lights;
        public List<rendererClass> renderers;
        public List<GameObject> objsOn, objsOff, objsHigher, objsLower;
        public float audioVolume;
        public AudioSource audioSource;
    }
    /// <summary>
    /// A group of lights that share one target intensity; FStart fills the hidden lists in step
    /// with L, so index k of defLColors and dithers belongs to L[k].
    /// </summary>
    [Serializable]
    public class lightClass
    {
        public float intensity;
        public List<Light> L;
        [HideInInspector]
        public List<Color> defLColors;
        [HideInInspector]
        public List<lightdither> dithers;
    }
    /// <summary>
    /// Renderers that show material M while their state is lit and MOFF otherwise; defMColor holds
    /// M's emission color scaled so its largest channel is 1, and, when paint is set, defMIntensity
    /// holds that largest channel.
    /// </summary>
    [Serializable]
    public class rendererClass
    {
        public List<Renderer> R;
        public Material M;
        [HideInInspector]
        public Color defMColor;
        [HideInInspector]
        public float defMIntensity;
    }
    public usablescript usableSet;
    public partconditionscript paint;
    /// <summary>
    /// Material for unlit renderers, shared by every state; FStart copies it when paint is set so
    /// its tinted color stays on this instance.
    /// </summary>
    public Material MOFF;
    public Color defMColor;
    /// <summary>
    /// energy runs from 0 to 1 and scales every light, emission switch and volume; energyMove is
    /// its change per second, so 4 gives a 0.25 s fade out and a 0.25 s fade in on a switch.
    /// </summary>
    public float energy, energyMove;
    public List<lightState> states;
 
    public int currentState, switchToState;
    public bool started;
    public electronicsscript electronics;
    /// <summary>
    /// Multiplies the colors channel by channel, e.g. light (1, 0.8, 0.6) under paint (0.5, 1, 1)
    /// gives (0.5, 0.8, 0.6).
    /// </summary>
    public Color PaintedLightColor(Color _light, Color _paint)
    {
        return _light * _paint;
    }
    /// <summary>
    /// When usableSet exists and the call does not come from it, the request is passed to
    /// usableSet.UpdTurnState and nothing changes here; only calls whose _from is usableSet, or any
    /// call when there is none, store the target state.
    /// </summary>
    public void SwitchState(int i, usablescript _from)
    {
        if (usableSet != null && usableSet != _from)
        {
            usableSet.UpdTurnState(i);
            return;
        }
        switchToState = i;
 
        // After clamping, an index outside the states list becomes the nearest valid one.
        ClampState();
        // A running component already carries out the switch in Update, so it is only switched on
        // when idle.
        if (i == switchToState || i == currentState)
        {
            if (enabled)
            {
                return;
            }
        }
        enabled = true;
    }
    private float localEnergy;
    private void Start()
    {
        FStart();
    }
    /// <summary>
    /// Guarded by started, so the caching and material copying happen once however many callers
    /// reach it.
    /// </summary>
    public void FStart()
    {
        if (started)
        {
            return;
        }
        started = true;
        if (electronics != null)
        {
            electronics.headlight = this;
        }
        if (MOFF != null)
        {
            defMColor = MOFF.color;
        }
        for (int i = 0; i < states.Count; i++)
        {
            if (states[i].lights != null)
            {
                for (int j = 0; j < states[i].lights.Count; j++)
                {
                    // The defaults and dithers are built only for non-empty groups; RefreshLights
                    // reads them by the same index as L.
                    if (states[i].lights[j].L != null && states[i].lights[j].L.Count > 0)
                    {
                        states[i].lights[j].defLColors = new List<Color>();
                        for (int k = 0; k < states[i].lights[j].L.Count; k++)
                        {
                            states[i].lights[j].defLColors.Add(states[i].lights[j].L[k].color);
                        }
                        states[i].lights[j].dithers = new List<lightdither>();
                        for (int k = 0; k < states[i].lights[j].L.Count; k++)
                        {
                            states[i].lights[j].dithers.Add(states[i].lights[j].L[k].GetComponent<lightdither>());
                            // A lightdither on the light is told to use a multiplier, and
                            // RefreshLights then sets that multiplier instead of the light's
                            // intensity.
                            if (states[i].lights[j].dithers[states[i].lights[j].dithers.Count - 1] != null)
                            {
                                states[i].lights[j].dithers[states[i].lights[j].dithers.Count - 1].useMultiplier = true;
                            }
                        }
                    }
                }
            }
            if (states[i].renderers != null)
            {
                for (int j = 0; j < states[i].renderers.Count; j++)
                {
                    if (states[i].renderers[j].M != null)
                    {
                        // Normalizing to a largest channel of 1 keeps only the hue, e.g. emission
                        // (2, 1, 0) becomes (1, 0.5, 0); a black emission is left as is.
                        states[i].renderers[j].defMColor = states[i].renderers[j].M.GetColor("_EmissionColor");
                        float maxComponent = states[i].renderers[j].defMColor.maxColorComponent;
                        if (maxComponent != 0f)
                        {
                            states[i].renderers[j].defMColor /= maxComponent;
                        }
                    }
                }
            }
        }
        // With paint, materials are replaced by copies so the tints written in RefreshLights do
        // not reach other objects using the same asset.
        if (paint != null)
        {
            if (MOFF != null)
            {
                MOFF = new Material(MOFF);
            }
            for (int i = 0; i < states.Count; i++)
            {
                if (states[i].renderers != null)
                {
                    for (int j = 0; j < states[i].renderers.Count; j++)
                    {
                        if (states[i].renderers[j].M != null)
                        {
                            states[i].renderers[j].M = new Material(states[i].renderers[j].M);
                            Color col = states[i].renderers[j].M.GetColor("_EmissionColor");
                            // The copy still has its unnormalized emission, so (2, 1, 0) stores 2
                            // here, and RefreshLights rebuilds (1, 0.5, 0) × paint × 2, which
                            // under white paint is the original emission.
                            states[i].renderers[j].defMIntensity = col.maxColorComponent;                            
                        }
                    }
                }
            }
        }
        RefreshLights();
    }
    private void Update()
    {
        // States match: energy climbs toward 1; once it is full, one last refresh runs and the
        // component turns itself off until the next switch.
        if (switchToState == currentState)
        {
            if (energy < 1f)
            {
                energy = Mathf.Clamp(energy + Time.deltaTime * energyMove, 0f, 1f);
                RefreshLights();
            }
            else
            {
                RefreshLights();
                enabled = false;
            }
        }
        else
        {
            // States differ: energy falls toward 0, and currentState changes only at 0, so the old
            // state fades out fully before the new one fades in on the following frames.
            if (energy > 0f)
            {
                energy = Mathf.Clamp(energy - Time.deltaTime * energyMove, 0f, 1f);
                RefreshLights();
            }
            else
            {
                RefreshLights();
                currentState = switchToState;
            }
        }
    }
    public void RefreshLights()
    {
        // FStart runs first so the cached defaults exist even if RefreshLights is called before
        // Start.
        FStart();
        currentState = Mathf.Clamp(currentState, 0, states.Count - 1);
        localEnergy = energy;
        // With an electronics link the energy is scaled by its output, e.g. energy 0.5 with output
        // 0.8 lights the state at 0.4.
        if (electronics != null)
        {
            localEnergy *= electronics.output;
        }
        // Only the current state's materials and MOFF are re-tinted; other states' copies keep
        // their last tint until they become current.
        if (paint != null)
        {
            if (MOFF != null)
            {
                MOFF.color = PaintedLightColor(defMColor, paint.color);
            }
            if (states[currentState].renderers != null)
            {
                for (int j = 0; j < states[currentState].renderers.Count; j++)
                {
                    if (states[currentState].renderers[j].M != null)
                    {
                        states[currentState].renderers[j].M.color = PaintedLightColor(states[currentState].renderers[j].defMColor, paint.color);
                        states[currentState].renderers[j].M.SetColor("_EmissionColor", PaintedLightColor(states[currentState].renderers[j].defMColor, paint.color * states[currentState].renderers[j].defMIntensity));
                    }
                }
            }
        }
        // Every other state is dark: its lights are off, its renderers show MOFF and its audio is
        // stopped at zero volume.
        for (int i = 0; i < states.Count; i++)
        {
            if (i != currentState)
            {
                if (states[i].lights != null)
                {
                    for (int j = 0; j < states[i].lights.Count; j++)
                    {
                        if (states[i].lights[j].L != null)
                        {
                            for (int k = 0; k < states[i].lights[j].L.Count; k++)
                            {
                                states[i].lights[j].L[k].enabled = false;
                            }
                        }
                    }
                }
                if (states[i].renderers != null)
                {
                    for (int j = 0; j < states[i].renderers.Count; j++)
                    {
                        if (states[i].renderers[j].R != null)
                        {
                            for (int k = 0; k < states[i].renderers[j].R.Count; k++)
                            {
                                states[i].renderers[j].R[k].material = MOFF;
                            }
                        }
                    }
                }
                if (states[i].audioSource != null)
                {
                    if (states[i].audioSource.isPlaying)
                    {
                        states[i].audioSource.Stop();
                    }
                    states[i].audioSource.volume = 0f;
                }
            }
        }
        if (states[currentState].lights != null)
        {
            for (int i = 0; i < states[currentState].lights.Count; i++)
            {
                if (states[currentState].lights[i].L != null)
                {
                    for (int j = 0; j < states[currentState].lights[i].L.Count; j++)
                    {
                        states[currentState].lights[i].L[j].enabled = true;
                        // Intensity is the group's intensity times localEnergy, written to the
                        // light directly or to its dither's multiplier.
                        if (states[currentState].lights[i].dithers[j] == null)
                        {
                            states[currentState].lights[i].L[j].intensity = states[currentState].lights[i].intensity * localEnergy;
                        }
                        else
                        {
                            states[currentState].lights[i].dithers[j].multiplier = states[currentState].lights[i].intensity * localEnergy;
                        }
                        if (paint != null)
                        {
                            states[currentState].lights[i].L[j].color = PaintedLightColor(states[currentState].lights[i].defLColors[j], paint.color);
                        }
                    }
                }
            }
        }
        if (states[currentState].renderers != null)
        {
            for (int i = 0; i < states[currentState].renderers.Count; i++)
            {
                if (states[currentState].renderers[i].R != null)
                {
                    for (int j = 0; j < states[currentState].renderers[i].R.Count; j++)
                    {
                        // A state at zero energy shows MOFF even on its own renderers, as does a
                        // renderer group without M.
                        if (localEnergy > 0f && states[currentState].renderers[i].M != null)
                        {
                            states[currentState].renderers[i].R[j].material = states[currentState].renderers[i].M;
                        }
                        else
                        {
                            states[currentState].renderers[i].R[j].material = MOFF;
                        }
                    }
                }
            }
        }
        if (states[currentState].audioSource != null)
        {
            if (!states[currentState].audioSource.isPlaying)
            {
                states[currentState].audioSource.Play();
            }
            states[currentState].audioSource.volume = localEnergy * states[currentState].audioVolume;
        }
        // Each state's four object lists are first hidden, then shown by comparing its index with
        // currentState: objsLower when current is below it, objsHigher when above, objsOn when
        // equal, objsOff when different. With states 0 to 2 and state 1 current, state 2's
        // objsLower and objsOff show, state 0's objsHigher and objsOff show, and state 1's objsOn
        // shows.
        for (int i = 0; i < states.Count; i++)
        {
            if (states[i].objsLower != null)
            {
                for (int j = 0; j < states[i].objsLower.Count; j++)
                {
                    states[i].objsLower[j].SetActive(false);
                }
            }
            if (states[i].objsHigher != null)
            {
                for (int j = 0; j < states[i].objsHigher.Count; j++)
                {
                    states[i].objsHigher[j].SetActive(false);
                }
            }
            if (states[i].objsOn != null)
            {
                for (int j = 0; j < states[i].objsOn.Count; j++)
                {
                    states[i].objsOn[j].SetActive(false);
                }
            }
            if (states[i].objsOff != null)
            {
                for (int j = 0; j < states[i].objsOff.Count; j++)
                {
                    states[i].objsOff[j].SetActive(false);
                }
            }
            // Hiding comes before showing within a state, so an object in two of its lists stays
            // visible if either rule holds; an object also listed under a later state can be
            // hidden again by that state's pass.
            if (states[i].objsLower != null)
            {
                for (int j = 0; j < states[i].objsLower.Count; j++)
                {
                    if (currentState < i)
                    {
                        states[i].objsLower[j].SetActive(true);
                    }
                }
            }
            if (states[i].objsHigher != null)
            {
                for (int j = 0; j < states[i].objsHigher.Count; j++)
                {
                    if (currentState > i)
                    {
                        states[i].objsHigher[j].SetActive(true);
                    }
                }
            }
            if (states[i].objsOn != null)
            {
                for (int j = 0; j < states[i].objsOn.Count; j++)
                {
                    if (currentState == i)
                    {
                        states[i].objsOn[j].SetActive(true);
                    }
                }
            }
            if (states[i].objsOff != null)
            {
                for (int j = 0; j < states[i].objsOff.Count; j++)
                {
                    if (currentState != i)
                    {
                        states[i].objsOff[j].SetActive(true);
                    }
                }
            }
        }
    }
    private void ClampState()
    {
        if (switchToState < 0)
        {
            switchToState = 0;
        }
        if (switchToState >= states.Count)
        {
            switchToState = states.Count - 1;
        }
        if (currentState < 0)
        {
            currentState = 0;
        }
        if (currentState >= states.Count)
        {
            currentState = states.Count - 1;
        }
    }
}
