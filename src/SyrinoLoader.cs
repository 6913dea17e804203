/*
 * Unity component whose Start and Update hooks are both empty, so it runs no logic.
 */
using UnityEngine;

public class SyrinoLoader : MonoBehaviour
{

    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
