/*
 * Scrolls a label leftward across a panel each frame and snaps it back to its start position once
 * it has passed the panel, using widths read at Start and rechecked every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollText : MonoBehaviour
{
    public GameObject panel;
    public GameObject text;//移動させるgameobjectにアタッチ
    public Vector3 labelStartPosition;
    public float speed;
    public float textLength = 0;
    public float panelLength = 0;

    void Start()
    {
        panelLength = panel.GetComponent<RectTransform>().rect.width;
        textLength = text.GetComponent<RectTransform>().rect.width;

        //初期位置を代入
        labelStartPosition = text.transform.localPosition;
    }

    void Update()
    {
        // Rechecked each frame because the label may resize after Start.
        if (textLength != text.GetComponent<RectTransform>().rect.width)
        {
            Debug.Log("textLength: " + text.GetComponent<RectTransform>().rect.width);
            textLength = text.GetComponent<RectTransform>().rect.width;
        }

        //移動させるオブジェクトにアタッチし、左に移動
        text.transform.Translate(-speed * Time.deltaTime, 0, 0);

        //移動するオブジェクトの座標が文字の長さ以上になったら、初期位置へ戻す
        if (text.transform.localPosition.x < -(textLength - labelStartPosition.x + panelLength))
        {
            text.transform.localPosition = labelStartPosition;
        }
    }

}
