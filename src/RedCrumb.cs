using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
#endif

public class RedCrumb : MonoBehaviour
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
        state_str = "state" + PlayerController.count.ToString();
        myChuck = GetComponent<ChuckSubInstance>();

        // Stages advance every 100 ms. 0: gain 0.05→0.2 by 0.0005 (300 steps, about 30 s). 1:
        // delay 15→50 ms by 0.5 (70 steps, 7 s). 2: carrier 220→1000 Hz by 10 (78 steps), then
        // modulation depth 200→500 by 2 (150 steps). 3: gain back to 0.05 (30 steps), then depth
        // 500→300 (100 steps), then it stays at 4.
        myChuck.RunCode(
            @"
            global int " + state_str +
            @";
            float g;
            float del;
            float cf;
            float mg;

            0 => " + state_str + 
            @";
            0.05 => g;
            15 => del;
            220 => cf;
            200 => mg;


            SinOsc m => SinOsc c => Gain g1 => DelayL d => dac;
            m => c => Gain g2 => dac;
                
            // carrier frequency
            cf => c.freq;
            // modulator frequency
            20 => m.freq;
            // index of modulation
            mg => m.gain;
                
            //2 => c.sync;
                
            // feedback
            d => Gain g3 => d;
                
            // set parameters
            del::ms => d.delay;
            g => g1.gain;
            g => g2.gain;
            0.95 => g3.gain;


            while( true ) 
            {
                if(" + state_str + 
                @" == 0)
                {
                    if(g < 0.2)
                    {
                        0.0005 +=> g;
                        g => g1.gain;
                        g => g2.gain;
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
                    if(del < 50)
                    {
                        0.5 +=> del;
                        del::ms => d.delay;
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
                    if(cf < 1000)
                    {
                        10 +=> cf;
                        cf => c.freq;
                    }
                    else if(mg < 500)
                    {
                        2 +=> mg;
                        mg => m.gain;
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
                    if(g > 0.05)
                    {
                        0.005 -=> g;
                        g => g1.gain;
                        g => g2.gain;
                    }
                    else if(mg > 300)
                    {
                        2 -=> mg;
                        mg => m.gain;
                    }
                    else
                    {
                        1 +=> " + state_str + 
                        @";
                    }
                }
                
                Math.random2f(0.5, 10.0) * 20 => float f;
                f => m.freq;
                
                100::ms => now;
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
        // Stops automatic emission only; Emit in stage 3 still works.
        ps.Stop();

        //get halo component and assign it to a var
#if UNITY_EDITOR
        halo = new SerializedObject(GetComponent("Halo"));
#endif

        //fade color value
        alphaColor = GetComponent<MeshRenderer>().material.color;
        // Fade target: the original colour with alpha 0.
        alphaColor.a = 0.0f;
        
        // Kept last so this crumb used the counter value from before the increment.
        PlayerController.count++;
    }

    // Update is called once per frame
    void Update()
    {
        // The visual stage follows the ChucK stage each frame.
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
            // About one frame in five emits a spark.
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
