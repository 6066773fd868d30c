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
            // Adds 10 units along the camera's forward to the screen position so the converted
            // point sits in front of the camera instead of at its near plane.
            Vector3 setPos = _camera.ScreenToWorldPoint( Input.mousePosition + _camera.transform.forward * 10f );
			tapEffect.transform.position = setPos;
			// Emits a single particle per tap instead of playing the whole system.
			tapEffect.Emit(1);
		}

	}
}
