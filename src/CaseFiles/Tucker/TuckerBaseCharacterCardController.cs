/*
 * Tucker's character card watches card plays and marks the trick-shot cards that his own power put
 * into play, so that their Play adds the bonus effect.
 */
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using System.Collections;

namespace CaseFiles.Tucker
{
  public class TuckerBaseCharacterCardController : HeroCharacterCardController
  {
    public TuckerBaseCharacterCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
    {
    }

    public override void AddTriggers()
    {
      AddTrigger((PlayCardAction playCardAction) => WasTrickShotPlayedByYourPower(playCardAction), (PlayCardAction playCardAction) => TrickShotPlayedByYourPowerResponse(playCardAction), new TriggerType[]
      {
        TriggerType.StoreResults,
        TriggerType.AddStatusEffect
      }, TriggerTiming.After, isConditional: true);
    }

    private bool WasTrickShotPlayedByYourPower(PlayCardAction playCardAction)
    {
      // This matches only when the played card has the trick-shot keyword and the power behind the
      // play belongs to this hero; a play with no card source or power source yields null here and
      // does not match.
      return playCardAction != null && GameController.DoesCardContainKeyword(playCardAction.CardToPlay, "trick-shot") && playCardAction?.CardSource?.PowerSource?.TurnTakerController == TurnTakerController;
    }

    private IEnumerator TrickShotPlayedByYourPowerResponse(PlayCardAction playCardAction)
    {
      Card card = playCardAction.CardToPlay;

      Journal.RecordCardProperties(card, TrickShotCardController.PlayedByYourPower, true);
      yield break;
    }
  }
}
