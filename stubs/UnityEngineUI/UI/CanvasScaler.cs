// Stand-in for UnityEngine.UI CanvasScaler: holds its width/height match setting.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class CanvasScaler : UIBehaviour
    {
        public float matchWidthOrHeight { get; set; }
    }
}
