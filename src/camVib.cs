/*
 * After each vibOn call, shakes the object's local position randomly around a rest position for
 * vibTimeMax seconds, then puts it back.
 */
using UnityEngine;

public class camVib : MonoBehaviour
{
    public float vibTimeMax;
    public float vibXmax;
    public float vibYmax;

    public float vibTime;
    public bool vibFlag;
    public Vector3 oldPos;
    
    

    void Start()
    {
        oldPos = new Vector3(0.0f, 0.0f, 0.0f);
        // Start zeroes oldPos before calling vibOff, so the object begins at its local origin.
        vibOff();
    }

    void Update()
    {
        if (vibFlag)
        {
            float vx = UnityEngine.Random.Range(-vibXmax, vibXmax);
            float vy = UnityEngine.Random.Range(-vibYmax, vibYmax);

            transform.localPosition = oldPos + new Vector3(vx, vy, 0.0f);
            vibTime -= Time.deltaTime;
            if (vibTime < 0){
                vibOff();
            }
        }
    }

    public void vibOn()
    {
        vibTime = vibTimeMax;
        // The rest position is captured only when not already shaking. A repeat call therefore
        // extends the shake without saving a displaced position.
        if (!vibFlag) oldPos = transform.localPosition;
        vibFlag = true;
        Debug.Log("yureON");
    }

    private void vibOff()
    {
        vibFlag = false;
        vibTime = 0.0f;
        transform.localPosition = oldPos;
    }
}
