/*
 * Loads the GameSystem scene additively when this scene wakes, unless it is already loaded, so it
 * is never loaded twice.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneMenuTop : MonoBehaviour
{
	void Awake () 
    {
        if( !SceneManager.GetSceneByName( "GameSystem" ).isLoaded )
        {
            SceneManager.LoadScene( "GameSystem", LoadSceneMode.Additive );
        }
	}
	
	void Start () 
    {
    }
    void Update()
    {
    }

}
