/*
 * Starts an endless ping-pong scale animation on the arrow. By default it pulses to twice its size
 * on every axis. With animateSidewaysOnly set, it stretches to 1.5 times along x only and leaves y
 * and z unchanged. The base size is whatever scale the transform has at Start.
 */
using UnityEngine;

public class TutorialArrow : MonoBehaviour {
    [SerializeField] bool animateSidewaysOnly = false;

    void Start() {
        if (!animateSidewaysOnly) {
            AnimateScale.Do(gameObject,
                    EZAnimation.ANIM_MODE.LoopPingPong,
                    transform.localScale,
                    transform.localScale * 2.0f,
                    EZAnimation.sinusInOut,
                    -1,
                    0,
                    (anim) => {},
                    (anim) => {});
        } else {
            AnimateScale.Do(gameObject,
                    EZAnimation.ANIM_MODE.LoopPingPong,
                    transform.localScale,
                    new Vector3(transform.localScale.x * 1.5f, transform.localScale.y, transform.localScale.z),
                    EZAnimation.sinusInOut,
                    -1,
                    0,
                    (anim) => {},
                    (anim) => {});
        }
    }
}
