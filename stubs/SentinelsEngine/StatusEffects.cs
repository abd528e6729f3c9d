// Stand-in for Handelabra's Sentinels of the Multiverse engine (status effects), written from what the
// CaseFiles mod calls so that the mod runs here; it is not the real engine.
using System.Collections.Generic;

namespace Handelabra.Sentinels.Engine.Model
{
    /// <summary>
    /// Status effects store what they match, how long they last and how they read as text. A damage
    /// effect applies to a DealDamageAction when its source and target criteria match, and a
    /// criteria with no specific card matches any card. Immunity also needs a matching damage type,
    /// where an empty type list matches every type. Expiry is only recorded here, as a turn taker
    /// or as the game's turn index.
    /// </summary>
    public class CardCriteria
    {
        public Card IsSpecificCard { get; set; }
        internal bool Matches(Card card) => IsSpecificCard == null || IsSpecificCard == card;
        public override string ToString() => IsSpecificCard?.Title ?? "any";
    }

    public class CardDestroyedExpiryCriteria
    {
        public Card Card { get; set; }
    }

    public class DamageTypeCriteria
    {
        private readonly List<DamageType> types = new List<DamageType>();
        public void AddType(DamageType type) => types.Add(type);
        internal bool Matches(DamageType type) => types.Count == 0 || types.Contains(type);
        public override string ToString() => string.Join("/", types);
    }

    public class TurnPhaseCriteria
    {
        public TurnTaker TurnTaker { get; set; }
        public Phase Phase { get; set; }
    }

    public abstract class StatusEffect
    {
        public Card CardSource { get; set; }
        public string Identifier { get; set; }
        public int? NumberOfUses { get; set; }
        public CardDestroyedExpiryCriteria CardDestroyedExpiryCriteria { get; } = new CardDestroyedExpiryCriteria();
        internal TurnTaker StartOfTurnExpiry { get; private set; }
        internal int? EndOfTurnExpiry { get; private set; }
        public void UntilStartOfNextTurn(TurnTaker turnTaker) => StartOfTurnExpiry = turnTaker;
        public void UntilThisTurnIsOver(Game game) => EndOfTurnExpiry = game.TurnIndex;
        protected abstract string What { get; }
        public override string ToString() => $"{What} (from {CardSource?.Title ?? Identifier}{(NumberOfUses != null ? $", {NumberOfUses} use(s)" : "")})";
    }

    public abstract class DamageStatusEffect : StatusEffect
    {
        public CardCriteria SourceCriteria { get; } = new CardCriteria();
        public CardCriteria TargetCriteria { get; } = new CardCriteria();
        internal virtual bool Applies(DealDamageAction action) => SourceCriteria.Matches(action.DamageSource.Card) && TargetCriteria.Matches(action.Target);
        protected string Damage => $"damage dealt by {SourceCriteria} to {TargetCriteria}";
    }

    public class IncreaseDamageStatusEffect : DamageStatusEffect
    {
        public IncreaseDamageStatusEffect(int amount)
        {
            Amount = amount;
        }

        public int Amount { get; }
        protected override string What => $"{Damage} +{Amount}";
    }

    public class ReduceDamageStatusEffect : DamageStatusEffect
    {
        public ReduceDamageStatusEffect(int amount)
        {
            Amount = amount;
        }

        public int Amount { get; }
        protected override string What => $"{Damage} -{Amount}";
    }

    public class ImmuneToDamageStatusEffect : DamageStatusEffect
    {
        public DamageTypeCriteria DamageTypeCriteria { get; } = new DamageTypeCriteria();
        internal override bool Applies(DealDamageAction action) => base.Applies(action) && DamageTypeCriteria.Matches(action.DamageType);
        protected override string What => $"{TargetCriteria} immune to {DamageTypeCriteria} damage";
    }

    public class PreventPhaseEffectStatusEffect : StatusEffect
    {
        public PreventPhaseEffectStatusEffect(Phase phase)
        {
            Phase = phase;
        }

        public Phase Phase { get; }
        public CardCriteria CardCriteria { get; } = new CardCriteria();
        protected override string What => $"{CardCriteria}'s {Phase} of turn effects prevented";
    }

    public class PreventPhaseActionStatusEffect : StatusEffect
    {
        public TurnPhaseCriteria ToTurnPhaseCriteria { get; } = new TurnPhaseCriteria();
        protected override string What => $"{ToTurnPhaseCriteria.TurnTaker} skips the {ToTurnPhaseCriteria.Phase} phase";
    }
}
