/*
 * Grows its object each frame from unit scale toward twice MaxSize, after first tinting the
 * referenced material by Type. Once the cap is reached, the scale is clamped to it. Unless
 * isGrenade is set, Explosion is then scheduled to destroy the object three seconds later.
 */
using UnityEngine;

public class Effect : MonoBehaviour
{
    private float increaseSizeValue = 0.5f;
    public bool isGrenade;
    public float MaxSize;
    public string Type;
    public Material material;

    public Color frag = new Color(255, 188, 0, 129), smoke = new Color(255, 188, 0, 129), flash = new Color(255, 188, 0, 129);
    
    private void Start()
    {
        this.transform.localScale = Vector3.one;


        switch (Type)
        {
            case "Frag":
                material.SetColor("_Color", frag);
                break;
            case "Smoke":
                material.SetColor("_Color", smoke);
                break;
            case "Flash":
                material.SetColor("_Color", flash);
                break;
            // Any unrecognised Type falls back to the frag colour.
            default:
                material.SetColor("_Color", frag);
                break;

        }
    }
    void Update()
    {
        // Growth is linear from a scale of 1. With MaxSize 5 the cap is 10, so 18 steps of 0.5
        // reach it and the next frame clamps.
        if(this.transform.localScale.x < MaxSize * 2)
        {
            this.transform.localScale += new Vector3(increaseSizeValue, increaseSizeValue, increaseSizeValue);
        }
        else
        {
            this.transform.localScale = new Vector3(MaxSize * 2, MaxSize * 2, MaxSize * 2);
            if (!isGrenade)
            {
                Invoke("Explosion", 3f);
            }
        }
        
    }
    void Explosion()
    {
        Destroy(gameObject);
    }


}
