// Stand-in for Handelabra's Sentinels of the Multiverse engine (card and turn taker controllers, triggers),
// written from what the CaseFiles mod calls so that the mod runs here; it is not the real engine.
// Parameters named unusedN stand where the mod passes a constant or null that the stand-in has no rule for.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller
{
    public class TurnTakerController
    {
        public TurnTakerController(TurnTaker turnTaker, GameController gameController)
        {
            TurnTaker = turnTaker;
            GameController = gameController;
        }

        public TurnTaker TurnTaker { get; }
        public GameController GameController { get; }
        public HeroTurnTakerController ToHero() => this as HeroTurnTakerController;
    }

    public class HeroTurnTakerController : TurnTakerController
    {
        public HeroTurnTakerController(TurnTaker turnTaker, GameController gameController) : base(turnTaker, gameController)
        {
        }

        public HeroTurnTaker HeroTurnTaker => TurnTaker.ToHero();
        public Card CharacterCard => TurnTaker.CharacterCard;
    }

    public interface ITrigger
    {
        CardController CardController { get; }
    }

    public class Trigger<T> : ITrigger where T : GameAction
    {
        public Trigger(CardController cardController, Func<T, bool> criteria, Func<T, IEnumerator> response, TriggerTiming timing)
        {
            CardController = cardController;
            Criteria = criteria;
            Response = response;
            Timing = timing;
        }

        public CardController CardController { get; }
        public Func<T, bool> Criteria { get; }
        public Func<T, IEnumerator> Response { get; }
        public TriggerTiming Timing { get; }
    }

    // The strings a card shows beside itself.
    public class SpecialStringMaker
    {
        private readonly List<Func<string>> strings = new List<Func<string>>();

        public void ShowListOfCardsAtLocation(Location location, LinqCardCriteria criteria, object unused3 = null)
        {
            strings.Add(() =>
            {
                List<Card> cards = location.Cards.Where(criteria.Criteria).ToList();
                return $"{criteria.Description} in {location}: {(cards.Count == 0 ? "none" : string.Join(", ", cards))}";
            });
        }

        public void ShowSpecialString(Func<string> text, object unused2 = null, object unused3 = null) => strings.Add(text);

        public IEnumerable<string> GetSpecialStrings() => strings.Select(text => text()).ToList();
    }

    public class CardController
    {
        public CardController(Card card, TurnTakerController turnTakerController)
        {
            Card = card;
            TurnTakerController = turnTakerController;
        }

        public Card Card { get; }
        public TurnTakerController TurnTakerController { get; }
        public GameController GameController => TurnTakerController.GameController;
        public TurnTaker TurnTaker => TurnTakerController.TurnTaker;
        public HeroTurnTakerController HeroTurnTakerController => TurnTakerController.ToHero();
        public HeroTurnTakerController DecisionMaker => HeroTurnTakerController;
        public HeroTurnTaker HeroTurnTaker => TurnTaker.ToHero();
        public Card CharacterCard => TurnTaker.CharacterCard;
        public CardController CharacterCardController => CharacterCard.Controller;
        public bool UseUnityCoroutines => GameController.UseUnityCoroutines;
        public SpecialStringMaker SpecialStringMaker { get; } = new SpecialStringMaker();
        public Game Game => GameController.Game;
        public Journal Journal => Game.Journal;

        // The power of this card that is being used, if any: it goes with this card's CardSource.
        internal Power PowerInUse { get; set; }

        public CardSource GetCardSource(object unused1 = null) => new CardSource(this, PowerInUse);

        public virtual IEnumerator Play() => DoNothing();
        public virtual IEnumerator UsePower(int index = 0) => DoNothing();
        public virtual IEnumerator UseIncapacitatedAbility(int index) => DoNothing();
        public virtual void AddTriggers()
        {
        }

        public virtual CustomDecisionText GetCustomDecisionText(IDecision decision) => null;

        /// <summary>
        /// Returns the default numeral unchanged in this stub, unlike the engine, which also
        /// applies effects that change power numerals.
        /// </summary>
        public int GetPowerNumeral(int index, int defaultNumeral) => defaultNumeral;
        public int GetNumberOfCardsDiscarded(List<DiscardCardAction> results) => results.Count;
        public int GetNumberOfCardsSelected(List<SelectCardDecision> results) => results.Count(decision => decision.SelectedCard != null);
        public Card GetSelectedCard(List<SelectCardDecision> results) => results.FirstOrDefault(decision => decision.SelectedCard != null)?.SelectedCard;
        public Card GetRevealedCard(List<Card> revealed) => revealed.FirstOrDefault();
        public bool DidPlayerAnswerYes(List<YesNoCardDecision> results) => results.Any(decision => decision.Answer);
        public bool DidDiscardCards(List<DiscardCardAction> results) => results.Count > 0;
        public bool DidMoveCard(List<MoveCardAction> results) => results.Count > 0;
        public bool WasPowerUsed(List<UsePowerDecision> results) => results.Any(decision => decision.SelectedPower != null);
        public bool WasDamageDealt(List<DealDamageAction> results) => results.Any(action => action.Amount > 0);
        public bool CanPlayCardsFromHand(HeroTurnTakerController hero) => !hero.TurnTaker.IsIncapacitatedOrOutOfGame && hero.HeroTurnTaker.Hand.HasCards;
        public bool CanDrawCards(HeroTurnTakerController hero) => !hero.TurnTaker.IsIncapacitatedOrOutOfGame && hero.HeroTurnTaker.Deck.HasCards;
        public bool IsPropertyTrue(string key) => Journal.Entry(Card, key).Value is true;
        public bool HasBeenSetToTrueThisTurn(string key) => IsPropertyTrue(key) && Journal.Entry(Card, key).Turn == Game.TurnIndex;
        public void SetCardPropertyToTrueIfRealAction(string key) => Journal.RecordCardProperties(Card, key, true);
        public TurnTakerController FindEnvironment() => GameController.FindTurnTakerController(Game.TurnTakers.First(turnTaker => turnTaker.IsEnvironment));
        public IEnumerable<TurnTaker> FindTurnTakersWhere(Func<TurnTaker, bool> criteria) => GameController.FindTurnTakersWhere(criteria);
        public IEnumerator DoNothing() => GameController.DoNothing();
        public IEnumerator AddStatusEffect(StatusEffect effect, bool showMessage) => GameController.AddStatusEffect(effect, showMessage, GetCardSource());
        public IEnumerator DrawCard(HeroTurnTaker hero) => GameController.DrawCard(hero, cardSource: GetCardSource());

        public IEnumerator SelectAndPlayCardFromHand(HeroTurnTakerController hero, bool optional, List<PlayCardAction> storedResults = null, LinqCardCriteria cardCriteria = null)
            => GameController.SelectAndPlayCardFromHand(hero, optional, storedResults, cardCriteria, cardSource: GetCardSource());

        public IEnumerator SelectAndDiscardCards(HeroTurnTakerController hero, int? numberOfCards, bool optional, List<DiscardCardAction> storedResults = null, TurnTaker responsibleTurnTaker = null)
            => GameController.SelectAndDiscardCards(hero, numberOfCards, optional, null, storedResults, GetCardSource());

        // Uses a power of the hero whose character card controller is given.
        public IEnumerator SelectAndUsePower(CardController characterCardController, bool optional = false, Func<Power, bool> powerCriteria = null, List<UsePowerDecision> storedResults = null, bool requireActiveOutput = false)
            => GameController.SelectAndUsePower(characterCardController.HeroTurnTakerController, optional, powerCriteria, storedResults: storedResults, cardSource: GetCardSource());

        public IEnumerator RevealCard_DiscardItOrPutItOnDeck(HeroTurnTakerController hero, TurnTakerController revealer, Location deck, bool unused4, bool unused5)
        {
            List<Card> revealed = new List<Card>();
            yield return GameController.RevealCards(revealer, deck, 1, revealed, false, RevealedCardDisplay.Message, cardSource: GetCardSource());
            Card card = GetRevealedCard(revealed);
            if (card != null)
            {
                List<Function> options = new List<Function>
                {
                    new Function(hero, "Discard it", SelectionType.MoveCardToTrash, () => GameController.MoveCard(revealer, card, card.Owner.Trash, cardSource: GetCardSource())),
                    new Function(hero, "Put it back", SelectionType.ReplaceCard, () => GameController.MoveCard(revealer, card, deck, cardSource: GetCardSource()))
                };
                yield return GameController.SelectAndPerformFunction(new SelectFunctionDecision(GameController, hero, options, false, cardSource: GetCardSource()));
            }
        }

        // Reveals as many cards as there are destinations, and moves a chosen one to each destination in turn.
        public IEnumerator RevealCardsFromDeckToMoveToOrderedDestinations(HeroTurnTakerController hero, Location deck, List<MoveCardDestination> destinations, bool unused4, bool unused5, object unused6, bool unused7)
        {
            List<Card> revealed = new List<Card>();
            yield return GameController.RevealCards(TurnTakerController, deck, destinations.Count, revealed, false, RevealedCardDisplay.Message, cardSource: GetCardSource());
            foreach (MoveCardDestination destination in destinations)
            {
                foreach (Card card in GameController.Choose(SelectionType.MoveCard, revealed, 1, 1, GetCardSource()))
                {
                    revealed.Remove(card);
                    yield return GameController.MoveCard(hero, card, destination.Location, cardSource: GetCardSource());
                }
            }
        }

        public ITrigger AddTrigger<T>(Func<T, bool> criteria, Func<T, IEnumerator> response, IEnumerable<TriggerType> types, TriggerTiming timing, bool isConditional = false) where T : GameAction
        {
            Trigger<T> trigger = new Trigger<T>(this, criteria, response, timing);
            GameController.Triggers.Add(trigger);
            return trigger;
        }

        public ITrigger AddTrigger<T>(Func<T, bool> criteria, Func<T, IEnumerator> response, TriggerType type, TriggerTiming timing, ActionDescription? actionDescription = null, bool isConditional = false, bool requireActionSuccess = true, object unused8 = null, bool unused9 = false, object unused10 = null, object unused11 = null, bool unused12 = false, bool unused13 = false) where T : GameAction
            => AddTrigger(criteria, response, new[] { type }, timing, isConditional);

        public ITrigger AddStartOfTurnTrigger(Func<TurnTaker, bool> criteria, Func<PhaseChangeAction, IEnumerator> response, IEnumerable<TriggerType> types)
            => AddTrigger<PhaseChangeAction>(action => action.ToPhase.Phase == Phase.Start && criteria(action.ToPhase.TurnTaker), response, types, TriggerTiming.After);

        public ITrigger AddEndOfTurnTrigger(Func<TurnTaker, bool> criteria, Func<PhaseChangeAction, IEnumerator> response, TriggerType type)
            => AddTrigger<PhaseChangeAction>(action => action.ToPhase.Phase == Phase.End && criteria(action.ToPhase.TurnTaker), response, type, TriggerTiming.After);

        public ITrigger AddReduceDamageTrigger(Func<DealDamageAction, bool> criteria, Func<DealDamageAction, int> amount)
            => AddTrigger<DealDamageAction>(criteria, action =>
            {
                if (!action.IsIrreducible)
                {
                    action.Amount -= amount(action);
                }
                return DoNothing();
            }, TriggerType.ReduceDamage, TriggerTiming.Before);

        public ITrigger AddMakeDamageNotRedirectableTrigger(Func<DealDamageAction, bool> criteria)
            => AddTrigger<DealDamageAction>(criteria, action =>
            {
                action.IsRedirectable = false;
                return DoNothing();
            }, TriggerType.MakeDamageNotRedirectable, TriggerTiming.Before);

        public void RemoveTrigger(ITrigger trigger) => GameController.Triggers.Remove(trigger);
    }

    public class HeroCharacterCardController : CardController
    {
        public HeroCharacterCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }
    }
}
