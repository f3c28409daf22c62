/*
 * Each physics step, measures the height above the Terrain2D layer. It plays a ground particle
 * effect when close, zooms the camera out with height, and passes the distance to PlayTopObj
 * through TerrainDistSet.
 */
using UnityEngine;

public class bgKyori : MonoBehaviour {

    private Vector2 pos;
    public float dist;
    public GameObject PlayTopObj;
    public Camera mainCam;

    public ParticleSystem parSys;
    private bool parON;
    private float parStopTime;

	// Use this for initialization
	void Start () {
        parSys.Stop();
        parON = false;
        parStopTime = 1.0f;
	}
	
	void FixedUpdate () {
        pos = new Vector2(transform.position.x, transform.position.y);
        RaycastHit2D hit = Physics2D.Raycast(pos, Vector2.down, 1000.0f, 1 << LayerMask.NameToLayer("Terrain2D"));

        if (hit.collider != null)
        {
            // With no hit within 1000 units, dist keeps its last value.
            dist = Mathf.Abs(hit.point.y - transform.position.y);
        }

        if(dist < 0.5f){
            changePar(true);
        }else{
            changePar(false);
        }

        Vector2 startP = new Vector2(0.0f, mainCam.orthographicSize);
        // The orthographic size eases 10% per step toward 10 + dist/2. For example, dist 4 gives a
        // target of 12, so a size of 10 becomes 10.2.
        Vector2 targetP = new Vector2(0.0f, 10.0f + (dist/2.0f));
        Vector2 nowCamPos = Vector2.Lerp(startP, targetP, 0.1f);
        mainCam.orthographicSize = nowCamPos.y;
        PlayTopObj.SendMessage("TerrainDistSet", dist);
	}

    private void changePar(bool onoff)
    {
        if (onoff)
        {
            parStopTime = 1.0f;
            if (!parON)
            {
                parSys.Play();
                parON = true;
            }
        }else{
            if (parON)
            {
                // Particles stop only after about one second spent at 0.5 or more; dropping back
                // below 0.5 resets that delay.
                if(parStopTime <= 0){
                    parSys.Stop();
                    parON = false;
                }else{
                    parStopTime -= Time.deltaTime;
                }
                
            }
        }
    }
}
