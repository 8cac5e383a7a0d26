/*
 * Drives a full-screen black fade and a caption naming the new camera view, each advanced once per
 * frame by flags that callers set through the static instance. FadeIn starts darkening the
 * background and fades the caption in. Once fully opaque, the caption fades out on its own, more
 * slowly. FadeOut, called separately, clears the background again. Each fade runs independently
 * and clears only its own flag when its alpha reaches its limit.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class FadeInOutCam : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake so other scripts can reach it from Start onward; if several exist, the
    /// last one to wake is kept.
    /// </summary>
    public static FadeInOutCam instance;

    [SerializeField]
    private CamerasController camController;
    [SerializeField]
    private Image fadeBackground;
    [SerializeField]
    private TextMeshProUGUI cameraTypeTxt;
    [SerializeField]
    private float speed;
    public bool _FadeIn;
    public bool _FadeOut;
    public bool letterFadeIn, letterFadeOut;
    /// <summary>
    /// Holds the caption's alpha as a running value that the fade steps change and write back into
    /// the text color.
    /// </summary>
    private float letterAlpha;

    private void Start()
    {
        // Overrides the inspector value; at 2 per second the background takes about 0.5 s to go
        // fully black or fully clear.
        speed = 2.0f;
        fadeBackground.color += new Color(Color.black.r, Color.black.g, Color.black.b, 0f);
        // Starts the caption fully transparent while keeping its color.
        cameraTypeTxt.color = new Color(cameraTypeTxt.color.r, cameraTypeTxt.color.g, cameraTypeTxt.color.b, 0f);
    }

    private void Awake()
    {
        instance = this;
    }

    public void FadeIn()
    {
        _FadeIn = true;
        letterFadeIn = true;
        cameraTypeTxt.text = camController.getCurrentCamera();
    }

    public void FadeOut()
    {
        _FadeOut = true;   
    }

    //update is called once per frame
    private void Update()
    {
        Fade();
    }

    private void Fade()
    {
        if(_FadeIn)
        {
            if(fadeBackground.color.a < 1.0f)
            {
                fadeBackground.color += new Color(Color.black.r, Color.black.g, Color.black.b, Time.deltaTime * speed);
                
                if(fadeBackground.color.a >= 1.0f)
                {
                    // Clamps alpha to exactly 1 and forces the color to black, removing the last
                    // frame's overshoot.
                    fadeBackground.color = new Color(Color.black.r, Color.black.g, Color.black.b, 1.0f);
                    _FadeIn = false;
                }
            }
        }

        if (letterFadeIn)
        {
            if (cameraTypeTxt.color.a < 1.0f)
            {
                // At 1.5 per second the caption reaches full opacity in about 0.67 s.
                letterAlpha += Time.deltaTime * 1.5f;
                cameraTypeTxt.color = new Color(cameraTypeTxt.color.r, cameraTypeTxt.color.g, cameraTypeTxt.color.b, letterAlpha);

                if (cameraTypeTxt.color.a >= 1.0f)
                {
                    cameraTypeTxt.color = new Color(cameraTypeTxt.color.r, cameraTypeTxt.color.g, cameraTypeTxt.color.b, 1.0f);
                    letterAlpha = 1.0f;
                    letterFadeIn = false;
                    // Hands over to the fade-out branch below, which begins in this same frame.
                    letterFadeOut = true;
                }
            }
        }

        if (letterFadeOut)
        {
            if (cameraTypeTxt.color.a >= 0f)
            {
                // At 0.6 per second the caption takes about 1.67 s to disappear.
                letterAlpha -= Time.deltaTime * 0.6f;
                cameraTypeTxt.color = new Color(cameraTypeTxt.color.r, cameraTypeTxt.color.g, cameraTypeTxt.color.b, letterAlpha);

                if (cameraTypeTxt.color.a <= 0.0f)
                {
                    cameraTypeTxt.color = new Color(cameraTypeTxt.color.r, cameraTypeTxt.color.g, cameraTypeTxt.color.b, 0f);
                    letterAlpha = 0f;
                    letterFadeOut = false;
                }
            }
        }

        if(_FadeOut)
        {
            if(fadeBackground.color.a >= 0f)
            {
                // Subtracting a color whose rgb is zero lowers only alpha; the branch stops once
                // alpha reaches 0.
                fadeBackground.color -= new Color(Color.black.r, Color.black.g, Color.black.b, Time.deltaTime * speed);

                if(fadeBackground.color.a <= 0.0f)
                {
                    fadeBackground.color = new Color(Color.black.r, Color.black.g, Color.black.b, 0f);
                    _FadeOut = false;
                }
            }
        }
    }
}
