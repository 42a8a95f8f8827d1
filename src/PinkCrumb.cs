using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
#endif

public class PinkCrumb : MonoBehaviour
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

        // Unique ChucK global per crumb, taken before the counter is incremented.
        state_str = "state" + PlayerController.count.ToString();
        myChuck = GetComponent<ChuckSubInstance>();

        // Each loop waits dur_wiggles seconds, so stage time depends on it. 0: gain 0.01→0.15 in
        // 14 one-second steps. 1: dur divided by 1.05 from 1.0 to ≤0.1 (48 steps). 2: divided by
        // 1.01 to ≤0.05 (70 steps). 3: multiplied by 1.01 back to ≥0.2 (140 steps), then it stays
        // at 4.
        myChuck.RunCode(
            @"
            global int " + state_str +
            @";
            float g;
            float dur_wiggles;

            0 => " + state_str +
            @";
            0.01 => g;
            1.0 => dur_wiggles;


            //// //// //// //// //// 
            // CLASS CONSTRUCTION
            //// //// //// //// ////

            // class for single frequency tone with frequency wiggle feature
            class Harmonic
            {
                // construct tone and send out
                SinOsc sine; Gain gain; NRev rev;
                sine => gain => rev => dac; 
                
                // specify mix
                0.5 => rev.mix;
                
                // function to set tone frequency
                fun void set_freq( float f )
                {
                    f => sine.freq;
                }
                
                // function to set tone gain
                fun void set_gain( float g )
                {
                    g => gain.gain;
                }

                // function to wiggle frequency within a window
                fun void wiggle( SinOsc sine, float f, float win )
                {
                    Math.random2f( -win/2, win/2 ) => float wiggle;
                    wiggle +=> f;
                    f => sine.freq;
                }
            }


            // class for five-frequency complex tone built of Harmonic objects
            class Note
            {
                // initialize parameters
                float f0;
                float vol;
                int sub;
                
                // initialize Harmonics
                Harmonic f0x1;
                Harmonic f0x2;
                Harmonic f0x3;
                Harmonic f0x8;
                Harmonic f0sub;
                
                // function to set fundamental frequency
                fun void set_f0( float f )
                {
                    midi2freq( f ) => f0;
                    
                    Math.random2( 0, 3 ) => sub;
                    
                    // pre-determined harmonic structure of Note
                    [1*f0, 2*f0, 3*f0, 8*f0] @=> float freqs[];
                    
                    f0x1.set_freq( freqs[0] );
                    f0x2.set_freq( freqs[1] );
                    f0x3.set_freq( freqs[2] );
                    f0x8.set_freq( freqs[3] );
                    
                    f0sub.set_freq( freqs[sub]/2 ); 
                }
                
                // function to set volume
                fun void set_vol( float v )
                {
                    v => vol;
                    
                    // pre-determined level balace of Note
                    [0.3*vol, 0.15*vol, 0.1*vol, 0.03*vol] @=> float gains[];
                    
                    f0x1.set_gain( gains[0] );
                    f0x2.set_gain( gains[1] );
                    f0x3.set_gain( gains[2] );
                    f0x8.set_gain( gains[3] );
                    
                    f0sub.set_gain( gains[0] ); 
                }
                
                // function to convert midi notes to Hz
                fun float midi2freq( float m )
                {
                    Math.pow(2, (m - 69) / 12) * 440 => float f;
                    return f;
                }

                // function to wiggle Harmonics
                fun void wiggle()
                {
                    2 * 3 * Math.ceil( f0/100 )  => float win;
                    
                    f0x1.wiggle( f0x1.sine, f0x1.sine.freq(), win );
                    f0x2.wiggle( f0x2.sine, f0x2.sine.freq(), win );
                    f0x3.wiggle( f0x3.sine, f0x3.sine.freq(), win );
                    f0x8.wiggle( f0x8.sine, f0x8.sine.freq(), win );
                    
                    f0sub.wiggle( f0sub.sine, f0sub.sine.freq(), win );
                }
            }


            //// //// //// ////
            // SOUND SYNTHESIS
            //// //// //// ////

            Note note;
            note.set_vol(g);
                
            note.set_f0( 300 );
                
            while( true )
            {
                note.wiggle();
                dur_wiggles::second => now;
                
                if(" + state_str +
                @" == 0)
                {
                    if(g < 0.15)
                    {
                        0.01 +=> g;
                        note.set_vol(g);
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
                    if(dur_wiggles > 0.1)
                    {
                        1.05 /=> dur_wiggles;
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
                    if(dur_wiggles > 0.05)
                    {
                        1.01 /=> dur_wiggles;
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
                    if(dur_wiggles < 0.2)
                    {
                        1.01 *=> dur_wiggles;
                        if(g > 0.05)
                        {
                            0.05 -=> g;
                            note.set_vol(g);
                        }
                    }
                    else
                    {
                        1 +=> " + state_str +
                        @";
                    }
                }
            }
        ");

        // The synced name must equal the patch's global.
        state = gameObject.AddComponent<ChuckIntSyncer>();
        state.SyncInt(myChuck, state_str);
        state.SetNewValue(0);

        //make rotate randomly left or right
        inc = Random.Range(-1.0f, 1.0f);

        //make particle system nonexistent at first
        ps = transform.GetChild(0).GetComponent<ParticleSystem>();
        // Halts automatic emission only; Emit still fires sparks.
        ps.Stop();

        //get halo component and assign it to a var
#if UNITY_EDITOR
        halo = new SerializedObject(GetComponent("Halo"));
#endif

        //fade color value
        alphaColor = GetComponent<MeshRenderer>().material.color;
        // Fade target: same colour with alpha 0.
        alphaColor.a = 0.0f;
        
        // Incremented last so the next crumb gets the next name.
        PlayerController.count++;
    }

    // Update is called once per frame
    void Update()
    {
        // Stage comes from ChucK each frame.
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
            // "m_Size" must match the Halo's serialized field name.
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
            // One-in-five chance per frame, since the upper bound 5 is excluded.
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

        else if(evolution == 5)
        {
            //stop sparks
            ps.Stop();
        }
    }
}
