/*
 * A handgun card whose power has the character deal 2 projectile damage to one target, then choose
 * between playing a trick-shot card from hand and drawing a card. Each option carries a condition
 * that decides whether it can be picked and a message shown when it cannot, and the decision has
 * its own message for when neither can be picked. The special string lists the trick-shot cards in
 * hand so the first option's availability is visible.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace CaseFiles.Tucker;

public class RevolverCardController : CardController
{
    public RevolverCardController(Card card, TurnTakerController turnTakerController)
        : base(card, turnTakerController)
    {
        SpecialStringMaker.ShowListOfCardsAtLocation(TurnTaker.ToHero().Hand,
            HandelabraGameEngineExtensions.CardHasKeywordCriteria(GameController, "trick-shot"));
    }

    public override IEnumerator UsePower(int index = 0)
    {
        var damageSource = new DamageSource(GameController, CharacterCard);
        // Damage is sourced from the character card: 2 projectile damage to a single target,
        // resolved before the follow-up choice.
        var powerRoutine = GameController.SelectTargetsAndDealDamage(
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
            yield return GameController.StartCoroutine(powerRoutine);
        }
        else
        {
            GameController.ExhaustCoroutine(powerRoutine);
        }

        // The turn taker's name is reused in the player-facing messages below.
        var hero = TurnTaker.Name;
        // Play is available only if the hero may play cards from hand and holds at least one
        // trick-shot card; draw is available only if the hero may draw.
        var options = new List<Function>
        {
            new(HeroTurnTakerController,
                "Play a Trick-Shot card",
                SelectionType.PlayCard,
                () => SelectAndPlayCardFromHand(
                    HeroTurnTakerController,
                    true,
                    null,
                    HandelabraGameEngineExtensions.CardHasKeywordCriteria(GameController, "trick-shot")),
                CanPlayCardsFromHand(HeroTurnTakerController) &&
                HeroTurnTaker.Hand.Cards.Any(card => card != null && GameController.DoesCardContainKeyword(card, "trick-shot")),
                $"{hero} cannot play any trick-shot cards."),
            new(HeroTurnTakerController,
                "Draw a card",
                SelectionType.DrawCard,
                () => DrawCard(HeroTurnTaker),
                CanDrawCards(HeroTurnTakerController),
                $"{hero} cannot draw any cards.")
        };
        // The message argument covers the case where both options are unavailable.
        var decision = new SelectFunctionDecision(GameController,
            DecisionMaker,
            options,
            true,
            null,
            $"{hero} cannot draw nor play trick-shot cards.",
            null,
            GetCardSource());
        powerRoutine = GameController.SelectAndPerformFunction(decision);
        if (UseUnityCoroutines)
        {
            yield return GameController.StartCoroutine(powerRoutine);
        }
        else
        {
            GameController.ExhaustCoroutine(powerRoutine);
        }
    }
}
