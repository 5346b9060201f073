using UnityEngine;

/// <summary>
/// Has no behaviour; wind runs through ZenritroWindArea.
/// </summary>
public class ZenritroWindManager : MonoBehaviour
{
    void Start() 
    {

    }

    void Update() 
    {
    
    }
}
