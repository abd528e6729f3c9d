using System.Collections;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace CaseFiles.Tucker;

/// <summary>
/// A trick-shot card with two effects: a normal play that destroys one card chosen among ongoing
/// cards and environment cards that are not targets, and a power-driven play that deals 2
/// projectile damage to one target with the environment as the source. Each effect runs its engine
/// coroutine by yielding under Unity or exhausting it otherwise.
/// </summary>
public class ScratchCardController : TrickShotCardController
{
    public ScratchCardController(Card card, TurnTakerController turnTakerController)
        : base(card, turnTakerController)
    {
    }

    protected override IEnumerator NormalPlayRoutine()
    {
        // A card qualifies if it has the "ongoing" keyword or is an environment card that is not a
        // target; the label is the text players see for that criteria.
        var playRoutine = GameController.SelectAndDestroyCard(
            DecisionMaker,
            new LinqCardCriteria(
                (card =>
                    (card != null && GameController.DoesCardContainKeyword(card, "ongoing")) ||
                    (card.IsEnvironment && !card.IsTarget)),
                "ongoing or non-target environment"),
            false,
            cardSource: GetCardSource());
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
        // The damage is credited to the environment turn taker, not to this hero, so effects that
        // depend on who dealt the damage apply to the environment.
        var damageSource = new DamageSource(GameController, FindEnvironment().TurnTaker);
        var playRoutine = GameController.SelectTargetsAndDealDamage(
            DecisionMaker,
            damageSource,
            2,
            DamageType.Projectile,
            1,
            false,
            1,
            cardSource: GetCardSource());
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
