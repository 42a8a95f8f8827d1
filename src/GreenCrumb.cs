using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
#endif

public class GreenCrumb : MonoBehaviour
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
        // Each crumb gets its own ChucK global name from the shared counter, which is only bumped
        // at the end of this method. Without that, two crumbs would read and write the same state
        // variable.
        state_str = "state" + PlayerController.count.ToString();
        myChuck = GetComponent<ChuckSubInstance>();

        // The ChucK patch runs as a stage machine: 0 raises gain 0.2→2 by 0.05 per loop (36
        // loops), 1 lowers max_pick 50→5 (45 loops), 2 lowers max_dur 500→200 by 5 (60 loops), 3
        // lowers gain 2→0.5 by 0.03 (50 loops), then it stays at 4. Loop length is random, so
        // stage times are not fixed.
        myChuck.RunCode(
            @"
            global int " + state_str +
            @";

            float g;
            float max_pick;
            float min_pick;
            float max_dur;

            0 => " + state_str + 
            @";
            0.2 => g;
            50 => max_pick;
            Math.round(3 * max_pick / 4) => min_pick;
            500 => max_dur;

            // our patch
            Shakers shake => NRev r => dac;
            0.2 => r.mix;
            g => dac.gain;

            // our main loop
            while( true )
            {
                if(" + state_str + 
                @" == 0)
                {
                    if(g < 2)
                    {
                        0.05 +=> g; // CHECK THIS VALUE
                        g => dac.gain;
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
                    if(max_pick > 5)
                    {
                        1 -=> max_pick;
                        Math.round(max_pick / 2) => min_pick;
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
                    if(max_dur > 200)
                    {
                        5 -=> max_dur;
                    }
                    else
                    {
                        1 +=> " + state_str + 
                        @";
                    }
                }
                
                else if(" + state_str + 
                @" == 3)
                {
                    if(g > 0.5)
                    {
                        0.03 -=> g;
                        g => dac.gain;
                    }
                    else
                    { 
                        1 +=> " + state_str + 
                        @";
                    }
                }
                
                // frequency..
                if( Math.randomf() > 0.625 )
                {
                    Math.random2( 13, 19 ) => shake.which;
                    Std.mtof( Math.random2f( 0.0, 128.0 ) ) => shake.freq;
                    Math.random2f( 1, 128 ) => shake.objects;
                }
                
                // shake it!
                Math.random2f(0.8, 1.3) => shake.noteOn;
                if(Math.randomf() > 0.9)
                {
                    max_dur::ms => now; 
                }
                else if(Math.randomf() > .7)
                { 
                    Math.round(max_dur / 2)::ms => now; 
                }
                else if(Math.randomf() > .3)
                {
                    Math.round(max_dur / 3)::ms => now;
                }
                else if(Math.randomf() > .1)
                { 
                    Math.round(max_dur / 4)::ms => now; 
                }
                else
                {
                    1 => int i => int pick_dir;
                    4 * Math.random2f(min_pick, max_pick) => float pick;
                    0.0 => float pluck;
                    0.7 / pick => float inc;
                    
                    for( ; i < pick; i++ )
                    {
                        75::ms => now;
                        Math.random2f(.2,.3) + i*inc => pluck;
                        pluck + -.2 * pick_dir => shake.noteOn;
                        !pick_dir => pick_dir;
                    }
                }
            }
        ");

        // The synced name must be the exact global declared in the patch, so this uses state_str
        // and not a fresh string.
        state = gameObject.AddComponent<ChuckIntSyncer>();
        state.SyncInt(myChuck, state_str);
        state.SetNewValue(0);

        //make rotate randomly left or right
        inc = Random.Range(-1.0f, 1.0f);
    
        //make particle system nonexistent at first
        ps = transform.GetChild(0).GetComponent<ParticleSystem>();
        // Stopping only halts automatic emission. The Emit calls in stage 3 still produce single
        // sparks.
        ps.Stop();

        //get halo component and assign it to a var
#if UNITY_EDITOR
        halo = new SerializedObject(GetComponent("Halo"));
#endif

        //fade color value
        alphaColor = GetComponent<MeshRenderer>().material.color;
        // alphaColor is a copy of the material colour with alpha 0, so the stage 2 fade changes
        // only transparency.
        alphaColor.a = 0.0f;
        
        // Incremented last, so this crumb's name used the value from before the increment.
        PlayerController.count++;
    }

    // Update is called once per frame
    void Update()
    {
        // Visuals follow the stage the ChucK loop reports, so sound and look change together.
        evolution = state.GetCurrentValue();

        //force rotate
        transform.Rotate(0,inc,0, Space.Self);

        if(evolution == 0)
        {

        }

        else if(evolution == 1)
        {

            //scale up
            transform.localScale += new Vector3(0.001f, 0.001f, 0.001f);

            //grow light
            _size += 0.002f;
            // The halo size is written through its serialized property "m_Size", which must match
            // the Halo component's field name.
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
            // Random.Range over ints excludes 5, so this is a one-in-five chance per frame.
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
