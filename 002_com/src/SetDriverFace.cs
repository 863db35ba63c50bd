/*
 * Lets an animator state set a driver's facial expression when the state is entered and when it is
 * exited. Each callback looks up the DriverAnimEventPassThrough on the animator's own object. If
 * it is found and the matching flag is set, the callback calls the method for the chosen face with
 * the configured duration. DriverView then applies that face and reverts it afterwards if the
 * duration is positive.
 */
using UnityEngine;

public class SetDriverFace : StateMachineBehaviour 
{
    private DriverAnimEventPassThrough passThru;

    public enum FaceType {Standard,
                            Blink,
                            Angry,
                            Happy,
                            Sad}

    public FaceType FaceOnEnter;
    /// <summary>
    /// Zero, the default, leaves the face in place until something else changes it; a positive
    /// value reverts the face after that many seconds.
    /// </summary>
    public float EnterFaceTime;
    public FaceType FaceOnExit;
    public float ExitFaceTime;
    public bool SetOnEnter = true;
    public bool SetOnExit = true;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // The component is looked up again on every callback, and if it is missing the face is
        // left unchanged.
        passThru = animator.gameObject.GetComponent<DriverAnimEventPassThrough>();
        if (passThru != null && SetOnEnter)
        {
            SetFace(passThru, FaceOnEnter, EnterFaceTime);
        }    
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        passThru = animator.gameObject.GetComponent<DriverAnimEventPassThrough>();
        if (passThru != null && SetOnExit)
        {
            SetFace(passThru, FaceOnExit, ExitFaceTime);
        }
    }

    private void SetFace(DriverAnimEventPassThrough driverAnimEventPassThrough, FaceType face, float time)
    {
        if (driverAnimEventPassThrough != null) 
        {
            switch (face)
            {
                case FaceType.Standard:
                    driverAnimEventPassThrough.Standard(time);
                    break;
                case FaceType.Sad:
                    driverAnimEventPassThrough.Sad(time);
                    break;
                 case FaceType.Blink:
                    driverAnimEventPassThrough.Blink(time);
                    break;
                  case FaceType.Angry:
                    driverAnimEventPassThrough.Angry(time);
                    break;
                case FaceType.Happy:
                    driverAnimEventPassThrough.Happy(time);
                    break;
                default:
                    break;
            }
        }
    }
}
