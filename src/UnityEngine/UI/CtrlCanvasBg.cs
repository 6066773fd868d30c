/*
 * A UI Graphic that clears its mesh after the base fills it, so nothing is drawn for it.
 */
using UnityEngine;




namespace UnityEngine.UI
{
    public class CtrlCanvasBg : Graphic
    {

        //背景は描画されないようにするため　例）IkaCmpCopter/Canvas/RawImageBg
        protected override void OnPopulateMesh(VertexHelper v)
        {
            base.OnPopulateMesh(v);
            v.Clear();

        }

    }
}
