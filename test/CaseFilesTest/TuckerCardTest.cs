/*
 * Checks Tucker's other cards through the example host. Each test queues choose answers, issues
 * play, power, move or next commands, then reads HP, hands, trashes, play areas, the log and the
 * game's status effects. The report a command returns includes the cards' special strings, so a
 * move is also used to read what a card would offer afterwards. A series of next commands is how
 * end-of-turn and next-turn behaviour is reached.
 */
using System.Linq;
using CaseFiles.Example;
using Handelabra.Sentinels.Engine.Model;
using Xunit;
using static CaseFilesTest.TuckerCharacterTest;

namespace CaseFilesTest
{
    public class TuckerCardTest
    {
        [Fact]
        public void BadgeDrawsOnHerFirstKillEachTurnAndCanBeSpentToBoostAHero()
        {
            // Pistol Whip destroys the first Drone, and Badge's draw goes to Rookie, from 4 to 5.
            Host host = Run("TuckerCharacter", "play Division 6 Badge", "play Drone", "play Drone", "choose Drone", "choose Rookie", "play Pistol Whip");
            Assert.Equal(5, Hero(host, "Rookie").Hand.Cards.Count());
            // The second kill in the same turn still trashes a Drone but logs no second Badge
            // draw.
            Run(host, "choose Drone", "play Pistol Whip");
            Assert.Equal(2, Titles(host.GameController.Game.TurnTakers[0].Trash).Length);
            Assert.Single(host.GameController.Log, line => line.StartsWith("Division 6 Badge: DrawCard"));

            // After several advances, with two no answers queued along the way, a kill in a later
            // turn draws again, taking Rookie to 6.
            Run(host, "choose no", "next", "next", "next", "choose no", "next", "play Drone", "choose Drone", "choose Rookie", "play Pistol Whip");
            Assert.Equal(6, Hero(host, "Rookie").Hand.Cards.Count());

            // The yes answer spends the Badge: it goes to Tucker's trash and leaves a +1 on
            // Rookie's damage.
            Run(host, "choose yes", "next");
            Assert.Contains("damage dealt by Rookie to any +1 (from Division 6 Badge)", host.GameController.Game.StatusEffects.Select(effect => effect.ToString()));
            Assert.Contains("Division 6 Badge", Titles(Hero(host, "Tucker").Trash));
            // After one more advance, no status effect remains.
            host.Run("next");
            Assert.Empty(host.GameController.Game.StatusEffects);
        }

        [Fact]
        public void EvidenceStorageRecoversEquipmentFromTrashesAndSearchesHerDeck()
        {
            // Toolkit is Rookie's card and Derringer is Tucker's, so the special string lists both
            // heroes.
            Host host = Run("TuckerCharacter", "move Toolkit trash", "move Derringer trash");
            Assert.Contains("Evidence Storage: Heroes with Equipment cards in their trash: Rookie, Tucker.", host.Run("move Evidence Storage hand"));
            // The answers are yes to search the deck, Revolver as the card, and play area as its
            // destination.
            Run(host, "choose yes", "choose Revolver", "choose play area", "play Evidence Storage");
            Assert.Contains("Toolkit", Titles(Hero(host, "Rookie").Hand));
            Assert.Contains("Derringer", Titles(Hero(host, "Tucker").Hand));
            Assert.Contains("Revolver", Titles(Hero(host, "Tucker").PlayArea));
            Assert.Contains("Evidence Storage: Would you like to search your deck for an equipment card?: yes", host.GameController.Log);
            // The deck search ends in a shuffle, which the log records.
            Assert.Contains("Tucker's deck is shuffled", host.GameController.Log);
        }

        [Fact]
        public void FieldExperienceReducesEnvironmentDamageAndItsPowerStopsAnEnvironmentTargetUntilHerNextTurn()
        {
            // Three advances let the Thug act once: Tucker ends at 26 and Rookie at 24.
            Host host = Run("TuckerCharacter", "play Field Experience", "play Thug", "next", "next", "next");
            Assert.Equal(new[] { 26, 24 }, new[] { HP(host, "Tucker"), HP(host, "Rookie") });
            // Field Experience's power on the Thug keeps both heroes at the same HP through its
            // next chance to attack.
            Run(host, "next", "choose Thug", "power Field Experience", "next", "next", "next");
            Assert.Equal(new[] { 26, 24 }, new[] { HP(host, "Tucker"), HP(host, "Rookie") });
            // Once her next turn has come, the effect is gone: the Thug costs Rookie 2 and Tucker
            // only 1, leaving them at 22 and 25.
            Run(host, "next", "next", "next", "next");
            Assert.Equal(new[] { 25, 22 }, new[] { HP(host, "Tucker"), HP(host, "Rookie") });
        }

