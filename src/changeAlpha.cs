/*
 * Pulses the start_Button image's alpha by adding _Step to it each frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class changeAlpha : MonoBehaviour {
    private Image im;
    public float _Step = 0.05f;
    
	// Use this for initialization
	void Start () {
        im = GameObject.Find("start_Button").GetComponent<Image>();
	}
	
	// Update is called once per frame
	void Update () {
        doAlpha();
	}

    void doAlpha()
    {
        float tmpAlpha = im.color.a;

        // The step flips sign once alpha leaves the 0.5 to 1.0 range, so it bounces around that
        // range.
        if (tmpAlpha < 0.5 || tmpAlpha > 1.0f)
        {
            _Step = _Step * -1.0f;
        }
        im.color = new Color(255, 255, 255, tmpAlpha + _Step);
    }
}
