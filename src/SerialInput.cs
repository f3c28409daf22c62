/*
 * Validates a typed serial on submit and, if it passes, shows a callback panel; otherwise it
 * writes an error into a text label. Start looks up the input and the error label by object name
 * and hides the panel, so both named objects must exist in the scene before Start runs.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class SerialInput : MonoBehaviour
{
    InputField mInput;
    Text errorText;
    public GameObject call_back_panel;

    // Use this for initialization
    void Start()
    {
        mInput = GameObject.Find("Input").GetComponent<InputField>();
        errorText = GameObject.Find("errorText").GetComponent<Text>();
        ClosePanel();
    }

    public void OnSubmit()
    {
        //フィールドから値を取得
        string s = mInput.text;

        if (!String.IsNullOrEmpty(s) && CheckSerial(s))
        {
            Debug.Log("SEND SERIAL TO SERVER");
            errorText.text = "SEND SERIAL TO SERVER";
            OpenPanel();
        }
        else
        {
            Debug.Log("NO TEXT DATA");
            errorText.text = "INVALID TEXT DATA";
        }
    }

    public void OpenPanel()
    {
        call_back_panel.SetActive(true);
    }

    public void ClosePanel()
    {
        call_back_panel.SetActive(false);
    }

    /// <summary>
    /// Accepts only serials of 10 or more characters that are neither all letters nor all digits;
    /// e.g. "ABCDEFGHIJ" and "0123456789" fail, while "ABC1234567" passes.
    /// </summary>
    public bool CheckSerial(string serial)
    {
        if (10 > serial.Length)
            return false;

        if (IsUpperORLowerLatin(serial))
            return false;

        if (IsNumericLatin(serial))
            return false;

        return true;
    }

    //半角英大文字小文字アルファベットのみか調べる
    private bool IsUpperORLowerLatin(string str)
    {
        // Returns true for an empty string; CheckSerial never reaches this with one because of its
        // length check.
        for (int i = 0, j = str.Length; i < j; i++)
        {
            char c = str[i];

            if (('A' <= c && c <= 'Z') || ('a' <= c && c <= 'z'))
                continue;

            return false;
        }

        return true;
    }

    //半角数字のみか調べる
    private bool IsNumericLatin(string str)
    {
        for (int i = 0, j = str.Length; i < j; i++)
        {
            char c = str[i];

            //48 - 57 数字
            if (('0' <= c && c <= '9'))
            {
                continue;
            }

            return false;
        }
        return true;
    }

}
