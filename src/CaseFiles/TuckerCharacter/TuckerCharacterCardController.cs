/*
 * The standard Tucker character card. Its power deals projectile damage to one chosen target and
 * then offers to play a handgun card from hand. Its incapacitated abilities do one of the
 * following: let a hero play a card, heal a hero character card 2 HP, or let a hero move a
 * one-shot from trash to hand. The constructor adds a display of the handgun cards in hand, which
 * are the cards the power's second step can play.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace CaseFiles.Tucker
{
    public class TuckerCharacterCardController : TuckerBaseCharacterCardController
    {
        public TuckerCharacterCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
            // Lists this hero's handgun-keyword cards in hand, matching the filter the power uses
            // later.
            SpecialStringMaker.ShowListOfCardsAtLocation(TurnTaker.ToHero().Hand, GameController.CardHasKeywordCriteria("handgun"));
        }

        private const int PowerDamageAmount = 1;

        public override IEnumerator UsePower(int index = 0)
        {
            // The damage is dealt by this hero's own character card.
            DamageSource damageSource = new DamageSource(GameController, CharacterCard);

            int damageNumeral = GetPowerNumeral(0, PowerDamageAmount);

            // Exactly one target is selected, and the amount is power numeral 0, which defaults to
            // 1.
            IEnumerator powerRoutine = GameController.SelectTargetsAndDealDamage(DecisionMaker, damageSource, damageNumeral, DamageType.Projectile, 1, false, 1, cardSource: GetCardSource());

            // The damage resolves fully before the handgun play is offered.
            if(UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(powerRoutine);
            }
            else
            {
                GameController.ExhaustCoroutine(powerRoutine);
            }

            // The play is limited to cards with the handgun keyword from this hero's own hand.
            powerRoutine = SelectAndPlayCardFromHand(HeroTurnTakerController, true, null, GameController.CardHasKeywordCriteria("handgun"));

            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(powerRoutine);
            }
            else
            {
                GameController.ExhaustCoroutine(powerRoutine);
            }

            yield break;
        }

        public override IEnumerator UseIncapacitatedAbility(int index)
        {
            // An index outside 0 to 2 runs this empty routine.
            IEnumerator incapRoutine = DoNothing();

            switch(index)
            {
                case 0:
                    {
                        incapRoutine = GameController.SelectHeroToPlayCard(DecisionMaker, false, true, false, null, null, null, false, true);
                        break;
                    }
                case 1:
                    {
                        // The heal is offered only to hero character cards.
                        incapRoutine = GameController.SelectAndGainHP(DecisionMaker, 2, false, (Card card) => card != null && card.IsHeroCharacterCard, 1, cardSource: GetCardSource());
                        break;
                    }
                case 2:
                    {
                        // A hero moves a card with the one-shot keyword from their trash into
                        // their own hand.
                        incapRoutine = GameController.SelectHeroToMoveCardFromTrash(DecisionMaker, (HeroTurnTakerController heroTurnTakerController) => heroTurnTakerController.TurnTaker.ToHero().Hand, false, true, false, false, false, true, null, GameController.CardHasKeywordCriteria("one-shot"), GetCardSource());
                        break;
                    }
            }

            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(incapRoutine);
            }
            else
            {
                GameController.ExhaustCoroutine(incapRoutine);
            }

            yield break;
        }
    }
}
