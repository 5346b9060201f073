using UnityEngine;

public class TestLevelSwither : MonoBehaviour
{
    static int LevelID = 0;

    // Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // Mouse clicks step through every scene in the build, wrapping back to scene 0; static
            // so the index survives the load.
            LevelID = (LevelID + 1) % Application.levelCount;
            Application.LoadLevel(LevelID);
        }	
	}
}
