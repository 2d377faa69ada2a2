/*
 * Plays levels through the input host: drags move the characters, partners that touch celebrate
 * and vanish, and once every pair has met the next level loads. The constructor fixes the first
 * level's seed and 18 coins in the cloud state, starts the game and steps 60 frames before any
 * test drags. Characters runs a new query on each use, so members already destroyed are not
 * returned.
 */
using System.Linq;
using Assets;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>G5: dragging the characters until every pair has met.</summary>
    public class PlayTests : GameTest
    {
        public PlayTests()
        {
            // A fixed layout: some seeds give a pair of nearly equal speeds that no straight drag brings together.
            CloudState(x => { x.Coins = 18; x.Levels[0].SetNewSeed(1); });
            StartGame();
            Host.Step(60);
        }

        private static MoveWithPositionDelta[] Characters { get { return Object.FindObjectsOfType<MoveWithPositionDelta>(); } }

        [Fact]
        public void BringingEveryPairTogetherWinsTheLevelAndTheNextOneLoadsWithItsName()
        {
            // Ten rounds at most; the loop ends as soon as the active scene is no longer Level1.
            for (var pairs = 0; pairs < 10 && Host.ActiveScene.name == "Level1"; pairs++)
            {
                var member = Characters[0];
                var partner = member.GetComponent<OnCollisionWithPair>().Pair.GetComponent<MoveWithPositionDelta>();
                // A shared drag d moves each member by d times its multiplier, so their gap
                // shrinks by d × (m1 − m2). Dividing the gap by that difference gives the drag
                // that closes it. For example, a gap of 3 with multipliers 1.5 and 0.5 needs a
                // drag of 3.
                Drag((partner.transform.position - member.transform.position) / (member.Multiplier - partner.Multiplier));
                // 55 frames cover the celebration, after which the member is destroyed.
                Host.Step(55);
                Assert.False(member);
            }
            Host.Step(2);
            Assert.Equal("Level2", Host.ActiveScene.name);
            // The win leaves 16 of the 18 starting coins.
            Assert.Equal(16, State.Coins);
            var levelName = Object.FindObjectOfType<OnLevelFinishedSuccessfull>();
            Assert.Equal("Level 2", levelName.GetComponent<Text>().text);
            // Exactly one one-shot, "Clapping", is played on the audience source.
            Assert.Equal("Clapping", levelName.AudienceAudioSource.OneShots.Single().name);
            Host.Step(100);
            // 100 frames after the load, 22 firework clones exist.
            Assert.Equal(22, Object.FindObjectsOfType<GameObject>().Count(x => x.name == "Firework(Clone)"));
        }

        [Fact]
        public void ADragMovesEachCharacterByItsMultiplierGroundAndRoadFactors()
        {
            var character = Characters[0];
            // Multiplier 0.5 times ground factor 2 is 1, so a drag of 1 moves the character
            // exactly 1.
            character.Multiplier = 0.5f;
            character.GroundModifier = 2;
            var start = character.transform.position;
            Drag(new Vector3(1, 0));
            Assert.Equal(start.x + 1, character.transform.position.x, 2);

            character.GotOnRoad();
            Drag(new Vector3(1, 0));
            // On the road the second drag moves 1.1, so the character ends 2.1 from the start.
            Assert.Equal(start.x + 2.1f, character.transform.position.x, 2);

            character.LeftRoad();
            Drag(new Vector3(0, 1.4f), 1);
            // After LeftRoad, this drag raises y by only 0.35.
            Assert.Equal(start.y + 0.35f, character.transform.position.y, 2);
        }

        [Fact]
        public void NothingMovesInTheFirstSecondWithTwoFingersOrWhileBlocked()
        {
            // Reloading and stepping just 10 frames keeps this drag inside the level's first
            // second, so nothing moves.
            State.LoadLevel(1);
            Host.Step(10);
            var character = Characters[0];
            var start = character.transform.position;
            Drag(new Vector3(1, 0));
            Assert.Equal(start, character.transform.position);

            // After 50 more frames, a drag with two touches and a drag while BlockMovement is set
            // both leave the position at the start.
            Host.Step(50);
            Host.SetTouchCount(2);
            Drag(new Vector3(1, 0));
            Host.SetTouchCount(0);
            character.BlockMovement = true;
            Drag(new Vector3(1, 0));
            Assert.Equal(start, character.transform.position);
        }

        [Fact]
        public void OnlyPartnersThatTouchCelebrateAndAreGoneASecondLater()
        {
            var first = Characters[0].gameObject;
            var partner = first.GetComponent<OnCollisionWithPair>().Pair;
            var stranger = Characters.First(x => x.gameObject != first && x.gameObject != partner).gameObject;
            // A character from another pair placed on the first one does not disable its collider.
            stranger.transform.position = first.transform.position;
            Host.Step(2);
            Assert.True(first.GetComponent<PolygonCollider2D>().enabled);

            partner.transform.position = first.transform.position;
            Host.Step();
            foreach (var member in new[] { first, partner })
            {
                Assert.False(member.GetComponent<PolygonCollider2D>().enabled);
                Assert.True(member.GetComponent<MoveWithPositionDelta>().BlockMovement);
                Assert.False(member.GetComponent<CharacterSetup>().CanDie);
                // Each partner plays exactly one one-shot, "Success".
                Assert.Equal("Success", member.GetComponent<AudioSource>().OneShots.Single().name);
            }
            Assert.Equal(2, Object.FindObjectsOfType<ParticleSystem>().Count(x => x.name == "Heart Particle System(Clone)"));
            // After 25 frames the pair has shrunk below scale 0.2, and after 25 more both are
            // destroyed while the stranger remains.
            Host.Step(25);
            Assert.True(first.transform.localScale.x < 0.2f);
            Host.Step(25);
            Assert.False(first);
            Assert.False(partner);
            Assert.True(stranger);
        }

        [Fact]
        public void EscapeOpensTheMap()
        {
            Host.SetKey(KeyCode.Escape, true);
            Host.Step(2);
            // Escape loads build index 1, the map.
            Assert.Equal(1, Host.ActiveScene.buildIndex);
        }
    }
}
