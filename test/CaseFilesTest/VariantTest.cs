/*
 * Covers the DivisionCheer and Moondancer versions of Tucker using the same host and helpers:
 * their powers and their three incapacitated abilities, each used by index. The HP figures rest on
 * full values seen in the other tests: Overlord 40, Rookie 26 and Drone 2.
 */
using System.Linq;
using CaseFiles.Example;
using Xunit;
using static CaseFilesTest.TuckerCharacterTest;

namespace CaseFilesTest
{
    public class VariantTest
    {
        [Fact]
        public void DivisionCheerPowerLetsOneMoreHeroDrawThanShePlaysDiscarded()
        {
            // With nothing discarded (none), only Rookie draws, going from 4 to 5, and Tucker
            // stays at 4.
            Host host = Run("DivisionCheerTuckerCharacter", "choose none", "choose Rookie", "power Tucker");
            Assert.Equal(5, Hero(host, "Rookie").Hand.Cards.Count());
            Assert.Equal(4, Hero(host, "Tucker").Hand.Cards.Count());

            host.Run("move Bank hand");
            host.Run("choose Bank");
            host.Run("choose none");
            // With Bank discarded, Tucker's hand goes from 5 to 4 and back to 5 with a draw, and
            // Rookie reaches 6.
            host.Run("power Tucker");
            Assert.Equal(new[] { "Bank" }, Titles(Hero(host, "Tucker").Trash));
            Assert.Equal(5, Hero(host, "Tucker").Hand.Cards.Count());
            Assert.Equal(6, Hero(host, "Rookie").Hand.Cards.Count());
        }

        [Fact]
        public void DivisionCheerIncapacitatedAbilitiesPlayReshuffleAndChill()
        {
            Host host = Run("DivisionCheerTuckerCharacter", "move Toolkit hand", "choose Rookie", "choose Toolkit", "incap 0");
            Assert.Contains("Toolkit", Titles(Hero(host, "Rookie").PlayArea));

            host.Run("move Toolkit trash");
            int deck = Hero(host, "Rookie").Deck.Cards.Count();
            // incap 1 shuffles Rookie's trash into the deck, leaving the trash empty and the deck
            // one larger.
            host.Run("incap 1");
            Assert.Empty(Hero(host, "Rookie").Trash.Cards);
            Assert.Equal(deck + 1, Hero(host, "Rookie").Deck.Cards.Count());

            host.Run("play Drone");
            host.Run("incap 2");
            // incap 2 costs each target 1: Drone goes from 2 to 1, Overlord from 40 to 39, and
            // Rookie from 26 to 25.
            Assert.Equal(new[] { 1, 39, 25 }, new[] { HP(host, "Drone"), HP(host, "Overlord"), HP(host, "Rookie") });
        }

        [Fact]
        public void MoondancerPowerIsIrreducibleAndItsTrickShotCountsAsPlayedByHerPower()
        {
            // Pocket played by her power marks Tucker: her damage is reduced by 1, but the radiant damage is irreducible.
            Host host = new Host("MoondancerTuckerCharacter");
            // Her power's special string lists Pocket as soon as it is in hand.
            Assert.Contains("Tucker: trick-shot in Tucker's hand: Pocket, ", host.Run("move Pocket hand"));
            Run(host, "choose Overlord", "choose Pocket", "choose Tucker", "power Tucker");
            Assert.Equal(39, HP(host, "Overlord"));
            Assert.Equal(23, HP(host, "Tucker"));
            Assert.Contains("damage dealt by Tucker to any -1 (from Pocket)", host.GameController.Game.StatusEffects.Select(effect => effect.ToString()));

            host.Run("choose Overlord");
            host.Run("choose none");
            // Overlord still drops 1, from 39 to 38.
            host.Run("power Tucker");
            Assert.Equal(38, HP(host, "Overlord"));
        }

        [Fact]
        public void MoondancerIncapacitatedAbilitiesDrawRevealAndGrantPsychicImmunityUntilHerNextTurn()
        {
            // incap 0 makes Rookie draw, going from 4 to 5.
            Host host = Run("MoondancerTuckerCharacter", "choose Rookie", "incap 0");
            Assert.Equal(5, Hero(host, "Rookie").Hand.Cards.Count());

            host.Run("choose Alley");
            host.Run("choose Discard it");
            // incap 1 reveals the environment's top card, Fog, and the Discard it answer sends it
            // to the environment trash.
            host.Run("incap 1");
            Assert.Equal(new[] { "Fog" }, Titles(host.GameController.Game.TurnTakers.Last().Trash));

            // With psychic immunity, Sharp Tongue costs Rookie only 1 (26 to 25), against 3
            // without it in the other tests.
            Run(host, "choose Rookie", "incap 2", "choose Rookie", "play Sharp Tongue");
            Assert.Equal(25, HP(host, "Rookie"));
            // Four advances reach her next turn and end the immunity, so the same card takes
            // Rookie 3 lower, to 22.
            Run(host, "next", "next", "next", "next", "choose Rookie", "play Sharp Tongue");
            Assert.Equal(22, HP(host, "Rookie"));
        }
    }
}
