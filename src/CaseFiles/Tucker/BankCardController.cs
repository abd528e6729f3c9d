/*
 * Bank is a trick-shot card: each play deals damage, and a play flagged as caused by this hero's
 * power also lets a hero draw a card. The base class runs NormalPlayRoutine first and runs
 * PlayedByYourPowerRoutine after it only when that flag is set.
 */
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using System.Collections;

namespace CaseFiles.Tucker
{
  public class BankCardController : TrickShotCardController
  {
    public BankCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
    {
    }

    protected override IEnumerator NormalPlayRoutine()
    {
      DamageSource dealDamageSource = new DamageSource(GameController, CharacterCard);
      // The hero character card deals 1 irreducible projectile damage to up to 3 targets the
      // player selects, with none required.
      IEnumerator playRoutine = GameController.SelectTargetsAndDealDamage(DecisionMaker, dealDamageSource, 1, DamageType.Projectile, 3, false, 0, true, false, false, cardSource: GetCardSource());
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
      IEnumerator playRoutine = GameController.SelectHeroToDrawCard(DecisionMaker, cardSource: GetCardSource());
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
