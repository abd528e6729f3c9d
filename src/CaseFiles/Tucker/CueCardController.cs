/*
 * Cue is a trick-shot card whose normal play boosts the next damage dealt by a selected target,
 * and whose power-caused play also lets a chosen hero use a power; the base class sets the order
 * of the two steps.
 */
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using System.Collections;

namespace CaseFiles.Tucker
{
  public class CueCardController : TrickShotCardController
  {
    public CueCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
    {
    }

    protected override IEnumerator NormalPlayRoutine()
    {
      IEnumerator playRoutine = GameController.SelectTargetAndIncreaseNextDamageDealt(DecisionMaker, 2, 1, cardSource: GetCardSource());
      if (UseUnityCoroutines)
      {
        yield return GameController.StartCoroutine(playRoutine);
      }
      else
      {
        GameController.ExhaustCoroutine(playRoutine);
      }
    }

    protected override IEnumerator PlayedByYourPowerRoutine()
    {
      // This runs only on the bonus path; the decision maker picks a hero, who then uses a power.
      IEnumerator playRoutine = GameController.SelectHeroToUsePower(DecisionMaker, cardSource: GetCardSource());
      if (UseUnityCoroutines)
      {
        yield return GameController.StartCoroutine(playRoutine);
      }
      else
      {
        GameController.ExhaustCoroutine(playRoutine);
      }
    }
  }
}
