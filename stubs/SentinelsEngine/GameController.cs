// Stand-in for Handelabra's Sentinels of the Multiverse engine (the game controller), written from what the
// CaseFiles mod calls so that the mod runs here; it is not the real engine.
// Parameters named unusedN stand where the mod passes a constant or null that the stand-in has no rule for.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller
{
    public class GameController
    {
        private static readonly JsonSerializerOptions DeckListOptions = new JsonSerializerOptions { PropertyNameCaseInsensitive = true, ReadCommentHandling = JsonCommentHandling.Skip };
        private readonly Queue<string> answers = new Queue<string>();
        private readonly Dictionary<TurnTaker, TurnTakerController> controllers = new Dictionary<TurnTaker, TurnTakerController>();
        /// <summary>
        /// The generator is seeded with a fixed value, so every run deals and shuffles the decks in
        /// the same order; in the game, shuffles are random.
        /// </summary>
        private readonly Random random = new Random(1);

        // Sets up a game from deck identifiers ("Namespace.Deck") in turn order: villain, heroes, environment.
        // A hero starts with the character card named in characterCards where one of its promo cards is named.
        public GameController(IEnumerable<string> deckIdentifiers, params string[] characterCards)
        {
            foreach (string identifier in deckIdentifiers)
            {
                LoadDeck(identifier, characterCards);
            }

            Game.ActiveTurnTaker = Game.TurnTakers[0];
            // Only hero decks are shuffled here, so villain and environment decks keep the order
            // in which LoadDeck put them. In the game, every deck is shuffled at setup.
            foreach (HeroTurnTaker hero in Game.TurnTakers.OfType<HeroTurnTaker>())
            {
                Shuffle(hero.Deck);
                for (int i = 0; i < 4; i++)
                {
                    ExhaustCoroutine(DrawCard(hero));
                }
            }
        }

        public Game Game { get; } = new Game();
        public List<string> Log { get; } = new List<string>();
        public bool UseUnityCoroutines => false;
        internal List<ITrigger> Triggers { get; } = new List<ITrigger>();

        private void LoadDeck(string identifier, string[] characterCards)
        {
            int dot = identifier.LastIndexOf('.');
            string space = identifier.Substring(0, dot), deckName = identifier.Substring(dot + 1);
            Assembly assembly = Assembly.Load(space);
            string resource = assembly.GetManifestResourceNames().Single(name => name.EndsWith($"DeckLists.{deckName}DeckList.json"));
            DeckDefinition deck = JsonSerializer.Deserialize<DeckDefinition>(assembly.GetManifestResourceStream(resource), DeckListOptions);
            TurnTaker turnTaker = deck.Kind == "hero" ? new HeroTurnTaker(identifier, deck.Name, deck.Kind) : new TurnTaker(identifier, deck.Name, deck.Kind);
            TurnTakerController turnTakerController = turnTaker.IsHero ? new HeroTurnTakerController(turnTaker, this) : new TurnTakerController(turnTaker, this);
            controllers[turnTaker] = turnTakerController;
            Game.TurnTakers.Add(turnTaker);

            CardDefinition character = deck.PromoCards.FirstOrDefault(card => characterCards.Contains(card.Identifier)) ?? deck.Cards.FirstOrDefault(card => card.Character);
            foreach (CardDefinition definition in deck.Cards.Where(card => !card.Character).Prepend(character).Where(card => card != null))
            {
                for (int i = 0; i < definition.Count; i++)
                {
                    Card card = new Card(definition, turnTaker);
                    Type type = assembly.GetType($"{space}.{deckName}.{definition.Identifier}CardController");
                    card.Controller = (CardController)(type == null ? new CardController(card, turnTakerController) : Activator.CreateInstance(type, card, turnTakerController));
                    if (definition.Character)
                    {
                        turnTaker.CharacterCard = card;
                    }
                    Put(card, definition.Character ? turnTaker.PlayArea : turnTaker.Deck);
                }
            }
        }

        // The host's answer to the next decision that it fits.
        public void QueueAnswer(string answer) => answers.Enqueue(answer);

        // The one choice routine: each pick takes the next queued answer where it names an option ("none" stops
        // once min are picked), else the first option left.
        internal List<T> Choose<T>(SelectionType selectionType, IEnumerable<T> options, int max, int min, CardSource cardSource, string wording = null, string noOption = null) where T : class
        {
            List<T> left = options.ToList(), chosen = new List<T>();
            string decision = $"{cardSource?.Card.Title ?? "Game"}: {wording ?? selectionType.ToString()}";
            if (left.Count == 0)
            {
                Log.Add($"{decision}: {noOption ?? "nothing can be chosen"}");
                return chosen;
            }

            while (chosen.Count < max && left.Count > 0)
            {
                answers.TryPeek(out string answer);
                if (answer == "none" && chosen.Count >= min)
                {
                    answers.Dequeue();
                    break;
                }

                T pick = left.FirstOrDefault(option => Names(option, answer));
                if (pick != null)
                {
                    answers.Dequeue();
                }
                pick ??= left[0];
                chosen.Add(pick);
                left.Remove(pick);
            }
            Log.Add($"{decision}: {(chosen.Count == 0 ? "none" : string.Join(", ", chosen))}");
            return chosen;
        }

        private static bool Names(object option, string answer) => answer != null && (string.Equals(option.ToString(), answer, StringComparison.OrdinalIgnoreCase) || (option as Card)?.Identifier == answer);

        public IEnumerator StartCoroutine(IEnumerator routine)
        {
            ExhaustCoroutine(routine);
            yield break;
        }

        public void ExhaustCoroutine(IEnumerator routine)
        {
            while (routine.MoveNext())
            {
                if (routine.Current is IEnumerator inner)
                {
                    ExhaustCoroutine(inner);
                }
            }
        }

        public IEnumerator DoNothing()
        {
            yield break;
        }

        public IEnumerator SendMessageAction(string message, Priority priority, CardSource cardSource)
        {
            Log.Add(message);
            yield break;
        }

        public bool DoesCardContainKeyword(Card card, string keyword, bool evenIfUnderCard = false, bool evenIfFaceDown = false) => card.Definition.Keywords.Contains(keyword);
        public bool IsCardVisibleToCardSource(Card card, CardSource cardSource) => card.Location != null;
        public bool IsTurnTakerVisibleToCardSource(TurnTaker turnTaker, CardSource cardSource) => Game.TurnTakers.Contains(turnTaker);
        public bool CanUsePowers(HeroTurnTakerController hero, CardSource cardSource, bool unused3) => Powers(hero).Any();
        public IEnumerable<Card> FindCardsWhere(Func<Card, bool> criteria, bool realCardsOnly = false, CardSource cardSource = null, object unused4 = null) => Game.AllCards.Where(criteria).ToList();
        public IEnumerable<Card> FindTargetsInPlay() => Game.AllCards.Where(card => card.IsInPlay && card.IsTarget && !card.IsIncapacitated).ToList();
        public IEnumerable<TurnTaker> FindTurnTakersWhere(Func<TurnTaker, bool> criteria, object unused2 = null) => Game.TurnTakers.Where(criteria).ToList();
        public TurnTakerController FindTurnTakerController(TurnTaker turnTaker) => controllers[turnTaker];
        public IEnumerable<HeroTurnTakerController> FindHeroTurnTakerControllers() => controllers.Values.OfType<HeroTurnTakerController>();
        public TurnTaker GetSelectedTurnTaker(List<SelectTurnTakerDecision> results) => results.FirstOrDefault()?.SelectedTurnTaker;
        public Card GetCardPropertyJournalEntryCard(Card card, string key) => Game.Journal.Entry(card, key).Value as Card;
        private IEnumerable<TurnTaker> ActiveHeroes(LinqTurnTakerCriteria criteria = null) => Game.TurnTakers.Where(turnTaker => turnTaker.IsHero && !turnTaker.IsIncapacitatedOrOutOfGame && (criteria?.Criteria(turnTaker) ?? true));
        private HeroTurnTakerController Hero(TurnTaker turnTaker) => FindTurnTakerController(turnTaker).ToHero();

        private IEnumerable<Power> Powers(HeroTurnTakerController hero)
            => hero.TurnTaker.PlayArea.Cards.Where(card => !card.IsIncapacitated).SelectMany(card => card.Definition.Powers.Select((text, index) => new Power(card.Controller, index))).ToList();

        // Moves a card; a card entering play gets its triggers, one leaving play loses them and the effects that expire with it.
        private void Put(Card card, Location destination)
        {
            bool wasInPlay = card.IsInPlay;
            card.Location?.cards.Remove(card);
            destination.cards.Insert(0, card);
            card.Location = destination;
            if (!wasInPlay && card.IsInPlay)
            {
                card.Controller.AddTriggers();
            }
            else if (wasInPlay && !card.IsInPlay)
            {
                Triggers.RemoveAll(trigger => trigger.CardController == card.Controller);
                Game.StatusEffects.RemoveAll(effect => effect.CardDestroyedExpiryCriteria.Card == card);
                card.HitPoints = card.MaximumHitPoints;
            }
        }

        private void Shuffle(Location location)
        {
            List<Card> cards = location.cards;
            for (int i = cards.Count - 1; i > 0; i--)
            {
                int j = random.Next(i + 1);
                (cards[i], cards[j]) = (cards[j], cards[i]);
            }
        }

        private IEnumerator Fire<T>(T action, TriggerTiming timing, Func<ITrigger, bool> allowed = null) where T : GameAction
        {
            foreach (Trigger<T> trigger in Triggers.OfType<Trigger<T>>().ToList())
            {
                if (trigger.Timing == timing && Triggers.Contains(trigger) && (allowed?.Invoke(trigger) ?? true) && trigger.Criteria(action))
                {
                    yield return trigger.Response(action);
                }
            }
        }

        // The host's play of a card: refused for the turn taker whose turn it is while its play phase is prevented.
        public IEnumerator PlayCardForTurn(Card card)
        {
            if (card.Owner == Game.ActiveTurnTaker && Game.StatusEffects.OfType<PreventPhaseActionStatusEffect>().Any(effect => effect.ToTurnPhaseCriteria.TurnTaker == card.Owner && effect.ToTurnPhaseCriteria.Phase == Phase.PlayCard))
            {
                Log.Add($"{card.Owner.Name} cannot play cards this turn: the play phase is skipped");
                return DoNothing();
            }
            return PlayCard(card);
        }

        private IEnumerator PlayCard(Card card, bool isPutIntoPlay = false, List<PlayCardAction> storedResults = null, CardSource cardSource = null)
        {
            PlayCardAction action = new PlayCardAction(card, cardSource);
            Log.Add(isPutIntoPlay ? $"{card.Owner.Name} puts {card} into play" : $"{card.Owner.Name} plays {card}");
            Put(card, card.Owner.PlayArea);
            storedResults?.Add(action);
            yield return Fire(action, TriggerTiming.After);
            if (!isPutIntoPlay)
            {
                yield return card.Controller.Play();
            }
            if (DoesCardContainKeyword(card, "one-shot") && card.IsInPlay)
            {
                Put(card, card.Owner.Trash);
            }
        }

        public IEnumerator UsePower(Power power)
        {
            Power outer = power.CardController.PowerInUse;
            power.CardController.PowerInUse = power;
            Log.Add($"{power.TurnTakerController.TurnTaker.Name} uses the power of {power}: {power.CardController.Card.Definition.Powers[power.Index]}");
            yield return power.CardController.UsePower(power.Index);
            power.CardController.PowerInUse = outer;
        }

        public void Incapacitate(Card characterCard)
        {
            characterCard.HitPoints = 0;
            characterCard.IsIncapacitated = true;
            Log.Add($"{characterCard.Owner.Name} is incapacitated");
        }

        public IEnumerator UseIncapacitatedAbility(Card characterCard, int index)
        {
            Log.Add($"{characterCard.Owner.Name} uses incapacitated ability {index}: {characterCard.Definition.IncapacitatedAbilities[index]}");
            yield return characterCard.Controller.UseIncapacitatedAbility(index);
        }

        // Ends this turn (its end-of-turn triggers, then what expires with it) and starts the next one.
        public IEnumerator NextTurn()
        {
            // No play, power or draw phase passes here: the next turn taker's start follows
            // straight after this end. Heroes therefore draw nothing per turn unless the host or a
            // card makes them. In the game, a hero's turn has play, power and draw phases between
            // its start and its end.
            TurnTaker ending = Game.ActiveTurnTaker;
            Log.Add($"End of {ending.Name}'s turn");
            List<Card> prevented = Game.StatusEffects.OfType<PreventPhaseEffectStatusEffect>().Where(effect => effect.Phase == Phase.End).Select(effect => effect.CardCriteria.IsSpecificCard).ToList();
            yield return Fire(new PhaseChangeAction(new TurnPhase(ending, Phase.End)), TriggerTiming.After, trigger => !prevented.Contains(trigger.CardController.Card));
            Game.StatusEffects.RemoveAll(effect => effect.EndOfTurnExpiry == Game.TurnIndex);
            Game.ActiveTurnTaker = Game.TurnTakers[(Game.TurnTakers.IndexOf(ending) + 1) % Game.TurnTakers.Count];
            Game.TurnIndex++;
            Game.StatusEffects.RemoveAll(effect => effect.StartOfTurnExpiry == Game.ActiveTurnTaker);
            Log.Add($"Start of {Game.ActiveTurnTaker.Name}'s turn");
            yield return Fire(new PhaseChangeAction(new TurnPhase(Game.ActiveTurnTaker, Phase.Start)), TriggerTiming.After);
        }

        public IEnumerator AddStatusEffect(StatusEffect effect, bool showMessage, CardSource cardSource)
        {
            Game.StatusEffects.Add(effect);
            Log.Add($"Status effect: {effect}");
            yield break;
        }

        public IEnumerator DrawCard(HeroTurnTaker hero, bool optional = false, object unused3 = null, bool showMessage = true, object unused5 = null, CardSource cardSource = null)
        {
            // An empty deck gives no card here and only a log line. In the game, the trash is
            // first shuffled to form a new deck and the card is then drawn from it.
            Card card = hero.Deck.Cards.FirstOrDefault();
            if (card != null)
            {
                Put(card, hero.Hand);
            }
            Log.Add(card == null ? $"{hero.Name} cannot draw: the deck is empty" : $"{hero.Name} draws {card}");
            yield break;
        }

        public IEnumerator GainHP(Card card, int? amount, object unused3 = null, object unused4 = null, CardSource cardSource = null)
        {
            card.HitPoints = Math.Min(card.MaximumHitPoints.Value, card.HitPoints.Value + amount.Value);
            Log.Add($"{card} regains HP: {card.HitPoints}/{card.MaximumHitPoints}");
            yield break;
        }

        public IEnumerator MoveCard(TurnTakerController taker, Card card, Location destination, bool showMessage = false, List<MoveCardAction> storedResults = null, CardSource cardSource = null)
        {
            Put(card, destination);
            Log.Add($"{card} moves to {destination}");
            storedResults?.Add(new MoveCardAction(cardSource));
            yield break;
        }

        public IEnumerator ShuffleCardIntoLocation(HeroTurnTakerController hero, Card card, Location location)
        {
            Put(card, location);
            Shuffle(location);
            Log.Add($"{card} is shuffled into {location}");
            yield break;
        }

        public IEnumerator RevealCards(TurnTakerController taker, Location location, int count, List<Card> storedResults, bool fromBottom, RevealedCardDisplay display, CardSource cardSource = null)
        {
            // Cards always come from the top of the location here: fromBottom is not read. An
            // empty deck reveals nothing, where the game would shuffle its trash into a new deck
            // first.
            List<Card> cards = location.Cards.Take(count).ToList();
            storedResults.AddRange(cards);
            Log.Add($"Revealed from {location}: {(cards.Count == 0 ? "nothing" : string.Join(", ", cards))}");
            yield break;
        }

        public IEnumerator DestroyCard(HeroTurnTakerController hero, Card card, bool optional = false, List<DestroyCardAction> storedResults = null, object unused5 = null, object unused6 = null, GameAction responsibleAction = null, Card responsibleCard = null, object unused9 = null, object unused10 = null, object unused11 = null, CardSource cardSource = null)
        {
            DestroyCardAction action = new DestroyCardAction(card.Controller, cardSource);
            Put(card, card.Owner.Trash);
            action.WasCardDestroyed = true;
            Log.Add($"{card} is destroyed");
            storedResults?.Add(action);
            yield return Fire(action, TriggerTiming.After);
        }

        public IEnumerator SelectAndDestroyCard(HeroTurnTakerController hero, LinqCardCriteria criteria, bool optional, CardSource cardSource = null)
        {
            foreach (Card card in Choose(SelectionType.DestroyCard, FindCardsWhere(card => card.IsInPlay && criteria.Criteria(card)), 1, optional ? 0 : 1, cardSource))
            {
                yield return DestroyCard(hero, card, cardSource: cardSource);
            }
        }

        // Damage: amount + increases - reductions (none when irreducible), not below 0, and 0 to an immune target.
        internal IEnumerator DealDamage(DamageSource source, Card target, int amount, DamageType damageType, bool isIrreducible, List<DealDamageAction> storedResults, CardSource cardSource)
        {
            DealDamageAction action = new DealDamageAction(source, target, amount, damageType, isIrreducible, cardSource);
            List<DamageStatusEffect> effects = Game.StatusEffects.OfType<DamageStatusEffect>().Where(effect => effect.Applies(action)).ToList();
            action.Amount += effects.OfType<IncreaseDamageStatusEffect>().Sum(effect => effect.Amount);
            yield return Fire(action, TriggerTiming.Before);
            if (!isIrreducible)
            {
                action.Amount -= effects.OfType<ReduceDamageStatusEffect>().Sum(effect => effect.Amount);
            }
            if (action.Amount < 0 || effects.OfType<ImmuneToDamageStatusEffect>().Any())
            {
                action.Amount = 0;
            }
            foreach (DamageStatusEffect effect in effects.Where(effect => effect.NumberOfUses != null))
            {
                effect.NumberOfUses--;
                if (effect.NumberOfUses == 0)
                {
                    Game.StatusEffects.Remove(effect);
                }
            }

            target.HitPoints -= action.Amount;
            Log.Add($"{source} deals {target} {action.Amount} {damageType} damage{(isIrreducible ? ", irreducible" : "")}{(action.IsRedirectable ? "" : ", not redirectable")}: {target.HitPoints}/{target.MaximumHitPoints} HP");
            storedResults?.Add(action);
            // A villain character card at 0 HP or less matches neither branch here, so it stays in
            // play and nothing follows. In the game, that defeats or flips the villain.
            if (target.HitPoints <= 0 && target.IsHeroCharacterCard)
            {
                Incapacitate(target);
            }
            else if (target.HitPoints <= 0 && !target.Definition.Character)
            {
                yield return DestroyCard(null, target, cardSource: cardSource);
            }
        }

        public IEnumerator DealDamageToSelf(HeroTurnTakerController hero, Func<Card, bool> criteria, int amount, DamageType damageType, bool isIrreducible = false, List<DealDamageAction> storedResults = null, bool unused7 = false, object unused8 = null, object unused9 = null, CardSource cardSource = null)
        {
            foreach (Card card in FindTargetsInPlay().Where(criteria))
            {
                yield return DealDamage(new DamageSource(this, card), card, amount, damageType, isIrreducible, storedResults, cardSource);
            }
        }

        public IEnumerator SelectTargetsAndDealDamage(HeroTurnTakerController hero, DamageSource source, int amount, DamageType damageType, int? numberOfTargets, bool optional, int? requiredTargets, bool isIrreducible = false, bool allowAutoDecide = false, bool unused10 = false, Func<Card, bool> additionalCriteria = null, List<SelectCardDecision> selectTargetsDecisionResults = null, List<DealDamageAction> storedResultsTarget = null, object unused14 = null, object unused15 = null, bool unused16 = false, object unused17 = null, object unused18 = null, bool unused19 = false, object unused20 = null, CardSource cardSource = null)
        {
            IEnumerable<Card> targets = FindTargetsInPlay().Where(additionalCriteria ?? (card => true));
            foreach (Card target in Choose(SelectionType.SelectTarget, targets, numberOfTargets ?? int.MaxValue, optional ? 0 : requiredTargets ?? numberOfTargets ?? 0, cardSource))
            {
                selectTargetsDecisionResults?.Add(new SelectCardDecision(target));
                yield return DealDamage(source, target, amount, damageType, isIrreducible, storedResultsTarget, cardSource);
            }
        }

        public IEnumerator SelectTargetAndStoreResults(HeroTurnTakerController hero, IEnumerable<Card> choices, List<SelectTargetDecision> storedResults, bool optional, bool unused5, Func<Card, bool> additionalCriteria, CardSource cardSource = null)
        {
            foreach (Card card in Choose(SelectionType.SelectTarget, choices.Where(additionalCriteria), 1, optional ? 0 : 1, cardSource))
            {
                storedResults.Add(new SelectTargetDecision { SelectedCard = card });
            }
            yield break;
        }

        public IEnumerator SelectAndGainHP(HeroTurnTakerController hero, int amount, bool optional, Func<Card, bool> criteria, int numberOfTargets, CardSource cardSource = null)
        {
            foreach (Card card in Choose(SelectionType.GainHP, FindTargetsInPlay().Where(criteria), numberOfTargets, optional ? 0 : numberOfTargets, cardSource))
            {
                yield return GainHP(card, amount, cardSource: cardSource);
            }
        }

        public IEnumerator SelectAndDiscardCards(HeroTurnTakerController hero, int? numberOfCards, bool optional, int? requiredDecisions = null, List<DiscardCardAction> storedResults = null, CardSource cardSource = null)
        {
            foreach (Card card in Choose(SelectionType.DiscardCard, hero.HeroTurnTaker.Hand.Cards, numberOfCards ?? 1, optional ? 0 : requiredDecisions ?? numberOfCards ?? 1, cardSource))
            {
                Put(card, card.Owner.Trash);
                Log.Add($"{hero.TurnTaker.Name} discards {card}");
                storedResults?.Add(new DiscardCardAction(cardSource));
            }
            yield break;
        }

        public IEnumerator SelectAndPlayCardFromHand(HeroTurnTakerController hero, bool optional, List<PlayCardAction> storedResults = null, LinqCardCriteria cardCriteria = null, bool isPutIntoPlay = false, bool unused6 = false, bool cancellable = true, CardSource cardSource = null)
            => SelectAndPlayCardsFromHand(hero, 1, optional, null, cardCriteria, isPutIntoPlay, storedResults, cardSource);

        public IEnumerator SelectAndPlayCardsFromHand(HeroTurnTakerController hero, int numberOfCards, bool optional, int? requiredCards, LinqCardCriteria cardCriteria, bool isPutIntoPlay, List<PlayCardAction> storedResults, CardSource cardSource)
        {
            IEnumerable<Card> hand = hero.HeroTurnTaker.Hand.Cards.Where(cardCriteria?.Criteria ?? (card => true));
            string noOption = $"{hero.TurnTaker.Name} has no {cardCriteria?.Description ?? "card"} in hand to play";
            foreach (Card card in Choose(isPutIntoPlay ? SelectionType.PutIntoPlay : SelectionType.PlayCard, hand, numberOfCards, optional ? 0 : requiredCards ?? numberOfCards, cardSource, noOption: noOption))
            {
                yield return PlayCard(card, isPutIntoPlay, storedResults, cardSource);
            }
        }

        public IEnumerator SelectAndUsePower(HeroTurnTakerController hero, bool optional = true, Func<Power, bool> powerCriteria = null, int numberOfPowers = 1, bool unused5 = true, List<UsePowerDecision> storedResults = null, bool unused7 = false, bool unused8 = false, bool unused9 = true, bool unused10 = true, object unused11 = null, bool unused12 = false, bool unused13 = false, CardSource cardSource = null)
        {
            foreach (Power power in Choose(SelectionType.UsePower, Powers(hero).Where(powerCriteria ?? (power => true)), numberOfPowers, optional ? 0 : numberOfPowers, cardSource))
            {
                storedResults?.Add(new UsePowerDecision { SelectedPower = power });
                yield return UsePower(power);
            }
        }

        public IEnumerator SelectHeroToDrawCard(HeroTurnTakerController hero, bool optionalSelectHero = false, bool optionalDrawCard = true, bool allowAutoDecide = false, object unused5 = null, object unused6 = null, object unused7 = null, CardSource cardSource = null)
        {
            foreach (TurnTaker turnTaker in Choose(SelectionType.DrawCard, ActiveHeroes(), 1, optionalSelectHero ? 0 : 1, cardSource))
            {
                yield return DrawCard(turnTaker.ToHero(), optionalDrawCard, cardSource: cardSource);
            }
        }

        public IEnumerator SelectHeroToUsePower(HeroTurnTakerController hero, bool optionalSelectHero = false, bool optionalUsePower = true, bool allowAutoDecide = false, object unused5 = null, object unused6 = null, LinqTurnTakerCriteria additionalCriteria = null, bool unused8 = true, bool unused9 = true, CardSource cardSource = null)
        {
            foreach (TurnTaker turnTaker in Choose(SelectionType.UsePower, ActiveHeroes(additionalCriteria).Where(turnTaker => Powers(Hero(turnTaker)).Any()), 1, optionalSelectHero ? 0 : 1, cardSource))
            {
                yield return SelectAndUsePower(Hero(turnTaker), optionalUsePower, cardSource: cardSource);
            }
        }

        public IEnumerator SelectHeroToMoveCardFromTrash(HeroTurnTakerController hero, Func<HeroTurnTakerController, Location> destination, bool optionalSelectHero = false, bool optionalMoveCard = true, bool unused5 = false, bool unused6 = false, bool unused7 = false, bool unused8 = true, object unused9 = null, LinqCardCriteria cardCriteria = null, CardSource cardSource = null)
        {
            foreach (TurnTaker turnTaker in Choose(SelectionType.MoveCard, ActiveHeroes().Where(turnTaker => turnTaker.Trash.Cards.Any(cardCriteria.Criteria)), 1, optionalSelectHero ? 0 : 1, cardSource))
            {
                foreach (Card card in Choose(SelectionType.MoveCard, turnTaker.Trash.Cards.Where(cardCriteria.Criteria), 1, optionalMoveCard ? 0 : 1, cardSource))
                {
                    yield return MoveCard(hero, card, destination(Hero(turnTaker)), cardSource: cardSource);
                }
            }
        }

        public IEnumerator SelectHeroTurnTaker(HeroTurnTakerController hero, SelectionType selectionType, bool optional, bool allowAutoDecide, List<SelectTurnTakerDecision> storedResults, LinqTurnTakerCriteria additionalCriteria = null, bool cancellable = true, CardSource cardSource = null)
        {
            foreach (TurnTaker turnTaker in Choose(selectionType, ActiveHeroes(additionalCriteria), 1, optional ? 0 : 1, cardSource))
            {
                storedResults.Add(new SelectTurnTakerDecision(this, hero, null, selectionType, cardSource) { SelectedTurnTaker = turnTaker });
            }
            yield break;
        }

        public IEnumerator SelectCardFromLocationAndMoveIt(HeroTurnTakerController hero, Location location, LinqCardCriteria criteria, IEnumerable<MoveCardDestination> destinations, bool optional = false, bool unused6 = true, bool shuffleAfterwards = false, bool unused8 = true, object unused9 = null, bool unused10 = false, bool unused11 = false, object unused12 = null, bool unused13 = false, bool unused14 = false, List<MoveCardAction> storedResults = null, object unused16 = null, CardSource cardSource = null)
        {
            foreach (Card card in Choose(SelectionType.MoveCard, location.Cards.Where(criteria.Criteria), 1, optional ? 0 : 1, cardSource))
            {
                foreach (MoveCardDestination destination in Choose(SelectionType.MoveCard, destinations, 1, 1, cardSource))
                {
                    yield return MoveCard(hero, card, destination.Location, storedResults: storedResults, cardSource: cardSource);
                }
            }
            if (shuffleAfterwards)
            {
                Shuffle(location);
                Log.Add($"{location} is shuffled");
            }
        }

        public IEnumerator SelectCardAndDoAction(SelectCardDecision decision, Func<SelectCardDecision, IEnumerator> action, bool unused3 = true)
        {
            foreach (Card card in Choose(decision.SelectionType, decision.Choices, 1, decision.IsOptional ? 0 : 1, decision.CardSource))
            {
                decision.SelectedCard = card;
                yield return action(decision);
            }
        }

        public IEnumerator SelectCardsAndDoAction(SelectCardsDecision decision, Func<SelectCardDecision, IEnumerator> action, List<SelectCardDecision> storedResults = null, CardSource cardSource = null)
        {
            foreach (Card card in Choose(decision.SelectionType, FindCardsWhere(decision.Criteria), decision.NumberOfCards ?? int.MaxValue, decision.RequiredDecisions ?? 0, cardSource))
            {
                SelectCardDecision selected = new SelectCardDecision(card);
                storedResults?.Add(selected);
                yield return action(selected);
            }
        }

        public IEnumerator SelectTurnTakerAndDoAction(SelectTurnTakerDecision decision, Func<TurnTaker, IEnumerator> action)
        {
            foreach (TurnTaker turnTaker in Choose(decision.SelectionType, decision.Choices, 1, 1, decision.CardSource))
            {
                decision.SelectedTurnTaker = turnTaker;
                yield return action(turnTaker);
            }
        }

        public IEnumerator SelectTurnTakersAndDoAction(SelectTurnTakersDecision decision, Func<TurnTaker, IEnumerator> action, object unused3 = null, CardSource cardSource = null)
        {
            foreach (TurnTaker turnTaker in Choose(decision.SelectionType, Game.TurnTakers.Where(decision.Criteria.Criteria), decision.NumberOfTurnTakers ?? int.MaxValue, decision.RequiredDecisions ?? 0, cardSource))
            {
                yield return action(turnTaker);
            }
        }

        public IEnumerator SelectLocationAndDoAction(SelectLocationDecision decision, Func<Location, IEnumerator> action)
        {
            foreach (LocationChoice choice in Choose(decision.SelectionType, decision.Choices, 1, 1, decision.CardSource))
            {
                yield return action(choice.Location);
            }
        }

        public IEnumerator MakeYesNoCardDecision(HeroTurnTakerController hero, SelectionType selectionType, Card card, object unused4 = null, List<YesNoCardDecision> storedResults = null, object unused6 = null, CardSource cardSource = null)
        {
            YesNoCardDecision decision = new YesNoCardDecision();
            string wording = cardSource?.CardController.GetCustomDecisionText(decision)?.Text;
            decision.Answer = Choose(selectionType, new[] { "yes", "no" }, 1, 1, cardSource, wording)[0] == "yes";
            storedResults?.Add(decision);
            yield break;
        }

        // A function the host names that may not be chosen is refused with its own text; the choice then goes on.
        public IEnumerator SelectAndPerformFunction(SelectFunctionDecision decision)
        {
            answers.TryPeek(out string answer);
            Function refused = decision.Choices.FirstOrDefault(function => !function.Allowed && Names(function, answer));
            if (refused != null)
            {
                answers.Dequeue();
                Log.Add(refused.CannotMessage ?? $"{refused}: not allowed now");
            }
            foreach (Function function in Choose(SelectionType.SelectFunction, decision.Choices.Where(function => function.Allowed), 1, decision.IsOptional ? 0 : 1, decision.CardSource, noOption: decision.NoSelectableFunctionMessage))
            {
                yield return function.Action();
            }
        }
    }
}
