using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
#endif

public class OrangeCrumb : MonoBehaviour
{
    public int evolution = 0;
    public string state_str;
    [SerializeField] private bool _isEnabled = true;
    [SerializeField] private float _size = 0.35f;
    private float inc;
    private float timeToFade = 2.0f;
    private ParticleSystem ps;
    private int ps_on;
    // Unity sets a halo's size only through the editor's serialization: a player build has no halo
    // growth.
#if UNITY_EDITOR
    private SerializedObject halo;
#endif
    private Color alphaColor;
    ChuckSubInstance myChuck;
    ChuckIntSyncer state;

    // Start is called before the first frame update
    void Start()
    {

        // Unique ChucK global per crumb. The counter is bumped only after the patch is started.
        state_str = "state" + PlayerController.count.ToString();
        myChuck = GetComponent<ChuckSubInstance>();

        // Stages: 0 shortens max_dur 300→20 and min_dur 200→10, one ms per loop (280 loops). 1
        // shortens the delay length L 4000→50 by 10. 2 raises filter Q 20→70 by 0.1 (500 loops),
        // then forces 1–10 ms steps. 3 restores L to 4000, lowers Q to 50, then drops R to 0.9 and
        // the oscillator gain to 0.05 before settling at 4.
        myChuck.RunCode(
            @"
            global int " + state_str + 
            @";
            float q;
            int max_dur;
            int min_dur;

            0 => " + state_str + 
            @";
            20 => q;
            300 => max_dur;
            200 => min_dur;

            SawOsc sl => BPF bl => Gain ol => dac;
            SawOsc sr => BPF br => Gain or => dac;

            ol => Delay dl => ol;
            or => Delay dr => or;

            0.5 => sl.gain;
            0.5 => sr.gain;

            q => bl.Q;
            q => br.Q;

            // our radius
            .999 => float R;
            // our delay order
            4000 => float L;

            // set delay
            L::samp => dl.delay;
            L::samp => dr.delay;

            // set dissipation factor
            Math.pow(R, L) => dl.gain;
            Math.pow(R, L) => dr.gain;

            while(true)
            {
                if(" + state_str + 
                @" == 0)
                {
                    if(max_dur > 20)
                    {
                        1 -=> max_dur;
                        
                        if(min_dur > 10)
                        {
                            1 -=> min_dur;
                        }
                    }
                    else
                    {
                        1 +=> " + state_str +
                        @";
                    }
                }
                
                else if(" + state_str + 
                @" == 1)
                {
                    if(L > 50)
                    {
                        10 -=> L;
                        Math.pow(R, L) => dl.gain;
                        Math.pow(R, L) => dr.gain;
                    }
                    else
                    {
                        1 +=> " + state_str +
                        @";
                    }
                }
                
                else if(" + state_str + 
                @" == 2)
                {
                    if(q < 70)
                    {
                        0.1 +=> q;
                        q => bl.Q;
                        q => br.Q;
                    }
                    else
                    {
                        1 +=> " + state_str +
                        @";
                        10 => max_dur;
                        1 => min_dur;
                    }
                }
                
                else if(" + state_str + 
                @" == 3)
                {
                    if(L < 4000)
                    {
                        10 +=> L;
                        Math.pow(R, L) => dl.gain;
                        Math.pow(R, L) => dr.gain;
                    }
                    else if(q > 50)
                    {
                        1 -=> q;
                        q => bl.Q;
                        q => br.Q;
                    }
                    else
                    {
                        1 +=> " + state_str +
                        @";
                        0.9 => R;
                        Math.pow(R, L) => dl.gain;
                        Math.pow(R, L) => dr.gain;
                        0.05 => sl.gain;
                        0.05 => sr.gain;
                    }
                }
                
                Math.pow(2, Math.randomf() * 4) * 300 => bl.freq;
                Math.pow(2, Math.randomf() * 4) * 300 => br.freq;

                Math.random2f(100, 300) => sl.freq;
                Math.random2f(100, 300) => sr.freq;
                Math.random2(min_dur, max_dur)::ms => now;
            }
        ");

        // The synced name must equal the global declared in the patch.
        state = gameObject.AddComponent<ChuckIntSyncer>();
        state.SyncInt(myChuck, state_str);
        state.SetNewValue(0);

        //make rotate randomly left or right
        inc = Random.Range(-1.0f, 1.0f);

        //make particle system nonexistent at first
        ps = transform.GetChild(0).GetComponent<ParticleSystem>();
        // Emission stops here, but manual Emit in stage 3 still works.
        ps.Stop();

        //get halo component and assign it to a var
#if UNITY_EDITOR
        halo = new SerializedObject(GetComponent("Halo"));
#endif

        //fade color value
        alphaColor = GetComponent<MeshRenderer>().material.color;
        // Copy of the colour with zero alpha, used as the fade target.
        alphaColor.a = 0.0f;
        
        // Must stay after RunCode so this crumb's name used the old value.
        PlayerController.count++;
    }

    // Update is called once per frame
    void Update()
    {
        // Stage is read from ChucK every frame, so visuals lag the sound by at most one frame.
        evolution = state.GetCurrentValue();

        //force rotate
        transform.Rotate(0,inc,0, Space.Self);

        // Stage 0 only rotates.
        if(evolution == 0)
        {

        }

        else if(evolution == 1)
        {

            //scale up
            transform.localScale += new Vector3(0.001f, 0.001f, 0.001f);

            //grow light
            _size += 0.002f;
            // "m_Size" must match the Halo component's serialized field name.
#if UNITY_EDITOR
            halo.FindProperty("m_Size").floatValue = _size;
            halo.ApplyModifiedProperties();
#endif
        }

        else if(evolution == 2)
        {

            //fade out
            GetComponent<MeshRenderer>().material.color =
                          Color.Lerp(GetComponent<MeshRenderer>().material.color,
                          alphaColor,
                          timeToFade * Time.deltaTime);
        }

        else if(evolution == 3)
        {

            //grow light
            _size += 0.005f;
#if UNITY_EDITOR
            halo.FindProperty("m_Size").floatValue = _size;
            halo.ApplyModifiedProperties();
#endif

            //increase chances of sparks
            ps_on = Random.Range(0, 5);
            // Integer range 0..4, so about one frame in five emits a spark.
            if (ps_on == 1)
            {
                ps.Emit(1);
            }
        }

        else if(evolution == 4)
        {
            //stop sparks
            ps.Stop();
        }
    }
}