        [Fact]
        public void HolsterReturnsAHandgunToHealThreeThenAnotherHeroUsesAPower()
        {
            // Sharp Tongue on Tucker hurts her first, so Holster's heal of 3 has room to work, and
            // Rookie is the hero picked to use a power.
            Host host = Run("TuckerCharacter", "play Revolver", "choose Tucker", "play Sharp Tongue", "choose Rookie", "play Holster");
            Assert.Contains("Revolver", Titles(Hero(host, "Tucker").Hand));
            Assert.Equal(27, HP(host, "Tucker"));
            Assert.Equal(5, Hero(host, "Rookie").Hand.Cards.Count());
        }

        [Fact]
        public void MarshalSpendsHerPlayPhaseOnAHandgunPowerAndItsPowerPlaysEquipment()
        {
            // The three advances reach the point where Marshal uses Revolver's power instead of a
            // play, and Overlord and Draw a card answer that power.
            Host host = Run("TuckerCharacter", "play Marshal", "play Revolver", "next", "next", "next", "choose Overlord", "choose Draw a card", "next");
            Assert.Contains("Marshal: Would you like to use a power on a handgun card?: yes", host.GameController.Log);
            Assert.Equal(38, HP(host, "Overlord"));
            // Having spent the play phase this way, Tucker is refused any card play for the rest
            // of the turn.
            Assert.Contains("Tucker cannot play cards this turn", host.Run("play Bank"));
            // In the next turn, the no answer declines Marshal, so Twin Pistols can be played.
            Run(host, "next", "next", "next", "choose no", "next");
            Assert.Contains("Tucker plays Twin Pistols", host.Run("play Twin Pistols"));
            Assert.Contains("Marshal: handgun in Tucker's play area: Twin Pistols, Revolver", host.Run("move Toolkit hand"));
            // Marshal's power lets Rookie put Toolkit from hand into play.
            Run(host, "choose Rookie", "choose Toolkit", "power Marshal");
            Assert.Contains("Toolkit", Titles(Hero(host, "Rookie").PlayArea));
        }

        [Fact]
        public void PistolWhipHitsThenUsesAHandgunPower()
        {
            Host host = Run("TuckerCharacter", "play Revolver");
            Assert.Contains("Pistol Whip: handgun in Tucker's play area: Revolver", host.Run("move Pistol Whip hand"));
            // The whip and Revolver each hit Overlord for 2, taking it from 40 to 36.
            Run(host, "choose Overlord", "choose Overlord", "choose Draw a card", "play Pistol Whip");
            Assert.Equal(36, HP(host, "Overlord"));
        }

        [Fact]
        public void SharpTongueMakesTheTargetHurtItselfAndAHurtHeroGetsAnAction()
        {
            // Sharp Tongue targets Rookie, who then uses a power, and that power draws a card,
            // taking the hand to 5.
            Host host = Run("TuckerCharacter", "choose Rookie", "choose Use a power", "play Sharp Tongue");
            Assert.Equal(23, HP(host, "Rookie"));
            Assert.Contains("Rookie deals Rookie 2 Psychic damage, irreducible, not redirectable: 23/26 HP", host.GameController.Log);
            Assert.Contains("Rookie uses the power of Rookie: Draw a card.", host.GameController.Log);
            Assert.Equal(5, Hero(host, "Rookie").Hand.Cards.Count());
        }

        [Fact]
        public void TrickUpHerSleeveRecoversTrickShotsAndLooksAtHerTopCardAtTheEndOfHerTurn()
        {
            Host host = Run("TuckerCharacter", "play Trick Up Her Sleeve", "move Bank trash");
            Assert.Contains("Trick Up Her Sleeve: trick-shot in Tucker's trash: Cue, Bank", host.Run("move Cue trash"));
            // Bank and Cue come back to hand, then the Destroy this card answer sends Trick Up Her
            // Sleeve to the trash.
            Run(host, "choose Bank", "choose Cue", "choose Destroy this card", "power Trick Up Her Sleeve");
            Assert.Equal(new[] { "Trick Up Her Sleeve" }, Titles(Hero(host, "Tucker").Trash));
            // The recovered cards come first in the hand, with Cue ahead of Bank.
            Assert.Equal(new[] { "Cue", "Bank" }, Titles(Hero(host, "Tucker").Hand).Take(2));

            Run(host, "play Trick Up Her Sleeve", "move Kiss deck");
            // Kiss is the first deck card after the move, so it is the card her end-of-turn look
            // finds.
            Card kiss = Hero(host, "Tucker").Deck.Cards.First();
            Run(host, "choose Put card in hand", "next");
            // The Put card in hand answer, queued before next ends the turn, moves Kiss into the
            // hand.
            Assert.Equal(Hero(host, "Tucker").Hand, kiss.Location);
        }
    }
}
