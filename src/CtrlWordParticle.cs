/*
 * Turns ParticlePlayground manipulators on and off and moves them onto given transforms, and shows
 * or hides a shiny-button particle system. Each manipulator call returns at once when CtrlScreen
 * reports the simple visual level. Start turns manipulators 0 to 3 off.
 */
using UnityEngine;

public class CtrlWordParticle : MonoBehaviour {

    [SerializeField]
    private ParticlePlayground.PlaygroundParticlesC _shinyButtonParticle;

    private static CtrlWordParticle _instance = null;

    public static CtrlWordParticle GetInstance() {
        if (!_instance) {
            // Found by GameObject name on first use, then cached.
            _instance = GameObject.Find("CtrlWordParticle").GetComponent<CtrlWordParticle>();
        }
        return _instance;
    }

    public ParticlePlayground.ManipulatorObjectC ManipulatorObject(int index) {
        return ParticlePlayground.PlaygroundC.GetManipulator(index);
    }

    public void SetManipulatorTransform(int index, Transform transform) {
        if (CtrlScreen.GetInstance().IsSimpleCurrentVisualLevel()) {
            return;
        }
        ParticlePlayground.ManipulatorObjectC manipulatorObject = ManipulatorObject(index);
        manipulatorObject.SetTransform(transform);
    }

    public void SetManipulatorEnable(int index, bool enable) {
        if (CtrlScreen.GetInstance().IsSimpleCurrentVisualLevel()) {
            return;
        }
        ParticlePlayground.ManipulatorObjectC manipulatorObject = ManipulatorObject(index);
        manipulatorObject.enabled = enable;
    }

    /// <summary>
    /// Disables the manipulator only while it still follows the given transform, so a manipulator
    /// already moved to another object stays on.
    /// </summary>
    public void AutoDisable(int index, Transform transform) {
        if (CtrlScreen.GetInstance().IsSimpleCurrentVisualLevel()) {
            return;
        }
        ParticlePlayground.ManipulatorObjectC manipulatorObject = ManipulatorObject(index);
        if (manipulatorObject.transform.transform == transform) {
            manipulatorObject.enabled = false;
        }
    }

    public void Reset(bool enable) {
        // Covers manipulators 0 to 3 only.
        for (int i=0, iMax = 4; i<iMax; i++) {
            SetManipulatorEnable(i, enable);
        }
    }

    public void SetEnableShinyButton(bool enable) {
        // Does nothing when no shiny-button particle is assigned.
        if (_shinyButtonParticle) {
            _shinyButtonParticle.gameObject.SetActive(enable);
            _shinyButtonParticle.enabled = enable;
        }
    }

    private void Start() {
        Reset(false);
    }
}
