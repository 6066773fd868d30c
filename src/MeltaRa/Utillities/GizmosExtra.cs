/*
 * Gizmo drawing helpers: one draws a circle as equal line segments around an axis, and the other
 * draws a line with a two-stroke arrowhead.
 */
using UnityEngine;

namespace MeltaRa.Utillities{
	public static class GizmosExtra{


		public static void GizmosDrawCircle(Vector3 position, Vector3 up, float size, int divisions){
		
			Vector3 forward;
			// The first spoke is up*size rotated 90° about x, so it is perpendicular to up only
			// when up has no x component. Each step then rotates it by 360/divisions about up, so
			// 4 divisions draws a square.
			forward = Quaternion.Euler(90f,0f,0f) *( up * size );
			for (int i = 0; i < divisions; i++){
				Vector3 rvp = Quaternion.AngleAxis(360f / divisions, up) * forward;
				Gizmos.DrawLine(position + forward, position + rvp);
				forward = rvp;
			}
		}


		public static void GizmosDrawArrow(Vector3 from, Vector3 to,float arrowSize){
			Gizmos.DrawLine(from,to);
			Vector3 forward;
			forward = to-from;
			forward = forward.normalized* arrowSize;
			
			// The strokes rotate the reversed direction ±45° about the world z axis, so they form
			// a proper head for arrows in the XY plane.
			Gizmos.DrawLine(to,to-Quaternion.Euler(0,0,45f)*(forward));
			Gizmos.DrawLine(to,to-Quaternion.Euler(0,0,-45f)*(forward));
		
		}


		
	}

}
