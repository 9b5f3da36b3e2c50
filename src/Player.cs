using UnityEngine;

using DG.Tweening;

/// <summary>
/// Runs back and forth along z on the current platform while ready. A tap (Inverse), a wall or an end
/// of the standing elements turns it round; touching an obstacle is a hit. Balance writes the four
/// speed fields by reflection, so their names and types must stay.
/// </summary>
public class Player : MonoBehaviour
{
    public static Player instance;



    [SerializeField] private float speedInit = 7.5f;
    [SerializeField] private float speedMax = 15f;
    [SerializeField] private float speedDelta = 0.1f;
    [SerializeField] private float accelerationTime = 1f;

    [SerializeField] private Transform skin_holder;
    [SerializeField] private GameObject light_aura;
    [SerializeField] private float jump_time = 0.5f;

    private bool ready;
    private int direction = 1;
    private float speed;
    private float speedTarget;
    private int difficultyRate;
    private Vector3 startPos;
    private Color color = Color.white;
    private GameObject skin;



    void Awake()
    {
        instance = this;
        startPos = transform.position;
    }



    void Update()
    {
        if (!ready)
            return;

        // Reaches the level's speed over accelerationTime.
        speed = Mathf.MoveTowards(speed, speedTarget, speedTarget / accelerationTime * Time.deltaTime);
        transform.position += new Vector3(0f, 0f, direction * speed * Time.deltaTime);

        // The ends of the standing elements turn it where no wall meets it: in a step's jump, a step
        // back or before a trap's late walls.
        Platform_Controller p = Game_Manager.instance.Get_CurrentPlatform();
        int width = p != null ? p.Get_ElemActiveWidth() : 0;
        if (width > 0 && (transform.position.z - p.GetEffectPoint().z) * direction > width / 2f)
            Inverse();
    }



    private void OnTriggerEnter(Collider other)
    {
        if (!ready)
            return;

        if (other.GetComponentInParent<Obstacle>() != null)
        {
            Game_Manager.instance.Hit_Event();
        }
        else if (other.CompareTag("Wall") && Mathf.Sign(other.transform.position.z - transform.position.z) == direction)
        {
            Inverse();
        }
    }



    public void Set_Ready(bool b)
    {
        ready = b;
    }

    public void Reset()
    {
        Reset(startPos);
    }

    public void Reset(Vector3 pos)
    {
        transform.DOKill();
        CancelInvoke("Stop");

        ready = false;
        direction = 1;
        speed = 0f;
        transform.position = pos;
    }

    public void Inverse()
    {
        direction = -direction;
    }

    public Vector3 Get_Pos()
    {
        return transform.position;
    }



    /// <summary>
    /// Lowers the next Set_Speeds by the saved difficulty rate, in percent.
    /// </summary>
    public void Set_DifficultyRate()
    {
        difficultyRate = PlayerPrefs.GetInt("levelDifficultyRate");
    }

    /// <summary>
    /// speedInit on level 1, speedDelta more each level, at most speedMax.
    /// </summary>
    public void Set_Speeds(int level)
    {
        speedTarget = Mathf.Min(speedInit + speedDelta * (level - 1), speedMax) * (100 - difficultyRate) / 100f;
    }



    /// <summary>
    /// Jumps keep the running z: only x and y go to the target.
    /// </summary>
    public void Jump_Forward(Vector3 v)
    {
        transform.DOMoveX(v.x, jump_time).SetEase(Ease.Linear);
        transform.DOMoveY(v.y, jump_time).SetEase(Ease.OutBack);
    }

    public void Jump_ForwardAndStop(Vector3 v)
    {
        Jump_Forward(v);

        Invoke("Stop", jump_time);
    }

    public void Jump_BACK(Vector3 v)
    {
        Jump_Forward(v);
    }

    void Stop()
    {
        ready = false;
    }

    public void Fall()
    {
        ready = false;

        transform.DOKill();
        transform.DOMoveY(transform.position.y - 10f, 1f).SetEase(Ease.InCubic);
    }



    public void Set_Color(Color c, float t)
    {
        color = c;

        if (skin == null)
            return;

        foreach (Renderer r in skin.GetComponentsInChildren<Renderer>())
            r.material.DOColor(c, "_Color", t);
    }

    /// <summary>
    /// Wears g (a new instance of a skin prefab) in place of the previous skin.
    /// </summary>
    public void Set_SKIN(GameObject g)
    {
        if (skin != null)
            Destroy(skin);

        skin = g;
        skin.transform.SetParent(skin_holder, false);
        skin.transform.localPosition = Vector3.zero;
        skin.GetComponent<Rigidbody>().isKinematic = true;

        Set_Color(color, 0f);
    }

    public void Show_LightAura()
    {
        light_aura.SetActive(true);
    }

    public void Hide_LightAura()
    {
        light_aura.SetActive(false);
    }
}
