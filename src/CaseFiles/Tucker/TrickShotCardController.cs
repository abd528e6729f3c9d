/*
 * Trick-shot cards share one play sequence: the card's own effect always runs, then a bonus effect
 * runs only when the journal holds the PlayedByYourPower property for this card. Tucker's
 * character card records that property for trick-shot plays caused by his power.
 */
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using System.Collections;

namespace CaseFiles.Tucker
{
  public abstract class TrickShotCardController : CardController
  {
    public static string PlayedByYourPower = "PlayedByYourPower";

    public TrickShotCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
    {
    }

    public override IEnumerator Play()
    {
      IEnumerator routine = NormalPlayRoutine();
      if (UseUnityCoroutines)
      {
        yield return GameController.StartCoroutine(routine);
      }
      else
      {
        GameController.ExhaustCoroutine(routine);
      }

      if (IsPropertyTrue(PlayedByYourPower))
      {
        routine = PlayedByYourPowerRoutine();
        if (UseUnityCoroutines)
        {
          yield return GameController.StartCoroutine(routine);
        }
        else
        {
          GameController.ExhaustCoroutine(routine);
        }

        // Clearing the flag after the bonus keeps it from carrying over to a later play of the
        // same card.
        Journal.RemoveCardProperties(Card, PlayedByYourPower);
      }
    }

    protected abstract IEnumerator NormalPlayRoutine();

    protected abstract IEnumerator PlayedByYourPowerRoutine();
  }
}
