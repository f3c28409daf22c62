/*
 * Debounces button presses, ignoring any press within 0.1 seconds of the last accepted one.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollViewController : MonoBehaviour
{

    float butOldTime;

    void OnClick()
    {
        doSpring();
    }

    //おためし用
	public void doSpring()
	{
        // butOldTime starts at 0, so presses in the first 0.1 s of play are ignored too.
        if(Time.time < butOldTime + 0.1f){
            //0.1秒以内に押されてたら何もしない
            return;
        }

		GameObject ScrollView = GameObject.Find("Stage Scroll View");

		if(ScrollView != null){
		}

		//ボタンの下して最終の時間を代入》
		butOldTime = Time.time;

	}

}
