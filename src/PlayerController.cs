using UnityEngine;
using TMPro;

public class PlayerController : MonoBehaviour
{
    /// <summary>
    /// Rigidbody moved with MovePosition/MoveRotation in FixedUpdate and given jump impulses.
    /// </summary>
    public Rigidbody rb;

    public float ypos;
    public float zpos; //this will be key to determine when the game over screen comes up
    public bool canMove;
    public bool canPeek;

    public Camera main;
    public Camera top;

    public GameObject red;
    public GameObject orange;
    public GameObject yellow;
    public GameObject green;
    public GameObject blue;
    public GameObject violet;
    public GameObject pink;

    //useless stats
    public int r;
    public int o;
    public int y;
    public int g;
    public int b;
    public int v;
    public int p;
    public int c;
    public int j;
    /// <summary>
    /// Shared counter that crumbs use to build unique ChucK global names. It is reset to 0 when the
    /// player starts.
    /// </summary>
    public static int count;
    public float timer;

    public TextMesh endText;

    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody>();
        main.enabled = true;
        top.enabled = false;
        canMove = true;
        canPeek = false;
        // Resetting here restarts crumb names from state0 on each scene load.
        count = 0;

        //useless stats
        r = 0;
        o = 0;
        y = 0;
        g = 0;
        b = 0;
        v = 0;
        p = 0;
        c = 0;
        j = 0;
        timer = 0f;
    }

    // Update is called once per frame
    void Update()
    {
        //check position
        zpos = transform.position.z;
        // The canMove guard makes the end screen fire once, because canMove is cleared right away.
        // While peeking canMove is false, so the end check is skipped too.
        if(zpos < -50f && canMove)
        {
            canMove = false;
            DisplayEnd();
        }

        //cam switch
        if (Input.GetKeyDown(KeyCode.C))
        {
            //go from normal to top view
            if(canPeek)
            {
                // canMove doubles as "in normal view": false here means the top camera is active.
                if (canMove)
                {
                    main.enabled = false;
                    top.enabled = true;
                    canMove = false;

                    //useless stat
                    c++;
                }
                //go from top to normal
                else
                {
                    main.enabled = true;
                    top.enabled = false;
                    canMove = true;
                    // Peeking again requires another crumb drop, since DropCrumb is what sets
                    // canPeek.
                    canPeek = false; //to prevent cheating
                }
            }
        }

        //jump
        if(Input.GetKeyDown(KeyCode.J))
        {
            ypos = transform.position.y;
            //can only jump when standing still on the ground
            if(ypos < 1f)
            {
                // A y below 1 is treated as grounded, so a jump can't be repeated mid-air. The
                // impulse is 180 upward.
                rb.AddForce(new Vector3(0f, 180f, 0f), ForceMode.Impulse);

                //useless stat
                j++;
            }
        }

        //help
        if (Input.GetKeyDown(KeyCode.H))
        {
            //this would change scenes to the controls scene
            UnityEngine.SceneManagement.SceneManager.LoadScene("Controls");
        }

        // if you cant move than you can't drop shit
        if (canMove)
        {
            //drop red
            if (Input.GetKeyDown(KeyCode.R))
            {
                DropCrumb(red);

                //useless stat
                r++;
            }

            //drop orange
            if (Input.GetKeyDown(KeyCode.O))
            {
                DropCrumb(orange);

                //useless stat
                o++;
            }

            //drop yellow
            if (Input.GetKeyDown(KeyCode.Y))
            {
                DropCrumb(yellow);

                //useless stat
                y++;
            }

            //drop green
            if (Input.GetKeyDown(KeyCode.G))
            {
                DropCrumb(green);

                //useless stat
                g++;
            }

            //drop blue
            if (Input.GetKeyDown(KeyCode.B))
            {
                DropCrumb(blue);

                //useless stat
                b++;
            }

            //drop violet
            if (Input.GetKeyDown(KeyCode.V))
            {
                DropCrumb(violet);

                //useless stat
                v++;
            }

            //drop pink
            if (Input.GetKeyDown(KeyCode.P))
            {
                DropCrumb(pink);

                //useless stat
                p++;
            }
        }

        // Counts real seconds in all states, including top view and after the end screen.
        timer += Time.deltaTime;
    }

    void FixedUpdate()
    {

        //prevent moving around
        if(canMove)
        {
            float y_trans;
            float z_trans;
            float yRotate;
            Vector3 newpos;
            Vector3 dir;
            Quaternion deltaRotation;

            y_trans = Input.GetAxis("Vertical");
            z_trans = Input.GetAxis("Horizontal");
            yRotate = transform.eulerAngles.y;

            // Forward/back only. The vertical axis moves along the facing direction at 10 units
            // per second. The sign is negated, so positive input moves along -forward.
            dir = new Vector3(-y_trans * 10f * Mathf.Sin(yRotate * Mathf.PI / 180),
                              0,
                              -y_trans * 10f * Mathf.Cos(yRotate * Mathf.PI / 180));
            rb.MovePosition(transform.position + dir * Time.fixedDeltaTime);

            // The horizontal axis turns the player at up to 100 degrees per second about Y instead
            // of strafing.
            newpos = new Vector3(0, z_trans * 100f, 0);
            deltaRotation = Quaternion.Euler(newpos * Time.fixedDeltaTime);
            rb.MoveRotation(rb.rotation * deltaRotation);
        }
    }

    //drop crumbs on the floor
    void DropCrumb(GameObject color)
    {
        float yRotate;
        Vector3 pos_update;

        //adjust position
        yRotate = transform.eulerAngles.y;
        // Spawns one unit along the facing yaw and 3 units up. For example, at yaw 90 the offset
        // is (1, 3, 0).
        pos_update = transform.position + new Vector3(Mathf.Sin(yRotate * Mathf.PI / 180),
                                             3,
                                             Mathf.Cos(yRotate * Mathf.PI / 180));

        //create object at position
        GameObject obj = Instantiate(color) as GameObject;
        obj.transform.position = pos_update;

        //allow camera movement after first drop
        if(canPeek == false)
        {
            // The first drop unlocks the top view.
            canPeek = true;
        }
    }

    //display the end
    void DisplayEnd()
    {
        float t_val;

        // One "day" is 360 seconds of timer. For example, 720 s shows 2.
        t_val = timer / 360f;

        // Looked up by name, so the end text object must be named "End"; inactive ones are searched
        // too, since the end screen may be hidden until it is shown here.
        GameObject obj = System.Array.Find(FindObjectsOfType<TMPro.TextMeshProUGUI>(true), t => t.gameObject.name == "End").gameObject;
        obj.GetComponent<TMPro.TextMeshProUGUI>().text = " red crumbs: " + r.ToString() +
                                                  "\n orange crumbs: " + o.ToString() +
                                                  "\n yellow crumbs: " + y.ToString() +
                                                  "\n green crumbs: " + g.ToString() +
                                                  "\n blue crumbs: " + b.ToString() +
                                                  "\n violet crumbs: " + v.ToString() +
                                                  "\n pink crumbs: " + p.ToString() +
                                                  "\n\n camera switches: " + c.ToString() +
                                                  "\n jumps: " + j.ToString() +
                                                  "\n\n days passed: " + t_val;
        obj.SetActive(true);
    }
}
