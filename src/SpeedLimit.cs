using UnityEngine;

/// <summary>
/// A gate placed ahead of the current platform. After a step the obstacles rush in at the step's
/// multiplier; the first one to reach the gate brings them all back to their normal speed.
/// </summary>
public class SpeedLimit : MonoBehaviour
{
    [SerializeField] private Collider coll;
    [SerializeField] private float delay = 0.2f;



    public void Enable()
    {
        coll.enabled = true;
    }

    /// <summary>
    /// Off for a moment, so an obstacle already inside the gate when it moves counts again.
    /// </summary>
    public void EnableDelayed()
    {
        coll.enabled = false;

        CancelInvoke("Enable");
        Invoke("Enable", delay);
    }

    public void Reposit(float x, float y)
    {
        transform.position = new Vector3(x, y, transform.position.z);
    }



    private void OnTriggerEnter(Collider other)
    {
        Obstacle_Controller.instance.Set_SpeedMultiplier(1f);

        coll.enabled = false;
    }
}
