/*
 * Declares a text holder whose contents can be set and read back.
 */
using UnityEngine;
using UnityEngine.UI;


internal interface IBoard
{
    void SetText(string str);
    string GetText();
}
