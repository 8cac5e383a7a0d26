using UnityEngine;

public class BulletHole : MonoBehaviour
{
    /// <summary>
    /// Seconds before this object destroys itself; zero or less destroys it on the first frame.
    /// </summary>
    public float TimeToDisappear;
    private float timer;

    // Update is called once per frame
    void Update()
    {
        timer += Time.deltaTime;
        if(timer >= TimeToDisappear)
        {
            Destroy(this.gameObject);
        }
    }
}
