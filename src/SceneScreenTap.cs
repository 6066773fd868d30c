using UnityEngine;

public class SceneScreenTap : MonoBehaviour {

	[SerializeField]private ParticleSystem tapEffect;
	[SerializeField]private Camera         _camera;
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(Input.GetMouseButtonDown(0))
		{
            // Gives the screen position a depth of 10 units so the converted point sits in front of
            // the camera instead of at its near plane.
            Vector3 setPos = _camera.ScreenToWorldPoint( Input.mousePosition + new Vector3( 0f, 0f, 10f ) );
			tapEffect.transform.position = setPos;
			// Emits a single particle per tap instead of playing the whole system.
			tapEffect.Emit(1);
		}

	}
}
