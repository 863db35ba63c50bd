/*
 * Shows one progress star of a session goal in one of three states. Setting CurrentState swaps the
 * main sprite and shows exactly the one matching state object among those assigned.
 * SessionGoalSymbol sets it for each star whenever it repopulates.
 */
using UnityEngine;
using com.torvinex.unityui;

public class SessionGoalItemSymbol : MonoBehaviour
{

      /// <summary>
      /// INACTIVE is not yet earned, ACTIVE is earned, and COOLDOWN is shown while the goal is
      /// cooling down.
      /// </summary>
      public enum State
      {
            INACTIVE,
            ACTIVE,
            COOLDOWN,
      }

      /// <summary>
      /// Values set here through serialization bypass the property setter, so no visuals update
      /// until CurrentState is assigned in code.
      /// </summary>
      [SerializeField]
      private State _currentState;

      [SymbolVariable]
      public GameObject InactiveObject;

      [SymbolVariable]
      public GameObject ActiveObject;

      [SymbolVariable]
      public GameObject CooldownObject;

      public Sprite InactiveImage;
      public Sprite ActiveImage;
      public Sprite CooldownImage;

      public UnityEngine.UI.Image MainImage;

      [SymbolVariable]
      public State CurrentState
      {
            get { return _currentState; }
            set
            {
                  _currentState = value;
                  // Without a MainImage the state is stored but neither sprites nor the three
                  // objects change.
                  if (MainImage != null)
                  {
                        switch (_currentState)
                        {
                              case State.INACTIVE:
                                    MainImage.sprite = InactiveImage;
                                    if (InactiveObject != null)
                                          InactiveObject.SetActive(true);

                                    if (ActiveObject != null)
                                          ActiveObject.SetActive(false);
                                    if (CooldownObject != null)
                                          CooldownObject.SetActive(false);

                                    break;
                              case State.ACTIVE:
                                    MainImage.sprite = ActiveImage;
                                    if (InactiveObject != null)
                                          InactiveObject.SetActive(false);

                                    if (ActiveObject != null)
                                          ActiveObject.SetActive(true);
                                    if (CooldownObject != null)
                                          CooldownObject.SetActive(false);
                                    // Only ACTIVE forces the image alpha to 1; the other states
                                    // keep whatever colour it already has.
                                    MainImage.color = new Color(MainImage.color.r, MainImage.color.g, MainImage.color.b, 1.0f);
                                    break;
                              case State.COOLDOWN:
                                    // Cooldown reuses InactiveImage for the main sprite;
                                    // CooldownImage is not read by this setter.
                                    MainImage.sprite = InactiveImage;
                                    if (InactiveObject != null)
                                          InactiveObject.SetActive(false);

                                    if (ActiveObject != null)
                                          ActiveObject.SetActive(false);
                                    if (CooldownObject != null)
                                          CooldownObject.SetActive(true);

                                    break;
                        }
                  }
            }
      }
      
}
